/*
 * Reads the flow and duration limits from plugin data, switches the pump on and records signal 2,
 * then runs a single pump sequence that calls BKPR:STRT with the pressure, flow and time values.
 * Prepare must run before Run, because Run reads MaxFlow and TimeInSeconds, which only
 * ReadTestValues sets. When the test finishes, the handler stops the signal recording and sends
 * stop commands to the pump.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class KeepPressureTest : PumpTestBase
    {
        private DataResultValue MaxFlow { get; set; }

        private DataResultValue TimeInSeconds { get; set; }

        /// <summary>
        /// The Finished handler removes itself, so it runs once for each subscription made here.
        /// </summary>
        public KeepPressureTest()
        {
            ChannelConfig = SelectionRule.CHANNEL_SINGLE;
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
        }

        public void Prepare()
        {
            //Acquire all the parameters;
            ReadTestValues();
            AutoPrepareRun();
            // If configuration fails, Prepare stops here without switching the pump on or starting
            // the pressure recording.
            if (!ConfigurePumpTest(new PrepareDialogConfig()))
            {
                return;
            }
            try
            {
                if (!mICLPump.SwitchOn()) TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                // The container is kept in a field so the Finished handler can stop its recording.
                _PressureSignal = new SignalContainer();
                mICLPump.RecordSignal(2, _PressureSignal);
            }
            catch (Exception ex)
            {
                EPTrace.Error("Prepare: " + ex.Message);
                TestResult.SET_COMMENT = ex.Message;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        public void Run()
        {
            EPTrace.Info("====== Start delivery ======");
            // Sequence 42 runs a single pass, and its last step deletes the sequence itself. For
            // example, with MaxPressure 400, MaxFlow 5 and a time of 60, the step reads BKPR:STRT
            // 400,5,60.
            List<string> commands = new List<string>
            {
                "COSY:NEW 42",
                "COSY:CLR 42,1000",
                string.Format("COSY:ISEQ 42,'BKPR:STRT {0},{1},{2}'", MaxPressure, MaxFlow.Value, TimeInSeconds.ValueInt),
                "COSY:EVNT 42,1000",
                "COSY:ISEQ 42,'COSY:DEL 42'",
            };
            LCReplyData response = mICLPump.SendCommand(commands.ToArray());
            if (!response.IsAcceptedCommand)
            {
                AddLogLine(string.Format("Failed to configure pump!\r\n{0}", response.Reply), LOG_CATEGORY.LogError);
                TestAutomation.Abort();
                return;
            }
            EventContainer recorder = mICLPump.RecordEvents();
            // Execute COSY
            ICL_Reply reply = mICLPump.SendAndWaitForEvent("STRS 42", true, new string[] { "110", "300", "111" }, (TimeInSeconds.ValueInt + 15) * 1000);
            if (!reply.Succeeded)
            {
                AddLogLine(string.Format("Error while executing analysis: \r\n{0}", reply.Result), LOG_CATEGORY.LogError);
                TestAutomation.Abort();
            }
            else
            {
                // Pass depends only on the reply succeeding; no value from the recorded pressure
                // signal is checked here.
                TestAutomation.Finish(TESTSTATUS.Passed);
            }
        }

        /// <summary>
        /// Copies each TestValues entry into its matching ResultValues entry and keeps that result
        /// object. A missing key throws, and Prepare calls this outside its try block.
        /// </summary>
        private void ReadTestValues()
        {
            DataResultValue flow;
            if (!PluginData.ResultValues.TryGetValue("ConfiguredFlow", out flow))
                throw new Exception("ConfiguredFlow not configured!");
            DataTestValue maxFlow;
            if (!PluginData.TestValues.TryGetValue("MaxFlow", out maxFlow))
                throw new Exception("MaxFlow not configured!");
            flow.Value = maxFlow.Value;
            MaxFlow = flow;

            DataResultValue dataTime;
            if (!PluginData.ResultValues.TryGetValue("ConfiguredTime", out dataTime))
                throw new Exception("ConfiguredTime not configured!");
            DataTestValue timeSecond;
            if (!PluginData.TestValues.TryGetValue("TimeInSeconds", out timeSecond))
                throw new Exception("TimeInSeconds not configured!");
            dataTime.ValueInt = timeSecond.ValueInt;
            TimeInSeconds = dataTime;
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            if (_PressureSignal != null)
                _PressureSignal.Recording = false;
            TestAutomation.Finished -= new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            try
            {
                // The extra TIVO and VAPO stops are sent only to pumps matching type 4204, while
                // BKPR:STOP is sent to all.
                if (mICLPump.MatchesType("4204"))
                {
                    mICLPump.SendCommand("TIVO:STOP");
                    mICLPump.SendCommand("VAPO:STOP");
                }
                mICLPump.SendCommand("BKPR:STOP");
            }
            catch(Exception ex)
            {
                EPTrace.Error("Cleanup: " + ex.Message);
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }
    }
}
