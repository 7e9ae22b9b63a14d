/*
 * Runs a final test with two checks: a replenishment check and a preconditioning run with positive
 * and then negative voltage. A postrun follows, and then the recorded voltage trace is evaluated.
 * The step handler runs list 3001 to prepare the system, downloads lists 100, 200 and 400, starts
 * the run with STRT and opens a signal monitor. After that, OnEvent and OnSignalData move the test
 * forward. Flags set by OnEvent decide which signals OnSignalData records, and OnEvent moves to
 * PostRun once both checks report done, starts list 400 on a later status event and moves to
 * DataEvaluation on the postrun param. EvaluateResults checks the positive and negative parts of
 * the voltage trace against the MaxVoltDev limit, and a timeout timer aborts the test if the run
 * stalls.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace G7101A
{
    /// <summary>
    /// Procedure steps to perform replinishment check and voltage test
    /// </summary>
    public class ReproReplenishAndVoltage : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Cast from Procedure.CurrentStepIndex, so the order must match the procedure. PostRun
        /// does no work; the procedure stays there until param 499 arrives in OnEvent.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize,
            ReplenishmentPrec,
            PostRun,
            DataEvaluation
        }

        #region privates

        /// <summary>
        /// Created in the constructor. Its interval is set in Initialize from TimeOutTime in
        /// minutes. It starts in ReplenishmentPrec and stops in EvaluateResults or when the test
        /// finishes.
        /// </summary>
        private System.Timers.Timer _TimeOutTimer;
 
        /// <summary>
        /// Flag if replenishment check is finished
        /// </summary>
        private bool _ReplenishFinished;

        /// <summary>
        /// Flag is preconditioning check is finished
        /// </summary>
        private bool _PrecondFinished;

        /// <summary>
        /// Flag if all COSY lists are finished and we can start the insturment for the 
        /// postrun equilibration time and set analysis to finished
        /// </summary>
        private bool _ReadyToStartPostRun;

        /// <summary>
        /// SIGNALCOLLECTION object for the voltage and current signal
        /// </summary>
        private SIGNALCOLLECTION _SigColVoltAndCurrent;

        /// <summary>
        /// SIGNALCOLLECTION object for the injection pressure signal
        /// </summary>
        private SIGNALCOLLECTION _SigColInj;

        /// <summary>
        /// SIGNALCOLLECTION object for the replenishment signal
        /// </summary>
        private SIGNALCOLLECTION _SigColRepl;

        /// <summary>
        /// 3099 is written into list 3001 and awaited by SendWaitEvent in Initialize. The other
        /// params are written into lists 100, 200 and 400 and matched in OnEvent, where they are
        /// switch labels and must stay distinct.
        /// </summary>
        private const string _CosyListPrepSysEVParam  = "3099";
        private const string _ReplenishFinishedEVParam = "199";
        private const string _PrecFlushStartededEVParam = "200";
        private const string _PrecFlushFinishedEVParam = "201";
        private const string _PrecPosVoltFinishedEVParam = "202";
        private const string _PrecNegVoltFinishedEVParam = "203";
        private const string _PostFinishedEVParam = "499";

        /// <summary>
        /// Flag if we need to evaluate the voltage signal
        /// </summary>
        private bool _EvaluateVoltageSignal;

        /// <summary>
        /// Flag if we need to evaluate the injection pressure
        /// </summary>
        private bool _EvaluateInjectionPressure;

        /// <summary>
        /// Index where the signal changes from positive to negative
        /// </summary>
        private int _VoltSignChangeIndex;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ReproReplenishAndVoltage()
        {
            IsTest = true;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);
            OnEvent += new EventHandler<ComponentDataEventArgs>(ReproReplenishAndVoltage_OnEvent);
            OnSignalData += new EventHandler<ComponentDataEventArgs>(ReproReplenishAndVoltage_OnSignalData);

            // If the timer elapses before it is stopped, the test is aborted.
            _TimeOutTimer = new System.Timers.Timer();
            _TimeOutTimer.Elapsed += _TimeOutTimer_Elapsed;
        }

        /// <summary>
        /// Abort test if timer is elapsed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _TimeOutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this abort can run at
            // the same time as the event and signal handlers.
            AbortTest(Resources.Strings.TimeoutOccuredDuringTestRun, TESTSTATUS.AbortedbySystem);
        }

        /// <summary>
        /// Intialize the voltage and current signal
        /// </summary>
        private void InitializeVoltageCurrentSignal()
        {
            // Created lazily by the first voltage or current packet that arrives while voltage
            // evaluation is on. The voltage signal is added first and the current signal second.
            _SigColVoltAndCurrent = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.HVModuleData);
            _SigColVoltAndCurrent.X_LABEL = Resources.Strings.TimeInSeconds;
            _SigColVoltAndCurrent.AddSignal(Resources.Strings.VoltageInKV, Color.Red);
            _SigColVoltAndCurrent.AddSignal(Resources.Strings.CurrentInUA, Color.Blue);
        }

        /// <summary>
        /// Handles the OnSignalData
        /// </summary>
        /// <remarks>Stores signal data of the voltage, current, replenish level sensor
        /// and the muscle pressure signal</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReproReplenishAndVoltage_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData signal = e.Data as LCSignalData;

            if (!TestAutomation.IsRunning)
                return;

            // A scale above 1 is replaced by its reciprocal before ScaledDataPoints is read. For
            // example, 1000 becomes 0.001, while a scale of 1 or below is left as it is.
            if (signal.Scale > 1)
            {
                signal.Scale = 1 / signal.Scale;
            }

            // Collections are created and data is appended while holding _LockFinishTest.
            lock (_LockFinishTest)
            {
                // These cases match the signal IDs requested with RAWD:CSIGMON:SET 0,1,13,14 in
                // ReplenishmentPrec.
                switch ((int)signal.SignalID)
                {
                    case 0:
                        // Voltage samples are kept only while _EvaluateVoltageSignal is set, which
                        // is from param 201 to param 203. The trace therefore covers the positive
                        // and negative voltage phases that EvaluateResults splits at
                        // _VoltSignChangeIndex.
                        if (_EvaluateVoltageSignal)
                        {
                            if (_SigColVoltAndCurrent == null)
                            {
                                InitializeVoltageCurrentSignal();
                            }

                            if (_SigColVoltAndCurrent.SIGNALS[0].X_STEPSpecified == false)
                            {
                                // The X step is set once, from the first packet, as Interval
                                // divided by 1000. An interval of 10 gives 0.01 per point on the
                                // seconds axis.
                                _SigColVoltAndCurrent.SIGNALS[0].SET_XSTEP(0, signal.Interval / 1000d);
                            }

                            _SigColVoltAndCurrent.SIGNALS[0].AddDataPointsY(signal.ScaledDataPoints);
                        }
                        break;

                    case 1:
                        // Current follows the same rules as voltage and goes to the second signal
                        // of the same collection.
                        if (_EvaluateVoltageSignal)
                        {
                            if (_SigColVoltAndCurrent == null)
                            {
                                InitializeVoltageCurrentSignal();
                            }

                            if (_SigColVoltAndCurrent.SIGNALS[1].X_STEPSpecified == false)
                            {
                                _SigColVoltAndCurrent.SIGNALS[1].SET_XSTEP(0, signal.Interval / 1000d);
                            }

                            _SigColVoltAndCurrent.SIGNALS[1].AddDataPointsY(signal.ScaledDataPoints);
                        }
                        break;

                    case 13:
                        // Replenish-level samples are recorded whenever _ReplenishFinished is
                        // false; param 199 sets it and stops the recording.
                        if (!_ReplenishFinished)
                        {
                            if (_SigColRepl == null)
                            {
                                _SigColRepl = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.Replenishment);
                                _SigColRepl.X_LABEL = Resources.Strings.TimeInSeconds;
                                _SigColRepl.AddSignal(Resources.Strings.ReplenishLevelSensor, Color.LightBlue);
                            }

                            if (_SigColRepl.SIGNALS[0].X_STEPSpecified == false)
                            {
                                _SigColRepl.SIGNALS[0].SET_XSTEP(0, signal.Interval / 1000d);
                            }

                            _SigColRepl.SIGNALS[0].AddDataPointsY(signal.ScaledDataPoints);
                        }
                        break;

                    case 14:
                        // Injection pressure is recorded only from param 200 to param 201, during
                        // the preconditioning flush.
                        if (_EvaluateInjectionPressure)
                        {
                            if (_SigColInj == null)
                            {
                                _SigColInj = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.CapillaryFlush);
                                _SigColInj.X_LABEL = Resources.Strings.TimeInSeconds;
                                _SigColInj.AddSignal(Resources.Strings.InjectPressure, Color.Orange);
                            }

                            if (_SigColInj.SIGNALS[0].X_STEPSpecified == false)
                            {
                                _SigColInj.SIGNALS[0].SET_XSTEP(0, signal.Interval / 1000d);
                            }

                            _SigColInj.SIGNALS[0].AddDataPointsY(signal.ScaledDataPoints);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the OnEvent
        /// </summary>
        /// <remarks>Checks if the replenishment, preconditioning and apply vonltage steps
        /// are finished. If this is the case in this method the method to start the analysis is
        /// released and the instrument is going into the postrun period.</remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReproReplenishAndVoltage_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData ev = e.Data as LCEventData;
            Debug.WriteLine("Event: " + ev.Code);
            // Events outside a running test are ignored.
            if (!TestAutomation.IsRunning)
                return;

            // Only after both checks are done and STOP has been sent, the first "ES" event with
            // code "00129" starts the postrun list. The flag is cleared first so that list 400 is
            // started only once.
            if ((_ReadyToStartPostRun) && (ev.EventType.ToUpper() == "ES") && (ev.Code == "00129"))
            {
                _ReadyToStartPostRun = false;
                Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
                var reply = Instrument.SendCommand(CEModule, "STRS 400");
                // If the module rejects STRS 400 or is already busy, the test aborts with the
                // localized reply text.
                if (reply.CodeDescription.Contains("Analysis already in progress") || (reply.IsAcceptedCommand == false))
                {
                    AbortTest(reply.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                }
            }

            if ((ev.EventType.ToUpper() == "EV") && (ev.CodeNumber == 300))
            {
                // The params arrive in run order: the flush starts (200) and finishes (201), then
                // positive voltage ends (202) and negative voltage ends (203). Param 199 reports
                // replenishment done.
                switch (ev.Param)
                {
                    case _ReplenishFinishedEVParam:
                        _ReplenishFinished = true;
                        SetTestInformation(Resources.Strings.ReplenishmentCheckCompleted);
                        break;
                    case _PrecFlushStartededEVParam:
                        _EvaluateInjectionPressure = true;
                        break;
                    case _PrecFlushFinishedEVParam:
                        SetTestInformation(Resources.Strings.PreconditioningFlushCompleted);
                        _EvaluateInjectionPressure = false;
                        _EvaluateVoltageSignal = true;
                        break;
                    case _PrecPosVoltFinishedEVParam:
                        SetTestInformation(Resources.Strings.ApplyingPositiveVoltageCompleted);
                        // Records the last voltage sample index when positive voltage ends; if
                        // 1200 samples are stored, this gives 1199. EvaluateResults uses it as the
                        // boundary between the positive and negative parts.
                        _VoltSignChangeIndex = _SigColVoltAndCurrent.SIGNALS[0].GetSignalDataY().Length - 1;
                        break;
                    case _PrecNegVoltFinishedEVParam:
                        SetTestInformation(Resources.Strings.ApplyingNegativeVoltageCompleted);
                        // Voltage recording stops here, so the trace length at evaluation equals
                        // the number of samples taken up to param 203.
                        _EvaluateVoltageSignal = false;
                        _PrecondFinished = true;
                        break;
                    case _PostFinishedEVParam:
                        SetTestInformation(Resources.Strings.PostrunCompleted);
                        // The postrun param moves the procedure from PostRun to DataEvaluation.
                        Procedure.PerformNextStep();
                        break;
                }

                // This check runs after every code-300 event, so params 199 and 203 may arrive in
                // either order. Clearing both flags first makes the block run only once per run.
                if ((_ReplenishFinished) && (_PrecondFinished))
                {
                    _ReplenishFinished = false;
                    _PrecondFinished = false;
                    _ReadyToStartPostRun = true;
                    // STOP ends the current run, and the procedure moves to PostRun. The postrun
                    // itself starts later, on the status event handled above.
                    Instrument.SendCommand(CEModule, "STOP");
                    Procedure.PerformNextStep();
                }
            }
        }
        
        /// <summary>
        /// Handles the Initializing event
        /// </summary>
        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += new Agilent.LabDeviceToolkit.Xml.TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }
        
        /// <summary>
        /// Set the cassette temperature and enable the analysis
        /// </summary>
        protected override void Start()
        {
            Instrument.SendCommand(CEModule, "CassetteTemperatureControl 1");
            Instrument.SendCommand(CEModule, "CassetteTemperature 20");
            Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
        }

        /// <summary>
        /// Close the signal channel
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Shutdown turns off signal monitoring, removes the monitored IDs and closes the
            // channel, then stops the timer, sends ABRT and stops list 3001, whatever the outcome.
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");

            _EvaluateVoltageSignal = false;
            _TimeOutTimer.Stop();
            Instrument.SendCommand(CEModule, "ABRT");
            Instrument.SendCommand(CEModule, "COSY:STOP 3001");
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Handles the next step event
        /// </summary>
        /// <remarks>Cosy lists are prepared, downlaoded and started. 
        /// After cosy list prep system is finished the signal channel is opened and started
        /// </remarks>
        private void Procedure_NextStep()
        {
            LCReplyData Reply;
            switch ((ProcedureSteps)Procedure.CurrentStepIndex)
            {
                case ProcedureSteps.Initialize:
                    // All flags, collections and the split index are reset, so a rerun starts with
                    // fresh signal collections and no leftover completion state.
                    _ReplenishFinished = false;
                    _PrecondFinished = false;
                    _ReadyToStartPostRun = false;
                    _SigColVoltAndCurrent = null;
                    _SigColInj = null;
                    _SigColRepl = null;
                    _EvaluateVoltageSignal = false;
                    _EvaluateInjectionPressure = false;
                    _VoltSignChangeIndex = 0;

                    //Open bottles for preconditioning 
                    if (ShowMessageBox("Is the electrolyte bottle currently filled with destilled water ?", Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.YesNo) != System.Windows.Forms.DialogResult.Yes)
                    {
                        if (PressVacuumRelease(300))  //wait max 5 minutes
                        {
                            if (ShowMessageBox("Please fill the electrolyte bottle with destilled water ond press 'OK' to continue", Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.Ok) != System.Windows.Forms.DialogResult.OK)
                            {
                                AbortTest(Resources.Strings.AbortedByUserDuringOpeningBottles, TESTSTATUS.AbortedbyUser);
                                break;
                            }
                        }
                        else
                        {
                            AbortTest(Resources.Strings.TimeoutReleaseSysPressVac, TESTSTATUS.AbortedbySystem);
                            break;
                        }

                    }
                    
                    //Activate system pressure
                    CommandReply rep = ActivateSystemPressure(_ActivateSystemPressureTimeLimit );
                    // If the system pressure cannot be activated, the test aborts with the reply
                    // message.
                    if (rep.IsSucceeded == false)
                    {
                        AbortTest(rep.Message, TESTSTATUS.AbortedbySystem);
                        break;
                    }


                    StartTestProgressTimer();

                    // Setting Enabled and then calling Stop leaves the timer stopped with its
                    // interval set. The interval is 60000 times TimeOutTime; for example, "5"
                    // gives 300000 ms, or five minutes.
                    _TimeOutTimer.Enabled = true;
                    _TimeOutTimer.Stop();
                    _TimeOutTimer.Interval = 60000d * ConvertStringToDouble(base.Values["TimeOutTime"].VALUEVAL);

                    //COSY 3001 Prepare System for Cosy analysis
                    SetVialInCosyList(3001, 3, "$Vial", _UsedVialsList["VialD"]); //inl vial
                    // List 3001 gets vial D as inlet and vial A as outlet, and its entry 11 gets
                    // param 3099, which the wait below listens for.
                    SetVialInCosyList(3001, 4, "$Vial", _UsedVialsList["VialA"]); //outl vial
                    ReplaceVarInCosyList(3001, 11, "$ParamNo", _CosyListPrepSysEVParam);

                    //Cosy 100 Flush Replenishment System               
                    SetVialInCosyList(100, 3, "$Vial", _UsedVialsList["VialF"]); //Inl 
                    // List 100 uses each of vials F to J as both inlet and outlet on paired
                    // entries, and entry 13 reports param 199.
                    SetVialInCosyList(100, 4, "$Vial", _UsedVialsList["VialF"]);  //Outl
                    SetVialInCosyList(100, 5, "$Vial", _UsedVialsList["VialG"]); //Inl 
                    SetVialInCosyList(100, 6, "$Vial", _UsedVialsList["VialG"]);  //Outl
                    SetVialInCosyList(100, 7, "$Vial", _UsedVialsList["VialH"]); //Inl 
                    SetVialInCosyList(100, 8, "$Vial", _UsedVialsList["VialH"]);  //Outl
                    SetVialInCosyList(100, 9, "$Vial", _UsedVialsList["VialI"]); //Inl 
                    SetVialInCosyList(100, 10, "$Vial", _UsedVialsList["VialI"]); //Outl
                    SetVialInCosyList(100, 11, "$Vial", _UsedVialsList["VialJ"]); //Inl 
                    SetVialInCosyList(100, 12, "$Vial", _UsedVialsList["VialJ"]); //Outl
                    ReplaceVarInCosyList(100, 13, "$ParamNo", _ReplenishFinishedEVParam);

                    //Cosy 200 Preconditioning with 1M HCl and Electrolyte 
                    SetVialInCosyList(200, 3, "$Inlet", _UsedVialsList["VialD"]); //Inlet
                    // List 200 entries 3, 6 and 8 get inlet and outlet vials. Entries 2, 4, 7 and
                    // 9 get params 200 to 203, which drive the flags in OnEvent.
                    SetVialInCosyList(200, 3, "$Outlet", _UsedVialsList["VialA"]);  //Outlet
                    SetVialInCosyList(200, 6, "$Inlet", _UsedVialsList["VialB"]); //Inlet 
                    SetVialInCosyList(200, 6, "$Outlet", _UsedVialsList["VialC"]);  //Outlet
                    SetVialInCosyList(200, 8, "$Inlet", _UsedVialsList["VialB"]); //Inlet
                    SetVialInCosyList(200, 8, "$Outlet", _UsedVialsList["VialC"]);  //Outlet
                    ReplaceVarInCosyList(200, 2, "$ParamNo", _PrecFlushStartededEVParam);
                    ReplaceVarInCosyList(200, 4, "$ParamNo", _PrecFlushFinishedEVParam);
                    ReplaceVarInCosyList(200, 7, "$ParamNo", _PrecPosVoltFinishedEVParam);
                    ReplaceVarInCosyList(200, 9, "$ParamNo", _PrecNegVoltFinishedEVParam);

                    //Cosy Postrun 400    
                    ReplaceVarInCosyList(400, 6, "$ParamNo", _PostFinishedEVParam);

                    // Only list 3001 is downloaded before the wait, which runs for up to 10000
                    // until the event "00300,3099" arrives.
                    Instrument.CosyLists[3001].Download(CEModule);
                    var replyCosyPrepSys = SendWaitEvent(CEModule, "cosy:strt 3001", 10000, new string[] { "00300," + _CosyListPrepSysEVParam });

                    if (CheckForTimeout(replyCosyPrepSys))
                    {
                        // On timeout list 3001 is stopped before the test is aborted.
                        Instrument.SendCommand(CEModule, "Cosy:stop 3001");
                        AbortTest(Resources.Strings.TimeoutOccuredWhilePreparingInstrument, TESTSTATUS.AbortedbySystem);
                    }
                    else if (replyCosyPrepSys.IsAcceptedCommand == false)
                    {
                        AbortTest(replyCosyPrepSys.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                    }
                    else
                    {
                        // Lists 100, 200 and 400 are downloaded only after preparation succeeds.
                        Instrument.CosyLists[100].Download(CEModule);
                        Instrument.CosyLists[200].Download(CEModule);
                        Instrument.CosyLists[400].Download(CEModule);

                        SetTestInformation(Resources.Strings.InstrumentPreparationCompleted);
                        Procedure.PerformNextStep();
                    }                    
                    break;

                case ProcedureSteps.ReplenishmentPrec:
                    // The timeout covers the whole run from here until EvaluateResults or the
                    // test's finish stops it.
                    _TimeOutTimer.Start();

                    Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
                    Reply = Instrument.SendCommand(CEModule, "STRT");
                    if (Reply.CodeDescription.Contains("Analysis already in progress") || (Reply.IsAcceptedCommand == false))
                    {
                        AbortTest(Reply.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                    }

                    // The monitor is set up in order: monitoring off, signal IDs chosen, refresh
                    // rate set, then monitoring on.
                    Instrument.OpenChannel(CEModule, "RDSIGMON");
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                    Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 0,1,13,14"); // set signal ids
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10"); //refresh rate
                    Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
                    break;

                case ProcedureSteps.PostRun:
                    break;
                case ProcedureSteps.DataEvaluation:
                    // Evaluates the voltage samples collected between params 201 and 203.
                    EvaluateResults(_SigColVoltAndCurrent.SIGNALS[0].GetSignalDataY());
                    break;
            }
        }

        /// <summary>
        /// Check signal if Voltage is within the limits
        /// </summary>
        private void EvaluateResults(double[] VoltageValues)
        {
            // With 250, an index found at 40 and a split at 1000, the positive check covers
            // samples 290 to 749.
            int StartMaxVoltDev = 250; // 250 Indexes at the beginning and end of the signal funtion are not evaluated, because of unwanted dip or peak values during the beginning and end
            double MaxPosVolt = ConvertStringToDouble(base.Values["PosVoltage"].VALUEVAL);
            double MaxNegVolt = ConvertStringToDouble(base.Values["NegVoltage"].VALUEVAL);

            // The timer is stopped first so that it cannot abort the test during or after the
            // evaluation.
            _TimeOutTimer.Stop();

            // Finds the first sample whose deviation from PosVoltage makes the MaxVoltDev
            // comparison return 0. If no sample matches, index stays 0.
            int index = 0;
            for (int i = 0; i < VoltageValues.GetLength(0); i++)
            {
                // search the index where the voltage signal has the set value for Positive voltage
                if (Limits.GetLimitRange("MaxVoltDev").CompareTo(MaxPosVolt - VoltageValues[i]) == 0)
                {
                    index = i;
                    break;
                }
            }

            // Every positive-phase sample between the trimmed bounds must stay within MaxVoltDev.
            // If the split index is at most index plus 500, this loop checks nothing.
            for (int i = index + StartMaxVoltDev; i < _VoltSignChangeIndex - StartMaxVoltDev; i++)
            {
                if (Limits.GetLimitRange("MaxVoltDev").CompareTo(MaxPosVolt - VoltageValues[i]) != 0)
                {
                    // The first sample out of range is recorded as a named value and the test
                    // fails; return stops any further checks.
                    AddNamedValue(Resources.Strings.PositiveVoltageDeviation, ConvertDoubleToString(MaxPosVolt - VoltageValues[i]), Resources.Strings.KiloVolt, false);
                    AbortTest(Resources.Strings.DeviationPositiveVoltageNotOK, TESTSTATUS.Failed);
                    return;
                }
            }
            // The negative phase runs from 250 past the split to 250 before the end. With a split
            // at 1000 and 2000 samples, this covers 1250 to 1749.
            for (int i = _VoltSignChangeIndex + StartMaxVoltDev; i < VoltageValues.GetLength(0) - StartMaxVoltDev; i++)
            {
                if (Limits.GetLimitRange("MaxVoltDev").CompareTo(MaxNegVolt - VoltageValues[i]) != 0)
                {
                    AddNamedValue(Resources.Strings.NegativeVoltageDeviation, ConvertDoubleToString(MaxNegVolt - VoltageValues[i]), Resources.Strings.KiloVolt, false);
                    AbortTest(Resources.Strings.DeviationNegativeVoltageNotOK, TESTSTATUS.Failed);
                    return;
                }
            }
            // The test passes only when no sample in either trimmed range fell outside the limit.
            SetTestInformation(Resources.Strings.AllVoltagesOK);
            TestAutomation.Finish(TESTSTATUS.Passed);
        }
    }
}
