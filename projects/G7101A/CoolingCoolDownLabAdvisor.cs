/*
 * Runs the cassette cool-down test: it sets up raw signal monitoring on the CE module, starts
 * cassette cooling, and judges the result from streamed temperature data rather than from
 * procedure steps. Initialize opens the RDSIGMON channel, selects signals 25, 26 and 27, reads the
 * global ambient and start temperatures and moves on to CoolCassetteDown. CoolCassetteDown records
 * those inputs and starts cooling and monitoring. From then on each signal packet goes to
 * CoolingPrepareTest_OnSignalData, which builds the plot and passes the test once the cassette has
 * cooled enough, or fails it when the time limit is reached. The finish handler stops monitoring
 * and closes the channel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Windows.Forms;
using G7101A.Resources;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.IO;

namespace G7101A
{
    public class CoolingCoolDownLabAdvisor : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Created by the first packet that arrives during CoolCassetteDown, and reset to null in
        /// Initialize so that a rerun builds a fresh collection.
        /// </summary>
        private SIGNALCOLLECTION _SigColCoolDown;

        /// <summary>
        /// Both are copied from global entries in Initialize; a missing entry or one that isn't a
        /// double makes the cast throw there.
        /// </summary>
        private double _AmbientTemp;
        private double _StartTemperature;   //Filled  in step 0

        public CoolingCoolDownLabAdvisor()
        {
            IsTest = true;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
            OnSignalData += new EventHandler<ComponentDataEventArgs>(CoolingPrepareTest_OnSignalData);
        }

        private void CoolingPrepareTest_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData data = e.Data as LCSignalData;

            // Packets that arrive when no test is running are dropped before the lock is taken.
            if (!TestAutomation.IsRunning)
            {
                return;
            }

            // _LockFinishTest makes packet evaluation exclusive with any other holder of the same
            // lock, so two packets can't be judged at the same time.
            lock (_LockFinishTest)
            {

                switch (Procedure.CurrentStepIndex)
                {
                    case (int)ProcedureSteps.CoolCassetteDown:

                        // The first packet in this step only creates the collection and its three
                        // signals and then returns, so its data points are not recorded.
                        if (_SigColCoolDown == null)
                        {
                            _SigColCoolDown = TestResult.SIGNALCOLLECTIONS.Add(Strings.CoolingSystemTemperatureSignals);
                            _SigColCoolDown.X_LABEL = Strings.TimeInSeconds;
                            _SigColCoolDown.Y_LABEL = Strings.TempInDegC;

                            _SigColCoolDown.SET_GRAPH_YAXIS_SCALE(-10.0, 50.0);

                            _SigColCoolDown.AddSignal(Strings.ActualCassetteTemperature, Color.Green);
                            _SigColCoolDown.AddSignal(Strings.ActualPeltierColdSideTemp, Color.Blue);
                            _SigColCoolDown.AddSignal(Strings.ActualPeltierHotSideTemp, Color.Red);
                            return;
                        }

                        int signal;
                        // IDs 25, 26 and 27 map to indexes 0, 1 and 2, matching the AddSignal
                        // order above (cassette, cold side, hot side); packets with other IDs are
                        // ignored.
                        switch (data.SignalID)
                        {
                            case 25:
                                signal = 0;
                                break;
                            case 26:
                                signal = 1;
                                break;

                            case 27:
                                signal = 2;
                                break;

                            default:
                                return;
                        }

                        if (data.Scale > 1.0)
                        {
                            //The reported scale is in fact the ReverseScale !!
                            //Thus a Scale of 10 is 0.1 (1/10)
                            data.Scale = 1.0 / data.Scale;
                            //There is a risk that this causes rounding errors in the
                            //double data.ScaledDataPoints as well as the float[] data.DataPoints
                        }

                        // Each signal's x step is set once, from the first packet recorded for it:
                        // Interval divided by 1000, so an Interval of 500 gives 0.5 s per point.
                        if (!_SigColCoolDown.SIGNALS[signal].X_STEPSpecified)
                        {
                            _SigColCoolDown.SIGNALS[signal].SET_XSTEP(0, data.Interval / 1000.0);   //x-axis in seconds
                        }

                        _SigColCoolDown.SIGNALS[signal].AddDataPointsY(data.ScaledDataPoints);

                        // Evaluation waits until all three signals hold data, but elapsed time and
                        // temperature drop come from signal 0 alone.
                        if ((_SigColCoolDown.SIGNALS[0].GetSignalDataY() != null)
                            && (_SigColCoolDown.SIGNALS[1].GetSignalDataY() != null)
                            && (_SigColCoolDown.SIGNALS[2].GetSignalDataY() != null))
                        {

                            // numMeas is the index of the latest cassette sample, which is the
                            // number of intervals since the first sample, so validation begins at
                            // the sixth sample.
                            int numMeas = _SigColCoolDown.SIGNALS[0].GetSignalDataY().GetLength(0) - 1;

                            if (numMeas < 5)
                            {
                                //Don't start validate data before 5 sec
                                return;
                            }

                            // Example: an X_STEP of 0.5 and 61 samples give numMeas 60 and 30.0 s
                            // elapsed.
                            double measurementTime = _SigColCoolDown.SIGNALS[0].X_STEP * numMeas;

                            // A CompareTo result of 1 against MaxCoolDownTime is treated as the
                            // elapsed time exceeding the limit, and both values are then recorded
                            // as failing.
                            if (Limits.GetLimitRange("MaxCoolDownTime").CompareTo(measurementTime) == 1)
                            {
                                //Timeout
                                AddNamedValue(
                                    Strings.ElapsedTimeCoolDownCassette,
                                    ConvertDoubleToString(measurementTime),
                                    Strings.Seconds, false, "CoolingCoolDownTime", Limits.GetLimitRange("MaxCoolDownTime"));

                                AddNamedValue(
                                    Strings.CassetteTemperatureDrop,
                                    ConvertDoubleToString(_StartTemperature - _SigColCoolDown.SIGNALS[0].GetSignalDataY()[numMeas]),
                                    Strings.DegreeCelsius, false, "CoolingCoolDownTemp", Limits.GetLimitRange("CoolDownDeltaTemp"));

                                // A timeout aborts here; the delta check below is not run on the
                                // same packet.
                                AbortTest(Strings.TimeoutCoolingDownCassette, TESTSTATUS.Failed);
                                return;
                            }

                            // The drop is the start temperature minus the latest cassette sample,
                            // e.g. 25.0 minus 19.5 gives 5.5, and a CompareTo result of 0 against
                            // CoolDownDeltaTemp passes. If neither check settles the test, the
                            // packet only adds data and the next packet is checked again.
                            if (Limits.GetLimitRange("CoolDownDeltaTemp").CompareTo(
                                _StartTemperature - _SigColCoolDown.SIGNALS[0].GetSignalDataY()[numMeas]) == 0)
                            {
                                //Temperature have lowered enough
                                AddNamedValue(
                                    Strings.ElapsedTimeCoolDownCassette,
                                    ConvertDoubleToString(measurementTime),
                                    Strings.Seconds, true, "CoolingCoolDownTime", Limits.GetLimitRange("MaxCoolDownTime"));

                                AddNamedValue(
                                    Strings.CassetteTemperatureDrop,
                                    ConvertDoubleToString(_StartTemperature - _SigColCoolDown.SIGNALS[0].GetSignalDataY()[numMeas]),
                                    Strings.DegreeCelsius, true, "CoolingCoolDownTemp", Limits.GetLimitRange("CoolDownDeltaTemp"));

                                SetTestInformation(Strings.CassetteTempCoolDownValueOK);
                                TestAutomation.Finish(TESTSTATUS.Passed);
                            }
                        }
                        break;
                }
            }
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        protected override void Start()
        {
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Monitoring is stopped and the signal selection removed before the channel is closed.
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            CalculateAndSetTestProgress(true);
        }

        private enum ProcedureSteps
        {
            Initialize = 0,
            CoolCassetteDown = 1,
        }

        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:

                    _SigColCoolDown = null;

                    // If the channel can't be opened, the test aborts and never reaches
                    // CoolCassetteDown, so no cooling commands are sent.
                    if (!Instrument.OpenChannel(CEModule, "RDSIGMON"))
                    {
                        //Unable to open channel
                        AbortTest(Strings.UnableOpenRawDataChannel,
                            TESTSTATUS.AbortedbySystem);
                    }
                    else
                    {

                        //Acquire signals
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                        // Monitoring is switched off before the signal set and timing are changed,
                        // and it is switched on again only at the end of CoolCassetteDown.
                        Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 25,26,27");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");

                        // AmbientTemperature is written by CheckAmbientTemp only when that test
                        // passes; CoolDownPerformanceStartTemperature must also already be
                        // present.
                        _AmbientTemp = (double)Automation.GetGlobalInformation("AmbientTemperature");
                        _StartTemperature = (double)Automation.GetGlobalInformation("CoolDownPerformanceStartTemperature");
                        Procedure.PerformNextStep();
                    }

                    break;

                case (int)ProcedureSteps.CoolCassetteDown:

                    AddNamedValue(
                        Strings.AmbientTemperature,
                        ConvertDoubleToString(_AmbientTemp),
                        Strings.DegreeCelsius, true);

                    AddNamedValue(
                        Strings.StartTemperature,
                        ConvertDoubleToString(_StartTemperature),
                        Strings.DegreeCelsius, true);

                    // The setpoint, control enable and analysis enable are sent before monitoring
                    // starts; after this step the signal handler decides the outcome.
                    Instrument.SendCommand(CEModule, "~CASSETTETEMPERATURE 5");
                    Instrument.SendCommand(CEModule, "CASSETTETEMPERATURECONTROL 1");
                    Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
                    break;

            }
        }

        /// <summary>Reads the peltier element temperatures from the instrument.</summary>
        /// <param name="coldSide">Returns the measured value of cold side pelier element in degC.</param>
        /// <param name="hotSide">Returns the measured value of hot side peltier element in degC.</param>
        /// <returns>True if operation is successfull, otherwise False.</returns>
        private bool ReadPeltierTemperatures(out double coldSide, out double hotSide)
        {
            // If the first parse fails, TryParse sets coldSide to 0 while hotSide keeps
            // double.MaxValue.
            coldSide = double.MinValue;
            hotSide = double.MaxValue;

            if ((Instrument == null) || (ModuleUnderTest == null))
            {
                return false;
            }

            // The query goes to ModuleUnderTest, not CEModule.
            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "ACT:PELTIERTEMPERATURE?");

            if (reply.IsAcceptedCommand)
            {
                string[] res = reply.Reply.Split(new char[] { ',', });

                // The reply must split on commas into exactly two fields, each parsed with the
                // invariant culture: "12.5,40.1" yields 12.5, 40.1 and true, while "12,5,40,1"
                // gives four fields and returns false.
                if (res.Length == 2)
                {
                    if (double.TryParse(res[0],
                        System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out coldSide))
                    {
                        return double.TryParse(res[1],
                            System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture,
                        out hotSide);
                    }
                }
            }
            return false;
        }
    }
}
