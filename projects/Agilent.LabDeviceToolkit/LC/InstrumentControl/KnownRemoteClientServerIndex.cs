/*
 * Known indices for remote client and server valves.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    public enum KnownRemoteClientServerIndex
    {
        /// <summary>
        /// Each value is Pump2DLCOffset plus a fixed number, so DeckValveA is 1091; Empty uses
        /// int.MinValue, far from all of them.
        /// </summary>
        Pump2DLCOffset = 1000,
        Pump2DLCDeckValveA = Pump2DLCOffset + 91,
        Pump2DLCDeckValveB = Pump2DLCOffset + 92,
        Pump2DLCSingleStackValve = Pump2DLCOffset + 95,
        Pump2DLCDiverterValve = Pump2DLCOffset + 96,
        Pump2DLCASMValve = Pump2DLCOffset + 98,
        Pump2DLCStandardDuoValve = Pump2DLCOffset + 99,
        Empty = int.MinValue,
    }
}
