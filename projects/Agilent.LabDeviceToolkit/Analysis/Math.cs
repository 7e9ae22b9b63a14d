/*
 * Static numeric helpers for sampled data: array statistics, matrix product and inverse,
 * correlation, difference-based differentiation and integration, moving-average smoothing, line
 * and polynomial fits, and peak detection. Each index-range overload cuts an inclusive slice
 * through SubArray and passes it to the whole-array version. The statistics build on each other:
 * STDV scales STDVP, which takes the root of Variance, which uses Mean, which uses SumArray. Null
 * or empty input gives NaN from the statistics but 0 from SumArray, while the transforms and fits
 * throw. Matrix work and fitting go to MathNet.Numerics, and peak search goes to a PeakDetector
 * object.
 */
using System;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.Analysis {
    /// <summary>
    /// The class is itself named Math, so framework math calls inside it must be written as
    /// System.Math to reach the framework class.
    /// </summary>
    public static class Math {
        /// <summary>
        /// Returns NaN for null or empty input; otherwise the search starts at double.MaxValue. A
        /// NaN element never satisfies the comparison and is skipped, so an all-NaN array returns
        /// double.MaxValue. Example: {3, -1, 2} gives -1.
        /// </summary>
        public static double MinArray(params double[] values) {
            double min = double.NaN;

            if (values != null && values.Length > 0) {
                min = double.MaxValue;
                foreach (double value in values) {
                    if (min > value) {
                        min = value;
                    }
                }
            }
            return min;
        }

        /// <summary>
        /// Both indexes are inclusive: for {5, 2, 8, 1, 9} with startIndex 1 and endIndex 3 the
        /// slice is {2, 8, 1} and the result is 1. A null array makes SubArray return null, so the
        /// result is NaN.
        /// </summary>
        public static double MinArray(double[] values, int startIndex, int endIndex) {
            return Math.MinArray(Math.SubArray(values, startIndex, endIndex));
        }

        /// <summary>
        /// Mirror of MinArray: NaN for null or empty input, otherwise the search starts at
        /// double.MinValue, the most negative finite double.
        /// </summary>
        public static double MaxArray(double[] values) {
            double max = double.NaN;

            if (values != null && values.Length > 0) {
                max = double.MinValue;
                foreach (double value in values) {
                    if (max < value) {
                        max = value;
                    }
                }
            }
            return max;
        }

        public static double MaxArray(double[] values, int startIndex, int endIndex) {
            return Math.MaxArray(Math.SubArray(values, startIndex, endIndex));
        }

        /// <summary>
        /// Unlike the other statistics, null or empty input yields 0.0 rather than NaN.
        /// </summary>
        public static double SumArray(double[] values) {
            double sum = 0.0;
            if (values != null && values.Length > 0) {
                foreach (double value in values) {
                    sum += value;
                }
            }
            return sum;
        }

        public static double SumArray(double[] values, int startIndex, int endIndex) {
            return Math.SumArray(Math.SubArray(values, startIndex, endIndex));
        }

        /// <summary>
        /// GetUpperBound returns length minus one, so the check compares A's column count with B's
        /// row count. Example: a 2x3 times a 3x4 passes and returns a 2x4 array. A mismatch throws
        /// InvalidOperationException; a null matrix throws ArgumentNullException.
        /// </summary>
        public static double[,] LinearAlgebraMultiply(double[,] matrixA, double[,] matrixB) {
            if (matrixA != null && matrixB != null) {
                if (matrixA.GetUpperBound(1) == matrixB.GetUpperBound(0)) {
                    // Both rectangular arrays are loaded into MathNet dense matrices, and ToArray
                    // turns the product back into a [row, column] array.
                    MathNet.Numerics.LinearAlgebra.Double.DenseMatrix matA = new MathNet.Numerics.LinearAlgebra.Double.DenseMatrix(MathNet.Numerics.LinearAlgebra.Storage.DenseColumnMajorMatrixStorage<double>.OfArray(matrixA));
                    MathNet.Numerics.LinearAlgebra.Double.DenseMatrix matB = new MathNet.Numerics.LinearAlgebra.Double.DenseMatrix(MathNet.Numerics.LinearAlgebra.Storage.DenseColumnMajorMatrixStorage<double>.OfArray(matrixB));
                    return (matA * matB).ToArray();
                }
                else
                    throw new InvalidOperationException("matrixB has incorrect size for Matrix multiplication with matrixA. Matrix multiplication failed");
            }
            else throw new ArgumentNullException("matrixA and matrixB can not be null");
        }

        /// <summary>
        /// A null input throws ArgumentNullException; otherwise MathNet computes the inverse and it
        /// is returned as a new rectangular array.
        /// </summary>
        public static double[,] LinearAlgebraInverse(double[,] matrixA) {
            if (matrixA != null) {
                MathNet.Numerics.LinearAlgebra.Double.DenseMatrix mat = new MathNet.Numerics.LinearAlgebra.Double.DenseMatrix(MathNet.Numerics.LinearAlgebra.Storage.DenseColumnMajorMatrixStorage<double>.OfArray(matrixA));
                return mat.Inverse().ToArray();
            }
            else throw new ArgumentNullException("matrixA can not be null");
        }

        /// <summary>
        /// NaN for null or empty input; otherwise the sum divided by the count.
        /// </summary>
        public static double Mean(double[] values) {
            double mean = double.NaN;

            if (values != null && values.Length > 0) {
                mean = Math.SumArray(values) / values.Length;
            }
            return mean;
        }

        public static double Mean(double[] values, int startIndex, int endIndex) {
            return Math.Mean(Math.SubArray(values, startIndex, endIndex));
        }

        /// <summary>
        /// Population variance: squared deviations from the mean divided by N, not N - 1. Example:
        /// {1, 2, 3} has mean 2 and squared deviations 1, 0, 1, so 2 / 3 ≈ 0.667. Null or empty
        /// input gives NaN.
        /// </summary>
        public static double Variance(double[] values) {
            double variance = double.NaN;

            if (values != null && values.Length > 0) {
                double mean = Math.Mean(values);
                double sum = 0.0;
                for (int i = 0; i < values.Length; ++i) {
                    sum += System.Math.Pow(values[i] - mean, 2.0);
                }
                variance = sum / values.Length;
            }
            return variance;
        }

        public static double Variance(double[] values, int startIndex, int endIndex) {
            return Math.Variance(Math.SubArray(values, startIndex, endIndex));
        }

        /// <summary>
        /// Population standard deviation, the square root of Variance: {1, 2, 3} gives about 0.816.
        /// </summary>
        public static double STDVP(double[] values) {
            double stdv = double.NaN;

            if (values != null && values.Length > 0) {
                stdv = System.Math.Sqrt(Math.Variance(values));
            }
            return stdv;
        }

        public static double STDVP(double[] values, int startIndex, int endIndex) {
            return Math.STDVP(Math.SubArray(values, startIndex, endIndex));
        }

        /// <summary>
        /// Sample standard deviation, obtained by scaling the population value by sqrt(N / (N -
        /// 1)). At least two values are needed, otherwise NaN. Example: {1, 2, 3} gives sqrt(1.5) ×
        /// 0.816 = 1.0.
        /// </summary>
        public static double STDV(double[] values) {
            double stdv = double.NaN;

            if (values != null && values.Length > 1) {
                stdv = System.Math.Sqrt((double)values.Length / ((double)(values.Length - 1))) * Math.STDVP(values);
            }
            return stdv;
        }

        public static double STDV(double[] values, int startIndex, int endIndex) {
            return Math.STDV(Math.SubArray(values, startIndex, endIndex));
        }

        /// <summary>
        /// Marked obsolete and always throws NotImplementedException, as do the other members below
        /// whose body is only a throw.
        /// </summary>
        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static int[] Histogram(double[] inputArray, double histogramBase, double histogramTop, int intervals, out double[] centerValues) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double NormalDistribution(double x) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double InverseNormalDistribution(double probability) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        /// <summary>
        /// Slides x across y over every overlap and returns x.Length + y.Length - 1 sums. Example:
        /// x = {1, 2}, y = {3, 4} gives padded t = {0, 3, 4, 0} and r = {6, 11, 4}. Null arrays
        /// throw ArgumentNullException and empty ones ArgumentException.
        /// </summary>
        public static double[] Correlate(double[] x, double[] y) {
            if (x != null && y != null) {
                if (x.Length > 0 && y.Length > 0) {
                    double[] r = new double[x.Length + y.Length - 1];
                    // t holds y with x.Length - 1 zeros on each side, so x can start before y's
                    // first element and end after its last without an index check.
                    double[] t = new double[x.Length + y.Length - 1 + (x.Length - 1)];

                    // The offset works out to x.Length - 1, the width of the leading zero pad.
                    y.CopyTo(t, t.Length - ((x.Length - 1) + y.Length));

                    // r[i] sums x[j] × y[i + j - (x.Length - 1)], with zeros where that index
                    // falls outside y.
                    for (int i = 0; i < r.Length; ++i) {
                        for (int j = 0; j < x.Length; ++j) {
                            r[i] += x[j] * t[i + j];
                        }
                    }
                    return r;
                }
                else throw new ArgumentException("x and y should be at least 1 in length");
            }
            else throw new ArgumentNullException("x and y can not be null");
        }

        /// <summary>
        /// Central differences (next - previous) / (2 dt), with xInit standing in for the sample
        /// before x[0] and xFinal for the one after the last. Example: x = {1, 4, 9}, dt = 1, xInit
        /// = 0, xFinal = 16 gives {2, 4, 6}.
        /// </summary>
        public static double[] Differentiate(double[] x, double dt, double xInit, double xFinal) {
            if (x != null) {
                if (x.Length > 0) {
                    // dt must be positive; zero or negative throws ArgumentException.
                    if (dt > 0.0) {
                        double[] d = new double[x.Length];

                        for (int i = 0; i < x.Length; ++i) {
                            if (i == 0) {
                                // With a single sample there is no x[1], so the result is (xFinal
                                // - xInit) / (2 dt).
                                d[i] = (1.0 / (2.0 * dt)) * ((x.Length > 1 ? x[i + 1] : xFinal) - xInit);
                            }
                            else if (i == x.Length - 1) {
                                d[i] = (1.0 / (2.0 * dt)) * (xFinal - x[i - 1]);
                            }
                            else {
                                d[i] = (1.0 / (2.0 * dt)) * (x[i + 1] - x[i - 1]);
                            }
                        }
                        return d;
                    }
                    else throw new ArgumentException("dt is less than or equal to zero");
                }
                else throw new ArgumentException("x should be at least 1 in length");
            }
            else throw new ArgumentNullException("x can not be null");
        }

        /// <summary>
        /// Running integral in which each sample contributes (previous + 4 × current + next) × dt /
        /// 6, with xInit and xFinal as the neighbours past each end. Example: x = {1, 1, 1}, dt =
        /// 1, xInit = xFinal = 1 gives {1, 2, 3}.
        /// </summary>
        public static double[] Integrate(double[] x, double dt, double xInit, double xFinal) {
            if (x != null) {
                if (x.Length > 0) {
                    if (dt > 0.0) {
                        double[] res = new double[x.Length];

                        for (int i = 0; i < res.Length; ++i) {
                            res[i] = 0.0;
                            // Each res[i] re-sums every term from j = 0, so it holds the total
                            // through sample i and the work grows with the square of the length.
                            for (int j = 0; j <= i; ++j) {
                                if (j == 0) {
                                    // With one sample the first branch is taken and xFinal
                                    // supplies the next neighbour.
                                    res[i] += (xInit + (4.0 * x[j]) + (x.Length > 1 ? x[j + 1] : xFinal)) * dt;
                                }
                                else if (j == x.Length - 1) {
                                    res[i] += (x[j - 1] + (4.0 * x[j]) + xFinal) * dt;
                                }
                                else {
                                    res[i] += (x[j - 1] + (4.0 * x[j]) + x[j + 1]) * dt;
                                }
                            }
                            // The division by 6 is applied once to the accumulated total rather
                            // than to each term.
                            res[i] = res[i] / 6.0;
                        }
                        return res;
                    }
                    else throw new ArgumentException("dt is less than or equal to zero");
                }
                else throw new ArgumentException("x should be at least 1 in length");
            }
            else throw new ArgumentNullException("x can not be null");
        }

        /// <summary>
        /// Centred moving average over 2 × smoothingFactor + 1 samples; the first and last
        /// smoothingFactor samples keep their input values. Example: {0, 3, 6, 3, 0} with factor 1
        /// gives {0, 3, 4, 3, 0}. A factor of 0, or a window wider than the signal, returns an
        /// unchanged copy.
        /// </summary>
        public static double[] SmoothSignal(double[] signalData, int smoothingFactor) {
            double[] smoothed = new double[signalData.Length];
            Array.Copy(signalData, smoothed, signalData.Length);

            if (smoothingFactor != 0) {
                // The bounds keep every window inside the array, so no edge padding is needed.
                for (int i = smoothingFactor; i < smoothed.Length - smoothingFactor; i++) {
                    double sum = 0.0;
                    for (int j = 0; j < smoothingFactor * 2 + 1; j++) {
                        // The window reads the original input, so values already smoothed in
                        // the copy do not feed back.
                        sum += signalData[i - smoothingFactor + j];
                    }
                    smoothed[i] = sum / (double)(smoothingFactor * 2 + 1);
                }
            }
            return smoothed;
        }

        [Obsolete("USE MATHNET.NUMERICS !!! Behaviour different from original NationalInstruments implementation, DO NOT USE")]
        public static double SpInterp(double[] x, double[] y, double[] y2, double xVal) {
            var cs = MathNet.Numerics.Interpolation.CubicSpline.InterpolateBoundaries(x, y, MathNet.Numerics.Interpolation.SplineBoundaryCondition.FirstDerivative, y2[0], MathNet.Numerics.Interpolation.SplineBoundaryCondition.FirstDerivative, y2[1]);
            return cs.Interpolate(xVal);
        }

        [Obsolete("USE MATHNET.NUMERICS !!! Returns an Array with only the two boundary conditions!! Behaviour different from original NationalInstruments implementation, DO NOT USE")]
        public static double[] Spline(double[] x, double[] y, double b1, double b2) {
            double[] output = new double[x.Length];
            output[0] = b1;
            output[1] = b2;

            return output;
        }

        /// <summary>
        /// LinearFit returns intercept in its first out parameter and slope in its second, so the
        /// order is swapped here. wme receives the mean squared residual and the return value is
        /// the fitted line at each x.
        /// </summary>
        public static double[] LinFit(double[] x, double[] y, out double slope, out double intercept, out double wme) {
            return Math.LinearFit(x, y, out intercept, out slope, out wme);
        }

        /// <summary>
        /// Uses the Cholesky choice and drops the coefficients and error.
        /// </summary>
        public static double[] PolyFit(double[] x, double[] y, int order) {
            double[] coefficients;
            double mse;
            return Math.PolyFit(x, y, order, out coefficients, out mse);
        }

        public static double[] PolyFit(double[] x, double[] y, int order, out double[] coef, out double mse) {
            return Math.PolyFit(x, y, order, out coef, out mse, PolyFitAlgorithm.Cholesky);
        }

        /// <summary>
        /// LU has no mapping below, so passing it throws ArgumentException.
        /// </summary>
        public enum PolyFitAlgorithm { Cholesky, [Obsolete("Obsolete since removal of National Instruments 04.2014")] LU, QR, SVD }
        /// <summary>
        /// Fits a polynomial of the given order with the chosen MathNet regression method, then
        /// returns the fitted y at each x and reports the mean squared residual through mse.
        /// </summary>
        public static double[] PolyFit(double[] x, double[] y, int order, out double[] coef, out double mse, Math.PolyFitAlgorithm algorithm) {
            MathNet.Numerics.LinearRegression.DirectRegressionMethod alg;

            switch (algorithm) {
                case PolyFitAlgorithm.Cholesky: alg = MathNet.Numerics.LinearRegression.DirectRegressionMethod.NormalEquations; break;
                case PolyFitAlgorithm.QR: alg = MathNet.Numerics.LinearRegression.DirectRegressionMethod.QR; break;
                case PolyFitAlgorithm.SVD: alg = MathNet.Numerics.LinearRegression.DirectRegressionMethod.Svd; break;
                default: throw new ArgumentException("The algorithm " + algorithm.ToString() + " is not supported!");
            }
            // The coefficients come back in ascending power order, the order Polynomial.Evaluate
            // expects.
            coef = MathNet.Numerics.Fit.Polynomial(x, y, order, alg);

            // Evaluate the polynomial to generate y values
            double[] output = new double[x.Length];
            for (int i = 0; i < output.Length; i++) {
                output[i] = MathNet.Numerics.Polynomial.Evaluate(x[i], coef);
            }
            // mse is the mean of the squared differences between fitted and measured y over
            // x.Length samples.
            mse = 0.0;
            for (int i = 0; i < output.Length; i++) {
                mse = mse + System.Math.Pow(output[i] - y[i], 2.0);
            }
            mse = (1.0 / (double)output.Length) * mse;
            return output;
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] ExponentialFit(double[] x, double[] y, out double amp, out double damping, out double residude) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public delegate double FitModelFunctionCallback(double x, double[] coefficients);
        private static FitModelFunctionCallback modFuncCall = new FitModelFunctionCallback(Math.ModelFunction);
        private static double ModelFunction(double x, double[] coefficients) {
            return modFuncCall(x, coefficients);
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] NonLinearFit(double[] inputXData, double[] inputYData, Math.FitModelFunctionCallback callback, double[] coefficients, out double mse) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] NonLinearFit(double[] inputXData, double[] inputYData, Math.FitModelFunctionCallback callback, double[] coefficients, out double mse, int maxIterations) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        public enum PeakPolarity { Peaks, Valleys }
        /// <summary>
        /// Runs detection with interpolation scale 1 and an absolute threshold, then spreads the
        /// found peaks into three arrays that share indexing, so index i in each describes the same
        /// peak.
        /// </summary>
        public static void PeakDetector(double[] inputArray, double threshold, int width, PeakPolarity peaksOrValleys, bool endOfData, out double[] amplitudes, out double[] locations, out double[] secondDerivates) {
            PeakDetector peakDetector = new PeakDetector(inputArray, 1, peaksOrValleys);
            peakDetector.Detect(threshold, true, 1.0);
            System.Collections.Generic.List<Peak> peakList = peakDetector.Peaks;

            locations = new double[peakList.Count];
            amplitudes = new double[peakList.Count];
            secondDerivates = new double[peakList.Count];

            for (int i = 0; i < peakList.Count; i++) {
                locations[i] = peakList[i].X;
                amplitudes[i] = peakList[i].Y;
                secondDerivates[i] = peakList[i].SecondDerivative;
            }
        }

        /// <summary>
        /// Same detection, but the caller chooses threshold mode, interpolation scale and polarity,
        /// and gets the detector's Peak list.
        /// </summary>
        public static System.Collections.Generic.List<Peak> PeakDetector(double[] inputArray, double threshold, bool isThresholdAbsolute = true, int interpolationScale = 1, PeakPolarity peaksOrValleys = PeakPolarity.Peaks) {
            PeakDetector peakDetector = new PeakDetector(inputArray, interpolationScale, peaksOrValleys);
            peakDetector.Detect(threshold, isThresholdAbsolute, 1.0);
            return peakDetector.Peaks;
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] GenerateGaussianNoiseSignal(long numberOfSamples) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] GenerateGaussianNoiseSignal(long numberOfSamples, double standardDeviation) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] GenerateGaussianNoiseSignal(long numberOfSamples, double standardDeviation, int seed) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] GenerateWhiteNoiseSignal(long numberOfSamples) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] GenerateWhiteNoiseSignal(long numberOfSamples, double standardDeviation) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }

        [Obsolete("Obsolete since removal of National Instruments 04.2014")]
        public static double[] GenerateWhiteNoiseSignal(long numberOfSamples, double standardDeviation, int seed) {
            throw new NotImplementedException("Obsolete since removal of National Instruments 04.2014");
        }


        /// <summary>
        /// Copies values[startIndex..endIndex] with both ends included, so start 2 and end 4 give 3
        /// elements; end = start - 1 gives an empty array. A null array returns null, which the
        /// callers turn into NaN or 0; indexes past the array make Array.Copy throw.
        /// </summary>
        private static double[] SubArray(double[] values, int startIndex, int endIndex) {
            if (values != null) {
                double[] subArray = new double[(endIndex - startIndex) + 1];
                Array.Copy(values, startIndex, subArray, 0, subArray.Length);
                return subArray;
            }
            return null;
        }

        /// <summary>
        /// Least-squares line y = a + b·x: a is the intercept, b the slope, chi2 the mean squared
        /// residual, and the return value the fitted y at each x. Example: x = {0, 1, 2}, y = {1,
        /// 3, 5} gives b = 2, a = 1 and chi2 = 0.
        /// </summary>
        private static double[] LinearFit(double[] valuesX, double[] valuesY, out double a, out double b, out double chi2) {
            double[] valuesZ = null;

            //initialize to default values
            a = 0.0;
            // The defaults give every out parameter a value on every path.
            b = 0.0;
            chi2 = 0.0;
            // Empty, null or differently sized inputs throw a plain Exception.
            if (valuesX != null && valuesX.Length > 0) {
                if (valuesY != null && valuesY.Length > 0) {
                    if (valuesX.Length == valuesY.Length) {
                        double SumX = 0.0;
                        double SumY = 0.0;

                        for (int i = 0; i < valuesX.Length; i++) {
                            SumX += valuesX[i];
                            SumY += valuesY[i];
                        }
                        double N = valuesX.Length;
                        double Avg = SumX / N;
                        double SumQ = 0.0;

                        for (int i = 0; i < valuesX.Length; i++) {
                            // Centring x on its mean lets the slope use only sums of centred x,
                            // without subtracting the y mean.
                            double Temp = valuesX[i] - Avg;
                            SumQ += Temp * Temp;
                            b = b + Temp * valuesY[i];
                        }
                        // If every x is equal, SumQ and the numerator are both 0, so b, a and chi2
                        // all become NaN.
                        b = b / SumQ;
                        // The intercept makes the line pass through the point (mean x, mean y).
                        a = (SumY - SumX * b) / N;

                        chi2 = 0.0;
                        valuesZ = new double[valuesX.Length];
                        for (int i = 0; i < valuesX.Length; i++) {
                            valuesZ[i] = a + b * valuesX[i];
                            chi2 = chi2 + (valuesY[i] - valuesZ[i]) * (valuesY[i] - valuesZ[i]);
                        }
                        chi2 = chi2 / valuesX.Length;
                    }
                    else throw new Exception("xValues and yValues differ in size");
                }
                else throw new Exception("yValues empty");
            }
            else throw new Exception("xValues empty");
            return valuesZ;
        }
    }
}
