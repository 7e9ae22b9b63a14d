/*
 * Writes a caller-supplied byte block to the channel in a single call under the shared lock, with
 * no practical timeout (int.MaxValue), and reports only whether the write succeeded.
 */
namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopLDChannel : LicopBaseChannel
  {
    public LicopLDChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, false)
    {
    }
    public bool DownloadBinaryData(byte[] Data)
    {
      lock (mLicopChannel)
      {
        if (!WriteChannelBinary(Data, int.MaxValue))
        {
          return false;
        }
        return true;
      }
    }
  }
}
