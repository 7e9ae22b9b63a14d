using System.ComponentModel;
using System;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Log result from a module of the instrument.
    /// Normally contains a HTML summary of a resuklt and a link to the HTML log file.
    /// </summary>
    /// <remarks>default instance construction with all string members = null
    /// The device properties (DeviceType and DeviceSerial) must be set with 
    /// values from the device with ILabDevice.Test = true. 
    /// Normally this is set from the instrument device function logger.
    /// </remarks>
    public interface ILogResult : INotifyPropertyChanged
    {
        /// <summary>
        /// Title for the Results pop-up window
        /// example:  "Latest Operations"
        /// </summary>
        string Title { get; set; }
        
        /// <summary>
        /// type of log, with the following values:
        /// string.Empty (no logs available)
        /// "Recent Results"
        /// "List of Results"
        /// </summary>
        string LogType { get; set; }

        /// <summary>
        /// Time stamp generated for the log
        /// example: "7/10/2007 8:44:19 AM"
        /// </summary>
        DateTime TimeStamp { get; set; }

        /// <summary>
        /// Summary of the results, in one of the following forms:
        /// (..)
        /// </summary>
        string Result { get; set; }

        /// <summary>
        /// Contains the local file path to the log file. This is a local path
        /// that the browser uses to open the log,
        /// example:  file:///c$/Agilent/Instrument devices/Logs/Logbook_20070710084419.html
        /// </summary>
        string FilePath { get; set; }

        /// <summary>
        /// Contains the user name of who performed the operation.
        /// <remarks>normaly this is set in the instrument logging functions, there is now ILabUsers intrface any more</remarks>
        /// </summary>
        string User { get; set; }

        /// <summary>
        /// Indicates if this result is an instrument result,
        /// i.e. not a module result and hence has no module type and SMI.
        /// </summary>
        bool InstrumentResult { get; set; }

        /// <summary>
        /// Contains the module type this log belongs to.
        /// </summary>
        string DeviceType { get; set; }

        /// <summary>
        /// Contains the module SMI this log belongs to.
        /// </summary>
        string DeviceSerial { get; set; }
    }
}
