/*
 * Exception carrying no message or data beyond what the base Exception provides.
 */
using Agilent.LabDeviceToolkit.Common;
using System;

namespace Agilent.LabDeviceToolkit.IO
{
	[Serializable]
	public class LCModuleNotFoundException : System.Exception
	{
		public LCModuleNotFoundException() { }
	}
}
