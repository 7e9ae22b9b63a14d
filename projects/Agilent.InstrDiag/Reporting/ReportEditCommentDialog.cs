/*
 * Edits the report comment held in a static default that every instance shares. The constructor
 * fills the text box from that default and picks the Add or Edit title by whether it is empty. OK
 * writes the text back to the default and, when the checkbox is ticked, also stores it through the
 * user settings.
 */
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Reporting
{
    public class ReportEditCommentDialog : Form
    {
        private Ctrl.IUserSettings userSettings;

        /// <summary>
        /// Static, so a comment accepted in one dialog prefills the next one opened in the same
        /// process.
        /// </summary>
        private static String reportCommentDefault = String.Empty;
        public String ReportComment
        {
            get { return textBoxReportComment.Text; }
            set { textBoxReportComment.Text = value; }
        }
        public static String ReportCommentDefault
        {
            get { return reportCommentDefault;}
            set { reportCommentDefault = value; }
        }
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxReportComment;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.CheckBox checkBoxDefault;
        private System.ComponentModel.IContainer components = null;

        public ReportEditCommentDialog(Ctrl.IUserSettings userSettings)
        {
            this.userSettings = userSettings;

            InitializeComponent();
            CurrentVisualStyle.VisualStyle.ApplyVisualStyle(this);

            if (String.IsNullOrEmpty(reportCommentDefault))
            {
                this.Text = ReportStrings.ReportCommentDialogTitleAdd;
            }
            else
            {
                this.Text = ReportStrings.ReportCommentDialogTitleEdit;
            }

            textBoxReportComment.Text = reportCommentDefault;

            // This must follow the text assignment above. Setting a non-empty default raises
            // TextChanged, which would otherwise leave OK enabled before the user has edited
            // anything.
            buttonOk.Enabled = false;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // The comment is stored under the "ReportCommentDefault" key only when the checkbox is
            // ticked, while the static default is updated either way. The button's DialogResult
            // then closes the form with OK.
            if (checkBoxDefault.Checked)
                userSettings.Set<String>("ReportCommentDefault", textBoxReportComment.Text);

            reportCommentDefault = textBoxReportComment.Text;
        }

        private void textBoxReportComment_TextChanged(object sender, EventArgs e)
        {
            buttonOk.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportEditCommentDialog));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxReportComment = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.checkBoxDefault = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxDefault);
            this.groupBox1.Controls.Add(this.textBoxReportComment);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // textBoxReportComment
            // 
            resources.ApplyResources(this.textBoxReportComment, "textBoxReportComment");
            this.textBoxReportComment.Name = "textBoxReportComment";
            this.textBoxReportComment.TextChanged += new System.EventHandler(this.textBoxReportComment_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.buttonApply);
            this.buttonPanel.Controls.Add(this.buttonCancel);
            this.buttonPanel.Controls.Add(this.buttonOk);
            resources.ApplyResources(this.buttonPanel, "buttonPanel");
            this.buttonPanel.Name = "buttonPanel";
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // checkBoxDefault
            // 
            resources.ApplyResources(this.checkBoxDefault, "checkBoxDefault");
            this.checkBoxDefault.Name = "checkBoxDefault";
            this.checkBoxDefault.UseVisualStyleBackColor = true;
            // 
            // ReportEditCommentDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportEditCommentDialog";
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }


    }

}
