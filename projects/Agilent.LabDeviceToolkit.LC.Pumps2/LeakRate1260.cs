/*
 * Runs a two-phase leak-rate test in which the pump measures each leak value itself, while this
 * class records flow and pressure around each measurement. PrepareLeakTest builds sequence 7 on
 * the pump. StartLeakRateTest opens the MO monitoring channel, hooks Instrument_OnActual and runs
 * the sequence, and QueryLKML reads each phase's result. Event numbers 5090 to 5093 in the
 * sequence come back through Instrument_OnEvent, which turns _CollectActualData on and off so that
 * samples are gathered only between each pair and then copied into the delivery or intake arrays.
 * TestAutomation_Finished, hooked in the constructor, undoes the setup.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.IO;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class LeakRate1260 : PumpTestBase
    {
        /// <summary>
        /// Set by Instrument_OnEvent and read by Instrument_OnActual; samples that arrive while it
        /// is false are dropped.
        /// </summary>
        private bool _CollectActualData = false;

        private double[] _PressureValuesIntake = null;

        private double[] _PressureValuesDelivery = null;

        private double[] _FlowValuesIntake = null;

        private double[] _FlowValuesDelivery = null;

        /// <summary>
        /// The working buffers are shared by both event handlers. They are cleared at 5090 and 5092
        /// and copied out at 5091 and 5093.
        /// </summary>
        private List<double> _FlowValues;
        private List<double> _PressureValues;

        public LeakRate1260()
            : base()
        {
            // Each entry pairs a module pattern with a second pattern and a firmware range;
            // several patterns require at least revision 6.33.
            _FwCheck.AddModule("131[01]B", "131[01]B", new ICL_FWRevision(6, 33), new ICL_FWRevision(99, 99));
            _FwCheck.AddModule("1311C", "1311C", new ICL_FWRevision(6, 33), new ICL_FWRevision(99, 99));
            _FwCheck.AddModule("5611A", "5611A", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
            _FwCheck.AddModule("131[01]A", "131[01][BC]", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
            _FwCheck.AddModule("131[01][BC]", "131[01][BC]", new ICL_FWRevision(6, 33), new ICL_FWRevision(99, 99));
            _FwCheck.AddModule("5611A", "5611A", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));
            _FwCheck.AddModule("131[01]A", "131[01][BC]", new ICL_FWRevision(0, 0), new ICL_FWRevision(99, 99));

            _ChannelConfig = SelectionRule.CHANNEL_SINGLE;
            _MinPressure = 200.0;

            _FlowValues = new List<double>();
            _PressureValues = new List<double>();

            // OnEvent is hooked for the object's whole lifetime, while OnActual is hooked only
            // when the test starts.
            OnEvent += new EventHandler<ComponentDataEventArgs>(Instrument_OnEvent);

            // The handler removes itself on the first Finished event, so the cleanup runs once per
            // instance.
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
        }

        public void PrepareLeakTest()
        {
            AutoPrepareRun();

            if (!CheckPumpReady())
                return;

            if (!mUnattendedFlag)
            {
                DialogResult dr = MessageDlg.ShowDialog(Strings.LeakRateTestStepNamePrepare, Strings.DialogPromptBlanknutPumpOutlet);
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

            if (!ConfigurePumpTest(true))
                return;

            // For example, a MaxSystemPressure of 400 gives a working pressure of 300, which is
            // read as text into the sequence below.
            PluginData.ResultValues["WorkingPressure"].Value = PluginData.ResultValues["MaxSystemPressure"].Value - 100.0;

            // Passed through SendCommandPrepare into the WAIT entries of both phases.
            double waitTime = 0.00;
            int strokeVolume = 40;
            int flow1 = 1;
            string workingPressure = PluginData.ResultValues["WorkingPressure"].ValueStr;

            // Two phases, each entered by a SYNC on the number the previous block raised. In each
            // phase, the LKM 27 step is bracketed by the EVNT pair 5090/5091 or 5092/5093, and
            // Instrument_OnEvent uses that same pair to start and stop sampling.
            string[] cmds = new string[]
			{
					"COSY:RSET",
					"COSY:NEW 7",
					"COSY:CLR 7,5001",
					"COSY:CLR 7,5002",
					"COSY:CLR 7,5003",

					"COSY:ISEQ 7,'STRK " + strokeVolume + "'",
					"COSY:ISEQ 7, 'FLOW " + flow1 + "'",
					"COSY:ISEQ 7,'WPRS " + workingPressure + ",1'",
					"COSY:ISEQ 7, 'FLOW 0'",
					"COSY:EVNT 7,5001",

					"COSY:SYNC 7,5001",
					"COSY:ISEQ 7,'FLOW 0.05'",
					"COSY:ISEQ 7,'WDEL 0,1'",
					"COSY:ISEQ 7,'FLOW 0.0'",
					"COSY:WAIT 7," + mICLPump.SendCommandPrepare(waitTime),

					"COSY:ISEQ 7,'FLOW 0.01'",
					"COSY:WAIT 7,0.2",
					"COSY:ISEQ 7,'FLOW 0.0'",

                    "COSY:EVNT 7, 5090",
                    "COSY:ISEQ 7,'LKM 27'",
					"COSY:EVNT 7, 5091",
					
					"COSY:EVNT 7,5002",

					"COSY:SYNC 7,5002",
					"COSY:ISEQ 7,'FLOW 0.05'",
					"COSY:ISEQ 7,'WSUC 0,1'",
					"COSY:ISEQ 7,'FLOW 0.0'",
					"COSY:WAIT 7," + mICLPump.SendCommandPrepare(waitTime),

					"COSY:ISEQ 7,'FLOW 0.01'",
					"COSY:WAIT 7,0.2",
					"COSY:ISEQ 7,'FLOW 0.0'",

					"COSY:EVNT 7, 5092",
                    "COSY:ISEQ 7,'LKM 27'",
					"COSY:EVNT 7, 5093",

					"COSY:EVNT 7,5003"
			};

            // A failure here is only traced, and the test is not aborted from this method.
            try
            {
                HandleReply(mICLPump.SendCommand(cmds));
                HandleReply(mICLPump.SendCommand("HIPR " + mICLPump.HighPressureLimit));
                // Sent without HandleReply, so its reply is not checked.
                mICLPump.SendCommand("FRMP 100");
            }
            catch (Exception ex)
            {
                EPTrace.Error("Prepare: " + ex.Message);
            }
        }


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

        public void StartLeakRateTest()
        {
            if (mUnattendedFlag)
            {
                AutoBlockSystem();
            }

            // If the MO channel cannot open, the test is marked aborted and no handler is hooked
            // and no sequence is started.
            if (!Instrument.OpenChannel(ModuleUnderTest, "MO"))
            {
                TestStatus = TESTSTATUS.AbortedbySystem;
                return;
            }

            // The handler is hooked before monitoring starts so that no early actuals are missed.
            Instrument.OnActual += new System.EventHandler<ComponentDataEventArgs>(Instrument_OnActual);
            try
            {
                // The FLOW and PRES names requested here are the keys that Instrument_OnActual
                // reads.
                HandleReply(mICLPump.SendCommand("MONI:STRT 1,'ACT:FLOW?;ACT:PRES?;'"));
                HandleReply(mICLPump.SendCommand("STRK 40"));
                HandleReply(mICLPump.SendCommand("STRS 7"));
            }
            catch (Exception ex)
            {
                EPTrace.Error("Start cosy: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the leak value measured by the pump into val, marks it at its limits, and attaches
        /// the flow and pressure traces that Instrument_OnEvent stored for phase "1" (delivery) or
        /// "2" (intake).
        /// </summary>
        public void QueryLKML(DataResultValue val, string phase)
        {
            EPTrace.Method();
            LCReplyData reply = mICLPump.SendCommand("LKML?");
            // A rejected query triggers the error action with an empty message.
            if (!reply.IsAcceptedCommand) PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "");

            // The reading is divided by 1000, e.g. 2500 gives 2.5. A second parameter of 0 marks
            // the maximum as reached and the result as invalid. The minimum test uses the scaled
            // reading, after the division.
            val.Value = reply.GetDoubleParam(0) / 1000;
            if (reply.GetDoubleParam(1) == 0)
            {
                PluginData.ResultValues[val.DefId].TestXmlItem.SET_VALUE = Strings.ResultLeakMaximumReached;
                PluginData.ResultValues[val.DefId].TestXmlItem.SET_ISVALID = false;
            }
            else if (val.Value < 0.1)
                PluginData.ResultValues[val.DefId].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum;

            // Any phase other than "1" or "2" triggers the error action with the phase in the
            // message.
            switch (phase)
            {
                case "1":
                    PluginData.Signals["PressureDeliveryPhase"].AddYValues(_PressureValuesDelivery);
                    PluginData.Signals["FlowDeliveryPhase"].AddYValues(_FlowValuesDelivery);
                    break;
                case "2":
                    PluginData.Signals["PressureIntakePhase"].AddYValues(_PressureValuesIntake);
                    PluginData.Signals["FlowIntakePhase"].AddYValues(_FlowValuesIntake);
                    break;
                default:
                    PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "Unknown Phase " + phase + " in QueryLKM");
                    break;
            }

        }

        /// <summary>
        /// Appends one flow and one pressure sample for each actuals message while collection is
        /// on.
        /// </summary>
        private void Instrument_OnActual(object sender, ComponentDataEventArgs e)
        {
            if (_CollectActualData)
            {
                LCActualsData data = e.Data as LCActualsData;
                // Flow is multiplied by 1000, e.g. 0.0025 becomes 2.5, while pressure is stored as
                // received.
                _FlowValues.Add(data.GetActualDoubleParam("FLOW", 0) * 1000);
                _PressureValues.Add((data.GetActualDoubleParam("PRES", 0)));
            }
        }

        /// <summary>
        /// Handles sync events from the sequence by sub-number and traces leak-measurement status
        /// codes; any other code is ignored.
        /// </summary>
        private void Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData data = e.Data as LCEventData;
            int id = data.CodeNumber;
            switch (id)
            {
                case 300: //Sync event
                    int subid = data.ParamNumber;
                    switch (subid)
                    {
                        // The start markers clear the buffers and start collection; the end
                        // markers copy the buffers into arrays and stop it.
                        case 5090:
                            _FlowValues.Clear();
                            _PressureValues.Clear();
                            _CollectActualData = true;
                            break;
                        case 5091:
                            _FlowValuesDelivery = _FlowValues.ToArray();
                            _PressureValuesDelivery = _PressureValues.ToArray();
                            _CollectActualData = false;
                            break;
                        case 5092:
                            _FlowValues.Clear();
                            _PressureValues.Clear();
                            _CollectActualData = true;
                            break;
                        case 5093:
                            _FlowValuesIntake = _FlowValues.ToArray();
                            _PressureValuesIntake = _PressureValues.ToArray();
                            _CollectActualData = false;
                            break;
                    }
                    break;
                // These codes are only traced and do not change any result.
                case 2245:
                    EPTrace.Info("Leak measurement succeeded");
                    break;
                case 2246:
                    EPTrace.Info("Leak measurement failed");
                    break;
                case 2247:
                    EPTrace.Info("Initial leak measurement failed");
                    break;
                case 2248:
                    EPTrace.Info("Initial leak measurement passed");
                    break;
            }

        }
        /// <summary>
        /// Ends the run by unblocking the system in unattended mode or showing the open-purge
        /// dialog otherwise, then unhooks the actuals handler and closes the MO channel.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // A new delegate to the same instance method compares equal to the one that was added,
            // so this removes the subscription.
            TestAutomation.Finished -= new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);

            if (mUnattendedFlag)
            {
                AutoUnblockSystem();
            }
            else
            {
                DoShowOpenPurgeDialog();
            }
            try
            {
                // Unhooking and closing are wrapped so that a failure is only traced as an error.
                Instrument.OnActual -= new System.EventHandler<ComponentDataEventArgs>(Instrument_OnActual);
                Instrument.CloseChannel(ModuleUnderTest, "MO");
            }
            catch (Exception ex)
            {
                EPTrace.TraceLine("LeakRate1260 Finished: " + ex.Message, EPTraceLevels.Error);
            }
        }
    }
}
