namespace Agilent.LabDeviceToolkit
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Exception that is thrown when a plug-in fails to load.
	/// </summary>
	[Serializable]
	public class PlugInLoadException : PlugInTypeException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlugInLoadException"/> class.
		/// </summary>
		public PlugInLoadException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlugInLoadException"/> class with the specified message.
		/// </summary>
		/// <param name="message">The message <see cref="Exception.Message" /> that describes the exception.</param>
		public PlugInLoadException(string message) :
			base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlugInLoadException"/> class with the specified message and inner exception.
		/// </summary>
		/// <param name="message">The message <see cref="Exception.Message" /> that describes the exception.</param>
		/// <param name="innerException">The inner cause <see cref="Exception.InnerException" /> of the current exception.</param>
		public PlugInLoadException(string message, Exception innerException) :
			base(message, innerException)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PlugInLoadException"/> class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		protected PlugInLoadException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}
	}
}
