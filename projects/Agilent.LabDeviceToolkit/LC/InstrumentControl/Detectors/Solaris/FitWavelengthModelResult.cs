/*
 * Holds the per-scan Gaussian peak fits together with the excitation and emission wavelength fits.
 * PointFitResultItems uses both to turn each peak's step position into nanometres and pair it with
 * the expected value, so Ex and Em must be set before it or ToString is read. WavelengthFitResult
 * is built from a keyed dictionary and accepts only converged fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris
{
    public class FitWavelengthModelResult
    {
        /// <summary>
        /// The dictionary is kept by reference, not copied, and PointFitResultItems reads it on
        /// every access.
        /// </summary>
        internal IDictionary<string, ExtendedFitPeakGaussian2DResult> gaussianFitResults;
        internal FitWavelengthModelResult(IDictionary<string, ExtendedFitPeakGaussian2DResult> gaussianFitResults)
        {
            this.gaussianFitResults = gaussianFitResults;
        }
        public WavelengthFitResult Ex { get; internal set; }
        public WavelengthFitResult Em { get; internal set; }

        public IDictionary<string, FitWavelengthModelResultRamanEntry> PointFitResultItems
        {
            get
            {
                // A new dictionary is built on every read, with one entry per Gaussian fit.
                var result = new Dictionary<string, FitWavelengthModelResultRamanEntry>(this.gaussianFitResults.Count);

                foreach (var gfrEntry in gaussianFitResults)
                {
                    var scanName = gfrEntry.Key;
                    var gfr = gfrEntry.Value;
                    // A scan name with no parameter entry aborts the whole property with
                    // KeyNotFoundException.
                    var sp = WavelengthCalibrationHelper.WLCalibrationScanParameters.FirstOrDefault(sp => sp.Name == scanName) ?? throw new KeyNotFoundException($"No scan parameters found for scan {scanName}");

                    // Emission uses MuxStep and excitation uses MuyStep. The offsets are rounded
                    // with Math.Round's default to-even rule, so 12.6 gives 13 and 12.5 gives 12.
                    var entry = new FitWavelengthModelResultRamanEntry
                    {
                        EmNm = Solaris.WavelengthCalibrationHelper.ConvertEmQcToNm(gfr.MuxStep, (int)Math.Round( Em.Offset)),
                        ExNm = Solaris.WavelengthCalibrationHelper.ConvertExQcToNm(gfr.MuyStep, (int)Math.Round(Ex.Offset)),
                        ExpectedEmNm = sp.ExpectedEmNm,
                        ExpectedExNm = sp.ExpectedExNm
                    };

                    result.Add(scanName, entry);
                }

                return result;
            }
        }
        public override string ToString()
        {
            return $"Ex: Off={Ex.Offset}, Rss={Ex.Rss}, Err=[{string.Join(", ", Ex.ParamErrors)}]\n" +
                $"Em: Off={Em.Offset}, Rss={Em.Rss}, Err=[{string.Join(", ", Em.ParamErrors)}]";
        }
    }

    public class WavelengthFitResult
    {
        public bool Converged { get; internal set; }
        public double Offset { get; internal set; }
        public double Rss { get; internal set; }
        /// <summary>
        /// Defaults to empty arrays so that ToString's string.Join works before any values are set.
        /// </summary>
        public double[] ParamErrors { get; internal set; } = Array.Empty<double>();
        public double[] Covariance { get; internal set; } = Array.Empty<double>();
        internal static WavelengthFitResult FromDictionary(IDictionary<string, object> source)
        {
            // A missing key throws InvalidOperationException and a false value throws Exception,
            // so a returned result always has Converged true.
            if (!source.TryGetValue("converged", out var converged))
                throw new InvalidOperationException("Source did not contain converged key");
            if (!(bool)converged)
                throw new Exception("WavelengthFit did not converge!");

            // The remaining keys must be present and hold exactly the cast types; for example, a
            // boxed int under off throws InvalidCastException.
            return new WavelengthFitResult
            {
                Converged = (bool)converged,
                Offset = (double)source["off"],
                Rss = (double)source["rss"],
                ParamErrors = (double[])source["param_errors"],
                Covariance = (double[])source["covariance"],
            };
        }

    }

    public class FitWavelengthModelResultRamanEntry
    {
        public double EmNm { get; internal set; }
        public double ExNm { get; internal set; }
        public double ExpectedEmNm { get; internal set; }
        public double ExpectedExNm { get; internal set; }
        /// <summary>
        /// The error is measured minus expected, computed on each read; for example, 398.2 against
        /// 397.0 gives 1.2.
        /// </summary>
        public double EmErrorNm => EmNm - ExpectedEmNm;
        public double ExErrorNm => ExNm - ExpectedExNm;

        public override string ToString()
        {
            return $"EmNm={EmNm} (error: {EmErrorNm}), ExNm={ExNm} (error: {ExErrorNm})";
        }
    }
}
