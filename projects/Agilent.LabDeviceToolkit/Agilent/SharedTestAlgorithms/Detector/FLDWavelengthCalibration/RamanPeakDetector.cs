/*
 * Locates a compact bright region in a scattered excitation/emission intensity dataset and returns
 * a copy of the counts with that region's samples set to zero. FindRamanPeakIterative arranges the
 * samples on a grid with one row per distinct excitation value and one column per distinct
 * emission value. It subtracts a low-percentile baseline and smooths the grid with GaussianSmooth.
 * It then seeds a flood fill at the smoothed maximum in the high-excitation, low-emission corner
 * and repeats the fill with a threshold recomputed from the values outside the region.
 * GrowMaskEdges widens the final mask by one pixel before the mask is mapped back onto the
 * original sample order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration
{
    /// <summary>
    /// Stateless: every member is static and works only on its arguments, so calls need no
    /// particular order.
    /// </summary>
    public static class RamanPeakDetector
    {
        /// <summary>
        /// Applies a Gaussian smooth to a 2D matrix.
        /// </summary>
        public static double[,] GaussianSmooth(double[,] matrix, double fwhm = 3.0)
        {
            // Calculate sigma
            double sigma = fwhm / (2 * Math.Sqrt(2 * Math.Log(2)));
            // The kernel spans three sigma on each side and always has an odd width; for fwhm 3,
            // sigma is about 1.274, 3·sigma rounds up to 4, and the width is 4·2+1 = 9 with offset
            // 4.
            int radius = (int)Math.Ceiling(3 * sigma) * 2 + 1;
            int offset = radius / 2;

            // Create Gaussian kernel
            double[,] kernel = new double[radius, radius];
            double kernelSum = 0;

            for (int i = -offset; i <= offset; i++)
            {
                for (int j = -offset; j <= offset; j++)
                {
                    // The squared integer distance from the kernel centre is negated before the
                    // division by the double 2σ², so the weight falls off from 1 at the centre.
                    double value = Math.Exp(-(i * i + j * j) / (2 * sigma * sigma));
                    kernel[i + offset, j + offset] = value;
                    kernelSum += value;
                }
            }

            // Normalize kernel
            for (int i = 0; i < radius; i++)
            {
                for (int j = 0; j < radius; j++)
                {
                    kernel[i, j] /= kernelSum;
                }
            }

            // Apply convolution (weights renormalized at the edges)
            int rows = matrix.GetLength(0);
            int cols = matrix.GetLength(1);
            var result = new double[rows, cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    double sum = 0;
                    double weightSum = 0;

                    for (int ki = -offset; ki <= offset; ki++)
                    {
                        for (int kj = -offset; kj <= offset; kj++)
                        {
                            int ni = i + ki;
                            int nj = j + kj;

                            // Near the borders only the kernel cells that land inside the matrix
                            // contribute. Dividing by their summed weight keeps edge pixels from
                            // being pulled toward zero. The centre cell is always inside, so
                            // weightSum is never zero.
                            if (ni >= 0 && ni < rows && nj >= 0 && nj < cols)
                            {
                                double weight = kernel[ki + offset, kj + offset];
                                sum += matrix[ni, nj] * weight;
                                weightSum += weight;
                            }
                        }
                    }

                    result[i, j] = sum / weightSum;
                }
            }

            return result;
        }

        /// <summary>
        /// Grows mask edges by including neighboring pixels.
        /// </summary>
        public static bool[,] GrowMaskEdges(bool[,] mask, double[,] matrix)
        {
            // Get the shape (dimensions) of the mask
            int rows = mask.GetLength(0);
            int cols = mask.GetLength(1);

            // Make a new array called newMask, which will track the updated list of valid pixels
            bool[,] newMask = new bool[rows, cols];
            // Array.Copy treats both rectangular arrays as flat sequences of mask.Length elements,
            // so this copies every cell.
            Array.Copy(mask, newMask, mask.Length);

            // Find Valid Pixels
            var foundPixels = new List<(int, int)>();

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (mask[i, j])
                    {
                        foundPixels.Add((i, j));
                    }
                }
            }

            if (foundPixels.Count == 0)
            {
                // With no set pixels, the caller's own array instance is returned rather than a
                // copy.
                return mask;
            }

            // Calculate Connection Threshold
            double totalSum = 0;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    totalSum += matrix[i, j];
                }
            }
            // The growth threshold is the mean of the whole matrix, so only neighbours brighter
            // than the overall average are added.
            double avgValue = totalSum / (rows * cols);

            // The Growth Process
            var neighborOffsets = new[] {
                (-1, 0), (1, 0), (0, -1), (0, 1)
            };

            // Neighbours are taken only from pixels that were set in the input mask, not from
            // pixels added during this loop. The mask therefore grows by at most one 4-connected
            // step.
            foreach (var (x, y) in foundPixels)
            {
                foreach (var (dx, dy) in neighborOffsets)
                {
                    int newX = x + dx;
                    int newY = y + dy;

                    if (newX >= 0 && newX < rows && newY >= 0 && newY < cols && matrix[newX, newY] > avgValue)
                    {
                        newMask[newX, newY] = true;
                    }
                }
            }

            return newMask;
        }

        /// <summary>
        /// Raman Peak Detection algorithm.
        /// </summary>
        public static double[] FindRamanPeakIterative(
            double[] lambdaExArray,
            double[] lambdaEmArray,
            double[] countsArray,
            double smoothTheta = 3,
            double iterations = 20)
        {
            // Validate inputs
            if (lambdaExArray == null || lambdaEmArray == null || countsArray == null)
            {
                throw new ArgumentNullException("Input arrays cannot be null");
            }

            // The three arrays are parallel: element i of each describes the same sample.
            if (lambdaExArray.Length != lambdaEmArray.Length || lambdaExArray.Length != countsArray.Length)
            {
                throw new ArgumentException($"All input arrays must have the same length. " +
                    $"Got: {lambdaExArray.Length}, {lambdaEmArray.Length}, {countsArray.Length}");
            }

            // Get unique sorted values
            double[] uniqueEx = lambdaExArray.Distinct().OrderBy(x => x).ToArray();
            double[] uniqueEm = lambdaEmArray.Distinct().OrderBy(x => x).ToArray();

            // Create the 2D Matrix
            int matrixRows = uniqueEx.Length;
            int matrixCols = uniqueEm.Length;
            double[,] matrix = new double[matrixRows, matrixCols];

            // Fill matrix with counts values
            for (int i = 0; i < lambdaExArray.Length; i++)
            {
                // The excitation index uses an exact match. The emission lookup below uses a 1e-10
                // tolerance, but uniqueEm holds the exact input values, so both searches find a
                // match.
                int exIndex = Array.IndexOf(uniqueEx, lambdaExArray[i]);
                int emIndex = -1;

                // Find index in uniqueEm (with floating point tolerance)
                for (int j = 0; j < uniqueEm.Length; j++)
                {
                    if (Math.Abs(lambdaEmArray[i] - uniqueEm[j]) < 1e-10)
                    {
                        emIndex = j;
                        break;
                    }
                }

                if (exIndex == -1 || emIndex == -1)
                {
                    throw new ArgumentException($"Value not found in unique arrays at index {i}: " +
                        $"lambda_ex={lambdaExArray[i]}, lambda_em={lambdaEmArray[i]}");
                }

                // When several samples fall in the same cell, the largest count wins. Cells with
                // no sample stay at 0.
                matrix[exIndex, emIndex] = Math.Max(matrix[exIndex, emIndex], countsArray[i]);
            }

            // Subtract the 0.1th percentile as baseline
            double[] flatCounts = new double[matrixRows * matrixCols];
            for (int i = 0; i < matrixRows; i++)
            {
                for (int j = 0; j < matrixCols; j++)
                {
                    flatCounts[i * matrixCols + j] = matrix[i, j];
                }
            }

            Array.Sort(flatCounts);
            // The index truncates, so 5000 cells give index 5. Fewer than 1000 cells give index 0,
            // which is the minimum. Empty input leaves flatCounts empty, and reading index 0 then
            // throws IndexOutOfRangeException.
            int percentileIndex = (int)(0.001 * flatCounts.Length);
            double percentileValue = flatCounts[percentileIndex];

            for (int i = 0; i < matrixRows; i++)
            {
                for (int j = 0; j < matrixCols; j++)
                {
                    // After the baseline is subtracted, negatives are clamped to 0, so the matrix
                    // is non-negative for the later thresholds.
                    matrix[i, j] -= percentileValue;
                    if (matrix[i, j] < 0)
                    {
                        matrix[i, j] = 0;
                    }
                }
            }

            // Gaussian smoothing
            double[,] smoothed = GaussianSmooth(matrix, smoothTheta);

            // Define region of interest
            int exStart = (int)Math.Round(matrixRows * 0.8);
            exStart = Math.Max(0, Math.Min(exStart, matrixRows - 1));

            // Math.Round rounds midpoints to even, so 5 columns give round(0.5) = 0. The emission
            // range is then empty and no seed is found.
            int emEnd = (int)Math.Round(matrixCols * 0.1);
            emEnd = Math.Max(0, Math.Min(emEnd, matrixCols - 1));

            // Find maximum value within region
            double maxValue = double.NegativeInfinity;
            int maxEx = -1;
            int maxEm = -1;

            // emEnd is an exclusive bound. If the region is empty, maxEx stays -1 and the mask
            // stays all false.
            for (int i = exStart; i < matrixRows; i++)
            {
                for (int j = 0; j < emEnd; j++)
                {
                    if (smoothed[i, j] > maxValue)
                    {
                        maxValue = smoothed[i, j];
                        maxEx = i;
                        maxEm = j;
                    }
                }
            }

            // Initialize mask
            double[] maskCountsArray = new double[countsArray.Length];
            Array.Copy(countsArray, maskCountsArray, countsArray.Length);

            bool[,] mask = new bool[matrixRows, matrixCols];

            if (maxEx != -1)
            {
                // Get threshold from maximum of smoothed 2D matrix
                double threshold = smoothed.Cast<double>().Max();

                // Iteratively update threshold
                for (int iter = 0; iter < iterations; iter++)
                {
                    // Create mask of peak region
                    bool[,] currentMask = new bool[matrixRows, matrixCols];
                    var stack = new Stack<(int, int)>();
                    stack.Push((maxEx, maxEm));

                    // A depth-first fill over 4-connected cells, starting at the seed, whose
                    // values are at or above the current threshold.
                    while (stack.Count > 0)
                    {
                        var (x, y) = stack.Pop();

                        // A cell can be pushed more than once before it is visited, so pops of
                        // already-masked cells are skipped.
                        if (currentMask[x, y])
                        {
                            continue;
                        }

                        if (matrix[x, y] >= threshold)
                        {
                            currentMask[x, y] = true;

                            // Check neighbors
                            foreach (var (dx, dy) in new[] { (-1, 0), (1, 0), (0, -1), (0, 1) })
                            {
                                int newX = x + dx;
                                int newY = y + dy;

                                if (newX >= 0 && newX < matrixRows &&
                                    newY >= 0 && newY < matrixCols &&
                                    !currentMask[newX, newY] &&
                                    matrix[newX, newY] >= threshold)
                                {
                                    stack.Push((newX, newY));
                                }
                            }
                        }
                    }

                    // Update mask
                    for (int i = 0; i < matrixRows; i++)
                    {
                        for (int j = 0; j < matrixCols; j++)
                        {
                            // The overall mask is the union of every pass's region, so cells are
                            // never removed once added.
                            mask[i, j] = mask[i, j] || currentMask[i, j];
                        }
                    }

                    // Update threshold
                    var maskedValues = new double[matrixRows, matrixCols];
                    Array.Copy(smoothed, maskedValues, matrixRows * matrixCols);
                    for (int i = 0; i < matrixRows; i++)
                    {
                        for (int j = 0; j < matrixCols; j++)
                        {
                            if (currentMask[i, j])
                            {
                                // Region cells are zeroed here, and zeros are dropped by the x > 0
                                // filter below. Smoothed cells that were already zero are also
                                // excluded.
                                maskedValues[i, j] = 0; // Using 0 instead of NaN for exclusion
                            }
                        }
                    }

                    // Calculate threshold using 95th percentile of the non-zero values above the median
                    var nonZeroValues = maskedValues.Cast<double>()
                            .Where(x => x > 0)
                     .OrderBy(x => x)
                                   .ToList();

                    if (nonZeroValues.Count > 0)
                    {
                        // The median is the element at index Count/2 of the sorted list, which for
                        // an even count is the upper of the two middle values.
                        double median = nonZeroValues[nonZeroValues.Count / 2];
                        var upperValues = nonZeroValues.Where(x => x > median).ToList();

                        if (upperValues.Count > 0)
                        {
                            // For 21 values above the median, the index is round(0.95·20) = 19. If
                            // no value is strictly above the median, the threshold stays unchanged
                            // and the next pass repeats the same fill.
                            int percentIndex = (int)Math.Round(0.95 * (upperValues.Count - 1));
                            threshold = upperValues[percentIndex];
                        }
                    }
                }
            }

            // Final cleanup and mask the counts
            mask = GrowMaskEdges(mask, smoothed);

            // Apply mask to counts array
            for (int i = 0; i < lambdaExArray.Length; i++)
            {
                int exIndex = Array.IndexOf(uniqueEx, lambdaExArray[i]);
                int emIndex = -1;

                // Find index in uniqueEm (with floating point tolerance)
                for (int j = 0; j < uniqueEm.Length; j++)
                {
                    if (Math.Abs(lambdaEmArray[i] - uniqueEm[j]) < 1e-10)
                    {
                        emIndex = j;
                        break;
                    }
                }

                if (exIndex != -1 && emIndex != -1 && mask[exIndex, emIndex])
                {
                    // Every sample in a masked cell is zeroed, including samples that shared a
                    // cell during the max merge. Samples outside the mask keep their original
                    // counts, without the baseline subtracted.
                    maskCountsArray[i] = 0;
                }
            }

            // The result has the same length and order as countsArray.
            return maskCountsArray;
        }
    }
}
