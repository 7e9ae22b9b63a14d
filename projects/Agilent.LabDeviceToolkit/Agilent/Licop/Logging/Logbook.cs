using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Agilent.Licop.Logging
{
	/// <summary>
	/// Provides functionality for logging messages.
	/// </summary>
	/// <remarks>
	/// Messages are logged by category and level.
	/// </remarks>
	internal static class Logbook
	{
		private static List<ILogger> mLoggers;
		private static object mLock;

		/// <summary>
		/// Constructs an instance of the <see cref="Logbook"/> class.
		/// </summary>
		static Logbook()
		{
			// At most one file logger is installed, from a config file beside this assembly. If
			// none is found, logging stays off until AddLogger is called.
			mLoggers = new List<ILogger>();
			mLock = new object();
			// check for json logger file first, to provide the ability to
			// have different configuration for different applications
			ILogger logger = null;
			// JSON takes precedence. The ini file is tried only when the JSON file is absent or
			// fails to load.
			if (CreateFileLogger(FileLoggerTypes.Json, out logger))
			{
				mLoggers.Add(logger);
			}
			else if (CreateFileLogger(FileLoggerTypes.Ini, out logger))
			{
				mLoggers.Add(logger);
			}
		}

		/// <summary>
		/// Adds a logger to the instance that will log all messages received.
		/// </summary>
		/// <param name="logger">The logger to add.</param>
		public static void AddLogger(ILogger logger)
		{
			// Nulls are ignored. Adding the same logger twice delivers every message to it twice.
			if (logger == null)
				return;
			lock (mLock)
			{
				mLoggers.Add(logger);
			}
		}

		/// <summary>
		/// Closes a logger and removes it from the instance.
		/// </summary>
		/// <param name="logger">The logger to remove.</param>
		public static void RemoveLogger(ILogger logger)
		{
			if (logger == null)
				return;
			lock (mLock)
			{
				// The logger is closed even if it was never in the list.
				logger.Close();
				mLoggers.Remove(logger);
			}
		}

		/// <summary>
		/// Determines if the logbook has a logger assigned whose type is exactly the specified type.
		/// </summary>
		/// <param name="t">Specified logger type</param>
		/// <returns>true if the logbook has an existing logger of exactly the specified type, otherwise false.</returns>
		public static bool HasLoggerType(Type t)
		{
			lock (mLock)
			{
				foreach (ILogger logger in mLoggers)
				{
					// The type must match exactly, so a subclass of t does not count.
					if (logger.GetType().Equals(t))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Writes a message to the log.
		/// </summary>
		/// <param name="category">The category to log the message under.</param>
		/// <param name="level">The severity level of the message.</param>
		/// <param name="format">A string.Format compatible format string.</param>
		/// <param name="args">Any optional arguments to the format string.</param>
		public static void Write(LogCategory category, LogLevel level, string format, params object[] args)
		{
			lock (mLock)
			{
				// Formatting is skipped when there are no loggers. The invariant culture keeps
				// numbers formatted the same on every machine.
				if (mLoggers.Count == 0)
					return;
				Write(category, level, string.Format(CultureInfo.InvariantCulture, format, args));
			}
		}

		/// <summary>
		/// Writes a message to the log.
		/// </summary>
		/// <param name="category">The category to log the message under.</param>
		/// <param name="level">The severity level of the message.</param>
		/// <param name="message">The message to log.</param>
		public static void Write(LogCategory category, LogLevel level, string message)
		{
			lock (mLock)
			{
				for (int i = 0; i < mLoggers.Count; ++i)
				{
					try
					{
						// This runs under the lock, so loggers receive messages one at a time and
						// in order.
						mLoggers[i].Write(category, level, message);
					}
					catch
					{
						mLoggers[i].Close();
						// A logger that throws is closed and dropped. Decrementing i keeps the
						// loop on the element that moved into this slot.
						mLoggers.RemoveAt(i--);
					}
				}
			}
		}

		/// <summary>
		/// Writes a message including a binary buffer to the log.
		/// </summary>
		/// <param name="category">The category to log the message under.</param>
		/// <param name="level">The severity level of the message.</param>
		/// <param name="buffer">The byte buffer to log.</param>
		/// <param name="length">The number of bytes in the buffer to log.</param>
		/// <param name="format">A string.Format compatible format string.</param>
		/// <param name="args">Any optional arguments to the format string.</param>
		public static void WriteBinary(LogCategory category, LogLevel level, byte[] buffer, int length, string format, params object[] args)
		{
			lock (mLock)
			{
				if (mLoggers.Count == 0)
					return;
				WriteBinary(category, level, buffer, length, string.Format(CultureInfo.InvariantCulture, format, args));
			}
		}

		/// <summary>
		/// Writes a message including a binary buffer to the log.
		/// </summary>
		/// <param name="category">The category to log the message under.</param>
		/// <param name="level">The severity level of the message.</param>
		/// <param name="buffer">The byte buffer to log.</param>
		/// <param name="length">The number of bytes in the buffer to log.</param>
		/// <param name="message">The message to log.</param>
		public static void WriteBinary(LogCategory category, LogLevel level, byte[] buffer, int length, string message)
		{
			lock (mLock)
			{
				for (int i = 0; i < mLoggers.Count; ++i)
				{
					try
					{
						mLoggers[i].WriteBinary(category, level, buffer, length, message);
					}
					catch
					{
						mLoggers[i].Close();
						mLoggers.RemoveAt(i--);
					}
				}
			}
		}

		/// <summary>
		/// Util function to create a file logger standalone.
		/// </summary>
		/// <param name="path">The path to create the logfile at.</param>
		/// <param name="config">The logconfiguration to use.</param>
		/// <param name="logger">The newly created logger</param>
		/// <returns>true if the logger was succesfully created, otherwise false.</returns>
		public static bool CreateFileLogger(string path, LogConfiguration config, out Logger logger)
		{
			FileLogger newLogger = new FileLogger(path);
			try
			{
				newLogger.Open();
				// Only the categories present in config are enabled, and all others stay silent in
				// the new logger.
				foreach (var setting in config)
					newLogger.SetLogLevel(setting.Key, setting.Value);
			}
			catch
			{
				logger = null;
				return false;
			}

			logger = newLogger;
			return true;
		}

		private static bool CreateFileLogger(FileLoggerTypes loggerType, out ILogger logger)
		{
			// Paths derive from this library's own location: X.dll is configured by X.json or
			// X.ini in the same folder.
			String exePath = Assembly.GetExecutingAssembly().Location;
			String fileExtension = (loggerType == FileLoggerTypes.Json ? ".json" : ".ini");
			String confPath = Path.ChangeExtension(exePath, fileExtension);
			if (File.Exists(confPath))
			{
				try
				{
					IFileLoggerConfig logConfig = null;
					if (loggerType == FileLoggerTypes.Json)
					{
						logConfig = new JsonLogConfig(confPath);
					}
					else
					{
						logConfig = new IniLogConfig(confPath);
					}
					bool logFilePerInstance = logConfig.IsLogFilePerInstance();

					String logFilePath;
					if (logFilePerInstance)
					{
						// ChangeExtension replaces ".dll" with a UTC timestamp down to
						// microseconds plus ".log", so each run gets its own file.
						logFilePath = Path.ChangeExtension(exePath, string.Format("{0:yyyy-MM-dd_HH-mm-ss_ffffff}.log", DateTime.UtcNow));
					}
					else
					{
						logFilePath = Path.ChangeExtension(exePath, ".log");
					}

					FileLogger fileLogger = new FileLogger(logFilePath);
					fileLogger.Open();
					// A category is enabled only when the config reports a level for it.
					foreach (LogCategory cat in Enum.GetValues(typeof(LogCategory)))
					{
						LogLevel level;
						if (logConfig.GetLogLevel(cat, out level))
						{
							fileLogger.SetLogLevel(cat, level);
						}
					}

					logger = fileLogger;
				}
				catch
				{
					// Any failure, including a malformed file, yields no logger instead of an
					// exception escaping the static constructor.
					logger = null;
					return false;
				}
				return true;
			}

			logger = null;
			return false;
		}

		private static bool CreateTraceSourceLogger(out Logger logger)
		{
			// Each category gets its own TraceSource, so the application's trace configuration
			// decides where the output goes.
			TraceSourceLogger newLogger = new TraceSourceLogger();
			try
			{
				newLogger.Open();
			}
			catch
			{
				logger = null;
				return false;
			}

			logger = newLogger;
			return true;
		}

		private enum FileLoggerTypes
		{
			Ini,
			Json
		}
	}
}
