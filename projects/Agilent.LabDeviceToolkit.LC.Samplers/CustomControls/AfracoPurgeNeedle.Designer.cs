namespace Agilent.LabDeviceToolkit.LC.Samplers.CustomControls
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using Agilent.LabDeviceToolkit.Windows.Forms;

  partial class AfracoPurgeNeedle
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;


    #region Component Designer generated code 
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AfracoPurgeNeedle));
            Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range range1 = new Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.sendButton = new System.Windows.Forms.Button();
            this.cycleCountTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.statusLabel);
            this.groupBox1.Controls.Add(this.sendButton);
            this.groupBox1.Controls.Add(this.cycleCountTextBox);
            this.groupBox1.Controls.Add(this.label2);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // statusLabel
            // 
            resources.ApplyResources(this.statusLabel, "statusLabel");
            this.statusLabel.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.statusLabel.Name = "statusLabel";
            // 
            // sendButton
            // 
            resources.ApplyResources(this.sendButton, "sendButton");
            this.sendButton.Name = "sendButton";
            this.sendButton.UseVisualStyleBackColor = true;
            // 
            // cycleCountTextBox
            // 
            this.cycleCountTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.cycleCountTextBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.cycleCountTextBox.ErrorCaptureFocus = false;
            this.cycleCountTextBox.ErrorColor = System.Drawing.Color.Transparent;
            this.cycleCountTextBox.ErrorHint = null;
            this.cycleCountTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.cycleCountTextBox, "cycleCountTextBox");
            this.cycleCountTextBox.MouseWheelDelta = 1D;
            this.cycleCountTextBox.MouseWheelNumberAlternation = false;
            this.cycleCountTextBox.Name = "cycleCountTextBox";
            this.cycleCountTextBox.Number = 5D;
            range1.Max = 30D;
            range1.Min = 1D;
            range1.Type = Agilent.LabDeviceToolkit.Windows.Forms.NumericValue.Range.RangeType.WhiteList;
            this.cycleCountTextBox.NumberRanges.Add(range1);
            this.cycleCountTextBox.NumberStyles = System.Globalization.NumberStyles.Integer;
            this.cycleCountTextBox.TextReplacementKeptWhileFocused = false;
            this.cycleCountTextBox.ValidateOnTextChange = true;
            this.cycleCountTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // AfracoPurgeNeedle
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox1);
            this.Name = "AfracoPurgeNeedle";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

    }

    #endregion
    private GroupBox groupBox1;
    private NumericTextBox cycleCountTextBox;
    private Label label2;
    private ToolTip toolTip1;
    private Button sendButton;
    private Label statusLabel;
  }
}
