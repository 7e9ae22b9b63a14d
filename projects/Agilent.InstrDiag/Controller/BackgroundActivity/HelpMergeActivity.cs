/*
 * Activity item with a Guid identity and an abort flag; its WorkerFunction reports no progress and
 * returns true at once.
 */
using System;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    public class HelpMergeActivity : IActivityItem
    {
        private bool shouldAbort = false;

        public HelpMergeActivity()
        {
            // The GUID is fixed when the object is built, so every read on one instance returns
            // the same value.
            this.GUID = Guid.NewGuid();
        }

        public Guid GUID { get; private set; }

        public event ProgressEventHandler OnProgress;

        public void RequestAbort()
        {
            this.shouldAbort = true;
        }

        public bool WorkerFunction()
        {          
            return true;
        }
    }
}
