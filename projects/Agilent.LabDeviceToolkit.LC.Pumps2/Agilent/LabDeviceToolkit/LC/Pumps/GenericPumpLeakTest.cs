#region namespace imports
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Common;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.LC.Pumps;
using Agilent.LabDeviceToolkit.Windows.Forms;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Analysis;

using VALUE = Agilent.LabDeviceToolkit.Xml.VALUE;
#endregion namespace imports


namespace Agilent.LabDeviceToolkit.LC.Pumps
{
	public class GenericPumpLeakTest
		: PumpTests
	{
		private String mAdditionalMultiLineInstruction = string.Empty;

		protected LC1100Module mPump;

		private LC1100Module mValveModule;
		private string mValveOpenInstruction;
		private string mValveCloseInstruction;

		private ManualResetEvent mWaitForPrePressureReached;

		private List<string> mActualValues;
		private List<double> mPressureValueList;
		private List<double> mFlowValueList;

		private double[] mPressureValuesIntake = null;
		private double[] mPressureValuesDelivery = null;
		private double[] mFlowValuesIntake = null;
		private double[] mFlowValuesDelivery = null;
		private double[] mFlowValuesIntakeSecond = null;

		private int mPressureCheckPhase = 1;

		/// <summary>
		/// Command sequence for the KeepPressure mode. The @...@ placeholders are filled by
		/// ExchangeValuesInCosyList from the names in "ListExchangeValues". The sequence must not
		/// be downloaded until WorkingPressure and CosyListWaitTime hold their final values.
		/// </summary>
		private string[] mLeakTestCosyListUsesKeepPressure = new string[]
		{
			"COSY:RSET",
			"COSY:NEW 7",
			"COSY:CLR 7,5001",
			"COSY:CLR 7,5002",
			"COSY:CLR 7,5003",
			"COSY:CLR 7,5099",
			"COSY:ISEQ 7,'STRK @CosyListStroke@'",
			"COSY:ISEQ 7, 'FLOW @CosyListConstFlowRate@'",
			"COSY:ISEQ 7,'WPRS @WorkingPressure@,1'",
			"COSY:ISEQ 7, 'FLOW 0'",
			"COSY:EVNT 7,5001",
			"COSY:SYNC 7,5001",
			"COSY:IF 7,5099",
			"COSY:ISEQ 7,'FLOW 0.05'",
			"COSY:ISEQ 7,'WDEL 0,1'",
			"COSY:ISEQ 7,'FLOW 0.0'",
			"COSY:WAIT 7,2",
			"COSY:FI 7",
			"COSY:CLR 7,5099",
			"COSY:IPAR 7,'KPRS:STRT -1,@CosyListFlowRateKeepPressure@,99999'",
			"COSY:WAIT 7,@CosyListWaitTime@",
			"COSY:EVNT 7,5002",
			"COSY:SYNC 7,5002",
			"COSY:ISEQ 7,'KPRS:STOP'",
			"COSY:ISEQ 7,'FLOW 0.05'",
			"COSY:ISEQ 7,'WSUC 0,1'",
			"COSY:ISEQ 7,'FLOW 0.0'",
			"COSY:WAIT 7,2",
			"COSY:IPAR 7,'KPRS:STRT -1,@CosyListFlowRateKeepPressure@,99999'",
			"COSY:WAIT 7,@CosyListWaitTime2@",
			"COSY:EVNT 7,5003",
			"COSY:SYNC 7,5003",
			"COSY:IF 7,5099",
			"COSY:ISEQ 7,'KPRS:STOP'",
			"COSY:ISEQ 7,'FLOW 0.04'",
			"COSY:WAIT 7,8",
			"COSY:ISEQ 7,'FLOW 0.0'",
			"COSY:WAIT 7,2",
			"COSY:IPAR 7,'KPRS:STRT -1,@CosyListFlowRateKeepPressure@,99999'",
			"COSY:FI 7",
			"COSY:WAIT 7,@CosyListWaitTime2@",
			"COSY:EVNT 7,5004",
			"COSY:SYNC 7,5004",
			"COSY:ISEQ 7,'KPRS:STOP'"
		};

		/// <summary>
		/// Command sequence for the LKM mode. The EVNT markers 5090/5091 and 5092/5093 bracket each
		/// LKM step. GenericPumpLeakTest_OnEvent uses them to start and stop flow monitoring, so
		/// their numbers must stay in step with the cases there.
		/// </summary>
		private string[] mLeakTestCosyListUsesLKM = new string[]
		{
			"COSY:RSET",
			"COSY:NEW 7",
			"COSY:CLR 7,5001",
			"COSY:CLR 7,5002",
			"COSY:CLR 7,5003",
			"COSY:ISEQ 7,'STRK @CosyListStroke@'",
			"COSY:ISEQ 7, 'FLOW @CosyListConstFlowRate@'",
			"COSY:ISEQ 7,'WPRS @WorkingPressure@,1'",
			"COSY:ISEQ 7, 'FLOW 0'",
			"COSY:EVNT 7,5001",
			"COSY:SYNC 7,5001",
			"COSY:ISEQ 7,'FLOW 0.05'",
			"COSY:ISEQ 7,'WDEL 0,1'",
			"COSY:ISEQ 7,'FLOW 0.0'",
			"COSY:WAIT 7,@CosyListWaitTime@",
			"COSY:ISEQ 7,'FLOW 0.01'",
			"COSY:WAIT 7,0.2",
			"COSY:ISEQ 7,'FLOW 0.0'",
			"COSY:EVNT 7, 5090",
			"COSY:ISEQ 7,'LKM 27'",
			"COSY:EVNT 7, 5091",
			"COSY:EVNT 7,5002",
			"COSY:SYNC 7,5002",
			"COSY:ISEQ 7,'FLOW 0.05'",
			"COSY:ISEQ 7,'WSUC 0,1'",
			"COSY:ISEQ 7,'FLOW 0.0'",
			"COSY:WAIT 7,@CosyListWaitTime@",
			"COSY:ISEQ 7,'FLOW 0.01'",
			"COSY:WAIT 7,0.2",
			"COSY:ISEQ 7,'FLOW 0.0'",
			"COSY:EVNT 7, 5092",
			"COSY:ISEQ 7,'LKM 27'",
			"COSY:EVNT 7, 5093",
			"COSY:EVNT 7,5003"
		};

		#region special stuff for multiple string resource managers
		protected override System.Collections.ObjectModel.Collection<ResourceManager> ResourceStringManagers
		{
			get
			{
				Collection<ResourceManager> _mgrs = base.ResourceStringManagers;
				// Inserted at index 0 so this test's own string table comes ahead of the ones the
				// base class supplies.
				_mgrs.Insert(0, Strings.ResourceManager);
				return _mgrs;
			}
		}
		#endregion special stuff for multiple string resource managers

		public GenericPumpLeakTest()
		{
			// Handlers are attached in the constructor, so they are in place before
			// TestAutomation_Started resolves mPump.
			base.OnEvent += new EventHandler<ComponentDataEventArgs>(GenericPumpLeakTest_OnEvent);
			TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
			TestAutomation.Finishing += new EventHandler<TestFinishEventArgs>(GenericPumpLeakTest_Finishing);
			mWaitForPrePressureReached = new ManualResetEvent(false);
			IsTest = true;
		}

		private void GenericPumpLeakTest_Finishing(object sender, TestFinishEventArgs e)
		{
			if (TestAutomation.IsAborting)
			{
				if (null != _PressureCheck)
					_PressureCheck.Dispose();
			}
		}

		private void Specific_G1310_1311_OnMonitor(object sender, ComponentDataEventArgs e)
		{
			LCActualsData data = e.Data as LCActualsData;
			// Samples are collected only while "ACT:FLOW?" is in the monitored set, which is
			// between the start and stop markers of each LKM phase. Pressure-only monitor updates
			// are ignored.
			if (mActualValues.Contains("ACT:FLOW?"))
			{
				// Scaled by 1000, so a reading of 0.0012 is stored as 1.2.
				mFlowValueList.Add(data.GetActualDoubleParam("FLOW", 0) * 1000); //G1310 in microl/min; G1311 in m/min
				mPressureValueList.Add(data.GetActualDoubleParam("PRES", 0));
			}
		}

		internal virtual void GenericPumpLeakTest_OnEvent(object sender, ComponentDataEventArgs e)
		{
			LCEventData data = e.Data as LCEventData;

			switch (data.CodeNumber)
			{
				case (int)ActionCodes.EnteringState:
					break;
				case (int)ActionCodes.ExitingState:
					break;
				case (int)LkmEvent.LkmSucceeded:
					EPTrace.Info("Leak measurement succeeded");
					break;
				case (int)LkmEvent.LkmFailed:
					EPTrace.Info("Leak measurement failed");
					break;
				case (int)LkmEvent.LkmInitFailed:
					EPTrace.Info("Initial leak measurement failed");
					break;
				case (int)LkmEvent.LkmInitPassed:
					EPTrace.Info("Initial leak measurement passed");
					break;
				case 22244:
				case (int)ErrorID.ErrorEventPressureNotStable:
					// Both codes abort the run with the device's localized description.
					ErrorAction(this, TESTSTATUS.AbortedbyUser,data.CodeDescriptionLocalized);
					break;
				case 150://user abort
					break;
				case 300://Headstate
					switch (data.ParamNumber)
					{
						// Raised by the KeepPressure list once the prepressure is reached.
						case 5099:
							//"Prepressure reached"
							mWaitForPrePressureReached.Set();
							break;
						// Start of the LKM delivery step. The old samples are cleared and flow
						// monitoring is added, so the arrays hold only this phase.
						case 5090:
							mFlowValueList.Clear();
							mPressureValueList.Clear();
							AddMonitorData("ACT:FLOW?");
							break;
						case 5091:
							// The samples are snapshotted before flow monitoring is removed.
							// QueryLKML with phase "1" later adds them to the delivery signals.
							mFlowValuesDelivery = mFlowValueList.ToArray();
							mPressureValuesDelivery = mPressureValueList.ToArray();
							RemoveMonitorData("ACT:FLOW?");
							break;
						// Start of the LKM intake step, handled the same way as 5090.
						case 5092:
							mFlowValueList.Clear();
							mPressureValueList.Clear();
							AddMonitorData("ACT:FLOW?");
							break;
						case 5093:
							// The intake snapshot that QueryLKML uses for phase "2".
							mFlowValuesIntake = mFlowValueList.ToArray();
							mPressureValuesIntake = mPressureValueList.ToArray();
							RemoveMonitorData("ACT:FLOW?");
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}
		private void TestAutomation_Started(object sender, TestStartEventArgs e)
		{
			mPump = ModuleUnderTest as LC1100Module;
			// Aborts before any parameter check or pump command if the firmware does not match the
			// patterns.
			bool fwCheckOk = FirmwareCheck(mPump, "131[01][ABC]", "131[01][BC]", @"[A-Z].((06.((3[3-9])|([4-9][0-9])))|(((0[7-9])|([1-9][0-9])).[0-9][0-9]))");
			if (!fwCheckOk)
			{
				ShowMessageBox(string.Format(Strings.DialogErrorPromptFirmwareVersion, "A.06.33"), UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
				TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
				TestResult.SET_COMMENT = Strings.ResultCommentInvalidFirmwareVersion;
			}
			else if (!PluginData.TestValues.ContainsKey("RessourceCheck"))
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, "Missing test value 'RessourceCheck'");
			}
			else if (!PluginData.TestValues.ContainsKey("ListExchangeValues"))
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, "Missing test value 'ListExchangeValues'");
			}
			else
			{
				//get the list of ressource codes
				string _RessourceCheck = PluginData.TestValues["RessourceCheck"].ValueStr;
				// Codes from "ListExchangeValues" are merged in without duplicates, so every
				// placeholder the command sequence needs is also checked.
				List<String> _checkedRessources = new List<string>(_RessourceCheck.Split(';'));
				//fetch the used ressource codes from the list exchange values command
				string _ListExchangeValues = PluginData.TestValues["ListExchangeValues"].ValueStr;
				string[] _listExchangeValuesParts = _ListExchangeValues.Split(';');
				foreach (string part in _listExchangeValuesParts)
				{
					//add only new items to the list of checked resources
					if (!_checkedRessources.Contains(part))
						_checkedRessources.Add(part);
				}
				//finally send the check ressource command
				this.TestParametersCheck(_checkedRessources.ToArray());
			}
		}

		protected override void TestAutomation_GenericFinished(object sender, TestFinishEventArgs e)
		{
			// The purge valve is opened first to release pressure, before the channels are closed.
			OpenPurgeValve();

			// A "DummyTest" run skips channel and monitor cleanup.
			if (null != mPump && null != PluginData && null != PluginData.TestValues && !PluginData.TestValues.ContainsKey("DummyTest"))
			{
				//only close the raw data line if we got a new name from xml
				if (null != mLeakTestParameters)
				{
					Instrument.CloseChannel(mPump, mLeakTestParameters.RawDataCU_Name);
				}
				ReleaseMonitorResources();
			}
			base.TestAutomation_GenericFinished(sender, e);
		}
		/// <summary>
		/// Tries to send the close purge valve to an open purge valve module - an automatic valve will be set to the StateStandBy
		/// </summary>
		public void ClosePurgeValve()
		{
			// Arms the manual purge dialog so that the next OpenPurgeValve without an automatic
			// valve prompts the user exactly once.
			mOpenPurgeDialogNeeded = true;
			if (null != mValveModule)
			{
				InstrumentCommand(this, mValveModule, mValveCloseInstruction);
			}
		}

		private bool mOpenPurgeDialogNeeded = false;

		/// <summary>
		/// tries to an established purge valve. An automatic valve gets an open command. Show cyclical purge dialog otherwise
		/// </summary>
		public void OpenPurgeValve()
		{
			if (null != mValveModule)
			{
				InstrumentCommand(this, mValveModule, mValveOpenInstruction);
				// Waits 10 s after the open command, so the pressure can drop before the next step
				// runs.
				System.Threading.Thread.Sleep(10000);
			}
			else
			{
				if (mOpenPurgeDialogNeeded)
				{
					// Cleared before the dialog is shown, so repeated calls do not prompt again.
					mOpenPurgeDialogNeeded = false;
					DoShowOpenPurgeDialog(Strings.OpenPurgeValveToReleasePressure_StepDesc);
				}
			}
		}
		/// <summary>
		/// test step function to check the module under test for correct module name "Pump" and if the "Pump" state machine is available
		/// </summary>
		public void CheckPump()
		{
			EPTrace.Method();
			if (null == mPump)
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, "No valid pump found");
				return;
			}
			// The pump is re-assigned as the module under test before its state machine is looked
			// up.
			ModuleUnderTest = mPump;
			LCEventData psm = Instrument.LookupStateMachine(mPump, "Pump");
			if (null == psm)
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, "Pump \"pump state\" statemachine not available");
				return;
			}
			//This sends a pump on command if the pump state is not in Pump On
			if (2104 != psm.CodeNumber)
			{
				EPTrace.InstrumentCommand("PUMP 1");
				LCReplyData reply = Instrument.SendAndWaitForEvent(mPump, "PUMP 1", 60000, false, "2104");
				if (null == reply.AdditionalLabDeviceData)
				{
					ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.ErrorPumpOn);
				}
			}
		}

		/// <summary>
		/// test step function to check if system is in acquisition. A dialog will be shown to set the maximum allowed system pressure.
		/// after the dialog a call to ConfigureLeakTestGenericPart is done. Very heavy user interaction because the module should be
		/// always in the stack on the hotplate
		/// </summary>
		public void CheckTestConditions()
		{
			EPTrace.Method();
			bool ok = true;
			// In unattended mode no dialog is shown, and the configuration continues with the
			// stored values.
			if (!mUnattendedFlag)
			{
				ok = false;
				bool _showDeveloperDialog = false;
				//decided if developer dialog or other dialog is used by xml value
				if (PluginData.TestValues.ContainsKey("ShowDeveloperDialog"))
				{
					// A missing or unparsable flag falls back to the normal pressure dialog.
					if (!bool.TryParse(PluginData.TestValues["ShowDeveloperDialog"].ItemDef.Value.Val, out _showDeveloperDialog))
						_showDeveloperDialog = false;
				}
				if (_showDeveloperDialog)
				{
					if (ShowDeveloperDialog(PluginData, "ShowDevDialog"))
						ok = true;
					else
						ok = false;
				}
				else
				{
					UICustomInputBox formMaxPressure = UICustomInputBox.CreateInLDTStyle();
					formMaxPressure.TextBoxDefaultWidth = 50;
					formMaxPressure.Text = TestXML.NAME_LOCALIZED;
					formMaxPressure.Note = string.Empty;
					// The input is limited to the range from 200 to the current MaxSystemPressure.
					formMaxPressure.AddTextBox(Strings.StepDescEnterMaximumAllowedPressure,	Units.Bar, PluginData.ResultValues["DialogStartPressure"].ValueStrLocalized, new Range(200, PluginData.ResultValues["MaxSystemPressure"].Value,	Range.RangeType.WhiteList));

					if (DialogResult.OK == formMaxPressure.ShowDialog())
					{
						double dValue = double.NaN;
						// The value is parsed with the UI culture that the dialog shows. An
						// unparsable entry leaves ok false, and the run is canceled.
						if (double.TryParse(formMaxPressure.Values[0], NumberStyles.Float, CultureInfo.CurrentUICulture, out dValue))
						{
							PluginData.ResultValues["MaxSystemPressure"].Value = dValue;
							ok = true;
						}
					}

				}
			}

			if (!ok)
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, null);
			}
			else
				ConfigureLeakTestGenericPart();
		}
		/// <summary>
		/// Checks for automatic valve and values automatic valve config and cosy list exchange string. Values are checked in xml for completeness
		/// </summary>
		public void ConfigureLeakTestGenericPart()
		{
			// The valve setup runs only when the "UseAutomaticValve" key exists. bool.Parse throws
			// on any text other than true or false.
			if (!(-1 == PluginData.TestValues.IndexOfKey("UseAutomaticValve")))
			{
				bool useAutomaticValve = bool.Parse(PluginData.TestValues["UseAutomaticValve"].TestXmlItem.VALUEVAL);
				if (useAutomaticValve)
				{
					string[] parsedStringValues = PluginData.TestValues["AutomaticValveConfig"].ItemDef.Value.Val.Split(';');
					//should be 3: modname;open;close
					if (3 == parsedStringValues.Length)
					{
						mValveModule = FindModule(Instrument, parsedStringValues[0]);
						mValveOpenInstruction = parsedStringValues[1];
						mValveCloseInstruction = parsedStringValues[2];
					}
					if (null == mValveModule || string.IsNullOrEmpty(mValveOpenInstruction) || string.IsNullOrEmpty(mValveCloseInstruction))
						ErrorAction(this, TESTSTATUS.AbortedbyUser, "No automatic valve module found or wrong configuration");
				}
			}

			string[] downLoadCommands = null;

			// The mode is matched exactly and with case. "None" returns without downloading a
			// sequence. Any other text aborts.
			if (string.Equals(PluginData.TestValues["LeakTestMode"].ItemDef.Value.Val, "KeepPressure"))
			{
				downLoadCommands = mLeakTestCosyListUsesKeepPressure;
			}
			else if (string.Equals(PluginData.TestValues["LeakTestMode"].ItemDef.Value.Val, "LKM"))
			{
				downLoadCommands = mLeakTestCosyListUsesLKM;
			}
			else
			{
				if (string.Equals(PluginData.TestValues["LeakTestMode"].ItemDef.Value.Val, "None"))
				{
					return;
				}
				else
				{
					ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.ErrorDownloadingCosyList);
					return;
				}
			}
			//convert time => seconds (from xml) to minutes (used for cosy list and leak rate meaning)
			//so a time value stored in an XML with minutes will be also converted
			if (PluginData.ResultValues["CosyListWaitTime"].ItemDef.Value.Unit == "SecNucleus")
				PluginData.ResultValues["CosyListWaitTime"].Value = PluginData.ResultValues["CosyListWaitTime"].Value;
			else
				PluginData.ResultValues["CosyListWaitTime"].Value = PluginData.ResultValues["CosyListWaitTime"].Value / 60;
			//keep pressure wants the real max pressure, NOT the 100 bar offset
			PluginData.ResultValues["MaxSystemPressure"].Value = PluginData.ResultValues["MaxSystemPressure"].Value;

			if (PluginData.TestValues.ContainsKey("AdditionalMultiLineInstruction"))
			{
				if (!string.IsNullOrEmpty(PluginData.TestValues["AdditionalMultiLineInstruction"].ItemDef.Value.Val))
					mAdditionalMultiLineInstruction = PluginData.TestValues["AdditionalMultiLineInstruction"].ItemDef.Value.Val;
			}
			// The extra instruction is sent before the sequence is downloaded.
			if (!string.IsNullOrEmpty(mAdditionalMultiLineInstruction))
				InstrumentCommand(this, mPump, mAdditionalMultiLineInstruction);

			//working pressure is maximum allowed pressure of the system - 100 bar, because this is the offset which is used at the detector
			PluginData.ResultValues["WorkingPressure"].Value = PluginData.ResultValues["MaxSystemPressure"].Value - 100;
			if (!InstrumentCommand(this, mPump, this.ExchangeValuesInCosyList(PluginData, downLoadCommands, PluginData.TestValues["ListExchangeValues"].ItemDef.Value.Val.Split(';'))))
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.ErrorDownloadingCosyList);
			}
		}


		/// <summary>
		/// should set up conditions for each device type if needed. This is a completion of the generic part done in ConfigureLeakTestGenericPart
		/// </summary>
		public void ConfigureLeakTestSpecificPart_G1310BC_G1311BC()
		{ }

		public void ConfigureLeakTestSpecificPart_G4280B_G4281B()
		{
			mLeakTestParameters = new PressureCheckParameters(
				PluginData.ResultValues["MaxSystemPressure"].Value,
				(int)PluginData.ResultValues["PressureSignalNumber"].Value,
				(int)PluginData.ResultValues["FlowSignalNumber"].Value);

			// Seconds are turned into milliseconds, so 30 becomes 30000. The cast truncates the
			// fractional part before multiplying.
			mLeakTestParameters.MeasurementTime = (int)PluginData.ResultValues["MeasurementTime"].Value * 1000;
			mLeakTestParameters.MinTimeForConstPressure = (int)PluginData.ResultValues["MinTimeForConstPressure"].Value * 1000;
			mLeakTestParameters.MaxPressureDeviation = PluginData.ResultValues["MaxPressureDeviation"].Value;
			mLeakTestParameters.WorkingFlow = PluginData.ResultValues["MaxFlowForStart"].Value;
			mLeakTestParameters.MeasurementTimeOut = (int)PluginData.ResultValues["PressureCheckTimeOut"].Value * 1000;
			mLeakTestParameters.PressureScale = PluginData.ResultValues["PressureScale"].Value;
			mLeakTestParameters.FlowScale = PluginData.ResultValues["FlowScale"].Value;
			mLeakTestParameters.RawDataCU_Name = PluginData.ResultValues["RawDataChannelName"].ValueStr;
			// An empty raw data or keep-pressure command line aborts the run.
			if (!string.IsNullOrEmpty(PluginData.TestValues["RawDataCommandLine"].TestXmlItem.VALUEVAL))
			{
				mLeakTestParameters.RawDataConfiguration = PluginData.TestValues["RawDataCommandLine"].TestXmlItem.VALUEVAL;
			}
			else
			{
				TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
			}

			if (!string.IsNullOrEmpty(PluginData.TestValues["KeepPressureCommandLine"].TestXmlItem.VALUEVAL))
			{
				mLeakTestParameters.KeepPressureConfiguration = PluginData.TestValues["KeepPressureCommandLine"].TestXmlItem.VALUEVAL;
			}
			else
			{
				TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
			}
		}


		///<summary>
		///step function pump leak test/ flush lines
		///</summary>
		public void ShowDialogPurgeConditional()
		{
			EPTrace.Method();
			ShowDialogPurgeConditionalCall(Strings.StepNameFlushSystem);
		}

		///<summary>
		///step function leak test/ put blanknut
		///</summary>
		public void ShowDialogBlanknutConditional()
		{
			EPTrace.Method();
			ShowDialogBlanknutConditionalCall(Strings.DialogPromptBlanknutPumpOutlet);
		}


		public void StartLeakTest_G1310BC_G1311BC()
		{
			ClosePurgeValve();
			mFlowValueList = new List<double>();
			mPressureValueList = new List<double>();
			// The monitor channel is opened before pressure monitoring is added, and only pressure
			// is monitored at first. Flow is added by the LKM event markers.
			InitializeMonitorResources();
			AddMonitorData("ACT:PRES?");
			// Number 7 is the same list number used in every line of the downloaded sequence.
			InstrumentCommand(this, mPump, "STRS 7");
		}

		public void StartLeakTest_G4280B_G4281B()
		{
			ClosePurgeValve();

			// The raw data channel must be open before its configuration is sent.
			if (Instrument.OpenChannel(mPump, mLeakTestParameters.RawDataCU_Name))
			{
				InstrumentCommand(this, mPump, mLeakTestParameters.RawDataConfiguration);
			}
			else
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.ErrorOpenRdChannel);
			}

			InstrumentCommand(this, mPump, "STRS 7");
		}

		private void InitializeMonitorResources()
		{
			// A failed channel open only sets the status. The method still goes on.
			if (!Instrument.OpenChannel(ModuleUnderTest, "MO"))
				TestStatus = TESTSTATUS.AbortedbyUser;

			LCReplyData reply7 = Instrument.SendCommand(mPump, "MONI:STAT?");

			mActualValues = new List<string>();
			// Subscribed here and removed in ReleaseMonitorResources. This method must run only
			// once per run, or the handler is attached twice.
			Instrument.OnActual += new EventHandler<ComponentDataEventArgs>(Specific_G1310_1311_OnMonitor);
		}

		private void ReleaseMonitorResources()
		{
			try
			{
				Instrument.OnActual -= new EventHandler<ComponentDataEventArgs>(Specific_G1310_1311_OnMonitor);
				Instrument.CloseChannel(ModuleUnderTest, "MO");
			}
			catch
			{ } //Closing the channel does not matter in this case
		}

		private void AddMonitorData(string command)
		{
			if (null == mActualValues)
				mActualValues = new List<string>();
			mActualValues.Add(command);
			// Every call resends the whole monitored set, for example "ACT:PRES?;ACT:FLOW?;". Each
			// list item is followed by ';'.
			string commandString = string.Empty;
			foreach (string item in mActualValues)
			{
				commandString += item + ";";
			}

			LCReplyData reply = Instrument.SendCommand(mPump, "MONI:STRT 1,'" + commandString + "'");
			if (!reply.IsAcceptedCommand)
				ErrorAction(this, TESTSTATUS.AbortedbyUser, reply.UnParsed);
		}

		private void RemoveMonitorData(string command)
		{
			if (null == mActualValues)
				mActualValues = new List<string>();
			// Removes one occurrence only. The remaining set is resent without checking the reply.
			mActualValues.Remove(command);
			string commandString = string.Empty;
			foreach (string item in mActualValues)
			{
				commandString += item + ";";
			}

			Instrument.SendCommand(mPump, "MONI:STRT 1,'" + commandString + "'");
		}

		/// <summary>
		/// used for the primary leak test only - checks if the syringe hits a border by encoderscale counting
		/// </summary>
		/// <param name="direction">parsed parameter - true if syringe moves forward - false if backwards</param>
		/// <param name="position">parsed parameter - position where the syringe should have hit a border</param>
		/// <param name="command">parsed parameter - direction command</param>
		public void MeasureEncoderPos(string direction, string position, string command)
		{
			bool dir = bool.Parse(direction);
			double pos = double.Parse(position);
			LCReplyData r1 = Instrument.SendCommand(mPump, "ACT:POS? 0");
			EPTrace.InstrumentReply(r1.UnParsed);
			LCReplyData r2 = Instrument.SendCommand(mPump, "ACT:PIST?");
			EPTrace.InstrumentReply(r2.UnParsed);
			if (dir) //dir = true -> forward
			{
				// The position must be above the limit and the piston state must match the
				// direction (2 forward, 1 backward). Otherwise the direction command is sent.
				if (r1.GetDoubleParam(0) > pos && 2 == (int)r2.GetDoubleParam(0))
					return;
				else
					InstrumentCommand(this, mPump, command);
			}
			else
			{
				if (r1.GetDoubleParam(0) > pos && 1 == (int)r2.GetDoubleParam(0))
					return;
				else
					InstrumentCommand(this, mPump, command);
			}
		}

		public void AcquireFlowData(string phase)
		{
			// int.Parse throws on text that is not a number. Phases other than 1, 2 and 3 acquire
			// nothing.
			mPressureCheckPhase = int.Parse(phase);

			if (Instrument.OpenChannel(mPump, mLeakTestParameters.RawDataCU_Name))
			{
				InstrumentCommand(this, mPump, mLeakTestParameters.RawDataConfiguration);
			}
			else
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.ErrorOpenRdChannel);
			}

			// A new PressureCheck is created for each phase, and its measurement time is set for
			// that phase. Phase 1 uses "MeasurementTime", and phases 2 and 3 use
			// "MeasurementTime2".
			if (null != _PressureCheck)
				_PressureCheck.Dispose();
			_PressureCheck = new PressureCheck(this, mPump, mLeakTestParameters);

			if (1 == mPressureCheckPhase)
			{
				_PressureCheck._Parameters.MeasurementTime = (int)PluginData.ResultValues["MeasurementTime"].Value * 1000;
				// Blocks until the acquisition ends. The mean of the samples becomes the phase's
				// leak value.
				mFlowValuesDelivery = _PressureCheck.AcquireFlowDataBlockingMode().ToArray();
				SetFlowSignal("FlowDeliveryPhase", mFlowValuesDelivery);
				PluginData.ResultValues["LeakValueDeliveryPhase"].Value = Analysis.Math.Mean(mFlowValuesDelivery);
			}
			else if (2 == mPressureCheckPhase)
			{
				_PressureCheck._Parameters.MeasurementTime = (int)PluginData.ResultValues["MeasurementTime2"].Value * 1000;
				mFlowValuesIntake = _PressureCheck.AcquireFlowDataBlockingMode().ToArray();
				SetFlowSignal("FlowIntakePhase", mFlowValuesIntake);
				PluginData.ResultValues["LeakValueIntakePhase"].Value = Analysis.Math.Mean(mFlowValuesIntake);
			}
			else if (3 == mPressureCheckPhase)
			{
				_PressureCheck._Parameters.MeasurementTime = (int)PluginData.ResultValues["MeasurementTime2"].Value * 1000;
				mFlowValuesIntakeSecond = _PressureCheck.AcquireFlowDataBlockingMode().ToArray();
				SetFlowSignal("FlowIntakePhase2", mFlowValuesIntakeSecond);
				PluginData.ResultValues["LeakValueIntakePhaseSecond"].Value = Analysis.Math.Mean(mFlowValuesIntakeSecond);
			}
		}

		private PressureCheckParameters mLeakTestParameters = null;

		//special stuff for G4280B, G4281B
		private PressureCheck _PressureCheck = null;

		/// <summary>
		/// step function to do the calculations of primary leakage, plunger seal leakage and outlet valve leakage
		/// </summary>
		public void EvaluateData()
		{
			//Checking LKM status for all leakage results (0.5µl minimum)
			string[] resultList = new string[]{"LeakValuePrimaryLeak", "LeakValueOutletValve", "LeakValueSystemLeak"};

			EPTrace.Method();
			// These lines depend on order, because the system leak uses the outlet value computed
			// just above. For example, delivery 3.0, intake 1.0 and second intake 1.5 give primary
			// 1.5, outlet 0.5 and system 1.0.
			PluginData.ResultValues["LeakValuePrimaryLeak"].Value = PluginData.ResultValues["LeakValueDeliveryPhase"].Value - PluginData.ResultValues["LeakValueIntakePhaseSecond"].Value;
			PluginData.ResultValues["LeakValueOutletValve"].Value = PluginData.ResultValues["LeakValueIntakePhaseSecond"].Value - PluginData.ResultValues["LeakValueIntakePhase"].Value;
			PluginData.ResultValues["LeakValueSystemLeak"].Value = PluginData.ResultValues["LeakValueIntakePhaseSecond"].Value - PluginData.ResultValues["LeakValueOutletValve"].Value;

			//Special: 0.5µl test...
			foreach (string res in resultList)
			{
				// Results below 0.5 are shown as the minimum text instead of a number.
				if (PluginData.ResultValues[res].Value < 0.5)
					PluginData.ResultValues[res].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum_0_5uL;
			}
		}

		public void QueryLKML(DataResultValue val, string phase)
		{
			EPTrace.Method();
			LCReplyData reply = Instrument.SendCommand(mPump, "LKML?");//LKM-Low in ml/min @phase n
			if (!reply.IsAcceptedCommand)
			{
				ErrorAction(this, TESTSTATUS.AbortedbyUser, "");
				return;
			}

			// The reply is divided by 1000, so 250 becomes 0.25.
			val.Value = reply.GetDoubleParam(0) / 1000;

			// Check the LKMV flag of the return string. If not "1 (passed|failed)" we have a LKM issue
			if (reply.GetDoubleParam(1) == 0)
			{
				PluginData.ResultValues[val.DefId].TestXmlItem.SET_VALUE = Strings.ResultLeakMaximumReached;
				PluginData.ResultValues[val.DefId].TestXmlItem.SET_ISVALID = false;
			}
			// If we have a passed result smaller than 0.1 µl set string
			else if (val.Value < 0.1)
			{
				PluginData.ResultValues[val.DefId].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;
			}

			// Only phases "1" and "2" have snapshots from the LKM markers. Any other phase aborts.
			switch (phase)
			{
				case "1":
					//add signal values
					PluginData.Signals["PressureDeliveryPhase"].AddYValues(mPressureValuesDelivery);
					PluginData.Signals["FlowDeliveryPhase"].AddYValues(mFlowValuesDelivery);
					break;
				case "2":
					//add signal values
					PluginData.Signals["PressureIntakePhase"].AddYValues(mPressureValuesIntake);
					PluginData.Signals["FlowIntakePhase"].AddYValues(mFlowValuesIntake);
					break;
				default:
					ErrorAction(this, TESTSTATUS.AbortedbyUser, "Unknown Phase " + phase + " in QueryLKM"); 
					break;
			}
		}
		///<summary>
		///step function to put non numerical values
		///</summary>
		///<param name="val">Dataresult to store string at</param>
		///<param name="text">the string to store</param>
		///<remarks>step function parses dataresults which values are set by frame automation </remarks>
		public void SetStringToDoubleResultValue(DataResultValue val, string text)
		{
			// Zeroes the number and clears the unit, validity and limits, so the text is shown
			// without a limit check.
			val.Value = 0;
			val.TestXmlItem.SET_VALUE = text;
			val.TestXmlItem.SET_UNIT = string.Empty;
			val.TestXmlItem.ISVALIDSpecified = false;
			val.TestXmlItem.LIMITS = null;
		}
		public virtual void SendLeakTestCommandAndWait(string input)
		{
			EPTrace.Method();
			// The current maximum system pressure is appended to the command as its argument.
			InstrumentCommand(this, mPump, input + " "+ PluginData.ResultValues["MaxSystemPressure"].ValueStr);
		}



		///<summary>
		///step function to evaluate all resultvalues for it's validdity and to set the teststatus 
		///</summary>
		///<remarks>step function parses all dataresultvalues to the testresult</remarks>
		public void EvaluateResultValues()
		{
			foreach (DataResultValue item in PluginData.ResultValues.Values)
			{
				// Only results whose validity is specified can fail the test.
				if (!item.TestXmlItem.ISVALID && item.TestXmlItem.ISVALIDSpecified)
					TestStatus = TESTSTATUS.Failed;
			}
		}
		/// <summary>
		/// step function to check a special resultvalue for limit compliance (to abort or not to abort)
		/// </summary>
		/// <param name="val">parsed parameter: the dataresultvalue to check</param>
		/// <param name="LimitCheck">parsed parameter: true if the check should be done and abort the testrun</param>
		public void CheckLeakTestResult(DataResultValue val, string LimitCheck)
		{
			EPTrace.Method();
			// A negative leak is clamped to 0 before the validity check.
			if (val.Value < 0)
				val.Value = 0;
			// Aborts as failed only when the value is invalid and the limit check is requested.
			// bool.Parse throws on other text.
			if (!val.IsValid && bool.Parse(LimitCheck))
			{
				TestAutomation.Abort(TESTSTATUS.Failed);
				TestResult.SET_COMMENT = Strings.ErrorPumpLeakTooHigh;
			}
		}
		/// <summary>
		/// helper method to copy a double[] into a signal data
		/// </summary>
		/// <param name="sigID">Signal name to copy the signal data to</param>
		/// <param name="sigData">double[] signal data</param>
		private void SetFlowSignal(string sigID, double[] sigData)
		{
			PluginData.Signals[sigID].AddYValues(sigData);
		}

		public void SetTestStatus()
		{
			foreach (DataResultValue item in PluginData.ResultValues.Values)
			{
				// Sets TestPassed to false under the same rule that EvaluateResultValues uses. It
				// never sets it back to true.
				if (!item.TestXmlItem.ISVALID && item.TestXmlItem.ISVALIDSpecified)
				{
					TestPassed = false;
				}
			}
		}
	}
}
