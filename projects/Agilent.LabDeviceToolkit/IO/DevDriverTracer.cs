using System.Diagnostics;

using Agilent.LabDeviceToolkit.Diagnostics;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary ans='summary'>
	/// Helper class to access tracer at Driver level.
	/// </summary>
	internal class DevDriverTracer
	{
		// Philosophy: define a "Driver Tracer" instead of "Module Driver Tracer".
		// This prevents proliferation of Tracer classes.
		// We want to write level-dependent messages in the driver.

		Tracer mTracer = new Tracer();
		
		/// <summary>
		/// Every message is tagged with the Driver source, whatever module calls it.
		/// </summary>
		public void WriteError(string strMsg)
		{ 
			mTracer.WriteLine(TracerMessageSource.Communication, TraceLevel.Error, strMsg); 
		}
		
		public void WriteWarning(string strMsg)
		{ 
			mTracer.WriteLine(TracerMessageSource.Communication, TraceLevel.Warning, strMsg); 
		}

		public void WriteInfo(string strMsg)
		{ 
			mTracer.WriteLine(TracerMessageSource.Communication, TraceLevel.Info, strMsg); 
		}

		public void WriteVerbose(string strMsg)
		{ 
			mTracer.WriteLine(TracerMessageSource.Communication, TraceLevel.Verbose, strMsg); 
		}

		/// <summary>
		/// Reads and writes the level for the Driver source only; the setting lives in the Tracer,
		/// so it governs which of the Write calls below produce output.
		/// </summary>
		public TraceLevel Level
		{
			get {return mTracer.GetTraceLevel(TracerMessageSource.Communication);}
			set {mTracer.SetTraceLevel(TracerMessageSource.Communication, value); }
		}
	}
}
