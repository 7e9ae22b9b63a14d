/*
 * Wraps one driver and one module for a sampler. The constructor looks up the matching module
 * object by its unique identifier. DoReset runs through that module object, between the base
 * class's started and finished notifications. HasInternalError sends a raw query straight through
 * the driver. QueryPossibleCapillaries lists object data, parses it into sections, and builds a
 * map from capillary type to (name key → display text) out of two sections, using the driver's
 * localized name lookups.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Represents Control API Layer end point communication
    /// with LC Sampler 
    /// </summary>
    public class MosquitoDevice : LCDeviceBase
    {
        /// <summary>
        /// Null when the module lookup finds no match. DoReset then does nothing.
        /// </summary>
        private ICL_Mosquito iclMosquito;

        public event EventHandler<DeviceEventEventArgs> DeviceError;

        public event EventHandler<DeviceEventEventArgs> DeviceCommandSucceeded;

        /// <summary>
        /// Creates the device wrapper for the given driver and module
        /// </summary>
        /// <param name="deviceDriver">LC driver</param>
        /// <param name="module">LC iLink module</param>
        public MosquitoDevice(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            this.DeviceDriver = deviceDriver;
            this.Module = module;

            ICL_Instrument iclInstrument = new ICL_Instrument(deviceDriver);
            // module must not be null here, because its ModuleUniqueIdentifier is read directly.
            this.iclMosquito = iclInstrument.GetModule<ICL_Mosquito>(module.ModuleUniqueIdentifier);

            if (iclMosquito != null)
            {
                this.iclMosquito.PropertyChanged += this.iclMosquito_PropertyChanged;
            }
        }

        /// <summary>
        /// Do a reset against the LC sampler
        /// </summary>
        public void DoReset()
        {
            // With no module object, the method returns silently and raises neither the started
            // nor the finished notification.
            if (this.iclMosquito == null)
            {
                return;
            }

            this.RaiseCommandExecutionStarted();

            ICL_Reply iclReply = this.iclMosquito.DoReset();

            // The finished notification receives the reply so that listeners can see whether the
            // reset was accepted.
            this.RaiseCommandExecutionFinished(iclReply.LCReply);
        }

        /// <summary>
        /// Indicates if there is any internal error
        /// </summary>
        /// <returns>True if there is any internal error, false otherwise</returns>
        public bool HasInternalError()
        {
            // A missing driver or module gives false, not an error.
            if ((this.DeviceDriver == null) || (this.Module == null))
            {
                return false;
            }

            // This query goes directly through the driver, not the module object. A rejected
            // command gives false, and the reply text match is case-sensitive.
            LCReplyData replyData = this.DeviceDriver.Send(this.Module, "~RDY?");

            if (replyData.IsAcceptedCommand && replyData.Reply.Contains("InternalError"))
            {
                return true;
            }

            return false;
        }

        private void iclMosquito_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets description from instrument based on passed method name
        /// and lookup type passed
        /// </summary>
        /// <param name="lookupType">Given enumeration type</param>
        /// <param name="key">Method name</param>
        /// <param name="param">Additional parameter</param>
        /// <returns>Method description if found, otherwise empty string</returns>
        private string GetLookupString(IxteVexDevDrv.LookupTypes lookupType, string key, string param)
        {
            // A missing driver gives an empty string, which callers treat as "no localized name".
            if (this.DeviceDriver == null)
            {
                return string.Empty;
            }

            // Trim lets a description made only of whitespace count as empty in the callers'
            // checks.
            return this.DeviceDriver.LookupDescriptionLocalized(lookupType, key, param).Trim();
        }

        /// <summary>
        /// Query possible caplliary types
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> QueryPossibleCapillaries()
        {
            // The outer key is the TYPE value and the inner key is the NAMEKEY value. The result
            // stays empty when the command is rejected or neither section is present.
            Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>();

            LCReplyData replyData = this.SendCommandSynchronously("LIST \"~ODF:OBJECTDATA\"");

            if (replyData != null && replyData.IsAcceptedCommand)
            {
                // Parsed items are grouped by section name. Within a section they arrive as a flat
                // sequence that the loops below read in order.
                Dictionary<string, List<OdfItem>> odfData = OdfItem.ParseODFCommandReply(replyData);

                List<OdfItem> capillaries;
                // Fetch capillaries
                if (odfData.TryGetValue("vs_capillary", out capillaries))
                {
                    string name = string.Empty;
                    string type = string.Empty;

                    // The items work as a small state machine: a NAMEKEY item sets the name, TYPE
                    // sets the type, and USERSTRING completes the entry and resets both. For
                    // example, NAMEKEY "A", TYPE "T1", USERSTRING "Cap A" on an English UI gives
                    // result["T1"]["A"] = "Cap A (A)".
                    foreach (OdfItem odfItem in capillaries)
                    {
                        if (odfItem.SubItems.ContainsKey("NAMEKEY"))
                        {
                            name = odfItem.SubItems["NAMEKEY"].Value.ToString();
                            // continue stops a NAMEKEY item from also being tested as TYPE or
                            // USERSTRING.
                            continue;
                        }

                        if (odfItem.Key == "TYPE")
                        {
                            type = odfItem.Value.ToString();
                        }
                        else if (odfItem.Key == "USERSTRING")
                        {
                            // A record that lacks a name or a type is dropped, but the state is
                            // still reset below.
                            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(type))
                            {
                                if (result.ContainsKey(type) == false)
                                {
                                    result.Add(type, new Dictionary<string, string>());
                                }

                                string localizedName = GetLookupString(IxteVexDevDrv.LookupTypes.NameKeys, name, string.Empty);

                                if (!string.IsNullOrEmpty(localizedName))
                                {
                                    localizedName = string.Format("{0} ({1})", localizedName, name);
                                }

                                // Only a non-English UI with a localized name uses the lookup
                                // text. An English UI always uses the USERSTRING value, for
                                // example "Cap A (A)".
                                if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en" && !string.IsNullOrEmpty(localizedName))
                                {
                                    // Dictionary.Add throws ArgumentException if the same name key
                                    // appears twice under one type.
                                    result[type].Add(name, localizedName);
                                }
                                else
                                {
                                    result[type].Add(name, string.Format("{0} ({1})", odfItem.Value.ToString(), name));
                                }
                            }

                            name = string.Empty;
                            type = string.Empty;
                        }
                    }
                }

                List<OdfItem> devices;
                // Fetch metering deivce which are also capillaries
                if (odfData.TryGetValue("metering", out devices))
                {
                    string name = string.Empty;
                    string type = string.Empty;

                    foreach (OdfItem odfItem in devices)
                    {
                        if (odfItem.SubItems.ContainsKey("NAMEKEY"))
                        {
                            name = odfItem.SubItems["NAMEKEY"].Value.ToString();
                            continue;
                        }

                        if (odfItem.Key == "TYPE")
                        {
                            type = odfItem.Value.ToString();

                            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(type))
                            {
                                if (result.ContainsKey(type) == false)
                                {
                                    result.Add(type, new Dictionary<string, string>());
                                }

                                string localizedName = GetLookupString(IxteVexDevDrv.LookupTypes.NameKeys, name, string.Empty);

                                if (string.IsNullOrEmpty(localizedName))
                                {
                                    result[type].Add(name, name);
                                }
                                else
                                {
                                    result[type].Add(name, string.Format("{0} ({1})", localizedName, name));
                                }
                            }

                            // State resets after every TYPE item, so a TYPE without a NAMEKEY
                            // before it adds nothing.
                            name = string.Empty;
                            type = string.Empty;
                        }
                    }
                }
            }

            return result;
        }
    }
}
