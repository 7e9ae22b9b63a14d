using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    /// <summary>
    /// Enhances the Dialog class
    /// <para>Methods:</para>
    /// <para>EnhancedDialog()</para>
    /// <para>EnhancedDialog(InputVal)</para>
    /// <para>Dispose(disposing)</para>
    /// <para>InitializeComponent()</para>
    /// </summary>
    public class EnhancedDialog : Form
    {
        /// <summary>
        /// Constructor: initializes all components in Dialog window
        /// </summary>
        public EnhancedDialog()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        public genericUIReturn GetGenericUIReturnValues
        {
            // Returns a copy of the struct, so read it after the dialog has closed. The arrays
            // inside are still shared references.
            get { return ReturnVal; }
        }

        /// <summary>
        /// Constructor: used to initialize a dialog from a configuration
        /// holding the title, prompt and the controls to show
        /// </summary>
        /// <param name="InputVal">Configuration of the dialog</param>
        public EnhancedDialog(genericUIConfiguration InputVal)
        {
            // This call is required by the Designer.
            InitializeComponent();
            
            // Modify launch position of the dialog
	    StartPosition = FormStartPosition.CenterParent;

            // Only null falls back to the placeholder text. An empty string is shown as an empty
            // title.
            if (InputVal.title != null)
                Text = InputVal.title;
            else
                Text = "This could be your title";
            // Only null falls back to the placeholder. An empty prompt leaves the text box blank.
            if (InputVal.prompt != null)
                txtPrompt.Text = InputVal.prompt;
            else
                txtPrompt.Text = "This could be your prompt text";

            // Button event handlers
            btnLeft.Click += new EventHandler(btnLeft_Click);
            // Each button handler sets DialogResult itself, so the result does not depend on the
            // button's own DialogResult property alone.
            btnCenter.Click += new EventHandler(btnCenter_Click);
            btnRight.Click += new EventHandler(btnRight_Click);

            // Creates the controls w/ the desired labels
            genericUI = new MultiControlLine(InputVal.ControlLabels);

            // Initializes all the controls
            genericUI.AddConfiguredControls(InputVal);

            // A panel is filled only when MultiControlLine reports that its control kind exists.
            // Otherwise the panel stays empty, and the matching return array is never set.
            if (genericUI.GetCheckState)
            {
                panelControl1.Controls.Add(genericUI.GetLabelControl1);
                panelControl1.Controls.AddRange(genericUI.GetCheckArray);
            }
            if (genericUI.GetCombo1State)
            {
                panelControl2.Controls.Add(genericUI.GetLabelControl2);
                panelControl2.Controls.AddRange(genericUI.GetComboArrayPos1);
            }
            if (genericUI.GetCombo2State)
            {
                panelControl3.Controls.Add(genericUI.GetLabelControl3);
                panelControl3.Controls.AddRange(genericUI.GetComboArrayPos2);
            }

            //Set the text and its aesthetics
            txtPrompt.Dock = DockStyle.Top;
            txtPrompt.Update();
            txtPrompt.Visible = true;
            // Initialize the three buttons.
            btnLeft.Text = LocalizedStrings.Buttons.OK;
            btnLeft.DialogResult = DialogResult.OK;
            btnLeft.Visible = true;

            btnCenter.Text = LocalizedStrings.Buttons.Cancel;
            btnCenter.DialogResult = DialogResult.Cancel;
            
            btnRight.Text = LocalizedStrings.Buttons.Skip;
            btnRight.DialogResult = DialogResult.Ignore;
            // When hidden, the Skip button still has its handler wired, so Skipped can only come
            // from this button being visible.
            if (!InputVal.ShowSkipButton)
            {
                btnRight.Visible = false;
            }

            // The default value of Result is OK (0), so this line is what makes closing the form
            // other than through the three buttons report Cancel instead of OK.
            ReturnVal.result = genericUIReturn.Result.Cancel;

            // *********** Properties ***********
            // Removes maximize and minimize buttons/functionality
            FormBorderStyle = FormBorderStyle.FixedDialog;


        }


        /// <summary>
        /// Handles the case where the OK button is pressed. Sets the DialogResult to OK and closes the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            // Assigning DialogResult on a modally shown form closes it. The result is recorded
            // right after, from the same value.
            DialogResult = btnLeft.DialogResult;
            ButtonClicked(DialogResult);
        }

        /// <summary>
        /// Handles the case where the Cancel button is pressed. Sets the DialogResult to CANCEL and closes the window.
        /// </summary>
        private void btnCenter_Click(object sender, EventArgs e)
        {
            DialogResult = btnCenter.DialogResult;
            ButtonClicked(DialogResult);
        }
        /// <summary>
        /// Handles the right (skip) button click event
        /// </summary>
        private void btnRight_Click(object sender, EventArgs e)
        {
            DialogResult = btnRight.DialogResult;
            ButtonClicked(DialogResult);
        }

        /// <summary>
        /// Maps the pressed button to a Result. OK and Cancel are matched explicitly, and any other
        /// DialogResult, which here is Ignore from the Skip button, becomes Skipped.
        /// </summary>
        private void ButtonClicked(DialogResult State)
        {
            // User clicked OK
            if (DialogResult.OK == State)
            {
                // Selections are copied only on OK, and only for the control kinds that were
                // configured. After Cancel or Skip, or for an absent control kind, the matching
                // array stays null.
                if (genericUI.GetCheckState) ReturnVal.CheckState = genericUI.checkedState();
                if (genericUI.GetCombo1State) ReturnVal.Combo1State = genericUI.combo1State();
                if (genericUI.GetCombo2State) ReturnVal.Combo2State = genericUI.combo2State();
                ReturnVal.result = genericUIReturn.Result.OK;
            }
                // user clicked Cancel
            else if (DialogResult.Cancel == State)
                ReturnVal.result = genericUIReturn.Result.Cancel;
            else
                ReturnVal.result = genericUIReturn.Result.Skipped;
        }



         /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container holds listDialogImages. The child controls are disposed by
            // the base Form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// This method initializes the components in the Dialog window
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnhancedDialog));
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.btnRight = new System.Windows.Forms.Button();
            this.panelButtonRight = new System.Windows.Forms.Panel();
            this.panelMessage = new System.Windows.Forms.Panel();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panelControl3 = new System.Windows.Forms.Panel();
            this.panelControl2 = new System.Windows.Forms.Panel();
            this.panelControl1 = new System.Windows.Forms.Panel();
            this.txtPrompt = new System.Windows.Forms.TextBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panelButtonLeft = new System.Windows.Forms.Panel();
            this.btnLeft = new System.Windows.Forms.Button();
            this.panelButtonCenter = new System.Windows.Forms.Panel();
            this.btnCenter = new System.Windows.Forms.Button();
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.listDialogImages = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelButtonRight.SuspendLayout();
            this.panelMessage.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.panelButtonLeft.SuspendLayout();
            this.panelButtonCenter.SuspendLayout();
            this.panelDialogIcon.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureDialog
            // 
            resources.ApplyResources(this.pictureDialog, "pictureDialog");
            this.pictureDialog.Name = "pictureDialog";
            this.pictureDialog.TabStop = false;
            // 
            // btnRight
            // 
            resources.ApplyResources(this.btnRight, "btnRight");
            this.btnRight.Name = "btnRight";
            // 
            // panelButtonRight
            // 
            this.panelButtonRight.Controls.Add(this.btnRight);
            resources.ApplyResources(this.panelButtonRight, "panelButtonRight");
            this.panelButtonRight.Name = "panelButtonRight";
            // 
            // panelMessage
            // 
            this.panelMessage.Controls.Add(this.Panel1);
            this.panelMessage.Controls.Add(this.panelDialogIcon);
            resources.ApplyResources(this.panelMessage, "panelMessage");
            this.panelMessage.Name = "panelMessage";
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.panelRight);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.panelControl3);
            this.panelRight.Controls.Add(this.panelControl2);
            this.panelRight.Controls.Add(this.panelControl1);
            this.panelRight.Controls.Add(this.txtPrompt);
            this.panelRight.Controls.Add(this.panelButtons);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // panelControl3
            // 
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // panelControl2
            // 
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // panelControl1
            // 
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // txtPrompt
            // 
            this.txtPrompt.AcceptsReturn = true;
            this.txtPrompt.AcceptsTab = true;
            this.txtPrompt.BackColor = System.Drawing.Color.White;
            this.txtPrompt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPrompt.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.txtPrompt, "txtPrompt");
            this.txtPrompt.Name = "txtPrompt";
            this.txtPrompt.ReadOnly = true;
            this.txtPrompt.TabStop = false;
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.panelButtonLeft);
            this.panelButtons.Controls.Add(this.panelButtonCenter);
            this.panelButtons.Controls.Add(this.panelButtonRight);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // panelButtonLeft
            // 
            this.panelButtonLeft.Controls.Add(this.btnLeft);
            resources.ApplyResources(this.panelButtonLeft, "panelButtonLeft");
            this.panelButtonLeft.Name = "panelButtonLeft";
            // 
            // btnLeft
            // 
            resources.ApplyResources(this.btnLeft, "btnLeft");
            this.btnLeft.Name = "btnLeft";
            // 
            // panelButtonCenter
            // 
            this.panelButtonCenter.Controls.Add(this.btnCenter);
            resources.ApplyResources(this.panelButtonCenter, "panelButtonCenter");
            this.panelButtonCenter.Name = "panelButtonCenter";
            // 
            // btnCenter
            // 
            resources.ApplyResources(this.btnCenter, "btnCenter");
            this.btnCenter.Name = "btnCenter";
            // 
            // panelDialogIcon
            // 
            this.panelDialogIcon.Controls.Add(this.pictureDialog);
            resources.ApplyResources(this.panelDialogIcon, "panelDialogIcon");
            this.panelDialogIcon.Name = "panelDialogIcon";
            // 
            // listDialogImages
            // 
            this.listDialogImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("listDialogImages.ImageStream")));
            this.listDialogImages.TransparentColor = System.Drawing.Color.Transparent;
            this.listDialogImages.Images.SetKeyName(0, "stop_48_h.png");
            this.listDialogImages.Images.SetKeyName(1, "warning.ico");
            this.listDialogImages.Images.SetKeyName(2, "application_icon_48.png");
            // 
            // EnhancedDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMessage);
            this.Name = "EnhancedDialog";
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelButtonRight.ResumeLayout(false);
            this.panelMessage.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.panelButtons.ResumeLayout(false);
            this.panelButtonLeft.ResumeLayout(false);
            this.panelButtonCenter.ResumeLayout(false);
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region member variables and subclasses
        // Member to keep list of UI Controls
        public MultiControlLine genericUI;

        // Struct to hold return values from the dialog
        private genericUIReturn ReturnVal;


        /// <summary>
        /// Picture box in the dialog message box.
        /// </summary>
        protected internal System.Windows.Forms.PictureBox pictureDialog;

        /// <summary>
        /// Skip button in the dialog box
        /// </summary>
        protected internal System.Windows.Forms.Button btnRight;

        /// <summary>
        /// Panel control to hold the Skip button
        /// </summary>
        internal System.Windows.Forms.Panel panelButtonRight;

        /// <summary>
        /// Panel control to hold the pictureDialog icon and the panelRight
        /// </summary>
        internal System.Windows.Forms.Panel panelMessage;

        /// <summary>
        /// Panel control to hold the panelRight and provide space between the screen edge and the dialog text
        /// </summary>
        internal System.Windows.Forms.Panel Panel1;

        /// <summary>
        /// Panel control to hold the Dialog text and the panelButtons
        /// </summary>
        internal System.Windows.Forms.Panel panelRight;

        /// <summary>
        /// Text box to hold the prompt text for the message box.
        /// </summary>
        protected internal System.Windows.Forms.TextBox txtPrompt;

        /// <summary>
        /// Panel control to hold the others panel controls
        /// </summary>
        internal System.Windows.Forms.Panel panelButtons;

        /// <summary>
        /// Panel control to hold the OK button
        /// </summary>
        internal System.Windows.Forms.Panel panelButtonLeft;

        /// <summary>
        /// OK button in the dialog box
        /// </summary>
        protected internal System.Windows.Forms.Button btnLeft;

        /// <summary>
        /// Panel control to hold the Cancel button
        /// </summary>
        internal System.Windows.Forms.Panel panelButtonCenter;

        /// <summary>
        /// CANCEL button in the dialog box
        /// </summary>
        protected internal System.Windows.Forms.Button btnCenter;

        /// <summary>
        /// Panel controls that holds the pictureDialog control
        /// </summary>
        internal System.Windows.Forms.Panel panelDialogIcon;

        /// <summary>
        /// ImageList that contains the different icons that are used in the dialog.
        /// </summary>
        internal System.Windows.Forms.ImageList listDialogImages;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// These panels are filled at run time from the configuration. The designer gives them no
        /// children.
        /// </summary>
        private System.Windows.Forms.Panel panelControl3;
        private System.Windows.Forms.Panel panelControl2;
        private System.Windows.Forms.Panel panelControl1;

        // Genric configuration class can be used to define controls dynamically in on Message Box.
        public class genericUIConfiguration
        {
            public string title;
            public string prompt;
            public int[] numRows;
            public int numLines;
            public string[] ControlLabels;
            public string[] CheckBoxListLabels;
            public string[] ComboBox1List;
            public int ListIndexComboBox1;
            public string[] ComboBox2List;
            public int ListIndexComboBox2;
            public bool[] AutoCheck;
            public List<int[]> BoundaryConditions;
            public bool CheckBoxesEnabled;
            /// <summary>
            /// By default the skip button is shown.  This can be changed here.
            /// </summary>
            public bool ShowSkipButton;

            // constructor
            public genericUIConfiguration():base()
            {
                // Defaults: Skip is shown, checkboxes are enabled and both combo boxes start at
                // index 0. All other fields stay null, zero or false until the caller sets them.
                ShowSkipButton = true;
                CheckBoxesEnabled = true;
                ListIndexComboBox2 = 0;
                ListIndexComboBox1 = 0;
            }
        }

        public enum ControlTypes { CheckBox, ComboBox, Label, };

        // Return values from the generic dialog
        public struct genericUIReturn
        {
            public Result result;
            public bool[] CheckState;
            public string[] Combo1State;
            public string[] Combo2State;
            /// <summary>
            /// OK is 0, so an unset Result reads as OK. Keep Cancel explicitly assigned in the
            /// constructor if these values are reordered.
            /// </summary>
            public enum Result{OK = 0, Cancel, Skipped};
        };
        #endregion


    }
}
