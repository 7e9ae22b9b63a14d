using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
	/// <summary>
	/// One instance per process. Tracer renames it and adds it to the shared listener list whenever
	/// it sets up defaults.
	/// </summary>
	public sealed class CommunicationTracerListener : DefaultTraceListener
	{
		private CommunicationTracerListener()
		{
			// Starts at Error; Tracer.SetTraceLevel changes this filter's Level later.
			Filter = new CommunicationTracerFilter(TraceLevel.Error);
		}

		public static CommunicationTracerListener Instance
		{
			get
			{
				// Thread safe initialization by explicitly deferred nested class definition
				return CommunicationTracerListener.Nested.Instance;
			}
		}

		private class Nested
		{
			static Nested()
			{
			}

			// The static initializer enforces lazy instantiation of this property
			internal static readonly CommunicationTracerListener Instance = new CommunicationTracerListener();
		}
	}
}
