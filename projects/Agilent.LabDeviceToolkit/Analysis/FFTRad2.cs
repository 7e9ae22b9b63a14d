using System;

namespace Agilent.LabDeviceToolkit.Analysis
{
   #region helper class

   internal class HelperRad2
   {
      /// <summary>
      /// Compute an exponent value to base 2 for a given length
      /// </summary>
      /// <remarks>
      /// <para>
      /// <b>Any</b> given length can be computed, some n with 2^n >= length
      /// </para>
      /// </remarks>
      /// <param name="requiredLength">required Length</param>
      /// <returns>n with 2^n >= length</returns>
      public static int ComputeLengthRad2(int requiredLength)
      {
         // Example: requiredLength 1000 gives 10 (1024); requiredLength 1 or less gives 0.
         int nPowOf2 = 0;
         long actLength = 1;
         while (requiredLength > actLength)
         {
            ++nPowOf2;
            actLength = 1L << nPowOf2;
         }
         return nPowOf2;
      }

      /// <summary>
      /// Compute a length which is a power of 2
      /// </summary>
      /// <remarks>
      /// Always returns &lt; 0x80000000, negative values indicates overflow
      /// </remarks>
      /// <param name="nPowOf2">exponent (base 2)</param>
      /// <returns>length, i.e. 2^nPowOf2</returns>
      public static int ComputeLengthPowOf2(int nPowOf2)
      {
         // Exponents of 0 or less give length 1; an exponent of 31 overflows to a negative value.
         int length = 1;
         if (nPowOf2 > 0)
         {
            length = 1 << nPowOf2;
         }
         return length;
      }

      private HelperRad2()
      {
      }
   }

   #endregion

   #region FFTRad2 class

   /// <summary>
   /// Radix-2 FFT Implementation
   /// </summary>
   /// <remarks>
   /// <para>
   /// The (currently) known limitation of the radix-2 algorithm is that the
   /// length (of the FFT) can not exceed 2 to the power of GetMaxPowOf2(), which
   /// calculates to 4194304
   /// </para>
   /// <para>
   /// Example use:
   /// <code>
   ///  int count = 1000;
   ///  FFTRad2 fft = new FFTRad2(count, ScaleModes.Symmetric);  // 1st ctor
   ///  Complex[] c_t = new Complex[count];
   ///  //....fill in complex time domain data...
   ///  Complex[] c_f = new Complex[count];
   ///  
   ///  fft.fft(c_t, c_f);
   /// </code>
   /// </para>
   /// </remarks>
   public class FFTRad2
   {
      #region private fields

      private int Nfftv2;
      private double scaleFact_Fwd;
      private double scalefact_Bwd;
      private double phivN;
      private Complex[] WN;

      #endregion

      #region static defaults

      /// <summary>
      /// Max power allowed.
      /// </summary>
      /// <returns>Maximum value in power of 2</returns>
      /// <remarks>
      /// The <b>theoretical</b> maximum is 31, because exponents >= 32 are not feasible.
      /// Because of storage requirements, <b>values above 22 shoud not be set</b>.
      /// </remarks>
      public const int MaxPowOf2 = 22;

      /// <summary>
      /// Get the Maximum Power Of 2
      /// </summary>
      public static int GetMaxPowOf2()
      {
         return MaxPowOf2;
      }

      private static bool computeLengthParams(int requiredLength, out int actLength, out int nPowOf2)
      {
         nPowOf2 = HelperRad2.ComputeLengthRad2(requiredLength);
         // Exponents over MaxPowOf2 are reset to 0, so the length becomes 1 and is reported as
         // invalid.
         if (nPowOf2 > MaxPowOf2)
         {
            nPowOf2 = 0;
         }

         actLength = HelperRad2.ComputeLengthPowOf2(nPowOf2);
         // Length 1 (exponent 0) also counts as invalid, so valid lengths run from 2 to 2^22.
         return nPowOf2 > 0;
      }

      /// <summary>
      /// Check possibility compute radix-2 FFT
      /// </summary>
      /// <param name="requiredLength">required length of FFT</param>
      /// <param name="actLength">if isValid, then the actual length, else _undefined_</param>
      /// <returns>True if suitable</returns>
      public static bool CheckValidLength(int requiredLength, out int actLength)
      {
         int exponent;
         return computeLengthParams(requiredLength, out actLength, out exponent);
      }

      #endregion
      #region public fields of this instance

      /// <summary>
      /// Get the length of the FFT
      /// </summary>
      public readonly int FFTLength;

      /// <summary>
      /// Number of (maximal) power of 2
      /// </summary>
      public readonly int NPowOf2;

      /// <summary>
      /// This instance of FFTRad2 has a valid length
      /// </summary>
      public readonly bool ValidLength;

      /// <summary>
      /// Scaling Mode
      /// </summary>
      public readonly ScaleModes ScaleMode;

      /// <summary>
      /// Sign mode
      /// </summary>
      public readonly SignModes SignMode;

      /// <summary>
      /// Using coefficient cache.
      /// </summary>
      public readonly bool UseCoefficientCache;

      #endregion
      #region instance constructors

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="requiredLength">length of timedomain</param>
      /// <param name="scaleMode">scaling mode</param>
      /// <param name="signMode">sign mode</param>
      /// <param name="useCoefficientCache">using coefficient cache</param>
      public FFTRad2(int requiredLength, ScaleModes scaleMode, SignModes signMode, bool useCoefficientCache)
      {
         // FFTLength is rounded up to a power of two; callers must supply arrays at least this
         // long.
         this.ValidLength = computeLengthParams(requiredLength, out FFTLength, out NPowOf2);
         this.ScaleMode = scaleMode;
         this.SignMode = signMode;
         this.UseCoefficientCache = useCoefficientCache;

         if (ValidLength)
         {
            this.Nfftv2 = this.FFTLength / 2;
            switch (this.ScaleMode)
            {
               case ScaleModes.Unscaled:
                  scaleFact_Fwd = 1;
                  scalefact_Bwd = 1;
                  break;
               // Any scale mode not named here scales the forward transform by 1/N. Its position
               // in the switch does not matter.
               default:
                  scaleFact_Fwd = 1 / (double)this.FFTLength;
                  scalefact_Bwd = 1;
                  break;
               case ScaleModes.IFFT:
                  scaleFact_Fwd = 1;
                  scalefact_Bwd = 1 / (double)this.FFTLength;
                  break;
               case ScaleModes.Symmetric:
                  scaleFact_Fwd = 1 / System.Math.Sqrt((double)this.FFTLength);
                  scalefact_Bwd = scaleFact_Fwd;
                  break;
            }
            // Twiddle step angle 2*pi/N. It is negated for the Engineering mode and for any mode
            // not named.
            phivN = 2 * System.Math.PI / FFTLength;
            switch (this.SignMode)
            {
               case SignModes.Engineering:
                  phivN = -phivN;
                  break;
               case SignModes.Physics:
                  break;
               default:
                  phivN = -phivN;
                  break;
            }

            if (UseCoefficientCache)
            {
               try
               {
                  // Holds only N/2 twiddles, since the butterflies use indices M*j, which stay
                  // below N/2.
                  WN = new Complex[Nfftv2];
                  for (int i = 0; i < Nfftv2; i++)
                  {
                     WN[i] = Complex.ComplexByAbsArg(1, phivN * i);
                  }
               }
               catch (System.OutOfMemoryException)
               {
                  // Without the cache each twiddle is computed on demand, which gives the same
                  // result.
                  UseCoefficientCache = false;
               }
            }
         }
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="requiredLength">length of timedomain</param>
      /// <param name="scaleMode">scaling mode</param>
      public FFTRad2(int requiredLength, ScaleModes scaleMode) : this(requiredLength, scaleMode, SignModes.Engineering, false)
      {
      }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="requiredLength">length of timedomain</param>
      public FFTRad2(int requiredLength) : this(requiredLength, ScaleModes.FFT, SignModes.Engineering, false)
      {
      }

      #endregion
      #region checks

      /// <summary>
      /// Check valid length of this instance (query helper)
      /// </summary>
      /// <returns>True if instance has valid length</returns>
      public bool IsValidLength()
      {
         return ValidLength;
      }

      /// <summary>
      /// Get the length of the FFT
      /// </summary>
      /// <returns>return valid length</returns>
      public int GetLength()
      {
         return FFTLength;
      }

      #endregion
      #region FFT

      private void computefft(Complex[] dataIn, Complex[] dataOut, double scaleFact, bool invertPhase)
      {
         if (ValidLength)
         {
            int i, j, k, l, n;

            // Checks happen only when the length is valid; the else branch throws for invalid
            // lengths.
            if (dataIn.Length < FFTLength)
            {
               throw new System.IndexOutOfRangeException("dataIn");
            }
            if (dataOut.Length < FFTLength)
            {
               throw new System.IndexOutOfRangeException("dataOut");
            }

            // init and do swapping permutation
            for (i = 0; i < FFTLength; i++)
            {
               // Copies and scales first. When dataIn and dataOut are the same array this
               // overwrites the input in place.
               dataOut[i].Re = dataIn[i].Re * scaleFact;
               dataOut[i].Im = dataIn[i].Im * scaleFact;
            }

            int NDFT3, N, M;
            NDFT3 = FFTLength;
            M = 1;

            Complex p, s1, s2, d1, d2;

            if (!UseCoefficientCache)
            {
               double phiv = phivN;
               if (invertPhase)
               {
                  phiv = -phiv;
               }
               // Decimation in frequency: each stage halves the butterfly span NDFT3 and doubles
               // the twiddle stride M.
               for (i = 0; i < NPowOf2; i++)
               {
                  N = NDFT3 / 2;

                  for (j = 0; j < N; j++)
                  {
                     p = Complex.ComplexByAbsArg(1, phiv * (M * j));
                     for (k = j; k < FFTLength; k += NDFT3)
                     {
                        l = k + N;
                        s1 = dataOut[k];
                        s2 = dataOut[l];
                        d1.Re = s1.Re + s2.Re;
                        d1.Im = s1.Im + s2.Im;
                        d2.Re = s1.Re - s2.Re;
                        d2.Im = s1.Im - s2.Im;
                        dataOut[k] = d1;
                        // The difference term is multiplied by the twiddle; the sum term is left
                        // unchanged.
                        dataOut[l].Re = ((d2.Re * p.Re) - (d2.Im * p.Im));
                        dataOut[l].Im = ((d2.Re * p.Im) + (d2.Im * p.Re));
                     }
                  }
                  NDFT3 /= 2;
                  M *= 2;
               }
            }
            else
            {
               for (i = 0; i < NPowOf2; i++)
               {
                  N = NDFT3 / 2;
                  for (j = 0; j < N; j++)
                  {
                     // Conjugating the cached twiddle gives the inverse-direction factor.
                     p = WN[M * j];
                     if (invertPhase)
                     {
                        p.Im = -p.Im;
                     }
                     for (k = j; k < FFTLength; k += NDFT3)
                     {
                        l = k + N;
                        s1 = dataOut[k];
                        s2 = dataOut[l];
                        d1.Re = s1.Re + s2.Re;
                        d1.Im = s1.Im + s2.Im;
                        d2.Re = s1.Re - s2.Re;
                        d2.Im = s1.Im - s2.Im;
                        dataOut[k] = d1;
                        dataOut[l].Re = ((d2.Re * p.Re) - (d2.Im * p.Im));
                        dataOut[l].Im = ((d2.Re * p.Im) + (d2.Im * p.Re));
                     }
                  }
                  NDFT3 /= 2;
                  M *= 2;
               }
            }
            
            // Bit-reversal reordering turns the stage output back into natural frequency order.
            // Swapping only when i < j moves each pair once.
            j = 0;
            for (i = 0; i < FFTLength - 1; i++)
            {
               if (i < j)
               {
                  d1 = dataOut[j];
                  dataOut[j] = dataOut[i];
                  dataOut[i] = d1;
               }
               
               k = Nfftv2;
               // Binary bit-reversed increment of j, starting from the top bit N/2.
               while (k <= j)
               {
                  j -= k;
                  k /= 2;
               }
               j += k;
            }
         }
         else
         {
            throw new System.ArgumentOutOfRangeException("requiredLength", string.Format("invalid value, 2^1 <= requiredLength <= 2^{0:g}", FFTRad2.GetMaxPowOf2()));
         }
         return;
      }

      /// <summary>
      /// compute fft of a complex type time domain input (out of place)
      /// </summary>
      /// <param name="tDomain_in_complex">time domain input (complex)</param>
      /// <param name="fDomain_out_complex">frequency domain output (complex)</param>
      public void fft(Complex[] tDomain_in_complex, Complex[] fDomain_out_complex)
      {
         computefft(tDomain_in_complex, fDomain_out_complex, scaleFact_Fwd, false);
      }

      /// <summary>
      /// compute fft of a complex type array (in place)
      /// </summary>
      /// <param name="tfDomain_inout_complex">time/frequency domain input/output (complex)</param>
      public void fft_inplace(Complex[] tfDomain_inout_complex)
      {
         computefft(tfDomain_inout_complex, tfDomain_inout_complex, scaleFact_Fwd, false);
      }

      /// <summary>
      /// compute inverse fft of a complex type input
      /// </summary>
      /// <param name="fDomain_in_complex">frequency domain input (complex)</param>
      /// <param name="tDomain_out_complex">time domain output (complex)</param>
      public void ifft(Complex[] fDomain_in_complex, Complex[] tDomain_out_complex)
      {
         computefft(fDomain_in_complex, tDomain_out_complex, scalefact_Bwd, true);
      }

      /// <summary>
      /// compute inverse fft of a complex type array (in place)
      /// </summary>
      /// <param name="ftDomain_inout_complex">frequency/time domain input/output (fourier coefficients)</param>
      public void ifft_inplace(Complex[] ftDomain_inout_complex)
      {
         computefft(ftDomain_inout_complex, ftDomain_inout_complex, scalefact_Bwd, true);
      }
      #endregion
   }

   #endregion
}
