/*
 * Signals an invalid instrument. It carries a message, or an instrument identifier and a message,
 * optionally with an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit.IO
{
	[Serializable]
	public class InstrumentInvalidException : InstrumentException
	{
		public InstrumentInvalidException()
			: base()
		{
		}

		public InstrumentInvalidException(string message)
			: base(message)
		{
		}

		public InstrumentInvalidException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Rebuilds the exception during deserialization.
		/// </summary>
		protected InstrumentInvalidException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// The first string goes to the base as the instrument identifier, not as the message.
		/// </summary>
		public InstrumentInvalidException(string instrumentIdentifier, string message)
			: base(instrumentIdentifier, message)
		{
		}

		public InstrumentInvalidException(string instrumentIdentifier, string message, Exception innerException)
			: base(instrumentIdentifier, message, innerException)
		{
		}
	}
}
