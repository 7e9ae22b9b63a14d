using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Exception for a null plug-in type.
    /// </summary>
    [Serializable]
    public class PlugInTypeNullException: PlugInTypeException
    {
        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInTypeNullException()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInTypeNullException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInTypeNullException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the
        /// PlugInTypeNullException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInTypeNullException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInTypeNullException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
