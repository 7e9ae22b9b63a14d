using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
	/// <summary>
	/// Process-wide single instance. Tracer gives it its default name and adds it when no default
	/// listener is registered.
	/// </summary>
	public sealed class FrameworkTracerListener : DefaultTraceListener
	{
		private FrameworkTracerListener()
		{
			// Initial level Error; Tracer.SetTraceLevel for Framework changes it.
			Filter = new FrameworkTracerFilter(TraceLevel.Error);
		}

		public static FrameworkTracerListener Instance
		{
			get
			{
				// Thread safe initialization by explicitly deferred nested class definition
				return FrameworkTracerListener.Nested.Instance;
			}
		}

		private class Nested
		{
			static Nested()
			{
			}

			// The static initializer enforces lazy instantiation of this property
			internal static readonly FrameworkTracerListener Instance = new FrameworkTracerListener();
		}
	}
}
