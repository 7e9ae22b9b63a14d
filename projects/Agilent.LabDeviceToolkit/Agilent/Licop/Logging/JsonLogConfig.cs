using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System;
using System.Runtime.Serialization.Json;

namespace Agilent.Licop.Logging
{
	/// <summary>
	/// A class for reading json log configuration files.
	/// </summary>
	/// <remarks>
	/// This class is used to load the default logging configuration if no logging is configured in code.
	/// Inserting a json file named after the library assembly alongside it will set the default configuration.
	/// If LogFilePerInstance is set to false, the file ending will be ".log" and the file will be reused upon
	/// each execution.
	/// If LogFilePerInstance is set to true or is not specified, the file ending will be ".{timestamp}.log" and a new file will be
	/// created upon each execution, leaving old log files behind.
	/// </remarks>
	internal class JsonLogConfig : IFileLoggerConfig
	{
		private XElement Config
		{
			get; set;
		}

		/// <summary>
		/// Constructs an instance of <see cref="JsonLogConfig"/>.
		/// </summary>
		/// <param name="path">The path to the json configuration file.</param>
		public JsonLogConfig(string path)
		{
			if (!File.Exists(path))
				throw new FileNotFoundException("The file specified could not be found.", path);

			// The JSON is mapped to an XML tree in which each property becomes an element named
			// after it, so XPath can query it.
			XmlReader jsonReader = JsonReaderWriterFactory.CreateJsonReader(File.ReadAllBytes(path), new XmlDictionaryReaderQuotas());
			Config = XElement.Load(jsonReader);
		}

		/// <summary>
		/// Gets the log level setting for a given log category.
		/// </summary>
		/// <param name="category">The log category.</param>
		/// <param name="level">The log level.</param>
		/// <returns>true if the level was retrieved, otherwise false.</returns>
		public bool GetLogLevel(LogCategory category, out LogLevel level)
		{
			// "//" finds the first element with the category name at any depth, not only at the
			// top level. Enum.TryParse matches the value case-sensitively.
			XElement element = Config.XPathSelectElement(string.Format("//{0}", category));
			LogLevel logLevel;
			if (element != null && Enum.TryParse(element.Value, out logLevel))
			{
				level = logLevel;
				return true;
			}
			level = LogLevel.Error;
			return false;
		}

		/// <summary>
		/// Gets whether the configuration has specified that log file should be unique per instance.
		/// </summary>
		/// <returns>true if not specified or specified as true in the configuration file, otherwise false.</returns>
		public bool IsLogFilePerInstance()
		{
			XElement element = Config.XPathSelectElement(string.Format("//LogFilePerInstance"));
			// Unlike the ini file, an absent setting here means a new log file for every run.
			if (element == null)
				return true;
			// A value other than true or false throws FormatException, and Logbook then drops this
			// configuration.
			return bool.Parse(element.Value);
		}
	}
}
