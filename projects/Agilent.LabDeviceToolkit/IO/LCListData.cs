/*
 * Gathers list records keyed by item name and table number. AddListDataRecord appends values to an
 * existing record with the same pair or adds a new record, and writes each item name once into the
 * comma-joined Items string. LCListDataRecord stores its values as text lines. Its index-based
 * getters pass one line to the shared parameter parsers and return 0.0, the 1970 date or "" when
 * the index is out of range or the line is empty. Both ToString forms go through one writer that
 * prints at most four entries.
 */
using System.Text;
using System.Collections.Generic;
using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Parsing List base class.
	/// </summary>
	public class LCListData : LCLabDeviceData
	{
		private string mItems;
		private List<LCListDataRecord> mData;

		#region constructors

		public LCListData()
			: base()
		{
			mItems = "";
			mData = new List<LCListDataRecord>();
		}

		#endregion constructors

		#region public members

		public string Items
		{
			get { return mItems; }
			set { mItems = value; }
		}

		public List<LCListDataRecord> Data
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
		/// With Items "ACT, SET" and five records, this writes the names, ": ", the first four
		/// records and then ", ...". With no records it writes "no records".
		/// </summary>
		private void ToStringAddInfo(StringBuilder sb)
		{
			base.ToString(sb);
			sb.Append(": ");

			if (mItems.Length > 0)
			{ 
				sb.Append(mItems);  sb.Append(": ");
			}
			if (mData.Count > 0)
			{
				for (int ii = 0; ii < Math.Min(mData.Count, 4); ii++)
				{
					if (ii > 0)
						sb.Append(", ");
					sb.Append(mData[ii]);
				}
				if (mData.Count > 4)
				{
					sb.Append(", ...");
				}
			}
			else
				sb.Append("no records");
		}

		internal void AddListDataRecord(string strItem, string strItemDescription, int nTableNumber, List<string> Items)
		{
			// Items is a comma-joined list of names; a name is added once, matched as a whole
			// entry, so "ACT" is still added after "ACTX".
			if ((", " + mItems + ", ").IndexOf(", " + strItem + ", ", StringComparison.Ordinal) < 0)
			{
				if (mItems.Length > 0) 
					mItems += ", ";
				mItems += strItem;
			}
			bool bFound = false;
			// Both item and table must match, so one item under tables 1 and 2 becomes two records
			// while Items names it once. An existing record only gains values; its description is
			// never updated.
			foreach (LCListDataRecord rec in mData)
				if (rec.Item == strItem && rec.Table == nTableNumber)
				{
					foreach (string strValue in Items)
						rec.Values.Add(strValue);
					bFound = true;
					break;
				}
			if (!bFound)
			{
				LCListDataRecord i = new LCListDataRecord();
				i.Item = strItem;
				i.ItemDescription = strItemDescription;
				i.Table = nTableNumber;
				// The passed list becomes the record's Values without a copy, so values appended
				// by later calls also appear in the caller's list.
				i.Values = Items;
				mData.Add(i);
			}
		}
		#endregion public methods
	}

	[Serializable]
	public class LCListDataRecord
	{
		private string mItem;
		private string mItemDescription;
		private string mItemDescriptionLocalized;
		private int mTable;
		private List<string> mValues;

		public LCListDataRecord()
		{
			mItem = "";
			mItemDescription = "";
			mItemDescriptionLocalized = "";
			mTable = 0;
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

		public int Table
		{
			get { return mTable; }
			set { mTable = value; }
		}

		public List<string> Values
		{
			get { return mValues; }
			set { mValues = value; }
		}

		public override string ToString()
		{
			StringBuilder o = new StringBuilder();
			o.Append("[");
			o.Append(mItem);
			// The default table 0 is left out, so an item "TEMP" renders as "[TEMP: ..." with
			// table 0 and as "[TEMP:2: ..." with table 2.
			if (mTable != 0)
			{ o.Append(":"); o.Append(mTable); }
			if (mItemDescription.Length > 0) { o.Append(", \""); o.Append(mItemDescription); o.Append("\""); }
			o.Append(": ");
			if (mValues.Count > 0)
			{
				for (int ii = 0; ii < Math.Min(mValues.Count, 4); ii++)
				{
					if (ii > 0)
						o.Append(", ");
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
			// An index outside 0..Count-1 or an empty line returns 0.0 before any parsing. The
			// date and string getters below fall back to 1970 and "" in the same cases.
			if ((nValueIndex >= 0) && (nValueIndex < mValues.Count) && mValues[nValueIndex] != "")
				return LCBaseData.ParseParameterDouble(mValues[nValueIndex], nParamIndex);
			return 0.0;
		}

		public DateTime GetValueDateTimeParam(int nValueIndex, int nParamIndex)
		{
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
