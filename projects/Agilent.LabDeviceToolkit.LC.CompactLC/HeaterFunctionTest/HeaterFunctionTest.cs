/*
 * Tests a heater by stepping it from a start temperature to an end temperature and rating the
 * heating rate of its left and right channels. On start, the test opens a monitoring channel that
 * reports the actual temperature; each actual value updates the Temperature result and, while a
 * wait is active, checks the latest LeftTemp and RightTemp samples. GetTemperature must run before
 * the set-temperature steps, because it fills the StartTemp and EndTemp results they use.
 * SetStartingTemperature and SetEndTemperature block on a shared event that the actuals handler
 * sets once both channels agree and the target is reached. EvaluateHeaterFunctionTest then derives
 * the slopes from the recorded signals, and Finished closes the channels and restores the thermal
 * state.
 */
using System;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Convert = System.Convert;

namespace Agilent.LabDeviceToolkit.LC.CompactLC.HeaterFunctionTest
{
    /// <summary>
    /// Main class for the Compact-LC HeaterFunctionTest
    /// </summary>
    public class HeaterFunctionTest : CompactLCBase
    {
        //Member declaration...
        private double mStartTemp;
        /// <summary>
        /// Query handed to RestoreModule so that the heater state can be sent back when the test
        /// finishes.
        /// </summary>
        string [] mRestoreInstructions =  new string []{ "THRM?" };
        private RestoreModule mRestoreTherm;
        HeaterFunctionTestData mTestData = null;
        private ManualResetEvent mWaitEvent;
        WaitStates mWaitState;
        private enum WaitStates { NotInitialized, Waiting, Elapsed };
        /// <summary>
        /// Target the left channel must reach before a wait ends; it is set to the unshifted start
        /// or end temperature.
        /// </summary>
        private double mWaitTemp = 0;

        public HeaterFunctionTest()
        {
            //TestAutomation is the gateway to Run/Abort/Start/Eject... the test. 
            //With the TestAutomation you can subscribe to the "Started" and "Finished"-events.
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            OnActual += new EventHandler<ComponentDataEventArgs>(HeaterFunctionTest_OnActual);
        }

        /// <summary>
        /// Closes both channels opened during the run, then sends the restore instructions captured
        /// at start.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            this.Instrument.CloseChannel(this.ModuleUnderTest, "MO");
            this.Instrument.CloseChannel(this.ModuleUnderTest, "RDSIGMON");

            mRestoreTherm.SendRestoreInstructions();
        }

        //Is called when the test is started...
        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            mTestData = new HeaterFunctionTestData(PluginData); 
            // The wait event is created once per instance and only reset on later runs, so a Set
            // left over from a previous run cannot release the first wait.
            if (mWaitEvent == null)
                mWaitEvent = new ManualResetEvent(false);
            else
                mWaitEvent.Reset();
            mWaitState = WaitStates.NotInitialized;
            mRestoreTherm = new RestoreModule(this, this.ModuleUnderTest, mRestoreInstructions);
            this.Instrument.OpenChannel(this.ModuleUnderTest, "MO");
            this.Instrument.SendManagedCommand(this.ModuleUnderTest, "MONI:STRT 1,\"ACT:TEMP?\"");
        }
        
        /// <summary>
        /// The wait check runs for every actuals event, not only those from the module under test,
        /// and reads only the last value of each temperature signal.
        /// </summary>
        void HeaterFunctionTest_OnActual(object sender, ComponentDataEventArgs e)
        {
            LCActualsData actualsData = e.Data as LCActualsData;
            //Check if the data comes from the module under test...
            if (actualsData.ModuleUniqueIdentifier == this.ModuleUnderTest.ModuleUniqueIdentifier)
            {
                //Retrieves a certain value from the incoming datastream.
                mTestData.ResultValues.Temperature.Value = actualsData.GetActualDoubleParam("ACT:TEMP", 0);
            }

            if (mWaitState == WaitStates.Waiting)
            {
                // monitor heater temperatures
                if (mTestData.Signals.LeftTemp.YValues != null && 
                    mTestData.Signals.RightTemp.YValues != null)
                {
                    double leftTemp = mTestData.Signals.LeftTemp.YValues[mTestData.Signals.LeftTemp.YValues.Length - 1];
                    double rightTemp = mTestData.Signals.RightTemp.YValues[mTestData.Signals.RightTemp.YValues.Length - 1];

                    // the heaters are within 0.2 deg of each other and they reached the target temp
                    if (Math.Abs(leftTemp - rightTemp) < 0.2 && 
                        mWaitTemp - leftTemp <= 0)
                    {
                        // The state moves to Elapsed before Set, so later events cannot signal
                        // again until a new wait begins.
                        mWaitState = WaitStates.Elapsed;
                        mWaitEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Computes each channel's slope between the first samples above 10 % and above 80 % of the
        /// start-to-end span. Only when both slopes are valid is the test marked passed.
        /// </summary>
        public void EvaluateHeaterFunctionTest()
        {
            int minIndex = 0, maxIndex = 0;
            bool finalTestResult = true;

            double[] tempL = mTestData.Signals.LeftTemp.YValues;
            double[] tempR = mTestData.Signals.RightTemp.YValues;
            // measure between 10% and 80% of the temperature difference
            double lower = (mTestData.ResultValues.EndTemp.Value - mTestData.ResultValues.StartTemp.Value) * 0.1 + mTestData.ResultValues.StartTemp.Value;
            // Example: start 40 and end 50 give lower = 41 and upper = 48.
            double upper = (mTestData.ResultValues.EndTemp.Value - mTestData.ResultValues.StartTemp.Value) * 0.8 + mTestData.ResultValues.StartTemp.Value;

            // find signal index for temperatures 'lower' and 'upper'

            // v1.2: replaced with common method FindSignalIndex
            if (!FindSignalIndex(tempL, lower, out minIndex))
                CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem, "no valid values found: left channel, minIndex");

            if (!FindSignalIndex(tempL, upper, out maxIndex))
                CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem, "no valid values found: left channel, maxIndex");

            // v1.3: calculate in 1/min instead of 1/s (*60)
            double deltaTempL = tempL[maxIndex] - tempL[minIndex];
            // Index differences are divided by 60, so one index counts as one second. Example: a
            // rise of 7.05 from index 30 to index 450 gives 7.05 / (420 / 60) = 1.007 per minute.
            double deltaTimeL = (maxIndex - minIndex) / 60.0; // divide by 60, min instead of s
            double slopeL = deltaTempL / deltaTimeL;

            mTestData.ResultValues.SlopeLeft.Value = slopeL;
            
            
            if (!FindSignalIndex(tempR, lower, out minIndex))
                CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem, "no valid values found: right channel, minIndex");

            if (!FindSignalIndex(tempR, upper, out maxIndex))
                CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem, "no valid values found: right channel, maxIndex");

            // v1.2: calculate in 1/min instead of 1/s (*60)
            double deltaTempR = tempR[maxIndex] - tempR[minIndex];
            double deltaTimeR = (maxIndex - minIndex) / 60.0; // divide by 60, min instead of s
            double slopeR = deltaTempR / deltaTimeR;
            mTestData.ResultValues.SlopeRight.Value = slopeR;

            finalTestResult &= mTestData.ResultValues.SlopeLeft.IsValid;
            finalTestResult &= mTestData.ResultValues.SlopeRight.IsValid;

            this.TestPassed = finalTestResult;
        }

        /// <summary>
        /// Sets the target 0.2 above the start temperature and blocks up to 200 s until the actuals
        /// handler reports that the heaters agree and have reached it.
        /// </summary>
        public void SetStartingTemperature()
        {
            Instrument.SendManagedCommand(ModuleUnderTest, "LRDD 0.2");
            Instrument.SendManagedCommand(
                    ModuleUnderTest, "TEMP " + Convert.ToString(mTestData.ResultValues.StartTemp.Value + 0.2, System.Globalization.CultureInfo.InvariantCulture));
            //Setup WaitEvent as not set, ...
            this.mWaitEvent.Reset();
            mWaitTemp = mTestData.ResultValues.StartTemp.Value;
            mWaitState = WaitStates.Waiting;
            //and wait up to 200 s for it to be set.
            if (!this.mWaitEvent.WaitOne(200 * 1000, false))
                CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem, Strings.ErrorStabilizeTemp);
        }

        /// <summary>
        /// Same wait as for the start temperature, but toward EndTemp and with a 300 s limit.
        /// </summary>
        public void SetEndTemperature()
        {
            Instrument.SendManagedCommand(
                ModuleUnderTest, "TEMP " + Convert.ToString(mTestData.ResultValues.EndTemp.Value + 0.2, System.Globalization.CultureInfo.InvariantCulture));
            this.mWaitEvent.Reset();
            mWaitTemp = mTestData.ResultValues.EndTemp.Value;
            mWaitState = WaitStates.Waiting;
            if (!this.mWaitEvent.WaitOne(300 * 1000, false))
                CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem, Strings.ErrorTimeOutHeater);
        }

        /// <summary>
        /// Only when the module reports NotReady does it check the heater, and it switches the
        /// heater on only if the queried value is below 1, waiting up to 30 s for event 2800.
        /// </summary>
        public void SwitchOnHeater()
        {
            LC1100CommonStateMachines machines = Instrument.GetCommonStateMachines(ModuleUnderTest);

            if(machines.ReadySTM == LC1100ReadySTM.NotReady)
            {
                LCReplyData replyData = Instrument.SendCommand(this.ModuleUnderTest, "ACT:THRM?");
                if (Convert.ToDouble(replyData.Reply, System.Globalization.CultureInfo.InvariantCulture) < 1)
                Instrument.SendAndWaitForEvent(ModuleUnderTest, "THRM 1", 30 * 1000, true, new string[] { "2800" });
            }
        }

        public void StartRawData()
        {
            this.Instrument.SendManagedCommand(this.ModuleUnderTest, "RAWD:SIGMON:TIME 2; RAWD:CSIGMON:SET 0,1; RAWD:SIGMON 1");
        }

        /// <summary>
        /// Reads the actual temperature and derives StartTemp and EndTemp. The start is raised to
        /// at least 0.3 above the actual value and rounded to one decimal: actual 24.37 with
        /// configured 20 gives 24.67, which becomes 24.7. EndTemp adds TempInterval, and an invalid
        /// end aborts the test.
        /// </summary>
        public void GetTemperature()
        {
            LCReplyData replyData = Instrument.SendCommand(this.ModuleUnderTest, "ACT:TEMP?");
            double actualTemp = Convert.ToDouble(replyData.Reply, System.Globalization.CultureInfo.InvariantCulture);
            mStartTemp = Convert.ToDouble(
                mTestData.TestValues.StartTemperature.ItemDef.Value.Val, System.Globalization.CultureInfo.InvariantCulture);

            if (mStartTemp < actualTemp + 0.3)
            {
                mStartTemp = actualTemp + 0.3;
                mStartTemp = Math.Round(mStartTemp, 1, System.MidpointRounding.AwayFromZero);
            }
            mTestData.ResultValues.StartTemp.Value = mStartTemp;
            mTestData.ResultValues.EndTemp.Value = mStartTemp + 
                Convert.ToDouble(mTestData.TestValues.TempInterval.TestXmlItem.VALUEVAL, System.Globalization.CultureInfo.InvariantCulture);

            if (!mTestData.ResultValues.EndTemp.IsValid)
                CommonProcs.ErrorAction(this, Agilent.LabDeviceToolkit.Xml.TESTSTATUS.AbortedbySystem, Strings.ErrorEndTemp);

            mTestData.ResultValues.Temperature.Value = actualTemp;
        }

        /// <summary>
        /// Returns the first index whose value is strictly greater than the searched value. If no
        /// sample qualifies, or the array is empty, it returns false with index 0.
        /// </summary>
        private bool FindSignalIndex(double[] sig, double searchedValue, out int index)
        {
            index = 0;

            for (int i = 0; i < sig.Length; i++)
            {
                if (sig[i] > searchedValue)
                {
                    index = i;
                    return true;
                }
            }

            return false;
        }
    }
}
