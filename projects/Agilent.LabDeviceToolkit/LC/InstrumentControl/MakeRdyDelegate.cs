/*
 * Parameterless work returning a bool, as ActiveObject runs it on its own thread.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    public delegate bool MakeRdyDelegate();
}
