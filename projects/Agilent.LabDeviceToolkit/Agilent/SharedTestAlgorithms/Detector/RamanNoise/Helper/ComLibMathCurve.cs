/*
 * Provides two helpers for noise analysis. DetrendData subtracts the least-squares straight line
 * fitted against sample index. GetLastValues keeps only the tail of a series that covers a given
 * duration at a given sampling rate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.Detector.RamanNoise.Helper
{
    public static class ComLibMathCurve
    {
        public static double[] DetrendData(double[] yData)
        {
            if (yData is null)
                throw new ArgumentException("Input data cannot be null.", nameof(yData));

            int count = yData.Length;
            // Fewer than two points cannot define a line, so an array of zeros of the same length
            // is returned, which is empty when count is 0.
            if (count < 2)
            {
                return new double[count];
            }

            double sumX = 0;
            double sumY = 0;
            double sumXY = 0;
            double sumXX = 0;

            for (int i = 0; i < count; i++)
            {
                sumX += i;
                sumY += yData[i];
                sumXY += i * yData[i];
                sumXX += (double)i * (double)i;
            }

            double denominator = (count * sumXX) - (sumX * sumX);

            if (Math.Abs(denominator) < 1e-10)
            {
                double meanY = sumY / count;
                double[] detrendedDataFallback = new double[count];
                for (int i = 0; i < count; i++)
                {
                    detrendedDataFallback[i] = yData[i] - meanY;
                }
                return detrendedDataFallback;
            }

            // Example: for [1, 3, 5] the sums are 3, 9, 13 and 5, the denominator is 6, the slope
            // is 2 and the intercept is 1, so every residual is 0.
            double slope = (count * sumXY - sumX * sumY) / denominator;
            double intercept = (sumY - slope * sumX) / count;

            double[] detrendedValues = new double[count];
            for (int i = 0; i < count; i++)
            {
                double trendValue = slope * i + intercept;
                detrendedValues[i] = yData[i] - trendValue;
            }

            return detrendedValues;
        }

        public static IEnumerable<double> GetLastValues(IEnumerable<double> input, double frequency, TimeSpan measurementTime)
        {
            if (measurementTime == default)
                throw new ArgumentException("No measurement time is given.");

            // Frequency is in samples per second: 10 Hz over 2 minutes gives 10·60·2 = 1200
            // values, and the cast drops any fraction.
            int NoOfValuesToLookAt = (int)(frequency * 60 * measurementTime.TotalMinutes);
            // A series that is too short gives an empty sequence, not all available values; the
            // input is enumerated by each Count call and again by the lazy Skip.
            if (input.Count() < NoOfValuesToLookAt)
                return Enumerable.Empty<double>();

            return input.Skip(input.Count() - NoOfValuesToLookAt);
        }
    }
}
