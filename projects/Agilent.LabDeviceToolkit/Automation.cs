/*
 * Runs a test set of plug-in tests and tools against connected lab instruments, and saves the
 * results to a result log file. A background thread creates each test from the test-set data,
 * connects the instruments and activates the first test, then reports InitDone or InitFailed.
 * Start and stop threads work through an ordered list of selected tests. Each test passes through
 * the activate, start, finish and release steps, and every step is announced to all other tests
 * and to the host. mActiveTest, mSelectedTestSet and mRunningTestIndex are the shared run state
 * that the next-test, error and abort paths read and advance. Results and environments are
 * appended to the test-set data, which StoreRunData serializes at the moments its save mode
 * selects.
 */
using Agilent.LabDeviceToolkit.Diagnostics;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.XPath;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Linq;
using System.IO.IsolatedStorage;

using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Data;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Globalization;
using Agilent.LabDeviceToolkit.ExternalDebugUI;
using DataEngine = Agilent.LabDeviceToolkit.Data.DataEngine; // 028 has an internal class of that name


namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// The host builds it with a test set, its instruments and a UIMethodInvoker. The constructors
    /// return at once while initialization goes on in a background thread, so the host learns the
    /// outcome only through InitDone or InitFailed. After that, the tree, buttons and tests drive
    /// it through the internal methods.
    /// </summary>
    public class Automation
    {
        /// <summary>
        /// Static, so every instance writes to the same trace source, which TraceSource exposes to
        /// the rest of the assembly.
        /// </summary>
        private static EnhancedTraceSource ts = new EnhancedTraceSource();
        /// <summary>
        /// Every tree, dialog, run-panel and log update goes through this object. ExitAutomation
        /// sets it to null, after which the methods that check it for null skip their UI work.
        /// </summary>
        private UIMethodInvoker mMethodInvoker;
        /// <summary>
        /// Maps a test's integer ID to its LdtBase. It is filled once by AutomationInitThread, and
        /// every ID-based lookup casts the stored value back to LdtBase.
        /// </summary>
        private Hashtable mTests;

        /// <summary>
        /// The single test that is currently activated. Activation, start, finish and release all
        /// act on it, and the run methods compare its ID with the selected list to decide what
        /// comes next.
        /// </summary>
        private LdtBase mActiveTest;
        /// <summary>
        /// The tests of the current run, in run order. Each start entry point replaces it, and
        /// OnTestRunDone sets it to null.
        /// </summary>
        private List<LdtBase> mSelectedTestSet;
        /// <summary>
        /// Filled by FinishTest(LdtBase) and by the skip logic in TryToStartNextTest, and cleared
        /// by StartTestRunThread at the start of each run. The passed and failed counts come from
        /// these two lists.
        /// </summary>
        private List<LdtBase> mTestsPassed;
        private List<LdtBase> mTestsFailed;
        /// <summary>
        /// Position of the running test in mSelectedTestSet. StartTestRunThread sets it to 0,
        /// TryToStartNextTest advances it, and OnTestRunDone sets it to -1.
        /// </summary>
        private int mRunningTestIndex;

        /// <summary>
        /// Kept so that StopTestRunUserInitiated can abort a run that is still being started.
        /// </summary>
        private Thread mStartRunThread;
        private Thread mStopRunThread;
        private Thread mAutomationInitThread;

        /// <summary>
        /// The test-set data. New results and environments are written into it, StoreRunData
        /// serializes it and also locks on it, and ExitAutomation sets it to null.
        /// </summary>
        private TESTSET mUsedTestSet;
        private INSTRUMENT[] mInstrumentsUnderTest;
        private LabDeviceMgr mLabDeviceMgr;
        private DataEngine mDataEngine;

        /// <summary>
        /// Log file name with its extension and the log directory. Both stay empty or null until
        /// ParseLogFileConfig fills them, and StoreRunData checks that state to decide whether
        /// parsing is still needed.
        /// </summary>
        private string mDCLogFileName = string.Empty;
        /// <summary>
        /// Cached moment and string of the log-name timestamp, so that every name part asking for a
        /// timestamp gets the same value until InvalidateTimeStamp clears the cache.
        /// </summary>
        private DateTime mParseDateTime = DateTime.MinValue;
        private string mParseDateTimeStr = string.Empty;
        /// <summary>
        /// True when the configured file name equals the generated default. In that case
        /// StoreRunData adds a random part to each saved name.
        /// </summary>
        private bool isDefaultLogFileName;
        private DirectoryInfo mDCLogDir;
        /// <summary>
        /// The instrument list last passed to ChangeInstrumentEnvironment. It is copied into each
        /// new environment record.
        /// </summary>
        private CONNECTED_INSTRUMENT[] mCurrentInstrEnv;

        private string mSelectedModuleUID = null;

        /// <summary>
        /// A one-entry cache of the last loaded resource assembly and its full path, used by
        /// FindResourceAssembly(string).
        /// </summary>
        private Assembly mTestsetResourceAssembly;
        private string mTestsetResourceAssemblyName;

        /// <summary>
        /// User and software details that GenerateNewTestEnvironment copies into each new
        /// environment. The setters also update the current environment record.
        /// </summary>
        private string mCurrentUserRealName = string.Empty;
        private string mCurrentUserPhoneNumber = string.Empty;
        private string mCurrentUserEMail = string.Empty;
        private string mCurrentSoftwareRevision = string.Empty;

        /// <summary>
        /// The environment record created last by GenerateNewTestEnvironment, or null if none has
        /// been created yet.
        /// </summary>
        private TESTENVIRONMENT mCurrentEnv = null;

        private Color treeNodeColorInvalid = Color.Red;
        private Color treeNodeColorFailed = Color.Black;

        /// <summary>
        /// The last state passed to OnTestStateChanged. TriggerTestsetReload uses it to decide
        /// whether a reload can be requested at once.
        /// </summary>
        private TestAutomationState mCurrentTestState;
        /// <summary>
        /// A reload request held back while a test was busy. FinishTest(TESTSTATUS) checks it after
        /// a test finishes normally.
        /// </summary>
        private ReloadTestsetRequestEventArgs mReloadTestsetPending = null;

        private ExternalUIWindowHost _ExtDebugWindow;
        /// <summary>
        /// The context of the thread that called InitAutomation. InitExternalUIs runs through it.
        /// </summary>
        private SynchronizationContext mSyncUI;

        private AutomationInitializationFSM m_initFSM = AutomationInitializationFSM.AddItem();

        /// <summary>
        /// Serializes whole StoreRunData calls, which can come from the run threads and from the
        /// host at the same time.
        /// </summary>
        private object storeRunDataLock = new object();

        public AutomationInitializationFSM InitFSM
        {
            get
            {
                return m_initFSM;
            }
        }

        public event EventHandler<StatusTextEventArgs> InitState;
        public event EventHandler InitDone;
        public event EventHandler InitFailed;
        public event EventHandler TestRunDone;
        public event EventHandler<TestDataEventArgs> ReceivedDataFromTest;
        public event EventHandler<TestStatusChangedEventArgs> TestStatusChanged;
        public event EventHandler<FileNameEventArgs> LrsFileWritten;
        public event EventHandler<LdtUIActionListEventArgs> LdtUIActionAdded;
        public event EventHandler<LdtUIActionListEventArgs> LdtUIActionRemoved;
        public event EventHandler<ReloadTestsetRequestEventArgs> RequestTestsetReload;

        /// <summary>
        /// Raised from the automation engine when an internal erro occured.
        /// The host application should use this to trace this erros or show to the user
        /// Parameter message contains a textual error description. Parameter e contains the exception.
        /// </summary>
        public event EventHandler<LogEventArgs> LogOccured;

        /// <summary>
        /// Sets the test tree node color of invalid tests
        /// </summary>
        public Color TreeNodeColorInvalid
        {
            get { return treeNodeColorInvalid; }
            set { treeNodeColorInvalid = value; }
        }

        /// <summary>
        /// Sets the test tree node color of failed tests
        /// </summary>
        public Color TreeNodeColorFailed
        {
            get { return treeNodeColorFailed; }
            set { treeNodeColorFailed = value; }
        }

        /// <summary>
        /// Gets the instruments under test
        /// </summary>
        public INSTRUMENT[] InstrumentsUnderTest
        {
            get { return mInstrumentsUnderTest; }
        }

        /// <summary>
        /// Gets the UID of the selected module
        /// </summary>
        public string SelectedModuleUID
        {
            get { return mSelectedModuleUID; }
        }

        public string CurrentUserRealName
        {
            get { return mCurrentUserRealName; }
            set
            {
                mCurrentUserRealName = value;
                // Before any environment record exists, only the field is kept, and
                // GenerateNewTestEnvironment copies it in later. Afterwards the current record is
                // updated too, so the next saved log carries the new value.
                if (mCurrentEnv != null)
                    mCurrentEnv.USERREALNAME = value;
            }
        }

        public string CurrentUserPhoneNumber
        {
            get { return mCurrentUserPhoneNumber; }
            set
            {
                mCurrentUserPhoneNumber = value;
                if (mCurrentEnv != null)
                    mCurrentEnv.USERPHONENUMBER = value;
            }
        }

        public string CurrentUserEMail
        {
            get { return mCurrentUserEMail; }
            set
            {
                mCurrentUserEMail = value;
                if (mCurrentEnv != null)
                    mCurrentEnv.USEREMAIL = value;
            }
        }

        public string CurrentSoftwareRevision
        {
            get { return mCurrentSoftwareRevision; }
            set
            {
                mCurrentSoftwareRevision = value;
                if (mCurrentEnv != null)
                    mCurrentEnv.SOFTWAREREVISION = value;
            }
        }

        public LabDeviceMgr CurrentInstrument
        {
            get { return mLabDeviceMgr; }
            set { mLabDeviceMgr = value; }
        }

        public Automation()
        {
        }

        /// <summary>
        /// Passes a null module UID to the full constructor.
        /// </summary>
        public Automation(TESTSET testSet, INSTRUMENT[] instrumentsUnderTest, ref UIMethodInvoker methodInvoker)
            : this(testSet, instrumentsUnderTest, ref methodInvoker, null)
        {
        }

        public Automation(TESTSET testSet, INSTRUMENT[] instrumentsUnderTest, ref UIMethodInvoker methodInvoker, string selectedModuleUID)
        {
            // An empty object array sends AutomationInitThread into the branch that creates its
            // own LabDeviceMgr and connects every instrument under test.
            InitAutomation(testSet, instrumentsUnderTest, new object[0], ref methodInvoker, selectedModuleUID);
        }

        /// <summary>
        /// labDevices is expected to be an object array. If its first element is a LabDeviceMgr,
        /// that manager is reused as it is. Otherwise each element is added to a new manager before
        /// the instruments are connected.
        /// </summary>
        public Automation(TESTSET testSet, INSTRUMENT[] instrumentsUnderTest, object labDevices, ref UIMethodInvoker methodInvoker, string selectedModuleUID)
        {
            InitAutomation(testSet, instrumentsUnderTest, labDevices, ref methodInvoker, selectedModuleUID);
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            HandleUnhandledException(e.Exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            HandleUnhandledException((Exception)e.ExceptionObject);
        }

        /// <summary>
        /// InitAutomation registers this handler for both AppDomain and WinForms thread exceptions.
        /// LogOccured is raised every time, while the dialog and the file entry appear only when
        /// Globals.ShowUnhandledExceptions is set.
        /// </summary>
        private void HandleUnhandledException(Exception ex)
        {
            OnLogOccured("UnhandledException Handler", ex);

            if (Globals.ShowUnhandledExceptions)
            {
                mMethodInvoker.ShowUnhandledExceptionBox("An unhandled exception occured in module " + ex.Source, ex, -1, -1);

                //log unhandled exception to file
                LogLastUnhandledException(ex);
            }
        }

        /// <summary>
        /// Appends a timestamped entry with the full exception text and a separator line to
        /// UnhandledExceptionLog.log in the global log directory. It does nothing when that
        /// directory is null or missing, and swallows any I/O error, so the exception handler
        /// cannot throw from here.
        /// </summary>
        private void LogLastUnhandledException(Exception ex)
        {
            FileInfo fi = new FileInfo(Application.ExecutablePath);

            if (Globals.gLogDirectory != null)
            {
                if (Globals.gLogDirectory.Exists)
                {
                    try
                    {
                        // FileMode.Append creates the file when it is missing and writes at its
                        // end. FileShare.ReadWrite lets other handles keep the file open at the
                        // same time.
                        using (FileStream fileStream = new FileStream(Globals.gLogDirectory.FullName + "\\UnhandledExceptionLog.log", FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                        using (StreamWriter strmWriter = new StreamWriter(fileStream))
                        {
                        strmWriter.WriteLine();
                        strmWriter.WriteLine(System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToLongTimeString());
                        strmWriter.Write(ex.ToString());
                        strmWriter.WriteLine();
                        strmWriter.WriteLine("-------------------------------------------------");
                        strmWriter.Flush();
                        strmWriter.Close();
                        fileStream.Close();
                        }
                    }
                    catch (Exception) { }
                }
            }
        }


        /// <summary>
        /// Gets the enhanced trace source
        /// </summary>
        internal static EnhancedTraceSource TraceSource
        {
            get
            {
                return ts;
            }
        }

        /// <summary>
        /// Opens the active test's own help file, parented to the invoker's form.
        /// VerifyTestHelpFile may have replaced that file by a group or global one during
        /// initialization.
        /// </summary>
        internal void ShowHelp()
        {
            if (mActiveTest != null && mActiveTest.TestXML.HELPFILE != null)
            {
                mActiveTest.TestXML.HELPFILE.ShowHelp(mMethodInvoker.FindForm());
            }
        }

        /// <summary>
        /// Builds a message with the method name and the test's type, then the inner exception's
        /// message and stack, then the outer one. It marks the test invalid, greys its tree node
        /// out with the invalid color and icon, and traces the message as an error.
        /// </summary>
        private void SetTestErrorDescription(LdtBase test, string methodName, Exception ex)
        {
            string description = "The following error occured during call of " + methodName + " at object " + test.GetType().ToString()
                + Environment.NewLine + Environment.NewLine;

            if (ex.InnerException != null)
            {
                description += ex.InnerException.Message + Environment.NewLine + ex.InnerException.StackTrace
                    + Environment.NewLine + Environment.NewLine;
            }
            description += ex.Message + Environment.NewLine + ex.StackTrace;

            // Once invalid, the test is refused by StartTest, and ActivationChanged neither
            // releases nor activates it.
            test.Valid = false;
            test.InvalidDescription = description;

            if (mMethodInvoker != null)
                mMethodInvoker.Tree_MarkNode(test.ID, false, CheckState.Unchecked, treeNodeColorInvalid, UITreeIconTypes.Invalid);

            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Error, description);
        }

        /// <summary>
        /// Runs the activation handshake in a fixed order: the activating flag, the Activating
        /// broadcast, the plug-in's OnActivating, then the test becomes mActiveTest, followed by
        /// the Active flag, the Active broadcast, OnActivated and the tree selection. It returns
        /// false on any exception after marking the test invalid. If the failure comes after
        /// mActiveTest was assigned, mActiveTest already points to the failed test.
        /// </summary>
        private bool ActivateTest(LdtBase test)
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::ActivateTest: " + test.ID.ToString() + ";" + test.Name);
            try
            {
                test.IsActivating = true;
                NotifyInactiveTests(test, TestAutomationState.Activating);
                test.Automation.OnActivating();
                mActiveTest = test;

                // A test reached through ActivateAnotherTest carries the ID of the test that
                // opened it, and the internal-activate UI is set with empty text for it.
                if (mActiveTest.InternalActivatorID > -1)
                    mMethodInvoker.SetInternalActivateUI(Strings.EmptyString);

                test.Active = true;
                test.IsActivating = false;
                NotifyInactiveTests(test, TestAutomationState.Active);
                test.Automation.OnActivated();
                mMethodInvoker.Tree_SelectNode(test.ID);
                return true;
            }
            catch (Exception ex)
            {
                OnLogOccured("Activate()", ex);
                SetTestErrorDescription(test, "Activate()", ex);
                return false;
            }
        }

        /// <summary>
        /// Grows RESULTS by one slot and copies the old entries in. For example, two stored results
        /// become an array of three whose last slot belongs to the new run. A new TESTRESULT is
        /// then wrapped around the test data, and the code below writes ENVIRONMENTID into that
        /// last slot.
        /// </summary>
        private void InitializeNewTestResult(LdtBase test)
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "InitializeNewTestResult: " + test.ID.ToString() + ";" + test.Name);

            if (test.TestXML.RESULTS == null)
            {
                test.TestXML.RESULTS = new RESULT[1];
            }
            else
            {
                RESULT[] results = new RESULT[test.TestXML.RESULTS.Length + 1];
                Array.Copy(test.TestXML.RESULTS, results, test.TestXML.RESULTS.Length);
                test.TestXML.RESULTS = results;
            }

            test.TestResult = new TESTRESULT(test.TestXML);

            // Links the new result to the newest environment record, or to "-1" when no
            // environment has been generated.
            if (mUsedTestSet.TESTENVIRONMENTS != null)
                test.TestXML.RESULTS[test.TestXML.RESULTS.Length - 1].ENVIRONMENTID = mUsedTestSet.TESTENVIRONMENTS[mUsedTestSet.TESTENVIRONMENTS.Length - 1].ID;
            else
                test.TestXML.RESULTS[test.TestXML.RESULTS.Length - 1].ENVIRONMENTID = "-1";

            // The test's screen is shown again after the new result exists.
            TestUserInterface(test);
        }

        /// <summary>
        /// Returns false for a tool (a test whose IsTest is false), for an invalid test, and when
        /// OnStarting throws BeforeStartFailedException. It returns true when the test started,
        /// when the plug-in already ended the test in OnStarted, or when the start thread was
        /// aborted.
        /// </summary>
        private bool StartTest(LdtBase test)
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::StartTest: " + test.ID.ToString() + ";" + test.Name);
            if (!test.IsTest)
                return false;

            try
            {
                InitializeNewTestResult(test);
                test.WarningCount = 0;

                if (mMethodInvoker != null)
                    mMethodInvoker.Tree_MarkTestAsRunning(test.ID);

                try
                {
                    // OnStarting may refuse the start by throwing BeforeStartFailedException. The
                    // result is then AbortedbySystem with the exception text as comment, and the
                    // test stays valid.
                    NotifyInactiveTests(test, TestAutomationState.Starting);
                    test.TestAutomation.OnStarting();
                }
                catch (BeforeStartFailedException ex)
                {
                    OnLogOccured("Error in StartTest()", ex);
                    Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Error, ex.Message);
                    if (test.TestResult != null)
                    {
                        test.TestResult.SET_TESTSTATUS = TESTSTATUS.AbortedbySystem;
                        test.TestResult.SET_COMMENT = ex.Message;
                    }
                    return false;
                }

                test.TestAutomation.IsRunning = true;
                if (test.TestResult != null)
                    test.TestResult.SET_TESTSTATUS = TESTSTATUS.Running;

                if (test.Valid)
                {
                    NotifyInactiveTests(test, TestAutomationState.Running);
                    test.TestAutomation.OnStarted();

                    // OnStarted may already have finished the test and cleared IsRunning. In that
                    // case the procedure is not started.
                    if (!test.TestAutomation.IsRunning)
                        return true;

                    test.Procedure?.StartProcedure();
                    return true;
                }
                return false;
            }
            catch (ThreadAbortException)
            {
                OnLogOccured("StartRunThread aborted. Test run aborted by user.", null);
                Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Warning,
                                          "StartRunThread aborted. Test run aborted by user.");
                return true;
            }
            catch (Exception ex)
            {
                OnLogOccured("StartTest()", ex);
                test.TestAutomation.IsRunning = false;
                SetTestErrorDescription(test, "StartTest()", ex);
                return false;
            }
        }

        /// <summary>
        /// Every other test in mTests, active or not, gets the state change through
        /// OnAnotherTestStateChanged. The host event comes last, and it also records the state in
        /// mCurrentTestState.
        /// </summary>
        private void NotifyInactiveTests(LdtBase test, TestAutomationState testAutomationState)
        {
            foreach (LdtBase otherTest in mTests.Values)
            {
                if (test != otherTest)
                    otherTest.Automation.OnAnotherTestStateChanged(new AnotherTestStatusEventArgs(test, testAutomationState));
            }
            OnTestStateChanged(new TestStatusChangedEventArgs(test, testAutomationState));
        }

        /// <summary>
        /// Sorts the test into the passed or failed list by its result status before the plug-in is
        /// called. A missing result counts as failed, while a NotSet or Running status lands in
        /// neither list. The run counts are then refreshed and the finish handshake runs.
        /// </summary>
        private bool FinishTest(LdtBase test)
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::StopTest: " + test.ID.ToString() + ";" + test.Name);
            // -1 clears the running mark in the tree.
            mMethodInvoker?.Tree_MarkTestAsRunning(-1);

            // A tool gets no finish handshake, and the false result sends callers such as
            // StopTestRunUserInitiatedThread into their release path.
            if (!test.IsTest)
                return false;

            if (test.TestResult == null)
            {
                mTestsFailed.Add(test);
            }
            else
            {
                switch (test.TestResult.TESTSTATUS)
                {
                    case TESTSTATUS.Passed:
                    case TESTSTATUS.Done:
                        mTestsPassed.Add(test);
                        break;
                    case TESTSTATUS.Failed:
                    case TESTSTATUS.AbortedbySystem:
                    case TESTSTATUS.AbortedbyUser:
                        mTestsFailed.Add(test);
                        break;
                }
            }

            // Refreshed before the plug-in calls, so the counts already include this test while it
            // finishes.
            SetRunInformation();

            try
            {
                NotifyInactiveTests(test, TestAutomationState.Finishing);
                test.TestAutomation.OnFinishing();
                test.TestAutomation.IsRunning = false;
                NotifyInactiveTests(test, TestAutomationState.Active);
                test.TestAutomation.OnFinished();
                return true;
            }
            catch (Exception ex)
            {
                OnLogOccured("StopTest()", ex);
                SetTestErrorDescription(test, "StopTest()", ex);
                return false;
            }
            finally
            {
                test.TestAutomation.IsRunning = false;
            }
        }

        /// <summary>
        /// Runs the release handshake and removes a valid test's custom action items and merged
        /// tool strip from the UI. appIsExiting keeps the test from being marked invalid on failure
        /// while the engine shuts down. Active is cleared in every case.
        /// </summary>
        private bool ReleaseTest(LdtBase test, bool appIsExiting)
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::ReleaseTest: " + test.ID.ToString() + ";" + test.Name);
            try
            {
                NotifyInactiveTests(test, TestAutomationState.Releasing);
                test.Automation.OnReleasing();

                if (test.Valid && test is ICustomActionItems)
                    mMethodInvoker.RemoveActionItemList();

                if (test.Valid && test is ICustomToolStrip)
                    mMethodInvoker.MergeToolStrip(null);

                NotifyInactiveTests(test, TestAutomationState.Inactive);
                test.Automation.OnReleased();
                return true;
            }
            catch (Exception ex)
            {
                OnLogOccured("ReleaseTest()", ex);
                if (!appIsExiting)
                    SetTestErrorDescription(test, "ReleaseTest()", ex);
                return false;
            }
            finally
            {
                test.Active = false;
            }
        }

        /// <summary>
        /// Used when a test was started by another test (InternalCallerID &gt; -1). The log is
        /// stored for the TEST, TESTRUN and RUN save modes. With the Automatic return mode, control
        /// goes straight back to the calling test. Otherwise a Back button is shown and the called
        /// test stays active until SetUserInterfaceAfterManualTestRun is called.
        /// </summary>
        private void ResetAutomaticRunUI()
        {
            if (mUsedTestSet.RESULT_LOG_CONFIGURATION != null && mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODESpecified)
            {
                if (mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_TEST
                  || mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_TESTRUN
                  || mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_RUN)
                {
                    StoreRunData();
                }
            }

            if (mActiveTest.InternalAutomaticMode == LdtBase.AutomationControl.ReturnModes.Automatic)
                SetUserInterfaceAfterAutomaticTestRun();
            else
                mMethodInvoker.SetAutomaticRunUIButtonCaption(mActiveTest, LdtBase.AutomationControl.AutomationControlButtons.Back, true);

            mMethodInvoker.SetNoRunUI();
        }

        /// <summary>
        /// Returns true when the screen was shown, or when there is no invoker to show it.
        /// </summary>
        private bool TestUserInterface(LdtBase test)
        {
            if (test != null)
            {
                Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                          "Automation::SetTestUserInterface: " + test.ID.ToString() + ";" + test.Name);
            }
            try
            {
                if (mMethodInvoker != null)
                    mMethodInvoker.TestUserInterface(test);
                return true;
            }
            catch (Exception ex)
            {
                OnLogOccured("UserInterface()", ex);
                SetTestErrorDescription(test, "UserInterface()", ex);
                // After an error the UI is shown again for the test, which is now marked invalid,
                // so an invalid test's UI is shown. If that call throws too, the error is only logged.
                try
                {
                    if (mMethodInvoker != null)
                        mMethodInvoker.TestUserInterface(test);
                }
                catch (Exception retryEx)
                {
                    OnLogOccured("UserInterface()", retryEx);
                }
                return false;
            }
        }

        /// <summary>
        /// Maps the IDs to tests through mTests in the given order, which becomes the run order. An
        /// unknown ID adds a null entry.
        /// </summary>
        internal void StartTestRunUserInitiated(List<int> testSet)
        {
            mSelectedTestSet = new List<LdtBase>();
            foreach (int testId in testSet)
                mSelectedTestSet.Add((LdtBase)mTests[testId]);
            StartTestRun();
        }

        /// <summary>
        /// Takes the run list from the tests checked in the tree, in the order the tree returns
        /// them.
        /// </summary>
        internal void StartSelectedTestSet()
        {
            int[] selectedTests = mMethodInvoker.Tree_GetSelectedTests();
            mSelectedTestSet = new List<LdtBase>();
            foreach (int testId in selectedTests)
                mSelectedTestSet.Add((LdtBase)mTests[testId]);
            StartTestRun();
        }

        /// <summary>
        /// Aborts a start thread that is still alive, then finishes the active test on its own
        /// background thread, so the calling UI thread does not wait for the plug-in. The caller's
        /// UI culture is copied to that thread.
        /// </summary>
        internal void StopTestRunUserInitiated()
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::StopTestRunUserInitiated");

            if (mStartRunThread != null && mStartRunThread.IsAlive)
                mStartRunThread.Abort();

            mStopRunThread = new Thread(new ThreadStart(StopTestRunUserInitiatedThread));
            mStopRunThread.CurrentUICulture = CultureInfo.CurrentUICulture;
            mStopRunThread.IsBackground = true;
            mStopRunThread.Name = "StopRunThread";
            mStopRunThread.Start();
        }

        /// <summary>
        /// The test's own CanClose decides only for an ITestClosing test that is a tool, is
        /// running, or already has a result status. Every other case allows stopping.
        /// </summary>
        internal bool CanStopTest()
        {
            if (mActiveTest != null && mActiveTest is ITestClosing)
            {
                if (!mActiveTest.IsTest
                  || mActiveTest.TestAutomation.IsRunning
                  || (mActiveTest.TestResult != null && mActiveTest.TestResult.TESTSTATUS != TESTSTATUS.NotSet))
                {
                    return ((ITestClosing)mActiveTest).CanClose();
                }
            }
            return true;
        }

        /// <summary>
        /// Data goes only to the active test, and it is dropped when no test is active.
        /// </summary>
        internal void SendDataToTest(object data)
        {
            if (mActiveTest != null)
                mActiveTest.Automation.OnDataReceived(data);
        }

        /// <summary>
        /// Appends a new environment record to the test set and makes it current. Its ID is its
        /// index as a string: with two existing records the array grows to three and the new ID is
        /// "2". The record captures the machine, the login, the OS, the cultures, the user and
        /// software details, and any connected instruments.
        /// </summary>
        private void GenerateNewTestEnvironment()
        {
            if (mUsedTestSet == null)
                return;

            if (mUsedTestSet.TESTENVIRONMENTS == null)
                mUsedTestSet.TESTENVIRONMENTS = new TESTENVIRONMENT[1];
            else
                Array.Resize(ref mUsedTestSet.TESTENVIRONMENTS, mUsedTestSet.TESTENVIRONMENTS.Length + 1);

            TESTENVIRONMENT environment = new TESTENVIRONMENT();
            environment.ID = Convert.ToString(mUsedTestSet.TESTENVIRONMENTS.Length - 1, CultureInfo.InvariantCulture);
            environment.HOSTNAME = SystemInformation.ComputerName;
            environment.NTLOGIN = SystemInformation.UserDomainName + "\\" + SystemInformation.UserName;
            environment.OSVERSION = Environment.OSVersion.VersionString;
            environment.SOFTWAREREVISION = mCurrentSoftwareRevision;
            environment.TIMESTAMP = DateTime.Now;
            environment.USERNAME = SystemInformation.UserDomainName + "\\" + SystemInformation.UserName;
            environment.USERREALNAME = mCurrentUserRealName;
            environment.USERPHONENUMBER = mCurrentUserPhoneNumber;
            environment.USEREMAIL = mCurrentUserEMail;
            environment.CULTURE = CultureInfo.CurrentCulture.Name;
            environment.UICULTURE = CultureInfo.CurrentUICulture.Name;

            // Connected instruments are only known after ChangeInstrumentEnvironment has stored
            // them.
            if (mCurrentInstrEnv != null)
                environment.CONNECTED_INSTRUMENTS = mCurrentInstrEnv;

            mUsedTestSet.TESTENVIRONMENTS[mUsedTestSet.TESTENVIRONMENTS.Length - 1] = environment;
            mCurrentEnv = environment;
        }

        /// <summary>
        /// Returns from an automatically run called test. The Back caption and the automatic panel
        /// are cleared, the called test is released, and the calling test named by InternalCallerID
        /// is activated and shown. When InternalCallerID is -1, no test is reactivated.
        /// </summary>
        private void SetUserInterfaceAfterAutomaticTestRun()
        {
            mMethodInvoker.SetAutomaticRunUIButtonCaption(mActiveTest, LdtBase.AutomationControl.AutomationControlButtons.Back, false);
            mMethodInvoker.SetAutomaticRunUI(false, Strings.EmptyString);

            if (!ReleaseTest(mActiveTest, false))
            {
                StopTestOnError(mActiveTest, false, false, true);
                return;
            }

            if (mActiveTest.InternalCallerID != -1)
            {
                if (!ActivateTest((LdtBase)mTests[mActiveTest.InternalCallerID]))
                {
                    StopTestOnError(mActiveTest, false, false, false);
                    TestUserInterface(mActiveTest);
                    return;
                }
                if (!TestUserInterface(mActiveTest))
                {
                    StopTestOnError(mActiveTest, true, false, true);
                }
            }
        }

        /// <summary>
        /// Returns from a called or opened test after the user pressed Back. The caller takes
        /// priority over the activator: a test started from test 2 returns to 2, and one opened by
        /// ActivateAnotherTest from test 3 returns to 3. Both IDs are cleared first, so a later run
        /// of this test does not return anywhere.
        /// </summary>
        internal void SetUserInterfaceAfterManualTestRun()
        {
            int returnTestId;
            if (mActiveTest.InternalCallerID > -1)
                returnTestId = mActiveTest.InternalCallerID;
            else
                returnTestId = mActiveTest.InternalActivatorID;

            mActiveTest.InternalCallerID = -1;
            mActiveTest.InternalActivatorID = -1;

            mMethodInvoker.SetAutomaticRunUIButtonCaption(mActiveTest, LdtBase.AutomationControl.AutomationControlButtons.Abort, false);
            mMethodInvoker.SetAutomaticRunUI(false, Strings.EmptyString);

            if (!ReleaseTest(mActiveTest, false))
            {
                StopTestOnError(mActiveTest, false, false, true);
                return;
            }
            if (!ActivateTest((LdtBase)mTests[returnTestId]))
            {
                StopTestOnError(mActiveTest, false, false, false);
                TestUserInterface(mActiveTest);
                return;
            }
            if (!TestUserInterface(mActiveTest))
            {
                StopTestOnError(mActiveTest, true, false, true);
            }
        }

        /// <summary>
        /// Moves the run on after the active test finished. If the active test is not the last one
        /// in the list, it stores the log in TEST mode, releases the test, skips later tests whose
        /// required tests failed, and then activates, shows and starts the next one. When no test
        /// is left, the run ends.
        /// </summary>
        private void TryToStartNextTest()
        {
            // Comparing by ID with the last list entry means the run ends as soon as the active
            // test is the last one.
            if (mSelectedTestSet[mSelectedTestSet.Count - 1].ID != mActiveTest.ID)
            {
                if (mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_TEST)
                    StoreRunData();

                if (!ReleaseTest(mActiveTest, false))
                {
                    StopTestOnError(mActiveTest, false, false, true);
                    return;
                }

                // Collected once, before the loop. A test skipped inside the loop is added to
                // mTestsFailed but not to this list, so a later test that requires a skipped test
                // is not skipped on that ground.
                List<string> failedTestIds = new List<string>();
                foreach (LdtBase failed in mTestsFailed)
                    failedTestIds.Add(failed.TestXML.ID);

                mRunningTestIndex++;
                while (mRunningTestIndex < mSelectedTestSet.Count)
                {
                    LdtBase nextTest = mSelectedTestSet[mRunningTestIndex];
                    AUTOMATION nextAutomation = nextTest.TestXML.AUTOMATION;

                    // A test without required tests is always run.
                    if (nextAutomation.REQUIREDTESTS == null || nextAutomation.REQUIREDTESTS.Length == 0)
                        break;

                    // For example, REQUIREDTESTS {"A","D"} with only D failed gives {"D"}, and D's
                    // localized name goes into the skip comment below.
                    string[] matchingIds = Array.FindAll(nextAutomation.REQUIREDTESTS,
                        requiredTestId => failedTestIds.Contains(requiredTestId));

                    // The test still runs when none of its required tests failed, when no
                    // ONREQUIREDTESTFAILED is given, or when it says RUN_TEST.
                    if (matchingIds.Length == 0
                      || !nextAutomation.ONREQUIREDTESTFAILEDSpecified
                      || nextAutomation.ONREQUIREDTESTFAILED == ONREQUIREDTESTFAILED.RUN_TEST)
                        break;

                    // a required test failed, so this test is skipped
                    if (nextTest.TestResult == null)
                        InitializeNewTestResult(nextTest);

                    LdtBase requiredTest = mTestsFailed.Find(failedTest => failedTest.TestXML.ID == matchingIds[0]);
                    nextTest.TestResult.SET_TESTSTATUS = TESTSTATUS.AbortedbySystem;

                    if (requiredTest != null)
                    {
                        nextTest.TestResult.SET_COMMENT = string.Format(Strings.OnRequiredTestFailedMessage, requiredTest.TestXML.NameForLocalizedUI);
                        if (mMethodInvoker != null)
                        {
                            // The skipped test is shown with the error icon and selected, as if it
                            // had run and failed.
                            mMethodInvoker.Tree_MarkNode(nextTest.ID, true, CheckState.Checked, treeNodeColorFailed, UITreeIconTypes.Error);
                            mMethodInvoker.Tree_SelectNode(nextTest.ID);
                        }
                    }
                    else
                    {
                        nextTest.TestResult.SET_COMMENT = Strings.OnRequiredTestFailedMessageWithoutRequiredTestName;
                    }

                    // Counted as failed and passed over. The loop goes on with the next index.
                    mTestsFailed.Add(nextTest);
                    mRunningTestIndex++;
                }

                // Every remaining test was skipped, so the run ends here.
                if (mRunningTestIndex >= mSelectedTestSet.Count)
                {
                    OnTestRunDone(new EventArgs());
                    return;
                }

                mActiveTest = mSelectedTestSet[mRunningTestIndex];

                // On each failure the path below stops the run with StopTestOnError, and the flags
                // choose whether the test is finished and whether the on-error action runs. When
                // activation fails, the screen is shown again for the now invalid test.
                if (!ActivateTest(mActiveTest))
                {
                    StopTestOnError(mActiveTest, false, false, false);
                    TestUserInterface(mActiveTest);
                    return;
                }
                if (!TestUserInterface(mActiveTest))
                {
                    StopTestOnError(mActiveTest, true, false, true);
                    return;
                }
                // A start that fails is finished as AbortedbySystem, the on-error action runs, and
                // the screen is shown again.
                if (!StartTest(mActiveTest))
                {
                    StopTestOnError(mActiveTest, true, false, true);
                    TestUserInterface(mActiveTest);
                }
            }
            else
            {
                OnTestRunDone(new EventArgs());
            }
        }

        /// <summary>
        /// Body of StartRunThread. If another test is active, it is finished when running and then
        /// released, and the first test of the list is activated and shown. Then every selected
        /// node is reset, the counters are cleared, and the first test is started.
        /// </summary>
        private void StartTestRunThread()
        {
            if (mActiveTest != null && mActiveTest.ID != mSelectedTestSet[0].ID)
            {
                if (mActiveTest.IsTest && mActiveTest.TestAutomation.IsRunning && !FinishTest(mActiveTest))
                {
                    StopTestOnError(mActiveTest, false, true, true);
                    TestUserInterface(mActiveTest);
                    return;
                }
                if (!ReleaseTest(mActiveTest, false))
                {
                    StopTestOnError(mActiveTest, false, false, true);
                    return;
                }

                mActiveTest = mSelectedTestSet[0];

                if (!ActivateTest(mActiveTest))
                {
                    StopTestOnError(mActiveTest, false, false, false);
                    TestUserInterface(mActiveTest);
                    return;
                }
                if (!TestUserInterface(mActiveTest))
                {
                    StopTestOnError(mActiveTest, true, false, true);
                    return;
                }
            }

            foreach (LdtBase test in mSelectedTestSet)
            {
                // Every test of the run gets a checked node with a blank icon before anything
                // runs.
                if (mMethodInvoker != null)
                    mMethodInvoker.Tree_MarkNode(test.ID, true, CheckState.Checked, treeNodeColorFailed, UITreeIconTypes.Blank);
            }

            mMethodInvoker.SetRunUI();
            mTestsPassed.Clear();
            mTestsFailed.Clear();
            SetRunInformation();

            // A test started by another test shows Abort instead of the normal run controls.
            if (mActiveTest != null && mActiveTest.InternalCallerID > -1 && mMethodInvoker != null)
                mMethodInvoker.SetAutomaticRunUIButtonCaption(mActiveTest, LdtBase.AutomationControl.AutomationControlButtons.Abort, true);

            // The index is set before the start. TryToStartNextTest relies on it being 0 for the
            // first test.
            mRunningTestIndex = 0;

            // Only the first test is started here. Each following one is started by
            // TryToStartNextTest when the running test reports through FinishTest(TESTSTATUS).
            if (!StartTest(mActiveTest))
            {
                if (mActiveTest != null && mActiveTest.InternalCallerID > -1)
                    ResetAutomaticRunUI();
                else
                    CheckOnErrorBehavior();

                TestUserInterface(mActiveTest);
                return;
            }
        }

        /// <summary>
        /// Shared error exit for the run steps. callStop marks the result AbortedbySystem and
        /// finishes the test while IsAborting is set, so a nested AbortTest call returns at once.
        /// callRelease releases the test. checkOnError lets CheckOnErrorBehavior decide whether the
        /// run goes on.
        /// </summary>
        private void StopTestOnError(LdtBase test, bool callStop, bool callRelease, bool checkOnError)
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::StopTestOnError: " + test.Name);
            if (callStop)
            {
                if (test.TestResult != null)
                    test.TestResult.SET_TESTSTATUS = TESTSTATUS.AbortedbySystem;

                mActiveTest.TestAutomation.IsAborting = true;
                FinishTest(test);
                mActiveTest.TestAutomation.IsAborting = false;
            }
            if (callRelease)
                ReleaseTest(test, false);

            if (checkOnError)
                CheckOnErrorBehavior();
        }

        /// <summary>
        /// Body of StopRunThread. The active test is marked AbortedbyUser and finished while
        /// IsAborting is set, and its node gets the error icon. A called test returns through
        /// ResetAutomaticRunUI. Otherwise STOP and CONTINUE both end the run, so a user abort does
        /// not move on to the next test, and RUNTEST starts the on-error test. A
        /// NullReferenceException is only logged.
        /// </summary>
        private void StopTestRunUserInitiatedThread()
        {
            try
            {
                if (mActiveTest.TestResult != null)
                    mActiveTest.TestResult.SET_TESTSTATUS = TESTSTATUS.AbortedbyUser;

                mActiveTest.TestAutomation.IsAborting = true;
                if (!FinishTest(mActiveTest))
                {
                    StopTestOnError(mActiveTest, false, true, true);
                    // A tool (no test) was released above with its screen: a new screen would be
                    // bound to its result and write it again when it is released in turn.
                    if (mActiveTest.IsTest)
                        TestUserInterface(mActiveTest);
                    mActiveTest.TestAutomation.IsAborting = false;
                    return;
                }
                mActiveTest.TestAutomation.IsAborting = false;

                mMethodInvoker.Tree_MarkNode(mActiveTest.ID, true, CheckState.Checked, treeNodeColorFailed, UITreeIconTypes.Error);

                if (mActiveTest.InternalCallerID > -1)
                {
                    ResetAutomaticRunUI();
                }
                else
                {
                    switch (mActiveTest.TestXML.AUTOMATION.ONERROR.ONERRORACTION)
                    {
                        case ONERRORACTION.ONERRORACTION_STOP:
                        case ONERRORACTION.ONERRORACTION_CONTINUE:
                            OnTestRunDone(new EventArgs());
                            break;

                        case ONERRORACTION.ONERRORACTION_RUNTEST:
                            RunOnErrorTest();
                            break;
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                OnLogOccured("Null Reference in StopTestRunUserInitiatedThread", ex);
            }
        }

        /// <summary>
        /// RUNTEST holds a test ID behind one leading character, which is removed before parsing,
        /// so "T12" gives ID 12. The test found under that ID is started as a new one-test run. If
        /// none is found, an error is logged and the run ends.
        /// </summary>
        private void RunOnErrorTest()
        {
            int testId = Convert.ToInt32(mActiveTest.TestXML.AUTOMATION.ONERROR.RUNTEST.Remove(0, 1), CultureInfo.InvariantCulture);
            if (mTests[testId] != null)
            {
                mSelectedTestSet = new List<LdtBase>(1) { (LdtBase)mTests[testId] };
                StartTestRun();
            }
            else
            {
                mMethodInvoker.LogLine("The defined ONERROR.RUNTEST ID " + mActiveTest.TestXML.AUTOMATION.ONERROR.RUNTEST + " is not available in this testset",
                                       "Automation", LOG_CATEGORY.LogError);
                OnTestRunDone(new EventArgs());
            }
        }

        /// <summary>
        /// Carries out the active test's ONERRORACTION: CONTINUE moves on to the next test, RUNTEST
        /// starts the on-error test, and STOP ends the run. Any other value leaves the run as it
        /// is. Without an active test the run ends.
        /// </summary>
        private void CheckOnErrorBehavior()
        {
            if (mActiveTest != null)
            {
                switch (mActiveTest.TestXML.AUTOMATION.ONERROR.ONERRORACTION)
                {
                    case ONERRORACTION.ONERRORACTION_CONTINUE:
                        TryToStartNextTest();
                        return;

                    case ONERRORACTION.ONERRORACTION_RUNTEST:
                        RunOnErrorTest();
                        return;

                    case ONERRORACTION.ONERRORACTION_STOP:
                        OnTestRunDone(new EventArgs());
                        return;

                    default:
                        return;
                }
            }
            OnTestRunDone(new EventArgs());
        }

        internal void ExitAutomation()
        {
            ExitAutomation(false);
        }
        /// <summary>
        /// Shuts the engine down. A running test is finished and the active test released, with any
        /// exception swallowed. The debug window is disposed and its handlers unhooked. The devices
        /// are disposed unless keepLabDeviceMgr is set, which keeps the manager and its connections
        /// for the host. The EXIT-mode log is stored, and the references are cleared.
        /// </summary>
        internal void ExitAutomation(bool keepLabDeviceMgr)
        {
            ts.TraceMethodCall(mActiveTest);

            try
            {

                if (mActiveTest != null)
                {
                    // ReleaseTest gets appIsExiting = true, so a failing release does not mark the
                    // test invalid during shutdown.
                    if (mActiveTest.IsTest && mActiveTest.TestAutomation.IsRunning)
                        try { FinishTest(mActiveTest); }
                        catch { }
                    try { ReleaseTest(mActiveTest, true); }
                    catch { }
                    mActiveTest = null;

                }

                _ExtDebugWindow.Dispose();

                if (mLabDeviceMgr != null)
                {
                    mLabDeviceMgr.LabDeviceAdded -= _ExtDebugWindow.ItemAddedHandler;
                    // With keepLabDeviceMgr only the debug-window subscription is removed, and
                    // mLabDeviceMgr keeps its connected devices.
                    if (!keepLabDeviceMgr)
                    {
                        mLabDeviceMgr.DisposeAllLabDevices();
                        mLabDeviceMgr = null;
                    }
                }

                if (mDataEngine != null)
                {
                    mDataEngine.HandlerCreated -= _ExtDebugWindow.ItemAddedHandler;
                    mDataEngine.DisposeAllDataHandlers();
                    mDataEngine = null;
                }

               // StoreRunData still reads mUsedTestSet, so the references are cleared only after
               // this store.
               if (mUsedTestSet.RESULT_LOG_CONFIGURATION != null)
                {
                    if (mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODESpecified)
                    {
                        if (mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_EXIT)
                        {
                            StoreRunData();
                        }
                    }
                }

                mMethodInvoker = null;
                mUsedTestSet = null;
                mInstrumentsUnderTest = null;
            }
            finally
            {
                AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
                Application.ThreadException -= Application_ThreadException;

                ts.TraceMethodEnd(mActiveTest);
            }
        }

        /// <summary>
        /// Each event raiser below traces its entry and exit through the shared trace source, and
        /// traces a note instead when the event has no subscriber.
        /// </summary>
        private void OnInitState(StatusTextEventArgs e)
        {
            ts.TraceMethodCall(mActiveTest);
            if (InitState != null)
                InitState.Invoke(this, e);
            else
                ts.TraceInformation(mActiveTest, "  ...no subscriber, event not fired.");
            ts.TraceMethodEnd(mActiveTest);
        }

        private void OnInitDone(EventArgs e)
        {
            ts.TraceMethodCall(mActiveTest);
            if (InitDone != null)
                InitDone.Invoke(this, e);
            else
                ts.TraceInformation(mActiveTest, "  ...no subscriber, event not fired.");
            ts.TraceMethodEnd(mActiveTest);
        }

        private void OnInitFailed(EventArgs e)
        {
            ts.TraceMethodCall(mActiveTest);
            if (InitFailed != null)
                InitFailed.Invoke(this, e);
            else
                ts.TraceInformation(mActiveTest, "  ...no subscriber, event not fired.");
            ts.TraceMethodEnd(mActiveTest);            
        }

        private void OnTestStateChanged(TestStatusChangedEventArgs e)
        {
            ts.TraceMethodCall(mActiveTest);
            // The state is recorded before the event is raised, so TriggerTestsetReload sees it
            // even when nobody subscribes.
            mCurrentTestState = e.TestAutomationState;
            if (TestStatusChanged != null)
                TestStatusChanged.Invoke(this, e);
            else
                ts.TraceInformation(mActiveTest, "  ...no subscriber, event not fired.");
            ts.TraceMethodEnd(mActiveTest);            
        }

        /// <summary>
        /// Ends a run. The log is stored for the TESTRUN, RUN and TEST save modes, TestRunDone is
        /// raised, and the UI goes back to its idle state. The application may then exit, and the
        /// run state is reset.
        /// </summary>
        private void OnTestRunDone(EventArgs e)
        {
            ts.TraceMethodCall(mActiveTest);
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info, "Automation::TestRunDone");
            if (mUsedTestSet != null)
            {
                // RESULT_LOG_CONFIGURATION is read without a null check. InitializeLogFileConfig
                // creates it during initialization when the test set has none.
                if (mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_TESTRUN
                  || mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_RUN
                  || mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_TEST)
                {
                    StoreRunData();
                }
            }

            if (TestRunDone != null)
                TestRunDone.Invoke(this, e);
            else
                ts.TraceInformation(mActiveTest, "  ...no subscriber, event not fired.");

            if (mMethodInvoker != null)
            {
                mMethodInvoker.SetNoRunUI();
            }

            if (Globals.gAppConf != null)
            {
                if (Globals.gAppConf.AutoQuitAfterSuccessfulTestrun)
                {
                    try
                    {
                        // Only the active test's last status decides the exit. Tests that failed
                        // earlier in the run are not checked, and any exception here, such as a
                        // missing result, just means no exit.
                        if (mActiveTest != null)
                        {
                            if (mActiveTest.TestResult.TESTSTATUS == TESTSTATUS.Passed
                              || mActiveTest.TestResult.TESTSTATUS == TESTSTATUS.Done)
                            {
                                Application.Exit();
                            }
                        }
                    }
                    catch { }
                }
                else if (Globals.gAppConf.AutoQuitAfterTestrun)
                {
                    Application.Exit();
                }
            }

            // -1 and null mark that no run is in progress until the next start builds a new list.
            mRunningTestIndex = -1;
            mSelectedTestSet = null;
            ts.TraceMethodEnd(mActiveTest);            
        }

        private void OnReceivedDataFromTest(TestDataEventArgs e)
        {
            ts.TraceMethodCall(mActiveTest);
            if (ReceivedDataFromTest != null)
                ReceivedDataFromTest.Invoke(this, e);
            else
                ts.TraceInformation(mActiveTest, "  ...no subscriber, event not fired.");
            ts.TraceMethodEnd(mActiveTest);            
        }

        /// <summary>
        /// Raise the automation engines log-occured event
        /// </summary>
        /// <param name="message"></param>
        /// <param name="e"></param>
        public void OnLogOccured(string message, Exception e)
        {
            if (LogOccured != null)
                LogOccured.Invoke(this, new LogEventArgs(message, e));
        }

        /// <summary>
        /// A test set without a log configuration gets one with the EXIT save mode, so a result log
        /// is still written when the engine exits.
        /// </summary>
        private void InitializeLogFileConfig()
        {
            //Add an empty LogFileConfig to store the lrs-file from Exit Always
            if (mUsedTestSet != null)
            {
                if (mUsedTestSet.RESULT_LOG_CONFIGURATION == null)
                {
                    mUsedTestSet.RESULT_LOG_CONFIGURATION = new RESULT_LOG_CONFIGURATION();
                    mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE = RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_EXIT;
                    mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODESpecified = true;
                }
            }
        }
        /// <summary>
        /// Fills mDCLogFileName and mDCLogDir from the log configuration and creates the directory.
        /// In NOSAVE mode they are left as they are. The defaults are the global log directory with
        /// a trailing separator, the name "LDT_Diagnosis_" plus the cached timestamp, and the
        /// ".lrs" extension.
        /// </summary>
        private void ParseLogFileConfig()
        {
            string LRSrootPath = Globals.gLogDirectory?.ToString();
            string defaultLogFilePath = LRSrootPath + Path.DirectorySeparatorChar;
            string defaultLogSubfolder = Strings.EmptyString;
            string defaultLogFileName = "LDT_Diagnosis" + "_" + GetTimeStamp();
            string defaultLogFileExt = ".lrs";

            if (mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_SAVEMODE != RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_NOSAVE)
            {
                string logFilePath = GetLogFilePath(mUsedTestSet.RESULT_LOG_CONFIGURATION, defaultLogFilePath);
                string logSubfolder = GetLogFileSubfolder(mUsedTestSet.RESULT_LOG_CONFIGURATION, defaultLogSubfolder);
                string logFileName = GetLogFileName(mUsedTestSet.RESULT_LOG_CONFIGURATION, defaultLogFileName);

                string logFileExt = GetLogFileExt(mUsedTestSet.RESULT_LOG_CONFIGURATION, defaultLogFileExt);

                // A configured name that comes out equal to the default counts as default too.
                // StoreRunData then adds a random part so repeated saves do not overwrite each
                // other.
                isDefaultLogFileName = logFileName == defaultLogFileName;

                mDCLogFileName = logFileName + logFileExt;
                // The configured path has lost its trailing backslashes, and the subfolder starts
                // with its own backslash, so "Logs\" and "\Unit" join as "Logs\Unit".
                mDCLogDir = new DirectoryInfo(logFilePath + logSubfolder);


                // DirectoryInfo.Create also creates any missing parent directories.
                if (!mDCLogDir.Exists) mDCLogDir.Create();
            }
        }

        /// <summary>
        /// Reads RESULT_LOG_PATH from mUsedTestSet, which is the same configuration the callers
        /// pass in. All trailing backslashes are cut, so "Logs\\" becomes "Logs", and a path made
        /// only of backslashes becomes empty.
        /// </summary>
        private string GetLogFilePath(RESULT_LOG_CONFIGURATION resultLogConfig, string defaultPath)
        {
            if (resultLogConfig != null
              && resultLogConfig.RESULT_LOG_PATH != null)
            {
                StringBuilder s = new StringBuilder(mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_PATH);
                while (s.Length > 0 && s[s.Length - 1] == char.Parse(@"\"))
                {
                    s.Length -= 1;
                }
                defaultPath = s.ToString();
            }
            return defaultPath;
        }

        /// <summary>
        /// Builds the subfolder from its configured items with "\" as separator. An empty result
        /// keeps the default.
        /// </summary>
        private string GetLogFileSubfolder(RESULT_LOG_CONFIGURATION resultLogConfig, string defaultSubfolder)
        {
            if (resultLogConfig != null && resultLogConfig.RESULT_LOG_SUBDIRECTORY != null)
            {
                StringBuilder logSubfolder = ParseLogConfigItems(
                    resultLogConfig.RESULT_LOG_SUBDIRECTORY.Items,
                    resultLogConfig.RESULT_LOG_SUBDIRECTORY.ItemsElementName,
                    "\\");

                if (logSubfolder.Length > 0)
                {
                    defaultSubfolder = logSubfolder.ToString();
                }
            }
            return defaultSubfolder;
        }

        /// <summary>
        /// Joins the configured name items with "_" and trims underscores at both ends. A disabled
        /// item still adds its separator, so the items A, a disabled item and B give "_A__B", which
        /// becomes "A__B".
        /// </summary>
        private string GetLogFileName(RESULT_LOG_CONFIGURATION resultLogConfig, string defaultFilename)
        {
            if (resultLogConfig != null && resultLogConfig.RESULT_LOG_FILENAME != null)
            {
                StringBuilder logFileName = ParseLogConfigItems(
                    resultLogConfig.RESULT_LOG_FILENAME.Items,
                    resultLogConfig.RESULT_LOG_FILENAME.ItemsElementName,
                    "_");

                if (logFileName.Length > 0)
                    defaultFilename = logFileName.ToString().Trim(new char[] { char.Parse(@"_") });
            }
            return defaultFilename;
        }

        /// <summary>
        /// items and itemsNames are parallel arrays, and itemsNames is cast to ItemsChoiceType2[]
        /// to tell what each item is. Every item adds the separator first. INSTRUMENTNAME (of the
        /// first instrument), TIMESTAMP and TESTSETNAME are booleans and add their text only when
        /// true. TESTSETXML_QUERY adds an XPath result and FIXEDSTRING adds its literal text.
        /// </summary>
        private StringBuilder ParseLogConfigItems(object[] items, object itemsNames, string itemSeparator)
        {
            StringBuilder parsedItems = new StringBuilder();
            ItemsChoiceType2[] resultLogItems = itemsNames as ItemsChoiceType2[];

            for (int i = 0; i < items.Length; i++)
            {
                parsedItems.Append(itemSeparator);
                switch (resultLogItems[i])
                {
                    case ItemsChoiceType2.INSTRUMENTNAME:
                        // continue skips the append but keeps the separator already written for
                        // this item.
                        if ((bool)items[i] == false)
                            continue;
                        parsedItems.Append(mInstrumentsUnderTest[0].INSTRUMENT_NAME);
                        break;

                    case ItemsChoiceType2.TIMESTAMP:
                        if ((bool)items[i] == false)
                            continue;
                        parsedItems.Append(GetTimeStamp());
                        break;

                    case ItemsChoiceType2.TESTSETXML_QUERY:
                        string queryString = items[i].ToString();
                        parsedItems.Append(GetXPathValue(queryString));
                        break;

                    case ItemsChoiceType2.TESTSETNAME:
                        if ((bool)items[i] == false)
                            continue;
                        parsedItems.Append(mUsedTestSet.NAME);
                        break;

                    case ItemsChoiceType2.FIXEDSTRING:
                        parsedItems.Append(items[i].ToString());
                        break;
                    default: break;
                }
            }

            // With "\" as separator, the first two characters are left out of the file-name
            // replacement so that the leading separator stays. Later backslashes are invalid
            // file-name characters too, so "\Unit\Run" becomes "\Unit_Run". With "_" the whole
            // text is cleaned.
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                if (itemSeparator.Equals("\\"))
                {
                    parsedItems = parsedItems.Replace(invalidChar, '_', 2, parsedItems.Length - 2);
                }
                else
                {
                    parsedItems = parsedItems.Replace(invalidChar, '_');
                }
            }
            // Invalid path characters are replaced everywhere, including the first two positions.
            foreach (char invalidChar in Path.GetInvalidPathChars())
            {
                parsedItems = parsedItems.Replace(invalidChar, '_');
            }

            return parsedItems;
        }

        private string GetLogFileExt(RESULT_LOG_CONFIGURATION resultLogConfig, string defaultFileExt)
        {
            // A null or empty RESULT_LOG_EXTENSION keeps the default extension. A
            // missing dot is added, so "log" becomes ".log".
            if (resultLogConfig != null && !string.IsNullOrEmpty(resultLogConfig.RESULT_LOG_EXTENSION))
            {
                StringBuilder lrsFileExt = new StringBuilder(mUsedTestSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_EXTENSION);
                if (lrsFileExt.Length > 0)
                {
                    if (lrsFileExt[0] != char.Parse("."))
                    {
                        lrsFileExt.Insert(0, ".");
                    }
                    defaultFileExt = lrsFileExt.ToString();
                }

            }
            return defaultFileExt;
        }

        /// <summary>
        /// The test set is serialized again on every call, so the query sees the current results.
        /// Evaluate returns a string, number or boolean, which is used as it is: "count(//TEST)" on
        /// a set of five tests gives "5". A node set is recognized by the runtime type name of its
        /// iterator, and only a single node gives a value.
        /// </summary>
        private string GetXPathValue(string queryString)
        {
            XPathNodeIterator iterator = null;
            XPathDocument doc = new XPathDocument(mUsedTestSet.SerializeTestsetToStream());
            XPathNavigator nav = doc.CreateNavigator();
            XPathExpression expr = nav.Compile(queryString);
            string evalResult = nav.Evaluate(expr).ToString();

            if (evalResult == "MS.Internal.Xml.XPath.XPathSelectionIterator")
            {
                iterator = nav.Select(expr);
                // A query matching several nodes cannot pick a unique name part, so it yields an
                // empty part. A query matching no nodes yields an empty part as well.
                if (iterator.Count > 1)
                {
                    mMethodInvoker.ShowMessageBoxIcon("Error creating log file name", "An XPath query defined as TESTSETXML_QUERY delivered an ambiguous result and can't be used as part of the log filename!",
                        UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok, -1, -1);
                    return "";
                }
                if (!iterator.MoveNext())
                    return "";
                evalResult = iterator.Current.Value;
            }

            return evalResult;
        }

        /// <summary>
        /// The first call after InvalidateTimeStamp fixes the moment, and later calls return the
        /// same text, so all name parts of one log share one timestamp. The fixed en-US culture
        /// keeps the digits and calendar independent of the user's culture.
        /// </summary>
        private string GetTimeStamp()
        {
            if (mParseDateTime == DateTime.MinValue)
            {
                mParseDateTime = DateTime.Now;
            }
            if (string.IsNullOrEmpty(mParseDateTimeStr))
            {
                mParseDateTimeStr = mParseDateTime.ToString("MM-dd-yyyy_HH-mm-ss",
                    new CultureInfo("en-US"));
            }
            return mParseDateTimeStr;
        }

        /// <summary>
        /// Clearing both values makes the next GetTimeStamp take the current time. This happens at
        /// the start of initialization and before each TESTRUN-mode store.
        /// </summary>
        private void InvalidateTimeStamp()
        {
            mParseDateTime = DateTime.MinValue;
            mParseDateTimeStr = String.Empty;
        }

        /// <summary>
        /// Writes the test set to the result log file. The lock keeps stores from different threads
        /// apart. The name is parsed on the first store, and again with a new timestamp on each
        /// store in TESTRUN mode. The log-line history may be cleared, a default name gets a random
        /// part, and an existing file can be replaced. LrsFileWritten reports the full path.
        /// </summary>
        public void StoreRunData(bool replaceExistingFile = false)
        {
            lock (storeRunDataLock)
            {
                Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                          "Automation::StoreRunData");

                if (mUsedTestSet == null)
                {
                    Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                              "UsedTestset is null, nothing to do.");
                    return;
                }

                lock (mUsedTestSet)
                {
                    // Nothing has been parsed yet, for example when the user exits before any run
                    // has stored a log.
                    if (mDCLogDir == null && mDCLogFileName == string.Empty)
                    {
                        //This case usually happens when RESULT_LOG_SAVEMODE="RESULT_SAVEMODE_EXIT/NOSAVE" and the user pushes exit button 
                        // before starting a test run or switches between files prior to running (e.g., FLEX Other DC2004A/CAL_OUTA)
                        ParseLogFileConfig();
                    }
                    else if (mUsedTestSet.RESULT_LOG_CONFIGURATION?.RESULT_LOG_SAVEMODE == RESULT_LOG_SAVEMODE.RESULT_SAVEMODE_TESTRUN)
                    {
                        InvalidateTimeStamp();
                        ParseLogFileConfig();
                    }

                    // The nullable comparisons make a missing TRACING section, or a missing status
                    // list, count as false.
                    if (mUsedTestSet.TRACING?.STORE_LOG_LINES_ON_SYS_ABORT == true ||
                        mUsedTestSet.TRACING?.STORE_LOG_LINES_FOR_TESTSTATUS?.Length > 0)
                    {
                        List<TESTSTATUS> statusLogEntryPair = new List<TESTSTATUS>();

                        // A true ON_SYS_ABORT flag overrides the status list. With that flag set
                        // and the list {Failed}, only AbortedbySystem results keep the log lines.
                        if(mUsedTestSet.TRACING.STORE_LOG_LINES_ON_SYS_ABORT)
                            statusLogEntryPair.Add(TESTSTATUS.AbortedbySystem);
                        else
                            statusLogEntryPair.AddRange(mUsedTestSet.TRACING.STORE_LOG_LINES_FOR_TESTSTATUS.ToList());

                        bool noLogLinesStored = true;

                        // Every stored result of every test is searched, including older ones kept
                        // through AppendResults, and the search stops at the first status that
                        // matches.
                        foreach (TEST t in mUsedTestSet.Tests)
                        {
                            if (t.RESULTS == null)
                                continue;

                            foreach (RESULT result in t.RESULTS)
                            {
                                if (statusLogEntryPair.Contains(result.TESTSTATUS))
                                {
                                    noLogLinesStored = false;
                                    break;
                                }
                            }
                            if (noLogLinesStored == false)
                                break;
                        }
                        // Without any matching status, the log-line history is saved as an empty
                        // array.
                        if (noLogLinesStored)
                            mUsedTestSet.LOGLINE_HISTORY = new LOG_ENTRY[]{};
                    }

                    string mCurrentFilename = mDCLogFileName;

                    // A default name such as "LDT_Diagnosis_<stamp>.lrs" gets "_" and the
                    // eight-character base of a random file name before the extension, so each
                    // store in a run writes its own file.
                    if (isDefaultLogFileName)
                    {
                        string fileName = Path.GetFileNameWithoutExtension(mDCLogFileName);
                        string fileExtension = Path.GetExtension(mDCLogFileName);
                        mCurrentFilename = fileName + "_" + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + fileExtension;
                    }

                    mCurrentFilename = System.IO.Path.Combine(mDCLogDir.FullName, mCurrentFilename);

                    // Without replaceExistingFile, an existing file is left for SerializeToFile to
                    // handle.
                    if(replaceExistingFile)
                        if (File.Exists(mCurrentFilename))
                            File.Delete(mCurrentFilename);

                    mUsedTestSet.SerializeToFile(System.IO.Path.GetDirectoryName(mCurrentFilename), System.IO.Path.GetFileName(mCurrentFilename));


                    if (LrsFileWritten != null)
                    {
                        LrsFileWritten(this, new FileNameEventArgs(mCurrentFilename));
                    }
                }
            }
        }

        /// <summary>
        /// A test without automation data counts as selectable, and only an ISTOOL entry excludes
        /// it.
        /// </summary>
        private bool IsSelectableTest(LdtBase test)
        {
            return test?.TestXML?.AUTOMATION == null || !test.TestXML.AUTOMATION.ISTOOL;
        }

        /// <summary>
        /// Shows "&lt;selected&gt; of &lt;selectable&gt;" using the TestsRunning format, with the
        /// passed and failed counts. The selectable count covers all tests in mTests except tools,
        /// so three selected out of ten tests shows those two numbers. Nothing is shown while no
        /// run list exists.
        /// </summary>
        private void SetRunInformation()
        {
            string tr = "--";
            string tp = "--";
            string tf = "--";

            if (mSelectedTestSet != null)
            {
                int numberOfTests = 0;
                foreach (var test in mTests.Values)
                {
                    if (IsSelectableTest(test as LdtBase))
                        numberOfTests++;
                }
                tr = string.Format(CultureInfo.CurrentUICulture, Agilent.LabDeviceToolkit.Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.TestsRunning),
                  mSelectedTestSet.Count, numberOfTests);
                tp = Convert.ToString(mTestsPassed.Count, CultureInfo.CurrentUICulture);
                tf = Convert.ToString(mTestsFailed.Count, CultureInfo.CurrentUICulture);

                mMethodInvoker.SetRunInformation(tr, tp, tf);
            }
        }

        /// <summary>
        /// Called when the user picks another tree node. The old test is released and the new one
        /// activated only when each is valid, and the new test's screen is always shown. Picking
        /// the active test again does nothing.
        /// </summary>
        internal void ActivationChanged(int testID)
        {
            if (testID != mActiveTest.ID)
            {
                if (mActiveTest.Valid)
                {
                    ReleaseTest(mActiveTest, false);
                }
                mActiveTest = (LdtBase)mTests[testID];
                if (mActiveTest.Valid)
                {
                    ActivateTest(mActiveTest);
                }
                TestUserInterface(mActiveTest);
            }
        }

        /// <summary>
        /// The instruments are stored first, so the new environment record includes them, and only
        /// then is the active test told about the change.
        /// </summary>
        internal void ChangeInstrumentEnvironment(CONNECTED_INSTRUMENT[] instruments)
        {
            mCurrentInstrEnv = instruments;
            GenerateNewTestEnvironment();
            mActiveTest.Automation.OnInstrumentEnvironmentChanged(instruments);
        }
        internal void AddLogLine(string message, LOG_CATEGORY category)
        {

            try
            {
                // Log lines before any activation are attributed to "<undefined>".
                string testName = mActiveTest != null ? mActiveTest.Name : "<undefined>";
                Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                          "Automation::Test_LogLine " + testName);
                if (mMethodInvoker != null)
                    mMethodInvoker.LogLine(message, testName, category);
            }
            catch (NullReferenceException) { }
        }

        internal void SendDataFromTest(int testId, object data)
        {
            OnReceivedDataFromTest(new TestDataEventArgs(testId, data));
        }

        #region Instrument methods

        /// <summary>
        /// Returns 0 when the device was created and connected, -2 when no plug-in matches its type
        /// and protocol, and -1 for any other failure. AutomationInitThread handles each code
        /// differently.
        /// </summary>
        private int TryToConnectLabDevice(INSTRUMENT instr)
        {
            if (instr == null)
            {
                throw new ArgumentNullException("instr");
            }

            try
            {
                // A nameless instrument is named after its connection string, because the manager
                // creates and connects devices by name.
                if (string.IsNullOrEmpty(instr.INSTRUMENT_NAME))
                    instr.INSTRUMENT_NAME = instr.CONNECTION_STRING;

                mLabDeviceMgr.CreateLabDevice(instr.INSTRUMENT_NAME, instr.INSTRUMENT_TYPE, instr.INSTRUMENT_PROTOCOL,
                                                    instr.CONNECTION_STRING, true);
                mLabDeviceMgr.ConnectLabDevice(instr.INSTRUMENT_NAME);
            }
            catch (PlugInNotFoundException ex)
            {
                OnLogOccured("Plugin missing to connect LabDevice of type " + instr.INSTRUMENT_TYPE + " and protocol "
                    + instr.INSTRUMENT_PROTOCOL, ex);

                Globals.gTracer.WriteLine(TracerMessageSource.Framework,
                              System.Diagnostics.TraceLevel.Info,
                              "Plugin missing to connect LabDevice of type " + instr.INSTRUMENT_TYPE + " and protocol "
                                  + instr.INSTRUMENT_PROTOCOL);
                return -2;
            }
            catch (Exception ex)
            {
                    OnLogOccured("Automation::New: Error connecting LabDevice " + instr.INSTRUMENT_NAME, ex);

                    Globals.gTracer.WriteLine(TracerMessageSource.Framework,
                                              System.Diagnostics.TraceLevel.Info,
                                              "Automation::New: Error connecting LabDevice " + instr.INSTRUMENT_NAME + " " + ex.Message);
                    return -1;
            }

            return 0;
        }
        #endregion

        /// <summary>
        /// Searches the help file in the help path list
        /// </summary>
        /// <returns>The help file which was succesfully found, if any</returns>
        private HELPFILE VerifyGlobalHelpFile()
        {
            //first check for a global help file in the test set
            if (mUsedTestSet.HELPFILE == null)
            {
                //if not found, do nothing
                return null;
            }
            else
            {
                //Determine the path of the specifiedhelp file
                if (mUsedTestSet.HELPFILE.FindHelpFile(new System.IO.DirectoryInfo(Globals.gApplicationPath)))
                {
                    // FindHelpFile is given the application directory and reports whether the file
                    // was found. Only a found global help file is returned.
                    return mUsedTestSet.HELPFILE;
                }
                else
                {
                    //no success => means do nothing
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the group's help file when it is found, and the global one when it is not. A
        /// group without a help file returns null without trying the global one, which is left to
        /// VerifyTestHelpFile.
        /// </summary>
        private HELPFILE VerifyTestGroupHelpFile(TESTGROUP testGroup)
        {
            //test, if a group is specified
            if (testGroup.HELPFILE == null)
            {
                //No group defined => do nothing
                return null;
            }
            else
            {
                //Determine the path of the specified group help file
                if (testGroup.HELPFILE.FindHelpFile(new System.IO.DirectoryInfo(Globals.gApplicationPath)))
                {
                    return testGroup.HELPFILE;
                }
                else
                {
                    //test if a global help file is availab;e
                    return VerifyGlobalHelpFile();    //nullpointer will be eturned here is nothing is found
                }
            }

        }

        /// <summary>
        /// Resolves a test's help file in the order test, group, global, and replaces the test's
        /// entry with the first one found. If the test's own file is missing, the group has none
        /// and the global file is found, the test gets the global file. If nothing is found, the
        /// test keeps its own entry.
        /// </summary>
        private void VerifyTestHelpFile(TEST test, TESTGROUP testGroup)
        {
            HELPFILE testGroupHelpFile = null;

            //check if a helpfile s aligned with a test
            if (test.HELPFILE == null)
            {
                if (testGroup != null)
                {

                    testGroupHelpFile = VerifyTestGroupHelpFile(testGroup);
                    if (testGroupHelpFile == null)
                    {
                        //check if a global help file is usable
                        testGroupHelpFile = VerifyGlobalHelpFile();
                        if (testGroupHelpFile != null)
                        {
                            //unlink the group help file from the test, but set the global help file
                            test.HELPFILE = testGroupHelpFile;
                            return;
                        }
                    }
                    else
                    {
                        // copy the help file association to the test
                        test.HELPFILE = testGroupHelpFile;

                        return;
                    }
                }
                else
                {
                    //check if a global help file is usable
                    testGroupHelpFile = VerifyGlobalHelpFile();
                    if (testGroupHelpFile != null)
                    {
                        //unlink the group help file from the test, but set the global help file
                        test.HELPFILE = testGroupHelpFile;
                        return;
                    }
                }
            }
            else
            {
                //Determine the specifiedhelp file
                if (!test.HELPFILE.FindHelpFile(new System.IO.DirectoryInfo(Globals.gApplicationPath)))
                {
                    Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Warning,
                                              "Could not find help file " + test.HELPFILE.HELPFILEPATH);

                    //file not found, test if a test group helpfile is available
                    if (testGroup != null)
                    {
                        //Determine the path of the specified group help file
                        testGroupHelpFile = VerifyTestGroupHelpFile(testGroup);
                        if (testGroupHelpFile == null)
                        {
                            //check if a global help file is usable
                            testGroupHelpFile = VerifyGlobalHelpFile();
                            if (testGroupHelpFile != null)
                            {
                                //unlink the group help file from the test, but set the global help file
                                test.HELPFILE = testGroupHelpFile;
                                return;
                            }
                        }
                        else
                        {
                            //replace the original tests' helpfile by the test gropu helpfile
                            test.HELPFILE = testGroupHelpFile;
                            return;
                        }
                    }
                    else
                    {
                        //check if a global help file is usable
                        testGroupHelpFile = VerifyGlobalHelpFile();
                        if (testGroupHelpFile != null)
                        {
                            //unlink the group help file from the test, but set the global help file
                            test.HELPFILE = testGroupHelpFile;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds a test's resource assembly from its LIB name, or returns null when no name is
        /// given.
        /// </summary>
        private Assembly FindResourceAssembly(TEST test)
        {
            if (test == null || test.LIB == null || string.IsNullOrEmpty(test.LIB.LIBNAME))
                return null;

            return FindResourceAssembly(test.LIB.LIBNAME);
        }

        /// <summary>
        /// Finds a group's resource assembly from its RESOURCES_LIBNAME. AutomationInitThread first
        /// copies the test set's library into a group that names none.
        /// </summary>
        private Assembly FindResourceAssembly(TESTGROUP testGroup)
        {
            if (testGroup == null || string.IsNullOrEmpty(testGroup.RESOURCES_LIBNAME))
                return null;

            return FindResourceAssembly(testGroup.RESOURCES_LIBNAME);
        }

        /// <summary>
        /// Builds the path as &lt;application&gt;\&lt;TestsDirectory&gt;\&lt;name&gt;, or
        /// &lt;application&gt;\&lt;name&gt; when no tests directory is set. With "Tests" and
        /// "Res.dll" it first tries &lt;application&gt;\Tests\Res.dll and falls back to
        /// &lt;application&gt;\Res.dll. A missing file or a FileNotFoundException gives null.
        /// </summary>
        private Assembly FindResourceAssembly(string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName))
                return null;

            string libName = assemblyName;
            try
            {
                if (!string.IsNullOrEmpty(Globals.gAppConf.TestsDirectory))
                {
                    assemblyName = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}\\{2}",
                        Globals.gApplicationPath, Globals.gAppConf.TestsDirectory, assemblyName);
                }
                else
                {
                    assemblyName = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}",
                        Globals.gApplicationPath, assemblyName);
                }

                // If the built path doesn't exist, the library is looked up directly in the
                // application directory as a fallback. Only the last loaded resource assembly is cached.
                if (!File.Exists(assemblyName))
                    assemblyName = Globals.gApplicationPath + "\\" + libName;

                //reuse the last loaded resource assembly
                if (mTestsetResourceAssembly != null && assemblyName.Equals(mTestsetResourceAssemblyName))
                    return mTestsetResourceAssembly;

                // Only a successful load replaces the cache, so a failed lookup keeps the previous
                // assembly cached.
                if (File.Exists(assemblyName))
                {
                    Assembly resourceAssembly = Assembly.LoadFrom(assemblyName);
                    if (resourceAssembly != null)
                    {
                        mTestsetResourceAssembly = resourceAssembly;
                        mTestsetResourceAssemblyName = assemblyName;
                    }
                    return resourceAssembly;
                }
            }
            catch (FileNotFoundException) { }

            return null;
        }

        /// <summary>
        /// Runs on the UI thread through mSyncUI. Each EXTERNAL_UI entry gets an XML document with
        /// its private data and is created by a factory that shares the engine's device manager and
        /// data engine. AddExternalDebugUI then reports the new menu entries.
        /// </summary>
        private void InitExternalUIs(object param)
        {
            if (mUsedTestSet.EXTERNAL_UI != null)
            {
                ExternalUIFactory factory = new ExternalUIFactory(mLabDeviceMgr, mDataEngine);

                foreach (EXTERNAL_UI externalUI in mUsedTestSet.EXTERNAL_UI)
                {
                    XmlDocument privateData = new XmlDocument();
                    if (externalUI.PRIVATEDATA != null && externalUI.PRIVATEDATA.Any != null)
                    {
                        // A document holds one root, so several elements stay together under a
                        // PRIVATEDATA root; a single element is the root itself.
                        XmlNode parent = externalUI.PRIVATEDATA.Any.Length > 1 ? privateData.AppendChild(privateData.CreateElement("PRIVATEDATA")) : privateData;
                        foreach (XmlElement element in externalUI.PRIVATEDATA.Any)
                        {
                            XmlNode importedNode = privateData.ImportNode(element, true);
                            parent.AppendChild(importedNode);
                        }
                    }

                    // Every entry is created and added, and entries without private data get an
                    // empty document.
                    AddExternalDebugUI(factory.CreateUI(externalUI.LIB.LIBNAME, externalUI.LIB.OBJECTNAME, externalUI.DATA_SOURCES,
                                                        externalUI.TITLE, externalUI.PASSWORD_PROTECTION, privateData));
                }
            }
        }

        /// <summary>
        /// Stores the inputs and creates the debug window host, then captures the caller's
        /// synchronization context so that external UIs are later created on that thread. It
        /// registers the unhandled-exception handlers and starts the background init thread with
        /// labDevices.
        /// </summary>
        internal void InitAutomation(TESTSET testSet, INSTRUMENT[] instrumentsUnderTest, object labDevices, ref UIMethodInvoker methodInvoker, string selectedModuleUID)
        {
            mMethodInvoker = methodInvoker;
            mUsedTestSet = testSet;
            mInstrumentsUnderTest = instrumentsUnderTest;
            mSelectedModuleUID = selectedModuleUID;
            _ExtDebugWindow = new ExternalUIWindowHost();
            mSyncUI = SynchronizationContext.Current;

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;

            mAutomationInitThread = new Thread(new ParameterizedThreadStart(AutomationInitThread));
            mAutomationInitThread.CurrentUICulture = CultureInfo.CurrentUICulture;
            mAutomationInitThread.IsBackground = true;
            mAutomationInitThread.Name = "AutomationInitThread";
            mAutomationInitThread.Start(labDevices);
        }

        /// <summary>
        /// Body of AutomationInitThread. It fixes the log timestamp and builds the data engine. It
        /// localizes names, then creates a test object for every TEST, direct or in a group, in
        /// test-set order. It connects the instruments, checks resources, marks and activates
        /// tests, creates external UIs on the UI thread, raises InitDone and may auto-start. Each
        /// failure on the way raises InitFailed and ends the thread.
        /// </summary>
        private void AutomationInitThread(object labDevices)
        {
            TEST test = null;
            TESTGROUP testGroup = null;
            LdtBase ldtTest = null;
            bool firstTestActivated = false;
            bool isFirstTest = true;
            int connectResult = 0;
            DialogResult dialogResult = DialogResult.None;
            List<LdtBase> allTests = new List<LdtBase>();

            // Fixes the log timestamp at load time, so the default log name names the moment the
            // test set was loaded.
            InvalidateTimeStamp();
            GetTimeStamp();

            InitFSM.Run();

            // New data handlers are reported to the debug window through HandlerCreated.
            mDataEngine = new DataEngine(Globals.gApplicationPath + "\\" + Globals.gAppConf.DatahandlerDirectory);
            mDataEngine.HandlerCreated += _ExtDebugWindow.ItemAddedHandler;

            mTests = new Hashtable();
            mMethodInvoker.Tree_RemoveAllNodes();

            mSelectedTestSet = new List<LdtBase>();
            mTestsPassed = new List<LdtBase>();
            mTestsFailed = new List<LdtBase>();

            //localize the test set and test names
            if (!string.IsNullOrEmpty(mUsedTestSet.NAME_LOCALIZED))
            {
                mUsedTestSet.NAME_LOCALIZED = TestSetGlobalization.LoadString(mUsedTestSet.NAME_LOCALIZED, FindResourceAssembly(mUsedTestSet.RESOURCES_LIBNAME));
            }

            Assembly resourceAssembly = null;
            foreach (TEST localizedTest in mUsedTestSet.Tests)
            {
                if (!string.IsNullOrEmpty(localizedTest.NAME_LOCALIZED))
                {
                    resourceAssembly = FindResourceAssembly(localizedTest);
                    localizedTest.NAME_LOCALIZED = TestSetGlobalization.LoadString(localizedTest.NAME_LOCALIZED, resourceAssembly);
                    localizedTest.DESCRIPTION_LOCALIZED = TestSetGlobalization.LoadString(localizedTest.DESCRIPTION_LOCALIZED, resourceAssembly);
                    localizedTest.APPROXIMATE_TIME_LOCALIZED = TestSetGlobalization.LoadString(localizedTest.APPROXIMATE_TIME_LOCALIZED, resourceAssembly);
                }
            }

            //instantiate all tests
            object[] items = mUsedTestSet.Items;
            // Items mixes TEST and TESTGROUP entries, and their order becomes the order of the
            // tree, of mTests entries and of the default run list.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].GetType() == typeof(TEST))
                {
                    test = (TEST)items[i];

                    // Results from earlier sessions are dropped unless AppendResults keeps them.
                    // Kept results later set the tree marks through UpdatedTestUIState.
                    if (test.RESULTS != null && !Globals.gAppConf.AppendResults)
                        test.RESULTS = null;

                    // Empty AUTOMATION and ONERROR objects are created, so later code can read
                    // AUTOMATION.ONERROR.ONERRORACTION without null checks.
                    if (test.AUTOMATION == null)
                    {
                        test.AUTOMATION = new AUTOMATION();
                        test.AUTOMATION.ONERROR = new ONERROR();
                    }

                    VerifyTestHelpFile(test, null);

                    ldtTest = mMethodInvoker.InstantiateTest(mUsedTestSet, test, string.Empty);
                    // A single test that cannot be created stops the whole initialization with
                    // InitFailed.
                    if (ldtTest == null)
                    {
                        OnInitFailed(new EventArgs());
                        return;
                    }

                    // Only directly listed tests advance the state machine from
                    // ActivatingFirstPlugin. Tests inside groups do not.
                    if (InitFSM.CurrentState.StateId == AutomationInitializationFSM.States.ActivatingFirstPlugin)
                        InitFSM.HandleEvent(AutomationInitializationFSM.Events.FirstPluginActivated);

                    ldtTest.AutomationEngine = this;
                    // Hashtable.Add throws ArgumentException for an ID that is already present, so
                    // test IDs must be unique across all groups.
                    mTests.Add(ldtTest.ID, ldtTest);
                    mSelectedTestSet.Add(ldtTest);
                    allTests.Add(ldtTest);
                }
                else if (items[i].GetType() == typeof(TESTGROUP))
                {
                    testGroup = (TESTGROUP)items[i];

                    if (string.IsNullOrEmpty(testGroup.NAME_LOCALIZED))
                    {
                        mMethodInvoker.Tree_AddGroupNode(testGroup.NAME, testGroup.EXPAND, testGroup.NAME);
                    }
                    else
                    {
                        // A group that names no resource library uses the test set's library for
                        // its localized name.
                        if (string.IsNullOrEmpty(testGroup.RESOURCES_LIBNAME))
                            testGroup.RESOURCES_LIBNAME = mUsedTestSet.RESOURCES_LIBNAME;

                        testGroup.NAME_LOCALIZED = TestSetGlobalization.LoadString(testGroup.NAME_LOCALIZED, FindResourceAssembly(testGroup));
                        mMethodInvoker.Tree_AddGroupNode(testGroup.NAME, testGroup.EXPAND, testGroup.NAME_LOCALIZED);
                    }

                    foreach (TEST groupTest in testGroup.TEST)
                    {
                        if (groupTest.RESULTS != null && !Globals.gAppConf.AppendResults)
                            groupTest.RESULTS = null;

                        if (groupTest.AUTOMATION == null)
                        {
                            groupTest.AUTOMATION = new AUTOMATION();
                            groupTest.AUTOMATION.ONERROR = new ONERROR();
                        }

                        VerifyTestHelpFile(groupTest, testGroup);

                        ldtTest = mMethodInvoker.InstantiateTest(mUsedTestSet, groupTest, testGroup.NAME);
                        if (ldtTest == null)
                        {
                            OnInitFailed(new EventArgs());
                            return;
                        }

                        ldtTest.AutomationEngine = this;
                        mTests.Add(ldtTest.ID, ldtTest);
                        mSelectedTestSet.Add(ldtTest);
                        allTests.Add(ldtTest);
                    }
                }
            }

            InitFSM.HandleEvent(AutomationInitializationFSM.Events.LastPluginActivated);

            //connect the instruments
            OnInitState(new StatusTextEventArgs(Strings.ConnectingToInstrument));

            // Without an instrument list, no manager is created or connected.
            if (mInstrumentsUnderTest != null)
            {
                object[] devices = labDevices as object[];
                // A supplied manager is taken with its devices as they are, and no connection is
                // attempted.
                if (devices != null && devices.Length != 0 && devices[0] is LabDeviceMgr)
                {
                    mLabDeviceMgr = devices[0] as LabDeviceMgr;
                    mLabDeviceMgr.LabDeviceAdded += _ExtDebugWindow.ItemAddedHandler;
                }
                else
                {
                    mLabDeviceMgr = new LabDeviceMgr(Globals.gApplicationPath + "\\" + Globals.gAppConf.DriverDirectory);
                    mLabDeviceMgr.LabDeviceAdded += _ExtDebugWindow.ItemAddedHandler;

                    foreach (object device in devices)
                        mLabDeviceMgr.AddLabDevice(device, mInstrumentsUnderTest);

                    // The instruments are connected in order, and the first failure ends
                    // initialization.
                    foreach (INSTRUMENT instrument in mInstrumentsUnderTest)
                    {
                        connectResult = TryToConnectLabDevice(instrument);

                        if (connectResult == -1)
                        {
                            // With AskUserAboutControllerDisconnect, a -1 result waits ten seconds
                            // and retries once before the error dialog appears.
                            if (Globals.gAppConf != null && Globals.gAppConf.AskUserAboutControllerDisconnect)
                            {
                                //give the controller some time and try again
                                Thread.Sleep(10000);
                                if (TryToConnectLabDevice(instrument) < 0)
                                {
                                    // Without an invoker, no dialog is shown, and the outcome
                                    // counts as OK.
                                    if (mMethodInvoker == null)
                                        dialogResult = DialogResult.OK;
                                    else
                                        dialogResult = mMethodInvoker.ShowMessageBoxIcon(Globals.gApplicationName,
                                            string.Format(CultureInfo.CurrentUICulture, Strings.ErrorConnectingInstrument, instrument.INSTRUMENT_NAME, instrument.CONNECTION_STRING),
                                            UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok, -1, -1);

                                    // InitFailed is raised when the dialog returned any result or
                                    // when the application may not exit. Otherwise the thread ends
                                    // without raising InitDone or InitFailed.
                                    if (dialogResult != DialogResult.None || !Globals.IsAllowedToCallApplicationExit)
                                        OnInitFailed(new EventArgs());
                                    return;
                                }
                            }
                            else
                            {
                                if (mMethodInvoker == null)
                                    dialogResult = DialogResult.OK;
                                else
                                    dialogResult = mMethodInvoker.ShowMessageBoxIcon(Globals.gApplicationName,
                                        string.Format(CultureInfo.CurrentUICulture, Strings.ErrorConnectingInstrument, instrument.INSTRUMENT_NAME, instrument.CONNECTION_STRING),
                                        UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok, -1, -1);

                                if (dialogResult != DialogResult.None || !Globals.IsAllowedToCallApplicationExit)
                                    OnInitFailed(new EventArgs());
                                return;
                            }
                        }
                        else if (connectResult == -2)
                        {
                            if (mMethodInvoker == null)
                                dialogResult = DialogResult.OK;
                            else
                                dialogResult = mMethodInvoker.ShowMessageBoxIcon(Globals.gApplicationName,
                                    string.Format(CultureInfo.CurrentUICulture, Strings.ErrorPluginMissing, instrument.INSTRUMENT_TYPE, instrument.INSTRUMENT_PROTOCOL),
                                    UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok, -1, -1);

                            if (dialogResult != DialogResult.None || !Globals.IsAllowedToCallApplicationExit)
                                OnInitFailed(new EventArgs());
                            return;
                        }
                    }
                }
            }

            //check the test requirements
            OnInitState(new StatusTextEventArgs(Strings.CheckingRequirements));

            // Each test receives the shared manager, data engine and invoker before it checks its
            // resources. UpdatedTestUIState then shows any kept results.
            foreach (LdtBase selectedTest in mSelectedTestSet)
            {
                selectedTest.InstrumentMgr = mLabDeviceMgr;
                selectedTest.DataEngine = mDataEngine;
                selectedTest.MethodInvoker = mMethodInvoker;
                selectedTest.CheckResources();
                UpdatedTestUIState(selectedTest.ID);
            }

            InitializeLogFileConfig();

            // A test without results is checked when it is a default test and not a tool. A test
            // whose last result is NotSet or Running is checked when it is a default test. Other
            // results keep the marks set above, and invalid tests are greyed out.
            foreach (LdtBase selectedTest in mSelectedTestSet)
            {
                if (selectedTest.TestXML.RESULTS == null)
                {
                    mMethodInvoker.Tree_MarkNode(selectedTest.ID, true,
                        selectedTest.TestXML.AUTOMATION.ISDEFAULTTEST && selectedTest.IsTest ? CheckState.Checked : CheckState.Unchecked,
                        treeNodeColorFailed, UITreeIconTypes.Blank);
                }
                else
                {
                    TESTSTATUS lastStatus = selectedTest.TestXML.RESULTS[selectedTest.TestXML.RESULTS.Length - 1].TESTSTATUS;
                    if (lastStatus == TESTSTATUS.NotSet || lastStatus == TESTSTATUS.Running)
                    {
                        mMethodInvoker.Tree_MarkNode(selectedTest.ID, true,
                            selectedTest.TestXML.AUTOMATION.ISDEFAULTTEST ? CheckState.Checked : CheckState.Unchecked,
                            treeNodeColorFailed, UITreeIconTypes.Blank);
                    }
                }

                if (!selectedTest.Valid)
                {
                    mMethodInvoker.Tree_MarkNode(selectedTest.ID, false, CheckState.Unchecked, treeNodeColorInvalid, UITreeIconTypes.Invalid);
                    // The first test is activated and shown even when it is invalid, so its error
                    // screen appears. The first valid test is activated as well, so with A invalid
                    // and B valid both are activated and B ends up as mActiveTest.
                    if (isFirstTest)
                    {
                        ActivateTest(selectedTest);
                        TestUserInterface(selectedTest);
                    }
                }
                else if (!firstTestActivated)
                {
                    ActivateTest(selectedTest);
                    TestUserInterface(selectedTest);
                    firstTestActivated = true;
                }
                isFirstTest = false;
            }

            // Send waits until the UI thread has created the external UIs, so they exist before
            // InitDone.
            mSyncUI.Send(new SendOrPostCallback(InitExternalUIs), null);

            OnInitDone(new EventArgs());

            // The auto-start list keeps only real tests, because StartTest refuses tools. With
            // only tools in the list, the run ends at once and the shown tool waits for the user.
            if (Globals.gAppConf != null && Globals.gAppConf.AutoStartTestset)
            {
                // Only tests are started (StartTest refuses a tool); a set of tools alone ends its
                // run at once, its screen shown, and the tool waits for the user.
                mSelectedTestSet = allTests.FindAll(t => t.IsTest);
                if (mSelectedTestSet.Count > 0)
                    StartTestRun();
                else
                    OnTestRunDone(new EventArgs());
            }
        }

        /// <summary>
        /// Each run gets a new background thread that carries the caller's UI culture. It is kept
        /// in mStartRunThread so that a user stop can abort it.
        /// </summary>
        private void StartTestRun()
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info, "Automation::StartTestRun");
            mMethodInvoker.SetInitializeRunUI();

            mStartRunThread = new Thread(new ThreadStart(StartTestRunThread));
            mStartRunThread.CurrentUICulture = CultureInfo.CurrentUICulture;
            mStartRunThread.IsBackground = true;
            mStartRunThread.Name = "StartRunThread";
            mStartRunThread.Start();
        }

        /// <summary>
        /// Called by a running test to start another test by ID. A different test records the
        /// caller and the return mode and shows the automatic run panel, then runs as a one-test
        /// run. An invalid test is only opened through ActivateAnotherTest.
        /// </summary>
        internal void StartTest(int testId, LdtBase.AutomationControl.ReturnModes returnMode, string panelText)
        {
            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::Test_Start " + mActiveTest.Name);

            mSelectedTestSet = new List<LdtBase>();
            LdtBase test = (LdtBase)mTests[testId];

            if (test.Valid)
            {
                if (mActiveTest != test)
                {
                    test.InternalCallerID = mActiveTest.ID;
                    test.InternalAutomaticMode = returnMode;
                    mMethodInvoker.SetAutomaticRunUI(true, panelText);
                }
                mSelectedTestSet.Add(test);
                StartTestRun();
                return;
            }
            ActivateAnotherTest(testId, panelText);
        }

        /// <summary>
        /// Called by the running test with its final status. Failed and aborted statuses go through
        /// AbortTest. Any other status finishes the test and marks it complete. A pending reload is
        /// then requested, a called test returns to its caller, and otherwise the run moves to the
        /// next test.
        /// </summary>
        internal void FinishTest(TESTSTATUS testStatus)
        {
            if (testStatus == TESTSTATUS.AbortedbySystem
              || testStatus == TESTSTATUS.AbortedbyUser
              || testStatus == TESTSTATUS.Failed)
            {
                AbortTest(testStatus);
                return;
            }

            // A second report, or a report from a test that is not running, is only traced.
            if (!mActiveTest.TestAutomation.IsRunning)
            {
                Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Warning,
                                          "Automation::FinishTest Call while Test is not running");
                return;
            }

            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::FinishTest " + mActiveTest.Name);

            if (mActiveTest.TestResult != null)
                mActiveTest.TestResult.SET_TESTSTATUS = testStatus;

            if (!FinishTest(mActiveTest))
            {
                StopTestOnError(mActiveTest, false, false, true);
                TestUserInterface(mActiveTest);
                return;
            }

            mMethodInvoker.Tree_MarkNode(mActiveTest.ID, true, CheckState.Unchecked, treeNodeColorFailed, UITreeIconTypes.Complete);

            // The reload held back by TriggerTestsetReload is requested now that the test is no
            // longer running. The run does not move on to the next test.
            if (mReloadTestsetPending != null)
            {
                ResetAutomaticRunUI();
                if (RequestTestsetReload != null && mReloadTestsetPending != null)
                    RequestTestsetReload.Invoke(this, mReloadTestsetPending);
            }
            else
            {
                if (mActiveTest.InternalCallerID > -1)
                {
                    ResetAutomaticRunUI();
                    return;
                }
                TryToStartNextTest();
            }
        }

        /// <summary>
        /// Finishes the active test with a failed or aborted status. IsAborting makes a nested call
        /// from inside the finish handshake return early. The node gets the error icon, and a
        /// called test returns to its caller. Otherwise the on-error action decides what follows,
        /// and a NullReferenceException is traced.
        /// </summary>
        internal void AbortTest(TESTSTATUS testStatus)
        {
            if (mActiveTest == null)
            {
                Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Warning,
                                          "Automation::AbortTest - Called while active test is null");
                return;
            }

            Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info,
                                      "Automation::Test_Error " + mActiveTest.Name);
            try
            {
                if (mActiveTest.TestAutomation.IsAborting)
                {
                    Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Warning,
                                              "Automation::AbortTest - Test aborted while Test is not running");
                    return;
                }
                // A test that is not running is not aborted again, for example after the user's
                // stop already finished it.
                if (!mActiveTest.TestAutomation.IsRunning)
                {
                    Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Warning,
                                              "Automation::AbortTest - Test aborted while Test is not running");
                    return;
                }

                mActiveTest.TestAutomation.IsAborting = true;

                if (mActiveTest.TestResult != null)
                    mActiveTest.TestResult.SET_TESTSTATUS = testStatus;

                if (!FinishTest(mActiveTest))
                {
                    StopTestOnError(mActiveTest, false, false, true);
                    TestUserInterface(mActiveTest);
                    if (mActiveTest.InternalCallerID > -1)
                        ResetAutomaticRunUI();
                    mActiveTest.TestAutomation.IsAborting = false;
                    return;
                }
                mActiveTest.TestAutomation.IsAborting = false;

                mMethodInvoker.Tree_MarkNode(mActiveTest.ID, true, CheckState.Checked, treeNodeColorFailed, UITreeIconTypes.Error);

                if (mActiveTest.InternalCallerID > -1)
                    ResetAutomaticRunUI();
                else
                    CheckOnErrorBehavior();
            }
            catch (NullReferenceException ex)
            {
                Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Error,
                                          "Automation::AbortTest - Caught NullReferenceException:" + Environment.NewLine + ex.ToString());
            }
        }

        /// <summary>
        /// Switches to another test without running it, and records the current test as the
        /// activator so that Back returns there. The run list is emptied and Back is always shown.
        /// </summary>
        internal void ActivateAnotherTest(int testId, string panelText)
        {
            mSelectedTestSet = new List<LdtBase>();
            LdtBase test = (LdtBase)mTests[testId];
            test.InternalActivatorID = mActiveTest.ID;

            if (!ReleaseTest(mActiveTest, false))
            {
                StopTestOnError(mActiveTest, false, false, true);
            }
            else if (!ActivateTest(test))
            {
                StopTestOnError(mActiveTest, false, false, false);
                TestUserInterface(mActiveTest);
            }
            else if (!TestUserInterface(mActiveTest))
            {
                StopTestOnError(mActiveTest, true, false, true);
            }

            mMethodInvoker.SetAutomaticRunUIButtonCaption(mActiveTest, LdtBase.AutomationControl.AutomationControlButtons.Back, true);
        }

        /// <summary>
        /// Shows a test's last stored result in the tree, complete for Passed or Done and error for
        /// failed or aborted results, and leaves other statuses unmarked. The last result becomes
        /// the test's TestResult, which StopTestRunUserInitiatedThread and CanStopTest later read.
        /// </summary>
        internal void UpdatedTestUIState(int testId)
        {
            LdtBase test = (LdtBase)mTests[testId];

            if (test != null && test.Valid && test.TestXML.RESULTS != null)
            {
                RESULT lastResult = test.TestXML.RESULTS[test.TestXML.RESULTS.Length - 1];
                switch (lastResult.TESTSTATUS)
                {
                    case TESTSTATUS.Passed:
                    case TESTSTATUS.Done:
                        mMethodInvoker.Tree_MarkNode(testId, true, CheckState.Unchecked, treeNodeColorFailed, UITreeIconTypes.Complete);
                        break;
                    case TESTSTATUS.Failed:
                    case TESTSTATUS.AbortedbySystem:
                    case TESTSTATUS.AbortedbyUser:
                        mMethodInvoker.Tree_MarkNode(testId, true, CheckState.Checked, treeNodeColorFailed, UITreeIconTypes.Error);
                        break;
                }
                test.TestResult = new TESTRESULT(test.TestXML, lastResult);
            }
        }

        internal int[] GetSelectedTests()
        {
            return mMethodInvoker.Tree_GetSelectedTests();
        }

        /// <summary>
        /// The window host registers the UI, and its returned menu entries are passed to the host.
        /// Without a subscriber, the UI is still registered.
        /// </summary>
        public void AddExternalDebugUI(ExternalUIBase extDebugUI)
        {
            if (LdtUIActionAdded != null)
                LdtUIActionAdded.Invoke(this, new LdtUIActionListEventArgs(_ExtDebugWindow.AddExternalUI(extDebugUI)));
        }

        public void RemoveExternalDebugUI(ExternalUIBase extDebugUI)
        {
            MenuStrip ldtMenuItems = _ExtDebugWindow.RemoveExternalUI(extDebugUI);

            if (LdtUIActionRemoved != null)
                LdtUIActionRemoved.Invoke(this, new LdtUIActionListEventArgs(ldtMenuItems));
        }

        /// <summary>
        /// The reload is requested at once while the last state is Inactive, Activating, Active,
        /// Starting or Releasing. In any other state, such as Running or Finishing, the request is
        /// stored, and FinishTest(TESTSTATUS) raises it after a test finishes with a non-failure
        /// status.
        /// </summary>
        public void TriggerTestsetReload(string commandLineArgs, bool keepConnection)
        {
            switch (mCurrentTestState)
            {
                case TestAutomationState.Inactive:
                case TestAutomationState.Activating:
                case TestAutomationState.Active:
                case TestAutomationState.Starting:
                case TestAutomationState.Releasing:
                    {
                        if (RequestTestsetReload != null)
                        {
                            RequestTestsetReload(this, new ReloadTestsetRequestEventArgs(commandLineArgs, keepConnection));
                        }
                        break;
                    }
                default:
                    {
                        mReloadTestsetPending = new ReloadTestsetRequestEventArgs(commandLineArgs, keepConnection);
                        break;
                    }
            }
        }
    }
}
