using System;
using System.Diagnostics;
using System.IO;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
    /// <summary>
    /// Provides a set of methods to log trace messages and exception information.
    /// </summary>
    public static class DebugOperations
    {        
        /// <summary>
        ///  Logs the specified trace information to the console and debug output.
        ///  When debugging hasn't been enabled, Debug functions aren't written to the trace listener collection.
        /// </summary>
        /// <param name="message">The trace message.</param>
        public static void LogTrace(string message)
        {
            // Written to both the console and the debug listeners, so the message still reaches
            // the console when debugging is not enabled.
            Console.WriteLine(message);
            Debug.WriteLine(message);
        }

        /// <summary>
        /// Logs the specified exception to log directory
        /// </summary>
        /// <param name="logDirectory">log directory</param>
        /// <param name="ex">exception information</param>
        /// <param name="additionalInformation">Additional information</param>
        public static void LogException(DirectoryInfo logDirectory, Exception ex, string additionalInformation)
        {
            // Logging is best effort: with no directory or no exception there is nothing to write,
            // so it returns without raising.
            if (logDirectory == null || ex == null)
            {
                return;
            }

            StreamWriter streamWriter = null;

            // A directory that cannot be created ends the call quietly, so a failure while logging
            // never replaces the exception being logged.
            try
            {
                if (!logDirectory.Exists)
                {
                    logDirectory.Create();
                }
            }
            catch
            {
                return;
            }

            if (logDirectory.Exists)
            {
                try
                {
                    // Every call appends to the same file in the directory, and each entry is
                    // separated by the dashed line written at the end.
                    string logFileName = logDirectory.FullName + "\\UnhandledExceptionLog.log";
                    // FileShare.ReadWrite lets another process keep the log open while this entry
                    // is appended.
                    var fileStream = new FileStream(logFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    streamWriter = new StreamWriter(fileStream);
                    streamWriter.WriteLine();
                    // The timestamp uses the local clock and the current culture's formats, so
                    // entries written under different cultures read differently.
                    streamWriter.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString());
                    streamWriter.Write(ex.ToString());
                    streamWriter.WriteLine();
                    if (!string.IsNullOrEmpty(additionalInformation))
                    {
                        streamWriter.Write("Additional information: " + additionalInformation);
                        streamWriter.WriteLine();
                    }

                    streamWriter.WriteLine ("-------------------------------------------------");
                    streamWriter.Flush();
                    streamWriter.Close();
                    fileStream.Close();
                }
                catch (Exception)
                { 
                }
            }
        }
   
    }
}
