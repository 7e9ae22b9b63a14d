namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class DelayVolumeCalibrationConfirmationDialog
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true、破棄しない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public enum ModifiedType
        {
            NotModified,
            DetectorTime,
            DelaySensorTime,
            Both
        }
        #region Windows フォーム デザイナーで生成されたコード
        /// <summary>
        /// デザイナー サポートに必要なメソッドです。コード エディターでこのメソッドの内容を
        /// 変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DelayVolumeCalibrationConfirmationDialog));
            this.signalView = new Agilent.LabDeviceToolkit.Xml.UIXMLSignalView2();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.selectModulesControl = new Agilent.LabDeviceToolkit.LC.Samplers.SelectModulesControl();
            this.panel4 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.internalVolumeTextBox = new System.Windows.Forms.TextBox();
            this.unitLabel3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.volumeBetweenDetectorAndDelaySensorTextBox = new System.Windows.Forms.TextBox();
            this.unitLabel2 = new System.Windows.Forms.Label();
            this.numericTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.unitLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.resetButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.delaySensorPeakTimeUpDown = new System.Windows.Forms.NumericUpDown();
            this.detectorPeakTimeUpDown = new System.Windows.Forms.NumericUpDown();
            this.delaySensorSignalLabel = new System.Windows.Forms.Label();
            this.detectorSignalLabel = new System.Windows.Forms.Label();
            this.hintTextBox = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delaySensorPeakTimeUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detectorPeakTimeUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // signalView
            // 
            this.signalView.AllowCSVExport = true;
            this.signalView.AllowSignalPopup = true;
            this.signalView.AllowSingleYAxisMode = false;
            this.signalView.BackColor = System.Drawing.Color.Transparent;
            this.signalView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.signalView, "signalView");
            this.signalView.Name = "signalView";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.hintTextBox);
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.selectModulesControl);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // selectModulesControl
            // 
            resources.ApplyResources(this.selectModulesControl, "selectModulesControl");
            this.selectModulesControl.Name = "selectModulesControl";
            this.selectModulesControl.ShowDescription = true;
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.internalVolumeTextBox);
            this.groupBox2.Controls.Add(this.unitLabel3);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.volumeBetweenDetectorAndDelaySensorTextBox);
            this.groupBox2.Controls.Add(this.unitLabel2);
            this.groupBox2.Controls.Add(this.numericTextBox);
            this.groupBox2.Controls.Add(this.unitLabel);
            this.groupBox2.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // internalVolumeTextBox
            // 
            resources.ApplyResources(this.internalVolumeTextBox, "internalVolumeTextBox");
            this.internalVolumeTextBox.Name = "internalVolumeTextBox";
            this.internalVolumeTextBox.ReadOnly = true;
            // 
            // unitLabel3
            // 
            resources.ApplyResources(this.unitLabel3, "unitLabel3");
            this.unitLabel3.Name = "unitLabel3";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // volumeBetweenDetectorAndDelaySensorTextBox
            // 
            resources.ApplyResources(this.volumeBetweenDetectorAndDelaySensorTextBox, "volumeBetweenDetectorAndDelaySensorTextBox");
            this.volumeBetweenDetectorAndDelaySensorTextBox.Name = "volumeBetweenDetectorAndDelaySensorTextBox";
            this.volumeBetweenDetectorAndDelaySensorTextBox.ReadOnly = true;
            // 
            // unitLabel2
            // 
            resources.ApplyResources(this.unitLabel2, "unitLabel2");
            this.unitLabel2.Name = "unitLabel2";
            // 
            // numericTextBox
            // 
            resources.ApplyResources(this.numericTextBox, "numericTextBox");
            this.numericTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.numericTextBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.numericTextBox.ErrorCaptureFocus = false;
            this.numericTextBox.ErrorColor = System.Drawing.Color.Transparent;
            this.numericTextBox.ErrorHint = null;
            this.numericTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            this.numericTextBox.MouseWheelDelta = 3D;
            this.numericTextBox.MouseWheelNumberAlternation = false;
            this.numericTextBox.Name = "numericTextBox";
            this.numericTextBox.Number = double.NaN;
            this.numericTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.numericTextBox.TextReplacementKeptWhileFocused = false;
            this.numericTextBox.ValidateOnTextChange = false;
            this.numericTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // unitLabel
            // 
            resources.ApplyResources(this.unitLabel, "unitLabel");
            this.unitLabel.Name = "unitLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.resetButton);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.delaySensorPeakTimeUpDown);
            this.groupBox1.Controls.Add(this.detectorPeakTimeUpDown);
            this.groupBox1.Controls.Add(this.delaySensorSignalLabel);
            this.groupBox1.Controls.Add(this.detectorSignalLabel);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // resetButton
            // 
            resources.ApplyResources(this.resetButton, "resetButton");
            this.resetButton.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.Reset_EMF_Counter__default;
            this.resetButton.Name = "resetButton";
            this.toolTip.SetToolTip(this.resetButton, resources.GetString("resetButton.ToolTip"));
            this.resetButton.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // delaySensorPeakTimeUpDown
            // 
            resources.ApplyResources(this.delaySensorPeakTimeUpDown, "delaySensorPeakTimeUpDown");
            this.delaySensorPeakTimeUpDown.DecimalPlaces = 2;
            this.delaySensorPeakTimeUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.delaySensorPeakTimeUpDown.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.delaySensorPeakTimeUpDown.Name = "delaySensorPeakTimeUpDown";
            // 
            // detectorPeakTimeUpDown
            // 
            resources.ApplyResources(this.detectorPeakTimeUpDown, "detectorPeakTimeUpDown");
            this.detectorPeakTimeUpDown.DecimalPlaces = 2;
            this.detectorPeakTimeUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.detectorPeakTimeUpDown.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.detectorPeakTimeUpDown.Name = "detectorPeakTimeUpDown";
            // 
            // delaySensorSignalLabel
            // 
            resources.ApplyResources(this.delaySensorSignalLabel, "delaySensorSignalLabel");
            this.delaySensorSignalLabel.Name = "delaySensorSignalLabel";
            // 
            // detectorSignalLabel
            // 
            resources.ApplyResources(this.detectorSignalLabel, "detectorSignalLabel");
            this.detectorSignalLabel.Name = "detectorSignalLabel";
            // 
            // hintTextBox
            // 
            resources.ApplyResources(this.hintTextBox, "hintTextBox");
            this.hintTextBox.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.hintTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.hintTextBox.Name = "hintTextBox";
            this.hintTextBox.ReadOnly = true;
            // 
            // button2
            // 
            resources.ApplyResources(this.button2, "button2");
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // DelayVolumeCalibrationConfirmationDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.signalView);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Name = "DelayVolumeCalibrationConfirmationDialog";
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.delaySensorPeakTimeUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detectorPeakTimeUpDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Agilent.LabDeviceToolkit.Xml.UIXMLSignalView2 signalView;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox hintTextBox;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox volumeBetweenDetectorAndDelaySensorTextBox;
        private System.Windows.Forms.Label unitLabel2;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox numericTextBox;
        private System.Windows.Forms.Label unitLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown delaySensorPeakTimeUpDown;
        private System.Windows.Forms.NumericUpDown detectorPeakTimeUpDown;
        private System.Windows.Forms.Label delaySensorSignalLabel;
        private System.Windows.Forms.Label detectorSignalLabel;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox internalVolumeTextBox;
        private System.Windows.Forms.Label unitLabel3;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.GroupBox groupBox3;
        private SelectModulesControl selectModulesControl;
        private System.Windows.Forms.Panel panel4;
    }
}
