using System;

namespace Agilent.LabDeviceToolkit.Analysis
{
    /// <summary>
    /// class to provide FFT routines for real sequences, where the length is a power of 2 using complex FFT routines
    /// </summary>
    public class FFTRad2Real
    {
        /// <summary>
        /// gets the maximum power of 2 for a valid FFT length
        /// </summary>
        /// <returns></returns>
        public static int GetMaxPowOf2() { return FFTRad2.GetMaxPowOf2() + 1; }
        /// <summary>
        /// checks, whether the required FFT length is equal to an actual power of 2
        /// </summary>
        public static bool CheckValidLength(int requiredLength, out int actLength)
        {
            // A real sequence of length N is transformed as a complex sequence of length N/2, so
            // the check runs on half the request. An odd request is truncated by the division: 9
            // checks 4 and reports 8.
            var isValidLength = FFTRad2.CheckValidLength(requiredLength / 2, out actLength);
            // Doubled back to the real length. This runs even when the check fails, so actLength
            // is only meaningful when the return value is true.
            actLength <<= 1;
            return isValidLength;
        }
        /// <summary>
        /// stores the real FFT length in factor of 2^N
        /// </summary>
        public readonly int FFTLengthReal;
        /// <summary>
        /// stores the complex FFT length in factor of 2^N
        /// </summary>
        public readonly int FFTLengthComplex;
        /// <summary>
        /// stores the spectrum length, FFTLengthReal(2^N)/2+1 (positive frequencies + DC)
        /// </summary>
        public readonly int SpectrumLength;
        /// <summary>
        /// flags the initialization status
        /// </summary>
        public readonly bool ValidLength;
        /// <summary>
        /// stores the scale mode type
        /// </summary>
        public readonly ScaleModes ScaleMode;
        /// <summary>
        /// stores the sign mode type
        /// </summary>
        public readonly SignModes SignMode;
        /// <summary>
        /// flags the cache status
        /// </summary>
        public readonly bool UseCoefficientCache;
        /// <summary>
        /// complex FFT of half the real length used internally
        /// </summary>
        private FFTRad2 mFftRad2;
        /// <summary>
        /// stores half of the real FFT length
        /// </summary>
        private int Nfftv2;
        /// <summary>
        /// auxiliary term for real-FFT
        /// </summary>
        private double phivN;
        /// <summary>
        /// stores the cached complex exponentials for the real-FFT post-processing
        /// </summary>
        private Complex[] WN = null;
        /// <summary>
        /// constructor for an instance of this class
        /// </summary>
        /// <param name="requiredLength">length of FFT requested</param>
        /// <param name="scaleMode">type of scaling of FFT result</param>
        /// <param name="signMode">sign of exponentials for forward transform</param>
        /// <param name="useCoefficientCache">speed FFT at cost of memory</param>
        public FFTRad2Real(int requiredLength, ScaleModes scaleMode, SignModes signMode, bool useCoefficientCache)
        {
            // The complex transform gets half the real length. FFTLengthComplex is whatever
            // FFTRad2 reports, and every derived length below uses it, not requiredLength.
            ValidLength = FFTRad2.CheckValidLength(requiredLength / 2, out FFTLengthComplex);
            ScaleMode = scaleMode;
            SignMode = signMode;
            UseCoefficientCache = useCoefficientCache;

            if (ValidLength == true)
            {
                // All other fields stay at their defaults when the length is invalid. The public
                // transform methods test ValidLength first, so mFftRad2 is never used while it is
                // null.
                mFftRad2 = new FFTRad2(FFTLengthComplex, scaleMode, signMode, useCoefficientCache);
                // The inner transform may have dropped its own cache, so its final state is taken
                // over here.
                UseCoefficientCache = mFftRad2.UseCoefficientCache;
                // DC plus the positive frequencies up to Nyquist. For a real length of 16 the
                // complex length is 8, giving 9 spectrum bins.
                SpectrumLength = FFTLengthComplex + 1;
                FFTLengthReal = FFTLengthComplex << 1;
                Nfftv2 = FFTLengthComplex;
                var phiv = 2.0 * System.Math.PI;
                // The twiddle angle step is 2*pi over the real length, not the complex length.
                // This is because the post-processing combines bins of the packed half-length
                // transform.
                phivN = phiv / FFTLengthReal;
                switch (SignMode)
                {
                    case SignModes.Physics:
                        // no modification required
                        break;
                    default:
                        // sign must be negated due to different definition sign for forward FFT
                        phivN = -phivN;
                        break;
                }
                if (UseCoefficientCache == true)
                { // use cache and lookup table for speed, but with higher memory demands
                    try
                    {
                        WN = new Complex[Nfftv2];
                        for (int n = 0; n < Nfftv2; n++)
                        {
                            // The table holds exp(j*phivN*n) for n = 0..Nfftv2-1. The
                            // post-processing reads only indices 1..Nfftv2/2, and the uncached
                            // path computes the same angles one at a time.
                            WN[n] = Complex.ComplexByAbsArg(1.0, phivN * n);
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        // An allocation failure is caught and the object falls back to computing
                        // each twiddle on the fly. The results are the same; only the speed
                        // changes.
                        UseCoefficientCache = false;
                    }
                }
            }
        }
        /// <summary>
        /// constructor for an instance of this class
        /// </summary>
        /// <param name="requiredLength">length of FFT requested</param>
        /// <param name="scaleMode">type of scaling of FFT result</param>
        public FFTRad2Real(int requiredLength, ScaleModes scaleMode) : this(requiredLength, scaleMode, SignModes.Engineering, false) { }
        /// <summary>
        /// constructor for an instance of this class
        /// </summary>
        /// <param name="requiredLength">length of FFT requested</param>
        public FFTRad2Real(int requiredLength) : this(requiredLength, ScaleModes.FFT, SignModes.Engineering, false) { }
        /// <summary>
        /// provides the property value
        /// </summary>
        /// <returns>bool True, if the length requested could well be initialized</returns>
        public bool IsValidLength()
        {
            return ValidLength;
        }
        /// <summary>
        /// provides the property value
        /// </summary>
        public int GetFFTLengthReal()
        {
            return FFTLengthReal;
        }
        /// <summary>
        /// provides the property value
        /// </summary>
        public int GetSpectrumLength()
        {
            return SpectrumLength;
        }
        /// <summary>
        /// converts between the complex FFT of the packed real sequence (even/odd samples as real/imaginary parts) and the spectrum of the real sequence
        /// </summary>
        private void spectrumtransform_RItoEO_vv(Complex[] fDomain_inout_complex, bool bwd)
        {
            // The loop runs over k up to half the complex length. Each step writes both bin k and
            // its mirror Nfftv2-k, so every bin from 1 to Nfftv2-1 is written once. At k =
            // Nfftv2/2 the pair coincides, and that bin is written twice from the same inputs.
            int FFTLengthv2 = FFTLengthComplex >> 1;
            double midval = 0.5;
            double f = 0.5;
            // Direction matters for the order of steps. Forward scales first, then unpacks, then
            // rebuilds DC and Nyquist. Backward first folds DC and Nyquist into bin 0, then packs,
            // then scales.
            if (bwd == true)
            {
                // for inverse FFT, use differing weighting factor
                f = -f;
                // The inverse of the forward DC/Nyquist step. Bin 0 receives half the sum and half
                // the difference of DC and Nyquist, which restores the packed Z(0). This must
                // happen before the pair loop.
                var tmpDC = midval * (fDomain_inout_complex[0].Re + fDomain_inout_complex[Nfftv2].Re);
                var DFT00 = midval * (fDomain_inout_complex[0].Re - fDomain_inout_complex[Nfftv2].Re);
                fDomain_inout_complex[0].Re = tmpDC;
                fDomain_inout_complex[0].Im = DFT00;
            }
            else
            {
                // for FFT scaling
                var sFactor = 1.0;
                switch (ScaleMode)
                {
                    case ScaleModes.FFT:
                        // The inner complex transform is built with the same scale mode. The extra
                        // 0.5 turns its 1/(N/2) into 1/N for the real length. Symmetric uses
                        // 1/sqrt(2) to get 1/sqrt(N) in the same way.
                        sFactor = 0.5;
                        break;
                    case ScaleModes.Symmetric:
                        sFactor = 1 / System.Math.Sqrt(2.0);
                        break;
                    default:
                        break;
                }
                // weighting of result due to only half spectrum length used for FFTs of real sequences
                if (sFactor != 1.0)
                {
                    for (int k = 0; k < SpectrumLength; k++) fDomain_inout_complex[k] *= sFactor;
                }
            }
            if (UseCoefficientCache == true)
            {
                for (int k = 1; k <= FFTLengthv2; k++)
                {
                    // the next block includes elements k and k2 to compute weights for real FFTs based upon complex FFTs + shuffling
                    //		X(k) = midval*(Z(k)+Z*(N/2-k)) - j*exp(-j*2*pi*k/N)*midval*(Z(k)-Z*(N/2-k));
                    int k2 = Nfftv2 - k;
                    double tmpr = midval * (fDomain_inout_complex[k].Re + fDomain_inout_complex[k2].Re);
                    double tmp1 = f * (fDomain_inout_complex[k].Re - fDomain_inout_complex[k2].Re);
                    double tmp2 = f * (fDomain_inout_complex[k].Im + fDomain_inout_complex[k2].Im);
                    double tmpi = midval * (fDomain_inout_complex[k].Im - fDomain_inout_complex[k2].Im);
                    Complex ExpMjOMm = WN[k];
                    // Conjugating the cached twiddle gives the inverse-direction rotation without
                    // a second table.
                    if (bwd == true) ExpMjOMm.Im = -ExpMjOMm.Im;
                    fDomain_inout_complex[k].Re = tmpr + tmp2 * ExpMjOMm.Re + tmp1 * ExpMjOMm.Im;
                    fDomain_inout_complex[k].Im = tmpi - tmp1 * ExpMjOMm.Re + tmp2 * ExpMjOMm.Im;
                    fDomain_inout_complex[k2].Re = tmpr - tmp2 * ExpMjOMm.Re - tmp1 * ExpMjOMm.Im;
                    fDomain_inout_complex[k2].Im = -tmpi - tmp1 * ExpMjOMm.Re + tmp2 * ExpMjOMm.Im;
                }
            }
            else
            {
                double thetamk = phivN;
                // The uncached path inverts the angle to match the conjugated cache entry. The two
                // branches must stay numerically identical.
                if (bwd == true) thetamk = -thetamk;
                for (int k = 1; k <= FFTLengthv2; k++)
                {
                    // the next block includes elements k and k2 to compute weights for real FFTs based upon complex FFTs + shuffling
                    //		X(k) = midval*(Z(k)+Z*(N/2-k)) - j*exp(-j*2*pi*k/N)*midval*(Z(k)-Z*(N/2-k));
                    int k2 = Nfftv2 - k;
                    var tmpr = midval * (fDomain_inout_complex[k].Re + fDomain_inout_complex[k2].Re);
                    var tmp1 = f * (fDomain_inout_complex[k].Re - fDomain_inout_complex[k2].Re);
                    var tmp2 = f * (fDomain_inout_complex[k].Im + fDomain_inout_complex[k2].Im);
                    var tmpi = midval * (fDomain_inout_complex[k].Im - fDomain_inout_complex[k2].Im);
                    Complex ExpMjOMm = Complex.ComplexByAbsArg(1.0, thetamk * k);
                    fDomain_inout_complex[k].Re = tmpr + tmp2 * ExpMjOMm.Re + tmp1 * ExpMjOMm.Im;
                    fDomain_inout_complex[k].Im = tmpi - tmp1 * ExpMjOMm.Re + tmp2 * ExpMjOMm.Im;
                    fDomain_inout_complex[k2].Re = tmpr - tmp2 * ExpMjOMm.Re - tmp1 * ExpMjOMm.Im;
                    fDomain_inout_complex[k2].Im = -tmpi - tmp1 * ExpMjOMm.Re + tmp2 * ExpMjOMm.Im;
                }
            }
            if (bwd == false)
            { // set the DC element and the last element
                var tmpr = fDomain_inout_complex[0].Re;
                var tmpi = fDomain_inout_complex[0].Im;
                // Re and Im of the packed bin 0 are the sums of the even and the odd samples.
                // Their sum is DC and their difference is the Nyquist bin, and both are purely
                // real.
                fDomain_inout_complex[0].Re = tmpr + tmpi;
                fDomain_inout_complex[0].Im = 0.0;
                fDomain_inout_complex[Nfftv2].Re = tmpr - tmpi;
                fDomain_inout_complex[Nfftv2].Im = 0.0;
            }
            else
            {
                // scaling for IFFT
                var sFactor = 1.0;
                switch (ScaleMode)
                {
                    case ScaleModes.FFT:
                        // Mirrors the forward factor. The inner inverse transform divides by the
                        // complex length, and this factor of 2 is needed to make a forward/inverse
                        // round trip the identity.
                        sFactor = 2.0;
                        break;
                    case ScaleModes.Symmetric:
                        sFactor = System.Math.Sqrt(2.0);
                        break;
                    default:
                        break;
                }
                // weighting of result due to only half spectrum length used for FFTs of real sequences
                if (sFactor != 1.0)
                {
                    for (int k = 0; k < SpectrumLength; k++) fDomain_inout_complex[k] *= sFactor;
                }
            }
        }
        /// <summary>
        /// standard FFT computation for real sequences
        /// </summary>
        private void computefft(Complex[] tfDomain_inout_complex)
        {
            // The order is fixed: the complex transform of the packed data first, then the
            // unpacking into the real spectrum.
            mFftRad2.fft_inplace(tfDomain_inout_complex);
            spectrumtransform_RItoEO_vv(tfDomain_inout_complex, false);
        }
        /// <summary>
        /// computes complex valued spectra of <paramref name="tDomain_in_real"/> (always of length 2^N) upon passing <paramref name="tDomain_in_real"/>, <paramref name="fDomain_out_complex"/>.
        /// <para> see also: http://www.mathworks.com/help/matlab/ref/fft.html and http://www.mathworks.com/help/signal/ref/tfestimate.html </para>
        /// <para>NOTES:</para>
        /// <para> The first FFTLengthReal values of <paramref name="tDomain_in_real"/> are used; <paramref name="fDomain_out_complex"/> must hold at least 2^N/2 + 1 elements (DC/positive frequencies).</para>
        /// <para> Time-decimation is used in preference to frequency decimation to match the Matlab implementation.</para>
        /// </summary>
        public void fft(double[] tDomain_in_real, Complex[] fDomain_out_complex)
        {
            if (ValidLength == true)
            {
                if (tDomain_in_real.Length < FFTLengthReal)
                    throw new IndexOutOfRangeException("tDomain_in_real");
                if (fDomain_out_complex.Length < SpectrumLength)
                    throw new IndexOutOfRangeException("fDomain_out_complex");
                // Even samples become real parts and odd samples become imaginary parts. Only the
                // first FFTLengthReal inputs are read, and bins up to FFTLengthComplex-1 are
                // filled; the Nyquist bin is written later by the post-processing.
                for (int i = 0; i < FFTLengthComplex; i++)
                {
                    int i1 = i << 1;
                    fDomain_out_complex[i].Re = tDomain_in_real[i1];
                    fDomain_out_complex[i].Im = tDomain_in_real[i1 + 1];
                }
                computefft(fDomain_out_complex);
            }
            else throw new ArgumentOutOfRangeException("requiredLength", string.Format("invalid value, 2^1 <= requiredLength <= 2^{0:g}", GetMaxPowOf2()));
        }
        /// <summary>
        /// computes complex valued spectra of <paramref name="tfDomain_inout_complex"/> (always of length 2^N/2 + 1, negative/DC/positive frequencies)
        /// by overwriting <paramref name="tfDomain_inout_complex"/> upon entry
        /// <para> see also: http://www.mathworks.com/help/matlab/ref/fft.html and http://www.mathworks.com/help/signal/ref/tfestimate.html </para>
        /// <para>Time-decimation is used in preference to frequency decimation to match the Matlab implementation.</para>
        /// </summary>
        public void fft_inplace(Complex[] tfDomain_inout_complex)
        {
            if (ValidLength == true)
            {
                // The array must hold the packed real sequence in its first FFTLengthComplex
                // elements. It needs SpectrumLength slots because the Nyquist bin is written to
                // the extra slot.
                if (tfDomain_inout_complex.Length < SpectrumLength)
                    throw new IndexOutOfRangeException("tfDomain_inout_complex");
                computefft(tfDomain_inout_complex);
            }
            else
                throw new ArgumentOutOfRangeException("requiredLength", string.Format("invalid value, 2^1 <= requiredLength <= 2^{0:g}", GetMaxPowOf2()));
        }
        /// <summary>
        /// inverse FFT computations for real sequences
        /// <para> Time-decimation is used in preference to frequency decimation to match the Matlab implementation.</para>
        /// </summary>
        private void computeifft(Complex[] ftDomain_inout_complex)
        {
            // Packing must precede the inverse complex transform, the reverse of the forward
            // order.
            spectrumtransform_RItoEO_vv(ftDomain_inout_complex, true);
            mFftRad2.ifft_inplace(ftDomain_inout_complex);
        }
        /// <summary>
        /// computes time domain waveform from spectral components given in <paramref name="fDomain_in_complex"/> (always of length 2^N/2 + 1, negative/DC/positive frequencies);
        /// returns the result in <paramref name="tDomain_out_real"/>;
        /// input of frequency information gets preserved at the cost of a memory move operation
        /// <para> see also: http://www.mathworks.com/help/matlab/ref/ifft.html</para>
        /// <para>Time-decimation is used in preference to frequency decimation to match the Matlab implementation.</para>
        /// </summary>
        public void ifft_preservespectrum(Complex[] fDomain_in_complex, double[] tDomain_out_real)
        {
            if (ValidLength == true)
            {
                if (fDomain_in_complex.Length < SpectrumLength)
                    throw new IndexOutOfRangeException("fDomain_in_complex");
                if (tDomain_out_real.Length < FFTLengthReal)
                    throw new IndexOutOfRangeException("tDomain_out_real");
                // in order to preserve the spectrum, we need to perform a memory move
                for (int i = 1; i < FFTLengthComplex; i++)
                {
                    int i1 = i << 1;
                    tDomain_out_real[i1] = fDomain_in_complex[i].Re;
                    tDomain_out_real[i1 + 1] = fDomain_in_complex[i].Im;
                }
                tDomain_out_real[0] = fDomain_in_complex[0].Re;
                tDomain_out_real[1] = fDomain_in_complex[FFTLengthComplex].Re;
                computeifft(fDomain_in_complex);
                // Swaps each time sample pair with the saved spectrum bin, so that both buffers
                // end in their final state without another array.
                for (int i = 1; i < FFTLengthComplex; i++)
                {
                    int i1 = i << 1;
                    Complex buffer = fDomain_in_complex[i];
                    fDomain_in_complex[i].Re = tDomain_out_real[i1];
                    fDomain_in_complex[i].Im = tDomain_out_real[i1 + 1];
                    tDomain_out_real[i1] = buffer.Re;
                    tDomain_out_real[i1 + 1] = buffer.Im;
                }
                // note DC component in this and Nyquist component has only real parts
                Complex buffer2 = fDomain_in_complex[0];
                fDomain_in_complex[0].Re = tDomain_out_real[0];
                fDomain_in_complex[0].Im = 0.0;
                fDomain_in_complex[FFTLengthComplex].Re = tDomain_out_real[1];
                fDomain_in_complex[FFTLengthComplex].Im = 0.0;
                tDomain_out_real[0] = buffer2.Re;
                tDomain_out_real[1] = buffer2.Im;
            }
            else throw new ArgumentOutOfRangeException("requiredLength", string.Format("invalid value, 2^1 <= requiredLength <= 2^{0:g}", GetMaxPowOf2()));
        }
        /// <summary>
        /// computes time domain waveform from spectral components given in <paramref name="fDomain_in_complex"/> (always of length 2^N/2 + 1, negative/DC/positive frequencies);
        /// returns the result in <paramref name="tDomain_out_real"/>;
        /// input of spectral information gets destroyed in the process 
        /// <para> see also: http://www.mathworks.com/help/matlab/ref/ifft.html</para>
        /// <para>Time-decimation is used in preference to frequency decimation to match the Matlab implementation.</para>
        /// </summary>
        public void ifft_overwritespectrum(Complex[] fDomain_in_complex, double[] tDomain_out_real)
        {
            if (ValidLength == true)
            {
                if (fDomain_in_complex.Length < SpectrumLength)
                    throw new IndexOutOfRangeException("fDomain_in_complex");
                if (tDomain_out_real.Length < FFTLengthReal)
                    throw new IndexOutOfRangeException("tDomain_out_real");
                // note that for the ifft, no memory move is required to keep the original input
                computeifft(fDomain_in_complex);
                // Unpacks the complex result: real part to the even index, imaginary part to the
                // odd index. The spectrum array is left holding time samples.
                for (int i = 0; i < FFTLengthComplex; i++)
                {
                    int i1 = i << 1;
                    tDomain_out_real[i1] = fDomain_in_complex[i].Re;
                    tDomain_out_real[i1 + 1] = fDomain_in_complex[i].Im;
                }
            }
            else throw new ArgumentOutOfRangeException("requiredLength", string.Format("invalid value, 2^1 <= requiredLength <= 2^{0:g}", GetMaxPowOf2()));
        }
        /// <summary>
        /// in place computes time domain waveforms from <paramref name="ftDomain_inout_complex"/> (always of length 2^N/2 + 1, negative/DC/positive frequencies);
        /// returns the result in <paramref name="ftDomain_inout_complex"/> (real-part at even index, imaginary part at odd index);
        /// input of spectral information gets destroyed in the process
        /// <para>see also: http://www.mathworks.com/help/matlab/ref/ifft.html</para>
        /// <para>Time-decimation is used in preference to frequency decimation to match the Matlab implementation.</para>
        /// </summary>
        public void ifft_inplace(Complex[] ftDomain_inout_complex)
        {
            if (ValidLength == true)
            {
                if (ftDomain_inout_complex.Length < SpectrumLength)
                    throw new IndexOutOfRangeException("ftDomain_inout_complex");
                computeifft(ftDomain_inout_complex);
            }
            else throw new ArgumentOutOfRangeException("requiredLength", string.Format("invalid value, 2^1 <= requiredLength <= 2^{0:g}", GetMaxPowOf2()));
        }
    }
}
