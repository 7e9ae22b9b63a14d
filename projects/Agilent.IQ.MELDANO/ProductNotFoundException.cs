/*
 * Defines a serializable exception for a failed product lookup, with constructors that set the
 * message directly, build it from a product name, wrap an inner exception, or restore it from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;


namespace Agilent.IQ.MELDANO
{
    /// <summary>
    /// This exception should be thrown when requested logical product id wasn't found 
    /// </summary>
    [Serializable]
    public class ProductNotFoundException : Exception
    {
        #region Constructor

        /// <summary>
        /// The message comes first and the product name is appended with no separator, so ("P1",
        /// "Missing: ") gives "Missing: P1".
        /// </summary>
        public ProductNotFoundException(string productName, string message) : base(message + productName)
        {                
        }

        public ProductNotFoundException(string message) : base(message)
        {
        }

        public ProductNotFoundException()
        {
        }

        public ProductNotFoundException(string message, Exception ex) : base(message, ex)
        {
        }

        /// <summary>
        /// Called by the runtime serializer to rebuild the exception from stored data.
        /// </summary>
        protected ProductNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
