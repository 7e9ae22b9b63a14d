/*
 * Turns a stream of detector samples into drift, noise and wander figures, one analysis window at
 * a time. AddData or AddAllData append samples to a buffer. Each time it holds AnalysisDataWindow
 * / TimeInterval samples, CalcDriftNoise takes that many, measures their noise and feeds their
 * mean to the drift fit before dropping them. Noise values and drift slopes are kept in bounded
 * windows whose List capacity is the window size, and events are raised as each is updated. Once
 * the noise window is full, a nested instance treats the noise values as samples to produce
 * wander; InitRun must precede a new run so earlier windows don't mix in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Agilent.LabDeviceToolkit.Globalization;
using MathNet.Numerics.Statistics;

namespace Agilent.LabDeviceToolkit.Analysis
{
	public class ASTMCalculator
	{
		/// <summary>
		/// Factor for the optional bad-noise test: a new noise value above this multiple of the
		/// window mean is rejected.
		/// </summary>
		private const int cNoiseExceptionLevel = 4;

		private const int cDefaultDataWindowSize = 20;

		private const int cDefaultAnalysisDataWindowInSeconds = 60;

		/// <summary>
		/// Set by the parameterized constructors, or by the first CheckCalcNeeds after TimeInterval
		/// is made positive; nothing clears it again.
		/// </summary>
		private bool mInitialized;

		/// <summary>
		/// Spacing between samples, in the same unit as AnalysisDataWindow; -1 after the default
		/// constructor until it is set.
		/// </summary>
		private double mTimeInterval;

		/// <summary>
		/// Drift slopes from CalcDriftValue; the last entry is what CurrentDrift returns.
		/// </summary>
		private List<double> mDriftWindow;

		/// <summary>
		/// Mean of each analysis window, the points the drift slope is fitted through.
		/// </summary>
		private List<double> mReducedDriftValues;

		/// <summary>
		/// Accepted noise values; CurrentNoise averages them.
		/// </summary>
		private List<double> mNoiseWindow;

		private List<double> mWanderWindow;

		/// <summary>
		/// Counts AddData calls, not samples; AddAllData leaves it unchanged.
		/// </summary>
		private long mCountSignals;

		private string mSignalName;

		/// <summary>
		/// Number of analysis windows processed since InitRun; it gates the one-time drift log.
		/// </summary>
		private long mRuntime;

		private bool mOverrideStartCriteria;

		private bool mEnableSmartNoiseBadValueSearch;

		private bool mEnableSmartDriftBadValueSearch;

		private FileInfo mDriftLogFile;

		private FileInfo mNoiseLogFile;

		public int AnalysisDataWindow
		{
			get
			{
				return mAnalysisDataWindow;
			}
			set
			{
				mAnalysisDataWindow = value;
			}
		}

		[Obsolete("DO NOT USE! - seems to be NOT functional (as per comment in variable declaration...)")]
		public bool EnableSmartDriftBadValueSearch
		{
			get
			{
				return mEnableSmartDriftBadValueSearch;
			}
			set
			{
				mEnableSmartDriftBadValueSearch = value;
			}
		}

		public bool EnableSmartNoiseBadValueSearch
		{
			get
			{
				return mEnableSmartNoiseBadValueSearch;
			}
			set
			{
				mEnableSmartNoiseBadValueSearch = value;
			}
		}

		[Obsolete("Not used within ASTM Calculator!")]
		public int DriftCheckDelayTime
		{
			get
			{
				return mDriftCheckDelayTime;
			}
			set
			{
				mDriftCheckDelayTime = value;
			}
		}

		[Obsolete("Not used within ASTM Calculator!")]
		public bool StartDataAnalysisImmediatly
		{
			get
			{
				return mOverrideStartCriteria;
			}
			set
			{
				mOverrideStartCriteria = value;
			}
		}

		[Obsolete("Not used within ASTM Calculator!")]
		public string SignalName
		{
			get
			{
				return mSignalName;
			}
			set
			{
				mSignalName = value;
			}
		}

		[Obsolete("DO NOT USE! - depending on the data rate of the device this count is wrong!")]
		public long SignalCounts
		{
			get
			{
				if (mTimeInterval != 0.0)
				{
					return (long)(mCountSignals / (mTimeInterval / 10000.0));
				}
				return 0L;
			}
		}

		public double CurrentDrift
		{
			get
			{
				return CalcDriftAverage();
			}
		}

		public double CurrentDriftPerHour
		{
			get
			{
				// Equals CurrentDrift·3600/W², with W the window length, so the factor is 1 for W
				// = 60 and 4 for W = 30. Since drift is slope per window times W, 0.002 per
				// 60-second window gives drift 0.12 and 0.12 per hour.
				return CurrentDrift / mAnalysisDataWindow * ((double)60 / mAnalysisDataWindow * 60);
			}
		}

		public double CurrentNoise
		{
			get
			{
				return CalcNoiseAverage();
			}
		}

		public double CurrentWander
		{
			get
			{
				// NaN until the first wander value exists, which needs a full noise window.
				if (mWanderWindow.Count <= 0)
				{
					return double.NaN;
				}
				return mWanderWindow.Last();
			}
		}

		public double TimeInterval
		{
			get
			{
				return mTimeInterval;
			}
			set
			{
				mTimeInterval = value;
			}
		}

		public int DriftDataWindowSize
		{
			get
			{
				// Window sizes are the List capacities: the trimming code drops the oldest entry
				// when Count reaches Capacity, so the list never grows past it. Setting a value
				// below the current count makes List throw ArgumentOutOfRangeException.
				return mDriftWindow.Capacity;
			}
			set
			{
				mDriftWindow.Capacity = value;
			}
		}

		public int NoiseDataWindowSize
		{
			get
			{
				return mNoiseWindow.Capacity;
			}
			set
			{
				mNoiseWindow.Capacity = value;
			}
		}

		public int DriftEvaluationSize
		{
			get
			{
				return mReducedDriftValues.Capacity;
			}
			set
			{
				mReducedDriftValues.Capacity = value;
			}
		}

		public bool NoiseCalculationBasedOnLinearRegression
		{
			get
			{
				return mRegressionNoiseCalculation;
			}
			set
			{
				mRegressionNoiseCalculation = value;
			}
		}

		public FileInfo WriteDriftLogFile
		{
			set
			{
				mDriftLogFile = value;
			}
		}

		public FileInfo WriteNoiseLogFile
		{
			set
			{
				mNoiseLogFile = value;
			}
		}

		/// <summary>
		/// Marks the nested instance built in CalculateWander so it computes no wander of its own.
		/// </summary>
		private bool IsWanderingCalculator { get; set; }

		public event NewNoiseCalculationEventHandler NewNoiseCalculation;

		public event NewDriftCalculationPerHourEventHandler NewDriftCalculationPerHour;

		public event NewDriftCalculationEventHandler NewDriftCalculation;

		public event NoiseValueGoodEventHandler NoiseValueGood;

		public event NoiseValueBadEventHandler NoiseValueBad;

		public event DriftValueGoodEventHandler DriftValueGood;

		/// <summary>
		/// Raw samples not yet analyzed; each analysis consumes one window's worth from the front
		/// and leaves the rest.
		/// </summary>
		private List<double> mMinuteDataWindow = new List<double>();

		private int mDriftCheckDelayTime = 35;

		/// <summary>
		/// Length of one analysis window; divided by mTimeInterval it gives the sample count, e.g.
		/// 60 / 0.5 = 120.
		/// </summary>
		private int mAnalysisDataWindow = cDefaultAnalysisDataWindowInSeconds;

		private bool mRegressionNoiseCalculation = true;

		/// <summary>
		/// The calculator cannot analyze until TimeInterval is set positive, because CheckCalcNeeds
		/// throws otherwise; every window gets 20 slots.
		/// </summary>
		public ASTMCalculator()
		{
			mInitialized = false;
			mTimeInterval = -1.0;
			mDriftWindow = new List<double>(cDefaultDataWindowSize);
			mReducedDriftValues = new List<double>(cDefaultDataWindowSize);
			mNoiseWindow = new List<double>(cDefaultDataWindowSize);
			mWanderWindow = new List<double>(cDefaultDataWindowSize);
		}

		public ASTMCalculator(int dataWindowSize, double timeInterval)
			: this(dataWindowSize, dataWindowSize, timeInterval)
		{
		}

		public ASTMCalculator(int driftWindowSize, int noiseWindowSize, double timeInterval)
		{
			if (timeInterval < 0.0)
			{
				throw new DriftNoiseException(Strings.TimeIntervalNegative);
			}
			mInitialized = true;
			mTimeInterval = timeInterval;
			mDriftWindow = new List<double>(driftWindowSize);
			mReducedDriftValues = new List<double>(driftWindowSize);
			mNoiseWindow = new List<double>(noiseWindowSize);
			mWanderWindow = new List<double>(noiseWindowSize);
		}

		private void CheckCalcNeeds()
		{
			// A positive interval set after the default constructor passes once and then marks the
			// instance initialized for good.
			if (mTimeInterval > 0.0 || mInitialized)
			{
				mInitialized = true;
				return;
			}
			throw new DriftNoiseException(Strings.ASTMCalculationParametersNotSet);
		}

		private void CalcDriftNoise()
		{
			// The division truncates: W = 60 with interval 0.7 gives 85 samples, and the 86th
			// sample onward stays buffered for the next window.
			int sampleCount = (int)(mAnalysisDataWindow / mTimeInterval);
			double[] times = new double[sampleCount];
			double[] samples = new double[sampleCount];
			for (int i = 0; i < times.Length; i++)
			{
				// Times restart at zero for each window, so fits refer to the window's first
				// sample.
				times[i] = i * mTimeInterval;
				samples[i] = mMinuteDataWindow[i];
			}
			double noise = double.NaN;
			// Noise is computed before the samples are removed because CalcNoiseRegressionBased
			// reads mMinuteDataWindow directly, not only the passed arrays.
			noise = (mRegressionNoiseCalculation ? CalcNoiseRegressionBased(times, samples) : CalcNoiseEnvelopeBased(times, samples));
			// The window mean becomes one point of the drift fit.
			SmartDriftMonitor(Math.Mean(samples));
			mRuntime++;
			// Same count as sampleCount, so exactly the analyzed samples are dropped.
			mMinuteDataWindow.RemoveRange(0, (int)(mAnalysisDataWindow / mTimeInterval));
			// Runs after the drift update, so in each window DriftValueGood and
			// NewDriftCalculation fire before the noise events.
			SmartNoiseMonitor(noise);
			if (!IsWanderingCalculator)
			{
				try
				{
					CalculateWander();
				}
				catch (Exception ex)
				{
					// Wander failures are only written to the console; the drift and noise results
					// of this window stand.
					Console.WriteLine($"Exception while calculating wander: {ex}");
				}
			}
		}

		private void CalculateWander()
		{
			// The count reaches the capacity only once the noise window is full, so wander first
			// appears after NoiseDataWindowSize windows and then after every following one.
			if (mNoiseWindow.Count >= NoiseDataWindowSize)
			{
				// Each noise value becomes one sample spaced one analysis window apart, and the
				// nested window spans DriftDataWindowSize of them: with W = 60 and 20 drift slots
				// it needs 20 values over 1200. With fewer noise values no analysis runs and the
				// wander added is 0. The nested instance has one-slot windows and default
				// regression noise, so CurrentNoise is the absolute noise of its last window.
				ASTMCalculator wanderCalculator = new ASTMCalculator(1, 1, AnalysisDataWindow);
				wanderCalculator.IsWanderingCalculator = true;
				wanderCalculator.AnalysisDataWindow = DriftDataWindowSize * AnalysisDataWindow;
				wanderCalculator.InitRun();
				wanderCalculator.AddAllData(mNoiseWindow.ToArray());
				// The oldest value is dropped before adding once the window is full, the same way
				// the other windows are trimmed.
				if (mWanderWindow.Count == mWanderWindow.Capacity)
				{
					mWanderWindow.RemoveAt(0);
				}
				mWanderWindow.Add(wanderCalculator.CurrentNoise);
			}
		}

		private double CalcNoiseRegressionBased(double[] xVals, double[] yVals)
		{
			double slope = 0.0;
			double intercept = 0.0;
			double mse = 0.0;
			// The returned array is used as the fitted line at each x, with slope, intercept and
			// mse as outputs.
			double[] yHat = Math.LinFit(xVals, yVals, out slope, out intercept, out mse);
			double[] residuals = new double[xVals.Length];
			for (int i = 0; i < residuals.Length; i++)
			{
				residuals[i] = mMinuteDataWindow[i] - yHat[i];
			}
			double maxResidual = Math.MaxArray(residuals);
			double minResidual = Math.MinArray(residuals);
			// IndexOf takes the first index on ties.
			int maxIndex = Array.IndexOf(residuals, maxResidual);
			int minIndex = Array.IndexOf(residuals, minResidual);
			// Lines with the fitted slope through the highest and lowest residual points; their
			// vertical gap is the noise. E.g. slope 0.5 and samples 1, 3, 2 at x 0, 1, 2 give
			// intercepts 2.5 and 1, so noise 1.5.
			double maxIntercept = mMinuteDataWindow[maxIndex] - slope * maxIndex * mTimeInterval;
			double minIntercept = mMinuteDataWindow[minIndex] - slope * minIndex * mTimeInterval;
			double result = System.Math.Abs(maxIntercept - minIntercept);
			int num7 = 0;
			// Logging only happens for the signal named "254nm"; any write error is swallowed, so
			// it never changes the returned noise.
			if (mNoiseLogFile != null)
			{
				FileStream fileStream = null;
				StreamWriter streamWriter = null;
				try
				{
					if (mSignalName == "254nm")
					{
						// The file is truncated on open, so no content of an earlier log remains.
						fileStream = mNoiseLogFile.Open(FileMode.Create, FileAccess.Write, FileShare.None);
						// Header lines use the UI culture; the data rows below use invariant
						// culture, each row being sample, fitted value and residual separated by
						// commas.
						streamWriter = new StreamWriter(fileStream, Encoding.ASCII);
						streamWriter.WriteLine(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.CalculatedNoise), result));
						streamWriter.WriteLine("");
						streamWriter.WriteLine(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.LinFitValues), slope, intercept, mse));
						streamWriter.WriteLine(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.yInterceptMax), maxIntercept));
						streamWriter.WriteLine(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.yInterceptMin), minIntercept));
						streamWriter.WriteLine(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.maxDeviation), maxResidual));
						streamWriter.WriteLine(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.minDeviation), minResidual));
						streamWriter.WriteLine(Strings.DatapointsRegressionlineDeviationToRegression);
						for (int j = 0; j < xVals.Length; j++)
						{
							streamWriter.WriteLine(Convert.ToString(mMinuteDataWindow[j], CultureInfo.InvariantCulture) + "," + yHat[j].ToString(CultureInfo.InvariantCulture) + "," + residuals[j].ToString(CultureInfo.InvariantCulture));
						}
					}
				}
				catch
				{
				}
				finally
				{
					if (streamWriter != null)
					{
						streamWriter.Close();
					}
					if (fileStream != null)
					{
						fileStream.Close();
					}
					num7++;
				}
			}
			return result;
		}

		/// <summary>
		/// Walks the lower, then the upper convex hull of the points by gift wrapping; for each
		/// hull edge slope GetDistance gives the vertical width of the data with that slope
		/// removed, and the smallest width is the noise. E.g. y 1, 3, 2 at x 0, 1, 2: edge slopes
		/// 0.5, 2 and −1 give widths 1.5, 3 and 3, so 1.5. With fewer than two points no edge
		/// exists and double.MaxValue is returned.
		/// </summary>
		private static double CalcNoiseEnvelopeBased(double[] xVals, double[] yVals)
		{
			double minDistance = double.MaxValue;
			int i = 0;
			while (i < yVals.Length - 1)
			{
				double lowerSlope = double.MaxValue;
				int nextIndex = yVals.Length - 1;
				for (int j = yVals.Length - 1; j > i; j--)
				{
					// lowerSlope starts at MaxValue, so the first candidate always falls below the line.
					// After that, the lowest slope reached so far wins.
					double lineValue = yVals[i] + (xVals[j] - xVals[i]) * lowerSlope;
					if (yVals[j] < lineValue)
					{
						lowerSlope = (yVals[j] - yVals[i]) / (xVals[j] - xVals[i]);
						nextIndex = j;
					}
				}
				// Jumping to the chosen point means the walk visits only hull vertices and ends at
				// the last point.
				i = nextIndex;
				double distance = GetDistance(xVals, yVals, lowerSlope);
				if (distance < minDistance)
				{
					minDistance = distance;
				}
			}
			i = 0;
			while (i < yVals.Length - 1)
			{
				// Mirror of the lower walk: MinValue puts the first candidate above the line, then
				// the highest slope wins.
				double upperSlope = double.MinValue;
				int nextIndex = yVals.Length - 1;
				for (int j = yVals.Length - 1; j > i; j--)
				{
					if (yVals[j] > yVals[i] + (xVals[j] - xVals[i]) * upperSlope)
					{
						upperSlope = (yVals[j] - yVals[i]) / (xVals[j] - xVals[i]);
						nextIndex = j;
					}
				}
				i = nextIndex;
				double distance = GetDistance(xVals, yVals, upperSlope);
				if (distance < minDistance)
				{
					minDistance = distance;
				}
			}
			return minDistance;
		}

		private static double GetDistance(double[] xVals, double[] yVals, double slope)
		{
			double maxValue = double.MinValue;
			double minValue = double.MaxValue;
			for (int i = 0; i < xVals.Length; i++)
			{
				// Removes the slope relative to the first x, then measures max minus min.
				double value = yVals[i] - (xVals[i] - xVals[0]) * slope;
				maxValue = System.Math.Max(maxValue, value);
				minValue = System.Math.Min(minValue, value);
			}
			return maxValue - minValue;
		}

		private void CalcDriftValue()
		{
			// With fewer than two window means there is no slope, so the drift window is unchanged
			// and CurrentDrift stays 0 after the first window.
			if (mReducedDriftValues.Count < 2)
			{
				return;
			}
			double[] windowIndices = new double[mReducedDriftValues.Count];
			double[] driftValues = new double[mReducedDriftValues.Count];
			for (int i = 0; i < windowIndices.Length; i++)
			{
				// x is the window index, so the fitted slope is change per window; multiplying by
				// mAnalysisDataWindow scales it by the window length.
				windowIndices[i] = i;
				driftValues[i] = mReducedDriftValues[i];
			}
			Math.LinFit(windowIndices, driftValues, out var slope, out var _, out var mse);
			slope *= mAnalysisDataWindow;
			int num = 0;
			// num is reset on every call, so the test is mRuntime == 2; mRuntime is incremented
			// after this runs, so the log is written once, on the third window after InitRun, with
			// three means. No exception is caught here, so an IO failure propagates out of AddData
			// or AddAllData.
			if (mDriftLogFile != null && mRuntime == num + 2 && mSignalName == "254nm")
			{
				StreamWriter streamWriter = null;
				FileStream fileStream = null;
				fileStream = mDriftLogFile.Open(FileMode.Create, FileAccess.Write, FileShare.None);
				streamWriter = new StreamWriter(fileStream);
				streamWriter.WriteLine(string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.SlopeMSE), slope, mse));
				streamWriter.WriteLine(Strings.Values);
				for (int j = 0; j < mReducedDriftValues.Count; j++)
				{
					streamWriter.Write(mReducedDriftValues[j].ToString(CultureInfo.InvariantCulture) + ",");
				}
				streamWriter.WriteLine("");
				num++;
				streamWriter.Close();
				fileStream.Close();
			}
			if (mDriftWindow.Count == mDriftWindow.Capacity)
			{
				mDriftWindow.RemoveAt(0);
			}
			mDriftWindow.Add(slope);
		}

		private double CalcNoiseAverage()
		{
			double sum = 0.0;
			for (int i = 0; i < mNoiseWindow.Count; i++)
			{
				// Absolute values are summed after narrowing each to float, so the average carries
				// single precision.
				sum += System.Math.Abs(Convert.ToSingle(mNoiseWindow[i], CultureInfo.InvariantCulture));
			}
			// An empty window yields 0.
			if (mNoiseWindow.Count != 0)
			{
				return sum / mNoiseWindow.Count;
			}
			return 0.0;
		}

		private double CalcDriftAverage()
		{
			// Returns the newest drift slope rather than an average, or 0 before any slope exists.
			if (mDriftWindow.Count >= 1)
			{
				return mDriftWindow[mDriftWindow.Count - 1];
			}
			return 0.0;
		}

		private void SmartDriftMonitor(double DriftValue)
		{
			// Both branches do the same: the mean is pushed with the oldest dropped when full,
			// drift is refitted and both drift events fire whatever EnableSmartDriftBadValueSearch
			// holds.
			if (mEnableSmartDriftBadValueSearch)
			{
				if (mReducedDriftValues.Count == mReducedDriftValues.Capacity)
				{
					mReducedDriftValues.RemoveAt(0);
					mReducedDriftValues.Add(DriftValue);
				}
				else
				{
					mReducedDriftValues.Add(DriftValue);
				}
				CalcDriftValue();
				OnDriftValueGood();
				OnNewDriftCalculation(CalcDriftAverage());
			}
			else
			{
				if (mReducedDriftValues.Count == mReducedDriftValues.Capacity)
				{
					mReducedDriftValues.RemoveAt(0);
					mReducedDriftValues.Add(DriftValue);
				}
				else
				{
					mReducedDriftValues.Add(DriftValue);
				}
				CalcDriftValue();
				OnDriftValueGood();
				OnNewDriftCalculation(CalcDriftAverage());
			}
		}

		private void SmartNoiseMonitor(double NoiseValue)
		{
			if (mEnableSmartNoiseBadValueSearch)
			{
				bool isBadValue = false;
				// The test needs at least two accepted values and uses the mean of raw values,
				// while CalcNoiseAverage uses absolute values. E.g. a window mean of 0.01 rejects
				// 0.05, which is above 0.04.
				if (mNoiseWindow.Count >= 2)
				{
					double[] noiseValues = new double[mNoiseWindow.Count];
					for (int i = 0; i < mNoiseWindow.Count; i++)
					{
						noiseValues[i] = mNoiseWindow[i];
					}
					double mean = Math.Mean(noiseValues);
					if (NoiseValue > mean * cNoiseExceptionLevel)
					{
						isBadValue = true;
					}
				}
				// A rejected value is not stored and only NoiseValueBad fires, so no
				// NewNoiseCalculation is raised and CurrentNoise is unchanged.
				if (isBadValue)
				{
					OnNoiseValueBad();
					return;
				}
				if (mNoiseWindow.Count == mNoiseWindow.Capacity)
				{
					mNoiseWindow.RemoveAt(0);
					mNoiseWindow.Add(NoiseValue);
				}
				else
				{
					mNoiseWindow.Add(NoiseValue);
				}
				OnNoiseValueGood();
				OnNewNoiseCalculation(CalcNoiseAverage());
			}
			else
			{
				if (mNoiseWindow.Count == mNoiseWindow.Capacity)
				{
					mNoiseWindow.RemoveAt(0);
					mNoiseWindow.Add(NoiseValue);
				}
				else
				{
					mNoiseWindow.Add(NoiseValue);
				}
				OnNoiseValueGood();
				OnNewNoiseCalculation(CalcNoiseAverage());
			}
		}

		private void OnNewNoiseCalculation(double noiseValue)
		{
			if (this.NewNoiseCalculation != null)
			{
				this.NewNoiseCalculation(noiseValue);
			}
		}

		private void OnNewDriftCalculation(double driftValue)
		{
			if (this.NewDriftCalculation != null)
			{
				this.NewDriftCalculation(driftValue);
			}
			if (this.NewDriftCalculationPerHour != null)
			{
				// Same per-hour conversion as CurrentDriftPerHour.
				this.NewDriftCalculationPerHour(driftValue / mAnalysisDataWindow * ((double)60 / mAnalysisDataWindow * 60));
			}
		}

		private void OnNoiseValueGood()
		{
			if (this.NoiseValueGood != null)
			{
				this.NoiseValueGood();
			}
		}

		private void OnNoiseValueBad()
		{
			if (this.NoiseValueBad != null)
			{
				this.NoiseValueBad();
			}
		}

		private void OnDriftValueGood()
		{
			if (this.DriftValueGood != null)
			{
				this.DriftValueGood();
			}
		}

		/// <summary>
		/// Clears all windows, the sample buffer and mRuntime but keeps capacities, settings and
		/// mCountSignals.
		/// </summary>
		public void InitRun()
		{
			mDriftWindow.Clear();
			mReducedDriftValues.Clear();
			mNoiseWindow.Clear();
			mMinuteDataWindow.Clear();
			mWanderWindow.Clear();
			mRuntime = 0L;
		}

		/// <summary>
		/// One call runs at most one analysis even if the buffer now holds several windows; the
		/// rest waits for later calls.
		/// </summary>
		public void AddData(double[] data)
		{
			CheckCalcNeeds();
			mCountSignals++;
			mMinuteDataWindow.AddRange(data);
			if (mMinuteDataWindow.Count >= (int)(mAnalysisDataWindow / mTimeInterval))
			{
				CalcDriftNoise();
			}
		}

		/// <summary>
		/// Keeps analyzing until fewer than one window's samples remain; that remainder stays
		/// buffered.
		/// </summary>
		public void AddAllData(double[] data)
		{
			CheckCalcNeeds();
			mMinuteDataWindow.AddRange(data);
			while (mMinuteDataWindow.Count >= (int)(mAnalysisDataWindow / mTimeInterval))
			{
				CalcDriftNoise();
			}
		}

		public delegate void DriftValueBadEventHandler();

		public delegate void DriftValueGoodEventHandler();

		public delegate void NewDriftCalculationEventHandler(double DriftValue);

		public delegate void NewDriftCalculationPerHourEventHandler(double DriftValue);

		public delegate void NewNoiseCalculationEventHandler(double NoiseValue);

		public delegate void NoiseValueBadEventHandler();

		public delegate void NoiseValueGoodEventHandler();
	}
}
