using System.Collections.Generic;

namespace Agilent.InstrDiag.Common
{
  /// <summary>
  /// Provides usefull information about logfiles
  /// </summary>
  public interface ILogProvider
  {
    /// <summary>
    /// Maximum size of a logfile that can be written
    /// </summary>
    int MaximumLogSize { get; }

    /// <summary>
    /// Maximum length of the log entry that can be written
    /// </summary>
    int MaximumLogLength { get; }

    /// <summary>
    /// List of prepared log entry text templates
    /// </summary>
    /// <param name="deviceType">Module is specified by type</param>
    /// <param name="deviceSerial">and SMI number</param>
    /// <returns>List of templates for that module</returns>
    List<string> MaintenanceLogTemplates(string deviceType, string deviceSerial);

    /// <summary>
    /// Adds information to the logfile of the module
    /// </summary>
    /// <param name="deviceType">Logfile of the module is specified by type</param>
    /// <param name="deviceSerial">and SMI number</param>
    /// <param name="message">Add this as a message to logfile</param>
    /// <returns>The URL to the logfile of the module or null if something went wrong</returns>
    string WriteMaintenanceLog(string deviceType, string deviceSerial, string message);
  }

}
