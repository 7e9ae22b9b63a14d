namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
    /// <summary>
    /// Event codes of the pump's low-pressure leak measurement (KPRS). The values are not known
    /// from the callers; they follow the pump's other leak measurement events (2245 ff).
    /// </summary>
    internal enum CyLC_Events
    {
        EV_KPRS_MEAS_LEAK_LOW_FINISHED = 2260,
        EV_KPRS_MEAS_LEAK_LOW_STOPPED = 2261,
        EV_KPRS_MEAS_LEAK_LOW_ABORTED = 2262
    }
}
