namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    partial class ReportOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportOptions));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxSectionResults = new System.Windows.Forms.CheckBox();
            this.checkBoxSectionTestSummary = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.textBoxCustomCompanyName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.textBoxCustomReportTitle = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.testSuiteMultipleRuns = new ReportOptionsRadioButtonGroup();
            this.reportSectionSignature = new ReportOptionsRadioButtonGroup();
            this.reportSectionLogEntries = new ReportOptionsRadioButtonGroup();
            this.reportSectionTables = new ReportOptionsRadioButtonGroup();
            this.reportSectionSignals = new ReportOptionsRadioButtonGroup();
            this.reportSectionLimits = new ReportOptionsRadioButtonGroup();
            this.reportSectionResults = new ReportOptionsRadioButtonGroup();
            this.reportSectionResultComment = new ReportOptionsRadioButtonGroup();
            this.reportSectionSummaryIncludedItems = new ReportOptionsRadioButtonGroup();
            this.reportSectionSummary = new ReportOptionsRadioButtonGroup();
            this.reportSummaryShowModuleIdentifiers = new ReportOptionsRadioButtonGroup();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.reportSectionSignature);
            this.groupBox1.Controls.Add(this.reportSectionLogEntries);
            this.groupBox1.Controls.Add(this.reportSectionTables);
            this.groupBox1.Controls.Add(this.reportSectionSignals);
            this.groupBox1.Controls.Add(this.reportSectionLimits);
            this.groupBox1.Controls.Add(this.reportSectionResults);
            this.groupBox1.Controls.Add(this.reportSectionResultComment);
            this.groupBox1.Controls.Add(this.checkBoxSectionResults);
            this.groupBox1.Controls.Add(this.checkBoxSectionTestSummary);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxSectionResults
            // 
            resources.ApplyResources(this.checkBoxSectionResults, "checkBoxSectionResults");
            this.checkBoxSectionResults.Checked = true;
            this.checkBoxSectionResults.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSectionResults.Name = "checkBoxSectionResults";
            this.checkBoxSectionResults.UseVisualStyleBackColor = true;
            // 
            // checkBoxSectionTestSummary
            // 
            resources.ApplyResources(this.checkBoxSectionTestSummary, "checkBoxSectionTestSummary");
            this.checkBoxSectionTestSummary.Name = "checkBoxSectionTestSummary";
            this.checkBoxSectionTestSummary.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.reportSummaryShowModuleIdentifiers);
            this.groupBox2.Controls.Add(this.testSuiteMultipleRuns);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.textBoxCustomCompanyName);
            this.groupBox3.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // textBoxCustomCompanyName
            // 
            resources.ApplyResources(this.textBoxCustomCompanyName, "textBoxCustomCompanyName");
            this.textBoxCustomCompanyName.Name = "textBoxCustomCompanyName";
            this.textBoxCustomCompanyName.TextChanged += new System.EventHandler(this.textBoxCustomCompanyName_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.reportSectionSummaryIncludedItems);
            this.groupBox4.Controls.Add(this.reportSectionSummary);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.textBoxCustomReportTitle);
            this.groupBox5.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // textBoxCustomReportTitle
            // 
            resources.ApplyResources(this.textBoxCustomReportTitle, "textBoxCustomReportTitle");
            this.textBoxCustomReportTitle.Name = "textBoxCustomReportTitle";
            this.textBoxCustomReportTitle.TextChanged += new System.EventHandler(this.textBoxCustomReportTitle_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // testSuiteMultipleRuns
            // 
            resources.ApplyResources(this.testSuiteMultipleRuns, "testSuiteMultipleRuns");
            this.testSuiteMultipleRuns.CaptionWidth = 138;
            this.testSuiteMultipleRuns.Name = "testSuiteMultipleRuns";
            this.testSuiteMultipleRuns.RadioButtonMiddlePosLeft = 274;
            this.testSuiteMultipleRuns.RadioButtonRightPosLeft = 418;
            this.testSuiteMultipleRuns.State = ReportOptionsRadiogroupCheckState.Left;
            // 
            // reportSectionSignature
            // 
            resources.ApplyResources(this.reportSectionSignature, "reportSectionSignature");
            this.reportSectionSignature.CaptionWidth = 138;
            this.reportSectionSignature.Name = "reportSectionSignature";
            this.reportSectionSignature.RadioButtonMiddlePosLeft = 274;
            this.reportSectionSignature.RadioButtonRightPosLeft = 418;
            this.reportSectionSignature.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // reportSectionLogEntries
            // 
            resources.ApplyResources(this.reportSectionLogEntries, "reportSectionLogEntries");
            this.reportSectionLogEntries.CaptionWidth = 138;
            this.reportSectionLogEntries.Name = "reportSectionLogEntries";
            this.reportSectionLogEntries.RadioButtonMiddlePosLeft = 274;
            this.reportSectionLogEntries.RadioButtonRightPosLeft = 418;
            this.reportSectionLogEntries.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // reportSectionTables
            // 
            resources.ApplyResources(this.reportSectionTables, "reportSectionTables");
            this.reportSectionTables.CaptionWidth = 138;
            this.reportSectionTables.Name = "reportSectionTables";
            this.reportSectionTables.RadioButtonMiddlePosLeft = 274;
            this.reportSectionTables.RadioButtonRightPosLeft = 418;
            this.reportSectionTables.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // reportSectionSignals
            // 
            resources.ApplyResources(this.reportSectionSignals, "reportSectionSignals");
            this.reportSectionSignals.CaptionWidth = 138;
            this.reportSectionSignals.Name = "reportSectionSignals";
            this.reportSectionSignals.RadioButtonMiddlePosLeft = 274;
            this.reportSectionSignals.RadioButtonRightPosLeft = 418;
            this.reportSectionSignals.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // reportSectionLimits
            // 
            resources.ApplyResources(this.reportSectionLimits, "reportSectionLimits");
            this.reportSectionLimits.CaptionWidth = 138;
            this.reportSectionLimits.Name = "reportSectionLimits";
            this.reportSectionLimits.RadioButtonMiddlePosLeft = 274;
            this.reportSectionLimits.RadioButtonRightPosLeft = 418;
            this.reportSectionLimits.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // reportSectionResults
            // 
            resources.ApplyResources(this.reportSectionResults, "reportSectionResults");
            this.reportSectionResults.CaptionWidth = 138;
            this.reportSectionResults.Name = "reportSectionResults";
            this.reportSectionResults.RadioButtonMiddlePosLeft = 274;
            this.reportSectionResults.RadioButtonRightPosLeft = 418;
            this.reportSectionResults.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // reportSectionResultComment
            // 
            resources.ApplyResources(this.reportSectionResultComment, "reportSectionResultComment");
            this.reportSectionResultComment.CaptionWidth = 138;
            this.reportSectionResultComment.Name = "reportSectionResultComment";
            this.reportSectionResultComment.RadioButtonMiddlePosLeft = 274;
            this.reportSectionResultComment.RadioButtonRightPosLeft = 418;
            this.reportSectionResultComment.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // reportSectionSummaryIncludedItems
            // 
            resources.ApplyResources(this.reportSectionSummaryIncludedItems, "reportSectionSummaryIncludedItems");
            this.reportSectionSummaryIncludedItems.CaptionWidth = 138;
            this.reportSectionSummaryIncludedItems.Name = "reportSectionSummaryIncludedItems";
            this.reportSectionSummaryIncludedItems.RadioButtonMiddlePosLeft = 274;
            this.reportSectionSummaryIncludedItems.RadioButtonRightPosLeft = 418;
            this.reportSectionSummaryIncludedItems.State = ReportOptionsRadiogroupCheckState.Left;
            // 
            // reportSectionSummary
            // 
            resources.ApplyResources(this.reportSectionSummary, "reportSectionSummary");
            this.reportSectionSummary.CaptionWidth = 138;
            this.reportSectionSummary.Name = "reportSectionSummary";
            this.reportSectionSummary.RadioButtonMiddlePosLeft = 274;
            this.reportSectionSummary.RadioButtonRightPosLeft = 418;
            this.reportSectionSummary.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // reportSummaryShowModuleIdentifiers
            // 
            resources.ApplyResources(this.reportSummaryShowModuleIdentifiers, "reportSummaryShowModuleIdentifiers");
            this.reportSummaryShowModuleIdentifiers.CaptionWidth = 138;
            this.reportSummaryShowModuleIdentifiers.Name = "reportSummaryShowModuleIdentifiers";
            this.reportSummaryShowModuleIdentifiers.RadioButtonMiddlePosLeft = 274;
            this.reportSummaryShowModuleIdentifiers.RadioButtonRightPosLeft = 418;
            this.reportSummaryShowModuleIdentifiers.State = ReportOptionsRadiogroupCheckState.Middle;
            // 
            // ReportOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.groupBox5);
            this.Name = "ReportOptions";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBoxSectionResults;
        private System.Windows.Forms.CheckBox checkBoxSectionTestSummary;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox textBoxCustomCompanyName;
        private System.Windows.Forms.Panel panel2;
        private ReportOptionsRadioButtonGroup reportSectionSignals;
        private ReportOptionsRadioButtonGroup reportSectionLimits;
        private ReportOptionsRadioButtonGroup reportSectionResults;
        private ReportOptionsRadioButtonGroup testSuiteMultipleRuns;
        private ReportOptionsRadioButtonGroup reportSectionResultComment;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.TextBox textBoxCustomReportTitle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private ReportOptionsRadioButtonGroup reportSectionSummary;
        private ReportOptionsRadioButtonGroup reportSectionSummaryIncludedItems;
        private ReportOptionsRadioButtonGroup reportSectionLogEntries;
        private ReportOptionsRadioButtonGroup reportSectionTables;
        private ReportOptionsRadioButtonGroup reportSectionSignature;
        private ReportOptionsRadioButtonGroup reportSummaryShowModuleIdentifiers;
    }
}
