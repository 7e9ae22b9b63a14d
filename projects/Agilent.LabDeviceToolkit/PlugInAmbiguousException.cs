using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Exception for an ambiguous plug-in search / activation.
    /// </summary>
    [Serializable]
    public class PlugInAmbiguousException: PlugInException
    {
        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInAmbiguousException(): 
            base()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInAmbiguousException(string message): 
            base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInAmbiguousException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the
        /// PlugInAmbiguousException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInAmbiguousException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInAmbiguousException(SerializationInfo info, 
                                        StreamingContext context)
            : base(info, context)
        {
        }
    }
}
