/*
 * Lamp states as fixed numeric codes for ignition, off and on.
 */
namespace Agilent.LabDeviceToolkit.CE.Common
{
    public enum UVLampState
    {
        Ignition = 7400,
        Off = 7403,
        On = 7404
    }
}
