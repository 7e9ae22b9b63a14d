/*
 * Exception with a default constructor and one that passes a message to the base.
 */
using Agilent.LabDeviceToolkit.Common;
using System;

namespace Agilent.LabDeviceToolkit.IO
{
	[Serializable]
	public class LCChannelNotFoundException : System.Exception
	{
		public LCChannelNotFoundException() { }
		public LCChannelNotFoundException(string message) : base(message) { }
	}
}
