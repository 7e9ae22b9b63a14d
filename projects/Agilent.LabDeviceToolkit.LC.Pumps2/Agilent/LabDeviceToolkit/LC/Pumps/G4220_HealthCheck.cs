/*
 * Runs a health check on a G4220 or K4220 pump by watching two streamed health signals, and passes
 * once both channels are valid before a time limit runs out. When the test automation starts,
 * thresholds are copied from plugin result values into both channels, their data is cleared, the
 * wait handle is reset and the signal handler is attached. Each data record for signal 40 or 41 is
 * added to its channel, which is then recalculated; once both channels are valid the handle is
 * set. RunHealthCheck blocks on that handle and finishes the test, and on finish two commands go
 * to the module and the handler is detached.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    using System;
    using Agilent.LabDeviceToolkit.Xml;
    using System.Threading;
    using Agilent.LabDeviceToolkit.IO;

    /// <summary>
    /// G4220 Health Check procedure class.
    /// </summary>
    public class G4220_HealthCheck : LCEnhancedTestProcedure
    {
        /// <summary>
        /// Set from the data handler once both channels are valid, and waited on by RunHealthCheck.
        /// Being a manual-reset event, it stays set until it is reset at the next start.
        /// </summary>
        private ManualResetEvent _TestValidResetEvent;
        private HealthChannel _HealthA;
        private HealthChannel _HealthB;
        /// <summary>
        /// Timeout in seconds for RunHealthCheck. It is 60 until the plugin value replaces it at
        /// start.
        /// </summary>
        private int _MaxMeasurementTime;

        /// <summary>
        /// Initializes a new instance of the G4220_HealthCheck class.
        /// </summary>
        public G4220_HealthCheck()
        {
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_Started);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            // MinValue, MinConstantSignalTime and AllowedVariance of both channels are overwritten
            // from plugin values at every start.
            _HealthA = new HealthChannel("Health A", 60d, 1d, 60);
            _HealthB = new HealthChannel("Health B", 45d, 1d, 60);
            _TestValidResetEvent = new ManualResetEvent(false);
            _MaxMeasurementTime = 60;
        }

        private void TestAutomation_Started(object sender, TestStartEventArgs e)
        {
            // Chained assignment gives Health A and Health B the same threshold.
            _HealthB.MinValue = _HealthA.MinValue = PluginData.ResultValues["MinPercentage"].Value;
            _HealthB.MinConstantSignalTime = _HealthA.MinConstantSignalTime = PluginData.ResultValues["MinConstantSignalTime"].ValueInt;
            _HealthB.AllowedVariance = _HealthA.AllowedVariance = PluginData.ResultValues["MaxDeviation"].Value;
            _MaxMeasurementTime = PluginData.ResultValues["MaxMeasurementTime"].ValueInt;
            // Clearing before the handler is attached means points from an earlier run cannot make
            // a channel valid.
            _HealthA.Clear();
            _HealthB.Clear();
            // Without this reset, a handle set in an earlier run would let RunHealthCheck return
            // passed at once.
            _TestValidResetEvent.Reset();
            // The handler is attached here and removed in Finished, so a run that starts and
            // finishes holds one subscription.
            OnSignalData += new System.EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(G4220_HealthCheck_OnSignalData);
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // These commands are sent on every finish, passed or failed, before the handler is
            // detached.
            Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 0");
            Instrument.SendManagedCommand(ModuleUnderTest, "COMP 0,0,0");
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            OnSignalData -= new System.EventHandler<Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs>(G4220_HealthCheck_OnSignalData);
        }


        private void G4220_HealthCheck_OnSignalData(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            LCSignalData lsd = e.Data as LCSignalData;
            // A record is ignored, validity check included, if it is not LCSignalData, is not a
            // data record, or comes from another module type.
            if(lsd != null && lsd.RecordType == LCSignalDataBase.RecordTypes.Data && (lsd.ModuleType.StartsWith("G4220") || lsd.ModuleType.StartsWith("K4220")))
            {
                switch(lsd.SignalID)
                {
                    // Signal 40 feeds Health A and 41 feeds Health B. Other signal IDs add no
                    // points but still reach the validity check.
                    case 40:
                        _HealthA.DataPoints.AddRange(lsd.ScaledDataPoints);
                        _HealthA.Calculate();
                        break;
                    case 41:
                        _HealthB.DataPoints.AddRange(lsd.ScaledDataPoints);
                        _HealthB.Calculate();
                        break;
                }

                // The check runs after every accepted record, so the handle is set on the first
                // record after which both channels are valid.
                if (_HealthA.IsValid && _HealthB.IsValid)
                    _TestValidResetEvent.Set();
            }
        }

        /// <summary>
        /// Runs the G4220 Health Check.
        /// </summary>
        public void RunHealthCheck()
        {

            // The timeout is converted to milliseconds, so 60 s gives 60000 ms. WaitOne returns
            // false on timeout, which fails the test.
            if (!_TestValidResetEvent.WaitOne(_MaxMeasurementTime * 1000))
                TestAutomation.Finish(TESTSTATUS.Failed);
            else
                TestAutomation.Finish(TESTSTATUS.Passed);
        }

        /// <summary>
        /// Checks the pump.
        /// </summary>
        public void CheckPump()
        {
            // Hands the pump check to PumpTests with this procedure and the given string.
            PumpTests.CheckPump(this, "4220|4204");
        }
    }
}
