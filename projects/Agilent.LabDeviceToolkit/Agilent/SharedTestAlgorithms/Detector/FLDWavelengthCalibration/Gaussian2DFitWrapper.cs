using System;
using System.Linq;

namespace Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration
{
    /// <summary>
    /// Adapts a flat row-major intensity buffer to the 2D fit and returns a typed result.
    /// </summary>
    public class Gaussian2DFitWrapper
    {
        /// <summary>
        /// Flattened data version of the Gaussian2DFit. 
        /// Converts the 1D array into a 2D array of shape (nRows, nCols) and
        /// calls the typed Gaussian2DFit.FitPeakGaussian2D under the hood.
        /// </summary>
        /// <param name="data">
        /// Flattened 1D array of intensities in row-major order.
        /// e.g. data[row * nCols + col].
        /// </param>
        /// <param name="nRows">Number of rows in the 2D matrix.</param>
        /// <param name="nCols">Number of columns in the 2D matrix.</param>
        /// <param name="lambdaEx">
        /// Array of row labels / coordinates (length = nRows).
        /// Corresponds to lambda_ex in the typed method.
        /// </param>
        /// <param name="lambdaEm">
        /// Array of col labels / coordinates (length = nCols).
        /// Corresponds to lambda_em in the typed method.
        /// </param>
        /// <param name="windowSize">Half-width of the fitting window.</param>
        /// <returns>
        /// The fit results, matching the typed method's results.
        /// </returns>
        public static Gaussian2DFitResult FitPeakGaussian2DWrapper(
            double[] data,
            int nRows,
            int nCols,
            double[] lambdaEx,  // length = nRows
            double[] lambdaEm,  // length = nCols
            double windowSize)
        {
            // Basic check to ensure data length matches nRows * nCols
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            // nRows * nCols is computed in unchecked int arithmetic, so very large sizes can
            // overflow before the comparison.
            if (data.Length != (nRows * nCols))
                throw new ArgumentException("Data length does not match nRows * nCols.");

            // Create a multi-dimensional array (typed as double[,]) from the flattened array.
            var data2D = new double[nRows, nCols];
            for (int i = 0; i < nRows; i++)
            {
                for (int j = 0; j < nCols; j++)
                {
                    // row-major indexing: data[i * nCols + j]
                    data2D[i, j] = data[i * nCols + j];
                }
            }

            // Call the main typed FitPeakGaussian2D.
            var fitDict = Gaussian2DFit.FitPeakGaussian2D(data2D, lambdaEx, lambdaEm, windowSize);

            // A failed fit only reports "converged" and "error_message".
            if (!fitDict.ContainsKey("offset"))
                return new Gaussian2DFitResult { Converged = false };

            // The casts rely on the exact key names and value types written by
            // Gaussian2DFit.FitPeakGaussian2D. Renaming a key there breaks this mapping at
            // runtime.
            Gaussian2DFitResult result = new Gaussian2DFitResult

            {
                Converged = (bool)fitDict["converged"],
                Offset = (double)fitDict["offset"],
                Amplitude = (double)fitDict["amplitude"],
                Mux = (double)fitDict["mux"],
                Muy = (double)fitDict["muy"],
                Sigx = (double)fitDict["sigx"],
                Sigy = (double)fitDict["sigy"],
                FwhmX = (double)fitDict["fwhm_x"],
                FwhmY = (double)fitDict["fwhm_y"],
                Rss = (double)fitDict["rss"],
                ParamErrors = (double[])fitDict["param_errors"],
                Covariance = (double[])fitDict["covariance"]
            };
            return result;



        }
    }
}
