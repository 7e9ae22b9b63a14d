/*
 * Runs a delay volume calibration as a series of public Do* steps called by the test automation. A
 * configuration dialog picks the detector, pump and injector, and the instrument is then
 * parameterized. A sample is injected, and the detector signal and the fraction collector's delay
 * sensor signal are recorded while the pump runs. Instrument_OnSignalData appends incoming data
 * points to the signals held in mTestData. DoEvaluate finds a peak in each signal, turns their
 * time difference into a volume through the pump flow, lets the user confirm it, and writes it to
 * the chosen fraction collectors. CheckPrerequisites must run first because it creates mAfraco,
 * mDetector, mPump and mInjector, and the Finished handler undoes the run's changes under
 * mFinishedLock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Schema;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Linq;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Tests.LC.Samplers;
using Agilent.LabDeviceToolkit.Common;
using Convert = System.Convert;
using Strings = Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using SamplerNeedleState = Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.ICL_Sampler.SamplerNeedleState;
using LabDeviceToolkit.LC;
using Math = System.Math;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{ 
    /// <summary>
    /// Class implementing a procedure to calibrate the delay volume.
    /// </summary>
    public class DelayVolumeCalibration    // NEW V2.0B.001
        : SamplerEnhancedProcedureBase
    {
        #region definitions

        /// <summary>
        /// Defines the detector types supported by this test.
        /// </summary>
        protected enum DetectorType
        {
            /// <summary>
            /// The detector is a variable wave length detector (DAD/ MWD/ VWD).
            /// </summary>
            DAD_MWD_VWD,
            /// <summary>
            /// The detector is a fluorescence detector.
            /// </summary>
            FLD,
            /// <summary>
            /// The detector is a universal interface board.
            /// </summary>
            UIB,
            /// <summary>
            /// The detector is a refractice index detector.
            /// </summary>
            RID,
            /// <summary>
            /// The detector type is unknown.
            /// </summary>
            Unknown,
            /// <summary>
            /// An external detector which works in conjunction with a manual injector.
            /// </summary>
            ManualInjector
        }

        /// <summary>
        /// Defines the search modes for peak slope times that are supported by the test.
        /// </summary>
        protected enum PeakTimeSearchMode
        {
            /// <summary>
            /// The user manually selected the search mode 'inflection points'.
            /// </summary>
            InflectionTime,
            /// <summary>
            /// The user manually selected the search mode 'half of maximum'.
            /// </summary>
            HalfOfMaximum,
            /// <summary>
            /// The user manually selected the search mode 'maximum'.
            /// </summary>
            Maximum,
            /// <summary>
            /// A time was provided by the user (manually calculated) and this search mode was overwritten.
            /// </summary>
            Manually,
            /// <summary>
            /// A search mode was not defined resp. is not applicable.
            /// </summary>
            Undefined
        }
        
        #endregion
        #region members

        /// <summary>
        /// Wrapper for the injector picked in the configuration dialog, created in
        /// DetermineDetectorAndPump. The injection, readiness, vial selection and cleanup steps
        /// dereference it, so they rely on CheckPrerequisites having run.
        /// </summary>
        protected SamplerDevice mInjector = null;
        /// <summary>
        /// Device wrapper around the module under test, created in CheckPrerequisites. It supplies
        /// the fraction collector version, cluster state, tray and needle data. It is disposed at
        /// the end of the Finished handler, after its peak detector, selection valve and remote
        /// service settings have been put back.
        /// </summary>
        protected AfracoDevice mAfraco = null;
        /// <summary>
        /// Set only when the selected injector is an open-bed sampler. It feeds the plug solvent
        /// limit in SetInstrumentParamsInjector and the save and restore of the sampler mode around
        /// the default methods in MakeSystemReady.
        /// </summary>
        protected HathiDevice mHathiSamplerDevice = null;
        /// <summary>
        /// Source of the per-module setpoint commands and of the comma-separated
        /// 'Method.DetectorSettingsToKeep' list used when the detector method is kept.
        /// </summary>
        internal DelayVolumeCalibrationSettings mSettings = new DelayVolumeCalibrationSettings();

        /// <summary>
        /// Created in CheckPrerequisites from the instrument's device driver. The pump and detector
        /// wrappers below, and the readiness and warm-up helpers, are looked up through it by
        /// module unique identifier.
        /// </summary>
        protected Agilent.LabDeviceToolkit.LC.InstrumentControl.ICL_Instrument mICLInstrument;
        /// <summary>
        /// Looked up for the selected detector. Only its runtime type matters here: PrepareDetector
        /// takes the Hg-Xe lamp path when it is an ICL_Det_Solaris.
        /// </summary>
        protected Agilent.LabDeviceToolkit.LC.InstrumentControl.ICL_BaseDevice mICLDetector;
        /// <summary>
        /// Null when there is no pump or when manual pump control was chosen. PurgePump reports an
        /// error without it, and CheckPrerequisites prefers it over a raw command when switching a
        /// pump back on.
        /// </summary>
        protected Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ICL_Pump mICLPump;
        
        /// <summary>
        /// Modules whose settings are restored, in insertion order, at the end of the Finished
        /// handler. The module under test is added when the test starts, and
        /// SetDefaultMethodOnAllModules adds every module that receives default method parameters.
        /// </summary>
        protected List<RestoreModule> mRestoreModules;
        /// <summary>
        /// These four flags record which data channels were opened on the fraction collector and on
        /// the detector. The stop methods close only the channels that are open and clear the flag,
        /// so a second stop call does nothing.
        /// </summary>
        protected bool mIsAfracoRDSigMonCUOpened;
        protected bool mIsAfracoRAWDCUOpened;
        protected bool mIsDetectorRAWDCUOpened;
        protected bool mIsDetectorRDSCUOpened;
        /// <summary>
        /// True once TurnOnPump has sent the switch-on command itself. The Finished handler passes
        /// it as 'unattended', so a pump this test started is switched off without asking, while a
        /// pump that was already running leads to a question.
        /// </summary>
        protected bool mIsCalibrationHasTurnedOnPump;
        protected bool mIsPerformHathiAutoClean;
        /// <summary>
        /// While true, raw data records are dropped in Instrument_OnSignalData. The fraction
        /// collector flag is cleared by the first subtract-signal record from the module under test
        /// and set again by an error record or by DoStartSignals. The detector flag works the same
        /// way and is also cleared when a raw data channel registration succeeds.
        /// </summary>
        protected bool mIgnoreAfracoSignals = true;
        protected bool mIgnoreDetectorSignals = true;
        /// <summary>
        /// Set after the adapter prompt or helper reported success. The Finished handler then asks
        /// for the adapter to be removed once and clears the flag.
        /// </summary>
        protected bool mFDSAdapterHasBeenChanged = false;
        /// <summary>
        /// Set only after the start command was accepted and its event arrived. The Finished
        /// handler stops calibration mode and offers needle cleanup only when this is true.
        /// </summary>
        protected bool mHasCalibStartBeenSent = false;
        /// <summary>
        /// Reused by ShowWaitBoxUntilEventOccurs for every wait on a device event. Its text,
        /// module, timeout and event code are replaced each time.
        /// </summary>
        protected WaitBox mWaitBox = new WaitBox();
        /// <summary>
        /// True only when CheckPrerequisites itself added the interface board detector to the
        /// fraction collector's cluster list, so only such an addition is undone.
        /// </summary>
        protected bool mHasUIBBeenClusteredByCalibration = false;
        /// <summary>
        /// Once set, DoStopPumpIfDesired returns at once, so the user is asked about the pump at
        /// most once per run. CheckPrerequisites clears it at the start of each run.
        /// </summary>
        protected bool mWasTurnOffPumpAlreadyAsked = false; // this is a workaround for RC-342

        protected LC1100Module mDetector = null; // the detector the delay volume determination shall be performed with
        protected LC1100Module mPump = null; // this is the pump we will control if existing
        /// <summary>
        /// Chosen by DetermineDetectorType after the dialog. It decides which detector signal
        /// collects data, which scale factor is applied, and which signal the peak search reads.
        /// </summary>
        protected DetectorType mDetectorType = DetectorType.Unknown;
        /// <summary>
        /// Holds every recorded signal and result value. It is created in the Started handler and
        /// dereferenced by the steps that record data or results.
        /// </summary>
        protected Agilent.LabDeviceToolkit.Tests.LC.Samplers.DelayVolumeCalibrationData mTestData = null;
        protected DateTime mSignalStartTime = DateTime.Now;
        /// <summary>
        /// Offset added to every raw delay sensor point. DoStartSignals sums 25 readings of the
        /// sensor counts and divides by -25. If the readings average 1200, the field becomes -1200
        /// and a raw point of 1250 is stored as 50.
        /// </summary>
        protected double mAfracoDelaySensorBaseLine = 0.0f;
        /// <summary>
        /// Read from the fraction collector for the selected detector in CheckPrerequisites, or
        /// newly created when none exists. DoEvaluate records its old value, overwrites it with the
        /// new volume and writes it to each selected fraction collector.
        /// </summary>
        protected DelayVolumeInformation mDelayVolumeInformation = null; // this contains the previously stored delay volume information read from the fraction collector

        /// <summary>
        /// The peak detector list as it was before CheckPrerequisites replaced it with the selected
        /// detector. The Finished handler writes it back when it is not null.
        /// </summary>
        protected List<string> mConfiguredPeakDetectors = null;
        /// <summary>
        /// Copied from the fraction collector before the dialog opens. The Finished handler writes
        /// it back for classical fraction collectors, where the dialog's valve selection may have
        /// replaced it.
        /// </summary>
        protected string mConfiguredSelectionValve = null; // this contains the unique identifier of the selection valve the fraction collector considers as belonging to itself

        /// <summary>
        /// Drives the volume math: multiplying by 1000/60 gives µl per second, so at 1 ml/min a
        /// peak distance of 12.6 s corresponds to 210 µl. CheckPrerequisites sets 5 for the
        /// preparative scale version and 1 otherwise, before the dialog can change it.
        /// </summary>
        protected double mPumpFlow = 0.0; // in units of ml/min
        /// <summary>
        /// Sent as the 'STPT' setpoint to every module. It sets the wait in
        /// DoWaitUntilPumpReachedStoptime and the signal graph range of 60 times this value in
        /// seconds.
        /// </summary>
        protected double mPumpStoptime = 0.0; // in units of minutes
        protected double mPumpMaxFlowRamp = 0.0; // in units of ml/min²
        /// <summary>
        /// The default of 5.0 is replaced before the dialog opens by 20.0 for the MicroScale, Hathi
        /// and CellariusPreparative versions, and then by the dialog value. The injector setup
        /// commands format it into the volume setpoint.
        /// </summary>
        protected double mInjectorVolume = 5.0; // in units of ul
        protected int mInjectorVialPosition = 1; // represents the 'vial position number', e.g.: sampler with standard tray: [1...100], vial sampler: [1...84], multisampler: [0...4] for external vial tray, [5...9] for internal vial tray
        /// <summary>
        /// -1 means no loop was chosen, in which case 'WLOP' is not sent to dual-loop injectors.
        /// Dual-needle samplers send this value plus one as the needle use mode.
        /// </summary>
        protected int mInjectorWorkingLoop = -1; // in case of a multisampler with two loops installed the used loop is stored here
        /// <summary>
        /// -1 means there is nothing to restore. RestoreClusterActiveDevice resets it to -1 only
        /// after the restore succeeded.
        /// </summary>
        protected int mPreviousClusterActiveDevice = -1; // contains the unique identifier of the cluster active module at start of the test execution
        /// <summary>
        /// Open-bed samplers need this text to be non-empty. Its first character chooses reference
        /// vial, drawer or internal rack addressing in SetInstrumentParamsInjector.
        /// </summary>
        protected string mInjectorVialPositionText = String.Empty; // contains the text of the selected vial position (required for new gen1/2 samplers)
        protected DateTime mPumpStartedAt = DateTime.Now;
        /// <summary>
        /// Shown in the results when positive, and compared exactly against 0.25 in the fallback
        /// internal volume table of GetInternalVolume.
        /// </summary>
        protected double mDiameter = 0.0; // the capillary's inner diameter in mm
        /// <summary>
        /// Purge settings from the dialog. PurgePump uses them only when mDoPurgePump is set.
        /// </summary>
        protected double mPurgePumpFlow = 5.0;
        protected int mPurgePumpTimeMin = 5;
        /// <summary>
        /// Mapped to the composition and solvent valve commands in SetInstrumentParamsPump, unless
        /// a pump cluster composition was chosen.
        /// </summary>
        protected PumpChannel mPumpChannel = PumpChannel.A1; // the active pump channel to be used for the calibration procedure
        protected string mPumpClusterMaster = String.Empty;
        /// <summary>
        /// When not empty and the pump type contains '1361', the cluster composition and flow
        /// commands replace the per-channel composition command.
        /// </summary>
        protected string mPumpClusterComposition = String.Empty;
        protected bool mDoPurgePump = false;
        /// <summary>
        /// When true, MakeSystemReady reads back the detector settings named in the keep list
        /// before resetting methods and sends them again afterwards. SetInstrumentParamsDetector
        /// also skips setpoints that touch those settings.
        /// </summary>
        protected bool mKeepDetectorMethodAsIs = false;
        /// <summary>
        /// For each module unique identifier, the commands that re-apply kept detector settings
        /// after the default method was loaded.
        /// </summary>
        protected Dictionary<string, List<string>> mMethodRestoreCommands = new Dictionary<string, List<string>>();
        /// <summary>
        /// Taken for the whole cleanup in the Finished handler.
        /// </summary>
        protected object mFinishedLock = new object();
        /// <summary>
        /// A raw record from the module under test is added to the delay sensor signal only when
        /// its signal id equals this value. CheckPrerequisites changes the default of 13 to 0 for
        /// the FractionBox version and to 4017 for the Hathi and Cellarius versions. The raw data
        /// channel setup registers the same id.
        /// </summary>
        protected int mDelaySensorSignalId = 13;
        /// <summary>
        /// Number of leading detector values still to be dropped. It is set from a negative
        /// high-resolution run time and counted down across records by AddDetectorSignalData.
        /// </summary>
        protected int mNumberOfDetektorValuesToIgnore = 0;
        /// <summary>
        /// Fraction collector identifiers chosen in the dialog for a cluster. When the list is not
        /// empty, the cluster master is looked up and both appear in the results.
        /// </summary>
        protected List<string> mClusteredFractionCollectors = new List<string>();
        protected AfracoClusterState mClusterState = AfracoClusterState.NotClustered;
        /// <summary>
        /// Unique identifier of the cluster master. When set, the confirmation dialog lists the
        /// master first, then the other configured fraction collectors.
        /// </summary>
        protected string mClusterMasterUniqueIdentifier = String.Empty;

        #endregion
        #region constructors

        /// <summary>
        /// Initializes a new instance of <see cref="DelayVolumeCalibration"/>.
        /// </summary>
        public DelayVolumeCalibration()
        {
            mRestoreModules = new List<RestoreModule>();
            mIsPerformHathiAutoClean = false;

            // Both handlers unsubscribe themselves when called, so one instance reacts to one
            // start and one finish only.
            TestAutomation.Started += TestAutomation_Started;
            TestAutomation.Finished += TestAutomation_Finished;
        }
        #endregion
        #region event handling

        /// <summary>
        /// Called by the event <see cref="SeqLogEngine.TestAutomation.Started"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"><see cref="TestStartEventArgs"/></param>
        protected virtual void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            // @Note This one is called before the ErrorHandler - so do not use the error handler in the body of this method
            TestAutomation.Started -= TestAutomation_Started;
            // Remember the module under test, so its settings get restored at the end of the test
            mRestoreModules.Add(new RestoreModule(this, ModuleUnderTest));
            // Steps that record signals or results rely on this object existing, so the start
            // event must come before them.
            mTestData = new DelayVolumeCalibrationData(PluginData);
        }

        /// <summary>
        /// Called by the event <see cref="SeqLogEngine.TestAutomation.Finished"/>.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">>The <see cref="TestFinishEventArgs"/>.</param>
        protected virtual void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Unsubscribing first means a second Finished event no longer reaches this cleanup.
            TestAutomation.Finished -= TestAutomation_Finished;
            // The whole cleanup runs under this lock; no other method of the class takes it.
            lock (mFinishedLock)
            {
                // Closing the signal channels first stops further data records before calibration
                // mode, pump and modules are changed. Both stop methods do nothing when no channel
                // is open.
                DoAfracoStopMonitorDelaySensorSignal();
                DoDetectorStopMonitorUVSignal();

                if (mHasCalibStartBeenSent)
                {
                    // If the calib mode is still active, we need to stop it first
                    StopCalibration();
                    // Open-bed samplers get a cleanup dialog, owned by the first open form when
                    // there is one, before the pump is handled.
                    if (mInjector != null && mInjector.IsOpenBedSampler)
                    {
                        // prompt user to cleanup the needle
                        var dlg = new HathiAutoCleanDialog();

                        dlg.AutoCleanControl.Instrument = Instrument.DeviceDriver;
                        dlg.AutoCleanControl.Item = mInjector.Module;
                        var frms = Application.OpenForms;
                        if (frms.Count > 0) dlg.ShowDialog(frms[0]); else dlg.ShowDialog();
                        // The device reference on the control is cleared after the modal dialog
                        // returns.
                        dlg.AutoCleanControl.HathiDevice = null;
                    }
                }
                // Runs without asking only when this test switched the pump on. It does nothing
                // when the pump question was already asked during this run.
                DoStopPumpIfDesired(mIsCalibrationHasTurnedOnPump);
                // Asks the user before switching lamps off, and sends nothing when both lamps
                // report off.
                DoTurnOffDetectorLampsIfDesired();

                // Puts the cluster active module back if StartCalibration changed it and
                // DoEvaluate did not already restore it.
                RestoreClusterActiveDevice();

                if (mFDSAdapterHasBeenChanged)
                {
                    // Prompts for removal of the adapter installed during CheckPrerequisites. The
                    // flag is cleared whatever the outcome, so the prompt appears once.
                    ChangeNeedleIfPrepSystem(Strings.DVTRemoveFDSAdapter);
                    mFDSAdapterHasBeenChanged = false;
                }

                if (mAfraco != null)
                {
                    // Restarts the generic fraction collector remote services that
                    // CheckPrerequisites stopped.
                    mAfraco.RestorePreviouslyStoppedGenericFCRemoteServices(true);

                    if (mConfiguredPeakDetectors != null)
                    {
                        mAfraco.SetConfiguredPeakDetectors(mConfiguredPeakDetectors);
                    }
                    
                    // The selection valve setting is written back only for classical fraction
                    // collectors, which is where the dialog's selection may have replaced it.
                    if (IsClassicalAfraco())
                    {
                        mAfraco.ConfiguredSelectionValve = mConfiguredSelectionValve;
                    }                    

                    mAfraco.IndoorLight.TurnOff();

                    // Errors while detaching the door handler or disposing the device are
                    // swallowed, so the injector program is still deleted and the modules are
                    // still restored.
                    try
                    {
                        mAfraco.OnCloseDoorRequired -= mAfraco_OnCloseDoorRequired;
                        mAfraco.Dispose();
                    }
                    catch
                    {
                    }
                }

                // Removes injector program 65 created by SetInjectorProgram. Nothing is sent for
                // manual injectors or for fraction collector versions that do not use the program.
                DeleteInjectorProgram();
                // Each restore module sends its instructions in the order the modules were added.
                foreach (RestoreModule module in this.mRestoreModules)
                {
                    module.SendRestoreInstructions();
                }
            }
        }

        /// <summary>
        /// Called from both DoEvaluate and the Finished handler. The stored identifier is reset
        /// only when the set call succeeds, so a failed attempt is retried by the next call and a
        /// successful one makes later calls do nothing.
        /// </summary>
        private void RestoreClusterActiveDevice()
        {
            if (mPreviousClusterActiveDevice > -1)
            {
                if (mAfraco != null)
                {
                    if (mAfraco.SetClusterActiveModule(mPreviousClusterActiveDevice))
                    {
                        mPreviousClusterActiveDevice = -1;
                    }
                }
            }
        }


        #region statusbar text  
        /// <summary>
        /// Places this test's resource manager at the front of the collection returned by the base
        /// class, ahead of the managers already in it.
        /// </summary>
        protected override Collection<System.Resources.ResourceManager> ResourceStringManagers
        {
            get
            {
                Collection<System.Resources.ResourceManager> managers = base.ResourceStringManagers;
                managers.Insert(0, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.ResourceManager);
                return managers;
            }
        }
        #endregion

        #endregion

        #region h => handler

        // Called when the seqeuence step is finished
        protected override void TestFinishingEventHandler(object sender, TestFinishEventArgs e)
        {
            base.TestFinishingEventHandler(sender, e);
        }

        /// <summary>
        /// Stores the prerequisites outcome as the step result. CheckPrerequisites creates the
        /// device wrappers that the later steps use.
        /// </summary>
        public void DoCheckPrerequisites()
        {
            SetTestResult(CheckPrerequisites());
        }

        /// <summary>
        /// These steps switch ModuleUnderTest between the modules chosen in the dialog, so the
        /// commands and state checks of the following step target that module. They rely on
        /// CheckPrerequisites having set the fields.
        /// </summary>
        public void DoUsePumpAsModuleUnderTest()
        {
            ModuleUnderTest = mPump;
        }

        public void DoUseInjectorAsModuleUnderTest()
        {
            ModuleUnderTest = mInjector.Module;
        }

        public void DoUseDetectorAsModuleUnderTest()
        {
            ModuleUnderTest = mDetector;
        }

        /// <summary>
        /// mAfraco.Module is the module the test was started on, so this switches back after steps
        /// that targeted another module.
        /// </summary>
        public void DoUseAfracoAsModuleUnderTest() // NEW V2.1A.001
        {
            ModuleUnderTest = mAfraco.Module; 
        }

        /// <summary>
        /// Broadcasts the stop time, parameterizes four modules in parallel threads, and then
        /// starts listening for signal data. The step result is the first non-success result in
        /// pump, detector, fraction collector, injector order, or Error on timeout.
        /// </summary>
        public void DoSetInstrumentParams() 
        {
            // NEW V2.1A.001: Spawn a global Stoptime command to all instrument modules
            string reqCmd = string.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime); 
            foreach (var module in Instrument.Modules)
            {
                InstrumentSendCommand(module, reqCmd);
            }

            InternalTestResult result = InternalTestResult.Success;

            // Schedule four parallel threads:
            // 1. parameterize the pump
            // 2. parameterize the detector
            // 3. parameterize the fraction collector
            // 4. parameterize the injector
            // ... and wait for their completion
            AutoResetEvent waitOne = new AutoResetEvent(false);
            // Each slot starts as Error, so a worker that has not finished leaves Error behind.
            // Each thread writes only its own index.
            List<InternalTestResult> results = new List<InternalTestResult>();
            // waitCount starts at the number of workers, and the thread that brings it to zero
            // signals the event.
            int steps = 4;
            int waitCount = steps;
            for (int n = 0; n < steps; n++) { results.Add(InternalTestResult.Error); }
            waitOne.Reset();

            Thread thread = new Thread(() => { 
                results[0] = SetInstrumentParamsPump(mPump);
                // waitCount is decremented atomically from four threads; the thread that brings it
                // to zero signals waitOne.
                if (Interlocked.Decrement(ref waitCount) < 1) { waitOne.Set(); }
            });
            thread.Start();

            thread = new Thread(() => {
                results[1] = SetInstrumentParamsDetector(mDetector);
                if (Interlocked.Decrement(ref waitCount) < 1) { waitOne.Set(); }
            });
            thread.Start();

            thread = new Thread(() => {
                // The fraction collector is taken from ModuleUnderTest, so the sequence must have
                // the fraction collector as module under test when this step runs.
                results[2] = SetInstrumentParamsAfraco(ModuleUnderTest);
                if (Interlocked.Decrement(ref waitCount) < 1) { waitOne.Set(); }
            });
            thread.Start();

            thread = new Thread(() => {
                results[3] = SetInstrumentParamsInjector();
                if (Interlocked.Decrement(ref waitCount) < 1) { waitOne.Set(); }
            });
            thread.Start();

            // Waits up to 600000 ms. On timeout the result is Error, while the worker threads may
            // still be running and writing their slots.
            if (!waitOne.WaitOne(60000 * 10)) // 10 min timeout
            {
                result = InternalTestResult.Error; // timeout exceeded
            }
            else // all parallel calls have returned
            {
                result = InternalTestResult.Success;
                // Results are scanned in pump, detector, fraction collector, injector order, and
                // the first non-success value is reported.
                foreach (var thread_result in results)
                {
                    if (InternalTestResult.Success != thread_result) 
                    { result = thread_result; break; }
                } 
            }
            

            // From here on, signal records from the instrument reach Instrument_OnSignalData; the
            // channels themselves are opened by later setup steps.
            Instrument.OnSignalData += Instrument_OnSignalData;

            SetTestResult(result);
        }

        /// <summary>
        /// Without a pump the test result is left unchanged. PurgePump itself returns Skipped when
        /// purging was not selected.
        /// </summary>
        public void DoPurgePump()
        {
            if (mPump != null)
            {
                SetTestResult(PurgePump());
            }
        }

        public void DoPrepareDetector()
        {
            SetTestResult(PrepareDetector());
        }

        public void DoInjectorDrawFromVial()
        {
            // Always draws 5.0 from the configured vial position, not mInjectorVolume.
            SetTestResult(InjectorDrawFromVial(mInjectorVialPosition, 5.0));
        }

        /// <summary>
        /// Waits the pump stop time rounded up to whole seconds: 0.5 min gives 30 s and 0.51 min
        /// gives 31 s. It polls once a second and pumps window messages so the user interface stays
        /// responsive.
        /// </summary>
        public void DoWaitUntilPumpReachedStoptime()
        {
            mPumpStartedAt = DateTime.Now;
        	TimeSpan waitPeriod = new TimeSpan(0, 0, (int) Math.Ceiling(60.0 * mPumpStoptime));
            while ((DateTime.Now - mPumpStartedAt) < waitPeriod)
            {
                Application.DoEvents();
                Thread.Sleep(1000);
            }
        }

        public void DoStartCalibration()
        {
            SetTestResult(StartCalibration());
        }

        public void DoStopCalibration()
        {
            SetTestResult(StopCalibration());
        }

        /// <summary>
        /// Puts the module under test into calibration mode. For clustered generic fraction
        /// collectors it first takes over the cluster active module. mHasCalibStartBeenSent is set
        /// only after the start event arrived.
        /// </summary>
        private InternalTestResult StartCalibration()
        {
            LCReplyData response = null;
            if (mAfraco.IsGenericFractionCollector)
            {
                // NEW V2.1D.002 To make sure we really calibrate the cluster slave instruments delay volumes
                // we must activate the cluster slave module active mode for the instrument
                if (mAfraco.ClusterState == AfracoClusterState.ClusterSlave || mAfraco.ClusterState == AfracoClusterState.ClusterMaster)
                {
                    // The previous active module is saved before switching so
                    // RestoreClusterActiveDevice can hand it back. Failure to read it or to switch
                    // ends the step with Error and a comment.
                    if (!mAfraco.GetClusterActiveModule(out mPreviousClusterActiveDevice))
                    {
                        TestResult.SET_COMMENT = Strings.ErrorCouldNotReadClusterActiveModule;
                        return InternalTestResult.Error;
                    }

                    if (!mAfraco.MakeMeTheClusterActiveModule())
                    {
                        TestResult.SET_COMMENT = Strings.ErrorCouldNotChangeClusterActiveModule;
                        return InternalTestResult.Error;
                    }
                }
                
                // Waits up to 30000 ms for event code 4852 after the start command.
                response = Instrument.SendAndWaitForEvent(ModuleUnderTest, "FRACCOL:CALIBRATION:START", 30000, true, new string[] { "4852" });
            }
            else
            {
                // If one of the module's state machines already reports code 4852, which is the
                // code this method waits for after starting, calibration is stopped before it is
                // started again.
                List<LCEventData> module_stms = Instrument.GetStateMachineList(ModuleUnderTest);
                LCEventData stm = module_stms.Find(temp => temp.CodeNumber == 4852);
                if (stm != null)
                {
                    Instrument.SendCommand(ModuleUnderTest, "CAL:STOP");
                }

                response = Instrument.SendAndWaitForEvent(ModuleUnderTest, "CAL:STRT", 45000, true, new string[] { "4852" }); // 'CAL:STRT' may take quite some time, so the timeout is 45s
            }

            // A rejected command and a missing event both count as failure. A missing event shows
            // up as AdditionalLabDeviceData being null.
            if (response.IsAcceptedCommand == false || response.AdditionalLabDeviceData == null)
            {
                // An accepted command without its event gets the plain failure text. A rejected
                // one also carries the device's localized description and error code.
                if (response.IsAcceptedCommand == true)
                {
                    TestResult.SET_COMMENT = Strings.TestCommentFailedToStartCalibrationMode;
                }
                else
                {
                    TestResult.SET_COMMENT = string.Format("{0}{1}{2} (EE{3})", Strings.TestCommentFailedToStartCalibrationMode, System.Environment.NewLine, response.CodeDescriptionLocalized, response.Code);
                }
                return InternalTestResult.Error;
            }

            // For a manual injector, 'PREP' is sent with up to 6000 ms allowed for code 129 or
            // 109; its reply is not checked.
            if (mInjector.IsManualInjector)
            {
                Instrument.SendAndWaitForEvent(ModuleUnderTest, "PREP", 6000, false, new string[] { "129", "109" });
            }

            mHasCalibStartBeenSent = true;
            return InternalTestResult.Success;
        }

        /// <summary>
        /// Ends calibration mode with the command for the fraction collector family; without a
        /// module under test nothing is sent. It always reports Success because replies are not
        /// checked.
        /// </summary>
        private InternalTestResult StopCalibration()
        {
            if (ModuleUnderTest == null)
            {
                return InternalTestResult.Success;
            }

            if (mAfraco.IsGenericFractionCollector == false)
            {
                InstrumentSendCommand(ModuleUnderTest, "CAL:STOP");
            }
            else
            {
                InstrumentSendCommand(ModuleUnderTest, "FRACCOL:CALIBRATION:DONE");
            }

            return InternalTestResult.Success;
        }

        public void DoTurnOnPump()
        {
            SetTestResult(TurnOnPump());
        }

        /// <summary>
        /// Sends 'PUMP 2' to the pump without checking the reply. Nothing is sent when the pump is
        /// under manual control.
        /// </summary>
        public void DoSwitchPumpIntoStandby()
        {
            if (mPump != null)
            {
                InstrumentSendCommand(mPump, "PUMP 2");
            }
        }

        /// <summary>
        /// Queries both lamps and chooses the question text by which ones are on. On Yes it
        /// switches the lamp off, and detectors whose label contains DAD, MWD or VWD also get 'VIS
        /// 0'.
        /// </summary>
        public void DoTurnOffDetectorLampsIfDesired()
        {
            bool uvLampsOn = false;
            bool visLampsOn = false;

            // Both queries leave their flag false for interface boards, a missing detector or a
            // rejected query, so such detectors never lead to a question.
            IsUVLampOn(mDetector, ref uvLampsOn);
            IsVisLampOn(mDetector, ref visLampsOn);

            if (uvLampsOn || visLampsOn)
            {
                string lampName;

                // Text choice: only the visible lamp is on, only the UV lamp is on, or both are
                // on.
                if (uvLampsOn == false)
                {
                    lampName = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageTheDetectorVISLampsIsStillTurnedOnDoYouWantItToBeTurnedOff;
                }
                else if (visLampsOn == false)
                {
                    lampName = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageTheDetectorUVLampsIsStillTurnedOnDoYouWantItToBeTurnedOff;
                }
                else
                {
                    lampName = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageTheDetectorLampsAreStillTurnedOnDoYouWantThemToBeTurnedOff;
                }

                if (System.Windows.Forms.DialogResult.Yes == ShowMessageBox(lampName, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.YesNo))
                {
                    InstrumentSendCommand(mDetector, "LAMP 0");
                    if (((mDetector.ModuleLabelName.Contains("DAD")) || (mDetector.ModuleLabelName.Contains("MWD"))) || (mDetector.ModuleLabelName.Contains("VWD")))
                    {
                        InstrumentSendCommand(mDetector, "VIS 0");
                    }
                }
            }
        }

        /// <summary>
        /// This is a interactive overload of 'DoStopPumpIfDesired()'.
        /// <seealso cref="DoStopPumpIfDesired(bool)"/>
        /// </summary>
        public void DoStopPumpIfDesired()
        {
            // Uses the pump-started flag as 'unattended', so the user is asked only about a pump
            // that was already running before the test.
            DoStopPumpIfDesired(mIsCalibrationHasTurnedOnPump);
        }

        /// <summary>
        /// Stop normal pump operation if desired.
        /// </summary>
        /// <param name="unattended"><c>true</c> to turn off the pump without asking the user; otherwise <c>false</c> (in this case the user gets asked).</param>
        public void DoStopPumpIfDesired(bool unattended)
        {
            if (mWasTurnOffPumpAlreadyAsked)
                return;

            mWasTurnOffPumpAlreadyAsked = true; // this is a workaround for RC-342

            if (mPump != null)
            {
                bool pumpIsOn;
                // For a '1361' pump, the cluster configuration reply is searched for the unique
                // identifier of every instrument module. Each module whose identifier occurs in
                // the reply text is treated as a cluster member.
                if (mPump.ModuleType.Contains("1361"))
                {
                    // * NEW V2.1D.001 An 1361 module could be part of a synchronized Cluster, in such a case we try to switch off all pumps which belong to the Cluster
                    // Here: mPump is the module under test - which is the master of the cluster
                    List<LC1100Module> clusterPumps = new List<LC1100Module>();

                    // test: check the cluster state
                    LCReplyData reply = InstrumentSendCommand(mPump, "CCFG?");
                    // When the query is rejected, the pump is treated as a cluster of one.
                    if (reply.IsAcceptedCommand)
                    {
                        foreach (LC1100Module dev in Instrument.Modules)
                        {
                            if (reply.Reply.Contains(dev.ModuleUniqueIdentifier))
                            {
                                clusterPumps.Add(dev);
                            }
                        }
                    }
                    else // We are not part of a cluster
                    {
                        clusterPumps.Add(mPump);
                    }

                    // introspection: determine pumps that are on
                    pumpIsOn = false;
                    // IsPumpOn overwrites the flag on each call, so the loop stops at the first
                    // pump found running.
                    foreach (var pump in clusterPumps)
                    {
                        IsPumpOn(pump, ref pumpIsOn);
                        if (pumpIsOn) break;
                    }

                    // If any cluster pump is running, all cluster pumps receive 'PUMP 0' after one
                    // confirmation. The method returns whether the user agreed or not.
                    if (pumpIsOn) // Pump is on
                    {
                        if (unattended || System.Windows.Forms.DialogResult.Yes == ShowMessageBox(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageThePumpIsStillRunningDoYouWantItToBeTurnedOff, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.YesNo))
                        {
                            foreach (var pump in clusterPumps)
                            {
                                reply = InstrumentSendCommand(pump, "PUMP 0");
                            }
                        }
                        return;
                    }

                }

                // single pump, or no pump of the cluster is running
                pumpIsOn = false;
                IsPumpOn(mPump, ref pumpIsOn);
            
                if (pumpIsOn) // Pump is on
                {
                    if (unattended || System.Windows.Forms.DialogResult.Yes == ShowMessageBox(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageThePumpIsStillRunningDoYouWantItToBeTurnedOff, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.YesNo))
                    {
                        InstrumentSendCommand(mPump, "PUMP 0");
                    }
                }  
            }
        }


        /// <summary>
        /// Purges the selected pump channel through the ICL pump at the purge flow for the purge
        /// time in minutes, blocking without cancellation. Any failure is traced and reported as
        /// Error.
        /// </summary>
        private InternalTestResult PurgePump()
        {
            // Returns Skipped when purging was not chosen, so callers may run this step
            // unconditionally.
            if (!mDoPurgePump)
                return InternalTestResult.Skipped;

            if (mICLPump == null)
            {
                EPTrace.TraceLine($"No ICL pump module found.", EPTraceLevels.Info);
                return InternalTestResult.Error;
            }

            var reply = this.mICLPump.PurgePump(
                this.mPumpChannel, this.mPurgePumpFlow,
                TimeSpan.FromMinutes(this.mPurgePumpTimeMin),
                CancellationToken.None);
            if (!reply.Succeeded)
            {
                EPTrace.TraceLine($"{reply.ErrorMessage}", EPTraceLevels.Info);
                return InternalTestResult.Error;
            }

            return InternalTestResult.Success;
        }


        /// <summary>
        /// Warms up the detector. Interface boards and refractive index detectors need nothing. An
        /// ICL_Det_Solaris detector gets its Hg-Xe lamp, and other detectors go through the UV and
        /// visible lamp checks. A 'PREP' with up to 180000 ms wait for code 129 follows only when
        /// all lamp steps succeeded.
        /// </summary>
        private InternalTestResult PrepareDetector()
        {
            if (IsDetectorUIB(mDetector) || IsDetectorUIB2(mDetector))
            {
                return InternalTestResult.Success;
            }

            if (this.mDetectorType == DetectorType.RID)
            {
                return InternalTestResult.Success;
            }

            InternalTestResult result = InternalTestResult.Success;

            // turn on lamps only for sensitive detector modules
            var hgXeDetector = this.mICLDetector as ICL_Det_Solaris;
            if (hgXeDetector != null)
            {
                result = this.TurnOnHgXeLampIfRequired(hgXeDetector);
            }
            else
            {
                result = TurnOnUVLampIfRequired(mDetector);
            }

            if (InternalTestResult.Success == result)
                result = TurnOnVisLampIfRequired(mDetector);

            if (result == InternalTestResult.Success)
            {
                // The outcome of the 'PREP' wait does not change the returned result.
                RunInstrumentCommand(mDetector, "PREP", 180000, true, new string[] { "129" });
            }

            return result;
        }

        private InternalTestResult PreparePumpAndDetector()
        {
            EPTrace.Method();

            // Spawn two worker threads for the time consuming update sequence on the detector and the pump
            WorkerThreadBase pumpThread = new WorkerThreadBase(null);
            WorkerThreadBase detectorThread = new WorkerThreadBase(null);

            pumpThread.Start();
            detectorThread.Start();

            // Wait for both threads to set their state to NOT RUNNING any more
            while ((pumpThread.State == System.Threading.ThreadState.Running || detectorThread.State == System.Threading.ThreadState.Running))
            {
                Application.DoEvents();
                Thread.Sleep(500);
            }

            pumpThread.Dispose();
            detectorThread.Dispose();

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Switches on the Hg-Xe lamp synchronously. A null detector counts as success, and any
        /// exception from the lamp call is traced and reported as Error.
        /// </summary>
        private InternalTestResult TurnOnHgXeLampIfRequired(ICL_Det_Solaris detector)
        {
            var dt = detector;
            if (dt != null)
            {
                try
                {
                    // The task is waited for, so an error inside Lamp_SwitchOnAsync reaches this
                    // catch, and the success trace is written after the lamp is on.
                    Task.Run(async () =>
                    {
                        await detector.Lamp_SwitchOnAsync(CancellationToken.None);
                    }).GetAwaiter().GetResult();

                    EPTrace.TraceLine("Turned on the Hg-Xe lamp.", EPTraceLevels.Info);
                }
                catch(Exception exc)
                {
                    EPTrace.TraceLine($"Failed to turn on the Hg-Xe lamp: {exc.Message}", EPTraceLevels.Info);
                    return InternalTestResult.Error;
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Draws from a vial through a chain of injector commands, each sent only when the previous
        /// reply was accepted: select vial, valve to the first position, needle, syringe draw,
        /// valve back, syringe dispense, needle to the wash port. The first rejected command skips
        /// the rest, and its description and code become the test comment.
        /// </summary>
        private InternalTestResult InjectorDrawFromVial(int vialPosNum, double volume)
        {
            // Manual injectors cannot perform the draw, so the step fails with Error and no
            // comment.
            if (mInjector.IsManualInjector)
            {
                return InternalTestResult.Error;
            }

            // select the vial ...
            string command = String.Format(System.Globalization.CultureInfo.InvariantCulture,"VIAL {0}", vialPosNum); 
        
            LCReplyData reply = mInjector.SendCommandSynchronously(command);
            // When the plain 'VIAL' selection is rejected or unanswered, the position is converted
            // with MakePositionString and retried as 'APOS'. A failed conversion returns Error
            // without a comment.
            if (reply == null || reply.IsAcceptedCommand == false)
            {
                // !!! NEW V1.3D.001 Support hathi/ 4x15ml 8x2ml syringe style sampler !!!
                // !!! NEW V1.3D.002 Support external vial trays of multisamplers !!!

                string posText = "";
                if (!mInjector.TrayInformation.MakePositionString(vialPosNum, !(mInjector.IsVialSampler), ref posText))
                {
                    return InternalTestResult.Error;
                }

                // select a vial from tray 1 or 2
                command = String.Format(System.Globalization.CultureInfo.InvariantCulture,"APOS {0}", posText);

                reply = mInjector.SendCommandSynchronously(command);
                if (reply == null || reply.IsAcceptedCommand == false)
                {
                    if (reply != null && reply.IsAcceptedCommand == false)
                    {
                        TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, reply.CodeDescriptionLocalized, reply.CodeNumber);
                    }
                    return InternalTestResult.Error;
                }
            }

            // position valve in wash position ...
            command = "VLVE 0,0,1";

            // Each movement waits up to its timeout for code 129 before the next command is
            // considered.
            reply = Instrument.SendAndWaitForEvent(mInjector.Module, command, 5 * 1000, true, new string[] { "129" });

            if (reply.IsAcceptedCommand) // Supress potential burr in the tubing
            {
                System.Threading.Thread.Sleep(1500);

                // draw solvent into jet ...
                command = "NDLE 2,0,0";

                reply = Instrument.SendAndWaitForEvent(mInjector.Module, command, 5 * 1000, true, new string[] { "129" }); 
            }

            if (reply.IsAcceptedCommand) // Supress potential burr in the tubing
            {
                System.Threading.Thread.Sleep(1500);
                // draw solvent from the vial ...
                int Timeout = 1000 * 60 * Convert.ToInt32(volume) + 90 * 1000;
                
                // The volume is formatted with two decimals in invariant culture, for example
                // 'SRNG 0,5.00,9'. The timeout above grows with the volume: Convert.ToInt32 rounds
                // half to even, so 5.0 gives 5 * 60000 + 90000 = 390000 ms and 2.5 gives 2 * 60000
                // + 90000 = 210000 ms.
                command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "SRNG 0,{0:0.00},9", volume);

                reply = Instrument.SendAndWaitForEvent(mInjector.Module, command, Timeout, true, new string[] { "129" });
            }

            if (reply.IsAcceptedCommand) // Supress potential burr in the tubing
            {
                System.Threading.Thread.Sleep(1500);

                // position valve in injection position ...
                command = "VLVE 2,0,1";

                reply = Instrument.SendAndWaitForEvent(mInjector.Module, command, 5 * 1000, true, new string[] { "129" });
            }

            if (reply.IsAcceptedCommand) // Supress potential burr in the tubing
            {
                System.Threading.Thread.Sleep(1500);

                // dispense remaining air in the capillary
                command = "SRNG 3,0,9";

                reply = Instrument.SendAndWaitForEvent(mInjector.Module, command, 45000, true, new string[] { "129" });
            }

            if (reply.IsAcceptedCommand)
            {
                System.Threading.Thread.Sleep(1500);

                // move needle to washport
                command = "NDLE 1,0,0";

                reply = Instrument.SendAndWaitForEvent(mInjector.Module, command, 30 * 1000, true, new string[] { "129" });
            }

            // Any rejected step reaches here with its own reply, so the comment carries that
            // reply's description and code.
            if (reply.IsAcceptedCommand == false)
            {
                TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, reply.CodeDescriptionLocalized, reply.CodeNumber);
                return InternalTestResult.Error;
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Sets the signal's start time only once: the first call stores xStart, and later calls
        /// keep the stored value. Either way the graph's x range is shifted to begin there. For
        /// example, X_START 2.5 s with an axis maximum of 60 gives a range of 2.5 to 62.5.
        /// </summary>
        private void SetSignalXStart(SIGNAL signal, double xStart)
        {
            if (signal == null)
            {
                return;
            }

            if (signal.X_STARTSpecified == false)
            {
                signal.X_START = xStart;
            }
            else
            {
                xStart = signal.X_START;
            }

            if (signal.X_AXISLENGTH != null)
            {
                signal.SET_GRAPH_XAXIS_SCALE(xStart, signal.X_AXISLENGTH.AXISMAX + xStart);
            }
        }

        /// <summary>
        /// Routes the start time to the signal that collects this detector type's data, so the x
        /// axis of the recorded trace lines up with its run time. Unknown uses the UV signal, and
        /// FLD chooses between the count and emission signals by module type.
        /// </summary>
        private void SetDetectorSignalXStart(double xStart)
        {
            switch (this.mDetectorType)
            {
                case DetectorType.DAD_MWD_VWD:
                case DetectorType.Unknown:  // Default to UV signal
                    SetSignalXStart(this.mTestData.Signals.Detector_UV_Signal.TestXmlItem, xStart);
                    break;

                case DetectorType.FLD:
                    if (IsDetectorFLD2(this.mDetector))
                    {
                        SetSignalXStart(this.mTestData.Signals.Detector_Count_Signal.TestXmlItem, xStart);
                    }
                    else
                    {
                        SetSignalXStart(this.mTestData.Signals.Detector_EM_Signal.TestXmlItem, xStart);
                    }
                    break;

                case DetectorType.RID:
                    SetSignalXStart(this.mTestData.Signals.Detector_RI_Signal.TestXmlItem, xStart);
                    break;

                case DetectorType.UIB:
                    SetSignalXStart(this.mTestData.Signals.Detector_UIB_Signal.TestXmlItem, xStart);
                    break;
            }
        }

        private void DoDebugOutput(LCSignalData data)
        {
            if (data == null)
            {
                return;
            }
        }

        /// <summary>
        /// Sorts incoming signal records by module. Records from the module under test feed the
        /// delay sensor signal or the interface board signal, and records from the selected
        /// detector feed the detector signal for its type. Subtract-signal records open the gate
        /// for raw data and set start times, error records close it, and raw data records are
        /// scaled and appended.
        /// </summary>
        private void Instrument_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            // The record is assumed to be an LCSignalData, and ModuleUnderTest and mDetector must
            // both be set when signals arrive.
            LCSignalData data = e.Data as LCSignalData;

            if (data.ModuleUniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier)
            {
                if (data.RecordType == LCSignalDataBase.RecordTypes.LevelData)
                {
                    return; // skip level info
                }
                else if (data.RecordType == LCSignalDataBase.RecordTypes.SubtractSignal || data.RecordType == LCSignalDataBase.RecordTypes.RawSubtractSignal)
                {
                    if (this.mIsAfracoRDSigMonCUOpened)
                    {
                        if (data.RunTime != 0)
                        {
                            SetSignalXStart(mTestData.Signals.DelaySensor.TestXmlItem, data.RunTime * 0.001);
                        }
                    }
                    this.mIgnoreAfracoSignals = false;
                    this.DoDebugOutput(data);
                }
                else if (data.RecordType == LCSignalDataBase.RecordTypes.Error)
                {
                    // An error record stops raw data from the fraction collector being recorded
                    // until the next subtract-signal record.
                    this.mIgnoreAfracoSignals = true;
                    this.DoDebugOutput(data);
                }
                else if (data.RecordType == LCSignalDataBase.RecordTypes.RawData) 
                {
                    if (data.DataPoints.Count == 0) return; // do not add any empty data records
                    if (this.mIgnoreAfracoSignals == true) { return; } // NEW V2.0B.001

                    // Only the configured delay sensor signal id is recorded; the id differs by
                    // fraction collector version.
                    if (data.SignalID == this.mDelaySensorSignalId)
                    {
                        // On the raw data channel, the start time comes from the first non-zero
                        // run time seen, converted from milliseconds to seconds.
                        if (this.mIsAfracoRAWDCUOpened && (data.RunTime != 0) && (mTestData.Signals.DelaySensor.TestXmlItem.X_STARTSpecified == false))
                        {
                            SetSignalXStart(mTestData.Signals.DelaySensor.TestXmlItem, data.RunTime * 0.001);
                        }

                        // correct the raw data ...
                        double[] d = new double[data.DataPoints.Count];
                        for (int i = 0; i < data.DataPoints.Count; ++i)
                        {
                            d[i] = mAfracoDelaySensorBaseLine + (double)data.DataPoints[i];
                        }

                        // ... and add it to the test result buffer ...
                        mTestData.Signals.DelaySensor.TestXmlItem.SET_XSTEP(0.0, data.Interval * 0.001);
                        mTestData.Signals.DelaySensor.AddYValues(d);
                    }
                    else if (data.SignalID == 14)
                    {
                        AddDetectorSignalData(mTestData.Signals.Detector_UIB_Signal, data, 100e-6);
                    }
                }
            }
            else if (data.ModuleUniqueIdentifier == this.mDetector.ModuleUniqueIdentifier) // Keep in mind: The mDetector must not be the same device as the module under test.
            {
                // A subtract-signal or high-resolution subtract-signal record opens the detector
                // gate. On the RD channel, its high-resolution run time either sets the start time
                // or, when negative, schedules leading values to be dropped.
                if (data.RecordType == LCSignalDataBase.RecordTypes.SubtractSignal || data.RecordType == LCSignalDataBase.RecordTypes.HighResSubtractSignal)
                {
                    this.mIgnoreDetectorSignals = false;
                    this.DoDebugOutput(data);

                    if (this.mIsDetectorRDSCUOpened)
                    {
                        if (data.RunTimeHighRes < 0)
                        {
                            // The number of values recorded before time zero is rounded up: a run
                            // time of -250 ms at a 100 ms interval gives Ceiling(2.5) = 3 values
                            // dropped.
                            this.mNumberOfDetektorValuesToIgnore = Convert.ToInt32(Math.Ceiling(-data.RunTimeHighRes / data.Interval));
                        }
                        else
                        {
                            this.SetDetectorSignalXStart(data.RunTimeHighRes * 0.001);
                        }
                    }
                }
                else if (data.RecordType == LCSignalDataBase.RecordTypes.Error)
                {
                    this.mIgnoreDetectorSignals = true;
                    this.DoDebugOutput(data);
                }
                else
                {
                    // Plain data records only provide the start time, in seconds, when their run
                    // time is non-zero; their points are not added.
                    if (data.RecordType == LCSignalDataBase.RecordTypes.Data)
                    {
                        if (data.RunTime != 0)
                        {
                            SetDetectorSignalXStart(data.RunTime * 0.001);
                        }
                    }

                    // Only raw data records with points go further, and only while the detector
                    // gate is open.
                    if (data.RecordType != LCSignalDataBase.RecordTypes.RawData || data.DataPoints.Count == 0) return; // do not add any empty data records
                    if (mIgnoreDetectorSignals == true) { return; }

                    // We do accept either the detectors or the UIBs UV signal.
                    if ((data.SignalID == 0) || (data.SignalID == 1) || (data.SignalID == 21))
                    {
                        // Each detector type stores its points into its own signal with a fixed
                        // scale factor. FLD uses the count signal for FLD2 modules and the
                        // emission signal otherwise.
                        switch (mDetectorType)
                        {
                            case DetectorType.Unknown: // for compatability - where we do not know what the detector will send us
                            case DetectorType.DAD_MWD_VWD:
                                AddDetectorSignalData(mTestData.Signals.Detector_UV_Signal, data, 476.837158203125e-6);
                                break;
                            case DetectorType.FLD:
                                if (IsDetectorFLD2(mDetector))
                                {
                                    AddDetectorSignalData(mTestData.Signals.Detector_Count_Signal, data, 10e-9);
                                }
                                else
                                {
                                    AddDetectorSignalData(mTestData.Signals.Detector_EM_Signal, data, 59.604644775390625E-9);
                                }
                                break;
                            case DetectorType.RID:
                                AddDetectorSignalData(mTestData.Signals.Detector_RI_Signal, data, 10e-3);
                                break;
                            case DetectorType.UIB:
                                AddDetectorSignalData(mTestData.Signals.Detector_UIB_Signal, data, 100e-6);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales every point by dataPointFactor and appends it, with the x step taken from the
        /// record's interval in seconds. While mNumberOfDetektorValuesToIgnore is above zero,
        /// leading points are dropped and the counter is decremented, even across records. With 3
        /// to drop, a 2-point record adds nothing and leaves 1; a following 5-point record drops
        /// its first point and adds 4.
        /// </summary>
        private void AddDetectorSignalData(DataSignal signal, LCSignalData lcSignalData, double dataPointFactor)
        {
            if (signal == null || lcSignalData == null) return;

            if (this.mNumberOfDetektorValuesToIgnore == 0)
            {
                double[] d = new double[lcSignalData.DataPoints.Count];
                for (int i = 0; i < lcSignalData.DataPoints.Count; ++i)
                {
                    d[i] = lcSignalData.DataPoints[i] * (double)dataPointFactor;
                }

                signal.TestXmlItem.SET_XSTEP(0.0, (double)lcSignalData.Interval / 1000.0);
                signal.AddYValues(d);
            }
            else
            {
                // Remove duplicated signal values
                List<double> signalValues = new List<double>();
                for (int i = 0; i < lcSignalData.DataPoints.Count; ++i)
                {
                    if (this.mNumberOfDetektorValuesToIgnore > 0)
                    {
                        --this.mNumberOfDetektorValuesToIgnore;
                    }
                    else
                    {
                        signalValues.Add(lcSignalData.DataPoints[i] * (double)dataPointFactor);
                    }
                }

                // If every point of the record was dropped, nothing is appended and the step is
                // left unchanged.
                if (signalValues.Count > 0)
                {
                    signal.TestXmlItem.SET_XSTEP(0.0, (double)lcSignalData.Interval / 1000.0);
                    signal.AddYValues(signalValues.ToArray());
                }
            }
        }

        private List<Peak> DoDetectPeaks(double[] inputArray, ref double threshold,
                                 int interpolationScale,
                                 Agilent.LabDeviceToolkit.Analysis.Math.PeakPolarity peaksOrValleys,
                                 bool endOfData,
                                 out double[] amplitudes, out double[] locations, out double[] secondDerivates)
        {
            PeakDetector peakdetector = new PeakDetector(inputArray, interpolationScale, peaksOrValleys);

            if (Double.IsNaN(threshold)) // Automatic threshold detection?
            {
                threshold = Double.MinValue;

                List<Peak> peaks = new List<Peak>();

                if ((inputArray != null) && (inputArray.Length > 0))
                {
                    try
                    {
                        for (int i = 0; i < inputArray.Length; i++)
                            if (inputArray[i] > threshold)
                                threshold = inputArray[i];

                        if (threshold > Double.MinValue)
                            threshold = threshold * 0.1;
                    }
                    catch { }
                    peakdetector.Detect(0.0, false, 1.0);

                    foreach (Peak peak in peakdetector.Peaks)
                        if (Math.Abs(peak.Y) >= Math.Abs(threshold))
                            peaks.Add(peak);
                }

                locations = new double[peaks.Count];
                amplitudes = new double[peaks.Count];
                secondDerivates = new double[peaks.Count];

                for (int i = 0; i < peaks.Count; i++)
                {
                    locations[i] = peaks[i].X;
                    amplitudes[i] = peaks[i].Y;
                    secondDerivates[i] = peaks[i].SecondDerivative;
                }

                return peaks;
            }
            else
            {

                if (threshold > 1.0)
                {
                    peakdetector.Detect(threshold, true, 1.0);
                }
                else
                {
                    threshold = .1;
                    peakdetector.Detect(threshold, false, 1.0);
                    if (peakdetector.Peaks.Count == 0)
                    {
                        peakdetector = new PeakDetector(inputArray, interpolationScale, peaksOrValleys);
                        threshold = .01;
                        peakdetector.Detect(threshold, false, 1.0);
                    }
                    if (peakdetector.Peaks.Count == 0)
                    {
                        peakdetector = new PeakDetector(inputArray, interpolationScale, peaksOrValleys);
                        threshold = .001;
                        peakdetector.Detect(threshold, false, 1.0);
                    }
                }

                List<Peak> peaks = peakdetector.Peaks;

                locations = new double[peaks.Count];
                amplitudes = new double[peaks.Count];
                secondDerivates = new double[peaks.Count];

                for (int i = 0; i < peaks.Count; i++)
                {
                    locations[i] = peaks[i].X;
                    amplitudes[i] = peaks[i].Y;
                    secondDerivates[i] = peaks[i].SecondDerivative;
                }

                return peaks;
            }
        }

        private double FindValueAt(double[] values, int index)
        {
            if (values != null && index > -1 && index < values.Length)
            {
                return values[index];
            }

            return Double.NaN;
        }

        /// <summary>
        /// Detects peaks in the signal's Y data and returns the primary peak's slope times on the
        /// signal's time scale. Returns false when the signal is null or empty, or when no primary
        /// peak was found.
        /// </summary>
        internal bool FindHighestPeak(SIGNAL signal, out SignalUtilities.PeakSlopeTimes peakSlopeTimes)
        {
            // peakSlopeTimes is always assigned, so callers can read it even when false is
            // returned.
            peakSlopeTimes = new SignalUtilities.PeakSlopeTimes();
            if (signal == null)
            {
                return false;
            }

            double[] yData = signal.GetSignalDataY();
            if (yData == null || yData.Length == 0)
            {
                return false;
            }

            double[] xData = Agilent.LabDeviceToolkit.LC.Data.Convert.NewEquidistantDoubleArray(signal.X_START, signal.X_STEP, yData.Length);
            // NEW V2.2.001 Can use new overgeneric methods SignalUtilities.DoDetectPeaks() and SignalUtilities.PeakSlopeTimes
            double[] outSensitivities;
            PeakData outPrimaryPeakWithSlopeTimes;
            // The numeric arguments are fixed detection parameters of
            // SignalUtilities.DoDetectPeaks. Only the primary peak and its slope times decide the
            // outcome below.
            PeakData[] peaks = SignalUtilities.DoDetectPeaks(yData, (0.75), (0.25), 1, 5, out outSensitivities, out outPrimaryPeakWithSlopeTimes, out peakSlopeTimes);
            // apply retention times
            peakSlopeTimes.ApplySignalXStartAndStep(signal.X_START, signal.X_STEP);

            // ODL 770315 - new intelligence to detect the highest peak, rather than just the smallest peak
            if (null == outPrimaryPeakWithSlopeTimes)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the samples at or above the mean against the samples below it. When those at or
        /// above the mean are in the majority, every value is negated in place. A narrow negative
        /// refractive index peak leaves most samples above the mean and becomes a positive peak; a
        /// narrow positive peak leaves most samples below the mean and stays as it is.
        /// </summary>
        protected void InvertRIDSignalYValuesIfRequired(DataSignal signal)
        {
            // Null or empty data is left alone.
            if (!(signal != null && signal.YValues != null) || signal.YValues.Length == 0)
            {
                return;
            }

            // Example: values 10, 10, 10, 0 have a mean of 7.5. Three samples count +1 and one
            // counts -1, giving 2, so all four values are negated.
            double mean = 0.0;
            for (int i = 0; i < signal.YValues.Length; ++i)
            {
                mean += signal.YValues[i];
            }
            mean /= signal.YValues.Length;

            // The counter is the balance of samples at or above the mean (+1) against samples
            // below it (-1).
            int meanCrossings = 0;
            for (int i = 0; i < signal.YValues.Length; ++i)
            {
                if (signal.YValues[i] < mean)
                {
                    --meanCrossings;
                }
                else
                {
                    ++meanCrossings;
                }
            }

            if (meanCrossings > 0) // peaks, not valleys
            {
                for (int i = 0; i < signal.YValues.Length; ++i)
                {
                    signal.YValues[i] = -1.0 * signal.YValues[i];
                }
            }
        }

        /// <summary>
        /// Applies the same majority rule to the Y data returned by GetSignalDataY. This overload
        /// is used when the signal is found in the test XML rather than in mTestData.
        /// </summary>
        protected void InvertRIDSignalYValuesIfRequired(SIGNAL signal)
        {
            if (!(signal != null && signal.GetSignalDataY() != null) || signal.GetSignalDataY().Length == 0)
            {
                return;
            }

            double mean = 0.0;
            for (int i = 0; i < signal.GetSignalDataY().Length; ++i)
            {
                mean += signal.GetSignalDataY()[i];
            }
            mean /= signal.GetSignalDataY().Length;

            int meanCrossings = 0;
            for (int i = 0; i < signal.GetSignalDataY().Length; ++i)
            {
                if (signal.GetSignalDataY()[i] < mean)
                {
                    --meanCrossings;
                }
                else
                {
                    ++meanCrossings;
                }
            }

            if (meanCrossings > 0) // peaks, not valleys
            {
                for (int i = 0; i < signal.GetSignalDataY().Length; ++i)
                {
                    signal.GetSignalDataY()[i] = -1.0 * signal.GetSignalDataY()[i];
                }
            }
        }

        /// <summary>
        /// Looks up a signal by name in the last result of the test. When doCreate is true and none
        /// is found, it appends a new signal with that name, shown at every display level. A test
        /// without results returns null even when creation was requested.
        /// </summary>
        private SIGNAL FindSignal(TEST test, string signalName, bool doCreate)
        {
            if (test == null || test.RESULTS == null || test.RESULTS.Length == 0)
            {
                return null;
            }

            // Only the most recent result is searched, so signals of earlier results are never
            // returned.
            RESULT result = test.RESULTS[test.RESULTS.Length - 1];
            if (test.RESULTS.Length != 0)
            {
                foreach (SIGNAL signal in result.SIGNALS)
                {
                    if (signal.NAME == signalName)
                    {
                        return signal;
                    }
                }
            }

            if (doCreate == true) //signal required?
            {
                // Array.Resize replaces the array with a copy one element longer, and the new last
                // slot receives the created signal.
                Array.Resize(ref result.SIGNALS, result.SIGNALS.Length + 1);
                result.SIGNALS[result.SIGNALS.Length - 1] = new SIGNAL();
                result.SIGNALS[result.SIGNALS.Length - 1].NAME = signalName;
                result.SIGNALS[result.SIGNALS.Length - 1].DISPLAYLEVEL = DISPLAYLEVEL.All;
                return result.SIGNALS[result.SIGNALS.Length - 1];
            }

            return null;
        }

        private string GetPeakTimeSeachModeUserText(PeakTimeSearchMode searchMode)
        {
            switch(searchMode)
            {
                case PeakTimeSearchMode.InflectionTime:
                case PeakTimeSearchMode.HalfOfMaximum:
                    return global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCInflectionPoints;
                case PeakTimeSearchMode.Manually:
                    return global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCManually;
                case PeakTimeSearchMode.Maximum:
                    return global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCMaxima;
                case PeakTimeSearchMode.Undefined:
                    return global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCNotApplicable;
            }

            return global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCNotApplicable;
        }

        /// <summary>
        /// Returns the signal that holds this run's detector data: the live signal in mTestData
        /// when available, otherwise the signal found by its localized name in the test XML. An
        /// interface board module takes precedence over mDetectorType, and unknown types fall back
        /// to the UV signal.
        /// </summary>
        private SIGNAL GetDetectorSignal()
        {
            if (IsDetectorUIB(mDetector) || IsDetectorUIB2(mDetector))
            {
                if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_UIB_Signal != null)
                    return this.mTestData.Signals.Detector_UIB_Signal.TestXmlItem;
                else
                    return FindSignal(TestXML, Strings.SignalName_DetectorSignalUIB, false);
            }

            switch (mDetectorType)
            {                
                case DetectorType.FLD:
                    if (IsDetectorFLD2(mDetector))
                    {
                        if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_Count_Signal != null)
                            return this.mTestData.Signals.Detector_Count_Signal.TestXmlItem;
                        else
                            return FindSignal(TestXML, Strings.SignalName_DetectorSignalFLD2, false);
                    }
                    else
                    {
                        if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_EM_Signal != null)
                            return mTestData.Signals.Detector_EM_Signal.TestXmlItem;
                        else
                            return FindSignal(TestXML, Strings.SignalName_DetectorSignalFLD, false);
                    }                                    
                case DetectorType.RID:
                    if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_RI_Signal != null)
                        return mTestData.Signals.Detector_RI_Signal.TestXmlItem;
                    else
                        return FindSignal(TestXML, Strings.SignalName_DetectorSignalRID, false);

                case DetectorType.DAD_MWD_VWD:
                case DetectorType.Unknown: // Set the UV signal per default
                default:
                    if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_UV_Signal != null)
                        return mTestData.Signals.Detector_UV_Signal.TestXmlItem;
                    else
                        return FindSignal(TestXML, Strings.SignalName_DetectorSignal, false);
            }
        }

        /// <summary>
        /// Selects the detector signal the same way as GetDetectorSignal and runs FindHighestPeak
        /// on it. For refractive index detectors the signal first goes through the inversion rule,
        /// which changes the stored data in place, so the saved result holds the inverted trace.
        /// </summary>
        private bool FindDetectorPeak(out SIGNAL currentDetectorSignal, out SignalUtilities.PeakSlopeTimes detectorPeak)
        {
            detectorPeak = null;
            currentDetectorSignal = null;

            if (IsDetectorUIB(mDetector) || IsDetectorUIB2(mDetector))
            {
                if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_UIB_Signal != null)
                    currentDetectorSignal = this.mTestData.Signals.Detector_UIB_Signal.TestXmlItem;
                else
                    currentDetectorSignal = FindSignal(TestXML, Strings.SignalName_DetectorSignalUIB, false);

                // Interface boards return early, so the type switch below only handles other
                // detectors.
                return FindHighestPeak(currentDetectorSignal, out detectorPeak);
            }

            switch (mDetectorType)
            {
                case DetectorType.FLD:
                    if (IsDetectorFLD2(mDetector))
                    {
                        if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_Count_Signal != null)
                            currentDetectorSignal = this.mTestData.Signals.Detector_Count_Signal.TestXmlItem;
                        else
                            currentDetectorSignal = FindSignal(TestXML, Strings.SignalName_DetectorSignalFLD2, false);
                    }
                    else
                    {
                        // The fallback searches by the FLD signal name.
                        if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_EM_Signal != null)
                            currentDetectorSignal = this.mTestData.Signals.Detector_EM_Signal.TestXmlItem;
                        else
                            currentDetectorSignal = FindSignal(TestXML, Strings.SignalName_DetectorSignalFLD, false);
                    }

                    break;

                case DetectorType.RID:
                    if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_RI_Signal != null)
                    {
                        // !!! NEW V2.0B.001 support negative RI peaks
                        InvertRIDSignalYValuesIfRequired(this.mTestData.Signals.Detector_RI_Signal);
                        currentDetectorSignal = this.mTestData.Signals.Detector_RI_Signal.TestXmlItem;
                    }
                    else
                    {
                        currentDetectorSignal = FindSignal(TestXML, Strings.SignalName_DetectorSignalRID, false);
                        InvertRIDSignalYValuesIfRequired(currentDetectorSignal);
                    }

                    break;

                case DetectorType.DAD_MWD_VWD:
                case DetectorType.Unknown: // Set the UV signal per default
                default:
                    if (mTestData != null && mTestData.Signals != null && mTestData.Signals.Detector_UV_Signal != null)
                        currentDetectorSignal = this.mTestData.Signals.Detector_UV_Signal.TestXmlItem;
                    else
                        currentDetectorSignal = FindSignal(TestXML, Strings.SignalName_DetectorSignal, false);

                    break;
            }

            return FindHighestPeak(currentDetectorSignal, out detectorPeak);
        }

        /// <summary>
        /// Finds the primary peak in the detector and delay sensor signals, picks matching slope
        /// times for both, and marks them on the signals. Returns their positive difference in
        /// seconds, or NaN with the peak-not-found comment.
        /// </summary>
        private double CalculatePeakDistance(out string comment)
        {
            comment = "";
            double detectorPeakTime = Double.NaN;
            double delaySensorPeakTime = Double.NaN;
            SIGNAL currentDetectorSignal = null;
            SignalUtilities.PeakSlopeTimes detectorPeak = null;
            bool hasDetectorPeakBeenFound = false;
            SignalUtilities.PeakSlopeTimes delaySensorPeak = null;
            bool hasDelaySensorPeakBeenFound = false;

            // find detector peak
            // find delay sensor peak
            hasDetectorPeakBeenFound = FindDetectorPeak(out currentDetectorSignal, out detectorPeak);
            hasDelaySensorPeakBeenFound = FindHighestPeak(mTestData.Signals.DelaySensor.TestXmlItem, out delaySensorPeak);

            // determine peak distance    
            if(hasDetectorPeakBeenFound && hasDelaySensorPeakBeenFound)
            {
                bool applySlopeCorrection;

                // Slope correction is requested only for the Hathi, FractionBox and Cellarius
                // versions. SignalUtilities.GetPeakSlopeType then chooses whether half-of-maximum,
                // left inflection or maximum times are compared.
                switch ((mAfraco == null) ? AfracoVersion.Unknown : mAfraco.Version)
                {
                    case AfracoVersion.Hathi:
                    case AfracoVersion.FractionBox:
                    case AfracoVersion.CellariusPreparative:
                    case AfracoVersion.CellariusAnalytical:
                        applySlopeCorrection = true;
                        break;
                    default:
                        applySlopeCorrection = false;
                        break;
                }

                // Both peaks always use the same kind of time. Any slope type not listed leaves
                // both times NaN.
                switch(SignalUtilities.GetPeakSlopeType(detectorPeak, delaySensorPeak, applySlopeCorrection))
                {
                    case SignalUtilities.PeakSlopeType.HalfOfMaximum:
                        {
                            detectorPeakTime = detectorPeak.HalfOfMaximumTime;
                            delaySensorPeakTime = delaySensorPeak.HalfOfMaximumTime;
                        }
                        break;
                    case SignalUtilities.PeakSlopeType.LeftInflectionPoint:
                        {
                            // evaluate result, on primary peak at search slope ratio
                            detectorPeakTime = detectorPeak.LeftInflectionTime;
                            delaySensorPeakTime = delaySensorPeak.LeftInflectionTime;
                        }
                        break;
                    case SignalUtilities.PeakSlopeType.Maximum:
                        {
                            detectorPeakTime = detectorPeak.MaximumTime;
                            delaySensorPeakTime = delaySensorPeak.MaximumTime;
                        }
                        break;
                }                
            }

            // The detector time is recorded and marked even when the delay sensor time is NaN or
            // the difference is not positive.
            if (!Double.IsNaN(detectorPeakTime))
            {
                mTestData.ResultValues.DetectorPeakTime.ValueStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.ResultValueSeconds, detectorPeakTime);

                // Add an annotation to the test result data (signal) to show the detected peak slope
                if (currentDetectorSignal != null)
                {
                    currentDetectorSignal.AddSignalMarkerX(Strings.DVCSignalMarkerPeakSlope, detectorPeakTime, Color.Gray);
                }

                if (!Double.IsNaN(delaySensorPeakTime))
                {
                    if (mTestData != null && mTestData.ResultValues != null && mTestData.ResultValues.DelaySensorPeakTime != null)
                    {
                        mTestData.ResultValues.DelaySensorPeakTime.ValueStr = String.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.ResultValueSeconds, delaySensorPeakTime);
                    }

                    // Add an annotation to the test result data (signal) to show the detected peak slope
                    if (mTestData != null && mTestData.Signals != null && mTestData.Signals.DelaySensor != null)
                    {
                        mTestData.Signals.DelaySensor.TestXmlItem.AddSignalMarkerX(Strings.DVCSignalMarkerPeakSlope, delaySensorPeakTime, Color.Gray);
                    }

                    // The sensor peak must come later than the detector peak: a detector peak at
                    // 45.2 s and a sensor peak at 57.8 s give 12.6 s, while a sensor peak at or
                    // before the detector peak falls through to NaN.
                    double peakDistance =  (delaySensorPeakTime - detectorPeakTime);

                    if (peakDistance > 0.0)
                    {
                        return peakDistance;
                    }
                }
            }

            if (String.IsNullOrEmpty(comment)) 
                comment = Strings.TestCommentFailedDetermineDelayVolumePeakNotFound;

            return Double.NaN;
        }

        /// <summary>
        /// Reads tubing and needle data from the fraction collector's 'DCCN?' reply, which must
        /// have exactly five comma-separated fields: outer diameter, outer length, inner diameter,
        /// inner length and needle type. Diameters are divided by 1000, so '250,300,170,400,2'
        /// gives 0.25, 300, 0.17, 400 and needle type 2, with a needle volume of 4.2.
        /// </summary>
        private bool GetDiameterAndNeedleType(out double outerTubingDiameter, out double outerTubingLength, out double innerTubingDiameter, out double innerTubingLength, out int needleType, out double needleVolume)
        {
            outerTubingDiameter = Double.NaN;
            outerTubingLength = Double.NaN;
            innerTubingDiameter = Double.NaN;
            innerTubingLength = Double.NaN;
            needleType = -1; // ES_NA - Not Available
            needleVolume = Double.NaN;

            // Without a fraction collector nothing is queried, and the outputs stay NaN or -1.
            if (mAfraco == null)
            {
                return false;
            }

            LCReplyData response = mAfraco.SendCommandSynchronously("DCCN?");
            if (response != null && response.IsAcceptedCommand == true)
            {
                string[] tokens = response.Reply.Split(',');
                if (tokens.Length == 5)
                {
                    outerTubingDiameter = (Convert.ToDouble(tokens[0]) / 1000.0);
                    outerTubingLength = Convert.ToDouble(tokens[1]);
                    innerTubingDiameter = (Convert.ToDouble(tokens[2]) / 1000.0);
                    innerTubingLength = Convert.ToDouble(tokens[3]);
                    needleType = Convert.ToInt32(tokens[4]);
                    // Needle types 0 to 4 map to fixed volumes, and any other value gives 0.0.
                    switch (needleType)
                    {
                        case 0:
                            needleVolume = 0.0;
                            break;
                        case 1:
                            needleVolume = 1.8;
                            break;
                        case 2:
                            needleVolume = 4.2;
                            break;
                        case 3:
                            needleVolume = 12.3;
                            break;
                        case 4:
                            needleVolume = 8.8; // Does match the result obtained by determination at 'PPSS'
                            break;
                        default:
                            needleVolume = 0.0; // ES_NA - Not Available
                            break;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks non-classical fraction collectors for their internal dead volumes. The reply must
        /// have two comma-separated fields, parsed with invariant culture, and the result is the
        /// negated first field, so '35.5,2.0' yields -35.5. Classical models, rejected queries and
        /// other field counts return false with 0.0.
        /// </summary>
        private bool QueryInternalVolume(out double internalVolume)
        {
            internalVolume = 0.0;

            if (IsClassicalAfraco() == false)
            {
                LCReplyData response = mAfraco.SendCommandSynchronously("FRACCOL:INTERNAL:DEADVOLUMES?");
                if (response != null && response.IsAcceptedCommand == true)
                {
                    string[] tokens = response.Reply.Split(',');

                    if (tokens.Length == 2) // contains: [internalTubeVolume], [nedleVolume]
                    {
                        double tubeVol = Convert.ToDouble(tokens[0], System.Globalization.CultureInfo.InvariantCulture);
                        double needleVol = Convert.ToDouble(tokens[1], System.Globalization.CultureInfo.InvariantCulture);
                        internalVolume = -tubeVol;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the internal volume, in µl, that is subtracted from the measured volume. In
        /// order of preference it is the value queried from the device, or 0 for generic, Hathi and
        /// Cellarius collectors. Otherwise it is a sum of tubing, valve, needle and instrument
        /// parts from 'DCCN?', or failing that a fixed value per module type.
        /// </summary>
        protected int GetInternalVolume()
        {
            if (QueryInternalVolume(out double result)) // NEW V2.1D.001
            {
                // Convert.ToInt32 rounds half to even, so -35.5 becomes -36 and -34.5 becomes -34.
                return Convert.ToInt32(result);
            }
            else
            {
                AfracoVersion afracoVersion = mAfraco.Version;
                if (mAfraco.IsGenericFractionCollector || afracoVersion == AfracoVersion.Hathi || afracoVersion == AfracoVersion.CellariusPreparative || afracoVersion == AfracoVersion.CellariusAnalytical)
                {
                    return 0;
                }
                else if (GetDiameterAndNeedleType(out double outer_tubing_diameter, out double outer_tubing_length, out double inner_tubing_diameter, out double inner_tubing_length, out int needle_type, out double needle_volume))
                {
                    // The segment volume is π·(d/2)²·L: an inner diameter of 0.17 mm over 400 mm
                    // gives about 9.08 µl.
                    double segmentVolume = ((System.Math.PI * System.Math.Pow((inner_tubing_diameter / 2.0), 2.0)) * inner_tubing_length); // [mm³] = [µl]
                    double switchValveVolume = 2.5;
                    double instrumentVolume = 0.0;

                    // Module types not listed add no instrument volume.
                    switch (ModuleUnderTest.ModuleType)
                    {
                        case "G1364A":
                        case "K1364A":
                            {
                                if (mAfraco.Version == AfracoVersion.PreperativeScale)
                                {
                                    instrumentVolume = 46.0;
                                }
                                else
                                {
                                    instrumentVolume = 11.8;
                                }
                            }
                            break;
                        case "G1364C":
                        case "K1364C":
                            {
                                if (mAfraco.Version == AfracoVersion.PreperativeScale)
                                {
                                    instrumentVolume = 30.2;
                                }
                                else
                                {
                                    instrumentVolume = 11.8;
                                }
                            }
                            break;
                        case "G1364B":
                        case "K1364B":
                            {
                                instrumentVolume = 50.6;
                            }
                            break;
                    }

                    // Example for a non-preparative G1364A with needle type 2: 2.5 + 9.08 + 4.2 +
                    // 11.8 = 27.58, rounded to 28.
                    return Convert.ToInt32(switchValveVolume + segmentVolume + needle_volume + instrumentVolume);
                }
                else
                {
                    // Used when 'DCCN?' gives no data: fixed values by module type. The
                    // non-preparative A and C models depend on whether mDiameter equals exactly
                    // 0.25.
                    switch (ModuleUnderTest.ModuleType)
                    {
                        case "G1364A":
                        case "K1364A":
                            {
                                if (mAfraco.Version == AfracoVersion.PreperativeScale)
                                {
                                    return 158;
                                }
                                else
                                {
                                    if (mDiameter.Equals(.25))
                                    {
                                        return 29;
                                    }
                                    else
                                    {
                                        return 22;
                                    }
                                }
                            }
                        case "G1364C":
                        case "K1364C":
                            {
                                if (mAfraco.Version == AfracoVersion.PreperativeScale)
                                {
                                    return 154;
                                }
                                else
                                {
                                    if (mDiameter.Equals(.25))
                                    {
                                        return 29;
                                    }
                                    else
                                    {
                                        return 22;
                                    }
                                }
                            }
                        case "G1364B":
                        case "K1364B":
                            {
                                return 171;
                            }
                        case "G7159":
                            {
                                return 0; // Matala is a high flow rate model, thus the (external) loop don't matter, so no negative delay volume is displayed.
                            }
                        // +++ NEW V2.1D.001
                        case "G9352A":
                        case "G7166A":
                            {
                                return 0;
                            }
                            // +++ END
                    }
                }
                // Any other module type gets 0.
                return 0;
            }
        }

        /// <summary>
        /// Turns the peak distance into a delay volume through the confirmation dialog. On OK it
        /// writes the dialog's times, volumes, diameter and internal volume into the results. The
        /// return value is the rounded volume from the dialog, which may be negative;
        /// Int32.MinValue signals failure or cancellation, together with a comment.
        /// </summary>
        private int CalculateDelayVolume(out string comment, out DialogResult dialogResult, out List<string> applyToDevices)
        {
            comment = "";
            dialogResult = System.Windows.Forms.DialogResult.Cancel;
            double peakDistance = CalculatePeakDistance( out comment);

            if (peakDistance > 0.0)
            {
                double volumeBetweenDetectorAndDelaySensorValue = ((mPumpFlow * 1000.0) / 60.0) * peakDistance;
                double delayTime;
                // The unit shown and stored is the unit of the stored delay volume information, or
                // empty when none was read.
                string unit = mDelayVolumeInformation != null ? mDelayVolumeInformation.DelayVolume.Unit : string.Empty;

                // The dialog subtracts this internal volume from the volume between detector and
                // delay sensor.
                int internalVolume = GetInternalVolume();

                DelayVolumeCalibrationConfirmationDialog.ModifiedType modifiedTypeByUser = DelayVolumeCalibrationConfirmationDialog.ModifiedType.NotModified;
                dialogResult = ShowConfirmationDialog(false, peakDistance, internalVolume, unit,
                    out double unmodifiedDetectorPeakTime, out double unmodifiedDelaySensorPeakTime,
                    out double detectorPeakTime, out double delaySensorPeakTime, 
                    out volumeBetweenDetectorAndDelaySensorValue, out double delayVolume, out delayTime, 
                    out modifiedTypeByUser,
                    out applyToDevices);
                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // handle the results only for the desired CU module
                    if (Double.IsNaN(delayTime))
                    {
                        // A NaN delay time after OK only sets the comment; the volume is still
                        // returned.
                        comment = Strings.TestCommentPeakDetectionFailed;
                    }

                    if (mTestData != null && mTestData.ResultValues != null) // NEW V3.3.010 (DelayVolumeCalibrationData can be null)
                    {
                        // ODL fix 1200325 Let user confirm the selected peak slopes
                        // Save signal times for time range validation, append user selected results to XML documentation
                        if (modifiedTypeByUser > 0)
                        {
                            mTestData.ResultValues.PeakSlopesModifiedByUser.ValueStr = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.Yes;

                            // Unless only the delay sensor time was changed, the user's detector
                            // time is recorded and the original position is marked in AliceBlue on
                            // the detector signal.
                            if (modifiedTypeByUser != DelayVolumeCalibrationConfirmationDialog.ModifiedType.DelaySensorTime)
                            {
                                mTestData.ResultValues.DetectorPeakTimeUserDefined.ValueStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.ResultValueSeconds, detectorPeakTime);

                                // Add an annotation to the result data (signal) to show that the user modified the slope time selection manually
                                SIGNAL signal = GetDetectorSignal();
                                if (signal != null)
                                {
                                    signal.AddSignalMarkerX(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCSignalMarkerPeakSlopeUnmodified, unmodifiedDetectorPeakTime, Color.AliceBlue);
                                }
                            }

                            // Likewise, unless only the detector time was changed, the user's
                            // delay sensor time is recorded and its original position is marked.
                            if (modifiedTypeByUser != DelayVolumeCalibrationConfirmationDialog.ModifiedType.DetectorTime)
                            {
                                mTestData.ResultValues.DelaySensorPeakTimeUserDefined.ValueStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.ResultValueSeconds, delaySensorPeakTime);
                                if (!Double.IsNaN(delaySensorPeakTime))
                                {
                                    if (mTestData != null && mTestData.ResultValues != null && mTestData.ResultValues.DelaySensorPeakTime != null)
                                    {
                                        mTestData.ResultValues.DelaySensorPeakTimeUserDefined.ValueStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.ResultValueSeconds, delaySensorPeakTime);
                                    }

                                    // Add an annotation to the result data (signal) to show that the user modified the slope time selection manually
                                    if (mTestData != null && mTestData.Signals != null && mTestData.Signals.DelaySensor != null)
                                    {
                                        mTestData.Signals.DelaySensor.TestXmlItem.AddSignalMarkerX(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCSignalMarkerPeakSlopeUnmodified, unmodifiedDelaySensorPeakTime, Color.AliceBlue);
                                    }
                                }
                            }
                        }

                        if (mTestData.ResultValues.VolumeBetweenDetectorAndDelaySensor != null)
                        {
                            mTestData.ResultValues.VolumeBetweenDetectorAndDelaySensor.ValueStr = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0} {1}", volumeBetweenDetectorAndDelaySensorValue, unit);
                        }

                        // A non-negative internal volume is reported as the internal volume by its
                        // magnitude. A negative one, such as the negated value from the device
                        // query, is reported as additional internal volume with its sign flipped.
                        // Generic, Hathi and Cellarius collectors get neither field.
                        if (internalVolume >= 0) // Verify mechanical delay between detector and mass spectromater (AFC's internal delay volume)
                        {
                            // Display the inner diameter within the results
                            if (mDiameter > 0) // Just store the value if well determined
                            {
                                if (mTestData.ResultValues.TubingInnerDiameter != null)
                                {
                                    mTestData.ResultValues.TubingInnerDiameter.ValueStr = String.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.FormatDiameterInMillimeter, mDiameter);
                                }
                            }
                            AfracoVersion afracoVersion = mAfraco.Version;
                            if (mTestData.ResultValues.InternalVolume != null && mAfraco.IsGenericFractionCollector == false && afracoVersion != AfracoVersion.Hathi && afracoVersion != AfracoVersion.CellariusPreparative && afracoVersion != AfracoVersion.CellariusAnalytical)
                            {
                                mTestData.ResultValues.InternalVolume.ValueStr = String.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.DVCResValFormatInternalVolume, Math.Abs(internalVolume));
                            }
                        }
                        else // Verify Sampler Volume (AFC's external delay volume)
                        {
                            // Display the inner diameter within the results
                            if (mDiameter > 0) // Just store the value if well determined
                            {
                                if (mTestData.ResultValues.TubingInnerDiameter != null)
                                {
                                    mTestData.ResultValues.TubingInnerDiameter.ValueStr = String.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.FormatDiameterInMillimeter, mDiameter);
                                }
                            }
                            AfracoVersion afracoVersion = mAfraco.Version;
                            if (mTestData.ResultValues.AdditionalInternalVolume != null && mAfraco.IsGenericFractionCollector == false && afracoVersion != AfracoVersion.Hathi && afracoVersion != AfracoVersion.CellariusPreparative && afracoVersion != AfracoVersion.CellariusAnalytical)
                            {
                                mTestData.ResultValues.AdditionalInternalVolume.ValueStr = String.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.DVCResValFormatInternalVolume, -1 * internalVolume);
                            }
                        }
                    }

                    // Convert.ToInt32 rounds half to even, so 182.5 becomes 182.
                    return Convert.ToInt32(delayVolume);
                }
                else
                {
                    comment = Strings.TestCommentAbortedByUser;
                }
            }

            // Reached when the distance was not positive or the dialog was not confirmed; the
            // caller treats Int32.MinValue like any negative volume.
            if (String.IsNullOrEmpty(comment)) 
                comment = Strings.TestCommentFailedDetermineDelayVolumeDelaySensorPeakBeforeDetectorPeak;
            applyToDevices = new List<string>();
            return Int32.MinValue;
        }

        /// <summary>
        /// Takes the text before the first ':' and tests whether it contains '[GK]1364' followed by
        /// A to D. So 'G1364C' and 'K1364A:xyz' count as classical, and 'G1364E' does not.
        /// </summary>
        protected bool IsClassicalAfraco(string uniqueIdentifierOrModuleType)
        {
            string[] tokens = uniqueIdentifierOrModuleType.Split(':');

            if (tokens.Length > 0)
            {
                Regex classicalAfracoRegEx = new Regex(@"[GK]1364[A-D]");
                return classicalAfracoRegEx.IsMatch(tokens[0]);
    
            }

            return false;
        }

        /// <summary>
        /// Computes the volume between detector and delay sensor from the flow and the time delay,
        /// subtracts the internal volume, and lets the user confirm or adjust it in a dialog. In
        /// unattended mode no dialog is shown, and OK is returned with the module under test as the
        /// only target.
        /// </summary>
        protected DialogResult ShowConfirmationDialog(
            bool unattendedMode, double timeDelay, int internalVolume, string unit,
            out double unmodifiedDetectorPeakTime, out double unmodifiedDelaySensorPeakTime,
            out double detectorPeakTime, out double delaySensorPeakTime, 
            out double volumeBetweenDetectorAndDelaySensorValue,
            out double delayVolume, out double delayTime, out DelayVolumeCalibrationConfirmationDialog.ModifiedType modifiedByUser,
            out List<string> applyToDevices)
        {
            applyToDevices = new List<string>();

            // Flow in ml/min times 1000/60 gives µl/s, rounded to whole microliters with halves
            // away from zero: 1 ml/min over 12.6 s gives 210, and 5 ml/min over 12.6 s gives 1050.
            volumeBetweenDetectorAndDelaySensorValue = (mPumpFlow * 1000.0 / 60.0) * timeDelay;
            volumeBetweenDetectorAndDelaySensorValue = Math.Round(volumeBetweenDetectorAndDelaySensorValue, 0, MidpointRounding.AwayFromZero);

            double volumeBetweenDetectorAndDelaySensorValueLocal = volumeBetweenDetectorAndDelaySensorValue;

            // With 210 µl and an internal volume of 28 the delay volume is 182; with an internal
            // volume of -36 it is 246.
            delayVolume = (int) volumeBetweenDetectorAndDelaySensorValue - internalVolume;
            double delayVolumeLocal = delayVolume;

            delayTime = Double.NaN;
            modifiedByUser = DelayVolumeCalibrationConfirmationDialog.ModifiedType.NotModified;

            DelayVolumeCalibrationConfirmationDialog dialog = new DelayVolumeCalibrationConfirmationDialog(mTestData, true, false);

            dialog.Value = delayVolume;
            dialog.Unit = unit;
            dialog.Text = TestXML.NameForLocalizedUI;
            dialog.VolumeBetweenDetectorAndDelaySensor = volumeBetweenDetectorAndDelaySensorValue;
            dialog.InternalVolume = internalVolume;
            
            // Add modules capable of beeing calibrated - the active unit first ...
            dialog.ModuleSelectionBox.ShowDescription = false; // we do not have a description
          
            // With a cluster master, the master is listed first, then the other configured
            // fraction collectors follow. Each entry is checked only when it is the module under
            // test.
            if (!string.IsNullOrEmpty(mClusterMasterUniqueIdentifier))
            {
                // Add cluster master
                dialog.ModuleSelectionBox.AddModule(mClusterMasterUniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier, mClusterMasterUniqueIdentifier, String.Empty);
                
                // Add other configured slaves
                foreach (string uniqueIdentifier in mAfraco.ConfiguredFractionCollectors)
                {
                    if (uniqueIdentifier == mClusterMasterUniqueIdentifier) continue;
                    dialog.ModuleSelectionBox.AddModule(uniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier, uniqueIdentifier, String.Empty);
                }

                // If necessary, scroll to the module
                dialog.ModuleSelectionBox.ScrollIntoView(ModuleUnderTest.ModuleUniqueIdentifier);
            }
            else
            {
                // Without a cluster, the module under test is listed and checked. Classical
                // collectors also list their other configured fraction collectors, all
                // pre-checked.
                dialog.ModuleSelectionBox.AddModule(true, ModuleUnderTest.ModuleUniqueIdentifier, String.Empty);

                // handle the case for In-Compliancy to ISO241 P1-7.7 assigning external fraction collector for delay volume calibration, which are not requierd to be configured as peak detector.s
                if (IsClassicalAfraco() && mAfraco != null)
                {
                    List<string> uniqueIdentifiers = mAfraco.ConfiguredFractionCollectors;

                    foreach (string uniqueIdentifier in uniqueIdentifiers)
                    {
                        if (uniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier) continue;
                        dialog.ModuleSelectionBox.AddModule(true, uniqueIdentifier, String.Empty);
                    }
                }
            }

            bool showModuleSelectionBox = false;

            // The preparative fraction collector (G1364PS or G1364HPS) does synchronize all connected DCs, so there is nothing to change in peak detector configuration.
            if (!IsClassicalAfraco() && (dialog.ModuleSelectionBox.GetModules().Count > 1))
            {
                showModuleSelectionBox = true;
            }
            else
            {
                showModuleSelectionBox = false;
            }

            dialog.ShowModuleSelectionBox = showModuleSelectionBox;

            // Register a signal marker change - to update volumes
            dialog.SignalMarkerChanged += (a, b) =>
            {
                if (!Double.IsNaN(dialog.DelayTime))
                {
                    volumeBetweenDetectorAndDelaySensorValueLocal = (mPumpFlow * 1000.0 / 60.0) * dialog.DelayTime;
                    volumeBetweenDetectorAndDelaySensorValueLocal = Math.Round(volumeBetweenDetectorAndDelaySensorValueLocal, 0, MidpointRounding.AwayFromZero);

                    delayVolumeLocal = (int)volumeBetweenDetectorAndDelaySensorValueLocal - internalVolume;

                    dialog.VolumeBetweenDetectorAndDelaySensor = volumeBetweenDetectorAndDelaySensorValueLocal;
                    dialog.Value = delayVolumeLocal;
                }
            };

            // apply default filter for signals
            List<string> signalDisplayNameFilter = new List<string>
            {
                "Delay Sensor Signal"
            };
            if (!signalDisplayNameFilter.Contains(Strings.SignalName_DelaySensor))
            {
                signalDisplayNameFilter.Add(Strings.SignalName_DelaySensor);
            }

            if (TestSetXML != null && this.TestSetXML.TESTENVIRONMENTS != null)
            {
                for (int i = 0; i < this.TestSetXML.TESTENVIRONMENTS.Length; i++)
                {
                    TESTENVIRONMENT testEnv = this.TestSetXML.TESTENVIRONMENTS[i];
                    if (testEnv == null || string.IsNullOrEmpty(testEnv.CULTURE)) continue;

                    try
                    {
                        System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(testEnv.CULTURE);
                        string localizedString = Strings.ResourceManager.GetString("SignalName_DelaySensor", cultureInfo);
                        if (!string.IsNullOrEmpty(localizedString) && !signalDisplayNameFilter.Contains(localizedString))
                        {
                            signalDisplayNameFilter.Add(localizedString);
                        }
                    }
                    catch { }
                }
            }

            // Set the current test
            dialog.SetTest(TestXML, signalDisplayNameFilter);
            
            // The peak times the dialog derives from the test are read before it is shown and kept
            // as the unmodified values for the markers.
            detectorPeakTime = dialog.DetectorPeakTime;
            unmodifiedDetectorPeakTime = detectorPeakTime;

            delaySensorPeakTime = dialog.DelaySensorPeakTime;
            unmodifiedDelaySensorPeakTime = delaySensorPeakTime;

            DialogResult result;

            // Unattended runs skip the dialog and take the computed values as confirmed.
            if (unattendedMode)
            {
                if (ModuleUnderTest != null)
                {
                    applyToDevices.Add(ModuleUnderTest.ModuleUniqueIdentifier);
                }
                result = DialogResult.OK;
            }
            else
            {
                // Force the current dialog as the top level dialog 
                var frms = Application.OpenForms;
                // The first open form, when there is one, owns the dialog.
                if (frms.Count > 0) result = dialog.ShowDialog(frms[0]); else result = dialog.ShowDialog();

                // The modules checked in the selection box become the fraction collectors the
                // result is written to.
                List<SelectModulesControl.Module> selectedModules = dialog.ModuleSelectionBox.GetSelectedModules();
                foreach (SelectModulesControl.Module module in selectedModules)
                {
                    applyToDevices.Add(module.UniqueIdentifier);
                }
            }

            // Reflects the last marker change even when the dialog was cancelled.
            volumeBetweenDetectorAndDelaySensorValue = volumeBetweenDetectorAndDelaySensorValueLocal;

            // Only on OK are the volume, delay time and modification type taken from the dialog,
            // and the peak times only when the user changed something.
            if (result == DialogResult.OK)
            {
                delayVolume = dialog.Value;

                delayTime = dialog.DelayTime;
                modifiedByUser = dialog.Modified;

                if (modifiedByUser != DelayVolumeCalibrationConfirmationDialog.ModifiedType.NotModified)
                {
                    detectorPeakTime = dialog.DetectorPeakTime;
                    delaySensorPeakTime = dialog.DelaySensorPeakTime;
                }
            }
            
            return result;
        }


        /// <summary>
        /// Evaluate the test and store the calculated delay volume in the selected fraction collectors.
        /// </summary>
        public void DoEvaluate()
        {
            // Restores the cluster active module changed by StartCalibration before the delay
            // volume is evaluated and written.
            RestoreClusterActiveDevice();

            // Obtain the peak distance by signal analysis ... then apply the result to the fraction collector
            string comment = "";

            DialogResult dlgResult;
            List<string> applyToDevices;
            // The result is negative, or Int32.MinValue, on failure, with a comment that explains
            // why.
            int delayVolume = this.CalculateDelayVolume(out comment, out dlgResult, out applyToDevices);
            // A negative volume or missing delay volume information ends the step. A user abort is
            // reported as AbortedByUser and any other reason as Error, with a default comment
            // about a volume below zero.
            if (delayVolume < 0 || mDelayVolumeInformation == null)
            {
                if (string.IsNullOrEmpty(comment))
                {
                    comment = Strings.TestCommentCalculatedDelayVolumeBelowZero;
                }
                TestResult.SET_COMMENT = comment;

                if (comment == Strings.TestCommentAbortedByUser)
                {
                    SetTestResult(InternalTestResult.AbortedByUser);
                }
                else
                {
                    SetTestResult(InternalTestResult.Error);
                }
            }
            else
            {
                TestResult.SET_COMMENT = TestResult.COMMENT;

                // set the delay volume
                // NOTE The delay volume is stored at the AFC module in units of nl
                if (mAfraco.Version == AfracoVersion.MicroScale)
                {
                    delayVolume /= 1000;
                }

                // The shown value uses the unit of the stored delay volume information.
                mTestData.ResultValues.DelayVolume.ValueStr = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", delayVolume, mDelayVolumeInformation.DelayVolume.Unit);

                // Handle stop of calibration sequence
                if (DialogResult.Cancel == dlgResult)
                {
                    if (this.mHasUIBBeenClusteredByCalibration)
                    {
                        string dmy;
                        this.mAfraco.RemoveDetectorFromClusterList(this.mDetector.ModuleUniqueIdentifier, out dmy);
                        this.mHasUIBBeenClusteredByCalibration = false;
                    }

                    SetTestResult(InternalTestResult.AbortedByUser);
                }
                else
                {
                    // The current stored value is recorded in the results before it is
                    // overwritten.
                    mTestData.ResultValues.CurrentDelayVolume.ValueStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", mDelayVolumeInformation.DelayVolume.Value, mDelayVolumeInformation.DelayVolume.Unit);
                    // NOTE Must come after backup of the initial value, otherwise fails to calculate on re-execution.
                    mDelayVolumeInformation.DelayVolume.Value = delayVolume;


                    string result = string.Empty;
                    string errorText = string.Empty;
                    // Each module of the device driver whose identifier was selected gets its own
                    // fraction collector wrapper and the updated information, marked as modified.
                    // A failure on one module does not stop the writes to the others.
                    LC1100Module[] allModules = mAfraco.DeviceDriver.Modules.ToArray();

                    foreach (LC1100Module module in allModules)
                    {
                        if (applyToDevices.Contains(module.ModuleUniqueIdentifier))
                        {
                            AfracoDevice afraco = new AfracoDevice(mAfraco.DeviceDriver, module);
                            mDelayVolumeInformation.DelayVolume.Modified = true;
                            if (afraco.SetDelayVolumeInformation(mDelayVolumeInformation))
                            {
                                // Each selected module adds one success or failure line that names
                                // its identifier.
                                result += String.Format(Strings.DVCResValApplyToDevicesSucceeded, module.ModuleUniqueIdentifier);
                                result += System.Environment.NewLine;
                            }
                            else
                            {
                                result += String.Format(Strings.DVCResValApplyToDevicesFailed, module.ModuleUniqueIdentifier);
                                result += System.Environment.NewLine;
                                errorText = Strings.TestCommentFailedToStoreDataInFractionCollector;
                            }
                        }
                    }

                    // Leading and trailing newline characters are trimmed from the per-module
                    // summary.
                    if (!String.IsNullOrEmpty(result)) mTestData.ResultValues.ApplyToDevices.ValueStr = result.Trim(System.Environment.NewLine.ToCharArray());
                    // Any failed write makes the step an Error with the storage failure comment;
                    // otherwise the step is Done.
                    if (!String.IsNullOrEmpty(errorText))
                    {
                        TestResult.SET_COMMENT = errorText;
                        SetTestResult(InternalTestResult.Error);
                    }
                    else
                    {
                        SetTestResult(InternalTestResult.Done);
                    }
                }
            }
        }

        public void ErrorHandler(string value)
        {
        }

        /// <summary>
        /// Checks whether a WP tray is properly installed for preparative systems. 
        /// Requires to restore the configuration before ending the test
        /// </summary>
        /// <returns>
        /// <see cref="InternalTestResult" /> The result of the check
        /// </returns>
        private InternalTestResult CheckWellPlateConfiguration()
        {
            if (mAfraco == null) return InternalTestResult.Skipped;

            TrayType leftTray = mAfraco.TrayInformation.LeftTray;
            TrayType rightTray = mAfraco.TrayInformation.RightTray;

            // Options are tested with Contains, so any option text that includes 'PS' selects the
            // preparative path.
            if (ModuleUnderTest.ModuleOptions.Contains("PS"))
            {
                if (IsClassicalAfraco())
                {
                    string strTrayMissing = String.Format(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.StatusRemoveTrayFromDeviceBeforeProceed, ModuleUnderTest.ModuleUniqueIdentifier);

                    // NEW V2.1D.002 Allow proceeding if both trays are removed.
                    while ((leftTray != TrayType.NoTray) || (rightTray != TrayType.NoTray))
                    {
                        if (DialogResult.Cancel == ShowMessageBox(strTrayMissing, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel))
                        {
                            TestResult.SET_COMMENT = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInvalidTrayConfiguration;
                            return InternalTestResult.AbortedByUser;
                        }
                        leftTray = mAfraco.TrayInformation.LeftTray;
                        rightTray = mAfraco.TrayInformation.RightTray;
                    }
                }
                else if (this.mAfraco.Version == AfracoVersion.CellariusPreparative)
                {
                    CellariusDevice deviceDriver = new CellariusDevice(Instrument.DeviceDriver, ModuleUnderTest);
                    var trays = deviceDriver.GetTrayConfiguration();
                    string trayMissing = String.Format(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.StatusRemoveTrayFromDeviceBeforeProceed, ModuleUnderTest.ModuleUniqueIdentifier);

                    // NEW V2.1D.002 Allow proceeding if both trays are removed.
                    while (trays.Count > 0)
                    {
                        if (DialogResult.Cancel == ShowMessageBox(trayMissing, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel))
                        {
                            TestResult.SET_COMMENT = Strings.TestCommentInvalidTrayConfiguration;
                            return InternalTestResult.AbortedByUser;
                        }

                        // Waits 500 ms before asking the device again.
                        System.Threading.Thread.Sleep(500);
                        trays = deviceDriver.GetTrayConfiguration();
                    }
                }
            }
            else
            {
                while ((leftTray == TrayType.NoTray) && (rightTray == TrayType.NoTray))
                {
                    if (DialogResult.Cancel == ShowMessageBox(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageWPTrayMissing, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel))
                    {
                        TestResult.SET_COMMENT = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInvalidTrayConfiguration;
                        return InternalTestResult.AbortedByUser;
                    }

                    leftTray = mAfraco.TrayInformation.LeftTray;
                    rightTray = mAfraco.TrayInformation.RightTray;
                }

                if (mAfraco.TrayInformation.IsWellplateTrayInstalled)
                {
                    if (mAfraco.TrayInformation.TotalNumberOfWellPlateUnits < 1)
                    {
                        TestResult.SET_COMMENT = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageWPNotConfigured;
                        return InternalTestResult.Error;
                    }
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Sets up the run in this order: error state and door checks, device wrappers and default
        /// pump values by collector version, and the configuration dialog. Then come peak detector
        /// and cluster changes, default methods with the pump state kept, result values and the
        /// delay volume information. Needle and tray checks, adapter installation and a final clear
        /// of run state follow. Each early return leaves the later setup undone.
        /// </summary>
        private InternalTestResult CheckPrerequisites()
        {
            EPTrace.Method();
            // Clearing the flag lets this run ask about the pump once again.
            mWasTurnOffPumpAlreadyAsked = false; // this is a workaround for RC-342

            // do we have an error state?
            if (Instrument.GetCommonStateMachines(ModuleUnderTest).ErrorSTM == LC1100ErrorSTM.Error)
            {
                TestResult.SET_COMMENT = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.ErrorStateError;
                return InternalTestResult.Error;
            }

            // Front door must be closed ...  // NEW V2.3.013
            if (samplerUtilities.IsDoorOpen(true, null))
                return InternalTestResult.AbortedByUser;

            EPTrace.TraceLine("Got error state machine. No error.", EPTraceLevels.Info);

            // The wrappers are created here, after the error check, and every later step depends
            // on them.
            this.mICLInstrument = new ICL_Instrument(this.Instrument.DeviceDriver);

            mAfraco = new AfracoDevice(Instrument.DeviceDriver, ModuleUnderTest);
            this.mClusterState = mAfraco.ClusterState;

            bool isRecoveryCluster = mAfraco.IsRecoveryClusterMember; // NEW V2.1E.001

            string comment = string.Empty;
            if (isRecoveryCluster) // NEW V2.1E.001
            {
                comment = string.Format(Strings.DVCDeviceIsRunningInRecoveryMode, ModuleUnderTest.ModuleUniqueIdentifier);
                if (!string.IsNullOrEmpty(comment))
                {
                    // The recovery notice is shown with a plain message box and does not stop the
                    // run.
                    MessageBox.Show(comment, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

            // Default pump values for the dialog. The preparative scale version uses a ramp of
            // 800, a flow of 5 ml/min and a 0.5 min stop time; all others use 100, 1 ml/min and 1
            // min.
            if (mAfraco.Version == AfracoVersion.PreperativeScale)
            {
                this.mPumpMaxFlowRamp = 800;
                this.mPumpFlow = 5;

                this.mPumpStoptime = 0.5;            
            }
            else // AfracoVersion.MicroScale or AfracoVersion.CellariusAnalytical
            {
                this.mPumpMaxFlowRamp = 100;
                this.mPumpFlow = 1;

                this.mPumpStoptime = 1;
                // The switch only changes the delay sensor signal id; versions not listed keep 13.
                switch (mAfraco.Version) // NEW V1.3D.002 Support external vial trays of multisamplers !!!
                {
                    case AfracoVersion.FractionBox:
                        mDelaySensorSignalId = 0;
                        // FractionBox reports absorbance, so the delay sensor axis label is
                        // changed to match.
                        mTestData.Signals.DelaySensor.TestXmlItem.Y_LABEL = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCAbsorbanceAU;
                        break;
                    case AfracoVersion.Hathi:
                        mDelaySensorSignalId = 4017;
                        break;
                    case AfracoVersion.CellariusPreparative:
                    case AfracoVersion.CellariusAnalytical:
                        mDelaySensorSignalId = 4017;
                        break;
                }

            }

            // Unsubscribed again in the Finished handler.
            mAfraco.OnCloseDoorRequired += new EventHandler<SamplerDevice.UserInteractionEventArgs>(mAfraco_OnCloseDoorRequired);

            // Shows the configuration dialog; an error or abort there ends the prerequisites with
            // that result.
            InternalTestResult result = DetermineDetectorAndPump();
            if (result != InternalTestResult.Success)
            {
                return result;
            }
            // Looked up after the dialog, so manual pump control, which clears mPump, leaves no
            // ICL pump.
            this.mICLPump = mPump != null ? this.mICLInstrument.GetModule<ICL_Pump>(mPump.ModuleUniqueIdentifier) : null;

            // Kept so the Finished handler can restore the peak detector list.
            this.mConfiguredPeakDetectors = mAfraco.ConfiguredPeakDetectors;
            // remove missing references and add detectors
            List<string> allConfiguredDetectors = new List<string>();
            allConfiguredDetectors.Add(mDetector.ModuleUniqueIdentifier);

            // Generic collectors keep their peak detectors and, when not clustered or in an
            // undefined state, have their remote services stopped. All other collectors are
            // restricted to the selected detector as their only peak detector.
            if (mAfraco.IsGenericFractionCollector)
            {
                AfracoClusterState afcState = mAfraco.ClusterState;
                if ((AfracoClusterState.NotClustered == afcState) || (AfracoClusterState.Undefined == afcState)) // NEW V2.1A.001 
                {
                    mAfraco.StopAllGenericFCRemoteServices();
                }
            }
            else
            {
                mAfraco.SetConfiguredPeakDetectors(allConfiguredDetectors);
            }
            // An interface board detector not yet configured as a peak detector is added to the
            // cluster list, and the flag records whether that addition happened.
            if (IsDetectorUIB(mDetector))
            {
                if (!mAfraco.ConfiguredPeakDetectors.Contains(mDetector.ModuleUniqueIdentifier))
                {
                    this.mHasUIBBeenClusteredByCalibration = mAfraco.AddDetectorToClusterList(mDetector.ModuleUniqueIdentifier);
                }
            }
            else if (IsDetectorUIB2(mDetector))
            {
                if (!mAfraco.ConfiguredPeakDetectors.Contains(mDetector.ModuleUniqueIdentifier))
                {
                    this.mHasUIBBeenClusteredByCalibration = mAfraco.AddDetectorToClusterList(mDetector.ModuleUniqueIdentifier);
                }
            }

            // The pump's on state and actual flow are captured before MakeSystemReady loads
            // default methods. A pump that was running and is off afterwards can then be restarted
            // at the same flow.
            bool pumpIsOn = false;
            double pumpFlow = 0.0;
            if (mPump != null)
            {
                result = IsPumpOn(mPump, ref pumpIsOn);
                if (pumpIsOn)
                {
                    result = GetPumpFlow(mPump, out pumpFlow);
                }
            }

            // Make sure system is cold and stable before doing anything ...
            result = MakeSystemReady();

            if (mPump != null)
            {
                bool pumpIsOnAfter = false;
                result = IsPumpOn(mPump, ref pumpIsOnAfter);
                if (pumpIsOn == true && pumpIsOnAfter == false)
                {
                    // Restore original pump state, set necessary flow
                    if (!pumpFlow.Equals(Double.NaN))
                    {
                        // The flow is formatted with two decimals in invariant culture, for
                        // example 'FLOW 1.50'.
                        InstrumentSendCommand(mPump, String.Format(System.Globalization.CultureInfo.InvariantCulture, "FLOW {0:0.00}", pumpFlow));
                    }
                    // NEW V2.2.001 
                    if (this.mICLPump != null)
                    {
                        this.mICLPump.SwitchOn();
                    }
                    else
                    {
                        // Without an ICL pump, the raw switch-on command waits up to 60000 ms for
                        // any of the codes that IsPumpOn treats as running.
                        Instrument.SendAndWaitForEvent(mPump, "PUMP 1", 60000, false, new string[] { "2104", "2551", "29116", "28003" });
                    }
                }

                mTestData.ResultValues.PumpUniqueIdentifier.ValueStr = mPump.ModuleUniqueIdentifier;
            }
            else
            {
                mTestData.ResultValues.PumpUniqueIdentifier.ValueStr = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCPumpExternalControl;
            }

            mTestData.ResultValues.DetectorUniqueIdentifier.ValueStr = mDetector.ModuleUniqueIdentifier;
            if (!string.IsNullOrEmpty(mConfiguredSelectionValve))
            {
                mTestData.ResultValues.SelectionValveUniqueIdentifier.ValueStr = mConfiguredSelectionValve;
            }

            // The cluster result lists the master first when it is not one of the chosen
            // collectors, followed by the chosen ones, one per line.
            if (mClusteredFractionCollectors.Count > 0)
            {
                List<string> selectedSlaves = new List<string>();
                if (!String.IsNullOrEmpty(mClusterMasterUniqueIdentifier) && !mClusteredFractionCollectors.Contains(mClusterMasterUniqueIdentifier))
                {
                    selectedSlaves.Add(mClusterMasterUniqueIdentifier);
                }
                selectedSlaves.AddRange(mClusteredFractionCollectors);

                mTestData.ResultValues.ClusteredAfracosUniqueIdentifiers.ValueStr = GetFormattedText(selectedSlaves.ToArray());
                mTestData.ResultValues.ClusterMaster.ValueStr = mClusterMasterUniqueIdentifier;
            }
            
            if (!mInjector.IsManualInjector)
            {
                mTestData.ResultValues.InjectorUniqueIdentifier.ValueStr = mInjector.Module.ModuleUniqueIdentifier;
                // An empty vial position text is shown as not applicable.
                mTestData.ResultValues.InjectorVialPosition.ValueStr = String.IsNullOrEmpty(mInjectorVialPositionText) ? Strings.DVCNotApplicable : mInjectorVialPositionText;
            }
            else
            {
                mTestData.ResultValues.InjectorUniqueIdentifier.ValueStr = Strings.DVCManualInjector;
                mTestData.ResultValues.InjectorVialPosition.ValueStr = Strings.DVCNotApplicable;
            }


            mTestData.ResultValues.PumpFlowRate.ValueStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.FormatTimeWithUnitMLPerMin, mPumpFlow);
            mTestData.ResultValues.PumpStopTime.ValueStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.FormatTimeWithUnitMin, mPumpStoptime);
            mTestData.ResultValues.InjectorVolume.ValueStr = string.Format(System.Globalization.CultureInfo.CurrentCulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.FormatVolumeWithUnit, mInjectorVolume);
            
            if (this.mKeepDetectorMethodAsIs)
            {
                mTestData.ResultValues.DetectorUsesLabAdvisorMethod.ValueStr = this.mKeepDetectorMethodAsIs ? Strings.No : Strings.Yes;
            }

            mAfraco.DoResetIfRequired();

            // Requires the fraction collector to be initialized and ... (!) all the instrument settings this test depends on to be set correctly
            mDelayVolumeInformation = mAfraco.GetDelayVolumeInformation(mDetector.ModuleUniqueIdentifier);
            if (mDelayVolumeInformation == null)
            {
                mDelayVolumeInformation = new DelayVolumeInformation(mDetector.ModuleUniqueIdentifier);
            }

            // switch on lights to be at least bright enough to do awake the LCD screen at the AFC, even if the lights will not be turned on anyway by 'PREP' ...
            mAfraco.IndoorLight.TurnOn();

            SamplerNeedleState needleState = mAfraco.NeedleState;
            // Needle states other than OK, near OK and unknown are treated as bent: the user is
            // warned and the run ends with Error.
            if (needleState != SamplerNeedleState.ES_AFC_NEEDLE_OK && needleState != SamplerNeedleState.ES_AFC_NEEDLE_NEAR_OK && needleState != SamplerNeedleState.ES_AFC_NEEDLE_UNKNOWN)
            {
                // inform the user that the needle is bent and should be replaced
                ShowMessageBox(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageNeedleBent, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
                this.TestResult.SET_COMMENT = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.NeedleStateBent;
                return InternalTestResult.Error;
            }

            // Each of the next three steps runs only when the previous one succeeded, and the
            // first non-success result is returned.
            result = CheckWellPlateConfiguration();

            Tracer.WriteLine(TraceLevel.Info, "Found detector, pump and injector.");
            if (result == InternalTestResult.Success)
                result = ChangeNeedleIfPrepSystem(Strings.DVTInstallFDSAdapter);

            if (result == InternalTestResult.Success)
                result = PrepRun(true);
            
            return result;
        }

        /// <summary>
        /// The user's Cancel is passed back to the fraction collector wrapper as Abort; OK leaves
        /// Abort false.
        /// </summary>
        private void mAfraco_OnCloseDoorRequired(object sender, SamplerDevice.UserInteractionEventArgs e)
        {
            e.Abort = (DialogResult.Cancel == ShowMessageBox(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.MessageSamplersDoorOpenedPleaseClose, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel));
        }

        /// <summary>
        /// Classifies the detector. Null gives Unknown, interface boards of either generation give
        /// UIB, and a module type containing '7121' gives FLD. Otherwise only the first module
        /// option decides: 'DAD', 'MWD' or 'VWD' give DAD_MWD_VWD, 'FLD' gives FLD, 'RID' gives
        /// RID, and anything else gives Unknown.
        /// </summary>
        protected DetectorType DetermineDetectorType(LC1100Module detector)
        {
            if (detector == null)
            {
                return DetectorType.Unknown;
            }
            else if (IsDetectorUIB(detector) || IsDetectorUIB2(detector))
            {
                return DetectorType.UIB;
            }

            Regex flrRegEx = new Regex(@"7121");
            if (flrRegEx.IsMatch(detector.ModuleType))
            {
                return DetectorType.FLD;
            }

            string[] options = detector.ModuleOptionsList;
            if (options.Length > 0)
            {
                switch (options[0])
                {
                    case "DAD":
                        return DetectorType.DAD_MWD_VWD;
                    case "MWD":
                        return DetectorType.DAD_MWD_VWD;
                    case "VWD":
                        return DetectorType.DAD_MWD_VWD;
                    case "FLD":
                        return DetectorType.FLD;
                    case "RID":
                        return DetectorType.RID;
                    default:
                        return DetectorType.Unknown;
                }
            }

            return DetectorType.Unknown;
        }

        /// <summary>
        /// Joins the items with newlines in their given order. Inserting each item at the front
        /// while walking backwards rebuilds the original order, so 'A', 'B', 'C' give 'A', newline,
        /// 'B', newline, 'C'. Null gives an empty string, and no sorting takes place.
        /// </summary>
        private string GetFormattedText(string[] listItems)
        {
            if (null == listItems)
            {
                return "";
            }

            StringBuilder retVal = new StringBuilder();

            // Build up the string beginning from the back so that the items will be alphabetically in the correct order
            for (int i = listItems.Length - 1; i > -1; i--)
            {
                retVal.Insert(0, listItems[i]);
                if (i > 0)
                {
                    retVal.Insert(0, System.Environment.NewLine);
                }
            }

            return retVal.ToString();
        }

        /// <summary>
        /// Waits for missing cluster partners, shows the configuration dialog, and copies its
        /// choices into the fields. Returns AbortedByUser on cancel, and Error with a comment when
        /// values are out of range or a module is missing.
        /// </summary>
        private InternalTestResult DetermineDetectorAndPump()
        {
            EPTrace.Method();
            // When the collector is not ready within 100 ms and CAN partners are missing, a wait
            // box lists them one per line and waits up to 600000 ms for event code 109; Cancel
            // aborts.
            if (mAfraco == null || (IsModuleReady(mAfraco.Module, 100) == false && mAfraco.MissingCANPartners.Count > 0))
            {
                if (DialogResult.Cancel == ShowWaitBoxUntilEventOccurs(String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.WaitingForMissingClusteredDevices, Environment.NewLine + GetFormattedText(mAfraco.MissingCANPartners.ToArray())), ModuleUnderTest, 600000, 109))
                {
                    this.SetTestResult(InternalTestResult.AbortedByUser);
                    return InternalTestResult.AbortedByUser;
                }
                Application.DoEvents();
            }

            DelayVolCalibConfigUI configUI = new DelayVolCalibConfigUI();
            configUI.CurrentProductLevel = this.CurrentProductLevel;

            // Whenever another injector is selected, its current vial position, and for
            // dual-needle samplers its needle use mode, is read back so the dialog starts from the
            // injector's present settings.
            configUI.SelectedInjectorChanged += (a, b) =>
            {
                LC1100Module injector = configUI.SelectedInjector;
                if (injector != null && IsModuleExisting(injector))
                {
                    if (DelayVolCalibConfigUI.IsDualNeedleSampler(injector))
                    {
                        string command = "SAMPLE:POS?";
                        LCReplyData response = InstrumentSendCommand(injector, command);
                        if (response != null && response.IsAcceptedCommand)
                        {
                            // Only replies of the form '0,1,1,0,<n>' are used: '0,1,1,0,7' sets
                            // position 7.
                            if (response.Reply.StartsWith("0,1,1,0,"))
                            {
                                int pos = 1;
                                if (int.TryParse(response.Reply.Replace("0,1,1,0,", string.Empty), out pos))
                                {
                                    configUI.InjectorVialPosition = pos;
                                }
                            }
                        }

                        command = "NEEDLE:USEMODE?";
                        response = InstrumentSendCommand(injector, command);
                        int loop = 2;
                        if (response != null && response.IsAcceptedCommand)
                        {
                            if (int.TryParse(response.Reply, out loop))
                            {
                                // The use mode is one higher than the stored loop, so a reply of
                                // '2' stores loop 1; SetInstrumentParamsInjector adds the one
                                // back.
                                configUI.InjectorWorkingLoop = loop - 1;
                            }
                        }

                    }
                    else
                    {
                        string command = "VIAL?";
                        LCReplyData response = InstrumentSendCommand(injector, command);
                        if (response != null && response.IsAcceptedCommand)
                        {
                            int pos = 1;
                            SamplerDevice mSamplerDevice = new SamplerDevice(this.Instrument.DeviceDriver, injector);
                            // Vial samplers report a position string that
                            // ParseMosquitoVialPositionString converts; other samplers reply with
                            // a plain number.
                            if(mSamplerDevice.IsVialSampler)
                            {
                                TrayInformation trayInfo = mSamplerDevice.TrayInformation;
                                if(trayInfo.ParseMosquitoVialPositionString(response.Reply, false, out pos))
                                {
                                    configUI.InjectorVialPosition = pos;
                                }
                            }
                            else
                            {
                                if (int.TryParse(response.Reply, out pos))
                                {
                                    configUI.InjectorVialPosition = pos;
                                }
                            }
                        }
                    }
                }
            };

            configUI.BorderStyle = BorderStyle.None;
            configUI.Initialize(this);

            configUI.FlowRate = mPumpFlow;
            configUI.Stoptime = mPumpStoptime;
            mInjectorVolume = ((mAfraco != null) && (mAfraco.Version == AfracoVersion.MicroScale || mAfraco.Version == AfracoVersion.Hathi || mAfraco.Version == AfracoVersion.CellariusPreparative)) ? 20.0 : 5.0; // NEW V1.2E.005
            configUI.InjectorVolume = mInjectorVolume;
            configUI.InjectorVialPosition = mInjectorVialPosition;
            if (mAfraco != null)
            {
                mConfiguredSelectionValve = mAfraco.ConfiguredSelectionValve;
                configUI.SelectedValveUniqueIdentifier = mConfiguredSelectionValve;
            }

            DelayVolCalibConfigMessageBox dlg = DelayVolCalibConfigMessageBox.CreateInLDTStyle();
            dlg.Text = TestXML.NameForLocalizedUI;
            dlg.Note = Strings.MessageHintInstrumentSettings;
            // The dialog's OK button starts disabled and is handed to the configuration control.
            dlg.OkButton.Enabled = false;
            dlg.AddControl(0, 0, configUI);
            configUI.OkButton = dlg.OkButton;

            DialogResult result = dlg.ShowDialog();
            if (System.Windows.Forms.DialogResult.OK == result)
            {
                mDetector = configUI.SelectedDetector;
                if (mDetector != null) // NEW V2.1D.001
                {
                    // The ICL detector is looked up only when a detector was chosen.
                    this.mICLDetector = this.mICLInstrument.GetModule<ICL_BaseDevice>(mDetector.ModuleUniqueIdentifier);
                }
                
                this.mKeepDetectorMethodAsIs = configUI.KeepDetectorMethodSettings;
                this.mDetectorType = this.DetermineDetectorType(mDetector);
                mPump = configUI.SelectedPump;

                // Open-bed samplers also get a HathiDevice wrapper for plug solvent and sampler
                // mode handling.
                mInjector = new SamplerDevice(Instrument.DeviceDriver, configUI.SelectedInjector);
                if (mInjector.IsOpenBedSampler)
                {
                    mHathiSamplerDevice = new HathiDevice(Instrument.DeviceDriver, configUI.SelectedInjector);
                }
                this.mDiameter = configUI.Diameter;
                mPumpFlow = configUI.FlowRate;
                mPumpStoptime = configUI.Stoptime;
                mPumpChannel = configUI.PumpChannel;
                mPumpClusterMaster = configUI.PumpClusterMaster;
                mPumpClusterComposition = configUI.PumpClusterComposition;
                mDoPurgePump = configUI.PurgingOn;
                mPurgePumpFlow = configUI.PurgePumpFlow;
                mPurgePumpTimeMin = configUI.PurgeTimeInMinutes;

                // The dialog reports out-of-range values as NaN. Equals is used because NaN == NaN
                // is false.
                if (mPumpFlow.Equals(Double.NaN) || mPumpStoptime.Equals(Double.NaN))
                {
                    TestResult.SET_COMMENT = Strings.TestCommentPumpParametersOutOfRange;
                    EPTrace.TraceLine("ERROR: Pump parameter(s) out of range.",
                        EPTraceLevels.Info);
                    return InternalTestResult.Error;
                }

                mInjectorVolume = configUI.InjectorVolume;

                if (mInjectorVolume.Equals(Double.NaN))
                {
                    TestResult.SET_COMMENT = Strings.TestCommentInjectorParametersOutOfRange;
                    EPTrace.TraceLine("ERROR: Injector parameter(s) out of range.",
                        EPTraceLevels.Info);
                    return InternalTestResult.Error;
                }

                mInjectorWorkingLoop = configUI.InjectorWorkingLoop;
                mInjectorVialPosition = configUI.InjectorVialPosition;
                mInjectorVialPositionText = configUI.InjectorVialPositionText;

                // Automatic injectors need a position: open-bed samplers need a non-empty position
                // text, and others need a position other than -1.
                if (!mInjector.IsManualInjector && ((mInjector.IsOpenBedSampler && string.IsNullOrEmpty(mInjectorVialPositionText)) || (!mInjector.IsOpenBedSampler && mInjectorVialPosition.Equals(-1))))
                {
                    TestResult.SET_COMMENT = Strings.TestCommentInjectorParametersOutOfRange;
                    EPTrace.TraceLine("ERROR: Injector parameter(s) out of range.",
                        EPTraceLevels.Info);
                    return InternalTestResult.Error;
                }

                mClusteredFractionCollectors.Clear();
                mClusteredFractionCollectors.AddRange(configUI.ClusteredFractionCollectors);

                // When clustered collectors were chosen, the cluster master is looked up, and
                // classical collectors take the dialog's selection valve.
                if (mAfraco != null && mClusteredFractionCollectors.Count > 0)
                {
                    mClusterMasterUniqueIdentifier = mAfraco.GetClusterMasterUniqueIdentifier();

                    if (IsClassicalAfraco())
                    {
                        mAfraco.ConfiguredSelectionValve = configUI.SelectedValveUniqueIdentifier;
                    }

                    if (!String.IsNullOrEmpty(configUI.SelectedValveUniqueIdentifier))
                    {
                        mTestData.ResultValues.SelectionValveUniqueIdentifier.ValueStr = configUI.SelectedValveUniqueIdentifier;
                    }
                }
            }
            else
            {
                return InternalTestResult.AbortedByUser;
            }

            // Only the first missing module, in detector, pump, injector order, gets a comment.
            if (mDetector == null)
            {
                TestResult.SET_COMMENT = Strings.TestCommentMissingDetector;
            }
            else
                if (mPump == null)
                {
                    TestResult.SET_COMMENT = Strings.TestCommentMissingPump;
                }
                else
                    if (mInjector == null)
                    {
                        TestResult.SET_COMMENT = Strings.TestCommentMissingInjector;
                    }

            if (mDetector == null || mPump == null || mInjector == null)
            {
                EPTrace.TraceLine("ERROR: Failed to either find detector, pump or injector or each of them.", EPTraceLevels.Info);
                return InternalTestResult.Error;
            }

            // User has selected manual control of the pump (to help for preparative LC adjustment procedure)
            if (configUI.IsManualPumpControlSelected())
            {
                mPump = null;
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Compares by unique identifier against the instrument's current module list; a missing
        /// instrument or module list gives false.
        /// </summary>
        private bool IsModuleExisting(LC1100Module module)
        {
            if (Instrument == null || Instrument.Modules == null)
            {
                return false;
            }

            foreach (LC1100Module m in Instrument.Modules)
            {
                if (m.ModuleUniqueIdentifier == module.ModuleUniqueIdentifier)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsClassicalAfraco()
        {
            return ModuleUnderTest != null ? IsClassicalAfraco(ModuleUnderTest.ModuleType) : false;
        }

        /// <summary>
        /// Module types containing [GK]1364 followed by E or F, or [GK]5664B, count as Cellarius;
        /// without a module under test the result is false.
        /// </summary>
        private bool IsCellarius()
        {
            Regex cellariusRegEx = new Regex(@"[GK]1364[EF]|[GK]5664[B]");
            return ModuleUnderTest != null ? cellariusRegEx.IsMatch(ModuleUnderTest.ModuleType) : false;
        }

        /// <summary>
        /// Reports the visible lamp as on only for an accepted reply of exactly '1'. Interface
        /// boards and a null detector leave it false, and the result is always Success.
        /// </summary>
        private InternalTestResult IsVisLampOn(LC1100Module detector, ref bool visLampOn)
        {
            visLampOn = false;

            if (detector != null && !IsDetectorUIB(detector) && !IsDetectorUIB2(detector))
            {
                LCReplyData response = InstrumentSendCommand(detector, "VION?");
                if (response.IsAcceptedCommand == true)
                {
                    visLampOn = response.Reply.Equals("1");
                }
            }
        
            return InternalTestResult.Success;
        }

        /// <summary>
        /// Same rule for the UV lamp, using 'UVON?'.
        /// </summary>
        private InternalTestResult IsUVLampOn(LC1100Module detector, ref bool uvLampOn)
        {
            uvLampOn = false;

            if (detector != null && !IsDetectorUIB(detector) && !IsDetectorUIB2(detector))
            {
                LCReplyData response = InstrumentSendCommand(detector, "UVON?");
                if (response.IsAcceptedCommand == true)
                {
                    uvLampOn = response.Reply.Equals("1");
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// When the UV lamp query is accepted and answers '1', TurnOnUVLamp runs and its result is
        /// traced and returned. Any other answer, or a rejected query, returns Success without
        /// further commands.
        /// </summary>
        private InternalTestResult TurnOnUVLampIfRequired(LC1100Module detector)
        {
            if (IsDetectorUIB(detector) || IsDetectorUIB2(detector))
            {
                return InternalTestResult.Success;
            }

            LCReplyData commandReply = InstrumentSendCommand(detector, "UVON?");

            if (commandReply.IsAcceptedCommand == true)
            {
                if (commandReply.Reply.Equals("1"))
                {
                    InternalTestResult result = TurnOnUVLamp(detector);
                    if (result == InternalTestResult.Success)
                    {
                        EPTrace.TraceLine("Turned on the UV lamp.", EPTraceLevels.Info);
                    }
                    else
                    {
                        EPTrace.TraceLine("Failed to turn on the UV lamp.", EPTraceLevels.Info);
                    }

                    return result;
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Uses the 'UVLamp' state machine. Code 7404 (on) needs nothing; code 7403 (off) sends
        /// 'LAMP 1' and waits up to 240000 ms for 7404. Other codes return Success without a
        /// command, and a missing state machine is an Error.
        /// </summary>
        private InternalTestResult TurnOnUVLamp(LC1100Module detector)
        {
            if (IsDetectorUIB(detector) || IsDetectorUIB2(detector)) 
            {
                return InternalTestResult.Success;
            }

            LCEventData stm = Instrument.LookupStateMachine(detector, "UVLamp");
            if (stm == null)
            {
                return InternalTestResult.Error;
            }

            if (7404 != stm.CodeNumber) // does not equal 'IsOn' ...
            {
                LCReplyData commandReply = null;

                // Switch lamp on it is switched off ...
                if (7403 == stm.CodeNumber) // equals 'IsOff' ...
                {
                    commandReply = Instrument.SendAndWaitForEvent(detector, "LAMP 1", 240000, true, new string[] { "7404"});
                    // A rejected command, or a timeout without the event, sets the ignition
                    // failure comment.
                    if (commandReply.IsAcceptedCommand == false || commandReply.AdditionalLabDeviceData == null)
                    {
                        TestResult.SET_COMMENT = Strings.TestCommentFailedToIgniteLamp;
                        return InternalTestResult.Error;
                    }
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Counterpart of TurnOnUVLampIfRequired for the visible lamp, using 'VION?' and
        /// TurnOnVisLamp.
        /// </summary>
        private InternalTestResult TurnOnVisLampIfRequired(LC1100Module detector)
        {
            if (IsDetectorUIB(detector) || IsDetectorUIB2(detector))
            {
                return InternalTestResult.Success;
            }

            LCReplyData commandReply = InstrumentSendCommand(detector, "VION?");
            
            if (commandReply.IsAcceptedCommand == true)
            {
                if (commandReply.Reply.Equals("1"))
                {
                    InternalTestResult result = TurnOnVisLamp(detector);
                    if (result == InternalTestResult.Success)
                    {
                        EPTrace.TraceLine("Turned on the VIS lamp.", EPTraceLevels.Info);
                    }
                    else
                    {
                        EPTrace.TraceLine("Failed to turn on the VIS lamp.", EPTraceLevels.Info);
                    }

                    return result;
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Any state other than 1023 (on) sends 'VIS 1' and waits up to 240000 ms for 1023.
        /// Rejection or timeout is an Error with the ignition failure comment.
        /// </summary>
        private InternalTestResult TurnOnVisLamp(LC1100Module detector)
        {
            // NEW(!) Do not switch on vis lamp for UIB modules
            if (IsDetectorUIB(detector) || IsDetectorUIB2(detector))
            {
                return InternalTestResult.Success;
            }

            LCEventData stm = Instrument.LookupStateMachine(detector, "VisLamp");
            if (stm == null)
            {
                return InternalTestResult.Error;
            }

            // NOTE Use the generic form of the STM for all DAD/ MWD/ VWD modules, as we do need a range of codes to determine the lamp on states re performance on lower systems ...
            if (1023 != stm.CodeNumber) // does not equal 'IsOn' ...
            {
                LCReplyData commandReply = Instrument.SendAndWaitForEvent(detector, "VIS 1", 240000, true, new string[] { "1023" });
                if (commandReply.IsAcceptedCommand == false || commandReply.AdditionalLabDeviceData == null) // NOTE Timeout MUST BE raised here (if the lamp state is 'LampsPHMRequest' a timeout of 24s is much too small!)
                {
                    TestResult.SET_COMMENT = Strings.TestCommentFailedToIgniteLamp;
                    return InternalTestResult.Error;
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Switches on the pump, or every pump of a '1361' cluster, that is not already running.
        /// mIsCalibrationHasTurnedOnPump is set when the switch-on command is sent and cleared
        /// again when the pump still reports off, so the Finished handler stops only pumps this
        /// step started. A one-second pause follows success.
        /// </summary>
        public InternalTestResult TurnOnPump()
        {
            EPTrace.Method();
            if (mPump == null)
            {
                return InternalTestResult.Skipped;
            }

            // NEW V2.1D.001 check if part of cluster
            List<LC1100Module> clusterPumps = new List<LC1100Module>();
            // Cluster members are found as in DoStopPumpIfDesired: every module whose identifier
            // appears in the 'CCFG?' reply. A rejected query leaves the list empty, and the
            // single-pump path runs.
            if (mPump.ModuleType.Contains("1361"))
            {
                // test: check the cluster state
                LCReplyData reply = InstrumentSendCommand(mPump, "CCFG?");
                if (reply.IsAcceptedCommand)
                {
                    foreach (LC1100Module dev in Instrument.Modules)
                    {
                        if (reply.Reply.Contains(dev.ModuleUniqueIdentifier))
                        {
                            clusterPumps.Add(dev);
                        }
                    }
                }
            }

            if (clusterPumps.Count == 0)
            {
                bool pumpIsOn = false;
                IsPumpOn(mPump, ref pumpIsOn);

                if (pumpIsOn != true)
                {
                    EPTrace.InstrumentCommand("PUMP 1");

                    // Waits up to 60000 ms for any of the four codes IsPumpOn treats as running.
                    // Without that event, the state is read again before failing.
                    LCReplyData commandReply = Instrument.SendAndWaitForEvent(mPump, "PUMP 1", 60000, false, new string[] { "2104", "2551", "29116", "28003" });
                    mIsCalibrationHasTurnedOnPump = true;

                    if (commandReply.AdditionalLabDeviceData == null)
                    {
                        IsPumpOn(mPump, ref pumpIsOn);

                        if (pumpIsOn != true)
                        {
                            // -----------------------------------------
                            // NEW(!) Allow proceeding with an externally controled Pump ...
                            // -----------------------------------------
                            mIsCalibrationHasTurnedOnPump = false;
                            TestResult.SET_COMMENT = Strings.TestCommentFailedTurnOnPump;
                            return InternalTestResult.Error;
                        }
                    }
                }
            }
            else
            {
                // Each cluster pump is handled like the single pump. The first one that cannot be
                // switched on ends the step, with its identifier in the comment.
                foreach (LC1100Module dev in clusterPumps)
                {
                    bool pumpIsOn = false;
                    IsPumpOn(dev, ref pumpIsOn);

                    if (pumpIsOn != true)
                    {
                        EPTrace.InstrumentCommand("PUMP 1");

                        LCReplyData commandReply = Instrument.SendAndWaitForEvent(dev, "PUMP 1", 60000, false, new string[] { "2104", "2551", "29116", "28003" });
                        mIsCalibrationHasTurnedOnPump = true;

                        if (commandReply.AdditionalLabDeviceData == null)
                        {
                            IsPumpOn(dev, ref pumpIsOn);

                            if (pumpIsOn != true)
                            {
                                // -----------------------------------------
                                // NEW(!) Allow proceeding with an externally controled Pump ...
                                // -----------------------------------------
                                mIsCalibrationHasTurnedOnPump = false;
                                TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentCulture, Strings.TestCommentFailedTurnOnPumpUniqueIdentifier, dev.ModuleUniqueIdentifier);
                                return InternalTestResult.Error;
                            }
                        }
                    }
                }
            }

            System.Threading.Thread.Sleep(1000);

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Reads the actual flow with 'ACT:FLOW?' using invariant culture, so '1.500' parses as 1.5
        /// on any system locale. The flow stays NaN on any failure.
        /// </summary>
        private InternalTestResult GetPumpFlow(LC1100Module pump, out double pumpFlow)
        {
            pumpFlow = Double.NaN;
            
            if (Instrument == null || pump == null)
            {
                return InternalTestResult.Error;
            }
            
            LCReplyData commandReply = InstrumentSendCommand(pump, "ACT:FLOW?");
            
            if (commandReply.IsAcceptedCommand == true)
            {
                if (!Double.TryParse(commandReply.Reply, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out pumpFlow))
                {
                    return InternalTestResult.Error;
                }
            }
            else
            {
                return InternalTestResult.Error;
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// A pump counts as on when its 'Pump' state machine code is 2104, 2551, 29116 or 28003. A
        /// missing state machine sets a comment, returns Error, and leaves pumpOn as the caller
        /// initialized it.
        /// </summary>
        private InternalTestResult IsPumpOn(LC1100Module pump, ref bool pumpOn)
        {
            if (pump == null)
            {
                pumpOn = false;
                return InternalTestResult.Skipped;
            }

            LCEventData stm = Instrument.LookupStateMachine(pump, "Pump");
            if (stm == null)
            {
                TestResult.SET_COMMENT = Strings.TestCommentFailedToDeterminePumpState;
                return InternalTestResult.Error;
            }

            // The negated conjunction is true exactly when the code equals one of the first three
            // values.
            pumpOn = !(2104 != stm.CodeNumber && 2551 != stm.CodeNumber && 29116 != stm.CodeNumber) || 28003 == stm.CodeNumber;
            return InternalTestResult.Success;
        }

        /// <summary>
        /// Waits up to 20000 ms for the 'Run' state to reach 103, then checks readiness. With an
        /// ICL pump it waits for the pump's defined on state; otherwise it waits up to 20000 ms for
        /// 'Ready' code 109.
        /// </summary>
        private InternalTestResult IsPumpReady(LC1100Module pump) 
        {
            LCEventData stm = Instrument.LookupStateMachine(pump, "Run");
            if (stm == null)
            {
                return InternalTestResult.Error;
            }

            if (103 != stm.CodeNumber)
            {
                stm = Instrument.WaitForEvent(pump, 20000, true, new string[] { "103" });
                if (stm == null || 103 != stm.CodeNumber) //103 == IsRun
                {
                    return InternalTestResult.Error;
                }
            }

            stm = Instrument.LookupStateMachine(pump, "Ready");
            if (stm == null)
            {
                return InternalTestResult.Error;
            }

            Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ICL_Pump iclPump = mICLInstrument.GetModule<ICL_Pump>(pump.ModuleUniqueIdentifier);
            if (iclPump != null) // NEW V2.3.013
            {
                // The ICL wait replaces the raw 'Ready' event wait, but the 'Ready' state machine
                // must still exist.
                return iclPump.WaitForDefinedState(ICL_Pump.STATE_PUMP_ON, 1) ? InternalTestResult.Success : InternalTestResult.Error;
            }
            else
            {
                if (109 != stm.CodeNumber)
                {
                    stm = Instrument.WaitForEvent(pump, 20000, true, new string[] { "109" });
                    if (stm == null || 109 != stm.CodeNumber) //109 == IsReady
                    {
                        return InternalTestResult.Error;
                    }
                }
            }
            return InternalTestResult.Success;
        }

        /// <summary>
        /// Concatenates the non-empty setpoint commands for the module, each followed by ';', in
        /// the dictionary's enumeration order. Values 'A 1' and 'B 2' give 'A 1;B 2;', and no
        /// setpoints give an empty string.
        /// </summary>
        private string BuildCommandFromMethodSetpointSettings(string moduleType, string deviceClass, string deviceClassFallback, string specifier)
        {
            string command = String.Empty;
            Dictionary<string, string> setpoints = mSettings.GetMethodSetpointCommands(moduleType, deviceClass, deviceClassFallback, specifier);
            if (setpoints.Count > 0)
            {
                foreach (string key in setpoints.Keys)
                {
                    if (String.IsNullOrEmpty(setpoints[key]))
                        continue;
                    command += setpoints[key];
                    command += ";";
                }
            }

            return command;
        }

        /// <summary>
        /// Programs the injector according to its kind (dual loop, multisampler, open bed or
        /// other): draw and eject speeds, injection volume, default program and stop time. Then it
        /// sets the vial position, injector program 65 and, for dual loops, the working loop and
        /// overfill setting. Manual injectors need nothing. Only the volume command and the
        /// position and loop selections are checked for acceptance.
        /// </summary>
        private InternalTestResult SetInstrumentParamsInjector()
        {
            if (mInjector.IsManualInjector)
            {
                return InternalTestResult.Success;
            }

            // The status text shows the injector initialization for the duration of the block and
            // reverts on any return.
            using (new Status(mTestData, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.StatusInitializingInjector))
            {
                string command;

                // NOTE(!) 'IVOL' now triggers a very long response delay !!!

                LCReplyData commandReply;
                if (mInjector.IsDualLoop) // NEW V1.3D.002 Support dual loop capillary gen 2 systems with Hathi or pierce FIAL tray option
                {
                    // The volume has three decimals in invariant culture, so 20 gives 'IVOL
                    // 20.000;'.
                    command = ("DSPD 3000;ESPD 3000;" +
                               String.Format(System.Globalization.CultureInfo.InvariantCulture, "IVOL {0:0.000};", mInjectorVolume) +
                               "MAIN -2;IPRG -21;WSPA 0,10,3;POST 0.00;IPOS 0.0;");

                    commandReply = InstrumentSendCommand(mInjector.Module, command);
                    if (commandReply.IsAcceptedCommand == false)
                    {
                        TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        return InternalTestResult.Error;
                    }

                    // NEW V2.1D.002 Please note that PPSS will overwrite these settings, but users are not allowed to run the test with this workflow, so this is absolute O.K.
                    command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime);
                    InstrumentSendCommand(mInjector.Module, command);
                }
                else if (mInjector.IsMultiSampler) // New V1.2D.018 Support the multisampler!!!
                {
                    // The multisampler speed reply is not checked; only the volume and program
                    // line below can fail the step.
                    command = ("METER:DSPD 200;METER:ESPD 200;");
                    commandReply = InstrumentSendCommand(mInjector.Module, command);

                    command = (String.Format(System.Globalization.CultureInfo.InvariantCulture, "SAMPLE:VOL {0:0.000};", mInjectorVolume) +
                               "MAIN -2;IPRG -4;POST 0.00;");

                    commandReply = InstrumentSendCommand(mInjector.Module, command);
                    if (commandReply.IsAcceptedCommand == false)
                    {
                        TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        return InternalTestResult.Error;
                    }

                    // NEW V2.1D.002 Please note that PPSS will overwrite these settings, but users are not allowed to run the test with this workflow, so this is absolute O.K.
                    command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime);
                    InstrumentSendCommand(mInjector.Module, command);
                }
                else if (mInjector.IsOpenBedSampler)
                {
                    // Open-bed samplers get metering speeds and plug mode first; neither reply is
                    // checked.
                    command = (  "METER:DSPD 7200;METER:ESPD 2500;METER:PSPD 4000;"); // NEW V2.3.012 New default 'DSPD', 'ESPD' 
                    commandReply = InstrumentSendCommand(mInjector.Module, command);
                    command = ("PLUG:SET 1");
                    commandReply = InstrumentSendCommand(mInjector.Module, command);

                    // workaround: set plug solvent parameters
                    if (mHathiSamplerDevice != null)
                    {
                        bool useSolvent;
                        int plugSolventVolume;
                        // The plug solvent volume is limited to 800. When the loop is smaller than
                        // the configured volume, 40% of the loop is used instead: a 500 loop with
                        // 600 configured gives 200, and a 2000 loop with 1000 configured gives
                        // 800.
                        if (mHathiSamplerDevice.GetLoopSolventSettings(out useSolvent, out plugSolventVolume).IsAcceptedCommand)
                        {
                            int loopVolume = mHathiSamplerDevice.QueryCurrentLoopCapillaryVolume();
                            if (loopVolume < plugSolventVolume)
                            {
                                plugSolventVolume = Math.Min((int)(loopVolume * 0.4f), 800);
                            }
                            else
                            {
                                plugSolventVolume = Math.Min(plugSolventVolume, 800);
                            }

                            command = String.Format("PLUG:LOSO {0},{1}", (useSolvent ? "1" : "0"), plugSolventVolume);
                            commandReply = InstrumentSendCommand(mInjector.Module, command);
                        }
                    }

                    // Open-bed samplers take the volume rounded to a whole number, so 20.0 is sent
                    // as 'SAMPLE:VOL 20;'.
                    command = ( String.Format(System.Globalization.CultureInfo.InvariantCulture,"SAMPLE:VOL {0:0};", mInjectorVolume) +
                                "MAIN -2;IPRG -4;POST 0.00;");
                    commandReply = InstrumentSendCommand(mInjector.Module, command);
                    if (commandReply.IsAcceptedCommand == false)
                    {
                        TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        return InternalTestResult.Error;
                    }

                    // NEW V2.1D.002 Please note that PPSS will overwrite these settings, but users are not allowed to run the test with this workflow, so this is absolute O.K.
                    command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime);
                    InstrumentSendCommand(mInjector.Module, command);
                }
                else
                {
                    command = ("DSPD 200;ESPD 200;");
                    commandReply = InstrumentSendCommand(mInjector.Module, command);

                    // If the slower speed setting is rejected, the faster pair is sent, and its
                    // reply is not checked.
                    if (commandReply.IsAcceptedCommand == false)
                    {
                        command = ("DSPD 3000;ESPD 3000;");
                        commandReply = InstrumentSendCommand(mInjector.Module, command);
                    }

                    command = (String.Format(System.Globalization.CultureInfo.InvariantCulture,"IVOL {0:0.000};", mInjectorVolume) +
                               "MAIN -2;IPRG -4;POST 0.00;");

                    commandReply = InstrumentSendCommand(mInjector.Module, command);
                    if (commandReply.IsAcceptedCommand == false)
                    {
                        TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        return InternalTestResult.Error;
                    }

                    // NEW V2.1D.002 Please note that PPSS will overwrite these settings, but users are not allowed to run the test with this workflow, so this is absolute O.K.
                    command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime);
                    InstrumentSendCommand(mInjector.Module, command);
                }

                // select proper loop for classic G1313 smplers - NEW V1.3D.002 Support dual loop capillary gen 2 systems with Hathi or pierce FIAL tray option
                if (mInjector.IsMultiSampler)
                {
                    // Dual-needle samplers use the loop chosen in the dialog plus one; other
                    // samplers always use mode 2.
                    if (DelayVolCalibConfigUI.IsDualNeedleSampler(mInjector.Module))
                    {
                        command = string.Format("NEEDLE:USEMODE {0}", mInjectorWorkingLoop + 1);
                    }
                    else
                    {
                        command = "NEEDLE:USEMODE 2";
                    }

                    InstrumentSendCommand(mInjector.Module, command);

                    // select vial position
                    command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "SAMPLE:POS 0,1,1,0,{0}", mInjectorVialPosition);

                    commandReply = InstrumentSendCommand(mInjector.Module, command);
                    if (commandReply == null || commandReply.IsAcceptedCommand == false)
                    {
                        if (commandReply != null && commandReply.IsAcceptedCommand == false)
                        {
                            TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        }
                        return InternalTestResult.Error;
                    }
                }
                else if (mInjector.IsOpenBedSampler) // NEW V1.3D.002 Support dual loop capillary gen 2 systems with Hathi or pierce FIAL tray option
                {
                    // Position text starting with 'R' (in either case) or with a digit is read as
                    // a reference vial location. DetermineDetectorAndPump has already rejected
                    // empty text, so indexing its first character is valid here.
                    if (mInjectorVialPositionText.ToUpper().StartsWith("R") || char.IsNumber(mInjectorVialPositionText[0]))
                    {
                        // Reference vial selection:
                        HathiDevice.ReferenceVialPosition position = HathiDevice.ReferenceVialPosition.FromLocationString(mInjectorVialPositionText);
                        if (position == null)
                        {
                            TestResult.SET_COMMENT = Strings.InvalidSamplePosition;
                            return InternalTestResult.Error;
                        }

                        if (position.IsValid)
                        {
                            // A valid reference position becomes the unit, row and column of the
                            // 'SAMPLE:POS 0,10,...' command; an invalid or unparsable one is an
                            // Error.
                            command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "SAMPLE:POS 0,10,{0},{1},{2}", position.Unit, position.Row, position.Column);
                        }
                        else
                        {
                            TestResult.SET_COMMENT = Strings.InvalidSamplePosition;
                            return InternalTestResult.Error;
                        }
                    }
                    else
                        if (mInjectorVialPositionText.ToUpper().StartsWith("D"))
                        {
                            int preFix;
                            int rackNumber;
                            int rackPosition;
                            int drawer;
                            int vialPosition;
                            bool isAdapterInUse;

                            if (!HathiDevice.UnitLocation.ParseDrawerLocation(mInjectorVialPositionText, out preFix, out rackNumber, out rackPosition, out drawer, out vialPosition, out isAdapterInUse))
                            {
                                TestResult.SET_COMMENT = Strings.InvalidSamplePosition;
                                return InternalTestResult.Error;
                            }

                            command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "SAMPLE:POS {0},{1},{2},{3},{4}", preFix, rackNumber, rackPosition, drawer, vialPosition);
                        }
                        else
                        {
                            // Choose from internal supplier tray, the user has selected internal rack positions: [1] .. [4]
                            int tempVialPosition = mInjectorVialPosition < 5 ? mInjectorVialPosition : mInjectorVialPosition - 4;
                            // Uses the internal supply rack, Rack Position 2 ([2].[2].[tempVialPosition])                            
                            command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "SAMPLE:POS 0,10,2,2,{0}", tempVialPosition);
                        }
                    commandReply = InstrumentSendCommand(mInjector.Module, command);
                    if (commandReply == null || commandReply.IsAcceptedCommand == false)
                    {
                        if (commandReply != null && commandReply.IsAcceptedCommand == false)
                        {
                            TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        }
                        return InternalTestResult.Error;
                    }
                }
                else
                {
                    // New V1.2D.018 Support the multisampler!!!
                    // NEW V1.3D.002 Support external vial trays of multisamplers !!!

                    // ODL 1339733 VIAL {TrayNumber} {SlotNumber} (LCC)  to VIAL {wellPlateVialNumber}
                    // Positions 1 x 1 mL = 1; 4 x 4 mL = 1; 8 x 2 mL = 1; 9 x 0.5 mL = 1; wellplate 1 = 1 and wellplate 2 = 2...

                    if (mInjector.IsVialSampler)
                    {
                        // Vial samplers get a position string from the tray data; the second
                        // argument is true unless the right tray is a V50R.
                        TrayInformation trayInformation = mInjector.TrayInformation;

                        // Determine ...
                        // ... the numbers [9], [16], [24], [48], [54] or [81], [84]
                        // ... the position scheme letters ['A', 'B', 'E', 'F', 'G', 'H', 'M', 'N', 'P', 'Q']
                        // ... like "[1], [3], [24], [25], [48], [49], [72], [73] or [84]".

                        string positionString;

                        trayInformation.MakeMosquitoVialPositionString(mInjectorVialPosition, !(TrayType.V50R == trayInformation.RightTray), out positionString);

                        command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "VIAL {0}", positionString);
                    }
                    else
                    {
                        command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "VIAL {0}", mInjectorVialPosition);
                    }

                    // A rejected or unanswered 'VIAL' is retried as 'APOS', with the position
                    // converted by MakePositionString as in InjectorDrawFromVial.
                    commandReply = mInjector.SendCommandSynchronously(command);
                    if (commandReply == null || commandReply.IsAcceptedCommand == false)
                    {
                        string posText = "";
                        if (!mInjector.TrayInformation.MakePositionString(mInjectorVialPosition, !(mInjector.IsVialSampler), ref posText))
                        {
                            if (commandReply != null && commandReply.IsAcceptedCommand == false)
                            {
                                TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                            }
                            return InternalTestResult.Error;
                        }

                        // select a vial from tray 1 or 2
                        command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "APOS {0}", posText);

                        commandReply = mInjector.SendCommandSynchronously(command);
                        if (commandReply == null || commandReply.IsAcceptedCommand == false)
                        {
                            if (commandReply != null && commandReply.IsAcceptedCommand == false)
                            {
                                TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                            }
                            return InternalTestResult.Error;
                        }
                    }
                }

                // The reply from setting the injector program is not checked.
                SetInjectorProgram();

                if (mInjector.IsDualLoop)
                {
                    // NEW V1.3D.002 Support dual loop capillary gen 2 systems with Hathi or pierce FIAL tray option
                    if (mInjectorWorkingLoop != -1)
                    {
                        // The working loop is sent only when one was chosen; -1 leaves it
                        // unchanged.
                        command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "WLOP {0}", mInjectorWorkingLoop);

                        commandReply = mInjector.SendCommandSynchronously(command);
                        if (commandReply == null || commandReply.IsAcceptedCommand == false)
                        {
                            if (commandReply != null && commandReply.IsAcceptedCommand == false)
                            {
                                TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                            }
                            return InternalTestResult.Error;
                        }
                    }

                    // The overfill setting is sent to dual-loop injectors whether or not a working
                    // loop was chosen; refusal is an Error.
                    command = "OVFL 0,1.0";

                    commandReply = mInjector.SendCommandSynchronously(command);
                    if (commandReply == null || commandReply.IsAcceptedCommand == false)
                    {
                        if (commandReply != null && commandReply.IsAcceptedCommand == false)
                        {
                            TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentInjectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        }
                        return InternalTestResult.Error;
                    }
                }

                return InternalTestResult.Success;
            }
        }

        /// <summary>
        /// Defines injector program 65 for the Hathi, FractionBox and Cellarius versions and makes
        /// it the active program. The program calls valve position -4, or -21 for dual loops, and
        /// sends a remote pulse. It then waits 15 when the injector has an RDSIGMON control unit
        /// and 0.25 otherwise. When skipped, an empty reply is returned.
        /// </summary>
        private LCReplyData SetInjectorProgram()
        {
            if (!IsUsingInjectorProgram() || mInjector == null || mInjector.Module == null || mInjector.IsManualInjector)
            {
                return new LCReplyData();
            }

            // (!) Pierce is zero based, i.e. 0 represents the first position, 1 represents the second position ...
            int vlvPosition = -4;
            if (mInjector.IsDualLoop) // NEW V1.3D.002 Support dual loop capillary gen 2 systems with Hathi or pierce FIAL tray option
            {
                vlvPosition = -21; // move the 'main' valve to the 'bypass' position while the needle is outside the vial
            }

            // Without dual loop and RDSIGMON this gives 'COSY:NEW 65;COSY:CALL 65,-4;COSY:ISEQ 65,
            // "REMO:PULS 3,10";COSY:WAIT 65,0.25;IPRG 65;'.
            string command = string.Format("COSY:NEW 65;COSY:CALL 65,{0};COSY:ISEQ 65, \"REMO:PULS 3,10\";COSY:WAIT 65,{1};IPRG 65;", vlvPosition, mInjector.Module.HasCU("RDSIGMON") ? "15" : "0.25");
            return mInjector.SendCommandSynchronously(command);
        }

        /// <summary>
        /// Uses the same guard as SetInjectorProgram, so only setups that could have created
        /// program 65 switch back to program -4 and delete it.
        /// </summary>
        private void DeleteInjectorProgram()
        {
            if (!IsUsingInjectorProgram() || mInjector == null || mInjector.Module == null || mInjector.IsManualInjector)
            {
                return;
            }

            string command = "IPRG -4;COSY:DEL 65";
            mInjector.SendCommandSynchronously(command);
        }

        /// <summary>
        /// True for the Hathi, FractionBox and Cellarius versions; false without a fraction
        /// collector.
        /// </summary>
        private bool IsUsingInjectorProgram()
        {
            switch ((mAfraco == null) ? AfracoVersion.Unknown : mAfraco.Version)
            {
                case AfracoVersion.Hathi:
                case AfracoVersion.FractionBox:
                case AfracoVersion.CellariusPreparative:
                case AfracoVersion.CellariusAnalytical:                   
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Prompts the user to install or remove the adapter on preparative systems, depending on
        /// the message passed. CellariusPreparative collectors use the device helper. Preparative
        /// classical collectors leave service mode if needed, open the door, wait for the user to
        /// close it, and enter the mode again. Success sets mFDSAdapterHasBeenChanged so the
        /// Finished handler asks for removal.
        /// </summary>
        private InternalTestResult ChangeNeedleIfPrepSystem(string message)
        {
            LCReplyData response = null;
            // && binds tighter than ||, so this reads (classical and 'PS' option) or
            // CellariusPreparative. Other systems return Success without a prompt.
            if (IsClassicalAfraco() && ModuleUnderTest.ModuleOptions.Contains("PS")
                || mAfraco.Version == AfracoVersion.CellariusPreparative)
            {
                LCEventData stm = null;
                // NEW V2.1A.001 For the preparative PS/ BIO/ HPS system we do want to let the user install. - the user may open the door by his own.
                if (mAfraco != null && mAfraco.Version == AfracoVersion.CellariusPreparative)
                {
                    CellariusDevice deviceDriver = new CellariusDevice(this.Instrument.DeviceDriver, this.ModuleUnderTest);
                    Control activeForm = Form.ActiveForm != null ? Form.ActiveForm : (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
                    // Installation is requested when the message is the install text; any other
                    // message means removal.
                    bool install = message == Strings.DVTInstallFDSAdapter; 
                    DialogResult dlgResult;
                    if (deviceDriver.InstallOrRemovePusherAdapter(activeForm, install, message, out dlgResult) == true)
                    {
                        this.mFDSAdapterHasBeenChanged = true;
                        return InternalTestResult.Success;
                    }
                    else if (dlgResult == DialogResult.Cancel)
                        return InternalTestResult.AbortedByUser;
                    else
                        return InternalTestResult.Error;
                }
                // --------------------------------------
                // NEW V2.3.008
                // --------------------------------------
                else
                {
                    stm = Instrument.LookupStateMachine(ModuleUnderTest, "ServiceMode");
                    if (stm == null) return InternalTestResult.Error;
                    // In service state 4357, 'CNON' is sent with a wait of up to 10000 ms for
                    // 4356, followed by a two-second pause.
                    if (4357 == stm.CodeNumber)
                    {
                        response = Instrument.SendAndWaitForEvent(ModuleUnderTest, "CNON", 10000, true, new string[] { "4356" });
                        if (response.IsAcceptedCommand == false)
                        {
                            return InternalTestResult.Error;
                        }
                        Thread.Sleep(2 * 1000);
                    }

                    response = mAfraco.Door.DoOpen();
                    if (response.IsAcceptedCommand == false)
                    {
                        // A refusal with code 3836 gets one retry after four seconds. Any other
                        // refusal, or a second refusal, ends the step with the device's
                        // description as the comment.
                        if (response.CodeNumber == 3836)
                        {
                            // give the door some time to open...
                            Thread.Sleep(4000);
                            response = mAfraco.Door.DoOpen();
                        }                          
                    }


                    if (response.IsAcceptedCommand == false)
                    {
                        TestResult.SET_COMMENT = response.CodeDescriptionLocalized; // @NOTE: Should not happen, providing appropriate error information in 'COMMENT' does support the user ...
                        return InternalTestResult.Error;
                    }

                    DialogResult retVal = DialogResult.None;

                    stm = Instrument.LookupStateMachine(ModuleUnderTest, "FrontDoor");
                    // While the front door reports 4350 (open), the message is shown again each
                    // time it is confirmed, checking the door after 500 ms, until the door closes
                    // or the user cancels.
                    while ((DialogResult.Cancel != retVal) && stm != null && 4350 == stm.CodeNumber) // equals 'IsOpen' 4350
                    {
                        retVal = ShowMessageBox(message, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);
                        System.Threading.Thread.Sleep(500);
                        stm = Instrument.LookupStateMachine(ModuleUnderTest, "FrontDoor");
                    }
                    if (DialogResult.Cancel == retVal)
                    {
                        return InternalTestResult.AbortedByUser;
                    }

                    mFDSAdapterHasBeenChanged = true; // NEW V2.1D.002 From now we have to restore the settings before stopping the test, as the user may run this module again and again, we just wanna restore the settings if we have applied any change only !!!
                    // Sends 'CNOF' and waits up to 10000 ms for 4357. A rejection is an Error, by
                    // which point the flag has already been set.
                    response = Instrument.SendAndWaitForEvent(ModuleUnderTest, "CNOF", 10000, true, new string[] { "4357" });
                    if (response.IsAcceptedCommand == false)
                    {
                        return InternalTestResult.Error;
                    }
                }  
            }
            return InternalTestResult.Success;
        }

        /// <summary>
        /// Sets the detector's method for the run. First-generation interface boards need nothing,
        /// and second-generation boards get configured setpoints or a default input range. Other
        /// detectors get the stop time plus configured setpoints, or built-in defaults for their
        /// class, inside method mode. The result depends on the last reply from the main command.
        /// </summary>
        private InternalTestResult SetInstrumentParamsDetector(LC1100Module detector)
        {
            InternalTestResult result;
            if (detector == null)
            {
                result = InternalTestResult.Error;
            }
            else if (IsDetectorUIB(detector)) // NEW V1.2A.001
            {
                result = InternalTestResult.Success; // UIB does need no setting at this point.
            }
            else if (IsDetectorUIB2(detector)) // NEW V1.2A.001
            {
                InstrumentSendCommand(detector, "PARA:MOD 1");

                // Each configured setpoint is sent on its own, and without any the input range
                // default is used; replies are not checked.
                Dictionary<string, string> setpoints = mSettings.GetMethodSetpointCommands(detector.ModuleType, "UIB2", String.Empty, GetMethodSetpointSpecifier());
                if (setpoints.Count > 0)
                {
                    foreach (string key in setpoints.Keys)
                    {
                        InstrumentSendCommand(detector, setpoints[key]);
                    }
                }
                else
                {
                    InstrumentSendCommand(detector, "AIN:RANG 0.0,1.0");
                }

                InstrumentSendCommand(detector, "PARA:MOD 0");
                result = InternalTestResult.Success;
            }
            else
            {
                using (new Status(mTestData, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.StatusInitializingDetector))
                {
                    string command;
                    LCReplyData commandReply;

                    // Enter method mode ...
                    command = "PARA:MOD 1";

                    commandReply = InstrumentSendCommand(detector, command);

                    // The main command always begins with the stop time, so it is sent even when
                    // no setpoint is added.
                    command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime);  // NEW V2.1A.001 Use the trigger signal of the pump (Stoptime will be enforced this way) 

                    bool needsVionOff = false;
                    bool needsSlitWidth0_5 = false;

                    if (commandReply.IsAcceptedCommand)
                    {
                        List<string> detectorMethodSettingsWhichShallNotBeModified = new List<string>();
                        // Each entry of the comma-separated keep list has the form 'prefix;query'.
                        // The prefix blocks setpoints here, and the query is used by
                        // PrepareDetectorMethodSettingsRestoreCommands.
                        detectorMethodSettingsWhichShallNotBeModified.AddRange(Convert.ToString(mSettings.GetSettingValue("Method.DetectorSettingsToKeep", string.Empty)).Split(','));

                        // Determine the detector class: the first supported class name of the module options ('DAD' to 'VWD' ...)
                        string detectorClass = detector.ModuleType.Contains("7121") ? "FLD" : detector.ModuleOptionsList.FirstOrDefault(x => Array.IndexOf(new string[]{ "DAD", "MWD", "VWD", "FLD", "RID" }, x) > -1);
                        
                        // use first item if it isn't in the intersection check
                        if (String.IsNullOrEmpty(detectorClass))
                        {
                            // If none of those options exists, the first option is used. Without
                            // configured setpoints such a class reaches the unsupported-detector
                            // error.
                            detectorClass = detector.ModuleOptionsList[0];
                        }

                        Dictionary<string, string> setpoints = mSettings.GetMethodSetpointCommands(detector.ModuleType, detectorClass, "Detector", GetMethodSetpointSpecifier());
                        if (setpoints.Count > 0)
                        {
                            bool applySetpoint = true;

                            // When the method is kept, a setpoint is skipped if its text contains
                            // the prefix of any keep entry: an entry 'XYZ;XYZ?' blocks every
                            // setpoint containing 'XYZ'.
                            foreach (string key in setpoints.Keys)
                            {
                                applySetpoint = true;
                                if (mKeepDetectorMethodAsIs)
                                {
                                    foreach (string setpointToKeep in detectorMethodSettingsWhichShallNotBeModified)
                                    {
                                        if (String.IsNullOrEmpty(setpointToKeep))
                                            continue;

                                        string[] tokens = setpointToKeep.Split(';');
                                        if ((tokens.Length > 0) && (setpoints[key].Contains(tokens[0])))
                                        {
                                            applySetpoint = false;
                                            break;
                                        }
                                    }
                                }

                                if (applySetpoint)
                                {
                                    command += setpoints[key];
                                    command += ";";
                                }
                            }
                        }
                        else
                        {
                            // Built-in defaults by detector class, used when no setpoints are
                            // configured. DAD and MWD also get the visible lamp off and the slit
                            // command afterwards.
                            switch (detectorClass)
                            {
                                case "DAD":
                                    // DAD defaults depend on the fraction collector version. The
                                    // Hathi, FractionBox and Cellarius versions use 632 nm; others
                                    // use 600 nm, with a peak width setting that differs for
                                    // preparative collectors.
                                    switch (mAfraco.Version)
                                    {
                                        case AfracoVersion.FractionBox:
                                        case AfracoVersion.Hathi:
                                        case AfracoVersion.CellariusPreparative:
                                        case AfracoVersion.CellariusAnalytical:
                                            {
                                                // ** NEW (!) Use 632 nm wavelength as signal wavelength for Cellarius Analytical of Hathi Systems ...
                                                command += "SIG1 632,4,0,0;PKWD -2;MEMO 0;UVON 1;";
                                                needsSlitWidth0_5 = true;

                                            }
                                            break;

                                        default:

                                            // ** NEW (!) SIG1 wavelength changed to 600 to assure optimal (well defined) signal is on 600 nm +-4nm provide a safe condition ...
                                            if (IsPreparativeFractionCollector())
                                            {
                                                command += "SIG1 600,4,0,0;PKWD 1;MEMO 0;UVON 1;";
                                            }
                                            else
                                            {
                                                command += "SIG1 600,4,0,0;PKWD 4;MEMO 0;UVON 1;";
                                            }
                                            needsSlitWidth0_5 = true;
                                            break;
                                    }
                                    needsVionOff = true;
                                    break;
                                case "MWD":
                                    // NEW V3.3.016
                                    if(IsPreparativeFractionCollector())
                                    {
                                        command += "SIG1 600,4,0,0;PKWD 1;MEMO 0;UVON 1;";
                                    }
                                    else
                                    {
                                        command += "SIG1 600,4,0,0;PKWD 4;MEMO 0;UVON 1;";
                                    }
                                    needsVionOff = true;
                                    needsSlitWidth0_5 = true;
                                    break;
                                case "VWD":
                                    command += "SIG1 600;UVON 1;"; 
                                    break;
                                case "FLD":
                                    command += "UVON 1;"; 
                                    break;
                                case "RID":
                                    command += "PKWD 4;";
                                    break;
                                default:
                                    // An unsupported class leaves method mode and ends with Error
                                    // before anything else is sent.
                                    command = "";
                                    InstrumentSendCommand(detector, "PARA:MOD 0");
                                    TestResult.SET_COMMENT = global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentDetectorIsNotSupported;
                                    return InternalTestResult.Error;
                            }
                        }

                        if (!String.IsNullOrEmpty(command))
                        {
                            // Waits up to 10000 ms for event code 217.
                            commandReply = Instrument.SendAndWaitForEvent(detector, command, 10 * 1000, true, new string[] { "217" });
                        }
                    }

                    // These commands follow whether or not the main command was accepted.
                    if (needsVionOff)
                    {
                        InstrumentSendCommand(detector, "VION 0");
                    }

                    if (needsSlitWidth0_5)
                    {
                        InstrumentSendCommand(detector, "SLIT 2");
                    }

                    // *DCEnableTwoWayControl 0; DMEnableTwoWayControl
                    InstrumentSendCommand(detector, "TCTL 0");

                    // Leave method mode ...
                    InstrumentSendCommand(detector, "PARA:MOD 0");

                    // commandReply holds the main command's reply, or the method mode reply when
                    // method mode was refused, so either refusal is reported with its description
                    // and code.
                    if (commandReply.IsAcceptedCommand == false)
                    {
                        TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentDetectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        result = InternalTestResult.Error;
                    }
                    else
                    {
                        result = InternalTestResult.Success;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the pump's run parameters in method mode: flow ramp, stroke, composition, deleted
        /// timetables, stop time and flow, then configured or default setpoints. Without a pump
        /// nothing is sent and the result is Success. Only the final setpoint reply decides the
        /// result.
        /// </summary>
        private InternalTestResult SetInstrumentParamsPump(LC1100Module pump)
        {
            using (new Status(mTestData, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.StatusInitializingPump))
            {
                if (pump == null)
                {
                    return InternalTestResult.Success;
                }
                else
                {
                    // Enter method mode ...
                    string command = "PARA:MOD 1";

                    LCReplyData commandReply = InstrumentSendCommand(pump, command);

                    // The ramp is formatted with two decimals in invariant culture, so 800 gives
                    // 'FRMP 800.00;'.
                    command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "FRMP {0:0.00};", mPumpMaxFlowRamp);
                    commandReply = InstrumentSendCommand(pump, command);

                    command = "STRK -1;";
                    commandReply = InstrumentSendCommand(pump, command);

                    if (!String.IsNullOrEmpty(mPumpClusterComposition))
                    {
                        if (pump.ModuleType.Contains("1361")) // NEW V2.1D.001
                        {
                            command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "CCMP {0}; CFLW {1:0.000};", mPumpClusterComposition, mPumpFlow);
                            commandReply = InstrumentSendCommand(pump, command);
                        }
                    }
                    else
                    {
                        // prepare to configure with valve switching commands included
                        switch (mPumpChannel)
                        {
                            case PumpChannel.A1:
                                command = "COMP 0.0,0.0,0.0;";
                                break;
                            case PumpChannel.A2:
                                command = "SSVA 0; COMP 0.0,0.0,0.0;";
                                break;
                            case PumpChannel.A3:
                                command = "SSVA 1; COMP 0.0,0.0,0.0;";
                                break;
                            case PumpChannel.B1:
                                command = "COMP 100.0,0.0,0.0;";
                                break;
                            case PumpChannel.B2:
                                command = "SSVB 0; COMP 100.0,0.0,0.0;";
                                break;
                            case PumpChannel.B3:
                                command = "SSVB 1; COMP 100.0,0.0,0.0;";
                                break;
                            case PumpChannel.C:
                                command = "COMP 0.0,100.0,0.0;";
                                break;
                            case PumpChannel.D:
                                command = "COMP 0.0,0.0,100.0;";
                                break;
                            default:
                                command = "COMP 0.0,0.0,100.0;";
                                break;
                        }
                        commandReply = InstrumentSendCommand(pump, command);
                    }

                    command = "AT:COMP:DEL;";
                    commandReply = InstrumentSendCommand(pump, command);

                    command = "AT:FLOW:DEL;AT:HIPR:DEL;";
                    commandReply = InstrumentSendCommand(pump, command);
                    
                    // With a stop time of 1 and a flow of 1 this sends 'STPT 1.00;FLOW 1.000;' and
                    // waits up to 10000 ms for 2100, 2110 or 2113.
                    command = String.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime) + String.Format(System.Globalization.CultureInfo.InvariantCulture, "FLOW {0:0.000};", mPumpFlow);  // NEW V2.1A.001 Misplaced statement - the command is executed here ... the above update does imply a refresh of method settings ...
                    // NOTE V2.1D.002 Flow must change only with (below commanded) event based feedback. In fact we need to wait at least until the mixer reached the mixermode!!! G1312AD00 last tested
                    commandReply = Instrument.SendAndWaitForEvent(pump, command, 10 * 1000, true, new string[] { "2100", "2110", "2113" }); 
                    
                    command = "CBLT 100";
                    commandReply = InstrumentSendCommand(pump, command);

                    // update with settings obtained from customer setpoints (SetpointsPumpXXX.xml), if any ...
                    string specificSetpointForModule = pump.ModuleOptionsList[0];
                    command = BuildCommandFromMethodSetpointSettings(pump.ModuleType, specificSetpointForModule, "Pump", GetMethodSetpointSpecifier());
                    if (!String.IsNullOrEmpty(command))
                    {
                        commandReply = Instrument.SendAndWaitForEvent(pump, command, 10 * 1000, true, new string[] { "2100", "2110", "2113" });
                    }
                    else
                    {
                        // Default fallback ...
                        command = "MAIN -2;POST 0.00;HIPR 400;LOPR 0;AT:FLOW:DEL;AT:HIPR:DEL;";
                        commandReply = Instrument.SendAndWaitForEvent(pump, command, 10 * 1000, true, new string[] { "2100", "2110", "2113" });
                    }

                    // Leave method mode ...
                    command = "PARA:MOD 0";
                    InstrumentSendCommand(pump, command);

                    if (commandReply.IsAcceptedCommand == false)
                    {
                        TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentPumpErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                        return InternalTestResult.Error;
                    }
                }
            }
            return InternalTestResult.Success;
        }

        /// <summary>
        /// Sets the fraction collector's method. Non-generic collectors get fixed parameter lines
        /// plus the stop time. Generic collectors get zeroed output and peak detector delays, a
        /// default collection setup, a start position and the stop time. Each path leaves method
        /// mode, turns the indoor light on, and reports Error only when its last waited command was
        /// refused.
        /// </summary>
        private InternalTestResult SetInstrumentParamsAfraco(LC1100Module afraco)
        {
            if (afraco == null)
            {
                return InternalTestResult.Error;
            }
            
            // mAfraco decides which command family is sent to the module passed in.
            if (mAfraco.IsGenericFractionCollector == false )
            {
            	// Enter method mode ...
                string command = "PARA:MOD 1";

                LCReplyData commandReply = InstrumentSendCommand(afraco, command);

                command = (string.Format(System.Globalization.CultureInfo.InvariantCulture, "DIBO -0.5;VOWP 0;STBY 1;RVOL 1;"));
                commandReply = InstrumentSendCommand(afraco, command);

                command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime) + // NEW V2.1A.001 Obsoletes an undefined end of data update strategy.
                    "REMC -1;TOUT 0.00;RAWS 24576;RAWF 0,20;LGHT 2;SCHE 3;ORDE 0;FPOS 3;FUNI 3;FARE 3;ALTP 0;ALTS 3,1,1,1;OVER 0;OPOS 0;OPOP 3;QUAD 0;OVRC 0;OPRC 0;PRPR -9;POPR -8;DRSF 0;VCAP 0;ABLO 3.5;PDEP 5.0;OTSU 0.0;";
                // Waits up to 10000 ms for 217; only this reply decides the result for non-generic
                // collectors.
                commandReply = Instrument.SendAndWaitForEvent(afraco, command, 10 * 1000, true, new string[] { "217" });

                // Leave method mode ...
                command = "PARA:MOD 0";
                InstrumentSendCommand(afraco, command);

                // The indoor light is switched on before the reply is judged, so it is on even
                // when the step fails.
                mAfraco.IndoorLight.TurnOn();
                if (commandReply.IsAcceptedCommand == false)
                {
                    TestResult.SET_COMMENT = string.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentFractionCollectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                    return InternalTestResult.Error;
                }
            }
            else
            {
            	// Enter method mode ...
                string command = "PARA:MOD 1";

                LCReplyData commandReply = InstrumentSendCommand(afraco, command);

                // reset all gpio delays
                command = ("FRACCOL:GPIO1:DELAY 0.000;" + 
                           "FRACCOL:GPIO2:DELAY 0.000;" +
                           "FRACCOL:GPIO3:DELAY 0.000;" +
                           "FRACCOL:GPIO4:DELAY 0.000;" +
                           "FRACCOL:PEAKDET1:DELAY 0.000;" +
                           "FRACCOL:PEAKDET2:DELAY 0.000;" +
                           "FRACCOL:PEAKDET3:DELAY 0.000;" +
                           "FRACCOL:PEAKDET4:DELAY 0.000;");
                commandReply = InstrumentSendCommand(afraco, command);

                //default collection mode & settings
                command = ("FRACCOL:COLLECTIONMODE 0;" + // time based collection ENUM {0:TimeBased; 1:SignalBased} - OPTIONAL
                           "FRACCOL:NEEDLEPOSITION 0;" + // off 
                           "FRACCOL:VOLUME:AUTORESET 1;" +
                           "FRACCOL:RECOVERY:MODE 0;" + // fill collection vials ENUM {0:Fill; 1:Flush} -OPTIONAL
                           "FRACCOL:RECOVERY:OVERFILL 0;" + // off
                           "FRACCOL:RECOVERY:OUTOFPOSITIONS 0;" + // off
                           "FRACCOL:CLUSTER:TOPOLOGY 1;" + // master/slave ENUM {0:Synchronous; 1:Master / Slave; 2:Dependent}
                           "FRACCOL:SCHEME 1;" + // standard ENUM {0:RACFile; 1:Standard}
                           "FRACCOL:OVERFILL 0;" + // off V3.3.020
                           "FRACCOL:OUTOFPOSITIONS:PREPARE 1;" + // prepare only, default
                           "FRACCOL:OUTOFPOSITIONS 0;");// duty cycle policy ENUM {0:Undefined; 1:UndefinedShort; 2:GotoWaste} -OPTIONAL
                commandReply = Instrument.SendAndWaitForEvent(afraco, command, 10 * 1000, true, new string[] { "217" });

                // default startup position but fraction path just needle down in first well, only for 'fill' (!), not 'flush' or named columns
                command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "POPR -9;");             
                commandReply = Instrument.SendAndWaitForEvent(afraco, command, 10 * 1000, true, new string[] { "217" });

                command = string.Format(System.Globalization.CultureInfo.InvariantCulture, "STPT {0:0.00};", mPumpStoptime) + // NEW V2.1A.001 Obsoletes an undefined end of data update strategy.
                    "REMC -1;TOUT 0.00;";
                // The generic path's result is taken from this last waited command.
                commandReply = Instrument.SendAndWaitForEvent(afraco, command, 10 * 1000, true, new string[] { "217" }); // NEW V3.3.023 - done here for a generic fraction collector before 'PREP'

                // Leave method mode ...
                command = "PARA:MOD 0";
                InstrumentSendCommand(afraco, command);

                mAfraco.IndoorLight.TurnOn();

                if (commandReply.IsAcceptedCommand == false)
                {
                    TestResult.SET_COMMENT = string.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentFractionCollectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                    return InternalTestResult.Error;
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Opens the MO channel and starts a monitor of the actual delay sensor value. The monitor
        /// flag takes the outcome of the start command, and it is the same flag the RD channel path
        /// uses.
        /// </summary>
        public void AfracoStartMonitorDelaySensorActual() // NEW V2.0B.001
        {
            EPTrace.Method();
            Instrument.OpenChannel(ModuleUnderTest, "MO"); //Compatibility changes Task 2: Opening DelaySensorsignal monitor CU (ID 102)

            mIsAfracoRDSigMonCUOpened = RunInstrumentCommand(ModuleUnderTest, "MONI:STRT 1,\"ACT:FDS?\"");
        }

        /// <summary>
        /// Closes the MO channel only when the monitor was started, and clears the flag.
        /// </summary>
        public void AfracoStopMonitorDelaySensorActual()  // NEW V2.0B.001
        {
            if (mIsAfracoRDSigMonCUOpened == true)
            {
                Instrument.CloseChannel(ModuleUnderTest, "MO"); // Compatibility changes Task 11: Close Delay sensor signal monitor CU

                mIsAfracoRDSigMonCUOpened = false;
            }
        }

        /// <summary>
        /// First-generation interface boards are recognised by module types containing G1390A or
        /// K1390A; the second generation by G1390B or K1390B.
        /// </summary>
        private bool IsDetectorUIB(LC1100Module detector)
        {
            if (detector != null && (detector.ModuleType.Contains("G1390A") || detector.ModuleType.Contains("K1390A")))
            {
                return true;
            }
            return false;
        }

        private bool IsDetectorUIB2(LC1100Module detector)
        {
            if (detector != null && (detector.ModuleType.Contains("G1390B") || detector.ModuleType.Contains("K1390B")))
            {
                return true;
            }
            return false;
        }

        // NEW V2.1A.001 FLD 2 support
        private bool IsDetectorFLD2(LC1100Module detector) => 
            detector != null && detector.ModuleType.Contains("G7123");

        /// <summary>
        /// Prepares delay sensor recording on the module under test. The RD channel is tried first,
        /// with the graph spanning 0 to 60 times the stop time (0 to 30 s for 0.5 min) and a raw
        /// data reset and setup. Failing that, the RAWD channel is used with the delay sensor id
        /// registered. Failing both, the step is an Error.
        /// </summary>
        public void DoAfracoSetupMonitorDelaySensorSignal() // NEW V1.2A.001 // NEW V2.0B.001
        {
            EPTrace.Method();
            if (Instrument.OpenChannel(ModuleUnderTest, "RD"))
            {
                mIsAfracoRDSigMonCUOpened = true;

                // With a first-generation interface board detector, the larger raw data size is
                // used and the interface board signal gets the same graph range. Its data arrives
                // from the module under test with signal id 14.
                if (IsDetectorUIB(this.mDetector) == false)
                {
                    mTestData.Signals.DelaySensor.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime); // NEW V2.1D.001                
                   
                    RunInstrumentCommand(ModuleUnderTest, "RAWD:RSET; RAWS 8192; RAWF 0,2;", 5000, false, new string[] { "217" });
                }
                else
                {
                    mTestData.Signals.DelaySensor.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime); // NEW V2.1D.001
                    mTestData.Signals.Detector_UIB_Signal.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime); // NEW V2.1D.001
                    

                    RunInstrumentCommand(ModuleUnderTest, "RAWD:RSET; RAWS 24576; RAWF 0,2;", 5000, false, new string[] { "217" });
                }

            }
            else
            {                               
                if (Instrument.OpenChannel(ModuleUnderTest, "RAWD")) //compatibility changes Task 5: To be checked
                {
                    mIsAfracoRAWDCUOpened = true;

                    mTestData.Signals.DelaySensor.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime); // NEW V2.1D.001

                    // Registers the signal id for storage and results, for example
                    // 'RAWD:SIGSTOR:ADD 4017; RESULT:SIG:SET 4017' for the Hathi version.
                    RunInstrumentCommand(ModuleUnderTest,  String.Format(System.Globalization.CultureInfo.InvariantCulture, "RAWD:SIGSTOR:ADD {0}; RESULT:SIG:SET {0}", mDelaySensorSignalId));
                }
                else
                {
                    TestResult.SET_COMMENT = Strings.TestCommentFailedOpenSignalFractionCollector;
                    EPTrace.TraceLine("ERROR: Could not open RD CU!!!", EPTraceLevels.Info);
                    SetTestResult(InternalTestResult.Error);
                }
            }
        }

        /// <summary>
        /// Stops and closes whichever delay sensor channel is open and clears its flag, so a
        /// repeated call does nothing.
        /// </summary>
        public void DoAfracoStopMonitorDelaySensorSignal()
        {
            if (mIsAfracoRDSigMonCUOpened == true)
            {
                RunInstrumentCommand(ModuleUnderTest, "RAWD:STOP;");
                mIsAfracoRDSigMonCUOpened = false;

                Instrument.CloseChannel(ModuleUnderTest, "RD");
            }

            if (mIsAfracoRAWDCUOpened == true)
            {
                mIsAfracoRAWDCUOpened = false;

                Instrument.CloseChannel(ModuleUnderTest, "RAWD");
            }
        }

        /// <summary>
        /// Prepares detector recording. First-generation interface boards return at once, because
        /// their data comes from the module under test. The RAWD channel is preferred, registering
        /// id 1 for '7121' types, 21 for '7123' types and 0 otherwise, matching the ids accepted in
        /// Instrument_OnSignalData. The RD channel is the fallback, and afterwards the graph range
        /// is set on the signal for the detector type.
        /// </summary>
        public void DoDetectorSetupMonitorUVSignal()
        {
            EPTrace.Method();

            if (IsDetectorUIB(mDetector))
            {
                return;
            }

            if (Instrument.OpenChannel(mDetector, "RAWD")) // Do not perform Commands at the same channel on FDS / RawDataCU (proven blocking!) >->
            {
                mIsDetectorRAWDCUOpened = true;

                if (new Regex(@"7121").IsMatch(mDetector.ModuleType))
                {
                    if (RunInstrumentCommand(mDetector, "RAWD:SIGSTOR:ADD 1; RESULT:SIG:SET 1"))
                    {
                        // A successful registration opens the detector gate at once. On the RD
                        // channel the gate stays as it is until a subtract-signal record arrives.
                        mIgnoreDetectorSignals = false;
                    }
                }
                else if (new Regex(@"7123").IsMatch(mDetector.ModuleType))
                {
                    // NEW V2.1A.001 FLD 2 support
                    if (RunInstrumentCommand(mDetector, "RAWD:SIGSTOR:ADD 21; RESULT:SIG:SET 21")) // for FLD2 we do also use signalId=21 for 'Available'
                    {
                        mIgnoreDetectorSignals = false;
                    }
                }
                else
                {
                    if (RunInstrumentCommand(mDetector, "RAWD:SIGSTOR:ADD 0; RESULT:SIG:SET 0"))
                    {
                        mIgnoreDetectorSignals = false;
                    }
                }
            }
            else if (Instrument.OpenChannel(mDetector, "RD")) // Compatibility changes Task 6: To be checked
            {
                mIsDetectorRDSCUOpened = true;
                // On the RD channel the raw data stream is reset and configured; recording starts
                // later in DoStartSignals.
                RunInstrumentCommand(mDetector, "RAWD:RSET; RAWS 1; RAWF 0,2;", 5000, false, new string[] { "217" });
            }

            // When neither channel opened, the step fails with a comment.
            if (mIsDetectorRDSCUOpened == false && mIsDetectorRAWDCUOpened == false)
            {
                TestResult.SET_COMMENT = Strings.TestCommentFailedOpenSignalDetector;
                EPTrace.TraceLine("ERROR: Could not open RD/RDSigMon CU!!!", EPTraceLevels.Info);
                SetTestResult(InternalTestResult.Error);
            }
            else
            {
                // NEW V2.1A.001 Changed description if detector should not be compliant to test release 1.10A.001
                if (mDetectorType == DetectorType.DAD_MWD_VWD)
                {
                    // The graph range is 0 to 60 times the stop time in seconds, set on the signal
                    // that matches the detector type.
                    mTestData.Signals.Detector_UV_Signal.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime); // NEW V2.1D.001                
                }
                else if (mDetectorType == DetectorType.FLD)
                {
                    if (IsDetectorFLD2(this.mDetector))
                    {
                        mTestData.Signals.Detector_Count_Signal.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime);
                    }
                    else
                    {
                        mTestData.Signals.Detector_EM_Signal.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime); // NEW V2.1D.001                
                    }
                }
                else if (mDetectorType == DetectorType.RID)
                {
                    mTestData.Signals.Detector_RI_Signal.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime); // NEW V2.1D.001                
                }

                else if (IsDetectorUIB(mDetector) || IsDetectorUIB2(mDetector)) // NEW V2.1A.001
                {
                    mTestData.Signals.Detector_UIB_Signal.TestXmlItem.SET_GRAPH_XAXIS_SCALE(0.0, 60 * mPumpStoptime); // NEW V2.1D.001                
                }
            }
        }

        /// <summary>
        /// Stops and closes whichever detector channel is open, and clears its flag.
        /// </summary>
        public void DoDetectorStopMonitorUVSignal()
        {
            if (mIsDetectorRDSCUOpened == true)
            {
                RunInstrumentCommand(mDetector, "RAWD:STOP;");
                mIsDetectorRDSCUOpened = false;

                Instrument.CloseChannel(mDetector, "RD");
            }

            if (mIsDetectorRAWDCUOpened == true)
            {
                mIsDetectorRAWDCUOpened = false;

                Instrument.CloseChannel(mDetector, "RAWD");
            }
        }

        /// <summary>
        /// Measures the delay sensor baseline and starts the RD channels. Twenty-five readings
        /// taken about 100 ms apart are summed and divided by -25, so readings summing to 30000
        /// give an offset of -1200.
        /// </summary>
        public void DoStartSignals()
        {
            for (int i = 0; i < 25; ++i)
            {
                mAfracoDelaySensorBaseLine += mAfraco.DelaySensorCounts;

                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }

            mAfracoDelaySensorBaseLine = mAfracoDelaySensorBaseLine / -25.0f;

            // On RD channels the gate is closed before starting, so only data after the next
            // subtract-signal record is recorded; RAWD channels are already running.
            if (mIsDetectorRDSCUOpened == true)//  Compatibility changes Task 9 : Where needed enable detector onboard monitoring
            {
                mIgnoreDetectorSignals = true; //Compatibility changes Task 3 : Re-initialize data resetting flag for of scans from detector
                RunInstrumentCommand(mDetector, "RAWD:STRT;");
            }
            else if (mIsDetectorRAWDCUOpened == true)
            {
                // Do nothing - DetectorCU is already running ...
            }

            if (mIsAfracoRDSigMonCUOpened == true)
            {
                mIgnoreAfracoSignals = true; // Compatibility changes Task 4:     If needed enable Delaysensor onboard monitoring CU and Re-initialize data resetting flag for scans from onboard monitoring CU 
                RunInstrumentCommand(ModuleUnderTest, "RAWD:STRT;");
            }
        }

        private bool IsModuleReady(LC1100Module module)
        {
            return IsModuleReady(module, 10000);
        }

        /// <summary>
        /// Returns true when the 'Ready' state machine shows 109 or reaches it within timeoutMS. A
        /// missing state machine or a timeout gives false.
        /// </summary>
        private bool IsModuleReady(LC1100Module module, int timeoutMS)
        {
            LCEventData stmReady = Instrument.LookupStateMachine(module, "Ready");
            if (stmReady == null)
            {
                return false;
            }

            if (109 != stmReady.CodeNumber)
            {
                stmReady = Instrument.WaitForEvent(module, timeoutMS, true, new string[] { "109" });
                if (stmReady == null || 109 != stmReady.CodeNumber) //109 == IsReady
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Chooses the setpoint specifier for the settings lookup. Classical collectors with ', PS'
        /// in their options get 'AFCPS'. Module types containing '7159' and Cellarius types get
        /// 'HathiFracCol', and '7166' types get 'FractionBox'. Otherwise the first option is used;
        /// without a module or options the result is empty.
        /// </summary>
        private string GetMethodSetpointSpecifier()
        {
            if (ModuleUnderTest != null && ModuleUnderTest.ModuleOptionsList.Length > 0)
            {
                if (IsClassicalAfraco() && ModuleUnderTest.ModuleOptions.Contains(", PS"))
                {
                    return "AFCPS";
                }
                else if (ModuleUnderTest.ModuleType.Contains("7159") || IsCellarius())
                {
                    return "HathiFracCol";
                }
                else if (ModuleUnderTest.ModuleType.Contains("7166"))
                {
                    return "FractionBox";
                }
                return ModuleUnderTest.ModuleOptionsList[0];
            }

            return String.Empty;
        }

        /// <summary>
        /// Preparative when the options contain 'PS' or 'HathiFracCol', or when the version is
        /// Hathi or CellariusPreparative.
        /// </summary>
        private bool IsPreparativeFractionCollector()
        {
            if (ModuleUnderTest != null)
            {
                string options = ModuleUnderTest.ModuleOptions;
                if (options.Contains("PS"))
                {
                    return true;
                }
                else if (options.Contains("HathiFracCol") || ((mAfraco != null) && (mAfraco.Version == AfracoVersion.Hathi || mAfraco.Version == AfracoVersion.CellariusPreparative)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Lists every module with non-empty not-ready text as a blank line, its identifier and a
        /// colon, a newline, and the quoted text. Leading newline characters are trimmed, so a
        /// single module gives 'ID:', newline, '"text"'.
        /// </summary>
        private string GetNotReadyDevices()
        {
            string notReadyDevices = String.Empty;
            foreach (LC1100Module module in Instrument.Modules.ToArray())
            {
                string text = Instrument.DeviceDriver.GetModuleNotReadyData(module, System.Globalization.CultureInfo.CurrentUICulture);
                if (!String.IsNullOrEmpty(text)) // Not ready, as long as the ready field is not empty!
                {
                    notReadyDevices += String.Format("{0}{0}{1}:{0}\"{2}\"", Environment.NewLine, module.ModuleUniqueIdentifier, text); // add a newline and record the device + state in the list of not ready devices ...
                }
            }

            return notReadyDevices.TrimStart(System.Environment.NewLine.ToCharArray());
        }

        /// <summary>
        /// Checks the modules of this run with a 100 ms wait each, in pump, detector, injector,
        /// fraction collector order, and reports the first one that is not ready. Interface board
        /// detectors, manual injectors and preparative collectors are not waited for. A missing
        /// injector or collector also counts as not ready.
        /// </summary>
        private bool AreAllRequiredModulesReady(out string notReadyDevice)
        {
            notReadyDevice = String.Empty;

            if (mPump != null && IsModuleReady(mPump, 100) == false)
            {
                notReadyDevice = mPump.ModuleUniqueIdentifier;
                return false;
            }

            if ((IsDetectorUIB(mDetector) || IsDetectorUIB2(mDetector)) == false) // NEW V1.2A.001
            {
                if (IsModuleReady(mDetector, 100) == false)
                {
                    if (mDetector != null)
                    {
                        notReadyDevice = mDetector.ModuleUniqueIdentifier;
                    }
                    return false;
                }
            }

            // && binds tighter than ||, so this reads: no injector, or an automatic injector that
            // is not ready.
            if (mInjector == null || mInjector.IsManualInjector == false && IsModuleReady(mInjector.Module, 100) == false)
            {
                if (mInjector != null && mInjector.Module != null)
                {
                    notReadyDevice = mInjector.Module.ModuleUniqueIdentifier;
                }
                return false;
            }

            if (mAfraco == null || IsPreparativeFractionCollector() == false && IsModuleReady(mAfraco.Module, 100) == false)
            {
                if (mAfraco != null && mAfraco.Module != null)
                {
                    notReadyDevice = mAfraco.Module.ModuleUniqueIdentifier; 
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the shared wait box modally on the thread of the first open form and blocks until
        /// it closes, returning its result. At least one form must be open.
        /// </summary>
        private DialogResult ShowWaitBoxUntilEventOccurs(string text, LC1100Module module, int timeOutMS, int eventCode)
        {
            mWaitBox.Text = text;
            mWaitBox.Instrument = base.Instrument;
            mWaitBox.Module = module;
            mWaitBox.TimeOutMS = timeOutMS;
            mWaitBox.EventCode = eventCode;
            if (mWaitBox.IsHandleCreated == false)
            {
                mWaitBox.CreateControl();
            }

            DialogResult result = DialogResult.None;

            // BeginInvoke queues the dialog on the form's thread and EndInvoke blocks until it has
            // returned, so result is set before it is read.
            var waitBoxDlgResult = (Application.OpenForms[0]).BeginInvoke(new MethodInvoker(() =>
            {
                result = mWaitBox.ShowDialog(Application.OpenForms[0]);
            }));

            Application.OpenForms[0].EndInvoke(waitBoxDlgResult);

            return result;
        }

        /// <summary>
        /// Starts the measured run. It waits for missing cluster partners, lets the user retry
        /// while modules report not ready, and checks the run's own modules. It asks for a manual
        /// pump start when there is no controlled pump. It then starts the run and waits for event
        /// 111 with the maximum int timeout, either after a manual injection or after a start
        /// command.
        /// </summary>
        public void DoStartAnalysis()
        {
            if (mAfraco == null || (IsModuleReady(mAfraco.Module, 10000) == false && mAfraco.MissingCANPartners.Count > 0))
            {
                if (DialogResult.Cancel == ShowWaitBoxUntilEventOccurs(String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.WaitingForMissingClusteredDevices, Environment.NewLine + GetFormattedText(mAfraco.MissingCANPartners.ToArray())), ModuleUnderTest, 600000, 109))
                {
                    SetTestResult(InternalTestResult.AbortedByUser);
                    return;
                }
                Application.DoEvents();
            }

            // NEW V2.1A.001 Allow closed loop run state changes ...
            string notReadyDevices;
            notReadyDevices = GetNotReadyDevices();
            
            // Any module reporting not ready is recorded in the results, and the user may retry
            // until the list is empty or cancel.
            if (!String.IsNullOrEmpty(notReadyDevices))
            {
                // NEW V2.3.007: Update result with 'ModulesInNotReadyState'
                mTestData.ResultValues.ModulesInNotReadyState.ValueStr = notReadyDevices;

                DialogResult result = DialogResult.Retry;

                while (DialogResult.Retry == result && !String.IsNullOrEmpty(notReadyDevices))
                {
                    var frms = Application.OpenForms;
                    var mainForm = frms.Count > 0 ? frms[0] : null;
                    string text = string.Format(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCWarningNotReadyDevicesRetryCancel, notReadyDevices);

                    // Ensure right UI thread context
                    if (mainForm != null)
                    {
                        // The message box is shown through the main form's thread, and EndInvoke
                        // waits for it.
                        var res = mainForm.BeginInvoke(new MethodInvoker(() => { result = MessageBox.Show(mainForm, text, Application.ProductName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2); }));
                        Application.OpenForms[0].EndInvoke(res);
                    }
                    else
                    {
                        // in unattended mode the application has no gui
                        result = MessageBox.Show(text, Application.ProductName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                    }


                    if (DialogResult.Retry == result)
                    {
                        notReadyDevices = GetNotReadyDevices();
                    }
                    // NEW V2.3.007: Update result with 'ModulesInNotReadyState'
                    mTestData.ResultValues.ModulesInNotReadyState.ValueStr = notReadyDevices;

                    // Once all modules are ready, the field is hidden from the user.
                    if (string.IsNullOrEmpty(notReadyDevices)) mTestData.ResultValues.ModulesInNotReadyState.TestXmlItem.SHOWTOUSER = false;
                }
            }
            

            // A module of this run that is not ready is an Error naming it. Any other module still
            // not ready after the retries is also an Error.
            if (AreAllRequiredModulesReady(out string notReadyDevice) == false)
            {
                if (string.IsNullOrEmpty(notReadyDevice))
                {
                    TestResult.SET_COMMENT = Strings.TestCommentNotAllRequiredModulesAreReadyForStart;
                }
                else
                {
                    TestResult.SET_COMMENT = Strings.TestCommentNotAllRequiredModulesAreReadyForStart + Environment.NewLine + notReadyDevice;
                }
                SetTestResult(InternalTestResult.Error);
                return;
            }
            else if (!String.IsNullOrEmpty(notReadyDevices))
            {
                TestResult.SET_COMMENT = Strings.TestCommentNotAllModulesAreReadyForStart;
                SetTestResult(InternalTestResult.Error);
                return;
            }

            // Without a controlled pump, the user is asked to start it at the flow shown in the
            // results.
            if (mPump == null)
            {
                if (DialogResult.Cancel == ShowMessageBox(String.Format(System.Globalization.CultureInfo.CurrentCulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCStartExternalPumpNow, mTestData.ResultValues.PumpFlowRate.ValueStr, Environment.NewLine), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel))
                {
                    SetTestResult(InternalTestResult.AbortedByUser);
                    return;
                }
            }

            if (mInjector.IsManualInjector)
            {
                // Waits in the wait box for event 104 with the maximum int timeout, then for event
                // 111; cancelling the box aborts.
                if (DialogResult.Cancel == ShowWaitBoxUntilEventOccurs(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.DVCWaitingForManualInjection, ModuleUnderTest, int.MaxValue, 104))
                {
                    SetTestResult(InternalTestResult.AbortedByUser);
                    return;
                }

                Application.DoEvents(); 
                Instrument.WaitForEvent(ModuleUnderTest, int.MaxValue, false, new string[] { "111" });
            }
            else
            {
                // Device errors during the start are turned into an abort by Instrument_OnEvent
                // only while this subscription lasts.
                Instrument.OnEvent += Instrument_OnEvent;

                // Generic collectors with a detector other than a first-generation interface board
                // are started through the detector; all other setups through the module under
                // test.
                if (mAfraco.IsGenericFractionCollector && (mDetector != null) && ((IsDetectorUIB(mDetector)) == false)) // NEW V2.1A.001. Send a dummy command to the detector (0 steps) to support the 'handshake' mode between detector and fraction collector OR send the trigger to the fraction collector if UIB is not inserted ...
                {
                    RunInstrumentCommand(mDetector, "STRT", int.MaxValue, false, new string[] { "111" });
                }
                else
                {
                    RunInstrumentCommand(ModuleUnderTest, "STRT", int.MaxValue, false, new string[] { "111" });  // NEW V2.1A.001 Always start with determine final start time of the nominal 8s initial waiting time
                }
                
                Instrument.OnEvent -= Instrument_OnEvent;
            }
        }

        /// <summary>
        /// Aborts the test on any 'EE' event, or 'EV' event with code 38000, whose code is
        /// positive. The message names the module, the localized description and the code.
        /// </summary>
        void Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = e.Data as LCEventData;

            if (eventData == null) return;

            if (("EE" == eventData.EventType) || (("EV" == eventData.EventType) && (38000 == eventData.CodeNumber)))
            {
                if (eventData.CodeNumber > 0) // Error exceptions always have the response code > 0 - so cancel specific sequence ASAP after something went wrong with _any_ device ...
                {
                    ErrorAction(this, TESTSTATUS.AbortedbyUser, String.Format(global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestAbortAfterDeviceError, new object[] { eventData.ModuleUniqueIdentifier, Environment.NewLine, eventData.CodeDescriptionLocalized, eventData.CodeNumber }));
                }
            }
        }

        /// <summary>
        /// For each keep list entry with a query part, sends the query to the detector and stores
        /// the reply from its third space-separated word onward as a command to send later; an
        /// unparsed reply 'w1 w2 X 5' gives 'X 5'. The stored commands for mDetector are also
        /// written into the results, joined with ';'.
        /// </summary>
        private void PrepareDetectorMethodSettingsRestoreCommands(LC1100Module detector)
        {
             List<string> detectorMethodSettingsWhichShallNotBeModified = new List<string>();
             detectorMethodSettingsWhichShallNotBeModified.AddRange(Convert.ToString(mSettings.GetSettingValue("Method.DetectorSettingsToKeep", string.Empty)).Split(','));

             foreach (string setpointToKeep in detectorMethodSettingsWhichShallNotBeModified)
             {
                 string[] tokens = setpointToKeep.Split(';');
                 if ((tokens.Length > 1) && (!String.IsNullOrEmpty(tokens[1])))
                 {
                     LCReplyData commandReply = InstrumentSendCommand(detector, tokens[1]);

                     if (commandReply.IsAcceptedCommand)
                     {
                         string value = String.Empty;
                         string[] tokensReply = commandReply.UnParsed.Split(' ');
                         for (int i = 2; i < tokensReply.Length; ++i)
                         {
                             value += tokensReply[i];
                             value += " ";
                         }
                         value = value.TrimEnd(' ');
                         if (!String.IsNullOrEmpty(value))
                         {
                             if (!mMethodRestoreCommands.ContainsKey(detector.ModuleUniqueIdentifier))
                             {
                                 mMethodRestoreCommands.Add(detector.ModuleUniqueIdentifier, new List<string>());
                             }
                             mMethodRestoreCommands[detector.ModuleUniqueIdentifier].Add(value);
                         }
                     }
                 }
             }

             if ((mDetector != null) && (mMethodRestoreCommands.ContainsKey(mDetector.ModuleUniqueIdentifier)))
             {
                 mTestData.ResultValues.DetectorMethodRestoreCommands.ValueStr = String.Join(";", mMethodRestoreCommands[mDetector.ModuleUniqueIdentifier].ToArray());
             }
        }

        /// <summary>
        /// Registers every module not in the ignore list for restoration, then sends it the default
        /// method; replies are not checked.
        /// </summary>
        private InternalTestResult SetDefaultMethodOnAllModules(List<string> modulesToBeIgnored)
        {
            foreach (LC1100Module module in Instrument.Modules)
            {
                if (false == modulesToBeIgnored.Contains(module.ModuleUniqueIdentifier))
                {
                    mRestoreModules.Add(new RestoreModule(this, module));
                    InstrumentSendCommand(module, "PARA:DFLT");
                }
            }

            return InternalTestResult.Success;
        }

        /// <summary>
        /// Classical collectors get no command and an empty reply; others get method enable 1 or 0.
        /// </summary>
        private LCReplyData SetFractionCollectorMethodEnabledFlag(LC1100Module module, bool enabled)
        {
            if (IsClassicalAfraco(module.ModuleType))
            {
                return new LCReplyData();
            }
            else
            {
                LCReplyData commandResult = InstrumentSendCommand(module, String.Format("FRACCOL:ENABLE:METHOD {0}", enabled ? "1" : "0"));

                return commandResult;
            }
        }

        /// <summary>
        /// Brings the instrument to a known state before the run. A first pass decides which
        /// modules keep their methods: other ready pumps and detectors, other samplers and local
        /// user interfaces, while fraction collectors have their method disabled. All remaining
        /// modules get default methods, after which kept detector settings and the sampler mode are
        /// applied again. A second pass resets other samplers, thermostats, detectors and valves,
        /// and other pumps are made ready in parallel threads with an 80 s limit.
        /// </summary>
        private InternalTestResult MakeSystemReady()
        {
            // Determine method type to restore and the list of modules to be ignored ...
            List<string> modulesToBeIgnored = new List<string>();
            foreach (LC1100Module module in Instrument.Modules)
            {
                // Kept settings are read from the detector before the default method overwrites
                // them.
                if (mKeepDetectorMethodAsIs && module == mDetector)
                {
                    PrepareDetectorMethodSettingsRestoreCommands(module);
                }

                switch(module.ModuleClassName)
                {
                    case "Pump":
                        {
                        	if(!(module.Equals(mPump)))
                        	{
                        		if(IsPumpReady(module) == InternalTestResult.Success)
                                    modulesToBeIgnored.Add(module.ModuleUniqueIdentifier);
                        	}
                        }
                        break;
                    case "Sampler":
                        {
                        	if(!(module.Equals(mInjector.Module)))
                        	{
                        		modulesToBeIgnored.Add(module.ModuleUniqueIdentifier);
                        	}
                        }
                        break;
                    case "Detector":
                        {
                        	if(!(module.Equals(mDetector)))
                        	{
                        		// NEW V1.2D.015 Removed restriction to 'VWD', 'MWD' and 'DAD' controlled closed loop lamp and heater settings ...
                                if (IsModuleReady(module, 100))
                                {
                                    modulesToBeIgnored.Add(module.ModuleUniqueIdentifier);
                                }
                        	}
                        }
                        break;
                    case "FractionCollector":
                        {
                            // NEW V1.2E.002 Do not restrict any fraction collector systems ...
                            SetFractionCollectorMethodEnabledFlag(module, false);                       
                        }
                        break;
                    case "LocalUI": {
                            modulesToBeIgnored.Add(module.ModuleUniqueIdentifier);
                        }
                        break;
                }
            }

            HathiDevice.SamplerMode samplerMode = HathiDevice.SamplerMode.Undefined; 
            if(this.mHathiSamplerDevice != null)
            {
                // The pump's sampler mode is used, falling back to the sampler's own mode when it
                // is undefined or both; after the default methods it is written back.
                samplerMode = this.mHathiSamplerDevice.GetPumpSamplerMode(this.mPump);
                if(samplerMode == HathiDevice.SamplerMode.Undefined || samplerMode == HathiDevice.SamplerMode.Both)
                    samplerMode = this.mHathiSamplerDevice.GetSamplerMode();

                // Any mode other than Analytical is reported as preparative.
                mTestData.ResultValues.InjectorOperationMode.ValueStr = (samplerMode == HathiDevice.SamplerMode.Analytical) ? Strings.SamplerOperationModeAnalytical : Strings.SamplerOperationModePreparative;
            }

            SetDefaultMethodOnAllModules(modulesToBeIgnored);
            
            // NOTE The sampler mode is changed when changing the method and has to be restored 
            if(this.mHathiSamplerDevice != null)
                this.mHathiSamplerDevice.SetSamplerMode(samplerMode);
            
            // Kept detector settings are sent again to each module that got the default method and
            // has stored commands.
            if (mKeepDetectorMethodAsIs)
            {
                foreach (LC1100Module module in Instrument.Modules)
                {
                    if ((modulesToBeIgnored.Contains(module.ModuleUniqueIdentifier) == true) || (!mMethodRestoreCommands.ContainsKey(module.ModuleUniqueIdentifier)))
                    {
                        continue;
                    }

                    foreach (string command in mMethodRestoreCommands[module.ModuleUniqueIdentifier])
                    {
                        InstrumentSendCommand(module, command);
                    }
                }
            }


            // Some modules need to be prepared manually, as the non-ready-state might be indefinitively ...
            List<LC1100Module> needsManualPreparation = new List<LC1100Module>();
            foreach (LC1100Module module in Instrument.Modules)
            {
                switch (module.ModuleClassName)
                {
                    case "Degasser": 
                        {
                            // The degasser will do it's preparation without manually set timeouts ...
                        }
                        break;
                    case "Pump":
                        {
                        	// Other pumps are made ready even if they kept their method in the
                        	// first pass.
                        	if(!(module.Equals(mPump)))
                        	{
                        		// NEW V1.2C.002 Restricts to only one binary or quaternary pump ...
                                needsManualPreparation.Add(module);
                        	}
                        }
                        break;
                    case "Sampler":
                        {
                            // NEW V1.2C.002 Restricts preparation to injector under test or wellplate injector ...
                            // NEW V1.2D.001 Supports ALS MS!
                            // NEW V1.2D.015 (!!!) Support systems with two syringes - ODL 1193007 - activate this command!
                            if(!(module.Equals(mInjector.Module)))
                        	{
                                InstrumentSendCommand(module, "COSY:NEW 1; COSY:SYNP 1; MAIN 1"); // removes last class 2 cycle synchronization event, and restores main valve to 'wash' position ...
                            }
                        }
                        break;
                    case "Compartment": // thermostat
                        {
                            // First set temperature to to the lowest possible value to accelarate preparation between runs on the same run conditions ...
                            InstrumentSendCommand(module, "TEMP -274");
                            InstrumentSendCommand(module, "THRM 1");
                        }
                        break;
                    case "Detector":
                        {
                        	if(!(module.Equals(mDetector)))
                        	{
                                // Other detectors have both lamps switched off.
                                InstrumentSendCommand(module, "UVON 0");
                                InstrumentSendCommand(module, "VION 0");
                        	}
                        }
                        break;
                    case "FractionCollector":
                        break;
                    case "Valve":
                        {
                            // NEW V1.2C.002 Restricts to all installed valves ...
                            // NEW V1.2D.016 Re-initialize valve!
                            InstrumentSendCommand(module, "RPOS -1");
                            // Valves get all four position settings reset to -1.
                            InstrumentSendCommand(module, "APOS -1");
                            InstrumentSendCommand(module, "HPOS -1");
                            InstrumentSendCommand(module, "RHPO -1");
                        }
                        break;
                    case "LocalUI": // There is no special preparation required.
                        break;
                }

            }

            int waitCount = needsManualPreparation.Count;
            if (waitCount > 0)
            {
                // Each pump gets its own thread: ICL pumps run DoMakeReady, and others get 'PUMP
                // 1' followed by a 10 s pause. An exception in any thread marks the preparation as
                // failed.
                AutoResetEvent waitOne = new AutoResetEvent(false);
                bool succeeded = true;
                waitOne.Reset();
                foreach (LC1100Module lcModule in needsManualPreparation)
                {
                    Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ICL_Pump pump = this.mICLInstrument.GetModule<ICL_Pump>(lcModule.ModuleUniqueIdentifier);
                    Thread thread = new Thread(() =>
                     {
                         try 
                         {
                            // NEW V2.1A.001 no reason here to use PREP
                            if (pump != null)
                            {
                               pump.DoMakeReady();
                            }
                            else
                            {
                               InstrumentSendCommand(lcModule, "PUMP 1");
                               Thread.Sleep(10000);
                            }
                         }
                         catch { succeeded = false; }
                         // succeeded is shared by the threads without locking; waitCount is
                         // decremented atomically.
                         if (Interlocked.Decrement(ref waitCount) < 1) { waitOne.Set(); }
                     });
                    thread.Start();
                }
                // Returns Error when not all threads finished within 80000 ms or any of them
                // failed.
                if (!waitOne.WaitOne(80 * 1000) || !succeeded) // NEW V2.3.002 
                {
                    return InternalTestResult.Error;
                }
            }

            return InternalTestResult.Success;
        }
       
        /// <summary>
        /// Sends a command and never throws. An exception becomes a test comment, a trace line and
        /// an error reply carrying the message; without an instrument, an empty reply is returned.
        /// </summary>
        private LCReplyData InstrumentSendCommand(LC1100Module lcModule, string command)
        {
            if (Instrument != null)
            {
                try
                {
                    return Instrument.SendCommand(lcModule, command);
                }
                catch (Exception exc)  
                {
                    TestResult.SET_COMMENT = string.Format(Strings.DeviceDriverExceptionCaught, exc.Message);
                    EPTrace.TraceLine(string.Format("ERROR: Caught exception while performing instrument command. Message: {0}", exc.Message), EPTraceLevels.Info);
                    LCReplyData reply = new LCReplyData();
                    reply.CodeDescription = exc.Message;
                    reply.CodeDescriptionLocalized = exc.Message;
                    reply.Type = LCReplyData.ReplyType.ReplyError;
                    return reply;
                }
            }
            return new LCReplyData();
        }

        /// <summary>
        /// A null module reports Unknown, and the not-ready text output is discarded.
        /// </summary>
        private LC1100ModuleState GetModuleState(LC1100Module lcModule)
        {
            if (lcModule == null)
            {
                return LC1100ModuleState.Unknown;
            }

            string ignore = "";
            return Instrument.DeviceDriver.GetModuleState(lcModule, System.Globalization.CultureInfo.CurrentUICulture, ref ignore);
        }

        /// <summary>
        /// Clears run state with 'CLER;' on the detector, the module under test and the pump, and
        /// the detector's reply must be accepted. With wait set, the other modules are cleared only
        /// while in the Measurement state, waiting up to 10000 ms for 109. Otherwise no command is
        /// sent to them, and the check reads the detector's accepted reply again, which passes.
        /// </summary>
        private InternalTestResult PrepRun(bool wait)
        {  
            if ((null == mDetector) ||
                (null == this.ModuleUnderTest))
            {
                return InternalTestResult.Error;
            }

            string command = "";
            LCReplyData commandReply = null;

            command = "CLER;";
            commandReply = InstrumentSendCommand(mDetector, command);
            if (commandReply.IsAcceptedCommand == false)
            {
                TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentDetectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                return InternalTestResult.Error;
            }

            command = "CLER;";
            if (wait)
            {
                if (GetModuleState(this.ModuleUnderTest) == LC1100ModuleState.Measurement)
                {
                    commandReply = Instrument.SendAndWaitForEvent(ModuleUnderTest, command, 10000, true, new string[] { "109" });
                }
            }
            else
            {
                commandReply = InstrumentSendCommand(ModuleUnderTest, command);
            }
            if (commandReply.IsAcceptedCommand == false)
            {
                TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentFractionCollectorErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                return InternalTestResult.Error;
            }

            if (mPump != null)
            {
                command = "CLER;";
                if (wait)
                {
                    if (GetModuleState(mPump) == LC1100ModuleState.Measurement)
                    {
                        commandReply = Instrument.SendAndWaitForEvent(mPump, command, 10000, true, new string[] { "109" });
                    }
                }
                else
                {
                    commandReply = InstrumentSendCommand(mPump, command);
                }
                if (commandReply.IsAcceptedCommand == false)
                {
                    TestResult.SET_COMMENT = String.Format(System.Globalization.CultureInfo.CurrentUICulture, global::Agilent.LabDeviceToolkit.LC.Samplers.DelayVolumeCalibrationResourceStrings.TestCommentPumpErrorMessage, commandReply.CodeDescriptionLocalized, commandReply.CodeNumber);
                    return InternalTestResult.Error;
                }
            }
            return InternalTestResult.Success;
        }

        /// <summary>
        /// Shows a status text in the results while an instance lives and puts the previous text
        /// back on Dispose, so a using block restores the status on any return. Without test data
        /// it does nothing.
        /// </summary>
        private class Status : IDisposable
        {
            private Agilent.LabDeviceToolkit.Tests.LC.Samplers.DelayVolumeCalibrationData mTestData;
            private string mOldText;

            public Status(Agilent.LabDeviceToolkit.Tests.LC.Samplers.DelayVolumeCalibrationData testData, string text)
            {
                mTestData = testData;
                if (mTestData != null)
                {
	                // The previous text is saved so Dispose can put it back.
	                mOldText = mTestData.ResultValues.Status.ValueStr;
                    mTestData.ResultValues.Status.ValueStr = text;
                }
            }

            public void Dispose()
            {
                if (mTestData != null)
                {
                    mTestData.ResultValues.Status.ValueStr = mOldText;
                }
            }
        }

        #endregion
    }
}
