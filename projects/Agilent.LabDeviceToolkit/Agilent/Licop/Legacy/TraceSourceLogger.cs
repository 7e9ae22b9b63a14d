/*
 * Routes log messages to System.Diagnostics trace sources, one per category, named Agilent.Licop
 * plus the category name, so listeners and switches can be set per category in the application
 * configuration. Open must run before Write, because the indexer lookup throws for a category that
 * has no source yet.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Agilent.Licop.Legacy {
    internal class TraceSourceLogger : Logger {
        private Dictionary<LogCategory, TraceSource> mTraceSources;

        public TraceSourceLogger() {
            mTraceSources = new Dictionary<LogCategory, TraceSource>();
        }

        public override void Open() {
            foreach (LogCategory category in Enum.GetValues(typeof(LogCategory))) { mTraceSources[category] = new TraceSource("Agilent.Licop." + category.ToString()); }
        }

        /// <summary>
        /// Sources are closed but stay in the dictionary.
        /// </summary>
        public override void Close() {
            foreach (TraceSource source in mTraceSources.Values) { source.Close(); }
        }

        public override void Write(LogCategory category, LogLevel level, String message) {
            TraceEventType type;
            // Maps each level to the matching trace event type; any other value is dropped without
            // tracing.
            switch (level) {
                case LogLevel.Error:
                    type = TraceEventType.Error;
                    break;
                case LogLevel.Warning:
                    type = TraceEventType.Warning;
                    break;
                case LogLevel.Information:
                    type = TraceEventType.Information;
                    break;
                case LogLevel.Verbose:
                    type = TraceEventType.Verbose;
                    break;
                default:
                    return;
            }
            mTraceSources[category].TraceEvent(type, 0, message);
        }

        public override void WriteBinary(LogCategory category, LogLevel level, Byte[] buffer, Int32 length, String message) {
            Write(category, level, message);
            // Each dump row becomes its own trace event, with the same level and category as the
            // message.
            String[] log = GetBinaryDump(buffer, length);
            foreach (String line in log) { Write(category, level, line); }
        }
    }
}
