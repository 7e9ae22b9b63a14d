/*
 * Calibrates the load-cell bottle plates of a level-sensing module as a test run in steps.
 * StepPrepare asks for the weight, waits, turns off filtering and sends LOF to scales 1–6.
 * StepCalibrate then works through each LoadCell value in enum order. For each cell it subscribes
 * signals, reads the empty-plate ADC and asks the user to place the weight. It waits for the ADC
 * to rise and flatten, writes the factor weight*1000/ADC, and records the resulting weight.
 * StepEvaluation passes unless every plate was skipped. A Finishing handler attached at start
 * deactivates signals and turns filtering back on.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Extensions;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog;
using AEZ = Agilent.LabDeviceToolkit.Analysis.Math;
using MessageBoxButtons = Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons;
using MessageBoxIcon = Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.LevelSensing
{
	public class LsPlateCalibration : PumpTestBase
	{
		/// <summary>
		/// Assigned in StepPrepare. The null-conditional send in ToggleSignalFiltering lets cleanup
		/// run before that.
		/// </summary>
		private ICL_SlaveBase LsModule { get; set; }

		/// <summary>
		/// Default shown in the input dialog; replaced by the accepted user value.
		/// </summary>
		private int CalibrationWeightInGram { get; set; } = 50;

		/// <summary>
		/// One entry per attempted cell. The entry added last is the cell being calibrated, and
		/// NewSignalData writes to it.
		/// </summary>
		private Dictionary<LoadCell, LsPlateCalibrationResult> Results { get; }

		public LsPlateCalibration()
		{
			Results = new Dictionary<LoadCell, LsPlateCalibrationResult>();
			// Only Started is hooked here; Finishing is attached per run in the Started handler.
			TestAutomation.Started += LevelSensingCalibration_Started;
		}

		public void StepPrepare()
		{
			// ensure module
			LsModule = mICLInstr.GetModule<ICL_SlaveBase>(ModuleUnderTest.ModuleUniqueIdentifier);

			// get 50g weight
			var resultState = new Windows.Forms.InputValueDescription($"{Strings.LSCalibration_RV_CalibrationWeight} ({LC.LocalizedStrings.Units.Gram})",
				new Regex(@"^\d+$"),
				CalibrationWeightInGram.ToString(CultureInfo.InvariantCulture));

			// Only the lower limit is enforced: values below 50 show a warning and ask again.
			int inputValue;
			do
			{
				var inputResult = ShowMessageBoxValueInput(Strings.LSCalibration_StepPrepare_PrepareMessage, MessageBoxIcon.NoticeIcon, MessageBoxButtons.OkCancel, resultState);
				// A null result means the dialog was cancelled.
				if (inputResult == null)
				{
					PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser);
					return;
				}

				// The regex allows digits only, but a digit string too large for int still fails
				// here and aborts.
				if (!int.TryParse(inputResult.Value, out inputValue))
				{
					PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "Entered weight no valid integer");
					return;
				}

				// check input range
				if (inputValue < 50)
				{
					ShowMessageBox("Weight must be between 50 and 2000 g!", MessageBoxIcon.WarningIcon);
				}

			} while (inputValue < 50);

			CalibrationWeightInGram = inputValue;
			PluginData.ResultValues["CalibrationWeight"].ValueInt = CalibrationWeightInGram;

			// stabilize signals
			ShowWaitMessage();
			// Blocks for 10 s so the signals can settle before filtering is switched off.
			Task.Delay(TimeSpan.FromSeconds(10)).Wait();
			ShowWaitMessage(false);

			// disable signal filter
			ToggleSignalFiltering(false);

			// send LOF for all scale
			HandleReply(LsModule.SendCommand("LOF 1;LOF 2;LOF 3;LOF 4;LOF 5;LOF 6"));

			// reset collected results
			Results.Clear();
		}

		/// <summary>
		/// Stops at the first cell that fails or when automation stops. Later cells then get no
		/// entry in Results.
		/// </summary>
		public void StepCalibrate()
		{
			foreach (LoadCell lc in Enum.GetValues(typeof(LoadCell)))
			{
				// store results
				var epcResults = LsCalibrationEpcs.CreateForCell(lc, PluginData);
				// Add throws if the cell is already present, so StepPrepare must clear Results
				// before a new pass. CreateForCell throws if a result value is missing.
				Results.Add(lc, new LsPlateCalibrationResult(lc, epcResults));

				// Calibrate
				if (!CalibrateCell(Results.Last().Value) || !IsTestAutomationRunning(false)) return;
			}
		}

		/// <summary>
		/// Any returns false both when every plate was skipped and when Results is empty, and both
		/// end as AbortedbyUser.
		/// </summary>
		public void StepEvaluation()
		{
			// test status
			if (!Results.Any(lc => !lc.Value.Skipped))
			{
				// overall skipped
				TestResult.SET_COMMENT = "User skipped all bottle plates";
				TestAutomation.Finish(TESTSTATUS.AbortedbyUser);
				return;
			}
			TestAutomation.Finish(TESTSTATUS.Passed);
		}

		private void LevelSensingCalibration_Started(object sender, TestStartEventArgs e)
		{
			// Removing before adding keeps a single subscription if the test is started more than
			// once.
			TestAutomation.Finishing -= LevelSensingCalibration_Finishing;
			TestAutomation.Finishing += LevelSensingCalibration_Finishing;
		}

		private void LevelSensingCalibration_Finishing(object sender, TestFinishEventArgs e)
		{
			// de-register event handler
			TestAutomation.Finishing -= LevelSensingCalibration_Finishing;
			try
			{
				DeactivateSignals();
				ToggleSignalFiltering(true);
			}
			catch (Exception ex)
			{
				EPTrace.Error("Cleanup - de-register event handler: " + ex.Message);
			}
		}

		/// <summary>
		/// For enable=false this sends "lc:use:filter 1,0;…;lc:use:filter 6,0" as one command.
		/// </summary>
		private void ToggleSignalFiltering(bool enable)
		{
			var commands = Enumerable.Range(1, 6).Select(scale => $"lc:use:filter {scale},{(enable ? "1" : "0")}");
			LsModule?.SendCommand(string.Join(";", commands));
		}

		/// <summary>
		/// Returns true when the cell was calibrated or skipped, and false when the run must stop.
		/// Each failure path has already ended the test.
		/// </summary>
		private bool CalibrateCell(LsPlateCalibrationResult result)
		{
			var lc = result.Cell;
			ActivateSignal(result);
			// ActivateSignal reports failures through ErrorAction and returns, so the running
			// check here catches them.
			if (!IsTestAutomationRunning(false)) return false;

			// Show initial calibration value
			result.Results.OldCalibration.Value = LsModule.SendCommand<double>($"LC:CALIB? {(int)lc}");

			// Get continuous ADC value
			var initialAdc = result.GetAdc();

			// Show weight move dialog
			var moveDialogResult = ShowMessageBox(string.Format(Strings.LSCalibration_MoveWeight, lc), MessageBoxIcon.NoticeIcon, MessageBoxButtons.OkCancelSkip);
			switch (moveDialogResult)
			{
				// Cancel aborts the test; Skip (Ignore) skips the plate; OK calibrates.
				case DialogResult.Cancel:
					PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser);
					return false;

				case DialogResult.Ignore:
					result.Results.NewCalibration.TestXmlItem.SET_VALUE = Strings.Skipped;
					result.Results.NewCalibration.TestXmlItem.COMPLETETOSHOW = true;
					result.Results.NewCalibration.TestXmlItem.SHOWTOUSER = true;
					result.Results.NewCalibration.TestXmlItem.Show();

					// hide not needed signal
					result.Skipped = true;
					result.SignalLoadCell.SignalEpc.SET_MIN_VISIBILITY_LEVEL = 50; // hide
					return true;
			}

			// Wait till signal got stable
			ShowWaitMessage();
			// The slope is only taken into account once the ADC is 4000 above the empty-plate
			// value. Example: an initial 1000 needs at least 5000.
			var isStable = WaitTillAdcStable(result, initialAdc + 4000, TimeSpan.FromMinutes(1));
			ShowWaitMessage(false);

			// aborted by user
			if (!IsTestAutomationRunning(true)) return false;

			// A timeout means either no rise past the threshold or no flattening.
			if (!isStable)
			{
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "No weight change detected or signal did not stabilize!");
				return false;
			}

			// Get continuous ADC value
			var weightAdc = result.GetAdc(true, Strings.Step_Measure);

			// calc new calibration value
			var newCalibration = Math.Round(CalibrationWeightInGram * 1000d / weightAdc, 9, MidpointRounding.AwayFromZero);

			// show result
			result.Results.NewCalibration.Value = newCalibration;

			// check new calibration value
			if (newCalibration is < 2.1d or > 2.7)
			{
				// Marks the value invalid and ends the whole test instead of moving to the next
				// cell.
				result.Results.NewCalibration.IsValid = false;
				TestResult.SET_COMMENT = $"{lc} calibration value is not in expected range!{Environment.NewLine}Restart procedure and ensure nothing is on the plates in the beginning.";
				TestAutomation.Finish(TESTSTATUS.AbortedbySystem);
				return false;
			}

			// set calibration
			HandleReply(LsModule.SendCommand($"lc:calib {(int)lc},{newCalibration.ToString("0.000000000", CultureInfo.InvariantCulture)}"));

			// wait till average weight stable
			ShowWaitMessage();
			Task.Delay(TimeSpan.FromSeconds(10)).Wait();
			ShowWaitMessage(false);

			// show calibrated weight
			var calibratedWeight = Math.Round(result.GetWeight(), 3, MidpointRounding.AwayFromZero);
			result.Results.NewWeight.Value = calibratedWeight;

			if (!IsTestAutomationRunning(true)) return false;

			// Add marker
			result.GetAdc(true, Strings.Calibrated);

			// trigger value change for evaluation
			Task.Delay(TimeSpan.FromSeconds(1)).Wait();

			// Unsubscribes every cell's signals, including this one, so later data no longer lands
			// in this result.
			DeactivateSignals();

			TestResult.SET_COMMENT = "";

			// enable signal filter
			LsModule.SendCommand($"lc:use:filter {(int)lc},1");

			return true;
		}

		private void ShowWaitMessage(bool show = true)
		{
			TestResult.SET_COMMENT = show ? "Waiting for things to stabilize..." : "";
		}

		/// <summary>
		/// Every 3 s it fits the last 8 s of ADC data. It ends when the absolute slope drops below
		/// 20 after the threshold is reached, on timeout, or when automation stops. A stop also
		/// returns true, so callers must check the running state first.
		/// </summary>
		private bool WaitTillAdcStable(LsPlateCalibrationResult result, double adcThreshold, TimeSpan timeOut)
		{
			var slopeXAbs = double.MaxValue;
			var start = DateTime.UtcNow;
			var timeElapsed = TimeSpan.Zero;

			while (IsTestAutomationRunning(false) && (slopeXAbs >= 20) && timeElapsed <= timeOut)
			{
				Task.Delay(TimeSpan.FromSeconds(3)).Wait();
				timeElapsed = DateTime.UtcNow - start;

				var (x, slope) = result.GetAdcSignalChange(TimeSpan.FromSeconds(8));
				// Below the threshold the slope stays at its previous value, starting at MaxValue,
				// so flat readings without the weight never count as stable.
				if (x >= adcThreshold) slopeXAbs = Math.Abs(slope);
			}

			return timeElapsed < timeOut;
		}

		/// <summary>
		/// Callback for both subscribed signals; the same data is passed to both wrappers of the
		/// current cell.
		/// </summary>
		private void NewSignalData(ICL_BaseDevice sender, LC.InstrumentControl.Signal.ISignalInfo signal, IO.LCSignalData signalData)
		{
			// Empty batches are dropped.
			if (signalData.ScaledDataPoints.Length == 0) return; // nothing to add

			var result = Results.Last().Value;
			result.SignalLoadCell?.AddSignalData(signal, signalData);
			result.SignalAdc?.AddSignalData(signal, signalData);
		}

		private void ActivateSignal(LsPlateCalibrationResult result)
		{
			// Releases the previous cell's subscriptions before new ones are made.
			DeactivateSignals();

			// The signal is matched by a name substring built from the cell's numeric enum value.
			var loadCellSignal = LsModule.Signals.FirstOrDefault(s => s.Name.Contains($"LoadCell_{(int)result.Cell}"));
			if (loadCellSignal == null)
			{
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "Bottle plate signal not found!");
				return;
			}

			var adcSignal = LsModule.Signals.FirstOrDefault(s => s.Name.Contains($"ADC_LC_{(int)result.Cell}"));
			if (adcSignal == null)
			{
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "ADC signal not found!");
				return;
			}

			// Prepare/Get result slot to store signal data
			result.SignalLoadCell = new LevelSensingSignal(loadCellSignal, PluginData.Signals[$"LoadCellWeight{result.Cell}"].TestXmlItem)
			{
				Disposable = loadCellSignal.Device.SubscribeSignal(loadCellSignal, NewSignalData)
			};
			result.SignalAdc = new LevelSensingSignal(adcSignal, PluginData.Signals[$"LoadCellADC{result.Cell}"].TestXmlItem)
			{
				Disposable = adcSignal.Device.SubscribeSignal(adcSignal, NewSignalData)
			};

			// start signal (second for lc so is primary signal)
			if (!LsModule.ActivateSignal(new[] { adcSignal, loadCellSignal }))
			{
				PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "Failed to activate signals!");
				return;
			}

			// let it settle
			Task.Delay(TimeSpan.FromSeconds(2)).Wait();
		}

		/// <summary>
		/// Runs over every entry, including skipped ones; the null-conditionals cover cells whose
		/// signals were never created.
		/// </summary>
		private void DeactivateSignals()
		{
			// deactivate signals
			foreach (var lc in Results)
			{
				lc.Value.SignalLoadCell?.Deactivate();
				lc.Value.SignalAdc?.Deactivate();
			}
		}
	}
}
