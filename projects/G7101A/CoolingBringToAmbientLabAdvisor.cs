/*
 * Drives the cassette temperature toward a start set point and waits until the cooling system
 * reaches its start condition. Procedure_NextStep builds a three-signal graph and derives the set
 * point from the Peltier and cassette temperatures. It then starts raw monitoring of signals 25,
 * 26 and 27, sends the set point and blocks on _WaitForTemperature. The event handler releases
 * that wait on code 00129. The signal handler plots samples and finishes or aborts the test from
 * the Peltier cold-minus-hot difference and the elapsed time. When the test finishes, monitoring
 * is stopped and the channel is closed.
 */
using System;
using System.Drawing;
using System.Globalization;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System.Diagnostics;
using Agilent.TMFramework.InstrumentIO;
using G7101A.Resources;
using System.Threading;

namespace G7101A
{
    public class CoolingBringToAmbientLabAdvisor : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Only one step exists, so both handlers act only while Procedure.CurrentStepIndex is 0.
        /// </summary>
        enum ProcedureSteps
        {
            BringToAmbient
        }

        private SIGNALCOLLECTION _SigColBringToAmbient;


        /// <summary>
        /// Read from the global "AmbientTemperature" entry each time the step starts.
        /// </summary>
        private double _AmbientTemp;
        /// <summary>
        /// Set point sent with CASSETTETEMPERATURE: the mean of the Peltier hot and cold readings,
        /// lowered by 1 when the cassette already reads within 1 degree of it; it is also published
        /// as the global "CoolDownPerformanceStartTemperature".
        /// </summary>
        private double _CoolDownStartTemperature;
        /// <summary>
        /// Latched true once event 00129 is handled, so a repeated event is ignored; cleared again
        /// at the start of the step.
        /// </summary>
        private bool _CassetteTempReachedAmbient;

        /// <summary>
        /// Set by the event handler when code 00129 arrives, or by the signal handler on timeout or
        /// pass, to release the wait in Procedure_NextStep.
        /// </summary>
        AutoResetEvent _WaitForTemperature;
        /// <summary>
        /// Taken just before the wait begins; the signal handler measures elapsed time from here
        /// against "MaxTimeReachStartCond".
        /// </summary>
        DateTime _StartedAtTimeStamp;

        /// <summary>
        /// True from the start of the step until a CompleteMonitorInfo or SampleMonitorInfo record
        /// is seen; until then SampleMonitorData records are dropped.
        /// </summary>
        bool _IgnoreSignals = false;
        public CoolingBringToAmbientLabAdvisor()
        {
            IsTest = true;

            _WaitForTemperature = new AutoResetEvent(false);

            // These handlers are attached once per instance; Procedure_NextStep is attached later,
            // when automation initializes.
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
            OnSignalData += new EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(CoolingBringToAmbient_OnSignalData);
            OnEvent += new EventHandler<ComponentDataEventArgs>(CoolingBringToAmbient_OnEvent);
        }

        void CoolingBringToAmbient_OnEvent(object sender, ComponentDataEventArgs e)
        {

            // The three guards limit the reaction to the BringToAmbient step, to a running test,
            // and to the first 00129 event.
            if (Procedure.CurrentStepIndex != (int)ProcedureSteps.BringToAmbient) return;

            if (!TestAutomation.IsRunning) return;

            if (_CassetteTempReachedAmbient == true) return;

            LCEventData lcEvent = e.Data as LCEventData;

            // EventType is upper-cased, so "es" and "ES" both match; Code must equal "00129"
            // exactly.
            if (lcEvent.EventType.ToUpper() == "ES" && lcEvent.Code == "00129")
            {
                System.Diagnostics.Debug.WriteLine("00129 received");
                SetTestInformation(G7101A.Resources.Strings.CassetteTempReachedAmbient);
                // Cassette temperature control is switched off before the flag is set and
                // Procedure_NextStep is released; that method sends the same command again after
                // its wait.
                Instrument.SendCommand(CEModule, "CASSETTETEMPERATURECONTROL 0");
                _CassetteTempReachedAmbient = true;
                _WaitForTemperature.Set();
            }
        }

        void CoolingBringToAmbient_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData lcSignal = e.Data as LCSignalData;
            System.Diagnostics.Debug.WriteLine("OnSignalData ID: " + lcSignal.SignalID.ToString());
            if (!TestAutomation.IsRunning) return;
            
            // Holding _LockFinishTest makes the limit checks and the Finish or AbortTest calls
            // below run for one signal record at a time.
            lock (_LockFinishTest)
            {
                switch ((ProcedureSteps)Procedure.CurrentStepIndex)
                {
                    case ProcedureSteps.BringToAmbient:
                        {
                            int sigCollIndex;
                            // IDs 25, 26 and 27 map to slots 0, 1 and 2, which Procedure_NextStep
                            // created in the order cassette, Peltier cold side, Peltier hot side;
                            // other IDs are ignored.
                            if (lcSignal.SignalID == 25) sigCollIndex = 0;
                            else if (lcSignal.SignalID == 26) sigCollIndex = 1;
                            else if (lcSignal.SignalID == 27) sigCollIndex = 2;
                            else return; 

                            // A scale above 1 is inverted into a multiplier, e.g. 100 becomes
                            // 0.01; a scale of 1 or less is kept as it is.
                            if (lcSignal.Scale > 1.0)
                            {
                                lcSignal.Scale = 1.0 / lcSignal.Scale;
                            }
                            // no x_step exists
                            if (!_SigColBringToAmbient.SIGNALS[sigCollIndex].X_STEPSpecified)
                            {
                                // The x step is set once per signal from the record's Interval
                                // divided by 1000, e.g. Interval 500 gives an x step of 0.5.
                                _SigColBringToAmbient.SIGNALS[sigCollIndex].SET_XSTEP(0, (lcSignal.Interval / 1000.0));
                            }
                            if (lcSignal.RecordType == LCSignalDataBase.RecordTypes.CompleteMonitorInfo || lcSignal.RecordType == LCSignalDataBase.RecordTypes.SampleMonitorInfo)
                            {
                                _IgnoreSignals = false;
                            }

                            // Only SampleMonitorData records that carry points are plotted, and
                            // only after _IgnoreSignals has been cleared by an info record.
                            if ((_IgnoreSignals == true) || (lcSignal.RecordType != LCSignalDataBase.RecordTypes.SampleMonitorData)
                                    || lcSignal.DataPoints.Count == 0) return;

                            _SigColBringToAmbient.SIGNALS[sigCollIndex].AddDataPointsY(lcSignal.ScaledDataPoints);

                            // No decision is made until all three signals hold data.
                            if ((_SigColBringToAmbient.SIGNALS[0].GetSignalDataY() == null) || (_SigColBringToAmbient.SIGNALS[1].GetSignalDataY() == null) || (_SigColBringToAmbient.SIGNALS[2].GetSignalDataY() == null)) return;

                            int iPelt1 = _SigColBringToAmbient.SIGNALS[0].GetSignalDataY().GetLength(0) - 1;
                            int iPelt2 = _SigColBringToAmbient.SIGNALS[1].GetSignalDataY().GetLength(0) - 1;
                            int iPelt3 = _SigColBringToAmbient.SIGNALS[2].GetSignalDataY().GetLength(0) - 1;

                            // The index checks require at least 3 cassette points and at least 6
                            // points on each Peltier signal.
                            if ((iPelt1 < 2) || (iPelt2 < 5) || (iPelt3 < 5))
                                return;

                            // The latest cold-side value minus the latest hot-side value; e.g.
                            // cold 22.0 and hot 25.5 give -3.5, which is compared with the
                            // PeltHotColdDev range.
                            double PeltierHotColdDev = (_SigColBringToAmbient.SIGNALS[1].GetSignalDataY()[iPelt2] - _SigColBringToAmbient.SIGNALS[2].GetSignalDataY()[iPelt3]);

                            TimeSpan r = DateTime.Now - _StartedAtTimeStamp;
                            // A nonzero CompareTo of the elapsed seconds against the
                            // MaxTimeReachStartCond range releases the wait and aborts the test as
                            // Failed.
                            if(Limits.GetLimitRange("MaxTimeReachStartCond").CompareTo(r.TotalSeconds)!=0)
                            {
                                _WaitForTemperature.Set();
                                AbortTest(G7101A.Resources.Strings.TimeoutStartingCoolingTest, TESTSTATUS.Failed);
                            }
                            // A CompareTo result of 0 for the deviation passes the test: the wait
                            // is released and the test is finished as Passed.
                            if (Limits.GetLimitRange("PeltHotColdDev").CompareTo(PeltierHotColdDev) == 0)
                            {
                                _WaitForTemperature.Set();
                                SetTestInformation(G7101A.Resources.Strings.StartConditionCoolingTestReached);
                                TestAutomation.Finish(TESTSTATUS.Passed);
                            }
                            break;
                        }
                }
            }
        }

        void Automation_Initializing(object sender, EventArgs e)
        {
            // The handler is attached each time automation raises Initializing, not in the
            // constructor.
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        protected override void Start()
        {
        }

        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Raw signal monitoring is turned off, the monitored signal list is removed and the
            // RDSIGMON channel opened in Procedure_NextStep is closed before progress is updated
            // with true.
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            CalculateAndSetTestProgress(true);
        }

        void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch ((ProcedureSteps)Procedure.CurrentStepIndex)
            {
                case ProcedureSteps.BringToAmbient:
                    {
                        // Both flags are reset first, so a rerun of the step accepts event 00129
                        // again and drops samples until a monitor info record arrives.
                        _CassetteTempReachedAmbient = false;
                        _IgnoreSignals = true;

                        _SigColBringToAmbient = null;
                        // A new collection is added to TestResult on each run of the step; the
                        // three AddSignal calls below fix the slot order the signal handler relies
                        // on.
                        _SigColBringToAmbient = TestResult.SIGNALCOLLECTIONS.Add(G7101A.Resources.Strings.CoolingSystemTemperatureSignals);
                        _SigColBringToAmbient.X_LABEL = G7101A.Resources.Strings.TimeInSeconds;
                        _SigColBringToAmbient.Y_LABEL = G7101A.Resources.Strings.TempInDegC;
                        _SigColBringToAmbient.SET_GRAPH_YAXIS_SCALE(-10.0, 50.0);

                        _SigColBringToAmbient.AddSignal(G7101A.Resources.Strings.ActualCassetteTemperature, Color.Green);
                        _SigColBringToAmbient.AddSignal(G7101A.Resources.Strings.ActualPeltierColdSideTemp, Color.Blue);
                        _SigColBringToAmbient.AddSignal(G7101A.Resources.Strings.ActualPeltierHotSideTemp, Color.Red);

                        // Aborting here, or after a failed Peltier read, returns before any
                        // temperature command is sent.
                        if (!Instrument.OpenChannel(CEModule, "RDSIGMON"))
                        {
                            AbortTest(G7101A.Resources.Strings.UnableOpenRawDataChannel, TESTSTATUS.AbortedbySystem);
                            return;
                        }

                        double hotSide;
                        double coldSide;
                        if (!ReadPeltierTemperatures(out coldSide, out hotSide))
                        {
                            AbortTest(G7101A.Resources.Strings.FailedToReadPeltierTemperatures, TESTSTATUS.AbortedbySystem);
                            return;
                        }

                        // The start set point is the Peltier mean, e.g. hot 26.0 and cold 24.0
                        // give 25.0.
                        _CoolDownStartTemperature = (hotSide + coldSide) * 0.5;

                        double cassetteTemp = _CoolDownStartTemperature;
                        
                        LCReplyData createLCreply = Instrument.SendCommand(this.CEModule, "ACT:CASSETTETEMPERATURE?");
                        // If the cassette reply is accepted and parses, a reading within 1 degree
                        // lowers the set point by one, e.g. 25.0 with cassette 25.4 becomes 24.0;
                        // a rejected or unparsable reply leaves the set point unchanged.
                        if (createLCreply.IsAcceptedCommand &&
                            double.TryParse(createLCreply.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out cassetteTemp))
                        {
                            if (System.Math.Abs(_CoolDownStartTemperature - cassetteTemp) < 1.0)
                            {
                                _CoolDownStartTemperature--;
                            }
                        }
                        Automation.AddGlobalInformation("CoolDownPerformanceStartTemperature", _CoolDownStartTemperature);

                        // The unboxing cast requires the global "AmbientTemperature" entry to hold
                        // a double.
                        _AmbientTemp = (double)Automation.GetGlobalInformation("AmbientTemperature");

                        // Set cassette to ambient and start cooling
                        Instrument.SendCommand(CEModule, "CASSETTETEMPERATURECONTROL 1");
                        Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 0");
                        
                        SetTestInformation(G7101A.Resources.Strings.WaitingCassetteAmbient);
                                               
                        _CassetteTempReachedAmbient = false;
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                        // Signals 25, 26 and 27 are removed and then set on the monitor list while
                        // monitoring is off; monitoring is started again only after that.
                        Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM 25,26,27");
                        Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 25,26,27");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");

                        System.Diagnostics.Debug.WriteLine("signalling started");

                        // The cast applies to UPPERLIMIT before the multiply, so an upper limit of
                        // 600.7 seconds gives a 600000 ms wait.
                        int waittime = (int)Limits.GetLimitRange("MaxTimeReachStartCond").UPPERLIMIT * 1000;

                        // The set point is sent with one decimal and invariant culture, e.g. 24.0
                        // gives "CASSETTETEMPERATURE 24.0".
                        string format = string.Format(CultureInfo.InvariantCulture, "CASSETTETEMPERATURE {0:0.0}",_CoolDownStartTemperature);
                        LCReplyData Instrument_SetCassetteMode = Instrument.SendCommand(this.CEModule, format);

                        _StartedAtTimeStamp = DateTime.Now;
                        // Reset comes after monitoring starts and the set point is sent, so a Set
                        // from a handler that ran before this line is discarded.
                        _WaitForTemperature.Reset();
                        // This call blocks until a handler calls Set or the wait time runs out;
                        // running out aborts the test as Failed.
                        if (!_WaitForTemperature.WaitOne(waittime))
                        {
                            AbortTest(G7101A.Resources.Strings.TimeoutStartingCoolingTest, TESTSTATUS.Failed);
                        }

                        if (_CassetteTempReachedAmbient)
                        {
                            SetTestInformation(G7101A.Resources.Strings.CassetteTempReachedAmbient);
                        }

                        // Cassette temperature control is switched off whenever the code reaches
                        // this line, whether the wait ended by event, by signal or by timeout.
                        Instrument.SendCommand(CEModule, "CASSETTETEMPERATURECONTROL 0");
                        break;
                    }
            }
        }

        /// <summary>
        /// Sends ACT:PELTIERTEMPERATURE? to ModuleUnderTest, not CEModule, and accepts only a reply
        /// of exactly two comma-separated numbers, cold side first, e.g. "22.5,26.0"; any other
        /// outcome returns false.
        /// </summary>
        bool ReadPeltierTemperatures(out double coldSide, out double hotSide)
        {
            coldSide = Double.MinValue;
            hotSide = Double.MaxValue;

            if (Instrument == null || ModuleUnderTest == null) { return false; }

            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "ACT:PELTIERTEMPERATURE?");
            if (reply.IsAcceptedCommand)
            {
                string[] values = reply.Reply.Split(new char[] { ',' });

                if (values.Length == 2)
                {
                    if (Double.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out coldSide))
                    {
                        return Double.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out hotSide);
                    }
                }
            }
            return false;
        }
    }
}
