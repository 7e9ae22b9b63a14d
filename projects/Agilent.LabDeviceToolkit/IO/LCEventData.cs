using System.Text;
using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Parsing data base class.
	/// </summary>
	public class LCEventData : LCLabDeviceData
	{

		//METHOD Name(20) SEVERITY TIMESTAMP PARAMETER_VALUE
		//ACMA 13018 WARNING 1.6408262137152e+9 12 -> 22
		private string mstrType;
		private string mstrCode;
		private int mnCode;
		private DateTime mTime;
		private string mstrParam;
		private int mnParam;
		private string mstrCodeDescription;
		private string mstrCodeDescriptionLocalized;
		private string mstrStateMachine;
		private string mstrStateMachineLocalized;
		private string mstrUnParsed;

		#region constructors

		public LCEventData()
			: base()
		{
			mstrType = "";
			mstrCode = "";
			mnCode = 0;
			mstrParam = "";
			mnParam = 0;
			mstrCodeDescription = "";
			mstrCodeDescriptionLocalized = "";
			mstrStateMachine = "";
			mstrStateMachineLocalized = "";
			mstrUnParsed = "";
		}

		#endregion constructors

		#region public members

		public string EventType
		{
			get { return mstrType; }
			set { mstrType = value; }
		}

		public string Code
		{
			get { return mstrCode; }
			set { mstrCode = value; }
		}

		public int CodeNumber
		{
			get { return mnCode; }
			set { mnCode = value; }
		}

		public string CodeDescription
		{
			get { return mstrCodeDescription; }
			set { mstrCodeDescription = value; }
		}

		public string CodeDescriptionLocalized
		{
			get { return mstrCodeDescriptionLocalized; }
			set { mstrCodeDescriptionLocalized = value; }
		}

		public DateTime Time
		{
			get { return mTime; }
			set { mTime = value;  }
		}

		public string Param
		{
			get { return mstrParam; }
			set { mstrParam = value;  }
		}

		public int ParamNumber
		{
			get { return mnParam; }
			set { mnParam = value;  }
		}

		//Extension/State in state-machine
		public string StateMachine
		{
			get { return mstrStateMachine; }
			set { mstrStateMachine = value;  }
		}

		public string StateMachineLocalized
		{
			get { return mstrStateMachineLocalized; }
			set { mstrStateMachineLocalized = value;  }
		}

		public string UnParsed
		{
			get { return mstrUnParsed; }
			set { mstrUnParsed = value;  }
		}

		#endregion public members

		#region public methods

		public override string ToString()
		{
			StringBuilder o = new StringBuilder();
			ToStringAddInfo(o);
			return o.ToString();
		}

		internal override void ToString(StringBuilder sb)
		{
			ToStringAddInfo(sb);
		}

		/// <summary>
		/// Shared by both ToString overloads so log output and the public summary match.
		/// </summary>
		private void ToStringAddInfo(StringBuilder sb)
		{
			base.ToString(sb);
			sb.Append(": ");

			sb.Append(mstrType);
			sb.Append(" ");
			sb.Append(mstrCode);
			sb.Append(", ");
			sb.Append(this.Time.ToString());
			sb.Append(", ");
			sb.Append(mstrParam);
			// Description and state-machine parts are appended only when non-empty, so the summary
			// stays short for bare events.
			if (mstrCodeDescription.Length > 0) { sb.Append(" \"");  sb.Append(mstrCodeDescription);  sb.Append("\"");  }

			if (mstrStateMachine.Length > 0) { sb.Append(" (State in '");  sb.Append(mstrStateMachine);  sb.Append("'-STM)");  }
		}

		/// <summary>
		/// convert 1970 sec epoche to UTC time - default timestamps are all in UTC.
		/// </summary>
		internal void SetTimeStamp(long lSecondsSince1970)
		{
			// The DateTime has Kind Unspecified although the value is meant as UTC; 0 gives
			// 1970-01-01 00:00:00.
			DateTime dt970 = new DateTime(1970, 1, 1);	//1970 epoche DateTime.
			mTime = dt970.AddSeconds(lSecondsSince1970);
		}

		//Copies to LCEventData event data from an unparsed event text:
		// EventType Code Time Params...
		internal void CopyEventData(string strEvent)
		{
			// The raw text is kept first, so it stays available even when a later parse step
			// throws.
			UnParsed = strEvent;

			// Fields are split on single spaces only, then trailing or leading commas are trimmed
			// from each; the format needs at least two fields or indexing throws.
			string[] strEventAr = strEvent.Split(' ');
			EventType = strEventAr[0].Trim(',');
			Code = strEventAr[1].Trim(',');
			CodeNumber = Convert.ToInt32(Code);
			// The parameter is read only when present; with two fields the time falls back to the
			// epoch.
			if (strEventAr.Length > 2)
			{
				// The third field holds the timestamp, or the severity with the timestamp in the
				// fourth; fractional values such as "1.6408262137152e+9" are accepted.
				int nTime = 2;
				double dTime;
				if (!Double.TryParse(strEventAr[2].Trim(','), NumberStyles.Float, CultureInfo.InvariantCulture, out dTime))
					nTime = 3;
				if (nTime == 3 && strEventAr.Length > 3)
					dTime = Double.Parse(strEventAr[3].Trim(','), NumberStyles.Float, CultureInfo.InvariantCulture);
				mTime = new DateTime(1970, 1, 1).AddSeconds(dTime);		//compares to 1970 sec..
				if (strEventAr.Length > nTime + 1)
				{
					Param = strEventAr[nTime + 1].Trim(',');
					ParamNumber = Convert.ToInt32(Param);
				}
			}
			else
				SetTimeStamp(0L);
		}

		#endregion public methods
	}



}
