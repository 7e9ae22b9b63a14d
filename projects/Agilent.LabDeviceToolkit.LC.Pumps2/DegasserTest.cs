/*
 * Runs a degasser tightness test as three steps, StepPrepare, StepEvacuate and
 * StepEvaluateTightness, which rely on each other in that order through the Data and Degasser that
 * StepPrepare sets. Each step polls pressure signals that keep growing while the test runs,
 * sleeping one second between checks and leaving quietly once IsTestAutomationRunning returns
 * false. Prepare switches the degasser off and waits for a valid start pressure. Evacuate starts
 * the degasser test and waits for a stable low pressure and its average. Evaluate stops the test
 * and turns the pressure rise into a leak rate, and the Finished handler restores the degasser's
 * starting state.
 */
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class DegasserTest : PumpTestBase
    {
        /// <summary>
        /// Limit, in seconds, for reaching the start pressure in StepPrepare.
        /// </summary>
        private const int PREPARE_TIME_IN_SECONDS = 600;
        /// <summary>
        /// Used both as a sample offset and as a number of seconds in the slope calculation, so 6
        /// samples are taken to span 6 seconds.
        /// </summary>
        private const int STEADY_SLOPE_WINDOW_SIZE_IN_SECONDS = 6;

        private DegasserTestData Data { get; set; } = null;
        private IDegasser Degasser { get; set; } = null;
        private Boolean DegasserActivatedAtStart { get; set; } = true;

        public DegasserTest()
        {
            // Subscribed once here. The handler unsubscribes itself, so cleanup runs only for the
            // first finish.
            TestAutomation.Finished += TestAutomation_Finished;
        }

        public void StepPrepare()
        {
            this.Data = new DegasserTestData(this.PluginData);

            if (!(mICLPump is IHaveADegasser))
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "The selected pump has no degasser support implemented!");
                return;
            }
            
            if (!(mICLPump as IHaveADegasser).DegasserInstalled)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "The selected pump FW says it has no degasser option installed!");
                return;
            }

            this.Degasser = (mICLPump as IHaveADegasser).Degasser;
            // The activation state is captured before switching off, so TestAutomation_Finished
            // can restore it.
            DegasserActivatedAtStart = Degasser.Activated;
            HandleReply(Degasser.SwitchOff());

            HandleReply(Degasser.StopTest());
            ReadDegasserInfo();
            // Blocks for 1.5 s so that monitor data can arrive before the pressure signal is
            // checked.
            System.Threading.Tasks.Task.Run(() => System.Threading.Thread.Sleep(1500)).Wait();

            if (this.Data.Signals.Pressure.YValues.Length < 1)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, "Did not receive monitor data!");
                return;
            }

            DateTime startTime = DateTime.Now;

            // Seeds the result with the latest sample; the loop then re-reads it every second
            // until the result's IsValid becomes true.
            this.Data.ResultValues.EvacuationStartPressure.Value = this.Data.Signals.Pressure.YValues.Last();
            TestResult.SET_COMMENT = string.Format("Waiting until pressure above {0}mbar", 
                this.Data.Limits.InitialPressureMinimum.XmlItemAsValue.LIMITVAL);

            while (!this.Data.ResultValues.EvacuationStartPressure.IsValid)
            {
                // Times out 600 s after the wait began.
                if (DateTime.Now.Subtract(startTime).TotalSeconds > PREPARE_TIME_IN_SECONDS)
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, string.Format("Degasser pressure did not reach required start pressure of {0}mbar within {1}s!",
                        this.Data.Limits.InitialPressureMinimum.XmlItemAsValue.LIMITVAL,
                        PREPARE_TIME_IN_SECONDS));
                    return;
                }

                System.Threading.Tasks.Task.Run(() => System.Threading.Thread.Sleep(1000)).Wait();

                // A stopped automation ends the step without raising an error.
                if (!IsTestAutomationRunning(false))
                {
                    return;
                }

                this.Data.ResultValues.EvacuationStartPressure.Value = this.Data.Signals.Pressure.YValues.Last();
            }
        }

        private void ReadDegasserInfo()
        {
            // currently not supported
        }

        public void StepEvacuate()
        {
            double evacuationSlope = Double.MaxValue;
            double maxEvacuationPressure = this.Data.Limits.EvacuationEvalMaxPressure.XmlItemAsValue.LIMITVAL;
            int searchAfterStartIndex = 0;
            // Samples already present in PressureRAWD are skipped later by
            // CalculateSteadySlopetime, so only data recorded after the evacuation starts counts
            // toward the stable time.
            if (this.Data.Signals.PressureRAWD.YValues != null)
            {
                searchAfterStartIndex = this.Data.Signals.PressureRAWD.YValues.Length;
            }

            TestResult.SET_COMMENT = "Evacuating degasser...";
            AddXMarker("Evacuation Start", Color.Red);
            HandleReply(Degasser.StartTest(290, 3600));

            DateTime startTime = DateTime.Now;

            TestResult.SET_COMMENT = string.Format("Waiting until pressure is stable below {0}mbar", maxEvacuationPressure);
            while (!this.Data.ResultValues.AveragePressure.IsValid || !this.Data.ResultValues.EvacuationEvalSlope.IsValid)
            {
                // This timeout limit is in minutes, unlike the seconds used in StepPrepare.
                if (DateTime.Now.Subtract(startTime).TotalMinutes > this.Data.Limits.EvacuationEvalTimeout.XmlItemAsValue.LIMITVAL)
                {
                    PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, string.Format("Degasser pressure did stabilize below required start pressure of {0}mbar within {1}min", 
                        maxEvacuationPressure, this.Data.Limits.EvacuationEvalTimeout.XmlItemAsValue.LIMITVAL));
                    return;
                }

                System.Threading.Tasks.Task.Run(() => System.Threading.Thread.Sleep(1000)).Wait();

                if (!IsTestAutomationRunning(false))
                {
                    return;
                }

                var count = this.Data.Signals.Pressure.YValues.Length - 1;
                // While waiting, AveragePressure holds only the newest sample; the real average is
                // written after the evaluation window.
                this.Data.ResultValues.AveragePressure.Value = this.Data.Signals.Pressure.YValues[count];
                // Needs more than 6 earlier samples. Example: 20.0 six samples ago and 17.0 now
                // give (17.0 - 20.0) / 6 = -0.5, which is stored as 0.5 × 60 = 30.
                if (count > STEADY_SLOPE_WINDOW_SIZE_IN_SECONDS)
                {
                    evacuationSlope = (this.Data.Signals.Pressure.YValues.ElementAt(count) - this.Data.Signals.Pressure.YValues.ElementAt(count - STEADY_SLOPE_WINDOW_SIZE_IN_SECONDS)) / STEADY_SLOPE_WINDOW_SIZE_IN_SECONDS;
                    this.Data.ResultValues.EvacuationEvalSlope.Value = System.Math.Abs(evacuationSlope) * 60;
                }
            }
            TestResult.SET_COMMENT = "Evaluating average pressure...";
            AddXMarker("Evaluating Pressure", Color.Blue);
            int startEval = this.Data.Signals.Pressure.YValues.Length;
            // The window counts new samples. With 120 samples now and a window of 30, the loop
            // waits for 150 samples and averages samples 120 through 149.
            int stopEval = startEval + this.Data.TestValues.EvacuationEvalWindow.ValueInt;
            CalculateSteadySlopetime(searchAfterStartIndex);

            while (this.Data.Signals.Pressure.YValues.Length < stopEval)
            {
                System.Threading.Tasks.Task.Run(() => System.Threading.Thread.Sleep(1000)).Wait();

                if (!IsTestAutomationRunning(false))
                {
                    return;
                }
            }

            this.Data.ResultValues.AveragePressure.Value = this.Data.Signals.Pressure.YValues
                                                                        .Skip(startEval)
                                                                        .Take(this.Data.TestValues.EvacuationEvalWindow.ValueInt).Average();
        }

        private void CalculateSteadySlopetime(int searchAfterStartIndex)
        {
            // Any exception, such as one from a null PressureRAWD signal, is discarded, and
            // TimeTillStable is then not written.
            try
            {
                var list = this.Data.Signals.PressureRAWD.YValues.ToList();
                // Finds the first sample, at or after the start index, that is at or below
                // EvacuationEvalMaxPressure.
                int index = list.FindIndex(searchAfterStartIndex, val => val <= this.Data.Limits.EvacuationEvalMaxPressure.XmlItemAsValue.LIMITVAL);
                // Index 0 is treated like not found (-1). Otherwise the time is the number of
                // samples from that point to the end multiplied by X_STEP: 500 samples, index 380
                // and X_STEP 1 give 120.
                if (index > 0)
                {
                    this.Data.ResultValues.TimeTillStable.Value = (list.Count() - index) * this.Data.Signals.PressureRAWD.TestXmlItem.X_STEP;
                }
            }
            catch {}
        }
        public void StepEvaluateTightness()
        {
            TestResult.SET_COMMENT = "Evaluating tightness...";
            // The pressure-rise phase begins once the degasser test is stopped, and a 2 s pause
            // follows before the reference sample is taken.
            HandleReply(Degasser.StopTest());
            System.Threading.Tasks.Task.Run(() => System.Threading.Thread.Sleep(2000)).Wait();
            AddXMarker("Evaluating Tightness", Color.Green);
            int beforeDrop = this.Data.Signals.Pressure.YValues.Length;
            int afterDrop = beforeDrop + this.Data.TestValues.PressureDropEvalWindow.ValueInt;
            // Waits for strictly more than afterDrop samples so that ElementAt(afterDrop) exists.
            while (!(this.Data.Signals.Pressure.YValues.Length > afterDrop))
            {
                System.Threading.Tasks.Task.Run(() => System.Threading.Thread.Sleep(1000)).Wait();

                if (!IsTestAutomationRunning(false))
                {
                    return;
                }
            }
            // Rise per sample over the window, scaled to per minute. Example: a window of 60, with
            // 50.0 at the start and 56.0 at the end, gives 0.1, which is stored as 6.0.
            var diff = (this.Data.Signals.Pressure.YValues.ElementAt(afterDrop) - this.Data.Signals.Pressure.YValues.ElementAt(beforeDrop)) / this.Data.TestValues.PressureDropEvalWindow.Value;
            this.Data.ResultValues.PressureDrop.Value = diff * 60;
            CalculateLeakRate();
            TestResult.SET_COMMENT = "";
        }

        private void CalculateLeakRate()
        {
            /*
             * PV = nRT   <=> n = PV/RT / d/M = n / V(=1dm3) => d/M = P/RT
             *                 |   |   |
             *                 p   V   n
             * 
             * Difference pressure: dp = p0-p1
             *      p0=pressure[t=0]
             *      p1=pressure[t=t]
             * 
             * Gas concentration: d/M = dp/RT
             * 
             * Amount of gas: dgas = chamberVolume * d/M
             * 
             * Leak Rate[SCC/S]: LRS = d/t * F
             * 
             * Leak Rate[SCC/M]: LRM = LRS * 60
             */

            double gasTemperature = 295.65;  // degree

            double moleofDegasserGas = 28.9644;  // g/mol

            // using mole of Degasser gas * [N/1] / (R*T)
            double gasDensity = moleofDegasserGas / (83.14 * gasTemperature);
            // Undoes the ×60 applied in StepEvaluateTightness, giving the rise per second.
            double leakRateMbarLpS = this.Data.ResultValues.PressureDrop.Value / 60;
            double inDegasserGasVolume = (Degasser.ChamberVolume + Degasser.TubingVolume) / 1000;        // column data is in microliter

            // The rise rate times the gas volume times gasDensity gives the gas amount per second
            // used for the leak rate.
            double inDegasserGasMole = (leakRateMbarLpS * inDegasserGasVolume) * gasDensity;

            // Exactly two chambers selects the two-chamber limit; any other count uses the
            // four-chamber limit.
            if (Degasser.Chambers == 2)
            {
                this.Data.ResultValues.LeakRate.LimitId = this.Data.Limits.LeakRate2ChambersLimit.DefId;
            }
            else
            {
                this.Data.ResultValues.LeakRate.LimitId = this.Data.Limits.LeakRate4ChambersLimit.DefId;
            }

            this.Data.ResultValues.LeakRate.Value = (inDegasserGasMole / 0.001225) * 60;  // 1mbar = 0.001atm, atm value calculated as Ideal gas => 0.001225
        }

        protected override void AddXMarker(string text, Color color)
        {
            // Every signal in PluginData gets the marker, each placed at that signal's own current
            // end time.
            foreach (var pair in PluginData.Signals)
            {
                var signal = pair.Value;

                // 0.01 is used when a signal has no samples yet. Otherwise the time is samples ×
                // X_STEP, so 300 samples at a step of 0.5 give 150, clamped to at least 0.
                double timeSpan = 0.01;
                if (signal.YValues != null)
                {
                    timeSpan = signal.YValues.Length * signal.TestXmlItem.X_STEP;
                    if (timeSpan < 0)
                        timeSpan = 0;
                }

                signal.TestXmlItem.AddSignalMarkerX(text, timeSpan, color);
            }
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // Unsubscribes first so that this cleanup runs once even if Finished fires again.
            TestAutomation.Finished -= TestAutomation_Finished;

            try
            {
                if (Degasser != null)
                {
                    Degasser.StopTest();
                    // Restores the activation state captured in StepPrepare. A null Degasser means
                    // the test stopped before that point, and nothing is changed.
                    if (DegasserActivatedAtStart)
                    {
                        Degasser.SwitchOn();
                    }
                    else
                    {
                        Degasser.SwitchOff();
                    }
                }
            }
            catch (Exception exception)
            {
                // A cleanup failure is logged and turns the run into a system abort.
                EPTrace.Error("Cleanup: " + exception.Message);
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }
    }
}
