namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class AfracoDelayVolumeControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AfracoDelayVolumeControl));
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.ConfiguredDevicesListView = new EnhancedListView();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
            this.panel2 = new System.Windows.Forms.Panel();
            this.RemoveLinkLabel = new System.Windows.Forms.LinkLabel();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.AvailableDevicesListView = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.panel5 = new System.Windows.Forms.Panel();
            this.MaxNumberOfDetectorsMessage = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.StatusGroupBox = new System.Windows.Forms.GroupBox();
            this.SamplerIdentifierLabel = new System.Windows.Forms.Label();
            this.ResetButton = new System.Windows.Forms.Button();
            this.lcStatusBox1 = new Agilent.LabDeviceToolkit.LC.LCStatusBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ConfigurationGroupBox = new System.Windows.Forms.GroupBox();
            this.ConfigurationPanel = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.DelayTimeTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.DelayVolumeTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.groupBox3.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panel5.SuspendLayout();
            this.MaxNumberOfDetectorsMessage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.StatusGroupBox.SuspendLayout();
            this.ConfigurationGroupBox.SuspendLayout();
            this.ConfigurationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tabControl1);
            this.groupBox3.Controls.Add(this.panel5);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.ConfiguredDevicesListView);
            this.tabPage1.Controls.Add(this.panel2);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // ConfiguredDevicesListView
            // 
            this.ConfiguredDevicesListView.CheckBoxes = true;
            this.ConfiguredDevicesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader9,
            this.columnHeader10,
            this.columnHeader12});
            resources.ApplyResources(this.ConfiguredDevicesListView, "ConfiguredDevicesListView");
            this.ConfiguredDevicesListView.FullRowSelect = true;
            this.ConfiguredDevicesListView.GridLines = true;
            this.ConfiguredDevicesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ConfiguredDevicesListView.HideSelection = false;
            this.ConfiguredDevicesListView.MultiSelect = false;
            this.ConfiguredDevicesListView.Name = "ConfiguredDevicesListView";
            this.ConfiguredDevicesListView.OwnerDraw = true;
            this.ConfiguredDevicesListView.ShowGroups = false;
            this.ConfiguredDevicesListView.UseCompatibleStateImageBehavior = false;
            this.ConfiguredDevicesListView.View = System.Windows.Forms.View.Details;
            this.ConfiguredDevicesListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ConfiguredDevicesListView_ItemCheck);
            this.ConfiguredDevicesListView.SelectedIndexChanged += new System.EventHandler(this.DelayVolumeInformationListView_SelectedIndexChanged);
            this.ConfiguredDevicesListView.Resize += new System.EventHandler(this.ConfiguredDevicesListView_Resize);
            // 
            // columnHeader9
            // 
            resources.ApplyResources(this.columnHeader9, "columnHeader9");
            // 
            // columnHeader10
            // 
            resources.ApplyResources(this.columnHeader10, "columnHeader10");
            // 
            // columnHeader12
            // 
            resources.ApplyResources(this.columnHeader12, "columnHeader12");
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.RemoveLinkLabel);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.panel2.BackColorChanged += new System.EventHandler(this.panel2_BackColorChanged);
            // 
            // RemoveLinkLabel
            // 
            resources.ApplyResources(this.RemoveLinkLabel, "RemoveLinkLabel");
            this.RemoveLinkLabel.Name = "RemoveLinkLabel";
            this.RemoveLinkLabel.TabStop = true;
            this.RemoveLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.RemoveLinkLabel_LinkClicked);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.AvailableDevicesListView);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // AvailableDevicesListView
            // 
            this.AvailableDevicesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader7});
            resources.ApplyResources(this.AvailableDevicesListView, "AvailableDevicesListView");
            this.AvailableDevicesListView.FullRowSelect = true;
            this.AvailableDevicesListView.GridLines = true;
            this.AvailableDevicesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.AvailableDevicesListView.HideSelection = false;
            this.AvailableDevicesListView.MultiSelect = false;
            this.AvailableDevicesListView.Name = "AvailableDevicesListView";
            this.AvailableDevicesListView.UseCompatibleStateImageBehavior = false;
            this.AvailableDevicesListView.View = System.Windows.Forms.View.Details;
            this.AvailableDevicesListView.SelectedIndexChanged += new System.EventHandler(this.DelayVolumeInformationListView_SelectedIndexChanged);
            this.AvailableDevicesListView.Resize += new System.EventHandler(this.AvailableDevicesListView_Resize);
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.MaxNumberOfDetectorsMessage);
            this.panel5.Controls.Add(this.StatusGroupBox);
            this.panel5.Controls.Add(this.panel1);
            this.panel5.Controls.Add(this.ConfigurationGroupBox);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // MaxNumberOfDetectorsMessage
            // 
            this.MaxNumberOfDetectorsMessage.Controls.Add(this.label5);
            this.MaxNumberOfDetectorsMessage.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.MaxNumberOfDetectorsMessage, "MaxNumberOfDetectorsMessage");
            this.MaxNumberOfDetectorsMessage.Name = "MaxNumberOfDetectorsMessage";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Name = "label5";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = Images.infoBubble;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // StatusGroupBox
            // 
            this.StatusGroupBox.Controls.Add(this.SamplerIdentifierLabel);
            this.StatusGroupBox.Controls.Add(this.ResetButton);
            this.StatusGroupBox.Controls.Add(this.lcStatusBox1);
            resources.ApplyResources(this.StatusGroupBox, "StatusGroupBox");
            this.StatusGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.StatusGroupBox.Name = "StatusGroupBox";
            this.StatusGroupBox.TabStop = false;
            // 
            // SamplerIdentifierLabel
            // 
            resources.ApplyResources(this.SamplerIdentifierLabel, "SamplerIdentifierLabel");
            this.SamplerIdentifierLabel.Name = "SamplerIdentifierLabel";
            // 
            // ResetButton
            // 
            resources.ApplyResources(this.ResetButton, "ResetButton");
            this.ResetButton.Name = "ResetButton";
            this.ResetButton.UseVisualStyleBackColor = true;
            this.ResetButton.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // lcStatusBox1
            // 
            this.lcStatusBox1.BackColor = System.Drawing.Color.Gray;
            this.lcStatusBox1.Black = System.Drawing.Color.Black;
            this.lcStatusBox1.Blue = System.Drawing.Color.Blue;
            this.lcStatusBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lcStatusBox1.DeviceDriver = null;
            resources.ApplyResources(this.lcStatusBox1, "lcStatusBox1");
            this.lcStatusBox1.ForeColor = System.Drawing.Color.White;
            this.lcStatusBox1.Green = System.Drawing.Color.Lime;
            this.lcStatusBox1.Grey = System.Drawing.Color.Gray;
            this.lcStatusBox1.Magenta = System.Drawing.Color.Magenta;
            this.lcStatusBox1.Module = null;
            this.lcStatusBox1.Name = "lcStatusBox1";
            this.lcStatusBox1.Red = System.Drawing.Color.Red;
            this.lcStatusBox1.ShowCombinedModules = false;
            this.lcStatusBox1.TextOverload = "";
            this.lcStatusBox1.White = System.Drawing.Color.White;
            this.lcStatusBox1.Yellow = System.Drawing.Color.Yellow;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // ConfigurationGroupBox
            // 
            this.ConfigurationGroupBox.Controls.Add(this.ConfigurationPanel);
            resources.ApplyResources(this.ConfigurationGroupBox, "ConfigurationGroupBox");
            this.ConfigurationGroupBox.Name = "ConfigurationGroupBox";
            this.ConfigurationGroupBox.TabStop = false;
            // 
            // ConfigurationPanel
            // 
            this.ConfigurationPanel.Controls.Add(this.label4);
            this.ConfigurationPanel.Controls.Add(this.label3);
            this.ConfigurationPanel.Controls.Add(this.ApplyButton);
            this.ConfigurationPanel.Controls.Add(this.DelayTimeTextBox);
            this.ConfigurationPanel.Controls.Add(this.label1);
            this.ConfigurationPanel.Controls.Add(this.DelayVolumeTextBox);
            this.ConfigurationPanel.Controls.Add(this.label2);
            resources.ApplyResources(this.ConfigurationPanel, "ConfigurationPanel");
            this.ConfigurationPanel.Name = "ConfigurationPanel";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // ApplyButton
            // 
            resources.ApplyResources(this.ApplyButton, "ApplyButton");
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.UseVisualStyleBackColor = true;
            this.ApplyButton.Click += new System.EventHandler(this.ApplyButton_Click);
            // 
            // DelayTimeTextBox
            // 
            this.DelayTimeTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.DelayTimeTextBox.Culture = new System.Globalization.CultureInfo("");
            this.DelayTimeTextBox.ErrorCaptureFocus = false;
            this.DelayTimeTextBox.ErrorColor = System.Drawing.Color.Transparent;
            this.DelayTimeTextBox.ErrorHint = null;
            this.DelayTimeTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            this.DelayTimeTextBox.HidePromptOnLeave = true;
            resources.ApplyResources(this.DelayTimeTextBox, "DelayTimeTextBox");
            this.DelayTimeTextBox.MouseWheelDelta = 3D;
            this.DelayTimeTextBox.MouseWheelNumberAlternation = false;
            this.DelayTimeTextBox.Name = "DelayTimeTextBox";
            this.DelayTimeTextBox.Number = double.NaN;
            this.DelayTimeTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.DelayTimeTextBox.TextReplacementKeptWhileFocused = false;
            this.DelayTimeTextBox.ValidateOnTextChange = true;
            this.DelayTimeTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // DelayVolumeTextBox
            // 
            this.DelayVolumeTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.DelayVolumeTextBox.Culture = new System.Globalization.CultureInfo("");
            this.DelayVolumeTextBox.ErrorCaptureFocus = false;
            this.DelayVolumeTextBox.ErrorColor = System.Drawing.Color.Transparent;
            this.DelayVolumeTextBox.ErrorHint = null;
            this.DelayVolumeTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            this.DelayVolumeTextBox.HidePromptOnLeave = true;
            resources.ApplyResources(this.DelayVolumeTextBox, "DelayVolumeTextBox");
            this.DelayVolumeTextBox.MouseWheelDelta = 3D;
            this.DelayVolumeTextBox.MouseWheelNumberAlternation = false;
            this.DelayVolumeTextBox.Name = "DelayVolumeTextBox";
            this.DelayVolumeTextBox.Number = double.NaN;
            this.DelayVolumeTextBox.NumberStyles = System.Globalization.NumberStyles.Integer;
            this.DelayVolumeTextBox.TextReplacementKeptWhileFocused = false;
            this.DelayVolumeTextBox.ValidateOnTextChange = true;
            this.DelayVolumeTextBox.ValidColor = System.Drawing.SystemColors.Window;
            this.DelayVolumeTextBox.TextChanged += new System.EventHandler(this.DelayVolumeTextBox_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // AfracoDelayVolumeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Name = "AfracoDelayVolumeControl";
            this.groupBox3.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.MaxNumberOfDetectorsMessage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.StatusGroupBox.ResumeLayout(false);
            this.ConfigurationGroupBox.ResumeLayout(false);
            this.ConfigurationPanel.ResumeLayout(false);
            this.ConfigurationPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ListView AvailableDevicesListView;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private EnhancedListView ConfiguredDevicesListView;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader12;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.GroupBox StatusGroupBox;
        private System.Windows.Forms.Button ResetButton;
        private Agilent.LabDeviceToolkit.LC.LCStatusBox lcStatusBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox ConfigurationGroupBox;
        private System.Windows.Forms.Panel ConfigurationPanel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button ApplyButton;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox DelayTimeTextBox;
        private System.Windows.Forms.Label label1;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox DelayVolumeTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label SamplerIdentifierLabel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.LinkLabel RemoveLinkLabel;
        private System.Windows.Forms.Panel MaxNumberOfDetectorsMessage;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label5;
    }
}
