using System;
using Agilent.LabDeviceToolkit.IO.LicopDataTypes;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// One point of a non-equidistant signal record: its timing and, for data types the driver
	/// does not decode, the raw bytes of the point.
	/// </summary>
	public class LCComplexNonEquidistantSignalDataPoint : LCLabDeviceData
	{
		public int DataTypeID { get; private set; }

		public long Ticks { get; private set; }

		/// <summary>Milliseconds since the start of the analysis.</summary>
		public double DataPointAnalysisTime { get; private set; }

		/// <summary>Milliseconds since the start of the run.</summary>
		public double DataPointRunTime { get; private set; }

		public byte[] PacketData { get; private set; }

		internal void CopyDataPointMetaData(int nDataTypeID, long lTicks, double dAnalysisMilliseconds, double dRunMilliseconds)
		{
			DataTypeID = nDataTypeID;
			Ticks = lTicks;
			DataPointAnalysisTime = dAnalysisMilliseconds;
			DataPointRunTime = dRunMilliseconds;
		}

		internal void CopyDataPointPacketData(byte[] data, int nOffset, int nSize, int nDataTypeID)
		{
			DataTypeID = nDataTypeID;
			PacketData = new byte[Math.Max(0, Math.Min(nSize, data.Length - nOffset))];
			Array.Copy(data, nOffset, PacketData, 0, PacketData.Length);
		}
	}

	/// <summary>
	/// A point of a variant-typed signal, decoded to JSON by the signal's variant description.
	/// </summary>
	public class LCVariantDataPoint : LCComplexNonEquidistantSignalDataPoint
	{
		public string JSONString { get; set; }
	}

	/// <summary>
	/// A point whose value is a fraction (4-byte numerator, 4-byte denominator).
	/// </summary>
	public class LCFractionDataPoint : LCComplexNonEquidistantSignalDataPoint
	{
		public Fraction Value { get; private set; }

		internal static LCFractionDataPoint CopyFractionData(byte[] data, int nOffset)
		{
			return new LCFractionDataPoint { Value = GetFractionFrom8ByteStream(data, nOffset) };
		}
	}

	/// <summary>
	/// A point that reports how often the time table has been repeated (4-byte count).
	/// </summary>
	public class LCTimeTableRepeatDataPoint : LCComplexNonEquidistantSignalDataPoint
	{
		public int RepeatCount { get; private set; }

		internal static LCTimeTableRepeatDataPoint CopyTTRepeatData(byte[] data, int nOffset)
		{
			return new LCTimeTableRepeatDataPoint { RepeatCount = GetNumberFrom4ByteStream(data, nOffset) };
		}
	}
}
