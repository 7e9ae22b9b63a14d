/*
 * Supplies per-category log levels and whether each run gets its own log file.
 */
using System.Xml.XPath;

namespace Agilent.Licop.Logging
{
    internal interface IFileLoggerConfig
    {
        bool GetLogLevel(LogCategory category, out LogLevel level);

        bool IsLogFilePerInstance();
    }
}
