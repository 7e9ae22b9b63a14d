/*
 * Converts each packet into an Int32 scan-data signal record and numbers the records with an
 * instance counter that starts at 0 and rises once per packet. The header text up to the first
 * control byte supplies a two-letter type and a four-digit count at characters 7 to 10. Raw data
 * points are added from byte offset 12 only when the third character is a space.
 */
using System;
using System.Text;

namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopMSChannel : LicopBaseChannel
  {
    public LicopMSChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, true)
    {
      mRecordNumber = 0;
    }
    protected override LCBaseData ProcessData(object oData)
    {
      byte[] ReadData = (byte[])oData;
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < ReadData.Length && ReadData[i] >= 32; i++)
      {
        sb.Append((char)ReadData[i]);
      }
      string strReadValue = sb.ToString();
      LCSignalData oSignalData = new LCSignalData();
      CopyChannelInfo(oSignalData);
      oSignalData.DataType = LCSignalDataBase.DataTypes.Int32;
      oSignalData.PacketFormatType = LCSignalDataBase.PacketFormatTypes.Binary;
      oSignalData.RecordType = LCSignalDataBase.RecordTypes.ScanData;
      oSignalData.RecordNumber = mRecordNumber++;
      // Example: "MS 00000128 ..." gives a count of "0128", that is 128. A header shorter than 11
      // characters makes Substring throw.
      oSignalData.Count = Convert.ToInt32(strReadValue.Substring(7, 4));
      oSignalData.SignalID = 0;
      oSignalData.IsScanRelatedRecord = true;
      // Only "MS" maps to Absorbance; every other prefix gives Unknown.
      switch (strReadValue.Substring(0, 2))
      {
        case "MS":
          oSignalData.ScanType = LCSignalData.ScanTypes.Absorbance;
          break;
        default:
          oSignalData.ScanType = LCSignalData.ScanTypes.Unknown;
          break;
      }

      if (strReadValue[2] == ' ')
      {
        // Offset 12 covers the two-letter type, a space, the eight-character field and one
        // separator.
        AddLeoRawDataPoints(oSignalData, ReadData, strReadValue, 2 + 1 + 8 + 1, true);
      }

      return oSignalData;
    }
    private int mRecordNumber;
  }
}
