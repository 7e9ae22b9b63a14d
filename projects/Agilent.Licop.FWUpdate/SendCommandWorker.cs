/*
 * Sends one command to a module on its own named thread and reports the reply through
 * CommandFinished together with the caller's tag. Start creates and starts the thread, and
 * SendCommand runs on it. SendCommand turns any exception into an error reply, optionally pauses,
 * and then raises the event, so handlers run on the worker thread.
 */
using System;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    class SendCommandWorker
    {
        public event EventHandler<CommandFinishedEventArgs> CommandFinished;

        Thread workerThread = null;
        AgilentNETLICOPConnector licopConnector = null;
        LicopCommand command = null;
        /// <summary>
        /// Zero or negative values skip the pause after the command.
        /// </summary>
        int waitAfterCommandMS = -1;
        object tag = null;

        public SendCommandWorker(AgilentNETLICOPConnector licopConnector, LicopCommand command, int waitAfterCommandMS, object tag)
        {
            this.licopConnector = licopConnector;
            this.command = command;
            this.waitAfterCommandMS = waitAfterCommandMS;
            this.tag = tag;
        }

        /// <summary>
        /// Each call starts a new thread, so calling it twice sends the command twice.
        /// </summary>
        public void Start()
        {
            workerThread = new Thread(SendCommand);
            workerThread.Name = this.GetType().Name + "_Thread";
            workerThread.Start();
        }

        private void SendCommand()
        {
            LCReplyData licopReply = null;
            try
            {
                licopReply = FirmwareDownloadUtilities.SendCommand(licopConnector, command.ModuleUniqueIdentifier, command.Command, command.ChannelName);
            }
            catch
            {
                // Any exception becomes an error-typed reply, so handlers still get a non-null
                // reply.
                licopReply = new LCReplyData();
                licopReply.Type = LCReplyData.ReplyType.ReplyError;
            }

            if (waitAfterCommandMS > 0)
            {
                // The pause delays only the event, not the send.
                Thread.Sleep(waitAfterCommandMS);
            }

            if (CommandFinished != null)
                CommandFinished(this, new CommandFinishedEventArgs(licopReply, tag));
        }
    }
}
