using System;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Globalization;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	/// <summary>
	/// LC UAF Test: BoardCheckAndChange
	/// </summary>
	public class BoardCheckAndChange : LCBase, ICustomUI
	{
		#region Member variables

		private const string cstrValueKeyAdvanced = "Advanced";
		private const string cstrValueValueAdvanced = "YES";
		private const string cstrGlobalModuleInfo = "SelectedModule";

		// UI
		private BoardCheckAndChangeUI mUI;
		// Test data - user configurable values
		private bool mbAdvanced;

		#endregion

		#region Initialization
		/// <summary>
		/// Default constructor
		/// </summary>
		public BoardCheckAndChange()
		{
			mUI = null;

			mbAdvanced = false;

			// method that initializes the test (won't run if opening the config file fails)
			// (WitnessRT will look after a function with this name and automatically run it)
			Automation.Initializing += new EventHandler(Automation_Initializing);

			Automation.Activated += new EventHandler(Automation_Activated);

			// This test doesn't really check anything in the instrument (it just displays some info...)
			IsTest = false;
		}
		#endregion Initialization

		#region WitnessRT eventhandler
		private void Automation_Initializing(object sender, EventArgs e)
		{
			// declare approximate test time
			TestXML.SET_APPROXIMATE_TIME(Strings.ApproxTime1Min);

			// Advanced mode is on only when the "Advanced" value exists and reads "YES" in any
			// letter case. With no values at all it stays false, so the raw-command controls stay
			// hidden.
			if(Values!=null && Values.VALUE!=null && Values.VALUE.Length>0)
			{
				VALUE value = Values[cstrValueKeyAdvanced];
				mbAdvanced = value != null && value.VALUEVAL.ToUpper() == cstrValueValueAdvanced;
			}

			// The UI exists only from here on, so CustomUI returns null until Initializing has
			// run.
			mUI = new BoardCheckAndChangeUI(this);
		}

		private void Automation_Activated(object sender, EventArgs e)
		{
			// This runs on every activation, so the module list and the selected module are reread
			// each time.
			UpdateControlUI();
		}

		private void UpdateControlUI()
		{
			// If test was invoked from DeviceGroup XML, this contains the Module selected to invoke the custom UI...
			LC1100Module SpecificModule = null;
			object objSpecificModule = Automation.GetGlobalInformation(cstrGlobalModuleInfo);
			// The global entry is used only when it is an LC1100Module. Null or any other object
			// falls back to showing every module.
			if (objSpecificModule != null && objSpecificModule is LC1100Module)
			{
				SpecificModule = (LC1100Module)objSpecificModule;
			}

			mUI.SetModulesInfo(mbAdvanced, SpecificModule);
		}

		#endregion WitnessRT eventhandler

		#region ICustomUI Members
		/// <summary>
		/// CustomUI property of ICustomUI interface.
		/// </summary>
		public System.Windows.Forms.UserControl CustomUI
		{
			get { return mUI; }
		}
		#endregion ICustomUI Members
	}
}
