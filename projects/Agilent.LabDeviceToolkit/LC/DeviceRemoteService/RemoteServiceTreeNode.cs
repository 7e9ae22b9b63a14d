using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    /// <summary>
    /// Class to represent a cluster node in the cluster status view tree.
    /// </summary>
    public class RemoteServiceTreeNode : TreeNode
    {
        /// <summary>
        /// RemoteClientItem associated with the tree node.
        /// </summary>
        public RemoteServiceTreeItem RemoteClientItem { get { return _remoteClientItem; } }
        /// <summary>
        /// Overlay image index for the node.
        /// </summary>
        public int OverlayImageIndex { get { return _overlayImageIndex; } set { _overlayImageIndex = value; } }
        /// <summary>
        /// Indicates if the node has a valid LDT cluster item. 
        /// </summary>
        public bool HasValidItem 
        {
            get 
            {
                // A node with no item, or an item without a remote service, counts as invalid; the
                // Is* queries below then report false instead of throwing.
                return  _remoteClientItem != null && _remoteClientItem.RemoteService != null;
            }
        }

        /// <summary>
        /// Indicates if the node should show an overlay - true if mismatched between instr and table.
        /// </summary>
        public bool ShowOverlay { get { return IsMissedByParent(); } }

        #region Clusterviewer private data
        private RemoteServiceTreeItem _remoteClientItem = null;
        /// <summary>
        /// Starts at -1, meaning no overlay image has been chosen yet.
        /// </summary>
        private int _overlayImageIndex = -1;
        #endregion

        /// <summary>
        /// Constructor for the RemoteServiceTreeNode.
        /// </summary>
        /// <param name="remoteClientItem">Cluster item associated with the node.</param>
        public RemoteServiceTreeNode(RemoteServiceTreeItem remoteClientItem)         
        {
            _remoteClientItem = remoteClientItem;

            if (remoteClientItem != null)
            {
                // Node text spans three lines: identifier, item text and status text, fixed at
                // construction and not rebuilt on later changes.
                Text = remoteClientItem.UniqueIdentifier + Environment.NewLine + remoteClientItem.Text + Environment.NewLine + remoteClientItem.StatusText;
                // The node subscribes to the item but never unsubscribes, so the item holds a
                // reference to this node for as long as it lives.
                _remoteClientItem.PropertyChanged += _clusterItem_PropertyChanged;
            }
        }

        /// <summary>
        /// Handle property changes in the item. If there is a change in missing servers
        /// then the image should be updated 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _clusterItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these three property names trigger a repaint; any other change to the item
            // leaves the view as it is.
            if (e.PropertyName.Equals("MissingServers") || e.PropertyName.Equals("StatusText") || e.PropertyName.Equals("StatusColor"))
            {
                // TreeView is null until the node has been added to a tree, so a matching change
                // raised before then is ignored.
                if (TreeView != null)
                    TreeView.Refresh();
            }
        }

        /// <summary>
        /// Indicate if the cluster is missed with respect to its parent.
        /// </summary>
        /// <returns></returns>
        public bool IsMissedByParent()
        {
            // Without a valid item the node is never shown as missed, so no overlay is drawn.
            if (!HasValidItem)
                return false;

            return _remoteClientItem.IsMissedByParent;
        }

        /// <summary>
        /// Indicate if any server is missing in the cluster.
        /// </summary>
        /// <returns></returns>
        public bool IsAnyServerMissing()
        {
            // Without a valid item the node reports no missing servers.
            if (!HasValidItem)
                return false;

            return _remoteClientItem.IsAnyConfiguredModuleMissing;
        }
    }
}
