/*
 * Internal needle positions, wash and waste, numbered from one.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    internal enum NeedleInternalPosition
    {
        Wash = 1,
        Waste = 2,
    }
}
