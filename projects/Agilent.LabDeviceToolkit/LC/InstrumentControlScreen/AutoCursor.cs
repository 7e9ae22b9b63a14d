/*
 * Swaps the cursor for the life of a using block and restores it on Dispose. AutoCursor saves
 * Cursor.Current and sets the given cursor. WaitCursor either shows the global wait cursor through
 * that base or, when given a control, turns on the control's UseWaitCursor and later restores that
 * flag instead.
 */
using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    class AutoCursor : IDisposable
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

    class WaitCursor : AutoCursor
    {
        private Control control;
        private bool savedState;

        public WaitCursor() : base(Cursors.WaitCursor)
        {
            control = null;
            savedState = false;
        }

        /// <summary>
        /// Passing Cursor.Current to the base leaves the global cursor unchanged, so only the
        /// control's flag changes; exceptions from reading or setting it are swallowed.
        /// </summary>
        public WaitCursor(Control control) : base(Cursor.Current)
        {
            this.control = control;

            if (this.control != null)
            {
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
