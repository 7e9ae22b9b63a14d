// Stand-in for an LC instrument (see Program.cs): the multisampler's barcode reader cleaning mode
// and its front door, for the sampler plug-in's barcode reader cleaning tool. Not a model of real
// hardware.
namespace LicopModuleStandIn
{
    /// <summary>
    /// Barcode reader cleaning: BCR:CLEAN 1 puts the reader into its cleaning mode, BCR:CLEAN 0 takes
    /// it out (event 10181 once done; ~RDY? names "BCRCleaning" meanwhile); a sampler without a
    /// barcode reader (option BARCODEREADER) refuses it. The front door (OpenDoor, CloseDoor) keeps
    /// the sampler not ready while it is open (bit 18).
    /// </summary>
    public sealed partial class MultisamplerModule
    {
        private const int DoorOpenBit = 1 << 18;

        /// <summary>The barcode reader is in its cleaning mode.</summary>
        public bool BCRCleaning { get; private set; }

        public bool DoorOpen { get { return (NotReadyBits & DoorOpenBit) != 0; } }

        public void OpenDoor()
        {
            lock (Sync)
                SetNotReady(DoorOpenBit, true);
        }

        public void CloseDoor()
        {
            lock (Sync)
                SetNotReady(DoorOpenBit, false);
        }

        private string Cleaning(string header, string argument)
        {
            switch (header)
            {
                case "BCR:CLEAN":
                    {
                        bool on = Number(argument, 0, 1) == 1;
                        if (!Options.Contains("BARCODEREADER"))
                            throw new System.InvalidOperationException();
                        After(500, () =>
                        {
                            BCRCleaning = on;
                            Raise("EF", 10181, on ? 1 : 0);
                        });
                        return "";
                    }
                default: return null;
            }
        }
    }
}
