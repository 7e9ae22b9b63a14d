/*
 * Runs a stepped pressure test on the instrument module, with a step procedure driving it and the
 * module's monitored pressure signal feeding it. PerformNextStep sets up each step: it resets the
 * valves, sets the supply state, seals or empties the lifters, then marks a baseline sample and
 * arms evaluation. IRPHighPressure_OnSignalData stores each batch of signal 15 in a collection.
 * For the current step it checks the start-up pressure, waits for the pressure to settle, then
 * measures a leak, a pressure drop or a restriction deviation, and either advances the procedure
 * or aborts. The two handlers share the baseline index and flags under _LockFinishTest.
 * TestAutomation_Finished undoes the monitoring, valve and supply setup.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using G7101A.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace G7101A
{
	public class IRPHighPressure : G7101AFinalTestBaseClass
	{
		/// <summary>
		/// Pressure trace for steps 1 and later. Step 0 sets it to null, and the first sample batch
		/// after step 0 creates it again.
		/// </summary>
		private SIGNALCOLLECTION _SigColIRPHighPressure;

		/// <summary>
		/// False while a phase is still waiting for the pressure since _LowerBoundIndex to settle.
		/// True once the handlers measure leak or drop from a new baseline. Every step start resets
		/// it.
		/// </summary>
		private bool _StableSystem;

		/// <summary>
		/// Gates the step logic in the signal handler. While it is false, samples are still stored
		/// but nothing is judged. The end of PerformNextStep sets it, and a step's pass or abort
		/// clears it.
		/// </summary>
		private bool _EvaluateSignal;

		/// <summary>
		/// Scales _ExtPressVal to the pressure expected in step 8. For example, 2000 gives 1325.
		/// </summary>
		private double _ExpectedPressureFactor = 0.6625;

		/// <summary>
		/// Index of the sample where the current phase starts. Elapsed time is X_STEP times the
		/// number of samples since it, and min and max are taken from it to the end.
		/// </summary>
		private int _LowerBoundIndex;

		/// <summary>
		/// Settled pressure recorded by the last tightness step to pass its pressure check. Step 8
		/// reuses it as its base.
		/// </summary>
		private double _ExtPressVal;

		/// <summary>
		/// Created only when IsModuleTest is set. Steps 3, 4, 6, 7 and 8 call it without a null
		/// check, so step 0 must have connected it first.
		/// </summary>
		private USBValve _usbValve;

		/// <summary>
		/// Samples gathered in step 0. While it is null, collection is not armed and incoming
		/// samples are dropped.
		/// </summary>
		private List<double> _initPressureCheck;

		/// <summary>
		/// Set in the constructor, so Procedure_NextStep takes its posting branch.
		/// </summary>
		private SynchronizationContext mStepSync;

		private SIGNALCOLLECTION LockedSigColIRPHighPressure
		{
			get
			{
				lock (_LockFinishTest)
				{
					return _SigColIRPHighPressure;
				}
			}
		}

		/// <summary>
		/// Procedure_NextStep is hooked only when Automation raises Initializing, not here.
		/// </summary>
		public IRPHighPressure()
		{
			mStepSync = new SynchronizationContext();
			base.IsTest = true;
			base.TestAutomation.Finished += TestAutomation_Finished;
			base.OnSignalData += IRPHighPressure_OnSignalData;
			base.Automation.Initializing += Automation_Initializing;
		}

		private void Automation_Initializing(object sender, EventArgs e)
		{
			base.Procedure.Procedure_NextStep += Procedure_NextStep;
		}

		protected override void Start()
		{
		}

		/// <summary>
		/// Sends the commands that undo the signal monitoring set up in step 0, closes the channel,
		/// and resets valves and supply. For module tests it also sends prsc 1, the reverse of step
		/// 0's prsc 0, and releases the USB valve.
		/// </summary>
		private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
		{
			base.Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
			base.Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
			base.Instrument.CloseChannel(CEModule, "RDSIGMON");
			DeactivateValves();
			SetExternalPressureState(0);
			if (IsModuleTest)
			{
				base.Instrument.SendCommand(CEModule, "prsc 1");
				if(_usbValve != null)
				{
					if (_usbValve.Connected)
					{
						_usbValve.Deactivate();
						_usbValve.Disconnect();
					}
				}
			}
			// Cleared in every mode, so the next run connects a fresh valve in step 0.
			_usbValve = null;
			CalculateAndSetTestProgress(TestFinished: true);
		}

		private void IRPHighPressure_OnSignalData(object sender, ComponentDataEventArgs e)
		{
			LCSignalData s = e.Data as LCSignalData;
			// Only signal 15 is handled, the one selected with RAWD:CSIGMON:SET 15 in step 0.
			if (!base.TestAutomation.IsRunning || s.SignalID != 15)
			{
				return;
			}
			// Shares the lock with PerformNextStep, which resets and arms these fields from
			// another thread.
			lock (_LockFinishTest)
			{
				if (base.Procedure.CurrentStepIndex == 0)
				{
					// Samples that come before the buffer is made, while the lifters are emptied,
					// are dropped.
					if (_initPressureCheck == null)
					{
						return;
					}
					_initPressureCheck.AddRange(s.ScaledDataPoints);
					// After just over 100 samples, the latest value decides the check. Below 1000
					// mbar the operator is asked to confirm the supply. Monitoring is paused while
					// the dialog is shown and resumed afterwards, unless the operator cancels.
					if (_initPressureCheck.Count > 100)
					{
						base.Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
						if (_initPressureCheck[_initPressureCheck.Count - 1] < 1000.0)
						{
							if (ShowMessageBox(Strings.PleaseMakeSureExternalPressure, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) == DialogResult.OK)
							{
								SetTestInformation(Strings.UserConfirmedExternalPressureApplied);
							}
							else
							{
								AbortTest(Strings.UserCanceledRequestForExternalPressure, TESTSTATUS.AbortedbyUser);
								return;
							}
						}
						base.Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
						base.Procedure.PerformNextStep();
					}
				}
				else
				{
					// The first batch after step 0 only creates the collection and sets the X step
					// from the sample interval, converted from milliseconds to seconds (Interval
					// 10 gives 0.01 s). That batch's points are not stored.
					if (_SigColIRPHighPressure == null)
					{
						_SigColIRPHighPressure = base.TestResult.SIGNALCOLLECTIONS.Add(Strings.ExternalPressureSensor);
						_SigColIRPHighPressure.X_LABEL = Strings.TimeInSeconds;
						_SigColIRPHighPressure.Y_LABEL = Strings.PressureInMbar;
						_SigColIRPHighPressure.AddSignal(Strings.ActExtPressure, Color.Blue);
						if (!_SigColIRPHighPressure.SIGNALS[0].X_STEPSpecified)
						{
							_SigColIRPHighPressure.SIGNALS[0].SET_XSTEP(0.0, (double)s.Interval / 1000.0);
						}
					}
					else
					{
						// A scale above 1 is replaced by its reciprocal before the points are
						// taken, so 4 becomes 0.25.
						if (s.Scale > 1.0)
						{
							s.Scale = 1.0 / s.Scale;
						}
						_SigColIRPHighPressure.SIGNALS[0].AddDataPointsY(s.ScaledDataPoints);
						// Samples keep being recorded between steps, so the trace stays
						// continuous. Only the judging waits for the step to be armed.
						if (!_EvaluateSignal)
						{
							return;
						}
						// Steps 1–2 and 3–5 run the tightness check with different leak-rate
						// limits. Steps 6 and 7 release pressure through valves 11 and 12. Step 8
						// checks the restriction. Any other index is ignored.
						switch (base.Procedure.CurrentStepIndex)
						{
						default:
							return;
						case 8:
						{
							// For example, an X_STEP of 0.01 and 500 samples past the baseline
							// give 5 s.
							double elapsedTimeCreatingPressure = _SigColIRPHighPressure.SIGNALS[0].X_STEP * (double)(_SigColIRPHighPressure.SIGNALS[0].GetSignalDataY().GetLength(0) - _LowerBoundIndex);
							if (!_StableSystem)
							{
								// A CompareTo result other than 0 means the elapsed time has left
								// the allowed range before the pressure settled, so the step
								// aborts as a timeout.
								if (base.Limits.GetLimitRange("AllowedTimeRangeForCreatingPressure").CompareTo(elapsedTimeCreatingPressure) != 0)
								{
									AddNamedValue(Strings.ElapsedTimeWaitForStableExtPress, ConvertDoubleToString(elapsedTimeCreatingPressure), Strings.Seconds, false);
									_EvaluateSignal = false;
									AbortTest(Strings.TimeoutCreateExtPress);
								}
								else
								{
									// Stability is judged over 20 samples here, against 100 in the
									// tightness and release steps.
									_StableSystem = CheckStableValue(_SigColIRPHighPressure.SIGNALS[0].GetSignalDataY(), 15.0, 20, _LowerBoundIndex);
									if (_StableSystem)
									{
										// The deviation is expected minus last measured. For
										// example, 2000 × 0.6625 = 1325 against a reading of 1300
										// gives 25, which must fall inside RestrCheckSensDev.
										double expectedPressure = _ExtPressVal * _ExpectedPressureFactor;
										double actualPressure = _SigColIRPHighPressure.SIGNALS[0].GetSignalDataY()[_SigColIRPHighPressure.SIGNALS[0].GetSignalDataY().GetLength(0) - 1];
										if (base.Limits.GetLimitRange("RestrCheckSensDev").CompareTo(expectedPressure - actualPressure) != 0)
										{
											AddNamedValue(Strings.DevMeasureCalculatePress, ConvertDoubleToString(expectedPressure - actualPressure), Strings.Mbar, false, "CheckRestrDeviation", base.Limits.GetLimitRange("RestrCheckSensDev"));
											AbortTest(Strings.DevCalcMeasurePressNotOK);
										}
										else
										{
											SetTestInformation(Strings.DevCalcMeasurePressOK);
											AddNamedValue(Strings.DevMeasureCalculatePress, ConvertDoubleToString(expectedPressure - actualPressure), Strings.Mbar, true, "CheckRestrDeviation", base.Limits.GetLimitRange("RestrCheckSensDev"));
											base.Procedure.PerformNextStep();
										}
									}
								}
							}
							break;
						}
						case 3:
						case 4:
						case 5:
							ProcessTightnessTestSignalData(_SigColIRPHighPressure, base.Limits.GetLimitRange("AllowedPressureLeakRateWithLifter"));
							break;
						case 1:
						case 2:
							ProcessTightnessTestSignalData(_SigColIRPHighPressure, base.Limits.GetLimitRange("AllowedPressureLeakRateWithoutLifter"));
							break;
						case 6:
							ProcessPressureReleaseSignalData(_SigColIRPHighPressure, 11);
							break;
						case 7:
							ProcessPressureReleaseSignalData(_SigColIRPHighPressure, 12);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Works in two phases. First it waits within the allowed time for the pressure to settle,
		/// checks the settled value, switches the supply off and restarts the baseline. Then it
		/// follows the pressure spread from that baseline: it aborts as soon as the spread leaves
		/// the limit, or advances once TimeForTightnessTest seconds have passed.
		/// </summary>
		private void ProcessTightnessTestSignalData(SIGNALCOLLECTION HighPressSignalCollection, LIMITRANGE LeakRate)
		{
			double _ElapsedTimeCreatingPressure = HighPressSignalCollection.SIGNALS[0].X_STEP * (double)(HighPressSignalCollection.SIGNALS[0].GetSignalDataY().GetLength(0) - _LowerBoundIndex);
			if (!_StableSystem)
			{
				if (base.Limits.GetLimitRange("AllowedTimeRangeForCreatingPressure").CompareTo(_ElapsedTimeCreatingPressure) != 0)
				{
					AddNamedValue(Strings.ElapsedTimeWaitForStableExtPress, ConvertDoubleToString(_ElapsedTimeCreatingPressure), Strings.Seconds, false);
					_EvaluateSignal = false;
					AbortTest(Strings.TimeoutCreateExtPress);
					return;
				}
				_StableSystem = CheckStableValue(HighPressSignalCollection.SIGNALS[0].GetSignalDataY(), 15.0, 100, _LowerBoundIndex);
				if (_StableSystem)
				{
					double ExtPress = HighPressSignalCollection.SIGNALS[0].GetSignalDataY()[HighPressSignalCollection.SIGNALS[0].GetSignalDataY().GetLength(0) - 1];
					_ExtPressVal = ExtPress;
					// A CompareTo result of 0 means the settled pressure is inside
					// AllowedPressureForCheck.
					if (base.Limits.GetLimitRange("AllowedPressureForCheck").CompareTo(ExtPress) == 0)
					{
						AddNamedValue(Strings.ActualExternalPressure, ConvertDoubleToString(ExtPress), "mbar", true);
						SetTestInformation(Strings.ActualExternalPressureWithinLimit);
						// Firmware below 6.26 gets state 0. Newer firmware gets state -2 and valve
						// 13 closed.
						if (!CEModule.IsFWRevisionAtLeast(6, 26))
						{
							SetExternalPressureState(0);
						}
						else
						{
							SetExternalPressureState(-2);
							SwitchValve(13, 0);
						}
						// Moves the baseline to the newest sample, so elapsed time restarts near
						// zero and min and max cover only the hold period.
						_LowerBoundIndex = HighPressSignalCollection.SIGNALS[0].GetSignalDataY().Length - 1;
					}
					else
					{
						AddNamedValue(Strings.ActualExternalPressure, ConvertDoubleToString(ExtPress), "mbar", false);
						_EvaluateSignal = false;
						AbortTest(Strings.ActualExtPressNotWithinLimit);
					}
				}
			}
			else
			{
				double MaxPress = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(HighPressSignalCollection.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, HighPressSignalCollection.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
				double MinPress = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(HighPressSignalCollection.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, HighPressSignalCollection.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
				double PressMeas = MaxPress - MinPress;
				LIMITRANGE TightnessLimit = new LIMITRANGE();
				// The leak-rate limits are scaled by the test time into a pressure spread. For
				// example, a rate limit of 0.5 and a time of 60 give an upper limit of 30.
				TightnessLimit.UPPERLIMIT = LeakRate.UPPERLIMIT * ConvertStringToDouble(base.Values["TimeForTightnessTest"].VALUEVAL);
				TightnessLimit.LOWERLIMIT = LeakRate.LOWERLIMIT * ConvertStringToDouble(base.Values["TimeForTightnessTest"].VALUEVAL);
				string TestStepName = "";
				switch (base.Procedure.CurrentStepIndex)
				{
				case 1:
					TestStepName = "LeakUpToGroundAndHiPotValve";
					break;
				case 2:
					TestStepName = "LeakUpToGroundAndJunctionValve";
					break;
				case 3:
					TestStepName = "LeakUpToGroundValveAndInletLifter";
					break;
				case 4:
					TestStepName = "LeakUpToOutletLifterAndHiPotValve";
					break;
				case 5:
					TestStepName = "LeakUpToInletAndOutletLifter";
					break;
				default:
					return;
				}
				// The spread itself is checked against the scaled limit. The value recorded is the
				// spread divided by elapsed time, a rate.
				if (TightnessLimit.CompareTo(PressMeas) != 0)
				{
					_EvaluateSignal = false;
					AddNamedValue(Strings.ExtPressLeakRate, ConvertDoubleToString(PressMeas / _ElapsedTimeCreatingPressure), Strings.MbarPerSecond, false, TestStepName, LeakRate);
					AbortTest(Strings.LeakIsHigherThanTheLimit);
				}
				else if (_ElapsedTimeCreatingPressure >= ConvertStringToDouble(base.Values["TimeForTightnessTest"].VALUEVAL))
				{
					// Clearing both flags stops further judging until PerformNextStep arms the
					// next step.
					AddNamedValue(Strings.ExtPressLeakRate, ConvertDoubleToString(PressMeas / _ElapsedTimeCreatingPressure), Strings.MbarPerSecond, true, TestStepName, LeakRate);
					SetTestInformation(Strings.LeakIsWithinTheLimit);
					_EvaluateSignal = false;
					_StableSystem = false;
					base.Procedure.PerformNextStep();
				}
			}
		}

		/// <summary>
		/// Like the tightness check, first waits for the pressure to settle, then switches the
		/// supply off, opens the given valve and restarts the baseline. It passes when the minimum
		/// since the baseline reaches PressureDropSwitchOffValue with a drop rate inside
		/// AllowedPressureDropRate. It aborts if that takes longer than the time allowed by the
		/// lowest rate.
		/// </summary>
		private void ProcessPressureReleaseSignalData(SIGNALCOLLECTION HighPressSignalCollection, int ValveToActivateForPressureRelease)
		{
			double _ElapsedTimeCreatingPressure = HighPressSignalCollection.SIGNALS[0].X_STEP * (double)(HighPressSignalCollection.SIGNALS[0].GetSignalDataY().GetLength(0) - _LowerBoundIndex);
			if (!_StableSystem)
			{
				if (base.Limits.GetLimitRange("AllowedTimeRangeForCreatingPressure").CompareTo(_ElapsedTimeCreatingPressure) != 0)
				{
					AddNamedValue(Strings.ElapsedTimeWaitForStableExtPress, ConvertDoubleToString(_ElapsedTimeCreatingPressure), Strings.Seconds, false);
					_EvaluateSignal = false;
					AbortTest(Strings.TimeoutCreateExtPress);
					return;
				}
				_StableSystem = CheckStableValue(HighPressSignalCollection.SIGNALS[0].GetSignalDataY(), 15.0, 100, _LowerBoundIndex);
				if (_StableSystem)
				{
					if (!CEModule.IsFWRevisionAtLeast(6, 26))
					{
						SetExternalPressureState(0);
					}
					else
					{
						SetExternalPressureState(-2);
						SwitchValve(13, 0);
					}
					SwitchValve(ValveToActivateForPressureRelease, 1);
					_LowerBoundIndex = HighPressSignalCollection.SIGNALS[0].GetSignalDataY().Length - 1;
				}
			}
			else
			{
				double MaxPress = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(HighPressSignalCollection.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, HighPressSignalCollection.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
				double MinPress = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(HighPressSignalCollection.SIGNALS[0].GetSignalDataY(), _LowerBoundIndex, HighPressSignalCollection.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
				double PressRange = MaxPress - MinPress;
				// Time allowed to fall from the peak to the switch-off value at the lowest allowed
				// rate. For example, switch-off 100, max 2000 and lower limit 50 give |(100 −
				// 2000) / 50| = 38 s.
				double MaxPressReleaseTimeAfterMax = System.Math.Abs((ConvertStringToDouble(base.Values["PressureDropSwitchOffValue"].VALUEVAL) - MaxPress) / base.Limits.GetLimitRange("AllowedPressureDropRate").LOWERLIMIT);
				string TestStepName = "";
				switch (base.Procedure.CurrentStepIndex)
				{
				case 6:
					TestStepName = "PressureDropInletLifter";
					break;
				case 7:
					TestStepName = "PressureDropOutletLifter";
					break;
				default:
					return;
				}
				if (MinPress <= ConvertStringToDouble(base.Values["PressureDropSwitchOffValue"].VALUEVAL))
				{
					// Cleared before the rate check, so both outcomes end evaluation for this
					// step.
					_EvaluateSignal = false;
					if (base.Limits.GetLimitRange("AllowedPressureDropRate").CompareTo(PressRange / _ElapsedTimeCreatingPressure) == 0)
					{
						AddNamedValue(Strings.ExternalPressureDropRate, ConvertDoubleToString(PressRange / _ElapsedTimeCreatingPressure), Strings.MbarPerSecond, true, TestStepName, base.Limits.GetLimitRange("AllowedPressureDropRate"));
						SetTestInformation(Strings.ExtPressReachedSwitchOffWithinLimit);
						// The release valve is closed again only on a pass.
						SwitchValve(ValveToActivateForPressureRelease, 0);
						base.Procedure.PerformNextStep();
					}
					else
					{
						AddNamedValue(base.Procedure.CurrentStep.STEPNAME + Strings.ExternalPressureDropRate, ConvertDoubleToString(PressRange / _ElapsedTimeCreatingPressure), Strings.MbarPerSecond, false, TestStepName, base.Limits.GetLimitRange("AllowedPressureDropRate"));
						AbortTest(Strings.ExtPressReachedSwitchOffNotWithinLimit);
					}
				}
				else if (_ElapsedTimeCreatingPressure > MaxPressReleaseTimeAfterMax)
				{
					AddNamedValue(base.Procedure.CurrentStep.STEPNAME + Strings.ExternalPressureDropRate, ConvertDoubleToString(PressRange / _ElapsedTimeCreatingPressure), Strings.MbarPerSecond, false, TestStepName, base.Limits.GetLimitRange("AllowedPressureDropRate"));
					_EvaluateSignal = false;
					AbortTest(Strings.ExtPressNotReachedSwitchOffWithinTime);
				}
			}
		}

		/// <summary>
		/// Sends, for example, "valve:switch 11,1".
		/// </summary>
		private void SwitchValve(int id, int state)
		{
			Debug.WriteLine("Switch valve: " + id + "," + state);
			base.Instrument.SendCommand(CEModule, "valve:switch " + id + "," + state);
		}

		private void SetExternalPressureState(int maxPressure)
		{
			Debug.WriteLine("Set external pressure to value: " + maxPressure);
			base.Instrument.SendCommand(CEModule, "hprs_pressure " + maxPressure);
		}

		/// <summary>
		/// Queues PerformNextStep on the thread pool through the base SynchronizationContext
		/// instead of running it on the thread that raised the notification.
		/// </summary>
		private void Procedure_NextStep()
		{
			if (mStepSync == null)
			{
				mStepSync = new SynchronizationContext();
				PerformNextStep(null);
			}
			else
			{
				mStepSync.Post(PerformNextStep, null);
			}
		}

		/// <summary>
		/// Reports progress, clears the stability flag and closes all valves, aborting if that
		/// fails, then sets up the step at CurrentStepIndex. Steps 0 and 9 return early. Every
		/// other step falls through to the block at the end, which sets the baseline and arms
		/// evaluation.
		/// </summary>
		private void PerformNextStep(object param)
		{
			CalculateAndSetTestProgress();
			lock (_LockFinishTest)
			{
				_StableSystem = false;
			}
			if (!DeactivateValves())
			{
				AbortTest(Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
				return;
			}
			switch (base.Procedure.CurrentStepIndex)
			{
			case 0:
			{
				if (IsModuleTest)
				{
					_usbValve = new USBValve();
					// Keeps retrying until the valve connects. Only the operator's cancel ends the
					// loop, and it aborts the test.
					while (!_usbValve.Connect())
					{
						if (ShowMessageBox("Error connecting USB valve. Please make sure the USB valve is connected and press OK!", UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) != DialogResult.OK)
						{
							AbortTest("Test aborted by user during USB valve connect.", TESTSTATUS.AbortedbyUser);
							return;
						}
					}
				}
				// State is reset before monitoring starts, so the first batch afterwards creates a
				// new collection.
				lock (_LockFinishTest)
				{
					_SigColIRPHighPressure = null;
					_initPressureCheck = null;
					_LowerBoundIndex = 0;
					_StableSystem = false;
					_EvaluateSignal = false;
				}
				SetExternalPressureState(0);
				base.Instrument.SendCommand(CEModule, "hprs_lifter 0");
				base.Instrument.OpenChannel(CEModule, "RDSIGMON");
				// Monitoring is switched off while the monitored signal and timing are set, then
				// switched on.
				base.Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
				base.Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 15");
				base.Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
				base.Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
				if (!IsModuleTest)
				{
					// Without a module test, both lifters are emptied. Each command waits up to
					// the 40000 timeout for event 15550 and aborts if the wait times out.
					if (CheckForTimeout(SendWaitEvent(CEModule, "rinl", 40000, new string[1]
					{
						"15550"
					})))
					{
						AbortTest(Strings.TimeoutRemoveVialFromInletLifter, TESTSTATUS.AbortedbySystem);
						return;
					}
					if (CheckForTimeout(SendWaitEvent(CEModule, "rout", 40000, new string[1]
					{
						"15550"
					})))
					{
						AbortTest(Strings.TimeoutRemoveVialFromOutletLifter, TESTSTATUS.AbortedbySystem);
						return;
					}
				}
				if (IsModuleTest)
				{
					base.Instrument.SendCommand(CEModule, "prsc 0");
				}
				lock (_LockFinishTest)
				{
					// The buffer is created only after the lifters are handled, so samples that
					// arrive earlier are dropped. From here the signal handler advances the
					// procedure.
					_initPressureCheck = new List<double>();
				}
				SetExternalPressureState(2000);
				return;
			}
			case 1:
				SetExternalPressureState(-1);
				SwitchValve(10, 0);
				SwitchValve(11, 0);
				SwitchValve(12, 0);
				// Blocks until the signal handler has created the collection and stored points,
				// because the arming block at the end reads its length.
				while (_SigColIRPHighPressure == null || _SigColIRPHighPressure.SIGNALS[0].GetSignalDataY() == null)
				{
					Thread.Sleep(10);
				}
				break;
			case 2:
				SetExternalPressureState(-1);
				SwitchValve(10, 1);
				SwitchValve(11, 1);
				SwitchValve(12, 0);
				break;
			// The inlet lifter is sealed through the USB valve in module tests, or by loading
			// VialN otherwise.
			case 3:
				if (IsModuleTest)
				{
					_usbValve.Activate();
				}
				else
				{
					if (CheckForTimeout(SendWaitEvent(CEModule, "Vialhandler:Loadvial 1,3," + _UsedVialsList["VialN"].VialPos, 40000, new string[1]
					{
						"15550"
					})))
					{
						AbortTest(Strings.TimeoutSealingInletLifter, TESTSTATUS.AbortedbySystem);
						return;
					}
				}
				SetExternalPressureState(-1);
				SwitchValve(10, 0);
				SwitchValve(11, 1);
				SwitchValve(12, 0);
				break;
			// The outlet lifter is sealed the same way, using VialO.
			case 4:
				if (IsModuleTest)
				{
					_usbValve.Activate();
				}
				else
				{
					if (CheckForTimeout(SendWaitEvent(CEModule, "Vialhandler:Loadvial 2,3," + _UsedVialsList["VialO"].VialPos, 40000, new string[1]
					{
						"15550"
					})))
					{
						AbortTest(Strings.TimeoutSealingOutletLifter, TESTSTATUS.AbortedbySystem);
						return;
					}
				}
				SetExternalPressureState(-1);
				SwitchValve(10, 0);
				SwitchValve(11, 0);
				SwitchValve(12, 1);
				break;
			// Both lifters are sealed. In module tests the USB valve stays active from step 4.
			case 5:
				if (!IsModuleTest)
				{
					if (CheckForTimeout(SendWaitEvent(CEModule, "Vialhandler:Loadvial 1,3," + _UsedVialsList["VialN"].VialPos, 40000, new string[1]
					{
						"15550"
					})))
					{
						AbortTest(Strings.TimeoutSealingInletLifter, TESTSTATUS.AbortedbySystem);
						return;
					}
					if (CheckForTimeout(SendWaitEvent(CEModule, "Vialhandler:Loadvial 2,3," + _UsedVialsList["VialO"].VialPos, 40000, new string[1]
					{
						"15550"
					})))
					{
						AbortTest(Strings.TimeoutSealingOutletLifter, TESTSTATUS.AbortedbySystem);
						return;
					}
				}
				SetExternalPressureState(-1);
				SwitchValve(10, 0);
				SwitchValve(11, 1);
				SwitchValve(12, 1);
				break;
			// The inlet lifter is emptied before release through valve 11.
			case 6:
				if (IsModuleTest)
				{
					_usbValve.Deactivate();
					SwitchValve(12, 0);
				}
				else
				{
					if (CheckForTimeout(SendWaitEvent(CEModule, "rinl", 40000, new string[1]
					{
						"15550"
					})))
					{
						AbortTest(Strings.TimeoutRemoveVialFromInletLifter, TESTSTATUS.AbortedbySystem);
						return;
					}
				}
				SetExternalPressureState(-1);
				SwitchValve(10, 0);
				SwitchValve(11, 0);
				SwitchValve(12, 0);
				break;
			// The outlet lifter is emptied before release through valve 12.
			case 7:
				if (IsModuleTest)
				{
					_usbValve.Deactivate();
					SwitchValve(11, 0);
					SwitchValve(10, 0);
				}
				else
				{
					if (CheckForTimeout(SendWaitEvent(CEModule, "rout", 40000, new string[1]
					{
						"15550"
					})))
					{
						AbortTest(Strings.TimeoutRemoveVialFromOutletLifter, TESTSTATUS.AbortedbySystem);
						return;
					}
				}
				SetExternalPressureState(-1);
				SwitchValve(10, 0);
				SwitchValve(11, 0);
				SwitchValve(12, 0);
				break;
			case 8:
				SetExternalPressureState(-1);
				SwitchValve(12, 1);
				if (IsModuleTest)
				{
					SwitchValve(10, 1);
					_usbValve.Deactivate();
				}
				break;
			// The supply is switched off and the run finishes as passed, with no arming.
			case 9:
				SetExternalPressureState(0);
				base.TestAutomation.Finish(TESTSTATUS.Passed);
				return;
			}
			lock (_LockFinishTest)
			{
				// The baseline is the newest sample, so the signal handler measures elapsed time
				// and spread only from this step's start.
				_LowerBoundIndex = _SigColIRPHighPressure.SIGNALS[0].GetSignalDataY().Length - 1;
				_EvaluateSignal = true;
			}
		}

		/// <summary>
		/// Names for the step indices that the switches above compare as plain numbers.
		/// </summary>
		private enum ProcedureSteps
		{
			InitializeSystem = 0,
			TightnessUpToGroundAndHiPotValve = 1,
			TightnessUpToGroundAndJunctionValve = 2,
			TightnessUpToGroundValveAndInletLifter = 3,
			TightnessUpToOutletLifterAndHiPotValve = 4,
			TightnessUpToInletAndOutletLifter = 5,
			ReleasePressureInletLifter = 6,
			ReleasePressureOutletLifter = 7,
			HighPressRestrictionCheck = 8,
			AutomaticControlTest = 9
		}
	}
}
