/*
 * Enumerable collection of licenses that also exposes a maximum product level and a total
 * allowance count.
 */
namespace Agilent.InstrDiag.Controller.Licensing
{
    using Agilent.InstrDiag.Common;
    using System.Collections;
    using System.Collections.Generic;

    public interface ILicenseStorage : IEnumerable<ILicense>, IEnumerable
    {
        ProductLevel MaxProductLevel { get; }

        int TotalAllowances { get; }
    }
}
