using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
	/// <summary>
	/// Process-wide shared instance, reached through Instance. Tracer names it and adds it as a
	/// default listener.
	/// </summary>
	public sealed class PluginsTracerListener : DefaultTraceListener
	{
		public PluginsTracerListener()
		{
			// Initial level Error; Tracer.SetTraceLevel for Plugins adjusts it.
			Filter = new PluginsTracerFilter(TraceLevel.Error);
		}

		public static PluginsTracerListener Instance
		{
			get
			{
				// Thread safe initialization by explicitly deferred nested class definition
				return PluginsTracerListener.Nested.Instance;
			}
		}

		private class Nested
		{
			static Nested()
			{
			}

			// The static initializer enforces lazy instantiation of this property
			internal static readonly PluginsTracerListener Instance = new PluginsTracerListener();
		}
	}
}
