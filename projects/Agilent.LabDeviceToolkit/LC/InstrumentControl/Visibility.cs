namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// Specifies kind of Visibility of an item on UI.
    /// </summary>
    public enum Visibility
    {
        // if not defined in domain model - determine this by its functionality
        Unknown = -1,

        // not visible
        None = 0,

        // configured in domain model with Visibility: NONE, LITE, FULL etc.
        Lite = 10,
        /// <summary>
        /// From Lite to DEV the values step by 10. Only the listed numbers have names.
        /// </summary>
        Full = 20,
        CE = 30,
        IS = 40,
        DEV = 50,
    }
}
