/*
 * Records the license status of each device in a SQLite Device table, keyed in SetStatus by add-on
 * type, device type and serial. The constructor creates the table, and the lists and counts are
 * all read back from it. SetStatus marks both counts dirty. Each count is recomputed from the
 * table whenever its flag is set or it still holds -1.
 */
using Agilent.InstrDiag.DBData;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.InstrDiag.Controller.Licensing
{
    public class DataShareModuleTrackingDB
    {
        SQLiteConnection con = null;

        internal DataShareModuleTrackingDB(SQLiteConnection con)
        {
            this.con = con;
            InitDB();
        }

        void InitDB()
        {
            con.CreateTable<Device>();
        }

        bool countDirty = true;
        bool assignedLicensesDirty = true;
        /// <summary>
        /// A value of -1 means the figure has not been computed yet.
        /// </summary>
        int assignedLicenses = -1;
        int lastCount = -1;


        /// <summary>
        /// Materializes the matching rows first, then formats each one as DeviceType:DeviceSerial;
        /// for example, type X and serial 1 give "X:1".
        /// </summary>
        IEnumerable<string> getList(DeviceLicenseStatus status) => con.Table<Device>().Where(d => d.LicenseStatus == status).ToArray().Select(d => d.DeviceType + ":" + d.DeviceSerial);

        public IEnumerable<Device> All => con.Table<Device>().AsEnumerable();

        public IEnumerable<string> Removed => getList(DeviceLicenseStatus.Removed);

        public IEnumerable<string> Managed => getList(DeviceLicenseStatus.Managed);

        public IEnumerable<string> MissingLicense => getList(DeviceLicenseStatus.MissingLicense);

        /// <summary>
        /// This is the sum of LicenseCount over managed devices, so one device can account for
        /// several licenses.
        /// </summary>
        public int AssignedLicenses
        {
            get
            {
                if (assignedLicensesDirty || assignedLicenses == -1)
                    assignedLicenses = con.Table<Device>().Where(d => d.LicenseStatus == DeviceLicenseStatus.Managed).Sum(d => d.LicenseCount);
                return assignedLicenses;
            }
        }
        public int ManagedCount
        {
            get
            {
                if (countDirty || lastCount == -1)
                    lastCount = con.Table<Device>().Count(d => d.LicenseStatus == DeviceLicenseStatus.Managed);
                return lastCount;
            }
        }


        /// <summary>
        /// An existing row is updated and a missing one is inserted. Either way, the status, the
        /// count, the UTC time and this machine's name are overwritten.
        /// </summary>
        public void SetStatus(string AddonType, string DeviceType, string DeviceSerial, int LicenseCount, DeviceLicenseStatus Status)
        {
            bool insert = false;

            var device = con.Find<Device>(d => d.AddonType == AddonType && d.DeviceType == DeviceType && d.DeviceSerial == DeviceSerial);
            if (device == null)
            {
                device = new Device() { AddonType = AddonType, DeviceType = DeviceType, DeviceSerial = DeviceSerial, LicenseCount = LicenseCount };
                insert = true;
            }
            device.LicenseStatus = Status;
            device.LastUpdateUTC = DateTime.UtcNow;
            device.LastUploaderHostname = Environment.MachineName;
            device.LicenseCount = LicenseCount;
            if (insert)
                con.Insert(device);
            else
                con.InsertOrReplace(device);
            countDirty = true;
            assignedLicensesDirty = true;
        }
    }
}
