/*
 * Runs a high-voltage supply power test on a CE module, with an optional external multimeter,
 * across three procedure steps. Procedure_NextStep drives the steps: Initialize prepares a cosy
 * list and the signals, starts raw data monitoring and the multimeter, then starts the list. While
 * _MonitorSignal is set, samples reach the SIGNAL objects from two handlers:
 * HVSupplyPower_OnSignalData for module channels 2 and 6, and Multimeter_DataReceivedEvent for the
 * multimeter. An "00111" event from a G7150 module during MonitorData clears the flag and advances
 * to EvaluateData, which checks power timing, level, stability and leak current against the
 * limits.
 */
using System;
using System.Diagnostics;
using G7101A.Resources;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Analysis;
using System.Drawing;
using G7101A.Resources;

namespace G7101A
{
    public partial class HVSupplyPower : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Values are compared against Procedure.CurrentStepIndex, so their order (0, 1, 2) must
        /// match the order of the procedure steps.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize,
            MonitorData,
            EvaluateData
        };

        /// <summary>
        /// Internal power samples from module signal channel 2; when no multimeter is configured
        /// they are also the power signal that gets evaluated.
        /// </summary>
        SIGNAL _privateData;
        /// <summary>
        /// Power computed from multimeter voltage readings; only created when a MultimeterPort
        /// value exists.
        /// </summary>
        SIGNAL _ExternalData;
        /// <summary>
        /// Leak current samples from module signal channel 6, later cut using indices found in the
        /// internal power signal.
        /// </summary>
        SIGNAL _LeakCurrent;

        //Parameter number used by the cosy list finish event
        const string _CosyFinishEVParam = "4199";        

        /// <summary>
        /// Gate for both data handlers: set after raw data monitoring is configured in Initialize,
        /// cleared on the "00111" event so samples arriving late are dropped.
        /// </summary>
        bool _MonitorSignal;

        /// <summary>
        /// Converts one multimeter voltage reading into the square root of power; set in Initialize
        /// before the measurement starts.
        /// </summary>
        double _MeasureFactor;

        /// <summary>
        /// Created once in Initialize and reused until the test finishes, where it is set back to
        /// null.
        /// </summary>
        Multimeter _Multimeter = null;

        public HVSupplyPower()
        {
            // The step handler is attached later, in Automation_Initializing, not here.
            IsTest = true;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
            OnSignalData += new EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(HVSupplyPower_OnSignalData);
            OnEvent += new EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(HVSupplyPower_OnEvent);
        }        

        /// <summary>
        /// Event code "00111" ends the MonitorData step and hands control to EvaluateData through
        /// Procedure.PerformNextStep.
        /// </summary>
        void HVSupplyPower_OnEvent(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            // The cast yields null for other payload types, and the state checks below dereference
            // it without a null test.
            LCEventData EventData = e.Data as LCEventData;

            //If Test not running then return
            if (TestAutomation.IsRunning != true)
                return;

            //If not correct Instrument or not at correct state return
            if ((Procedure.CurrentStepIndex != (short)ProcedureSteps.MonitorData) || (EventData.ModuleType.StartsWith("G7150") != true))
                return;

            // Every other code is ignored, so monitoring continues until "00111" arrives.
            switch (EventData.Code)
            {
                case "00111":
                    // Cleared before the multimeter is stopped, so any readings still delivered
                    // are rejected by Multimeter_DataReceivedEvent.
                    _MonitorSignal = false;

                    if (_Multimeter != null)
                    {
                        _Multimeter.StopMeasurement();
                        _Multimeter.CloseChannel();
                    }

                    //fire next procedure step
                    Procedure.PerformNextStep();

                    break;
            }

        }



        /// <summary>
        /// Subscribing here instead of in the constructor ties step handling to the automation
        /// initialization.
        /// </summary>
        void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

	    // Called during automation coordinator initialization.
        // Foresee your implementation to acquire external DLL ressources 
        // prior Scheduler is 'IsAvailable'.
        protected override void Start()
        {            
        }

        // Handle test finished event.
        // Foresee your implementation to return external DLL ressources,
        // file handles, or whatever you may want to do on a finished test.
        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {

            // Setting the field to null makes the next Initialize create a new instance and
            // subscribe its data event again.
            if (_Multimeter != null)
            {
                _Multimeter.CloseChannel();
                _Multimeter = null;
            }
            // Closes the raw data channel opened in Initialize, whether or not that step got that
            // far.
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Runs each time the procedure advances; MonitorData does nothing and waits for
        /// HVSupplyPower_OnEvent to advance again.
        /// </summary>
        void Procedure_NextStep()
        {

            CalculateAndSetTestProgress(false);
            switch ((ProcedureSteps)Procedure.CurrentStepIndex)
            {
                case ProcedureSteps.Initialize:

                    // When the cassette is missing the lifters are unloaded and the user confirms
                    // the insert; a failed unload or a dialog result other than OK leaves the step
                    // without advancing.
                    if (!CheckRequiredCassette(AvailableCassettes.HVTestCassette))
                    {
                        if (!UnloadAllLifters())
                            break;

                        if (ShowMessageBox(Strings.PleaseInsertHighVoltageCassette, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok) != System.Windows.Forms.DialogResult.OK)
                        {
                            AbortTest(Strings.AbortedByUserInstallationHighVoltageCassette, TESTSTATUS.AbortedbyUser);
                            break;
                        }
                        SetInsertedCassette(AvailableCassettes.HVTestCassette);
                        
                        SetTestInformation(Strings.UserConfirmedInstallationOfCorrectCassette);
                    }

                    // New SIGNAL objects are added on each run, so X_STEPSpecified starts unset
                    // and the handlers set the time step from the first data they receive.
                    _LeakCurrent = null;
                    _LeakCurrent = TestResult.SIGNALS.Add(Strings.LeakCurrent, Color.Red);
                    _LeakCurrent.Y_LABEL = Strings.CurrentInUA;
                    _LeakCurrent.X_LABEL = Strings.TimeInSeconds;


                    _privateData = null;
                    _privateData = TestResult.SIGNALS.Add(Strings.InternalPower, Color.Red);
                    _privateData.Y_LABEL = Strings.PowerInWatt;
                    _privateData.X_LABEL = Strings.TimeInSeconds;

                    // All placeholders in list 4101 must be replaced before the Download below;
                    // $ParamNo carries the parameter number used by the finish event.
                    SetVialInCosyList(4101, "$Inlet", _UsedVialsList["VialN"]);
                    SetVialInCosyList(4101, "$Outlet", _UsedVialsList["VialO"]);
                    ReplaceVarInCosyList(4101, "$Power", Values["TestPower"].VALUEVAL);
                    ReplaceVarInCosyList(4101, "$Time", Values["TimeToTest"].VALUEVAL);
                    ReplaceVarInCosyList(4101, "$ParamNo", _CosyFinishEVParam);

                    Instrument.CosyLists[4101].Download(CEModule);

                    // The cast to object makes this a reference null check on the lookup result,
                    // without any comparison operator the type might define.
                    if ((object)Values["MultimeterPort"] != null)
                    {
                        // The event is subscribed only when the instance is created, so a repeated
                        // Initialize on the same instance does not add a second handler.
                        if (_Multimeter == null)
                        {

                            if (Values["MultimeterType"].VALUEVAL == "34410A")
                                _Multimeter = new Multimeter34410A(Values["MultimeterPort"].VALUEVAL);
                            else if (Values["MultimeterType"].VALUEVAL == "34401A")
                                _Multimeter = new Multimeter34401A(Values["MultimeterPort"].VALUEVAL);
                            else
                            {
                                // An unknown type aborts before any subscription, leaving
                                // _Multimeter null.
                                AbortTest("Invalid multimeter type specification in testset XML.", TESTSTATUS.Failed);
                                break;
                            }

                            _Multimeter.DataReceivedEvent +=new Multimeter.DateReceivedEventHandler(Multimeter_DataReceivedEvent);
                        }

                        //Add SIGNAL here because of multimeter is not open before
                        _ExternalData = null;
                        _ExternalData = TestResult.SIGNALS.Add(Strings.ExternalPower, Color.Red);
                        _ExternalData.Y_LABEL = Strings.PowerInWatt;
                        _ExternalData.X_LABEL = Strings.TimeInSeconds;


                        // Resistances are read from the test set values; the cassette is in
                        // parallel with the probe chain of ProbeHighRes plus ProbeLowRes.
                        double ResCassette = ConvertStringToDouble(Values["CassetteResistance"].VALUEVAL);


                        double ResProbeHigh = ConvertStringToDouble(Values["ProbeHighRes"].VALUEVAL);
                        double ResProbeLow = ConvertStringToDouble(Values["ProbeLowRes"].VALUEVAL);

                        //Calculate resulution factor 
                        double ResDiv = 1 / ((1 / ResCassette) + 1 / (ResProbeHigh + ResProbeLow));

                        // ResDiv above is the parallel resistance. The reading across ProbeLowRes
                        // is scaled to the full chain voltage and divided by the square root of
                        // ResDiv, so squaring gives V squared over ResDiv. Example: cassette 100,
                        // high 90, low 10 gives ResDiv 50 and factor 100/(10*7.071)=1.414; a 1 V
                        // reading gives 2 W, which is 10 V squared over 50.
                        _MeasureFactor = (ResProbeHigh + ResProbeLow) / (ResProbeLow * System.Math.Sqrt(ResDiv));

                        // Retries opening with a 2000 argument until it succeeds; only a Cancel
                        // result from the dialog ends the loop, aborting and leaving the handler.
                        while (_Multimeter.OpenChannel(2000, Values["MultimeterType"].VALUEVAL) != true)
                        {
                            if (ShowMessageBox("Please make sure the multimeter is switched on and press OK!", UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok) == System.Windows.Forms.DialogResult.Cancel)
                            {                                
                                SetTroubleShootingInfo(new string[] {"Check if Multimeter is connected and switched on"});
                                AbortTest(Strings.FailedToOpenChannelToMultimeter, TESTSTATUS.Failed);
                                return;
                            }

                        }

                        // SCPI setup: DC voltage, 100 samples per trigger, integration over 1
                        // power line cycle.
                        if (_Multimeter.ConfigInstrument(new string[] { "CONF:VOLT:DC", "Sample:COUNT 100", "VOLT:NPLCYCLES 1" }) != true)
                        {
                            SetTroubleShootingInfo(new string[] { "Check if Multimeter is connected and switched on" });
                            AbortTest(Strings.FailedToConfigureTheInstrument, TESTSTATUS.Failed);
                            break;
                        }


                        if (_Multimeter.StartMeasurement(1000) != true)
                        {
                            SetTroubleShootingInfo(new string[] { "Check if Multimeter is connected and switched on" });
                            AbortTest(Strings.FailedToStartMeasurement, TESTSTATUS.Failed);
                            break;
                        }
                    }

                    //Prepare at Raw Data monitoring
                    //Channel 0 external Power (SIGMON 2) --> ANY
                    //Channel 1 free for external counter
                    //Channel 6 CASLC --> CLEAN
                    Instrument.OpenChannel(CEModule, "RDSIGMON");
                    
                    // Monitoring is switched off before the channel set and the interval are
                    // changed, then switched on again.
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                    Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 2,6");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");                    

                    // Set only after the raw data channel is configured, so both data handlers
                    // start adding samples from here on.
                    _MonitorSignal = true;

                    //Enable Analysis
                    Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");


                    //Check if analysis is already started (could happand because of multiple HV tests
                    LCEventData AnalysisState = Instrument.LookupStateMachine(CEModule, "Ready");

                    // If the state machine is not yet at "00109", waits for it for up to 100000; a
                    // timeout aborts the test.
                    if (AnalysisState.Code != "00109")
                    {
                        //Cosy is not in START_CASSETTE_TEMP state
                        //Make step to start                    
                        if (WaitEvent(CEModule, 100000, new string[] { "00109" }) != true)
                        {
                            AbortTest(Strings.FailedToStartAnalysis, TESTSTATUS.Failed);
                            break;
                        }
                    }

                    // Starts list 4101; the reply is rejected when it is not an accepted command
                    // or when its description says an analysis is already running.
                    LCReplyData Reply = Instrument.SendCommand(CEModule, "STRS 4101");

                    if ((Reply.CodeDescription.Contains("Analysis already in progress")) || (Reply.IsAcceptedCommand != true))
                    {
                        AbortTest(Strings.FailedToStartAnalysis, TESTSTATUS.Failed);
                    }
                    
                    // Moves the procedure to MonitorData, where the step waits for the "00111"
                    // event.
                    Procedure.PerformNextStep();
                    break;

                case ProcedureSteps.MonitorData:

                    //Wait until data monitored
                    break;

                case ProcedureSteps.EvaluateData:

                    // With a multimeter the external power is evaluated, otherwise the internal
                    // power; in both cases the leak current is cut using the internal power
                    // signal.
                    if (_Multimeter != null)
                    {
                        // The && skips the leak current check, and its abort, when the power check
                        // has already failed and aborted.
                        if (EvaluateSignal(_ExternalData) && EvaluateLeakCurrent(_LeakCurrent, _privateData))
                        {
                            TestAutomation.Finish(TESTSTATUS.Passed);
                            SetTestInformation(Strings.AllMonitoredValuesAreWithinTheLimits);
                        }
                    }
                    else
                    {
                        if (EvaluateSignal(_privateData) && EvaluateLeakCurrent(_LeakCurrent, _privateData))
                        {
                            TestAutomation.Finish(TESTSTATUS.Passed);
                            SetTestInformation(Strings.AllMonitoredValuesAreWithinTheLimits);
                        }

                    }


                    break;
            }
        }

        /// <summary>
        /// Each reading v is stored as (v * _MeasureFactor) squared, i.e. power in watts.
        /// </summary>
        void Multimeter_DataReceivedEvent(object sender, Multimeter.DataReceivedEventArgs e)
        {
            // Readings are dropped while the test is not running or after monitoring was stopped.
            if (TestAutomation.IsRunning != true)
                return;

            if (_MonitorSignal != true)
                return;

            //Wait until list added to SIGNAL block
            lock (this)
            {

                //Reset of previous monitor data
                if (_ExternalData.X_STEPSpecified != true)
                {
                    _ExternalData.SET_XSTEP(0, e.Interval / 1000.0);
                }


                foreach (double _data in e.Data)
                {
                    _ExternalData.AddDataPointY(_data * _MeasureFactor * (_data * _MeasureFactor));
                }
            }

        }

        /// <summary>
        /// Routes module signal packets by SignalID: 2 goes to the internal power and 6 to the leak
        /// current; other IDs are ignored.
        /// </summary>
        void HVSupplyPower_OnSignalData(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {



            //ignore event in spezial cases by setting _MonitorSignal()
            if (_MonitorSignal != true)
                return;

            //ignore event if Test not running
            if (TestAutomation.IsRunning != true)
                return;

            //Get Signal Data from even argument and convert it
            LCSignalData SignalData = e.Data as LCSignalData;

            // A scale above 1 is turned into its reciprocal, so 1000 becomes 0.001; scales of 1 or
            // less stay as sent.
            if (SignalData.Scale > 1)
            {
                SignalData.Scale = 1.0 / SignalData.Scale;
            }

            // Locks _LockFinishTest and then this; Multimeter_DataReceivedEvent takes only this,
            // so the two handlers serialize writes to the SIGNAL objects.
            lock (_LockFinishTest)
            {
                if (SignalData.SignalID == 2)
                    //Wait until list added to SIGNAL block
                    lock (this)
                    {

                        //Reset of previous monitor data
                        if (_privateData.X_STEPSpecified != true)
                        {
                            _privateData.SET_XSTEP(0, SignalData.Interval / 1000.0);
                        }
                        _privateData.AddDataPointsY(SignalData.ScaledDataPoints);
                    }
                else if (SignalData.SignalID == 6)
                    //Wait until list added to SIGNAL block
                    lock (this)
                    {

                        //Reset of previous monitor data
                        if (_LeakCurrent.X_STEPSpecified != true)
                        {
                            _LeakCurrent.SET_XSTEP(0, SignalData.Interval / 1000.0);
                        }

                        _LeakCurrent.AddDataPointsY(SignalData.ScaledDataPoints);
                    }
            }
        }

        /// <summary>
        /// Finds the on and off edges of a power signal at two thresholds, then checks duration,
        /// rise time, fall time, mean power and stability. Every failure aborts the test before
        /// returning false.
        /// </summary>
        bool EvaluateSignal(SIGNAL SigToEvaluate)
        {
            double TestPower = ConvertStringToDouble(Values["TestPower"].VALUEVAL);

            LIMITRANGE pwrRangeHV = Limits.GetLimitRange("AllowedPowerRange");
            LIMITRANGE pwrRangeStability = Limits.GetLimitRange("AllowedPowerStability");

            //Thresholds: 10% of the test power and lower limit of the allowed power range
            double LimitLowerHigh = TestPower * 0.1;
            // The high threshold is the lower limit of AllowedPowerRange; the low threshold is 10
            // % of TestPower, so a TestPower of 50 gives 5.
            double LimitUpperLow = pwrRangeHV.LOWERLIMIT;

            double[] signalSamples = SigToEvaluate.GetSignalDataY();

            int i;

            //Index until signal is greater the defined limits (low and high)
            int StartIndexHighL = -1;
            int StartIndexLowH = -1;

            //Index until signal is less the defined limits (low and high) (backwards)
            int StopIndexHighL = -1;
            int StopIndexLowH = -1;

            //remove about 10% automaticaly
            int OffsetRemoveSampleSignal = (int)(signalSamples.Length * 0.1);

            // Forward scan: only the first crossing from below to at or above each threshold is
            // kept, and it needs a sample before it, so index 0 is never a start.
            for (i = 1; i < signalSamples.GetLength(0); i++)
            {
                //Find index when signal rises above 10% of power
                if (StartIndexLowH == -1 && (signalSamples[i] >= LimitLowerHigh) && (signalSamples[i - 1] < LimitLowerHigh))
                {
                    StartIndexLowH = i;
                }

                //Find index when signal rises above the lower power limit
                if ((StartIndexHighL == -1) && (signalSamples[i] >= LimitUpperLow) && (signalSamples[i - 1] < LimitUpperLow))
                {
                    StartIndexHighL = i;
                }
            }

            // Backward scan: keeps the last crossing where a sample at or above the threshold is
            // followed by one below it.
            for (i = signalSamples.GetLength(0) - 1; i >= 1; i--)
            {
                //Find index when signal falls below 10% of power
                if (StopIndexLowH == -1 && (signalSamples[i] < LimitLowerHigh) && (signalSamples[i - 1] >= LimitLowerHigh))
                {
                    StopIndexLowH = i;
                }

                //Find index when signal falls below the lower power limit
                if (StopIndexHighL == -1 && (signalSamples[i] < LimitUpperLow) && (signalSamples[i - 1] >= LimitUpperLow))
                {
                    StopIndexHighL = i;
                }
            }

            Debug.WriteLine("StartIndexLow:" + StartIndexLowH.ToString());
            Debug.WriteLine("StartIndexHigh:" + StartIndexHighL.ToString());

            Debug.WriteLine("StopIndexLow:" + StopIndexLowH.ToString());
            Debug.WriteLine("StopIndexHigh:" + StopIndexHighL.ToString());

            //Simple check: no index should result in -1
            if ((StartIndexLowH == -1) || (StartIndexHighL == -1) || (StopIndexHighL == -1) || (StopIndexLowH == -1))
            {
                AbortTest(Strings.AtLeastOneIndexCouldNotBeFound, TESTSTATUS.Failed);
                return false;
            }
                
            

            //Check if signal is inside timing
            if ((StopIndexHighL - StartIndexLowH) < ((ConvertStringToDouble(Values["TimeToTest"].VALUEVAL)) / (SigToEvaluate.X_STEP) * 0.8))
            {
                AbortTest(Strings.SignalRangeTooShort, TESTSTATUS.Failed);
                return false;
            }


            //Calculate Rise time using two Thresholds with respect to first SIGMON 
            //calculate result (in toolkit X_STEP is -1, so (x_int + 1)* x_step to get correct time)
            double RiseTime = (StartIndexHighL - StartIndexLowH) * (SigToEvaluate.X_STEP) + SigToEvaluate.X_STEP;
            double FallTime = (StopIndexLowH - StopIndexHighL) * SigToEvaluate.X_STEP + SigToEvaluate.X_STEP;

            //Check Rising time
            if (Limits.GetLimitRange("MaxSwitchOnTime").CompareTo(RiseTime) != 0)
            {
                AddNamedValue(Strings.CalculatedRiseTime, ConvertDoubleToString(RiseTime), Strings.Seconds, false);
                // Timing failures end with status Done, unlike the missing edge and too short
                // cases above, which use Failed.
                AbortTest(Strings.RiseTimeOutOfLimit, TESTSTATUS.Done);
                return false;
            }
            else
            {
                AddNamedValue(Strings.CalculatedRiseTime, ConvertDoubleToString(RiseTime), Strings.Seconds, true);
            }

            //Check Falling time
            if (Limits.GetLimitRange("MaxSwitchOffTime").CompareTo(FallTime) != 0)
            {
                AddNamedValue(Strings.CalculatedFallTime, ConvertDoubleToString(FallTime), Strings.Seconds, false);
                AbortTest(Strings.FallTimeOutOfLimit, TESTSTATUS.Done);
                return false;
            }
            else
            {
                AddNamedValue(Strings.CalculatedFallTime, ConvertDoubleToString(FallTime), Strings.Seconds, true);
            }

            //Cut samples for mean and stability calculation (remove 10% of the samples after start and before stop of the HIGH threshold)
            double[] subArray = SubArray(signalSamples, StartIndexHighL + OffsetRemoveSampleSignal,
                StopIndexHighL - OffsetRemoveSampleSignal);


            //Get Maximum and Minimum for the power during HIGH theshold   
            Double PowerHigh = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(subArray);
            Double PowerLow = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(subArray);
            Double PowerMean = Agilent.LabDeviceToolkit.Analysis.Math.Mean(subArray);

            bool MeanSuccess = false;
            bool StabilitySuccess = false;


            

            if (pwrRangeHV.CompareTo(PowerMean) == 0)
            {
                MeanSuccess = true;
            }

            // Stability is the peak-to-peak spread of the cut samples, checked against
            // AllowedPowerStability.
            if (pwrRangeStability.CompareTo(System.Math.Abs(PowerHigh - PowerLow)) == 0)
            {
                StabilitySuccess = true;
            }
            
            // Both values are recorded with their pass flags and limit ranges before the combined
            // result is decided.
            AddNamedValue(Strings.MeasuredMeanPower, ConvertDoubleToString(PowerMean), Strings.PowerInWatt, MeanSuccess, "HVPowerMeanVal", Limits.GetLimitRange("AllowedPowerRange"));
            AddNamedValue(Strings.MeasuredPowerStability, ConvertDoubleToString(System.Math.Abs(PowerHigh - PowerLow)) , Strings.PowerInWatt, StabilitySuccess, "HVPowerStabilityVal", Limits.GetLimitRange("AllowedPowerStability"));

            if (MeanSuccess && StabilitySuccess)
            {
                SetTestInformation(Strings.PowerInLimits);
                return true;
            }
            else
            {
                AbortTest(Strings.PowerOutOfLimits, TESTSTATUS.Done);

                return false;
            }
        }


        /// <summary>
        /// Finds the high-voltage on period in SigToGetInterval and checks the minimum and maximum
        /// of LeakCurrToEval over it. Those indices are applied unchanged to the leak current
        /// samples.
        /// </summary>
        bool EvaluateLeakCurrent(SIGNAL LeakCurrToEval, SIGNAL SigToGetInterval)
        {
            int i;

            int StartIndexHigh = -1;
            int StopIndexHigh = -1;

            // The edge threshold is 30 % of the lower limit of AllowedPowerRange; a lower limit of
            // 40 gives 12.
            double LimitUpperLowLC = 0.3 * (Limits.GetLimitRange("AllowedPowerRange").LOWERLIMIT);

            double[] signalSamples = SigToGetInterval.GetSignalDataY();

            /*
             * Offset_from start and stop -> remove 2.5% of the samples back and forth
             * */
            int IndexOffset = (int)(signalSamples.GetLength(0) * 0.025);

            for (i = 1; i < signalSamples.GetLength(0); i++)
            {
                //Find index when signal rises above 30% of the lower power limit
                if (StartIndexHigh == -1 && (signalSamples[i] > LimitUpperLowLC) && (signalSamples[i - 1] < LimitUpperLowLC))
                {
                    StartIndexHigh = i + IndexOffset;
                }

 
            }

            for (i = signalSamples.GetLength(0) - 1; i >= 1; i--)
            {

                //Find index when signal falls below 30% of the lower power limit
                if (StopIndexHigh == -1 && (signalSamples[i] < LimitUpperLowLC) && (signalSamples[i - 1] > LimitUpperLowLC))
                {
                    StopIndexHigh = i - IndexOffset;
                }

            }

            Debug.WriteLine("StartIndexHigh:" + StartIndexHigh.ToString());
            Debug.WriteLine("StopIndexHigh:" + StopIndexHigh.ToString());

            if ((StartIndexHigh == -1) || (StopIndexHigh == -1))
            {
                AbortTest(Strings.AtLeastOneIndexCouldNotBeFound, TESTSTATUS.Failed);
                return false;
            }

            // Start not before stop aborts, so the SubArray calls below get no inverted range.
            if (StartIndexHigh >= StopIndexHigh)
            {
                AbortTest(Strings.LimitStartGreaterStopIndex, TESTSTATUS.Failed);
                return false;
            }

            


            // Both extremes come from the same index range; the leak current array is read twice,
            // once for each.
            double MaxLeakCurrent = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(SubArray(LeakCurrToEval.GetSignalDataY(), StartIndexHigh, StopIndexHigh));
            double MinLeakCurrent = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(SubArray(LeakCurrToEval.GetSignalDataY(), StartIndexHigh, StopIndexHigh));

            LIMITRANGE leakCurrentRange =  Limits.GetLimitRange("MaxLeakCurrent");
            double arcingThreshold = ConvertStringToDouble(Values["ArcingThreshold"].VALUEVAL);
                                                
            bool MinLeakCurrentSucceeded = false;
            bool MaxLeakCurrentSucceeded = false;

            // Both extremes must lie inside the MaxLeakCurrent range to pass.
            if (leakCurrentRange.CompareTo(MinLeakCurrent) == 0)
            {
                MinLeakCurrentSucceeded = true;
            }

            if (leakCurrentRange.CompareTo(MaxLeakCurrent) == 0)
            {
                MaxLeakCurrentSucceeded = true;
            }
                
            AddNamedValue(Strings.MeasuredMaximumLeakCurrent, ConvertDoubleToString(MaxLeakCurrent), "uA", MaxLeakCurrentSucceeded, "HVSupPowrMaxLeak", Limits.GetLimitRange("MaxLeakCurrent"));
            AddNamedValue(Strings.MeasuredMinimumLeakCurrent, ConvertDoubleToString(MinLeakCurrent), "uA", MinLeakCurrentSucceeded, "HVSupPowrMinLeak", Limits.GetLimitRange("MaxLeakCurrent"));

            if (MinLeakCurrentSucceeded && MaxLeakCurrentSucceeded)
            {
                SetTestInformation(Strings.LeakCurrentIsWithinTheLimit);
                return true;
            }
            

            // Reached only after a limit failure; if either extreme exceeds ArcingThreshold in
            // absolute value the abort reports arcing, otherwise a plain limit failure, both with
            // status Done.
            if ((System.Math.Abs(MinLeakCurrent) > arcingThreshold) || (System.Math.Abs(MaxLeakCurrent) > arcingThreshold))
            {
                AbortTest(Strings.ArcingDetected, TESTSTATUS.Done);
            }
            else
            {
                AbortTest(Strings.LeakCurrentIsOutOfLimit, TESTSTATUS.Done);
            }

            return false;
        }


    }
}
