using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    // This is a wrapper around the actual service client and IRemoteServiceDeviceInfo
    // Handles coloring and such so we don't have to reimplement.
    // RemoteClientItems can group other remote client items in N-Way relationships
    // via the child/parent relationship
    // Behaves more like an MVC ViewModel :-)
    public class RemoteServiceTreeItem : INotifyPropertyChanged
    {
        private IRemoteServiceDeviceInfo _remoteClientDeviceInfo = null;

        // Each item can have a parent
        // e.g ICH-Module_A -> Is a child of the Cluster Module_CLUST1
        private RemoteServiceTreeItem _parent = null;

        // We can have as many remote services connected to us ( chromatographic stack of 8 modules )
        // e.g Module_CLUST1.Children = [ICH-Module_A, ICH-Module_B, GC-Module_C, GC-Module_D, ALS-Module_E, ALS-Module_F, BF ... ]      
        private RemoteServiceTreeItemList _children = new RemoteServiceTreeItemList();

        // Reference to the containing ClusterRootList
        private RemoteServiceTreeItemList _containingList = null;

        // The actual remote client handle backing this RemoteClientItem
        // e.g RemoteClient object handling IPC with a service
        private IRemoteService _remoteClient = null;

        // Default name of the RemoteClientItem
        private string _text = "";

        // Default Image of the RemoteClientItem
        private Image _picture = null;

        // Constructor -> Handles setting parent relationship
        public RemoteServiceTreeItem(RemoteServiceTreeItem parent, IRemoteService remoteClient)
        {
            // Assign our remote client
            _remoteClient = remoteClient;

            // Assign our parent
            _parent = parent;
            // Children.Add goes through the list's own Add, so this item's ContainingList becomes
            // its parent's Children list.
            if (_parent != null)
                _parent.Children.Add(this);

            // Is this remote client item representing an actual IRemoteService?
            // If so, we make sure to keep track of its property changes
            if (remoteClient != null && remoteClient is INotifyPropertyChanged)
            {
                // Defer handling of property changes for it
                _remoteClientDeviceInfo = remoteClient as IRemoteServiceDeviceInfo;
                if (_remoteClientDeviceInfo != null)
                {
                    _text = _remoteClientDeviceInfo.Name;
                    _picture = ScaleImageLikeLabAdvisorDoes(_remoteClientDeviceInfo.Picture);
                }
                (remoteClient as INotifyPropertyChanged).PropertyChanged += RemoteClientItem_PropertyChanged;
            }
        }

        // When the properties of our IRemoteServiceDeviceInfo change, relay it...
        private void RemoteClientItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Relayed with this item as the sender and the same property name, so listeners bound
            // to the tree item see the device's changes.
            RaisePropertyChanged(e.PropertyName);
        }

        public RemoteServiceTreeItem Parent
        {
            get { return _parent; }
            set
            {
                // Setting Parent does not update either parent's Children list; only the
                // constructor links both sides.
                _parent = value;
            }
        }

        // My children...?
        public RemoteServiceTreeItemList Children
        {
            get { return _children; }
        }

        // I am the outermost root node here...
        public RemoteServiceTreeItem RootItem
        {
            get
            {
                RemoteServiceTreeItem item = this;

                // Get the ultimate root node in the hierarchy
                while (item.Parent != null)
                {
                    item = item.Parent;
                }
                return item;
            }
        }

        // The other children of my tree
        public RemoteServiceTreeItemList Siblings
        {
            get
            {
                // The parent's Children include this item itself, so it appears among its own
                // siblings; with no parent the list is empty.
                RemoteServiceTreeItemList siblings = new RemoteServiceTreeItemList();
                if (Parent != null)
                    siblings.AddRange(Parent.Children);
                return siblings;
            }
        }

        // Stamp of list we are in
        internal RemoteServiceTreeItemList ContainingList
        {
            get { return _containingList; }
            set { _containingList = value; }
        }

        public IRemoteService RemoteService
        {
            get { return _remoteClient; }
            set
            {
                _remoteClient = value;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public Image Picture
        {
            get
            {
                return _picture;
            }
            set
            {
                _picture = value;
            }
        }

        // Bubble up device status through to the device tree node code
        // so it can do onStatus handling tag metadata.
        public System.Drawing.Color StatusColor
        {
            get
            {
                // Items without device info, such as cluster nodes, show Transparent and an empty
                // status text.
                return (_remoteClientDeviceInfo != null) ? _remoteClientDeviceInfo.StatusColor : System.Drawing.Color.Transparent;
            }
        }
        public string StatusText
        {
            get
            {
                return (_remoteClientDeviceInfo != null) ? _remoteClientDeviceInfo.StatusText : "";
            }
        }

        public string UniqueIdentifier
        {
            get
            {
                return (_remoteClient != null) ? _remoteClient.UniqueIdentifier : "";
            }
        }

        // We have usable information we can show
        public bool HasValidItem
        {
            get
            {
                return _remoteClient != null;
            }
        }

        // We are missing from our parent's list of recognized remote client items we are a child of
        public bool IsMissedByParent
        {
            get
            {
                return GetIsMissedByParent();
            }
        }

        // We are a module in a cluster, but the module says that one or more configured peers are missing. 
        public bool IsAnyConfiguredModuleMissing
        {
            get
            {
                return GetIsAnyConfiguredModuleMissing();
            }
        }

        // We (module) are the child of another cluster besides our own
        // e.g, module_A is leaf node in the clusterRoot_B, but also exists as a root node in the masterList
        public bool IsChildNodeOfAnotherCluster
        {
            get
            {
                return GetIsChildNodeOfAnotherCluster();
            }
        }

        protected bool GetIsMissedByParent()
        {
            // I only have valid information when I have remote service information
            if (Parent == null || !Parent.HasValidItem || !HasValidItem)
                return false;

            // We are a remote client -> Our parent has been notified that it cannot 
            // locate our information/connection
            if (Parent.RemoteService.NotReadyRemoteServices.Contains(RemoteService.UniqueIdentifier))
                return true;

            return false;
        }

        protected bool GetIsAnyConfiguredModuleMissing()
        {
            // Cluster nodes don't have any remote services...
            if (!HasValidItem)
                return false;

            // If we have been notified about not ready remote modules
            // they are paths into the Advisor config cluster tree,
            // they are all flattened into one list of unique IDs.
            List<string> missingPaths = _remoteClient.NotReadyRemoteServices.FindAll(temp => temp.Contains(":"));
            return missingPaths.Count > 0;
        }

        // We (module) are the child of another cluster besides our own
        // e.g, module_A is leaf node in the clusterRoot_B, but also exists as a root node in the masterList
        protected bool GetIsChildNodeOfAnotherCluster()
        {
            // The answer depends on the list the root was last added to; a root never added to any
            // list gives false.
            RemoteServiceTreeItemList clusterRoots = RootItem.ContainingList;
            if (clusterRoots == null)
                return false;
            return clusterRoots.IsChildNodeOfAnotherCluster(this);
        }

        protected Image ScaleImageLikeLabAdvisorDoes(Image image)
        {
            // toUse is always false here, so the scale is always 0.75 with Low interpolation.
            bool toUse = false;

            double scale = 0.75;
            if (toUse)
            {
                scale = 0.45;
            }

            // Sizes are truncated, so a 64x48 image becomes 48x36 and a 33-pixel side becomes 24.
            int width = (int)(image.Width * scale);
            int height = (int)(image.Height * scale);
            Bitmap output = new Bitmap(width, height);
            Graphics gr = Graphics.FromImage(output);

            if (toUse)
            {
                gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
            }
            else
            {
                gr.InterpolationMode = InterpolationMode.Low;
            }

            gr.DrawImage(image, new Rectangle(0, 0, width, height));
            gr.Dispose();
            // A new bitmap is returned, separate from the source image.
            return output;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // The check avoids raising the event when nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    public class RemoteServiceTreeItemList : NotifyingList<RemoteServiceTreeItem>
    {
        // Traverses a list of tree items and builds a list of those which have valid remote services (clusters)
        public RemoteServiceTreeItemList ClusterRootNodes
        {
            get
            {
                return GetClusterRootNodes(false);
            }
        }

        /// <summary>
        /// This hides rather than overrides the base Add, so the ContainingList stamp only happens
        /// when the call is made through a RemoteServiceTreeItemList reference; adding through a
        /// NotifyingList reference skips it.
        /// </summary>
        public new void Add(RemoteServiceTreeItem item)
        {
            // Keep track of our container
            item.ContainingList = this;

            base.Add(item);
        }

        // Given an RemoteServiceTreeItem, we figure out if it is a child of any other RemoteServiceTreeItem
        public static bool IsChildNodeOfAnotherCluster(RemoteServiceTreeItem item, RemoteServiceTreeItemList rootNodes)
        {
            // The root of the item's own tree is skipped, and only the direct children of other
            // roots are compared, by UniqueIdentifier rather than by reference. A null rootNodes
            // gives false.
            if (rootNodes != null)
                for (int rootNodeCount = 0; rootNodeCount < rootNodes.Count; rootNodeCount++)
                    if (rootNodes[rootNodeCount] != item.RootItem)
                        foreach (RemoteServiceTreeItem clusterChildNode in rootNodes[rootNodeCount].Children)
                        {
                            if (clusterChildNode.UniqueIdentifier.Equals(item.UniqueIdentifier))
                            {
                                return true;
                            }
                        }
            return false;
        }

        // I contain the item we are doing the comparison against...(my hierarchy, derived from peer discovery )
        public bool IsChildNodeOfAnotherCluster(RemoteServiceTreeItem item)
        {
            return IsChildNodeOfAnotherCluster(item, this);
        }

        public RemoteServiceTreeItemList GetClusterRootNodes(bool includeUnclusteredModules)
        {
            // The adds here and to duplicateElements below go through the base Add, so the items
            // keep the ContainingList of the list they belong to.
            RemoteServiceTreeItemList clusterRootNodes = new RemoteServiceTreeItemList();
            foreach (RemoteServiceTreeItem item in this)
            {
                // Clusters: Anything with more than 0 children OR anything explicitly requested
                if (includeUnclusteredModules || item.Children.Count > 0)
                    ((NotifyingList<RemoteServiceTreeItem>)clusterRootNodes).Add(item);
            }

            // Now we want to filter out/remove anything that exists in our root node hierarchy
            // We make sure we have a proper hierarchy, and that modules don't have cluster's as their root nodes...
            RemoteServiceTreeItemList duplicateElements = new RemoteServiceTreeItemList();
            foreach (RemoteServiceTreeItem item in clusterRootNodes)
            {
                // Each item that is itself a child of another cluster gets removed from the cluster root node list
                if (IsChildNodeOfAnotherCluster(item))
                {
                    ((NotifyingList<RemoteServiceTreeItem>)duplicateElements).Add(item);
                }
            }

            // Duplicates are gathered first and removed afterwards so that clusterRootNodes is not
            // changed while it is being enumerated.
            foreach (RemoteServiceTreeItem item in duplicateElements)
                clusterRootNodes.Remove(item);

            return clusterRootNodes;
        }
    }
}
