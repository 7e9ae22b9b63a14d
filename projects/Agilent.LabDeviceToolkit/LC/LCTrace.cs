/*
 * Scoped tracing built on System.Diagnostics.TraceSource, with a per-thread indent that shows call
 * nesting. LCTraceProvider is a process-wide singleton. It holds a default "LCTrace" source, one
 * TraceSource per assembly name, and a per-thread indent string guarded by a lock. Each LCTrace
 * resolves its source when constructed, increases its thread's indent and logs ">>> Entering".
 * Messages written through it are buffered and logged one line at a time, with the thread id,
 * method and class appended. Dispose logs "<<< Leaving" and reduces the indent again, so instances
 * on a thread must be disposed in reverse order of creation, as nested using blocks do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC
{
	/// <summary>
	/// Summary description for LCTraceProvider.
	/// </summary>
	internal sealed class LCTraceProvider : IDisposable
	{
		#region Properties
		public TraceSource TraceSource
		{
			get
			{
				return mTraceSource;
			}
		}
		#endregion

		#region Construction
		static LCTraceProvider()
		{
			mInstance = new LCTraceProvider();
			mTraceSource = new TraceSource("LCTrace");
			mTraceSources = new Dictionary<string, TraceSource>();
			mIdentLock = new Object();
			mTSLock = new Object();
		}
		#endregion

		#region Private Variables
		private static readonly LCTraceProvider mInstance;
		private static TraceSource mTraceSource;
		private static Dictionary<string, TraceSource> mTraceSources;
		private static Object mIdentLock;
		private static Object mTSLock;
        /// <summary>
        /// Indent string per managed thread id. It is an instance field of the singleton, and every
        /// access holds the static mIdentLock.
        /// </summary>
        private Dictionary<int, string> mIdents = new Dictionary<int, string>();
		#endregion

		#region Public methods
		public static LCTraceProvider Instance
		{
			get
			{
				return mInstance;
			}
		}

		/// <summary>
		/// A null or empty name returns the shared "LCTrace" source. Any other name gets a source
		/// created on its first request and reused afterwards; the lock keeps two threads from
		/// adding the same key.
		/// </summary>
		public TraceSource GetTraceSource(string assemblyName)
		{
			TraceSource traceSource;

			lock (mTSLock)
			{
			    if (String.IsNullOrEmpty(assemblyName))
			    {
			        return mTraceSource;
			    }

			    if (mTraceSources.ContainsKey(assemblyName))
			    {
			        return mTraceSources[assemblyName];
			    }
			    traceSource = new TraceSource(assemblyName);
				mTraceSources.Add(assemblyName, traceSource);
			}

		    return traceSource;
		}

		public string GetIdent(int threadId)
		{
			lock (mIdentLock)
			{
				if (!mIdents.ContainsKey(threadId))
					mIdents.Add(threadId, "");
				return mIdents[threadId];
			}
		}

		/// <summary>
		/// The first call for a thread registers "" and returns it without adding spaces; each
		/// later call adds four spaces. Successive calls therefore return "", "    ", "        ".
		/// </summary>
		public string IncreaseIdent(int threadId)
		{
			lock (mIdentLock)
			{
				if (!mIdents.ContainsKey(threadId))
				{
					mIdents.Add(threadId, "");
					return mIdents[threadId];
				}

                mIdents[threadId] += "    ";
				return mIdents[threadId];
			}
		}

		/// <summary>
		/// An indent of four or more characters loses its first four; a shorter indent, including
		/// "", removes the thread's entry. For two nested scopes the calls return "" then "    " on
		/// entry, then go back to "" and finally remove the entry, so the next IncreaseIdent starts
		/// fresh.
		/// </summary>
		public string DecreaseIdent(int threadId)
		{
			lock (mIdentLock)
			{
				if (mIdents.ContainsKey(threadId))
				{
					if (mIdents[threadId].Length > 3)
					{
						mIdents[threadId] = mIdents[threadId].Substring(4);
						return mIdents[threadId];
					}

					mIdents.Remove(threadId);
				}
			}

		    return "";
		}

		public void Dispose()
		{
		}
		#endregion
	}

	/// <summary>
	/// Summary description for LCTrace.
	/// </summary>
    public class LCTrace : IDisposable
	{
		#region Construction
	    static LCTrace()
	    {
	    }

	    public LCTrace()
		{
			// Both lookup helpers use frame 3 of the stack, so they have to be called directly
			// from a constructor to name the code that created this object.
			mAssemblyFileName = GetCallingAssemblyFileName();
			GetCallingClassAndMethodName(out mClassName, out mMethodName);
			Initialize();
		}

		public LCTrace(string assemblyFileName)
		{
			mAssemblyFileName = assemblyFileName;
			GetCallingClassAndMethodName(out mClassName, out mMethodName);
			Initialize();
		}

		public LCTrace(string className, string methodName)
		{
			mAssemblyFileName = GetCallingAssemblyFileName();
			mTraceSource = LCTraceProvider.Instance.GetTraceSource(GetCallingAssemblyFileName());
			// className and methodName each fall back to the caller's names from the stack when
			// null or empty, so either one can be overridden alone.
			if (string.IsNullOrEmpty(className))
			{
			    if (string.IsNullOrEmpty(methodName))
			    {
			        GetCallingClassAndMethodName(out mClassName, out mMethodName);
			    }
			    else
			    {
			        GetCallingClassAndMethodName(out mClassName, out mMethodName);
					mMethodName = methodName;
				}
			}
			else
			{
			    if (string.IsNullOrEmpty(methodName))
			    {
			        GetCallingClassAndMethodName(out mClassName, out mMethodName);
					mClassName = className;
				}
			    else
			    {
			        mClassName = className;
					mMethodName = methodName;
				}
			}
			Initialize();
		}

		public LCTrace(string assemblyFileName, string className, string methodName)
		{
			mAssemblyFileName = assemblyFileName;
			mTraceSource = LCTraceProvider.Instance.GetTraceSource(GetCallingAssemblyFileName());
			// Same name fallback as the two-argument constructor.
			if (string.IsNullOrEmpty(className))
			{
			    if (string.IsNullOrEmpty(methodName))
			    {
			        GetCallingClassAndMethodName(out mClassName, out mMethodName);
			    }
			    else
			    {
			        GetCallingClassAndMethodName(out mClassName, out mMethodName);
					mMethodName = methodName;
				}
			}
			else
			{
			    if (string.IsNullOrEmpty(methodName))
			    {
			        GetCallingClassAndMethodName(out mClassName, out mMethodName);
					mClassName = className;
				}
			    else
			    {
			        mClassName = className;
					mMethodName = methodName;
				}
			}
			Initialize();
		}
		#endregion

		#region Private Variables
	    private string mAssemblyFileName;
		private string mMethodName = "";
		private string mClassName = "";
		private string mMessageBuffer = "";
	    private string mIdent = "  ";
		private int mThreadId = 0;
		private TraceSource mTraceSource = null;
		#endregion

		#region Private methods
		/// <summary>
		/// Example: indent "      ", message "x", thread 7, method "Run", class "Pump" gives "
		/// x    ;7;Run;Pump", with semicolon-separated fields at the end.
		/// </summary>
		private string FormatMessage(string message)
		{
			return string.Format("{0}{1}    ;{2};{3};{4}", mIdent, message, mThreadId, mMethodName, mClassName);
		}

		private void Initialize()
		{
			mTraceSource = LCTraceProvider.Instance.GetTraceSource(mAssemblyFileName);
			mThreadId = Thread.CurrentThread.ManagedThreadId;
			// The Entering line uses the thread's indent. Four spaces are then added, so messages
			// inside this scope appear one level deeper than its Entering and Leaving lines.
			mIdent = LCTraceProvider.Instance.IncreaseIdent(mThreadId);
            mTraceSource.TraceEvent(TraceEventType.Information, GetHashCode(), FormatMessage(">>> Entering " + mMethodName));
			mIdent += "    ";
		}
		#endregion

		#region Public methods
		public void Dispose()
		{
			FlushMessageBuffer();
			// The thread's indent is read before it is decreased. Once inner scopes have been
			// disposed, this makes the Leaving line match the Entering line.
			mIdent = LCTraceProvider.Instance.GetIdent(mThreadId);
            mTraceSource.TraceEvent(TraceEventType.Information, GetHashCode(), FormatMessage("<<< Leaving " + mMethodName));
            LCTraceProvider.Instance.DecreaseIdent(mThreadId);
		}

		public void Write(string message)
		{
			mMessageBuffer += message;
		}

		public void WriteLn(string message)
		{
			mMessageBuffer += message;
			FlushMessageBuffer();
		}

		public void WriteLn(string message, TraceEventType eventType)
		{
			mMessageBuffer += message;
			FlushMessageBuffer(eventType);
		}

		public void WriteError(string errorMessage)
		{
			// WriteLn appends to the buffer, so any pending Write text goes out at the front of
			// the "Error:" line.
			WriteLn("Error:", TraceEventType.Error);
			WriteLn(string.Format("    {0}", errorMessage), TraceEventType.Error);
		}

		public void WriteException(Exception e)
		{
			// Writes four Error-level events. Pending Write text is flushed together with the
			// "Error:" header.
			WriteLn("Error:", TraceEventType.Error);
			WriteLn(string.Format("    Exception thrown of type {0}", e.GetType().ToString()), TraceEventType.Error);
			WriteLn(string.Format("    Message: {0}", e.Message), TraceEventType.Error);
			WriteLn(string.Format("    Stack trace: {0}", e.StackTrace), TraceEventType.Error);
		}

		protected void FlushMessageBuffer()
		{
			// A plain flush logs at Information level.
			if (!string.IsNullOrEmpty(mMessageBuffer))
				FlushMessageBuffer(TraceEventType.Information);
		}

		protected void FlushMessageBuffer(TraceEventType eventType)
		{
		    if (!string.IsNullOrEmpty(mMessageBuffer))
		    {
		        // The instance hash code is used as the event id, so every line from one scope has
		        // the same id.
		        mTraceSource.TraceEvent(eventType, GetHashCode(), FormatMessage(mMessageBuffer));
		        mMessageBuffer = "";
		    }
		}
		#endregion

		#region Private methods
		private void GetCallingClassAndMethodName(out string className, out string methodName)
		{
			MethodBase callingMethod = GetCallingMethod(2);
			className = callingMethod.DeclaringType.Name;
			methodName = callingMethod.Name;
		}

		private string GetCallingAssemblyFileName()
		{
			MethodBase callingMethod = GetCallingMethod(2);
			return System.IO.Path.GetFileName(callingMethod.DeclaringType.Assembly.Location);
		}

		private MethodBase GetCallingMethod(int backTrack)
		{
			StackTrace st = new StackTrace();
			// backTrack is offset by one because frame 0 is this method itself.
			return st.GetFrame(backTrack + 1).GetMethod();
		}
		#endregion
	}
}
