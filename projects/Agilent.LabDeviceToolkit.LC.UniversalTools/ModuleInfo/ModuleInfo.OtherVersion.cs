using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Common;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.IO.IxteVexDevDrv;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using ModuleInfoEx;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ModuleInfo
{
    /// <summary>
    /// This is the test code related to Status commands given in the 
    /// MAX Pseudo Code Status.docx file.
    /// </summary>
    internal class ModuleInfo : LCEnhancedTestProcedure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleInfo"/> class.
        /// </summary>
        public ModuleInfo()
            : base()
        {
        }

        /// <summary>
        /// Gets the embedded resources for the plugin.
        /// </summary>
        protected override System.Resources.ResourceManager EmbeddedResources
        {
            get
            {
                return ModuleInfoRes.ResourceManager;
            }
        }

        /// <summary>
        /// Gets the resource manager for the strings.
        /// </summary>
        protected override Collection<ResourceManager> ResourceStringManagers
        {
            get
            {
                Collection<ResourceManager> managers = base.ResourceStringManagers;
                // The plugin's own string table goes ahead of the managers supplied by the base
                // class.
                managers.Insert(0, Strings.ResourceManager);
                return managers;
            }
        }
        #region Exposed functions to the LDT engine can call
        /// <summary>
        /// Used to lookup and validate a specified module against user provided criteria.
        /// </summary>
        /// <param name="value">Result value to store</param>
        /// <param name="validModules">RegEx string of accepted modules</param>
        /// <param name="inverse">Bool to inverse the result, if true.</param>
        public void ValidateModule(DataResultValue value, string validModules, string inverse)
        {
            // validModules is used as a regular expression pattern. A null or malformed pattern
            // throws here, before any instrument command is sent.
            Regex regEx = new Regex(validModules);
            bool isValid = regEx.IsMatch(this.ModuleUnderTest.ModuleType);

            // if the module type is not a match, lets do some instrument-specific validation
            if (!isValid)
            {
                // lets figure out what the module identifies itself as in terms of TARGET
                if (string.IsNullOrEmpty(mTargetString))
                {
                    // TRGT? is sent at most once per instance while the result stays non-empty. A
                    // rejected command is cached as "Undefined" and is not retried. An accepted
                    // but empty reply leaves the cache empty, so the query is sent again next
                    // call.
                    LCReplyData reply = this.Instrument.SendCommand(this.ModuleUnderTest, "TRGT?");
                    if (reply.IsAcceptedCommand)
                        mTargetString = reply.Reply;
                    else
                        mTargetString = "Undefined"; 
                }
                // if we get LEO / TARGET2, and the module is a Nucleus, we need to have this additional check because of Fusion being able to return LEO and Nucleus TARGET back.
                isValid = regEx.IsMatch("Nucleus") & ModuleUnderTest.HasCU("RDSIGMON") & !string.Equals(mTargetString, "SLAVE", StringComparison.InvariantCultureIgnoreCase);
                // Each alternative tests the pattern against a fixed family name, not the module
                // type. For example, a pattern that matches "Fusion" accepts a module whose TARGET
                // reply is FUSION, even though ModuleType did not match. The operators are & and
                // |, so every HasCU call and comparison runs whatever the earlier terms gave.
                isValid |= regEx.IsMatch("Fusion") & string.Equals(mTargetString, "FUSION", StringComparison.InvariantCultureIgnoreCase);
                isValid |= regEx.IsMatch("Leonardo") & !ModuleUnderTest.HasCU("RDSIGMON");
                // add additional checks for Can Slave modules
                isValid |= regEx.IsMatch("CanSlaveLeo") & ModuleUnderTest.IsCANSlave; // Leonardo can slave
                isValid |= regEx.IsMatch("CanSlaveNuc") & string.Equals(mTargetString, "SLAVE", StringComparison.InvariantCultureIgnoreCase); // Nucleus / Fusion can slave
            }
            // Convert.ToBoolean accepts "True"/"False" in any case and treats null as false; any
            // other text throws. Inversion comes before the resident-system check, so an active
            // resident system reports invalid even when inverse is true.
            if (Convert.ToBoolean(inverse)) isValid = !isValid;

            // if we are in resident system mode, override the result as we do not support anything in UNI while active.
            if (ModuleUnderTest.IsResidentSystemActive)
                isValid = false;

            // The value is always 1.0; the outcome is carried only by IsValid.
            value.Value = 1.0;
            value.IsValid = isValid;
        }

        /// <summary>
        /// Gets the module options in raw return format
        /// </summary>
        public void OptionsRawLookup()
        {
            TestResult.NAMEDVALUES.Add(Strings.ModuleInfoRVProdOpt, ModuleUnderTest.ModuleOptions, "");
        }

        /// <summary>
        /// Gets the hardware configuration information and reports each option.
        /// </summary>
        public void OptionsLookup()
        {
            // get the list of hardware configurations for the module
            string[] hwOptions = Instrument.DeviceDriver.GetModuleConfigurationData(ModuleUnderTest, System.Globalization.CultureInfo.CurrentUICulture);

            // add the test results
            for (int i = 0; i < hwOptions.Length; i++)
            {
                // Option names are numbered from 1, not from the array index.
                TestResult.NAMEDVALUES.Add(string.Format(Strings.ModuleInfoRVHWOpt, i + 1), hwOptions[i], "");
            }
        }

        /// <summary>
        /// Retrieves the board revision
        /// </summary>
        public string BoardRevision()
        {            
            // Query the board revision
            if (ModuleUnderTest != null)
            {
                // Both queries append to this one string, and a ", " separator is added only once
                // it is non-empty.
                string boardDetails = "";
                // First try board revision query
                QueryBoardID(ref boardDetails, false);

                // Also try query the CU board revision from here also. 
                // This way if query failed but revision found (can happen as there is instfw support for revision) we get both.
                QueryBoardID(ref boardDetails, true);

                if (!string.IsNullOrEmpty(boardDetails))
                {
                    return boardDetails;
                }
            }
            // Returned when there is no module, or when neither query produced a TYPE, SER or REV
            // part.
            return Strings.ModuleInfoRVBoardRevError;
        }

        /// <summary>
        /// Gets the module clock
        /// </summary>
        public void QueryClock()
        {
            // send the command to the instrument
            LCReplyData result = this.Instrument.SendCommand(ModuleUnderTest, "TIME?");

            if (result.IsAcceptedCommand)
            {
                // Shows the module clock next to the PC time. Nothing is reported if TIME? is
                // rejected.
                this.TestResult.NAMEDVALUES.Add(Strings.ModuleInfoClockTitle, string.Format(Strings.ModuleInfoClock, result.GetDateTimeParam(0), System.DateTime.Now), "");
            }
        }

        /// <summary>
        /// Query the pump drives age
        /// </summary>
        /// <param name="value">Value to hold the age.</param>
        public void QueryPumpDriveAge(DataResultValue value)
        {
            // figure out which type of module we are using based on the name, this is a little dodgy.
            bool isDualDrive = ModuleUnderTest.ModuleType.EndsWith("20A");

            // get the age of the left drive
            LCReplyData result = this.Instrument.SendCommand(ModuleUnderTest, "TAG:GET? \"Motor0\",\"TI\"");
            if (result.IsAcceptedCommand)
            {
                int leftAge = 0;
                // A zero age counts as absent. If the left age is 0, ValueStr is left unchanged
                // even when the right drive reports an age.
                int rightAge = 0;
                // The cast binds before the division, so the double is truncated to int and then
                // integer-divided. For example, 12345678.9 becomes 12345678 and then 123.
                leftAge = (int)result.GetDoubleParam(3) / 100000;

                if (isDualDrive)
                {
                    // do the same for the right leaf
                    result = this.Instrument.SendCommand(ModuleUnderTest, "TAG:GET? \"Motor3\",\"TI\"");
                    if (result.IsAcceptedCommand)
                    {
                        // A rejected Motor3 query leaves rightAge at 0, so only the A drive is
                        // reported.
                        rightAge = (int)result.GetDoubleParam(3) / 100000;
                    }
                }

                // add the age to the test result
                if (rightAge > 0 && leftAge > 0)
                {
                    value.ValueStr = "A: " + leftAge + ", B: " + rightAge;
                }
                else if (leftAge > 0)
                {
                    // Dual-drive modules keep the "A:" label even when the B drive gave no age.
                    if (isDualDrive)
                    {
                        value.ValueStr = "A: " + leftAge;
                    }
                    else
                    {
                        value.ValueStr = leftAge.ToString();
                    }
                }

            }
        }
        #endregion

        /// <summary>
        /// Empty means TRGT? has not been answered yet; see ValidateModule.
        /// </summary>
        private string mTargetString = string.Empty;

        /// <summary>
        /// This method queries the modules to get the board information
        /// </summary>
        /// <param name="hwDetails">Parameter to store the output</param>
        /// <param name="specific">True to get specific board information. False to get the main board information.</param>
        private void QueryBoardID(ref string hwDetails, bool specific)
        {
            // ~SBI? returns the specific board and ~BID? the main board. A rejected command adds
            // nothing.
            LCReplyData result = this.Instrument.SendCommand(ModuleUnderTest, specific ? "~SBI?" : "~BID?");
            if (result.IsAcceptedCommand)
            {
                string[] hwParts = result.Reply.Split(',');
                foreach (string part in hwParts)
                {
                    string newPart = part.Trim();
                    if (newPart.StartsWith("TYPE") || newPart.StartsWith("SER")
                        || newPart.StartsWith("REV"))
                    {
                        if (!string.IsNullOrEmpty(hwDetails))
                        {
                            hwDetails += ", ";
                        }

                        if (specific)
                        {
                            // The prefix is joined without a space, so a part "REV B" becomes
                            // "SpecificREV B".
                            hwDetails += "Specific" + newPart;
                        }
                        else
                        {
                            hwDetails += newPart;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the description from the modules firmware for each code item in the error buffer.
        /// </summary>
        public void FWErrorLookup()
        {
            // if the table wasn't there or the table doesn't have rows
            if (PluginData.Tables.Count > 0 && PluginData.Tables["DiagERR"] != null && PluginData.Tables["DiagERR"].TestXmlItem.ROWS != null)
            {
                //  for each row in the results
                for (int i = 0; i < PluginData.Tables["DiagERR"].TestXmlItem.ROWS.Length; i++)
                {
                    // get the device and code info for lookup
                    string device = PluginData.Tables["DiagERR"].TestXmlItem.ROWS[i].CELL[1].CELLVAL;
                    // Column 1 holds the device, column 2 the code, and the description is written
                    // back into column 3. Each row needs at least four cells.
                    string code = PluginData.Tables["DiagERR"].TestXmlItem.ROWS[i].CELL[2].CELLVAL;

                    string descr = Instrument.LookupDescription(LookupTypes.Event, device, code);
                    if (string.IsNullOrEmpty(descr)) descr = Strings.ModuleInfoNoDescription;
                    PluginData.Tables["DiagERR"].TestXmlItem.ROWS[i].CELL[3].SET_VALUE(descr);
                }
            }
        }

        /// <summary>
        /// Check if a buffer was created with data for user plugins.
        /// </summary>
        /// <param name="value"> Result to store</param>
        /// <param name="strBuffername"> Buffername to lookup</param>
        public void BufferDataAvailable(DataResultValue value, string strBuffername)
        {
            value.Value = 1.0;
            // Uses the same availability test as FWErrorLookup. The value is fixed at 1.0 and the
            // answer is in IsValid.
            value.IsValid = (PluginData.Tables.Count > 0 && PluginData.Tables[strBuffername] != null && PluginData.Tables[strBuffername].TestXmlItem.ROWS != null);
        }

        /// <summary>
        /// Query the LTNG and RTNG diagnostic buffers to report the tuning history.
        /// </summary>
        /// <param name="signalLeft"> Left signal container</param>
        /// <param name="signalRight"> Right signal container</param>
        public void QueryTuningSignals(DataSignal signalLeft, DataSignal signalRight)
        {
            // Both containers are required; otherwise nothing is plotted.
            if (signalLeft == null || signalRight == null)
            {
                return;
            }

            List<TuningData> tuningLeft = QueryTuningSignalFromPump("LTNG");
            List<TuningData> tuningRight = QueryTuningSignalFromPump("RTNG");

            // The left list needs at least two points. The right list is either null or non-empty,
            // which the timeline code relies on.
            if (tuningLeft == null || tuningLeft.Count < 2)
            {
                return;
            }

            // Gaps longer than 120 minutes are compressed.
            TuningTimeline.AddTuningDataToSignalPlots(tuningLeft, tuningRight, signalLeft, signalRight, true, 120);
        }

        /// <summary>
        /// Query tuning history, reading diag data of choice
        /// </summary>
        /// <param name="bufferID"> Query buffer ID</param>
        /// <returns> Tuning data</returns>
        private List<TuningData> QueryTuningSignalFromPump(string bufferID)
        {
            // Without firmware revision at least (6, 60) and the DI unit, the buffer is not read
            // and null is returned.
            if (ModuleUnderTest.IsFWRevisionAtLeast(6, 60) && ModuleUnderTest.HasCU("DI"))
            {
                LCReplyData result = this.Instrument.SendCommand(ModuleUnderTest, "DIAG:LIST \"" + bufferID + "\"");
                if (result.IsAcceptedCommand && (result.AdditionalLabDeviceData != null) && (result.AdditionalLabDeviceData is LCDiagData))
                {
                    LCDiagData dData = (LCDiagData)result.AdditionalLabDeviceData;
                    if (dData.Data != null)
                    {
                        foreach (LCDiagDataRecord entry in dData.Data)
                        {
                            // Only the first record named after the requested buffer is used.
                            if (entry.Item.Equals(bufferID) && entry.Values.Count > 0)
                            {
                                List<TuningData> tuningData = new List<TuningData>();

                                for (int i = 0; i < entry.Values.Count; i++)
                                {
                                    // Inserting at the front reverses the buffer order. The
                                    // timeline code expects ascending times with the newest point
                                    // last. Each timestamp is the date parameter plus parameter 1
                                    // in milliseconds; parameter 2 is the value.
                                    tuningData.Insert(0, new TuningData(entry.GetValueDateTimeParam(i, 0).AddMilliseconds(entry.GetValueDoubleParam(i, 1)), entry.GetValueDoubleParam(i, 2)));
                                }

                                return tuningData;
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
