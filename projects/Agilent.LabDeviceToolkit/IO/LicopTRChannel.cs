/*
 * Sends command strings on a TR channel and turns each received packet into unparsed text.
 * SendCommand reports only whether WriteChannel succeeded and reads no reply content. ProcessData
 * converts each received byte array into a string of the same length.
 */
using System;
using System.Linq;
using System.Text;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.IO
{
   internal class LicopTRChannel : LicopBaseChannel
   {
      /******************************************************************************
      *                              Constructors
      * ***************************************************************************/
      public LicopTRChannel(ILicopChannel licopChannel, int nChannelID)
         : base(licopChannel, nChannelID, true)
      {
      }

      /******************************************************************************
      *                             Public API
      * ***************************************************************************/
      public LCReplyData SendCommand(string strCommand, int nTimeoutMS)
      {
         // Locks on the channel object so concurrent SendCommand calls on this instance write one
         // at a time.
         lock (mLicopChannel)
         {
            // return instance
            LCReplyData lcReplyData = new LCReplyData();

            // copy channel information
            CopyChannelInfo(lcReplyData);

            // set command
            lcReplyData.Command = strCommand;

            // execute operation and evaluate result
            if (WriteChannel(strCommand, nTimeoutMS))
            {
               // ReplyAccepted reflects only that WriteChannel returned true within the given
               // timeout; nothing from the module is parsed here.
               lcReplyData.Type = LCReplyData.ReplyType.ReplyAccepted;
            }
            else
            {
               // A failed write gives ReplyImpossible rather than an exception.
               lcReplyData.Type = LCReplyData.ReplyType.ReplyImpossible;
            }

            return lcReplyData;
         }
      }

      /******************************************************************************
      *                             Protected methods
      *******************************************************************************/
      protected override LCBaseData ProcessData(object oData)
      {
         // return instance
         LCUnparsedStringData lcData = new LCUnparsedStringData();

         // copy channel information
         CopyChannelInfo(lcData);

         // convert to byte array
         byte[] rawData = (byte[])oData;
         StringBuilder strBuilder = new StringBuilder();
         // Unlike the RD channel, every byte is kept, control bytes included, each mapped to the
         // char with the same code.
         for (int i = 0; i < rawData.Length; i++)
         {
            strBuilder.Append((char)rawData[i]);
         }
         lcData.Data = strBuilder.ToString();

         return lcData;
      }
   }
}
