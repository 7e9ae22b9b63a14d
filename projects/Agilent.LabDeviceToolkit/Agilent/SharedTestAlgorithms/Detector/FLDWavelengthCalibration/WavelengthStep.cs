using System;
using System.Collections.Generic;

namespace Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration
{
     /// <summary>
    /// Model function that describes the relationship between FLD steps 
    /// and wavelength. This is fed into MrqLevNonLinFit.
    /// </summary>
    public class WavelengthStepModel
    {
        // Convenient references to the arrays passed in, if needed:
        private double[] stepsData;
        private double[] lambdaData;
        private readonly double gpm;
        private readonly double diff_order;
        
        // Additional constants

        public static readonly double FULLSTEP = 1.8432e6;
        /// <summary>
        /// DEVA is used only through cos(DEVA / 2) in the wavelength formula.
        /// </summary>
        public static readonly double DEVA = 0.40142572795869574;

        // We can keep some small constants on hand
        private const double kEps = 1e-15;

        public WavelengthStepModel(double[] stepsData, double[] lambdaData, double gpm, double diff_order)
        {
            // A null array throws NullReferenceException here rather than ArgumentException.
            if (stepsData.Length != lambdaData.Length)
            {
                throw new ArgumentException("stepsData and lambdaData must have the same length.");
            }

            this.stepsData = stepsData;
            this.lambdaData = lambdaData;
            this.gpm = gpm;
            this.diff_order = diff_order;
            
        }

        /// <summary>
        /// The MrqLevNonLinFit delegate that calculates the model prediction yModel
        /// and partial derivatives dYdA for each param in this mapping.
        /// The signature must match:
        ///   void ModelFunction(double t, out double yModel, double[] dYdA, double[] A);
        ///
        ///  Note: Since we treat "steps" as our independent variable 'x', the MLNLF will 
        ///  call this function for each data point, passing "steps" as t.
        /// </summary>
        /// <param name="steps">The "x" value being evaluated (the FLD motor step)</param>
        /// <param name="yModel">Output: the predicted wavelength (in nm) for that step</param>
        /// <param name="dYdA">Output: partial derivatives wrt each fit parameter</param>
        /// <param name="A">Current parameter array</param>
        public void ModelFunction(double steps, out double yModel, double[] dYdA, double[] A)
        {
            // In the scientific formula, we have:
            // Wavelength = [ sin( (steps - off) * 2π / FULLSTEP ) * 2 * cos(DEVA/2.0)/gpm * diff_order ] * 1e9
            // with param[0] = off_.

            double off = A[0];

            // We'll compute the model value:
            // ( sin(...) * 2 cos(DEVA/2) / gpm_ ) * diff_order ) * 1e9
            // where gpm_ = this.gpm, diff_order = this.diff_order.

            double tmp = 2.0 * Math.Cos(DEVA / 2.0);
            // One FULLSTEP of motor steps is one full turn of the angle (2π). For example, an
            // offset of FULLSTEP / 4 steps shifts the angle by π/2.
            double angle = (steps - off) * (2.0 * Math.PI / WavelengthStepModel.FULLSTEP);

            double sinVal = Math.Sin(angle);
            double cosVal = Math.Cos(angle);

            // Horizotal Beam (Full Beam) wavelength calculation
            yModel = sinVal * tmp / this.gpm * this.diff_order * 1.0E9;

            // ---------------------------------------------------------
            // Partial derivatives with respect to A[0] = off 
            //   d/d(off) [ yModel ] = d/d(angle) [ angle wrt off ]
            // angle = (steps - off) * (2π / FULLSTEP), so:
            //   d(angle)/d(off) = -(2π / FULLSTEP)
            // d(yModel)/d(angle) = cos(...) * tmp / gpm_ * diff_order * 1.0e9
            // So d(yModel)/d(off) = cos(angle)*tmp/gpm * diff_order*1e9 * (-(2π / FULLSTEP))
            // ---------------------------------------------------------
            double dWave_dAngle = cosVal * tmp / this.gpm * this.diff_order * 1.0e9;  // partial wrt angle
            double dAngle_dOff = -(2.0 * Math.PI / WavelengthStepModel.FULLSTEP);    // partial wrt off
            // This is the only parameter, so dYdA must have at least one element. The derivative
            // is zero where cos(angle) is zero, which happens at the top of the sine, and the fit
            // can stall there.
            dYdA[0] = dWave_dAngle * dAngle_dOff;
        }
    }


    /// <summary>
    /// Fits the single step offset "off" that maps grating-motor steps to wavelengths (nm) through
    /// the sine model of WavelengthStepModel.
    /// </summary>
    public class WavelengthFit
    {
        /// <summary>
        /// Fits a wavelength (nm) vs. FLD steps using Mrq.  Returns:
        ///  - "converged": bool
        ///  - "off": double
        ///  - "rss": double
        ///  - "param_errors": double[] (sqrt diag(CovMat))
        ///  - "covariance": double[] (CovMat)
        /// </summary>
        public static Dictionary<string, object> FitWavelengthModel(
            double[] stepsData,
            double[] lambdaData,
            double gpm,
            double diff_order,
            double[] weights = null
        )
        {
            // Number of data points
            int n = stepsData.Length;

            // Carefully chosen: e.g. we require at least 3 data points
            if (n < 3)
            {
                // With fewer than three points only "converged" false is returned, with no error
                // message. This differs from the 2D fit, which reports one.
                return new Dictionary<string, object>
                {
                    ["converged"] = false
                };
            }

            // Construct the y-errors or weights array
            double[] yerr = new double[n];
            if (weights == null)
            {
                // Equal weighting
                for (int i = 0; i < n; i++) yerr[i] = 1.0;
            }
            else
            {
                // Must match stepsData/lambdaData length
                if (weights.Length != n)
                    throw new ArgumentException("weights array must have the same length as stepsData and lambdaData");

                // The values are passed to the solver as measurement errors, and the RSS below
                // divides by their squares in the same way.
                Array.Copy(weights, yerr, n);
            }

            // -----------------------------------------------------
            // 1. Prepare the initial guess for 'off_' and bounds.
            //   (Below we simply set off_ = stepsData[0] 
            //    and a bounding range of one full revolution around it.)
            // -----------------------------------------------------
            double[] A = new double[] { stepsData[0] };
            bool[] iFit = new bool[] { true };
            // The bounds allow a shift of one full revolution either way from the first step
            // value. Because sin is periodic, offsets one FULLSTEP apart fit equally well.
            double[] lowerBounds = new double[] { stepsData[0] - WavelengthStepModel.FULLSTEP };
            double[] upperBounds = new double[] { stepsData[0] + WavelengthStepModel.FULLSTEP };

            int maxIter = 1000;
            int maxTry = 200;
            int sDigits = 5;          // Keep at 5 significant digits for good precision
            double lambda0 = 1E-10;
            double minLambda = 0.0;  

            MLNLF_ModelFunc_PartDeriv wsm = new MLNLF_ModelFunc_PartDeriv(
                (double steps, out double yModel, double[] dYdA, double[] A_) =>
                {
                    // We call the instance method that does the actual math:
                    var tempModel = new WavelengthStepModel(Array.Empty<double>(), Array.Empty<double>(), gpm, diff_order);
                    // A new model is built on every evaluation, with empty data arrays, because
                    // the model function needs only gpm and diff_order.
                    tempModel.ModelFunction(steps, out yModel, dYdA, A_);
                }
            ); 

            var mrqSolver = new MrqLevNonLinFit(
                stepsData,        // x_data
                lambdaData,       // y_data
                yerr,        // std. dev. / weighting
                wsm,         // model function delegate
                A,              // initial guess
                maxIter,
                maxTry,
                sDigits,
                lambda0,
                minLambda,
                iFit,
                lowerBounds,
                upperBounds
            ); 
            
            // Run the solver
            mrqSolver.FitPerform();

            // Check if .StopCondHit is nonzero or other failure codes
            if ((mrqSolver.StopCondHit & unchecked((int)0xFFFF0000)) != 0)
            {
                return new Dictionary<string, object>
                {
                    ["converged"] = false
                };
            }

            // Otherwise, we consider it "converged"
            // The final best-fit parameter(s):
            double off_fit = mrqSolver.A[0];
            
            // Now compute RSS manually, plus optional parameter errors:
            double rssVal = 0.0;
            for (int i = 0; i < n; i++)
            {
                double steps_i = stepsData[i];
                double lam_i = lambdaData[i];

                // Evaluate model at fitted 'off_fit':
                double angle = (steps_i - off_fit) * 2.0 * Math.PI / WavelengthStepModel.FULLSTEP;
                double sinVal = Math.Sin(angle);
                double horizBeamLambda = sinVal * 2.0 * Math.Cos(WavelengthStepModel.DEVA / 2.0) / gpm * diff_order * 1.0E9;

                double diff = lam_i - horizBeamLambda;
                double w = yerr[i];
                rssVal += diff * diff / (w * w);
            }

            double[] paramErrors = new double[1];
            var covariance = mrqSolver.Covar;
            if (covariance != null)
            { 

                // Each diagonal entry is a variance => sqrt => standard error
                paramErrors[0] = (covariance[0, 0] > 0) ? Math.Sqrt(covariance[0, 0]) : 0.0;
            }

            // Finally package up results:
            var result = new Dictionary<string, object>();
            result["converged"] = true;
            result["off"]       = off_fit;
            result["rss"]            = rssVal;
            result["param_errors"]   = paramErrors;

            if (covariance != null)
            { 
                // Single-parameter covariance as a 1-element array
                double[] cov1 = new double[]   { covariance[0, 0]}; 
                result["covariance"]=cov1;
            }
            else
            {
                result["covariance"] = new double[0];
            }
             
            return result;
        }

        
    }
}
