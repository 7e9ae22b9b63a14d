using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Convert = System.Convert;




// everything in LC namespaces are reuseable components
// they help with code reuse and with line utilization of LC modules and networks
// all reuseable components should be defined in LC namespaces.

namespace Agilent.LabDeviceToolkit.LC.FlexCube.TestDefs
{
    /// <summary>
    /// Defines the FixedLoopLeakTest entry point for each test run.
    /// </summary>
    public class FixedLoopLeakTest : LCEnhancedTestProcedure
    {

        //definitions, flags..
        enum WaitStates
        {
            NotInitialized,
            Waiting,
            Elapsed
        }

        const int NUMBER_STABILIZATION_VALUES = 10;

        string[] mRestoreInstructions = { "THRM?" };

        RestoreModule mRestoreTherm;
        FlushPumpDeliveryTestData mTestData;
        double mWaitTemp = 0d;
        ManualResetEvent mWaitEvent;
        LC1100Module mPump;
        LC1100Module mFlexCube;

        List<double> mLeftTempValues = new List<double>();
        List<double> mRightTempValues = new List<double>();

        protected override ResourceManager EmbeddedResources
        {
            get { return TestDefs.ResourceManager; }
        }

        protected override Collection<ResourceManager> ResourceStringManagers
        {
            get
            {
                Collection<ResourceManager> managers = base.ResourceStringManagers;
                // The test's own strings are put first so that they take precedence over the base
                // managers when a key is found in both.
                managers.Insert(0, Strings.ResourceManager);
                return managers;
            }
        }

        WaitStates mWaitState;

        // constructor
        public FixedLoopLeakTest()
        {
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);

            OnActual += new EventHandler<ComponentDataEventArgs>(HeaterCalibration_OnActual);

            // The UI culture is set to match the current culture, so resource strings come out in
            // the same language as the number and date formats.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            StaticFunctions.Culture = CultureInfo.CurrentCulture;
        }

        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            //close Valve
            Instrument.CloseChannel(mFlexCube, "MO");

            //Flex back to requirements
            mRestoreTherm.SendRestoreInstructions();
        }

        void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            mTestData = new FlushPumpDeliveryTestData(PluginData);
            mWaitEvent = new ManualResetEvent(false);

            mWaitState = WaitStates.NotInitialized;

            // The restore module is created with the "THRM?" query before any thermostat command
            // is sent, so the thermostat state it restores at the end is the one from before the
            // test.
            mRestoreTherm = new RestoreModule(this, ModuleUnderTest, mRestoreInstructions);

            // open Channel Flex Cube Valve
            Instrument.OpenChannel(ModuleUnderTest, "MO");
            // The valve module is kept here so that it can be made the module under test again
            // after switching to the pump.
            mFlexCube = ModuleUnderTest;

            FindPump();

            // The test aborts here on every run, so the steps below this point are reached only if
            // they are called from elsewhere.
            ErrorAction(this, TESTSTATUS.AbortedbySystem, "TEST IS NOT YET IMPLEMENTED!!!");
        }


        /// <summary>
        /// This method is used to find a Pump for this Test
        /// </summary>
        public void FindPump()
        {
            // The type is given as a pattern, so a pump of either matching model can be used; a
            // null result aborts the test.
            mPump = UIControls2.Utils.FindLCModuleOfType(Instrument.DeviceDriver, "[GK]1361A");

            if(mPump == null)
            {
                ErrorAction(this, TESTSTATUS.AbortedbySystem, "No suitable pump found!");
            }
        }

        /// <summary>
        /// This method is used to command the Pump as Module Under Test
        /// </summary>
        public void UsePumpAsModuleUnderTest()
        {
            ModuleUnderTest = mPump;
        }


        /// <summary>
        /// This method is used to command the Flex Cube as Module Under Test
        /// </summary>
        public void UseFlexCubeAsModuleUnderTest()
        {
            ModuleUnderTest = mFlexCube;
        }

        /// <summary>
        /// This method is used to command the Pump to start the Purge Mode
        /// </summary>
        public void StartPumpPurgeMode()
        {            
            if (mPump != null)
            {
                // Each purge command is sent only if the one before it was accepted, so a rejected
                // flow or time setting stops the sequence before purging starts.
                LCReplyData response = Instrument.SendCommand(mPump, "PFLW 0");
                if( response != null && response.IsAcceptedCommand == true)
                {
                    response = Instrument.SendCommand(mPump, "PTME 5");
                    if (response != null && response.IsAcceptedCommand == true)
                    {
                        response = Instrument.SendCommand(mPump, "PURG 1");                        
                    }
                }
            }
            else
            {
                ErrorAction(this, TESTSTATUS.AbortedbySystem, "Error while staring purge pump!");
            }
        }

        public void ReadPressure()
        {
        }

        /// <summary>
        /// This method is an event for reading Actuals
        /// </summary>
        void HeaterCalibration_OnActual(object sender, ComponentDataEventArgs e)
        {
            // check if the response is an actual
            LCActualsData response = e.Data as LCActualsData;

            // verify the response against the module we have issued the request to
            if (response.ModuleUniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier)
            {
                double current;
                // parse the response
                if (mTestData != null)
                {
                    current = response.GetActualDoubleParam("ACT:PRES?", 0);
                }
            }
        }


        public void EvaluateHeaterCalibration()
        {
        }

        // helper method for switching on the heater
        public void SwitchOnHeater()
        {
            LC1100CommonStateMachines common = Instrument.GetCommonStateMachines(ModuleUnderTest);

            // the 100 amps can only be switched on if they are READY
            if (common.ReadySTM == LC1100ReadySTM.Ready)
            {
                // if thermostat is already ON, continue the test (no need to use the SendAndWaitForEvent command).
                LCReplyData response = Instrument.SendCommand(ModuleUnderTest, "ACT:THRM?");
                // No accepted reply, or a reply below 1.0, means the thermostat is off; the reply
                // is parsed with the invariant culture.
                if (!response.IsAcceptedCommand || Convert.ToDouble(response.Reply, CultureInfo.InvariantCulture) < 1.0)
                {
                    // switch the 100Ampere power switch to ON
                    Instrument.SendAndWaitForEvent(ModuleUnderTest, "THRM 1", 30000, true, "2800");
                }
            }
        }

        void inputBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            UICustomInputBox inputBox = sender as UICustomInputBox;
            if (inputBox != null && inputBox.DialogResult == DialogResult.OK)
            {
                // Equal bounds keep the dialog open; the comparison is on the raw text, so "5" and
                // "5.0" count as different.
                e.Cancel = inputBox.TextBoxes[0].Text == inputBox.TextBoxes[1].Text;
                if (e.Cancel)
                {
                    return;
                }
                // When the texts differ, the dialog stays open only if the first value is greater
                // than the second.
                e.Cancel = inputBox.TextBoxes[0].Value.ToDouble() > inputBox.TextBoxes[1].Value.ToDouble();
            }
        }

        /// <summary>
        /// This method sets up the column heats and sets the temp. and waits
        /// </summary>
        public void SetAndWaitForTemperature(DataTestValue temp, DataTestValue time)
        {
            Instrument.SendManagedCommand(ModuleUnderTest, "SEP 1");
            Instrument.SendManagedCommand(ModuleUnderTest, "TEMP " + temp.ItemDef.Value.Val);
            Instrument.SendManagedCommand(ModuleUnderTest, "RTMP " + temp.ItemDef.Value.Val);
            // The event is reset before the wait state is set, so that a signal left over from an
            // earlier wait cannot end this one at once.
            mWaitEvent.Reset();
            // The target is parsed with the invariant culture so a decimal point in the configured
            // value parses the same on any system culture.
            mWaitTemp = Convert.ToDouble(temp.ItemDef.Value.Val, CultureInfo.InvariantCulture);
            mWaitState = WaitStates.Waiting;
            // The configured value is in seconds and is scaled to milliseconds; for example 90
            // gives a 90000 ms timeout.
            int timeout = (Convert.ToInt32(time.ItemDef.Value.Val) * 1000); // in milliseconds
            // The wait ends on timeout or when the event is set; the outcome is not checked, so
            // the caller continues either way.
            mWaitEvent.WaitOne(timeout, false);
        }

        /// <summary>
        /// This method shows error action (abort) if condition is not met
        /// </summary>
        public static void ErrorAction(LCBase test, TESTSTATUS stat, string Msg)
        {
            test.TestResult.SET_COMMENT = Msg;
            // The comment is set before the abort so that the message is already recorded when the
            // abort is reported.
            test.TestAutomation.Abort(stat);
        }
    }
}
