/*
 * Appends entries to one log file under the user's local application data. The three shorter
 * overloads fill in an empty source or a null exception and forward to the five-argument Write,
 * which builds the line, takes a shared lock and appends it.
 */
using System;
using System.Globalization;
using System.IO;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// The program's log file: one line an entry with time, category, level, source and text, and
    /// the exception below it. A log that cannot be written is skipped: logging never throws.
    /// </summary>
    public static class FileLogger
    {
        /// <summary>
        /// Guards directory creation and the append together, so concurrent callers in this process
        /// never interleave their lines.
        /// </summary>
        private static readonly object sync = new object();

        private static readonly string logFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Agilent", "LogFiles", "InstrDiag.log");

        public static void Write(LogCategory category, LogLevel level, string message)
        {
            // Source is an empty string, not null, so its tab-separated column is still present
            // but empty.
            Write(category, level, string.Empty, message, null);
        }

        public static void Write(LogCategory category, LogLevel level, string message, Exception exception)
        {
            Write(category, level, string.Empty, message, exception);
        }

        public static void Write(LogCategory category, LogLevel level, string source, string message)
        {
            Write(category, level, source, message, null);
        }

        public static void Write(LogCategory category, LogLevel level, string source, string message, Exception exception)
        {
            // Invariant culture keeps the timestamp and enum text independent of the user's
            // locale; fields are tab-separated.
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}\t{4}",
                DateTime.Now, category, level, source, message);
            // Concatenation uses the exception's ToString, so its type, message and stack trace
            // follow on the next lines.
            if (exception != null)
                line += Environment.NewLine + exception;
            try
            {
                lock (sync)
                {
                    // This call does nothing when the folder exists, so running it on every write
                    // lets the first write create the folder.
                    Directory.CreateDirectory(Path.GetDirectoryName(logFile));
                    File.AppendAllText(logFile, line + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
