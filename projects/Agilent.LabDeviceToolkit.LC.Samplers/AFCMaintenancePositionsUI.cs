/*
 * Extends the sampler maintenance-positions panel with start and end change-parts buttons, and
 * sends arm, service and reset commands to the module under test. It picks the command set by
 * testing ModuleType against cellariusRegex, then against the text "1364D", else a default. Each
 * button handler runs the same chain: pump check (which may prompt and stop pumps), door check,
 * tray check, then DisableButtons, CheckError(true), a device command, a status mapped from the
 * reply, and EnableButtons. EnableButtons queries the device through IsResetRequired and
 * CheckServiceMode to decide which buttons are live. Initialize creates mAfraco, which the
 * SetStatus override consults before showing Ready, and buttonPressed links the start handler to
 * the prompt shown on UIReleasing.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    [ToolboxItem(false)]
    public class AFCMaintenancePositionsUI : MaintenancePositionsUI, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Holds the start and end change-parts buttons; added to the form and z-ordered in
        /// InitializeComponent.
        /// </summary>
        protected GroupBox mChangeLoopGroupBox;
        protected System.Windows.Forms.Button mStartChangePartsButton;
        protected System.Windows.Forms.Button mEndChangePartsButton;
        /// <summary>
        /// Stays null until Initialize has a test, instrument, driver and module, so SetStatus
        /// shows Ready unchanged until then.
        /// </summary>
        private AfracoDevice mAfraco = null;
        /// <summary>
        /// Unanchored, so it matches anywhere in ModuleType: "G1364F" and "K5664B" match, "G1364D"
        /// does not; IsCellariusDevice uses it to choose the AFC:MOVENEEDLE command family and the
        /// "~RDY?" service-mode probe.
        /// </summary>
        private Regex cellariusRegex = new Regex("[GK]1364[EF]|[GK]5664[B]");
        /// <summary>
        /// Set once a start-change-parts command is accepted; UIReleasing needs it before it offers
        /// to leave service mode on a cellariusRegex device.
        /// </summary>
        private bool buttonPressed = false;
        /// <summary>
        /// Set to null in both constructors and not created by InitializeComponent, so Dispose
        /// disposes it only if something assigns it later.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public AFCMaintenancePositionsUI()
        {
            components = null;
            InitializeComponent();
            Utilities.SetCorrectAutoScaleMode(this);
            LocalizeComponent();

            // Swaps the base reset handler for this class's one, so a reset click goes through the
            // pump check and then the end-change-parts path instead of the base behaviour.
            mResetButton.Click -= new System.EventHandler(base.mResetButton_Click);
            mResetButton.Click += new System.EventHandler(mResetButton_Click);

            // The designer already subscribed this class's handler; removing the base handler and
            // that handler before adding it once leaves a single subscription that forwards to the
            // base handler itself.
            DeviceEventModuleUnderTest -= new DeviceEventHandler(this.MaintenancePositionsUI_DeviceEventModuleUnderTest);
            DeviceEventModuleUnderTest -= new DeviceEventHandler(this.AFCMaintenancePositionsUI_DeviceEventModuleUnderTest);
            DeviceEventModuleUnderTest += new DeviceEventHandler(this.AFCMaintenancePositionsUI_DeviceEventModuleUnderTest);
        }

        /// <param name="test"></param>
        public AFCMaintenancePositionsUI(LCBase test)
        : base(test)
        {
            components = null;
            InitializeComponent();
            Utilities.SetCorrectAutoScaleMode(this);
            LocalizeComponent();

            mResetButton.Click -= new System.EventHandler(base.mResetButton_Click);
            mResetButton.Click += new System.EventHandler(mResetButton_Click);

            // Runs after the controls exist because Initialize resizes the status group box, hides
            // the reset button and may query the device and set status.
            this.Initialize(test);
        }

        #region Localization
        /// <summary>
        /// Localize Component
        /// </summary>
        private void LocalizeComponent()
        {
        }
        #endregion

        /// <summary>
        /// Base enabling runs first, and this override then overrides four buttons from live device
        /// state; when a reset is pending those four keep whatever the base set, while the reset
        /// button is always left enabled.
        /// </summary>
        protected override void EnableButtons()
        {
            base.EnableButtons();

            if (!IsResetRequired())
            {
                // Passing false only reads the mode, so enabling buttons never triggers a reset.
                bool serviceMode = CheckServiceMode(false);
                mStartChangePartsButton.Enabled = !serviceMode;
                mEndChangePartsButton.Enabled = serviceMode;
                mArmHomeButton.Enabled = !serviceMode; // for Cellarius, comply with Cellaris design, disable it if in service mode
                mParkArmButton.Enabled = !serviceMode; // for Cellarius, comply with Cellaris design, disable it if in service mode
            }
            mResetButton.Enabled = true;
        }

        /// <param name="clearServiceMode"></param>
        protected override bool CheckServiceMode(bool clearServiceMode)
        {
            // A ServiceMode state machine at code 4356 counts as service mode; 4356 is also the
            // event the CCON branch of the start handler waits for.
            var stateMachine = this.Instrument.LookupStateMachine(ModuleUnderTest, "ServiceMode");
            bool inServiceMode = false;
            if (stateMachine != null && 4356 == stateMachine.CodeNumber)
            {
                inServiceMode = true;
            }
            else
            {
                // Fallback only for cellariusRegex devices: a "~RDY?" reply such as "Service"
                // becomes "service" after ToLower and matches.
                if (IsCellariusDevice())
                {
                    // use command RDY? to read phase, "service" in the response string means Cellarius is in Service Mode
                    var replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "~RDY?");
                    if (replyData.IsAcceptedCommand && replyData.Reply.ToLower().Contains("service"))
                    {
                        inServiceMode = true;
                    }
                }
            }

            // Clearing happens only when the mode was found and the caller asked for it: RSET
            // waits up to 240000 ms for event "0129", and a null AdditionalLabDeviceData is
            // reported as a timeout.
            if (inServiceMode && clearServiceMode)
            {
                SetStatus(Strings.StatusInitializing, CommandStatus.Processing);
                LCReplyData replyData = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "RSET", 240000, true, new string[] { "0129" });
                if (replyData.AdditionalLabDeviceData != null) SetStatus(Strings.StatusReady, CommandStatus.Ready);
                else SetStatus(Strings.StatusTimeoutMaintenance, CommandStatus.Timeout);
            }

            // Returns the state found before any clearing, so a successful reset still yields
            // true.
            return inServiceMode;
        }

        /// <summary>
        /// Without an instrument or module no device query is made and no reset is reported as
        /// required.
        /// </summary>
        protected bool IsResetRequired()
        {
            if (this.Instrument == null || this.ModuleUnderTest == null)
            {
                return false;
            }

            // action not running
            try
            {
                var replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "ACT:NRDY?");
                if (replyData.IsAcceptedCommand)
                {
                    // The decimal reply is masked with bit 22: "4194304" (0x400000) requires a
                    // reset, "5" does not; a non-numeric or out-of-range reply throws and is
                    // swallowed, giving false.
                    int iNotRunning = Convert.ToInt32(replyData.Reply) & 0x00400000;
                    if (0x00400000 == iNotRunning)
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// When a reset is required it shows the reset-required status, disables every button and
        /// re-enables only reset, and returns true so Initialize stops before its remaining checks.
        /// </summary>
        protected bool CheckIfResetRequired()
        {
            if (IsResetRequired())
            {
                SetStatus(Strings.MaintenancePositionsAFCInitialResetRequired, CommandStatus.Processing);
                DisableButtons();
                mResetButton.Enabled = true;
                return true;
            }
            return false;
        }

        /// <param name="text"></param>
        /// <param name="status"></param>
        protected override void SetStatus(string text, CommandStatus status)
        {
            // A Ready status is replaced by the missing-partner message at Processing level while
            // mAfraco reports missing CAN partners; any other status passes through unchanged.
            if (CommandStatus.Ready == status)
            {
                // check Missing mandatory Partners
                if (mAfraco != null && mAfraco.MissingCANPartners.Count > 0)
                {
                    base.SetStatus(Strings.StatusMissingPartner, CommandStatus.Processing);
                }
                else
                {
                    base.SetStatus(text, status);
                }
                return;
            }
            else
            {
                base.SetStatus(text, status);
            }
        }

        /// <summary>
        /// checks if tray installed
        /// </summary>
        /// <returns></returns>
        private bool IsAnyTrayInstalled()
        {
            // Only the exact reply "0,0,0" means no tray, so "0,1,0" counts as installed; a
            // rejected command counts as no tray.
            var replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "TRAY:TYPE?");
            if (replyData.IsAcceptedCommand)
            {
                return replyData.Reply != "0,0,0";
            }
            return false;
        }

        /// <summary>
        /// checks if this device is Cellarius
        /// If true, some code should run in a diffrent way, because
        /// Cellarius and Cellaris are quite different.
        /// </summary>
        /// <returns></returns>
        private bool IsCellariusDevice()
        {
            // The regex field is set by its initializer, so in practice only a missing module
            // returns false here.
            if (cellariusRegex==null || this.ModuleUnderTest==null)
            {
                return false;
            }
            return cellariusRegex.IsMatch(this.ModuleUnderTest.ModuleType);
        }

        /// <summary>
        /// Opens the door
        /// </summary>
        /// <param name="maxTry"></param>
        /// <returns></returns>
        private bool OpenDoor(int maxTry)
        {
            // The result is always true, so the caller proceeds even if the door stays shut. Each
            // pass sends DOOR and waits 3000 ms for event "4350" until the door reads open or
            // maxTry passes are used; with maxTry 0 nothing is sent.
            bool ret = true; // if it fail to open you still need a chance to reset, not a block
            int countDown = maxTry;
            LCReplyData reply=null;
            while (countDown > 0 && !IsDoorOpen()) 
            {
                reply = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "DOOR", 3000, true, new string[] { "4350" });
                countDown--;
            }
            return ret;
        }

        /// <summary>
        /// Eventhandler for Arm Home button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mArmHomeButton_Click(object sender, System.EventArgs e)
        {
            // The guards return before DisableButtons, so a declined pump prompt, an open door or
            // an installed tray leaves the buttons as they were.
            if (!CheckWhetherToTurnOffPump())
            {
                return;
            }
            if (CheckDoorOpen())
            {
                return;
            }

            if (IsAnyTrayInstalled())
            {
                SetStatus(Strings.StatusRemoveTrayBeforeProceed, CommandStatus.Error);
                return;
            }

            DisableButtons();
            CheckError(true);
            SetStatus(Strings.StatusArmHomeStart, CommandStatus.Processing);
            LCReplyData replyData=null;
            // cellariusRegex devices get a plain send with no event wait; other modules wait up to
            // 15000 ms for event 4260 after "MOVE 1" when ModuleType contains "1364D", otherwise
            // after "MOVE 4".
            if (IsCellariusDevice())
            {
                replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "AFC:MOVENEEDLE:HOME");
            }
            else if (ModuleUnderTest.ModuleType.Contains("1364D"))
            {
                replyData = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "MOVE 1", 15000, true, new string[] { "4260" });
            }
            else
            {
                replyData = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "MOVE 4", 15000, true, new string[] { "4260" });
            }
            // A rejected command shows its localized description, or "EE" plus the raw code when
            // that is empty (code 123 gives "EE123"); an accepted one is still checked for a
            // logged error, and then for event data, before Ready is shown.
            if (!replyData.IsAcceptedCommand)
            {
                if (string.IsNullOrEmpty(replyData.CodeDescriptionLocalized))
                {
                    SetStatus("EE" + replyData.Code, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
                else
                {
                    SetStatus(replyData.CodeDescriptionLocalized, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
            }
            else
            {
                LCEventData lastError = GetLastError();
                if (lastError != null)
                {
                    SetStatus("EE" + lastError.CodeNumber, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
                else
                {
                    if (replyData.AdditionalLabDeviceData != null)
                    {
                        SetStatus(Strings.StatusReady, CommandStatus.Ready);
                    }
                    else
                    {
                        SetStatus(Strings.StatusTimeoutMaintenance, CommandStatus.Timeout);
                    }
                }
            }
            EnableButtons();
        }

        /// <summary>
        /// Eventhandler for Park Arm button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mParkArmButton_Click(object sender, System.EventArgs e)
        {
            if (!CheckWhetherToTurnOffPump())
            {
                return;
            }
            if (CheckDoorOpen())
            {
                return;
            }

            if (IsAnyTrayInstalled())
            {
                SetStatus(Strings.StatusRemoveTrayBeforeProceed, CommandStatus.Error);
                return;
            }

            DisableButtons();
            CheckError(true);
            SetStatus(Strings.StatusParkArmStart, CommandStatus.Processing);
            LCReplyData replyData;
            // Same flow as arm home, but every non-cellariusRegex module uses "MOVE 5", including
            // 1364D types.
            if (IsCellariusDevice())
            {
                replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "AFC:MOVENEEDLE:PARK");
            }
            else
            {
                replyData = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "MOVE 5", 15000, true, new string[] { "4260" });
            }
            if (!replyData.IsAcceptedCommand)
            {
                if (string.IsNullOrEmpty(replyData.CodeDescriptionLocalized))
                {
                    SetStatus("EE" + replyData.Code, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
                else
                {
                    SetStatus(replyData.CodeDescriptionLocalized, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
            }
            else
            {
                LCEventData lastError = GetLastError();
                if (lastError != null)
                {
                    SetStatus("EE" + lastError.CodeNumber, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
                else
                {
                    if (replyData.AdditionalLabDeviceData != null)
                    {
                        SetStatus(Strings.StatusReady, CommandStatus.Ready);
                    }
                    else
                    {
                        SetStatus(Strings.StatusTimeoutMaintenance, CommandStatus.Timeout);
                    }
                }
            }
            EnableButtons();
        }

        private void mEndChangePartsButton_Click(object sender, System.EventArgs e)
        {
            // Only ArgumentNullException is caught; the early returns inside the try exit before
            // the final EnableButtons, so each exit path re-enables buttons itself where needed.
            try
            {
                if (!CheckWhetherToTurnOffPump())
                {
                    return;
                }
                if (CheckDoorOpen())
                {
                    return;
                }
                DisableButtons();
                // The reset button and UIReleasing call this with both arguments null, which skips
                // the OK/Cancel confirmation; only a real click can be cancelled.
                if (sender != null || e != null)
                {
                    if (DialogResult.Cancel == this.Test.ShowMessageBox(Strings.MessageResetRequiredPleaseWait, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel))
                    {
                        EnableButtons();
                        return;
                    }
                }
                CheckError(true);
                SetStatus(Strings.StatusInitializing, CommandStatus.Processing);
                // Repaints so the initializing status is visible before the blocking reset call.
                this.Refresh();
                LCReplyData replyData = null;
                // cellariusRegex and 1364D modules get a plain RSET and leave right away, without
                // a wait or a result status; other modules wait up to 220000 ms for event 4263.
                if (IsCellariusDevice())
                {
                    replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "RSET");
                    EnableButtons();
                    return;
                }
                else if (ModuleUnderTest.ModuleType.Contains("1364D"))
                {
                    replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "RSET");
                    EnableButtons();
                    return;
                }
                else
                {
                    replyData = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "RSET", 220000, true, new string[] { "4263" });
                }
                if (!replyData.IsAcceptedCommand)
                {
                    if (string.IsNullOrEmpty(replyData.CodeDescriptionLocalized))
                    {
                        SetStatus("EE" + replyData.Code, Strings.StatusErrorWithMessage, CommandStatus.Error);
                    }
                    else
                    {
                        SetStatus(replyData.CodeDescriptionLocalized, Strings.StatusErrorWithMessage, CommandStatus.Error);
                    }
                }
                else
                {
                    LCEventData eventData = GetLastError();
                    if (eventData != null)
                    {
                        SetStatus(replyData.CodeDescriptionLocalized, Strings.StatusErrorWithMessage, CommandStatus.Error);
                    }
                    else
                    {
                        if (replyData.AdditionalLabDeviceData != null)
                        {
                            // For types such as "G1364B" or "K5654A", a missing tray only raises a
                            // notice; the reset outcome below is still evaluated.
                            Regex TrayCellariusRegex = new Regex("[GK]1364[ABC]|[GK]5654A");
                            if (TrayCellariusRegex.IsMatch(this.ModuleUnderTest.ModuleType))
                            {
                                SamplerUtilities util = new SamplerUtilities(this.Test);
                                if (!util.IsAnyTrayInstalled())
                                {
                                    this.Test.ShowMessageBox(Strings.MessageTrayRequiredForReset, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
                                }
                            }
                            this.Refresh();
                            if (!this.ModuleUnderTest.ModuleType.Contains("[GK]1364D")) //Masks for 1364A,B,C,E,F
                            {
                                // event could have been missed, let's check status if we're still ok
                                replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "ACT:SRDY?");
                                // A rejected "ACT:SRDY?" is treated as Ready.
                                if (!replyData.IsAcceptedCommand)
                                {
                                    SetStatus(Strings.StatusReady, CommandStatus.Ready);
                                }
                                else
                                {
                                    // "0" means Ready at once; any other reply waits up to 60000
                                    // ms for event "129" and reports a timeout if none arrives.
                                    if (!replyData.Reply.Equals("0"))
                                    {
                                        eventData = this.Instrument.WaitForEvent(this.ModuleUnderTest, 60000, false, new string[] { "129" });
                                        if (eventData != null)
                                        {
                                            SetStatus(Strings.StatusReady, CommandStatus.Ready);
                                        }
                                        else
                                        {
                                            SetStatus(Strings.StatusTimeoutMaintenance, CommandStatus.Timeout);
                                        }
                                    }
                                    else
                                    {
                                        SetStatus(Strings.StatusReady, CommandStatus.Ready);
                                    }
                                }
                            }
                            else
                            {
                                SetStatus(Strings.StatusReady, CommandStatus.Ready);
                            }
                        }
                        else
                        {
                            SetStatus(Strings.StatusTimeoutMaintenance, CommandStatus.Timeout);
                        }
                    }
                }
            }
            catch (ArgumentNullException)
            {
            }
            
            EnableButtons();
        }

        /// <summary>
        /// Uses the same guard order as the arm handlers, so nothing is disabled or sent when a
        /// guard stops the action.
        /// </summary>
        private void mStartChangePartsButton_Click(object sender, System.EventArgs e)
        {
            if (!CheckWhetherToTurnOffPump())
            {
                return;
            }
            if (CheckDoorOpen())
            {
                return;
            }

            if (IsAnyTrayInstalled())
            {
                SetStatus(Strings.StatusRemoveTrayBeforeProceed, CommandStatus.Error);
                return;
            }

            DisableButtons();
            CheckError(true);
            SetStatus(Strings.StatusChangePartsStart, CommandStatus.Processing);

            LCReplyData replyData;
            // On cellariusRegex devices an existing service mode is detected first so the move
            // command is not sent again; otherwise the command waits 20000 ms for event 10180.
            if (IsCellariusDevice())
            {
                // "service" in the "~RDY?" reply of Cellarius represents Service Mode
                replyData = this.Instrument.SendCommand(this.ModuleUnderTest, "~RDY?");
                if (replyData.IsAcceptedCommand && replyData.Reply.ToLower().Contains("service"))
                {
                    // already in service mode, no need to invoke AFC:MOVENEEDLE:SERVICE
                    SetStatus(Strings.StatusReady, CommandStatus.Ready);
                    EnableButtons();
                    return;
                }
                replyData = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "AFC:MOVENEEDLE:SERVICE", 20000, false, new string[] { "10180" });
            }
            else
            {
                // Non-cellariusRegex modules enter change-parts through CCON and wait 20000 ms for
                // event 4356, the same code CheckServiceMode reads from the ServiceMode state
                // machine.
                replyData = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "CCON", 20000, false, new string[] { "4356" });
            }
            if (!replyData.IsAcceptedCommand)
            {
                if (string.IsNullOrEmpty(replyData.CodeDescriptionLocalized))
                {
                    SetStatus("EE" + replyData.Code, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
                else
                {
                    SetStatus(replyData.CodeDescriptionLocalized, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
            }
            else
            {
                // Set as soon as the command is accepted, even when a logged error or timeout
                // follows.
                buttonPressed = true;
                LCEventData lastError = GetLastError();
                if (lastError != null)
                {
                    SetStatus("EE" + lastError.CodeNumber, Strings.StatusErrorWithMessage, CommandStatus.Error);
                }
                else
                {
                    if (replyData.AdditionalLabDeviceData != null)
                    {
                        SetStatus(Strings.StatusReady, CommandStatus.Ready);
                        // Ready is set before the single door attempt, and the door result does
                        // not change the status.
                        OpenDoor(1);
                    }
                    else
                    {
                        SetStatus(Strings.StatusTimeoutMaintenance, CommandStatus.Timeout);
                    }
                }
            }
            EnableButtons();
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AFCMaintenancePositionsUI_DeviceEventModuleUnderTest(object sender, ref LCEventData e)
        {
            // Events 4865 and 4866 run the base handler first, then recheck the reset requirement
            // so a pending reset's status and disabled buttons take effect after it.
            switch (e.CodeNumber)
            {
                case 4865:
                    MaintenancePositionsUI_DeviceEventModuleUnderTest(sender, ref e);
                    CheckIfResetRequired();
                    break;
                case 4866:
                    MaintenancePositionsUI_DeviceEventModuleUnderTest(sender, ref e);
                    CheckIfResetRequired();
                    break;

                default:
                    // use base MaintenancePositionsUI eventhandler
                    MaintenancePositionsUI_DeviceEventModuleUnderTest(sender, ref e);
                    break;
            }
        }

        /// <param name="test"></param>
        public override void Initialize(LCBase test)
        {
            // The base sets up the module first; the layout and device checks below depend on
            // ModuleUnderTest.
            base.Initialize(test);

            // Every module not matching "[GK]1364D" loses the reset button, and the text box moves
            // up to its top. For example, group height 100, reset height 23, reset top 20, text
            // top 50 and text height 40 give 100 − 23 − 30 + 40 = 87.
            if (ModuleUnderTest == null || !Regex.IsMatch(ModuleUnderTest.ModuleType, "[GK]1364D")) //Masks for 1364A,B,C,E,F
            {
                // set size
                mStatusGroupBox.Height = mStatusGroupBox.Height - mResetButton.Height - (mStatusTextBox.Top - mResetButton.Top) + mStatusTextBox.Height;
                mStatusTextBox.Top = mResetButton.Top;
                mResetButton.Visible = false;
            }

            // mAfraco is built only when the whole chain exists; its missing-partner status goes
            // straight to the base, since the override would map Ready to the same text anyway.
            if (test != null && test.Instrument != null && test.Instrument.DeviceDriver != null && this.ModuleUnderTest != null)
            {
                mAfraco = new AfracoDevice(test.Instrument.DeviceDriver, this.ModuleUnderTest);
                if (mAfraco.MissingCANPartners.Count > 0)
                {
                    base.SetStatus(Strings.StatusMissingPartner, CommandStatus.Processing);
                }
            }
            // A pending reset ends setup here, so the pump prompt and door and tray checks run
            // only when no reset is needed.
            if (CheckIfResetRequired())
            {
                return;
            }
            // The answer is not used here; on a 1364D module with a running pump the user is asked
            // at setup time.
            CheckWhetherToTurnOffPump();
            // An open door hides the tray check, so only one of the two errors is shown.
            if (IsDoorOpen())
            {
                SetStatus(Strings.StatusDoorOpen, CommandStatus.Error);
            }
            else
                if (IsAnyTrayInstalled())
                {
                    SetStatus(Strings.StatusRemoveTrayBeforeProceed, CommandStatus.Error);
                }
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void mResetButton_Click(object sender, System.EventArgs e)
        {
            // The end-change-parts path runs its own pump check again, so after a declined prompt
            // nothing is sent.
            if (CheckWhetherToTurnOffPump() == false)
            {
                return;
            }
            mEndChangePartsButton_Click(null, null);
        }

        protected bool CheckWhetherToTurnOffPump()
        {
            // Returns true, meaning proceed, for everything except a module whose type matches
            // "[GK]1364D" with instrument and module list present.
            if (this.Instrument == null || this.Instrument.Modules == null || ModuleUnderTest == null || !Regex.IsMatch(ModuleUnderTest.ModuleType, "[GK]1364D")) //Masks for 1364A,B,C,E,F
            {
                return true;
            }

            bool isPumpOn = false;
            // Asks each module whose class name contains "Pump" with "ACT:PUMP?"; the first
            // accepted reply other than "0" marks the pump as on and ends the scan, and a module
            // that throws is skipped.
            foreach (LC1100Module module in this.Instrument.Modules)
            {
                if (module.ModuleClassName.Contains("Pump"))
                { 
                    try
                    {
                        var replyData = this.Instrument.SendCommand(module, "ACT:PUMP?");
                        if (replyData.IsAcceptedCommand)
                        {
                            if ("0" != replyData.Reply)
                            {
                                isPumpOn = true;
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            if (isPumpOn)
            {
                // On Yes, "PUMP 0" goes to every pump module, not only the running one, with
                // failures ignored, and true is returned; on No, false makes the caller abort its
                // action.
                if (DialogResult.Yes == this.Test.ShowMessageBox(Strings.MaintenancePositionsAFCPumpIsOnDoWantToTurnOff, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.YesNo))
                {
                    foreach (LC1100Module module in this.Instrument.Modules)
                    {
                        if (module.ModuleClassName.Contains("Pump"))
                        {
                            try
                            {
                                var replyData = this.Instrument.SendCommand(module, "PUMP 0");
                            }
                            catch
                            {
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Disabling first and then enabling recomputes every button from fresh device queries when
        /// the panel loads.
        /// </summary>
        private void AFCMaintenancePositionsUI_Load(object sender, EventArgs e)
        {
            DisableButtons();
            EnableButtons();
        }

        private void AFCMaintenancePositionsUI_UIReleasing(object sender, EventArgs e)
        {
            // The end button is enabled only while service mode is seen with no reset pending, but
            // a cellariusRegex device prompts only if this panel's start command was accepted; on
            // Yes the end path runs without its own confirmation.
            if (mEndChangePartsButton.Enabled && (!IsCellariusDevice() || buttonPressed))
            {
                // "Operation Complete" button or "leave Service Mode using ~RESET command
                if (this.AskUserWhetherToReturnToNormalOperation(true))
                {
                    mEndChangePartsButton_Click(null, null);
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base decision.
        /// </summary>
        protected override bool CanClose()
        {
            return base.CanClose();
        }

        #region Li LabDevToolkit visual style support
        /// <summary>
        /// Lets the public ApplyVisualStyle style the base controls first, then sets the status
        /// text box back colour to mStatusTextBoxBackColor so the style does not overwrite it.
        /// </summary>
        void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // First, let the base type handle its own formatting
            this.ApplyVisualStyle(visualStyle);

            // Handle custom formatting of derived type
            mStatusTextBox.BackColor = mStatusTextBoxBackColor;
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container only on explicit disposal; the base then releases the
            // controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFCMaintenancePositionsUI));
            this.mChangeLoopGroupBox = new System.Windows.Forms.GroupBox();
            this.mEndChangePartsButton = new System.Windows.Forms.Button();
            this.mStartChangePartsButton = new System.Windows.Forms.Button();
            this.mArmPositionGroupBox.SuspendLayout();
            this.mChangeNeedleGroupBox.SuspendLayout();
            this.mStatusGroupBox.SuspendLayout();
            this.mChangeLoopGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mArmHomeButton
            // 
            resources.ApplyResources(this.mArmHomeButton, "mArmHomeButton");
            this.mArmHomeButton.Click += new System.EventHandler(this.mArmHomeButton_Click);
            // 
            // mArmPositionGroupBox
            // 
            resources.ApplyResources(this.mArmPositionGroupBox, "mArmPositionGroupBox");
            // 
            // mParkArmButton
            // 
            resources.ApplyResources(this.mParkArmButton, "mParkArmButton");
            this.mParkArmButton.Click += new System.EventHandler(this.mParkArmButton_Click);
            // 
            // mChangeNeedleGroupBox
            // 
            resources.ApplyResources(this.mChangeNeedleGroupBox, "mChangeNeedleGroupBox");
            // 
            // mStatusGroupBox
            // 
            resources.ApplyResources(this.mStatusGroupBox, "mStatusGroupBox");
            // 
            // mStatusTextBox
            // 
            resources.ApplyResources(this.mStatusTextBox, "mStatusTextBox");
            // 
            // mResetButton
            // 
            resources.ApplyResources(this.mResetButton, "mResetButton");
            // 
            // mChangeLoopGroupBox
            // 
            this.mChangeLoopGroupBox.Controls.Add(this.mEndChangePartsButton);
            this.mChangeLoopGroupBox.Controls.Add(this.mStartChangePartsButton);
            this.mChangeLoopGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.mChangeLoopGroupBox, "mChangeLoopGroupBox");
            this.mChangeLoopGroupBox.Name = "mChangeLoopGroupBox";
            this.mChangeLoopGroupBox.TabStop = false;
            // 
            // mEndChangePartsButton
            // 
            resources.ApplyResources(this.mEndChangePartsButton, "mEndChangePartsButton");
            this.mEndChangePartsButton.Name = "mEndChangePartsButton";
            this.mEndChangePartsButton.UseVisualStyleBackColor = true;
            this.mEndChangePartsButton.Click += new System.EventHandler(this.mEndChangePartsButton_Click);
            // 
            // mStartChangePartsButton
            // 
            resources.ApplyResources(this.mStartChangePartsButton, "mStartChangePartsButton");
            this.mStartChangePartsButton.Name = "mStartChangePartsButton";
            this.mStartChangePartsButton.UseVisualStyleBackColor = true;
            this.mStartChangePartsButton.Click += new System.EventHandler(this.mStartChangePartsButton_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mChangeLoopGroupBox);
            this.Name = "AFCMaintenancePositionsUI";
            this.Load += new System.EventHandler(this.AFCMaintenancePositionsUI_Load);
            this.UIReleasing += new System.EventHandler(this.AFCMaintenancePositionsUI_UIReleasing);
            this.DeviceEventModuleUnderTest += new DeviceEventHandler(this.AFCMaintenancePositionsUI_DeviceEventModuleUnderTest);
            this.Controls.SetChildIndex(this.mChangeNeedleGroupBox, 0);
            this.Controls.SetChildIndex(this.mArmPositionGroupBox, 0);
            this.Controls.SetChildIndex(this.mChangeLoopGroupBox, 0);
            this.Controls.SetChildIndex(this.mStatusGroupBox, 0);
            this.mArmPositionGroupBox.ResumeLayout(false);
            this.mChangeNeedleGroupBox.ResumeLayout(false);
            this.mStatusGroupBox.ResumeLayout(false);
            this.mChangeLoopGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
