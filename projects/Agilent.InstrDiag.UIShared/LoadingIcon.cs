/*
 * Draws a ring of twelve dots that appears to turn. A timer runs only while the control is
 * visible; each tick moves a step counter and repaints. Each paint fades the dots by their
 * distance from that step, so the brightest dot travels round the ring.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIShared
{
    /// <summary>
    /// A busy sign: a ring of dots that turns while the control is visible.
    /// </summary>
    public class LoadingIcon : Control
    {
        public enum StyleType
        {
            Default,
            Small
        }

        private const int Dots = 12;
        /// <summary>
        /// This is a WinForms timer, so Tick runs on the UI thread; at 80 ms per step, a full turn
        /// of 12 dots takes 960 ms.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 80 };
        private int step;

        public LoadingIcon()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Size = new Size(64, 64);
            timer.Tick += (s, e) =>
            {
                step = (step + 1) % Dots;
                Invalidate();
            };
            Style = StyleType.Default;
        }

        public StyleType Style { get; set; }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Both this and OnHandleCreated set the timer from Visible, so hiding the control
            // stops the repaints.
            timer.Enabled = Visible;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            timer.Enabled = Visible;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float radius = Math.Min(Width, Height) / 2f;
            // For the default 64 by 64 size, radius is 32, giving dots 8 wide for Default or 6.4
            // wide for Small.
            float dot = Style == StyleType.Small ? radius / 5 : radius / 4;
            PointF center = new PointF(Width / 2f, Height / 2f);
            for (int i = 0; i < Dots; i++)
            {
                double angle = 2 * Math.PI * i / Dots;
                // In integer maths, the dot at step gets 255*1/12 = 21 and the dot before it gets
                // 255*12/12 = 255; with step 0, dot 11 is opaque and dot 0 is the faintest.
                int alpha = 255 * ((i - step + Dots) % Dots + 1) / Dots;
                using (Brush brush = new SolidBrush(Color.FromArgb(alpha, AgilentUIColor.AgilentBlue)))
                {
                    // Dot centres lie on a circle of radius minus dot, which keeps each dot inside
                    // the control; subtracting half a dot turns the centre into FillEllipse's
                    // top-left corner.
                    float x = center.X + (float)Math.Cos(angle) * (radius - dot) - dot / 2;
                    float y = center.Y + (float)Math.Sin(angle) * (radius - dot) - dot / 2;
                    e.Graphics.FillEllipse(brush, x, y, dot, dot);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
