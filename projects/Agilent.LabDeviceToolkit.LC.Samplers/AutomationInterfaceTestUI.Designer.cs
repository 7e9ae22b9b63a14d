namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	partial class AutomationInterfaceTestUI
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutomationInterfaceTestUI));
            this.mStatusGroupBox = new System.Windows.Forms.GroupBox();
            this.DevicePicture = new System.Windows.Forms.PictureBox();
            this.SamplerDeviceNameLabel = new System.Windows.Forms.Label();
            this.SamplerDeviceSerialNumberLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.AIDeviceNameLabel = new System.Windows.Forms.Label();
            this.AIDeviceSerialNumberLabel = new System.Windows.Forms.Label();
            this.HandlePlateGroupBox = new System.Windows.Forms.GroupBox();
            this.EjectPlateButton = new System.Windows.Forms.Button();
            this.MovePlateInButton = new System.Windows.Forms.Button();
            this.SidedoorGroupBox = new System.Windows.Forms.GroupBox();
            this.CloseSidedoorButton = new System.Windows.Forms.Button();
            this.OpenSidedoorButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.AdjustBarcodeButton = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.BarcodeTextBox = new System.Windows.Forms.TextBox();
            this.TestBarcodeReaderButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.mStatusTextBox = new System.Windows.Forms.TextBox();
            this.ResetButton = new System.Windows.Forms.Button();
            this.mStatusGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DevicePicture)).BeginInit();
            this.HandlePlateGroupBox.SuspendLayout();
            this.SidedoorGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mStatusGroupBox
            // 
            this.mStatusGroupBox.Controls.Add(this.DevicePicture);
            this.mStatusGroupBox.Controls.Add(this.SamplerDeviceNameLabel);
            this.mStatusGroupBox.Controls.Add(this.SamplerDeviceSerialNumberLabel);
            this.mStatusGroupBox.Controls.Add(this.panel1);
            this.mStatusGroupBox.Controls.Add(this.AIDeviceNameLabel);
            this.mStatusGroupBox.Controls.Add(this.AIDeviceSerialNumberLabel);
            resources.ApplyResources(this.mStatusGroupBox, "mStatusGroupBox");
            this.mStatusGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mStatusGroupBox.Name = "mStatusGroupBox";
            this.mStatusGroupBox.TabStop = false;
            // 
            // DevicePicture
            // 
            this.DevicePicture.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.DevicePicture, "DevicePicture");
            this.DevicePicture.Name = "DevicePicture";
            this.DevicePicture.TabStop = false;
            // 
            // SamplerDeviceNameLabel
            // 
            resources.ApplyResources(this.SamplerDeviceNameLabel, "SamplerDeviceNameLabel");
            this.SamplerDeviceNameLabel.Name = "SamplerDeviceNameLabel";
            // 
            // SamplerDeviceSerialNumberLabel
            // 
            resources.ApplyResources(this.SamplerDeviceSerialNumberLabel, "SamplerDeviceSerialNumberLabel");
            this.SamplerDeviceSerialNumberLabel.Name = "SamplerDeviceSerialNumberLabel";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // AIDeviceNameLabel
            // 
            resources.ApplyResources(this.AIDeviceNameLabel, "AIDeviceNameLabel");
            this.AIDeviceNameLabel.Name = "AIDeviceNameLabel";
            // 
            // AIDeviceSerialNumberLabel
            // 
            resources.ApplyResources(this.AIDeviceSerialNumberLabel, "AIDeviceSerialNumberLabel");
            this.AIDeviceSerialNumberLabel.Name = "AIDeviceSerialNumberLabel";
            // 
            // HandlePlateGroupBox
            // 
            this.HandlePlateGroupBox.Controls.Add(this.EjectPlateButton);
            this.HandlePlateGroupBox.Controls.Add(this.MovePlateInButton);
            this.HandlePlateGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.HandlePlateGroupBox, "HandlePlateGroupBox");
            this.HandlePlateGroupBox.Name = "HandlePlateGroupBox";
            this.HandlePlateGroupBox.TabStop = false;
            // 
            // EjectPlateButton
            // 
            resources.ApplyResources(this.EjectPlateButton, "EjectPlateButton");
            this.EjectPlateButton.Name = "EjectPlateButton";
            this.EjectPlateButton.UseVisualStyleBackColor = true;
            this.EjectPlateButton.Click += new System.EventHandler(this.EjectPlateButton_Click);
            // 
            // MovePlateInButton
            // 
            resources.ApplyResources(this.MovePlateInButton, "MovePlateInButton");
            this.MovePlateInButton.Name = "MovePlateInButton";
            this.MovePlateInButton.UseVisualStyleBackColor = true;
            this.MovePlateInButton.Click += new System.EventHandler(this.MovePlateInButton_Click);
            // 
            // SidedoorGroupBox
            // 
            this.SidedoorGroupBox.Controls.Add(this.CloseSidedoorButton);
            this.SidedoorGroupBox.Controls.Add(this.OpenSidedoorButton);
            this.SidedoorGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.SidedoorGroupBox, "SidedoorGroupBox");
            this.SidedoorGroupBox.Name = "SidedoorGroupBox";
            this.SidedoorGroupBox.TabStop = false;
            // 
            // CloseSidedoorButton
            // 
            resources.ApplyResources(this.CloseSidedoorButton, "CloseSidedoorButton");
            this.CloseSidedoorButton.Name = "CloseSidedoorButton";
            this.CloseSidedoorButton.UseVisualStyleBackColor = true;
            this.CloseSidedoorButton.Click += new System.EventHandler(this.CloseSidedoorButton_Click);
            // 
            // OpenSidedoorButton
            // 
            resources.ApplyResources(this.OpenSidedoorButton, "OpenSidedoorButton");
            this.OpenSidedoorButton.Name = "OpenSidedoorButton";
            this.OpenSidedoorButton.UseVisualStyleBackColor = true;
            this.OpenSidedoorButton.Click += new System.EventHandler(this.OpenSidedoorButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.AdjustBarcodeButton);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.BarcodeTextBox);
            this.groupBox1.Controls.Add(this.TestBarcodeReaderButton);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // AdjustBarcodeButton
            // 
            resources.ApplyResources(this.AdjustBarcodeButton, "AdjustBarcodeButton");
            this.AdjustBarcodeButton.BackColor = System.Drawing.SystemColors.Control;
            this.AdjustBarcodeButton.Name = "AdjustBarcodeButton";
            this.AdjustBarcodeButton.UseVisualStyleBackColor = true;
            this.AdjustBarcodeButton.CheckedChanged += new System.EventHandler(this.AdjustBarcodeButton_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // BarcodeTextBox
            // 
            resources.ApplyResources(this.BarcodeTextBox, "BarcodeTextBox");
            this.BarcodeTextBox.Name = "BarcodeTextBox";
            this.BarcodeTextBox.ReadOnly = true;
            // 
            // TestBarcodeReaderButton
            // 
            resources.ApplyResources(this.TestBarcodeReaderButton, "TestBarcodeReaderButton");
            this.TestBarcodeReaderButton.Name = "TestBarcodeReaderButton";
            this.TestBarcodeReaderButton.UseVisualStyleBackColor = true;
            this.TestBarcodeReaderButton.Click += new System.EventHandler(this.TestBarcodeReaderButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.mStatusTextBox);
            this.groupBox2.Controls.Add(this.ResetButton);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // mStatusTextBox
            // 
            this.mStatusTextBox.BackColor = System.Drawing.Color.White;
            this.mStatusTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.mStatusTextBox, "mStatusTextBox");
            this.mStatusTextBox.Name = "mStatusTextBox";
            this.mStatusTextBox.ReadOnly = true;
            this.mStatusTextBox.TabStop = false;
            // 
            // ResetButton
            // 
            resources.ApplyResources(this.ResetButton, "ResetButton");
            this.ResetButton.Name = "ResetButton";
            this.ResetButton.UseVisualStyleBackColor = true;
            this.ResetButton.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // AutomationInterfaceTestUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.mStatusGroupBox);
            this.Controls.Add(this.HandlePlateGroupBox);
            this.Controls.Add(this.SidedoorGroupBox);
            this.Name = "AutomationInterfaceTestUI";
            this.Load += new System.EventHandler(this.AutomationInterfaceTestUI_Load);
            this.BackColorChanged += new System.EventHandler(this.AutomationInterfaceTestUI_BackColorChanged);
            this.mStatusGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DevicePicture)).EndInit();
            this.HandlePlateGroupBox.ResumeLayout(false);
            this.SidedoorGroupBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
