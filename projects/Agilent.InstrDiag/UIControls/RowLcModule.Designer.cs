namespace Agilent.InstrDiag.UIControls
{
    partial class RowLcModule
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RowLcModule));
            this.contentBox = new System.Windows.Forms.Panel();
            this.lcModule1 = new LcModule();
            this.SuspendLayout();
            // 
            // contentBox
            // 
            resources.ApplyResources(this.contentBox, "contentBox");
            this.contentBox.Name = "contentBox";
            // 
            // lcModule1
            // 
            this.lcModule1.BackColor = System.Drawing.Color.Transparent;
            this.lcModule1.BorderColor = System.Drawing.Color.LightGray;
            this.lcModule1.DataSource = null;
            resources.ApplyResources(this.lcModule1, "lcModule1");
            this.lcModule1.Name = "lcModule1";
            this.lcModule1.SmallView = false;
            // 
            // RowLcModule
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lcModule1);
            this.Controls.Add(this.contentBox);
            this.Name = "RowLcModule";
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel contentBox;
        private LcModule lcModule1;
    }
}
