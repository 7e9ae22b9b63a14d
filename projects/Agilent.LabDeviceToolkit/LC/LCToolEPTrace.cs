/*
 * Traces the entry and exit of a code block. Each constructor logs "Entering" plus a method name,
 * and Dispose flushes any buffered text and logs "Leaving" with the same name, so a using block
 * brackets its body in the trace. Write only buffers text, while WriteLn appends and writes the
 * buffer as one line indented by four spaces. All instances share one static dummy LCEnhancedTest
 * for the base class.
 */
using System;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using System.Diagnostics;



namespace Agilent.LabDeviceToolkit.LC
{
	/// <summary>
	/// Summary description for ToolEPTrace.
	/// </summary>
	class LCToolEPTrace : EPTrace, IDisposable
	{
		private static string mIdent = "    ";

		private string mMethodName = "";
		private string mMessageBuffer = "";

		// Create a dummy test object for the base class
		static LCEnhancedTest mDummyTest = null;

		static LCToolEPTrace()
		{
			mDummyTest = new LCEnhancedTest();
		}

		public LCToolEPTrace() : base((mDummyTest))
		{
			mMethodName = CallingMethodName();
			Initialize(mMethodName);
		}

		public LCToolEPTrace(string methodName) : base((mDummyTest))
		{
			if (string.IsNullOrEmpty(methodName))
			{
				mMethodName = CallingMethodName();
			}
			else
			{
				mMethodName = methodName;
			}
			Initialize(mMethodName);
		}

		public LCToolEPTrace(string methodName, EPTraceLevels level) : base((mDummyTest))
		{
			// Set before Initialize, so the Entering line, and later lines written without an
			// explicit level, use this level.
			this.EPTraceLevel = level;

			if (string.IsNullOrEmpty(methodName))
			{
				mMethodName = CallingMethodName();
			}
			else
			{
				mMethodName = methodName;
			}
			Initialize(mMethodName);
		}

		private void Initialize(string methodName)
		{
			TraceLine("Entering " + mMethodName, this.EPTraceLevel);
		}

		#region IDisposable

		public void Dispose()
		{
			FlushMessageBuffer();
			TraceLine("Leaving " + mMethodName, this.EPTraceLevel);
		}
		#endregion

		public void Write(string message)
		{
			this.mMessageBuffer += message;
		}

		public void WriteLn(string message)
		{
			this.mMessageBuffer += message;
			FlushMessageBuffer();
		}
		public void WriteLn(string message, EPTraceLevels level)
		{
			this.mMessageBuffer += message;
			FlushMessageBuffer(level);
		}

		protected void FlushMessageBuffer()
		{
			// An empty buffer writes nothing, so calling Dispose right after WriteLn adds no blank
			// line.
			if (!string.IsNullOrEmpty(mMessageBuffer))
			{
				TraceLine(mIdent + mMessageBuffer, this.EPTraceLevel);
				mMessageBuffer = "";
			}
		}

		protected void FlushMessageBuffer(EPTraceLevels level)
		{
			if (!string.IsNullOrEmpty(mMessageBuffer))
			{
				TraceLine(mIdent + mMessageBuffer, level);
				mMessageBuffer = "";
			}
		}


		private string CallingMethodName()
		{
			// Look back up the call stack to find out the actual name from the calling method
			System.Reflection.MethodBase mb = CallingMethod(2);
			// The new StackTrace starts at CallingMethod, so frame 3 skips CallingMethod,
			// CallingMethodName and the constructor. The result names the method that created the
			// trace, as Type.Method.
			return mb.DeclaringType.Name + "." + mb.Name;
		}

		private System.Reflection.MethodBase CallingMethod(int backTrack)
		{
			StackTrace st = new StackTrace();
			StackFrame sf = st.GetFrame((backTrack + 1));
			return sf.GetMethod();
		}

	}
}
