/*
 * Warning panel shown instead of the mapping editor for local accounts; it always reports its
 * current size as preferred, so layout keeps its designed size.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Controller.AuthProvider.NT
{
    public partial class NotInDomainMessage : UserControl
    {
        public NotInDomainMessage()
        {
            InitializeComponent();
        }

        public override System.Drawing.Size GetPreferredSize(Size proposedSize)
        {
            return this.Size;
        }
    }
}
