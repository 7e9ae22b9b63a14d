/*
 * Writes messages through the shared Tracer trace source, passing Plugins as the message source.
 */
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
	public class PluginsTracer : Tracer
	{
		public PluginsTracer()
		{ }

		public void WriteLine(TraceLevel level, string message)
		{
			WriteLine(TracerMessageSource.Plugins, level, message);
		}
	}
}
