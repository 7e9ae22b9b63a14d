namespace Agilent.Licop.Logging
{
	/// <summary>
	/// Specifying interface for loggers.
	/// </summary>
	public interface ILogger
	{
		/// <summary>
		/// Closes the logger.
		/// </summary>
		void Close();

		/// <summary>
		/// Writes a message to the logger.
		/// </summary>
		/// <param name="category">The log category.</param>
		/// <param name="level">The log level.</param>
		/// <param name="message">The message to log.</param>
		void Write(LogCategory category, LogLevel level, string message);

		/// <summary>
		/// Writes a binary buffer to the logger.
		/// </summary>
		/// <param name="category">The log category.</param>
		/// <param name="level">The log level.</param>
		/// <param name="buffer">The byte buffer.</param>
		/// <param name="length">The number of bytes to log.</param>
		/// <param name="message">The message to log.</param>
		void WriteBinary(LogCategory category, LogLevel level, byte[] buffer, int length, string message);
	}
}
