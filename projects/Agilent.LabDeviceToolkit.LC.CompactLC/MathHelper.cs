using System;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
    /// <summary>
    /// Signal helpers of the pressure evaluation: a moving average and the search for peaks and
    /// valleys of a sampled signal.
    /// </summary>
    public static class MathHelper
    {
        /// <summary>Moving average over <paramref name="width"/> points centred on each point (fewer at the ends).</summary>
        public static double[] AvrgFilter(double[] data, int width)
        {
            double[] filtered = new double[data.Length];
            int half = Math.Max(width, 1) / 2;
            for (int i = 0; i < data.Length; i++)
            {
                int from = Math.Max(0, i - half);
                int to = Math.Min(data.Length - 1, i + half);
                double sum = 0;
                for (int j = from; j <= to; j++)
                    sum += data[j];
                filtered[i] = sum / (to - from + 1);
            }
            return filtered;
        }

        /// <summary>
        /// The first index from <paramref name="start"/> up to <paramref name="stop"/> (excluded)
        /// whose value is the highest of the <paramref name="width"/> points on either side and
        /// higher than the point <paramref name="width"/> before it; -1 if there is none.
        /// </summary>
        public static int FindPeak(double[] data, int start, int stop, int width)
        {
            return Find(data, start, stop, width, 1);
        }

        /// <summary>As <see cref="FindPeak"/>, for the lowest point.</summary>
        public static int FindValley(double[] data, int start, int stop, int width)
        {
            return Find(data, start, stop, width, -1);
        }

        /// <summary>
        /// <see cref="FindPeak"/> for an unsteady signal: when no peak stands out over
        /// <paramref name="width"/> points, the neighbourhood is halved until one does;
        /// <paramref name="mode"/> tells the width that found it (0: none found).
        /// </summary>
        public static int FindPeakAdaptive(double[] data, int start, int stop, int width, out int mode)
        {
            return FindAdaptive(data, start, stop, width, 1, out mode);
        }

        /// <summary>As <see cref="FindPeakAdaptive"/>, for the lowest point.</summary>
        public static int FindValleyAdaptive(double[] data, int start, int stop, int width, out int mode)
        {
            return FindAdaptive(data, start, stop, width, -1, out mode);
        }

        private static int FindAdaptive(double[] data, int start, int stop, int width, int sign, out int mode)
        {
            for (mode = Math.Max(width, 1); mode >= 1; mode /= 2)
            {
                int index = Find(data, start, stop, mode, sign);
                if (index != -1)
                    return index;
            }
            mode = 0;
            return -1;
        }

        private static int Find(double[] data, int start, int stop, int width, int sign)
        {
            width = Math.Max(width, 1);
            start = Math.Max(start, width);
            stop = Math.Min(stop, data.Length - width);
            for (int i = start; i < stop; i++)
            {
                bool extreme = sign * data[i] > sign * data[i - width];
                for (int j = i - width; extreme && j <= i + width; j++)
                    extreme = sign * data[i] >= sign * data[j];
                if (extreme)
                    return i;
            }
            return -1;
        }
    }
}
