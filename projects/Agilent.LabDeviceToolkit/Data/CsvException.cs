using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Agilent.LabDeviceToolkit.Data
{
    /// <summary>
    /// Base of the exceptions thrown by the CSV data handler; carries the path of the file concerned.
    /// </summary>
    [Serializable]
    public class CsvException : Exception, ISerializable
    {
        private string _filePath;

        public CsvException()
        {
        }

        public CsvException(string message)
            : base(message)
        {
        }

        public CsvException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected CsvException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this._filePath = info.GetString("FilePath");
        }

        public CsvException(string filePath, string message)
            : base(message)
        {
            this._filePath = filePath;
        }

        public CsvException(string filePath, string message, Exception innerException)
            : base(message, innerException)
        {
            this._filePath = filePath;
        }

        /// <summary>
        /// Path of the file that caused the error; null for the constructors that take no path.
        /// </summary>
        public string FilePath
        {
            get { return this._filePath; }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FilePath", this._filePath);
            base.GetObjectData(info, context);
        }
    }
}
