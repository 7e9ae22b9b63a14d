/*
 * Provides a WinForms user control that builds a device cluster: a list view holds the available
 * devices, and a tree holds one master root node whose children are the clustered devices.
 * Buttons, double-clicks and drag-and-drop move a device between the two views by wrapping the
 * same ClusterItem in a new view object and detaching the old one. Both views are kept sorted by
 * each item's creation Order. Every move raises DeviceAddedToCluster or DeviceRemovedFromCluster
 * plus PropertyChanged. Modified compares the list's current contents against a snapshot string
 * that the public setup methods refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using System.Drawing;
using System.ComponentModel;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using System.Drawing.Drawing2D;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
   /// <summary>
   /// Exposes the cluster through ClusterMaster and ClusteredItems, and raises PropertyChanged
   /// whenever a device enters or leaves the cluster.
   /// </summary>
   public class LCClusteringControl : UserControl, INotifyPropertyChanged
   {
      /// <summary>
      /// Event payload naming the ClusterItem that was just added to or removed from the cluster.
      /// </summary>
      public class ClusterItemEventArgs : EventArgs
      {
         public ClusterItem ClusterItem
         {
            get { return _clusterItem; }
            set { _clusterItem = value; }
         }
         private ClusterItem _clusterItem = null;

         public ClusterItemEventArgs(ClusterItem clusterItem)
         {
            _clusterItem = clusterItem;
         }
      }





      /// <summary>
      /// Device model shared by whichever view currently shows it; the wrapping node or list item
      /// copies Text and ImageIndex from it when built. Only ImageIndex raises PropertyChanged, so
      /// a later Text change is not pushed to the view that wraps it.
      /// </summary>
      public class ClusterItem : INotifyPropertyChanged
      {
         private string _text;
         private string _moduleUniqueIdentifier;
         private int _imageIndex;
         /// <summary>
         /// Creation sequence number taken from the static counter; both views use it to keep items
         /// in a stable order however often they are moved.
         /// </summary>
         private long _order;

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

         public string ModuleUniqueIdentifier
         {
            get { return _moduleUniqueIdentifier; }
            set { _moduleUniqueIdentifier = value; }
         }
         public int ImageIndex
         {
            get { return _imageIndex; }
            // Raising the event here makes every attached ClusterTreeNode or ClusterListViewItem
            // update its displayed icon.
            set { _imageIndex = value; RaisePropertyChanged("ImageIndex"); }
         }

         internal long Order
         {
            get { return _order; }
         }

         public ClusterItem(string moduleUniqueIdentifier, int imageIndex)
         {
            // The counter is static, so Orders are unique and increasing across every ClusterItem
            // created by any instance of this control, master nodes included.
            long order = LCClusteringControl._clusterItemTag++;
            _order = order;
            _moduleUniqueIdentifier = moduleUniqueIdentifier;
            _text = moduleUniqueIdentifier;
            _imageIndex = imageIndex;
         }


         #region INotifyPropertyChanged Members

         void RaisePropertyChanged(string propertyName)
         {
            if (PropertyChanged != null)
            {
               PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
         }

         public event PropertyChangedEventHandler PropertyChanged;

         #endregion
      }

      #region Private classes (ClusterTreeNode, ClusterListViewItem)
      /// <summary>
      /// Tree-side wrapper for a ClusterItem; it mirrors the item's ImageIndex into both the normal
      /// and the selected image of the node.
      /// </summary>
      private class ClusterTreeNode : TreeNode
      {
         private ClusterItem _clusterItem;
         public ClusterItem ClusterItem
         {
            get { return _clusterItem; }
         }

         /// <summary>
         /// Builds a brand-new ClusterItem, which uses up the next Order value; SetClusterMaster
         /// uses this to create the root.
         /// </summary>
         public ClusterTreeNode(string moduleUniqueIdentifier, int imageIndex)
            : base(moduleUniqueIdentifier, imageIndex, imageIndex)
         {
            _clusterItem = new ClusterItem(moduleUniqueIdentifier, imageIndex);
            _clusterItem.PropertyChanged += new PropertyChangedEventHandler(_clusterItem_PropertyChanged);
         }

         /// <summary>
         /// Wraps an existing ClusterItem so the same instance, with its Order, moves between the
         /// views. A null item leaves the node blank and unsubscribed.
         /// </summary>
         public ClusterTreeNode(ClusterItem clusterItem)
         {
            _clusterItem = clusterItem;
            if (clusterItem != null)
            {
               this.Text = clusterItem.Text;
               ImageIndex = clusterItem.ImageIndex;
               SelectedImageIndex = clusterItem.ImageIndex;
               _clusterItem.PropertyChanged += new PropertyChangedEventHandler(_clusterItem_PropertyChanged);
            }
         }

         /// <summary>
         /// SelectedImageIndex is set as well, so the icon doesn't change while the node is
         /// selected.
         /// </summary>
         void _clusterItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
         {
            if (e.PropertyName.Equals("ImageIndex"))
            {
               ImageIndex = _clusterItem.ImageIndex;
               SelectedImageIndex = _clusterItem.ImageIndex;
            }
         }

         /// <summary>
         /// Must run before the node is thrown away; otherwise the item's event keeps the node
         /// alive and keeps updating it.
         /// </summary>
         internal void Detach()
         {
            if (_clusterItem != null)
               _clusterItem.PropertyChanged -= new PropertyChangedEventHandler(_clusterItem_PropertyChanged);
         }



      }

      /// <summary>
      /// List-side counterpart of ClusterTreeNode; it follows only ImageIndex, because list items
      /// have no separate selected image.
      /// </summary>
      private class ClusterListViewItem : ListViewItem
      {
         private ClusterItem _clusterItem;
         public ClusterItem ClusterItem
         {
            get { return _clusterItem; }
         }

         public ClusterListViewItem(string moduleUniqueIdentifier, int imageIndex)
            : base(moduleUniqueIdentifier, imageIndex)
         {
            // Creates a fresh ClusterItem with the next Order; AddDevice relies on this.
            _clusterItem = new ClusterItem(moduleUniqueIdentifier, imageIndex);
            _clusterItem.PropertyChanged += new PropertyChangedEventHandler(_clusterItem_PropertyChanged);
         }

         public ClusterListViewItem(ClusterItem clusterItem)
         {
            _clusterItem = clusterItem;
            if (clusterItem != null)
            {
               this.Text = clusterItem.Text;
               ImageIndex = clusterItem.ImageIndex;
               _clusterItem.PropertyChanged += new PropertyChangedEventHandler(_clusterItem_PropertyChanged);
            }
         }

         void _clusterItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
         {
            if (e.PropertyName.Equals("ImageIndex"))
            {
               ImageIndex = _clusterItem.ImageIndex;
            }
         }

         /// <summary>
         /// Called by AddToCluster and HideDevice before the item leaves the list, so the shared
         /// ClusterItem no longer updates it.
         /// </summary>
         internal void Detach()
         {
            if (_clusterItem != null)
               _clusterItem.PropertyChanged -= new PropertyChangedEventHandler(_clusterItem_PropertyChanged);
         }
      }

      #endregion

      public event EventHandler<ClusterItemEventArgs> DeviceRemovedFromCluster;
      public event EventHandler<ClusterItemEventArgs> DeviceAddedToCluster;
      public event EventHandler SaveButtonPressed;

      /// <summary>
      /// Source of ClusterItem.Order; it only ever increases, because nothing resets it, not even
      /// Reset.
      /// </summary>
      private static long _clusterItemTag = 0;

      private System.Windows.Forms.Button button2;
      private System.Windows.Forms.Button button1;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.ImageList images;
      private System.Windows.Forms.ListView listView1;
      private System.Windows.Forms.Button button3;
      private System.Windows.Forms.TreeView treeView1;
      private System.Windows.Forms.Button button4;
      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.Panel panel2;
      private System.Windows.Forms.Label label2;
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Devices taken out of the list by HideDevice; they are kept so UnhideDevice can restore the
      /// same ClusterItem instances.
      /// </summary>
      private List<ClusterItem> _hiddenClusterItems = new List<ClusterItem>();

      /// <summary>
      /// Snapshot of GetAvailableDevicesList that Modified compares against; an empty string stands
      /// for an empty list.
      /// </summary>
      private string _originalAvailableDevicesList = "";

      public LCClusteringControl()
      {
         InitializeComponent();
         // Right-aligns the subtitle against the title panel before the first layout pass.
         label2_Resize(this, new EventArgs());
         ArrangeControls();
      }


      #region 'Inherited' interface

      public string Title
      {
         get { return label1.Text; }
         set { label1.Text = value; }
      }

      public string SubTitle
      {
         get { return label2.Text; }
         set { label2.Text = value; }
      }

      /// <summary>
      /// Each visibility setter below re-runs ArrangeControls, because the vertical offsets depend
      /// on which panels and buttons are shown.
      /// </summary>
      public bool ShowTopBorderLine
      {
         get { return panel2.Visible; }
         set
         {
            panel2.Visible = value;
            ArrangeControls();
         }
      }

      public bool ShowSaveButton
      {
         get { return button3.Visible; }
         set
         {
            button3.Visible = value;
            ArrangeControls();
         }
      }

      public bool ShowTitles
      {
         get { return panel1.Visible; }
         set
         {
            panel1.Visible = value;
            label1.Visible = value;
            label2.Visible = value;
            ArrangeControls();
         }
      }

      public bool ShowClearButton
      {
         get { return button4.Visible; }
         set
         {
            button4.Visible = value;
            ArrangeControls();
         }
      }

      public Color BorderColor
      {
         get { return panel2.BackColor; }
         set { panel2.BackColor = value; }
      }


      #endregion


      /// <summary>
      /// The root node's item, or null until SetClusterMaster has been called.
      /// </summary>
      public ClusterItem ClusterMaster
      {
         get
         {
            ClusterTreeNode node = RootNode;
            if (node != null)
               return node.ClusterItem;
            else
               return null;
         }
      }

      /// <summary>
      /// Only the first top-level node counts as the cluster root; it is null if the tree is empty
      /// or that node isn't a ClusterTreeNode.
      /// </summary>
      private ClusterTreeNode RootNode
      {
         get
         {
            ClusterTreeNode node = null;
            if (treeView1.Nodes.Count > 0)
            {
               node = treeView1.Nodes[0] as ClusterTreeNode;
            }
            return node;
         }
      }

      /// <summary>
      /// Returns a new list of the root's direct children in their displayed (Order) sequence; the
      /// master itself is not included.
      /// </summary>
      public List<ClusterItem> ClusteredItems
      {
         get
         {
            List<ClusterItem> clusterItems = new List<ClusterItem>();

            ClusterTreeNode node = RootNode;
            if (node != null)
            {
               foreach (ClusterTreeNode subNode in node.Nodes)
               {
                  clusterItems.Add(subNode.ClusterItem);
               }
            }
            return clusterItems;
         }
      }

      public ImageList Images
      {
         get { return images; }
      }


      /// <summary>
      /// True when the list of available devices differs from the snapshot, e.g. "A;B;" against
      /// "A;". Setting false takes a new snapshot; setting true does nothing.
      /// </summary>
      public bool Modified
      {
         get
         {
            string currentDevicesList = GetAvailableDevicesList();
            return !_originalAvailableDevicesList.Equals(currentDevicesList);
         }
         set
         {
            if (value == false)
            {
               _originalAvailableDevicesList = GetAvailableDevicesList();
            }
         }
      }


      #region Drap & drop and editing

      private void button1_Click(object sender, EventArgs e)
      {
         TreeNode node = null;
         if (treeView1.Nodes.Count > 0)
         {
            node = treeView1.Nodes[0];
         }

         if (node != null)
         {
            // Walks backwards because AddToCluster removes each item from the list, which shrinks
            // SelectedItems as the loop runs.
            for (int i = listView1.SelectedItems.Count - 1; i > -1; i--)
            {
               AddToCluster(listView1.SelectedItems[i] as ClusterListViewItem);
            }

            // Nothing happens without a root node, so SetClusterMaster must come before any device
            // can be clustered.
            node.Expand();
         }
      }

      private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
      {
         button1_Click(sender, e);
      }

      private void button2_Click(object sender, EventArgs e)
      {
         ClusterTreeNode item = treeView1.SelectedNode as ClusterTreeNode;
         RemoveFromCluster(item);
      }

      private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
      {
         ClusterTreeNode item = e.Node as ClusterTreeNode;
         RemoveFromCluster(item);
      }

      /// <summary>
      /// Making the root unselectable means button2 can never pass the master to RemoveFromCluster.
      /// </summary>
      private void treeView1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
      {
         if (e.Node == treeView1.Nodes[0])
         {
            e.Cancel = true;
         }
      }

      private void button4_Click(object sender, EventArgs e)
      {
         ClearCluster();
      }

      private void treeView1_DragDrop(object sender, DragEventArgs e)
      {
         // ItemDrag allows Copy|Move, but only the Move effect set in DragEnter leads to a drop
         // being accepted here.
         if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
         {
            if (e.Data.GetDataPresent(typeof(ClusterListViewItem)))
            {
               ClusterListViewItem item = e.Data.GetData(typeof(ClusterListViewItem)) as ClusterListViewItem;

               AddToCluster(item);
            }
         }
      }

      private void treeView1_DragEnter(object sender, DragEventArgs e)
      {
         if (e.Data.GetDataPresent(typeof(ClusterListViewItem)))
         {
            ClusterListViewItem item = e.Data.GetData(typeof(ClusterListViewItem)) as ClusterListViewItem;

            // Accepts only items from this control's own list, so a drag from another instance
            // leaves Effect at None.
            if (item.ListView == listView1)
            {
               e.Effect = DragDropEffects.Move;
            }
         }
      }

      private void listView1_DragEnter(object sender, DragEventArgs e)
      {
         if (e.Data.GetDataPresent(typeof(ClusterTreeNode)))
         {
            ClusterTreeNode node = e.Data.GetData(typeof(ClusterTreeNode)) as ClusterTreeNode;

            if (node.TreeView == treeView1)
            {
               e.Effect = DragDropEffects.Move;
            }
         }
      }

      private void listView1_ItemDrag(object sender, ItemDragEventArgs e)
      {
         DoDragDrop(e.Item as ClusterListViewItem, DragDropEffects.Copy | DragDropEffects.Move);
      }

      private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
      {
         DoDragDrop(e.Item as ClusterTreeNode, DragDropEffects.Copy | DragDropEffects.Move);
      }

      /// <summary>
      /// Dropping a tree node onto the list removes it from the cluster.
      /// </summary>
      private void listView1_DragDrop(object sender, DragEventArgs e)
      {
         if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
         {
            if (e.Data.GetDataPresent(typeof(ClusterTreeNode)))
            {
               ClusterTreeNode node = e.Data.GetData(typeof(ClusterTreeNode)) as ClusterTreeNode;

               // RemoveFromCluster fails for a node that isn't a child of the root, such as the
               // master. UnhideDevice then acts only if that identifier is among the hidden
               // devices.
               if (!RemoveFromCluster(node))
               {
                  this.UnhideDevice(node.ClusterItem.ModuleUniqueIdentifier);
               }
            }
         }
      }


      /// <summary>
      /// Moves a list item's ClusterItem under the root at its Order position. It then fires
      /// DeviceAddedToCluster and PropertyChanged. Null items are ignored, and nothing happens if
      /// the tree has no root.
      /// </summary>
      private void AddToCluster(ClusterListViewItem item)
      {
         if (item == null)
            return;

         TreeNode node = null;
         if (treeView1.Nodes.Count > 0)
         {
            node = treeView1.Nodes[0];
         }

         if (node != null)
         {
            ClusterItem clusterItem = item.ClusterItem;

            ClusterTreeNode precedingNode = null;
            // Finds the last child whose Order is not greater than the new item's. E.g. with
            // children of Order 2, 5 and 7, adding Order 6 stops at 7 and inserts after 5, at
            // index 2.
            foreach (ClusterTreeNode subNode in node.Nodes)
            {
               if (subNode.ClusterItem.Order > clusterItem.Order)
                  break;

               precedingNode = subNode;
            }

            if (precedingNode == null)
            {
               node.Nodes.Insert(0, new ClusterTreeNode(clusterItem));
            }
            else
            {
               node.Nodes.Insert(precedingNode.Index + 1, new ClusterTreeNode(clusterItem));
            }



            node.Expand();

            // Detaching before removal leaves only the new tree node subscribed to the shared
            // item.
            item.Detach();
            listView1.Items.Remove(item);

            if (DeviceAddedToCluster != null)
            {
               DeviceAddedToCluster(this, new ClusterItemEventArgs(clusterItem));
            }

            RaisePropertyChanged("ClusteredDevices");
         }
      }


      /// <summary>
      /// Moves a clustered node's item back into the list at its Order position and raises
      /// DeviceRemovedFromCluster. Returns false for null or for a node that isn't a direct child
      /// of the root.
      /// </summary>
      private bool RemoveFromCluster(ClusterTreeNode clusterNode)
      {
         if (clusterNode == null)
            return false;

         TreeNode node = null;
         if (treeView1.Nodes.Count > 0)
         {
            node = treeView1.Nodes[0];
         }

         if ((node != null) && node.Nodes.Contains(clusterNode))
         {
            ClusterItem clusterItem = clusterNode.ClusterItem;

            ClusterListViewItem precedingItem = null;
            // Same Order search as in AddToCluster, so an item returns to the place it had before
            // it was clustered.
            foreach (ClusterListViewItem subItem in listView1.Items)
            {
               if (subItem.ClusterItem.Order > clusterItem.Order)
                  break;

               precedingItem = subItem;
            }

            if (precedingItem == null)
            {
               listView1.Items.Insert(0, new ClusterListViewItem(clusterItem));
            }
            else
            {
               listView1.Items.Insert(precedingItem.Index + 1, new ClusterListViewItem(clusterItem));
            }

            clusterNode.Detach();
            treeView1.Nodes.Remove(clusterNode);

            if (DeviceRemovedFromCluster != null)
            {
               DeviceRemovedFromCluster(this, new ClusterItemEventArgs(clusterItem));
            }

            RaisePropertyChanged("ClusteredDevices");


            return true;
         }

         else
            return false;
      }

      private ClusterTreeNode FindClusterTreeNode(string moduleUniqueIdentifier)
      {
         return FindClusterTreeNode(treeView1.Nodes, moduleUniqueIdentifier);
      }

      /// <summary>
      /// Depth-first search through the whole tree, the root included; it returns the first node
      /// whose identifier matches, or null.
      /// </summary>
      private ClusterTreeNode FindClusterTreeNode(TreeNodeCollection nodes, string moduleUniqueIdentifier)
      {
         ClusterTreeNode foundNode = null;
         foreach (ClusterTreeNode node in nodes)
         {
            if (node.ClusterItem.ModuleUniqueIdentifier.Equals(moduleUniqueIdentifier))
               return node;

            foundNode = FindClusterTreeNode(node.Nodes, moduleUniqueIdentifier);
            if (foundNode != null)
               return foundNode;
         }
         return null;
      }

      /// <summary>
      /// Runs backwards because each removal shrinks the root's Nodes collection.
      /// </summary>
      private void ClearCluster()
      {
         ClusterTreeNode rootNode = RootNode;
         if (rootNode != null)
         {
            for (int i = rootNode.Nodes.Count - 1; i > -1; i--)
            {
               RemoveFromCluster(rootNode.Nodes[i] as ClusterTreeNode);
            }
         }
      }

      /// <summary>
      /// Concatenates the list's identifiers in display order, each followed by ';'. The result is
      /// the value Modified compares, so both content and order count.
      /// </summary>
      private string GetAvailableDevicesList()
      {
         string str = "";
         for (int i = 0; i < listView1.Items.Count; i++)
         {
            str += ((ClusterListViewItem)listView1.Items[i]).ClusterItem.ModuleUniqueIdentifier + ";";
         }
         return str;
      }

      #endregion

      /// <summary>
      /// Stacks the layout top-down: an optional border strip, a gap of 20 if the titles or save
      /// button show, label3, then tree and list side by side down to the bottom. E.g. with a
      /// border 2 high and titles shown, label3.Top is 22.
      /// </summary>
      private void ArrangeControls()
      {

         int offset = 0;
         if (panel2.Visible)
            offset = panel2.Height;


         if (panel1.Visible || button3.Visible)
         {
            label3.Top = 20 + offset;
         }
         else
         {
            label3.Top = offset;
         }


         treeView1.Top = label3.Top + label3.Height + 1;
         listView1.Top = treeView1.Top;
         treeView1.Height = this.Height - treeView1.Top;
         listView1.Height = treeView1.Height;

         panel1.Left = treeView1.Left;

         if (button3.Visible)
         {
            // Leaves a 4-pixel gap between the title panel and the save button.
            panel1.Width = button3.Left - treeView1.Left - 4;
         }
         else
         {
            panel1.Width = treeView1.Width;
         }



      }

      /// <summary>
      /// Moves any current cluster members back to the list, then replaces the whole tree with a
      /// new root. The snapshot is re-taken, so Modified starts out false.
      /// </summary>
      public ClusterItem SetClusterMaster(string moduleUniqueIdentifier, int imageIndex)
      {
         ClearCluster();

         ClusterTreeNode node = new ClusterTreeNode(moduleUniqueIdentifier, imageIndex);

         treeView1.Nodes.Clear();
         treeView1.Nodes.Add(node);

         _originalAvailableDevicesList = GetAvailableDevicesList();

         return node.ClusterItem;
      }

      /// <summary>
      /// Same as the index overload, but the image is scaled and appended to the image list.
      /// Setting the item's ImageIndex raises PropertyChanged, so the node's handler also updates
      /// SelectedImageIndex. A null image keeps index 0.
      /// </summary>
      public ClusterItem SetClusterMaster(string moduleUniqueIdentifier, Image image)
      {
         ClearCluster();

         ClusterTreeNode node = new ClusterTreeNode(moduleUniqueIdentifier, 0);

         if (image != null)
         {
            images.Images.Add(ScaleImageForTreeView(image));
            node.ImageIndex = images.Images.Count - 1;
            node.ClusterItem.ImageIndex = node.ImageIndex;
         }

         treeView1.Nodes.Clear();
         treeView1.Nodes.Add(node);

         _originalAvailableDevicesList = GetAvailableDevicesList();

         return node.ClusterItem;
      }

      /// <summary>
      /// Clusters a listed device by identifier and re-takes the snapshot, so a cluster set up in
      /// code doesn't count as a change. Returns null if the device isn't in the list, for example
      /// when it is hidden or already clustered.
      /// </summary>
      public ClusterItem DoClusterDevice(string moduleUniqueIdentifier)
      {
         for (int i = 0; i < listView1.Items.Count; i++)
         {
            ClusterListViewItem item = listView1.Items[i] as ClusterListViewItem;
            if (item.ClusterItem.ModuleUniqueIdentifier.Equals(moduleUniqueIdentifier))
            {
               AddToCluster(item);

               _originalAvailableDevicesList = GetAvailableDevicesList();

               return item.ClusterItem;
            }
         }
         return null;
      }

      public ClusterItem AddDevice(string moduleUniqueIdentifier)
      {
         // Falls back to the image keyed "GenericDev.png"; an identifier containing ':' has a
         // picture fetched through LCRemoteService instead.
         Image image = images.Images["GenericDev.png"];
         if (moduleUniqueIdentifier.Contains(":"))
         {
            LCRemoteService service = new LCRemoteService(null, moduleUniqueIdentifier);
            IRemoteServiceDeviceInfo deviceRemoteInfo = (IRemoteServiceDeviceInfo)service;
            if (deviceRemoteInfo != null && service.Picture != null)
            {
               image = deviceRemoteInfo.Picture;
            }
         }

         // Every call appends another image, even when the same picture is used again, so the
         // image list grows with each added device.
         images.Images.Add(ScaleImageForTreeView(image));
         return AddDevice(moduleUniqueIdentifier, images.Images.Count - 1);
      }

      public ClusterItem AddDevice(string moduleUniqueIdentifier, Image image)
      {
         // A null image falls back to index 0 rather than adding an entry.
         if (image == null)
            return AddDevice(moduleUniqueIdentifier, 0);
         images.Images.Add(ScaleImageForTreeView(image));
         return AddDevice(moduleUniqueIdentifier, images.Images.Count - 1);
      }

      public ClusterItem AddDevice(string moduleUniqueIdentifier, int imageIndex)
      {
         // Appending at the end keeps the list sorted, because a new item always receives the
         // largest Order so far.
         ClusterListViewItem item = new ClusterListViewItem(moduleUniqueIdentifier, imageIndex);
         listView1.Items.Add(item);

         _originalAvailableDevicesList = GetAvailableDevicesList();

         return item.ClusterItem;
      }

      /// <summary>
      /// Clears the views and hidden devices and empties the snapshot. The static Order counter and
      /// the image list are left as they are.
      /// </summary>
      public void Reset()
      {
         _originalAvailableDevicesList = "";
         ClearCluster();
         treeView1.Nodes.Clear();
         listView1.Items.Clear();
         _hiddenClusterItems.Clear();
      }

      /// <summary>
      /// Takes the first matching device out of the list but keeps its ClusterItem. The snapshot
      /// isn't updated, so hiding a device makes Modified true.
      /// </summary>
      public void HideDevice(string moduleUniqueIdentifier)
      {
         for (int i = 0; i < listView1.Items.Count; i++)
         {
            ClusterListViewItem item = listView1.Items[i] as ClusterListViewItem;
            if (item.ClusterItem.ModuleUniqueIdentifier.Equals(moduleUniqueIdentifier))
            {
               _hiddenClusterItems.Add(item.ClusterItem);
               item.Detach();
               listView1.Items.Remove(item);
               return;
            }
         }
      }

      /// <summary>
      /// Restores the first hidden match, appended at the end of the list. The snapshot isn't
      /// touched either, so Modified reflects the change.
      /// </summary>
      public void UnhideDevice(string moduleUniqueIdentifier)
      {
         for (int i = 0; i < _hiddenClusterItems.Count; i++)
         {
            ClusterItem item = _hiddenClusterItems[i];
            if (item.ModuleUniqueIdentifier.Equals(moduleUniqueIdentifier))
            {
               listView1.Items.Add(new ClusterListViewItem(item));
               _hiddenClusterItems.Remove(item);
               return;
            }
         }
      }

      /// <summary>
      /// Looks in the available list first, then anywhere in the tree including the master; hidden
      /// devices are not found.
      /// </summary>
      public ClusterItem FindClusterItem(string moduleUniqueIdentifier)
      {
         foreach (ClusterListViewItem clusterItem in listView1.Items)
         {
            if (clusterItem.ClusterItem.ModuleUniqueIdentifier.Equals(moduleUniqueIdentifier))
               return clusterItem.ClusterItem;
         }
         ClusterTreeNode node = FindClusterTreeNode(moduleUniqueIdentifier);
         if (node != null)
         {
            return node.ClusterItem;
         }
         return null;
      }

      #region INotifyPropertyChanged Members

      void RaisePropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
         }
      }

      public event PropertyChangedEventHandler PropertyChanged;

      #endregion


      private void button3_Click(object sender, EventArgs e)
      {
         if (SaveButtonPressed != null)
         {
            // The event's sender is the save button, not this control.
            SaveButtonPressed(button3, new EventArgs());
         }
      }

      private void label2_Resize(object sender, EventArgs e)
      {
         // Keeps the subtitle's right edge flush with the title panel's right edge whenever its
         // size changes.
         label2.Left = panel1.Right - label2.Width;
      }


      #region Scaling images

      protected Image ScaleImageForTreeView(Image image)
      {
         // A null image gives null.
         if (image == null) return null;

         double scale;
         // Scales by the longer side, and only shrinks. E.g. a 64×32 image with a 32×32 ImageSize
         // has scale 32/64 = 0.5, so it becomes 32×16, drawn at x 0 and y 8. A 16×16 image keeps
         // scale 1 and is centred at 8,8.
         if (image.Height > image.Width)
            scale = image.Height < images.ImageSize.Height ? 1.0 : (double)images.ImageSize.Height / (double)image.Height;
         else
            scale = image.Width < images.ImageSize.Width ? 1.0 : (double)images.ImageSize.Width / (double)image.Width;

         // The result always has the image list's exact size, so ImageList.Add stores it without
         // stretching.
         Bitmap resultImage = new Bitmap(images.ImageSize.Width, images.ImageSize.Height);
         Graphics graphics = Graphics.FromImage(resultImage);
         graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

         int width = (int)(image.Width * scale);
         int height = (int)(image.Height * scale);

         int x = (int)((resultImage.Width - width) * 0.5);
         int y = (int)((resultImage.Height - height) * 0.5);

         graphics.DrawImage(image, new Rectangle(x, y, width, height));
         graphics.Dispose();

         return resultImage;
      }

      #endregion


      #region Component Designer generated code

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         // Disposes the designer container, which owns the image list.
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LCClusteringControl));
         this.button2 = new System.Windows.Forms.Button();
         this.button1 = new System.Windows.Forms.Button();
         this.label3 = new System.Windows.Forms.Label();
         this.label1 = new System.Windows.Forms.Label();
         this.images = new System.Windows.Forms.ImageList(this.components);
         this.listView1 = new System.Windows.Forms.ListView();
         this.button3 = new System.Windows.Forms.Button();
         this.treeView1 = new System.Windows.Forms.TreeView();
         this.button4 = new System.Windows.Forms.Button();
         this.panel1 = new System.Windows.Forms.Panel();
         this.panel2 = new System.Windows.Forms.Panel();
         this.label2 = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // button2
         // 
         resources.ApplyResources(this.button2, "button2");
         this.button2.Name = "button2";
         this.button2.UseVisualStyleBackColor = true;
         this.button2.Click += new System.EventHandler(this.button2_Click);
         // 
         // button1
         // 
         resources.ApplyResources(this.button1, "button1");
         this.button1.Name = "button1";
         this.button1.UseVisualStyleBackColor = true;
         this.button1.Click += new System.EventHandler(this.button1_Click);
         // 
         // label3
         // 
         resources.ApplyResources(this.label3, "label3");
         this.label3.Name = "label3";
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // images
         // 
         this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
         this.images.TransparentColor = System.Drawing.Color.Transparent;
         this.images.Images.SetKeyName(0, "110AFC.png");
         this.images.Images.SetKeyName(1, "110AFC-TH.png");
         this.images.Images.SetKeyName(2, "110ALS.png");
         this.images.Images.SetKeyName(3, "110ALS-TH.png");
         this.images.Images.SetKeyName(4, "110BPump.png");
         this.images.Images.SetKeyName(5, "110Cool.png");
         this.images.Images.SetKeyName(6, "110DAD.png");
         this.images.Images.SetKeyName(7, "110FLD.png");
         this.images.Images.SetKeyName(8, "110IsoPump.png");
         this.images.Images.SetKeyName(9, "110PrepPump.png");
         this.images.Images.SetKeyName(10, "110QuatPump.png");
         this.images.Images.SetKeyName(11, "110RID.png");
         this.images.Images.SetKeyName(12, "110TCC.png");
         this.images.Images.SetKeyName(13, "110Valve.png");
         this.images.Images.SetKeyName(14, "110VWD.png");
         this.images.Images.SetKeyName(15, "110WPS.png");
         this.images.Images.SetKeyName(16, "110WPS-TH.png");
         this.images.Images.SetKeyName(17, "120AFC.png");
         this.images.Images.SetKeyName(18, "120AFC-TH.png");
         this.images.Images.SetKeyName(19, "120ALS.png");
         this.images.Images.SetKeyName(20, "120ALS-TH.png");
         this.images.Images.SetKeyName(21, "120BinPump.png");
         this.images.Images.SetKeyName(22, "120Cool.png");
         this.images.Images.SetKeyName(23, "120DAD.png");
         this.images.Images.SetKeyName(24, "120FLD.png");
         this.images.Images.SetKeyName(25, "120IPilot.png");
         this.images.Images.SetKeyName(26, "120IsoPump.png");
         this.images.Images.SetKeyName(27, "120PrepPump.png");
         this.images.Images.SetKeyName(28, "120QuatPump.png");
         this.images.Images.SetKeyName(29, "120RID.png");
         this.images.Images.SetKeyName(30, "120TCC.png");
         this.images.Images.SetKeyName(31, "120UIB.png");
         this.images.Images.SetKeyName(32, "120UIB2.png");
         this.images.Images.SetKeyName(33, "120Valve.png");
         this.images.Images.SetKeyName(34, "120ValveCube.png");
         this.images.Images.SetKeyName(35, "120VWD.png");
         this.images.Images.SetKeyName(36, "120WPS.png");
         this.images.Images.SetKeyName(37, "120WPS-TH.png");
         this.images.Images.SetKeyName(38, "126AFC.png");
         this.images.Images.SetKeyName(39, "126AFC-TH.png");
         this.images.Images.SetKeyName(40, "126AIF.png");
         this.images.Images.SetKeyName(41, "126ALS.png");
         this.images.Images.SetKeyName(42, "126ALS-TH.png");
         this.images.Images.SetKeyName(43, "126BinPump.png");
         this.images.Images.SetKeyName(44, "126ChipCube.png");
         this.images.Images.SetKeyName(45, "126Cool.png");
         this.images.Images.SetKeyName(46, "126DAD.png");
         this.images.Images.SetKeyName(47, "126DADVL.png");
         this.images.Images.SetKeyName(48, "126FLD.png");
         this.images.Images.SetKeyName(49, "126IsoPump.png");
         this.images.Images.SetKeyName(50, "126PrepPump.png");
         this.images.Images.SetKeyName(51, "126QuatPump.png");
         this.images.Images.SetKeyName(52, "126RID.png");
         this.images.Images.SetKeyName(53, "126VWD.png");
         this.images.Images.SetKeyName(54, "126WPS.png");
         this.images.Images.SetKeyName(55, "126WPS-TH.png");
         this.images.Images.SetKeyName(56, "129BinPump.png");
         this.images.Images.SetKeyName(57, "129DAD.png");
         this.images.Images.SetKeyName(58, "129FlexCube.png");
         this.images.Images.SetKeyName(59, "129QuatPump.png");
         this.images.Images.SetKeyName(60, "129TCC.png");
         this.images.Images.SetKeyName(61, "129WPS.png");
         this.images.Images.SetKeyName(62, "129WPS-TH.png");
         this.images.Images.SetKeyName(63, "GenericColumn.png");
         this.images.Images.SetKeyName(64, "GenericDetector.png");
         this.images.Images.SetKeyName(65, "GenericDev.png");
         this.images.Images.SetKeyName(66, "GenericMisc.png");
         this.images.Images.SetKeyName(67, "GenericPump.png");
         this.images.Images.SetKeyName(68, "GenericRoundTray.png");
         this.images.Images.SetKeyName(69, "GenericTray.png");
         // 
         // listView1
         // 
         this.listView1.AllowDrop = true;
         resources.ApplyResources(this.listView1, "listView1");
         this.listView1.FullRowSelect = true;
         this.listView1.HideSelection = false;
         this.listView1.LargeImageList = this.images;
         this.listView1.MultiSelect = false;
         this.listView1.Name = "listView1";
         this.listView1.SmallImageList = this.images;
         this.listView1.TileSize = new System.Drawing.Size(40, 40);
         this.listView1.UseCompatibleStateImageBehavior = false;
         this.listView1.View = System.Windows.Forms.View.SmallIcon;
         this.listView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listView1_ItemDrag);
         this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView1_DragDrop);
         this.listView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView1_DragEnter);
         this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
         // 
         // button3
         // 
         resources.ApplyResources(this.button3, "button3");
         this.button3.Name = "button3";
         this.button3.UseVisualStyleBackColor = true;
         this.button3.Click += new System.EventHandler(this.button3_Click);
         // 
         // treeView1
         // 
         this.treeView1.AllowDrop = true;
         resources.ApplyResources(this.treeView1, "treeView1");
         this.treeView1.FullRowSelect = true;
         this.treeView1.HideSelection = false;
         this.treeView1.ImageList = this.images;
         this.treeView1.ItemHeight = 30;
         this.treeView1.Name = "treeView1";
         this.treeView1.ShowLines = false;
         this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
         this.treeView1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeSelect);
         this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
         this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
         this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
         // 
         // button4
         // 
         resources.ApplyResources(this.button4, "button4");
         this.button4.Name = "button4";
         this.button4.UseVisualStyleBackColor = true;
         this.button4.Click += new System.EventHandler(this.button4_Click);
         // 
         // panel1
         // 
         resources.ApplyResources(this.panel1, "panel1");
         this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.panel1.Name = "panel1";
         // 
         // panel2
         // 
         this.panel2.BackColor = System.Drawing.SystemColors.ActiveCaption;
         resources.ApplyResources(this.panel2, "panel2");
         this.panel2.ForeColor = System.Drawing.SystemColors.ActiveCaption;
         this.panel2.Name = "panel2";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         this.label2.Resize += new System.EventHandler(this.label2_Resize);
         // 
         // LCClusteringControl
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.label2);
         this.Controls.Add(this.panel2);
         this.Controls.Add(this.panel1);
         this.Controls.Add(this.button4);
         this.Controls.Add(this.treeView1);
         this.Controls.Add(this.button3);
         this.Controls.Add(this.listView1);
         this.Controls.Add(this.button2);
         this.Controls.Add(this.button1);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.label1);
         this.Name = "LCClusteringControl";
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion

   }


}
