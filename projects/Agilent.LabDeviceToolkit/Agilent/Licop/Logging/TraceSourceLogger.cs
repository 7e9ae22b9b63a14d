/*
 * Sends log messages to one TraceSource per category and maps each log level to the matching trace
 * event type. Binary buffers are written as the message line followed by hex dump lines. Open must
 * run before Write, because the sources are only created there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Agilent.Licop.Logging
{
	/// <summary>
	/// Provides an <see cref="ILogger"/> implementation wrapping <see cref="TraceSource"/> instances.
	/// </summary>
	internal class TraceSourceLogger : Logger
	{
		private Dictionary<LogCategory, TraceSource> mTraceSources;

		/// <summary>
		/// Constructs an instance of <see cref="TraceSourceLogger"/>.
		/// </summary>
		public TraceSourceLogger()
		{
			mTraceSources = new Dictionary<LogCategory, TraceSource>();
		}

		public override void Open()
		{
			foreach (LogCategory category in Enum.GetValues(typeof(LogCategory)))
				mTraceSources[category] = new TraceSource("Agilent.Licop." + category.ToString());
		}

		public override void Close()
		{
			foreach (var traceSource in mTraceSources.Values)
				traceSource.Close();
		}

		public override void Write(LogCategory category, LogLevel level, string message)
		{
			TraceEventType eventType;

			switch (level)
			{
				case LogLevel.Error: eventType = TraceEventType.Error; break;
				case LogLevel.Warning: eventType = TraceEventType.Warning; break;
				case LogLevel.Information: eventType = TraceEventType.Information; break;
				case LogLevel.Verbose: eventType = TraceEventType.Verbose; break;
				// Values outside the four defined levels, such as an integer cast to LogLevel, are
				// dropped silently.
				default:
					return;
			}

			// Filtering is left to the TraceSource's configured switch.
			mTraceSources[category].TraceEvent(eventType, 0, message);
		}

		public override void WriteBinary(LogCategory category, LogLevel level, byte[] buffer, int length, string message)
		{
			Write(category, level, message);
			// Each dump line holds 16 bytes, padded with ?? so a 5-byte buffer still gives one
			// full line.
			string[] dump = GetBinaryDump(buffer, length);
			foreach (string line in dump)
				Write(category, level, line);
		}
	}
}
