/*
 * Runs as a background activity that reports a progress message, asks the license controller
 * singleton to synchronize with the share, logs any exception, and returns true whether or not
 * synchronization succeeded.
 */
using Agilent.InstrDiag.Common;
using System;

namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    public class LicenseSyncActivity : IActivityItem, IDisposable
    {
        /// <summary>
        /// Each read returns a fresh Guid, so two reads never compare equal.
        /// </summary>
        public Guid GUID { get { return Guid.NewGuid(); } }
        public event ProgressEventHandler OnProgress;
        public void Dispose() { }
        public void RequestAbort() { }

        public bool WorkerFunction()
        {
            OnProgress?.Invoke(-1, Strings.Licenses_SyncingWithDataShare);

            try
            {
                LicenseController.Instance.SynchronizeWithShareSync();
            }
            catch (Exception e)
            {
                FileLogger.Write(LogCategory.System, LogLevel.Error, "Failed to synchronize licenses", e);
            }

            return true;
        }
    }
}
