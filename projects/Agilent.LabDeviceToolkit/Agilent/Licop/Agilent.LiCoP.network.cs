/*
 * Defines an exception that records its own stack trace when it is constructed and reports that
 * trace in place of the runtime's.
 */
namespace Agilent.Licop {
    
    using System;
    
    
    internal class ProtocolException : System.Exception {
        
        private string mStackTraceString;
        
        public ProtocolException() : 
                base() {
            // Skips one frame, this constructor, and includes file and line data where symbols
            // allow. The trace reflects where the exception was created, not where it was thrown.
            this.mStackTraceString = (new System.Diagnostics.StackTrace(1, true)).ToString();
        }
        
        public ProtocolException(string message) : 
                base(message) {
            this.mStackTraceString = (new System.Diagnostics.StackTrace(1, true)).ToString();
        }
        
        public ProtocolException(string message, System.Exception innerException) : 
                base(message, innerException) {
            this.mStackTraceString = (new System.Diagnostics.StackTrace(1, true)).ToString();
        }
        
        public override string StackTrace {
            get {
                return this.mStackTraceString;
            }
        }
    }
}
