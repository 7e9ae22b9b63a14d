/*
 * Filters trace events by comparing the TraceLevel number that Tracer.WriteLine puts in the event
 * id with a level that can be changed at run time. The three subclasses differ only in type, which
 * Tracer uses to find the filter for a source.
 */
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
	public abstract class TracerFilter : System.Diagnostics.EventTypeFilter
	{
		public TracerFilter(TraceLevel level)
			: base((SourceLevels)level)
		{ }

		public new TraceLevel Level
		{
			get { return (TraceLevel)base.EventType; }
			set { base.EventType = (SourceLevels)value; }
		}

		/// <summary>
		/// With Level Warning (2), an Error event (id 1) passes and an Info event (id 3) is
		/// dropped.
		/// </summary>
		public override bool ShouldTrace(TraceEventCache cache, string source, TraceEventType eventType, int id, string formatOrMessage, object[] args, object data1, object[] data)
		{
			// Passes an event when its id, set by Tracer.WriteLine to the TraceLevel, is within Level.
			return ((TraceLevel)id <= this.Level);
		}
	}

	public class CommunicationTracerFilter : TracerFilter
	{
		public CommunicationTracerFilter(TraceLevel level)
			: base(level)
		{ }
	}

	public class FrameworkTracerFilter : TracerFilter
	{
		public FrameworkTracerFilter(TraceLevel level)
			: base(level)
		{ }
	}

	public class PluginsTracerFilter : TracerFilter
	{
		public PluginsTracerFilter(TraceLevel level)
			: base(level)
		{ }
	}
}
