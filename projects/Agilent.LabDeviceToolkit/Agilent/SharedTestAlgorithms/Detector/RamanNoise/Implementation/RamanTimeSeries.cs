/*
 * Stores one sampled series with its rate and splits it into full intervals of a chosen duration.
 * From those intervals it derives the mean noise and the signal-to-noise ratios for a supplied
 * signal height. The interval list is reused: each recalculation clears and refills it and
 * replaces both ratios.
 */
using Agilent.SharedTestAlgorithms.Detector.RamanNoise.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.Detector.RamanNoise.Implementation
{
    public class RamanTimeSeries
    {
        /// <summary>
        /// Kept as given and enumerated again on every recalculation.
        /// </summary>
        public IEnumerable<double> intensityData { get; private set; }

        public double frequency { get; private set; } = double.NaN;

        public List<IntervalData> intervals { get; private set; } = new List<IntervalData>();

        public double SigNoiseRatioRmse { get; private set; } = double.NaN;

        public double SigNoiseRatioP2P { get; private set; } = double.NaN;

        public double RamanNoise_RMSE
        {
            get
            {
                if (this.intervals?.Count > 0)
                {
                    // Mean over the intervals, or NaN when no full interval fits.
                    return this.intervals.Select(interv => interv.RMSE).Average();
                }

                return double.NaN;
            }
        }

        public double RamanNoise_P2P
        {
            get
            {
                if (this.intervals?.Count > 0)
                {
                    return this.intervals.Select(interv => interv.P2P).Average();
                }

                return double.NaN;
            }
        }


        public RamanTimeSeries(IEnumerable<double> data, double frequency, double ramanSignalHeigth = double.NaN)
        {
            this.intensityData = data;
            this.frequency = frequency;
            this.RecalculateIntervals(TimeSpan.FromMinutes(1), ramanSignalHeigth);
        }

        public void RecalculateIntervals(System.TimeSpan intervalLengthInMin = default(TimeSpan), double ramanSignalHeight = double.NaN)
        {
            if (intervalLengthInMin == default(TimeSpan))
                intervalLengthInMin = TimeSpan.FromMinutes(1);

            if (this.intensityData == null)
                throw new ArgumentNullException("count", "Measured time series must not be null!");

            this.intervals.Clear();
            // Samples per interval: 5 Hz over one minute gives 300, so 1000 samples make 3
            // intervals and the last 100 samples are dropped.
            int intervalLength = (int)(this.frequency * 60.0 * intervalLengthInMin.TotalMinutes);
            this.intervals.AddRange(this.intensityData.SplitListInEquidistantLists(intervalLength, true).Select(dat => new IntervalData(dat.ToArray())));

            // A NaN height or an empty interval list leaves both ratios at NaN.
            this.SigNoiseRatioP2P = ramanSignalHeight / this.RamanNoise_P2P;
            this.SigNoiseRatioRmse = ramanSignalHeight / this.RamanNoise_RMSE;
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
