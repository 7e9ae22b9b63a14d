/*
 * Runs a guided, step-by-step auto referencing procedure for a sampler robot inside a task-list
 * test UI. When the UI is initialised it creates the HathiDevice wrapper, asks the user for a
 * calibration kind in a config dialog and builds the step list from that kind and the arm
 * adjustment mode. Each step handler sets the hint box and step state, sends robot commands
 * through the Afraco helpers, and then calls FinalizeProcedureStep, HandleError or
 * HandleAbortedByUser. The currentDrawer and currentContainerType fields tell CanEnableStartButton
 * which drawer and container setup to check, and drawer or bed changes re-run that check.
 * Calibration state is recorded in hidden result values before and after measuring, and CanClose
 * restores the enclosure, plate configuration and service mode.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Resources;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.TaskList;
using static Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Implements the user interace for the Auto Referencing function.
    /// </summary>
    public class HathiAutoReferencingUI : TaskListUI, Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.ILdtVisualStyleSupport
    {
        /// <summary>
        /// Possible missing containers.
        /// </summary>
        private enum ContainerSetup
        {
            /// <summary>
            /// No problems, Both containers present.
            /// </summary>
            Correct,

            /// <summary>
            /// At least one container is missing.
            /// </summary>
            ContainerMissing,

            /// <summary>
            /// There is an unsupported setup of containers.
            /// </summary>
            WrongContainer,

            /// <summary>
            /// Setup of containers is not applicable. e.g. configuration mode
            /// </summary>
            NotApplicable
        }

        /// <summary>
        /// Container types.
        /// </summary>
        private enum ContainerType
        {
            /// <summary>
            /// Tubes.
            /// </summary>
            Tubes,

            /// <summary>
            /// Calibration plate.
            /// </summary>
            CalibrationPlate
        }

        /// <summary>
        /// Plate type identifier for the wellplate used as calibration plate.
        /// </summary>
        private static string calibrationPlateType = "G9321-RobCalTestPlate-1";

        // State attributes
        private bool isCalibrationValuesUnsaved;
        /// <summary>
        /// Set by ExecuteCalibration the first time a calibration plate measurement (drawer 100)
        /// ends with an incomplete code. Once set, PerformRadiusCalibration keeps the existing
        /// values instead of zeroing them, and PerformNeedleCalibration repeats the plate
        /// measurement before the needle measurement.
        /// </summary>
        private bool isRadiusCalibrationRerunRequired;
        /// <summary>
        /// Cached result of the last IsCurrentDrawerPresent call for a drawer other than 0.
        /// CanEnableStartButton reads this cache rather than querying the device, so callers
        /// refresh it first. It starts as true.
        /// </summary>
        private bool isCurrentDrawerPresent;
        /// <summary>
        /// Copied from HathiDevice.HasSampler when the UI is initialised. It selects the default
        /// calibration kind, the firmware and product-level rules in GetCalibrationKind, and
        /// whether needle calibration steps are added.
        /// </summary>
        private bool isDeviceWithSampler;
        /// <summary>
        /// Drawer whose presence and containers are checked. 0 means no check:
        /// IsCurrentDrawerPresent returns true and GetContainerSetup returns NotApplicable. The
        /// configure steps set it to 1, 2 or 3, and the calibration plate step uses 2.
        /// </summary>
        private int currentDrawer;
        /// <summary>
        /// Created on first need, either in the UIInitialized handler or lazily in
        /// GetContainerSetup or IsCurrentDrawerPresent. While it is null, the Afraco send helpers
        /// fall back to ModuleUnderTest.
        /// </summary>
        private HathiDevice hathiDevice;
        /// <summary>
        /// Holds the two washer thicknesses (0.2 and 0.1) offered in arm adjustment mode. Outside
        /// that mode it stays null and is passed as null to HathiArmAdjustmentDataProvider.
        /// </summary>
        private Washers washers;
        /// <summary>
        /// Enclosure value saved by PerformCalibrationDrawer3 before it forces the value to 0. -1
        /// means nothing was saved, so CanClose skips the restore.
        /// </summary>
        private int oldEnclosureValue;
        /// <summary>
        /// Chosen once in the UIInitialized handler through GetCalibrationKind.
        /// InitializeProcedureSteps reads it to decide which steps are built.
        /// </summary>
        private HathiAutoReferencingConfigUI.CalibrationKindType calibrationKind;
        /// <summary>
        /// Plate configuration read at address 2,2 before the calibration plate type is written
        /// there. null means nothing to restore in CanClose.
        /// </summary>
        private string previousPlateConfigAtCalibrationPlatePosition;
        /// <summary>
        /// Selects the container check in GetContainerSetup (plate name versus tube serials) and
        /// the hint wording in CanEnableStartButton.
        /// </summary>
        private ContainerType currentContainerType;
        /// <summary>
        /// Shows an icon next to startButtonHintLabel. SetStartButtonHint sets and clears it.
        /// </summary>
        private ErrorProvider hintProvider;
        private System.Windows.Forms.Label startButtonHintLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        protected System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        protected System.Windows.Forms.PictureBox pictureBox1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initialises a new instance of the HathiAutoReferencingUI class.
        /// </summary>
        public HathiAutoReferencingUI()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Initialize attributes
            IsArmAdjustmentMode = false;
            // Becomes true only when a measurement reports calibration data, and false again when
            // values are stored or a measurement fails. CanClose warns about data loss while it is
            // true.
            isCalibrationValuesUnsaved = false;
            isRadiusCalibrationRerunRequired = false;
            // Starts as true so CanEnableStartButton does not report a missing drawer before any
            // configure step has set a drawer.
            isCurrentDrawerPresent = true;

            // Avoid automatic showing of onlinehelp
            DoShowHelpAutomatically = false;

            // Real values are filled in by the UIInitialized handler once Instrument and
            // ModuleUnderTest are available.
            isDeviceWithSampler = false;
            washers = null;

            // Initialize comboboxes
            this.InitializeComboBoxes(taskSelectionGroupBox);

            // Creating the device here would be too early, because the instrument and module under
            // test are only known when the UI is initialised.
            hathiDevice = null;
            currentDrawer = 0;

            // -1 marks "no enclosure value saved".
            oldEnclosureValue = -1;

            // Provisional value only; the UIInitialized handler replaces it with the user's choice
            // before the steps are built.
            calibrationKind = HathiAutoReferencingConfigUI.CalibrationKindType.WithCalibrationPlate;
            previousPlateConfigAtCalibrationPlatePosition = null;

            currentContainerType = ContainerType.Tubes;

            // All device-dependent setup is deferred to this handler: device creation, mode
            // detection, the product-level gate, the calibration kind dialog and step building, in
            // that order.
            UIInitialized += delegate
            {
                // The null check keeps a second UIInitialized from creating another device and
                // attaching a second PropertyChanged handler.
                if (hathiDevice == null)
                {
                    hathiDevice = new HathiDevice(Instrument.DeviceDriver, ModuleUnderTest);
                    isDeviceWithSampler = hathiDevice.HasSampler;
                    // Drawer and bed configuration changes from the device refresh the cached
                    // drawer presence and the start button state. DoInvokeMethod is used so the
                    // button is touched through the control's own invoke helper.
                    hathiDevice.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
                    {
                        switch (e.PropertyName)
                        {
                            case "Drawer":    // fall through
                            case "BedConfiguration":
                                DoInvokeMethod(
                                    delegate
                                    {
                                        // The presence check must run first, because
                                        // CanEnableStartButton reads the cached
                                        // isCurrentDrawerPresent field.
                                        this.IsCurrentDrawerPresent();
                                        this.startButton.Enabled = this.CanEnableStartButton();
                                    });
                                break;
                        }
                    };
                }

                // Arm adjustment mode is decided by the concrete test type. It must be set before
                // GetCalibrationKind and InitializeProcedureSteps, which both read it.
                IsArmAdjustmentMode = Test is HathiArmAdjustment;
                if (this.IsArmAdjustmentMode)
                {
                    // Clear on a new collection keeps the list to exactly the two washers added
                    // below. Each washer's label is formatted from its thickness.
                    this.washers = new Washers();
                    this.washers.Clear();
                    this.washers.Add(new Washer(string.Format(Strings.HathiArmAdjustmentWasher, 0.2), 0.2));
                    this.washers.Add(new Washer(string.Format(Strings.HathiArmAdjustmentWasher, 0.1), 0.1));
                }

                // A device with a sampler, outside arm adjustment, needs product level 30 or
                // higher. Below that the user is warned and the control is hidden, and the early
                // return means no calibration kind is chosen and no steps are built.
                if (!this.IsArmAdjustmentMode && hathiDevice.HasSampler && Test.CurrentProductLevel < 30)
                {
                    MessageBox.Show(this, Strings.FSEOnlyWarning, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Visible = false;
                    return;
                }

                // The kind must be known before InitializeProcedureSteps, because it decides which
                // calibration and needle steps are added.
                calibrationKind = this.GetCalibrationKind();
                InitializeProcedureSteps();
            };

            // handle back color outside
            this.label1.BackColorChanged += delegate
            {
                // Keeps the hint labels on panel3's background. The inequality check stops the
                // handler from setting the colour again once it already matches.
                if (this.label1.BackColor != this.panel3.BackColor)
                {
                    this.label1.BackColor = this.panel3.BackColor;
                }
            };
            this.label2.BackColorChanged += delegate
            {
                if (this.label2.BackColor != this.panel3.BackColor)
                {
                    this.label2.BackColor = this.panel3.BackColor;
                }
            };
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Arm Adjustment mode is active.
        /// </summary>
        public bool IsArmAdjustmentMode { get; set; }

        /// <summary>
        /// Gets the calibration kind type.
        /// </summary>
        private HathiAutoReferencingConfigUI.CalibrationKindType GetCalibrationKind()
        {
            // Without an instrument or module, no dialog is shown and the plate-based kind is
            // returned.
            if (this.Instrument == null || this.ModuleUnderTest == null)
            {
                // Fallback
                return HathiAutoReferencingConfigUI.CalibrationKindType.WithCalibrationPlate;
            }

            // The constructor argument is the dialog's starting kind: plate-based for devices with
            // a sampler, tubes only otherwise.
            HathiAutoReferencingConfigUI configUi;
            if (isDeviceWithSampler)
            {
                configUi =
                    new HathiAutoReferencingConfigUI(HathiAutoReferencingConfigUI.CalibrationKindType.WithCalibrationPlate);
            }
            else
            {
                configUi =
                    new HathiAutoReferencingConfigUI(HathiAutoReferencingConfigUI.CalibrationKindType.TubesOnly);
            }

            // Tubes-only is forced in arm adjustment mode, when IsFWRevisionAtLeast(7, 28) is
            // false, or for a device without a sampler below product level 30. For example, a
            // module reporting 7.27 gets TubesOnly whatever its product level.
            if (this.IsArmAdjustmentMode || !ModuleUnderTest.IsFWRevisionAtLeast(7, 28) || (!isDeviceWithSampler && Test.CurrentProductLevel < 30))
            {
                configUi.EnforcedCalibrationKind = HathiAutoReferencingConfigUI.CalibrationKindType.TubesOnly;
            }
            else if (isDeviceWithSampler)
            {
                // Needle-only is forced for the needle calibration test. Otherwise level 40 or
                // higher leaves the choice free (Undefined), and lower levels force the
                // plate-based kind. Levels below 30 never reach here with a sampler, because the
                // UIInitialized handler returned early.
                if (Test is HathiNeedleCalibration)
                {
                    configUi.EnforcedCalibrationKind =
                        HathiAutoReferencingConfigUI.CalibrationKindType.NeedleCalibrationOnly;
                }
                else if (Test.CurrentProductLevel >= 40)
                {
                    // do not enforce a specific calibration type
                    configUi.EnforcedCalibrationKind = HathiAutoReferencingConfigUI.CalibrationKindType.Undefined;
                }
                else
                {
                    configUi.EnforcedCalibrationKind = HathiAutoReferencingConfigUI.CalibrationKindType.WithCalibrationPlate;
                }
            }

            // The dialog has no cancel button, so the kind read after ShowDialog is always what
            // the config UI holds when it closes. The form is disposed only after that value has
            // been read.
            ConfigUIForm configUIForm = new ConfigUIForm();
            configUIForm.SetContent(configUi);
            configUIForm.ShowCancelButton = false;
            configUIForm.Text = Test.TestXML == null ? Application.ProductName : Test.TestXML.NameForLocalizedUI;
            configUIForm.ShowDialog(this);
            HathiAutoReferencingConfigUI.CalibrationKindType selectedKind = configUi.CalibrationKind;
            configUIForm.Dispose();
            return selectedKind;
        }

        /// <summary>
        /// Removes the emf counters for reset.
        /// </summary>
        /// <param name="emfCounters">The emf counters to remove.</param>
        private void RemoveEMFCounters(params string[] emfCounters)
        {
            if (emfCounters != null && emfCounters.Length > 0)
            {
                foreach (var counter in emfCounters)
                {
                    RemoveEmfCounterForReset(ModuleUnderTest, counter);
                }
            }
        }

        /// <summary>
        /// Removes existing washers
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformStepRemoveExistingWashers(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // The step waits for the user: an OK/Cancel message box, then the preparation form.
            // The form's result replaces the message box result.
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.UserInteraction;
            DialogResult dialogResult = MessageBox.Show(
                this,
                Strings.HathiArmAdjustmentAutoRefHint,
                Application.ProductName,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Asterisk);
            // Cancel at the message box skips the preparation form and leads straight to the abort
            // branch below.
            if (dialogResult != DialogResult.Cancel)
            {
                this.SetHintBoxProperties(Strings.HathiArmAdjustmentAutoRefHint, MessageBoxIcon.Asterisk);
                HathiArmAdjustmentPreparationForm hathiArmAdjustmentPreparationForm =
                    new HathiArmAdjustmentPreparationForm();
                dialogResult = hathiArmAdjustmentPreparationForm.ShowDialog(this);
                hathiArmAdjustmentPreparationForm.Dispose();
            }

            switch (dialogResult)
            {
                // Yes finishes the step and records the adjustment data as it was before the
                // procedure, using the same provider type that PerformShowArmAdjustmentData later
                // uses for the "after" values.
                case DialogResult.Yes:
                    this.FinalizeProcedureStep(e.StepData, true, true);
                    HathiArmAdjustmentDataProvider armDataProvider = new HathiArmAdjustmentDataProvider(this.hathiDevice.DeviceDriver, this.hathiDevice.Module, this.washers);

                    HathiArmAdjustmentDataProvider.AdjustmentData oldAdjmtValues = armDataProvider.GetAdjustmentData();
                    this.StoreAdjustmentDataInTestResult(Strings.HathiAutoRefResValArmAdjustmentListDataBefore, Strings.HathiAutoRefResValArmAdjustmentDataBefore, armDataProvider.LastListData, oldAdjmtValues);
                    break;
                // No is treated as an error asking the user to remove existing washers. The button
                // is enabled first, and HandleError then queues it to be disabled.
                case DialogResult.No:
                    DoInvokeMethod(delegate
                    {
                        startButton.Enabled = true;
                        HandleError(true, e.StepData, Strings.HathiAutoRefRemoveExistingWashers);    // in handle error already let it invoke by calling a method
                    });
                    break;
                // Cancel marks the step as aborted by the user. The empty message makes
                // HandleAbortedByUser clear the hint box.
                case DialogResult.Cancel:
                    this.HandleAbortedByUser(true, e.StepData, string.Empty);
                    break;
            }
        }

        /// <summary>
        /// Keeps track of the container configuration.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformStepConfigureWellplateContainer(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            WaitForNextButtonPressed(delegate { this.FinalizeProcedureStep(e.StepData, true, true); });
        }

        /// <summary>
        /// Performs the radius calibration using the calibration plate.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformRadiusCalibration(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Clearing helpContent stops help from being shown while the measurement runs.
            this.SetHintBoxProperties(Strings.HathiAutoRefPleaseWaitUntilFinished, MessageBoxIcon.Asterisk);
            helpContent = null;
            e.StepData.State = ViewState.Processing;

            // The "before" snapshot is kept only outside arm adjustment mode. The names differ
            // from the needle snapshot so both can be stored in the same result set.
            if (!this.IsArmAdjustmentMode)
            {
                // add state and calibvalues to result file
                this.StoreCalibrationValuesInTestResult(Strings.HathiAutoRefResValCalibStateBefore, Strings.HathiAutoRefResValCalibValStatBefore, Strings.HathiAutoRefResValCalibValPosBefore);
            }

            // On a rerun the values from the earlier plate measurement are kept instead of being
            // zeroed again.
            if (!isRadiusCalibrationRerunRequired)
            {
                this.ClearCalibrationValues();
            }

            // Drawer number 100 asks for the calibration plate measurement. ExecuteCalibration
            // treats an incomplete result for 100 specially the first time.
            this.ExecuteCalibration(100, e, delegate { this.FinalizeProcedureStep(e.StepData, true, true); });
        }

        /// <summary>
        /// Performs the needle calibration using the calibration plate.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformNeedleCalibration(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Same start as the radius step, but with needle-specific "before" result names.
            this.SetHintBoxProperties(Strings.HathiAutoRefPleaseWaitUntilFinished, MessageBoxIcon.Asterisk);
            helpContent = null;
            e.StepData.State = ViewState.Processing;

            if (!this.IsArmAdjustmentMode)
            {
                // add state and calibvalues to result file
                this.StoreCalibrationValuesInTestResult(Strings.HathiAutoRefResValCalibStateNeedleBefore, Strings.HathiAutoRefResValCalibValStatNeedleBefore, Strings.HathiAutoRefResValCalibValPosNeedleBefore);
            }

            // If the earlier plate measurement ended incomplete, the plate measurement is repeated
            // first. The needle measurement runs only from its success callback, and the step
            // finishes only after both succeed. A second incomplete plate result is then reported
            // as an error.
            if (this.isRadiusCalibrationRerunRequired)
            {
                this.ExecuteCalibration(100, e, delegate { this.ExecuteNeedleCalibration(e, delegate { this.FinalizeProcedureStep(e.StepData, true, true); }); });
            }
            else
            {
                this.ExecuteNeedleCalibration(e, delegate { this.FinalizeProcedureStep(e.StepData, true, true); });
            }
        }

        /// <summary>
        /// Moves the arm home and enters service mode.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformMoveArmHomeAndEnterServiceMode(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // The home move is skipped when no device wrapper exists yet. Service mode is entered
            // in either case.
            if (this.hathiDevice != null)
            {
                this.hathiDevice.GotoHomePositionWaitForEvent();
            }

            this.PerformEnterServiceMode(sender, e);
        }

        /// <summary>
        /// Enters service mode.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformEnterServiceMode(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // A null reply is treated as success. Only a reply that exists and is not accepted
            // produces an error, showing the code description and code.
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.Processing;
            LCReplyData replyData = this.SetServiceModeOn();
            if (replyData != null && !replyData.IsAcceptedCommand)
            {
                DoInvokeMethod(delegate
                {
                    this.startButton.Enabled = true;
                    this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code));
                });
            }
            else
            {
                this.FinalizeProcedureStep(e.StepData, true, true);
            }
        }

        /// <summary>
        /// Leaves service mode.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformLeaveServiceMode(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Mirrors PerformEnterServiceMode with the OFF command, including treating a null
            // reply as success.
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.Processing;
            LCReplyData replyData = this.SetServiceModeOff();
            if (replyData != null && !replyData.IsAcceptedCommand)
            {
                DoInvokeMethod(delegate
                {
                    this.startButton.Enabled = true;
                    this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code));
                });
            }
            else
            {
                this.FinalizeProcedureStep(e.StepData, true, true);
            }
        }

        /// <summary>
        /// Configures the calibration plate.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformStepConfigureCalibrationPlate(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Shows the warning panel with the instruction to mount the calibration plate. The
            // panel height is fixed to 68 for this hint.
            this.label2.Text = Strings.HathiAutoRefHintEnsureCalibrationPlateMounted;
            this.panel2.Height = 68;
            this.panel2.Visible = true;
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.UserInteraction;
            // Container type and drawer are set before any check, because IsCurrentDrawerPresent,
            // GetContainerSetup and the drawer event handler all read them.
            this.currentContainerType = ContainerType.CalibrationPlate;
            this.currentDrawer = 2;

            // The plate type at 2,2 is only rewritten when drawer 2 is present. Otherwise it is
            // done later by Instrument_HandleDrawerChangeEvent once the drawer is inserted.
            if (IsCurrentDrawerPresent())
            {
                string oldPlateConfigAtCalibrationPlatePosition;
                // The current configuration is remembered for CanClose to restore, and only then
                // overwritten with the calibration plate type. If the read is rejected, nothing is
                // written.
                LCReplyData replyData = this.GetPlateConfigAtCalibrationPlatePosition(out oldPlateConfigAtCalibrationPlatePosition);
                if (replyData != null && replyData.IsAcceptedCommand)
                {
                    this.previousPlateConfigAtCalibrationPlatePosition = oldPlateConfigAtCalibrationPlatePosition;
                    replyData = this.SetCalibrationPlateConfiguration();
                }

                // A rejected read or write ends the step with an error and returns without waiting
                // for Next. A null reply falls through as success.
                if (replyData != null && !replyData.IsAcceptedCommand)
                {
                    DoInvokeMethod(delegate
                    {
                        this.startButton.Enabled = true;
                        this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code));
                    });

                    return;
                }
            }

            // Removing before adding keeps exactly one subscription even when this step or a
            // drawer step runs again.
            this.Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(this.Instrument_HandleDrawerChangeEvent);
            this.Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(this.Instrument_HandleDrawerChangeEvent);

            // The step finishes only when the user presses Next, which also hides the hint panel.
            this.WaitForNextButtonPressed(delegate
            {
                this.panel2.Visible = false;
                this.FinalizeProcedureStep(e.StepData, true, true);
            });
        }

        /// <summary>
        /// Keeps track of the container configuration.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformStepConfigureDrawer1(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Asks for empty tubes in drawer 1. Setting the container type to Tubes switches
            // GetContainerSetup to the serial checks.
            this.label2.Text = Strings.HathiAutoRefHintOnlyUseEmptyTubes;
            this.panel2.Height = 68;
            this.panel2.Visible = true;
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.UserInteraction;
            this.currentContainerType = ContainerType.Tubes;
            currentDrawer = 1;

            // Refreshes the cached presence so the start button check that follows uses drawer 1's
            // real state.
            this.IsCurrentDrawerPresent();

            // This subscription also serves the drawer 2 and drawer 3 steps, which do not
            // subscribe themselves. The store steps remove it.
            Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(Instrument_HandleDrawerChangeEvent);
            Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(Instrument_HandleDrawerChangeEvent);

            WaitForNextButtonPressed(delegate
            {
                panel2.Visible = false;
                this.FinalizeProcedureStep(e.StepData, true, true);
            });
        }

        /// <summary>
        /// Keeps track of the container configuration.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformStepConfigureDrawer2(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Same as the drawer 1 step for drawer 2. It relies on the drawer event subscription
            // already made by an earlier step.
            this.label2.Text = Strings.HathiAutoRefHintOnlyUseEmptyTubes;
            this.panel2.Height = 68;
            this.panel2.Visible = true;
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.UserInteraction;
            this.currentContainerType = ContainerType.Tubes;
            currentDrawer = 2;

            this.IsCurrentDrawerPresent();

            WaitForNextButtonPressed(delegate
            {
                panel2.Visible = false;
                this.FinalizeProcedureStep(e.StepData, true, true);
            });
        }

        /// <summary>
        /// Keeps track of the container configuration.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformStepConfigureDrawer3(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Same as the other drawer steps for drawer 3.
            this.label2.Text = Strings.HathiAutoRefHintOnlyUseEmptyTubes;
            this.panel2.Height = 68;
            this.panel2.Visible = true;
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.UserInteraction;
            this.currentContainerType = ContainerType.Tubes;
            currentDrawer = 3;

            this.IsCurrentDrawerPresent();

            WaitForNextButtonPressed(delegate
                                         {
                                             panel2.Visible = false;
                                             // Resetting to 0 when Next is pressed switches off
                                             // the drawer and container checks, so later steps
                                             // such as storing or leaving service mode are not
                                             // blocked by drawer 3's contents.
                                             currentDrawer = 0;
                                             this.FinalizeProcedureStep(e.StepData, true, true);
                                         });
        }

        /// <summary>
        /// Performs the calibration in drawer 1.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformCalibrationDrawer1(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Processing state with help suppressed while the drawer is measured.
            this.SetHintBoxProperties(Strings.HathiAutoRefPleaseWaitUntilFinished, MessageBoxIcon.Asterisk);
            helpContent = null;
            e.StepData.State = ViewState.Processing;

            // Only the tubes-only procedure takes the "before" snapshot and zeroes the values
            // here. In the plate-based procedure PerformRadiusCalibration has already done both,
            // so the values from that step are kept.
            if (calibrationKind == HathiAutoReferencingConfigUI.CalibrationKindType.TubesOnly)
            {
                if (!this.IsArmAdjustmentMode)
                {
                    // add state and calibvalues to result file
                    this.StoreCalibrationValuesInTestResult(Strings.HathiAutoRefResValCalibStateBefore, Strings.HathiAutoRefResValCalibValStatBefore, Strings.HathiAutoRefResValCalibValPosBefore);
                }

                this.ClearCalibrationValues();
            }

            ExecuteCalibration(1, e, delegate { this.FinalizeProcedureStep(e.StepData, true, true); });
        }

        /// <summary>
        /// Performs the calibration in drawer 2.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformCalibrationDrawer2(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.SetHintBoxProperties(Strings.HathiAutoRefPleaseWaitUntilFinished, MessageBoxIcon.Asterisk);
            helpContent = null;
            e.StepData.State = ViewState.Processing;

            // Measures drawer 2 on top of the values gathered so far. The values are not cleared
            // here.
            ExecuteCalibration(2, e, delegate { this.FinalizeProcedureStep(e.StepData, true, true); });
        }

        /// <summary>
        /// Performs the calibration in drawer 3.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformCalibrationDrawer3(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            this.SetHintBoxProperties(Strings.HathiAutoRefPleaseWaitUntilFinished, MessageBoxIcon.Asterisk);
            helpContent = null;
            e.StepData.State = ViewState.Processing;

            // For modules where IsFWRevisionAtMost(7, 10) holds and the build number is below 6,
            // the enclosure value is saved and forced to 0 before drawer 3 is measured.
            if (this.hathiDevice.Module.IsFWRevisionAtMost(7, 10))
            {
                int fwBuildNumber;
                // The build string may carry square brackets, which are stripped before parsing.
                // For example "[5]" becomes 5 and qualifies, while "[6]" or an unparsable build
                // skips the change.
                if (int.TryParse(this.hathiDevice.Module.ModuleFWRevisionBuild.Replace("[", string.Empty).Replace("]", string.Empty), out fwBuildNumber) && fwBuildNumber < 6)
                {
                    // If GetEnclosureValue returns -1, nothing is written and CanClose restores
                    // nothing.
                    this.oldEnclosureValue = this.hathiDevice.GetEnclosureValue();
                    if (this.oldEnclosureValue != -1)
                    {
                        this.hathiDevice.SetEnclosureValue(0);
                    }
                }
            }

            ExecuteCalibration(3, e, delegate { this.FinalizeProcedureStep(e.StepData, true, true); });
        }

        /// <summary>
        /// Performs the prerequisite that the calibration adapters are mounted.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        /// <returns>
        /// True if step has to end.
        /// </returns>
        private bool PerformMountCalibrationAdapters(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            if (!this.isDeviceWithSampler)
            {
                return true;
            }

            this.SetHintBoxProperties(Strings.HathiAutoRefPleaseWaitUntilFinished, MessageBoxIcon.Asterisk);
            helpContent = null;
            e.StepData.State = ViewState.UserInteraction;
            if (!this.IsAdapterMountedAtCurrentPosition())
            {
                // stop flow
                // hide next button
                DoInvokeMethod(delegate
                {
                    this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                    this.startButton.Enabled = false;
                });

                this.HandleAbortedByUser(true, e.StepData, Strings.TestCommentAbortedByUser);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the calibration values on the device.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformStoreCalibrationValues(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Waits for Next before storing, so the user decides when the measured values are
            // committed.
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.UserInteraction;

            WaitForNextButtonPressed(delegate
            {
                // No more drawer checks follow, so the drawer event handler is detached before
                // storing.
                this.Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(this.Instrument_HandleDrawerChangeEvent);

                this.SetHintBoxProperties(Strings.HathiAutoRefPleaseWaitUntilCalibrationValuesStored, MessageBoxIcon.Asterisk);
                helpContent = null;
                e.StepData.State = ViewState.Processing;

                // The reply is not checked. The "after" snapshot is taken straight afterwards from
                // the device.
                this.StoreCalibrationDataOnDevice();

                // add state and calibvalues to result file
                this.StoreCalibrationValuesInTestResult(Strings.HathiAutoRefResValCalibStateAfter, Strings.HathiAutoRefResValCalibValStatAfter, Strings.HathiAutoRefResValCalibValPosAfter);

                this.FinalizeProcedureStep(e.StepData, true, true);
            });
        }

        /// <summary>
        /// Stores the calibration values on the device.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformStoreNeedleCalibrationValues(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Needle counterpart of PerformStoreCalibrationValues. It uses the needle store
            // command and the needle "after" result names.
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
            e.StepData.State = ViewState.UserInteraction;

            WaitForNextButtonPressed(delegate
            {
                this.Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(this.Instrument_HandleDrawerChangeEvent);

                this.SetHintBoxProperties(Strings.HathiAutoRefPleaseWaitUntilCalibrationValuesStored, MessageBoxIcon.Asterisk);
                helpContent = null;
                e.StepData.State = ViewState.Processing;

                this.StoreNeedleCalibrationDataOnDevice();

                // add state and calibvalues to result file
                this.StoreCalibrationValuesInTestResult(Strings.HathiAutoRefResValCalibStateNeedleAfter, Strings.HathiAutoRefResValCalibValStatNeedleAfter, Strings.HathiAutoRefResValCalibValPosNeedleAfter);

                this.FinalizeProcedureStep(e.StepData, true, true);
            });
        }

        /// <summary>
        /// Determines the washer setup.
        /// </summary>
        /// <param name="sender">
        /// Sender object for event.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        private void PerformShowArmAdjustmentData(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // Nothing is done when the control is already being disposed.
            if (this.Disposing)
            {
                return;
            }

            DoInvokeMethod(
                delegate
                {
                    this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                    e.StepData.State = ViewState.Processing;
                });
            // Starts as OK. It becomes Error for invalid data, or follows the dialog result.
            ViewState procedureState = ViewState.OK;
            // Data is read again after the procedure and stored as the "after" values, whether or
            // not it is valid.
            HathiArmAdjustmentDataProvider armDataProvider = new HathiArmAdjustmentDataProvider(this.hathiDevice.DeviceDriver, this.hathiDevice.Module, this.washers);
            HathiArmAdjustmentDataProvider.AdjustmentData data = armDataProvider.GetAdjustmentData();

            // add state and calibvalues to result file
            this.StoreAdjustmentDataInTestResult(Strings.HathiAutoRefResValArmAdjustmentListDataAfter, Strings.HathiAutoRefResValArmAdjustmentDataAfter, armDataProvider.LastListData, data);
            if (!data.IsValid)
            {
                procedureState = ViewState.Error;
            }
            else
            {
                // The display-mode control is offered only at product level 40 or higher.
                HathiArmAdjustmenDialog hathiArmAdjustmentForm = new HathiArmAdjustmenDialog();
                hathiArmAdjustmentForm.ShowDisplayModeControl = Test.CurrentProductLevel >= 40;
                hathiArmAdjustmentForm.AdjustmentControl.ApplyAdjustmentData(data);
                // Adds two hidden values per screw location, the adjustment value and the washer
                // count, both formatted with the invariant culture. The keys are built from the
                // location name.
                foreach (HathiArmAdjustmentDataProvider.ScrewLocation location in data.Washers.Keys)
                {
                    hiddenResultValues.Add(string.Format("Adjustment Value for {0}", location.ToString()), data.Values[location].ToString(CultureInfo.InvariantCulture));
                    hiddenResultValues.Add(string.Format("Washers for {0}", location.ToString()), data.Washers[location].ToString(CultureInfo.InvariantCulture));
                }

                var dialogResult = hathiArmAdjustmentForm.ShowDialog(this);
                hathiArmAdjustmentForm.Dispose();

                // Any dialog result other than OK counts as aborted by the user.
                procedureState = dialogResult == DialogResult.OK ? ViewState.OK : ViewState.AbortedByUser;
            }

            DoInvokeMethod(
                delegate
                {
                    // Only Error goes through HandleError. OK and AbortedByUser just set the state
                    // and clear the hint.
                    switch (procedureState)
                    {
                        case ViewState.OK:
                            e.StepData.State = ViewState.OK;
                            this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                            break;
                        case ViewState.AbortedByUser:
                            e.StepData.State = ViewState.AbortedByUser;
                            this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                            break;
                        default:
                            e.StepData.State = ViewState.Error;
                            this.HandleError(true, e.StepData, Strings.HathiArmAdjustmentErrorDetermineData);
                            break;
                    }

                    // The reminder is shown whatever the outcome.
                    MessageBox.Show(this, Strings.HathiArmAdjustmentAutoRefReminder, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // When there was no error and steps remain, the start button is enabled and
                    // clicked through DoBeginInvokeMethod. This queues the next step to start
                    // after the current delegate has returned, so the procedure continues without
                    // user input.
                    if (procedureState != ViewState.Error)
                    {
                        startButton.Enabled = procedureSteps.IsAnyStepPending && CanEnableStartButton();
                        this.DoBeginInvokeMethod(delegate
                        {
                            this.startButton.PerformClick();
                        });
                    }
                });
        }

        /// <summary>
        /// Handles an event to determine wether the current drawer is present or not.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        private void Instrument_HandleDrawerChangeEvent(object sender, ComponentDataEventArgs e)
        {
            // Only LCEventData with code 29700 is handled; every other instrument event is
            // ignored.
            Agilent.LabDeviceToolkit.IO.LCEventData data = e.Data as Agilent.LabDeviceToolkit.IO.LCEventData;
            if (data != null && data.CodeNumber == 29700)
            {
                DoInvokeMethod(delegate
                                {
                                    // While the calibration plate step for drawer 2 is active, a
                                    // drawer event that finds the drawer present re-applies the
                                    // calibration plate type at 2,2, first remembering the
                                    // previous configuration as
                                    // PerformStepConfigureCalibrationPlate does. The presence
                                    // check runs first in the condition, so the cached flag is
                                    // refreshed on every matching event.
                                    if (this.IsCurrentDrawerPresent() && this.currentContainerType == ContainerType.CalibrationPlate && currentDrawer == 2)
                                    {
                                        string oldPlateConfigAtCalibrationPlatePosition;
                                        LCReplyData result = this.GetPlateConfigAtCalibrationPlatePosition(out oldPlateConfigAtCalibrationPlatePosition);
                                        if (result != null && result.IsAcceptedCommand)
                                        {
                                            this.previousPlateConfigAtCalibrationPlatePosition = oldPlateConfigAtCalibrationPlatePosition;
                                            result = this.SetCalibrationPlateConfiguration();
                                        }
                                    }

                                    // The start button is re-evaluated on every matching event,
                                    // even when no plate configuration was written.
                                    startButton.Enabled = CanEnableStartButton();
                                });
            }
        }

        /// <summary>
        /// Executes the calibration function on the instrument.
        /// </summary>
        /// <param name="drawer">
        /// One of 1, 2, 3, or 100 for calibration plate.
        /// </param>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        /// <param name="succeededEventHandler">
        /// Event handler which is called in case of yielding a Calibration Data event.
        /// </param>
        private void ExecuteCalibration(int drawer, TaskListProcedureStepData.ProcedureEventArgs e, EventHandler succeededEventHandler)
        {
            // The drawer number goes into the measure command. The call waits up to 300000 ms
            // (five minutes) for one of three events, and the callback sorts the outcome.
            this.AfracoSendCommandAsynchronous(string.Format("ROBOT:SERVICE:MEASURE {0}", drawer), 300000, new[] { "29525", "29526", "29527" }, replyEventArgs =>
            {
                LCReplyData replyData = replyEventArgs.ReplyData;
                LCEventData eventData = replyData == null ? null : replyData.AdditionalLabDeviceData as LCEventData; // might be only a continued received event
                // A missing reply, a timeout, or an accepted command that came back without an
                // event are all reported as a timeout error. The step is finalised as failed and
                // the unsaved flag is cleared.
                if ((replyData == null || replyData.Type == LCReplyData.ReplyType.ReplyTimeout) || (replyData.IsAcceptedCommand && eventData == null))
                {
                    this.isCalibrationValuesUnsaved = false;
                    this.FinalizeProcedureStep(e.StepData, false, false);
                    DoInvokeMethod(delegate
                    {
                        this.startButton.Enabled = true;
                        this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessage, Strings.ErrorTimeout));
                    });
                }
                else if (!replyData.IsAcceptedCommand)
                {
                    DoInvokeMethod(delegate
                    {
                        this.startButton.Enabled = true;
                        this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code));
                    });
                }
                else
                {
                    switch (eventData.CodeNumber)
                    {
                        case 29525:    // command complete, Calibration Data
                            // A completed measurement marks values as unsaved, so CanClose will
                            // warn until a store step runs.
                            this.isCalibrationValuesUnsaved = true;
                            if (succeededEventHandler != null)
                            {
                                succeededEventHandler(this, new EventArgs());
                            }

                            break;
                        case 29526:    // command not complete, Calibration
                        case 29527:
                            // An incomplete result is accepted once for the calibration plate
                            // (drawer 100): the rerun flag is set and the step succeeds. For
                            // example, a first 29526 for drawer 100 continues the procedure, while
                            // 29526 for drawer 1, or a second one for drawer 100, ends with an
                            // error.
                            if ((drawer == 100) && !isRadiusCalibrationRerunRequired)
                            {
                                isRadiusCalibrationRerunRequired = true;
                                if (succeededEventHandler != null)
                                {
                                    succeededEventHandler(this, new EventArgs());
                                }
                            }
                            else
                            {
                                this.isCalibrationValuesUnsaved = false;
                                this.FinalizeProcedureStep(e.StepData, false, false);
                                DoInvokeMethod(delegate
                                {
                                    this.startButton.Enabled = true;
                                    this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, eventData.CodeDescriptionLocalized, eventData.Code));
                                });
                            }

                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Executes the needle calibration function on the instrument.
        /// </summary>
        /// <param name="e">
        /// ProcedureEventArgs for event.
        /// </param>
        /// <param name="succeededEventHandler">
        /// Event handler which is called in case of yielding a Calibration Data event.
        /// </param>
        private void ExecuteNeedleCalibration(TaskListProcedureStepData.ProcedureEventArgs e, EventHandler succeededEventHandler)
        {
            // Needle measurement with a fixed parameter list. It uses the same 300000 ms timeout
            // and event set as ExecuteCalibration.
            this.AfracoSendCommandAsynchronous("ROBOT:SERVICE:NEEDLE:MEASURE 2,2,2,1,1", 300000, new[] { "29525", "29526", "29527" }, replyEventArgs =>
            {
                LCReplyData replyData = replyEventArgs.ReplyData;
                LCEventData eventData = replyData == null ? null : replyData.AdditionalLabDeviceData as LCEventData; // might be only a continued received event
                // Same timeout and rejection handling as ExecuteCalibration.
                if ((replyData == null || replyData.Type == LCReplyData.ReplyType.ReplyTimeout) || (replyData.IsAcceptedCommand && eventData == null))
                {
                    this.isCalibrationValuesUnsaved = false;
                    this.FinalizeProcedureStep(e.StepData, false, false);
                    DoInvokeMethod(delegate
                    {
                        this.startButton.Enabled = true;
                        this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessage, Strings.ErrorTimeout));
                    });
                }
                else if (!replyData.IsAcceptedCommand)
                {
                    DoInvokeMethod(delegate
                    {
                        this.startButton.Enabled = true;
                        this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code));
                    });
                }
                else
                {
                    switch (eventData.CodeNumber)
                    {
                        case 29525:    // command complete, Calibration Data
                            this.isCalibrationValuesUnsaved = true;
                            if (succeededEventHandler != null)
                            {
                                succeededEventHandler(this, new EventArgs());
                            }

                            break;
                        // Unlike the plate measurement, an incomplete needle result is never
                        // tolerated. It always clears the unsaved flag and fails the step.
                        case 29526:    // command not complete, Calibration
                        case 29527:
                            this.isCalibrationValuesUnsaved = false;
                            this.FinalizeProcedureStep(e.StepData, false, false);
                            DoInvokeMethod(delegate
                            {
                                this.startButton.Enabled = true;
                                this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, eventData.CodeDescriptionLocalized, eventData.Code));
                            });
                            break;
                    }
                }
            });
        }

        /// <summary>
        /// Sets the start button hint.
        /// </summary>
        /// <param name="text">
        /// The text to show.
        /// </param>
        private void SetStartButtonHint(string text)
        {
            // An empty text hides the label, and SetError with an empty string removes the
            // provider's icon. Passing text both shows the label and sets the icon to its left.
            startButtonHintLabel.Text = text;
            startButtonHintLabel.Visible = !string.IsNullOrEmpty(text);
            hintProvider.SetIconAlignment(this.startButtonHintLabel, ErrorIconAlignment.MiddleLeft);
            hintProvider.SetError(this.startButtonHintLabel, text);
        }

        /// <summary>
        /// Checks whether or not to the enable start button.
        /// </summary>
        /// <returns>
        /// The check result.
        /// </returns>
        protected override bool CanEnableStartButton()
        {
            // The hint is cleared first, so only the reason found by this call remains visible.
            SetStartButtonHint(string.Empty);

            // Reads the cached presence. Callers refresh it through IsCurrentDrawerPresent before
            // calling.
            bool checkResult = isCurrentDrawerPresent;
            if (checkResult)
            {
                // Correct and NotApplicable leave the result true. The two failing setups pick a
                // hint according to whether a calibration plate or tubes are expected.
                switch (this.GetContainerSetup())
                {
                    case ContainerSetup.ContainerMissing:

                        if (currentContainerType == ContainerType.CalibrationPlate)
                        {
                            SetStartButtonHint(Strings.HathiAutoRefCalibrationPlateMissing);
                        }
                        else
                        {
                            SetStartButtonHint(Strings.HathiAutoRefContainerMissing);
                        }

                        checkResult = false;
                        break;
                    case ContainerSetup.WrongContainer:

                        if (currentContainerType == ContainerType.CalibrationPlate)
                        {
                            SetStartButtonHint(Strings.HathiAutoRefCalibrationPlateMissing);
                        }
                        else
                        {
                            SetStartButtonHint(Strings.HathiAutoRefWrongContainerSetup);
                        }

                        checkResult = false;
                        break;
                }
            }
            else
            {
                SetStartButtonHint(Strings.HathiAutoRefDrawerMissing);
            }

            // The device is queried only when the local checks passed. A robot that is busy or
            // does not answer disables the button.
            if (checkResult)
            {
                checkResult = IsCalibrationRunning();
            }

            // The base class condition is always combined in, so it can still veto a button that
            // passed every check here.
            checkResult &= base.CanEnableStartButton();
            return checkResult;
        }

        /// <summary>
        /// Gets the container setup
        /// </summary>
        /// <returns>
        /// ContainerSetup enumeration value
        /// </returns>
        private ContainerSetup GetContainerSetup()
        {
            // With no active drawer (for example after drawer 3's Next), container checks are
            // skipped.
            if (currentDrawer == 0)
            {
                return ContainerSetup.NotApplicable;
            }

            if (hathiDevice == null)
            {
                hathiDevice = new HathiDevice(Instrument.DeviceDriver, ModuleUnderTest);
            }

            // Location 1 and 3 of the drawer are treated as the two ends and location 2 as the
            // centre.
            HathiDevice.BedLocation bedLocationPlateEnd1 = hathiDevice.GetBedLocationData(currentDrawer, 1);
            HathiDevice.BedLocation bedLocationPlateCenter = hathiDevice.GetBedLocationData(currentDrawer, 2);
            HathiDevice.BedLocation bedLocationPlateEnd2 = hathiDevice.GetBedLocationData(currentDrawer, 3);

            ContainerSetup containerSetupStatus;
            if (this.currentContainerType == ContainerType.CalibrationPlate)
            {
                // For the calibration plate, only the centre is checked. It must report the plate
                // name key equal to calibrationPlateType; anything else, including a null
                // location, counts as missing.
                containerSetupStatus = bedLocationPlateCenter != null && calibrationPlateType == bedLocationPlateCenter.PlateNameKeyFromController ? ContainerSetup.Correct : ContainerSetup.ContainerMissing;
            }
            else
            {
                // For tubes, both end locations need a serial. If either is missing the setup is
                // ContainerMissing.
                containerSetupStatus = (string.IsNullOrEmpty(bedLocationPlateEnd1.Serial) || string.IsNullOrEmpty(bedLocationPlateEnd2.Serial)) ? ContainerSetup.ContainerMissing : ContainerSetup.Correct;
                if (containerSetupStatus == ContainerSetup.Correct)
                {
                    // With both ends present, the setup is wrong if the centre holds something
                    // (only outside arm adjustment mode) or both ends report the same serial. For
                    // example, ends "A" and "A" give WrongContainer, while ends "A" and "B" with
                    // an empty centre give Correct.
                    containerSetupStatus = ((!this.IsArmAdjustmentMode && !string.IsNullOrEmpty(bedLocationPlateCenter.Serial)) || bedLocationPlateEnd1.Serial == bedLocationPlateEnd2.Serial) ? ContainerSetup.WrongContainer : ContainerSetup.Correct;
                }
            }

            return containerSetupStatus;
        }

        /// <summary>
        /// Determines whether the current drawer is enabled.
        /// </summary>
        /// <returns>
        /// True if enabled otherwise false.
        /// </returns>
        private bool IsCurrentDrawerPresent()
        {
            // Drawer 0 returns true without updating the cached flag.
            if (this.currentDrawer == 0)
            {
                return true;
            }

            if (hathiDevice == null)
            {
                hathiDevice = new HathiDevice(Instrument.DeviceDriver, ModuleUnderTest);
            }

            // The fresh result is cached for CanEnableStartButton as well as returned.
            isCurrentDrawerPresent = hathiDevice.IsDrawerPresent(this.currentDrawer);
            return isCurrentDrawerPresent;
        }

        /// <summary>
        /// Determines whether the adapter is mounted at the current position.
        /// </summary>
        /// <returns>
        /// <c>True</c> if adapter is mounted otherwise <c>false</c>.
        /// </returns>
        private bool IsAdapterMountedAtCurrentPosition()
        {
            return true;
        }

        /// <summary>
        /// Queries the ready state of the robot service.
        /// </summary>
        /// <returns>
        /// True if the robot service answered and is not busy, otherwise false.
        /// </returns>
        private bool IsCalibrationRunning()
        {
            // Sends the ready query with a zero timeout and no events. It returns true only when
            // the reply is accepted and its text does not contain "RobotServiceBusy"; a null or
            // rejected reply returns false.
            LCReplyData replyData = this.AfracoSendCommand("~RDY?", 0, null);
            if (replyData != null && replyData.IsAcceptedCommand)
            {
                return !replyData.Reply.Contains("RobotServiceBusy");
            }

            return false;
        }

        /// <summary>
        /// Handles the error condition.
        /// </summary>
        /// <param name="canClose">
        /// Value indicating whether the test can be closed or not.
        /// </param>
        /// <param name="procedureStepData">
        /// ProcedureStepData instance.
        /// </param>
        /// <param name="errorMessage">
        /// String containing the error message text.
        /// </param>
        private void HandleError(bool canClose, TaskListProcedureStepData procedureStepData, string errorMessage)
        {
            // The flag is stored for CanClose, which returns it when the base class refuses to
            // close.
            this.canClose = canClose;

            // The disable is queued with BeginInvoke, so it runs after the current UI work. That
            // includes the Enabled = true that callers set just before calling this method, so the
            // button ends up disabled.
            this.BeginInvoke(
                new MethodInvoker(
                    delegate
                        {
                            this.startButton.Enabled = false;
                        }));

            base.HandleError(procedureStepData, errorMessage);
        }

        /// <summary>
        /// Handles the procedure canceled by user.
        /// </summary>
        /// <param name="canClose">
        /// Value indicating whether the test can be closed or not.
        /// </param>
        /// <param name="procedureStepData">
        /// ProcedureStepData instance.
        /// </param>
        /// <param name="message">
        /// String containing the caption message.
        /// </param>
        protected void HandleAbortedByUser(bool canClose, TaskListProcedureStepData procedureStepData, string message)
        {
            // All UI and result updates run through DoInvokeMethod. An empty message clears the
            // hint box; any other message is shown with an exclamation icon.
            this.DoInvokeMethod(
                delegate
                {
                    if (string.IsNullOrEmpty(message))
                    {
                        this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                    }
                    else
                    {
                        this.SetHintBoxProperties(message, MessageBoxIcon.Exclamation);
                    }

                    procedureStepData.State = ViewState.AbortedByUser;

                    // Result values are created before the status is set to aborted, and the LRS
                    // file is updated last so it holds both.
                    this.CreateTestResultValues(true);
                    this.Test.TestResult.SET_TESTSTATUS = TESTSTATUS.AbortedbyUser;
                    this.UpdateLRSFile();
                });
        }

        /// <summary>
        /// Stores the calibration values in the test result.
        /// </summary>
        /// <param name="resultValueNameState">
        /// Calibration state value name to store.
        /// </param>
        /// <param name="resultValueNameStatistics">
        /// Calibration data statistics to store.
        /// </param>
        /// <param name="resultValueNamePosition">
        /// Calibration data positions to store.
        /// </param>
        private void StoreCalibrationValuesInTestResult(string resultValueNameState, string resultValueNameStatistics, string resultValueNamePosition)
        {
            // Each of the three queries adds one hidden value only when its reply is accepted. A
            // failed query simply leaves its entry out.
            LCReplyData stateReplyData = this.AfracoSendCommand("LIST \"ROBOTCALIB_STATE\"", 0, null);
            if (stateReplyData != null && stateReplyData.IsAcceptedCommand)
            {
                string state = string.Empty;

                if (stateReplyData.AdditionalLabDeviceData != null)
                {
                    LCListData stateListData = stateReplyData.AdditionalLabDeviceData as LCListData;
                    if (stateListData != null)
                    {
                        foreach (LCListDataRecord record in stateListData.Data)
                        {
                            foreach (string stateValue in record.Values)
                            {
                                if (!(string.IsNullOrEmpty(stateValue)))
                                {
                                    // Each non-empty value goes in square brackets on its own
                                    // line. For example the values "a", "" and "b" become "[a]",
                                    // newline, "[b]" once the trailing newline is trimmed below.
                                    state = state + string.Format("[{0}]{1}", stateValue, Environment.NewLine);
                                }
                            }
                        }
                    }
                }

                // TrimEnd with the newline characters removes only the trailing line break left by
                // the last value.
                this.hiddenResultValues.Add(resultValueNameState, state.TrimEnd(Environment.NewLine.ToCharArray()));
            }

            // If the underscore-style list name is rejected, the colon-separated name is tried. A
            // null reply gets no second attempt.
            LCReplyData statisticsReplyData = this.AfracoSendCommand("LIST \"ROBOTCALIB_RM_STAT_PHYS\"", 0, null);
            if (statisticsReplyData != null && !statisticsReplyData.IsAcceptedCommand)
            {
                statisticsReplyData = this.AfracoSendCommand("LIST \"ROBOTCALIB:RM:STAT:PHYS\"", 0, null);
            }

            if (statisticsReplyData != null && statisticsReplyData.IsAcceptedCommand)
            {
                string statistics = string.Empty;

                if (statisticsReplyData.AdditionalLabDeviceData != null)
                {
                    LCListData statListData = statisticsReplyData.AdditionalLabDeviceData as LCListData;
                    if (statListData != null)
                    {
                        foreach (LCListDataRecord record in statListData.Data)
                        {
                            foreach (string statValue in record.Values)
                            {
                                if (!(string.IsNullOrEmpty(statValue)))
                                {
                                    statistics = statistics + string.Format("[{0}]{1}", statValue, Environment.NewLine);
                                }
                            }
                        }
                    }
                }

                this.hiddenResultValues.Add(resultValueNameStatistics, statistics.TrimEnd(Environment.NewLine.ToCharArray()));
            }

            // Same fallback between the two list name styles for the position data.
            LCReplyData positionsReplyData = this.AfracoSendCommand("LIST \"ROBOTCALIB_RM_POS_PHYS\"", 0, null);
            if (positionsReplyData != null && !positionsReplyData.IsAcceptedCommand)
            {
                positionsReplyData = this.AfracoSendCommand("LIST \"ROBOTCALIB:RM:POS:PHYS\"", 0, null);
            }

            if (positionsReplyData != null && positionsReplyData.IsAcceptedCommand)
            {
                string positions = string.Empty;

                if (positionsReplyData.AdditionalLabDeviceData != null)
                {
                    LCListData posListData = positionsReplyData.AdditionalLabDeviceData as LCListData;
                    if (posListData != null)
                    {
                        foreach (LCListDataRecord record in posListData.Data)
                        {
                            foreach (string posValue in record.Values)
                            {
                                if (!(string.IsNullOrEmpty(posValue)))
                                {
                                    positions = positions + string.Format("[{0}]{1}", posValue, Environment.NewLine);
                                }
                            }
                        }
                    }
                }

                this.hiddenResultValues.Add(resultValueNamePosition, positions.TrimEnd(Environment.NewLine.ToCharArray()));
            }
        }

        /// <summary>
        /// Stores the Arm adjustment data in the test result.
        /// </summary>
        /// <param name="resultNameList">
        /// List response value name to store.
        /// </param>
        /// <param name="resultValueName">
        /// Adjustment data value name to store.
        /// </param>
        /// <param name="listData">
        /// List data value.
        /// </param>
        /// <param name="adjustmentData">
        /// Adjustment data to store.
        /// </param>
        private void StoreAdjustmentDataInTestResult(string resultNameList, string resultValueName, string listData, HathiArmAdjustmentDataProvider.AdjustmentData adjustmentData)
        {
            // The raw list text is stored first with trailing newlines removed. It is stored even
            // when no adjustment data is available.
            this.hiddenResultValues.Add(resultNameList, listData.TrimEnd(Environment.NewLine.ToCharArray()));
            if (adjustmentData == null)
            {
                // A null data object is stored as a fixed text so the result entry still exists.
                this.hiddenResultValues.Add(resultValueName, "No data available");
            }
            else
            {
                // Builds a block of text: a validity line, a blank line, "Values:" followed by one
                // "location: value mm" line per screw, then a blank line and "Washers:" with one
                // line per screw. Washer counts use the invariant culture.
                string data = "Valid: " + (adjustmentData.IsValid ? "Yes" : "No") + Environment.NewLine;
                data = data + Environment.NewLine + "Values:" + Environment.NewLine;
                foreach (HathiArmAdjustmentDataProvider.ScrewLocation location in adjustmentData.Values.Keys)
                {
                    data += string.Format("{0}: {1} mm", location.ToString(), adjustmentData.Values[location]);
                    data += Environment.NewLine;
                }

                data = data + Environment.NewLine + "Washers:" + Environment.NewLine;
                foreach (HathiArmAdjustmentDataProvider.ScrewLocation location in adjustmentData.Washers.Keys)
                {
                    data += string.Format("{0}: {1}", location.ToString(), adjustmentData.Washers[location].ToString(CultureInfo.InvariantCulture));
                    data += Environment.NewLine;
                }

                this.hiddenResultValues.Add(resultValueName, data.TrimEnd(Environment.NewLine.ToCharArray()));
            }
        }

        #region Robot commands

        /// <summary>
        /// Zeroes the calibration values. It waits up to 10000 ms for event 29525, the same
        /// completion code the measurements report.
        /// </summary>
        private LCReplyData ClearCalibrationValues()
        {
            return this.AfracoSendCommand("ROBOT:SERVICE:CALIB:ZERO", 10000, new[] { "29525" });
        }

        /// <summary>
        /// Sets canClose before sending, so a later refusal by the base class still lets CanClose
        /// report true.
        /// </summary>
        private LCReplyData SetServiceModeOn()
        {
            canClose = true;
            return this.AfracoSendCommand("ROBOT:SERVICE:ON", 10000, new[] { "29581" });
        }

        private LCReplyData SetServiceModeOff()
        {
            canClose = true;
            return this.AfracoSendCommand("ROBOT:SERVICE:OFF", 10000, new[] { "29580" });
        }

        /// <summary>
        /// The unsaved flag is cleared before the store command is sent, so CanClose stops warning
        /// from this point on.
        /// </summary>
        private LCReplyData StoreCalibrationDataOnDevice()
        {
            this.isCalibrationValuesUnsaved = false;
            return this.AfracoSendCommand("ROBOT:SERVICE:CALIB:STORE", 0, new[] { "29525" });
        }

        private LCReplyData StoreNeedleCalibrationDataOnDevice()
        {
            this.isCalibrationValuesUnsaved = false;
            return this.AfracoSendCommand("ROBOT:SERVICE:NEEDLE:CALIB:STORE", 0, new[] { "29525" });
        }

        /// <summary>
        /// Writes the calibration plate type at address 2,2, the same address read by
        /// GetPlateConfigAtCalibrationPlatePosition and restored by
        /// SetPlateConfigAtCalibrationPlatePosition.
        /// </summary>
        private LCReplyData SetCalibrationPlateConfiguration()
        {
            return this.AfracoSendCommand(string.Format("BED:PLATE:SET 2,2,\"{0}\"", calibrationPlateType), 0, null);
        }

        private LCReplyData SetPlateConfigAtCalibrationPlatePosition(string plateType)
        {
            return this.AfracoSendCommand(string.Format("BED:PLATE:SET 2,2,\"{0}\"", plateType), 0, null);
        }

        /// <summary>
        /// The plate type is the reply's string parameter at index 2 when the query is accepted.
        /// Otherwise the out value is empty, and the reply is returned so callers can check it.
        /// </summary>
        private LCReplyData GetPlateConfigAtCalibrationPlatePosition(out string plateType)
        {
            LCReplyData result = this.AfracoSendCommand("BED:PLATE:ACT? 2,2", 0, null);
            plateType = result != null && result.IsAcceptedCommand ? result.GetStringParam(2) : string.Empty;
            return result;
        }

        private void SendHome(TaskListProcedureStepData.ProcedureEventArgs e)
        {
            LCReplyData replyData = this.AfracoSendCommand("ROBOT:HOME", 0, null);
            if (!replyData.IsAcceptedCommand)
            {
                this.FinalizeProcedureStep(e.StepData, false, false);
                DoInvokeMethod(delegate
                {
                    this.startButton.Enabled = true;
                    this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessageAndErrorCode, replyData.CodeDescriptionLocalized, replyData.Code));
                });
                return;
            }

            WaitForDeviceEvent(
                new[] { 34215 },
                new string[] { string.Empty, string.Empty },
                30000,
                delegate(object dummy, EventDataArgs eventDataArgs)
                {
                    this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, helpContent);
                    e.StepData.State = ViewState.UserInteraction;
                    WaitForNextButtonPressed(delegate
                    {
                        this.FinalizeProcedureStep(e.StepData, true, true);
                    });
                },
                delegate
                {
                    this.FinalizeProcedureStep(e.StepData, false, false);
                    DoInvokeMethod(delegate
                    {
                        this.startButton.Enabled = true;
                        this.HandleError(true, e.StepData, string.Format(Strings.StatusErrorWithMessage, Strings.ErrorTimeout));
                    });
                });
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Commands go to the device's AfracoModule when there is one. Otherwise, including before
        /// hathiDevice exists, they go to the module under test.
        /// </summary>
        private LCReplyData AfracoSendCommand(string command, int timeoutMS, params string[] events)
        {
            if (this.hathiDevice == null || this.hathiDevice.AfracoModule == null)
            {
                return base.SendCommand(this.ModuleUnderTest, command, timeoutMS, events);
            }

            return base.SendCommand(this.hathiDevice.AfracoModule, command, timeoutMS, events);
        }

        /// <summary>
        /// Asynchronous counterpart with the same routing rule. The callback is handed on
        /// unchanged.
        /// </summary>
        private void AfracoSendCommandAsynchronous(string command, int timeoutMS, string[] events, Action<ReplyEventArgs> callback)
        {
            if (this.hathiDevice == null || this.hathiDevice.AfracoModule == null)
            {
                base.SendCommandAsynchronous(ModuleUnderTest, command, timeoutMS, events, callback);
                return;
            }

            base.SendCommandAsynchronous(this.hathiDevice.AfracoModule, command, timeoutMS, events, callback);
        }

        /// <summary>
        /// Walks the whole control tree below the parent. Combo boxes are set up, and every other
        /// control is searched recursively for nested combo boxes.
        /// </summary>
        private void InitializeComboBoxes(Control parent)
        {
            foreach (Control ctrl in parent.Controls)
            {
                if (ctrl is ComboBox)
                {
                    InitializeComboBox(ctrl as ComboBox);
                }
                else
                {
                    InitializeComboBoxes(ctrl);
                }
            }
        }

        private void InitializeComboBox(ComboBox comboBox)
        {
            // Each combo box gets the two choices No and Yes, with No selected.
            comboBox.Items.Clear();
            comboBox.Items.Add(Strings.No);
            comboBox.Items.Add(Strings.Yes);
            comboBox.SelectedIndex = 0;
            // The handler is attached only after SelectedIndex is set, so the initial selection
            // does not trigger a rebuild of the steps.
            comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
        }

        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any change of a choice rebuilds the whole step list from scratch.
            InitializeProcedureSteps();
        }

        #endregion

        /// <summary>
        /// Initializes (new) procedure steps.
        /// </summary>
        protected override void InitializeProcedureSteps()
        {
            // disable start button
            startButton.Enabled = false;
            // Rebuilding resets the UI: the start button is disabled and the hint box is cleared
            // before the lists are emptied.
            SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

            // clear list
            procedureSteps.Clear();
            resultValues.Clear();
            hiddenResultValues.Clear();
            emfCountersForReset.Clear();

            // Arm adjustment mode starts with the washer preparation step. Every mode then moves
            // the arm home and enters service mode.
            if (IsArmAdjustmentMode)
            {
                procedureSteps.AddStep(Strings.HathiAutoRefStepPreparation, string.Empty, this.PerformStepRemoveExistingWashers);
            }

            // enter service mode
            procedureSteps.AddStep(Strings.EnterServiceMode, string.Empty, this.PerformMoveArmHomeAndEnterServiceMode);

            // Example: non-arm, plate-based kind gives enter service mode, configure plate, radius
            // calibration, configure and calibrate drawers 1 to 3, store values, then the needle
            // steps and leave service mode. Arm adjustment mode gives preparation, enter service
            // mode, drawer 1, drawer 3, store, leave service mode and show adjustment data.
            if (this.calibrationKind != HathiAutoReferencingConfigUI.CalibrationKindType.NeedleCalibrationOnly)
            {
                if (!this.IsArmAdjustmentMode && this.calibrationKind == HathiAutoReferencingConfigUI.CalibrationKindType.WithCalibrationPlate)
                {
                    // configure plate at drawer 2 position
                    // perform radius calibration
                    procedureSteps.AddStep(Strings.HathiAutoRefStepConfigureCalibrationPlate, Strings.HathiAutoRefStepConfigureCalibrationPlateHint, PerformStepConfigureCalibrationPlate);
                    procedureSteps.AddStep(Strings.HathiAutoRefStepCalibrateCalibratonPlate, Strings.HathiAutoRefPleaseWaitUntilFinished, PerformRadiusCalibration);
                }

                // configure empty tubes in drawer 1
                // perform calib
                procedureSteps.AddStep(Strings.HathiAutoRefStepConfigureDrawer1, Strings.HathiAutoRefStepConfigureDrawer1Hint, PerformStepConfigureDrawer1);
                procedureSteps.AddStep(Strings.HathiAutoRefStepCalibrateDrawer1, Strings.HathiAutoRefPleaseWaitUntilFinished, PerformCalibrationDrawer1);

                // configure empty tubes in drawer 2
                // perform calib
                if (!this.IsArmAdjustmentMode)
                {
                    // Drawer 2 is skipped in arm adjustment mode, so that procedure measures only
                    // drawers 1 and 3.
                    procedureSteps.AddStep(Strings.HathiAutoRefStepConfigureDrawer2, Strings.HathiAutoRefStepConfigureDrawer2Hint, PerformStepConfigureDrawer2);
                    procedureSteps.AddStep(Strings.HathiAutoRefStepCalibrateDrawer2, Strings.HathiAutoRefPleaseWaitUntilFinished, PerformCalibrationDrawer2);
                }

                // configure empty tubes in drawer 3
                // perform calib
                procedureSteps.AddStep(Strings.HathiAutoRefStepConfigureDrawer3, Strings.HathiAutoRefStepConfigureDrawer3Hint, PerformStepConfigureDrawer3);
                procedureSteps.AddStep(Strings.HathiAutoRefStepCalibrateDrawer3, Strings.HathiAutoRefPleaseWaitUntilFinished, PerformCalibrationDrawer3);

                // store values on device
                procedureSteps.AddStep(Strings.HathiAutoRefStepStoreValues, Strings.HathiAutoRefStepStoreValuesHint, PerformStoreCalibrationValues);

                if (!this.IsArmAdjustmentMode && procedureSteps.IsAnyStepPending && emfCountersForReset.Count > 0)
                {
                    // reset EMF counters
                    procedureSteps.AddStep(Strings.HoudiniMaintenanceResetEMFCounters, string.Empty, PerformResetEMFCounters);
                }
            }

            // Needle steps follow the plate-based kind outside arm adjustment mode, or the
            // needle-only kind on a device with a sampler. Needle-only does not re-add the plate
            // configuration step.
            if ((!this.IsArmAdjustmentMode && this.calibrationKind == HathiAutoReferencingConfigUI.CalibrationKindType.WithCalibrationPlate) || (this.calibrationKind == HathiAutoReferencingConfigUI.CalibrationKindType.NeedleCalibrationOnly && isDeviceWithSampler))
            {
                if (this.calibrationKind != HathiAutoReferencingConfigUI.CalibrationKindType.NeedleCalibrationOnly)
                {
                    // configure calibration plate
                    procedureSteps.AddStep(Strings.HathiAutoRefStepConfigureCalibrationPlateNeedle, Strings.HathiAutoRefStepConfigureCalibrationPlateHint, PerformStepConfigureCalibrationPlate);
                }

                // perform needle calib
                procedureSteps.AddStep(Strings.HathiAutoRefStepCalibrateCalibratonPlate, Strings.HathiAutoRefPleaseWaitUntilFinished, PerformNeedleCalibration);

                // store values on device
                procedureSteps.AddStep(Strings.HathiAutoRefStepStoreNeedleValues, Strings.HathiAutoRefStepStoreValuesHint, PerformStoreNeedleCalibrationValues);
            }

            // leave service mode
            procedureSteps.AddStep(Strings.LeaveServiceMode, string.Empty, this.PerformLeaveServiceMode);

            if (this.IsArmAdjustmentMode)
            {
                procedureSteps.AddStep(Strings.HathiAutoRefStepShowArmAdjustmentData, string.Empty, PerformShowArmAdjustmentData);
            }

            // The base class is called last, after the list is complete.
            base.InitializeProcedureSteps();
        }

        /// <summary>
        /// Checks, if test can be closed.
        /// Shows a message box if there are unsaved calibration values.
        /// </summary>
        /// <returns>
        /// Boolean value: True or False
        /// True: Can close test
        /// False: Don't close test
        /// </returns>
        public override bool CanClose()
        {
            // Outside arm adjustment mode, unsaved measured values trigger a Yes/No question with
            // No as the default button. Answering No keeps the test open.
            if (!IsArmAdjustmentMode && isCalibrationValuesUnsaved)
            {
                if (MessageBox.Show(this, Strings.HathiAutoRefLooseCalibrationValues, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }
            }

            // When the base class allows closing, the drawer handler is detached and the enclosure
            // value and plate configuration are restored if they were saved. The robot then leaves
            // service mode and is sent home, without checking either reply.
            if (base.CanClose())    // restore original module state
            {
                if (this.Instrument != null)
                {
                    this.Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(this.Instrument_HandleDrawerChangeEvent);
                }

                if (this.oldEnclosureValue != -1)
                {
                    this.hathiDevice.SetEnclosureValue(this.oldEnclosureValue);
                }

                if (this.previousPlateConfigAtCalibrationPlatePosition != null)
                {
                    this.SetPlateConfigAtCalibrationPlatePosition(this.previousPlateConfigAtCalibrationPlatePosition);
                }

                this.SetServiceModeOff();
                this.AfracoSendCommand("ROBOT:HOME", 0, null);

                return true;
            }

            // If the base class refuses, the canClose field decides, as last set by HandleError or
            // the service mode commands.
            return canClose;
        }

        /// <summary>
        /// Disposes the designer components container before the base class disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Auto generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HathiAutoReferencingUI));
            this.hintProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.startButtonHintLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.rightSidePanel.SuspendLayout();
            this.hintBox.SuspendLayout();
            this.hintBackgroundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.procedureGroupBox.SuspendLayout();
            this.confirmationBox.SuspendLayout();
            this.confirmationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.confirmationPictureBox)).BeginInit();
            this.leftPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.hintProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            // 
            // rightSidePanel
            // 
            resources.ApplyResources(this.rightSidePanel, "rightSidePanel");
            // 
            // hintBox
            // 
            resources.ApplyResources(this.hintBox, "hintBox");
            // 
            // hintBackgroundPanel
            // 
            resources.ApplyResources(this.hintBackgroundPanel, "hintBackgroundPanel");
            // 
            // hintLabel
            // 
            resources.ApplyResources(this.hintLabel, "hintLabel");
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.startButtonHintLabel);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.SetChildIndex(this.startButton, 0);
            this.groupBox3.Controls.SetChildIndex(this.statusBox, 0);
            this.groupBox3.Controls.SetChildIndex(this.StatusLabel, 0);
            this.groupBox3.Controls.SetChildIndex(this.startButtonHintLabel, 0);
            // 
            // statusBox
            // 
            resources.ApplyResources(this.statusBox, "statusBox");
            this.statusBox.ShowCombinedModules = true;
            // 
            // StatusLabel
            // 
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel2, "panel2");
            // 
            // procedureGroupBox
            // 
            resources.ApplyResources(this.procedureGroupBox, "procedureGroupBox");
            // 
            // procedureView
            // 
            resources.ApplyResources(this.procedureView, "procedureView");
            // 
            // confirmationBox
            // 
            resources.ApplyResources(this.confirmationBox, "confirmationBox");
            // 
            // confirmationPanel
            // 
            resources.ApplyResources(this.confirmationPanel, "confirmationPanel");
            // 
            // taskSelectionGroupBox
            // 
            resources.ApplyResources(this.taskSelectionGroupBox, "taskSelectionGroupBox");
            // 
            // instrumentControlGroupBox
            // 
            resources.ApplyResources(this.instrumentControlGroupBox, "instrumentControlGroupBox");
            // 
            // leftPanel
            // 
            resources.ApplyResources(this.leftPanel, "leftPanel");
            // 
            // hintProvider
            // 
            this.hintProvider.ContainerControl = this;
            resources.ApplyResources(this.hintProvider, "hintProvider");
            // 
            // startButtonHintLabel
            // 
            resources.ApplyResources(this.startButtonHintLabel, "startButtonHintLabel");
            this.startButtonHintLabel.Name = "startButtonHintLabel";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel3);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = Images.warning32;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "HathiAutoReferencingUI";
            this.ShowTaskSelectionArea = false;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.rightSidePanel.ResumeLayout(false);
            this.hintBox.ResumeLayout(false);
            this.hintBackgroundPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hintPictureBox)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.procedureGroupBox.ResumeLayout(false);
            this.confirmationBox.ResumeLayout(false);
            this.confirmationPanel.ResumeLayout(false);
            this.confirmationPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.confirmationPictureBox)).EndInit();
            this.leftPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.hintProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
