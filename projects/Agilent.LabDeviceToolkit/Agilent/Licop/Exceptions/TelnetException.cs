using System;

namespace Agilent.Licop.Exceptions
{
	/// <summary>
	/// Thrown by <see cref="TelnetClient"/> when it is used without a connection.
	/// </summary>
	public class TelnetException : Exception
	{
		public TelnetException(string message) : base(message)
		{
		}
	}
}
