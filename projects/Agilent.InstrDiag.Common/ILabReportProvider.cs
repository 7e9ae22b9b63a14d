/*
 * Exposes the list of ILabReport objects a provider makes available.
 */
using System.Collections.Generic;

namespace Agilent.InstrDiag.Common
{
    public interface ILabReportProvider
    {
        /// <summary>
        /// Reports
        /// </summary>
        List<ILabReport> Reports { get; }
    }
}
