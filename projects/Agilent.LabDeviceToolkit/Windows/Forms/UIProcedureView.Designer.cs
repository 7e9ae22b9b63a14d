namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    partial class UIProcedureView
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIProcedureView));
            this.StatusImages = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // StatusImages
            // 
            this.StatusImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("StatusImages.ImageStream")));
            this.StatusImages.TransparentColor = System.Drawing.Color.Transparent;
            this.StatusImages.Images.SetKeyName(0, "");
            this.StatusImages.Images.SetKeyName(1, "");
            this.StatusImages.Images.SetKeyName(2, "");
            this.StatusImages.Images.SetKeyName(3, "");
            this.StatusImages.Images.SetKeyName(4, "");
            this.StatusImages.Images.SetKeyName(5, "Hand.png");
            // 
            // UIProcedureView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UIProcedureView";
            this.Size = new System.Drawing.Size(253, 157);
            this.ResumeLayout(false);
        }

        #endregion

        internal System.Windows.Forms.ImageList StatusImages;
    }
}
