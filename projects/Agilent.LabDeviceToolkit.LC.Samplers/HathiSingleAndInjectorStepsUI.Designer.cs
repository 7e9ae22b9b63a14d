namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class HathiSingleAndInjectorStepsUI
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HathiSingleAndInjectorStepsUI));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.otherLocationsMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.bedLocationGroupBox = new System.Windows.Forms.GroupBox();
            this.bedLocationSelector = new HathiBedLocationSelector();
            this.solventGroupBox = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.solventSelectionValveControl = new HathiSolventSelectionValveControl();
            this.moveToGroupBox = new System.Windows.Forms.GroupBox();
            this.mOtherLocationsButton = new DropDownMenuButton();
            this.mHomeButton = new System.Windows.Forms.Button();
            this.mDrawerButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.armLocationLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.statusGroupBox = new System.Windows.Forms.GroupBox();
            this.deviceStatusBox = new Agilent.LabDeviceToolkit.LC.LCStatusBox();
            this.clearErrorButton = new System.Windows.Forms.Button();
            this.valveGroupBox = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.fcValveCollectMainpassRadioButton = new System.Windows.Forms.RadioButton();
            this.fcValveWasteBypassRadioButton = new System.Windows.Forms.RadioButton();
            this.injectionValveNotAvailableLabel = new System.Windows.Forms.Label();
            this.drawGroupBox = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.mNeedleUpButton = new System.Windows.Forms.Button();
            this.mSampleButton = new System.Windows.Forms.Button();
            this.speedComboBox = new NumberComboBox();
            this.volumeTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.logView = new DeviceLogViewer();
            this.toolSelectionGroupBox = new System.Windows.Forms.GroupBox();
            this.toolFCValveRadioButton = new System.Windows.Forms.RadioButton();
            this.toolNeedleRadioButton = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.bedLocationGroupBox.SuspendLayout();
            this.solventGroupBox.SuspendLayout();
            this.moveToGroupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.statusGroupBox.SuspendLayout();
            this.valveGroupBox.SuspendLayout();
            this.drawGroupBox.SuspendLayout();
            this.toolSelectionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // otherLocationsMenuStrip
            // 
            this.otherLocationsMenuStrip.Name = "otherLocationsMenuStrip";
            resources.ApplyResources(this.otherLocationsMenuStrip, "otherLocationsMenuStrip");
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.bedLocationGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.solventGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.moveToGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel1.Controls.Add(this.statusGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.valveGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.drawGroupBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.logView);
            this.splitContainer1.Panel2.Controls.Add(this.toolSelectionGroupBox);
            // 
            // bedLocationGroupBox
            // 
            this.bedLocationGroupBox.Controls.Add(this.bedLocationSelector);
            resources.ApplyResources(this.bedLocationGroupBox, "bedLocationGroupBox");
            this.bedLocationGroupBox.Name = "bedLocationGroupBox";
            this.bedLocationGroupBox.TabStop = false;
            // 
            // bedLocationSelector
            // 
            this.bedLocationSelector.Device = null;
            this.bedLocationSelector.HideRacksWithoutUnits = false;
            this.bedLocationSelector.HideUnassociatedItems = true;
            this.bedLocationSelector.IsRacksWithoutUnitsEnabled = false;
            resources.ApplyResources(this.bedLocationSelector, "bedLocationSelector");
            this.bedLocationSelector.Name = "bedLocationSelector";
            this.bedLocationSelector.ShowBedLocationPanel = true;
            this.bedLocationSelector.ShowReferenceVials = false;
            this.bedLocationSelector.UnitListingSource = HathiBedLocationSelector.UnitListingType.BED_UNITS_Stable;
            // 
            // solventGroupBox
            // 
            this.solventGroupBox.Controls.Add(this.label3);
            this.solventGroupBox.Controls.Add(this.solventSelectionValveControl);
            resources.ApplyResources(this.solventGroupBox, "solventGroupBox");
            this.solventGroupBox.Name = "solventGroupBox";
            this.solventGroupBox.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // solventSelectionValveControl
            // 
            this.solventSelectionValveControl.AutoSendCommand = true;
            this.solventSelectionValveControl.Device = null;
            this.solventSelectionValveControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.solventSelectionValveControl.FormattingEnabled = true;
            this.solventSelectionValveControl.Items.AddRange(new object[] {
            resources.GetString("solventSelectionValveControl.Items"),
            resources.GetString("solventSelectionValveControl.Items1"),
            resources.GetString("solventSelectionValveControl.Items2"),
            resources.GetString("solventSelectionValveControl.Items3"),
            resources.GetString("solventSelectionValveControl.Items4"),
            resources.GetString("solventSelectionValveControl.Items5"),
            resources.GetString("solventSelectionValveControl.Items6"),
            resources.GetString("solventSelectionValveControl.Items7"),
            resources.GetString("solventSelectionValveControl.Items8"),
            resources.GetString("solventSelectionValveControl.Items9"),
            resources.GetString("solventSelectionValveControl.Items10"),
            resources.GetString("solventSelectionValveControl.Items11"),
            resources.GetString("solventSelectionValveControl.Items12"),
            resources.GetString("solventSelectionValveControl.Items13"),
            resources.GetString("solventSelectionValveControl.Items14"),
            resources.GetString("solventSelectionValveControl.Items15"),
            resources.GetString("solventSelectionValveControl.Items16"),
            resources.GetString("solventSelectionValveControl.Items17"),
            resources.GetString("solventSelectionValveControl.Items18"),
            resources.GetString("solventSelectionValveControl.Items19"),
            resources.GetString("solventSelectionValveControl.Items20"),
            resources.GetString("solventSelectionValveControl.Items21"),
            resources.GetString("solventSelectionValveControl.Items22"),
            resources.GetString("solventSelectionValveControl.Items23"),
            resources.GetString("solventSelectionValveControl.Items24"),
            resources.GetString("solventSelectionValveControl.Items25"),
            resources.GetString("solventSelectionValveControl.Items26"),
            resources.GetString("solventSelectionValveControl.Items27"),
            resources.GetString("solventSelectionValveControl.Items28"),
            resources.GetString("solventSelectionValveControl.Items29"),
            resources.GetString("solventSelectionValveControl.Items30"),
            resources.GetString("solventSelectionValveControl.Items31"),
            resources.GetString("solventSelectionValveControl.Items32"),
            resources.GetString("solventSelectionValveControl.Items33"),
            resources.GetString("solventSelectionValveControl.Items34"),
            resources.GetString("solventSelectionValveControl.Items35"),
            resources.GetString("solventSelectionValveControl.Items36"),
            resources.GetString("solventSelectionValveControl.Items37"),
            resources.GetString("solventSelectionValveControl.Items38"),
            resources.GetString("solventSelectionValveControl.Items39"),
            resources.GetString("solventSelectionValveControl.Items40"),
            resources.GetString("solventSelectionValveControl.Items41"),
            resources.GetString("solventSelectionValveControl.Items42"),
            resources.GetString("solventSelectionValveControl.Items43"),
            resources.GetString("solventSelectionValveControl.Items44"),
            resources.GetString("solventSelectionValveControl.Items45"),
            resources.GetString("solventSelectionValveControl.Items46"),
            resources.GetString("solventSelectionValveControl.Items47"),
            resources.GetString("solventSelectionValveControl.Items48"),
            resources.GetString("solventSelectionValveControl.Items49"),
            resources.GetString("solventSelectionValveControl.Items50"),
            resources.GetString("solventSelectionValveControl.Items51"),
            resources.GetString("solventSelectionValveControl.Items52"),
            resources.GetString("solventSelectionValveControl.Items53"),
            resources.GetString("solventSelectionValveControl.Items54"),
            resources.GetString("solventSelectionValveControl.Items55"),
            resources.GetString("solventSelectionValveControl.Items56"),
            resources.GetString("solventSelectionValveControl.Items57"),
            resources.GetString("solventSelectionValveControl.Items58"),
            resources.GetString("solventSelectionValveControl.Items59"),
            resources.GetString("solventSelectionValveControl.Items60"),
            resources.GetString("solventSelectionValveControl.Items61"),
            resources.GetString("solventSelectionValveControl.Items62"),
            resources.GetString("solventSelectionValveControl.Items63"),
            resources.GetString("solventSelectionValveControl.Items64"),
            resources.GetString("solventSelectionValveControl.Items65"),
            resources.GetString("solventSelectionValveControl.Items66"),
            resources.GetString("solventSelectionValveControl.Items67"),
            resources.GetString("solventSelectionValveControl.Items68")});
            resources.ApplyResources(this.solventSelectionValveControl, "solventSelectionValveControl");
            this.solventSelectionValveControl.Name = "solventSelectionValveControl";
            // 
            // moveToGroupBox
            // 
            this.moveToGroupBox.Controls.Add(this.mOtherLocationsButton);
            this.moveToGroupBox.Controls.Add(this.mHomeButton);
            this.moveToGroupBox.Controls.Add(this.mDrawerButton);
            resources.ApplyResources(this.moveToGroupBox, "moveToGroupBox");
            this.moveToGroupBox.Name = "moveToGroupBox";
            this.moveToGroupBox.TabStop = false;
            // 
            // mOtherLocationsButton
            // 
            resources.ApplyResources(this.mOtherLocationsButton, "mOtherLocationsButton");
            this.mOtherLocationsButton.DropDownMenu = this.otherLocationsMenuStrip;
            this.mOtherLocationsButton.Name = "mOtherLocationsButton";
            this.mOtherLocationsButton.UseVisualStyleBackColor = true;
            // 
            // mHomeButton
            // 
            resources.ApplyResources(this.mHomeButton, "mHomeButton");
            this.mHomeButton.Name = "mHomeButton";
            this.mHomeButton.UseVisualStyleBackColor = true;
            // 
            // mDrawerButton
            // 
            resources.ApplyResources(this.mDrawerButton, "mDrawerButton");
            this.mDrawerButton.Name = "mDrawerButton";
            this.mDrawerButton.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.armLocationLabel);
            this.groupBox2.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // armLocationLabel
            // 
            this.armLocationLabel.BackColor = System.Drawing.SystemColors.Info;
            this.armLocationLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.armLocationLabel, "armLocationLabel");
            this.armLocationLabel.Name = "armLocationLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // statusGroupBox
            // 
            this.statusGroupBox.Controls.Add(this.deviceStatusBox);
            this.statusGroupBox.Controls.Add(this.clearErrorButton);
            resources.ApplyResources(this.statusGroupBox, "statusGroupBox");
            this.statusGroupBox.Name = "statusGroupBox";
            this.statusGroupBox.TabStop = false;
            // 
            // deviceStatusBox
            // 
            this.deviceStatusBox.BackColor = System.Drawing.Color.Gray;
            this.deviceStatusBox.Black = System.Drawing.Color.Black;
            this.deviceStatusBox.Blue = System.Drawing.Color.Blue;
            this.deviceStatusBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deviceStatusBox.DeviceDriver = null;
            resources.ApplyResources(this.deviceStatusBox, "deviceStatusBox");
            this.deviceStatusBox.ForeColor = System.Drawing.Color.White;
            this.deviceStatusBox.Green = System.Drawing.Color.Lime;
            this.deviceStatusBox.Grey = System.Drawing.Color.Gray;
            this.deviceStatusBox.Magenta = System.Drawing.Color.Magenta;
            this.deviceStatusBox.Module = null;
            this.deviceStatusBox.Name = "deviceStatusBox";
            this.deviceStatusBox.Red = System.Drawing.Color.Red;
            this.deviceStatusBox.ShowCombinedModules = true;
            this.deviceStatusBox.TextOverload = "";
            this.deviceStatusBox.White = System.Drawing.Color.White;
            this.deviceStatusBox.Yellow = System.Drawing.Color.Yellow;
            // 
            // clearErrorButton
            // 
            resources.ApplyResources(this.clearErrorButton, "clearErrorButton");
            this.clearErrorButton.Name = "clearErrorButton";
            this.clearErrorButton.UseVisualStyleBackColor = true;
            // 
            // valveGroupBox
            // 
            this.valveGroupBox.Controls.Add(this.label7);
            this.valveGroupBox.Controls.Add(this.fcValveCollectMainpassRadioButton);
            this.valveGroupBox.Controls.Add(this.fcValveWasteBypassRadioButton);
            this.valveGroupBox.Controls.Add(this.injectionValveNotAvailableLabel);
            resources.ApplyResources(this.valveGroupBox, "valveGroupBox");
            this.valveGroupBox.Name = "valveGroupBox";
            this.valveGroupBox.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // fcValveCollectMainpassRadioButton
            // 
            resources.ApplyResources(this.fcValveCollectMainpassRadioButton, "fcValveCollectMainpassRadioButton");
            this.fcValveCollectMainpassRadioButton.Name = "fcValveCollectMainpassRadioButton";
            this.fcValveCollectMainpassRadioButton.TabStop = true;
            this.fcValveCollectMainpassRadioButton.UseVisualStyleBackColor = true;
            // 
            // fcValveWasteBypassRadioButton
            // 
            resources.ApplyResources(this.fcValveWasteBypassRadioButton, "fcValveWasteBypassRadioButton");
            this.fcValveWasteBypassRadioButton.Name = "fcValveWasteBypassRadioButton";
            this.fcValveWasteBypassRadioButton.TabStop = true;
            this.fcValveWasteBypassRadioButton.UseVisualStyleBackColor = true;
            // 
            // injectionValveNotAvailableLabel
            // 
            resources.ApplyResources(this.injectionValveNotAvailableLabel, "injectionValveNotAvailableLabel");
            this.injectionValveNotAvailableLabel.ForeColor = System.Drawing.Color.Gray;
            this.injectionValveNotAvailableLabel.Name = "injectionValveNotAvailableLabel";
            // 
            // drawGroupBox
            // 
            this.drawGroupBox.Controls.Add(this.label8);
            this.drawGroupBox.Controls.Add(this.mNeedleUpButton);
            this.drawGroupBox.Controls.Add(this.mSampleButton);
            this.drawGroupBox.Controls.Add(this.speedComboBox);
            this.drawGroupBox.Controls.Add(this.volumeTextBox);
            this.drawGroupBox.Controls.Add(this.label6);
            resources.ApplyResources(this.drawGroupBox, "drawGroupBox");
            this.drawGroupBox.Name = "drawGroupBox";
            this.drawGroupBox.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // mNeedleUpButton
            // 
            resources.ApplyResources(this.mNeedleUpButton, "mNeedleUpButton");
            this.mNeedleUpButton.Name = "mNeedleUpButton";
            this.mNeedleUpButton.UseVisualStyleBackColor = true;
            // 
            // mSampleButton
            // 
            resources.ApplyResources(this.mSampleButton, "mSampleButton");
            this.mSampleButton.Name = "mSampleButton";
            this.mSampleButton.UseVisualStyleBackColor = true;
            // 
            // speedComboBox
            // 
            this.speedComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.speedComboBox.ErrorColor = System.Drawing.Color.Transparent;
            this.speedComboBox.ErrorHint = "";
            this.speedComboBox.ErrorIconPosition = NumberComboBox.ErrorIconPositionEnum.OutsideRight;
            this.speedComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.speedComboBox, "speedComboBox");
            this.speedComboBox.Name = "speedComboBox";
            this.speedComboBox.Number = double.NaN;
            this.speedComboBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.speedComboBox.ReadOnly = false;
            this.speedComboBox.ValidateOnTextChange = true;
            this.speedComboBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // volumeTextBox
            // 
            this.volumeTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.volumeTextBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.volumeTextBox.ErrorCaptureFocus = false;
            this.volumeTextBox.ErrorColor = System.Drawing.Color.Red;
            this.volumeTextBox.ErrorHint = null;
            this.volumeTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.volumeTextBox, "volumeTextBox");
            this.volumeTextBox.MouseWheelDelta = 1D;
            this.volumeTextBox.MouseWheelNumberAlternation = false;
            this.volumeTextBox.Name = "volumeTextBox";
            this.volumeTextBox.Number = double.NaN;
            this.volumeTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.volumeTextBox.TextReplacementKeptWhileFocused = false;
            this.volumeTextBox.ValidateOnTextChange = true;
            this.volumeTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // logView
            // 
            resources.ApplyResources(this.logView, "logView");
            this.logView.Name = "logView";
            this.logView.ShowEntryNumber = false;
            // 
            // toolSelectionGroupBox
            // 
            this.toolSelectionGroupBox.Controls.Add(this.toolFCValveRadioButton);
            this.toolSelectionGroupBox.Controls.Add(this.toolNeedleRadioButton);
            resources.ApplyResources(this.toolSelectionGroupBox, "toolSelectionGroupBox");
            this.toolSelectionGroupBox.Name = "toolSelectionGroupBox";
            this.toolSelectionGroupBox.TabStop = false;
            // 
            // toolFCValveRadioButton
            // 
            resources.ApplyResources(this.toolFCValveRadioButton, "toolFCValveRadioButton");
            this.toolFCValveRadioButton.Name = "toolFCValveRadioButton";
            this.toolFCValveRadioButton.TabStop = true;
            this.toolFCValveRadioButton.UseVisualStyleBackColor = true;
            // 
            // toolNeedleRadioButton
            // 
            resources.ApplyResources(this.toolNeedleRadioButton, "toolNeedleRadioButton");
            this.toolNeedleRadioButton.Name = "toolNeedleRadioButton";
            this.toolNeedleRadioButton.TabStop = true;
            this.toolNeedleRadioButton.UseVisualStyleBackColor = true;
            // 
            // HathiSingleAndInjectorStepsUI
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.splitContainer1);
            this.DoubleBuffered = true;
            resources.ApplyResources(this, "$this");
            this.Name = "HathiSingleAndInjectorStepsUI";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.bedLocationGroupBox.ResumeLayout(false);
            this.solventGroupBox.ResumeLayout(false);
            this.solventGroupBox.PerformLayout();
            this.moveToGroupBox.ResumeLayout(false);
            this.moveToGroupBox.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.statusGroupBox.ResumeLayout(false);
            this.valveGroupBox.ResumeLayout(false);
            this.valveGroupBox.PerformLayout();
            this.drawGroupBox.ResumeLayout(false);
            this.drawGroupBox.PerformLayout();
            this.toolSelectionGroupBox.ResumeLayout(false);
            this.toolSelectionGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox drawGroupBox;
        private System.Windows.Forms.Label label8;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox volumeTextBox;
        private System.Windows.Forms.Label label6;
        private DeviceLogViewer logView;
        protected System.Windows.Forms.Button clearErrorButton;
        private System.Windows.Forms.GroupBox valveGroupBox;
        private System.Windows.Forms.RadioButton fcValveCollectMainpassRadioButton;
        private System.Windows.Forms.RadioButton fcValveWasteBypassRadioButton;
        private System.Windows.Forms.GroupBox statusGroupBox;
        private NumberComboBox speedComboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox toolSelectionGroupBox;
        private System.Windows.Forms.RadioButton toolFCValveRadioButton;
        private System.Windows.Forms.RadioButton toolNeedleRadioButton;
        private System.Windows.Forms.GroupBox moveToGroupBox;
        protected System.Windows.Forms.Button mHomeButton;
        protected System.Windows.Forms.Button mDrawerButton;
        private DropDownMenuButton mOtherLocationsButton;
        private System.Windows.Forms.ContextMenuStrip otherLocationsMenuStrip;
        private System.Windows.Forms.Label armLocationLabel;
        protected System.Windows.Forms.Button mNeedleUpButton;
        protected System.Windows.Forms.Button mSampleButton;
        private System.Windows.Forms.GroupBox solventGroupBox;
        private System.Windows.Forms.Label label3;
        private HathiSolventSelectionValveControl solventSelectionValveControl;
        private Agilent.LabDeviceToolkit.LC.LCStatusBox deviceStatusBox;
        private System.Windows.Forms.GroupBox bedLocationGroupBox;
        private HathiBedLocationSelector bedLocationSelector;
        private System.Windows.Forms.Label injectionValveNotAvailableLabel;
    }
}
