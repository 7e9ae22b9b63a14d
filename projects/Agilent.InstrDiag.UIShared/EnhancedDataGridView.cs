using System.Windows.Forms;

namespace Agilent.InstrDiag.UIShared
{
    /// <summary>
    /// The grid that the shared grids (such as the auto-filter grid) build on: a DataGridView
    /// that draws without flicker.
    /// </summary>
    public class EnhancedDataGridView : DataGridView
    {
        public EnhancedDataGridView()
        {
            DoubleBuffered = true;
        }
    }
}
