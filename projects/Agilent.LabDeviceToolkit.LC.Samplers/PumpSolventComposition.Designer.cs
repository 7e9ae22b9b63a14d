namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class PumpSolventComposition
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PumpSolventComposition));
            this.channelATextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.channelALabel = new System.Windows.Forms.Label();
            this.channelBLabel = new System.Windows.Forms.Label();
            this.channelBTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.channelCLabel = new System.Windows.Forms.Label();
            this.channelCTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.channelDLabel = new System.Windows.Forms.Label();
            this.channelDTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.A1RadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.A1A2Panel = new System.Windows.Forms.Panel();
            this.A2RadioButton = new System.Windows.Forms.RadioButton();
            this.B1B2Panel = new System.Windows.Forms.Panel();
            this.B2RadioButton = new System.Windows.Forms.RadioButton();
            this.B1RadioButton = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.A1A2Panel.SuspendLayout();
            this.B1B2Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // channelATextBox
            // 
            this.channelATextBox.BackColor = System.Drawing.SystemColors.Control;
            this.channelATextBox.Culture = new System.Globalization.CultureInfo("de-DE");
            this.channelATextBox.ErrorCaptureFocus = false;
            this.channelATextBox.ErrorColor = System.Drawing.Color.Red;
            this.channelATextBox.ErrorHint = null;
            this.channelATextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.channelATextBox, "channelATextBox");
            this.channelATextBox.MouseWheelDelta = 3D;
            this.channelATextBox.MouseWheelNumberAlternation = false;
            this.channelATextBox.Name = "channelATextBox";
            this.channelATextBox.Number = double.NaN;
            this.channelATextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.channelATextBox.ReadOnly = true;
            this.channelATextBox.TextReplacementKeptWhileFocused = true;
            this.channelATextBox.ValidateOnTextChange = true;
            this.channelATextBox.ValidColor = System.Drawing.SystemColors.Control;
            // 
            // channelALabel
            // 
            resources.ApplyResources(this.channelALabel, "channelALabel");
            this.channelALabel.Name = "channelALabel";
            // 
            // channelBLabel
            // 
            resources.ApplyResources(this.channelBLabel, "channelBLabel");
            this.channelBLabel.Name = "channelBLabel";
            // 
            // channelBTextBox
            // 
            this.channelBTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.channelBTextBox.Culture = new System.Globalization.CultureInfo("de-DE");
            this.channelBTextBox.ErrorCaptureFocus = false;
            this.channelBTextBox.ErrorColor = System.Drawing.Color.Red;
            this.channelBTextBox.ErrorHint = null;
            this.channelBTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.channelBTextBox, "channelBTextBox");
            this.channelBTextBox.MouseWheelDelta = 3D;
            this.channelBTextBox.MouseWheelNumberAlternation = false;
            this.channelBTextBox.Name = "channelBTextBox";
            this.channelBTextBox.Number = double.NaN;
            this.channelBTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.channelBTextBox.TextReplacementKeptWhileFocused = true;
            this.channelBTextBox.ValidateOnTextChange = true;
            this.channelBTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // channelCLabel
            // 
            resources.ApplyResources(this.channelCLabel, "channelCLabel");
            this.channelCLabel.Name = "channelCLabel";
            // 
            // channelCTextBox
            // 
            this.channelCTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.channelCTextBox.Culture = new System.Globalization.CultureInfo("de-DE");
            this.channelCTextBox.ErrorCaptureFocus = false;
            this.channelCTextBox.ErrorColor = System.Drawing.Color.Red;
            this.channelCTextBox.ErrorHint = null;
            this.channelCTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.channelCTextBox, "channelCTextBox");
            this.channelCTextBox.MouseWheelDelta = 3D;
            this.channelCTextBox.MouseWheelNumberAlternation = false;
            this.channelCTextBox.Name = "channelCTextBox";
            this.channelCTextBox.Number = double.NaN;
            this.channelCTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.channelCTextBox.TextReplacementKeptWhileFocused = true;
            this.channelCTextBox.ValidateOnTextChange = true;
            this.channelCTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // channelDLabel
            // 
            resources.ApplyResources(this.channelDLabel, "channelDLabel");
            this.channelDLabel.Name = "channelDLabel";
            // 
            // channelDTextBox
            // 
            this.channelDTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.channelDTextBox.Culture = new System.Globalization.CultureInfo("de-DE");
            this.channelDTextBox.ErrorCaptureFocus = false;
            this.channelDTextBox.ErrorColor = System.Drawing.Color.Red;
            this.channelDTextBox.ErrorHint = null;
            this.channelDTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.channelDTextBox, "channelDTextBox");
            this.channelDTextBox.MouseWheelDelta = 3D;
            this.channelDTextBox.MouseWheelNumberAlternation = false;
            this.channelDTextBox.Name = "channelDTextBox";
            this.channelDTextBox.Number = double.NaN;
            this.channelDTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.channelDTextBox.TextReplacementKeptWhileFocused = true;
            this.channelDTextBox.ValidateOnTextChange = true;
            this.channelDTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // A1RadioButton
            // 
            resources.ApplyResources(this.A1RadioButton, "A1RadioButton");
            this.A1RadioButton.Checked = true;
            this.A1RadioButton.Name = "A1RadioButton";
            this.A1RadioButton.TabStop = true;
            this.A1RadioButton.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // A1A2Panel
            // 
            this.A1A2Panel.Controls.Add(this.A2RadioButton);
            this.A1A2Panel.Controls.Add(this.A1RadioButton);
            this.A1A2Panel.Controls.Add(this.label1);
            resources.ApplyResources(this.A1A2Panel, "A1A2Panel");
            this.A1A2Panel.Name = "A1A2Panel";
            // 
            // A2RadioButton
            // 
            resources.ApplyResources(this.A2RadioButton, "A2RadioButton");
            this.A2RadioButton.Name = "A2RadioButton";
            this.A2RadioButton.UseVisualStyleBackColor = true;
            // 
            // B1B2Panel
            // 
            this.B1B2Panel.Controls.Add(this.B2RadioButton);
            this.B1B2Panel.Controls.Add(this.B1RadioButton);
            this.B1B2Panel.Controls.Add(this.label2);
            resources.ApplyResources(this.B1B2Panel, "B1B2Panel");
            this.B1B2Panel.Name = "B1B2Panel";
            // 
            // B2RadioButton
            // 
            resources.ApplyResources(this.B2RadioButton, "B2RadioButton");
            this.B2RadioButton.Name = "B2RadioButton";
            this.B2RadioButton.UseVisualStyleBackColor = true;
            // 
            // B1RadioButton
            // 
            resources.ApplyResources(this.B1RadioButton, "B1RadioButton");
            this.B1RadioButton.Checked = true;
            this.B1RadioButton.Name = "B1RadioButton";
            this.B1RadioButton.TabStop = true;
            this.B1RadioButton.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // PumpSolventComposition
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.B1B2Panel);
            this.Controls.Add(this.A1A2Panel);
            this.Controls.Add(this.channelDLabel);
            this.Controls.Add(this.channelDTextBox);
            this.Controls.Add(this.channelCLabel);
            this.Controls.Add(this.channelCTextBox);
            this.Controls.Add(this.channelBLabel);
            this.Controls.Add(this.channelBTextBox);
            this.Controls.Add(this.channelALabel);
            this.Controls.Add(this.channelATextBox);
            this.Name = "PumpSolventComposition";
            this.A1A2Panel.ResumeLayout(false);
            this.A1A2Panel.PerformLayout();
            this.B1B2Panel.ResumeLayout(false);
            this.B1B2Panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox channelATextBox;
        private System.Windows.Forms.Label channelALabel;
        private System.Windows.Forms.Label channelBLabel;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox channelBTextBox;
        private System.Windows.Forms.Label channelCLabel;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox channelCTextBox;
        private System.Windows.Forms.Label channelDLabel;
        private Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox channelDTextBox;
        private System.Windows.Forms.RadioButton A1RadioButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel A1A2Panel;
        private System.Windows.Forms.RadioButton A2RadioButton;
        private System.Windows.Forms.Panel B1B2Panel;
        private System.Windows.Forms.RadioButton B2RadioButton;
        private System.Windows.Forms.RadioButton B1RadioButton;
        private System.Windows.Forms.Label label2;
    }
}
