namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    partial class ClampDriveMotorForce
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClampDriveMotorForce));
            this.SetButton = new System.Windows.Forms.Button();
            this.TrackBarEdit = new Agilent.LabDeviceToolkit.Windows.Forms.TrackBarEdit();
            this.SuspendLayout();
            // 
            // SetButton
            // 
            resources.ApplyResources(this.SetButton, "SetButton");
            this.SetButton.Name = "SetButton";
            this.SetButton.UseVisualStyleBackColor = true;
            this.SetButton.Click += new System.EventHandler(this.button3_Click);
            // 
            // TrackBarEdit
            // 
            resources.ApplyResources(this.TrackBarEdit, "TrackBarEdit");
            this.TrackBarEdit.AutoTextBoxWidth = true;
            this.TrackBarEdit.Caption = "Motor Force [N]";
            this.TrackBarEdit.Maximum = 800;
            this.TrackBarEdit.Minimum = 200;
            this.TrackBarEdit.Name = "TrackBarEdit";
            this.TrackBarEdit.ShowMinMaxLabels = true;
            this.TrackBarEdit.TextBoxAutoCorrect = true;
            this.TrackBarEdit.Value = 200;
            // 
            // ClampDriveMotorForce
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SetButton);
            this.Controls.Add(this.TrackBarEdit);
            this.Name = "ClampDriveMotorForce";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button SetButton;
        private Agilent.LabDeviceToolkit.Windows.Forms.TrackBarEdit TrackBarEdit;
    }
}
