/*
 * A serializable exception that adds an instrument identifier to Exception. The identifier is
 * saved under the key InstrumentIdentifier in GetObjectData and read back by the protected
 * constructor, so both must keep that key.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Base of the exceptions about an instrument; carries the identifier of the instrument concerned.
	/// </summary>
	[Serializable]
	public class InstrumentException : Exception, ISerializable
	{
		private string _instrumentIdentifier;

		public InstrumentException()
			: base()
		{
		}

		public InstrumentException(string message)
			: base(message)
		{
		}

		public InstrumentException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected InstrumentException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// GetString throws if the key is absent, so data that lacks it cannot be deserialized.
			this._instrumentIdentifier = info.GetString("InstrumentIdentifier");
		}

		/// <summary>
		/// With two strings the identifier comes first and the message second, so swapped arguments
		/// compile without error.
		/// </summary>
		public InstrumentException(string instrumentIdentifier, string message)
			: base(message)
		{
			this._instrumentIdentifier = instrumentIdentifier;
		}

		public InstrumentException(string instrumentIdentifier, string message, Exception innerException)
			: base(message, innerException)
		{
			this._instrumentIdentifier = instrumentIdentifier;
		}

		/// <summary>
		/// Identifier of the instrument; null for the constructors that take none.
		/// </summary>
		public string InstrumentIdentifier
		{
			get { return this._instrumentIdentifier; }
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("InstrumentIdentifier", this._instrumentIdentifier);
			// The base call adds the message, inner exception and the other standard fields.
			base.GetObjectData(info, context);
		}
	}
}
