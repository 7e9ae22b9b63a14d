namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    partial class HoudiniTraySelectionControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HoudiniTraySelectionControl));
            this.samplerPaletteControl = new SamplerPaletteTrayControl();
            this.SuspendLayout();
            //
            // samplerPaletteControl1
            // 
            this.samplerPaletteControl.AllowEmptyDrawerSelection = false;
            this.samplerPaletteControl.AllowMultipleSelection = false;
            this.samplerPaletteControl.CheckPaletteOnLobby = true;
            resources.ApplyResources(this.samplerPaletteControl, "samplerPaletteControl1");
            this.samplerPaletteControl.Name = "samplerPaletteControl1";
            // 
            // HoudiniTraySelectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.samplerPaletteControl);
            this.Name = "HoudiniTraySelectionControl";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
