/*
 * Fills a dictionary of EMF counters for each connected LC module, keyed by the module's unique
 * identifier; ThreadConnect runs on the WorkerBase background thread via Start, or inline via
 * StartSync. Modules flagged as resident-system active are skipped. For every other module,
 * AddProductivityBuffer first stores five hidden productivity counters from the "ACT:DFPS?" reply.
 * A raw counter record is then fetched with one of two commands, and each driver-defined counter
 * is matched to its raw entry by ID, scaled and tagged. GetCounterResetDate sends a separate
 * "diag:list" command for every kept counter to read its last reset time.
 */
using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// An implementation of the Worker class for LC EMF query.
    /// </summary>
    public class LcEmfQueryWorker : WorkerBase
    {
        /// <summary>
        /// Dictionary containing a list of tagged EMF counters per device.
        /// The key is the unique identifier of the module.
        /// </summary>
        private Dictionary<string, List<IEmfCounter>> result;

        /// <summary>
        /// Keep current device driver instance.
        /// </summary>
        private IIxteVexDevDrv deviceDriver;

        /// <summary>
        /// Create an instance of this class.
        /// </summary>
        /// <param name="deviceDriver">Instance of the current LC device driver.</param>
        public LcEmfQueryWorker(IIxteVexDevDrv deviceDriver)
        {
            this.ThreadName = "LcEMF Worker";
            this.deviceDriver = deviceDriver;
            // Created once per worker, so running ThreadConnect twice on the same instance appends
            // to the lists already stored.
            result = new Dictionary<string, List<IEmfCounter>>();
        }

        /// <summary>
        /// Gets the result of the EMF query.
        /// </summary>
        public Dictionary<string, List<IEmfCounter>> Result
        {
            // Returns the live dictionary that the background thread fills, so it is complete only
            // once WorkDone has been raised.
            get { return result; }
        }

        /// <summary>
        /// Overrides the base method that queries the EMF counters of the connected modules.
        /// Call from a background thread.
        /// </summary>
        protected override void ThreadConnect()
        {
            try
            {
                IIxteVexDevDrv devDrv = deviceDriver;

                foreach (LC1100Module activeModule in devDrv.Modules)
                {
                    // Skipped modules get no entry in result at all, not even the productivity
                    // counters.
                    if (activeModule.IsResidentSystemActive)
                    {
                        continue;
                    }

                    // Runs before the counter query, so a module whose query below fails and hits
                    // continue still keeps its five hidden productivity counters.
                    AddProductivityBuffer(activeModule);                    

                    LCDiagDataRecord bufferCounters;

                    // For modules with "CS_IO", the whole reply, with its quotes removed, becomes
                    // a single entry in Values. The lookup below can then match only the counter
                    // whose ID equals that reply's first comma-separated field. If the command is
                    // refused, Values stays empty and every counter is logged as not present.
                    if (activeModule.HasCU("CS_IO"))
                    {
                        bufferCounters = new LCDiagDataRecord();
                        bufferCounters.Values = new List<string>();
                        LCReplyData counterValues = devDrv.Send(activeModule, "ACT:CNT? \"VLSW\"");
                        if (counterValues.IsAcceptedCommand)
                        {
                            bufferCounters.Values.Add(counterValues.Reply.Replace("\"", ""));
                        }                        
                    }
                    else
                    {
                        // Each failed check below logs at debug level and skips the rest of this
                        // module, leaving only its productivity counters.
                        LCReplyData counterValues = devDrv.Send(activeModule, "DIAG:LIST \"CNT\"");
                        if (counterValues == null)
                        {
                            FileLogger.Write(LogCategory.Debug, LogLevel.Error, "LcAddon", "ReplyData is null");
                            continue;
                        }
                        else if (!counterValues.IsAcceptedCommand)
                        {
                            FileLogger.Write(LogCategory.Debug, LogLevel.Error, "LcAddon", "ReplyData: " + counterValues.CodeDescription + " (" + counterValues.UnParsed + ")");
                            continue;
                        }
                        else if (counterValues.AdditionalLabDeviceData == null)
                        {
                            FileLogger.Write(LogCategory.Debug, LogLevel.Error, "LcAddon", "Additional ReplyData is null");
                            continue;
                        }
                        else if (!(counterValues.AdditionalLabDeviceData is LCDiagData))
                        {
                            FileLogger.Write(LogCategory.Debug, LogLevel.Error, "LcAddon", "ReplyData type: " + counterValues.AdditionalLabDeviceData.GetType());
                            continue;
                        }
                        else if ((counterValues.AdditionalLabDeviceData as LCDiagData).Data == null)
                        {
                            FileLogger.Write(LogCategory.Debug, LogLevel.Error, "LcAddon", "Additional ReplyData.Data is null");
                            continue;
                        }
                        else if ((counterValues.AdditionalLabDeviceData as LCDiagData).Data.Count == 0)
                        {
                            FileLogger.Write(LogCategory.Debug, LogLevel.Error, "LcAddon", "Additional ReplyData.Data is empty");
                            continue;
                        }

                        // Only the first record of the diagnostic data is searched for counter
                        // entries.
                        bufferCounters = (counterValues.AdditionalLabDeviceData as LCDiagData).Data[0];
                    }

                    List<LC1100Counter> activeModuleCounters = devDrv.GetModuleCounters(activeModule);
                    foreach (LC1100Counter cnt in activeModuleCounters)
                    {
                        // An entry matches when its first comma-separated field equals the
                        // driver's counter ID; the first such entry wins.
                        string counter = bufferCounters.Values.Find((string counterSearch) =>
                        {
                            string[] dataDescriptor = counterSearch.Split(',');
                            if (dataDescriptor[0] == cnt.ID)
                            {
                                return true;
                            }

                            return false;
                        });

                        if (counter == null)
                        {
                            FileLogger.Write(LogCategory.Debug, LogLevel.Warning, "Counter " + cnt.ID + " returned by device driver is not present in the real module " + activeModule.ModuleUniqueIdentifier);
                            continue;
                        }

                        // Index 2 of an entry holds the raw value and index 3 the raw limit. Both
                        // scale the same way: with scaling 1/1000, an entry "ID,x,5000,8000" gives
                        // Value 5 and Limit 8.
                        string[] counterData = counter.Split(',');

                        // Counters whose ProductLevel is not 2, or whose Name is empty, are
                        // dropped without any log entry.
                        if (cnt != null && cnt.ProductLevel == 2 && !string.IsNullOrEmpty(cnt.Name))
                        {
                            bool isTagged = false;

                            // With a tag command, the counter is tagged only if the command is
                            // accepted, AllowValueReset is false, and the trimmed reply is neither
                            // empty nor "no info". A counter that allows value reset is never
                            // tagged on either path.
                            if (!string.IsNullOrEmpty(cnt.TagCommand))
                            {
                                LCReplyData tagCommand = devDrv.Send(activeModule, cnt.TagCommand);
                                if (tagCommand.IsAcceptedCommand)
                                {
                                    if (!cnt.AllowValueReset)
                                    {
                                        string resetTime = tagCommand.Reply.Trim();
                                        isTagged = !string.IsNullOrEmpty(resetTime) && !resetTime.Equals("no info");
                                    }
                                }
                            }
                            else
                            {
                                isTagged = !cnt.AllowValueReset;
                            }

                            double correctedCounterValue = Convert.ToDouble(counterData[3], CultureInfo.InvariantCulture);
                            // The value is parsed with the invariant culture, like the limit on
                            // the line above. For example, with scaling
                            // 1/1000 a raw 5000 gives 5.
                            double counterScaledValue = Convert.ToDouble(counterData[2], CultureInfo.InvariantCulture) * cnt.ScalingNumerator / cnt.ScalingDenominator;
                            // Rounded to two decimals after scaling, so a raw limit of 12346 with
                            // scaling 1/1000 becomes 12.35.
                            double counterLimitValue = Math.Round(correctedCounterValue * cnt.ScalingNumerator / cnt.ScalingDenominator, 2);

                            EmfCounter newCounter = new EmfCounter();
                            newCounter.Name = counterData[0];
                            newCounter.Title = cnt.NameLocalized;
                            newCounter.Tagged = isTagged;
                            // Formatting with ScaledFormat and parsing back trims Value to the
                            // precision that format shows.
                            newCounter.Value = Convert.ToDouble(counterScaledValue.ToString(cnt.ScaledFormat));
                            newCounter.Limit = Convert.ToDouble(counterLimitValue.ToString());
                            newCounter.Unit = cnt.ScaledUnitLocalized;
                            // Costs one extra command round trip per kept counter.
                            newCounter.LastReset = GetCounterResetDate(activeModule, newCounter.Name);
                            newCounter.DeviceId = activeModule.ModuleUniqueIdentifier;

                            // Normally already created by AddProductivityBuffer; this covers the
                            // case where the productivity reply was refused.
                            if (!result.ContainsKey(activeModule.ModuleUniqueIdentifier))
                            {
                                result.Add(activeModule.ModuleUniqueIdentifier, new List<IEmfCounter>());
                            }

                            result[activeModule.ModuleUniqueIdentifier].Add(newCounter);
                        }
                    }
                }
            }
            catch (ThreadAbortException me)
            {
                // After a thread abort, ThreadDone is not reached, so WorkDone is not raised; the
                // runtime also rethrows the abort when this catch block ends.
                FileLogger.Write(LogCategory.Error, LogLevel.Error, "LcAddon", "Querying EMFs was aborted", me);
                return;
            }
            catch (Exception ex)
            {
                // Any other failure keeps the counters gathered so far and still reaches
                // ThreadDone, so subscribers receive a partial result.
                FileLogger.Write(LogCategory.Error, LogLevel.Error, "LcAddon", "Querying EMFs from LC failed", ex);
            }

            ThreadDone();
        }

        /// <summary>
        /// Returns DateTime.MinValue when the module lacks "DI", the reply is missing, refused or
        /// not LCDiagData, no record's Item equals counterName, or every value in that record is
        /// empty.
        /// </summary>
        private DateTime GetCounterResetDate(LC1100Module activeModule, string counterName)
        {
            IIxteVexDevDrv devDrv = deviceDriver;

            if (!activeModule.HasCU("DI"))
            {
                return DateTime.MinValue;
            }

            string reset = "diag:list \"" + counterName + "\"";
            LCReplyData dataReset = devDrv.Send(activeModule, reset);
            if (dataReset != null)
            {
                if (dataReset.IsAcceptedCommand && dataReset.AdditionalLabDeviceData != null)
                {
                    if (dataReset.AdditionalLabDeviceData is LCDiagData)
                    {
                        foreach (LCDiagDataRecord data in (dataReset.AdditionalLabDeviceData as LCDiagData).Data)
                        {
                            if (data.Item == counterName)
                            {
                                foreach (string s in data.Values)
                                {
                                    // Unix Epoch Timestamp is:
                                    DateTime startDate = new DateTime(1970, 1, 1);
                                    // Only the first non-empty value is used. Its first comma
                                    // field counts seconds from the epoch, so "86400,..." yields
                                    // one day after it.
                                    if (s.Length > 0)
                                    {
                                        string[] counterValues = s.Split(',');
                                        startDate = startDate.AddSeconds(Convert.ToDouble(counterValues[0].Trim(), CultureInfo.InvariantCulture));
                                        return startDate;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Additional counters for the buffer (all detectors). Productivity counters.
        /// </summary>
        /// <param name="module">Module to add the counters to.</param>
        private void AddProductivityBuffer(LC1100Module module)
        {
            // If the device refuses this command, the module gets no productivity counters.
            LCReplyData recordsInfo = deviceDriver.Send(module, "ACT:DFPS?");
            if (!recordsInfo.IsAcceptedCommand)
            {
                return;
            }

            // The reply is read as at least five comma-separated integers, in the same order as
            // the three parallel arrays below. Each value is parsed with Convert.ToInt32.
            string[] productivityValues = recordsInfo.Reply.Split(',');
            string[] productivityNames = { "DFPSTotalTime", "DFPSOnTime", "DFPSAnaTime", "DFPSRunTime", "DFPSAnaCnt" };
            string[] productivityTitle = { "Module life time", "Module on time", "Module Analysis time", "Module Run time", "Module Analysis count" };
            string[] productivityUnit = { "seconds", "seconds", "seconds", "seconds", "counts" };

            // The bound 5 matches the length of the parallel arrays. Each counter is hidden and
            // untagged, with Limit 0 and no reset date.
            for (int i = 0; i < 5; i++)
            {
                EmfCounter counter = new EmfCounter();
                counter.DeviceId = module.ModuleUniqueIdentifier;
                counter.Name = productivityNames[i];
                counter.Title = productivityTitle[i];
                counter.Tagged = false;
                counter.Hidden = true;
                counter.Value = Convert.ToInt32(productivityValues[i]);
                counter.Limit = 0;
                counter.Unit = productivityUnit[i];
                counter.LastReset = DateTime.MinValue;

                if (!result.ContainsKey(module.ModuleUniqueIdentifier))
                {
                    result.Add(module.ModuleUniqueIdentifier, new List<IEmfCounter>());
                }

                result[module.ModuleUniqueIdentifier].Add(counter);
            }
        }
    }
}
