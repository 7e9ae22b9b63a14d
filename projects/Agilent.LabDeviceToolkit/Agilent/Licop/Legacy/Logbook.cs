/*
 * Defines the log categories and levels, a per-category level table, and a static hub that fans
 * each message out to a list of loggers. The hub's static constructor registers a file logger when
 * an INI file sits beside the assembly, and a reflection-based logger when its assembly loads;
 * other loggers come in through AddLogger. All list access happens under one lock. A logger whose
 * write throws is closed and dropped so the rest keep running.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Agilent.Licop.Legacy {
    public enum LogCategory {
        Appdata,
        Protocol,
        Trigger,
        Capture,
        Rawdata,
    }

    /// <summary>
    /// Declaration order matters: FileLogger treats a higher value as more verbose, so Error (0) is
    /// the narrowest setting and Verbose (3) the widest.
    /// </summary>
    public enum LogLevel {
        Error,
        Warning,
        Information,
        Verbose,
    }

    /// <summary>
    /// Per-category level table handed to CreateFileLogger; only the categories set here are copied
    /// to the logger.
    /// </summary>
    public class LogConfiguration : IEnumerable<KeyValuePair<LogCategory, LogLevel>> {
        private Dictionary<LogCategory, LogLevel> mConfig;

        public LogConfiguration() {
            mConfig = new Dictionary<LogCategory, LogLevel>();
        }

        public void SetLogLevel(LogCategory category, LogLevel level) {
            mConfig[category] = level;
        }

        /// <summary>
        /// An unset category reports Error, though enumeration yields only the categories actually
        /// set.
        /// </summary>
        public LogLevel GetLogLevel(LogCategory category) {
            if (mConfig.ContainsKey(category)) { return mConfig[category]; }
            return LogLevel.Error;
        }

        public void Reset() {
            mConfig.Clear();
        }

        public IEnumerator<KeyValuePair<LogCategory, LogLevel>> GetEnumerator() {
            foreach (KeyValuePair<LogCategory, LogLevel> pair in mConfig) { yield return pair; }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    internal static class Logbook {
        private static List<Logger> mLoggers;
        private static Object mLock;

        static Logbook() {
            mLoggers = new List<Logger>();
            mLock = new Object();

            Logger logger = null;
            if (CreateIniFileLogger(out logger)) { mLoggers.Add(logger); }
            if (CreateEnterpriseLogger(out logger)) { mLoggers.Add(logger); }
        }

        public static void AddLogger(Logger logger) {
            if (logger == null) return;
            lock (mLock) {
                mLoggers.Add(logger);
            }
        }

        public static void RemoveLogger(Logger logger) {
            if (logger == null) return;
            lock (mLock) {
                logger.Close();
                mLoggers.Remove(logger);
            }
        }

        /// <summary>
        /// With no loggers the format step is skipped. The inner Write takes the same lock again,
        /// which works because Monitor locks are reentrant on one thread.
        /// </summary>
        public static void Write(LogCategory category, LogLevel level, String format, params Object[] args) {
            lock (mLock) {
                if (mLoggers.Count == 0) return;
                Write(category, level, String.Format(CultureInfo.InvariantCulture, format, args));
            }
        }

        public static void Write(LogCategory category, LogLevel level, String message) {
            lock (mLock) {
                // Decrementing i after RemoveAt keeps the next logger from being skipped: with [A,
                // B, C] and B throwing at i = 1, B is removed, i drops to 0, and the loop moves on
                // to C at index 1.
                for (Int32 i = 0; i < mLoggers.Count; i++) {
                    try {
                        mLoggers[i].Write(category, level, message);
                    } catch {
                        mLoggers[i].Close();
                        mLoggers.RemoveAt(i--);
                    }
                }
            }
        }

        public static void WriteBinary(LogCategory category, LogLevel level, Byte[] buffer, Int32 length, String format, params Object[] args) {
            lock (mLock) {
                if (mLoggers.Count == 0) return;
                WriteBinary(category, level, buffer, length, String.Format(CultureInfo.InvariantCulture, format, args));
            }
        }

        public static void WriteBinary(LogCategory category, LogLevel level, Byte[] buffer, Int32 length, String message) {
            lock (mLock) {
                for (Int32 i = 0; i < mLoggers.Count; i++) {
                    try {
                        mLoggers[i].WriteBinary(category, level, buffer, length, message);
                    } catch {
                        mLoggers[i].Close();
                        mLoggers.RemoveAt(i--);
                    }
                }
            }
        }

        /// <summary>
        /// The logger is only built and configured here; the caller must still pass it to AddLogger
        /// before it receives messages. A failed Open yields false and a null logger.
        /// </summary>
        public static Boolean CreateFileLogger(String path, LogConfiguration config, out Logger logger) {
            FileLogger fileLogger = new FileLogger(path);
            try {
                fileLogger.Open();
                foreach (KeyValuePair<LogCategory, LogLevel> pair in config) { fileLogger.SetLogLevel(pair.Key, pair.Value); }
            } catch {
                logger = null;
                return false;
            }
            logger = fileLogger;
            return true;
        }

        private static Boolean CreateIniFileLogger(out Logger logger) {
            String assemblyPath = Assembly.GetExecutingAssembly().Location;
            // The settings file and the log file share the assembly's path and name and differ
            // only in extension.
            String configPath = Path.ChangeExtension(assemblyPath, ".ini");

            if (File.Exists(configPath)) {
                String logPath = Path.ChangeExtension(assemblyPath, ".log");

                FileLogger fileLogger = new FileLogger(logPath);
                try {
                    fileLogger.Open();
                    IniFile iniFile = new IniFile(configPath);

                    foreach (LogCategory category in Enum.GetValues(typeof(LogCategory))) {
                        // Each category is read from the Logging section under its own name, such
                        // as Protocol=Verbose. Enum.IsDefined with a string matches only exact,
                        // case-sensitive member names, so a number or a misspelling leaves that
                        // category off.
                        String val = iniFile.ReadValue("Logging", category.ToString(), "");
                        if (Enum.IsDefined(typeof(LogLevel), val)) {
                            LogLevel level = (LogLevel)Enum.Parse(typeof(LogLevel), val);
                            fileLogger.SetLogLevel(category, level);
                        }
                    }

                    logger = fileLogger;
                    return true;
                } catch {
                    logger = null;
                    return false;
                }
            }
            logger = null;
            return false;
        }

        /// <summary>
        /// Returns false when the logging assembly or its types cannot be resolved, which leaves
        /// that logger out of the static list.
        /// </summary>
        private static Boolean CreateEnterpriseLogger(out Logger logger) {
            EnterpriseLogger EnterpriseLogger = new EnterpriseLogger();

            try {
                EnterpriseLogger.Open();
            } catch {
                logger = null;
                return false;
            }
            logger = EnterpriseLogger;
            return true;
        }

        private static Boolean CreateTraceSourceLogger(out Logger logger) {
            TraceSourceLogger traceSourceLogger = new TraceSourceLogger();

            try {
                traceSourceLogger.Open();
            } catch {
                logger = null;
                return false;
            }
            logger = traceSourceLogger;
            return true;
        }
    }
}
