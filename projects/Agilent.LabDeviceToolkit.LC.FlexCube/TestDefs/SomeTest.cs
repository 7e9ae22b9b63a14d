using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Resources;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Globalization;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;
using Convert = System.Convert;

using Agilent.LabDeviceToolkit.Windows.Forms;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;

namespace Agilent.LabDeviceToolkit.LC.FlexCube.TestDefs
{
    ///<summary>
    ///  Test Heater Calibration of FlexCube
    ///  Set thermostat temperature and wait for the instrument to reach it
    ///  Get instrument actual temperature of left and right sides
    ///  Let the user enter the measured temperatures of both sides
    ///  Apply values by commands
    ///</summary>
    ///<version version="1.0">
    ///  New
    ///  - first implementation of FlexCube calibration and test
    ///</version>
    public class SomeTest : LCEnhancedTestProcedure
    {
        /// <summary>
        /// number of values for temperature stabilization
        /// </summary>
        const int NUMBER_STABILIZATION_VALUES = 10;

        /// <summary>
        /// restore instructions for heaters to off
        /// </summary>
        private RestoreModule mRestoreTherm;

        /// <summary>
        /// Values specific for Flexcube
        /// </summary>
        SomeTestData mTestData;

        /// <summary>
        /// wait event data
        /// </summary>
        ManualResetEvent mWaitEvent;
        double mWaitTemp = 0;

        /// <summary>
        /// Internal data
        /// </summary>
        private enum WaitStates
        {
            /// <summary>
            /// nothing happened yet
            /// </summary>
            NotInitialized = 0,
            /// <summary>
            /// Still waiting for the temperature to get stable
            /// </summary>
            Waiting,
            /// <summary>
            /// No more waiting, take over stations
            /// </summary>
            Elapsed
        }
        WaitStates mWaitState;
        

        /// <summary>
        /// use Resource for Embedded Strings
        /// </summary>
        protected override ResourceManager EmbeddedResources
        {
            get
            {
                return TestDefs.ResourceManager;
            }
        }

        /// <summary>
        /// Use strings from Strings.resx in additional to TestDefs.resx for locale names of controls.
        /// </summary>
        protected override Collection<ResourceManager> ResourceStringManagers
        {
            // Use strings from Strings in addition to localized text in TestDefs.
            get
            {
                Collection<ResourceManager> baseResourceStringManagers = base.ResourceStringManagers;
                // Inserting at index 0 makes Strings looked up before the base resource managers.
                baseResourceStringManagers.Insert(0, Strings.ResourceManager);
                return baseResourceStringManagers;
            }

        }
#region TestStepSetup

        /// <summary>
        /// Dummy variable for restore data 
        /// </summary>
        string [] mRestoreInstructions = {"THRM?"};

        /// <summary>
        /// temperature values for stabilization recognition
        /// </summary>
        List<double> mLeftTempValues = new List<double> ();
        List<double> mRightTempValues = new List<double> ();

        /// <summary>
        /// constructor
        /// </summary>
        public SomeTest()
        {
            // HACK: LDT bug! Thread.CurrentUICulture should be follwo to Thread.CurrentCulture
            // but it happens occationally. So setting this to be sure, that UI uses local language
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

            // set global static culture, so that stati functions yield the same as this here.
            StaticFunctions.Culture = CultureInfo.CurrentUICulture;

            this.TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            this.TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);

            // Pressure actuals update the pressure result once the Started handler has created
            // the test data; earlier ones are ignored.
            base.OnActual += new EventHandler<ComponentDataEventArgs>(HeaterCalibration_OnActual);
        }

        /// <summary>
        /// Relies on the Started handler having created the restore module; the heater restore
        /// instructions are sent after the channel is closed.
        /// </summary>
        void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // close Channel
            this.Instrument.CloseChannel(this.ModuleUnderTest, "MO");

            // reset thermostat frontside data to manual
            mRestoreTherm.SendRestoreInstructions();
        }

        void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            // Get the FlexCube Specific Data
            mTestData = new SomeTestData(this.PluginData);
            if (null != mWaitEvent)
                mWaitEvent.Close();
            mWaitEvent = new ManualResetEvent(false);
            mWaitState = WaitStates.NotInitialized;

            mRestoreTherm = new RestoreModule(this,this.ModuleUnderTest, mRestoreInstructions);

            // Predefined values
            StaticFunctions.SetAndShowValue(mTestData.ResultValues.ResValFirstCalTemperature, 30.0);
            StaticFunctions.SetAndShowValue(mTestData.ResultValues.ResValPressure, 10.0);
                
            MessageBox.Show("Bla Bla");
        }

        /// <summary>
        /// adopt limits to module type, here temperature due to thermal fuse setting
        /// </summary>
        public void AdoptLimitsToModuleType()
        {
            // Checked in this order, C types get 100, B types 80, and any other type falls through
            // to 60.
            if (ModuleUnderTest.ModuleType.Contains("G1316C") || ModuleUnderTest.ModuleType.Contains("K1316C"))
            {
                mTestData.Limits.MaximumTemperature.XmlItemAsValue.LIMITVAL = 100;
                return;
            }
            if (ModuleUnderTest.ModuleType.Contains("G1316B") || ModuleUnderTest.ModuleType.Contains("K1316B"))
            {
                mTestData.Limits.MaximumTemperature.XmlItemAsValue.LIMITVAL = 80;
                return;
            }
            // default for G1316A
            mTestData.Limits.MaximumTemperature.XmlItemAsValue.LIMITVAL = 60;
        }
#endregion
#region TestHelpers
        /// <summary>
        /// Check the firmware revision of the module under test.
        /// </summary>
        public void CheckFirmwareRevision()
        {
            if (null != ModuleUnderTest)
            {
                string [] strVersion = ModuleUnderTest.ModuleFWRevision.Split('.');
                // Expects a revision with at least three dot-separated parts; fewer parts throw
                // when an index is missing, and a non-numeric part throws in the conversion.
                int oo = Convert.ToInt32(strVersion[1]);

                if (5 > oo)
                {
                }
                else if ( 5 == oo )
                {
                    if (1 > Convert.ToInt32(strVersion[2]))
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Displays the confirm start dialog. When the user cancels the dialog, 
        /// the test will be aborted.
        /// </summary>
        public void ConfirmStart()
        {
            if (DialogResult.Cancel == this.ShowMessageBox("", UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.OkCancel))
            {
                this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            }
        }

        /// <summary>
        /// get and check state of thermostat standby
        /// </summary>
        /// <param name="Initial">really for initial restore data</param>
        private void CheckThermostatState(bool Initial)
        {
        }
#endregion
#region HeaterCalibration

        void HeaterCalibration_OnActual(object sender, ComponentDataEventArgs e)
        {
            LCActualsData actuals = e.Data as LCActualsData;

            // Actuals from other modules on the same instrument are ignored; the cast yields null
            // for other data types, which would throw here.
            if (null != mTestData && this.ModuleUnderTest.ModuleUniqueIdentifier == actuals.ModuleUniqueIdentifier)
            {
                double pressureValue = 0.0;
                pressureValue = actuals.GetActualDoubleParam("ACT:PRES?", 0); 
                StaticFunctions.SetAndShowValue(mTestData.ResultValues.ResValPressure, pressureValue);
            }
        }

        /// <summary>
        /// Evaluate Calibration Heater States
        /// </summary>
        public void EvaluateHeaterCalibration()
        {
            double tempLow = StaticFunctions.ConvertToDouble(mTestData.ResultValues.MeasTempLowLeft.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED);
            double tempHigh = StaticFunctions.ConvertToDouble(mTestData.ResultValues.MeasTempHighLeft.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED);

            // Low and high measurements closer than 0.1 degrees would give no usable two-point
            // slope, so no calibration command is sent.
            if (Math.Abs(tempLow - tempHigh) > 0.1)
            {
                // Enter Calibrate state of left and right thermostat
                string cmd;
                // The invariant culture keeps a decimal point in the command regardless of the
                // operator's locale, for example "L2PC 30, 30.4, 60, 60.9".
                cmd = String.Format(CultureInfo.InvariantCulture, "L2PC {0}, {1}, {2}, {3}",
                    mTestData.TestValues.FirstCalTemperature.TestXmlItem.VALUEVAL,
                    tempLow,
                    mTestData.TestValues.SecondCalTemperature.TestXmlItem.VALUEVAL,
                    tempHigh);

                // The right side is calibrated only when the left command was accepted.
                if (this.Instrument.SendManagedCommand(this.ModuleUnderTest, cmd))
                {
                    tempLow = StaticFunctions.ConvertToDouble(mTestData.ResultValues.MeasTempLowRight.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED);
                    tempHigh = StaticFunctions.ConvertToDouble(mTestData.ResultValues.MeasTempHighRight.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED);
                    cmd = String.Format(CultureInfo.InvariantCulture, "R2PC {0}, {1}, {2}, {3}",
                        mTestData.TestValues.FirstCalTemperature.TestXmlItem.VALUEVAL,
                        tempLow,
                        mTestData.TestValues.SecondCalTemperature.TestXmlItem.VALUEVAL,
                        tempHigh);
                    this.Instrument.SendManagedCommand(this.ModuleUnderTest, cmd);
                }
            }
        }
#endregion
#region SwitchOnThermostat
        public void SwitchOnHeater()
        {
            LC1100CommonStateMachines cmStates = this.Instrument.GetCommonStateMachines(this.ModuleUnderTest);
            // The heater is only switched on while the module reports the tune ready state;
            // otherwise nothing is sent.
            if (LC1100ReadySTM.Ready == cmStates.ReadySTM)
            {
                LCReplyData reply = this.Instrument.SendCommand(this.ModuleUnderTest, "ACT:THRM?");
                // No accepted reply, or a reply below 1.0, is read as heater off; the reply is
                // parsed in the invariant culture.
                if (!reply.IsAcceptedCommand || Convert.ToDouble(reply.Reply, CultureInfo.InvariantCulture) < 1.0 ) 
                {
                    // Waits up to 30 seconds for event 2800 after switching the thermostat on.
                    this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, 
                                                        "THRM 1", 30000, true, "2800");
                }
            }
        }
#endregion
#region EnterCalibrationTemperatures
        /// <summary>
        /// Enter the temperatures from the constants that will be used in the calibrate heater test.
        /// </summary>
        public void EnterCalibrationTemperatures()
        {
            UICustomInputBox inputBox = UICustomInputBox.CreateInLDTStyle();
            inputBox.TextBoxDefaultWidth = 50;
            inputBox.Text = this.TestXML.NAME_LOCALIZED;

		inputBox.Note = "";
            Range range = new Range(20, 80, Range.RangeType.WhiteList);

            // The handler blocks OK on invalid input, so the values read below satisfy its rules.
            inputBox.FormClosing += new FormClosingEventHandler(inputBox_FormClosing);

            if (DialogResult.OK == inputBox.ShowDialog())
            {
                // First temperature is copied from item definition into the test item, the second
                // the other way; both end up holding the same text.
                mTestData.TestValues.FirstCalTemperature.ItemDef.Value.Val = inputBox.Values[0].ToLCNumberString();
                mTestData.TestValues.FirstCalTemperature.TestXmlItem.VALUEVAL = mTestData.TestValues.FirstCalTemperature.ItemDef.Value.Val;
                mTestData.TestValues.SecondCalTemperature.TestXmlItem.VALUEVAL = inputBox.Values[1].ToLCNumberString();
                mTestData.TestValues.SecondCalTemperature.ItemDef.Value.Val = mTestData.TestValues.SecondCalTemperature.TestXmlItem.VALUEVAL;
                StaticFunctions.SetAndShowValue(mTestData.ResultValues.ResValFirstCalTemperature, inputBox.Values[0]);
                StaticFunctions.SetAndShowValue(mTestData.ResultValues.ResValSecondCalTemperature, inputBox.Values[1]);
            }
            else
                this.TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
        }

        /// <summary>
        /// Validate the second value is larger, and the two values are not equal.
        /// If the values are not valid, the form does not close.
        /// </summary>
        void inputBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            UICustomInputBox senderForm = sender as UICustomInputBox;
            if (null != senderForm && DialogResult.OK == senderForm.DialogResult)
            {
                // Equal values are rejected first; after that the first value must not exceed
                // the second.
                e.Cancel = senderForm.TextBoxes[0].Value.ToDouble() == senderForm.TextBoxes[1].Value.ToDouble();
                if (!e.Cancel)
                    e.Cancel = senderForm.TextBoxes[0].Value.ToDouble() > senderForm.TextBoxes[1].Value.ToDouble();
            }
        }
#endregion
#region TestWaitAndSetTemperature
        public void SetAndWaitForTemperature(DataTestValue temp, DataTestValue time)
        {
            // Both setpoint commands take the temperature text unchanged, so it must already be in
            // instrument number format.
            this.Instrument.SendManagedCommand(this.ModuleUnderTest, "SEP 1");

            this.Instrument.SendManagedCommand(this.ModuleUnderTest, "TEMP " + temp.ItemDef.Value.Val);
            this.Instrument.SendManagedCommand(this.ModuleUnderTest, "RTMP " + temp.ItemDef.Value.Val);

            // Reset before the state change so a signal from an earlier wait cannot end this one
            // early.
            mWaitEvent.Reset();
            mWaitTemp = Convert.ToDouble(temp.ItemDef.Value.Val, CultureInfo.InvariantCulture);
            mWaitState = WaitStates.Waiting;

            // The time value is taken as seconds; on timeout the method returns the same as on a
            // signal.
            int waitSeconds = Convert.ToInt32(time.ItemDef.Value.Val) * 1000;
            if (!mWaitEvent.WaitOne (waitSeconds, false))
            {
            }
        }
#endregion
#region CalibrationValues
        public void GetAndSetCalibrationValueLow()
        {
            UICustomInputBox inputBox = UICustomInputBox.CreateInLDTStyle();
            inputBox.TextBoxDefaultWidth = 50;
            inputBox.Text = this.TestXML.NAME_LOCALIZED;

            double calTemp = Convert.ToDouble(mTestData.TestValues.FirstCalTemperature.ItemDef.Value.Val, CultureInfo.InvariantCulture);
            Range range = new Range(calTemp - 1.6, calTemp + 1.6, Range.RangeType.WhiteList);
            if (DialogResult.OK == inputBox.ShowDialog())
            {
                // The instrument's current left and right readings are stored beside the
                // operator's measurements at the same moment.
                SetActTempLeft(mTestData.ResultValues.ActTempLowLeft);
                StaticFunctions.SetAndShowValue(mTestData.ResultValues.MeasTempLowLeft, inputBox.Values[0]);

                SetActTempRight(mTestData.ResultValues.ActTempLowRight);
                StaticFunctions.SetAndShowValue(mTestData.ResultValues.MeasTempLowRight, inputBox.Values[1]);
            }
            else
                this.TestAutomation.AbortByUser();
        }

        public void GetAndSetCalibrationValueHigh()
        {
            UICustomInputBox inputBox = UICustomInputBox.CreateInLDTStyle();
            inputBox.TextBoxDefaultWidth = 50;
            inputBox.Text = this.TestXML.NAME_LOCALIZED;
            double calTemp = Convert.ToDouble(mTestData.TestValues.SecondCalTemperature.ItemDef.Value.Val, CultureInfo.InvariantCulture);
            Range range = new Range(calTemp - 1.6, calTemp + 1.6, Range.RangeType.WhiteList);
            if (DialogResult.OK == inputBox.ShowDialog())
            {
                SetActTempLeft(mTestData.ResultValues.ActTempHighLeft);
                StaticFunctions.SetAndShowValue(mTestData.ResultValues.MeasTempHighLeft, inputBox.Values[0]);

                SetActTempRight(mTestData.ResultValues.ActTempHighRight);
                StaticFunctions.SetAndShowValue(mTestData.ResultValues.MeasTempHighRight, inputBox.Values[1]);
            }
            else
                this.TestAutomation.AbortByUser();
        }

        public void SetActTempLeft(DataResultValue temp)
        {
            // Copies the displayed localized text, not a parsed number.
            StaticFunctions.SetAndShowValue(temp, mTestData.ResultValues.Temperature.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED);
        }

        public void SetActTempRight(DataResultValue temp)
        {
            StaticFunctions.SetAndShowValue(temp, mTestData.ResultValues.TemperatureRight.TestXmlItem.NAMEDVALUE_VALUE_LOCALIZED);
        }
#endregion
#region ErrorHandler

        /// <summary>
        /// The message is stored as the result comment before aborting so it is kept with the
        /// aborted result.
        /// </summary>
        public static void ErrorAction (LCBase test, TESTSTATUS stat, string Msg)
        {
            test.TestResult.SET_COMMENT = Msg;
            test.TestAutomation.Abort (stat);
        }
#endregion
    }
}
