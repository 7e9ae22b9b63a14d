/*
 * Identifies a state machine of a device and lets handlers subscribe to its state changes or
 * unsubscribe from them.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Events
{
    public interface IStateMachineInfo
    {
        string Id { get; }

        ICL_BaseDevice Device { get; }

        void Subscribe(StateMachineReceiver handler);

        void Unsubscribe(StateMachineReceiver handler);
    }
}
