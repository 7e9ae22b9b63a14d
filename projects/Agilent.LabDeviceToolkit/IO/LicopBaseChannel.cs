using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Agilent.LabDeviceToolkit.IO.LicopDataTypes;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Class which builds a IO channel based on LICOP channel
    /// </summary>
    internal class LicopBaseChannel : IDisposable
    {
        protected readonly ILicopChannel mLicopChannel;

        private string mstrModuleType;
        private string mstrModuleSerial;
        private string mstrChannelName;
        private int mnModuleID;
        private int mnChannelID;
        private bool mbUseEvents;

        private object moLock; //!Object to synchronize event handler

        bool isDisposed = false;


        /// <summary>
        /// Constructs new channel class with the given LICOP channel
        /// </summary>
        /// <param name="LicopChannel">LICOP channel to be used in this class</param>
        public LicopBaseChannel(ILicopChannel LicopChannel, int nChannelID, bool bUseEvents)
        {
            mLicopChannel = LicopChannel;
            mstrModuleType = LicopChannel.ModuleType;
            mstrModuleSerial = LicopChannel.ModuleSerial;
            mstrChannelName = LicopChannel.ChannelName;
            mnModuleID = LicopChannel.ModuleID;
            mnChannelID = nChannelID;
            mbUseEvents = bUseEvents;

            moLock = new object(); //!Initialize the object used to synchronize each event handle

            // Subscribed in the constructor, so data can arrive before the derived constructor
            // finishes or before Open is called.
            mLicopChannel.DataReceived += new EventHandler<ChannelDataEventArgs>(LicopChannel_DataReceived);

        }

        /// <summary>
        /// Detaches from the LICOP channel and closes it
        /// </summary>
        void IDisposable.Dispose()
        {
            // Repeated Dispose calls are no-ops. Close runs before the flag is set, so Close's own
            // disposed check passes on the first call.
            if (isDisposed)
            {
                return;
            }

            // Unsubscribing with a new delegate instance still removes the handler, because
            // delegates compare by target and method.
            try
            {
                if (mLicopChannel != null)
                {
                    mLicopChannel.DataReceived -= new EventHandler<ChannelDataEventArgs>(LicopChannel_DataReceived);
                }
            }
            catch (Exception) { }

            Close();
            isDisposed = true;
        }

        /// <summary>
        /// Gets the ID of LC module
        /// </summary>
        public int ModuleID
        {
            get { return mnModuleID; }
        }

        /// <summary>
        /// Gets the type of LC module
        /// </summary>
        public string ModuleType
        {
            get { return mstrModuleType; }
        }

        /// <summary>
        /// Gets the serial number of LC module
        /// </summary>
        public string ModuleSerial
        {
            get { return mstrModuleSerial; }
        }

        public string ModuleTypeAndSerial
        {
            get { return String.Format("{0}:{1}", ModuleType, ModuleSerial); }
        }


        /// <summary>
        /// Gets the channel name of LC module
        /// </summary>
        public string ChannelName
        {
            get { return mstrChannelName; }
        }

        public int ChannelID
        {
            get { return mnChannelID; }
        }

        public string ChannelFullName
        {
            get
            {
                // Channel ID 0 is left out of the full name, so only non-zero IDs add a fourth
                // segment.
                if (mnChannelID == 0)
                    return String.Format("{0}:{1}:{2}", ModuleType, ModuleSerial, ChannelName);
                else
                    return String.Format("{0}:{1}:{2}:{3}", ModuleType, ModuleSerial, ChannelName, ChannelID);
            }
        }

        /// <summary>
        /// Gets if the channel is open
        /// </summary>
        public bool IsChannelOpened
        {
            get {

                EnsureNotDisposed();

                return mLicopChannel.IsOpened;
            }
        }


        public bool UseEvents
        {
            get { return mbUseEvents; }
            set { mbUseEvents = value; }
        }


        private void EnsureNotDisposed()
        {
            if (isDisposed)
            {
                throw new System.ObjectDisposedException(this.ToString());
            }
        }


        /// <summary>
        /// Writes data to the channel
        /// </summary>
        /// <param name="strBuffer">String to be written to the module</param>
        /// <param name="nTimeoutMillisec">Timeout in millisec</param>
        /// <returns>True if succeeded, otherwise false</returns>
        protected bool WriteChannel(string strBuffer, int nTimeoutMillisec)
        {
            EnsureNotDisposed();

            return mLicopChannel.Write(strBuffer, nTimeoutMillisec);
        }


        /// <summary>
        /// Writes binary data to the channel
        /// </summary>
        /// <param name="Buffer">Byte array contains data to be written to the channel</param>
        /// <param name="nTimeoutMillisec">Timeout in millisec</param>
        /// <returns>True if succeeded, otherwise false</returns>
        protected bool WriteChannelBinary(byte[] Buffer, int nTimeoutMillisec)
        {
            EnsureNotDisposed();

            return mLicopChannel.WriteBinary(Buffer, nTimeoutMillisec);
        }


        /// <summary>
        /// Reads character data from the channel
        /// </summary>
        /// <param name="strBuffer">String to be read from the module</param>
        /// <param name="nTimeoutMillisec">Timeout in millisec</param>
        /// <returns>True if succeeded, otherwise false</returns>
        protected bool ReadChannel(out string strBuffer, int nTimeoutMillisec)
        {
            EnsureNotDisposed();

            return mLicopChannel.Read(out strBuffer, nTimeoutMillisec);
        }

        /// <summary>
        /// Reads the binary data from the channel
        /// </summary>
        /// <param name="Buffer">Byte array to receive data</param>
        /// <param name="nTimeoutMillisec">Timeout in millisec</param>
        /// <returns>True if succeeded, otherwise false</returns>
        protected bool ReadChannelBinary(out byte[] Buffer, int nTimeoutMillisec)
        {
            EnsureNotDisposed();

            return mLicopChannel.ReadBinary(out Buffer, nTimeoutMillisec);
        }

        /// <summary>
        /// Opens the channel
        /// </summary>
        public virtual void Open()
        {
            EnsureNotDisposed();

            // The event mode is fixed when the channel opens. Changing UseEvents later takes
            // effect only on the next Open.
            mLicopChannel.Open(mbUseEvents);
        }

        /// <summary>
        /// Closes the channel
        /// </summary>
        public virtual void Close()
        {
            EnsureNotDisposed();

            mLicopChannel.Close();
        }

        /// <summary>
        /// Event Handler for data event
        /// </summary>
        public event EventHandler<ConnectEventArgs> DataReceived;

        /// <summary>
        /// Process the given data and generates the specialized data
        /// </summary>
        /// <param name="oData">The data to be processed</param>
        /// <returns>Processed data for each specialized LC channel</returns>
        protected virtual LCBaseData ProcessData(object oData)
        {
            return null;
        }

        /// <summary>
        /// Process the given data and generates the specialized data directly
        /// </summary>
        /// <param name="oData">The data to be processed</param>
        /// <returns>Processed data for each specialized LC channel</returns>
        internal LCBaseData ProcessDataDirectly(object oData)
        {
            return ProcessData(oData);
        }

        /// <summary>
        /// Handles data from LICOP, and call ProcessData to transform the data
        /// </summary>
        /// <param name="e">Data from LICOP</param>
        private void LicopChannel_DataReceived(object sender, ChannelDataEventArgs e)
        {
            // Serializes handling so ProcessData and the listeners never run at the same time for
            // one channel, even when data events arrive on several threads.
            lock (moLock)
            {
                LCBaseData DataReturn = null;

                //!The following is all the work needs to be finished by another class which derived this class

                try
                {
                    DataReturn = this.ProcessData(e.Data);
                }
                catch (Exception Ex)
                {
                    // Any parsing exception closes the channel first, then tells listeners through
                    // a ParsingIssue record. DataReturn stays null, so no data record follows.
                    IxteVexDevDrv.mTracer.WriteError(String.Format("Exception while parsing data received via Licop. Closing the channel {0}; {1}", ChannelFullName, Ex));

                    // If the channel is already disposed, Close throws ObjectDisposedException
                    // here. That exception is not caught inside this handler.
                    Close();
                    try
                    {
                        DataReceived?.Invoke(this, new ConnectEventArgs(
                            new LCCommunicationIssueData(this)
                            {
                                IssueType = LCCommunicationIssueData.CommunicationIssueType.ParsingIssue,
                                Parameter = String.Format("Exception while parsing data received on channel {0}. Channel will be closed!\r\n{1}", ChannelFullName, Ex)
                            }
                        ));
                    }
                    catch (Exception Ex2)
                    {
                        IxteVexDevDrv.mTracer.WriteError(String.Format("Exception while notifying about parsing exception! {0}", Ex2));
                    }
                }

                // A null result from ProcessData, such as the base class default, means nothing is
                // forwarded.
                if (DataReturn != null)
                {
                    try
                    {
                        DataReceived?.Invoke(this, new ConnectEventArgs(DataReturn));
                    }
                    catch (Exception Ex)
                    {
                        IxteVexDevDrv.mTracer.WriteError(String.Format("Exception while forwarding received data package: {0}", Ex));
                    }
                }
            }
        }

        protected int GetNumberFromByteStream(byte[] Data, int nStartIndex, int nLength)
        {
            return (int)LCBaseData.GetNumberFromByteStream(Data, nStartIndex, nLength);
        }

        protected short GetNumberFrom2ByteStream(byte[] Data, int nStartIndex)
        {
            return LCBaseData.GetNumberFrom2ByteStream(Data, nStartIndex);
        }

        protected int GetNumberFrom4ByteStream(byte[] Data, int nStartIndex)
        {
            return LCBaseData.GetNumberFrom4ByteStream(Data, nStartIndex);
        }

        protected long GetNumberFrom8ByteStream(byte[] Data, int nStartIndex)
        {
            return LCBaseData.GetNumberFrom8ByteStream(Data, nStartIndex);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]

        protected double GetDoubleFrom8ByteStream(byte[] Data, int startIndex)
        {
            return LCBaseData.GetDoubleFrom8ByteStream(Data, startIndex);
        }

        protected Fraction GetFractionFrom8ByteStream(IEnumerable<byte> data, int startIndex) => LCBaseData.GetFractionFrom8ByteStream(data, startIndex);

        /// <summary>
        /// Reverses the array in place and returns the same instance. The caller's array is
        /// changed. For odd lengths the middle byte stays where it is.
        /// </summary>
        protected byte[] RevertBytes(byte[] data)
        {
            //!Reverse the order of the bytes in the array
            for (int Index = 0; Index < data.Length / 2; Index++)
            {
                byte bytTemp = data[Index];
                data[Index] = data[data.Length - Index - 1];
                data[data.Length - Index - 1] = bytTemp;
            }

            return data;
        }


        protected void CopyChannelInfo(LCLabDeviceData Data)
        {
            Data.ModuleID = mnModuleID; //!This will be redundant if we have the module ID already
            Data.ModuleType = mstrModuleType;
            Data.ModuleSerial = mstrModuleSerial;
            Data.ChannelName = mstrChannelName;
            Data.ChannelID = mnChannelID;
        }

        /// <summary>
        /// Maps the peak detector codes from the instrument. Any code not listed, including 0, 8
        /// and 15, becomes Unknown.
        /// </summary>
        protected void SetPeakDetectorStatus(LCSignalData Data, int nPeakDetectorStatus)
        {
            switch (nPeakDetectorStatus)
            {
                case 4: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.InflectionPointUpslope1; break;
                case 5: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.InflectionPointUpslope2; break;
                case 6: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.InflectionPointDownslope1; break;
                case 7: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.InflectionPointDownslope2; break;
                case 9: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.BeginOfPeak; break;
                case 10: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.TopOfPeak; break;
                case 11: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.TopOfSmallPeak; break;
                case 12: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.Cance; break;
                case 13: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.Valley; break;
                case 14: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.EndOfPeak; break;
                case 16: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.ForceBaseline; break;
                case 80: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.Periodic; break;
                case 81: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.AllInPeak; break;
                default: Data.PeakDetStatus = LCSignalData.PeakDetStatusTypes.Unknown; break;
            }
        }

        /// <summary>
        /// Reads the optional 22-word scan header, then Count raw values, in the packet's binary,
        /// decimal or hex encoding. Any other format adds nothing.
        /// </summary>
        protected void AddLeoRawDataPoints(LCSignalData RawData, byte[] bytesData, string strData, int nOffset, bool bHandleScanData)
        {
            //!We need to handle CS files, have to parse the raw data special way
            switch (RawData.PacketFormatType)
            {
                case LCSignalDataBase.PacketFormatTypes.Binary:
                    if (bHandleScanData)
                    {
                        int[] ScanData = new int[22];
                        for (int Index = 0; Index < 22; Index++)
                        {
                            ScanData[Index] = GetNumberFrom4ByteStream(bytesData, nOffset + Index * 4);
                        }
                        AddLeoScanData(RawData, ScanData);

                        // Skips the whole header in 4-byte words: the count in ScanData[0] plus
                        // the count word itself. With ScanData[0] = 21 the raw values start 88
                        // bytes past nOffset. This uses the value as read, because AddLeoScanData
                        // only overwrites element 0 in the array after this line has run.
                        nOffset = nOffset + 4 + ScanData[0] * 4;
                    }

                    //!Add the array of data specially handled for binary format
                    long[] arrnRawValuesBinary = new long[RawData.Count];
                    for (int Index = 0; Index < RawData.Count; Index++)
                    {
                        arrnRawValuesBinary[Index] = GetNumberFrom4ByteStream(bytesData, nOffset + Index * 4);
                    }
                    RawData.AddNewDataPoints(arrnRawValuesBinary);
                    break;

                case LCSignalDataBase.PacketFormatTypes.Dec:
                    int DataOffset = 0;
                    // The split covers the whole rest of the string, so header fields and raw
                    // values share one index space. The header is always read from the first 22
                    // fields.
                    string[] arrstrData = strData.Substring(nOffset).Split(',');

                    if (bHandleScanData)
                    {
                        // A header always takes 22 fields, whatever ScanData[0] says. A packet
                        // with fewer fields throws IndexOutOfRangeException, which the data
                        // handler turns into a channel close.
                        int[] ScanData = new int[22];
                        for (int Index = 0; Index < 22; Index++)
                        {
                            ScanData[Index] = Convert.ToInt32(arrstrData[Index]);
                        }
                        AddLeoScanData(RawData, ScanData);

                        // Number of comma fields to skip before the raw values: the header length
                        // in ScanData[0] plus one for the count field itself.
                        DataOffset = ScanData[0] + 1;
                    }
                    //!Add the array of data specially handled for decimal format
                    if (arrstrData.Length == DataOffset + RawData.Count)
                    {
                        long[] arrnRawValues = new long[RawData.Count];

                        for (int Index = 0; Index < RawData.Count; Index++)
                        {
                            arrnRawValues[Index] = Convert.ToInt32(arrstrData[DataOffset + Index]);
                        }
                        RawData.AddNewDataPoints(arrnRawValues);
                    }
                    break;

                case LCSignalDataBase.PacketFormatTypes.Hex:
                    if (bHandleScanData)
                    {
                        int[] ScanData = new int[22];
                        for (int Index = 0; Index < 22; Index++)
                        {
                            // Each hex field is exactly 8 characters with no separator.
                            // Convert.ToInt32 with base 16 reads "FFFFFFFF" as -1, so values wrap
                            // into the signed range.
                            ScanData[Index] = Convert.ToInt32((strData.Substring(nOffset + Index * 8, 8)), 16);
                        }
                        AddLeoScanData(RawData, ScanData);

                        // The same header skip as the binary case, in 8-character hex words. With
                        // ScanData[0] = 21 the raw values start 176 characters past nOffset.
                        nOffset = nOffset + 8 + ScanData[0] * 8;
                    }
                    //!Add the array of data specially handled for hexadecimal format
                    long[] arrnRawValuesHex = new long[RawData.Count];
                    for (int Index = 0; Index < RawData.Count; Index++)
                    {
                        arrnRawValuesHex[Index] = Convert.ToInt32(strData.Substring(nOffset + Index * 8, 8), 16);
                    }
                    RawData.AddNewDataPoints(arrnRawValuesHex);
                    break;

                default:
                    break;
            }

            // Smoothing runs only after the raw points are added, and only when the scan header
            // set a smooth or spline control above zero.
            if (bHandleScanData && LC1100ModuleDefinitions.HasAttribute(RawData.ModuleType, LCAttributes.DataSmoothAndSpline))
            {
                if (RawData.ScanDataInfo != null && (RawData.ScanDataInfo.SmoothControl > 0 || RawData.ScanDataInfo.SplineControl > 0))
                {
                    FldSpectraDecompression.SmoothAndSplineFldSpectrum(RawData);
                }
            }
        }


        /// <summary>
        /// Adds new scan data to the given LCSignalData structure
        /// </summary>
        /// <param name="RawData">LCSignalData structure to add scan data</param>
        /// <param name="ScanDataHeader">Scan data header</param>
        protected void AddLeoScanData(LCSignalData RawData, int[] ScanDataHeader)
        {
            //!Add new scan data structure
            RawData.AddNewDataScanDataInfo();

            // Header word 1 is taken as seconds since 1970-01-01. The DateTime has Kind
            // Unspecified, so no time zone is applied.
            RawData.AnalysisStartTime = new DateTime(1970, 1, 1).AddSeconds(ScanDataHeader[1]); //!This is a raw timestamp, but it should be enough because no other information
                                                                                                  //!available in DISCOVERY mode
            RawData.AnalysisTime = ScanDataHeader[2];
            RawData.RunTime = ScanDataHeader[3];

            RawData.AnalysisTimeHighRes = ScanDataHeader[2];
            RawData.RunTimeHighRes = ScanDataHeader[3];
            // Count comes from the last header word. It sets how many raw values
            // AddLeoRawDataPoints reads after this call returns, so this call must come before
            // those reads.
            RawData.Count = ScanDataHeader[21];

            SetPeakDetectorStatus(RawData, ScanDataHeader[13]);

            // Last point of the scan axis, from its start and step. With start 190, step 2 and
            // Count 3 this gives 194. When Count is 0 the stop falls one step below the start.
            int StopValue = ScanDataHeader[5] + (RawData.Count - 1) * ScanDataHeader[6];
            RawData.ScanDataInfo.SetCommonParam(ScanDataHeader[5], StopValue, ScanDataHeader[6]);

            if (LC1100ModuleDefinitions.HasAttribute(RawData.ModuleType, LCAttributes.DataOldDADSpectrum))  //!CS/.CH DAD
            {
                RawData.Scale = 0.000000476837158203125;
                RawData.ScanDataInfo.SetDADParam(ScanDataHeader[14], ScanDataHeader[15], ScanDataHeader[16]);
            }
            else if (LC1100ModuleDefinitions.HasAttribute(RawData.ModuleType, LCAttributes.DataOldFLDSpectrum))  //!.CS/.CH FLD
            {
                // Overwrites the header length for this module family only. This happens after the
                // caller has already used ScanData[0] to skip the header, so here it does not move
                // the offset.
                ScanDataHeader[0] = 21;
                RawData.Scale = 0.0000059604644775390625;
                RawData.ScanDataInfo.SetFLDParam(ScanDataHeader[14], ScanDataHeader[15], ScanDataHeader[4],
                    ScanDataHeader[7], ScanDataHeader[8], ScanDataHeader[10],
                    ScanDataHeader[11], ScanDataHeader[12], ScanDataHeader[16],
                    ScanDataHeader[17], ScanDataHeader[19]);
            }
            else if (LC1100ModuleDefinitions.HasAttribute(RawData.ModuleType, LCAttributes.DataOldVWDSpectrum)) //CS .CH VWD
            {
                RawData.Scale = 0.00000005960464477539063;
                RawData.ScanDataInfo.SetVWDParam(ScanDataHeader[4]);
            }
        }

        /// <summary>
        /// Adds new raw scan data points to the given LCSignalData structure
        /// </summary>
        /// <param name="Data">LCSignalData structure to add raw scan data</param>
        /// <param name="bytesTemp">Binary array containing raw data</param>
        /// <param name="nOffset">Offset in the byte array</param>
        /// <param name="bEquidistant">True if equidistan flag is set, otherwise false</param>
        protected void AddNewDataPoints(LCSignalData Data, byte[] bytesTemp, int nOffset, bool bEquidistant)
        {
            // When the data is not equidistant, each value is followed by 8 more bytes. The stride
            // becomes the value size plus 8, so an Int32 stream steps 12 bytes per value.
            int nScanOffset = bEquidistant == true ? 0 : 8;

            switch (Data.DataType)
            {
                case LCSignalDataBase.DataTypes.Byte:
                case LCSignalDataBase.DataTypes.Char:
                case LCSignalDataBase.DataTypes.UInt16:
                case LCSignalDataBase.DataTypes.Int16:
                case LCSignalDataBase.DataTypes.Int32:
                case LCSignalDataBase.DataTypes.Int64:
                    long[] arrnValues = new long[Data.Count];

                    switch (Data.DataType)
                    {
                        case LCSignalDataBase.DataTypes.Byte:
                            for (int Index = 0; Index < Data.Count; Index++)
                            {
                                arrnValues[Index] = bytesTemp[nOffset + Index * (1 + nScanOffset)];
                            }
                            break;
                        case LCSignalDataBase.DataTypes.Char:
                            for (int Index = 0; Index < Data.Count; Index++)
                            {
                                arrnValues[Index] = (char)bytesTemp[nOffset + Index * (1 + nScanOffset)];
                            }
                            break;
                        case LCSignalDataBase.DataTypes.Int16:
                            for (int Index = 0; Index < Data.Count; Index++)
                            {
                                arrnValues[Index] = GetNumberFrom2ByteStream(bytesTemp, nOffset + Index * (2 + nScanOffset));
                            }
                            break;
                        // Uses the same 2-byte read as Int16, masked to 16 bits so values with the
                        // high bit set stay positive.
                        case LCSignalDataBase.DataTypes.UInt16:
                            for (int Index = 0; Index < Data.Count; Index++)
                            {
                                arrnValues[Index] = GetNumberFrom2ByteStream(bytesTemp, nOffset + Index * (2 + nScanOffset)) & 0xFFFF;
                            }
                            break;
                        case LCSignalDataBase.DataTypes.Int32:
                            for (int Index = 0; Index < Data.Count; Index++)
                            {
                                arrnValues[Index] = GetNumberFrom4ByteStream(bytesTemp, nOffset + Index * (4 + nScanOffset));
                            }
                            break;
                        case LCSignalDataBase.DataTypes.Int64:
                            for (int Index = 0; Index < Data.Count; Index++)
                            {
                                arrnValues[Index] = GetNumberFrom8ByteStream(bytesTemp, nOffset + Index * (8 + nScanOffset));
                            }
                            break;
                        // This label is never reached, because UInt32 is not among the outer case
                        // labels. Such data falls to the default branch and throws.
                        case LCSignalDataBase.DataTypes.UInt32:
                            //We don't support 32-bit unsigned integer right now
                            break;
                    }
                    Data.AddNewDataPoints(arrnValues);
                    break;
                case LCSignalDataBase.DataTypes.Double:
                    double[] arrdblValues = new double[Data.Count];

                    for (int Index = 0; Index < Data.Count; Index++)
                    {
                        arrdblValues[Index] = GetDoubleFrom8ByteStream(bytesTemp, nOffset + Index * (8 + nScanOffset));
                    }
                    Data.AddNewDataPoints(arrdblValues);
                    break;
                // Each entry is a 4-byte length followed by that many 4-byte values, and every
                // word uses the same stride. Data.Count is the number of arrays, not the number of
                // values. A length of 0 adds an empty array.
                case LCSignalDataBase.DataTypes.Int32Array:
                    int LocalOffset = 0;

                    for (int Index = 0; Index < Data.Count; Index++)
                    {
                        int LengthPerArray = GetNumberFrom4ByteStream(bytesTemp, nOffset + LocalOffset * (4 + nScanOffset));
                        LocalOffset++;

                        long[] InnerArrnValues = new long[LengthPerArray];
                        for (int IndexArray = 0; IndexArray < LengthPerArray; IndexArray++)
                        {
                            InnerArrnValues[IndexArray] = GetNumberFrom4ByteStream(bytesTemp, nOffset + LocalOffset * (4 + nScanOffset));
                            LocalOffset++;
                        }
                        Data.AddNewDataPoints(InnerArrnValues);
                    }
                    break;
                default:
                    //!This should never happen
                    throw new InvalidOperationException(String.Format("Unknown data type for SignalData {0}", Data.DataType));
            }
        }






    }

}
