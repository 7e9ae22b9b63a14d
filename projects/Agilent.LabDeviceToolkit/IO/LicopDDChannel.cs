/*
 * Wraps every packet received on this channel, unparsed, as raw binary data tagged with the
 * channel's info.
 */
namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopDDChannel : LicopBaseChannel
  {
    public LicopDDChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, true)
    {
    }
    protected override LCBaseData ProcessData(object oData)
    {
      LCUnparsedBinaryData oBinData = new LCUnparsedBinaryData();
      CopyChannelInfo(oBinData);
      oBinData.Data = (byte[])oData;
      return oBinData;
    }
  }
}
