namespace Agilent.LabDeviceToolkit.LC.Samplers.Pump
{
    /// <summary>
    /// Channel selection rule
    /// CHANNEL_SINGLE: can only select one channel
    /// CHANNEL_DOUBLE: can select two channels or can select none 
    /// CHANNEL_MAX_TWO: can select two or less channels
    /// </summary>
    public enum SelectionRule
    {
        ///<summary>
        /// selections can only be one channel at a time
        /// </summary>
        CHANNEL_SINGLE = 1,
        ///<summary>
        /// selection can only be two channels to worka at the same time.
        /// </summary>
        CHANNEL_DOUBLE,
        ///<summary>
        /// User can select two channels or less than two channles. If user only selects one channel ,that channel is used for operations.
        /// </summary>
        CHANNEL_MAX_TWO,

        ///<summary>
        /// Used for Pump BakFunction
        /// </summary>
        ALL
    }
}
