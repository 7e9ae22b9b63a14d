namespace Agilent.InstrDiag.Ctrl
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Agilent.InstrDiag.Common;
    using Agilent.LabDeviceToolkit;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.Xml;
    using VisualStyles = Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

    /// <summary>
    /// The class definition of controller for application independent plug-in diagnostics (LDT2)
    /// </summary>
    public class LDT2Controller : IDisposable
    {
        /// <summary>
        /// The embedded runner is created with the UI culture of the thread that builds this
        /// controller, so its texts follow that culture.
        /// </summary>
        UIApplication ldtUiApplication = new UIApplication(System.Threading.Thread.CurrentThread.CurrentUICulture);
        UIConfiguration ldtUiConfig = new UIConfiguration();
        private Control uiHost = null;

        AppConfiguration ldtAppConfig = new AppConfiguration();
        /// <summary>
        /// Set by either StartTestrun overload. WriteLog reads it, so it must be non-null once
        /// lrsFileName is set.
        /// </summary>
        private TESTSET runningTestset = null;
        /// <summary>
        /// True only when every test in the running testset is CUSTOM_UI_ONLY. While true,
        /// LDT_TestRunDone skips its two-second wait.
        /// </summary>
        private bool isCustomUIOnlyTestset = false;

        //Event delegate declaration for starting and finishing LDT2
        private EventHandler LDTStartHandler;
        private EventHandler LDTDoneHandler;
        private EventHandler LDTInitializedHandler;
        private LRSWrittenHandler lrsWrittenHandler;
        private ErrorHandler errorHandler;
        /// <summary>
        /// Holds the plug-in name. It labels the LRSWritten event and the init-failure message.
        /// </summary>
        string resultName = string.Empty;
        /// <summary>
        /// Filled only by the runner's LrsFileWritten event. While it is empty, WriteLog reports
        /// nothing.
        /// </summary>
        string lrsFileName = string.Empty;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public LDT2Controller()
        {
        }

        /// <summary>
        /// Delegate representing the error handler for application independent plug-in diagnostics (LDT2)
        /// </summary>
        public delegate void ErrorHandler(object sender, string msg);

        /// <summary>
        /// Delegate representing the LRS file written handler for application independent plug-in diagnostics (LDT2)
        /// </summary>
        public delegate void LRSWrittenHandler(object sender, string lrsPath, string status, string modUnderTest, string resultName);

        /// <summary>
        /// An event added with EventHandler to handle starting LDT
        /// </summary>
        public event EventHandler LDTStart
        {
            // Lock-free subscribe. The combined delegate is stored only if the field still holds
            // the value read before. Otherwise the loop retries, so a concurrent add or remove is
            // not lost.
            add
            {
                EventHandler expected;
                EventHandler handler = this.LDTStartHandler;
                do
                {
                    expected = handler;
                    EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.LDTStartHandler, updated, expected);
                }
                while ((handler != expected));
            }
            // Lock-free unsubscribe, with the same compare-and-retry loop as add. Removing a
            // handler that was never added leaves the list unchanged.
            remove
            {
                EventHandler expected;
                EventHandler handler = this.LDTStartHandler;
                do
                {
                    expected = handler;
                    EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.LDTStartHandler, updated, expected);
                }
                while ((handler != expected));
            }
        }
        /// <summary>
        /// An event added with EventHandler to handle LDT Done
        /// </summary>
        public event EventHandler LDTDone
        {
            // Same compare-exchange retry pattern as LDTStart, applied to LDTDoneHandler.
            add
            {
                EventHandler expected;
                EventHandler handler = this.LDTDoneHandler;
                do
                {
                    expected = handler;
                    EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.LDTDoneHandler, updated, expected);
                }
                while ((handler != expected));
            }
            // Retries until no other thread has changed LDTDoneHandler between the read and the
            // swap.
            remove
            {
                EventHandler expected;
                EventHandler handler = this.LDTDoneHandler;
                do
                {
                    expected = handler;
                    EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.LDTDoneHandler, updated, expected);
                }
                while ((handler != expected));
            }
        }
        /// <summary>
        /// An event added with EventHandler to handle LDT being initialized
        /// </summary>
        public event EventHandler LDTInitialized
        {
            // Same compare-exchange retry pattern, applied to LDTInitializedHandler.
            add
            {
                EventHandler expected;
                EventHandler handler = this.LDTInitializedHandler;
                do
                {
                    expected = handler;
                    EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.LDTInitializedHandler, updated, expected);
                }
                while ((handler != expected));
            }
            remove
            {
                EventHandler expected;
                EventHandler handler = this.LDTInitializedHandler;
                do
                {
                    expected = handler;
                    EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange<EventHandler>(ref this.LDTInitializedHandler, updated, expected);
                }
                while ((handler != expected));
            }
        }
        /// <summary>
        /// An event added with EventHandler to handle LRS being written
        /// </summary>
        public event LRSWrittenHandler LRSWritten
        {
            // Same compare-exchange retry pattern, applied to the typed LRS-written delegate.
            add
            {
                LRSWrittenHandler expected;
                LRSWrittenHandler handler = this.lrsWrittenHandler;
                do
                {
                    expected = handler;
                    LRSWrittenHandler updated = (LRSWrittenHandler)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange<LRSWrittenHandler>(ref this.lrsWrittenHandler, updated, expected);
                }
                while ((handler != expected));
            }
            remove
            {
                LRSWrittenHandler expected;
                LRSWrittenHandler handler = this.lrsWrittenHandler;
                do
                {
                    expected = handler;
                    LRSWrittenHandler updated = (LRSWrittenHandler)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange<LRSWrittenHandler>(ref this.lrsWrittenHandler, updated, expected);
                }
                while ((handler != expected));
            }
        }

        /// <summary>
        /// An event added with EventHandler to handle Error occured in LDT2
        /// </summary>
        public event ErrorHandler ErrorOccured
        {
            // Same compare-exchange retry pattern, applied to the error delegate.
            add
            {
                ErrorHandler expected;
                ErrorHandler handler = this.errorHandler;
                do
                {
                    expected = handler;
                    ErrorHandler updated = (ErrorHandler)Delegate.Combine(expected, value);
                    handler = Interlocked.CompareExchange<ErrorHandler>(ref this.errorHandler, updated, expected);
                }
                while ((handler != expected));
            }
            remove
            {
                ErrorHandler expected;
                ErrorHandler handler = this.errorHandler;
                do
                {
                    expected = handler;
                    ErrorHandler updated = (ErrorHandler)Delegate.Remove(expected, value);
                    handler = Interlocked.CompareExchange<ErrorHandler>(ref this.errorHandler, updated, expected);
                }
                while ((handler != expected));
            }
        }

        /// <summary>
        /// Gets the testset of the current test-run
        /// </summary>
        public TESTSET Testset
        {
            get
            {
                return this.runningTestset;
            }
        }
        /// <summary>
        /// read access from the saved lrs-path
        /// </summary>
        public string LrsFileName
        {
            get
            {
                return this.lrsFileName;
            }
        }

        /// <summary>
        /// Starts the test-run
        /// </summary>
        /// <param name="system"></param>
        /// <param name="instrument"></param>
        /// <param name="device"></param>
        /// <param name="plugin">test plugin</param>
        /// <param name="driverList">local list of driver</param>
        /// <param name="host">host windows form for LDT</param>
        /// <param name="printDetails">Details as username, phone, email as for printing</param>
        public void StartTestrun(ILabSystem system, ILabInstrument instrument, ILabDevice device, ILDTPlugin plugin, IInstrument[] driverList, Control host, LDTPrintDetails printDetails)
        {
            // With no drivers nothing can be connected, so listeners get LDTDone at once and no
            // testset is built.
            if ((driverList == null) || (driverList.Length == 0))
            {
                this.OnLDTDone();
                return;
            }
            this.runningTestset = this.CreateTestset(plugin);
            // Returns silently, without raising LDTDone, when no testset could be built.
            if (this.runningTestset == null)
            {
                return;
            }

            // Module UIDs take the form "Type:Serial". For example, Type "Pump" with Serial "X1"
            // gives "Pump:X1". SUPPORTED_MODULES patterns are matched against this form.
            string selectedDevice = device.Type + ":" + device.Serial;

            // assume initially that there are no non GUI test
            isCustomUIOnlyTestset = true;

            //Set specified Module UID
            List<string> checkedDeviceUid;

            // Reused across all tests and both search loops.
            string deviceUid;
            foreach (TEST myTest in this.runningTestset.Tests)
            {
                //Note: Important data for data integrity due to the necessary serialization process
                if (myTest.TEST_SPECIFIC == null)
                {
                    // Each test needs TEST_SPECIFIC.GENERAL before MODULE_UID can be written, and
                    // the serialized result log depends on it.
                    myTest.TEST_SPECIFIC = new TEST_SPECIFIC();
                }
                if (myTest.TEST_SPECIFIC.GENERAL == null)
                {
                    myTest.TEST_SPECIFIC.GENERAL = new GENERAL();
                }

                // check if testset includes non GUI test
                if (myTest.AUTOMATION == null || myTest.AUTOMATION.UI_TO_USESpecified == false ||  myTest.AUTOMATION.UI_TO_USE != UI_TO_USE.CustomUI)
                {
                    // One test that is not custom-UI-only (or has no automation setting) is enough
                    // to clear the flag for the whole set.
                    isCustomUIOnlyTestset = false;
                }

                //Treeview disabled
                if (this.runningTestset.SHOWTREE == false)
                {

                    // With the tree hidden, every test runs on the selected device regardless of
                    // SUPPORTED_MODULES.
                    myTest.TEST_SPECIFIC.GENERAL.MODULE_UID = selectedDevice;

                }
                else
                {
                    // No supported Modules -> on selected HW
                    if (string.IsNullOrEmpty(myTest.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES) || System.Text.RegularExpressions.Regex.IsMatch(selectedDevice, myTest.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES))
                    {
                        // SUPPORTED_MODULES is a regex and IsMatch is unanchored. A match anywhere
                        // in "Type:Serial" counts.
                        myTest.TEST_SPECIFIC.GENERAL.MODULE_UID = selectedDevice;
                    }
                    //supported modules -> browse for them
                    else
                    {

                        // Reached only when the selected device does not match. The search looks
                        // for another device on the same instrument first, then on the rest of the
                        // system.
                        checkedDeviceUid = new List<string>();

                        //Serach the modules on selected system
                        foreach (ILabDevice locDevice in instrument.InstrDevList)
                        {
                            // The selected device is skipped because it is already known not to
                            // match.
                            if (locDevice.Equals(device)) continue;
                            deviceUid = locDevice.Type + ":" + locDevice.Serial;
                            if (System.Text.RegularExpressions.Regex.IsMatch(deviceUid, myTest.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES))
                            {
                                checkedDeviceUid.Add(deviceUid);
                                // Stops at the first match, so this list holds at most one entry
                                // after the instrument search.
                                break;
                            }
                        }

                        //Get Module Uid of the requested test (in the supported module list)
                        if (checkedDeviceUid.Count == 1)
                        {
                            myTest.TEST_SPECIFIC.GENERAL.MODULE_UID = checkedDeviceUid[0];
                        }
                        //If not found, serach the modules on the whole System
                        else if (checkedDeviceUid.Count == 0)
                        {
                            // Searches the other instruments. Each one can add at most one
                            // matching device.
                            foreach (ILabInstrument locInstr in system.SysInstruments)
                            {
                                if (locInstr.Equals(instrument)) continue;
                                foreach (ILabDevice locDevice in locInstr.InstrDevList)
                                {
                                    if (locDevice.Equals(device)) continue;
                                    deviceUid = locDevice.Type + ":" + locDevice.Serial;
                                    if (System.Text.RegularExpressions.Regex.IsMatch(deviceUid, myTest.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES))
                                    {
                                        checkedDeviceUid.Add(deviceUid);
                                        break;
                                    }
                                }
                            }
                            //Get Module Uid of the requested test (in the supported module list)
                            if (checkedDeviceUid.Count == 1)
                            {
                                myTest.TEST_SPECIFIC.GENERAL.MODULE_UID = checkedDeviceUid[0];
                            }
                        }
                    }
                }
            }
            //Start Testrun
            InternalStartTestrun(plugin, driverList, host, printDetails);
        }

        /// <summary>
        /// A overload to start directly with the module (it's called selected device independent in LDT)
        /// selected by the user in the LDT treeview
        /// </summary>
        /// <param name="selectedDev">system.module / system.interface</param>
        /// <param name="plugin">test plugin</param>
        /// <param name="driverList">local list of driver</param>
        /// <param name="host">host windows form for LDT</param>
        /// <param name="printDetails">Details as username, phone, email as for printing</param>
        public void StartTestrun(string selectedDev, ILDTPlugin plugin, IInstrument[] driverList, Control host, LDTPrintDetails printDetails)
        {
            // Same early finish as the other overload: no drivers means LDTDone and no run.
            if ((driverList == null) || (driverList.Length == 0))
            {
                this.OnLDTDone();
                return;
            }
            this.runningTestset = this.CreateTestset(plugin);
            if (this.runningTestset == null)
            {
                return;
            }

            foreach (TEST myTest in this.runningTestset.Tests)
            {
                //Note: Important data for data integrity due to the necessary serialization process
                if (myTest.TEST_SPECIFIC == null)
                {
                    myTest.TEST_SPECIFIC = new TEST_SPECIFIC();
                }
                if (myTest.TEST_SPECIFIC.GENERAL == null)
                {
                    myTest.TEST_SPECIFIC.GENERAL = new GENERAL();
                }

                //Store the requested ModuleUid
                if (this.runningTestset.SHOWTREE == true)
                {
                    // With the tree shown and no regex match on selectedDev, MODULE_UID is left as
                    // the test already had it.
                    if (string.IsNullOrEmpty(myTest.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES) || System.Text.RegularExpressions.Regex.IsMatch(selectedDev, myTest.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES))
                        myTest.TEST_SPECIFIC.GENERAL.MODULE_UID = selectedDev;
                }
                else
                    myTest.TEST_SPECIFIC.GENERAL.MODULE_UID = selectedDev;
            }

            //Start Testrun
            InternalStartTestrun(plugin, driverList, host, printDetails);
        }

        /// <summary>
        /// Starts the test-run
        /// </summary>
        /// <param name="plugin">test plugin</param>
        /// <param name="driverList">local list of driver</param>
        /// <param name="host">host windows form for LDT</param>
        /// <param name="printDetails">Details as username, phone, email as for printing</param>
        private void InternalStartTestrun(ILDTPlugin plugin, IInstrument[] driverList, Control host, LDTPrintDetails printDetails)
        {
            // Set before any early return, so the init-failure message and the LRS event carry the
            // plug-in name.
            this.resultName = plugin.Name;

            // Builds one INSTRUMENT entry per driver, in the same order as driverList. The runner
            // receives both arrays together.
            INSTRUMENT[] instruments = new INSTRUMENT[driverList.Length];
            for (int driverIndex = 0; driverIndex < driverList.Length; driverIndex++)
            {
                try
                {
                    // A null entry aborts the whole run before the runner UI is added to the host.
                    if (driverList[driverIndex] == null)
                    {
                        //driver not found
                        this.OnErrorOccured(string.Format("Internal Start Testrun: driverList[{0}] is null", driverIndex));
                        this.OnLDTDone();
                        return;
                    }
                    instruments[driverIndex] = new INSTRUMENT();
                    instruments[driverIndex].INSTRUMENT_NAME = driverList[driverIndex].Identifier;
                    // A driver that is not IConnectable yields null from the cast. The
                    // NullReferenceException below then ends the run with an error and LDTDone.
                    instruments[driverIndex].CONNECTION_STRING = (driverList[driverIndex] as IConnectable).Connection.Address;
                    instruments[driverIndex].INSTRUMENT_TYPE = "LabAdvisorInstrument";
                    instruments[driverIndex].INSTRUMENT_PROTOCOL = "LabAdvisorDriver";
                }
                catch (NullReferenceException e)
                {
                    //driver not found
                    this.OnErrorOccured("Internal Start Testrun: driverList corrupt" + Environment.NewLine + "  " + e.ToString());
                    this.OnLDTDone();
                    return;
                }
            }
            //Start UI, disable unused buttons.
            //Reconfigure LDT for closing without exit.
            ldtUiApplication.Dock = DockStyle.Fill;
            ldtUiApplication.ShowUnhandledExceptions = true;

            // Remembered so that Release can take the runner back out of this control.
            this.uiHost = host;
            uiHost.Controls.Add(ldtUiApplication);

            //Hook LDT-Events
            ldtUiApplication.InitDone += new EventHandler(this.LDT_InitDone);
            ldtUiApplication.InitFailed += new EventHandler(this.LDT_InitFailed);
            ldtUiApplication.TestRunDone += new EventHandler(this.LDT_TestRunDone);
            ldtUiApplication.TestStatusChanged += new System.EventHandler<TestStatusChangedEventArgs>(this.LDT_TestStatusChanged);
            ldtUiApplication.ReceivedDataFromTest += new System.EventHandler<TestDataEventArgs>(this.LDT_ReceivedDataFromTest);
            ldtUiApplication.LrsFileWritten += new System.EventHandler<FileNameEventArgs>(this.LDT_LrsFileWritten);
            ldtUiApplication.LogOccured += new EventHandler<LogEventArgs>(ldtUiApplication_LogOccured);

            //Configure LDT2 Object, prepare interface
            if (this.runningTestset.Tests.Length == 1)
            {
                Collection<string> args = new Collection<string>();
                //single test is auto-started
                args.Add("/a");
                ldtAppConfig.ParseCommandLineArgs(new ReadOnlyCollection<string>(args));
            }
            else
            {
                // A set with more than one test raises LDTDone immediately, yet setup below
                // continues and the runner is still initialized.
                this.OnLDTDone(); //no multi-test yet
            }
            //no imports and exports
            ldtAppConfig.TestsDirectory = string.Empty;

            //apply configuration
            ldtUiConfig.SetUIConfiguration(ldtAppConfig);


            // Run LDT
            try
            {
                // Throws NullReferenceException when printDetails is null. The catch below turns
                // that into an error report.
                ldtUiApplication.CurrentUserRealName = printDetails.UserRealName;
                ldtUiApplication.CurrentUserPhoneNumber = printDetails.UserPhoneNumber;
                ldtUiApplication.CurrentUserEMail = printDetails.UserEmail;
                ldtUiApplication.CurrentSoftwareRevision = printDetails.SoftwareRevision;
                ldtUiApplication.InitApplication(this.runningTestset, instruments, driverList);

                // The instrument diagnostics style is created only when a different style is
                // active, so an existing instance is reused.
                if (!VisualStyles.CurrentVisualStyle.VisualStyle.Name.Equals("Instrument Diagnostics Style"))
                {
                    VisualStyles.CurrentVisualStyle.VisualStyle = InstrDiagVisualStyleFactory.Create();
                }

                ldtUiApplication.ApplyVisualStyle(VisualStyles.CurrentVisualStyle.VisualStyle);
            }
            catch (Exception e)
            {
                this.OnErrorOccured("LDT.InitApplication() Exception" + Environment.NewLine + "  " + e.ToString());
                //on error dump log
                this.WriteLog();
                MessageBox.Show(Strings.LDTJustDiedReviewTheLogfileForMoreInformation, Strings.Error, MessageBoxButtons.OK);
            }
            
        }


        void ldtUiApplication_LogOccured(object sender, LogEventArgs e)
        {
        	// Runner log messages are written with the Error category and level, whatever their
        	// origin.
        	FileLogger.Write(Agilent.InstrDiag.Common.LogCategory.Error, Agilent.InstrDiag.Common.LogLevel.Error, "LDT ERROR: " + e.Message, e.Exception);
        }

        public void StopTestrun()
        {
            ldtUiApplication.StopTestRun();
        }

        public bool CanStopTestRun()
        {
            return ldtUiApplication.CanStopTestRun();
        }

        /// <summary>
        /// Releases resources
        /// </summary>
        public void Release()
        {
            try
            {
                ldtUiApplication.ExitApplication();

                //Unhook LDT-Events (even if they where not hooked in before)
                ldtUiApplication.InitDone -= new EventHandler(this.LDT_InitDone);
                ldtUiApplication.InitFailed -= new EventHandler(this.LDT_InitFailed);
                ldtUiApplication.TestRunDone -= new EventHandler(this.LDT_TestRunDone);
                ldtUiApplication.TestStatusChanged -= new System.EventHandler<TestStatusChangedEventArgs>(this.LDT_TestStatusChanged);
                ldtUiApplication.ReceivedDataFromTest -= new System.EventHandler<TestDataEventArgs>(this.LDT_ReceivedDataFromTest);
                ldtUiApplication.LrsFileWritten -= new System.EventHandler<FileNameEventArgs>(this.LDT_LrsFileWritten);
                ldtUiApplication.LogOccured -= new EventHandler<LogEventArgs>(ldtUiApplication_LogOccured);

                //Remove instance from the host
                if (uiHost != null)
                {
                    if (uiHost.Controls.Contains(ldtUiApplication))
                    {
                        uiHost.Controls.Remove(ldtUiApplication);
                    }
                }

            }
            catch (Exception e)
            {
                // pass along the error but do not stop the dispose from working
                this.OnErrorOccured("Disposing of LDT failed" + Environment.NewLine + "  " + e.ToString());
            }
            // Runs after ExitApplication, which releases the test: a tool's screen writes its last
            // result then (e.g. the arm length kept on leaving), and that file is reported.
            this.WriteLog();
        }

        /// <summary>
        /// Determines the overall test status and the module under test
        /// and reports the written LRS file
        /// </summary>
        public void WriteLog()
        {
            //Retun if Lrs-file not open
            if (string.IsNullOrEmpty(lrsFileName))
            {
                return;
            }

            // Keeps the highest TESTSTATUS seen, compared by enum integer value. For example,
            // values 1 and 3 give 3, so the worst-ranked status wins if the enum orders by
            // severity.
            TESTSTATUS status = TESTSTATUS.NotSet;
            string modUnderTest = string.Empty;
            //Search testrun status
            foreach (TEST test in runningTestset.Tests)
            {
                // Takes the MODULE_UID of the first test that has one as a fallback module name.
                if ((modUnderTest == string.Empty) && (test.TEST_SPECIFIC != null) && (test.TEST_SPECIFIC.GENERAL != null) && (test.TEST_SPECIFIC.GENERAL.MODULE_UID != null))
                {
                    modUnderTest = test.TEST_SPECIFIC.GENERAL.MODULE_UID;
                }
                if (test.RESULTS != null && test.RESULTS.Length > 0)
                {
                    // Only the last entry of each RESULTS array counts, which is the most recent
                    // result of that test.
                    if ((int)test.RESULTS[test.RESULTS.Length - 1].TESTSTATUS > (int)status)
                    {
                        status = test.RESULTS[test.RESULTS.Length - 1].TESTSTATUS;
                    }
                    // A configuration under test overrides the fallback. The last test that has
                    // one determines the reported module.
                    if (test.RESULTS[test.RESULTS.Length - 1].CONFIGURATION_UNDER_TEST != null)
                        modUnderTest = test.RESULTS[test.RESULTS.Length - 1].CONFIGURATION_UNDER_TEST.ToString();
                }
            }

            // Nothing is announced when no test produced a result, even though an LRS file exists.
            if (status != TESTSTATUS.NotSet)
            {
                OnLRSWritten(this.lrsFileName, TestsetEnumConverter.ToString(status), modUnderTest, resultName);
            }
        }

        /// <summary>
        /// Dispose component
        /// </summary>
        public void Dispose()
        {
            if (ldtUiApplication != null)
            {
                // Clearing the field makes a second Dispose call a no-op.
                ldtUiApplication.Dispose();
                ldtUiApplication = null;
            }
        }

        private void FixDLLPaths(TESTSET testSet)
        {
        }

        /// <summary>
        /// Creates a testset from a plugin
        /// The hidden/no-ui style maps directly to a testset tag
        /// Otherwise the testset and the single test structure have to be created in memory
        /// </summary>
        /// <param name="plugin">the test to be loaded</param>
        /// <returns>the testset</returns>
        private TESTSET CreateTestset(ILDTPlugin plugin)
        {
            TESTSET testSet;
            // A plug-in that already carries a full TESTSET is used as is. Only plug-ins without
            // one get the generated single-test set below.
            if (plugin.Testset != null && plugin.Testset is TESTSET)
            {
                testSet = plugin.Testset as TESTSET;
            }
            else
            {
                testSet = new TESTSET();
                testSet.NAME = "'Agilent Lab Advisor' Application Independent Instrument Diagnostic";
                // A hidden tree makes StartTestrun bind every test to the selected device.
                testSet.SHOWTREE = false;
                testSet.SHOWLOG = false;
                testSet.DESCRIPTION = "'Agilent Lab Advisor' Testset";

                testSet.HELPFILE = new HELPFILE();
                testSet.HELPFILE.ShowFileNotFoundError = false;

                testSet.RESULT_LOG_CONFIGURATION = new RESULT_LOG_CONFIGURATION();
                // The result log is saved both after the test run and on close, so LrsFileWritten
                // can arrive in either case.
                testSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE = RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_TESTRUN;

                testSet.TRACING = new TRACING();

                testSet.TRACING.COMMUNICATION_TRACE = new COMMUNICATION_TRACE();
                // The plug-in trace level is mapped by enum name. Enum.Parse throws
                // ArgumentException if TRACELEVEL has no member with that name.
                testSet.TRACING.COMMUNICATION_TRACE.TRACELEVEL = (TRACELEVEL)Enum.Parse(typeof(TRACELEVEL), plugin.TraceLevel.ToString());

                testSet.TRACING.FRAMEWORK_TRACE = new FRAMEWORK_TRACE();
                testSet.TRACING.FRAMEWORK_TRACE.TRACELEVEL = (TRACELEVEL)Enum.Parse(typeof(TRACELEVEL), plugin.TraceLevel.ToString());

                testSet.TRACING.PLUGINS_TRACE = new PLUGINS_TRACE();
                testSet.TRACING.PLUGINS_TRACE.TRACELEVEL = (TRACELEVEL)Enum.Parse(typeof(TRACELEVEL), plugin.TraceLevel.ToString());

                testSet.TRACING.STORE_LOG_LINES_ON_SYS_ABORT = true;

                TEST test = new TEST();
                test.NAME = plugin.Name;
                test.NAME_LOCALIZED = plugin.Name;
                // The set contains exactly this one test, so the fixed ID cannot collide.
                test.ID = "1";

                test.LIB = new LIB();
                test.LIB.LIBNAME = plugin.AssemblyName;
                test.LIB.OBJECTNAME = plugin.ClassName;

                test.DESCRIPTION = plugin.Description;
                test.DESCRIPTION_LOCALIZED = plugin.Description;

                test.HELPFILE = new HELPFILE();
                test.HELPFILE.ShowFileNotFoundError = false;

                test.APPROXIMATE_TIME = plugin.ApproximateTime;
                test.APPROXIMATE_TIME_LOCALIZED = plugin.ApproximateTime;

                // The sections are copied only when they have the expected schema type. Otherwise
                // StartTestrun creates an empty TEST_SPECIFIC later.
                if (plugin.PrivateDataSection != null && plugin.PrivateDataSection is PRIVATEDATA)
                {
                    test.PRIVATEDATA = plugin.PrivateDataSection as PRIVATEDATA;
                }

                if (plugin.TestSpecificSection != null && plugin.TestSpecificSection is TEST_SPECIFIC)
                {
                    test.TEST_SPECIFIC = plugin.TestSpecificSection as TEST_SPECIFIC;
                }

                test.AUTOMATION = new AUTOMATION();
                // Only CustomUI produces CUSTOM_UI_ONLY, which is what allows
                // isCustomUIOnlyTestset to stay true. Any unknown value falls back to the
                // default-and-custom UI.
                switch (plugin.PluginUI)
                {
                    case ProcedureUI.Custom:
                        test.AUTOMATION.UI_TO_USE = UI_TO_USE.CustomUI;
                        break;
                    case ProcedureUI.Standard:
                        test.AUTOMATION.UI_TO_USE = UI_TO_USE.StandardUI1;
                        break;
                    case ProcedureUI.Avdvanced:
                    default:
                        test.AUTOMATION.UI_TO_USE = UI_TO_USE.StandardUI2;
                        break;
                }
                test.AUTOMATION.UI_TO_USESpecified = true;

                // Items holds exactly one test, so the run takes the single-test auto-start path.
                testSet.Items = new object[] { test };

            }
            return testSet;
        }

        /// <summary>
        /// Handler to display error occured in LDT2
        /// </summary>
        /// <param name="msg">message for the error occured</param>
        private void OnErrorOccured(string msg)
        {
            // With no subscriber the error is dropped; nothing is logged here.
            if (this.errorHandler != null)
            {
                this.errorHandler(this, msg);
            }
        }

        /// <summary>
        /// Handler to start test run on LDT2
        /// </summary>
        private void OnLDTStart()
        {
            if (this.LDTStartHandler != null)
            {
                this.LDTStartHandler(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Handler to finish test run on LDT2
        /// </summary>
        private void OnLDTDone()
        {
            if (this.LDTDoneHandler != null)
            {
                this.LDTDoneHandler(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Handler to execute event when LDT2 is initialized
        /// </summary>
        private void OnLDTInitialized()
        {
            if (this.LDTInitializedHandler != null)
            {
                this.LDTInitializedHandler(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Handler to execute event when LRS file is wirtten in LDT2
        /// </summary>
        /// <param name="lrsPath">path of LRS file</param>
        /// <param name="status">status of test result</param>
        /// <param name="modUnderTest">module under test</param>
        private void OnLRSWritten(string lrsPath, string status, string modUnderTest, string resultName)
        {
            if (this.lrsWrittenHandler != null)
            {
                this.lrsWrittenHandler(this, lrsPath, status, modUnderTest, resultName);
            }
        }

        /// <summary>
        /// handles LDT-event InitDone
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDT_InitDone(object sender, EventArgs e)
        {
            this.OnLDTInitialized();
        }

        /// <summary>
        /// handles selected LDT-events on InitFailed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDT_InitFailed(object sender, EventArgs e)
        {
            this.OnErrorOccured("Initialization of LDT failed: " + this.resultName);
            this.OnLDTDone();
        }

        /// <summary>
        /// handles selected LDT-events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDT_TestRunDone(object sender, EventArgs e)
        {
            // Waits two seconds on the thread that raised TestRunDone before announcing
            // completion, unless every test uses only the custom UI.
            if (!isCustomUIOnlyTestset)
            {
                System.Threading.Thread.Sleep(2 * 1000);
            }
            this.OnLDTDone();
        }
        /// <summary>
        /// handles selected LDT-events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDT_ReceivedDataFromTest(object sender, TestDataEventArgs e)
        {

        }
        /// <summary>
        /// handles selected LDT-events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDT_TestStatusChanged(object sender, TestStatusChangedEventArgs e)
        {
            // Only the RelayTestRunning state counts as start. Other state changes raise nothing.
            if (e.TestAutomationState == TestAutomationState.Running)
            {
                this.OnLDTStart();
            }
        }
        /// <summary>
        /// handles selected LDT-events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LDT_LrsFileWritten(object sender, FileNameEventArgs e)
        {
            // Keeps the latest file name. Each write replaces the previous path, and WriteLog
            // reports only this one.
            this.lrsFileName = e.FileName;
        }
    }
}
