/*
 * Caches one device object per device ID ("<type>:<serial>"), paired with the name of the add-on
 * that created it from a device XML file. StartCreating fills the cache on a background thread
 * from every device file. GetDeviceCanvas answers lookups on demand and builds a device itself
 * when none is cached. Both paths lock the dictionary only around reads and writes, so add-on
 * creation runs unlocked and both may create the same device. DeviceMissing placeholders are
 * returned to callers but never stored.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Data;

namespace Agilent.InstrDiag.Ctrl
{
    class DeviceDummies
    {
        #region singleton

        static DeviceDummies instance = null;
        Dictionary<String, DevInfo> deviceDummies;

        DeviceDummies()
        {
            deviceDummies = new Dictionary<String, DevInfo>();
        }

        internal static DeviceDummies Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DeviceDummies();
                }
                return instance;
            }
        }

        internal void StartCreating()
        {
            var thread = new Thread(CreatingThread);
            thread.Name = "DeviceLoading";
            thread.Start();
        }

        /// <summary>
        /// Returns the cached entry when there is one. Otherwise it maps the ID to its file name
        /// and searches devFiles for that name, using the full list from FileController when
        /// devFiles is null. It then asks LabAddons for the add-on that owns the file. An ID
        /// without ':' makes GetDevFileName throw.
        /// </summary>
        internal DevInfo GetDeviceCanvas(string devId, List<FileInfo> devFiles = null)
        {
            lock (deviceDummies)
            {
                if (deviceDummies.ContainsKey(devId))
                {
                    return deviceDummies[devId];
                }
            }

            ILabDevice dev = null;
            string instrType = string.Empty;
            var fileName = DeviceHelper.GetDevFileName(devId);
            if (devFiles == null)
            {
                devFiles = FileController.Instance.GetAllDevFiles();
            }

            // Only the file name is compared, not the folder, so if several folders hold the same
            // name the first one in the list wins.
            var foundFile = devFiles.Find(delegate(FileInfo retFile) { return retFile.Name == fileName; });
            if (foundFile != null)
            {
                var sd = LabAddons.GetAddonByFullPath(foundFile.FullName);
                if (sd != null)
                {
                    instrType = sd.AddonName;
                    dev = LabAddons.CreateDevice(sd.AddonName, devId);
                }
            }

            // No matching file or no add-on for it yields a DeviceMissing with an empty instrument
            // type.
            if (dev == null)
            {
                dev = new DeviceMissing(devId);
            }

            var retval = new DevInfo(instrType, dev);

            //Update cache:
            lock (deviceDummies)
            {
                // add/overwrite only real devices, no missing devices!
                if (!(dev is DeviceMissing))
                {
                    // Stores a separate DevInfo around the same device and overwrites any entry
                    // the background thread added since the first check.
                    deviceDummies[devId] = new DevInfo(instrType, dev);
                }
            }

            return retval;
        }

        #endregion

        #region private

        /// <summary>
        /// Body of the background thread. File names that give no ID, or that no add-on claims, are
        /// skipped. An existing real entry is kept; only a DeviceMissing entry is replaced. Any
        /// exception ends the whole pass after logging, and later files stay uncached.
        /// </summary>
        void CreatingThread()
        {
            try
            {
                var allFiles = FileController.Instance.GetAllDevFiles();
                for (var i = 0; i < allFiles.Count; i++)
                {
                    var devId = DeviceHelper.GetDevId(allFiles[i].Name);
                    if (!string.IsNullOrEmpty(devId))
                    {
                        // try to find if file belongs to a known module:
                        var sd = LabAddons.GetAddonByFullPath(allFiles[i].FullName);
                        if (sd != null)
                        {
                            // create dummy module (not yet connected!):
                            var labDevice = LabAddons.CreateDevice(sd.AddonName, devId);
                            lock (deviceDummies)
                            {
                                if (!deviceDummies.ContainsKey(devId))
                                {
                                    deviceDummies.Add(devId, new DevInfo(sd.AddonName, labDevice));
                                }
                                else if (deviceDummies[devId].LabDev is DeviceMissing)
                                {
                                    deviceDummies[devId] = new DevInfo(sd.AddonName, labDevice);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Controller, LogLevel.Error, Definitions.TRACE_NAME, "Caching failed", ex);
            }
        }
        #endregion

        #region internal

        /// <summary>
        /// Read-only pair of the add-on name and the device it created; the name is empty for
        /// DeviceMissing.
        /// </summary>
        internal class DevInfo
        {
            string instrType;
            ILabDevice labDev;

            public DevInfo(string instrType, ILabDevice labDev)
            {
                this.instrType = instrType;
                this.labDev = labDev;
            }

            internal string InstrType
            {
                get { return instrType; }
            }

            internal ILabDevice LabDev
            {
                get { return labDev; }
            }
        }
        #endregion
    }
}
