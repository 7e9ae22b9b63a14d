// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies
{
    /// <summary>
    /// Interface for device classes which can move the valve and manage the current valve position.
    /// </summary>
    public interface ICL_IValveDrive
    {
        /// <summary>
        /// Gets the valve information.
        /// </summary>
        ICL_ValveInfo ValveInfo { get; }

        /// <summary>
        /// Gets a value indicating whether the valve is simulated. Default is false. If true, Pos will not return any value.
        /// </summary>
        bool IsSimulatingValve { get; }

        /// <summary>
        /// Gets or sets the actual port position of valve. Setting the Pos will switch the valve position.
        /// </summary>
        int Pos { get; set; }
    }

    /// <summary>
    /// Interface for device classes which can move the valve and manage the current valve position.
    /// </summary>
    public interface ICL_IValveDriveProvider
    {
        /// <summary>
        /// Gets valve.
        /// </summary>
        ICL_IValveDrive ValveDrive { get; }
    }
}
