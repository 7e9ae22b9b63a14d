namespace Agilent.LabDeviceToolkit.Analysis
{
    /// <summary>
    /// complex number with a real and an imaginary part, used by the radix-2 FFT classes;
    /// a mutable value type so that the transforms can set the parts of array elements in place
    /// </summary>
    public struct Complex
    {
        /// <summary>
        /// real part
        /// </summary>
        public double Re;

        /// <summary>
        /// imaginary part
        /// </summary>
        public double Im;

        /// <summary>
        /// creates a complex number from its real and imaginary parts
        /// </summary>
        public Complex(double re, double im)
        {
            Re = re;
            Im = im;
        }

        /// <summary>
        /// creates a complex number from its absolute value and its argument (phase in radians)
        /// </summary>
        public static Complex ComplexByAbsArg(double abs, double arg)
        {
            return new Complex(abs * System.Math.Cos(arg), abs * System.Math.Sin(arg));
        }

        /// <summary>
        /// scales both parts by a real factor
        /// </summary>
        public static Complex operator *(Complex c, double factor)
        {
            return new Complex(c.Re * factor, c.Im * factor);
        }
    }
}
