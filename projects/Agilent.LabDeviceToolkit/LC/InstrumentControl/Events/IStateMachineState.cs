/*
 * Exposes a state machine's current state as a number and as text.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Events
{
    public interface IStateMachineState
    {
        string StateMachineId { get; }

        int StateNumeric { get; }

        string State { get; }
    }
}
