/*
 * Tracks whether the configured data share directory exists and is writable, and hands out license
 * storage and module tracking on the shared SQLite connection only while the share is online. The
 * share path and the automatic synchronization mode come from a machine-wide registry policy when
 * one is set, otherwise from application settings, and each policy value is read once per
 * instance. Construction starts a background check, and DataShareMode blocks on a ManualResetEvent
 * until that check has finished. The Instance getter builds a new controller whenever the settings
 * share path differs from the one seen last, which reruns the check and drops all cached values.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Ctrl = Agilent.InstrDiag.Ctrl;
using Microsoft.Win32;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Controller.DataSharing;
using Agilent.InstrDiag.Controller.Licensing;

namespace Agilent.InstrDiag.Controller
{
    public class DataSharingController
    {
        private static DataSharingController instance;
        /// <summary>
        /// PENDING_CHECK is the value until the first check finishes; DataShareMode never returns
        /// it because readers wait on the event first.
        /// </summary>
        private DataShareMode dataShareMode = DataShareMode.PENDING_CHECK;
        /// <summary>
        /// Starts unsignalled and is set at the end of every CheckState path; only
        /// CheckStateSynchonous resets it.
        /// </summary>
        private ManualResetEvent dataShareOnlineCheckWaiter = new ManualResetEvent(false);
        private static object instanceLock = new object();
        private Controller.Licensing.ILicenseStorage dataShareLicenseStorage = null;
        private DataShareModuleTrackingDB dsModuleTracking = null;
        /// <summary>
        /// Separate flags are needed because null is a valid cached result (no policy set), so a
        /// null cache cannot mean "not read yet".
        /// </summary>
        private bool dataSharePathPolicyCached = false;
        private string dataSharePathPolicyCache = null;

        private bool automaticSynchronizationWhenPolicyCached = false;
        private Ctrl.SettingsSynchronizationDoAutomaticallyWhen? automaticSynchronizationWhenPolicyCache = null;

        /// <summary>
        /// Static so it outlives instances; each Instance access compares it with the current
        /// settings path.
        /// </summary>
        private static string lastDataSharePath;

        public DataShareMode DataShareMode
        {
            get
            {
                // Waits with no timeout, so a caller blocks for as long as the directory check
                // takes.
                dataShareOnlineCheckWaiter.WaitOne();
                return dataShareMode;
            }
        }

        public static DataSharingController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    // Compares the settings path, not the effective DataSharePath; a change
                    // creates a new instance, while callers holding the old one keep it.
                    if (instance == null || lastDataSharePath != AppSet.Settings.Synchronization.SharePath)
                    {
                        lastDataSharePath = AppSet.Settings.Synchronization.SharePath;
                        instance = new DataSharingController();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Tests the effective path, policy or settings, with the same probe file used by the
        /// background check.
        /// </summary>
        private bool CheckCanWriteToShare()
        {
            return IsDirectoryWritable(DataSharePath);
        }

        /// <summary>
        /// Writability is probed by creating a randomly named file with a 1-byte buffer and
        /// DeleteOnClose, so it is removed on dispose. Any exception gives false unless
        /// throwIfFails is set, in which case the original exception is rethrown.
        /// </summary>
        private bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
        {
            try
            {
                using (var fs = System.IO.File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch
            {
                if (throwIfFails)
                    throw;
                return false;
            }
        }

        #region Constructor
        // Singleton mode
        private DataSharingController()
        {
            // Asynchronously check online state of data sharing
            CheckState();
        }
        #endregion

        /// <summary>
        /// Synchronously checks the state of the data sharing. Needed if we are about to do data sharing operations.
        /// </summary>
        public void CheckStateSynchonous()
        {
            // Resetting first makes the wait below wait for this check, not return on a signal
            // left from an earlier one; when sharing is inactive, CheckState sets the event at
            // once.
            dataShareOnlineCheckWaiter.Reset();
            CheckState();
            dataShareOnlineCheckWaiter.WaitOne();
        }

        private void CheckState()
        {
            // A null or whitespace path yields DISABLED without touching the file system.
            if (DataSharingActive)
            {
                // Error hierarchy
                // Max:   network share exists, we can write
                //  ^
                //  |     network share exists, but it's read only
                //  |
                //  |     no share or error
                // Min:   -

                Task.Factory.StartNew(() =>
                {
                    // The finally guarantees the event is set so waiters are released even if
                    // setting the mode or saving the timestamp throws.
                    try
                    {
                        try
                        {
                            // if share is registered, check for availability, else for possible offline work mode
                            if (Directory.Exists(DataSharePath))
                            {
                                // An existing directory is ONLINE if the probe file can be
                                // created, and ONLINE_NOT_WRITABLE otherwise.
                                if (IsDirectoryWritable(DataSharePath))
                                {
                                    dataShareMode = DataShareMode.ONLINE;
                                }
                                else
                                {
                                    dataShareMode = DataShareMode.ONLINE_NOT_WRITABLE;
                                }
                                // The UTC timestamp is stored in per-user settings whenever the
                                // directory exists, writable or not.
                                Ctrl.UserSettings.GetInstance(null).Set("DataShareLastSeen", DateTime.UtcNow);
                            }
                            else
                            {
                                // Directory.Exists also returns false for a path that cannot be
                                // reached or read.
                                dataShareMode = DataShareMode.OFFLINE;
                            }
                        }
                        catch (Exception)
                        {
                            // In any other case - denotes offline mode
                            dataShareMode = DataShareMode.OFFLINE;
                        }
                    }
                    finally
                    {
                        dataShareOnlineCheckWaiter.Set();
                    }
                });
            }
            else
            {
                // Set synchronously without a task, so a waiting caller returns immediately.
                dataShareMode = DataShareMode.DISABLED;
                // Default mode
                dataShareOnlineCheckWaiter.Set();
            }
        }

        // Data sharing is either configured or not
        public bool DataSharingActive => !string.IsNullOrWhiteSpace(DataSharePath);

        // Data share is online currently or not
        [Obsolete("Use DataShareMode")]
        public bool DataShareOnline {
            get {
                dataShareOnlineCheckWaiter.WaitOne();
                // ONLINE_NOT_WRITABLE counts as not online here.
                return DataShareMode == DataShareMode.ONLINE;
            }
        }

        public ILicenseStorage LicenseStorage
        {
            get
            {
                // OFFLINE, ONLINE_NOT_WRITABLE and DISABLED all give null. The storage is created
                // once and kept; while the shared connection is null nothing is stored and a later
                // call tries again.
                if (DataShareMode != DataShareMode.ONLINE)
                    return null;

                lock (this)
                {
                    if (dataShareLicenseStorage == null)
                    {
                        if (SharedConfigController.Instance.SQLiteConnection != null)
                        {
                            dataShareLicenseStorage = new SQLiteLicenseStorage(SharedConfigController.Instance.SQLiteConnection);
                        }
                    }
                    return dataShareLicenseStorage;
                }
            }
        }

        public DataShareModuleTrackingDB ModuleTrackingDB
        {
            get
            {
                if (DataShareMode != DataShareMode.ONLINE)
                    return null;

                lock (this)
                {
                    // Unlike LicenseStorage, a new tracking object is built on every access while
                    // the connection exists; without a connection the previous object, or null, is
                    // returned.
                    if (SharedConfigController.Instance.SQLiteConnection != null)
                    {
                        dsModuleTracking = new DataShareModuleTrackingDB(SharedConfigController.Instance.SQLiteConnection);
                    }
                }
                return dsModuleTracking;
            }
        }

        private string DataSharePathPolicy
        {
            get
            {
                if (!dataSharePathPolicyCached)
                {
                    // The flag is set before reading, so if the registry read throws, later calls
                    // return the cached null instead of trying again.
                    dataSharePathPolicyCached = true;
                    using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Policies\\Agilent\\LabAdvisor"))
                    {
                        // A missing key or a value that is not a string both leave the cache null,
                        // which means no policy.
                        dataSharePathPolicyCache = key?.GetValue("DataSharePath") as string;
                    }
                }
                return dataSharePathPolicyCache;
            }
        }

        public bool DataSharePathDefinedByPolicy => DataSharePathPolicy != null;

        /// <summary>
        /// A non-null policy value always overrides the application setting.
        /// </summary>
        public string DataSharePath => DataSharePathPolicy ?? AppSet.Settings.Synchronization.SharePath;

        private Ctrl.SettingsSynchronizationDoAutomaticallyWhen? AutomaticSynchronizationWhenPolicy
        {
            get
            {
                if (!automaticSynchronizationWhenPolicyCached)
                {
                    automaticSynchronizationWhenPolicyCached = true;
                    using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Policies\\Agilent\\LabAdvisor"))
                    {
                        // A registry DWORD comes back as a boxed int; values stored as any other
                        // type read as null.
                        int? policyValue = key?.GetValue("DataShareSynchronization") as int?;
                        if (policyValue.HasValue)
                        {
                            // Values 1 to 4 map to a mode; any other number leaves the cache null,
                            // so settings decide and AutomaticSynchronizationWhenDefinedByPolicy
                            // is false.
                            switch (policyValue)
                            {
                                case 1:
                                    automaticSynchronizationWhenPolicyCache = Ctrl.SettingsSynchronizationDoAutomaticallyWhen.Never;
                                    break;
                                case 2:
                                    automaticSynchronizationWhenPolicyCache = Ctrl.SettingsSynchronizationDoAutomaticallyWhen.AtStartup;
                                    break;
                                case 3:
                                    automaticSynchronizationWhenPolicyCache = Ctrl.SettingsSynchronizationDoAutomaticallyWhen.AtShutdown;
                                    break;
                                case 4:
                                    automaticSynchronizationWhenPolicyCache = Ctrl.SettingsSynchronizationDoAutomaticallyWhen.AtStartupAndShutdown;
                                    break;
                            }
                        }
                    }
                }
                return automaticSynchronizationWhenPolicyCache;
            }
        }

        public Ctrl.SettingsSynchronizationDoAutomaticallyWhen AutomaticSynchronizationWhen => AutomaticSynchronizationWhenPolicy ?? AppSet.Settings.Synchronization.DoAutomaticallyWhen;

        public bool AutomaticSynchronizationWhenDefinedByPolicy => AutomaticSynchronizationWhenPolicy.HasValue;
    }
}
