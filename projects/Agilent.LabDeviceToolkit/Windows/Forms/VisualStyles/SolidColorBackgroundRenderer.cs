/*
 * Paints a single colour as an IBackgroundRenderer, defaulting to SystemColors.Control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class SolidColorBackgroundRenderer : IBackgroundRenderer
    {
        private Color _backcolor;

        public SolidColorBackgroundRenderer() : this(SystemColors.Control)
        {
        }

        public SolidColorBackgroundRenderer(Color color)
        {
            _backcolor = color;
        }

        public Color BackColor
        {
            get { return _backcolor; }
            set { _backcolor = value; }
        }

        public void Render(Rectangle controlArea, Rectangle drawArea, int topOffset, Graphics surface)
        {
            Brush brush = new SolidBrush(_backcolor);

            // rendering only in view
            Rectangle paintRect = Rectangle.Intersect(controlArea, drawArea);
            surface.FillRectangle(brush, paintRect);

            brush.Dispose();
        }
    }
}
