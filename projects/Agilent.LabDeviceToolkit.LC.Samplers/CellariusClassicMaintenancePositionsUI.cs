/*
 * A maintenance screen for a sampler module. Once UIInitialized fires it wraps the instrument
 * driver in a CellariusDevice, and it lets the user enter and leave service mode, move to a tubing
 * change position, send the arm home or to park, and reset the device. Each button handler first
 * checks that no tray is installed, then logs the action, disables its own button and calls the
 * device. Device callbacks may arrive on other threads; they are marshalled through DoInvokeMethod
 * to toggle the group boxes, log results and recompute the button states. Every log entry goes
 * both to the on-screen viewer and to a result table, and each entry also updates the stop time
 * and the LRS file.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using Agilent.LabDeviceToolkit;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
    using Agilent.LabDeviceToolkit.Xml;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;




    /// <summary>
    /// CanClose is the public member that decides whether the screen may close. It detaches and
    /// restores the device handlers that UIInitialized attaches.
    /// </summary>
    public class CellariusClassicMaintenancePositionsUI : HoudiniCustomUIBase, ILdtVisualStyleSupport, ITestClosing
    {
        /// <summary>
        /// Stays null until UIInitialized runs. Every wrapper method checks for null, and
        /// DetermineButtonEnabledState disables every button while it is null.
        /// </summary>
        private CellariusDevice cellariusDevice;

        /// <summary>
        /// Set to true only by the two Start buttons. It is cleared whenever the device stops
        /// reporting service mode. It chooses the button layout and whether CanClose asks before
        /// closing.
        /// </summary>
        private bool isServiceModeEntered;
        /// <summary>
        /// Read from the device in UIInitialized. While it is true, the indoor light is forced on
        /// at startup and again after every device event.
        /// </summary>
        private bool automaticIndoorLightOnAllowed;
        /// <summary>
        /// The light state captured before it is forced on. CanClose writes this value back.
        /// </summary>
        private bool initialIndoorLightState;
        /// <summary>
        /// Derived from the product level. When it is false, AddLog drops DeviceStateChanged
        /// entries and unknown event codes are not logged.
        /// </summary>
        private bool isLogVerboseModeOn;

        /// <summary>
        /// Is used to determine the enabled state of all group boxes so that the buttons are not available while
        /// command execution has been started.
        /// </summary>
        private bool isGroupBoxedEnabled;

        protected GroupBox mChangePartsGroupBox;
        protected Button mEndChangePartsButton;
        protected Button mStartChangePartsButton;
        protected GroupBox mStatusGroupBox;

        private LCStatusBox deviceStatusBox;
        protected Button mResetButton;

        protected GroupBox mArmPositionGroupBox;
        protected Button mParkArmButton;
        protected Button mArmHomeButton;
        private GroupBox logGroupBox;
        private DeviceLogViewer logView;
        protected Button mStartChangeTubingButton;

        private System.ComponentModel.IContainer components = null;

        public CellariusClassicMaintenancePositionsUI()
        {
            this.InitializeComponent();
            Agilent.LabDeviceToolkit.UIControls2.Utilities.SetCorrectAutoScaleMode(this);
            // These are defaults until UIInitialized reads the real values from the device.
            this.automaticIndoorLightOnAllowed = true;
            this.initialIndoorLightState = false;

            this.isGroupBoxedEnabled = true;

            this.UIInitialized += this.CellariusClassicMaintenancePositionsUI_UIInitialized;
            // The flag is set before the command is sent. Afterwards DetermineButtonEnabledState
            // keeps it only if the device actually reports service mode. Both Start buttons are
            // disabled at once so a second click cannot start another command.
            this.mStartChangePartsButton.Click += (a, b) =>
            {
                if (this.EnsureNoTrayInstalled())
                {
                    this.AddLog(DeviceLogEntry.CategoryType.UserInteraction, $"{this.mChangePartsGroupBox.Text} - {this.mStartChangePartsButton.Text}");
                    this.mStartChangePartsButton.Enabled = false;
                    this.mStartChangeTubingButton.Enabled = false;
                    this.isServiceModeEntered = true;
                    this.EnterServiceMode();
                }
            };
            // This path also sets isServiceModeEntered, so the screen treats a tubing change like
            // service mode. The flag survives only if the device then reports IsInServiceMode.
            this.mStartChangeTubingButton.Click += (a, b) =>
            {
                if (this.EnsureNoTrayInstalled())
                {
                    this.AddLog(DeviceLogEntry.CategoryType.UserInteraction, $"{this.mChangePartsGroupBox.Text} - {this.mStartChangeTubingButton.Text}");
                    this.mStartChangeTubingButton.Enabled = false;
                    this.mStartChangePartsButton.Enabled = false;
                    this.isServiceModeEntered = true;
                    this.MoveToNeedleTubingChangePosition();
                }
            };
            // The flag is not cleared here. It clears later in DetermineButtonEnabledState, once
            // the device no longer reports service mode.
            this.mEndChangePartsButton.Click += (a, b) =>
            {
                if (this.EnsureNoTrayInstalled())
                {
                    this.AddLog(DeviceLogEntry.CategoryType.UserInteraction, $"{this.mChangePartsGroupBox.Text} - {this.mEndChangePartsButton.Text}");
                    this.mEndChangePartsButton.Enabled = false;
                    this.LeaveServiceMode();
                }
            };
            // Only this button is disabled. The group boxes are disabled through the
            // command-started callback while the move runs.
            this.mArmHomeButton.Click += (a, b) =>
            {
                if (this.EnsureNoTrayInstalled())
                {
                    this.AddLog(DeviceLogEntry.CategoryType.UserInteraction, this.mArmHomeButton.Text);
                    this.mArmHomeButton.Enabled = false;
                    this.MoveArmToHomePosition();
                }
            };
            this.mParkArmButton.Click += (a, b) =>
            {
                if (this.EnsureNoTrayInstalled())
                {
                    this.AddLog(DeviceLogEntry.CategoryType.UserInteraction, this.mParkArmButton.Text);
                    this.mParkArmButton.Enabled = false;
                    this.MoveArmToParkPosition();
                }
            };
            // Reset skips the tray check. It sends its command directly and logs the reply itself
            // instead of relying on the success and error events.
            this.mResetButton.Click += (a, b) =>
            {
                this.AddLog(DeviceLogEntry.CategoryType.UserInteraction, this.mResetButton.Text);
                this.mResetButton.Enabled = false;

                LCReplyData replyData = this.ResetDevice();

                // This can only clear the flag, never set it. For example, if the reset ends
                // service mode, IsInServiceMode is false, the flag turns false, and the Start
                // buttons come back.
                if (this.isServiceModeEntered)
                {
                    this.isServiceModeEntered = this.cellariusDevice.IsInServiceMode;
                }

                // A null reply is logged as unknown status. A reply type not listed in the switch
                // adds no log entry.
                if (replyData == null)
                {
                    this.AddLog(DeviceLogEntry.CategoryType.DeviceReplyImpossible, Strings.StatusUnknown);
                }
                else
                {
                    switch (replyData.Type)
                    {
                        case LCReplyData.ReplyType.ReplyAccepted:
                            this.AddLog(DeviceLogEntry.CategoryType.DeviceReplyAccepted, Strings.Ok);
                            break;
                        case LCReplyData.ReplyType.ReplyError:
                            this.AddLog(DeviceLogEntry.CategoryType.DeviceError, $"{replyData.CodeDescriptionLocalized} (RE {replyData.CodeNumber})");
                            break;
                        case LCReplyData.ReplyType.ReplyTimeout:
                            this.AddLog(DeviceLogEntry.CategoryType.DeviceReplyTimeout, Strings.ErrorInstrumentTimeout);
                            break;
                    }
                }

                this.DetermineButtonEnabledState();
            };

            // The device does not exist yet at this point, so this call disables every button
            // until UIInitialized runs.
            this.DetermineButtonEnabledState();
        }

        /// <summary>
        /// Setup runs in a set order: log visibility and verbosity, then the result table, then
        /// device creation and light handling, then the door and service-mode checks. Handlers are
        /// attached after those device calls, and the enabled states are computed last.
        /// </summary>
        private void CellariusClassicMaintenancePositionsUI_UIInitialized(object sender, EventArgs e)
        {
            if (this.Test != null)
            {
                var productLevel = this.Test.CurrentProductLevel;

                // Log view is visible and verbose mode on.
                if (productLevel >= 50)
                {
                    this.isLogVerboseModeOn = true;
                    this.logGroupBox.Visible = true;
                }
                // Log view is visible and verbose mode off.
                else if (productLevel >= 40)
                {
                    this.isLogVerboseModeOn = false;
                    this.logGroupBox.Visible = true;
                }
                // Log view is invisible and verbose mode off.
                else
                {
                    this.isLogVerboseModeOn = false;
                    this.logGroupBox.Visible = false;
                }
            }
            else
            {
                this.isLogVerboseModeOn = false;
            }

            // When the log box is hidden, the control narrows by the box's width.
            if (!this.logGroupBox.Visible)
            {
                this.Width -= this.logGroupBox.Width;
            }

            // Result generation.
            this.HasTestResult = true;
            this.EnsureThatTestResultBlockExists();
            this.Test.TestResult.SET_TESTSTATUS = TESTSTATUS.NotSet;

            List<string> tableHeaders = new List<string>
            {
                Strings.TestResultLogsTableColumnAction,
                Strings.TestResultLogsTableColumnResult
            };

            this.AddOrGetResultTable(Strings.TestResultLogsTableName, tableHeaders, DISPLAYLEVEL.All);

            // Buttons do nothing until this object exists, because every wrapper returns early on
            // null.
            this.cellariusDevice = new CellariusDevice(this.Instrument.DeviceDriver, this.ModuleUnderTest);
            // The state is captured before the light may be forced on, so CanClose can restore
            // what the user had.
            this.initialIndoorLightState = this.cellariusDevice.IsIndoorLightOn;
            this.automaticIndoorLightOnAllowed = this.cellariusDevice.IsAutomaticLightOnAllowed;

            if (this.automaticIndoorLightOnAllowed)
            {
                this.cellariusDevice.IsIndoorLightOn = true;
            }

            if (this.cellariusDevice.IsDoorOpened)
            {
                this.deviceStatusBox.TextOverload = Strings.StatusDoorOpened;
            }

            // If the device already reports service mode when the screen opens, this command is
            // sent before any handler is attached. Its events and replies are therefore not logged
            // here, and isServiceModeEntered stays false.
            if (this.cellariusDevice.IsInServiceMode)
            {
                this.cellariusDevice.SendCommand("AFC:SERVICEMODE 0", 5000, false, new string[] { "37702" }, true, true);
            }

            this.cellariusDevice.CommandExecutionStarted += this.cellariusDevice_CommandExecutionStarted;
            this.cellariusDevice.CommandExecutionFinished += this.cellariusDevice_CommandExecutionFinished;

            this.deviceStatusBox.DeviceDriver = this.Instrument.DeviceDriver;
            this.deviceStatusBox.Module = this.ModuleUnderTest;

            this.cellariusDevice.OnEvent += this.cellariusDevice_OnEvent;
            this.cellariusDevice.DeviceError += this.hathiDevice_DeviceError;
            this.cellariusDevice.DeviceCommandSucceeded += this.hathiDevice_DeviceCommandSucceeded;

            // Only the boxes are disabled when the door is open; isGroupBoxedEnabled stays true. A
            // later door-closed event can therefore re-enable them.
            this.SetGroupBoxesEnabledState(!this.cellariusDevice.IsDoorOpened);
            this.DetermineButtonEnabledState();
        }

        /// <summary>
        /// Device callbacks can arrive off the UI thread. The call re-enters itself through
        /// DoInvokeMethod and then delegates to the override.
        /// </summary>
        private void cellariusDevice_CommandExecutionStarted(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.DoInvokeMethod(() => this.cellariusDevice_CommandExecutionStarted(sender, e));
                return;
            }

            this.OnCommandExecutionStarted();
        }

        /// <summary>
        /// Returns true only when no tray locations remain. The first query passes true and each
        /// re-poll passes false. Example: one tray is found, the user removes it and presses OK,
        /// the code waits 100 ms and queries again, the count is 0 and the method returns true.
        /// Cancel ends the loop with trays still present and returns false.
        /// </summary>
        private bool EnsureNoTrayInstalled()
        {
            var bedLocations = this.cellariusDevice.GetTrayLocations(true);

            DialogResult result = DialogResult.Retry;

            while (bedLocations.Count > 0 && result != DialogResult.Cancel)
            {
                result = MessageBox.Show(
                    this,
                    Strings.StatusRemoveTrayBeforeProceed,
                    Application.ProductName,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning);

                if (result != DialogResult.Cancel)
                {
                    // The sleep blocks the UI thread briefly before each re-query.
                    Thread.Sleep(100);
                    bedLocations = this.cellariusDevice.GetTrayLocations(false);
                }
            }

            return bedLocations.Count == 0;
        }

        /// <summary>
        /// There are three layouts. With no device, everything is disabled. In service mode, only
        /// End and Reset are enabled. Otherwise, everything except End is enabled. Reset stays
        /// enabled whenever the device exists.
        /// </summary>
        private void DetermineButtonEnabledState()
        {
            if (this.cellariusDevice == null)
            {
                this.mStartChangePartsButton.Enabled = false;
                this.mStartChangeTubingButton.Enabled = false;
                this.mEndChangePartsButton.Enabled = false;
                this.mArmHomeButton.Enabled = false;
                this.mParkArmButton.Enabled = false;
                this.mResetButton.Enabled = false;
            }
            else
            {
                // This is where a stale flag is reconciled with the device. The AND can clear the
                // flag but never set it.
                this.isServiceModeEntered = this.isServiceModeEntered && this.cellariusDevice.IsInServiceMode;

                if (this.isServiceModeEntered)
                {
                    this.mStartChangePartsButton.Enabled = false;
                    this.mStartChangeTubingButton.Enabled = false;
                    this.mEndChangePartsButton.Enabled = true;
                    this.mArmHomeButton.Enabled = false;
                    this.mParkArmButton.Enabled = false;
                    this.mResetButton.Enabled = true;
                }
                else
                {
                    this.mStartChangePartsButton.Enabled = true;
                    this.mStartChangeTubingButton.Enabled = true;
                    this.mEndChangePartsButton.Enabled = false;
                    this.mArmHomeButton.Enabled = true;
                    this.mParkArmButton.Enabled = true;
                    this.mResetButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// The wrappers from here on do nothing while the device is missing. Their outcome is
        /// reported through the device events and the button-state refresh.
        /// </summary>
        private void EnterServiceMode()
        {
            if (this.cellariusDevice == null)
            {
                return;
            }

            this.cellariusDevice.EnterServiceMode(true);
        }

        private void LeaveServiceMode()
        {
            if (this.cellariusDevice == null)
            {
                return;
            }

            this.cellariusDevice.LeaveServiceMode();
        }

        private void MoveToNeedleTubingChangePosition()
        {
            if (this.cellariusDevice == null)
            {
                return;
            }

            this.cellariusDevice.MoveToNeedleTubingChangePosition();
        }

        private void MoveArmToHomePosition()
        {
            if (this.cellariusDevice == null)
            {
                return;
            }

            this.cellariusDevice.MoveArmToHomePosition();
        }

        private void MoveArmToParkPosition()
        {
            if (this.cellariusDevice == null)
            {
                return;
            }

            this.cellariusDevice.MoveArmToParkPosition();
        }

        /// <summary>
        /// When the device is missing, this returns a new LCReplyData instead of null. The reset
        /// handler then switches on whatever Type a fresh instance carries.
        /// </summary>
        private LCReplyData ResetDevice()
        {
            if (this.cellariusDevice == null)
            {
                return new LCReplyData();
            }

            return this.cellariusDevice.SendCommand("RSET", 180000, false, new string[] { "109" }, true, false);
        }

        /// <summary>
        /// Invoking on a disposed control or one without a handle would fail, so the call is
        /// skipped. Clearing isGroupBoxedEnabled also tells a later door-closed event to keep the
        /// boxes disabled.
        /// </summary>
        protected override void OnCommandExecutionStarted()
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            this.DoInvokeMethod(() =>
            {
                this.isGroupBoxedEnabled = false;
                this.SetGroupBoxesEnabledState(this.isGroupBoxedEnabled);
            });
        }

        /// <summary>
        /// This undoes the started state. It sets isGroupBoxedEnabled back to true so door events
        /// restore the boxes to enabled.
        /// </summary>
        protected override void OnCommandExecutionFinished(LCReplyData replyData)
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            this.DoInvokeMethod(() =>
            {
                this.isGroupBoxedEnabled = true;
                this.SetGroupBoxesEnabledState(this.isGroupBoxedEnabled);
            });
        }

        /// <summary>
        /// The status box holds the Reset button, so disabling the boxes also blocks Reset while a
        /// command runs or the door is open.
        /// </summary>
        private void SetGroupBoxesEnabledState(bool enabled)
        {
            this.DoInvokeMethod(() =>
            {
                this.mChangePartsGroupBox.Enabled = enabled;
                this.mArmPositionGroupBox.Enabled = enabled;
                this.mStatusGroupBox.Enabled = enabled;
            });
        }

        private void cellariusDevice_CommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.DoInvokeMethod(() => this.cellariusDevice_CommandExecutionFinished(sender, e));
                return;
            }

            this.OnCommandExecutionFinished(e.ReplyData);
        }

        /// <summary>
        /// Examples: a door-open event shows the door text and disables the boxes but leaves
        /// isGroupBoxedEnabled alone. A door-close event clears the text and restores
        /// isGroupBoxedEnabled. So if the door closes in the middle of a command, the flag is false
        /// and the boxes stay disabled until the command finishes.
        /// </summary>
        private void cellariusDevice_OnEvent(object sender, ComponentDataEventArgs e)
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            this.DoInvokeMethod(() =>
            {
                if (e.Data is LCEventData eventData)
                {
                    switch (eventData.Code)
                    {
                        case "37702":
                            this.AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, Strings.StateChangeLeavingServiceMode);
                            break;
                        case "37703":
                            this.AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, Strings.StateChangeEnteringServiceMode);
                            break;
                        case "37704":
                            this.deviceStatusBox.TextOverload = Strings.StatusDoorOpened;
                            this.SetGroupBoxesEnabledState(false);
                            break;
                        case "37705":
                            this.deviceStatusBox.TextOverload = string.Empty;
                            this.SetGroupBoxesEnabledState(this.isGroupBoxedEnabled);
                            break;
                        // Unknown codes are logged only in verbose mode. AddLog would drop that
                        // category anyway when verbose mode is off.
                        default:
                            if (this.isLogVerboseModeOn)
                            {
                                this.AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, eventData.CodeDescriptionLocalized);
                            }
                            break;
                    }
                }

                // This runs for every event, including events whose data is not LCEventData. It
                // keeps the light on for as long as the automatic light is allowed.
                if (this.automaticIndoorLightOnAllowed && !this.cellariusDevice.IsIndoorLightOn)
                {
                    this.cellariusDevice.IsIndoorLightOn = true;
                }
            });
        }

        /// <summary>
        /// Calls are marshalled to the UI thread first. Each kept entry adds a viewer line and a
        /// table row made of Action and Result. It also sets the stop time and calls UpdateLRSFile,
        /// so that file is refreshed once per entry.
        /// </summary>
        private void AddLog(DeviceLogEntry.CategoryType category, string message)
        {
            if (this.InvokeRequired)
            {
                this.DoInvokeMethod(() => this.AddLog(category, message));
                return;
            }

            // Example: the Yes branch in CanClose logs a DeviceStateChanged entry. Below product
            // level 50 that entry is dropped here.
            if (!this.isLogVerboseModeOn && category == DeviceLogEntry.CategoryType.DeviceStateChanged)
            {
                return;
            }

            DeviceLogEntry entry = new DeviceLogEntry(category, message);

            this.logView.AddLog(entry);

            // Result generation.
            var table = this.AddOrGetResultTable(Strings.TestResultLogsTableName, null, DISPLAYLEVEL.All);
            // A missing table only skips the row; the viewer entry and the file update still
            // happen.
            if (table != null)
            {
                this.AddResultTableRow(table, new string[] { entry.Action, entry.Result });
            }

            this.Test.TestResult.SET_STOPTIME = DateTime.Now;
            this.UpdateLRSFile();
        }

        /// <summary>
        /// This is the main point where isServiceModeEntered is reconciled after a Start or End
        /// command succeeds. Ok is logged only when reply data is present.
        /// </summary>
        private void hathiDevice_DeviceCommandSucceeded(object sender, DeviceEventEventArgs e)
        {
            if (e.ReplyData != null)
            {
                this.AddLog(DeviceLogEntry.CategoryType.DeviceReplyAccepted, Strings.Ok);
            }

            this.DetermineButtonEnabledState();
        }

        /// <summary>
        /// Event data is checked before reply data. Errors from another module are not logged, but
        /// the buttons are still refreshed. Only codes in abortCodes raise a modal box. Event
        /// errors are logged with EE plus the code and parameter; reply errors with RE plus the
        /// code.
        /// </summary>
        private void hathiDevice_DeviceError(object sender, DeviceEventEventArgs e)
        {
            if (this.cellariusDevice == null || this.cellariusDevice.Module == null)
            {
                this.DetermineButtonEnabledState();
                return;
            }

            List<int> abortCodes = new List<int>
            {
                37504
            };

            if (e.EventData != null && e.EventData.ModuleUniqueIdentifier == this.cellariusDevice.Module.ModuleUniqueIdentifier)
            {
                if (abortCodes.Contains(e.EventData.CodeNumber))
                {
                    MessageBox.Show(
                        this,
                        string.Format(Strings.MessageDeviceErrorWithCode, e.EventData.CodeDescriptionLocalized, e.EventData.Code),
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }

                this.AddLog(DeviceLogEntry.CategoryType.DeviceError, $"{e.EventData.CodeDescriptionLocalized} (EE {e.EventData.CodeNumber},{e.EventData.Param})");
            }
            else if (e.ReplyData != null && e.ReplyData.ModuleUniqueIdentifier == this.cellariusDevice.Module.ModuleUniqueIdentifier)
            {
                if (abortCodes.Contains(e.ReplyData.CodeNumber))
                {
                    MessageBox.Show(
                        this,
                        string.Format(Strings.MessageDeviceErrorWithCode, e.ReplyData.CodeDescriptionLocalized, e.ReplyData.Code),
                        Application.ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }

                this.AddLog(DeviceLogEntry.CategoryType.DeviceError, $"{e.ReplyData.CodeDescriptionLocalized} (RE {e.ReplyData.CodeNumber})");
            }

            this.DetermineButtonEnabledState();
        }

        /// <summary>
        /// The device handlers are detached first so that no callbacks reach the screen while it
        /// closes. Cancel keeps the screen open with the handlers attached again, Yes ends service
        /// mode, and No leaves it active. In every case except Cancel, the light returns to its
        /// initial state.
        /// </summary>
        public bool CanClose()
        {
            if (this.cellariusDevice != null)
            {
                this.cellariusDevice.CommandExecutionStarted -= this.cellariusDevice_CommandExecutionStarted;
                this.cellariusDevice.CommandExecutionFinished -= this.cellariusDevice_CommandExecutionFinished;
                this.cellariusDevice.OnEvent -= this.cellariusDevice_OnEvent;
                this.cellariusDevice.DeviceError -= this.hathiDevice_DeviceError;
                this.cellariusDevice.DeviceCommandSucceeded -= this.hathiDevice_DeviceCommandSucceeded;

                // No question is asked if the device already left service mode, because the flag
                // is cleared in that case.
                if (this.isServiceModeEntered)
                {
                    DialogResult result = MessageBox.Show(
                        this,
                        Strings.MaintenancePositionsServiceModeStillActiveQuestion,
                        Application.ProductName,
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question);

                    switch (result)
                    {
                        case DialogResult.Yes:
                            this.cellariusDevice.LeaveServiceMode();
                            this.AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, Strings.StateChangeLeavingServiceMode);
                            break;
                        case DialogResult.No:
                            break;
                        case DialogResult.Cancel:
                            // Cancel re-attaches exactly the handlers detached above, so the
                            // screen keeps receiving device callbacks.
                            this.cellariusDevice.CommandExecutionStarted += this.cellariusDevice_CommandExecutionStarted;
                            this.cellariusDevice.CommandExecutionFinished += this.cellariusDevice_CommandExecutionFinished;
                            this.cellariusDevice.OnEvent += this.cellariusDevice_OnEvent;
                            this.cellariusDevice.DeviceError += this.hathiDevice_DeviceError;
                            this.cellariusDevice.DeviceCommandSucceeded += this.hathiDevice_DeviceCommandSucceeded;
                            return false;
                    }
                }

                // The light is restored for Yes, for No, and when service mode was never entered.
                this.cellariusDevice.IsIndoorLightOn = this.initialIndoorLightState;
            }

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Texts, sizes and positions come from the resources through ApplyResources. The button
        /// and group box texts used in the log messages are those localized values.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CellariusClassicMaintenancePositionsUI));
            this.mChangePartsGroupBox = new System.Windows.Forms.GroupBox();
            this.mEndChangePartsButton = new System.Windows.Forms.Button();
            this.mStartChangePartsButton = new System.Windows.Forms.Button();
            this.mStatusGroupBox = new System.Windows.Forms.GroupBox();
            this.deviceStatusBox = new Agilent.LabDeviceToolkit.LC.LCStatusBox();
            this.mResetButton = new System.Windows.Forms.Button();
            this.mArmPositionGroupBox = new System.Windows.Forms.GroupBox();
            this.mParkArmButton = new System.Windows.Forms.Button();
            this.mArmHomeButton = new System.Windows.Forms.Button();
            this.logGroupBox = new System.Windows.Forms.GroupBox();
            this.logView = new Agilent.LabDeviceToolkit.LC.Samplers.DeviceLogViewer();
            this.mStartChangeTubingButton = new System.Windows.Forms.Button();
            this.mChangePartsGroupBox.SuspendLayout();
            this.mStatusGroupBox.SuspendLayout();
            this.mArmPositionGroupBox.SuspendLayout();
            this.logGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mChangePartsGroupBox
            // 
            this.mChangePartsGroupBox.Controls.Add(this.mStartChangeTubingButton);
            this.mChangePartsGroupBox.Controls.Add(this.mEndChangePartsButton);
            this.mChangePartsGroupBox.Controls.Add(this.mStartChangePartsButton);
            this.mChangePartsGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.mChangePartsGroupBox, "mChangePartsGroupBox");
            this.mChangePartsGroupBox.Name = "mChangePartsGroupBox";
            this.mChangePartsGroupBox.TabStop = false;
            // 
            // mEndChangePartsButton
            // 
            resources.ApplyResources(this.mEndChangePartsButton, "mEndChangePartsButton");
            this.mEndChangePartsButton.Name = "mEndChangePartsButton";
            this.mEndChangePartsButton.UseVisualStyleBackColor = true;
            // 
            // mStartChangePartsButton
            // 
            resources.ApplyResources(this.mStartChangePartsButton, "mStartChangePartsButton");
            this.mStartChangePartsButton.Name = "mStartChangePartsButton";
            this.mStartChangePartsButton.UseVisualStyleBackColor = true;
            // 
            // mStatusGroupBox
            // 
            this.mStatusGroupBox.Controls.Add(this.deviceStatusBox);
            this.mStatusGroupBox.Controls.Add(this.mResetButton);
            resources.ApplyResources(this.mStatusGroupBox, "mStatusGroupBox");
            this.mStatusGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mStatusGroupBox.Name = "mStatusGroupBox";
            this.mStatusGroupBox.TabStop = false;
            // 
            // deviceStatusBox
            // 
            this.deviceStatusBox.BackColor = System.Drawing.Color.Gray;
            this.deviceStatusBox.Black = System.Drawing.Color.Black;
            this.deviceStatusBox.Blue = System.Drawing.Color.Blue;
            this.deviceStatusBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deviceStatusBox.DeviceDriver = null;
            resources.ApplyResources(this.deviceStatusBox, "deviceStatusBox");
            this.deviceStatusBox.ForeColor = System.Drawing.Color.White;
            this.deviceStatusBox.Green = System.Drawing.Color.Lime;
            this.deviceStatusBox.Grey = System.Drawing.Color.Gray;
            this.deviceStatusBox.Magenta = System.Drawing.Color.Magenta;
            this.deviceStatusBox.Module = null;
            this.deviceStatusBox.Name = "deviceStatusBox";
            this.deviceStatusBox.Red = System.Drawing.Color.Red;
            this.deviceStatusBox.TextOverload = "";
            this.deviceStatusBox.White = System.Drawing.Color.White;
            this.deviceStatusBox.Yellow = System.Drawing.Color.Yellow;
            // 
            // mResetButton
            // 
            resources.ApplyResources(this.mResetButton, "mResetButton");
            this.mResetButton.Name = "mResetButton";
            this.mResetButton.UseVisualStyleBackColor = true;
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
            // mArmHomeButton
            // 
            resources.ApplyResources(this.mArmHomeButton, "mArmHomeButton");
            this.mArmHomeButton.Name = "mArmHomeButton";
            this.mArmHomeButton.UseVisualStyleBackColor = true;
            // 
            // logGroupBox
            // 
            this.logGroupBox.Controls.Add(this.logView);
            resources.ApplyResources(this.logGroupBox, "logGroupBox");
            this.logGroupBox.Name = "logGroupBox";
            this.logGroupBox.TabStop = false;
            // 
            // logView
            // 
            resources.ApplyResources(this.logView, "logView");
            this.logView.Name = "logView";
            this.logView.ShowEntryNumber = false;
            // 
            // mStartChangeTubingButton
            // 
            resources.ApplyResources(this.mStartChangeTubingButton, "mStartChangeTubingButton");
            this.mStartChangeTubingButton.Name = "mStartChangeTubingButton";
            this.mStartChangeTubingButton.UseVisualStyleBackColor = true;
            // 
            // CellariusClassicMaintenancePositionsUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logGroupBox);
            this.Controls.Add(this.mStatusGroupBox);
            this.Controls.Add(this.mArmPositionGroupBox);
            this.Controls.Add(this.mChangePartsGroupBox);
            this.Name = "CellariusClassicMaintenancePositionsUI";
            this.mChangePartsGroupBox.ResumeLayout(false);
            this.mStatusGroupBox.ResumeLayout(false);
            this.mArmPositionGroupBox.ResumeLayout(false);
            this.logGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
