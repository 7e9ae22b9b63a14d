/*
 * Records one scanned .dll file: its real full path and its last write time in UTC, both fixed at
 * construction. PlugInCache keys these items by lower-cased path and rescans a file whenever the
 * stored time differs from the current one.
 */
using System;

namespace Agilent.LabDeviceToolkit
{
    [Serializable]
    internal class PlugInCacheScanItem
    {
        private string _assembly;
        private DateTime _lastModifiedTimeUtc;

        public PlugInCacheScanItem(string assemblyFullPath,
                                   DateTime lastModifiedTimeUtc)
        {
            this._assembly = assemblyFullPath;
            this._lastModifiedTimeUtc = lastModifiedTimeUtc;
        }

        public string AssemblyFullPath
        {
            get { return this._assembly; }
        }

        public DateTime LastModifiedTimeUtc
        {
            get { return this._lastModifiedTimeUtc; }
        }
    }
}
