using System.Windows.Forms;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// Holds back the layout of a control while it is filled, so that it is laid out and painted
    /// once afterwards.
    /// </summary>
    public static class ControlHelper
    {
        public static void SuspendDrawing(Control control)
        {
            control.SuspendLayout();
        }

        /// <summary>
        /// Lays the control out again; with redraw it paints itself at once.
        /// </summary>
        public static void ResumeDrawing(Control control, bool redraw)
        {
            control.ResumeLayout();
            if (redraw)
            {
                control.Refresh();
            }
        }
    }
}
