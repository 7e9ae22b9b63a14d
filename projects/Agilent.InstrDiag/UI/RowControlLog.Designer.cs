namespace Agilent.InstrDiag.UI
{
    partial class RowControlLog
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
            System.Windows.Forms.DataGridViewCellStyle rowsStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RowControlLog));
            this.dgvLogs = new System.Windows.Forms.DataGridView();
            this.colDev = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSource = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMsg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cmExport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exportLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLogs)).BeginInit();
            this.cmExport.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvLogs
            // 
            this.dgvLogs.AllowUserToAddRows = false;
            this.dgvLogs.AllowUserToDeleteRows = false;
            this.dgvLogs.AllowUserToResizeRows = false;
            this.dgvLogs.BackgroundColor = System.Drawing.Color.White;
            this.dgvLogs.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvLogs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLogs.ColumnHeadersVisible = false;
            this.dgvLogs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDev,
            this.colSource,
            this.colMsg,
            this.colTime});
            resources.ApplyResources(this.dgvLogs, "dgvLogs");
            this.dgvLogs.MultiSelect = false;
            this.dgvLogs.Name = "dgvLogs";
            this.dgvLogs.ReadOnly = true;
            this.dgvLogs.RowHeadersVisible = false;
            rowsStyle.SelectionBackColor = System.Drawing.Color.FromArgb(0, 153, 255);
            this.dgvLogs.RowsDefaultCellStyle = rowsStyle;
            this.dgvLogs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvLogs.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Grid_CellMouseClick);
            // 
            // colDev
            // 
            resources.ApplyResources(this.colDev, "colDev");
            this.colDev.Name = "colDev";
            this.colDev.ReadOnly = true;
            // 
            // colSource
            // 
            resources.ApplyResources(this.colSource, "colSource");
            this.colSource.Name = "colSource";
            this.colSource.ReadOnly = true;
            // 
            // colMsg
            // 
            this.colMsg.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colMsg, "colMsg");
            this.colMsg.Name = "colMsg";
            this.colMsg.ReadOnly = true;
            // 
            // colTime
            // 
            resources.ApplyResources(this.colTime, "colTime");
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            // 
            // cmExport
            // 
            this.cmExport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportLogToolStripMenuItem});
            this.cmExport.Name = "cmExport";
            resources.ApplyResources(this.cmExport, "cmExport");
            // 
            // exportLogToolStripMenuItem
            // 
            this.exportLogToolStripMenuItem.Name = "exportLogToolStripMenuItem";
            resources.ApplyResources(this.exportLogToolStripMenuItem, "exportLogToolStripMenuItem");
            this.exportLogToolStripMenuItem.Click += new System.EventHandler(this.ExportLog_Click);
            // 
            // RowControlLog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.dgvLogs);
            this.Name = "RowControlLog";
            ((System.ComponentModel.ISupportInitialize)(this.dgvLogs)).EndInit();
            this.cmExport.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.DataGridView dgvLogs;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDev;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMsg;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.ContextMenuStrip cmExport;
        private System.Windows.Forms.ToolStripMenuItem exportLogToolStripMenuItem;
    }
}
