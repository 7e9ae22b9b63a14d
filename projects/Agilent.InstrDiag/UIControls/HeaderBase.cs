using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    /// <summary>
    /// Base of the headers shown as tree nodes: a fixed-height strip in the header colour.
    /// </summary>
    public class HeaderBase : UserControl
    {
        public HeaderBase()
        {
            Height = 40;
            BackColor = Color.WhiteSmoke;
        }
    }
}
