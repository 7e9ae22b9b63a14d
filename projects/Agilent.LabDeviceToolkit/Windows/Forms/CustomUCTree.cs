/*
 * Builds a tree view out of ordinary user controls. Every CustomUCTreeNode, at any depth, is added
 * straight to the tree's own Controls, and the tree places them as rows, indenting each level by
 * Indent pixels and hiding the rows under collapsed nodes. Nodes keep their children in their own
 * Nodes lists, and Attach and Detach walk those lists to add or remove whole subtrees. Changes to
 * attached nodes, their expand state or their size call LayoutNodes. Selection lives only in the
 * tree: nodes report mouse-downs and double clicks from their inner controls to it, and the tree
 * tells the old and new node to recolour themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// A scrollable tree whose rows are user controls: each CustomUCTreeNode is one row that
    /// shows its DisplayControl behind an expand box; the rows of its child nodes follow it,
    /// indented, while it is expanded. One node at a time can be selected (SelectionChanged).
    /// </summary>
    public class CustomUCTree : UserControl
    {
        /// <summary>
        /// Pixels of indent per depth level. It is also the width kept free for a node's expand box
        /// (ContentLeft), and connector lines run at half of it past the parent's left edge.
        /// </summary>
        internal const int Indent = 18;

        /// <summary>
        /// Top-level nodes only. Deeper nodes live in their parents' Nodes lists, while the
        /// controls of every depth sit flat in this control's Controls.
        /// </summary>
        private readonly List<CustomUCTreeNode> mNodes = new List<CustomUCTreeNode>();
        /// <summary>
        /// Null when nothing is selected. Each node's IsSelected reads this, so it must be set
        /// before the nodes are asked to ShowSelection.
        /// </summary>
        private CustomUCTreeNode mSelectedNode;
        private Color mSelectionColor = Color.LightSteelBlue;
        private int mYOffset;
        /// <summary>
        /// Width given to a level-0 row by the last LayoutNodes. OnLayout compares it with the
        /// width now available to notice a scroll bar appearing or vanishing.
        /// </summary>
        private int mRowWidth;
        private bool mDrawSubItemLine;
        private ImageList mImageList;

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Raised with the double-clicked node as sender, not the tree.
        /// </summary>
        public event EventHandler NodeDoubleClicked;

        public CustomUCTree()
        {
            AutoScroll = true;
        }

        /// <summary>
        /// The list is returned as it is, so adding to it directly skips Attach and layout; AddNode
        /// does both.
        /// </summary>
        [Browsable(false)]
        public List<CustomUCTreeNode> Nodes
        {
            get { return mNodes; }
        }

        [Browsable(false)]
        public CustomUCTreeNode SelectedNode
        {
            get { return mSelectedNode; }
        }

        public Color SelectionColor
        {
            get { return mSelectionColor; }
            set
            {
                mSelectionColor = value;
                // The selected node reads SelectionColor afresh in ShowSelection, so this repaints
                // it in the new colour while its saved normal colours stay untouched.
                mSelectedNode?.ShowSelection();
            }
        }

        /// <summary>
        /// Space above the first node.
        /// </summary>
        public int YOffset
        {
            get { return mYOffset; }
            set
            {
                mYOffset = value;
                // Every row's y depends on the offset, so all rows are placed again.
                LayoutNodes();
            }
        }

        /// <summary>
        /// If true, a line joins the child nodes of an expanded node.
        /// </summary>
        public bool DrawSubItemLine
        {
            get { return mDrawSubItemLine; }
            set
            {
                mDrawSubItemLine = value;
                Invalidate(true);
            }
        }

        /// <summary>
        /// Images of the expand box: index 0 collapsed, index 1 expanded.
        /// </summary>
        public ImageList ImageList
        {
            get { return mImageList; }
            // Only each node's ShowExpander reads this. A new list therefore shows on a node's box
            // only when that node next attaches, gains or loses a child, is expanded or collapsed,
            // or has IsExpandable set.
            set { mImageList = value; }
        }

        /// <summary>
        /// Attach puts the node and its whole subtree into Controls before layout places them.
        /// </summary>
        public void AddNode(CustomUCTreeNode node)
        {
            mNodes.Add(node);
            node.Attach(this, null);
            LayoutNodes();
        }

        /// <summary>
        /// Removes the top level node of that name.
        /// </summary>
        public void RemoveNode(string name)
        {
            // Compares Control.Name, and only the first top-level match is removed. Detach takes
            // its subtree out of Controls and clears the selection if it lay inside. The nodes are
            // not disposed, so the caller keeps them.
            var node = mNodes.Find(n => n.Name == name);
            if (node != null)
            {
                mNodes.Remove(node);
                node.Detach();
                LayoutNodes();
            }
        }

        /// <summary>
        /// Removes all nodes (they stay usable).
        /// </summary>
        public void Clear()
        {
            foreach (var node in mNodes)
            {
                node.Detach();
            }
            mNodes.Clear();
            LayoutNodes();
        }

        /// <summary>
        /// Removes and disposes all nodes with their controls.
        /// </summary>
        public void DisposeNodes()
        {
            // The snapshot is taken first because Clear empties mNodes. Each Dispose then also
            // disposes that node's children.
            var nodes = mNodes.ToArray();
            Clear();
            foreach (var node in nodes)
            {
                node.Dispose();
            }
        }

        /// <summary>
        /// Collapses depth first without raising CheckedChanged. Each node that actually changes
        /// state triggers its own layout pass.
        /// </summary>
        public void CollapseAll()
        {
            foreach (var node in mNodes)
            {
                node.CollapseAll();
            }
        }

        /// <summary>
        /// The first node of that name at any depth, or null.
        /// </summary>
        public CustomUCTreeNode Find(string name)
        {
            // Pre-order: a node is checked before its subtree, and a whole subtree before the next
            // sibling. With two matches, the one earlier in fully expanded display order wins.
            foreach (var node in mNodes)
            {
                var found = node.Name == name ? node : node.Find(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The first node of that name at the given depth (0: top level nodes), or null.
        /// </summary>
        public CustomUCTreeNode Find(string name, int level)
        {
            // Gathers all nodes of one depth, collapsed or not. Example: level 2 with top nodes A
            // (children A1, A2) and B (child B1) searches the children of A1, A2 and B1. A
            // negative level searches the top level; a level deeper than the tree gives an empty
            // list and null.
            var nodes = new List<CustomUCTreeNode>(mNodes);
            for (int i = 0; i < level; i++)
            {
                var children = new List<CustomUCTreeNode>();
                foreach (var node in nodes)
                {
                    children.AddRange(node.Nodes);
                }
                nodes = children;
            }
            return nodes.Find(n => n.Name == name);
        }

        internal void Select(CustomUCTreeNode node)
        {
            // Re-selecting the current node does nothing and raises no event. A null node clears
            // the selection and still raises SelectionChanged.
            if (node == mSelectedNode)
            {
                return;
            }
            var previous = mSelectedNode;
            // Stored before the ShowSelection calls because they read SelectedNode through
            // IsSelected. The previous node then restores its colours and the new one takes the
            // selection colour.
            mSelectedNode = node;
            previous?.ShowSelection();
            node?.ShowSelection();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void OnNodeDoubleClicked(CustomUCTreeNode node)
        {
            NodeDoubleClicked?.Invoke(node, EventArgs.Empty);
        }

        /// <summary>
        /// Places the rows one below the other, depth first; the rows below a collapsed node are
        /// hidden.
        /// </summary>
        internal bool IsLayingOut { get; private set; }

        /// <summary>
        /// Setting row bounds fires each node's OnSizeChanged, which would call back here; the
        /// nodes check IsLayingOut and skip that call, and the guard below stops any other
        /// re-entry.
        /// </summary>
        internal void LayoutNodes()
        {
            if (IsLayingOut)
            {
                return;
            }
            IsLayingOut = true;
            // Mono leaves the strip under the vertical scroll bar in ClientSize (Windows takes it
            // off): rows end at the display rectangle, and OnLayout places them again when the bar
            // comes or goes
            mRowWidth = Math.Min(ClientSize.Width, DisplayRectangle.Width);
            // AutoScrollPosition is zero or negative once scrolled, so every row moves up by the
            // scrolled amount. With YOffset 10 and a scroll of 40, the first row is placed at -30.
            int y = mYOffset + AutoScrollPosition.Y;
            foreach (var node in mNodes)
            {
                y = Place(node, 0, true, y);
            }
            // Cleared before AutoScrollMinSize is set, so a layout or client size change caused by
            // that setting can place the rows again instead of being skipped.
            IsLayingOut = false;
            // Content height without the scroll shift. YOffset 10 and three 24-pixel rows give 82
            // at any scroll position (from -30 to 42, minus -40). Width 0 asks for no horizontal
            // scrolling.
            AutoScrollMinSize = new Size(0, y - AutoScrollPosition.Y);
            // Repaints the tree surface so the connector lines follow the new rows.
            Invalidate();
        }

        private int Place(CustomUCTreeNode node, int level, bool shown, int y)
        {
            // A hidden node keeps its old bounds and takes no space. Its children are still
            // visited so that they are hidden too.
            node.Visible = shown;
            if (shown)
            {
                // Rows get narrower with depth and shift with the horizontal scroll. A width of
                // 300 at level 2 gives x 36 and width 264. Max keeps the width at 0 when the
                // indent exceeds it.
                int x = level * Indent;
                node.SetBounds(x + AutoScrollPosition.X, y, Math.Max(0, mRowWidth - x), node.Height);
                y += node.Height;
            }
            foreach (var child in node.Nodes)
            {
                // A child is shown only if this row is shown and expanded, so one collapsed
                // ancestor hides its whole subtree.
                y = Place(child, level + 1, shown && !node.Collapsed, y);
            }
            return y;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mDrawSubItemLine)
            {
                foreach (var node in mNodes)
                {
                    PaintSubItemLines(e.Graphics, node);
                }
            }
        }

        /// <summary>
        /// Lines are drawn on the tree's own surface, so only their parts in the indent gap left of
        /// each child row stay visible. Example: a parent at x 0 with a 24-pixel child at y 24 and
        /// x 18 gets a vertical line at x 9 and a stub from (9, 36) to (18, 36).
        /// </summary>
        private void PaintSubItemLines(Graphics graphics, CustomUCTreeNode node)
        {
            // Hidden, collapsed and childless nodes end the recursion, and so do their subtrees.
            if (!node.Visible || node.Collapsed || node.Nodes.Count == 0)
            {
                return;
            }
            var last = node.Nodes[node.Nodes.Count - 1];
            int x = node.Left + Indent / 2;
            graphics.DrawLine(SystemPens.ControlDark, x, node.Bottom, x, last.Top + last.Height / 2);
            foreach (var child in node.Nodes)
            {
                graphics.DrawLine(SystemPens.ControlDark, x, child.Top + child.Height / 2, child.Left, child.Top + child.Height / 2);
                PaintSubItemLines(graphics, child);
            }
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);
            // A size change alters every row width, so the rows are placed again.
            LayoutNodes();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Relayout happens only when the width available to rows no longer matches mRowWidth,
            // for example after base.OnLayout added or removed the vertical scroll bar. Once they
            // match, no further pass follows.
            if (mRowWidth != Math.Min(ClientSize.Width, DisplayRectangle.Width))
            {
                LayoutNodes();
                // the scroll bars again, from the rows as now placed
                base.OnLayout(e);
            }
        }
    }

    /// <summary>
    /// One node of a CustomUCTree: a row with an expand box and the DisplayControl; its child
    /// nodes are rows of the tree below it. CheckedChanged is raised when the node is expanded or
    /// collapsed.
    /// </summary>
    [ToolboxItem(false)]
    public class CustomUCTreeNode : UserControl
    {
        /// <summary>
        /// Children in display order. Their controls sit in the tree's Controls, not in this
        /// node's.
        /// </summary>
        private readonly List<CustomUCTreeNode> mNodes = new List<CustomUCTreeNode>();
        /// <summary>
        /// Button-style check box on which Checked means expanded. Expander_CheckedChanged keeps
        /// mCollapsed as its negation.
        /// </summary>
        private readonly CheckBox mExpander;
        /// <summary>
        /// At most one colour per side; OnPaint draws a one-pixel line for each entry.
        /// </summary>
        private readonly Dictionary<Direction, Color> mBorderColors = new Dictionary<Direction, Color>();
        private CustomUCTree mTree;
        private CustomUCTreeNode mParentNode;
        private Control mDisplayControl;
        private Color mSeperatorColor = Color.LightGray;
        private int mSeperatorWidth = 1;
        private bool mCollapsed;
        private bool mIsExpandable = true;
        private bool mIsSelectable = true;
        private bool mFullRowSelect = true;
        /// <summary>
        /// SetCollapsed clears this for the length of a programmatic change when no event is
        /// wanted. It is true otherwise, so clicks on the box raise CheckedChanged.
        /// </summary>
        private bool mRaiseCheckedChanged = true;
        /// <summary>
        /// The two saved colours are stored when the selection is first shown and restored when it
        /// goes. mShownSelected tells whether the selection colours are on the row now.
        /// </summary>
        private Color mDisplayBackColor;
        private Color mBackColor;
        private bool mShownSelected;

        public event EventHandler CheckedChanged;

        public CustomUCTreeNode()
        {
            // Checked starts true, so a new node is expanded. ShowExpander below hides the box
            // until a child is added.
            mExpander = new CheckBox
            {
                Appearance = Appearance.Button,
                FlatStyle = FlatStyle.Flat,
                Size = new Size(16, 16),
                Checked = true,
                TextAlign = ContentAlignment.MiddleCenter,
                TabStop = false,
                Location = new Point(1, 4)
            };
            mExpander.CheckedChanged += Expander_CheckedChanged;
            Controls.Add(mExpander);
            // Hooks this node and, through ControlAdded, each control added later, such as the
            // DisplayControl. Clicks anywhere on the row except the box then select the node.
            HookSelection(this);
            // Setting Height runs OnSizeChanged, which recentres the box at (24 - 1 - 16) / 2 = 3
            // pixels from the top.
            Height = 24;
            ShowExpander();
        }

        #region properties

        [Browsable(false)]
        public List<CustomUCTreeNode> Nodes
        {
            get { return mNodes; }
        }

        /// <summary>
        /// The control shown in the node's row, beside the expand box.
        /// </summary>
        public Control DisplayControl
        {
            get { return mDisplayControl; }
            set
            {
                if (mDisplayControl != null)
                {
                    // The old control is only removed, not disposed; the caller keeps it.
                    Controls.Remove(mDisplayControl);
                }
                mDisplayControl = value;
                if (mDisplayControl != null)
                {
                    // Starts after the expand box's column when expandable and stretches to the
                    // row's right edge. The anchor keeps that span when layout resizes the row.
                    int left = ContentLeft();
                    mDisplayControl.SetBounds(left, 0, Math.Max(0, Width - left), mDisplayControl.Height);
                    mDisplayControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                    Controls.Add(mDisplayControl);
                    // Row height is the control plus the separator strip painted under it: a
                    // 30-pixel control with width 1 gives 31. Through OnSizeChanged the tree lays
                    // out again. Assigning null leaves the height as it was.
                    Height = mDisplayControl.Height + mSeperatorWidth;
                    ShowSelection();
                }
            }
        }

        public Color SeperatorColor
        {
            get { return mSeperatorColor; }
            set
            {
                mSeperatorColor = value;
                Invalidate();
            }
        }

        public int SeperatorWidth
        {
            get { return mSeperatorWidth; }
            set
            {
                mSeperatorWidth = value;
                // Only repaints. The row height takes the new width the next time DisplayControl
                // is set.
                Invalidate();
            }
        }

        [Browsable(false)]
        public bool Collapsed
        {
            get { return mCollapsed; }
        }

        /// <summary>
        /// If false, the node has no expand box.
        /// </summary>
        public bool IsExpandable
        {
            get { return mIsExpandable; }
            set
            {
                // ShowExpander also moves the DisplayControl to x 0 when not expandable, or to
                // Indent when expandable.
                mIsExpandable = value;
                ShowExpander();
            }
        }

        /// <summary>
        /// Only SelectNode checks this, so false makes clicks on the row do nothing.
        /// </summary>
        public bool IsSelectable
        {
            get { return mIsSelectable; }
            set { mIsSelectable = value; }
        }

        [Browsable(false)]
        public bool IsSelected
        {
            get { return mTree != null && mTree.SelectedNode == this; }
        }

        /// <summary>
        /// If true, the selection colour is also given to the display control.
        /// </summary>
        public bool FullRowSelect
        {
            get { return mFullRowSelect; }
            set { mFullRowSelect = value; }
        }

        #endregion

        #region nodes

        public void AddNode(CustomUCTreeNode node, int index = -1)
        {
            // Out-of-range indexes append. With three children, index -1 or 5 inserts at 3, and
            // index 0 puts the node first.
            mNodes.Insert(index < 0 || index > mNodes.Count ? mNodes.Count : index, node);
            // An attached parent attaches the child's subtree at once. A detached one only records
            // itself, and Attach walks this list later.
            if (mTree != null)
            {
                node.Attach(mTree, this);
            }
            else
            {
                node.mParentNode = this;
            }
            // Shows the expand box now that there is at least one child.
            ShowExpander();
            mTree?.LayoutNodes();
        }

        /// <summary>
        /// Removes the child node of that name.
        /// </summary>
        public void RemoveNode(string name)
        {
            // Searches direct children only. The removed node is detached with its subtree but not
            // disposed.
            var node = mNodes.Find(n => n.Name == name);
            if (node != null)
            {
                mNodes.Remove(node);
                node.Detach();
                ShowExpander();
                mTree?.LayoutNodes();
            }
        }

        /// <summary>
        /// The first node of that name below this one, or null.
        /// </summary>
        public CustomUCTreeNode Find(string name)
        {
            // Searches descendants in pre-order, not this node itself.
            foreach (var node in mNodes)
            {
                var found = node.Name == name ? node : node.Find(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// This node enters Controls before its children, so rows are added in pre-order.
        /// ShowExpander runs again because the tree's ImageList is reachable only now, and
        /// ShowSelection runs in case this is the tree's selected node.
        /// </summary>
        internal void Attach(CustomUCTree tree, CustomUCTreeNode parentNode)
        {
            mTree = tree;
            mParentNode = parentNode;
            tree.Controls.Add(this);
            foreach (var node in mNodes)
            {
                node.Attach(tree, this);
            }
            ShowExpander();
            ShowSelection();
        }

        /// <summary>
        /// Children go first. A selected node in the subtree clears the tree's selection, which
        /// raises SelectionChanged. The child lists stay intact, so the subtree can be attached
        /// again.
        /// </summary>
        internal void Detach()
        {
            foreach (var node in mNodes)
            {
                node.Detach();
            }
            if (mTree != null)
            {
                if (mTree.SelectedNode == this)
                {
                    mTree.Select(null);
                }
                mTree.Controls.Remove(this);
            }
            mTree = null;
            mParentNode = null;
        }

        /// <summary>
        /// Deepest nodes first, then this one, all without CheckedChanged.
        /// </summary>
        internal void CollapseAll()
        {
            foreach (var node in mNodes)
            {
                node.CollapseAll();
            }
            CollapseNode(false);
        }

        #endregion

        #region expand, collapse, select

        /// <summary>
        /// Shows the child nodes; raiseEvent raises CheckedChanged.
        /// </summary>
        public void ExpandNode(bool raiseEvent)
        {
            SetCollapsed(false, raiseEvent);
        }

        /// <summary>
        /// Hides the child nodes; raiseEvent raises CheckedChanged.
        /// </summary>
        public void CollapseNode(bool raiseEvent)
        {
            SetCollapsed(true, raiseEvent);
        }

        private void SetCollapsed(bool collapsed, bool raiseEvent)
        {
            mRaiseCheckedChanged = raiseEvent;
            // Checked == collapsed means the box shows the opposite state. It is flipped, and
            // Expander_CheckedChanged does the work, raising the event only if allowed. A node
            // already in the wanted state raises it here when asked. So raiseEvent true gives
            // exactly one CheckedChanged either way.
            if (mExpander.Checked == collapsed)
            {
                mExpander.Checked = !collapsed;
            }
            else if (raiseEvent)
            {
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
            // Restored so that later clicks on the box raise the event again.
            mRaiseCheckedChanged = true;
        }

        private void Expander_CheckedChanged(object sender, EventArgs e)
        {
            // Runs for clicks and for SetCollapsed alike. The state, box and row layout are
            // updated before any subscriber sees the event.
            mCollapsed = !mExpander.Checked;
            ShowExpander();
            mTree?.LayoutNodes();
            if (mRaiseCheckedChanged)
            {
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Makes this node the tree's selected node, if it is selectable.
        /// </summary>
        public void SelectNode()
        {
            // Does nothing while the node is not in a tree.
            if (mIsSelectable && mTree != null)
            {
                mTree.Select(this);
            }
        }

        internal void ShowSelection()
        {
            // Colours are saved only on the step into the selected state. A repeat call, such as
            // after SelectionColor changes, repaints with the new colour and keeps the saved ones.
            // On the step out the saved colours are restored, and a row never shown selected is
            // left alone.
            var selected = IsSelected;
            if (selected && !mShownSelected)
            {
                mBackColor = BackColor;
                mDisplayBackColor = mDisplayControl != null ? mDisplayControl.BackColor : mDisplayBackColor;
            }
            if (selected || mShownSelected)
            {
                BackColor = selected ? mTree.SelectionColor : mBackColor;
                if (mFullRowSelect && mDisplayControl != null)
                {
                    mDisplayControl.BackColor = selected ? mTree.SelectionColor : mDisplayBackColor;
                }
            }
            mShownSelected = selected;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Children are disposed here because their controls sit in the tree's Controls,
                // out of reach of this control's own disposal.
                foreach (var node in mNodes.ToArray())
                {
                    node.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void HookSelection(Control control)
        {
            // The expand box is skipped, so a click on it toggles the node without selecting it.
            // Existing child controls are hooked by recursion and later ones through ControlAdded.
            if (control == mExpander)
            {
                return;
            }
            control.MouseDown += (s, e) => SelectNode();
            control.DoubleClick += (s, e) => mTree?.OnNodeDoubleClicked(this);
            control.ControlAdded += (s, e) => HookSelection(e.Control);
            foreach (Control child in control.Controls)
            {
                HookSelection(child);
            }
        }

        #endregion

        /// <summary>
        /// Sets the colour of the row's border line on one side.
        /// </summary>
        public void SetBorderColor(Direction direction, Color color)
        {
            // Setting a side again replaces its colour; no member removes a side.
            mBorderColors[direction] = color;
            Invalidate();
        }

        #region layout and painting

        private int ContentLeft()
        {
            return mIsExpandable ? CustomUCTree.Indent : 0;
        }

        private void ShowExpander()
        {
            // Hidden when not expandable or childless. The image list is used only with at least
            // two images; otherwise "+" marks a collapsed node and "-" an expanded one.
            mExpander.Visible = mIsExpandable && mNodes.Count > 0;
            var images = mTree?.ImageList;
            if (images != null && images.Images.Count > 1)
            {
                mExpander.Image = images.Images[mCollapsed ? 0 : 1];
                mExpander.Text = string.Empty;
            }
            else
            {
                mExpander.Text = mCollapsed ? "+" : "-";
            }
            // Placed again because the content's left edge depends on IsExpandable.
            if (mDisplayControl != null)
            {
                int left = ContentLeft();
                mDisplayControl.SetBounds(left, 0, Math.Max(0, Width - left), mDisplayControl.Height);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Centres the box above the separator strip: height 31 with width 1 gives (31 - 1 -
            // 16) / 2 = 7.
            mExpander.Top = Math.Max(0, (Height - mSeperatorWidth - mExpander.Height) / 2);
            // A size change made by the node itself, such as a new DisplayControl height, lays the
            // tree out again so the rows below move. While LayoutNodes runs this is skipped,
            // because Place is setting every row's bounds.
            if (mTree != null && !mTree.IsLayingOut)
            {
                mTree.LayoutNodes();
            }
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(mSeperatorColor))
            {
                // The strip fills the bottom mSeperatorWidth pixels, below the display control.
                e.Graphics.FillRectangle(brush, 0, Height - mSeperatorWidth, Width, mSeperatorWidth);
            }
            // Each border is a one-pixel line on the outermost pixel of its side; a key matching
            // none of the four cases draws nothing.
            foreach (var border in mBorderColors)
            {
                using (var pen = new Pen(border.Value))
                {
                    switch (border.Key)
                    {
                        case Direction.Left: e.Graphics.DrawLine(pen, 0, 0, 0, Height - 1); break;
                        case Direction.Right: e.Graphics.DrawLine(pen, Width - 1, 0, Width - 1, Height - 1); break;
                        case Direction.Top: e.Graphics.DrawLine(pen, 0, 0, Width - 1, 0); break;
                        case Direction.Bottom: e.Graphics.DrawLine(pen, 0, Height - 1, Width - 1, Height - 1); break;
                    }
                }
            }
        }

        #endregion
    }
}
