using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions
{
    /// <summary>
    /// This exception is thrown whenever a method on LCReplyData is called for an LCReplyData instance
    /// whose request was not accepted.
    /// </summary>
    [Serializable]
    public class LCCommandFailedException : ICLException
    {
        private readonly LCReplyData lcReplyData;

        public LCReplyData Reply
        {
            get
            {
                return lcReplyData;
            }
        }
        public int ReplyCode
        {
            get
            {
                return lcReplyData.CodeNumber;
            }
        }
        /// <summary>
        /// The message combines the reply type, the raw reply text and the code description.
        /// </summary>
        internal LCCommandFailedException(LCReplyData reply) : base($"Command Failed ({reply.Type}): {reply.UnParsed} ({reply.CodeDescription})")
        {
            this.lcReplyData = reply;
        }
    }

}
