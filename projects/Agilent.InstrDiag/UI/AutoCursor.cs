/*
 * Sets a cursor on construction and restores the prior one on Dispose, scoping it to a using
 * block.
 */
using System;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    public class AutoCursor : IDisposable
    {
        Cursor savedCursor = null;

        public AutoCursor(Cursor cursor)
        {
            // Saved first so Dispose can restore it.
            savedCursor = Cursor.Current;
            Cursor.Current = cursor;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Cursor.Current = savedCursor;
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
