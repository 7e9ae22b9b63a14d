/*
 * Guides a technician through replacing sampler wear parts: needles, seats, loops, rotor seal,
 * metering device and peripheral valve head. The combo boxes and the two per-needle preparation
 * panels feed InitializeProcedureSteps, which packs the selection into a bitmask and rebuilds an
 * ordered step list. The Start/Next button then walks that list one step at a time. Each step
 * handler puts the device into or out of service mode, or runs a dialog. It either leaves its step
 * waiting for the user or clicks Start itself to move on. Change steps add counter names to a
 * shared list that the final reset step consumes. The close flag, the current needle and the
 * collected result values are shared by the handlers and by the test-result writer.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
    using Agilent.LabDeviceToolkit.IO;
    using System.Globalization;
    using Agilent.LabDeviceToolkit.LC.TaskList;
    using Agilent.LabDeviceToolkit.Xml;
    using System.Data;
    using LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS;

    /// <summary>
    /// Houdini MaintenancePositions UI class.
    /// </summary>
    public class HoudiniMaintenancePositionsUI : HoudiniCustomUIBase, ILdtVisualStyleSupport, ITestClosing
    {
        /// <summary>
        /// Container for the device driver and the current module object.
        /// </summary>
        private HoudiniDevice houdiniDevice;

        /// <summary>
        /// Ordered maintenance steps shown in procedureView; its CurrentStep drives the Start/Next
        /// button, CanClose and the test result.
        /// </summary>
        private HoudiniProcedureSteps procedureSteps;
        /// <summary>Flag if AutoReferencing is required</summary>
        private bool isAutoReferencingRequired;
        /// <summary>Flag if it is a single needle system</summary>
        private bool isSingleNeedle;

        /// <summary>
        /// Maps an event code number to the wait handles that DeviceDriver_DataReceived sets once
        /// when a data event with that code arrives; the entry is removed after firing.
        /// </summary>
        private Dictionary<int, List<AutoResetEvent>> eventsToWaitFor;
        /// <summary>
        /// Icon of the hint currently shown, kept so ApplyVisualStyle can redraw the hint box with
        /// the same colours after a style change.
        /// </summary>
        private MessageBoxIcon hintBoxIcon;
        /// <summary>
        /// False while the needle-change state machine is running in service mode; set back to true
        /// when leaving service mode finishes or fails, and checked by CanClose.
        /// </summary>
        private bool canClose = false;
        /// <summary>
        /// Needle number that service mode was last entered for, or -1 when none;
        /// DoStartServiceMode compares it to decide whether service mode must be left and
        /// re-entered for another needle.
        /// </summary>
        private int currentNeedle = -1;
        /// <summary>
        /// Counter names collected by successful change steps (for example NCNT1, SCNT2, VLVS);
        /// DoResetEMFCounters hands them to the counter dialog and clears the list afterwards.
        /// </summary>
        private List<string> emfCountersForReset;
        /// <summary>
        /// Start time written into every test result update; it is taken once at construction, so
        /// the reported duration runs from opening the screen.
        /// </summary>
        private DateTime testStartTime;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel;
        private Houdini_GALS.HoudiniMaintanancePositionPreparation needlePreparationLeft;
        private Houdini_GALS.HoudiniMaintanancePositionPreparation needlePreparationRight;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        /// <summary>
        /// Extra result entries (counter resets with old values) that CreateTestResultValues copies
        /// into the test result; cleared whenever the step list is rebuilt.
        /// </summary>
        private Dictionary<string, string> resultValues;
        private Panel rightSidePanel;
        private GroupBox procedureGroupBox;
        private ProcedureView procedureView;
        private GroupBox hintBox;
        private Panel hintBackgroundPanel;
        private Label hintLabel;
        private PictureBox hintPictureBox;
        private GroupBox groupBox3;
        private Button startButton;
        private LCStatusBox statusBox;
        private Label label1;
        private Panel taskSelectionTopPanel;
        private Panel loopPanel;
        private Panel panel9;
        private ComboBox rotorSealComboBox;
        private Label label9;
        private ComboBox changeLoopComboBox;
        private Label label2;
        private ComboBox meteringDeviceComboBox;
        private Label label3;
        private Panel panel2;
        private ComboBox peripheralValveHeadComboBox;
        private Label label4;
        private GroupBox needleSafetyWarningBox;
        private Panel needleSafetyWarningPanel;
        private PictureBox needleSafetyWarningPictureBox;
        private Label needleSafetyWarningLabel1;
        private Label needleSafetyWarningLabel2;
        private System.ComponentModel.IContainer components = null;

        #region UI Initializing

        /// <summary>
        /// Initializes a new instance of the <see cref="HoudiniMaintenancePositionsUI"/> class.
        /// </summary>
        public HoudiniMaintenancePositionsUI()
        {
            // The designer fills the four combo boxes from resources; the lines below replace
            // those items with the localized No/Yes pair, so index 0 always means "do not change"
            // and index 1 "change".
            InitializeComponent();
            this.canClose = true;
            // Each SelectedIndex is set before its handler is attached, because the handler calls
            // InitializeProcedureSteps, which would touch procedureSteps and the device wrapper
            // before they are created further down.
            this.rotorSealComboBox.Items.Clear();
            this.rotorSealComboBox.Items.Add(Strings.No);
            this.rotorSealComboBox.Items.Add(Strings.Yes);
            this.rotorSealComboBox.SelectedIndex = 0;
            this.rotorSealComboBox.SelectedIndexChanged += this.rotorSealComboBox_SelectedIndexChanged;

            this.changeLoopComboBox.Items.Clear();
            this.changeLoopComboBox.Items.Add(Strings.No);
            this.changeLoopComboBox.Items.Add(Strings.Yes);
            this.changeLoopComboBox.SelectedIndex = 0;
            this.changeLoopComboBox.SelectedIndexChanged += this.changeLoopComboBox_SelectedIndexChanged;

            this.meteringDeviceComboBox.Items.Clear();
            this.meteringDeviceComboBox.Items.Add(Strings.No);
            this.meteringDeviceComboBox.Items.Add(Strings.Yes);
            this.meteringDeviceComboBox.SelectedIndex = 0;
            this.meteringDeviceComboBox.SelectedIndexChanged += this.meteringDeviceComboBox_SelectedIndexChanged;

            this.peripheralValveHeadComboBox.Items.Clear();
            this.peripheralValveHeadComboBox.Items.Add(Strings.No);
            this.peripheralValveHeadComboBox.Items.Add(Strings.Yes);
            this.peripheralValveHeadComboBox.SelectedIndex = 0;
            this.peripheralValveHeadComboBox.SelectedIndexChanged += this.peripheralValveHeadeComboBox_SelectedIndexChanged;

            // None means no hint picture and the default info colours; see SetHintBoxProperties.
            this.hintBoxIcon = MessageBoxIcon.None;
            this.testStartTime = DateTime.Now;
            this.resultValues = new Dictionary<string, string>();
            this.eventsToWaitFor = new Dictionary<int, List<AutoResetEvent>>();
            this.houdiniDevice = null;
            this.emfCountersForReset = new List<string>();

            // The device wrapper needs Instrument and ModuleUnderTest, which are only available
            // once the base class raises UIInitialized, so device setup is deferred to that
            // handler.
            this.UIInitialized += this.HoudiniMaintenancePositionsUI_UIInitialized;
            this.UIReleasing += this.HoudiniMaintenancePositionsUI_UIReleasing;

            //for the binding of the group boxes
            this.procedureView.BackColor = this.procedureGroupBox.BackColor;
            // Keeps the procedure view's background in step with its group box whenever a visual
            // style recolours the box.
            this.procedureGroupBox.BackColorChanged += this.procedureGroupBox_BackColorChanged;

            // The step collection renders into procedureView; its CurrentStep changes trigger
            // procedureSteps_PropertyChanged, which rewrites the test result.
            this.procedureSteps = new HoudiniProcedureSteps(this.procedureView);
            this.procedureSteps.PropertyChanged += this.procedureSteps_PropertyChanged;
            this.isAutoReferencingRequired = false;
            this.isSingleNeedle = false;
            this.currentNeedle = -1;
        }
        #endregion UI Initializing

        #region ITestClosing implementation
        /// <summary>
        /// Allows closing only when canClose is set and the current step is not Processing.
        /// Otherwise it never closes: it either explains that closing is not possible now, or opens
        /// an editor for the steps still open from the current index onward, and then returns
        /// false.
        /// </summary>
        public bool CanClose()
        {
            // The null check on CurrentStep matters: with an empty step list and canClose true,
            // the screen may close.
            if (this.canClose && !(this.procedureSteps.CurrentStep != null && this.procedureSteps.CurrentStep.State == ProcedureView.ViewState.Processing))
            {

                return true;
            }
            else
            {
                // Reached when canClose is false or a step is processing; CurrentStep is
                // dereferenced below, so this path relies on a current step existing whenever
                // canClose was cleared.
                List<TaskListProcedureStepData> incompleteFollowingSteps = new List<TaskListProcedureStepData>();
                // Asks the step collection for steps from the current index that carry the
                // "CanBeSkipped" label and are still in the Unspecified state.
                foreach (HoudiniProcedureStepData stepData in this.procedureSteps.GetStepsByCriteria(this.procedureSteps.CurrentStep.Index, "CanBeSkipped", ProcedureView.ViewState.Unspecified))
                {
                    incompleteFollowingSteps.Add(stepData);
                }


                // No skippable steps remain, so only the running operation is left and the user is
                // told to wait.
                if (incompleteFollowingSteps.Count == 0)
                {
                    MessageBox.Show(this, Strings.HoudiniMaintenanceClosingNowNotAllowed, this.Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // The dialog lets the user edit the remaining skippable steps; closing still stays
                // blocked after it returns, so the user must finish the procedure through the
                // steps.
                ProcedureStepsEditorDialog dlg = new ProcedureStepsEditorDialog(incompleteFollowingSteps);
                dlg.Caption = Strings.MaintenancePositionsProcedureStepsCaption;
                dlg.Hint = Strings.MaintenancePositionsProcedureStepsHint;
                dlg.ShowDialog(this);
                return false;
            }
        }
        #endregion

        #region UI Uninitializing
        /// <summary>
        /// Detaches every handler this control attached so that the device wrapper, the step
        /// collection and the preparation panels hold no references to a released screen; the
        /// device subscription is guarded because UIInitialized may not have run.
        /// </summary>
        private void HoudiniMaintenancePositionsUI_UIReleasing(object sender, EventArgs e)
        {
            this.UIReleasing -= this.HoudiniMaintenancePositionsUI_UIReleasing;
            this.procedureGroupBox.BackColorChanged -= this.procedureGroupBox_BackColorChanged;
            this.procedureSteps.PropertyChanged -= this.procedureSteps_PropertyChanged;

            if (this.houdiniDevice != null && this.houdiniDevice.NeedlesInformation != null)
            {
                this.houdiniDevice.NeedlesInformation.PropertyChanged -= this.NeedlesInformation_PropertyChanged;
            }

            this.needlePreparationLeft.PropertyChanged -= this.needlePreparation_PropertyChanged;
            this.needlePreparationRight.PropertyChanged -= this.needlePreparation_PropertyChanged;
        }
        #endregion Uninitializing

        #region UI events

        /// <summary>
        /// Each time the procedure moves to another step the screen is repainted and the test
        /// result table is rebuilt from the current step states, then UpdateLRSFile is called.
        /// </summary>
        private void procedureSteps_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentStep":
                    this.Refresh();
                    // NotSet is only the starting status; CreateTestResultValues raises it to
                    // Failed if any step is in the Error state.
                    this.CreateTestResultValues(TESTSTATUS.NotSet, true);
                    this.UpdateLRSFile();
                    break;
            }
        }

        /// <summary>
        /// Mirrors the group box colour onto the procedure view; wired in the constructor and
        /// detached in UIReleasing.
        /// </summary>
        private void procedureGroupBox_BackColorChanged(object sender, EventArgs e)
        {
            this.procedureView.BackColor = this.procedureGroupBox.BackColor;
        }

        /// <summary>
        /// Runs once (it unsubscribes itself): it marks the screen as producing a test result,
        /// writes an initial empty result, creates the device wrapper and builds the needle panels
        /// and first step list.
        /// </summary>
        private void HoudiniMaintenancePositionsUI_UIInitialized(object sender, EventArgs e)
        {
            this.UIInitialized -= this.HoudiniMaintenancePositionsUI_UIInitialized;
            this.HasTestResult = true;

            this.EnsureThatTestResultBlockExists();
            this.CreateTestResultValues(TESTSTATUS.NotSet, true);

            this.houdiniDevice = new HoudiniDevice(this.Instrument.DeviceDriver, this.ModuleUnderTest);
            // Captures the UI thread's context so the wrapper can raise its events, such as
            // NeedlesInformation changes, on the UI thread.
            this.houdiniDevice.SynchronizationContext = SynchronizationContext.Current;
            this.houdiniDevice.NeedlesInformation.PropertyChanged += this.NeedlesInformation_PropertyChanged;
            this.houdiniDevice.DeviceError += this.houdiniDevice_DeviceError;

            // hide unsupported controls for temporary fix
            this.label4.Visible = false;
            // While hidden its SelectedIndex stays 0 from the constructor, so
            // InitializeProcedureSteps never adds the 256 bit for it.
            this.peripheralValveHeadComboBox.Visible = false;
            // Shrinks the top panel by the hidden combo's height plus the gap above it, so the
            // panel ends just below the metering device row.
            this.taskSelectionTopPanel.Height = this.taskSelectionTopPanel.Height
                - this.peripheralValveHeadComboBox.Height
                - (this.peripheralValveHeadComboBox.Top - this.meteringDeviceComboBox.Bottom);

            this.statusBox.DeviceDriver = this.Instrument.DeviceDriver;
            this.statusBox.Module = this.ModuleUnderTest;
            // Must come after the device wrapper exists: it reads which needles are present and
            // then builds the step list.
            this.InitializeNeedleControls();
            var val = this.houdiniDevice.IsInServiceMode;

            // Overrides the true value set in InitializeComponent.
            this.UsedAsTestOrCalibration = false;
        }

        /// <summary>
        /// Handles asynchronous device errors; only code 25022 is acted on, and only while
        /// skippable maintenance steps are still pending.
        /// </summary>
        private void houdiniDevice_DeviceError(object sender, DeviceEventEventArgs e)
        {
            if (e.EventData != null)
            {
                switch (e.EventData.CodeNumber)
                {
                    case 25022: // Auto referencing cancelled.
                        // If no maintenance step is pending, the cancellation is ignored here and
                        // no step is marked.
                        if (this.procedureSteps.IsAnyStepPending("CanBeSkipped"))
                        {
                            this.SetHintBoxProperties(string.Format(Strings.StatusErrorWithMessage, e.EventData.CodeDescriptionLocalized), MessageBoxIcon.Error);
                            if (this.procedureSteps.CurrentStep != null)
                            {
                                this.procedureSteps.CurrentStep.State = ProcedureView.ViewState.Error;
                                // Disabling Start leaves the errored step in place; the user
                                // cannot advance past it with the button.
                                this.startButton.Enabled = false;
                            }
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The needle panels and step list depend on which needles are fitted, so any change of
        /// needle presence rebuilds both.
        /// </summary>
        private void NeedlesInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "NeedleExists":
                    this.InitializeNeedleControls();
                    break;
            }
        }

        /// <summary>
        /// Sets up the two needle panels from the needle presence reported by the device and then
        /// rebuilds the step list. Handlers are always removed first so that repeated calls never
        /// subscribe the same panel twice.
        /// </summary>
        private void InitializeNeedleControls()
        {
            this.needlePreparationLeft.PropertyChanged -= this.needlePreparation_PropertyChanged;
            this.needlePreparationRight.PropertyChanged -= this.needlePreparation_PropertyChanged;

            if (this.houdiniDevice == null)
            {
                return;
            }

            // Panel visibility is the single source of needle presence for the rest of the screen:
            // isSingleNeedle and InitializeProcedureSteps both read Visible, not the device.
            this.needlePreparationLeft.Visible = this.houdiniDevice.NeedlesInformation.Needle1Exists;
            this.needlePreparationRight.Visible = this.houdiniDevice.NeedlesInformation.Needle2Exists;
            // Both panels get the same fixed height and the same combo positions as the top
            // panel's rotor seal and loop rows, so their check boxes line up in one column with
            // the combo boxes above.
            this.needlePreparationLeft.Height = 109;
            this.needlePreparationLeft.SeatComboBoxLocation = this.rotorSealComboBox.Location;
            this.needlePreparationLeft.NeedleComboBoxLocation = this.changeLoopComboBox.Location;
            this.needlePreparationLeft.ComboBoxSize = this.rotorSealComboBox.Size;
            this.needlePreparationLeft.LabelLeft = this.label9.Left;

            this.needlePreparationRight.Height = 109;
            this.needlePreparationRight.SeatComboBoxLocation = this.rotorSealComboBox.Location;
            this.needlePreparationRight.NeedleComboBoxLocation = this.changeLoopComboBox.Location;
            this.needlePreparationRight.LabelLeft = this.label9.Left;

            // Only the right needle fitted: its panel is shown without a title, and only the right
            // panel raises selection changes.
            if (this.needlePreparationLeft.Visible)
            {
                this.needlePreparationLeft.Title = Strings.HoudiniNeedle1Left;
                this.needlePreparationRight.Title = Strings.HoudiniNeedle2Right;
                this.needlePreparationLeft.PropertyChanged += this.needlePreparation_PropertyChanged;
                this.needlePreparationRight.PropertyChanged += this.needlePreparation_PropertyChanged;
            }
            else
            {
                this.needlePreparationRight.Title = string.Empty;
                this.needlePreparationRight.PropertyChanged += this.needlePreparation_PropertyChanged;
            }

            // True when exactly one needle panel is visible (an exclusive or); with both or
            // neither visible it is false. It selects the neutral step texts and hints and decides
            // whether a loop change adds 32 or 36.
            this.isSingleNeedle = (this.needlePreparationLeft.Visible && !this.needlePreparationRight.Visible)
                || (!this.needlePreparationLeft.Visible && this.needlePreparationRight.Visible);

            this.InitializeProcedureSteps();
        }

        /// <summary>
        /// Visibility changes are marshalled to the UI thread. Afterwards the child order of the
        /// right-side panel is reset to a fixed sequence, since WinForms uses the child order to
        /// lay out docked controls.
        /// </summary>
        private void SetNeedleSaftyWarningVisible(bool visible)
        {
            this.DoInvokeMethod(delegate ()
            {
                this.needleSafetyWarningBox.Visible = visible;
                this.rightSidePanel.Controls.SetChildIndex(this.procedureGroupBox, 0);
                this.rightSidePanel.Controls.SetChildIndex(this.panel2, 1);
                this.rightSidePanel.Controls.SetChildIndex(this.hintBox, 2);
                this.rightSidePanel.Controls.SetChildIndex(this.needleSafetyWarningBox, 3);
                this.rightSidePanel.Controls.SetChildIndex(this.groupBox3, 4);
            });
        }

        /// <summary>
        /// Brings the device into service mode for a needle, then runs onFinishCommand on the UI
        /// thread. It returns true when the device is in service mode for that needle, and false
        /// after marking the step Error or when the screen is disposing. A needle of -1 means any
        /// needle; if service mode is off it is treated as needle 2.
        /// </summary>
        private bool DoStartServiceMode(object sender, TaskListProcedureStepData.ProcedureEventArgs e, int needle, string hintText, MethodInvoker onFinishCommand)
        {
            if (this.Disposing)
            {
                return false;
            }

            // set procedure to busy
            try
            {
                // The step is switched to Processing on the UI thread before the blocking device
                // command, so the user sees progress while this thread waits up to 150 s.
                this.DoInvokeMethod(delegate ()
                {
                    e.StepData.State = ProcedureView.ViewState.Processing;
                    this.SetHintBoxProperties(hintText, MessageBoxIcon.Information);
                });
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }

            // Already in service mode: if no specific needle is needed or it is the same needle,
            // the change position is assumed reached and the finish action runs at once without
            // sending a command.
            if (this.houdiniDevice.IsInServiceMode)
            {
                // check if leaving service is required
                if (needle == -1 || needle == this.currentNeedle)
                {
                    // perform behavior when finish
                    if (!this.Disposing && onFinishCommand != null)
                    {
                        this.DoInvokeMethod(onFinishCommand);
                    }

                    return true;
                }
                else
                {
                    // Another needle is needed, so service mode is left first; if the device still
                    // reports service mode afterwards the step fails and the screen may be closed
                    // again.
                    this.houdiniDevice.DoServiceModeOff(false);
                    if (this.houdiniDevice.IsInServiceMode)
                    {
                        this.canClose = true;
                        this.SetHintBoxProperties(Strings.StatusFailedLeavingServiceMode, MessageBoxIcon.Error);
                        e.StepData.State = ProcedureView.ViewState.Error;
                        return false;
                    }
                }
            }

            if (needle == -1)
            {
                needle = 2;
            }

            // Example: needle 1 sends "SAMPLER:SERVICE:ON 1". SendCommand then waits up to 150000
            // ms for event 25479, 25480 or 25481 and attaches the one that arrives to the reply.
            string command = string.Format("SAMPLER:SERVICE:ON {0}", needle);
            LCReplyData replyData = this.SendCommand(command, 150000, "25479", "25480", "25481");

            if (replyData != null && replyData.IsAcceptedCommand)
            {
                // A null event here means none of the expected events arrived in time; it falls
                // into the timeout branch below.
                LCEventData eventData = replyData.AdditionalLabDeviceData == null ? null : replyData.AdditionalLabDeviceData as LCEventData;
                // Any expected event that is not of type "EE" counts as success: the needle is
                // recorded and closing is blocked until service mode is left.
                if (eventData != null && eventData.EventType != "EE")
                {
                    // the state maschine change needle is running
                    this.canClose = false;
                    this.currentNeedle = needle;
                }
                else
                {
                    // occurred an eventErr or timeout
                    this.currentNeedle = -1;
                    if (eventData != null)
                    {
                        this.SetHintBoxProperties(string.Format(Strings.StatusErrorWithMessage, eventData.CodeDescriptionLocalized), MessageBoxIcon.Error);
                    }
                    else
                    {
                        this.SetHintBoxProperties(Strings.StatusTimeoutMaintenance, MessageBoxIcon.Error);
                    }

                    e.StepData.State = ProcedureView.ViewState.Error;
                    return false;
                }

                // perform behavior when finish
                if (!this.Disposing && onFinishCommand != null)
                {
                    this.DoInvokeMethod(onFinishCommand);
                }

                return true;
            }
            else
            {
                // command is not accepted
                this.currentNeedle = -1;
                // A null reply is reported with a generic reply error text; a rejected reply shows
                // the device's own localized description.
                if (replyData != null)
                {
                    this.SetHintBoxProperties(string.Format(Strings.StatusErrorWithMessage, replyData.CodeDescriptionLocalized), MessageBoxIcon.Error);
                }
                else
                {
                    this.SetHintBoxProperties(string.Format(Strings.StatusErrorWithMessage, Strings.ErrorReply), MessageBoxIcon.Error);
                }

                e.StepData.State = ProcedureView.ViewState.Error;
                return false;
            }
        }

        /// <summary>
        /// Resets the selected maintenance counters on the device and records their previous values
        /// in resultValues. It returns OK, Error if any reset command was rejected, or Skipped if
        /// the user cancelled the dialog. The collected counter list is always cleared.
        /// </summary>
        private ProcedureView.ViewState DoResetEMFCounters()
        {
            // get all emf counter in module
            Dictionary<string, LC1100Counter> allEmfCounters = new Dictionary<string, LC1100Counter>();
            // Counter definitions keyed by ID supply the scaling factors and units used to format
            // the raw values read below.
            foreach (LC1100Counter counter in this.Instrument.DeviceDriver.GetModuleCounters(this.houdiniDevice.Module))
            {
                allEmfCounters.Add(counter.ID, counter);
            }

            // get current emf counter values
            Dictionary<string, string> emfCounterCurrentValues = new Dictionary<string, string>();
            // The "CNT" diagnostic list returns one comma-separated row per counter: the counter
            // ID is taken from the first field and its raw value from the third.
            string command = "DIAG:LIST \"CNT\"";
            LCReplyData replyData = this.houdiniDevice.SendCommandSynchronously(command);
            if (replyData != null && replyData.IsAcceptedCommand && replyData.AdditionalLabDeviceData != null)
            {
                LCDiagData diagData = replyData.AdditionalLabDeviceData as LCDiagData;
                if (diagData != null)
                {
                    foreach (string row in diagData.Data[0].Values)
                    {
                        string[] splittedRow = row.Split(',');
                        string currentCountValue = splittedRow[0].Trim();
                        string currentCountValueFormatted;
                        if (allEmfCounters.ContainsKey(currentCountValue))
                        {
                            LC1100Counter currentCounter = allEmfCounters[currentCountValue];
                            // Example: a raw value of 2500 with ScalingNumerator 1 and
                            // ScalingDenominator 1000 gives "2.5" followed by the counter's
                            // localized unit. Counters without a definition keep the raw text
                            // unscaled.
                            currentCountValueFormatted = string.Format("{0} {1}", Convert.ToDouble(splittedRow[2]) * currentCounter.ScalingNumerator / currentCounter.ScalingDenominator, currentCounter.ScaledUnitLocalized);
                        }
                        else
                        {
                            currentCountValueFormatted = splittedRow[2].Trim();
                        }

                        // A counter listed twice keeps the value of its last row instead of
                        // throwing on a duplicate key.
                        if (emfCounterCurrentValues.ContainsKey(currentCountValue))
                        {
                            emfCounterCurrentValues[currentCountValue] = currentCountValueFormatted;
                        }
                        else
                        {
                            emfCounterCurrentValues.Add(currentCountValue, currentCountValueFormatted);
                        }
                    }
                }
            }

            // The dialog receives the counters collected by the change steps just performed; the
            // commands below reset only the counters the user confirms in it.
            EMFCounterDialog dlg = new EMFCounterDialog(this.houdiniDevice.DeviceDriver, this.houdiniDevice.Module, this.emfCountersForReset);
            dlg.Text = Strings.HoudiniMaintenanceResetEMFCounters;
            ProcedureView.ViewState currenState = ProcedureView.ViewState.OK;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                foreach (EMFCounterDialog.SelectedEmfCounterItem selectedCounter in dlg.SelectedEmfCounters)
                {
                    // Each confirmed counter is set to 0 with its own command; one rejected reply
                    // marks the whole step Error, but the remaining counters are still reset.
                    command = string.Format("DIAG:CRST \"{0}\", 0", selectedCounter.Name);
                    replyData = this.houdiniDevice.SendCommandSynchronously(command);
                    if (replyData == null || !replyData.IsAcceptedCommand)
                    {
                        // do not update test result
                        currenState = ProcedureView.ViewState.Error;
                    }
                    else
                    {
                        // reply accepted
                        string resultEntry = string.Format(Strings.HoudiniMaintenanceEmfValueResetTitle, selectedCounter.Title);
                        // Only the first reset of a counter title is recorded. For a known counter
                        // the stored old value already carries its unit, and the format string is
                        // given the unit again as a separate argument.
                        if (!this.resultValues.ContainsKey(resultEntry))
                        {
                            if (emfCounterCurrentValues.ContainsKey(selectedCounter.Name))
                            {
                                if (allEmfCounters.ContainsKey(selectedCounter.Name))
                                {
                                    this.resultValues.Add(resultEntry, string.Format(Strings.HoudiniMaintenanceEmfValueResetOldValueWithUnit, emfCounterCurrentValues[selectedCounter.Name], allEmfCounters[selectedCounter.Name].ScaledUnitLocalized));
                                }
                                else
                                {
                                    this.resultValues.Add(resultEntry, string.Format(Strings.HoudiniMaintenanceEmfValueResetOldValue, emfCounterCurrentValues[selectedCounter.Name]));
                                }
                            }
                            else
                            {
                                // store new value in test results
                                this.resultValues.Add(resultEntry, Strings.HoudiniMaintenanceEmfValueReset);
                            }
                        }
                    }
                }
            }
            else
            {
                currenState = ProcedureView.ViewState.Skipped;
            }

            // Cleared on every outcome, including cancel, so a later run does not offer counters
            // from this pass again.
            this.emfCountersForReset.Clear();
            return currenState;
        }

        /// <summary>
        /// Step handler for the counter reset. With nothing collected it marks itself Skipped and
        /// moves straight on. Otherwise it runs the counter dialog and maps its result to OK,
        /// Skipped or Error, then advances.
        /// </summary>
        private void PerformResetEMFCounters(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            if (this.Disposing)
            {
                return;
            }

            this.DoInvokeMethod(delegate ()
            {
                e.StepData.State = ProcedureView.ViewState.Processing;
                this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
            });

            this.SetNeedleSaftyWarningVisible(false);

            // No change step reached its change position (none added a counter name), so there is
            // nothing to reset.
            if (this.emfCountersForReset.Count == 0)
            {
                e.StepData.State = ProcedureView.ViewState.Skipped;
                // PerformClick advances only if Start is enabled, so the procedure moves on
                // automatically just while skippable steps remain.
                this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
                this.startButton.PerformClick();
            }
            else
            {
                // The count is known to be non-zero in this branch, so the dialog always runs
                // here.
                ProcedureView.ViewState resetCountersState = this.emfCountersForReset.Count == 0 ? ProcedureView.ViewState.Skipped : this.DoResetEMFCounters();

                this.DoInvokeMethod(delegate ()
                {
                    switch (resetCountersState)
                    {
                        case ProcedureView.ViewState.OK:
                            e.StepData.State = ProcedureView.ViewState.OK;
                            break;

                        case ProcedureView.ViewState.Skipped:
                            e.StepData.State = ProcedureView.ViewState.Skipped;
                            break;

                        default:
                            e.StepData.State = ProcedureView.ViewState.Error;
                            break;
                    }

                    this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                    this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
                    this.startButton.PerformClick();
                });
            }
        }

        /// <summary>
        /// Leaves service mode, asking for automatic referencing only when referencing is required
        /// and a step labelled "IsCausingAutoreferencing" was performed. The step is OK if the
        /// device then reports service mode off and Error otherwise, and in both cases the
        /// procedure advances.
        /// </summary>
        private void PerformLeaveServiceMode(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            if (this.Disposing)
            {
                return;
            }

            this.DoInvokeMethod(delegate ()
            {
                e.StepData.State = ProcedureView.ViewState.Processing;
                this.SetHintBoxProperties(Strings.HoudiniMaintenancePleaseWaitServiceModeOff, MessageBoxIcon.Information);
            });

            this.SetNeedleSaftyWarningVisible(false);

            if (this.houdiniDevice.IsInServiceMode)
            {
                this.houdiniDevice.DoServiceModeOff(this.isAutoReferencingRequired && this.procedureSteps.HasAnyStepWithLabelBeenPerformed("IsCausingAutoreferencing"));
            }

            this.DoInvokeMethod(delegate ()
            {
                // can  close screen
                this.canClose = true;

                if (this.houdiniDevice.IsInServiceMode)
                {
                    e.StepData.State = ProcedureView.ViewState.Error;
                }
                else
                {
                    e.StepData.State = ProcedureView.ViewState.OK;
                }

                this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
                this.startButton.PerformClick();
            });
        }

        /// <summary>
        /// Left needle maps to device needle 1; the right one maps to needle 2.
        /// </summary>
        private void PerformChangeLeftNeedle(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // change left needle is needle 1
            this.PerformChangeNeedle(sender, e, 1);
        }

        private void PerformChangeRightNeedle(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // change right needle is needle 2
            this.PerformChangeNeedle(sender, e, 2);
        }

        /// <summary>
        /// Disables Start and shows the "moving to change position" hint before the blocking
        /// service-mode command. On success FinishChangeNeedle asks the user to swap the needle.
        /// </summary>
        private void PerformChangeNeedle(object sender, TaskListProcedureStepData.ProcedureEventArgs e, int needle)
        {
            this.DoInvokeMethod(delegate ()
            {
                this.startButton.Enabled = false;
                e.StepData.State = ProcedureView.ViewState.Processing;
                this.SetHintBoxProperties(Strings.HoudiniMaintenancePleaseWaitMoveToNeedleChangeChangePos, MessageBoxIcon.Information);
            });

            if (this.DoStartServiceMode(sender, e, needle, Strings.HoudiniMaintenancePleaseWaitMoveToNeedleChangeChangePos,
                delegate ()
                {
                    this.FinishChangeNeedle(e, needle);
                }))
            {
                // no Event to wait for
            }
        }

        /// <summary>
        /// Puts the step into UserInteraction, shows the needle safety warning and the hint
        /// matching the needle, and records that needle's counter NCNT1 or NCNT2 for the later
        /// reset step. Start is enabled so the user confirms with Next once the part is replaced.
        /// </summary>
        private void FinishChangeNeedle(TaskListProcedureStepData.ProcedureEventArgs e, int needle)
        {
            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            this.SetNeedleSaftyWarningVisible(true);
            if (this.isSingleNeedle)
            {
                this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeNeedleAfterwardsPressNext, MessageBoxIcon.Question);
            }
            else
            {
                if (needle == 1)
                {
                    this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeLeftNeedleAfterwardsPressNext, MessageBoxIcon.Question);
                }
                else
                {
                    this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeRightNeedleAfterwardsPressNext, MessageBoxIcon.Question);
                }
            }

            this.emfCountersForReset.Add(string.Format("NCNT{0}", needle));

            this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
        }

        /// <summary>
        /// Variant that judges a delivered event: an "EE" event fails the step unless it has code
        /// 95 with parameter 42, which is handled like a normal arrival at the change position; a
        /// null event is treated as a reply timeout.
        /// </summary>
        private void FinishChangeNeedle(LCEventData eventData, TaskListProcedureStepData.ProcedureEventArgs e, int needle)
        {
            if (eventData != null)
            {
                if (eventData.EventType == "EE" && (eventData.CodeNumber != 95 || eventData.ParamNumber != 42))
                {
                    this.SetHintBoxProperties(string.Format(Strings.StatusErrorWithMessage, eventData.CodeDescriptionLocalized), MessageBoxIcon.Error);
                    e.StepData.State = ProcedureView.ViewState.Error;
                }
                else
                {
                    // state machine feedback or timeout after change needle position runout
                    e.StepData.State = ProcedureView.ViewState.UserInteraction;
                    this.SetNeedleSaftyWarningVisible(true);
                    if (this.isSingleNeedle)
                    {
                        this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeNeedleAfterwardsPressNext, MessageBoxIcon.Question);
                    }
                    else
                    {
                        if (needle == 1)
                        {
                            this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeLeftNeedleAfterwardsPressNext, MessageBoxIcon.Question);
                        }
                        else
                        {
                            this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeRightNeedleAfterwardsPressNext, MessageBoxIcon.Question);
                        }
                    }

                    this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
                }
            }
            else
            {
                // timeout
                this.SetHintBoxProperties(Strings.LogEntryDeviceReplyTimeout, MessageBoxIcon.Error);
                e.StepData.State = ProcedureView.ViewState.Error;
            }
        }

        private void PerformChangeLeftSeat(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // change left seat is seat 1
            this.PerformChangeSeat(sender, e, 1);
        }

        private void PerformChangeRightSeat(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // change right seat is seat 2
            this.PerformChangeSeat(sender, e, 2);
        }

        /// <summary>
        /// Seat numbers follow the needle numbers. The seat counter SCNT1 or SCNT2 is collected
        /// only when service mode was reached, so a failed move leaves nothing to reset.
        /// </summary>
        private void PerformChangeSeat(object sender, TaskListProcedureStepData.ProcedureEventArgs e, int needle)
        {
            this.SetNeedleSaftyWarningVisible(false);
            if (this.DoStartServiceMode(sender, e, needle, Strings.HoudiniMaintenancePleaseWaitMoveToSeatChangePos,
                delegate ()
                {
                    this.FinishPerformChangeSeat(e, needle);
                }))
            {
                this.emfCountersForReset.Add(string.Format("SCNT{0}", needle));
            }
        }

        /// <summary>
        /// Prompts the user to replace the seat and waits; the step becomes OK when Next is pressed
        /// in startButton_Click.
        /// </summary>
        private void FinishPerformChangeSeat(TaskListProcedureStepData.ProcedureEventArgs e, int needle)
        {
            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            if (this.isSingleNeedle)
            {
                this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeSeatAfterwardsPressNext, MessageBoxIcon.Question);
            }
            else
            {
                if (needle == 1)
                {
                    this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeLeftSeatAfterwardsPressNext, MessageBoxIcon.Question);
                }
                else
                {
                    this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeRightSeatAfterwardsPressNext, MessageBoxIcon.Question);
                }
            }

            this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
        }

        /// <summary>
        /// The rotor seal is reached through the needle 2 service position; its counter VLVS is
        /// collected only when that position was reached.
        /// </summary>
        private void PerformChangeRotorSeal(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.SetNeedleSaftyWarningVisible(false);
            int needle = 2;

            // change rotor seal is seat 2
            if (this.DoStartServiceMode(sender, e, needle, Strings.HoudiniMaintenancePleaseWaitMoveToRotorSealChangePos,
                delegate ()
                {
                    this.FinishPerformChangeRotorSeal(e);
                }))
            {
                this.emfCountersForReset.Add("VLVS");
            }
        }

        /// <summary>
        /// Moves the metering device through its own service sequence before entering service mode.
        /// Each command is followed by a wait of up to 120 s for event 25029, with a half-second
        /// pause between them. No counter is collected for this step.
        /// </summary>
        private void PerformChangeMeteringDevice(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.SetNeedleSaftyWarningVisible(false);

            // pos syringe

            LCReplyData replyData = this.houdiniDevice.SendCommandSynchronously("SERVICE:METER:INIT");
            // A rejected command skips only its wait; the sequence continues with the next command
            // either way.
            if (replyData != null && replyData.IsAcceptedCommand)
            {
                this.houdiniDevice.DeviceDriver.WaitForEvent(this.houdiniDevice.Module, 120000, false, "25029");
            }

            System.Threading.Thread.Sleep(500);

            // change syringe
            replyData = this.houdiniDevice.SendCommandSynchronously("SERVICE:METER:CHANGEPOS");
            if (replyData != null && replyData.IsAcceptedCommand)
            {
                this.houdiniDevice.DeviceDriver.WaitForEvent(this.houdiniDevice.Module, 120000, false, "25029");
            }

            int needle = 2;

            if (this.DoStartServiceMode(sender, e, needle, Strings.HoudiniMaintenancePleaseWaitMoveToMeteringDeviceChangePos, delegate ()
                {
                    // only for multiwash flush pump must move to change position too
                    if (this.houdiniDevice.IsMultiWash)
                    {
                        replyData = this.houdiniDevice.SendCommandSynchronously("SERVICE:FLUSHPUMP:CHANGEPOS");
                        if (replyData != null && replyData.IsAcceptedCommand)
                        {
                            this.houdiniDevice.DeviceDriver.WaitForEvent(this.houdiniDevice.Module, 120000, false, "25449");
                        }
                    }

                    this.FinishPerformChangeMeteringDevice(e);
                }))
            {
                // no Event to wait for
            }
        }

        /// <summary>
        /// Uses the needle 2 service position and collects counter PVLVS on success.
        /// </summary>
        private void PerformChangePeripheralValveHaed(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.SetNeedleSaftyWarningVisible(false);
            int needle = 2;  // change peripheral valve haed is needle 2

            if (this.DoStartServiceMode(sender, e, needle, Strings.HoudiniMaintenancePleaseWaitMoveToPeripheralValveHeadChangePos,
                delegate ()
                {
                    this.FinishPerformChangePeripheralValveHead(e);
                }))
            {
                this.emfCountersForReset.Add(string.Format("PVLVS"));
            }
        }

        /// <summary>
        /// The Finish* prompts share one pattern: the step waits for the user, a part-specific hint
        /// is shown, and Start becomes Next while skippable steps remain.
        /// </summary>
        private void FinishPerformChangeRotorSeal(TaskListProcedureStepData.ProcedureEventArgs e)
        {
            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeRotorSealAfterwardsPressNext, MessageBoxIcon.Question);
            this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
        }

        private void FinishPerformChangeMeteringDevice(TaskListProcedureStepData.ProcedureEventArgs e)
        {
            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeMeteringDeviceAfterwardsPressNext, MessageBoxIcon.Question);
            this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
        }

        private void FinishPerformChangePeripheralValveHead(TaskListProcedureStepData.ProcedureEventArgs e)
        {
            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangePeripheralValveHeadAfterwardsPressNext, MessageBoxIcon.Question);
            this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
        }

        private void PerformChangeLeftLoop(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // change left loop is needle 1
            this.PerformChangeLoop(sender, e, 1);
        }

        private void PerformChangeRightLoop(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // change right loop is needle 2
            this.PerformChangeLoop(sender, e, 2);
        }

        /// <summary>
        /// Loop changes use the service position of the matching needle; the reset step offers no
        /// counter for them.
        /// </summary>
        private void PerformChangeLoop(object sender, TaskListProcedureStepData.ProcedureEventArgs e, int needle)
        {
            this.SetNeedleSaftyWarningVisible(false);
            if (this.DoStartServiceMode(sender, e, needle, Strings.HoudiniMaintenancePleaseWaitMoveToLoopChangePos,
                delegate ()
                {
                    this.FinishPerformChangeCapillaries(e, needle);
                }))
            {
                // no Event to wait for
            }
        }

        private void FinishPerformChangeCapillaries(TaskListProcedureStepData.ProcedureEventArgs e, int needle)
        {
            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            this.SetHintBoxProperties(Strings.HoudiniMaintenanceChangeLoopAfterwardsPressNext, MessageBoxIcon.Question);
            this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
        }

        /// <summary>
        /// Four entry points choose whether the referencing dialog offers Cancel and which message
        /// it shows, then delegate to the common overload.
        /// </summary>
        private void PerformAutoReferencingLongMessage(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.PerformAutoReferencing(sender, e, false, Strings.HoudiniAutoReferencingSimpleMessagePlatesEmpty);
        }

        private void PerformAutoReferencingAllowCancelLongMessage(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.PerformAutoReferencing(sender, e, true, Strings.HoudiniAutoReferencingSimpleMessagePlatesEmpty);
        }

        private void PerformAutoReferencing(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.PerformAutoReferencing(sender, e, false, Strings.HoudiniAutoReferencingSimpleMessageIgnorePlatesAndLobby);
        }

        private void PerformAutoReferencingAllowCancel(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.PerformAutoReferencing(sender, e, true, Strings.HoudiniAutoReferencingSimpleMessageIgnorePlatesAndLobby);
        }

        /// <summary>
        /// Runs automatic referencing only if a step labelled "IsCausingAutoreferencing" has
        /// already been performed; otherwise the step is Skipped and the procedure advances. All
        /// dialog work happens on the UI thread through DoInvokeMethod.
        /// </summary>
        private void PerformAutoReferencing(object sender, TaskListProcedureStepData.ProcedureEventArgs e, bool allowCancel, string messageText)
        {
            if (this.Disposing)
            {
                return;
            }

            this.SetNeedleSaftyWarningVisible(false);

            this.DoInvokeMethod(delegate ()
            {
                if (!this.procedureSteps.HasAnyStepWithLabelBeenPerformed("IsCausingAutoreferencing"))
                {
                    e.StepData.State = ProcedureView.ViewState.Skipped;
                    this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
                    this.startButton.PerformClick();
                }
                else
                {
                    e.StepData.State = ProcedureView.ViewState.UserInteraction;
                    ControlScreenHoudiniAutoReferencingDialog dialog = new ControlScreenHoudiniAutoReferencingDialog();
                    dialog.ShowCancel = allowCancel;
                    dialog.SimpleUserInterface = true;
                    if (!string.IsNullOrEmpty(messageText))
                    {
                        dialog.SimpleUserInterfaceText = messageText;
                    }

                    dialog.HoudiniDevice = this.houdiniDevice;
                    // The dialog's execution state is mirrored live into the step so the procedure
                    // view shows progress while the modal dialog is open.
                    dialog.PropertyChanged += delegate (object dummy, PropertyChangedEventArgs eventArgs)
                    {
                        switch (eventArgs.PropertyName)
                        {
                            case "State":
                                if (e.StepData != null)
                                {
                                    switch (dialog.State)
                                    {
                                        case AutoReferencingExecutionState.NotStarted:
                                            e.StepData.State = ProcedureView.ViewState.None;
                                            break;

                                        case AutoReferencingExecutionState.Aborted:
                                        case AutoReferencingExecutionState.Error:
                                            e.StepData.State = ProcedureView.ViewState.Error;
                                            break;

                                        case AutoReferencingExecutionState.Executing:
                                            e.StepData.State = ProcedureView.ViewState.Processing;
                                            break;

                                        case AutoReferencingExecutionState.Done:
                                            e.StepData.State = ProcedureView.ViewState.OK;
                                            break;
                                    }
                                }

                                break;
                        }
                    };
                    DialogResult result = dialog.ShowDialog(this);
                    if (e.StepData != null)
                    {
                        switch (result)
                        {
                            case DialogResult.OK:
                                // OK alone is not success: if the device still reports that
                                // referencing is required, the step is marked Error.
                                if (this.houdiniDevice.IsAutoReferencingRequired)
                                {
                                    e.StepData.State = ProcedureView.ViewState.Error;
                                }
                                else
                                {
                                    e.StepData.State = ProcedureView.ViewState.OK;
                                    this.isAutoReferencingRequired = false;
                                }

                                break;

                            case DialogResult.Cancel:
                                e.StepData.State = ProcedureView.ViewState.Error;
                                break;

                            case DialogResult.Abort:
                                e.StepData.State = ProcedureView.ViewState.Error;
                                break;

                            // DialogResult.None is the only result that marks the step
                            // AbortedByUser; every other result except OK becomes Error.
                            case DialogResult.None:
                                e.StepData.State = ProcedureView.ViewState.AbortedByUser;
                                break;

                            case DialogResult.No:
                                e.StepData.State = ProcedureView.ViewState.Error;
                                break;
                        }
                    }

                    // Only a successful referencing advances automatically; after Error or abort
                    // the procedure stays on this step.
                    if (e.StepData.State == ProcedureView.ViewState.OK)
                    {
                        this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
                        this.startButton.PerformClick();
                    }
                }
            });
        }

        /// <summary>
        /// Runs the loop configuration check only after a step labelled "IsCheckLoopRequired" (a
        /// loop change) was performed; otherwise the step is Skipped and the procedure advances.
        /// The dialog's error flag decides between Error and OK.
        /// </summary>
        private void PerformCheckLoopConfiguration(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            if (this.Disposing)
            {
                return;
            }

            this.SetNeedleSaftyWarningVisible(false);

            this.DoInvokeMethod(delegate ()
            {
                if (!this.procedureSteps.HasAnyStepWithLabelBeenPerformed("IsCheckLoopRequired"))
                {
                    e.StepData.State = ProcedureView.ViewState.Skipped;
                    this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
                    this.startButton.PerformClick();
                }
                else
                {
                    e.StepData.State = ProcedureView.ViewState.UserInteraction;

                    HoudiniCheckLoopConfigDialog dlg = new HoudiniCheckLoopConfigDialog(this.houdiniDevice.DeviceDriver, this.ModuleUnderTest);
                    dlg.ShowDialog(this);
                    if (dlg.IsErrorOccured)
                    {
                        e.StepData.State = ProcedureView.ViewState.Error;
                    }
                    else
                    {
                        e.StepData.State = ProcedureView.ViewState.OK;
                    }

                    if (e.StepData.State == ProcedureView.ViewState.OK)
                    {
                        this.startButton.Enabled = this.procedureSteps.IsAnyStepPending("CanBeSkipped");
                        this.startButton.PerformClick();
                    }
                }
            });
        }

        /// <summary>
        /// Shows a hint with an icon-specific picture and colours, or hides the box when the text
        /// is null or empty. Calls from other threads are marshalled to the UI thread and re-enter
        /// this method there.
        /// </summary>
        private void SetHintBoxProperties(string hintText, MessageBoxIcon icon)
        {
            if (this.InvokeRequired)
            {
                this.DoInvokeMethod(delegate ()
                {
                    this.SetHintBoxProperties(hintText, icon);
                });
                return;
            }

            if (string.IsNullOrEmpty(hintText))
            {
                this.hintBox.Visible = false;
                this.Refresh();
                return;
            }

            // The icon is stored only for non-empty hints, so after hiding, ApplyVisualStyle
            // redraws the last icon style with an empty text and therefore hides again.
            this.hintBoxIcon = icon;
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    this.hintPictureBox.Image = Images.error_32x32;
                    // Errors use a red-orange background with white text; every other icon uses
                    // the system info colours.
                    this.hintBackgroundPanel.BackColor = Color.OrangeRed;
                    this.hintLabel.ForeColor = Color.White;
                    break;

                case MessageBoxIcon.Exclamation:
                    this.hintPictureBox.Image = Images.warning32;
                    this.hintBackgroundPanel.BackColor = Color.FromKnownColor(KnownColor.Info);
                    this.hintLabel.ForeColor = Color.FromKnownColor(KnownColor.InfoText);
                    break;

                case MessageBoxIcon.Information:
                    this.hintPictureBox.Image = Images.infoBubble32x32;
                    this.hintBackgroundPanel.BackColor = Color.FromKnownColor(KnownColor.Info);
                    this.hintLabel.ForeColor = Color.FromKnownColor(KnownColor.InfoText);
                    break;

                case MessageBoxIcon.Question:
                    this.hintPictureBox.Image = Images.ServiceAndDiagnostics_32;
                    this.hintBackgroundPanel.BackColor = Color.FromKnownColor(KnownColor.Info);
                    this.hintLabel.ForeColor = Color.FromKnownColor(KnownColor.InfoText);
                    break;

                case MessageBoxIcon.None:
                    this.hintPictureBox.Image = null;
                    this.hintBackgroundPanel.BackColor = Color.FromKnownColor(KnownColor.Info);
                    this.hintLabel.ForeColor = Color.FromKnownColor(KnownColor.InfoText);
                    break;

                default:
                    this.hintPictureBox.Image = Images.infoBubble32x32;
                    this.hintBackgroundPanel.BackColor = Color.FromKnownColor(KnownColor.Info);
                    this.hintLabel.ForeColor = Color.FromKnownColor(KnownColor.InfoText);
                    break;
            }

            this.hintLabel.BackColor = Color.Transparent;

            this.hintLabel.Text = hintText;
            this.hintBox.Visible = true;
            this.Refresh();
        }

        /// <summary>
        /// Any tick change in a needle panel rebuilds the whole step list, which also clears
        /// progress and collected result values.
        /// </summary>
        private void needlePreparation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ChangeNeedleChecked":
                case "ChangeSeatChecked":
                case "ChangeCapillariesChecked":
                    this.InitializeProcedureSteps();
                    break;
            }
        }

        /// <summary>
        /// Registers a handle to be set when a device event with this code arrives; several handles
        /// can wait on the same code.
        /// </summary>
        private void AddEventToWaitFor(int eventId, AutoResetEvent autoResetEvent)
        {
            if (!this.eventsToWaitFor.ContainsKey(eventId))
            {
                this.eventsToWaitFor.Add(eventId, new List<AutoResetEvent>());
            }

            this.eventsToWaitFor[eventId].Add(autoResetEvent);
        }

        /// <summary>
        /// The four combo handlers all rebuild the step list, so any selection change restarts the
        /// procedure plan.
        /// </summary>
        private void rotorSealComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.InitializeProcedureSteps();
        }

        private void changeLoopComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.InitializeProcedureSteps();
        }

        private void meteringDeviceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.InitializeProcedureSteps();
        }

        private void peripheralValveHeadeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.InitializeProcedureSteps();
        }

        /// <summary>
        /// Rebuilds the step plan from the selection as a bitmask: 1 left needle, 2 left seat, 4
        /// left loop, 8 right needle, 16 right seat, 32 right loop, 64 rotor seal, 128 metering
        /// device, 256 peripheral valve head. Steps are added in a fixed order regardless of bit
        /// value, followed by service-mode exit, referencing, loop check and counter reset.
        /// </summary>
        private void InitializeProcedureSteps()
        {
            this.startButton.Enabled = false;
            this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
            this.procedureSteps.Clear();
            this.resultValues.Clear();

            int tasks = 0;
            tasks += this.rotorSealComboBox.SelectedIndex == 0 ? 0 : 64;
            // A loop change on a two-needle system sets both loop bits (36 = 32 + 4); with one
            // needle only the 32 step is added, titled with the neutral loop text.
            tasks += this.changeLoopComboBox.SelectedIndex == 0 ? 0 : (this.isSingleNeedle ? 32 : 36);
            tasks += this.meteringDeviceComboBox.SelectedIndex == 0 ? 0 : 128;
            tasks += this.peripheralValveHeadComboBox.SelectedIndex == 0 ? 0 : 256;

            if (this.needlePreparationLeft.Visible)
            {
                tasks += this.needlePreparationLeft.ChangeNeedleChecked ? 1 : 0;
                tasks += this.needlePreparationLeft.ChangeSeatChecked ? 2 : 0;
            }

            if (this.needlePreparationRight.Visible)
            {
                tasks += this.needlePreparationRight.ChangeNeedleChecked ? 8 : 0;
                tasks += this.needlePreparationRight.ChangeSeatChecked ? 16 : 0;
            }

            // When the device already requires referencing before any work, a cancellable
            // referencing step is placed first.
            if (tasks > 0 && this.houdiniDevice.IsAutoReferencingRequired)
            {
                this.procedureSteps.AddStep(Strings.HoudiniPerformAutoReferencing, string.Empty, this.PerformAutoReferencingAllowCancel);
            }

            if ((tasks & 64) == 64)
            {
                this.procedureSteps.AddMaintenanceStep(Strings.HoudiniChangeRotorSeal, true, "CanBeSkipped", this.PerformChangeRotorSeal);
            }

            if ((tasks & 128) == 128)
            {
                this.procedureSteps.AddMaintenanceStep(Strings.HoudiniChangeMeteringDevice, true, "CanBeSkipped", this.PerformChangeMeteringDevice);
            }

            if ((tasks & 256) == 256)
            {
                this.procedureSteps.AddMaintenanceStep(Strings.HoudiniChangePeripheralValveHead, true, "CanBeSkipped", this.PerformChangePeripheralValveHaed);
            }

            if ((tasks & 2) == 2)
            {
                // Seat and needle steps carry the "IsCausingAutoreferencing" label; the
                // referencing steps check for that label before running.
                this.procedureSteps.AddMaintenanceStep(this.isSingleNeedle ? Strings.HoudiniChangeSeat : Strings.HoudiniChangeLeftSeat, true, "CanBeSkipped", this.PerformChangeLeftSeat).Labels.Add("IsCausingAutoreferencing");
            }

            if ((tasks & 1) == 1)
            {
                this.procedureSteps.AddMaintenanceStep(this.isSingleNeedle ? Strings.HoudiniChangeNeedle : Strings.HoudiniChangeNeedle1Left, true, "CanBeSkipped", this.PerformChangeLeftNeedle).Labels.Add("IsCausingAutoreferencing");
            }

            if ((tasks & 4) == 4)
            {
                this.procedureSteps.AddMaintenanceStep(Strings.HoudiniChangeLoopNeedle1Left, true, "CanBeSkipped", this.PerformChangeLeftLoop).Labels.Add("IsCheckLoopRequired");
            }

            if ((tasks & 16) == 16)
            {
                this.procedureSteps.AddMaintenanceStep(this.isSingleNeedle ? Strings.HoudiniChangeSeat : Strings.HoudiniChangeRightSeat, true, "CanBeSkipped", this.PerformChangeRightSeat).Labels.Add("IsCausingAutoreferencing");
            }

            if ((tasks & 8) == 8)
            {
                this.procedureSteps.AddMaintenanceStep(this.isSingleNeedle ? Strings.HoudiniChangeNeedle : Strings.HoudiniChangeNeedle2Right, true, "CanBeSkipped", this.PerformChangeRightNeedle).Labels.Add("IsCausingAutoreferencing");
            }

            if ((tasks & 32) == 32)
            {
                this.procedureSteps.AddMaintenanceStep(this.isSingleNeedle ? Strings.HoudiniChangeLoop : Strings.HoudiniChangeLoopNeedle2Right, true, "CanBeSkipped", this.PerformChangeRightLoop).Labels.Add("IsCheckLoopRequired");
            }

            // Example: rotor seal Yes, loop Yes on two needles and the left needle ticked gives
            // tasks = 64 + 36 + 1 = 101. The steps are rotor seal, left needle, left loop, right
            // loop, leave service mode, referencing (bit 1), check loop and counter reset.
            if (tasks > 0)
            {
                this.procedureSteps.AddStep(Strings.HoudiniLeaveServiceMode, string.Empty, true, string.Empty, this.PerformLeaveServiceMode);
            }

            // Referencing after leaving service mode is needed only for needle or seat changes
            // (bits 1, 2, 8 and 16).
            this.isAutoReferencingRequired = ((tasks & 1) == 1 || (tasks & 8) == 8 || (tasks & 16) == 16) || (tasks & 2) == 2;

            if (this.isAutoReferencingRequired)
            {
                this.procedureSteps.AddStep(Strings.HoudiniPerformAutoReferencing, string.Empty, this.PerformAutoReferencing);
            }

            // Follow-up steps and the Start button are enabled only when at least one skippable
            // maintenance step exists; with nothing selected the list stays empty and Start stays
            // disabled.
            if (this.procedureSteps.IsAnyStepPending("CanBeSkipped"))
            {
                if ((tasks & 4) == 4 || (tasks & 32) == 32)
                {
                    this.procedureSteps.AddStep(Strings.HoudiniMaintenanceCheckLoop, string.Empty, this.PerformCheckLoopConfiguration);
                }

                // The counter reset step is added for needle, seat, rotor seal and peripheral
                // valve head changes, but not for a metering device or loop change alone.
                if (((tasks & 1) == 1 || (tasks & 8) == 8 || (tasks & 16) == 16 || (tasks & 2) == 2 || (tasks & 64) == 64) || (tasks & 256) == 256)
                {
                    this.procedureSteps.AddStep(Strings.HoudiniMaintenanceResetEMFCounters, string.Empty, this.PerformResetEMFCounters);
                }

                this.startButton.Enabled = true;

                this.SetHintBoxProperties(Strings.HoudiniMaintenancePressStartinOrderToBegin, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Writes the step list into the test result as one multi-line text, optionally also as a
        /// table rebuilt from empty. It adds the extra result values and sets status and times. Any
        /// step in Error forces the status to Failed whatever was passed in.
        /// </summary>
        private void CreateTestResultValues(TESTSTATUS testStatus, bool createTable)
        {
            TABLE table = null;
            if (createTable)
            {
                table = this.AddOrGetResultTable(Strings.HoudiniMaintenancePerformedSteps,
                                            new List<string> { Strings.Step, Strings.TestResultLogsTableColumnResult },
                                            DISPLAYLEVEL.Standard);
                // Emptying the rows means each call replaces the table instead of appending to
                // rows from earlier calls.
                table.ROWS = new ROW[0];
            }

            string maintenance = string.Empty;
            // Example: steps A in OK and B in Error give "A [done]" and "B [error]" on two lines
            // (with the localized markers) and status Failed. Steps still None or in another state
            // appear with their text only.
            for (int index = 0; index < this.procedureSteps.Count; index++)
            {
                HoudiniProcedureStepData procedureStep = this.procedureSteps[index];
                switch (procedureStep.State)
                {
                    case ProcedureView.ViewState.None:
                        maintenance += procedureStep.Text;
                        if (createTable)
                        {
                            this.AddResultTableRow(table, new string[] { procedureStep.Text, string.Empty });
                        }

                        break;

                    case ProcedureView.ViewState.Error:
                        maintenance += string.Format("{0} [{1}]", procedureStep.Text, Strings.StatusError);
                        testStatus = TESTSTATUS.Failed;
                        if (createTable)
                        {
                            this.AddResultTableRow(table, new string[] { procedureStep.Text, Strings.StatusError });
                        }

                        break;

                    case ProcedureView.ViewState.OK:
                        maintenance += string.Format("{0} [{1}]", procedureStep.Text, Strings.StatusDone);
                        if (createTable)
                        {
                            this.AddResultTableRow(table, new string[] { procedureStep.Text, Strings.StatusDone });
                        }

                        break;

                    case ProcedureView.ViewState.Skipped:
                        maintenance += string.Format("{0} [{1}]", procedureStep.Text, Strings.StatusSkipped);
                        if (createTable)
                        {
                            this.AddResultTableRow(table, new string[] { procedureStep.Text, Strings.StatusSkipped });
                        }

                        break;

                    case ProcedureView.ViewState.AbortedByUser:
                        maintenance += string.Format("{0} [{1}]", procedureStep.Text, Strings.StatusAborted);
                        if (createTable)
                        {
                            this.AddResultTableRow(table, new string[] { procedureStep.Text, Strings.StatusAborted });
                        }

                        break;

                    default:
                        maintenance += procedureStep.Text;
                        if (createTable)
                        {
                            this.AddResultTableRow(table, new string[] { procedureStep.Text, string.Empty });
                        }

                        break;
                }

                // do not add newline on last line
                if (index < this.procedureSteps.Count - 1)
                {
                    maintenance += Environment.NewLine;
                }
            }

            // With no steps the text stays empty and the performed-steps value is not written.
            if (!string.IsNullOrEmpty(maintenance))
            {
                this.AddOrSetResultValue(Strings.HoudiniMaintenancePerformedSteps, maintenance);
            }

            foreach (string resultKey in this.resultValues.Keys)
            {
                this.AddOrSetResultValue(resultKey, this.resultValues[resultKey]);
            }

            this.Test.TestResult.SET_TESTSTATUS = testStatus;
            this.Test.TestResult.SET_STARTTIME = this.testStartTime;
            this.Test.TestResult.SET_STOPTIME = DateTime.Now;
        }

        /// <summary>
        /// Marks needle 1 as fetched in the shared needle information; does nothing before the
        /// device wrapper exists.
        /// </summary>
        private void DoTakeNeedle1()
        {
            if (this.houdiniDevice == null)
            {
                return;
            }

            this.houdiniDevice.NeedlesInformation.State = HoudiniNeedlesInformation.NeedleState.Needle1Fetched;
        }

        private void DoTakeNeedle2()
        {
            if (this.houdiniDevice == null)
            {
                return;
            }

            this.houdiniDevice.NeedlesInformation.State = HoudiniNeedlesInformation.NeedleState.Needle2Fetched;
        }

        /// <summary>
        /// The first click only relabels Start to Next and runs the first step. Each later click
        /// confirms a step waiting for the user as OK, selects the next step and runs it. Step
        /// handlers that finish on their own call PerformClick to take this same path.
        /// </summary>
        private void startButton_Click(object sender, EventArgs e)
        {
            this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

            if (this.procedureSteps.CurrentStep == null)
            {
                return;
            }

            if (this.houdiniDevice == null)
            {
                return;
            }

            this.startButton.Enabled = false;
            // Selections are locked once the procedure runs: the top combo panel and both needle
            // panels are disabled.
            this.loopPanel.Enabled = false;

            foreach (Control control in this.flowLayoutPanel.Controls)
            {
                control.Enabled = false;
            }

            if (this.procedureSteps.CurrentStep != null)
            {
                if (this.startButton.Text == Strings.HoudiniMaintenancePositionsStart)
                {
                    this.startButton.Text = Strings.HoudiniMaintenancePositionsNext;
                }
                else
                {
                    if (this.procedureSteps.CurrentStep.State == ProcedureView.ViewState.UserInteraction)
                    {
                        this.procedureSteps.CurrentStep.State = ProcedureView.ViewState.OK;
                    }

                    // SelectNextStep is expected to leave a current step, since it is invoked
                    // immediately after.
                    this.procedureSteps.SelectNextStep();
                }

                this.procedureSteps.CurrentStep.InvokeProcedure();
            }
        }
        #endregion UI events

        /// <summary>
        /// Convenience method for sending a command to the module under test. If events are
        /// given, the method waits for up to the specified time for one of them to occur.
        /// </summary>
        /// <param name="command">The command instruction.</param>
        /// <param name="timeoutMS">The time to wait for an event in milliseconds if an event is expected.</param>
        /// <param name="events">The message ids of the events expected, if any. Null if no event is expected.</param>
        /// <returns>
        /// An <see cref="LCReplyData" />.
        /// </returns>
        protected LCReplyData SendCommand(string command, int timeoutMS, params string[] events)
        {
            // Without an instrument, driver, connection or module, no command is sent; a locally
            // built error reply with code 99999 is returned, with a connection-specific text when
            // only the connection is missing.
            if (this.Instrument == null || this.Instrument.DeviceDriver == null || !this.Instrument.DeviceDriver.Connection.Connected || this.ModuleUnderTest == null)
            {
                if (this.Instrument != null && this.Instrument.DeviceDriver != null && !this.Instrument.DeviceDriver.Connection.Connected)
                {
                    return new LCReplyData { Type = LCReplyData.ReplyType.ReplyError, Code = "99999", CodeDescription = Strings.ResourceManager.GetString("ErrorNoInstrumentConnection", CultureInfo.InvariantCulture), CodeDescriptionLocalized = Strings.ErrorNoInstrumentConnection };
                }

                return new LCReplyData { Type = LCReplyData.ReplyType.ReplyError, Code = "99999", CodeDescription = Strings.ResourceManager.GetString("ErrorInstrumentOrModuleNotSet", CultureInfo.InvariantCulture), CodeDescriptionLocalized = Strings.ErrorInstrumentOrModuleNotSet };
            }

            // Sends the command to the module under test and returns the driver's reply.
            LCReplyData replyData = this.Instrument.DeviceDriver.Send(this.ModuleUnderTest, command);

            // Event waiting applies only to accepted commands. Events already delivered are
            // checked first: the event attached to the reply, then the driver's queued feedback
            // and state machine events.
            if (replyData.IsAcceptedCommand && events != null && events.Length > 0)
            {
                List<LCEventData> availableEvents = new List<LCEventData>();
                if (replyData.AdditionalLabDeviceData != null && replyData.AdditionalLabDeviceData as LCEventData != null)
                {
                    availableEvents.Add(replyData.AdditionalLabDeviceData as LCEventData);
                }

                availableEvents.AddRange(this.Instrument.DeviceDriver.GetFeedbackEventList(this.ModuleUnderTest));
                availableEvents.AddRange(this.Instrument.DeviceDriver.GetStateMachineList(this.ModuleUnderTest));
                availableEvents.AddRange(this.Instrument.DeviceDriver.GetFeedbackEventList(this.ModuleUnderTest));

                bool eventOccured = false;
                foreach (LCEventData availableEvent in availableEvents)
                {
                    foreach (string eventStr in events)
                    {
                        int eventId;
                        // Event IDs are given as strings; entries that are not integers never
                        // match.
                        if (int.TryParse(eventStr, out eventId))
                        {
                            // The first queued event whose code matches any requested ID replaces
                            // the reply's attached data, and the search stops.
                            if (eventId == availableEvent.CodeNumber)
                            {
                                replyData.AdditionalLabDeviceData = availableEvent;
                                eventOccured = true;
                                break;
                            }
                        }
                    }

                    if (eventOccured)
                    {
                        break;
                    }
                }

                if (!eventOccured)
                {
                    // No match yet, so it waits up to timeoutMS for one of the events; the result,
                    // possibly null on timeout, becomes the attached data, which callers read as
                    // an event or as a timeout.
                    replyData.AdditionalLabDeviceData = this.Instrument.DeviceDriver.WaitForEvent(this.ModuleUnderTest, timeoutMS, false, events);
                }
            }

            return replyData;
        }

        /// <summary>
        /// Releases the waiters registered with AddEventToWaitFor for the code of an arriving
        /// event; ignored while the screen is hidden. It runs on the UI thread so the dictionary is
        /// only touched there.
        /// </summary>
        private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.DoInvokeMethod(delegate ()
                {
                    this.DeviceDriver_DataReceived(sender, e);
                });
                return;
            }

            LCEventData eventData = e.Data as LCEventData;
            if (eventData == null)
            {
                return;
            }

            if (this.eventsToWaitFor.ContainsKey(eventData.CodeNumber))
            {
                foreach (AutoResetEvent evt in this.eventsToWaitFor[eventData.CodeNumber])
                {
                    evt.Set();
                }

                // Removing the entry makes each registration fire once; a later event with the
                // same code needs a new registration.
                this.eventsToWaitFor.Remove(eventData.CodeNumber);
            }
        }

        /// <summary>
        /// Applies the shared style, then restores colours this screen needs: procedure view
        /// follows the control, the safety warning stays white with a red title strip, and the hint
        /// box is redrawn with its current text and icon.
        /// </summary>
        void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
            //specific needs for the controls in this UI
            this.procedureView.BackColor = this.BackColor;
            this.procedureView.ForeColor = this.ForeColor;
            this.needleSafetyWarningPanel.BackColor = Color.White;
            this.needleSafetyWarningPictureBox.BackColor = this.needleSafetyWarningPanel.BackColor;
            this.needleSafetyWarningLabel2.BackColor = this.needleSafetyWarningPanel.BackColor;
            this.needleSafetyWarningLabel1.BackColor = Color.Red;
            this.needleSafetyWarningLabel1.ForeColor = Color.White;
            this.SetHintBoxProperties(this.hintLabel.Text, this.hintBoxIcon);            
        }

        /// <summary>
        /// Disposes designer components such as the error provider, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-generated layout: creates and nests the panels, group boxes and controls and
        /// applies texts, sizes and docking from the resource file. The constructor afterwards
        /// replaces the combo items with the localized No/Yes pair.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HoudiniMaintenancePositionsUI));
            this.rightSidePanel = new System.Windows.Forms.Panel();
            this.procedureGroupBox = new System.Windows.Forms.GroupBox();
            this.procedureView = new Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.needleSafetyWarningBox = new System.Windows.Forms.GroupBox();
            this.needleSafetyWarningPanel = new System.Windows.Forms.Panel();
            this.needleSafetyWarningLabel2 = new System.Windows.Forms.Label();
            this.needleSafetyWarningLabel1 = new System.Windows.Forms.Label();
            this.needleSafetyWarningPictureBox = new System.Windows.Forms.PictureBox();
            this.hintBox = new System.Windows.Forms.GroupBox();
            this.hintBackgroundPanel = new System.Windows.Forms.Panel();
            this.hintLabel = new System.Windows.Forms.Label();
            this.hintPictureBox = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.statusBox = new LCStatusBox();
            this.startButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.needlePreparationLeft = new Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.HoudiniMaintanancePositionPreparation();
            this.needlePreparationRight = new Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.HoudiniMaintanancePositionPreparation();
            this.taskSelectionTopPanel = new System.Windows.Forms.Panel();
            this.loopPanel = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.peripheralValveHeadComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.meteringDeviceComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.changeLoopComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.rotorSealComboBox = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.rightSidePanel.SuspendLayout();
            this.procedureGroupBox.SuspendLayout();
            this.needleSafetyWarningBox.SuspendLayout();
            this.needleSafetyWarningPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.needleSafetyWarningPictureBox)).BeginInit();
            this.hintBox.SuspendLayout();
            this.hintBackgroundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.flowLayoutPanel.SuspendLayout();
            this.taskSelectionTopPanel.SuspendLayout();
            this.loopPanel.SuspendLayout();
            this.panel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // rightSidePanel
            // 
            this.rightSidePanel.Controls.Add(this.procedureGroupBox);
            this.rightSidePanel.Controls.Add(this.panel2);
            this.rightSidePanel.Controls.Add(this.needleSafetyWarningBox);
            this.rightSidePanel.Controls.Add(this.hintBox);
            this.rightSidePanel.Controls.Add(this.groupBox3);
            resources.ApplyResources(this.rightSidePanel, "rightSidePanel");
            this.rightSidePanel.Name = "rightSidePanel";
            // 
            // procedureGroupBox
            // 
            this.procedureGroupBox.Controls.Add(this.procedureView);
            resources.ApplyResources(this.procedureGroupBox, "procedureGroupBox");
            this.procedureGroupBox.Name = "procedureGroupBox";
            this.procedureGroupBox.TabStop = false;
            // 
            // procedureView
            // 
            this.procedureView.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.procedureView, "procedureView");
            this.procedureView.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.procedureView.Name = "procedureView";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // needleSafetyWarningBox
            // 
            this.needleSafetyWarningBox.Controls.Add(this.needleSafetyWarningPanel);
            resources.ApplyResources(this.needleSafetyWarningBox, "needleSafetyWarningBox");
            this.needleSafetyWarningBox.Name = "needleSafetyWarningBox";
            this.needleSafetyWarningBox.TabStop = false;
            // 
            // needleSafetyWarningPanel
            // 
            this.needleSafetyWarningPanel.BackColor = System.Drawing.Color.White;
            this.needleSafetyWarningPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.needleSafetyWarningPanel.Controls.Add(this.needleSafetyWarningLabel2);
            this.needleSafetyWarningPanel.Controls.Add(this.needleSafetyWarningLabel1);
            this.needleSafetyWarningPanel.Controls.Add(this.needleSafetyWarningPictureBox);
            resources.ApplyResources(this.needleSafetyWarningPanel, "needleSafetyWarningPanel");
            this.needleSafetyWarningPanel.Name = "needleSafetyWarningPanel";
            // 
            // needleSafetyWarningLabel2
            // 
            this.needleSafetyWarningLabel2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.needleSafetyWarningLabel2, "needleSafetyWarningLabel2");
            this.needleSafetyWarningLabel2.Name = "needleSafetyWarningLabel2";
            // 
            // needleSafetyWarningLabel1
            // 
            resources.ApplyResources(this.needleSafetyWarningLabel1, "needleSafetyWarningLabel1");
            this.needleSafetyWarningLabel1.BackColor = System.Drawing.Color.Red;
            this.needleSafetyWarningLabel1.ForeColor = System.Drawing.Color.White;
            this.needleSafetyWarningLabel1.Name = "needleSafetyWarningLabel1";
            // 
            // needleSafetyWarningPictureBox
            // 
            this.needleSafetyWarningPictureBox.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.needleSafetyWarningPictureBox, "needleSafetyWarningPictureBox");
            this.needleSafetyWarningPictureBox.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.warning32;
            this.needleSafetyWarningPictureBox.Name = "needleSafetyWarningPictureBox";
            this.needleSafetyWarningPictureBox.TabStop = false;
            // 
            // hintBox
            // 
            this.hintBox.Controls.Add(this.hintBackgroundPanel);
            resources.ApplyResources(this.hintBox, "hintBox");
            this.hintBox.Name = "hintBox";
            this.hintBox.TabStop = false;
            // 
            // hintBackgroundPanel
            // 
            this.hintBackgroundPanel.BackColor = System.Drawing.SystemColors.Info;
            this.hintBackgroundPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.hintBackgroundPanel.Controls.Add(this.hintLabel);
            this.hintBackgroundPanel.Controls.Add(this.hintPictureBox);
            resources.ApplyResources(this.hintBackgroundPanel, "hintBackgroundPanel");
            this.hintBackgroundPanel.Name = "hintBackgroundPanel";
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "hintLabel");
            this.hintLabel.ForeColor = System.Drawing.SystemColors.InfoText;
            this.hintLabel.Name = "hintLabel";
            // 
            // hintPictureBox
            // 
            resources.ApplyResources(this.hintPictureBox, "hintPictureBox");
            this.hintPictureBox.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.infoBubble;
            this.hintPictureBox.Name = "hintPictureBox";
            this.hintPictureBox.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.statusBox);
            this.groupBox3.Controls.Add(this.startButton);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // statusBox
            // 
            resources.ApplyResources(this.statusBox, "statusBox");
            this.statusBox.BackColor = System.Drawing.Color.Gray;
            this.statusBox.Black = System.Drawing.Color.Black;
            this.statusBox.Blue = System.Drawing.Color.Blue;
            this.statusBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.statusBox.DeviceDriver = null;
            this.statusBox.ForeColor = System.Drawing.Color.White;
            this.statusBox.Green = System.Drawing.Color.Lime;
            this.statusBox.Grey = System.Drawing.Color.Gray;
            this.statusBox.Magenta = System.Drawing.Color.Magenta;
            this.statusBox.Module = null;
            this.statusBox.Name = "statusBox";
            this.statusBox.Red = System.Drawing.Color.Red;
            this.statusBox.TextOverload = "";
            this.statusBox.White = System.Drawing.Color.White;
            this.statusBox.Yellow = System.Drawing.Color.Yellow;
            // 
            // startButton
            // 
            resources.ApplyResources(this.startButton, "startButton");
            this.startButton.Name = "startButton";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.flowLayoutPanel);
            this.groupBox2.Controls.Add(this.taskSelectionTopPanel);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.Controls.Add(this.needlePreparationLeft);
            this.flowLayoutPanel.Controls.Add(this.needlePreparationRight);
            resources.ApplyResources(this.flowLayoutPanel, "flowLayoutPanel");
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            // 
            // needlePreparationLeft
            // 
            this.needlePreparationLeft.ChangeNeedleChecked = false;
            this.needlePreparationLeft.ChangeSeatChecked = false;
            this.needlePreparationLeft.ComboBoxSize = new System.Drawing.Size(113, 21);
            this.needlePreparationLeft.LabelLeft = 9;
            resources.ApplyResources(this.needlePreparationLeft, "needlePreparationLeft");
            this.needlePreparationLeft.Name = "needlePreparationLeft";
            this.needlePreparationLeft.NeedleComboBoxLocation = new System.Drawing.Point(203, 52);
            this.needlePreparationLeft.SeatComboBoxLocation = new System.Drawing.Point(203, 18);
            this.needlePreparationLeft.Title = "Needle 1 (left)";
            // 
            // needlePreparationRight
            // 
            this.needlePreparationRight.ChangeNeedleChecked = false;
            this.needlePreparationRight.ChangeSeatChecked = false;
            this.needlePreparationRight.ComboBoxSize = new System.Drawing.Size(113, 21);
            this.needlePreparationRight.LabelLeft = 9;
            resources.ApplyResources(this.needlePreparationRight, "needlePreparationRight");
            this.needlePreparationRight.Name = "needlePreparationRight";
            this.needlePreparationRight.NeedleComboBoxLocation = new System.Drawing.Point(203, 52);
            this.needlePreparationRight.SeatComboBoxLocation = new System.Drawing.Point(203, 18);
            this.needlePreparationRight.Title = "Needle 2 (right)";
            // 
            // taskSelectionTopPanel
            // 
            this.taskSelectionTopPanel.Controls.Add(this.loopPanel);
            resources.ApplyResources(this.taskSelectionTopPanel, "taskSelectionTopPanel");
            this.taskSelectionTopPanel.Name = "taskSelectionTopPanel";
            // 
            // loopPanel
            // 
            this.loopPanel.BackColor = System.Drawing.Color.Gray;
            this.loopPanel.Controls.Add(this.panel9);
            resources.ApplyResources(this.loopPanel, "loopPanel");
            this.loopPanel.Name = "loopPanel";
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.SystemColors.Control;
            this.panel9.Controls.Add(this.peripheralValveHeadComboBox);
            this.panel9.Controls.Add(this.label4);
            this.panel9.Controls.Add(this.meteringDeviceComboBox);
            this.panel9.Controls.Add(this.label3);
            this.panel9.Controls.Add(this.changeLoopComboBox);
            this.panel9.Controls.Add(this.label2);
            this.panel9.Controls.Add(this.rotorSealComboBox);
            this.panel9.Controls.Add(this.label9);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // peripheralValveHeadComboBox
            // 
            this.peripheralValveHeadComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.peripheralValveHeadComboBox.FormattingEnabled = true;
            this.peripheralValveHeadComboBox.Items.AddRange(new object[] {
            resources.GetString("peripheralValveHeadComboBox.Items"),
            resources.GetString("peripheralValveHeadComboBox.Items1")});
            resources.ApplyResources(this.peripheralValveHeadComboBox, "peripheralValveHeadComboBox");
            this.peripheralValveHeadComboBox.Name = "peripheralValveHeadComboBox";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // meteringDeviceComboBox
            // 
            this.meteringDeviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.meteringDeviceComboBox.FormattingEnabled = true;
            this.meteringDeviceComboBox.Items.AddRange(new object[] {
            resources.GetString("meteringDeviceComboBox.Items"),
            resources.GetString("meteringDeviceComboBox.Items1")});
            resources.ApplyResources(this.meteringDeviceComboBox, "meteringDeviceComboBox");
            this.meteringDeviceComboBox.Name = "meteringDeviceComboBox";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // changeLoopComboBox
            // 
            this.changeLoopComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.changeLoopComboBox.FormattingEnabled = true;
            this.changeLoopComboBox.Items.AddRange(new object[] {
            resources.GetString("changeLoopComboBox.Items"),
            resources.GetString("changeLoopComboBox.Items1")});
            resources.ApplyResources(this.changeLoopComboBox, "changeLoopComboBox");
            this.changeLoopComboBox.Name = "changeLoopComboBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // rotorSealComboBox
            // 
            this.rotorSealComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.rotorSealComboBox.FormattingEnabled = true;
            this.rotorSealComboBox.Items.AddRange(new object[] {
            resources.GetString("rotorSealComboBox.Items"),
            resources.GetString("rotorSealComboBox.Items1")});
            resources.ApplyResources(this.rotorSealComboBox, "rotorSealComboBox");
            this.rotorSealComboBox.Name = "rotorSealComboBox";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // HoudiniMaintenancePositionsUI
            // 
            this.AutoDisabledIfInstrumentLocked = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.rightSidePanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox2);
            resources.ApplyResources(this, "$this");
            this.Name = "HoudiniMaintenancePositionsUI";
            this.UsedAsTestOrCalibration = true;
            this.rightSidePanel.ResumeLayout(false);
            this.procedureGroupBox.ResumeLayout(false);
            this.needleSafetyWarningBox.ResumeLayout(false);
            this.needleSafetyWarningPanel.ResumeLayout(false);
            this.needleSafetyWarningPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.needleSafetyWarningPictureBox)).EndInit();
            this.hintBox.ResumeLayout(false);
            this.hintBackgroundPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.flowLayoutPanel.ResumeLayout(false);
            this.taskSelectionTopPanel.ResumeLayout(false);
            this.loopPanel.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
