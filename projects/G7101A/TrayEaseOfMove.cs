/*
 * Checks how freely the tray moves. In each direction it sends a move with the TrayCurrentOff
 * current and then one with the TrayCurrentOn current, and compares the encoder position after
 * each move with the position before it. Procedure_NextStep starts each step with a zero-length
 * move. Its end-of-move trace gives the start position, which TrayEaseOfMove_OnData stores before
 * sending the real move. At the next end of move, OnData calls EvaluateTrayMove, which records the
 * result and advances or aborts. The two fields these methods share are reset by
 * Procedure_NextStep at the start of every step.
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
  /// Performs tray ease of move test moving the tray with controlled current, measure 
  /// encoder values and check move deviation
  /// </summary>
  public class TrayEaseOfMove : G7101AFinalTestBaseClass
    {
        /// <summary>
        /// Handles test initialization
        /// Resets all values to get a new measurement and connects all self defined procedure steps with
        /// the procedure automation
        /// </summary>
        public TrayEaseOfMove()
        {
            IsTest = true;

            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            Automation.Initializing += new EventHandler(Automation_Initializing);

            // Streamed end-of-move traces arrive through this subscription and drive every move
            // after a step's first.
            OnData += new EventHandler<ComponentDataEventArgs>(TrayEaseOfMove_OnData);
        }

        /// <summary>
        /// Prepares the connection to the procedure automation
        /// </summary>
        /// <param name="sender">the sending object</param>
        /// <param name="e">empty event parameters</param>
        private void Automation_Initializing(object sender, EventArgs e)
        {
            // Links each procedure step to Procedure_NextStep, which sends the zero-length move
            // that opens the step.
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
            // Cleanup after the test ends: the trace is cleared and the vial handler is
            // reinitialized over TR, so both commands come before the channel is closed.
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
        void TrayEaseOfMove_OnData(object sender, ComponentDataEventArgs e)
        {
            LCUnparsedStringData LCUnparsedData = e.Data as LCUnparsedStringData;

            // Replies from channels other than TR, or received while the test is not running, are
            // ignored.
            if (!TestAutomation.IsRunning || LCUnparsedData.ChannelName.ToUpper() != "TR")
                return;
            // Holding _LockFinishTest means one reply at a time updates the start-position fields
            // or advances the procedure.
            lock (_LockFinishTest)
            {
                TraceReply LCTrace = EvaluateTraceData(LCUnparsedData);

                // Only end-of-move replies matter here. Any other trace line returns at once.
                if (!LCTrace.IsEndOfMoveReply)
                    return;
                switch (Procedure.CurrentStepIndex)
                {
                    // The first end of move in a step comes from the zero-length move, so its
                    // position is stored as the start. The flag is then cleared and the real move
                    // is sent with TrayCurrentOff. The next end of move is evaluated with MustMove
                    // false.
                    case (int)ProcedureSteps.MoveLowCurClockwise:
                        if (_GetStartEncoderValue)
                        {
                            _ActStartEncoderValue = LCTrace.EndOfMoveEncoderPosition;
                            _GetStartEncoderValue = false;
                            Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\","
                                + Values["EncoderStepsToMove"].VALUEVAL + ",0,1,2,"
                                + Values["TrayCurrentOff"].VALUEVAL + ",0)","TR");
                        }
                        else
                        {
                            EvaluateTrayMove(false, LCTrace.EndOfMoveEncoderPosition, ConvertStringToInteger(Values["EncoderStepsToMove"].VALUEVAL));
                        }
                        break;

                    // Same pattern with TrayCurrentOn. The end position is evaluated against the
                    // commanded target, with MustMove true.
                    case (int)ProcedureSteps.MoveHighCurClockwise:
                        if (_GetStartEncoderValue)
                        {
                            _ActStartEncoderValue = LCTrace.EndOfMoveEncoderPosition;
                            _GetStartEncoderValue = false;
                            Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\","
                                + Values["EncoderStepsToMove"].VALUEVAL + ",0,1,2,"
                                + Values["TrayCurrentOn"].VALUEVAL + ",0)","TR");
                        }
                        else
                        {
                            EvaluateTrayMove(true, LCTrace.EndOfMoveEncoderPosition, ConvertStringToInteger(Values["EncoderStepsToMove"].VALUEVAL));
                        }
                        break;

                    // Counter-clockwise variant: the move text gets a "-" prefix, and the expected
                    // steps are negated to match.
                    case (int)ProcedureSteps.MoveLowCurCntClockwise:
                        if (_GetStartEncoderValue)
                        {
                            _ActStartEncoderValue = LCTrace.EndOfMoveEncoderPosition;
                            _GetStartEncoderValue = false;
                            Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",-"
                                + Values["EncoderStepsToMove"].VALUEVAL + ",0,1,2,"
                                + Values["TrayCurrentOff"].VALUEVAL + ",0)","TR");
                        }
                        else
                        {
                            EvaluateTrayMove(false, LCTrace.EndOfMoveEncoderPosition, ConvertStringToInteger(Values["EncoderStepsToMove"].VALUEVAL) * -1);
                        }
                        break;

                    case (int)ProcedureSteps.MoveHighCurCntClockwise:
                        if (_GetStartEncoderValue)
                        {
                            _ActStartEncoderValue = LCTrace.EndOfMoveEncoderPosition;
                            _GetStartEncoderValue = false;
                            Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",-"
                                + Values["EncoderStepsToMove"].VALUEVAL + ",0,1,2,"
                                + Values["TrayCurrentOn"].VALUEVAL + ",0)","TR");
                        }
                        else
                        {
                            EvaluateTrayMove(true, LCTrace.EndOfMoveEncoderPosition, ConvertStringToInteger(Values["EncoderStepsToMove"].VALUEVAL) * -1);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Helper Evaluates the tray deviation
        /// </summary>
        /// <param name="MustMove">true if Tray needs to move</param>
        /// <param name="EndEncoderValue">The measured encoder value</param>
        /// <param name="StepToMove">The needed steps</param>
        void EvaluateTrayMove(bool MustMove, int EndEncoderValue, int StepToMove)
        {
            // Low current: StepsDev is start minus end, the travelled distance with its sign
            // reversed, and it must lie in AllowedStepsLowCurrent. Example: start 2000 and end
            // 2004 give -4.
            if (!MustMove)
            {
                int StepsDev = _ActStartEncoderValue - EndEncoderValue;
                if (Limits.GetLimitRange("AllowedStepsLowCurrent").CompareTo(StepsDev) != 0)
                {
                    AddNamedValue(Strings.MovedEncoderSteps, ConvertDoubleToString(StepsDev), Strings.EncoderSteps, false, "MovedStepsLowCurrent", Limits.GetLimitRange("AllowedStepsLowCurrent"));
                    AbortTest(Strings.LowCurrentMoveNotOK, TESTSTATUS.AbortedbySystem);
                }
                else
                {
                    SetTestInformation(Strings.LowCurrentMoveOK);
                    AddNamedValue(Strings.MovedEncoderSteps, ConvertDoubleToString(StepsDev), Strings.EncoderSteps, true, "MovedStepsLowCurrent", Limits.GetLimitRange("AllowedStepsLowCurrent"));
                    Procedure.PerformNextStep();
                }
            }
            else
            {
                // High current: StepsDev is the shortfall from the target position. Example: start
                // 2000, StepToMove 500 and end 2490 give 10. Counter-clockwise, start 2000,
                // StepToMove -500 and end 1510 give -10.
                int StepsDev = (_ActStartEncoderValue + StepToMove) - EndEncoderValue;
                if (Limits.GetLimitRange("AllowedStepDeviationHighCurrent").CompareTo(StepsDev) == 0)
                {
                    SetTestInformation(Strings.HighCurrentMoveOK);
                    AddNamedValue(Strings.EncoderStepDeviation, ConvertDoubleToString(StepsDev), Strings.EncoderSteps, true, "StepDeviationHighCurrent", Limits.GetLimitRange("AllowedStepDeviationHighCurrent"));
                    Procedure.PerformNextStep();
                }
                else
                {
                    AddNamedValue(Strings.EncoderStepDeviation, ConvertDoubleToString(StepsDev), Strings.EncoderSteps, false, "StepDeviationHighCurrent", Limits.GetLimitRange("AllowedStepDeviationHighCurrent"));
                    AbortTest(Strings.HighCurrentMoveNotOK, TESTSTATUS.AbortedbySystem);
                }
            }
        }
        /// <summary>
        /// True from the start of a step until its first end-of-move reply. It tells OnData whether
        /// a reply gives the start position or ends the real move.
        /// </summary>
        private bool _GetStartEncoderValue;
        /// <summary>
        /// Encoder position reported when the step's zero-length move ended. It is the reference
        /// EvaluateTrayMove measures against.
        /// </summary>
        private int _ActStartEncoderValue;

        /// <summary>
        /// Values match Procedure.CurrentStepIndex: low then high current clockwise, then low then
        /// high current counter-clockwise.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize = 0,
            MoveLowCurClockwise,// Tray to the right, no current, expected movement defined by limits
            MoveHighCurClockwise,//tray to the right with current, expected deviation defined by limits
            MoveLowCurCntClockwise,
            MoveHighCurCntClockwise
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
                    // The TR trace channel carries the end-of-move replies OnData needs, so the
                    // test aborts if the channel cannot be opened.
                    if (!Instrument.OpenChannel(CEModule, "TR"))
                    {
                        AbortTest(Strings.UnableOpenTraceChannel, TESTSTATUS.Failed);
                    }
                    else
                    {
                        // Clears old traces and turns on streaming of end-of-move traces, which
                        // every step relies on.
                        Instrument.SendCommandEx(CEModule, "clear * all","TR");
                        Instrument.SendCommandEx(CEModule, "set ClosedLoopEndOfMove stream", "TR");
                        LCEventData state = Instrument.LookupStateMachine(CEModule, "VialHandler"); ;
                        // If the VialHandler state code is not 15091, the code waits up to 60000
                        // for event 15091 and then checks the state again. If it is still not
                        // 15091, the test aborts.
                        if (state.Code != "15091")
                        {
                            Instrument.WaitForEvent(CEModule, 60000, true, new string[] { "15091" });
                        }
                        state = Instrument.LookupStateMachine(CEModule, "VialHandler"); ;
                        if (state.Code != "15091")
                        {
                            AbortTest(Strings.TimeoutInitVialhandler, TESTSTATUS.Failed);
                        }
                        Procedure.PerformNextStep();
                    }
                    break;
                case (int)ProcedureSteps.MoveLowCurClockwise:
                    // Each step opens with a zero-length move, so the start position is read from
                    // that move's end-of-move reply rather than queried.
                    _GetStartEncoderValue = true;
                    Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",0,0,1,1,1,0)", "TR");
                    break;

                case (int)ProcedureSteps.MoveHighCurClockwise:
                    _GetStartEncoderValue = true;
                    Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",0,0,1,1,1,0)", "TR");
                    break;

                case (int)ProcedureSteps.MoveLowCurCntClockwise:
                    _GetStartEncoderValue = true;
                    Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",0,0,1,1,1,0)", "TR");
                    break;

                case (int)ProcedureSteps.MoveHighCurCntClockwise:
                    _GetStartEncoderValue = true;
                    Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"Tray\",0,0,1,1,1,0)", "TR");
                    break;
            }
        }
    }
}
