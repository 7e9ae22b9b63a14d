using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Exception due to an issue with a plug-in type.
    /// </summary>
    [Serializable]
    public class PlugInTypeException: PlugInException
    {
        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInTypeException(): base()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInTypeException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInTypeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the
        /// PlugInTypeException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInTypeException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInTypeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
