/*
 * Replaces the local shared-settings store with a copy of the remote one as a background activity.
 * WorkerFunction reads all remote entries first, clears the local store, then writes each entry
 * back one at a time with a short pause, and RequestAbort only removes that pause. Failures are
 * logged, and the method still returns true.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using System;
using System.Threading;

namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    public class SharedUserSettingsSyncActivity : IActivityItem
    {
        private UserSettingsSQLite remoteSharedInstance;
        private UserSettingsSQLite localSharedInstance;
        /// <summary>
        /// Set by RequestAbort and read only inside the copy loop.
        /// </summary>
        private bool abortRequested = false;

        internal SharedUserSettingsSyncActivity(UserSettingsSQLite remoteSharedInstance, UserSettingsSQLite localSharedInstance)
        {
            this.remoteSharedInstance = remoteSharedInstance;
            this.localSharedInstance = localSharedInstance;
        }

        public Guid GUID => Guid.NewGuid();

        public event ProgressEventHandler OnProgress;

        public void RequestAbort()
        {
            abortRequested = true;
        }

        public bool WorkerFunction()
        {
            try
            {
                OnProgress?.Invoke(-1, Strings.DataShareSettings_UpdateSettingsFromDataShare);
                var remote = remoteSharedInstance.GetAll();

                FileLogger.Write(LogCategory.None, LogLevel.Verbose, $"Clearing local SharedSettings an replacing with ones from DataShare ({remote.Count} entries)");
                // Clearing comes after the remote read, so a failed read leaves the local settings
                // untouched, while an exception during copying leaves the local store partly
                // filled.
                localSharedInstance.ClearAll();
                foreach (var pair in remote)
                {
                    // An abort after clearing skips the pause, so all remote entries are still
                    // copied locally.
                    // The pause adds at least 20 ms per entry, so 500 entries take at least 10
                    // seconds.
                    if (!abortRequested)
                        Thread.Sleep(TimeSpan.FromMilliseconds(20));
                    // Each entry is stamped with the current UTC time, not a time taken from the
                    // remote store.
                    localSharedInstance.SetRaw(pair.Key, pair.Value, DateTime.UtcNow);
                }
            }
            catch (Exception e)
            {
                FileLogger.Write(LogCategory.System, LogLevel.Error, "Synchronization of shared settings failed", e);
            }
            return true;
        }
    }
}
