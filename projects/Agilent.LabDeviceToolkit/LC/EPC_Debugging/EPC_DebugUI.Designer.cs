namespace Agilent.LabDeviceToolkit.LC.EPC_Debugging
{
    partial class EPC_DebugUI
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.xmlGridView1 = new Agilent.JALTERIX.Utilities.UI.XmlGridView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveEPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadTestsetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setEPCTraceConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lblTeststatus = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkBoxStepMode = new System.Windows.Forms.CheckBox();
            this.btnStopTest = new System.Windows.Forms.Button();
            this.btnStartTest = new System.Windows.Forms.Button();
            this.btnNextStep = new System.Windows.Forms.Button();
            this.btnUpdateTestDefinition = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // xmlGridView1
            // 
            this.xmlGridView1.AddOptionalItems = false;
            this.xmlGridView1.AttributeBackColorReadOnly = System.Drawing.Color.AliceBlue;
            this.xmlGridView1.AttributeBackColorWriteable = System.Drawing.Color.GhostWhite;
            this.xmlGridView1.AttributeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xmlGridView1.AttributeForeColor = System.Drawing.Color.DarkBlue;
            this.xmlGridView1.AttributeImageIndex = 1;
            this.xmlGridView1.CommentBackColorReadOnly = System.Drawing.Color.AliceBlue;
            this.xmlGridView1.CommentBackColorWriteable = System.Drawing.Color.GhostWhite;
            this.xmlGridView1.CommentFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xmlGridView1.CommentForeColor = System.Drawing.Color.DarkGreen;
            this.xmlGridView1.CommentImageIndex = 2;
            this.xmlGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xmlGridView1.ElementBackColorReadOnly = System.Drawing.Color.AliceBlue;
            this.xmlGridView1.ElementBackColorWriteable = System.Drawing.Color.GhostWhite;
            this.xmlGridView1.ElementFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xmlGridView1.ElementForeColor = System.Drawing.Color.DarkRed;
            this.xmlGridView1.ElementImageIndex = 0;
            this.xmlGridView1.IndicatorMarginCheckedImageIndex = 4;
            this.xmlGridView1.IndicatorMarginUncheckedImageIndex = 3;
            this.xmlGridView1.Location = new System.Drawing.Point(0, 24);
            this.xmlGridView1.Modified = false;
            this.xmlGridView1.Name = "xmlGridView1";
            this.xmlGridView1.ReadOnly = false;
            this.xmlGridView1.ShowIndicatorMargin = true;
            this.xmlGridView1.Size = new System.Drawing.Size(579, 352);
            this.xmlGridView1.TabIndex = 0;
            this.xmlGridView1.XmlFilename = null;
            this.xmlGridView1.XsdFilename = null;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.xmlGridView1);
            this.splitContainer1.Panel1.Controls.Add(this.menuStrip1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.lblTeststatus);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.chkBoxStepMode);
            this.splitContainer1.Panel2.Controls.Add(this.btnStopTest);
            this.splitContainer1.Panel2.Controls.Add(this.btnStartTest);
            this.splitContainer1.Panel2.Controls.Add(this.btnNextStep);
            this.splitContainer1.Panel2.Controls.Add(this.btnUpdateTestDefinition);
            this.splitContainer1.Size = new System.Drawing.Size(579, 439);
            this.splitContainer1.SplitterDistance = 376;
            this.splitContainer1.TabIndex = 1;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.traceToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(579, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveEPCToolStripMenuItem,
            this.loadTestsetToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // saveEPCToolStripMenuItem
            // 
            this.saveEPCToolStripMenuItem.Name = "saveEPCToolStripMenuItem";
            this.saveEPCToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.saveEPCToolStripMenuItem.Text = "Save EPC";
            this.saveEPCToolStripMenuItem.Click += new System.EventHandler(this.saveEPCToolStripMenuItem_Click);
            // 
            // loadTestsetToolStripMenuItem
            // 
            this.loadTestsetToolStripMenuItem.Name = "loadTestsetToolStripMenuItem";
            this.loadTestsetToolStripMenuItem.Size = new System.Drawing.Size(145, 22);
            this.loadTestsetToolStripMenuItem.Text = "Load testset";
            this.loadTestsetToolStripMenuItem.Click += new System.EventHandler(this.loadTestsetToolStripMenuItem_Click);
            // 
            // traceToolStripMenuItem
            // 
            this.traceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setEPCTraceConfigToolStripMenuItem});
            this.traceToolStripMenuItem.Name = "traceToolStripMenuItem";
            this.traceToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.traceToolStripMenuItem.Text = "Trace";
            // 
            // setEPCTraceConfigToolStripMenuItem
            // 
            this.setEPCTraceConfigToolStripMenuItem.Name = "setEPCTraceConfigToolStripMenuItem";
            this.setEPCTraceConfigToolStripMenuItem.Size = new System.Drawing.Size(183, 22);
            this.setEPCTraceConfigToolStripMenuItem.Text = "Set EPC trace config";
            this.setEPCTraceConfigToolStripMenuItem.Click += new System.EventHandler(this.setEPCTraceConfigToolStripMenuItem_Click);
            // 
            // lblTeststatus
            // 
            this.lblTeststatus.AutoSize = true;
            this.lblTeststatus.Location = new System.Drawing.Point(438, 36);
            this.lblTeststatus.Name = "lblTeststatus";
            this.lblTeststatus.Size = new System.Drawing.Size(40, 13);
            this.lblTeststatus.TabIndex = 6;
            this.lblTeststatus.Text = "NotSet";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(368, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "TestStatus:";
            // 
            // chkBoxStepMode
            // 
            this.chkBoxStepMode.AutoSize = true;
            this.chkBoxStepMode.Checked = true;
            this.chkBoxStepMode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBoxStepMode.Location = new System.Drawing.Point(371, 12);
            this.chkBoxStepMode.Name = "checkBox1";
            this.chkBoxStepMode.Size = new System.Drawing.Size(114, 17);
            this.chkBoxStepMode.TabIndex = 4;
            this.chkBoxStepMode.Text = "Step through items";
            this.chkBoxStepMode.UseVisualStyleBackColor = true;
            this.chkBoxStepMode.CheckedChanged += new System.EventHandler(this.chkBoxStepMode_CheckedChanged);
            // 
            // btnStopTest
            // 
            this.btnStopTest.Location = new System.Drawing.Point(195, 21);
            this.btnStopTest.Name = "btnStopTest";
            this.btnStopTest.Size = new System.Drawing.Size(75, 23);
            this.btnStopTest.TabIndex = 3;
            this.btnStopTest.Text = "Stop test";
            this.btnStopTest.UseVisualStyleBackColor = true;
            this.btnStopTest.Click += new System.EventHandler(this.btnStopTest_Click);
            // 
            // btnStartTest
            // 
            this.btnStartTest.Location = new System.Drawing.Point(114, 21);
            this.btnStartTest.Name = "btnStartTest";
            this.btnStartTest.Size = new System.Drawing.Size(75, 23);
            this.btnStartTest.TabIndex = 2;
            this.btnStartTest.Text = "Start test";
            this.btnStartTest.UseVisualStyleBackColor = true;
            this.btnStartTest.Click += new System.EventHandler(this.btnStartTest_Click);
            // 
            // btnNextStep
            // 
            this.btnNextStep.Location = new System.Drawing.Point(276, 21);
            this.btnNextStep.Name = "btnNextStep";
            this.btnNextStep.Size = new System.Drawing.Size(75, 23);
            this.btnNextStep.TabIndex = 1;
            this.btnNextStep.Text = "Next Step";
            this.btnNextStep.UseVisualStyleBackColor = true;
            this.btnNextStep.Click += new System.EventHandler(this.btnNextStep_Click);
            // 
            // btnUpdateTestDefinition
            // 
            this.btnUpdateTestDefinition.Location = new System.Drawing.Point(10, 21);
            this.btnUpdateTestDefinition.Name = "btnUpdateTestDefinition";
            this.btnUpdateTestDefinition.Size = new System.Drawing.Size(98, 23);
            this.btnUpdateTestDefinition.TabIndex = 0;
            this.btnUpdateTestDefinition.Text = "Update Testdef";
            this.btnUpdateTestDefinition.UseVisualStyleBackColor = true;
            this.btnUpdateTestDefinition.Click += new System.EventHandler(this.btnUpdateTestDefinition_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // EPC_DebugUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.MinimumSize = new System.Drawing.Size(500, 400);
            this.Name = "EPC_DebugUI";
            this.Size = new System.Drawing.Size(579, 439);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Agilent.JALTERIX.Utilities.UI.XmlGridView xmlGridView1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnNextStep;
        private System.Windows.Forms.Button btnUpdateTestDefinition;
        private System.Windows.Forms.Button btnStartTest;
        private System.Windows.Forms.Button btnStopTest;
        private System.Windows.Forms.CheckBox chkBoxStepMode;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveEPCToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Label lblTeststatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripMenuItem traceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setEPCTraceConfigToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadTestsetToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
