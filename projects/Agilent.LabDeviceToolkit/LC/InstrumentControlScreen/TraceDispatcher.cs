using System;
using System.Diagnostics;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
	/// <summary>
	/// This class is a singleton object used to dipatch trace events to any side channels. The trace is dispatched
	/// through the SendTraceMessage method.
	/// </summary>
	public class TraceDispatcher
	{
		SynchronizationContext synchronizationContext;

		// get the class instance ..
		static TraceDispatcher instance;
		static readonly object instanceLock = new object();

		/// <summary>
		/// Return the singleton instance of this object
		/// </summary>
		public static TraceDispatcher Instance
		{
			get
			{
				// The first access creates the instance, so the synchronization context it
				// captures belongs to the thread making that access.
				lock (instanceLock) {
					if (instance == null) {
						instance = new TraceDispatcher();
					}
				}

				return instance;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public TraceDispatcher() {
			// This is null when the instance is created on a thread without a context. Listeners
			// then run on whichever thread sends.
			synchronizationContext = SynchronizationContext.Current; 
		}

		/// <summary>
		/// An event that can be used to hook the handle of all of the trace messages dispatched by this 
		/// calls to SendTraceMessage.
		/// </summary>
		public event EventHandler<InstrumentControlTraceEventArgs> TraceMessage;

		/// <summary>
		/// This method dispatches a trace message through the TraceMessage Event. It can also identitfy the caller
		/// based upon a default back-track value.
		/// </summary>
		public void SendTraceMessage(object sender, String source, string message, TraceEventType eventType, TraceLevel level, int callingMethodBackTrack)
		{
			InstrumentControlTraceEventArgs eventArgs = new InstrumentControlTraceEventArgs(source, message, eventType, level, callingMethodBackTrack);

			// invoke to the main GUI thread
			EventHandler<InstrumentControlTraceEventArgs> eventHandler = TraceMessage;
			if (eventHandler != null) {
				if(synchronizationContext != null) {
					// Send blocks the sender until listeners return. Exceptions from listeners or
					// from marshalling are discarded here, but on the direct path below they reach
					// the sender.
					try {
						synchronizationContext.Send(
							new SendOrPostCallback (
								delegate(object state) {
									eventHandler(sender, eventArgs);
								}
							), null );
					}
					catch (Exception) {
					}
				}
				else {
					eventHandler(sender, eventArgs);
				}
			}
		}

		/// <summary>
		/// A convenience method to handle and dispatch an exception
		/// </summary>
		public void SendException(object sender, String source, string message, Exception ex)
		{
			// The category is fixed to "Exception", so no stack walk occurs.
			InstrumentControlTraceEventArgs eventArgs =
					new InstrumentControlTraceEventArgs(source, message, TraceEventType.Error, TraceLevel.Error, "Exception", ex);

			// invoke to the main GUI thread
			EventHandler<InstrumentControlTraceEventArgs> eventHandler = TraceMessage;
			if (eventHandler != null)
			{
				if (synchronizationContext != null)
				{
					try
					{
						synchronizationContext.Send(
							new SendOrPostCallback(
								delegate(object state)
								{
									eventHandler(sender, eventArgs);
								}
							), null);
					}
					catch (Exception)
					{
					}
				}
				else
				{
					eventHandler(sender, eventArgs);
				}
			}
		}

		/// <summary>
		/// Overload of SendTraceMessage that takes a direct category as a parameter.
		/// </summary>
		public void SendTraceMessage(object sender, String source, string message, TraceEventType eventType, TraceLevel level, string category)
		{
			InstrumentControlTraceEventArgs traceEventArgs;
			if (string.IsNullOrEmpty(category))
			{
				// A back-track of 3 skips this method, so the category names its caller.
				traceEventArgs = new InstrumentControlTraceEventArgs(source, message, eventType, level, 3);
			}
			else
			{
				traceEventArgs = new InstrumentControlTraceEventArgs(source, message, eventType, level, category);
			}

			// invoke to the main GUI thread
			EventHandler<InstrumentControlTraceEventArgs> eventHandler = TraceMessage;
			if (eventHandler != null)
			{
				if (synchronizationContext != null)
				{
					try
					{
						synchronizationContext.Send(
							new SendOrPostCallback(
								delegate(object state)
								{
									eventHandler(sender, traceEventArgs);
								}
							), null);
					}
					catch (Exception)
					{
					}
				}
				else
				{
					eventHandler(sender, traceEventArgs);
				}
			}
		}

		/// <summary>
		/// Overload of SendTraceMessage that does not require a caller
		/// </summary>
		public void SendTraceMessage(object sender, String source, string message, TraceEventType eventType, TraceLevel level)
		{
			// A back-track of 4 covers this wrapper and the overload it calls, so the category
			// names the method that called this one.
			SendTraceMessage(sender, source, message, eventType, level, 4);
		}

		/// <summary>
		/// Overload of SendTraceMessage that allows no sender to be defined
		/// </summary>
		public void SendTraceMessage(String source, string message, TraceEventType eventType, TraceLevel level)
		{
			SendTraceMessage(null, source, message, eventType, level, 4);
		}

		/// <summary>
		/// Overload of SendTraceMessage that uses a category
		/// </summary>
		public void SendTraceMessage(String source, string message, TraceEventType eventType, TraceLevel level, string category)
		{
			if (string.IsNullOrEmpty(category))
			{
				// An empty category takes the stack walk with 4, naming the caller of this
				// overload.
				SendTraceMessage(null, source, message, eventType, level, 4);
			}
			else
			{
				SendTraceMessage(null, source, message, eventType, level, category);
			}
		}
	}
}
