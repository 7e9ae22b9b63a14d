/*
 * Base for license stores: subclasses supply LicenseEntries, and this class makes the store
 * enumerable over them and derives two figures from the entries. Both figures skip licenses that
 * are not valid, and licenses whose expiry date has already passed when compared with local time.
 */
using System.Collections.Generic;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.Licensing
{
    public abstract class AbstractLicenseStorage : ILicenseStorage
    {
        public virtual int TotalAllowances
        {
            get
            {
                int sum = 0;
                // Sums the allowances of usable licenses. int.MaxValue marks an unlimited license
                // and ends the loop at once; for example, 5, then unlimited, then 3 gives
                // int.MaxValue.
                foreach (ILicense license in this)
                {
                    if (!license.Valid)
                        continue;
                    if (license.HasExpiryDate && license.ExpiryDate < System.DateTime.Now)
                    {
                        continue;
                    }
                    if (license.Allowances == int.MaxValue) return int.MaxValue;
                    sum += license.Allowances;
                }
                return sum;
            }
        }

        public virtual ProductLevel MaxProductLevel
        {
            get
            {
                // Starts at Basic, so with no usable license the result is Basic. Levels are
                // ranked by the enum's order.
                ProductLevel maxProductLevel = ProductLevel.Basic;

                foreach (ILicense license in this)
                {
                    if (!license.Valid)
                        continue;
                    if (license.HasExpiryDate && license.ExpiryDate < System.DateTime.Now)
                    {
                        continue;
                    }
                    if (license.ProductLevel > maxProductLevel) maxProductLevel = license.ProductLevel;
                }
                return maxProductLevel;
            }
        }

        public System.Collections.Generic.IEnumerator<ILicense> GetEnumerator()
        {
            return LicenseEntries.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public abstract IEnumerable<ILicense> LicenseEntries
        {
            get;
        }
    }
}
