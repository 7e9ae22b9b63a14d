/*
 * Decodes binary signal packets into LCSignalData records, one per ProcessData call. Each packet
 * opens with a 12-byte header: record number, message type, message length and time in seconds
 * since 1970. The message type picks the payload layout. A signal-start packet stores its
 * parameters per signal ID in five hashtables, and later data packets for that ID restore them, so
 * data points are only decoded after the start packet for their signal has been processed.
 */
using System;
using System.Collections;
namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// This class abstracts the lc signal data channel
	/// </summary>
	class LicopCDChannel : LicopBaseChannel  
	{
		/// <summary>
		/// The five tables are keyed by signal ID and written and removed together by
		/// StoreDataStartSignalParams, so a key in mAnalyseTime implies the same key in the other
		/// four.
		/// </summary>
		Hashtable mTimeInterval;
		Hashtable mDataScale;
		Hashtable mRuntime;
		Hashtable mAnalyseTime;
		Hashtable mDataType;
		public LicopCDChannel(ILicopChannel licopChannel,int nChannelID):base(licopChannel,nChannelID,true)
		{
			mTimeInterval = new Hashtable();
			mDataScale = new Hashtable();
			mRuntime = new Hashtable();
			mAnalyseTime =new Hashtable();
			mDataType = new Hashtable();
		}
		#region Common Methods
		protected override LCBaseData ProcessData(object oData)
        {
			LCSignalData lcData = new LCSignalData();
			
			CopyChannelInfo(lcData);
			lcData.PacketFormatType = LCSignalDataBase.PacketFormatTypes.Binary;
			
			byte[] bytesTemp = (byte[])oData;

			// Packets shorter than the 12-byte header yield a record with only the channel info
			// and the binary format set.
			if(bytesTemp.Length>=12)
			{
				lcData.RecordNumber = GetNumberFromByteStream(bytesTemp,0,4);
				int nMessageType = GetNumberFromByteStream(bytesTemp,4,2);
				int nMessageLength = GetNumberFromByteStream(bytesTemp,6,2);
				// The header time is whole seconds after 1970-01-01, so a value of 60 gives
				// 00:01:00 on that day.
				lcData.Time = (new DateTime(1970,1,1)).AddSeconds(GetNumberFromByteStream(bytesTemp,8,4));

				switch(nMessageType)
				{
					case 1://StartSignal
					{
						lcData.RecordType = LCSignalDataBase.RecordTypes.SignalStart;
						
						// The start fields end with the user info at bytes 42..49, so 50 bytes are
						// the least this layout is read from, and the message length must also
						// read exactly 58.
						if(nMessageLength == 58 && bytesTemp.Length >= 50)
						{
							lcData.SignalID = GetNumberFromByteStream(bytesTemp,12,2);
							lcData.AnalysisTime = GetNumberFromByteStream(bytesTemp,16,4);
							lcData.RunTime = GetNumberFromByteStream(bytesTemp,20,4);
							// Interval and scale each come as a 4-byte numerator over a 4-byte
							// denominator, e.g. 1 over 10 gives 0.1.
							lcData.Interval = (double)GetNumberFromByteStream(bytesTemp,24,4)/GetNumberFromByteStream(bytesTemp,28,4);
							lcData.Scale = (double)GetNumberFromByteStream(bytesTemp,32,4)/GetNumberFromByteStream(bytesTemp,36,4);

							switch(GetNumberFromByteStream(bytesTemp,40,2))
							{
								case 1:
									lcData.DataType = LCSignalDataBase.DataTypes.Int32;
									break;
								case 2:
									lcData.DataType = LCSignalDataBase.DataTypes.Int16;
									break;
								case 3:
									lcData.DataType = LCSignalDataBase.DataTypes.UInt16;
									break;
								default:
									lcData.DataType = LCSignalDataBase.DataTypes.Unknown;
									break;
							}
							// Saving here lets RestoreDataStartSignalParams give later data
							// packets this interval, scale and data type.
							StoreDataStartSignalParams(lcData);
							CopyUserInfo(lcData,bytesTemp,42);
						}
					}break;
					case 2://Data
					{
						lcData.RecordType = LCSignalDataBase.RecordTypes.Data;
						if(bytesTemp.Length>=18)
						{
							lcData.SignalID = GetNumberFromByteStream(bytesTemp,12,2);
							lcData.DataRecordNumber = GetNumberFromByteStream(bytesTemp,14,2);
							lcData.Count = GetNumberFromByteStream(bytesTemp,16,2);
							RestoreDataStartSignalParams(lcData);
							// Int32 points take 4 bytes, while Int16, UInt16 and Unknown take 2.
							int nPointSize = (lcData.DataType == LCSignalDataBase.DataTypes.Int32) ? 4 : 2;
							int nAvailable = (bytesTemp.Length-18)/nPointSize;
							// The declared count is clamped to what the buffer holds: a 26-byte
							// Int16 packet has (26-18)/2 = 4 points, so a count of 10 becomes 4.
							if(lcData.Count > nAvailable)
								lcData.Count = nAvailable;
							// Without a stored start the data type stays Unknown and the points
							// cannot be read, so the record comes without them.
							if(lcData.DataType != LCSignalDataBase.DataTypes.Unknown)
								AddNewDataPoints(lcData,bytesTemp,18,true);
						}
					}break;
					case 3://StopSignal
					{
						lcData.RecordType = LCSignalDataBase.RecordTypes.SignalStop;
						if(bytesTemp.Length>=14)
							lcData.SignalID = GetNumberFromByteStream(bytesTemp,12,2);

						// Packets too short to hold the status word at byte 40 use code 0 and so
						// get Unknown.
						switch(bytesTemp.Length>=42 ? GetNumberFromByteStream(bytesTemp,40,2) : 0)
						{
							case 1:
								lcData.StopStatus = LCSignalData.StopStatusTypes.RunIsOver;
								break;
							case 2:
								lcData.StopStatus = LCSignalData.StopStatusTypes.RunWasStopped;
								break;
							case 3:
								lcData.StopStatus = LCSignalData.StopStatusTypes.RunWasToShort;
								break;
							case 4:
								lcData.StopStatus = LCSignalData.StopStatusTypes.DataNoFreeRecord;
								break;
							case 5:
								lcData.StopStatus = LCSignalData.StopStatusTypes.SignalAttributeChanged;
								break;
							case 6:
								lcData.StopStatus = LCSignalData.StopStatusTypes.StoppedByController;
								break;
							case 7:
								lcData.StopStatus = LCSignalData.StopStatusTypes.SignalGone;
								break;
							default:
								lcData.StopStatus = LCSignalData.StopStatusTypes.Unknown;
								break;
						}
					}break;
					case 4://ExtendedInfo
					{
						// The extended info payload is not decoded; only the record type is set.
						lcData.RecordType = LCSignalDataBase.RecordTypes.ALPRawInfo;
					}break;

					case 5://StartRun
						{
							lcData.RecordType = LCSignalDataBase.RecordTypes.RunStart;
							// Run and analysis markers carry the analysis and run IDs right after
							// the header.
							CopyUserInfo(lcData,bytesTemp,12);
						}
						break;
					case 6://StopRun
						{
							lcData.RecordType = LCSignalDataBase.RecordTypes.RunStop;
							CopyUserInfo(lcData,bytesTemp,12);
						}break;
					case 7://StartAnalyse
						{
							lcData.RecordType = LCSignalDataBase.RecordTypes.AnalysisStart;
							CopyUserInfo(lcData,bytesTemp,12);
						}break;
					case 8://StopAnalyse
						{
							lcData.RecordType = LCSignalDataBase.RecordTypes.AnalysisStop;
							CopyUserInfo(lcData,bytesTemp,12);
						}break;
				}
			}

			return lcData;
        }

		protected void CopyUserInfo(LCSignalData Data,Byte[] bytesTemp,int nOffset)
		{
			// Leaves the record untouched unless all 8 bytes are present, e.g. offset 12 needs at
			// least 20 bytes.
			if(nOffset < 0 || bytesTemp.Length < nOffset+8)
				return;
			Data.AnalysisID = GetNumberFromByteStream(bytesTemp,nOffset,4);
			Data.RunID = GetNumberFromByteStream(bytesTemp,nOffset+4,4);
		}
		#endregion
		
		#region Private functions
		protected void StoreDataStartSignalParams(LCSignalData Data)
		{
			try
			{
				// Hashtable.Add throws on an existing key, so a repeated start for the same signal
				// drops the old entries first and its new parameters replace them.
				if(mAnalyseTime.ContainsKey(Data.SignalID))
				{
					mAnalyseTime.Remove(Data.SignalID);
					mRuntime.Remove(Data.SignalID);
					mTimeInterval.Remove(Data.SignalID);
					mDataScale.Remove(Data.SignalID);
					mDataType.Remove(Data.SignalID);
				}
				mAnalyseTime.Add(Data.SignalID,Data.AnalysisTime);
				mRuntime.Add(Data.SignalID,Data.RunTime);
				mTimeInterval.Add(Data.SignalID,Data.Interval);
				mDataScale.Add(Data.SignalID,Data.Scale);
				mDataType.Add(Data.SignalID,Data.DataType);
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// When no start was seen for this signal, the record keeps its default parameters.
		/// </summary>
		protected void RestoreDataStartSignalParams(LCSignalData Data)
		{
			// Only mAnalyseTime is checked because the five tables share their keys.
			if(!mAnalyseTime.ContainsKey(Data.SignalID))
				return;
			Data.AnalysisTime =  (long)mAnalyseTime[Data.SignalID];
			Data.RunTime = (long)mRuntime[Data.SignalID];
			Data.Interval =  (double)mTimeInterval[Data.SignalID];
			Data.Scale =  (double)mDataScale[Data.SignalID];
			Data.DataType =  (LCSignalDataBase.DataTypes)mDataType[Data.SignalID];
		}
		#endregion
	}
}
