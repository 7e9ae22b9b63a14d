/*
 * Draws a push button in the current Windows visual style through ButtonRenderer. The whole
 * controlArea is drawn for the given state, and drawArea is not used.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class WindowsButtonRenderer : IButtonRenderer
    {
        #region IButtonRenderer Members

        public void Render(Rectangle controlArea, Rectangle drawArea, PushButtonState state, Graphics surface)
        {
            ButtonRenderer.DrawButton(surface, controlArea, state);
        }

        #endregion
    }
}
