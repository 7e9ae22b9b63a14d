/*
 * Parking kinds: loops or deck valves, with Unknown as the default.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.CapillaryLeak2DLC
{
    internal enum ParkingType
    {
        Unknown,
        Loops,
        DeckValves
    }
}
