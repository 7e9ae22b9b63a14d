/*
 * Raises TraceMessage with a FirmwareDownloadTraceEventArgs built from the call's arguments,
 * delivering it through the synchronization context that was current when the dispatcher was
 * created. A dispatcher constructed on a UI thread therefore runs its handlers synchronously on
 * that thread; with no context, handlers run on the calling thread. The shorter overloads supply a
 * null sender and fixed back-track values, then forward to the two full overloads.
 */
using System;
using System.Diagnostics;
using System.Threading;


namespace Agilent.Licop.FWUpdate
{
	public class TraceDispatcher
	{
		private SynchronizationContext synchronizationContext;
		
		
		public event EventHandler<FirmwareDownloadTraceEventArgs> TraceMessage;
		
		public TraceDispatcher ()
		{
			// Captured only once, so the dispatcher must be created on the thread whose context
			// the handlers should run on.
			synchronizationContext = SynchronizationContext.Current;
		}
		
		public void SendTraceMessage (object sender, string source, string message, TraceEventType eventType,
		                              TraceLevel level, int callingMethodBackTrack)
		{
			FirmwareDownloadTraceEventArgs eventArgs = new FirmwareDownloadTraceEventArgs (source, message,
			                                                                               eventType, level, 
			                                                                               callingMethodBackTrack);
			EventHandler<FirmwareDownloadTraceEventArgs> eventHandler = TraceMessage;
			// The handler is copied to a local so that an unsubscribe from another thread between
			// the check and the call cannot cause a null reference.
			if (eventHandler != null)
			{
				if (synchronizationContext == null)
					eventHandler (sender, eventArgs);
				else
				{
					try
					{
						// Send blocks until the handler finishes on the context's thread. Any
						// exception it throws is discarded here, whereas the no-context branch
						// lets the exception reach the caller.
						synchronizationContext.Send(delegate { eventHandler(sender, eventArgs); }, null);
					}
					catch (Exception)
					{
					}
				}
			}
		}
		
		public void SendTraceMessage (object sender, string source, string message, TraceEventType eventType,
		                              TraceLevel level, string category)
		{
			FirmwareDownloadTraceEventArgs eventArgs;
			// A null or empty category falls back to the back-track form with the value 3 instead
			// of the category form.
			if (string.IsNullOrEmpty (category))
				eventArgs = new FirmwareDownloadTraceEventArgs (source, message, eventType, level, 3);
			else
				eventArgs = new FirmwareDownloadTraceEventArgs (source, message, eventType, level, category);
			
			EventHandler<FirmwareDownloadTraceEventArgs> eventHandler = TraceMessage;
			if (eventHandler != null)
			{
				if (synchronizationContext == null)
					eventHandler (sender, eventArgs);
				else
				{
					try
					{
						synchronizationContext.Send(delegate { eventHandler(sender, eventArgs); }, null);
					}
					catch (Exception)
					{
					}
				}
			}
		}
		
		public void SendTraceMessage (object sender, string source, string message, TraceEventType eventType,
		                              TraceLevel level)
		{
			SendTraceMessage (sender, source, message, eventType, level, 4);
		}
		
		public void SendTraceMessage (string source, string message, TraceEventType eventType,
		                              TraceLevel level)
		{
			SendTraceMessage (null, source, message, eventType, level, 4);
		}
		
		public void SendTraceMessage (string source, string message, TraceEventType eventType,
		                              TraceLevel level, string category)
		{
			// Makes the same choice as the full overload, but passes 4 as the back-track value
			// when there is no category.
			if (string.IsNullOrEmpty (category))
				SendTraceMessage (null, source, message, eventType, level, 4);
			else
				SendTraceMessage (null, source, message, eventType, level, category);
		}
	}
}
