using Agilent.InstrDiag.UIControls;
namespace Agilent.InstrDiag.UI
{
	partial class UcLaaG
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private global::System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
      private System.Windows.Forms.Label label16;
      private System.Windows.Forms.Label label15;
      private System.Windows.Forms.Label label14;
      private System.Windows.Forms.Label label12;
      private Agilent.LabDeviceToolkit.Windows.Forms.CustomUCTree ctSystems;
      private System.Windows.Forms.ImageList treeImages;
      private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnEdit;
      private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnAdd;
      private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnRemove;
      private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnRs232;
      private Agilent.InstrDiag.UIControls.TransparentLabel lblStat;
      private Agilent.InstrDiag.UIControls.GradPanel panelHeadBottom;
      private Agilent.InstrDiag.UIControls.TransparentLabel lblInfo;
      private Agilent.InstrDiag.UIControls.TransparentLabel lblName;
      private Agilent.InstrDiag.UIControls.TransparentLabel lblEMF;
      private Agilent.InstrDiag.UIControls.GradPanel panelHeadTop;
      private System.Windows.Forms.Panel pMain;
      private System.Windows.Forms.Panel pSystemGroups;
      private CustomTabControl tcGroups;
		private DataBinder mDataBinder = new DataBinder();
      private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
      private System.Windows.Forms.PictureBox pictureBox2;
      private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnImportSystem;
      private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnImportGroup;
      private System.Windows.Forms.PictureBox sepImport;
      private System.Windows.Forms.ComboBox cbFastConnectType;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			mDataBinder.ClearBindings();

			if (disposing && (components != null)) {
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
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcLaaG));
         this.label16 = new System.Windows.Forms.Label();
         this.label15 = new System.Windows.Forms.Label();
         this.label14 = new System.Windows.Forms.Label();
         this.label12 = new System.Windows.Forms.Label();
         this.treeImages = new System.Windows.Forms.ImageList(this.components);
         this.ctSystems = new Agilent.LabDeviceToolkit.Windows.Forms.CustomUCTree();
         this.btnRs232 = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
         this.btnAdd = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
         this.btnRemove = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
         this.btnEdit = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
         this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
         this.lblStat = new Agilent.InstrDiag.UIControls.TransparentLabel();
         this.panelHeadBottom = new Agilent.InstrDiag.UIControls.GradPanel(this.components);
         this.lblInfo = new Agilent.InstrDiag.UIControls.TransparentLabel();
         this.lblName = new Agilent.InstrDiag.UIControls.TransparentLabel();
         this.lblEMF = new Agilent.InstrDiag.UIControls.TransparentLabel();
         this.panelHeadTop = new Agilent.InstrDiag.UIControls.GradPanel(this.components);
         this.pMain = new System.Windows.Forms.Panel();
         this.pSystemGroups = new System.Windows.Forms.Panel();
         this.tcGroups = new Agilent.InstrDiag.UI.CustomTabControl();
         this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
         this.pictureBox2 = new System.Windows.Forms.PictureBox();
         this.btnImportSystem = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
         this.btnImportGroup = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
         this.sepImport = new System.Windows.Forms.PictureBox();
         this.cbFastConnectType = new System.Windows.Forms.ComboBox();
         this.BottomPanel.SuspendLayout();
         this.pMain.SuspendLayout();
         this.pSystemGroups.SuspendLayout();
         this.flowLayoutPanel1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.sepImport)).BeginInit();
         this.SuspendLayout();
         // 
         // BottomPanel
         // 
         this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(215)))), ((int)(((byte)(225)))));
         this.BottomPanel.Controls.Add(this.cbFastConnectType);
         this.BottomPanel.Controls.Add(this.flowLayoutPanel1);
         this.BottomPanel.Controls.Add(this.btnRs232);
         // 
         // label16
         // 
         resources.ApplyResources(this.label16, "label16");
         this.label16.Name = "label16";
         // 
         // label15
         // 
         resources.ApplyResources(this.label15, "label15");
         this.label15.Name = "label15";
         // 
         // label14
         // 
         resources.ApplyResources(this.label14, "label14");
         this.label14.Name = "label14";
         // 
         // label12
         // 
         resources.ApplyResources(this.label12, "label12");
         this.label12.Name = "label12";
         // 
         // treeImages
         // 
         this.treeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImages.ImageStream")));
         this.treeImages.TransparentColor = System.Drawing.Color.Transparent;
         this.treeImages.Images.SetKeyName(0, "System Collapsed.png");
         this.treeImages.Images.SetKeyName(1, "System Expanded.png");
         this.treeImages.Images.SetKeyName(2, "Selected System Collapsed.png");
         this.treeImages.Images.SetKeyName(3, "Selected System Expanded.png");
         // 
         // ctSystems
         // 
         resources.ApplyResources(this.ctSystems, "ctSystems");
         this.ctSystems.BackColor = System.Drawing.Color.White;
         this.ctSystems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.ctSystems.DrawSubItemLine = true;
         this.ctSystems.ImageList = this.treeImages;
         this.ctSystems.Name = "ctSystems";
         this.ctSystems.SelectionColor = System.Drawing.Color.LightSteelBlue;
         this.ctSystems.YOffset = 5;
         // 
         // btnRs232
         // 
         this.btnRs232.FlatAppearance.BorderSize = 0;
         resources.ApplyResources(this.btnRs232, "btnRs232");
         this.btnRs232.Name = "btnRs232";
         this.btnRs232.UseVisualStyleBackColor = true;
         this.btnRs232.Click += new System.EventHandler(this.btnRs232_Click);
         // 
         // btnAdd
         // 
         resources.ApplyResources(this.btnAdd, "btnAdd");
         this.btnAdd.FlatAppearance.BorderSize = 0;
         this.btnAdd.Name = "btnAdd";
         this.btnAdd.UseVisualStyleBackColor = true;
         this.btnAdd.Click += new System.EventHandler(this.AddSys_Click);
         // 
         // btnRemove
         // 
         resources.ApplyResources(this.btnRemove, "btnRemove");
         this.btnRemove.FlatAppearance.BorderSize = 0;
         this.btnRemove.Name = "btnRemove";
         this.btnRemove.UseVisualStyleBackColor = true;
         this.btnRemove.Click += new System.EventHandler(this.RemoveSys_Clicked);
         // 
         // btnEdit
         // 
         resources.ApplyResources(this.btnEdit, "btnEdit");
         this.btnEdit.FlatAppearance.BorderSize = 0;
         this.btnEdit.Name = "btnEdit";
         this.btnEdit.UseVisualStyleBackColor = true;
         this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
         // 
         // dataGridViewImageColumn1
         // 
         dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
         dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
         dataGridViewCellStyle2.NullValue = null;
         this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle2;
         resources.ApplyResources(this.dataGridViewImageColumn1, "dataGridViewImageColumn1");
         this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
         this.dataGridViewImageColumn1.ReadOnly = true;
         this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.dataGridViewImageColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
         // 
         // lblStat
         // 
         resources.ApplyResources(this.lblStat, "lblStat");
         this.lblStat.AutoEllipsis = false;
         this.lblStat.ForeColor = System.Drawing.Color.White;
         this.lblStat.Name = "lblStat";
         this.lblStat.TextAlign = System.Drawing.ContentAlignment.TopLeft;
         // 
         // panelHeadBottom
         // 
         resources.ApplyResources(this.panelHeadBottom, "panelHeadBottom");
         this.panelHeadBottom.BackColor = System.Drawing.Color.LightSteelBlue;
         this.panelHeadBottom.GradCol1 = System.Drawing.Color.FromArgb(((int)(((byte)(47)))), ((int)(((byte)(59)))), ((int)(((byte)(75)))));
         this.panelHeadBottom.GradCol2 = System.Drawing.Color.FromArgb(((int)(((byte)(11)))), ((int)(((byte)(31)))), ((int)(((byte)(48)))));
         this.panelHeadBottom.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
         this.panelHeadBottom.Name = "panelHeadBottom";
         // 
         // lblInfo
         // 
         this.lblInfo.AutoEllipsis = false;
         resources.ApplyResources(this.lblInfo, "lblInfo");
         this.lblInfo.ForeColor = System.Drawing.Color.White;
         this.lblInfo.Name = "lblInfo";
         this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopLeft;
         // 
         // lblName
         // 
         this.lblName.AutoEllipsis = false;
         resources.ApplyResources(this.lblName, "lblName");
         this.lblName.ForeColor = System.Drawing.Color.White;
         this.lblName.Name = "lblName";
         this.lblName.TextAlign = System.Drawing.ContentAlignment.TopLeft;
         // 
         // lblEMF
         // 
         resources.ApplyResources(this.lblEMF, "lblEMF");
         this.lblEMF.AutoEllipsis = false;
         this.lblEMF.ForeColor = System.Drawing.Color.White;
         this.lblEMF.Name = "lblEMF";
         this.lblEMF.TextAlign = System.Drawing.ContentAlignment.TopLeft;
         // 
         // panelHeadTop
         // 
         resources.ApplyResources(this.panelHeadTop, "panelHeadTop");
         this.panelHeadTop.BackColor = System.Drawing.Color.LightSteelBlue;
         this.panelHeadTop.GradCol1 = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(119)))), ((int)(((byte)(140)))));
         this.panelHeadTop.GradCol2 = System.Drawing.Color.FromArgb(((int)(((byte)(79)))), ((int)(((byte)(86)))), ((int)(((byte)(109)))));
         this.panelHeadTop.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
         this.panelHeadTop.Name = "panelHeadTop";
         // 
         // pMain
         // 
         resources.ApplyResources(this.pMain, "pMain");
         this.pMain.Controls.Add(this.pSystemGroups);
         this.pMain.Controls.Add(this.ctSystems);
         this.pMain.Name = "pMain";
         // 
         // pSystemGroups
         // 
         this.pSystemGroups.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(73)))), ((int)(((byte)(82)))), ((int)(((byte)(104)))));
         this.pSystemGroups.Controls.Add(this.tcGroups);
         resources.ApplyResources(this.pSystemGroups, "pSystemGroups");
         this.pSystemGroups.Name = "pSystemGroups";
         // 
         // tcGroups
         // 
         this.tcGroups.AllowAdding = true;
         resources.ApplyResources(this.tcGroups, "tcGroups");
         this.tcGroups.Name = "tcGroups";
         this.tcGroups.SelectedTabID = "";
         this.tcGroups.ShowContextMenu = true;
         // 
         // flowLayoutPanel1
         // 
         resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
         this.flowLayoutPanel1.Controls.Add(this.btnAdd);
         this.flowLayoutPanel1.Controls.Add(this.pictureBox2);
         this.flowLayoutPanel1.Controls.Add(this.btnImportSystem);
         this.flowLayoutPanel1.Controls.Add(this.btnImportGroup);
         this.flowLayoutPanel1.Controls.Add(this.sepImport);
         this.flowLayoutPanel1.Controls.Add(this.btnEdit);
         this.flowLayoutPanel1.Controls.Add(this.btnRemove);
         this.flowLayoutPanel1.Name = "flowLayoutPanel1";
         // 
         // pictureBox2
         // 
         resources.ApplyResources(this.pictureBox2, "pictureBox2");
         this.pictureBox2.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.ActionSeperator;
         this.pictureBox2.Name = "pictureBox2";
         this.pictureBox2.TabStop = false;
         // 
         // btnImportSystem
         // 
         resources.ApplyResources(this.btnImportSystem, "btnImportSystem");
         this.btnImportSystem.FlatAppearance.BorderSize = 0;
         this.btnImportSystem.Name = "btnImportSystem";
         this.btnImportSystem.UseVisualStyleBackColor = true;
         this.btnImportSystem.Click += new System.EventHandler(this.btnImportSystem_Click);
         // 
         // btnImportGroup
         // 
         resources.ApplyResources(this.btnImportGroup, "btnImportGroup");
         this.btnImportGroup.FlatAppearance.BorderSize = 0;
         this.btnImportGroup.Name = "btnImportGroup";
         this.btnImportGroup.UseVisualStyleBackColor = true;
         this.btnImportGroup.Click += new System.EventHandler(this.btnImportGroup_Click);
         // 
         // sepImport
         // 
         resources.ApplyResources(this.sepImport, "sepImport");
         this.sepImport.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.ActionSeperator;
         this.sepImport.Name = "sepImport";
         this.sepImport.TabStop = false;
         // 
         // cbFastConnectType
         // 
         this.cbFastConnectType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.cbFastConnectType.FormattingEnabled = true;
         resources.ApplyResources(this.cbFastConnectType, "cbFastConnectType");
         this.cbFastConnectType.Name = "cbFastConnectType";
         // 
         // UcLaaG
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.pMain);
         this.Controls.Add(this.lblStat);
         this.Controls.Add(this.lblInfo);
         this.Controls.Add(this.lblName);
         this.Controls.Add(this.lblEMF);
         this.Controls.Add(this.panelHeadBottom);
         this.Controls.Add(this.panelHeadTop);
         this.Name = "UcLaaG";
         this.Controls.SetChildIndex(this.BottomPanel, 0);
         this.Controls.SetChildIndex(this.panelHeadTop, 0);
         this.Controls.SetChildIndex(this.panelHeadBottom, 0);
         this.Controls.SetChildIndex(this.lblEMF, 0);
         this.Controls.SetChildIndex(this.lblName, 0);
         this.Controls.SetChildIndex(this.lblInfo, 0);
         this.Controls.SetChildIndex(this.lblStat, 0);
         this.Controls.SetChildIndex(this.pMain, 0);
         this.BottomPanel.ResumeLayout(false);
         this.pMain.ResumeLayout(false);
         this.pSystemGroups.ResumeLayout(false);
         this.flowLayoutPanel1.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.sepImport)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

		}

		#endregion
	}
}
