/*
 * Draws a tree view itself, with image-based three-state check boxes, custom expand glyphs, a
 * highlighted marked node and an optional image to the right of each node's text. A parent's check
 * state is derived on each paint from its children, so for display and for clicks only leaf
 * Checked values count. Checking a parent pushes one value down its whole subtree, with AfterCheck
 * handling suppressed during those programmatic sets. Setting Enabled swaps in greyed copies of
 * the check box images and a lighter text color, and all drawing reads those fields. Nodes must be
 * ExtendedTreeNode instances, because drawing and SetAllCheckStates cast to that type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Properties;
using System.Drawing.Drawing2D;


namespace Agilent.LabDeviceToolkit
{
    public class ExtendedTreeView : TreeView
    {
        /// <summary>
        /// Node drawn with the HotTrack fill, white text and an arrow; set through MarkedNode and
        /// compared by reference in OnDrawNode.
        /// </summary>
        ExtendedTreeNode markedNode;
        /// <summary>
        /// Text color for unmarked nodes: the fore color when enabled, a lightened shade of it when
        /// disabled.
        /// </summary>
        Color nForeColor;
        /// <summary>
        /// Check box images read by OnDrawNode: the resource images when enabled, greyed clones
        /// when disabled.
        /// </summary>
        Image checkBoxChecked;
        Image checkBoxUnchecked;
        Image checkBoxTri;
        /// <summary>
        /// Raised around each programmatic Checked assignment in SetCheckStateRecursive, so
        /// OnAfterCheck ignores the AfterCheck that assignment raises instead of cascading again.
        /// </summary>
        bool disableOnAfterCheckEvents = false;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                // ORs an extended window style bit into the parameters the native control is
                // created with, so it only takes effect when the handle is created.
                param.ExStyle |= 0x02000000;
                return param;
            }
        }

        public ExtendedTreeView()
        {
            // Goes through the hiding Enabled setter so the color and image fields are filled
            // before the first paint; otherwise they stay null and drawing a check box would fail.
            Enabled = true;
        }

        public ExtendedTreeNode MarkedNode
        {
            set
            {
                this.markedNode = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Hides Control.Enabled with new, so the color and image swap only runs when the property
        /// is set through an ExtendedTreeView reference; setting it through a Control or TreeView
        /// reference changes only the base state.
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }

            set
            {
                base.Enabled = value;

                if (value)
                {
                    // The fore color is copied when Enabled is set, so a later ForeColor change is
                    // not drawn until Enabled is assigned again.
                    nForeColor = this.ForeColor;
                    checkBoxChecked = Resources.checkboxChecked;
                    checkBoxUnchecked = Resources.checkboxUnchecked;
                    checkBoxTri = Resources.checkboxTri;
                }
                else
                {
                    nForeColor = ControlPaint.Light(this.ForeColor);
                    // Clones are taken so the greying below draws onto copies of the resource
                    // images.
                    checkBoxChecked = (Image)Resources.checkboxChecked.Clone();
                    checkBoxUnchecked = (Image)Resources.checkboxUnchecked.Clone();
                    checkBoxTri = (Image)Resources.checkboxTri.Clone();

                    // DrawImageDisabled paints a greyed rendering of each image over itself,
                    // through a Graphics created on that same image.
                    using (Graphics g = Graphics.FromImage(checkBoxChecked)) ControlPaint.DrawImageDisabled(g, checkBoxChecked, 0, 0, Color.Transparent);
                    using (Graphics g = Graphics.FromImage(checkBoxUnchecked)) ControlPaint.DrawImageDisabled(g, checkBoxUnchecked, 0, 0, Color.Transparent);
                    using (Graphics g = Graphics.FromImage(checkBoxTri)) ControlPaint.DrawImageDisabled(g, checkBoxTri, 0, 0, Color.Transparent);
                }

            }
        }

        /// <summary>
        /// Returns the pixel width of text as measured by MeasureCharacterRanges over the whole
        /// string in a 1000 by 1000 box: the right edge of the bounds plus one, truncated. For
        /// example a right edge of 52.4 gives 53. Text wider than the box wraps inside it, so the
        /// result stays at about 1001 or less. Text must not be null, since its Length is read.
        /// </summary>
        public static int MeasureDisplayStringWidth(Graphics graphics, string text,
                                                 Font font)
        {
            var stringFormat = new StringFormat();
            RectangleF layoutRect = new RectangleF(0, 0, 1000, 1000);
            CharacterRange[] characterRanges =
                { new CharacterRange(0, text.Length) };
            stringFormat.SetMeasurableCharacterRanges(characterRanges);
            layoutRect = graphics.MeasureCharacterRanges(text, font,
                                                 layoutRect, stringFormat)[0].GetBounds(graphics);
            return (int)(layoutRect.Right + 1.0f);
        }


        /// <summary>
        /// Display state of a check box; TriState means the node's descendant leaves are mixed.
        /// </summary>
        private enum CheckState { Checked, UnChecked, TriState }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // The cast throws InvalidCastException for any node that is not an ExtendedTreeNode.
            ExtendedTreeNode node = (ExtendedTreeNode)e.Node;

            // Clears the whole row with the back color before drawing; base.OnDrawNode is not
            // called, so DrawNode subscribers are not raised.
            using (SolidBrush backBrush = new SolidBrush(this.BackColor)) e.Graphics.FillRectangle(backBrush, e.Bounds);
            if (e.Node.IsVisible)
            {
                // Glyphs sit left of the text bounds: the 9 by 9 expand or collapse image spans
                // X-28 to X-19 and the 13 by 13 check box starts at X-15, so they don't overlap.
                if (e.Node.Nodes.Count > 0)
                {
                    if (e.Node.IsExpanded)
                    {
                        e.Graphics.DrawImage(Resources.collapse, e.Node.Bounds.X - 28, e.Node.Bounds.Y + 3, 9, 9);
                    }
                    else
                    {
                        e.Graphics.DrawImage(Resources.expand, e.Node.Bounds.X - 28, e.Node.Bounds.Y + 3, 9, 9);
                    }
                }

                if (node.IsCheckVisible)
                {
                    // The box shows the derived state, so a parent shows Checked or TriState from
                    // its children even when its own Checked value differs.
                    switch (GetCheckState(e.Node))
                    {
                        case CheckState.Checked:
                            e.Graphics.DrawImage(checkBoxChecked, e.Node.Bounds.X - 15, e.Node.Bounds.Y + 1, 13, 13);
                            break;
                        case CheckState.UnChecked:
                            e.Graphics.DrawImage(checkBoxUnchecked, e.Node.Bounds.X - 15, e.Node.Bounds.Y + 1, 13, 13);
                            break;

                        case CheckState.TriState:
                            e.Graphics.DrawImage(checkBoxTri, e.Node.Bounds.X - 15, e.Node.Bounds.Y + 1, 13, 13);
                            break;
                    }
                }

                Font nodeFont = e.Node.NodeFont;
                if (nodeFont == null) nodeFont = this.Font;

                Rectangle bounds = e.Node.Bounds;
                SizeF textSize = e.Graphics.MeasureString(e.Node.Text, nodeFont);
                Rectangle textRectangle = bounds;
                // Centers the text vertically in the row; for a row height of 18 and a font height
                // of 13 the offset is (18-13)/2 = 2, with integer division.
                textRectangle.Y = bounds.Y + (bounds.Height - nodeFont.Height) / 2;
                textRectangle.Size = new Size((int)Math.Round(textSize.Width), (int)Math.Round(textSize.Height));
                // Replaces the rounded MeasureString width with the MeasureCharacterRanges width,
                // which positions the highlight, the focus rectangle and the right image;
                // MeasureString only supplies the height.
                textRectangle.Width = MeasureDisplayStringWidth(e.Graphics, e.Node.Text, nodeFont);


                // The marked node gets a HotTrack fill behind white text in place of nForeColor,
                // whether or not the control is enabled.
                if (node == this.markedNode)
                {
                    e.Graphics.FillRectangle(SystemBrushes.HotTrack, textRectangle);
                    e.Graphics.DrawString(e.Node.Text, nodeFont, Brushes.White, textRectangle.X, textRectangle.Y);
                }
                else
                {
                    using (SolidBrush textBrush = new SolidBrush(nForeColor)) e.Graphics.DrawString(e.Node.Text, nodeFont, textBrush, textRectangle.X, textRectangle.Y);
                }

                // A dotted black rectangle is drawn over the measured text area of the focused
                // node.
                if ((e.State & TreeNodeStates.Focused) != 0)
                {
                    using (Pen focusPen = new Pen(Color.Black))
                    {
                        focusPen.DashStyle = DashStyle.Dot;
                        e.Graphics.DrawRectangle(focusPen, textRectangle);
                    }
                }

                if (node.RightImage != null)
                {
                    // The right image sits 2 pixels after the measured text and 1 pixel above its
                    // top, at the image's own size.
                    e.Graphics.DrawImage(node.RightImage, textRectangle.Right + 2, textRectangle.Y - 1, node.RightImage.Width, node.RightImage.Height);
                }

                if (node == this.markedNode)
                {
                    // The arrow is drawn last, 16 by 16 from X-32, so for the marked node it
                    // covers the expand glyph area but ends before the check box.
                    e.Graphics.DrawImage(Resources.arrowRight, e.Node.Bounds.X - 32, e.Node.Bounds.Y - 1, 16, 16);
                }
            }
        }

        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            // base.OnBeforeCheck, which raises BeforeCheck, is only called when the tree has no
            // root nodes, so while nodes exist BeforeCheck subscribers are not notified.
            if (this.Nodes.Count == 0)
            {
                base.OnBeforeCheck(e);
            }
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            // Skips AfterCheck raised by SetCheckStateRecursive's own assignments.
            if (this.disableOnAfterCheckEvents) return;

            // For a parent, the new value comes from its children, not from the value just
            // toggled: when all leaves are checked or they are mixed the subtree is unchecked, and
            // when all are unchecked it is checked. Example: child A checked and child B unchecked
            // give TriState, so the click clears the parent, A and B.
            if (e.Node.Nodes.Count > 0)
            {
                CheckState checkState = GetCheckState(e.Node);
                bool isChecked = false;

                switch (checkState)
                {
                    case CheckState.Checked:
                    case CheckState.TriState:
                        isChecked = false;
                        break;
                    case CheckState.UnChecked:
                        isChecked = true;
                        break;
                }
                SetCheckStateRecursive(e.Node, isChecked);
            }
            // AfterCheck is raised only for the clicked node, after its subtree is updated, and
            // the repaint redraws the derived states of its ancestors.
            base.OnAfterCheck(e);
            this.Invalidate();
        }

        /// <summary>
        /// Sets every node, root by root, to one value and repaints once; the loop cast needs
        /// ExtendedTreeNode roots.
        /// </summary>
        public void SetAllCheckStates(bool isChecked)
        {
            foreach (ExtendedTreeNode node in this.Nodes)
            {
                SetCheckStateRecursive(node, isChecked);
            }
            this.Invalidate();
        }

        /// <summary>
        /// Sets this node, then recurses depth-first into its children; the flag is raised only
        /// around each single assignment, so it is false between assignments and after the call.
        /// </summary>
        private void SetCheckStateRecursive(TreeNode node, bool isChecked)
        {
            this.disableOnAfterCheckEvents = true;
            node.Checked = isChecked;
            this.disableOnAfterCheckEvents = false;

            if (node.Nodes.Count != 0)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    SetCheckStateRecursive(childNode, isChecked);
                }
            }
        }

        /// <summary>
        /// A click on a non-root node repaints the whole tree, so the derived check glyphs of its
        /// ancestors update.
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);

            if(e.Node.Parent != null)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// A leaf maps its Checked value directly; a parent combines its children recursively, and
        /// a child subtree in TriState counts as both checked and unchecked. The continue
        /// statements inside the switch move to the next child. A parent has at least one child, so
        /// at least one flag gets set and the final throw is not reached.
        /// </summary>
        private CheckState GetCheckState(TreeNode node)
        {
            if (node.Nodes.Count > 0)
            {
                bool hasCheckedNodes = false;
                bool hasUnCheckedNodes = false;

                foreach (TreeNode childNode in node.Nodes)
                {
                    if (childNode.Nodes.Count != 0)
                    {
                        switch (GetCheckState(childNode))
                        {
                            case CheckState.Checked:
                                hasCheckedNodes = true;
                                continue;
                            case CheckState.UnChecked:
                                hasUnCheckedNodes = true;
                                continue;
                            case CheckState.TriState:
                                hasCheckedNodes = true;
                                hasUnCheckedNodes = true;
                                continue;
                        }
                    }
                    else
                    {
                        if (childNode.Checked)
                        {
                            hasCheckedNodes = true;
                        }
                        else
                        {
                            hasUnCheckedNodes = true;
                        }
                    }
                }

                if (hasCheckedNodes && hasUnCheckedNodes)
                {
                    return CheckState.TriState;
                }

                if (hasCheckedNodes && !hasUnCheckedNodes)
                {
                    return CheckState.Checked;
                }

                if (!hasCheckedNodes && hasUnCheckedNodes)
                {
                    return CheckState.UnChecked;
                }

                throw new InvalidProgramException("This shouldn´t happen!");

            }
            else
            {
                if (node.Checked)
                    return CheckState.Checked;
                else
                    return CheckState.UnChecked;
            }
        }

    }
}
