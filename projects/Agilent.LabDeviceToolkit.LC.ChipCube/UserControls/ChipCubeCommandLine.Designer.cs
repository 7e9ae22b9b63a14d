namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    partial class ChipCubeCommandLine
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChipCubeCommandLine));
            this.PropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ShowDetailsLinkLabel = new System.Windows.Forms.LinkLabel();
            this.ReplyMessageLabel = new System.Windows.Forms.Label();
            this.ReplyLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SendButton = new System.Windows.Forms.Button();
            this.CommandTextBox = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // PropertyGrid
            // 
            this.PropertyGrid.CommandsVisibleIfAvailable = false;
            resources.ApplyResources(this.PropertyGrid, "PropertyGrid");
            this.PropertyGrid.Name = "PropertyGrid";
            this.PropertyGrid.ToolbarVisible = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ShowDetailsLinkLabel);
            this.panel1.Controls.Add(this.ReplyMessageLabel);
            this.panel1.Controls.Add(this.ReplyLabel);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.SendButton);
            this.panel1.Controls.Add(this.CommandTextBox);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ShowDetailsLinkLabel
            // 
            resources.ApplyResources(this.ShowDetailsLinkLabel, "ShowDetailsLinkLabel");
            this.ShowDetailsLinkLabel.Name = "ShowDetailsLinkLabel";
            this.ShowDetailsLinkLabel.TabStop = true;
            this.ShowDetailsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // ReplyMessageLabel
            // 
            resources.ApplyResources(this.ReplyMessageLabel, "ReplyMessageLabel");
            this.ReplyMessageLabel.Name = "ReplyMessageLabel";
            // 
            // ReplyLabel
            // 
            resources.ApplyResources(this.ReplyLabel, "ReplyLabel");
            this.ReplyLabel.Name = "ReplyLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SendButton
            // 
            resources.ApplyResources(this.SendButton, "SendButton");
            this.SendButton.Name = "SendButton";
            this.SendButton.UseVisualStyleBackColor = true;
            this.SendButton.Click += new System.EventHandler(this.SendButton_Click);
            // 
            // CommandTextBox
            // 
            resources.ApplyResources(this.CommandTextBox, "CommandTextBox");
            this.CommandTextBox.Name = "CommandTextBox";
            this.CommandTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CommandTextBox_KeyPress);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Name = "panel2";
            // 
            // ChipCubeCommandLine
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PropertyGrid);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ChipCubeCommandLine";
            this.Load += new System.EventHandler(this.ChipCubeCommandLine_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.PropertyGrid PropertyGrid;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label ReplyMessageLabel;
        private System.Windows.Forms.Label ReplyLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button SendButton;
        private System.Windows.Forms.TextBox CommandTextBox;
        private System.Windows.Forms.LinkLabel ShowDetailsLinkLabel;
        private System.Windows.Forms.Panel panel2;
    }
}
