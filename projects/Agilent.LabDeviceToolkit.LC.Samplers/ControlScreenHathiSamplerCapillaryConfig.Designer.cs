namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class ControlScreenHathiSamplerCapillaryConfig
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox loopPreparativeCapillaryComboBox;
        private System.Windows.Forms.ComboBox loopAnalyticalCapillaryComboBox;
        private System.Windows.Forms.Button sendButton;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlScreenHathiSamplerCapillaryConfig));
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel7 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.sendButton = new System.Windows.Forms.Button();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.loopPreparativeCapillaryComboBox = new System.Windows.Forms.ComboBox();
            this.loopAnalyticalCapillaryComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)this.errorProvider).BeginInit();
            this.panel7.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel9.SuspendLayout();
            this.SuspendLayout();

            // errorProvider
            this.errorProvider.ContainerControl = this;

            // panel7
            this.panel7.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";

            // groupBox2
            this.groupBox2.Controls.Add(this.sendButton);
            this.groupBox2.Controls.Add(this.panel8);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;

            // sendButton
            resources.ApplyResources(this.sendButton, "sendButton");
            this.sendButton.Name = "sendButton";
            this.sendButton.UseVisualStyleBackColor = true;

            // panel8
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.BackColor = System.Drawing.Color.Gray;
            this.panel8.Controls.Add(this.panel9);
            this.panel8.Name = "panel8";

            // panel9
            this.panel9.BackColor = System.Drawing.SystemColors.Control;
            this.panel9.Controls.Add(this.loopPreparativeCapillaryComboBox);
            this.panel9.Controls.Add(this.loopAnalyticalCapillaryComboBox);
            this.panel9.Controls.Add(this.label7);
            this.panel9.Controls.Add(this.label8);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";

            // loopPreparativeCapillaryComboBox
            resources.ApplyResources(this.loopPreparativeCapillaryComboBox, "loopCapillaryComboBox");
            this.loopPreparativeCapillaryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.loopPreparativeCapillaryComboBox.FormattingEnabled = true;
            this.loopPreparativeCapillaryComboBox.Items.AddRange(new object[]
            {
                resources.GetString("loopCapillaryComboBox.Items"),
                resources.GetString("loopCapillaryComboBox.Items1"),
                resources.GetString("loopCapillaryComboBox.Items2")
            });
            this.loopPreparativeCapillaryComboBox.Name = "loopCapillaryComboBox";
            this.loopPreparativeCapillaryComboBox.SelectedIndexChanged += new System.EventHandler(this.capillaryComboBox_SelectedIndexChanged);

            // loopAnalyticalCapillaryComboBox
            resources.ApplyResources(this.loopAnalyticalCapillaryComboBox, "seatCapillaryComboBox");
            this.loopAnalyticalCapillaryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.loopAnalyticalCapillaryComboBox.FormattingEnabled = true;
            this.loopAnalyticalCapillaryComboBox.Items.AddRange(new object[]
            {
                resources.GetString("seatCapillaryComboBox.Items"),
                resources.GetString("seatCapillaryComboBox.Items1"),
                resources.GetString("seatCapillaryComboBox.Items2"),
                resources.GetString("seatCapillaryComboBox.Items3"),
                resources.GetString("seatCapillaryComboBox.Items4"),
                resources.GetString("seatCapillaryComboBox.Items5")
            });
            this.loopAnalyticalCapillaryComboBox.Name = "seatCapillaryComboBox";
            this.loopAnalyticalCapillaryComboBox.SelectedIndexChanged += new System.EventHandler(this.capillaryComboBox_SelectedIndexChanged);

            // label7
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";

            // label8
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";

            // ControlScreenHathiSamplerCapillaryConfig
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel7);
            this.Name = "ControlScreenHathiSamplerCapillaryConfig";
            ((System.ComponentModel.ISupportInitialize)this.errorProvider).EndInit();
            this.panel7.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
