/*
 * Runs the audit log synchronization as a background activity item: WorkerFunction reports
 * progress, then calls the audit log controller's synchronous share sync. Failures are logged
 * rather than passed to the caller.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using System;

namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    public class AuditLogSyncActivity : IActivityItem, IDisposable{

        private bool abortRequested = false;

        /// <summary>
        /// We don't need to be unique since we don't access this value
        /// </summary>
        public Guid GUID
        {
            get
            {
                // Each read builds a new Guid, so two reads of GUID on the same instance never
                // return the same value.
                return Guid.NewGuid();
            }
        }

        public event ProgressEventHandler OnProgress;

        /// <summary>
        /// Doesn't do anything
        /// </summary>
        public void RequestAbort()
        {
            abortRequested = true;
        }

        public bool WorkerFunction()
        {
            OnProgress?.Invoke(-1, Strings.AuditLog_SynchronizingToDataShare);
            // Any exception from the sync is logged and swallowed, so WorkerFunction returns true
            // whether or not synchronization succeeded.
            try
            {
                Controller.AuditLogController.Instance.SynchronizeWithShareSync();
            }
            catch (Exception exc)
            {
                FileLogger.Write(LogCategory.TRACE, LogLevel.Error, "Failed to synchronize auditlog", exc);
            }
            return true;
        }

        public void Dispose()
        {
            
        }
    }
}
