namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics
{
    /// <summary>
    /// Interface for the general Pump Head Information.
    /// </summary>
    public interface IPumpHeadInfo
    {
        /// <summary>
        /// Gets the part number.
        /// </summary>
        string PartNumber { get; }

        /// <summary>
        /// Gets the maximum pressure.
        /// </summary>
        int MaximumPressure { get; }

        /// <summary>
        /// Gets the maximum flow.
        /// </summary>
        int MaximumFlow { get; }

        /// <summary>
        /// Gets the piston diameter.
        /// </summary>
        double PistonDiameter { get; }

        /// <summary>
        /// Gets the dead volume.
        /// </summary>
        double DeadVolume { get; }
    }
}
