/*
 * Extends TraceSource with overloads that trace method entry, exit, events and errors. Each
 * message is prefixed with the class and method of the code that called in. All overloads funnel
 * into a few core methods that call TraceEvent: Start for calls, Stop for ends, Information for
 * events, and Error for errors. When an object is passed instead of an ID, its GetHashCode becomes
 * the event ID, or -1 for null, so entries for one object can be grouped. The caller's name is
 * found by walking the stack past every frame whose type is named EnhancedTraceSource, so it does
 * not matter which overload chain was entered.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Agilent.LabDeviceToolkit
{
	[CLSCompliant(false)]
	public class EnhancedTraceSource: TraceSource
	{
		/// <summary>
		/// With no name given, the source is named after the full class name of the code that
		/// constructs it, found through ClassNameOfTraceCaller.
		/// </summary>
		public		EnhancedTraceSource()			: base(ClassNameOfTraceCaller)	{}
		public		EnhancedTraceSource(string name): base(name)					{}
		public		EnhancedTraceSource(string name, SourceLevels defaultLevel)	: base(name, defaultLevel)	{}

		/// <summary>
		/// Starts at frame 1 to skip this getter and keeps stepping outward while the frame's type
		/// has the simple name EnhancedTraceSource. It returns the FullName of the first frame
		/// outside that type. For example, new EnhancedTraceSource() inside Lab.Foo's constructor
		/// yields "Lab.Foo".
		/// </summary>
		static private	string			ClassNameOfTraceCaller
		{
			get
			{
				string			classNameOfTraceCaller;
				string			callerClassName;
				StackTrace		stackTrace				= new StackTrace();
				int				frameIndex				= 1;
				do
				{
					MethodBase	caller					= stackTrace.GetFrame(frameIndex++).GetMethod();
					classNameOfTraceCaller				= caller.DeclaringType.FullName;
					callerClassName						= caller.DeclaringType.Name;
				}
				while (callerClassName == typeof(EnhancedTraceSource).Name);

				return classNameOfTraceCaller;
			}
		}
		/// <summary>
		/// Uses the same outward walk as ClassNameOfTraceCaller but returns the short class name
		/// and method name. For example, a call from Foo.Bar through any chain of overloads gives
		/// "Foo::Bar".
		/// </summary>
		static private	string			MethodNameOfTraceCaller
		{
			get
			{
				StackTrace		stackTrace				= new StackTrace();
				MethodBase		caller;
				string			callerClassName;
				int				frameIndex				= 1;
				do
				{
					caller								= stackTrace.GetFrame(frameIndex++).GetMethod();
					callerClassName						= caller.DeclaringType.Name;
				}
				while (callerClassName == typeof(EnhancedTraceSource).Name);

				return callerClassName + "::" + caller.Name;
			}
		}

		/// <summary>
		/// Item-based overloads turn the item into an ID, its hash code or -1 for null, and
		/// delegate to the int overloads.
		/// </summary>
		public	void	TraceInformation(object item, string message)						{ int itemID = item != null ? item.GetHashCode(): -1;	TraceInformation(itemID, message); }
		public	void	TraceInformation(object item, string format, params object[] args)	{ int itemID = item != null ? item.GetHashCode(): -1;	TraceInformation(itemID, format, args); }
		public	void	TraceInformation(LdtBase item, string message)						{ int itemID = item != null ? item.GetHashCode(): -1;	TraceInformation(itemID, message); }
		public	void	TraceInformation(LdtBase item, string format, params object[] args)	{ int itemID = item != null ? item.GetHashCode(): -1;	TraceInformation(itemID, format, args); }
		public	void	TraceInformation(int id, string message)							{ TraceEvent (TraceEventType.Information, id, message); }
		/// <summary>
		/// The format overloads swallow any exception from formatting or from listeners, so a
		/// format string that does not match args produces no trace line and no exception. The
		/// plain-message overloads do not catch.
		/// </summary>
		public	void	TraceInformation(int id, string format, params object[] args)		{ try { TraceEvent(TraceEventType.Information, id, format, args); } catch {} }

		/// <summary>
		/// Uses ID 0 for errors with no item.
		/// </summary>
		public	void	TraceError(Exception ex)											{ TraceError (				0, ex);}
		/// <summary>
		/// Writes one Error event for the outer exception and one more for each InnerException in
		/// turn, each with its type, message and stack trace. A chain of three exceptions therefore
		/// gives three entries with the same ID.
		/// </summary>
		public	void	TraceError(int id, Exception ex)
		{
			if (ex != null)
			{
				TraceError(id, ex.GetType().Name + " caught: " + ex.Message + Environment.NewLine +
							ex.StackTrace);
				while (ex.InnerException != null)
				{
					ex = ex.InnerException;
					TraceError(id, "  Inner exception (" + ex.GetType().Name + "): " + ex.Message + Environment.NewLine +
									ex.StackTrace);
				}
			}
			else
			{
                                TraceError(id, "Exception caught");
			}
		}
		public	void	TraceError(int id, string		 message)							{ TraceEvent (TraceEventType.Error,		id, message); }
		public	void	TraceError(int id, string	format, params object[]	args)				{ try { TraceEvent (TraceEventType.Error,		id, format, args); } catch {} }

		/// <summary>
		/// Uses the exception's own hash code as the ID, and 0 for a null exception rather than the
		/// -1 used for null items elsewhere.
		/// </summary>
		public	void	TraceMethodCall(Exception ex)										{ if (ex != null) TraceMethodCall(ex.GetHashCode(),	ex.GetType().Name + " " + ex.Message); else TraceMethodCall(0,"(null) Exception");} 
		
		public	void	TraceMethodCall(object item)										{ int itemID = item != null ? item.GetHashCode(): -1; TraceMethodCall(itemID, "(unnamed)");}
		public	void	TraceMethodCall(object item, string itemLogicalName)				{ int itemID = item != null ? item.GetHashCode(): -1; TraceMethodCall(itemID, itemLogicalName);}
		public	void	TraceMethodCall(object item, string format, params object[] args)	{ int itemID = item != null ? item.GetHashCode(): -1; TraceMethodCall(itemID, format, args);}
		public	void	TraceMethodCall(LdtBase item)										{ int itemID = item != null ?	item.GetHashCode(): -1; 
																							  string itemLogicalName = item != null ? item.Name: "(no_name)";
																							  TraceMethodCall(itemID, itemLogicalName);}
         /// <summary>
         /// MethodNameOfTraceCaller plus " " plus this " {0}" format gives two spaces, for example
         /// "Foo::Bar  value".
         /// </summary>
         public	void	TraceMethodCall(LdtBase item, object obj)						    { int itemID = item != null ?	item.GetHashCode(): -1;
                                                                                              TraceMethodCall(itemID, " {0}", obj);}
		public	void	TraceMethodCall(LdtBase item, string format, params object[] args)	{ int itemID = item != null ?	item.GetHashCode(): -1; 
																							  string itemLogicalName = item != null ? item.Name: "(no_name)";
																							  // The item's Name is placed in front of the caller's
																							  // format, giving "Foo::Bar for Pump1 ..."; a null
																							  // item gives "(no_name)" and ID -1.
																							  TraceMethodCall(itemID, "for " + itemLogicalName + " " + format, args);}
		/// <summary>
		/// ID 0 writes just the caller's method name; any other ID goes through the named overload
		/// with "(unnamed)".
		/// </summary>
		public	void	TraceMethodCall(int id)												{ if (id == 0) {TraceEvent(TraceEventType.Start, id, MethodNameOfTraceCaller);} else {TraceMethodCall(id, "(unnamed)");} }
		public	void	TraceMethodCall(int id, string itemLogicalName)						{ TraceEvent (TraceEventType.Start, id, MethodNameOfTraceCaller + " for " + itemLogicalName);}
		public	void	TraceMethodCall(int id, string format, params object[] args)		{ try { TraceEvent (TraceEventType.Start, id, MethodNameOfTraceCaller + " " + format, args); } catch{}}
		
		public	void	TraceOnEvent(LdtBase item, string itemLogicalName)					{ int itemID = item != null ? item.GetHashCode(): -1; TraceOnEvent(itemID, itemLogicalName); }
		/// <summary>
		/// Logged as Information, not Start, so event handlers are kept apart from method entry and
		/// exit pairs.
		/// </summary>
		public	void	TraceOnEvent(int id, string itemLogicalName)						{ TraceEvent (TraceEventType.Information, id, MethodNameOfTraceCaller + " event for " + itemLogicalName); }

		public	void	TraceMethodEnd(object			 item)								{ int itemID = item != null ?	item.GetHashCode(): -1; TraceMethodEnd(itemID, "(unnamed)"); }
		public	void	TraceMethodEnd(object			item, object			 obj)		{ int itemID = item != null ?	item.GetHashCode(): -1; TraceMethodEnd(itemID, obj); }
		public	void	TraceMethodEnd(object			item, string format, params object[] args)	{ int itemID = item != null ?	item.GetHashCode(): -1; TraceMethodEnd(itemID, format, args); }
		public	void	TraceMethodEnd(LdtBase			item)								{ int itemID = item != null ?	item.GetHashCode(): -1; 
																							  string itemLogicalName = item != null ? item.Name: "(no_name)";
																							  TraceMethodEnd(itemID, itemLogicalName); }
		public	void	TraceMethodEnd(LdtBase			item, object			 obj)		{ int itemID = item != null ?	item.GetHashCode(): -1; 
																							  string itemLogicalName = item != null ? item.Name: "(no_name)";
																							  // The return value is quoted through the format, for
																							  // example Foo::Bar for Pump1 returns "42".
																							  TraceMethodEnd(itemID, "for " + itemLogicalName + " returns \"{0}\".", obj); }
		public	void	TraceMethodEnd(LdtBase			item, string format, params object[] args)	{ int itemID = item != null ?	item.GetHashCode(): -1; TraceMethodEnd(itemID, format, args); }
		public	void	TraceMethodEnd(int id, string	itemLogicalName)					{ TraceEvent (TraceEventType.Stop, id, MethodNameOfTraceCaller + " for " + itemLogicalName);}
		/// <summary>
		/// A null result is written as "returns (null).", while any other value is written as its
		/// ToString in quotes, so a method returning 42 logs Foo::Bar returns "42".
		/// </summary>
		public	void	TraceMethodEnd(int id, object	 obj)								
		{
			if (obj != null)
			{
				TraceEvent (TraceEventType.Stop, id, MethodNameOfTraceCaller + " returns \"" + obj.ToString() + "\"."); 
			}
			else
			{
				TraceEvent (TraceEventType.Stop, id, MethodNameOfTraceCaller + " returns (null).");
			}
		}
		public	void	TraceMethodEnd(int id, string format, params object[] args)		{ try { TraceEvent (TraceEventType.Stop, id, MethodNameOfTraceCaller + " " + format, args); } catch {}}
	}
}
