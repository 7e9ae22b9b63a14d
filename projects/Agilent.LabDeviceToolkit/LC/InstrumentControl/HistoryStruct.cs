#region Using directives

using System;

#endregion

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// Class to hold a module history structure
    internal class HistoryStruct : IComparable<HistoryStruct>
    {
        private DateTime _TimeStamp;
        private string _Sender;
        private string _ModuleID;
        private string _Message;

        // A message (could be a Reply, an Event or a program message)
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        // Where the message is coming from : Event, Reply or Command
        public string Sender
        {
            get { return _Sender; }
            set { _Sender = value; }
        }
        // Which module the message came from
        public string ModuleID
        {
            get { return _ModuleID; }
            set { _ModuleID = value; }
        }
        // When the message was recorded
        public DateTime TimeStamp
        {
            get { return _TimeStamp; }
            set { _TimeStamp = value; }
        }

        // Provide customized ToString function
        public override string ToString()
        {
            // Produces text such as "time --- Reply --- ModuleID --- message".
            return
            TimeStamp.ToString() + " --- " +
            Sender + " --- " +
            ModuleID + " --- " +
            Message;
        }

        // Provide ability to sort HistoryStructs by their time stamps
        public int CompareTo(HistoryStruct other)
        {
            return this.TimeStamp.CompareTo(other.TimeStamp);
        }
    }
}
