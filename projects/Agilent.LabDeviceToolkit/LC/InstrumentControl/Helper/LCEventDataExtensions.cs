/*
 * Converts an LC event into an immutable StateMachineState record, copying the event's state
 * machine id, code number and code description in that order.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Events;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    internal static class LCEventDataExtensions
    {
        public static IStateMachineState ToStateMachineState(this LCEventData eventData)
        {
            return new StateMachineState(
                eventData.StateMachine,
                eventData.CodeNumber,
                eventData.CodeDescription
            );
        }
    }
}
