namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// Takes the ActiveObject that the callback concerns.
    /// </summary>
    public delegate void ActiveCallback(ActiveObject obj);
}
