/*
 * Runs a valve leak self-test on a pump. The constructor registers a firmware check, selects a
 * single channel and subscribes a cleanup handler to the test's Finished event. ValveTest_Prepare
 * switches the pump on and starts recording a signal into _PressureSignal. ValveTest_SystemLeak
 * then visits valve positions 1 to 6 and 8; at each one it stores a leak result, marks the end on
 * the charts and relieves pressure. When the test finishes, the handler stops recording,
 * unsubscribes itself and sends stop commands to the pump.
 */
using System;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.SelfTest
{
    public class ValveLeak_G4204 : PumpTestBase
    {
        /// <summary>
        /// Registers the matching module identifiers with revisions 6.50 and 99.99 for the firmware
        /// check. It also hooks TestAutomation_Finished, so cleanup runs once the test ends.
        /// </summary>
        public ValveLeak_G4204()
        {
            _FwCheck.AddModule("4204A|7104A", "4204A|7104A", new
                ICL_FWRevision(6, 50),
                new ICL_FWRevision(99, 99));
            _ChannelConfig = SelectionRule.CHANNEL_SINGLE;

            TestAutomation.Finished += new
                EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
        }

        /// <summary>
        /// Sends PURG 1, waits one second, then sends PURG 0. The steps run in that order so each
        /// position's measurement starts after this pause.
        /// </summary>
        private void ReleasePressure()
        {
            HandleReply(mICLPump.SendCommand("PURG 1"));
            System.Threading.Thread.Sleep(1000);
            HandleReply(mICLPump.SendCommand("PURG 0"));
        }

        /// <summary>
        /// Places one vertical marker at the same X position on all four charted signals, so every
        /// chart marks the same point in time.
        /// </summary>
        private void AddXMarker(string text, System.Drawing.Color color)
        {
            DataSignal pressureSignal = PluginData.Signals["Pressure"];
            DataSignal flowSignal = PluginData.Signals["Flow"];
            DataSignal primaryPistonSignal = PluginData.Signals["Primary_Piston"];
            DataSignal secondaryPistonSignal = PluginData.Signals["Secondary_Piston"];
            // With no pressure samples yet, the marker falls back to 0.01.
            double markerStart = 0.01;
            if (pressureSignal.YValues != null)
            {
                // The marker goes at the end of the data recorded so far. For example, 500 samples
                // with an X_STEP of 0.1 put it at 50.
                markerStart = pressureSignal.YValues.Length * pressureSignal.TestXmlItem.X_STEP;
            }
            pressureSignal.TestXmlItem.AddSignalMarkerX(text, markerStart, color);
            flowSignal.TestXmlItem.AddSignalMarkerX(text, markerStart, color);
            primaryPistonSignal.TestXmlItem.AddSignalMarkerX(text, markerStart, color);
            secondaryPistonSignal.TestXmlItem.AddSignalMarkerX(text, markerStart, color);
        }

        public void ValveTest_Prepare()
        {
            // A failed configuration returns at once, and the pump is not switched on.
            if (!ConfigurePumpTest(true))
                return;
            {				

				try
                {
                    // If SwitchOn reports failure, the test is aborted, and the code still goes on
                    // to create the signal container.
                    if (!mICLPump.SwitchOn())
                        TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    _PressureSignal = new
                      Agilent.LabDeviceToolkit.LC.InstrumentControl.SignalContainer();
                    // Records signal 2 into _PressureSignal. This container is the one the
                    // Finished handler stops.
                    mICLPump.RecordSignal(2,
                                          _PressureSignal);
                }
                catch (System.Exception ex)
                {
                    EPTrace.Error("Prepare: " + ex.Message);
                    TestResult.SET_COMMENT = ex.Message;
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                }
            }
        }


        public void ValveTest_SystemLeak()
		{
            EPTrace.Info("====== Start system leak check ======");
            try
            {
                // Purges channel A before the first measurement.
                mICLPump.PurgePump(PumpChannel.A, 2.0, 1);
                // Each block sets a valve position with VAPO, stores MeasureSysLeak's return under
                // a matching SystemLeakN key, adds a coloured marker and releases pressure before
                // the next position.
                HandleReply(mICLPump.SendCommand("VAPO 1, 3"));
                PluginData.ResultValues["SystemLeak1"].Value = MeasureSysLeak();
                AddXMarker("End System Leak pos 1", System.Drawing.Color.Red);
                ReleasePressure();
                HandleReply(mICLPump.SendCommand("VAPO 2, 3"));
                PluginData.ResultValues["SystemLeak2"].Value = MeasureSysLeak();
                AddXMarker("End System Leak pos 2", System.Drawing.Color.Blue);
                ReleasePressure();
                HandleReply(mICLPump.SendCommand("VAPO 3, 3"));
                PluginData.ResultValues["SystemLeak3"].Value = MeasureSysLeak();
                AddXMarker("End System Leak pos 3", System.Drawing.Color.Green);
                ReleasePressure();
                HandleReply(mICLPump.SendCommand("VAPO 4, 3"));
                PluginData.ResultValues["SystemLeak4"].Value = MeasureSysLeak();
                AddXMarker("End System Leak pos 4", System.Drawing.Color.Gold);
                ReleasePressure();
                HandleReply(mICLPump.SendCommand("VAPO 5, 3"));
                PluginData.ResultValues["SystemLeak5"].Value = MeasureSysLeak();
                AddXMarker("End System Leak pos 5", System.Drawing.Color.Aqua);
                ReleasePressure();
                HandleReply(mICLPump.SendCommand("VAPO 6, 3"));
                PluginData.ResultValues["SystemLeak6"].Value = MeasureSysLeak();
                AddXMarker("End System Leak pos 6", System.Drawing.Color.Orange);
                ReleasePressure();
                // Position 7 is not visited, and its result key is not written.
                HandleReply(mICLPump.SendCommand("VAPO 8, 3"));
                PluginData.ResultValues["SystemLeak8"].Value = MeasureSysLeak();
                AddXMarker("End System Leak pos 8", System.Drawing.Color.Crimson);
                ReleasePressure();
            }
            catch (System.Exception ex)
            {
                EPTrace.Error("Pump leak: " + ex.Message);
                TestResult.SET_COMMENT = ex.Message;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
		}

        private void TestAutomation_Finished(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
        {
            // Stops recording only if ValveTest_Prepare got as far as creating the container.
            if (_PressureSignal!=null) _PressureSignal.Recording=false;
            // Removing a new delegate works because C# compares delegates by target and method.
            // This keeps the handler from running again on a later test.
            TestAutomation.Finished -= new
              EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
            // The three stop commands are sent in this order, and an error at any of them skips
            // the rest and aborts.
            try
            {
                HandleReply(mICLPump.SendCommand("TIVO:STOP"));
                HandleReply(mICLPump.SendCommand("VAPO:STOP"));
                HandleReply(mICLPump.SendCommand("BKPR:STOP"));
            }
            catch (System.Exception ex)
            {
                EPTrace.Error("Cleanup: " + ex.Message);
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }
    }
}
