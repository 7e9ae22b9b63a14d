namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    partial class SendButtonGroup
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SendButtonGroup));
            this.button1 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.numericTextBox1 = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.MaximumSize = new System.Drawing.Size(80, 23);
            this.button1.MinimumSize = new System.Drawing.Size(40, 23);
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.numericTextBox1);
            this.groupBox1.Controls.Add(this.button1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.groupBox1.Resize += new System.EventHandler(this.groupBox1_Resize);
            // 
            // numericTextBox1
            // 
            resources.ApplyResources(this.numericTextBox1, "numericTextBox1");
            this.numericTextBox1.BackColor = System.Drawing.SystemColors.Window;
            this.numericTextBox1.Culture = new System.Globalization.CultureInfo("en-US");
            this.numericTextBox1.ErrorCaptureFocus = false;
            this.numericTextBox1.ErrorColor = System.Drawing.Color.Transparent;
            this.numericTextBox1.ErrorHint = null;
            this.numericTextBox1.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.InsideRight;
            this.numericTextBox1.MinimumSize = new System.Drawing.Size(80, 20);
            this.numericTextBox1.MouseWheelDelta = 3D;
            this.numericTextBox1.MouseWheelNumberAlternation = false;
            this.numericTextBox1.Name = "numericTextBox1";
            this.numericTextBox1.Number = double.NaN;
            this.numericTextBox1.NumberStyles = System.Globalization.NumberStyles.Float;
            this.numericTextBox1.TextReplacementKeptWhileFocused = false;
            this.numericTextBox1.ValidateOnTextChange = false;
            this.numericTextBox1.ValidColor = System.Drawing.SystemColors.Window;
            this.numericTextBox1.Validated += new System.EventHandler(this.numericTextBox1_Validated);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 20000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // SendButtonGroup
            // 
            this.Controls.Add(this.groupBox1);
            this.Name = "SendButtonGroup";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.GroupBox groupBox1;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox numericTextBox1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
