/*
 * Turns each record received on an RD channel into an LCSignalData, reading the record as text up
 * to its first control byte. The channel keeps run timing state across records: RUN, MON, SIM and
 * the subtract headers set the run start offset and interval, OFF clears them, and data records
 * are stamped with whatever state is current and numbered in arrival order. Fields are read at
 * fixed character positions, and the three characters at 3 to 5 choose the case.
 */
using System;
using System.Linq;
using System.Text;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.IO
{
   /// <summary>
   /// Decodes one RD record: RUN, OFF, MON and SIM headers set the run timing state, and every
   /// other record is a data record stamped with that state. A subtract header ("RD SUB", raw
   /// "RD RSB", high resolution "RD HSB", then the run time of its first point at 8 to 17, in
   /// microseconds for HSB, else milliseconds, negative before the run's start, and the interval
   /// at 20 to 25) starts a raw data stream: its "R" records are raw data records until an OFF
   /// or an error record ("RD ERR  " and the module's error code at 8 to 17). A level record
   /// ("R" and the signal letter, "LEV", count and values as a DEC data record) gives a signal's
   /// level.
   /// </summary>
   internal class LicopRDChannel : LicopBaseChannel
   {
      /// <summary>
      /// Run start from the latest header, copied into the RunTime of later level and data records;
      /// 0 after OFF.
      /// </summary>
      private long mRunStartTimeOffset;
      /// <summary>
      /// Sample interval in milliseconds: the six-character header field divided by ten. Example: a
      /// field of 000025 gives 2.5.
      /// </summary>
      private double mInterval;
      /// <summary>
      /// Number for the next data record; reset by OFF and the subtract headers, but not by RUN,
      /// MON or SIM.
      /// </summary>
      private int mRecordNumber;
      /// <summary>
      /// True from a subtract header to the next OFF or error record: raw records are then
      /// raw data records.
      /// </summary>
      private bool mSubtractStream;

      /******************************************************************************
      *                              Constructors
      * ***************************************************************************/
      public LicopRDChannel(ILicopChannel licopChannel, int nChannelID)
         : base(licopChannel, nChannelID, true)
      {
         // members
         mRunStartTimeOffset = 0;
         mInterval = 0;
         // mSubtractStream is not set here and starts false by default.
         mRecordNumber = 0;
      }

      /******************************************************************************
      *                             Protected methods
      *******************************************************************************/
      protected override LCBaseData ProcessData(object oData)
      {
         // cast to expected type
         byte[] rawData = (byte[])oData;

         // skip LICOP protocol
         StringBuilder strBuilder = new StringBuilder();
         // Each byte becomes the char with the same code, and copying stops at the first byte
         // below 0x20.
         for (int i = 0; i < rawData.Length && rawData[i] >= 0x20; i++)
         {
            strBuilder.Append((char)rawData[i]);
         }
         string strRecord = strBuilder.ToString();

         // return instance
         LCSignalData signalData = new LCSignalData();

         // copy channel information
         CopyChannelInfo(signalData);

         // set type
         signalData.DataType = LCSignalDataBase.DataTypes.Int32;
         // default not scan related data
         signalData.IsScanRelatedRecord = false;

         // decode type of data packet
         string strDecodedIdentifier = strRecord.Substring(3, 3);
         // A record shorter than six characters makes the Substring above throw before this switch
         // is reached.
         switch (strDecodedIdentifier)
         {
            case "RUN":
               signalData.RecordType = LCSignalDataBase.RecordTypes.RunStart;
               // Run start is read from the ten characters at 8 to 17, and the interval from the
               // six at 20 to 25.
               mRunStartTimeOffset = Convert.ToInt64(strRecord.Substring(8, 10));
               mInterval = Convert.ToDouble(strRecord.Substring(20, 6)) / 10.0; // unit is [ms]
               signalData.RunTimeHighRes = mRunStartTimeOffset;  // HR fix センサ生成時刻補正機能対応
               signalData.Interval = mInterval; // HR fix センサ生成時刻補正機能対応
               break;

            case "OFF":
               signalData.RecordType = LCSignalDataBase.RecordTypes.RunStop;
               signalData.StopStatus = LCSignalData.StopStatusTypes.RunIsOver;
               // OFF clears all run state and ends any subtract stream, and the RunStop record
               // itself carries the zeroed values.
               mRunStartTimeOffset = 0;
               mInterval = 0; // unit is [ms]
               mRecordNumber = 0;
               mSubtractStream = false;
               signalData.RunTimeHighRes = mRunStartTimeOffset;  // HR fix センサ生成時刻補正機能対応
               signalData.Interval = mInterval;                        // HR fix センサ生成時刻補正機能対応
               break;

            // MON and SIM read the same fields as RUN and differ only in record type.
            case "MON":
               signalData.RecordType = LCSignalDataBase.RecordTypes.LEOMonitor;
               mRunStartTimeOffset = Convert.ToInt64(strRecord.Substring(8, 10));
               mInterval = Convert.ToDouble(strRecord.Substring(20, 6)) / 10.0; // unit is [ms]
               signalData.RunTimeHighRes = mRunStartTimeOffset;  // HR fix センサ生成時刻補正機能対応
               signalData.Interval = mInterval; // HR fix センサ生成時刻補正機能対応
               break;

            case "SIM":
               signalData.RecordType = LCSignalDataBase.RecordTypes.LEOSimulation;
               mRunStartTimeOffset = Convert.ToInt64(strRecord.Substring(8, 10));
               mInterval = Convert.ToDouble(strRecord.Substring(20, 6)) / 10.0; // unit is [ms]
               signalData.RunTimeHighRes = mRunStartTimeOffset;  // HR fix センサ生成時刻補正機能対応
               signalData.Interval = mInterval; // HR fix センサ生成時刻補正機能対応
               break;

            case "SUB":
            case "RSB":
            case "HSB":
               signalData.RecordType = strDecodedIdentifier == "SUB" ? LCSignalDataBase.RecordTypes.SubtractSignal :
                  strDecodedIdentifier == "RSB" ? LCSignalDataBase.RecordTypes.RawSubtractSignal : LCSignalDataBase.RecordTypes.HighResSubtractSignal;
               // HSB times are divided by 1000, so every subtract header's run time ends up in
               // milliseconds. Example: an HSB field of 0000012345 gives 12.345, which rounds to
               // 12 for mRunStartTimeOffset and RunTime.
               signalData.RunTimeHighRes = Convert.ToInt64(strRecord.Substring(8, 10)) / (strDecodedIdentifier == "HSB" ? 1000.0 : 1.0);
               mRunStartTimeOffset = (long)Math.Round(signalData.RunTimeHighRes);
               mInterval = Convert.ToDouble(strRecord.Substring(20, 6)) / 10.0; // unit is [ms]
               // A subtract header restarts record numbering and opens the raw data stream.
               mRecordNumber = 0;
               mSubtractStream = true;
               signalData.RunTime = mRunStartTimeOffset;
               signalData.Interval = mInterval;
               break;

            case "ERR":
               signalData.RecordType = LCSignalDataBase.RecordTypes.Error;
               signalData.Count = 1;
               // The module's error code from 8 to 17 is the record's single data point.
               signalData.AddNewDataPoints(new long[] { Convert.ToInt64(strRecord.Substring(8, 10)) });
               mSubtractStream = false;
               break;

            case "LEV":
               signalData.RecordType = LCSignalDataBase.RecordTypes.LevelData;
               // The signal id is the letter at 1 counted from A, so "RB" gives 1; the count is
               // read from 7 to 10, and the values start at 12.
               signalData.SignalID = strRecord[1] - 'A';
               signalData.RunTime = mRunStartTimeOffset;
               signalData.Count = Convert.ToInt32(strRecord.Substring(7, 4));
               signalData.PacketFormatType = LCSignalDataBase.PacketFormatTypes.Dec;
               AddLeoRawDataPoints(signalData, rawData, strRecord, 12, false);
               break;

            default:
               // Any identifier not matched above is a data record, including the BIN, DEC and HEX
               // formats below and any unknown one.
               signalData.RecordType = LCSignalDataBase.RecordTypes.Data;
               signalData.RunTime = mRunStartTimeOffset;
               signalData.Interval = mInterval;
               signalData.RunTimeHighRes = mRunStartTimeOffset;  // HR fix センサ生成時刻補正機能対応
               // Post-increment, so the first data record after a reset is numbered 0.
               signalData.RecordNumber = mRecordNumber ++;
               signalData.Count = Convert.ToInt32(strRecord.Substring(7, 4));
               // The identifier sets the packet format; an unknown identifier still decodes as
               // data, with format Unknown.
               switch (strDecodedIdentifier)
               {
                  case "BIN":
                     signalData.PacketFormatType = LCSignalDataBase.PacketFormatTypes.Binary;
                     break;

                  case "DEC":
                     signalData.PacketFormatType = LCSignalDataBase.PacketFormatTypes.Dec;
                     break;

                  case "HEX":
                     signalData.PacketFormatType = LCSignalDataBase.PacketFormatTypes.Hex;
                     break;

                  default:
                     signalData.PacketFormatType = LCSignalDataBase.PacketFormatTypes.Unknown;
                     break;
               }

               // A leading R marks a raw signal record; any other first character is treated as
               // scan data.
               if (strRecord[0] == 'R') //raw data
               {
                  // signal ID
                  switch (strRecord[1])
                  {
                     // Letters A to Z set the raw signal id 0 to 25; for any other character
                     // SignalID is not assigned here and the signal type is marked unknown.
                     case 'A':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.A; //0
                        break;
                     case 'B':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.B; //1
                        break;
                     case 'C':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.C; //2
                        break;
                     case 'D':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.D; //3
                        break;
                     case 'E':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.E; //4
                        break;
                     case 'F':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.F; //5
                        break;
                     case 'G':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.G; //6
                        break;
                     case 'H':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.H; //7
                        break;
                     case 'I':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.I; //8
                        break;
                     case 'J':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.J; //9
                        break;
                     case 'K':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.K; //10
                        break;
                     case 'L':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.L; //11
                        break;
                     case 'M':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.M; //12
                        break;
                     case 'N':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.N; //13
                        break;
                     case 'O':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.O; //14
                        break;
                     case 'P':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.P; //15
                        break;
                     case 'Q':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.Q; //16
                        break;
                     case 'R':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.R; //17
                        break;
                     case 'S':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.S; //18
                        break;
                     case 'T':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.T; //19
                        break;
                     case 'U':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.U; //20
                        break;
                     case 'V':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.V; //21
                        break;
                     case 'W':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.W; //22
                        break;
                     case 'X':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.X; //23
                        break;
                     case 'Y':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.Y; //24
                        break;
                     case 'Z':
                        signalData.SignalID = (int)LCSignalData.LEORawDataID.Z; //25
                        break;
                     default:
                        signalData.IsKnownSignalType = false;
                        break;
                  }

                  // process data
                  AddLeoRawDataPoints(signalData, rawData, strRecord, 12, false);
                  // Inside a subtract stream the same record is reported as RawData instead of
                  // Data.
                  if (mSubtractStream)
                  {
                     signalData.RecordType = LCSignalDataBase.RecordTypes.RawData;
                  }
               }
               else // scan data
               {
                  // Scan records always use signal 0 and are flagged as scan related.
                  signalData.RecordType = LCSignalDataBase.RecordTypes.ScanData;
                  signalData.IsScanRelatedRecord = true;
                  signalData.SignalID = 0;

                  // scan type
                  switch (strRecord.Substring(0, 2))
                  {
                     // The first two characters set the scan type; any other pair gives Unknown
                     // and marks the signal type unknown.
                     case "SV":
                        signalData.ScanType = LCSignalData.ScanTypes.Variance;
                        break;

                     case "SL":
                        signalData.ScanType = LCSignalData.ScanTypes.Absorbance;
                        break;

                     case "IL":
                        signalData.ScanType = LCSignalData.ScanTypes.Intensity;
                        break;

                     default:
                        signalData.ScanType = LCSignalData.ScanTypes.Unknown;
                        signalData.IsKnownSignalType = false;
                        break;
                  }

                  // process data, first filter out gain indication records
                  if (strRecord[2] == ' ')
                  {
                     // Records with any other character at position 2 are returned with no data
                     // points added.
                     AddLeoRawDataPoints(signalData, rawData, strRecord, 12, true);
                  }
               }
               break;
         }

         return signalData;
      }
   }
}
