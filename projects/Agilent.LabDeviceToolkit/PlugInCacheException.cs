using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Exception for problems with the plug-in cache file.
    /// </summary>
    /// <remarks>
    /// This exception is thrown in the following situations:
    /// <list type="bullet">
    /// <item><description>Unable to write the cache file to disk, or read from it.</description></item>
    /// <item><description>The cache file is corrupted and unusable.</description></item>
    /// <item><description>The cache file is corrupted and the user declined not to replace it.</description></item>
    /// </list>
    /// </remarks>
    [Serializable]
    public class PlugInCacheException: PlugInException, ISerializable
    {
        private string _cachePath;

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInCacheException():base()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInCacheException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception try, catch statement.</param>
        public PlugInCacheException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the PlugInCacheException instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInCacheException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInCacheException(SerializationInfo info, StreamingContext context):
            base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Reads the key that GetObjectData writes; both must use the same name, "CachePath",
            // or deserialization throws.
            this._cachePath = info.GetString("CachePath");
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// cache location where the error occurred.
        /// </summary>
        /// <param name="cachePath">The cache location where the error occurred.</param>
        /// <param name="message">Error description.</param>
        public PlugInCacheException(string cachePath, string message)
            :base(message)
        {
            // cachePath comes first; with two string arguments this overload is chosen rather than
            // (message, innerException).
            this._cachePath = cachePath;
        }

        /// <summary>
        /// Constructor with error description,  a pointer to the
        /// cache location where the error occurred, and a pointer to the
        /// in inner exception.
        /// </summary>
        /// <param name="cachePath">The cache location where the error occurred.</param>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInCacheException(string cachePath, string message, Exception innerException)
            : base(message, innerException)
        {
            this._cachePath = cachePath;
        }

        /// <summary>
        /// Gets the cache path.
        /// </summary>
        /// <value>The cache path.</value>
        /// <remarks>
        /// This is the directory path where the plug-in cache file should be stored.
        /// </remarks>
        public string CachePath
        {
            // Null for the constructors that take no path.
            get { return this._cachePath; }
        }

        #region ISerializable Members

        /// <summary>
        /// Populates a SerializationInfo object with the data needed 
        /// to serialize the PlugInCacheException object.
        /// </summary>
        /// <param name="info">A System.Runtime.Serialization.SerializationInfo object 
        /// containing the information required to serialize the PlugInCacheException object. </param>
        /// <param name="context">A System.Runtime.Serialization.StreamingContext structure 
        /// containing the source and destination of the serialized stream associated 
        /// with the PlugInCacheException object.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        [SecurityPermissionAttribute(SecurityAction.Demand,
                                     SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            
            // The field is added before the base data; the key must match the one in the
            // serialization constructor.
            info.AddValue("CachePath", this._cachePath);
            
            base.GetObjectData(info, context);
        }

        #endregion
    }
}
