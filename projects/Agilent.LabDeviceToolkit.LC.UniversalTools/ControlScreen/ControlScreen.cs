using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen
{
	public class ControlScreen : LCToolBase
	{
		/// <summary>
		/// The field is static, so all instances share it and the last activation wins.
		/// </summary>
		public static IxteVexDevDrv mLCDevDriver;

		public ControlScreen()
		{
			this.MapModuleTypeNamesToUserControl("" /*all modules*/, typeof(ControlScreenUI));
			this.Automation.Activated += new EventHandler(Automation_Activated);
		}

		/// <summary>
		/// Sets the mLCDevDriver and the mModule values provided the instrument manager is the right type. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Automation_Activated(object sender, EventArgs e)
		{
			// The cast is unconditional. Any other type at index 0 throws InvalidCastException.
			mLCDevDriver = (IxteVexDevDrv)this.InstrumentMgr[0];

			LC1100Module selModule = this.Automation.GetGlobalInformation("SelectedModule") as LC1100Module;
			// Without a selected LC1100Module, ModuleUnderTest keeps its previous value.
			if (selModule != null)
			{
				this.ModuleUnderTest = selModule;
			}
		}
	}
}
