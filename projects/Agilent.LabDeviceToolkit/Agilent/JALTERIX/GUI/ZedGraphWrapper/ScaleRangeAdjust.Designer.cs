namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    partial class ScaleRangeAdjust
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScaleRangeAdjust));
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CbxStartVal = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.EDBRange = new System.Windows.Forms.TextBox();
            this.checkBoxScaleFurtherSignals = new System.Windows.Forms.CheckBox();
            this.checkedListBoxFurtherSignals = new System.Windows.Forms.CheckedListBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button2, "button2");
            this.button2.Name = "button2";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CbxStartVal);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.EDBRange);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // CbxStartVal
            // 
            this.CbxStartVal.FormattingEnabled = true;
            this.CbxStartVal.Items.AddRange(new object[] {
            resources.GetString("CbxStartVal.Items")});
            resources.ApplyResources(this.CbxStartVal, "CbxStartVal");
            this.CbxStartVal.Name = "CbxStartVal";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // EDBRange
            // 
            resources.ApplyResources(this.EDBRange, "EDBRange");
            this.EDBRange.Name = "EDBRange";
            // 
            // checkBoxScaleFurtherSignals
            // 
            resources.ApplyResources(this.checkBoxScaleFurtherSignals, "checkBoxScaleFurtherSignals");
            this.checkBoxScaleFurtherSignals.Name = "checkBoxScaleFurtherSignals";
            this.checkBoxScaleFurtherSignals.UseVisualStyleBackColor = true;
            this.checkBoxScaleFurtherSignals.CheckedChanged += new System.EventHandler(this.checkBoxScaleMultiSignals_CheckedChanged);
            // 
            // checkedListBoxFurtherSignals
            // 
            resources.ApplyResources(this.checkedListBoxFurtherSignals, "checkedListBoxFurtherSignals");
            this.checkedListBoxFurtherSignals.FormattingEnabled = true;
            this.checkedListBoxFurtherSignals.Name = "checkedListBoxFurtherSignals";
            // 
            // ScaleRangeAdjust
            // 
            this.AcceptButton = this.button1;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button2;
            this.Controls.Add(this.checkedListBoxFurtherSignals);
            this.Controls.Add(this.checkBoxScaleFurtherSignals);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScaleRangeAdjust";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.ComboBox CbxStartVal;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox EDBRange;
        private System.Windows.Forms.CheckBox checkBoxScaleFurtherSignals;
        private System.Windows.Forms.CheckedListBox checkedListBoxFurtherSignals;
    }
}
