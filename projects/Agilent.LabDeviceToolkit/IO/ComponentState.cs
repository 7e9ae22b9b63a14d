namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Defines how the component was evaluated.
    /// </summary>
    public enum ComponentState
    {
        /// <summary>
        /// The component has not been evaluated yet.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Everything checks out. Component appears to connect to the unit.
        /// </summary>
        Valid,

        /// <summary>
        /// Invalid. Indicates the components should not be connected to the unit.
        /// </summary>
        Invalid
    }
}
