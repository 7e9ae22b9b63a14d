namespace Agilent.LabDeviceToolkit.LC.Pumps2 {
    /// <summary>
    /// Defines the rules for how Parameters can be selected. 
    /// </summary>
    public enum SelectionRule {
        CHANNEL_SINGLE = 0b00000001,
        CHANNEL_DOUBLE = 0b00000010,
        /// <summary>
        /// Bit pattern equals CHANNEL_SINGLE | CHANNEL_DOUBLE combined.
        /// </summary>
        CHANNEL_MAX_TWO = 0b00000011,
        /// <summary>
        /// Separate bit, not combined with the channel counts.
        /// </summary>
        ALL = 0b00000100,
    }
}
