/*
 * Fills a background area with a linear gradient between two colours at a given angle, as one
 * IBackgroundRenderer. With the default constructor both colours are SystemColors.Control, so the
 * result looks solid until the colours are changed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class GradientBackgroundRenderer : IBackgroundRenderer
    {
        private Color _gradientStartColor;
        private Color _gradientEndColor;
        private float _angle;

        public GradientBackgroundRenderer() : this(SystemColors.Control, SystemColors.Control, 0)
        {
        }

        public GradientBackgroundRenderer(Color gradientStart, Color gradientEnd) : this(gradientStart, gradientEnd, 0)
        {
        }

        public GradientBackgroundRenderer(Color gradientStart, Color gradientEnd, float angle)
        {
            _gradientStartColor = gradientStart;
            _gradientEndColor = gradientEnd;
            _angle = angle;
        }

        public Color GradientStartColor
        {
            set { _gradientStartColor = value; }
            get { return _gradientStartColor; }
        }

        public Color GradientEndColor
        {
            set { _gradientEndColor = value; }
            get { return _gradientEndColor; }
        }

        public void Render(Rectangle controlArea, Rectangle drawArea, int topOffset, Graphics surface)
        {
            // The brush is built over the whole control area while only drawArea is filled, so a
            // partial repaint continues the same gradient instead of restarting it. An angle of 0
            // runs from start to end colour left to right.
            Brush brush = new LinearGradientBrush(controlArea, _gradientStartColor, _gradientEndColor, _angle);

            surface.FillRectangle(brush, drawArea);

            brush.Dispose();
        }
    }
}
