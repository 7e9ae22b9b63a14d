/*
 * Holds decoded LC device records: signal data, scan settings, sample monitor readings, analysis
 * result items and fraction positions. LCSignalData accumulates raw long data points through
 * repeated AddNewDataPoints calls and exposes them scaled by Scale, with 0 treated like 1.
 * Non-equidistant points are kept apart in an untyped list and read back through typed filters.
 * LCScanDataInfo is filled per detector kind by its Set…Param methods and hangs off a signal as
 * ScanDataInfo. LCSampleMonitorData keeps parallel per-signal lists matched by position, and
 * LCAnalysisResultData decodes a fixed-layout byte buffer in CopyData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Agilent.LabDeviceToolkit.IO.LicopDataTypes;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// One signal record: equidistant raw values plus the run, timing, scan and peak-detection data
	/// sent with them. Each ToString variant shows only the fields that differ from their defaults.
	/// </summary>
	public class LCSignalData : LCSignalDataBase
	{
		public enum PeakDetStatusTypes
		{
			Unknown = 0,
			InflectionPointUpslope1 = 1,
			InflectionPointUpslope2 = 2,
			InflectionPointDownslope1 = 3,
			InflectionPointDownslope2 = 4,
			BeginOfPeak = 5,
			TopOfPeak = 6,
			TopOfSmallPeak = 7,
			Cance = 8,
			Valley = 9,
			EndOfPeak = 10,
			ForceBaseline = 11,
			Periodic = 12,
			AllInPeak = 13,
		}

		/// <summary>
		/// The raw data signals of a module of the 1100 generation, named by the letter of their record.
		/// </summary>
		public enum LEORawDataID
		{
			/// <summary>
			/// Members take implicit values in order, so A is 0 and Z is 25, matching the SignalID
			/// values tested by IsSignalA to IsSignalL.
			/// </summary>
			A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		}

		public enum ScanTypes
		{
			Unknown = 0,
			Absorbance = 1,
			Intensity = 2,
			Background = 3,
			Variance = 4,
		}

		public enum StopStatusTypes
		{
			Unknown = 0,
			RunIsOver = 1,
			RunWasStopped = 2,
			RunWasToShort = 3,
			DataNoFreeRecord = 4,
			SignalAttributeChanged = 5,
			StoppedByController = 6,
			SignalGone = 7,
			NoDataForMaxDelayTime = 8,
		}

		/// <summary>
		/// Created on the first AddNewDataPointNonEquidistant call, so it stays null until then;
		/// holds objects of any type.
		/// </summary>
		private List<object> mNonEquidistantData;
		public StopStatusTypes StopStatus { get; set; } = StopStatusTypes.Unknown;

		public ScanTypes ScanType { get; set; } = ScanTypes.Unknown;

		public PeakDetStatusTypes PeakDetStatus { get; set; } = PeakDetStatusTypes.Unknown;

		public byte PacketFormatRev { get; set; } = 0;

		public bool IsEquidistant { get; set; } = true;

		/// <summary>
		/// -1 is the default; it is not changed anywhere in this class.
		/// </summary>
		public int DataRecordNumber { get; set; } = -1;

		/// <summary>
		/// -1 marks an unknown signal; IsKnownSignalType and ToStringAddInfo treat any negative
		/// value that way.
		/// </summary>
		public int SignalID { get; set; } = -1;

		public bool IsScanRelatedRecord { get; set; } = false;

		public int SignalInfoType { get; set; } = 0;

		public string SignalUnitName { get; set; } = string.Empty;

		public VariantStrucInfo SignalVariantInfo { get; set; } = null;

		public int BatchID { get; set; } = 0;

		public long AnalysisTime { get; set; } = 0;

		public double AnalysisTimeHighRes { get; set; } = 0.0;

		public int ExternalAnalysisID { get; set; } = 0;

		public long RunTime { get; set; } = 0;

		public double RunTimeHighRes { get; set; } = 0.0;

		public int ExternalRunID { get; set; } = 0;

		/// <summary>
		/// A value of 0 is read as 1 by NonNullScale and ScaledDataPoints, so a record with no
		/// scale set yields unscaled values.
		/// </summary>
		public double Scale { get; set; } = 1.0;

		public double Delay { get; set; } = 0.0;

		public LCScanDataInfo ScanDataInfo { get; set; } = null;

		/// <summary>
		/// Replaced as a whole, never changed in place, whenever points are appended.
		/// </summary>
		public ReadOnlyCollection<long> DataPoints { get; set; } = new ReadOnlyCollection<long>(Array.Empty<long>());

		public long MonitorTime { get; set; } = 0;

		public double MonitorTimeHighRes { get; set; } = 0.0;

		public double TickTime { get; set; } = 0.0;
		public LCSignalData()
			: base()
		{
		}

		public DateTime Time { get; set; }

		/// <summary>
		/// Setting false resets SignalID to -1; setting true has no effect, because there is no ID
		/// to restore.
		/// </summary>
		public bool IsKnownSignalType
		{
			get
			{
				return (SignalID >= 0);
			}
			set
			{
				if (!value) SignalID = -1;
			}
		}

		public bool IsSignalA => (SignalID == 0);

		public bool IsSignalB => (SignalID == 1);

		public bool IsSignalC => (SignalID == 2);

		public bool IsSignalD => (SignalID == 3);

		public bool IsSignalE => (SignalID == 4);

		public bool IsSignalF => (SignalID == 5);

		public bool IsSignalG => (SignalID == 6);

		public bool IsSignalH => (SignalID == 7);

		public bool IsSignalI => (SignalID == 8);

		public bool IsSignalJ => (SignalID == 9);

		public bool IsSignalK => (SignalID == 10);

		public bool IsSignalL => (SignalID == 11);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private long? mTicksRaw;
		public long? TicksRaw { get => mTicksRaw; set => mTicksRaw = value; }

		public DateTime AnalysisStartTime { get; set; }

		public DateTime RunStartTime { get; set; }

		/// <summary>
		/// Keeps scaled values from collapsing to zero when Scale was never set; for example Scale
		/// 0 and raw 250 give 250.0.
		/// </summary>
		private double NonNullScale => Scale == 0 ? 1.0 : Scale;

		/// <summary>
		/// Both values give an unchanged result, so ScaledDataPoints can skip the multiplication.
		/// </summary>
		private bool IsTrivialScale => (Scale == 1.0 || Scale == 0.0);
		public Fraction? ScaleFraction { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Fraction? mDelayFraction;
		public Fraction? DelayFraction { get => mDelayFraction; set => mDelayFraction = value; }

		/// <summary>
		/// An empty collection gives 0 here and in MaxValue instead of letting Min or Max throw.
		/// </summary>
		public long MinValue => (DataPoints.Count > 0 ? DataPoints.Min() : 0);

		public long MaxValue => (DataPoints.Count > 0 ? DataPoints.Max() : 0);

		public long AvgValue
		{
			get
			{
				if (DataPoints.Count > 0)
				{
					// Integer division truncates, so points 1, 2 and 2 give 5 / 3 = 1.
					// Enumerable.Sum on long is checked and throws OverflowException if the total
					// exceeds long range.
					return DataPoints.Sum() / DataPoints.Count;
				}
				else
				{
					return 0;
				}
			}
		}

		public double ScaledMinValue => (MinValue) * NonNullScale;

		public double ScaledMaxValue => (MaxValue) * NonNullScale;

		public double ScaledAvgValue => (AvgValue) * NonNullScale;

		/// <summary>
		/// Multiplies by Scale directly; it is only called from the non-trivial branch of
		/// ScaledDataPoints, where Scale is neither 0 nor 1.
		/// </summary>
		private double ScaleDataPoint(long dp)
		{
			return (dp) * (Scale);
		}

		/// <summary>
		/// Builds a new array on every read, so callers looping over it should keep the result
		/// instead of reading it again.
		/// </summary>
		public double[] ScaledDataPoints
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				if (IsTrivialScale)
				{
					return DataPoints.Select((dp) => (double)(dp)).ToArray();
				}
				else
				{
					return DataPoints.Select(ScaleDataPoint).ToArray();
				}
			}
		}

		public double this[int nIndex] => GetScaledDataPoint(nIndex);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public double GetScaledDataPoint(int nIndex) => DataPoints.Skip(nIndex).First() * NonNullScale;

		public int NonEquidistantDataCount => mNonEquidistantData?.Count ?? 0;
		/// <summary>
		/// Returns null, not an empty sequence, while no non-equidistant point has been added; the
		/// same holds for LCComplexNonEquidistantSignalDataPoints.
		/// </summary>
		public IEnumerable<LCVariantDataPoint> LCVariantDataPoints
		{
			get
			{
				return mNonEquidistantData?.Where(ned => ned is LCVariantDataPoint).Cast<LCVariantDataPoint>();
			}
		}

		public IEnumerable<LCComplexNonEquidistantSignalDataPoint> LCComplexNonEquidistantSignalDataPoints
		{
			get
			{
				return mNonEquidistantData?.Where(ned => ned is LCComplexNonEquidistantSignalDataPoint).Cast<LCComplexNonEquidistantSignalDataPoint>();
			}
		}


		[Obsolete("Prefer using the typed interface via ComplexNonEquidistantSignalDataPoints and VariantDataPoints")]
		public object NonEquidistantData(int index, out double dAnalysisTime, out double dRunTime)
		{
			// Only the upper bound is checked here; a negative index reaches the List indexer,
			// which throws ArgumentOutOfRangeException.
			if (index >= NonEquidistantDataCount) throw new IndexOutOfRangeException();
			var obj = mNonEquidistantData[index];
			var ceq = obj as LCComplexNonEquidistantSignalDataPoint;
			// The list takes any object, so an element of another type, such as an
			// LCVariantDataPoint, ends up here and throws instead of being returned.
			if (ceq == null) throw new InvalidDataException("Internal list contained a non LCComplexNonEquidistantSignalDataPoint!");
			dAnalysisTime = ceq.DataPointAnalysisTime;
			dRunTime = ceq.DataPointRunTime;
			return ceq;
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Fraction? mMillisecondsPerTickFraction;
		public Fraction? MillisecondsPerTickFraction { get => mMillisecondsPerTickFraction; set => mMillisecondsPerTickFraction = value; }

		internal override void ToString(StringBuilder sb)
		{
			ToStringAddInfo(sb);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			ToStringAddInfo(sb);
			return sb.ToString();
		}

		/// <summary>
		/// Base-class text comes first, then each optional part in a fixed order with a leading
		/// comma, so the output reads as a single list.
		/// </summary>
		private void ToStringAddInfo(StringBuilder sb)
		{
			base.ToString(sb);
			if (SignalID >= 0)
			{
				sb.Append(", Signal# ");
				sb.Append(SignalID);
			}
			if (ScanType != ScanTypes.Unknown)
			{
				sb.Append(", ScanType ");
				sb.Append(ScanType);
				if (ScanDataInfo != null)
				{
					sb.Append(" ");
					ScanDataInfo.ToString(sb);
				}
			}
			if (SignalInfoType > 0)
			{
				sb.Append(", SigalInfoType ");
				sb.Append(SignalInfoType);
			}
			// Min and Max are printed scaled, so they agree with ScaledDataPoints rather than the
			// raw DataPoints.
			if (DataPoints.Count > 0)
			{
				sb.Append(", Min ");
				sb.Append(ScaledMinValue);
				sb.Append(", Max ");
				sb.Append(ScaledMaxValue);
			}
			// Same test as IsTrivialScale, negated: Scale is shown only when it actually changes
			// values.
			if ((Scale != 0.0) && (Scale != 1.0))
			{
				sb.Append(", Scale ");
				sb.Append(Scale);
			}
			if (RunTime != 0)
			{
				sb.Append(", RunTime[ms] ");
				sb.Append(RunTime);
			}
			if (MonitorTime != 0)
			{
				sb.Append(", MonitorTime[ms] ");
				sb.Append(MonitorTime);
			}
			if (NonEquidistantDataCount > 0)
			{
				sb.Append(", NonEquidistantDataCount ");
				sb.Append(NonEquidistantDataCount);
			}
		}
		internal void AddNewDataScanDataInfo()
		{
			ScanDataInfo = new LCScanDataInfo();
		}
		/// <summary>
		/// Count comes from the base class. When it is zero, the caller's array is wrapped without
		/// copying, so later writes to that array show through DataPoints.
		/// </summary>
		internal void AddNewDataPoints(long[] values)
		{
			if (Count == 0)
			{
				DataPoints = new ReadOnlyCollection<long>(values);
			}
			else
			{
				// Concatenation builds a new list each time, so appending n blocks copies all
				// earlier points again on every call.
				DataPoints = DataPoints.Concat(values).ToList().AsReadOnly();
			}
		}

		internal void AddNewDataPoints(double[] values)
		{
			throw new NotSupportedException("doubles not yet supported!");
		}

		/// <summary>
		/// Stores the object as given with no type check; the typed properties and
		/// NonEquidistantData filter or reject by type when reading.
		/// </summary>
		internal void AddNewDataPointNonEquidistant(object oData)
		{
			if (mNonEquidistantData == null)
			{
				mNonEquidistantData = new List<object>();
			}
			mNonEquidistantData.Add(oData);
		}
	}

	[Serializable]
	public class LCScanDataInfo
	{
		private int mnWLBegin;
		private int mnWLEnd;
		private int mnWLStep;
		private int mnCurrentPeakWidth;
		private int mnPeakDetPeakWidth;
		private int mnMicroSlitPos;
		private int mnTimeAcquireScan;
		private int mnSmoothControl;
		private int mnSmoothParam;
		private int mnWLComplementary;
		private int mnBelongsTo3D;
		private int mnSpectrumType;
		private int mnSplineControl;
		private int mnSplineParam;
		private int mnCellType;
		private List<int> mFLDDataPoints;
		private int mnFLDWLStep;
		private string mnXName;
		private string mnYName;

		public LCScanDataInfo()
		{
			mnWLBegin = 0;
			mnWLEnd = 0;
			mnWLStep = 0;
			mnCurrentPeakWidth = 0;
			mnPeakDetPeakWidth = 0;
			mnMicroSlitPos = 0;
			mnTimeAcquireScan = 0;
			mnSmoothControl = 0;
			mnSmoothParam = 0;
			mnWLComplementary = 0;
			mnBelongsTo3D = 0;
			mnSpectrumType = 0;
			mnSplineControl = 0;
			mnSplineParam = 0;
			mnCellType = 0;
			// Starts as an empty list, not null, so FLDDataPoints can be added to directly until a
			// caller replaces it.
			mFLDDataPoints = new List<int>();
			mnFLDWLStep = 0;
			mnXName = string.Empty;
			mnYName = string.Empty;

		}

		public int WavelengthFirst
		{
			get
			{
				return mnWLBegin;
			}
			set
			{
				mnWLBegin = value;
			}
		}

		public int WavelengthLast
		{
			get
			{
				return mnWLEnd;
			}
			set
			{
				mnWLEnd = value;
			}
		}
		public int WavelengthStep
		{
			get
			{
				return mnWLStep;
			}
			set
			{
				mnWLStep = value;
			}
		}

		public int CurrentPeakWidth
		{
			get
			{
				return mnCurrentPeakWidth;
			}
			set
			{
				mnCurrentPeakWidth = value;
			}
		}

		public int PeakDetPeakWidth
		{
			get
			{
				return mnPeakDetPeakWidth;
			}
			set
			{
				mnPeakDetPeakWidth = value;
			}
		}

		public int MicroSlitPos
		{
			get
			{
				return mnMicroSlitPos;
			}
			set
			{
				mnMicroSlitPos = value;
			}
		}

		public int TimeAcquireScan
		{
			get
			{
				return mnTimeAcquireScan;
			}
			set
			{
				mnTimeAcquireScan = value;
			}
		}

		public int SmoothControl
		{
			get
			{
				return mnSmoothControl;
			}
			set
			{
				mnSmoothControl = value;
			}
		}

		public int SmoothParam
		{
			get
			{
				return mnSmoothParam;
			}
			set
			{
				mnSmoothParam = value;
			}
		}

		public int ComplementaryWavelength
		{
			get
			{
				return mnWLComplementary;
			}
			set
			{
				mnWLComplementary = value;
			}
		}

		public int BelongsTo3D
		{
			get
			{
				return mnBelongsTo3D;
			}
			set
			{
				mnBelongsTo3D = value;
			}
		}

		public int SpectrumType
		{
			get
			{
				return mnSpectrumType;
			}
			set
			{
				mnSpectrumType = value;
			}
		}

		public int SplineControl
		{
			get
			{
				return mnSplineControl;
			}
			set
			{
				mnSplineControl = value;
			}
		}

		public int SplineParam
		{
			get
			{
				return mnSplineParam;
			}
			set
			{
				mnSplineParam = value;
			}
		}

		public int CellType
		{
			get
			{
				return mnCellType;
			}
			set
			{
				mnCellType = value;
			}
		}

		public List<int> FLDDataPoints
		{
			get
			{
				return mFLDDataPoints;
			}
			set
			{
				mFLDDataPoints = value;
			}
		}

		public int FLDWavelengthStep
		{
			get
			{
				return mnFLDWLStep;
			}
			set
			{
				mnFLDWLStep = value;
			}
		}

		public string XName
		{
			get
			{
				return mnXName;
			}
			set
			{
				mnXName = value;
			}
		}

		public string YName
		{
			get
			{
				return mnYName;
			}
			set
			{
				mnYName = value;
			}
		}

		internal void ToString(StringBuilder sb)
		{
			ToStringAddInfo(sb);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			ToStringAddInfo(sb);
			return sb.ToString();
		}

		/// <summary>
		/// A positive micro-slit position wins over a complementary wavelength; when neither is
		/// positive, only the scan range is shown.
		/// </summary>
		private void ToStringAddInfo(StringBuilder sb)
		{
			if (mnMicroSlitPos > 0)
			{
				sb.Append("[Scan from ");
				sb.Append(mnWLBegin);
				sb.Append("pm to ");
				sb.Append(mnWLEnd);
				sb.Append("pm, DAD MicroSlit: ");
				sb.Append(mnMicroSlitPos);
				sb.Append("]");
			}
			else if (mnWLComplementary > 0)
			{
				sb.Append("[Scan from ");
				sb.Append(mnWLBegin);
				sb.Append("pm to ");
				sb.Append(mnWLEnd);
				sb.Append("pm, FLD complementary: ");
				sb.Append(mnWLComplementary);
				sb.Append("pm]");
			}
			else
			{
				sb.Append("[Scan from ");
				sb.Append(mnWLBegin);
				sb.Append("pm to ");
				sb.Append(mnWLEnd);
				sb.Append("pm]");
			}
		}

		/// <summary>
		/// Sets only the wavelength range and step; other fields keep their values, so it can be
		/// combined with one detector-specific setter.
		/// </summary>
		internal void SetCommonParam(int nWLBegin, int nWLEnd, int nWLStep)
		{
			mnWLBegin = nWLBegin;
			mnWLEnd = nWLEnd;
			mnWLStep = nWLStep;
		}

		/// <summary>
		/// Shares the two peak-width fields with SetFLDParam, so calling both leaves whichever ran
		/// last.
		/// </summary>
		internal void SetDADParam(int nCurrentPeakWidth, int nPeakDetPeakWidth, int nMicroSlitPos)
		{
			mnCurrentPeakWidth = nCurrentPeakWidth;
			mnPeakDetPeakWidth = nPeakDetPeakWidth;
			mnMicroSlitPos = nMicroSlitPos;
		}

		internal void SetFLDParam(int nCurrentPeakWidth, int nPeakDetPeakWidth, int nTimeAcquireScan, int nSmoothControl, int nSmoothParam, int nWLComplementary, int nBelongsTo3D, int nSpectrumType, int nSplineControl, int nSplineParam, int nCellType)
		{
			mnCurrentPeakWidth = nCurrentPeakWidth;
			mnPeakDetPeakWidth = nPeakDetPeakWidth;
			mnTimeAcquireScan = nTimeAcquireScan;
			mnSmoothControl = nSmoothControl;
			mnSmoothParam = nSmoothParam;
			mnWLComplementary = nWLComplementary;
			mnBelongsTo3D = nBelongsTo3D;
			mnSpectrumType = nSpectrumType;
			mnSplineControl = nSplineControl;
			mnSplineParam = nSplineParam;
			mnCellType = nCellType;
		}

		/// <summary>
		/// Writes the same field as the nTimeAcquireScan argument of SetFLDParam.
		/// </summary>
		internal void SetVWDParam(int nTimeAcquireScan)
		{
			mnTimeAcquireScan = nTimeAcquireScan;
		}
	}

	/// <summary>
	/// One reading per signal, held in parallel lists: the entry at index i of DataPoints and
	/// DataScales belongs to the signal ID at index i of SignalIDs. Callers that replace one list
	/// must keep the others aligned.
	/// </summary>
	public class LCSampleMonitorData : LCSignalDataBase
	{
		public enum StopStatusTypes
		{
			Unknown = 0,
			RunIsOver = 1,
			RunWasStopped = 2,
		}

		private StopStatusTypes mStopStatusType;
		private List<int> mSignalIDs;
		private List<int> mDataPoints;
		private List<double> mDataScales;
		private List<double> mSignalDelays;

		public LCSampleMonitorData() :
			base()
		{
			mStopStatusType = StopStatusTypes.Unknown;
			mSignalIDs = new List<int>();
			mDataPoints = new List<int>();
			mDataScales = new List<double>();
			mSignalDelays = new List<double>();
		}

		public StopStatusTypes StopStatus
		{
			get
			{
				return mStopStatusType;
			}
			set
			{
				mStopStatusType = value;
			}
		}

		public List<int> SignalIDs
		{
			get
			{
				return mSignalIDs;
			}
			set
			{
				mSignalIDs = value;
			}
		}

		public List<int> DataPoints
		{
			get
			{
				return mDataPoints;
			}
			set
			{
				mDataPoints = value;
			}
		}

		public List<double> DataScales
		{
			get
			{
				return mDataScales;
			}
			set
			{
				mDataScales = value;
			}
		}

		public List<double> SignalDelays
		{
			get
			{
				return mSignalDelays;
			}
			set
			{
				mSignalDelays = value;
			}
		}

		/// <summary>
		/// The argument is a signal ID, not a position; use GetScaledDataPointByIndex to read by
		/// position.
		/// </summary>
		public double this[int nSignalID] => GetScaledDataPointBySignalID(nSignalID);

		/// <summary>
		/// Linear search that returns the first matching position, so a duplicated ID hides any
		/// later entry with the same ID.
		/// </summary>
		public int SignalID2Index(int nSignalID)
		{
			for (int i = 0; i < mSignalIDs.Count; i++)
			{
				if (mSignalIDs[i] == nSignalID) return i;
			}

			return -1;
		}

		public bool HasSignalID(int nSignalID)
		{
			return (SignalID2Index(nSignalID) != -1);
		}

		public double GetScaledDataPointByIndex(int nIndex)
		{
			// An unknown ID reaches here as -1 and gives 0, the same as a real zero reading; check
			// HasSignalID first to tell them apart. The length checks also cover DataScales being
			// shorter than DataPoints.
			if ((nIndex < 0) || (nIndex >= mDataPoints.Count) || (nIndex >= mDataScales.Count))
			{
				return 0;
			}

			return (mDataPoints[nIndex] * mDataScales[nIndex]);
		}

		public double GetScaledDataPointBySignalID(int nSignalID)
		{
			return GetScaledDataPointByIndex(SignalID2Index(nSignalID));
		}
	}

	/// <summary>
	/// Result item decoded from a raw byte record by CopyData; the properties are read-only, so
	/// CopyData is the only way to fill it.
	/// </summary>
	public class LCAnalysisResultData : LCLabDeviceData
	{
		public enum RecordTypes
		{
			Unknown = 0,
			Normal = 1,
			Stop = 2,
			Overflow = 3,
			StopOverflow = 4,
		}

		private string mstrDescription;
		private DateTime mTime;
		private int mnAnalysisTime;
		private int mnRunTime;
		private int mnAnalysisID;
		private int mnRunID;
		private int mnRecordNumber;
		private int mnItemNumber;
		private RecordTypes mRecordType;
		private int mnItemSize;
		private byte[] mabItemRaw;

		public LCAnalysisResultData() :
			base()
		{
			mstrDescription = "";
			mnAnalysisTime = 0;
			mnRunTime = 0;
			mnAnalysisID = 0;
			mnRunID = 0;
			mnRecordNumber = 0;
			mnItemNumber = 0;
			mRecordType = RecordTypes.Unknown;
			mnItemSize = 0;
			mabItemRaw = null;
		}

		public string Description => mstrDescription;

		public DateTime Time => mTime;

		public int AnalysisTime => mnAnalysisTime;

		/// <summary>
		/// Exposed as long although it is stored as int.
		/// </summary>
		public long RunTime => mnRunTime;

		public int AnalysisID => mnAnalysisID;

		public int RunID => mnRunID;

		public int RecordNumber => mnRecordNumber;

		public int ItemNumber => mnItemNumber;

		public RecordTypes RecordType => mRecordType;

		public int ItemSize => mnItemSize;

		public byte[] ItemRaw => mabItemRaw;

		/// <summary>
		/// Counts seconds from a fixed epoch; the result has DateTimeKind.Unspecified, with no
		/// time-zone conversion.
		/// </summary>
		internal void SetTimeStamp(long lSecondsSince1970)
		{
			DateTime dt = new DateTime(1970, 1, 1);
			mTime = dt.AddSeconds(lSecondsSince1970);
		}

		internal virtual void CopyData(object oData)
		{
			// Any argument other than a byte array throws InvalidCastException here.
			byte[] abData = (byte[])oData;

			// The fixed header runs to offset 43 and item bytes start at 44, so a shorter buffer
			// is ignored and every field keeps its previous value.
			int nMinLength = 44;
			if (abData.Length < nMinLength)
			{
				return;
			}

			// Reads at most 15 characters and stops at the first control byte below 0x20, which
			// ends the text. Characters are appended to the existing description.
			for (int i = 0; i < 15; i++)
			{
				if (abData[i] < 0x20) break;
				mstrDescription += ((char)abData[i]).ToString();
			}
			// Offsets come to 20 for the timestamp, 24 analysis time, 28 run time, then 2-byte
			// fields at 32, 34, 36 and 38.
			SetTimeStamp(GetNumberFrom4ByteStream(abData, 8+4+4+4));
			mnAnalysisTime = GetNumberFrom4ByteStream(abData, 12+4+4+4);
			mnRunTime = GetNumberFrom4ByteStream(abData, 16+4+4+4);
			mnAnalysisID = GetNumberFrom2ByteStream(abData, 20+4+4+4);
			mnRunID = GetNumberFrom2ByteStream(abData, 22+4+4+4);
			mnRecordNumber = GetNumberFrom2ByteStream(abData, 24+4+4+4);
			mnItemNumber = GetNumberFrom2ByteStream(abData, 26+4+4+4);

			// The wire values 0 to 3 map to Normal to StopOverflow, one above their enum values;
			// any other value leaves RecordType unchanged.
			switch (GetNumberFrom2ByteStream(abData, 28+4+4+4))
			{
				case 0:
					mRecordType = RecordTypes.Normal;
					break;
				case 1:
					mRecordType = RecordTypes.Stop;
					break;
				case 2:
					mRecordType = RecordTypes.Overflow;
					break;
				case 3:
					mRecordType = RecordTypes.StopOverflow;
					break;
			}

			mnItemSize = GetNumberFrom2ByteStream(abData, 30+4+4+4);
			// The array size follows the declared item size, but copying stops at the end of the
			// buffer. For example, a 50-byte buffer with item size 10 copies 6 bytes and leaves
			// the last 4 as zero.
			mabItemRaw = new byte[mnItemSize];
			for (int i = 0; i < Math.Min(mnItemSize, abData.Length-44); i++)
			{
				mabItemRaw[i] = abData[i+32+4+4+4];
			}
		}

		internal override void ToString(StringBuilder sb)
		{
			ToStringAddInfo(sb);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			ToStringAddInfo(sb);
			return sb.ToString();
		}

		private void ToStringAddInfo(StringBuilder sb)
		{
			base.ToString(sb);
			sb.Append(": ");
			sb.Append(mTime.ToString());
			sb.Append(", AnaTime ");
			sb.Append(mnAnalysisTime.ToString());
			sb.Append(", RunTime ");
			sb.Append(mnRunTime.ToString());
			sb.Append(", AnaID ");
			sb.Append(mnAnalysisID.ToString());
			sb.Append(", RunID ");
			sb.Append(mnRunID.ToString());
			sb.Append(", RecordID ");
			sb.Append(mnRecordNumber.ToString());
			sb.Append(", ItemID ");
			sb.Append(mnItemNumber.ToString());
			sb.Append(", ItemSize ");
			sb.Append(mnItemSize.ToString());
			sb.Append(", ");
			sb.Append(mstrDescription);
			sb.Append(":");
		}
	}

	[Serializable]
	public class LCFractionPosition
	{
		private int mnTray;
		private int mnUnit;
		private int mnRow;
		private int mnColumn;

		public LCFractionPosition()
		{
			mnTray = 0;
			mnUnit = 0;
			mnRow = 0;
			mnColumn = 0;
		}

		public int Tray
		{
			get
			{
				return mnTray;
			}
			set
			{
				mnTray = value;
			}
		}

		public int Unit
		{
			get
			{
				return mnUnit;
			}
			set
			{
				mnUnit = value;
			}
		}

		public int Row
		{
			get
			{
				return mnRow;
			}
			set
			{
				mnRow = value;
			}
		}

		public int Column
		{
			get
			{
				return mnColumn;
			}
			set
			{
				mnColumn = value;
			}
		}
	}
}
