/*
 * Computes Raman noise figures from a Raman series and a dark series in one stateless pass and
 * returns every intermediate value in a result object. An older path wraps the stateful
 * RamanNoiseData types instead. The data can first be trimmed to the last measurement window. The
 * signal height is the Raman average minus the dark average. Each series is cut into full
 * intervals of intervalLength, and the per-interval peak-to-peak and RMS noise are averaged. Both
 * ratio pairs divide the same Raman signal height, once by Raman noise and once by dark noise.
 */
using Agilent.SharedTestAlgorithms.Detector.RamanNoise.Extensions;
using Agilent.SharedTestAlgorithms.Detector.RamanNoise.Helper;
using Agilent.SharedTestAlgorithms.Detector.RamanNoise.Implementation;
using System;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.Detector.RamanNoise
{
    /// <summary>
    /// A plain result holder whose setters are internal, so only this assembly fills it; the
    /// interval arrays start empty rather than null.
    /// </summary>
    public class RamanNoiseCalculatorResult
    {
        public Implementation.IntervalData[] RamanIntervals { get; internal set; } = Array.Empty<IntervalData>();

        public Implementation.IntervalData[] DarkIntervals { get; internal set; } = Array.Empty<IntervalData>();

        public double RamanSignalHeight { get; internal set; }

        public double RamanSignalAverage { get; internal set; }

        public double DarkSignalAverage { get; internal set; }

        public double RamanNoiseP2P { get; internal set; }

        public double RamanNoiseRMSE { get; internal set; }

        /// <summary>
        /// The Raman signal height divided by the mean Raman peak-to-peak noise.
        /// </summary>
        public double RamanSignalNoiseRatioP2P { get; internal set; }

        public double RamanSignalNoiseRatioRMSE { get; internal set; }

        public double DarkNoiseP2P { get; internal set; }

        public double DarkNoiseRMSE { get; internal set; }

        /// <summary>
        /// Uses the Raman signal height over the dark noise, not a dark signal level.
        /// </summary>
        public double DarkSignalNoiseRatioP2P { get; internal set; }

        public double DarkSignalNoiseRatioRMSE { get; internal set; }

        /// <summary>
        /// Counts only full Raman intervals; a partial interval at the end is not counted.
        /// </summary>
        public int NumRamanIntervals { get; internal set; }

        public int NumDarkIntervals { get; internal set; }
    }

    public static class RamanNoiseCalculator
    {
        /// <summary>
        /// A default intervalLength means one minute, and a default measurementMinutes means no
        /// trimming.
        /// </summary>
        public static RamanNoiseCalculatorResult CalculateNoise(
                double[] ramanData,
                double ramanFrequency,
                double[] darkData,
                double darkFrequency,
                TimeSpan intervalLength = default,
                TimeSpan measurementMinutes = default)
        {
            if (ramanData is null)
                throw new ArgumentNullException(nameof(ramanData));

            if (darkData is null)
                throw new ArgumentNullException(nameof(darkData));

            if (ramanFrequency <= 0)
                throw new ArgumentException("Frequency must be greater than 0", nameof(ramanFrequency));

            if (darkFrequency <= 0)
                throw new ArgumentException("Frequency must be greater than 0", nameof(darkFrequency));

            // If trimming is requested and a series has fewer samples than the window covers,
            // GetLastValues gives an empty array and the Average below throws
            // InvalidOperationException.
            ramanData = (measurementMinutes == default) ? ramanData : ComLibMathCurve.GetLastValues(ramanData, ramanFrequency, measurementMinutes).ToArray();
            darkData = (measurementMinutes == default) ? darkData : ComLibMathCurve.GetLastValues(darkData, darkFrequency, measurementMinutes).ToArray();
            var ramanSignalHeight = ramanData.Average() - darkData.Average();

            intervalLength = (intervalLength == default) ? TimeSpan.FromMinutes(1) : intervalLength;

            // The interval sample count is frequency times seconds: 20 Hz with 30-second intervals
            // gives 600 samples, and a product below 1 becomes 0, which throws
            // DivideByZeroException.
            var ramanIntervals =
                ramanData.SplitListInEquidistantLists((int)(ramanFrequency * intervalLength.TotalSeconds), true)
                    .Select(dat => new IntervalData(dat.ToArray()))
                    .ToArray();

            var darkIntervals =
                darkData.SplitListInEquidistantLists((int)(darkFrequency * intervalLength.TotalSeconds), true)
                    .Select(dat => new IntervalData(dat.ToArray()))
                    .ToArray();

            // When a series is shorter than one interval there are no intervals, and these
            // averages over an empty sequence throw InvalidOperationException.
            var ramanNoiseP2P = ramanIntervals.Select(e => e.P2P).Average();
            var ramanNoiseRMSE = ramanIntervals.Select(e => e.RMSE).Average();
            var darkNoiseP2P = darkIntervals.Select(e => e.P2P).Average();
            var darkNoiseRMSE = darkIntervals.Select(e => e.RMSE).Average();

            return new RamanNoiseCalculatorResult
            {
                RamanSignalHeight = ramanSignalHeight,
                RamanSignalAverage = ramanData.Average(),
                DarkSignalAverage = darkData.Average(),
                RamanNoiseP2P = ramanNoiseP2P,
                RamanNoiseRMSE = ramanNoiseRMSE,
                RamanSignalNoiseRatioP2P = ramanSignalHeight / ramanNoiseP2P,
                RamanSignalNoiseRatioRMSE = ramanSignalHeight / ramanNoiseRMSE,
                DarkNoiseP2P = darkNoiseP2P,
                DarkNoiseRMSE = darkNoiseRMSE,
                DarkSignalNoiseRatioP2P = ramanSignalHeight / darkNoiseP2P,
                DarkSignalNoiseRatioRMSE = ramanSignalHeight / darkNoiseRMSE,
                NumRamanIntervals = ramanIntervals.Length,
                NumDarkIntervals = darkIntervals.Length,
                RamanIntervals = ramanIntervals,
                DarkIntervals = darkIntervals
            };
        }
    }

    /// <summary>
    /// This older entry point returns RamanNoiseData, whose intervals default to one minute.
    /// </summary>
    [Obsolete("DO NOT USE")]
    public static class RamanNoiseCalculator_Legacy
    {
        [Obsolete("DO NOT USE")]
        public static RamanNoiseData CalculateRamanSignalNoiseRatio(
                    System.Collections.Generic.IEnumerable<double> ramanTimeSeries, double ramanFrequency,
                    System.Collections.Generic.IEnumerable<double> darkTimeSeries, double darkFrequency,
                    TimeSpan measurementMinutes = default(TimeSpan))
        {
            // The trimmed sequences stay lazy and are stored by the created series, so they and
            // the input are enumerated again on every recalculation.
            var RamanSeriesIn = (measurementMinutes == default(TimeSpan)) ? ramanTimeSeries : ComLibMathCurve.GetLastValues(ramanTimeSeries, ramanFrequency, measurementMinutes);
            var DarkSeriesIn = (measurementMinutes == default(TimeSpan)) ? darkTimeSeries : ComLibMathCurve.GetLastValues(darkTimeSeries, darkFrequency, measurementMinutes);
            return new RamanNoiseData(RamanSeriesIn, ramanFrequency, DarkSeriesIn, darkFrequency);
        }

        [Obsolete("DO NOT USE")]
        public static RamanNoiseData CalculateRamanSignalNoiseRatio(
                    double[] ramanTimeSeries, double ramanFrequency,
                    double[] darkTimeSeries, double darkFrequency,
                    TimeSpan measurementMinutes = default(TimeSpan))
        {
            // The casts make overload resolution pick the IEnumerable overload; without them this
            // call would resolve to itself and recurse.
            return CalculateRamanSignalNoiseRatio((System.Collections.Generic.IEnumerable<double>)ramanTimeSeries, ramanFrequency, (System.Collections.Generic.IEnumerable<double>)darkTimeSeries, darkFrequency, measurementMinutes);
        }
    }
}
