/*
 * Decodes the binary records that a module sends on its raw-data channels into LCSignalData
 * objects, and can also append the values of selected signals to CSV files. CopyLCSignalData is
 * the entry point for each packet: it reads the common header, uses the record type to choose a
 * field layout, and calls helpers for scale, scan, time and data-point decoding. The analysis and
 * run records keep tick and start-time state in fields, and later records in the same instance use
 * that state to turn raw ticks into milliseconds, so records must arrive in stream order.
 * Signal-start parameters can be cached per signal ID and copied onto later records. At
 * construction, an XML file next to the assembly picks which signals are written to CSV.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Agilent.Licop.Lookup;
using Agilent.LabDeviceToolkit.Common;
using System.Collections;
using System.Xml;
using System.IO;
using System.Reflection;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Base class for channels that carry analysis, run, signal, scan and monitor records. One
    /// instance keeps timing state across calls, so each instance should see one module's records
    /// in order.
    /// </summary>
    class LicopBaseNucleusRDChannel : LicopBaseChannel
    {
        /// <summary>
        /// Cache of start-record parameters, keyed by the signal ID as a string, or by "Scan" plus
        /// the ID for scan records. Keyed this way, a signal and a scan with the same number do not
        /// overwrite each other.
        /// </summary>
        private Hashtable mCurrentSignalDescriptions;
        /// <summary>
        /// Milliseconds per module tick, set by AnalysisStart and CompleteMonitorInfo records.
        /// Every tick-to-time conversion in this class multiplies by it, so it stays 0 until one of
        /// those records has been seen.
        /// </summary>
        private double mdMillisecPerTick;
        private DateTime mAnalysisStart;
        private DateTime mRunStart;
        /// <summary>
        /// Module tick count at analysis start. RunStart subtracts it to get the run's offset
        /// within the analysis.
        /// </summary>
        private long mAnalysisStartTicksSinceModuleStartup;
        /// <summary>
        /// Ticks from analysis start to run start. It is added back when analysis-relative times
        /// are computed and is reset to 0 at RunStop.
        /// </summary>
        private long mRunOffsetTicks;
        /// <summary>
        /// Signal ID to its Signal XML element, for signals whose data is written to CSV. It stays
        /// null when the file is missing, unreadable or lists no valid ID, and a null map turns CSV
        /// output off.
        /// </summary>
        private Dictionary<int, XmlNode> mLCTapNeeded = null;
        /// <summary>
        /// Assembly path with its extension removed; it is the prefix for every CSV file name.
        /// </summary>
        private string mLCTapFileNameStart;
        /// <summary>
        /// Exact fraction form of the tick length, kept next to the double so consumers can avoid
        /// rounding. It is null until a timing record arrives.
        /// </summary>
        private LicopDataTypes.Fraction? mMillisecondsPerTickFraction = null;

        #region Constructor

        /// <summary>
        /// Sets timing state to zero and loads the optional list of signals to write to CSV. Any
        /// error while reading the XML is swallowed, so construction never fails because of that
        /// file.
        /// </summary>
        public LicopBaseNucleusRDChannel(ILicopChannel licopChannel, Int32 nChannelID) 
            : base(licopChannel, nChannelID, true)
        {
            mCurrentSignalDescriptions = new Hashtable();
            mdMillisecPerTick = 0;
            mAnalysisStart = new DateTime(0);
            mRunStart = new DateTime(0);
            mAnalysisStartTicksSinceModuleStartup = 0;
            mRunOffsetTicks = 0;

            // Find out which signals should be dumped to a text file. The list of signals is read
            // from the XML file "<assembly name>.Signals.xml" located next to the dll.

            mLCTapNeeded = null;
            // Path.ChangeExtension with an empty string keeps the trailing period, so "X.dll"
            // becomes "X." and the appended text gives "X.Signals.xml".
            try
            {
                FileInfo signalDescriptionFile = new FileInfo(Assembly.GetExecutingAssembly().Location);

                if (System.IO.File.Exists(System.IO.Path.ChangeExtension(signalDescriptionFile.FullName, String.Empty) + "Signals.xml"))
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(System.IO.Path.ChangeExtension(signalDescriptionFile.FullName, String.Empty) + "Signals.xml");
                    foreach (XmlNode node in xdoc.SelectNodes("//Signals/Signal"))
                    {
                        // Only IDs that parse as non-negative integers are accepted; any other
                        // Signal element is skipped without error.
                        int nSignalID = -1;    // invalid value
                        XmlAttribute nodeAttributeForID = node.Attributes["ID"];
                        if ((nodeAttributeForID != null) &&
                            (nodeAttributeForID.Value != null) &&
                            (nodeAttributeForID.Value != String.Empty) &&
                            Int32.TryParse(nodeAttributeForID.Value, out nSignalID) &&
                            (nSignalID >= 0))
                        {
                            // The map and the file-name prefix are created lazily, so the map
                            // stays null unless at least one valid ID is found.
                            if (mLCTapNeeded == null)
                            {
                                mLCTapNeeded = new Dictionary<int, XmlNode>();
                                mLCTapFileNameStart = System.IO.Path.ChangeExtension(signalDescriptionFile.FullName, String.Empty);
                            }
                            // Dictionary.Add throws on a repeated ID. The outer catch then stops
                            // loading, but the signals added so far stay enabled.
                            mLCTapNeeded.Add(nSignalID, node);
                        }

                    }

                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Maps the record-type code at byte 5 of the packet to an enum. Packets of 6 bytes or
        /// fewer, codes 17 to 29, and codes above 30 all give Unknown.
        /// </summary>
        protected LCSignalDataBase.RecordTypes GetRecordType(byte[] bytesTemp)
        {
            if (bytesTemp.Length > 5)
            {
                switch (bytesTemp[5])
                {
                    case 1:
                        return LCSignalData.RecordTypes.AnalysisStart;
                    case 2:
                        return LCSignalData.RecordTypes.AnalysisStop;
                    case 3:
                        return LCSignalData.RecordTypes.RunStart;
                    case 4:
                        return LCSignalData.RecordTypes.RunStop;
                    case 5:
                        return LCSignalData.RecordTypes.SignalStart;
                    case 6:
                        return LCSignalData.RecordTypes.SignalStop;
                    case 7:
                        return LCSignalData.RecordTypes.ScanStart;
                    case 8:
                        return LCSignalData.RecordTypes.ScanStop;
                    case 9:
                        return LCSignalData.RecordTypes.MonitorStart;
                    case 10:
                        return LCSignalData.RecordTypes.MonitorStop;
                    case 11:
                        return LCSignalData.RecordTypes.CompleteMonitorInfo;
                    case 12:
                        return LCSignalData.RecordTypes.SampleMonitorInfo;
                    case 13:
                        return LCSignalData.RecordTypes.SampleMonitorData;
                    case 14:
                        return LCSignalData.RecordTypes.Data;
                    case 15:
                        return LCSignalData.RecordTypes.NonEquidistantData;
                    case 16:
                        return LCSignalData.RecordTypes.ScanData;
                    case 30:
                        return LCSignalData.RecordTypes.SCAN_READY;
                }
            }
            return LCSignalData.RecordTypes.Unknown;
        }

        /// <summary>
        /// Reads the signal ID from the position it has in each record type. For example, it reads
        /// offset 14 for signal and scan start/stop, 32 for CompleteMonitorInfo, and 10 for data
        /// records. It returns -1 for packets under 10 bytes and for record types that carry no
        /// signal ID.
        /// </summary>
        protected int GetSignalID(byte[] bytesTemp)
        {
            if (bytesTemp.Length >= 10)
            {
                switch (GetRecordType(bytesTemp))
                {
                    case LCSignalData.RecordTypes.SignalStart:
                        return GetNumberFrom2ByteStream(bytesTemp, 14);
                    case LCSignalData.RecordTypes.SignalStop:
                        return GetNumberFrom2ByteStream(bytesTemp, 14);
                    case LCSignalData.RecordTypes.ScanStart:
                        return GetNumberFrom2ByteStream(bytesTemp, 14);
                    case LCSignalData.RecordTypes.ScanStop:
                        return GetNumberFrom2ByteStream(bytesTemp, 14);
                    case LCSignalData.RecordTypes.CompleteMonitorInfo:
                        return GetNumberFrom2ByteStream(bytesTemp, 32);
                    case LCSignalData.RecordTypes.SampleMonitorData:
                    case LCSignalData.RecordTypes.Data:
                        return GetNumberFrom2ByteStream(bytesTemp, 10);
                    case LCSignalData.RecordTypes.NonEquidistantData:
                        return GetNumberFrom2ByteStream(bytesTemp, 10);
                    case LCSignalData.RecordTypes.ScanData:
                        return GetNumberFrom2ByteStream(bytesTemp, 10);
                }
            }
            return -1;
        }

        /// <summary>
        /// Fills Data from one binary packet. Bytes 0-3 hold the record number, byte 4 the format
        /// revision, byte 5 the type, and the type-specific payload starts at offset 10. The timing
        /// cases update this instance's fields, so a later record's times depend on which
        /// AnalysisStart and RunStart came before it.
        /// </summary>
        protected void CopyLCSignalData(LCSignalData Data, byte[] bytesTemp)
        {
            CopyChannelInfo(Data);

            // These defaults remain when the packet is shorter than 10 bytes and nothing else gets
            // decoded.
            Data.RecordType = LCSignalData.RecordTypes.Unknown;
            Data.PacketFormatType = LCSignalData.PacketFormatTypes.Binary;

            if (bytesTemp.Length >= 10)
            {
                Data.RecordNumber = GetNumberFrom4ByteStream(bytesTemp, 0);
                Data.PacketFormatRev = bytesTemp[4];
                Data.RecordType = GetRecordType(bytesTemp);
                // Cleared first and set again only by the scan-related cases, so the flag never
                // carries over from a reused object.
                Data.IsScanRelatedRecord = false; 
                switch (Data.RecordType)
                {
                    case LCSignalData.RecordTypes.AnalysisStart:
                        double numerator = GetNumberFrom4ByteStream(bytesTemp, 10);
                        double denominator = GetNumberFrom4ByteStream(bytesTemp, 14);
                        // The tick length is the stored fraction times 1000. For example,
                        // numerator 1 and denominator 4 give 250 ms per tick. A zero denominator
                        // falls back to the given default instead of dividing by zero.
                        mdMillisecPerTick = CalculateFraction(numerator, denominator, 1000, 12.5); // Scaling is 10m
                        mMillisecondsPerTickFraction = GetFractionFrom8ByteStream(bytesTemp, 10);
                        Data.BatchID = GetNumberFrom4ByteStream(bytesTemp, 18);
                        Data.ExternalAnalysisID = GetNumberFrom4ByteStream(bytesTemp, 22);
                        Data.AnalysisID = GetNumberFrom4ByteStream(bytesTemp, 26);
                        // Analysis start time is the Unix epoch plus the seconds field, then plus
                        // the milliseconds field at offset 34.
                        mAnalysisStart = new DateTime(1970, 1, 1).AddSeconds((double)GetNumberFrom4ByteStream(bytesTemp, 30));
                        mAnalysisStart = mAnalysisStart.AddMilliseconds((double)GetNumberFrom2ByteStream(bytesTemp, 34));
                        mAnalysisStartTicksSinceModuleStartup = GetNumberFrom8ByteStream(bytesTemp, 36);
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 36);
                        CopyTimeInfo(Data, 0);                        
                        break;
                    case LCSignalData.RecordTypes.AnalysisStop:
                        Data.AnalysisID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.ExternalRunID = GetNumberFrom4ByteStream(bytesTemp, 14);
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 18);
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 22);
                        CopyTimeInfo(Data, 0);
                        // Clearing the start time at AnalysisStop keeps it from being stamped onto
                        // records of a later analysis.
                        mAnalysisStart = new DateTime(0);
                        break;
                    case LCSignalData.RecordTypes.RunStart:
                        Data.AnalysisID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.ExternalRunID = GetNumberFrom4ByteStream(bytesTemp, 14);
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 18);
                        // Run offset is the run-start tick minus the analysis-start tick. For
                        // example, analysis at tick 1000 and run at tick 1400 give an offset of
                        // 400; at 2.5 ms per tick the run starts 1000 ms after the analysis.
                        mRunOffsetTicks = GetNumberFrom8ByteStream(bytesTemp, 22) - mAnalysisStartTicksSinceModuleStartup;
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 22);
                        mRunStart = mAnalysisStart.AddMilliseconds((double)mRunOffsetTicks * mdMillisecPerTick);
                        CopyTimeInfo(Data, 0);
                        break;
                    case LCSignalData.RecordTypes.RunStop:
                        Data.AnalysisID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.ExternalRunID = GetNumberFrom4ByteStream(bytesTemp, 14);
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 18);
                        // Ticks elapsed since run start: the stop tick minus the absolute tick at
                        // which the run began. This result is correct only if this instance
                        // handled the matching RunStart.
                        long runTicks = GetNumberFrom8ByteStream(bytesTemp, 22) - (mAnalysisStartTicksSinceModuleStartup + mRunOffsetTicks);
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 22);
                        CopyTimeInfo(Data, runTicks);
                        // Run state is cleared after it has been used for the stop record's times,
                        // so records between runs get no run offset.
                        mRunStart = new DateTime(0);
                        mRunOffsetTicks = 0;
                        break;
                    case LCSignalData.RecordTypes.SignalStart:
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.SignalID = (int)GetNumberFrom2ByteStream(bytesTemp, 14);
                        Data.SignalInfoType = (int)GetNumberFrom2ByteStream(bytesTemp, 18);
                        Data.IsEquidistant = (bytesTemp[20] != 0) ? true : false;
                        Data.Interval = CalculateFraction(GetNumberFrom4ByteStream(bytesTemp, 21), GetNumberFrom4ByteStream(bytesTemp, 25), 1000.0, 0.0);
                        Data.IntervalFraction = GetFractionFrom8ByteStream(bytesTemp, 21);
                        Data.Delay = CalculateFraction(GetNumberFrom4ByteStream(bytesTemp, 29), GetNumberFrom4ByteStream(bytesTemp, 33), 1, 0.0);
                        Data.DelayFraction = GetFractionFrom8ByteStream(bytesTemp, 29);
                        Data.DataTypeID = GetNumberFrom2ByteStream(bytesTemp, 37);
                        // DataType is set before CopySpecificSignalInfo is called because that
                        // method checks it to recognise variant signals.
                        Data.DataType = GetSignalDataType(Data.DataTypeID);
                        CopySpecificSignalInfo(Data, bytesTemp, 39);
                        CopyTimeInfo(Data, 0);
                        break;
                    case LCSignalData.RecordTypes.SignalStop:
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.SignalID = (int)GetNumberFrom2ByteStream(bytesTemp, 14);
                        // The status code sits at offset 16, right after the signal ID, so this
                        // layout is shorter than the start record's.
                        SetStopStatus(Data, GetNumberFrom2ByteStream(bytesTemp, 16));
                        CopyTimeInfo(Data, 0);
                        break;
                    case LCSignalData.RecordTypes.ScanStart:
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.SignalID = (int)GetNumberFrom2ByteStream(bytesTemp, 14);
                        Data.SignalInfoType = (int)GetNumberFrom2ByteStream(bytesTemp, 18);
                        Data.IsEquidistant = (bytesTemp[20] != 0) ? true : false;
                        Data.Interval = CalculateFraction(GetNumberFrom4ByteStream(bytesTemp, 21), GetNumberFrom4ByteStream(bytesTemp, 25), 1000.0, 0.0);
                        Data.IntervalFraction = GetFractionFrom8ByteStream(bytesTemp, 21);
                        Data.Delay = CalculateFraction(GetNumberFrom4ByteStream(bytesTemp, 29), GetNumberFrom4ByteStream(bytesTemp, 33), 1, 0.0);
                        Data.DelayFraction = GetFractionFrom8ByteStream(bytesTemp, 29);
                        Data.ScanParamType = GetScanParamType(GetNumberFrom2ByteStream(bytesTemp, 37));
                        CopySpecificScanInfo(Data, bytesTemp, 39);
                        CopyTimeInfo(Data, 0);
                        Data.IsScanRelatedRecord = true; 
                        break;
                    case LCSignalData.RecordTypes.ScanStop:
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.SignalID = (int)GetNumberFrom2ByteStream(bytesTemp, 14);
                        SetStopStatus(Data, GetNumberFrom2ByteStream(bytesTemp, 16));
                        CopyTimeInfo(Data, 0);
                        Data.IsScanRelatedRecord = true; 
                        break;
                    case LCSignalData.RecordTypes.MonitorStart:
                        Data.ExternalRunID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 14);
                        // Monitor times count from the tick in the record rather than from
                        // analysis or run start. The long field truncates; the high-res field
                        // keeps the fraction.
                        Data.MonitorTime = (long)((double)GetNumberFrom8ByteStream(bytesTemp, 24) * mdMillisecPerTick);
                        Data.MonitorTimeHighRes = (double)GetNumberFrom8ByteStream(bytesTemp, 24) * mdMillisecPerTick;
                        Data.TickTime = mdMillisecPerTick;
                        Data.MillisecondsPerTickFraction = mMillisecondsPerTickFraction;
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 24);
                        break;
                    case LCSignalData.RecordTypes.MonitorStop:
                        Data.ExternalRunID = GetNumberFrom4ByteStream(bytesTemp, 10);
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 14);
                        Data.MonitorTime = (long)((double)GetNumberFrom8ByteStream(bytesTemp, 24) * mdMillisecPerTick);
                        Data.MonitorTimeHighRes = (double)GetNumberFrom8ByteStream(bytesTemp, 24) * mdMillisecPerTick;
                        Data.TickTime = mdMillisecPerTick;
                        Data.MillisecondsPerTickFraction = mMillisecondsPerTickFraction;
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 24);
                        break;
                    case LCSignalData.RecordTypes.CompleteMonitorInfo:
                        double numerator2 = GetNumberFrom4ByteStream(bytesTemp, 10);
                        double denominator2 = GetNumberFrom4ByteStream(bytesTemp, 14);
                        // CompleteMonitorInfo carries its own tick length, so monitor channels can
                        // convert times without having seen an AnalysisStart.
                        mdMillisecPerTick = CalculateFraction(numerator2, denominator2, 1000, 12.5); // Scaling is 10m
                        mMillisecondsPerTickFraction = GetFractionFrom8ByteStream(bytesTemp, 10);
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 24);
                        Data.TickTime = mdMillisecPerTick;
                        Data.MillisecondsPerTickFraction = mMillisecondsPerTickFraction;

                        Data.SignalID = (int)GetNumberFrom2ByteStream(bytesTemp, 32);
                        Data.SignalInfoType = (int)GetNumberFrom2ByteStream(bytesTemp, 36);
                        Data.IsEquidistant = (bytesTemp[38] != 0) ? true : false;
                        Data.Interval = CalculateFraction(GetNumberFrom4ByteStream(bytesTemp, 39), GetNumberFrom4ByteStream(bytesTemp, 43), 1000.0, 0.0);
                        Data.IntervalFraction = GetFractionFrom8ByteStream(bytesTemp, 39);
                        Data.Delay = CalculateFraction(GetNumberFrom4ByteStream(bytesTemp, 47), GetNumberFrom4ByteStream(bytesTemp, 51), 1, 0.0);
                        Data.DelayFraction = GetFractionFrom8ByteStream(bytesTemp, 47);
                        // The same record type has two payload layouts after offset 55, chosen by
                        // channel name: signal monitors carry a data type and scale block, scan
                        // monitors carry a scan parameter type.
                        if (Data.ChannelName == "RDSIGMON")
                        {
                            Data.DataTypeID = GetNumberFrom2ByteStream(bytesTemp, 55);
                            Data.DataType = GetSignalDataType(Data.DataTypeID);
                            CopySpecificSignalInfo(Data, bytesTemp, 57);
                        }
                        else if (Data.ChannelName == "RDSCANMON")
                        {
                            Data.ScanParamType = GetScanParamType(GetNumberFrom2ByteStream(bytesTemp, 55));
                            Data.IsScanRelatedRecord = true;
                            CopySpecificScanInfo(Data, bytesTemp, 57);
                        }
                        break;
                    case LCSignalData.RecordTypes.SampleMonitorInfo:
                        // SampleMonitorInfo is recognised but has no fields decoded.
                        break;
                    case LCSignalData.RecordTypes.SampleMonitorData:
                    case LCSignalData.RecordTypes.Data:
                        Data.SignalID = (int)GetNumberFrom2ByteStream(bytesTemp, 10);
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 12);
                        Data.DataRecordNumber = GetNumberFrom4ByteStream(bytesTemp, 16);
                        Data.Count = (int)GetNumberFrom2ByteStream(bytesTemp, 20);
                        // The 8-byte tick at offset 22 is passed as run ticks, so analysis and run
                        // times are filled only when it is greater than zero. Equidistant points
                        // start at offset 30.
                        CopyTimeInfo(Data, GetNumberFrom8ByteStream(bytesTemp, 22));
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 22);
                        if (Data.ChannelName == "RDSIGMON")
                        {
                            // Signal monitors also get a monitor time measured from tick zero,
                            // since their records are not tied to a run.
                            Data.MonitorTime = (long)((double)GetNumberFrom8ByteStream(bytesTemp, 22) * mdMillisecPerTick);
                            Data.MonitorTimeHighRes = (double)GetNumberFrom8ByteStream(bytesTemp, 22) * mdMillisecPerTick;
                        }
                        AddNewDataPoints(Data, bytesTemp, 30, true);
                        break;
                    case LCSignalData.RecordTypes.NonEquidistantData:
                        Data.SignalID = (int)GetNumberFrom2ByteStream(bytesTemp, 10);
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 12);
                        Data.DataRecordNumber = GetNumberFrom4ByteStream(bytesTemp, 16);
                        Data.Count = (int)GetNumberFrom2ByteStream(bytesTemp, 20);
                        CopyTimeInfo(Data, GetNumberFrom8ByteStream(bytesTemp, 22));
                        // Points start at offset 22, so the first point's own 8-byte tick is the
                        // same one used for the record time above.
                        AddNewDataPointsNonEquidistant(Data, bytesTemp, 22);
                        break;
                    case LCSignalData.RecordTypes.ScanData:
                        Data.SignalID = (int)GetNumberFrom2ByteStream(bytesTemp, 10);
                        Data.RunID = GetNumberFrom4ByteStream(bytesTemp, 12);
                        Data.DataRecordNumber = GetNumberFrom4ByteStream(bytesTemp, 16);
                        CopyTimeInfo(Data, GetNumberFrom8ByteStream(bytesTemp, 20));
                        Data.TicksRaw = GetNumberFrom8ByteStream(bytesTemp, 20);
                        // Scan data must be preceded by a ScanStart whose parameters have been
                        // copied onto Data, because CopyScanData chooses its layout from
                        // Data.ScanParamType.
                        CopyScanData(Data, bytesTemp, 28);
                        Data.IsScanRelatedRecord = true;
                        break;
                }
            }
            // CSV output runs for every packet whose SignalID is configured; WriteLCTAPFile then
            // keeps only data records.
            XmlNode signalDescription;
            if ((mLCTapNeeded != null) && mLCTapNeeded.TryGetValue(Data.SignalID, out signalDescription) && (signalDescription != null))
            {
                WriteLCTAPFile(Data, signalDescription);
            }
        }

        /// <summary>
        /// Maps the protocol's data-type code to the enum; codes outside 1-20 give Unknown.
        /// </summary>
        private LCSignalData.DataTypes GetSignalDataType(int nDataType)
        {
            switch (nDataType)
            {
                case 1: return LCSignalData.DataTypes.Byte;
                case 2: return LCSignalData.DataTypes.Char;
                case 3: return LCSignalData.DataTypes.UInt16;
                case 4: return LCSignalData.DataTypes.Int16;
                case 5: return LCSignalData.DataTypes.UInt32;
                case 6: return LCSignalData.DataTypes.Int32;
                case 7: return LCSignalData.DataTypes.Float;
                case 8: return LCSignalData.DataTypes.Double;
                case 9: return LCSignalData.DataTypes.String;
                case 10: return LCSignalData.DataTypes.DetectorCellTag;
                case 11: return LCSignalData.DataTypes.DetectorLampTag;
                case 12: return LCSignalData.DataTypes.AnalysisActuals;
                case 13: return LCSignalData.DataTypes.DetectorCellTagOrca;
                case 14: return LCSignalData.DataTypes.DAD_RSO;
                case 15: return LCSignalData.DataTypes.TimeTableRepeat;
                case 16: return LCSignalData.DataTypes.FractionData;
                case 17: return LCSignalData.DataTypes.VariantData;
                case 18: return LCSignalData.DataTypes.Int32Array;
                case 19: return LCSignalData.DataTypes.UInt64;
                case 20: return LCSignalData.DataTypes.Int64;
            }
            return LCSignalData.DataTypes.Unknown;
        }

        /// <summary>
        /// Splits the 16-bit code into ranges: 0 is Unknown, below 10 is Generic, 10 is DAD, 11 to
        /// 29999 is Unknown, 30000 is VWD, 30002 is GenericJSON, and 30001 or anything above 30002
        /// is Standard.
        /// </summary>
        private LCSignalData.ScanParamTypes GetScanParamType(int nDataType)
        {
            if (nDataType == 0)
                return LCSignalData.ScanParamTypes.Unknown;
            if (nDataType < 10)
                return LCSignalData.ScanParamTypes.Generic;
            if (nDataType == 10)
                return LCSignalData.ScanParamTypes.DAD;
            if (nDataType < 30000)
                return LCSignalData.ScanParamTypes.Unknown;
            if( nDataType == 30000 )
                return LCSignalData.ScanParamTypes.VWD;
            if( nDataType == 30002 )
                return LCSignalData.ScanParamTypes.GenericJSON;
            return LCSignalData.ScanParamTypes.Standard;
        }

        /// <summary>
        /// Stamps start times, and when nRunTicks is positive, both run-relative and
        /// analysis-relative times. For example, offset 400, run ticks 100 and 2.5 ms per tick give
        /// AnalysisTime 1250 and RunTime 250. Zero or negative ticks leave those four fields
        /// unchanged; the tick length is always copied.
        /// </summary>
        private void CopyTimeInfo(LCSignalData Data, long nRunTicks)
        {
            if (mAnalysisStart.Year != 0)
                Data.AnalysisStartTime = mAnalysisStart;
            if (mRunStart.Year != 0)
                Data.RunStartTime = mRunStart;

            if (nRunTicks > 0)
            {
                Data.AnalysisTime = (long)(((double)mRunOffsetTicks + nRunTicks) * mdMillisecPerTick);
                Data.RunTime = (long)((double)nRunTicks * mdMillisecPerTick);
                Data.AnalysisTimeHighRes = ((double)mRunOffsetTicks + nRunTicks) * mdMillisecPerTick;
                Data.RunTimeHighRes = (double)nRunTicks * mdMillisecPerTick;
            }

            Data.TickTime = mdMillisecPerTick;
            Data.MillisecondsPerTickFraction = mMillisecondsPerTickFraction;
        }

        /// <summary>
        /// Decodes the scan header at nOffset, whose first 2 bytes give its length nSize, and then
        /// the data points that follow it. The header layout depends on ScanParamType, so that type
        /// must already be set on Data.
        /// </summary>
        private void CopyScanData(LCSignalData Data, byte[] bytesTemp, int nOffset)
        {
            Int32 minLambda, maxLambda, lambdaStep;
            Int32 aDivider, aMultiplier;

            int nSize = GetNumberFrom2ByteStream(bytesTemp, nOffset);
            switch (Data.ScanParamType)
            {
                case LCSignalData.ScanParamTypes.DAD:
                    Int32 nScanType = (Int32)GetNumberFrom2ByteStream(bytesTemp, nOffset+2);
                    switch (nScanType)
                    {
                        case 0: Data.ScanType = LCSignalData.ScanTypes.Absorbance; break;
                        case 1: Data.ScanType = LCSignalData.ScanTypes.Background; break;
                        case 2: Data.ScanType = LCSignalData.ScanTypes.Intensity; break;
                        default: Data.ScanType = LCSignalData.ScanTypes.Unknown; break;
                    }
                    Double dScale = GetNumberFrom4ByteStream(bytesTemp, nOffset + 4);
                    // Scale is 1 divided by the 32-bit value. The zero fallback equals 1/2097152,
                    // the same value used as the fraction's denominator on the next line.
                    Data.Scale = CalculateFraction(1,dScale,  1,0.00000047683715820313);
                    Data.ScaleFraction = new LicopDataTypes.Fraction(1,(dScale==0) ? 2097152 : (int)dScale);
                    Data.AddNewDataScanDataInfo();
                    Data.ScanDataInfo.SetCommonParam(GetNumberFrom4ByteStream(bytesTemp, nOffset + 8), GetNumberFrom4ByteStream(bytesTemp, nOffset + 12), GetNumberFrom4ByteStream(bytesTemp, nOffset + 16));
                    // Byte arguments are read from fixed header offsets 23, 25 and 22.
                    Data.ScanDataInfo.SetDADParam((Int32)bytesTemp[nOffset + 23], (Int32)bytesTemp[nOffset + 25], (Int32)bytesTemp[nOffset + 22]);
                    Data.Count = (Int32)GetNumberFrom2ByteStream(bytesTemp, nOffset + 20);
                    SetPeakDetectorStatus(Data, bytesTemp[nOffset + 24]);
                    Data.DataType = LCSignalData.DataTypes.Int32;
                    break;
                case LCSignalData.ScanParamTypes.VWD:
                case LCSignalData.ScanParamTypes.Standard:
                case LCSignalData.ScanParamTypes.GenericJSON:
                    Data.DataType = GetSignalDataType(GetNumberFrom2ByteStream(bytesTemp, nOffset + 2));
                    Data.Count = (Int32)GetNumberFrom2ByteStream(bytesTemp, nOffset + 4);
                    // In this layout the divider comes before the multiplier: divider at +22,
                    // multiplier at +26.
                    aMultiplier = GetNumberFrom4ByteStream(bytesTemp, nOffset + 26);
                    aDivider = GetNumberFrom4ByteStream(bytesTemp, nOffset + 22);
                    Data.Scale = CalculateFraction(aMultiplier, aDivider, 1, 1);
                    Data.ScaleFraction = new LicopDataTypes.Fraction(aMultiplier, (aDivider == 0) ? 1 : aDivider);
                    Data.AddNewDataScanDataInfo();
                    minLambda = (Int32)CalculateFraction(GetNumberFrom4ByteStream(bytesTemp, nOffset + 6), GetNumberFrom4ByteStream(bytesTemp, nOffset + 10), 1000.0, 0);
                    lambdaStep = (Int32)CalculateFraction(GetNumberFrom4ByteStream(bytesTemp, nOffset + 14), GetNumberFrom4ByteStream(bytesTemp, nOffset + 18), 1000.0, 0);
                    // The upper wavelength is derived rather than read. For example, min 190, step
                    // 2 and 201 points give 190 + 200*2 = 590.
                    maxLambda = minLambda + ((Data.Count - 1) * lambdaStep); 
                    Data.ScanDataInfo.SetCommonParam(minLambda, maxLambda, lambdaStep);
                    if (Data.ScanParamType == LCSignalData.ScanParamTypes.VWD)
                    {
                        // The VWD value is the last 4 bytes of the header, so its position follows
                        // nSize.
                        Data.ScanDataInfo.SetVWDParam(GetNumberFrom4ByteStream(bytesTemp, nOffset + (nSize - 4)));
                    }
                    if( Data.ScanParamType == LCSignalData.ScanParamTypes.GenericJSON )
                    {
                        // JSON Part
                        var offset = 30;
                        try {
                            // The JSON section runs from header byte 30 up to the header's last
                            // byte. A parse error leaves the scan-info fields that were already
                            // set and does not stop the data points from being read.
                            ParseGenericJSONPart(Data,bytesTemp,nOffset+offset,nOffset+nSize-1);
                        } catch(Exception) { }
                    }
                    break;
                case LCSignalData.ScanParamTypes.Generic:
                    Data.DataType = GetSignalDataType(GetNumberFrom2ByteStream(bytesTemp, nOffset + 2));
                    Data.Count = (Int32)GetNumberFrom2ByteStream(bytesTemp, nOffset + 4);
                    break;
                default:
                    // Unknown scan parameter types return before the data points are read, so the
                    // record has no values.
                    return;
            }

            // Data points start right after the header, wherever its length places them.
            nOffset += nSize;
            AddNewDataPoints(Data, bytesTemp, nOffset, true);
        }

        /// <summary>
        /// Reads two NUL-terminated ASCII names (X then Y) from offset, then treats the bytes after
        /// the second terminator, up to but not including end, as one JSON string. If either name
        /// or the JSON is missing, no field is set. Each listed key that is missing or unreadable
        /// is set to 0.
        /// </summary>
        private void ParseGenericJSONPart(LCSignalData Data,byte[] bytesTemp,int offset,int end)
        {
            // first we get the XName and YName...
            int currentEnd = offset;
            List<string> unitStrings = new List<string>();
            // The loop stops after two names or at end. offset is then one past the second NUL,
            // which is where the JSON text starts.
            while (unitStrings.Count < 2 && offset <= end)
            {
                if (bytesTemp[offset] == 0)
                {
                    if (offset > currentEnd)
                    {
                        unitStrings.Add(Encoding.ASCII.GetString(bytesTemp, currentEnd, offset - currentEnd));
                        currentEnd = offset + 1;
                    }
                }
                offset++;
            }
            // from current offset we scan till the end and make a whole string...
            string jsonString = string.Empty;
            if( end > offset )
                jsonString = Encoding.ASCII.GetString(bytesTemp,offset,end - offset);
           
            if (unitStrings.Count != 2 || string.IsNullOrEmpty(jsonString))
                return;
            Data.ScanDataInfo.XName = unitStrings[0];
            Data.ScanDataInfo.YName = unitStrings[1];
            // Now parse the json per name value and based on its value we retrieve...
            int result = int.MinValue;
            // result is reused across calls but is read only when the parse succeeds, so a stale
            // value never leaks into another field.
            Data.ScanDataInfo.CurrentPeakWidth = TryParseJSONValueInt32(jsonString, "CurrentPeakWidth", ref result) ? result : 0;
            Data.ScanDataInfo.PeakDetPeakWidth = TryParseJSONValueInt32(jsonString, "pdpw", ref result) ? result : 0;
            Data.ScanDataInfo.TimeAcquireScan = TryParseJSONValueInt32(jsonString, "TimeAcquireScan", ref result) ? result : 0;
            Data.ScanDataInfo.SmoothControl = TryParseJSONValueInt32(jsonString, "Smooth", ref result) ? result : 0;
            Data.ScanDataInfo.ComplementaryWavelength = TryParseJSONValueInt32(jsonString, "CompWL", ref result) ? result : 0;
            Data.ScanDataInfo.SpectrumType = TryParseJSONValueInt32(jsonString, "SpecType", ref result) ? result : 0;
            Data.ScanDataInfo.SplineControl = TryParseJSONValueInt32(jsonString, "Spline", ref result) ? result : 0;
            Data.ScanDataInfo.SplineParam = TryParseJSONValueInt32(jsonString, "SplineParam", ref result) ? result : 0;
            Data.ScanDataInfo.CellType = TryParseJSONValueInt32(jsonString, "CellType", ref result) ? result : 0;
        }

        /// <summary>
        /// Finds the quoted key, takes the text after it up to the next comma, and strips braces,
        /// quotes, colons and whitespace. For example, in {"Smooth": 3, "Spline": 1} the key Smooth
        /// gives 3. Any exception or non-integer text returns false, and value is then left as
        /// TryParse sets it.
        /// </summary>
        public static bool TryParseJSONValueInt32( string json, string attribute,ref int value)
        {
            try
            {
                // The key is searched with its quotes, so "Spline" does not match inside
                // "SplineParam".
                var index = json.IndexOf("\""+attribute+"\"");
                if( index < 0)
                    return false;
                var subString = json.Substring(index + attribute.Length+2).Trim(new char[] { '\n', '\"', '\"',':','}'});
                var intString = subString.Split(new char[] { ',' })[0];
                intString = intString.Trim(new char[] { '{', '}', '\0' }).Trim();
                intString = intString.Trim(new char[] { '\"' });
                if (Int32.TryParse(intString,out value))
                    return true;
            } catch
            {
            }
            return false;
        }

        /// <summary>
        /// Reads Count points, each an 8-byte tick followed by a value. The tick becomes an
        /// analysis-relative time (run offset plus tick) and a run-relative time (tick only).
        /// Variant signals are read in sequence from a stream; all other types use a fixed packet
        /// size.
        /// </summary>
        private void AddNewDataPointsNonEquidistant(LCSignalData Data, byte[] bytesTemp, int nOffset)
        {
            // Returning on zero points also avoids dividing by Count in the packet-size formula
            // below.
            if (Data.Count == 0)
                return;

            if (Data.DataType != LCSignalData.DataTypes.VariantData )
            {
                // Packet size is the bytes per point minus the 8-byte tick. For example, 36 bytes
                // after the offset and 3 points give 12 per point, so each value has 4 bytes.
                int nPacketSize = ((bytesTemp.Length - nOffset) / Data.Count) - 8;
                for (int i = 0; i < Data.Count; i++)
                {
                    int currentoffset = nOffset + (i * (8 + nPacketSize));
                    long ticks = GetNumberFrom8ByteStream(bytesTemp, currentoffset);
                    double milliseconds = ((double)mRunOffsetTicks + ticks) * mdMillisecPerTick;
                    double dSingleRunMilliseconds = (double)ticks * mdMillisecPerTick;
                    object Value = null;
                    currentoffset += 8;
                    switch (Data.DataType)
                    {
                        case LCSignalData.DataTypes.Byte: Value = bytesTemp[currentoffset]; break;
                        case LCSignalData.DataTypes.Char: Value = (char)bytesTemp[currentoffset]; break;
                        case LCSignalData.DataTypes.UInt16: Value = (UInt16)GetNumberFrom2ByteStream(bytesTemp, currentoffset); break;
                        case LCSignalData.DataTypes.Int16: Value = (Int16)GetNumberFrom2ByteStream(bytesTemp, currentoffset); break;
                        case LCSignalData.DataTypes.Int32: Value = (Int32)GetNumberFrom4ByteStream(bytesTemp, currentoffset); break;
                        case LCSignalData.DataTypes.Int64: Value = (Int64)GetNumberFrom8ByteStream(bytesTemp, currentoffset); break;
                        case LCSignalData.DataTypes.UInt64: Value = (UInt64)GetNumberFrom8ByteStream(bytesTemp, currentoffset); break;
                        case LCSignalData.DataTypes.Double: Value = (Double)GetDoubleFrom8ByteStream(bytesTemp, currentoffset); break;
                        case LCSignalData.DataTypes.UInt32:
                        case LCSignalData.DataTypes.Float:
                        case LCSignalData.DataTypes.String:
                        case LCSignalData.DataTypes.Int32Array:
                            Value = new Object(); break;
                            
                        case LCSignalData.DataTypes.TimeTableRepeat:
                            Value = LCTimeTableRepeatDataPoint.CopyTTRepeatData(bytesTemp, currentoffset);
                            CopyChannelInfo((LCTimeTableRepeatDataPoint)Value);
                            break;
                        case LCSignalData.DataTypes.FractionData:
                            Value = LCFractionDataPoint.CopyFractionData(bytesTemp, currentoffset);
                            CopyChannelInfo((LCFractionDataPoint)Value);
                            break;
                        default:
                            Value = new LCComplexNonEquidistantSignalDataPoint();
                            CopyChannelInfo((LCComplexNonEquidistantSignalDataPoint)Value);
                            break;
                    }

                    // some datatypes are simple values (int) we dont store them in the binary blob in the 
                    //	C#-datastructure...
                    LCComplexNonEquidistantSignalDataPoint dataPoint = Value as LCComplexNonEquidistantSignalDataPoint;
                    // Only LCComplexNonEquidistantSignalDataPoint and its derived types get tick
                    // and time metadata; plain values are stored as they are.
                    if (dataPoint != null)
                    {
                        dataPoint.CopyDataPointMetaData(Data.DataTypeID, ticks, milliseconds, dSingleRunMilliseconds);
                        // Only the exact base type also copies the raw packet bytes, because
                        // derived types were already decoded by their own Copy methods.
                        if (Value.GetType() == typeof(LCComplexNonEquidistantSignalDataPoint))
                            dataPoint.CopyDataPointPacketData(bytesTemp, currentoffset, nPacketSize, Data.DataTypeID);
                    }
                    Data.AddNewDataPointNonEquidistant(Value);
                }
            } else
            {
                // Variant values have no fixed size, so a reader moves through the buffer.
                // ConvertDataToJSON consumes each value after its tick.
                MemoryStream st = new MemoryStream(bytesTemp, nOffset, (bytesTemp.Length - nOffset), false, false);
                BinaryReader reader = new BinaryReader(st);

                for (int i = 0; i < Data.Count; i++)
                {
                    // The tick bytes are reversed before BitConverter reads them.
                    long ticks = BitConverter.ToInt64(RevertBytes(reader.ReadBytes(8)),0);
                    double milliseconds = ((double)mRunOffsetTicks + ticks) * mdMillisecPerTick;
                    double dSingleRunMilliseconds = (double)ticks * mdMillisecPerTick;
                    LCVariantDataPoint newData = Data.SignalVariantInfo.ConvertDataToJSON(reader);
                    if( newData != null)
                    {
                        newData.CopyDataPointMetaData(Data.DataTypeID, ticks, milliseconds, dSingleRunMilliseconds);
                        CopyChannelInfo(newData);
                        Data.AddNewDataPointNonEquidistant(newData);
                    }
                }
            }
        }

        /// <summary>
        /// Codes 0 and 1 both map to RunIsOver; unlisted codes give Unknown.
        /// </summary>
        private void SetStopStatus(LCSignalData Data, int nStopStatus)
        {
            switch (nStopStatus)
            {
                case 0: Data.StopStatus = LCSignalData.StopStatusTypes.RunIsOver; break;
                case 1: Data.StopStatus = LCSignalData.StopStatusTypes.RunIsOver; break;
                case 2: Data.StopStatus = LCSignalData.StopStatusTypes.NoDataForMaxDelayTime; break;
                case 3: Data.StopStatus = LCSignalData.StopStatusTypes.SignalAttributeChanged; break;
                case 4: Data.StopStatus = LCSignalData.StopStatusTypes.StoppedByController; break;
                default: Data.StopStatus = LCSignalData.StopStatusTypes.Unknown; break;
            }
        }

        /// <summary>
        /// Reads the scale and unit block that follows the data type. Type 1 has a single divisor
        /// at +2. Type 3 and types 30000 and above have a divider at +0, a multiplier at +4, and up
        /// to 80 NUL-terminated ASCII unit bytes at +8. Type 29999 with variant data reads a
        /// structure description at +4. Other types leave scale and unit unchanged.
        /// </summary>
        private void CopySpecificSignalInfo(LCSignalData Data, byte[] bytesTemp, int nOffset)
        {
            if (Data.SignalInfoType == 1)
            {
                int nScale = GetNumberFrom4ByteStream(bytesTemp, nOffset + 2);
                Data.Scale = CalculateFraction(1, nScale, 1, 0.00000047683715820313);
                Data.ScaleFraction = new LicopDataTypes.Fraction(1, (nScale == 0) ? 2097152 : nScale);
            }
            else if ((Data.SignalInfoType == 3) || (Data.SignalInfoType >= 30000))
            {
                int aMultiplier = GetNumberFrom4ByteStream(bytesTemp, nOffset + 4);
                int aDivider = GetNumberFrom4ByteStream(bytesTemp, nOffset + 0);
                // For example, multiplier 1 and divider 1000 give a scale of 0.001. A zero divider
                // gives a scale of 1 and a fraction denominator of 1.
                Data.Scale = CalculateFraction(aMultiplier, aDivider, 1, 1);
                Data.ScaleFraction = new LicopDataTypes.Fraction(aMultiplier, (aDivider == 0) ? 1 : aDivider);

                StringBuilder sbSignalUnitName = new StringBuilder();
                for (int i = 0; i < 80; i++)
                {
                    if (bytesTemp[i + nOffset + 8] == 0)
                        break;
                    sbSignalUnitName.Append((char)bytesTemp[i + nOffset + 8]);
                }
                Data.SignalUnitName = sbSignalUnitName.ToString();
                
            } else if( (Data.SignalInfoType == 29999) && (Data.DataType == LCSignalData.DataTypes.VariantData) )
            {
                Data.Scale = 1.0;
                Data.ScaleFraction = new LicopDataTypes.Fraction(1,1);
                Data.SignalUnitName = "Var.";
                Data.SignalVariantInfo = VariantStrucInfo.CreateStructure(bytesTemp,nOffset+4);
            }
        }

        private void CopySpecificScanInfo(LCSignalData Data, byte[] bytesTemp, int nOffset)
        {
        }

        /// <summary>
        /// Returns scaling times numerator over denominator, or the given default when the
        /// denominator is zero. For example, (1, 4, 1000) gives 250.
        /// </summary>
        private double CalculateFraction(double dNumerator, double dDenominator, double dScaling, double dDefaultIfDenominatorEqualsZero)
        {
            double dFraction;
            if (dDenominator != 0)
                dFraction = dScaling * dNumerator / dDenominator;
            else
                dFraction = dDefaultIfDenominatorEqualsZero;
            return dFraction;
        }

        /// <summary>
        /// Caches a start record under its signal or "Scan" key, replacing any earlier entry, so
        /// later records for that signal can get its parameters back. Exceptions are swallowed, so
        /// a failed store only means nothing is restored later.
        /// </summary>
        protected void StoreDataStartSignalParams(LCSignalData Data)
        {
            try
            {
                String signalIDString = Data.SignalID.ToString();
                if (Data.IsScanRelatedRecord == true)
                    signalIDString = "Scan" + Data.SignalID.ToString();
                if (mCurrentSignalDescriptions.ContainsKey(signalIDString))
                    mCurrentSignalDescriptions.Remove(signalIDString);
                mCurrentSignalDescriptions.Add(signalIDString, Data);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the cached start parameters (interval, delay, data type, scale, unit, variant
        /// info and run ID) onto a later record of the same signal or scan. When nothing has been
        /// stored for that key the Hashtable returns null and Data is left as it is.
        /// </summary>
        protected void RestoreDataStartSignalParams(LCSignalData Data)
        {
            String signalIDString = Data.SignalID.ToString();
            if (Data.IsScanRelatedRecord == true)
                signalIDString = "Scan" + Data.SignalID.ToString();
            LCSignalData tempData = (LCSignalData)mCurrentSignalDescriptions[signalIDString];

            if (tempData != null)
            {
                Data.RunID = tempData.RunID;
                Data.IsEquidistant = tempData.IsEquidistant;
                Data.Interval = tempData.Interval;
                Data.IntervalFraction = tempData.IntervalFraction;
                Data.Delay = tempData.Delay;
                Data.DelayFraction = tempData.DelayFraction;
                Data.DataType = tempData.DataType;
                Data.DataTypeID = tempData.DataTypeID;
                Data.ScanParamType = tempData.ScanParamType;
                Data.Scale = tempData.Scale;
                Data.ScaleFraction = tempData.ScaleFraction;
                Data.SignalUnitName = tempData.SignalUnitName;
                Data.SignalVariantInfo = tempData.SignalVariantInfo;
            }
        }

        /// <summary>
        /// Appends one CSV line per value of a data record. The file is named by module type,
        /// serial, channel and signal ID, and gets the configured header text only when it is first
        /// created. All I/O errors are swallowed so that data handling continues.
        /// </summary>
        private void WriteLCTAPFile(LCSignalData Data, XmlNode Description)
        {
            // Start, stop and scan records are skipped, so only values are written.
            if ((Data.RecordType != LCSignalData.RecordTypes.Data) && (Data.RecordType != LCSignalData.RecordTypes.NonEquidistantData))
                return;

            try
            {
                string strFileName = mLCTapFileNameStart + "Signal." + Data.ModuleType + "." + Data.ModuleSerial + 
                    "." + Data.ChannelName + ".Sig." + Data.SignalID.ToString() + ".csv"; 
                foreach (XmlNode node in Description.ChildNodes)
                {
                    if (node.Name.Equals("Header"))
                    {
                        if (System.IO.File.Exists(strFileName) == false)
                        {
                            if ((node.FirstChild != null) &&
                                (string.IsNullOrEmpty(node.FirstChild.Value) == false))
                                System.IO.File.AppendAllText(strFileName, (node.FirstChild.Value + "\r\n"));
                        }
                    }
                }
                // Equidistant rows are the analysis time in seconds stepped by the interval. For
                // example, 2500 ms and a 500 ms interval give 2.5000, 3.0000, and so on, each with
                // the scaled value to five decimals.
                if (Data.IsEquidistant)
                {
                    double temp = Data.AnalysisTimeHighRes / 1000.0;
                    double tempInterval = Data.Interval / 1000.0;
                    foreach (double datapoint in Data.ScaledDataPoints)
                    {
                        System.IO.File.AppendAllText(strFileName, (temp.ToString("F4") + ", " + datapoint.ToString("F5") + "\r\n"));
                        temp += tempInterval;
                    }
                }
                else
                {                    
                    // Only variant points are written for non-equidistant signals; other value
                    // types produce no rows.
                    for (int i = 0; i < Data.NonEquidistantDataCount; i++)
                    {
                        double micros, millis;
                        
                        Object dataValue = Data.NonEquidistantData(i, out micros, out millis);
                        var variantDP = dataValue as LCVariantDataPoint;
                        if (variantDP != null)
                        {
                            System.Text.StringBuilder curDP = new System.Text.StringBuilder();
                            // The JSON is flattened by splitting on braces, brackets and commas,
                            // then keeping the text after each colon without quotes. For example,
                            // {"a":1,"b":"x"} becomes 1,x.
                            foreach (string str in variantDP.JSONString.Split(new char[] { '{', '}', '[', ']', ',' }))
                            {
                                string value = str.Trim();
                                var values = str.Split(new char[] { ':' });
                                if (values.Length > 1)
                                    value = values[1].Trim();
                                value = value.Trim(new char[] { '"' });
                                if (!string.IsNullOrEmpty(value))
                                {
                                    if (curDP.Length > 0)
                                        curDP.Append(",");
                                    curDP.Append(value);
                                }
                            }
                            System.IO.File.AppendAllText(strFileName, ((micros / 1000.0).ToString("F4") + ", " + curDP?.ToString() + "\r\n"));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        #endregion Methods

    }
}
