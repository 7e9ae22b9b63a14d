/*
 * A Windows Forms user control that shows a module grid and six fixed action slots, each made of a
 * button, a caption label, a text label and a bordered panel. Init fills the slots from a
 * StartupAction list, stores a password and its expiry, and locks the slots while a non-empty
 * password waits to be entered. Clicking an unlocked button or double-clicking a caption raises
 * OnTestButtonClick with the action caption, which is read from the control's Tag. CheckPassword
 * unlocks the slots once the typed text matches and the expiry still lies in the future.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    internal class StartupUI : UserControl
    {
        #region Events
        /// <summary>
        /// Raised by Action_Click with the caption of the chosen action; with no subscriber, clicks
        /// do nothing.
        /// </summary>
        public event TestButtonClickEventHandler OnTestButtonClick;
        public delegate void TestButtonClickEventHandler(object sender, TestButtonClickEventArgs args);
        public class TestButtonClickEventArgs : EventArgs
        {
            private string mstrButtonCaption;
            public string Button
            {
                get
                {
                    return (mstrButtonCaption);
                }
            }
            public TestButtonClickEventArgs(string strButtonCaption)
            {
                this.mstrButtonCaption = strButtonCaption;
            }
        }
        #endregion

        /// <summary>
        /// An empty value means no password is asked for; Init sets it, and CheckPassword compares
        /// against it.
        /// </summary>
        private string mstrPassword;
        /// <summary>
        /// Compared with DateTime.Now in CheckPassword; a matching password is refused once this
        /// moment has passed.
        /// </summary>
        private DateTime mdtmPasswordUntil;

        private ModuleGrid moduleGrid1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label lblText4;
        private Label lblText3;
        private Label lblText2;
        private Label lblText1;
        private Label lblText0;
        private System.Windows.Forms.Panel pnlAction4;
        private System.Windows.Forms.Panel pnlAction3;
        private System.Windows.Forms.Panel pnlAction2;
        private System.Windows.Forms.Panel pnlAction1;
        private System.Windows.Forms.Panel pnlAction0;
        private Label lblCaption3;
        private Label lblCaption2;
        private Label lblCaption1;
        private Label lblCaption4;
        private Label lblCaption0;
        private Button btnAction4;
        private Button btnAction3;
        private Button btnAction2;
        private Button btnAction1;
        private Button btnAction0;
        private TextBox txtPassword;
        private Label lblPassword;
        private Button btnPassword;
        private Button btnAction5;
        private Label lblText5;
        private System.Windows.Forms.Panel pnlAction5;
        private Label lblCaption5;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Write-only; the list goes straight to the grid and is not kept here.
        /// </summary>
        public List<IO.LC1100Module> Modules
        {
            set
            {
                moduleGrid1.Modules = value;
            }
        }

        public LCBase.InstrumentControl Instrument
        {
            set
            {
                moduleGrid1.Instrument = value;
            }
        }

        public StartupUI()
        {
            mstrPassword = "";
            InitializeComponent();
            // The grid is built here, after InitializeComponent, because groupBox1 must already
            // exist to receive it; Dock Fill then makes it fill the group box.
            moduleGrid1 = new ModuleGrid();
            groupBox1.Controls.Add(moduleGrid1);
            moduleGrid1.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            moduleGrid1.HeaderVisible = false;
            moduleGrid1.Location = new Point(10, 20);
            moduleGrid1.Modules = null;
            moduleGrid1.Name = "moduleGrid1";
            moduleGrid1.Selectable = false;
            moduleGrid1.SelectionStyle = SelectionStyle.Default;
            moduleGrid1.SelectedModule = null;
            moduleGrid1.SelectedModuleIndex = -1;
            moduleGrid1.Dock = DockStyle.Fill;
            moduleGrid1.TabIndex = 3;
        }

        /// <summary>
        /// Slot p takes mAllActions[p]; slots past the list's end get null and are hidden, and
        /// actions past the sixth are ignored. For example, 4 actions fill slots 0 to 3 and hide 4
        /// and 5. The list and strPassword must be non-null, as Count and Length are read.
        /// </summary>
        public void Init(string strPassword, DateTime dtmPassword, List<StartupAction> mAllActions)
        {
            StartupAction Action;
            for (int p = 0; p < 6; p++)
            {
                Action = null;
                if (p < mAllActions.Count)
                {
                    Action = mAllActions[p];
                }
                switch (p)
                {
                    case 0: InitAction(Action, btnAction0, lblCaption0, lblText0, pnlAction0); break;
                    case 1: InitAction(Action, btnAction1, lblCaption1, lblText1, pnlAction1); break;
                    case 2: InitAction(Action, btnAction2, lblCaption2, lblText2, pnlAction2); break;
                    case 3: InitAction(Action, btnAction3, lblCaption3, lblText3, pnlAction3); break;
                    case 4: InitAction(Action, btnAction4, lblCaption4, lblText4, pnlAction4); break;
                    case 5: InitAction(Action, btnAction5, lblCaption5, lblText5, pnlAction5); break;
                }
            }
            // Slots are filled before this because PreparePassword decides each button's Enabled
            // state from the Tag that InitAction just set.
            mstrPassword = strPassword;
            mdtmPasswordUntil = dtmPassword;

            // An empty password unlocks the slots at once, and the expiry date is never checked.
            bool bPasswordToBeChecked = (mstrPassword.Length > 0);
            PreparePassword(bPasswordToBeChecked);
        }

        /// <summary>
        /// A null action or an empty caption hides the whole slot and clears both Tags, so
        /// Action_Click ignores it.
        /// </summary>
        private void InitAction(StartupAction Action, Button btnAction, Label lblCaption, Label lblText, System.Windows.Forms.Panel pnlAction)
        {
            if (Action == null || Action.Caption == null || Action.Caption.Length == 0)
            {
                lblCaption.Visible = false;
                lblCaption.Text = "";
                lblCaption.Tag = "";
                pnlAction.Visible = false;
                lblText.Visible = false;
                lblText.Text = "";
                btnAction.Visible = false;
                btnAction.Image = null;
                btnAction.Tag = null;
                return;
            }
            lblCaption.Visible = true;
            lblCaption.Text = Action.Caption;
            // The caption label carries the caption only for an enabled action; otherwise an
            // empty string, so its double-click stops at the length check in Action_Click.
            lblCaption.Tag = Action.Enabled ? Action.Caption : "";
            pnlAction.Visible = true;
            lblText.Visible = true;
            lblText.Text = Action.Text;
            btnAction.Visible = true;
            // Uses the large image; an IconType that GetActionImage does not recognise leaves the
            // button with no image.
            btnAction.Image = GetActionImage(Action.IconType, true);
            // For a disabled action the button Tag is not set here, so PreparePassword keeps that
            // button disabled as long as its Tag is null.
            if (Action.Enabled)
            {
                btnAction.Tag = Action.Caption;
            }
        }

        /// <summary>
        /// Maps six icon names to resource images, large or small according to bLarge. Any other
        /// name, including null, returns null.
        /// </summary>
        public System.Drawing.Image GetActionImage(string strActionName, bool bLarge)
        {
            switch (strActionName)
            {
                case "Tool":
                    if (bLarge)
                        return Resources.Tools;
                    return Resources.ToolsIcon;
                case "Test":
                    if (bLarge)
                        return Resources.Tests;
                    return Resources.TestsIcon;
                case "Calibration":
                    if (bLarge)
                        return Resources.Calibration;
                    return Resources.CalibrationsIcon;
                case "Report":
                    if (bLarge)
                        return Resources.Report;
                    return Resources.ReportIcon;
                case "Help":
                    if (bLarge)
                        return Resources.Help;
                    return Resources.HelpIcon;
                case "Sherlock":
                    if (bLarge)
                        return Resources.Sherlock;
                    return Resources.SherlockIcon;
            }
            return null;
        }

        /// <summary>
        /// Shared by all six button Click handlers and all six caption DoubleClick handlers. The
        /// caption is taken from the sender's Tag. A missing Tag, a Tag that is not a string, or an
        /// empty string raises nothing.
        /// </summary>
        private void Action_Click(object sender, EventArgs e)
        {
            if (OnTestButtonClick == null)
                return;

            if (!(sender is Control))
                return;
            if (((Control)sender).Tag == null || !(((Control)sender).Tag is String))
                return;
            String strButtonCaption = (String)((Control)sender).Tag;
            if (strButtonCaption.Length == 0)
                return;
            TestButtonClickEventArgs args = new TestButtonClickEventArgs(strButtonCaption);
            OnTestButtonClick(sender, args);
        }
        #region Password Handling

        private void btnPassword_Click(object sender, EventArgs e)
        {
            CheckPassword();
        }

        /// <summary>
        /// Pressing Enter (character 13) in the box runs the same check as the button.
        /// </summary>
        private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                CheckPassword();
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive. After a wrong entry the box stays enabled,
        /// so the user can try again.
        /// </summary>
        private void CheckPassword()
        {
            if (mstrPassword == txtPassword.Text)
            {
                // The comparison is strict, so an expiry equal to the current time already counts
                // as expired.
                if (mdtmPasswordUntil > System.DateTime.Now)
                {
                    PreparePassword(false);
                }
                else // Outdated
                {
                    // An expired password disables the entry box and its button. PreparePassword
                    // never enables them again, so the slots stay locked.
                    lblPassword.Text = Strings.StartupPasswordExpired;
                    lblPassword.ForeColor = Color.Red;
                    txtPassword.Enabled = false;
                    btnPassword.Enabled = false;
                }
            }
            else
            {
                lblPassword.Text = Strings.StartupPasswordWrong;
            }
        }

        /// <summary>
        /// With true, it shows the password controls and disables every action button and caption.
        /// With false, it hides them, enables every caption, and enables only buttons whose Tag is
        /// set. Enabled captions of disabled actions still raise nothing, because their Tag is an
        /// empty string.
        /// </summary>
        private void PreparePassword(bool bPasswordToBeChecked)
        {
            lblPassword.Visible = bPasswordToBeChecked;
            txtPassword.Visible = bPasswordToBeChecked;
            btnPassword.Visible = bPasswordToBeChecked;
            btnAction0.Enabled = (!bPasswordToBeChecked) && btnAction0.Tag != null;
            lblCaption0.Enabled = (!bPasswordToBeChecked);
            btnAction1.Enabled = (!bPasswordToBeChecked) && btnAction1.Tag != null;
            lblCaption1.Enabled = (!bPasswordToBeChecked);
            btnAction2.Enabled = (!bPasswordToBeChecked) && btnAction2.Tag != null;
            lblCaption2.Enabled = (!bPasswordToBeChecked);
            btnAction3.Enabled = (!bPasswordToBeChecked) && btnAction3.Tag != null;
            lblCaption3.Enabled = (!bPasswordToBeChecked);
            btnAction4.Enabled = (!bPasswordToBeChecked) && btnAction4.Tag != null;
            lblCaption4.Enabled = (!bPasswordToBeChecked);
            btnAction5.Enabled = (!bPasswordToBeChecked) && btnAction5.Tag != null;
            lblCaption5.Enabled = (!bPasswordToBeChecked);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Frees the designer component container, if one exists, before the base control is
        /// disposed.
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
        /// Layout, text and sizes come from the resource file. This method also connects each
        /// action button's Click and each caption's DoubleClick to Action_Click, and the password
        /// button and text box to the password check.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartupUI));
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox2 = new GroupBox();
            this.btnAction5 = new Button();
            this.lblText5 = new Label();
            this.pnlAction5 = new System.Windows.Forms.Panel();
            this.lblCaption5 = new Label();
            this.lblPassword = new Label();
            this.btnPassword = new Button();
            this.txtPassword = new TextBox();
            this.btnAction4 = new Button();
            this.btnAction3 = new Button();
            this.btnAction2 = new Button();
            this.btnAction1 = new Button();
            this.btnAction0 = new Button();
            this.lblText4 = new Label();
            this.lblText3 = new Label();
            this.lblText2 = new Label();
            this.lblText1 = new Label();
            this.lblText0 = new Label();
            this.pnlAction4 = new System.Windows.Forms.Panel();
            this.pnlAction3 = new System.Windows.Forms.Panel();
            this.pnlAction2 = new System.Windows.Forms.Panel();
            this.pnlAction1 = new System.Windows.Forms.Panel();
            this.pnlAction0 = new System.Windows.Forms.Panel();
            this.lblCaption3 = new Label();
            this.lblCaption2 = new Label();
            this.lblCaption1 = new Label();
            this.lblCaption4 = new Label();
            this.lblCaption0 = new Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new GroupBox();
            this.panel2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.btnAction5);
            this.groupBox2.Controls.Add(this.lblText5);
            this.groupBox2.Controls.Add(this.pnlAction5);
            this.groupBox2.Controls.Add(this.lblCaption5);
            this.groupBox2.Controls.Add(this.lblPassword);
            this.groupBox2.Controls.Add(this.btnPassword);
            this.groupBox2.Controls.Add(this.txtPassword);
            this.groupBox2.Controls.Add(this.btnAction4);
            this.groupBox2.Controls.Add(this.btnAction3);
            this.groupBox2.Controls.Add(this.btnAction2);
            this.groupBox2.Controls.Add(this.btnAction1);
            this.groupBox2.Controls.Add(this.btnAction0);
            this.groupBox2.Controls.Add(this.lblText4);
            this.groupBox2.Controls.Add(this.lblText3);
            this.groupBox2.Controls.Add(this.lblText2);
            this.groupBox2.Controls.Add(this.lblText1);
            this.groupBox2.Controls.Add(this.lblText0);
            this.groupBox2.Controls.Add(this.pnlAction4);
            this.groupBox2.Controls.Add(this.pnlAction3);
            this.groupBox2.Controls.Add(this.pnlAction2);
            this.groupBox2.Controls.Add(this.pnlAction1);
            this.groupBox2.Controls.Add(this.pnlAction0);
            this.groupBox2.Controls.Add(this.lblCaption3);
            this.groupBox2.Controls.Add(this.lblCaption2);
            this.groupBox2.Controls.Add(this.lblCaption1);
            this.groupBox2.Controls.Add(this.lblCaption4);
            this.groupBox2.Controls.Add(this.lblCaption0);
            this.groupBox2.ForeColor = SystemColors.ControlText;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // btnAction5
            // 
            resources.ApplyResources(this.btnAction5, "btnAction5");
            this.btnAction5.Name = "btnAction5";
            this.btnAction5.UseVisualStyleBackColor = true;
            this.btnAction5.Click += new EventHandler(this.Action_Click);
            // 
            // lblText5
            // 
            resources.ApplyResources(this.lblText5, "lblText5");
            this.lblText5.Name = "lblText5";
            // 
            // pnlAction5
            // 
            resources.ApplyResources(this.pnlAction5, "pnlAction5");
            this.pnlAction5.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAction5.Name = "pnlAction5";
            // 
            // lblCaption5
            // 
            resources.ApplyResources(this.lblCaption5, "lblCaption5");
            this.lblCaption5.ForeColor = Color.DarkBlue;
            this.lblCaption5.Name = "lblCaption5";
            this.lblCaption5.DoubleClick += new EventHandler(this.Action_Click);
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // btnPassword
            // 
            resources.ApplyResources(this.btnPassword, "btnPassword");
            this.btnPassword.Name = "btnPassword";
            this.btnPassword.UseVisualStyleBackColor = true;
            this.btnPassword.Click += new EventHandler(this.btnPassword_Click);
            // 
            // txtPassword
            // 
            resources.ApplyResources(this.txtPassword, "txtPassword");
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.KeyPress += new KeyPressEventHandler(this.txtPassword_KeyPress);
            // 
            // btnAction4
            // 
            resources.ApplyResources(this.btnAction4, "btnAction4");
            this.btnAction4.Name = "btnAction4";
            this.btnAction4.UseVisualStyleBackColor = true;
            this.btnAction4.Click += new EventHandler(this.Action_Click);
            // 
            // btnAction3
            // 
            resources.ApplyResources(this.btnAction3, "btnAction3");
            this.btnAction3.Name = "btnAction3";
            this.btnAction3.UseVisualStyleBackColor = true;
            this.btnAction3.Click += new EventHandler(this.Action_Click);
            // 
            // btnAction2
            // 
            resources.ApplyResources(this.btnAction2, "btnAction2");
            this.btnAction2.Name = "btnAction2";
            this.btnAction2.UseVisualStyleBackColor = true;
            this.btnAction2.Click += new EventHandler(this.Action_Click);
            // 
            // btnAction1
            // 
            resources.ApplyResources(this.btnAction1, "btnAction1");
            this.btnAction1.Name = "btnAction1";
            this.btnAction1.UseVisualStyleBackColor = true;
            this.btnAction1.Click += new EventHandler(this.Action_Click);
            // 
            // btnAction0
            // 
            resources.ApplyResources(this.btnAction0, "btnAction0");
            this.btnAction0.Name = "btnAction0";
            this.btnAction0.UseVisualStyleBackColor = true;
            this.btnAction0.Click += new EventHandler(this.Action_Click);
            // 
            // lblText4
            // 
            resources.ApplyResources(this.lblText4, "lblText4");
            this.lblText4.Name = "lblText4";
            // 
            // lblText3
            // 
            resources.ApplyResources(this.lblText3, "lblText3");
            this.lblText3.Name = "lblText3";
            // 
            // lblText2
            // 
            resources.ApplyResources(this.lblText2, "lblText2");
            this.lblText2.Name = "lblText2";
            // 
            // lblText1
            // 
            resources.ApplyResources(this.lblText1, "lblText1");
            this.lblText1.Name = "lblText1";
            // 
            // lblText0
            // 
            resources.ApplyResources(this.lblText0, "lblText0");
            this.lblText0.Name = "lblText0";
            // 
            // pnlAction4
            // 
            resources.ApplyResources(this.pnlAction4, "pnlAction4");
            this.pnlAction4.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAction4.Name = "pnlAction4";
            // 
            // pnlAction3
            // 
            resources.ApplyResources(this.pnlAction3, "pnlAction3");
            this.pnlAction3.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAction3.Name = "pnlAction3";
            // 
            // pnlAction2
            // 
            resources.ApplyResources(this.pnlAction2, "pnlAction2");
            this.pnlAction2.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAction2.Name = "pnlAction2";
            // 
            // pnlAction1
            // 
            resources.ApplyResources(this.pnlAction1, "pnlAction1");
            this.pnlAction1.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAction1.Name = "pnlAction1";
            // 
            // pnlAction0
            // 
            resources.ApplyResources(this.pnlAction0, "pnlAction0");
            this.pnlAction0.BorderStyle = BorderStyle.FixedSingle;
            this.pnlAction0.Name = "pnlAction0";
            // 
            // lblCaption3
            // 
            resources.ApplyResources(this.lblCaption3, "lblCaption3");
            this.lblCaption3.ForeColor = Color.DarkBlue;
            this.lblCaption3.Name = "lblCaption3";
            this.lblCaption3.DoubleClick += new EventHandler(this.Action_Click);
            // 
            // lblCaption2
            // 
            resources.ApplyResources(this.lblCaption2, "lblCaption2");
            this.lblCaption2.ForeColor = Color.DarkBlue;
            this.lblCaption2.Name = "lblCaption2";
            this.lblCaption2.DoubleClick += new EventHandler(this.Action_Click);
            // 
            // lblCaption1
            // 
            resources.ApplyResources(this.lblCaption1, "lblCaption1");
            this.lblCaption1.ForeColor = Color.DarkBlue;
            this.lblCaption1.Name = "lblCaption1";
            this.lblCaption1.DoubleClick += new EventHandler(this.Action_Click);
            // 
            // lblCaption4
            // 
            resources.ApplyResources(this.lblCaption4, "lblCaption4");
            this.lblCaption4.ForeColor = Color.DarkBlue;
            this.lblCaption4.Name = "lblCaption4";
            this.lblCaption4.DoubleClick += new EventHandler(this.Action_Click);
            // 
            // lblCaption0
            // 
            resources.ApplyResources(this.lblCaption0, "lblCaption0");
            this.lblCaption0.ForeColor = Color.DarkBlue;
            this.lblCaption0.Name = "lblCaption0";
            this.lblCaption0.DoubleClick += new EventHandler(this.Action_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = SystemColors.ControlText;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // StartupUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "StartupUI";
            this.panel2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
