using System;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
	/// <summary>
	/// Class handles the Abort (Remote Mode) 
	/// or Skip (Remote Mode) actions from the host
	/// </summary>
	public class Procedure_Skip_Abort_Handler : LCBase
	{
		/// <summary>
		/// The owning plugin whose procedure events are forwarded; the constructor assumes sender
		/// is an LCBase and fails if it is not.
		/// </summary>
		private LCBase lcBase;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sender">Pump Param test plugin object</param>
		public Procedure_Skip_Abort_Handler(Object sender)
		{
			lcBase = sender as LCBase;

			//Handle LDT Remote Abort
			lcBase.Procedure.Procedure_Stopped += new Xml.TestProcedure.Procedure_StoppedEventHandler(Procedure_Procedure_Stopped);

			//Handle LDT Remote Skip
			lcBase.Procedure.Procedure_StepSkipped += new Xml.TestProcedure.Procedure_StepSkippedEventHandler(Procedure_Procedure_StepSkipped);
		}

		private void Procedure_Procedure_Stopped(bool byUser)
		{
			// A remote stop ends the run as ABORTED, regardless of whether the user started it.
			lcBase.TestAutomation.Abort(Xml.TESTSTATUS.AbortedbyUser);
		}

		private void Procedure_Procedure_StepSkipped()
		{
			// The skipped step is not run; the procedure moves straight to the next step.
			lcBase.Procedure.PerformNextStep();
		}
	}
}
