/*
 * Covers the sampler function test around its friction measurement: setting up the run,
 * initializing the sampler, watching instrument events, collecting module metadata, marking
 * friction acquisition ranges and finishing the evaluation. InitTest records the error buffer,
 * not-ready list and device start time, switches off every pump and shows the preparation dialog.
 * Unless that dialog is cancelled, it attaches HoudiniFrictionTest_OnEvent and calls InitSampler,
 * which calls CollectRobotMetaData if the test is still running. DoFinalizeTest compares its
 * readings with the before-run values that InitTest stored. The event handler and the
 * initialization code share currentTestPhase, isAlreadyHandlingErrorEvent and
 * blockProcedureIfErrorHandlerActive, so an error is handled once and the procedure waits while it
 * is handled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;
using System.Linq;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class HoudiniSampleHandlerFunctionTest : HoudiniTestBase
    {
        #region ShowKnownInvalidResultValuesDialog
        /// <summary>
        /// Shows the well-known-error confirmation form for the current phase and returns the
        /// user's choice. A null list returns None without showing anything, but an empty list
        /// still shows the form. The calling thread blocks until the form closes, and the form's
        /// header and text are then stored in the WellKnownErrorHint result value.
        /// </summary>
        private DialogResult ShowKnownInvalidResultValuesDialog(string errorMessage, List<KnownErrorEvent> knownErrorEvents, MessageBoxButtons buttons) {
            if (knownErrorEvents == null)
                return DialogResult.None;

            var dialog = new HoudiniFrictionTestConfirmationForm();
            dialog.DeviceDriver = this.Instrument.DeviceDriver;
            dialog.ModuleUnderTest = this.ModuleUnderTest;
            dialog.TestPhase = currentTestPhase;
            dialog.DeviceTestStartTime = deviceTestStartTime;
            dialog.ApplyKnownInvalidResultValueError(errorMessage, knownErrorEvents, buttons);

            // Only the first event's data is traced, and only when it has data attached.
            if (knownErrorEvents.Count > 0 && knownErrorEvents[0].EventData != null) {
                var eventData = knownErrorEvents[0].EventData;
                base.EPTrace.Error(string.Format("An known instrument error occured: EE {0} with parameter {1}: {2}", eventData.Code, eventData.Param, eventData.CodeDescription));
            }

            var dialogResult = DialogResult.None;
            // The form is shown modally on the UI thread with the first open form as owner, so at
            // least one form must be open. EndInvoke waits for the dialog to close, so
            // dialogResult is set by the time it is returned.
            var result = Application.OpenForms[0].BeginInvoke(new MethodInvoker(() => {
                dialogResult = dialog.ShowDialog(Application.OpenForms[0]);
            }));
            Application.OpenForms[0].EndInvoke(result);

            // The hint text is read before the form is disposed on the next line.
            string wellKnownErrorHint = $"{dialog.WellKnownErrorsHeader}{Environment.NewLine}{dialog.WellKnownText}";
            // ShowDialog created the form's window on the UI thread, so it is disposed there as
            // well.
            Application.OpenForms[0].Invoke(new MethodInvoker(dialog.Dispose));
            base.PluginData.ResultValues["WellKnownErrorHint"].ValueStr = wellKnownErrorHint;
            base.PluginData.ResultValues["WellKnownErrorHint"].ValueStrLocalized = wellKnownErrorHint;

            return dialogResult;
        }
        #endregion


        #region ReadERR2Buffer
        /// <summary>
        /// Reads the module's ERR2 diagnostic list and returns one text line per record, or an
        /// empty string if the command is rejected, the reply carries no diagnostic data or the
        /// list is empty. Each record must split into exactly four comma-separated fields: seconds
        /// since 1970, event code, parameter and a fourth field that is not used. Records with any
        /// other field count are skipped. An unparsable timestamp throws from long.Parse, and the
        /// callers catch that.
        /// </summary>
        private string ReadErr2Buffer() {
            LCReplyData lr = Instrument.SendCommand(ModuleUnderTest, "DIAG:LIST \"ERR2\"");

            if (!lr.IsAcceptedCommand || lr.AdditionalLabDeviceData == null || !(lr.AdditionalLabDeviceData is LCDiagData))
                return string.Empty;

            LCDiagData diag = (LCDiagData)lr.AdditionalLabDeviceData;
            if (diag.Data.Count == 0 || !(diag.Data[0].Values.Count > 0))
                return string.Empty;

            string res = string.Empty;
            DateTime epok = new DateTime(1970, 1, 1);

            foreach (string ev in diag.Data[0].Values) {
                string[] tok = ev.Split(new char[] { ',' });
                if (tok.Length == 4) {
                    // Only the code is trimmed. The parameter is used exactly as split, spaces
                    // included.
                    string ee = tok[1].Trim();
                    string prm = tok[2];
                    string mopt = ModuleUnderTest.ModuleOptions;
                    string desc;
                    // Code "0" gets a fixed marker instead of a driver lookup, but the extra event
                    // info below is still looked up for it.
                    if (ee.Equals("0")) {
                        // Error= '0' as E0 or E300 in ERR2
                        desc = "//----- Clear error -----//";
                    }
                    else {
                        desc = Instrument.DeviceDriver.LookupDescription(IxteVexDevDrv.LookupTypes.Events, ee, prm, mopt);
                    }
                    string addinfo = Instrument.DeviceDriver.LookupDescription(IxteVexDevDrv.LookupTypes.EventInfos, ee, "", mopt);
                    // For example, timestamp field "86400" gives 1970-01-02 00:00:00, which the
                    // "u" format writes as "1970-01-02 00:00:00Z".
                    DateTime dt = epok.AddSeconds(long.Parse(tok[0]));
                    // Example line: "1970-01-02 00:00:00Z: EE 42; Param: 7; "desc"; info",
                    // followed by a newline. The "; info" part is left out when the lookup returns
                    // nothing.
                    res += string.Format("{0}: EE {1}; Param: {2}; \"{3}\"{4}{5}",
                        dt.ToString("u"), ee, prm, desc, string.IsNullOrEmpty(addinfo) ? string.Empty : @"; " + addinfo,
                        Environment.NewLine);
                }
            }

            return res;
        }
        #endregion


        private bool IsInitializationDeadLock(int eventCode)
        {            
            // The checks short-circuit, so the needle query is sent to the instrument only when
            // the code matches and auto-referencing is required.
            return (eventCode == 25121 || eventCode == 25028) && (this.houdiniDevice != null && this.houdiniDevice.IsAutoReferencingRequired) && (IsNeedleFetched());
        }

        /// <summary>
        /// On a deadlock, shows a blocking message, adds the remove-needle note to the test
        /// comment, fails the test and aborts the automation, then returns true. Otherwise it
        /// returns false and does nothing.
        /// </summary>
        private bool ShowInitializationDeadLockErrorMessage(int eventCode)
        {
            if (IsInitializationDeadLock(eventCode))
            {
                // This is set before the message box so that error events arriving during or after
                // it skip HandleErrorEvent in the event handler.
                this.isAlreadyHandlingErrorEvent = true;
                var result = Application.OpenForms[0].Invoke(new MethodInvoker(() => { MessageBox.Show(Application.OpenForms[0], Strings.SampleHandlerTestDeadlockDuringInitialization, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                
                var comment = base.TestResult.COMMENT;
                comment += Environment.NewLine + Strings.SampleHandlerTestErrorRemoveNeedle;
                // TrimStart removes leading CR/LF characters, so an empty comment gives just the
                // note, without a leading newline.
                base.TestResult.SET_COMMENT = comment.TrimStart(Environment.NewLine.ToCharArray());
                base.TestResult.SET_TESTSTATUS = TESTSTATUS.Failed;
                base.TestStatus = TESTSTATUS.Failed;
                base.TestAutomation.Abort(TESTSTATUS.Failed);

                return true;
            }
            return false;
        }

        #region Friction Test OnEvent
        /// <summary>
        /// Runs for every component event while the automation is running, and ignores data that is
        /// not an LCEventData. It counts down expected info events, handles "EE" error events once,
        /// and signals a pending WaitEvent.
        /// </summary>
        void HoudiniFrictionTest_OnEvent(object sender, ComponentDataEventArgs e) {
            if (!(this.TestAutomation.IsRunning)) return;

            LCEventData ev = e.Data as LCEventData;

            if (ev == null) {
                return;
            }

            if (infoEvents != null && infoEvents.Count > 0) {
                ExpectedEventresult eventResult;
                if (infoEvents.TryGetValue(ev.CodeNumber, out eventResult)) {
                    // An entry expecting 3 occurrences is counted down to 2 and then to 1 by the
                    // first two events. The third event sets its result to "1" and removes the
                    // entry, so later events with that code are ignored.
                    if (eventResult.OccurencesToReceive > 1) {
                        eventResult.OccurencesToReceive--;
                    } else {
                        eventResult.Result.ValueStr = "1";
                        infoEvents.Remove(ev.CodeNumber);
                    }
                }
            }

            if (ev.EventType == "EE") {
                // The procedure is held from here until Set is called below. When
                // isAlreadyHandlingErrorEvent is already true, this method does not call Set
                // again.
                this.blockProcedureIfErrorHandlerActive.Reset();

                switch (ev.CodeNumber) {
                    case 25227:
                    case 25236:
                        lock (motorTagAvailable) {
                            // The event parameter is used as an index into motorTagAvailable and
                            // is bounds-checked first. Access goes through a lock on the array
                            // itself.
                            if (ev.ParamNumber > -1 && motorTagAvailable.Length > ev.ParamNumber) {
                                motorTagAvailable[ev.ParamNumber] = false;
                            }
                        }
                        break;
                }

                if (!this.isAlreadyHandlingErrorEvent) {
                    var status = HandleErrorEvent();

                    // A status other than NotSet means HandleErrorEvent dealt with the error. The
                    // method then releases the procedure and returns, so the WaitEvent check below
                    // is skipped for this event.
                    if (status != TESTSTATUS.NotSet) {
                        this.blockProcedureIfErrorHandlerActive.Set();
                        return;
                    }
                    
                    this.EPTrace.Error(string.Format(CultureInfo.InvariantCulture, Strings.ErrInstrumentError, ev.EventType, ev.Code, ev.Param, ev.CodeDescription));

                    // An existing comment is kept, so the first recorded cause wins. The trace
                    // uses invariant culture and the comment uses the UI culture with the
                    // localized description.
                    if (string.IsNullOrEmpty(this.TestResult.COMMENT)) {
                        this.TestResult.SET_COMMENT = string.Format(CultureInfo.CurrentUICulture, Strings.ErrInstrumentError, ev.EventType, ev.Code, ev.Param, ev.CodeDescriptionLocalized);
                    }

                    if (this.TestAutomation.IsRunning)
                    {
                        this.TestAutomation.Abort(TESTSTATUS.Failed);
                    }
                    this.blockProcedureIfErrorHandlerActive.Set();
                }
            }

            // WaitEvent below zero means no wait is pending.
            if (WaitEvent < 0 || WaitEventHandler == null)
                return;

            if (ev.CodeNumber == WaitEvent) {
                // Clearing WaitEvent before signalling means a repeat of the same event does not
                // signal the handler a second time.
                WaitEvent = -1;
                WaitEventHandler.Set();
            }
        }
        #endregion


        #region CollectRobotMetaData
        /// <summary>
        /// Fills the metadata result values: date and start time in invariant MM/dd/yyyy format,
        /// firmware revision and build, robot assembly and motor data, the four sensor readings and
        /// the ambient temperature. The serial number is read only in development mode.
        /// </summary>
        public void CollectRobotMetaData() {
            this.isRobotMetaDataCollected = true;

            this.PluginData.ResultValues["Date"].ValueStr = System.DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            this.PluginData.ResultValues["StartTime"].ValueStr = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);

            if (this.isDevelopmentMode) {
                string moduleSerial = this.ICLSampler.SendCommand("SER?").Reply;
                this.PluginData.ResultValues["ModuleSerial"].ValueStr = moduleSerial;
                // The reply is split by position: 2 characters of origin, 3 of prefix and 5 of
                // serial. For example, "AB123XYZ45" gives "AB", "123" and "XYZ45". Substring
                // throws if the reply is shorter than 10 characters.
                this.PluginData.ResultValues["Origin"].ValueStr = moduleSerial.Substring(0, 2);
                this.PluginData.ResultValues["Prefix"].ValueStr = moduleSerial.Substring(2, 3);
                this.PluginData.ResultValues["Serial"].ValueStr = moduleSerial.Substring(5, 5);
            }

            this.PluginData.ResultValues["FWRev"].ValueStr = this.ICLSampler.SendCommand("REV?").Reply;
            this.PluginData.ResultValues["FWBuild"].ValueStr = this.ICLSampler.SendCommand("BLDN?").Reply;

            // Only the assembly serial and motor information results are kept as flags. The
            // original serial and belt revision reads only fill their own result values.
            this.isRobotAssySerialOK = ReadRobotAssySerial(false);
            ReadRobotAssySerialOriginal(false);
            ReadRobotAssyBeltRevision(false);
            this.isMotorInfoOK = ReadMotorInformation();
            if (!this.isMotorInfoOK) {
                this.AddLogLine("Error while collecting robot meta data!", LOG_CATEGORY.LogError);
            }

            // Sensor positions 0 to 3 map to the first temperature, first humidity, second
            // temperature and second humidity results.
            ParseTemperatureValue(0, "TempSensor1");
            ParseTemperatureValue(1, "HumiditySensor1");
            ParseTemperatureValue(2, "TempSensor2");
            ParseTemperatureValue(3, "HumiditySensor2");

            LCReplyData lc = this.ICLSampler.SendCommand("ACT:BTMP?");
            // CheckReplyError returns true for a usable reply, as in ParseTemperatureValue, so the
            // value is stored only then.
            if (CheckReplyError(lc)) {
                this.PluginData.ResultValues["AmbientTemperature"].Value = lc.GetDoubleParam(0);
            }
        }

        /// <summary>
        /// Reads sensor `position` and stores the reply's second parameter divided by 100 in the
        /// named result. For example, 2345 becomes 23.45. A bad reply returns false and leaves the
        /// result unchanged.
        /// </summary>
        private bool ParseTemperatureValue(int position, string result)
        {
            LCReplyData lr = this.ICLSampler.SendCommand(string.Format("~HPS:TERH? {0}", position));
            if (!CheckReplyError(lr))
                return false;

            this.PluginData.ResultValues[result].Value = lr.GetDoubleParam(1) / 100.0;
            return true;
        }


        #endregion

        #region ExecutionEnvironment
        /// <summary>
        /// Returns a fixed default name when the test set has no environments. Otherwise it returns
        /// the SOFTWAREREVISION of the last environment, or a shorter default name when that is
        /// empty.
        /// </summary>
        private string GetExecutionEnvironment()
        {
            if (this.TestSetXML == null || this.TestSetXML.TESTENVIRONMENTS == null || this.TestSetXML.TESTENVIRONMENTS.Length == 0)
                return "Agilent Lab Advisor";

            Application.DoEvents();

            string softwarerevision = TestSetXML.TESTENVIRONMENTS[TestSetXML.TESTENVIRONMENTS.Length - 1].SOFTWAREREVISION;
            return string.IsNullOrEmpty(softwarerevision) ? "Lab Advisor" : softwarerevision;
        }
        #endregion

        #region InitTestCode
        /// <summary>
        /// Prepares the run. It resets the friction items, loads the module if needed and records
        /// device time and before-run diagnostics. It then creates the device wrapper, clears old
        /// error events, switches off pumps, hides items and records environment data. Only while
        /// the test is still running does it show the preparation dialog and start the sampler
        /// initialization.
        /// </summary>
        public void InitTest() {
            this.currentTestPhase = KnownErrorEvent.TestPhaseType.Init;

            // ItemsFriction
            this.FrictionItems.Clear();

            if (this.ICLSampler == null)
                LoadICLModule();

            // The start time goes to the confirmation form, which uses it to show the module's own
            // events for this run.
            this.deviceTestStartTime = GetDeviceTime();


            #region WorkAround for Firmware-Issue
            // Failures are ignored so that diagnostics cannot stop initialization. DoFinalizeTest
            // compares its after-run readings with these before-run values.
            try {
                string buffer = ReadErr2Buffer();
                this.PluginData.ResultValues["ERR2_BeforeRun"].ValueStr = buffer;
            }
            catch {
            }
            try {
                string notReady = GetNotReady();
                this.PluginData.ResultValues["NotReadyBeforeRun"].ValueStr = notReady;
            }
            catch {
            }
            #endregion

            this.houdiniDevice = new HoudiniDevice(this.Instrument.DeviceDriver, this.ModuleUnderTest);
            // Clears the module's recorded error events, so entries recorded before this point are
            // gone when the run starts.
            this.Instrument.DeviceDriver.GetErrorEventList(this.ModuleUnderTest).Clear();

            ICL_Instrument icli = new ICL_Instrument(Instrument.DeviceDriver);
            List<ICL_BaseDevice> bases = icli.BaseModules;
            foreach (ICL_BaseDevice bd in bases) {
                if (bd is ICL_Pump) {
                    ((ICL_Pump)bd).SwitchOff();
                }
            }

            SetVisibilityLevelForAllTables(hiddenItemsMinVisibilityLevel);
            SetVisibilityLevelForAllSignals(hiddenItemsMinVisibilityLevel);

            Instrument.SendCommand(ModuleUnderTest, @"HPS:~AMPS:DFLT");

            var executionEnviromentString = GetExecutionEnvironment();
            this.PluginData.ResultValues["ExecutionEnvironment"].ValueStr = executionEnviromentString;
            this.PluginData.ResultValues["ExecutionEnvironment"].ValueStrLocalized = executionEnviromentString;

            var reply = Instrument.SendCommand(ModuleUnderTest, @"ACT:BTMP?");
            // Only an accepted reply that parses in invariant culture is stored. For example,
            // "23.456" becomes "23.46 °C" with the current culture's decimal separator.
            if (reply.IsAcceptedCommand && double.TryParse(reply.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) {
                var s = string.Format(CultureInfo.CurrentCulture, "{0:0.00} °C", d);
                this.PluginData.ResultValues["EnvironmentTemperature"].ValueStr = s;
                this.PluginData.ResultValues["EnvironmentTemperature"].ValueStrLocalized = s;
            }

            if (TestResult.TESTSTATUS == TESTSTATUS.Running) {

                var form = new HoudiniSampleHandlerFunctionTestPreparationForm();
                form.Text = TestXML.NameForLocalizedUI;

                // Development mode requires a product level above 40: 41 enables it and 40 does
                // not. It also decides later whether a low firmware version aborts the test.
                isDevelopmentMode = CurrentProductLevel > 40;
                form.Text += isDevelopmentMode ? @"   [Development Mode]" : string.Empty;

                form.IsAutoCheckAll = this.isDevelopmentMode;

                form.IsAutoreferencingRequired = houdiniDevice.IsAutoReferencingRequired;
                form.ShowIncludeWashportInAutoReferencing = houdiniDevice.CanExcludeWashportFromAutoReferencing;

                var result = DialogResult.None;
                // The dialog runs modally on the UI thread, and EndInvoke makes this thread wait
                // for its result.
                var ev = Application.OpenForms[0].BeginInvoke(new MethodInvoker(() => {
                    result = form.ShowDialog(Application.OpenForms[0]);
                }));
                Application.OpenForms[0].EndInvoke(ev);

                // Only Cancel aborts, as a user abort. Any other result continues.
                if (result == DialogResult.Cancel) {
                    this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }
                else {

                    // Add Friction Event Handler
                    this.Instrument.RemoveAutoErrorHandler(this.ModuleUnderTest);
                    // The automatic error handler is removed first, so errors from this module
                    // reach this handler instead. The handler is attached only on this path.
                    this.OnEvent += HoudiniFrictionTest_OnEvent;

                    isStoreAutoreferencingData = form.IsStoreAutoreferencingData;
                    isIncludeWashportInAutoreferencing = form.IsIncludeWashportInAutoReferencing;

                    var resultStr = isStoreAutoreferencingData ? Strings.Yes : Strings.No;
                    this.PluginData.ResultValues["StoreAutoRef"].ValueStr = resultStr;
                    this.PluginData.ResultValues["StoreAutoRef"].ValueStrLocalized = resultStr;

                    // The washport choice is recorded only when the dialog offered it.
                    if (form.ShowIncludeWashportInAutoReferencing) {
                        resultStr = isIncludeWashportInAutoreferencing ? Strings.Yes : Strings.No;
                        this.PluginData.ResultValues["IncludeWashPortInAutoRef"].ValueStr = resultStr;
                        this.PluginData.ResultValues["IncludeWashPortInAutoRef"].ValueStrLocalized = resultStr;
                    }

                    doSkipAutoreferencing = form.IsSkipAutoReferencing;

                    InitSampler();
                }
            }
        }

        /// <summary>
        /// Parses the timeout in milliseconds and sends an absolute transport move with
        /// `parameters` appended. It waits for either of two events and treats a third as an error.
        /// A non-numeric timeout fails and aborts the test without sending anything.
        /// </summary>
        public void DoSendTransMoveAbsCommand(string parameters, string timeoutMS) {
            int timeout = 0;
            if (!int.TryParse(timeoutMS, out timeout)) {
                string comment = "Error in EPC, parameter invalid: Timeout";
                TestResult.SET_COMMENT = comment;
                AddLogLine(comment, LOG_CATEGORY.LogError);
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            var eventsToWaitFor = new string[] { "25026", "25028" };
            var additionalErrors = new string[] { "25027" };
            this.SendAndWaitForEventAndCheckErrorEvents(@"TRANS:~MOVE:ABS " + parameters, false, eventsToWaitFor, additionalErrors, timeout);
        }

        /// <summary>
        /// A missing instrument or module counts as not fetched. Otherwise the needle counts as
        /// fetched when the query is accepted and its reply does not start with "0".
        /// </summary>
        private bool IsNeedleFetched() {
            if (this.Instrument == null || this.ModuleUnderTest == null)
                return false;

            var needleState = this.Instrument.SendCommand(this.ModuleUnderTest, "ACT:ACTIVE:NEEDLE?");
            return needleState.IsAcceptedCommand && !needleState.Reply.StartsWith("0");
        }

        /// <summary>
        /// Clears errors, resets the module if its state requires it, and initializes the
        /// transport. Module types starting with "K" skip the firmware check. Other modules need at
        /// least 07.23, and in development mode a lower version sends HOME:ALL instead of aborting.
        /// The sampler state is then checked, and the test aborts unless it is in one of two
        /// accepted states.
        /// </summary>
        private void InitSampler() {
            this.ICLSampler.SendCommand("CLER");

            #region Friction Initialization
            // Known error events are reset both before and after the optional reset, so any state
            // the reset leaves behind is cleared as well.
            ResetAllKnownErrorEvents(KnownErrorEvent.TestPhaseType.Init);
            #endregion

            if (IsResetRequired()) {
                // Waits up to 300000 ms, five minutes, for either completion event.
                Instrument.SendAndWaitForEvent(ModuleUnderTest, "RSET", 300000, false, new string[] { "25082", "00129" });
            }

            #region Friction Initialization
            ResetAllKnownErrorEvents(KnownErrorEvent.TestPhaseType.Init);
            #endregion

            if (!ModuleUnderTest.ModuleType.StartsWith("K") && !ModuleUnderTest.IsFWRevisionAtLeast(7, 23)) {
                if (!this.isDevelopmentMode) {
                    AddLogLine("Firmwarerevision too low (must be 07.23 at least).", LOG_CATEGORY.LogError);
                    TestResult.SET_COMMENT = string.Format(Strings.InsufficientFirmwareVersionForThisTest, ModuleUnderTest.ModuleUniqueIdentifier, ModuleUnderTest.ModuleFWRevision, @"07.23");
                    TestAutomation.Abort(TESTSTATUS.Failed);
                }
                else {
                    AddLogLine("Firmwarerevision too low (must be 07.23 at least). Skipped sending SERVICE:TRANS:INIT command.", LOG_CATEGORY.LogMessage);
                    this.ICLSampler.SendCommand("HOME:ALL");
                }
            }
            else {
                // Waits up to five minutes for one of three events. If the reply carries an "EE"
                // event, the deadlock check runs first, and HandleErrorEvent is called only if it
                // does not apply.
                ICL_Reply reply = this.ICLSampler.SendAndWaitForEvent("SERVICE:TRANS:INIT", false, new string[] { "25026", "25027", "25028" }, 300000);
                if (reply.LCReply != null && reply.LCReply.AdditionalLabDeviceData != null && reply.LCReply.AdditionalLabDeviceData is LCEventData) {
                    LCEventData EV = reply.LCReply.AdditionalLabDeviceData as LCEventData;
                    if (EV.EventType == "EE") {
                        if (!this.isAlreadyHandlingErrorEvent) {
                            if (ShowInitializationDeadLockErrorMessage(EV.CodeNumber))
                                return;

                            HandleErrorEvent();
                        } else {
                            return;
                        }
                    }
                }
            }

            // The test may have been aborted above, so metadata and the state check run only while
            // it is still running.
            if (TestResult.TESTSTATUS == TESTSTATUS.Running) {
                CollectRobotMetaData();
                bool abort = false;

                var scndEV = this.ICLSampler.LookupStateMachine("Sampler");
                switch (scndEV.CodeNumber) {
                    case 25040:
                    case 25082:
                        break;
                    default:
                        #region Friction Initialization
                        var knownErrorEvents = FindKnownErrorEvents(scndEV.CodeNumber, scndEV.ParamNumber, this.currentTestPhase);
                        if (knownErrorEvents != null && knownErrorEvents.Count > 0) {
                            // Each matching entry gets the state event as its EventData. The
                            // dialog call sits inside the loop, so it runs once per entry, each
                            // time with the whole list.
                            foreach (var knownErrorEvent in knownErrorEvents) {
                                knownErrorEvent.EventData = scndEV;
                                ShowKnownErrorEventDialog(knownErrorEvents, MessageBoxButtons.OK);
                            }

                            if (string.IsNullOrEmpty(this.TestResult.COMMENT)) {
                                this.TestResult.SET_COMMENT = scndEV.CodeDescriptionLocalized;
                            }
                        }
                        else {
                            if (string.IsNullOrEmpty(this.TestResult.COMMENT)) {
                                this.TestResult.SET_COMMENT = Strings.TestCommentSamplerNotInitialized;
                            }
                        }
                        #endregion
                        abort = true;
                        break;
                }
                if (abort) {
                    TestAutomation.Abort(TESTSTATUS.Failed);
                }
            }
        }

        /// <summary>
        /// Reads the error buffer and not-ready list again and marks each as "Yes" changed or "No"
        /// by exact string comparison with the before-run value. Read failures are ignored.
        /// </summary>
        public void DoFinalizeTest() {
            #region WorkAround for Firmware-Issue
            try {
                string buffer = ReadErr2Buffer();
                this.PluginData.ResultValues["ERR2_AfterRun"].ValueStr = buffer;
                this.PluginData.ResultValues["IsERR2Changed"].ValueStr = (buffer == this.PluginData.ResultValues["ERR2_BeforeRun"].ValueStr) ? "No" : "Yes";
            }
            catch {
            }
            try {
                string notReady = GetNotReady();
                this.PluginData.ResultValues["NotReadyAfterRun"].ValueStr = notReady;
                this.PluginData.ResultValues["IsNotReadyChanged"].ValueStr = (notReady == this.PluginData.ResultValues["NotReadyBeforeRun"].ValueStr) ? "No" : "Yes";
            }
            catch {
            }
            #endregion
        }

        /// <summary>
        /// Returns an empty string without an instrument or module, and "Ready" for an empty
        /// not-ready list. Otherwise it returns one "key: text" line per entry, for example "12: X"
        /// followed by a newline.
        /// </summary>
        private string GetNotReady() {
            string notReady = string.Empty;
            if (Instrument != null && ModuleUnderTest != null) {
                Dictionary<int, string> lr = Instrument.DeviceDriver.GetModuleNotReadyList(ModuleUnderTest, CultureInfo.InvariantCulture);
                if (lr.Count == 0)
                    notReady = @"Ready";
                else {
                    foreach(int key in lr.Keys) {
                        notReady += string.Format("{0}: {1}{2}", key, lr[key], Environment.NewLine);
                    }
                }
            }

            return notReady;
        }

        /// <summary>
        /// Converts the device's TIME? reply, in seconds since 1970, to a DateTime. For example,
        /// "60" gives 1970-01-01 00:01:00. A rejected or non-integer reply gives DateTime.MinValue.
        /// Without a sampler, the result is 1970-01-01 itself.
        /// </summary>
        private DateTime GetDeviceTime() {
            DateTime epok = new DateTime(1970, 1, 1);
            if (this.ICLSampler != null) {
                LCReplyData tr = this.ICLSampler.SendCommand("TIME?");
                if (!tr.IsAcceptedCommand)
                    return DateTime.MinValue;

                if (int.TryParse(tr.Reply, out int dt)) {
                    epok = epok.AddSeconds(dt);
                }
                else {
                    epok = DateTime.MinValue;
                }
            }
            return epok;
        }

        bool IsResetRequired()
        {
            if (this.ICLSampler != null)
            {
                LCEventData scndEV = this.ICLSampler.LookupStateMachine("Sampler");

                // Before some configurations are loaded
                switch (scndEV.CodeNumber)
                {
                    // This state alone always requires a reset.
                    case 25038:
                        return true;
                    default:
                        {
                            // After configurations are loaded
                            try {
                                // In other states, a reset is required when the ready query
                                // mentions "AxisMotorOff". If the query throws, the method falls
                                // through and returns false.
                                var result = (this.ICLSampler.SendCommand("~RDY?").Reply.Contains("AxisMotorOff"));
                                return result;
                            }
                            catch {

                            }
                        }
                        break;
                }
            }
            return false;
        }

        #endregion

        #region SetVisibilityLevelForAllSignals
        /// <summary>
        /// Applies the level to every signal. It returns false only when the data or the signal map
        /// is missing.
        /// </summary>
        bool SetVisibilityLevelForAllSignals(int visibilityLevel) {
            if (PluginData == null || PluginData.Signals == null)
                return false;

            foreach (string signalName in PluginData.Signals.Keys) {
                PluginData.Signals[signalName].TestXmlItem.SET_MIN_VISIBILITY_LEVEL = visibilityLevel;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the data is missing or the name is unknown, and changes nothing in
        /// that case.
        /// </summary>
        bool SetSignalVisibilityLevel(string signalName, int visibilityLevel) {
            if (PluginData == null || PluginData.Signals == null || !PluginData.Signals.ContainsKey(signalName))
                return false;

            PluginData.Signals[signalName].TestXmlItem.SET_MIN_VISIBILITY_LEVEL = visibilityLevel;
            return true;
        }
        #endregion

        #region SetVisibilityLevelForAllTables
        /// <summary>
        /// Same as the signal version, applied to every table.
        /// </summary>
        bool SetVisibilityLevelForAllTables(int visibilityLevel) {
            if (PluginData == null || PluginData.Tables == null)
                return false;

            foreach (string tableName in PluginData.Tables.Keys) {
                PluginData.Tables[tableName].TestXmlItem.SET_MIN_VISIBILITY_LEVEL = visibilityLevel;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the data is missing or the table name is unknown, and changes nothing
        /// in that case.
        /// </summary>
        bool SetTableVisibilityLevel(string tableName, int visibilityLevel) {
            if (PluginData == null || PluginData.Tables == null || !PluginData.Tables.ContainsKey(tableName))
                return false;

            PluginData.Tables[tableName].TestXmlItem.SET_MIN_VISIBILITY_LEVEL = visibilityLevel;
            return true;
        }
        #endregion

        #region FrictionTest

        // Identify data acquisition ranges
        public void RegisterPosCurrentTuple(string acqName, DataSignal sigPos, DataSignal sigCurrent, DataResultValue resVal) {
            // Stores only the definition IDs of the two signals and the result value, under the
            // acquisition name that Start and StopDataAcquisition look up.
            FrictionItem item = new FrictionItem(acqName, sigPos.DefId, sigCurrent.DefId, resVal.DefId);
            FrictionItems.Add(item);
        }

        public void DoInitalizeFrictionTest() {
            // From here on, known error events are looked up for the friction test phase instead
            // of the initialization phase.
            this.currentTestPhase = KnownErrorEvent.TestPhaseType.FrictionTest;
        }

        public void StartDataAcquisition(string acqName) {
            DataSignal posSig = null;
            DataSignal currentSig = null;
            var frictionAcquisition = GetFrictionAndSignals(acqName, out posSig, out currentSig);
            // Marks the last sample index present now, so a signal with 120 values gives a start
            // index of 119. Both signals must already exist.
            frictionAcquisition.StartIndexPos = posSig.YValues.Length-1;
            frictionAcquisition.StartIndexCur = currentSig.YValues.Length-1;
        }

        public void StopDataAcquisition(string acqName) {
            DataSignal posSig = null;
            DataSignal currentSig = null;
            var frictionAcquisition = GetFrictionAndSignals(acqName, out posSig, out currentSig);
            // Same as the start marker: the last sample index present when the acquisition stops.
            frictionAcquisition.StopIndexPos = posSig.YValues.Length-1;
            frictionAcquisition.StopIndexCur = currentSig.YValues.Length-1;
        }

        /// <summary>
        /// Writes an invariant "Passed" or "Failed" text, a localized text, and a validity flag
        /// that is true only when `passed` is true.
        /// </summary>
        private void SetEvaluationState(DataResultValue resultValue, bool passed) {
            resultValue.ValueStr = passed ? @"Passed" : @"Failed";
            resultValue.ValueStrLocalized = passed ? Strings.FrictionTestEvaluationPassed : Strings.FrictionTestEvaluationFailed;
            resultValue.IsValid = passed ? true : false;
        }

        /// <summary>
        /// Always stores the drive-range evaluation state. When the status after evaluation is
        /// Failed or Done, it shows any known invalid-value errors, sets the comment and aborts the
        /// automation with that status, so Done also stops the automation here. Any other status
        /// leaves the test running.
        /// </summary>
        public void FinishEvaluation() {
            SetEvaluationState(ProcedureData.ResultValues.EvaluationStateDriveRange, isDriveRangeEvaluationPassed);
            if (testStatusAfterEvaluation == TESTSTATUS.Failed || testStatusAfterEvaluation == TESTSTATUS.Done) {
                if (invalidKnownFrictionErrors.Count > 0) {
                    ShowKnownInvalidResultValuesDialog(Strings.FrictionTestCommentFrictionValuesEvaluationFailed, this.invalidKnownFrictionErrors, MessageBoxButtons.OK);
                }
                this.TestResult.SET_COMMENT = Strings.FrictionTestCommentEvaluationFailed;
                TestAutomation.Abort(testStatusAfterEvaluation);
            }
        }
        #endregion
    }
}
