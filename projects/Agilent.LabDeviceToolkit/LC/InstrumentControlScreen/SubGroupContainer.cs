/*
 * Frames a ControlGroup inside a bordered panel under a title label and sizes itself to fit it.
 * SetContent stores the group, copies its title and border style, docks it into the inner content
 * panel, and then recomputes the container's size through GetPreferredSize. SetGroupBorderStyle
 * chooses the BorderedPanel style, side and padding that the size calculation reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UIControls;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// User control that contains a subgroup (of controls) with a border and a title
    /// </summary>
    public partial class SubGroupContainer : UserControl
    {
        private ControlGroup content;
        private System.Windows.Forms.Label titleLabel;
        private BorderedPanel borderPanel;
        private Panel contentPanel;

        /// <summary>
        /// Title associated with the subgroup
        /// </summary>
        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        public Border3DStyle BorderStyle
        {
            get { return borderPanel.BorderStyle; }
            set { borderPanel.BorderStyle = value; }
        }

        public SubGroupContainer()
        {
            InitializeComponent();

            titleLabel.Text = string.Empty;

            BackColor = Color.Transparent;
            contentPanel.BackColor = BackColor;
            borderPanel.BackColor = BackColor;

            Padding = new Padding(0, 0, 0, 0);
            borderPanel.Padding = new Padding(2, 6, 2, 2); // Left + 2, Top + 6, Bottom + 2, Right + 2
            // The border panel starts 6 pixels down and, anchored on all four sides, keeps its
            // gaps to the container's edges when the container is resized.
            borderPanel.Location = new Point(0, 6);
            borderPanel.Size = new Size(Width - 2 * borderPanel.Left, Height - borderPanel.Top - 2);
            borderPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            contentPanel.Parent = borderPanel;
            contentPanel.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Add content to the grouping. 
        /// </summary>
        public void SetContent(ControlGroup group)
        {
            content = group;
            // This first size is computed before the title and padding change; the ctrl_Resize
            // call at the end recomputes it with both in place.
            Size = GetPreferredSize(Size);
            titleLabel.Text = group.Title;
            // Must follow the title assignment, because the None style picks its look from whether
            // Title is empty.
            SetGroupBorderStyle(group.SubGroupBorderStyle);
            content.Dock = DockStyle.Fill;
            content.Resize += ctrl_Resize;
            contentPanel.Controls.Add(content);

            // this is passed as sender because ctrl_Resize acts only when the sender is a
            // SubGroupContainer.
            ctrl_Resize(this, new EventArgs());
        }

        /// <summary>
        /// Returns the preferred size of the container, based on its title and content
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (content != null)
            {
                // otherwise the width may be too small, name will be cut off.
                int titleWidth = TextRenderer.MeasureText(titleLabel.Text, titleLabel.Font, titleLabel.ClientSize, TextFormatFlags.SingleLine).Width + titleLabel.Left + titleLabel.Margin.Horizontal + 3;
                // Width is the larger of the title's measured width plus offsets and the content
                // width plus this allowance. Height adds padding, the border panel's top and 6.
                // Example with Flat padding (2,6,2,2), panel at (0,6) and content 150x80: width
                // max(titleWidth, 14+150)=164, height 8+6+80+6=100.
                int groupBorderWidth = 10 + borderPanel.Padding.Horizontal + borderPanel.Left;

                return new Size(Math.Max(titleWidth, groupBorderWidth + content.PreferredSize.Width),
                    borderPanel.Padding.Vertical + borderPanel.Top + content.PreferredSize.Height + 6);
            }
            else
                return base.GetPreferredSize(proposedSize);
        }

        /// <summary>
        /// Set the border of the grouping (None, Raised, ...).
        /// </summary>
        public void SetGroupBorderStyle(ControlGroup.GroupBorderStyle groupBorderStyle)
        {
            // The side is reset to All first so a Top-only border from an earlier None call does
            // not carry over; values outside the four cases keep the previous style and padding.
            borderPanel.BorderPosition = BorderedPanel.BorderPositionType.All;
            switch (groupBorderStyle)
            {
                case (ControlGroup.GroupBorderStyle.None):
                    // With no title, a None group gets Border3DStyle.Adjust; with a title, an
                    // etched line is drawn along the top only. In both cases the horizontal and
                    // bottom padding drop to zero.
                    if (string.IsNullOrEmpty(Title))
                    {
                        borderPanel.BorderStyle = Border3DStyle.Adjust;
                    }
                    else
                    {
                        borderPanel.BorderStyle = Border3DStyle.Etched;
                        borderPanel.BorderPosition = BorderedPanel.BorderPositionType.Top;
                    }
                    borderPanel.Padding = new Padding(0, 6, 0, 0);
                    break;
                case (ControlGroup.GroupBorderStyle.Flat):
                    borderPanel.BorderStyle = Border3DStyle.Flat;
                    borderPanel.Padding = new Padding(2, 6, 2, 2);
                    break;
                case (ControlGroup.GroupBorderStyle.Sunken):
                    borderPanel.BorderStyle = Border3DStyle.Etched;
                    borderPanel.Padding = new Padding(2, 6, 2, 2);
                    break;
                case (ControlGroup.GroupBorderStyle.Raised):
                    borderPanel.BorderStyle = Border3DStyle.Bump;
                    borderPanel.Padding = new Padding(2, 6, 2, 2);
                    break;
            }
        }

        /// <summary>
        /// On resize of the control, change the size of this container to reflect the minimum size
        /// of it's contents.
        /// </summary>
        private void ctrl_Resize(object sender, EventArgs e)
        {
            SubGroupContainer ctrl = sender as SubGroupContainer;
            if (ctrl == null) return;

            Size = GetPreferredSize(Size);
        }
    }
}
