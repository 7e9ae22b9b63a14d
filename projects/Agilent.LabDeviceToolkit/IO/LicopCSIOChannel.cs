/*
 * Sends text commands and waits for the reply, which arrives asynchronously through ProcessData
 * rather than by a direct read. SendCommand stores the command's first two characters in
 * mstrCANSlaveIO, resets the event and writes the command with an "IN" prefix. It then blocks on
 * mCANSlaveSync, which ProcessData signals after overwriting mstrCANSlaveIO with the body of an
 * incoming "in" packet. Incoming "ev" packets become event objects instead. The reset must come
 * before the write so that a signal left over from an earlier packet cannot satisfy the wait.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Agilent.LabDeviceToolkit.IO
{
  internal class LicopCSIOChannel : LicopBaseChannel
  {
    public LicopCSIOChannel(ILicopChannel licopChannel, int nChannelID)
      : base(licopChannel, nChannelID, true)
    {
      mCANSlaveSync = new AutoResetEvent(false);
      mstrCANSlaveIO = "";
    }
    public LCReplyData SendCommand(string strCommand, int nTimeoutMS)
    {
      lock (mLicopChannel)
      {
        LCReplyData oReplyData = new LCReplyData();
        CopyChannelInfo(oReplyData);
        oReplyData.Command = strCommand;
        strCommand = FirstPartToLower(strCommand);
        // Shared with ProcessData, which replaces this value with the reply body before it sets
        // the event.
        mstrCANSlaveIO = strCommand.Substring(0, 2);
        mCANSlaveSync.Reset();
        if (WriteChannel("IN" + strCommand, nTimeoutMS))
        {
          string strReply = "";
          // On timeout strReply stays empty, so the two-character prefix left in mstrCANSlaveIO is
          // never returned as a reply.
          if (mCANSlaveSync.WaitOne(nTimeoutMS, false))
          {
            strReply = mstrCANSlaveIO;
          }
          if (strReply.Length > 0)
          {
            oReplyData.CopyReplyData(strReply);
          }
          else
            oReplyData.Type = LCReplyData.ReplyType.ReplyTimeout;
        }
        else
          oReplyData.Type = LCReplyData.ReplyType.ReplyImpossible;
        return oReplyData;
      }
    }
    protected override LCBaseData ProcessData(object oData)
    {
      // The prefix test ignores case, and the two prefix characters are removed before the rest is
      // passed on. Replies and unknown packets return null, so only events are handed back from
      // here.
      string strData = Encoding.UTF8.GetString((byte[])oData);
      if (strData.ToLower().StartsWith("ev"))
      {
        strData = strData.Remove(0, 2);
        LCEventData oEvent = new LCEventData();
        CopyChannelInfo(oEvent);
        oEvent.CopyEventData(strData);
        return oEvent;
      }
      else if (strData.ToLower().StartsWith("in"))
      {
        strData = strData.Remove(0, 2);
        mstrCANSlaveIO = strData;
        mCANSlaveSync.Set();
      }
      else
        IxteVexDevDrv.mTracer.WriteError(ChannelFullName + ": unknown data type in packet '" + strData + "'");
      return null;
    }
    private string FirstPartToLower(string strCommand)
    {
      // Only the first space-separated word is lowercased; for example "SET Value A" becomes "set
      // Value A".
      string[] strRes = strCommand.Split(new char[] { ' ' }, 2);
      if (strRes.Length < 2) return strRes[0].ToLower();
      else
        return strRes[0].ToLower() + " " + strRes[1];
    }
    private AutoResetEvent mCANSlaveSync;
    private string mstrCANSlaveIO;
  }
}
