namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    partial class AutoPanel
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
            this.panelBtn = new System.Windows.Forms.Panel();
            this.panelCat = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelBtn
            // 
            this.panelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBtn.AutoScroll = true;
            this.panelBtn.BackColor = System.Drawing.Color.Gainsboro;
            this.panelBtn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelBtn.Location = new System.Drawing.Point(0, 0);
            this.panelBtn.Name = "panelBtn";
            this.panelBtn.Size = new System.Drawing.Size(166, 219);
            this.panelBtn.TabIndex = 0;
            // 
            // panelCat
            // 
            this.panelCat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCat.AutoScroll = true;
            this.panelCat.BackColor = System.Drawing.Color.Gainsboro;
            this.panelCat.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCat.Location = new System.Drawing.Point(172, 0);
            this.panelCat.Name = "panelCat";
            this.panelCat.Size = new System.Drawing.Size(140, 219);
            this.panelCat.TabIndex = 1;
            // 
            // AutoPanel
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelCat);
            this.Controls.Add(this.panelBtn);
            this.MinimumSize = new System.Drawing.Size(200, 50);
            this.Name = "AutoPanel";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(312, 219);
            this.ResumeLayout(false);

        }

        #endregion

 
    }
}
