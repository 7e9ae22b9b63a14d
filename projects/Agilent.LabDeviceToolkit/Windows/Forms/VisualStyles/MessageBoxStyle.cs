/*
 * Declares a class whose only member is a private background color field.
 */
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class MessageBoxStyle
    {
        private Color _backColor;
    }
}
