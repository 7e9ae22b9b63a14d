/*
 * Runs a two-point heater calibration on the module under test. When the test starts it creates
 * the data, wait event and restore helper the other steps use, opens the "MO" channel and starts
 * monitoring of ACT:TEMP and ACT:~RTMP. Each actuals update stores both readings and, during a
 * wait, releases the waiting step once the target is reached. The operator enters measured
 * temperatures at the low and high points, and the evaluation step sends both set points and both
 * measurements in L2PC and R2PC commands. When the test finishes, it closes the channel and sends
 * the restore instructions.
 */
using System;
using Agilent.LabDeviceToolkit.IO;
using System.Threading;
using Agilent.LabDeviceToolkit.Xml;
using System.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
using Agilent.LabDeviceToolkit.LC.Data;
using Convert = System.Convert;

namespace Agilent.LabDeviceToolkit.LC.CompactLC.HeaterCalibration
{
    public class HeaterCalibration : CompactLCBase
    {
        /// <summary>
        /// NotInitialized lasts until the first wait. Waiting makes the actuals handler compare
        /// readings with mWaitTemp, and Elapsed is set once they match.
        /// </summary>
        private enum WaitStates { NotInitialized, Waiting, Elapsed};

        private RestoreModule mRestoreTherm;
        /// <summary>
        /// Queries handed to RestoreModule at start; SendRestoreInstructions runs them back when
        /// the test finishes.
        /// </summary>
        string[] mRestoreInstructions = { "THRM?" };
        private HeaterCalibrationData mTestData;
        /// <summary>
        /// Shared between the step blocked in SetAndWaitForTemperature and the actuals handler that
        /// sets it. It stays set until it is reset.
        /// </summary>
        private ManualResetEvent mWaitEvent;
        private WaitStates mWaitState;
        private double mWaitTemp=  0.0;

        /// <summary>
        /// Handlers are attached once per instance, and per-run state is rebuilt in
        /// TestAutomation_Started.
        /// </summary>
        public HeaterCalibration()
        {
            TestAutomation.Started += new EventHandler<Agilent.LabDeviceToolkit.TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished+= new EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
            OnActual += new EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(HeaterCalibration_OnActual);
        }

        void TestAutomation_Finished(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
        {
            
            Instrument.CloseChannel(ModuleUnderTest, "MO");
            mRestoreTherm.SendRestoreInstructions();
        }

        void TestAutomation_Started(object sender, Agilent.LabDeviceToolkit.TestStartEventArgs e)
        {
            mTestData = new HeaterCalibrationData(PluginData);
            mWaitEvent = new ManualResetEvent(false);
            mWaitState = WaitStates.NotInitialized;
            mRestoreTherm = new RestoreModule(this, ModuleUnderTest, mRestoreInstructions);
            Instrument.OpenChannel(ModuleUnderTest, "MO");
            // Starts monitoring of exactly the two actuals that HeaterCalibration_OnActual reads
            // back by name.
            Instrument.SendManagedCommand(ModuleUnderTest, "MONI:STRT 1,\"ACT:TEMP?;ACT:~RTMP?\"");
        }

        void HeaterCalibration_OnActual(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            LCActualsData act = e.Data as LCActualsData;
            // Actuals from other modules are ignored.
            if (act.ModuleUniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier)
            {
                double aTemp = 0.0;
                double bTemp = 0.0;
                double val;
                mTestData.ResultValues.Temperature.Value = val = act.GetActualDoubleParam("ACT:TEMP");
                aTemp = val;
                mTestData.ResultValues.TemperatureRight.Value = val = act.GetActualDoubleParam("ACT:~RTMP");
                bTemp = val;
                if (mWaitState == WaitStates.Waiting)
                {
                    // Both sensors must agree within 0.1, and ACT:TEMP must be within 0.05 of the
                    // target. For a target of 40.0 with readings 40.03 and 39.96, the differences
                    // are 0.07 and 0.03, so the wait ends.
                    if ( Math.Abs(aTemp-bTemp)< 0.1 && Math.Abs (mWaitTemp-aTemp) < 0.05)
                    {
                        mWaitState = WaitStates.Elapsed;
                        mWaitEvent.Set();
                    }
                }                
            }
        }

        public void EvaluateHeaterCalibration()
        {
            // If the two measured temperatures are within 0.1 of each other, the calibration is
            // rejected and the test is aborted with MsgInvalidCalibrationValues.
            if (Math.Abs(mTestData.ResultValues.MeasTempLow.Value - mTestData.ResultValues.MeasTempHigh.Value) > 0.1) {

                string Lower;
                string Upper;

                LCReplyData rep;
                // Set points and measurements are interleaved and written in invariant culture.
                // Set points 40 and 60 measured as 40.3 and 59.8 give "L2PC 40,40.3,60,59.8".
                Lower = "L2PC " + Convert.ToString(mTestData.TestValues.FirstCalTemperature.TestXmlItem.VALUEVAL, CultureInfo.InvariantCulture) + "," + Convert.ToString(mTestData.ResultValues.MeasTempLow.Value, CultureInfo.InvariantCulture) + "," + Convert.ToString(mTestData.TestValues.SecondCalTemperature.TestXmlItem.VALUEVAL, CultureInfo.InvariantCulture) + "," + Convert.ToString(mTestData.ResultValues.MeasTempHigh.Value, CultureInfo.InvariantCulture);
                // Same four values as Lower; only the command name differs.
                Upper = "R2PC " + Convert.ToString(mTestData.TestValues.FirstCalTemperature.TestXmlItem.VALUEVAL, CultureInfo.InvariantCulture) + "," + Convert.ToString(mTestData.ResultValues.MeasTempLow.Value, CultureInfo.InvariantCulture) + "," + Convert.ToString(mTestData.TestValues.SecondCalTemperature.TestXmlItem.VALUEVAL, CultureInfo.InvariantCulture) + "," + Convert.ToString(mTestData.ResultValues.MeasTempHigh.Value, CultureInfo.InvariantCulture);

                EPTrace.InstrumentCommand(Lower);
                rep = Instrument.SendCommand(ModuleUnderTest, Lower);
                EPTrace.InstrumentReply(rep.UnParsed);
                // If L2PC is rejected, the test is aborted with the reply's localized description,
                // and R2PC is never sent.
                if (!rep.IsAcceptedCommand)
                    CommonProcs.ErrorAction(this, TESTSTATUS.AbortedbySystem, rep.CodeDescriptionLocalized);
                else
                {
                    EPTrace.InstrumentCommand(Upper);
                    rep = Instrument.SendCommand(ModuleUnderTest, Upper);
                    EPTrace.InstrumentReply(rep.UnParsed);
                    if (!rep.IsAcceptedCommand)
                        CommonProcs.ErrorAction(this, TESTSTATUS.AbortedbySystem, rep.CodeDescriptionLocalized);
                    else
                    {
                    }
                }
            }
            else CommonProcs.ErrorAction(this, TESTSTATUS.AbortedbyUser, Strings.MsgInvalidCalibrationValues);

        }

        public void SwitchOnHeater()
        {
            LC1100CommonStateMachines states = Instrument.GetCommonStateMachines(ModuleUnderTest);
            // Acts only while the ready state is NotReady. It reads ACT:THRM? and, if that is
            // below 1, sends "THRM 1" and waits up to 30000 ms for event "2800".
            if (states.ReadySTM == LC1100ReadySTM.NotReady)
            {
                LCReplyData rep = Instrument.SendCommand(ModuleUnderTest, "ACT:THRM?");
                if (Convert.ToDouble(rep.Reply, CultureInfo.InvariantCulture) < 1) Instrument.SendAndWaitForEvent(ModuleUnderTest,"THRM 1", 30000, true, "2800");
 	
            }
        }

        public void EnterMeasuredTemperatureLow()
        {
            UICustomInputBox msg = UICustomInputBox.CreateInLDTStyle();
            msg.TextBoxDefaultWidth = 50;
            msg.Text = TestXML.NAME_LOCALIZED;
            msg.Note = Strings.HeaterCalibStepDescLowerTemp;
            // Accepted entries lie within 1.6 of the set point, for example 38.4 to 41.6 for 40.
            // The box is prefilled with the set point.
            Range rng = new Range(mTestData.TestValues.FirstCalTemperature.Value - 1.6, mTestData.TestValues.FirstCalTemperature.Value + 1.6, Range.RangeType.WhiteList);
            msg.AddTextBox( Strings.HeaterCalibrationResultValMeasuredTempAtLowerCalibPoint, Strings.UnitCelsius, StaticFunctions.ConvertToUserReadableString( mTestData.TestValues.FirstCalTemperature.TestXmlItem.VALUEVAL), rng);
            msg.FormClosing += new System.Windows.Forms.FormClosingEventHandler(inputBox_FormClosing);
            // OK stores the first entered value in MeasTempLow; any other close aborts the test as
            // user-aborted.
            if (System.Windows.Forms.DialogResult.OK == msg.ShowDialog()) StaticFunctions.SetAndShowValue(mTestData.ResultValues.MeasTempLow, msg.Values[0] );
            else
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            }
        }
        
        public void EnterMeasuredTemperatureHigh()
        {
            UICustomInputBox msg = UICustomInputBox.CreateInLDTStyle();
            msg.TextBoxDefaultWidth = 50;
            msg.Text = TestXML.NAME_LOCALIZED;
            msg.Note = Strings.HeaterCalibStepDescUpperTemp;
            // Same ±1.6 window as the low point, centred on the second calibration temperature.
            Range rng = new Range(mTestData.TestValues.SecondCalTemperature.Value - 1.6, mTestData.TestValues.SecondCalTemperature.Value + 1.6, Range.RangeType.WhiteList);
            msg.AddTextBox(Strings.HeaterCalibrationResultValMeasuredTempAtUpperCalibPoint, Strings.UnitCelsius, StaticFunctions.ConvertToUserReadableString(mTestData.TestValues.SecondCalTemperature.TestXmlItem.VALUEVAL), rng);
            msg.FormClosing += new System.Windows.Forms.FormClosingEventHandler(inputBox_FormClosing);
            if (System.Windows.Forms.DialogResult.OK == msg.ShowDialog()) StaticFunctions.SetAndShowValue(mTestData.ResultValues.MeasTempHigh, msg.Values[0]);
            else TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
        }

        void inputBox_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            UICustomInputBox msg = sender as UICustomInputBox;
            if (msg != null)
                if (msg.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                }
        }

        public void SetAndWaitForTemperature(LC.Data.DataTestValue temp, LC.Data.DataTestValue time)
        {
            Instrument.SendManagedCommand(ModuleUnderTest, "TEMP " + temp.ItemDef.Value.Val);
            // The event must be reset before waiting, because an event left set by an earlier wait
            // would otherwise release this wait at once. mWaitTemp is assigned before mWaitState
            // becomes Waiting so the handler never compares against the old target.
            mWaitEvent.Reset();
            mWaitTemp = Convert.ToDouble(temp.ItemDef.Value.Val, CultureInfo.InvariantCulture);
            mWaitState = WaitStates.Waiting;
            // The time value is in seconds, so 600 gives a 600000 ms wait.
            int totaltime = Convert.ToInt32( (time.ItemDef.Value.Val))*1000;
            // On timeout the test is aborted with ErrorTimeOutHeater; if the target is reached,
            // the method returns normally.
            if ( !mWaitEvent.WaitOne(totaltime, false)) CommonProcs.ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorTimeOutHeater);
        }

        public void SetActTemp( LC.Data.DataResultValue temp)
        {
            // Copies the latest ACT:TEMP reading stored by the actuals handler.
            temp.Value = mTestData.ResultValues.Temperature.Value;
        }

    }
}
