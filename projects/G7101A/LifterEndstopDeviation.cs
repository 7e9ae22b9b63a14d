/*
 * Measures how repeatably each lifter reaches its lower end stop by driving it up and down and
 * collecting the encoder position reported at the end of each downward move. Procedure_NextStep
 * opens the trace and raw data channels in step 0. For each lifter step it positions the tray,
 * selects that lifter's signal output and starts an upward move. Packets of encoder signal 4001
 * fill the step's graph and, once a move has ended and the signal is stable, start the next move
 * in the opposite direction. Trace replies mark moves as ended and collect the downward positions,
 * and once enough are in, the spread is judged and the procedure advances or aborts.
 */
using System;
using System.Collections.Generic;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Xml;

namespace G7101A
{
	public class LifterEndstopDeviation : G7101AFinalTestBaseClass
	{
		SIGNALCOLLECTION _SigColInletLifterEncoderPos;
		SIGNALCOLLECTION _SigColOutletLifterEncoderPos;
		SIGNALCOLLECTION _SigColReplenishLifterEncoderPos;
		/// <summary>
		/// Refers to whichever of the three lifter graphs belongs to the current step; new packets
		/// are appended to it.
		/// </summary>
		SIGNALCOLLECTION _SigColCurrentStep;
		/// <summary>
		/// When true, only the outlet lifter is exercised: the inlet step drives lifter 2, and the
		/// inlet and replenish lifters are not lowered at the end.
		/// </summary>
		bool _SingleLifterOnlyTest = false;
		bool _EvaluateSignal;
		/// <summary>
		/// Direction of the last commanded move; decides whether an end of move is recorded and
		/// which direction comes next.
		/// </summary>
		bool _CurrentMoveIsUpwards;
		/// <summary>
		/// Set by an end-of-move trace reply and cleared whenever a new move is commanded, so the
		/// signal handler starts one move per finished move.
		/// </summary>
		bool _LifterMoveFinished;
		/// <summary>
		/// Encoder positions at the end of each downward move in the current step; cleared after
		/// evaluation and in step 0.
		/// </summary>
		List<double> _EndStopEncoderPos;

		/// <summary>
		/// Values are compared with Procedure.CurrentStepIndex.
		/// </summary>
		private enum ProcedureSteps
		{
			InitializeTest = 0,
			InletLifterEndStopDeviation = 1,
			OutletLifterEndStopDeviation = 2,
			ReplenishLifterEndStopDeviation = 3,

		}

		public LifterEndstopDeviation()
			: base()
		{
			IsTest = true;

			TestAutomation.Finished += new System.EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
			OnData += new EventHandler<ComponentDataEventArgs>(LifterEndstopDeviation_OnData);
			OnSignalData += new System.EventHandler<ComponentDataEventArgs>(LifterEndstopDeviation_OnSignalData);

			Automation.Initializing += new EventHandler(Automation_Initializing);

			_EndStopEncoderPos = new List<double>();
		}

		/// <summary>
		/// Reads SingleLifterOnlyTest with spaces removed and case ignored, so "y es" or "Yes"
		/// enables it and any other value leaves it off.
		/// </summary>
		private void Automation_Initializing(object sender, EventArgs e)
		{
			Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
			if (Values != null && Values["SingleLifterOnlyTest"] != null)
			{
				if (Values["SingleLifterOnlyTest"].VALUEVAL.Replace(" ", "").ToUpper() == "YES")
					_SingleLifterOnlyTest = true;
			}
		}

		protected override void Start()
		{

		}

		/// <summary>
		/// Stops monitoring and sends clear * all on the trace channel. It then lowers the outlet
		/// lifter and, unless only one lifter is tested, the inlet and replenish lifters before the
		/// vial handler init call. The trace channel is closed last.
		/// </summary>
		private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
		{
			Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
			Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
			Instrument.CloseChannel(CEModule, "RDSIGMON");

			Instrument.SendCommandEx(CEModule, "clear * all", "TR");
			MoveLifterDown(2);
			if (!_SingleLifterOnlyTest)
			{
				MoveLifterDown(1);
				MoveLifterDown(3);
				Instrument.SendCommandEx(CEModule, "call DeviceVialHandlerInit", "TR");
			}
			Instrument.CloseChannel(CEModule, "TR");

			CalculateAndSetTestProgress(true);
		}

		/// <summary>
		/// Handles trace replies only while running and armed. Every end-of-move reply marks the
		/// move finished, but only downward moves add their encoder position.
		/// </summary>
		private void LifterEndstopDeviation_OnData(object sender, ComponentDataEventArgs e)
		{
			LCUnparsedStringData SigData = e.Data as LCUnparsedStringData;
			if (TestAutomation.IsRunning && SigData.ChannelName.ToUpper() == "TR")
			{
				if (!_EvaluateSignal) return;
				lock (_LockFinishTest)
				{
					TraceReply oReply = this.EvaluateTraceData(SigData);
					if (oReply.IsEndOfMoveReply)
					{
						_LifterMoveFinished = true;
						if (!_CurrentMoveIsUpwards)
						{
							_EndStopEncoderPos.Add(oReply.EndOfMoveEncoderPosition);
							// Waits for five positions more than NoOfEndStopMoves and discards the
							// first five. E.g. with 10, evaluation happens at the 15th downward
							// end and keeps positions 6 to 15; if these span 1000 to 1012, the
							// deviation is 12 steps.
							if (_EndStopEncoderPos.Count >= (5 + ConvertStringToDouble(Values["NoOfEndStopMoves"].VALUEVAL)))
							{
								// Disarmed first, so replies and packets arriving during the
								// verdict neither add positions nor start moves.
								_EvaluateSignal = false;
								_EndStopEncoderPos.RemoveRange(0, 5);
								double[] EncoderPosArr = new double[_EndStopEncoderPos.Count];
								EncoderPosArr = _EndStopEncoderPos.ToArray();
								_EndStopEncoderPos.Clear();

								double MinEncoderPos = Agilent.LabDeviceToolkit.Analysis.Math.MinArray(EncoderPosArr);
								double MaxEncoderPos = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(EncoderPosArr);
								// The spread is truncated to an int before it is compared with the
								// limit range.
								int EncoderDeviation = (int)(MaxEncoderPos - MinEncoderPos);

								string TroubleShootName = "";
								// The step decides the name the result is stored under; in any
								// other step the collected positions are dropped without a
								// verdict.
								if (Procedure.CurrentStepIndex == (int)ProcedureSteps.InletLifterEndStopDeviation)
									TroubleShootName = "EndStopDeviationInletLifter";
								else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.OutletLifterEndStopDeviation)
									TroubleShootName = "EndStopDeviationOutletLifter";
								else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.ReplenishLifterEndStopDeviation)
									TroubleShootName = "EndStopDeviationReplenishLifter";
								else
									return;

								lock (this)
								{
									// A CompareTo result of 0 counts as within the limit; a pass
									// advances to the next lifter step and a failure aborts.
									if (Limits.GetLimitRange("EndStopPosDeviation").CompareTo(EncoderDeviation) == 0)
									{
										SetTestInformation(Resources.Strings.EncoderDevWithinLimit);
										AddNamedValue(Resources.Strings.EncoderEndStopDeviation, ConvertDoubleToString(EncoderDeviation), Resources.Strings.EncoderSteps,
											true, TroubleShootName, Limits.GetLimitRange("EndStopPosDeviation"));

										Procedure.PerformNextStep();
									}
									else
									{
										AddNamedValue(Resources.Strings.EncoderEndStopDeviation, ConvertDoubleToString(EncoderDeviation), Resources.Strings.EncoderSteps,
										false, TroubleShootName, Limits.GetLimitRange("EndStopPosDeviation"));

										AbortTest(Resources.Strings.EncoderDevNotWithinLimit, TESTSTATUS.Failed);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Handles only signal 4001 while armed and running. Each packet is stored, and after a
		/// finished move the lifter is sent the opposite way once the encoder signal is stable
		/// (arguments 5 and 100). This keeps the up/down cycle going until the trace handler
		/// disarms it.
		/// </summary>
		private void LifterEndstopDeviation_OnSignalData(object sender, ComponentDataEventArgs e)
		{
			LCSignalData SigData = e.Data as LCSignalData;
			if (SigData.SignalID != 4001 ||
				!_EvaluateSignal)
				return;

			if (!TestAutomation.IsRunning) return;

			lock (_LockFinishTest)
			{
				this.AddDataToSignalCollection(SigData);
				if (_LifterMoveFinished)
				{
					if (this.CheckStableValue(_SigColCurrentStep.SIGNALS[0].GetSignalDataY(), 5, 100))
					{
						// Lifter number: 1 inlet, 2 outlet, 3 replenish, and the inlet step uses 2
						// in single-lifter mode. Outside these steps it stays 0, and the move
						// methods then send nothing.
						int iLifter = 0;
						switch (Procedure.CurrentStepIndex)
						{
							case (int)ProcedureSteps.InletLifterEndStopDeviation:
								iLifter = _SingleLifterOnlyTest ? 2 : 1 ;
								break;
							case (int)ProcedureSteps.OutletLifterEndStopDeviation:
								iLifter = 2;
								break;
							case (int)ProcedureSteps.ReplenishLifterEndStopDeviation:
								iLifter = 3;
								break;
						}
						if (_CurrentMoveIsUpwards)
						{
							MoveLifterDown(iLifter);
						}
						else
						{
							MoveLifterUp(iLifter);
						}
					}
				}
			}
		}
		/// <summary>
		/// Sets labels and adds the single encoder signal. If no X step exists yet, it replaces the
		/// packet's Scale by its reciprocal and sets the X step from Interval converted from ms to
		/// s.
		/// </summary>
		private void ConfigCurrentStepSigCol(LCSignalData data)
		{
			if (_SigColCurrentStep == null) return;

			double dInterval = data.Interval;
			_SigColCurrentStep.X_LABEL = Resources.Strings.TimeInSeconds;
			_SigColCurrentStep.Y_LABEL = Resources.Strings.EncoderSteps;
			_SigColCurrentStep.AddSignal(Resources.Strings.EncoderSignalName, System.Drawing.Color.Blue);
			if (!_SigColCurrentStep.SIGNALS[0].X_STEPSpecified)
			{
				bool bDataIsAscending = true;
				if (bDataIsAscending)
				{
					data.Scale = 1 / data.Scale;
				}
				_SigColCurrentStep.SIGNALS[0].SET_XSTEP(0, dInterval / 1000.0);
			}

		}

    /// <summary>
    /// The first packet of each lifter step creates that step's graph, makes it current and
    /// configures it without storing the packet's points; later packets are appended to the current
    /// graph.
    /// </summary>
    private void AddDataToSignalCollection(LCSignalData data)
    {
       if (!TestAutomation.IsRunning) return;

       switch (Procedure.CurrentStepIndex)
			 {
				 case (int)ProcedureSteps.InletLifterEndStopDeviation:
					 if (_SigColInletLifterEncoderPos == null)
					 {
						 _SigColInletLifterEncoderPos = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.InletLifterEncoder);
						 _SigColCurrentStep = _SigColInletLifterEncoderPos;
						 this.ConfigCurrentStepSigCol(data);
						 return;
					 }
					 break;
				 case (int)ProcedureSteps.OutletLifterEndStopDeviation:
					 if (_SigColOutletLifterEncoderPos == null)
					 {
						 _SigColOutletLifterEncoderPos = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.OutletLifterEncoder);
						 _SigColCurrentStep = _SigColOutletLifterEncoderPos;
						 this.ConfigCurrentStepSigCol(data);
						 return;
					 }
					 break;
				 case (int)ProcedureSteps.ReplenishLifterEndStopDeviation:
					 if (_SigColReplenishLifterEncoderPos == null)
					 {
						 _SigColReplenishLifterEncoderPos = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.ReplenishLifterEncoder);
						 _SigColCurrentStep = _SigColReplenishLifterEncoderPos;
						 this.ConfigCurrentStepSigCol(data);
						 return;
					 }
					 break;
			 }

			 _SigColCurrentStep.SIGNALS[0].AddDataPointsY(data.ScaledDataPoints);
	  }
	  /// <summary>
	  /// Moves the specified lifter up without waiting for command finish.
	  /// </summary>
	  /// <param name="Lifter">1=Inlet, 2=Outlet, 3=Remplenish.</param>
	  private void MoveLifterUp(int Lifter)
		{
			// Flags change before the lifter number is checked, so an unknown number clears
			// _LifterMoveFinished without sending any move.
			_CurrentMoveIsUpwards = true;
			_LifterMoveFinished = false;
			string sLifter = "";
			if (1 == Lifter)
				sLifter = "Inlet";
			else if (2 == Lifter)
				sLifter = "Outlet";
			else if (3 == Lifter)
				sLifter = "Replenish";
			else
				return;

			// Sent on the trace channel, so the end of this move arrives as a reply handled by
			// LifterEndstopDeviation_OnData.
			Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"" + sLifter + "\",-20000,0,1,60,80,0)", "TR");
		}
		/// <summary>
		/// Moves the specified lifter down without waiting for command finish.
		/// </summary>
		/// <param name="Lifter">1=Inlet, 2=Outlet, 3=Remplenish.</param>
		private void MoveLifterDown(int Lifter)
		{
			// Mirrors MoveLifterUp in the other direction; the end of this move is the one whose
			// encoder position is recorded.
			_CurrentMoveIsUpwards = false;
			_LifterMoveFinished = false;
			string sLifter = "";
			if (1 == Lifter)
				sLifter = "Inlet";
			else if (2 == Lifter)
				sLifter = "Outlet";
			else if (3 == Lifter)
				sLifter = "Replenish";
			else
				return;

			Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"" + sLifter + "\",30000,0,1,60,70,0)", "TR");
		}
		/// <summary>
		/// Step 0 resets state, sets up monitoring and trace settings, then advances straight to
		/// the first lifter step. Each lifter step positions the tray, routes that lifter's encoder
		/// to the signal output, arms evaluation and starts with an upward move.
		/// </summary>
		private void Procedure_NextStep()
		{
			CalculateAndSetTestProgress(false);

			switch (Procedure.CurrentStepIndex)
			{
				case (int)ProcedureSteps.InitializeTest:

					// Clearing the graphs lets AddDataToSignalCollection create new ones on a
					// rerun.
					_SigColInletLifterEncoderPos = null;
					_SigColOutletLifterEncoderPos = null;
					_SigColReplenishLifterEncoderPos = null;
					_SigColCurrentStep = null;
					_EndStopEncoderPos.Clear();
					_LifterMoveFinished = false;

					if (!Instrument.OpenChannel(CEModule, "TR"))
					{
						AbortTest(Resources.Strings.UnableOpenTraceChannel, TESTSTATUS.AbortedbySystem);
					}
					else if (!Instrument.OpenChannel(CEModule, "RDSIGMON"))
					{
						AbortTest(Resources.Strings.UnableOpenRawDataChannel, TESTSTATUS.AbortedbySystem);
					}
					else
					{
						// Kept disarmed during setup so no moves start before a lifter step
						// begins.
						_EvaluateSignal = false;

						Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
						Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 4001");
						Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
						Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");
						Instrument.SendCommandEx(CEModule, "clear * all", "TR");
						Instrument.SendCommandEx(CEModule, "set ClosedLoopEndOfMove stream", "TR");

						Procedure.PerformNextStep();
					}
					break;
				case (int)ProcedureSteps.InletLifterEndStopDeviation:
					// move tray in position
					if (!_SingleLifterOnlyTest)
					{
						// In single-lifter mode the tray move is skipped and the outlet output is
						// chosen instead; a tray timeout aborts before any move starts.
						if (CheckForTimeout(SendWaitEvent(CEModule, "tray:movevial 1,50", 15000, "15510")))
						{
							AbortTest(Resources.Strings.TimeoutMovingTray, TESTSTATUS.AbortedbySystem);
							break;
						}
						Instrument.SendCommandEx(CEModule, "call ClosedLoopSetSigOut(\"Inlet\")", "TR");
					}
					else
					{
						Instrument.SendCommandEx(CEModule, "call ClosedLoopSetSigOut(\"Outlet\")", "TR");
					}
					_EvaluateSignal = true;
					MoveLifterUp(_SingleLifterOnlyTest ? 2 : 1);
					break;
				case (int)ProcedureSteps.OutletLifterEndStopDeviation:
					if (CheckForTimeout(SendWaitEvent(CEModule, "tray:movevial 2,50", 15000, "15510")))
					{
						AbortTest(Resources.Strings.TimeoutMovingTray, TESTSTATUS.AbortedbySystem);
					}
					else
					{
						Instrument.SendCommandEx(CEModule, "call ClosedLoopSetSigOut(\"Outlet\")", "TR");
						_EvaluateSignal = true;
						MoveLifterUp(2);
					}
					break;
				case (int)ProcedureSteps.ReplenishLifterEndStopDeviation:
					if (CheckForTimeout(SendWaitEvent(CEModule, "tray:movevial 3,50", 15000, "15510")))
					{
						AbortTest(Resources.Strings.TimeoutMovingTray, TESTSTATUS.AbortedbySystem);
					}
					else
					{
						Instrument.SendCommandEx(CEModule, "call ClosedLoopSetSigOut(\"Replenish\")", "TR");
						_EvaluateSignal = true;
						MoveLifterUp(3);
					}
					break;
			}
	  }
	}

}
