namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;

using System;

/// <summary>
/// Least-squares quadratic fitting helpers. Coefficient arrays are ordered [c, b, a], constant
/// first, in every method here.
/// </summary>
internal static class ParabolaFit
{
    /// <summary>
    /// Fits a parabola (y = ax^2 + bx + c) to the given data points.
    /// </summary>
    public static double[] FitParabola(double[] x, double[] y)
    {
        int n = x.Length;
        // Three points are the minimum for three unknowns. With fewer points the normal matrix is
        // always singular.
        if (n != y.Length || n < 3)
        {
            throw new ArgumentException("At least 3 data points required, and x and y must have same length.");
        }

        // Build the normal equations matrix for [c, b, a] in y = a*x^2 + b*x + c
        // Using least squares fitting
        double[,] A = new double[3, 3];
        double[] B = new double[3];

        // Calculate the sums needed for the normal equations
        double sumX = 0, sumX2 = 0, sumX3 = 0, sumX4 = 0;
        double sumY = 0, sumXY = 0, sumX2Y = 0;

        // Powers are built up by repeated multiplication. With raw grating positions, sumX4 can
        // grow very large compared with n, which is why the solver pivots and checks for a
        // near-zero pivot.
        for (int i = 0; i < n; i++)
        {
            double xi = x[i];
            double yi = y[i];
            double xi2 = xi * xi;
            double xi3 = xi2 * xi;
            double xi4 = xi3 * xi;

            sumX += xi;
            sumX2 += xi2;
            sumX3 += xi3;
            sumX4 += xi4;

            sumY += yi;
            sumXY += xi * yi;
            sumX2Y += xi2 * yi;
        }

        // Fill the normal equations matrix
        A[0, 0] = n;
        A[0, 1] = sumX;
        A[0, 2] = sumX2;
        A[1, 0] = sumX;
        A[1, 1] = sumX2;
        A[1, 2] = sumX3;
        A[2, 0] = sumX2;
        A[2, 1] = sumX3;
        A[2, 2] = sumX4;

        B[0] = sumY;
        B[1] = sumXY;
        B[2] = sumX2Y;

        // Solve the 3x3 system
        return Solve3x3System(A, B);
    }

    /// <summary>
    /// Solves a 3x3 system of linear equations using Gaussian elimination with partial pivoting.
    /// </summary>
    /// <param name="A">3x3 matrix of coefficients</param>
    /// <param name="b">3-element vector of constants</param>
    /// <returns>Solution vector [x1, x2, x3]</returns>
    private static double[] Solve3x3System(double[,] A, double[] b)
    {
        // Create copies to avoid modifying original
        double[,] matrix = new double[3, 3];
        // Working copies keep the caller's A and b unchanged, because elimination overwrites rows
        // in place.
        double[] vector = new double[3];

        // Copy input matrices
        for (int i = 0; i < 3; i++)
        {
            vector[i] = b[i];
            for (int j = 0; j < 3; j++)
            {
                matrix[i, j] = A[i, j];
            }
        }

        // Forward elimination with partial pivoting
        for (int k = 0; k < 2; k++) // We need n-1 = 2 elimination steps
        {
            // Partial pivoting: find largest element in current column
            double maxVal = System.Math.Abs(matrix[k, k]);
            // Moving the largest remaining column entry onto the diagonal keeps the elimination
            // factors at magnitude 1 or less, which limits rounding growth.
            int maxRow = k;

            for (int i = k + 1; i < 3; i++)
            {
                if (System.Math.Abs(matrix[i, k]) > maxVal)
                {
                    maxVal = System.Math.Abs(matrix[i, k]);
                    maxRow = i;
                }
            }

            // Swap rows if necessary
            if (maxRow != k)
            {
                // Swap rows in matrix
                for (int j = 0; j < 3; j++)
                {
                    double temp = matrix[k, j];
                    matrix[k, j] = matrix[maxRow, j];
                    matrix[maxRow, j] = temp;
                }

                // Swap elements in vector
                double tempB = vector[k];
                vector[k] = vector[maxRow];
                vector[maxRow] = tempB;
            }

            // Check for singular matrix
            if (System.Math.Abs(matrix[k, k]) < 1e-10)
            {
                // The 1e-10 threshold is absolute, not relative to the matrix scale. Repeated or
                // collinear x values land here.
                throw new InvalidOperationException("Matrix is singular or nearly singular.");
            }

            // Eliminate column k
            for (int i = k + 1; i < 3; i++)
            {
                double factor = matrix[i, k] / matrix[k, k];

                for (int j = k; j < 3; j++)
                {
                    matrix[i, j] -= factor * matrix[k, j];
                }

                vector[i] -= factor * vector[k];
            }
        }

        // Check the last pivot, which the elimination loop does not reach
        if (System.Math.Abs(matrix[2, 2]) < 1e-10)
        {
            throw new InvalidOperationException("Matrix is singular or nearly singular.");
        }

        // Back substitution
        double[] x = new double[3];

        // Solving runs from the last row upward. x[i] depends only on the x[j] values for j > i
        // that are already solved.
        for (int i = 2; i >= 0; i--)
        {
            double sum = vector[i];

            for (int j = i + 1; j < 3; j++)
            {
                sum -= matrix[i, j] * x[j];
            }

            x[i] = sum / matrix[i, i];
        }

        return x;
    }

    /// <summary>
    /// Evaluates the fitted parabola at a given x value.
    /// </summary>
    public static double EvaluateParabola(double[] coefficients, double x)
    {
        // y = a*x^2 + b*x + c
        return coefficients[0] + coefficients[1] * x + coefficients[2] * x * x;
    }

    /// <summary>
    /// Returns the x-coordinate of the parabola's vertex.
    /// </summary>
    public static double GetVertexX(double[] coefficients)
    {
        double c = coefficients[0];
        double b = coefficients[1];
        double a = coefficients[2];
        // When a is near zero the points are fitted by a line, which has no vertex. Example: a =
        // -2, b = 8 gives a vertex at x = 2.
        if (System.Math.Abs(a) < 1e-10)
        {
            throw new InvalidOperationException("Not a parabola (c is zero).");
        }

        return -b / (2 * a);
    }
}
