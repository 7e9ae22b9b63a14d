/*
 * Draws a four-row shadow band just under a vertical offset, fading from opaque gray to
 * transparent gray, and paints only where the band meets the area being redrawn.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class LdtUnderShadowBackgroundRenderer : IBackgroundRenderer
    {
        public LdtUnderShadowBackgroundRenderer()
        {
        }

        #region Implementation of IBackgroundRenderer

        public void Render(Rectangle controlArea, Rectangle drawArea, int topOffset, Graphics surface)
        {
            Color cTop = Color.FromArgb(128, 128, 128);
            Color cBottom = Color.FromArgb(0, 128, 128, 128);
            // The band starts one row above controlArea.Y + topOffset. For example, Y = 0 and
            // topOffset = 20 give rows 19 through 22 across the full control width.
            Rectangle rConstraint = new Rectangle(controlArea.X, controlArea.Y +topOffset -1, controlArea.Width, 4);
            // A 90-degree angle runs the gradient downward, so the top row is the darkest.
            LinearGradientBrush gradientBrush = new LinearGradientBrush(rConstraint, cTop, cBottom, 90f);
            Rectangle rFill = Rectangle.Intersect(rConstraint, drawArea);
            // When the redraw area misses the band, nothing is filled. The brush is still disposed
            // below.
            if (!rFill.IsEmpty)
            {
                surface.FillRectangle(gradientBrush, rFill);
            }
            gradientBrush.Dispose();
        }

        #endregion
    }
        
}
