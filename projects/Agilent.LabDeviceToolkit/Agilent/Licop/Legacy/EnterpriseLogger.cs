/*
 * Forwards log messages by reflection to static methods of a logging assembly loaded at runtime by
 * its full name, so no compile-time reference to it is needed. Open resolves the priority value
 * and the five method handles once; Write and WriteBinary then only pick a handle and invoke it.
 * Open must succeed before any write, since the handles stay null until then. When the assembly or
 * its types cannot be found, Open throws, and the caller can catch that to skip this logger.
 */
using System;
using System.Reflection;

namespace Agilent.Licop.Legacy {
    internal class EnterpriseLogger : Logger {
        private MethodInfo mErrorMethod;
        private MethodInfo mWarningMethod;
        private MethodInfo mInfoMethod;
        private MethodInfo mDebugMethod;
        private MethodInfo mDebugBinaryMethod;

        private Object mLoggingPriority;

        public EnterpriseLogger() {}

        public override void Open() {
            Assembly te = Assembly.Load("Agilent.Shared.CustomEnterpriseLogging, Version=1.0.0.0, Culture=neutral, PublicKeyToken=35bc8ce423c5b5cc");
            Type prio = te.GetType("Agilent.Shared.CustomEnterpriseLogging.LoggingPriorities");
            // Every call passes this same priority value, so the log level alone chooses the
            // target method.
            mLoggingPriority = Enum.Parse(prio, "Normal");

            Type logger = te.GetType("Agilent.Shared.CustomEnterpriseLogging.CustomLogger");

            // Signature used to pick the overloads taking a message, an array of category names
            // and a priority.
            Type[] types = new Type[] { typeof(String), typeof(String[]), prio };
            mErrorMethod = logger.GetMethod("AddErrorLog", types);
            mWarningMethod = logger.GetMethod("AddWarningLog", types);
            mInfoMethod = logger.GetMethod("AddInfoLog", types);
            mDebugMethod = logger.GetMethod("AddDebugLog", types);

            types = new Type[] { typeof(Byte[]), typeof(Int32), typeof(String[]), prio };
            mDebugBinaryMethod = logger.GetMethod("AddDebugBinaryLog", types);
        }

        public override void Close() {
        }

        public override void Write(LogCategory category, LogLevel level, String message) {
            Object[] parameters = new Object[] { message, new String[] { category.ToString() }, mLoggingPriority };
            // The null targets below invoke the static methods; a level outside the four cases is
            // dropped without any call.
            switch (level) {
                case LogLevel.Error:
                    mErrorMethod.Invoke(null, parameters);
                    break;
                case LogLevel.Warning:
                    mWarningMethod.Invoke(null, parameters);
                    break;
                case LogLevel.Information:
                    mInfoMethod.Invoke(null, parameters);
                    break;
                case LogLevel.Verbose:
                    mDebugMethod.Invoke(null, parameters);
                    break;
            }
        }

        public override void WriteBinary(LogCategory category, LogLevel level, Byte[] buffer, Int32 length, String message) {
            // The message goes through the level-mapped method, but the bytes always go to the
            // debug binary method whatever the level.
            Write(category, level, message);
            Object[] parameters = new Object[] { buffer, length, new String[] { category.ToString() }, mLoggingPriority };
            mDebugBinaryMethod.Invoke(null, parameters);
        }
    }
}
