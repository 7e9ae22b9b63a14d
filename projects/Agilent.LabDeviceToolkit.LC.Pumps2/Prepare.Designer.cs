namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    partial class Prepare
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Prepare));
            this.lblPurge = new System.Windows.Forms.Label();
            this.ntbPressure = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.lblpressure = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            this.lblFlow = new System.Windows.Forms.Label();
            this.lblChannels = new System.Windows.Forms.Label();
            this.pPurgeSelection = new System.Windows.Forms.Panel();
            this.radioPurge = new System.Windows.Forms.RadioButton();
            this.radioSkip = new System.Windows.Forms.RadioButton();
            this.lblCompressbility = new System.Windows.Forms.Label();
            this.panelChannels = new System.Windows.Forms.Panel();
            this.pPurgeSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPurge
            // 
            resources.ApplyResources(this.lblPurge, "lblPurge");
            this.lblPurge.Name = "lblPurge";
            // 
            // ntbPressure
            // 
            this.ntbPressure.BackColor = System.Drawing.SystemColors.Window;
            this.ntbPressure.Culture = new System.Globalization.CultureInfo("en-US");
            this.ntbPressure.ErrorCaptureFocus = false;
            this.ntbPressure.ErrorColor = System.Drawing.Color.Transparent;
            this.ntbPressure.ErrorHint = null;
            this.ntbPressure.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.ntbPressure, "ntbPressure");
            this.ntbPressure.MouseWheelDelta = 3D;
            this.ntbPressure.MouseWheelNumberAlternation = false;
            this.ntbPressure.Name = "ntbPressure";
            this.ntbPressure.Number = double.NaN;
            this.ntbPressure.NumberStyles = System.Globalization.NumberStyles.Float;
            this.ntbPressure.TextReplacementKeptWhileFocused = false;
            this.ntbPressure.ValidateOnTextChange = false;
            this.ntbPressure.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // lblpressure
            // 
            resources.ApplyResources(this.lblpressure, "lblpressure");
            this.lblpressure.Name = "lblpressure";
            // 
            // lblTime
            // 
            resources.ApplyResources(this.lblTime, "lblTime");
            this.lblTime.Name = "lblTime";
            // 
            // lblFlow
            // 
            resources.ApplyResources(this.lblFlow, "lblFlow");
            this.lblFlow.Name = "lblFlow";
            // 
            // lblChannels
            // 
            resources.ApplyResources(this.lblChannels, "lblChannels");
            this.lblChannels.Name = "lblChannels";
            // 
            // pPurgeSelection
            // 
            this.pPurgeSelection.Controls.Add(this.radioPurge);
            this.pPurgeSelection.Controls.Add(this.radioSkip);
            resources.ApplyResources(this.pPurgeSelection, "pPurgeSelection");
            this.pPurgeSelection.Name = "pPurgeSelection";
            // 
            // radioPurge
            // 
            resources.ApplyResources(this.radioPurge, "radioPurge");
            this.radioPurge.Checked = true;
            this.radioPurge.Name = "radioPurge";
            this.radioPurge.TabStop = true;
            this.radioPurge.UseVisualStyleBackColor = true;
            // 
            // radioSkip
            // 
            resources.ApplyResources(this.radioSkip, "radioSkip");
            this.radioSkip.Name = "radioSkip";
            this.radioSkip.UseVisualStyleBackColor = true;
            // 
            // lblCompressbility
            // 
            resources.ApplyResources(this.lblCompressbility, "lblCompressbility");
            this.lblCompressbility.Name = "lblCompressbility";
            // 
            // panelChannels
            // 
            resources.ApplyResources(this.panelChannels, "panelChannels");
            this.panelChannels.Name = "panelChannels";
            // 
            // Prepare
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelChannels);
            this.Controls.Add(this.lblCompressbility);
            this.Controls.Add(this.lblPurge);
            this.Controls.Add(this.ntbPressure);
            this.Controls.Add(this.lblpressure);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblFlow);
            this.Controls.Add(this.lblChannels);
            this.Controls.Add(this.pPurgeSelection);
            this.Name = "Prepare";
            this.pPurgeSelection.ResumeLayout(false);
            this.pPurgeSelection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblPurge;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox ntbPressure;
        private System.Windows.Forms.Label lblpressure;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.Label lblFlow;
        private System.Windows.Forms.Label lblChannels;
        private System.Windows.Forms.Panel pPurgeSelection;
        private System.Windows.Forms.RadioButton radioPurge;
        private System.Windows.Forms.RadioButton radioSkip;
        private System.Windows.Forms.Panel panelChannels;
        private System.Windows.Forms.Label lblCompressbility;
    }
}
