using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
	/// <summary>
	/// The clusters of an instrument as a tree: each module is a root (unless it serves another
	/// module's cluster), its configured servers below it, as LCRemoteClientTreeProvider reads them
	/// from the modules. With device-specific clustering tasks shown, a double click on a module
	/// opens its cluster configuration; the tree is read again afterwards.
	/// </summary>
	public class LCRemoteServiceTreeControl : UserControl
	{
		private readonly Label lblTitle = new Label { Dock = DockStyle.Top, Height = 22, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
		private readonly TreeView tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true, DrawMode = TreeViewDrawMode.OwnerDrawText };
		private IxteVexDevDrv mInstrument;
		private string mSelectedUniqueIdentifier = "";
		private Color mSelectionColor = Color.LightSteelBlue;

		public LCRemoteServiceTreeControl()
		{
			tree.AfterSelect += (s, e) =>
			{
				RemoteServiceTreeNode node = e.Node as RemoteServiceTreeNode;
				mSelectedUniqueIdentifier = (node != null && node.RemoteClientItem != null) ? node.RemoteClientItem.UniqueIdentifier : "";
				foreach (TreeNode other in AllNodes(tree.Nodes))
					other.BackColor = other == e.Node ? mSelectionColor : Color.Empty;
			};
			// a node's three lines (identifier, name, status) in the window's text colour, on its status colour unless selected
			tree.DrawNode += (s, e) =>
			{
				Rectangle box = new Rectangle(e.Bounds.X, e.Bounds.Y + 1, TextRenderer.MeasureText(e.Node.Text, tree.Font).Width, e.Bounds.Height - 2);
				using (Brush back = new SolidBrush(e.Node.BackColor.IsEmpty ? ((RemoteServiceTreeNode)e.Node).RemoteClientItem.StatusColor : e.Node.BackColor))
					e.Graphics.FillRectangle(back, box);
				TextRenderer.DrawText(e.Graphics, e.Node.Text, tree.Font, box, tree.ForeColor, TextFormatFlags.Left);
			};
			tree.NodeMouseDoubleClick += (s, e) => ConfigureCluster(e.Node as RemoteServiceTreeNode);
			Controls.Add(tree);
			Controls.Add(lblTitle);
		}

		public string Title
		{
			get { return lblTitle.Text; }
			set { lblTitle.Text = value; }
		}

		public bool ShowTitleBar
		{
			get { return lblTitle.Visible; }
			set { lblTitle.Visible = value; }
		}

		/// <summary>Lets the operator change a module's cluster configuration.</summary>
		public bool ShowDeviceSpecificClusteringTasks { get; set; }

		/// <summary>When set, a module that serves another module's cluster shows only below that module, not as a root of its own.</summary>
		public bool SuppressClusterFractions { get; set; }

		public Color SelectionColor
		{
			get { return mSelectionColor; }
			set { mSelectionColor = value; }
		}

		/// <summary>The unique identifier of the selected module, empty when none is selected.</summary>
		public string SelectedUniqueIdentifier
		{
			get { return mSelectedUniqueIdentifier; }
			set
			{
				mSelectedUniqueIdentifier = value ?? "";
				foreach (TreeNode node in AllNodes(tree.Nodes))
				{
					RemoteServiceTreeNode serviceNode = node as RemoteServiceTreeNode;
					if (serviceNode != null && serviceNode.RemoteClientItem != null && serviceNode.RemoteClientItem.UniqueIdentifier == mSelectedUniqueIdentifier)
					{
						tree.SelectedNode = node;
						return;
					}
				}
			}
		}

		/// <summary>The instrument whose clusters are shown; null empties the tree.</summary>
		public IxteVexDevDrv Instrument
		{
			get { return mInstrument; }
			set
			{
				mInstrument = value;
				RefreshTree();
			}
		}

		/// <summary>Reads the clusters from the instrument's modules again.</summary>
		private void RefreshTree()
		{
			tree.BeginUpdate();
			tree.ItemHeight = 3 * tree.Font.Height + 8;
			tree.Nodes.Clear();
			RemoteServiceTreeItemList items = LCRemoteClientTreeProvider.GetRemoteServiceTree(mInstrument);
			if (items != null)
			{
				foreach (RemoteServiceTreeItem item in SuppressClusterFractions ? items.GetClusterRootNodes(true) : items)
					tree.Nodes.Add(CreateNode(item));
				tree.ExpandAll();
			}
			tree.EndUpdate();
			if (mSelectedUniqueIdentifier.Length > 0)
				SelectedUniqueIdentifier = mSelectedUniqueIdentifier;
		}

		private static TreeNode CreateNode(RemoteServiceTreeItem item)
		{
			RemoteServiceTreeNode node = new RemoteServiceTreeNode(item);
			foreach (RemoteServiceTreeItem child in item.Children)
				node.Nodes.Add(CreateNode(child));
			return node;
		}

		private void ConfigureCluster(RemoteServiceTreeNode node)
		{
			if (!ShowDeviceSpecificClusteringTasks || node == null || !node.HasValidItem)
				return;
			LCRemoteService service = node.RemoteClientItem.RemoteService as LCRemoteService;
			if (service == null || service.Module == null)
				return;
			using (LCRemoteServiceConfigurationDialog dlg = new LCRemoteServiceConfigurationDialog())
			{
				dlg.DataSource = service;
				dlg.ShowDialog(this);
				if (dlg.Modified)
					RefreshTree();
			}
		}

		private static System.Collections.Generic.IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				yield return node;
				foreach (TreeNode child in AllNodes(node.Nodes))
					yield return child;
			}
		}
	}
}
