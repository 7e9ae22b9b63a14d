/*
 * Keeps one shared cache of FirmwareRemoteData objects keyed by location string, so each location
 * is loaded once and then reused. Callers set LocalTargetFolder, TempFolder and DownloadUserAgent
 * before requesting data, because GetRemoteData copies them into each entry only when it is
 * created. Reset empties the cache so the next request loads again.
 */
using System.Collections.Generic;

namespace Agilent.Licop.FWUpdate {
    public sealed class FirmwareRemoteDataCache {
        /// <summary>
        /// Created eagerly when the type is first used, and reached only through Instance.
        /// </summary>
        private static readonly FirmwareRemoteDataCache instance = new FirmwareRemoteDataCache();

        private Dictionary<string, FirmwareRemoteData> cachedRemoteData;
        private string defaultRemoteDataLocation;
        private string localTargetFolder;
        private string tempFolder;
        private string downloadUserAgent;
        private bool isInitialized;

        private FirmwareRemoteDataCache() {
            cachedRemoteData = new Dictionary<string, FirmwareRemoteData>();
            defaultRemoteDataLocation = string.Empty;
            isInitialized = false;
        }

        public static FirmwareRemoteDataCache Instance {
            get => instance;
        }

        public string LocalTargetFolder {
            get => localTargetFolder;
            set => localTargetFolder = value;
        }

        public string TempFolder {
            get => tempFolder;
            set => tempFolder = value;
        }

        public string DownloadUserAgent {
            get => downloadUserAgent;
            set => downloadUserAgent = value;
        }
        public string DefaultRemoteDataLocation {
            get => defaultRemoteDataLocation;
            set => defaultRemoteDataLocation = value;
        }

        public bool IsInitialized => isInitialized;

        public FirmwareRemoteData GetRemoteData(string location) {
            // Set before the lock and before any loading, so IsInitialized reads true even if the
            // load below throws.
            isInitialized = true;
            lock (cachedRemoteData) {
                // The first location requested becomes the default only when none was set; later
                // calls never replace it.
                if (string.IsNullOrEmpty(defaultRemoteDataLocation)) {
                    defaultRemoteDataLocation = location;
                }
                if (cachedRemoteData.ContainsKey(location)) {
                    return cachedRemoteData[location];
                }
                FirmwareRemoteData frd = new FirmwareRemoteData() { LocalFolder = localTargetFolder, TempFolder = tempFolder, DownloadUserAgent = downloadUserAgent };
                // Load runs before Add, so if it throws nothing is cached and the next call with
                // that location tries again.
                frd.Load(location);
                cachedRemoteData.Add(location, frd);
                return frd;
            }
        }

        /// <summary>
        /// DefaultRemoteDataLocation and the folder and user-agent settings are kept; only cached
        /// entries are dropped.
        /// </summary>
        public void Reset() {
            isInitialized = false;
            lock (cachedRemoteData) {
                cachedRemoteData.Clear();
            }
        }
    }
}
