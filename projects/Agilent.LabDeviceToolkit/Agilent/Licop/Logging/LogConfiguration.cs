using System.Collections;
using System.Collections.Generic;

namespace Agilent.Licop.Logging
{
	/// <summary>
	/// Provides configuration functionality for a <see cref="FileLogger"/>.
	/// </summary>
	public class LogConfiguration : IEnumerable<KeyValuePair<LogCategory, LogLevel>>
	{
		private Dictionary<LogCategory, LogLevel> mConfig;

		/// <summary>
		/// Constructs an instance of <see cref="LogConfiguration"/>.
		/// </summary>
		public LogConfiguration()
		{
			mConfig = new Dictionary<LogCategory, LogLevel>();
		}

		/// <summary>
		/// Sets the log level for a given category.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <param name="level">The new log level.</param>
		public void SetLogLevel(LogCategory category, LogLevel level)
		{
			mConfig[category] = level;
		}

		/// <summary>
		/// Gets the log level for a given category.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <returns>The lowest level of any messages that will be logged.</returns>
		public LogLevel GetLogLevel(LogCategory category)
		{
			// An unset category reports Error here. It is not enumerated, though, so a FileLogger
			// built from this configuration logs nothing for it.
			if (mConfig.ContainsKey(category))
				return mConfig[category];
			return LogLevel.Error;
		}

		/// <summary>
		/// Resets the instance to its default configuration.
		/// </summary>
		public void Reset()
		{
			mConfig.Clear();
		}

		public IEnumerator<KeyValuePair<LogCategory, LogLevel>> GetEnumerator()
		{
			// This enumerates the live dictionary, so changing the configuration during
			// enumeration throws InvalidOperationException.
			foreach (var item in mConfig)
			{
				yield return item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
