/*
 * Writes messages through the shared Tracer trace source, passing Communication as the message
 * source.
 */
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
	public class CommunicationTracer : Tracer
	{
		public CommunicationTracer()
		{ }

		public void WriteLine(TraceLevel level, string message)
		{
			WriteLine(TracerMessageSource.Communication, level, message);
		}
	}
}
