using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static System.Windows.Forms.AnchorStyles;
using static System.Windows.Forms.DockStyle;
using static System.Windows.Forms.AutoScaleMode;
using static System.Drawing.SystemColors;
using static System.Windows.Forms.DialogResult;
using static System.Windows.Forms.FormBorderStyle;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    partial class ReportOptionsRadioButtonGroup
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportOptionsRadioButtonGroup));
            this.panelRadioButtons = new System.Windows.Forms.Panel();
            this.radioButtonLeft = new System.Windows.Forms.RadioButton();
            this.radioButtonMiddle = new System.Windows.Forms.RadioButton();
            this.radioButtonRight = new System.Windows.Forms.RadioButton();
            this.labelText = new System.Windows.Forms.Label();
            this.panelRadioButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelRadioButtons
            // 
            this.panelRadioButtons.Controls.Add(this.radioButtonLeft);
            this.panelRadioButtons.Controls.Add(this.radioButtonMiddle);
            this.panelRadioButtons.Controls.Add(this.radioButtonRight);
            resources.ApplyResources(this.panelRadioButtons, "panelRadioButtons");
            this.panelRadioButtons.Name = "panelRadioButtons";
            this.panelRadioButtons.SizeChanged += new System.EventHandler(this.panelRadioButtons_SizeChanged);
            // 
            // radioButtonLeft
            // 
            resources.ApplyResources(this.radioButtonLeft, "radioButtonLeft");
            this.radioButtonLeft.Name = "radioButtonLeft";
            this.radioButtonLeft.TabStop = true;
            this.radioButtonLeft.UseVisualStyleBackColor = true;
            this.radioButtonLeft.CheckedChanged += new System.EventHandler(this.radioButtonLeft_CheckedChanged);
            // 
            // radioButtonMiddle
            // 
            resources.ApplyResources(this.radioButtonMiddle, "radioButtonMiddle");
            this.radioButtonMiddle.Name = "radioButtonMiddle";
            this.radioButtonMiddle.TabStop = true;
            this.radioButtonMiddle.UseVisualStyleBackColor = true;
            this.radioButtonMiddle.CheckedChanged += new System.EventHandler(this.radioButtonMiddle_CheckedChanged);
            // 
            // radioButtonRight
            // 
            resources.ApplyResources(this.radioButtonRight, "radioButtonRight");
            this.radioButtonRight.Name = "radioButtonRight";
            this.radioButtonRight.TabStop = true;
            this.radioButtonRight.UseVisualStyleBackColor = true;
            this.radioButtonRight.CheckedChanged += new System.EventHandler(this.radioButtonRight_CheckedChanged);
            // 
            // labelText
            // 
            resources.ApplyResources(this.labelText, "labelText");
            this.labelText.Name = "labelText";
            // 
            // ReportOptionsRadioButtonGroup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRadioButtons);
            this.Controls.Add(this.labelText);
            this.Name = "ReportOptionsRadioButtonGroup";
            this.panelRadioButtons.ResumeLayout(false);
            this.panelRadioButtons.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelRadioButtons;
        private System.Windows.Forms.RadioButton radioButtonRight;
        private System.Windows.Forms.RadioButton radioButtonLeft;
        private System.Windows.Forms.RadioButton radioButtonMiddle;
        private System.Windows.Forms.Label labelText;

    }
}
