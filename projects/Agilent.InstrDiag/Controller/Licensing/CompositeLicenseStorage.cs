/*
 * Merges several license stores into one list and raises the allowance floor to twenty. Entries
 * from an NTGroupLicenseStorage are left out when the license.ignoreimplicitlevel user setting is
 * true; that setting is read again on each enumeration.
 */
using System.Collections.Generic;

namespace Agilent.InstrDiag.Controller.Licensing
{
    public class CompositeLicenseStorage : AbstractLicenseStorage
    {
        private const int MIN_ALLOWANCES = 20;
        private List<ILicenseStorage> storages = new List<ILicenseStorage>();

        public CompositeLicenseStorage() { }

        public override IEnumerable<ILicense> LicenseEntries
        {
            get
            {
                List<ILicense> l = new List<ILicense>();
                foreach (ILicenseStorage storage in storages)
                {
                    if (storage is NTGroupLicenseStorage && Ctrl.UserSettings.GetInstance("settings").Get<bool>("license.ignoreimplicitlevel", false))
                        continue;
                    l.AddRange(storage);
                }
                return l;
            }
        }
        public override int TotalAllowances
        {
            get
            {
                int allowances = base.TotalAllowances;
                // Falls back to 20 unless the sum is at least 20 and some usable license is above
                // Basic. A sum of 12 gives 20, a sum of 50 with only Basic licenses gives 20, and
                // a sum of 50 with a higher level gives 50.
                allowances = !(allowances >= MIN_ALLOWANCES && this.MaxProductLevel != Common.ProductLevel.Basic) ? MIN_ALLOWANCES : allowances;
                return allowances;
            }
        }

        public void AddLicenseStorage(ILicenseStorage storage)
        {
            storages.Add(storage);
        }
    }
}
