using System;
using System.Collections.Generic;
using System.Linq; // Required for Min, Max, Sum, ToArray, etc. on collections

namespace Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration
{
    /// <summary>
    /// Fits offset + amplitude * exp(-0.5 * (((ex - mux) / sigx)^2 + ((em - muy) / sigy)^2)) to an
    /// excitation/emission map. Rows follow lambdaEx and columns follow lambdaEm, so lambdaEx needs
    /// at least data.GetLength(0) entries and lambdaEm at least data.GetLength(1).
    /// </summary>
    public class Gaussian2DFit
    {
        /// <summary>
        /// Overload that returns the fit results as a dictionary.
        /// </summary>
        public static Dictionary<string, object> FitPeakGaussian2D(
            double[,] data,
            double[] lambdaEx,
            double[] lambdaEm,
            double windowSize)
        {
            // Every exception, including too few points or a failed fit, becomes a dictionary with
            // "converged" false and "error_message". Callers must check for the missing keys
            // before reading the fit values.
            try
            {
                var res = FitPeakGaussian2DEx(data, lambdaEx, lambdaEm, windowSize);
                return new Dictionary<string, object>
                {
                    ["converged"] = res.Converged,
                    ["offset"] = res.Offset,
                    ["amplitude"] = res.Amplitude,
                    ["mux"] = res.Mux,
                    ["muy"] = res.Muy,
                    ["sigx"] = res.Sigx,
                    ["sigy"] = res.Sigy,
                    ["fwhm_x"] = res.FwhmX,
                    ["fwhm_y"] = res.FwhmY,
                    ["rss"] = res.Rss,
                    ["param_errors"] = res.ParamErrors,
                    ["covariance"] = res.Covariance
                };
            }
            catch (Exception ex)
            {
                // If there's any error, indicate no convergence and include the error message.
                return new Dictionary<string, object>
                {
                    ["converged"] = false,
                    ["error_message"] = ex.Message
                };
            }
        }

        /// <summary>
        /// Performs a 2D Gaussian fit to locate a peak within a given window, using LMA.
        /// Returns the fit results with all typical fit parameters.
        /// </summary>
        /// <param name="data">2D array of intensities (Data2D).</param>
        /// <param name="lambdaEx">Excitation wavelengths (per row).</param>
        /// <param name="lambdaEm">Emission wavelengths (per column).</param>
        /// <param name="windowSize">Half-width of the wavelength window for fitting.</param>
        /// <returns>The fit results.</returns>
        public static Gaussian2DFitResult FitPeakGaussian2DEx(
            double[,] data,
            double[] lambdaEx,
            double[] lambdaEm,
            double windowSize)
        {
            int rows = data.GetLength(0);
            int cols = data.GetLength(1);

            // Step 1: Compute an initial estimate of the approximate peak center
            //         based on an intensity-weighted centroid.
            double sumAll = 0.0, weightedExc = 0.0, weightedEm = 0.0;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    double val = data[i, j];
                    sumAll += val;
                    weightedExc += lambdaEx[i] * val;
                    weightedEm += lambdaEm[j] * val;
                }
            }

            // The floor of 1e-15 keeps an all-zero map from dividing by zero, but the centroid
            // then comes out as 0. Negative or mixed-sign intensities can also move the centroid
            // outside the scanned range.
            double init_mux = weightedExc / Math.Max(sumAll, 1e-15);
            double init_muy = weightedEm / Math.Max(sumAll, 1e-15);

            // Step 2: Gather only the data within the window
            var subExList = new List<double>();
            var subEmList = new List<double>();
            var subIntList = new List<double>();

            for (int i = 0; i < rows; i++)
            {
                double lamEx_i = lambdaEx[i];
                // Check if lamEx_i falls in a window of +/- windowSize
                if (Math.Abs(lamEx_i - init_mux) <= windowSize)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        double lamEm_j = lambdaEm[j];
                        // The window is a square of side 2 * windowSize around the centroid. For
                        // example, a centroid of (350, 450) with windowSize 20 keeps ex in [330,
                        // 370] and em in [430, 470]. A negative windowSize keeps nothing.
                        if (Math.Abs(lamEm_j - init_muy) <= windowSize)
                        {
                            subExList.Add(lamEx_i);
                            subEmList.Add(lamEm_j);
                            subIntList.Add(data[i, j]);
                        }
                    }
                }
            }

            double[] subLambdaEx = subExList.ToArray();
            double[] subLambdaEm = subEmList.ToArray();
            double[] subIntensities = subIntList.ToArray();

            // Six parameters are fitted, so at least six points are needed. With fewer points the
            // fit has more unknowns than data.
            if (subIntensities.Length < 6)
            {
                // Not enough points to fit
                throw new Exception("Insufficient data points in the fitting window. Converged = false") ;
            }

            // Prepare initial guesses for parameters: [A1, A2, A3, A4, A5, A6]
            // Offset is subIntensities.Min(), Amplitude from max-min, mux/muy from centroid, sig values from half window.
            double intensityMin = subIntensities.Min();
            double intensityMax = subIntensities.Max();
            double guessOffset = intensityMin;
            double guessAmpl = intensityMax - intensityMin;
            double guessMux = init_mux;
            double guessMuy = init_muy;
            // Starting widths are half the window, but never below 1. For example, windowSize 20
            // gives sigma 10 and windowSize 1 gives sigma 1.
            double guessSigx = Math.Max(windowSize * 0.5, 1.0);
            double guessSigy = Math.Max(windowSize * 0.5, 1.0);

            // Prepare data arrays for the MrqLevNonLinFit solver.
            // The point index is the independent variable, the intensities are the measured values.
            int n = subIntensities.Length;

            var xData = new double[n];
            var yData = new double[n];
            var ysData = new double[n];
            for (int k = 0; k < n; k++)
            {
                // The solver only ever sees the point index. The model maps the index back to the
                // wavelength pair through the subLambdaEx/subLambdaEm arrays it was built with, so
                // those arrays and yData must keep the same order.
                xData[k] = k;                   // an index-based independent variable
                yData[k] = subIntensities[k];
                ysData[k] = 1.0;                // equal weighting
            }

            double[] A = new double[] { guessOffset, guessAmpl, guessMux, guessMuy, guessSigx, guessSigy };

            // All parameters are fitted.
            bool[] iFit = new bool[] { true, true, true, true, true, true };

            // Bounds on offset, amplitude, mux, muy, sigx, sigy.
            double[] lowerLimits = new double[] { 0.0, 0.0, init_mux - windowSize, init_muy - windowSize, 1e-3, 1e-3 };
            // The upper width bound is 2 * windowSize. With windowSize * 0.5 below 1e-3 or 1, the
            // starting guesses can fall outside these bounds.
            double[] upperLimits = new double[] { intensityMax, intensityMax * 2.0, init_mux + windowSize, init_muy + windowSize, windowSize * 2.0, windowSize * 2.0 };

            // Create the LMA solver instance
            MLNLF_ModelFunc_PartDeriv g2d = new MLNLF_ModelFunc_PartDeriv( new Gaussian2DModel(subLambdaEx, subLambdaEm).ModelFunction
                ); 

            int maxIter = 1000;
            int maxTry = 200;
            int sDigits = 5;  // ~5 significant digits
            double lambda0 = 1e-10;
            double minLambda = 0.0;
            
            MrqLevNonLinFit solver = new MrqLevNonLinFit(
                xData,
                yData,
                ysData,    // measurement errors (all 1.0)
                g2d,
                A,
                maxIter,
                maxTry,
                sDigits,
                lambda0,
                minLambda,
                iFit,
                lowerLimits,
                upperLimits
            ); 

            // Perform the fit
            solver.FitPerform();

            // The fit is treated as converged if no failure bits (upper 16 bits) are set in StopCondHit.
            bool converged = (solver.StopCondHit & 0xFFFF0000) == 0;
            if (!converged)
            {
                throw new Exception("Fitting did not converge. StopCondHit");
            }

            // Extract final best-fit parameters
            double bestOffset = solver.A[0];
            double bestAmpl = solver.A[1];
            double bestMux = solver.A[2];
            double bestMuy = solver.A[3];
            // Sigma enters the model only squared, so its sign carries no meaning. Abs makes the
            // reported widths and FWHM positive.
            double bestSigma_x = Math.Abs(solver.A[4]);
            double bestSigma_y = Math.Abs(solver.A[5]);

            // Compute FWHM from sigma: FWHM = 2.354820045 * sigma
            double fwhm_x = 2.354820045 * bestSigma_x;
            double fwhm_y = 2.354820045 * bestSigma_y;

            // We can compute a "residual sum of squares" manually
            double rss = 0.0;
            for (int k = 0; k < n; k++)
            {
                double Ex = subLambdaEx[k];
                double Em = subLambdaEm[k];
                // The 1e-15 avoids division by zero when a width collapses. The resulting RSS is
                // unweighted, because every point had weight 1.
                double diffX = (Ex - bestMux) / (bestSigma_x + 1e-15);
                double diffY = (Em - bestMuy) / (bestSigma_y + 1e-15);
                double model = bestOffset + bestAmpl * Math.Exp(-0.5 * (diffX * diffX + diffY * diffY));
                double diff = subIntensities[k] - model;
                rss += diff * diff;
            }

            double[] paramErrors = new double[6];
            var covariance = solver.Covar;
            if (covariance != null)
            {
                // Each diagonal entry is a variance => sqrt => standard error
                for (int p = 0; p < 6; p++)
                {
                    double var = covariance[p, p];
                    // A non-positive diagonal variance is reported as an error of 0, not NaN.
                    paramErrors[p] = (var > 0) ? Math.Sqrt(var) : 0.0;
                }
            }


            // Build result
            var result = new Gaussian2DFitResult
            {
                Converged = converged,
                Offset = bestOffset,
                Amplitude = bestAmpl,
                Mux = bestMux,
                Muy = bestMuy,
                Sigx = bestSigma_x,
                Sigy = bestSigma_y,
                FwhmX = fwhm_x,
                FwhmY = fwhm_y,
                Rss = rss,
                ParamErrors = paramErrors
            };

            if (covariance != null)
            {
                // Flatten the 2D matrix into a 1D array of 36 values
                double[] cov36 = new double[36];
                int idx = 0;
                for (int i = 0; i < 6; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        cov36[idx++] = covariance[i, j];
                    }
                }
                result.Covariance = cov36;
            }
            else
            {
                result.Covariance = new double[0];
            }

            return result; 
        } 
    }
   

    /// <summary>
    /// Simple container for fit results.
    /// </summary>
    public class Gaussian2DFitResult
    {
        public bool Converged { get; set; }
        public double Offset { get; set; }
        public double Amplitude { get; set; }
        public double Mux { get; set; }
        public double Muy { get; set; }
        public double Sigx { get; set; }
        public double Sigy { get; set; }
        public double FwhmX { get; set; }
        public double FwhmY { get; set; }
        public double Rss { get; set; }
        public double[] ParamErrors { get; set; } = new double[0];
        public double[] Covariance { get; set; } = new double[0];
    }
}
