/*
 * Runs a three-step procedure in a task-list UI: preparation, cleaning and finalization.
 * Preparation checks that the door is closed, then switches the interior light and BCR cleaning
 * mode on through the shared device object. Cleaning shows a modal dialog of nine instruction
 * bullets. Finalization switches cleaning mode off, then the light. The device object is created
 * when the UI reports it is initialized. Each step ends through the base FinalizeProcedureStep,
 * except a dismissed cleaning dialog, which records an abort and updates the LRS file.
 */
using Agilent.LabDeviceToolkit.LC.TaskList;
using static Agilent.LabDeviceToolkit.LC.TaskList.ProcedureView;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using static Agilent.LabDeviceToolkit.LC.TaskList.TaskListProcedureStepData;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// BCR cleaning with layered user instructions
    /// </summary>
    public partial class BCRCleaningToolUI : TaskListUI, ITestClosing, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Created at most once, in the UIInitialized handler, because it needs Instrument and
        /// ModuleUnderTest; the step handlers assume it is set.
        /// </summary>
        private HoudiniDevice houdiniDevice;
        /// <summary>
        /// Holds the last abort or error message shown to the user; starts empty rather than null.
        /// </summary>
        private string errorMessage;

        public BCRCleaningToolUI()
        {
            this.InitializeComponent();

            this.errorMessage = string.Empty;

            // Setup waits for UIInitialized so the instrument is available; the steps are built
            // only after the device object exists.
            UIInitialized += (a, b) =>
            {
                this.HasTestResult = true;
                this.EnsureThatTestResultBlockExists();

                // Solenoid valve device
                if (this.houdiniDevice == null)
                {
                    // The null check keeps a repeated UIInitialized from replacing a device object
                    // the steps already use.
                    this.houdiniDevice = new HoudiniDevice(this.Instrument.DeviceDriver, this.ModuleUnderTest);
                }

                this.InitializeProcedureSteps();
            };
        }

        #region Step handling

        /// <summary>
        /// async void, so the step runner does not wait on this handler; completion is reported
        /// only through FinalizeProcedureStep.
        /// </summary>
        private async void PerformStepPreparation(object sender, ProcedureEventArgs e)
        {
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, this.helpContent);
            e.StepData.State = ViewState.Processing;
            // Blocks until the door is closed or the user cancels; on cancel the device calls are
            // skipped and the step finalizes as failed.
            bool succeeded = EnsureDoorClosed();

            if (succeeded)
            {
                // The light is switched on before cleaning mode; the light call's outcome does not
                // affect success, only the cleaning-mode call does.
                this.houdiniDevice.DoSwitchIndoorLightOnOff(true);
                succeeded = await this.houdiniDevice.DoBCRCleaningOnOffAsync(true);
            }

            base.FinalizeProcedureStep(e.StepData, succeeded, true);
        }

        private void PerformStepCleaning(object sender, ProcedureEventArgs e)
        {
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, this.helpContent);
            // The state is None rather than Processing because the step waits on the user, not the
            // instrument.
            e.StepData.State = ViewState.None;

            BCRCleaningToolInstructionDialog dialog = new BCRCleaningToolInstructionDialog()
            {
                IsCancelButtonVisible = false,
            };
            {
                // Builds bullets 1 to 9, with resource keys "BCRCleaningInstruction1" through
                // "BCRCleaningInstruction9".
                for (int i = 1; i < 10; i++)
                {
                    // A ruler goes between bullets, so none precedes the first one.
                    if (i > 1)
                    {
                        dialog.AddHorizontalRuler(new Padding(35, 5, 10, 5));
                    }

                    var minTextWidth = this.GetMinTextWidth(i);
                    Figure figure = this.GetFigure(i);

                    // Bullets without a figure get a null bitmap and height 0 from the default
                    // Figure, giving a text-only bullet.
                    dialog.AddBullet(i, 35, null, 0, Strings.ResourceManager.GetString("BCRCleaningInstruction" + i.ToString(), System.Globalization.CultureInfo.CurrentUICulture), minTextWidth, figure.Bitmap, figure.Height);

                    var warning = Strings.ResourceManager.GetString(string.Format("BCRCleaningInstruction{0}Warning", i), System.Globalization.CultureInfo.CurrentUICulture);
                    // The warning resource is optional: GetString gives null for a missing key, so
                    // bullets without a warning add nothing.
                    if (!string.IsNullOrEmpty(warning))
                    {
                        // Warning bullets pass 0 as the number and use the warning sign with width
                        // 28 instead of a figure.
                        dialog.AddBullet(0, 35, HelpItems.WarningSign, 28, warning, minTextWidth, null, 0);
                    }
                }
            }

            dialog.Text = Strings.BCRCleaningStepCleaning;
            DialogResult dialogResult = dialog.ShowDialog(this);
            // The result is read before disposal, so releasing the dialog here does not lose the
            // user's choice.
            dialog.Dispose();
            // Any result other than OK, including closing the window, counts as a user abort.
            if (dialogResult != DialogResult.OK)
            {
                this.HandleAbortedByUser(true, e.StepData, ViewState.AbortedByUser, Strings.HathiReWetAbortedByUserMessage);
                // Returns without finalizing, so the step does not report success and the start
                // button is not clicked automatically.
                return;
            }

            base.FinalizeProcedureStep(e.StepData, true, true);
        }

        /// <summary>
        /// Bullet 7 gets 500 pixels because it is paired with a figure of height 120; every other
        /// bullet gets 450.
        /// </summary>
        int GetMinTextWidth(int index)
        {
            switch (index)
            {
                case 7: return 500;
                default: return 450;
            }
        }

        /// <summary>
        /// Only bullets 3, 4 and 7 have figures; for example, index 5 returns an empty Figure (null
        /// bitmap, height 0).
        /// </summary>
        Figure GetFigure(int index)
        {
            switch (index)
            {
                case 3: return new Figure() { Bitmap = HelpItems.BCRCleaning_Figure1, Height = 180 };
                case 4: return new Figure() { Bitmap = HelpItems.BCRCleaning_Figure2, Height = 180 };
                case 7: return new Figure() { Bitmap = HelpItems.BCRCleaning_Figure3, Height = 120 };
                default: return new Figure();
            }
        }

        private async void PerformStepFinalization(object sender, ProcedureEventArgs e)
        {
            this.SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Asterisk, this.helpContent);
            e.StepData.State = ViewState.Processing;
            // The door is checked again because the user opened the sampler during the cleaning
            // step.
            bool succeeded = EnsureDoorClosed();

            if (succeeded)
            {
                // This reverses the preparation order: cleaning mode is switched off before the
                // light.
                succeeded = await this.houdiniDevice.DoBCRCleaningOnOffAsync(false);

                if (succeeded)
                {
                    // The light is switched off only after cleaning mode is confirmed off, so a
                    // failed switch-off leaves the light on.
                    this.houdiniDevice.DoSwitchIndoorLightOnOff(false);
                }
            }

            base.FinalizeProcedureStep(e.StepData, succeeded, true);
        }
        #endregion

        #region Helper methods
        private enum ProcedureResult
        {
            /// <summary>
            /// Procedure step succeeded! Last step succeeded? All passed!
            /// </summary>
            Succeeded,

            /// <summary>
            /// Procedure step failed! Last step measured results failed (outside specification).
            /// </summary>
            Failed,

            /// <summary>
            /// Procedure step aborted due to known error, an error dialog is shown
            /// </summary>
            Error,

            /// <summary>
            /// Procedure step aborted by user action, an information dialog is shown
            /// </summary>
            Aborted,

            /// <summary>
            /// Undefined, unknown, unexpected behavior (error). No error dialog available!
            /// </summary>
            Undefined
        };

        /// <summary>
        /// Finalizes the procedure step. The doPerformStartButtonClick may not be available after calling this method!
        /// </summary>
        private void FinalizeProcedureStep(TaskListProcedureStepData procedureStepData, bool isSucceeded, bool doPerformStartButtonClick = true, string errorMessage = null)
        {
            this.FinalizeProcedureStep(procedureStepData, isSucceeded ? ViewState.OK : ViewState.Error, isSucceeded, doPerformStartButtonClick, errorMessage);
        }

        /// <summary>
        /// Finalizes the procedure step. The doPerformStartButtonClick may not be available after calling this method!
        /// </summary>
        private void FinalizeProcedureStep(TaskListProcedureStepData procedureStepData, ViewState viewState, bool isSucceeded, bool doPerformStartButtonClick = true, string errorMessage = null)
        {
            this.DoInvokeMethod(new MethodInvoker(() =>
            {
                procedureStepData.State = viewState;

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    this.SetHintBoxProperties(errorMessage, MessageBoxIcon.Error);
                }
                else
                {
                    this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                }

                base.startButton.Enabled = this.procedureSteps.IsAnyStepPending && (doPerformStartButtonClick || isSucceeded) && this.CanEnableStartButton();

                if (doPerformStartButtonClick)
                {
                    this.DoBeginInvokeMethod(new MethodInvoker(() =>
                    {
                        base.startButton.PerformClick();
                    }));
                }
            }));
        }

        /// <summary>
        /// Ensures that the door is closed. If its not closed UI asks user for action.
        /// A valid measurement cannot be performend when the door is not closed.
        /// </summary>
        /// <returns>false, if cancelled by user</returns>
        private bool EnsureDoorClosed()
        {
            // Polls the device property; each confirmation waits 500 ms before checking again, so
            // a door still open brings the prompt back.
            while (this.houdiniDevice.IsDoorOpened)
            {
                if (MessageBox.Show(this, Strings.MessageSamplersDoorOpenedPleaseClose, Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
                {
                    return false;
                }

                // Thread.Sleep blocks the calling thread, which for the step handlers is the UI
                // thread while the dialog is not shown.
                Thread.Sleep(500);
            }

            return true;
        }

        private void HandleError(bool canClose, TaskListProcedureStepData procedureStepData, string errorMessage)
        {
            this.canClose = canClose;
            this.BeginInvoke(new MethodInvoker(() =>
            {
                this.errorMessage = errorMessage;

                startButton.Enabled = false;
            }));

            base.HandleError(procedureStepData, errorMessage);
        }

        /// <summary>
        /// Marshals onto the UI thread so the hint box, step state and result file are changed
        /// together.
        /// </summary>
        protected void HandleAbortedByUser(bool canClose, TaskListProcedureStepData procedureStepData, ViewState viewState, string message)
        {
            this.DoInvokeMethod(new MethodInvoker(() =>
            {
                this.errorMessage = message;

                if (string.IsNullOrEmpty(message))
                {
                    this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);
                }
                else
                {
                    this.SetHintBoxProperties(message, MessageBoxIcon.Exclamation);
                }

                // The caller's view state is applied to the step, for example AbortedByUser from
                // the cleaning dialog.
                procedureStepData.State = viewState;

                // Builds the result table first, then overrides its status with AbortedbyUser
                // before the LRS file is written.
                this.CreateTestResultValues(true);

                this.Test.TestResult.SET_TESTSTATUS = Xml.TESTSTATUS.AbortedbyUser;
                this.UpdateLRSFile();
            }));
        }
        #endregion

        #region TaskListUI

        /// <summary>
        /// Resets every step and result collection so a repeated run does not duplicate steps or
        /// keep old results.
        /// </summary>
        protected override void InitializeProcedureSteps()
        {
            startButton.Enabled = false;
            this.SetHintBoxProperties(string.Empty, MessageBoxIcon.None);

            this.procedureSteps.Clear();
            this.resultValues.Clear();
            this.hiddenResultValues.Clear();
            this.emfCountersForReset.Clear();

            // Create and initialize procedure steps
            this.procedureSteps.AddStep(Strings.BCRCleaningStepPreparation, string.Empty, this.PerformStepPreparation);
            // Steps run in the order they are added: preparation, cleaning, finalization.
            this.procedureSteps.AddStep(Strings.BCRCleaningStepCleaning, string.Empty, this.PerformStepCleaning);
            this.procedureSteps.AddStep(Strings.BCRCleaningStepFinalization, string.Empty, this.PerformStepFinalization);

            // Initialize UI
            base.InitializeProcedureSteps();
        }

        /// <summary>
        /// Marks the test AbortedbyUser when no step exists or the first step never left
        /// ViewState.None, overriding the status the base computed.
        /// </summary>
        protected override void CreateTestResultValues(bool createTable, bool showStepErrorMessages = false)
        {
            base.CreateTestResultValues(createTable, showStepErrorMessages);

            if (this.procedureSteps == null || this.procedureSteps.Count == 0 || this.procedureSteps[0].State == ViewState.None)
            {
                this.Test.TestResult.SET_TESTSTATUS = Xml.TESTSTATUS.AbortedbyUser;
            }
        }

        public override bool CanClose()
        {
            // The LRS file is updated before the base decides, so it is written even if closing is
            // refused.
            this.UpdateLRSFile();
            return base.CanClose();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Frees designer components only on explicit disposal, then lets the base release the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// Pairs an optional bitmap with its display height for one instruction bullet; the
        /// defaults mean no figure.
        /// </summary>
        private class Figure
        {
            public System.Drawing.Bitmap Bitmap { get; set; } = null;
            public int Height { get; set; } = 0;
        }
    }
}
