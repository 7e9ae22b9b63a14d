using Microsoft.VisualBasic;

namespace Agilent.LabDeviceToolkit.Xml
{
    public partial class UIXMLLogExplorer : System.Windows.Forms.UserControl
    {

        // UserControl overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.ToolStripContainer ToolStripContainer;
        internal System.Windows.Forms.ImageList TreeNodeImageList;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator7;
        internal System.Windows.Forms.ToolStripSeparator ToolStripSeparator8;
        internal System.Windows.Forms.ToolStrip ToolStrip;
        internal System.Windows.Forms.ToolStripButton BackToolStripButton;
        internal System.Windows.Forms.ToolStripButton ForwardToolStripButton;
        internal System.Windows.Forms.ToolStripButton FoldersToolStripButton;
        internal System.Windows.Forms.ToolStripDropDownButton ListViewToolStripButton;
        internal System.Windows.Forms.ToolStripMenuItem ListToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem DetailsToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem LargeIconsToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem SmallIconsToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem TileToolStripMenuItem;
        internal System.Windows.Forms.SplitContainer SplitContainer;
        internal System.Windows.Forms.TreeView TreeView;
        internal System.Windows.Forms.ListView ListView;
        internal System.Windows.Forms.ToolTip ToolTip;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(UIXMLLogExplorer));
            TreeNodeImageList = new System.Windows.Forms.ImageList(components);
            ToolStrip = new System.Windows.Forms.ToolStrip();
            BackToolStripButton = new System.Windows.Forms.ToolStripButton();
            ForwardToolStripButton = new System.Windows.Forms.ToolStripButton();
            ToolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            FoldersToolStripButton = new System.Windows.Forms.ToolStripButton();
            ToolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            ListViewToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            ListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            DetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            LargeIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            SmallIconsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            TileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ToolTip = new System.Windows.Forms.ToolTip(components);
            ToolStripContainer = new System.Windows.Forms.ToolStripContainer();
            SplitContainer = new System.Windows.Forms.SplitContainer();
            TreeView = new System.Windows.Forms.TreeView();
            ListView = new System.Windows.Forms.ListView();
            ToolStrip.SuspendLayout();
            ToolStripContainer.ContentPanel.SuspendLayout();
            ToolStripContainer.TopToolStripPanel.SuspendLayout();
            ToolStripContainer.SuspendLayout();
            SplitContainer.Panel1.SuspendLayout();
            SplitContainer.Panel2.SuspendLayout();
            SplitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // TreeNodeImageList
            // 
            TreeNodeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("TreeNodeImageList.ImageStream")));
            TreeNodeImageList.TransparentColor = System.Drawing.Color.Transparent;
            TreeNodeImageList.Images.SetKeyName(0, "ClosedFolder");
            TreeNodeImageList.Images.SetKeyName(1, "OpenFolder");
            // 
            // ToolStrip
            // 
            resources.ApplyResources(ToolStrip, "ToolStrip");
            ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { BackToolStripButton, ForwardToolStripButton, ToolStripSeparator7, FoldersToolStripButton, ToolStripSeparator8, ListViewToolStripButton });
            ToolStrip.Name = "ToolStrip";
            // 
            // BackToolStripButton
            // 
            resources.ApplyResources(BackToolStripButton, "BackToolStripButton");
            BackToolStripButton.Name = "BackToolStripButton";
            // 
            // ForwardToolStripButton
            // 
            resources.ApplyResources(ForwardToolStripButton, "ForwardToolStripButton");
            ForwardToolStripButton.Name = "ForwardToolStripButton";
            // 
            // ToolStripSeparator7
            // 
            ToolStripSeparator7.Name = "ToolStripSeparator7";
            resources.ApplyResources(ToolStripSeparator7, "ToolStripSeparator7");
            // 
            // FoldersToolStripButton
            // 
            FoldersToolStripButton.Checked = true;
            FoldersToolStripButton.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(FoldersToolStripButton, "FoldersToolStripButton");
            FoldersToolStripButton.Name = "FoldersToolStripButton";
            // 
            // ToolStripSeparator8
            // 
            ToolStripSeparator8.Name = "ToolStripSeparator8";
            resources.ApplyResources(ToolStripSeparator8, "ToolStripSeparator8");
            // 
            // ListViewToolStripButton
            // 
            ListViewToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            ListViewToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { ListToolStripMenuItem, DetailsToolStripMenuItem, LargeIconsToolStripMenuItem, SmallIconsToolStripMenuItem, TileToolStripMenuItem });
            resources.ApplyResources(ListViewToolStripButton, "ListViewToolStripButton");
            ListViewToolStripButton.Name = "ListViewToolStripButton";
            // 
            // ListToolStripMenuItem
            // 
            ListToolStripMenuItem.Name = "ListToolStripMenuItem";
            resources.ApplyResources(ListToolStripMenuItem, "ListToolStripMenuItem");
            // 
            // DetailsToolStripMenuItem
            // 
            DetailsToolStripMenuItem.Checked = true;
            DetailsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            DetailsToolStripMenuItem.Name = "DetailsToolStripMenuItem";
            resources.ApplyResources(DetailsToolStripMenuItem, "DetailsToolStripMenuItem");
            // 
            // LargeIconsToolStripMenuItem
            // 
            LargeIconsToolStripMenuItem.Name = "LargeIconsToolStripMenuItem";
            resources.ApplyResources(LargeIconsToolStripMenuItem, "LargeIconsToolStripMenuItem");
            // 
            // SmallIconsToolStripMenuItem
            // 
            SmallIconsToolStripMenuItem.Name = "SmallIconsToolStripMenuItem";
            resources.ApplyResources(SmallIconsToolStripMenuItem, "SmallIconsToolStripMenuItem");
            // 
            // TileToolStripMenuItem
            // 
            TileToolStripMenuItem.Name = "TileToolStripMenuItem";
            resources.ApplyResources(TileToolStripMenuItem, "TileToolStripMenuItem");
            // 
            // ToolStripContainer.ContentPanel
            // 
            ToolStripContainer.ContentPanel.Controls.Add(SplitContainer);
            resources.ApplyResources(ToolStripContainer.ContentPanel, "ToolStripContainer.ContentPanel");
            // 
            // ToolStripContainer
            // 
            resources.ApplyResources(ToolStripContainer, "ToolStripContainer");
            ToolStripContainer.Name = "ToolStripContainer";
            // 
            // ToolStripContainer.TopToolStripPanel
            // 
            ToolStripContainer.TopToolStripPanel.Controls.Add(ToolStrip);
            // 
            // SplitContainer
            // 
            resources.ApplyResources(SplitContainer, "SplitContainer");
            SplitContainer.Name = "SplitContainer";
            // 
            // SplitContainer.Panel1
            // 
            SplitContainer.Panel1.Controls.Add(TreeView);
            // 
            // SplitContainer.Panel2
            // 
            SplitContainer.Panel2.Controls.Add(ListView);
            // 
            // TreeView
            // 
            resources.ApplyResources(TreeView, "TreeView");
            TreeView.ImageList = TreeNodeImageList;
            TreeView.Name = "TreeView";
            TreeView.ShowLines = false;
            // 
            // ListView
            // 
            resources.ApplyResources(ListView, "ListView");
            ListView.Name = "ListView";
            ListView.UseCompatibleStateImageBehavior = false;
            // 
            // UIXMLLogExplorer
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(ToolStripContainer);
            Name = "UIXMLLogExplorer";
            ToolStrip.ResumeLayout(false);
            ToolStrip.PerformLayout();
            ToolStripContainer.ContentPanel.ResumeLayout(false);
            ToolStripContainer.TopToolStripPanel.ResumeLayout(false);
            ToolStripContainer.TopToolStripPanel.PerformLayout();
            ToolStripContainer.ResumeLayout(false);
            ToolStripContainer.PerformLayout();
            SplitContainer.Panel1.ResumeLayout(false);
            SplitContainer.Panel2.ResumeLayout(false);
            SplitContainer.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
