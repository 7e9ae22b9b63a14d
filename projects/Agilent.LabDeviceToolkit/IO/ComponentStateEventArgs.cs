using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// The EventArgs class for the <see cref="IPhysicalIO.ComponentStateChanged"/> events.
	/// </summary>
	/// <remarks>
	/// By convention, classes that derive from EventArgs have names that end with EventArgs.
	/// This <b>EventArgs</b> class is passed to any listeners of the 
	/// <b>ComponentStateChanged</b> event.
	/// </remarks>
	[Serializable()]
	public class ComponentStateEventArgs : EventArgs
	{
		private ComponentState _previousState;
		private ComponentState _currentState;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentStateEventArgs"/> class.
		/// </summary>
		public ComponentStateEventArgs() : this(ComponentState.Unknown, ComponentState.Unknown) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentStateEventArgs"/> class.
		/// </summary>
		/// <param name="previousState"><see cref="ComponentState"/> previous state.</param>
		/// <param name="currentState"><see cref="ComponentState"/> current state.</param>
		public ComponentStateEventArgs(ComponentState previousState, ComponentState currentState)
		{
			// Enum.IsDefined rejects values cast from integers outside the declared members, e.g.
			// (ComponentState)999. Only the constructor checks; the setters accept any value.
			if (!Enum.IsDefined(typeof(ComponentState), previousState))
			{
				throw new ArgumentOutOfRangeException("previousState", IOResources.ArgumentOutOfRangeException_InvalidComponentStateEnumValue);
			}

			if (!Enum.IsDefined(typeof(ComponentState), currentState))
			{
				throw new ArgumentOutOfRangeException("currentState", IOResources.ArgumentOutOfRangeException_InvalidComponentStateEnumValue);
			}

			_previousState = previousState;
			_currentState = currentState;
		}

		/// <summary>
		/// <see cref="ComponentState"/> component's previous state.
		/// </summary>
		public ComponentState PreviousState
		{
			get { return _previousState; }
			set { _previousState = value; }
		}

		/// <summary>
		/// <see cref="ComponentState"/> component's current state.
		/// </summary>
		public ComponentState CurrentState
		{
			get { return _currentState; }
			set { _currentState = value; }
		}

		/// <summary>
		/// Returns a useful <see cref="string"/> representation of this instance.
		/// </summary>
		/// <returns>A <see cref="string"/> that represents this instance.</returns>
		public override string ToString()
		{
			// The parameterless constructor gives "Unknown -> Unknown"; an undefined value
			// assigned through a setter prints as its number.
			return _previousState + " -> " + _currentState;
		}
	}
}
