/*
 * Finds peaks in a sampled signal by where it crosses a threshold, resamples the signal on a fine
 * cubic-spline grid, and measures each peak on that grid. The constructor does all the work
 * through InitVariables: it builds the spline, pairs the threshold crossings, then finds each
 * peak's maximum, its valley-based start and end limits, a baseline check, the inflection points,
 * the baseline-corrected integral and the symmetry, and finally the mean and RSTD of the
 * integrals. Per-peak results sit in parallel lists indexed by peak number and hold spline indices
 * or values. The public accessors read these lists and turn failed lookups into
 * PeakNotFoundException. FindPosition translates times between the raw arrays and spline grids,
 * and CalculateIntegral builds its own local spline from the raw samples.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Globalization;
using MathNet.Numerics.Interpolation;

namespace Agilent.LabDeviceToolkit.Analysis
{
    /// <summary>
    /// Results are fixed once the constructor returns. Only ValidateIntegrationLimits can be called
    /// again, and it only updates the confidence interval, drift and ripple.
    /// </summary>
    public class PeakAnalyzer
    {
        /// <summary>
        /// Number of complete rise/fall crossing pairs. This is the length of every per-peak list
        /// below.
        /// </summary>
        private int mNumberOfPeaks;
        /// <summary>
        /// Level that a raw sample must reach to count as inside a peak.
        /// </summary>
        private double mThreshold;
        private double[] mTimeArray;
        private double[] mDataArray;
        /// <summary>
        /// Spline over the whole signal with 10 points per raw interval. All per-peak position
        /// lists hold indices into this grid.
        /// </summary>
        private SplineData mDataSpline;

        /// <summary>
        /// Raw sample indices in rise/fall pairs: entry 2i is peak i's rising crossing and entry
        /// 2i+1 is its falling crossing.
        /// </summary>
        private List<int> mPointsOnFlanks = new List<int>();
        private List<double> mMaximaOfPeaks = new List<double>();
        private List<int> mMaximaPositionOfPeak = new List<int>();
        private List<int> mStartTimePositionOfPeaks = new List<int>();
        private List<int> mStopTimePositionOfPeaks = new List<int>();
        /// <summary>
        /// Inflection lists and the symmetry, offset and integral lists store NaN for a peak whose
        /// step threw, so the lists stay aligned with the peak numbers.
        /// </summary>
        private List<double> mFirstInflectionTimeOfPeaks = new List<double>();
        private List<double> mFirstInflectionDataOfPeaks = new List<double>();
        private List<double> mSecondInflectionTimeOfPeaks = new List<double>();
        private List<double> mSecondInflectionDataOfPeaks = new List<double>();
        private List<double> mIntegralOffsetOfPeak = new List<double>();
        private List<double> mIntegralOfPeaks = new List<double>();
        private double mMeanIntegralofPeaks;
        private double mQuadraticFailurePeakIntegral;
        private double mRSTD;
        private double mSignalRipple;
        private double mSignalDrift;
        private List<double> symmetryOfPeak = new List<double>();
        private List<string> mAnalysisFailed;
        /// <summary>
        /// -1 is a sentinel telling ValidateIntegrationLimits to derive the interval from the
        /// baseline drift and noise.
        /// </summary>
        private double mConfidenceInterval = -1d;

        public PeakAnalyzer(double[] Data, double Threshold)
        {
            if (Data.Length < 2)
                throw new InvalidArrayLengthException(Strings.InvalidArrayLength);
            // Without a time row, each sample's index is its time, so the spline grid step becomes
            // 0.1.
            var TimeArray = new double[Data.Length];
            for (int i = 0; i < Data.Length; i++)
                TimeArray[i] = i;
            mDataArray = Data;
            mTimeArray = TimeArray;
            mThreshold = Threshold;
            this.InitVariables();
        }

        public PeakAnalyzer(double[,] Data, double Threshold)
        {
            if (Data.Rank != 2)
                throw new InvalidArrayDimensionException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.InvalidArrayDimension), Data.Rank));
            // For a 2-by-n array Length/2 is n, the number of time/value columns. Row 0 holds the
            // times and row 1 the values.
            if (Data.Length / 2 < 2)
                throw new InvalidArrayLengthException(Strings.InvalidArrayLength);
            mTimeArray = new double[Data.Length / 2];
            mDataArray = new double[Data.Length / 2];
            for (int i = 0; i < Data.Length / 2; i++)
            {
                mTimeArray[i] = Data[0, i];
                mDataArray[i] = Data[1, i];
            }
            mThreshold = Threshold;
            this.InitVariables();
        }

        public PeakAnalyzer(double[] Data)
        {
            if (Data.Length < 2)
                throw new InvalidArrayLengthException(Strings.InvalidArrayLength);
            mTimeArray = new double[Data.Length];
            double maxValue = Data[0];
            for (int i = 0; i < Data.Length; i++)
            {
                mTimeArray[i] = i;
                if (maxValue < Data[i])
                    maxValue = Data[i];
            }
            // With no threshold given, it is half of the largest sample. For example, a maximum of
            // 8 gives a threshold of 4.
            mThreshold = maxValue / 2;
            mDataArray = Data;
            this.InitVariables();
        }

        public PeakAnalyzer(double[,] Data)
        {
            if (Data.Rank != 2)
                throw new InvalidArrayDimensionException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.InvalidArrayDimension), Data.Rank));
            if (Data.Length / 2 < 2)
                throw new InvalidArrayLengthException(Strings.InvalidArrayLength);
            mTimeArray = new double[Data.Length / 2 + 1 - 1];
            mDataArray = new double[Data.Length / 2 + 1 - 1];
            // The maximum is searched only in row 1, the values. The threshold is half of it, as
            // in the one-dimensional overload.
            double maxValue = Data[1, 0];
            for (int i = 0; i < Data.Length / 2; i++)
            {
                mTimeArray[i] = Data[0, i];
                mDataArray[i] = Data[1, i];
                if (maxValue < Data[1, i])
                    maxValue = Data[1, i];
            }
            mThreshold = maxValue / 2d;
            this.InitVariables();
        }

        private void InitVariables()
        {
            try
            {
                int iHalfIntStaArr;
                double[] infl;
                double sym;
                // The spline grid has (n-1)*10 points for n samples, so mDataSpline.Length - 1 is
                // its last index, one step before the last raw time.
                mDataSpline = CalculateSpline(0, mDataArray.Length - 1, 10);
                // Must run before the loops below, because it fills mPointsOnFlanks. If no peak is
                // found, reading mPointsOnFlanks[0] at the first-start step throws, and the outer
                // catch ends setup with the per-peak lists empty.
                mNumberOfPeaks = CalculateNumberOfPeaks();
                for (int i = 0, loopTo = mNumberOfPeaks - 1; i <= loopTo; i++)
                {
                    // Maps the raw crossing indices onto the spline grid. For example, flanks
                    // [3,8,15,20] give peak 1 the raw samples 15 and 20, which are time 15 and 20
                    // on an index time axis and spline indices 150 and 200.
                    int FlankIndex1 = FindPosition(mDataSpline.TimeArray, mTimeArray[mPointsOnFlanks[i * 2]], PointToGet.Lower);
                    int FlankIndex2 = FindPosition(mDataSpline.TimeArray, mTimeArray[mPointsOnFlanks[i * 2 + 1]], PointToGet.Upper);
                    var TempMaximum = CalculateMaximumOfPeak(FlankIndex1, FlankIndex2);
                    mMaximaOfPeaks.Add(TempMaximum[0]);
                    mMaximaPositionOfPeak.Add((int)TempMaximum[1]);
                }
                // The first peak's start can reach back as far as spline index 0.
                mStartTimePositionOfPeaks.Add(CalculateStartPointOfPeak(FindPosition(mDataSpline.TimeArray, mTimeArray[mPointsOnFlanks[0]], PointToGet.Lower), 0));
                // Between neighbouring peaks, the previous peak's end is searched right from its
                // falling crossing up to the next rising crossing. The next start is then searched
                // left, but not past that end. Ends are therefore found before starts, and
                // mStopTimePositionOfPeaks[i-1] exists when it is needed.
                for (int i = 1, loopTo1 = mNumberOfPeaks - 1; i <= loopTo1; i++)
                {
                    int FlankIndex1 = FindPosition(mDataSpline.TimeArray, mTimeArray[mPointsOnFlanks[i * 2 - 1]], PointToGet.Upper);
                    int FlankIndex2 = FindPosition(mDataSpline.TimeArray, mTimeArray[mPointsOnFlanks[i * 2]], PointToGet.Lower);
                    mStopTimePositionOfPeaks.Add(CalculateEndPointOfPeak(FlankIndex1, FlankIndex2));
                    iHalfIntStaArr = FindPosition(mDataSpline.TimeArray, mTimeArray[mPointsOnFlanks[i * 2]], PointToGet.Lower);
                    mStartTimePositionOfPeaks.Add(CalculateStartPointOfPeak(iHalfIntStaArr, mStopTimePositionOfPeaks[i - 1]));
                }
                // The last peak's end can run to the final spline index.
                mStopTimePositionOfPeaks.Add(CalculateEndPointOfPeak(FindPosition(mDataSpline.TimeArray, mTimeArray[mPointsOnFlanks[mPointsOnFlanks.Count - 1]], PointToGet.Upper), mDataSpline.Length - 1));
                // mConfidenceInterval is still -1 here, so the interval comes from the drift and
                // noise of the signal before the first peak.
                mAnalysisFailed = ValidateIntegrationLimits(mConfidenceInterval, false);
                infl = null;

                sym = double.NaN;
                for (int i = 0, loopTo2 = mNumberOfPeaks - 1; i <= loopTo2; i++)
                {
                    try
                    {
                        // The rising flank is searched from the start to the maximum, and the
                        // falling flank from the maximum to the end.
                        infl = CalculateInflectionPoint(mStartTimePositionOfPeaks[i], mMaximaPositionOfPeak[i], true);
                    }
                    catch
                    {
                        infl = new[] { double.NaN, double.NaN };
                    }

                    mFirstInflectionTimeOfPeaks.Add(infl[0]);
                    mFirstInflectionDataOfPeaks.Add(infl[1]);
                    try
                    {
                        infl = CalculateInflectionPoint(mMaximaPositionOfPeak[i], mStopTimePositionOfPeaks[i], false);
                    }
                    catch
                    {
                        infl = new[] { double.NaN, double.NaN };
                    }

                    mSecondInflectionTimeOfPeaks.Add(infl[0]);
                    mSecondInflectionDataOfPeaks.Add(infl[1]);
                    try
                    {
                        // End level minus start level on the spline. A flat baseline gives 0, and
                        // a baseline rising under the peak gives a positive offset.
                        mIntegralOffsetOfPeak.Add(mDataSpline.DataArray[mStopTimePositionOfPeaks[i]] - mDataSpline.DataArray[mStartTimePositionOfPeaks[i]]);
                    }
                    catch
                    {
                        mIntegralOffsetOfPeak.Add(double.NaN);
                    }

                    try
                    {
                        // true makes CalculateIntegral subtract the baseline area under the peak,
                        // using this offset.
                        mIntegralOfPeaks.Add(CalculateIntegral(mDataSpline.TimeArray[mStartTimePositionOfPeaks[i]], mDataSpline.TimeArray[mStopTimePositionOfPeaks[i]], true, mIntegralOffsetOfPeak[i]));
                    }
                    catch
                    {
                        mIntegralOfPeaks.Add(double.NaN);
                    }

                    try
                    {
                        sym = CalculateSymmetry(mDataSpline.TimeArray[mStartTimePositionOfPeaks[i]], mDataSpline.TimeArray[mStopTimePositionOfPeaks[i]], mDataSpline.TimeArray[mMaximaPositionOfPeak[i]], mMaximaOfPeaks[i], mFirstInflectionTimeOfPeaks[i], mFirstInflectionDataOfPeaks[i], mSecondInflectionTimeOfPeaks[i], mSecondInflectionDataOfPeaks[i], mIntegralOffsetOfPeak[i]);
                    }
                    catch
                    {
                        sym = double.NaN;
                    }

                    symmetryOfPeak.Add(sym);
                }

                // The mean sums every peak's integral, so one NaN integral makes the mean and RSTD
                // NaN.
                for (int i = 0, loopTo3 = mNumberOfPeaks - 1; i <= loopTo3; i++)
                    mMeanIntegralofPeaks += mIntegralOfPeaks[i];
                mMeanIntegralofPeaks /= mNumberOfPeaks;
                for (int i = 0, loopTo4 = mNumberOfPeaks - 1; i <= loopTo4; i++)
                    mQuadraticFailurePeakIntegral += System.Math.Pow(mIntegralOfPeaks[i] - mMeanIntegralofPeaks, 2d);
                // Sample variance with divisor n-1. For a single peak the divisor is 0, and the
                // double division yields NaN or infinity instead of throwing.
                mQuadraticFailurePeakIntegral /= mNumberOfPeaks - 1;
                // Relative standard deviation in percent. Integrals 9 and 11 give mean 10,
                // variance (1+1)/1 = 2, and RSTD = 1.414*100/10 ≈ 14.1.
                mRSTD = System.Math.Sqrt(mQuadraticFailurePeakIntegral) * 100d / mMeanIntegralofPeaks;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fits a least-squares line to spline points StartIndex..StopIndex. Drift is the slope,
        /// and Noise is the spread of the residuals around the line.
        /// </summary>
        private void CalculateSignalDriftAndNoise(int StartIndex, int StopIndex, out double Drift, out double Noise)
        {
            int i;
            double xMean = 0d;
            double yMean = 0d;
            double xyCon = 0d;
            double xDiff;
            double quadratic = 0d;
            double Offset;
            // Min and Max start at 0, so the noise range always includes 0. Residuals that all lie
            // on one side still count from the line.
            double Min = 0d;
            double Max = 0d;
            double tmp;
            try
            {
                for (i = StartIndex; i <= StopIndex; i++)
                {
                    xMean += mDataSpline.TimeArray[i];
                    yMean += mDataSpline.DataArray[i];
                }
                xMean /= StopIndex - StartIndex + 1;
                yMean /= StopIndex - StartIndex + 1;
                for (i = StartIndex; i <= StopIndex; i++)
                {
                    xyCon += (mDataSpline.TimeArray[i] - xMean) * (mDataSpline.DataArray[i] - yMean);
                    quadratic += System.Math.Pow(mDataSpline.TimeArray[i] - xMean, 2d);
                }
                // For a single point, quadratic is 0. Double division does not throw, so the slope
                // becomes NaN instead of reaching the catch.
                xDiff = xyCon / quadratic;
                Offset = yMean - xDiff * xMean;
                for (i = StartIndex; i <= StopIndex; i++)
                {
                    // Residual of the sample from the fitted line. Points exactly on a line give
                    // Noise 0.
                    tmp = mDataSpline.DataArray[i] - (Offset + xDiff * mDataSpline.TimeArray[i]);
                    if (tmp < Min)
                        Min = tmp;
                    else if (tmp > Max)
                        Max = tmp;
                }

                Drift = xDiff;
                Noise = Max - Min;
            }
            catch (Exception ex)
            {
                // Any failure, such as an out-of-range index, reports zero drift and noise.
                Drift = 0d;
                Noise = 0d;
            }
        }

        private int CalculateNumberOfPeaks()
        {
            bool isPeak = false;
            mPointsOnFlanks.Clear();
            // Stops one sample early because each test looks at the pair i, i+1.
            for (int i = 0, loopTo = mDataArray.Length - 2; i <= loopTo; i++)
            {
                // A rise is recorded at the last sample below the threshold. For data {0,5,6,1,0}
                // with threshold 3, i=0 is stored as the rise and i=2 as the fall, giving flanks
                // [0,2] and one peak.
                if (mDataArray[i] < mThreshold && mDataArray[i + 1] >= mThreshold && isPeak == false)
                {
                    isPeak = true;
                    mPointsOnFlanks.Add(i);
                }
                else if ((mDataArray[i] >= mThreshold && mDataArray[i + 1] < mThreshold) & isPeak == true)
                {
                    isPeak = false;
                    mPointsOnFlanks.Add(i);
                }
            }

            // A signal ending inside a peak leaves an unmatched rise. It is dropped, so the list
            // always has an even count.
            if (isPeak)
                mPointsOnFlanks.RemoveAt(mPointsOnFlanks.Count - 1);
            return mPointsOnFlanks.Count / 2;
        }

        private double[] CalculateMaximumOfPeak(int StartIndex, int EndIndex)
        {
            // Slot 0 holds the largest value found and slot 1 its spline index. The scan covers
            // StartIndex up to but not including EndIndex.
            var TempArray = new[] { mDataSpline.DataArray[StartIndex], 0d };
            for (int i = StartIndex, loopTo = EndIndex - 1; i <= loopTo; i++)
            {
                if (TempArray[0] < mDataSpline.DataArray[i])
                {
                    TempArray[0] = mDataSpline.DataArray[i];
                    TempArray[1] = i;
                }
            }

            return TempArray;
        }

        /// <summary>
        /// Walks left from the flank while the spline keeps strictly falling. The first sample that
        /// is not lower marks the valley, and i+1 is the local minimum. Running past
        /// IndexOfLastPeak returns IndexOfLastPeak.
        /// </summary>
        private int CalculateStartPointOfPeak(int FlankIndex, int IndexOfLastPeak)
        {
            int i;
            double CurrentValue = mDataSpline.DataArray[FlankIndex];
            for (i = FlankIndex - 1; i >= IndexOfLastPeak; i -= 1)
            {
                if (CurrentValue <= mDataSpline.DataArray[i])
                    break;
                CurrentValue = mDataSpline.DataArray[i];
            }

            if (i < IndexOfLastPeak)
                return IndexOfLastPeak;
            else
                return i + 1;
        }

        /// <summary>
        /// This mirrors the start search to the right. i-1 is the last sample of the falling run.
        /// Running past IndexOfNextPeak returns IndexOfNextPeak.
        /// </summary>
        private int CalculateEndPointOfPeak(int FlankIndex, int IndexOfNextPeak)
        {
            int i;
            double CurrentValue = mDataSpline.DataArray[FlankIndex];
            for (i = FlankIndex + 1; i <= IndexOfNextPeak; i++)
            {
                if (CurrentValue <= mDataSpline.DataArray[i])
                    break;
                CurrentValue = mDataSpline.DataArray[i];
            }

            if (i > IndexOfNextPeak)
                return IndexOfNextPeak;
            else
                return i - 1;
        }

        /// <summary>
        /// Fits a clamped cubic spline with zero slope at both ends to the raw samples from
        /// StartPoint up to and including StopPoint. It resamples on an even grid. Example:
        /// StartPoint 0, StopPoint 4 and Accuracy 10 fit 5 samples and yield 40 points spaced
        /// (t4-t0)/40.
        /// </summary>
        private SplineData CalculateSpline(int StartPoint, int StopPoint, int Accuracy)
        {
            int LengthOfArray = StopPoint - StartPoint;
            var TempDataArray = new double[LengthOfArray + 1];
            var TempTimeArray = new double[LengthOfArray + 1];
            // The grid has LengthOfArray*Accuracy points starting at the first time. The last grid
            // point is therefore one DeltaTime short of the stop time, for example t0 +
            // 39/40*(t4-t0) in the example above.
            var FinalDataArray = new double[LengthOfArray * Accuracy];
            var FinalTimeArray = new double[LengthOfArray * Accuracy];
            double DeltaTime = (mTimeArray[StopPoint] - mTimeArray[StartPoint]) / (LengthOfArray * Accuracy);
            Array.Copy(mDataArray, StartPoint, TempDataArray, 0, LengthOfArray + 1);
            Array.Copy(mTimeArray, StartPoint, TempTimeArray, 0, LengthOfArray + 1);
            var SplineFunction = CubicSpline.InterpolateBoundaries(TempTimeArray, TempDataArray, SplineBoundaryCondition.FirstDerivative, 0, SplineBoundaryCondition.FirstDerivative, 0);
            for (int i = 0, loopTo = FinalDataArray.Length - 1; i <= loopTo; i++)
            {
                FinalTimeArray[i] = mTimeArray[StartPoint] + DeltaTime * i;
                FinalDataArray[i] = SplineFunction.Interpolate(FinalTimeArray[i]);
            }

            return new SplineData(FinalTimeArray, FinalDataArray);
        }

        private double[] CalculateInflectionPoint(int StartTimePos, int StopTimePos, bool RisingFlank)
        {
            // Slopes are differences of consecutive spline samples between the two positions, one
            // slope per grid step.
            int LengthOfPeak = StopTimePos - StartTimePos;
            var Inflection = new[] { 0d, 0d };
            var dData = new double[LengthOfPeak];
            double mVal = 0d;
            for (int i = StartTimePos, loopTo = StopTimePos - 2; i <= loopTo; i++)
                dData[i - StartTimePos] = mDataSpline.DataArray[i + 1] - mDataSpline.DataArray[i];
            // The flank direction chooses MaxArray or MinArray over the slopes. Only the rising
            // side looks up the position through FindPosition, while the falling side uses the
            // first exact match.
            if (RisingFlank)
                mVal = Math.MaxArray(dData);
            else
                mVal = Math.MinArray(dData);
            int Pos = RisingFlank ? FindPosition(dData, mVal, PointToGet.BestFit) : Array.IndexOf(dData, mVal);
            // The slope index is shifted back by StartTimePos to give the spline point, returned
            // as {time, value}.
            Inflection[0] = mDataSpline.TimeArray[Pos + StartTimePos];
            Inflection[1] = mDataSpline.DataArray[Pos + StartTimePos];

            return Inflection;
        }


        /// <summary>
        /// Integrates a freshly built local spline between two times. IntegrateHolePeak chooses
        /// whether the baseline area is subtracted.
        /// </summary>
        private double CalculateIntegral(double StartTime, double StopTime, bool IntegrateHolePeak, double Offset)
        {
            var TempValue = new double[3];
            double result = 0d;
            double deltatime = 0d;
            var IntegrationType = IntegrationTypes.Trapez;
            int i = 0;
            int AccuracyUse = 10;
            // An empty or reversed range gives 0 without building a spline.
            if (StartTime >= StopTime)
                return 0d;
            // Lower and Upper widen the raw index range so the local spline covers both times. For
            // example, times 2.35 and 5.6 on an index axis use raw samples 2 to 6.
            SplineData DataToIntegrate = CalculateSpline(FindPosition(mTimeArray, StartTime, PointToGet.Lower), FindPosition(mTimeArray, StopTime, PointToGet.Upper), AccuracyUse);
            // Nearest local-grid indices to the requested times. Integration runs between these,
            // not over the whole local spline.
            int iHalfIntStaArr = FindPosition(DataToIntegrate.TimeArray, StartTime, PointToGet.BestFit);
            int iHalfIntStoArr = FindPosition(DataToIntegrate.TimeArray, StopTime, PointToGet.BestFit);
            // Mean step of the local grid. On the evenly spaced grid this equals the spline's
            // DeltaTime.
            for (i = 0; i <= DataToIntegrate.DataArray.Length - 2; i++)
                deltatime += DataToIntegrate.TimeArray[i + 1] - DataToIntegrate.TimeArray[i];
            deltatime /= DataToIntegrate.DataArray.Length - 1;
            switch (IntegrationType)
            {
                case IntegrationTypes.Bode:
                {
                    if (DataToIntegrate.DataArray.Length - 1 >= 4)
                    {
                        for (i = iHalfIntStaArr; i < iHalfIntStoArr; i++)
                        {
                            if (i % 4 == 0)
                                TempValue[2] += DataToIntegrate.DataArray[i];
                            else if (i % 2 == 0)
                                TempValue[1] += DataToIntegrate.DataArray[i];
                            else
                                TempValue[0] += DataToIntegrate.DataArray[i];
                        }

                        result = (7 * DataToIntegrate.DataArray[iHalfIntStaArr] + 32 * TempValue[0] + 12 * TempValue[1] + 14 * TempValue[2] + 7 * DataToIntegrate.DataArray[iHalfIntStoArr]) * 2d * deltatime / 45d;
                    }

                    break;
                }

                case IntegrationTypes.Simpson:
                {
                    if (DataToIntegrate.DataArray.Length - 1 >= 3)
                    {
                        for (i = iHalfIntStaArr + 1; i < iHalfIntStoArr; i++)
                        {
                            if ((i - iHalfIntStaArr + 1) % 2 == 0)
                                TempValue[0] += DataToIntegrate.DataArray[i];
                            else
                                TempValue[1] += DataToIntegrate.DataArray[i];
                        }

                        result = (DataToIntegrate.DataArray[iHalfIntStaArr] + 2d * TempValue[0] + 4d * TempValue[1] + DataToIntegrate.DataArray[iHalfIntStoArr]) * deltatime / 3d;
                    }

                    break;
                }

                case IntegrationTypes.Summ:
                {
                    for (i = iHalfIntStaArr; i <= iHalfIntStoArr; i++)
                        TempValue[0] += DataToIntegrate.DataArray[i];
                    result = TempValue[0] * deltatime;
                    break;
                }

                case IntegrationTypes.Trapez:
                {
                    // Trapezoid rule: interior points count twice and the ends once. With step
                    // 0.5, end values 1 and 1 and interior values 2 and 4, the result is
                    // 0.25*(1+12+1) = 3.5.
                    for (i = iHalfIntStaArr + 1; i < iHalfIntStoArr; i++)
                        TempValue[0] += DataToIntegrate.DataArray[i];
                    result = deltatime / 2d * (DataToIntegrate.DataArray[iHalfIntStaArr] + 2 * TempValue[0] + DataToIntegrate.DataArray[iHalfIntStoArr]);
                    break;
                }
            }
            // Subtracts a rectangle of height Offset + |end-start|/2 over the integrated width.
            // For Offset 2, ends 1 and 3 and width 4, that is (2+1)*4 = 12.
            if (IntegrateHolePeak)
                return result - (Offset + System.Math.Abs(DataToIntegrate.DataArray[iHalfIntStoArr] - DataToIntegrate.DataArray[iHalfIntStaArr]) / 2d) * (DataToIntegrate.TimeArray[iHalfIntStoArr] - DataToIntegrate.TimeArray[iHalfIntStaArr]);
            else
                return result;
        }

        /// <summary>
        /// Splits the peak at the first inflection, the maximum and the second inflection into four
        /// areas with no baseline subtraction. It returns the square root of the combined
        /// leading-side terms over the trailing-side terms, so equal sides give 1.
        /// </summary>
        private double CalculateSymmetry(double StartTime, double StopTime, double MaximaTime, double MaximaValue, double FirstInflectionTime, double FirstInflectionValue, double SecondInflectionTime, double SecondInflectionValue, double IntegralOffset)
        {
            double temp_a = CalculateIntegral(StartTime, FirstInflectionTime, false, IntegralOffset);
            double temp_b = CalculateIntegral(FirstInflectionTime, MaximaTime, false, IntegralOffset);
            double temp_c = CalculateIntegral(MaximaTime, SecondInflectionTime, false, IntegralOffset);
            double temp_d = CalculateIntegral(SecondInflectionTime, StopTime, false, IntegralOffset);
            double temp_t_e = FirstInflectionTime - StartTime;
            double temp_t_f = SecondInflectionTime - MaximaTime;
            double temp_e = MaximaValue;
            double temp_f = FirstInflectionValue;
            // Parts 1 and 4 weight the outer areas by their time spans, while parts 2 and 3 scale
            // the inner areas by the first inflection value and the maximum. temp_f, the first
            // inflection value, is used on both sides.
            double part1 = temp_a * (temp_t_e + temp_a / (1.5d * temp_f));
            double part2 = temp_b * temp_b / (0.5d * temp_f * 1.5d * temp_e);
            double part3 = temp_c * temp_c / (0.5d * temp_f * 1.5d * temp_e);
            double part4 = temp_d * (temp_t_f + temp_d / (1.5d * temp_f));
            return System.Math.Sqrt((part1 + part2) / (part3 + part4));
        }

        /// <summary>
        /// Returns the first index whose pair of neighbours brackets Value, whether the data is
        /// rising or falling through it. Fit decides which side of the pair is returned.
        /// </summary>
        private int FindPosition(double[] Data, double Value, PointToGet Fit)
        {
            // An empty array gives -1. Callers that add an offset to the result would then land
            // one before their range.
            if (Data.Length == 0)
                return -1;
            // A first element at or above Value returns 0 at once. On an increasing time grid,
            // this means a time at or before the start maps to index 0.
            if (Data[0] >= Value)
                return 0;
            for (int i = 0, loopTo = Data.Length - 2; i <= loopTo; i++)
            {
                // For {0,1,2,3} and Value 1.4, the pair at i=1 brackets it, so Lower gives 1,
                // Upper gives 2 and BestFit gives 1, because 0.4 < 0.6.
                if (Data[i] >= Value && Data[i + 1] < Value || Data[i] <= Value && Data[i + 1] > Value)
                {
                    switch (Fit)
                    {
                        case PointToGet.BestFit:
                            {
                                if (Value - Data[i] < Data[i + 1] - Value)
                                    return i;
                                else
                                    return i + 1;
                            }

                        case PointToGet.Lower:
                            {
                                return i;
                            }

                        case PointToGet.Upper:
                            {
                                return i + 1;
                            }
                    }
                }
            }

            // When no pair brackets Value, for example a time beyond the grid, the last index is
            // returned.
            return Data.Length - 1;
        }

        public int NumberOfPeaks
        {
            get
            {
                return mNumberOfPeaks;
            }
        }

        /// <summary>
        /// Percent relative standard deviation of the peak integrals, or 0 if setup stopped before
        /// the statistics.
        /// </summary>
        public double RSTD
        {
            get
            {
                return mRSTD;
            }
        }

        public double MeanIntegral
        {
            get
            {
                return mMeanIntegralofPeaks;
            }
        }

        public bool ErrorOccurred
        {
            get
            {
                // Reflects the list stored during construction. Later calls to
                // ValidateIntegrationLimits return their own list and do not change this one.
                if (mAnalysisFailed.Count > 0)
                    return true;
                return false;
            }
        }

        public List<string> ErrorDescription
        {
            get
            {
                return mAnalysisFailed;
            }
        }

        /// <summary>
        /// After construction this holds drift + 2*ripple of the baseline before the first peak,
        /// unless ValidateIntegrationLimits was called again with a value.
        /// </summary>
        public double ConfidenceInterval
        {
            get
            {
                return mConfidenceInterval;
            }
        }

        /// <summary>
        /// Converts the stored spline index into a time. Any failed lookup, including a negative or
        /// too-large Peak, becomes PeakNotFoundException carrying the peak number.
        /// </summary>
        public double StartTimeOfPeak(int Peak)
        {
            try
            {
                return mDataSpline.TimeArray[mStartTimePositionOfPeaks[Peak]];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        public double EndTimeOfPeak(int Peak)
        {
            try
            {
                return mDataSpline.TimeArray[mStopTimePositionOfPeaks[Peak]];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        /// <summary>
        /// NaN when the inflection search for this peak threw during construction.
        /// </summary>
        public double FirstInflectionTime(int Peak)
        {
            try
            {
                return mFirstInflectionTimeOfPeaks[Peak];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        public double FirstInflectionValue(int Peak)
        {
            try
            {
                return mFirstInflectionDataOfPeaks[Peak];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        public double SecondInflectionTime(int Peak)
        {
            try
            {
                return mSecondInflectionTimeOfPeaks[Peak];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        public double SecondInflectionValue(int Peak)
        {
            try
            {
                return mSecondInflectionDataOfPeaks[Peak];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        /// <summary>
        /// NaN when CalculateSymmetry threw for this peak.
        /// </summary>
        public double PeakSymmetry(int Peak)
        {
            try
            {
                return symmetryOfPeak[Peak];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        /// <summary>
        /// Baseline-corrected area from CalculateIntegral, or NaN if integration threw.
        /// </summary>
        public double PeakIntegral(int Peak)
        {
            try
            {
                return mIntegralOfPeaks[Peak];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        public double PeakMaximum(int Peak)
        {
            try
            {
                return mMaximaOfPeaks[Peak];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        /// <summary>
        /// Returns the spline-grid index of the maximum, not a time. Use it with the spline grid,
        /// or StartTimeOfPeak-style conversion, to get a time.
        /// </summary>
        public double PeakMaximumPos(int Peak)
        {
            try
            {
                return mMaximaPositionOfPeak[Peak];
            }
            catch
            {
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            }
        }

        /// <summary>
        /// Recomputes baseline drift and ripple and sets mConfidenceInterval. It then reports
        /// overlapping peaks and peaks whose start and end levels differ by more than the interval.
        /// </summary>
        public List<string> ValidateIntegrationLimits(double ConfidenceInterval, bool UseSignalAfterAnalysis)
        {
            int iPeak;
            // This local list shadows the field of the same name. The constructor stores the
            // returned list in the field.
            var mAnalysisFailed = new List<string>();
            try
            {
                // The baseline is either the stretch after the last peak's end to the spline end,
                // or the stretch from index 0 to the first peak's start.
                if (UseSignalAfterAnalysis)
                    CalculateSignalDriftAndNoise(mStopTimePositionOfPeaks[mStopTimePositionOfPeaks.Count - 1], mDataSpline.Length - 1, out mSignalDrift, out mSignalRipple);
                else
                    CalculateSignalDriftAndNoise(0, mStartTimePositionOfPeaks[0], out mSignalDrift, out mSignalRipple);
                // With -1, drift 0.01 and ripple 0.2 give an interval of 0.01 + 0.4 = 0.41. Any
                // other value is used unchanged.
                if (ConfidenceInterval == -1d)
                    mConfidenceInterval = mSignalDrift + mSignalRipple * 2d;
                else
                    mConfidenceInterval = ConfidenceInterval;
                for (iPeak = 0; iPeak <= mNumberOfPeaks - 2; iPeak++)
                {
                    // Peak numbers in the messages are 1-based.
                    if (mStopTimePositionOfPeaks[iPeak] > mStartTimePositionOfPeaks[iPeak + 1])
                        mAnalysisFailed.Add("Detected end of peak is behind start of next peak " + (iPeak + 1).ToString());
                }

                for (iPeak = 0; iPeak <= mNumberOfPeaks - 1; iPeak++)
                {
                    double ValueLeft = mDataSpline.DataArray[mStartTimePositionOfPeaks[iPeak]];
                    double ValueRight = mDataSpline.DataArray[mStopTimePositionOfPeaks[iPeak]];
                    // A peak whose limits sit at very different levels, for example 0.5 and 1.2
                    // with interval 0.41, is reported.
                    if (System.Math.Abs(ValueLeft - ValueRight) > mConfidenceInterval)
                        mAnalysisFailed.Add("Peaklimits of peak are outside confidence interval " + (iPeak + 1).ToString());
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces all collected messages with a single generic entry.
                mAnalysisFailed = new List<string>() { Strings.EXCEPTION_OCCURRED };
            }

            return mAnalysisFailed;
        }

        /// <summary>
        /// Measures the time between the points where the spline crosses a given percentage of the
        /// peak height, on the rising and falling sides.
        /// </summary>
        public double PeakWidth(int Peak, double MeasurementHeightInPercent)
        {
            double retValue;
            if (Peak < 0 | Peak > mNumberOfPeaks - 1)
                throw new PeakNotFoundException(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.PeakNotFound), Peak));
            try
            {
                // Crossing level: maximum times percent plus the start level. A maximum of 10 at
                // 50% with start value 2 gives 7.
                double mValue = mMaximaOfPeaks[Peak] * MeasurementHeightInPercent / 100 + mDataSpline.DataArray[mStartTimePositionOfPeaks[Peak]];
                // Rising side: spline values from the start up to, but not including, the maximum.
                var SucArray = new double[mMaximaPositionOfPeak[Peak] - mStartTimePositionOfPeaks[Peak]];
                Array.Copy(mDataSpline.DataArray, mStartTimePositionOfPeaks[Peak], SucArray, 0, mMaximaPositionOfPeak[Peak] - mStartTimePositionOfPeaks[Peak]);
                // The local index is shifted back onto the spline grid by adding the start
                // position.
                int StartIndex = FindPosition(SucArray, mValue, PointToGet.BestFit) + mStartTimePositionOfPeaks[Peak];
                SucArray = new double[mStopTimePositionOfPeaks[Peak] - mMaximaPositionOfPeak[Peak]];
                Array.Copy(mDataSpline.DataArray, mMaximaPositionOfPeak[Peak], SucArray, 0, mStopTimePositionOfPeaks[Peak] - mMaximaPositionOfPeak[Peak]);
                // The crossing on the falling side is searched from the end back to the maximum.
                Array.Reverse(SucArray);
                // Reversed index k maps back to spline index stop-1-k. With stop 50 and maximum
                // 40, the ten values run from 49 down to 40.
                int EndIndex = mStopTimePositionOfPeaks[Peak] - 1 - FindPosition(SucArray, mValue, PointToGet.BestFit);
                retValue = mDataSpline.TimeArray[EndIndex] - mDataSpline.TimeArray[StartIndex];
            }
            catch (Exception ex)
            {
                // Any failure, such as an empty side when the maximum sits on a limit, returns -1
                // instead of throwing.
                retValue = -1d;
            }

            return retValue;
        }

        /// <summary>
        /// Integration rules that CalculateIntegral's switch can run.
        /// </summary>
        private enum IntegrationTypes
        {
            Bode,
            Simpson,
            Summ,
            Trapez
        }

        /// <summary>
        /// Selects which index of a bracketing pair FindPosition returns.
        /// </summary>
        private enum PointToGet
        {
            Upper,
            Lower,
            BestFit
        }
    }

    /// <summary>
    /// Thrown by the two-dimensional constructors when the array's Rank is not 2.
    /// </summary>
    public class InvalidArrayDimensionException : ApplicationException
    {
        public InvalidArrayDimensionException() : base()
        {
        }

        public InvalidArrayDimensionException(string Message) : base(Message)
        {
        }

        public InvalidArrayDimensionException(string Message, Exception Inner) : base(Message, Inner)
        {
        }

    }

    /// <summary>
    /// Thrown by every constructor when fewer than two samples are given.
    /// </summary>
    public class InvalidArrayLengthException : ApplicationException
    {
        public InvalidArrayLengthException() : base()
        {
        }

        public InvalidArrayLengthException(string Message) : base(Message)
        {
        }

        public InvalidArrayLengthException(string Message, Exception Inner) : base(Message, Inner)
        {
        }

    }

    /// <summary>
    /// Thrown by the per-peak accessors and PeakWidth for a peak number with no stored result.
    /// </summary>
    public class PeakNotFoundException : ApplicationException
    {
        public PeakNotFoundException() : base()
        {
        }

        public PeakNotFoundException(string Message) : base(Message)
        {
        }

        public PeakNotFoundException(string Message, Exception Inner) : base(Message)
        {
        }

    }

    /// <summary>
    /// Pairs a time grid with its values. It stores the given array references, so changes made
    /// through TimeArray or DataArray change this instance, and Length counts the time values.
    /// </summary>
    public class SplineData
    {
        private double[] mTimeArray;
        private double[] mDataArray;

        public SplineData(double[] ArrayOfTimeValues, double[] ArrayOfDataValues)
        {
            mTimeArray = ArrayOfTimeValues;
            mDataArray = ArrayOfDataValues;
        }

        public double[] TimeArray
        {
            get
            {
                return mTimeArray;
            }
        }

        public double[] DataArray
        {
            get
            {
                return mDataArray;
            }
        }

        public int Length
        {
            get
            {
                return mTimeArray.Length;
            }
        }
    }
}
