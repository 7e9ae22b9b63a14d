/*
 * Defines the states, events and actions of a state machine that starts automation and later shuts
 * it down, plus a factory that builds its transition table. AddItem wires the route InitialState →
 * ActivatingFirstPlugin → FirstPluginActive → Initialized, and each step names the action to run.
 * From ActivatingFirstPlugin, FirstPluginActive or Initialized, a branch leads to
 * TerminatingAutomation and then to FinalState. Running the table, and deciding when an event
 * fires, is left to the FiniteStateMachine base class.
 */
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit
{
	/// <summary>
	/// Closes the generic base over its own three nested enums, so every state, transition and
	/// action in the table is typed to this machine.
	/// </summary>
	public class AutomationInitializationFSM: FiniteStateMachine<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>
	{
		/// <summary>
		/// Each member except None appears as a state in the table that AddItem builds.
		/// </summary>
		public enum States
		{
			None,
			InitialState,
			ActivatingFirstPlugin,
			FirstPluginActive,
			Initialized,
			TerminatingAutomation,
			FinalState
		}

		/// <summary>
		/// Events that move the machine between states; None is the event used on the transitions
		/// out of InitialState, ActivatingFirstPlugin and TerminatingAutomation.
		/// </summary>
		public enum Events
		{
			None,
			FirstPluginActivated,
			LastPluginActivated,
			Terminate
		}

		/// <summary>
		/// Each action is attached to one or more transitions and names the work done when that
		/// transition is taken.
		/// </summary>
		public enum Actions
		{
			None,
			ActivatingAsync,
			ActivatedAsync,
			InitializedAsync,
			TerminatingAsync,
			TerminatedAsync
		}

		/// <summary>
		/// Takes any table of states and its starting state and passes both to the base class;
		/// AddItem is the builder that supplies this machine's fixed table.
		/// </summary>
		public AutomationInitializationFSM(IEnumerable<FSMState<States, Events, Actions>> states, States initialStateId)
			: base(states, initialStateId)
        {
        }

		/// <summary>
		/// Each call returns a new machine with the same six-state table, starting at InitialState.
		/// </summary>
		public static AutomationInitializationFSM AddItem()
		{
			// From ActivatingFirstPlugin, FirstPluginActivated leads on with ActivatedAsync, while
			// the None event leads to TerminatingAutomation with TerminatingAsync. Terminate does
			// the same from FirstPluginActive and from Initialized. TerminatingAutomation reaches
			// FinalState on None with TerminatedAsync, and FinalState has no outgoing transitions.
			return new AutomationInitializationFSM
			(
				new[]
				{
					new FSMState<States, Events, Actions>(AutomationInitializationFSM.States.InitialState, FSMStateType.InitialState,
						new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>[]
						{
							new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(Events.None, States.ActivatingFirstPlugin, Actions.ActivatingAsync)
						}),
					new FSMState<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(AutomationInitializationFSM.States.ActivatingFirstPlugin,
						new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>[]
						{
							new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(Events.FirstPluginActivated, States.FirstPluginActive, Actions.ActivatedAsync),
							new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(Events.None, States.TerminatingAutomation, Actions.TerminatingAsync)
						}),
					new FSMState<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(AutomationInitializationFSM.States.FirstPluginActive,
						new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>[]
						{
							new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(Events.LastPluginActivated, States.Initialized, Actions.InitializedAsync),
							new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(Events.Terminate, States.TerminatingAutomation, Actions.TerminatingAsync)
						}),
					new FSMState<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(AutomationInitializationFSM.States.Initialized,
						new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>[]
						{
							new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(Events.Terminate, States.TerminatingAutomation, Actions.TerminatingAsync)
						}),
					new FSMState<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(AutomationInitializationFSM.States.TerminatingAutomation, FSMStateType.IntermediateState,
						new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>[]
						{
							new FSMTransition<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(Events.None, States.FinalState, Actions.TerminatedAsync)
						}),
					new FSMState<AutomationInitializationFSM.States, AutomationInitializationFSM.Events, AutomationInitializationFSM.Actions>(AutomationInitializationFSM.States.FinalState, FSMStateType.FinalState)
				},
				States.InitialState );
		}
	}
}
