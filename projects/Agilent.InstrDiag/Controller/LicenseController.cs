/*
 * Keeps this installation's license keys and derives the product level and instrument allowances
 * from them. A CompositeLicenseStorage combines a SQLite file store, an in-memory store and an
 * NT-group store; the XML config store is not part of it, but it is written alongside SQLite and
 * copied into SQLite at construction. AddKey and RemoveLicense change the stores, call
 * SignalLicenseChange, which compares level and allowances with the last reported values and
 * raises the settings notifications, and then queue a LicenseSyncActivity with the
 * BackgroundController. SynchronizeWithShareSync merges a filtered set of keys in both directions
 * between local SQLite and the DataShare store.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller.BackgroundActivity;
using Agilent.InstrDiag.Controller.Licensing;
using Agilent.InstrDiag.Ctrl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.IO;

namespace Agilent.InstrDiag.Controller
{
    /// <summary>
    /// Singleton class to handle license storage. 
    /// The Controller can handle licenses stored in the computer, as well as explicit NT, ActiveDirectory- or backend database license tokens.
    /// Licenses can be added or removed dynamically within the controller and the new licensing state is calculated automatically.
    /// </summary>
    /// 
    public class LicenseController
    {
        /// <summary>
        /// LOCAL is 0, so a value is LOCAL exactly when the DATASHARE bit is not set.
        /// </summary>
        [Flags]
        public enum PoolType
        {
            LOCAL = 0x00,
            DATASHARE = 0x01
        }
        private static object instanceLock = new object();
        private static LicenseController instance = null;

        #region Member Fields
        /// <summary>
        /// File License Storage
        /// </summary>
        private XMLConfigLicenseStorage localConfigLicenses;
        private SQLiteLicenseStorage localSQLiteLicenses;
        /// <summary>
        /// These start as sentinels, so the first SignalLicenseChange logs and notifies for both
        /// values unless the computed values happen to equal -1.
        /// </summary>
        private ProductLevel lastProductLevel = (ProductLevel)(-1);
        private int lastAllowanceCount = -1;
        /// <summary>
        /// Only keys with one of these product numbers, and a level no higher than ULTIMATE, are
        /// exchanged with the DataShare in SynchronizeWithShareSync.
        /// </summary>
        private ProductNumber[] SynchronizableProductNumbers;
        /// <summary>
        /// NT Group based license storage
        /// </summary>
        private NTGroupLicenseStorage implicitLicenses;

        /// <summary>
        /// In-Memory-Licenses
        /// </summary>
        private MemoryLicenseStorage memoryLicenses;

        /// <summary>
        /// Combines all License storages.
        /// </summary>
        private CompositeLicenseStorage compositeLicenseStorage;
        #endregion

        #region Constructor,dispose
        public LicenseController()
        {
            SynchronizableProductNumbers = new ProductNumber[]
            {
                ProductNumber.Base,
                ProductNumber.LCBase,
                ProductNumber.GCRightToCopy,
                ProductNumber.LCRightToCopy,
                ProductNumber.PlusFiveGC,
                ProductNumber.PlusFiveLC,
                ProductNumber.PlusOneGC,
                ProductNumber.PlusOneLC,
                ProductNumber.PlusTenGC,
                ProductNumber.PlusTenLC,
                ProductNumber.LCNewBase,
                ProductNumber.LCPlus5Modules,
                ProductNumber.LCPlus25Modules,
                ProductNumber.LCPlus50Modules,
                ProductNumber.LCPlus100Modules,
                ProductNumber.ModifyFeedbackChannelAccess
            };
            compositeLicenseStorage = new CompositeLicenseStorage();

            localConfigLicenses = new XMLConfigLicenseStorage();

            localSQLiteLicenses = new SQLiteLicenseStorage(Path.Combine(AppSet.Settings.RootPath, "Internal", "Licenses.sqlite3"));
            // Copies any XML key that SQLite lacks into SQLite. This is needed because the XML
            // store is never added to the composite, so keys held only in XML would otherwise not
            // count.
            this.SyncLocalLicensesToSQLite();
            compositeLicenseStorage.AddLicenseStorage(localSQLiteLicenses);
            
            memoryLicenses = new MemoryLicenseStorage();
            compositeLicenseStorage.AddLicenseStorage(memoryLicenses);

            implicitLicenses = new NTGroupLicenseStorage();
            compositeLicenseStorage.AddLicenseStorage(implicitLicenses);

            // The combined level, which may come from the enforce setting, is compared with the
            // NT-group level alone; they differ when the other stores or the setting change the
            // result.
            if (this.ImplicitLincenseMaxProductLevel != this.ProductLevel)
            {
                FileLogger.Write(LogCategory.LICENSECONTROLLER, LogLevel.Information, string.Format("Implicit license ({0}) is overwritten by user enforced ({1}", this.ImplicitLincenseMaxProductLevel, this.ProductLevel));
            }
        }
        #endregion constructor

        #region instance
        public static LicenseController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        // The constructor runs under the lock and opens the SQLite file and reads
                        // NT groups, so the first Instance read bears that cost.
                        instance = new LicenseController();
                    }
                    return instance;
                }
            }
        }
        #endregion

        #region Properties
        public IEnumerable<ILicense> Licenses
        {
            get { return compositeLicenseStorage; }
        }

        public ProductLevel ProductLevel
        {
            get
            {
                var level = compositeLicenseStorage.MaxProductLevel;

                //Debug / Test feature to enforce certain product levels
                if ((int)level >= 0x28)
                {
                    // The setting is read only when the combined level is numerically at least
                    // 0x28. A value of -1, or any value not defined in ProductLevel, leaves the
                    // combined level unchanged.
                    int enforceLevel = Ctrl.UserSettings.GetInstance(@"settings").Get<int>("license.enforceproductlevel", -1);
                    if (enforceLevel != -1)
                    {
                        if (Enum.IsDefined(typeof(ProductLevel), enforceLevel))
                        {
                            level = (ProductLevel)enforceLevel;
                        }
                    }
                }

                return level;
            }
        }

        /// <summary>
        /// Summed up instrument allowances
        /// </summary>
        public int Allowances
        {
            get
            {
                return compositeLicenseStorage.TotalAllowances;
            }
        }

        public bool IsUnlimitedAllowances
        {
            // Int32.MaxValue in the summed allowances is read as unlimited.
            get => Allowances == Int32.MaxValue;
        }
        #endregion

        #region General methods
        public void AddKey(string key)
        {
            // Upper-casing first means a key typed in either case gives the same LicenseKey input;
            // RemoveKey does the same.
            LicenseKey licKey = new LicenseKey(key.ToUpperInvariant());
            // Keys of this level go only to the in-memory store and are not written to the XML or
            // SQLite files.
            if (licKey.ProductLevel == ProductLevel.RTempServiceLevel)
            {
                memoryLicenses.AddLicenseKey(licKey);
            }
            else
            {
                // Other keys go to both XML and SQLite, keeping the two file stores in step.
                localConfigLicenses.AddLicenseKey(licKey);
                localSQLiteLicenses.AddLicenseKey(licKey);
            }
            SignalLicenseChange();
            this.SyncLicensesWithDataShareAsync();
        }

        /// <summary>
        /// Removes the license, currently only keys can be deleted
        /// </summary>
        /// <param name="license"></param>
        public void RemoveLicense(ILicense license)
        {
            // Only LicenseKey instances are removed; for other licenses, such as NT-group ones,
            // the change check and the sync still run.
            if (license is LicenseKey)
            {
                this.localConfigLicenses.RemoveLicenseKey(license as LicenseKey);
                this.localSQLiteLicenses.RemoveLicenseKey(license as LicenseKey);
                // The key is removed from all three stores, because the caller does not say which
                // store holds it.
                this.memoryLicenses.RemoveLicenseKey(license as LicenseKey);
            }
            SignalLicenseChange();
            this.SyncLicensesWithDataShareAsync();
        }


        public void RemoveKey(string key)
        {
            LicenseKey licKey = new LicenseKey(key.ToUpperInvariant());
            RemoveLicense(licKey);
        }

        public bool HasNTGroupProductLevel
        {
            get
            {
                // True only when the NT-group store alone gives a level numerically above 0x0A.
                return ((int)this.implicitLicenses.MaxProductLevel > 0x0A);
            }
        }
        
        public ProductLevel ImplicitLincenseMaxProductLevel
        {
            get => this.implicitLicenses.MaxProductLevel;
        }

        public void Reload()
        {
            SignalLicenseChange();
        }

        private void SyncLocalLicensesToSQLite()
        {
            //Until we delete licenses from the file, we will migrate every XML license to SQlite
            foreach (var lic in localConfigLicenses)
            {
                // Matches by Equals against a fresh list of SQLite keys, so a key already present
                // is not added a second time.
                if (this.localSQLiteLicenses.ToList().Find(x => x.Equals(lic)) == null)
                {
                    this.localSQLiteLicenses.AddLicenseKey(lic as LicenseKey);
                }
            }
        }

        public void SyncLicensesWithDataShareAsync()
        {
            LicenseSyncActivity act = new LicenseSyncActivity();
            BackgroundController.Instance.EnqueueActivity(act);
        }

        internal void SynchronizeWithShareSync()
        {
            // With no DataShare path set, the method logs and returns before taking the lock.
            if (string.IsNullOrEmpty(DataSharingController.Instance.DataSharePath))
            {
                FileLogger.Write(LogCategory.LICENSECONTROLLER, LogLevel.Information, "Not synchronizing licenses, no DataShare Path set!");
                return;
            }
            // Locking on the controller serializes concurrent syncs, so the two merges of one run
            // are not interleaved with another run's merges.
            lock (this)
            {
                SQLiteLicenseStorage store = DataSharingController.Instance.LicenseStorage as SQLiteLicenseStorage;
                if (store != null)
                {
                    // Local keys that pass the filter are merged into the share first, then the
                    // share's keys are merged back into local. The filter keeps keys whose
                    // KeyProdNumber is in SynchronizableProductNumbers and whose level is no
                    // higher than ULTIMATE.
                    store.MergeFrom(this.localSQLiteLicenses, lk => ((IEnumerable<ProductNumber>)SynchronizableProductNumbers).Contains((lk as LicenseKey).KeyProdNumber) && (lk.ProductLevel <= ProductLevel.ULTIMATE));
                    this.localSQLiteLicenses.MergeFrom(store , lk => ((IEnumerable<ProductNumber>)SynchronizableProductNumbers).Contains((lk as LicenseKey).KeyProdNumber) && (lk.ProductLevel <= ProductLevel.ULTIMATE));
                    // Merged-in keys can change level or allowances, so both are checked again.
                    this.SignalLicenseChange();
                }
                else
                {
                    // Reached when the share's LicenseStorage is null or is not an
                    // SQLiteLicenseStorage, because the as-cast then gives null.
                    FileLogger.Write(LogCategory.LICENSECONTROLLER, LogLevel.Warning, "Could not get DataShareLicenseStorage not synchronizing, DataShare probably offline!");
                }
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Check the state of licenses and send an event when something changed, ie. add/remove of licenses
        /// </summary>
        private void SignalLicenseChange()
        {
            //State changes are handled in the UserSettings Event now.
            if(this.lastProductLevel != this.ProductLevel)
            {
                // ProductLevel is re-read here and below, including the enforce setting; the
                // stored value is updated only after notifying, so later calls with no change
                // raise nothing.
                FileLogger.Write(LogCategory.LICENSECONTROLLER, LogLevel.Information, "Productlevel change from " + this.lastProductLevel.ToString() + " to " + this.ProductLevel.ToString());
                AppSet.Settings.RaiseNotifyProductLevelChanged();

                this.lastProductLevel = this.ProductLevel;
            }
            if(this.lastAllowanceCount != this.Allowances)
            {
                FileLogger.Write(LogCategory.LICENSECONTROLLER, LogLevel.Information, "Allowances changed from " + this.lastAllowanceCount.ToString() + " to " + this.Allowances.ToString());
                // Allowances is checked independently of the level, so a call can raise neither,
                // one or both notifications.
                AppSet.Settings.RaiseNotifyAllowancesChanged();

                this.lastAllowanceCount = this.Allowances;
            }
        }
        #endregion
    }
}
