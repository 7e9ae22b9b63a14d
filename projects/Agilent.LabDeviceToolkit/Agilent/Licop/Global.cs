using System;
using System.Linq;
using Agilent.Licop.Logging;

namespace Agilent.Licop
{ 
    /// <summary>
    /// Contains logging and other debug helper functions for easier testing and
    /// API initialization.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// The lock serialises SetLogging only; AddLogger and RemoveLogger go straight to Logbook
        /// without it.
        /// </summary>
        private static object lockObj = new object();
        private static Agilent.Licop.Logging.Logger mLogger;

        /// <summary>
        /// Modifies the logging behavior to an existing or new log file with
        /// respect to an appropriate configuration settings. If another log file is already opened, the
        /// current logger will be replaced with a new instance of this method's logger.
        /// </summary>
        /// 
        /// <param name="path">Be a valid path</param>
        /// <param name="config">The logging configuration which will be applied if file creation is successful</param>
        public static void SetLogging(String path, LogConfiguration config)
        {
            // Removing and re-adding must happen as one step, or two concurrent calls could leave
            // two file loggers registered, one of them no longer tracked.
            lock (lockObj)
            {
                // Overwrite old logger if available
                if (mLogger != null)
                {
                    Logbook.RemoveLogger(mLogger);
                    // If creating the new logger fails, the old one stays removed, so file logging
                    // is off afterwards instead of continuing to the previous file.
                    mLogger = null;
                }

                // Try to create a new logger from file system
                if (Logbook.CreateFileLogger(path, config, out mLogger))
                    Logbook.AddLogger(mLogger);
            }            
        }

        /// <summary>
        /// Add a logger by adding a user defined instance from <see cref="ILogger"/>
        /// </summary>
        public static void AddLogger(ILogger logger)
        {
            Logbook.AddLogger(logger);
        }

        /// <summary>
        /// Remove a logger by removing a user defined instance from <see cref="ILogger"/>
        /// </summary>
        public static void RemoveLogger(ILogger logger)
        {
            Logbook.RemoveLogger(logger);
        }
    }
}
