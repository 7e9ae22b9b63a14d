/*
 * Pairs a state machine with the receiver subscribed to its notifications.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Events
{
    internal class StateMachineSubscription
    {
        public IStateMachineInfo Stm { get; set; }
        public StateMachineReceiver Receiver { get; set; }
    }
}
