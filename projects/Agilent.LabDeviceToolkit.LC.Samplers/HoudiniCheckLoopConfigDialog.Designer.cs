namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class HoudiniCheckLoopConfigDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HoudiniCheckLoopConfigDialog));
            this.hintLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.replyLabel = new System.Windows.Forms.Label();
            this.houdiniLoopConfig = new Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniLoopConfig();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // hintLabel
            // 
            this.hintLabel.BackColor = System.Drawing.SystemColors.Info;
            this.hintLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.hintLabel.ForeColor = System.Drawing.SystemColors.InfoText;
            resources.ApplyResources(this.hintLabel, "hintLabel");
            this.hintLabel.Name = "hintLabel";
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // replyLabel
            // 
            this.replyLabel.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.replyLabel, "replyLabel");
            this.replyLabel.Name = "replyLabel";
            // 
            // houdiniLoopConfig
            // 
            this.houdiniLoopConfig.CurrentProductLevel = "";
            this.houdiniLoopConfig.Format = "0";
            this.houdiniLoopConfig.HasBeenUpdated = false;
            this.houdiniLoopConfig.Instruction = "";
            this.houdiniLoopConfig.InstructionUserFriendlyName = "";
            this.houdiniLoopConfig.Instrument = null;
            this.houdiniLoopConfig.Item = null;
            resources.ApplyResources(this.houdiniLoopConfig, "houdiniLoopConfig");
            this.houdiniLoopConfig.Name = "houdiniLoopConfig";
            this.houdiniLoopConfig.PollingEnabled = false;
            this.houdiniLoopConfig.PollingInterval = 0;
            this.houdiniLoopConfig.PostPopup = "";
            this.houdiniLoopConfig.PostPopupIfNoError = "";
            this.houdiniLoopConfig.PostPopupIfError = "";
            this.houdiniLoopConfig.PrePopup = "";
            this.houdiniLoopConfig.Query = "";
            this.houdiniLoopConfig.Setpoints = "";
            this.houdiniLoopConfig.Title = "";
            this.houdiniLoopConfig.Tooltip = "";
            this.houdiniLoopConfig.UpdateEventCodes = "";
            // 
            // HoudiniCheckLoopConfigDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.replyLabel);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.hintLabel);
            this.Controls.Add(this.houdiniLoopConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HoudiniCheckLoopConfigDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label hintLabel;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniLoopConfig houdiniLoopConfig;
        private System.Windows.Forms.Label replyLabel;
    }
}
