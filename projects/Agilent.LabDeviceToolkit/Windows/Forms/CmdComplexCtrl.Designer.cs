namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    partial class CmdComplexCtrl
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdComplexCtrl));
            this.flowLabels = new System.Windows.Forms.FlowLayoutPanel();
            this.flowButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.errLbl = new System.Windows.Forms.Label();
            this.btnSend = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLabels
            // 
            resources.ApplyResources(this.flowLabels, "flowLabels");
            this.flowLabels.Name = "flowLabels";
            // 
            // flowButtons
            // 
            resources.ApplyResources(this.flowButtons, "flowButtons");
            this.flowButtons.Name = "flowButtons";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.errLbl);
            this.groupBox1.Controls.Add(this.flowLabels);
            this.groupBox1.Controls.Add(this.flowButtons);
            this.groupBox1.Controls.Add(this.btnSend);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // errLbl
            // 
            resources.ApplyResources(this.errLbl, "errLbl");
            this.errLbl.Name = "errLbl";
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.FlatAppearance.BorderSize = 0;
            this.btnSend.Name = "btnSend";
            this.btnSend.TipTextEnabled = null;
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 0;
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 0;
            this.toolTip1.ReshowDelay = 0;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // CmdComplexCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "CmdComplexCtrl";
            this.Leave += new System.EventHandler(this.CmdComplexCtrl_Leave);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.FlowLayoutPanel flowLabels;
        private System.Windows.Forms.FlowLayoutPanel flowButtons;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label errLbl;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        protected Agilent.LabDeviceToolkit.UI.LC.TippedButton btnSend;
    }
}
