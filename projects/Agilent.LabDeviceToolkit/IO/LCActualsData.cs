/*
 * Holds the text lines of a device's actual values and looks them up by name. GetActual returns
 * what follows the first space of the first line that starts with the requested name, with or
 * without an "ACT:" prefix. The typed getters pass that text to the shared parameter parsers, or
 * return a default when nothing matches. Both ToString forms share one summary writer.
 */
using System.Text;
using System.Collections.Generic;
using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Parsing data base class.
	/// </summary>
	public class LCActualsData : LCLabDeviceData
	{
		private List<string> mData;

		#region constructors

		public LCActualsData()
			: base()
		{
			mData = new List<string>();
		}

		#endregion constructors

		#region public members

		public List<string> Data
		{
			get { return mData; }
			set { mData = value; }
		}

		#endregion public members

		#region public methods
		internal override void ToString(StringBuilder sb)
		{
			ToStringAddInfo(sb);
		}

		public override string ToString()
		{
			StringBuilder o = new StringBuilder();
			ToStringAddInfo(o);
			return o.ToString();
		}

		/// <summary>
		/// Lists only the first two lines and adds ", ..." when there are more; an empty list
		/// prints "no actuals".
		/// </summary>
		private void ToStringAddInfo(StringBuilder sb)
		{
			base.ToString(sb);
			sb.Append(": ");

			if (mData.Count > 2)
			{
				sb.Append(mData[0]);  sb.Append(", "); sb.Append(mData[1]);  sb.Append(", ...");
			}
			else if (mData.Count > 1)
			{
				sb.Append(mData[0]);  sb.Append(", "); sb.Append(mData[1]);
			}
			else if (mData.Count > 0)
			{
				sb.Append(mData[0]);
			}
			else
				sb.Append("no actuals");
		}

		//using name (ACT or actual) to get the actual value from the list
		//incl. masked names (ACT: part of name).
		public string GetActual(string strActualName)
		{
			// A '?' after the first character marks a mask. At the end it is dropped, so "PRES?"
			// matches any line starting "PRES". Inside the name it is removed and a comma
			// appended, so "AB?C" becomes "ABC,". A '?' at position 0 stays in the name as a
			// literal.
			int nIndex = strActualName.IndexOf('?');
			if (nIndex > 0) 
			{											//support simple masked names with '?' as joker 
				try
				{
					if (nIndex == strActualName.Length - 1)
						strActualName = strActualName.Substring(0, nIndex);
					else
						strActualName = strActualName.Substring(0, nIndex) + strActualName.Substring(nIndex + 1) + ",";
				}
				catch
				{ }
			}
			for (int ii = 0; ii < mData.Count; ii++)
			{
				// Only the search name is upper-cased, so a line matches only if it is already
				// upper-case. Lines are tried in list order and the first hit wins.
				if (mData[ii].StartsWith("ACT:" + strActualName.ToUpper()))
				{
					// A matching line without a space comes back whole, because IndexOf returns -1
					// and the substring then starts at 0.
					return mData[ii].Substring(mData[ii].IndexOf(' ') + 1);
				}
				if (mData[ii].StartsWith(strActualName.ToUpper()))
				{
					return mData[ii].Substring(mData[ii].IndexOf(' ') + 1);
				}
			}
			return "";
		}

		public Double GetActualDoubleParam(string strActualName, int nParamIndex = 0)
		{
			string strActual = GetActual(strActualName);
			// An empty string also comes back when the matched line has nothing after its space.
			// Callers then get 0.0, the 1970 date or "", and cannot tell a missing actual from an
			// empty one.
			if (strActual != "")
				return LCBaseData.ParseParameterDouble(strActual, nParamIndex);
			return 0.0;
		}

		public DateTime GetActualDateTimeParam(string strActualName, int nParamIndex)
		{
			string strActual = GetActual(strActualName);
			if (strActual != "")
				return LCBaseData.ParseParameterDateTime(strActual, nParamIndex);
			DateTime dt970 = new DateTime(1970, 1, 1);	//1970 epoche DateTime.
			return dt970;
		}

		public string GetActualStringParam(string strActualName, int nParamIndex)
		{
			string strActual = GetActual(strActualName);
			if (strActual != "")
				return LCBaseData.ParseParameterString(strActual, nParamIndex);
			return "";
		}
		#endregion public methods
	}
}
