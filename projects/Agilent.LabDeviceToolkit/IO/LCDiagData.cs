/*
 * Collects diagnostic records per item. AddDiagDataRecord appends incoming values to the record
 * that already holds that item, or creates a new record, and keeps a comma-joined list of the item
 * names seen in Items. Each LCDiagDataRecord keeps its values as text lines, plus timing and
 * x-axis numbers from the latest header. Its getters hand one value line to the shared parameter
 * parsers, with defaults for a bad index or an empty line. ToString output is capped at four
 * records, and four values per record.
 */
using System.Text;
using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Parsing Diag base class.
	/// </summary>
	public class LCDiagData : LCLabDeviceData
	{
		private string mItems;
		private List<LCDiagDataRecord> mData;

		#region constructors

		public LCDiagData()
			: base()
		{
			mItems = "";
			mData = new List<LCDiagDataRecord>();
		}

		#endregion constructors

		#region public members

		public string Items
		{
			get { return mItems; }
			set { mItems = value; }
		}

		public List<LCDiagDataRecord> Data
		{
			get { return mData; }
			set { mData = value; }
		}

		#endregion public members

		#region public methods
		public override string ToString()
		{
			StringBuilder o = new StringBuilder();
			base.ToString(o);
			o.Append(": ");

			// The Items prefix is left out until a name has been added. With six records, records
			// 0 to 3 are printed, followed by ", ...".
			if (mItems.Length > 0)
			{
				o.Append(mItems);  o.Append(": ");
			}
			if (mData.Count > 0)
			{
				for (int ii = 0; ii < Math.Min(mData.Count, 4); ii++)
				{
					if (ii > 0) o.Append(", ");
					o.Append(mData[ii]);
				}
				if (mData.Count > 4)
				{
					o.Append(", ...");
				}
			}
			else
				o.Append("no records");
			return o.ToString();
		}

		internal void AddDiagDataRecord(string strItem, string strItemDescription,
			List<string> Items, string strHeaderInfo, long lTimeStart, long lTimeStop,
			long lXSpace, long lXStart, long lXStartValid)
		{
			// Item names are collected once into a comma-joined string; only a whole matching
			// name counts as present.
			if (Array.IndexOf(mItems.Split(new string[] { ", " }, StringSplitOptions.None), strItem) < 0)
			{
				if (mItems.Length > 0)
					mItems += ", ";
				mItems += strItem;
			}
			bool bFound = false;
			// Records are matched on item name alone. For a repeated item the values are appended,
			// the header info, times and x-axis fields are replaced by the latest call, and the
			// description stays as given the first time.
			foreach (LCDiagDataRecord rec in mData)
			{
				if (rec.Item == strItem)
				{
					foreach (string strValue in Items)
						rec.Values.Add(strValue);
					rec.Info = strHeaderInfo;
					rec.TimeOfList = lTimeStart;
					rec.TimeOfLastEntry = lTimeStop;
					rec.XSpace = lXSpace;
					rec.XStart = lXStart;
					rec.XStartValid = lXStartValid;
					bFound = true;
					break;
				}
			}
			if (!bFound)
			{
				LCDiagDataRecord i = new LCDiagDataRecord();
				i.Item = strItem;
				i.ItemDescription = strItemDescription;
				// The caller's list is stored, not copied, so values appended by later calls for
				// the same item also show up in that list.
				i.Values = Items;
				i.Info = strHeaderInfo;
				i.TimeOfList = lTimeStart;
				i.TimeOfLastEntry = lTimeStop;
				i.XSpace = lXSpace;
				i.XStart = lXStart;
				i.XStartValid = lXStartValid;
				mData.Add(i);
			}
		}
		#endregion public methods
	}

	[Serializable]
	public class LCDiagDataRecord
	{
		private string mItem;
		private string mItemDescription;
		private string mItemDescriptionLocalized;
		private Int64 mStart;
		private Int64 mStop;
		private Int64 mXSpace;
		private Int64 mXAxisStart;
		private Int64 mXAxisStartValid;
		private string mInfo;
		private List<string> mValues;

		public LCDiagDataRecord()
		{
			mItem = "";
			mItemDescription = "";
			mItemDescriptionLocalized = "";
			mStart = 0;
			mStop = 0;
			mXSpace = 0;
			mXAxisStart = 0;
			mXAxisStartValid = 0;
			mInfo = "";
			mValues = new List<string>();
		}

		public string Item
		{
			get { return mItem; }
			set { mItem = value; }
		}

		public string ItemDescription
		{
			get { return mItemDescription; }
			set { mItemDescription = value; }
		}

		public string ItemDescriptionLocalized
		{
			get { return mItemDescriptionLocalized; }
			set { mItemDescriptionLocalized = value; }
		}

		/// <summary>
		/// Backed by mStart; TimeOfLastEntry reads mStop, and XStart and XStartValid read the two
		/// x-axis fields, so the field names differ from the property names.
		/// </summary>
		public Int64 TimeOfList
		{
			get { return mStart; }
			set { mStart = value; }
		}

		public Int64 TimeOfLastEntry
		{
			get { return mStop; }
			set { mStop = value; }
		}

		public Int64 XSpace
		{
			get { return mXSpace; }
			set { mXSpace = value; }
		}

		public Int64 XStart
		{
			get { return mXAxisStart; }
			set { mXAxisStart = value; }
		}

		public Int64 XStartValid
		{
			get { return mXAxisStartValid; }
			set { mXAxisStartValid = value; }
		}

		public string Info
		{
			get { return mInfo; }
			set { mInfo = value; }
		}

		public List<string> Values
		{
			get { return mValues; }
			set { mValues = value; }
		}

		/// <summary>
		/// Renders for example "[COMT, "desc": [a], [b]]". Past four values it prints the first
		/// four and then ", ...]". An empty value list gives "[COMT: no values]".
		/// </summary>
		public override string ToString()
		{
			StringBuilder o = new StringBuilder();
			o.Append("[");
			o.Append(mItem);
			if (mItemDescription.Length > 0) { o.Append(", \""); o.Append(mItemDescription); o.Append("\""); }
			o.Append(": ");
			if (mValues.Count > 0)
			{
				for (int ii = 0; ii < Math.Min(mValues.Count, 4); ii++)
				{
					if (ii > 0) o.Append(", ");
					o.Append("["); o.Append(mValues[ii]); o.Append("]");
				}
				if (mValues.Count > 4)
				{
					o.Append(", ...]");
				}
				else
					o.Append("]");
			}
			else
				o.Append("no values]");
			return o.ToString();
		}

		#region public methods

		//use this sqare bracked string parsing by index:
		//"[COMT: true, 4681,true,0,1,0,0,^,#,-,,, COMT 5329 Compress at cushion point]"
		//	            #0       #1  #2    #3 ...

		public Double GetValueDoubleParam(int nValueIndex, int nParamIndex)
		{
			// An index outside 0..Count-1 or an empty value line returns 0.0 without calling the
			// parser, so a real zero and a missing value look the same.
			if ((nValueIndex >= 0) && (nValueIndex < mValues.Count) && mValues[nValueIndex] != "")
				return LCBaseData.ParseParameterDouble(mValues[nValueIndex], nParamIndex);
			return 0.0;
		}

		public DateTime GetValueDateTimeParam(int nValueIndex, int nParamIndex)
		{
			// Under the same conditions this getter returns 1 January 1970 with unspecified
			// DateTimeKind.
			if ((nValueIndex >= 0) && (nValueIndex < mValues.Count) && mValues[nValueIndex] != "")
				return LCBaseData.ParseParameterDateTime(mValues[nValueIndex], nParamIndex);
			DateTime dt970 = new DateTime(1970, 1, 1);	//1970 epoche DateTime.
			return dt970;
		}

		public string GetValueStringParam(int nValueIndex, int nParamIndex)
		{
			if ((nValueIndex >= 0) && (nValueIndex < mValues.Count) && mValues[nValueIndex] != "")
				return LCBaseData.ParseParameterString(mValues[nValueIndex], nParamIndex);
			return "";
		}

		#endregion public methods
	}
}
