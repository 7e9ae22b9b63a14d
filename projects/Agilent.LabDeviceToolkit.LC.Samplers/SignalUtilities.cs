/*
 * Finds the main peak in a sampled signal and reports up to three times on it: where it first
 * reaches half of its maximum, its left inflection point, and its maximum. DoDetectPeaks smooths
 * the signal with a centered moving average, normalizes it with EnhancedPeakAnalyzer, derives a
 * threshold and a peak width, runs peak detection and passes the peaks to AnalyzePeaks. It retries
 * with one more step of smoothing each time until one dominant peak is accepted or the smoothing
 * limit is reached. The times are sample indices of the smoothed signal, which PeakSlopeTimes can
 * map onto a real x axis. The GetPeakSlopeType and GetPeakSlopeTime helpers then choose which of
 * the three times to use for one signal or for a pair of signals.
 */
using Agilent.LabDeviceToolkit.Analysis;
using System;
using System.Collections.Generic;
using Math = System.Math;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    class SignalUtilities
    {
        /// <summary>
        /// Names which of the three peak times is used as the reference point; Undefined means none
        /// of them is usable.
        /// </summary>
        public enum PeakSlopeType
        {
            HalfOfMaximum,
            LeftInflectionPoint,
            Maximum,
            Undefined
        }

        /// <summary>
        /// Holds the three peak times from DoDetectPeaks, expressed as sample indices until
        /// ApplySignalXStartAndStep converts them.
        /// </summary>
        public class PeakSlopeTimes
        {
            public PeakSlopeTimes()
            {
                // Every value starts as NaN, meaning that no time has been found yet.
                Initialize(double.NaN, double.NaN, double.NaN, double.NaN, double.NaN);
            }

            public PeakSlopeTimes(double halfOfMaximumTime, double leftInflectionTime, double maximumTime)
            {
                Initialize(double.NaN, double.NaN, halfOfMaximumTime, leftInflectionTime, maximumTime);
            }

            private void Initialize(double xStart, double xStep, double halfOfMaximumTime, double leftInflectionTime, double maximumTime)
            {
                XStart = xStart;
                XStep = xStep;
                HalfOfMaximumTime = halfOfMaximumTime;
                LeftInflectionTime = leftInflectionTime;
                MaximumTime = maximumTime;
            }

            public double HalfOfMaximumTime { get; set; }
            public double LeftInflectionTime { get; set; }
            public double MaximumTime { get; set; }
            public double XStart { get; private set; }
            public double XStep { get; private set; }

            /// <summary>
            /// Maps each stored index onto the signal's x axis as xStart + xStep * index; for
            /// example, index 12 with xStart 2.0 and xStep 0.5 becomes 8.0.
            /// </summary>
            public void ApplySignalXStartAndStep(double xStart, double xStep)
            {
                if (HalfOfMaximumTime != double.NaN)
                    HalfOfMaximumTime = xStart + xStep * HalfOfMaximumTime;
                if (LeftInflectionTime != double.NaN)
                    LeftInflectionTime = xStart + xStep * LeftInflectionTime;
                if (MaximumTime != double.NaN)
                    MaximumTime = xStart + xStep * MaximumTime;
            }
        }

        /// <summary>
        /// Applies a smoothing filter to the input specified.
        /// Factor is the number of averages that will be taken on each side each element of the input data.
        /// </summary>
        static public double[] SmoothSignal(double[] yValues, int factor)
        {
            double sum;
            if (yValues == null || yValues.Length == 0)
                return yValues;

            // A negative factor is treated as 0, which gives an unsmoothed copy.
            factor = Math.Max(0, factor);
            // The result is factor elements shorter than the input. With 10 values and factor 2 it
            // has 8 elements: indices 0 and 1 keep their raw values, and indices 2 to 7 are
            // averages.
            double[] _yValues = new double[yValues.Length - factor];
            Array.Copy(yValues, _yValues, _yValues.Length);

            if (factor == 0)
                return _yValues;         // return a copy

            // Each output j is the mean of the 2*factor+1 inputs from j-factor to j+factor. For
            // j=7 and factor 2 that is inputs 5 to 9, the last full window.
            for (int j = factor; j < yValues.Length - factor; j++)
            {
                sum = 0;
                for (int i = 0; i < factor * 2 + 1; i++)
                {
                    sum += yValues[j - factor + i];
                }
                _yValues[j] = sum / (factor * 2 + 1);
            }
            return _yValues;
        }

        /// <summary>
        /// Same detection as the overload below, with the three times packed into a PeakSlopeTimes
        /// in sample-index units.
        /// </summary>
        static public PeakData[] DoDetectPeaks(double[] signalYData, double thresholdFactor, double peakWidthFactor, int smoothStartFactor,
            int smoothMaxFactor, out double[] peakDetectorData, out PeakData mainPeak, out PeakSlopeTimes peakSlopTimes)
        {
            PeakData[] peaks = DoDetectPeaks(signalYData, thresholdFactor, peakWidthFactor, smoothStartFactor,
                smoothMaxFactor, out peakDetectorData, out mainPeak, out double halfOfMaximumTime,
                out double leftInflectionTime, out double maximumTime);
            peakSlopTimes = new PeakSlopeTimes(halfOfMaximumTime, leftInflectionTime, maximumTime);
            return peaks;
        }

        /// <summary>
        /// Returns the peaks from the last smoothing attempt. mainPeak is set only when
        /// AnalyzePeaks accepted a peak; the three out times keep whatever the last AnalyzePeaks
        /// call left in them, even when it rejected the peak.
        /// </summary>
        static public PeakData[] DoDetectPeaks(double[] signalYData, double thresholdFactor, double peakWidthFactor, int smoothStartFactor,
            int smoothMaxFactor, out double[] peakDetectorData, out PeakData mainPeak, out double halfOfMaximumTime,
            out double leftInflectionTime, out double maximumTime)
        {
            mainPeak = null;
            halfOfMaximumTime = double.NaN;
            leftInflectionTime = double.NaN;
            maximumTime = double.NaN;

            // The loop increments before its first use, so the first attempt smooths with exactly
            // smoothStartFactor.
            int loopFactor = smoothStartFactor - 1;
            bool bSuccess = false;
            PeakData[] peaks;

            do
            {
                loopFactor++;
                double[] yValues = SmoothSignal(signalYData, loopFactor);
                // Smoothing shortens the signal by the factor, so too strong a factor can leave
                // nothing to analyze; an empty peak list is then returned at once.
                if (yValues.Length < 1)
                {
                    peakDetectorData = yValues;
                    return new List<PeakData>().ToArray();
                }

                // The x values are plain sample indices, so every peak time found here is an index
                // into the smoothed signal.
                double[] xValues = new double[yValues.Length];
                for (int i = 0; i < xValues.Length; i++)
                {
                    xValues[i] = i;
                }

                var peakAnalyzer = new EnhancedPeakAnalyzer(yValues, xValues);
                peakAnalyzer.NormalizeData();
                // Threshold and width are measured on the normalized data, not on the raw signal.
                peakDetectorData = peakAnalyzer.Data;

                double minValue = Statistics.Minimum(peakDetectorData);
                double maxValue = Statistics.Maximum(peakDetectorData);

                // The threshold is a fraction of min + max. For example, min 0, max 1 and
                // thresholdFactor 0.5 give a threshold of 0.5.
                double threshold = (minValue + maxValue) * thresholdFactor;
                // Default width, used when no point above the threshold is later followed by a
                // falling point below it.
                double peakWidth = 0.1;

                // calculate peak width as a fraction of time range for the peak detector data above threshold
                for (int index = 0; index < peakDetectorData.Length; index++)
                {
                    // Only the first run above the threshold is measured; the outer loop ends
                    // after it, whether or not a width was found.
                    if (peakDetectorData[index] >= threshold)
                    {
                        for (int index1 = index; index1 < peakDetectorData.Length; index1++)
                        {
                            if (index1 == 0)
                                continue;
                            // The end of the run is the first point that is not rising and has
                            // dropped below the threshold. For example, start 10, end 25 and
                            // peakWidthFactor 0.5 give a width of 7.5.
                            if (peakDetectorData[index1] <= peakDetectorData[index1 - 1])
                            {
                                if (peakDetectorData[index1] < threshold)
                                {
                                    peakWidth = (xValues[index1] - xValues[index]) * peakWidthFactor;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }

                peakAnalyzer.StartAnalysis(threshold, peakWidth);
                peaks = peakAnalyzer.Peaks;
                bSuccess = AnalyzePeaks(peakDetectorData, peaks, out mainPeak, out halfOfMaximumTime,
                    out leftInflectionTime, out maximumTime);
            }
            while ((loopFactor < smoothMaxFactor) && ((peaks == null || peaks.Length == 0) || !bSuccess));
            if (!bSuccess)
                mainPeak = null;

            return peaks;
        }

        /// <summary>
        /// Accepts the tallest peak only if it dominates the others and the signal never exceeds
        /// it, then fills in its times. It returns true even when the half-maximum or inflection
        /// time stays NaN.
        /// </summary>
        static public bool AnalyzePeaks(double[] yValues, PeakData[] peaks, out PeakData mainPeak, out double halfOfMaximumTime,
            out double leftInflectionTime, out double maximumTime)
        {
            mainPeak = null;
            halfOfMaximumTime = double.NaN;
            leftInflectionTime = double.NaN;
            maximumTime = double.NaN;

            if (peaks == null || peaks.Length == 0)
                return false;

            double maxValue = double.MinValue;
            double minHeightForAnotherPeak = double.MinValue;
            int maxPeak = -1;

            // Because the comparison is strict, the first peak wins when several share the highest
            // maximum.
            for (int i = 0; i < peaks.Length; i++)
                if (maxValue < peaks[i].MaximumValue)
                {
                    maxValue = peaks[i].MaximumValue;
                    minHeightForAnotherPeak = Math.Abs(maxValue) * 0.5;
                    maxPeak = i;
                }
            if (maxPeak == -1)
                return false;

            // if another peak is higher than half of the maximum, reject this one (avoid the 'shoulders')
            for (int i = 0; i < peaks.Length; i++)
            {
                // Rejects the result if any peak with a different maximum has an absolute height
                // above half the main peak. With a main peak of 10, a peak of 6 fails and a peak
                // of 4 passes.
                if (maxValue > double.MinValue && maxValue != peaks[i].MaximumValue &&
                    minHeightForAnotherPeak < Math.Abs(peaks[i].MaximumValue))
                    return false;
            }

            mainPeak = peaks[maxPeak];

            //find if actual maximum value is recorded in the signal
            double maxOfMainPeak = mainPeak.MaximumValue;
            // Fails if any sample of the signal lies above the main peak's recorded maximum.
            for (int i = 0; i < yValues.Length; i++)
            {
                if (yValues[i] > maxOfMainPeak)
                    return false;
            }

            maximumTime = mainPeak.MaximumTime;

            int inflectionIndex = -1;
            // Any exception while reading the inflection index leaves leftInflectionTime as NaN
            // instead of failing the whole analysis.
            try
            {
                inflectionIndex = mainPeak.FirstInflectionIndex;
                if (inflectionIndex > -1 && inflectionIndex < mainPeak.TimeValues.Length)
                    leftInflectionTime = mainPeak.TimeValues[inflectionIndex];
            }
            catch { inflectionIndex = -1; leftInflectionTime = double.NaN; }

            // The half-maximum crossing is searched for on the peak's own data and time arrays.
            double halfOfMaximumValue = mainPeak.MaximumValue * 0.5;

            double[] dataValues = mainPeak.DataValues;
            double[] timeValues = mainPeak.TimeValues;
            // The two arrays must pair up index by index; if their lengths differ, the peak is
            // rejected.
            if (timeValues.Length != dataValues.Length)
                return false;

            // find first element close to the start time for this peak 
            int startElement = -1;
            for (int i = 0; i < timeValues.Length; i++)
            {
                if (timeValues[i] >= mainPeak.StartTime)
                {
                    startElement = i;
                    break;
                }
            }

            // If the peak's data already starts at or above half the maximum, there is no crossing
            // to find, so halfOfMaximumTime stays NaN.
            if (startElement >= dataValues.Length || dataValues[startElement] >= halfOfMaximumValue)
                return true;

            // now find the crossover from one side to the other
            for (int i = startElement; i < Math.Min(mainPeak.StopIndex, dataValues.Length); i++)
            {
                // An exact hit uses that sample's time. Otherwise the first sample above half
                // takes the midpoint between it and the previous sample: times 4 and 5 give 4.5,
                // without weighting by the values.
                if (halfOfMaximumValue == dataValues[i])
                {
                    halfOfMaximumTime = timeValues[i];
                    break;
                }
                else if (halfOfMaximumValue < dataValues[i])
                {
                    if (i == 0)
                        halfOfMaximumTime = timeValues[i];
                    else
                        halfOfMaximumTime = timeValues[i - 1] +
                            ((timeValues[i] - timeValues[i - 1]) * 0.5);
                    break;
                }
            }
            // The scan stops at the peak's StopIndex; if no crossing occurs before it,
            // halfOfMaximumTime remains NaN but the peak is still accepted.
            return true;
        }

        /// <summary>
        /// Chooses a time type that is available in both sets, so that two signals can be compared
        /// at the same kind of point.
        /// </summary>
        static public PeakSlopeType GetPeakSlopeType(PeakSlopeTimes peakSlopeTimes1,
            PeakSlopeTimes peakSlopeTimes2, bool preferMaximum)
        {
            return GetPeakSlopeType(peakSlopeTimes1.HalfOfMaximumTime,
                peakSlopeTimes1.LeftInflectionTime, peakSlopeTimes1.MaximumTime,
                peakSlopeTimes2.HalfOfMaximumTime, peakSlopeTimes2.LeftInflectionTime,
                peakSlopeTimes2.MaximumTime, preferMaximum);
        }

        static public PeakSlopeType GetPeakSlopeType(double halfOfMaximumTime1,
            double leftInflectionTime1, double maximumTime1, double halfOfMaximumTime2,
            double leftInflectionTime2, double maximumTime2, bool preferMaximum)
        {
            // Without preferMaximum the order is half of maximum, then inflection point, then
            // maximum; with it, only the maximum is considered. Each choice requires the time in
            // both sets to be a number.
            if (!preferMaximum)
            {
                if (!double.IsNaN(halfOfMaximumTime1) && !double.IsNaN(halfOfMaximumTime2))
                    return PeakSlopeType.HalfOfMaximum;
                if (!double.IsNaN(leftInflectionTime1) && !double.IsNaN(leftInflectionTime2))
                    return PeakSlopeType.LeftInflectionPoint;
            }

            if (!double.IsNaN(maximumTime1) && !double.IsNaN(maximumTime2))
                return PeakSlopeType.Maximum;

            return PeakSlopeType.Undefined;
        }

        /// <summary>
        /// Returns the time that matches the given type; Undefined gives NaN.
        /// </summary>
        static public double GetPeakSlopeTime(PeakSlopeType peakSlopeType,
            double halfOfMaximumTime, double leftInflectionTime, double maximumTime)
        {
            switch (peakSlopeType)
            {
                case PeakSlopeType.HalfOfMaximum:
                    return halfOfMaximumTime;
                case PeakSlopeType.LeftInflectionPoint:
                    return leftInflectionTime;
                case PeakSlopeType.Maximum:
                    return maximumTime;
            }
            return double.NaN;
        }
        /// <summary>
        /// Chooses a type from a single set of times, using the order below, and returns both that
        /// type and its time.
        /// </summary>
        static public PeakSlopeType GetPeakSlopeTime(double halfOfMaximumTime,
            double leftInflectionTime, double maximumTime, out double peakSlopTime)
        {
            var peakSlopeType = GetPeakSlopeType(halfOfMaximumTime, leftInflectionTime, maximumTime);
            switch (peakSlopeType)
            {
                case PeakSlopeType.HalfOfMaximum:
                    peakSlopTime = halfOfMaximumTime;
                    break;
                case PeakSlopeType.LeftInflectionPoint:
                    peakSlopTime = leftInflectionTime;
                    break;
                case PeakSlopeType.Maximum:
                    peakSlopTime = maximumTime;
                    break;
                default:
                    peakSlopTime = double.NaN;
                    break;
            }
            return peakSlopeType;
        }

        /// <summary>
        /// Picks the first time that is a number, in the order half of maximum, left inflection
        /// point, maximum.
        /// </summary>
        static public PeakSlopeType GetPeakSlopeType(double halfOfMaximumTime,
            double leftInflectionTime, double maximumTime)
        {
            if (!double.IsNaN(halfOfMaximumTime))
                return PeakSlopeType.HalfOfMaximum;
            if (!double.IsNaN(leftInflectionTime))
                return PeakSlopeType.LeftInflectionPoint;
            if (!double.IsNaN(maximumTime))
                return PeakSlopeType.Maximum;

            return PeakSlopeType.Undefined;
        }
    }
}
