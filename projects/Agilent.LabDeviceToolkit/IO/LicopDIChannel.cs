/*
 * Collects a diagnostic listing that the device sends as a series of text messages, reading until
 * one begins "DIX" or a read fails. Each message is split into a header line and sub-lines. The
 * headers of the first ("DIE") and last ("DIX") messages are comma-separated and carry the table
 * name, five counters and signal definitions, while other headers only name the table. Each
 * message becomes one record in the returned LCDiagData.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopDIChannel : LicopBaseChannel
  {
    public LicopDIChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, false)
    {
    }
    public LCDiagData GetListData(int nTimeoutMS)
    {
      LCDiagData oData = null;
      lock (mLicopChannel)
      {
        oData = new LCDiagData();
        CopyChannelInfo(oData);
        bool bLast = true;
        do
        {
          // Reset on every pass so that a failed read ends the loop and returns the records
          // gathered so far.
          bLast = true;
          string strReadStr;
          if (ReadChannel(out strReadStr, nTimeoutMS))
          {
            bLast = strReadStr.StartsWith("DIX");
            bool bIsStart = strReadStr.StartsWith("DIE");
            string strFirstLine = "";
            List<string> strSubLines = new List<string>();
            StringBuilder strbLine = new StringBuilder();
            for (int j = 0, i = 0; j < strReadStr.Length; j++)
            {
              if (strReadStr[j] == '\n')
              {
                if (strbLine.Length > 0)
                {
                  if (i > 0)
                    strSubLines.Add(strbLine.ToString());
                  else
                    strFirstLine = strbLine.ToString();
                  strbLine.Length = 0;
                  i++;
                }
              }
              else if (strReadStr[j] >= 32)
              {
                strbLine.Append(strReadStr[j]);
              }
            }
            string sTableName = "";
            StringBuilder sstrSignalDefs = new StringBuilder();
            long nUpper = 0;
            long nMissing = 0;
            long nZero = 0;
            long nLower = 0;
            long nRefresh = 0;
            if (bLast || bIsStart)
            {
              // Example: "DIE TAB,1,2,3,4,5,S1,S2" gives table "TAB", counters 1 to 5 and signal
              // definitions "S1,S2", rejoined from fields 6 onward.
              string[] strParts = strFirstLine.Split(new char[] { ',' });
              string[] strColPart = strParts[0].Split(new char[] { ' ' });
              sTableName = strColPart[1];
              nUpper = System.Convert.ToInt32(strParts[1]);
              nMissing = System.Convert.ToInt32(strParts[2]);
              nZero = System.Convert.ToInt32(strParts[3]);
              nLower = System.Convert.ToInt32(strParts[4]);
              nRefresh = System.Convert.ToInt32(strParts[5]);
              for (int i = 6; i < strParts.Length; i++)
              {
                if (sstrSignalDefs.Length > 0) sstrSignalDefs.Append(",");
                sstrSignalDefs.Append(strParts[i]);
              }
            }
            else
            {
              // The third space-separated word with its last character cut off; for example "a b
              // TAB:" gives "TAB".
              string[] strParts = strFirstLine.Split(new char[] { ' ' });
              sTableName = strParts[2].Substring(0, strParts[2].Length - 1);
            }

            oData.AddDiagDataRecord(sTableName, "", strSubLines, sstrSignalDefs.ToString(),
                nUpper, nMissing, nZero, nLower, nRefresh);

          }
        }
        while (!bLast);
      }
      return oData;
    }
  }
}
