/*
 * Provides a sampler maintenance-positions control that shows instrument state in a color-coded
 * status box, sends a reset command, and shows or hides an initialization progress panel.
 * Initialize records a Failed test result with a stop time as soon as a test is bound, and
 * ITestClosing.CanClose records it again and writes the LRS file, so a session closed here is
 * reported as Failed. Module events enter MaintenancePositionsUI_DeviceEventModuleUnderTest, which
 * sets the status, keeps the last error, and may call CheckIfSamplerIsInitializing to decide on
 * the progress panel. UIInitialized creates the SamplerDevice that the indoor-light handling, the
 * light setting query and Dispose use. Derived classes can override DisableButtons, EnableButtons,
 * SetStatus, CanClose and CheckServiceMode, and can control closing through mCanClose.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class MaintenancePositionsUI : LCCustomUIBase, ILdtVisualStyleSupport, ITestClosing
    {
        #region Enums

        /// <summary>
        /// SetStatus maps each value to a background color: Ready is lime, Processing is yellow,
        /// and both Error and Timeout are red.
        /// </summary>
        protected enum CommandStatus
        {
            Ready,
            Processing,
            Error,
            Timeout
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Matches the two-argument SetStatus so that a call from another thread can be re-run on
        /// the control's own thread through Invoke.
        /// </summary>
        protected delegate void SetStatusDelegate(string text, CommandStatus status);

        #endregion

        #region Attributes

        /// <summary>
        /// Created in the UIInitialized handler from Instrument and ModuleUnderTest and null before
        /// then; Dispose checks for null before turning the light off.
        /// </summary>
        protected SamplerDevice mSamplerDevice;
        /// <summary>
        /// Set from each "EE" device event; GetLastError hands it out once and clears it, and
        /// CheckError clears it when it sends CLER.
        /// </summary>
        private LCEventData mLastError = null;

        #endregion

        #region Back fields

        private Form mMainForm = null;
        private UIApplication mUIApplication = null;
        /// <summary>
        /// Holds the color SetStatus last applied, so ApplyVisualStyle can put the status color
        /// back after styling the control.
        /// </summary>
        protected Color mStatusTextBoxBackColor = Color.FromKnownColor(KnownColor.Control);

        #endregion

        #region Fields

        internal SamplerTestSettings mSamplerTestSettings = new SamplerTestSettings();

        // shall the light be turned on every time this dialog appears
        private bool mAutomaticLightOn = true;

        /// <summary>
        /// Returned by ITestClosing.CanClose; nothing in this class changes it, so only a derived
        /// class can refuse a close.
        /// </summary>
        protected bool mCanClose = true;

        /// <summary>
        /// CreateTestResultValues joins these into the logs result value; this class only reads the
        /// list.
        /// </summary>
        protected List<string> mLogMessages = new List<string>();

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds and localizes the controls only; no test is bound and, unlike the other
        /// constructor, no UIReleasing handler is attached.
        /// </summary>
        public MaintenancePositionsUI()
        {
            InitializeComponent();
            LocalizeComponent();
        }

        /// <summary>
        /// InitializeComponent must come before Initialize, because Initialize calls SetStatus,
        /// which writes to mStatusTextBox.
        /// </summary>
        public MaintenancePositionsUI(LCBase test)
        {
            InitializeComponent();
            LocalizeComponent();
            Initialize(test);

            // attach event handler for closing ui
            UIReleasing += new EventHandler(MaintenancePositionsUI_UIReleasing);
        }

        private void MaintenancePositionsUI_UIReleasing(object sender, EventArgs e)
        {
        }

        #endregion

        #region Implementation

        /// <summary>
        /// After the base binds the test, a Failed result with a stop time is written at once.
        /// Closing before any later result is set therefore reports failure. The status then shows
        /// red if the module's error state machine is in error, and lime otherwise. SetStatus
        /// returns without effect while the control has no window handle.
        /// </summary>
        public override void Initialize(LCBase test)
        {
            base.Initialize(test);

            if (Test == null)
                return;

            HasTestResult = true;
            EnsureThatTestResultBlockExists();
            CreateTestResultValues(TESTSTATUS.Failed);

            if (CheckError(false))
            {
                SetStatus(Strings.StatusError, CommandStatus.Error);
            }
            else
            {
                SetStatus(Strings.StatusReady, CommandStatus.Ready);
            }
        }

        /// <summary>
        /// Each log message is followed by Environment.NewLine, so ["a","b"] becomes "a\r\nb\r\n"
        /// on Windows. An empty list writes no logs value. Status and stop time are overwritten on
        /// every call, so the last call decides what is stored.
        /// </summary>
        protected void CreateTestResultValues(TESTSTATUS testStatus)
        {
            if (Test == null || Test.TestResult == null)
                return;

            string logMessagesAsOneString = string.Empty;
            foreach (string message in mLogMessages)
            {
                logMessagesAsOneString += string.Format("{0}{1}", message, Environment.NewLine);
            }

            if (!string.IsNullOrEmpty(logMessagesAsOneString))
            {
                AddOrSetResultValue(Strings.TestResultLogsTableName, logMessagesAsOneString);
            }

            Test.TestResult.SET_TESTSTATUS = testStatus;

            // set end time of test
            Test.TestResult.SET_STOPTIME = DateTime.Now;
        }

        /// <summary>
        /// As a default method which derived classes can override and implement. Not abstract 
        /// because some maintenance dialogs do not support service mode.
        /// </summary>
        /// <param name="clearServiceMode"></param>
        /// <returns></returns>
        protected virtual bool CheckServiceMode(bool clearServiceMode)
        {
            return false;
        }

        #endregion

        #region GUI Methods
        private void LocalizeComponent()
        {
        }

        /// <summary>
        /// Disables only Buttons that are direct children of a GroupBox directly on this control.
        /// Buttons nested deeper or placed straight on the control keep their state. The wait
        /// cursor set here is reset by EnableButtons.
        /// </summary>
        protected virtual void DisableButtons()
        {
            Cursor.Current = Cursors.WaitCursor;
            foreach (Control control in Controls)
            {
                GroupBox box = control as GroupBox;
                if (box == null)
                    continue;
                foreach (Control boxControl in box.Controls)
                {
                    Button button = boxControl as Button;
                    if (button != null)
                        button.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Turns on exactly four buttons. mChangeNeedleEndButton, and any button a derived class
        /// adds, stays disabled after DisableButtons unless an override enables it.
        /// </summary>
        protected virtual void EnableButtons()
        {
            mChangeNeedleStartButton.Enabled = true;
            mArmHomeButton.Enabled = true;
            mParkArmButton.Enabled = true;
            mResetButton.Enabled = true;

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Commands such as RSET run synchronously on the UI thread, so the status box is refreshed
        /// immediately and its new color shows before the command blocks.
        /// </summary>
        protected virtual void SetStatus(string text, CommandStatus status)
        {
            if (IsDisposed || !IsHandleCreated) //If the handle for the control does not exist yet, calling the Control::Invoke method on that control will throw an exception.
                return;

            if (mStatusTextBox.InvokeRequired)	// many worker thread
            {
                Invoke(new SetStatusDelegate(SetStatus), new object[] { text, status });	// restart this method from the context of the thread that created the control
            }
            else
            {
                switch (status)
                {
                    case CommandStatus.Ready:
                        mStatusTextBox.Text = text;
                        mStatusTextBox.BackColor = Color.Lime;
                        break;
                    case CommandStatus.Processing:
                        mStatusTextBox.Text = text;
                        mStatusTextBox.BackColor = Color.Yellow;
                        break;
                    case CommandStatus.Error:
                        mStatusTextBox.Text = text;
                        mStatusTextBox.BackColor = Color.Red;
                        break;
                    case CommandStatus.Timeout:
                        mStatusTextBox.Text = text;
                        mStatusTextBox.BackColor = Color.Red;
                        break;
                    default:
                        mStatusTextBox.Text = text;
                        mStatusTextBox.BackColor = Color.White;
                        break;
                }
                // force drawing even if processing
                mStatusTextBox.Refresh();
                // Saved after the switch so that ApplyVisualStyle can restore exactly this color.
                mStatusTextBoxBackColor = mStatusTextBox.BackColor;

                Refresh();
            }
        }

        /// <summary>
        /// The format is passed through FormatString.Repair, then the text is inserted as {0} with
        /// the current UI culture; for example, format "Moving to {0}" and text "park" give "Moving
        /// to park".
        /// </summary>
        protected void SetStatus(string text, string format, CommandStatus status)
        {
            SetStatus(string.Format(System.Globalization.CultureInfo.CurrentUICulture, FormatString.Repair(format), text), status);
        }

        /// <summary>
        /// Get Error State - check if there was an error
        /// </summary>
        /// <returns> true if error pending, false when no error pending</returns>
        protected bool CheckError(bool clearError)
        {
            // With no common state machines for the module, the result stays true, so an unknown
            // state counts as an error. When clearing, CLER is sent without checking its reply,
            // and the returned value still reflects the state before clearing.
            LC1100CommonStateMachines commonState = Instrument.GetCommonStateMachines(ModuleUnderTest);
            bool checkError = true;
            if (commonState != null)
            {
                checkError = (commonState.ErrorSTM == LC1100ErrorSTM.Error);
                if (checkError && clearError)
                {
                    Instrument.SendCommand(ModuleUnderTest, "CLER");
                    mLastError = null;
                }
            }
            return checkError;
        }

        /// <summary>
        /// Determine whether the door is open.
        /// </summary>
        /// <returns>True when the door is open. Otherwise, false.</returns>
        protected bool IsDoorOpen()
        {
            // Checks three state machines in turn, each against its own code, and returns true at
            // the first match. A state machine the module does not report is skipped, so a module
            // reporting none of them reads as closed.
            LCEventData lcEventData = Instrument.LookupStateMachine(ModuleUnderTest, "Door");
            if (lcEventData != null)
                if (lcEventData.CodeNumber == 4030) return true;

            lcEventData = Instrument.LookupStateMachine(ModuleUnderTest, "FrontDoor");
            if (lcEventData != null)
                if (lcEventData.CodeNumber == 4350) return true;

            lcEventData = Instrument.LookupStateMachine(ModuleUnderTest, "SideDoor");
            if (lcEventData != null)
                if (lcEventData.CodeNumber == 4353) return true;

            return false;
        }

        /// <summary>
        /// Get last error if available
        /// </summary>
        /// <returns></returns>
        protected LCEventData GetLastError()
        {
            // Read-once: a second call returns null until a new "EE" event arrives.
            LCEventData lastError = mLastError;
            mLastError = null;
            return lastError;
        }

        /// <summary>
        /// Same check as IsDoorOpen, but also shows the door-open status in red before returning
        /// true.
        /// </summary>
        protected bool CheckDoorOpen()
        {
            if (IsDoorOpen())
            {
                SetStatus(Strings.StatusDoorOpen, CommandStatus.Error);
                return true;
            }
            return false;
        }
        #endregion

        #region Common button callbacks

        /// <summary>
        /// A reset is refused while the door is open. For module types the unanchored regex finds,
        /// for example "G1364C" but not "G1364D", a missing tray shows a notice and nothing is
        /// sent.
        /// </summary>
        protected void mResetButton_Click(object sender, EventArgs e)
        {
            if (IsDoorOpen())
            {
                SetStatus(Strings.StatusDoorOpen, CommandStatus.Error);
                return;
            }

            Regex altRegex = new Regex("[GK]1364[ABC]|[GK]2258A|[GK]5664A");
            if (altRegex.IsMatch(ModuleUnderTest.ModuleType))
            {
                SamplerUtilities samplerUtilities = new SamplerUtilities(Test);

                if (!samplerUtilities.IsAnyTrayInstalled())
                {
                    Test.ShowMessageBox(Strings.MessageNoTray,
                            UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);

                    return;
                }
            }

            DisableButtons();
            // Sent synchronously; the status turns red when there is no reply, the command is
            // rejected, or an error is pending afterwards. The buttons are re-enabled in every
            // case that gets past the early returns.
            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "RSET");

            if (reply == null || !reply.IsAcceptedCommand || CheckError(false))
            {
                SetStatus(Strings.StatusError, CommandStatus.Error);
            }
            else
            {
                SetStatus(Strings.StatusReady, CommandStatus.Ready);
            }

            EnableButtons();
        }
        #endregion
        #region Ui's methods

        private void MaintenancePositionsUI_Load(object sender, EventArgs e)
        {
        }

        private void mMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !CanClose();
        }
        /// <summary>
        /// method to be overridden by operating guis
        /// </summary>
        /// <returns></returns>
        protected virtual bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Active and Visible always change together. A shown panel is brought to the front so it
        /// covers the group boxes, and a hidden one is sent to the back.
        /// </summary>
        protected void SetProgressPanelVisible(bool bVisible)
        {
            // NIT 9.5, not a modal dialog, but usability is better with docked dialog.
            mSamplerInitializeBox.Active = bVisible;
            mSamplerInitializeBox.Visible = bVisible;
            Refresh();

            if (mSamplerInitializeBox.Visible)
            {
                mSamplerInitializeBox.BringToFront();
                mSamplerInitializeBox.Refresh();
            }
            else
            {
                mSamplerInitializeBox.SendToBack();
            }
        }

        protected void CheckIfSamplerIsInitializing()
        {
            // If the SamplerInit state machine exists, its code alone decides: 4022 or 4600 shows
            // the panel, anything else hides it, and ACT:NRDY? is not sent.
            LCEventData lcEventData = Instrument.LookupStateMachine(ModuleUnderTest, "SamplerInit");
            if (lcEventData != null)
            {
                if ((lcEventData.CodeNumber == 4022) ||
                    (lcEventData.CodeNumber == 4600))
                {
                    // in case that system is initializing again and LCDD will go to busy until door closes again
                    SamplerUtilities samplerUtilities = new SamplerUtilities(Test);
                    // Before the panel is shown, an open door replaces the progress bar with the
                    // close-door message shown as an error.
                    if (samplerUtilities.IsDoorOpen(true, null))
                    {
                        mSamplerInitializeBox.mProgressBar.Visible = false;
                        mSamplerInitializeBox.mProgressLabel.Text = Strings.MessageCloseDoorBeforeInit;
                        mSamplerInitializeBox.ShowError(Strings.MessageCloseDoorBeforeInit);
                    }
                    SetProgressPanelVisible(true);
                }
                else
                {
                    SetProgressPanelVisible(false);
                }

                return;
            }
            else
            {
                // finally, check clutch

                LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "ACT:NRDY?");
                if (reply != null)
                {
                    // The panel shows only for an accepted reply other than "8192" with bit 256
                    // set; for example "264" gives 264 & 256 = 256 and shows it, while "8" hides
                    // it.
                    if (reply.IsAcceptedCommand && !"8192".Equals(reply.Reply) && 256 == (Convert.ToInt32(reply.Reply) & 256))
                    {
                        // in case that system is initializing again and LCDD will go to busy until door closes again
                        SamplerUtilities samplerUtilities = new SamplerUtilities(Test);
                        if (samplerUtilities.IsDoorOpen(true, null))
                        {
                            mSamplerInitializeBox.mProgressBar.Visible = false;
                            mSamplerInitializeBox.mProgressLabel.Text = Strings.MessageCloseDoorBeforeInit;
                            mSamplerInitializeBox.ShowError(Strings.MessageCloseDoorBeforeInit);
                        }
                        SetProgressPanelVisible(true);
                        return;

                    }
                }

                // nothing happening, remove the init progress bar.
                SetProgressPanelVisible(false);
            }
        }

        /// <summary>
        /// Method to react on instrument events on event. From LC when a specific event occurs.
        /// Style, etc to be updated at derived classes according to the drawing RQ
        /// </summary>
        /// <param name="sender">instrument object</param>
        /// <param name="e">LDU argument</param>
        protected void MaintenancePositionsUI_DeviceEventModuleUnderTest(object sender, ref LCEventData e)
        {
            // Stays true unless one of the module-specific cases below has already hidden the
            // panel, so most events end with CheckIfSamplerIsInitializing.
            bool bCheckIfSamplerInitializing = true;

            if (e.EventType == "EE") // HasError is not working
            {

                // Error events set the red status and hide the panel, and then stop: no
                // initialization check is done and the light is not touched.
                mLastError = e;
                SetStatus(e.CodeDescriptionLocalized, CommandStatus.Error);
                SetProgressPanelVisible(false);

            }
            else
            {
                switch (e.CodeNumber)
                {
                    case 4350
                        : SetStatus(Strings.StatusDoorOpen, CommandStatus.Error);
                        break;
                    case 4351
                        : SetStatus(Strings.StatusReady, CommandStatus.Ready);
                        break;
                    // Contains is a substring test, so "G1367" covers every G1367 variant. For
                    // listed types, and when ModuleUnderTest is null, the panel is not hidden
                    // here, and CheckIfSamplerIsInitializing decides instead.
                    case 4263 // SAMPLER_STM_INIT_COMPLETED 
                      : // Hack: Fix missing functionality in LCDD for errors occuring during initialization
                        if (ModuleUnderTest != null && !(ModuleUnderTest.ModuleType.Contains("G2258")           // Optimus Pro XT WPS (obsolete)
                                                || ModuleUnderTest.ModuleType.Contains("G1364D")                // Agilent compact autosampler
                                                || ModuleUnderTest.ModuleType.Contains("G1367")                 // Agilent 1260 Infinity Standard and Preparative Autosamplers (HIP ALS)
                                                || ModuleUnderTest.ModuleType.Contains("K2258")
                                                || ModuleUnderTest.ModuleType.Contains("K1364D")                // maintenance positions of Compact ALS
                                                || ModuleUnderTest.ModuleType.Contains("K1367")))               // maintenance positions of HIP
                        // Agilent 1260 Infinity Vial Sampler shall not be in the list.
                        {
                            SetProgressPanelVisible(false);
                            bCheckIfSamplerInitializing = false;
                        }
                        break;
                    // Only G1367 types and types containing K1367E hide the panel on code 109;
                    // others fall through to the initialization check.
                    case 109
                        :
                        if (ModuleUnderTest != null && (ModuleUnderTest.ModuleType.Contains("G1367")    // Agilent 1260 Infinity Standard and Preparative Autosamplers (HIP ALS)           
                            || ModuleUnderTest.ModuleType.Contains("K1367E")))                          // maintenance positions of HIP XT
                        {
                            SetProgressPanelVisible(false);
                            bCheckIfSamplerInitializing = false;
                        }
                        break;
                    // For G1364D and K1364D types, code 129 also sets the status to ready, besides
                    // hiding the panel.
                    case 129
                        :
                        if (ModuleUnderTest != null && (ModuleUnderTest.ModuleType.Contains("G1364D")   // maintenance positions of Compact ALS
                            || ModuleUnderTest.ModuleType.Contains("K1364D")))                          // maintenance positions of Compact ALS XT
                        {
                            SetStatus(Strings.StatusReady, CommandStatus.Ready);
                            SetProgressPanelVisible(false);
                            bCheckIfSamplerInitializing = false;
                        }
                        break;
                }

                // whenever nothing else seems to help, check that the clutch mechanism is not okay by accident
                if (bCheckIfSamplerInitializing)
                {
                    CheckIfSamplerIsInitializing();
                }

                // Runs after every non-error event, so an indoor light that was switched off is
                // turned on again while the automatic setting is on.
                if (mAutomaticLightOn)
                {
                    if (IndoorLight.LightOnOffState.On != mSamplerDevice.IndoorLight.OnOffState)
                    {
                        mSamplerDevice.IndoorLight.TurnOn();
                    }
                }
            }
        }

        private void MaintenancePositionsUI_UIInitialized(object sender, EventArgs e)
        {
            // Must be created before GetAutomaticLightOnSetting, which sends its query through
            // mSamplerDevice.
            mSamplerDevice = new SamplerDevice(Instrument, ModuleUnderTest);

            // check indoor lights whether it shall be switched on automatically
            mAutomaticLightOn = GetAutomaticLightOnSetting();
            if (mAutomaticLightOn)
            {
                mSamplerDevice.IndoorLight.TurnOn();
            }

            CheckIfSamplerIsInitializing();
        }

        private bool GetAutomaticLightOnSetting()
        {
            // The light is switched on automatically unless the reply has exactly three
            // comma-separated fields and the third, with quotes trimmed, is "1". For example,
            // a,b,"1" gives false, and a,b,"0", a rejected command or no reply give true.
            LCReplyData lcReplyData = mSamplerDevice.SendCommandSynchronously(@"FILE:DATA? ""LABADVISOR"",""SAMPLER.MAINT_POS.NO_AUTO_LIGHT_ON""");
            if ((lcReplyData != null) && lcReplyData.IsAcceptedCommand)
            {
                string[] result = lcReplyData.Reply.Split(',');
                return (result.Length != 3) || (result[2].Trim('\"') != "1");
            }

            return true;
        }

        /// <summary>
        /// Both branches show an OK-only notice and return true when the dialog result is OK.
        /// resetRequired chooses only which message is shown.
        /// </summary>
        protected bool AskUserWhetherToReturnToNormalOperation(bool resetRequired)
        {
            if (resetRequired)
            {
                return (DialogResult.OK == Test.ShowMessageBox(Strings.MaintenancePositionsResetRequiredToReturnToNormalOperation,
                                            UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok));
            }
            else
            {
                return (DialogResult.OK == Test.ShowMessageBox(Strings.MaintenancePositionsServiceModeStillActive,
                                            UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok));
            }
        }

        private void MaintenancePositionsUI_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible == false)
            {
            }
        }

        /// <summary>
        /// Overridden in order to switch off light if not already happened.
        /// Dispose of resources being used by the Windows Form.
        /// </summary>
        /// <param name="disposing">true if release managed and unmanaged, false managed only</param>
        protected override void Dispose(bool disposing)
        {
            // The light is turned off on every Dispose call, including with disposing false, and
            // any exception from doing so is ignored. Designer components are released only when
            // disposing is true.
            if (mSamplerDevice != null)
            {
                try
                {
                    mSamplerDevice.IndoorLight.TurnOff();
                }
                catch
                {   // in case of exception do not react on this --- just for safety
                }
            }

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        private void mStatusTextBox_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the status text into a tooltip, so the whole text can be read on hover while
            // the marquee scrolls.
            mStatusToolTip.SetToolTip(mStatusTextBox, mStatusTextBox.Text);
        }

        void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            if (visualStyle != null)
            {
                visualStyle.ApplyVisualStyle(this);
            }

            // Restores the color SetStatus saved, so the status keeps its red, yellow or lime
            // meaning after the style is applied.
            mStatusTextBox.BackColor = mStatusTextBoxBackColor;
        }

        bool ITestClosing.CanClose()
        {
            // Each close request records the result as Failed again with a new stop time and the
            // current logs, and calls UpdateLRSFile. This happens even when mCanClose is false and
            // the close is refused.
            CreateTestResultValues(TESTSTATUS.Failed);
            UpdateLRSFile();
            return mCanClose;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MaintenancePositionsUI));
            this.mArmHomeButton = new System.Windows.Forms.Button();
            this.mArmPositionGroupBox = new System.Windows.Forms.GroupBox();
            this.mParkArmButton = new System.Windows.Forms.Button();
            this.mChangeNeedleGroupBox = new System.Windows.Forms.GroupBox();
            this.mChangeNeedleEndButton = new System.Windows.Forms.Button();
            this.mChangeNeedleStartButton = new System.Windows.Forms.Button();
            this.mStatusGroupBox = new System.Windows.Forms.GroupBox();
            this.mStatusTextBox = new MarqueeBox();
            this.mResetButton = new System.Windows.Forms.Button();
            this.mStatusToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mSamplerInitializeBox = new LC.Samplers.SamplerInitializeBox();
            this.mArmPositionGroupBox.SuspendLayout();
            this.mChangeNeedleGroupBox.SuspendLayout();
            this.mStatusGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mArmHomeButton
            // 
            resources.ApplyResources(this.mArmHomeButton, "mArmHomeButton");
            this.mArmHomeButton.Name = "mArmHomeButton";
            this.mArmHomeButton.UseVisualStyleBackColor = true;
            // 
            // mArmPositionGroupBox
            // 
            this.mArmPositionGroupBox.Controls.Add(this.mParkArmButton);
            this.mArmPositionGroupBox.Controls.Add(this.mArmHomeButton);
            this.mArmPositionGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.mArmPositionGroupBox, "mArmPositionGroupBox");
            this.mArmPositionGroupBox.Name = "mArmPositionGroupBox";
            this.mArmPositionGroupBox.TabStop = false;
            // 
            // mParkArmButton
            // 
            resources.ApplyResources(this.mParkArmButton, "mParkArmButton");
            this.mParkArmButton.Name = "mParkArmButton";
            this.mParkArmButton.UseVisualStyleBackColor = true;
            // 
            // mChangeNeedleGroupBox
            // 
            this.mChangeNeedleGroupBox.Controls.Add(this.mChangeNeedleEndButton);
            this.mChangeNeedleGroupBox.Controls.Add(this.mChangeNeedleStartButton);
            this.mChangeNeedleGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.mChangeNeedleGroupBox, "mChangeNeedleGroupBox");
            this.mChangeNeedleGroupBox.Name = "mChangeNeedleGroupBox";
            this.mChangeNeedleGroupBox.TabStop = false;
            // 
            // mChangeNeedleEndButton
            // 
            resources.ApplyResources(this.mChangeNeedleEndButton, "mChangeNeedleEndButton");
            this.mChangeNeedleEndButton.Name = "mChangeNeedleEndButton";
            this.mChangeNeedleEndButton.UseVisualStyleBackColor = true;
            // 
            // mChangeNeedleStartButton
            // 
            resources.ApplyResources(this.mChangeNeedleStartButton, "mChangeNeedleStartButton");
            this.mChangeNeedleStartButton.Name = "mChangeNeedleStartButton";
            this.mChangeNeedleStartButton.UseVisualStyleBackColor = true;
            // 
            // mStatusGroupBox
            // 
            this.mStatusGroupBox.Controls.Add(this.mStatusTextBox);
            this.mStatusGroupBox.Controls.Add(this.mResetButton);
            resources.ApplyResources(this.mStatusGroupBox, "mStatusGroupBox");
            this.mStatusGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mStatusGroupBox.Name = "mStatusGroupBox";
            this.mStatusGroupBox.TabStop = false;
            // 
            // mStatusTextBox
            // 
            this.mStatusTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.mStatusTextBox.Behaviour = MarqueeBox.BehaviourType.Alternate;
            this.mStatusTextBox.BorderColor = System.Drawing.Color.Silver;
            this.mStatusTextBox.BorderShadeColor = System.Drawing.Color.Silver;
            this.mStatusTextBox.DelayOnDirectionChange = true;
            this.mStatusTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.mStatusTextBox.Interval = 150;
            resources.ApplyResources(this.mStatusTextBox, "mStatusTextBox");
            this.mStatusTextBox.Name = "mStatusTextBox";
            this.mStatusTextBox.Step = 1F;
            this.mStatusTextBox.TabStop = false;
            this.mStatusTextBox.TextChanged += new System.EventHandler(this.mStatusTextBox_TextChanged);
            // 
            // mResetButton
            // 
            resources.ApplyResources(this.mResetButton, "mResetButton");
            this.mResetButton.Name = "mResetButton";
            this.mResetButton.UseVisualStyleBackColor = true;
            this.mResetButton.Click += new System.EventHandler(this.mResetButton_Click);
            // 
            // mSamplerInitializeBox
            // 
            this.mSamplerInitializeBox.Active = false;
            resources.ApplyResources(this.mSamplerInitializeBox, "mSamplerInitializeBox");
            this.mSamplerInitializeBox.Instrument = null;
            this.mSamplerInitializeBox.ModuleUnderTest = null;
            this.mSamplerInitializeBox.Name = "mSamplerInitializeBox";
            this.mSamplerInitializeBox.ProgressBarDockStyle = LC.Samplers.SamplerInitializeBox.PBDockStyle.Top;
            this.mSamplerInitializeBox.ProgressBarHorizontalOffset = 30;
            this.mSamplerInitializeBox.ProgressBarMaxWidth = 200;
            this.mSamplerInitializeBox.ProgressBarVerticalOffset = 30;
            // 
            // MaintenancePositionsUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mStatusGroupBox);
            this.Controls.Add(this.mChangeNeedleGroupBox);
            this.Controls.Add(this.mArmPositionGroupBox);
            this.Controls.Add(this.mSamplerInitializeBox);
            this.Name = "MaintenancePositionsUI";
            this.Load += new System.EventHandler(this.MaintenancePositionsUI_Load);
            this.UIInitialized += new System.EventHandler(this.MaintenancePositionsUI_UIInitialized);
            this.VisibleChanged += new System.EventHandler(this.MaintenancePositionsUI_VisibleChanged);
            this.DeviceEventModuleUnderTest += new Agilent.LabDeviceToolkit.LC.DeviceEventHandler(this.MaintenancePositionsUI_DeviceEventModuleUnderTest);
            this.mArmPositionGroupBox.ResumeLayout(false);
            this.mChangeNeedleGroupBox.ResumeLayout(false);
            this.mStatusGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion


        #region Controls

        protected Button mArmHomeButton;
        protected GroupBox mArmPositionGroupBox;
        protected Button mParkArmButton;
        protected GroupBox mChangeNeedleGroupBox;
        protected Button mChangeNeedleEndButton;
        protected Button mChangeNeedleStartButton;
        protected GroupBox mStatusGroupBox;
        /// <summary>
        /// Status display written only through SetStatus; its text changes also update
        /// mStatusToolTip.
        /// </summary>
        protected MarqueeBox mStatusTextBox;
        protected Button mResetButton;
        /// <summary>
        /// Overlay panel shown and hidden by SetProgressPanelVisible; CheckIfSamplerIsInitializing
        /// fills in its close-door message.
        /// </summary>
        private SamplerInitializeBox mSamplerInitializeBox;
        private ToolTip mStatusToolTip;
        #endregion
    }
}
