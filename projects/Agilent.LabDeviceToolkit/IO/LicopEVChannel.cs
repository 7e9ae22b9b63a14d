/*
 * Turns each packet into an event object by copying its bytes as characters up to the first
 * control byte.
 */
using System.Text;

namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopEVChannel : LicopBaseChannel
  {
    public LicopEVChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, true)
    {
    }
    protected override LCBaseData ProcessData(object oData)
    {
      LCEventData oEvent = new LCEventData();
      CopyChannelInfo(oEvent);
      byte[] ReadData = (byte[])oData;
      StringBuilder sb = new StringBuilder();
      // Each byte is cast directly to a char, so values above 127 map to the same code points
      // rather than being decoded as UTF-8.
      for (int i = 0; i < ReadData.Length && ReadData[i] >= 32; i++)
      {
        // now a space appears here - this not the spec and we filter it out
        if (i != 7 || ReadData[i] != ' ')
          sb.Append((char)ReadData[i]);
      }
      oEvent.CopyEventData(sb.ToString());
      return oEvent;
    }
  }
}
