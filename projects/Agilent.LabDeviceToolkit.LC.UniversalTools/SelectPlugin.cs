/*
 * Builds a selection screen that lists other tests of the test set and then starts or activates
 * the one the user picks. At Initializing, plugin values set the header class and the last-result
 * display, and the UI is created and wired. At Activated, the UI is filled with TestInfo entries
 * built from test set items that have a matching plugin value, and module locks are released. UI
 * events then lock modules if needed, send the chosen test ID and start or activate that test by
 * index. Initializing must run before Activated or CustomUI, since both depend on mUI, which is
 * null until then.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.LCHelperLib;
using System.Resources;
using Agilent.LabDeviceToolkit.Windows.Forms;
using static Agilent.LabDeviceToolkit.LdtBase.AutomationControl;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	/// <summary>
	/// Pairs a module ID with the localized last-result text for that module; GetListOfPlugIns
	/// creates one only for results that have a non-empty CONFIGURATION_UNDER_TEST.
	/// </summary>
	internal class TestResult
	{
		public string ModuleID;
		public string Result;

		public TestResult(string moduleID, string result)
		{
			ModuleID = moduleID;
			Result = result;
		}

	}
	/// <summary>
	/// Holds what the selection UI needs for one test; Results keeps the order of the test's
	/// RESULTS array, and the lock and state arrays stay null unless GetListOfPlugIns assigns them.
	/// </summary>
	internal class TestInfo
	{
		public string TestXMLID;
		public string Name;
        public string ApproxTimeSec;
        public string Description;
        public bool StartTest;
		public List<TestResult> Results;
		public string SupportedModules;
		public ExcludedModule[] ExcludedModules;
		public bool HasHelp;
        public ModuleLock[] RequiredLocks;
        public Agilent.LabDeviceToolkit.Xml.ModuleState[] RequiredStates;

        public TestInfo()
        {
            this.TestXMLID = "";
            this.Name = "";
            this.ApproxTimeSec = "";
            this.Description = "";
            this.StartTest = false;
            this.Results = new List<TestResult>();
            this.SupportedModules = "";
            this.ExcludedModules = null;
            this.HasHelp = false;
            this.RequiredLocks = null;
            this.RequiredStates = null;
        }
		/// <summary>
		/// Only the final entry is checked, so this is true only when the newest result overall
		/// belongs to the module; with [A:Passed, B:Failed] it is true for B but false for A.
		/// </summary>
		public bool CanDisplayLastResult(string moduleID)
		{
			if (Results.Count > 0)
			{
				TestResult result = Results[Results.Count - 1];
				if (result.ModuleID == moduleID)
					return true;
			}
			return false;
		}
		/// <summary>
		/// This returns the last entry for the module in list order, or an empty string when there
		/// is none.
		/// </summary>
		public string GetLastResultName(string moduleID)
		{
			// Walks backwards so the newest matching entry wins; with [A:Passed, B:Failed,
			// A:Aborted] the Aborted text is returned for A, which may itself be empty for an
			// unmapped status.
			for (int i = Results.Count - 1; i >= 0; i--)
			{
				TestResult result = Results[i];
				if (result.ModuleID == moduleID)
					return result.Result;
			}
			return "";
		}
	}

	/// <summary>
	/// A plugin that display a UI to select other plugins.
	/// </summary>
	public class SelectPlugin : LCBase, ICustomUI
	{
		#region "Resources definitions"

		/// <summary>
		/// Keys read from the plugin's Values; the three mode strings are compared against
		/// upper-cased VALUEVAL text, so the case of the configured value does not matter.
		/// </summary>
		const string cstrValuePluginClass = "PluginClass";
		const string cstrValueShowLastResult = "ShowLastResult";
		/// <summary>
		/// START and STARTWITHLOCK make a test start; STARTWITHLOCK and ACTIVATEWITHLOCK attach the
		/// required locks; any other value activates without locks.
		/// </summary>
		const string cstrValueStartOrActivate = "START";
		const string cstrValueStartOrActivateWithLock = "STARTWITHLOCK";
		const string cstrValueActivateWithLock = "ACTIVATEWITHLOCK";

		/// <summary>
		/// Key under which the selected module is published as global information.
		/// </summary>
		const string cstrGlobalModuleInfo = "SelectedModule";

		#endregion

		#region "Variables"

		/// <summary>
		/// Null until Automation_Initializing creates it, and replaced each time that event fires.
		/// </summary>
		SelectPluginUI mUI;
		string mstrPluginClass;

		#endregion

		#region "Constructors"

		public SelectPlugin()
		{
			mUI = null;
			// Default header class, used when the PluginClass value is missing.
			mstrPluginClass = Strings.PluginClassTest;
			Automation.Initializing += new EventHandler(Automation_Initializing);
			Automation.Activated += new EventHandler(Automation_Activated);
			IsTest = false;
		}

		#endregion

		#region "Events Callbacks"

		/// <summary>
		/// PluginClass maps 1 to calibration, 2 to tool and any other integer to test; unparsable
		/// text keeps the previous class. ShowLastResult starts true, but bool.TryParse writes
		/// false when the text is not a boolean, so an invalid value turns the display off.
		/// </summary>
		private void Automation_Initializing(object sender, EventArgs e)
		{
			SupportedModuleType = null;
			bool blnShowLastResult = true;
			if (Values != null && Values.VALUE != null && Values.VALUE.Length > 0)
			{
				VALUE value = Values[cstrValuePluginClass];
				if (value != null)
				{
					int intClass = 0;
					if (Int32.TryParse(value.VALUEVAL, out intClass))
					{
						switch (intClass)
						{
							case 1:
								mstrPluginClass = Strings.PluginClassCalibration;
								break;
							case 2:
								mstrPluginClass = Strings.PluginClassTool;
								break;
							default:
								mstrPluginClass = Strings.PluginClassTest;
								break;
						}
					}
				}
				value = Values[cstrValueShowLastResult];
				if (value != null)
				{
					bool.TryParse(value.VALUEVAL, out blnShowLastResult);
				}
			}

			// Handlers are attached before Init so no UI event is missed, and ApplyUIStyle runs
			// after Init so its setting is not reset.
			mUI = new SelectPluginUI();
			mUI.OnModuleSelectionChanged += new SelectPluginUI.UIModuleEventHandler(mControlUI_OnModuleSelectionChanged);
			mUI.OnStartSelectedTest += new SelectPluginUI.UIEventHandler(mControlUI_OnStartSelectedTest);
			mUI.OnActivateSelectedTest += new SelectPluginUI.UIEventHandler(mControlUI_OnActivateSelectedTest);
			mUI.OnCheckWhetherInstrumentIsLocked += mUI_OnCheckWhetherInstrumentIsLocked;
			mUI.OnHelpSelectedTest += new SelectPluginUI.UIEventHandler(mControlUI_OnHelpSelectedTest);
			mUI.Init(TestXML.NAME, mstrPluginClass, blnShowLastResult);
			ApplyUIStyle();
		}
		
		/// <summary>
		/// A Continue already false from the UI goes straight to the message; otherwise it becomes
		/// false when CheckForRequiredStates returns any non-empty text.
		/// </summary>
		private void mUI_OnCheckWhetherInstrumentIsLocked(object sender, SelectPluginUI.UIEventArgs args)
		{
            if (args.Continue)
            {
				// Only for Tests
				args.Continue = String.IsNullOrEmpty(CheckForRequiredStates(args.SelectedTest.RequiredStates));
            }

			if (!args.Continue)
				ShowMessageBox(String.Format(System.Globalization.CultureInfo.CurrentUICulture,
					Strings.SelectPluginInstrumentAlreadyLocked, args.SelectedTest.Name),
					UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
		}

		/// <summary>
		/// Returns the element's inner text by removing the plain open and close tags, e.g.
		/// "&lt;UISTYLE&gt;LMD&lt;/UISTYLE&gt;" gives "LMD"; returns null when there is no TestXML,
		/// no PRIVATEDATA or no element.
		/// </summary>
		private string GetPrivateDataValue(string tagName)
		{
			if (this.TestXML != null && this.TestXML.PRIVATEDATA != null)
			{
				string xmlElement = this.TestXML.PRIVATEDATA.XMLElementString(tagName);
				if (xmlElement != null)
				{
					xmlElement = xmlElement.Replace("<" + tagName + ">", "").Replace("</" + tagName + ">", "");
				}
				return xmlElement;
			}
			else
				return null;
		}

		private void ApplyUIStyle()
		{
			string uiStyle = GetPrivateDataValue("UISTYLE");
			// Only the exact text "LMD" hides the help button; null or any other value leaves it
			// as Init set it.
			if ("LMD" == uiStyle)
			{
				mUI.ShowHelpButton = false;
			}
		}

		/// <summary>
		/// The list is filled only when the UI accepts the instrument, but locks are released and
		/// null data is sent on every activation, so returning here clears locks taken for a
		/// previous test.
		/// </summary>
		private void Automation_Activated(object sender, EventArgs e)
		{
			if (mstrPluginClass.Length > 0)
				Automation.SetGlobalUIHeader(Automation.GetGlobalUIHeaderIcon(), mstrPluginClass);
			if (mUI.SetInstrument(Instrument))
				mUI.FillWithData(GetListOfPlugIns(),Instrument.Modules);
            ReleaseModuleLocks();
            Automation.SendData(null);
		}

		#endregion

		#region "Methods and Properties"

		/// <summary>
		/// Returns null until Automation_Initializing has run.
		/// </summary>
		public UserControl CustomUI
		{
			get 
			{
				return mUI;
			}
		}

		/// <summary>
		/// Includes only TEST items whose ID has an entry in Values, in test set order; the lock
		/// array comes from this plugin's own TestXML and is shared by every entry that asks for
		/// locks.
		/// </summary>
		private List<TestInfo> GetListOfPlugIns()
		{
            Agilent.LabDeviceToolkit.Xml.ModuleLock[] moduleLocks = null;
            Agilent.LabDeviceToolkit.Xml.ModuleState[] moduleStates = null;
            if (TestXML != null)
			{
				if (TestXML.TEST_SPECIFIC != null && TestXML.TEST_SPECIFIC.GENERAL != null)
				{
				    moduleLocks = TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_LOCKS;
				}
			}

			List<TestInfo> list = new List<TestInfo>();
			for (int i = 0; i < TestSetXML.Items.Length; i++)
			{
				if (TestSetXML.Items[i] is Agilent.LabDeviceToolkit.Xml.TEST)
				{
					Agilent.LabDeviceToolkit.Xml.TEST test = ((Agilent.LabDeviceToolkit.Xml.TEST)TestSetXML.Items[i]);

					// Check if test has a value
					if (Values != null && Values.VALUE != null && Values.VALUE.Length > 0)
					{
						VALUE value = Values[test.ID];
						if (value != null)
						{
                            TestInfo testInfo = new TestInfo();
							testInfo.TestXMLID = test.ID;

							//-- Check if the tests supports the test (DTG translation)
							if (test.TEST_SPECIFIC != null && test.TEST_SPECIFIC.GENERAL != null &&
									test.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES != null)
								testInfo.SupportedModules = test.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES;
							if (test.TEST_SPECIFIC != null && test.TEST_SPECIFIC.GENERAL != null &&
									test.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES != null)
								testInfo.SupportedModules = test.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES;

							testInfo.ExcludedModules = TestSetUtils.GetExcludedModules(test);

							// Localized name, time and description are used when non-empty,
							// otherwise the plain fields.
							if (String.IsNullOrEmpty(test.NAME_LOCALIZED))
								testInfo.Name = test.NAME;
							else
								testInfo.Name = test.NAME_LOCALIZED;

                            if (String.IsNullOrEmpty(test.APPROXIMATE_TIME_LOCALIZED))
                                testInfo.ApproxTimeSec = test.APPROXIMATE_TIME;
                            else
                                testInfo.ApproxTimeSec = test.APPROXIMATE_TIME_LOCALIZED;
    
                            if (String.IsNullOrEmpty(test.DESCRIPTION_LOCALIZED))
                                testInfo.Description = test.DESCRIPTION;
                            else
                                testInfo.Description = test.DESCRIPTION_LOCALIZED;

							// HasHelp stays false when there is no HELPFILE element or its path is
							// empty.
							if (test.HELPFILE != null)
								testInfo.HasHelp = !String.IsNullOrEmpty(test.HELPFILE.HELPFILEPATH);

                            // The lock array is attached only for the two lock modes and only when
                            // the listed test has a GENERAL section.
                            if (value.VALUEVAL.ToUpper() == cstrValueStartOrActivateWithLock || value.VALUEVAL.ToUpper() == cstrValueActivateWithLock)
                            {
                                if (test.TEST_SPECIFIC != null && test.TEST_SPECIFIC.GENERAL != null)
                                {
                                    // keep module locks for whole test... 
                                    // no module level locks supported so far
                                    testInfo.RequiredLocks = moduleLocks;
                                }
                                    
                            }

                            // keep states at test level..
                            if (test.TEST_SPECIFIC != null && test.TEST_SPECIFIC.GENERAL != null)
                                testInfo.RequiredStates = test.TEST_SPECIFIC.GENERAL.REQUIRED_STATES;

                            // Same upper-cased comparison as in mControlUI_OnStartSelectedTest, so
                            // the UI's StartTest flag and the actual start decision agree.
                            testInfo.StartTest = (value.VALUEVAL.ToUpper() == cstrValueStartOrActivate || value.VALUEVAL.ToUpper() == cstrValueStartOrActivateWithLock);

							if (test.RESULTS != null && test.RESULTS.Length > 0)
							{
								foreach (RESULT result in test.RESULTS)
								{					
                                    string strResult = "";
                                    // Statuses not listed here leave the result text empty.
                                    switch (result.TESTSTATUS)
                                    {
                                        case TESTSTATUS.Passed:
                                            strResult = Strings.PluginLastResultPassed;
                                            break;
                                        case TESTSTATUS.Done:
                                            strResult = Strings.PluginLastResultDone;
                                            break;
                                        case TESTSTATUS.Failed:
                                            strResult = Strings.PluginLastResultFailed;
                                            break;
                                        case TESTSTATUS.AbortedbyUser:
                                        case TESTSTATUS.AbortedbySystem:
                                            strResult = Strings.PluginLastResultAborted;
                                            break;
                                        default:
                                            break;
                                    }

									// Results without a module ID are dropped, so they never show
									// as a last result.
									string moduleID = result.CONFIGURATION_UNDER_TEST;
									if (moduleID != null && moduleID.Length > 0)
									{
										testInfo.Results.Add(new TestResult(moduleID, strResult));
									}
								}
							}
							list.Add(testInfo);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// The selected module is stored both as the module under test and as global information
		/// for other tests.
		/// </summary>
		private void mControlUI_OnModuleSelectionChanged(object sender, ModuleGrid.SelectionChangedEventArgs args)
		{
			ModuleUnderTestGlobal(args.SelectedModule);
			Automation.AddGlobalInformation(cstrGlobalModuleInfo, args.SelectedModule);
		}

		private void mControlUI_OnActivateSelectedTest(object sender, SelectPluginUI.UIEventArgs args)
		{
			// Drops the first character of the ID and parses the rest, e.g. "T12" gives index 12;
			// a non-numeric remainder makes Convert.ToInt32 throw.
			int testIndex = Convert.ToInt32(args.SelectedTest.TestXMLID.Substring(1));
            Automation.SetGlobalUIHeader(Automation.GetGlobalUIHeaderIcon(), mstrPluginClass + " / " + args.SelectedTest.Name);
            Automation.ActivateAnotherTest(testIndex, "");
		}

		/// <summary>
		/// Locks are taken before anything is sent; a non-null return from LockModules aborts with
		/// a message, so no test ID is sent and no test is started.
		/// </summary>
		private void mControlUI_OnStartSelectedTest(object sender, SelectPluginUI.UIEventArgs args)
		{
		    if (args.SelectedTest.RequiredLocks != null)
		    {
		        string strLockedModule = LockModules(args.SelectedTest.RequiredLocks);
                if (strLockedModule != null)
                {
                    // show some kind of error message
					ShowMessageBox(String.Format(System.Globalization.CultureInfo.CurrentUICulture,
						Strings.SelectPluginInstrumentAlreadyLocked, args.SelectedTest.Name),
						UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
					return;
                }
		    }

			// send the selected Test ID to the testset
			Automation.SendData(args.SelectedTest.TestXMLID);

			// Re-reads the value rather than using StartTest; only START and STARTWITHLOCK start
			// the test, and a missing value means activate.
			bool blnStart = false;
			if (Values != null && Values.VALUE != null && Values.VALUE.Length > 0)
			{
				VALUE value = Values[args.SelectedTest.TestXMLID];
				blnStart = (value != null && (value.VALUEVAL.ToUpper() == cstrValueStartOrActivate ||
						value.VALUEVAL.ToUpper() == cstrValueStartOrActivateWithLock));
			}
			int testIndex = Convert.ToInt32(args.SelectedTest.TestXMLID.Substring(1));

			Automation.SetGlobalUIHeader(Automation.GetGlobalUIHeaderIcon(), mstrPluginClass + " / " + args.SelectedTest.Name);
			if (blnStart)
			{
				// Starts the chosen test with automatic return mode; ActivateAnotherTest below
				// only activates it.
				Automation.StartAnotherTest(testIndex, ReturnModes.Automatic, "");
			}
			else
			{
				Automation.ActivateAnotherTest(testIndex, "");
			}
		}

		/// <summary>
		/// Linear search returning the first TEST whose ID matches, or null when none does.
		/// </summary>
		protected TEST FindTestInTestset(string testXMLID)
		{

			for (int i = 0; i < TestSetXML.Items.Length; i++)
			{
				if (TestSetXML.Items[i] is Agilent.LabDeviceToolkit.Xml.TEST)
				{
					Agilent.LabDeviceToolkit.Xml.TEST test = ((Agilent.LabDeviceToolkit.Xml.TEST)TestSetXML.Items[i]);
					if (test.ID == testXMLID)
					{
						return test;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Scans the whole set without stopping, so help is shown for every TEST whose ID matches
		/// the selected one.
		/// </summary>
		private void mControlUI_OnHelpSelectedTest(object sender, SelectPluginUI.UIEventArgs args)
		{
			for (int i = 0; i < TestSetXML.Items.Length; i++)
			{
				if (TestSetXML.Items[i] is Agilent.LabDeviceToolkit.Xml.TEST)
				{
					Agilent.LabDeviceToolkit.Xml.TEST test = ((Agilent.LabDeviceToolkit.Xml.TEST)TestSetXML.Items[i]);
					if (test.ID == args.SelectedTest.TestXMLID)
					{
						if (test.HELPFILE != null)
						{
							test.HELPFILE.ShowHelp();
						}
					}
				}
			}
		}

		#endregion

	}
}
