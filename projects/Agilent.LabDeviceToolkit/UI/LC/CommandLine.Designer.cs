namespace Agilent.LabDeviceToolkit.UI.LC
{
    partial class CommandLine
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox cbCommand;
        private System.Windows.Forms.Button btnSend;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandLine));
            this.cbCommand = new System.Windows.Forms.ComboBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbCommand
            // 
            resources.ApplyResources(this.cbCommand, "cbCommand");
            this.cbCommand.FormattingEnabled = true;
            this.cbCommand.Name = "cbCommand";
            this.cbCommand.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cbCommand_KeyUp);
            this.cbCommand.TextChanged += new System.EventHandler(this.cbCommand_TextChanged);
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // CommandLine
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.cbCommand);
            this.Controls.Add(this.btnSend);
            this.MinimumSize = new System.Drawing.Size(200, 28);
            this.Name = "CommandLine";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
