/*
 * Exception raised by the Gauss-Jordan solver and the matrix row and column helpers when matrix
 * shapes mismatch or indices fall out of range.
 */
using System;

namespace Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration
{
    // exceptions
    public class MLNLF_Exception : System.ApplicationException
    {
        public MLNLF_Exception() : base() { }
        public MLNLF_Exception(string message) : base(message) { }
        /// <summary>
        /// The wrapped exception is kept as InnerException.
        /// </summary>
        public MLNLF_Exception(string message, System.Exception inner) : base(message, inner) { }
    }
}
