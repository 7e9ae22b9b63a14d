/*
 * Converts between grating motor step positions and wavelengths for an excitation and an emission
 * grating, and runs a wavelength calibration over named Raman scans. Scans are smoothed by a Raman
 * peak filter, cropped around their brightest point, and fitted with a 2D Gaussian whose centres
 * become step positions with inverse-error weights. The Gaussian fits, paired with expected
 * wavelengths from the shared scan-parameter table, feed a grating-equation model fit per axis,
 * and PerformSolnpQuadraticFit then fits bounded quadratic corrections to the remaining errors.
 * Every lookup by scan name goes through that table, so dictionary keys must match its Name
 * values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions;

using Agilent.SharedTestAlgorithms.Detector;

using Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration;
using NetMath = System.Math;


namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris
{
    internal static class WavelengthCalibrationHelper
    {
        public const int CALIBRATION_VERSION = 2026012602;

        // The default values for the grooves per meter of the two gratings.
        private const int DefaultGroovesPerMeterEx = 1125000;
        private const int DefaultGroovesPerMeterEm = 1500000;

        /// <summary>
        /// With order −1 the sine in the conversions is negated, so positive excitation wavelengths
        /// come from step positions below the offset; emission uses order +1 and lies above it.
        /// </summary>
        private const int DiffOrderEx = -1;
        private const int DiffOrderEm = 1;

        // The small deviation of the angle between GratEx Light Beam Path and GratEm Light Beam Path.
        private const double Deva = 0.40142572795869574;

        private const int ExtraScanSizePositiveEm = 5;
        
        // Window to calculate maximum
        private const int PeakRegionRange = 8;

        // Calibration scans name reference
        internal const string SCAN_NAME_OVERVIEW = "Overview";
        internal const string SCAN_NAME_RAMAN1 = "Raman1";
        internal const string SCAN_NAME_RAMAN2 = "Raman2";
        internal const string SCAN_NAME_RAMAN3 = "Raman3";
        internal const string SCAN_NAME_RAMAN4 = "Raman4";
        internal const string SCAN_NAME_RAMAN5 = "Raman5";

        // WL Calibration Range Evaluation xMin, xMax
        private const double RANGE_EVALUATION_xMin = 200;
        private const double RANGE_EVALUATION_xMax = 700;

        /// <summary>
        /// Moves a zero-order position down by a fixed step count derived from the beam angle,
        /// using the same 2π-per-Fullstep scale as the other conversions.
        /// </summary>
        public static int GetExCellStepPosFromZeroOrderStepPos(int exZeroOrderSteps)
        {
            double deva = 0.20071286397934787;

            // deva here is half of Deva. The shift is about
            // 0.2007·1843200/(4π) ≈ 29,440 steps, truncated toward zero.
            return (int)((exZeroOrderSteps) - (deva * Fullstep / (4 * NetMath.PI)));
        }

        //在测试过程，Raman Scan的数据噪比较大，导致波长校正过于集中，降低模型适应能力，尤其是高值处扰动较大
        public static ScanResult WLCalibrationFilterRamanScan(this ScanResult scanResult)
        {
            var orderedPoints = scanResult.Points.OrderBy(p => p.Ex * 10000 + p.Em).ToArray();
            var filteredIntensityData = RamanPeakDetector.FindRamanPeakIterative(orderedPoints.Select(p => (double)p.Ex).ToArray(),
                orderedPoints.Select(p => (double)p.Em).ToArray(),
                orderedPoints.Select(p => p.Sample).ToArray(), 3, 20);

            var filteredPoints = orderedPoints.Select((p, i) =>
            {
                // The Select is lazy, so this assignment only runs when the OrderBy below
                // enumerates it.
                p.Sample = filteredIntensityData[i];
                return p;
            });

            var sortedFilterPoints = filteredPoints.OrderBy(p => p.Em * 10000 + p.Ex).Select(p => p.Sample).ToArray();

            return new ScanResult(scanResult.ScanParameters, sortedFilterPoints,null);
        }

        /// <summary>
        /// Filters every scan independently and keeps the original keys.
        /// </summary>
        public static Dictionary<string, ScanResult> FilterRamanScans(IDictionary<string, ScanResult> scanResults)
        {
            return scanResults.ToDictionary(k => k.Key, v => WLCalibrationFilterRamanScan(v.Value));
        }

        #region analysis
        /// <summary>
        /// The info string is built before ReframePeak runs, and First throws
        /// InvalidOperationException for any key missing from WLCalibrationScanParameters, so every
        /// key must be in that table.
        /// </summary>
        public static Dictionary<string, ScanResult> ReframePeaks(IDictionary<string, ScanResult> scanResults)
        {
            return scanResults.ToDictionary(k => k.Key, v => ReframePeak(v.Value,
                $"Expected Ex: {WLCalibrationScanParameters.First(p => p.Name == v.Key).ExpectedExNm:F2}nm Expected Em: {WLCalibrationScanParameters.First(p => p.Name == v.Key).ExpectedEmNm:F2}nm"));
        }

        /// <summary>
        /// Finds the highest sample and extracts a ±PeakRegionRange window in both Em and Ex around
        /// it. With equal samples the later point wins, because the comparison is strict. An empty
        /// point set makes Aggregate throw outside the try block, so that error is not wrapped. Any
        /// failure of Extract, for example a window that does not fit the scan, becomes an
        /// ICLException that carries the optional peak info.
        /// </summary>
        public static ScanResult ReframePeak(ScanResult scanResult, string peakInfo = null)
        {
            ScanResultPoint maxHeight = scanResult.Points.Aggregate((max, next) => max.Sample > next.Sample ? max : next);
            try
            {
                return scanResult.Extract(maxHeight.Em - PeakRegionRange, maxHeight.Em + PeakRegionRange,
                    maxHeight.Ex - PeakRegionRange, maxHeight.Ex + PeakRegionRange);
            }
            catch (Exception e)
            {
                throw new ICLException($"Unable to find expected peak in 3D Scan{(peakInfo != null ? $" ({peakInfo})" : "" )}", e);
            }
        }

        #endregion

        #region Solnp model fit

        /// <summary>
        /// Fits each scan, converts the Gaussian centres to step positions with the given offsets,
        /// then scales weights so the largest on each axis is 1. For example, errors 0.5 and 0.25
        /// give raw weights 2 and 4, normalized to 0.5 and 1. An empty input makes Max throw.
        /// </summary>
        public static Dictionary<string, ExtendedFitPeakGaussian2DResult> Gaussian2DFit(IDictionary<string, ScanResult> scanResults, int offsetEx, int offsetEm)
        {
            var gaussianFitResults = new Dictionary<string, ExtendedFitPeakGaussian2DResult>(scanResults.Count);

            foreach (var kvp in scanResults)
            {
                var result = Gaussian2DFitSingleScan(kvp.Value);
                gaussianFitResults.Add(kvp.Key, EnhanceFitResult(result, offsetEx, offsetEm));
            }

            //normalize as per weights method
            var emMax = gaussianFitResults.Max(fr => fr.Value.WeightEm);
            var exMax = gaussianFitResults.Max(fr => fr.Value.WeightEx);

            foreach (var item in gaussianFitResults.Values)
            {
                item.WeightEm = item.WeightEm / emMax;
                item.WeightEx = item.WeightEx / exMax;
            }

            return gaussianFitResults;
        }

        public static Gaussian2DFitResult Gaussian2DFitSingleScan(ScanResult scanResult)
        {
            var pointsArray = scanResult.Points.ToArray();
            // Axes are the distinct coordinates in point order. Em is passed as the fit's x axis
            // and Ex as y, which is why Mux maps to emission and Muy to excitation downstream.
            double[] exAxis = pointsArray.Select(r => (double)r.Ex).Distinct().ToArray();
            double[] emAxis = pointsArray.Select(r => (double)r.Em).Distinct().ToArray();

            return Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration.Gaussian2DFit.FitPeakGaussian2DEx(
                scanResult.DataMatrixSample, emAxis, exAxis, PeakRegionRange);
        }

        private static ExtendedFitPeakGaussian2DResult EnhanceFitResult(Gaussian2DFitResult result, int offsetEx, int offsetEm)
        {
            return new ExtendedFitPeakGaussian2DResult(result)
            {
                MuxStep = ConvertEmNmToQc(result.Mux, offsetEm),
                MuyStep = ConvertExNmToQc(result.Muy, offsetEx),
                MuxErr = result.ParamErrors[2],
                MuyErr = result.ParamErrors[3],
                WeightEm = 1.0 / result.ParamErrors[2],
                WeightEx = 1.0 / result.ParamErrors[3],
            };
        }

        /// <summary>
        /// Keys and values are read from the same dictionary, so index i in every array refers to
        /// the same scan. Each axis is fitted separately with its own grating density and
        /// diffraction order. A scan name absent from the parameter table throws
        /// InvalidOperationException.
        /// </summary>
        public static FitWavelengthModelResult FitWavelengthModel(IDictionary<string, ExtendedFitPeakGaussian2DResult> gaussianFitResults)
        {
            var scanParams = gaussianFitResults.Keys.ToArray();
            var fitResults = gaussianFitResults.Values.ToArray();

            // these are the various KPIs for each of the scans
            var expectedWavelengthsEx = new double[scanParams.Length];
            var expectedWavelengthsEm = new double[scanParams.Length];

            for (int i = 0; i < scanParams.Length; i++)
            {
                var key = scanParams[i];
                expectedWavelengthsEx[i] = WLCalibrationScanParameters.FirstOrDefault(sp => sp.Name == key)?.ExpectedExNm ?? throw new InvalidOperationException("No expected Ex wavelength found for scan " + key);
                expectedWavelengthsEm[i] = WLCalibrationScanParameters.FirstOrDefault(sp => sp.Name == key)?.ExpectedEmNm ?? throw new InvalidOperationException("No expected Em wavelength found for scan " + key);
            }
            
            var fittedStepsEx = fitResults.Select(fr => (double)fr.MuyStep).ToArray();
            var fittedStepsEm = fitResults.Select(fr => (double)fr.MuxStep).ToArray();
            var fitWeightsEx = fitResults.Select(fr => fr.WeightEx).ToArray();
            var fitWeightsEm = fitResults.Select(fr => fr.WeightEm).ToArray();

            var result = new FitWavelengthModelResult(gaussianFitResults);

            var fitResultEx = WavelengthFit.FitWavelengthModel(fittedStepsEx, expectedWavelengthsEx 
                , DefaultGroovesPerMeterEx, DiffOrderEx);

            result.Ex = WavelengthFitResult.FromDictionary(fitResultEx);

            var fitResultEm = WavelengthFit.FitWavelengthModel(fittedStepsEm, expectedWavelengthsEm,
                DefaultGroovesPerMeterEm, DiffOrderEm);

            result.Em = WavelengthFitResult.FromDictionary(fitResultEm);

            return result;
        }

        /// <summary>
        /// Takes the Gaussian and model-fit results from a fine calibration and fits a quadratic in
        /// wavelength to each axis's model error (ExErrorNm or EmErrorNm against expected
        /// wavelength), bounded by the Testvalue coefficient arrays and evaluated over 200–700 nm.
        /// It then records rounded model offsets and, for each table entry marked UseForModelFit,
        /// the target wavelengths and the wavelengths recomputed from the fitted steps.
        /// </summary>
        public static SolnpQuadraticFitResult PerformSolnpQuadraticFit(FineCalibrationResult fineCalibrationResult)
        {
            var result = new SolnpQuadraticFitResult();

            var gaussianFitResults = fineCalibrationResult.GaussianFitResults;
            var fitWavelengthModelResult = fineCalibrationResult.FitWavelengthModelResult;
            
            var exZeroOffsetSteps = fineCalibrationResult.ExistingCalibration.ExZeroOffsetSteps;
            var emZeroOffsetSteps = fineCalibrationResult.ExistingCalibration.EmZeroOffsetSteps;

            var pointFitResult = fitWavelengthModelResult.PointFitResultItems.Values.ToArray();
            
            double[] ExPeakPositionStep = pointFitResult.Select(fr => (double)fr.ExNm).ToArray();
            double[] EmPeakPositionStep = pointFitResult.Select(fr => (double)fr.EmNm).ToArray();

            double[] ExpectedWavelengthsEx = pointFitResult.Select(fr => fr.ExpectedExNm).ToArray();
            double[] ExpectedWavelengthsEm = pointFitResult.Select(fr => fr.ExpectedEmNm).ToArray();

            double[] ScanExpectedWavelengthsEx = fitWavelengthModelResult.PointFitResultItems.Values.Select(p => p.ExpectedExNm).ToArray();
            double[] ExErrorNm = fitWavelengthModelResult.PointFitResultItems.Values.Select(p => p.ExErrorNm).ToArray();
            using (var fitter = new SolnpQuadraticFit())
            {
                result.ExFitResult = fitter.Solve(ScanExpectedWavelengthsEx,
                    ExErrorNm,
                    Testvalue_UpperCoefficientsEx,
                    Testvalue_LowerCoefficientsEx,
                    RANGE_EVALUATION_xMin,
                    RANGE_EVALUATION_xMax);

                double[] ScanExpectedWavelengthsEm = fitWavelengthModelResult.PointFitResultItems.Values.Select(p => p.ExpectedEmNm).ToArray();
                double[] EmErrorNm = fitWavelengthModelResult.PointFitResultItems.Values.Select(p => p.EmErrorNm).ToArray();

                using (var fitterEm = new SolnpQuadraticFit())
                {
                    result.EmFitResult = fitterEm.Solve(ScanExpectedWavelengthsEm,
                        EmErrorNm,
                        Testvalue_UpperCoefficientsEm,
                        Testvalue_LowerCoefficientsEm,
                        RANGE_EVALUATION_xMin,
                        RANGE_EVALUATION_xMax);

                    // Offsets are rounded to the nearest step, so 29439.6 becomes 29440.
                    result.ExZeroOffset = (int)NetMath.Round(fitWavelengthModelResult.Ex.Offset);
                    result.EmZeroOffset = (int)NetMath.Round(fitWavelengthModelResult.Em.Offset);
                  
                    int index = 0;
                    // The indexers throw KeyNotFoundException if a model-fit scan is missing from
                    // either result dictionary. Actual wavelengths use the zero offsets of the
                    // existing calibration together with the newly fitted correction coefficients.
                    foreach (var peak in WLCalibrationScanParameters.Where(kv => kv.UseForModelFit))
                    {
                        result.RamanPeakPositions[peak.Name] = new SolnpRamanRefinedPosition
                        {
                            ExTarget = fitWavelengthModelResult.PointFitResultItems[peak.Name].ExpectedExNm,
                            EmTarget = fitWavelengthModelResult.PointFitResultItems[peak.Name].ExpectedEmNm,
                            ExActual = CalculateWavelengthEx(gaussianFitResults[peak.Name].MuyStep, exZeroOffsetSteps, result.ExFitResult.Parameters),
                            EmActual = CalculateWavelengthEm(gaussianFitResults[peak.Name].MuxStep, emZeroOffsetSteps, result.EmFitResult.Parameters)
                        };

                        var expectedEx = fitWavelengthModelResult.PointFitResultItems[peak.Name].ExpectedExNm;
                        var expectedEm = fitWavelengthModelResult.PointFitResultItems[peak.Name].ExpectedEmNm;
                        var calculatedEx = CalculateWavelengthEx(gaussianFitResults[peak.Name].MuyStep, exZeroOffsetSteps, result.ExFitResult.Parameters);
                        var calculateEm = CalculateWavelengthEm(gaussianFitResults[peak.Name].MuxStep, emZeroOffsetSteps, result.EmFitResult.Parameters);
                        var exError = Math.Abs(calculatedEx - expectedEx);
                        var emError = Math.Abs(calculateEm - expectedEm);

                        // Debug output only; index counts the model-fit peaks in table order.
                        Debug.WriteLine($"{index} {expectedEx}, {expectedEm} => {calculatedEx}, {calculateEm} delta == {exError}, {emError}");

                        index++;
                    }
                    return result;
                }
            }
        }
        #endregion

        /// <summary>
        /// Calculate cell steps with a given offset in number of arm steps 'offset'.
        /// </summary>
        /// <param name="lambda">Wavelength to be converted</param>
        /// <param name="groovesPerMeter">grooves per meter of the grating</param>
        /// <param name="diffOrder">Diffraction order of the grating</param>
        /// <param name="offset">Offsets the calibration in the arm motor step values to represent a local calibration</param>
        internal static int ConvertNmToQc(double lambda, int groovesPerMeter, int diffOrder, int offset)
        {
            return (int)(Math.Asin(lambda / 1.0e9 / 2 / Math.Cos(Deva / 2) * groovesPerMeter / diffOrder)
                * Fullstep / 2 / Math.PI) + offset;
        }

        /// <summary>
        /// Forward grating equation on integer steps. A count above Fullstep is treated as wrapped
        /// from a 2^22 counter. For example, 2^22 − k maps to Fullstep − k, which has the same
        /// angle as −k. Converting to steps and back can differ by up to one step of truncation.
        /// </summary>
        internal static double ConvertQcToNm(int steps, int groovesPerMeter, int diffOrder, int offset)
        {
            if (steps > Fullstep)
            {
                steps -= (int)Math.Pow(2, 22) - Fullstep;
            }
            return Math.Sin(((double)(steps - offset) / Fullstep) * 2 * NetMath.PI) * 2 * Math.Cos(Deva / 2) 
                / groovesPerMeter * (diffOrder) * 1.0e9;
        }

        internal static int ConvertExNmToQc(double lambda, int exOffset)
        {
            return ConvertNmToQc(lambda, DefaultGroovesPerMeterEx, DiffOrderEx, exOffset);
        }

        public static double ConvertExQcToNm(int steps, int exOffset)
        {
            return ConvertQcToNm(steps, DefaultGroovesPerMeterEx, DiffOrderEx, exOffset);
        }

        internal static int ConvertEmNmToQc(double lambda, int emOffset)
        {
            return ConvertNmToQc(lambda, DefaultGroovesPerMeterEm, DiffOrderEm, emOffset);
        }

        public static double ConvertEmQcToNm(int steps, int emOffset)
        {
            return ConvertQcToNm(steps, DefaultGroovesPerMeterEm, DiffOrderEm, emOffset);
        }

        /// <summary>
        /// Public, mutable table of the Raman scans. It supplies the expected peak wavelengths for
        /// the model fit and decides which peaks PerformSolnpQuadraticFit reports. Each window is
        /// 30 nm in Ex and 35 nm in Em with a step of 1, and contains its expected wavelengths.
        /// </summary>
        public static WlCalibrationRamanScanParameters[] WLCalibrationScanParameters = new WlCalibrationRamanScanParameters[]{
            new WlCalibrationRamanScanParameters(){Name=SCAN_NAME_RAMAN1,UseForModelFit=true,EmFrom=335,EmTo=370,ExFrom= 298,ExTo=328,Step=1,ExpectedEmNm=350.28,ExpectedExNm=312.88},
            new WlCalibrationRamanScanParameters(){Name=SCAN_NAME_RAMAN2,UseForModelFit=true,EmFrom=402,EmTo=437,ExFrom= 350,ExTo=380,Step=1,ExpectedEmNm=416.71,ExpectedExNm=365.01},
            new WlCalibrationRamanScanParameters(){Name=SCAN_NAME_RAMAN3,UseForModelFit=true,EmFrom=455,EmTo=490,ExFrom=390,ExTo=420, Step=1,ExpectedEmNm=469.67,ExpectedExNm=404.66},
            new WlCalibrationRamanScanParameters(){Name=SCAN_NAME_RAMAN4,UseForModelFit=true,EmFrom=497,EmTo=532,ExFrom=421,ExTo=451, Step=1,ExpectedEmNm=511.88,ExpectedExNm=435.83}
        };

        /// <summary>
        /// Motor steps per full 2π turn, 1,843,200, shared by every step–wavelength conversion.
        /// </summary>
        private static readonly int Fullstep = 1800 * (int)Math.Pow(2, 10);

        /// <summary>
        /// Coefficients are ordered constant, linear, quadratic, matching corr in
        /// CalculateWavelengthEx/Em. The lower and upper bounds differ only in the constant term,
        /// so the other two coefficients are pinned.
        /// </summary>
        private static double[] Testvalue_LowerCoefficientsEx = { 3.61, -0.0216, 2.4e-5 };

        private static double[] Testvalue_UpperCoefficientsEx = { 5.16, -0.0216, 2.4e-5 };

        private static double[] Testvalue_LowerCoefficientsEm = { -3.74, 0.0099, -6.0e-6 };

        private static double[] Testvalue_UpperCoefficientsEm = { -2.74, 0.0099, -6.0e-6 };

        /// <summary>
        /// Same sine grating equation as ConvertExQcToNm, but on fractional steps with no wrap. It
        /// then subtracts the quadratic correction evaluated at the raw wavelength. Example: corr
        /// {4.0, −0.0216, 2.4e−5} at a raw 400 nm gives 4 − 8.64 + 3.84 = −0.8, so the result is
        /// 400.8 nm. A null corr means no correction.
        /// </summary>
        public static double CalculateWavelengthEx(double steps, double gratOff, double[] corr = null)
        {
            if (corr == null)
            {
                corr = new double[] { 0, 0, 0 };
            }

            var diffOrder = DiffOrderEx;
            var groovesPerMeter = DefaultGroovesPerMeterEx;
            var dev = Deva;

            var spectLambOrder = Math.Sin((steps - gratOff) / Fullstep * 2 * NetMath.PI) * 2 * Math.Cos(dev / 2) / groovesPerMeter * (diffOrder) * 1.0e9;
            var corrValue = corr[2] * Math.Pow(spectLambOrder, 2) + corr[1] * spectLambOrder + corr[0];
            var spectLamb = spectLambOrder - corrValue;

            return spectLamb;
        }

        /// <summary>
        /// Emission counterpart with order +1 and the denser grating. Example: corr {−3.0, 0.0099,
        /// −6e−6} at a raw 470 nm gives −3 + 4.653 − 1.3254 ≈ 0.328, so the result is about 469.67
        /// nm.
        /// </summary>
        public static double CalculateWavelengthEm(double steps, double gratOff, double[] corr = null)
        {
            if (corr == null)
            {
                corr = new double[] { 0, 0, 0 };
            }

            var diffOrder = DiffOrderEm;
            var groovesPerMeter = DefaultGroovesPerMeterEm;
            var dev = Deva;

            var spectLambOrder = Math.Sin((steps - gratOff) / Fullstep * 2 * NetMath.PI) * 2 * Math.Cos(dev / 2) / groovesPerMeter * (diffOrder) * 1.0e9;
            var corrValue = corr[2] * Math.Pow(spectLambOrder, 2) + corr[1] * spectLambOrder + corr[0];
            var spectLamb = spectLambOrder - corrValue;

            return spectLamb;
        }
    }
}
