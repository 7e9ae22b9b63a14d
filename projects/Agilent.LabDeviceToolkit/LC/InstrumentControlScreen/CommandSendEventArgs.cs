/*
 * Carries a reply object and the name of the button behind a command send to the event's handlers.
 */
using System;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;


namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public class CommandSendEventArgs : EventArgs
    {
        private LCReplyData mRepData;
        private string mButtonName;

        /// <summary>
        /// Both values are fixed here; the class offers no setters, so handlers can only read them.
        /// </summary>
        public CommandSendEventArgs(LCReplyData repData, string buttonName)
        {
            mRepData = repData;
            mButtonName = buttonName;
        }

        public LCReplyData ReplyData
        {
            get
            {
                return mRepData;
            }
        }

        public string ButtonName
        {
            get
            {
                return mButtonName;
            }
        }
    }
}
