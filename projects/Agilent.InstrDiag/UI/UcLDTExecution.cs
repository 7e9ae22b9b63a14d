using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.UIControls;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using VisualStyles = Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.UI.LC;
using Agilent.LabDeviceToolkit.Common;
using Agilent.InstrDiag.Controller;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// UcLDTExecution class, presents the Labdevice toolkit log viewer control
    /// </summary>
    public class UcLDTExecution : AppScreenBase
    {
        #region Private members
        /// <summary>
        /// Created per run in InitializeLDTExecution; Rerun disposes it and sets it to null before
        /// creating the next one.
        /// </summary>
        private LDT2Controller ldtExecCtrl = null;          // Executes LDT run

        /// <summary>
        /// The instrument clock is read once at start. The end time in mTestEndTime is derived from
        /// it rather than read again.
        /// </summary>
        private DateTime mTestStartTime;                    // Test start time from instrument timestamp
        private DateTime mTestPcStartTime;                  // Test start time PC timestamp (for calculating elapsed lab advisor time)
        private DateTime mTestEndTime;                      // Test end time from instrument timestamp
        /// <summary>
        /// Holds only the most recent path, so a repeat of that path adds no second result. A path
        /// seen before a different one would be added again.
        /// </summary>
        private string mLastLrsWritten = null;              // Path of last Lrs written
        private readonly HashSet<object> mCountedTests = new HashSet<object>(); // Tests already counted in this run

        // Tests and diagnostics associates
        private ILabSystem system = null;                   // Calling system
        private ILabInstrument instrument = null;           // source instrument
        private ILabDevice device = null;                   // Device
        private string _HelpName;                           // Help File name
        private string _HelpID;                             // Help File name
        private ILDTPlugin plugin = null;                   // Plugin

        // Designer controls
        private System.Windows.Forms.Panel pExec;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnAbort;
        private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnMoreHelp;
        private System.Windows.Forms.Button btnRerun;
        private Agilent.InstrDiag.UIControls.TransparentLabel pluginNameLabel;
        private Agilent.InstrDiag.UIControls.GradPanel panelHeadBottom;
        private Agilent.InstrDiag.UIControls.GradPanel panelHeadTop;
        private Agilent.InstrDiag.UIControls.TransparentLabel deviceNameLabel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.ComponentModel.IContainer components = null;

        #endregion


        #region Constructor
        public UcLDTExecution()
        {
            InitializeComponent();
            Headline = string.Empty; // This is done in properties window - no "Log & Result Viewer" 
            btnAbort.Text = Properties.Resources.StopTest;
        }

        #endregion


        #region Public Methods
        /// <summary>
        /// Initializes the LDT Run preparation, no 'run' here.
        /// </summary>
        /// <param name="system">The calling system.</param>
        /// <param name="instrument">The Instrument.</param>
        /// <param name="device">The device to test.</param>
        /// <param name="plugin">The plugin to call.</param>
        /// <param name="helpName">The help name, e.g. LDT11x0a</param>
        /// <param name="helpID">The help ID, e.g. runtest.</param>
        public void InitializeLDTExecution(ILabSystem system, ILabInstrument instrument, ILabDevice device, ILDTPlugin plugin, string helpName, string helpID)
        {
            // device and plugin are dereferenced here and again later, so neither may be null.
            // system and instrument may be null.
            FileLogger.Write(LogCategory.UserAction, LogLevel.Information, "UI", "LDT Execution Plugin started (dev/test): " + device.Type + ":" + device.Serial + " / " + plugin.Name);

            this.system = system;
            this.instrument = instrument;
            this.device = device;
            // Computed once and used for the header label and the log-time warning.
            var devName = DeviceHelper.GetDevId(device.Type, device.Serial);
            this.plugin = plugin;
            _HelpName = helpName;               // e.g. LDT11x0a
            _HelpID = helpID;                   // e.g. runtest
            // The base-class help fields drive the More Help button. The private copies are what
            // Rerun passes back into this method.
            mHelpName = helpName;
            mHelpID = helpID;

            // Fill in the header title
            pluginNameLabel.LblText = plugin.Name;

            // Fill in the device labels, if device name is given, 
            deviceNameLabel.LblText = string.Empty;
            // The header reads "system » instrument » device id", and each part is left out when
            // its object is null.
            if (system != null)
            {
                deviceNameLabel.LblText = system.SysName + " » ";
            }

            // If instrument name is given, 
            if (instrument != null)
            {
                deviceNameLabel.LblText += instrument.InstrName + " » ";
            }

            // Finally the device 
            deviceNameLabel.LblText += (devName);

            // Get other instruments, if any.
            var lst = new List<IInstrument>();
            // The selected instrument goes first in the list and the rest keep system order.
            // Unavailable instruments and drivers that are not IInstrument are skipped.
            if (system != null)
            {
                foreach (ILabInstrument inst in system.SysInstruments)
                {
                    // Check Battery Operated System
                    if (inst.InstrStatus == Status.NotAvailable)
                        continue;

                    // The as cast yields null for drivers that do not implement IInstrument.
                    IInstrument labInst = inst.Control.InstrumentDriver as IInstrument;
                    if (labInst == null)
                        continue;

                    // Set the instrument identifier
                    labInst.Identifier = inst.InstrName;

                    // If is the main instrument first of the list, otherwise append
                    if (inst.InstrName == system.SelectedInstr.InstrName)
                        lst.Insert(0, inst.Control.InstrumentDriver as IInstrument);
                    else
                        lst.Add(inst.Control.InstrumentDriver as IInstrument);
                }
            }
            // Late Pass system/delegate to AppUI
            mApp.SetNavigation(false, Agilent.InstrDiag.Resources.Strings.UcLDTExecutionTestRunning);

            // Handle button abort enable
            btnAbort.Text = Properties.Resources.StopTest;             //" Stop Test ";
            // Stays disabled until the controller raises LDTStart.
            btnAbort.Enabled = false;

            // With a null Testset, Rerun keeps whatever visibility it had before.
            TESTSET set;
            // Is it a single test - Rerun must be visible
            if (this.plugin.Testset != null)
            {
                set = this.plugin.Testset as TESTSET;

                // Test or Diag Tree
                if (set.SHOWTREE)
                    btnRerun.Visible = false;
                else
                {
                    // test sequence may uses a tool, so don't rerun
                    if (set.Tests.Length > 0 && set.Tests[0].PRIVATEDATA != null && set.Tests[0].PRIVATEDATA.Any != null && set.Tests[0].PRIVATEDATA.Any.Length > 0)
                    {
                        // Only the first private-data element of the first test is checked,
                        // against this literal XML text.
                        if (set.Tests[0].PRIVATEDATA.Any[0].InnerXml.Contains("<TEST_KIND>Tool</TEST_KIND>"))
                            btnRerun.Visible = false;
                        else
                            btnRerun.Visible = true;
                    }
                    else
                        btnRerun.Visible = true;
                }
            }

            // ---------------------------------------------------------------------------------------------------
            // Controller part - Create the LDT Controller, Subscribe to LDT Events and start the LDT testrun
            // ---------------------------------------------------------------------------------------------------
            mCountedTests.Clear();
            ldtExecCtrl = new LDT2Controller();
            // Subscribed before StartTestrun so events raised while the run starts are not missed.
            // Dispose, Back and Rerun each remove all four.
            ldtExecCtrl.LDTDone += new EventHandler(ldtExecCtrl_LDTDone);
            ldtExecCtrl.LDTStart += new EventHandler(ldtExecCtrl_LDTStart);
            ldtExecCtrl.LRSWritten += new LDT2Controller.LRSWrittenHandler(ldtExecCtrl_LRSWritten);
            ldtExecCtrl.ErrorOccured += new LDT2Controller.ErrorHandler(ldtExecCtrl_ErrorOccured);

            // 1st: instrumentTime - get the log time setting in the instrument
            // In case the dmm does not provide a logtime, we use the PC time.
            try
            {
                // A null instrument also ends up in the catch, so the PC clock becomes the start
                // time.
                mTestStartTime = instrument.Control.GetCurrentLogTime(device.Type, device.Serial);
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Error, LogLevel.Warning, "UI", "LDT Execution failed to get log time from " + devName, ex);
                mTestStartTime = DateTime.Now;
            }

            // 2nd: PCTime - get the real timestamp (to calculate the elapsed time of Lab Advisor)
            mTestPcStartTime = DateTime.Now;

            var printDetails = new LDTPrintDetails();
            printDetails.SoftwareRevision = AppSet.Settings.AppNameShort + " " + AppSet.Settings.AppVersion;
            
            // Without a current contact, the name, phone and email fields keep their defaults.
            var userContact = UIController.Instance.CurrentContact;
            if (userContact != null)
            {
                printDetails.UserRealName = userContact.Name;                   // Full name			
                printDetails.UserPhoneNumber = userContact.Phone;               // Phone number		
                printDetails.UserEmail = userContact.Mail;                      // Email address
            }

            if (userContact == null)
                ldtExecCtrl.StartTestrun(system, instrument, device, this.plugin, lst.ToArray(), pExec, printDetails);
            else
                ldtExecCtrl.StartTestrun(system, instrument, device, this.plugin, lst.ToArray(), pExec, printDetails);
        }


        /// <summary>
        /// Prints the actual test
        /// </summary>
        public void PrintTest()
        {
            // Assumes a live controller. The Print button is enabled only after LDTDone found a
            // result file with results.
            ldtExecCtrl.WriteLog();
            Cursor.Current = Cursors.WaitCursor;
            // Both ids at -1 request the whole test set, the same call the review screen's Print
            // All makes.
            ShowReportViewer(String.Empty, ldtExecCtrl.Testset, -1, -1);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Shows the report viewer for the given test set in an overlay box.
        /// </summary>
        /// <param name="headline">The headline of the overlay box.</param>
        /// <param name="testSet">The test set to show.</param>
        /// <param name="testId"></param>
        /// <param name="resultId"></param>
        private void ShowReportViewer(string headline, TESTSET testSet, int testId, int resultId)
        {
            // The overlay is built while the wait cursor shows and is shown only after the cursor
            // is restored.
            OverlayBox overlayBox;
            using (new WaitCursor())
            {
                overlayBox = new OverlayBox(this.Parent);
                var viewer = new Reporting.LrsReportViewer();
                overlayBox.CloseButton.Text = Properties.Resources.btnBack;
                overlayBox.OkButton.Visible = false;
                overlayBox.Headline.Text = headline;

                viewer.ApplyVisualStyle(VisualStyles.CurrentVisualStyle.VisualStyle);
                viewer.OverlayBoxParent = overlayBox;
                viewer.ResultId = resultId;
                viewer.TestId = testId;
                viewer.TestSet = testSet;
                overlayBox.HostedControl = viewer;
            }

            overlayBox.Show();
        }


        #endregion


        #region Protected Methods
        /// <summary>
        /// Disposes the control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Null when InitializeLDTExecution never ran. The run is stopped before the controller
            // is released and disposed.
            if (ldtExecCtrl != null)
            {
                ldtExecCtrl.StopTestrun();
                ldtExecCtrl.Release();
                ldtExecCtrl.LDTDone -= new EventHandler(ldtExecCtrl_LDTDone);
                ldtExecCtrl.LDTStart -= new EventHandler(ldtExecCtrl_LDTStart);
                ldtExecCtrl.LRSWritten -= new LDT2Controller.LRSWrittenHandler(ldtExecCtrl_LRSWritten);
                ldtExecCtrl.ErrorOccured -= new LDT2Controller.ErrorHandler(ldtExecCtrl_ErrorOccured);
                ldtExecCtrl.Dispose();
                ldtExecCtrl = null;
            }
            base.Dispose(disposing);
        }

        #endregion


        #region LDT Events
        /// <summary>
        /// Event method when test starts.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event arguments.</param>
        private void ldtExecCtrl_LDTStart(object sender, EventArgs e)
        {
            // Controller events may arrive off the UI thread. Invoke is synchronous, so the raiser
            // waits until the buttons are updated.
            if (this.InvokeRequired)
                this.Invoke(new EventInvoker(ldtExecCtrl_LDTStart), new object[] { sender, e });
            else
            {
                // Buttons
                btnAbort.Text = Properties.Resources.StopTest;
                // While running, only Stop is usable.
                btnAbort.Enabled = true;
                btnPrint.Enabled = false;
                btnRerun.Enabled = false;
            }
        }

        /// <summary>
        /// Same signature as EventHandler, used to re-dispatch start and done onto the UI thread.
        /// </summary>
        private delegate void EventInvoker(object sender, EventArgs e);

        /// <summary>
        /// Event method when test ends
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event arguments.</param>
        private void ldtExecCtrl_LDTDone(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
                this.Invoke(new EventInvoker(ldtExecCtrl_LDTDone), new object[] { sender, e });
            else
            {
                // measure the elapsed time between: test start and test end in lab advisors time (PCTime) ...
                TimeSpan elapsedTime = DateTime.Now.Subtract(mTestPcStartTime);

                // ...calc the instruments log time by adding the PCTime as offset to the instrument starttime (instrument time)
                mTestEndTime = mTestStartTime.Add(elapsedTime);

                // Buttons
                btnAbort.Text = Properties.Resources.btnBack;
                // The text change to btnBack is what makes btnAbort_Click leave the screen instead
                // of stopping.
                btnAbort.Enabled = true;
                btnPrint.Enabled = false;
                btnRerun.Enabled = true;

                // If there is any lrs file available, we may enable the print button 
                // and we can write the log file in such case ...
                if (!String.IsNullOrEmpty(ldtExecCtrl.LrsFileName))
                {
                    foreach (var test in ldtExecCtrl.Testset.Tests)
                    {
                        if (test.RESULTS != null && test.RESULTS.Length > 0)
                        {
                            btnPrint.Enabled = true;
                            // Only the in-memory test set is filled here; the returned flag is not
                            // used.
                            FillOutSoftwareRevisionField(ldtExecCtrl.Testset);      // LdtExecCtrl.Testset is a public member
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets SOFTWAREREVISION only on environments where it is empty, and never overwrites one.
        /// Returns true only if at least one was filled. A null test set or environment list
        /// returns false. An exception returns whatever was set before it.
        /// </summary>
        bool FillOutSoftwareRevisionField(TESTSET testSet)
        {
            bool modified = false;

            try
            {
                if (testSet != null)
                {
                    if (testSet.TESTENVIRONMENTS != null)
                    {
                        foreach (var env in testSet.TESTENVIRONMENTS)
                        {
                            if (env != null)
                            {
                                if (string.IsNullOrEmpty(env.SOFTWAREREVISION))
                                {
                                    // Without an app host, the Lab Advisor headline string is used
                                    // as the revision.
                                    if (mApp != null)
                                        env.SOFTWAREREVISION = mApp.GetSoftwareVersionText();
                                    else
                                        env.SOFTWAREREVISION = Agilent.InstrDiag.Resources.Strings.navHeadlineLabAdvisor;
                                    modified = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return modified;
        }

        /// <summary>
        /// Handles LDT Error event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="msg">The message.</param>
        private void ldtExecCtrl_ErrorOccured(object sender, string msg)
        {
            FileLogger.Write(LogCategory.Error, LogLevel.Warning, "LDTLib", msg);
        }

        /// <summary>
        /// The file is patched in place before it is copied to storage, so the stored copy carries
        /// the revision. If reading or patching fails, the unpatched file is still copied.
        /// </summary>
        private void ldtExecCtrl_LRSWritten(object sender, string lrsPath, string status, string modUnderTest, string resultName)
        {
            // Get the result path - Lab 9 only:  Fill out software revision 
            TESTSET testSet;
            try
            {
                testSet = TESTSET.DeSerializeTestsetXML(lrsPath);
                if (FillOutSoftwareRevisionField(testSet))
                {
                    // Rewritten only when something was filled, so other files keep their original
                    // content.
                    testSet.SerializeToFile(Path.GetDirectoryName(lrsPath), Path.GetFileName(lrsPath));	// Lab 9 - save filled out version
                }
            }
            catch { }

            var lrsFileInfo = new FileInfo(lrsPath);
            var resultFileName = FileController.Instance.CreateResultFileName(lrsFileInfo.Name);
            var storagePath = Path.Combine(AppSet.Settings.LrsPath, resultFileName);
            File.Copy(lrsPath, storagePath, true);

            // The lrsWritten event may be fired twice for the same file,
            // so the result is only added once per path.
            if (mLastLrsWritten != lrsPath)
            {
                // Write it into the log file
                if (string.IsNullOrEmpty(modUnderTest))
                    modUnderTest = DeviceHelper.GetDevId(device.Type, device.Serial);
                var ctrl = AppController.Instance;
                var result = new LogResult();
                result.DeviceType = device.Type;
                result.DeviceSerial = device.Serial;
                result.Title = resultName;
                // The instrument-clock start time, not the PC time.
                result.TimeStamp = mTestStartTime;
                result.Result = status;
                result.LogType = Properties.Resources.Result;
                result.InstrumentResult = false;
                // Only the file name is stored; the file itself lives under
                // AppSet.Settings.LrsPath.
                result.FilePath = resultFileName;
                ctrl.AddResult(modUnderTest, result);
            }
            mLastLrsWritten = lrsPath;

            // Write stats
            try
            {
                // This block runs on every LRSWritten event, outside the per-path check above, but
                // each test is counted once per run, by its first result status.
                foreach (var test in ldtExecCtrl.Testset.Tests)
                {
                    if (test.RESULTS != null && test.RESULTS.Length > 0 && mCountedTests.Add(test))
                    {
                        string status_as_key = test.RESULTS[0].TESTSTATUS.ToString();
                        // Example key: "TestCompleted." + plugin id + "." + status, with a second
                        // counter that adds the device type.
                        StatsController.Instance.IncrementCounter("TestCompleted." + plugin.Id + "." + status_as_key);
                        StatsController.Instance.IncrementCounter("TestCompletedDevice." + plugin.Id + "." + device.Type + "." + status_as_key);
                    }
                }
            }
            catch (Exception ex)
            {
                // Statistics failures are logged and do not affect the stored result.
                FileLogger.Write(LogCategory.Error, LogLevel.Error, "Could not collect statistics after LDT run", ex);
            }
        }


        #endregion


        #region Private Methods
        /// <summary>
        /// Stops the running test, or, when the test is done, leaves the execution screen
        /// and returns to the diagnostic screen.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event arguments.</param>
        private void btnAbort_Click(object sender, EventArgs e)
        {
            // Bugfix: Avoid Access to disposed object exception
            btnAbort.Enabled = false;

            // Abort Test?
            if (!ldtExecCtrl.CanStopTestRun())
                btnAbort.Enabled = true;
            else if (btnAbort.Text == Properties.Resources.StopTest)
            {
                // The button was disabled first to block repeat clicks. It is re-enabled at once
                // only when the run cannot be stopped. After a stop it stays disabled until
                // LDTDone enables it as Back.
                FileLogger.Write(LogCategory.UserAction, LogLevel.Verbose, "UI", "LDT Execution / Abort");
                ldtExecCtrl.StopTestrun();
            }
            // Back pressed
            else
            {
                // The controller is released and unsubscribed but kept; Dispose finishes it when
                // the screen goes away.
                FileLogger.Write(LogCategory.UserAction, LogLevel.Verbose, "UI", "LDT Execution / Back");
                // Exit LDT software
                ldtExecCtrl.Release();
                ldtExecCtrl.LDTDone -= new EventHandler(ldtExecCtrl_LDTDone);
                ldtExecCtrl.LDTStart -= new EventHandler(ldtExecCtrl_LDTStart);
                ldtExecCtrl.LRSWritten -= new LDT2Controller.LRSWrittenHandler(ldtExecCtrl_LRSWritten);
                ldtExecCtrl.ErrorOccured -= new LDT2Controller.ErrorHandler(ldtExecCtrl_ErrorOccured);

                // ...and bring AppUI to life.
                mApp.SetNavigation(true, string.Empty);
                // Navigation was locked while the test ran and is unlocked only here.
                mApp.ShowScreen(typeof(UcDiagnostic));
            }
        }

        /// <summary>
        /// Event method when print button is pressed - prints the test results.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event arguments.</param>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Verbose, "UI", "LDT Execution / Print");
            PrintTest();
        }

        /// <summary>
        /// Handles more help request
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event arguments.</param>
        private void btnMoreHelp_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Verbose, "UI", "LDT Execution / More Help");
            // Uses the base-class help fields set in InitializeLDTExecution.
            OnlineHelp.ShowHelp(this, mHelpName, mHelpID);
        }

        /// <summary>
        /// Rerun a test - on pass or abort
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The Event arguments.</param>
        private void btnRerun_Click(object sender, EventArgs e)
        {
            FileLogger.Write(LogCategory.UserAction, LogLevel.Verbose, "UI", "LDT Execution / Rerun");
            btnRerun.Enabled = false;

            // Full teardown before InitializeLDTExecution builds a new controller and starts a new
            // run with the same arguments.
            if (ldtExecCtrl != null)
            {
                ldtExecCtrl.Release();
                ldtExecCtrl.LDTDone -= new EventHandler(ldtExecCtrl_LDTDone);
                ldtExecCtrl.LDTStart -= new EventHandler(ldtExecCtrl_LDTStart);
                ldtExecCtrl.LRSWritten -= new LDT2Controller.LRSWrittenHandler(ldtExecCtrl_LRSWritten);
                ldtExecCtrl.ErrorOccured -= new LDT2Controller.ErrorHandler(ldtExecCtrl_ErrorOccured);
                ldtExecCtrl.Dispose();
                ldtExecCtrl = null;
            }

            // init is restarting the test.
            InitializeLDTExecution(system, instrument, device, plugin, _HelpName, _HelpID);
        }

        #endregion


        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcLDTExecution));
            this.pExec = new System.Windows.Forms.Panel();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnAbort = new System.Windows.Forms.Button();
            this.btnMoreHelp = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.btnRerun = new System.Windows.Forms.Button();
            this.pluginNameLabel = new Agilent.InstrDiag.UIControls.TransparentLabel();
            this.panelHeadBottom = new Agilent.InstrDiag.UIControls.GradPanel(this.components);
            this.panelHeadTop = new Agilent.InstrDiag.UIControls.GradPanel(this.components);
            this.deviceNameLabel = new Agilent.InstrDiag.UIControls.TransparentLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.BottomPanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BottomPanel
            // 
            this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(209, 215, 225);
            this.BottomPanel.Controls.Add(this.flowLayoutPanel1);
            // 
            // pExec
            // 
            resources.ApplyResources(this.pExec, "pExec");
            this.pExec.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pExec.Name = "pExec";
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnAbort
            // 
            resources.ApplyResources(this.btnAbort, "btnAbort");
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.UseVisualStyleBackColor = true;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // btnMoreHelp
            // 
            resources.ApplyResources(this.btnMoreHelp, "btnMoreHelp");
            this.btnMoreHelp.FlatAppearance.BorderSize = 0;
            this.btnMoreHelp.Name = "btnMoreHelp";
            this.btnMoreHelp.UseVisualStyleBackColor = true;
            this.btnMoreHelp.Click += new System.EventHandler(this.btnMoreHelp_Click);
            // 
            // btnRerun
            // 
            resources.ApplyResources(this.btnRerun, "btnRerun");
            this.btnRerun.Name = "btnRerun";
            this.btnRerun.UseVisualStyleBackColor = true;
            this.btnRerun.Click += new System.EventHandler(this.btnRerun_Click);
            // 
            // pluginNameLabel
            // 
            resources.ApplyResources(this.pluginNameLabel, "pluginNameLabel");
            this.pluginNameLabel.AutoEllipsis = false;
            this.pluginNameLabel.ForeColor = System.Drawing.Color.White;
            this.pluginNameLabel.Name = "pluginNameLabel";
            this.pluginNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeadBottom
            // 
            resources.ApplyResources(this.panelHeadBottom, "panelHeadBottom");
            this.panelHeadBottom.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panelHeadBottom.GradCol1 = System.Drawing.Color.FromArgb(47, 59, 75);
            this.panelHeadBottom.GradCol2 = System.Drawing.Color.FromArgb(11, 31, 48);
            this.panelHeadBottom.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelHeadBottom.Name = "panelHeadBottom";
            // 
            // panelHeadTop
            // 
            resources.ApplyResources(this.panelHeadTop, "panelHeadTop");
            this.panelHeadTop.BackColor = System.Drawing.Color.LightSteelBlue;
            this.panelHeadTop.GradCol1 = System.Drawing.Color.FromArgb(113, 119, 140);
            this.panelHeadTop.GradCol2 = System.Drawing.Color.FromArgb(79, 86, 109);
            this.panelHeadTop.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelHeadTop.Name = "panelHeadTop";
            // 
            // deviceNameLabel
            // 
            resources.ApplyResources(this.deviceNameLabel, "deviceNameLabel");
            this.deviceNameLabel.AutoEllipsis = false;
            this.deviceNameLabel.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.deviceNameLabel.Name = "deviceNameLabel";
            this.deviceNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.btnAbort);
            this.flowLayoutPanel1.Controls.Add(this.btnRerun);
            this.flowLayoutPanel1.Controls.Add(this.btnPrint);
            this.flowLayoutPanel1.Controls.Add(this.btnMoreHelp);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // UcLDTExecution
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.deviceNameLabel);
            this.Controls.Add(this.pluginNameLabel);
            this.Controls.Add(this.panelHeadBottom);
            this.Controls.Add(this.panelHeadTop);
            this.Controls.Add(this.pExec);
            this.Name = "UcLDTExecution";
            this.Controls.SetChildIndex(this.pExec, 0);
            this.Controls.SetChildIndex(this.panelHeadTop, 0);
            this.Controls.SetChildIndex(this.panelHeadBottom, 0);
            this.Controls.SetChildIndex(this.pluginNameLabel, 0);
            this.Controls.SetChildIndex(this.BottomPanel, 0);
            this.Controls.SetChildIndex(this.deviceNameLabel, 0);
            this.BottomPanel.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
