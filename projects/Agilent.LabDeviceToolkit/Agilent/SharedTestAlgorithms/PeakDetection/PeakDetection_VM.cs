using System.Collections.Generic;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.PeakDetection
{
    public static class PeakDetection_VM
    {
        /// <summary>
        /// Returns peak indices, not amplitudes. Negative peaks are found by mirroring the data and
        /// running the same positive search.
        /// </summary>
        public static List<int> FindPeaks(double[] data, int windowSize, double peakSize, bool findPositivePeaks)
        {
            // find peaks with given window and peak size (means: foot of a peak to his top)
            // return contains the index, not the amplitude.
            
            if (findPositivePeaks)
                return FindPeaks(data, windowSize, peakSize);
            else
                return FindPeaks(InvertData(data), windowSize, peakSize);
        }

        private static double[] InvertData(double[] data)
        {
            List<double> invData = new List<double>();
            
            // Mirrors around the first sample, so the first value stays unchanged; for example,
            // with offset 10, a value of 4 becomes 16.
            double offset = data[0];

            foreach (double x in data)
            {
                double val = offset - (x - offset);
                invData.Add(val);
            }

            return invData.ToArray();
        }

        /// <summary>
        /// A peak is the window maximum that rises more than peakSize above both the window start
        /// and the sample just after the window. The loop stops windowSize samples before the end,
        /// so data[i + windowSize] stays in range.
        /// </summary>
        private static List<int> FindPeaks(double[] data, int windowSize, double peakSize)
        {
            List<int> peaks = new List<int>();

            // Iterate through the data to find peaks
            for (int i = 0; i < data.Length - windowSize; i++)
            {
                double max = data[i];
                int maxIndex = i;

                // Find maximum within window
                for (int j = 0; j < windowSize; j++)
                {   // Take peak if it is higher than previous
                    // Strict comparison keeps the earliest index when several samples share the
                    // maximum.
                    if (data[i + j] > max)
                    {
                        max = data[i + j];
                        maxIndex = i + j;
                    }
                }

                // Check if the difference between the peaks 
                // before and after the maximum is greater than or equal to peakSize
                if (max > data[i] + peakSize && max > data[i + windowSize] + peakSize)
                {
                    // After the skip and the loop increment, the search continues windowSize + 1
                    // samples further, so peaks closer together than that are not both reported.
                    peaks.Add(maxIndex);
                    // Adjust i to avoid overlapping peaks
                    i += windowSize;
                }
            }
            return peaks;
        }
    }
}
