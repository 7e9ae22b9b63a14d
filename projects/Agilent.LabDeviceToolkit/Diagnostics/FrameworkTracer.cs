/*
 * Writes messages through the shared Tracer trace source, passing Framework as the message source.
 */
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
	public class FrameworkTracer : Tracer
	{
		public FrameworkTracer()
		{ }

		public void WriteLine(TraceLevel level, string message)
		{
			WriteLine(TracerMessageSource.Framework, level, message);
		}
	}
}
