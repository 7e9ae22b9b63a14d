/*
 * Shows a selection screen that lists the tests of the test set which have a configured value, and
 * starts or activates the test the user picks. Automation_Initializing reads the plugin class and
 * the last-result flag from the configured values, creates the UI and wires its events.
 * Automation_Activated then fills the list, releases module locks and requests the next send, so
 * it relies on Initializing having created mUI. The UI event handlers publish the selected module,
 * lock the required modules, send the chosen test ID and hand control to that test by its index in
 * the test set.
 */
namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	using Agilent.LabDeviceToolkit;
	using Agilent.LabDeviceToolkit.Automation;
	using Agilent.LabDeviceToolkit.LC;
	using Agilent.LabDeviceToolkit.LC.LCHelperLib;
	using Agilent.LabDeviceToolkit.LdtBase;
	using Agilent.LabDeviceToolkit.LdtBase.AutomationControl;
	using Agilent.LabDeviceToolkit.LdtBase.DataModel;
	using Agilent.LabDeviceToolkit.Windows.Forms;
	using Agilent.LabDeviceToolkit.Xml;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows.Forms;


	public class SelectPlugin
		: LCBase, ICustomUI
	{
		#region Constants

		/// <summary>
		/// Key of the configured value whose integer picks the header text: 1 gives calibration, 2
		/// gives tool, and any other number gives test.
		/// </summary>
		private const string cstrValuePluginClass = "PluginClass";

		private const string cstrValueShowLastResult = "ShowLastResult";

		/// <summary>
		/// Per-test value codes, compared after upper-casing. START and STARTWITHLOCK make the test
		/// start rather than activate, and STARTWITHLOCK and ACTIVATEWITHLOCK also attach the
		/// required module locks.
		/// </summary>
		private const string cstrValueStartOrActivate = "START";

		private const string cstrValueStartOrActivateWithLock = "STARTWITHLOCK";

		private const string cstrValueActivateWithLock = "ACTIVATEWITHLOCK";

		/// <summary>
		/// Key under which the module chosen in the UI is published as global information.
		/// </summary>
		private const string cstrGlobalModuleInfo = "SelectedModule";

		#endregion
		
		#region Members

		/// <summary>
		/// Stays null until Automation_Initializing runs, so CustomUI returns null before then.
		/// </summary>
		private SelectPluginUI mUI;

		private string mstrPluginClass;
		#endregion

		#region Construction
		public SelectPlugin()
		{
			mUI = null;
			// Test class is the default until a PluginClass value overrides it.
			mstrPluginClass = Strings.PluginClassTest;
			// Initializing builds the UI and Activated fills it, so both handlers are hooked here
			// before either event can fire.
			Automation.Initializing += new EventHandler(Automation_Initializing);
			Automation.Activated += new EventHandler(Automation_Activated);
			IsTest = false;
		}
		#endregion
		
		#region Automation Events

		private void Automation_Initializing(object sender, EventArgs e)
		{
			SupportedModuleType = null;

			// read the configured values
			bool bPluginClass = true;
			if (null != Values && null != Values.VALUE && Values.VALUE.Length > 0)
			{
				VALUE valuePluginClass = Values[cstrValuePluginClass];
				if (null != valuePluginClass)
				{
					int nPluginClass = 0;
					// Non-numeric text keeps the current class, while a number other than 1 or 2
					// selects the test class.
					if (int.TryParse(valuePluginClass.VALUEVAL, out nPluginClass))
					{
						switch (nPluginClass)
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

				VALUE valueShowLastResult = Values[cstrValueShowLastResult];
				if (null != valueShowLastResult)
				{
					// bPluginClass starts true, but bool.TryParse sets it to false when the text
					// cannot be parsed, so an unreadable ShowLastResult value hides last results.
					bool.TryParse(valueShowLastResult.VALUEVAL, out bPluginClass);
				}
			}

			mUI = new SelectPluginUI();
			mUI.OnModuleSelectionChanged += new SelectPluginUI.UIModuleEventHandler(mControlUI_OnModuleSelectionChanged);
			mUI.OnStartSelectedTest += new SelectPluginUI.UIEventHandler(mControlUI_OnStartSelectedTest);
			mUI.OnActivateSelectedTest += new SelectPluginUI.UIEventHandler(mControlUI_OnActivateSelectedTest);
			mUI.OnCheckWhetherInstrumentIsLocked += new SelectPluginUI.UIEventHandler(mUI_OnCheckWhetherInstrumentIsLocked);
			mUI.OnHelpSelectedTest += new SelectPluginUI.UIEventHandler(mControlUI_OnHelpSelectedTest);
			// Passes the test name, the header text and the show-last-result flag to the UI.
			mUI.Init(TestXML.NAME, mstrPluginClass, bPluginClass);

			ApplyUIStyle();
		}	
	
		void mUI_OnCheckWhetherInstrumentIsLocked(object sender, SelectPluginUI.UIEventArgs args)
		{
			// The states are checked only while Continue is still true, and an empty string from
			// CheckForRequiredStates means every required state is met.
			if (args.Continue)
				args.Continue = string.IsNullOrEmpty(CheckForRequiredStates(args.SelectedTest.RequiredStates));

			// The error is shown whenever Continue ends up false, including when it was already
			// false on arrival.
			if (!args.Continue)  
				ShowMessageBox(String.Format(CultureInfo.CurrentUICulture, 
					Strings.SelectPluginInstrumentAlreadyLocked, args.SelectedTest.Name), 
					UIMessageDialog.Icons.ERROR, UIMessageDialog.Buttons.OK);
		}

		/// <summary>
		/// Returns the inner text of a private-data element by stripping its tags, for example
		/// "&lt;UISTYLE&gt;LMD&lt;/UISTYLE&gt;" yields "LMD". Returns null when there is no
		/// TestXML, no private data or no such element.
		/// </summary>
		private string GetPrivateDataValue(string tagName)
		{
			if ((TestXML != null) && (TestXML.PRIVATEDATA != null))
			{
				String sValueRaw = TestXML.PRIVATEDATA.XMLElementString(tagName);
				if (null != sValueRaw)
				{
					sValueRaw = sValueRaw.Replace("<" + tagName + ">", "").Replace("</" + tagName + ">", "");
				}
				return sValueRaw;
			}
			return null;
		}
		private void ApplyUIStyle()
		{
			//should we show a help-button below the main ui at all? (not for LMD)
			if("LMD" == (GetPrivateDataValue("UISTYLE")))
			{
				mUI.ShowHelpButton = false;
			}
		}		
	
		/// <summary>
		/// Activated Event Handler
		/// </summary>
		private void Automation_Activated(object sender, EventArgs e)
		{
			// The header is set only when the class text is non-empty.
			if (mstrPluginClass.Length > 0)
			{
				Automation.SetGlobalUIHeader(Automation.GetGlobalUIHeaderIcon(), mstrPluginClass);
			}
	
			// The list is refilled only when SetInstrument reports success.
			if (mUI.SetInstrument(Instrument))
			{
				// fill list of plug-ins
				mUI.FillWithData(GetListOfPlugIns(), Instrument.Modules);
			}

			// make sure that the module locks are stored correctly after
			// abort or activation of another test
			ReleaseModuleLocks();

			Automation.SendData(null);   // request next send
		}
		#endregion

		#region Automation ICustomUI Implementation
		
		public UserControl CustomUI
		{
			get
			{ 
				return mUI;
			}
		}
		#endregion

		#region Implementation

		/// <summary>
		/// Builds one TestInfo for each TEST item in the test set that has an entry in the
		/// configured values, in test-set order. Items without an entry are left out of the list.
		/// </summary>
		private List<TestInfo> GetListOfPlugIns()
		{
			ModuleLock[] requiredLocks = null;
			ModuleState[] requiredStates = null;
			if (null != TestXML && null != TestXML.TEST_SPECIFIC && null != TestXML.TEST_SPECIFIC.GENERAL)
			{
				// The locks come from this plugin's own TestXML, not from the listed test, and are
				// attached only to tests whose value ends in WITHLOCK.
				requiredLocks = TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_LOCKS;
			}
           

			List<TestInfo> testInfoList = new List<TestInfo>();
			for (int nTestset = 0; nTestset < TestSetXML.Items.Length; nTestset++)
			{
				if (TestSetXML.Items[nTestset] is TEST)
				{
					TEST testXML = (TEST)TestSetXML.Items[nTestset];
					if (null != Values && null != Values.VALUE && Values.VALUE.Length > 0)
					{
						VALUE value = Values[testXML.ID];
						if (null != value)
						{
							TestInfo testInfo = new TestInfo();
							testInfo.TestXMLID = testXML.ID;
							// get  supportd module type
							if (testXML.TEST_SPECIFIC != null && testXML.TEST_SPECIFIC.GENERAL != null && testXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES != null)
							{
								testInfo.SupportedModules = testXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES;
							}
							// get supported module
							if (testXML.TEST_SPECIFIC != null && testXML.TEST_SPECIFIC.GENERAL != null && testXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES != null)
							{
								testInfo.SupportedModules = testXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES;
							}

							// get excluded module
							testInfo.ExcludedModules = TestSetUtils.GetExcludedModules(testXML);

							// get all required strings
                            if (String.IsNullOrEmpty(testXML.NAME_LOCALIZED))
								testInfo.Name = testXML.NAME;
							else
								testInfo.Name = testXML.NAME_LOCALIZED;

                            if (String.IsNullOrEmpty(testXML.APPROXIMATE_TIME_LOCALIZED))
								testInfo.ApproxTimeSec = testXML.APPROXIMATE_TIME;
							else
								testInfo.ApproxTimeSec = testXML.APPROXIMATE_TIME_LOCALIZED;

                            if (String.IsNullOrEmpty(testXML.DESCRIPTION_LOCALIZED))
								testInfo.Description = testXML.DESCRIPTION;
							else
								testInfo.Description = testXML.DESCRIPTION_LOCALIZED;

							if (null != testXML.HELPFILE)
							{
								// HasHelp becomes true only for a non-empty help file path.
								testInfo.HasHelp = !String.IsNullOrEmpty(testXML.HELPFILE.HELPFILEPATH);
							}

							if (value.VALUEVAL.ToUpper() == cstrValueStartOrActivateWithLock ||
								value.VALUEVAL.ToUpper() == cstrValueActivateWithLock)
							{
								if (null != testXML.TEST_SPECIFIC && null != testXML.TEST_SPECIFIC.GENERAL)
								{
									testInfo.RequiredLocks = requiredLocks;
								}
							}

                            if (null != testXML.TEST_SPECIFIC && null != testXML.TEST_SPECIFIC.GENERAL)
                            {
                                testInfo.RequiredStates = testXML.TEST_SPECIFIC.GENERAL.REQUIRED_STATES;
                            }

							// For example, "start" upper-cases to START and starts the test, while
							// "ACTIVATEWITHLOCK" only activates it.
							testInfo.StartTest = value.VALUEVAL.ToUpper() == cstrValueStartOrActivate ||
								value.VALUEVAL.ToUpper() == cstrValueStartOrActivateWithLock;
							
							if (null != testXML.RESULTS && testXML.RESULTS.Length > 0)
							{
								foreach(RESULT result in testXML.RESULTS)
								{
									string lastResult = "";
									// Statuses not listed here leave lastResult empty, but the
									// result is still added if it names a configuration.
									switch(result.TESTSTATUS)
									{
										case TESTSTATUS.PASSED:
											lastResult = Strings.PluginLastResultPassed;
											break;
										case TESTSTATUS.DONE:
											lastResult = Strings.PluginLastResultDone;
											break;
										case TESTSTATUS.FAILED:
											lastResult = Strings.PluginLastResultFailed;
											break;
										case TESTSTATUS.ABORTED:
										case TESTSTATUS.STOPPED:
											lastResult = Strings.PluginLastResultAborted;
											break;
									}
									// Results whose configuration under test is not a non-empty
									// string are skipped.
									string strModuleSpecification = result.CONFIGURATION_UNDER_TEST as string;
									if (null != strModuleSpecification && strModuleSpecification.Length > 0)
									{
										testInfo.Results.Add(new TestResult(strModuleSpecification, lastResult));
									}
								}

							}
							testInfoList.Add(testInfo);
						}
					}
				}
			}

			return testInfoList;
		}


		private void mControlUI_OnModuleSelectionChanged(object sender, ModuleGrid.SelectionChangedEventArgs args)
		{
			// Sets the module under test first, then publishes the same module under the
			// SelectedModule key.
			ModuleUnderTestGlobal(args.SelectedModule);

			Automation.AddGlobalInformation(cstrGlobalModuleInfo, args.SelectedModule);
		}

		private void mControlUI_OnActivateSelectedTest(object sender, SelectPluginUI.UIEventArgs args)
		{
			// The index is the test ID without its first character, parsed as an integer.
			// Convert.ToInt32 throws if the rest is not numeric.
			int testXMLidx = Convert.ToInt32(args.SelectedTest.TestXMLID.Substring(1));

			// send selection to the parent automation object
			Automation.SetGlobalUIHeader(Automation.GetGlobalUIHeaderIcon(), mstrPluginClass + " / " + args.SelectedTest.Name);

			Automation.ActivateAnotherTest(testXMLidx, "");
		}	
	
		private void mControlUI_OnStartSelectedTest(object sender, SelectPluginUI.UIEventArgs args)
		{
			// Locks are taken before anything is sent. A non-null owner from LockModules means the
			// modules are held elsewhere, so the start is abandoned with an error.
			if (args.SelectedTest.RequiredLocks != null)
			{
				string strOwner = LockModules(args.SelectedTest.RequiredLocks);
				if (null != strOwner)
				{
					ShowMessageBox(String.Format(CultureInfo.CurrentUICulture, 
						Strings.SelectPluginInstrumentAlreadyLocked, args.SelectedTest.Name), 
						UIMessageDialog.Icons.ERROR, UIMessageDialog.Buttons.OK);
					return;
				}
			}

			// send selection to the parent automation object
			Automation.SendData(args.SelectedTest.TestXMLID);
			
			// check whether to start or activate
			bool bStartTest = false;
			// The start-or-activate choice is read again from the configured values with the same
			// rule as TestInfo.StartTest. A missing entry means activate.
			if (null != Values && null != Values.VALUE && Values.VALUE.Length > 0)
			{
				VALUE value = Values[args.SelectedTest.TestXMLID];
				bStartTest = null != value && 
					(value.VALUEVAL.ToUpper() == cstrValueStartOrActivate ||
					value.VALUEVAL.ToUpper() == cstrValueStartOrActivateWithLock);
			}
			int testXMLidx = Convert.ToInt32(args.SelectedTest.TestXMLID.Substring(1));

			Automation.SetGlobalUIHeader(Automation.GetGlobalUIHeaderIcon(), mstrPluginClass + " / " + args.SelectedTest.Name);

			if (bStartTest)
			{
				// RETURN mode is passed so control comes back after the started test.
				Automation.StartAnotherTest(testXMLidx, ReturnModes.RETURN, "");
			}
			else
			{
				Automation.ActivateAnotherTest(testXMLidx, "");
			}
		}

		/// <summary>
		/// Linear search of the test set by ID. Returns the first matching TEST, or null.
		/// </summary>
		protected TEST FindTestInTestset(string testXMLID)
		{
			for (int nTestset = 0; nTestset < TestSetXML.Items.Length; nTestset++)
			{
				if (TestSetXML.Items[nTestset] is TEST)
				{
					TEST testXMLItem = (TEST)TestSetXML.Items[nTestset];
					if (testXMLItem.ID == testXMLID)
						return testXMLItem;
				}
			}
			return null;
		}

		private void mControlUI_OnHelpSelectedTest(object sender, SelectPluginUI.UIEventArgs args)
		{
			// The loop does not stop at the first match, so help is shown for every TEST item with
			// the selected ID that has a help file.
			for (int nTestset = 0; nTestset < TestSetXML.Items.Length; nTestset++)
			{
				if (TestSetXML.Items[nTestset] is TEST)
				{
					TEST testXML = (TEST)TestSetXML.Items[nTestset];
					if (testXML.ID == args.SelectedTest.TestXMLID && null != testXML.HELPFILE)
					{
						testXML.HELPFILE.ShowHelp();
					}
				}
			}
		}

		#endregion
	}
}
