/*
 * A transparent, double-buffered control that, while Active, is visible and cycles through
 * equal-width frames cut from one strip image. On each timer tick it draws the current frame,
 * scaled, at Offset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// A busy sign: while Active it shows the sections of Image (a strip of frames, each
    /// ImageSectionWidth wide) one after the other, one every AnimationSpeed milliseconds.
    /// </summary>
    public class Hourglass : Control
    {
        private readonly Timer timer = new Timer();
        private int frame;

        public Hourglass()
        {
            // SupportsTransparentBackColor must be set before the back colour is made transparent,
            // or that colour is not accepted.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            ImageSectionWidth = 96;
            ScaleFactor = 1m;
            timer.Interval = 150;
            timer.Tick += (s, e) =>
            {
                frame++;
                Invalidate();
            };
        }

        public Image Image { get; set; }

        public int ImageSectionWidth { get; set; }

        public Point Offset { get; set; }

        public decimal ScaleFactor { get; set; }

        public int AnimationSpeed
        {
            get { return timer.Interval; }
            // Held at 1 ms or more, since the timer accepts no interval of zero or below.
            set { timer.Interval = Math.Max(1, value); }
        }

        public bool Active
        {
            get { return timer.Enabled; }
            set
            {
                timer.Enabled = value;
                Visible = value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Without a whole frame nothing is drawn, which also keeps frames below from being
            // zero in the division and modulo.
            if (Image == null || ImageSectionWidth <= 0 || Image.Width < ImageSectionWidth)
            {
                return;
            }
            int frames = Image.Width / ImageSectionWidth;
            // For a 480-pixel strip with 96-pixel sections there are 5 frames, so frame 7 draws
            // the section starting at x 192 (7 % 5 = 2).
            Rectangle source = new Rectangle((frame % frames) * ImageSectionWidth, 0, ImageSectionWidth, Image.Height);
            // Scaled sizes are cut to whole pixels, so a factor of 1.5 on a 96-wide frame gives
            // 144.
            Rectangle target = new Rectangle(Offset.X, Offset.Y, (int)(ImageSectionWidth * ScaleFactor), (int)(Image.Height * ScaleFactor));
            e.Graphics.DrawImage(Image, target, source, GraphicsUnit.Pixel);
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
