using System;
using System.Collections.Generic;
using System.IO;

namespace Agilent.Licop.Logging
{
	/// <summary>
	/// Provides an <see cref="ILogger"/> implementation logging into a text file.
	/// </summary>
	internal class FileLogger : Logger
	{
		private string mPath;
		private StreamWriter mStream;
		private Dictionary<LogCategory, LogLevel> mConfig;

		/// <summary>
		/// Constructs an instance of <see cref="FileLogger"/>.
		/// </summary>
		public FileLogger(string path)
		{
			mPath = path;
			mConfig = new Dictionary<LogCategory, LogLevel>();
		}

		/// <summary>
		/// Opens the logger.
		/// </summary>
		public override void Open()
		{
			// The file is opened in append mode, so an existing log is extended rather than
			// replaced. AutoFlush writes each line through immediately.
			mStream = new StreamWriter(mPath, true);
			mStream.AutoFlush = true;
		}

		/// <summary>
		/// Stops the logger.
		/// </summary>
		public override void Close()
		{
			// Clearing the configuration makes IsActive false for every category, so later writes
			// are skipped instead of touching the null stream.
			mConfig.Clear();
			mStream.Close();
			mStream = null;
		}

		/// <summary>
		/// Writes a message to the logger.
		/// </summary>
		/// <param name="category">The log category.</param>
		/// <param name="level">The log level.</param>
		/// <param name="message">The message to log.</param>
		public override void Write(LogCategory category, LogLevel level, string message)
		{
			if (IsActive(category, level))
			{
				try
				{
					// Timestamps are local time with milliseconds. A failed write closes the
					// logger for the rest of its life.
					mStream.WriteLine("{0}, {1}, {2}, {3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), category.ToString(), level.ToString(), message);
				}
				catch
				{
					Close();
				}
			}
		}

		/// <summary>
		/// Writes a binary buffer to the logger.
		/// </summary>
		/// <param name="category">The log category.</param>
		/// <param name="level">The log level.</param>
		/// <param name="buffer">The byte buffer.</param>
		/// <param name="length">The number of bytes to log.</param>
		/// <param name="message">The message to log.</param>
		public override void WriteBinary(LogCategory category, LogLevel level, byte[] buffer, int length, string message)
		{
			if (IsActive(category, level))
			{
				// The header line is written first, then each dump row follows on its own line,
				// indented with a tab.
				Write(category, level, message);
				if (mStream == null)
					return;

				try
				{
					string[] dump = GetBinaryDump(buffer, length);
					foreach (string line in dump)
						mStream.WriteLine("\t" + line);
				}
				catch
				{
					Close();
				}
			}
		}

		/// <summary>
		/// Sets the log level for a given log category.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <param name="level">The level.</param>
		public void SetLogLevel(LogCategory category, LogLevel level)
		{
			mConfig[category] = level;
		}

		/// <summary>
		/// Helper function to determine if a category and level combination are active.
		/// </summary>
		/// <param name="category">The log category.</param>
		/// <param name="level">The log level.</param>
		/// <returns>true if logging should occur, otherwise false.</returns>
		private bool IsActive(LogCategory category, LogLevel level)
		{
			LogLevel categoryLevel;
			if (mConfig.TryGetValue(category, out categoryLevel))
			{
				// Levels rank by enum order: a category set to Information logs Error, Warning and
				// Information, but not Verbose. An unconfigured category logs nothing.
				if (categoryLevel >= level)
					return true;
			}

			return false;
		}
	}
}
