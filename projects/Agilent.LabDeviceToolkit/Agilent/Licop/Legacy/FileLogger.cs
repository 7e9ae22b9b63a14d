/*
 * Appends timestamped, comma-separated log lines to a text file, filtered per category by a
 * configured maximum level. Open must run before any write. A write failure closes the logger,
 * which also clears its configuration, so every later call is filtered out before it reaches the
 * null stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Agilent.Licop.Legacy {
    internal class FileLogger : Logger {
        private String mPath;
        private StreamWriter mStream;
        private Dictionary<LogCategory, LogLevel> mConfig;

        public FileLogger(String path) {
            mPath = path;
            mConfig = new Dictionary<LogCategory, LogLevel>();
        }

        public override void Open() {
            mStream = new StreamWriter(mPath, true);
            // Each line reaches the file as soon as it is written, so nothing is lost if the
            // process stops without Close.
            mStream.AutoFlush = true;
        }

        public override void Close() {
            mConfig.Clear();
            mStream.Close();
            mStream = null;
        }

        public override void Write(LogCategory category, LogLevel level, String message) {
            if (IsActive(category, level)) {
                try {
                    mStream.WriteLine("{0}, {1}, {2}, {3}"
                        , DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")
                        , category.ToString(), level.ToString(), message);
                } catch {
                    Close();
                }
            }
        }

        public override void WriteBinary(LogCategory category, LogLevel level, Byte[] buffer, Int32 length, String message) {
            if (IsActive(category, level)) {
                Write(category, level, message);
                // Write may have closed the logger after a failure, leaving no stream for the
                // dump.
                if (mStream == null) { return; }
                try {
                    String[] log = GetBinaryDump(buffer, length);
                    foreach (String line in log) { mStream.WriteLine("\t" + line); }
                } catch {
                    Close();
                }
            }
        }

        public void SetLogLevel(LogCategory category, LogLevel level) {
            mConfig[category] = level;
        }

        /// <summary>
        /// A category with no entry logs nothing. Levels compare by enum order, Error lowest: with
        /// Information (2) set, Error, Warning and Information pass and Verbose (3) is rejected.
        /// </summary>
        private Boolean IsActive(LogCategory category, LogLevel level) {
            LogLevel logLevel;
            if (mConfig.TryGetValue(category, out logLevel)) {
                if (logLevel >= level) { return true; }
            }
            return false;
        }
    }
}
