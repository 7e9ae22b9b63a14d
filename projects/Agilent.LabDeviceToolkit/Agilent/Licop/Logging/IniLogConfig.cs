using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Agilent.Licop.Logging
{
	/// <summary>
	/// A class for reading ini log configuration files.
	/// </summary>
	/// <remarks>
	/// This class is used to load the default logging configuration if no logging is configured in code.
	/// Inserting an ini file named after the library assembly alongside it will set the default configuration.
	/// If LogFilePerInstance is set to false, the file ending will be ".log" and the file will be reused upon
	/// each execution. This is the traditional mode of operation.
	/// If LogFilePerInstance is set to true, the file ending will be ".{timestamp}.log" and a new file will be
	/// created upon each execution, leaving old log files behind.
	/// </remarks>
	internal class IniLogConfig : IFileLoggerConfig
	{
		/// <summary>
		/// This is the ANSI variant of the Windows profile API, and the file is read again on every
		/// call.
		/// </summary>
		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnValue, int size, string path);

		private string IniPath
		{
			get; set;
		}

		/// <summary>
		/// Constructs an instance of <see cref="IniLogConfig"/>.
		/// </summary>
		/// <param name="path">The path to the ini configuration file.</param>
		public IniLogConfig(string path)
		{
			if (!File.Exists(path))
				throw new FileNotFoundException("The file specified could not be found.", path);
			IniPath = path;
		}

		/// <summary>
		/// Gets the log level setting for a given log category.
		/// </summary>
		/// <param name="category">The log category.</param>
		/// <param name="level">The log level.</param>
		/// <returns>true if the level was retrieved, otherwise false.</returns>
		public bool GetLogLevel(LogCategory category, out LogLevel level)
		{
			// A missing key yields the default "Error", which parses, so the method then returns
			// true with Error.
			level = LogLevel.Error;

			string levelStr = ReadValue("Logging", category.ToString(), level.ToString());
			// Matching is exact and case-sensitive: "Verbose" is accepted, while "verbose" makes
			// this return false.
			if (!System.Enum.IsDefined(typeof(LogLevel), levelStr))
				return false;

			level = (LogLevel)System.Enum.Parse(typeof(LogLevel), levelStr);
			return true;
		}

		/// <summary>
		/// Gets whether the configuration has specified that log file should be unique per instance.
		/// </summary>
		/// <returns>true if specified in the configuration file and true, otherwise false.</returns>
		public bool IsLogFilePerInstance()
		{
			string logFilePerInstanceConfig = ReadValue("Logging", "LogFilePerInstance", "false");
			bool logFilePerInstance = false;
			// Any value other than a case-insensitive "true" gives false, so per-instance files
			// are off by default.
			return bool.TryParse(logFilePerInstanceConfig, out logFilePerInstance) && logFilePerInstance;
		}

		private string ReadValue(string section, string key, string defaultValue)
		{
			StringBuilder returnValue = new StringBuilder(255);
			// The empty default lets an absent or empty key be replaced by defaultValue. Values
			// longer than the 255-character buffer are cut short.
			int size = GetPrivateProfileString(section, key, "", returnValue, 255, IniPath);

			return returnValue.Length > 0 ? returnValue.ToString() : defaultValue;
		}
	}
}
