/*
 * Paints a group box's inner area in a solid color directly onto its window, outside a Paint
 * handler, using a rectangle derived from its display rectangle, padding and font.
 */
using System.Windows.Forms;
using System;
using System.Drawing;


namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class RenderHelpers
    {

        public static Rectangle GetFillRectangle(GroupBox groupBox)
        {
            // Half the font height, rounded up (13 gives 7). It is subtracted from the top and
            // added to the height, which extends the area upward by that much.
            int height = (int) Math.Ceiling(groupBox.Font.Height / 2d);
            // Grows DisplayRectangle by the padding, then insets 2 pixels on each side, hence the
            // -4 in width and height.
            return new Rectangle(
                groupBox.DisplayRectangle.Left - groupBox.Padding.Left + 2,
                groupBox.DisplayRectangle.Top - groupBox.Padding.Top + 2 - height,
                groupBox.DisplayRectangle.Width + groupBox.Padding.Left + groupBox.Padding.Right - 4,
                groupBox.DisplayRectangle.Height + groupBox.Padding.Top + groupBox.Padding.Bottom - 4 + height);
        }

        public static void FillBackground(GroupBox groupBox, Color fillColor)
        {
            // Without a window handle there is nothing to draw on, so the call does nothing.
            if (groupBox.IsHandleCreated)
            {
                // The Graphics and the brush are both disposed when the fill completes.
                using (Graphics g = Graphics.FromHwnd(groupBox.Handle))
                using (SolidBrush brush = new SolidBrush(fillColor))
                    g.FillRectangle(brush, GetFillRectangle(groupBox));
            }
        }
    }
}
