namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris
{
    /// <summary>
    /// The state machines of the Solaris detector that a test waits on, by the name the module
    /// reports them under; Analysis is the run state machine (state 111: ready for analysis).
    /// </summary>
    public enum SolarisPumpState
    {
        Analysis,
    }
}
