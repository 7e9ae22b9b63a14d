using System;
using System.Diagnostics;
using System.Reflection;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
	/// <summary>
	/// This class defines the payload of the data for a trace event. The payload includes
	/// a message that usually can be displayed on the screen. It may also include an exception object.
	/// </summary>
	public class InstrumentControlTraceEventArgs : EventArgs
	{
		private String message;
		private TraceEventType eventType;
		private TraceLevel level;
		private String category;
		private String source;
		private DateTime timeStamp;
		private Exception exception = null;

		/// <summary>
		/// Constructor for this object
		/// </summary>
		/// <param name="source">source of the event</param>
		/// <param name="message">message to go with event</param>
		/// <param name="eventType">Diagnostics trace event type</param>
		/// <param name="level">Diagnostics trace level</param>
		public InstrumentControlTraceEventArgs(string source, string message, TraceEventType eventType, TraceLevel level)
		{
			// This is local time taken at construction, not when listeners receive the event.
			this.timeStamp = DateTime.Now;
			this.source = source;
			this.message = message;
			this.eventType = eventType;
			this.level = level;

			// auto set the category to the method name
			String strCallerClassName = null;
			String strCallerMethodName = null;
			// A back-track of 2 selects the method that called this constructor. See
			// GetCallingMethod for the frame count.
			GetCallingClassAndMethodName(2, out strCallerClassName, out strCallerMethodName);

			// The class name is the short one without namespace, for example "MainForm.OnLoad".
			this.category = String.Format("{0}.{1}", strCallerClassName, strCallerMethodName);
		}

		// overload of c'tor; allows to retrive more back track if needed
		public InstrumentControlTraceEventArgs(string source, string message, TraceEventType eventType, TraceLevel level, int callingMethodBackTrack)
		{
			this.timeStamp = DateTime.Now;
			this.source = source;
			this.message = message;
			this.eventType = eventType;
			this.level = level;

			// auto set the category to the method name
			String strCallerClassName = null;
			String strCallerMethodName = null;
			// Each method between the real caller and this constructor adds one to the back-track.
			// A value deeper than the stack makes the lookup throw.
			GetCallingClassAndMethodName(callingMethodBackTrack, out strCallerClassName, out strCallerMethodName);

			this.category = String.Format("{0}.{1}", strCallerClassName, strCallerMethodName);
		}
		/// <summary>
		/// Constructor for this object with an explicit category
		/// </summary>
		/// <param name="source">source of the event</param>
		/// <param name="message">message to go with event</param>
		/// <param name="eventType">Diagnostics trace level </param>
		/// <param name="level">Diagnostics trace level</param>
		/// <param name="category">Category of event</param>
		public InstrumentControlTraceEventArgs(string source, string message, TraceEventType eventType, TraceLevel level, string category)
		{
			this.timeStamp = DateTime.Now;
			this.source = source;
			this.message = message;
			this.eventType = eventType;
			this.level = level;
			// No stack walk happens here, and the category is kept as given, even when null.
			this.category = category;
		}

		/// <summary>
		/// Constructor for this object with an explicit category and an exception
		/// </summary>
		/// <param name="source">source of the event</param>
		/// <param name="message">message to go with event</param>
		/// <param name="eventType">Diagnostics trace level</param>
		/// <param name="level">Diagnostics trace level</param>
		/// <param name="category">Category of event</param>
		/// <param name="ex">exception for trace event</param>
		public InstrumentControlTraceEventArgs(string source, string message, TraceEventType eventType, TraceLevel level, string category, Exception ex)
			: this(source, message, eventType, level, category)
		{
			// Only this constructor sets the exception. The others leave it null.
			this.exception = ex;
		}

		/// <summary>
		/// The message to retrieve for this event
		/// </summary>
		public string Message
		{
			get { return message; }
		}

		/// <summary>
		/// The exception for this event
		/// </summary>
		public Exception Exception
		{
			get { return exception; }
		}

		/// <summary>
		/// The event type for this event
		/// </summary>
		public TraceEventType EventType
		{
			get { return eventType; }
		}

		/// <summary>
		/// The event trace level
		/// </summary>
		public TraceLevel Level
		{
			get { return level; }
		}

		/// <summary>
		/// The category
		/// </summary>
		public string Category
		{
			get { return category; }
		}

		/// <summary>
		/// The source
		/// </summary>
		public string Source
		{
			get { return source; }
		}

		/// <summary>
		/// The time stamp
		/// </summary>
		public DateTime TimeStamp
		{
			get { return timeStamp; }
		}

		// get the name of the method in which this trace event was generated from
		private void GetCallingClassAndMethodName(int callingMethodBackTrack, out String className, out String methodName)
		{
			// get the calling method name
			MethodBase methodBase = GetCallingMethod(callingMethodBackTrack);
			className = methodBase.DeclaringType.Name;
			methodName = methodBase.Name;
		}

		// retrieve the calling method based on a method back track
		private MethodBase GetCallingMethod(int backTrack)
		{
			// Frame 0 is this method, 1 is GetCallingClassAndMethodName, 2 is the constructor and
			// 3 is its caller. The +1 skips this method, so backTrack 2 gives frame 3.
			return new StackTrace().GetFrame(backTrack + 1).GetMethod();
		}
	}
}
