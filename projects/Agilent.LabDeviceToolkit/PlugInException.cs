using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Base exception class for general plug-in exceptions.
    /// </summary>
    [Serializable]
    public class PlugInException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PlugInException(): base()
        {
        }

        /// <summary>
        /// Constructor with a message.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInException(string message): base(message)
        {
        }
    
        /// <summary>
        /// Constructor with a message and inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the
        /// PlugInException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
