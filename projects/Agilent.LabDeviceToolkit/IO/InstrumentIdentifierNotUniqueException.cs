/*
 * Signals that an instrument identifier is not unique. It carries a message, or an instrument
 * identifier and a message, optionally with an inner exception.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit.IO
{
	[Serializable]
	public class InstrumentIdentifierNotUniqueException : InstrumentException
	{
		public InstrumentIdentifierNotUniqueException()
			: base()
		{
		}

		public InstrumentIdentifierNotUniqueException(string message)
			: base(message)
		{
		}

		public InstrumentIdentifierNotUniqueException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Rebuilds the exception during deserialization.
		/// </summary>
		protected InstrumentIdentifierNotUniqueException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// The first string goes to the base as the instrument identifier, not as the message.
		/// </summary>
		public InstrumentIdentifierNotUniqueException(string instrumentIdentifier, string message)
			: base(instrumentIdentifier, message)
		{
		}

		public InstrumentIdentifierNotUniqueException(string instrumentIdentifier, string message, Exception innerException)
			: base(instrumentIdentifier, message, innerException)
		{
		}
	}
}
