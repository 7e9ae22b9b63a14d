/*
 * Represents one state of an LC state machine as reported in an event: Id and Name read straight
 * through to the wrapped LCEventData, so UnderlyingEvent must be set before either is read.
 */
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Events
{
    public class State
    {
        public int Id
        {
            get
            {
                return this.UnderlyingEvent.CodeNumber;
            }
        }

        public string Name
        {
            get
            {
                return this.UnderlyingEvent.CodeDescription;
            }
        }
        public IStateMachineInfo StateMachine;

        public LCEventData UnderlyingEvent { get; internal set; }

        public override string ToString()
        {
            return $"STM: {this.StateMachine} State: {this.Name} ({this.Id})";
        }
    }
}
