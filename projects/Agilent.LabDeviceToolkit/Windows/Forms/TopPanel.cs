/*
 * Paints a panel with a diagonal gradient from LeftColor at the top left to RightColor at the
 * bottom right, optionally with rounded top corners of the given radius. Each property setter
 * invalidates the panel, so a change repaints without further calls.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class TopPanel : Panel
    {

        private Color mLeftColor = Color.White;
        private Color mRightColor = Color.FromArgb(199, 211, 247);

        private int mCornerRadius = 5;

        public TopPanel()
            : base()
        {
            
        }

        #region " Interfaces "

        public Color LeftColor
        {
            get
            {
                return mLeftColor;
            }
            set
            {
                mLeftColor = value;
                this.Invalidate();
            }
        }


        public Color RightColor
        {
            get
            {
                return mRightColor;
            }
            set
            {
                mRightColor = value;
                this.Invalidate();
            }
        }

        public int Radius
        {
            get
            {
                return mCornerRadius;
            }
            set
            {
                mCornerRadius = value;
                this.Invalidate();
            }

        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paint runs first, so the gradient is drawn over it.
            base.OnPaint(e);

            float x = 0;
            float y = 0;
            float width = this.Width;
            float height = this.Height;
            float r = this.mCornerRadius;
            LinearGradientBrush brush = new LinearGradientBrush(new PointF(0.0F, 0.0F), new Point(this.Width, this.Height), mLeftColor, mRightColor);
            Graphics g = e.Graphics;
            // A positive radius fills a path with rounded top corners and square bottom corners;
            // zero or less fills the whole rectangle. Example: a panel 200 by 30 with radius 5 has
            // a top edge from x 5 to x 190 and its right corner arc in the 10 by 10 box at (190,
            // 0).
            if (r > 0)
            {
                GraphicsPath gp = new GraphicsPath();
                gp.AddLine(x + r, y, x + width - r * 2, y); // Line
                gp.AddArc(x + width - r * 2, y, r * 2, r * 2, 270, 90); // Corner
                gp.AddLine(x + width, y + r, x + width, y + height - r); //Line
                gp.AddLine(x + width, y + height, x + r, y + height); //Line
                gp.AddLine(x, y + height, x, y + r); //Line
                gp.AddArc(x, y, r * 2, r * 2, 180, 90); //Corner
                gp.CloseFigure();
                g.FillPath(brush, gp);
                gp.Dispose();
            }
            else
            {
                g.FillRectangle(brush, x, y, width, height);
            }
            brush.Dispose();

        }
    }
}
