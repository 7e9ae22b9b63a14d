using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class AfracoPositionAccuracyControl
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AfracoPositionAccuracyControl));
            this.AxisCorrValZLabel = new System.Windows.Forms.Label();
            this.AxisCorrValYLabel = new System.Windows.Forms.Label();
            this.AxisCorrValXLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.HeightGroupBox = new System.Windows.Forms.GroupBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.PositionOffsetGroupBox = new System.Windows.Forms.GroupBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.DeviceGroupBox = new System.Windows.Forms.GroupBox();
            this.ResetButton = new System.Windows.Forms.Button();
            this.PrevPosButton = new System.Windows.Forms.Button();
            this.panel5 = new System.Windows.Forms.Panel();
            this.ControlGroupBox = new System.Windows.Forms.GroupBox();
            this.SaveButton = new System.Windows.Forms.Button();
            this.NextPosButton = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.NavigationGroupBox = new System.Windows.Forms.GroupBox();
            this.PlateProgressBar = new System.Windows.Forms.ProgressBar();
            this.PositionProgressBar = new System.Windows.Forms.ProgressBar();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel7 = new System.Windows.Forms.Panel();
            this.StatusGroupBox = new System.Windows.Forms.GroupBox();
            this.SamplerIdentifierLabel = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.HintGroupBox = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.openDoorButton = new System.Windows.Forms.Button();
            this.HeightFront005Button = new AfracoPositionButton();
            this.HeightFront03Button = new AfracoPositionButton();
            this.HeightBack005Button = new AfracoPositionButton();
            this.HeightBack03Button = new AfracoPositionButton();
            this.Left005Button = new AfracoPositionButton();
            this.Left03Button = new AfracoPositionButton();
            this.Right005Button = new AfracoPositionButton();
            this.Right03Button = new AfracoPositionButton();
            this.Front005Button = new AfracoPositionButton();
            this.Front03Button = new AfracoPositionButton();
            this.Back005Button = new AfracoPositionButton();
            this.Back03Button = new AfracoPositionButton();
            this.PlateComboBox = new RestrictedComboBox();
            this.PositionComboBox = new RestrictedComboBox();
            this.lcStatusBox1 = new LCStatusBox();
            this.HeightGroupBox.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.panel1.SuspendLayout();
            this.PositionOffsetGroupBox.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.panel4.SuspendLayout();
            this.DeviceGroupBox.SuspendLayout();
            this.ControlGroupBox.SuspendLayout();
            this.NavigationGroupBox.SuspendLayout();
            this.panel7.SuspendLayout();
            this.StatusGroupBox.SuspendLayout();
            this.HintGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // AxisCorrValZLabel
            // 
            resources.ApplyResources(this.AxisCorrValZLabel, "AxisCorrValZLabel");
            this.AxisCorrValZLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.AxisCorrValZLabel.MinimumSize = new System.Drawing.Size(52, 0);
            this.AxisCorrValZLabel.Name = "AxisCorrValZLabel";
            // 
            // AxisCorrValYLabel
            // 
            resources.ApplyResources(this.AxisCorrValYLabel, "AxisCorrValYLabel");
            this.AxisCorrValYLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.AxisCorrValYLabel.MinimumSize = new System.Drawing.Size(53, 0);
            this.AxisCorrValYLabel.Name = "AxisCorrValYLabel";
            // 
            // AxisCorrValXLabel
            // 
            resources.ApplyResources(this.AxisCorrValXLabel, "AxisCorrValXLabel");
            this.AxisCorrValXLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.AxisCorrValXLabel.MinimumSize = new System.Drawing.Size(53, 0);
            this.AxisCorrValXLabel.Name = "AxisCorrValXLabel";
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
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // HeightGroupBox
            // 
            this.HeightGroupBox.Controls.Add(this.AxisCorrValZLabel);
            this.HeightGroupBox.Controls.Add(this.label4);
            this.HeightGroupBox.Controls.Add(this.groupBox8);
            this.HeightGroupBox.Controls.Add(this.groupBox9);
            resources.ApplyResources(this.HeightGroupBox, "HeightGroupBox");
            this.HeightGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.HeightGroupBox.Name = "HeightGroupBox";
            this.HeightGroupBox.TabStop = false;
            // 
            // groupBox8
            // 
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.Controls.Add(this.HeightFront005Button);
            this.groupBox8.Controls.Add(this.HeightFront03Button);
            this.groupBox8.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            // 
            // groupBox9
            // 
            resources.ApplyResources(this.groupBox9, "groupBox9");
            this.groupBox9.Controls.Add(this.HeightBack005Button);
            this.groupBox9.Controls.Add(this.HeightBack03Button);
            this.groupBox9.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.Back005Button);
            this.groupBox3.Controls.Add(this.Back03Button);
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.Front005Button);
            this.groupBox5.Controls.Add(this.Front03Button);
            this.groupBox5.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.Right005Button);
            this.groupBox6.Controls.Add(this.Right03Button);
            this.groupBox6.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.HeightGroupBox);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.PositionOffsetGroupBox);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel7);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // PositionOffsetGroupBox
            // 
            this.PositionOffsetGroupBox.Controls.Add(this.AxisCorrValYLabel);
            this.PositionOffsetGroupBox.Controls.Add(this.groupBox7);
            this.PositionOffsetGroupBox.Controls.Add(this.AxisCorrValXLabel);
            this.PositionOffsetGroupBox.Controls.Add(this.groupBox6);
            this.PositionOffsetGroupBox.Controls.Add(this.groupBox5);
            this.PositionOffsetGroupBox.Controls.Add(this.label3);
            this.PositionOffsetGroupBox.Controls.Add(this.groupBox3);
            this.PositionOffsetGroupBox.Controls.Add(this.label2);
            resources.ApplyResources(this.PositionOffsetGroupBox, "PositionOffsetGroupBox");
            this.PositionOffsetGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.PositionOffsetGroupBox.Name = "PositionOffsetGroupBox";
            this.PositionOffsetGroupBox.TabStop = false;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.Left005Button);
            this.groupBox7.Controls.Add(this.Left03Button);
            this.groupBox7.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.DeviceGroupBox);
            this.panel4.Controls.Add(this.panel5);
            this.panel4.Controls.Add(this.ControlGroupBox);
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Controls.Add(this.NavigationGroupBox);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // DeviceGroupBox
            // 
            this.DeviceGroupBox.Controls.Add(this.openDoorButton);
            this.DeviceGroupBox.Controls.Add(this.ResetButton);
            this.DeviceGroupBox.Controls.Add(this.PrevPosButton);
            resources.ApplyResources(this.DeviceGroupBox, "DeviceGroupBox");
            this.DeviceGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DeviceGroupBox.Name = "DeviceGroupBox";
            this.DeviceGroupBox.TabStop = false;
            // 
            // ResetButton
            // 
            resources.ApplyResources(this.ResetButton, "ResetButton");
            this.ResetButton.Name = "ResetButton";
            this.ResetButton.UseVisualStyleBackColor = true;
            this.ResetButton.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // PrevPosButton
            // 
            resources.ApplyResources(this.PrevPosButton, "PrevPosButton");
            this.PrevPosButton.Name = "PrevPosButton";
            this.PrevPosButton.UseVisualStyleBackColor = true;
            this.PrevPosButton.Click += new System.EventHandler(this.PrevPosButton_Click);
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // ControlGroupBox
            // 
            this.ControlGroupBox.Controls.Add(this.SaveButton);
            this.ControlGroupBox.Controls.Add(this.NextPosButton);
            resources.ApplyResources(this.ControlGroupBox, "ControlGroupBox");
            this.ControlGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ControlGroupBox.Name = "ControlGroupBox";
            this.ControlGroupBox.TabStop = false;
            // 
            // SaveButton
            // 
            resources.ApplyResources(this.SaveButton, "SaveButton");
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // NextPosButton
            // 
            resources.ApplyResources(this.NextPosButton, "NextPosButton");
            this.NextPosButton.Name = "NextPosButton";
            this.NextPosButton.UseVisualStyleBackColor = true;
            this.NextPosButton.Click += new System.EventHandler(this.NextPosButton_Click);
            // 
            // panel6
            // 
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // NavigationGroupBox
            // 
            this.NavigationGroupBox.Controls.Add(this.PlateProgressBar);
            this.NavigationGroupBox.Controls.Add(this.PositionProgressBar);
            this.NavigationGroupBox.Controls.Add(this.PlateComboBox);
            this.NavigationGroupBox.Controls.Add(this.label5);
            this.NavigationGroupBox.Controls.Add(this.PositionComboBox);
            this.NavigationGroupBox.Controls.Add(this.label1);
            resources.ApplyResources(this.NavigationGroupBox, "NavigationGroupBox");
            this.NavigationGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.NavigationGroupBox.Name = "NavigationGroupBox";
            this.NavigationGroupBox.TabStop = false;
            // 
            // PlateProgressBar
            // 
            resources.ApplyResources(this.PlateProgressBar, "PlateProgressBar");
            this.PlateProgressBar.Maximum = 4;
            this.PlateProgressBar.Name = "PlateProgressBar";
            // 
            // PositionProgressBar
            // 
            resources.ApplyResources(this.PositionProgressBar, "PositionProgressBar");
            this.PositionProgressBar.Maximum = 4;
            this.PositionProgressBar.Name = "PositionProgressBar";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.StatusGroupBox);
            this.panel7.Controls.Add(this.panel3);
            this.panel7.Controls.Add(this.HintGroupBox);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // StatusGroupBox
            // 
            this.StatusGroupBox.Controls.Add(this.lcStatusBox1);
            this.StatusGroupBox.Controls.Add(this.SamplerIdentifierLabel);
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
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // HintGroupBox
            // 
            this.HintGroupBox.Controls.Add(this.label6);
            resources.ApplyResources(this.HintGroupBox, "HintGroupBox");
            this.HintGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.HintGroupBox.Name = "HintGroupBox";
            this.HintGroupBox.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.SystemColors.Info;
            this.label6.ForeColor = System.Drawing.SystemColors.InfoText;
            this.label6.Name = "label6";
            // 
            // openDoorButton
            // 
            resources.ApplyResources(this.openDoorButton, "button1");
            this.openDoorButton.Name = "button1";
            this.openDoorButton.UseVisualStyleBackColor = true;
            this.openDoorButton.Click += new System.EventHandler(this.openDoorButton_Click);
            // 
            // HeightFront005Button
            // 
            this.HeightFront005Button.AutoConvert = true;
            this.HeightFront005Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.Z;
            resources.ApplyResources(this.HeightFront005Button, "HeightFront005Button");
            this.HeightFront005Button.Name = "HeightFront005Button";
            this.HeightFront005Button.UseVisualStyleBackColor = true;
            this.HeightFront005Button.XCorrectionValue = 0;
            this.HeightFront005Button.YCorrectionValue = 0;
            this.HeightFront005Button.ZCorrectionValue = 0.3;
            this.HeightFront005Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // HeightFront03Button
            // 
            this.HeightFront03Button.AutoConvert = true;
            this.HeightFront03Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.Z;
            resources.ApplyResources(this.HeightFront03Button, "HeightFront03Button");
            this.HeightFront03Button.Name = "HeightFront03Button";
            this.HeightFront03Button.UseVisualStyleBackColor = true;
            this.HeightFront03Button.XCorrectionValue = 0;
            this.HeightFront03Button.YCorrectionValue = 0;
            this.HeightFront03Button.ZCorrectionValue = 0.05;
            this.HeightFront03Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // HeightBack005Button
            // 
            this.HeightBack005Button.AutoConvert = true;
            this.HeightBack005Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.Z;
            resources.ApplyResources(this.HeightBack005Button, "HeightBack005Button");
            this.HeightBack005Button.Name = "HeightBack005Button";
            this.HeightBack005Button.UseVisualStyleBackColor = true;
            this.HeightBack005Button.XCorrectionValue = 0;
            this.HeightBack005Button.YCorrectionValue = 0;
            this.HeightBack005Button.ZCorrectionValue = -0.05;
            this.HeightBack005Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // HeightBack03Button
            // 
            this.HeightBack03Button.AutoConvert = true;
            this.HeightBack03Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.Z;
            resources.ApplyResources(this.HeightBack03Button, "HeightBack03Button");
            this.HeightBack03Button.Name = "HeightBack03Button";
            this.HeightBack03Button.UseVisualStyleBackColor = true;
            this.HeightBack03Button.XCorrectionValue = 0;
            this.HeightBack03Button.YCorrectionValue = 0;
            this.HeightBack03Button.ZCorrectionValue = -0.3;
            this.HeightBack03Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // Left005Button
            // 
            this.Left005Button.AutoConvert = true;
            this.Left005Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.X;
            resources.ApplyResources(this.Left005Button, "Left005Button");
            this.Left005Button.Name = "Left005Button";
            this.Left005Button.UseVisualStyleBackColor = true;
            this.Left005Button.XCorrectionValue = -0.05;
            this.Left005Button.YCorrectionValue = 0;
            this.Left005Button.ZCorrectionValue = 0;
            this.Left005Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // Left03Button
            // 
            this.Left03Button.AutoConvert = true;
            this.Left03Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.X;
            resources.ApplyResources(this.Left03Button, "Left03Button");
            this.Left03Button.Name = "Left03Button";
            this.Left03Button.UseVisualStyleBackColor = true;
            this.Left03Button.XCorrectionValue = -0.3;
            this.Left03Button.YCorrectionValue = 0;
            this.Left03Button.ZCorrectionValue = 0;
            this.Left03Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // Right005Button
            // 
            this.Right005Button.AutoConvert = true;
            this.Right005Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.X;
            resources.ApplyResources(this.Right005Button, "Right005Button");
            this.Right005Button.Name = "Right005Button";
            this.Right005Button.UseVisualStyleBackColor = true;
            this.Right005Button.XCorrectionValue = 0.3;
            this.Right005Button.YCorrectionValue = 0;
            this.Right005Button.ZCorrectionValue = 0;
            this.Right005Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // Right03Button
            // 
            this.Right03Button.AutoConvert = true;
            this.Right03Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.X;
            resources.ApplyResources(this.Right03Button, "Right03Button");
            this.Right03Button.Name = "Right03Button";
            this.Right03Button.UseVisualStyleBackColor = true;
            this.Right03Button.XCorrectionValue = 0.05;
            this.Right03Button.YCorrectionValue = 0;
            this.Right03Button.ZCorrectionValue = 0;
            this.Right03Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // Front005Button
            // 
            this.Front005Button.AutoConvert = true;
            this.Front005Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.Y;
            resources.ApplyResources(this.Front005Button, "Front005Button");
            this.Front005Button.Name = "Front005Button";
            this.Front005Button.UseVisualStyleBackColor = true;
            this.Front005Button.XCorrectionValue = 0;
            this.Front005Button.YCorrectionValue = -0.3;
            this.Front005Button.ZCorrectionValue = 0;
            this.Front005Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // Front03Button
            // 
            this.Front03Button.AutoConvert = true;
            this.Front03Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.Y;
            resources.ApplyResources(this.Front03Button, "Front03Button");
            this.Front03Button.Name = "Front03Button";
            this.Front03Button.UseVisualStyleBackColor = true;
            this.Front03Button.XCorrectionValue = 0;
            this.Front03Button.YCorrectionValue = -0.05;
            this.Front03Button.ZCorrectionValue = 0;
            this.Front03Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // Back005Button
            // 
            this.Back005Button.AutoConvert = true;
            this.Back005Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.Y;
            resources.ApplyResources(this.Back005Button, "Back005Button");
            this.Back005Button.Name = "Back005Button";
            this.Back005Button.UseVisualStyleBackColor = true;
            this.Back005Button.XCorrectionValue = 0;
            this.Back005Button.YCorrectionValue = 0.05;
            this.Back005Button.ZCorrectionValue = 0;
            this.Back005Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // Back03Button
            // 
            this.Back03Button.AutoConvert = true;
            this.Back03Button.AutoConvertValue = AfracoPositionButton.AutoConvertValueSelection.Y;
            resources.ApplyResources(this.Back03Button, "Back03Button");
            this.Back03Button.Name = "Back03Button";
            this.Back03Button.UseVisualStyleBackColor = true;
            this.Back03Button.XCorrectionValue = 0;
            this.Back03Button.YCorrectionValue = 0.3;
            this.Back03Button.ZCorrectionValue = 0;
            this.Back03Button.Click += new System.EventHandler(this.PositionButton_Click);
            // 
            // PlateComboBox
            // 
            resources.ApplyResources(this.PlateComboBox, "PlateComboBox");
            this.PlateComboBox.AutoRaiseMaxAccessibleIndex = false;
            this.PlateComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.PlateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PlateComboBox.FormattingEnabled = true;
            this.PlateComboBox.MaxAccessibleIndex = 1;
            this.PlateComboBox.Name = "PlateComboBox";
            this.PlateComboBox.SelectedIndexChanged += new System.EventHandler(this.PlateComboBox_SelectedIndexChanged);
            // 
            // PositionComboBox
            // 
            resources.ApplyResources(this.PositionComboBox, "PositionComboBox");
            this.PositionComboBox.AutoRaiseMaxAccessibleIndex = true;
            this.PositionComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.PositionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PositionComboBox.FormattingEnabled = true;
            this.PositionComboBox.MaxAccessibleIndex = 1;
            this.PositionComboBox.Name = "PositionComboBox";
            this.PositionComboBox.SelectedIndexChanged += new System.EventHandler(this.PositionComboBox_SelectedIndexChanged);
            // 
            // lcStatusBox1
            // 
            resources.ApplyResources(this.lcStatusBox1, "lcStatusBox1");
            this.lcStatusBox1.BackColor = System.Drawing.Color.Gray;
            this.lcStatusBox1.Black = System.Drawing.Color.Black;
            this.lcStatusBox1.Blue = System.Drawing.Color.Blue;
            this.lcStatusBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lcStatusBox1.DeviceDriver = null;
            this.lcStatusBox1.ForeColor = System.Drawing.Color.White;
            this.lcStatusBox1.Green = System.Drawing.Color.Lime;
            this.lcStatusBox1.Grey = System.Drawing.Color.Gray;
            this.lcStatusBox1.Magenta = System.Drawing.Color.Magenta;
            this.lcStatusBox1.Module = null;
            this.lcStatusBox1.Name = "lcStatusBox1";
            this.lcStatusBox1.Red = System.Drawing.Color.Red;
            this.lcStatusBox1.White = System.Drawing.Color.White;
            this.lcStatusBox1.Yellow = System.Drawing.Color.Yellow;
            // 
            // AfracoPositionAccuracyControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "AfracoPositionAccuracyControl";
            this.Load += new System.EventHandler(this.AfracoPositionAccuracyControl_Load);
            this.Leave += new System.EventHandler(this.AfracoPositionAccuracyControl_Leave);
            this.HeightGroupBox.ResumeLayout(false);
            this.HeightGroupBox.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.PositionOffsetGroupBox.ResumeLayout(false);
            this.PositionOffsetGroupBox.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.DeviceGroupBox.ResumeLayout(false);
            this.ControlGroupBox.ResumeLayout(false);
            this.NavigationGroupBox.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.StatusGroupBox.ResumeLayout(false);
            this.HintGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label AxisCorrValZLabel;
        private System.Windows.Forms.Label AxisCorrValYLabel;
        private System.Windows.Forms.Label AxisCorrValXLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox HeightGroupBox;
        private System.Windows.Forms.GroupBox groupBox8;
        private AfracoPositionButton HeightFront005Button;
        private AfracoPositionButton HeightFront03Button;
        private System.Windows.Forms.GroupBox groupBox9;
        private AfracoPositionButton HeightBack005Button;
        private AfracoPositionButton HeightBack03Button;
        private System.Windows.Forms.GroupBox groupBox3;
        private AfracoPositionButton Back005Button;
        private AfracoPositionButton Back03Button;
        private AfracoPositionButton Front005Button;
        private AfracoPositionButton Left005Button;
        private AfracoPositionButton Front03Button;
        private AfracoPositionButton Right03Button;
        private System.Windows.Forms.GroupBox groupBox5;
        private AfracoPositionButton Right005Button;
        private System.Windows.Forms.GroupBox groupBox6;
        private AfracoPositionButton Left03Button;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox PositionOffsetGroupBox;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.GroupBox NavigationGroupBox;
        private RestrictedComboBox PositionComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private RestrictedComboBox PlateComboBox;
        private System.Windows.Forms.GroupBox DeviceGroupBox;
        private System.Windows.Forms.Button PrevPosButton;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Button ResetButton;
        private System.Windows.Forms.GroupBox StatusGroupBox;
        private LCStatusBox lcStatusBox1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.GroupBox HintGroupBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox ControlGroupBox;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Button NextPosButton;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label SamplerIdentifierLabel;
        private System.Windows.Forms.ProgressBar PlateProgressBar;
        private System.Windows.Forms.ProgressBar PositionProgressBar;
        private System.Windows.Forms.Button openDoorButton;
    }
}
