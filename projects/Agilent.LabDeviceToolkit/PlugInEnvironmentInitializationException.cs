using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Exception that occurs during plug-in environment 
    /// initialization.
    /// </summary>
    [Serializable]
    public class PlugInEnvironmentInitializationException: PlugInTypeException
    {
        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInEnvironmentInitializationException()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInEnvironmentInitializationException(string message):
            base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInEnvironmentInitializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the
        /// PlugInEnvironmentInitializationException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInEnvironmentInitializationException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInEnvironmentInitializationException(SerializationInfo info,
                                      StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception that occurs during plug-in environment 
    /// finalization.
    /// </summary>
    [Serializable]
    public class PlugInEnvironmentFinalizationException: PlugInTypeException
    {
        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInEnvironmentFinalizationException()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInEnvironmentFinalizationException(string message): 
            base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInEnvironmentFinalizationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the
        /// PlugInEnvironmentFinalizationException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInEnvironmentFinalizationException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInEnvironmentFinalizationException(SerializationInfo info, 
                                      StreamingContext context)
            : base(info, context)
        {
        }
    }    
}
