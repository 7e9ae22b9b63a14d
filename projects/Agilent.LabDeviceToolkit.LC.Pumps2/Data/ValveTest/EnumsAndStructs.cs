

/*
 * Enums for valve tests: the compensation outcome, the diagnosed valve defect, the channel tested,
 * and whether a valve or a signal is characterized.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data.ValveTest
{
    internal enum CompensationModes
    {
        Compensated,
        OverCompensated,
        UnderCompensated,
        AirOrWrongSolvent,
        PressureBuildUp,
        PressureFalling,  
        CompensationError
    }

    internal enum ValveDefectType
    {
        ValvesWorking, // f-None
        AIVdefect, // b-AIVfail
        OBVdefect, //c-OBVfail
        AIVorAirInSystem //d-AIVA-OR-AIR
    }

    internal enum Channels {ChannelA, ChannelB }
    internal enum Characterization { Valve, Signal }
}
