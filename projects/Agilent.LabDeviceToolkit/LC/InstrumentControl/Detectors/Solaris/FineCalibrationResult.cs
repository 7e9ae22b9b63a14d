/*
 * Holds an existing grating calibration and the raw Raman scans. Every other property is
 * recomputed on each read through a chain: keep the scans marked UseForModelFit, filter them,
 * reframe the peaks, apply a 2D Gaussian fit using the existing zero offsets, fit the wavelength
 * model, and fit the quadratic model. Nothing is cached, so each read repeats all earlier steps.
 */
using Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris
{
    public class FineCalibrationResult
    {
        internal FineCalibrationResult(GratingCalibration existingCalibration, IDictionary<string, ScanResult> ramanScans)
        {
            ExistingCalibration = existingCalibration;
            RamanScans = ramanScans;


        }
        public GratingCalibration ExistingCalibration { get; }


        public Dictionary<string, ExtendedFitPeakGaussian2DResult> GaussianFitResults =>
            WavelengthCalibrationHelper.Gaussian2DFit(
                WindowedRamanScans,
                ExistingCalibration.ExZeroOffsetSteps,
                ExistingCalibration.EmZeroOffsetSteps);

        public FitWavelengthModelResult FitWavelengthModelResult =>
            WavelengthCalibrationHelper.FitWavelengthModel(GaussianFitResults);

        public SolnpQuadraticFitResult SolnpQuadraticFitResult =>
            WavelengthCalibrationHelper.PerformSolnpQuadraticFit(this);
        public IDictionary<string, ScanResult> RamanScans { get; }
        /// <summary>
        /// A scan is dropped when its name has no entry in WLCalibrationScanParameters or when that
        /// entry has UseForModelFit set to false; the helper filter then runs on what remains.
        /// </summary>
        public IDictionary<string, ScanResult> FilteredRamanScans => WavelengthCalibrationHelper.FilterRamanScans(
            RamanScans
                .Where(sr =>
                    WavelengthCalibrationHelper.WLCalibrationScanParameters.FirstOrDefault(p => p.Name == sr.Key)?.UseForModelFit ??
                    false)
                .ToDictionary(kv => kv.Key, kv => kv.Value));

        public IDictionary<string, (int Em, int Ex, double Sample)> FilteredRamanScansMaximums =>
            FilteredRamanScans.ToDictionary(k => k.Key, k =>
            {
                // On ties the later point wins, because only a strictly greater Sample keeps the
                // current maximum. An empty Points collection makes Aggregate throw.
                var maxpoint = k.Value.Points.Aggregate((max, next) => max.Sample > next.Sample ? max : next);
                return (maxpoint.Em, maxpoint.Ex, maxpoint.Sample);
            });

        public IDictionary<string, ScanResult> WindowedRamanScans => WavelengthCalibrationHelper.ReframePeaks(FilteredRamanScans);

        /// <summary>
        /// Each call reruns the whole chain from the raw scans.
        /// </summary>
        public GratingCalibration ToGratingCalibration()
        {
            return SolnpQuadraticFitResult.ToGratingCalibration();
        }
    }
}
