/*
 * Holds the outcome of one leak test run as plain settable properties, with no logic linking them,
 * so callers must keep the flags, values and times consistent themselves.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
	internal class LeakTestResultValue
	{
		private bool _Success;
		private bool _DidFinishCorrectly;
		private int _MeasurementIndex;
		private List<LCEventData> _CosyEvents;
		private DataResultValue _LeakResultValue;
		private DataResultValue _LeakResultValueRaw;
		private DataResultValue _Validity;
		private DataResultValue _Progress;
		private DataTable _CosyTable;
		private bool _IsPrimary;
		private string _ChannelPrefix;
		private string _ErrorMessage;
		private DateTime _StartTime;
		private DateTime _StopTime;
		/// <summary>
		/// Flags start false, the index starts at -1, and the event list and strings start
		/// non-null; the result values and cosy table start null, and both times keep the default
		/// DateTime value.
		/// </summary>
		public LeakTestResultValue()
		{
			_Success = false;
			_DidFinishCorrectly = false;
			_MeasurementIndex = -1;
			_IsPrimary = false;
			_CosyEvents = new List<LCEventData>();
			_ChannelPrefix = String.Empty;
			_ErrorMessage = String.Empty;
		}
		public string ErrorMessage { get { return _ErrorMessage; } set { _ErrorMessage = value; } }
		public string ChannelPrefix { get { return _ChannelPrefix; } set { _ChannelPrefix = value; } }
		public bool IsPrimary { get { return _IsPrimary; } set { _IsPrimary = value; } }
		public DataTable CosyEventTable { get { return _CosyTable; } set { _CosyTable = value; } }
		public DataResultValue Progress { get { return _Progress; } set { _Progress = value; } }
		public DataResultValue Validity { get { return _Validity; } set { _Validity = value; } }
		public DataResultValue LeakResultValue { get { return _LeakResultValue; } set { _LeakResultValue = value; } }
		public DataResultValue LeakResultValueRaw { get { return _LeakResultValueRaw; } set { _LeakResultValueRaw = value; } }
		/// <summary>
		/// The setter replaces the list outright, so a caller can swap in another list or null in
		/// place of the empty one made by the constructor.
		/// </summary>
		public List<LCEventData> CosyEvents { get { return _CosyEvents; } set { _CosyEvents = value; } }
		public int MeasurementIndex { get { return _MeasurementIndex; } set { _MeasurementIndex = value; } }
		public bool DidFinishCorrectly { get { return _DidFinishCorrectly; } set { _DidFinishCorrectly = value; } }
		public DateTime StartTime { get { return _StartTime; } set { _StartTime = value; } }
		public DateTime StopTime { get { return _StopTime; } set { _StopTime = value; } }
		/// <summary>
		/// Success is stored apart from DidFinishCorrectly; neither property sets or checks the
		/// other.
		/// </summary>
		public bool Success { get { return _Success; } set { _Success = value; } }
	}
}
