/*
 * Hosts a test automation run inside one WinForms user control: a menu, a test tree, a run
 * control, a method-invoker area, a test-screen panel, a log grid and a status bar, all tied to an
 * Automation object. InitApplication stores the TESTSET and then, in order, registers file trace
 * listeners, wires the method invoker, shows or hides optional panels, binds a log history,
 * creates the global tracer and finally builds the Automation and subscribes to its events. Most
 * automation events are re-raised as this control's own events. Calls that arrive on other threads
 * are passed to the UI thread with Invoke, as are test screens and plug-in menus that must be
 * merged. ExitApplication detaches and shuts the automation down, then removes listeners and
 * bindings. Two background threads prune old trace files and surplus .lrs files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Threading;
using Agilent.LabDeviceToolkit.Diagnostics;
using Agilent.LabDeviceToolkit.Drawing;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// This class is the main user control of the test automation.
    /// The following features are enabled in this dll:
    ///   - display a UI with information on active test modules (UITree)
    ///   - allow to start test execution through the UI
    ///   - display a UIMethodInvoker area that is handled by test module Plug-Ins
    /// </summary>
#pragma warning disable MissingTraceMethodCheck // Constructor and general method null checking
    public class UIApplication : UserControl, ILdtVisualStyleSupport
#pragma warning restore MissingTraceMethodCheck // Constructor and general method null checking
    {
        #region Member variables

        /// <summary>
        /// Static, so every instance of this control writes method-call traces to the same source
        /// that Automation exposes.
        /// </summary>
        private static EnhancedTraceSource ts = Automation.TraceSource;
        /// <summary>
        /// Created in InitializeAutomation and set back to null in ResetAutomation; most public
        /// members check it for null so they do nothing before InitApplication or after
        /// ExitApplication.
        /// </summary>
        private Automation mAutomation = null;
        /// <summary>
        /// Set first in InitApplication; its TRACING, LOGLINE_HISTORY and SHOW* settings drive
        /// every Initialize* step, and the print menu items pass it on to the method invoker.
        /// </summary>
        private TESTSET mTestSet = null;
        /// <summary>
        /// History object bound to gridLog in InitializeLogging and released in ResetLogging.
        /// </summary>
        private LOGLINE_HISTORY mLogHistory = null;
        /// <summary>
        /// Holds the names of the listeners this instance added to
        /// System.Diagnostics.Trace.Listeners, so ResetTracing removes and closes only those and
        /// leaves other listeners in place.
        /// </summary>
        private List<string> mRegisteredTraceListeners = new List<string>();
        /// <summary>
        /// Help-menu items taken from a merged plug-in strip; MergeMenu uses this list to find them
        /// again and give them back before the next merge.
        /// </summary>
        private List<ToolStripItem> mInsertedMenuItems = new List<ToolStripItem>();
        /// <summary>
        /// Style currently applied; this control stays subscribed to its StyleChanged event until
        /// another style replaces it or the application exits.
        /// </summary>
        private LdtVisualStyle mVisualStyle = null;
        /// <summary>
        /// Number of .lrs files CleanupLogFiles leaves in the log directory; Initialize sets it to
        /// 100 and the setter accepts only positive values.
        /// </summary>
        private int mMaxLogFiles;
        /// <summary>
        /// The four user and revision strings are cached so they can be set before InitApplication;
        /// InitializeAutomation copies them into the new automation.
        /// </summary>
        private string mCurrentUserRealName = "";
        private string mCurrentUserPhoneNumber = "";
        private string mCurrentUserEMail = "";
        private string mCurrentSoftwareRevision = "";
        private bool mInitialized = false;
        /// <summary>
        /// Receives the resource manager and the File and Help menu names in Initialize;
        /// AddActionItems and RemoveActionItems only forward to it.
        /// </summary>
        private LdtUIMenuItemActionList mMenuItemsActionList = null;
        /// <summary>
        /// Drop-down collection of the merged strip's Help item, where borrowed items are returned
        /// on the next merge; null when no such item was merged.
        /// </summary>
        private ToolStripItemCollection mSourceHelpMenuItems = null;
        /// <summary>
        /// Strip merged into menuMain at present; MergeMenu returns at once when it is handed the
        /// same strip again.
        /// </summary>
        private ToolStrip mCurrentSourceMenu = null;
        /// <summary>
        /// UID of selected module.
        /// Because of travelling test documents, this should be empty.
        /// </summary>
        private string mSelectedModuleUID = null;
        #endregion

        #region Public events

        /// <summary>
        /// This event is raised when new status text for loading the plug-ins is available.
        /// </summary>
        public event EventHandler<StatusTextEventArgs> InitState;
        /// <summary>
        /// This event is raised after initialization has finished successfully.
        /// </summary>
        public event EventHandler InitDone;
        /// <summary>
        /// This event is raised after initialization has failed.
        /// </summary>
        public event EventHandler InitFailed;
        /// <summary>
        /// This event is raised after a test run is finished.
        /// </summary>
        public event EventHandler TestRunDone;
        /// <summary>
        /// This event is raised after a test run on a test module has sent data.
        /// </summary>
        public event EventHandler<TestDataEventArgs> ReceivedDataFromTest;
        /// <summary>
        /// This event is raised when the status of a test changed.
        /// </summary>
        public event EventHandler<TestStatusChangedEventArgs> TestStatusChanged;
        /// <summary>
        /// This event is raised after a LRS file was written as log for a test module.
        /// </summary>
        public event EventHandler<FileNameEventArgs> LrsFileWritten;
        /// <summary>
        /// Request to reload the test file.
        /// </summary>
        public event EventHandler<ReloadTestsetRequestEventArgs> RequestTestsetReload;
        /// <summary>
        /// Event is raised when log appears.
        /// </summary>
        public event EventHandler<LogEventArgs> LogOccured;

        #endregion public events

        #region CTOR, DTOR

#pragma warning disable MissingTraceMethodCheck // Constructor has trace
        /// <summary>
        /// This is the constructor for the UIApplication object.
        /// </summary>
        public UIApplication()
        {
            // Used when UIApplication is embedded in another .NET container.
            // The container tells .NET which current culture should be used.
            Initialize();
        }

        /// <summary>
        /// Constructor for mainframe applications with command line parameter "/LANGUAGE".
        /// </summary>
        /// <param name="currentUICulture">Culture to be used for localization.</param>
        public UIApplication(CultureInfo currentUICulture)
        {
            // Set before Initialize so that the resource lookups in InitializeComponent load the
            // texts and layout of this culture.
            Thread.CurrentThread.CurrentUICulture = currentUICulture;
            Initialize();
        }
#pragma warning restore MissingTraceMethodCheck // Constructor has trace

        /// <summary>
        /// Shared by both constructors; it must run on the thread that will own the control.
        /// </summary>
        private void Initialize()
        {
            ts.TraceMethodCall(this);

            // Creates the child controls; each line below uses them, so it has to come first.
            InitializeComponent();

            // The action list needs the File and Help menu names to know which menus of this
            // control its actions belong to.
            mMenuItemsActionList = new LdtUIMenuItemActionList();
            mMenuItemsActionList.ResourceManager = Strings.ResourceManager;
            mMenuItemsActionList.FileMenuName = FileToolStripMenuItem.Name;
            mMenuItemsActionList.HelpMenuName = HelpToolStripMenuItem.Name;

            // Child index 0 is the front of the z-order, and WinForms docks controls from the
            // back, so this panel is laid out after the header, status bar and menu have taken
            // their space.
            this.Controls.SetChildIndex(this.panelFill, 0);
            // The tree gets the classic style here, independent of any style later passed to
            // ApplyVisualStyle.
            this.controlTree.ApplyVisualStyle(Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.LdtClassicVisualStyleFactory.Create());
            this.uxHeader.HeaderEnabled = true;
            mMaxLogFiles = 100;

            ts.TraceMethodEnd(this);
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the maximum number of log files to keep in the log directory.
        /// </summary>
        public int MaximumLogFileCount
        {
            get
            {
                // Trace entry and exit wrap the read so property access shows up in the framework
                // trace.
                ts.TraceMethodCall(this);
                int i = mMaxLogFiles;
                ts.TraceMethodEnd(this, i);
                return i;
            }
            set
            {
                ts.TraceMethodCall(this, " (value={0})", value);
                // Zero and negative counts are rejected; 1 is the smallest allowed value.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                mMaxLogFiles = value;
                // The new limit takes effect at once: the surplus .lrs files are deleted on the
                // calling thread before the setter returns.
                CleanupLogFiles();
                ts.TraceMethodEnd(this);
            }
        }

        /// <summary>
        /// Gets or sets the UID of selected module.
        /// By default it is null, that means all modules are selected (in multi-UUT Test Document).
        /// Applicable only for travelling test document.
        /// </summary>
        public string SelectedModuleUID
        {
            // Null means all modules of a multi-UUT document; the value is passed to
            // InitAutomation, so it must be set before InitApplication to have any effect.
            get { return mSelectedModuleUID; }
            set { mSelectedModuleUID = value; }
        }

        /// <summary>
        /// Gets currently loaded test set.
        /// </summary>
        public TESTSET TestSet
        {
            // Null until InitApplication has run; ExitApplication does not clear it.
            get { return mTestSet; }
        }

        /// <summary>
        /// Gets the list of instruments under test.
        /// </summary>
        public INSTRUMENT[] InstrumentsUnderTest
        {
            get
            {
                // Returns null before InitApplication and after ExitApplication, when no
                // automation exists.
                if (mAutomation != null)
                {
                    return mAutomation.InstrumentsUnderTest;
                }
                return null;
            }
        }

        /// <summary>
        /// Allows to globally turn off unhandled exception handling for Lab Device UI Application.
        /// </summary>
        public bool ShowUnhandledExceptions
        {
            // Stored in Globals, so it affects all code that reads that global flag, not only this
            // control.
            get { return Globals.ShowUnhandledExceptions; }
            set { Globals.ShowUnhandledExceptions = value; }
        }

        /// <summary>
        /// Gets or sets real name of current user.
        /// </summary>
        public string CurrentUserRealName
        {
            get { return mCurrentUserRealName; }
            // The value is cached for a later InitApplication and also passed on at once when an
            // automation already exists; the three setters below follow the same rule.
            set
            {
                mCurrentUserRealName = value;
                if (mAutomation != null)
                {
                    mAutomation.CurrentUserRealName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets user's telephone number or extension.
        /// </summary>
        public string CurrentUserPhoneNumber
        {
            get { return mCurrentUserPhoneNumber; }
            set
            {
                mCurrentUserPhoneNumber = value;
                if (mAutomation != null)
                {
                    mAutomation.CurrentUserPhoneNumber = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets user's e-mail address.
        /// </summary>
        public string CurrentUserEMail
        {
            get { return mCurrentUserEMail; }
            set
            {
                mCurrentUserEMail = value;
                if (mAutomation != null)
                {
                    mAutomation.CurrentUserEMail = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets software revision of currently tested device.
        /// </summary>
        public string CurrentSoftwareRevision
        {
            get { return mCurrentSoftwareRevision; }
            set
            {
                mCurrentSoftwareRevision = value;
                if (mAutomation != null)
                {
                    mAutomation.CurrentSoftwareRevision = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the LabDeviceMgr object which contains connections and LabDevice objects.
        /// </summary>
        public Agilent.LabDeviceToolkit.IO.LabDeviceMgr CurrentInstrument
        {
            get
            {
                // Unlike the other members, this property reads mAutomation without checking it,
                // so it can only be used between InitApplication and ExitApplication.
                return mAutomation.CurrentInstrument;
            }
            set
            {
                mAutomation.CurrentInstrument = value;
            }
        }

        #endregion

        #region retain of _IDDCLIB-functionality
        /// <summary>
        /// This is the method to add several actions that can be executed via the
        /// UIApplication controller GUI.
        /// </summary>
        /// <param name="actionItems">(NotifyingList 'actionItems')
        ///     The actions that should be added.
        /// </param>
        public void AddActionItems(NotifyingList<LdtUIAction> actionItems)
        {
            // Forwards the whole list to the action list created in Initialize.
            mMenuItemsActionList.Add(actionItems);
        }//end AddActionItems

        /// <summary>
        /// This is the method to remove several actions.
        /// The actions can not be executed via the UIApplication controller GUI anymore.
        /// </summary>
        /// <param name="actionItems">(NotifyingList 'actionItems')
        ///     The actions that should be removed.
        /// </param>
        public void RemoveActionItems(NotifyingList<LdtUIAction> actionItems)
        {
            mMenuItemsActionList.Remove(actionItems);
        }//end RemoveActionItems
        #endregion

        /// <summary>
        /// Convenience overload that starts the application with no online lab devices.
        /// </summary>
        public void InitApplication(TESTSET testSet, INSTRUMENT[] instrSet)
        {
            InitApplication(testSet, instrSet, new object[] { });
        }

        #region initialization

        /// <summary>
        /// Initializes application components.
        /// </summary>
        /// <param name="testSet">Testset to be executed.</param>
        /// <param name="instrSet"></param>
        /// <param name="labDevices">List of online registered lab devices.</param>
        public void InitApplication(TESTSET testSet, INSTRUMENT[] instrSet, object[] labDevices)
        {
            ts.TraceMethodCall(this);

            // Stored before the steps below because each of them reads the test set.
            mTestSet = testSet;

            InitializeTracing();
            // The method invoker is wired before InitializeAutomation, which receives
            // controlMethodInvoker by reference.
            InitializeMethodInvoker();
            InitializeOptionalControls();
            InitializeLogging();
            // The global tracer is created after the file listeners; the cleanup thread started by
            // InitializeTracing may already be running, and it checks Globals.gTracer for null.
            InitializeGlobalTracing();
            // Runs last so that every control and listener exists before the automation starts
            // raising InitState, InitDone or InitFailed.
            InitializeAutomation(instrSet, labDevices);

            mInitialized = true;

            ts.TraceMethodEnd(this);
        }
        #endregion

        #region exit

        /// <summary>
        /// Releases all control's references and resources at application shut down.
        /// </summary>
        public void ExitApplication()
        {
            // Default shutdown that does not keep the lab device manager.
            ExitApplication(false);
        }

        /// <summary>
        /// keepLabDeviceMgr is passed on unchanged to Automation.ExitAutomation.
        /// </summary>
        public void ExitApplication(bool keepLabDeviceMgr)
        {
            ts.TraceMethodCall(this);

            // Unsubscribing keeps later changes to the style object from reaching this control
            // after shutdown.
            if ((mVisualStyle != null))
            {
                mVisualStyle.StyleChanged -= OnThemeStyleChanged;
            }

            mInitialized = false;

            // The automation is released first, so its shutdown can still use the listeners and
            // the log grid that are removed next.
            ResetAutomation(keepLabDeviceMgr);
            ResetTracing();
            ResetLogging();
            ResetOptionalControls();
            ResetMethodInvoker();

            ts.TraceMethodEnd(this);
        }
        #endregion

        #region public methods

        /// <summary>
        /// This method is executed if help method is invoked via various means, e.g.:
        ///   <ul>
        ///     <li>user presses the F1 key,</li>
        ///     <li>user clicks the help button.</li>
        ///   </ul>
        /// </summary>
        public void HelpRequestedByUser()
        {
            ts.TraceMethodCall(this);

            // Help is only available once the automation exists; otherwise the request is just
            // traced.
            if (mAutomation != null)
            {
                mAutomation.ShowHelp();
            }
            else
            {
                ts.TraceInformation(this, "  ...skipped, because automation is not initialized.");
            }

            ts.TraceMethodEnd(this);
        }

        /// <summary>
        /// This is the method to invoke the start process for the specified tests.
        /// </summary>
        /// <param name="testIDsToRun">(List 'testIDsToRun') ID to be executed.</param>
        public void StartTestRun(List<int> testIDsToRun)
        {
            ts.TraceMethodCall(this);

            if (mAutomation != null)
            {
                // The IDs go straight to the automation; an empty list is not rejected here,
                // unlike in the Start button handler.
                mAutomation.StartTestRunUserInitiated(testIDsToRun);
            }
            else
            {
                ts.TraceInformation(this, "  ...skipped, because automation is not initialized.");
            }

            ts.TraceMethodEnd(this);
        }

        public void StopTestRun()
        {
            ts.TraceMethodCall(this);

            if (mAutomation != null)
            {
                mAutomation.StopTestRunUserInitiated();
            }
            else
            {
                ts.TraceInformation(this, "  ...skipped, because automation is not initialized.");
            }

            ts.TraceMethodEnd(this);
        }

        /// <summary>
        /// Returns true when there is no automation, so a caller is not blocked from closing;
        /// otherwise the automation decides.
        /// </summary>
        public bool CanStopTestRun()
        {
            return (mAutomation == null || mAutomation.CanStopTest());
        }

        /// <summary>
        /// This is a simple method to send data from the UIApplication to the selected test module.
        /// </summary>
        /// <param name="data">(Object 'data') the data that should be send.</param>
        public void SendDataToTest(object data)
        {
            ts.TraceMethodCall(this);

            if (mAutomation != null)
            {
                // Passed on as is; which test module receives the data is up to the automation.
                mAutomation.SendDataToTest(data);
            }
            else
            {
                ts.TraceInformation(this, "  ...skipped, because automation is not initialized.");
            }

            ts.TraceMethodEnd(this);
        }
        #endregion

        #region user interface elements

        /// <summary>
        /// Delegate type used to pass SetStatusBarText to the UI thread through Invoke.
        /// </summary>
        private delegate void SetStatusBarTextCall(string text);
        public void SetStatusBarText(string text)
        {
            ts.TraceMethodCall(this, " (text={0})", text);
            // From a worker thread the call is passed to the UI thread with the blocking Invoke
            // and runs this method again there, where the label is set.
            if (this.InvokeRequired)
            {
                Invoke(new SetStatusBarTextCall(SetStatusBarText), new object[] { text });
            }
            else
            {
                labelToolStripStatus.Text = text;
            }
            ts.TraceMethodEnd(this);
        }//end SetStatusBarText

        #endregion

        #region styling
        /// <summary>
        /// Switches this control to a new style object, applies it recursively, then sets the parts
        /// the recursive pass does not reach.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            ts.TraceMethodCall(this);

            // A null style throws before anything changes, so the old style and its subscription
            // stay in place.
            if ((visualStyle == null))
            {
                throw new ArgumentNullException("visualStyle");
            }
            // The handler is taken off the previous style first, so only the current style can
            // reach OnThemeStyleChanged.
            if ((mVisualStyle != null))
            {
                mVisualStyle.StyleChanged -= OnThemeStyleChanged;
            }
            mVisualStyle = visualStyle;
            // The style is also stored in CurrentVisualStyle, not only in this control's field.
            CurrentVisualStyle.VisualStyle = visualStyle;

            mVisualStyle.ApplyVisualStyle(this, true);

            // Set panel's BackColor from the scratch since during the recursive settings of back
            // colors from the root their BackColor property has not been yet defined - only later
            // (when real LDT color theme is applied) this cyan color appears ...
            this.SplitContainer1.BackColor = mVisualStyle.Global.BackColor;
            this.SplitContainer2.BackColor = mVisualStyle.Global.BackColor;

            // Components outside the reach of ApplyVisualStyle(this, true) call above ...
            // ... ILdtVisualStyleSupport test for implementers
            this.panelMenu.Visible = mVisualStyle.Menu.Visible;
            // Refresh forces menuMain to repaint, which runs menuMain_Paint with the new style.
            this.menuMain.Refresh();

            // Status-bar colors, font and visibility are set here by hand from the style's
            // StatusBar settings.
            this.statusBar.ForeColor = mVisualStyle.StatusBar.ForeColor;
            this.statusBar.BackColor = mVisualStyle.StatusBar.BackColor;
            this.statusBar.Font = mVisualStyle.StatusBar.Font;
            this.statusBar.Visible = mVisualStyle.StatusBar.Visible;

            // Subscribed only after the style has been applied, so the steps above do not trigger
            // the handler.
            mVisualStyle.StyleChanged += OnThemeStyleChanged;
            ts.TraceMethodEnd(this);
        }

        /// <summary>
        /// Only menu-style changes are handled: the menu panel follows the style's visibility and
        /// the menu is repainted; other style parts are ignored here.
        /// </summary>
        private void OnThemeStyleChanged(object sender, StyleChangedEventArgs e)
        {
            if (e.StyleComponent is MenuStyle)
            {
                panelMenu.Visible = mVisualStyle.Menu.Visible;
                this.menuMain.Refresh();
            }
        }

        /// <summary>
        /// Null until ApplyVisualStyle has been called.
        /// </summary>
        public LdtVisualStyle VisualStyle
        {
            get
            {
                ts.TraceMethodCall(this);
                LdtVisualStyle i = mVisualStyle;
                ts.TraceMethodEnd(this, i);
                return i;
            }
        }

        #endregion

        #region internal methods to be invoked by automation

        /// <summary>
        /// Delegate type used to pass SetActiveTestUI to the UI thread.
        /// </summary>
        private delegate void SetActiveTestUICall(UserControl testUI);
        /// <summary>
        /// Called by the automation to show a test module's screen; from another thread it runs
        /// again on the UI thread through Invoke and returns.
        /// </summary>
        internal void SetActiveTestUI(UserControl testUI)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetActiveTestUICall(SetActiveTestUI), new object[] { testUI });
                return;
            }

            // Clear removes the previous screen from the panel but does not dispose it, so that
            // screen stays owned by whoever created it.
            this.panelTestUI.Controls.Clear();

            // Creates the screen's handle before it is placed in the panel.
            if (!testUI.IsHandleCreated)
            {
                // needed in LDT
                testUI.CreateControl();
            }

            // Added hidden and shown once in place, so that the screen gets its VisibleChanged
            // (Windows raises it on the add to the visible panel, Mono does not); a screen that
            // hid itself stays hidden.
            bool shown = testUI.Visible;
            testUI.Visible = false;
            this.panelTestUI.Controls.Add(testUI);
            testUI.Dock = DockStyle.Fill;
            testUI.Visible = shown;

            // Without an applied style the screen keeps its own look.
            if ((mVisualStyle != null))
            {
                // Screens that implement ILdtVisualStyleSupport also get their components, such as
                // tool strips and menus, styled through the interface, and then a recursive pass
                // over their controls.
                mVisualStyle.ApplyVisualStyle(testUI);

                ILdtVisualStyleSupport control = testUI as ILdtVisualStyleSupport;
                if ((control != null))
                {
                    // ILdtControlStyleSupport test for implementers, apply to toolbar strips, menus, etc ...
                    control.ApplyVisualStyle(mVisualStyle);
                    // We need to have removed/added the controls since ILdtVisualStyleSupport applies to controls and not components
                    mVisualStyle.ApplyVisualStyle(testUI, true);
                }
                else
                {
                    mVisualStyle.ApplyVisualStyle(testUI);
                }
            }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Relay handlers re-raise the automation's event with this control as sender and the same
        /// arguments; they do not use Invoke, so subscribers run on whatever thread the automation
        /// raised the event on.
        /// </summary>
        private void automation_InitState(object sender, StatusTextEventArgs e)
        {
            // The null-conditional keeps a null argument from throwing while the trace line is
            // built.
            ts.TraceMethodCall(this, " (StatusText={0})", e?.StatusText);

            if ((InitState != null))
            {
                // When nobody is subscribed, the event is not raised and only a trace line notes
                // it.
                InitState(this, e);
            }
            else
            {
                ts.TraceInformation(this, "  ...no subscriber, event not fired.");
            }
            ts.TraceMethodEnd(this);
        }

        private void automation_InitDone(object sender, EventArgs e)
        {
            ts.TraceMethodCall(this);
            if ((InitDone != null))
            {
                InitDone(this, e);
            }
            else
            {
                ts.TraceInformation(this, "  ...no subscriber, event not fired.");
            }
            ts.TraceMethodEnd(this);
        }

        private void automation_InitFailed(object sender, EventArgs e)
        {
            ts.TraceMethodCall(this);
            if ((InitFailed != null))
            {
                InitFailed(this, e);
            }
            else
            {
                ts.TraceInformation(this, "  ...no subscriber, event not fired.");
            }
            ts.TraceMethodEnd(this);
        }

        private void automation_TestRunDone(object sender, EventArgs e)
        {
            ts.TraceMethodCall(this);
            if ((TestRunDone != null))
            {
                TestRunDone(this, e);
            }
            else
            {
                ts.TraceInformation(this, "  ...no subscriber, event not fired.");
            }
            ts.TraceMethodEnd(this);
        }

        private void automation_ReceivedDataFromTest(object sender, TestDataEventArgs e)
        {
            ts.TraceMethodCall(this);
            // A second trace entry records the test ID, written as "null" when no arguments were
            // passed.
            ts.TraceMethodCall(this, " (TestId={0})", e == null ? "null" : e.TestId.ToString());

            if ((ReceivedDataFromTest != null))
            {
                ReceivedDataFromTest(this, e);
            }
            else
            {
                ts.TraceInformation(this, "  ...no subscriber, event not fired.");
            }

            ts.TraceMethodEnd(this);
        }

        private void automation_TestStatusChanged(object sender, TestStatusChangedEventArgs e)
        {
            ts.TraceMethodCall(this);

            if ((TestStatusChanged != null))
            {
                TestStatusChanged(this, e);
            }
            else
            {
                ts.TraceInformation(this, "  ...no subscriber, event not fired.");
            }

            ts.TraceMethodEnd(this);
        }
        private void automation_LrsFileWritten(object sender, FileNameEventArgs e)
        {
            ts.TraceMethodCall(this);
            if ((LrsFileWritten != null))
            {
                LrsFileWritten(this, e);
            }
            else
            {
                ts.TraceInformation(this, "  ...no subscriber, event not fired.");
            }
            ts.TraceMethodEnd(this);
        }
        /// <summary>
        /// The text of the About dialog is built by Globals and shown over the form that contains
        /// this control.
        /// </summary>
        private void AboutToolStripMenuItem_ClickEventHandler(object sender, System.EventArgs e)
        {
            // Call a global method to generate the appropriate "About" dialog text string
            Globals.ShowMessageBox(FindForm(), Globals.GenerateAboutDialogText(), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
        }

        /// <summary>
        /// Checking the item switches the method invoker to advanced display; unchecking goes back
        /// to standard and hides the item again.
        /// </summary>
        private void AdvancedModeToolStripMenuItem_CheckStateChangedEventHandler(object sender, System.EventArgs e)
        {
            if (AdvancedModeToolStripMenuItem.Checked == true)
            {
                controlMethodInvoker.ChangeDisplayMode(DISPLAYLEVEL.Advanced);
            }
            else
            {
                controlMethodInvoker.ChangeDisplayMode(DISPLAYLEVEL.Standard);
                // After this the item only comes back when the Help menu is opened with Ctrl+Shift
                // held.
                AdvancedModeToolStripMenuItem.Visible = false;
            }
        }

        private void buttonAutomation_ClickEventHandler(object sender, System.EventArgs e)
        {
            // when the button does not tell to stop the test run, it has to return
            // to former Automation, thus:
            if (buttonAutomation.Text == Strings.Back)
            {
                mAutomation.SetUserInterfaceAfterManualTestRun();
            }
            else
            {
                mAutomation.StopTestRunUserInitiated();
            }
        }

        private void buttonHelp_ClickEventHandler(object sender, System.EventArgs e)
        {
            // user requested help
            if (mAutomation != null)
            {
                mAutomation.ShowHelp();
            }
        }

        /// <summary>
        /// Collects the tests selected in the tree and starts them; when none is selected it warns
        /// and resets the run UI.
        /// </summary>
        private void controlRun_StartClickedEventHandler(object sender, System.EventArgs e)
        {
            // The wait cursor is reset here only in the empty-selection branch; when a run starts,
            // this handler leaves it set.
            this.Cursor = Cursors.WaitCursor;
            // A copy of the selected IDs is taken so the list handed to the automation does not
            // depend on the tree.
            List<int> testIDsToRun = new List<int>(controlTree.GetSelectedTests());
            if (testIDsToRun.Count > 0)
            {
                mAutomation.StartTestRunUserInitiated(testIDsToRun);
            }
            else
            {
                Globals.ShowMessageBox(FindForm(), Strings.ErrorCannotStartTest, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
                controlMethodInvoker.SetNoRunUI();
                this.Cursor = Cursors.Arrow;
            }
        }

        private void controlRun_StopClickedEventHandler(object sender, System.EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            // Sets the wait cursor and asks the automation to stop; this handler does not reset
            // the cursor.
            mAutomation.StopTestRunUserInitiated();
        }

        /// <summary>
        /// This method handles the activation or deactivation of a test.
        /// </summary>
        private void controlTree_ActivationChangedEventHandler(object sender, TestIDEventArgs e)
        {
            // Passes on only the ID of the test that was switched on or off; the automation
            // decides what that means.
            mAutomation.ActivationChanged(e.TestId);
        }

        private void ExitToolStripMenuItem_ClickEventHandler(object sender, System.EventArgs e)
        {
            // Application.Exit closes every form of the process, not just the form that holds this
            // control.
            Application.Exit();
        }

        private void PrintResultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // True only when exactly Ctrl and Shift are held; Ctrl+Shift+Alt does not count. The
            // same flag fills all three boolean print options.
            bool printWhileAutomating = (Control.ModifierKeys == (Keys.Shift | Keys.Control));
            controlMethodInvoker.PrintResults(mTestSet, UIMethodInvoker.PrintResultsType.LastResultOfCurrentTest, printWhileAutomating, printWhileAutomating, printWhileAutomating, null);
        }

        private void PrintTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same modifier rule as above; this one prints all results of the current test.
            bool printWhileAutomating = (Control.ModifierKeys == (Keys.Shift | Keys.Control));
            controlMethodInvoker.PrintResults(mTestSet, UIMethodInvoker.PrintResultsType.AllResultsOfCurrentTest, printWhileAutomating, printWhileAutomating, printWhileAutomating, null);
        }

        private void PrintTestsetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same modifier rule; this one prints the complete test set.
            bool printWhileAutomating = (Control.ModifierKeys == (Keys.Shift | Keys.Control));
            controlMethodInvoker.PrintResults(mTestSet, UIMethodInvoker.PrintResultsType.CompleteTestset, printWhileAutomating, printWhileAutomating, printWhileAutomating, null);
        }

        private void HelpToolStripMenuItem_ClickEventHandler(object sender, EventArgs e)
        {
            // if CTRL+SHIFT is pressed, then advanced mode can be seen
            if (Control.ModifierKeys == (Keys.Shift | Keys.Control))
            {
                // The equality test needs exactly Ctrl+Shift; once shown, the item stays visible
                // until it is unchecked.
                AdvancedModeToolStripMenuItem.Visible = true;
            }
        }

        private void loadNewTestsetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Goes through the same relay the automation uses, with empty command-line arguments
            // and KeepConnection set to true.
            automation_RequestTestsetReload(this, new ReloadTestsetRequestEventArgs(String.Empty, true));
        }
        /// <summary>
        /// Same help path as the Help button and the F1 handler below: nothing happens before the
        /// automation exists.
        /// </summary>
        private void ToolStripMenuItem1_ClickEventHandler(object sender, EventArgs e)
        {
            if (mAutomation != null)
            {
                mAutomation.ShowHelp();
            }
        }

        private void UIApplication_HelpRequestedEventHandler(object sender, HelpEventArgs hlpevent)
        {
            if (mAutomation != null)
            {
                mAutomation.ShowHelp();
            }
        }

        private void menuMain_Paint(object sender, PaintEventArgs e)
        {
            // Every paint of the menu is drawn by LdtMenuStripRenderer with the current style,
            // which is null before ApplyVisualStyle.
            LdtMenuStripRenderer.Render(sender as MenuStrip, e.Graphics, e.ClipRectangle, mVisualStyle);
        }
        #endregion

        #region private methods

        /// <summary>
        /// Does nothing when the test set has no TRACING section; in that case the cleanup thread
        /// is not started either.
        /// </summary>
        private void InitializeTracing()
        {
            if (mTestSet.TRACING != null)
            {
                if (mTestSet.TRACING.COMMUNICATION_TRACE != null)
                {
                    // Each configured category gets a file listener; the TRACE_XML returned
                    // replaces the stored one, and it is null when appending is disabled. The test
                    // set's TRACELEVEL is cast numerically to System.Diagnostics.TraceLevel.
                    mTestSet.TRACING.COMMUNICATION_TRACE.TRACE_XML = InitializeTracing("Communication", new CommunicationTracerFilter((System.Diagnostics.TraceLevel)mTestSet.TRACING.COMMUNICATION_TRACE.TRACELEVEL), mTestSet.TRACING.COMMUNICATION_TRACE.TRACE_XML);
                }
                if (mTestSet.TRACING.FRAMEWORK_TRACE != null)
                {
                    mTestSet.TRACING.FRAMEWORK_TRACE.TRACE_XML = InitializeTracing("Framework", new FrameworkTracerFilter((System.Diagnostics.TraceLevel)mTestSet.TRACING.FRAMEWORK_TRACE.TRACELEVEL), mTestSet.TRACING.FRAMEWORK_TRACE.TRACE_XML);
                }
                if (mTestSet.TRACING.PLUGINS_TRACE != null)
                {
                    mTestSet.TRACING.PLUGINS_TRACE.TRACE_XML = InitializeTracing("Plugins", new PluginsTracerFilter((System.Diagnostics.TraceLevel)mTestSet.TRACING.PLUGINS_TRACE.TRACELEVEL), mTestSet.TRACING.PLUGINS_TRACE.TRACE_XML);
                }

                // Runs after the listeners are in place.
                mTestSet.TRACING.InitializeTracing();

                // A background thread, so it cannot keep the process alive; it prunes old trace
                // files while InitApplication goes on.
                Thread cleanupThread = new Thread(CleanupTracing);
                cleanupThread.IsBackground = true;
                cleanupThread.Name = "TraceCleanUpThread";
                cleanupThread.Start();
            }

        }

        /// <summary>
        /// This method registers a trace listener for the given trace category.
        /// The trace is written to the file &lt;category&gt;Trace.xml in the log directory;
        /// a file that is too big is moved to &lt;category&gt;Trace_LAST.xml first.
        /// </summary>
        private TRACE_XML InitializeTracing(string traceCategoryName, System.Diagnostics.TraceFilter traceFilter, TRACE_XML traceXML)
        {
            // For the category "Communication" this gives the listener name
            // "LabDeviceToolkit_CommunicationToFileTraceListener" and the files
            // CommunicationTrace.xml and CommunicationTrace_LAST.xml in the log directory.
            string traceName = "LabDeviceToolkit_" + traceCategoryName + "ToFileTraceListener";
            string traceFile = Globals.gLogDirectory + Path.DirectorySeparatorChar.ToString() + traceCategoryName + "Trace.xml";
            string lastTraceFile = Globals.gLogDirectory + Path.DirectorySeparatorChar.ToString() + traceCategoryName + "Trace_LAST.xml";
            // With appending switched off, the stored trace XML is dropped and null is returned to
            // the caller.
            if (!Globals.gAppConf.AppendTracing)
            {
                traceXML = null;
            }

            FileInfo traceFileInfo = new FileInfo(traceFile);
            // A limit of -1 turns rotation off. Example: with a limit of 1000000 bytes, a
            // 1200000-byte file is renamed to the _LAST name before the new listener opens the
            // file.
            if (traceFileInfo.Exists && traceFileInfo.Length > mTestSet.TRACING.MAX_TRACE_FILE_SIZE &&
                mTestSet.TRACING.MAX_TRACE_FILE_SIZE > -1)
            {
                // we need to move the trace file, because it is to big
                try
                {
                    traceFileInfo.MoveTo(lastTraceFile);
                }
                catch (IOException)
                {
                    //we can ignore this, as this just means that the file keeps growing
                }
            }

            try
            {
                // FileMode.Append keeps earlier content, and FileShare.ReadWrite lets other
                // processes read or write the file while the listener holds it open; the stream
                // belongs to the listener and is closed through it in ResetTracing.
                System.Diagnostics.XmlWriterTraceListener traceListener = new System.Diagnostics.XmlWriterTraceListener(new FileStream(traceFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite), traceName);
                // Add filter
                traceListener.Filter = traceFilter;
                //The time stamp in the trace listener is needed to ensure user can always re-create the timing relation between different events.
                traceListener.TraceOutputOptions = System.Diagnostics.TraceOptions.DateTime;
                //Thus, different traces can be combined and merged maintaining a correct time reference.
                System.Diagnostics.Trace.Listeners.Add(traceListener);
                // The name is recorded only after a successful Add, so ResetTracing never tries to
                // remove a listener that was not registered.
                mRegisteredTraceListeners.Add(traceListener.Name);
            }
            catch (Exception)
            {
                // in case service file could not be created nothing can be done (read only file or so).
                // log is skipped.
            }
            // Returned whether or not the listener could be created.
            return traceXML;
        }

        private void ResetTracing()
        {
            // Each listener is looked up by name before it is removed, so it can still be closed
            // after it has left the collection, which releases its file.
            foreach (string s in mRegisteredTraceListeners)
            {
                System.Diagnostics.TraceListener listener = System.Diagnostics.Trace.Listeners[s];
                System.Diagnostics.Trace.Listeners.Remove(s);
                if (listener != null)
                {
                    listener.Close();
                }
            }
            // Cleared so that a later InitApplication starts with an empty list.
            mRegisteredTraceListeners.Clear();
        }

        /// <summary>
        /// This method is for initialize the main tracer object for high-level log and trace.
        /// </summary>
        private void InitializeGlobalTracing()
        {
            // A new global tracer replaces any previous one on each InitApplication; categories
            // absent from the test set keep the tracer's default level.
            Globals.gTracer = new Agilent.LabDeviceToolkit.Diagnostics.Tracer();
            if (mTestSet.TRACING != null)
            {
                if (mTestSet.TRACING.COMMUNICATION_TRACE != null)
                {
                    Globals.gTracer.SetTraceLevel(TracerMessageSource.Communication, (System.Diagnostics.TraceLevel)mTestSet.TRACING.COMMUNICATION_TRACE.TRACELEVEL);
                }
                if (mTestSet.TRACING.FRAMEWORK_TRACE != null)
                {
                    Globals.gTracer.SetTraceLevel(TracerMessageSource.Framework, (System.Diagnostics.TraceLevel)mTestSet.TRACING.FRAMEWORK_TRACE.TRACELEVEL);
                }
                if (mTestSet.TRACING.PLUGINS_TRACE != null)
                {
                    Globals.gTracer.SetTraceLevel(TracerMessageSource.Plugins, (System.Diagnostics.TraceLevel)mTestSet.TRACING.PLUGINS_TRACE.TRACELEVEL);
                }//end if
            }//end if

        }//end InitializeGlobalTracing

        /// <summary>
        /// This method removes surplus trace log files.
        /// </summary>
        private void CleanupTracing()
        {
            string traceCategoryToCheck = null;
            FileInfo[] traceCategories = null;
            string fileTimestampAsString = null;

            foreach (FileInfo o in (FileInfo[])Globals.gLogDirectory.GetFiles().Clone())
            { //only look at files that are last traces for a category
                if (o.Name.EndsWith("_LAST.xml"))
                {
                    // For example "CommunicationTrace_LAST.xml" gives "CommunicationTrace", and
                    // the pattern "CommunicationTrace_*" matches the _LAST file and all renamed
                    // files of that category.
                    traceCategoryToCheck = o.Name.Replace("_LAST.xml", "");
                    traceCategories = Globals.gLogDirectory.GetFiles(traceCategoryToCheck + "_*");
                    // A limit of -1 turns deletion off. Example with a limit of 3 and files _LAST,
                    // _100 and _200: 3 >= 3 deletes _100, then 2 < 3 ends the loop, and the rename
                    // below leaves _200 plus the new tick-named file.
                    while (traceCategories.Length >= mTestSet.TRACING.NUMBER_OF_OLD_TRACE && mTestSet.TRACING.NUMBER_OF_OLD_TRACE > -1)
                    {
                        long oldestFileTimestamp = 0;
                        long fileTimestamp = 0;
                        foreach (FileInfo trace in traceCategories)
                        {
                            if (trace.Exists)
                            {
                                //isolate the timestamp from the file name
                                fileTimestampAsString = trace.Name.Substring(trace.Name.IndexOf("_") + 1);
                                // Takes the text after the first underscore and cuts the four
                                // characters of ".xml", so "X_200.xml" yields "200" and
                                // "X_LAST.xml" yields "LAST", which fails to parse.
                                fileTimestampAsString = fileTimestampAsString.Substring(0, fileTimestampAsString.Length - 4);
                                try
                                {
                                    fileTimestamp = long.Parse(fileTimestampAsString, CultureInfo.InvariantCulture);
                                }
                                catch (FormatException)
                                {

                                } //just leave things the way they are
                                // Only positive timestamps take part; the smallest one seen
                                // becomes the deletion candidate.
                                if (fileTimestamp > 0)
                                {
                                    if (fileTimestamp < oldestFileTimestamp || oldestFileTimestamp == 0)
                                    {
                                        oldestFileTimestamp = fileTimestamp;
                                    }//end if
                                }//end if
                            }//end if
                        }//end foreach
                        if (oldestFileTimestamp > 0)
                        {
                            foreach (FileInfo trace in traceCategories)
                            {
                                // The first file whose name contains the oldest timestamp is
                                // deleted, and the directory is read again before the next round.
                                if (trace.Name.Contains(oldestFileTimestamp.ToString(CultureInfo.InvariantCulture)))
                                {
                                    trace.Delete();
                                    if (Globals.gTracer != null)
                                    {
                                        Globals.gTracer.WriteLine(TracerMessageSource.Framework, System.Diagnostics.TraceLevel.Info, "Deleted old trace log file " + trace.Name);
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // no old trace file left that could be deleted
                            break;
                        }
                        // The directory is read again after each deletion, so the loop sees the
                        // new count.
                        traceCategories = Globals.gLogDirectory.GetFiles(traceCategoryToCheck + "_*");
                        if (traceCategories.Length == 0)
                        {
                            break;
                        }
                    }
                    // With a positive limit the _LAST file is kept under a new name built from the
                    // current DateTime ticks; with a limit of 0 or -1 it is deleted.
                    if (mTestSet.TRACING.NUMBER_OF_OLD_TRACE > 0)
                    {
                        traceCategoryToCheck = o.Name.Replace("_LAST.xml", "_" + System.DateTime.Now.Ticks + ".xml");
                        o.MoveTo(Globals.gLogDirectory.FullName + Path.DirectorySeparatorChar + traceCategoryToCheck);
                    }
                    else
                    {
                        o.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// Initializes log history and related grid control.
        /// </summary>
        private void InitializeLogging()
        {
            // With appending off, the history stored in the test set is cleared before the new
            // history object is built from that test set.
            if (!Globals.gAppConf.AppendLoglines)
            {
                mTestSet.LOGLINE_HISTORY = null;
            }

            mLogHistory = new LOGLINE_HISTORY(mTestSet);
            gridLog.LogHistory = mLogHistory;

            // Pruning .lrs files runs on a background thread so that it does not hold up
            // initialization.
            Thread cleanupThread = new Thread(CleanupLogFiles);
            cleanupThread.IsBackground = true;
            cleanupThread.Name = "LogfileCleanupThread";
            cleanupThread.Start();
        }

        /// <summary>
        /// Unbinds the grid so it no longer shows or refers to the old history.
        /// </summary>
        private void ResetLogging()
        {
            mLogHistory = null;
            gridLog.LogHistory = null;
        }

        /// <summary>
        /// Runs both on the cleanup thread and on the MaximumLogFileCount setter's thread, and
        /// reads mMaxLogFiles without a lock.
        /// </summary>
        private void CleanupLogFiles()
        {
            FileInfo[] directoryFilesArray = Globals.gLogDirectory.GetFiles("*.lrs");
            if (directoryFilesArray.Length <= mMaxLogFiles)
            {
                // nothing to clean up
                return;
            }

            // Sorted with FileComparer by creation time; the loop below deletes from the front of
            // that order.
            Array.Sort(directoryFilesArray, new FileComparer(FileCompareOption.CreationTime));

            // Deletes Length minus the limit files. Example: with 105 files and a limit of 100,
            // indices 0 to 4 are deleted.
            for (int i = 0; i < directoryFilesArray.Length - mMaxLogFiles; i++)
            {
                directoryFilesArray[i].Delete();
            }
        }

        private void InitializeMethodInvoker()
        {
            // The invoker gets this control together with the run control, tree and log grid it
            // coordinates.
            controlMethodInvoker.Initialize(this, controlRun, controlTree, gridLog);
        }
        private void ResetMethodInvoker()
        {
            controlMethodInvoker.Reset();
        }

        private void InitializeOptionalControls()
        {
            // SHOWTREE false collapses the panel that holds the tree, method invoker and run
            // control; SHOWLOG false collapses the log grid.
            SplitContainer1.Panel1Collapsed = mTestSet.SHOWTREE ? false : true;
            SplitContainer2.Panel2Collapsed = mTestSet.SHOWLOG ? false : true;
            buttonHelp.Visible = mTestSet.SHOWHELP;
        }

        /// <summary>
        /// Empty: panel and button visibility stay as the last InitApplication left them.
        /// </summary>
        private void ResetOptionalControls()
        {
        }

        private void InitializeAutomation(INSTRUMENT[] instrSet, object[] labDevices)
        {
            // Cached user values are copied into the new automation, so values set before
            // InitApplication are not lost.
            mAutomation = new Automation();
            mAutomation.CurrentUserRealName = mCurrentUserRealName;
            mAutomation.CurrentUserPhoneNumber = mCurrentUserPhoneNumber;
            mAutomation.CurrentUserEMail = mCurrentUserEMail;
            mAutomation.CurrentSoftwareRevision = mCurrentSoftwareRevision;
            // All handlers are attached before InitAutomation, so init-state, done and failure
            // events raised during startup already reach this control.
            mAutomation.InitDone += automation_InitDone;
            mAutomation.InitFailed += automation_InitFailed;
            mAutomation.InitState += automation_InitState;
            mAutomation.TestRunDone += automation_TestRunDone;
            mAutomation.ReceivedDataFromTest += automation_ReceivedDataFromTest;
            mAutomation.TestStatusChanged += automation_TestStatusChanged;
            mAutomation.LrsFileWritten += automation_LrsFileWritten;
            mAutomation.LdtUIActionAdded += automation_LdtUIActionAdded;
            mAutomation.LdtUIActionRemoved += automation_LdtUIActionRemoved;
            mAutomation.RequestTestsetReload += automation_RequestTestsetReload;
            mAutomation.LogOccured += mAutomation_LogOccured;

            // controlMethodInvoker is passed by ref, so the automation is able to replace the
            // field this control uses.
            mAutomation.InitAutomation(mTestSet, instrSet, labDevices, ref controlMethodInvoker, mSelectedModuleUID);
        }

        /// <summary>
        /// Unlike the other relays, this one passes on the automation's original sender instead of
        /// this control.
        /// </summary>
        private void mAutomation_LogOccured(object sender, LogEventArgs e)
        {
            if (LogOccured != null)
            {
                LogOccured(sender, e);
            }
        }

        private delegate void automation_RequestTestsetReloadCall(object sender, ReloadTestsetRequestEventArgs e);
        /// <summary>
        /// Marshals to the UI thread, then raises RequestTestsetReload with this control as sender
        /// and new arguments copied from CommandLineArgs and KeepConnection.
        /// </summary>
        private void automation_RequestTestsetReload(object sender, ReloadTestsetRequestEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new automation_RequestTestsetReloadCall(automation_RequestTestsetReload), new object[] { sender, e });
                return;
            }

            if (RequestTestsetReload != null)
            {
                RequestTestsetReload(this, new ReloadTestsetRequestEventArgs(e.CommandLineArgs, e.KeepConnection));
            }
        }

        #region customise menu

        /// <summary>
        /// Added and removed actions are handled the same way: the menu is merged again with the
        /// strip the event carries.
        /// </summary>
        private void automation_LdtUIActionRemoved(object sender, LdtUIActionListEventArgs e)
        {
            if (this.InvokeRequired) { this.Invoke(new EventHandler<LdtUIActionListEventArgs>(automation_LdtUIActionRemoved), new object[] { sender, e }); return; }
            MergeMenu(e.Actions);
        }

        private void automation_LdtUIActionAdded(object sender, LdtUIActionListEventArgs e)
        {
            if (this.InvokeRequired) { this.Invoke(new EventHandler<LdtUIActionListEventArgs>(automation_LdtUIActionAdded), new object[] { sender, e }); return; }
            MergeMenu(e.Actions);
        }

        /// <summary>
        /// Returns true when the strip is already merged or the merge succeeded, and false for a
        /// null strip, which only undoes the previous merge, or when merging throws.
        /// </summary>
        public bool MergeMenu(ToolStrip sourceToolStrip)
        {
            if (mCurrentSourceMenu == sourceToolStrip)
                return true;

            // RevertMerge puts menuMain's items back the way they were before the last merge.
            if (mCurrentSourceMenu != null) ToolStripManager.RevertMerge(this.menuMain);

            // Goes backwards because adding an item to another collection takes it out of this
            // one; borrowed items go back to the source Help menu, or are removed when no source
            // collection was recorded.
            for (int i = HelpToolStripMenuItem.DropDownItems.Count - 1; i > -1; i--)
            {
                if (mInsertedMenuItems.Contains(HelpToolStripMenuItem.DropDownItems[i]))
                {
                    if (mSourceHelpMenuItems != null)
                    {
                        mSourceHelpMenuItems.Add(HelpToolStripMenuItem.DropDownItems[i]);
                    }
                    else
                    {
                        HelpToolStripMenuItem.DropDownItems.RemoveAt(i);
                    }
                }
            }
            mInsertedMenuItems.Clear();
            mSourceHelpMenuItems = null;
            mCurrentSourceMenu = sourceToolStrip;

            if (sourceToolStrip != null)
            {
                ToolStripMenuItem smiHelp = null;
                foreach (ToolStripItem tsmi in sourceToolStrip.Items)
                {
                    // Menu texts are compared with the '&' mnemonic markers removed, so "&File"
                    // and "File" match.
                    if (tsmi.Text.Replace("&", "").Equals(FileToolStripMenuItem.Text.Replace("&", "")))
                    {
                        // MatchOnly makes the source item merge its children into this control's
                        // existing File menu instead of adding a second one.
                        tsmi.MergeAction = MergeAction.MatchOnly;
                        tsmi.MergeIndex = 0;
                    }
                    else if (tsmi.Text.Replace("&", "").Equals(HelpToolStripMenuItem.Text.Replace("&", "")))
                    {
                        tsmi.MergeAction = MergeAction.MatchOnly;
                        smiHelp = tsmi as ToolStripMenuItem;
                    }
                }

                try
                {
                    // Own File and Help items are MatchOnly too, so items of the source strip that
                    // match neither are appended to menuMain.
                    ToolStripManager.Merge(sourceToolStrip, this.menuMain);
                    ToolStripMenuItem tmpHmi = HelpToolStripMenuItem;
                    // Help is taken off the menu and added again at the end, so it stays last
                    // after the merge has appended other items.
                    this.menuMain.Items.Remove(this.HelpToolStripMenuItem);
                    if (smiHelp != null)
                    {
                        mSourceHelpMenuItems = smiHelp.DropDownItems;
                        int pos = 0;
                        // Takes index 0 on each pass because moving an item removes it from the
                        // source. Example: A (Insert), B, C (Insert) added to the original items
                        // gives A, C, original items, B.
                        for (int i = smiHelp.DropDownItems.Count - 1; i > -1; i--)
                        {
                            mInsertedMenuItems.Add(smiHelp.DropDownItems[0]);
                            if (smiHelp.DropDownItems[0].MergeAction == MergeAction.Insert || tmpHmi.DropDownItems.Count < 1)
                            {
                                tmpHmi.DropDownItems.Insert(pos++, smiHelp.DropDownItems[0]);
                            }
                            else
                            {
                                tmpHmi.DropDownItems.Add(smiHelp.DropDownItems[0]);
                            }
                        }
                    }
                    this.menuMain.Items.Add(tmpHmi);
                    return true;
                }
                catch { }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Overload that does not keep the lab device manager.
        /// </summary>
        private void ResetAutomation()
        {
            ResetAutomation(false);
        }

        private void ResetAutomation(bool keepLabDeviceMgr)
        {
            if (mAutomation != null)
            {
                // Handlers are detached before ExitAutomation, so events raised during shutdown no
                // longer reach this control; but the file written while the test is released (its
                // screen's last result) is still reported.
                mAutomation.InitDone -= automation_InitDone;
                mAutomation.InitFailed -= automation_InitFailed;
                mAutomation.InitState -= automation_InitState;
                mAutomation.TestRunDone -= automation_TestRunDone;
                mAutomation.ReceivedDataFromTest -= automation_ReceivedDataFromTest;
                mAutomation.TestStatusChanged -= automation_TestStatusChanged;
                mAutomation.LdtUIActionAdded -= automation_LdtUIActionAdded;
                mAutomation.LdtUIActionRemoved -= automation_LdtUIActionRemoved;
                mAutomation.RequestTestsetReload -= automation_RequestTestsetReload;
                mAutomation.LogOccured -= mAutomation_LogOccured;
                
                // keepLabDeviceMgr decides whether the automation keeps its lab device manager on
                // exit.
                mAutomation.ExitAutomation(keepLabDeviceMgr);
                mAutomation.LrsFileWritten -= automation_LrsFileWritten;
                // Null afterwards, so the public methods that check mAutomation go back to only
                // tracing.
                mAutomation = null;
            }
        }
        #endregion

        #region exception handling

        /// <summary>
        /// This method raises the LogOccured event for the provided exception.
        /// </summary>
        /// <param name="ex"></param>
        public void LogException(Exception ex)
        {
            // Raised with this control as sender, using the exception's message; nothing happens
            // when there are no subscribers.
            if (LogOccured != null)
            {
                LogOccured(this, new LogEventArgs(ex.Message, ex));
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Container disposed in Dispose along with its components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.SplitContainer SplitContainer1;
        internal System.Windows.Forms.SplitContainer SplitContainer2;
        internal System.Windows.Forms.StatusStrip statusBar;
        internal System.Windows.Forms.Panel panelAutomationControl;
        internal System.Windows.Forms.Panel panelTestUI;
        internal System.Windows.Forms.Button buttonAutomation;
        internal UITree controlTree;
        internal UIMethodInvoker controlMethodInvoker;
        internal UIRunControl controlRun;
        internal UILog gridLog;
        internal System.Windows.Forms.Button buttonHelp;
        internal System.Windows.Forms.Panel Panel2;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.Label labelAutomationPanel;
        internal System.Windows.Forms.ToolStripStatusLabel labelToolStripStatus;
        internal Agilent.LabDeviceToolkit.Windows.Forms.LdtGlobalHeader uxHeader;
        private System.Windows.Forms.Panel panelFill;
        internal System.Windows.Forms.MenuStrip menuMain;
        internal System.Windows.Forms.ToolStripMenuItem FileToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem PrintResultToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem PrintTestToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem PrintTestsetToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        internal System.Windows.Forms.ToolStripMenuItem ExitToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem HelpToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem1;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator1;
        internal System.Windows.Forms.ToolStripMenuItem AboutToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem AdvancedModeToolStripMenuItem;
        private System.Windows.Forms.Panel panelMenu;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ToolStripMenuItem loadNewTestsetToolStripMenuItem;

        /// <summary>
        /// Disposes the components container when called from Dispose; the child controls are
        /// disposed by the base Control.Dispose.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree with layout suspended; ApplyResources loads localized text,
        /// position and docking for each control according to CurrentUICulture. The MatchOnly and
        /// MergeIndex settings of the File and Help menus are the ones MergeMenu relies on.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIApplication));
            this.panelFill = new System.Windows.Forms.Panel();
            this.SplitContainer1 = new System.Windows.Forms.SplitContainer();
            this.SplitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panelTestUI = new System.Windows.Forms.Panel();
            this.panelAutomationControl = new System.Windows.Forms.Panel();
            this.labelAutomationPanel = new System.Windows.Forms.Label();
            this.Panel2 = new System.Windows.Forms.Panel();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.buttonAutomation = new System.Windows.Forms.Button();
            this.statusBar = new System.Windows.Forms.StatusStrip();
            this.labelToolStripStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.uxHeader = new Agilent.LabDeviceToolkit.Windows.Forms.LdtGlobalHeader();
            this.panelMenu = new System.Windows.Forms.Panel();
            this.menuMain = new System.Windows.Forms.MenuStrip();
            this.FileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintResultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintTestsetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadNewTestsetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.AboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AdvancedModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controlTree = new UITree();
            this.controlMethodInvoker = new UIMethodInvoker();
            this.controlRun = new UIRunControl();
            this.gridLog = new UILog();
            this.panelFill.SuspendLayout();
            this.SplitContainer1.Panel1.SuspendLayout();
            this.SplitContainer1.Panel2.SuspendLayout();
            this.SplitContainer1.SuspendLayout();
            this.SplitContainer2.Panel1.SuspendLayout();
            this.SplitContainer2.Panel2.SuspendLayout();
            this.SplitContainer2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panelAutomationControl.SuspendLayout();
            this.Panel2.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.panelMenu.SuspendLayout();
            this.menuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.SplitContainer1);
            resources.ApplyResources(this.panelFill, "panelFill");
            this.panelFill.Name = "panelFill";
            // 
            // SplitContainer1
            // 
            resources.ApplyResources(this.SplitContainer1, "SplitContainer1");
            this.SplitContainer1.Name = "SplitContainer1";
            // 
            // SplitContainer1.Panel1
            // 
            this.SplitContainer1.Panel1.Controls.Add(this.controlTree);
            this.SplitContainer1.Panel1.Controls.Add(this.controlMethodInvoker);
            this.SplitContainer1.Panel1.Controls.Add(this.controlRun);
            // 
            // SplitContainer1.Panel2
            // 
            this.SplitContainer1.Panel2.Controls.Add(this.SplitContainer2);
            // 
            // SplitContainer2
            // 
            resources.ApplyResources(this.SplitContainer2, "SplitContainer2");
            this.SplitContainer2.Name = "SplitContainer2";
            // 
            // SplitContainer2.Panel1
            // 
            this.SplitContainer2.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.SplitContainer2.Panel1.Controls.Add(this.panel3);
            this.SplitContainer2.Panel1.Controls.Add(this.panelAutomationControl);
            // 
            // SplitContainer2.Panel2
            // 
            this.SplitContainer2.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.SplitContainer2.Panel2.Controls.Add(this.gridLog);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel4);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panelTestUI);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panelTestUI
            // 
            resources.ApplyResources(this.panelTestUI, "panelTestUI");
            this.panelTestUI.Name = "panelTestUI";
            // 
            // panelAutomationControl
            // 
            this.panelAutomationControl.Controls.Add(this.labelAutomationPanel);
            this.panelAutomationControl.Controls.Add(this.Panel2);
            this.panelAutomationControl.Controls.Add(this.Panel1);
            resources.ApplyResources(this.panelAutomationControl, "panelAutomationControl");
            this.panelAutomationControl.Name = "panelAutomationControl";
            // 
            // labelAutomationPanel
            // 
            resources.ApplyResources(this.labelAutomationPanel, "labelAutomationPanel");
            this.labelAutomationPanel.Name = "labelAutomationPanel";
            // 
            // Panel2
            // 
            this.Panel2.Controls.Add(this.buttonHelp);
            resources.ApplyResources(this.Panel2, "Panel2");
            this.Panel2.Name = "Panel2";
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_ClickEventHandler);
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.buttonAutomation);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // buttonAutomation
            // 
            resources.ApplyResources(this.buttonAutomation, "buttonAutomation");
            this.buttonAutomation.Name = "buttonAutomation";
            this.buttonAutomation.Click += new System.EventHandler(this.buttonAutomation_ClickEventHandler);
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labelToolStripStatus});
            resources.ApplyResources(this.statusBar, "statusBar");
            this.statusBar.Name = "statusBar";
            // 
            // labelToolStripStatus
            // 
            this.labelToolStripStatus.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.labelToolStripStatus.Name = "labelToolStripStatus";
            resources.ApplyResources(this.labelToolStripStatus, "labelToolStripStatus");
            // 
            // uxHeader
            // 
            resources.ApplyResources(this.uxHeader, "uxHeader");
            this.uxHeader.Image = ((System.Drawing.Image)(resources.GetObject("uxHeader.Image")));
            this.uxHeader.Mode = Agilent.LabDeviceToolkit.Windows.Forms.LdtGlobalHeaderMode.Test;
            ((System.Windows.Forms.Control)this.uxHeader).Name = "uxHeader";
            this.uxHeader.TintBeginColor = System.Drawing.Color.Transparent;
            this.uxHeader.TintEnabled = false;
            this.uxHeader.TintEndColor = System.Drawing.Color.Transparent;
            this.uxHeader.TransitionEnabled = true;
            // 
            // panelMenu
            // 
            this.panelMenu.Controls.Add(this.menuMain);
            resources.ApplyResources(this.panelMenu, "panelMenu");
            this.panelMenu.Name = "panelMenu";
            // 
            // menuMain
            // 
            this.menuMain.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.menuMain, "menuMain");
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileToolStripMenuItem,
            this.HelpToolStripMenuItem});
            this.menuMain.Name = "menuMain";
            this.menuMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.menuMain.Paint += new System.Windows.Forms.PaintEventHandler(this.menuMain_Paint);
            // 
            // FileToolStripMenuItem
            // 
            this.FileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PrintResultToolStripMenuItem,
            this.PrintTestToolStripMenuItem,
            this.PrintTestsetToolStripMenuItem,
            this.loadNewTestsetToolStripMenuItem,
            this.toolStripSeparator2,
            this.ExitToolStripMenuItem});
            this.FileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.FileToolStripMenuItem.MergeIndex = 0;
            this.FileToolStripMenuItem.Name = "FileToolStripMenuItem";
            resources.ApplyResources(this.FileToolStripMenuItem, "FileToolStripMenuItem");
            // 
            // PrintResultToolStripMenuItem
            // 
            this.PrintResultToolStripMenuItem.Name = "PrintResultToolStripMenuItem";
            resources.ApplyResources(this.PrintResultToolStripMenuItem, "PrintResultToolStripMenuItem");
            this.PrintResultToolStripMenuItem.Click += new System.EventHandler(this.PrintResultToolStripMenuItem_Click);
            // 
            // PrintTestToolStripMenuItem
            // 
            this.PrintTestToolStripMenuItem.Name = "PrintTestToolStripMenuItem";
            resources.ApplyResources(this.PrintTestToolStripMenuItem, "PrintTestToolStripMenuItem");
            this.PrintTestToolStripMenuItem.Click += new System.EventHandler(this.PrintTestToolStripMenuItem_Click);
            // 
            // PrintTestsetToolStripMenuItem
            // 
            this.PrintTestsetToolStripMenuItem.Name = "PrintTestsetToolStripMenuItem";
            resources.ApplyResources(this.PrintTestsetToolStripMenuItem, "PrintTestsetToolStripMenuItem");
            this.PrintTestsetToolStripMenuItem.Click += new System.EventHandler(this.PrintTestsetToolStripMenuItem_Click);
            // 
            // loadNewTestsetToolStripMenuItem
            // 
            this.loadNewTestsetToolStripMenuItem.Name = "loadNewTestsetToolStripMenuItem";
            resources.ApplyResources(this.loadNewTestsetToolStripMenuItem, "loadNewTestsetToolStripMenuItem");
            this.loadNewTestsetToolStripMenuItem.Click += new System.EventHandler(this.loadNewTestsetToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // ExitToolStripMenuItem
            // 
            this.ExitToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.ExitToolStripMenuItem.Name = "ExitToolStripMenuItem";
            resources.ApplyResources(this.ExitToolStripMenuItem, "ExitToolStripMenuItem");
            this.ExitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_ClickEventHandler);
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem1,
            this.ToolStripSeparator1,
            this.AboutToolStripMenuItem,
            this.AdvancedModeToolStripMenuItem});
            this.HelpToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            resources.ApplyResources(this.HelpToolStripMenuItem, "HelpToolStripMenuItem");
            this.HelpToolStripMenuItem.Click += new System.EventHandler(this.HelpToolStripMenuItem_ClickEventHandler);
            // 
            // ToolStripMenuItem1
            // 
            this.ToolStripMenuItem1.Name = "ToolStripMenuItem1";
            resources.ApplyResources(this.ToolStripMenuItem1, "ToolStripMenuItem1");
            this.ToolStripMenuItem1.Click += new System.EventHandler(this.ToolStripMenuItem1_ClickEventHandler);
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            resources.ApplyResources(this.ToolStripSeparator1, "ToolStripSeparator1");
            // 
            // AboutToolStripMenuItem
            // 
            this.AboutToolStripMenuItem.Name = "AboutToolStripMenuItem";
            resources.ApplyResources(this.AboutToolStripMenuItem, "AboutToolStripMenuItem");
            this.AboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_ClickEventHandler);
            // 
            // AdvancedModeToolStripMenuItem
            // 
            this.AdvancedModeToolStripMenuItem.CheckOnClick = true;
            this.AdvancedModeToolStripMenuItem.Name = "AdvancedModeToolStripMenuItem";
            resources.ApplyResources(this.AdvancedModeToolStripMenuItem, "AdvancedModeToolStripMenuItem");
            this.AdvancedModeToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.AdvancedModeToolStripMenuItem_CheckStateChangedEventHandler);
            // 
            // controlTree
            // 
            resources.ApplyResources(this.controlTree, "controlTree");
            this.controlTree.Name = "controlTree";
            this.controlTree.ActivationChanged += new System.EventHandler<TestIDEventArgs>(this.controlTree_ActivationChangedEventHandler);
            // 
            // controlMethodInvoker
            // 
            resources.ApplyResources(this.controlMethodInvoker, "controlMethodInvoker");
            this.controlMethodInvoker.Name = "controlMethodInvoker";
            // 
            // controlRun
            // 
            resources.ApplyResources(this.controlRun, "controlRun");
            this.controlRun.Name = "controlRun";
            this.controlRun.StopClick += new System.EventHandler(this.controlRun_StopClickedEventHandler);
            this.controlRun.StartClick += new System.EventHandler(this.controlRun_StartClickedEventHandler);
            // 
            // gridLog
            // 
            this.gridLog.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.gridLog, "gridLog");
            this.gridLog.LogHistory = null;
            this.gridLog.Name = "gridLog";
            // 
            // UIApplication
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.uxHeader);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.panelMenu);
            this.Name = "UIApplication";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.UIApplication_HelpRequestedEventHandler);
            this.panelFill.ResumeLayout(false);
            this.SplitContainer1.Panel1.ResumeLayout(false);
            this.SplitContainer1.Panel2.ResumeLayout(false);
            this.SplitContainer1.ResumeLayout(false);
            this.SplitContainer2.Panel1.ResumeLayout(false);
            this.SplitContainer2.Panel2.ResumeLayout(false);
            this.SplitContainer2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panelAutomationControl.ResumeLayout(false);
            this.Panel2.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.panelMenu.ResumeLayout(false);
            this.panelMenu.PerformLayout();
            this.menuMain.ResumeLayout(false);
            this.menuMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }//end of UIApplication class
}//end of namespace
