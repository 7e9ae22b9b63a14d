using System;

namespace Agilent.LabDeviceToolkit.Data
{
    /// <summary>
    /// Represents the exception that is thrown when the header for
    /// the CSV file is not set before writing or modifying data.
    /// </summary>
    [Serializable]
    public class CsvHeaderNotSetException : CsvException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CsvHeaderNotSetException"/> class.
        /// </summary>
        public CsvHeaderNotSetException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvHeaderNotSetException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        public CsvHeaderNotSetException(string message)
            : base(message)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvHeaderNotSetException"/> class.
        /// </summary>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Exception that is the cause of the current exception.</param>
        public CsvHeaderNotSetException(string message, Exception innerException)
            : base(message, innerException)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvHeaderNotSetException"/> class.
        /// </summary>
        /// <param name="info">Serialized object data about the exception being thrown.</param>
        /// <param name="context">Contextual information about the source or destination.</param>
        protected CsvHeaderNotSetException(System.Runtime.Serialization.SerializationInfo info,
                   System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvHeaderNotSetException"/> class.
        /// </summary>
        /// <param name="filePath">Path of the file that caused the error.</param>
        /// <param name="message">Message that describes the error.</param>
        public CsvHeaderNotSetException(string filePath, string message)
            : base(filePath, message)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvHeaderNotSetException"/> class.
        /// </summary>
        /// <param name="filePath">Path of the file that caused the error.</param>
        /// <param name="message">Message that describes the error.</param>
        /// <param name="innerException">Exception that is the cause of the current exception.</param>
        public CsvHeaderNotSetException(string filePath, string message, Exception innerException)
            : base(filePath, message, innerException)
        {            
        }
    }
}
