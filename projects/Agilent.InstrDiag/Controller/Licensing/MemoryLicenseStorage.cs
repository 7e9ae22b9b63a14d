/*
 * Keeps license keys in an in-process list that callers add to and remove from, and returns that
 * same list as the license entries; nothing is persisted.
 */
using System;
using System.Collections.Generic;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.DBData;
using Agilent.InstrDiag.Lax;
using Agilent.InstrDiag.Lax.Services;
using Agilent.InstrDiag.Ctrl;
using SQLite;

namespace Agilent.InstrDiag.Controller.Licensing
{
    public class MemoryLicenseStorage : AbstractLicenseStorage, IManageableLicenseKeyStorage
    {
        private List<LicenseKey> licenses = new List<LicenseKey>();

        public void AddLicenseKey(LicenseKey key)
        {
            licenses.Add(key);
        }

        public void RemoveLicenseKey(LicenseKey licKey)
        {
            // Removes every key equal to the given one, so repeated adds all go at once.
            licenses.RemoveAll(lk => lk.Equals(licKey));
        }

        public override IEnumerable<ILicense> LicenseEntries
        {
            get
            {
                return licenses;
            }
        }
    }
}
