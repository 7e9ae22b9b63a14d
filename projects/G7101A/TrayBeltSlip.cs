/*
 * Measures tray belt slip by finding where the vial sensor fires before and after a commanded tray
 * move, once in each direction, and comparing the encoder distance between those points with the
 * commanded steps. Procedure_NextStep sends the moves that begin each step, and
 * TrayBeltSlip_OnData handles the streamed trace replies on the TR channel and advances the
 * procedure when a move ends. Each Start and Stop step sweeps the tray by 1200 steps one way and
 * back, so the sensor is passed. The midpoint of the first and last detection becomes _StartIndex
 * or _StopIndex. Both handlers share these fields and the direction flag, so the clockwise run
 * must complete before the counter-clockwise run reuses them.
 */
using System;
using System.Linq;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System.Windows.Forms;
using G7101A.Resources;

namespace G7101A
{
  /// <summary>
  /// Performs tray belt slip test
  /// </summary>
  public class TrayBeltSlip : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Timeout handed to SendWaitEvent when a vial is moved to a tray position before each run.
        /// </summary>
        private const int TIME_OUT_15000 = 15000;
        /// <summary>
        /// Timeout handed to WaitForEvent while the vial handler reinitializes in
        /// ReInitializeVialHandler.
        /// </summary>
        private const int ONE_HUNDRED_THOUSAND = 100000;
        /// <summary>
        /// Handles test initialization
        /// Resets all values to get a new measurement and connects all self defined procedure steps with
        /// the procedure automation
        /// </summary>
        public TrayBeltSlip()
        {
            IsTest = true;

            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);

            // Every streamed trace line reaches TrayBeltSlip_OnData through this subscription;
            // that handler decides when a step's moves are complete and calls PerformNextStep,
            // while Procedure_NextStep only starts the moves.
            OnData += new EventHandler<ComponentDataEventArgs>(TrayBeltSlip_OnData);
        }

        /// <summary>
        /// Prepares the connection to the procedure automation
        /// </summary>
        /// <param name="sender">the sending object</param>
        /// <param name="e">empty event parameters</param>
        private void Automation_Initializing(object sender, EventArgs e)
        {
            // Links each procedure step to Procedure_NextStep, which sends the first move of that
            // step.
            Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        /// <summary>
        /// Start method is not needed, all processing is done step by step
        /// </summary>
        protected override void Start()
        {

        }

        /// <summary>
        /// Clears the trace, reinitializes the vial handler, closes the trace channel and calculates the final progress
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Cleanup after the test ends: traces are cleared and the vial handler is
            // reinitialized over the TR channel, so both commands have to be sent before that
            // channel is closed.
            Instrument.SendCommandEx(CEModule, "clear * all","TR");
            Instrument.SendCommandEx(CEModule, "call DeviceVialHandlerInit","TR");
            Instrument.CloseChannel(CEModule, "TR");
            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Evaluates the trace information from the CE
        /// </summary>
        /// <param name="sender">the sending object</param>
        /// <param name="e">the event parameters contain the additional data</param>
        void TrayBeltSlip_OnData(object sender, ComponentDataEventArgs e)
        {
            LCUnparsedStringData LCUnparsedData = e.Data as LCUnparsedStringData;

            // Replies from any channel other than TR, and replies that arrive while the test is
            // not running, are ignored.
            if (!TestAutomation.IsRunning || LCUnparsedData.ChannelName.ToUpper() != "TR")
                return;
            // Each reply is evaluated while holding _LockFinishTest, so only one evaluation at a
            // time updates the detection fields and advances or ends the procedure.
            lock (_LockFinishTest)
            {
                TraceReply LCTrace = EvaluateTraceData(LCUnparsedData);
                switch (Procedure.CurrentStepIndex)
                {
                    // Start step: sensor hits during the sweep locate the start point. The first
                    // hit is kept in _ObjFirstDetectStart, and every later hit replaces
                    // _StartIndex with the midpoint of the first and the latest hit. Example:
                    // first hit at 1000 and last at 1100 give _StartIndex 1050. With only one hit,
                    // _StartIndex is not set in this step.
                    case (int)ProcedureSteps.BeltSlipClockwiseStart:
                        if (LCTrace.IsVialSensorReply)
                        {
                            if (!_ObjFirstDetectStart.IsValid)
                            {
                                _ObjFirstDetectStart.Value = LCTrace.VialSensorEncoderPosition;
                                _ObjFirstDetectStart.IsValid = true;
                            }
                            else
                            {
                                _StartIndex = (_ObjFirstDetectStart.Value + LCTrace.VialSensorEncoderPosition) / 2;
                            }
                        }
                        // The sweep starts with the -1200 leg, so the flag is false at its end and
                        // the +1200 return leg is sent; the next end of move finds the flag true,
                        // which ends the sweep and advances the procedure.
                        if (LCTrace.IsEndOfMoveReply)
                        {
                            if (_CurrentMoveIsClockwise == false)
                            {
                                //Repeat movement in other direction
                                _CurrentMoveIsClockwise = true;
                                Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",1200,0,1,2,10,1)", "TR");
                            }
                            else
                            {
                                Procedure.PerformNextStep();
                            }
                        }
                        break;
                    // The commanded move has finished, so the next step's sweep can begin.
                    case (int)ProcedureSteps.BeltSlipClockwiseMove:
                        if (LCTrace.IsEndOfMoveReply)
                        {
                            Procedure.PerformNextStep();
                        }
                        break;
                    // Same sweep as the start step, but the hits locate the stop point in
                    // _ObjFirstDetectStop and _StopIndex.
                    case (int)ProcedureSteps.BeltSlipClockwiseStop:
                        if (LCTrace.IsVialSensorReply)
                        {
                            if (!_ObjFirstDetectStop.IsValid)
                            {
                                _ObjFirstDetectStop.Value = LCTrace.VialSensorEncoderPosition;
                                _ObjFirstDetectStop.IsValid = true;
                            }
                            else
                            {
                                _StopIndex = (_ObjFirstDetectStop.Value + LCTrace.VialSensorEncoderPosition) / 2;
                            }
                        }
                        if (LCTrace.IsEndOfMoveReply)
                        {
                            if (_CurrentMoveIsClockwise == false)
                            {
                                //Repeat movement in other direction
                                _CurrentMoveIsClockwise = true;
                                Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",1200,0,1,2,10,1)", "TR");
                            }
                            else
                            {
                                Instrument.SendCommandEx(CEModule, "clear * all", "TR");
                                // Clockwise moves raise the encoder position, so the distance is
                                // stop minus start, and StepsDev is what is left after subtracting
                                // the commanded steps, truncated to int. Example: start 1050, stop
                                // 6060 and EncoderStepsToMove 5000 give Distance 5010 and StepsDev
                                // 10.
                                double Distance = _StopIndex - _StartIndex;
                                int StepsDev = (int)(Distance - ConvertStringToDouble(Values["EncoderStepsToMove"].VALUEVAL));
                                // A CompareTo result of 0 is treated as a pass for
                                // MaxRefPinCenterDeviation: the value is recorded as passed and
                                // the counter-clockwise run follows. Any other result records it
                                // as failed and aborts the test.
                                if (Limits.GetLimitRange("MaxRefPinCenterDeviation").CompareTo(StepsDev) == 0)
                                {
                                    SetTestInformation(Strings.RefPinPosDevClockwOK);
                                    AddNamedValue(Strings.ReferencePinPositionDeviation, ConvertDoubleToString(StepsDev), Strings.EncoderSteps, true, "TrayBeltSlipClockwiseStepDeviation", Limits.GetLimitRange("MaxRefPinCenterDeviation"));
                                    Procedure.PerformNextStep();
                                }
                                else
                                {
                                    AddNamedValue(Strings.ReferencePinPositionDeviation, ConvertDoubleToString(StepsDev), Strings.EncoderSteps, false, "TrayBeltSlipClockwiseStepDeviation", Limits.GetLimitRange("MaxRefPinCenterDeviation"));
                                    AbortTest(Strings.RefPinPosDevClockwNotOK, TESTSTATUS.AbortedbySystem);
                                }
                            }
                        }
                        break;
                    // Mirror of the clockwise start: this sweep begins with +1200, so the flag is
                    // true at the first end of move and the -1200 return leg is sent.
                    case (int)ProcedureSteps.BeltSlipCounterClockwiseStart:
                        if (LCTrace.IsVialSensorReply)
                        {
                            if (!_ObjFirstDetectStart.IsValid)
                            {
                                _ObjFirstDetectStart.Value = LCTrace.VialSensorEncoderPosition;
                                _ObjFirstDetectStart.IsValid = true;
                            }
                            else
                            {
                                _StartIndex = (_ObjFirstDetectStart.Value + LCTrace.VialSensorEncoderPosition) / 2;
                            }
                        }
                        if (LCTrace.IsEndOfMoveReply)
                        {
                            if (_CurrentMoveIsClockwise == true)
                            {
                                //Repeat movement in other direction
                                _CurrentMoveIsClockwise = false;
                                Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",-1200,0,1,2,10,1)", "TR");
                            }
                            else
                            {
                                Procedure.PerformNextStep();
                            }
                        }
                        break;
                    case (int)ProcedureSteps.BeltSlipCounterClockwiseMove:
                        if (LCTrace.IsEndOfMoveReply)
                        {
                            Procedure.PerformNextStep();
                        }
                        break;
                    // Stop sweep of the counter-clockwise run, filling _ObjFirstDetectStop and
                    // _StopIndex the same way.
                    case (int)ProcedureSteps.BeltSlipCounterClockwiseStop:
                        if (LCTrace.IsVialSensorReply)
                        {
                            if (!_ObjFirstDetectStop.IsValid)
                            {
                                _ObjFirstDetectStop.Value = LCTrace.VialSensorEncoderPosition;
                                _ObjFirstDetectStop.IsValid = true;
                            }
                            else
                            {
                                _StopIndex = (_ObjFirstDetectStop.Value + LCTrace.VialSensorEncoderPosition) / 2;
                            }
                        }
                        if (LCTrace.IsEndOfMoveReply)
                        {
                            if (_CurrentMoveIsClockwise == true)
                            {
                                //Repeat movement in other direction
                                _CurrentMoveIsClockwise = false;
                                Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",-1200,0,1,2,10,1)", "TR");
                            }
                            else
                            {
                                // Counter-clockwise moves lower the encoder position, so the
                                // distance is start minus stop. Example: start 9000, stop 3990 and
                                // EncoderStepsToMove 5000 give Distance 5010 and StepsDev 10.
                                double Distance = _StartIndex - _StopIndex;
                                int StepsDev = (int)(Distance - ConvertStringToDouble(Values["EncoderStepsToMove"].VALUEVAL));
                                if (Limits.GetLimitRange("MaxRefPinCenterDeviation").CompareTo(StepsDev) == 0)
                                {
                                    SetTestInformation(Strings.RefPinPosDevCounterClockwOK);
                                    AddNamedValue(Strings.ReferencePinPositionDeviation, ConvertDoubleToString(StepsDev), Strings.EncoderSteps, true, "TrayBeltSlipCounterClockwiseStepDeviation", Limits.GetLimitRange("MaxRefPinCenterDeviation"));
                                    // This is the last step, so a pass ends the test directly with
                                    // Done.
                                    TestAutomation.Finish(TESTSTATUS.Done);
                                }
                                else
                                {
                                    AddNamedValue(Strings.ReferencePinPositionDeviation, ConvertDoubleToString(StepsDev), Strings.EncoderSteps, false, "TrayBeltSlipCounterClockwiseStepDeviation", Limits.GetLimitRange("MaxRefPinCenterDeviation"));
                                    AbortTest(Strings.RefPinPosDevCounterClockwNotOK, TESTSTATUS.AbortedbySystem);
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Holds a detected encoder value and whether it has been set
        /// </summary>
        public class ValidValue
        {
            /// <summary>
            /// IsValid tells the first sensor hit of a sweep apart from later ones, and Value keeps
            /// that first hit's encoder position for the midpoint.
            /// </summary>
            public bool IsValid;
            public int Value;
        }

        private ValidValue _ObjFirstDetectStart;
        /// <summary>
        /// Midpoint of the first and last sensor hit in the start sweep. It is compared with
        /// _StopIndex after the commanded move.
        /// </summary>
        private double _StartIndex;
        private ValidValue _ObjFirstDetectStop;
        private double _StopIndex;
        /// <summary>
        /// Direction of the move last sent, true for positive step counts. At each end of move,
        /// OnData reads it to tell the first leg of a sweep from its return leg.
        /// </summary>
        private bool _CurrentMoveIsClockwise;

        /// <summary>
        /// Values match Procedure.CurrentStepIndex. Each direction has a Start sweep, the commanded
        /// Move, and a Stop sweep, in that order.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize = 0,
            BeltSlipClockwiseStart,
            BeltSlipClockwiseMove,
            BeltSlipClockwiseStop,
            BeltSlipCounterClockwiseStart,
            BeltSlipCounterClockwiseMove,
            BeltSlipCounterClockwiseStop,
        }

        /// <summary>
        /// Performs the next test procedure procedure step
        /// </summary>
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:
                        // Detection state is reset for the clockwise run, and the flag starts
                        // false.
                        _ObjFirstDetectStart = new ValidValue();
                        _ObjFirstDetectStart.IsValid = false;
                        _ObjFirstDetectStop = new ValidValue();
                        _ObjFirstDetectStop.IsValid = false;
                        _CurrentMoveIsClockwise = false;
                        // Without the TR trace channel no replies reach OnData, so the test
                        // aborts.
                        if (!Instrument.OpenChannel(CEModule, "TR"))
                        {
                            AbortTest(Strings.UnableOpenTraceChannel, TESTSTATUS.Failed);
                        }
                        else
                        {
                            // Tray positions 1, 2, 49 and 50 have to be emptied first. A false
                            // result from EmptyTrayPositions aborts the test as cancelled by the
                            // user.
                            if (EmptyTrayPositions(new int[] { 1, 2, 49, 50 }))
                            {
                                Procedure.PerformNextStep();
                            }
                            else
                            { AbortTest(Strings.EmptyTrayCancelled, TESTSTATUS.AbortedbyUser); }
                        }
                    break;

                case (int)ProcedureSteps.BeltSlipClockwiseStart:
                    // Vial 5 is moved to position 2 for the clockwise run. SendWaitEvent waits up
                    // to TIME_OUT_15000 for event 15510, and a timeout aborts the test.
                    if (CheckForTimeout(SendWaitEvent(CEModule, "tray:movevial 5,2", TIME_OUT_15000, new string[] { "15510" })))
                    {
                        AbortTest(Strings.TimeoutMovingTray, TESTSTATUS.Failed);
                    }
                    else
                    {
                        // Streaming the end-of-move and stepper traces on TR supplies the replies
                        // OnData evaluates. The flag is set false before the -1200 leg so that its
                        // end of move triggers the return leg.
                        Instrument.SendCommandEx(CEModule, "set ClosedLoopEndOfMove stream", "TR");
                        Instrument.SendCommandEx(CEModule, "set TrayClosedLoopStepper stream","TR");
                        _CurrentMoveIsClockwise = false;
                        Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",-1200,0,1,2,10,1)", "TR");
                    }
                    break;

                case (int)ProcedureSteps.BeltSlipClockwiseMove:
                    _CurrentMoveIsClockwise = true;
                    // EncoderStepsToMove is inserted into the command as text, and the same value
                    // is later subtracted from the measured distance.
                    Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\"," + Values["EncoderStepsToMove"].VALUEVAL + ",0,1,15,15,1)", "TR");
                    break;

                case (int)ProcedureSteps.BeltSlipClockwiseStop:
                    // The stop sweep starts with the -1200 leg, matching the flag check in OnData.
                    _CurrentMoveIsClockwise = false;
                    Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",-1200,0,1,2,10,1)", "TR");
                    break;

                case (int)ProcedureSteps.BeltSlipCounterClockwiseStart:
                    // Clearing IsValid makes the next hit a new first detection. _StartIndex and
                    // _StopIndex keep their clockwise values until a second hit overwrites them.
                    _ObjFirstDetectStart.IsValid = false;
                    _ObjFirstDetectStop.IsValid = false;
                    Instrument.SendCommandEx(CEModule, "clear * all","TR");
                    // A false result means ReInitializeVialHandler has already aborted the test,
                    // so nothing more is sent.
                    if (!ReInitializeVialHandler())
                        return;
                    // Vial 5 is moved to position 49 for the counter-clockwise run, with the same
                    // timeout and abort as the clockwise run.
                    if (CheckForTimeout(SendWaitEvent(CEModule, "tray:movevial 5,49", TIME_OUT_15000, new string[] { "15510" })))
                    {
                        AbortTest(Strings.TimeoutMovingTray, TESTSTATUS.Failed);
                    }
                    else
                    {
                        Instrument.SendCommandEx(CEModule, "set ClosedLoopEndOfMove stream", "TR");
                        Instrument.SendCommandEx(CEModule, "set TrayClosedLoopStepper stream", "TR");
                        // Flag true before the +1200 leg that begins this sweep.
                        _CurrentMoveIsClockwise = true;
                        Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",1200,0,1,2,10,1)", "TR");
                    }
                    break;

                case (int)ProcedureSteps.BeltSlipCounterClockwiseMove:
                    _CurrentMoveIsClockwise = false;
                    // The commanded move is made negative by putting "-" in front of the
                    // EncoderStepsToMove text.
                    Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",-" 
                     + Values["EncoderStepsToMove"].VALUEVAL + ",0,1,15,15,1)", "TR");
                    break;

                case (int)ProcedureSteps.BeltSlipCounterClockwiseStop:
                    // The stop sweep starts with +1200, so the flag is set true to match.
                    _CurrentMoveIsClockwise = true;
                    Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",1200,0,1,2,10,1)", "TR");
                    break;
            }
        }
        /// <summary>
        /// Reinitializes the vial handler, is needed when the collet has moved a vial before
        /// </summary>
        /// <returns>true if succeeded, false if not</returns>
        private bool ReInitializeVialHandler()
        {
            // TryCount starts at -1 and the abort happens only once it passes 1. Failures raise it
            // to 0, then 1, then 2, so the init command is sent at most three times.
            int TryCount = -1;
            while (true)
            {
                Instrument.SendCommandEx(CEModule, "call DeviceVialHandlerInit","TR");
                // Waits up to ONE_HUNDRED_THOUSAND for event 15091 or 15960. The wait result is
                // not used, and success is judged from the VialHandler state machine instead.
                Instrument.WaitForEvent(CEModule, ONE_HUNDRED_THOUSAND, false, new string[] { "15091", "15960" });
                LCEventData state = Instrument.LookupStateMachine(CEModule, "VialHandler");
                // Only state code 15091 counts as success. Any other code leads to a retry or,
                // after the third attempt, an abort.
                if (state.CodeNumber == 15091)
                {
                    return true;
                }
                else
                {
                    TryCount += 1;
                    if (TryCount > 1)
                    {
                        AbortTest(Strings.TimeoutInitVialhandler, TESTSTATUS.Failed);
                        return false;
                    }
                }
            }
        }
    }
}
