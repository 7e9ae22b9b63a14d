namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    partial class PrepHeadSelection
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelA;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cb_AR;
        private System.Windows.Forms.CheckBox cb_AL;
        private System.Windows.Forms.Panel panelB;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cb_BR;
        private System.Windows.Forms.CheckBox cb_BL;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepHeadSelection));
            this.panelA = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cb_AR = new System.Windows.Forms.CheckBox();
            this.cb_AL = new System.Windows.Forms.CheckBox();
            this.panelB = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cb_BR = new System.Windows.Forms.CheckBox();
            this.cb_BL = new System.Windows.Forms.CheckBox();
            this.panelA.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panelB.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelA
            // 
            this.panelA.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panelA, "panelA");
            this.panelA.Name = "panelA";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cb_AR);
            this.groupBox1.Controls.Add(this.cb_AL);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // cb_AR
            // 
            resources.ApplyResources(this.cb_AR, "cb_AR");
            this.cb_AR.Name = "cb_AR";
            this.cb_AR.UseVisualStyleBackColor = true;
            this.cb_AR.CheckedChanged += new System.EventHandler(this.Combo_CheckedChanged);
            // 
            // cb_AL
            // 
            resources.ApplyResources(this.cb_AL, "cb_AL");
            this.cb_AL.Name = "cb_AL";
            this.cb_AL.UseVisualStyleBackColor = true;
            this.cb_AL.CheckedChanged += new System.EventHandler(this.Combo_CheckedChanged);
            // 
            // panelB
            // 
            this.panelB.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panelB, "panelB");
            this.panelB.Name = "panelB";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cb_BR);
            this.groupBox2.Controls.Add(this.cb_BL);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // cb_BR
            // 
            resources.ApplyResources(this.cb_BR, "cb_BR");
            this.cb_BR.Name = "cb_BR";
            this.cb_BR.UseVisualStyleBackColor = true;
            this.cb_BR.CheckedChanged += new System.EventHandler(this.Combo_CheckedChanged);
            // 
            // cb_BL
            // 
            resources.ApplyResources(this.cb_BL, "cb_BL");
            this.cb_BL.Name = "cb_BL";
            this.cb_BL.UseVisualStyleBackColor = true;
            this.cb_BL.CheckedChanged += new System.EventHandler(this.Combo_CheckedChanged);
            // 
            // PrepHeadSelection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelB);
            this.Controls.Add(this.panelA);
            this.Name = "PrepHeadSelection";
            this.panelA.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panelB.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
