/*
 * Checks the tray temperature sensor by streaming raw signal-monitor data from the CE module and
 * judging the readings. The Initialize step resets state, opens the RDSIGMON channel, configures
 * and starts monitoring, then advances to CheckTrayTempSensor. That step does no work itself; the
 * OnSignalData handler evaluates each sample packet while it is current. Samples accumulate in one
 * plotted signal until the base-class stability check passes, and the last reading is then
 * compared with the ambient temperature. Finishing stops monitoring and closes the channel.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.Xml;
using System;

namespace G7101A
{
    public class TrayTempSensor : G7101AFinalTestBaseClass
    {
        private enum ProcedureSteps
        {
            Initialize = 0,
            CheckTrayTempSensor = 1,
        }
        
        /// <summary>
        /// A packet whose minimum and maximum both equal this value fails the test with the
        /// sensor-not-connected message.
        /// </summary>
        private const int SensorDefectValue = 6257;
        /// <summary>
        /// Set by each evaluated packet and reset in the Initialize step together with
        /// _SigColTrayTempSensor, so a rerun starts with an empty collection.
        /// </summary>
        private bool _StableSystem = false;
        SIGNALCOLLECTION _SigColTrayTempSensor = null;

        public TrayTempSensor()
        {
            IsTest = true;
            TestAutomation.Finished += TestAutomation_Finished;
            Automation.Initializing += Automation_Initializing;
            OnSignalData += CoolingPrepareTest_OnSignalData;
        }

        private void CoolingPrepareTest_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData sigMonData = e.Data as LCSignalData;

            if (TestAutomation.IsRunning == false) return;

            // The lock keeps two packet callbacks from appending data or finishing the test
            // concurrently; the step check inside it drops packets that arrive before or after
            // CheckTrayTempSensor.
            lock (_LockFinishTest)
            {
                if (Procedure.CurrentStepIndex != (int)ProcedureSteps.CheckTrayTempSensor) return;

                if (sigMonData.SignalID != 22) return;
                if (sigMonData.RecordType != LCSignalDataBase.RecordTypes.SampleMonitorData) return;

                if (sigMonData.MinValue == SensorDefectValue && sigMonData.MaxValue == SensorDefectValue)
                {
                    AbortTest(Resources.Strings.TrayTempSensNotConnect, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed);

                    return;
                }

                // The first accepted packet only creates and labels the collection with a single
                // red signal on a -10 to 50 axis; its own data is not plotted, so plotting begins
                // with the next packet.
                if (_SigColTrayTempSensor == null)
                {
                    _SigColTrayTempSensor = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.TemperatureSignals);
                    _SigColTrayTempSensor.X_LABEL = Resources.Strings.TimeInSeconds;
                    _SigColTrayTempSensor.Y_LABEL = Resources.Strings.TempInDegC;
                    _SigColTrayTempSensor.SET_GRAPH_YAXIS_SCALE(-10, 50);
                    _SigColTrayTempSensor.AddSignal(Resources.Strings.TrayTemperatureSensor, System.Drawing.Color.Red);

                    return;
                }

                // A scale above 1 is replaced by its reciprocal, e.g. 4 becomes 0.25.
                if (sigMonData.Scale > 1)
                {
                    sigMonData.Scale = 1 / sigMonData.Scale;
                }

                // The X step is set once, from the first plotted packet's interval in milliseconds
                // converted to seconds, e.g. 500 ms gives 0.5 s.
                if (_SigColTrayTempSensor.SIGNALS[0].X_STEPSpecified == false)
                {
                    _SigColTrayTempSensor.SIGNALS[0].SET_XSTEP(0, sigMonData.Interval / 1000.0);
                }
                
                _SigColTrayTempSensor.SIGNALS[0].AddDataPointsY(sigMonData.ScaledDataPoints);
                _StableSystem = CheckStableValue(_SigColTrayTempSensor.SIGNALS[0].GetSignalDataY(), 0.5, 10);

                // Elapsed time is the index of the last point times the step, e.g. 21 points at
                // 0.5 s give 20 × 0.5 = 10 s.
                int index = (_SigColTrayTempSensor.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
                
                double WaitingTime = _SigColTrayTempSensor.SIGNALS[0].X_STEP * index;
                if (_StableSystem == false)
                {
                    // While the signal is not yet stable, a nonzero CompareTo against
                    // AllowedTimeWaitForStableSystem fails the test with the elapsed time
                    // recorded.
                    if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(WaitingTime) != 0)
                    {
                        AddNamedValue(Resources.Strings.ElapsedTimeWaitStableTrayTemp, ConvertDoubleToString(WaitingTime), Resources.Strings.Seconds, false);
                        AbortTest(Resources.Strings.TimeoutOccuredWaitStableTrayTemp, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed);

                        return;
                    }
                }
                else
                {
                    double TrayTemp = _SigColTrayTempSensor.SIGNALS[0].GetSignalDataY()[_SigColTrayTempSensor.SIGNALS[0].GetSignalDataY().GetLength(0) - 1];

                    double ambientTemp = (double)Automation.GetGlobalInformation("AmbientTemperature");
                    // The signed difference is checked against TrayAmbientDev while the reported
                    // deviation is its absolute value, e.g. tray 21.2 and ambient 22.0 give -0.8
                    // checked and 0.8 reported.
                    if (Limits.GetLimitRange("TrayAmbientDev").CompareTo(TrayTemp - ambientTemp) != 0)
                    {
                        AddNamedValue(Resources.Strings.ActTrayTemp, ConvertDoubleToString(TrayTemp), Resources.Strings.DegreeCelsius, false);
                        AddNamedValue(Resources.Strings.DevAmbientTrayTemp, ConvertDoubleToString(Math.Abs(TrayTemp - ambientTemp)), Resources.Strings.DegreeCelsius, false);
                        AbortTest(Resources.Strings.DevAmbientTrayTempNotOK, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed);

                        return;
                    }
                    else
                    {
                        AddNamedValue(Resources.Strings.ActTrayTemp, ConvertDoubleToString(TrayTemp), Resources.Strings.DegreeCelsius, true);
                        AddNamedValue(Resources.Strings.DevAmbientTrayTemp, ConvertDoubleToString(Math.Abs(TrayTemp - ambientTemp)), Resources.Strings.DegreeCelsius, true);
                        SetTestInformation(Resources.Strings.DevAmbientTrayTempOK);

                        TestAutomation.Finish(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed);
                    }
                }
            }
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        protected override void Start()
        {
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Monitoring is switched off and its signal list removed before the channel is closed.
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");

            CalculateAndSetTestProgress(true);
        }

        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:
                    _SigColTrayTempSensor = null;
                    _StableSystem = false;

                    if (Instrument.OpenChannel(CEModule, "RDSIGMON") == false)
                    {
                        AbortTest(Resources.Strings.UnableOpenRawDataChannel, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem);                       
                        return;
                    }

                    // Monitoring is switched off while signal 22, the same ID the handler filters
                    // on, and the timing are set, and switched on last.
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                    Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 22");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");

                    Procedure.PerformNextStep();

                    break;
                case (int)ProcedureSteps.CheckTrayTempSensor:
                    break;                
            }
        }
    }
}
