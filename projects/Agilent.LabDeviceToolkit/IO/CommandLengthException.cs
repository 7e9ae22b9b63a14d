/*
 * Exception type with only a parameterless constructor and no data of its own.
 */
using System;

namespace Agilent.LabDeviceToolkit.IO
{
	[Serializable]
	public class CommandLengthException : Exception
	{
		public CommandLengthException() { }
	}
}
