using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Exception in case the plug-in cannot be found unambiguously,
    /// e.g. no version attribute.
    /// </summary>
    [Serializable]
    public class PlugInNotFoundException: PlugInException
    {
        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInNotFoundException(): base()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInNotFoundException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the
        /// PlugInNotFoundException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInNotFoundException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInNotFoundException(SerializationInfo info, 
                                          StreamingContext context)
            : base(info, context)
        {
        }

    }
}
