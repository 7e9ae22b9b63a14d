/*
 * Reads, writes and resets named tags' EEPROM fields by sending text commands through the device
 * object and parsing comma-separated replies. The command strings come from an Identifier chosen
 * when the object is built, based on a capability the module reports. Reads and writes first
 * unlock the tag when an unlock command exists, then poll its state until it reports ready.
 * Writing groups fields by tag name and sends each write. It can then verify the tag by reading
 * it, resetting it (deactivate, then activate), re-reading it and comparing the two reads.
 * EEPROM_Details carries one field's tag name, ID, type and content between these steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    // ICL_Tag_EEProm Class
    //
    // This class executes all the commands needed for EEProm IO
    //      Read & Write to EEPROM

    public class ICL_Tag_EEProm
    {
        /// <summary>
        /// Holds the command strings for the chosen command set; every command this class sends is
        /// built from it, so it must be set before any public call.
        /// </summary>
        private Identifier _EEPromIdentifier;
        private ICL_BaseDevice _DeviceBase = null;
        /// <summary>
        /// Maximum number of state queries in CheckStatus; with the 300 ms pause after each miss, a
        /// full wait lasts about 33 × 300 ms = 9.9 s plus the command round trips.
        /// </summary>
        private const int _CheckStatusCounter = 33;

        private Dictionary<string, string> _EEPromDefinitions = new Dictionary<string, string>();

        internal ICL_Tag_EEProm(ICL_BaseDevice devBase)
        {
            _DeviceBase = devBase;
            // Picks the command set now, so the identifier exists before any public method runs.
            Initialize();
        }

        #region PublicFunctions

        /// <summary>
        /// Returns an empty string when unlocking fails, the tag never reports ready, the read is
        /// rejected or the field has no content; callers cannot tell these cases apart.
        /// </summary>
        public string Read(string eepromName, string ID)
        {
            if (!Unlock(eepromName))
            {
                return "";
            }
            if (!CheckStatus(eepromName, _EEPromIdentifier.TagReady))
            {
                return "";
            }
            string reply = ReadField(eepromName, ID);
            return reply;
        }

        /// <summary>
        /// Lists the field IDs of a tag, then reads each field into an EEPROM_Details. An empty
        /// list means the unlock or ready check failed, while null means the list command itself
        /// was rejected.
        /// </summary>
        public List<EEPROM_Details> Read(string eepromName)
        {
            LCReplyData reply;
            List<string> namedFields = new List<string>();
            List<EEPROM_Details> detailsList = new List<EEPROM_Details>();

            if (!Unlock(eepromName))
            {
                return detailsList;
            }

            if (!CheckStatus(eepromName, _EEPromIdentifier.TagReady))
            {
                return detailsList;
            }

            string command = string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\"", _EEPromIdentifier.ListFields, eepromName);
            reply = _DeviceBase.SendCommand(command);
            if (!reply.IsAcceptedCommand)
            {
                return null;
            }

            // The reply is split on commas, and quotes and surrounding spaces are stripped from
            // each entry.
            namedFields.AddRange(reply.Reply.Split(','));
            for (int i = 0; i < namedFields.Count; i++)
            {
                namedFields[i] = namedFields[i].Replace("\"", "").Trim();
            }

            // The index starts at 1, so the first entry of the list reply is not read as a field.
            for (int i = 1; i < namedFields.Count; i++)
            {
                EEPROM_Details Details = new EEPROM_Details();
                ReadField(eepromName, namedFields[i], out Details);

                // ReadField leaves Details null when the read is rejected or the reply has three
                // or fewer parts, so such fields are left out of the result.
                if (Details != null)
                {
                    detailsList.Add(Details);
                }
            }

            return detailsList;
        }

        /// <summary>
        /// Wraps a single field in a list so it takes the same path as a batch write.
        /// </summary>
        public bool Write(string eepromName, string ID, string type, string fieldContent, bool doDeepCheck)
        {
            List<EEPROM_Details> details = new List<EEPROM_Details>();
            details.Add(new EEPROM_Details(eepromName, ID, type, fieldContent));

            return Write(details, doDeepCheck);
        }

        public bool Write(List<EEPROM_Details> fields, bool doDeepCheck)
        {
            // Groups fields by tag name so each tag's writes are sent together and its state is
            // checked once after its last write; a null Name makes the Dictionary throw.
            Dictionary<string, List<EEPROM_Details>> memberWithTags = new Dictionary<string, List<EEPROM_Details>>();

            foreach (EEPROM_Details detail in fields)
            {
                if (!memberWithTags.ContainsKey(detail.Name))
                {
                    memberWithTags.Add(detail.Name, new List<EEPROM_Details>());
                }
                memberWithTags[detail.Name].Add(detail);
            }

            foreach (KeyValuePair<string, List<EEPROM_Details>> memberTags in memberWithTags)
            {
                string eepromName = memberTags.Key;
                foreach (EEPROM_Details tag in memberTags.Value)
                {
                    string command = string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\",\"{2}\",\"{3}\",\"{4}\"", _EEPromIdentifier.Write, tag.Name, tag.ID, tag.Type, tag.Content);
                    // The first rejected write stops the whole batch, and tags already written
                    // stay written.
                    if (!_DeviceBase.SendCommand(command).IsAcceptedCommand)
                    {
                        return false;
                    }
                }

                // Fails only when the tag does not reach ready within the polling window and a
                // single query then shows the error state; if neither state appears, the write
                // counts as done.
                if (!CheckStatus(eepromName, _EEPromIdentifier.TagReady) &&
                    CheckStatus(eepromName, _EEPromIdentifier.TagError, true))
                {
                    return false;
                }


                // Reads all fields of the tag, resets it, reads again, and requires every field
                // from the first read to appear in the second with the same ID and content.
                if (doDeepCheck)
                {
                    List<EEPROM_Details> writtenDetails = Read(eepromName);
                    List<EEPROM_Details> reReadDetails = new List<EEPROM_Details>();
                    // Read returns null only when the field list is rejected; an empty list passes
                    // here and leaves the comparison below with nothing to compare.
                    if (writtenDetails == null)
                    {
                        return false;
                    }

                    // Reset EEProm to flush written fields to memory and re-read.
                    if (!Reset(eepromName))
                    {
                        return false;
                    }
                    reReadDetails = Read(eepromName);
                    if (reReadDetails == null)
                    {
                        return false;
                    }

                    foreach (EEPROM_Details fieldDetails in writtenDetails)
                    {
                        // Fields are matched on ID and Content only; tag name and type are not
                        // compared.
                        EEPROM_Details foundField = reReadDetails.Find(temp => string.Equals(temp.ID, fieldDetails.ID) && string.Equals(temp.Content, fieldDetails.Content));
                        if (foundField == null)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// One quick state query decides whether a deactivate is needed. The method then polls
        /// until the tag is inactive, waits 200 ms, activates it and polls until it is ready. Any
        /// rejected command or missed state returns false.
        /// </summary>
        public bool Reset(string eepromName)
        {
            if (!CheckStatus(eepromName, _EEPromIdentifier.TagInactive, true))           //  If tag active, deactivate until tag becomes inactive
            {
                if (!_DeviceBase.SendCommand(_EEPromIdentifier.Deactivate + "\"" + eepromName + "\"").IsAcceptedCommand) //  Order tag to deactivate
                {
                    return false;
                }
            }

            if (!CheckStatus(eepromName, _EEPromIdentifier.TagInactive))         //  Check if tag went to inactive
            {
                return false;
            }

            System.Threading.Thread.Sleep(200);

            if (!_DeviceBase.SendCommand(_EEPromIdentifier.Activate + "\"" + eepromName + "\"").IsAcceptedCommand) //  Order tag to activate
            {
                return false;
            }

            if (!CheckStatus(eepromName, _EEPromIdentifier.TagReady))         //  Check if tag went to ready
            {
                return false;
            }

            return true;
        }

        public bool CheckStatus(string eepromName, string requestedState)
        {
            return CheckStatus(eepromName, requestedState, false);
        }

        /// <summary>
        /// Passes when the reply text contains requestedState as a substring. With checkOnce it
        /// queries once; otherwise it retries up to _CheckStatusCounter times, pausing 300 ms
        /// between tries. A rejected query ends polling at once with false.
        /// </summary>
        public bool CheckStatus(string eepromName, string requestedState, bool checkOnce)
        {
            LCReplyData reply = null;
            for (int i = 0; i < _CheckStatusCounter; i++)
            {
                reply = _DeviceBase.SendCommand(_EEPromIdentifier.State + "\"" + eepromName + "\"");
                if (!reply.IsAcceptedCommand)
                {
                    return false;
                }
                if (reply.Reply.Contains(requestedState))
                {
                    return true;
                }

                if (checkOnce)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(300);
            }
            return false;
        }

        public bool Unlock(string eepromName)
        {
            // An empty or null unlock string means the command set has no unlock step, so success
            // is returned without sending anything.
            if (string.IsNullOrEmpty(_EEPromIdentifier.Unlock)) // No Unlock command needed
            {
                return true;
            }
            // The unlock command carries both the tag name and the module type.
            if (!_DeviceBase.SendCommand(_EEPromIdentifier.Unlock + "\"" + eepromName + "\",\"" + _DeviceBase.LcModule.ModuleType + "\"").IsAcceptedCommand)
            {
                return false;
            }
            return true;
        }

        public bool UnlockAndReset(string eepromName)
        {
            if (!Unlock(eepromName))
            {
                return false;
            }
            return Reset(eepromName);
        }

        /// <summary>
        /// Returns the internal dictionary itself, so changes made by callers are seen by this
        /// instance.
        /// </summary>
        public Dictionary<string, string> GetFieldMapping
        {
            get
            {
                return _EEPromDefinitions;
            }
        }

        #endregion PublicFunctions

        #region PrivateFunctions

        private Identifier IDs
        {
            set
            {
                _EEPromIdentifier = value;
            }
            get
            {
                return _EEPromIdentifier;
            }
        }

        /// <summary>
        /// True only when the tag list command is accepted and its reply is non-empty.
        /// </summary>
        public bool HasTags()
        {
            LCReplyData reply = _DeviceBase.SendCommand(IDs.ListTags);
            if (reply.IsAcceptedCommand && !string.IsNullOrEmpty(reply.Reply))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the tag list command twice, once inside HasTags and once here. Names are split on
        /// commas and trimmed, but quotes are not removed as they are for field lists.
        /// </summary>
        public List<string> GetTags()
        {
            List<string> tagNames = new List<string>();

            if (HasTags())
            {
                LCReplyData reply = _DeviceBase.SendCommand(IDs.ListTags);
                if (reply.IsAcceptedCommand)
                {
                    string[] fields = reply.Reply.Split(',');

                    for (int i = 0; i < fields.Length; i++)
                    {
                        fields[i] = fields[i].Trim();
                    }

                    tagNames.AddRange(fields);
                }
            }
            return tagNames;
        }

        private void Initialize()
        {
            // The command set depends on whether the module reports the RDSIGMON capability.
            SetTagCommandSet(_DeviceBase.LcModule.HasCU("RDSIGMON"));
        }

        private void SetTagCommandSet(bool isNucleus)
        {
            _EEPromIdentifier = new Identifier(isNucleus);
        }

        private string ReadField(string eepromName, string ID)
        {
            EEPROM_Details details;
            return ReadField(eepromName, ID, out details);
        }

        /// <summary>
        /// Parses the reply, with quotes removed, as name, ID and type followed by content. The
        /// content is everything after the third comma, joined back with commas. Example:
        /// "T","SN","S","a,b" splits into five parts and gives content "a,b".
        /// </summary>
        private string ReadField(string eepromName, string ID, out EEPROM_Details details)
        {
            details = null;

            string command = string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\",\"{2}\"", _EEPromIdentifier.Read, eepromName, ID);
            LCReplyData reply = _DeviceBase.SendCommand(command);
            if (!reply.IsAcceptedCommand)
            {
                return "";
            }
            string[] parts = reply.Reply.Replace("\"", "").Split(',');
            List<string> testreply = new List<string>(parts);
            string result = string.Empty;
            // Three or fewer parts leave no content part, so an empty string is returned and
            // details stays null.
            if (3 >= testreply.Count)
            {
                return result; // field is empty
            }

            for (int i = 3; i < testreply.Count; i++)
            {
                result += testreply[i] + ",";
            }
            // Removes the trailing comma added by the loop above; at least one part was appended,
            // so the string is not empty here.
            result = result.Remove(result.Length - 1);

            details = new EEPROM_Details();
            details.Name = testreply[0];
            details.ID = testreply[1];
            details.Type = testreply[2];
            details.Content = result;
            return result;
        }

        /// <summary>
        /// Rebuilds the command set when the "Module" property changes, using the same capability
        /// test as Initialize.
        /// </summary>
        private void EEProm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Module")
            {
                SetTagCommandSet(_DeviceBase.LcModule.HasCU("RDSIGMON"));
            }
        }

        #endregion PrivateFunctions
    }

    // Needed for EEPROM writing/reading
    public class EEPROM_Details
    {
        private string _Name;
        private string _ID;
        private string _Type;
        private string _Content;

        /// <summary>
        /// Defaults are empty strings rather than null, so comparing or formatting an unset field
        /// does not meet null.
        /// </summary>
        public EEPROM_Details()
        {
            _Name = string.Empty;
            _ID = string.Empty;
            _Type = string.Empty;
            _Content = string.Empty;
        }

        /// <summary>
        /// Stores the values as given without checks; Name later serves as the grouping key in
        /// Write.
        /// </summary>
        public EEPROM_Details(string name, string iD, string type, string content)
        {
            _Name = name;
            _ID = iD;
            _Type = type;
            _Content = content;
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
    }
}
