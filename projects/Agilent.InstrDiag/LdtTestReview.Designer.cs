namespace Agilent.InstrDiag
{
	partial class LdtTestReview
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Panel ldtPanel;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripComboBox cmbTests;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.ImageList TestStateImages;
        private System.Windows.Forms.ToolStripSplitButton sbtnResults;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.SplitContainer splitReviewLogs;
		private System.Windows.Forms.DataGridView dgvLogEntries;
		private System.Windows.Forms.DataGridViewTextBoxColumn colCategory;
		private System.Windows.Forms.DataGridViewTextBoxColumn colSource;
		private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
		private System.Windows.Forms.DataGridViewTextBoxColumn colMessage;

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LdtTestReview));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			this.ldtPanel = new System.Windows.Forms.Panel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.sbtnResults = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.cmbTests = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.TestStateImages = new System.Windows.Forms.ImageList(this.components);
			this.splitReviewLogs = new System.Windows.Forms.SplitContainer();
			this.dgvLogEntries = new System.Windows.Forms.DataGridView();
			this.colCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.toolStrip1.SuspendLayout();
			this.splitReviewLogs.Panel1.SuspendLayout();
			this.splitReviewLogs.Panel2.SuspendLayout();
			this.splitReviewLogs.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvLogEntries)).BeginInit();
			this.SuspendLayout();
			// 
			// ldtPanel
			// 
			resources.ApplyResources(this.ldtPanel, "ldtPanel");
			this.ldtPanel.Name = "ldtPanel";
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sbtnResults,
            this.cmbTests,
            this.toolStripLabel1});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			// 
			// sbtnResults
			// 
			this.sbtnResults.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.sbtnResults.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.sbtnResults.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
			resources.ApplyResources(this.sbtnResults, "sbtnResults");
			this.sbtnResults.Name = "sbtnResults";
			this.sbtnResults.ButtonClick += new System.EventHandler(this.sbtnResults_ButtonClick);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			// 
			// cmbTests
			// 
			this.cmbTests.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.cmbTests.DropDownHeight = 175;
			this.cmbTests.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTests.DropDownWidth = 121;
			resources.ApplyResources(this.cmbTests, "cmbTests");
			this.cmbTests.Name = "cmbTests";
			this.cmbTests.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
			this.cmbTests.SelectedIndexChanged += new System.EventHandler(this.cmbTests_SelectedIndexChanged);
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripLabel1.Name = "toolStripLabel1";
			resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
			// 
			// TestStateImages
			// 
			this.TestStateImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TestStateImages.ImageStream")));
			this.TestStateImages.TransparentColor = System.Drawing.Color.Transparent;
			this.TestStateImages.Images.SetKeyName(0, "ldt_x.png");
			this.TestStateImages.Images.SetKeyName(1, "ldt_check.png");
			// 
			// splitReviewLogs
			// 
			resources.ApplyResources(this.splitReviewLogs, "splitReviewLogs");
			this.splitReviewLogs.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitReviewLogs.Name = "splitReviewLogs";
			// 
			// splitReviewLogs.Panel1
			// 
			this.splitReviewLogs.Panel1.Controls.Add(this.ldtPanel);
			// 
			// splitReviewLogs.Panel2
			// 
			this.splitReviewLogs.Panel2.Controls.Add(this.dgvLogEntries);
			// 
			// dgvLogEntries
			// 
			this.dgvLogEntries.AllowUserToAddRows = false;
			this.dgvLogEntries.AllowUserToDeleteRows = false;
			this.dgvLogEntries.AllowUserToResizeColumns = false;
			this.dgvLogEntries.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dgvLogEntries.BackgroundColor = System.Drawing.Color.White;
			this.dgvLogEntries.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvLogEntries.ColumnHeadersVisible = false;
			this.dgvLogEntries.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCategory,
            this.colSource,
            this.colTime,
            this.colMessage});
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvLogEntries.DefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this.dgvLogEntries, "dgvLogEntries");
			this.dgvLogEntries.MultiSelect = false;
			this.dgvLogEntries.Name = "dgvLogEntries";
			this.dgvLogEntries.ReadOnly = true;
			this.dgvLogEntries.RowHeadersVisible = false;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvLogEntries.RowsDefaultCellStyle = dataGridViewCellStyle2;
			this.dgvLogEntries.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvLogEntries.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			// 
			// colCategory
			// 
			this.colCategory.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle3.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.colCategory.DefaultCellStyle = dataGridViewCellStyle3;
			resources.ApplyResources(this.colCategory, "colCategory");
			this.colCategory.Name = "colCategory";
			this.colCategory.ReadOnly = true;
			// 
			// colSource
			// 
			this.colSource.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.colSource.DefaultCellStyle = dataGridViewCellStyle4;
			resources.ApplyResources(this.colSource, "colSource");
			this.colSource.Name = "colSource";
			this.colSource.ReadOnly = true;
			// 
			// colTime
			// 
			this.colTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle5.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
			dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.colTime.DefaultCellStyle = dataGridViewCellStyle5;
			resources.ApplyResources(this.colTime, "colTime");
			this.colTime.Name = "colTime";
			this.colTime.ReadOnly = true;
			// 
			// colMessage
			// 
			this.colMessage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle6.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.colMessage.DefaultCellStyle = dataGridViewCellStyle6;
			resources.ApplyResources(this.colMessage, "colMessage");
			this.colMessage.Name = "colMessage";
			this.colMessage.ReadOnly = true;
			// 
			// LdtTestReview
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.splitReviewLogs);
			this.Controls.Add(this.toolStrip1);
			this.Name = "LdtTestReview";
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.splitReviewLogs.Panel1.ResumeLayout(false);
			this.splitReviewLogs.Panel2.ResumeLayout(false);
			this.splitReviewLogs.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvLogEntries)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
    }
}
