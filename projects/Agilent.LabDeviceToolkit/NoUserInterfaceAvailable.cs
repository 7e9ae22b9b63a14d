/*
 * Declares a serializable exception that only forwards its message and inner exception to
 * Exception, and keeps the protected constructor used when it is deserialized.
 */
using System;

namespace Agilent.LabDeviceToolkit
{
    [Serializable]
    public class NoUserInterfaceAvailable : Exception
    {
        public NoUserInterfaceAvailable() { }
        public NoUserInterfaceAvailable(string message) : base(message) { }
        public NoUserInterfaceAvailable(string message, Exception innerException) : base(message, innerException) { }
        protected NoUserInterfaceAvailable(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
