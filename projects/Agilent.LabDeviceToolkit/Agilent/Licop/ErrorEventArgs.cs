using System;

namespace Agilent.Licop
{
	/// <summary>
	/// This class contains the error information of from a specific communication process.
	/// For example in systems using bus transports, there can be bad timing of the bus samples.
	/// </summary>
	public class ErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ErrorEventArgs"/> class.
		/// </summary>
		/// <param name="error">An error category.</param>
		/// <param name="message">An error message.</param>
		/// <param name="exception">An exception object of a module code. This value may be <c>null</c> if only lower layer threw an exception.</param>
		public ErrorEventArgs(CommunicationError error, string message, Exception exception)
		{
            // The exception may be null when only a lower layer reported the error.
            this.Error = error;
            this.Message = message;
            this.ErrorException = exception;
		}

		/// <summary>
        /// Flag which defines the reason why this error has been raised
		/// </summary>
        public CommunicationError Error { get; private set; }
        
        /// <summary>
        /// Messages describing the error
        /// </summary>
        public String Message { get; private set; }

		/// <summary>
		/// Exception if exists
		/// </summary>
        public Exception ErrorException { get; private set; }
	}
}
