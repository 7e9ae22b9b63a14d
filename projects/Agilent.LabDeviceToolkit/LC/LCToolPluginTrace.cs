/*
 * A scoped trace helper that writes "Entering <method>" to a PluginTrace when it is constructed
 * and "Leaving <method>" when it is disposed, so a using block brackets a method's output. Text
 * passed to Write builds up in a buffer until WriteLn or Dispose sends it out as one indented
 * line. Each instance uses the PluginTrace it is given or creates its own named
 * "LCToolPluginTrace". Constructors that take a TraceLevel also set that level on the trace
 * object, and later writes made without a level use it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using PluginTrace = Agilent.LabDeviceToolkit.LdtBase.PluginTrace;

namespace Agilent.LabDeviceToolkit.LC
{
	/// <summary>
	/// Summary description for LCToolPluginTrace.
	/// </summary>
	internal class LCToolPluginTrace : IDisposable
	{
		#region Private Variables
		/// <summary>
		/// A fixed four-space prefix on every buffered message line, so message lines sit indented
		/// under their Entering line.
		/// </summary>
		private static string mIdent;
		private string mMethodName = "";
		private string mMessageBuffer = "";
		private LdtBase.PluginTrace mPluginTrace = null;
		#endregion

		#region Construction
		static LCToolPluginTrace()
		{
			mIdent = "    ";
		}

		public LCToolPluginTrace()
		{
			mMethodName = CallingMethodName();
			Initialize(mMethodName);
		}

		public LCToolPluginTrace(string methodName)
		{
			// A null or empty methodName falls back to the creating code's "Type.Method" name
			// found from the stack.
			if (string.IsNullOrEmpty(methodName))
				mMethodName = CallingMethodName();
			else
				mMethodName = methodName;
			Initialize(mMethodName);
		}

		public LCToolPluginTrace(LdtBase.PluginTrace pluginTrace, string methodName)
		{
			mPluginTrace = pluginTrace;
			if (string.IsNullOrEmpty(methodName))
				mMethodName = CallingMethodName();
			else
				mMethodName = methodName;
			Initialize(mMethodName);
		}

		public LCToolPluginTrace(string methodName, TraceLevel level)
		{
			if (string.IsNullOrEmpty(methodName))
				mMethodName = CallingMethodName();
			else
				mMethodName = methodName;
			Initialize(mMethodName, level);
		}

		public LCToolPluginTrace(LdtBase.PluginTrace pluginTrace, string methodName, TraceLevel level)
		{
			mPluginTrace = pluginTrace;
			if (string.IsNullOrEmpty(methodName))
				mMethodName = CallingMethodName();
			else
				mMethodName = methodName;
			Initialize(mMethodName, level);
		}
		#endregion

		#region Private methods

		private void Initialize(string methodName)
		{
			if (mPluginTrace == null)
			    mPluginTrace = new PluginTrace("LCToolPluginTrace");

		    // The methodName parameter always equals mMethodName here, because every constructor
		    // passes that field.
		    mPluginTrace.WriteLine(mPluginTrace.Level, "Entering " + mMethodName);
		}

		private void Initialize(string methodName, TraceLevel level)
		{
			if (mPluginTrace == null)
			    mPluginTrace = new PluginTrace("LCToolPluginTrace");
		    if (mPluginTrace != null)
			{
				// This sets the level on the PluginTrace object itself, including one passed in by
				// the caller.
				mPluginTrace.Level = level;
                mPluginTrace.WriteLine(mPluginTrace.Level, "Entering " + mMethodName);
			}
		}
		#endregion

		#region Public methods
		public void Dispose()
		{
			// Pending Write text is flushed before the Leaving line, so it appears inside the
			// bracket.
			FlushMessageBuffer();
            if (mPluginTrace != null)
                mPluginTrace.WriteLine(mPluginTrace.Level, "Leaving " + mMethodName);
		}

		public void Write(string message)
		{
			// This only appends to the buffer; nothing is written until a flush.
			mMessageBuffer += message;
		}

		public void WriteLn(string message)
		{
			mMessageBuffer += message;
			FlushMessageBuffer();
		}

		public void WriteLn(string message, TraceLevel level)
		{
			mMessageBuffer += message;
			FlushMessageBuffer(level);
		}

		protected void FlushMessageBuffer()
		{
            // An empty buffer writes nothing. Clearing the buffer after writing makes sure each
            // piece of text is sent once.
            if (!string.IsNullOrEmpty(mMessageBuffer) && (mPluginTrace != null))
            {
                mPluginTrace.WriteLine(mPluginTrace.Level, mIdent + mMessageBuffer);
                mMessageBuffer = "";
            }
		}

		protected void FlushMessageBuffer(TraceLevel level)
		{
            if (!string.IsNullOrEmpty(mMessageBuffer) && (mPluginTrace != null))
			{
                // The level applies to this one line only; the trace's own Level is not changed.
                mPluginTrace.WriteLine(level, mIdent + mMessageBuffer);
				mMessageBuffer = "";
			}
		}
		#endregion

		#region Private methods
		private string CallingMethodName()
		{
			// CallingMethod(2) reads stack frame 3. Frame 0 is CallingMethod, frame 1 is this
			// method, frame 2 is the constructor, and frame 3 is the code that created the object,
			// so this must be called straight from a constructor.
			MethodBase callingMethod = CallingMethod(2);
			return callingMethod.DeclaringType.Name + "." + callingMethod.Name;
		}

        private MethodBase CallingMethod(int backTrack)
		{
			StackTrace st = new StackTrace();
			return st.GetFrame(backTrack + 1).GetMethod();
		}
		#endregion
	}
}
