/*
 * Draws a horizontal calibration gauge with nested coloured tolerance bands and an optional thin
 * black cursor. Setting Value stores the new position and asks for a repaint, and the cursor
 * position is worked out from it in OnPaint.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class CalibrationBar : UserControl
    {
        private float value = 0;
        /// <summary>
        /// Only code in the same assembly can hide the cursor, and the bands are drawn either way.
        /// </summary>
        public bool SliderVisible { get; internal set; } = true;

        public CalibrationBar()
        {

        }

        public float Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                // Invalidate queues a repaint, so the cursor moves on the next paint rather than
                // at once.
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The upper third stays unpainted by the bands, so only the cursor shows there.
            int top = Height / 3;
            SolidBrush cursorBrush = new SolidBrush(Color.Black);
            SolidBrush redBrush = new SolidBrush(Color.Red);
            SolidBrush yellowBrush = new SolidBrush(Color.Yellow);
            SolidBrush greenBrush = new SolidBrush(Color.Lime);
            g.FillRectangle(redBrush, new Rectangle(0, top, Width, Height - top));
            // Bands are painted from widest to narrowest so each one covers the one before. Yellow
            // spans the middle half, from Width/4 to 3·Width/4, and green spans the central tenth,
            // from 0.45·Width to 0.55·Width.
            g.FillRectangle(yellowBrush, new RectangleF(Width / 4, top, Width / 2, Height - top));
            g.FillRectangle(greenBrush, new RectangleF(Width / 10f * 4.5f, top, Width / 10f, Height - top));

            if (SliderVisible)
            {
                // Maps a value from -1 to 1 onto 0 to Width. For example, with Width 200 a value
                // of 0 gives x = 100, inside the green band, and a value of 1 gives 200.
                float x = (value + 1) / 2 * Width;
                // Only the right edge is clamped: at x = 200 the 2-pixel cursor would be drawn
                // past the control, so it is pulled back to 198.
                if (x > Width - 2) x = Width - 2;
                g.FillRectangle(cursorBrush, new RectangleF(x, 0, 2, Height));
            }
            cursorBrush.Dispose();
            redBrush.Dispose();
            yellowBrush.Dispose();
            greenBrush.Dispose();
        }
    }
}
