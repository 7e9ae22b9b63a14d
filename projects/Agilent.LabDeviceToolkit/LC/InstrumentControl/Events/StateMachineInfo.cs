/*
 * Identifies one state machine on a device by its Id and forwards subscription calls to that
 * device, passing itself so the device knows which machine the handler is for.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Events
{
    public class StateMachineInfo : IStateMachineInfo
    {
        public string Id { get; internal set; }
        public ICL_BaseDevice Device { get; internal set; }

        public void Subscribe(StateMachineReceiver handler)
        {
            this.Device.SubscribeStateMachine(this, handler);
        }
        public void Unsubscribe(StateMachineReceiver handler)
        {
            this.Device.UnsubscribeStateMachine(this, handler);
        }

        public override string ToString()
        {
            return $"{this.Device.ModuleID}->{this.Id}";
        }
    }
}
