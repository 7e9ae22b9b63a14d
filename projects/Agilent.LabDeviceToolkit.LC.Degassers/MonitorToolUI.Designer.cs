using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    partial class MonitorToolUI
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorToolUI));
            this.mTabControl = new System.Windows.Forms.TabControl();
            this.mDeviceTabPage = new System.Windows.Forms.TabPage();
            this.mErrorLabel = new System.Windows.Forms.Label();
            this.mDeviceGroupBox = new System.Windows.Forms.GroupBox();
            this.mStatusLabel = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.mOntimeLabel = new System.Windows.Forms.Label();
            this.mVersionLabel = new System.Windows.Forms.Label();
            this.mSerialLabel = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.mMonitorTabPage = new System.Windows.Forms.TabPage();
            this.mMonitorCheckBox = new System.Windows.Forms.CheckBox();
            this.mPlotComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.mPlotPanel = new System.Windows.Forms.Panel();
            this.mTemperatureGraph = new Agilent.LabDeviceToolkit.Windows.Forms.SimpleGraph();
            this.mValveCurrentGraph = new Agilent.LabDeviceToolkit.Windows.Forms.SimpleGraph();
            this.mPumpCurrentGraph = new Agilent.LabDeviceToolkit.Windows.Forms.SimpleGraph();
            this.mPumpVoltageGraph = new Agilent.LabDeviceToolkit.Windows.Forms.SimpleGraph();
            this.mPressureGraph = new Agilent.LabDeviceToolkit.Windows.Forms.SimpleGraph();
            this.mTemperatureGroupBox = new System.Windows.Forms.GroupBox();
            this.mTemperatureUnitLabel = new System.Windows.Forms.Label();
            this.mTemperatureLabel = new System.Windows.Forms.Label();
            this.mValveCurrentGroupBox = new System.Windows.Forms.GroupBox();
            this.mValveCurrentUnitLabel = new System.Windows.Forms.Label();
            this.mValveCurrentLabel = new System.Windows.Forms.Label();
            this.mPumpCurrentGroupBox = new System.Windows.Forms.GroupBox();
            this.mPumpCurrentUnitLabel = new System.Windows.Forms.Label();
            this.mPumpCurrentLabel = new System.Windows.Forms.Label();
            this.mPumpVoltageGroupBox = new System.Windows.Forms.GroupBox();
            this.mPumpVoltageUnitLabel = new System.Windows.Forms.Label();
            this.mPumpVoltageLabel = new System.Windows.Forms.Label();
            this.mPressureGroupBox = new System.Windows.Forms.GroupBox();
            this.mPressureUnitLabel = new System.Windows.Forms.Label();
            this.mPressureLabel = new System.Windows.Forms.Label();
            this.mControlTabPage = new System.Windows.Forms.TabPage();
            this.mValveGroupBox = new System.Windows.Forms.GroupBox();
            this.mCloseValveButton = new System.Windows.Forms.Button();
            this.mOpenValveButton = new System.Windows.Forms.Button();
            this.mPumpGroupBox = new System.Windows.Forms.GroupBox();
            this.mVoltageComboBox = new System.Windows.Forms.ComboBox();
            this.mSetVoltageButton = new System.Windows.Forms.Button();
            this.mControlGroupBox = new System.Windows.Forms.GroupBox();
            this.mAutomaticRadioButton = new System.Windows.Forms.RadioButton();
            this.mManualRadioButton = new System.Windows.Forms.RadioButton();
            this.mOntimeGroupBox = new System.Windows.Forms.GroupBox();
            this.mResetOntimeButton = new System.Windows.Forms.Button();
            this.mSerialGroupBox = new System.Windows.Forms.GroupBox();
            this.mSetSerialButton = new System.Windows.Forms.Button();
            this.mSerialTextBox = new System.Windows.Forms.TextBox();
            this.mSettingsTabPage = new System.Windows.Forms.TabPage();
            this.mUnitGroupBox = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.mTemperatureUnitComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.mPressureUnitComboBox = new System.Windows.Forms.ComboBox();
            this.mClearButton = new System.Windows.Forms.Button();
            this.mTabControl.SuspendLayout();
            this.mDeviceTabPage.SuspendLayout();
            this.mDeviceGroupBox.SuspendLayout();
            this.mMonitorTabPage.SuspendLayout();
            this.mPlotPanel.SuspendLayout();
            this.mTemperatureGroupBox.SuspendLayout();
            this.mValveCurrentGroupBox.SuspendLayout();
            this.mPumpCurrentGroupBox.SuspendLayout();
            this.mPumpVoltageGroupBox.SuspendLayout();
            this.mPressureGroupBox.SuspendLayout();
            this.mControlTabPage.SuspendLayout();
            this.mValveGroupBox.SuspendLayout();
            this.mPumpGroupBox.SuspendLayout();
            this.mControlGroupBox.SuspendLayout();
            this.mOntimeGroupBox.SuspendLayout();
            this.mSerialGroupBox.SuspendLayout();
            this.mSettingsTabPage.SuspendLayout();
            this.mUnitGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // mTabControl
            // 
            this.mTabControl.Controls.Add(this.mDeviceTabPage);
            this.mTabControl.Controls.Add(this.mMonitorTabPage);
            this.mTabControl.Controls.Add(this.mControlTabPage);
            this.mTabControl.Controls.Add(this.mSettingsTabPage);
            resources.ApplyResources(this.mTabControl, "mTabControl");
            this.mTabControl.Name = "mTabControl";
            this.mTabControl.SelectedIndex = 0;
            // 
            // mDeviceTabPage
            // 
            this.mDeviceTabPage.Controls.Add(this.mErrorLabel);
            this.mDeviceTabPage.Controls.Add(this.mDeviceGroupBox);
            resources.ApplyResources(this.mDeviceTabPage, "mDeviceTabPage");
            this.mDeviceTabPage.Name = "mDeviceTabPage";
            this.mDeviceTabPage.UseVisualStyleBackColor = true;
            this.mDeviceTabPage.Resize += new System.EventHandler(this.DeviceTabPageResize);
            // 
            // mErrorLabel
            // 
            this.mErrorLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.mErrorLabel, "mErrorLabel");
            this.mErrorLabel.Name = "mErrorLabel";
            // 
            // mDeviceGroupBox
            // 
            this.mDeviceGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.mDeviceGroupBox.Controls.Add(this.mStatusLabel);
            this.mDeviceGroupBox.Controls.Add(this.label14);
            this.mDeviceGroupBox.Controls.Add(this.mOntimeLabel);
            this.mDeviceGroupBox.Controls.Add(this.mVersionLabel);
            this.mDeviceGroupBox.Controls.Add(this.mSerialLabel);
            this.mDeviceGroupBox.Controls.Add(this.label3);
            this.mDeviceGroupBox.Controls.Add(this.label2);
            this.mDeviceGroupBox.Controls.Add(this.label1);
            resources.ApplyResources(this.mDeviceGroupBox, "mDeviceGroupBox");
            this.mDeviceGroupBox.Name = "mDeviceGroupBox";
            this.mDeviceGroupBox.TabStop = false;
            // 
            // mStatusLabel
            // 
            resources.ApplyResources(this.mStatusLabel, "mStatusLabel");
            this.mStatusLabel.Name = "mStatusLabel";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // mOntimeLabel
            // 
            resources.ApplyResources(this.mOntimeLabel, "mOntimeLabel");
            this.mOntimeLabel.Name = "mOntimeLabel";
            // 
            // mVersionLabel
            // 
            resources.ApplyResources(this.mVersionLabel, "mVersionLabel");
            this.mVersionLabel.Name = "mVersionLabel";
            // 
            // mSerialLabel
            // 
            resources.ApplyResources(this.mSerialLabel, "mSerialLabel");
            this.mSerialLabel.Name = "mSerialLabel";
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // mMonitorTabPage
            // 
            this.mMonitorTabPage.Controls.Add(this.mClearButton);
            this.mMonitorTabPage.Controls.Add(this.mMonitorCheckBox);
            this.mMonitorTabPage.Controls.Add(this.mPlotComboBox);
            this.mMonitorTabPage.Controls.Add(this.label7);
            this.mMonitorTabPage.Controls.Add(this.mPlotPanel);
            this.mMonitorTabPage.Controls.Add(this.mTemperatureGroupBox);
            this.mMonitorTabPage.Controls.Add(this.mValveCurrentGroupBox);
            this.mMonitorTabPage.Controls.Add(this.mPumpCurrentGroupBox);
            this.mMonitorTabPage.Controls.Add(this.mPumpVoltageGroupBox);
            this.mMonitorTabPage.Controls.Add(this.mPressureGroupBox);
            resources.ApplyResources(this.mMonitorTabPage, "mMonitorTabPage");
            this.mMonitorTabPage.Name = "mMonitorTabPage";
            this.mMonitorTabPage.UseVisualStyleBackColor = true;
            // 
            // mMonitorCheckBox
            // 
            resources.ApplyResources(this.mMonitorCheckBox, "mMonitorCheckBox");
            this.mMonitorCheckBox.Name = "mMonitorCheckBox";
            this.mMonitorCheckBox.UseVisualStyleBackColor = true;
            this.mMonitorCheckBox.CheckedChanged += new System.EventHandler(this.MonitorCheckBoxCheckedChanged);
            // 
            // mPlotComboBox
            // 
            resources.ApplyResources(this.mPlotComboBox, "mPlotComboBox");
            this.mPlotComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mPlotComboBox.FormattingEnabled = true;
            this.mPlotComboBox.Items.AddRange(new object[] {
            resources.GetString("mPlotComboBox.Items"),
            resources.GetString("mPlotComboBox.Items1"),
            resources.GetString("mPlotComboBox.Items2"),
            resources.GetString("mPlotComboBox.Items3"),
            resources.GetString("mPlotComboBox.Items4")});
            this.mPlotComboBox.Name = "mPlotComboBox";
            this.mPlotComboBox.SelectedIndexChanged += new System.EventHandler(this.PlotComboBoxSelectedIndexChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // mPlotPanel
            // 
            resources.ApplyResources(this.mPlotPanel, "mPlotPanel");
            this.mPlotPanel.Controls.Add(this.mTemperatureGraph);
            this.mPlotPanel.Controls.Add(this.mValveCurrentGraph);
            this.mPlotPanel.Controls.Add(this.mPumpCurrentGraph);
            this.mPlotPanel.Controls.Add(this.mPumpVoltageGraph);
            this.mPlotPanel.Controls.Add(this.mPressureGraph);
            this.mPlotPanel.Name = "mPlotPanel";
            // 
            // mTemperatureGraph
            // 
            this.mTemperatureGraph.Caption = "";
            resources.ApplyResources(this.mTemperatureGraph, "mTemperatureGraph");
            this.mTemperatureGraph.LegendVisible = false;
            this.mTemperatureGraph.LegendWidth = 0;
            this.mTemperatureGraph.Name = "mTemperatureGraph";
            this.mTemperatureGraph.PlotAreaColor = System.Drawing.Color.DarkGray;
            this.mTemperatureGraph.XAxisCaption = "";
            this.mTemperatureGraph.XAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mTemperatureGraph.XAxisVisible = true;
            this.mTemperatureGraph.YAxisCaption = "";
            this.mTemperatureGraph.YAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mTemperatureGraph.YAxisVisible = true;
            // 
            // mValveCurrentGraph
            // 
            this.mValveCurrentGraph.Caption = "";
            resources.ApplyResources(this.mValveCurrentGraph, "mValveCurrentGraph");
            this.mValveCurrentGraph.LegendVisible = false;
            this.mValveCurrentGraph.LegendWidth = 0;
            this.mValveCurrentGraph.Name = "mValveCurrentGraph";
            this.mValveCurrentGraph.PlotAreaColor = System.Drawing.Color.DarkGray;
            this.mValveCurrentGraph.XAxisCaption = "";
            this.mValveCurrentGraph.XAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mValveCurrentGraph.XAxisVisible = true;
            this.mValveCurrentGraph.YAxisCaption = "";
            this.mValveCurrentGraph.YAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mValveCurrentGraph.YAxisVisible = true;
            // 
            // mPumpCurrentGraph
            // 
            this.mPumpCurrentGraph.Caption = "";
            resources.ApplyResources(this.mPumpCurrentGraph, "mPumpCurrentGraph");
            this.mPumpCurrentGraph.LegendVisible = false;
            this.mPumpCurrentGraph.LegendWidth = 0;
            this.mPumpCurrentGraph.Name = "mPumpCurrentGraph";
            this.mPumpCurrentGraph.PlotAreaColor = System.Drawing.Color.DarkGray;
            this.mPumpCurrentGraph.XAxisCaption = "";
            this.mPumpCurrentGraph.XAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mPumpCurrentGraph.XAxisVisible = true;
            this.mPumpCurrentGraph.YAxisCaption = "";
            this.mPumpCurrentGraph.YAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mPumpCurrentGraph.YAxisVisible = true;
            // 
            // mPumpVoltageGraph
            // 
            this.mPumpVoltageGraph.Caption = "";
            resources.ApplyResources(this.mPumpVoltageGraph, "mPumpVoltageGraph");
            this.mPumpVoltageGraph.LegendVisible = false;
            this.mPumpVoltageGraph.LegendWidth = 0;
            this.mPumpVoltageGraph.Name = "mPumpVoltageGraph";
            this.mPumpVoltageGraph.PlotAreaColor = System.Drawing.Color.DarkGray;
            this.mPumpVoltageGraph.XAxisCaption = "";
            this.mPumpVoltageGraph.XAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mPumpVoltageGraph.XAxisVisible = true;
            this.mPumpVoltageGraph.YAxisCaption = "";
            this.mPumpVoltageGraph.YAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mPumpVoltageGraph.YAxisVisible = true;
            // 
            // mPressureGraph
            // 
            this.mPressureGraph.Caption = "";
            resources.ApplyResources(this.mPressureGraph, "mPressureGraph");
            this.mPressureGraph.LegendVisible = false;
            this.mPressureGraph.LegendWidth = 0;
            this.mPressureGraph.Name = "mPressureGraph";
            this.mPressureGraph.PlotAreaColor = System.Drawing.Color.DarkGray;
            this.mPressureGraph.XAxisCaption = "";
            this.mPressureGraph.XAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mPressureGraph.XAxisVisible = true;
            this.mPressureGraph.YAxisCaption = "";
            this.mPressureGraph.YAxisScaleMode = Agilent.LabDeviceToolkit.Windows.Forms.GraphScaleMode.AutoScale;
            this.mPressureGraph.YAxisVisible = true;
            // 
            // mTemperatureGroupBox
            // 
            this.mTemperatureGroupBox.Controls.Add(this.mTemperatureUnitLabel);
            this.mTemperatureGroupBox.Controls.Add(this.mTemperatureLabel);
            resources.ApplyResources(this.mTemperatureGroupBox, "mTemperatureGroupBox");
            this.mTemperatureGroupBox.Name = "mTemperatureGroupBox";
            this.mTemperatureGroupBox.TabStop = false;
            // 
            // mTemperatureUnitLabel
            // 
            resources.ApplyResources(this.mTemperatureUnitLabel, "mTemperatureUnitLabel");
            this.mTemperatureUnitLabel.Name = "mTemperatureUnitLabel";
            // 
            // mTemperatureLabel
            // 
            resources.ApplyResources(this.mTemperatureLabel, "mTemperatureLabel");
            this.mTemperatureLabel.Name = "mTemperatureLabel";
            // 
            // mValveCurrentGroupBox
            // 
            this.mValveCurrentGroupBox.Controls.Add(this.mValveCurrentUnitLabel);
            this.mValveCurrentGroupBox.Controls.Add(this.mValveCurrentLabel);
            resources.ApplyResources(this.mValveCurrentGroupBox, "mValveCurrentGroupBox");
            this.mValveCurrentGroupBox.Name = "mValveCurrentGroupBox";
            this.mValveCurrentGroupBox.TabStop = false;
            // 
            // mValveCurrentUnitLabel
            // 
            resources.ApplyResources(this.mValveCurrentUnitLabel, "mValveCurrentUnitLabel");
            this.mValveCurrentUnitLabel.Name = "mValveCurrentUnitLabel";
            // 
            // mValveCurrentLabel
            // 
            resources.ApplyResources(this.mValveCurrentLabel, "mValveCurrentLabel");
            this.mValveCurrentLabel.Name = "mValveCurrentLabel";
            // 
            // mPumpCurrentGroupBox
            // 
            this.mPumpCurrentGroupBox.Controls.Add(this.mPumpCurrentUnitLabel);
            this.mPumpCurrentGroupBox.Controls.Add(this.mPumpCurrentLabel);
            resources.ApplyResources(this.mPumpCurrentGroupBox, "mPumpCurrentGroupBox");
            this.mPumpCurrentGroupBox.Name = "mPumpCurrentGroupBox";
            this.mPumpCurrentGroupBox.TabStop = false;
            // 
            // mPumpCurrentUnitLabel
            // 
            resources.ApplyResources(this.mPumpCurrentUnitLabel, "mPumpCurrentUnitLabel");
            this.mPumpCurrentUnitLabel.Name = "mPumpCurrentUnitLabel";
            // 
            // mPumpCurrentLabel
            // 
            resources.ApplyResources(this.mPumpCurrentLabel, "mPumpCurrentLabel");
            this.mPumpCurrentLabel.Name = "mPumpCurrentLabel";
            // 
            // mPumpVoltageGroupBox
            // 
            this.mPumpVoltageGroupBox.Controls.Add(this.mPumpVoltageUnitLabel);
            this.mPumpVoltageGroupBox.Controls.Add(this.mPumpVoltageLabel);
            resources.ApplyResources(this.mPumpVoltageGroupBox, "mPumpVoltageGroupBox");
            this.mPumpVoltageGroupBox.Name = "mPumpVoltageGroupBox";
            this.mPumpVoltageGroupBox.TabStop = false;
            // 
            // mPumpVoltageUnitLabel
            // 
            resources.ApplyResources(this.mPumpVoltageUnitLabel, "mPumpVoltageUnitLabel");
            this.mPumpVoltageUnitLabel.Name = "mPumpVoltageUnitLabel";
            // 
            // mPumpVoltageLabel
            // 
            resources.ApplyResources(this.mPumpVoltageLabel, "mPumpVoltageLabel");
            this.mPumpVoltageLabel.Name = "mPumpVoltageLabel";
            // 
            // mPressureGroupBox
            // 
            this.mPressureGroupBox.Controls.Add(this.mPressureUnitLabel);
            this.mPressureGroupBox.Controls.Add(this.mPressureLabel);
            resources.ApplyResources(this.mPressureGroupBox, "mPressureGroupBox");
            this.mPressureGroupBox.Name = "mPressureGroupBox";
            this.mPressureGroupBox.TabStop = false;
            // 
            // mPressureUnitLabel
            // 
            resources.ApplyResources(this.mPressureUnitLabel, "mPressureUnitLabel");
            this.mPressureUnitLabel.Name = "mPressureUnitLabel";
            // 
            // mPressureLabel
            // 
            resources.ApplyResources(this.mPressureLabel, "mPressureLabel");
            this.mPressureLabel.Name = "mPressureLabel";
            // 
            // mControlTabPage
            // 
            this.mControlTabPage.Controls.Add(this.mValveGroupBox);
            this.mControlTabPage.Controls.Add(this.mPumpGroupBox);
            this.mControlTabPage.Controls.Add(this.mControlGroupBox);
            this.mControlTabPage.Controls.Add(this.mOntimeGroupBox);
            this.mControlTabPage.Controls.Add(this.mSerialGroupBox);
            resources.ApplyResources(this.mControlTabPage, "mControlTabPage");
            this.mControlTabPage.Name = "mControlTabPage";
            this.mControlTabPage.UseVisualStyleBackColor = true;
            // 
            // mValveGroupBox
            // 
            this.mValveGroupBox.Controls.Add(this.mCloseValveButton);
            this.mValveGroupBox.Controls.Add(this.mOpenValveButton);
            resources.ApplyResources(this.mValveGroupBox, "mValveGroupBox");
            this.mValveGroupBox.Name = "mValveGroupBox";
            this.mValveGroupBox.TabStop = false;
            // 
            // mCloseValveButton
            // 
            resources.ApplyResources(this.mCloseValveButton, "mCloseValveButton");
            this.mCloseValveButton.Name = "mCloseValveButton";
            this.mCloseValveButton.UseVisualStyleBackColor = true;
            this.mCloseValveButton.Click += new System.EventHandler(this.CloseValveButtonClick);
            // 
            // mOpenValveButton
            // 
            resources.ApplyResources(this.mOpenValveButton, "mOpenValveButton");
            this.mOpenValveButton.Name = "mOpenValveButton";
            this.mOpenValveButton.UseVisualStyleBackColor = true;
            this.mOpenValveButton.Click += new System.EventHandler(this.OpenValveButtonClick);
            // 
            // mPumpGroupBox
            // 
            this.mPumpGroupBox.Controls.Add(this.mVoltageComboBox);
            this.mPumpGroupBox.Controls.Add(this.mSetVoltageButton);
            resources.ApplyResources(this.mPumpGroupBox, "mPumpGroupBox");
            this.mPumpGroupBox.Name = "mPumpGroupBox";
            this.mPumpGroupBox.TabStop = false;
            // 
            // mVoltageComboBox
            // 
            this.mVoltageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mVoltageComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.mVoltageComboBox, "mVoltageComboBox");
            this.mVoltageComboBox.Name = "mVoltageComboBox";
            // 
            // mSetVoltageButton
            // 
            resources.ApplyResources(this.mSetVoltageButton, "mSetVoltageButton");
            this.mSetVoltageButton.Name = "mSetVoltageButton";
            this.mSetVoltageButton.UseVisualStyleBackColor = true;
            this.mSetVoltageButton.Click += new System.EventHandler(this.SetVoltageButtonClick);
            // 
            // mControlGroupBox
            // 
            this.mControlGroupBox.Controls.Add(this.mAutomaticRadioButton);
            this.mControlGroupBox.Controls.Add(this.mManualRadioButton);
            resources.ApplyResources(this.mControlGroupBox, "mControlGroupBox");
            this.mControlGroupBox.Name = "mControlGroupBox";
            this.mControlGroupBox.TabStop = false;
            // 
            // mAutomaticRadioButton
            // 
            resources.ApplyResources(this.mAutomaticRadioButton, "mAutomaticRadioButton");
            this.mAutomaticRadioButton.Checked = true;
            this.mAutomaticRadioButton.Name = "mAutomaticRadioButton";
            this.mAutomaticRadioButton.TabStop = true;
            this.mAutomaticRadioButton.UseVisualStyleBackColor = true;
            this.mAutomaticRadioButton.CheckedChanged += new System.EventHandler(this.AutomaticRadioButtonCheckedChanged);
            // 
            // mManualRadioButton
            // 
            resources.ApplyResources(this.mManualRadioButton, "mManualRadioButton");
            this.mManualRadioButton.Name = "mManualRadioButton";
            this.mManualRadioButton.UseVisualStyleBackColor = true;
            this.mManualRadioButton.CheckedChanged += new System.EventHandler(this.ManualRadioButtonCheckedChanged);
            // 
            // mOntimeGroupBox
            // 
            this.mOntimeGroupBox.Controls.Add(this.mResetOntimeButton);
            resources.ApplyResources(this.mOntimeGroupBox, "mOntimeGroupBox");
            this.mOntimeGroupBox.Name = "mOntimeGroupBox";
            this.mOntimeGroupBox.TabStop = false;
            // 
            // mResetOntimeButton
            // 
            resources.ApplyResources(this.mResetOntimeButton, "mResetOntimeButton");
            this.mResetOntimeButton.Name = "mResetOntimeButton";
            this.mResetOntimeButton.UseVisualStyleBackColor = true;
            this.mResetOntimeButton.Click += new System.EventHandler(this.ResetOntimeButtonClick);
            // 
            // mSerialGroupBox
            // 
            this.mSerialGroupBox.Controls.Add(this.mSetSerialButton);
            this.mSerialGroupBox.Controls.Add(this.mSerialTextBox);
            resources.ApplyResources(this.mSerialGroupBox, "mSerialGroupBox");
            this.mSerialGroupBox.Name = "mSerialGroupBox";
            this.mSerialGroupBox.TabStop = false;
            // 
            // mSetSerialButton
            // 
            resources.ApplyResources(this.mSetSerialButton, "mSetSerialButton");
            this.mSetSerialButton.Name = "mSetSerialButton";
            this.mSetSerialButton.UseVisualStyleBackColor = true;
            this.mSetSerialButton.Click += new System.EventHandler(this.SetSerialButtonClick);
            // 
            // mSerialTextBox
            // 
            resources.ApplyResources(this.mSerialTextBox, "mSerialTextBox");
            this.mSerialTextBox.Name = "mSerialTextBox";
            // 
            // mSettingsTabPage
            // 
            this.mSettingsTabPage.Controls.Add(this.mUnitGroupBox);
            resources.ApplyResources(this.mSettingsTabPage, "mSettingsTabPage");
            this.mSettingsTabPage.Name = "mSettingsTabPage";
            this.mSettingsTabPage.UseVisualStyleBackColor = true;
            // 
            // mUnitGroupBox
            // 
            this.mUnitGroupBox.Controls.Add(this.label5);
            this.mUnitGroupBox.Controls.Add(this.mTemperatureUnitComboBox);
            this.mUnitGroupBox.Controls.Add(this.label4);
            this.mUnitGroupBox.Controls.Add(this.mPressureUnitComboBox);
            resources.ApplyResources(this.mUnitGroupBox, "mUnitGroupBox");
            this.mUnitGroupBox.Name = "mUnitGroupBox";
            this.mUnitGroupBox.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // mTemperatureUnitComboBox
            // 
            this.mTemperatureUnitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mTemperatureUnitComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.mTemperatureUnitComboBox, "mTemperatureUnitComboBox");
            this.mTemperatureUnitComboBox.Name = "mTemperatureUnitComboBox";
            this.mTemperatureUnitComboBox.SelectedIndexChanged += new System.EventHandler(this.TemperatureUnitComboBoxSelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // mPressureUnitComboBox
            // 
            this.mPressureUnitComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mPressureUnitComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.mPressureUnitComboBox, "mPressureUnitComboBox");
            this.mPressureUnitComboBox.Name = "mPressureUnitComboBox";
            this.mPressureUnitComboBox.SelectedIndexChanged += new System.EventHandler(this.PressureUnitComboBoxSelectedIndexChanged);
            // 
            // mClearButton
            // 
            resources.ApplyResources(this.mClearButton, "mClearButton");
            this.mClearButton.Name = "mClearButton";
            this.mClearButton.UseVisualStyleBackColor = true;
            this.mClearButton.Click += new System.EventHandler(this.mClearButton_Click);
            // 
            // MonitorToolUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mTabControl);
            this.Name = "MonitorToolUI";
            this.UIReleasing += new System.EventHandler(this.StatusMonitorUI_UIReleasing);
            this.UIInitialized += new System.EventHandler(this.StatusMonitorUI_UIInitialized);
            this.mTabControl.ResumeLayout(false);
            this.mDeviceTabPage.ResumeLayout(false);
            this.mDeviceGroupBox.ResumeLayout(false);
            this.mDeviceGroupBox.PerformLayout();
            this.mMonitorTabPage.ResumeLayout(false);
            this.mMonitorTabPage.PerformLayout();
            this.mPlotPanel.ResumeLayout(false);
            this.mTemperatureGroupBox.ResumeLayout(false);
            this.mTemperatureGroupBox.PerformLayout();
            this.mValveCurrentGroupBox.ResumeLayout(false);
            this.mValveCurrentGroupBox.PerformLayout();
            this.mPumpCurrentGroupBox.ResumeLayout(false);
            this.mPumpCurrentGroupBox.PerformLayout();
            this.mPumpVoltageGroupBox.ResumeLayout(false);
            this.mPumpVoltageGroupBox.PerformLayout();
            this.mPressureGroupBox.ResumeLayout(false);
            this.mPressureGroupBox.PerformLayout();
            this.mControlTabPage.ResumeLayout(false);
            this.mValveGroupBox.ResumeLayout(false);
            this.mPumpGroupBox.ResumeLayout(false);
            this.mControlGroupBox.ResumeLayout(false);
            this.mControlGroupBox.PerformLayout();
            this.mOntimeGroupBox.ResumeLayout(false);
            this.mSerialGroupBox.ResumeLayout(false);
            this.mSerialGroupBox.PerformLayout();
            this.mSettingsTabPage.ResumeLayout(false);
            this.mUnitGroupBox.ResumeLayout(false);
            this.mUnitGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl mTabControl;
        private System.Windows.Forms.TabPage mDeviceTabPage;
        private System.Windows.Forms.TabPage mMonitorTabPage;
        private System.Windows.Forms.GroupBox mDeviceGroupBox;
        private System.Windows.Forms.Label mOntimeLabel;
        private System.Windows.Forms.Label mVersionLabel;
        private System.Windows.Forms.Label mSerialLabel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage mControlTabPage;
        private System.Windows.Forms.GroupBox mOntimeGroupBox;
        private System.Windows.Forms.Button mResetOntimeButton;
        private System.Windows.Forms.GroupBox mSerialGroupBox;
        private System.Windows.Forms.TextBox mSerialTextBox;
        private System.Windows.Forms.Button mSetSerialButton;
        private System.Windows.Forms.Label mStatusLabel;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.GroupBox mPressureGroupBox;
        private System.Windows.Forms.GroupBox mTemperatureGroupBox;
        private System.Windows.Forms.GroupBox mValveCurrentGroupBox;
        private System.Windows.Forms.GroupBox mPumpCurrentGroupBox;
        private System.Windows.Forms.GroupBox mPumpVoltageGroupBox;
        private System.Windows.Forms.Label mPressureUnitLabel;
        private System.Windows.Forms.Label mPressureLabel;
        private System.Windows.Forms.Label mPumpVoltageUnitLabel;
        private System.Windows.Forms.Label mPumpVoltageLabel;
        private System.Windows.Forms.Label mTemperatureUnitLabel;
        private System.Windows.Forms.Label mTemperatureLabel;
        private System.Windows.Forms.Label mValveCurrentUnitLabel;
        private System.Windows.Forms.Label mValveCurrentLabel;
        private System.Windows.Forms.Label mPumpCurrentUnitLabel;
        private System.Windows.Forms.Label mPumpCurrentLabel;
        private System.Windows.Forms.Panel mPlotPanel;
        private SimpleGraph mPressureGraph;
        private System.Windows.Forms.ComboBox mPlotComboBox;
        private System.Windows.Forms.Label label7;
        private SimpleGraph mPumpCurrentGraph;
        private SimpleGraph mPumpVoltageGraph;
        private SimpleGraph mTemperatureGraph;
        private SimpleGraph mValveCurrentGraph;
        private System.Windows.Forms.GroupBox mControlGroupBox;
        private System.Windows.Forms.RadioButton mAutomaticRadioButton;
        private System.Windows.Forms.RadioButton mManualRadioButton;
        private System.Windows.Forms.GroupBox mValveGroupBox;
        private System.Windows.Forms.GroupBox mPumpGroupBox;
        private System.Windows.Forms.Button mSetVoltageButton;
        private System.Windows.Forms.Button mCloseValveButton;
        private System.Windows.Forms.Button mOpenValveButton;
        private System.Windows.Forms.CheckBox mMonitorCheckBox;
        private System.Windows.Forms.Label mErrorLabel;
        private System.Windows.Forms.ComboBox mVoltageComboBox;
        private System.Windows.Forms.TabPage mSettingsTabPage;
        private System.Windows.Forms.GroupBox mUnitGroupBox;
        private System.Windows.Forms.ComboBox mPressureUnitComboBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox mTemperatureUnitComboBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button mClearButton;
    }
}
