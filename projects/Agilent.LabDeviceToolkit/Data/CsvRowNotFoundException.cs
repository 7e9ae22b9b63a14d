using System;

namespace Agilent.LabDeviceToolkit.Data
{
    /// <summary>
    /// Represents the exception that is thrown a row cannot be found.
    /// </summary>
    [Serializable]
    public class CsvRowNotFoundException : CsvException, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvRowNotFoundException"/> class.
        /// </summary>
        public CsvRowNotFoundException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvRowNotFoundException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        public CsvRowNotFoundException(string message)
            : base(message)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvRowNotFoundException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Exception that is the cause of the current exception.</param>
        public CsvRowNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvRowNotFoundException"/> class.
        /// </summary>
        /// <param name="info">Serialized object data about the exception being thrown.</param>
        /// <param name="context">Contextual information about the source or destination.</param>
        protected CsvRowNotFoundException(System.Runtime.Serialization.SerializationInfo info,
                   System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvRowNotFoundException"/> class.
        /// </summary>
        /// <param name="filePath">Path of the file that caused the error.</param>
        /// <param name="message">Message that describes the error.</param>
        public CsvRowNotFoundException(string filePath, string message)
            : base(filePath, message)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvRowNotFoundException"/> class.
        /// </summary>
        /// <param name="filePath">Path of the file that caused the error.</param>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Exception that is the cause of the current exception.</param>
        public CsvRowNotFoundException(string filePath, string message, Exception innerException)
            : base(filePath, message, innerException)
        {            
        }
    }
}
