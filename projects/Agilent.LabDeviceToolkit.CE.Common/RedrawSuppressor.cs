using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.CE.Common
{
    /// <summary>
    /// Holds back the layout and painting of a control while many of its children change; the
    /// control is laid out and painted once when the suppressor is disposed.
    /// </summary>
    public sealed class RedrawSuppressor : IDisposable
    {
        private Control m_Control;

        public RedrawSuppressor(Control control)
        {
            m_Control = control;
            m_Control.SuspendLayout();
        }

        public void Dispose()
        {
            if (m_Control == null)
                return;
            m_Control.ResumeLayout(true);
            m_Control.Invalidate(true);
            m_Control = null;
        }
    }
}
