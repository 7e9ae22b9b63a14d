/*
 * Sends messages from all three sources through one static TraceSource, so every Tracer instance
 * shares the same listeners. Each constructor resets those listeners: it copies matching listeners
 * from Trace.Listeners and, unless a default-named one is registered there, adds the three
 * singleton default listeners. WriteLine puts the TraceLevel number in the event id, and each
 * listener's TracerFilter compares that id with its own level. SetTraceLevel and GetTraceLevel
 * find a source's filter by its exact type.
 */
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Diagnostics
{
	public class Tracer
	{
		/// <summary>
		/// Static, so every Tracer and subclass writes to and reconfigures this one source.
		/// </summary>
		private static TraceSource mTraceSource = new TraceSource("LabDeviceToolkitTrace");

		public Tracer()
		{
			mTraceSource.Switch.Level = SourceLevels.All;

			// Clearing the shared collection means that constructing any Tracer drops listeners
			// added through an earlier instance.
			Listeners.Clear();

			bool defaultListenerFound = false;
			foreach (TraceListener listener in Trace.Listeners)
			{
				// A LabDeviceToolkit_ listener is copied in; a LabDeviceToolkitDefault_ listener
				// is not copied, but finding one stops the singleton defaults from being added.
				if (listener.Name.StartsWith("LabDeviceToolkit_"))
				{
					Debug.WriteLine(TraceResources.ActionAddListener + " " + listener.Name);
					Listeners.Add(listener);
				}
				else if (listener.Name.StartsWith("LabDeviceToolkitDefault_"))
				{
					defaultListenerFound = true;
				}
			}

			if (!defaultListenerFound)
			{
				InitializeDefaultListeners();
			}
		}

		private void InitializeDefaultListeners()
		{
			CommunicationTracerListener.Instance.Name = "LabDeviceToolkitDefault_CommOutput";
			Listeners.Add(CommunicationTracerListener.Instance);
			FrameworkTracerListener.Instance.Name = "LabDeviceToolkitDefault_FrameworkOutput";
			Listeners.Add(FrameworkTracerListener.Instance);
			PluginsTracerListener.Instance.Name = "LabDeviceToolkitDefault_PluginsOutput";
			Listeners.Add(PluginsTracerListener.Instance);
		}

		public TraceListenerCollection Listeners
		{
			get { return mTraceSource.Listeners; }
		}

		public void WriteLine(TracerMessageSource source, TraceLevel level, string message)
		{
			TraceEventType eventType = TraceEventType.Information;
			switch (level)
			{
				case TraceLevel.Error:
					eventType = TraceEventType.Error;
					break;
				case TraceLevel.Info:
					eventType = TraceEventType.Information;
					break;
				case TraceLevel.Verbose:
					eventType = TraceEventType.Verbose;
					break;
				case TraceLevel.Warning:
					eventType = TraceEventType.Warning;
					break;
				default:
					// TraceLevel.Off, or any value outside the four cases, writes nothing.
					return;
			}

			// Any failure while writing or flushing is swallowed, so a trace call does not throw
			// to its caller.
			try
			{
				// id carries the TraceLevel number that TracerFilter.ShouldTrace reads. message is
				// treated as a format string with source as {0}; if its braces do not form a valid
				// format, it is written again with every brace taken literally.
				try
				{
					mTraceSource.TraceEvent(eventType, (int)level, message, source);
				}
				catch (System.FormatException)
				{
					mTraceSource.TraceEvent(eventType, (int)level, message.Replace("{", "{{").Replace("}", "}}"), source);
				}
				mTraceSource.Flush();
			}
			catch
			{
			}
		}

		public void SetTraceLevel(TracerMessageSource source, TraceLevel level)
		{
			TracerFilter traceFilter = GetTraceFilter(source);
			// When no listener carries the matching filter type, the call does nothing.
			if (traceFilter == null) return;
			traceFilter.Level = level;
		}

		public TraceLevel GetTraceLevel(TracerMessageSource source)
		{
			TracerFilter traceFilter = GetTraceFilter(source);
			// Off is returned when no matching filter is found.
			if (traceFilter == null) return TraceLevel.Off;
			return traceFilter.Level;
		}

		private TracerFilter GetTraceFilter(TracerMessageSource source)
		{
			System.Type filterType = null;
			switch (source)
			{
				case TracerMessageSource.Communication:
					filterType = typeof(CommunicationTracerFilter);
					break;
				case TracerMessageSource.Framework:
					filterType = typeof(FrameworkTracerFilter);
					break;
				case TracerMessageSource.Plugins:
					filterType = typeof(PluginsTracerFilter);
					break;
			}

			if (filterType == null) return null;

			foreach (TraceListener listener in this.Listeners)
			{
				// The type comparison is exact, so a subclass of the filter type does not match;
				// the first match wins.
				if (listener.Filter != null && listener.Filter.GetType() == filterType)
				{
					return (TracerFilter)listener.Filter;
				}
			}

			return null;
		}
	}
}
