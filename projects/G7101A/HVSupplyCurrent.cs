/*
 * Runs a high-voltage supply current test as a three-step procedure. Initialize adds the result
 * signals, fills and downloads Cosy list 3901, starts an optional external multimeter, enables
 * signal monitoring and starts the analysis. MonitorData does nothing itself: the event handler
 * moves the procedure on when a G7150 module reports code 00111. EvaluateData checks the rise
 * time, fall time, mean and stability of the supply current, then the leak current, against the
 * limits. The two data handlers append samples only while _MonitorSignal is true, and they take
 * lock(this) around every write to a signal.
 */
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using G7101A.Resources;
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace G7101A
{
	public class HVSupplyCurrent : G7101AFinalTestBaseClass
	{
		/// <summary>
		/// Values must match the order of the procedure steps, because Procedure_NextStep and the
		/// event handler cast Procedure.CurrentStepIndex directly to this enum.
		/// </summary>
		private enum ProcedureSteps : int
		{
			Initialize = 0,
			MonitorData = 1,
			EvaluateData = 2,
		}

		private Agilent.LabDeviceToolkit.Xml.SIGNAL _privateData;
		private Agilent.LabDeviceToolkit.Xml.SIGNAL _ExternalData;
		private Agilent.LabDeviceToolkit.Xml.SIGNAL _LeakCurrent;
		/// <summary>
		/// Written into the $ParamNo placeholder of Cosy list 3901 during Initialize.
		/// </summary>
		private const string _CosyFinishEVParam = "3999";
		/// <summary>
		/// Gates both data handlers. Initialize sets it just before the analysis starts, and the
		/// 00111 event clears it, so only samples from that span reach the signals.
		/// </summary>
		private bool _MonitorSignal = false;
		/// <summary>
		/// Multiplier that turns a multimeter reading into amperes. It stays 0 until Initialize
		/// computes it from the resistance values.
		/// </summary>
		private double _MeasureFactor = 0;
		/// <summary>
		/// Stays null when no MultimeterPort value is configured; EvaluateData uses this to decide
		/// which signal to judge.
		/// </summary>
		private Multimeter _Multimeter = null;

		/// <summary>
		/// Procedure_NextStep is not attached here. It is hooked only when Automation raises
		/// Initializing.
		/// </summary>
		public HVSupplyCurrent()
		{
			this.IsTest = true;

			this.TestAutomation.Finished += new System.EventHandler<TestFinishEventArgs>(this.TestAutomation_Finished);
			this.Automation.Initializing += new System.EventHandler(this.Automation_Initializing);

			base.OnSignalData += new System.EventHandler<ComponentDataEventArgs>(HVSupplyCurrent_OnSignalData);
			base.OnEvent += new System.EventHandler<ComponentDataEventArgs>(this.HVSupplyCurrent_OnEvent);
		}

		/// <summary>
		/// Advances out of MonitorData when the G7150 module reports code 00111. Events from other
		/// modules, other codes, other steps, or a test that is not running are ignored.
		/// </summary>
		private void HVSupplyCurrent_OnEvent(object sender, ComponentDataEventArgs e)
		{
			LCEventData LCEvent = (e.Data as LCEventData);

			if (!this.TestAutomation.IsRunning)
				return;

			if ((Procedure.CurrentStepIndex == (int)ProcedureSteps.MonitorData && LCEvent.ModuleType.StartsWith("G7150")))
			{
				switch (LCEvent.Code)
				{
					case "00111":
						_MonitorSignal = false;
						// The flag is cleared and the multimeter stopped and closed before
						// advancing, so no new samples land in the signals while EvaluateData
						// reads them.
						if (_Multimeter != null)
						{
							_Multimeter.StopMeasurement();
							_Multimeter.CloseChannel();
						}
						Procedure.PerformNextStep();
						break;
				}
			}
		}

		private void Automation_Initializing(object sender, EventArgs e)
		{
			this.Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(this.Procedure_NextStep);
		}

		protected override void Start()
		{
		}

		/// <summary>
		/// Runs on every finish, including aborts. It releases the multimeter and the RDSIGMON
		/// channel that Initialize opened.
		/// </summary>
		private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
		{
			if (_Multimeter != null)
			{
				_Multimeter.CloseChannel();
				_Multimeter = null;
			}
			this.Instrument.CloseChannel(CEModule, "RDSIGMON");
			this.CalculateAndSetTestProgress(true);
		}

		private void Procedure_NextStep()
		{
			CalculateAndSetTestProgress(false);
			switch ((ProcedureSteps)this.Procedure.CurrentStepIndex)
			{
				#region Initialize
				case ProcedureSteps.Initialize:
					// Check Required Cassette

					if (!this.CheckRequiredCassette(AvailableCassettes.HVTestCassette))
					{
						// Lifters are unloaded before the user is asked to swap cassettes; if
						// unloading fails, the step ends here.
						if (!UnloadAllLifters())
							return;
						if (ShowMessageBox(Strings.PleaseInsertHighVoltageCassette, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.OkCancel) != DialogResult.OK)
						{
							AbortTest(Strings.AbortedByUserInstallationHighVoltageCassette, TESTSTATUS.NotSet);
							break;
						}
						SetInsertedCassette(AvailableCassettes.HVTestCassette);
						SetTestInformation(Strings.UserConfirmedInstallationOfCorrectCassette);
					}
					// Add Signals
					_LeakCurrent = null;
					// Fresh signals are added for every run. The data handlers write into these
					// fields, so they must exist before _MonitorSignal becomes true.
					_LeakCurrent = TestResult.SIGNALS.Add(Strings.LeakCurrent, System.Drawing.Color.Red);
					_LeakCurrent.Y_LABEL = Strings.CurrentInUA;
					_LeakCurrent.X_LABEL = Strings.TimeInSeconds;

					_privateData = null;
					_privateData = TestResult.SIGNALS.Add(Strings.InternalCurrent, System.Drawing.Color.Red);
					_privateData.Y_LABEL = Strings.CurrentInUA;
					_privateData.X_LABEL = Strings.TimeInSeconds;

					// Prepare Cosy

					SetVialInCosyList(3901, "$Inlet", _UsedVialsList["VialN"]);
					SetVialInCosyList(3901, "$Outlet", _UsedVialsList["VialO"]);

					// The placeholders are replaced before the list is downloaded, so the
					// instrument receives the configured current and time.
					ReplaceVarInCosyList(3901, "$Current", Values["TestCurrent"].VALUEVAL);
					ReplaceVarInCosyList(3901, "$Time", Values["TimeToTest"].VALUEVAL);
					ReplaceVarInCosyList(3901, "$ParamNo", _CosyFinishEVParam);

					Instrument.CosyLists[3901L].Download(CEModule);

					// Check for Exteranl Multimeter option
					if (Values["MultimeterPort"] != null)
					{
						// TestAutomation_Finished sets the field back to null, so each run
						// normally builds and subscribes a new instance here.
						if (_Multimeter == null)
						{
							if (Values["MultimeterType"].VALUEVAL == "34410A")
								_Multimeter = new Multimeter34410A(Values["MultimeterPort"].VALUEVAL);
							else if (Values["MultimeterType"].VALUEVAL == "34401A")
								_Multimeter = new Multimeter34401A(Values["MultimeterPort"].VALUEVAL);
							else
							{
								// An unsupported type aborts before any multimeter is created or
								// any signal is added for it.
								AbortTest("Invalid multimeter type specification in testset XML.", TESTSTATUS.AbortedbySystem);
								break;
							}
							_Multimeter.DataReceivedEvent += new Multimeter.DateReceivedEventHandler(Multimeter_DataReceivedEvent);
						}
						// Add signal for external multimeter measurements
						_ExternalData = null;
						_ExternalData = TestResult.SIGNALS.Add(Strings.ExternalCurrent, System.Drawing.Color.Red);
						_ExternalData.Y_LABEL = Strings.CurrentInUA;
						_ExternalData.X_LABEL = Strings.TimeInSeconds;

						// Claculate Factor between Parallel Resistance and Total Resistance
						double PCB = this.ConvertStringToDouble(this.Values["CassetteResistance"].VALUEVAL);
						double Rh = this.ConvertStringToDouble(this.Values["ProbeHighRes"].VALUEVAL);
						double Rl = this.ConvertStringToDouble(this.Values["ProbeLowRes"].VALUEVAL);

						// Example: PCB 200e6 with Rh 198e6 and Rl 2e6 gives RParallel 100e6 and a
						// factor of 200e6 / (2e6 * 100e6) = 1e-6. A 1 V reading, taken as the
						// voltage across Rl, then becomes 1e-6 A through the whole network.
						double RParallel = 1 / ((1 / PCB) + (1 / (Rh + Rl)));

						_MeasureFactor = (Rh + Rl) / (Rl *  RParallel);

						// Retries opening the channel until it succeeds; the only other way out is
						// the user pressing Cancel, which aborts the test.
						while (true)
						{
							if (!_Multimeter.OpenChannel(2000, Values["MultimeterType"].VALUEVAL))
							{
								if (ShowMessageBox("Please make sure the multimeter is switched on and press OK!", Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.OkCancel) == DialogResult.Cancel)
								{
									SetTroubleShootingInfo(
										new string[]{
											"Check if Multimeter is connected and switched on"
										});
									AbortTest(Strings.FailedToOpenChannelToMultimeter, TESTSTATUS.AbortedbySystem);
									return;
								}
							}
							else
							{
								break;
							}
						}
							
						// SCPI setup: DC voltage, 100 samples per trigger, integration over 1
						// power line cycle.
						if (!_Multimeter.ConfigInstrument(new string[]{
																	  "CONF:VOLT:DC",
																	  "Sample:COUNT 100",
																	  "VOLT:NPLCYCLES 1",
																  }))
						{
							SetTroubleShootingInfo(
								new string[]{
									"Check if Multimeter is connected and switched on"
								});
							AbortTest(Strings.FailedToConfigureTheInstrument, TESTSTATUS.AbortedbySystem);
							break;
						}

						// The argument becomes the multimeter's timer interval, so collected
						// readings are delivered about once every 1000 ms.
						if (!_Multimeter.StartMeasurement(1000))
						{
							SetTroubleShootingInfo(
								new string[]{
									"Check if Multimeter is connected and switched on"
								});
							AbortTest(Strings.FailedToStartMeasurement, TESTSTATUS.AbortedbySystem);
							break;
						}
					}
					// Monitoring is switched off, signal IDs 1 and 6 are selected, the time is
					// set, and monitoring is switched back on. The IDs match the ones the signal
					// handler sorts by.
					Instrument.OpenChannel(CEModule, "RDSIGMON");
					Instrument.SendCommand(CEModule, @"RAWD:SIGMON 0");
					Instrument.SendCommand(CEModule, @"RAWD:CSIGMON:SET 1,6");
					Instrument.SendCommand(CEModule, @"RAWD:SIGMON:TIME 10");
					Instrument.SendCommand(CEModule, @"RAWD:SIGMON 1");
					_MonitorSignal = true;

					Instrument.SendCommand(CEModule, @"CassetteTemperatureEnableAnalysis 1");
					// If the looked-up state is not already code 00109, waits up to 100000 for
					// that event before starting the analysis.
					LCEventData LCEvent = Instrument.LookupStateMachine(CEModule, @"Ready");
					if (LCEvent.Code != "00109")
					{
						if (!WaitEvent(CEModule, 100000, new string[] { "00109" }))
						{
							AbortTest(Strings.FailedToStartAnalysis, TESTSTATUS.AbortedbySystem);
							break;
						}
					}

					LCReplyData ReplyData = Instrument.SendCommand(CEModule, "STRS 3901");

					// Either a reply saying an analysis is running or a rejected command aborts
					// the test. Only an accepted start moves on to MonitorData.
					if (ReplyData.CodeDescription.Contains("Analysis already in progress") || !ReplyData.IsAcceptedCommand)
					{
						AbortTest(Strings.FailedToStartAnalysis, TESTSTATUS.AbortedbySystem);
						break;
					}
					else
						Procedure.PerformNextStep();
					break;
				#endregion

				#region MonitorData
				case ProcedureSteps.MonitorData:
					//After Finish Test Completed Event Procedure Automatically Jumps to Next StepS
					break;
				#endregion

				#region EvaluateData
				case ProcedureSteps.EvaluateData:
					if (_Multimeter != null)
					{
						// With && the leak current is only judged if the current signal passed.
						// Each Evaluate method aborts the test itself on failure, so no other
						// status is set here.
						if (EvaluateSignal(_ExternalData) && EvaluateLeakCurrent(_LeakCurrent, _privateData))
						{
							this.TestAutomation.Finish(TESTSTATUS.Passed);
							SetTestInformation(Strings.AllMonitoredValuesAreWithinTheLimits);
						}
					}
					else
					{
						if (EvaluateSignal(_privateData) && EvaluateLeakCurrent(_LeakCurrent, _privateData))
						{
							this.TestAutomation.Finish(TESTSTATUS.Passed);
							SetTestInformation(Strings.AllMonitoredValuesAreWithinTheLimits);
						}
					}
					break;
				#endregion
			}
		}

		/// <summary>
		/// Runs when the multimeter hands over a batch of readings, outside the procedure flow, so
		/// the signal is written under lock(this).
		/// </summary>
		private void Multimeter_DataReceivedEvent(object sender, Multimeter.DataReceivedEventArgs e)
		{
			if (!this.TestAutomation.IsRunning)
				return;

			if (!_MonitorSignal)
				return;

			lock (this)
			{
				if (!_ExternalData.X_STEPSpecified)
				{
					// The first batch fixes the x step. The interval arrives in milliseconds per
					// reading and is stored in seconds.
					_ExternalData.SET_XSTEP(0,e.Interval / 1000);
				}

				foreach (double Dp in e.Data)
				{
					// Volts times _MeasureFactor gives amperes, and times 1E6 gives µA.
					_ExternalData.AddDataPointY((Dp * _MeasureFactor)*1E6); // Convert to µA
				}
			}
		}

		private void HVSupplyCurrent_OnSignalData(object sender, ComponentDataEventArgs e)
		{
			if (!_MonitorSignal)
				return;

			if (!this.TestAutomation.IsRunning)
				return;

			LCSignalData data = e.Data as LCSignalData;

			// A scale above 1 is stored as its reciprocal before ScaledDataPoints is read; for
			// example, 1000 becomes 0.001.
			if (data.Scale > 1)
			{
				data.Scale = 1.0 / data.Scale;
			}

			lock (_LockFinishTest)
			{
				// IDs 1 and 6 are the same numbers sent with the CSIGMON:SET command. Samples with
				// any other ID are dropped.
				if (data.SignalID == 1) //Internal Leak Current (1)
				{
					lock (this)
					{
						if (!_privateData.X_STEPSpecified)
						{
							_privateData.SET_XSTEP(0, data.Interval / 1000);
						}
						_privateData.AddDataPointsY(data.ScaledDataPoints);
					}
				}
				else if (data.SignalID == 6) //Leak Current
				{
					lock (this)
					{
						if (!_LeakCurrent.X_STEPSpecified)
						{
							_LeakCurrent.SET_XSTEP(0, data.Interval / 1000);
						}
						_LeakCurrent.AddDataPointsY(data.ScaledDataPoints);
					}
				}
			}
		}


		/// <summary>
		/// Finds the samples where the signal crosses 10 % of TestCurrent and the lower
		/// AllowedCurrentRange limit, on the way up and on the way down. From these it checks the
		/// plateau length, the rise time, the fall time, the mean and the max-min spread. Every
		/// failure records a named value where one applies, aborts the test and returns false.
		/// </summary>
		private bool EvaluateSignal(SIGNAL SigToEvaluate)
		{
			//unit of signal is µA
			double TestCurrent = ConvertStringToDouble(Values["TestCurrent"].VALUEVAL);
			LIMITRANGE CurrRange = Limits.GetLimitRange("AllowedCurrentRange");
			LIMITRANGE CurrStab = Limits.GetLimitRange("AllowedCurrentStability");

			double LwrLmt10Per = TestCurrent * 0.1;
			double LwrLmtAlCu = CurrRange.LOWERLIMIT;
			double[] EvaluationData = SigToEvaluate.GetSignalDataY();

			int i, StartIndexLow = -1, StartIndexHigh = -1, StopIndexHigh = -1, StopIndexLow = -1;
			// Number of samples trimmed from each end of the plateau before the mean and stability
			// are taken; with 500 samples it is 50.
			int TenPercent = (int)(EvaluationData.Length * 0.10);


			// Forward scan: the first index where the previous sample is below a threshold and the
			// current one is at or above it, found separately for each threshold.
			for (i = 1; i < EvaluationData.GetLength(0); i++)//There can be no signal data with higher Value than 10% before the 10% limit is exeeded
			{
				if (StartIndexLow == -1 && EvaluationData[i] >= LwrLmt10Per && EvaluationData[i - 1] < LwrLmt10Per)
				{
					StartIndexLow = i;
				}
				if (StartIndexHigh == -1 && EvaluationData[i] >= LwrLmtAlCu && EvaluationData[i - 1] < LwrLmtAlCu)
				{
					StartIndexHigh = i;
				}
			}
			// Backward scan: the last index where the current sample is below a threshold and the
			// previous one is at or above it.
			for (i = EvaluationData.GetLength(0) - 1; i >= 1; i--)//There can be no signal data with higher Value than 10% before the 10% limit is exeeded,inverted
			{
				if (StopIndexLow == -1 && EvaluationData[i] < LwrLmt10Per && EvaluationData[i - 1] >= LwrLmt10Per)
				{
					StopIndexLow = i;
				}
				if (StopIndexHigh == -1 && EvaluationData[i] < LwrLmtAlCu && EvaluationData[i - 1] >= LwrLmtAlCu)
				{
					StopIndexHigh = i;
				}
			}

			System.Diagnostics.Debug.WriteLine("StartIndexLow:" + StartIndexLow.ToString());
			System.Diagnostics.Debug.WriteLine("StartIndexHigh:" + StartIndexHigh.ToString());
			System.Diagnostics.Debug.WriteLine("StopIndexLow:" + StopIndexLow.ToString());
			System.Diagnostics.Debug.WriteLine("StopIndexHigh:" + StopIndexHigh.ToString());

			if (StartIndexLow == -1 || StartIndexHigh == -1 || StopIndexHigh == -1 || StopIndexLow == -1)
			{
				// All four crossings are required. A signal that never reaches the range, or never
				// falls back out of it, ends here.
				AbortTest(Strings.AtLeastOneIndexCouldNotBeFound, TESTSTATUS.AbortedbySystem);
				return false;
			}
			// Check StopIndexHigh - StartIndexLow for len of signal. Check for aggre Signal term
			if (StopIndexHigh - StartIndexLow < ConvertStringToDouble(this.Values["TimeToTest"].VALUEVAL) / SigToEvaluate.X_STEP * 0.8)
			{ //if it is less the acc Signal term is not reached
				// Reached when StopIndexHigh - StartIndexLow is under 80 % of TimeToTest measured
				// in samples. For example, TimeToTest 60 with X_STEP 0.5 needs at least 96
				// samples.
				AbortTest(Strings.SignalRangeTooShort, TESTSTATUS.AbortedbySystem);
				return false;
			}
			// Calculate Rise time 
			// One more value is added, because it is not possible to see whether the the signal (accelerate signal) reaches its valid range on the start indix (10% limit)
			// It is alway the last index before the the sample is in its range, so one one will be added.
			double RiseTime = (StartIndexHigh - StartIndexLow) * SigToEvaluate.X_STEP + SigToEvaluate.X_STEP;
			// Example: StartIndexLow 10 and StartIndexHigh 14 with X_STEP 0.5 give (14 - 10) * 0.5
			// + 0.5 = 2.5 s. The fall time is counted the same way, from StopIndexHigh to
			// StopIndexLow.
			double FallTime = (StopIndexLow - StopIndexHigh) * SigToEvaluate.X_STEP + SigToEvaluate.X_STEP;

			LIMITRANGE AllRiseTi = Limits.GetLimitRange("MaxSwitchOnTime");
			// A nonzero CompareTo result is treated as outside the range; zero means inside.
			if (AllRiseTi.CompareTo(RiseTime) != 0)//the result is a double
			{
				AddNamedValue(Strings.CalculatedRiseTime, ConvertDoubleToString(RiseTime), Strings.Seconds, false);
				AbortTest(Strings.RiseTimeOutOfLimit, TESTSTATUS.Failed);
				return false;
			}
			AddNamedValue(Strings.CalculatedRiseTime, ConvertDoubleToString(RiseTime), Strings.Seconds, true);

			LIMITRANGE AllFallTi = Limits.GetLimitRange("MaxSwitchOffTime");
			if (AllFallTi.CompareTo(FallTime) != 0)//the result is a double
			{
				AddNamedValue(Strings.CalculatedFallTime, ConvertDoubleToString(FallTime), Strings.Seconds, false);
				AbortTest(Strings.FallTimeOutOfLimit, TESTSTATUS.Failed);
				return false;
			}
			AddNamedValue(Strings.CalculatedFallTime, ConvertDoubleToString(FallTime), Strings.Seconds, true);

			// Stable Value = every value in the range (taking the acceleration offset into account
			double[] EvaluationArrayPart = SubArray(EvaluationData, StartIndexHigh + TenPercent, StopIndexHigh - TenPercent);
			double Max = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(EvaluationArrayPart);
			double Min = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(EvaluationArrayPart);
			double Mean = Agilent.LabDeviceToolkit.Analysis.Math.Mean(EvaluationArrayPart);

			bool InLimitsMean = false;
			bool InLimitsRange = false;
			if (CurrRange.CompareTo(Mean) == 0)//because result of mean is a double
			{
				InLimitsMean = true;
			}

			if (CurrStab.CompareTo(Math.Abs(Max - Min)) == 0)
			{
				InLimitsRange = true;
			}

			AddNamedValue(Strings.MeasuredMeanCurrent, ConvertDoubleToString(Mean), Strings.CurrentInUA, InLimitsMean, "HVCurrentMeanVal", Limits.GetLimitRange("AllowedCurrentRange"));
			AddNamedValue(Strings.MeasuredCurrentStability, ConvertDoubleToString(Math.Abs(Max - Min)), Strings.CurrentInUA, InLimitsRange, "HVCurrentStabilityVal", Limits.GetLimitRange("AllowedCurrentStability"));

			// Both named values are recorded above before this check, so the report holds the mean
			// and the spread even when one of them fails.
			if (InLimitsMean&InLimitsRange)
			{
				SetTestInformation(Strings.CurrentInLimits);
				return true;
			}
			else
			{
				AbortTest(Strings.CurrentOutOfLimits, TESTSTATUS.Failed);
				return false;
			}
		}

		/// <summary>
		/// Takes the window where the second signal stays above 30 % of the lower
		/// AllowedCurrentRange limit and narrows it by 2.5 % of that signal's length at each end.
		/// It then requires the minimum and maximum of the leak signal inside that window to lie
		/// within MaxLeakCurrent.
		/// </summary>
		private bool EvaluateLeakCurrent(SIGNAL LeakCurrToEval, SIGNAL SigToGetInterval)
		{
			int i, StartIndexHigh = -1, StopIndexHigh = -1;
			double LeakCurLwrLmt = 0.3 * Limits.GetLimitRange("AllowedCurrentRange").LOWERLIMIT;
			double[] EvaluationData = SigToGetInterval.GetSignalDataY();
			int TwoPointFivePercent = (int)(EvaluationData.GetLength(0) * 0.025);

			for (i = 1; i < EvaluationData.GetLength(0); i++)
			{
				if (StartIndexHigh == -1 && EvaluationData[i] > LeakCurLwrLmt && EvaluationData[i - 1] < LeakCurLwrLmt)
				{
					// Example: with 400 samples the offset is 10, so a rise at index 50 starts the
					// window at 60 and a fall at index 350 ends it at 340.
					StartIndexHigh = i + TwoPointFivePercent;
				}
			}
			for (i = EvaluationData.GetLength(0) - 1; i >= 1; i--)
			{
				if (StopIndexHigh == -1 && EvaluationData[i] < LeakCurLwrLmt && EvaluationData[i - 1] > LeakCurLwrLmt)
				{
					StopIndexHigh = i - TwoPointFivePercent;
				}
			}

			System.Diagnostics.Debug.WriteLine("StartIndexHigh:" + StartIndexHigh.ToString());
			System.Diagnostics.Debug.WriteLine("StopIndexHigh:" + StopIndexHigh.ToString());

			if (StartIndexHigh == -1 || StopIndexHigh == -1)
			{
				AbortTest(Strings.AtLeastOneIndexCouldNotBeFound, TESTSTATUS.AbortedbySystem);
				return false;
			}

			// A high phase shorter than twice the offset yields a start at or past the stop, and
			// that aborts the test.
			if (StartIndexHigh >= StopIndexHigh)
			{
				AbortTest(Strings.LimitStartGreaterStopIndex, TESTSTATUS.AbortedbySystem);
				return false;
			}

			// The indices come from the second signal but are applied to the leak samples.
			double MaxLeakCurrSig = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(SubArray(LeakCurrToEval.GetSignalDataY(), StartIndexHigh, StopIndexHigh));
			double MinLeakCurrSig = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(SubArray(LeakCurrToEval.GetSignalDataY(), StartIndexHigh, StopIndexHigh));

			LIMITRANGE LimitLeakCurr = Limits.GetLimitRange("MaxLeakCurrent");
			double ArcingThreshold = this.ConvertStringToDouble(this.Values["ArcingThreshold"].VALUEVAL);
			bool LeakCurrMaxInLmts = false;
			bool LeakCurrMinInLmts = false;
			
			// Both extremes must lie within MaxLeakCurrent; the flag names are crossed relative to
			// the value each one checks.
			if (LimitLeakCurr.CompareTo(MinLeakCurrSig) == 0)
			{
				LeakCurrMaxInLmts = true;
			}
			if (LimitLeakCurr.CompareTo(MaxLeakCurrSig) == 0)
			{
				LeakCurrMinInLmts = true;
			}

			AddNamedValue(Strings.MeasuredMaximumLeakCurrent, ConvertDoubleToString(MaxLeakCurrSig), "uA", LeakCurrMinInLmts, "HVSupCurrMaxLeak", Limits.GetLimitRange("MaxLeakCurrent"));
			AddNamedValue(Strings.MeasuredMinimumLeakCurrent, ConvertDoubleToString(MinLeakCurrSig), "uA", LeakCurrMaxInLmts, "HVSupCurrMinLeak", Limits.GetLimitRange("MaxLeakCurrent"));
			
			if (LeakCurrMaxInLmts&LeakCurrMinInLmts)
			{
				SetTestInformation(Strings.LeakCurrentIsWithinTheLimit);
				return true;
			}
			else if(Math.Abs(MinLeakCurrSig)>ArcingThreshold || Math.Abs(MaxLeakCurrSig) > ArcingThreshold)
			{
				// When the leak current fails, a magnitude above ArcingThreshold at either extreme
				// is reported as arcing instead of an ordinary out-of-limit result.
				AbortTest(Strings.ArcingDetected, TESTSTATUS.Failed);
				return false;
			}

			AbortTest(Strings.LeakCurrentIsOutOfLimit, TESTSTATUS.Failed);
			return false;
		}
	}
}
