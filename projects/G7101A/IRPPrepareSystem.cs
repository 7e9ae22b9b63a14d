/*
 * Prepares the system for the IRP tests in two procedure steps: first it makes sure the test
 * cassette with capillary is in place, then it drains the bottles, cleans the tubes and releases
 * system pressure and vacuum. While this runs, five sensor signals are recorded into a signal
 * collection of the test result. The EmptyBottles step opens the RDSIGMON channel and starts
 * monitoring, the signal-data handler appends each incoming block under a lock, and the Finished
 * handler stops monitoring, closes the channel and deactivates the valves. _SigColIRPPrepareSystem
 * is reset in the first step and created lazily from the first signal block after that.
 */
using System;
using System.Drawing;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using G = Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog;
using System.Windows.Forms;
using G7101A;

namespace G7101A
{
    /// <summary>
    /// Test step that drains and cleans the fluid path while logging the sensor traces.
    /// </summary>
    public class IRPPrepareSystem : G7101AFinalTestBaseClass
    {
        #region --- Constructors ---
        public IRPPrepareSystem()
        {
            IsTest = true;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            // Signal blocks arrive through this event once monitoring is switched on in
            // EmptyBottles.
            this.OnSignalData += new EventHandler<ComponentDataEventArgs>(IRPPrepareSystem_OnSignalData);
            Automation.Initializing += new EventHandler(Automation_Initializing);
        }
        #endregion

        #region --- Public Methods ---
        #endregion

        #region --- Protected Methods ---
        #endregion

        #region --- Private Methods ---
        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        protected override void Start()
        {
            //Do nothing
        }

        /// <summary>
        /// Teardown runs whenever the automation finishes: it stops monitoring, removes the channel
        /// set and closes the channel opened in EmptyBottles.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            DeactivateValves();
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Appends each incoming sensor block to the matching signal of the result collection.
        /// </summary>
        private void IRPPrepareSystem_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            // Blocks that arrive after the test has stopped are discarded.
            if (!TestAutomation.IsRunning)
                return;

            LCSignalData lcSignalData = e.Data as LCSignalData;

            // Taking _LockFinishTest keeps collection creation and appends from interleaving with
            // other code that holds the same lock.
            lock (_LockFinishTest)
            {
                // Created on the first block after RemoveCassette resets the field; the order of
                // AddSignal fixes the indices 0 to 4 used below.
                if (_SigColIRPPrepareSystem == null)
                {
                    _SigColIRPPrepareSystem = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.SensorData);
                    _SigColIRPPrepareSystem.X_LABEL = Resources.Strings.TimeInSeconds;
                    _SigColIRPPrepareSystem.Y_LABEL = Resources.Strings.VacuumAndPressureInMbar;
                    // The Y axis is fixed from -500 to +1000, matching the mbar label.
                    _SigColIRPPrepareSystem.SET_GRAPH_YAXIS_SCALE(-500, +1000);
                    _SigColIRPPrepareSystem.AddSignal(Resources.Strings.InternalPressureSensor, Color.Red);
                    _SigColIRPPrepareSystem.AddSignal(Resources.Strings.InternalVacuumSensor, Color.Blue);
                    _SigColIRPPrepareSystem.AddSignal(Resources.Strings.ReplenishLevelSensor, Color.Green);
                    _SigColIRPPrepareSystem.AddSignal(Resources.Strings.InjectionPressureSensor, Color.Violet);
                    _SigColIRPPrepareSystem.AddSignal(Resources.Strings.ExternalPressureSensor, Color.Orange);
                }

                if (lcSignalData.Scale > 1)
                {
                    //Fix the CE Signal data stream that has been
                    //set incorrectly to 1024 (= 2^10)
                    lcSignalData.Scale = 1 / lcSignalData.Scale;
                }

                // Each channel maps to the signal index given by the order it was added; SignalIDs
                // not listed here are dropped.
                switch (lcSignalData.SignalID)
                {
                    case (int)MonitorChannels.InternalPressure:
                        // The X step is set only once, from the first block of each signal,
                        // converting the interval from ms to s; for example, an interval of 10
                        // gives 0.01 s per point.
                        if (!_SigColIRPPrepareSystem.SIGNALS[0].X_STEPSpecified)
                        {
                            _SigColIRPPrepareSystem.SIGNALS[0].SET_XSTEP(0.0, lcSignalData.Interval / 1000.0);
                        }
                        _SigColIRPPrepareSystem.SIGNALS[0].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                    case (int)MonitorChannels.InternalVacuum:
                        if (!_SigColIRPPrepareSystem.SIGNALS[1].X_STEPSpecified)
                        {
                            _SigColIRPPrepareSystem.SIGNALS[1].SET_XSTEP(0.0, lcSignalData.Interval / 1000.0);
                        }
                        _SigColIRPPrepareSystem.SIGNALS[1].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                    case (int)MonitorChannels.ReplenishLevel:
                        if (!_SigColIRPPrepareSystem.SIGNALS[2].X_STEPSpecified)
                        {
                            _SigColIRPPrepareSystem.SIGNALS[2].SET_XSTEP(0.0, lcSignalData.Interval / 1000.0);
                        }
                        _SigColIRPPrepareSystem.SIGNALS[2].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                    case (int)MonitorChannels.InjectionPressure:
                        if (!_SigColIRPPrepareSystem.SIGNALS[3].X_STEPSpecified)
                        {
                            _SigColIRPPrepareSystem.SIGNALS[3].SET_XSTEP(0.0, lcSignalData.Interval / 1000.0);
                        }
                        _SigColIRPPrepareSystem.SIGNALS[3].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                    case (int)MonitorChannels.ExternalPressure:
                        if (!_SigColIRPPrepareSystem.SIGNALS[4].X_STEPSpecified)
                        {
                            _SigColIRPPrepareSystem.SIGNALS[4].SET_XSTEP(0.0, lcSignalData.Interval / 1000.0);
                        }
                        _SigColIRPPrepareSystem.SIGNALS[4].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs once per procedure step; the cases must stay in the order of the ProcedureSteps
        /// values.
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.RemoveCassette:
                    // Resetting the field makes the next signal block build a fresh collection for
                    // this run.
                    _SigColIRPPrepareSystem = null;

                    // Module tests skip the cassette check and go straight to the next step.
                    if (!IsModuleTest)
                    {
                        //IntelliTest
                        //Check and Tray State (IRP Prepare Needs the IntelliTest Cassette)

                        if (!CheckRequiredCassette(AvailableCassettes.TestCassetteWithCapillary))
                        {
                            // The lifters are unloaded before the operator is asked to swap the
                            // cassette.
                            if (!UnloadAllLifters())
                                return;

                            //For IntelliTest the Procedure
                            //is to Remove & install a Cassette

                            if (ShowMessageBox(Resources.Strings.PleaseInstallTheTestCassetteWithCapillary, G.Icons.NoticeIcon, G.Buttons.OkCancel) != DialogResult.OK)
                            {
                                AbortTest(Resources.Strings.AbortedByUserInstallCassetteWithCapillary, TESTSTATUS.AbortedbyUser);
                                return;
                            }
                            // The cassette is recorded only after the operator confirms with OK.
                            SetInsertedCassette(AvailableCassettes.TestCassetteWithCapillary);
                            SetTestInformation(Resources.Strings.UserConfirmedTestCassetteWithCapillaryInstallOK);
                        }
                    }
                    Procedure.PerformNextStep();
                    break;



                case (int)ProcedureSteps.EmptyBottles:
                    //The Procedure is to Empty all Bottles and Wash Tubes. After that Blow them Dry.
                    //IntelliTest
                    if (!IsModuleTest)
                    {
                        // Any answer other than Yes leads to releasing pressure and vacuum, then
                        // asking the operator to empty the bottles; if the release fails, the test
                        // aborts as failed.
                        if (ShowMessageBox(Resources.Strings.Use500mlBottlesAreWasteAndElectrolyteBottlesEmpty, G.Icons.NoticeIcon, G.Buttons.YesNo) != DialogResult.Yes)
                        {
                            if (PressVacuumRelease(300))
                            {
                                if (ShowMessageBox(Resources.Strings.PleaseEmptyWasteAndElectrolyteBottle, G.Icons.NoticeIcon, G.Buttons.OkCancel) != DialogResult.OK)
                                {
                                    AbortTest(Resources.Strings.AbortedByUserDuringOpeningBottles, TESTSTATUS.AbortedbyUser);
                                    return;
                                }
                            }
                            else
                            {
                                AbortTest(Resources.Strings.TimeoutReleaseSysPressVac, TESTSTATUS.Failed);
                                return;
                            }
                        }
                    }

                    #region Configure Channel for Sensors Monitoring

                    // Monitoring is stopped, the channel set 11 to 15 is assigned, the timing is
                    // set, and then monitoring is started again, in that order.
                    Instrument.OpenChannel(CEModule, "RDSIGMON");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                    Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 11,12,13,14,15");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
                    #endregion --- Set Channel for Monitoring ---

                    SetTestInformation(Resources.Strings.CleaningTubesStarted);
                    if (!IsModuleTest)
                    {
                        //Load 500ml buffer bottle
                        //IntelliTest
                        if ((_UsedVialsList.ContainsKey("VialM") == false) || CheckForTimeout(SendWaitEvent(CEModule, "vialhandler:loadvial 3,2," + _UsedVialsList["VialM"].VialPos.ToString(), 40000, "15550")))
                        {
                            AbortTest(Resources.Strings.TimeoutLoadingReplenishVial, TESTSTATUS.Failed);
                            return;
                        }
                    }

                    // Any failed cleaning result aborts the test before the vial is removed.
                    if (CleanTubes(30).IsSucceeded == false)
                    {
                        AbortTest(Resources.Strings.CleaningTubesError, TESTSTATUS.Failed);
                        return;
                    }
                    if (!IsModuleTest)
                    {
                        //Remove Tube
                        //IntelliTest
                        if (CheckForTimeout((SendWaitEvent(CEModule, "rrpl", 40000, "15550"))))
                        {
                            AbortTest(Resources.Strings.TimeoutRemoveVialFromReplenishLifter, TESTSTATUS.Failed);
                            return;
                        }
                    }

                    //Release system pressure and vacuum, prepare for unplugging tubing
                    if (PressVacuumRelease(300) == false)
                    {
                        AbortTest(Resources.Strings.TimeoutReleaseSysPressVac, TESTSTATUS.Failed);
                        return;
                    }


                    SetTestInformation(Resources.Strings.AllBottlesEmptyAndWithoutPressVac);
                    TestAutomation.Finish(TESTSTATUS.Passed);
                    break;
            }
        }
        #endregion

        #region --- Private Types ---
        /// <summary>
        /// Values 0 and 1 are compared against CurrentStepIndex, so their order must match the
        /// procedure.
        /// </summary>
        private enum ProcedureSteps
        {
            RemoveCassette,
            EmptyBottles,
        }
        #endregion

        #region --- Protected Properties ---
        #endregion

        #region IRPPrepareSystem Private Fields
        /// <summary>
        /// Shared between the step handler, which resets it, and the signal handler, which creates
        /// and fills it under the lock.
        /// </summary>
        Agilent.LabDeviceToolkit.Xml.SIGNALCOLLECTION _SigColIRPPrepareSystem;
        #endregion
    }
}
