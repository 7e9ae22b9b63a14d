using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Heads = Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ICL_Pump_Cetus.Heads;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tools
{
    public partial class PrepHeadMaintenanceUI
    {
        /// <summary>
        /// Internal storage class for PumpHead part numbers / serial numbers i.e. Tag data
        /// </summary>
        private class PumpHeadTagContent
        {
            private Dictionary<string, EEPROM_Details> details = new Dictionary<string, EEPROM_Details>();
            private Dictionary<string, bool> modified = new Dictionary<string, bool>();

            public Heads Head { get; set; }

            public string EEPromName { get; set; }

            /// <summary>
            /// True while any field has changed since the flags were last reset.
            /// </summary>
            public bool Modified
            {
                get
                {
                    return modified.ContainsValue(true);
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="PumpHeadTagContent"/> class.
            /// </summary>
            /// <param name="head">The head.</param>
            public PumpHeadTagContent(Heads head)
            {
                Head = head;
                // DoReadTagData checks and reads the tag EEPROM under this name, for example
                // "HeadA1".
                EEPromName = "Head" + head.ToString();
                // This is the fixed field set. SetContent, SetModified and Apply ignore any id not
                // added here.
                AddDetail("SN", "ST", string.Empty);
                AddDetail("PN", "ST", string.Empty);
                AddDetail("RV", "ST", string.Empty);
                AddDetail("TI", "UL", string.Empty);
                AddDetail("TT", "LO", string.Empty);
                AddDetail("VA", "LO", string.Empty);
                AddDetail("SW", "LO", string.Empty);
                AddDetail("PV", "LO", string.Empty);
                AddDetail("PW", "LO", string.Empty);
                AddDetail("PC", "LO", string.Empty);
                AddDetail("SV", "LO", string.Empty);
            }

            /// <summary>
            /// Sets the content.
            /// </summary>
            /// <param name="id">The identifier.</param>
            /// <param name="content">The content.</param>
            public void SetContent(string id, string content)
            {
                // Unknown ids are ignored. Setting the current value does not mark the field
                // modified, so writing back an unchanged PN causes no write.
                if (details.ContainsKey(id) && details[id].Content != content)
                {
                    details[id].Content = content;
                    modified[id] = true;
                }
            }

            /// <summary>
            /// Sets the modified flag.
            /// </summary>
            /// <param name="id">The id.</param>
            /// <param name="modified">if set to <c>true</c> content is modified.</param>
            public void SetModified(string id, bool modified)
            {
                if (this.modified.ContainsKey(id))
                {
                    this.modified[id] = modified;
                }
            }

            /// <summary>
            /// Returns the modified state.
            /// </summary>
            /// <param name="id">The identifier.</param>
            /// <returns>Modified state.</returns>
            public bool GetModified(string id)
            {
                return modified.ContainsKey(id) ? modified[id] : false;
            }

            /// <summary>
            /// Gets the content.
            /// </summary>
            /// <param name="id">The identifier.</param>
            /// <returns>Requested content.</returns>
            public string GetContent(string id)
            {
                return details.ContainsKey(id) ? details[id].Content : string.Empty;
            }

            /// <summary>
            /// Writes all modified items to the EEPROM.
            /// </summary>
            /// <param name="pump">The Cetus pump to write to.</param>
            /// <param name="doDeepCheck">if set to <c>true</c> write will be verified.</param>
            /// <returns>True if write was successful.</returns>
            public bool DoWrite(ICL_Pump_Cetus pump, bool doDeepCheck)
            {
                // Nothing is written unless a field was modified. Once writing, every empty field
                // is included as well, filled from GetDefault. With PN changed and TI empty, both
                // PN and TI are written.
                if (!Modified)
                    return true;

                List<EEPROM_Details> writeCopies = new List<EEPROM_Details>();
                foreach (EEPROM_Details detail in details.Values)
                {
                    if (!NeedsToBeWritten(detail))
                        continue;
                    // A new EEPROM_Details is built, so defaults go only to the pump and these
                    // details keep their empty content.
                    writeCopies.Add(new EEPROM_Details(detail.Name, detail.ID, detail.Type, IsValid(detail) ? detail.Content : GetDefault(detail.ID)));
                }

                return pump.TagEEProm.Write(writeCopies, doDeepCheck);
            }
            
            /// <summary>
            /// Determines whether the specified identifier is valid.
            /// </summary>
            /// <param name="id">The identifier.</param>
            /// <returns>True if content is valid.</returns>
            public bool IsValid(string id)
            {
                // Empty content and unknown ids both count as invalid.
                return details.ContainsKey(id) ? !string.IsNullOrEmpty(details[id].Content) : false;
            }

            /// <summary>
            /// Determines whether the specified detail is valid.
            /// </summary>
            /// <param name="detail">The detail.</param>
            /// <returns>True if EEPROM detail is valid.</returns>
            public bool IsValid(EEPROM_Details detail)
            {
                return detail != null ? !string.IsNullOrEmpty(detail.Content) : false;
            }

            /// <summary>
            /// Applies the specified details.
            /// </summary>
            /// <param name="details">The details.</param>
            /// <param name="doResetModified">if set to <c>true</c> will reset modified flag.</param>
            public void Apply(List<EEPROM_Details> details, bool doResetModified)
            {
                // Every known field is overwritten. Fields absent from the list become empty, and
                // so do all fields when the list is null. Ids not set up in the constructor are
                // ignored.
                foreach (EEPROM_Details detail in this.details.Values)
                {
                    EEPROM_Details newVal = details == null ? null : details.Find(x => x.ID == detail.ID);
                    SetContent(detail.ID, newVal == null ? string.Empty : newVal.Content);
                    if (doResetModified)
                    {
                        SetModified(detail.ID, false);
                    }
                }
            }

            /// <summary>
            /// Determines whether this [detail] needs to be written.
            /// </summary>
            /// <param name="detail">The detail.</param>
            /// <returns>True if detail needs to be written to EEPROM.</returns>
            private bool NeedsToBeWritten(EEPROM_Details detail)
            {
                // A field is written when it is modified or when its content is empty.
                return detail != null ? (GetModified(detail.ID) || !IsValid(detail)) : false;
            }
            
            /// <summary>
            /// Returns the default content for identifier.
            /// </summary>
            /// <param name="id">The identifier.</param>
            /// <returns>Default content.</returns>
            private string GetDefault(string id)
            {
                // Defaults exist only for the two part numbers listed; for any other PN every
                // default is empty. PN is read at write time, so a PN just set decides the
                // defaults. SN and TI differ per head, and PN never gets a default.
                string pn = GetContent("PN");
                switch (pn)
                {
                    case "G7161-60023":
                    case "G7161-60021":
                        switch (id)
                        {
                            case "SN":
                                switch (Head)
                                {
                                    case Heads.AL:
                                        return "DEA0001000";
                                    case Heads.AR:
                                        return "DEA0001001";
                                    case Heads.BL:
                                        return "DEA0001002";
                                    case Heads.BR:
                                        return "DEA0001003";
                                }
                                break;
                            case "PN":
                                return string.Empty;
                            case "RV":
                                return "A1";
                            case "TI":
                                switch (Head)
                                {
                                    case Heads.AL:
                                        return "1492507472";
                                    case Heads.AR:
                                        return "1492507481";
                                    case Heads.BL:
                                        return "1492507490";
                                    case Heads.BR:
                                        return "1492507499";
                                }
                                break;
                            case "TT":
                            case "VA":
                            case "SW":
                            case "PV":
                            case "PW":
                            case "PC":
                                return "0,0,0";
                            case "SV":
                                return "0,0,1000";
                        }
                        break;
                    default:
                        return string.Empty;
                }
                return string.Empty;
            }

            /// <summary>
            /// Adds a default detail to the EEPROM configuration.
            /// </summary>
            /// <param name="id">The identifier.</param>
            /// <param name="type">The type.</param>
            /// <param name="content">The content.</param>
            private void AddDetail(string id, string type, string content)
            {
                // details and modified always hold the same keys. Dictionary.Add throws on a
                // repeated id.
                details.Add(id, new EEPROM_Details(EEPromName, id, type, content));
                modified.Add(id, false);
            }
        }
    }
}
