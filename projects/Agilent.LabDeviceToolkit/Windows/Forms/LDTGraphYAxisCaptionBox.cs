/*
 * A top-docked panel holding a left-docked, auto-sized Label for the Y-axis caption, hidden until
 * a non-empty caption is set. Whenever its parent changes or gains a control, CorrectDockingOrder
 * sends this box to the back and then sends the first LDTGraphTitleBox among the parent's controls
 * behind it. Because WinForms docks the rearmost control first, the title box ends up at the very
 * top and this box directly beneath it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Caption Editor used with the LDTGraph controls
    /// </summary>
    public class LDTGraphYAxisCaptionBox : Panel
    {
        #region Private Variables

        private Label mLabel;
        private Control mParent;

        #endregion

        #region Constructor

        public LDTGraphYAxisCaptionBox()
            : base()
        {
            this.Visible = false;
            this.Padding = new Padding(3, 1, 3, 1);
            this.Margin = new Padding(0);
            this.Dock = DockStyle.Top;
            this.AutoSize = false;
            this.MinimumSize = new Size(1, 1);

            this.mLabel = new Label();
            this.mLabel.AutoEllipsis = true;
            this.mLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.mLabel.AutoSize = true;
            this.mLabel.Text = null;
            this.mLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mLabel.Dock = DockStyle.Left;

            this.Controls.Add(this.mLabel);

            // The height is fixed once, here, from the label's auto-sized height plus 1 + 1
            // padding, for example 13 + 1 + 1 = 15; later Caption changes do not recompute it.
            this.Height = this.mLabel.Height + this.Padding.Top + this.Padding.Bottom;

            this.ParentChanged += new EventHandler(LDTGraphYAxisCaptionBox_ParentChanged);
        }

        void LDTGraphYAxisCaptionBox_ParentChanged(object sender, EventArgs e)
        {
            if (this.mParent != null)
            {
                // Unhook the old parent before hooking the new one, so only the current parent
                // triggers reordering.
                this.mParent.ControlAdded -= new ControlEventHandler(Parent_ControlAdded);
            }
            this.mParent = this.Parent;
            if (this.Parent != null)
            {
                this.Parent.ControlAdded += new ControlEventHandler(Parent_ControlAdded);
                this.CorrectDockingOrder();
            }
        }

        void Parent_ControlAdded(object sender, ControlEventArgs e)
        {
            this.CorrectDockingOrder();
        }

        private void CorrectDockingOrder()
        {
            if (this.Parent != null)
            {
                // The order matters: this box goes to the back first, then the title box goes
                // behind it; reversing the two calls would dock this box above the title.
                this.SendToBack();

                foreach (Object obj in this.Parent.Controls)
                {
                    LDTGraphTitleBox titleBar = obj as LDTGraphTitleBox;
                    if (titleBar != null)
                    {
                        titleBar.SendToBack();
                        // Only the first title box found is moved.
                        break;
                    }
                }
            }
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
                // Null or empty text hides the box.
                this.Visible = !string.IsNullOrEmpty(value);
            }
        }
        #endregion
    }
}
