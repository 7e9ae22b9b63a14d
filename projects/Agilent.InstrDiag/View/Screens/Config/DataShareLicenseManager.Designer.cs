namespace Agilent.InstrDiag.View.Screens.Config
{
	partial class DataShareLicenseManager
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataShareLicenseManager));
			this.loadingIcon = new Agilent.InstrDiag.UIShared.LoadingIcon();
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.licensed = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.addonType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.deviceType = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.deviceSerial = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lastUpload = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lastUploader = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// loadingIcon
			// 
			resources.ApplyResources(this.loadingIcon, "loadingIcon");
			this.loadingIcon.Name = "loadingIcon";
			this.loadingIcon.Style = Agilent.InstrDiag.UIShared.LoadingIcon.StyleType.Default;
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.AllowUserToOrderColumns = true;
			this.dataGridView.AllowUserToResizeRows = false;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.id,
			this.licensed,
			this.addonType,
			this.deviceType,
			this.deviceSerial,
			this.lastUpload,
			this.lastUploader});
			resources.ApplyResources(this.dataGridView, "dataGridView");
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView_CellMouseUp);
			this.dataGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellValueChanged);
			// 
			// id
			// 
			resources.ApplyResources(this.id, "id");
			this.id.Name = "id";
			this.id.ReadOnly = true;
			// 
			// licensed
			// 
			resources.ApplyResources(this.licensed, "licensed");
			this.licensed.Name = "licensed";
			// 
			// addonType
			// 
			resources.ApplyResources(this.addonType, "addonType");
			this.addonType.Name = "addonType";
			this.addonType.ReadOnly = true;
			// 
			// deviceType
			// 
			resources.ApplyResources(this.deviceType, "deviceType");
			this.deviceType.Name = "deviceType";
			this.deviceType.ReadOnly = true;
			// 
			// deviceSerial
			// 
			resources.ApplyResources(this.deviceSerial, "deviceSerial");
			this.deviceSerial.Name = "deviceSerial";
			this.deviceSerial.ReadOnly = true;
			// 
			// lastUpload
			// 
			resources.ApplyResources(this.lastUpload, "lastUpload");
			this.lastUpload.Name = "lastUpload";
			this.lastUpload.ReadOnly = true;
			// 
			// lastUploader
			// 
			resources.ApplyResources(this.lastUploader, "lastUploader");
			this.lastUploader.Name = "lastUploader";
			this.lastUploader.ReadOnly = true;
			// 
			// DataShareLicenseManager
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.loadingIcon);
			this.Controls.Add(this.dataGridView);
			this.Name = "DataShareLicenseManager";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private Agilent.InstrDiag.UIShared.LoadingIcon loadingIcon;
		private System.Windows.Forms.DataGridView dataGridView;
		private System.Windows.Forms.DataGridViewTextBoxColumn id;
		private System.Windows.Forms.DataGridViewCheckBoxColumn licensed;
		private System.Windows.Forms.DataGridViewTextBoxColumn addonType;
		private System.Windows.Forms.DataGridViewTextBoxColumn deviceType;
		private System.Windows.Forms.DataGridViewTextBoxColumn deviceSerial;
		private System.Windows.Forms.DataGridViewTextBoxColumn lastUpload;
		private System.Windows.Forms.DataGridViewTextBoxColumn lastUploader;
	}
}
