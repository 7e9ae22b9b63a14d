namespace Agilent.LabDeviceToolkit.Xml
{
	partial class UIXMLLimitView
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIXMLLimitView));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			this.gridLimitValues = new Agilent.LabDeviceToolkit.Xml.ExtendedDataGridView();
			this.gridLimitsMisc = new Agilent.LabDeviceToolkit.Xml.ExtendedDataGridView();
			this.spacer = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.gridLimitValues)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridLimitsMisc)).BeginInit();
			this.SuspendLayout();
			// 
			// gridLimitValues
			// 
			this.gridLimitValues.AllowUserToAddRows = false;
			this.gridLimitValues.AllowUserToResizeRows = false;
			this.gridLimitValues.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(242)))), ((int)(((byte)(247)))));
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(82)))), ((int)(((byte)(104)))));
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridLimitValues.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.gridLimitValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.gridLimitValues.DefaultCellStyle = dataGridViewCellStyle2;
			resources.ApplyResources(this.gridLimitValues, "gridLimitValues");
			this.gridLimitValues.EnableHeadersVisualStyles = false;
			this.gridLimitValues.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(177)))), ((int)(((byte)(195)))));
			this.gridLimitValues.Name = "gridLimitValues";
			this.gridLimitValues.ReadOnly = true;
			this.gridLimitValues.RowHeadersVisible = false;
			// 
			// gridLimitsMisc
			// 
			this.gridLimitsMisc.AllowUserToAddRows = false;
			this.gridLimitsMisc.AllowUserToResizeRows = false;
			this.gridLimitsMisc.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(242)))), ((int)(((byte)(247)))));
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(82)))), ((int)(((byte)(104)))));
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridLimitsMisc.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.gridLimitsMisc.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.gridLimitsMisc.DefaultCellStyle = dataGridViewCellStyle4;
			resources.ApplyResources(this.gridLimitsMisc, "gridLimitsMisc");
			this.gridLimitsMisc.EnableHeadersVisualStyles = false;
			this.gridLimitsMisc.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(177)))), ((int)(((byte)(195)))));
			this.gridLimitsMisc.Name = "gridLimitsMisc";
			this.gridLimitsMisc.ReadOnly = true;
			this.gridLimitsMisc.RowHeadersVisible = false;
			// 
			// spacer
			// 
			resources.ApplyResources(this.spacer, "spacer");
			this.spacer.Name = "spacer";
			// 
			// UIXMLLimitView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gridLimitsMisc);
			this.Controls.Add(this.spacer);
			this.Controls.Add(this.gridLimitValues);
			this.MinimumSize = new System.Drawing.Size(10, 10);
			this.Name = "UIXMLLimitView";
			((System.ComponentModel.ISupportInitialize)(this.gridLimitValues)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridLimitsMisc)).EndInit();
			this.ResumeLayout(false);

		}

		private ExtendedDataGridView gridLimitValues;
		private ExtendedDataGridView gridLimitsMisc;
		private System.Windows.Forms.Panel spacer;


		#endregion
	}
}
