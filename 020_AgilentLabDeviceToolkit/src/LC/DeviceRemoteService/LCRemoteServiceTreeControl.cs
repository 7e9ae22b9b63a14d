using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    /// <summary>
    /// The modules of an instrument as a tree of their remote-service clusters: each module is a
    /// root node, the partners configured for its services are its children. The selected module
    /// is shown below the tree with its button for the remote-service configuration dialog.
    /// </summary>
    public class LCRemoteServiceTreeControl : UserControl
    {
        private readonly Label titleLabel = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft };
        private readonly TreeView treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly LcRemoteServiceModuleRow moduleRow = new LcRemoteServiceModuleRow { Dock = DockStyle.Bottom, Visible = false };
        private IxteVexDevDrv instrument;
        private Color selectionColor = SystemColors.Highlight;
        private bool showDeviceSpecificClusteringTasks;

        public LCRemoteServiceTreeControl()
        {
            Controls.Add(treeView);
            Controls.Add(moduleRow);
            Controls.Add(titleLabel);
            treeView.BeforeSelect += (s, e) => { if (treeView.SelectedNode != null) treeView.SelectedNode.BackColor = Color.Empty; };
            treeView.AfterSelect += (s, e) => ShowSelected();
            moduleRow.RemoteServiceConfigurationChanged += (s, e) => BuildTree();
        }

        /// <summary>The instrument whose modules are shown; the tree is built again when it is set.</summary>
        public IxteVexDevDrv Instrument
        {
            get { return instrument; }
            set
            {
                instrument = value;
                BuildTree();
            }
        }

        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        public bool ShowTitleBar
        {
            get { return titleLabel.Visible; }
            set { titleLabel.Visible = value; }
        }

        /// <summary>The unique identifier of the selected module, "" if none; setting it selects that module's node.</summary>
        public string SelectedUniqueIdentifier
        {
            get
            {
                RemoteServiceTreeNode node = treeView.SelectedNode as RemoteServiceTreeNode;
                return node != null && node.RemoteClientItem != null ? node.RemoteClientItem.UniqueIdentifier : "";
            }
            set { treeView.SelectedNode = FindNode(treeView.Nodes, value); }
        }

        /// <summary>The back colour of the selected node.</summary>
        public Color SelectionColor
        {
            get { return selectionColor; }
            set
            {
                selectionColor = value;
                ShowSelected();
            }
        }

        /// <summary>Whether the selected module is shown with its button for the configuration dialog.</summary>
        public bool ShowDeviceSpecificClusteringTasks
        {
            get { return showDeviceSpecificClusteringTasks; }
            set
            {
                showDeviceSpecificClusteringTasks = value;
                ShowSelected();
            }
        }

        /// <summary>Set by the clustering tool; the tree shows no fraction sub-clusters, so it changes nothing here.</summary>
        public bool SuppressClusterFractions { get; set; }

        private void BuildTree()
        {
            string selected = SelectedUniqueIdentifier;
            treeView.BeginUpdate();
            treeView.Nodes.Clear();
            RemoteServiceTreeItemList items = LCRemoteClientTreeProvider.GetRemoteServiceTree(instrument);
            if (items != null)
            {
                foreach (RemoteServiceTreeItem item in items)
                    treeView.Nodes.Add(NewNode(item));
            }
            treeView.ExpandAll();
            treeView.EndUpdate();
            SelectedUniqueIdentifier = selected;
            ShowSelected();
        }

        private static RemoteServiceTreeNode NewNode(RemoteServiceTreeItem item)
        {
            RemoteServiceTreeNode node = new RemoteServiceTreeNode(item);
            foreach (RemoteServiceTreeItem child in item.Children)
                node.Nodes.Add(NewNode(child));
            return node;
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string uniqueIdentifier)
        {
            foreach (TreeNode node in nodes)
            {
                RemoteServiceTreeNode serviceNode = node as RemoteServiceTreeNode;
                if (serviceNode != null && serviceNode.RemoteClientItem != null && serviceNode.RemoteClientItem.UniqueIdentifier == uniqueIdentifier)
                    return node;
                TreeNode inner = FindNode(node.Nodes, uniqueIdentifier);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        private void ShowSelected()
        {
            RemoteServiceTreeNode node = treeView.SelectedNode as RemoteServiceTreeNode;
            if (node != null)
                node.BackColor = selectionColor;
            moduleRow.Visible = showDeviceSpecificClusteringTasks && node != null && node.HasValidItem;
            if (moduleRow.Visible)
                moduleRow.DataSource = node.RemoteClientItem;
        }
    }
}
