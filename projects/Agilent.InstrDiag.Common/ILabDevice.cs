using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Provides data from a lab device
    /// </summary>
    public interface ILabDevice : INotifyPropertyChanged
    {
        /// <summary>
        /// Classification of the instrument driver
        /// </summary>
        string Classification { get; }

        /// <summary>
        /// Model Type
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Serial number
        /// </summary>
        string Serial { get; }

        /// <summary>
        /// Licenses for this device
        /// </summary>
        int LicenseCount { get; }

        /// <summary>
        /// Name, normally generated from Manufacturer + Typ
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Firmware revision
        /// </summary>
        string FwRevision { get; }

        /// <summary>
        /// Image of the device
        /// </summary>
        Image DeviceImage { get; }

        /// <summary>
        /// Status of the device
        /// </summary>
        Status Status { get; }

        /// <summary>
        /// Additional status information from the driver
        /// </summary>
        List<string> StatusInformation { get; }

        /// <summary>
        /// Summary of device information
        /// </summary>
        List<string> Details { get; }

        /// <summary>
        /// EMF compliance warnings
        /// </summary>
        List<string> EmfWarnings { get; }

        /// <summary>
        /// List of the logs of this device
        /// </summary>
        ReadOnlyCollection<ILogResult> Results { get; }

        /// <summary>
        /// Adds a log result to the device.
        /// </summary>
        /// <param name="result">New log result</param>
        /// <returns>True if the were new results added.</returns>
        bool AddResult(ILogResult result);

        /// <summary>
        /// Merges the results of the given device.
        /// </summary>
        /// <param name="mergeDev"></param>
        void MergeWith(ILabDevice mergeDev);
    }
}
