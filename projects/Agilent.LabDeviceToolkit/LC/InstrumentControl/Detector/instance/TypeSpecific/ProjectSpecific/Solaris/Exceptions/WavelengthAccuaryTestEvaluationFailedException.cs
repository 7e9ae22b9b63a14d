/*
 * Exception raised when a wavelength accuracy test cannot be evaluated. It carries the two scan
 * results involved, so handlers can inspect them, and it derives from ICLException.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detector.instance.TypeSpecific.ProjectSpecific.Solaris.Exceptions
{
    using System;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions;

    public class WavelengthAccuaryTestEvaluationFailedException : ICLException
    {
        /// <summary>
        /// ScanA and ScanB stay null with this constructor.
        /// </summary>
        public WavelengthAccuaryTestEvaluationFailedException(string message)
            : base(message)
        {
        }

        public WavelengthAccuaryTestEvaluationFailedException(string message, ScanResultDto scanA, ScanResultDto scanB)
            : base(message)
        {
            this.ScanA = scanA;
            this.ScanB = scanB;
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, in addition to the two scans.
        /// </summary>
        public WavelengthAccuaryTestEvaluationFailedException(string message, ScanResultDto scanA, ScanResultDto scanB, Exception innerException)
            : base(message, innerException)
        {
            this.ScanA = scanA;
            this.ScanB = scanB;
        }

        public ScanResultDto ScanA { get; }
        public ScanResultDto ScanB { get; }
    }
}
