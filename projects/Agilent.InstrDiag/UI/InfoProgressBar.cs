/*
 * A progress bar that paints itself. It draws the track, then a fill scaled to Value over Maximum,
 * using the visual-style renderer when supported and a light-blue brush otherwise. On top it draws
 * centred text: either the value with a percent sign or CustomText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    internal class InfoProgressBar : System.Windows.Forms.ProgressBar
    {
        private ProgressBarDisplayText displayStyle;
        private string customText;

        /// <summary>
        /// Specifies whether the progress bar displays custom text, progress percentage, or no text.
        /// </summary>
        public ProgressBarDisplayText DisplayStyle
        {
            get { return displayStyle; }
            set { displayStyle = value; }
        }

        /// <summary>
        /// Represents the text displayed in the progress bar.
        /// </summary>
        public string CustomText
        {
            get { return customText; }
            set { customText = value; }
        }

        public InfoProgressBar()
        {
            // UserPaint routes all drawing through OnPaint instead of the native control, and the
            // double-buffering flags keep the full repaint from flickering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Value = 0;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            Rectangle rectangle = this.ClientRectangle;
            Graphics graphics = e.Graphics;
            if (System.Windows.Forms.ProgressBarRenderer.IsSupported)
            {
                System.Windows.Forms.ProgressBarRenderer.DrawHorizontalBar(graphics, rectangle);
            }

            // Shrinks the area by one pixel per side, so the fill sits inside the track border.
            rectangle.Inflate(-1, -1);

            // At zero there is no fill, only the track and text.
            if ((Value > 0))
            {
                // The fill width is a fraction of the inner width. For example, Value 30, Maximum
                // 100 and an inner width of 200 give 0.3 × 200 = 60 pixels.
                Rectangle fillRectangle = new Rectangle(rectangle.X, rectangle.Y, (int)Math.Round((float)((float)Value / (float)Maximum) * rectangle.Width), rectangle.Height);
                if (System.Windows.Forms.ProgressBarRenderer.IsSupported)
                {
                    System.Windows.Forms.ProgressBarRenderer.DrawHorizontalChunks(graphics, fillRectangle);
                }
                else
                {
                    using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.LightBlue))
                    {
                        graphics.FillRectangle(brush, fillRectangle);
                    }
                }
            }

            // Percentage style appends a char to the value, so 45 gives "45%". Every other style
            // draws CustomText.
            string drawText = (DisplayStyle == ProgressBarDisplayText.Percentage) ? Value.ToString() + '%' : CustomText;
            // Text is centred using the size measured with the system default font, which is
            // also the font it is drawn with.
            SizeF len = graphics.MeasureString(drawText, System.Drawing.SystemFonts.DefaultFont);
            // Width / 2 is integer division before the float subtraction. For example, Width 200
            // and a text width of 40 give x = 80.
            Point location = new System.Drawing.Point(Convert.ToInt32(((Width / 2) - len.Width / 2)), Convert.ToInt32((Height / 2) - (len.Height / 2)));
            graphics.DrawString(drawText, System.Drawing.SystemFonts.DefaultFont, System.Drawing.Brushes.Black, location);
        }
    }
}
