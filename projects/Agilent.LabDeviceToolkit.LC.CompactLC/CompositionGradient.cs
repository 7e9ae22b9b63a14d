/*
 * Measures how accurately and repeatably the pump mixes two solvent channels by reading the
 * detector signal at several commanded compositions. On start, the test finds the modules, saves
 * their state for later restore, opens the detector signal channel and subscribes to signal data.
 * The test steps then run on a blocking thread: MeasureScale must run before EvaluateStep, because
 * it sets the signal-per-percent scale and offset that EvaluateStep divides by. Each step blocks
 * in EvaluateStepInternal until the signal handler has gathered enough points and sets the shared
 * event. mEvalState, mEvalData and mNumEvalPoints carry the shared state between the two threads.
 * Finished restores the modules and closes the channels.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Convert = System.Convert;

namespace Agilent.LabDeviceToolkit.LC.CompactLC
{
    internal class CompositionGradient : LCEnhancedTestProcedure
    {
        //Members
        private RestoreModule mPumpState;
        private RestoreModule mColCompState;
        private RestoreModule mSmplState;
        private RestoreModule mDetectorState;
        
        private LC1100Module mPump;
        private LC1100Module mColComp;
        private LC1100Module mSmpl;
        private LC1100Module mDetector;
        private CompositionGradientData mData;

        /// <summary>
        /// Drives the signal handler: data is stored only in EVAL_ACTIVE, the countdown runs in
        /// WAIT_STEP and ACTIVE, and EVAL_ERROR_TIMEOUT makes later steps return at once.
        /// </summary>
        enum EvalState { EVAL_OFF, EVAL_WAIT_STEP, EVAL_ACTIVE, EVAL_WITHIN_RANGE, EVAL_ERROR_TIMEOUT };
        private EvalState mEvalState;
        /// <summary>
        /// Set by the signal handler once enough points are collected, and reset by
        /// EvaluateStepInternal before each wait.
        /// </summary>
        private ManualResetEvent mEvalLock;
        private int mStartTimestamp;
        /// <summary>
        /// Step duration in minutes (lead time plus measuring time), from which the displayed
        /// countdown is subtracted.
        /// </summary>
        private double mRemainingTimeout;
        private int mNumEvalPoints;
        private List<double> mEvalData;
        /// <summary>
        /// Mean detector signal at the lower composition, already multiplied by 1e3; it is the zero
        /// point for every accuracy result.
        /// </summary>
        private double mScaleStart;
        /// <summary>
        /// Signal change per percent of composition (scaled by 1e3), taken from the two
        /// MeasureScale points.
        /// </summary>
        private double mScalePercentScale;
        private double mScaleOffset;
        private bool mDebugPump;
        private bool mUnattendedFlag;

        public CompositionGradient()
        {
            //TestAutomation is the gateway to Run/Abort/Start/Eject... the test. 
            //With the TestAutomation you can subscribe to the "Started" and "Finished"-events.
            TestAutomation.Started +=
                new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished +=
                new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);

            mEvalLock = new ManualResetEvent(false);
            mEvalData = new List<double>();
        }

        /// <summary>
        /// Reads a named test value as an invariant-culture double, or returns double.MaxValue when
        /// the stored string is null.
        /// </summary>
        private double GetTestValAsDouble(string name)
        {
            string strVal = PluginData.TestValues[name].ItemDef.Value.Val;
            if (strVal != null)
                return Convert.ToDouble(strVal, System.Globalization.CultureInfo.InvariantCulture);
            else
                return double.MaxValue;
        }

        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            mDebugPump = false;
            mUnattendedFlag = false;

            // Both flags stay false unless the option is present and converts to true.
            if (Values != null)
            {
                if (Values["DebugPump"] != null)
                {
                    if (Convert.ToBoolean(Values["DebugPump"].VALUEVAL))
                        mDebugPump = true;
                }

                if (Values["RunUnattended"] != null)
                {
                    if (Convert.ToBoolean(Values["RunUnattended"].VALUEVAL))
                        mUnattendedFlag = true;
                }
            }
            
            // gets typed interface (intellisense, less casting)
            mData = new CompositionGradientData(PluginData);

            // get module references
            mPump = CommonProcs.FindModule(Instrument, "4281[AB]");
            mSmpl = CommonProcs.FindModule(Instrument, "4282[AB]");
            mColComp = CommonProcs.FindModule(Instrument, "4283A");
            mDetector = CommonProcs.FindModule(Instrument, "4284[AB]");

            // Without a detector there is no signal to evaluate, so the test is aborted before any
            // restore object or channel is set up.
            if (mDetector == null)
            {
                TestAutomation.Abort();
                return;
            }

            // setup restore instructions
            mPumpState = new RestoreModule(this, mPump, "ACT:PUMP?");
            mDetectorState = new RestoreModule(this, mDetector, "ACT:LAMP?");
            mSmplState = new RestoreModule(this, mSmpl);
            mColCompState = new RestoreModule(this, mColComp, "ACT:THRM?");

            // setup signals, open channels
            PluginData.Signals["DetSigA"].TestXmlItem.SET_XSTEP(0, 1.0 / 7500);
            Instrument.OpenChannel(mDetector, "RDSIGMON");
            // Pressure is recorded only in debug mode, and Finished closes the pump channel under
            // the same flag.
            if (mDebugPump)
            {
                PluginData.Signals["Pressure"].TestXmlItem.SET_XSTEP(0, 1.0 / 7500);
                Instrument.OpenChannel(mPump, "RDSIGMON");
            }

            // get notified when new signal data comes in
            mEvalState = EvalState.EVAL_OFF;
            // The handler is attached here with EVAL_OFF already set, so incoming data is not
            // stored until a step activates it.
            OnSignalData += new EventHandler<ComponentDataEventArgs>(CompositionGradient_OnSignalData);
        }

        /// <summary>
        /// Sends each module its configured instrument settings string, then turns on the lamp and
        /// the pump only if they are not already in the awaited state; each turn-on waits up to
        /// 300000 ms (5 min) for its event.
        /// </summary>
        public void StartupTest()
        {
            // initialize modules with instrument settings
            Instrument.SendManagedCommand(mPump, mData.TestValues.PumpInstr.ItemDef.Value.Val);
            Instrument.SendManagedCommand(mSmpl, mData.TestValues.SmplInstr.ItemDef.Value.Val);
            Instrument.SendManagedCommand(mColComp, mData.TestValues.ColCompInstr.ItemDef.Value.Val);
            Instrument.SendManagedCommand(mDetector, mData.TestValues.DetInstr.ItemDef.Value.Val);

            if (!IsInState(mDetector, "07404"))
            {
                //Switch the lamp ON and wait for Status "Ready" (=07404)
                this.Instrument.SendAndWaitForEvent(
                    this.mDetector,
                    "LAMP 1",
                    300000,
                    true,
                    new string[] { "07404" });
            }

            if (!IsInState(mPump, "02104"))
            {
                //Switch the pump ON and wait for Status "Ready" (=02104)
                this.Instrument.SendAndWaitForEvent(
                    this.mPump,
                    "PUMP 1",
                    300000,
                    true,
                    new string[] { "02104" });

                // wait some time.
                Thread.Sleep((int)(Convert.ToDouble(mData.TestValues.PumpOnLeadTime.ItemDef.Value.Val, System.Globalization.CultureInfo.InvariantCulture) * 60000));
            }
        }

        /// <summary>
        /// The setup prompt is skipped in unattended mode; pressing Cancel aborts the test as a
        /// user abort.
        /// </summary>
        public void ShowMessageBoxConditional()
        {
            if (mUnattendedFlag == false)
            {
                System.Windows.Forms.DialogResult ret = ShowMessageBox(
                    "Please install restriction capillary Agilent Part No. 5022-2159. Use water for channel A and water with 0.5% aceton as marker for channel B.",
                    Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Windows.Forms.UIMessageDialog.Buttons.OkCancel);
                if (ret == System.Windows.Forms.DialogResult.Cancel)
                    TestAutomation.AbortByUser();
            }
        }

        // consider the detector transient
        public void MeasureScale(string upperLeadTimeStr, string upperPercentStr, string upperEvalTimeStr, 
            string lowerLeadTimeStr, string lowerPercentStr, string lowerEvalTimeStr)
        {
            double upperPercent = Convert.ToDouble(upperPercentStr, System.Globalization.CultureInfo.InvariantCulture);
            double upperLeadTime = Convert.ToDouble(upperLeadTimeStr, System.Globalization.CultureInfo.InvariantCulture);
            double upperEvalTime = Convert.ToDouble(upperEvalTimeStr, System.Globalization.CultureInfo.InvariantCulture);
            double lowerPercent = Convert.ToDouble(lowerPercentStr, System.Globalization.CultureInfo.InvariantCulture);
            double lowerLeadTime = Convert.ToDouble(lowerLeadTimeStr, System.Globalization.CultureInfo.InvariantCulture);
            double lowerEvalTime = Convert.ToDouble(lowerEvalTimeStr, System.Globalization.CultureInfo.InvariantCulture);

            // The lower point is measured first because mScaleStart must exist before the upper
            // mean can be related to it.
            double[] values = EvaluateStepInternal(lowerPercent, lowerLeadTime, lowerEvalTime);
            if (mEvalState == EvalState.EVAL_ERROR_TIMEOUT)
                return;

            mScaleStart = Analysis.Math.Mean(values) * 1e3;
            mData.ResultValues.LowerScale.Value = mScaleStart;

            values = EvaluateStepInternal(upperPercent, upperLeadTime, upperEvalTime);
            if (mEvalState == EvalState.EVAL_ERROR_TIMEOUT)
                return;

            double scaleEnd = Analysis.Math.Mean(values) * 1e3;
            mData.ResultValues.UpperScale.Value = scaleEnd;

            mScaleOffset = lowerPercent;
            // Example: lower 10 % gives a mean of 200 and upper 90 % gives 1800, so the scale is
            // (1800 - 200) / 80 = 20 per percent and the offset is 10.
            mScalePercentScale = (scaleEnd - mScaleStart) / (upperPercent - lowerPercent);
        }

        /// <summary>
        /// Runs one composition step and writes three results, in percent of composition, under the
        /// given result IDs. Precision is the peak-to-peak range, precision SD is the standard
        /// deviation, and accuracy is the deviation of the measured from the commanded composition.
        /// </summary>
        public void EvaluateStep(string percentStr, string leadTimeStr, string evalTimeStr, string precResultID, string precSDResultID, string accuResultID)
        {
            double percent = Convert.ToDouble(percentStr, System.Globalization.CultureInfo.InvariantCulture);
            double leadTime = Convert.ToDouble(leadTimeStr, System.Globalization.CultureInfo.InvariantCulture);
            double evalTime = Convert.ToDouble(evalTimeStr, System.Globalization.CultureInfo.InvariantCulture);
            
            // Once any earlier step has timed out, every later step returns here without sending
            // commands.
            if (mEvalState == EvalState.EVAL_ERROR_TIMEOUT)
                return;

            double[] values = EvaluateStepInternal(percent, leadTime, evalTime);
            if (mEvalState == EvalState.EVAL_ERROR_TIMEOUT)
                return;
            double minVal = Analysis.Math.MinArray(values) * 1e3;
            double maxVal = Analysis.Math.MaxArray(values) * 1e3;
            double mean = Analysis.Math.Mean(values) * 1e3;
            double stDev = Analysis.Math.STDV(values) * 1e3;

            PluginData.ResultValues[precResultID].Value = (maxVal - minVal) / mScalePercentScale;
            PluginData.ResultValues[precSDResultID].Value = stDev / mScalePercentScale;
            // Example with scale 20, start 200 and offset 10: a 50 % step with mean 1000 gives
            // (1000 - 200) / 20 - 50 + 10 = 0, so it is exactly on target.
            PluginData.ResultValues[accuResultID].Value = (mean - mScaleStart) / mScalePercentScale - percent + mScaleOffset;
        }

        /// <summary>
        /// Commands the composition, waits the lead time while incoming data is ignored, and then
        /// blocks while the signal handler fills mEvalData. It returns the newest mNumEvalPoints
        /// values.
        /// </summary>
        private double[] EvaluateStepInternal(double percentage, double leadTimeMin, double measureTimeMin)
        {
            // Example: 2 min of measuring at 200 ms per point needs 2 * 60000 / 200 = 600 points.
            mNumEvalPoints = (int)(measureTimeMin * 60000 / 200.0); // 200ms per data point
            mRemainingTimeout = measureTimeMin + leadTimeMin;
            mStartTimestamp = Environment.TickCount;
            // The list is cleared before the state leaves EVAL_OFF, so no stale points from a
            // previous step are counted.
            mEvalData.Clear();

            Instrument.SendManagedCommand(mPump, "COMP " + percentage.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",0,0");

            mEvalState = EvalState.EVAL_WAIT_STEP;
            Thread.Sleep((int)(leadTimeMin * 60000));
            // Data from the lead time, while the composition is still settling, is never stored,
            // because the handler adds points only in EVAL_ACTIVE.
            mEvalState = EvalState.EVAL_ACTIVE;

            // wait until completed
            mEvalLock.Reset();
            // The wait allows five times the nominal measuring time, so a 2 min step times out
            // after 600000 ms. A timeout aborts the test and marks the state so that callers skip
            // their statistics.
            if (mEvalLock.WaitOne((int)(measureTimeMin * 60000 * 5), true) == false)
            {
                TestAutomation.Abort(Xml.TESTSTATUS.AbortedbySystem);
                mEvalState = EvalState.EVAL_ERROR_TIMEOUT;
            }

            // An empty array is returned on timeout; callers check for the timeout state before
            // computing any statistics from it.
            if (mEvalData.Count < mNumEvalPoints)
                return new double[0];
            else
                return mEvalData.GetRange(mEvalData.Count - mNumEvalPoints, mNumEvalPoints).ToArray();
        }

        /// <summary>
        /// Runs on the data thread. It fills mEvalData and releases the waiting step for detector
        /// signal 0, and feeds the Pressure signal from pump signal 100 when debug mode is on.
        /// </summary>
        private void CompositionGradient_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            if (e.Data is LCSignalData)
            {
                LCSignalData signalData = (LCSignalData)e.Data;

                if (signalData.ModuleUniqueIdentifier == mDetector.ModuleUniqueIdentifier &&
                    signalData.SignalID == 0)
                {
                    // The scale is set before ScaledDataPoints is read, so the stored values are
                    // in this scaled unit and are multiplied by 1e3 later.
                    signalData.Scale = 1.0 / 16777216;

                    // add data points when in active
                    if (mEvalState == EvalState.EVAL_ACTIVE)
                    {
                        double val;
                        foreach (double value in signalData.ScaledDataPoints)
                        {
                            val = (double)value;
                            mEvalData.Add(val);
                        }
                        
                        // stop eval
                        if (mEvalData.Count >= mNumEvalPoints)
                        {
                            mEvalState = EvalState.EVAL_OFF;
                            mEvalLock.Set();
                        }
                    }

                    // update countdown
                    if (mEvalState == EvalState.EVAL_ACTIVE || mEvalState == EvalState.EVAL_WAIT_STEP)
                    {
                        // Remaining minutes = step duration minus the minutes elapsed since
                        // mStartTimestamp, using the same millisecond tick counter.
                        mData.ResultValues.CurrentStepCountDown.Value = mRemainingTimeout -
                            (Environment.TickCount - (double)mStartTimestamp) / 60000.0;
                    }
                    else
                    {
                        mData.ResultValues.CurrentStepCountDown.Value = 0.0;
                    }
                }

                if (signalData.ModuleUniqueIdentifier == mPump.ModuleUniqueIdentifier &&
                    signalData.SignalID == 100 &&
                    mDebugPump)
                {
                    signalData.Scale = 1.0 / 1000;
                    PluginData.Signals["Pressure"].AddYValues(signalData.ScaledDataPoints);
                }
            }
        }

        /// <summary>
        /// Restores every module even when the test was aborted or timed out. A start that found
        /// no detector set up nothing, so there is nothing to restore.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            if (mDetector == null)
                return;

            mSmplState.SendRestoreInstructions();
            mColCompState.SendRestoreInstructions();
            mPumpState.SendRestoreInstructions();
            mDetectorState.SendRestoreInstructions();
            
            Instrument.CloseChannel(mDetector, "RDSIGMON");
            if (mDebugPump)
                Instrument.CloseChannel(mPump, "RDSIGMON");

            // Detaches the handler so that no signal data reaches this test after it has finished.
            OnSignalData -= new EventHandler<ComponentDataEventArgs>(CompositionGradient_OnSignalData);
        }

        /// <summary>
        /// Returns true when any entry in the module's state-machine list carries the given event
        /// code.
        /// </summary>
        private bool IsInState(LC1100Module module, string eventCode)
        {
            List<LCEventData> eventDataList = Instrument.GetStateMachineList(module);
            return null != eventDataList.Find(delegate(LCEventData evData)
            { if (evData.Code == eventCode) return true; else return false; });
        }
    }
}
