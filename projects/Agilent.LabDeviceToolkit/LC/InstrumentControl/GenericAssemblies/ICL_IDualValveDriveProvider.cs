// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies
{
    /// <summary>
    /// Interface for device classes which can move the valve and manage the current valve position.
    /// </summary>
    public interface ICL_IDualValveDriveProvider
    {
        /// <summary>
        /// Gets valve 1.
        /// </summary>
        ICL_IValveDrive ValveDrive1 { get; }

        /// <summary>
        /// Gets valve 2.
        /// </summary>
        ICL_IValveDrive ValveDrive2 { get; }
    }
}
