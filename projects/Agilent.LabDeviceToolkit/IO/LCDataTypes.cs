using Agilent.LabDeviceToolkit.IO.LicopDataTypes;
using System;
using Agilent.LabDeviceToolkit.Common;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Agilent.LabDeviceToolkit.IO
{
    [Serializable]
    public abstract class LCUploadControlData : LCLabDeviceData
    {
        /// <summary>
        /// This get-only auto property can be assigned only in the constructor and stays private,
        /// so it appears only in ToString.
        /// </summary>
        string Info { get; }
        public string Payload { get; private set; }
        public LCUploadControlData(string info)
        {
            Info = info;
        }


        internal void Copy(byte[] data)
        {

            // Decodes the whole buffer as UTF-8; a null buffer throws.
            Payload = Encoding.UTF8.GetString(data, 0, data.Length);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            ToStringAddInfo(sb);
            return sb.ToString();
        }

        internal override void ToString(StringBuilder sb)
        {
            ToStringAddInfo(sb);
        }

        void ToStringAddInfo(StringBuilder sb)
        {
            base.ToString(sb);
            sb.Append(this.ModuleUniqueIdentifier);
            sb.Append(": ");
            sb.Append("ControlType: " + Info + "; Payload:" + Payload);
        }
    }

    [Serializable]
    public class LCUploadConfigData : LCUploadControlData
    {
        public LCUploadConfigData()
            : base("Config") // uploading config
        {
        }
    }
    [Serializable]
    public class LCUploadEndData : LCUploadControlData
    {
        public LCUploadEndData()
            : base("End") // finishing config
        {
        }
    }

    [Serializable]
    public class LCUploadData : LCLabDeviceData
    {
        public byte[] ByteData { get; private set; }

        internal void Copy(byte[] data)
        {
            // Keeps the caller's array without copying it, so later changes to that array show
            // here.
            ByteData = data;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            ToStringAddInfo(sb);
            return sb.ToString();

        }

        internal override void ToString(StringBuilder sb)
        {
            ToStringAddInfo(sb);
        }

        void ToStringAddInfo(StringBuilder sb)
        {
            base.ToString(sb);
            sb.Append(this.ModuleUniqueIdentifier);
            sb.Append(": ");
            sb.Append(string.Format("Data Length:{0}", ByteData == null ? 0 : ByteData.Length));
        }
    }

    public static class LicopDataTypeFactory
    {
        public static LCReplyData CreateReplyData(ChannelInfo info, string cmd, string unparsedReply)
        {
            var rep = new LCReplyData();
            rep.Command = cmd;
            // Channel info is copied before parsing, and a malformed reply throws after Command
            // and the channel fields are set.
            info.Copy(rep);
            rep.CopyReplyData(unparsedReply);
            return rep;
        }

        public static LCReplyData CreateReplyData(string cmd, string unparsedReply)
        {
            // Replies built this way carry zero IDs and null type, serial and channel name taken
            // from the fresh ChannelInfo.
            return CreateReplyData(new ChannelInfo(), cmd, unparsedReply);
        }
    }

    /// <summary>
    /// Base class for all Licop driver data structures. Used for multi-threaded tracing of driver functionality.
    /// </summary>
    [Serializable]
    public class LCBaseData : MarshalByRefObject
    {
        System.DateTime mCreatedData;
        
        /// <summary>
        /// Initializes a new instance of the "LCBaseData" class. Only used internally.
        /// </summary>
        public LCBaseData()
        {
            mCreatedData = System.DateTime.Now;
        }


        /// <summary>
        /// Gets or sets the date and time the data structure was generated.
        /// </summary>
        public System.DateTime CreatedData
        {
            get
            {
                return mCreatedData;
            }
            set
            {
                mCreatedData = value;
            }
        }
        
        /// <summary>
        /// Gets a string representation of the date-and-time the Data structure was created.
        /// This property is used by the ToString(int) function. 
        /// </summary>
        public string CreatedDataFmt
        {
            get
            {
                // Local time with millisecond precision and no time-zone offset.
                return mCreatedData.ToString("yyyy-MM-dd\'T\'HH:mm:ss.fff");
            }
        }

        /// <summary>
        /// Returns a deep copy
        /// </summary>
        public object Clone()
        {
            // Deep copy through binary serialization, so the runtime type and every referenced
            // object must be [Serializable].
            object clonedObject = null;
            using (MemoryStream memStream = new MemoryStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memStream, this);
                memStream.Position = 0;
                clonedObject = binaryFormatter.Deserialize(memStream);
                memStream.Close();
            }
            return clonedObject;
        }

        /// <summary>
        /// Returns an xml-serialized version of the data class instance
        /// </summary>
        public string LCDataXML
        {
            get
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    // XmlSerializer needs a parameterless constructor; a private one is enough.
                    XmlSerializer serializer = new XmlSerializer(this.GetType());
                    serializer.Serialize(memStream, this);
                    memStream.Position = 0;
                    return new StreamReader(memStream).ReadToEnd();
                }
            }
        }


        #region byte[] conversions to data types

        /// <summary>
        /// Reads up to 8 bytes big-endian into a long; a range past the array end or longer than 8
        /// throws DataMisalignedException.
        /// </summary>
        internal static long GetNumberFromByteStream(byte[] Data, int nStartIndex, int nLength)
        {
            if (nLength <= 8 && Data.Length >= (nStartIndex + nLength))
            {
                long Result = 0;

                for (int i = nStartIndex; i < nStartIndex + nLength; i++)
                {
                    // For example bytes 01 02 read with length 2 give 0x0102 = 258; bytes are
                    // unsigned, so a negative 2-byte value appears only after the cast to short.
                    Result = (Result << 8) + Data[i];
                }
                return Result;
            }
            else
                throw new System.DataMisalignedException();
        }

        internal static short GetNumberFrom2ByteStream(byte[] Data, int nStartIndex)
        {
            // The cast truncates to 16 bits, so 0xFFFF becomes -1.
            return (short)GetNumberFromByteStream(Data, nStartIndex, 2);
        }

        internal static int GetNumberFrom4ByteStream(byte[] Data, int nStartIndex)
        {
            return (int)GetNumberFromByteStream(Data, nStartIndex, 4);
        }

        internal static long GetNumberFrom8ByteStream(byte[] Data, int nStartIndex)
        {
            return GetNumberFromByteStream(Data, nStartIndex, 8);
        }

        internal static Fraction GetFractionFrom8ByteStream(IEnumerable<byte> data, int startIndex)
        {
            int numerator = (int) GetNumberFromByteStream(data.ToArray(), startIndex, 4);
            // The denominator follows the numerator in bytes 4..7; the byte sequence is copied to
            // an array once for each half.
            int denominator = (int)GetNumberFromByteStream(data.ToArray(), startIndex + 4, 4);
            return new Fraction(numerator, denominator);
        }

        internal static float GetFloatFrom4ByteStream(byte[] Data, int nStartIndex)
        {
            // The buffer is reversed because the stream is big-endian while BitConverter expects
            // little-endian, which holds on x86/x64 hosts.
            if (Data.Length >= nStartIndex + 4)
            {
                /* convert to little endian byte array */
                byte[] copyBuffer = new byte[4];
                for (int i = 0; i < 4; i++)
                    copyBuffer[i] = Data[nStartIndex + 3 - i];

                return BitConverter.ToSingle(copyBuffer, 0);
            }
            else
                throw new System.DataMisalignedException();
        }

        internal static double GetDoubleFrom8ByteStream(byte[] Data, int nStartIndex)
        {
            if (Data.Length >= nStartIndex + 8)
            {
                /* convert to little endian byte array */
                byte[] copyBuffer = new byte[8];
                for (int i = 0; i < 8; i++)
                    copyBuffer[i] = Data[nStartIndex + 7 - i];

                return BitConverter.ToDouble(copyBuffer, 0);
            }
            else
                throw new System.DataMisalignedException();
        }
        #endregion

        #region parameter helper functions

        /// <summary>
        /// Splits on commas, semicolons and whitespace controls (not spaces), keeping quoted runs
        /// whole; a negative or out-of-range index returns an empty string.
        /// </summary>
        public static string ParseParameterString(string strData, int nParamIndex)
        {
            // Outer quotes around the whole string are removed only when the index is above 0 and
            // no other quote is inside, so an index of 0 still sees them.
            if (nParamIndex > 0
                && strData.StartsWith("\"")
                && strData.EndsWith("\""))
            {
                string strDataTmp = strData.Substring(1, strData.Length - 2);

                if (!strDataTmp.Contains("\""))
                {
                    /* data contains global quotes ( > 0 ) and local quotes too ( = 0) together */

                    /* example:  3,0,1,\"HP1100 BINARY PUMP SL\" <- nParamIndex == 3; comparing "HP1100 BINARY PUMP SL" containing the three global outer quotes with the
                     thre local quotes around the string at the same time. */

                    /* as there is no local quote any more in that comparison, the following outer rule is appropriate */

                    strData = strDataTmp;
                }
            }
            // A token is either a run of characters that are not separators or quotes, or a
            // complete "..." run that may contain commas.
            Regex rx = new Regex(@"[^,;\t\n\v\f""]+|""[^""]*""");
            string strUnparsedParam = "";
            MatchCollection mc = rx.Matches(strData);

            // For example "3,0,1,\"X Y\"" with index 3 yields X Y, and index 4 yields "".
            if (0 <= nParamIndex && nParamIndex < mc.Count)
            {
                strUnparsedParam = mc[nParamIndex].Value;

                if (strUnparsedParam.StartsWith("\"")
                    && strUnparsedParam.EndsWith("\""))
                {
                    /* cut l/r quotes and return */
                    return strUnparsedParam.Substring(1, strUnparsedParam.Length - 2);
                }
                else
                    return strUnparsedParam;
            }
            else
                return "";
        }

        /// <summary>
        /// Parses a integer value from a string containing comma separated values that are related to 
        /// a command. The string typically is passed as an argument in a Lab Device Toolkits when
        /// the hardware module issues a reply to a hardware command.
        /// </summary>
        /// <param name="strData">A string containing comma separated values. Values may be double-quoted.</param>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as an integer or 0 if the string cannot be parsed.</returns>
        /// <remarks>
        /// The ParseParameterInt method tries to parse a certain value from a string, use this method
        /// if you are only interested in the value, not knowing its detailed string representation. The 
        /// string contains values separated by commas; values may be delimited by double-quotes, a 
        /// common double-quote start and end string may delimit the complete string.
        /// </remarks>
        /// <example>
        /// The string "2,\"Agilent Binary Pump SL\"" can be parsed for three values, using the
        /// ParseParamater... functions. The string is short representation for module type and
        /// module serial number given in module identification reply. Use the ParseParameterString 
        /// method also on a completely unquoted string.
        /// <code>
        /// // create an instance of the driver
        ///CultureInfo culture = new CultureInfo("en-US");
        ///IxteVexDevDrv ixteVexInstance = new IxteVexDevDrv();
        ///if (ixteVexInstance != null)
        ///{
        ///    LCReplyData lcReply = ixteVexInstance.CmdI();
        ///    ixteVexInstance.Close();
        ///
        ///    string strData = "2,\"Agilent Binary Pump SL\"";
        ///    Console.WriteLine(" Channel Index: {0}", LCBaseData.ParseParameterInt(strData, 0).ToString("F", culture));
        ///    Console.WriteLine(" Module Type  : {0}", LCBaseData.ParseParameterString(strData, 1));
        ///}
        /// </code>
        /// The example can be compiled using csc.exe <D:/Program Files/Agilent/LDTSDK/2.4/Bin/Agilent.Bio.LCCommon.LabDevices.dll>.
        /// </example>
        public static int ParseParameterInt(string strData, int nParamIndex)
        {
            string strParam = ParseParameterString(strData, nParamIndex);
            if (strParam != "")
            {
                CultureInfo cultHelper = new CultureInfo("en-US", false);
                // Parsing uses the invariant-style en-US culture so that module replies do not
                // depend on the host locale; a non-numeric value throws FormatException instead of
                // returning 0.
                return Convert.ToInt32(strParam, cultHelper);
            }
            return 0;
        }

        /// <summary>
        /// Parses a floating point value from a string containing comma separated values that are related to 
        /// a command. The string typically is passed as an argument in a Lab Device Toolkits when
        /// the hardware module issues a reply to a hardware command.
        /// </summary>
        /// <param name="strData">A string containing comma separated values. Values may be double-quoted.</param>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as floating point value or 0 if the string cannot be parsed.</returns>
        /// <remarks>
        /// 
        /// The ParseParameterString method tries to parse a certain value from a string, use this method
        /// if you are only interested in the value, not knowing its detailed string representation.
        /// The string contains values separated by commas; values may be delimited by double-quotes, a 
        /// common double-quote start and end string may delimit the complete string.
        /// </remarks>
        /// <see cref="ParseParameterDateTime"/>
        /// <see cref="ParseParameterInt"/>
        /// <see cref="ParseParameterString"/>
        public static double ParseParameterDouble(string strData, int nParamIndex)
        {
            string strParam = ParseParameterString(strData, nParamIndex);
            if (strParam != "")
            {
                CultureInfo cultHelper = new CultureInfo("en-US", false);
                // The en-US culture fixes the decimal point as "."; a value such as "1,5" would
                // already have been split at the comma.
                return Convert.ToDouble(strParam, cultHelper);
            }
            return 0;
        }
		
		/// <summary>
        /// Parses a seconds to utc value from a string containing comma separated values that are related to 
        /// a command. The string typically is passed as an argument in a Lab Device Toolkits when
        /// the hardware module issues a reply to a hardware command.
        /// </summary>
        /// <param name="strData">A string containing comma separated values. Values may be double-quoted.</param>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as a DateTime value or DateTime(1970,1,1) if the string cannot be parsed.</returns>
        /// <remarks>
        /// 
        /// The ParseParameterString method tries to parse a certain value from a string, use this method
        /// if you are only interested in the value, not knowing its detailed string representation.
        /// The string contains values separated by commas; values may be delimited by double-quotes, a 
        /// common double-quote start and end string may delimit the complete string.
        /// </remarks>
        public static DateTime ParseParameterDateTime(string strData, int nParamIndex)
        {
            // The value counts seconds after 1970-01-01 and is returned with an unspecified
            // DateTimeKind; a missing parameter gives the epoch itself, and a fractional part is
            // kept.
            return new DateTime(1970, 1, 1).AddSeconds(ParseParameterDouble(strData, nParamIndex));
        }

        #endregion

        internal virtual void ToString(StringBuilder sb)
        {
            sb.Append("");
        }

        /// <summary>
        /// Gets a string representation of the data structure.
        /// </summary>
        /// <returns>A string representation of the data structure.</returns>
        /// <remarks>This base class will only return an empty <see cref="T:System.String"/> object, the derived classes however will return a lot more useful information.</remarks>
        /// <seealso cref="ToString(int)"/>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// returns a string representation of the data structure with more verbose information
        /// </summary>
        /// <param name="nTraceLevel">
        /// value controlling the trace level of the string, valid values are: 
        ///  1 - return the creation time timestamp and the stringified data structure; 
        ///  2 - same as 1, but prefixed with the driver identification;
        ///  3 - same as 1, followed by an xml representation of the complete data structure;
        ///  any other value - return the stringified data structure only.
        ///  </param>
        /// <returns>
        /// The Stringified version of the data object.
        /// </returns>
        /// <remarks>We use a similar way as with the log4xxx lib to control the trace level</remarks>
        /// <example>
        /// The following example will use the Stringify trace levels to trace information about the device:
        /// <code>
    	///  using Agilent.LabDeviceToolkit.IO;
        ///  using Agilent.LabDeviceToolkit.IO.MS;
    	///  using System;
    	///  
        ///  public class Example
        ///  {
        ///      public static void Main()
        ///      {
        ///          // get access to the agilent LanDrv instance
        ///          IxteVexDevDrv agltLanDrv = new IxteVexDevDrv();
        ///          
        ///          if(null != agltLanDrv)
        ///          {
        ///              LCReplyData identification = agltLanDrv.CmdI();
        ///              Console.WriteLine(identification.ToString(1));
        ///              Console.WriteLine(identification.ToString(2));
        ///              Console.WriteLine(identification.ToString(3));
        ///              agltLanDrv.Close();
        ///          }
        ///      }
        ///  }
        /// </code>
        /// The example compiles with the following command line: <c>csc somefile.cs /reference:Agilent.LabDevices.LCCommon.dll</c>.
        /// Check the output for the different trace levels of the device identification.
        /// </example>        
        public string ToString(int nTraceLevel)
        {
            StringBuilder sb = new StringBuilder();
            switch (nTraceLevel)
            {
                case 1:
                    sb.Append(this.CreatedDataFmt);
                    sb.Append(", ");
                    // Each level calls the virtual ToString(StringBuilder) so the text for the
                    // derived type is appended.
                    ToString(sb);
                    break;
                case 2:
                    sb.Append("IxteVexDevDrv, ");
                    sb.Append(this.CreatedDataFmt);
                    sb.Append(", ");
                    ToString(sb);
                    break;
                case 3:
                    sb.Append(this.CreatedDataFmt);
                    sb.Append(", ");
                    ToString(sb);
                    sb.Append(System.Environment.NewLine);
                    sb.Append(this.LCDataXML);
                    break;
                default:
                    ToString(sb);
                    break;
            }
            return sb.ToString();
        }

    }

    /// <summary>
    /// Defines a LicopProtocol event and optional parameters
    /// </summary>
    [Serializable]
    public class LCProtocolData : LCBaseData
    {
        /// <summary>
	    /// Defines the different reasons for online protocol failures or notices.
	    /// </summary>
        public enum ProtocolEventType 
        {
            /// <summary>
            /// Unknown event type or not yet initialized.
            /// </summary>
		    Unknown,
            /// <summary>
            /// If the driver cannot receive a reply on time, it returns an event of this type.
            /// </summary>
		    ProtocolErrorTimeout,
            /// <summary>
            /// If the driver does not receive the requested ack ('RA' ...) after the last query, but rather
            /// something else, then this type of event is returned.
            /// </summary>
		    ProtocolErrorOutOfSync,
            /// <summary>
            /// If too many event handlers were registered on the driver unparsed notification, then this
            /// event is returned.
            /// </summary>
		    ProtocolErrorEventOverflow,
            /// <summary>
            /// If the driver runs out of TCP/IP buffers the driver cannot operate any longer, it aborts all 
            /// pending hardware activities and returns this type of event.
            /// </summary>
		    ProtocolErrorNoBuffers,
            /// <summary>
            /// If the driver encounters a TCP/IP socket error an event of this type is generated.
            /// </summary>
		    ProtocolErrorSocketFailed,
            /// <summary>
            /// If the driver encounters a yet unknown protocol issue this type of event is generated.
            /// </summary>
		    ProtocolErrorUnspecified,
            /// <summary>
            /// If the driver encounters a weird data transfer type from the module, this type of event is generated.
            /// </summary>
		    ProtocolErrorWrongSocket,
            /// <summary>
            /// If the connection to the instrument is lost, this type of event is generated.
            /// </summary>
		    ErrorDisconnect,
            /// <summary>
            /// If a module is connected to the LC system, this type of event is generated.
            /// </summary>
		    ConfigChangeNewModule,
            /// <summary>
            /// If a module is disconnected from the LC system, this type of event is generated.
            /// </summary>
		    ConfigChangeRemovedModule
	    }
        ProtocolEventType mEventType;
        string mstrParam;

        /// <summary>
        /// Initializes a new instance of the "LCProtocolData" class.
        /// </summary>
        public LCProtocolData()
        {
            mEventType = ProtocolEventType.Unknown;
            mstrParam = "";
        }

        /// <summary>
        /// Gets or sets the event type which triggered this protocol structure.
        /// </summary>
        public ProtocolEventType EventType 
        {
            get
            {
                return mEventType;
            }
            set
            {
                mEventType = value;
            }
        }

        /// <summary>
        /// Gets or sets an optional string parameter for the protocol events.
        /// </summary>
        public string Param
        {
            get
            {
                return mstrParam;
            }
            set
            {
                mstrParam = value;
            }
        }

	    /// <summary>
	    /// Converts the LCProtocolData to a printable string representation.
	    /// </summary>
	    /// <returns>A string describing the protocol event.</returns>
	    public override string ToString()
	    {
		    StringBuilder sb = new StringBuilder();
		    ToStringAddInfo(sb);
		    return sb.ToString();
	    }
	
	
	    /// <summary>
	    /// Converts the LCProtocolData to a printable string representation.
	    /// </summary>
	    /// <param name="sb">The string builder used for text generation</param>
	    internal override void ToString(StringBuilder sb)
	    {
		    ToStringAddInfo(sb);
	    }
	
	    /// <summary>
	    /// Generates printable information of the LCProtocolData object.
	    /// </summary>
	    /// <param name="sb">The string builder used for text generation</param>
	    void ToStringAddInfo(StringBuilder sb)
	    {
		    base.ToString(sb);
		    // base.ToString() is the empty string from LCBaseData, so the line adds nothing apart
		    // from the event type and parameter.
		    sb.Append(base.ToString());
		    sb.Append(mEventType);
		    // An empty parameter is omitted together with its separator; a null Param would throw
		    // here.
		    if (mstrParam.Length > 0)
		    {
			    sb.Append(", ");
			    sb.Append(mstrParam);
		    }
	    }

    }

    /// <summary>
    /// Base class for all data structures related to the LabDevices.
    /// </summary>
    [Serializable]
    public class LCLabDeviceData : LCBaseData, IAdditionalLabDeviceData
    {
        int mnModuleID;
        string mstrModuleType;
        string mstrModuleSerial;
        string mstrChannelName;
        int mnChannelID;
        
        /// <summary>
        /// Initializes a new instance of the "LCLabDeviceData" class.
        /// </summary>
        public LCLabDeviceData()
        {
            mnModuleID = 0;
	        mstrModuleType	 = "";
	        mstrModuleSerial = "";
            mstrChannelName = "";
	        mnChannelID      = 0;
        }

        /// <summary>
        /// Gets or sets the module id. The index of the module in a collection of connected modules.
        /// </summary>
        public int ModuleID 
        {
            get
            {
                return mnModuleID;
            }
            set
            {
                mnModuleID = value;
            }
        }

        /// <summary>
        /// Gets or sets the module type of the connected LabDevice module.
        /// </summary>
        public string ModuleType 
        {
            get
	        {
		        return mstrModuleType;
	        }
	        set
	        {
		        mstrModuleType = value;
	        }
        }
        /// <summary>
        /// Gets or sets the module serial of the connected LabDevice module.
        /// </summary>
        public string ModuleSerial
        {
	        get
	        {
		        return mstrModuleSerial;
	        }
	        set
	        {
                mstrModuleSerial = value;
            }
        }

        /// <summary>
        /// Gets the module type and serial of the connected LabDevice module.
        /// </summary>
        public string ModuleUniqueIdentifier
        {
            get
            {
                // 17 is only a starting capacity and does not limit the length of the identifier.
                StringBuilder label = new StringBuilder(17);
                label.Append(mstrModuleType);
                label.Append(":");
                label.Append(mstrModuleSerial);
                return label.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the channel name of the data block (like A, B, C, PDA); A,S,B,D for the 8-Channel-Mux.
        /// </summary>
        public string ChannelName
        {
            get
            {
                return mstrChannelName;
            }
            set
            {
                mstrChannelName = value;
            }
        }

        /// <summary>
        /// Gets or sets the channel id  of the data block (usually starting with 0) - Substance Selections.
        /// </summary>
        public int ChannelID 
        {
            get
            {
                return mnChannelID;
            }
            set
            {
                mnChannelID = value;
            }
        }

        internal override void ToString(StringBuilder sb)
        {
            ToStringAddInfo(sb);
        }

        /// <summary>
        /// Gets a printable string representation of the commands reply for the LC LabDevices.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            ToStringAddInfo(sb);
            return sb.ToString();
        }

        void ToStringAddInfo(StringBuilder sb)
        {
            base.ToString(sb);
            sb.Append('[');
            sb.Append(mstrModuleType);
            sb.Append(':');
            sb.Append(mstrModuleSerial);
            sb.Append(':');
            sb.Append(mstrChannelName);
            // Channel 0 is left out of the label, for example "[G1311A:DE123:A]" instead of
            // "[G1311A:DE123:A:0]".
            if (mnChannelID != 0)
            {
                sb.Append(':');
                sb.Append(mnChannelID.ToString());
            }
            sb.Append(']');
        }

    }

    /// <summary>
    /// This class is a simply container for data structures that are hold some raw binary data.
    /// </summary>
    [Serializable]
    public class LCUnparsedBinaryData : LCLabDeviceData
    {
        byte[] mabData;

        /// <summary>
        /// Initializes a new instance of the "LCUnparsedBinaryData" class.
        /// </summary>
        public LCUnparsedBinaryData()
        {
            mabData = null;
        }

        /// <summary>
        /// Returns byte[] object that contains the binary information
        /// </summary>
        public byte[] Data
        { 
	        get
            {
                return mabData;
            }
	        internal set
            {
                mabData = value;
            }
        }

        /// <summary>
        /// Generates a printable description of the data structure.
        /// </summary>
        /// <returns>
        /// A string describing the containing byte data.
        /// </returns>
	public override string ToString()
	{
            StringBuilder sb = new StringBuilder();
            ToString(sb);
            return sb.ToString();
	}

        /// <summary>
        /// Converts the Unparsed Binary Data to a printable string representation.
        /// </summary>
        /// <param name="sb">The string builder used for text generation</param>
        internal override void ToString(StringBuilder sb)
        {
            // base.ToString() produces the bracketed module label.
            sb.Append(base.ToString());
            sb.Append(": ");
            if (mabData == null)
            {
                sb.Append("no data");
            }
            else
            {
                sb.Append(mabData.Length.ToString());
                sb.Append(" bytes");
            }
        }
    }

    /// <summary>
    /// This class is a simply container for data structures that are hold some raw textual data.
    /// </summary>
    [Serializable]
    public class LCUnparsedStringData : LCLabDeviceData
    {
        string mstrData;
        /// <summary>
        /// Initializes a new instance of the "LCUnparsedStringData" class.
        /// </summary>
        public LCUnparsedStringData()
        {
            mstrData = "";
        }

        /// <summary>
        /// Gets or sets the string containing the information.
        /// </summary>
        public string Data
        { 
	        get
            {
                return mstrData;
            }
	        internal set
            {
                mstrData = value;
            }
        }

        /// <summary>
        /// Generates a printable description of the data structure.
        /// </summary>
        /// <returns>
        /// A string describing the containing string data.
        /// </returns>
	public override string ToString()
	{
            StringBuilder sb = new StringBuilder();
            ToString(sb);
            return sb.ToString();
	}

        /// <summary>
        /// Converts the Unparsed String Data to the string passed.
        /// </summary>
        /// <param name="sb">The string builder used for text generation</param>
        internal override void ToString(StringBuilder sb)
        {
            base.ToString(sb);
            sb.Append(": ");
            sb.Append(mstrData.Length.ToString());
            sb.Append(" bytes");
            // The text is quoted only under 80 characters so that trace lines stay short; the
            // length is given in characters and labelled "bytes".
            if (mstrData.Length < 80)
            {
                sb.Append(" - '");
                sb.Append(mstrData);
                sb.Append("'");
            }
        }

        /// <summary>
        /// Parses the parameter at ParameterIndex (zero-based) from the unparsed LC command reply string.
        /// </summary>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as floating point value or 0 if the string cannot be parsed.</returns>
        public double GetDoubleParam(int nParamIndex)
        {
            return ParseParameterDouble(mstrData, nParamIndex);
        }

        /// <summary>
        /// Parses parameter values into a string. 
        /// </summary>
        /// <param name="nParamIndex">A zero-based index of the value to be parsed from the string - 
        /// if its given, this function returns the parsed value from the data object as indicated
        /// by the number. If the index is higher than the number of unparsed parameters or less
        /// than 0, an empty string is returned.</param>
        /// <returns><see cref="System.String"/></returns>
        public string GetStringParam(int nParamIndex)
        {
            return ParseParameterString(mstrData, nParamIndex);
        }

        /// <summary>
        /// Parses the parameter at ParameterIndex (zero-based) from the unparsed LC command reply string.
        /// </summary>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as DateTime value or DateTime(1970,1,1) if the string cannot be parsed.</returns>
        public DateTime GetDateTimeParam(int nParamIndex)
        {
            return ParseParameterDateTime(mstrData, nParamIndex);
        }
    }

    /// <summary>
    /// This class is a simply container for data structures that are hold progress event
    /// information for a the download of a firmware upgrade.
    /// </summary>
    [Serializable]
    public class LCDownloadEventData : LCLabDeviceData
    {
        int nProgressPercentValue = 0;
        LCDownloadState downloadState = LCDownloadState.Unknown;
        string strMessage = "";

        private LCDownloadEventData()
        {
        }

        /// <summary>
        /// Bibop download states, representing single steps in the flash upgrade process on the module.
        /// </summary>
        public enum LCDownloadState
        {
            /// <summary>
            /// Unkown state or wrong initialization.
            /// </summary>
            Unknown,
            /// <summary>
            /// The module enters the phase of erasing its non-volatile memory to be ready for new firmware data.
            /// </summary>
            ErasingFlash,
            /// <summary>
            /// The module receives firmware data with single transaction until all data is transferred to the module.
            /// </summary>
            Programming,
            /// <summary>
            /// The module verifies the firmware integrity.
            /// </summary>
            Verifying,
            /// <summary>
            /// All steps where performed successfully. The module either starts to reboot subsequently
            /// or starts performing an additional download step to complete failing updates.
            /// </summary>
            Done,
            /// <summary>
            /// The download procedure failed.
            /// </summary>
            Error,
            /// <summary>
            /// The ERR values and FinishedProcedure come after Error, so code that compares states
            /// by numeric order has to take these values into account.
            /// </summary>
            ERRSyntaxError,
            ERRDownloadVerificationFailed,
            ERRFlashErasureFailed,
            ERRFlashWriteAccessFailed,
            ERRSelectedAddressInvalid,
            ERRFlashInfoBlockInvalid,
            ERRModuleTypeMismatch,
            ERRSWDoesNotSupportHWRequirements,
            ERRBibopConnectionFailure,
            ERRInternalError,
            FinishedProcedure
        }

        /// <summary>
        /// Initializes a new instance of the "LCDownloadEventData" class.
        /// </summary>
        /// <param name="_progressPercentValue">A <see cref="System.Int32"/> value in range 0..100, representing the progress state.</param>
        /// <param name="_downloadState">A <see cref="LCDownloadState"/> value representing the download step that has been entered.</param>
        /// <param name="_strMessage">A <see cref="System.String"/> containing a message (normally a named representation of the download state).</param>
        public LCDownloadEventData(int _progressPercentValue, LCDownloadState _downloadState, string _strMessage)
            : base()
        {
            nProgressPercentValue = _progressPercentValue;
            downloadState = _downloadState;
            strMessage = _strMessage;
        }

        /// <summary>
        /// Gets or sets the percent value "0..100), a <see cref="System.Int32"/> that characterizes download state of the current download procedure.
        /// </summary>
        public int ProgressPercentValue
        {
            get
            {
                return nProgressPercentValue;
            }
            set
            {
                nProgressPercentValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="LCDownloadState"/> value that characterizes download step the download procedure has entered.
        /// </summary>
        public LCDownloadState DownloadState
        {
            get
            {
                return downloadState;
            }
            set
            {
                downloadState = value;
            }
        }

        /// <summary>
        /// Gets or sets the string object containing textual information about the element the progress has entered.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> object. Typically a named representation appropriate for the the DownloadState
        /// property. If there is additional information however, the message text may be more informative.
        /// </value>
        public string Message
        {
            get
            {
                return strMessage;
            }
            set
            {
                strMessage = value;
            }
        }

        /// <summary>
        /// Generates a printable description of the data structure.
        /// </summary>
        /// <returns>
        /// A string describing the download progress.
        /// </returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            ToString(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Converts the download event data to a printable string representation.
        /// </summary>
        /// <param name="sb">The string builder used for text generation</param>
        internal override void ToString(StringBuilder sb)
        {
            base.ToString(sb);
            sb.Append(": ");
            sb.Append(downloadState.ToString());
            sb.Append(", '");
            sb.Append(strMessage);
            sb.Append("', ");
            sb.Append(nProgressPercentValue.ToString());
        }
    }

    /// <summary>
    /// Contains parsed version of the LicopDriver replies.
    /// </summary>
    [Serializable]
    public class LCReplyData : LCLabDeviceData
    {

        /// <summary>
        /// Reply types that can be returned by the driver. There may be other sources
        /// for hardware failure, like lost connections or failing plug-ins.
        /// </summary>
        public enum ReplyType
        {
            /// <summary>
            /// An accepted command, regardless of a notification of execution. Notifications
            /// are signalled on the <see cref="LCLabDeviceData"/> event. Accepted commands
            /// start with RA.
            /// </summary>
            ReplyAccepted,
            /// <summary>
            /// The command has been declined as illegal (significiant change from the default 
            /// behaviour, where commands were declined if illegal in the current module 
            /// context.
            /// </summary>
            ReplyError,
            /// <summary>
            /// The command has raised a timeout exception on the driver.
            /// </summary>
            ReplyTimeout,
            /// <summary>
            /// A command has been discarded by the driver (missing paramters) without
            /// input from the hardware.
            /// </summary>
            ReplyImpossible
        }
        ReplyType mType;
        string mstrCode;
        int mnCode;
        string mstrCodeDescription;
        string mstrCodeDescriptionLocalized;
        string mstrCommand;
        string mstrUnParsed;
        string mstrReply;
        string mstrReplyWithDoubleQuotes;
        string[] mastrMultiLineReply;
        LCLabDeviceData mAdditionalLabDeviceData;

        /// <summary>
        /// Initializes a new instance of the "LCReplyData" class.
        /// </summary>
        public LCReplyData()
        {
            mType = ReplyType.ReplyImpossible;
            mstrCode = "";
            mnCode = 0;
            mstrCodeDescription = "";
            mstrCodeDescriptionLocalized = "";
            mstrCommand = "";
            mstrUnParsed = "";
            mstrReply = "";
            mstrReplyWithDoubleQuotes = "";
            mAdditionalLabDeviceData = null;
        }

        /// <summary>
        /// Gets a value indicating whether the Reply type is Replyaccepted or not.
        /// </summary>
        public bool IsAcceptedCommand
        {
            get
            {
                return (this.Type == ReplyType.ReplyAccepted);
            }
        }

        /// <summary>
        /// Gets or sets the reply type that has been received from the (simulated) module.
        /// </summary>
        /// <value>
        /// A <see cref="ReplyType"/> value.
        /// </value>
        /// <remarks>
        /// Acceptance or rejection of a command depends on context, for example a 
        /// set operation in local conrol or standby. The type is used by instances
        /// of the <see cref="LCReplyData"/> class to document this information.
        /// </remarks>
        public ReplyType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        /// <summary>
        /// Gets or sets the representation of the reply code (should be an integer number with 3 or 4 digits).
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> object.
        /// </value>
        /// <remarks>
        /// Beside getter access to this information, there is a typed version of the code. To simplify the driver handling
        /// the internal code and description lookup is synchronized with the type-sensitive accessor methods.
        /// </remarks>
        public string Code
        {
            get
            {
                return mstrCode;
            }
            set
            {
                mstrCode = value;
            }
        }

        /// <summary>
        /// Gets or sets the integral version of the module reply, to make processing of state or error codes simpler.
        /// </summary>
        /// <value>
        /// A <see cref="System.Int32"/> value.
        /// </value>
        public int CodeNumber
        {
            get
            {
                return mnCode;
            }
            set
            {
                mnCode = value;
            }
        }

        /// <summary>
        /// Gets or sets the string typed error code description, normally English only.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> value, containing the module provided information about the code.
        /// </value>
        public string CodeDescription
        {
            get
            {
                return mstrCodeDescription;
            }
            set
            {
                mstrCodeDescription = value;
            }
        }

        /// <summary>
        /// Gets or sets the localized description of the code, extracted from English examples.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> value, containing an additional description of the code. The description
        /// works for EN, DE, JP and TW languages.
        /// </value>
        public string CodeDescriptionLocalized
        {
            get
            {
                return mstrCodeDescriptionLocalized;
            }
            set
            {
                mstrCodeDescriptionLocalized = value;
            }
        }

        /// <summary>
        /// Gets or sets a representation of the command that has been issued on the module.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> containing the command that has been issued.
        /// </value>
        public string Command
        {
            get
            {
                return mstrCommand;
            }
            set
            {
                mstrCommand = value;
            }
        }

        /// <summary>
        /// Gets or sets the reply string that comes with the command reply.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> containing the unparsed reply.
        /// </value>
        public string Reply
        {
            get
            {
                return mstrReply;
            }
            set
            {
                mstrReply = value;
            }
        }

        /// <summary>
        /// Gets or sets an unparsed string representation of the module reply. This string is used internally for 
        /// debugging purposes. It can also be useful for applications that need more information than normally 
        /// provided 
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> object. Normally parsed by hardware driver.
        /// </value>
        /// <remarks>
        /// Please note that this property must remain public so that the LCReplyData object
        /// can be serialized for network transport!
        /// </remarks>
        public string UnParsed
        {
            get
            {
                return mstrUnParsed;
            }
            set
            {
                mstrUnParsed = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that contains several lines of the reply string that have been provided by the command.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> array of reply strings that have been provided by the module.
        /// </value>
        public string[] MultiLineReply
        {
            get
            {
                return mastrMultiLineReply;
            }
            set
            {
                mastrMultiLineReply = value;
            }
        }

        /// <summary>
        /// Gets or sets the property that can raise additional event that are triggered by a hardware reply event.
        /// </summary>
        /// <value>
        /// A <see cref="Agilent.LabDeviceToolkit.IO.LCLabDeviceData"/> object .
        /// </value>
        /// <remarks>Use typecast to determined concrete type of the additional lab device data structure.</remarks>
        public LCLabDeviceData AdditionalLabDeviceData
        {
            get
            {
                return mAdditionalLabDeviceData;
            }
            set
            {
                mAdditionalLabDeviceData = value;
            }
        }

        /// <summary>
        /// Converts the LicopParsedReplyData to a printable string representation.
        /// </summary>
        /// <returns>A string describing the unparsed reply on the module for the command.</returns>
        /// <example>
        /// The following example demonstrates the use of the LCReplyData type to initiate the self test on a pump
        /// or isocratic solvent delivery system.
        /// <code>
        /// using IxteVex.Common.LabDevices;
        /// using System;
        /// 
        ///  public class Example
        ///  {
        ///      public static void Main()
        ///      {
        ///          IxteVexDevDrv ixteVexInstance = new IxteVexDevDrv();
        ///          if (ixteVexInstance != null)
        ///          {
        ///              Console.Write("Starting Pump Test...");
        ///              LCReplyData lcReply = ixteVexInstance.CmdSTest(-1,-1,-1);
        ///              Console.WriteLine("{0}", lcReply.ToString());
        ///              ixteVexInstance.Close();
        ///          }
        ///      }
        ///  }
        /// </code>
        /// The example can be compiled using <c>csc somefile.cs /reference:Agilent.LabDevices.LCCommon.dll</c>.
        /// </example>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            ToStringAddInfo(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Converts the LicopParsedReplyData to a printable string representation.
        /// </summary>
        /// <param name="sb">The string builder used for text generation</param>
        internal override void ToString(StringBuilder sb)
        {
            ToStringAddInfo(sb);
        }

        /// <summary>
        /// Add information about the parsed reply in a string builder
        /// </summary>
        /// <param name="sb"></param>
        void ToStringAddInfo(StringBuilder sb)
        {
            base.ToString(sb);
            // Control characters such as CR and LF are filtered out so that the trace stays on one
            // line.
            if (mstrUnParsed.Length > 0)
            {
                sb.Append(": ");
                char[] chars = mstrUnParsed.ToCharArray();
                foreach (char c in chars)
                {
                    if (c >= ' ')
                    {
                        sb.Append(c);
                    }
                }
            }
            else
            {
                sb.Append(": no reply on '");
                sb.Append(mstrCommand);
                sb.Append("', type = '");
                sb.Append(Type.ToString());
                sb.Append("'");
            }
            // A description is shown only for a nonzero code, so code 0 never prints one.
            if (mnCode != 0 && mstrCodeDescription.Length > 0)
            {
                sb.Append(" (\"");
                sb.Append(mstrCodeDescription);
                sb.Append("\")");
            }
            if (mAdditionalLabDeviceData != null) {
                sb.Append(" >>> ");
                // The nested data writes into the same builder, which puts its own bracketed
                // header after the marker.
                mAdditionalLabDeviceData.ToString(sb);
            }
        }

        /// <summary>
        /// Parses the parameter at the given index into a value of the requested type. 
        /// </summary>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as <typeparamref name="T"/>.</returns>
        public T GetParam<T>(int nParamIndex)
        {
            // Enums are read through their underlying integer type, so only enums backed by int,
            // uint, long or ulong are supported; byte- or short-backed enums throw.
            Type t = typeof(T);
            if (t.IsEnum)
            {
                Type underlyingType = Enum.GetUnderlyingType(t);
                switch (underlyingType)
                {
                    case Type x when x == typeof(int):
                        // Boxes the integer and unboxes it as T; this succeeds only because an
                        // enum unboxes from its exact underlying type.
                        return (T)(object)this.GetIntParam(nParamIndex);
                    case Type x when x == typeof(uint):
                        return (T)(object)this.GetUIntParam(nParamIndex);
                    case Type x when x == typeof(long):
                        return (T)(object)this.GetLongParam(nParamIndex);
                    case Type x when x == typeof(ulong):
                        return (T)(object)this.GetULongParam(nParamIndex);
                    default:
                        throw new InvalidCastException("Enum with underlying type " + underlyingType.Name + " not supported!");
                }
            }
            switch (t)
            {
                case Type x when x == typeof(double):
                    return (T)(object)this.GetDoubleParam(nParamIndex);
                case Type x when x == typeof(string):
                    return (T)(object)this.GetStringParam(nParamIndex);
                case Type x when x == typeof(int):
                    return (T)(object)this.GetIntParam(nParamIndex);
                case Type x when x == typeof(uint):
                    return (T)(object)this.GetUIntParam(nParamIndex);
                case Type x when x == typeof(long):
                    return (T)(object) this.GetLongParam(nParamIndex);
                case Type x when x == typeof(ulong):
                    return (T)(object) this.GetULongParam(nParamIndex);
                case Type x when x == typeof(DateTime):
                    return (T)(object) this.GetDateTimeParam(nParamIndex);
                case Type x when x == typeof(bool):
                    // A bool is read as an integer, where any nonzero value is true and an empty
                    // or missing parameter is false.
                    return (T)(object)(this.GetIntParam(nParamIndex) != 0);
                default:
                    // Other types such as float or short are rejected rather than converted.
                    throw new InvalidCastException($"Cannot cast to type {typeof(T)}"); 
            }
        }

        /// <summary>
        /// Parses the parameter at ParameterIndex (zero-based) from the unparsed LC command reply string.
        /// </summary>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as floating point value or 0 if the string cannot be parsed.</returns>
        public double GetDoubleParam(int nParamIndex) 
        {
            return ParseParameterDouble(mstrReplyWithDoubleQuotes, nParamIndex);
        }

        /// <summary>
        /// Parses parameter values into a string. 
        /// </summary>
        /// <param name="nParamIndex">A zero-based index of the value to be parsed from the string - 
        /// if its given, this function returns the parsed value from the data object as indicated
        /// by the number. If the index is higher than the number of unparsed parameters or less
        /// than 0, an empty string is returned.</param>
        /// <returns><see cref="System.String"/></returns>
        public string GetStringParam(int nParamIndex) 
        {
            return ParseParameterString(mstrReplyWithDoubleQuotes, nParamIndex); 
        }

        /// <summary>
        /// Parses the parameter at ParameterIndex (zero-based) from the unparsed LC command reply string.
        /// </summary>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as integer value or 0 if the string cannot be parsed.</returns>
        public int GetIntParam(int nParamIndex)
        {
            return ParseParameterInt(mstrReplyWithDoubleQuotes, nParamIndex);
        }

        /// <summary>
		/// Parses the parameter at ParameterIndex (zero-based) from the unparsed LC command reply string.
		/// </summary>
		/// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
		/// <returns>The parsed value as unsigned integer value or 0 if the string cannot be parsed.</returns>
		public uint GetUIntParam(int nParamIndex)
		{
			string strParam = ParseParameterString(mstrReplyWithDoubleQuotes, nParamIndex);
			if (strParam != "") 
			{				
                CultureInfo cultHelper = new CultureInfo("en-US", false);    
				return Convert.ToUInt32(strParam, cultHelper);
			}
			return 0;
		}
			
		/// <summary>
		/// Parses the parameter at ParameterIndex (zero-based) from the unparsed LC command reply string.
		/// </summary>
		/// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
		/// <returns>The parsed value as long integer value or 0 if the string cannot be parsed.</returns>
		public long GetLongParam(int nParamIndex)
		{
			string strParam = ParseParameterString(mstrReplyWithDoubleQuotes, nParamIndex);
			if (strParam != "") 
			{				
                CultureInfo cultHelper = new CultureInfo("en-US", false);    
				return Convert.ToInt64(strParam, cultHelper);
			}
			return 0;
		}

		/// <summary>
		/// Parses the parameter at ParameterIndex (zero-based) from the unparsed LC command reply string.
		/// </summary>
		/// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
		/// <returns>The parsed value as unsigned long integer value or 0 if the string cannot be parsed.</returns>
		public ulong GetULongParam(int nParamIndex)
		{
			string strParam = ParseParameterString(mstrReplyWithDoubleQuotes, nParamIndex);
			if (strParam != "") 
			{				
                CultureInfo cultHelper = new CultureInfo("en-US", false);    
				return Convert.ToUInt64(strParam, cultHelper);
			}
			return 0;
		}

        /// <summary>
        /// Parses the parameter at ParameterIndex (zero-based) from the unparsed LC command reply string.
        /// </summary>
        /// <param name="nParamIndex">The zero-based index of the value to be parsed from the string.</param>
        /// <returns>The parsed value as DateTime value or DateTime(1970,1,1) if the string cannot be parsed.</returns>
        public DateTime GetDateTimeParam(int nParamIndex)
        {
            return ParseParameterDateTime(mstrReplyWithDoubleQuotes, nParamIndex);
        }



        /// <summary>
        /// Export parameters from replies that contain " ;" as delimiter  to seperate LCReplyData instances
        /// </summary>
        /// <returns>
        /// A list of LCReplyData instances that copy some of the important property fields (like ChannelInfo)
        /// from the original LCReplyData, but split the parameters into valid LCReplyData objects that
        /// can be used with the DataHandleing and TraceData notifications and other handlings.
        /// 
        /// The returned objects have a reply that starts with "RA 00000 ...", so the first parameter
        /// has always index 0.
        /// </returns>
        public List<LCReplyData> ExpandRepliesFromMultiline()
        {
            List<LCReplyData> newList = new List<LCReplyData>();
            // Needs at least a type, a code and a parameter part; a reply without parameters
            // returns an empty list.
            string[] parts = this.UnParsed.Split(new[] { ' ' }, 3);
            if (parts.Length > 2)
            {
                string[] multiline = SplitMultiline(parts[2]);
                for (int i = 0; i < multiline.Length; i++)
                {
                    LCReplyData copy = new LCReplyData();
                    copy.ModuleID = this.ModuleID;
                    copy.ModuleType = this.ModuleType;
                    copy.ModuleSerial = this.ModuleSerial;
                    copy.ChannelName = this.ChannelName;
                    copy.ChannelID = this.ChannelID;
                    // Only the last entry keeps the original type and code together with the code
                    // descriptions; every earlier entry is made into an accepted reply.
                    if (i == multiline.Length - 1)
                    {
                        copy.CopyReplyData(parts[0] + " " + parts[1] + " " + multiline[i]);
                        // wie Licop-Antwort für einzelnen Wert bis auf obige Änderung
                        // ist die Code-Beschreibung die gleiche, auch für den zweiten Abschnitt
                        copy.CodeDescription = this.CodeDescription;
                        copy.CodeDescriptionLocalized = this.CodeDescriptionLocalized;
                    }
                    else
                    {
                        // The zero code keeps the width of the original code, four or five digits,
                        // so the copies follow the same reply layout.
                        if (parts[1].Length == 4)
                        {
                            // CopyReplyData strips everything up to the first space of each entry,
                            // so an entry's leading token is dropped here as well.
                            copy.CopyReplyData("RA 0000 " + multiline[i]);
                        }
                        else
                        {
                            copy.CopyReplyData("RA 00000 " + multiline[i]);
                        }
                    }
                    newList.Add(copy);
                }
            }
            return newList;
        }

        /// <summary>
        /// Sets the reply string.
        /// </summary>
        /// <param name="strReply">The reply string</param>
        internal void CopyReplyData(string strReply)
        {
            // Parses a reply of the form "<RA|other> <code> <params>" into type, code and
            // parameters; the split stops at three parts so that spaces inside the parameters stay
            // intact.
            UnParsed = strReply;
            // A reply without a space yields a single part, and parts[1] below then throws
            // IndexOutOfRangeException.
            string[] parts = strReply.Split(new char[] { ' ' }, 3);
            if (parts[0] == "RA")
            {
                Type = ReplyType.ReplyAccepted;
            }
            else
            {
                // Any prefix other than "RA" counts as an error reply; ReplyTimeout and
                // ReplyImpossible are never set here.
                Type = ReplyType.ReplyError;
            }
            Code = parts[1];
            // The code must be a plain integer; a non-numeric code throws FormatException, so Code
            // is already assigned when the parse fails.
            CodeNumber = Convert.ToInt32(Code);
            if (parts.Length > 2)
            {
                // Splits on semicolons outside double quotes; for example "1,2;\"a;b\"" gives the
                // two entries "1,2" and "\"a;b\"".
                string[] multiline = SplitMultiline(parts[2]);
                MultiLineReply = new string[multiline.Length];

                // RA Message part: will match \"HP1100 BINARY PUMP ...\"
                // see http://msdn.microsoft.com/en-us/library/az24scfc.aspx for help with regular expressions
                for (int i = 0; i < multiline.Length; i++)
                {
                    // Everything up to the first space of each entry is dropped, and an entry with
                    // no space is skipped, which leaves its MultiLineReply slot null.
                    int index = multiline[i].IndexOf(' ');
                    if (index >= 0)
                    {
                        string strReplyAfterReplyCode = multiline[i].Substring(index);
                        strReplyAfterReplyCode = strReplyAfterReplyCode.Trim(' ');

                        /* for debugging purposes and SetRecordingTimes */
                        if (i == 0)
                        {
                            // The text is kept with its quotes so that the ParseParameter helpers
                            // can still tell quoted values from unquoted ones.
                            mstrReplyWithDoubleQuotes = strReplyAfterReplyCode;
                        }
                        else
                        {
                            mstrReplyWithDoubleQuotes = mstrReplyWithDoubleQuotes + ";" + strReplyAfterReplyCode;
                        }

                        // Only one enclosing pair of quotes is removed for Reply; any inner quotes
                        // stay as they are.
                        if (strReplyAfterReplyCode.StartsWith("\"")
                            && strReplyAfterReplyCode.EndsWith("\""))
                        {
                            strReplyAfterReplyCode = strReplyAfterReplyCode.Substring(1, strReplyAfterReplyCode.Length - 2);
                        }


                        if (i == 0)
                        {
                            Reply = strReplyAfterReplyCode;
                        }
                        else
                        {
                            Reply = Reply + ";" + strReplyAfterReplyCode;
                        }

                        MultiLineReply[i] = strReplyAfterReplyCode;
                    }
                } // end of RA message part
            }
            else
            {
                // With no parameter part, Reply is empty and MultiLineReply holds a single empty
                // string instead of being left null.
                Reply = "";
                MultiLineReply = new string[] { "" };
            }
        }

        /// <summary>
        /// Quotes toggle a flag, so a semicolon inside an odd number of quotes never splits; an
        /// unbalanced quote keeps the rest of the text in one entry.
        /// </summary>
        private static string[] SplitMultiline(string strReplyAfterReplyCode)
        {
            var strings = new List<string>();
            var current = "";
            var quote = false;
            foreach (var c in strReplyAfterReplyCode)
            {
                if (c == ';' && !quote)
                {
                    strings.Add(current);
                    current = "";
                }
                else
                {
                    if (c == '"')
                    {
                        quote = !quote;
                    }

                    current += c;
                }
            }

            // A trailing semicolon adds no empty final entry, but a leading semicolon or a doubled
            // ";;" does add an empty one.
            if (!String.IsNullOrEmpty(current))
            {
                strings.Add(current);
            }

            return strings.ToArray();
        }
    }
}
