/*
 * Adds to the standard TreeNode an image shown on the right, a flag for hiding the check box, and
 * a stored default expand state. Changing either of the first two repaints the owning TreeView, if
 * the node has been added to one.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit
{
    public class ExtendedTreeNode : TreeNode
    {
        public ExtendedTreeNode(string text) : base(text)
        { }

        private Image rightImage;

        /// <summary>
        /// The setter always invalidates the attached TreeView, even when the same image is set
        /// again.
        /// </summary>
        public Image RightImage
        {
            get { return rightImage; }
            set
            {
                rightImage = value;
                if (base.TreeView != null)
                {
                    base.TreeView.Invalidate();
                }
            }
        }

        private bool isCheckVisible = true;

        public bool IsCheckVisible
        {
            get { return isCheckVisible; }
            // Returns early when the value does not change, so setting the same flag causes no
            // repaint.
            set
            {
                if (isCheckVisible == value)
                {
                    return;
                }
                isCheckVisible = value;
                if (base.TreeView != null)
                {
                    base.TreeView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Stored only; changing it does not expand, collapse or repaint the node.
        /// </summary>
        public bool DefaultExpandState { get; set; }
    }
}
