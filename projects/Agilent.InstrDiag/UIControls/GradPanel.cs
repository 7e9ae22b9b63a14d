/*
 * Replaces the panel's background painting with a linear gradient over the client area. Each of
 * the three properties invalidates the panel, so a change is repainted at once, and double
 * buffering keeps the repaint from flickering. Until the properties are changed, the panel fades
 * from white to light grey, top to bottom.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// A panel that paints a linear gradient from GradCol1 to GradCol2 instead of its BackColor.
    /// </summary>
    public class GradPanel : Panel
    {
        private Color colorFrom = Color.White;
        private Color colorTo = Color.LightGray;
        private LinearGradientMode mode = LinearGradientMode.Vertical;

        public GradPanel()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// Constructor for the designer: it adds the panel to the container so that the panel is
        /// disposed with it.
        /// </summary>
        public GradPanel(IContainer container) : this()
        {
            container.Add(this);
        }

        public Color GradCol1
        {
            get { return colorFrom; }
            set { colorFrom = value; Invalidate(); }
        }

        public Color GradCol2
        {
            get { return colorTo; }
            set { colorTo = value; Invalidate(); }
        }

        public LinearGradientMode GradientMode
        {
            get { return mode; }
            set { mode = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // A client area of zero width or height, e.g. a collapsed panel, is skipped, because
            // LinearGradientBrush throws on an empty rectangle.
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
            {
                return;
            }
            // A new brush is made and disposed for every paint. The base background painting is
            // not called, so BackColor is never drawn.
            using (Brush brush = new LinearGradientBrush(ClientRectangle, colorFrom, colorTo, mode))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
