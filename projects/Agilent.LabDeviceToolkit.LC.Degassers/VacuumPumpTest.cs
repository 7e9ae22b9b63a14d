/*
 * Runs a vacuum pump test on a degasser as a fixed sequence of procedure steps, driven by the test
 * framework's events. Automation_Initializing reads the connection mode, the pump voltage, the
 * pressure limits and the timeout from the test's values and limits. TestAutomation_Started
 * creates the result entries, a pressure graph with a flat limit line, and the driver, then
 * connects. The procedure checks the ambient pressure with one reading, runs the pump while
 * monitoring pressure, and ends that phase when the pressure stops falling for ten samples or when
 * the one-second timer reaches the timeout. The lowest pressure seen is then compared with the
 * vacuum limit.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    /// <summary>
    /// This class define the class features and behavior of procedure for Vacum Pump Test.
    /// </summary>
    public class VacuumPumpTest : LCBase
    {
        #region Fields

        private const string REQUIRED_PUMP_FIRMWARE = "A.06.10";

        /// <summary>
        /// Created in TestAutomation_Started only while null and reused afterwards; its event
        /// handlers are attached only at creation.
        /// </summary>
        private DegasserDriver mDriver;
        private Boolean mDirectConnection;
        /// <summary>
        /// Created with no due time, so it stays idle until RunPump calls Change(1000, 1000).
        /// </summary>
        private System.Threading.Timer mTimer;

        private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mPumpVoltageValue;
        private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mAmbientPressureValue;
        private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mVacuumPressureValue;
        private Agilent.LabDeviceToolkit.Xml.SIGNAL mPressureSignal;
        /// <summary>
        /// A flat reference line drawn at the vacuum pressure limit across the whole time axis.
        /// </summary>
        private Agilent.LabDeviceToolkit.Xml.SIGNAL mPressureLimitSignal;

        private Int32 mAmbientPressureLimit;
        private Int32 mVacuumPressureLimit;
        private Double mPumpVoltage;

        /// <summary>
        /// In seconds, because the timer ticks once a second; it also sets the X range, the length
        /// of the limit line and the progress total.
        /// </summary>
        private Int32 mTimeout;
        /// <summary>
        /// Counts consecutive samples that did not go below mPressure; a new minimum resets it to
        /// 0.
        /// </summary>
        private Int32 mMonitorCount;
        private Int32 mTimerCount;
        /// <summary>
        /// Lowest pressure seen while the pump runs; RunPump sets it to 760, the top of the Y
        /// scale, and CheckVacuumPressure reads it.
        /// </summary>
        private Int32 mPressure;

        /// <summary>
        /// The order must match the procedure's steps, because Procedure.CurrentStepIndex is cast
        /// straight to this enum.
        /// </summary>
        private enum ProcedureStep
        {
            Prepare,
            CheckAmbientPressure,
            RunPump,
            CheckVacuumPressure,
            Done
        }

        #endregion

        #region Initialization

        public VacuumPumpTest()
        {
            IsTest = true;

            Automation.Initializing += Automation_Initializing;
            TestAutomation.Started += TestAutomation_Started;
            TestAutomation.Finished += TestAutomation_Finished;

            mDriver = null;
            mDirectConnection = false;

            // Defaults used when the test's values or limits leave these out;
            // Automation_Initializing overrides them.
            mAmbientPressureLimit = 500;
            mVacuumPressureLimit = 55;
            mPumpVoltage = 12;

            mTimeout = 60;
        }

        private void Automation_Initializing(Object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new Xml.TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
            Procedure.Procedure_ApproveStep += new Xml.TestProcedure.Procedure_ApproveStepEventHandler(Procedure_ApproveStep);
            // Built from the pipe-separated list, so any module type that contains one of the
            // listed names matches.
            SupportedModuleType = new Regex(DegasserGlobals.SupportedPumps);

            TestXML.SET_APPROXIMATE_TIME(Strings.ApproxTimePumpTest);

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
                    if (Double.TryParse(s.VALUEVAL, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out d))
                        mPumpVoltage = d;
                }
            }

            if (Limits != null)
            {
                Xml.LIMITVALUE l = Limits.GetLimitValue("Ambient Pressure");
                if (l != null)
                    mAmbientPressureLimit = (Int32)l.LIMITVAL;

                l = Limits.GetLimitValue("Vacuum Pressure");
                if (l != null)
                    mVacuumPressureLimit = (Int32)l.LIMITVAL;

                l = Limits.GetLimitValue("Timeout");
                if (l != null)
                    mTimeout = (Int32)l.LIMITVAL;
            }
        }

        #endregion

        #region Methods

        private void TestAutomation_Started(Object sender, TestStartEventArgs e)
        {
            mPumpVoltageValue = TestResult.NAMEDVALUES.Add();
            mPumpVoltageValue.SET_NAME = Strings.NamePumpVoltage;
            mPumpVoltageValue.SET_UNIT = Strings.UnitVolts;

            mAmbientPressureValue = TestResult.NAMEDVALUES.Add();
            mAmbientPressureValue.SET_NAME = Strings.NameAmbientPressure;
            mAmbientPressureValue.SET_UNIT = Strings.UnitTorr;
            
            mVacuumPressureValue = TestResult.NAMEDVALUES.Add();
            mVacuumPressureValue.SET_NAME = Strings.NameVacuumPressure;
            mVacuumPressureValue.SET_UNIT = Strings.UnitTorr;
            
            String xAxisName = String.Format(Strings.AxisTime, Strings.UnitSeconds);
            String yAxisName = String.Format(Strings.AxisPressure, Strings.UnitTorr);
            Xml.SIGNALCOLLECTION mPressureCollection = TestResult.SIGNALCOLLECTIONS.Add(Strings.NameVacuum, xAxisName, yAxisName);
            mPressureCollection.SET_GRAPH_XAXIS_SCALE(1, mTimeout);
            mPressureCollection.SET_GRAPH_YAXIS_SCALE(0,760);
            
            mPressureSignal = mPressureCollection.AddSignal(Strings.NamePressure, System.Drawing.Color.Blue);
            mPressureSignal.SET_XSTEP(1, 1);
            
            mPressureLimitSignal = mPressureCollection.AddSignal(Strings.NameVacuumPressureLimit, System.Drawing.Color.Red);
            mPressureLimitSignal.SET_XSTEP(1, 1);
            // One point per second of the timeout: with the defaults, 60 points at 55.
            for (Int32 i = 0; i < mTimeout; i++)
                mPressureLimitSignal.AddDataPointY(mVacuumPressureLimit);

            mTimer = new System.Threading.Timer(OnTimer);

            TestResult.SET_PROGRESS(0, 1, 0);

            if (!mDirectConnection)
            {
                // Applies only when going through the pump: the revision strings are compared as
                // text against A.06.12, and an older revision aborts before any driver is created.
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

                case ProcedureStep.CheckAmbientPressure:
                    // A single reading decides this step: with the default limit of 500, a reading
                    // of 520 passes and moves on, while 480 aborts with the limit in the comment.
                    Int32 pressure = mDriver.GetPressure();
                    mAmbientPressureValue.SET_VALUE = pressure.ToString();
                    mAmbientPressureValue.SET_ISVALID = (pressure >= mAmbientPressureLimit);
                    mAmbientPressureValue.Show();
                    if (pressure >= mAmbientPressureLimit)
                    {
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        TestResult.SET_COMMENT = String.Format(Strings.ErrorAmbientPressure, mAmbientPressureLimit);
                        TestAutomation.Abort();
                    }
                    break;

                case ProcedureStep.RunPump:
                    mPumpVoltageValue.SET_VALUE = mPumpVoltage.ToString();
                    mPumpVoltageValue.SET_ISVALID = true;
                    mPumpVoltageValue.Show();
                    // The voltage is recorded in the results and then applied to the pump.
                    mDriver.SetPumpVoltage(mPumpVoltage);

                    // State is reset before monitoring starts, so the first sample below 760
                    // becomes the first minimum.
                    mMonitorCount = 0;
                    mPressure = 760;
                    mDriver.StartMonitor(DegasserDriver.MonitorData.Pressure);

                    mTimerCount = 0;
                    // First tick after one second, then one tick every second.
                    mTimer.Change(1000, 1000);
                    break;

                case ProcedureStep.CheckVacuumPressure:
                    // The timer and the monitor are stopped first, so no later sample can change
                    // mPressure after it is read.
                    mTimer.Change(-1, -1);
                    mDriver.StopMonitor();

                    mVacuumPressureValue.SET_VALUE = mPressure.ToString();
                    // Passes when the lowest pressure is at or below the limit: with the default
                    // of 55, 50 passes and 60 aborts.
                    mVacuumPressureValue.SET_ISVALID = (mPressure <= mVacuumPressureLimit);
                    mVacuumPressureValue.Show();
                    if (mPressure <= mVacuumPressureLimit)
                    {
                        Procedure.PerformNextStep();
                    }
                    else
                    {
                        TestResult.SET_COMMENT = String.Format(Strings.ErrorVacuumPressure, mVacuumPressureLimit);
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
            // Samples are plotted and tracked only while the pump runs; samples arriving in other
            // steps are ignored.
            if (Procedure.CurrentStepIndex == (int)ProcedureStep.RunPump)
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

        private void OnTimer(Object state)
        {
            // Runs on a thread-pool thread once a second; progress shows ticks out of mTimeout,
            // for example 30 of 60 with the default.
            mTimerCount++;

            TestResult.SET_PROGRESS(mTimerCount, mTimeout, 0);
            // The step check means a tick that arrives after the phase has already advanced does
            // not advance it again.
            if (mTimerCount >= mTimeout && Procedure.CurrentStepIndex == (int)ProcedureStep.RunPump)
            {
                Procedure.PerformNextStep();
            }
        }

        #endregion
    }
}
