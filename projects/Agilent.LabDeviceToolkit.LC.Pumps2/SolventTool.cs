/*
 * Defines solvent list entries and a tool that joins the test framework without running a test.
 * Entries display their name through ToString, and custom entries carry a compressibility record
 * with index -1. The tool hooks automation events in its constructor, limits supported modules
 * with a regex, aborts any started run at once, and exposes one lazily built SolventToolUI.
 */
using System;
using System.Xml;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC.Pumps.Data;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
	internal class SolventEntry
	{
		protected string mName;
		protected int mIndex;

		public string Name
		{
			get { return mName; }
		}

		public int Index
		{
			get { return mIndex; }
		}

		public SolventEntry(int index, string name)
		{
			mIndex = index;
			mName = name;
		}

		public override string ToString()
		{
			// Returning the name lets list controls show the solvent name directly.
			return mName;
		}
	}

	internal class CustomSolventEntry : SolventEntry
	{
		protected SolventCompressibility mCompressibility;
		public SolventCompressibility Compressibility
		{
			get { return mCompressibility; }
		}

		/// <summary>
		/// The index is fixed at -1 and the name is taken from the compressibility record.
		/// </summary>
		public CustomSolventEntry(SolventCompressibility compressibility)
			: base(-1, compressibility.SolventName)
		{
			mCompressibility = compressibility;
		}
	}

	/// <summary>
	/// Solvent Tool test class
	/// </summary>
	internal class SolventTool : LCBase, ICustomUI
	{
		SolventToolUI mUI;

		#region Constructors
		public SolventTool()
		{
			Automation.Initializing += new EventHandler(Automation_Initializing);
			Automation.Activating += new EventHandler(Automation_Activating);
			IsTest = true;
			TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
			mUI = null;
		}

		#endregion

		#region Automation events

		void Automation_Initializing(object sender, EventArgs e)
		{
			// The pattern is unanchored, so any module type containing 1312B matches.
			SupportedModuleType = new Regex(@"(1312B)");
		}

		void Automation_Activating(object sender, EventArgs e)
		{
			Instrument.AddAutoErrorHandler(ModuleUnderTest);
		}

		void TestAutomation_Started(object sender, TestStartEventArgs e)
		{
			TestResult.SET_COMMENT = "This test cannot be started.";
			// The comment is set before aborting, and the Done status ends every start request
			// immediately.
			TestAutomation.Abort(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done);
		}
		#endregion

		#region ICustomUI Implementations

		public UserControl CustomUI
		{
			get
			{
				// The UI is built and initialized on first access, and that same instance is
				// returned afterwards.
				if (mUI == null)
				{
					mUI = new SolventToolUI(this);
					mUI.Initialize();
				}
				return mUI;
			}
		}

		#endregion
	}
}
