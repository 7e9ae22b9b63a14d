namespace Agilent.LabDeviceToolkit
{
	partial class UITree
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
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UITree));
			this.imagesTree = new System.Windows.Forms.ImageList(this.components);
			this.panelButtons = new System.Windows.Forms.Panel();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.btnAll = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.btnDefault = new System.Windows.Forms.Button();
			this.label1 = new Agilent.LabDeviceToolkit.Windows.Forms.LdtLabel();
			this.uxTreePanel = new System.Windows.Forms.Panel();
			this.controlTree = new Agilent.LabDeviceToolkit.ExtendedTreeView();
			this.panelButtons.SuspendLayout();
			this.Panel1.SuspendLayout();
			this.uxTreePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// imagesTree
			// 
			this.imagesTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagesTree.ImageStream")));
			this.imagesTree.TransparentColor = System.Drawing.Color.Transparent;
			this.imagesTree.Images.SetKeyName(0, "application1312200516x16.ico");
			this.imagesTree.Images.SetKeyName(1, "passed.png");
			this.imagesTree.Images.SetKeyName(2, "failed.png");
			this.imagesTree.Images.SetKeyName(3, "warning.ico");
			this.imagesTree.Images.SetKeyName(4, "stop_hand.ico");
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.Panel1);
			this.panelButtons.Controls.Add(this.btnDefault);
			resources.ApplyResources(this.panelButtons, "panelButtons");
			this.panelButtons.Name = "panelButtons";
			// 
			// Panel1
			// 
			this.Panel1.Controls.Add(this.btnAll);
			this.Panel1.Controls.Add(this.btnClear);
			resources.ApplyResources(this.Panel1, "Panel1");
			this.Panel1.Name = "Panel1";
			// 
			// btnAll
			// 
			resources.ApplyResources(this.btnAll, "btnAll");
			this.btnAll.Name = "btnAll";
			// 
			// btnClear
			// 
			resources.ApplyResources(this.btnClear, "btnClear");
			this.btnClear.Name = "btnClear";
			// 
			// btnDefault
			// 
			resources.ApplyResources(this.btnDefault, "btnDefault");
			this.btnDefault.Name = "btnDefault";
			// 
			// label1
			// 
			this.label1.BackgroundRenderer = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			this.label1.TextRenderer = null;
			// 
			// uxTreePanel
			// 
			this.uxTreePanel.Controls.Add(this.controlTree);
			resources.ApplyResources(this.uxTreePanel, "uxTreePanel");
			this.uxTreePanel.Name = "uxTreePanel";
			// 
			// controlTree
			// 
			resources.ApplyResources(this.controlTree, "controlTree");
			this.controlTree.CheckBoxes = true;
			this.controlTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
			this.controlTree.Name = "controlTree";
			// 
			// UITree
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.uxTreePanel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panelButtons);
			this.Name = "UITree";
			this.panelButtons.ResumeLayout(false);
			this.Panel1.ResumeLayout(false);
			this.uxTreePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.ImageList imagesTree;
        internal System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button btnDefault;
		private System.Windows.Forms.Panel Panel1;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnAll;
        private Windows.Forms.LdtLabel label1;
        private System.Windows.Forms.Panel uxTreePanel;
        private ExtendedTreeView controlTree;

	}
}
