/*
 * Shows a tree of nodes as rows of a grid and keeps the grid's rows in step with the tree. Node
 * collections, expand and collapse calls go through the grid's ShowNode, HideNode, ExpandNode and
 * CollapseNode, which insert or remove the rows of a subtree at the position worked out from the
 * shown siblings and ancestors. A node's Grid is set when it is prepared, and its Parent when it
 * joins a collection. Whether its row is in the grid follows from its ancestors' expanded state.
 * The tree column's cells read each node's level, children and image to paint the indentation,
 * lines, glyph and image, and turn a click on the glyph into Expand or Collapse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AdvancedDataGridView
{
    /// <summary>
    /// A DataGridView that shows its rows as a tree: each row is a TreeGridNode with child nodes,
    /// and the TreeGridColumn draws the indentation, the expand glyph and the node image. The rows
    /// of a node's children are in the grid only while the node is expanded and shown itself.
    /// </summary>
    public class TreeGridView : DataGridView
    {
        /// <summary>
        /// Chooses whether the kind-taking Expand and Collapse of a node act on that node alone or
        /// recurse through its subtree.
        /// </summary>
        public enum ExpandCollapseKind
        {
            /// <summary>only the node itself</summary>
            OneLevel,
            /// <summary>the node and all its descendants</summary>
            AllLevels
        }

        /// <summary>
        /// Suspends the grid's layout for the lifetime of a using block.
        /// </summary>
        public class LayoutSuspender : IDisposable
        {
            private readonly TreeGridView _grid;

            /// <summary>
            /// Meant for a using block: the constructor suspends layout and Dispose resumes it, so
            /// every suspend is paired with one resume.
            /// </summary>
            public LayoutSuspender(TreeGridView grid)
            {
                _grid = grid;
                _grid.SuspendLayout();
            }

            public void Dispose()
            {
                _grid.ResumeLayout();
            }
        }

        /// <summary>
        /// Never has a row of its own; it only holds the top level nodes, and its IsRoot flag lets
        /// IsShown treat them as always shown.
        /// </summary>
        private readonly TreeGridNode _root;
        private bool _showLines = true;
        private ImageList _imageList;

        public event ExpandingEventHandler NodeExpanding;
        public event ExpandedEventHandler NodeExpanded;
        public event CollapsingEventHandler NodeCollapsing;
        public event CollapsedEventHandler NodeCollapsed;

        public TreeGridView()
        {
            // The root is created expanded, so IsShown and ShowChildren treat its children as
            // shown.
            _root = new TreeGridNode(this, true);
            // The grid creates new rows from this template, so they are TreeGridNodes too.
            RowTemplate = new TreeGridNode();
            // The grid then holds no placeholder new row outside the tree.
            AllowUserToAddRows = false;
        }

        /// <summary>
        /// The top level nodes.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeGridNodeCollection Nodes
        {
            get { return _root.Nodes; }
        }

        [Browsable(false)]
        public TreeGridNode CurrentNode
        {
            // Null when no row is current.
            get { return CurrentRow as TreeGridNode; }
        }

        [DefaultValue(true)]
        public bool ShowLines
        {
            get { return _showLines; }
            set
            {
                _showLines = value;
                Invalidate();
            }
        }

        public ImageList ImageList
        {
            get { return _imageList; }
            set
            {
                _imageList = value;
                Invalidate();
            }
        }

        public TreeGridNode GetNodeForRow(DataGridViewRow row)
        {
            return row as TreeGridNode;
        }

        public TreeGridNode GetNodeForRow(int rowIndex)
        {
            // Returns null for an index outside the rows rather than throwing.
            return rowIndex >= 0 && rowIndex < Rows.Count ? Rows[rowIndex] as TreeGridNode : null;
        }

        /// <summary>
        /// Scrolls the grid so that the current row is shown.
        /// </summary>
        public void ScrollSelectionInView()
        {
            var row = CurrentRow;
            if (row == null || row.Index < 0)
            {
                return;
            }
            // Scrolls only when the current row lies outside the displayed range. For example,
            // with the first shown row 10 and 5 rows shown, rows 10 to 14 are visible; a current
            // row of 15 becomes the first shown row.
            int first = FirstDisplayedScrollingRowIndex;
            // At least 1, so a grid too small to show a full row still counts its first displayed
            // row as visible.
            int shown = Math.Max(1, DisplayedRowCount(false));
            if (first < 0 || row.Index < first || row.Index >= first + shown)
            {
                FirstDisplayedScrollingRowIndex = row.Index;
            }
        }

        #region rows of the nodes

        /// <summary>
        /// True if the node's row belongs into the grid: its parent is the root, or an expanded
        /// node whose own row is in the grid.
        /// </summary>
        internal bool IsShown(TreeGridNode node)
        {
            var parent = node.Parent;
            // A node without a parent is never shown. Checking the parent's row being in this grid
            // makes a collapsed ancestor hide the whole subtree below it, however deep.
            return parent != null && (parent.IsRoot || (parent.IsExpanded && parent.DataGridView == this));
        }

        internal void PrepareNode(TreeGridNode node)
        {
            // The node remembers its grid even while it has no row, so Expand, Collapse and Image
            // reach the grid before the node is shown.
            node.Grid = this;
            // Cells are created only once and only when columns exist; a node made before the
            // columns gets its cells the next time it is prepared.
            if (node.Cells.Count == 0 && ColumnCount > 0)
            {
                node.CreateCells(this);
            }
        }

        /// <summary>
        /// Adds the rows of a node (and of its shown descendants) after the rows that stand before
        /// it in the tree, or at the given row index.
        /// </summary>
        internal void ShowNode(TreeGridNode node, int rowIndex)
        {
            // Does nothing for a node whose parent hides it or whose row is already in the grid,
            // so repeated calls add no duplicate rows.
            if (!IsShown(node) || node.DataGridView == this)
            {
                return;
            }
            // Any index outside 0 to Rows.Count, including the -1 the collections pass, means the
            // position follows from the tree.
            if (rowIndex < 0 || rowIndex > Rows.Count)
            {
                rowIndex = RowIndexFor(node);
            }
            PrepareNode(node);
            Rows.Insert(rowIndex, node);
            // The node's row is placed first because ShowChildren counts from node.Index.
            ShowChildren(node);
        }

        private void ShowChildren(TreeGridNode node)
        {
            // A collapsed node or one without children adds no rows, and the recursion stops
            // there.
            if (!node.IsExpanded || !node.HasChildren)
            {
                return;
            }
            // Each child goes right after the rows of its preceding sibling's shown subtree.
            // Example: the node at row 4 with children A and B, A expanded with two children: A
            // goes to 5, its children to 6 and 7, then LastShownRow(A) is the row at 7, so B goes
            // to 8.
            int rowIndex = node.Index + 1;
            foreach (TreeGridNode child in node.Nodes)
            {
                PrepareNode(child);
                Rows.Insert(rowIndex, child);
                ShowChildren(child);
                rowIndex = LastShownRow(child).Index + 1;
            }
        }

        internal void HideNode(TreeGridNode node)
        {
            // Removes every descendant's row first, whatever the expanded flags, so no row of the
            // subtree stays behind once the node's row is gone.
            HideChildren(node);
            // A node whose row is not in the grid is skipped, so hiding an unshown node is
            // harmless.
            if (node.DataGridView == this)
            {
                Rows.Remove(node);
            }
        }

        private void HideChildren(TreeGridNode node)
        {
            if (!node.HasChildren)
            {
                return;
            }
            foreach (TreeGridNode child in node.Nodes)
            {
                HideNode(child);
            }
        }

        private int RowIndexFor(TreeGridNode node)
        {
            // The new row goes after the nearest earlier sibling that has a row, below that
            // sibling's last shown descendant. Without such a sibling it goes right after the
            // parent's row, or to row 0 for a top level node.
            var previous = node.GetPreviousSibling();
            while (previous != null && previous.DataGridView != this)
            {
                previous = previous.GetPreviousSibling();
            }
            if (previous != null)
            {
                return LastShownRow(previous).Index + 1;
            }
            return node.Parent.IsRoot ? 0 : node.Parent.Index + 1;
        }

        /// <summary>
        /// Follows the last child with a row down through expanded nodes. The result is the bottom
        /// row of the node's shown subtree, or the node itself when nothing below it is shown.
        /// </summary>
        private TreeGridNode LastShownRow(TreeGridNode node)
        {
            var last = node;
            while (last.IsExpanded && last.HasChildren)
            {
                TreeGridNode shownChild = null;
                foreach (TreeGridNode child in last.Nodes)
                {
                    if (child.DataGridView == this)
                    {
                        shownChild = child;
                    }
                }
                if (shownChild == null)
                {
                    break;
                }
                last = shownChild;
            }
            return last;
        }

        internal bool ExpandNode(TreeGridNode node)
        {
            // Expanding an expanded node succeeds without raising any event.
            if (node.IsExpanded)
            {
                return true;
            }
            var expanding = new ExpandingEventArgs(node);
            NodeExpanding?.Invoke(this, expanding);
            // A handler that sets Cancel leaves the node and the rows unchanged and makes the call
            // return false.
            if (expanding.Cancel)
            {
                return false;
            }
            // The flag is set before ShowChildren, which adds no rows for a node it sees as
            // collapsed.
            node.SetExpanded(true);
            if (node.DataGridView == this)
            {
                ShowChildren(node);
                // Redraws the node's row so its glyph changes from plus to minus.
                InvalidateRow(node.Index);
            }
            NodeExpanded?.Invoke(this, new ExpandedEventArgs(node));
            return true;
        }

        internal bool CollapseNode(TreeGridNode node)
        {
            if (!node.IsExpanded)
            {
                return true;
            }
            var collapsing = new CollapsingEventArgs(node);
            NodeCollapsing?.Invoke(this, collapsing);
            if (collapsing.Cancel)
            {
                return false;
            }
            // The children keep their own expanded flags, so expanding this node again brings back
            // the rows of the descendants that were expanded before.
            HideChildren(node);
            node.SetExpanded(false);
            if (node.DataGridView == this)
            {
                InvalidateRow(node.Index);
            }
            NodeCollapsed?.Invoke(this, new CollapsedEventArgs(node));
            return true;
        }

        #endregion

        protected override void OnKeyDown(KeyEventArgs e)
        {
            var node = CurrentNode;
            // Keys are left to the grid while a cell is being edited, so the arrows still move the
            // caret in the editor.
            if (node != null && !IsCurrentCellInEditMode)
            {
                if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Add)
                {
                    node.Expand();
                    // Marking the key handled keeps the base grid from also moving the current
                    // cell for the arrow keys.
                    e.Handled = true;
                    return;
                }
                if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Subtract)
                {
                    node.Collapse();
                    e.Handled = true;
                    return;
                }
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>
    /// One row of a TreeGridView with its child nodes.
    /// </summary>
    public class TreeGridNode : DataGridViewRow
    {
        /// <summary>
        /// Set when the node is prepared or created for a grid; Grid falls back to the row's
        /// DataGridView when it is null.
        /// </summary>
        private TreeGridView _grid;
        private readonly bool _isRoot;
        private bool _isExpanded;
        private TreeGridNode _parent;
        /// <summary>
        /// Created on the first read of Nodes, so a node with no children needs no collection;
        /// HasChildren checks for null first.
        /// </summary>
        private TreeGridNodeCollection _nodes;
        /// <summary>
        /// -1 means no image from the grid's ImageList.
        /// </summary>
        private int _imageIndex = -1;
        private Image _image;

        public TreeGridNode()
        {
        }

        public TreeGridNode(TreeGridView grid)
        {
            _grid = grid;
        }

        /// <summary>
        /// Used only for a grid's root, which starts expanded.
        /// </summary>
        internal TreeGridNode(TreeGridView grid, bool isRoot)
        {
            _grid = grid;
            _isRoot = isRoot;
            _isExpanded = isRoot;
        }

        [Browsable(false)]
        public TreeGridView Grid
        {
            get { return _grid ?? DataGridView as TreeGridView; }
            internal set { _grid = value; }
        }

        [Browsable(false)]
        public TreeGridNode Parent
        {
            get { return _parent; }
            internal set { _parent = value; }
        }

        /// <summary>
        /// True only for the hidden node that holds a grid's top level nodes.
        /// </summary>
        [Browsable(false)]
        public bool IsRoot
        {
            get { return _isRoot; }
        }

        /// <summary>
        /// 1 for a top level node, 2 for its children and so on.
        /// </summary>
        [Browsable(false)]
        public int Level
        {
            get
            {
                int level = 0;
                // The root counts 0. A node without a parent that is not a root counts 1, like a
                // top level node.
                for (var node = this; node != null && !node.IsRoot; node = node.Parent)
                {
                    level++;
                }
                return level;
            }
        }

        /// <summary>
        /// The index of the node's row in the grid, -1 while the node is not shown.
        /// </summary>
        [Browsable(false)]
        public int RowIndex
        {
            // Index alone would not tell a node without a row apart; the check gives -1 while it
            // is out of any grid.
            get { return DataGridView != null ? Index : -1; }
        }

        [Browsable(false)]
        public bool IsExpanded
        {
            get { return _isExpanded; }
        }

        [Browsable(false)]
        public bool HasChildren
        {
            get { return _nodes != null && _nodes.Count > 0; }
        }

        [Browsable(false)]
        public TreeGridNodeCollection Nodes
        {
            get { return _nodes ?? (_nodes = new TreeGridNodeCollection(this)); }
        }

        /// <summary>
        /// Setting a node read-only sets every cell, so that a cell made writable afterwards stays
        /// writable, whether the node is shown or not. The row's own flag is not read from its
        /// cells: a cell asks its row whether it is read-only.
        /// </summary>
        public override bool ReadOnly
        {
            get { return base.ReadOnly; }
            set
            {
                // With no cells yet the row's own flag is set, since there is nothing else to hold
                // the value.
                if (Cells.Count == 0)
                {
                    base.ReadOnly = value;
                    return;
                }
                foreach (DataGridViewCell cell in Cells)
                {
                    cell.ReadOnly = value;
                }
            }
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
            set
            {
                _imageIndex = value;
                // Redraws the row only if the node is shown; otherwise the image is drawn when the
                // row is next shown.
                InvalidateNode();
            }
        }

        /// <summary>
        /// The node's own image, else the image at ImageIndex in the grid's ImageList.
        /// </summary>
        public Image Image
        {
            get
            {
                if (_image != null)
                {
                    return _image;
                }
                var images = Grid?.ImageList;
                // An index outside the ImageList, or no ImageList on the grid, gives no image
                // rather than an exception.
                return images != null && _imageIndex >= 0 && _imageIndex < images.Images.Count ? images.Images[_imageIndex] : null;
            }
            set
            {
                _image = value;
                InvalidateNode();
            }
        }

        public bool Expand()
        {
            var grid = Grid;
            // Without a grid only the flag changes and no event is raised; the children's rows
            // appear when the node is later shown, since ShowNode reads the flag.
            if (grid == null)
            {
                _isExpanded = true;
                return true;
            }
            return grid.ExpandNode(this);
        }

        public bool Collapse()
        {
            var grid = Grid;
            if (grid == null)
            {
                _isExpanded = false;
                return true;
            }
            return grid.CollapseNode(this);
        }

        public void Expand(TreeGridView.ExpandCollapseKind kind)
        {
            // The node is expanded before its children, so each child's row is already in the grid
            // when that child expands and adds its own children's rows.
            Expand();
            if (kind == TreeGridView.ExpandCollapseKind.AllLevels && HasChildren)
            {
                foreach (TreeGridNode child in Nodes)
                {
                    child.Expand(kind);
                }
            }
        }

        public void Collapse(TreeGridView.ExpandCollapseKind kind)
        {
            // Children collapse before the node, so their flags are cleared first; the node's
            // collapse then removes the remaining rows.
            if (kind == TreeGridView.ExpandCollapseKind.AllLevels && HasChildren)
            {
                foreach (TreeGridNode child in Nodes)
                {
                    child.Collapse(kind);
                }
            }
            Collapse();
        }

        internal void SetExpanded(bool expanded)
        {
            _isExpanded = expanded;
        }

        public TreeGridNode GetFirstSibling()
        {
            return _parent != null && _parent.Nodes.Count > 0 ? _parent.Nodes[0] : null;
        }

        public TreeGridNode GetLastSibling()
        {
            return _parent != null && _parent.Nodes.Count > 0 ? _parent.Nodes[_parent.Nodes.Count - 1] : null;
        }

        public TreeGridNode GetNextSibling()
        {
            if (_parent == null)
            {
                return null;
            }
            // IndexOf searches the parent's list linearly, so walking all siblings this way costs
            // time quadratic in their count.
            int index = _parent.Nodes.IndexOf(this);
            return index >= 0 && index + 1 < _parent.Nodes.Count ? _parent.Nodes[index + 1] : null;
        }

        public TreeGridNode GetPreviousSibling()
        {
            if (_parent == null)
            {
                return null;
            }
            int index = _parent.Nodes.IndexOf(this);
            return index > 0 ? _parent.Nodes[index - 1] : null;
        }

        public void ClearNodes()
        {
            // Does nothing when no child collection was ever created.
            if (_nodes != null)
            {
                _nodes.Clear();
            }
        }

        /// <summary>
        /// A copy of the row with its values, image and place in the tree (parent), without
        /// children.
        /// </summary>
        public override object Clone()
        {
            // The clone keeps the parent reference but is not added to the parent's Nodes, and its
            // child collection is left empty.
            var clone = (TreeGridNode)base.Clone();
            clone._grid = _grid;
            clone._parent = _parent;
            clone._imageIndex = _imageIndex;
            clone._image = _image;
            clone._isExpanded = _isExpanded;
            return clone;
        }

        private void InvalidateNode()
        {
            // A node without a row, or one whose index is negative, needs no redraw.
            if (DataGridView != null && Index >= 0)
            {
                DataGridView.InvalidateRow(Index);
            }
        }

        public override string ToString()
        {
            return "TreeGridNode { Index=" + Index + ", Level=" + Level + " }";
        }
    }

    /// <summary>
    /// The child nodes of a node; adding and removing nodes adds and removes their rows in the
    /// grid where the parent shows its children.
    /// </summary>
    public class TreeGridNodeCollection : IList<TreeGridNode>, IList
    {
        /// <summary>
        /// The node whose children these are; a node joining this collection gets it as its Parent.
        /// </summary>
        private readonly TreeGridNode _owner;
        private readonly List<TreeGridNode> _list = new List<TreeGridNode>();

        internal TreeGridNodeCollection(TreeGridNode owner)
        {
            _owner = owner;
        }

        public TreeGridNode this[int index]
        {
            get { return _list[index]; }
            // Replacing a node by index is refused, because the rows would need to be moved as
            // well; use Remove and Insert.
            set { throw new NotSupportedException(); }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Adds a new node holding the given cell values and returns it.
        /// </summary>
        public TreeGridNode Add(params object[] values)
        {
            // The new node takes the owner's grid, so its cells can be created and filled before
            // it is added.
            var grid = _owner.Grid;
            var node = new TreeGridNode(grid);
            if (grid != null && values != null)
            {
                grid.PrepareNode(node);
                // Cells exist only when the grid has columns; values beyond the cell count are
                // ignored. For example, three values with two columns fill both cells and drop the
                // third.
                for (int i = 0; i < values.Length && i < node.Cells.Count; i++)
                {
                    node.Cells[i].Value = values[i];
                }
            }
            Insert(-1, node, _list.Count);
            return node;
        }

        public void Add(TreeGridNode item)
        {
            Insert(-1, item, _list.Count);
        }

        public void Insert(int index, TreeGridNode item)
        {
            // Passes -1 as the row index, so the row position follows from the tree.
            Insert(-1, item, index);
        }

        /// <summary>
        /// Puts the node at position index of this collection and, where the parent shows its
        /// children, its row at rowIndex of the grid (-1: after the rows before it in the tree).
        /// </summary>
        public void Insert(int rowIndex, TreeGridNode item, int index)
        {
            // A node that already has a parent is taken out of it first, which also removes its
            // rows there. A node moved within this collection is therefore removed before the
            // index is applied.
            if (item.Parent != null)
            {
                item.Parent.Nodes.Remove(item);
            }
            // Clamps the index to 0 through Count. For example, with three nodes an index of 10
            // appends at position 3, and -5 inserts at 0.
            index = Math.Max(0, Math.Min(index, _list.Count));
            // Parent is set before ShowNode, because IsShown decides from the parent whether the
            // row belongs in the grid.
            item.Parent = _owner;
            _list.Insert(index, item);
            var grid = _owner.Grid;
            if (grid != null)
            {
                grid.PrepareNode(item);
                // Adds no row when the owner is collapsed or not shown itself; the row appears
                // when the owner is expanded and shown.
                grid.ShowNode(item, rowIndex);
                // The first child gives the owner a glyph, so the owner's row is redrawn.
                if (_owner.DataGridView == grid && _list.Count == 1)
                {
                    grid.InvalidateRow(_owner.Index);
                }
            }
        }

        public bool Remove(TreeGridNode item)
        {
            // A node that is not in this collection changes nothing and gives false.
            if (!_list.Remove(item))
            {
                return false;
            }
            // The rows of the node and its descendants leave the grid before the node loses its
            // parent.
            item.Grid?.HideNode(item);
            item.Parent = null;
            return true;
        }

        public void RemoveAt(int index)
        {
            Remove(_list[index]);
        }

        public void Clear()
        {
            // Removes from the end, so the positions of the nodes still to be removed never shift.
            while (_list.Count > 0)
            {
                Remove(_list[_list.Count - 1]);
            }
        }

        public int IndexOf(TreeGridNode item)
        {
            return _list.IndexOf(item);
        }

        public bool Contains(TreeGridNode item)
        {
            return _list.Contains(item);
        }

        public void CopyTo(TreeGridNode[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<TreeGridNode> GetEnumerator()
        {
            // A copy, so that handlers may change the collection while it is enumerated.
            return new List<TreeGridNode>(_list).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region IList

        object IList.this[int index]
        {
            get { return _list[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        int IList.Add(object value)
        {
            // The cast throws for a value that is not a node. Add appends, so the new node's index
            // is Count - 1.
            Add((TreeGridNode)value);
            return _list.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return Contains(value as TreeGridNode);
        }

        int IList.IndexOf(object value)
        {
            return IndexOf(value as TreeGridNode);
        }

        void IList.Insert(int index, object value)
        {
            // Goes through the two-argument Insert, so the row position follows from the tree.
            Insert(index, (TreeGridNode)value);
        }

        void IList.Remove(object value)
        {
            Remove(value as TreeGridNode);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_list).CopyTo(array, index);
        }

        #endregion
    }

    /// <summary>
    /// The column that shows the tree: indentation, expand glyph, node image and text.
    /// </summary>
    public class TreeGridColumn : DataGridViewTextBoxColumn
    {
        public TreeGridColumn()
        {
            // Each cell of this column is a TreeGridCell, so the column draws the tree.
            CellTemplate = new TreeGridCell();
        }

        /// <summary>
        /// The image of nodes that have no image of their own.
        /// </summary>
        public Image DefaultNodeImage { get; set; }

        public override object Clone()
        {
            // The base clone copies the column's standard settings only; the default image is
            // copied here.
            var clone = (TreeGridColumn)base.Clone();
            clone.DefaultNodeImage = DefaultNodeImage;
            return clone;
        }
    }

    /// <summary>
    /// The cell of a TreeGridColumn; a click on its glyph expands or collapses the node.
    /// </summary>
    public class TreeGridCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// Width of one indentation step in pixels; each level moves the glyph, the image and the
        /// text right by this much.
        /// </summary>
        private const int IndentWidth = 16;
        private const int GlyphSize = 9;

        private TreeGridNode Node
        {
            get { return OwningRow as TreeGridNode; }
        }

        private int TextOffset(TreeGridNode node, Image image)
        {
            // Example: a level 2 node with a 16 pixel wide image gives 16 + 16 + 18 = 50 pixels
            // before the text; the 2 extra pixels separate the image from the text.
            return (node.Level - 1) * IndentWidth + IndentWidth + (image != null ? image.Width + 2 : 0);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            var node = Node;
            if (node == null)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            // The base paints the background, borders and selection but not the text, which is
            // drawn below after the indentation.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle,
                paintParts & ~DataGridViewPaintParts.ContentForeground);

            var grid = node.Grid;
            var image = node.Image ?? (OwningColumn as TreeGridColumn)?.DefaultNodeImage;
            // The glyph is centred in its node's indentation slot. For a level 1 node it starts
            // (16 - 9) / 2 = 3 pixels into the cell.
            int glyphLeft = cellBounds.X + (node.Level - 1) * IndentWidth + (IndentWidth - GlyphSize) / 2;
            int middle = cellBounds.Y + cellBounds.Height / 2;
            var selected = (cellState & DataGridViewElementStates.Selected) != 0;
            var foreColor = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;

            if (grid != null && grid.ShowLines)
            {
                using (var pen = new Pen(SystemColors.ControlDark) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                {
                    int x = glyphLeft + GlyphSize / 2;
                    // The vertical line runs to the bottom only when a next sibling follows; the
                    // last sibling's line stops at the middle and forms an elbow.
                    graphics.DrawLine(pen, x, cellBounds.Top, x, node.GetNextSibling() != null ? cellBounds.Bottom : middle);
                    graphics.DrawLine(pen, x, middle, x + IndentWidth / 2, middle);
                }
            }
            if (node.HasChildren)
            {
                // The square is 8 pixels wide. The horizontal stroke makes a minus, and the
                // vertical stroke drawn only for a collapsed node turns it into a plus.
                var glyph = new Rectangle(glyphLeft, middle - GlyphSize / 2, GlyphSize - 1, GlyphSize - 1);
                graphics.FillRectangle(SystemBrushes.Window, glyph);
                graphics.DrawRectangle(SystemPens.ControlDark, glyph);
                graphics.DrawLine(SystemPens.ControlText, glyph.Left + 2, middle, glyph.Right - 2, middle);
                if (!node.IsExpanded)
                {
                    graphics.DrawLine(SystemPens.ControlText, glyph.Left + GlyphSize / 2, glyph.Top + 2, glyph.Left + GlyphSize / 2, glyph.Bottom - 2);
                }
            }
            // The image sits in the slot after the glyph, where TextOffset also begins counting.
            int left = cellBounds.X + (node.Level - 1) * IndentWidth + IndentWidth;
            if (image != null)
            {
                graphics.DrawImage(image, left, middle - image.Height / 2, image.Width, image.Height);
            }
            // The text is drawn only when the caller asked for the content foreground, mirroring
            // what the base would have done.
            if ((paintParts & DataGridViewPaintParts.ContentForeground) != 0 && formattedValue != null)
            {
                int offset = TextOffset(node, image);
                var textBounds = new Rectangle(cellBounds.X + offset, cellBounds.Y, Math.Max(0, cellBounds.Width - offset), cellBounds.Height);
                TextRenderer.DrawText(graphics, formattedValue.ToString(), cellStyle.Font, textBounds, foreColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        protected override Size GetPreferredSize(Graphics graphics, DataGridViewCellStyle cellStyle, int rowIndex, Size constraintSize)
        {
            var size = base.GetPreferredSize(graphics, cellStyle, rowIndex, constraintSize);
            var node = Node;
            if (node != null)
            {
                // The preferred width includes the indentation and image, so autosizing the column
                // leaves room for the text of deep nodes.
                size.Width += TextOffset(node, node.Image ?? (OwningColumn as TreeGridColumn)?.DefaultNodeImage);
            }
            return size;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            var node = Node;
            if (node != null && node.HasChildren)
            {
                // e.X is relative to the cell. The hit zone is the whole indentation slot of the
                // node's level; for level 2 that is x from 16 to 31.
                int glyphLeft = (node.Level - 1) * IndentWidth;
                if (e.X >= glyphLeft && e.X < glyphLeft + IndentWidth)
                {
                    if (node.IsExpanded)
                    {
                        node.Collapse();
                    }
                    else
                    {
                        node.Expand();
                    }
                    // A click on the glyph does not reach the base handler, so it only toggles and
                    // does not start editing or selection there.
                    return;
                }
            }
            base.OnMouseDown(e);
        }
    }

    public class ExpandingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// A NodeExpanding handler sets the inherited Cancel to stop the expansion; ExpandNode then
        /// returns false.
        /// </summary>
        public ExpandingEventArgs(TreeGridNode node)
        {
            Node = node;
        }

        public TreeGridNode Node { get; private set; }
    }

    public class ExpandedEventArgs : EventArgs
    {
        public ExpandedEventArgs(TreeGridNode node)
        {
            Node = node;
        }

        public TreeGridNode Node { get; private set; }
    }

    public class CollapsingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// A NodeCollapsing handler sets the inherited Cancel to keep the children's rows shown;
        /// CollapseNode then returns false.
        /// </summary>
        public CollapsingEventArgs(TreeGridNode node)
        {
            Node = node;
        }

        public TreeGridNode Node { get; private set; }
    }

    public class CollapsedEventArgs : EventArgs
    {
        public CollapsedEventArgs(TreeGridNode node)
        {
            Node = node;
        }

        public TreeGridNode Node { get; private set; }
    }
}
