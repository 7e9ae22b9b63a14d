/*
 * Declares handler signatures for device, sample monitor and signal data events, plus a bit-flag
 * trace level enum. The handlers take their data by ref, so a handler can assign a new value that
 * the raiser then sees.
 */
namespace Agilent.LabDeviceToolkit.LC
{
    using System;

	public delegate void DeviceEventHandler(object sender, ref Agilent.LabDeviceToolkit.IO.LCEventData e);
	public delegate void SampleMonitorEventHandler(object sender, ref Agilent.LabDeviceToolkit.IO.LCSampleMonitorData e);
	public delegate void SignalDataEventHandler(object sender, ref Agilent.LabDeviceToolkit.IO.LCSignalData e);

	/// <summary>
	/// Each member except None is one distinct bit, so levels combine with | and are tested with
	/// (level &amp; flag) != 0.
	/// </summary>
	[Flags]
	public enum EPTraceLevels : int
	{
		None                    = 0<<0,
		Error                   = 1<<0, 
		Warning                 = 1<<1,
		Info                    = 1<<2, 
		Reserved1               = 1<<3, 
		UserInteraction         = 1<<4, 
		Progress                = 1<<5, 
		Methods                 = 1<<6,
		RealTimeMethods         = 1<<7, 
		EventHandlers           = 1<<8, 
		AutomationEventHandlers = 1<<9,
		ProcedureEventHandlers  = 1<<10, 
		RealTimeEventHandlers   = 1<<11,
		EPProcedureSteps        = 1<<12,
		EPScriptItems           = 1<<13, 
		EPScriptItemsParameters = 1<<14,
		EPScriptItemsDetails    = 1<<15,
		EPInstrumentCommands    = 1<<16,
		EPInstrumentReplies     = 1<<17,
		EPInstrumentEvents      = 1<<18,
		/// <summary>
		/// ORs all 19 single-bit members, bits 0 to 18, which gives (1&lt;&lt;19)-1 = 524287.
		/// </summary>
		Verbose                 = EPInstrumentEvents | EPInstrumentReplies | EPInstrumentCommands | EPScriptItemsDetails | EPScriptItemsParameters | EPScriptItems | EPProcedureSteps | RealTimeEventHandlers | ProcedureEventHandlers | AutomationEventHandlers | EventHandlers | RealTimeMethods | Methods | Progress | UserInteraction | Reserved1 | Info | Warning | Error,
	}
}
