using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Status Information for a instrument, as well as all measurement devices for this instrument
    /// </summary>
    public interface ILabInstrument : INotifyPropertyChanged
    {
        /// <summary>
        /// Name of the instrument in the system, this have to be unique
        /// </summary>
        string InstrName { get; }

        /// <summary>
        /// Instrument driver type
        /// </summary>
        string InstrType { get; set; }

        /// <summary>
        /// Physical adress in the network
        /// </summary>
        string InstrAddress { get; }

        /// <summary>
        /// Description of the instrument
        /// </summary>
        string InstrDescription { get; }

        /// <summary>
        /// Contact in case of problems
        /// </summary>
        string InstrContact { get; }

        /// <summary>
        /// Instrument Status
        /// </summary>
        Status InstrStatus { get; }

        /// <summary>
        /// When this status was reached
        /// </summary>
        DateTime InstrStatusSince { get; }

        /// <summary>
        /// Reconnect to a instrument, automatically on loss of connection
        /// </summary>
        bool InstrReconnect { get; }

        /// <summary>
        /// Serial of the instrument
        /// </summary>
        [Obsolete("Don´t use there is no serial of the Instrument. You should use the ILabDevice!")]
        string InstrSerial { get; }

        /// <summary>
        /// Serial of devices attached to this instrument, is always the first device
        /// </summary>
        string SelectedDev { get; }

        /// <summary>
        /// List of the devices of this instrument
        /// </summary>
        ReadOnlyCollection<ILabDevice> InstrDevList { get; }

        /// <summary>
        /// List of all devices attended to this instrument
        /// </summary>
        ReadOnlyCollection<string> InstrDevRefList { get; }

        /// <summary>
        /// Control class
        /// </summary>
        IInstrumentAdapter Control { get; }

        /// <summary>
        /// Gets the specified device of this instrument or returns NULL if not available.
        /// </summary>
        /// <param name="deviceType">Type of device code</param>
        /// <param name="deviceSerial">Serial of device code</param>
        /// <returns>Device with given type and serial</returns>
        ILabDevice GetDevice(string deviceType, string deviceSerial);

        /// <summary>
        /// Updates informations about the Instrument and the devices this instrument controlls. It will updates all Logs and functions for the modules, if oparations have finished.
        /// </summary>
        /// <param name="devices">List of available devices, connected devices must be found first.</param>
        /// <returns>True if the list is updated</returns>  
        bool UpdateDevices(List<ILabDevice> devices);

        /// <summary>
        /// Add new device for this instrument
        /// </summary>
        /// <param name="labDev">Information and link to functions of the device for this lab</param>
        /// <param name="position">Insert position</param>
        void AddDevice(ILabDevice labDev, int position);

        /// <summary>
        /// Removes a connected device
        /// </summary>
        /// <param name="deviceType">Device Driver Typ</param>
        /// <param name="deviceSerial">Device Serialnumber</param>
        void RemoveDevice(string deviceType, string deviceSerial);

        /// <summary>
        /// Adds result logs to the instrument
        /// The method can be called with different intial contruction status
        /// </summary>
        /// <param name="logs">Logs to add to this instrument.</param>
        void AddLog(List<ILogResult> logs);
    }
}
