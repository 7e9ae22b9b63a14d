namespace Agilent.LabDeviceToolkit.Analysis
{
    /// <summary>
    /// specifies the sign of the exponential of the Fourier integral
    /// </summary>
    public enum SignModes
    {
        /// <summary>
        /// exponent e^(iwt) is used
        /// </summary>
        Engineering = 0,
        /// <summary>
        /// exponent e^(-iwt) is used
        /// </summary>
        Physics = 1
    }
}
