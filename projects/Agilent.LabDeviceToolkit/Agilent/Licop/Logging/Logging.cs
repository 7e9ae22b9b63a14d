namespace Agilent.Licop.Logging
{
	/// <summary>
	/// Specifies the log categories.
	/// </summary>
	public enum LogCategory
	{
		/// <summary>
		/// Used for logging data flow.
		/// </summary>
		Appdata,

		/// <summary>
		/// Used for logging protocol flow.
		/// </summary>
		Protocol,

		/// <summary>
		/// Specifies trigger system events.
		/// </summary>
		Trigger,

		/// <summary>
		/// Specifies capture system events.
		/// </summary>
		Capture,

		/// <summary>
		/// Specifies rawdata capture details.
		/// </summary>
		Rawdata
	}

	/// <summary>
	/// Specifies the log levels.
	/// </summary>
	public enum LogLevel
	{
		/// <summary>
		/// Only log errors.
		/// </summary>
		Error,

		/// <summary>
		/// Log errors and warnings.
		/// </summary>
		Warning,

		/// <summary>
		/// Log errors, warnings and information.
		/// </summary>
		Information,

		/// <summary>
		/// Log everything.
		/// </summary>
		Verbose
	}
}
