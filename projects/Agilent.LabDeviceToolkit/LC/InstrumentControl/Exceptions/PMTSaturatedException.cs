/*
 * Defines an ICLException subtype for PMT saturation that only forwards a message, and optionally
 * an inner exception, to its base.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions
{
    public class PMTSaturatedException : ICLException
    {
        public PMTSaturatedException(string message) : base(message)
        {
        }
        public PMTSaturatedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
