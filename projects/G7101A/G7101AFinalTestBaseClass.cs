/*
 * Base class for the G7101A tests: it hooks into the automation events at construction, checks and
 * prepares the instrument before a test runs, and offers the helpers that the derived tests use.
 * At Activating, the CE and detector module handles are copied from the automation's global
 * information and the approximate runtime is set. At Started, the code polls the CE module's
 * act:nrdy? bitmask, makes the user close the covers, waits for the vial handler, clears vials it
 * cannot account for, waits out an abort state, and only then calls the abstract Start.
 * SendWaitEvent and WaitEvent always add _AbortTestEV to the codes they wait for, and Finishing
 * sends that code to both modules in ~ev commands. Shared state lives in the global-information
 * keys CEModule, DetectorModule and ActualInsertedCassette and in the static UsedVialsList
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;
using System.Threading;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using G7101A.Resources;

namespace G7101A
{
    public abstract class G7101AFinalTestBaseClass : LCBase
    {
        /// <summary>
        /// Not read anywhere in this class; ActivateSystemPressure takes its limit as a parameter
        /// instead.
        /// </summary>
        public const int _ActivateSystemPressureTimeLimit = 700;
        /// <summary>
        /// In seconds; every caller multiplies by 1000 because SendWaitEvent expects milliseconds.
        /// </summary>
        public const int _VialHandlerCommandTimeOut = 40;
        public const int _TrayCommandTimeOut = 15;
        public const int _ValveSwitchTimeOut = 5;
        /// <summary>
        /// Used as a 100-second wait (×1000) and also as both value and maximum in SET_PROGRESS,
        /// which puts the progress at its maximum.
        /// </summary>
        public const int _VialHandlerInitTimeOut = 100;
        public const int _AbortTimeOut = 40;
        public const int _DetectorPrepareTimeOut = 30;

        /// <summary>
        /// Event code added to every wait list by SendWaitEvent and WaitEvent, sent in Finishing,
        /// accepted by CheckForTimeout, and left out of the error log in ErrorEventHandler_OnEvent.
        /// </summary>
        public const string _AbortTestEV = "99999";

        public const int _LampOnTimeOut = 50;

        public const int _StopAnalysisTimeOut = 15;

        /// <summary>
        /// Lock target of the finishing sequence; a string literal is interned, so every instance
        /// locks the same object and finishing runs one test at a time.
        /// </summary>
        public const string _LockFinishTest = "LockFinishTest";
        /// <summary>
        /// Filled in Automation_Activating from global information and null before that; every
        /// instrument command in this class goes to this module or to DetectorModule.
        /// </summary>
        public LC1100Module CEModule;
        public LC1100Module DetectorModule;

        private const bool _IsWaitingForEvent = true;
        public const bool _NucleusScalingBug = true;
        public const double _DetectorAUScale = 2097152;

        //some values
        private DateTime _TestStartTime;
        /// <summary>
        /// Created by StartTestProgressTimer and disposed and reset to null by
        /// StopTestProgressTimer, so a null value means no timer is running.
        /// </summary>
        private System.Threading.Timer _ProgressTimer;

        /// <summary>
        /// Only Automation_Initializing sets this to true; when it is true, TestAutomation_Started
        /// skips all readiness checks.
        /// </summary>
        private bool _isModuleTest = false;

        /// <summary>
        /// Module handles and the runtime are set when Activating fires; the start and finish
        /// handlers then use them, so the handlers depend on Activating having run first.
        /// </summary>
        public G7101AFinalTestBaseClass()
        {
            Automation.Initializing += new EventHandler(Automation_Initializing);
            
            Automation.Activating += new EventHandler(Automation_Activating);

            Automation.Releasing += new EventHandler(Automation_Releasing);

            // Types whose full name contains CleanUpSystemLabAdvisor get neither the start
            // check and preparation, the finish handling nor the instrument error logging.
            if (!this.GetType().FullName.Contains("CleanUpSystemLabAdvisor"))
            {
                // Starting can veto the run by throwing; Started then does the instrument checks
                // and calls Start.
                this.TestAutomation.Starting += new EventHandler<TestStartEventArgs>(TestAutomation_Starting);
                this.TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
                this.TestAutomation.Finishing += new EventHandler<TestFinishEventArgs>(TestAutomation_Finishing);

                OnEvent += new System.EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(ErrorEventHandler_OnEvent);
            }
        }
        
        

        /// <summary>
        /// Reads the test-set value IsModuleTest; spaces are removed and the text is upper-cased,
        /// so " yes " and "Y E S" both count, while "Y" or "true" leave the flag false.
        /// </summary>
        void Automation_Initializing(object sender, EventArgs e)
        {
            if (Values != null && Values["IsModuleTest"] != null)
            {
                if(Values["IsModuleTest"].VALUEVAL.Replace(" ", "").ToUpper() == "YES")
                    _isModuleTest = true;
            }
        }

        /// <summary>
        /// Logs an instrument error as a warning only while the test runs and only for EE events,
        /// skipping the abort code; for example, EventType "ee" with code "1234" logs "Instrument
        /// Error: ee1234; " followed by the localized description.
        /// </summary>
        void ErrorEventHandler_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData data = e.Data as LCEventData;
            if (!this.TestAutomation.IsRunning) return;
            if (data.EventType.ToUpper() == "EE" && data.Code != _AbortTestEV)
            {
                AddLogLine("Instrument Error: " + data.EventType + data.Code + "; " + data.CodeDescriptionLocalized, LOG_CATEGORY.LogWarning);
            }
        }

        //Gets called after the test was executed.
        void TestAutomation_Finishing(object sender, TestFinishEventArgs e)
        {
            lock (_LockFinishTest)
            {
                // The same abort code is on the list of every pending SendWaitEvent and WaitEvent
                // call, and WaitEvent returns false when it sees it.
                Instrument.SendCommand(this.CEModule, "~ev \"V\"," + _AbortTestEV + ",42");
                Instrument.SendCommand(DetectorModule, "~ev \"V\"," + _AbortTestEV + ",42");

                // Switches cassette temperature control on with a setpoint of 20, the same pair of
                // commands that TestAutomation_Started sends.
                Instrument.SendCommand(CEModule, "CassetteTemperatureControl 1");  
                Instrument.SendCommand(CEModule, "CassetteTemperature 20");

                // Makes sure no progress callback keeps firing after the test has finished.
                StopTestProgressTimer();
            }
        }

        //Gets called before the test starts: only the test set's first test finds the modules, in
        //its steps; any other test without them (started alone) does not start.
        void TestAutomation_Starting(object sender, TestStartEventArgs e)
        {
            // InitializeTestset is exempt because it is the test that finds the modules; any other
            // test throws BeforeStartFailedException when either handle is missing.
            if (!(this is InitializeTestset) && (Automation.GetGlobalInformation("CEModule") == null || Automation.GetGlobalInformation("DetectorModule") == null))
                throw new BeforeStartFailedException(Resources.Strings.ErrorFindingDevices);
        }

        //Gets called after the test was selected by the user for execution.
        void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            // Without both module handles from Activating (the first test, which finds them in its
            // steps), Start is never called.
            if (Automation.GetGlobalInformation("CEModule") == null || Automation.GetGlobalInformation("DetectorModule") == null)
				return;

            // Module tests skip the whole readiness block below and go straight to Start.
            if (IsModuleTest == false)
            {
                Instrument.SendCommand(CEModule, "CassetteTemperatureControl 1");
                Instrument.SendCommand(CEModule, "CassetteTemperature 20");

                LCReplyData res = Instrument.SendCommand(CEModule, "act:nrdy?");
                // The reply is an integer bitmask of not-ready reasons; Int32.Parse throws if the
                // reply is not a plain integer.
                int nrdyRes = Int32.Parse(res.Reply);
                Debug.WriteLine(nrdyRes);

                // A value of 0 means no not-ready bit is set, so the test starts at once and none
                // of the vial handler or cover checks run.
                if (nrdyRes == 0)
                {
                    AddLogLine("Instrument is ready", LOG_CATEGORY.LogMessage);
                    Start();
                    return;
                }
                else
                {
                    AddLogLine("Waiting till the instrument is ready", LOG_CATEGORY.LogWarning);
                }

                //*** Activate cassette temperature mesurement, if it is not yet switched on. ***

                if ((nrdyRes & (int)Math.Pow(2, 17)) > 0)//CE Analysis no.17 (Bit pos. startet at 0)
                {
                    // The enable command is sent only when bit 17 is set in the mask.
                    Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");//Switch On
                }

                //*** Make sure all covers are closed. ***
                if (!MakeSureTopCoverIsClosed())
                    return;

                if (!MakeSureTrayDoorIsClosed())
                    return;


                //*** Init VialHandler ***
                LCEventData lookupStateMachine = Instrument.LookupStateMachine(CEModule, "VialHandler");
                // Init runs only when the state machine reports Off or Error.
                if (lookupStateMachine.Code == "15090" || lookupStateMachine.Code == "15092")
                { // VialHandler.Off = 15090, VialHandler.Error = 15092
                    // Bit 8 clear: the init script runs on a channel named TR, which is opened
                    // before the call and closed after it. Bit 8 set: the code waits instead for
                    // any of the listed states.
                    if ((nrdyRes & (int)Math.Pow(2, 8)) == 0)	// No VHS Running
                    {
                        Instrument.OpenChannel(CEModule, "TR");
                        Instrument.SendCommandEx(CEModule, "call DeviceVialHandlerInit", "TR");
                        Instrument.CloseChannel(CEModule, "TR");
                    }
                    else
                        // Waith 100 ready. VHS Running
                        if (!WaitEvent(CEModule, _VialHandlerInitTimeOut * 1000, "15091", "15092", "15093", "15094", "15096"))
                        {
                            AbortTest(Resources.Strings.TimeoutInitVialhandler, TESTSTATUS.AbortedbySystem);
                            return;
                        }
                }
                // Looked up again because the init or the wait above may have moved the state
                // machine into Barcode, which needs its own wait.
                lookupStateMachine = Instrument.LookupStateMachine(CEModule, "VialHandler");
                if (lookupStateMachine.Code == "15096") // VialHandler.Barcode = 15096
                {
                    // Waith 100 ready

                    if (!WaitEvent(CEModule, _VialHandlerInitTimeOut * 1000, "15091", "15092", "15093", "15094"))
                    {
                        AbortTest(Resources.Strings.TimeoutInitVialhandler, TESTSTATUS.AbortedbySystem);
                        return;
                    }
                }

                Debug.WriteLine("VialHandler is ready");

                // Repeats until bits 12 and 13 are both clear; after each user OK the covers are
                // checked again and the code waits for VialHandler.Ready (15091) before it polls
                // the mask again.
                while (true)
                {
                    res = Instrument.SendCommand(CEModule, "act:nrdy?");
                    nrdyRes = Int32.Parse(res.Reply);

                    // Abort if a vial is in the tray without being detected. Vial 100 or 101 could be in tray.
                    if ((nrdyRes & (int)Math.Pow(2, 13)) > 0 || (nrdyRes & (int)Math.Pow(2, 12)) > 0)
                    {
                        // Cancel in the dialog aborts the test; OK leads to another pass of the
                        // loop.
                        AddLogLine(Resources.Strings.UnknownVialInTray, LOG_CATEGORY.LogWarning);

                        if (ShowMessageBox(Resources.Strings.RemoveUnknownVial, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.OkCancel) == DialogResult.Cancel)
                        {
                            AbortTest(Resources.Strings.TestAbortedByUser, TESTSTATUS.AbortedbySystem);
                            return;
                        }

                        if (!MakeSureTopCoverIsClosed())
                            return;

                        if (!MakeSureTrayDoorIsClosed())
                            return;


                        // The wait is skipped when the vial handler already reports 15091.
                        lookupStateMachine = Instrument.LookupStateMachine(CEModule, "VialHandler");
                        if (lookupStateMachine.Code != "15091")
                        {
                            if (!WaitEvent(CEModule, _VialHandlerInitTimeOut * 1000, "15091", "15092", "15093", "15094"))
                            {
                                AbortTest(Resources.Strings.TimeoutInitVialhandler, TESTSTATUS.AbortedbySystem);
                                return;
                            }
                        }

                    }
                    else
                        break;
                }

                // Read again because the vial handling above may have changed the not-ready bits.
                res = Instrument.SendCommand(CEModule, "act:nrdy?");
                nrdyRes = Int32.Parse(res.Reply);
                Debug.WriteLine(nrdyRes);

                // Wait if the instrument is in abort state.
                if ((nrdyRes & (int)Math.Pow(2, 7)) > 0)
                {
                    AddLogLine(@"Instrument in Abort state, waiting...", LOG_CATEGORY.LogWarning);
                    // The test continues only when event 00129 arrives within _AbortTimeOut
                    // seconds; a timeout or the abort code aborts the test.
                    if (!WaitEvent(CEModule, _AbortTimeOut * 1000, "00129"))	// CE Analysis Aborted
                    {
                        AbortTest(Resources.Strings.TimeoutOccuredWhileAbortingAnalysis, TESTSTATUS.AbortedbySystem);
                        return;
                    }

                }

                //check if the system need some time to get ready!
                res = Instrument.SendCommand(CEModule, "act:nrdy?");
                nrdyRes = Int32.Parse(res.Reply);
                Debug.WriteLine(nrdyRes);
                // Bits 14 to 16 alone are tolerated: x >> 17 is nonzero for any bit at 17 or
                // above, and x << 18 keeps only bits 0 to 13. For example, 49152 (bits 14 and 15)
                // gives 0 for both and passes, while 131072 (bit 17) aborts.
                if (nrdyRes > 0)
                {
                    //all devices not in ready state, except pumping!
                    if (((nrdyRes) >> 17 != 0 || (nrdyRes) << 18 != 0))
                    {
                        // The ~rdy? reply text is put in both the log line and the abort message,
                        // so the user sees the raw not-ready answer.
                        res = Instrument.SendCommand(CEModule, "~rdy?");
                        AddLogLine(@"Instrument could not reach ready state: """ + res.Reply + @"""", LOG_CATEGORY.LogError);
                        AbortTest(string.Format(CultureInfo.CurrentCulture, Resources.Strings.CouldNotReachReadyState, res.Reply), TESTSTATUS.AbortedbySystem);
                        return;
                    }
                }

                AddLogLine(@"Instrument is ready...", LOG_CATEGORY.LogMessage);
            }
            
            // Reached by module tests and by tests whose readiness checks all passed; every
            // failing branch above has already returned.
            Start();
        }

        /// <summary>
        /// Derived tests put their procedure here; it is called only from TestAutomation_Started.
        /// </summary>
        protected abstract void Start();

        /// <summary>
        /// Copies the module handles and sets the approximate runtime before the test starts.
        /// </summary>
        private void Automation_Activating(object sender, EventArgs e)
        {
            if (Automation.GetGlobalInformation("CEModule") != null)
            {
                // The as cast gives null when the stored object is not an LC1100Module, which
                // leaves the field null.
                CEModule = Automation.GetGlobalInformation("CEModule") as LC1100Module;
            }


            if (Automation.GetGlobalInformation("DetectorModule") != null)
            {
                DetectorModule = Automation.GetGlobalInformation("DetectorModule") as LC1100Module;
            }

            // Must run before SetProgress, which reads the approximate time that this call writes.
            CalculateAndSetTestRuntime();
        }

        void Automation_Releasing(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Returns true in two cases: an accepted command with no attached data, or attached
        /// LCEventData carrying the abort code. Every other reply gives false. Callers in this
        /// class treat true as the failure branch.
        /// </summary>
        protected bool CheckForTimeout(Agilent.LabDeviceToolkit.IO.LCReplyData Reply)
        {
            if (Reply.IsAcceptedCommand && Reply.AdditionalLabDeviceData == null)
            {
                return true;
            }

            if (Reply.AdditionalLabDeviceData != null && Reply.AdditionalLabDeviceData is LCEventData)
            {
                LCEventData evData = Reply.AdditionalLabDeviceData as LCEventData;
                if (evData.Code == _AbortTestEV)
                {
                    AddLogLine("AbortTestEV received", LOG_CATEGORY.LogWarning);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing while the test is not running. Otherwise it stores Message as the result
        /// comment, logs it with the localized "aborted" text, and aborts with Status.
        /// </summary>
        protected void AbortTest(string Message, TESTSTATUS Status = TESTSTATUS.AbortedbySystem)
        {
            if (!this.TestAutomation.IsRunning) return;//Do not add log line when to abort is triggered, while the test is not running!
            TestResult.SET_COMMENT = Message;
            AddLogLine(Message + ". " + Resources.Strings.TestAborted, LOG_CATEGORY.LogError);
            this.TestAutomation.Abort(Status);
        }

        protected void SetTestInformation(string ActualStatus)
        {
            if (!this.TestAutomation.IsRunning) return;//Do not add log line when to abort is triggered, while the test is not running!
            
            AddLogLine(ActualStatus, LOG_CATEGORY.LogMessage);            
        }

        /// <summary>
        /// Joins the sources with ", ", so ("A", "B") logs "Error could be caused by: A, B, " with
        /// the trailing separator kept.
        /// </summary>
        protected void SetTroubleShootingInfo(params string[] SourceOfError)
        {
            if (!this.TestAutomation.IsRunning) return;//Do not add log line when to abort is triggered, while the test is not running!
            string t = "Error could be caused by: ";
            foreach (string s in SourceOfError)
            {
                t = t + s + ", ";
            }
            AddLogLine(t, LOG_CATEGORY.LogWarning);
        }

        /// <summary>
        /// Switches valves 3 through 12 off, ten commands in all. It returns false at the first
        /// rejected command, and the valves switched before it stay off.
        /// </summary>
        protected bool DeactivateValves()
        {
            if (!this.TestAutomation.IsRunning) return false;
            LCReplyData res;
            for (int i = 3; i <= 12; ++i)
            {
                res = Instrument.SendCommand(CEModule, "valve:switch " + i.ToString() + ",0");
                if (!res.IsAcceptedCommand)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Polls bit 9 until it clears. Each OK in the dialog polls again, and any other answer
        /// aborts and returns false.
        /// </summary>
        protected bool MakeSureTrayDoorIsClosed()
        {
            while (true)
            {
                LCReplyData res = Instrument.SendCommand(CEModule, "act:nrdy?");
                int nrdyRes = Int32.Parse(res.Reply);

                // Abort if Covers (Top Low/High Beams or Tray) is open
                if ((nrdyRes & (int)Math.Pow(2, 9)) > 0)
                {
                    // The dialog is shown again on every pass for as long as the bit stays set.
                    if (ShowMessageBox(Resources.Strings.MakeSureTheTrayDoorIsClosed, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.OkCancel)
                        != DialogResult.OK)
                    {
                        AbortTest(Resources.Strings.TrayDoorIsOpen, TESTSTATUS.AbortedbySystem);
                        return false;
                    }
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Same loop as MakeSureTrayDoorIsClosed, but for bit 20; it also logs "Top cover is open"
        /// before aborting.
        /// </summary>
        protected bool MakeSureTopCoverIsClosed()
        {
            while (true)
            {
                LCReplyData res = Instrument.SendCommand(CEModule, "act:nrdy?");
                int nrdyRes = Int32.Parse(res.Reply);

                // Abort if Covers (Top Low/High Beams or Tray) is open
                if ((nrdyRes & (int)Math.Pow(2, 20)) > 0)
                {
                    if (ShowMessageBox(Resources.Strings.MakeSureTheTopCoverIsClosed, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.OkCancel)
                        != DialogResult.OK)
                    {
                        AddLogLine("Top cover is open", LOG_CATEGORY.LogError);
                        AbortTest(Resources.Strings.TopCoverIsOpen, TESTSTATUS.AbortedbySystem);
                        return false;
                    }
                }
                else
                    return true;
            }
        }

        /// <summary>
        /// Returns true only after one pass in which every listed position reports Tv_Empty. An
        /// empty array returns true after the ready wait. Each other pass handles one occupied
        /// position and asks the user to empty the positions.
        /// </summary>
        protected bool EmptyTrayPositions(int[] pos)
        {
            // The wait checks about once per second for up to 15 checks; when the state never
            // reaches 15091 the scan still runs, with no abort.
            int TIMEOUT = 15;
            while (true)
            {
                // Busy wait for 15 secs for Vialhandler.Ready
                int time = 0;
                while (Instrument.LookupStateMachine(CEModule, "VialHandler").CodeNumber != 15091 && time < TIMEOUT) // VialHandler.Ready = 15091
                {
                    Thread.Sleep(1000);
                    time++;
                }
                bool allEmpty = true;
                for (int i = 0; i < pos.Length; ++i)
                {
                    int posCur = pos[i];
                    // The second reply parameter is cast to int and compared with TrayVialState
                    // values.
                    int vialState = (int)Instrument.SendCommand(CEModule, "TRAY:GETVIALSTATE? " + posCur).GetDoubleParam(1);

                    if (vialState != (int)TrayVialState.Tv_Empty)
                    {
                        allEmpty = false;

                        switch (vialState)
                        {
                            case (int)TrayVialState.Tv_InInlet:
                                SendWaitEvent(CEModule, "rinl", _VialHandlerCommandTimeOut * 1000, "15550");
                                break;
                            case (int)TrayVialState.Tv_InOutlet:
                                SendWaitEvent(CEModule, "rout", _VialHandlerCommandTimeOut * 1000, "15550");
                                break;
                            case (int)TrayVialState.Tv_InReplenish:
                                SendWaitEvent(CEModule, "rrpl", _VialHandlerCommandTimeOut * 1000, "15550");
                                break;
                        }

                        // Stops the scan at the first occupied position; later positions are
                        // checked on the next pass.
                        break;
                    }
                }
                // The dialog below lists every requested position, not just the ones that are
                // occupied.
                if (allEmpty)
                {
                    return true;
                }
                else
                {
                    string sStr = "";

                    foreach (int a in pos)
                        sStr += a.ToString() + ", ";

                    // Trims the trailing separator, so positions {5, 12} give "5, 12".
                    sStr = sStr.TrimEnd(new char[] { ' ', ',' });
                    if (ShowMessageBox(Resources.Strings.EmptyTrayAtFollowingPositions + "\r\n\r\n" + sStr + "\r\n\r\n" + Resources.Strings.MakeSureTheTrayDoorIsClosed, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.OkCancel)
                        != DialogResult.OK)
                        return false;

                    // After OK the tray door must be closed; the outer loop then waits for the
                    // vial handler again and scans again.
                    if (!MakeSureTrayDoorIsClosed())
                        return false;
                }
            }
        }

        /// <summary>
        /// Timeout is in seconds. Returns false when the test is not running or when
        /// CheckForTimeout reports true for the PRSC 0 reply, which waits for 15561 or the abort
        /// code.
        /// </summary>
        protected bool PressVacuumRelease(int Timeout)
        {
            if (!this.TestAutomation.IsRunning) return false;

            if (CheckForTimeout(SendWaitEvent(CEModule, "PRSC 0", Timeout * 1000, "15561") ) )
            {
                return false;
            }


            SetTestInformation("Releasing system pressure and vacuum finished");

            return true;
        }

        /// <summary>
        /// The approximate time of each step is cast to int before it is added, so fractions are
        /// dropped step by step. The sum is written as whole minutes in en-US format, for example
        /// "42 " followed by the localized Minutes text.
        /// </summary>
        protected void CalculateAndSetTestRuntime()
        {
            int testRuntime = 0;
            //Goes thrugh all steps and accumulates the approximate runtime.
            foreach (STEP step in this.Procedure.Steps)
            {
                testRuntime += (int)step.STEPAPPROXTIME;
            }

            // SetProgress later reads the first digit run back from this text and treats it as
            // minutes.
            TestXML.SET_APPROXIMATE_TIME(string.Format(CultureInfo.GetCultureInfo("en-US").NumberFormat, "{0:0.}", testRuntime) + " " + Resources.Strings.Minutes);
        }

        /// <summary>
        /// TestFinished puts the progress at its maximum (100 of 100) and stops the timer.
        /// Otherwise the progress is computed once from the elapsed time.
        /// </summary>
        protected void CalculateAndSetTestProgress(bool TestFinished = false)
        {
            if (TestFinished)
            {
                TestResult.SET_PROGRESS(_VialHandlerInitTimeOut, _VialHandlerInitTimeOut, 0);

                if (_ProgressTimer != null)
                    StopTestProgressTimer();
            }
            else
            {
                SetProgress();
            }
        }

        protected void StartTestProgressTimer()
        {
            _TestStartTime = DateTime.Now;
            // Due time 0 makes the first callback fire at once; after that it fires every 10 s on
            // a thread-pool thread.
            _ProgressTimer = new System.Threading.Timer(ProgressTimerElapsed, null, 0, 10 * 1000);
        }

        /// <summary>
        /// Idempotent: a second call finds null and does nothing.
        /// </summary>
        protected void StopTestProgressTimer()
        {
            if (_ProgressTimer != null)
            {
                _ProgressTimer.Dispose();
                _ProgressTimer = null;
            }
        }

        void ProgressTimerElapsed(object state)
        {
            SetProgress();
        }

        /// <summary>
        /// Returns the first run of consecutive digits: "42 min" gives "42", "1.5 h" gives "1", and
        /// text with no digits gives "".
        /// </summary>
        private string ExtractNumber(string textWithNumber)
        {
            string vl = "";

            string v2 = textWithNumber;

            for (int i = 0; i < v2.Length; ++i)
            {
                char c = v2[i];
                if (char.IsDigit(c))
                {
                    vl += c;
                }
                else if (!string.IsNullOrEmpty(vl))
                {
                    //Stop if a non number comes and we already have a number
                    break;
                }
            }

            return vl;
        }

        /// <summary>
        /// With an approximate time of 42 minutes, maxTime is 2530 s; 100 s after the start,
        /// elapsedSeconds is 110 and the progress is 110 of 2530. Once elapsed time plus 10 exceeds
        /// maxTime, the progress is put at its maximum.
        /// </summary>
        private void SetProgress()
        {
            // When the approximate time holds no digits, the empty string makes
            // ConvertStringToInteger abort the test and throw.
            int approximateTime = ConvertStringToInteger(ExtractNumber(TestXML.APPROXIMATE_TIME) );

            if (approximateTime > 0)
            {
                TimeSpan TestDuration = DateTime.Now.Subtract(_TestStartTime);
                // The same 10-second offset is added to both values, so the bar never starts at
                // zero.
                int elapsedSeconds = (int)TestDuration.TotalSeconds + 10;
                int maxTime = approximateTime * 60 + 10;

                if (maxTime >= elapsedSeconds)
                {                    
                    TestResult.SET_PROGRESS(elapsedSeconds, maxTime, 0);
                }
                else
                {
                    TestResult.SET_PROGRESS(_VialHandlerInitTimeOut, _VialHandlerInitTimeOut, 0);
                }
            }            
        }

        /// <summary>
        /// Parses with en-US rules, so "12.5" gives 12.5 whatever the current culture is.
        /// </summary>
        protected double ConvertStringToDouble(string StringToParse)
        {
            double result;

            if (Double.TryParse(StringToParse, NumberStyles.Number, CultureInfo.GetCultureInfo("en-US").NumberFormat, out result) == true)
            {
                return result;
            }
            else
            {
                // AbortTest only acts while the test runs, but the exception below is thrown in
                // every case.
                AbortTest("The string: \"" + StringToParse + "\" could not be converted to a double value.", TESTSTATUS.AbortedbySystem);
                throw new Exception("The string: \"" + StringToParse + "\" could not be converted to an double value.");
            }            
        }

        /// <summary>
        /// NumberStyles.Integer allows surrounding white space and a leading sign, so " -241 "
        /// gives -241; a decimal point or an empty string fails, aborts and throws.
        /// </summary>
        protected int ConvertStringToInteger(string StringToParse)
        {
            int result;

            if (Int32.TryParse(StringToParse, NumberStyles.Integer, CultureInfo.GetCultureInfo("en-US").NumberFormat, out result) == true)
            {
                return result;
            }
            else
            {
                AbortTest("The string: \"" + StringToParse + "\" could not be converted to an integer value.", TESTSTATUS.AbortedbySystem);
                throw new Exception("The string: \"" + StringToParse + "\" could not be converted to an integer value.");
            }            
        }

        /// <summary>
        /// Always two decimals with a dot: 3.14159 gives "3.14" and 2 gives "2.00".
        /// </summary>
        protected string ConvertDoubleToString(double DoubleToConvert)
        {
            return string.Format(CultureInfo.GetCultureInfo("en-US").NumberFormat, "{0:0.00}", DoubleToConvert);
        }

        /// <summary>
        /// One process-wide dictionary of vials keyed by string and kept in key order; every
        /// instance of the base class gets it through _TheUsedVialsList.
        /// </summary>
        public sealed class UsedVialsList : SortedDictionary<string, Vial>
        {
            private static volatile UsedVialsList instance = null;
            private static object m__Lock = new object();

            private UsedVialsList()
            {
            }

            /// <summary>
            /// Double-checked creation: the volatile field is tested without the lock, then tested
            /// again inside it so that only one instance is ever created.
            /// </summary>
            public static UsedVialsList getInstance()
            {
                if (instance == null)
                {
                    lock (m__Lock)
                    {
                        if (instance == null)
                            instance = new UsedVialsList();
                    }
                }

                return instance;
            }

        }

        /// <summary>
        /// Result type of ActivateSystemPressure and CleanTubes; the state, code and description
        /// are fixed at construction.
        /// </summary>
        public class CommandReply
        {
            public CommandReply(ReplyState state, int codeNumber, string codeDescription)
            {
                _State = state;
                _CodeNumber = codeNumber;
                _CodeDescription = codeDescription;
            }


            public enum ReplyState
            {
                //No error
                Succeeded,
                //No timeout, but something went wrong and an error -Code is supplied which should be reported.
                Error,
                //No timeout, but something went wrong, but no error-code is supplied. In this case only the code-description will be supplied and should be reported.
                Failed,
                //Timeout ocurred.
                Timeout
            }

            ReplyState _State;
            int _CodeNumber;
            string _CodeDescription;

            public ReplyState State
            {
                get { return _State; }
            }

            public int CodeNumber
            {
                get { return _CodeNumber; }
            }

            public string CodeDescription
            {
                get { return _CodeDescription; }
            }

            public bool IsSucceeded
            {
                get { return _State == ReplyState.Succeeded; }
            }

            /// <summary>
            /// A positive code is appended after the description, for example "Pressure fault
            /// (EE1234)"; with code 0 only the description is returned.
            /// </summary>
            public string Message
            {
                get
                {
                    if (_CodeNumber > 0)
                    {
                        return String.Format(CultureInfo.CurrentCulture, "{0} (EE{1})", _CodeDescription, _CodeNumber);
                    }
                    return _CodeDescription;
                }
            }

        }

        /// <summary>
        /// Immutable vial record; CompareTo orders vials by VialPos only, so two vials at the same
        /// position compare as equal.
        /// </summary>
        public class Vial : IComparable<Vial>
        {
            int _VialPos;
            string _Content;
            string _Designator;

            public Vial(string Designator, int VialPos, string Content)
            {
                _Designator = Designator;
                _VialPos = VialPos;
                _Content = Content;
            }

            public int VialPos
            {
                get { return _VialPos; }
            }

            public string Content
            {
                get { return _Content; }
            }

            public string Designator
            {
                get { return _Designator; }
            }

            /// <summary>
            /// A vial at position 7 holding "Water" gives "7\t   Water\r\n", one table row.
            /// </summary>
            public string GetVialAsStringForTable()
            {
                return VialPos.ToString() + "\t   " + Content + "\r\n";
            }

            public string GetVialAsString()
            {
                // Wrapped in double quotes, built from the localized Vial and Content labels.
                return "\"" + Resources.Strings.Vial + " " + VialPos.ToString() + "; " + Resources.Strings.Content + ": " + Content + "\"";
            }

            //Sorts the vials by plate pos.
            public int CompareTo(Vial other)
            {
                return VialPos.CompareTo(other.VialPos);
            }
        }


        /// <summary>
        /// Pressurizes only when act:prsc? does not already report 1; a rejected prsc 1 returns
        /// Error with the reply's code. The method then polls the not-ready mask every 500 ms while
        /// bit 14 or bit 15 is set.
        /// </summary>
        protected CommandReply ActivateSystemPressure(int Timeout)
        {
            LCReplyData result = Instrument.SendCommand(CEModule, "act:prsc?");
            if (1 != Int32.Parse(result.Reply))
            {
                result = Instrument.SendCommand(CEModule, "prsc 1");
                if (!result.IsAcceptedCommand)
                {
                    CommandReply error = new CommandReply(CommandReply.ReplyState.Error, result.CodeNumber, result.CodeDescription);
                    return error;
                }
                Thread.Sleep(500);
            }

            // wait for pressurize
            result = Instrument.SendCommand(CEModule, "act:nrdy?");
            int nrdyRes = Int32.Parse(result.Reply);

            // Two polls per second of Timeout; with Timeout 200 the loop allows 401 sleeps of 500
            // ms, about 200.5 s, before it returns Timeout.
            int nTimeout = Timeout * 2;


            // The check runs before each sleep, so the loop ends once nTimeout has been
            // decremented below zero.
            while (CheckBitSet(nrdyRes,14) || CheckBitSet(nrdyRes,15))
            {
                //Timeout ?
                if (nTimeout < 0)
                {
                    result = new LCReplyData();
                    return new CommandReply(CommandReply.ReplyState.Timeout, 0, Resources.Strings.TimeoutCreateSysPressVac);
                }
                
                Thread.Sleep(500);
                result = Instrument.SendCommand(CEModule, "act:nrdy?");
                nrdyRes = Int32.Parse(result.Reply);

                nTimeout--;
            }
            
            

            SetTestInformation("System pressure and vacuum ready");

            return new CommandReply(CommandReply.ReplyState.Succeeded, 0, "");
        }

        /// <summary>
        /// Checks only the last NoOfVals entries. With {1.0, 5.0, 5.2, 5.1}, NoOfVals 3 and
        /// deviation 0.3, the window 5.0 to 5.2 spreads by 0.2, so the result is true. Null input
        /// or fewer entries than NoOfVals gives false.
        /// </summary>
        protected bool CheckStableValue(double[] Values, double MaxMinDeviation, int NoOfVals)
        {
            if (Values == null)
                return false;

            if (Values.Length < NoOfVals)
            {
                return false;
            }
            else
            {

                // The start index Length - NoOfVals and the end index Length - 1 select the last
                // NoOfVals entries.
                double Max = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(Values, Values.Length - NoOfVals, Values.Length - 1);
                double Min = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(Values, Values.Length - NoOfVals, Values.Length - 1);

                if ((Max - Min) <= MaxMinDeviation)
                {
                    return true;
                }


                return false;
            }
        }

        /// <summary>
        /// StartIndex only gates the check; the window is still the last NoOfVals entries. With
        /// length 10 and NoOfVals 4, StartIndex 7 gives false because 10 - 4 &lt; 7, and StartIndex
        /// 6 checks indices 6 to 9.
        /// </summary>
        protected bool CheckStableValue(double[] Values, double MaxMinDeviation, int NoOfVals, int StartIndex)
        {
            if (Values == null)
                return false;

            if (Values.Length < NoOfVals || Values.Length < StartIndex || Values.Length - NoOfVals < StartIndex)
            {
                return false;
            }
            else
            {
                return CheckStableValue(Values, MaxMinDeviation, NoOfVals);
            }
        }

        /// <summary>
        /// Both indices are inclusive: (a, 2, 4) returns three elements, a[2] to a[4].
        /// </summary>
        protected double[] SubArray(double[] SourceArray, int StartIndex, int StopIndex)
        {
            double[] Result = new double[StopIndex - StartIndex + 1];

            Array.Copy(SourceArray, StartIndex, Result, 0, StopIndex - StartIndex + 1);

            return Result;
        }

        protected bool IsModuleTest
        {
            get
            {
                return _isModuleTest;
            }
        }

        /// <summary>
        /// Returns the shared static instance, so entries added by one test are visible to the
        /// others.
        /// </summary>
        protected UsedVialsList _UsedVialsList
        {
            get { return _TheUsedVialsList; }
        }

        /// <summary>
        /// Parses the EndOfMove and vial-sensor traces separately; when the data holds both
        /// markers, both halves of the reply are filled. The flags stay false when a marker is
        /// absent.
        /// </summary>
        protected TraceReply EvaluateTraceData(LCUnparsedStringData data)
        {
            TraceReply traceReply = new TraceReply();
            traceReply.IsEndOfMoveReply = false;
            traceReply.IsVialSensorReply = false;

            if (data.Data.Contains("EndOfMove Enc:"))
            {
                #region ASM EndOfMove traces
                //Assinging EndOfMove result:
                //25.02.2009 14:58:03 \System\TracesDetails
                //EndOfMove Enc:-242 17 Flags:2 91 A0 32
                //Syntax: "EndOfMove Enc:Position Flags:Flag"


                //Kill everything before the command
                string trace = data.Data.Remove(0, data.Data.IndexOf("EndOfMove Enc:"));


                // For "EndOfMove Enc:-242 17 Flags:2 91 A0 32" the split gives "-242 17" and "2 91
                // A0 32"; the first space-separated token of each is used, so the position is -242
                // and the flag is 2.
                string[] subVal = trace.Split(new string[]{ "EndOfMove Enc:", ", Flags: ", " Flags:", "\n"},
                    StringSplitOptions.RemoveEmptyEntries);

                traceReply.EndOfMoveEncoderPosition = ConvertStringToInteger(subVal[0].Trim().Split(' ')[0]);
                traceReply.EndOfMoveFlag = ConvertStringToInteger(subVal[1].Trim().Split(' ')[0]);
                traceReply.IsEndOfMoveReply = true;
                #endregion
            }
            if (data.Data.Contains("Tray object detected at: "))
            {
                #region VS object detected comm:21 dat:-241 width:316 mod:2 offset:0
                //25.02.2009 14:04:08 \System\TracesDetails
                //Tray object detected at: -241 width: 316 mod: 2 offset: 0
                //25.02.2009 14:04:10 \System\TracesDetails
                //Tray object detected at: 41 width: 42 mod: 0 offset: 0
                //25.02.2009 14:14:31 \System\TracesDetails
                //Tray object detected at: -241 width: 335 mod: 2 offset: 0
                //25.02.2009 14:14:34 \System\TracesDetails
                //Tray object detected at: 38 width: 43 mod: 0 offset: 0
                //25.02.2009 14:17:45 \System\TracesDetails
                //Tray object detected at: -241 width: 351 mod: 2 offset: 1

                //Kill everything before the command
                string trace = data.Data.Remove(0, data.Data.IndexOf("Tray object detected at: "));

                string[] subVal = trace.Split(new string[]{ "Tray object detected at:", " width:", "mod:", "offset:", "\n"}, 
                    StringSplitOptions.RemoveEmptyEntries);

                // For "Tray object detected at: -241 width: 316 mod: 2 offset: 0" the split gives
                // " -241", " 316 ", " 2 " and " 0"; the surrounding spaces parse, so the position
                // is -241 and the width is 316.
                traceReply.VialSensorEncoderPosition = ConvertStringToInteger(subVal[0]);
                traceReply.VialSensorObjWidth = ConvertStringToInteger(subVal[1]);
                traceReply.IsVialSensorReply = true;
                #endregion
            }
            return traceReply;
        }

        protected void SetVialInCosyList(int CosyNumber, int LineNumber, string VarToReplace, Vial VialToUse)
        {
            Instrument.CosyLists[CosyNumber].Lines[(LineNumber - 1)] =
                 Instrument.CosyLists[CosyNumber].Lines[(LineNumber - 1)].Replace(VarToReplace, VialToUse.VialPos.ToString());
        }

        protected void ReplaceVarInCosyList(int CosyNumber, int LineNumber, string VarToReplace, string ValToSet)
        {
            Instrument.CosyLists[CosyNumber].Lines[(LineNumber - 1)] =
                 Instrument.CosyLists[CosyNumber].Lines[(LineNumber - 1)].Replace(VarToReplace, ValToSet);
        }

        /// <summary>
        /// Replaces the key with the vial position on every line of the list that contains it, not
        /// only the first.
        /// </summary>
        protected void SetVialInCosyList(int CosyNumber, string key, Vial VialToUse)
        {
            CosyList cosy = Instrument.CosyLists[CosyNumber];

            for (int i = 0; i < cosy.Lines.Length; i++)
            {
                if (cosy.Lines[i].Contains(key))
                {
                    cosy.Lines[i] = cosy.Lines[i].Replace(key, VialToUse.VialPos.ToString());
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but with a free replacement text in place of a vial
        /// position.
        /// </summary>
        protected void ReplaceVarInCosyList(int CosyNumber, string key, string value)
        {
            CosyList cosy = Instrument.CosyLists[CosyNumber];

            for (int i = 0; i < cosy.Lines.Length; i++)
            {
                if (cosy.Lines[i].Contains(key))
                {
                    cosy.Lines[i] = cosy.Lines[i].Replace(key, value);
                }
            }
        }

        /// <summary>
        /// Converts each int to a double in order; the result has the same length as the input.
        /// </summary>
        protected double[] ConvertIntArrToDoubleArr(int[] ArraytoConvert)
        {
            List<double> retVal = new List<double>();

            foreach (int v in ArraytoConvert)
            {
                retVal.Add((double)v);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Holds the settings of one detector signal for building a command argument.
        /// </summary>
        public class DADSignal
        {
            string Designator;
            int SignalWavelength;
            int SignalBandwidth;
            int ReferenceWavelength;
            int ReferenceBandwidth;

            public DADSignal(string Designator, int SignalWavelength, int SignalBandwidth, int ReferenceWavelength, int ReferenceBandwidth)
            {
                this.Designator = Designator;
                this.SignalWavelength = SignalWavelength;
                this.SignalBandwidth = SignalBandwidth;
                this.ReferenceWavelength = ReferenceWavelength;
                this.ReferenceBandwidth = ReferenceBandwidth;
            }

            /// <summary>
            /// For ("A", 254, 4, 360, 100) this returns "A 254,4,360,100" inside double quotes.
            /// </summary>
            public string GetCommandString()
            {
                return ("\"" + this.Designator + " " + this.SignalWavelength.ToString() + "," +
                    this.SignalBandwidth.ToString() + "," + this.ReferenceWavelength.ToString() + "," + this.ReferenceBandwidth.ToString() + "\"");
            }
        }

        /// <summary>
        /// Keeps one value under the ActualInsertedCassette key; an existing entry is removed first
        /// and the new value is added in its place.
        /// </summary>
        protected void SetInsertedCassette(AvailableCassettes InsertedCassette)
        {
            if (Automation.GetGlobalInformation("ActualInsertedCassette") == null)
            {
                Automation.AddGlobalInformation("ActualInsertedCassette", InsertedCassette);
            }
            else
            {
                Automation.RemoveGlobalInformation("ActualInsertedCassette");
                Automation.AddGlobalInformation("ActualInsertedCassette", InsertedCassette);
            }
        }

        /// <summary>
        /// Returns false when no cassette has been recorded and true only when the recorded value
        /// equals RequiredCassette.
        /// </summary>
        protected bool CheckRequiredCassette(AvailableCassettes RequiredCassette)
        {
            if (Automation.GetGlobalInformation("ActualInsertedCassette") == null)
            {
                return false;
            }
            else
            {
                AvailableCassettes ActualTestCassette = (AvailableCassettes)Automation.GetGlobalInformation("ActualInsertedCassette");

                if (RequiredCassette == ActualTestCassette)
                {
                    return true;
                }
            }
            return false;
        }

        public enum AvailableCassettes
        {
            HVTestCassette,
            DetectorTestCassetteRedInterface,
            DetectorTestCassetteGreenInterface,
            TestCassetteWithCapillary,
            NoCassette
        };

        protected void AddNamedValue(string Name, string Value, string Unit, bool IsValid = true)
        {
            TestResult.NAMEDVALUES.Add(Name, Value, Unit, IsValid);
        }

        /// <summary>
        /// ValueVal is a fragment of the text to look for. The first test-set value whose NAME
        /// contains mfgDataHeader and whose VALUEVAL contains the fragment supplies the full text
        /// for EXTENDED_INFO.
        /// </summary>
        protected NAMEDVALUE AddNamedValue(string Name, string Value, string Unit, bool IsValid, string ValueVal, LIMITRANGE LimitRange)
        {
            bool Found = false;

            foreach (VALUE val in Values.VALUE)
            {
                if (val.NAME.Contains("mfgDataHeader") && val.VALUEVAL.Contains(ValueVal))
                {
                    Found = true;
                    ValueVal = val.VALUEVAL;
                    break;
                }
            }

            // No match aborts the test and returns null, so callers must check the result before
            // use.
            if (Found == false)
            {
                AbortTest("The Value that contains the following CSV-header designator could not be found.: '" +
                    ValueVal +
                    "'", TESTSTATUS.AbortedbySystem);
                return null;
            }

            NAMEDVALUE newVal = TestResult.NAMEDVALUES.Add(Name, Value, Unit, IsValid);

            newVal.EXTENDED_INFO = ValueVal;

            // A new LIMITS object holding only LimitRange is set on the named value.
            newVal.LIMITS = new LIMITS();

            newVal.LIMITS.Add(LimitRange);

            return newVal;
        }

        /// <summary>
        /// Result holder of EvaluateTraceData; which group of fields holds data is shown by
        /// IsEndOfMoveReply and IsVialSensorReply.
        /// </summary>
        public class TraceReply
        {
            public bool IsEndOfMoveReply;
            public bool IsVialSensorReply;

            public int EndOfMoveEncoderPosition;
            public int VialSensorEncoderPosition;

            public int EndOfMoveFlag;
            public int VialSensorObjWidth;
        }

        protected override System.Collections.ObjectModel.Collection<System.Resources.ResourceManager> ResourceStringManagers
        {
            get
            {
                Collection<ResourceManager> resourceManager = base.ResourceStringManagers;
                // Put at index 0 so that the test-set strings come ahead of the base managers in
                // the collection.
                resourceManager.Insert(0, G7101A.Resources.TestsetStrings.ResourceManager);
                return resourceManager;
            }
        }

        //####################################
        // Following functions are needed for LabAdvisor.
        //####################################

        protected G7101AFinalTestBaseClass.CommandReply CleanTubes(int TimeToClean)
        {
            // Reads channel 1 as pressure and channel 2 as vacuum. When the vacuum is above -300,
            // the method returns the result of ActivateSystemPressure(200) and does no cleaning.
            double actPress = Instrument.SendCommand(CEModule, "PRESSURE:GETACTUALPRESSURE? 1").GetDoubleParam(1);
            double actVac = Instrument.SendCommand(CEModule, "PRESSURE:GETACTUALPRESSURE? 2").GetDoubleParam(1);

            if (actVac > -300)
            {
                return ActivateSystemPressure(200);
            }

            Instrument.SendCommand(CEModule, "PRSC 2");
            Thread.Sleep(150);

            // Above 300 the pressure is first released through valves 9 and 8, with up to 31
            // readings taken 2 s apart, from t = 0 to 30.
            if (actPress > 300)
            {
                Instrument.SendCommand(CEModule, "Valve:Switch 9,0");
                Thread.Sleep(150);
                Instrument.SendCommand(CEModule, "Valve:Switch 8,1");
                Thread.Sleep(150);

                int t = 0;
                for (; t <= _DetectorPrepareTimeOut; t++)
                {
                    actPress = Instrument.SendCommand(CEModule, "PRESSURE:GETACTUALPRESSURE? 1").GetDoubleParam(1);
                    if (actPress < 300)
                        break;
                    Thread.Sleep(2000);
                }

                // t ends at 31 only when no reading fell below 300; a break leaves t at 30 or
                // below.
                if (t > _DetectorPrepareTimeOut)
                    return new CommandReply(CommandReply.ReplyState.Failed, 0, Resources.Strings.CleaningTubesFailedReleasePressure);
            }

            // Valve 8 stays open and valves 4 and 3 open for the cleaning period; they are closed
            // again after the sleep.
            Instrument.SendCommand(CEModule, "Valve:Switch 9,0");
            Thread.Sleep(150);
            Instrument.SendCommand(CEModule, "Valve:Switch 8,1");
            Thread.Sleep(150);
            Instrument.SendCommand(CEModule, "Valve:Switch 4,1");
            Instrument.SendCommand(CEModule, "Valve:Switch 3,1");


            // TimeToClean is in seconds and blocks the calling thread for the whole time.
            Thread.Sleep(TimeToClean * 1000);


            // Valve 9 is left off, as set before the cleaning.
            Instrument.SendCommand(CEModule, "Valve:Switch 4,0");
            Instrument.SendCommand(CEModule, "Valve:Switch 3,0");
            Instrument.SendCommand(CEModule, "Valve:Switch 8,0");

            SetTestInformation("Cleaning tubes finished");

            return new CommandReply(CommandReply.ReplyState.Succeeded, 0, "");
        }

        /// <summary>
        /// TimeOut is in milliseconds. The codes are copied with the abort code added at the end,
        /// so ("15550") becomes {"15550", _AbortTestEV}, and the raw reply goes to the caller.
        /// </summary>
        protected LCReplyData SendWaitEvent(LC1100Module Module, string Command, int TimeOut, params string[] EventCode)
        {
            LCReplyData res;
            string[] ecArr = new string[EventCode.Length + 1];
            for (int i = 0; i < EventCode.Length; ++i)
            {
                ecArr[i] = EventCode[i];
            }
            ecArr[ecArr.Length - 1] = _AbortTestEV;
            res = Instrument.SendAndWaitForEvent(Module, Command, TimeOut, false, ecArr);
            return res;
        }

        /// <summary>
        /// Returns false on a null event or on the abort code; any other listed code, including
        /// error states such as 15092, returns true.
        /// </summary>
        protected bool WaitEvent(LC1100Module Module, int TimeOut, params string[] EventCode)
        {
            LCEventData ev;
            string[] ecArr = new string[EventCode.Length + 1];
            for (int i = 0; i < EventCode.Length; ++i)
            {
                ecArr[i] = EventCode[i];
            }
            ecArr[ecArr.Length - 1] = _AbortTestEV;
            ev = Instrument.WaitForEvent(Module, TimeOut, false, ecArr);
            if (ev == null || ev.Code == _AbortTestEV)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lifters 1 to 3 are emptied in turn with RINL, ROUT and RRPL. The first removal for which
        /// CheckForTimeout reports true aborts the test, and the remaining lifters are skipped.
        /// </summary>
        protected bool UnloadAllLifters()
        {
            if (GetLoadedVial(1) > 0)
            {
                if (CheckForTimeout(SendWaitEvent(CEModule, "RINL", _VialHandlerCommandTimeOut * 1000, "15550")))
                {
                    AbortTest(Resources.Strings.TimeoutRemoveVialFromInletLifter, TESTSTATUS.AbortedbySystem);
                    return false;
                }
            }
            if (GetLoadedVial(2) > 0)
            {
                if (CheckForTimeout(SendWaitEvent(CEModule, "ROUT", _VialHandlerCommandTimeOut * 1000, "15550")))
                {
                    AbortTest(Resources.Strings.TimeoutRemoveVialFromOutletLifter, TESTSTATUS.AbortedbySystem);
                    return false;
                }
            }
            if (GetLoadedVial(3) > 0)
            {
                if (CheckForTimeout(SendWaitEvent(CEModule, "RRPL", _VialHandlerCommandTimeOut * 1000, "15550")))
                {
                    AbortTest(Resources.Strings.TimeoutOccuredWhileRemovingTheVialFromTheReplenishLifter, TESTSTATUS.AbortedbySystem);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns -1 when the reply is not accepted; otherwise the second comma-separated field is
        /// parsed, so a reply "1,17" gives 17.
        /// </summary>
        protected int GetLoadedVial(int lifter)
        {
            LCReplyData res = Instrument.SendCommand(CEModule, "lifter:occupied? " + lifter.ToString());
            int vialpos = -1;

            if (res.Type == LCReplyData.ReplyType.ReplyAccepted)
            {
                vialpos = Int32.Parse((res.Reply.Split(','))[1]);
            }
            return vialpos;
        }


        /// <summary>
        /// Reads the first parameter of ACT:Lamp?. State 0 sends lamp 1 and waits for 07404, state
        /// 2 waits for the same event, state 1 returns true at once, and any other value returns
        /// false.
        /// </summary>
        protected bool SwitchOnD2Lamp()
        {
            LCReplyData lampRes = Instrument.SendCommand(DetectorModule, "ACT:Lamp?");
            if (lampRes.GetDoubleParam(0) == 0)
            {
                if (CheckForTimeout(SendWaitEvent(DetectorModule, "lamp 1", _LampOnTimeOut * 1000, "07404")))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (lampRes.GetDoubleParam(0) == 2)
            {
                SetTestInformation("Lamp ignition in progress");
                // When the wait ends without the event, the state is read once more and only state
                // 1 counts as success.
                if (!WaitEvent(DetectorModule, _LampOnTimeOut * 1000, "07404"))
                {
                    lampRes = Instrument.SendCommand(DetectorModule, "ACT:Lamp?");
                    if (lampRes.GetDoubleParam(0) == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            else if (lampRes.GetDoubleParam(0) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Returns the first index where the data strictly crosses the threshold, or -1. For a
        /// rising threshold of 5, {1, 4, 6, 8} gives 2, while {1, 5, 6} gives -1 because 5 is
        /// neither below nor above 5.
        /// </summary>
        protected int GetThresholdIndex(double Threshold, double[] Data, bool Falling = false)
        {
            if (Falling)
            {
                for (int i = 1; i < Data.GetLength(0); i++)
                {
                    if (Data[i] < Threshold && Data[i - 1] > Threshold)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 1; i < Data.GetLength(0); i++)
                {
                    if (Data[i] > Threshold && Data[i - 1] < Threshold)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Tests one bit: for Number 49152, bit 14 gives 16384 &amp; 49152 = 16384, so the result
        /// is true.
        /// </summary>
        public static bool CheckBitSet(int Number, int BitPosStartAtZero)
        {
            double TwoPowerOfNumber = Math.Pow(2d, BitPosStartAtZero);
            int PwrOfNumber = (int)TwoPowerOfNumber;

            if ((PwrOfNumber & Number) == PwrOfNumber)
                return true;
            return false;
        }

        /// <summary>
        /// Every instance points to the same static list from UsedVialsList.getInstance.
        /// </summary>
        private UsedVialsList _TheUsedVialsList = UsedVialsList.getInstance();

        /// <summary>
        /// This method retrieves the test, which has the submitted Full-Test-type-name as value of the OBJECT-NAME XML-node.
        /// Returns true if the test is found and checked, otherwise false.
        /// </summary>
        /// <param name="testFullName">The full test name.<para>For example: <c>typeof(AbsorbanceReproductionRedTestInterface).FullName</c></para></param>
        /// <param name="subsequentTestsOnly">Flag indicating whether to search only subsequent tests or the entire test-set. The current test is always irnored.</param>
        /// <param name="test">The test, if found, otherwise null.</param>
        /// <returns>True if a test with the submitted full-name is found and checked for execution. Otherwise false is returned.</returns>
        protected bool IsTestChecked(string testFullName, bool subsequentTestsOnly, out TEST test)
        {
            // Match rule: the given full name must contain the test's LIB.OBJECTNAME, so a shorter
            // object name that is part of a longer type name also matches.
            test = null;

            if (this.TestSetXML == null || this.TestSetXML.Tests == null || this.TestSetXML.Tests.Length == 0)
                //No test-set or no tests available
                return false;

            List<TEST> tests = new List<TEST>(this.TestSetXML.Tests);

            // When subsequentTestsOnly is set, the predicate rejects each test up to and including
            // the one whose Id equals the current Id; only the tests after it can match. Otherwise
            // every test can match.
            bool ignoreTest = subsequentTestsOnly;
            int id = this.TestXML.Id;

            test = tests.Find(temp =>
            {
                if (ignoreTest)
                {
                    ignoreTest = (temp.Id != id);
                    return false;
                }

                // Find returns the first test that matches in test-set order.
                return temp.LIB != null && !string.IsNullOrEmpty(temp.LIB.OBJECTNAME) && testFullName.Contains(temp.LIB.OBJECTNAME);
            });

            //If a test has been found we check
            if (test != null)
            {
                //If it is only expected that we return results for tests which must be executed after the current test,
                //we execution state is returned.
                if (subsequentTestsOnly)
                {
                    //The execution state is returned.
                    return this.Automation.IsTestCheckedForExecution(test.Id);
                }
                else
                {
                    //If the test is still checked, return true.              
                    if (this.Automation.IsTestCheckedForExecution(test.Id))
                        return true;

                    //Otherwise we return true, if the test-excution-state has changed from checked to unchecked.
                    if (tests.IndexOf(test) < tests.IndexOf(this.TestXML))
                    {
                        //Which we can recognize by the number of results.
                        return (test.RESULTS != null && test.RESULTS.Length > 0 && this.TestXML.RESULTS != null && this.TestXML.RESULTS.Length == test.RESULTS.Length);
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// This method retrieves the test, which has the submitted Full-Test-type-name as value of the OBJECT-NAME XML-node.
        /// Returns true if the test is found and checked, otherwise false.
        /// </summary>
        /// <param name="testFullName">The full test name.<para>For example: <c>typeof(AbsorbanceReproductionRedTestInterface).FullName</c></para></param>
        /// <param name="epcResourceName">The name of the <c>EnhancedProcedure</c>-component, which has to be associated with the test.</param>
        /// <param name="subsequentTestsOnly">Flag indicating whether to search only subsequent tests or the entire test-set. The current test is always irnored.</param>
        /// <param name="test">The test, if found, otherwise null.</param>
        /// <returns>True if a test with the submitted full-name is found and checked for execution. Otherwise false is returned.</returns>
        protected bool IsTestChecked(string testFullName, string epcResourceName, bool subsequentTestsOnly, out TEST test)
        {
            //If the name of the epcResource is not specified, the epc-resource will be not examined.
            if (String.IsNullOrEmpty(epcResourceName))
                return IsTestChecked(testFullName, subsequentTestsOnly, out test);

            // Unlike the simpler overload, all matches are collected first; the first one that has
            // an ENHANCED_PROCEDURE entry naming epcResourceName is the one chosen.
            test = null;

            if (this.TestSetXML == null || this.TestSetXML.Tests == null || this.TestSetXML.Tests.Length == 0)
                //No test-set or no tests available
                return false;

            List<TEST> tests = new List<TEST>(this.TestSetXML.Tests);

            bool ignoreTest = subsequentTestsOnly;
            int id = this.TestXML.Id;

            List<TEST> matchingTests = tests.FindAll(temp =>
            {
                if (ignoreTest)
                {
                    ignoreTest = (temp.Id != id);
                    return false;
                }

                return temp.LIB != null && !String.IsNullOrEmpty(temp.LIB.OBJECTNAME) && testFullName.Contains(temp.LIB.OBJECTNAME);
            });

            //no tests matching
            if (matchingTests == null || matchingTests.Count == 0)
                return false;


            #region search for epc resource
            
            //now iterate through the tests and find the first one which is associated with the epcResource
            foreach (TEST potentialTest in matchingTests)
            {
                //Search the EPC-resource for this test
                if (potentialTest.TEST_SPECIFIC != null &&
                    potentialTest.TEST_SPECIFIC.GENERAL != null &&
                    potentialTest.TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE != null)
                {
                    //For a better handling we cast the enhanced-procedure-array into a native generic-list of enhanced-procedures. 
                    List<ENHANCED_PROCEDURE> epcResources = new List<ENHANCED_PROCEDURE>(potentialTest.TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE);

                    //Try to find an epc-resource, which has the submitted epcResourceName in its items-collection 
                    ENHANCED_PROCEDURE epc = epcResources.Find(temp =>
                    {
                        // The name is compared with Convert.ToString of each item; a test without
                        // an ENHANCED_PROCEDURE section is skipped.
                        if (temp.Items != null)
                        {
                            foreach (object n in temp.Items)
                            {
                                if (Convert.ToString(n) == epcResourceName)
                                    return true;
                            }
                        }
                        return false;
                    });

                    //If an enhanced-procedure-resource with the searched name has been found, we are sure that we have found the searched test
                    if (epc != null)
                    {
                        test = potentialTest;
                        break;
                    }
                }
            }

            #endregion


            //If a test has been found we check
            if (test != null)
            {
                //If it is only expected that we return results for tests which must be executed after the current test,
                //we execution state is returned.
                if (subsequentTestsOnly)
                {
                    // For subsequent tests only, the current execution check is the whole answer.
                    return this.Automation.IsTestCheckedForExecution(test.Id);
                }
                else
                {
                    //If the test is still checked, return true.              
                    if (this.Automation.IsTestCheckedForExecution(test.Id))
                        return true;

                    //Otherwise we return true, if the test-excution-state has changed from checked to unchecked.
                    if (tests.IndexOf(test) < tests.IndexOf(this.TestXML))
                    {
                        //Which we can recognize by the number of results.
                        return (test.RESULTS != null && test.RESULTS.Length > 0 && this.TestXML.RESULTS != null && this.TestXML.RESULTS.Length == test.RESULTS.Length);
                    }
                }
            }

            return false;
        }
    }

}
