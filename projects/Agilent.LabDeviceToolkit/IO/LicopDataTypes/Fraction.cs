namespace Agilent.LabDeviceToolkit.IO.LicopDataTypes
{
    /// <summary>
    /// Represents a FractionValue
    /// </summary>
    public struct Fraction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Fraction"/> struct.
        /// </summary>
        /// <param name="numerator">Numerator.</param>
        /// <param name="denominator">Denominator.</param>
        public Fraction(int numerator, int denominator)
        {
            // The denominator is not checked. As the division is done in double, a zero
            // denominator gives Infinity or NaN instead of throwing.
            this.Numerator = numerator;
            this.Denominator = denominator;
        }

        /// <summary>
        /// Gets the denominator value
        /// </summary>
        /// <value>The denominator.</value>
        public int Denominator { get; }

        /// <summary>
        /// Gets the numerator value
        /// </summary>
        /// <value>The numerator.</value>
        public int Numerator { get; }

        /// <summary>
        /// Gets the calculated value when numerator is divided by denominator
        /// </summary>
        /// <value>The value.</value>
        public double Value => (double)this.Numerator / (double)this.Denominator;
    }
}
