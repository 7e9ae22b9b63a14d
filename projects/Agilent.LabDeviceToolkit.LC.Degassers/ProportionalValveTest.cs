/*
 * Runs a proportional valve test on a degasser as a fixed sequence of procedure steps, driven by
 * the test framework's events. Automation_Initializing reads the connection mode, the pump
 * voltage, the pressure limits and the timeouts from the test's values and limits.
 * TestAutomation_Started creates the result entries and the pressure graph, then builds a driver
 * over a serial or pump connector and connects it. Procedure_NextStep runs each step, and each
 * timed phase (open valve, then closed valve) ends when the monitored pressure stops falling for
 * ten samples or when the one-second timer reaches that phase's timeout. mActivePhase is shared by
 * the monitor callback and the timer callback, so only one of them advances a given phase.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    internal class ProportionalValveTest : LCBase
    {
        #region Fields
 
        /// <summary>
        /// Created in TestAutomation_Started only while null, then reused on later runs; its event
        /// handlers are attached only at creation, so they are not added twice.
        /// </summary>
        private DegasserDriver mDriver;
        private Boolean mDirectConnection;
        /// <summary>
        /// Created in TestAutomation_Started with no due time, so it stays idle until a timed step
        /// calls Change(1000, 1000).
        /// </summary>
        private System.Threading.Timer mTimer;

        private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mPumpVoltageValue;
        private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mOpenValvePressureValue;
        private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mClosedValvePressureValue;
        private Agilent.LabDeviceToolkit.Xml.SIGNAL mPressureSignal;

        /// <summary>
        /// Lowest pressure seen in the current timed phase; the phase sets it to 760 before
        /// monitoring starts, and the check step reads it.
        /// </summary>
        private Int32 mPressure;
        private Int32 mOpenValvePressureLimit;
        private Int32 mClosedValvePressureLimit;
        private Double mPumpVoltage;

        /// <summary>
        /// In seconds, because the timer ticks once a second and mTimerCount is compared against
        /// these values; their sum also sets the graph's X range and the progress total.
        /// </summary>
        private Int32 mOpenValveTimeout;
        private Int32 mClosedValveTimeout;
        /// <summary>
        /// Counts consecutive samples that did not go below mPressure; a new minimum resets it to
        /// 0.
        /// </summary>
        private Int32 mMonitorCount;
        private Int32 mTimerCount;
        /// <summary>
        /// -1 means no timed phase may be advanced; a timed step stores its own index here, and
        /// whichever callback first swaps it back to -1 calls PerformNextStep.
        /// </summary>
        private Int32 mActivePhase = -1;

        /// <summary>
        /// The order must match the procedure's steps, because Procedure.CurrentStepIndex is cast
        /// straight to this enum.
        /// </summary>
        private enum ProcedureStep
        {
            Prepare,
            WaitAmbientPressure,
            TestOpenValve,
            CheckOpenValvePressure,
            TestClosedValve,
            CheckClosedValvePressure,
            Done
        }

        #endregion

        #region Initialization

        /// <summary>
        /// This class defines the class features and behavior of procedure for Propotical valve Test.
        /// </summary>
        public ProportionalValveTest()
        {
            IsTest = true;

            Automation.Initializing += Automation_Initializing;
            TestAutomation.Started += TestAutomation_Started;
            TestAutomation.Finished += TestAutomation_Finished;

            mDriver = null;
            mDirectConnection = false;
            // Defaults used when the test's values or limits leave these out;
            // Automation_Initializing overrides them.
            mPumpVoltage = 24.0;
            
            mOpenValveTimeout = 60;
            mClosedValveTimeout = 60;

            mOpenValvePressureLimit = 400;
            mClosedValvePressureLimit = 55;
        }

        private void Automation_Initializing(Object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new Xml.TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
            Procedure.Procedure_ApproveStep += new Xml.TestProcedure.Procedure_ApproveStepEventHandler(Procedure_ApproveStep);
            // Built from the pipe-separated list, so any module type that contains one of the
            // listed names, such as 1312B, matches.
            SupportedModuleType = new Regex(DegasserGlobals.SupportedPumps);

            TestXML.SET_APPROXIMATE_TIME(Strings.ApproxTimeValveTest);

            // A missing or unparsable entry keeps the constructor default.
            if (Values != null)
            {
                Xml.VALUE s = Values["Direct Serial Connection"];
                if (s != null)
                {
                    Boolean d;
                    if (Boolean.TryParse(s.VALUEVAL, out d))
                        mDirectConnection = d;
                }

                s = Values["Pump Voltage"];
                if (s != null)
                {
                    Double d;
                    // Invariant culture, so a value such as 24.5 is read the same way on any
                    // system locale.
                    if (Double.TryParse(s.VALUEVAL, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out d))
                        mPumpVoltage = d;
                }
            }

            if (Limits != null)
            {
                Xml.LIMITVALUE l = Limits.GetLimitValue("Open Valve Pressure");
                if (l != null)
                    mOpenValvePressureLimit = (Int32)l.LIMITVAL;

                l = Limits.GetLimitValue("Closed Valve Pressure");
                if (l != null)
                    mClosedValvePressureLimit = (Int32)l.LIMITVAL;

                l = Limits.GetLimitValue("Open Valve Timeout");
                if (l != null)
                    mOpenValveTimeout = (Int32)l.LIMITVAL;

                l = Limits.GetLimitValue("Closed Valve Timeout");
                if (l != null)
                    mClosedValveTimeout = (Int32)l.LIMITVAL;
            }
        }

        #endregion

        #region Methods

        private void TestAutomation_Started(Object sender, TestStartEventArgs e)
        {
            // The result entries are created up front, so the later steps only fill in their
            // values and validity.
            mPumpVoltageValue = TestResult.NAMEDVALUES.Add();
            mPumpVoltageValue.SET_NAME = Strings.NamePumpVoltage;
            mPumpVoltageValue.SET_UNIT = Strings.UnitVolts;

            mOpenValvePressureValue = TestResult.NAMEDVALUES.Add();
            mOpenValvePressureValue.SET_NAME = Strings.NameOpenValvePressure;
            mOpenValvePressureValue.SET_UNIT = Strings.UnitTorr;
            
            mClosedValvePressureValue = TestResult.NAMEDVALUES.Add();
            mClosedValvePressureValue.SET_NAME = Strings.NameClosedValvePressure;
            mClosedValvePressureValue.SET_UNIT = Strings.UnitTorr;
            
            String xAxisName = String.Format(Strings.AxisTime, Strings.UnitSeconds);
            String yAxisName = String.Format(Strings.AxisPressure, Strings.UnitTorr);
            Xml.SIGNALCOLLECTION mPressureCollection = TestResult.SIGNALCOLLECTIONS.Add(Strings.NameVacuum, xAxisName, yAxisName);
            // The X axis spans both phases, 1 to 120 seconds with the default timeouts.
            mPressureCollection.SET_GRAPH_XAXIS_SCALE(1, mOpenValveTimeout + mClosedValveTimeout);
            mPressureCollection.SET_GRAPH_YAXIS_SCALE(0, 760);

            mPressureSignal = mPressureCollection.AddSignal(Strings.NamePressure, System.Drawing.Color.Blue);
            mPressureSignal.SET_XSTEP(1, 1);

            mTimer = new System.Threading.Timer(OnTimer);

            TestResult.SET_PROGRESS(0, 1, 0);

            if (!mDirectConnection)
            {
                // Applies only when going through the pump: the revision strings are compared as
                // text, so A.06.11 aborts and A.06.12 or later continues. Returning here leaves
                // mDriver unset, which TestAutomation_Finished checks for.
                if (String.Compare(ModuleUnderTest.ModuleFWRevision, "A.06.12", true, System.Globalization.CultureInfo.InvariantCulture) < 0)
                {
                    TestResult.SET_COMMENT = Strings.ErrorPumpFirmware;
                    TestAutomation.Abort();
                    return;
                }
            }

            if (mDriver == null)
            {
                IDegasserConnector connector = null;
                if (mDirectConnection)
                    connector = new SerialConnector();
                else
                    connector = new PumpConnector(Instrument, ModuleUnderTest);

                mDriver = new DegasserDriver(connector);
                mDriver.OnError += Driver_OnError;
                mDriver.OnMonitorData += Driver_OnMonitorData;
            }

            // A failed connection aborts the test with the connection error as its comment.
            if (!mDriver.Connect())
            {
                TestResult.SET_COMMENT = Strings.ErrorConnection;
                TestAutomation.Abort();
            }
        }

        private void TestAutomation_Finished(Object sender, TestFinishEventArgs e)
        {
            TestResult.SET_PROGRESS(1, 1, 0);

            if (mDriver != null)
            {
                // The pump voltage is set to zero before disconnecting, so the stop command is
                // still sent over the open link.
                mDriver.SetPumpVoltage(0);
                mDriver.Disconnect();
            }
            mTimer.Dispose();
        }

        #endregion

        #region Procedure Steps

        private void Procedure_NextStep()
        {
            switch ((ProcedureStep)Procedure.CurrentStepIndex)
            {
                case ProcedureStep.Prepare:
                    // Manual pressure control is set here; the step only advances when it is
                    // approved in Procedure_ApproveStep.
                    mDriver.SetPressureControl(DegasserDriver.ControlMode.Manual);
                    break;

                case ProcedureStep.WaitAmbientPressure:
                    // Opens the valve and polls every 200 ms until a reading is no higher than the
                    // one before it; for example, 520, 600, 650, 650 stops on the fourth read.
                    // DoEvents keeps the window responsive while this loop blocks the calling
                    // thread.
                    mDriver.OpenValve();
                    Int32 lastPressure = mDriver.GetPressure();
                    while (true)
                    {
                        Application.DoEvents();
                        Thread.Sleep(200);
                        Int32 newPressure = mDriver.GetPressure();
                        if (newPressure <= lastPressure)
                        {
                            break;
                        }
                        lastPressure = newPressure;
                    }
                    Procedure.PerformNextStep();
                    break;

                case ProcedureStep.TestOpenValve:
                    mPumpVoltageValue.SET_VALUE = mPumpVoltage.ToString();
                    mPumpVoltageValue.SET_ISVALID = true;
                    mPumpVoltageValue.Show();
                    mDriver.SetPumpVoltage(mPumpVoltage);

                    // Phase state is reset and mActivePhase is armed before monitoring and the
                    // timer start, so either callback can end this phase.
                    mMonitorCount = 0;
                    mPressure = 760;
                    mActivePhase = (Int32)ProcedureStep.TestOpenValve;
                    mDriver.StartMonitor(DegasserDriver.MonitorData.Pressure);

                    mTimerCount = 0;
                    // First tick after one second, then one tick every second.
                    mTimer.Change(1000, 1000);
                    break;

                case ProcedureStep.CheckOpenValvePressure:
                    // The timer and the monitor are stopped first, so no later sample can change
                    // mPressure after it is read.
                    mTimer.Change(-1, -1);
                    mDriver.StopMonitor();

                    mOpenValvePressureValue.SET_VALUE = mPressure.ToString();
                    // Passes when the lowest pressure is at or above the limit: with the default
                    // of 400, a reading of 420 passes and 380 aborts, with the limit in the
                    // comment.
                    mOpenValvePressureValue.SET_ISVALID = (mPressure >= mOpenValvePressureLimit);
                    mOpenValvePressureValue.Show();
                    if (mPressure >= mOpenValvePressureLimit)
                    {
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        TestResult.SET_COMMENT = String.Format(Strings.ErrorOpenValvePressure, mOpenValvePressureLimit);
                        TestAutomation.Abort();
                    }
                    break;

                case ProcedureStep.TestClosedValve:
                    // The closed-valve samples go into the same signal, so they plot after the
                    // open-valve samples on the shared time axis.
                    mDriver.CloseValve();

                    mMonitorCount = 0;
                    mPressure = 760;
                    mActivePhase = (Int32)ProcedureStep.TestClosedValve;
                    mDriver.StartMonitor(DegasserDriver.MonitorData.Pressure);
                    
                    mTimerCount = 0;
                    mTimer.Change(1000, 1000);
                    break;

                case ProcedureStep.CheckClosedValvePressure:
                    mTimer.Change(-1, -1);
                    mDriver.StopMonitor();

                    mClosedValvePressureValue.SET_VALUE = mPressure.ToString();
                    // Passes when the lowest pressure is at or below the limit: with the default
                    // of 55, 50 passes and 60 aborts.
                    mClosedValvePressureValue.SET_ISVALID = (mPressure <= mClosedValvePressureLimit);
                    mClosedValvePressureValue.Show();
                    if (mPressure <= mClosedValvePressureLimit)
                    {
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        TestResult.SET_COMMENT = String.Format(Strings.ErrorClosedValvePressure, mClosedValvePressureLimit);
                        TestAutomation.Abort();
                    }
                    break;
            }
        }

        private void Procedure_ApproveStep(Boolean NeedInputVerify, String UserInput)
        {
            // Only Prepare waits for approval; the other steps advance themselves.
            ProcedureStep step = (ProcedureStep)Procedure.CurrentStepIndex;
            switch (step)
            {
                case ProcedureStep.Prepare:
                    Procedure.PerformNextStep();
                    break;
            }
        }

        #endregion

        #region Event Handlers

        private void Driver_OnMonitorData(Object sender, MonitorDataEventArgs e)
        {
            // The step is read once, so the exchange below only clears mActivePhase if it still
            // names the phase this sample belongs to.
            Int32 step = Procedure.CurrentStepIndex;
            if (Procedure.CurrentStepIndex == (int)ProcedureStep.TestOpenValve || Procedure.CurrentStepIndex == (int)ProcedureStep.TestClosedValve)
            {
                mPressureSignal.AddDataPointY(e.Pressure);
                // Each new minimum restarts the count. Ten samples in a row that are not lower end
                // the phase; the check is == 10, so samples after the tenth cannot trigger it
                // again.
                if (e.Pressure < mPressure)
                {
                    mPressure = e.Pressure;
                    mMonitorCount = 0;
                }
                else
                {
                    mMonitorCount++;
                    if (mMonitorCount == 10)
                    {
                        if (Interlocked.CompareExchange(ref mActivePhase, -1, step) == step)
                            Procedure.PerformNextStep();
                    }
                }
            }
        }

        private void Driver_OnError(Object sender, EventArgs e)
        {
            // Any driver error aborts the test with the connection error as its comment.
            TestResult.SET_COMMENT = Strings.ErrorConnection;
            TestAutomation.Abort();
        }

        /// <summary>
        /// Runs on a thread-pool thread once a second while a timed phase is active.
        /// </summary>
        private void OnTimer(Object state)
        {
            mTimerCount++;

            switch ((ProcedureStep)Procedure.CurrentStepIndex)
            {
                case ProcedureStep.TestOpenValve:
                    // Progress runs over both phases: tick 30 of the open phase shows 30 of 120
                    // with the defaults.
                    TestResult.SET_PROGRESS(mTimerCount, mOpenValveTimeout + mClosedValveTimeout, 0);
                    if (mTimerCount >= mOpenValveTimeout)
                    {
                        if (Interlocked.CompareExchange(ref mActivePhase, -1, (Int32)ProcedureStep.TestOpenValve) == (Int32)ProcedureStep.TestOpenValve)
                            Procedure.PerformNextStep();
                    }
                    break;

                case ProcedureStep.TestClosedValve:
                    // The closed phase is offset by the open timeout, so tick 10 shows 70 of 120
                    // with the defaults.
                    TestResult.SET_PROGRESS(mOpenValveTimeout + mTimerCount, mOpenValveTimeout + mClosedValveTimeout, 0);
                    if (mTimerCount >= mClosedValveTimeout)
                    {
                        if (Interlocked.CompareExchange(ref mActivePhase, -1, (Int32)ProcedureStep.TestClosedValve) == (Int32)ProcedureStep.TestClosedValve)
                            Procedure.PerformNextStep();
                    }
                    break;
            }
        }

        #endregion
    }
}
