using System.Collections.Generic;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.PeakDetection
{
    public static class PeakDetection_SavitzkyGolay
    {
        /// <summary>
        /// Returns indices of strict local maxima of the smoothed series that exceed threshold; the
        /// first and last samples are never reported because each candidate needs a neighbour on
        /// both sides.
        /// </summary>
        public static List<int> FindPeaks(List<double> data, int windowSize, int degree, double threshold)
        {
            var peaks = new List<int>();

            // Apply Savitzky-Golay filter here (assuming a simple version)
            var smoothedData = ApplySavitzkyGolay(data, windowSize, degree);

            // Find peaks based on the smoothed data
            for (int i = 1; i < smoothedData.Count - 1; i++)
                if (smoothedData[i] > threshold && smoothedData[i] > smoothedData[i - 1] && smoothedData[i] > smoothedData[i + 1])
                    peaks.Add(i);
            return peaks;
        }

        private static List<double> ApplySavitzkyGolay(List<double> data, int windowSize, int degree)
        {
            // Implement Savitzky-Golay filter here (simplified)
            // This example will not include the full filter implementation

            double[] coefficients = { -3, 12, 17, 12, -3 };
            var smoothed = new List<double>();

            // Samples near the ends sum only the in-range part of the window, so the edge values
            // are scaled down by the full coefficient sum.
            for (int i = 0; i < data.Count; i++)
            {
                // Perform averaging or weighted average based on window
                double sum = 0;
                for (int j = 0; j < coefficients.Length; j++)
                {
                    // The window is the five-entry coefficient table centred on i, covering
                    // i-2 to i+2.
                    int index = i - coefficients.Length / 2 + j;
                    if (index >= 0 && index < data.Count)
                        sum += coefficients[j] * data[index];
                }
                // Dividing by the coefficient sum (35) keeps a flat input of 1 at 1.
                smoothed.Add(sum / coefficients.Sum());
            }

            return smoothed;
        }
    }
}
