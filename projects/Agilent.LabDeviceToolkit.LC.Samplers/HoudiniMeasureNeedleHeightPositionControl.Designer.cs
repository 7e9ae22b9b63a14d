namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class HoudiniMeasureNeedleHeightPositionControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HoudiniMeasureNeedleHeightPositionControl));
            Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range range1 = new Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range();
            Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range range2 = new Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range();
            Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range range3 = new Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.houdiniTraySelectionControl = new HoudiniTraySelectionControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.houdiniNeedleComboBox1 = new HoudiniNeedleComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.columnTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.rowTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.startButton = new System.Windows.Forms.Button();
            this.zOffsetMeasuredTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.statusGroupBox = new System.Windows.Forms.GroupBox();
            this.deviceStatusBox = new LCStatusBox();
            this.signalGroupBox = new System.Windows.Forms.GroupBox();
            this.signalView = new Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.vOffsetTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.moveToPosButton = new System.Windows.Forms.Button();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.statusGroupBox.SuspendLayout();
            this.signalGroupBox.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.houdiniTraySelectionControl);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // houdiniTraySelectionControl
            // 
            this.houdiniTraySelectionControl.Device = null;
            resources.ApplyResources(this.houdiniTraySelectionControl, "houdiniTraySelectionControl");
            this.houdiniTraySelectionControl.Name = "houdiniTraySelectionControl";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.houdiniNeedleComboBox1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // houdiniNeedleComboBox1
            // 
            this.houdiniNeedleComboBox1.AutoSelectCurrentNeedle = false;
            this.houdiniNeedleComboBox1.Device = null;
            this.houdiniNeedleComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.houdiniNeedleComboBox1.FormattingEnabled = true;
            resources.ApplyResources(this.houdiniNeedleComboBox1, "houdiniNeedleComboBox1");
            this.houdiniNeedleComboBox1.Name = "houdiniNeedleComboBox1";
            this.houdiniNeedleComboBox1.ShowNone = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.columnTextBox);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.rowTextBox);
            this.groupBox2.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // columnTextBox
            // 
            this.columnTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.columnTextBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.columnTextBox.ErrorCaptureFocus = false;
            this.columnTextBox.ErrorColor = System.Drawing.Color.Red;
            this.columnTextBox.ErrorHint = null;
            this.columnTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.columnTextBox, "columnTextBox");
            this.columnTextBox.MouseWheelDelta = 1D;
            this.columnTextBox.MouseWheelNumberAlternation = false;
            this.columnTextBox.Name = "columnTextBox";
            this.columnTextBox.Number = 1D;
            range1.Max = 65535D;
            range1.Min = 1D;
            range1.Type = Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range.RangeType.WhiteList;
            this.columnTextBox.NumberRanges.Add(range1);
            this.columnTextBox.NumberStyles = System.Globalization.NumberStyles.Integer;
            this.columnTextBox.TextReplacementKeptWhileFocused = false;
            this.columnTextBox.ValidateOnTextChange = true;
            this.columnTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // rowTextBox
            // 
            this.rowTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.rowTextBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.rowTextBox.ErrorCaptureFocus = false;
            this.rowTextBox.ErrorColor = System.Drawing.Color.Red;
            this.rowTextBox.ErrorHint = null;
            this.rowTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.rowTextBox, "rowTextBox");
            this.rowTextBox.MouseWheelDelta = 1D;
            this.rowTextBox.MouseWheelNumberAlternation = false;
            this.rowTextBox.Name = "rowTextBox";
            this.rowTextBox.Number = 1D;
            range2.Max = 65535D;
            range2.Min = 0D;
            range2.Type = Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range.RangeType.WhiteList;
            this.rowTextBox.NumberRanges.Add(range2);
            this.rowTextBox.NumberStyles = System.Globalization.NumberStyles.Integer;
            this.rowTextBox.TextReplacementKeptWhileFocused = false;
            this.rowTextBox.ValidateOnTextChange = true;
            this.rowTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.startButton);
            this.groupBox3.Controls.Add(this.zOffsetMeasuredTextBox);
            this.groupBox3.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // startButton
            // 
            resources.ApplyResources(this.startButton, "startButton");
            this.startButton.Name = "startButton";
            this.startButton.UseVisualStyleBackColor = true;
            // 
            // zOffsetMeasuredTextBox
            // 
            this.zOffsetMeasuredTextBox.BackColor = System.Drawing.SystemColors.ButtonFace;
            resources.ApplyResources(this.zOffsetMeasuredTextBox, "zOffsetMeasuredTextBox");
            this.zOffsetMeasuredTextBox.Name = "zOffsetMeasuredTextBox";
            this.zOffsetMeasuredTextBox.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // statusGroupBox
            // 
            this.statusGroupBox.Controls.Add(this.deviceStatusBox);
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
            this.deviceStatusBox.TextOverload = "";
            this.deviceStatusBox.White = System.Drawing.Color.White;
            this.deviceStatusBox.Yellow = System.Drawing.Color.Yellow;
            // 
            // signalGroupBox
            // 
            resources.ApplyResources(this.signalGroupBox, "signalGroupBox");
            this.signalGroupBox.Controls.Add(this.signalView);
            this.signalGroupBox.Name = "signalGroupBox";
            this.signalGroupBox.TabStop = false;
            // 
            // signalView
            // 
            resources.ApplyResources(this.signalView, "signalView");
            this.signalView.BackColor = System.Drawing.SystemColors.Control;
            this.signalView.InfoText = "";
            this.signalView.IsAutoScrollRange = true;
            this.signalView.IsShowCopyMessage = false;
            this.signalView.IsShowCursorValues = true;
            this.signalView.IsZoomOnMouseCenter = true;
            this.signalView.LegendFontSpec = ((ZedGraph.FontSpec)(resources.GetObject("signalView.LegendFontSpec")));
            this.signalView.LegendFontSpecActiveCurve = ((ZedGraph.FontSpec)(resources.GetObject("signalView.LegendFontSpecActiveCurve")));
            this.signalView.LineWidth = 1;
            this.signalView.LineWidthActiveCurve = 1;
            this.signalView.MouseClickMarkSelectedDataPoint = false;
            this.signalView.MouseClickSelectsActiveCurve = false;
            this.signalView.Name = "signalView";
            this.signalView.ScrollGrace = 0D;
            this.signalView.ScrollMaxX = 0D;
            this.signalView.ScrollMaxY = 0D;
            this.signalView.ScrollMaxY2 = 0D;
            this.signalView.ScrollMinX = 0D;
            this.signalView.ScrollMinY = 0D;
            this.signalView.ScrollMinY2 = 0D;
            this.signalView.ShowAutoScaleMenuItem = true;
            this.signalView.ShowAutoScrollMenuItem = true;
            this.signalView.ShowZoomFullMenuItem = true;
            this.signalView.YAutoScaleMode = Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label1);
            this.groupBox7.Controls.Add(this.vOffsetTextBox);
            this.groupBox7.Controls.Add(this.moveToPosButton);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // vOffsetTextBox
            // 
            this.vOffsetTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.vOffsetTextBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.vOffsetTextBox.ErrorCaptureFocus = false;
            this.vOffsetTextBox.ErrorColor = System.Drawing.Color.Red;
            this.vOffsetTextBox.ErrorHint = null;
            this.vOffsetTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.vOffsetTextBox, "vOffsetTextBox");
            this.vOffsetTextBox.MouseWheelDelta = 1D;
            this.vOffsetTextBox.MouseWheelNumberAlternation = false;
            this.vOffsetTextBox.Name = "vOffsetTextBox";
            this.vOffsetTextBox.Number = 1D;
            range3.Max = 65535D;
            range3.Min = 0D;
            range3.Type = Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range.RangeType.WhiteList;
            this.vOffsetTextBox.NumberRanges.Add(range3);
            this.vOffsetTextBox.NumberStyles = System.Globalization.NumberStyles.Integer;
            this.vOffsetTextBox.TextReplacementKeptWhileFocused = false;
            this.vOffsetTextBox.ValidateOnTextChange = true;
            this.vOffsetTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // moveToPosButton
            // 
            resources.ApplyResources(this.moveToPosButton, "moveToPosButton");
            this.moveToPosButton.Name = "moveToPosButton";
            this.moveToPosButton.UseVisualStyleBackColor = true;
            // 
            // HoudiniMeasureNeedleHeightPositionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.signalGroupBox);
            this.Controls.Add(this.statusGroupBox);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox4);
            this.Name = "HoudiniMeasureNeedleHeightPositionControl";
            this.groupBox4.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.statusGroupBox.ResumeLayout(false);
            this.signalGroupBox.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox4;
        private HoudiniTraySelectionControl houdiniTraySelectionControl;
        private System.Windows.Forms.GroupBox groupBox1;
        private HoudiniNeedleComboBox houdiniNeedleComboBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox2;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox columnTextBox;
        private System.Windows.Forms.Label label5;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox rowTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.TextBox zOffsetMeasuredTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox statusGroupBox;
        private LCStatusBox deviceStatusBox;
        private System.Windows.Forms.GroupBox signalGroupBox;
        private Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl signalView;
        private System.Windows.Forms.GroupBox groupBox7;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox vOffsetTextBox;
        private System.Windows.Forms.Button moveToPosButton;
        private System.Windows.Forms.Label label1;
    }
}
