/*
 * Runs a three-step check of the replenish level sensing and the fill path by watching monitored
 * pressure signals from the CE module. Procedure_NextStep prepares each step by setting valves,
 * loading the vial and choosing the monitored signal. It then sets _LowerBoundIndex to the sample
 * where the step begins and sets _EvaluateSignal to arm evaluation. IRPLevelSensing_OnSignalData
 * routes each packet by signal ID to one of two processors, which append the samples to a result
 * graph and judge the current step against limits. A pass advances the procedure or finishes the
 * test, a failure records values and troubleshooting hints and aborts, and TestAutomation_Finished
 * then stops monitoring and deactivates the valves.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;

namespace G7101A
{
	public class IRPLevelSensing : G7101AFinalTestBaseClass
	{
		/// <summary>
		/// Result graph for signal 13; the first packet creates it, and it is cleared when step 0
		/// starts so a rerun builds a new graph.
		/// </summary>
		SIGNALCOLLECTION _SigColLevelSensing;
		/// <summary>
		/// Result graph for signal 11, created and cleared the same way as the level sensing graph.
		/// </summary>
		SIGNALCOLLECTION _SigColSystemPressure;
		/// <summary>
		/// Set once the current step's signal has settled; cleared on every step change so each
		/// step waits for its own stable phase.
		/// </summary>
		bool _StableSystem;
		/// <summary>
		/// Arms judging in the processors; cleared as soon as a step reaches a verdict, so later
		/// packets are still stored but not judged again.
		/// </summary>
		bool _EvaluateSignal;
		/// <summary>
		/// Index of the sample where the current step began; elapsed time and the min/max window
		/// are measured from here.
		/// </summary>
		int _LowerBoundIndex;

		/// <summary>
		/// Values are compared with Procedure.CurrentStepIndex, so the procedure's steps must come
		/// in this order.
		/// </summary>
		private enum ProcedureSteps
		{
			CheckVacuumOpenValve = 0,
			CheckVacuumClosedValve = 1,
			CheckFillValve = 2,

		}


		/// <summary>
		/// The step handler is attached to Procedure in Automation_Initializing, not here.
		/// </summary>
		public IRPLevelSensing()
			: base()
		{
			IsTest = true;

			TestAutomation.Finished += new System.EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
			OnSignalData += new System.EventHandler<ComponentDataEventArgs>(IRPLevelSensing_OnSignalData);
			Automation.Initializing += new EventHandler(Automation_Initializing);
		}

		private void Automation_Initializing(object sender, EventArgs e)
		{
			Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
		}

		protected override void Start()
		{

		}

		/// <summary>
		/// Stops monitoring, removes the monitored signal, closes the raw data channel and
		/// deactivates valves whatever the outcome. Outside module tests it then sends rrpl and
		/// waits for the event, aborting on timeout, before marking progress complete.
		/// </summary>
		private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
		{
			Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
			Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
			Instrument.CloseChannel(CEModule, "RDSIGMON");
			DeactivateValves();

			if (!IsModuleTest)
				if (CheckForTimeout(SendWaitEvent(CEModule, "rrpl", 40000, "15550")))
					AbortTest(Resources.Strings.TimeoutRemoveVialFromReplenishLifter, TESTSTATUS.AbortedbySystem);

			CalculateAndSetTestProgress(true);
		}

		/// <summary>
		/// Packets are ignored while the test is not running. A scale above 1 is replaced by its
		/// reciprocal, e.g. 4 becomes 0.25. Processing holds _LockFinishTest so a packet is not
		/// judged while the test is finishing, and IDs other than 13 and 11 are dropped.
		/// </summary>
		private void IRPLevelSensing_OnSignalData(object sender, ComponentDataEventArgs e)
		{
			if (!TestAutomation.IsRunning) return;

			LCSignalData SigData = e.Data as LCSignalData;

			if (SigData.Scale > 1.0)
			{
				SigData.Scale = 1 / SigData.Scale;
			}

			lock (_LockFinishTest)
			{
				switch (SigData.SignalID)
				{
                    case 13:
						ProcessReplenishLevelSensorValues(SigData);
						break;

                    case 11:
						ProcessSystemPressureSensorValues(SigData);
						break;
                }
            }
		}

		/// <summary>
		/// The first packet after a reset only creates the graph: a Y range of -400 to 0 mbar and
		/// an X step from Interval converted from ms to s. Its points are not stored. Later packets
		/// are appended and, while armed, judged in steps 0 and 1, because step 2 is judged from
		/// signal 11.
		/// </summary>
		private void ProcessReplenishLevelSensorValues(LCSignalData data)
		{
			if (_SigColLevelSensing == null)
			{
				_SigColLevelSensing = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.ReplenishLevelVacuum);
				_SigColLevelSensing.X_LABEL = Resources.Strings.TimeInSeconds;
				_SigColLevelSensing.Y_LABEL = Resources.Strings.PressureInMbar;

				_SigColLevelSensing.SET_GRAPH_YAXIS_SCALE(-400, 0);

				_SigColLevelSensing.AddSignal(Resources.Strings.ReplenishLevelVacuumActual, Color.Blue);

				if (!_SigColLevelSensing.SIGNALS[0].X_STEPSpecified)
				{
					_SigColLevelSensing.SIGNALS[0].SET_XSTEP(0, data.Interval / 1000.0);
				}
			}
			else
			{
				_SigColLevelSensing.SIGNALS[0].AddDataPointsY(data.ScaledDataPoints);

				if (!_EvaluateSignal) return;

				// Seconds since the step started: with an X step of 0.01 s, 600 stored points and
				// _LowerBoundIndex 100, this is 0.01 × 500 = 5 s.
				double TimeAfterSwitch = _SigColLevelSensing.SIGNALS[0].X_STEP *
					(_SigColLevelSensing.SIGNALS[0].GetSignalDataY().GetLength(0) - _LowerBoundIndex);

				switch (Procedure.CurrentStepIndex)
				{
					case (int)ProcedureSteps.CheckVacuumOpenValve:

						// A positive CompareTo result from the time range is treated as a timeout,
						// so the step aborts before stability is checked.
						if (Limits.GetLimitRange("AllowedTimeRangeForSensing").CompareTo(TimeAfterSwitch) > 0)
						{
							AddNamedValue(Resources.Strings.NeededTime, ConvertDoubleToString(TimeAfterSwitch), Resources.Strings.Seconds);
							AbortTest(Resources.Strings.ReplenishLevelSensorStabilityTimedOut, TESTSTATUS.Failed);
							_EvaluateSignal = false;
						}
						else if (!_StableSystem)
						{
							// Stability is checked on the whole stored signal with arguments 0.5
							// and 100. Once true it stays true for this step, and the last sample
							// becomes the measured vacuum.
							_StableSystem = CheckStableValue(_SigColLevelSensing.SIGNALS[0].GetSignalDataY(),
								0.5, 100);
							if (_StableSystem)
							{
								double dLevelSenseVac = _SigColLevelSensing.SIGNALS[0].GetSignalDataY()[_SigColLevelSensing.SIGNALS[0].GetSignalDataY().GetLength(0) - 1];
								// A CompareTo result of 0 counts as inside the range. Evaluation
								// is disarmed before advancing, so the next step re-arms it in
								// Procedure_NextStep.
								if (Limits.GetLimitRange("AllowedOpenValveVacuum").CompareTo(dLevelSenseVac) == 0)
								{
									AddNamedValue(Resources.Strings.MeasuredIntensityLevelVacuum, ConvertDoubleToString(dLevelSenseVac), "mbar", true, "LevelSenseOpenValveVal", Limits.GetLimitRange("AllowedOpenValveVacuum"));
									SetTestInformation(Resources.Strings.ReplenishLevelSensorVacuumInLimits);
									_EvaluateSignal = false;
									Procedure.PerformNextStep();
								}
								else
								{
									AddNamedValue(Resources.Strings.MeasuredIntensityLevelVacuum, ConvertDoubleToString(dLevelSenseVac), "mbar", false, "LevelSenseOpenValveVal", Limits.GetLimitRange("AllowedOpenValveVacuum"));
									_EvaluateSignal = false;

									SetTroubleShootingInfo(new string[] { "50 µm restriction defective or plugged",
								"blue capillary defective or plugged",
								"level sensor valve defective or leaky",
								"tube 1 defective or plugged",
								"tube 6 defective or plugged",
								"sensor EMS#3 defecitve" });

									AbortTest(Resources.Strings.ReplenishLevelSensorVacuumOutOfLimits, TESTSTATUS.Failed);
								}
							}
						}
						break;

					// Same sequence as step 0, judged against the closed-valve vacuum range, with
					// one extra troubleshooting hint on failure.
					case (int)ProcedureSteps.CheckVacuumClosedValve:

						if (Limits.GetLimitRange("AllowedTimeRangeForSensing").CompareTo(TimeAfterSwitch) > 0)
						{
							AddNamedValue(Resources.Strings.IRPLevelSensingNeededTime, ConvertDoubleToString(TimeAfterSwitch), Resources.Strings.Seconds);
							_EvaluateSignal = false;
							AbortTest(Resources.Strings.ReplenishLevelSensorStabilityTimedOut, TESTSTATUS.Failed);
						}
						else if (!_StableSystem)
						{

							_StableSystem = CheckStableValue(_SigColLevelSensing.SIGNALS[0].GetSignalDataY(),
								0.5, 100);
							if (_StableSystem)
							{
								double dLevelSenseVac = _SigColLevelSensing.SIGNALS[0].GetSignalDataY()[_SigColLevelSensing.SIGNALS[0].GetSignalDataY().GetLength(0) - 1];
								if (Limits.GetLimitRange("AllowedClosedValveVacuum").CompareTo(dLevelSenseVac) == 0)
								{
									AddNamedValue(Resources.Strings.MeasuredIntensityLevelVacuum, ConvertDoubleToString(dLevelSenseVac), "mbar", true, "LevelSenseClosedValveVal", Limits.GetLimitRange("AllowedClosedValveVacuum"));
									SetTestInformation(Resources.Strings.ReplenishLevelVacuumActiveInLimits);
									_EvaluateSignal = false;
									Procedure.PerformNextStep();
								}
								else
								{
									AddNamedValue(Resources.Strings.MeasuredIntensityLevelVacuum, ConvertDoubleToString(dLevelSenseVac), "mbar", false, "LevelSenseClosedValveVal", Limits.GetLimitRange("AllowedClosedValveVacuum"));
									_EvaluateSignal = false;

									SetTroubleShootingInfo(new string[] { "50 µm restriction defective or plugged",
								"blue capillary defective or plugged",
								"level sensor valve defective or plugged",
								"tube 1 defective or plugged",
								"tube 6 defective or plugged",
								"sensor EMS#3 defecitve",
					"replenish needle B defective or plugged"});

									AbortTest(Resources.Strings.ReplenishLevelVacuumActiveOutOfLimits, TESTSTATUS.Failed);
								}
							}
						}

						break;

					case (int)ProcedureSteps.CheckFillValve:
						break;
				}
			}
		}

		/// <summary>
		/// Handles signal 11 like the level sensing processor: the first packet only creates the
		/// graph with a 0 to 1000 mbar range, and later packets are appended. Max and min cover
		/// samples from _LowerBoundIndex to the last, so they describe only the current window, and
		/// only step 2 uses them.
		/// </summary>
		private void ProcessSystemPressureSensorValues(LCSignalData data)
		{
			if (_SigColSystemPressure == null)
			{
				_SigColSystemPressure = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.SystemPressure);
				_SigColSystemPressure.X_LABEL = Resources.Strings.TimeInSeconds;
				_SigColSystemPressure.Y_LABEL = Resources.Strings.PressureInMbar;

				_SigColSystemPressure.SET_GRAPH_YAXIS_SCALE(0, 1000);

				_SigColSystemPressure.AddSignal(Resources.Strings.ActualSystemPressure, Color.Blue);

				if (!_SigColSystemPressure.SIGNALS[0].X_STEPSpecified)
				{
					_SigColSystemPressure.SIGNALS[0].SET_XSTEP(0, data.Interval / 1000.0);
				}
			}
			else
			{
				_SigColSystemPressure.SIGNALS[0].AddDataPointsY(data.ScaledDataPoints);

				if (!_EvaluateSignal) return;

				double TimeAfterSwitch = _SigColSystemPressure.SIGNALS[0].X_STEP *
					(_SigColSystemPressure.SIGNALS[0].GetSignalDataY().GetLength(0) - _LowerBoundIndex);

				double SystemPressureMax = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(_SigColSystemPressure.SIGNALS[0].GetSignalDataY(),
					_LowerBoundIndex, _SigColSystemPressure.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);
				double SystemPressureMin = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(_SigColSystemPressure.SIGNALS[0].GetSignalDataY(),
					_LowerBoundIndex, _SigColSystemPressure.SIGNALS[0].GetSignalDataY().GetLength(0) - 1);

				switch (Procedure.CurrentStepIndex)
				{

					case (int)ProcedureSteps.CheckVacuumOpenValve:
						break;

					case (int)ProcedureSteps.CheckVacuumClosedValve:
						break;

					case (int)ProcedureSteps.CheckFillValve:

						// First phase of step 2: wait for the system pressure to settle, bounded
						// by the stable-system wait time limit.
						if (!_StableSystem)
						{
							if (Limits.GetLimitRange("AllowedTimeWaitForStableSystem").CompareTo(TimeAfterSwitch) != 0)
							{
								AddNamedValue(Resources.Strings.ElapsedTimeWaitForStableSysPress,
									ConvertDoubleToString(TimeAfterSwitch), Resources.Strings.Seconds, false);

								_EvaluateSignal = false;
								AbortTest(Resources.Strings.TimeoutWaitingForStableSysPress, TESTSTATUS.AbortedbySystem);
							}

							// Once stable, valve 3 is switched on and the window moves to the
							// latest sample, so elapsed time, max and min then describe only the
							// pressure drop after switching.
							_StableSystem = CheckStableValue(_SigColSystemPressure.SIGNALS[0].GetSignalDataY(),
								1, 100);

							if (_StableSystem)
							{
								if (CheckForTimeout(SendWaitEvent(CEModule, "valve:switch 3,1", 5000, "15055")))
								{
									AbortTest(Resources.Strings.TimeoutActivateFillValve, TESTSTATUS.AbortedbySystem);
									_EvaluateSignal = false;
								}
								else
								{
									_LowerBoundIndex = _SigColSystemPressure.SIGNALS[0].GetSignalDataY().Length - 1;
								}
							}
						}
						else
						{
							// Second phase: the drop rate is (max − min) / elapsed time.
							// dMaxTimeAllowed is how long the fall from the window maximum to the
							// switch-off value may take at the lowest allowed rate, e.g. |(200 −
							// 800) / 50| = 12 s.
							double dPressureDrop = SystemPressureMax - SystemPressureMin;
							double dMaxTimeAllowed = System.Math.Abs((ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL) -
								SystemPressureMax) / Limits.GetLimitRange("AllowedPressureDropRate").LOWERLIMIT);

							// When the minimum reaches the switch-off pressure, the rate is
							// judged. A pass switches valve 3 off and finishes the test as passed.
							if (SystemPressureMin <= ConvertStringToDouble(Values["PressureDropSwitchOffValue"].VALUEVAL))
							{
								_EvaluateSignal = false;
								if (Limits.GetLimitRange("AllowedPressureDropRate").CompareTo(dPressureDrop / TimeAfterSwitch) == 0)
								{
									AddNamedValue(Resources.Strings.PressureDropRate,
										ConvertDoubleToString(dPressureDrop / TimeAfterSwitch), Resources.Strings.MbarPerSecond, true);

									SetTestInformation(Resources.Strings.SysPressReachedSwitchOffPressDropFillOK);
									Instrument.SendCommand(CEModule, "VALVE:SWITCH 3,0");
									_EvaluateSignal = false;
									TestAutomation.Finish(TESTSTATUS.Passed);
								}
								else
								{
									AddNamedValue(Resources.Strings.PressureDropRate,
										ConvertDoubleToString(dPressureDrop / TimeAfterSwitch), Resources.Strings.MbarPerSecond, false);

									_EvaluateSignal = false;

									SetTroubleShootingInfo(new string[] { "fill valve defective or plugged",
									"double needle A defective or plugged",
									"Tube 5 defective or plugged",
									"tube between pressure reg. valve and electrolyte bottle defective or plugged",
									"sensor EMS#1 defective" });

									AbortTest(Resources.Strings.SysPressReachedSwitchOffPressDropFillNotOK, TESTSTATUS.Failed);
								}
							}
							else if (TimeAfterSwitch > dMaxTimeAllowed)
							{
								// Reached only when the minimum stays above the switch-off
								// pressure for longer than dMaxTimeAllowed; the rate measured so
								// far is recorded as failed.
								AddNamedValue(Resources.Strings.PressureDropRate,
									ConvertDoubleToString(dPressureDrop / TimeAfterSwitch), Resources.Strings.MbarPerSecond, false);

								_EvaluateSignal = false;

								SetTroubleShootingInfo(new string[] { "fill valve defective or plugged",
									"double needle A plugged",
									"Tube 5 plugged",
									"tube between pressure reg. valve and electrolyte bottle plugged",
									"sensor EMS#1 defective" });

								AbortTest(Resources.Strings.SysPressNotReachedSwitchOffWithinTime, TESTSTATUS.AbortedbySystem);
							}
						}
						break;
				}
			}
		}
		/// <summary>
		/// Runs at every step change: updates progress, clears _StableSystem, then prepares the
		/// step so the processors can judge it.
		/// </summary>
		void Procedure_NextStep()
		{
			CalculateAndSetTestProgress(false);

			_StableSystem = false;

			switch (Procedure.CurrentStepIndex)
			{
				case (int)ProcedureSteps.CheckVacuumOpenValve:
					// Step 0 drops both graphs and all step state, so the processors build new
					// graphs from the next packets.
					_SigColLevelSensing = null;
					_SigColSystemPressure = null;
					_LowerBoundIndex = 0;
					_StableSystem = false;
					_EvaluateSignal = false;

					// All later setup depends on system pressure being activated; on failure, the
					// reply's message becomes the abort reason.
					CommandReply oRespActPressure =
						ActivateSystemPressure(_ActivateSystemPressureTimeLimit);

					if (oRespActPressure.IsSucceeded)
					{
						if (!IsModuleTest)
						{
							if (CheckForTimeout(
								SendWaitEvent(CEModule, "vialhandler:loadvial 3,6," + _UsedVialsList["VialM"].VialPos, 40000, "15550")))
							{
								AbortTest(Resources.Strings.TimeoutLoadingReplenishVial, TESTSTATUS.AbortedbySystem);
								break;
							}
						}
						if (!DeactivateValves())
						{
							AbortTest(Resources.Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
						}
						SetTestInformation(Resources.Strings.SystemPressAndVacReady);

						// Restarts monitoring on signal 13, which IRPLevelSensing_OnSignalData
						// routes to the level sensing processor.
						Instrument.OpenChannel(CEModule, "RDSIGMON");
						Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
						Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 13");
						Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
						Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");

						// The graph was just cleared, so the start index is normally 0; evaluation
						// is armed only after it is set.
						if (_SigColLevelSensing == null)
						{
							_LowerBoundIndex = 0;
						}
						else
						{
							_LowerBoundIndex = _SigColLevelSensing.SIGNALS[0].GetSignalDataY().Length - 1;
						}
						_EvaluateSignal = true;
					}
					else
					{
						AbortTest(oRespActPressure.Message, TESTSTATUS.AbortedbySystem);
					}

					break;

				case (int)ProcedureSteps.CheckVacuumClosedValve:

					// Switches valve 5 on and starts the window at the last stored level sensing
					// sample; this reads _SigColLevelSensing directly, so step 0 must already have
					// received packets.
					Instrument.SendCommand(CEModule, "VALVE:SWITCH 5,1");
					_LowerBoundIndex = _SigColLevelSensing.SIGNALS[0].GetSignalDataY().Length - 1;
					_EvaluateSignal = true;
					break;

				case (int)ProcedureSteps.CheckFillValve:

					// Switches monitoring to signal 11, so packets now reach the pressure
					// processor. If the valves cannot be deactivated the test aborts. Otherwise
					// the window starts at the latest pressure sample, or at 0 if no pressure
					// graph exists.
					Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 11");
					Instrument.SendCommand(CEModule, "PRSC 2");

					if (!DeactivateValves())
					{
						AbortTest(Resources.Strings.TimeoutDeactivateValves, TESTSTATUS.AbortedbySystem);
					}
					else if (_SigColSystemPressure == null)
					{
						_LowerBoundIndex = 0;
					}
					else
					{
						_LowerBoundIndex = _SigColSystemPressure.SIGNALS[0].GetSignalDataY().Length - 1;
					}

					_EvaluateSignal = true;
					break;
			}
		}
	}
}
