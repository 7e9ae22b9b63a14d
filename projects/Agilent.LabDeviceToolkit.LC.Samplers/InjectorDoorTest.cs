namespace Agilent.LabDeviceToolkit.LC.Samplers {
    using System;
    using System.Threading;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.Windows.Forms;
    using Agilent.LabDeviceToolkit.Xml;
    using System.Diagnostics;

    /// <summary>
    /// InjectorDoorTest
    /// </summary>
    /// <remarks>refactored to use the 'automation' object, rather than direct automation calls</remarks>
    internal class InjectorDoorTest : SamplerTestBase {
        Timer mTimeOut = null;
        bool mSawDoorOpen = false;
        bool mTestRunning = false;

        /// <summary>
        /// InjectorDoorTest
        /// </summary>
        public InjectorDoorTest() {
            this.OnEvent += new EventHandler<ComponentDataEventArgs>(InjectorDoorTest_OnEvent);
            this.Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(InjectorDoorTest_Procedure_NextStep);
            this.Procedure.Procedure_ApproveStep += (needInputVerify, userInput) => InjectorDoorTest_Procedure_ConfirmStep(userInput);

        }

        private void InitializeNamedValues(TESTRESULT rslt) {
            rslt.NAMEDVALUES.Add("Diode board", "0", "ea", false, false);
            rslt.NAMEDVALUES["Diode board"].EXTENDED_INFO = "mfgZFT";
        }

        /// <summary>
        /// InjectorDoorTest_OnEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>let the baseclass process before being called</remarks>
        protected void InjectorDoorTest_OnEvent(object sender, ComponentDataEventArgs e) {

            // evt is used without a null check, so every event reaching this handler must carry
            // LCEventData.
            LCEventData evt = e.Data as LCEventData;
            //handle updates here   
            if (this.mTestRunning == false) {
                // Outside the running phase, a door-closed event only dismisses the visible
                // dialog, such as the close-door prompt from OnTestStarted.
                switch (evt.CodeNumber) {
                    case 4031:
                        this.CloseCurrentVisibleMessageBox();
                        break;

                }
            } else {
                // While running, door events drive the procedure. 4030 must come before 4031,
                // otherwise the test aborts.
                switch (evt.CodeNumber) {
                    case 4030: //door open
                        this.CloseCurrentVisibleMessageBox();
                        this.mSawDoorOpen = true; //door must be open first trigger is the DoorOpen Event
                        // The next step shows its box until the door closes; off this thread, which must deliver that event.
                        ThreadPool.QueueUserWorkItem(state => this.Procedure.PerformNextStep());
                        break;
                    case 4031: //door closed
                        this.CloseCurrentVisibleMessageBox();
                        if (this.mSawDoorOpen) { //door open before door is closed
                            this.TestResult.SET_COMMENT = "Successfully monitored Door sensor change.";
                            this.Procedure.PerformNextStep();
                        } else { //door closed first, so we'll abort, something's wrong
                            this.TestResult.SET_COMMENT = "Received Door Closed event before Door Open event. Try again.";
                            this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                        }
                        break;
                }

                //add module log
                this.Tracer.WriteLine(TraceLevel.Info, evt.ModuleType + ":" + evt.ModuleSerial + " " + evt.EventType + " " + evt.Code + " : " + evt.CodeDescription);
            }
        }

        /// <summary>
        /// InjectorDoorTest_Procedure_NextStep
        /// </summary>
        private void InjectorDoorTest_Procedure_NextStep() {
            switch (this.Procedure.CurrentStepIndex) {
                case 0:

                    break;
                case 1:
                case 2: {
                        // Progress is step index out of 3, e.g. 1/3, then 2/3.
                        this.TestResult.SET_PROGRESS(this.Procedure.CurrentStepIndex, 3);
                        // The door handlers and TimeOutTick call CloseCurrentVisibleMessageBox, so
                        // this box may be dismissed without user input.
                        System.Windows.Forms.DialogResult Res = this.ShowMessageBox(this.Procedure.CurrentStep.STEPNAME, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);

                        if (Res == System.Windows.Forms.DialogResult.Cancel) {
                            this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                        } else {
                            if (this.Procedure.CurrentStepIndex == 2) //must wait for door transitions, otherwise we assume they wont happened
                                this.mTimeOut.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                        }
                    }
                    break;
                case 3:
                    // Light goes off on entering step 3; ConfirmStep then switches it on for the
                    // user to check.
                    this.Instrument.SendManagedCommand(this.ModuleUnderTest, "LGHT 0");
                    break;
                case 4:

                    break;
            }
        }

        /// <summary>
        /// InjectorDoorTest_Procedure_ConfirmStep
        /// </summary>
        /// <param name="UserInput">user input if step calls for input</param>
        private void InjectorDoorTest_Procedure_ConfirmStep(string UserInput) {
            switch (this.Procedure.CurrentStepIndex) {
                case 0:
                    // One-shot timeout of 30000 ms with no repeat period. If the door sequence has
                    // not finished by then, TimeOutTick aborts the test.
                    this.mTimeOut = new Timer(new TimerCallback(this.TimeOutTick), null, 30000, System.Threading.Timeout.Infinite);
                    this.mTestRunning = true; //we are in an event based test now
                    // don't wait for events to happen to call this, advanced to the next step before listening for events)
                    this.Procedure.PerformNextStep();
                    break;

                case 3:
                    // An aborted step must neither switch the light on nor advance.
                    if (this.Procedure.CurrentStep.STEPSTATUS == STEPSTATUS.Aborted)
                        break;
                    this.Instrument.SendManagedCommand(this.ModuleUnderTest, "LGHT 1");
                    this.Procedure.PerformNextStep();
                    break;
                case 4:
                    if (this.Procedure.CurrentStep.STEPSTATUS == STEPSTATUS.Aborted) {
                        // A failed light step is recorded as Diode board = 1 before aborting;
                        // otherwise it keeps its initial 0.
                        this.TestResult.NAMEDVALUES["Diode board"].SET_VALUE = "1";
                        this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    } else {
                        this.Instrument.SendManagedCommand(this.ModuleUnderTest, "LGHT 0");
                        this.Procedure.PerformNextStep();
                    }
                    break;
            }
        }

        /// <summary>
        /// TimeOutTick
        /// </summary>
        /// <param name="state"></param>
        private void TimeOutTick(object state) {
            // Runs on a thread-pool timer thread, so it can fire while a step message box is still
            // open on screen.
            this.TestResult.SET_COMMENT = "Timeout occured. Open and close door as instructed or Open door cannot be detected.";
            this.CloseCurrentVisibleMessageBox(); //thread contention.. 
            this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
        }

        #region SamplerTestBase Members

        protected override void OnActivating(object sender, EventArgs e) {
            this.Instrument.AddAutoErrorHandler(this.ModuleUnderTest);
        }

        protected override void OnInitializing(object sender, EventArgs e) {
            this.TestXML.RESULTS = new RESULT[1];
            InitializeNamedValues(new TESTRESULT(this.TestXML));
        }

        protected override void OnTestStarted(object sender, TestStartEventArgs e) {
            //initialize state
            this.mSawDoorOpen = false;
            this.mTestRunning = false;
            this.mTimeOut = null;


            InitializeNamedValues(this.TestResult);
            this.TestResult.SET_PROGRESS(0, 3);
            //checks if door is open
            LCReplyData repData = this.Instrument.SendCommand(this.ModuleUnderTest, "MONA:DOOR?");
            // The reply must parse as an integer. Only 1 starts the procedure; any other value is
            // handled as door open.
            int returnVal = int.Parse(repData.Reply);
            // The test automation starts the procedure once this returns with the test still running.
            if (returnVal != 1) {
                // The answer is not checked. After OK or Cancel, the door is queried exactly once
                // more before the test gives up.
                this.ShowMessageBox("Door is open please close Frontdoor !", UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel);
                repData = this.Instrument.SendCommand(this.ModuleUnderTest, "MONA:DOOR?");
                returnVal = int.Parse(repData.Reply);
                if (returnVal != 1) {
                    this.TestResult.SET_PROGRESS(1, 1);
                    this.TestResult.SET_COMMENT = "Front Door Sensor shows door is open." + System.Environment.NewLine + "Close the Door or Check Door Sensor and Mainboard Sensor.";
                    this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                }
            }
        }

        protected override void OnTestFinished(object sender, TestFinishEventArgs e) {
            // Cleared first so that late door events are treated as idle and no longer advance or
            // abort the procedure.
            this.mTestRunning = false;
            this.TestResult.SET_PROGRESS(3, 3);

            // Null when step 0 was never confirmed.
            if (this.mTimeOut != null) {
                this.mTimeOut.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                this.mTimeOut.Dispose();
            }

        }

        #endregion
    }
}//end namespace
