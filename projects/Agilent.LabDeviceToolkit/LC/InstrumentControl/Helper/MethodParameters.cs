/*
 * Reads and writes a device's method parameters as command text. HomEntries fetches the HOME
 * listing and splits each line into a command and its parameters, and assigning a list sends each
 * entry back as its own command; Default resets the parameters on the device.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    public class MethodParameters
    {
        public class MethodParameter
        {
            public string Command { get; set; }
            public string CommandParameters { get; set; }
            public override string ToString()
            {
                return Command + "  " + CommandParameters;
            }
        }
        ICL_BaseDevice device = null;
        /// <summary>
        /// The first space ends the command, so "FLOW 1.5,2" gives command FLOW and parameters
        /// "1.5,2". The pattern is not anchored, so it matches the first such run anywhere in the
        /// line.
        /// </summary>
        private Regex LineParser = new Regex("(?<command>[A-Za-z0-9_-]+) (?<parameter>.*)", RegexOptions.IgnoreCase);
        public MethodParameters(ICL_BaseDevice device)
        {
            this.device = device;
        }
        /// <summary>
        /// sets the default method parameters
        /// </summary>
        public void Default()
        {
            device.SendCommand("PARA:DFLT");
        }
        /// <summary>
        /// read write
        /// method parameters
        /// </summary>
        public List<MethodParameter> HomEntries
        {
            get
            {
                List<MethodParameter> retVal = new List<MethodParameter>();
                retVal = GetListing("HOME");
                return retVal;
            }
            // A null list is ignored; entries are sent one by one in list order without clearing
            // existing parameters first, and the replies are not checked.
            set
            {
                if (value != null)
                {
                    foreach (MethodParameter mp in value)
                    {
                        device.SendCommand(mp.Command + " " + mp.CommandParameters);
                    }
                }
            }
        }

        private List<MethodParameter> GetListing(string listing)
        {
            List<MethodParameter> retVal = new List<MethodParameter>();
            LCReplyData reply = device.SendCommand("LIST \""+ listing + "\"");
            // check if the reply was ok
            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                throw new System.InvalidOperationException("Query failed: " + reply.ToString());
            // Only the first data block of the listing is read; a reply without list data gives an
            // empty list.
            Agilent.LabDeviceToolkit.IO.LCListData listData = reply.AdditionalLabDeviceData as Agilent.LabDeviceToolkit.IO.LCListData;
            if (listData != null && listData.Data.Count > 0)
            {
                foreach (string lineAsObject in listData.Data[0].Values)
                {
                    // A line that does not match still adds an entry, with empty command and
                    // parameter strings.
                    Match match = LineParser.Match(lineAsObject);
                    retVal.Add(new MethodParameter()
                    {
                        Command = match.Groups["command"].Value,
                        CommandParameters = match.Groups["parameter"].Value
                    });
                }
            }
            return retVal;
        }
    }
}
