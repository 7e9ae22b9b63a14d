namespace Agilent.InstrDiag.UI
{
	partial class ConfigAppsAddons
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigAppsAddons));
			this.label1 = new System.Windows.Forms.Label();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.addButton = new System.Windows.Forms.Button();
			this.searchUpdateBtn = new System.Windows.Forms.Button();
			this.packageList = new System.Windows.Forms.DataGridView();
			this.name = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.version = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.type = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.status = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.panel1 = new System.Windows.Forms.Panel();
			this.addonDescription = new System.Windows.Forms.Label();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.addonName = new System.Windows.Forms.Label();
			this.addonVersion = new System.Windows.Forms.Label();
			this.addonPicture = new System.Windows.Forms.PictureBox();
			this.actionButtonsPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.stateToggleBtn = new System.Windows.Forms.Button();
			this.updateBtn = new System.Windows.Forms.Button();
			this.removeBtn = new System.Windows.Forms.Button();
			this.abrtDwnldBtn = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.progressBarPanel = new System.Windows.Forms.Panel();
			this.infoProgressBar1 = new InfoProgressBar();
			this.placeholderPanel = new System.Windows.Forms.Panel();
			this.frequencyChooser = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.packageList)).BeginInit();
			this.panel1.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.addonPicture)).BeginInit();
			this.actionButtonsPanel.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.progressBarPanel.SuspendLayout();
			this.flowLayoutPanel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "openFileDialog1";
			// 
			// addButton
			// 
			resources.ApplyResources(this.addButton, "addButton");
			this.addButton.Image = global::Agilent.InstrDiag.Properties.Resources.add;
			this.addButton.Name = "addButton";
			this.addButton.UseVisualStyleBackColor = true;
			this.addButton.Click += new System.EventHandler(this.ExtensionsList_AddItemClicked);
			// 
			// searchUpdateBtn
			// 
			resources.ApplyResources(this.searchUpdateBtn, "searchUpdateBtn");
			this.searchUpdateBtn.Image = global::Agilent.InstrDiag.Properties.Resources.refresh_16;
			this.searchUpdateBtn.Name = "searchUpdateBtn";
			this.searchUpdateBtn.UseVisualStyleBackColor = true;
			this.searchUpdateBtn.Click += new System.EventHandler(this.searchUpdateBtn_Click);
			// 
			// packageList
			// 
			this.packageList.AllowUserToAddRows = false;
			this.packageList.AllowUserToDeleteRows = false;
			this.packageList.AllowUserToResizeRows = false;
			resources.ApplyResources(this.packageList, "packageList");
			this.packageList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
			this.packageList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.packageList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.name,
			this.version,
			this.type,
			this.status});
			this.packageList.MultiSelect = false;
			this.packageList.Name = "packageList";
			this.packageList.ReadOnly = true;
			this.packageList.RowHeadersVisible = false;
			this.packageList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.packageList.SelectionChanged += new System.EventHandler(this.addonsList_SelectionChanged);
			// 
			// name
			// 
			this.name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.name, "name");
			this.name.Name = "name";
			this.name.ReadOnly = true;
			// 
			// version
			// 
			this.version.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(this.version, "version");
			this.version.Name = "version";
			this.version.ReadOnly = true;
			// 
			// type
			// 
			this.type.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(this.type, "type");
			this.type.Name = "type";
			this.type.ReadOnly = true;
			// 
			// status
			// 
			this.status.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			resources.ApplyResources(this.status, "status");
			this.status.Name = "status";
			this.status.ReadOnly = true;
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.addonDescription);
			this.panel1.Controls.Add(this.flowLayoutPanel2);
			this.panel1.Controls.Add(this.addonPicture);
			this.panel1.Name = "panel1";
			// 
			// addonDescription
			// 
			resources.ApplyResources(this.addonDescription, "addonDescription");
			this.addonDescription.Name = "addonDescription";
			// 
			// flowLayoutPanel2
			// 
			resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
			this.flowLayoutPanel2.Controls.Add(this.addonName);
			this.flowLayoutPanel2.Controls.Add(this.addonVersion);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			// 
			// addonName
			// 
			resources.ApplyResources(this.addonName, "addonName");
			this.addonName.Name = "addonName";
			// 
			// addonVersion
			// 
			resources.ApplyResources(this.addonVersion, "addonVersion");
			this.addonVersion.Name = "addonVersion";
			// 
			// addonPicture
			// 
			resources.ApplyResources(this.addonPicture, "addonPicture");
			this.addonPicture.Name = "addonPicture";
			this.addonPicture.TabStop = false;
			// 
			// actionButtonsPanel
			// 
			resources.ApplyResources(this.actionButtonsPanel, "actionButtonsPanel");
			this.actionButtonsPanel.Controls.Add(this.stateToggleBtn);
			this.actionButtonsPanel.Controls.Add(this.updateBtn);
			this.actionButtonsPanel.Controls.Add(this.removeBtn);
			this.actionButtonsPanel.Name = "actionButtonsPanel";
			// 
			// stateToggleBtn
			// 
			resources.ApplyResources(this.stateToggleBtn, "stateToggleBtn");
			this.stateToggleBtn.Image = global::Agilent.InstrDiag.Properties.Resources.plugin;
			this.stateToggleBtn.Name = "stateToggleBtn";
			this.stateToggleBtn.UseVisualStyleBackColor = true;
			this.stateToggleBtn.Click += new System.EventHandler(this.stateToggleBtn_Click);
			// 
			// updateBtn
			// 
			resources.ApplyResources(this.updateBtn, "updateBtn");
			this.updateBtn.Image = global::Agilent.InstrDiag.Properties.Resources.update;
			this.updateBtn.Name = "updateBtn";
			this.updateBtn.UseVisualStyleBackColor = true;
			this.updateBtn.Click += new System.EventHandler(this.updateBtn_Click);
			// 
			// removeBtn
			// 
			resources.ApplyResources(this.removeBtn, "removeBtn");
			this.removeBtn.Image = global::Agilent.InstrDiag.Properties.Resources.delete;
			this.removeBtn.Name = "removeBtn";
			this.removeBtn.UseVisualStyleBackColor = true;
			this.removeBtn.Click += new System.EventHandler(this.removeBtn_Click);
			// 
			// abrtDwnldBtn
			// 
			resources.ApplyResources(this.abrtDwnldBtn, "abrtDwnldBtn");
			this.abrtDwnldBtn.Image = global::Agilent.InstrDiag.Properties.Resources.delete;
			this.abrtDwnldBtn.Name = "abrtDwnldBtn";
			this.abrtDwnldBtn.UseVisualStyleBackColor = true;
			this.abrtDwnldBtn.Click += new System.EventHandler(this.abrtDwnldBtn_Click);
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this.addButton);
			this.flowLayoutPanel1.Controls.Add(this.searchUpdateBtn);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// progressBarPanel
			// 
			resources.ApplyResources(this.progressBarPanel, "progressBarPanel");
			this.progressBarPanel.Controls.Add(this.infoProgressBar1);
			this.progressBarPanel.Controls.Add(this.placeholderPanel);
			this.progressBarPanel.Controls.Add(this.abrtDwnldBtn);
			this.progressBarPanel.Name = "progressBarPanel";
			// 
			// infoProgressBar1
			// 
			this.infoProgressBar1.CustomText = "Starting ...";
			this.infoProgressBar1.DisplayStyle = ProgressBarDisplayText.CustomText;
			resources.ApplyResources(this.infoProgressBar1, "infoProgressBar1");
			this.infoProgressBar1.Name = "infoProgressBar1";
			// 
			// placeholderPanel
			// 
			resources.ApplyResources(this.placeholderPanel, "placeholderPanel");
			this.placeholderPanel.Name = "placeholderPanel";
			// 
			// frequencyChooser
			// 
			this.frequencyChooser.FormattingEnabled = true;
			resources.ApplyResources(this.frequencyChooser, "frequencyChooser");
			this.frequencyChooser.Name = "frequencyChooser";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// flowLayoutPanel3
			// 
			resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
			this.flowLayoutPanel3.Controls.Add(this.frequencyChooser);
			this.flowLayoutPanel3.Controls.Add(this.label2);
			this.flowLayoutPanel3.Name = "flowLayoutPanel3";
			// 
			// ConfigAppsAddons
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flowLayoutPanel3);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.packageList);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.actionButtonsPanel);
			this.Controls.Add(this.progressBarPanel);
			this.Name = "ConfigAppsAddons";
			((System.ComponentModel.ISupportInitialize)(this.packageList)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.flowLayoutPanel2.ResumeLayout(false);
			this.flowLayoutPanel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.addonPicture)).EndInit();
			this.actionButtonsPanel.ResumeLayout(false);
			this.actionButtonsPanel.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.progressBarPanel.ResumeLayout(false);
			this.progressBarPanel.PerformLayout();
			this.flowLayoutPanel3.ResumeLayout(false);
			this.flowLayoutPanel3.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button searchUpdateBtn;
		private System.Windows.Forms.DataGridView packageList;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.FlowLayoutPanel actionButtonsPanel;
		private System.Windows.Forms.Button stateToggleBtn;
		private System.Windows.Forms.Button updateBtn;
		private System.Windows.Forms.Button removeBtn;
		private System.Windows.Forms.Button abrtDwnldBtn;
		private InfoProgressBar infoProgressBar1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Panel progressBarPanel;
		private System.Windows.Forms.Panel placeholderPanel;
		private System.Windows.Forms.DataGridViewTextBoxColumn name;
		private System.Windows.Forms.DataGridViewTextBoxColumn version;
		private System.Windows.Forms.DataGridViewTextBoxColumn type;
		private System.Windows.Forms.DataGridViewTextBoxColumn status;
		private System.Windows.Forms.PictureBox addonPicture;
		private System.Windows.Forms.Label addonName;
		private System.Windows.Forms.Label addonVersion;
		private System.Windows.Forms.Label addonDescription;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
		private System.Windows.Forms.ComboBox frequencyChooser;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
	}
}
