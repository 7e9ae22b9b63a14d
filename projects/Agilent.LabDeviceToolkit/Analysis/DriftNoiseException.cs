/*
 * Exception the drift and noise calculator throws for a negative or unset time interval.
 */
using System;

namespace Agilent.LabDeviceToolkit.Analysis
{
	public class DriftNoiseException : Exception
	{
		public DriftNoiseException()
		{
		}

		public DriftNoiseException(string message)
			: base(message)
		{
		}
	}
}
