using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// Panel control with border
    /// </summary>
    public partial class BorderedPanel : System.Windows.Forms.Panel
    {
        // Enum to identify which side of the panel to draw the border on
        public enum BorderPositionType { All, Left, Top, Right, Bottom }

        /// <summary>
        /// Defaults to Adjust, set in the constructor.
        /// </summary>
        private Border3DStyle borderStyle;

        /// <summary>
        /// Specifies sides of the bordered panel to display the border.
        /// </summary>
        private BorderPositionType borderPosition;

        /// <summary>
        /// Border of the panel.
        /// </summary>
        public Border3DStyle BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                // Invalidate(true) repaints child controls too, so the new border shows at once.
                Invalidate(true);
            }
        }

        /// <summary>
        /// Which side of the panel to display the border.
        /// </summary>
        public BorderPositionType BorderPosition
        {
            get { return borderPosition; }
            set
            {
                borderPosition = value;
                Invalidate(true);
            }
        }

        // Constructor
        public BorderedPanel()
        {
            InitializeComponent();
            borderStyle = Border3DStyle.Adjust;
            borderPosition = BorderPositionType.All;
            ResizeRedraw = true;
        }

        // Overridden the Control.OnPaint method to draw the custom border
        protected override void OnPaint(PaintEventArgs pe)
        {
            // The base paints first so the border is drawn over the background.
            base.OnPaint(pe);

            // Set the border's width inside the client area.  If a value of 3 is used then the
            //  border will be drawn centered on the outside of the panel.
            const int BORDER_WIDTH = 1;

            // All draws round the whole client rectangle; each other value draws a strip
            // BORDER_WIDTH thick along one edge, e.g. Top on a 200x50 client draws (0, 0, 200, 1).
            switch (borderPosition)
            {
                case (BorderPositionType.All):
                    // Draw a 3D border
                    ControlPaint.DrawBorder3D(pe.Graphics, ClientRectangle, borderStyle);
                    break;

                case (BorderPositionType.Left):
                    // Draw a 3D border
                    ControlPaint.DrawBorder3D(pe.Graphics, new Rectangle(ClientRectangle.Left, ClientRectangle.Top, BORDER_WIDTH, ClientRectangle.Height), borderStyle);
                    break;

                case (BorderPositionType.Top):
                    // Draw a 3D border
                    ControlPaint.DrawBorder3D(pe.Graphics, new Rectangle(ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width, BORDER_WIDTH), borderStyle);
                    break;

                case (BorderPositionType.Right):
                    // Draw a 3D border
                    ControlPaint.DrawBorder3D(pe.Graphics, new Rectangle(ClientRectangle.Right - BORDER_WIDTH, ClientRectangle.Top, BORDER_WIDTH, ClientRectangle.Height), borderStyle);
                    // Right minus the width keeps the strip inside the client area: x = 199 for a
                    // 200-wide client.
                    break;

                case (BorderPositionType.Bottom):
                    // Draw a 3D border
                    ControlPaint.DrawBorder3D(pe.Graphics, new Rectangle(ClientRectangle.Left, ClientRectangle.Bottom - BORDER_WIDTH, ClientRectangle.Width, BORDER_WIDTH), borderStyle);
                    break;
            }
        }
    }
}
