/*
 * Swaps in a cursor while an instance is alive and puts the saved one back on Dispose, so a using
 * block brackets the change. WaitCursor has two modes. With no control, it shows the wait cursor
 * through Cursor.Current. Given a control, it keeps Cursor.Current as it is, turns on that
 * control's UseWaitCursor, and restores the flag's earlier value on Dispose.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;


namespace Agilent.Licop.FWUpdate
{
    public class AutoCursor : IDisposable
    {
        private Cursor mSavedCursor = null;

        public AutoCursor(Cursor cursor)
        {
            mSavedCursor = Cursor.Current;
            Cursor.Current = cursor;
        }

        public virtual void Dispose()
        {
            Cursor.Current = mSavedCursor;
            GC.SuppressFinalize(this);
        }
    }

    public class WaitCursor : AutoCursor
    {
        private Control control;
        private bool savedState;

        public WaitCursor() : base(Cursors.WaitCursor)
        {
            control = null;
            savedState = false;
        }

        public WaitCursor(Control control) : base(Cursor.Current)
        {
            this.control = control;

            if (this.control != null)
            {
                // Any exception here is swallowed. If the read itself fails, savedState stays
                // false, so Dispose will switch the flag off.
                try
                {
                    savedState = this.control.UseWaitCursor;
                    this.control.UseWaitCursor = true;
                }
                catch { }
            }
            else
            {
                savedState = false;
            }
        }
        
        public override void Dispose()
        {
            if (control != null)
            {
                try
                {
                    control.UseWaitCursor = savedState;
                    GC.SuppressFinalize(this);
                }
                catch { }
            }
            else
            {
                base.Dispose();
            }
        }
    }
}
