/*
 * Tests whether a device, optionally together with a path id, matches an ignore rule.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    public interface IIgnorePath
    {
        bool IsMatch(ICL_BaseDevice device);
        bool IsMatch(ICL_BaseDevice device, string pathId);
    }
}
