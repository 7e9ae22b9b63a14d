/*
 * Evaluates a two-dimensional Gaussian with a constant offset at one measured point and returns
 * its partial derivatives for each of the six parameters, the per-point form that a curve fitter
 * calls. The sample position x picks a paired excitation and emission coordinate from the arrays
 * stored at construction, so A and dYdA must each hold at least six entries.
 */
using System;

namespace Agilent.SharedTestAlgorithms.Detector.FLDWavelengthCalibration
{
    public class Gaussian2DModel
    {
        private double[] exVals;
        private double[] emVals;
        /// <summary>
        /// Added to both widths so that a width of zero gives a very large value instead of a
        /// division by zero.
        /// </summary>
        private const double kEps = 1e-15;

        public Gaussian2DModel(double[] exVals, double[] emVals)
        {
            if (exVals.Length != emVals.Length)
                throw new ArgumentException("exVals and emVals must have the same length.");

            this.exVals = exVals;
            this.emVals = emVals;
        }

        public void ModelFunction(double x, out double yModel, double[] dYdA, double[] A)
        {
            // Math.Round rounds halves to even, so an x of 2.5 selects index 2.
            int index = (int)Math.Round(x);

            if (index < 0 || index >= exVals.Length)
            {
                yModel = 0;
                // A point outside the coordinate arrays contributes nothing and has a zero
                // gradient.
                Array.Clear(dYdA, 0, dYdA.Length);
                return;
            }

            double ex = exVals[index];
            double em = emVals[index];

            double A0 = A[0];
            double A1 = A[1];
            double A2 = A[2];
            double A3 = A[3];
            double A4 = A[4];
            double A5 = A[5];

            double dX = (ex - A2) / (A4 + kEps);
            double dY = (em - A3) / (A5 + kEps);
            double exponent = Math.Exp(-0.5 * (dX * dX + dY * dY));

            yModel = A0 + A1 * exponent;

            dYdA[0] = 1;
            dYdA[1] = exponent;
            // With σ = A4 + kEps this is A1·e·(ex − A2)/σ²; when ex equals A2 the exponent is 1
            // and this term is 0.
            dYdA[2] = A1 * exponent * (dX / (A4 + kEps));
            dYdA[3] = A1 * exponent * (dY / (A5 + kEps));
            dYdA[4] = A1 * exponent * ((ex - A2) * (ex - A2)) / Math.Pow(A4 + kEps, 3);
            dYdA[5] = A1 * exponent * ((em - A3) * (em - A3)) / Math.Pow(A5 + kEps, 3);
        }

    }
}
