/*
 * A PictureBox that draws its image and background with high-quality bicubic interpolation, which
 * smooths images drawn at a scaled size.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Agilent.InstrDiag.View.CustomControls
{
    public class PictureBoxWithInterpolation : PictureBox
    {

        protected override void OnPaint(PaintEventArgs paintEventArgs)
        {
            // Set before the base call so the base drawing uses it.
            paintEventArgs.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            base.OnPaint(paintEventArgs);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            pevent.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            base.OnPaintBackground(pevent);
        }

    }
}
