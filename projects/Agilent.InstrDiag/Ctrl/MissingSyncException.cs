using System;
using System.Runtime.Serialization;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>This exception is raised if no Synch Context is given to run emulation</summary>
    [Serializable()]
    public class MissingSyncException : System.Exception
    {
        /// <summary>
        /// The protected constructor lets a [Serializable] exception be rebuilt when it is
        /// deserialized.
        /// </summary>
        public MissingSyncException() : base() { }
        public MissingSyncException(string msg) : base(msg) { }
        public MissingSyncException(string msg, Exception innerException) : base (msg, innerException) { }
        protected MissingSyncException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
