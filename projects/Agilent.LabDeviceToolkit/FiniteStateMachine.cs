using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// A finite state machine over FSMStates. An event moves the machine along the current state's
    /// transition for that event; events without a transition are ignored. An initial or
    /// intermediate state is left at once through its transition that needs no event (value 0).
    /// </summary>
    public class FiniteStateMachine<StateIdT, EventIdT, ActionIdT> where StateIdT : IComparable, IFormattable, IConvertible where EventIdT : IComparable, IFormattable, IConvertible where ActionIdT : IComparable, IFormattable, IConvertible
    {
        private readonly Dictionary<StateIdT, FSMState<StateIdT, EventIdT, ActionIdT>> states = new Dictionary<StateIdT, FSMState<StateIdT, EventIdT, ActionIdT>>();
        private readonly StateIdT initialStateId;
        private readonly object sync = new object();

        public FiniteStateMachine(IEnumerable<FSMState<StateIdT, EventIdT, ActionIdT>> states, StateIdT initialStateId)
        {
            foreach (FSMState<StateIdT, EventIdT, ActionIdT> state in states)
                this.states.Add(state.StateId, state);

            if (!this.states.ContainsKey(initialStateId))
                throw new ArgumentException("the initial state is not one of the states", "initialStateId");

            this.initialStateId = initialStateId;
        }

        /// <summary>
        /// The state the machine is in; null until Run is called.
        /// </summary>
        public FSMState<StateIdT, EventIdT, ActionIdT> CurrentState { get; private set; }

        /// <summary>
        /// Starts (or restarts) the machine in its initial state.
        /// </summary>
        public void Run()
        {
            lock (sync)
            {
                Enter(states[initialStateId]);
            }
        }

        /// <summary>
        /// Follows the current state's transition for the event, if it has one.
        /// </summary>
        public void HandleEvent(EventIdT eventId)
        {
            lock (sync)
            {
                if (CurrentState == null)
                    return;

                FSMTransition<StateIdT, EventIdT, ActionIdT> transition = null;
                if (eventId.ToUInt32(CultureInfo.InvariantCulture) != 0)
                    CurrentState.TransitionsByEvent.TryGetValue(eventId, out transition);
                else if (CurrentState.Transitions.Count > 0)
                    transition = CurrentState.Transitions.Find(t => t.EventId.ToUInt32(CultureInfo.InvariantCulture) == 0);

                if (transition != null)
                    Enter(states[transition.TargetStateId]);
            }
        }

        private void Enter(FSMState<StateIdT, EventIdT, ActionIdT> state)
        {
            CurrentState = state;
            if ((state.StateType == FSMStateType.InitialState || state.StateType == FSMStateType.IntermediateState)
                && state.TransitionsWithoutEvent.Count > 0)
            {
                foreach (FSMTransition<StateIdT, EventIdT, ActionIdT> transition in state.TransitionsWithoutEvent.Values)
                {
                    Enter(states[transition.TargetStateId]);
                    return;
                }
            }
        }
    }
}
