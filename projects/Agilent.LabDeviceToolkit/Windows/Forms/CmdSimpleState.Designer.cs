namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    partial class CmdSimpleState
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdSimpleState));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.borderLeft = new System.Windows.Forms.Panel();
            this.borderTop = new System.Windows.Forms.Panel();
            this.borderRight = new System.Windows.Forms.Panel();
            this.borderBottom = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // borderLeft
            // 
            this.borderLeft.BackColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.borderLeft, "borderLeft");
            this.borderLeft.Name = "borderLeft";
            // 
            // borderTop
            // 
            this.borderTop.BackColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.borderTop, "borderTop");
            this.borderTop.Name = "borderTop";
            // 
            // borderRight
            // 
            this.borderRight.BackColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.borderRight, "borderRight");
            this.borderRight.Name = "borderRight";
            // 
            // borderBottom
            // 
            this.borderBottom.BackColor = System.Drawing.Color.Silver;
            resources.ApplyResources(this.borderBottom, "borderBottom");
            this.borderBottom.Name = "borderBottom";
            // 
            // CmdSimpleState
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.borderBottom);
            this.Controls.Add(this.borderRight);
            this.Controls.Add(this.borderTop);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.borderLeft);
            this.Name = "CmdSimpleState";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel borderLeft;
        private System.Windows.Forms.Panel borderTop;
        private System.Windows.Forms.Panel borderRight;
        private System.Windows.Forms.Panel borderBottom;
    }
}
