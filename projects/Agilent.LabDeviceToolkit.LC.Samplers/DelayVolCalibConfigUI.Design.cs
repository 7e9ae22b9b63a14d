/*
 * Builds the delay volume calibration configuration control. It creates the pump, detector,
 * injector, needle, purge, valve and hint controls, nests them in group boxes and applies their
 * localized layout and text from the resources. It also hooks the selection and click events to
 * handlers in the main class, and the UIInitialized event to its start-up routine. Dispose
 * releases the shared component container that holds the error providers.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class DelayVolCalibConfigUI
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
            // When disposing is false, managed components are left alone; components owns the
            // three ErrorProviders created with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call always runs, so child controls in Controls are disposed even when
            // components is null.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DelayVolCalibConfigUI));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.NeedleTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.DiameterComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.InjectorComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.DetectorComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.PumpComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.SetCompositionButton = new System.Windows.Forms.Button();
            this.PurgeConfigButton = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.PurgeOnOffComboBox = new System.Windows.Forms.ComboBox();
            this.ChannelComboBox = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.PumpStoptimeTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.PumpFlowTextbox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.gradientMethodChannelButton = new System.Windows.Forms.Button();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.referenceVialLabel = new System.Windows.Forms.Label();
            this.WorkingLoopComboBox = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.InjectorVialPositionTextBox = new Agilent.LabDeviceToolkit.LC.Samplers.VialPositionTextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.InjectorVolumeTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.HintLabel = new System.Windows.Forms.Label();
            this.ClusteringGroupBox = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this.ValveComboBox = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.DetectorSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.label18 = new System.Windows.Forms.Label();
            this.KeepDetectorMethodCheckBox = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.configurationErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.informationProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.panel1.SuspendLayout();
            this.ClusteringGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.DetectorSettingsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.configurationErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.informationProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox4);
            this.groupBox2.Controls.Add(this.groupBox3);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.NeedleTypeComboBox);
            this.groupBox4.Controls.Add(this.label5);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // NeedleTypeComboBox
            // 
            this.NeedleTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.NeedleTypeComboBox.FormattingEnabled = true;
            this.NeedleTypeComboBox.Items.AddRange(new object[] {
            resources.GetString("NeedleTypeComboBox.Items"),
            resources.GetString("NeedleTypeComboBox.Items1"),
            resources.GetString("NeedleTypeComboBox.Items2")});
            resources.ApplyResources(this.NeedleTypeComboBox, "NeedleTypeComboBox");
            this.NeedleTypeComboBox.Name = "NeedleTypeComboBox";
            this.NeedleTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.NeedleTypeComboBox_SelectedIndexChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.DiameterComboBox);
            this.groupBox3.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // DiameterComboBox
            // 
            this.DiameterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DiameterComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.DiameterComboBox, "DiameterComboBox");
            this.DiameterComboBox.Name = "DiameterComboBox";
            this.DiameterComboBox.SelectedIndexChanged += new System.EventHandler(this.DiameterComboBox_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.InjectorComboBox);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.DetectorComboBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.PumpComboBox);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // InjectorComboBox
            // 
            this.InjectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.InjectorComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.InjectorComboBox, "InjectorComboBox");
            this.InjectorComboBox.Name = "InjectorComboBox";
            this.InjectorComboBox.SelectedIndexChanged += new System.EventHandler(this.InjectorComboBox_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // DetectorComboBox
            // 
            this.DetectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DetectorComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.DetectorComboBox, "DetectorComboBox");
            this.DetectorComboBox.Name = "DetectorComboBox";
            this.DetectorComboBox.SelectedIndexChanged += new System.EventHandler(this.DetectorComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // PumpComboBox
            // 
            this.PumpComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PumpComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.PumpComboBox, "PumpComboBox");
            this.PumpComboBox.Name = "PumpComboBox";
            this.PumpComboBox.SelectedIndexChanged += new System.EventHandler(this.PumpComboBox_SelectedIndexChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.SetCompositionButton);
            this.groupBox5.Controls.Add(this.PurgeConfigButton);
            this.groupBox5.Controls.Add(this.label16);
            this.groupBox5.Controls.Add(this.PurgeOnOffComboBox);
            this.groupBox5.Controls.Add(this.ChannelComboBox);
            this.groupBox5.Controls.Add(this.label14);
            this.groupBox5.Controls.Add(this.label8);
            this.groupBox5.Controls.Add(this.PumpStoptimeTextBox);
            this.groupBox5.Controls.Add(this.label9);
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Controls.Add(this.PumpFlowTextbox);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.gradientMethodChannelButton);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // SetCompositionButton
            // 
            resources.ApplyResources(this.SetCompositionButton, "SetCompositionButton");
            this.SetCompositionButton.Name = "SetCompositionButton";
            this.SetCompositionButton.UseVisualStyleBackColor = true;
            this.SetCompositionButton.Click += new System.EventHandler(this.SetCompositionButton_Click);
            // 
            // PurgeConfigButton
            // 
            resources.ApplyResources(this.PurgeConfigButton, "PurgeConfigButton");
            this.PurgeConfigButton.Name = "PurgeConfigButton";
            this.PurgeConfigButton.UseVisualStyleBackColor = true;
            this.PurgeConfigButton.Click += new System.EventHandler(this.PurgeConfigButton_Click);
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // PurgeOnOffComboBox
            // 
            this.PurgeOnOffComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PurgeOnOffComboBox.FormattingEnabled = true;
            this.PurgeOnOffComboBox.Items.AddRange(new object[] {
            resources.GetString("PurgeOnOffComboBox.Items"),
            resources.GetString("PurgeOnOffComboBox.Items1")});
            resources.ApplyResources(this.PurgeOnOffComboBox, "PurgeOnOffComboBox");
            this.PurgeOnOffComboBox.Name = "PurgeOnOffComboBox";
            this.PurgeOnOffComboBox.SelectedIndexChanged += new System.EventHandler(this.PurgeOnOffComboBox_SelectedIndexChanged);
            // 
            // ChannelComboBox
            // 
            this.ChannelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ChannelComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.ChannelComboBox, "ChannelComboBox");
            this.ChannelComboBox.Name = "ChannelComboBox";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // PumpStoptimeTextBox
            // 
            this.PumpStoptimeTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.PumpStoptimeTextBox.Culture = new System.Globalization.CultureInfo("");
            resources.ApplyResources(this.PumpStoptimeTextBox, "PumpStoptimeTextBox");
            this.PumpStoptimeTextBox.ErrorCaptureFocus = false;
            this.PumpStoptimeTextBox.ErrorColor = System.Drawing.Color.Transparent;
            this.PumpStoptimeTextBox.ErrorHint = null;
            this.PumpStoptimeTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.InsideRight;
            this.PumpStoptimeTextBox.MouseWheelDelta = 3D;
            this.PumpStoptimeTextBox.MouseWheelNumberAlternation = false;
            this.PumpStoptimeTextBox.Name = "PumpStoptimeTextBox";
            this.PumpStoptimeTextBox.Number = double.NaN;
            this.PumpStoptimeTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.PumpStoptimeTextBox.TextReplacementKeptWhileFocused = false;
            this.PumpStoptimeTextBox.ValidateOnTextChange = true;
            this.PumpStoptimeTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // PumpFlowTextbox
            // 
            this.PumpFlowTextbox.BackColor = System.Drawing.SystemColors.Window;
            this.PumpFlowTextbox.Culture = new System.Globalization.CultureInfo("");
            resources.ApplyResources(this.PumpFlowTextbox, "PumpFlowTextbox");
            this.PumpFlowTextbox.ErrorCaptureFocus = false;
            this.PumpFlowTextbox.ErrorColor = System.Drawing.Color.Transparent;
            this.PumpFlowTextbox.ErrorHint = null;
            this.PumpFlowTextbox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.InsideRight;
            this.PumpFlowTextbox.MouseWheelDelta = 3D;
            this.PumpFlowTextbox.MouseWheelNumberAlternation = false;
            this.PumpFlowTextbox.Name = "PumpFlowTextbox";
            this.PumpFlowTextbox.Number = double.NaN;
            this.PumpFlowTextbox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.PumpFlowTextbox.TextReplacementKeptWhileFocused = false;
            this.PumpFlowTextbox.ValidateOnTextChange = true;
            this.PumpFlowTextbox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // gradientMethodChannelButton
            // 
            resources.ApplyResources(this.gradientMethodChannelButton, "gradientMethodChannelButton");
            this.gradientMethodChannelButton.Name = "gradientMethodChannelButton";
            this.gradientMethodChannelButton.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.referenceVialLabel);
            this.groupBox6.Controls.Add(this.WorkingLoopComboBox);
            this.groupBox6.Controls.Add(this.label17);
            this.groupBox6.Controls.Add(this.InjectorVialPositionTextBox);
            this.groupBox6.Controls.Add(this.label11);
            this.groupBox6.Controls.Add(this.label12);
            this.groupBox6.Controls.Add(this.InjectorVolumeTextBox);
            this.groupBox6.Controls.Add(this.label13);
            resources.ApplyResources(this.groupBox6, "groupBox6");
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.TabStop = false;
            // 
            // referenceVialLabel
            // 
            resources.ApplyResources(this.referenceVialLabel, "referenceVialLabel");
            this.referenceVialLabel.Name = "referenceVialLabel";
            // 
            // WorkingLoopComboBox
            // 
            this.WorkingLoopComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WorkingLoopComboBox.FormattingEnabled = true;
            this.WorkingLoopComboBox.Items.AddRange(new object[] {
            resources.GetString("WorkingLoopComboBox.Items"),
            resources.GetString("WorkingLoopComboBox.Items1")});
            resources.ApplyResources(this.WorkingLoopComboBox, "WorkingLoopComboBox");
            this.WorkingLoopComboBox.Name = "WorkingLoopComboBox";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // InjectorVialPositionTextBox
            // 
            this.InjectorVialPositionTextBox.AllowedPattern = Agilent.LabDeviceToolkit.LC.Samplers.VialPositionTextBox.AllowedPatternType.VialNumberOrPNotation;
            this.InjectorVialPositionTextBox.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.InjectorVialPositionTextBox, "InjectorVialPositionTextBox");
            this.InjectorVialPositionTextBox.ErrorColor = System.Drawing.SystemColors.Window;
            this.InjectorVialPositionTextBox.ErrorIconPosition = NumberComboBox.ErrorIconPositionEnum.InsideRight;
            this.InjectorVialPositionTextBox.IgnoreWellplatePositions = true;
            this.InjectorVialPositionTextBox.IsValid = false;
            this.InjectorVialPositionTextBox.LeftTray = Agilent.LabDeviceToolkit.LC.Samplers.TrayType.NoTray;
            this.InjectorVialPositionTextBox.Name = "InjectorVialPositionTextBox";
            this.InjectorVialPositionTextBox.NotValidMessage = "The entered value is not a valid position.";
            this.InjectorVialPositionTextBox.RightTray = Agilent.LabDeviceToolkit.LC.Samplers.TrayType.NoTray;
            this.InjectorVialPositionTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // InjectorVolumeTextBox
            // 
            this.InjectorVolumeTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.InjectorVolumeTextBox.Culture = new System.Globalization.CultureInfo("");
            resources.ApplyResources(this.InjectorVolumeTextBox, "InjectorVolumeTextBox");
            this.InjectorVolumeTextBox.ErrorCaptureFocus = false;
            this.InjectorVolumeTextBox.ErrorColor = System.Drawing.Color.Transparent;
            this.InjectorVolumeTextBox.ErrorHint = null;
            this.InjectorVolumeTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.InsideRight;
            this.InjectorVolumeTextBox.MouseWheelDelta = 3D;
            this.InjectorVolumeTextBox.MouseWheelNumberAlternation = false;
            this.InjectorVolumeTextBox.Name = "InjectorVolumeTextBox";
            this.InjectorVolumeTextBox.Number = double.NaN;
            this.InjectorVolumeTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.InjectorVolumeTextBox.TextReplacementKeptWhileFocused = false;
            this.InjectorVolumeTextBox.ValidateOnTextChange = true;
            this.InjectorVolumeTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.panel1);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Info;
            this.panel1.Controls.Add(this.HintLabel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // HintLabel
            // 
            resources.ApplyResources(this.HintLabel, "HintLabel");
            this.HintLabel.ForeColor = System.Drawing.SystemColors.InfoText;
            this.HintLabel.Name = "HintLabel";
            // 
            // ClusteringGroupBox
            // 
            this.ClusteringGroupBox.Controls.Add(this.label15);
            this.ClusteringGroupBox.Controls.Add(this.ValveComboBox);
            resources.ApplyResources(this.ClusteringGroupBox, "ClusteringGroupBox");
            this.ClusteringGroupBox.Name = "ClusteringGroupBox";
            this.ClusteringGroupBox.TabStop = false;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // ValveComboBox
            // 
            this.ValveComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ValveComboBox, "ValveComboBox");
            this.ValveComboBox.FormattingEnabled = true;
            this.ValveComboBox.Name = "ValveComboBox";
            this.ValveComboBox.SelectedIndexChanged += new System.EventHandler(this.ValveComboBox_SelectedIndexChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // DetectorSettingsGroupBox
            // 
            this.DetectorSettingsGroupBox.Controls.Add(this.label18);
            this.DetectorSettingsGroupBox.Controls.Add(this.KeepDetectorMethodCheckBox);
            this.DetectorSettingsGroupBox.Controls.Add(this.label10);
            resources.ApplyResources(this.DetectorSettingsGroupBox, "DetectorSettingsGroupBox");
            this.DetectorSettingsGroupBox.Name = "DetectorSettingsGroupBox";
            this.DetectorSettingsGroupBox.TabStop = false;
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // KeepDetectorMethodCheckBox
            // 
            resources.ApplyResources(this.KeepDetectorMethodCheckBox, "KeepDetectorMethodCheckBox");
            this.KeepDetectorMethodCheckBox.Name = "KeepDetectorMethodCheckBox";
            this.KeepDetectorMethodCheckBox.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // configurationErrorProvider
            // 
            this.configurationErrorProvider.ContainerControl = this;
            // 
            // informationProvider
            // 
            this.informationProvider.ContainerControl = this;
            resources.ApplyResources(this.informationProvider, "informationProvider");
            // 
            // DelayVolCalibConfigUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox6);
            this.Controls.Add(this.DetectorSettingsGroupBox);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.ClusteringGroupBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox7);
            this.Name = "DelayVolCalibConfigUI";
            this.UIInitialized += new System.EventHandler(this.DelayVolCalibConfigUI_UIInitialized);
            this.groupBox2.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ClusteringGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.DetectorSettingsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.configurationErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.informationProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// InitializeComponent does not create this button; the constructor builds it at runtime
        /// and parents it beside the bed-location edit box, hidden until an open-bed sampler is
        /// selected.
        /// </summary>
        private System.Windows.Forms.Button samplerModeButton;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox NeedleTypeComboBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox DiameterComboBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox InjectorComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox DetectorComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox PumpComboBox;
        private System.Windows.Forms.GroupBox groupBox5;
        /// <summary>
        /// Number starts as NaN; the allowed range is set per selected pump, from 0.1 up to the
        /// pump's maximum flow.
        /// </summary>
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox PumpFlowTextbox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox PumpStoptimeTextBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label12;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox InjectorVolumeTextBox;
        private System.Windows.Forms.Label label13;
        /// <summary>
        /// Starts with IsValid false, so the configuration stays invalid until a valid position is
        /// entered whenever the box is used.
        /// </summary>
        private VialPositionTextBox InjectorVialPositionTextBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label HintLabel;
        private System.Windows.Forms.GroupBox ClusteringGroupBox;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.ComboBox ValveComboBox;
        /// <summary>
        /// Holds PumpChannel values of the selected pump; hidden for a pump cluster master or when
        /// a gradient method is forced.
        /// </summary>
        private System.Windows.Forms.ComboBox ChannelComboBox;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox PurgeOnOffComboBox;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Button PurgeConfigButton;
        /// <summary>
        /// The two designer items are replaced at runtime with needle or loop names for dual-needle
        /// and dual-loop samplers.
        /// </summary>
        private System.Windows.Forms.ComboBox WorkingLoopComboBox;
        private System.Windows.Forms.Label label17;
        /// <summary>
        /// Shows a plug icon next to HintLabel with the remote start cable hint.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Button SetCompositionButton;
        private System.Windows.Forms.Label referenceVialLabel;
        private System.Windows.Forms.GroupBox DetectorSettingsGroupBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.CheckBox KeepDetectorMethodCheckBox;
        private System.Windows.Forms.Button gradientMethodChannelButton;
        /// <summary>
        /// Flags PumpComboBox when the pump is not linked to an open-bed sampler.
        /// </summary>
        private System.Windows.Forms.ErrorProvider configurationErrorProvider;
        /// <summary>
        /// Marks label1 when the pump was chosen from the sampler's operation mode.
        /// </summary>
        private System.Windows.Forms.ErrorProvider informationProvider;
    }
}
