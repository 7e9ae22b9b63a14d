/*
 * Runs tests from CompactLC.testset.xml against a pump, a column heater and a detector registered
 * on StandIn, and checks both the values recorded in the RESULT and the state left in the modules.
 * Each test picks one test with TestSetOf, may first change module state, send commands through
 * Driver or edit the TESTSET, and then hands it to Run, sometimes with a second argument. Operator
 * answers come from Inputs, keyed by the prompt, and the collected Dialogs are joined into each
 * assertion message so that a failure shows what was asked.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Agilent.LabDeviceToolkit.Xml;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Modules
{
    /// <summary>The Compact LC plug-in (011) from its test set, enhanced procedures from the plug-in's resources, on a stand-in 1220 pump and column heater.</summary>
    public class CompactLCPlugInTests : ModulePlugInKit
    {
        /// <summary>
        /// Built as model:serial, matching the module constructed below; TestSetOf targets tests at
        /// it and the Driver.Modules lookups use it, so it must change along with the constructor's
        /// arguments.
        /// </summary>
        private const string PumpId = "G4281A:DEAAL00012";
        private const string HeaterId = "G4283A:DEAAL00013";
        /// <summary>
        /// Kept as fields so the asserts can read what the modules recorded once the run is over.
        /// </summary>
        private readonly CompactLCPumpModule pump;
        private readonly CompactLCHeaterModule heater;
        private readonly DetectorModule detector;

        /// <summary>
        /// xUnit creates a new instance for each Fact, so every test starts from fresh modules;
        /// tests that need an autosampler add their own, and some remove the pump or the detector
        /// to reach the path where a module is missing.
        /// </summary>
        public CompactLCPlugInTests()
        {
            pump = new CompactLCPumpModule(StandIn, "G4281A", "DEAAL00012");
            StandIn.Modules.Add(pump);
            // Going by the heater test's comment, a Rate of 1 heats by a degree a second, so 10
            // lets tests that only need to reach a temperature get there ten times faster.
            heater = new CompactLCHeaterModule(StandIn, "G4283A", "DEAAL00013") { Rate = 10 };
            StandIn.Modules.Add(heater);
            detector = new DetectorModule(StandIn, "G4284A", "DEAAL00014");
            StandIn.Modules.Add(detector);
        }

        [Fact]
        public void StateInfoSwitchesTheStackOnAndShowsEachModulesStateAndValues()
        {
            // No second argument here, so the kit's default applies.
            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCStateInfo", PumpId));

            // All three switch-on checks share one assert, so a failure reports the status,
            // comment and dialogs at once.
            Assert.True(pump.PumpOn && heater.HeaterOn && detector.LampOn, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // Formatting with the invariant culture keeps "30.00" independent of the machine's
            // decimal separator.
            Assert.Equal("30.00", heater.SetPoint.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal("254", Value(result, "Wavelength"));
            Assert.Equal("100", Value(result, "Compressibility"));
            Assert.Equal("1", Value(result, "Ripple"));
            Assert.Equal("On", Value(result, "Heater state"));
            // The lamp state is not pinned to any value; it only has to differ from "*".
            Assert.NotEqual("*", Value(result, "Lamp state"));
        }

        [Fact]
        public void StateInfoShowsTheSamplersInitState()
        {
            // The sampler is added before the run so that the state info can report it.
            StandIn.Modules.Add(new AutosamplerModule(StandIn, "G4282B", "DEAAL00015"));

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCStateInfo", PumpId));

            Assert.True(Value(result, "Autosampler state") == "Sampler initialized", Value(result, "Autosampler state") + " " + string.Join(" / ", Dialogs));
        }

        [Fact]
        public void DegasserCalibrationSendsTheEnteredValueTimesHundredToThePump()
        {
            // The entry dialog answers "1.25"; times a hundred, this gives 125.
            Inputs["UIMessageDialog"] = "1.25";

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCDegasserCalibration", PumpId));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // 1.25 × 100 = 125 becomes the first of the three values, while the other two stay at
            // 100, the setup that the refusal tests show is left untouched.
            Assert.Equal(new[] { 125, 100, 100 }, pump.DegasserSetup);
        }

        [Fact]
        public void DegasserCalibrationRefusesAValueThatIsNoNumberAndLeavesThePumpAsItWas()
        {
            // Text that does not parse must fail the test before anything reaches the pump.
            Inputs["UIMessageDialog"] = "1,2x";

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCDegasserCalibration", PumpId));

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            // The unchanged 100,100,100 proves that no setup was sent.
            Assert.Equal(new[] { 100, 100, 100 }, pump.DegasserSetup);
        }

        [Fact]
        public void DegasserCalibrationRefusesAValueWithADecimalCommaAndLeavesThePumpAsItWas()
        {
            // Only a decimal point is accepted; "1,25" is refused, even though some cultures would
            // read it as 1.25.
            Inputs["UIMessageDialog"] = "1,25";

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCDegasserCalibration", PumpId));

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            // As in the test above, the pump's setup stays as it was.
            Assert.Equal(new[] { 100, 100, 100 }, pump.DegasserSetup);
        }
    
        [Fact]
        public void HeaterFunctionTestMeasuresTheHeatingRateOfBothSidesFromTheSignalMonitor()
        {
            // The heater is off (not ready): the test switches it on; it heats by a degree a second.
            heater.Rate = 1;

            // The second argument to Run gives this longer test more room than the default.
            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCHeaterFunctionTest", HeaterId), 60);

            // All steps done: the test's own verdict (TestPassed) ends it.
            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // From 40 to 45 at a degree a second spans about five seconds of samples.
            Assert.Equal("40", Value(result, "Start temperature"));
            Assert.Equal("45", Value(result, "End temperature"));
            // One sample a second (RAWD:SIGMON:TIME 2): a degree a second is 60 °C/min.
            Assert.InRange(double.Parse(Value(result, "Heating rate left"), System.Globalization.CultureInfo.InvariantCulture), 30, 90);
            // 30 to 90 brackets the expected 60 °C/min, which leaves room for timing jitter in the
            // sampling.
            Assert.InRange(double.Parse(Value(result, "Heating rate right"), System.Globalization.CultureInfo.InvariantCulture), 30, 90);
            // After the run, the heater is expected to hold a side difference of 0.2.
            Assert.Equal(0.2, heater.SideDifference);
            // Two monitored signals, matching the two heating rates read back, left and right.
            Assert.Equal(new[] { 0, 1 }, heater.MonitoredSignals);
        }

        [Fact]
        public void HeaterFunctionTestFailsWhenAHeatingRateIsBelowItsLimit()
        {
            heater.Rate = 1;
            // Single throws unless exactly one module carries HeaterId; the same command is sent
            // again before the second run below.
            Driver.Send(Driver.Modules.Single(m => m.ModuleUniqueIdentifier == HeaterId), "THRM 1");
            // The TESTSET is loaded first so that its limit can be edited before Run.
            TESTSET testSet = TestSetOf("CompactLC.testset.xml", "_CompactLCHeaterFunctionTest", HeaterId);
            // 60 °C/min is measured; the limit asks for more.
            testSet.Tests[0].LIMITS.LIMITVALUE.Single(l => l.NAME == "Minimum heating rate").LIMITVAL = 100;

            // With the limit at 100 and about 60 measured, the verdict must be Failed.
            RESULT result = Run(testSet, 40);

            // All steps ran, but the test's verdict (TestPassed false) ends it, not the engine's Done.
            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.InRange(double.Parse(Value(result, "Heating rate left"), System.Globalization.CultureInfo.InvariantCulture), 30, 90);
            // The Evaluate step being Done shows the procedure ran to its end, so the failure
            // comes from the verdict, not from an aborted step.
            Assert.Contains(result.PROCEDURE, step => step.STEPNAME == "Evaluate" && step.STEPSTATUS == STEPSTATUS.Done);

            // The failed test ended its data acquisition: the next test records the heater's signals again.
            Driver.Send(Driver.Modules.Single(m => m.ModuleUniqueIdentifier == HeaterId), "THRM 1");
            // If the failed run had kept the data acquisition, this run could not record the
            // heater's signals and would not pass.
            RESULT next = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCHeaterFunctionTest", HeaterId), 40);
            Assert.True(next.TESTSTATUS == TESTSTATUS.Passed, next.TESTSTATUS + " " + next.COMMENT + " " + string.Join(" / ", Dialogs));
        }

        [Fact]
        public void CompositionGradientMeasuresEachStepsCompositionFromTheDetectorsSignalMonitor()
        {
            // The gradient procedure also needs an autosampler on the stack.
            StandIn.Modules.Add(new AutosamplerModule(StandIn, "G4282B", "DEAAL00015"));
            // The shipped procedure with its lead and measuring times cut to 0.6 s, from a file the test names.
            var resources = new System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.CompactLC.Resources", System.Reflection.Assembly.LoadFrom(Path.Combine(Bin, "Agilent.LabDeviceToolkit.LC.CompactLC.dll")));
            XDocument procedure = XDocument.Parse(resources.GetString("CompositionGradient"));
            // Every MethodCall except ShowMessageBoxConditional is edited; within a call, Where
            // counts the positions of its Input descendants: for MeasureScale, each index with i %
            // 3 != 1 is set (of six inputs, 0, 2, 3 and 5), and for any other call, indices 1 and
            // 2.
            foreach (XElement call in procedure.Descendants("MethodCall").Where(c => (string)c.Attribute("Name") != "ShowMessageBoxConditional"))
                foreach (XElement time in call.Descendants("Input").Where((input, i) => call.Attribute("Name").Value == "MeasureScale" ? i % 3 != 1 : i == 1 || i == 2))
                    time.SetAttributeValue("Value", "0.01");
            // Single throws if PumpOnLeadTime is missing or duplicated; a lead time of 0 removes
            // the wait after the pump is switched on.
            procedure.Descendants("TestValue").Single(v => (string)v.Attribute("ID") == "PumpOnLeadTime").Element("Value").Value = "0";
            // A new folder for each run keeps this file apart from those of other tests.
            string file = Path.Combine(InstrDiag.Tests.TestSet.PlugInBuilder.NewFolder(), "CompositionGradient.xml");
            procedure.Save(file);
            TESTSET testSet = TestSetOf("CompactLC.testset.xml", "_CompactLCCompositionGradient", PumpId);
            // Replacing Items[0] makes the engine load the edited file instead of the shipped
            // procedure.
            testSet.Tests[0].TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE[0].Items[0] = file;

            RESULT result = Run(testSet, 40);

            // Both Passed and Done count as a finished run here.
            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed || result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Contains(Dialogs, d => d.Contains("restriction capillary"));
            // The marker absorbs 0.5 AU at 100 %B: 0 and 500 mAU at the ends of the scale; each step's composition as set.
            Assert.Equal("0", Value(result, "Signal at 0 %B"));
            // The third argument rounds both values to one decimal place before comparing.
            Assert.Equal(500, double.Parse(Value(result, "Signal at 100 %B"), System.Globalization.CultureInfo.InvariantCulture), 1);
            // Each of the seven steps must show zero deviation, meaning the measured composition
            // equals the set one.
            foreach (int step in new[] { 5, 10, 20, 50, 80, 90, 95 })
                Assert.Equal(0, double.Parse(Value(result, "Accuracy " + step + " %B"), System.Globalization.CultureInfo.InvariantCulture), 1);
            // 95 is the last step, so the pump keeps it after the run.
            Assert.Equal(95, pump.CompositionB);
            // Pump and lamp were off before the test and are switched off again.
            Assert.False(pump.PumpOn, "pump");
            Assert.False(detector.LampOn, "lamp");
        }

        [Fact]
        public void CompositionGradientWithoutADetectorAbortsAndFinishesWithoutAnError()
        {
            // Without a detector, the procedure has no signal to measure from.
            StandIn.Modules.Remove(detector);
            // The shipped procedure, from a file the test names.
            var resources = new System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.CompactLC.Resources", System.Reflection.Assembly.LoadFrom(Path.Combine(Bin, "Agilent.LabDeviceToolkit.LC.CompactLC.dll")));
            string file = Path.Combine(InstrDiag.Tests.TestSet.PlugInBuilder.NewFolder(), "CompositionGradient.xml");
            // Here the procedure is written unchanged.
            File.WriteAllText(file, resources.GetString("CompositionGradient"));
            TESTSET testSet = TestSetOf("CompactLC.testset.xml", "_CompactLCCompositionGradient", PumpId);
            testSet.Tests[0].TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE[0].Items[0] = file;

            RESULT result = Run(testSet, 40);

            Assert.NotEqual(TESTSTATUS.Passed, result.TESTSTATUS);
            // The test counts any dialog starting with "Log|" as an error, so none may appear.
            Assert.False(Dialogs.Any(d => d.StartsWith("Log|")), string.Join(" / ", Dialogs));
        }

        [Fact]
        public void HeaterCalibrationHeatsToBothPointsAndSendsTheMeasuredTemperaturesForBothSides()
        {
            // These keys are text from the prompts they answer, one reading per calibration point.
            Inputs["at the lower calibration point"] = "40.4";
            Inputs["at the upper calibration point"] = "50.7";

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCHeaterCalibration", HeaterId), 90);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed || result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // One entry per side, each holding the set points 40 and 50 paired with the entered
            // readings 40.4 and 50.7.
            Assert.Equal(new[] { "40,40.4,50,50.7", "40,40.4,50,50.7" }, heater.Calibrations);
            // The recorded actual temperatures are the set points reached, not the values the
            // operator entered.
            Assert.Equal("40", Value(result, "Actual temperature at the lower point"));
            Assert.Equal("50", Value(result, "Actual temperature at the upper point"));
            // The heater is switched back off, as it was before the test.
            Assert.False(heater.HeaterOn);
        }

        [Fact]
        public void ALSWrongPressureCheckHoldsThePressureThenSwitchesTheSamplerToBypassAtItsFlowAndNamesTheColumn()
        {
            // A healthy sampler: its path adds 2 bar per ml/min in mainpass; a second of the list's waits lasts 0.1 s.
            var sampler = new AutosamplerModule(StandIn, "G4282B", "DEAAL00015") { CommandListSecond = System.TimeSpan.FromSeconds(0.1) };
            // With a second of the list's waits lasting 0.1 s, the sampler's waits run ten times
            // faster.
            StandIn.Modules.Add(sampler);

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCALSWrongPressureCheck", "G4282B:DEAAL00015"), 60);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Contains(Dialogs, d => d.Contains("The column is blocked."));
            // 100 bar on the column (40) and the sampler (2): 2.381 ml/min, kept once the pump stopped holding the pressure.
            Assert.Equal("2.381", Value(result, "Constant flow"));
            // The sampler must have received both commands, exactly as written.
            Assert.Contains("VLVE 2,0,1", sampler.Received);
            Assert.Contains("NDLE 1,0,0", sampler.Received);
            // Bypass takes the sampler's 4.8 bar off the pressure: within the limit of 10 bar.
            Assert.InRange(double.Parse(Value(result, "Pressure difference mainpass to bypass"), System.Globalization.CultureInfo.InvariantCulture), 2, 10);
            Assert.False(pump.PumpOn, "pump");
            // No held pressure remains once the check is over.
            Assert.Null(pump.HeldPressure);
        }

        [Fact]
        public void ALSWrongPressureCheckGivesThePumpBackTheFlowRampAndCompositionItHadBefore()
        {
            StandIn.Modules.Add(new AutosamplerModule(StandIn, "G4282B", "DEAAL00015") { CommandListSecond = System.TimeSpan.FromSeconds(0.1) });
            // The pump's own settings are set before the run so that the restore can be checked
            // against them.
            Driver.Send(Driver.Modules.Single(m => m.ModuleUniqueIdentifier == PumpId), "FRMP 50");
            Driver.Send(Driver.Modules.Single(m => m.ModuleUniqueIdentifier == PumpId), "COMP 30,0,0");

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCALSWrongPressureCheck", "G4282B:DEAAL00015"), 60);

            // The check runs with a flow ramp of 100 and all of channel A, then restores what the pump had.
            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // Both values are back to what was sent before the run.
            Assert.Equal(50, pump.FlowRamp);
            Assert.Equal(30, pump.CompositionB);
        }

        [Fact]
        public void ALSWrongPressureCheckWithoutAPumpFailsAndFinishesWithoutAnError()
        {
            // With the pump gone, the check has nothing to deliver flow, but it still has to
            // finish without logging an error.
            StandIn.Modules.Remove(pump);
            StandIn.Modules.Add(new AutosamplerModule(StandIn, "G4282B", "DEAAL00015"));

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCALSWrongPressureCheck", "G4282B:DEAAL00015"), 40);

            Assert.NotEqual(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.False(Dialogs.Any(d => d.StartsWith("Log|")), string.Join(" / ", Dialogs));
        }

        [Fact]
        public void ALSWrongPressureCheckFailsAndNamesTheNeedleWhenBypassTakesMoreThanTheLimitOffThePressure()
        {
            // A blocked needle: the sampler's path adds 20 bar per ml/min in mainpass.
            var sampler = new AutosamplerModule(StandIn, "G4282B", "DEAAL00015") { CommandListSecond = System.TimeSpan.FromSeconds(0.1), Restriction = 20 };
            // 100 bar over 40 + 20 bar per ml/min gives 1.667 ml/min, and bypass then removes 20 ×
            // 1.667 ≈ 33 bar, above the limit of 10.
            StandIn.Modules.Add(sampler);

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCALSWrongPressureCheck", "G4282B:DEAAL00015"), 60);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Contains(Dialogs, d => d.Contains("The needle is blocked."));
            Assert.True(double.Parse(Value(result, "Pressure difference mainpass to bypass"), System.Globalization.CultureInfo.InvariantCulture) > 10);
        }

        [Fact]
        public void ALSWrongPressureCheckForTooLowAPressureFailsAndNamesTheSamplersLeakWhenBypassRaisesThePressure()
        {
            // A fifth of the flow leaks out of the sampler's path in mainpass, none in bypass.
            var sampler = new AutosamplerModule(StandIn, "G4282B", "DEAAL00015") { CommandListSecond = System.TimeSpan.FromSeconds(0.1), Leak = 0.2 };
            // A pump flow F reaching 100 bar needs 42 × 0.8 × F = 100, so F ≈ 2.976 ml/min; in
            // bypass, all of it meets the column's 40 bar per ml/min, which gives about 119 bar.
            StandIn.Modules.Add(sampler);
            // The pump's list waits are shortened as well, because its own list runs after the
            // sampler's.
            pump.CommandListSecond = System.TimeSpan.FromSeconds(0.1);

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCALSWrongPressureCheckPressureTooLow", "G4282B:DEAAL00015"), 60);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Contains(Dialogs, d => d.Contains("The autosampler has a leak."));
            // 100 bar held in mainpass (42 bar per ml/min, a fifth of the flow lost) is 119 bar in bypass.
            Assert.True(double.Parse(Value(result, "Pressure difference mainpass to bypass"), System.Globalization.CultureInfo.InvariantCulture) > 10);
            // The pump's own list ran after the sampler's.
            Assert.Contains(result.PROCEDURE, step => step.STEPNAME == "RunPumpList" && step.STEPSTATUS == STEPSTATUS.Done);
            // The pump is switched off again, even though the check failed.
            Assert.False(pump.PumpOn, "pump");
        }
    }
}
