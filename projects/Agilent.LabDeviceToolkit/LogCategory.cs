using System;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// The degree of seriousness of a log
    /// </summary>
    [Obsolete("Use Agilent.LabDeviceToolkit.Xml.LOG_CATEGORY")]
    public enum LogCategory
    {
        /// <summary>
        /// Indicates a message output by a test
        /// </summary>
        LogMessage = 0,

        /// <summary>
        /// Indicates the test raised a warning
        /// </summary>
        LogWarning = 1,

        /// <summary>
        /// Indicates the test raised an error
        /// </summary>
        LogError = 2
    }
}
