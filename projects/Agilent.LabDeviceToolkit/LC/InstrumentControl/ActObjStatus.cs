namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// No member is 0, so a default value matches none of the names.
    /// </summary>
    public enum ActObjStatus
    {
        Running = 1, // Running is 1 so it might be better compatible with earlier releases
        Aborted = 2,
        Finished = 3,
    }
}
