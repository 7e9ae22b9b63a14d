/*
 * Collects list data that the device sends as one or more text messages, reading until a message
 * begins "LIX" or a read fails. In each message the text before the first newline is a header
 * naming the table. The remainder is split into entries at ';' characters that are outside single
 * or double quotes. Each message becomes one record in the returned LCListData, with an optional
 * numeric time taken from a ":n" suffix on the table name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopLIChannel : LicopBaseChannel
  {
    public LicopLIChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, false)
    {
    }
    public LCListData GetListData(int nTimeoutMS)
    {
      LCListData oData = null;
      lock (mLicopChannel)
      {
        oData = new LCListData();
        CopyChannelInfo(oData);
        bool bLast = true;
        do
        {
          bLast = true;
          string strReadStr;
          if (ReadChannel(out strReadStr, nTimeoutMS))
          {
            bLast = strReadStr.StartsWith("LIX");
            StringBuilder strbFirstLine = new StringBuilder();
            List<string> strSubLines = new List<string>();
            StringBuilder strbSubLine = new StringBuilder();
            // invert flag of quoted params - ';' characters in quoted data parts do not 
            // break the divide into more masages because ';' can appear inside text parts
            char cQuoteCharInUse = '\0';
            bool bQuoteCharUse = false;
            bool bQuoteInside = false;
            for (int i = 0; i < strReadStr.Length; i++)
            {
              // Once the first newline is seen, later newlines are ignored and all further
              // printable characters go to entries.
              if (strReadStr[i] == '\n')
              {
                bQuoteInside = true;
              }
              else if (strReadStr[i] >= 32)
              {
                if (!bQuoteInside)
                {
                  strbFirstLine.Append(strReadStr[i]);
                }
                else
                {
                  // Example: the body a;"x;y";b yields the entries a and "x;y", with the quotes
                  // kept. b is not added, because only text followed by ';' becomes an entry.
                  // Inside one kind of quote, the other kind is an ordinary character.
                  if (strReadStr[i] == ';' && !bQuoteCharUse)
                  {
                    strSubLines.Add(strbSubLine.ToString());
                    strbSubLine.Length = 0;
                  }
                  else
                  {
                    strbSubLine.Append(strReadStr[i]);
                    if (!bQuoteCharUse)
                    {
                      if (strReadStr[i] == '"')
                      {
                        cQuoteCharInUse = '"';
                        bQuoteCharUse = true;
                      }
                      if (strReadStr[i] == '\'')
                      {
                        cQuoteCharInUse = '\'';
                        bQuoteCharUse = true;
                      }
                    }
                    else
                    {
                      if (strReadStr[i] == cQuoteCharInUse)
                        bQuoteCharUse = false;
                    }
                  }
                }
              }
            }
            string[] strParts = strbFirstLine.ToString().Split(new char[] { ',' });
            // When the header's character at index 2 is a space, the name is taken from the third
            // space-separated word, otherwise from the second; for example "LIX TAB,..." gives
            // "TAB".
            int offset = strParts[0][2] == ' ' ? 2 : 1;
            string[] strColPart = strParts[0].Split(new char[] { ' ' });
            string sTableName = strColPart[offset];
            /* if there is :xxx declared after table name, it is variable comment time */
            string[] varleEnd = sTableName.Split(new Char[] { ':' });
            int nTime = 0;
            if (varleEnd.Length > 1)
            {
              if (int.TryParse(varleEnd[1], out nTime))
              {
                sTableName = varleEnd[0];
              }
            }
            oData.AddListDataRecord(sTableName, "", nTime, strSubLines);
          }
        }
        while (!bLast);
      }
      return oData;
    }
  }
}
