namespace Agilent.LabDeviceToolkit.Analysis
{
    /// <summary>
    /// specifies the normalization factors upon FFT evaluations
    /// </summary>
    public enum ScaleModes
    {
        /// <summary>
        /// no normalization of FFT results, scale factor of unity
        /// </summary>
        Unscaled = 0,
        /// <summary>
        /// scale factor of FFT length, 1/N for FFT, N for IFFT
        /// </summary>
        FFT = 1,
        /// <summary>
        /// scale factor of FFT length, N for FFT, 1/N for IFFT
        /// </summary>
        IFFT = 2,
        /// <summary>
        /// scale factor of sqrt(FFT length)
        /// </summary>
        Symmetric = 3
    }
}
