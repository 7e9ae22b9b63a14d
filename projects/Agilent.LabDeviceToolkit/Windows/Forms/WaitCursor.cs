using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Shows the wait cursor for the life of a using block and restores the previous cursor on
    /// Dispose.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private readonly Cursor mSavedCursor;

        public WaitCursor()
        {
            mSavedCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = mSavedCursor;
        }
    }
}
