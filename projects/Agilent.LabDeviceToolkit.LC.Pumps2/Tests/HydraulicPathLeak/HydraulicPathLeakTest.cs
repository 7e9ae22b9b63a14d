/*
 * Runs a leak check on a sampler's hydraulic paths: the meter compresses each path to a target
 * pressure and holds it, and the plunger travel needed to keep that pressure is measured.
 * StepPrepare asks the user for the pressure limit, switches the sampler to feed mode, subscribes
 * to the pressure, position and event signals and creates the per-path state. The Step methods
 * then purge, measure the sampling path (skipped for 7167C|7137B types) and the injection path,
 * evaluate, and purge again. Each measurement uploads a COSY command list and starts it; events
 * with code 300 raised by that list go through HandleCosyEvent, which records the latest position
 * and pressure in the PathData of PathInUse and either releases or stops the list.
 * EvaluateMeasurement turns the two records into a leak rate or an invalid result, and the
 * Started, Finishing and Finished handlers unhook events, stop the list and deactivate signals.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.LC.Pumps2.Dialog;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DialogResult = System.Windows.Forms.DialogResult;
using HintDialog = Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.HintDialog;
using ICL_Sampler = Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.ICL_Sampler;
using ICL_UinversalValveDrive = Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves.ICL_UinversalValveDrive;
using InputValueDescription = Agilent.LabDeviceToolkit.Windows.Forms.InputValueDescription;
using LC_Reply = Agilent.LabDeviceToolkit.LC.InstrumentControl.ICL_Reply;
using LCRemoteService = Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService.LCRemoteService;
using SIGNAL = Agilent.LabDeviceToolkit.Xml.SIGNAL;
using Units = Agilent.LabDeviceToolkit.LC.LocalizedStrings.Units;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.HydraulicPathLeak
{
    /// <summary>
    /// Holds per-run state in properties that StepPrepare sets, so the other steps and handlers
    /// depend on StepPrepare having completed.
    /// </summary>
    public class HydraulicPathLeakTest : PumpTestBase
    {
        #region Members

        /// <summary>
        /// Despite the name this is a TimeSpan of 20 seconds. It sets the COSY wait between the two
        /// compression snapshots, divides the plunger travel (in minutes) to get the leak rate, and
        /// is reported as RVLeakMeasurementTime.
        /// </summary>
        private readonly TimeSpan _measurementWaitTimeSec;

        /// <summary>
        /// Maps each subscribed device signal to the SIGNAL item that NewSignalData appends its
        /// points to; ExtractStepData and the marker methods read the accumulated points back from
        /// these items.
        /// </summary>
        private readonly Dictionary<ISignalInfo, SIGNAL> _signals;
        
        #endregion Members

        #region Properties

        /// <summary>
        /// Set only when the sampler exposes an EventStream signal; when it is null, COSY events
        /// arrive through DeviceDriver.DataReceived instead.
        /// </summary>
        private ISignalInfo EventSignal { get; set; }

        private ICL_Houdini Sampler { get; set; }

        private DataResultValue LeakInjectionPath { get; set; }

        private DataResultValue LeakSamplingPath { get; set; }

        private ISignalInfo Position { get; set; }

        private ISignalInfo Pressure { get; set; }

        /// <summary>
        /// Created in StepPrepare and filled by the measurement steps, one entry per path measured,
        /// so its Count tells StepLeakMeasurementInjectionPath whether the sampling path ran first.
        /// </summary>
        private Dictionary<Path, PathData> PathData { get; set; }

        /// <summary>
        /// Written by the measurement steps and read from thread-pool tasks in HandleCosyEvent, so
        /// it must be set before the COSY list that raises the events is started.
        /// </summary>
        private Path PathInUse { get; set; }

        /// <summary>
        /// Throws KeyNotFoundException if PathInUse has no entry yet, which is why each measurement
        /// step adds its entry before starting its list.
        /// </summary>
        private PathData PathInUseData => PathData[PathInUse];

        #endregion Properties

        #region Methods

        public HydraulicPathLeakTest()
        {
            _signals = new Dictionary<ISignalInfo, SIGNAL>();

            // 20 seconds: GetMeasurementCosy emits it as "COSY:WAIT n,20", and EvaluateMeasurement
            // divides by its TotalMinutes, 0.333.
            _measurementWaitTimeSec = TimeSpan.FromSeconds(20);

            // Tags by initialization
            TestAutomation.Started += SamplerLeak_Started;
        }
        
        /// <summary>
        /// Each early return after ErrorAction leaves the signals unsubscribed and PathData unset.
        /// </summary>
        public void StepPrepare()
        {
            Sampler = mICLInstr.GetModule<ICL_Houdini>(ModuleUnderTest.ModuleUniqueIdentifier);

            // For 3167-type samplers, a not-ready list containing key 32 aborts the test before
            // any user prompt.
            if (Sampler.MatchesType("3167"))
            {
                var notReadyList = Instrument.DeviceDriver.GetModuleNotReadyList(Sampler.LcModule, CultureInfo.CurrentUICulture);
                if (notReadyList.ContainsKey(32))
                {
                    ShowMessageBox(String.Format(Strings.HydraulicPathLeakTest_StepPrepare_Message_Valve_Not_Linked, Sampler.LcModule.ModuleLabelName), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
                    this.ErrorAction(TESTSTATUS.AbortedbySystem, Strings.HydraulicPathLeakTest_StepPrepare_Comment_External_valve_not_linked_or_unavailable);
                    return;
                }
            }

            // Simulators skip the solvent confirmation; on real hardware Cancel aborts as
            // user-aborted.
            if (!Sampler.LcModule.IsSimulator && DialogResult.Cancel == MessageDlg.ShowDialog(String.Empty, Strings.HydraulicPathLeakTest_StepPrepare_Please_ensure_a_solvent_is_connected_to_port_S2_of_the_Multiwash_block_))
            {
                this.ErrorAction(TESTSTATUS.AbortedbyUser, Strings.HydraulicPathLeakTest_StepPrepare_Ensure_solvent_is_connected_to_port_S2_of_the_Multiwash_block);
                return;
            }

            // Door opening alert
            LCEventData reply;
            // Re-reads the FrontDoor state after every prompt, so the loop exits only when its
            // code becomes 25048 or the user cancels.
            while ((reply = Sampler.LookupStateMachine("FrontDoor")).CodeNumber != 25048)
            {
                if (DialogResult.Cancel == MessageDlg.ShowDialog(String.Empty, Strings.LeakTestALSCloseFrontDoor))
                {
                    this.ErrorAction(TESTSTATUS.AbortedbyUser, Strings.SamplerDoorOpen);
                    return;
                }
            }

            // DetermineMaxPressure records the abort itself, so a false result needs no further
            // handling here.
            if (!DetermineMaxPressure())
                return;
            
            Sampler.SetSamplerMode(SamplerMode.Feed);

            ActivateSignals();

            // Kept as properties because EvaluateMeasurement writes the result through PathData
            // and StepEvaluate reads IsValid from these same objects.
            LeakInjectionPath = PluginData.ResultValues["RVInjectionPathLeak"];
            LeakSamplingPath = PluginData.ResultValues["RVSamplingPathLeak"];

            PluginData.ResultValues["RVLeakMeasurementTime"].Value = _measurementWaitTimeSec.TotalSeconds;

            // PathInUse must have a value before PathData exists; the measurement steps overwrite
            // both entries as they run.
            PathInUse = Path.Injection;
            PathData = new Dictionary<Path, PathData>();
        }

        /// <summary>
        /// Works out the highest allowed pressure, asks the user for a value between 200 bar and
        /// that limit, and passes the accepted value to SetMaxPressure. Returns false, after
        /// ErrorAction, when the user cancels or enters something that is not an integer.
        /// </summary>
        private bool DetermineMaxPressure()
        {
            int maxPressure = Sampler.MaxPressure;
            // For types other than 7167C|7137B, an external valve can lower the limit below the
            // sampler's own MaxPressure.
            if (!Sampler.MatchesType("7167C|7137B"))
            {
                int maxPressureExternalValve = int.MaxValue;

                LCRemoteService remoteServices = new LCRemoteService(mICLInstr.DeviceDriver, Sampler);
                // The valve limit applies only when exactly one server is configured under
                // "ValvePath" and its module can be found; otherwise it stays int.MaxValue and
                // never wins the comparison below.
                if (remoteServices.ConfiguredServers.ContainsKey("ValvePath") && remoteServices.ConfiguredServers["ValvePath"].Count == 1)
                {
                    var name = remoteServices.ConfiguredServers["ValvePath"].First();
                    var module = mICLInstr.GetModule<ICL_UinversalValveDrive>(name);
                    if (module != null)
                    {
                        // A valve MaxPressure of zero or less counts as no limit.
                        maxPressureExternalValve = module.ValveDrive.ValveInfo.MaxPressure > 0 ? module.ValveDrive.ValveInfo.MaxPressure : int.MaxValue;
                    }
                }

                if (maxPressureExternalValve < maxPressure)
                {
                    // Records why the limit is lower than the sampler's, replacing any earlier
                    // entry with the same name.
                    TestResult.NAMEDVALUES.Replace(Strings.RVPressureLimitationReason, Strings.RVPressureLimitationReason, string.Format(Strings.HydraulicPathLeakTest_DetermineMaxPressure_External_valve_max_pressure, maxPressureExternalValve), string.Format(Strings.HydraulicPathLeakTest_DetermineMaxPressure_External_valve_max_pressure, maxPressureExternalValve), String.Empty, string.Empty, NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid, DISPLAYLEVEL.Standard, true, 0);

                    maxPressure = maxPressureExternalValve;
                }
            }

            var definedMaxPressure = 200;
            // Prefills the input with the computed limit, written in invariant culture so it
            // contains no group separators.
            var valueDescription = new InputValueDescription(Strings.RVMaximumPressure + " (" + Units.Bar + ")", new Regex(@"^\d+$"), maxPressure.ToString(CultureInfo.InvariantCulture));
            var value = 0;
            bool entered;
            do
            {
                // Keeps asking until an accepted value is entered; a null dialog result means the
                // user cancelled.
                var inputDialog = ShowMessageBoxValueInput(String.Format(Strings.HydraulicPathLeakTest_Define_Max_Pressure, definedMaxPressure, maxPressure), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel, valueDescription);
                if (inputDialog == null)
                {
                    this.ErrorAction(TESTSTATUS.AbortedbyUser, "");
                    return false;
                }

                if (!int.TryParse(inputDialog.Value, out value))
                {
                    this.ErrorAction(TESTSTATUS.AbortedbySystem, "Entered maximum is no valid integer!");
                    return false;
                }

                // Accepts values from 200 to maxPressure inclusive. With maxPressure 600: 150 and
                // 700 are rejected with a warning and a new prompt, while 400 is accepted.
                entered = definedMaxPressure <= value && !(value > maxPressure);
                if (!entered)
                {
                    ShowMessageBox(String.Format(Strings.HydraulicPathLeakTest_MaxPressureInputInvalid, definedMaxPressure, maxPressure), UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
                }
            } while (!entered);

            // Only a reduction is logged; entering exactly the computed limit adds no log line.
            if (value < maxPressure)
            {
                AddLogLine(String.Format("User defined reduced max pressure {0} bar (instead of {1}", value, maxPressure), LOG_CATEGORY.LogMessage);
            }

            SetMaxPressure(value);

            return true;
        }

        public void StepPurge()
        {
            Purge();
        }

        /// <summary>
        /// Measures the sampling path first and returns if it stopped the test, so the injection
        /// path is measured only after a sampling run that did not abort.
        /// </summary>
        public void StepMeasure()
        {
            StepLeakMeasurementSamplingPath();
            if (!TestAutomation.IsRunning)
                return;

            StepLeakMeasurementInjectionPath();
        }

        /// <summary>
        /// Do compression under sampling port closed in injecting port bypass mode
        /// </summary>
        public void StepLeakMeasurementInjectionPath()
        {
            // Sets the step comment, which is cleared again at the end of this method.
            TestResult.SET_COMMENT = Strings.HydraulicPathLeakTestStepInjectionPath;

            PathInUse = Path.Injection;
            // Adds the injection entry; ResultValue ties the path to the RVInjectionPathLeak value
            // that EvaluateMeasurement fills.
            PathData.Add(PathInUse, new PathData(PathInUse)
            {
                ResultValue = LeakInjectionPath,
            });

            // Wait until sampler is in defined compression capable state
            Sampler.WaitForDefinedState(25011, TimeSpan.FromSeconds(30));

            // More than one entry means the sampling path ran before, so the hydraulic path is
            // purged again before the injection measurement; on 7167C|7137B types the count stays
            // 1 and no purge runs.
            if (PathData.Count > 1)
            {
                Purge();
            }
            
            // List 20 sets prime mode and toggles the bypass, then appends the shared compression
            // sequence from GetMeasurementCosy.
            var cosyList = new List<string>
            {
                "COSY:NEW 20", // Initialize cosy list
                "COSY:ISEQ 20,'SAMPLER:MODE 3'", // Set prime mode
                "COSY:ISEQ 20,'VALVE:BYPASS'", // Activates / de-activates the bypass
            };
            cosyList.AddRange(GetMeasurementCosy(20));
            HandleReply(Sampler.SendCommand(cosyList, true), Strings.HydraulicPathLeakTest_Configuring_the_leak_measurement_failed);

            // Start the compression and wait for the end of the COSY list
            var reply = Sampler.SendAndWaitForEvent("STRS 20", false, new[] { "111" }, TimeSpan.FromMinutes(4));
            // By now HandleCosyEvent has set PathInUseData.Result from the list's events, and
            // EvaluateMeasurement turns it into the result value or an abort.
            EvaluateMeasurement(reply);

            TestResult.SET_COMMENT = "";
        }

        /// <summary>
        /// Do compression under injection port closed in sampling port bypass mode
        /// </summary>
        public void StepLeakMeasurementSamplingPath()
        {
            // On these types the step only logs a warning and adds no sampling entry to PathData.
            if (Sampler.MatchesType("7167C|7137B"))
            {
                AddLogLine(Strings.HydraulicPathLeakTest_StepLeakMeasurementSamplingPath_Sampling_Path_measurement_is_not_available_with_G7167C_sampler, LOG_CATEGORY.LogWarning);
            }
            else
            {
                TestResult.SET_COMMENT = Strings.HydraulicPathLeakTestStepSamplingPath;

                PathInUse = Path.Sampling;
                // Must be added before the list starts, because HandleCosyEvent writes to
                // PathInUseData as soon as the first event arrives.
                PathData.Add(PathInUse, new PathData(PathInUse)
                {
                    ResultValue = LeakSamplingPath,
                });

                // Wait until sampler is in defined compression capable state
                Sampler.WaitForDefinedState(25011, TimeSpan.FromSeconds(30));

                // List 30 adds a needle move to the wash port before the compression sequence.
                var cosyList = new List<string>
                {
                    "COSY:NEW 30", // Sampling path check is actually the second cosy list, but in fact the first one to have been started
                    "COSY:ISEQ 30,'SAMPLER:MODE 3'", // Set prime mode
                    "COSY:ISEQ 30,'VALVE:BYPASS'", // Activates / de-activates the bypass
                    "COSY:ISEQ 30,'SERVICE:VALVE:HEXS:POS 2'", // Needle in wash port
                };
                cosyList.AddRange(GetMeasurementCosy(30));
                // Appended after the shared sequence so the sampling path is purged once the
                // decompression has finished.
                cosyList.Add("COSY:ISEQ 30,'SERVICE:VALVE:HS:PURGE'"); // Purge the sampling path at the end
                HandleReply(Sampler.SendCommand(cosyList, true), Strings.HydraulicPathLeakTest_Configuring_the_leak_measurement_failed);

                // Start the compression and wait for the end of the COSY list
                var reply = Sampler.SendAndWaitForEvent("STRS 30", false, new[] { "111" }, TimeSpan.FromMinutes(4));
                EvaluateMeasurement(reply);

                TestResult.SET_COMMENT = "";
            }
        }

        public void StepEvaluate()
        {
            // Debug info
            var irregularPaths = PathData.Where(p => p.Value.Result != PathResult.Success).ToList();
            // When any path did not report Success, this text replaces the normal leak message in
            // every hint below, naming the failed paths, for example "Injection path,Sampling
            // path" in localized form.
            var debugInfo = irregularPaths.Any() ? String.Format(Strings.HydraulicPathLeakTest_StepEvaluate_Measurement_of___0___failed, String.Join(",", irregularPaths.Select(i => GetLocalizedPath(i.Key)))) : String.Empty;

            // Only the injection path is judged on 7167C|7137B types, since their sampling path is
            // never measured.
            if (Sampler.MatchesType("7167C|7137B"))
            {
                if (!LeakInjectionPath.IsValid)
                {
                    ShowHintAndAbort(Resources._7167CD_InjectionPath, irregularPaths.Any() ? debugInfo : String.Format(Strings.HydraulicPathLeakTestLeakMessage, Strings.HydraulicPathLeakTestInjectionPath), TESTSTATUS.Failed);
                }
            }
            else
            {
                // Three cases choose a different hint picture and message: both paths invalid,
                // only the injection path invalid, or only the sampling path invalid;
                // ShowHintAndAbort marks the test Failed in each.
                if (!LeakInjectionPath.IsValid && !LeakSamplingPath.IsValid)
                {
                    ShowHintAndAbort(Resources._3167_InjectionPath, irregularPaths.Any() ? debugInfo : String.Format(Strings.HydraulicPathLeakTestLeakMessageBothInvalid, Strings.HydraulicPathLeakTestSamplingPath, Strings.HydraulicPathLeakTestInjectionPath), TESTSTATUS.Failed);
                }
                else if (!LeakInjectionPath.IsValid)
                {
                    ShowHintAndAbort(Resources._3167_SamplingTight_InjectionLeaky, irregularPaths.Any() ? debugInfo : String.Format(Strings.HydraulicPathLeakTestLeakMessage, Strings.HydraulicPathLeakTestInjectionPath), TESTSTATUS.Failed);
                }
                else if (!LeakSamplingPath.IsValid)
                {
                    ShowHintAndAbort(Resources._3167_SamplingPath, irregularPaths.Any() ? debugInfo : String.Format(Strings.HydraulicPathLeakTestLeakMessage, Strings.HydraulicPathLeakTestSamplingPath), TESTSTATUS.Failed);
                }
                else
                {
                    // Test passed
                }

            }
        }

        /// <summary>
        /// Anything other than Injection gets the sampling path text.
        /// </summary>
        private string GetLocalizedPath(Path path)
        {
            return path == Path.Injection ? Strings.HydraulicPathLeakTestInjectionPath : Strings.HydraulicPathLeakTestSamplingPath;
        }

        public void StepCleanup()
        {
            Purge();
        }

        /// <summary>
        /// Removing each handler before adding it keeps a repeated Started event from subscribing
        /// Finishing and Finished twice.
        /// </summary>
        private void SamplerLeak_Started(object sender, TestStartEventArgs e)
        {
            TestAutomation.Finishing -= HydraulicPathLeak_Finishing;
            TestAutomation.Finishing += HydraulicPathLeak_Finishing;

            TestAutomation.Finished -= HydraulicPathLeak_Finished;
            TestAutomation.Finished += HydraulicPathLeak_Finished;
        }

        /// <summary>
        /// Runs once, because the handler removes itself first. Stops the sampler and resets its
        /// COSY lists so a list still running when the test ends cannot go on pressurizing.
        /// </summary>
        private void HydraulicPathLeak_Finishing(Object sender, TestFinishEventArgs e)
        {
            TestAutomation.Finishing -= HydraulicPathLeak_Finishing;
            Instrument.DeviceDriver.DataReceived -= DeviceDriver_DataReceived;

            // Try some cleanup, additional o the regular cleanup by the framework
            try
            {
                // Sampler is null when StepPrepare never ran; any exception is only traced so the
                // remaining finish handling still runs.
                Sampler?.SendCommand("STOP;COSY:RSET;");
            }
            catch (Exception ex)
            {
                EPTrace.Error("Cleanup - de-register event handler: " + ex.Message);
            }
        }

        /// <summary>
        /// Unhooks itself, deactivates the signals, closes the RDSIGMON channel and, on abort or
        /// for samplers matching 3167 in MatchesTypeOriginal, sends a single purge command to move
        /// the needle out of the wash port.
        /// </summary>
        private void HydraulicPathLeak_Finished(Object sender, TestFinishEventArgs e)
        {
            EPTrace.Info("Finished handler starts");
            TestAutomation.Finished -= HydraulicPathLeak_Finished;

            // One try block covers all three cleanup actions, so an exception in an earlier one
            // skips those after it and is only traced.
            try
            {
                DeactivateSignals();

                Instrument?.CloseChannel(Sampler?.LcModule, "RDSIGMON");

                // Sampler left in wash port position after in-place leak test since sampler firmware provides automatic reset on START
                // for all positions but wash port. Add closing of wash port if user aborts test or if test fails.
                if (e.Aborted || e.AbortedByUser || Sampler?.MatchesTypeOriginal("3167") == true)
                {
                    // Purge already occurs in cleanup step, so we just reset the sampler from wash port to needle in vial
                    Sampler?.SendCommand("SERVICE:VALVE:HS:PURGE");
                }
            }
            catch (Exception ex)
            {
                EPTrace.Error("Cleanup - close channels: " + ex.Message);
            }

            EPTrace.Info("Finished handler done");
        }

        /// <summary>
        /// Forward the COSY event to a path specific handler.
        /// </summary>
        /// <param name="param"></param>
        private void HandleCosyEvent(int param)
        {
            // Runs on a thread-pool task so the event callback returns at once; the SendCommand
            // calls below run there too. Only params 1000, 1001 and 1020 are handled, and any
            // other value is ignored.
            Task.Run(() =>
            {
                var logCategory = PathInUse == Path.Injection ? Strings.HydraulicPathLeakTestInjectionPath : Strings.HydraulicPathLeakTestSamplingPath;
                switch (param)
                {
                    // Param 1000 comes before "COSY:SYNC n,1100" in the list, which waits for the
                    // "COSY:SND 1100" sent here; sending STOP instead keeps the list from
                    // continuing when the pressure is too low.
                    case 1000: // first measurement before pressure reached
                        PathInUseData.CompressStepOne = ExtractStepData();
                        if (!CheckTargetPressure(PathInUseData.CompressStepOne))
                        {
                            PathInUseData.Result = PathResult.TargetPressureNotReached;
                            Sampler.SendCommand("STOP"); // stop pump from pumping if target pressure has not been reached
                        }
                        else Sampler.SendCommand("COSY:SND 1100"); // continue with list of actions
                        break;
                    // Param 1001 follows the 10-second stabilization wait. Its snapshot replaces
                    // the one from 1000 and becomes the start point for the leak measurement; the
                    // marker is blue for the injection path and red for the sampling path.
                    case 1001: // first measurement after pressure reached
                        PathInUseData.CompressStepOne = ExtractStepData();
                        AddXMarkerToIndex(logCategory, PathInUse == Path.Injection ? Color.Blue : Color.Red, PathInUseData.CompressStepOne.PositionIndex);
                        UpdateDebugResultValues();
                        if (!CheckTargetPressure(PathInUseData.CompressStepOne))
                        {
                            PathInUseData.Result = PathResult.TargetPressureNotReached;
                            Sampler.SendCommand("STOP"); // stop pump from pumping if target pressure has not been reached
                        }
                        break;
                    // Param 1020 follows the 20-second hold. The list then waits at "COSY:SYNC
                    // n,1120", so the "COSY:SND 1120" below is sent whichever result is set.
                    case 1020: // second measurement after wait
                        PathInUseData.CompressStepTwo = ExtractStepData();
                        AddXMarkerToIndex(logCategory, PathInUse == Path.Injection ? Color.Blue : Color.Red, PathInUseData.CompressStepTwo.PositionIndex);
                        UpdateDebugResultValues();
                        // Compares the two snapshot pressures as a percentage. With 600 and 590
                        // bar, 100 - 98.33 = 1.67, so the result is Success; with 600 and 585, 2.5
                        // exceeds 2 and the limit is exceeded.
                        if (Math.Abs(100 - (100.0 * PathInUseData.CompressStepTwo.Pressure) / PathInUseData.CompressStepOne.Pressure) > 2) // limited to 2% pressure difference
                        {
                            PathInUseData.Result = PathResult.CompressPressureDifferenceLimitExceeded;
                        }
                        else PathInUseData.Result = PathResult.Success;

                        Sampler.SendCommand("COSY:SND 1120"); // continue with list of actions
                        break;
                }
            });
        }

        /// <summary>
        /// Reads the newest position and pressure that NewSignalData has appended. PositionIndex is
        /// the index of that last position point, used for markers. Needs both signals registered
        /// by ActivateSignals.
        /// </summary>
        private CompressionStepData ExtractStepData()
        {
            var positions = _signals[Position].GetSignalDataY();
            var pressures = _signals[Pressure].GetSignalDataY();
            var compressionStepData = new CompressionStepData
            {
                Position = positions.Last(),
                Pressure = pressures.Last(),
                PositionIndex = positions.Length - 1,
            };

            return compressionStepData;
        }

        private bool CheckTargetPressure(CompressionStepData compressionStepData)
        {
            // With MaxPressure 400, only a pressure above 380 bar counts as reached.
            return compressionStepData.Pressure > MaxPressure * 0.95; // 5% tolerance for reached target pressure
        }

        /// <summary>
        /// Error and Timeout replies abort the test. Any other reply means the COSY list ended, and
        /// the path's Result that HandleCosyEvent set decides what is written.
        /// </summary>
        private void EvaluateMeasurement(LC_Reply reply)
        {
            switch (reply.Result)
            {
                case LC_Reply.MethodResult.Error:
                    this.ErrorAction(TESTSTATUS.AbortedbySystem, String.Format(Strings.HydraulicPathLeakTest_Start_of_leak_measurement_failed, GetLocalizedPath(PathInUse)));
                    break;
                case LC_Reply.MethodResult.Timeout:
                    this.ErrorAction(TESTSTATUS.AbortedbySystem, String.Format(Strings.HydraulicPathLeakTest_StepLeakMeasurementInjectionPath_Leak_measurement_of__0__timed_out, GetLocalizedPath(PathInUse)));
                    break;
                default: // all others are fine with the COSY list
                    {
                        UpdateDebugResultValues();

                        var measurmentValue = PathInUseData.ResultValue;
                        switch (PathInUseData.Result)
                        {
                            case PathResult.Success:
                                // Leak rate is plunger travel per minute of hold. With positions
                                // 1200 and 1195 over 20 s, the rate is 5 / 0.333 = 15.
                                measurmentValue.Value = Math.Abs(PathInUseData.CompressStepTwo.Position - PathInUseData.CompressStepOne.Position) / _measurementWaitTimeSec.TotalMinutes;
                                break;
                            case PathResult.TargetPressureNotReached:
                            case PathResult.CompressPressureDifferenceLimitExceeded:
                                // A failed path shows explanatory text marked Invalid instead of a
                                // number, with no limits or unit, so StepEvaluate sees it as
                                // invalid.
                                measurmentValue.TestXmlItem.LIMITS = null; // Do not compare it as this value can and should vary over a large range of values
                                measurmentValue.TestXmlItem.NAMEDVALUE_UNIT = String.Empty;
                                measurmentValue.TestXmlItem.SET_VALUE = PathInUseData.Result == PathResult.TargetPressureNotReached ? Strings.HydraulicPathLeakTest_Target_pressure_not_reached : Strings.HydraulicPathLeakTest_Target_pressure_not_reached_after_repressurize;
                                measurmentValue.TestXmlItem.ValidState = NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
                                measurmentValue.TestXmlItem.Show();
                                break;
                            // Any other Result, meaning the list finished without the events that
                            // set Success or a failure, aborts as an unexpected stop.
                            default:
                                this.ErrorAction(TESTSTATUS.AbortedbySystem, String.Format(Strings.HydraulicPathLeakTest_StepLeakMeasurementInjectionPath_Leak_measurement_of__0__was_aborted_during_unexpectedly, GetLocalizedPath(PathInUse)));
                                break;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Deactivates the signals before the modal hint so no further data is added while the
        /// dialog is open; the status is recorded before the dialog appears.
        /// </summary>
        private void ShowHintAndAbort(Bitmap picture, string message, TESTSTATUS status = TESTSTATUS.AbortedbySystem)
        {
            DeactivateSignals();

            this.ErrorAction(status, message);
            ShowDlgModal(new HintDialog(message + "\r\n\r\n" + Strings.HydraulicPathLeakTest_ShowHintAndAbort_Info, picture));
        }

        /// <summary>
        /// Rewrites the debug values of every path measured so far, not only PathInUse.
        /// </summary>
        private void UpdateDebugResultValues()
        {
            if (PathData.ContainsKey(Path.Injection))
            {
                UpdateDebugResultValues(PathData[Path.Injection]);
            }

            if (PathData.ContainsKey(Path.Sampling))
            {
                UpdateDebugResultValues(PathData[Path.Sampling]);
            }
        }

        private void UpdateDebugResultValues(PathData data)
        {
            // Builds result keys such as "RVSamplingPathLeakCompress1Position"; a snapshot that is
            // still null leaves its values unchanged.
            var path = data.SamplerPath == Path.Sampling ? "Sampling" : "Injection";

            if (data.CompressStepOne != null)
            {
                PluginData.ResultValues["RV" + path + "PathLeakCompress1Position"].Value = data.CompressStepOne.Position;
                PluginData.ResultValues["RV" + path + "PathLeakCompress1Pressure"].Value = data.CompressStepOne.Pressure;
            }

            if (data.CompressStepTwo != null)
            {
                PluginData.ResultValues["RV" + path + "PathLeakCompress2Position"].Value = data.CompressStepTwo.Position;
                PluginData.ResultValues["RV" + path + "PathLeakCompress2Pressure"].Value = data.CompressStepTwo.Pressure;
            }
        }

        /// <summary>
        /// Looks up signals by name substring, taking the first match; any that are missing are
        /// skipped. Pressure, position and flush pump position feed _signals through NewSignalData,
        /// and the event stream feeds HandleCosyEvent either as a signal or through the device
        /// driver.
        /// </summary>
        private void ActivateSignals()
        {
            Pressure = Sampler.Signals.FirstOrDefault(s => s.Name.Contains("MeterPressure"));
            Position = Sampler.Signals.FirstOrDefault(s => s.Name.Contains("MeterPosition"));
            var flushPumpPosition = Sampler.Signals.FirstOrDefault(s => s.Name.Contains("FlushPumpPosition"));
            EventSignal = Sampler.Signals.FirstOrDefault(s => s.Name.Contains("EventStream"));

            // Clears entries from an earlier call so each signal is registered once.
            _signals.Clear();

            if (Pressure != null)
            {   
                _signals.Add(Pressure, PluginData.Signals["MeterPressure"].TestXmlItem);
                Pressure.Device.SubscribeSignal(Pressure, NewSignalData, null);
            }

            if (Position != null)
            {
                _signals.Add(Position, PluginData.Signals["MeterPosition"].TestXmlItem);
                Position.Device.SubscribeSignal(Position, NewSignalData, null);
            }

            if (flushPumpPosition != null)
            {
                _signals.Add(flushPumpPosition, PluginData.Signals["FlushPumpPosition"].TestXmlItem);
                flushPumpPosition.Device.SubscribeSignal(flushPumpPosition, NewSignalData, null);
            }

            // If signal is null, then read module's EventStream from the DeviceDriver, instead of from a Signal
            if (EventSignal == null)
            {
                // Fallback path: DeviceDriver_DataReceived picks COSY events out of the driver
                // data; HydraulicPath_Finishing removes this subscription.
                Instrument.DeviceDriver.DataReceived += DeviceDriver_DataReceived;
            }
            else
            {
                EventSignal.Device.SubscribeSignal(EventSignal, NewEventData, null);
                Sampler.ActivateSignal(EventSignal, false);
            }

            // Activate all sampler signals (as group in order to reduce xml write delays)
            Sampler.ActivateSignal(_signals.Keys, false);

            // Wait a second for the signals to become active
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Unsubscribes and deactivates every entry of _signals but leaves them in the dictionary;
        /// EventSignal is set to null, so a repeat call skips the event signal.
        /// </summary>
        private void DeactivateSignals()
        {
            foreach (var signal in _signals)
            {
                signal.Key.Device.UnsubscribeSignal(signal.Key, NewSignalData);
                Sampler.DeactivateSignal(signal.Key, true);
            }

            if (EventSignal != null)
            {
                EventSignal?.Device.UnsubscribeSignal(EventSignal, NewEventData);
                Sampler.DeactivateSignal(EventSignal, true);
                EventSignal = null;
            }
        }

        /// <summary>
        /// Runs COSY list 10, which sets prime mode, purges and then raises event 1019, and waits
        /// up to 90 seconds for either "300,1019" or "305". Green markers on all signals bracket
        /// the purge.
        /// </summary>
        private void Purge()
        {
            var cosyList = new List<string>
            {
                "COSY:NEW 10",                                  // Initialize cosy list
                "COSY:ISEQ 10,'SAMPLER:MODE 3'",                // Set prime mode
                "COSY:ISEQ 10,'PURGE'",                         // Start purge
                "COSY:EVNT 10,1019",                            // Print start of purge time stamp
            };
            // The list has to be uploaded before "COSY:STRT 10" starts it below.
            HandleReply(Sampler.SendCommand(cosyList, true), Strings.HydraulicPathLeakTest_DoPurge_Configuring_the_purge_process_failed_);

            AddXMarker(Strings.HydraulicPathLeakTestStepPurge, Color.Green);
            // Start the purge and wait for the purge event (300,1019) or the failure event (305)
            var reply = Sampler.SendAndWaitForEvent("COSY:STRT 10", false, new[] { "300,1019", "305" }, TimeSpan.FromMinutes(1.5));
            AddXMarker(Strings.HydraulicPathLeakTestStepPurge, Color.Green);
            // The two texts are passed for failure and timeout; event code 305 is checked
            // separately afterwards and aborts the test.
            HandleReply(reply, Strings.HydraulicPathLeakTest_DoPurge_Purging_the_hydraulic_path_failed_, Strings.HydraulicPathLeakTest_DoPurge_Timeout_while_purging_the_hydraulic_path);
            if (reply.LCReply.CodeNumber == 305)
            {
                this.ErrorAction(TESTSTATUS.AbortedbySystem, Strings.HydraulicPathLeakTest_DoPurge_Purging_the_hydraulic_path_failed_);
            }
        }

        /// <summary>
        /// Builds the shared measurement sequence for a given list number. The list compresses,
        /// raises event 1000, waits for the host release 1100, stabilizes 10 s, compresses again
        /// and raises 1001, holds 20 s, compresses and raises 1020, waits for release 1120, then
        /// decompresses. For list 20 and MaxPressure 400, the first entry is "COSY:ISEQ
        /// 20,'~METER:COMP:PRESSURE 2,400'".
        /// </summary>
        private IEnumerable<string> GetMeasurementCosy(int listNumber)
        {
            // The list is built when called, so MaxPressure and the wait time are read at that
            // moment.
            return new List<string>
            {
                String.Format("COSY:ISEQ {0},'~METER:COMP:PRESSURE 2,{1}'", listNumber, MaxPressure),               // Compression target pressure, the compression is not stopped until this pressure is reached, max pressure down the line might interrupt
                String.Format("COSY:EVNT {0},1000", listNumber),                                                    // Print current position
                String.Format("COSY:SYNC {0},1100", listNumber),                                                    // Wait until target pressure gets reached, if target pressure not reached test will stop the compression and abort test
                String.Format("COSY:WAIT {0},10", listNumber),                                                      // Stabilization due to automatic regulation

                String.Format("COSY:ISEQ {0},'~METER:COMP:PRESSURE 2,{1}'", listNumber, MaxPressure),               // Compression target pressure, the compression is not stopped until this pressure is reached, max pressure down the line might interrupt
                String.Format("COSY:EVNT {0},1001", listNumber),                                                    // Print current position

                String.Format("COSY:WAIT {0},{1}", listNumber, (int)_measurementWaitTimeSec.TotalSeconds),          // Wait for the micro leak

                String.Format("COSY:ISEQ {0},'~METER:COMP:PRESSURE 2,{1}'", listNumber, MaxPressure),               // Compression target pressure, the compression is not stopped until this pressure is reached, max pressure down the line might interrupt
                String.Format("COSY:EVNT {0},1020", listNumber),                                                    // Print current position
                String.Format("COSY:SYNC {0},1120", listNumber),                                                    // Again wait until target pressure gets reached (should be immediately), if not test will stop the compression and abort test
                String.Format("COSY:WAIT {0},1", listNumber),                                                       // Short pause before decompression

                String.Format("COSY:ISEQ {0},'~METER:DECOMP:PRESSURE 2,2'", listNumber),                            // Decompress (move plunger back down)
                String.Format("COSY:WAIT {0},1", listNumber),                                                       // Wait for the pressure to go down
            };
        }

        /// <summary>
        /// Used only when no EventStream signal exists. Ignores data that is not LCEventData and
        /// any event code other than 300, and passes the parameter number on as the COSY event
        /// number.
        /// </summary>
        private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = e.Data as LCEventData;
            if (eventData == null) return;

            // Print current position event captured
            if (eventData.CodeNumber != 300)
                return;

            int param = eventData.ParamNumber;
            HandleCosyEvent(param);
        }

        /// <summary>
        /// Signal new cycle state data received.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="signal"></param>
        /// <param name="signalData"></param>
        private void NewEventData(ICL_BaseDevice sender, ISignalInfo signal, LCSignalData signalData)
        {
            // Returns when the point list is null or empty.
            if (!(signalData.LCVariantDataPoints?.Count() > 0))
                return;

            // Each point is parsed as JSON; only points with EventNo 300 and a Param are
            // forwarded. A parse error is logged as a warning and the loop moves on to the next
            // point.
            foreach (var dataPoint in signalData.LCVariantDataPoints)
            {
                try
                {
                    JObject json = JObject.Parse(dataPoint.JSONString);
                    JToken eventNumber, paramNumber;
                    if (json.TryGetValue("EventNo", StringComparison.InvariantCulture, out eventNumber)
                        && json.TryGetValue("Param", StringComparison.InvariantCulture, out paramNumber)
                        && eventNumber.Value<int>() == 300)
                    {
                        HandleCosyEvent(paramNumber.Value<int>());
                    }
                }
                catch (Exception ex)
                {
                    AddLogLine(ex.ToString(), LOG_CATEGORY.LogWarning);
                }
            }
        }

        /// <summary>
        /// Appends scaled points to the SIGNAL item of the signal that produced them. Empty batches
        /// and signals no longer in _signals are ignored.
        /// </summary>
        private void NewSignalData(ICL_BaseDevice sender, ISignalInfo signal, LCSignalData signalData)
        {
            if (signalData.ScaledDataPoints.Length == 0) return;

            //  Just in case signal data comes during deactivation
            if (!_signals.ContainsKey(signal)) return;

            if (!_signals[signal].X_STEPSpecified)
            {
                // Sets the x step once, from the first batch's interval converted from
                // milliseconds to minutes; for example 500 ms gives 0.00833 minutes per point.
                _signals[signal].SET_XSTEP(0, (double)signalData.Interval / 60000); //Milliseconds to minutes.
            }

            _signals[signal].AddDataPointsY(signalData.ScaledDataPoints);
        }

        /// <summary>
        /// Places the marker at the current end of each signal.
        /// </summary>
        protected override void AddXMarker(string label, Color color)
        {
            this.AddXMarker(label, color, 0);
        }

        /// <summary>
        /// Add marker at some blocking event before
        /// </summary>
        /// <param name="text"></param>
        /// <param name="color"></param>
        /// <param name="xOffset"></param>
        protected void AddXMarker(string text, Color color, double xOffset)
        {
            foreach (KeyValuePair<ISignalInfo, SIGNAL> xmlItem in _signals)
            {
                double[] data = xmlItem.Value.GetSignalDataY();
                if (data == null || data.Length == 0) continue;


                // x is the time of the latest point in minutes. With 120 points and a 0.00833
                // step, x is 1.0, moved back by xOffset and kept at or above 0.
                double x = data.Length * xmlItem.Value.X_STEP;

                x -= xOffset;
                if (x < 0) x = 0;
                xmlItem.Value.AddSignalMarkerX(text, x, color);
            }
        }

        /// <summary>
        /// Places the marker at a point index instead of at the end. Index 60 with a 0.00833 step
        /// gives 0.5 minutes. The same index is used on every signal, including those with fewer
        /// points.
        /// </summary>
        internal void AddXMarkerToIndex(string text, Color color, double index)
        {
            foreach (KeyValuePair<ISignalInfo, SIGNAL> xmlItem in _signals)
            {
                double x = index * xmlItem.Value.X_STEP;
                if (x < 0) x = 0;
                xmlItem.Value.AddSignalMarkerX(text, x, color);
            }
        }

        #endregion Methods
    }
}
