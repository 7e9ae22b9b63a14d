using System;
using System.Runtime.Serialization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Exception for a problem with the plug-in cache file that 
    /// indicates that the file has a bad format.
    /// </summary>
    /// <remarks>
    /// This exception is thrown in the following situations:
    /// <list type="bullet">
    /// <item><description>The cache file is corrupted and unusable.</description></item>
    /// <item><description>The cache file is corrupted and the user declined not to replace it.</description></item>
    /// </list>
    /// </remarks>
    [Serializable]
    public class PlugInCacheBadFormatException: PlugInCacheException
    {
        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInCacheBadFormatException()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInCacheBadFormatException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception try, catch statement.</param>
        public PlugInCacheBadFormatException(string message, 
                                          Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the
        /// PlugInCacheBadFormatException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInCacheBadFormatException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInCacheBadFormatException(SerializationInfo info, 
                                      StreamingContext context):
            base(info, context)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// cache location where the error occurred.
        /// </summary>
        /// <param name="cachePath">The cache location where the error occurred.</param>
        /// <param name="message">Error description.</param>
        public PlugInCacheBadFormatException(string cachePath, 
                                          string message)
            :base(cachePath, message)
        {
        }

        /// <summary>
        /// Constructor with error description,  a pointer to the
        /// cache location where the error occurred, and a pointer to the
        /// in inner exception.
        /// </summary>
        /// <param name="cachePath">The cache location where the error occurred.</param>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInCacheBadFormatException(string cachePath, string message, 
                                         Exception innerException)
            : base(cachePath, message, innerException)
        {
        }
    }
}
