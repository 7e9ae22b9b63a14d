/*
 * Holds the samples of one interval and computes three results, each only once and on first
 * access: the detrended residuals, their RMS deviation and their peak-to-peak range.
 */
using System;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.Detector.RamanNoise.Implementation
{
    using Agilent.SharedTestAlgorithms.Detector.RamanNoise.Helper;

    public class IntervalData
    {
        private readonly Lazy<double[]> detrendData;
        private readonly Lazy<double> rmse;
        private readonly Lazy<double> p2p;

        public IntervalData(double[] values)
        {
            this.Data = values;
            this.detrendData = new Lazy<double[]>(() => ComLibMathCurve.DetrendData(this.Data.ToArray()));
            this.rmse = new Lazy<double>(() =>
            {
                var average = this.DetrendedData.Average();
                // This is the population standard deviation of the residuals. For an empty
                // interval Average throws InvalidOperationException, while P2P returns NaN.
                return Math.Sqrt(this.DetrendedData.Select(y => Math.Pow(y - average, 2)).Sum() / this.DetrendedData.Length);
            });

            // The peak-to-peak range is taken on the residuals, so a steady drift across the
            // interval does not count as noise.
            this.p2p = new Lazy<double>(() => this.DetrendedData.Length == 0 ? double.NaN : this.DetrendedData.Max() - this.DetrendedData.Min());
        }

        public double[] Data { get; }

        public double[] DetrendedData => this.detrendData.Value;

        public double RMSE => this.rmse.Value;

        public double P2P => this.p2p.Value;
    }
}
