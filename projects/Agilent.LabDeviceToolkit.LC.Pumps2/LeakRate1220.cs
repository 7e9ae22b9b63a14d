/*
 * Runs a three-phase leak-rate test on a single-channel pump as a series of public step methods.
 * PrepareLeakTest checks setup with the user and builds a numbered command sequence on the pump.
 * It also opens the RDSIGMON raw-data channel and stores the measurement parameters in
 * mLeakTestParameters. StartLeakRateTest runs that sequence. AcquireFlowData is called once per
 * phase to record a flow trace and its mean into PluginData. EvaluateData then combines the three
 * means into the primary, outlet-valve and system leak results.
 */
using System;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Common;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Analysis;
using System.Windows.Forms;
using Math = Agilent.LabDeviceToolkit.Analysis.Math;


namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Test steps for pumps whose module matches the 428[01]B pattern; the steps share state
    /// through mLeakTestParameters, the three flow arrays and PluginData.ResultValues.
    /// </summary>
    public class LeakRate1220 : PumpTestBase
    {
        /// <summary>
        /// Built only in PrepareLeakTest once the RDSIGMON setup is reached, and handed to every
        /// PressureCheck that AcquireFlowData creates; it stays null if preparation stops earlier.
        /// </summary>
        protected PressureCheckParameters mLeakTestParameters = null;

        /// <summary>
        /// Each flow array holds the trace of one AcquireFlowData phase: "2" fills this one, "3"
        /// the second intake array and "1" the delivery array.
        /// </summary>
        private double[] _FlowValuesIntake = null;

        private double[] _FlowValuesIntakeSecond = null;

        private double[] _FlowValuesDelivery = null;
        public LeakRate1220()
            : base()
        {
            // Any firmware revision from 0.0 to 99.99 is accepted for the matching module pattern.
            _FwCheck.AddModule("428[01]B", "428[01]B", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
            _ChannelConfig = SelectionRule.CHANNEL_SINGLE;
            _MinPressure = 200.0;
        }

        public void PrepareLeakTest()
        {
            AutoPrepareRun();

            if (!CheckPumpReady())
                return;

            // The prompts are shown only in attended runs; a Cancel on either one aborts the test
            // and returns before anything is sent to the pump.
            if (!mUnattendedFlag)
            {
                DialogResult dr = MessageDlg.ShowDialog(Strings.LeakRateTestStepNamePrepare, Strings.PressureTestStepDescInsertBlankNut);
                if (dr == DialogResult.Cancel)
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }

                DialogResult dr1 = MessageDlg.ShowDialog(Strings.LeakRateTestStepNamePrepare, Strings.OpenPurgeValveForPurging_StepDesc);
                if (dr1 == DialogResult.Cancel)
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                    return;
                }
            }


            // A failed configuration ends the step here, so no working pressure is computed and no
            // sequence is built.
            if (!ConfigurePumpTest(true))
                return;


            // The working pressure sits 100 below the system maximum, e.g. a MaxSystemPressure of
            // 400 gives 300; it must be set before ValueStr is read into the sequence below.
            PluginData.ResultValues["WorkingPressure"].Value = PluginData.ResultValues["MaxSystemPressure"].Value - 100.0;

            // delay1 goes into each of the three WAIT entries that follow a KPRS:STRT, and
            // strokeVolume and flow1 go into the opening STRK and FLOW entries.
            int delay1 = 24;
            int strokeVolume = 40;
            int flow1 = 1;

            // Passed through SendCommandPrepare into all three KPRS:STRT entries.
            double notparsedvalue = 0.01;

            string workingPressure = PluginData.ResultValues["WorkingPressure"].ValueStr;
            // The whole list goes to the pump in one SendCommand call, all under sequence number
            // 7. Each block after the first begins with a SYNC on the number that the block before
            // it passed to EVNT (5001 to 5004), and the IF/FI pairs depend on flag 5099, which is
            // cleared at the start and again after the first IF block.
            string[] cmds = new string[]
			{
					"COSY:RSET",
					"COSY:NEW 7",
					"COSY:CLR 7,5001",
					"COSY:CLR 7,5002",
					"COSY:CLR 7,5003",
					"COSY:CLR 7,5099",

					"COSY:ISEQ 7,'STRK " + strokeVolume + "'",
					"COSY:ISEQ 7, 'FLOW " + flow1 + "'",
					"COSY:ISEQ 7,'WPRS " + workingPressure + ",1'",
					"COSY:ISEQ 7, 'FLOW 0'",
					"COSY:EVNT 7,5001",

					"COSY:SYNC 7,5001",
					"COSY:IF 7,5099",
					"COSY:ISEQ 7,'FLOW 0.05'",
					"COSY:ISEQ 7,'WDEL 0,1'",
					"COSY:ISEQ 7,'FLOW 0.0'",
					"COSY:WAIT 7,2",
					"COSY:FI 7",
					"COSY:CLR 7,5099",


					"COSY:IPAR 7,'KPRS:STRT -1," + mICLPump.SendCommandPrepare(notparsedvalue) + ",99999'",
			        "COSY:WAIT 7," + delay1,

					"COSY:EVNT 7,5002",

					"COSY:SYNC 7,5002",
					"COSY:ISEQ 7,'KPRS:STOP'",
					"COSY:ISEQ 7,'FLOW 0.05'",
					"COSY:ISEQ 7,'WSUC 0,1'",
					"COSY:ISEQ 7,'FLOW 0.0'",
					"COSY:WAIT 7,2",

					"COSY:IPAR 7,'KPRS:STRT -1," + mICLPump.SendCommandPrepare(notparsedvalue) + ",99999'",
					"COSY:WAIT 7," + delay1,


					"COSY:EVNT 7,5003",

					"COSY:SYNC 7,5003",
					"COSY:IF 7,5099",
					"COSY:ISEQ 7,'KPRS:STOP'",
					"COSY:ISEQ 7,'FLOW 0.04'",
					"COSY:WAIT 7,8",
					"COSY:ISEQ 7,'FLOW 0.0'",
					"COSY:WAIT 7,2",

					"COSY:IPAR 7,'KPRS:STRT -1," + mICLPump.SendCommandPrepare(notparsedvalue) + ",99999'",
					"COSY:FI 7",

					"COSY:WAIT 7," + delay1,

					"COSY:EVNT 7,5004",

					"COSY:SYNC 7,5004",
					"COSY:ISEQ 7,'KPRS:STOP'",
			};


            int pressureScale = 1;

            // Dividing by a pressureScale of 1 leaves the integer maximum pressure unchanged.
            mLeakTestParameters = new PressureCheckParameters(PluginData.ResultValues["MaxSystemPressure"].ValueInt / pressureScale, 0, 1);
            mLeakTestParameters.MeasurementTime = 20000;
            mLeakTestParameters.MinTimeForConstPressure = 45000;
            mLeakTestParameters.MaxPressureDeviation = 3;
            mLeakTestParameters.WorkingFlow = 10;
            mLeakTestParameters.MeasurementTimeOut = 600000;
            mLeakTestParameters.PressureScale = 0.001;
            mLeakTestParameters.FlowScale = 1;
            mLeakTestParameters.RawDataCU_Name = "RDSIGMON";

            mLeakTestParameters.RawDataConfiguration = "";
            // A format string with two placeholders, which PressureCheck fills in when it uses
            // these parameters.
            mLeakTestParameters.KeepPressureConfiguration = "KPRS:STRT {0},-{1},99999";


            // The sequence and the raw-data setup are sent only if the RDSIGMON channel opens;
            // otherwise the test ends with an error.
            if (Instrument.OpenChannel(ModuleUnderTest, "RDSIGMON"))
            {
                try
                {
                    HandleReply(mICLPump.SendCommand(cmds));
                    // The raw-data configuration is sent only after the sequence list has been
                    // accepted by HandleReply.
                    HandleReply(mICLPump.SendCommand("RAWD:SIGMON:TIME 10;RAWD:CSIGMON:SET 0,1;RAWD:SIGMON 1"));
                }
                catch (Exception ex)
                {
                    // A failure here is traced and ends the test, unless the reply check has ended
                    // it already.
                    EPTrace.Info("Configure: " + ex.Message);
                    if (TestAutomation.IsRunning)
                        PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, ex.Message);

                }
            }
            else
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorOpenRdChannel);
            }
        }


        /// <summary>
        /// In attended runs, asks the user to close the purge valve; a Cancel aborts the test, and
        /// unattended runs skip the prompt.
        /// </summary>
        public void ClosePurgeValve()
        {
            if (mUnattendedFlag)
                return;

            DialogResult dr1 = MessageDlg.ShowDialog(Strings.ConfigurePurging_StepName, Strings.ClosePurgeValve_StepDesc);
            if (dr1 == DialogResult.Cancel)
            {
                TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            }
        }



        /// <summary>
        /// Takes a blocking flow measurement for phase "1", "2" or "3" and stores the trace as a
        /// signal and its mean as a leak result. Any other phase string stores nothing, but a
        /// PressureCheck is still created and disposed.
        /// </summary>
        public void AcquireFlowData(string phase)
        {
            PressureCheck flow = new PressureCheck(this, mICLPump.LcModule, mLeakTestParameters);
            try
            {
            switch (phase)
            {
                case "1":
                    flow._Parameters.MeasurementTime = 20000;
                    // The call blocks until the acquisition ends, so the array, signal and mean
                    // are all complete before the next line runs.
                    _FlowValuesDelivery = flow.AcquireFlowDataBlockingMode().ToArray();
                    PluginData.Signals["FlowDeliveryPhase"].AddYValues(_FlowValuesDelivery);
                    PluginData.ResultValues["LeakValueDeliveryPhase"].Value = Math.Mean(_FlowValuesDelivery);
                    break;
                case "2":
                    flow._Parameters.MeasurementTime = 20000;
                    _FlowValuesIntake = flow.AcquireFlowDataBlockingMode().ToArray();
                    PluginData.Signals["FlowIntakePhase"].AddYValues(_FlowValuesIntake);
                    PluginData.ResultValues["LeakValueIntakePhase"].Value = Math.Mean(_FlowValuesIntake);
                    break;
                case "3":
                    flow._Parameters.MeasurementTime = 20000;
                    _FlowValuesIntakeSecond = flow.AcquireFlowDataBlockingMode().ToArray();
                    PluginData.Signals["FlowIntakePhase2"].AddYValues(_FlowValuesIntakeSecond);
                    PluginData.ResultValues["LeakValueIntakePhaseSecond"].Value = Math.Mean(_FlowValuesIntakeSecond);
                    break;
            }
            }
            finally
            {
            // The PressureCheck is disposed even when the acquisition throws.
            flow.Dispose();
            }
        }

        /// <summary>
        /// Sends command unless the pump already reports a position above position with the piston
        /// reading that matches direction. Boolean.Parse and Double.Parse throw on strings they
        /// cannot parse, before anything is sent.
        /// </summary>
        public void MeasureEncoderPos(string direction, string position, string command)
        {
            bool dir = Boolean.Parse(direction);
            double pos = Double.Parse(position);

            LCReplyData reply0 = mICLPump.SendCommand("ACT:POS? 0");
            EPTrace.InstrumentReply(reply0.UnParsed);
            LCReplyData reply1 = mICLPump.SendCommand("ACT:PIST?");
            EPTrace.InstrumentReply(reply1.UnParsed);

            // For example, with direction "true" and position "10", a reply of 12 with piston 2
            // returns without sending. A reply of 8, or any piston value other than 2, sends
            // command.
            if (dir == true)
            {
                if (reply0.GetDoubleParam(0) > pos && (int)reply1.GetDoubleParam(0) == 2)
                    return;
                else
                    mICLPump.SendCommand(command);
            }
            else
            {
                if (reply0.GetDoubleParam(0) > pos && (int)reply1.GetDoubleParam(0) == 1)
                    return;
                else
                    mICLPump.SendCommand(command);
            }

        }


        /// <summary>
        /// In unattended runs, blocks the system before sending STRS with number 7, the same number
        /// under which PrepareLeakTest built the sequence.
        /// </summary>
        public void StartLeakRateTest()
        {
            if (mUnattendedFlag)
            {
                AutoBlockSystem();
            }
            HandleReply(mICLPump.SendCommand("STRS 7"));
        }


        /// <summary>
        /// Closes the run by unblocking the system or showing the open-purge dialog, then derives
        /// three leak results from the phase means stored by AcquireFlowData.
        /// </summary>
        public void EvaluateData()
        {
            if (mUnattendedFlag)
            {
                AutoUnblockSystem();
            }
            else
            {
                DoShowOpenPurgeDialog();
            }
            string[] leakvaluenames = { "LeakValuePrimaryLeak", "LeakValueOutletValve", "LeakValueSystemLeak" };
            EPTrace.Method();
            // The order matters because the system leak uses the outlet value computed on the line
            // before. For example, delivery 3.0, intake 1.0 and second intake 1.8 give primary
            // 1.2, outlet 0.8 and system 1.0, which always equals the first intake mean.
            PluginData.ResultValues["LeakValuePrimaryLeak"].Value = PluginData.ResultValues["LeakValueDeliveryPhase"].Value - PluginData.ResultValues["LeakValueIntakePhaseSecond"].Value;
            PluginData.ResultValues["LeakValueOutletValve"].Value = PluginData.ResultValues["LeakValueIntakePhaseSecond"].Value - PluginData.ResultValues["LeakValueIntakePhase"].Value;
            PluginData.ResultValues["LeakValueSystemLeak"].Value = PluginData.ResultValues["LeakValueIntakePhaseSecond"].Value - PluginData.ResultValues["LeakValueOutletValve"].Value;

            foreach (string s in leakvaluenames)
            {
                // A value below 0.5 keeps its number, but its displayed text is replaced with the
                // minimum-leak string.
                if (PluginData.ResultValues[s].Value < 0.5)
                {
                    PluginData.ResultValues[s].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum_0_5uL;
                }
            }
        }
    }
}
