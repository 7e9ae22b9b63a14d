/*
 * Numeric status codes for the CE instrument's vial handler, vials, pump, tray door, lifter
 * positions and pressure control, plus the license levels.
 */
namespace Agilent.LabDeviceToolkit.CE.Common
{
    /// <summary>
    /// Implicit values follow declaration order, LDT = 0 to FSE = 3, so inserting a member shifts
    /// every later value.
    /// </summary>
    public enum LicenseLevel
    {
        LDT,
        Lite,
        Full,
        FSE
    }
    public enum VialHandlerState
    {
        NotInitialized = 15090,
        Ready = 15091,
        Error = 15092,
        RemoveDuplicateVial = 15093,
        RemoveUnknownVial = 15094,
        DoorOpen = 15095,
        Busy = 15096,
        ServiceMode = 15097
    }

    public enum VialState
    {
        Tray = 0,
        Inlet = 1,
        Outlet = 2,
        Replenish = 3,
        Unknown = 4
    }

    public enum PumpState
    {
        Inactive = 15020,
        Active = 15021,
        Error = 15022
    }

    public enum TrayDoorState
    {
        Open = 15110,
        Closed = 15111,
        OpenOverride = 15112
    }

    public enum LifterPositionIndex  // zero value is must!
    {
        /// <summary>
        /// Values 1 and 4 are unused, so casting an integer from 0 to 13 yields a named member only
        /// for the listed numbers.
        /// </summary>
        Unloaded = 0,
        Loaded = 2,
        Sealed = 3,

        CapillaryAtBottomOfVial = 5,
        Capillary15mmAboveBottomOfVial = 6,

        LowerAlignmentLong = 7,
        UpperAlignmentLong = 8,

        LowerAlignmentShort = 9,
        UpperAlignmentShort = 10,

        LowerAlignmentReplenish = 11,
        UpperAlignmentReplenish = 12,

        Custom = 13
    }

    public enum PressureControlState
    {
        Off,                                                         // Off
        On                                                           // On
    }
}
