/*
 * Callback receiving the state machine that changed and its new State.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Events
{
    public delegate void StateMachineReceiver(IStateMachineInfo sender, State newState);
}
