/*
 * Signals that an instrument is incomplete and lists the components found invalid. The list
 * survives serialization because it is written as a string array and read back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit.IO
{
	[Serializable]
	public class InstrumentIncompleteException : InstrumentException
	{
		/// <summary>
		/// Starts empty; the params constructors replace it, giving an empty array when no
		/// components are passed.
		/// </summary>
		public IEnumerable<string> InvalidComponents { get; set; } = new string[] { };

		public InstrumentIncompleteException()
			: base()
		{ }

		public InstrumentIncompleteException(string message, params string[] invalidComponents)
			: base(message)
		{
			InvalidComponents = invalidComponents;
		}

		public InstrumentIncompleteException(string message, Exception innerException, params string[] invalidComponents)
			: base(message, innerException)
		{
			InvalidComponents = invalidComponents;
		}

		/// <summary>
		/// Uses the given components instead of reading the serialized list.
		/// </summary>
		protected InstrumentIncompleteException(SerializationInfo info, StreamingContext context, params string[] invalidComponents)
			: base(info, context)
		{
			InvalidComponents = invalidComponents;
		}

		protected InstrumentIncompleteException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Reads the entry that GetObjectData writes; a null list stays null.
			InvalidComponents = (string[])info.GetValue("InvalidComponents", typeof(string[]));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Copies any sequence into a new array, so the stored value has the declared string[]
			// type.
			info.AddValue("InvalidComponents", InvalidComponents == null ? null : new List<string>(InvalidComponents).ToArray(), typeof(string[]));
		}

		public InstrumentIncompleteException(string instrumentIdentifier, string message, params string[] invalidComponents)
			: base(instrumentIdentifier, message)
		{
			InvalidComponents = invalidComponents;
		}

		public InstrumentIncompleteException(string instrumentIdentifier, string message, Exception innerException, params string[] invalidComponents)
			: base(instrumentIdentifier, message, innerException)
		{
			InvalidComponents = invalidComponents;
		}
	}
}
