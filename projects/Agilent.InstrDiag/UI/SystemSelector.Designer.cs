using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UI
{
    using Resources = Agilent.InstrDiag.Properties.Resources;
    public class SystemSelector : UserControl
    {
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.ImageList images;
        private System.ComponentModel.IContainer components = null;

        public SystemSelector()
        {
            this.InitializeComponent();
            this.treeView.ImageList = this.images;
            this.InitializeTreeView();

            this.treeView.BeforeSelect += (sender, e) => { var h = IsAllowedSelection; if (h != null) { var arg = new IsAllowedSelectionEventArgs(e.Node as LabTreeNode, true); h(this, arg); if (!arg.IsAllowedSelection) e.Cancel = true; } };
            this.treeView.AfterSelect += (a, b) => { var h = SelectedNodeChanged; if (h != null) h(this, new System.EventArgs()); };
            this.treeView.DoubleClick += (a, b) => { var h = DoubleClick; if (h != null) h(this, new System.EventArgs()); };
        }

        // Sets the size of instrument icons in the tree.
        public Size ImageSize
        {
            get { return this.images.ImageSize; }
            set { this.images.ImageSize = value; this.InitializeTreeView(); }
        }

        #region Selection

        public LabTreeNode SelectedNode
        {
            get
            {
                if (this.treeView.SelectedNode == null) {return null;}
                return this.treeView.SelectedNode as LabTreeNode;
            }
            set { this.treeView.SelectedNode = value; }
        }

        public ILabSystem FindSystem(System.Windows.Forms.TreeNode treeNode)
        {
            var labNode = treeNode as LabTreeNode;
            if (labNode == null || labNode.Kind == LabTreeNode.KindType.Group) { return null; }
            return labNode.System;
        }

        public LabTreeNode FindNode(ILabSystem system)
        {
            if (this.treeView.Nodes.Count == 0) {return null;}
            LabTreeNode systemTreeNode;
            this.FindNode(null, system, out systemTreeNode);
            return systemTreeNode;
        }

        private bool FindNode(LabTreeNode parent, ILabSystem system, out LabTreeNode systemTreeNode)
        {
            TreeNodeCollection nodes = null;
            systemTreeNode = null;
            if (parent == null)
            {
                nodes = this.treeView.Nodes;
            }
            else
            {
                if (parent.System == system)
                {
                    systemTreeNode = parent;
                    return true;
                }
                nodes = parent.Nodes;
            }

            foreach (LabTreeNode node in nodes)
            {
                if (node.System == system)
                {
                    systemTreeNode = node as LabTreeNode;
                    return true;
                }
                if (this.FindNode(node as LabTreeNode, system, out systemTreeNode)) { return true; }
            }
            systemTreeNode = null;
            return false;
        }

        #endregion

        #region TreeView

        public class LabTreeNode : TreeNode
        {
            public enum KindType { Group, System, Instrument, Device }

            public ILabSystem System { get; set; }
            public ILabInstrument Instrument { get; set; }
            public ILabDevice Device { get; set; }
            public KindType Kind { get; set; }

            public LabTreeNode(string text, KindType kind) : base(text)
            {
                this.Kind = kind;
                this.ImageIndex = -1;
                this.SelectedImageIndex = -1;
            }
        }

        public event EventHandler<IsAllowedSelectionEventArgs> IsAllowedSelection;
        public event System.EventHandler SelectedNodeChanged;
        public event System.EventHandler DoubleClick;
        public class IsAllowedSelectionEventArgs : System.EventArgs
        {
            public LabTreeNode TreeNode { get; private set; }
            public bool IsAllowedSelection { get; set; }
            public IsAllowedSelectionEventArgs(LabTreeNode treeNode, bool isAllowedSelection)
            {
                this.TreeNode = treeNode;
                this.IsAllowedSelection = isAllowedSelection;
            }
        }

        private void ClearImageList()
        {
            this.images.Images.Clear();
            Size size = this.ImageSize;

            this.images.Images.Add(this.ScaleImage(Resources.application_icon_64, size));
            this.images.Images.Add(this.ScaleImage(Resources.Generic_System, size));


        }

        private Image ScaleImage(Image image, Size size)
        {
            float heightRatio = (float)size.Height / (float)image.Height;
            float widthRatio = (float)size.Width / (float)image.Width;
            float scaleFactor = Math.Min(heightRatio, widthRatio) * 1.1f;
            int newWidth = (int)((image.Width) * scaleFactor);
            int newHieght = (int)((image.Height) * scaleFactor);
            Bitmap newImage = new Bitmap(newWidth, newHieght);
            using (Graphics g = Graphics.FromImage(newImage))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
                g.DrawImage(image, new Rectangle(0, 0, newWidth, newHieght));
            }
            return newImage;
        }

        private void InitializeTreeView()
        {
            // If the data is null, then do not initialize the treeview. This typically should not occur in
            // anything but the editor code.
            if (!(LicenseManager.UsageMode != LicenseUsageMode.Designtime && AppController.Instance != null) || AppController.Instance.Data == null) { return; }

            this.treeView.Nodes.Clear();
            this.ClearImageList();

            var instrs = AppController.Instance.Data.GetInstrList();
            var systems = AppController.Instance.Data.GetSystemList();

            if (AppSet.Settings.ShowSystemGroups)
            {
                foreach (string group in AppController.Instance.Data.GetSystemGroups())
                {
                    var groupNode = new LabTreeNode(group, LabTreeNode.KindType.Group);
                    groupNode.ImageIndex = 0;
                    groupNode.SelectedImageIndex = 0;

                    foreach (ILabSystem system in AppController.Instance.Data.GetSystemsInGroup(group))
                    {
                        this.CreateSystemNode(groupNode, system);
                    }
                    this.treeView.Nodes.Add(groupNode);
                }
            }
            else
            {
                foreach (ILabSystem system in AppController.Instance.Data.GetSystemList())
                {
                    this.CreateSystemNode(null, system);
                }
            }
        }

        private void CreateSystemNode(LabTreeNode parentNode, ILabSystem system)
        {
            if (system.SysInstruments.Count > 1)
            {
                var systemNode = new LabTreeNode(system.SysName, LabTreeNode.KindType.System);
                systemNode.ImageIndex = 1;
                systemNode.SelectedImageIndex = 1;
                systemNode.System = system;
                foreach (ILabInstrument instr in system.SysInstruments)
                {
                    this.CreateInstrumentNode(systemNode, system, instr);
                }

                if (parentNode == null) { this.treeView.Nodes.Add(systemNode); }
                else { parentNode.Nodes.Add(systemNode); }

                if (system == AppController.Instance.Data.GetSelectedSystem())
                {
                    this.treeView.SelectedNode = systemNode;
                    systemNode.Expand();
                }
            }
            else if (system.SysInstruments.Count == 1)
            {
                var instrNode = this.CreateInstrumentNode(parentNode, system, system.SysInstruments[0]);
                if (system == AppController.Instance.Data.GetSelectedSystem()) { this.treeView.SelectedNode = instrNode; }
            }
        }

        private LabTreeNode CreateInstrumentNode(LabTreeNode parentNode, ILabSystem system, ILabInstrument instr)
        {
            int imageIndex = -1;
            if (instr != null && instr.Control != null && instr.Control.InstrumentImage != null)
            {
                Size size = this.ImageSize;
                this.images.Images.Add(this.ScaleImage(instr.Control.InstrumentImage, this.ImageSize));
                imageIndex = this.images.Images.Count - 1;
            }

            LabTreeNode instrNode = new LabTreeNode(instr.InstrName, LabTreeNode.KindType.Instrument);
            instrNode.System = system;
            instrNode.Instrument = instr;
            instrNode.ImageIndex = imageIndex;
            instrNode.SelectedImageIndex = imageIndex;
            if (parentNode == null) { this.treeView.Nodes.Add(instrNode); }
            else { parentNode.Nodes.Add(instrNode); }

            return instrNode;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView = new System.Windows.Forms.TreeView();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.FullRowSelect = true;
            this.treeView.HideSelection = false;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.images;
            this.treeView.Indent = 19;
            this.treeView.ItemHeight = 16;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.SelectedImageIndex = 0;
            this.treeView.Size = new System.Drawing.Size(362, 343);
            this.treeView.StateImageList = this.images;
            this.treeView.TabIndex = 0;
            // 
            // images
            // 
            this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.images.ImageSize = new System.Drawing.Size(16, 16);
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SystemSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView);
            this.Name = "SystemSelector";
            this.Size = new System.Drawing.Size(362, 343);
            this.ResumeLayout(false);
        }
    }
}
