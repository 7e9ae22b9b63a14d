/*
 * Enumerates three compressibility choices, left, right or all, numbered from zero.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    public enum CompressibilityOptions
    {
        LEFT = 0,
        RIGHT = 1,
        ALL = 2,
    }
}
