using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using Agilent.LabDeviceToolkit.Security;
using System.Threading;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Disk cache of discovered plug-ins together with the last write time of each scanned DLL, so
    /// Refresh rescans only the files that are new or changed. The whole object graph is written
    /// with BinaryFormatter, so renaming or retyping its fields breaks the loading of cache files
    /// already on disk.
    /// </summary>
    [Serializable]
    internal class PlugInCache
    {
        /// <summary>
        /// Keys are lower-cased full paths, matching how GetScanFiles builds them and how
        /// GetFilteredPlugInList looks them up.
        /// </summary>
        private Dictionary<string, PlugInCacheScanItem>
              _scanHistory; // Key = Full Path of File.
        private List<PlugInInfo> _plugIns;

        public PlugInCache()
        {
            this._scanHistory = new Dictionary<string, PlugInCacheScanItem>();
            this._plugIns = new List<PlugInInfo>();
        }

        /// <summary>
        /// Overwrites the cache file and leaves it marked Hidden. An existing file must be writable
        /// and modifiable by the current user; otherwise UnauthorizedAccessException is thrown
        /// before anything is written.
        /// </summary>
        public void Store(string cacheFilePath)
        {
            if (cacheFilePath == null)
                throw new ArgumentNullException("cacheFilePath");

            FileInfo finfo = null;
            try
            {
                finfo = new FileInfo(cacheFilePath);
            }
            catch (ArgumentException ex)
            {
                // Rethrown so the parameter name points at the caller's argument; the original
                // exception is not kept as the inner exception.
                throw new ArgumentException(ex.Message, "cacheFilePath");
            }

            if (finfo.Exists && finfo.IsReadOnly)
            {
                throw new UnauthorizedAccessException();
            }

            if (finfo.Exists)
            {
                UserFileAccess accessChecker = new UserFileAccess(finfo.FullName);
                if (!accessChecker.CanModify ||
                    !accessChecker.CanWriteAttributes)
                    throw new UnauthorizedAccessException();
            }

            if (finfo.Exists)
            {
                // Clears Hidden and other attributes first, since opening an existing hidden file
                // with FileMode.Create can be refused. The short sleeps let the file system settle
                // between the attribute change and the open.
                File.SetAttributes(cacheFilePath, FileAttributes.Normal);
                Thread.Sleep(150);
            }

            // FileMode.Create truncates an existing file. The stream is closed only on success, so
            // a serialization failure leaves it open until it is finalized.
            FileStream stream = finfo.Open(FileMode.Create, FileAccess.Write,
                                           FileShare.None);
            BinaryFormatter bf = new BinaryFormatter();

            bf.Serialize(stream, this);

            stream.Close();
            Thread.Sleep(150);
            // Replaces every attribute with Hidden alone.
            File.SetAttributes(cacheFilePath, FileAttributes.Hidden);
            Thread.Sleep(150);
        }

        /// <summary>
        /// Brings the cache up to date with the DLLs directly in cacheSearchPath. Returns true when
        /// any file was added, modified or deleted since the last refresh. Unchanged files keep
        /// their cached entries; only the new and modified files are passed to scanMethod.
        /// </summary>
        public bool Refresh(string cacheSearchPath, PlugInScanner scanMethod)
        {
            if (cacheSearchPath == null)
                throw new ArgumentNullException("cacheFilePath");

            if (scanMethod == null)
                throw new ArgumentNullException("scanMethod");

            Dictionary<string, PlugInCacheScanItem> currentScanItems =
                GetScanFiles(cacheSearchPath);

            // Files to scan by their full paths; unchanged files by their keys (paths in lower case).
            List<String> filesForScan = new List<string>(4);
            List<String> filesUnchanged = new List<String>(4);
            List<String> filesDeleted = new List<string>(4);

            // Check for deleted files.
            foreach (KeyValuePair<string, PlugInCacheScanItem> 
                     dt in this._scanHistory)
            {
                // A file present in the previous scan but missing now; its versions drop out
                // because GetFilteredPlugInList keeps only unchanged files.
                if (!currentScanItems.ContainsKey(dt.Key))
                    filesDeleted.Add(dt.Key);
            }

            // Check for new or modified files and unchanged files,
            // by comparing the current scan list to the historic scan list.               
            foreach (KeyValuePair<string, PlugInCacheScanItem> 
                     pair in currentScanItems)
            {
                // A changed timestamp in either direction counts as modified, so restoring an
                // older DLL also triggers a rescan.
                if (this._scanHistory.ContainsKey(pair.Key))
                {
                    // Check modification date.
                    if (this._scanHistory[pair.Key].LastModifiedTimeUtc == pair.Value.LastModifiedTimeUtc)
                        filesUnchanged.Add(pair.Key);
                    else
                        filesForScan.Add(pair.Value.AssemblyFullPath);
                }
                else
                {
                    filesForScan.Add(pair.Value.AssemblyFullPath);
                }
            }

            // Changed if files were added, modified or deleted since the prior scan.
            bool result = ((filesForScan.Count > 0) || (filesDeleted.Count > 0));

            // Create replacement list with just the files that did not change.
            List<PlugInInfo> plugInsReplacement = 
                GetFilteredPlugInList(filesUnchanged);

            // Add in plug-ins found as new in the current scan list. 
            if (filesForScan.Count > 0)
            {
                // Merges by name with case-sensitive equality: a plug-in whose name is already in
                // the list gains the new versions instead of appearing twice. If scanMethod
                // throws, neither the history nor the list is updated, so the next Refresh tries
                // the same files again.
                foreach (PlugInInfo pi in scanMethod(filesForScan.ToArray()))
                {
                    PlugInInfo existing = null;
                    foreach (PlugInInfo rPi in plugInsReplacement)
                    {
                        if (rPi.Name == pi.Name)
                        {
                            existing = rPi;
                            break;
                        }
                    }
                    // Found a new plug-in, add it to the replacement list.
                    if (existing == null)
                    {
                        plugInsReplacement.Add(pi);
                    }
                    else
                    {
                        // Plug-in name found, add new file versions.
                        foreach (PlugInVersionInfo plugInVerInfo 
                                 in pi.GetVersions())
                        {
                            existing.AddVersion(plugInVerInfo);
                        }
                    }
                }
            }

            // Assign new plug-in list & scan history list.
            this._scanHistory = currentScanItems;
            // History and list are replaced together at the end, so a failure part way through
            // leaves both in their previous consistent state.
            this._plugIns = plugInsReplacement;

            return result;
        }

        // Always return a clone.
        public PlugInInfo[] GetPlugIns()
        {
            // Each element is cloned, so callers cannot change the cached list through what they
            // receive.
            PlugInInfo[] clone = new PlugInInfo[this._plugIns.Count];
            for (int i = 0; i < this._plugIns.Count; i++)
            {
                clone[i] = this._plugIns[i].Clone();
            }
            return clone;
        }

        #region Support Methods
        private static Dictionary<string, PlugInCacheScanItem> 
            GetScanFiles(string cacheSearchPath)
        {
            if (cacheSearchPath == null)
                throw new ArgumentNullException("cacheFilePath");

            DirectoryInfo di = null;

            try
            {
                di = new DirectoryInfo(cacheSearchPath);
            }
            catch (ArgumentException ex)
            {
                throw new ArgumentException(ex.Message, "cacheSearchPath");
            }

            // Non-recursive. A missing directory throws DirectoryNotFoundException here, which is
            // not wrapped.
            FileInfo[] testFiles =
                di.GetFiles("*.dll", SearchOption.TopDirectoryOnly);
            Dictionary<string, PlugInCacheScanItem> scanItems = new
                Dictionary<string, PlugInCacheScanItem>(testFiles.Length);

            foreach (FileInfo fi in testFiles)
            {
                // The key is lower-cased so that the same file compares equal no matter how its
                // path was cased; this matches the lookup in GetFilteredPlugInList. The item keeps
                // the real path, which the scan opens.
                string path = fi.FullName.ToLowerInvariant();
                scanItems.Add(path,
                    new PlugInCacheScanItem(fi.FullName, fi.LastWriteTimeUtc));
            }

            return scanItems;
        }


        /// <summary>
        /// Copies each cached plug-in, keeping only the versions whose assembly is in
        /// filesUnchanged. A plug-in left with no versions is dropped completely.
        /// </summary>
        private List<PlugInInfo>
            GetFilteredPlugInList(List<String> filesUnchanged)
        {
            if (filesUnchanged == null)
                throw new ArgumentNullException("filesUnchanged");

            List<PlugInInfo> piList = new List<PlugInInfo>();

            foreach (PlugInInfo pi in this._plugIns)
            {
                PlugInInfo p2 = new PlugInInfo();
                foreach (PlugInVersionInfo pivi in pi.GetVersions())
                {
                    // Only append file versions which still exist.
                    if (filesUnchanged.Contains(pivi.AssemblyFullPath.ToLowerInvariant()))
                        p2.AddVersion(pivi);
                }
                // If after appending, we have a object with versions
                // we add this instance to the list, else we skip it.
                if (p2.GetVersions().Length > 0)
                {
                    // The name is copied only once versions exist, because p2 starts from the
                    // default constructor.
                    p2.Name = pi.Name;
                    piList.Add(p2);
                }
            }
            return piList;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Reads a cache written by Store. A file that names any type other than those of the
        /// cache is refused as a format error. Format errors become PlugInCacheBadFormatException,
        /// which carries the directory of the file rather than the file path.
        /// </summary>
        public static PlugInCache Load(string cacheFilePath)
        {
            if (cacheFilePath == null)
                throw new ArgumentNullException("cacheFilePath");

            FileInfo finfo = new FileInfo(cacheFilePath);
            if (!finfo.Exists)
            {
                // The second argument is the directory, so FileName on the exception holds the
                // folder, not the missing file.
                throw new FileNotFoundException(PlugInResources.CacheFileNotFound,
                    Path.GetDirectoryName(cacheFilePath));
            }
            // FileShare.None, so loading fails while another process has the cache file open.
            FileStream stream = finfo.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new CacheTypesBinder();
            PlugInCache cache = null;
            try
            {
                cache = bf.Deserialize(stream) as PlugInCache;
            }
            catch (SerializationException ex)
            {
                throw new PlugInCacheBadFormatException(Path.GetDirectoryName(cacheFilePath), ex.Message);
            }
            finally
            {
                stream.Close();
            }

            return cache;
        }
        #endregion

        /// <summary>
        /// Binds only the types that Store writes; any other type throws SerializationException.
        /// </summary>
        private sealed class CacheTypesBinder : SerializationBinder
        {
            private static readonly Type[] cacheTypes = {
                typeof(PlugInCache), typeof(Dictionary<string, PlugInCacheScanItem>),
                typeof(KeyValuePair<string, PlugInCacheScanItem>), typeof(PlugInCacheScanItem),
                typeof(List<PlugInInfo>), typeof(PlugInInfo), typeof(List<PlugInVersionInfo>),
                typeof(PlugInVersionInfo), typeof(PlugInVersionAttribute),
                EqualityComparer<string>.Default.GetType() };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (Array.IndexOf(cacheTypes, type) < 0)
                    throw new SerializationException(typeName);
                return type;
            }
        }
    }
}
