using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Signal;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Newtonsoft.Json.Linq;
using static Agilent.LabDeviceToolkit.LC.PumpTests;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.HydraulicPathLeak
{
	public class FlushHeadFunctionTest : PumpTestBase
	{
		/// <summary>
		/// Length of the wait between the two position readings. It is built into the measurement
		/// sequence, and the leak rate scales by 60 / 30 = 2 to get a per-minute value.
		/// </summary>
		private const int LeakMeasurementSeconds = 30;
		/// <summary>
		/// Each device signal maps to the test record that stores its samples. Markers and position
		/// reads iterate over this map, so only signals added here get plotted or read.
		/// </summary>
		private readonly Dictionary<ISignalInfo, SIGNAL> _signals;

		private ISignalInfo EventSignal { get; set; }
		private ICL_Houdini Sampler { get; set; }
		private LC.Data.DataResultValue StopPosition { get; set; }
		private LC.Data.DataResultValue LeakRate { get; set; }
		private ISignalInfo Position { get; set; }
		private bool ManualMode { get; set; }
		private double FirstPosition { get; set; }
		private bool BlankNutInstalled { get; set; }


		public FlushHeadFunctionTest()
		{
			_signals = new Dictionary<ISignalInfo, SIGNAL>();
			// Registered once per instance. The finish handlers are attached later, on each test
			// start, so they track the run rather than the object.
			TestAutomation.Started += SamplerLeak_Started;

		} 


		public void StepPrepare()
		{
			Sampler = mICLInstr.GetModule<ICL_Houdini>(ModuleUnderTest.ModuleUniqueIdentifier);
			if (Sampler.MatchesType("3167"))
			{
				Dictionary<int, string> moduleNotReadyList = Instrument.DeviceDriver.GetModuleNotReadyList(Sampler.LcModule, CultureInfo.CurrentUICulture);
				// Not-ready entry 32 on this module type stops the test before any solvent is
				// moved, as an abort rather than an inconclusive result.
				if (moduleNotReadyList.ContainsKey(32))
				{
					ShowMessageBox(string.Format(Strings.HydraulicPathLeakTest_StepPrepare_Message_Valve_Not_Linked, Sampler.LcModule.ModuleLabelName), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
					ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.HydraulicPathLeakTest_StepPrepare_Comment_External_valve_not_linked_or_unavailable);
					return;
				}
			}

			// The solvent prompt is skipped on a simulator. A cancel here makes the result
			// inconclusive, not failed.
			if (!Sampler.LcModule.IsSimulator && DialogResult.Cancel == MessageDlg.ShowDialog(string.Empty, Strings.HydraulicPathLeakTest_StepPrepare_Please_ensure_a_solvent_is_connected_to_port_S2_of_the_Multiwash_block_))
			{
				ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.HydraulicPathLeakTest_StepPrepare_Ensure_solvent_is_connected_to_port_S2_of_the_Multiwash_block);
				return;
			}

			LCEventData lcEventData = Sampler.LookupStateMachine("FrontDoor");
			// Re-queries the door state after every prompt. It only exits when the code reads
			// 25048 or the user cancels, so there is no time limit.
			while (lcEventData.CodeNumber != 25048)
			{
				if (DialogResult.Cancel == MessageDlg.ShowDialog(string.Empty, Strings.LeakTestALSCloseFrontDoor))
				{
					ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.SamplerDoorOpen);
					return;
				}
				lcEventData = Sampler.LookupStateMachine("FrontDoor");
			}

			// The event signal must be active before any sequence runs. Otherwise the 300 events
			// that drive HandleCosyEvent would be missed.
			ActivateEventSignal();

			// These result objects are written from HandleCosyEvent and read in StepEvaluate, so
			// they must be bound here first.
			StopPosition = PluginData.ResultValues["RVStopPosition"];
			LeakRate = PluginData.ResultValues["RVLeakRate"];
		}

		public void StepPrime()
		{
			// Skipping is offered only at product level 40 or above. A skipped step leaves the
			// lines unprimed.
			if (CurrentProductLevel >= 40 && ShowMessageBox("Skip Priming?", UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.YesNo) == DialogResult.Yes)
			{
				base.Procedure.CurrentStep.STEPSTATUS = STEPSTATUS.Skipped;
				return;
			}

			TestResult.SET_COMMENT = Strings.FlushHeadFunctionTest_Priming;
			// Waits up to 30 s for state 25011 before the prime list is sent.
			Sampler.WaitForDefinedState(25011, TimeSpan.FromSeconds(30));
			var list = GetPrimeCosy(10, Sampler).ToList();

			RunCosy(list, 10, TimeSpan.FromMinutes(5), Strings.FlushHeadFunctionTest_Configuring_the_leak_priming_failed, Strings.FlushHeadFunctionTest_Start_of_priming_failed, Strings.FlushHeadFunctionTest_Start_of_priming_failed, Strings.FlushHeadFunctionTest_priming_timed_out );

			// Clears the priming comment so it does not stay on the result after the step.
			TestResult.SET_COMMENT = "";
		}
		public void StepMeasure()
		{
			ActivatePositionSignal();
			// List 20 keeps the measurement sequence apart from the prime list 10. RunCosy starts
			// it by this same number.
			int listNumber = 20;
			var list = GetMeasurementCosy(listNumber, Sampler).ToList();

			var selectedBlockage = ShowMessageBoxComboInput(Strings.HydraulicPathLeakTest_StepPrepare_Choose_Blockage_Method, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok, new List<string> { Strings.HydraulicPathLeakTest_StepPrepare_Blockage_Auto, Strings.HydraulicPathLeakTest_StepPrepare_Blockage_Manual });
			// Only an exact match on the manual label selects manual mode. Any other answer,
			// including an empty one, runs in auto mode.
			ManualMode = Strings.HydraulicPathLeakTest_StepPrepare_Blockage_Manual == selectedBlockage;
			PluginData.ResultValues["RVSelectedBlockage"].ValueStr = ManualMode ? Strings.HydraulicPathLeakTest_StepPrepare_Blockage_Manual : Strings.HydraulicPathLeakTest_StepPrepare_Blockage_Auto;

			// Manual mode gets 30 minutes, since the run waits on two user dialogs. Auto mode gets
			// 5 minutes.
			RunCosy(list, listNumber, TimeSpan.FromMinutes(ManualMode ? LeakMeasurementSeconds : 5), Strings.FlushHeadFunctionTest_Configuring_the_leak_measurement_failed, Strings.FlushHeadFunctionTest_Start_of_measurement_failed, Strings.FlushHeadFunctionTest_Start_of_measurement_failed, Strings.FlushHeadFunctionTest_Measurement_timed_out);
		}
		public void StepEvaluate()
		{
			// The test passes only when both the second position and the leak rate were written. A
			// sequence that stops before event 1002 leaves the rate invalid.
			var dataComplete = StopPosition.IsValid && LeakRate.IsValid;

			if (!dataComplete)
			{
				PluginData.ResultValues["RVPossibleFailReasons"].ValueStr = ManualMode ?
						Strings.FlushHeadFunctionTest_PossibleFailReasons_ManualMode :
						Strings.FlushHeadFunctionTest_PossibleFailReasons_AutoMode;
				PluginData.ResultValues["RVPossibleFailReasons"].IsValid = false;
			}

			TestStatus = dataComplete ? TESTSTATUS.Passed : TESTSTATUS.Failed;
		}

		private void SamplerLeak_Started(object sender, Agilent.LabDeviceToolkit.TestStartEventArgs e)
		{
			// Removing before adding keeps one subscription per handler when the test is started
			// more than once.
			TestAutomation.Finishing -= HydraulicPathLeak_Finishing;
			TestAutomation.Finishing += HydraulicPathLeak_Finishing;
			TestAutomation.Finished -= HydraulicPathLeak_Finished;
			TestAutomation.Finished += HydraulicPathLeak_Finished;
		}
		private void HydraulicPathLeak_Finishing(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
		{
			// The handler detaches itself, so cleanup runs once per run.
			TestAutomation.Finishing -= HydraulicPathLeak_Finishing;
			Instrument.DeviceDriver.DataReceived -= DeviceDriver_DataReceived;
			// If a run ends between events 1010 and 1011 in manual mode, the user is still told to
			// remove the blank nut.
			if(BlankNutInstalled)
			{
				ReinstallCapillary();
				BlankNutInstalled = false;
			}
			try
			{
				// Stops the instrument and resets the sequence lists so no list keeps running
				// after the test. A failure here is only logged.
				Sampler?.SendCommand("STOP;COSY:RSET;");
			}
			catch (Exception exception)
			{
				EPTrace.Error("Cleanup - de-register event handler: " + exception.Message);
			}
		}

		private void HydraulicPathLeak_Finished(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
		{
			EPTrace.Info("Finished handler starts");
			TestAutomation.Finished -= HydraulicPathLeak_Finished;
			try
			{
				DeactivateSignals();
				Instrument?.CloseChannel(Sampler?.LcModule, "RDSIGMON");
				// The purge valve command is sent on abort for 3167 types, and also when Sampler
				// is null.
				if ((e.Aborted || e.AbortedByUser) && Sampler?.MatchesTypeOriginal("3167") != false)
				{
					Sampler?.SendCommand("SERVICE:VALVE:HS:PURGE");
				}
			}
			catch (Exception exception)
			{
				EPTrace.Error("Cleanup - close channels: " + exception.Message);
			}

			EPTrace.Info("Finished handler done");
		}
		private void HandleCosyEvent(int param)
		{
			// Runs off the event thread because cases 1010 and 1011 show blocking dialogs. Every
			// case must answer with its COSY:SND 11xx value. The sequence's COSY:SYNC waits for
			// exactly that value, and without it the run ends on the RunCosy timeout.
			Task.Run(() =>
			{
				switch (param)
				{
					case 1001:
						{
							var (index, position) = ExtractPosition();
							FirstPosition = position;
							// StopPosition holds the first reading until event 1002 overwrites it
							// with the second.
							StopPosition.ValueInt = (int)FirstPosition;
							AddXMarkerToIndex("Position 1", Color.Blue, index);
							Sampler.SendCommand("COSY:SND 1101");
							break;
						}

					case 1002:
						{
							var (index, position) = ExtractPosition();
							StopPosition.ValueInt = (int)position;
							AddXMarkerToIndex("Position 2", Color.Green, index);
							// Example: a first reading of 4000 and a second of 3990 give (4000 -
							// 3990) * 2 = 20 per minute. A second reading above the first is
							// clamped to 0.
							double value = (FirstPosition - position) * 2; // it takes about 30s to cccomplete measurement.
							LeakRate.Value = value < 0 ? 0 : value;
							Sampler.SendCommand("COSY:SND 1102");
							break;
						}

					case 1010:
						if (ManualMode)
						{
							ShowMessageBox(Strings.FlushHeadFunctionTest_InstallBlanknut, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
							BlankNutInstalled = true;
						}
						Sampler.SendCommand("COSY:SND 1110");
						break;

					case 1011:
						if (ManualMode)
						{
							ReinstallCapillary();
							BlankNutInstalled = false;
						}
						Sampler.SendCommand("COSY:SND 1111");
						break;
				}
			});
		}

		private void RunCosy(List<string> list, int cosyId, TimeSpan timeout, string cosyPrepareError, string cosyStartError, string cosyAbortedError, string cosyTimedOutError)
		{
			// A failed reply to the list upload is handed to HandleReply with the prepare message,
			// before the start is tried.
			LCReplyData dataReply = Sampler.SendCommand(list, sendAsMultiLine: true);
			HandleReply(dataReply, cosyPrepareError);

			bool cosyStarted = false;
			bool cosyAborted = false;
			bool cosySucceeded = false;
			// Start is signalled by 10102, success by 10103 and abort by 10104, all with param
			// 2000. The completion callback returns true only on 10103 or 10104.
			var result = Sampler.SendAndWaitForCallbacks(
				$"COSY:STRT:WABRT {cosyId},2000",
				timeout,
				data => cosyStarted = (data as LCEventData)?.CodeNumber == 10102 && (data as LCEventData)?.ParamNumber == 2000,
				data =>
				{
					cosyAborted = (data as LCEventData)?.CodeNumber == 10104 && (data as LCEventData)?.ParamNumber == 2000;
					cosySucceeded = (data as LCEventData)?.CodeNumber == 10103 && (data as LCEventData)?.ParamNumber == 2000;
					return cosyAborted || cosySucceeded;
				});

			if (result && cosySucceeded)
				return;

			// Checked in order, so a run that started and then timed out is reported with the
			// timeout message.
			if (!cosyStarted)
				ErrorAction(this, TESTSTATUS.AbortedbyUser, String.Format(cosyStartError));
			else if (cosyAborted)
				ErrorAction(this, TESTSTATUS.AbortedbyUser, String.Format(cosyAbortedError));
			else if (!cosySucceeded)
				ErrorAction(this, TESTSTATUS.AbortedbyUser, String.Format(cosyTimedOutError));
		}

		private void ReinstallCapillary()
		{
			ShowMessageBox(Strings.FlushHeadFunctionTest_RemoveBlanknut, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.Ok);
		}

		private (int, double) ExtractPosition()
		{
			// Takes the newest buffered sample as the position at the event. Its index places the
			// plot marker. Requires the position signal to have been registered in
			// ActivatePositionSignal.
			double[] dataY = _signals[Position].GetSignalDataY();
			int index = dataY.Length - 1;
			double position = dataY.Last();
			AddLogLine($"Stop Position: {position}", LOG_CATEGORY.LogMessage);
			return (index, position);
		}
		private void ActivateEventSignal()
		{
			// Without an EventStream signal, events are taken from raw driver data instead. Both
			// paths end in HandleCosyEvent.
			EventSignal = Sampler.Signals.FirstOrDefault(s => s.Name.Contains("EventStream"));
			if (EventSignal == null) // check test/signal availability; use fallback if needed
			{
				Instrument.DeviceDriver.DataReceived += DeviceDriver_DataReceived;
				return;
			}

			EventSignal.Device.SubscribeSignal(EventSignal, NewEventData);
			Sampler.ActivateSignal(EventSignal);
		}
		private void ActivatePositionSignal()
		{
			Position = Sampler.Signals.FirstOrDefault(s => s.Name.Contains("FlushPumpPosition"));
			if (Position != null)
			{
				_signals[Position] = PluginData.Signals["FlushPumpPosition"].TestXmlItem;
				Position.Device.SubscribeSignal(Position, NewSignalData);
			}
			// Activated even when no position signal was found. In that case the key set is empty
			// and events 1001 and 1002 cannot read a position.
			Sampler.ActivateSignal(_signals.Keys);
			// Unfortunately ixtevex driver does not recognize normal busy state of hydraulic module during waiting for SST response
			// and therefore not react in the required manner during the 3 second long initial flush command
			// Allow in this case signal to become active before command execution is possible
			System.Threading.Thread.Sleep(1000);
		}

		private void DeactivateSignals()
		{
			foreach (KeyValuePair<ISignalInfo, SIGNAL> signals in _signals)
			{
				signals.Key.Device.UnsubscribeSignal(signals.Key, NewSignalData);
				Sampler.DeactivateSignal(signals.Key);
			}

			if (EventSignal != null)
			{
				// Cleared after unsubscribing so a second finish pass does nothing.
				EventSignal?.Device.UnsubscribeSignal(EventSignal, NewEventData);
				Sampler.DeactivateSignal(EventSignal);
				EventSignal = null;
			}
		}

		private IEnumerable<string> GetPrimeCosy(int listNumber, ICL_BaseDevice module)
		{
			// Multiwash variants prime through PRIME:MULTI. The type checks in both builders must
			// match, or priming and measurement would target different hardware.
			if (module.MatchesTypeOriginal("7167[AB]|5668|7137A") && module.LcModule.ModuleOptions.Contains("MULTI_WASH"))
			{
				return new List<string>()
				{
					"COSY:RSET",
					$@"COSY:NEW {listNumber}",
					$@"COSY:ISEQ {listNumber},'PRIME:MULTI 2, 30, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0'",
					$@"COSY:ISEQ {listNumber},'PRIME'"
				};
			}
			else if (module.MatchesTypeOriginal("7167C|7137B|G3167[AB]"))
			{
				var hasDmssv = module.LcModule.ModuleOptions.Contains("DMSSV");
				return new List<string>()
				{
					"COSY:RSET",
					$@"COSY:NEW {listNumber}",
					$@"COSY:ISEQ {listNumber},'PRIME:SOLV 0, 30, 2, 30, 0, 0'", // priming for minute with appropriate parts of the lines
                    $@"COSY:ISEQ {listNumber},'PRIME'"
				};
			}
			// Any other module type stops the step with an exception before any command is sent.
			throw new NotSupportedException("Module type " + module.ModuleID + " is not supported!");
		}
		private IEnumerable<string> GetMeasurementCosy(int listNumber, ICL_BaseDevice module)
		{
			if (module.MatchesTypeOriginal("7167[AB]|5668|7137A") && module.LcModule.ModuleOptions.Contains("MULTI_WASH"))
			{
				// CosyEventId	This event is set after the cosy event has finished and ...
				// 1001			... the upper TIP position has been determined
				// 1002			... the lower TIP position has been determined
				// 1010			... the waiter has been confirmed and the blanknut is cleared.
				// 1011			... the waiter has been confirmed and the capillary is in place.
				return new List<string>()
				{
					// Reset
					"COSY:RSET",
					$@"COSY:NEW {listNumber}",
					$@"COSY:CLR {listNumber},1101",
					$@"COSY:CLR {listNumber},1102",
					$@"COSY:CLR {listNumber},1110",
					$@"COSY:CLR {listNumber},1111",

					// Precondition
					// Home needle in initial positition for make up functions
					$@"COSY:ISEQ {listNumber},'NEEDLE:TO:IPOS 0,0,0,0,2'",

					// Open valves
					$@"COSY:ISEQ {listNumber},'SERVICE:SSV 0,1,0,1,0'",

					// Pump minimum needed flush volume (prevents rest volume of capillary is transferred to needle seat)
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:DRAW:MAX 5000'",

					// Request the waiter to clear the capillary connector and wait for the confirmation
					$@"COSY:EVNT {listNumber},1010",
					$@"COSY:SYNC {listNumber},1110",

					// Switch to mainpass
					$@"COSY:ISEQ {listNumber},'SERVICE:VALVE:MAINPASS'",

					// Eject 50 mL solvent with 200 mL/min
					// We extract the actual motor position at the point in time we set it,
					// but we cannot make sure that the motor already moved before we extract the position
					// We could count the steps, but even this would not guarantee real movement
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:EJECT 50,200,1'",
					$@"COSY:EVNT {listNumber},1001",
					$@"COSY:SYNC {listNumber},1101",
					$@"COSY:WAIT {listNumber},{LeakMeasurementSeconds}",
					
					// Eject 10 mL solvent with 200 mL/min
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:EJECT 10,200,1'",
					$@"COSY:EVNT {listNumber},1002",
					$@"COSY:SYNC {listNumber},1102",

					// Normal flush volume pump 2 mL (in manual mode smaller values were observed to be not robust enough)
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:DRAW:MAX 2000'",

					// Switch back to bypass
					$@"COSY:ISEQ {listNumber},'SERVICE:VALVE:BYPASS'",

					// Request the waiter to install capillary connector and wait for the confirmation
					$@"COSY:EVNT {listNumber},1011",
					$@"COSY:SYNC {listNumber},1111",

					// Close Valves
					$@"COSY:ISEQ {listNumber},'SERVICE:SSV 0,0,0,0,0'",

					// Home flush pump
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:HOME'",
					$@"COSY:ISEQ {listNumber},'HOME:ALL'"
				};
			}
			else if (module.MatchesTypeOriginal("7167C|7137B|G3167[AB]"))
			{
				// On DMSSV modules the valve commands use SERVICE:DMSSV in place of SERVICE:SSV.
				var hasDmssv = module.LcModule.ModuleOptions.Contains("DMSSV");
				// CosyEventId
				// 1001 This event is set after the cosy event has finished and the upper TIP position has been determined
				// 1002 This event is set after the cosy event has finished and the lower TIP position has been determined
				// 1010 This event is set after the cosy event has finished and the waiter has been confirmed and the blanknut is cleared.
				// 1011 This event is set after the cosy event has finished and the waiter has been confirmed and the capillary is in place.
				return new List<string>()
				{
					// Reset
					"COSY:RSET",

					$@"COSY:NEW {listNumber}",
					$@"COSY:CLR {listNumber},1101",
					$@"COSY:CLR {listNumber},1102",
					$@"COSY:CLR {listNumber},1110",
					$@"COSY:CLR {listNumber},1111",

					// Open valves
					hasDmssv ? $@"COSY:ISEQ {listNumber},'SERVICE:DMSSV 0, 1, 0, 0, 0'" : $@"COSY:ISEQ {listNumber},'SERVICE:SSV 0,1,0,1,0'",

					// Pump minimum needed flush volume (prevents rest volume of capillary is transferred to needle seat)
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:DRAW:MAX 5000'",

					// Request the waiter to clear the capillary connector and wait for the confirmation
					$@"COSY:EVNT {listNumber},1010",
					$@"COSY:SYNC {listNumber},1110",

					// Switch to bypass and wait for needed time 
					$@"COSY:ISEQ {listNumber},'SERVICE:VALVE:BYPASS'",

					// Eject 50 mL solvent with 200 mL/min
					// We extract the actual motor position at the point in time we set it,
					// but we cannot make sure that the motor already moved before we extract the position
					// We could count the steps, but even this would not guarantee real movement
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:EJECT 50,200,1'",
					$@"COSY:EVNT {listNumber},1001",
					$@"COSY:SYNC {listNumber},1101",
					$@"COSY:WAIT {listNumber},{LeakMeasurementSeconds}",

					// Eject 10 mL solvent with 200 mL/min
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:EJECT 10,200,1'",
					$@"COSY:EVNT {listNumber},1002",
					$@"COSY:SYNC {listNumber},1102",

					// Normal flush volume pump 2 mL (in manual mode smaller values were observed to be not robust enough)
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:DRAW:MAX 2000'",

					// Switch back to bypass
					$@"COSY:ISEQ {listNumber},'SERVICE:VALVE:HS:PURGE'",

					// Request the waiter to install capillary connector and wait for the confirmation
					$@"COSY:EVNT {listNumber},1011",
					$@"COSY:SYNC {listNumber},1111",

					// Close Valves
					hasDmssv ? $@"COSY:ISEQ {listNumber},'SERVICE:DMSSV 0, 0, 0, 0, 0'" : $@"COSY:ISEQ {listNumber},'SERVICE:SSV 0,0,0,0,0'",

					// Home flush pump
					$@"COSY:ISEQ {listNumber},'SERVICE:FLUSHPUMP:HOME'",
					$@"COSY:WAIT {listNumber},1",
					$@"COSY:ISEQ {listNumber},'SERVICE:VALVE:BYPASS'",
					$@"COSY:ISEQ {listNumber},'HOME:ALL'"
				};
			}
			throw new NotSupportedException("Module type " + module.ModuleID + " is not supported!");
		}

		private void DeviceDriver_DataReceived(object sender, LabDeviceToolkit.IO.ComponentDataEventArgs e)
		{
			if (!(e.Data is LCEventData eventData)) return;

			// Only event 300 carries a sequence event id, passed on in its parameter.
			if (eventData.CodeNumber != 300) return;
			var param = eventData.ParamNumber;
			HandleCosyEvent(param);
		}

		private void NewEventData(ICL_BaseDevice sender, ISignalInfo signal, LCSignalData signalData)
		{
			// Also returns when the data point list is null.
			if (!(signalData.LCVariantDataPoints?.Count() > 0))
				return;

			foreach (var item in signalData.LCVariantDataPoints)
			{
				try
				{
					// A malformed entry is logged and skipped, so later entries in the same batch
					// are still handled.
					var json = JObject.Parse(item.JSONString);
					if (json.TryGetValue("EventNo", StringComparison.InvariantCulture, out var eventNo) &&
						json.TryGetValue("Param", StringComparison.InvariantCulture, out var param) &&
						eventNo.Value<int>() == 300)
					{
						HandleCosyEvent(param.Value<int>());
					}
				}
				catch (Exception e)
				{
					AddLogLine(e.ToString(), LOG_CATEGORY.LogError);
				}
			}
		}

		private void NewSignalData(ICL_BaseDevice sender, ISignalInfo signal, LCSignalData signalData)
		{
			if (signalData.ScaledDataPoints.Length == 0) return;
			if (!_signals.ContainsKey(signal)) return;
			// The step is set once, from the first packet. Interval is in ms, so dividing by 60000
			// gives minutes per point. Example: 500 ms gives about 0.00833 min.
			if (!_signals[signal].X_STEPSpecified)
			{
				_signals[signal].SET_XSTEP(0, signalData.Interval / 60000d);
			}
			_signals[signal].AddDataPointsY(signalData.ScaledDataPoints);
		}

		protected override void AddXMarker(string label, Color color)
		{
			AddXMarker(label, color, 0);
		}
		protected void AddXMarker(string text, Color color, double xOffset)
		{
			foreach (var sig in _signals)
			{
				var data = sig.Value.GetSignalDataY();

				// If we dont have any cached values, don't write any marker!
				// This may happen if the KG file doesn't exits and the measured data in _signals is trimmed
				if (!(data?.Length > 0)) continue;

				// Marker at the end of the buffered data minus xOffset, never below 0. Example:
				// 120 points at 0.01 min with offset 0.2 gives 1.0.
				var position = data.Length * sig.Value.X_STEP;
				position -= xOffset;
				if (position < 0) position = 0;
				sig.Value.AddSignalMarkerX(text, position, color);
			}
		}
		internal void AddXMarkerToIndex(string text, Color color, double index)
		{
			foreach (var sig in _signals)
			{
				// Converts a sample index to minutes with the same step as the data, so 300 * 0.01
				// gives 3.0.
				var position = index * sig.Value.X_STEP;
				if (position < 0) position = 0;
				sig.Value.AddSignalMarkerX(text, position, color);
			}
		}
	}
}
