/*
 * Runs a two-analysis test on a CE module with a detector. Start switches on cassette temperature
 * control. The Initialize step opens the detector raw-data monitor, fills placeholders in the cosy
 * lists, runs the CE and detector preparation lists (waiting for their finish events) and
 * downloads lists 200, 300 and 400. Each Analysis step sends STRT under a timeout timer. OnEvent
 * logs progress from EV 300 parameters and switches signal capture on and off; OnSignalData
 * appends detector data to one signal per analysis; an ES 00111 event from the CE module stops the
 * timer and advances the procedure.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Xml.Serialization;

namespace G7101A
{
    /// <summary>
    /// Procedure steps are handled in Procedure_NextStep, while device events and signal records
    /// arrive through the OnEvent and OnSignalData handlers wired up in the constructor.
    /// </summary>
    public class ReproPreInjection : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Values match Procedure.CurrentStepIndex, which Procedure_NextStep casts to this enum, so
        /// the order must follow the procedure's steps.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize = 0,
            Analysis_0,
            Analysis_1
        }

        /// <summary>
        /// Armed in StartAnalysis, stopped by the ES 00111 event or on finish; its interval comes
        /// from TestTimeOut in minutes, and elapsing aborts the test.
        /// </summary>
        private Timer _TimeOutTimer;
        /// <summary>
        /// Null until the first CreateSignal of a run; the Initialize step resets it so a new run
        /// builds a fresh collection.
        /// </summary>
        private SIGNALCOLLECTION _SigColInjRep;

        /// <summary>
        /// These strings serve two roles: the start parameter parsed as an int is the cosy list
        /// number (3101, 3102), and each value is written into a list via $ParamNo and later
        /// compared against the Param of incoming events.
        /// </summary>
        private const string _PrepCEStartedEVParam = "3101";         //CosyList = 3101
        private const string _PrepCEFinishedEVParam = "3199";        //CosyList = 3101

        private const string _PrepDADStartedEVParam = "3102";        //CosyList = 3102
        private const string _PrepDADFinishedEVParam = "3198";       //CosyList = 3102

        /// <summary>
        /// These pairs are matched in ReproPreInjection_OnEvent against EV events whose CodeNumber
        /// is 300.
        /// </summary>
        private const string _PrecondStartedEVParam = "201";        //CosyList = 200
        private const string _PrecondFinishedEVParam = "299";       //CosyList = 200

        private const string _InjectStartedEVParam = "301";         //CosyList = 300
        private const string _InjectFinishedEVParam = "399";        //CosyList = 300

        private const string _PostcondStartedEVParam = "401";       //CosyList = 400
        private const string _PostcondFinishedEVParam = "499";      //CosyList = 400

        /// <summary>
        /// True only between the injection-finished and postconditioning-started events;
        /// OnSignalData drops every record while it is false.
        /// </summary>
        private bool _EvaluateSignal;
        /// <summary>
        /// Set by a MonitorStart record; Data records before it are ignored.
        /// </summary>
        private bool _MoniStartRecordReceived;
        /// <summary>
        /// Starts at -1 and is post-incremented per Data record after MonitorStart, so the skip
        /// threshold in OnSignalData counts from there.
        /// </summary>
        private int _RecordCounter;

        //**********************
        //Constructor
        //**********************
        public ReproPreInjection()
        {
            IsTest = true;
            TestAutomation.Finished += TestAutomation_Finished;
            Automation.Initializing += Automation_Initializing;
            OnEvent += ReproPreInjection_OnEvent;
            OnSignalData += ReproPreInjection_OnSignalData;
            // Interval is set in the Initialize step before StartAnalysis first starts the timer.
            _TimeOutTimer = new Timer();
            _TimeOutTimer.Elapsed += _TimeOutTimer_Elapsed;
        }

        //**********************
        //Events
        //**********************
        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_NextStep;
        }

        //**********************
        //Functions
        //**********************
        protected override void Start()
        {
            StartTestProgressTimer();
            Instrument.SendCommand(CEModule, "CassetteTemperatureControl 1");
            Instrument.SendCommand(CEModule, "CassetteTemperature 20");
            Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
        }

        /// <summary>
        /// Stops the timer, aborts the CE module, stops both preparation cosy lists and shuts down
        /// the detector raw-data monitor, whatever state the test ended in.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            _TimeOutTimer.Stop();
            Instrument.SendCommand(CEModule, "ABRT");
            Instrument.SendCommand(CEModule, "COSY:STOP " + _PrepCEStartedEVParam);
            Instrument.SendCommand(DetectorModule, "Cosy:stop " + _PrepDADStartedEVParam);

            Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(DetectorModule, "RDSIGMON");
            CalculateAndSetTestProgress(true);
        }

        private void ReproPreInjection_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData evData = e.Data as LCEventData;

            // Events that arrive after the test stopped are ignored.
            if (!TestAutomation.IsRunning)
                return;

            // Only EV events with code number 300 carry the cosy-list parameters below; other EV
            // events fall to the ES check.
            if (evData.EventType.ToUpper() == "EV" && evData.CodeNumber == 300)
            {
                switch (evData.Param)
                {
                    case _PrecondStartedEVParam:            //Preconditioning started
                        {
                            SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Preconditioning started");

                            break;
                        }
                    case _PrecondFinishedEVParam:           //Preconditioning finished
                        {
                            SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Preconditioning finished");

                            break;
                        }
                    case _InjectStartedEVParam:             //Inject Started
                        {
                            SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Injection started");
                            break;
                        }
                    // Opens capture for this analysis: the signal index is the step index minus
                    // one, so step 1 (Analysis_0) creates signal 0, named "Analysis 1", and the
                    // skip counter restarts at -1.
                    case _InjectFinishedEVParam:            //Inject Finished
                        {
                            SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Injection finished.");
                            SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Analysis started.");

                            CreateSignal(Procedure.CurrentStepIndex - 1);
                            _MoniStartRecordReceived = false;
                            _RecordCounter = -1;
                            _EvaluateSignal = true;

                            break;
                        }
                    // Closes capture and resets the counters so stray records before the next
                    // injection are not stored.
                    case _PostcondStartedEVParam:           //Postconditioning Started
                        {
                            SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Analysis finished.");
                            SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Postconditioning started");

                            _EvaluateSignal = false;
                            _MoniStartRecordReceived = false;
                            _RecordCounter = -1;
                            break;
                        }
                    case _PostcondFinishedEVParam:          //Postconditioning Finished
                        {
                            SetTestInformation(Procedure.CurrentStep.STEPNAME + ": Postconditioning finished");
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            else if (evData.EventType.ToUpper() == "ES" && evData.Code == "00111")
            {
                // ES events from other modules, or during the Initialize step (index 0), must not
                // advance the procedure.
                if (evData.ModuleType != CEModule.ModuleType || Procedure.CurrentStepIndex < 1)
                    return;

                // The timer is stopped before advancing, since the next analysis step restarts it
                // in StartAnalysis.
                _TimeOutTimer.Stop();
                Procedure.PerformNextStep();

            }
        }

        private void ReproPreInjection_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            LCSignalData sigData = e.Data as LCSignalData;

            if (!TestAutomation.IsRunning)
                return;

            if (!_EvaluateSignal)
                return;

            // Serializes signal handling with any other code that takes the same lock.
            lock (_LockFinishTest)
            {
                //Evaluate Signal data
                if (sigData.RecordType == LCSignalData.RecordTypes.MonitorStart)   //9
                {
                    _MoniStartRecordReceived = true;
                }
                else if (sigData.RecordType == LCSignalData.RecordTypes.Data)    //14
                {
                    if (_MoniStartRecordReceived)
                    {
                        // Post-increment compares the old value: counter values -1 through 5 fail
                        // (seven records), so the eighth Data record, at counter 6, is the first
                        // one stored.
                        if (_RecordCounter++ > 5)                //dismiss the first 7 data records
                        {
                            // Only signal 0 from the detector module is stored; other signals
                            // still count toward the skip counter above.
                            if (sigData.SignalID == 0 && sigData.ModuleType == DetectorModule.ModuleType)
                            {
                                if (sigData.Scale != 0.0004768371582031250)
                                    sigData.Scale = 0.0004768371582031250; //set Scale to uV

                                AddDataToSignal(Procedure.CurrentStepIndex - 1, sigData);
                            }
                        }
                    }
                }
            }
        }

        private void _TimeOutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            AbortTest(Resources.Strings.TimeoutOccuredDuringTestRun, TESTSTATUS.AbortedbySystem);
        }

        /// <summary>
        /// The timer starts before STRT, so the timeout covers the whole analysis up to the ES
        /// 00111 event; a rejected STRT, or a reply whose description says an analysis is already
        /// running, aborts the test.
        /// </summary>
        private void StartAnalysis()
        {
            _TimeOutTimer.Start();
            Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
            var resp = Instrument.SendCommand(CEModule, "STRT");
            if (resp.CodeDescription.Contains("Analysis already in progress") || !resp.IsAcceptedCommand)
            {
                AbortTest(resp.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
            }
        }

        private void CreateSignal(int SigNoToCreate)
        {
            // The color table has 14 entries, indices 0 to 13, so a higher signal number throws.
            if (SigNoToCreate > 13)
                throw new Exception("A color definition for the Signal-No " + SigNoToCreate + " does not exist.");

            var ColorArray = new System.Drawing.Color[]{System.Drawing.Color.Red, System.Drawing.Color.Orange, System.Drawing.Color.Yellow,
                                    System.Drawing.Color.Green, System.Drawing.Color.Blue, System.Drawing.Color.Violet,
                                    System.Drawing.Color.Brown, System.Drawing.Color.Black,  System.Drawing.Color.Cyan,
                                    System.Drawing.Color.Magenta , System.Drawing.Color.LimeGreen, System.Drawing.Color.Navy,
                                    System.Drawing.Color.Gray, System.Drawing.Color.WhiteSmoke };


            // The collection is created once per run, on the first analysis, and then shared by
            // both signals.
            if (_SigColInjRep == null)
            {
                _SigColInjRep = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.DetectorSignals);
                _SigColInjRep.X_LABEL = Resources.Strings.TimeInSeconds;
                _SigColInjRep.Y_LABEL = Resources.Strings.MAU;
            }
            // Signals are appended in call order, so AddDataToSignal's index only matches if
            // CreateSignal ran for every earlier analysis.
            _SigColInjRep.AddSignal("Analysis " + (SigNoToCreate + 1), ColorArray[SigNoToCreate]);


        }

        private void AddDataToSignal(int SigNoToAdd, LCSignalData Data)
        {
            // Records with a zero interval are skipped, so no X step of zero is ever set.
            if (Data.Interval == 0)
                return;

            // The X step is set once, from the first stored record, with the interval divided by
            // 1000 to match the seconds axis label.
            if (_SigColInjRep.SIGNALS[SigNoToAdd].X_STEPSpecified == false)
            {
                _SigColInjRep.SIGNALS[SigNoToAdd].SET_XSTEP(0, Data.Interval / 1000);
            }

            _SigColInjRep.SIGNALS[SigNoToAdd].AddDataPointsY(Data.ScaledDataPoints);
        }

        private void Procedure_NextStep()
        {
            // Runs each time the procedure moves to a new step; Initialize itself calls
            // PerformNextStep to enter Analysis_0.
            switch ((ProcedureSteps)Procedure.CurrentStepIndex)
            {
                case ProcedureSteps.Initialize:  //of Cosylist "InitialCondition" and "Analysis"
                    {
                        // Clearing the collection lets CreateSignal build new signals for a second
                        // run.
                        _SigColInjRep = null;                               //if 2nd test run was started the Signal have to be re-created.
                        // Raw-data monitoring is switched off on the CE module before the detector
                        // channel is opened.
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                        Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
                        Instrument.CloseChannel(CEModule, "RDSIGMON");
                        _EvaluateSignal = false;
                        _MoniStartRecordReceived = false;
                        _RecordCounter = -1;
                        // The parameter is in minutes; for example TestTimeOut 5 gives 60000 × 5 =
                        // 300000 ms.
                        _TimeOutTimer.Interval = 60000 * ConvertStringToDouble(Values["TestTimeOut"].VALUEVAL);

                        LCReplyData resp;
                        // Used as the wait limit for each preparation list; PrepareTimeOut 2
                        // allows 120000 ms.
                        var waittime = 60000 * ConvertStringToDouble(Values["PrepareTimeOut"].VALUEVAL);    //from minutes to ms

                        //Open Raw-Data and start it (Monitor for 10 ms)
                        if (Instrument.OpenChannel(DetectorModule, "RDSIGMON") == false)
                        {
                            AbortTest(Resources.Strings.UnableOpenRawDataChannel, TESTSTATUS.AbortedbySystem);
                            break;
                        }
                        else
                        {
                            // Monitoring is turned off before signal 0 and the 10 ms time are set,
                            // then turned back on.
                            resp = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
                            resp = Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:SET 0");
                            resp = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON:TIME 10");
                            resp = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 1");
                        }

                        //Convert Parameter
                        ReplaceVarInCosyList(int.Parse(_PrepCEStartedEVParam), 3,
                            "$ParamNo", _PrepCEStartedEVParam);

                        // Each call fills a placeholder at the given position of a cosy list with
                        // a parameter string or a vial from _UsedVialsList; all must be done
                        // before the lists are downloaded.
                        SetVialInCosyList(int.Parse(_PrepCEStartedEVParam), 9,
                            "$Inlet", _UsedVialsList["VialB"]);

                        SetVialInCosyList(int.Parse(_PrepCEStartedEVParam), 10,
                            "$Outlet", _UsedVialsList["VialC"]);

                        ReplaceVarInCosyList(int.Parse(_PrepCEStartedEVParam), 15,
                            "$ParamNo", _PrepCEFinishedEVParam);

                        ReplaceVarInCosyList(int.Parse(_PrepDADStartedEVParam), 3,
                            "$ParamNo", _PrepDADStartedEVParam);

                        ReplaceVarInCosyList(int.Parse(_PrepDADStartedEVParam), 7,
                            "$ParamNo", _PrepDADFinishedEVParam);

                        ReplaceVarInCosyList(200, 3,
                            "$ParamNo", _PrecondStartedEVParam);

                        // Inlet and outlet share position 4, so both placeholders are filled
                        // there.
                        SetVialInCosyList(200, 4,
                            "$Inlet", _UsedVialsList["VialB"]);

                        SetVialInCosyList(200, 4,
                            "$Outlet", _UsedVialsList["VialA"]);

                        ReplaceVarInCosyList(200, 5,
                            "$ParamNo", _PrecondFinishedEVParam);


                        ReplaceVarInCosyList(300, 3,
                            "$ParamNo", _InjectStartedEVParam);

                        SetVialInCosyList(300, 4,
                            "$Inlet", _UsedVialsList["VialE"]);
                        SetVialInCosyList(300, 4,
                            "$Outlet", _UsedVialsList["VialC"]);
                        SetVialInCosyList(300, 5,
                            "$Inlet", _UsedVialsList["VialB"]);
                        SetVialInCosyList(300, 5,
                            "$Outlet", _UsedVialsList["VialC"]);
                        ReplaceVarInCosyList(300, 6,
                            "$ParamNo", _InjectFinishedEVParam);

                        ReplaceVarInCosyList(400, 3,
                            "$ParamNo", _PostcondStartedEVParam);

                        ReplaceVarInCosyList(400, 5,
                            "$ParamNo", _PostcondFinishedEVParam);


                        // The CE preparation list is downloaded just before it is started.
                        Instrument.CosyLists[int.Parse(_PrepCEStartedEVParam)].Download(CEModule);

                        //Preconditioning Cassette Heater
                        resp = SendWaitEvent(CEModule, "COSY:STRT " + _PrepCEStartedEVParam, (int)waittime, "00300," + _PrepCEFinishedEVParam);
                        // Waits up to waittime for event "00300," plus the finish parameter; on
                        // timeout the running list is stopped before aborting.
                        if (CheckForTimeout(resp))
                        {
                            Instrument.SendCommand(CEModule, "Cosy:stop " + _PrepCEStartedEVParam);     //abort running Cosy-List
                            AbortTest(Resources.Strings.TimeoutOccuredWhilePreparingInstrument, TESTSTATUS.AbortedbySystem);
                            break;
                        }
                        else if (!resp.IsAcceptedCommand)
                        {
                            AbortTest(resp.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                            break;
                        }

                        //Preconditioning DAD
                        Instrument.CosyLists[int.Parse(_PrepDADStartedEVParam)].Download(DetectorModule);

                        resp = SendWaitEvent(DetectorModule, "COSY:STRT " + _PrepDADStartedEVParam, (int)waittime, "00300," + _PrepDADFinishedEVParam);
                        if (CheckForTimeout(resp))
                        {
                            Instrument.SendCommand(DetectorModule, "Cosy:stop " + _PrepDADStartedEVParam);     //abort running Cosy-List
                            AbortTest(Resources.Strings.TimeoutOccuredWhilePreparingDetector, TESTSTATUS.AbortedbySystem);
                            break;
                        }
                        else if (!resp.IsAcceptedCommand)
                        {
                            AbortTest(resp.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                            break;
                        }

                        // The preconditioning, injection and postconditioning lists are downloaded
                        // only after both preparations succeed.
                        Instrument.CosyLists[200].Download(CEModule);
                        Instrument.CosyLists[300].Download(CEModule);
                        Instrument.CosyLists[400].Download(CEModule);

                        SetTestInformation(Resources.Strings.InstrumentPreparationCompleted);
                        // Moves to Analysis_0, which re-enters this method and starts the first
                        // analysis.
                        Procedure.PerformNextStep();
                        break;

                    }
                // Both analysis steps do the same work; each ends when the ES 00111 event advances
                // the procedure.
                case ProcedureSteps.Analysis_0:
                    {
                        StartAnalysis();
                        break;
                    }
                case ProcedureSteps.Analysis_1:
                    {
                        StartAnalysis();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
    }
}
