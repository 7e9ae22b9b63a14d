/*
 * Reply type that adds a buffer name and its total, erasible and limit counts to the base result.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    public class ICL_DiagCounterReply : ICL_Reply
    {
        public string BufferName { get; internal set; }
        public int Total { get; internal set; }
        public int Erasible { get; internal set; }
        public int Limit { get; internal set; }
    }
}
