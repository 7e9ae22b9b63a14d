namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Events
{
    /// <summary>
    /// A state machine state sent by the LC for which a listener can listen using an
    /// <see cref="ICL_BaseDevice"/>'s methods for subscribing to LC State Machine notifications.
    /// </summary>
    public record StateMachineState : IStateMachineState
    {
        public StateMachineState(string machineId, int stateNumeric, string state)
        {
            StateMachineId = machineId;
            StateNumeric = stateNumeric;
            State = state;
        }

        public string StateMachineId { get; }
        public int StateNumeric { get; }
        public string State { get; }
    }
}
