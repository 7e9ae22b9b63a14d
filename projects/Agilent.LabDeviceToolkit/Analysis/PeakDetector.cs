using System;
using System.Collections.Generic;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;

namespace Agilent.LabDeviceToolkit.Analysis {
    /// <summary>
    /// This class uses a radius based approach to find peaks. Normalizing the curve data is used, to get better results. Additionally a curve interpolation for better Mathematical derivation is used in this class.
    /// A threshold is used as peak criterion. The starting and end point is searched in the radius around the peak, based on a specified criterions.
    /// </summary>
    /// 
    /// <example>
    /// The following example uses the peak finding method:
    /// <code>
    /// int interpolationScale = 5;                                                         // How many x-values are inserted: just interpolation scale -1 
    /// double threshold = 0.2;                                                             // Relative peak threshold, 20% of the signal range
    /// double[] signal = ...;                                                              // Signal which is analyzed
    /// 
    /// PeakDetector pDetector = new PeakDetector(signal, interpolationScale, Math.PeakPolarity.Peaks);
    /// pDetector.Detect(threshold, false);
    /// </code>
    /// 
    /// </example>
    /// 
    public class PeakDetector {
        private double[] sigIn;
        private int interpolScale;
        private double threshold;
        private double differenceMaximaMinima;
        private double normalisationShift;
        private Math.PeakPolarity peakPolarity;

        private IInterpolation cSpline;
        
        /// <summary>Found Peaks</summary>
        public List<Peak> Peaks { get; private set; }
        /// <summary>Should be the same as the input signal. Except in the case of an interpolation scaling factor &gt; 1.</summary>
        public double[] SigUsed { get; private set; }

        /// <summary>Initialize PeakDetector
        /// <para/>Normalizes the data, by forcing the min value to be 0.0. This function is internally used.</summary>
        /// <param name="signal">Curve which peaks are found.</param>
        /// <param name="interpolScale">Scaling factor for interpolation, must be between 1 and 5.</param>
        /// <param name="peakPolarity">Is either Peaks/Valleys. Valleys will create interpolation data inverse, such that the valleys are used as peaks in this case.</param>
        public PeakDetector(double[] signal, int interpolScale, Math.PeakPolarity peakPolarity) {
            // interpolScale must be in 1..5. SigUsed holds Length * interpolScale points spaced
            // 1/interpolScale apart in sample units.
            if(interpolScale <=0 || interpolScale > 5) {
                throw new ArgumentOutOfRangeException("interpolScale must be between 1 and 5");
            }
            this.interpolScale = interpolScale;
            this.peakPolarity = peakPolarity;

            Peaks = new List<Peak>();
            this.sigIn = signal;
            if (this.peakPolarity == Math.PeakPolarity.Valleys) {
                for (int i = 0; i < this.sigIn.Length; i++) {
                    // This negates the caller's array in place, since sigIn is the same reference
                    // as signal. A valley search can then run as a peak search.
                    this.sigIn[i] *= -1;
                }
            }
            
            /// x-values for the interpolation
            double[] xs = new double[this.sigIn.Length];
            for (int i = 0; i < this.sigIn.Length; i++) {
                xs[i] = i;
            }

            /// Computes the interpolator, using the built in cubic spline through Math.NET Numerics
            cSpline = Interpolate.CubicSpline(xs, this.sigIn);

            /// Interpolation of the new x-Data (Ys are then computed next) 
            SigUsed = new double[this.sigIn.Length * interpolScale];
            for (int i = 0; i < SigUsed.Length; i++) {
                // With interpolScale 5, SigUsed[7] is the spline value at x = 1.4.
                SigUsed[i] = (cSpline.Interpolate((double) i/(double) interpolScale));
            }

            /// Normalize the signal (shift by the minimal value)
            normalisationShift = Math.MinArray(SigUsed);
            for (int i = 0; i < SigUsed.Length; i++) {
                SigUsed[i] -= normalisationShift;
            }
        }

        /// <summary>Detects the peaks and valleys (if polarity is set to valleys) using second derivative and inflection points.</summary>
        /// <param name="threshold">Threshold shall be between 0.0 and 1.0.</param>
        /// <param name="isThresholdAbsolute">Specifies whether threshold is absolute or relative.
        /// <para/>Note: If Threshold is relative, it refers to the maximum and minimum data in the signal, after the signal has been normalized.
        /// <para/>If isThresholdAbsolute is true, the threshold is in the signal's units and is shifted by the normalisation.</param>
        /// <param name="startAndEndOfPeakFindingOffset">Determines the ratio between peak threshold and peak boundaries/edges (start and end of peak).
        /// <para/>Shall be between 0.0 and 1.0 and defaults to 1.0, meaning the start and end are where threshold is reached.
        /// <para/>Can also be set to lower values to e.g. 0.5, meaning the start and end are located at half of the threshold.</param>
        public void Detect(double threshold, bool isThresholdAbsolute, double startAndEndOfPeakFindingOffset = 1.0) {
            // Since SigUsed was shifted to a minimum of 0, this difference equals its maximum.
            differenceMaximaMinima = (Math.MaxArray(SigUsed) - Math.MinArray(SigUsed));
            if (isThresholdAbsolute) {
                /// Threshold is not normalized yet, shift it
                this.threshold = (threshold - normalisationShift);
            }
            else {
                /// Scaled Percentage value
                if (threshold < 0.0 || threshold > 1.0) {
                    throw new ArgumentOutOfRangeException("Threshould should be between 0.0 and 1.0");
                }
                // A relative threshold is a fraction of the normalized range. For example, 0.2
                // with a range of 50 gives 10.
                this.threshold = threshold * differenceMaximaMinima;
            }

            if(startAndEndOfPeakFindingOffset < 0.0 || startAndEndOfPeakFindingOffset > 1.0) {
                throw new ArgumentOutOfRangeException("StartAndEndOfPeakFindingOffset should be between 0.0 and 1.0");
            }

            /* Used, to remove overlapping peaks at the end. Store key in peaks and attribute list */
            Dictionary<int, List<Peak>> overlappingPeaks = new Dictionary<int, List<Peak>>();

            /// Second derivative/Inflection points (Looking at interpolated data)
            for (int i = 0; i < SigUsed.Length; i++) {
                // The first and last points lack a neighbour on one side, so no three-point fit is
                // possible there.
                if (i == 0 || i == SigUsed.Length - 1) {
                    /// Undefined
                    continue;
                }
                else if (SigUsed[i - 1] < SigUsed[i] && SigUsed[i] < SigUsed[i + 1]) {
                    /// Look for fix inflection point of values increasing
                    continue;
                }
                else if (SigUsed[i - 1] > SigUsed[i] && SigUsed[i] > SigUsed[i + 1]) {
                    /// Look for fix inflection point of values decreasing
                    continue;
                }
                else if (SigUsed[i - 1] == SigUsed[i] && SigUsed[i] == SigUsed[i + 1]) {
                    /// Look for fix inflection point of values constant
                    continue;
                }

                /// Polynomial fit of X(I-1), X(I), X(I+1); Fits a polynomial of degree=2
                double[] paramPoly = Fit.Polynomial(new double[] { i - 1, i, i + 1 }, new double[] { SigUsed[i - 1], SigUsed[i], SigUsed[i + 1] }, 2, MathNet.Numerics.LinearRegression.DirectRegressionMethod.QR);
                // The fit returns coefficients in ascending order, c0 + c1*x + c2*x², so c2 * 2 is
                // the constant second derivative of the parabola.
                double secondDerivative = 2.0 * paramPoly[2];
                /// Peak is found, if second derivative is negativ
                if (secondDerivative < 0.0) { 
                    // This is the vertex of the parabola, where the slope is zero. It is given in
                    // interpolated-grid units.
                    double posOfSlopeZero = -paramPoly[1] / (2 * paramPoly[2]);
                    /// Threshold for magnitude of the calculated peak
                    double valueThresholdReached = paramPoly[0] + posOfSlopeZero * (paramPoly[1] + posOfSlopeZero * paramPoly[2]);
                    /// Check for assumed peaks within polynome area
                    if (posOfSlopeZero < i - 1 || posOfSlopeZero > i + 1) {
                        // A vertex outside [i-1, i+1] is an extrapolation beyond the three fitted
                        // points and is ignored.
                        continue;
                    }
                    /// Assumed peaks is removed if under threshold
                    if (valueThresholdReached < this.threshold) {
                        continue;
                    }
                    
                    /// Find xStart and xEnd.
                    int xStart = (i - 1);
                    /// Reverse approach. xStart is set backwards of inflection point until y-value falls under a certain point 
                    /// and steep is reverse (go left to find start)
                    for (; sigIn[xStart / interpolScale] - normalisationShift > valueThresholdReached * startAndEndOfPeakFindingOffset; xStart--) {
                        // The maximal allowed correlation decides if the algorithm has detected a valid peak area 
                        if (sigIn[xStart / interpolScale] - normalisationShift > valueThresholdReached * 1.2) {
                            xStart = (i - 1);
                            break;
                        }

                        /// If start of index at origin, stop and use original data
                        if (xStart <= 1) {
                            // The search stops at index 1 so that the next decrement and xStart -
                            // 1 stay inside the array.
                            break;
                        }
                    }

                    double xInflecPointLeft = double.NaN;
                    bool inflecPointBooleanLeft = false;
                    double xInflectionPointLeftPreviousValue = double.NaN;
                    /// Reverse approach to calculate left Inflection Point
                    while (cSpline.Differentiate((double) xStart/(double) interpolScale) > 0.0) {
                        // The left inflection point is the first step leftward where the second
                        // derivative drops below its value one step to the right. The NaN guard
                        // skips the first iteration, which has no previous point.
                        if (!double.IsNaN(xInflectionPointLeftPreviousValue) && !inflecPointBooleanLeft && cSpline.Differentiate2((double)xStart / (double)interpolScale) < cSpline.Differentiate2((double)xInflectionPointLeftPreviousValue / interpolScale)) {
                                xInflecPointLeft = xStart;
                                inflecPointBooleanLeft = true;
                        }
                        xInflectionPointLeftPreviousValue = xStart;
                        /// If start of index at origin, stop with original data
                        if (xStart <= 1) {
                            break;
                        }
                        xStart--;
                    }
                      
                    /// Determine end of peak 
                    int xEnd = (int) (posOfSlopeZero / interpolScale);
                    // xEnd starts as an original-sample index (posOfSlopeZero / interpolScale) and
                    // indexes sigIn directly. Only later is it multiplied back onto the
                    // interpolated grid.
                    while (!(sigIn[xEnd] - normalisationShift <= valueThresholdReached * (startAndEndOfPeakFindingOffset)))  {
                        if ((sigIn[xEnd] - normalisationShift > valueThresholdReached * 1.2)) {
                            // The reset casts posOfSlopeZero to int before dividing, so it uses
                            // integer division. The starting value above divides first and casts
                            // afterwards. For posOfSlopeZero 12.7 and interpolScale 5, both give
                            // 2.
                            xEnd = ((int)posOfSlopeZero / interpolScale);
                            break;
                        }

                        if (xEnd >= sigIn.Length - 1) {
                            break;
                        }
                        xEnd++;
                    }
                   
                    /// If the signal after the end leaves the band around the peak value (10% of the signal's mean),
                    /// the end is moved behind that point
                    for (int j = xEnd + 1; j < sigIn.Length; j++) {
                        // The band is the peak value plus or minus 10% of the mean of sigIn. The
                        // mean is of the raw, possibly sign-flipped, input and is not normalized.
                        // It is recomputed for every j.
                        if (sigIn[j] - normalisationShift > valueThresholdReached + Math.Mean(sigIn) * 0.1 || sigIn[j] - normalisationShift < valueThresholdReached - Math.Mean(sigIn) * 0.1) {
                            /// Line breaks at end of peak, to make room for other peaks
                            if (j >= (sigIn.Length -2)) {
                                break;
                            }
                            xEnd = j + 1;
                            break;
                        }
                    }
                      
                    // The end index is converted back to the interpolated grid, where
                    // xEndInterpolation indexes SigUsed.
                    int xEndInterpolation = xEnd * interpolScale;
                    double xInflecPointRight = double.NaN;
                    /// Find inflection point
                    bool inflecPointRightBoolean = false;
                    while (cSpline.Differentiate((double)xEndInterpolation/(double) interpolScale) < 0.0) {
                        // The right inflection point is the first step rightward on the falling
                        // flank where the second derivative is positive.
                        if (!inflecPointRightBoolean && cSpline.Differentiate2((double) xEndInterpolation/(double) interpolScale) > 0.0) {
                                xInflecPointRight = xEndInterpolation;
                                inflecPointRightBoolean = true;
                        }
                        // The walk stops at the last index of SigUsed so the later
                        // SigUsed[xEndInterpolation] read stays in range.
                        if(xEndInterpolation >= SigUsed.Length - 1) {
                            break;
                        }
                        xEndInterpolation++;
                    }
                    
                    // A peak is kept only if both edges lie at least a quarter of the threshold
                    // below the peak value. Example: peak 10 and threshold 4 need both edge values
                    // at or below 9.
                    if ((valueThresholdReached - this.threshold / 4.0) >= SigUsed[xStart] && (valueThresholdReached - this.threshold / 4.0) >= SigUsed[xEndInterpolation]) {
                        /// Add found peak to peaks
                        if (peakPolarity == Math.PeakPolarity.Peaks) {
                            Peaks.Add(new Peak(posOfSlopeZero / interpolScale, valueThresholdReached + normalisationShift, (double) xStart / (double) interpolScale, this.cSpline.Interpolate((double)xStart/ (double) interpolScale) + normalisationShift, (double) xEndInterpolation/(double)interpolScale, this.cSpline.Interpolate((double) xEndInterpolation/(double)interpolScale) + normalisationShift, xInflecPointLeft/interpolScale, this.cSpline.Interpolate(xInflecPointLeft/interpolScale) + normalisationShift, xInflecPointRight/interpolScale, this.cSpline.Interpolate(xInflecPointRight/interpolScale) + normalisationShift, secondDerivative, Math.PeakPolarity.Peaks));
                        }
                        else {
                            // Valleys were negated in the constructor, so every reported y value
                            // has the shift added back and is then multiplied by -1 to return it
                            // to the input's sign.
                            Peaks.Add(new Peak(posOfSlopeZero / interpolScale, (valueThresholdReached + normalisationShift)*-1, (double)xStart / (double)interpolScale, (this.cSpline.Interpolate((double)xStart / (double)interpolScale)+ normalisationShift) *-1 , (double)xEndInterpolation / (double)interpolScale, (this.cSpline.Interpolate((double)xEndInterpolation / (double)interpolScale)+ normalisationShift) * -1, xInflecPointLeft / interpolScale, (this.cSpline.Interpolate(xInflecPointLeft / interpolScale)+ normalisationShift) * -1, xInflecPointRight / interpolScale, (this.cSpline.Interpolate(xInflecPointRight / interpolScale)+ normalisationShift) * -1, secondDerivative, Math.PeakPolarity.Valleys));
                        }
                    }
                }
            }

            /* Eliminate overlapping peaks with the same peak limits. Than decide on the whole peak data. */
            /// Find XGroups with same peak limits
            for (int j = 0; j < Peaks.Count; j++) {
                
                // Peaks are grouped only when XBegin and XEnd are exactly equal as doubles. The
                // key is the index of the first peak in its group.
                double xBegin = Peaks[j].XBegin;
                double xEnd = Peaks[j].XEnd;
                
                for (int jjj = j+1; jjj < Peaks.Count; jjj++) {
                    if (Peaks[jjj].XBegin == xBegin && Peaks[jjj].XEnd == xEnd) {
                        if (!overlappingPeaks.ContainsKey(j)) {
                            overlappingPeaks.Add(j, new List<Peak>());
                        }
                        overlappingPeaks[j].Add(Peaks[jjj]);
                        
                        /* remove an item of list one by one */
                        Peaks.RemoveAt(jjj);
                        // The step back re-examines the element that slid into the freed slot
                        // after RemoveAt.
                        jjj--;
                    }
                }
            }
            
            /// Calculate one peak out of the equal peaks
            foreach (int key in overlappingPeaks.Keys) {
                // Keys are indices recorded after all removals for lower indices were done, and
                // this loop only replaces items at those keys. So the indices still point at the
                // same first peaks.
                double X = Peaks[key].X;
                double Y = Peaks[key].Y;
                foreach (Peak peak in overlappingPeaks[key]) {
                    X += peak.X;
                    Y += peak.Y;
                }

                // X and Y are the plain means of all peaks in the group. The bounds, inflection
                // points and second derivative are kept from the first peak only.
                X = X / (overlappingPeaks[key].Count + 1);
                Y = Y / (overlappingPeaks[key].Count + 1);

                Peak p = new Peak(X, Y, Peaks[key].XBegin, Peaks[key].YBegin, Peaks[key].XEnd, Peaks[key].YEnd, Peaks[key].XInflectionPointLeft, Peaks[key].YInflectionPointLeft, Peaks[key].XInflectionPointRight, Peaks[key].YInflectionPointRight, Peaks[key].SecondDerivative, Peaks[key].Polarity);
                
                Peaks.RemoveAt(key);
                // Removing and then inserting at the same index keeps the peak's position in the
                // list.
                Peaks.Insert(key, p);
            }
        }
    }
}
