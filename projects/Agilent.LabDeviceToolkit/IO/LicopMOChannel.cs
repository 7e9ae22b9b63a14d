/*
 * Turns each packet into an actuals record. Bytes up to the first control byte become text, and
 * from the first "ACT:" onward that text is split at ';' into non-empty entries. Without "ACT:"
 * the record has no entries.
 */
using System;
using System.Text;

namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopMOChannel : LicopBaseChannel
  {
    public LicopMOChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, true)
    {
    }
    protected override LCBaseData ProcessData(object oData)
    {
      LCActualsData oActuals = new LCActualsData();
      CopyChannelInfo(oActuals);
      byte[] ReadData = (byte[])oData;
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < ReadData.Length && ReadData[i] >= 32; i++)
      {
        sb.Append((char)ReadData[i]);
      }
      string strreadvalue = sb.ToString();
      int nIdx = strreadvalue.IndexOf("ACT:");
      if (nIdx >= 0)
      {
        strreadvalue = strreadvalue.Substring(nIdx);
        // Example: "xxACT:1;2;;3;" gives "ACT:1", "2" and "3". The first entry keeps its "ACT:"
        // prefix, and empty pieces are skipped.
        string[] sep = strreadvalue.Split(new char[] { ';' });
        foreach (string s in sep)
        {
          if (s.Length > 0)
          {
            oActuals.Data.Add(s);
          }
        }
      }
      return oActuals;
    }
  }
}
