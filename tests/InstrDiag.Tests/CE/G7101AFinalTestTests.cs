/*
 * Runs single steps of the shipped CE final-test set through the test-set engine against module
 * objects registered in StandIn, then checks each step's RESULT: status, comment, named values,
 * signals and the modules' state afterwards. Each test first shapes the module properties, the
 * vial list and the operator's answers. It then builds a test set of the first test plus the step
 * with TestSetOf, and runs it with Run or one of the helpers RunAgain and RunOnAfterTheEnd.
 * Expected comments and value names come from Text, which looks them up in the step assembly's
 * resources. The vial list is shared through getInstance, so tests that need vials fill it before
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Modules;
using InstrDiag.Tests.TestSet;
using LabEquipmentStandIn;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.CE
{
    /// <summary>
    /// The CE final-test steps (part 032) run by the test-set engine from the shipped test set
    /// G7101A.testset.xml, each after the test set's first test (which finds the CE module and its
    /// detector), against a CE module and detector of the LC module stand-in and the lab equipment
    /// stand-ins; dialogs are answered OK.
    /// </summary>
    public class G7101AFinalTestTests : ModulePlugInKit
    {
        /// <summary>
        /// Model and serial of the ce module, joined by a colon. TestSetOf passes this identifier
        /// to the test set, so it must match the arguments given to the CEModule constructor below.
        /// </summary>
        private const string CEId = "G7150A:DEAAH00007";

        /// <summary>
        /// The CE module and its detector that the steps drive. Tests set their properties to shape
        /// what the steps measure, and read them back afterwards.
        /// </summary>
        private readonly CEModule ce;
        private readonly CEDetectorModule detector;
        /// <summary>
        /// Holds the network sensors and multimeters a test starts. Each one must be added here to
        /// be disposed after that test.
        /// </summary>
        private readonly List<IDisposable> equipment = new List<IDisposable>();

        /// <summary>
        /// xUnit creates a new instance of this class for each test, so every test gets fresh
        /// modules. Both are added to StandIn.Modules before any run.
        /// </summary>
        public G7101AFinalTestTests()
        {
            ce = new CEModule(StandIn, "G7150A", "DEAAH00007");
            detector = new CEDetectorModule(StandIn, "G7151A", "DEAAH00008");
            StandIn.Modules.Add(ce);
            StandIn.Modules.Add(detector);
        }

        public override void Dispose()
        {
            // The base kit's teardown runs first, then each piece of equipment is disposed in the
            // order it was added.
            base.Dispose();
            equipment.ForEach(e => e.Dispose());
        }

        /// <summary>The shipped test set with its first test and the test of this ID (as _1 and _2), values changed as given.</summary>
        private static TESTSET TestSetOf(string testId, params string[] values)
        {
            // The values are pairs of name then value, as in ("TestTimeOut", "0.05"). The step
            // becomes Tests[1], after the first test at Tests[0].
            return TestSetOf("G7101A.testset.xml", CEId, new[] { "_InitializeTestset", testId }, values);
        }

        private static string Text(string key)
        {
            // A new ResourceManager is built on each call. GetString uses the current UI culture
            // and returns null for a key it does not know.
            return new System.Resources.ResourceManager("G7101A.Resources.Strings", typeof(G7101A.InitializeTestset).Assembly).GetString(key);
        }

        /// <summary>Runs the test set, then (after between) its last test once more in the same program, as the operator's next start; that run's result.</summary>
        private RESULT RunAgain(TESTSET testSet, Action between)
        {
            return Run(testSet, 90, whileShown: form =>
            {
                // The form must hold exactly one UIApplication. TestRunDone is subscribed before
                // waiting so that the end of the first run is not missed.
                UIApplication app = form.Controls.OfType<UIApplication>().Single();
                bool done = false;
                app.TestRunDone += (s, e) => done = true;
                TestSetRunTests.WaitFor(() => done, 60);
                // The run's end is done with after its event; the next start comes a second later.
                DateTime next = DateTime.Now.AddSeconds(1);
                TestSetRunTests.WaitFor(() => DateTime.Now > next, 5);
                // done is reset before between() and the new start, so the next wait ends only on
                // the second run's TestRunDone.
                done = false;
                between();
                // Tests.Length names the last test, so the numbers in this list count from one.
                // With the first test and one step, this is 2, the step.
                app.StartTestRun(new List<int> { testSet.Tests.Length });
                TestSetRunTests.WaitFor(() => done, 60);
            });
        }

        private static void VialsABCE()
        {
            // Each position comes from the letter: A 40, B 41, C 42 and E 44 ('E' − 'A' = 4), all
            // with the inlet role. Position 44 is the one that Samples[44] marks in the injection
            // tests.
            foreach (var vial in new[] { "A", "B", "C", "E" })
                G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance()["Vial" + vial] = new G7101A.G7101AFinalTestBaseClass.Vial("Vial" + vial, 40 + vial[0] - 'A', "inlet");
        }

        [Fact]
        public void PreInjectionTimedOutLeavesNoTimeoutRunningIntoItsNextRun()
        {
            // TestTimeOut 0.05 matches the 3 s given below when read as minutes (0.05 × 60). The
            // between action shortens the analyses to 0.5 and slows each lifter move to 2500 ms,
            // so the second run's preparation outlasts any timeout left over from the first run.
            VialsABCE();
            // The first run's analysis outlasts the 3 s timeout; the next one's preparation (two 2.5 s vial loads) takes longer than that, its analyses less.
            RESULT next = RunAgain(TestSetOf("_ReproPreInjection", "TestTimeOut", "0.05"), () => { ce.AnalysisTime = 0.5; ce.LifterMoveTime = 2500; });

            // The second run must run through to Done; a timeout left from the first run would end
            // it with a different status.
            Assert.True(next.TESTSTATUS == TESTSTATUS.Done, next.TESTSTATUS + ": " + next.COMMENT);
        }

        [Theory]
        [InlineData("_ReproPreInjection", 3101)]
        [InlineData("_ReproTest", 3201)]
        public void PreInjectionAndReproducibilityStartNoPreparationWhenTheRawDataChannelDoesNotOpen(string test, int preparationList)
        {
            // Uses the same vials as the other injection tests. The theory runs once per step,
            // each time with the command list number that step's preparation would start.
            VialsABCE();
            // The detector offers no raw data channel.
            var channels = (System.Collections.IList)typeof(StandInModule).GetProperty("Channels", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(detector);
            // Channels is a non-public instance property of StandInModule, reached by reflection.
            // Single requires exactly one element whose public Name field is RDSIGMON, so a
            // renamed or duplicated channel fails here before the run starts.
            channels.Remove(channels.Cast<object>().Single(c => (string)c.GetType().GetField("Name").GetValue(c) == "RDSIGMON"));

            // RunOnAfterTheEnd keeps the window open for 4 s after the end, so a preparation list
            // started late would still show up in CommandLists.
            RESULT result = RunOnAfterTheEnd(TestSetOf(test));

            Assert.True(result.TESTSTATUS == TESTSTATUS.AbortedbySystem, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(Text("UnableOpenRawDataChannel"), result.COMMENT);
            // The preparation list, 3101 or 3201, must never have been sent to the ce module.
            Assert.DoesNotContain(preparationList, ce.CommandLists.Keys);
        }

        [Fact]
        public void ReplenishAndVoltageTimedOutLeavesNoTimeoutRunningIntoItsNextRun()
        {
            // Iterating the string yields the letters A–D and F–J. Positions are 40 + (letter −
            // 'A'), from A at 40 to J at 49, with E's 44 left out.
            foreach (var vial in "ABCDFGHIJ")
                G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance()["Vial" + vial] = new G7101A.G7101AFinalTestBaseClass.Vial("Vial" + vial, 40 + vial - 'A', "inlet");
            // The question about the electrolyte bottle is answered Yes.
            Answers["electrolyte bottle currently filled"] = DialogResult.Yes;
            // TimeOutTime 0.05 gives the first run 3 s. The same TESTSET object is reused for the
            // second run, so later changes to its values reach that run.
            TESTSET testSet = TestSetOf("_ReproReplenishAndVoltage", "TimeOutTime", "0.05");

            // The first run times out (3 s) in its 12 s of voltage; the next run has a minute, and the operator takes 4 s to answer its first question.
            RESULT next = RunAgain(testSet, () =>
            {
                // Changing the value on the reused test set's step gives only the second run its
                // minute. The 4 s the operator then takes is longer than the first run's 3 s, so a
                // timer left running from the first run would fire during the second.
                testSet.Tests.Last().VALUES.Single(v => v.NAME == "TimeOutTime").VALUEVAL = "1";
                OperatorAction = text => System.Threading.Thread.Sleep(4000);
            });

            Assert.True(next.TESTSTATUS == TESTSTATUS.Passed, next.TESTSTATUS + ": " + next.COMMENT);
        }

        [Fact]
        public void ReplenishAndVoltageRunAgainRecordsTheReplenishmentLevelInItsOwnResult()
        {
            foreach (var vial in "ABCDFGHIJ")
                G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance()["Vial" + vial] = new G7101A.G7101AFinalTestBaseClass.Vial("Vial" + vial, 40 + vial - 'A', "inlet");
            Answers["electrolyte bottle currently filled"] = DialogResult.Yes;

            // The between action is empty, so the second run repeats the step unchanged.
            RESULT next = RunAgain(TestSetOf("_ReproReplenishAndVoltage"), () => { });

            Assert.True(next.TESTSTATUS == TESTSTATUS.Passed, next.TESTSTATUS + ": " + next.COMMENT);
            // The replenishment data must appear in the second run's own result.
            Assert.NotEmpty(next.SIGNALCOLLECTIONS.Single(c => c.NAME == Text("Replenishment")).SIGNALS[0].GetSignalDataY());
        }

        [Fact]
        public void ReproducibilityTestPeakAreaIsTheAreaUnderThePeak()
        {
            VialsABCE();
            // Position 44 (vial E) holds sample and each analysis lasts 7.5. The detector peak is
            // 3 high over a noise of 0.01.
            ce.Samples[44] = true;
            ce.AnalysisTime = 7.5;
            detector.BaselineNoise = 0.01;
            // whileShown clears the sample after 3 flushed seconds, so the second injection finds
            // none. Values are parsed with InvariantCulture because they are written with a
            // decimal point, and the first injection's named value carries the suffix " 1".
            detector.PeakHeight = 3;

            // The second injection is without sample, which ends the test after the first one's peak.
            RESULT result = Run(TestSetOf("_ReproTest"), whileShown: form => { TestSetRunTests.WaitFor(() => ce.FlushedSeconds >= 3, 30); ce.Samples[44] = false; });

            // 3 mAU * 0.1 s * sqrt(2 pi) = 0.75 mAU s.
            Assert.InRange(double.Parse(Value(result, Text("PeakArea") + " 1"), System.Globalization.CultureInfo.InvariantCulture), 0.7, 0.8);
        }

        [Fact]
        public void ReproducibilityTestRunAgainWritesOnlyItsOwnPeaksToItsTable()
        {
            VialsABCE();
            ce.Samples[44] = true;
            ce.AnalysisTime = 7.5;
            detector.BaselineNoise = 0.01;
            detector.PeakHeight = 3;
            // The first run's second injection is without sample, which ends it after one peak; the next run finds none.
            System.Threading.Tasks.Task.Run(() => { System.Threading.SpinWait.SpinUntil(() => ce.FlushedSeconds >= 3, 60000); ce.Samples[44] = false; });

            // The background task spins for up to 60000 ms until 3 seconds have been flushed, then
            // clears the sample. It is started before RunAgain because RunAgain's own callback
            // does nothing until the first run has ended.
            RESULT next = RunAgain(TestSetOf("_ReproTest"), () => { });

            // ROWS can be null, so ?? turns a null into an empty array before Assert.Empty checks
            // it.
            Assert.Empty(next.TABLES.Single().ROWS ?? new ROW[0]);
        }

        [Fact]
        public void FirstTestFailsWhenTheDetectorIsNotFound()
        {
            // The required detector type is set to one that no module in StandIn.Modules has, so
            // the first test cannot find its devices and fails.
            RESULT missing = Run(TestSetOf("_None", "RequiredDetectorModule", "G7117A"));

            Assert.True(missing.TESTSTATUS == TESTSTATUS.Failed, missing.TESTSTATUS + ": " + missing.COMMENT);
            Assert.Equal(Text("ErrorFindingDevices"), missing.COMMENT);
        }

        [Fact]
        public void FirstTestFindsBothModulesAndAbortsTheAnalysisStillRunningOnTheCEModule()
        {
            ce.AnalysisTime = 600;
            // A 600-long analysis is started directly through Driver with STRT before the run. A
            // passed run with CommandListRunning false afterwards shows that the first test
            // stopped it.
            Driver.Send(Driver.Modules.Single(m => m.ModuleUniqueIdentifier == CEId), "STRT");

            RESULT result = Run(TestSetOf("_None"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.False(ce.CommandListRunning);
        }

        [Fact]
        public void AmbientTemperatureIsReadFromTheNetworkSensorAndComparedWithTheInternalOne()
        {
            // The network sensor reports 22.5 against the module's own 24, so the difference is
            // 22.5 − 24 = −1.50. The sensor's port reaches the step as ExtTempSensorPort.
            AmbientSensor sensor = new AmbientSensor(22.5);
            equipment.Add(sensor);
            ce.Ambient = 24;

            RESULT result = Run(TestSetOf("_CheckAmbientTemp", "ExtTempSensorPort", sensor.Port.ToString()));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal("22.50", Value(result, Text("MeasuredAmbientTemperature")));
            // This value name is compared exactly as written, not through Text.
            Assert.Equal("-1.50", Value(result, "ExternalInternaltTempSensorDifference"));
        }

        [Fact]
        public void CoolingBringsTheCassetteToItsStartTemperatureAndThenCoolsItDownFromThere()
        {
            AmbientSensor sensor = new AmbientSensor(24);
            equipment.Add(sensor);
            ce.Ambient = 24;
            // Still warm from the steps before.
            ce.CassetteTemperature = 27;
            // Tests[2] is the bring-to-ambient step, after the first test and the ambient check.
            // Tests[3] is the cool-down step, whose result Run returns. Both the network sensor
            // and the module read 24.
            TESTSET testSet = TestSetOf("G7101A.testset.xml", CEId, new[] { "_InitializeTestset", "_CheckAmbientTemp", "_CoolingBringToAmbientLabAdvisor", "_CoolingCoolDownLabAdvisor" },
                "ExtTempSensorPort", sensor.Port.ToString());

            RESULT coolDown = Run(testSet);

            // Each test in the set keeps its own RESULTS list; Last() is the result of this run.
            RESULT toAmbient = testSet.Tests[2].RESULTS.Last();
            Assert.True(toAmbient.TESTSTATUS == TESTSTATUS.Passed, toAmbient.TESTSTATUS + ": " + toAmbient.COMMENT);
            Assert.True(coolDown.TESTSTATUS == TESTSTATUS.Passed, coolDown.TESTSTATUS + ": " + coolDown.COMMENT);
            // Halfway between the Peltier element's sides at rest: the cassette (cooling from 27 meanwhile) and the ambient 24;
            // one degree lower when the cassette has come within a degree of that (a slow run)
            Assert.InRange(double.Parse(Value(coolDown, Text("StartTemperature")), System.Globalization.CultureInfo.InvariantCulture), 23, 25.5);
            Assert.InRange(double.Parse(Value(coolDown, Text("CassetteTemperatureDrop")), System.Globalization.CultureInfo.InvariantCulture), 5, 6);
        }

        [Fact]
        public void AmbientTemperatureStepAbortsWhenTheSensorDoesNotAnswer()
        {
            // Port 0 lets the system pick a free loopback port. Stopping the listener again leaves
            // nothing listening on that port, so the step's connection to it is refused.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int noSensor = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();

            RESULT silent = Run(TestSetOf("_CheckAmbientTemp", "ExtTempSensorPort", noSensor.ToString()));

            Assert.True(silent.TESTSTATUS == TESTSTATUS.AbortedbySystem, silent.TESTSTATUS + ": " + silent.COMMENT);
            Assert.Equal(Text("FailedGetAmbientFromExternalSensor"), silent.COMMENT);
        }

        [Fact]
        public void VialSensorCheckMeasuresTheReferencePin()
        {
            RESULT passed = Run(TestSetOf("_VialSensorCheck"));

            Assert.True(passed.TESTSTATUS == TESTSTATUS.Passed, passed.TESTSTATUS + ": " + passed.COMMENT);
            // The reference pin width the step reports, formatted with two decimals.
            Assert.Equal("42.00", Value(passed, Text("MeasuredRefPinWidth")));
        }

        [Fact]
        public void TrayVialPositioningMovesTheTrayToEveryPosition()
        {
            RESULT result = Run(TestSetOf("_TrayVialPositioning"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // The tray must end at position 50, the last one it visits.
            Assert.Equal(50, ce.TrayPosition);
        }

        [Fact]
        public void ShipmentPreparationRunsItsCommandSequenceToItsFinishEvent()
        {
            RESULT result = Run(TestSetOf("_ShipmentPrepare"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // This comment is compared as a literal English string, not through Text.
            Assert.Equal("The instrument is ready for shipment", result.COMMENT);
            // After the finish event, pressure control must be off and no command list may be
            // running.
            Assert.Equal(0, ce.PressureControl);
            Assert.False(ce.CommandListRunning);
        }

        [Fact]
        public void ReproducibilityPreparationAsksForTheCassetteAndBuildsTheSystemPressure()
        {
            RESULT result = Run(TestSetOf("_ReproPrepare"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // Dialogs holds each shown dialog as text starting with its type name. At least one
            // message dialog must have been shown.
            Assert.Contains(Dialogs, d => d.StartsWith("UIMessageDialog"));
            Assert.Equal(1, ce.PressureControl);
            // The pressure must have been built to within 2 % of CEModule.OperatingPressure.
            Assert.True(ce.Pressure > 0.98 * CEModule.OperatingPressure);
            Assert.Equal(1, detector.Lamp);
        }

        [Fact]
        public void DetectorLampWarmsUpUntilItsOnTimeReachesTheLimit()
        {
            RESULT result = Run(TestSetOf("_DetectorWarmUpLamp"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(1, detector.Lamp);
            // The lamp's elapsed warm-up time must reach at least 2.
            Assert.True(double.Parse(Value(result, Text("ElapsedD2WarmupTime")), System.Globalization.CultureInfo.InvariantCulture) >= 2);
        }

        [Fact]
        public void PrepareSystemReleasesThePressureForTheBottlesAndCleansTheTubesFromTheBufferVialOnTheReplenishLifter()
        {
            // Vial M at position 46 has the replenish role; it is the vial lifter 3 is expected to
            // load.
            G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance()["VialM"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialM", 46, "replenish");

            RESULT result = Run(TestSetOf("_IRPPrepareSystem"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Contains(Dialogs, d => d.Contains(Text("PleaseEmptyWasteAndElectrolyteBottle")));
            // LifterLoads[3] counts one load on lifter 3. Lifters is indexed from 1, so Skip(1)
            // drops the unused element 0 and all three lifters must be empty. Position 46 must
            // hold its vial again, shown by the value 1.
            Assert.Equal(1, ce.LifterLoads[3]);
            Assert.Equal(new[] { 0, 0, 0 }, ce.Lifters.Skip(1));
            Assert.Equal(1, ce.Tray[46]);
            // Released for unplugging the tubing.
            Assert.Equal(0, ce.PressureControl);
            Assert.False(ce.SignalMonitorOn);
        }

        [Fact]
        public void PressureSystemIsVentedBuiltHeldAndDroppedThroughTheFlushAndAmbientValvesWithTheInletLifterSealed()
        {
            // Vial N at 47 has the inlet role, for lifter 1. TimeForTightnessTest is set to 1 for
            // the hold.
            G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance()["VialN"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialN", 47, "inlet");

            RESULT result = Run(TestSetOf("_IRPPressureSystem", "TimeForTightnessTest", "1"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // Sealed, the system leaks 0.1 mbar/s; the release valve vents 2.5 % of the pressure each 100 ms (900 to 100 mbar in 8.6 s).
            Assert.All(result.NAMEDVALUES.Where(v => v.NAME == Text("PressureLeakRate")), v => Assert.InRange(double.Parse(v.NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 0, 0.2));
            // The expected drop rate is about 800 mbar over 8.6 s, roughly 93 mbar/s, inside
            // 80–100. Both the leak rate and the drop rate must appear exactly twice, and every
            // occurrence is checked.
            Assert.Equal(2, result.NAMEDVALUES.Count(v => v.NAME == Text("PressureLeakRate")));
            Assert.All(result.NAMEDVALUES.Where(v => v.NAME == Text("PressureDropRate")), v => Assert.InRange(double.Parse(v.NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 80, 100));
            Assert.Equal(2, result.NAMEDVALUES.Count(v => v.NAME == Text("PressureDropRate")));
            // Lifter 1 must have loaded once and be empty again at the end.
            Assert.Equal(1, ce.LifterLoads[1]);
            Assert.Equal(0, ce.Lifters[1]);
            Assert.False(ce.SignalMonitorOn);
        }

        [Fact]
        public void RiseAndFallValvesDriveTheInjectionChamberToItsVacuumAndPressureAtTheirRatesAndItHoldsAndVents()
        {
            RESULT result = Run(TestSetOf("_IRPRiseAndFall", "TimeForTightnessTest", "1"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // From 0 to -45 mbar at the fall valve's 20 mbar/s and on to +45 at the rise valve's 30 mbar/s (the windows
            // start a little before the valves open); vented, the chamber loses a fifth each 100 ms.
            Assert.InRange(double.Parse(Value(result, Text("VacuumSlopeRate")), System.Globalization.CultureInfo.InvariantCulture), 15, 20.5);
            Assert.InRange(double.Parse(Value(result, Text("InjPressureSlopeRate")), System.Globalization.CultureInfo.InvariantCulture), 22, 30.5);
            Assert.InRange(double.Parse(Value(result, Text("InjectionPressureLeakRate")), System.Globalization.CultureInfo.InvariantCulture), 0, 0.2);
            Assert.InRange(double.Parse(Value(result, Text("InjectionPressureDropRate")), System.Globalization.CultureInfo.InvariantCulture), 25, 45);
            // Valve 9 must be closed when the step ends.
            Assert.Equal(0, ce.Valves[9]);
        }

        [Fact]
        public void LevelSensingReadsAmbientAndThenTheSystemVacuumOnTheReplenishVialAndTheFillValveDropsThePressure()
        {
            G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance()["VialM"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialM", 46, "replenish");

            RESULT result = Run(TestSetOf("_IRPLevelSensing"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            string[] levels = result.NAMEDVALUES.Where(v => v.NAME == Text("MeasuredIntensityLevelVacuum")).Select(v => v.NAMEDVALUE_VALUE).ToArray();
            // levels[0] is the reading at ambient, exactly zero; levels[1] is the reading under
            // the system vacuum, near −850.
            Assert.Equal("0.00", levels[0]);
            Assert.InRange(double.Parse(levels[1], System.Globalization.CultureInfo.InvariantCulture), -851, -849);
            // The open fill valve lets 5 % of the pressure through each 100 ms: 950 to 100 mbar in 4.5 s.
            Assert.InRange(double.Parse(Value(result, Text("PressureDropRate")), System.Globalization.CultureInfo.InvariantCulture), 150, 230);
            // The expected drop rate is 850 mbar over 4.5 s, about 189 mbar/s, inside 150–230.
            // Lifter 3 must have loaded once and be empty again, and valve 3 must be closed.
            Assert.Equal(1, ce.LifterLoads[3]);
            Assert.Equal(0, ce.Lifters[3]);
            Assert.Equal(0, ce.Valves[3]);
        }

        [Fact]
        public void HighPressureHoldsTheExternalSupplysPressureUpToEachValveAndLifterReleasesItThroughTheLiftersAndTheRestrictionDividesIt()
        {
            // The same list instance takes both entries: N at 47 for the inlet and O at 48 for the
            // outlet.
            G7101A.G7101AFinalTestBaseClass.UsedVialsList vials = G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance();
            vials["VialN"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialN", 47, "inlet");
            vials["VialO"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialO", 48, "outlet");

            RESULT result = Run(TestSetOf("_IRPHighPressure", "TimeForTightnessTest", "1"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // The supply (950 mbar) is below 1000 mbar: the operator is asked to make sure it is applied.
            Assert.Contains(Dialogs, d => d.Contains(Text("PleaseMakeSureExternalPressure")));
            // Exactly five supply readings must show 950.00.
            Assert.Equal(5, result.NAMEDVALUES.Count(v => v.NAME == Text("ActualExternalPressure") && v.NAMEDVALUE_VALUE == "950.00"));
            // Released through a lifter, the line loses 10 % each 100 ms: 950 to 100 mbar in 2.2 s.
            Assert.All(result.NAMEDVALUES.Where(v => v.NAME == Text("ExternalPressureDropRate")), v => Assert.InRange(double.Parse(v.NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 300, 450));
            // The outlet's restriction lets 0.66 of the supply through; the step expects 0.6625 of it.
            Assert.Equal("2.38", Value(result, Text("DevMeasureCalculatePress")));
            // The restriction check: 950 × (0.6625 − 0.66) = 2.375, written as 2.38. The drop
            // rate: 850 mbar over 2.2 s is about 386 mbar/s, inside 300–450. All three lifters
            // must end empty.
            Assert.Equal(new[] { 0, 0, 0 }, ce.Lifters.Skip(1));
        }

        [Fact]
        public void AirValveBlockHoldsItsPressureAndFillsThroughTheFallAndRiseValvesAtTheirRates()
        {
            // Both timing values are set to 1. The failure message lists every named value so that
            // the one out of range can be seen.
            RESULT result = Run(TestSetOf("_IRPAirValveBlock", "TimeForStablePressure", "1", "TimeForTightnessTest", "1"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + ": " + result.COMMENT + " " + string.Join("; ", result.NAMEDVALUES.Select(v => v.NAME + " " + v.NAMEDVALUE_VALUE)));
            // The sealed block leaks 0.1 mbar/s; the chamber behind the closed valve 8 holds the rest of the vented pressure.
            Assert.InRange(double.Parse(Value(result, "Block tightness leak rate"), System.Globalization.CultureInfo.InvariantCulture), 0, 0.5);
            // These value names are compared exactly as written, not through Text.
            Assert.InRange(double.Parse(Value(result, "Valve to chamber leak rate"), System.Globalization.CultureInfo.InvariantCulture), 0, 0.5);
            // A ramp's ten seconds of samples start before its valves are switched (a second each, while the
            // samples wait): the fall (20 mbar/s) or rise valve (30 mbar/s) is open for the most of them.
            Assert.InRange(double.Parse(Value(result, "Fall valve pressure ramp"), System.Globalization.CultureInfo.InvariantCulture), 11, 20);
            // The lower bounds (11 against the 20 mbar/s rate, 17 against the 30 mbar/s rate)
            // leave room for the seconds sampled before a valve is switched.
            Assert.InRange(double.Parse(Value(result, "Rise valve pressure ramp"), System.Globalization.CultureInfo.InvariantCulture), 17, 30);
            // Valve 1 must be closed at the end.
            Assert.Equal(0, ce.Valves[1]);
        }

        [Fact]
        public void AirValveBlockRescalesEveryPacketOfAPressureSignalWhoseScaleTheModuleGivesInverted()
        {
            // With InvertedScale set on the ce module, the signal's maximum must still come out as
            // a pressure of 900–1000.
            ce.InvertedScale = true;

            RESULT result = Run(TestSetOf("_IRPAirValveBlock", "TimeForStablePressure", "1", "TimeForTightnessTest", "1", "TimeForPressureRamp", "1"));

            // The block is pressurized and its leak measured (the ramps, too short here, are not judged by this test).
            Assert.InRange(double.Parse(Value(result, "Block tightness leak rate"), System.Globalization.CultureInfo.InvariantCulture), 0, 0.5);
            // Exactly one signal is kept, and its largest sample is checked against the filled
            // block's pressure.
            Assert.InRange(result.SIGNALS.Single().GetSignalDataY().Max(), 900, 1000);
        }

        [Fact]
        public void HighPressureChecksTheSupplyWithoutAnErrorFromSamplesThatComeWhileTheLiftersAreEmptied()
        {
            G7101A.G7101AFinalTestBaseClass.UsedVialsList vials = G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance();
            vials["VialN"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialN", 47, "inlet");
            vials["VialO"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialO", 48, "outlet");

            // Same vials and tightness time as the other high-pressure test.
            RESULT result = Run(TestSetOf("_IRPHighPressure", "TimeForTightnessTest", "1"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // A dialog naming IRPHighPressure_OnSignalData would mean that handler failed on
            // samples arriving while the lifters are emptied.
            Assert.DoesNotContain(Dialogs, d => d.Contains("IRPHighPressure_OnSignalData"));
        }

        [Fact]
        public void HighPressureCancelledAtTheExternalPressureQuestionLeavesTheSignalMonitorOff()
        {
            G7101A.G7101AFinalTestBaseClass.UsedVialsList vials = G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance();
            vials["VialN"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialN", 47, "inlet");
            vials["VialO"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialO", 48, "outlet");
            // Cancel answers the external-pressure question. The 4 s after the end show whether
            // the signal monitor is left on.
            Answers[Text("PleaseMakeSureExternalPressure")] = DialogResult.Cancel;

            RESULT result = RunOnAfterTheEnd(TestSetOf("_IRPHighPressure", "TimeForTightnessTest", "1"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.AbortedbyUser, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.False(ce.SignalMonitorOn);
        }

        [Fact]
        public void FlushCapillaryWithAVialValueThatIsNoNumberAbortsWithoutOfferingTheFlush()
        {
            // The window stays a while after the abort, as the program's does.
            RESULT result = Run(TestSetOf("_ReproFlushCapillary", "InletVial", "A", "FlushTime", "1"), whileShown: form =>
            {
                // Waits up to 3 for a flush that must not come. WaitFor's TimeoutException is the
                // expected outcome and is swallowed; a flush would end the wait early and fail the
                // FlushedSeconds check.
                try { TestSetRunTests.WaitFor(() => ce.FlushedSeconds > 0, 3); } catch (TimeoutException) { }
            });

            Assert.True(result.TESTSTATUS == TESTSTATUS.AbortedbySystem, result.TESTSTATUS + ": " + result.COMMENT);
            // No dialog may ask for a flush time, and nothing may have been flushed.
            Assert.DoesNotContain(Dialogs, d => d.Contains("flush time"));
            Assert.Equal(0, ce.FlushedSeconds);
        }

        [Fact]
        public void SensorCalibrationZeroesThePressureSensorsWithTheBottlesOpen()
        {
            RESULT result = Run(TestSetOf("_IRPSensorCalibration"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // The module must record that its sensors were zeroed, and the step must have asked
            // for the bottles to be opened.
            Assert.True(ce.SensorsCalibrated);
            Assert.Contains(Dialogs, d => d.Contains(Text("PleaseOpenTheWasteAndElectrolyteBottle")));
        }

        [Fact]
        public void DoorSensorsSeeTheOperatorOpenAndCloseTheTopCoverAndTheTrayDoor()
        {
            List<string> seen = new List<string>();
            // OperatorAction receives the text of each dialog. For every key whose localized text
            // the dialog contains, the key is recorded and the cover or door is opened for a
            // PleaseOpen key and closed for a PleaseClose key.
            OperatorAction = text =>
            {
                foreach (string key in new[] { "PleaseOpenTopCover", "PleaseCloseTopCover", "PleaseOpenTrayDoor", "PleaseCloseTrayDoor" })
                    if (text.Contains(Text(key)))
                    {
                        seen.Add(key);
                        if (key.EndsWith("TopCover"))
                            ce.TopCoverOpen = key.StartsWith("PleaseOpen");
                        else
                            ce.TrayDoorOpen = key.StartsWith("PleaseOpen");
                    }
            };

            RESULT result = Run(TestSetOf("_DoorSensors"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // The four requests must each come exactly once, in this order, and both covers must
            // end closed.
            Assert.Equal(new[] { "PleaseOpenTopCover", "PleaseCloseTopCover", "PleaseOpenTrayDoor", "PleaseCloseTrayDoor" }, seen);
            Assert.False(ce.TopCoverOpen || ce.TrayDoorOpen);
        }

        [Fact]
        public void CleanUpResetsBothModulesAndLeavesThePressureOn()
        {
            // Valve 3 is open before the clean-up, so the check afterwards shows that the clean-up
            // closed it.
            ce.Valves[3] = 1;

            RESULT result = Run(TestSetOf("_CleanUpSystem"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(0, ce.Valves[3]);
            Assert.Equal(1, ce.PressureControl);
        }
   
        [Fact]
        public void NeedleAlignmentMovesTheLifterWithTheTrayDoorOpenAndEndsOnceTheDoorIsClosedAgain()
        {
            // When the step asks for the tray door to be closed, the operator closes the door that
            // whileShown opened.
            OperatorAction = text =>
            {
                if (text.Contains(Text("MakeSureTheTrayDoorIsClosed")))
                    ce.TrayDoorOpen = false;
            };
            int lifted = -1;

            RESULT result = Run(TestSetOf("_ElectrodeReplNeedleAlignment"), whileShown: form =>
            {
                Control ui = null;
                // ui is assigned inside the condition. The alignment control is found by type name
                // in the form's control tree, waiting up to 30 for it to appear.
                TestSetRunTests.WaitFor(() => (ui = AllControls(form).FirstOrDefault(c => c.GetType().Name == "ElectrodeReplNeedleAlignmentUI")) != null, 30);
                Button align = AllControls(ui).OfType<Button>().Single(b => b.Name == "btnAlignPos");
                // The buttons wait for the operator to open the tray door: once the step has started, they
                // show the closed door (disabled); before, they are enabled but the step moves nothing yet.
                TestSetRunTests.WaitFor(() => !align.Enabled, 30);
                // The door is opened only after the button has gone disabled, so the click comes
                // once the step is watching the door.
                ce.TrayDoorOpen = true;
                TestSetRunTests.WaitFor(() => align.Enabled, 30);
                align.PerformClick();
                // The lifter's position is taken as soon as lifter 1 leaves 0. btnDone then ends
                // the step.
                TestSetRunTests.WaitFor(() => ce.Lifters[1] != 0, 30);
                lifted = ce.Lifters[1];
                AllControls(ui).OfType<Button>().Single(b => b.Name == "btnDone").PerformClick();
            });

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // Lifter 1 must have gone to 48, and must end back at 0 with the tray door closed.
            Assert.Equal(48, lifted);
            Assert.Equal(0, ce.Lifters[1]);
            Assert.False(ce.TrayDoorOpen);
        }
   
        [Fact]
        public void VacuumSystemIsReleasedBuiltHeldAndDroppedThroughTheEmptyValveAsItsMonitoredSignalShows()
        {
            RESULT result = Run(TestSetOf("_IRPVacuumSystem", "TimeForTightnessTest", "3"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // The vacuum leaks 0.1 mbar/s while the system is sealed; the empty valve lets it rise by 2.5 % of it each 100 ms.
            Assert.InRange(double.Parse(Value(result, Text("VacuumLeakRate")), System.Globalization.CultureInfo.InvariantCulture), 0.05, 0.2);
            Assert.InRange(double.Parse(Value(result, Text("VacuumDropRate")), System.Globalization.CultureInfo.InvariantCulture), 50, 110);
            // The end stops the monitor.
            Assert.False(ce.SignalMonitorOn);
        }
   
        [Fact]
        public void CapillaryIsFlushedForTheTimeTheOperatorEntersAndAMissingVialAbortsTheFlush()
        {
            // The operator enters 5 as the flush time. After the first run, position 2 is emptied,
            // so the second run finds no vial there and must abort.
            Inputs[""] = "5";
            RESULT flushed = Run(TestSetOf("_ReproFlushCapillary"));
            ce.Tray[2] = 0;
            RESULT noVial = Run(TestSetOf("_ReproFlushCapillary"));

            Assert.True(flushed.TESTSTATUS == TESTSTATUS.Passed, flushed.TESTSTATUS + ": " + flushed.COMMENT);
            Assert.Equal(5, ce.FlushedSeconds);
            Assert.True(noVial.TESTSTATUS == TESTSTATUS.AbortedbySystem, noVial.TESTSTATUS + ": " + noVial.COMMENT);
        }
   
        [Fact]
        public void CapillaryConditioningFlushesItsThreeSolutionsInOneSequenceRun()
        {
            // The vials the fill-tray step leaves: sodium hydroxide, water and buffer, and the outlet vial.
            G7101A.G7101AFinalTestBaseClass.UsedVialsList vials = G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance();
            // K at 20, L at 21, D at 6 and A at 3, each with an empty role. Three solutions in one
            // sequence run must give exactly 3 flushed seconds.
            foreach (var vial in new[] { Tuple.Create("VialK", 20), Tuple.Create("VialL", 21), Tuple.Create("VialD", 6), Tuple.Create("VialA", 3) })
                vials[vial.Item1] = new G7101A.G7101AFinalTestBaseClass.Vial(vial.Item1, vial.Item2, "");
            RESULT result = Run(TestSetOf("_ReproCapillaryConditioning"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(3, ce.FlushedSeconds);
        }

        [Fact]
        public void TrayEaseOfMoveMovesTheTrayBothWaysWithLowAndHighCurrentAndAStiffTrayFails()
        {
            // The encoder starts at 500 and must read 500 after the run. In the second run, a
            // friction current of 70 keeps the high-current move from moving at all, so the whole
            // 1200 steps count as deviation and the step aborts.
            ce.TrayEncoder = 500;
            RESULT moved = Run(TestSetOf("_TrayEaseOfMove"));
            ce.TrayFrictionCurrent = 70;
            RESULT stiff = Run(TestSetOf("_TrayEaseOfMove"));

            Assert.True(moved.TESTSTATUS == TESTSTATUS.Done, moved.TESTSTATUS + ": " + moved.COMMENT);
            // Low current: the tray stays; high current: it reaches its 1200 steps (there and back).
            Assert.Equal(new[] { "0.00", "0.00" }, moved.NAMEDVALUES.Where(v => v.NAME == Text("MovedEncoderSteps")).Select(v => v.NAMEDVALUE_VALUE));
            Assert.Equal(new[] { "0.00", "0.00" }, moved.NAMEDVALUES.Where(v => v.NAME == Text("EncoderStepDeviation")).Select(v => v.NAMEDVALUE_VALUE));
            Assert.Equal(500, ce.TrayEncoder);
            Assert.True(stiff.TESTSTATUS == TESTSTATUS.AbortedbySystem, stiff.TESTSTATUS + ": " + stiff.COMMENT);
            Assert.Equal(Text("HighCurrentMoveNotOK"), stiff.COMMENT);
            Assert.Equal("1200.00", Value(stiff, Text("EncoderStepDeviation")));
        }

        [Fact]
        public void TrayBeltSlipIsTheDistanceOfTwoPositionMarksBeyondTheStepsMovedBetweenThemEachWayAndTooMuchSlipFails()
        {
            foreach (int position in new[] { 1, 2, 49, 50 })
                ce.Tray[position] = 0;
            // The belt slips 1 % of the steps: one position's 1200 steps of the tray read as 1212 on the drive's encoder.
            ce.TrayBeltSlip = 1;
            // At 2 % slip the deviation is 1200 × 0.02 = 24 steps, which is over the limit for the
            // clockwise move, so the second run aborts.
            RESULT slight = Run(TestSetOf("_TrayBeltSlip"));
            ce.TrayBeltSlip = 2;
            RESULT slipping = Run(TestSetOf("_TrayBeltSlip"));

            Assert.True(slight.TESTSTATUS == TESTSTATUS.Done, slight.TESTSTATUS + ": " + slight.COMMENT);
            Assert.Equal(new[] { "12.00", "12.00" }, slight.NAMEDVALUES.Where(v => v.NAME == Text("ReferencePinPositionDeviation")).Select(v => v.NAMEDVALUE_VALUE));
            Assert.True(slipping.TESTSTATUS == TESTSTATUS.AbortedbySystem, slipping.TESTSTATUS + ": " + slipping.COMMENT);
            Assert.Equal(Text("RefPinPosDevClockwNotOK"), slipping.COMMENT);
            Assert.Equal("24.00", Value(slipping, Text("ReferencePinPositionDeviation")));
        }

        [Fact]
        public void LifterEndStopDeviationIsTheSpreadOfEachLiftersLowerEndStopAndTooLargeASpreadFails()
        {
            // Lifter 1 has 30 of play and lifter 2 has 150; each lifter makes two end-stop moves.
            ce.LifterEndStopPlay[1] = 30;
            ce.LifterEndStopPlay[2] = 150;

            RESULT result = Run(TestSetOf("_LifterEndstopDeviation", "NoOfEndStopMoves", "2"), 120);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(Text("EncoderDevNotWithinLimit"), result.COMMENT);
            // Exactly two deviations are written, and the second, 150, is the one out of its
            // limit.
            Assert.Equal(new[] { "30.00", "150.00" }, result.NAMEDVALUES.Where(v => v.NAME == Text("EncoderEndStopDeviation")).Select(v => v.NAMEDVALUE_VALUE));
        }

        [Fact]
        public void LifterMovementMeasuresEachLiftersRangeAndItsMotorCurrentUpAndDownAndAWeakOutletMotorFails()
        {
            // The end stop at 70000 sets each lifter's range. Lifter 3's currents differ from
            // those of lifters 1 and 2: 250 up and 150 down against 300 and 200.
            ce.LifterEndStop = 70000;
            RESULT passed = Run(TestSetOf("_LifterMovementAndPositioning", "NoOfLifterMoves", "1"));
            // A down current of 50 on lifter 2 fails the second run, and its last down-current
            // value must be that 50.
            ce.LifterCurrentDown[2] = 50;
            RESULT weak = Run(TestSetOf("_LifterMovementAndPositioning", "NoOfLifterMoves", "1"));

            // The procedure's end finishes the test.
            Assert.True(passed.TESTSTATUS == TESTSTATUS.Done, passed.TESTSTATUS + ": " + passed.COMMENT);
            Assert.Equal(new[] { "70000.00", "70000.00", "70000.00" }, passed.NAMEDVALUES.Where(v => v.NAME == Text("LifterMovingRange")).Select(v => v.NAMEDVALUE_VALUE));
            Assert.Equal(new[] { "300.00", "300.00", "250.00" }, passed.NAMEDVALUES.Where(v => v.NAME == Text("LifterCurrentMeanValUpMove")).Select(v => v.NAMEDVALUE_VALUE));
            Assert.Equal(new[] { "200.00", "200.00", "150.00" }, passed.NAMEDVALUES.Where(v => v.NAME == Text("LifterCurrentMeanValDownMove")).Select(v => v.NAMEDVALUE_VALUE));
            // The run's end lowers every lifter again.
            Assert.Equal(new[] { 70000, 70000, 70000 }, ce.LifterEncoders.Skip(1));
            Assert.True(weak.TESTSTATUS == TESTSTATUS.Failed, weak.TESTSTATUS + ": " + weak.COMMENT);
            Assert.Equal(Text("DownMoveCurrentNotOK"), weak.COMMENT);
            Assert.Equal("50.00", weak.NAMEDVALUES.Last(v => v.NAME == Text("LifterCurrentMeanValDownMove")).NAMEDVALUE_VALUE);
        }

        [Fact]
        public void LifterInstallationAccuracyReadsEachLiftFingersDeviationAndStopsAtOneOutOfItsLimit()
        {
            RESULT passed = Run(TestSetOf("_LifterInstallationAccuracy"));
            // A deviation of 140 on lifter 2 stops the second run after two values, 12 and 140, so
            // lifter 3's 8 is never read.
            ce.LiftFingerDeviation[2] = 140;
            RESULT outlet = Run(TestSetOf("_LifterInstallationAccuracy"));

            // The procedure's end finishes the test.
            Assert.True(passed.TESTSTATUS == TESTSTATUS.Done, passed.TESTSTATUS + ": " + passed.COMMENT);
            Assert.Equal(new[] { "12.00", "20.00", "8.00" }, passed.NAMEDVALUES.Where(v => v.NAME == Text("LiftFingerDeviation")).Select(v => v.NAMEDVALUE_VALUE));
            Assert.True(outlet.TESTSTATUS == TESTSTATUS.Failed, outlet.TESTSTATUS + ": " + outlet.COMMENT);
            Assert.Equal(new[] { "12.00", "140.00" }, outlet.NAMEDVALUES.Where(v => v.NAME == Text("LiftFingerDeviation")).Select(v => v.NAMEDVALUE_VALUE));
        }
   
        [Fact]
        public void LabAdvisorCleanUpPutsTheVialsOnTheLiftersBackFirst()
        {
            // Lifters 1 and 3 hold vials from positions 5 and 7, which are set to 2 and 4 instead
            // of 1. After the clean-up every lifter must be empty and both positions must read 1,
            // the value other tests expect for a vial standing in the tray.
            ce.Lifters[1] = 5;
            ce.Tray[5] = 2;
            ce.Lifters[3] = 7;
            ce.Tray[7] = 4;

            RESULT result = Run(TestSetOf("_CleanUpSystemLabAdvisor"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(new[] { 0, 0, 0 }, ce.Lifters.Skip(1));
            Assert.Equal(1, ce.Tray[5]);
            Assert.Equal(1, ce.Tray[7]);
            Assert.Equal(1, ce.PressureControl);
        }
   
        [Fact]
        public void TrayBeltTensionIsJudgedByTheLiftFingersMeanClearanceToTheTray()
        {
            RESULT tight = Run(TestSetOf("_TrayBeltTension"));
            // A clearance of 240 on lift finger 1 raises the mean from 33 to 103, beyond the
            // limit, so the second run aborts.
            ce.LiftFingerClearance[1] = 240;
            RESULT slack = Run(TestSetOf("_TrayBeltTension"));

            Assert.True(tight.TESTSTATUS == TESTSTATUS.Done, tight.TESTSTATUS + ": " + tight.COMMENT);
            Assert.Equal("33.00", Value(tight, Text("LiftFingerClearance")));
            Assert.True(slack.TESTSTATUS == TESTSTATUS.AbortedbySystem, slack.TESTSTATUS + ": " + slack.COMMENT);
            Assert.Equal("103.00", Value(slack, Text("LiftFingerClearance")));
        }
   
        [Fact]
        public void FillTrayAsksUntilEveryNeededVialStandsInTheTray()
        {
            // Position 47 starts empty and the operator fills it when asked, so the request must
            // come exactly once.
            ce.Tray[47] = 0;
            int asked = 0;
            OperatorAction = text =>
            {
                if (text.Contains(Text("FillTrayAccToTable")))
                {
                    asked++;
                    ce.Tray[47] = 1;
                }
            };

            RESULT result = Run(TestSetOf("_FillTray"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(1, asked);
        }
   
        [Fact]
        public void TrayTemperatureSensorIsComparedWithTheAmbientTemperatureOnceStableAndAnUnpluggedSensorFails()
        {
            AmbientSensor sensor = new AmbientSensor(22.5);
            equipment.Add(sensor);
            // Both runs use the first test, the ambient check that reads the network sensor, and
            // the tray step.
            string[] tests = { "_InitializeTestset", "_CheckAmbientTemp", "_TrayTempSensor" };

            RESULT passed = Run(TestSetOf("G7101A.testset.xml", CEId, tests, "ExtTempSensorPort", sensor.Port.ToString()));
            ce.TraySensorConnected = false;
            RESULT unplugged = Run(TestSetOf("G7101A.testset.xml", CEId, tests, "ExtTempSensorPort", sensor.Port.ToString()));

            Assert.True(passed.TESTSTATUS == TESTSTATUS.Passed, passed.TESTSTATUS + ": " + passed.COMMENT);
            // The tray reads 23.50 against the sensor's 22.5, a deviation of 23.50 − 22.5 = 1.00.
            Assert.Equal("23.50", Value(passed, Text("ActTrayTemp")));
            Assert.Equal("1.00", Value(passed, Text("DevAmbientTrayTemp")));
            Assert.True(unplugged.TESTSTATUS == TESTSTATUS.Failed, unplugged.TESTSTATUS + ": " + unplugged.COMMENT);
            Assert.Equal(Text("TrayTempSensNotConnect"), unplugged.COMMENT);
            // The signal monitor must be off after the failed run as well.
            Assert.False(ce.SignalMonitorOn);
        }
   
        [Fact]
        public void CoolingPreparationWaitsForAllThreeTemperatureSensorsThenAsksForTheCassette()
        {
            RESULT result = Run(TestSetOf("_CoolingPrepareTest"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Contains(Dialogs, d => d.Contains(Text("PleaseInstallTheTestCassetteWithCapillary")));
        }
   
        [Fact]
        public void SuitableCassetteStepAsksForNoCassetteWhenNoDetectorTestFollows()
        {
            RESULT result = Run(TestSetOf("_DetectorInsertSuitableCassette"));

            // The set holds only the first test and this step, so no detector test follows and no
            // cassette may be asked for.
            Assert.Equal(Text("TestCommentNoCassetteRequired"), result.COMMENT);
            Assert.DoesNotContain(Dialogs, d => d.Contains(Text("PleaseInstallNoiseDriftCassetteGreen")));
        }

        [Fact]
        public void CassetteInsertionWatchesTheDetectorBaselineWhileTheInletLifterMovesItsVial()
        {
            G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance()["VialN"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialN", 47, "inlet");
            // The question about problems during the cassette installation is answered No.
            Answers[Text("AnyProblemsDuringCassetteInstallation")] = DialogResult.No;

            RESULT result = Run(TestSetOf("_DetectorCassetteInsertion"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Contains(Dialogs, d => d.Contains(Text("PleaseInstallNoiseDriftCassetteGreen")));
            // With no disturbance set on the detector, the baseline deflection must be exactly
            // 0.00.
            Assert.Equal("0.00", Value(result, Text("MeasuredBaselineDeflection")));
            Assert.Equal(0, ce.Lifters[1]);
            Assert.Equal(1, ce.Tray[47]);
        }

        /// <summary>A detector whose sample clock and command lists run 60 times faster: a minute of its baseline takes a second.</summary>
        private void DetectorMinutesInSeconds()
        {
            detector.SamplePace = 60;
            detector.CommandListSecond = TimeSpan.FromSeconds(1 / 60.0);
        }

        [Fact]
        public void NoiseAndDriftAreMeasuredOverTheTestTimeOnceBothSignalsHaveBeenStableForFourMinutes()
        {
            DetectorMinutesInSeconds();
            detector.BaselineNoise = 0.01;
            // With noise 0.01 and drift 0.2 set, both signals must report noise 0.01 and a drift
            // within 0.15–0.25. The detector's command list and monitor must be off at the end.
            detector.BaselineDrift = 0.2;

            RESULT result = Run(TestSetOf("_DetectorNoiseDriftTemperature", "TimeForNoiseDriftTest", "1"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Contains(Dialogs, d => d.Contains(Text("PleaseInstallNoiseDriftCassetteGreen")));
            Assert.Equal("0.01", Value(result, Text("Signal1Noise")));
            Assert.Equal("0.01", Value(result, Text("Signal2Noise")));
            Assert.InRange(double.Parse(Value(result, Text("Signal1Drift")), System.Globalization.CultureInfo.InvariantCulture), 0.15, 0.25);
            Assert.InRange(double.Parse(Value(result, Text("Signal2Drift")), System.Globalization.CultureInfo.InvariantCulture), 0.15, 0.25);
            Assert.False(detector.CommandListRunning);
            Assert.False(detector.SignalMonitorOn);
        }

        [Fact]
        public void LabAdvisorNoiseAndDriftFailsWhenTheBaselineDriftsAwayDuringTheTestTime()
        {
            DetectorMinutesInSeconds();
            detector.BaselineNoise = 0.01;
            // Steady until the test run's list is made, after the stable pre-run.
            var drifting = new System.Threading.Thread(() =>
            {
                // Keys is copied with ToArray before Contains so the check reads a snapshot. The
                // loop polls every 20 ms for up to 60 s until command list 2802 exists, then the
                // drift jumps to 2.
                for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end && !detector.CommandLists.Keys.ToArray().Contains(2802); )
                    System.Threading.Thread.Sleep(20);
                detector.BaselineDrift = 2;
            }) { IsBackground = true };
            // As a background thread, it does not keep the test process alive if the list never
            // appears.
            drifting.Start();

            RESULT result = Run(TestSetOf("_DetectorNoiseDriftTemperatureLabAdvisor", "TimeForNoiseDriftTest", "1"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(Text("DriftSig1NotOK"), result.COMMENT);
            // A drift above 0.5 on signal 1 shows the jump to 2 fell inside the measured test
            // time.
            Assert.True(double.Parse(Value(result, Text("Signal1Drift")), System.Globalization.CultureInfo.InvariantCulture) > 0.5);
        }

        [Fact]
        public void PreInjectionPreparesTheInstrumentAndRecordsTheDetectorSignalOfTwoMethodRunsAfterTheirInjection()
        {
            G7101A.G7101AFinalTestBaseClass.UsedVialsList vials = G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance();
            foreach (var vial in new[] { "A", "B", "C", "E" })
                vials["Vial" + vial] = new G7101A.G7101AFinalTestBaseClass.Vial("Vial" + vial, 40 + vial[0] - 'A', "inlet");
            // An analysis time of 2 sets the length of each recorded signal.
            ce.AnalysisTime = 2;

            RESULT result = Run(TestSetOf("_ReproPreInjection"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + ": " + result.COMMENT);
            // The inlet and outlet vials the preparation list loads.
            Assert.Equal(new[] { 41, 42 }, ce.Lifters.Skip(1).Take(2));
            // Each run preconditions (1 s) and injects (2 s).
            Assert.Equal(6, ce.FlushedSeconds);
            // Lifters 1 and 2 must hold 41 and 42, vials B and C, and two runs of 1 + 2 s give 6
            // flushed seconds. Each signal is 2 s / 10 ms = 200 samples minus 7 × 10 held back,
            // about 130, inside 100–140.
            SIGNALCOLLECTION signals = result.SIGNALCOLLECTIONS.Single();
            Assert.Equal(2, signals.SIGNALS.Length);
            // The analysis' 2 s of 10 ms samples after the first 7 records (of 10 samples each).
            foreach (SIGNAL signal in signals.SIGNALS)
                Assert.InRange(signal.GetSignalDataY().Length, 100, 140);
        }

        [Fact]
        public void ReproducibilityTestFindsThePeakOfEachOfSixInjectionsAndAnInjectionWithoutSampleAbortsIt()
        {
            G7101A.G7101AFinalTestBaseClass.UsedVialsList vials = G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance();
            foreach (var vial in new[] { "A", "B", "C", "E" })
                vials["Vial" + vial] = new G7101A.G7101AFinalTestBaseClass.Vial("Vial" + vial, 40 + vial[0] - 'A', "inlet");
            // The injection list flushes from vial E, which holds the sample; its peak comes 6 s after the run's start.
            ce.Samples[44] = true;
            // The analysis time 7.5 leaves room after the peak at 6 s. Run is given 150 for the
            // six injections, where most runs here pass no such value.
            ce.AnalysisTime = 7.5;
            detector.BaselineNoise = 0.01;

            RESULT passed = Run(TestSetOf("_ReproTest"), 150);
            // With no sample, the second run finds no peak and aborts with a literal English
            // comment.
            ce.Samples[44] = false;
            RESULT noSample = Run(TestSetOf("_ReproTest"));

            Assert.True(passed.TESTSTATUS == TESTSTATUS.Passed, passed.TESTSTATUS + ": " + passed.COMMENT);
            Assert.Equal(6, passed.SIGNALCOLLECTIONS.Single().SIGNALS.Length);
            // Timed from the first sample the step keeps, 7 records (0.7 s) after the run's start.
            for (int run = 1; run <= 6; run++)
                Assert.InRange(double.Parse(Value(passed, Text("PeakMigrationTime") + " " + run), System.Globalization.CultureInfo.InvariantCulture), 5.2, 5.4);
            // 6 − 0.7 = 5.3 s lies inside 5.2–5.4 for each run, and six nearly equal times keep
            // the RSD below 1.
            Assert.InRange(double.Parse(Value(passed, Text("RSDOfMigrationTime")), System.Globalization.CultureInfo.InvariantCulture), 0, 1);
            Assert.True(noSample.TESTSTATUS == TESTSTATUS.AbortedbySystem, noSample.TESTSTATUS + ": " + noSample.COMMENT);
            Assert.Equal("No valid peak found.", noSample.COMMENT);
            Assert.False(detector.SignalMonitorOn);
        }

        [Fact]
        public void ReplenishmentAndPreconditioningRunAsTheMethodAndItsPositiveAndNegativeVoltageHoldTheirSetpoints()
        {
            G7101A.G7101AFinalTestBaseClass.UsedVialsList vials = G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance();
            foreach (var vial in "ABCDFGHIJ")
                vials["Vial" + vial] = new G7101A.G7101AFinalTestBaseClass.Vial("Vial" + vial, 40 + vial - 'A', "inlet");
            Answers["electrolyte bottle currently filled"] = DialogResult.Yes;

            RESULT result = Run(TestSetOf("_ReproReplenishAndVoltage"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // The replenishment list moved the tray to its vials, the last one J.
            Assert.Equal(49, ce.TrayPosition);
            // 6 s at +30 kV and 6 s at -30 kV, the voltage recorded from the flush's end on.
            Assert.InRange(ce.HighVoltageSeconds, 11.5, 12.5);
            // The voltage signal is found by its localized collection name. Its samples must reach
            // +30 and −30 to three decimals.
            double[] voltage = result.SIGNALCOLLECTIONS.Single(c => c.NAME == Text("HVModuleData")).SIGNALS[0].GetSignalDataY();
            Assert.Equal(30, voltage.Max(), 3);
            Assert.Equal(-30, voltage.Min(), 3);
        }

        /// <summary>
        /// The high voltage test cassette with the LAN multimeter's probe (1 GOhm over 1 MOhm) beside it, and
        /// the vials the fill-tray step leaves for the inlet and outlet lifters.
        /// </summary>
        private Multimeter HighVoltageProbe()
        {
            // N at 47 takes the inlet role and O at 48 the outlet role.
            G7101A.G7101AFinalTestBaseClass.UsedVialsList vials = G7101A.G7101AFinalTestBaseClass.UsedVialsList.getInstance();
            vials["VialN"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialN", 47, "inlet");
            vials["VialO"] = new G7101A.G7101AFinalTestBaseClass.Vial("VialO", 48, "outlet");
            // The lifters' movements after the supply is off (the run's end) outlast the multimeter's last block of readings.
            ce.LifterMoveTime = 2500;
            // 1 / (1/100 + 1/1001) is 100 in parallel with 1001, about 90.91.
            ce.CapillaryResistance = 1 / (1 / 100.0 + 1 / 1001.0);
            Multimeter meter = new Multimeter("34410A");
            equipment.Add(meter);
            // 1e3 × 1e6 / 1.001e9 equals 1/1.001, so the meter reads the applied voltage times
            // about 0.999; for example, 30 gives 29.97. The argument n is not used.
            meter.Input = n => ce.AppliedVoltage * 1e3 * 1e6 / 1.001e9;
            return meter;
        }

        [Fact]
        public void HighVoltageSupplyCurrentIsMeasuredByTheExternalMultimeterOverTheRunOfItsSequence()
        {
            Multimeter meter = HighVoltageProbe();

            // The multimeter is reached at the loopback address on its own port, with TimeToTest
            // set to 8.
            RESULT result = Run(TestSetOf("_HVSupplyCurrent", "MultimeterPort", "127.0.0.1:" + meter.Port, "TimeToTest", "8"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.InRange(double.Parse(Value(result, Text("MeasuredMeanCurrent")), System.Globalization.CultureInfo.InvariantCulture), 99, 101);
            // 9.1 kV over the insulation, read in 0.1 µA.
            Assert.Equal("0.10", Value(result, Text("MeasuredMaximumLeakCurrent")));
            // The supply must be off and all three lifters empty after the run.
            Assert.False(ce.HighVoltageEnabled);
            Assert.Equal(new[] { 0, 0, 0 }, ce.Lifters.Skip(1));
        }

        [Fact]
        public void HighVoltageSupplyPowerIsMeasuredByTheExternalMultimeterWhileTheSupplyHoldsItsPower()
        {
            Multimeter meter = HighVoltageProbe();

            RESULT result = Run(TestSetOf("_HVSupplyPower", "MultimeterPort", "127.0.0.1:" + meter.Port, "TimeToTest", "8"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            // 6 W over about 90.91 needs √(6 × 90.91) ≈ 23.36 kV.
            Assert.InRange(double.Parse(Value(result, Text("MeasuredMeanPower")), System.Globalization.CultureInfo.InvariantCulture), 5.9, 6.1);
            // 6 W over the load take 23.4 kV; the insulation leaks 0.2 µA of it.
            Assert.Equal("0.20", Value(result, Text("MeasuredMaximumLeakCurrent")));
            Assert.False(ce.HighVoltageEnabled);
        }

        /// <summary>The set's first test, the ambient temperature check (24 °C) and these tests, the cassette still warm (27 °C).</summary>
        private TESTSET CoolingAfter(params string[] tests)
        {
            AmbientSensor sensor = new AmbientSensor(24);
            equipment.Add(sensor);
            ce.Ambient = 24;
            ce.CassetteTemperature = 27;
            // The given tests follow from Tests[2] on, and all of them read the same sensor at 24.
            return TestSetOf("G7101A.testset.xml", CEId, new[] { "_InitializeTestset", "_CheckAmbientTemp" }.Concat(tests).ToArray(), "ExtTempSensorPort", sensor.Port.ToString());
        }

        /// <summary>Run, the window going on for 4 s after the last test has ended, as the program's does: what the test still does then shows.</summary>
        private RESULT RunOnAfterTheEnd(TESTSET testSet)
        {
            return Run(testSet, whileShown: form =>
            {
                // RESULTS and its last entry can be null at first. A lifted comparison with null
                // is false, so the wait goes on until a status past Running is written.
                TestSetRunTests.WaitFor(() => testSet.Tests.Last().RESULTS?.LastOrDefault()?.TESTSTATUS > TESTSTATUS.Running, 60);
                // Then 4 s more, with WaitFor's limit of 5 above that.
                DateTime end = DateTime.Now.AddSeconds(4);
                TestSetRunTests.WaitFor(() => DateTime.Now > end, 5);
            });
        }

        [Fact]
        public void CoolingBringToAmbientPassedOnThePeltierDeviationLeavesTheCassetteControlOnAsEveryTestDoes()
        {
            TESTSET testSet = CoolingAfter("_CoolingBringToAmbientLabAdvisor");
            // The cassette held at 20 over an ambient of 17: the start temperature is 18.5 and the Peltier
            // deviation 1.5, inside its range however long the steps before took.
            ce.Ambient = 17;
            // These values replace the 24 and 27 that CoolingAfter set.
            ce.CassetteTemperature = 20;
            // The step waits at most 10 s (instead of 20 min) for its start condition; a step still waiting then
            // switches the control off, so the run goes on that long after the end.
            testSet.Tests[2].LIMITS.LIMITRANGE.Single(l => l.NAME == "MaxTimeReachStartCond").UPPERLIMIT = 10;

            // The 11 s after the end exceed the 10 s limit set on Tests[2]. A step still waiting
            // would therefore have switched the control off before CassetteControl is read.
            RESULT result = Run(testSet, whileShown: form =>
            {
                TestSetRunTests.WaitFor(() => testSet.Tests.Last().RESULTS?.LastOrDefault()?.TESTSTATUS > TESTSTATUS.Running, 60);
                DateTime end = DateTime.Now.AddSeconds(11);
                TestSetRunTests.WaitFor(() => DateTime.Now > end, 15);
            });

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.True(ce.CassetteControl);
        }

        [Fact]
        public void CoolDownOverItsTimeFailsWithoutAPassOnTheSamePacket()
        {
            TESTSET testSet = CoolingAfter("_CoolingBringToAmbientLabAdvisor", "_CoolingCoolDownLabAdvisor");
            // The first packet judged is over the time, and its drop within range.
            testSet.Tests[3].LIMITS.LIMITRANGE.Single(l => l.NAME == "MaxCoolDownTime").UPPERLIMIT = 0;
            // The upper limit of 0 puts the first judged packet over the time, and the lower limit
            // of −100 puts its drop inside the range. The step must fail on time and mark that
            // single drop value invalid.
            testSet.Tests[3].LIMITS.LIMITRANGE.Single(l => l.NAME == "CoolDownDeltaTemp").LOWERLIMIT = -100;

            RESULT result = RunOnAfterTheEnd(testSet);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(Text("TimeoutCoolingDownCassette"), result.COMMENT);
            Assert.False(Assert.Single(result.NAMEDVALUES, v => v.NAME == Text("CassetteTemperatureDrop")).ISVALID);
        }

        [Fact]
        public void NoiseAndDriftStartsNoDetectorSequenceWhenTheRawDataChannelDoesNotOpen()
        {
            // The detector offers no raw data channel.
            var channels = (System.Collections.IList)typeof(StandInModule).GetProperty("Channels", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(detector);
            channels.Remove(channels.Cast<object>().Single(c => (string)c.GetType().GetField("Name").GetValue(c) == "RDSIGMON"));

            RESULT result = RunOnAfterTheEnd(TestSetOf("_DetectorNoiseDriftTemperature"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.AbortedbySystem, result.TESTSTATUS + ": " + result.COMMENT);
            Assert.Equal(Text("UnableOpenRawDataChannel"), result.COMMENT);
            // 2801 is the detector command list this step would start, and it must never appear.
            Assert.DoesNotContain(2801, detector.CommandLists.Keys);
        }

        [Fact]
        public void DoorSensorsAsAModuleTestCancelledWhileAskingToCloseTheTopCoverAsksNothingMore()
        {
            // Both are open at the start, and Cancel answers the request to close the top cover.
            ce.TopCoverOpen = true;
            ce.TrayDoorOpen = true;
            Answers[Text("PleaseCloseTopCover")] = DialogResult.Cancel;
            TESTSET testSet = TestSetOf("_DoorSensors");
            // As a module test, without the final tests' preparation (which asks for closed covers).
            testSet.Tests[1].VALUES = new[] { new Agilent.LabDeviceToolkit.Xml.VALUE { NAME = "IsModuleTest", VALUEVAL = "YES" } };

            // Assigning VALUES replaces the step's whole value list with the single IsModuleTest =
            // YES.
            RESULT result = RunOnAfterTheEnd(testSet);

            Assert.True(result.TESTSTATUS == TESTSTATUS.AbortedbyUser, result.TESTSTATUS + ": " + result.COMMENT);
            // After the cancel, no request to close the tray door may follow.
            Assert.DoesNotContain(Dialogs, d => d.Contains(Text("PleaseCloseTrayDoor")));
        }

        [Fact]
        public void HighVoltageSupplyPowerFailsWithoutAnErrorWhenTheModulesOwnPowerReadingIsTooShortForTheLeakCurrent()
        {
            Multimeter meter = HighVoltageProbe();
            // readings counts meter readings taken while the voltage is on. At the tenth, the
            // capillary resistance becomes infinite, so the module's own power reading drops to 0.
            int readings = 0;
            // The capillary breaks a fifth of a second after the voltage is on: the module's power reading drops
            // to 0, while the multimeter goes on reading the 6 W (23.36 kV) of the run.
            meter.Input = n =>
            {
                if (ce.HighVoltageEnabled && ++readings == 10)
                    ce.CapillaryResistance = double.PositiveInfinity;
                // The meter reads 23.356 × 0.999 ≈ 23.33 while the voltage is on and 0 while off.
                // 23.356² / 90.91 ≈ 6.0 W, the power of the run.
                return ce.HighVoltageEnabled ? 23.356 * 1e3 * 1e6 / 1.001e9 : 0;
            };

            RESULT result = RunOnAfterTheEnd(TestSetOf("_HVSupplyPower", "MultimeterPort", "127.0.0.1:" + meter.Port, "TimeToTest", "8"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + ": " + result.COMMENT);
            // The step must fail with LimitStartGreaterStopIndex rather than show an error box,
            // and must write no leak current.
            Assert.Equal(Text("LimitStartGreaterStopIndex"), result.COMMENT);
            Assert.DoesNotContain(Dialogs, d => d.StartsWith("UIErrorBox"));
            Assert.DoesNotContain(result.NAMEDVALUES, v => v.NAME == Text("MeasuredMaximumLeakCurrent"));
        }
    }
}
