/*
 * Shows the wait cursor until disposed, through AutoCursor's save-and-restore.
 */
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    public class WaitCursor : AutoCursor
    {
        public WaitCursor() : base(Cursors.WaitCursor) { }
    }
}
