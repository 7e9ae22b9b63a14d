using System;
using System.Runtime.InteropServices;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris
{
    /// <summary>
    /// Wrapper for the SolnP optimization library for quadratic fitting
    /// </summary>
    public class SolnpQuadraticFit : IDisposable
    {
        // Structure to match OptimizationResult in native library
        [StructLayout(LayoutKind.Sequential)]
        public struct OptimizationResult
        {
            /// <summary>
            /// SizeConst 3 must match the native fixed-size array. The order is constant, linear,
            /// quadratic, the same order passed to EvaluateQuadratic.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public double[] Parameters;
            public double ObjectiveValue;
            /// <summary>
            /// The native bool is one byte. Without I1, the default 4-byte Win32 BOOL marshaling
            /// would misread the struct.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public bool Converged;

            public override string ToString()
            {
                return $"Parameters: [{Parameters[0]}, {Parameters[1]}, {Parameters[2]}], " +
                       $"ObjectiveValue: {ObjectiveValue}, Converged: {Converged}";
            }
        }

        // Import the DLL functions
        [DllImport("SolnpQuadFit.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SolveQuadraticFit(
            [In] double[] xData,
            [In] double[] yData,
            int dataLength,
            double upperConst, double upperLinear, double upperQuad,
            double lowerConst, double lowerLinear, double lowerQuad,
            double xMin, double xMax);

        [DllImport("SolnpQuadFit.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void FreeOptimizationResult(IntPtr result);

        [DllImport("SolnpQuadFit.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double EvaluateQuadratic(
            double x, double constant, double linear, double quadratic);

        /// <summary>
        /// This native pointer is owned by this instance. It is released only through
        /// FreeOptimizationResult, and only once.
        /// </summary>
        private IntPtr _resultPtr = IntPtr.Zero;
        /// <summary>
        /// This managed copy of the result stays readable until the next Solve or Dispose, either
        /// of which clears it.
        /// </summary>
        private OptimizationResult? _result;

        /// <summary>
        /// Solve the quadratic optimization problem
        /// </summary>
        /// <param name="xData">X data points</param>
        /// <param name="yData">Y data points</param>
        /// <param name="upperCoefs">Upper boundary coefficients [constant, linear, quadratic]</param>
        /// <param name="lowerCoefs">Lower boundary coefficients [constant, linear, quadratic]</param>
        /// <param name="xMin">Minimum X value for boundaries</param>
        /// <param name="xMax">Maximum X value for boundaries</param>
        /// <returns>Optimization result with parameters and convergence status</returns>
        public OptimizationResult Solve(
            double[] xData, double[] yData,
            double[] upperCoefs, double[] lowerCoefs,
            double xMin, double xMax)
        {
            // Validation runs before the previous result is freed, so invalid arguments leave the
            // earlier result usable.
            if (xData == null || yData == null)
                throw new ArgumentNullException("Data arrays cannot be null");

            if (xData.Length != yData.Length)
                throw new ArgumentException("X and Y data arrays must have the same length");

            if (upperCoefs == null || lowerCoefs == null)
                throw new ArgumentNullException("Coefficient arrays cannot be null");

            if (upperCoefs.Length != 3 || lowerCoefs.Length != 3)
                throw new ArgumentException("Coefficient arrays must have exactly 3 elements");

            // Free previous result if any
            Dispose();

            // Solve the optimization problem
            _resultPtr = SolveQuadraticFit(
                xData, yData, xData.Length,
                upperCoefs[0], upperCoefs[1], upperCoefs[2],
                lowerCoefs[0], lowerCoefs[1], lowerCoefs[2],
                xMin, xMax);

            // A null pointer signals a native failure. At this point the previous result is
            // already freed, so the instance holds no result.
            if (_resultPtr == IntPtr.Zero)
                throw new InvalidOperationException("Failed to solve the quadratic fitting problem");

            // Read the result
            _result = Marshal.PtrToStructure<OptimizationResult>(_resultPtr);

            return _result.Value;
        }

        /// <summary>
        /// Evaluate the quadratic model at a point
        /// </summary>
        public static double EvaluateModel(double x, double constant, double linear, double quadratic)
        {
            return EvaluateQuadratic(x, constant, linear, quadratic);
        }

        /// <summary>
        /// Evaluate the optimized quadratic model at a point
        /// </summary>
        public double EvaluateOptimizedModel(double x)
        {
            // Fails until a Solve call succeeds, and fails again after Dispose.
            if (!_result.HasValue)
                throw new InvalidOperationException("No optimization has been performed yet");

            return EvaluateQuadratic(x,
                _result.Value.Parameters[0],
                _result.Value.Parameters[1],
                _result.Value.Parameters[2]);
        }

        /// <summary>
        /// Clean up native resources
        /// </summary>
        public void Dispose()
        {
            // The guard makes Dispose safe to repeat, so Solve, explicit disposal and the
            // finalizer can all call it.
            if (_resultPtr != IntPtr.Zero)
            {
                FreeOptimizationResult(_resultPtr);
                _resultPtr = IntPtr.Zero;
                _result = null;
            }
        }
        /// <summary>
        /// The finalizer releases the native result if the caller never disposes the instance.
        /// </summary>
        ~SolnpQuadraticFit()
        {
            Dispose();
        }
    }
}
