/*
 * Decodes binary sample-monitor packets into LCSampleMonitorData records, with the message type in
 * the first two bytes selecting the layout. One summary object carries state between calls: info
 * packets save the interval and per-signal lists into it, and start packets save the analysis and
 * run IDs. Every start, data and stop record is filled from it, so those records show the most
 * recent info and start seen on this channel.
 */
namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// This class abstracts the lc Monitor data channel
	/// </summary>
	class LicopCMChannel : LicopBaseChannel  
	{
		/// <summary>
		/// Holds the last monitor info and start IDs; until those packets arrive, records get this
		/// object's initial values.
		/// </summary>
		LCSampleMonitorData mCurrentMonitorDataSummary;
		public LicopCMChannel(ILicopChannel licopChannel,int nChannelID):base(licopChannel,nChannelID,true)
		{
			mCurrentMonitorDataSummary = new LCSampleMonitorData();
		}
		#region Common Methods
		protected override LCBaseData ProcessData(object oData)
        {

			LCSampleMonitorData lcData = new LCSampleMonitorData();

			CopyChannelInfo(lcData);

			byte[] bytesTemp = (byte[])oData;

			if(bytesTemp.Length>=6)
			{
				int nMessageType = GetNumberFromByteStream(bytesTemp,0,2);
				switch(nMessageType)
				{
					case 1://Start monitor
					{
						lcData.RecordType = LCSignalDataBase.RecordTypes.MonitorStart;
						// The IDs are read only when the packet holds bytes 8..15; otherwise the
						// previous IDs stay.
						if(bytesTemp.Length>=16)
						{
							mCurrentMonitorDataSummary.AnalysisID = GetNumberFromByteStream(bytesTemp,8,4);
							mCurrentMonitorDataSummary.RunID = GetNumberFromByteStream(bytesTemp,12,4);
						}
						RestoreMonitorDataInfoParams(lcData);
					}break;
					case 2://Data
					{
						lcData.RecordType = LCSignalDataBase.RecordTypes.SampleMonitorData;
						// The record number at bytes 4..5 fits within the 6-byte minimum, so it is
						// read before the longer length check.
						lcData.RecordNumber = GetNumberFromByteStream(bytesTemp,4,2);
						if(bytesTemp.Length>=8)
						{
							lcData.Count = GetNumberFromByteStream(bytesTemp,6,2);
							// Points are 4 bytes each from offset 8, and the count is clamped to
							// them: a 20-byte packet holds (20-8)/4 = 3.
							int nAvailable = (bytesTemp.Length-8)/4;
							if(lcData.Count > nAvailable)
								lcData.Count = nAvailable;
							for(int i=0;i<lcData.Count;i++)
							{
								lcData.DataPoints.Add(GetNumberFromByteStream(bytesTemp,8+i*4,4));
							}
						}
						RestoreMonitorDataInfoParams(lcData);
					}break;
					case 3://Stop Monitor
					{
						lcData.RecordType = LCSignalDataBase.RecordTypes.MonitorStop;
						int nStopStatus = GetNumberFromByteStream(bytesTemp,4,2);
						switch(nStopStatus)
						{
							case 1:
								lcData.StopStatus = LCSampleMonitorData.StopStatusTypes.RunIsOver;
								break;
							case 2:
								lcData.StopStatus = LCSampleMonitorData.StopStatusTypes.RunWasStopped;
								break;
							default:
								lcData.StopStatus = LCSampleMonitorData.StopStatusTypes.Unknown;
								break;
						}
						RestoreMonitorDataInfoParams(lcData);
					}break;
					case 4://MonitorInfo
					{
						lcData.RecordType = LCSignalDataBase.RecordTypes.SampleMonitorInfo;
						lcData.Interval = GetNumberFromByteStream(bytesTemp,4,2);
						int nSignalCount = bytesTemp.Length>=12 ? GetNumberFromByteStream(bytesTemp,10,2) : 0;
						// Each signal takes 18 bytes from offset 12 (ID, then scale and delay
						// numerators and denominators), and the loop stops at the first entry not
						// wholly in the buffer, so a 48-byte packet gives at most two.
						for(int i=0;i<nSignalCount && 30+i*18<=bytesTemp.Length;i++)
						{
							lcData.SignalIDs.Add(GetNumberFromByteStream(bytesTemp,12+i*18,2));
							lcData.DataScales.Add((double)GetNumberFromByteStream(bytesTemp,14+i*18,4)/GetNumberFromByteStream(bytesTemp,18+i*18,4));
							lcData.SignalDelays.Add((double)GetNumberFromByteStream(bytesTemp,22+i*18,4)/GetNumberFromByteStream(bytesTemp,26+i*18,4));
						}
						StoreMonitorDataInfoParams(lcData);
					}break;
				}
			}

			return lcData;
        }
		#endregion

		#region Private functions
		/// <summary>
		/// Stores only the info fields; the analysis and run IDs come from start packets alone.
		/// </summary>
		protected void StoreMonitorDataInfoParams(LCSampleMonitorData Data)
		{
			mCurrentMonitorDataSummary.Interval =Data.Interval;
			mCurrentMonitorDataSummary.SignalIDs =Data.SignalIDs;
			mCurrentMonitorDataSummary.DataScales =Data.DataScales;
			mCurrentMonitorDataSummary.SignalDelays =Data.SignalDelays;
		}
		protected void RestoreMonitorDataInfoParams(LCSampleMonitorData Data)
		{
			Data.Interval =mCurrentMonitorDataSummary.Interval;
			Data.SignalIDs =mCurrentMonitorDataSummary.SignalIDs;
			Data.DataScales =mCurrentMonitorDataSummary.DataScales;
			Data.SignalDelays =mCurrentMonitorDataSummary.SignalDelays;
			Data.AnalysisID = mCurrentMonitorDataSummary.AnalysisID;
			Data.RunID = mCurrentMonitorDataSummary.RunID;
		}
		#endregion
	}
}
