using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
	/// <summary>
	/// Special test plugin class for the Analaytic Pumps _G1311 (SL).
	/// </summary>
	public class SamplerLeakTestWith_G1311 : PumpTests
	{
		/// <summary>
		/// Overrides base property ResourceStringManagers.
		/// This function adds the Strings StringManager for access to the global string resources.
		/// This is needed for the UI localization.
		/// </summary>
		/// <value>A collection of the current string resource managers.</value>
		protected override Collection<ResourceManager> ResourceStringManagers
		{
			get
			{
				Collection<ResourceManager> rm = base.ResourceStringManagers;
				// Inserting at index 0 puts this plugin's own strings ahead of the base managers,
				// so its resources are found first when keys overlap.
				rm.Insert(0, Strings.ResourceManager);
				return rm;
			}
		}

		private enum LeakTypes
		{
			Mainpass = 0,
			Bypass,
			Blocked
		}

		private LC1100Module mPump;
		private LC1100Module mSampler;
		private double mMaxPressure;
		private LC1100Module mValveModule;
		private string mValveOpenInstruction;
		private string mValveCloseInstruction;
		private bool mOpenPurgeDialogNeeded = false;
		private string mRawDataConfigurationCommandLine = string.Empty;
		private string mAdditionalMultiLineInstruction = string.Empty;

		public SamplerLeakTestWith_G1311() : base()
		{
			TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
			OnEvent += new EventHandler<ComponentDataEventArgs>(SamplerLeakTest_OnEvent);
		}

		private ManualResetEvent mWaitFlowAcquisitionEndTrigger;

		/// <summary>
		/// Event handler for the auto start test.
		/// </summary>
		/// <param name="sender">Object which raised the event.</param>
		/// <param name="e">Event arguments.</param>
		private void TestAutomation_Started(object sender, TestStartEventArgs e)
		{
			// The trigger is recreated on every start so a Set left over from an earlier run
			// cannot release a new wait early.
			if (mWaitFlowAcquisitionEndTrigger != null)
				mWaitFlowAcquisitionEndTrigger.Close();
			mWaitFlowAcquisitionEndTrigger = new ManualResetEvent(false);
			mWaitFlowAcquisitionEndTrigger.Reset();

			foreach (LC1100Module mod in Instrument.Modules)
				Instrument.AddAutoErrorHandler(mod);
			mOpenPurgeDialogNeeded = false;
			// Both keys are required because their values are split below; a missing one ends the
			// start as DONTKNOW before any module is touched.
			if (!PluginData.TestValues.ContainsKey("RessourceCheck"))
			{
				ErrorAction(this, TESTSTATUS.AbortedbySystem, "Missing test value 'RessourceCheck'");
				return;
			}
			if (!PluginData.TestValues.ContainsKey("ListExchangeValues"))
			{
				ErrorAction(this, TESTSTATUS.AbortedbySystem, "Missing test value 'ListExchangeValues'");
				return;
			}

			// The resource list and the exchange list are merged without duplicates, so a module
			// named in both is checked only once.
			List<string> mods = new List<string>(((NamedStringType)PluginData.TestValues["RessourceCheck"].ItemDef).Value.Val.Split(';'));
			string[] values = ((NamedStringType)PluginData.TestValues["ListExchangeValues"].ItemDef).Value.Val.Split(';');
			foreach (string value in values)
			{
				if (!mods.Contains(value))
					mods.Add(value);
			}

			TestParametersCheck(mods.ToArray());

			mPump = ModuleUnderTest;

			if (PluginData.TestValues.IndexOfKey("UseAutomaticValve") != -1)
			{
				if (bool.Parse(PluginData.TestValues["UseAutomaticValve"].TestXmlItem.VALUEVAL))
				{
					// The Unit field must hold exactly three ';'-separated parts: module name,
					// open instruction, close instruction. Any other count leaves the valve unset
					// and raises the configuration error below.
					string[] values1 = ((ValueBaseType)((NamedStringType)PluginData.TestValues["UseAutomaticValve"].ItemDef).Value).Unit.Split(';');
					if (values1.Length == 3)
					{
						mValveModule = FindModule(Instrument, values1[0]);
						mValveOpenInstruction = values1[1];
						mValveCloseInstruction = values1[2];
					}
					if (mValveModule == null || string.IsNullOrEmpty(mValveOpenInstruction) || string.IsNullOrEmpty(mValveCloseInstruction))
						ErrorAction(this, TESTSTATUS.AbortedbySystem, "No automatic valve module found or wrong configuration");
				}
			}
		}

		/// <summary>
		/// Gets the connected Pump and the ALS and checks the pump firmware.
		/// </summary>
		public void CheckModules()
		{
			if (TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES != null && TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES.Length > 0)
				mPump = CheckPump(this, TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES[0]);
			else
			{
				ErrorAction(this, TESTSTATUS.AbortedbySystem, "no required module found");
				return;
			}

			//'A.06.33' or higher
			if (!FirmwareCheck(mPump, "G131[01][ABC]|G5611", "G131[01][BC]|G5611", @"[A-Z].((06.((3[3-9])|([4-9][0-9])))|(((0[7-9])|([1-9][0-9])).[0-9][0-9]))"))
				ErrorAction(this, TESTSTATUS.AbortedbySystem, string.Format(Strings.DialogErrorPromptFirmwareVersion, "A.06.33"));

			mSampler = CheckSampler(this, TestXML.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES);
			if (mPump == null || mSampler == null)
				return;

			// Reassigned from ModuleUnderTest only after both pump and sampler were found, so the
			// returned pump is replaced by the module under test.
			mPump = ModuleUnderTest;
		}
		
		/// <summary>
		/// Checks whether the ALS front door is closed
		/// </summary>
		public void CheckALSFrontDoor()
		{
			LCEventData evt = Instrument.LookupStateMachine(mSampler, "FrontDoor");
			// This loop has no exit other than the sampler reporting a closed front door, so the
			// prompt repeats until the door is closed.
			while (evt.CodeNumber != (int)LCEventData.AsyncEventCodes.ExtFrontdoorClosed)
			{
				ShowMessageBox(Strings.LeakTestALSCloseFrontDoor, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
				evt = Instrument.LookupStateMachine(mSampler, "FrontDoor");
			}
		}

		/// <summary>
		/// Event handler for the asynchronous events of the modules.
		/// </summary>
		/// <param name="sender">Object which raised the event.</param>
		/// <param name="e">Event arguments.</param>
		private void SamplerLeakTest_OnEvent(Object sender, ComponentDataEventArgs e)
		{
			LCEventData leS = e.Data as LCEventData;

			// The cast assumes every event carries LCEventData; any other payload makes leS null
			// and throws here.
			switch ((LCEventData.AsyncEventCodes)leS.CodeNumber)
			{
				case LCEventData.AsyncEventCodes.CosylistEvaluationDone: // 150
					// Code 150 signals the end of the cosy list evaluation and releases whatever
					// waits on the acquisition trigger.
					mWaitFlowAcquisitionEndTrigger.Set();
					break;

				case LCEventData.AsyncEventCodes.LeakAboveLimitUhLMaxPressureXBarNeedleSeatHasLeaked: // 2245
					break;

				case LCEventData.AsyncEventCodes.LeakAboveLimitUhLMaxPressureXBarSamplerDepartmentHasLeaked: // 2246
					ErrorAction(this, TESTSTATUS.AbortedbySystem, leS.CodeDescriptionLocalized);
					break;
				case LCEventData.AsyncEventCodes.LeakAboveLimitUhLMaxPressureXBarPumpHasLeaked: // 2247
					ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ResultCommentLeakAbove10uLiters);
					break;
				case LCEventData.AsyncEventCodes.LeakMeasurementSuccessful: // 2248
					EPTrace.Info("Leak measurement checked");
					break;
				case LCEventData.AsyncEventCodes.G1313StatusParamsExtendedCosylist1Params: // 300
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// Closes the purge valve.
		/// </summary>
		public void ClosePurgeValve()
		{
			// Set on every close, so a later OpenPurgeValve without an automatic valve knows it
			// must ask the user to open it by hand.
			mOpenPurgeDialogNeeded = true;

			if (mValveModule != null)
			{
				InstrumentCommand(this, mValveModule, mValveCloseInstruction);
			}
		}

		/// <summary>
		/// Opens the purge valve to release pressure.
		/// </summary>
		public void OpenPurgeValve()
		{
			if (mValveModule != null)
			{
				InstrumentCommand(this, mValveModule, mValveOpenInstruction);
				// A fixed 10 s pause gives the automatic valve time to release pressure before the
				// next step runs.
				System.Threading.Thread.Sleep(10000);
			}
			else if (mOpenPurgeDialogNeeded)
			{
				// Cleared before the dialog so the manual open prompt appears at most once per
				// close.
				mOpenPurgeDialogNeeded = false;
				DoShowOpenPurgeDialog(Strings.OpenPurgeValveToReleasePressure_StepDesc);
			}
		}

		#region automatic SL method
		
		/// <summary>
		/// Purges the pump and ALS
		/// </summary>
		public void PurgeALS()
		{
			EPTrace.Method();
			InstrumentCommand(this, mPump, "FLOW 1", "Flow error");
		}

		/// <summary>
		/// Runs the Cosy List for purge
		/// </summary>
		public void RunALSPurgeCosyList()
		{
			EPTrace.Method();
			InstrumentCommand(this, mSampler, "COSY:RSET", "Could not reset cosylist on ALS");
			InstrumentCommand(this, mSampler, "STRS 6", "Could not start cosylist on ALS");
		}


		/// <summary>
		/// Runs the Cosy List for the leakage test
		/// </summary>
		public void RunALSTestCosyList()
		{
			EPTrace.Method();
			InstrumentCommand(this, mSampler, "COSY:RSET", "Could not reset cosylist on ALS");
			InstrumentCommand(this, mSampler, "STRS 7", "Could not start cosylist on ALS");
		}
		
		/// <summary>
		/// Switches to the ALS bypass valve
		/// </summary>
		public void ALSSwitchBypass()
		{
			EPTrace.Method();
			InstrumentCommand(this, mSampler, "COSY:SND 5000", "Error switching ALS to bypass");
		}
		
		/// <summary>
		/// Switches to mainpass
		/// </summary>
		public void ALSSwitchMainPass()
		{
			EPTrace.Method();
			InstrumentCommand(this, mSampler, "COSY:SND 5010", "Error switching ALS to mainpass");
		}

		/// <summary>
		/// Moves needle out of seat
		/// </summary>
		public void PrepareSamplerBlockPosition()
		{
			EPTrace.Method();
			InstrumentCommand(this, mSampler, "COSY:SND 5020", "Error prepare sampler block position");
		}
		
		/// <summary>
		/// Checks whether the parameter for evaluating whether leakage test is done is invalid
		/// If leak test is invalid, the test is aborted
		/// </summary>
		/// <param name="val">The computed result value.</param>
		/// <param name="LimitCheck">Whether a parameter already determined belongs to a limit check and is therefore limited</param>
		public void CheckLeakTestResult(DataResultValue val, string LimitCheck)
		{
			EPTrace.Method();
			if (val.Value < 0)
				val.Value = 0;
			// Only values marked as limit checks abort the run; an invalid value without that flag
			// is kept and left for the end evaluation.
			if (!val.IsValid && bool.Parse(LimitCheck))
			{
				TestAutomation.Abort(TESTSTATUS.Failed);
				TestResult.SET_COMMENT = Strings.ErrorPumpLeakTooHigh;

			}
		}

		/// <summary>
		/// Displays the ConditionalShowDialog to replace the blank nut with the filter and restart the pump
		/// </summary>
		public void ShowDialogPurgeConditional()
		{
			EPTrace.Method();
			ShowDialogPurgeConditionalCall(Strings.StepNameFlushSystem);
		}

		/// <summary>
		/// Displays the ConditionalShowDialog to open and close the purge valve.
		/// </summary>
		public void ShowDialogPurgeValveOpenClose()
		{
			EPTrace.Method();
			ShowDialogBlanknutConditionalCall(Strings.OpenClosePurgeValve_StepDesc);
		}
		/// <summary>
		/// Displays the ConditionalShowDialog to replace the pump head with the blanknut
		/// </summary>
		public void ShowDialogBlanknutConditional()
		{
			EPTrace.Method();
			ShowDialogBlanknutConditionalCall(Strings.LeakTestALSConnectFlowPathDesc);
		}
		/// <summary>
		/// Runs the sampler leak test in pump and the sampler cosy lists together
		/// </summary>
		public void RunSamplerLeakTest_G1310B_G1311B()
		{
			Dictionary<string, double> exchangeMap = new Dictionary<string, double>();
			// The working pressure is 100 bar below the maximum; e.g. a 400 bar limit gives 300
			// bar in the WPRS step of sublist 77.
			exchangeMap.Add("@WorkingPressure@", PluginData.ResultValues["MaxSystemPressure"].Value - 100);
			exchangeMap.Add("@MeasurementTimeout@", PluginData.ResultValues["MeasurementTimeout"].Value);

			List<string> pumpsCosyList = new List<string>();
			pumpsCosyList.AddRange(mPumpCosyListRunTest);
			pumpsCosyList.AddRange(mPumpCosyListSubList);
			string[] p = ExchangeTags(pumpsCosyList.ToArray(), exchangeMap);
			string[] s = ExchangeTags(mSamplerCosyListRunTestBuiltInBlockedSeat, exchangeMap);

			// The valve is closed before download and start so the pump can build pressure against
			// the closed flow path.
			ClosePurgeValve();

			if (!InstrumentCommand(this, mPump, p))
				ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorDownloadingCosyList);
			if (!InstrumentCommand(this, mSampler, s))
				ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorDownloadingCosyList);
			if (!string.IsNullOrEmpty(mAdditionalMultiLineInstruction))
				if (!InstrumentCommand(this, mPump, mAdditionalMultiLineInstruction))
					ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorDownloadingCosyList);
			//Start Pump V Sampler test
			if (!InstrumentCommand(this, mPump, "COSY:STRT 7"))
				ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrCouldNotStartLeakMeasurement);
			if (!InstrumentCommand(this, mSampler, "COSY:STRT 7"))
				ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrCouldNotStartLeakMeasurement);
		}

		/// <summary>
		/// Gets LKML (specific leakage value for the pump) from the pump
		/// </summary>
		/// <param name="val">value to store the leakage value inside.</param>
		public void QueryLKML(DataResultValue val)
		{
			EPTrace.Method();
			LCReplyData reply = Instrument.SendCommand(mPump, "LKML?");
			if (!reply.IsAcceptedCommand)
				ErrorAction(this, TESTSTATUS.AbortedbySystem, "");
			// The LKML reply is divided by 1000; e.g. a reply of 2500 stores 2.5.
			val.Value = reply.GetDoubleParam(0) / 1000;
		}

		public void SendSamplerCommand(string command)
		{
			InstrumentCommand(this, mSampler, command);
		}
		#endregion

		/// <summary>
		/// Shows the modal UI element regarding pressure and developer options.
		/// Checks the entered values and stores them into the PluginData.
		/// </summary>
		public void CheckTestConditions()
		{
			EPTrace.Method();
			bool result = true;
			// In unattended runs no dialog is shown and the stored MaxSystemPressure is used as
			// is.
			if (!mUnattendedFlag)
			{
				result = false;

				bool useNormalInputDialog = false;
				if (PluginData.TestValues.ContainsKey("ShowDeveloperDialog"))
				{
					if (!bool.TryParse(((NamedStringType)PluginData.TestValues["ShowDeveloperDialog"].ItemDef).Value.Val, out useNormalInputDialog))
						useNormalInputDialog = false;
				}

				if (useNormalInputDialog)
				{
					if (ShowDeveloperDialog(PluginData, "ShowDevDialog"))
						result = true;
					else
						result = false;
				}
				else
				{
					UICustomInputBox userInput = UICustomInputBox.CreateInLDTStyle();
					userInput.TextBoxDefaultWidth = 50;
					userInput.Text = TestXML.NAME_LOCALIZED;
					userInput.Note = String.Empty;
					userInput.AddTextBox(Strings.StepDescEnterMaximumAllowedPressure,
						LocalizedStrings.Units.Bar, PluginData.ResultValues["DialogStartPressure"].ValueStrLocalized,
						new NumericValue.Range(200, PluginData.ResultValues["MaxSystemPressure"].Value, NumericValue.Range.RangeType.WhiteList));

					if (DialogResult.OK == userInput.ShowDialog())
					{
						double value = Double.NaN;
						// Parsed with the UI culture because the text box shows the value
						// localized; a failed parse leaves result false and aborts.
						if (Double.TryParse(userInput.Values[0], NumberStyles.Float,
								CultureInfo.CurrentUICulture, out value))
						{
							PluginData.ResultValues["MaxSystemPressure"].Value = value;
							result = true;
						}
					}
				}

			}

			if (!result)
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, null);
				return;
			}
			else
			{
				mMaxPressure = PluginData.ResultValues["MaxSystemPressure"].Value;
				// Kept consistent with the tag exchange in RunSamplerLeakTest_G1310B_G1311B, which
				// also subtracts 100.
				PluginData.ResultValues["WorkingPressure"].Value = PluginData.ResultValues["MaxSystemPressure"].Value - 100;
			}
		}

		/// <summary>
		/// Evaluates the sampler leak values at the end of the test.
		/// </summary>
		public void EvaluateDataALSAtTestEnd()
		{
			EPTrace.Method();
			string[] values = { "RVMeteringLeak", "RVNeedleSeatLeak", "RVRotorSealLeak", "RVTotalSamplerLeak", "RVPumpLeak" };
			string[] validValues = { "RVMeteringLeak", "RVNeedleSeatLeak", "RVRotorSealLeak" };

			PluginData.ResultValues["RVMeteringLeak"].Value = PluginData.ResultValues["BlindSeatLeak"].Value - PluginData.ResultValues["BypassLeak"].Value;
			PluginData.ResultValues["RVNeedleSeatLeak"].Value = PluginData.ResultValues["MainpassLeak"].Value - PluginData.ResultValues["BlindSeatLeak"].Value;
			// The Mainpass terms cancel, so this equals BypassLeak minus RVPumpLeak; e.g. bypass
			// 3, pump 1 gives 2.
			PluginData.ResultValues["RVRotorSealLeak"].Value = PluginData.ResultValues["MainpassLeak"].Value - (PluginData.ResultValues["MainpassLeak"].Value - PluginData.ResultValues["BypassLeak"].Value) - PluginData.ResultValues["RVPumpLeak"].Value;

			PluginData.ResultValues["RVTotalSamplerLeak"].Value = PluginData.ResultValues["RVMeteringLeak"].Value + PluginData.ResultValues["RVNeedleSeatLeak"].Value + PluginData.ResultValues["RVRotorSealLeak"].Value;

			// The total is raised to at least the largest single part, which can be larger when
			// some parts are negative.
			foreach (string item in validValues)
				if (PluginData.ResultValues["RVTotalSamplerLeak"].Value < PluginData.ResultValues[item].Value) PluginData.ResultValues["RVTotalSamplerLeak"].Value = PluginData.ResultValues[item].Value;

			if (!PluginData.Limits["SamplerLeak"].CompareTo(PluginData.ResultValues["BypassLeak"].Value) && !PluginData.Limits["SamplerLeak"].CompareTo(PluginData.ResultValues["MainpassLeak"].Value))
				TestResult.SET_COMMENT = Strings.ErrorNotTightenedBlanknut;

			foreach (string item in values)
				if (PluginData.ResultValues[item].Value < 0.1) PluginData.ResultValues[item].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;

			EvaluateResultValues();
		}

		/// <summary>
		/// Sampler list 7 waits on the pump events 6000 to 6040 and answers with SEND 5020/5040, so
		/// its step order must match the pump list.
		/// </summary>
		private string[] mSamplerCosyListRunTestBuiltInBlockedSeat = new string[] {
			"COSY:RSET",
			"COSY:NEW 7",
			"COSY:CLR 7, 6010",
			"COSY:CLR 7,6000",
			"COSY:CLR 7,6020",
			"COSY:CLR 7,6030",
			"COSY:CLR 7,6040",
			"COSY:SYNC 7,6000",
			"COSY:ISEQ 7,'vlve 3,-0.1,4'", //move needle out of seat
			"COSY:SEND 7, 5020",
			"COSY:SYNC 7,6010",
			"COSY:ISEQ 7,'VLVE 2,0,3'",
			"COSY:EVNT 7,6020",
			"COSY:SEND 7,5040",
			"COSY:SYNC 7,6020",
			"COSY:ISEQ 7,'vlve 3,5,4'", //move needle in seat
			"COSY:ISEQ 7,'VLVE 0,0,3'",
			"COSY:EVNT 7,6030",
			"COSY:SEND 7,5040", //move seat in position
			"COSY:SYNC 7,6030",
			"COSY:ISEQ 7,'vlve 3,5,4'",//move needle in seat, close bypass valve
			"COSY:ISEQ 7,'VLVE 3,-0.1,11'", //switch back to mainpass
			"COSY:EVNT 7,6040",
			"COSY:SEND 7,5040", //return to normal position
			"COSY:SYNC 7,6040",
			"COSY:ISEQ 7,'VLVE 0,0,3'", //open the valve
			"COSY:EVNT 7,6050"
			}; //end of cosy list

		private string[] mPumpCosyListRunTest = new string[] {
			"COSY:RSET"
			,"COSY:NEW 7"
			,"COSY:CLR 7,5000" //overall pressure jump
			,"COSY:CLR 7,5010" //block of pressure jump
			,"COSY:CLR 7,5020" //repeated pressure jump inside the pressure sequence
			,"COSY:CLR 7,5030" //block of repeated pressur ejump inside the pressure sequence
			,"COSY:CLR 7,5040" //subroutine
			,"COSY:CLR 7,5100"
			,"COSY:EVNT 7, 5000" // start sequence + ALS block needle closed
			,"COSY:CLR 7, 5100"
			,"COSY:RUN 7,77, 5100"
			,"COSY:SYNC 7,5100"
			,"COSY:SYNC 7, 5020"
			,"COSY:EVNT 7, 5020" //pressure jump (measurement)
			,"COSY:ISEQ 7,'FLOW 1'"
			,"COSY:WAIT 7, 0.5"
			,"COSY:ISEQ 7,'FLOW 0'"
			,"COSY:WAIT 7, 0.03" //30ms
			,"COSY:SEND 7,6010"
			,"COSY:EVNT 7,5030"
			,"COSY:REPT 7,3"
			,"COSY:CLR 7, 5100"
			,"COSY:RUN 7,77, 5100"
			,"COSY:SYNC 7,5100"
			,"COSY:ERPT 7"
		};

		private string[] mPumpCosyListSubList = new string[] {
			"COSY:NEW 77"
			,"COSY:CLR 77,5040"
			,"COSY:SYNC 77,5040"
			,"COSY:ISEQ 77,'STRK 40'" //strokevolume 40
			,"COSY:ISEQ 77, 'FLOW 1'"
			,"COSY:ISEQ 77,'WPRS @WorkingPressure@,@MeasurementTimeout@'" //measured at X bar are max allowed work pressure
			,"COSY:ISEQ 77, 'FLOW 0'"
			,"COSY:EVNT 77,5010"
			,"COSY:ISEQ 77,'FLOW 0.05'"
			,"COSY:ISEQ 77,'WDEL 0,1'"
			,"COSY:ISEQ 77,'FLOW 0.0'"
			,"COSY:WAIT 77,0.1"
			,"COSY:ISEQ 77,'FLOW 0.01'"
			,"COSY:WAIT 77,0.2"
			,"COSY:ISEQ 77,'FLOW 0.0'"
			,"COSY:EVNT 77, 5090"
			,"COSY:ISEQ 77,'LKM 27'"
			,"COSY:EVNT 77, 5091"
		};
		
		/// <summary>
		/// Only items that carry a validity flag can fail the test; items with ISVALIDSpecified
		/// false are ignored.
		/// </summary>
		public void EvaluateResultValues()
		{
			foreach (DataResultValue result in PluginData.ResultValues.Values)
				if (!result.TestXmlItem.ISVALID && result.TestXmlItem.ISVALIDSpecified)
					TestStatus = TESTSTATUS.Failed;
		}
	}
}
