/*
 * Immutable transition holding the triggering event id, the target state id and an action;
 * FSMState treats an event id that converts to zero as a transition without an event.
 */
using System;

namespace Agilent.LabDeviceToolkit
{
    public class FSMTransition<StateIdT, EventIdT, ActionIdT> where StateIdT : IComparable, IFormattable, IConvertible where EventIdT : IComparable, IFormattable, IConvertible where ActionIdT : IComparable, IFormattable, IConvertible
    {

        public readonly EventIdT EventId;
        public readonly StateIdT TargetStateId;
        public readonly ActionIdT Action;

        public FSMTransition(EventIdT eventId, StateIdT targetStateId, ActionIdT action)
        {
            this.EventId = eventId;
            this.TargetStateId = targetStateId;
            this.Action = action;
        }
        
    }
}
