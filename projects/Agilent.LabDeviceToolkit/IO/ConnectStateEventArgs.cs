using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// The EventArgs class for the <see cref="IPhysicalIO.ConnectStateChanged"/> events.
	/// </summary>
	/// <remarks>
	/// By convention, classes that derive from EventArgs have names that end with EventArgs.
	/// This <b>EventArgs</b> class is passed to any listeners of the 
	/// <b>ConnectStateStateChanged</b> event.
	/// </remarks>
    [Serializable()]
	public class ConnectStateEventArgs : EventArgs
	{
		private ConnectionState _previousState;
		private ConnectionState _currentState;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectStateEventArgs"/> class.
		/// </summary>
		public ConnectStateEventArgs() : this(ConnectionState.Unknown, ConnectionState.Unknown) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectStateEventArgs"/> class.
		/// </summary>
		/// <param name="previousState">The previous connection status of the communication pipe.</param>
		/// <param name="currentState">The current connection status of the communication pipe.</param>
		public ConnectStateEventArgs(ConnectionState previousState, ConnectionState currentState)
		{
			// Enum.IsDefined rejects integers cast to ConnectionState that match no declared
			// member, e.g. (ConnectionState)999. The setters do not check.
			if (!Enum.IsDefined(typeof(ConnectionState), previousState))
			{
				throw new ArgumentOutOfRangeException("previousState", IOResources.ArgumentOutOfRangeException_InvalidConnectionStatusEnumValue);
			}

			if (!Enum.IsDefined(typeof(ConnectionState), currentState))
			{
				throw new ArgumentOutOfRangeException("currentState", IOResources.ArgumentOutOfRangeException_InvalidConnectionStatusEnumValue);
			}

			_previousState = previousState;
			_currentState = currentState;
		}

		/// <summary>
		/// Gets or sets the previous connection status of the communication pipe.
		/// </summary>
		public ConnectionState PreviousState
		{
			get { return _previousState; }
			set { _previousState = value; }
		}

		/// <summary>
		/// Gets or sets the current connection status of the communication pipe.
		/// </summary>
		public ConnectionState CurrentState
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
        	// The parameterless constructor gives "Unknown -> Unknown"; an undefined value set
        	// later prints as its number.
        	return _previousState + " -> " + _currentState;
		}
	}
}
