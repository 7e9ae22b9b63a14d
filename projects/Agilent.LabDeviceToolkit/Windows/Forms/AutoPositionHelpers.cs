/*
 * Fits a text into a control's width by cutting characters and adding an ellipsis, and puts the
 * full text into the tooltip when it was cut.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    class AutoPositionHelpers
    {
        public static void RenderControlText(string text, string toolTip, Size controlSize, Control control1, ToolTip toolTip1)
        {
            control1.Text = text;
            Size textSize = TextRenderer.MeasureText(control1.Text, control1.Font);

            if (controlSize.Width < textSize.Width + 20)
            {
                // Characters are removed one at a time and the rest is measured with "..."
                // appended, until it fits inside a 20-pixel margin or nothing is left.
                while (control1.Text.Length > 0 && controlSize.Width < textSize.Width + 20)
                {
                    control1.Text = control1.Text.Remove(control1.Text.Length - 1);
                    textSize = TextRenderer.MeasureText(control1.Text + "...", control1.Font);
                }
                control1.Text = control1.Text + "...";

                toolTip1.SetToolTip(control1, text + "\r\n(" + toolTip + ")");
            }
            else
            {
                toolTip1.SetToolTip(control1, toolTip);
            }
        }
    }
}
