/*
 * Sends a text command and reads the reply synchronously under the shared channel lock.
 * inTransaction is true from just before the write until the reply has been handled. It is cleared
 * at the end of each call, so if it is still set when a call begins, one message is read and
 * dropped first. An empty reply counts as a timeout, and the channel is closed and reopened before
 * returning.
 */
using System;

namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopINChannel : LicopBaseChannel
  {
    public LicopINChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, false)
    {
    }
    public LCReplyData SendCommand(string strCommand, int nTimeoutMS)
    {
      lock (mLicopChannel)
      {
        if (inTransaction)
        {
          // odavit eventy a nedoctene ACKy
          string strReadStr;
          // The text read here is discarded, and this read can wait up to nTimeoutMS before the
          // command is even sent.
          ReadChannel(out strReadStr, nTimeoutMS);
        }
        LCReplyData oReplyData = new LCReplyData();
        CopyChannelInfo(oReplyData);
        oReplyData.Command = strCommand;
        inTransaction = true;
        if (WriteChannel(strCommand, nTimeoutMS))
        {
          string strReadStr;
          ReadChannel(out strReadStr, nTimeoutMS);
          if (!string.IsNullOrEmpty(strReadStr))
          {
            oReplyData.CopyReplyData(strReadStr);
          }
          else
          {
            // Close is called before the timeout is recorded and Open afterwards, so the channel
            // is reopened before the reply is returned.
            Close();
            oReplyData.Type = LCReplyData.ReplyType.ReplyTimeout;
            Open();
          }
        }
        else
          oReplyData.Type = LCReplyData.ReplyType.ReplyImpossible;
        inTransaction = false;
        return oReplyData;
      }
    }
    private bool inTransaction = false;
  }
}
