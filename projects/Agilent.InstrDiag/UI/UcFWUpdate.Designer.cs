namespace Agilent.InstrDiag.UI
{
	partial class UcFWUpdate
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcFWUpdate));
			this.btnConnectAll = new System.Windows.Forms.Button();
			this.btnSetFolder = new System.Windows.Forms.Button();
			this.ctInstruments = new Agilent.LabDeviceToolkit.Windows.Forms.CustomUCTree();
			this.treeImages = new System.Windows.Forms.ImageList(this.components);
			this.lblDefPath = new System.Windows.Forms.Label();
			this.panelHeadBottom = new Agilent.InstrDiag.UIControls.GradPanel(this.components);
			this.panelHeadTop = new Agilent.InstrDiag.UIControls.GradPanel(this.components);
			this.label12 = new Agilent.InstrDiag.UIControls.TransparentLabel();
			this.pMain = new System.Windows.Forms.Panel();
			this.infoPanel = new System.Windows.Forms.Panel();
			this.infoTextBox = new System.Windows.Forms.RichTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.infoPictureBox = new System.Windows.Forms.PictureBox();
			this.pSysGroups = new System.Windows.Forms.Panel();
			this.tcGroups = new CustomTabControl();
			this.transparentLabel1 = new Agilent.InstrDiag.UIControls.TransparentLabel();
			this.BottomPanel.SuspendLayout();
			this.pMain.SuspendLayout();
			this.infoPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.infoPictureBox)).BeginInit();
			this.pSysGroups.SuspendLayout();
			this.SuspendLayout();
			// 
			// BottomPanel
			// 
			this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(209, 215, 225);
			this.BottomPanel.Controls.Add(this.lblDefPath);
			this.BottomPanel.Controls.Add(this.btnSetFolder);
			this.BottomPanel.Controls.Add(this.btnConnectAll);
			// 
			// btnConnectAll
			// 
			resources.ApplyResources(this.btnConnectAll, "btnConnectAll");
			this.btnConnectAll.Name = "btnConnectAll";
			this.btnConnectAll.UseVisualStyleBackColor = true;
			this.btnConnectAll.Click += new System.EventHandler(this.btnConnectAll_Click);
			// 
			// btnSetFolder
			// 
			resources.ApplyResources(this.btnSetFolder, "btnSetFolder");
			this.btnSetFolder.Name = "btnSetFolder";
			this.btnSetFolder.UseVisualStyleBackColor = true;
			this.btnSetFolder.Click += new System.EventHandler(this.btnSetFolder_Click);
			// 
			// ctInstruments
			// 
			resources.ApplyResources(this.ctInstruments, "ctInstruments");
			this.ctInstruments.BackColor = System.Drawing.Color.White;
			this.ctInstruments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ctInstruments.DrawSubItemLine = true;
			this.ctInstruments.ImageList = this.treeImages;
			this.ctInstruments.Name = "ctInstruments";
			this.ctInstruments.SelectionColor = System.Drawing.Color.DarkGray;
			this.ctInstruments.YOffset = 5;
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
			// lblDefPath
			// 
			resources.ApplyResources(this.lblDefPath, "lblDefPath");
			this.lblDefPath.BackColor = System.Drawing.Color.Transparent;
			this.lblDefPath.Name = "lblDefPath";
			// 
			// panelHeadBottom
			// 
			resources.ApplyResources(this.panelHeadBottom, "panelHeadBottom");
			this.panelHeadBottom.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panelHeadBottom.GradCol1 = System.Drawing.Color.FromArgb(47, 59, 75);
			this.panelHeadBottom.GradCol2 = System.Drawing.Color.FromArgb(11, 31, 48);
			this.panelHeadBottom.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelHeadBottom.Name = "panelHeadBottom";
			// 
			// panelHeadTop
			// 
			resources.ApplyResources(this.panelHeadTop, "panelHeadTop");
			this.panelHeadTop.BackColor = System.Drawing.Color.LightSteelBlue;
			this.panelHeadTop.GradCol1 = System.Drawing.Color.FromArgb(113, 119, 140);
			this.panelHeadTop.GradCol2 = System.Drawing.Color.FromArgb(79, 86, 109);
			this.panelHeadTop.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.panelHeadTop.Name = "panelHeadTop";
			// 
			// label12
			// 
			this.label12.AutoEllipsis = false;
			resources.ApplyResources(this.label12, "label12");
			this.label12.ForeColor = System.Drawing.Color.White;
			this.label12.Name = "label12";
			this.label12.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// pMain
			// 
			resources.ApplyResources(this.pMain, "pMain");
			this.pMain.Controls.Add(this.infoPanel);
			this.pMain.Controls.Add(this.pSysGroups);
			this.pMain.Controls.Add(this.ctInstruments);
			this.pMain.Name = "pMain";
			// 
			// infoPanel
			// 
			this.infoPanel.BackColor = System.Drawing.SystemColors.Info;
			this.infoPanel.Controls.Add(this.infoTextBox);
			this.infoPanel.Controls.Add(this.label1);
			this.infoPanel.Controls.Add(this.infoPictureBox);
			resources.ApplyResources(this.infoPanel, "infoPanel");
			this.infoPanel.ForeColor = System.Drawing.SystemColors.InfoText;
			this.infoPanel.Name = "infoPanel";
			// 
			// infoTextBox
			// 
			this.infoTextBox.BackColor = System.Drawing.SystemColors.Info;
			this.infoTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.infoTextBox, "infoTextBox");
			this.infoTextBox.Name = "infoTextBox";
			this.infoTextBox.ReadOnly = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Name = "label1";
			// 
			// infoPictureBox
			// 
			resources.ApplyResources(this.infoPictureBox, "infoPictureBox");
			this.infoPictureBox.Image = global::Agilent.InstrDiag.Properties.Resources.warning32;
			this.infoPictureBox.Name = "infoPictureBox";
			this.infoPictureBox.TabStop = false;
			// 
			// pSysGroups
			// 
			this.pSysGroups.Controls.Add(this.tcGroups);
			resources.ApplyResources(this.pSysGroups, "pSysGroups");
			this.pSysGroups.Name = "pSysGroups";
			// 
			// tcGroups
			// 
			this.tcGroups.AllowAdding = false;
			resources.ApplyResources(this.tcGroups, "tcGroups");
			this.tcGroups.Name = "tcGroups";
			this.tcGroups.SelectedTabID = "";
			this.tcGroups.ShowContextMenu = true;
			// 
			// transparentLabel1
			// 
			this.transparentLabel1.AutoEllipsis = false;
			resources.ApplyResources(this.transparentLabel1, "transparentLabel1");
			this.transparentLabel1.ForeColor = System.Drawing.Color.White;
			this.transparentLabel1.Name = "transparentLabel1";
			this.transparentLabel1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// UcFWUpdate
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.transparentLabel1);
			this.Controls.Add(this.pMain);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.panelHeadTop);
			this.Controls.Add(this.panelHeadBottom);
			this.Name = "UcFWUpdate";
			this.Controls.SetChildIndex(this.panelHeadBottom, 0);
			this.Controls.SetChildIndex(this.panelHeadTop, 0);
			this.Controls.SetChildIndex(this.label12, 0);
			this.Controls.SetChildIndex(this.pMain, 0);
			this.Controls.SetChildIndex(this.BottomPanel, 0);
			this.Controls.SetChildIndex(this.transparentLabel1, 0);
			this.BottomPanel.ResumeLayout(false);
			this.pMain.ResumeLayout(false);
			this.infoPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.infoPictureBox)).EndInit();
			this.pSysGroups.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button btnConnectAll;
		private System.Windows.Forms.Button btnSetFolder;
		private Agilent.LabDeviceToolkit.Windows.Forms.CustomUCTree ctInstruments;
		private System.Windows.Forms.Label lblDefPath;
		private System.Windows.Forms.ImageList treeImages;
		private Agilent.InstrDiag.UIControls.GradPanel panelHeadBottom;
		private Agilent.InstrDiag.UIControls.GradPanel panelHeadTop;
		private Agilent.InstrDiag.UIControls.TransparentLabel label12;
		private System.Windows.Forms.Panel pMain;
		private System.Windows.Forms.Panel pSysGroups;
		private CustomTabControl tcGroups;
		private System.Windows.Forms.Panel infoPanel;
		private System.Windows.Forms.PictureBox infoPictureBox;
		private System.Windows.Forms.RichTextBox infoTextBox;
		private System.Windows.Forms.Label label1;
		private Agilent.InstrDiag.UIControls.TransparentLabel transparentLabel1;
	}
}
