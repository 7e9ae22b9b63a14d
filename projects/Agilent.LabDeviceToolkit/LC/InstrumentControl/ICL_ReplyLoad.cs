#region Using directives


using Agilent.LabDeviceToolkit.IO;

#endregion

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// Rich LC reply type associated with load operations.
    public class ICL_ReplyLoad<T> : ICL_Reply
    {
        /// <summary>
        /// Holds default(T) until SetReturnValue is called, e.g. null or 0.
        /// </summary>
        private T _ReturnValue;

        /// Returns the value of the load command.
        public T ReturnValue
        {
            get
            {
                return _ReturnValue;
            }
        }

        internal void SetReturnValue(T value)
        {
            _ReturnValue = value;
        }
    }
}
