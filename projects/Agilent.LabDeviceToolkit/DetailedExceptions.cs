/*
 * Defines eight exception types named after steps before or after initialize, activate, start,
 * stop and release, so a caller can tell which step failed from the type it catches. Each class
 * only hands its message and inner exception to Exception and adds no fields or logic. Every class
 * is marked serializable and keeps the protected serialization constructor, so an instance can be
 * rebuilt after being serialized. The classes are independent of one another and share no state.
 */
using System;

namespace Agilent.LabDeviceToolkit
{
    [Serializable]
    public class BeforeInitializeFailedException : Exception
    {
        /// <summary>
        /// The parameterless constructor leaves Message at the default text that Exception
        /// supplies.
        /// </summary>
        public BeforeInitializeFailedException() { }
        public BeforeInitializeFailedException(string message) : base(message) { }
        /// <summary>
        /// Passing innerException keeps the original failure reachable through InnerException, so
        /// its type and stack trace are not lost when it is wrapped.
        /// </summary>
        public BeforeInitializeFailedException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// The serialization machinery calls this to restore Message, InnerException and the stack
        /// trace from info; because it is protected, subclasses can still chain to it.
        /// </summary>
        protected BeforeInitializeFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    /// <summary>
    /// This has the same shape as the class above, and only the type differs, which is what a catch
    /// clause matches on.
    /// </summary>
    [Serializable]
    public class BeforeActivateFailedException : Exception
    {
        public BeforeActivateFailedException() { }
        public BeforeActivateFailedException(string message) : base(message) { }
        public BeforeActivateFailedException(string message, Exception innerException) : base(message, innerException) { }
        protected BeforeActivateFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    [Serializable]
    public class AfterActivateFailedException : Exception
    {
        public AfterActivateFailedException() { }
        public AfterActivateFailedException(string message) : base(message) { }
        public AfterActivateFailedException(string message, Exception innerException) : base(message, innerException) { }
        protected AfterActivateFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    [Serializable]
    public class BeforeStartFailedException : Exception
    {
        public BeforeStartFailedException() { }
        public BeforeStartFailedException(string message) : base(message) { }
        public BeforeStartFailedException(string message, Exception innerException) : base(message, innerException) { }
        protected BeforeStartFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    [Serializable]
    public class BeforeStopFailedException : Exception
    {
        public BeforeStopFailedException() { }
        public BeforeStopFailedException(string message) : base(message) { }
        public BeforeStopFailedException(string message, Exception innerException) : base(message, innerException) { }
        protected BeforeStopFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    [Serializable]
    public class AfterStopFailedException : Exception
    {
        public AfterStopFailedException() { }
        public AfterStopFailedException(string message) : base(message) { }
        public AfterStopFailedException(string message, Exception innerException) : base(message, innerException) { }
        protected AfterStopFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    [Serializable]
    public class BeforeReleaseFailedException : Exception
    {
        public BeforeReleaseFailedException() { }
        public BeforeReleaseFailedException(string message) : base(message) { }
        public BeforeReleaseFailedException(string message, Exception innerException) : base(message, innerException) { }
        protected BeforeReleaseFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
    /// <summary>
    /// Like the others, this adds nothing beyond Exception, so any data about the step has to
    /// travel in the message or the inner exception.
    /// </summary>
    [Serializable]
    public class AfterReleaseFailedException : Exception
    {
        public AfterReleaseFailedException() { }
        public AfterReleaseFailedException(string message) : base(message) { }
        public AfterReleaseFailedException(string message, Exception innerException) : base(message, innerException) { }
        protected AfterReleaseFailedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
