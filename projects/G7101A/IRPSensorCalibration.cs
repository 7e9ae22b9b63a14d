/*
 * Runs a two-step sensor calibration test on the CEModule and records five sensor traces into the
 * test result. Procedure_NextStep drives the steps. The first step configures raw-data monitoring
 * for signal IDs 11 to 15 and advances at once. The second step has the operator open the bottles,
 * starts calibration with POFS and waits for event 15560. While that runs,
 * IRPSensorCalibration_OnSignalData appends each incoming sample block to a signal collection it
 * creates on first use. TestAutomation_Finished removes the monitoring setup when the automation
 * finishes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using G7101A.Resources;


namespace G7101A
{
    public class IRPSensorCalibration : G7101AFinalTestBaseClass
    {
        #region Nested classes

        /// <summary>
        /// Values are cast from Procedure.CurrentStepIndex, so their order must match the order of
        /// the procedure's steps.
        /// </summary>
        private enum ProcedureSteps
        {
            InitializeCalibration,
            CalibrateSensors
        }

        #endregion

        #region Fields / Properties

        /// <summary>
        /// Reset to null in InitializeCalibration and rebuilt by the next signal packet; signal
        /// indices 0 to 4 correspond to signal IDs 11 to 15.
        /// </summary>
        private SIGNALCOLLECTION _SigColSensorCalibration;
        /// <summary>
        /// WaitEvent takes milliseconds, so the value is multiplied by 1000: 80 becomes an 80000 ms
        /// wait.
        /// </summary>
        private const int _SensorCalibrationTimeout = 80; // [s] max. sensor calibration time

        #endregion

        #region Constructor

        public IRPSensorCalibration()
        {
            IsTest = true;
            TestAutomation.Finished += TestAutomation_Finished;
            OnSignalData += IRPSensorCalibration_OnSignalData;
            // The step handler is attached here, on Automation.Initializing, rather than in the
            // constructor.
            Automation.Initializing += Automation_Initializing;
        }

        #endregion

        #region Event handler

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Automation start event
        /// </summary>
        protected override void Start()
        {
        }

        /// <summary>
        /// Automation finished event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Undoes the InitializeCalibration setup: sends SIGMON 0 and CSIGMON:REM, then closes
            // the RDSIGMON channel opened there.
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Data event handler
        /// </summary>
        /// <param name="sender">object, which send this event</param>
        /// <param name="e">Event arguments containing the data object</param>
        private void IRPSensorCalibration_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            // Packets that arrive while the automation is not running are dropped before the lock
            // is taken.
            if (!TestAutomation.IsRunning)
                return;

            LCSignalData lcSignalData = e.Data as LCSignalData;
            // Holding _LockFinishTest keeps creation of the collection and appending of samples
            // from interleaving with other code that takes the same lock.
            lock (_LockFinishTest)
            {
                if (_SigColSensorCalibration == null)
                {
                    // The order of AddSignal calls fixes the SIGNALS indices used by the switch
                    // below, so reordering them would file data under the wrong sensor.
                    _SigColSensorCalibration = TestResult.SIGNALCOLLECTIONS.Add(Strings.SensorData);
                    _SigColSensorCalibration.X_LABEL = Strings.TimeInSeconds;
                    _SigColSensorCalibration.Y_LABEL = Strings.VacuumAndPressureInMbar;
                    _SigColSensorCalibration.SET_GRAPH_YAXIS_SCALE(-500, 1000);
                    _SigColSensorCalibration.AddSignal(Strings.InternalPressureSensor, Color.Red);
                    _SigColSensorCalibration.AddSignal(Strings.InternalVacuumSensor, Color.Blue);
                    _SigColSensorCalibration.AddSignal(Strings.ReplenishLevelSensor, Color.Green);
                    _SigColSensorCalibration.AddSignal(Strings.InjectionPressureSensor, Color.Violet);
                    _SigColSensorCalibration.AddSignal(Strings.ExternalPressureSensor, Color.Orange);
                }
                // A scale above 1 is inverted so ScaledDataPoints shrink raw values; for example,
                // a Scale of 1000 becomes 0.001.
                if (lcSignalData.Scale > 1)
                {
                    lcSignalData.Scale = 1 / lcSignalData.Scale;
                }
                // Checked again inside the lock, because the test may have finished while this
                // handler waited for the lock.
                if (!TestAutomation.IsRunning)
                    return;

                // IDs 11 to 15 are the ones requested with CSIGMON:SET; a packet with any other ID
                // is ignored.
                switch (lcSignalData.SignalID)
                {
                    case 11:
                        if (!_SigColSensorCalibration.SIGNALS[0].X_STEPSpecified)
                        {
                            // The X step is set only once per signal, from the first packet's
                            // Interval divided by 1000; for example, an Interval of 10 gives 0.01
                            // s per sample.
                            _SigColSensorCalibration.SIGNALS[0].SET_XSTEP(0, lcSignalData.Interval / (double)1000);
                        }
                        _SigColSensorCalibration.SIGNALS[0].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                    case 12:
                        if (!_SigColSensorCalibration.SIGNALS[1].X_STEPSpecified)
                        {
                            _SigColSensorCalibration.SIGNALS[1].SET_XSTEP(0, lcSignalData.Interval / (double)1000);
                        }
                        _SigColSensorCalibration.SIGNALS[1].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                    case 13:
                        if (!_SigColSensorCalibration.SIGNALS[2].X_STEPSpecified)
                        {
                            _SigColSensorCalibration.SIGNALS[2].SET_XSTEP(0, lcSignalData.Interval / (double)1000);
                        }
                        _SigColSensorCalibration.SIGNALS[2].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                    case 14:
                        if (!_SigColSensorCalibration.SIGNALS[3].X_STEPSpecified)
                        {
                            _SigColSensorCalibration.SIGNALS[3].SET_XSTEP(0, lcSignalData.Interval / (double)1000);
                        }
                        _SigColSensorCalibration.SIGNALS[3].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;
                    case 15:
                        if (!_SigColSensorCalibration.SIGNALS[4].X_STEPSpecified)
                        {
                            _SigColSensorCalibration.SIGNALS[4].SET_XSTEP(0, lcSignalData.Interval / (double)1000);
                        }
                        _SigColSensorCalibration.SIGNALS[4].AddDataPointsY(lcSignalData.ScaledDataPoints);
                        break;

                }
            }
        }

        /// <summary>
        /// Procedure next step event
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress();
            switch ((ProcedureSteps) Procedure.CurrentStepIndex)
            {
                // This step only prepares monitoring, then advances without waiting for the
                // operator or the instrument.
                case ProcedureSteps.InitializeCalibration:
                    // Clearing the collection makes the next signal packet create a fresh one for
                    // this run.
                    _SigColSensorCalibration = null;
                    Instrument.OpenChannel(CEModule, "RDSIGMON");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                    // These IDs must stay in step with the case labels in
                    // IRPSensorCalibration_OnSignalData.
                    Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 11,12,13,14,15");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
                    Procedure.PerformNextStep();
                    break;

                case ProcedureSteps.CalibrateSensors:
                    // Any answer other than OK aborts with TESTSTATUS.NotSet rather than Failed.
                    if (ShowMessageBox(Strings.PleaseOpenTheWasteAndElectrolyteBottle, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok) != DialogResult.OK)
                    {
                        AbortTest(Strings.AbortedByUserDuringOpeningBottles, TESTSTATUS.NotSet);
                        return;
                    }
                    // Calibration is considered started only when the reply type is ReplyAccepted;
                    // otherwise the raw reply text goes into the abort message.
                    LCReplyData lcReplyData = Instrument.SendCommand(CEModule, "POFS");
                    if (lcReplyData.Type != LCReplyData.ReplyType.ReplyAccepted)
                    {
                        AbortTest("Error starting sensor calibration: " + lcReplyData.UnParsed, TESTSTATUS.Failed);
                        return;
                    }
                    // The extra valve command is sent only in module-test mode.
                    if (IsModuleTest)
                        Instrument.SendCommand(CEModule, "valve:switch 12,0");

                    // A false return from WaitEvent means event 15560 did not arrive within 80 s.
                    if (!WaitEvent(CEModule, _SensorCalibrationTimeout * 1000, "15560"))
                    {
                        SetTroubleShootingInfo(new[] { "sensors defective", "tube between vacuum valve and waste bottle plugged", "tube between pressure reg. valve and electrolyte bottle plugged", "hi pot valve defective", "hi reg valve defective" });
                        AbortTest(Strings.TimeoutSensorCalibration, TESTSTATUS.Failed);
                    }
                    else if (ShowMessageBox(Strings.PleaseCloseWasteAndElectrolyteBottle, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok) == DialogResult.OK)
                    {
                        // The test passes only after the event arrives and the operator confirms
                        // closing the bottles.
                        SetTestInformation(Strings.SensorCalibrationFinished);
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                        TestAutomation.Finish(TESTSTATUS.Passed);
                    }
                    else
                    {
                        AbortTest(Strings.AbortedByUserDuringOpeningBottles, TESTSTATUS.NotSet);
                    }
                    break;
            }
        }
        #endregion
    }
}
