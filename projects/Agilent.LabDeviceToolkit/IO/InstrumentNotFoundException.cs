/*
 * Signals that an instrument was not found. It carries a message, or an instrument identifier and
 * a message, optionally with an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit.IO
{
	[Serializable]
	public class InstrumentNotFoundException : InstrumentException
	{
		public InstrumentNotFoundException()
			: base()
		{
		}

		public InstrumentNotFoundException(string message)
			: base(message)
		{
		}

		public InstrumentNotFoundException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Rebuilds the exception during deserialization.
		/// </summary>
		protected InstrumentNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// The first string goes to the base as the instrument identifier, not as the message.
		/// </summary>
		public InstrumentNotFoundException(string instrumentIdentifier, string message)
			: base(instrumentIdentifier, message)
		{
		}

		public InstrumentNotFoundException(string instrumentIdentifier, string message, Exception innerException)
			: base(instrumentIdentifier, message, innerException)
		{
		}
	}
}
