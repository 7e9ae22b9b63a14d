namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics
{
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;

    /// <summary>
    /// Interface for the Pump Head Information.
    /// </summary>
    public interface IPrepPumpHeadInfo : IPumpHeadInfo
    {
        /// <summary>
        /// Gets the Head Type.
        /// </summary>
        ICL_Pump_Cetus.HeadTypes HeadType { get; }
    }
}
