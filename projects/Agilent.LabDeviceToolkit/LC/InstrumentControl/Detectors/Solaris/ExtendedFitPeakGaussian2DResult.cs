/*
 * Copies every value of a Gaussian2DFitResult into a subclass that adds step positions, position
 * errors and weights, each settable only from inside the assembly. ToString shows each centre next
 * to its step.
 */
using Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris
{
    public class ExtendedFitPeakGaussian2DResult : Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration.Gaussian2DFitResult
    {
        internal ExtendedFitPeakGaussian2DResult(Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration.Gaussian2DFitResult baseResult)
        {
            Converged = baseResult.Converged;
            Offset = baseResult.Offset;
            Amplitude = baseResult.Amplitude;
            Mux = baseResult.Mux;
            Muy = baseResult.Muy;
            Sigx = baseResult.Sigx;
            Sigy = baseResult.Sigy;
            FwhmX = baseResult.FwhmX;
            FwhmY = baseResult.FwhmY;
            Rss = baseResult.Rss;
            // The two arrays are cloned so that later changes to the base result's arrays do not
            // show up here; a null array in baseResult would throw at this point.
            ParamErrors = (double[])baseResult.ParamErrors.Clone();
            Covariance= (double[])baseResult.Covariance.Clone();
        }
        public int MuxStep { get; internal set; }
        public int MuyStep { get; internal set; }

        public double MuxErr { get; internal set; }
        public double MuyErr { get; internal set; }
        public double WeightEx { get; internal set; }
        public double WeightEm { get; internal set; }
        public override string ToString()
        {
            return $"Mux: {Mux} (Step {MuxStep}), Muy: {Muy} (Step {MuyStep}), Amplitude: {Amplitude}, Sigx: {Sigx}, Sigy: {Sigy}, FwhmX: {FwhmX}, FwhmY: {FwhmY}, Converged: {Converged}, Rss: {Rss}";
        }
    }
}
