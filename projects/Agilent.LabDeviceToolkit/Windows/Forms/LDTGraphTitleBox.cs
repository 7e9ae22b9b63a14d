/*
 * A top-docked panel that shows a caption in a bordered, centered Label with ellipsis truncation,
 * which fills the panel's padded area. The panel stays hidden until Caption is set to a non-empty
 * string, and it recomputes its height from the label's preferred height each time Caption
 * changes. It follows its parent through ParentChanged and listens to the parent's ControlAdded,
 * sending itself to the back of the z-order each time. WinForms docks the rearmost control first,
 * so this box takes the top edge ahead of any other top-docked siblings.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Title bar than can be placed at the top of an LDT Graph unit.
    /// </summary>
    public class LDTGraphTitleBox : Panel
    {
        #region Private Variables

        private Label mLabel;
        /// <summary>
        /// Kept in fields so the getters return the last value set; the constructor copies both
        /// values into the label.
        /// </summary>
        private Color mCaptionBackColor = SystemColors.ActiveCaption;
        private Color mCaptionForeColor = SystemColors.ActiveCaptionText;
        private Control mParentControl;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an instance of the Title Bar
        /// </summary>
        public LDTGraphTitleBox()
            : base()
        {
            this.Visible = false;
            this.Padding = new Padding(3);
            this.Dock = DockStyle.Top;
            this.AutoSize = false;

            mLabel = new Label();
            mLabel.AutoEllipsis = true;
            mLabel.BackColor = mCaptionBackColor;
            mLabel.ForeColor = mCaptionForeColor;
            mLabel.TextAlign = ContentAlignment.MiddleCenter;
            mLabel.AutoSize = false;
            mLabel.Text = null;
            mLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            mLabel.Dock = DockStyle.Fill;

            // The height is PreferredHeight plus 2 plus the top and bottom padding; with a
            // preferred height of 13 and Padding 3, this gives 13 + 2 + 3 + 3 = 21.
            this.ClientSize = new Size(this.ClientSize.Width, mLabel.PreferredHeight + 2 + this.Padding.Top + this.Padding.Bottom);

            this.Controls.Add(mLabel);
            this.ParentChanged += new EventHandler(LDTGraphTitleBox_ParentChanged);
        }

        private void LDTGraphTitleBox_ParentChanged(object sender, EventArgs e)
        {
            // Detach from the previous parent first, so that parent no longer calls back into this
            // box after the move.
            if (mParentControl != null)
            {
                mParentControl.ControlAdded -= new ControlEventHandler(Parent_ControlAdded);
            }
            mParentControl = this.Parent;
            if (this.Parent != null)
            {
                // The handler is moved from the old parent to the new one on every reparent.
                this.Parent.ControlAdded += new ControlEventHandler(Parent_ControlAdded);
                this.SendToBack();
            }
        }

        /// <summary>
        /// Runs after any sibling is added, so a control added later cannot end up behind this box
        /// and dock above it.
        /// </summary>
        private void Parent_ControlAdded(object sender, ControlEventArgs e)
        {
            this.SendToBack();
        }
        #endregion

        #region Caption

        /// <summary>
        /// Gets and sets the caption
        /// </summary>
        public string Caption
        {
            get
            {
                return mLabel.Text;
            }
            set
            {
                mLabel.Text = value;
                this.ClientSize = new Size(this.ClientSize.Width, mLabel.PreferredHeight + 2 + this.Padding.Top + this.Padding.Bottom);
                // Null and empty both hide the box; the height is still recomputed, so it is
                // already correct when the box is shown.
                this.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Gets or sets the caption editor's BackColor.
        /// </summary>
        public Color CaptionBackColor
        {
            get
            {
                return mCaptionBackColor;
            }
            set
            {
                mCaptionBackColor = value;
                // Pushed to the label at once, so the new color shows without any further call.
                mLabel.BackColor = mCaptionBackColor;
            }
        }

        /// <summary>
        /// Gets or sets the caption editor's ForeColor.
        /// </summary>
        public Color CaptionForeColor
        {
            get
            {
                return mCaptionForeColor;
            }
            set
            {
                mCaptionForeColor = value;
                // Applied to the label immediately, as CaptionBackColor is.
                mLabel.ForeColor = mCaptionForeColor;
            }
        }
        #endregion
    }
}
