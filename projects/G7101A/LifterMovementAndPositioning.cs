/*
 * Runs a final test that drives the inlet, outlet and replenish lifters through closed-loop moves
 * and checks their travel range and motor current. Procedure_NextStep starts each step by
 * commanding a move over the trace channel. OnData reacts to end-of-move trace replies by
 * recording end positions or starting an evaluation. OnSignalData stores encoder and current
 * samples and starts the next up or down move once the lifter has settled. A range step measures
 * one lifter's seal position and end stop, and the move step after it reuses those positions to
 * window the current samples, so each move step depends on the range step before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Analysis;

namespace G7101A
{
    /// <summary>
    /// Two handlers share the state fields below: OnData for the trace channel and OnSignalData for
    /// raw signals. Both lock _LockFinishTest, so they never change the move state at the same
    /// time.
    /// </summary>
    public class LifterMovementAndPositioning : G7101AFinalTestBaseClass
    {
        #region Constants
        /// <summary>
        /// Members are cast to int and compared with Procedure.CurrentStepIndex throughout, so
        /// their order must match the order of steps in the procedure. Inserting or reordering a
        /// member shifts every one of those comparisons.
        /// </summary>
        private enum ProcedureSteps
        {
            /// <summary>
            /// This step initializes the test.
            /// </summary>
            InitializeTest,

            /// <summary>
            /// In this step the inlet lifter will move over it's defined range. The start and end positions will be detected due to a 
            /// stopping rate, so the only feedback is the encoder position at the start and end positions.
            /// </summary>
            InletLifterMoveRange,

            /// <summary>
            /// In this step the inlet lifter will move a defined number of times between the sealing pos and the end stop. The current when moving up and down will
            /// be evaluated to a defined mean. In addition the deviation from the mean will be evaluated.
            /// </summary>
            InletLifterMove,

            /// <summary>
            /// In this step the outlet lifter will move over it's defined range. The start and end positions will be detected due to a 
            /// stopping rate, so the only feedback is the encoder position at the start and end positions.
            /// </summary>
            OutletLifterMoveRange,

            /// <summary>
            /// In this step the outlet lifter will move a defined number of times between the sealing pos and the end stop. The current when moving up and down will
            /// be evaluated to a defined mean. In addition the deviation from the mean will be evaluated.
            /// </summary>
            OutletLifterMove,

            /// <summary>
            /// In this step the replenish lifter will move over it's defined range. The start and end positions will be detected due to a 
            /// stopping rate, so the only feedback is the encoder position at the start and end positions.
            /// </summary>
            ReplenishLifterMoveRange,

            /// <summary>
            /// In this step the replenish lifter will move a defined number of times between the sealing pos and the end stop. The current when moving up and down will
            /// be evaluated to a defined mean. In addition the deviation from the mean will be evaluated.
            /// </summary>
            ReplenishLifterMove
        }

        /// <summary>
        /// Display resolution of encoder steps
        /// </summary>
        private const int _EncoderStepDisplayScale = 1000;   
        #endregion

        #region Members
        /// <summary>
        /// Each per-lifter collection is created on the first signal frame of its move step. It
        /// stays null until then and is set back to null at InitializeTest.
        /// </summary>
        private SIGNALCOLLECTION _SigColInletLifterEncoderPos = null;
        private SIGNALCOLLECTION _SigColOutletLifterEncoderPos = null;
        private SIGNALCOLLECTION _SigColReplenishLifterEncoderPos = null;
        /// <summary>
        /// Points at the collection of the move step now running. Signal 0 holds the encoder
        /// position in thousands of steps and signal 1 holds the lifter current.
        /// </summary>
        private SIGNALCOLLECTION _SigColCurrentStep = null;        
        /// <summary>
        /// Gates both data handlers. It is set when a lifter step commands its first move, and
        /// cleared when a range step ends, when an evaluation fails, or when the required number of
        /// moves has passed.
        /// </summary>
        private bool _EvaluateSignal = false;
        /// <summary>
        /// Direction of the last commanded move. OnData reads it to tell whether an end reply marks
        /// the seal position (up) or the end stop (down), and OnSignalData reverses it for the next
        /// move.
        /// </summary>
        private bool _CurrentMoveIsUpwards = false;
        /// <summary>
        /// True from the moment a move is commanded until the trace channel reports its end;
        /// OnSignalData starts a new move only while this is false.
        /// </summary>
        private bool _LifterMoveInProgress = false;
        /// <summary>
        /// One shared instance: each range step overwrites both values, and the following move step
        /// derives its current-sampling windows from them.
        /// </summary>
        private LifterEndPositions _CurrentLifterEndPos;
        /// <summary>
        /// Counts completed down moves in the current step; every step change resets it to zero.
        /// </summary>
        private int _CurrentStepNoOfMoves = 0;
        /// <summary>
        /// When set, the inlet steps drive lifter 2 instead of lifter 1 and skip the tray move, and
        /// the finish handler moves only lifter 2 down.
        /// </summary>
        private bool _SingleLifterOnlyTest = false; 
        #endregion

        #region CTOR
        /// <summary>
        /// Handlers for finish, trace data, signal data and initialization are attached once per
        /// instance here; Procedure_NextStep itself is attached later, in Automation_Initializing.
        /// </summary>
        public LifterMovementAndPositioning()
        {
            IsTest = true;
            TestAutomation.Finished += new EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
            OnData += new EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(LifterMovementAndPositioning_OnData);
            OnSignalData += new EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(LifterMovementAndPositioning_OnSignalData);
            Automation.Initializing += new EventHandler(Automation_Initializing);
            // Created once and never replaced, so end positions from one range step persist until
            // the next range step overwrites them.
            _CurrentLifterEndPos = new LifterEndPositions();
        }
        #endregion


        #region Events
        private void Automation_Initializing(object sender, EventArgs e)
        {
            Procedure.Procedure_NextStep += Procedure_NextStep;
            if (Values != null && Values["SingleLifterOnlyTest"] != null)
            {
                // The option matches only after spaces are removed and case is ignored, so " yes "
                // enables it. Any other value, or a missing entry, leaves the field unchanged.
                if (Values["SingleLifterOnlyTest"].VALUEVAL.Replace(" ", "").ToUpper() == "YES") _SingleLifterOnlyTest = true;
            }
        } 
        #endregion

        #region Methods

        /// <summary>
        /// Only starts the progress timer; the lifter sequence itself is driven by
        /// Procedure_NextStep.
        /// </summary>
        protected override void Start()
        {
            StartTestProgressTimer(); 
        }

        private void TestAutomation_Finished(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
        {
            // Signal monitoring is stopped, its signal list removed and its channel closed before
            // the final lifter moves, so no signal frames arrive while they run.
            Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(CEModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(CEModule, "RDSIGMON");
            Instrument.SendCommandEx(CEModule, "clear * all", "TR");

            // These moves use the non-range stopping parameters. The outlet lifter is moved in
            // both modes because single-lifter mode also drives lifter 2.
            MoveLifterDown(2, false);    // Outlet
            if (!_SingleLifterOnlyTest)
            {
                MoveLifterDown(1, false);    // Inlet
                MoveLifterDown(3, false);    // Replenish
                // The vial handler init runs only when all three lifters were in use.
                Instrument.SendCommandEx(CEModule, "call DeviceVialHandlerInit", "TR");
            }
            // The trace channel is closed last because the lifter move and init commands above are
            // sent through it.
            Instrument.CloseChannel(CEModule, "TR");

            CalculateAndSetTestProgress(true);
        }

        /// <summary>
        /// Raises after a data frame was received on the interface
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LifterMovementAndPositioning_OnData(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            // Trace replies arrive as unparsed strings; only frames whose channel name is TR,
            // ignoring case, go further.
            LCUnparsedStringData data = e.Data as LCUnparsedStringData;

            if (!TestAutomation.IsRunning || data.ChannelName.ToUpper() != "TR")
                return;

            if (_EvaluateSignal == false)
                return;

            // Shares this lock with OnSignalData, so an end-of-move reply and a stable-signal
            // check never update the move flags at the same time.
            lock (_LockFinishTest)
            {
                // EvaluateTraceData parses the reply; only end-of-move replies carry the encoder
                // position used below.
                TraceReply traceReply = EvaluateTraceData(data);
                if (traceReply.IsEndOfMoveReply == true)
                {
                    // Clearing this lets OnSignalData start the next move once the encoder signal
                    // is stable again.
                    _LifterMoveInProgress = false;
                    // The count rises before the step switch, so the evaluation after the Nth down
                    // move already sees N. Example: with NoOfLifterMoves 3, the third down end
                    // sets the count to 3, and that evaluation can advance the step.
                    if (!_CurrentMoveIsUpwards) _CurrentStepNoOfMoves++;

                    switch (Procedure.CurrentStepIndex)
                    {
                        // Range sequence: the up move stops at the seal position, and its end
                        // immediately commands a down move to the end stop. The end of that down
                        // move closes the step.
                        case (int)ProcedureSteps.InletLifterMoveRange:
                            if (_CurrentMoveIsUpwards == true)
                            {
                                _CurrentLifterEndPos.SealPosEncoderValue = traceReply.EndOfMoveEncoderPosition;
                                // In single-lifter mode the inlet range step measures lifter 2.
                                MoveLifterDown(_SingleLifterOnlyTest ? 2 : 1, true);

                            }
                            else
                            {
                                // Turned off before evaluating so that no later frame in this step
                                // starts another move; EvaluateLifterMoveRange then either
                                // advances or aborts.
                                _EvaluateSignal = false;
                                _CurrentLifterEndPos.EndStopEncoderValue = traceReply.EndOfMoveEncoderPosition;
                                EvaluateLifterMoveRange(_CurrentLifterEndPos);
                            }
                            break;

                        case (int)ProcedureSteps.OutletLifterMoveRange:
                            if (_CurrentMoveIsUpwards == true)
                            {
                                _CurrentLifterEndPos.SealPosEncoderValue = traceReply.EndOfMoveEncoderPosition;
                                MoveLifterDown(2, true);
                            }
                            else
                            {
                                _EvaluateSignal = false;
                                _CurrentLifterEndPos.EndStopEncoderValue = traceReply.EndOfMoveEncoderPosition;
                                EvaluateLifterMoveRange(_CurrentLifterEndPos);
                            }
                            break;

                        case (int)ProcedureSteps.ReplenishLifterMoveRange:
                            if (_CurrentMoveIsUpwards == true)
                            {
                                _CurrentLifterEndPos.SealPosEncoderValue = traceReply.EndOfMoveEncoderPosition;
                                MoveLifterDown(3, true);
                            }
                            else
                            {
                                _EvaluateSignal = false;
                                _CurrentLifterEndPos.EndStopEncoderValue = traceReply.EndOfMoveEncoderPosition;
                                EvaluateLifterMoveRange(_CurrentLifterEndPos);
                            }
                            break;

                        // In move steps the direction reversals come from OnSignalData. Here, each
                        // down-move end evaluates every sample stored in the step so far, not just
                        // the last cycle.
                        case (int)ProcedureSteps.InletLifterMove:
                        case (int)ProcedureSteps.OutletLifterMove:
                        case (int)ProcedureSteps.ReplenishLifterMove:
                            // current and encoder position are analysed after each completed down move
                            if (_CurrentMoveIsUpwards == false)
                            {
                                EvaluateLifterMove(_SigColCurrentStep);
                            }
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Raises when signal data was received from device
        /// </summary>
        void LifterMovementAndPositioning_OnSignalData(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            LCSignalData data = e.Data as LCSignalData;

            // Only signal 4001 (encoder) and signal 4005 (current) are handled; these are the two
            // selected in InitializeTest with RAWD:CSIGMON:SET.
            if ((data.SignalID != 4001) && (data.SignalID != 4005))
                return;

            if (!TestAutomation.IsRunning)
                return;

            if (_EvaluateSignal == false)
                return;

            lock (_LockFinishTest)
            {
                AddDataToSignalCollection(data);

                // The next move starts only when no move is in progress and CheckStableValue
                // accepts the encoder series of the current collection, so each reversal waits
                // after the end-of-move reply. In range steps, OnData commands the down move
                // itself and sets the in-progress flag again under the same lock.
                if ((_LifterMoveInProgress == false) && CheckStableValue(_SigColCurrentStep.SIGNALS[0].GetSignalDataY(), 0d, 100))
                {
                    // Stays 0 for any step outside the lifter steps; MoveLifterUp and
                    // MoveLifterDown then send no command.
                    int lifterNumber = 0;

                    switch (Procedure.CurrentStepIndex)
                    {
                        case (int)ProcedureSteps.InletLifterMoveRange:
                            lifterNumber = _SingleLifterOnlyTest ? 2 : 1;
                            break;

                        case (int)ProcedureSteps.InletLifterMove:
                            lifterNumber = _SingleLifterOnlyTest ? 2 : 1;
                            break;
                        
                        case (int)ProcedureSteps.OutletLifterMoveRange:
                            lifterNumber = 2;
                            break;

                        case (int)ProcedureSteps.OutletLifterMove:
                            lifterNumber = 2;
                            break;

                        case (int)ProcedureSteps.ReplenishLifterMoveRange:
                            lifterNumber = 3;
                            break;

                        case (int)ProcedureSteps.ReplenishLifterMove:
                            lifterNumber = 3;
                            break;
                    }

                    // Reverses the last direction: after an up move the lifter goes down in range
                    // mode, and after a down move it goes up.
                    if (_CurrentMoveIsUpwards == true)
                    {
                        MoveLifterDown(lifterNumber, true);
                    }
                    else
                    {
                        MoveLifterUp(lifterNumber);
                    }
                }
            }
        }

        // Configure Signal Collection for current data only if Data exists
        private void ConfigCurrentStepSigCol()
        {
            if (_SigColCurrentStep == null) return;

            _SigColCurrentStep.X_LABEL = Resources.Strings.TimeInSeconds;
            // Order matters: the first signal added becomes index 0 (encoder) and the second index
            // 1 (current). AddDataToSignalCollection and EvaluateLifterMove address them by these
            // indexes.
            _SigColCurrentStep.AddSignal(Resources.Strings.EncoderSignal, System.Drawing.Color.Red);
            _SigColCurrentStep.AddSignal(Resources.Strings.LifterCurrent, System.Drawing.Color.Blue);
        }


        /// <summary>
        /// Adds signal data to the signal collection
        /// </summary>
        /// <param name="data"></param>
        private void AddDataToSignalCollection(LCSignalData data)
        {
            if (!TestAutomation.IsRunning)
                return;

            // Only the three move steps record samples. Range steps return here because their
            // result comes from end-of-move encoder positions alone.
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.InletLifterMove:                    
                    if (_SigColInletLifterEncoderPos == null)
                    {
                        _SigColInletLifterEncoderPos = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.InletLifterEncoder);  
                        _SigColCurrentStep = _SigColInletLifterEncoderPos;
                        ConfigCurrentStepSigCol();
                        // The frame that creates the collection is dropped, not stored, so
                        // recording starts with the next frame.
                        return;
                    }
                    break;

                case (int)ProcedureSteps.OutletLifterMove:                    
                    if (_SigColOutletLifterEncoderPos == null)
                    {
                        _SigColOutletLifterEncoderPos = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.OutletLifterEncoder); 
                        _SigColCurrentStep = _SigColOutletLifterEncoderPos;
                        ConfigCurrentStepSigCol();
                        return;
                    }
                    break;

                case (int)ProcedureSteps.ReplenishLifterMove:                    
                    if (_SigColReplenishLifterEncoderPos == null)
                    {
                        _SigColReplenishLifterEncoderPos = TestResult.SIGNALCOLLECTIONS.Add(Resources.Strings.ReplenishLifterEncoder); 
                        _SigColCurrentStep = _SigColReplenishLifterEncoderPos;
                        ConfigCurrentStepSigCol();
                        return;
                    }
                    break;

                default:
                    return;
            }

            
            if (data.SignalID == 4001)
            {
                // Lifter Encoder data
                if (!_SigColCurrentStep.SIGNALS[0].X_STEPSpecified)
                {
                    // This branch runs once per signal per collection, while no X step is set. The
                    // X step is the frame interval divided by 1000, matching the seconds label of
                    // the X axis.
                    data.Scale = (1.0 / data.Scale);
                    _SigColCurrentStep.SIGNALS[0].SET_XSTEP(0.0, data.Interval / 1000.0);
                }
                // Encoder values are stored in thousands of steps; for example, 45000 steps plot
                // as 45. EvaluateLifterMove multiplies by the same constant before comparing
                // positions.
                data.Scale = data.Scale / _EncoderStepDisplayScale;
                _SigColCurrentStep.SIGNALS[0].AddDataPointsY(data.ScaledDataPoints);
            }
            else if (data.SignalID == 4005)
            {
                // Lifter current data
                if (!_SigColCurrentStep.SIGNALS[1].X_STEPSpecified)
                {
                    data.Scale = (1.0 / data.Scale);    // convert the imp data back to the required unit (A, V, mA...)
                    _SigColCurrentStep.SIGNALS[1].SET_XSTEP(0.0, data.Interval / 1000.0);
                }
                // Current values are stored at their scaled value, with no display division.
                _SigColCurrentStep.SIGNALS[1].AddDataPointsY(data.ScaledDataPoints);
            }
            else
                return;
        }

        /// <summary>
        /// Moves the lifter up
        /// </summary>
        private void MoveLifterUp(int Lifter)
        {
            // The flags are set before the command is sent, so an end-of-move reply is matched
            // with the right direction. They are set even when the lifter number is invalid and
            // nothing is sent.
            _CurrentMoveIsUpwards = true;
            _LifterMoveInProgress = true;
            string LifterName = "";

            // Lifter numbers 1, 2 and 3 map to inlet, outlet and replenish; any other number
            // returns without a command.
            if (Lifter == 1) LifterName = "Inlet";
            else if (Lifter == 2) LifterName = "Outlet";
            else if (Lifter == 3) LifterName = "Replenish";
            else return;

            // call ClosedLoopMove(LifterName, Position in Enc Steps, Diversion Constant, Diversion I-Term, StoppingRate, StaticFriction, StableCurrentDelta) stream                
            Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"" + LifterName + "\",-80000,0,1,10,20,0)", "TR");
        }

        /// <summary>
        /// Moves the lifter down
        /// </summary>
        private void MoveLifterDown(int Lifter, bool rangeMode)
        {
            // Down moves target +80000 encoder steps and up moves target -80000. Encoder values
            // therefore rise while moving down and fall while moving up, and EvaluateLifterMove
            // relies on that sign.
            _CurrentMoveIsUpwards = false;
            _LifterMoveInProgress = true;

            string LifterName = "";

            if (Lifter == 1) LifterName = "Inlet";
            else if (Lifter == 2) LifterName = "Outlet";
            else if (Lifter == 3) LifterName = "Replenish";
            else return;

            // Range mode uses stopping rate 10 and static friction 20, the same as the up move.
            // The other mode, called only from the finish handler, uses 60 and 70.
            if (rangeMode)
            {
                // call ClosedLoopMove(LifterName, Position in Enc Steps, Diversion Constant, Diversion I-Term, StoppingRate, StaticFriction, StableCurrentDelta) stream                
                Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"" + LifterName + "\",80000,0,1,10,20,0)", "TR");
            }
            else
            {
                Instrument.SendCommandEx(CEModule, "call ClosedLoopMove(\"" + LifterName + "\",80000,0,1,60,70,0)", "TR");
            }
        }

        /// <summary>
        /// Evaluates the lifter current during the up and down moves
        /// </summary>
        private void EvaluateLifterMove(SIGNALCOLLECTION SigColToEvaluate)
        {
            int MaxLength;
            // Builds two windows inside the measured travel, trimmed at both ends by configured
            // distances. Example: seal 10000, end stop 60000, MoveDownLowerBoundDistance 5000 and
            // MoveDownUpperBoundDistance 8000 give a down window from 15000 to 52000. The
            // ...UpperRange values hold the smaller bound, as the comparisons below show.
            double InVarianceUpperRange = _CurrentLifterEndPos.SealPosEncoderValue + ConvertStringToInteger(Values["MoveDownLowerBoundDistance"].VALUEVAL);
            double InVarianceLowerRange = _CurrentLifterEndPos.EndStopEncoderValue - ConvertStringToInteger(Values["MoveDownUpperBoundDistance"].VALUEVAL);
            double OutVarianceUpperRange = _CurrentLifterEndPos.SealPosEncoderValue + ConvertStringToInteger(Values["MoveUpLowerBoundDistance"].VALUEVAL);
            double OutVarianceLowerRange = _CurrentLifterEndPos.EndStopEncoderValue - ConvertStringToInteger(Values["MoveUpUpperBoundDistance"].VALUEVAL);
            double[] motorDynamic;

            List<double> lifterCurrentUpList = new List<double>();
            List<double> lifterCurrentDownList = new List<double>();

            // Uses the shorter of the two series, so encoder and current samples stay paired by
            // index.
            if (SigColToEvaluate.SIGNALS[0].GetSignalDataY().Length < SigColToEvaluate.SIGNALS[1].GetSignalDataY().Length)
            {
                MaxLength = SigColToEvaluate.SIGNALS[0].GetSignalDataY().Length;
            }
            else
            {
                MaxLength = SigColToEvaluate.SIGNALS[1].GetSignalDataY().Length;
            }

            // Differentiates the stored encoder series with a step of 1; only the sign of each
            // slope is used below.
            motorDynamic = Agilent.LabDeviceToolkit.Analysis.Math.Differentiate(SigColToEvaluate.SIGNALS[0].GetSignalDataY(), 1.0, SigColToEvaluate.SIGNALS[0].GetSignalDataY()[0], SigColToEvaluate.SIGNALS[0].GetSignalDataY()[MaxLength - 1]);

            // Clamps the loop again so that it never indexes past the derivative array.
            if (motorDynamic.GetLength(0) < MaxLength)
            {
                MaxLength = motorDynamic.GetLength(0);
            }

            for (int i = 0; i < MaxLength; i++)
            {
                // A negative slope means the encoder value is falling, that is, an up move toward
                // -80000; a positive slope means a down move. Samples with zero slope go into
                // neither list.
                if (motorDynamic[i] < 0)
                {
                    // The stored value is scaled back to steps before comparing. Example: 20.5
                    // becomes 20500, which lies inside a window from 15000 to 52000. Samples near
                    // either stop are left out.
                    if (_EncoderStepDisplayScale * SigColToEvaluate.SIGNALS[0].GetSignalDataY()[i] < OutVarianceLowerRange && _EncoderStepDisplayScale * SigColToEvaluate.SIGNALS[0].GetSignalDataY()[i] > OutVarianceUpperRange)
                    {
                        lifterCurrentUpList.Add(SigColToEvaluate.SIGNALS[1].GetSignalDataY()[i]);
                    }
                }
                else if (motorDynamic[i] > 0)
                {
                    if (_EncoderStepDisplayScale * SigColToEvaluate.SIGNALS[0].GetSignalDataY()[i] < InVarianceLowerRange && _EncoderStepDisplayScale * SigColToEvaluate.SIGNALS[0].GetSignalDataY()[i] > InVarianceUpperRange)
                    {
                        lifterCurrentDownList.Add(SigColToEvaluate.SIGNALS[1].GetSignalDataY()[i]);
                    }
                }
            }

            // The collection is not cleared between cycles, so both means cover every windowed
            // sample from all moves completed in the step so far.
            double lifterCurrentMeanUpMove = Agilent.LabDeviceToolkit.Analysis.Math.Mean(lifterCurrentUpList.ToArray());
            double lifterCurrentMeanDownMove = Agilent.LabDeviceToolkit.Analysis.Math.Mean(lifterCurrentDownList.ToArray());
            String strValueName = "";

            // Inlet, Outlet and Replenish lifter current is evaluated
            if (Procedure.CurrentStepIndex == (int)ProcedureSteps.InletLifterMove) strValueName = "InletMoveUpCurrentMean";
            else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.OutletLifterMove) strValueName = "OutletMoveUpCurrentMean";
            else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.ReplenishLifterMove) strValueName = "ReplenishMoveUpCurrentMean";
            else return;

            // Evaluate mean value of current range
            //evaluation of current up range
            if (Limits.GetLimitRange("MoveUpCurrentRange").CompareTo(lifterCurrentMeanUpMove) != 0)
            {
                // A CompareTo result other than 0 counts as outside the limit. Each failed check
                // stops evaluation, records the value as failed and aborts, so later checks in the
                // chain are skipped.
                lock (this)
                {
                    _EvaluateSignal = false;
                    AddNamedValue(Resources.Strings.LifterCurrentMeanValUpMove, ConvertDoubleToString(lifterCurrentMeanUpMove), Resources.Strings.CurrentUnits, false, strValueName, Limits.GetLimitRange("MoveUpCurrentRange"));
                    AbortTest(Resources.Strings.UpMoveCurrentNotOK, TESTSTATUS.Failed);
                }
            }
            else
            {
                // Checks run in a fixed chain: up mean, down mean, up deviation, down deviation.
                // Because this method runs after every down move, passing values are recorded
                // again on each cycle.
                SetTestInformation(Resources.Strings.UpMoveCurrentOK);
                AddNamedValue(Resources.Strings.LifterCurrentMeanValUpMove, ConvertDoubleToString(lifterCurrentMeanUpMove), Resources.Strings.CurrentUnits, true, strValueName, Limits.GetLimitRange("MoveUpCurrentRange"));

                if (Procedure.CurrentStepIndex == (int)ProcedureSteps.InletLifterMove) strValueName = "InletMoveDownCurrentMean";
                else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.OutletLifterMove) strValueName = "OutletMoveDownCurrentMean";
                else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.ReplenishLifterMove) strValueName = "ReplenishMoveDownCurrentMean";
                else return;

                //evaluation of current down range
                if (Limits.GetLimitRange("MoveDownCurrentRange").CompareTo(lifterCurrentMeanDownMove) != 0)
                {
                    lock (this)
                    {
                        _EvaluateSignal = false;
                        AddNamedValue(Resources.Strings.LifterCurrentMeanValDownMove, ConvertDoubleToString(lifterCurrentMeanDownMove), Resources.Strings.CurrentUnits, false, strValueName, Limits.GetLimitRange("MoveDownCurrentRange"));
                        AbortTest(Resources.Strings.DownMoveCurrentNotOK, TESTSTATUS.Failed);
                    }
                }
                else
                {
                    SetTestInformation(Resources.Strings.DownMoveCurrentOK);
                    AddNamedValue(Resources.Strings.LifterCurrentMeanValDownMove, ConvertDoubleToString(lifterCurrentMeanDownMove), Resources.Strings.CurrentUnits, true, strValueName, Limits.GetLimitRange("MoveDownCurrentRange"));                    

                    // Evaluate current maximum deviation from mean value               
                    double maxDevFromMeanUpMove, maxDevFromMeanDownMove;
                    // Picks the deviation with the larger magnitude. Example: mean 0.50, min
                    // 0.42, max 0.55 gives 0.08 versus 0.05, so 0.08 is kept. The limit is
                    // checked against this magnitude.
                    if (lifterCurrentMeanUpMove - Agilent.LabDeviceToolkit.Analysis.Math.MinArray(lifterCurrentUpList.ToArray()) > Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(lifterCurrentUpList.ToArray()) - lifterCurrentMeanUpMove)
                    {
                        maxDevFromMeanUpMove = lifterCurrentMeanUpMove - Agilent.LabDeviceToolkit.Analysis.Math.MinArray(lifterCurrentUpList.ToArray());
                    }
                    else
                    {
                        maxDevFromMeanUpMove = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(lifterCurrentUpList.ToArray()) - lifterCurrentMeanUpMove;
                    }

                    if (lifterCurrentMeanDownMove - Agilent.LabDeviceToolkit.Analysis.Math.MinArray(lifterCurrentDownList.ToArray()) > Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(lifterCurrentDownList.ToArray()) - lifterCurrentMeanDownMove)
                    {
                        maxDevFromMeanDownMove = lifterCurrentMeanDownMove - Agilent.LabDeviceToolkit.Analysis.Math.MinArray(lifterCurrentDownList.ToArray());
                    }
                    else
                    {
                        maxDevFromMeanDownMove = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(lifterCurrentDownList.ToArray()) - lifterCurrentMeanDownMove;
                    }

                    if (Procedure.CurrentStepIndex == (int)ProcedureSteps.InletLifterMove) strValueName = "InletMaxDevFromMeanCurrentUpMove";
                    else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.OutletLifterMove) strValueName = "OutletMaxDevFromMeanCurrentUpMove";
                    else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.ReplenishLifterMove) strValueName = "ReplenishMaxDevFromMeanCurrentUpMove";
                    else return;

                    //evaluation of current up range
                    if (Limits.GetLimitRange("CurrentMeanValDeviation").CompareTo(maxDevFromMeanUpMove) != 0)
                    {
                        lock (this)
                        {
                            _EvaluateSignal = false;
                            AddNamedValue(Resources.Strings.MotorCurrentDevUpMove, ConvertDoubleToString(maxDevFromMeanUpMove), Resources.Strings.CurrentUnits, false, strValueName, Limits.GetLimitRange("CurrentMeanValDeviation"));
                            AbortTest(Resources.Strings.DevMotCurrentUpMoveNotOK, TESTSTATUS.Failed);
                        }
                    }
                    else
                    {
                        AddNamedValue(Resources.Strings.MotorCurrentDevUpMove, ConvertDoubleToString(maxDevFromMeanUpMove), Resources.Strings.CurrentUnits, true, strValueName, Limits.GetLimitRange("CurrentMeanValDeviation"));
                        SetTestInformation(Resources.Strings.DevMotCurrentUpMoveOK);

                        if (Procedure.CurrentStepIndex == (int)ProcedureSteps.InletLifterMove) strValueName = "InletMaxDevFromMeanCurrentDownMove";
                        else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.OutletLifterMove) strValueName = "OutletMaxDevFromMeanCurrentDownMove";
                        else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.ReplenishLifterMove) strValueName = "ReplenishMaxDevFromMeanCurrentDownMove";
                        else return;

                        //evaluation of current down range
                        if (Limits.GetLimitRange("CurrentMeanValDeviation").CompareTo(maxDevFromMeanDownMove) != 0)
                        {
                            lock (this)
                            {
                                _EvaluateSignal = false;
                                AddNamedValue(Resources.Strings.MotorCurrentDevDownMove, ConvertDoubleToString(maxDevFromMeanDownMove), Resources.Strings.CurrentUnits, false, strValueName, Limits.GetLimitRange("CurrentMeanValDeviation"));
                                AbortTest(Resources.Strings.DevMotCurrentDownMoveNotOK, TESTSTATUS.Failed);
                            }
                        }
                        else
                        {
                            AddNamedValue(Resources.Strings.MotorCurrentDevDownMove, ConvertDoubleToString(maxDevFromMeanDownMove), Resources.Strings.CurrentUnits, true, strValueName, Limits.GetLimitRange("CurrentMeanValDeviation"));
                            SetTestInformation(Resources.Strings.DevMotCurrentDownMoveOK);

                            // The step ends only after all four checks pass and the down-move
                            // count reaches NoOfLifterMoves; until then OnSignalData keeps
                            // alternating moves.
                            if (_CurrentStepNoOfMoves >= ConvertStringToDouble(Values["NoOfLifterMoves"].VALUEVAL))
                            {
                                lock (this)
                                {
                                    _EvaluateSignal = false;
                                    SetTestInformation(Resources.Strings.AllLifterCurrentValuesOK);
                                    Procedure.PerformNextStep();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void EvaluateLifterMoveRange(LifterEndPositions LiftEndPos)
        {
            int EncoderSteps;
            String limitsName = "LifterMovingRange";

            // The range is the end stop minus the seal position, both taken from end replies in
            // this step. Example: seal 1200 and end stop 48200 give 47000 steps, checked against
            // LifterMovingRange, or LifterMovingRangeRepl for the replenish lifter.
            EncoderSteps = LiftEndPos.EndStopEncoderValue - LiftEndPos.SealPosEncoderValue;

            String strValueName = "";
            // Any step other than the three range steps returns without recording anything or
            // advancing.
            if (Procedure.CurrentStepIndex == (int)ProcedureSteps.InletLifterMoveRange) strValueName = "InletLifterMoveRange";
            else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.OutletLifterMoveRange) strValueName = "OutletLifterMoveRange";
            else if (Procedure.CurrentStepIndex == (int)ProcedureSteps.ReplenishLifterMoveRange)
            {
                limitsName = "LifterMovingRangeRepl";
                strValueName = "ReplenishLifterMoveRange";
            }
            else
                return;


            lock (this)
            {
                // Evaluate lifter movement
                if (Limits.GetLimitRange(limitsName).CompareTo(EncoderSteps) == 0)
                {
                    // A CompareTo result of 0 is taken as within the limit: the value is recorded
                    // as passed and the procedure advances to the matching move step, which reuses
                    // these end positions.
                    SetTestInformation(Resources.Strings.LifterMoveRangeOK);
                    AddNamedValue(Resources.Strings.LifterMovingRange, ConvertDoubleToString(EncoderSteps), Resources.Strings.EncoderSteps, true, strValueName, Limits.GetLimitRange(limitsName));
                    Procedure.PerformNextStep();
                }
                else
                {
                    AddNamedValue(Resources.Strings.LifterMovingRange, ConvertDoubleToString(EncoderSteps), Resources.Strings.EncoderSteps, false, strValueName, Limits.GetLimitRange(limitsName));
                    AbortTest(Resources.Strings.LifterMoveRangeNotOK, TESTSTATUS.Failed);
                }
            }
        }

        /// <summary>
        /// Runs at each step change and starts the work of the new step. The end of each lifter
        /// step comes from the evaluation methods, not from here.
        /// </summary>
        private void Procedure_NextStep()
        {
            // Reset on every step change, so move counts never carry over from one step to the
            // next.
            _CurrentStepNoOfMoves = 0;
            switch (Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.InitializeTest:
                    // Clearing these makes AddDataToSignalCollection create fresh collections in
                    // each move step of a new run.
                    _SigColInletLifterEncoderPos = null;
                    _SigColOutletLifterEncoderPos = null;
                    _SigColReplenishLifterEncoderPos = null;
                    _SigColCurrentStep = null;

                    //init variables
                    _LifterMoveInProgress = false;
                    _CurrentMoveIsUpwards = false;
                    _CurrentStepNoOfMoves = 0;
                    _EvaluateSignal = false;                    
                    
                    // Open the trace channel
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
                        _EvaluateSignal = false;
                        // Monitoring is switched off while the signal list is set to 4005 and 4001
                        // and the monitor time is set, then switched back on.
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 0");
                        Instrument.SendCommand(CEModule, "RAWD:CSIGMON:SET 4005,4001");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON:TIME 10");
                        Instrument.SendCommand(CEModule, "RAWD:SIGMON 1");

                        // Clears trace output and has end-of-move replies streamed on the trace
                        // channel, which OnData listens to.
                        Instrument.SendCommandEx(CEModule, "clear * all", "TR");
                        Instrument.SendCommandEx(CEModule, "set ClosedLoopEndOfMove stream", "TR");
                        Procedure.PerformNextStep();
                    }
                    break;

                // Inlet Lifter =====================
                case (int)ProcedureSteps.InletLifterMoveRange:
                    // Clears the trace again and re-enables the end-of-move stream before this
                    // lifter's first move.
                    Instrument.SendCommandEx(CEModule, "clear * all", "TR");
                    Instrument.SendCommandEx(CEModule, "set ClosedLoopEndOfMove stream", "TR");
                    if (!_SingleLifterOnlyTest)
                    {
                        // In full mode the tray runs tray:movevial 1,50 and waits for event 15510
                        // with a timeout of 15000. A timeout aborts before any lifter moves.
                        LCReplyData sResponse = SendWaitEvent(CEModule, "tray:movevial 1,50", 15000, new string[] { "15510" });
                        if (CheckForTimeout(sResponse))
                        {
                            AbortTest(Resources.Strings.TimeoutMovingTray, TESTSTATUS.AbortedbySystem);
                            break;
                        }
                        // Names the same lifter that is moved next, so the following signal frames
                        // come from the lifter under test.
                        Instrument.SendCommandEx(CEModule, "call ClosedLoopSetSigOut(\"Inlet\")", "TR");
                    }
                    else
                        Instrument.SendCommandEx(CEModule, "call ClosedLoopSetSigOut(\"Outlet\")", "TR");
                    // Evaluation is enabled before the first move so that its signal frames and
                    // end reply are handled.
                    _EvaluateSignal = true;
                    MoveLifterUp(_SingleLifterOnlyTest ? 2 : 1);
                    break;

                // Move steps send no setup commands; the trace stream and signal output selected
                // in the range step stay in effect.
                case (int)ProcedureSteps.InletLifterMove:
                    _EvaluateSignal = true;
                    MoveLifterUp(_SingleLifterOnlyTest ? 2 : 1);
                    break;


                // Outlet Lifter ===================
                case (int)ProcedureSteps.OutletLifterMoveRange:
                    Instrument.SendCommandEx(CEModule, "clear * all", "TR");
                    // Unlike the inlet range step, this tray move runs whatever the single-lifter
                    // option says.
                    if (CheckForTimeout(SendWaitEvent(CEModule, "tray:movevial 2,50", 15000, new string[] { "15510" })))
                    {
                        AbortTest(Resources.Strings.TimeoutMovingTray, TESTSTATUS.AbortedbySystem);
                    }
                    else
                    {
                        // The end-of-move stream and signal output are set only after the tray
                        // move has succeeded.
                        Instrument.SendCommandEx(CEModule, "set ClosedLoopEndOfMove stream", "TR");
                        Instrument.SendCommandEx(CEModule, "call ClosedLoopSetSigOut(\"Outlet\")", "TR");
                        _EvaluateSignal = true;
                        MoveLifterUp(2);
                    }
                    break;

                case (int)ProcedureSteps.OutletLifterMove:
                    _EvaluateSignal = true;
                    MoveLifterUp(2);
                    break;


                // Replenish Lifter==================
                case (int)ProcedureSteps.ReplenishLifterMoveRange:
                    Instrument.SendCommandEx(CEModule, "clear * all", "TR");
                    if (CheckForTimeout(SendWaitEvent(CEModule, "tray:movevial 3,50", 15000, new string[] { "15510" })))
                    {
                        AbortTest(Resources.Strings.TimeoutMovingTray, TESTSTATUS.AbortedbySystem);
                    }
                    else
                    {
                        Instrument.SendCommandEx(CEModule, "set ClosedLoopEndOfMove stream", "TR");
                        Instrument.SendCommandEx(CEModule, "call ClosedLoopSetSigOut(\"Replenish\")", "TR");
                        _EvaluateSignal = true;
                        MoveLifterUp(3);
                    }
                    break;

                case (int)ProcedureSteps.ReplenishLifterMove:
                    _EvaluateSignal = true;
                    MoveLifterUp(3);
                    break;
            }
        } 
        #endregion

        #region Data Structures

        /// <summary>
        /// Holds the two encoder positions measured in a range step: the seal position, from the
        /// end of the up move, and the end stop, from the end of the down move.
        /// </summary>
        public class LifterEndPositions
        {
            public int SealPosEncoderValue;
            public int EndStopEncoderValue;

            public LifterEndPositions()
            {
            }
        } 
        #endregion
    }
}
