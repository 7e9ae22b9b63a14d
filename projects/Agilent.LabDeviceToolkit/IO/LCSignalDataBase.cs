/*
 * Holds the header fields that describe a signal record: its record kind, packet encoding, element
 * data type, scan parameter kind, record number, point count, analysis and run IDs, and sampling
 * interval. The constructor sets all four enums to Unknown and the numbers to zero. The exception
 * is the record number, which starts at -1 so the summary can leave it out until one is assigned.
 * Both ToString forms route through ToStringAddInfo, which appends to the base class's text.
 */
using System.Text;
using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Parsing Signal base class.
    /// </summary>
    public class LCSignalDataBase : LCLabDeviceData
    {
        #region constructors

        public LCSignalDataBase()
            : base()
        {
            mRecordType = RecordTypes.Unknown;
            mPacketFormatType = PacketFormatTypes.Unknown;
            mDataType = DataTypes.Unknown;
            mnDataTypeID = 0;
            mScanParamType = ScanParamTypes.Unknown;
            mnRecordNumber = -1;
            mnDataPointCount = 0;
            mnAnalysisID = 0;
            mnRunID = 0;
            mInterval = 0.0;
        }

        #endregion constructors

        #region public members

        #region public enums

        public enum RecordTypes
        {
            Unknown = 0,
            AnalysisStart = 1,
            AnalysisStop = 2,
            RunStart = 3,
            RunStop = 4,
            SignalStart = 5,
            SignalStop = 6,
            ScanStart = 7,
            ScanStop = 8,
            MonitorStart = 9,
            MonitorStop = 10,
            CompleteMonitorInfo = 11,
            SampleMonitorInfo = 12,
            SampleMonitorData = 13,
            Data = 14,
            NonEquidistantData = 15,
            ScanData = 16,
            LEOSimulation = 17,
            LEOMonitor = 18,
            ALPRawInfo = 19,
            DataDNMMonitorInfo = 20,
            DataIPGMonitorInfo = 21,
            // Scan control records of the fluorescence detector's raw data.
            SPS_PAR_ARG_UPDATE = 22,
            PAR_ARG_UPDATE = 23,
            TEMP_SCRATCH_OPERATION = 24,
            STPT2_ENABLE = 25,
            DATA_SYNC_RECORD = 26,
            NEW_REFERENCE_TAKEN = 27,
            DARK_REFERENCE = 28,
            RUN_DATA_READY = 29,
            SCAN_READY = 30,
            /// <summary>
            /// These names take the implicit values 31 onward in order, from LevelData 31 to
            /// AnalogSignal 46. Inserting a member anywhere before the end of this tail renumbers
            /// every member after it.
            /// </summary>
            LevelData, SubtractSignal, RawSubtractSignal, HighResSubtractSignal, RawData, Error, Value2D, SignalFileName, CurrentErrors, Filetime, LcStatus, MonitoringValues, PumpPressure, PumpPressureWithGradientTable, SignalDataAcknowlegment, AnalogSignal
        }

        public enum PacketFormatTypes
        {
            Unknown = 0,
            Binary = 1,
            Hex = 2,
            Dec = 3
        }

        public enum DataTypes
        {
            Unknown = 0,
            Byte = 1,
            Char = 2,
            UInt16 = 3,
            Int16 = 4,
            UInt32 = 5,
            Int32 = 6,
            Float = 7,
            Double = 8,
            String = 9,
            DetectorCellTag = 10,
            DetectorLampTag = 11,
            AnalysisActuals = 12,
            DetectorCellTagOrca = 13,
            DAD_RSO = 14,           //DAD Rapid-Scan-Only results (special)
            TimeTableRepeat = 15,   //TimeTable Repeat count result
            FractionData = 16,       //special data type => is data with full Fraction value (num,numBase,numExp,denom,denomBase,denomExp)
            VariantData = 17,
            Int32Array = 18,
            UInt64 = 19,
            Int64 = 20,
        }

        public enum ScanParamTypes
        {
            Unknown = 0,
            Generic = 1,
            DAD = 2,
            VWD = 3,
            Standard = 4,
            GenericJSON = 5,    // Signal ScanHeader data encoded in JSON
        }

        #endregion public enums

        #region public properties

        public RecordTypes RecordType
        {
            get { return mRecordType; }
            set { mRecordType = value; }
        }

        public PacketFormatTypes PacketFormatType
        {
            get { return mPacketFormatType; }
            set { mPacketFormatType = value; }
        }

        public DataTypes DataType
        {
            get { return mDataType; }
            set { mDataType = value; }
        }

        /// <summary>
        /// This field is kept apart from DataType: setting one never changes the other. Being
        /// internal, it can only be read or set from this assembly.
        /// </summary>
        internal Int32 DataTypeID
        {
            get { return mnDataTypeID; }
            set { mnDataTypeID = value; }
        }

        public ScanParamTypes ScanParamType
        {
            get { return mScanParamType; }
            set { mScanParamType = value; }
        }

        /// <summary>
        /// -1 marks an unassigned record number; any value of 0 or above is printed in the summary.
        /// </summary>
        public int RecordNumber
        {
            get { return mnRecordNumber; }
            set { mnRecordNumber = value; }
        }

        /// <summary>
        /// The number of data points, shown in the summary only when it is above zero.
        /// </summary>
        public int Count
        {
            get { return mnDataPointCount; }
            set { mnDataPointCount = value; }
        }

        public int AnalysisID
        {
            get { return mnAnalysisID; }
            set { mnAnalysisID = value; }
        }

        public int RunID
        {
            get { return mnRunID; }
            set { mnRunID = value; }
        }

        public Double Interval
        {
            get { return mInterval; }
            set { mInterval = value; }
        }

        /// <summary>
        /// Null until assigned and independent of Interval. Setting either one leaves the other
        /// unchanged, so a caller that needs both must set both.
        /// </summary>
        Nullable<LicopDataTypes.Fraction> afIntervalFraction = null;

        public Nullable<LicopDataTypes.Fraction> IntervalFraction
        {
            get { return afIntervalFraction; }
            set { afIntervalFraction = value; }
        }
        #endregion public properties

        #endregion public members

        #region internal methods

        internal override void ToString(StringBuilder sb)
        {
            ToStringAddInfo(sb);
        }

        #endregion internal methods

        #region private members

        private RecordTypes mRecordType;
        private PacketFormatTypes mPacketFormatType;
        private DataTypes mDataType;
        private Int32 mnDataTypeID;
        private ScanParamTypes mScanParamType;

        private int mnRecordNumber;
        private int mnDataPointCount;

        private int mnAnalysisID;
        private int mnRunID;
        private double mInterval;

        #endregion private members

        #region private methods

        /// <summary>
        /// Builds the same text as the internal overload, but in a fresh builder.
        /// </summary>
        public override string ToString()
        {
            StringBuilder o = new StringBuilder();
            ToStringAddInfo(o);
            return o.ToString();
        }


        /// <summary>
        /// For example, a Data record numbered 3 with 120 points adds ": RecordType Data, Record#
        /// 3, DataPoints 120" after the base text. The enum is written by name. A record number of
        /// -1 or a count of 0 drops that part.
        /// </summary>
        private void ToStringAddInfo(StringBuilder sb)
        {
            base.ToString(sb);
            sb.Append(": RecordType ");
            sb.Append(mRecordType);
            if (mnRecordNumber >= 0) { sb.Append(", Record# "); sb.Append(mnRecordNumber); }
            if (mnDataPointCount > 0)
            {
                sb.Append(", DataPoints ");
                sb.Append(mnDataPointCount);
            }
        }

        #endregion private methods
    }
}
