namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    partial class UIXMLResultReportForm
    {
        private System.ComponentModel.IContainer components = null;

        internal System.Windows.Forms.Panel panel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIXMLResultReportForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // UIXMLResultReportForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "UIXMLResultReportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.UIXMLResultReportForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UIXMLResultReportForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
