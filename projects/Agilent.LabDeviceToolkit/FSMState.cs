/*
 * Immutable description of one state in a generic finite state machine whose state, event and
 * action ids are IConvertible values. The shorter constructors fill in defaults (state type State,
 * action default(ActionIdT), no transitions). The full constructor validates final states and
 * sorts transitions into two lookups: those with a nonzero event id keyed by event, and those
 * whose event id converts to zero keyed by target state. A value converting to zero therefore
 * stands for no event or no action.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.LabDeviceToolkit
{
    #region Finite State Machine
    public class FSMState<StateIdT, EventIdT, ActionIdT> where StateIdT : IComparable, IFormattable, IConvertible where EventIdT : IComparable, IFormattable, IConvertible where ActionIdT : IComparable, IFormattable, IConvertible
    {
        #region Public Methods

        public readonly StateIdT StateId;
        public readonly FSMStateType StateType;
        public readonly ActionIdT Action;
        public readonly List<FSMTransition<StateIdT, EventIdT, ActionIdT>> Transitions;
        /// <summary>
        /// Holds one transition per event id, because Dictionary keys are unique.
        /// </summary>
        public readonly Dictionary<EventIdT, FSMTransition<StateIdT, EventIdT, ActionIdT>> TransitionsByEvent;
        /// <summary>
        /// Holds event-less transitions, one per target state.
        /// </summary>
        protected internal readonly Dictionary<StateIdT, FSMTransition<StateIdT, EventIdT, ActionIdT>> TransitionsWithoutEvent;

        public FSMState(StateIdT stateId) : this(stateId, (IEnumerable<FSMTransition<StateIdT, EventIdT, ActionIdT>>)null)
        {
        }

        public FSMState(StateIdT stateId, FSMStateType stateType) : this(stateId, stateType, (IEnumerable<FSMTransition<StateIdT, EventIdT, ActionIdT>>)null)
        {
        }

        public FSMState(StateIdT stateId, ActionIdT action) : this(stateId, action, (IEnumerable<FSMTransition<StateIdT, EventIdT, ActionIdT>>)null)
        {
        }

        public FSMState(StateIdT stateId, IEnumerable<FSMTransition<StateIdT, EventIdT, ActionIdT>> transitions) : this(stateId, default(ActionIdT), transitions)
        {
        }

        public FSMState(StateIdT stateId, FSMStateType stateType, IEnumerable<FSMTransition<StateIdT, EventIdT, ActionIdT>> transitions) : this(stateId, stateType, default(ActionIdT), transitions)
        {
        }

        public FSMState(StateIdT stateId, ActionIdT action, IEnumerable<FSMTransition<StateIdT, EventIdT, ActionIdT>> transitions) : this(stateId, FSMStateType.State, action, transitions)
        {
        }

        public FSMState(StateIdT stateId, FSMStateType stateType, ActionIdT action, IEnumerable<FSMTransition<StateIdT, EventIdT, ActionIdT>> transitions)
        {
            // Only FinalState is validated; any other type, State included, passes unchecked.
            switch (stateType)
            {
                case FSMStateType.IntermediateState:
                    break;
                case FSMStateType.InitialState:
                    break;
                case FSMStateType.FinalState:
                    // A final state needs an action converting to 0 and null transitions; an empty
                    // but non-null sequence is still rejected.
                    if (action.ToInt32(CultureInfo.InvariantCulture) != 0)
                        throw new ArgumentException("a final state must not have an action", "action");
                    if (transitions != null)
                        throw new ArgumentException("a final state must not have transitions", "transitions");
                    break;
            }
            
            this.StateId = stateId;
            this.StateType = stateType;

            // The collections are created even without transitions, so these fields are never
            // null.
            Transitions = new List<FSMTransition<StateIdT, EventIdT, ActionIdT>>();
            TransitionsWithoutEvent = new Dictionary<StateIdT, FSMTransition<StateIdT, EventIdT, ActionIdT>>();
            TransitionsByEvent = new Dictionary<EventIdT, FSMTransition<StateIdT, EventIdT, ActionIdT>>();

            if (transitions != null)
            {
                foreach (FSMTransition<StateIdT, EventIdT, ActionIdT> tr in transitions)
                {
                    Transitions.Add(tr);
                    
                    // Dictionary.Add throws ArgumentException on a duplicate key, so two
                    // transitions on the same event, or two event-less transitions to the same
                    // target, make the constructor fail.
                    if (tr.EventId.ToUInt32(CultureInfo.InvariantCulture) != 0)
                        TransitionsByEvent.Add(tr.EventId, tr);
                    else
                        TransitionsWithoutEvent.Add(tr.TargetStateId, tr);
                }
            }

            this.Action = action;
        }


        #endregion
    }
    #endregion


}
