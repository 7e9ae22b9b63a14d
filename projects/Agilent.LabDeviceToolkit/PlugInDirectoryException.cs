using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Exception with the plug-in directory.
    /// </summary>
    [Serializable]
    public class PlugInDirectoryException: PlugInException, ISerializable
    {
        private string _directory;

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public PlugInDirectoryException():base()
        {
        }

        /// <summary>
        /// Constructor with error description.
        /// </summary>
        /// <param name="message">Error description.</param>
        public PlugInDirectoryException(string message): base(message)
        {
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// inner exception.
        /// </summary>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInDirectoryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// A serialization constructor.
        /// </summary>
        /// <param name="info">Serialization info for the PlugInDirectoryException
        /// instance.</param>
        /// <param name="context">Streaming context information for 
        /// the PlugInDirectoryException instance.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        protected PlugInDirectoryException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // "Directory" must match the key written in GetObjectData, or deserialization of this
            // exception fails.
            this._directory = info.GetString("Directory");
        }

        /// <summary>
        /// Constructor with error description and a pointer to the
        /// directory where the error occurred.
        /// </summary>
        /// <param name="directory">The directory where the error occurred.</param>
        /// <param name="message">Error description.</param>
        public PlugInDirectoryException(string directory, string message)
            :base(message)
        {
            // With two string arguments the directory comes first and the message second.
            this._directory = directory;
        }

        /// <summary>
        /// Constructor with error description, a pointer to the
        /// directory where the error occurred, and a pointer to the
        /// in inner exception.
        /// </summary>
        /// <param name="directory">The directory where the error occurred.</param>
        /// <param name="message">Error description.</param>
        /// <param name="innerException">The inner exception.</param>
        public PlugInDirectoryException(string directory, string message, Exception innerException)
            : base(message, innerException)
        {
            this._directory = directory;
        }

        /// <summary>
        /// Gets the directoru.
        /// </summary>
        /// <value>The directory.</value>
        /// <remarks>
        /// The plug-in directory defines where the plug-in search algorithm 
        /// will search recursively for plug-ins. It will search each directory, 
        /// subdirectory and each assembly in the directories for plug-ins.
        /// </remarks>
        public string Direcory
        {
            get { return this._directory; }
        }

        #region ISerializable Members

        /// <summary>
        /// Populates a SerializationInfo object with the data needed 
        /// to serialize the PlugInDirectoryException object.
        /// </summary>
        /// <param name="info">A System.Runtime.Serialization.SerializationInfo object 
        /// containing the information required to serialize the PlugInDirectoryException object.</param>
        /// <param name="context">A System.Runtime.Serialization.StreamingContext structure 
        /// containing the source and destination of the serialized stream associated 
        /// with the PlugInDirectoryException object.</param>
        /// <exception cref="ArgumentNullException"><c>info</c> is null.</exception>
        [SecurityPermissionAttribute(SecurityAction.Demand,
                                     SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Stored together with the base exception data so the directory survives when the
            // exception is passed across an application domain or remoting boundary.
            info.AddValue("Directory", this._directory);

            base.GetObjectData(info, context);
        }

        #endregion
    }
}
