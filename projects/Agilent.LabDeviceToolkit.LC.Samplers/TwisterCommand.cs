namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// This structure is used to represent the command to be excute in sampler
    /// </summary>
    public struct TwisterCommand
    {
        /// <summary>
        /// The command itself
        /// </summary>
        public string Command;
        /// <summary>
        /// The timeout used when executing the command 
        /// </summary>
        public int Timeout;
        /// <summary>
        /// The Status bit to check when command completion
        /// </summary>
        public int StatusBit;
        /// <summary>
        /// The Status bit value when command completion.
        /// </summary>
        public string StatusValue;
        /// <summary>
        /// True if the vertical home position is required after command completion.
        /// This is the default to save time.
        /// </summary>
        public bool VerticalHomeRequired;
    }
}
