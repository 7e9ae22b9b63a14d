using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Xml
{
    /// <summary>
    /// A user control that displays test set procedures defined as xml schema files.
    /// </summary>
    public class UIXMLProcedureView : UserControl, ILdtVisualStyleSupport
    {
        #region Private Members

        private TestProcedure currentTestProcedure = null;
        private TEST currentTestXML = null;
        private bool hasDataToShow = false;
        private UIMessageDialog currentVisibleDialog = null;
        private Font mProcedureGridFont;
        private LdtVisualStyle mVisualStyle;
        private IContainer components;
        internal ImageList imageListStatus;
        #endregion Private Members

        #region Delegates

        private delegate DialogResult ShowMessageBoxIconCall(string title, string prompt, UIMessageDialog.Icons iconToDisplay, UIMessageDialog.Buttons buttonsToShow);

        private delegate InputValueDescription ShowMessageBoxSingleValueInputCall(string title, string prompt, UIMessageDialog.Icons icontodisplay, UIMessageDialog.Buttons buttonsToShow, InputValueDescription valueInput);
        #endregion Delegates

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the UIXMLProcedureView class.
        /// </summary>
        public UIXMLProcedureView() {
            // The grid font is created before InitializeComponent so OnPaint has a font even if
            // the property is never set.
            mProcedureGridFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIXMLProcedureView));
            this.imageListStatus = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageListStatus
            // 
            this.imageListStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatus.ImageStream")));
            this.imageListStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStatus.Images.SetKeyName(0, "open.png");
            this.imageListStatus.Images.SetKeyName(1, "passed.png");
            this.imageListStatus.Images.SetKeyName(2, "warning.ico");
            this.imageListStatus.Images.SetKeyName(3, "failed.png");
            this.imageListStatus.Images.SetKeyName(4, "running.png");
            // 
            // UIXMLProcedureView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UIXMLProcedureView";
            this.ResumeLayout(false);
        }
        #endregion Construction and Destruction

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the UIXMLProcedureView has data to show.
        /// </summary>
        public bool HasDataToShow
        {
            get { return hasDataToShow; }
            private set
            {
                hasDataToShow = value;
                // Visibility always follows the data flag when set through this property.
                Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the font that is used in the text in the user control.
        /// </summary>
        public Font ProcedureGridFont
        {
            get { return mProcedureGridFont; }
            set { mProcedureGridFont = value; }
        }

        /// <summary>
        /// Gets the preferred width of the user control.
        /// </summary>
        public int PreferedWidth
        {
            get { return 0; }
        }
        #endregion Public Properties
        #region Public Methods
        /// <summary>
        /// Initializes the UIXMLProcedureView for the test run.
        /// </summary>
        /// <param name="testXML">TEST element.</param>
        /// <param name="testResults">TESTRESULT element with test results.</param>
        /// <param name="testProcedure">TestProcedure object.</param>
        public void Initialize(TEST testXML, TESTRESULT testResults, TestProcedure testProcedure) {
            if (this.InvokeRequired) {
                try {
                    this.Invoke(new ThreadSafeDelegates.InitializeCallRunMode(this.Initialize), new object[] { testXML, testResults, testProcedure });
                } catch (System.ObjectDisposedException) { }
                catch (System.InvalidOperationException) { }
            } else {
                RESULT testResult = null;
                // With several results only the last one, the newest run, is passed on.
                if (testResults != null && testResults.Count() > 0) {
                    testResult = testResults.Last();
                }


                this.Initialize(testXML, testResult, true, testProcedure,testResults);
            }
        }

        /// <summary>
        /// Initializes the UIXMLProcedureView with a certain result of a TEST element.
        /// </summary>
        /// <param name="testXML">TEST element to show in the procedure view.</param>
        /// <param name="resultIndex">Index of the result of the TEST element.</param>
        public void Initialize(TEST testXML, int resultIndex) {
            if (this.InvokeRequired) {
                try {
                    this.Invoke(new System.Action<TEST, int>(this.Initialize), new object[] { testXML, resultIndex });
                } catch (System.ObjectDisposedException) { }
                catch (System.InvalidOperationException) { }
            } else {
                RESULT result = null;
                // An index out of range or missing results leaves result null, so the view stays
                // empty instead of throwing.
                if (testXML != null && testXML.RESULTS != null && resultIndex >= 0 && resultIndex < testXML.RESULTS.Length) {
                    result = testXML.RESULTS[resultIndex];
                }

                this.Initialize(testXML, result, false, null,null);
            }
        }

        /// <summary>
        /// Resets the UIXMLProcedureView.
        /// </summary>
        public void Reset() {
            // The field is set directly, so Visible is left unchanged here; only Initialize
            // changes it through the property.
            hasDataToShow = false;
            currentTestXML = null;

            if (currentTestProcedure != null) {
                this.RemoveEventHandlersFromTestProcedure();
                currentTestProcedure = null;
            }

            currentVisibleDialog = null;
        }

        /// <summary>
        /// Shows a MessageBox with an icon.
        /// </summary>
        /// <param name="title">Title of the message box.</param>
        /// <param name="prompt">Prompt of the message box.</param>
        /// <param name="iconToDisplay">Icon to show in the message box.</param>
        /// <param name="buttonsToShow">Buttons to show in the message box.</param>
        /// <returns>Result of the message box.</returns>
        public DialogResult ShowMessageBoxIcon(string title, string prompt, UIMessageDialog.Icons iconToDisplay, UIMessageDialog.Buttons buttonsToShow) {
            UIMessageDialog messageBox = null;

            if (this.InvokeRequired) {
                try {
                    // The worker thread waits here until the operator answers on the UI thread;
                    // that blocking wait is how the procedure pauses on a step.
                    object result = this.Invoke(new ShowMessageBoxIconCall(this.ShowMessageBoxIcon), new object[] { title, prompt, iconToDisplay, buttonsToShow });
                    return (DialogResult)result;
                } catch (System.ObjectDisposedException) { }
                catch (System.InvalidOperationException) { }
            } else {
                messageBox = new UIMessageDialog();
                messageBox.Text = title;
                messageBox.SetIcon(iconToDisplay);
                messageBox.SetText(prompt);
                messageBox.SetButtons(buttonsToShow);

                // Hides Button in task bar to avoid loss of modality.
                messageBox.ShowInTaskbar = false;
                messageBox.StartPosition = FormStartPosition.CenterParent;

                // Updating the RunMode color in case a non-default visual style is set.
                if (mVisualStyle != null) {
                    // The dialog takes the global style colors and font so prompts match the
                    // run-mode view.
                    messageBox.BackColor = mVisualStyle.Global.BackColor;
                    messageBox.Font = mVisualStyle.Global.Font;
                }

                this.currentVisibleDialog = messageBox;
                // ShowDialog blocks until the dialog closes; while it is open,
                // currentVisibleDialog lets the hide-message-boxes event reach and close it.
                messageBox.ShowDialog(this.FindForm());
                this.currentVisibleDialog = null;

                DialogResult shownResult = messageBox.DialogResult;
                messageBox.Dispose();
                return shownResult;
            }
            // This is reached only when the cross-thread call fails because the control is
            // disposed or has no handle; Ignore then means callers see a skip-like result.
            return DialogResult.Ignore;
        }

        /// <summary>
        /// Shows a MessageBox with an single input box.
        /// </summary>
        /// <param name="title">Title of the message box.</param>
        /// <param name="prompt">Prompt of the message box.</param>
        /// <param name="icontodisplay">Icon to show in the message box.</param>
        /// <param name="buttonsToShow">Buttons to show in the message box.</param>
        /// <param name="valueInput">InputValueDescription for the input value.</param>
        /// <returns>InputValueDescription with input value.</returns>
        public InputValueDescription ShowMessageBoxSingleValueInput(string title, string prompt, UIMessageDialog.Icons icontodisplay, UIMessageDialog.Buttons buttonsToShow, InputValueDescription valueInput) {
            UIMessageDialog messageBox = null;

            if (this.InvokeRequired) {
                try {
                    object result = this.Invoke(new ShowMessageBoxSingleValueInputCall(this.ShowMessageBoxSingleValueInput), new object[] { title, prompt, icontodisplay, buttonsToShow, valueInput });
                    return (InputValueDescription)result;
                } catch (System.ObjectDisposedException) { }
                catch (System.InvalidOperationException) { }
            } else {
                messageBox = new UIMessageDialog();
                messageBox.Text = title;
                messageBox.SetIcon(icontodisplay);
                messageBox.SetText(prompt);
                messageBox.SetButtons(buttonsToShow);
                messageBox.ShowInTaskbar = false;

                // Updating the RunMode color in case a non-default visual style is set.
                if (mVisualStyle != null) {
                    messageBox.BackColor = mVisualStyle.Global.BackColor;
                    messageBox.Font = mVisualStyle.Global.Font;
                }

                messageBox.AddInputBox(valueInput);
                messageBox.StartPosition = FormStartPosition.CenterParent;
                this.currentVisibleDialog = messageBox;
                DialogResult dialogResult = messageBox.ShowDialog(this.FindForm());
                this.currentVisibleDialog = null;
                InputValueDescription inputValue = null;
                if (dialogResult == DialogResult.OK) {
                    inputValue = messageBox.GetInputValue();
                }
                messageBox.Dispose();
                return inputValue;
            }
            // Null is returned both for a non-OK answer and for a failed cross-thread call, so
            // callers cannot tell the two apart.
            return null;
        }

        #endregion Public Methods

        #region Visual Methods

        /// <summary>
        /// Paints the owner-drawn icons for the steps.
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e) {
            if (currentTestProcedure == null || currentTestProcedure.Steps == null) {
                base.OnPaint(e);
                return;
            }

            Graphics g = e.Graphics;
            // Rows are 20 pixels apart starting at 10, so step 3 (index 2) is drawn at y = 50; the
            // icon is at x 10, the number at 30 and the name at 50.
            int yPosition = 10;
            int stepNumber = 0;

            foreach (STEP s in currentTestProcedure.Steps) {
                int imageIndex;
                switch (s.STEPSTATUS) {
                    // The indexes match the key order set in InitializeComponent: 0 open, 1
                    // passed, 2 warning, 3 failed, 4 running; Failed and Aborted share the failed
                    // icon.
                    case STEPSTATUS.Running: imageIndex = 4; break;
                    case STEPSTATUS.Done: imageIndex = 1; break;
                    case STEPSTATUS.Skipped: imageIndex = 2; break;
                    case STEPSTATUS.Failed: imageIndex = 3; break;
                    case STEPSTATUS.Aborted: imageIndex = 3; break;
                    case STEPSTATUS.Open: default: imageIndex = 0; break;
                }

                Image imageToDraw = imageListStatus.Images[imageIndex];
                g.DrawImageUnscaled(imageToDraw, new Point(10, yPosition));
                // The displayed number is one-based, so the first step shows as 1.
                g.DrawString(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.StepNumberFormat), stepNumber + 1), mProcedureGridFont, Brushes.Black, new PointF(30, yPosition + 2));
                g.DrawString(s.STEPNAME, mProcedureGridFont, Brushes.Black, new PointF(50, yPosition + 2));
                yPosition = yPosition + 20;
                stepNumber++;
            }
        }
        #endregion Visual Methods

        #region Private Methods


        /// <summary>
        /// Adds the Event Handler to the TestProcedure.
        /// </summary>
        private void AddEventHandlersToTestProcedure() {
            currentTestProcedure.Procedure_StepDone += new Action(InvalidateViewInvoked);
            currentTestProcedure.Procedure_Started += new Action(InvalidateViewInvoked);
            currentTestProcedure.Procedure_Stopped += new TestProcedure.Procedure_StoppedEventHandler(mCurrentTestProcedure_Procedure_Stopped);
            currentTestProcedure.Procedure_StartingNextStep += new Action(InvalidateViewInvoked);
            // A rejected step and the start of a step interaction both open the step's prompt
            // again through SetCurrentStep.
            currentTestProcedure.Procedure_StepRejected += new Action(SetCurrentStep);
            currentTestProcedure.Procedure_StartStepInteraction += new Action(SetCurrentStep);
            currentTestProcedure.Procedure_HideCurrentMessageBoxes += new Action(mCurrentTestProcedure_Procedure_HideCurrentMessageBoxes);
        }

        /// <summary>
        /// Removes the Event Handlers from the TestProcedure.
        /// </summary>
        private void RemoveEventHandlersFromTestProcedure() {
            // Removal works because delegates built from the same method on the same instance
            // compare equal, so each new Action matches the one that was added.
            currentTestProcedure.Procedure_StepDone -= new Action(InvalidateViewInvoked);
            currentTestProcedure.Procedure_Started -= new Action(InvalidateViewInvoked);
            currentTestProcedure.Procedure_Stopped -= new TestProcedure.Procedure_StoppedEventHandler(mCurrentTestProcedure_Procedure_Stopped);
            currentTestProcedure.Procedure_StartingNextStep -= new Action(InvalidateViewInvoked);
            currentTestProcedure.Procedure_StepRejected -= new Action(SetCurrentStep);
            currentTestProcedure.Procedure_StartStepInteraction -= new Action(SetCurrentStep);
            currentTestProcedure.Procedure_HideCurrentMessageBoxes -= new Action(mCurrentTestProcedure_Procedure_HideCurrentMessageBoxes);
        }

        /// <summary>
        /// Initializes the Step-Grid with the right step names and statuses.
        /// </summary>
        /// <param name="runMode">Indicates the mode, whether for viewing a test result from an earlier test run or for re-running a test.</param>
        private void InitStepGrid(bool runMode) {
            Invalidate();
        }

        /// <summary>
        /// Update the status icons of all steps.
        /// </summary>
        private void UpdateStatusIcons() {
            int i = 0;

            for (i = 0; i < currentTestProcedure.Steps.Length; i++) {
                UpdateStatusIcon(i);
            }
        }

        /// <summary>
        /// Update the status icon of a step.
        /// </summary>
        /// <param name="i">Index of the step.</param>
        private void UpdateStatusIcon(int i) {
            this.UpdateStatusIcon(i, currentTestProcedure.Steps[i].STEPSTATUS);
        }

        /// <summary>
        /// Updates the status icon of a step.
        /// </summary>
        /// <param name="i">Index of the step.</param>
        /// <param name="status">Status of the step.</param>
        private void UpdateStatusIcon(int i, STEPSTATUS status) {
            switch (status) {
                case STEPSTATUS.Open:
                    break;
                case STEPSTATUS.Done:
                    break;
                case STEPSTATUS.Skipped:
                    break;
                case STEPSTATUS.Failed:
                    break;
                case STEPSTATUS.Running:
                    break;
                case STEPSTATUS.Aborted:
                    break;
            }
        }

        /// <summary>
        /// Shows the interaction dialog of the current step and passes the user's answer to the procedure.
        /// </summary>
        private void SetCurrentStep() {
            DialogResult dialogResult = DialogResult.None;
            string desc = "";
            STEP currentStep = null;
            STEPINTERACTION currentStepInteraction = STEPINTERACTION.NoInteraction;

            if (currentTestProcedure != null) {
                // The current step is read under a lock on the procedure so it is taken as one
                // consistent value while the procedure may be advancing on another thread.
                lock (currentTestProcedure) {
                    currentStep = currentTestProcedure.CurrentStep;
                }
            }

            if (currentStep != null) {
                lock (currentStep) {
                    if (currentStep.STEPDESCRIPTION != null) {
                        desc = currentStep.STEPDESCRIPTION;
                        // A literal backslash-r-backslash-n stored in the XML is turned into a
                        // real line break, so "A\r\nB" shows as two lines in the dialog.
                        desc = desc.Replace("\\r\\n", "\r\n");  // if a "\r\n" is stored in xml file a real carriage return need to be used for line wrapping
                    }

                    currentStepInteraction = currentStep.STEPINTERACTION;
                }
            }

            switch (currentStepInteraction) {
                // The dialog shows OK, Cancel and Skip buttons; Skip returns Ignore.
                case STEPINTERACTION.AllowSkip:
                    dialogResult = ShowMessageBoxIcon(currentTestXML.NameForLocalizedUI, desc, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancelSkip);
                    // When the procedure aborts the step while the dialog is open, it also closes
                    // the dialog, so the returned result must not be passed back as an answer.
                    if (this.IsAborted(currentStep)) {
                        break;
                    }

                    switch (dialogResult) {
                        case DialogResult.OK: 
                            currentTestProcedure.StepConfirmed(null);
                            break;
                        case DialogResult.Cancel:
                            currentTestProcedure.AbortProcedureByUser();
                            break;
                        case DialogResult.Ignore:
                            currentTestProcedure.SkipStep();
                            break;
                        case DialogResult.Abort:
                        case DialogResult.Retry:
                        default:
                            break;
                    }
                    break;

                case STEPINTERACTION.UserConfirmation:
                    dialogResult = ShowMessageBoxIcon(currentTestXML.NameForLocalizedUI, desc, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
                    // A dialog closed by the abort path returns without an answer; checking the
                    // step status keeps that result from confirming or aborting the step a second
                    // time.
                    if (this.IsAborted(currentStep)) {
                        break;
                    }

                    switch (dialogResult) {
                        case DialogResult.OK:
                            currentTestProcedure.StepConfirmed(null);
                            break;
                        case DialogResult.Cancel:
                            currentTestProcedure.AbortProcedureByUser();
                            break;
                        default:
                            break;
                    }
                    break;

                case STEPINTERACTION.UserInput:
                    InputValueDescription value = new InputValueDescription(currentStep.STEPNAME);
                    value = ShowMessageBoxSingleValueInput(currentTestXML.NameForLocalizedUI, desc, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel, value);

                    // A null value here can mean either Cancel or a dialog closed on abort; only
                    // the step status tells them apart, so this check has to come before the null
                    // test.
                    if (this.IsAborted(currentStep)) {
                        break;
                    }

                    // ShowMessageBoxSingleValueInput returns null for any result other than OK, so
                    // Cancel, closing the window or a failed cross-thread call all end up aborting
                    // the procedure.
                    if (value != null) {
                        currentTestProcedure.StepConfirmed(value.Value);
                    } else {
                        currentTestProcedure.AbortProcedureByUser();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns a Boolean value indicating whether the status of the step has been set to the value "ABORTED".
        /// </summary>
        /// <param name="step">TEST step.</param>
        /// <returns>True if test has been aborted.</returns>
        private bool IsAborted(STEP step) {
            // STEPSTATUSSpecified must be true too, so a status that was never set does not count
            // as aborted even if its value equals Aborted.
            return (step != null && step.STEPSTATUSSpecified && step.STEPSTATUS == STEPSTATUS.Aborted);
        }

        /// <summary>
        /// Invalidate the procedure view.
        /// </summary>
        private void InvalidateViewInvoked() {
            if (this.InvokeRequired) {
                try {
                    this.Invoke(new ThreadSafeDelegates.SimpleCall(this.InvalidateViewInvoked));
                } catch (System.ObjectDisposedException) { }
                catch (System.InvalidOperationException) { }
            } else {
                Invalidate();
            }
        }

        /// <summary>
        /// Invoked when the processing of the current procedure has been stopped.
        /// </summary>
        /// <param name="byUser">indicated whether the stop was initiated by user or procedure.</param>
        private void mCurrentTestProcedure_Procedure_Stopped(bool byUser) {
            InvalidateViewInvoked();
        }

        /// <summary>
        /// Hides any active dialogs.
        /// </summary>
        private void mCurrentTestProcedure_Procedure_HideCurrentMessageBoxes() {
            if (this.InvokeRequired) {
                try {
                    this.Invoke(new System.Action(mCurrentTestProcedure_Procedure_HideCurrentMessageBoxes));
                } catch (System.ObjectDisposedException) { }
                catch (System.InvalidOperationException) { }
            } else {
                // The field is only set while ShowDialog is running on the UI thread, so this
                // closes only the prompt that is currently open.
                if (this.currentVisibleDialog != null) {
                    // Clearing the result before closing lets the caller of ShowDialog see None
                    // instead of whatever was set earlier, so no step answer comes from a forced
                    // close.
                    currentVisibleDialog.DialogResult = DialogResult.None;
                    currentVisibleDialog.Close();
                }
            }
        }

        /// <summary>
        /// Initializes the UIXMLProcedureView.
        /// </summary>
        /// <param name="testXML">TEST element.</param>
        /// <param name="result">RESULT element with test results.</param>
        /// <param name="runMode">Set Run mode to true or false.</param>
        /// <param name="testProcedure">TestProcedure</param>
        /// <param name="testResults">TESTRESULT element with test results.</param>
        internal void Initialize(TEST testXML, RESULT result, bool runMode, TestProcedure testProcedure,TESTRESULT testResults) {
            // Reset detaches handlers from the previous procedure before a new one is attached, so
            // events from an old run never reach this view.
            Reset();

            if (runMode) {
                currentTestXML = testXML;
                currentTestProcedure = testProcedure;
            } else if (result != null && result.PROCEDURE != null) {
                currentTestProcedure = new TestProcedure(result.PROCEDURE);
            }

            if (currentTestProcedure != null) {
                // Event handlers are attached only in run mode, because SetCurrentStep reads
                // currentTestXML, which is set only in that mode.
                if (runMode) {
                    this.AddEventHandlersToTestProcedure();
                }
                this.InitStepGrid(runMode);
                // Setting the property, not the field, also makes the control visible; if no
                // procedure exists the control keeps its current visibility.
                HasDataToShow = true;
            }
        }



        #endregion Private Methods
        #region ILdtVisualStyleSupport Members
        /// <summary>
        /// Applies visual style attributes to controls that are used in the run mode view.
        /// </summary>
        /// <param name="visualStyle">LdtVisualStyle to be used.</param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle) {
            mVisualStyle = visualStyle;

            if (mVisualStyle != null) {
                this.ForeColor = mVisualStyle.TestResult.ProcedureView.ForeColor;
                // A transparent back color in the style is ignored so the control keeps its
                // existing background.
                if (mVisualStyle.TestResult.ProcedureView.BackColor != Color.Transparent) {
                    this.BackColor = mVisualStyle.TestResult.ProcedureView.BackColor;
                }
                this.Font = mVisualStyle.TestResult.ProcedureView.Font;
            }
        }

        #endregion

        #region Event Handlers
        private void gridProcedure_DataError(object sender, DataGridViewDataErrorEventArgs e) {

        }
        #endregion Event Handlers
    }
}
