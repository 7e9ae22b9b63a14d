// Note: This file is generated. Please do not edit manually.
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris
{
    /// <summary>
    /// The available gratings.
    /// </summary>
    public enum Grating
    {
        Ex = 0,
        Em = 1,
    }

    /// <summary>
    /// The master modes.
    /// </summary>
    public enum MasterMode
    {
        SingleWavelength = 0,
        MultiWavelength = 1,
        OnlineSpectra = 2,
        Scan3D = 3,
        Eval = 4,
    }

    /// <summary>
    /// Specifies the optical filter positions.
    /// </summary>
    public enum OpticalFilterPosition
    {
        Home = 0,
        Open = 1,
        SecondOrder = 2,
        Shutter = 3,
        Calibration = 4,
        Filter2 = 5,
        LimitValue = 6,
        None = 7,
    }

    /// <summary>
    /// Specifies the PMT gain settings.
    /// </summary>
    public enum PmtGain
    {
        Low = 0,
        Medium = 1,
        High = 2,
    }

    /// <summary>
    /// Specifies the reference PD gain settings.
    /// </summary>
    public enum RefGain
    {
        Low = 0,
        High = 1,
    }

    /// <summary>
    /// Specifies the lamp states.
    /// </summary>
    public enum SolarisLampState
    {
        OFF = 30100,
        ON = 30101,
        IGNITION = 30102,
        WARM_UP = 30103,
        UNAVAILABLE = 30104,
    }
}
