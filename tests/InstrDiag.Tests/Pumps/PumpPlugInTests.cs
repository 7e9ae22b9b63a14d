/*
 * Runs pump-related test sets and tool screens through the engine inherited from ModulePlugInKit
 * against modules added to StandIn, then checks both the RESULT the engine returns and the state
 * the modules were left in. The constructor fills StandIn with one module per model the tests
 * address. Each test picks its module by an identifier constant and builds the test set with
 * PumpProcedureTests.PumpTest. It may preset module behaviour (Blocked, LeakFlow, SamplePace) or
 * dialog Answers, then calls Run and asserts. Tool-screen tests act on the form's controls inside
 * the whileShown callback and copy what they read to locals that are asserted after Run returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Modules;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Pumps
{
    /// <summary>
    /// The pump and FlexCube plug-ins run by the test-set engine from their shipped test sets
    /// against a binary pump and a FlexCube of the LC module stand-in; dialogs are answered OK unless a test names another answer.
    /// </summary>
    public class PumpPlugInTests : ModulePlugInKit
    {
        /// <summary>
        /// Each identifier is the model and serial number passed to a module constructor below,
        /// joined by a colon. Tests compare it with ModuleUniqueIdentifier or pass it to PumpTest
        /// to aim the test set at that module.
        /// </summary>
        private const string FlexCubeId = "G4227A:DEAAE00004";
        private const string BinaryPumpId = "G1312B:DEAAF00005";
        private const string PrepPumpId = "G7161A:DEAAG00009";
        private const string IsoPumpId = "G1311B:DEAAH00010";
        private const string CompactPumpId = "G4281B:DEAAK00011";
        private const string HighPressurePumpId = "G4220A:DEAAM00013";

        /// <summary>
        /// These fields hold the instances added to StandIn, so a test can preset and read back the
        /// state of the very modules the test set runs against.
        /// </summary>
        private readonly FlexCubeModule flexCube;
        private readonly BinaryPumpModule binaryPump;
        private readonly BinaryPumpModule isoPump;
        private readonly BinaryPumpModule compactPump;
        private readonly BinaryPumpModule highPressurePump;

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with fresh modules. The
        /// G1361A and G7161A pumps are added without fields because no test here reads their state.
        /// </summary>
        public PumpPlugInTests()
        {
            flexCube = new FlexCubeModule(StandIn, "G4227A", "DEAAE00004");
            StandIn.Modules.Add(new PumpModule(StandIn, "G1361A", "DEAAG00006"));
            binaryPump = new BinaryPumpModule(StandIn, "G1312B", "DEAAF00005");
            StandIn.Modules.Add(flexCube);
            StandIn.Modules.Add(binaryPump);
            StandIn.Modules.Add(new BinaryPumpModule(StandIn, "G7161A", "DEAAG00009"));
            isoPump = new BinaryPumpModule(StandIn, "G1311B", "DEAAH00010");
            StandIn.Modules.Add(isoPump);
            compactPump = new BinaryPumpModule(StandIn, "G4281B", "DEAAK00011");
            StandIn.Modules.Add(compactPump);
            highPressurePump = new BinaryPumpModule(StandIn, "G4220A", "DEAAM00013");
            StandIn.Modules.Add(highPressurePump);
        }

        /// <summary>
        /// Returns the first control of type T below parent whose Name equals name, or the first of
        /// that type when name is null. First throws InvalidOperationException when nothing
        /// matches, which fails the calling test.
        /// </summary>
        private static T Find<T>(Control parent, string name = null) where T : Control
        {
            return AllControls(parent).OfType<T>().First(c => name == null || c.Name == name);
        }

        [Fact]
        public void FlexCubeToolShowsTheModulesValvesAndPurgePumpAndSetsThem()
        {
            // Valve 2 is set to position 4 through the driver before the run, so the screen has to
            // show a value read from the module. The assert checks that the module accepted the
            // command.
            Assert.True(Driver.Send(Driver.Modules.First(m => m.ModuleUniqueIdentifier == FlexCubeId), "VLV2:POS 4").IsAcceptedCommand);
            TESTSET testSet = PumpProcedureTests.PumpTest("_FlexCubeTool", FlexCubeId, "FlexCube.testset.xml");
            // These are written inside the whileShown callback and asserted only after Run
            // returns.
            decimal shownValve1 = 0, shownValve2 = 0;

            Run(testSet, toolScreen: "FlexCubeUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "FlexCubeUI");
                // The indexes follow the screen's control order: per the asserts, [0] and [1] are
                // the two valve positions and [2] is the purge flow.
                NumericUpDown[] numbers = AllControls(ui).OfType<NumericUpDown>().ToArray();
                shownValve1 = numbers[0].Value;
                shownValve2 = numbers[1].Value;
                numbers[0].Value = 3;
                numbers[2].Value = 2.5M;
                Find<CheckBox>(ui).Checked = true;
                AllControls(ui).OfType<Button>().First(b => b.Text == "Apply").PerformClick();
            });

            // Valve 1 showed 1 before the change. After Apply the module holds 3 for valve 1,
            // while valve 2 keeps the 4 set through the driver.
            Assert.Equal(1, shownValve1);
            Assert.Equal(4, shownValve2);
            Assert.Equal(new[] { 3, 4 }, flexCube.ValvePosition);
            Assert.True(flexCube.PurgePumpOn);
            Assert.Equal(2.5, flexCube.PurgeFlow);
        }

        [Fact]
        public void FlexCubeHeaterCalibrationSwitchesTheHeaterOnAndRestoresItWhenTheOperatorCancels()
        {
            TESTSET testSet = PumpProcedureTests.PumpTest("_FlexCubeHeaterCalibration", FlexCubeId, "FlexCube.testset.xml");
            // Answers is keyed here by the dialog's type name, elsewhere by its question text.
            // Cancelling this input box is what ends the run as AbortedbyUser.
            Answers["UICustomInputBox"] = DialogResult.Cancel;

            RESULT result = Run(testSet, 180);

            Assert.Equal(TESTSTATUS.AbortedbyUser, result.TESTSTATUS);
            Assert.Contains(Dialogs, d => d.Contains("Bla Bla"));
            Assert.Contains(Dialogs, d => d.StartsWith("UICustomInputBox|"));
            // Only the first two procedure steps must have completed before the cancel; the later
            // steps are not checked.
            Assert.Equal(new[] { STEPSTATUS.Done, STEPSTATUS.Done }, testSet.Tests[0].PROCEDURE.Take(2).Select(p => p.STEPSTATUS).ToArray());
            Assert.Equal("30", result.NAMEDVALUES.Single(v => v.NAME == "First calibration temperature").NAMEDVALUE_VALUE);
            // The second step switched the heater on; the restore instructions switched it off again.
            Assert.Equal(1, flexCube.HeaterSwitchOns);
            Assert.False(flexCube.HeaterOn);
            // Both temperatures back at 25 and no calibration value written show that cancelling
            // left the module's calibration untouched.
            Assert.Equal(new[] { 25.0, 25.0 }, flexCube.Temperature);
            Assert.Equal(new string[] { null, null }, flexCube.Calibration);
        }

        [Fact]
        public void FixedLoopLeakTestAbortsAsNotYetImplemented()
        {
            TESTSET testSet = PumpProcedureTests.PumpTest("_FlexCubeFixedLoopLeak", FlexCubeId, "FlexCube.testset.xml");

            RESULT result = Run(testSet, 180);

            Assert.Equal(TESTSTATUS.AbortedbySystem, result.TESTSTATUS);
            Assert.Contains("NOT YET IMPLEMENTED", result.COMMENT);
        }

        /// <summary>
        /// Serializes a SolventCompressibility to name.xml and returns the path. firstValue becomes
        /// the first of seven compression values, so 100 gives the table 100..160, while 999999
        /// gives the file the tool's Apply refuses below.
        /// </summary>
        private static string SolventFile(string name, int firstValue)
        {
            SolventCompressibility solvent = new SolventCompressibility
            {
                SolventName = name,
                CompressTable = new CompressTable { CompressValue = new[] { firstValue, 110, 120, 130, 140, 150, 160 } },
                ThermalExpansion = new ThermalExpansion { FRO = 1.5f, FDEL = 20, FDR = 30 }
            };
            // Each call writes into a new folder from PlugInBuilder.NewFolder.
            string file = Path.Combine(PlugInBuilder.NewFolder(), name + ".xml");
            using (StreamWriter writer = new StreamWriter(file))
                new XmlSerializer(typeof(SolventCompressibility)).Serialize(writer, solvent);
            return file;
        }

        [Fact]
        public void SolventToolSetsAChannelToACalibratedSolventAndShowsARefusal()
        {
            TESTSET testSet = PumpProcedureTests.PumpTest("_SolventTool", BinaryPumpId);
            string methanol = SolventFile("Methanol", 100), broken = SolventFile("Broken", 999999);
            object applied = null, refused = null;
            string shownBefore = null, shownAfter = null, refusal = null, firstMessage = null;

            Run(testSet, toolScreen: "SolventToolUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "SolventToolUI");
                // The tool's methods are called by reflection on the control found by type name.
                // CurrentSolvent, AddCalibrationFile and Apply take the channel index first; per
                // the asserts, 0 is channel A and 1 is channel B.
                Func<string, object[], object> call = (name, args) => ui.GetType().GetMethod(name).Invoke(ui, args);
                shownBefore = (string)call("CurrentSolvent", new object[] { 0 });
                call("AddCalibrationFile", new object[] { 0, methanol });
                applied = call("Apply", new object[] { 0 });
                // The last Label holds the tool's latest message. It serves as the failure text if
                // Apply returned false.
                firstMessage = AllControls(ui).OfType<Label>().Last().Text;
                shownAfter = (string)call("CurrentSolvent", new object[] { 0 });
                call("AddCalibrationFile", new object[] { 1, broken });
                refused = call("Apply", new object[] { 1 });
                refusal = AllControls(ui).OfType<Label>().Last().Text;
            });

            Assert.Equal("Water", shownBefore);
            Assert.True((bool)applied, firstMessage);
            Assert.Equal("Methanol", shownAfter);
            // Channel A received the file's table unchanged, and its thermal expansion as FRO,
            // FDEL, FDR (1.5, 20, 30).
            Assert.Equal(new[] { 100, 110, 120, 130, 140, 150, 160 }, binaryPump.Table('A').Compress);
            Assert.Equal(new[] { 1.5, 20, 30 }, binaryPump.Table('A').ThermalExpansion);
            Assert.Equal(false, refused);
            // The refusal is compared by its prefix with the resource string, so the expectation
            // follows the shipped wording and allows extra text after it.
            Assert.StartsWith(new System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Pumps2.Tools.SolventToolRes", typeof(PrepareDialogStandard).Assembly).GetString("MessageSetSolventFailed"), refusal);
            // Channel B keeps Water, so the refused file changed nothing on the pump.
            Assert.Equal("Water", binaryPump.Table('B').Name);
        }

        [Fact]
        public void HealthCheckOnAPumpOfAnotherTypeEndsWithItsWrongTypeComment()
        {
            TESTSET testSet = PumpProcedureTests.PumpTest("_HealthCheck", BinaryPumpId);
            // Run on the module chosen, whatever its type.
            testSet.Tests[0].TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES = ".*";

            // With SUPPORTED_MODULES open, the engine starts the health check on the G1312B. The
            // plug-in then aborts it and names the model in its comment.
            RESULT result = Run(testSet, 180);

            Assert.Equal(TESTSTATUS.AbortedbySystem, result.TESTSTATUS);
            Assert.Contains("G1312B", result.COMMENT);
        }

        [Fact]
        public void HealthCheckRunsThePumpAndPassesOnTheSteadyHealthOfBothChannelsFromTheSignalMonitor()
        {
            highPressurePump.SamplePace = 10;
            TESTSET testSet = PumpProcedureTests.PumpTest("_HealthCheck", HighPressurePumpId);

            RESULT result = Run(testSet, 180);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // Flow 0 after the run shows the health check stopped the pump it had run.
            Assert.Equal(0, highPressurePump.Flow);
        }

        [Fact]
        public void PumpPressureTestHoldsTheClosedPumpAtPressureAndPassesOnTheLeakItsEncoderMeasures()
        {
            // The operator chooses the channel with the dialog's OK (its click reads the channels) and has closed the outlet.
            OperatorAction = note => { foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f is PurgeDlg).ToArray()) dialog.BeginInvoke(new MethodInvoker(() => Find<Button>(dialog, "btnOk").PerformClick())); };
            // The reported leak rate is LeakFlow times 1000 across these tests (0.0012 shows as
            // "1.2"), so 0.0005 is expected near 0.5.
            binaryPump.Blocked = true;
            binaryPump.LeakFlow = 0.0005;

            RESULT result = Run(PumpProcedureTests.PumpTest("_PumpPressureTest", BinaryPumpId), 240);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // The test takes its window of encoder samples for a fixed time; under load the samples come slower, the window
            // spans more of the stand-in's leak and the rate reads up to a tenth high.
            Assert.InRange(double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "Leak rate").NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 0.45, 0.6);
            // Flow 0 confirms the pump was stopped once the pressure test ended.
            Assert.Equal(0, binaryPump.Flow);
        }

        [Theory]
        [InlineData(0.0012, "1.2", TESTSTATUS.Passed)]
        [InlineData(0.005, "5", TESTSTATUS.Failed)]
        public void SystemPressureTestMeasuresTheLeakOfTheSystemClosedByTheBlankNutAgainstItsLimit(double leak, string shown, TESTSTATUS status)
        {
            // The blank nut the operator is asked to insert closes the pump's outlet.
            isoPump.Blocked = true;
            // With the ×1000 scaling, 0.0012 shows as "1.2" and passes, while 0.005 shows as "5"
            // and fails. The test's limit therefore lies between the two.
            isoPump.LeakFlow = leak;
            TESTSET testSet = PumpProcedureTests.PumpTest("_SystemPressureTest", IsoPumpId);

            RESULT result = Run(testSet, 180);

            Assert.Equal(status, result.TESTSTATUS);
            Assert.Equal(shown, result.NAMEDVALUES.Single(v => v.NAME == "System leak").NAMEDVALUE_VALUE);
            // The operator was asked to prepare the test (insert the blank nut).
            string prepare = new System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Pumps2.Strings", typeof(PrepareDialogStandard).Assembly).GetString("MessagePreparePressureTest");
            Assert.Contains(Dialogs, d => d.StartsWith("MessageDlg|" + prepare + "|"));
        }

        [Fact]
        public void CompactLCSystemPressureTestHoldsTheClosedSystemAtPressureAndMeasuresTheFlowOnTheSignalMonitor()
        {
            // The 1220 pump's own measurement: pressure control against the blank nut, the flow it then delivers is the leak.
            compactPump.Blocked = true;
            compactPump.LeakFlow = 0.0012;
            TESTSET testSet = PumpProcedureTests.PumpTest("_SystemPressureTest1220", CompactPumpId);

            RESULT result = Run(testSet, 180);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // The value is parsed with the invariant culture so a decimal point reads the same
            // under any thread culture. The 6 is the number of decimal places Assert.Equal
            // compares.
            Assert.Equal(1.2, double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "System leak").NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 6);
            // The pressure control was stopped at the end.
            Assert.Equal(0, compactPump.Flow);
        }

        [Fact]
        public void HighPressureSystemPressureTestKeepsTheClosedSystemAtTheTestPressureAndMeasuresTheFlowOnTheSignalMonitor()
        {
            // The 1290 pump's measurement: it keeps the pressure against the blank nut, the flow it then delivers is the leak.
            highPressurePump.Blocked = true;
            highPressurePump.LeakFlow = 0.0012;
            TESTSET testSet = PumpProcedureTests.PumpTest("_SystemPressureTest1290", HighPressurePumpId);

            RESULT result = Run(testSet, 180);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // The same 1.2 as the compact pump's test: the leak of 0.0012 read through the ×1000
            // scaling.
            Assert.Equal(1.2, double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "System leak").NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 6);
        }

        [Fact]
        public void LeakRateTestMeasuresThePumpsLeakInItsDeliveryAndIntakePhases()
        {
            isoPump.Blocked = true;
            isoPump.LeakFlow = 0.0012;
            TESTSET testSet = PumpProcedureTests.PumpTest("_LeakRateTest", IsoPumpId);

            RESULT result = Run(testSet, 180);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // Both phases report the same leak, because LeakFlow is a single value for the pump.
            Assert.Equal("1.2", result.NAMEDVALUES.Single(v => v.NAME == "Leak rate delivery phase").NAMEDVALUE_VALUE);
            Assert.Equal("1.2", result.NAMEDVALUES.Single(v => v.NAME == "Leak rate intake phase").NAMEDVALUE_VALUE);
            // The pump's script (its leak measurements between the sync events) was loaded and run to its end.
            Assert.Contains("ISEQ LKM 27", isoPump.CommandLists[7]);
        }

        [Fact]
        public void LeakRateTestShowsALeakBelowATenthAsTheMinimum()
        {
            isoPump.Blocked = true;
            // 0.00005 gives 0.05 after the ×1000 scaling. That is below 0.1, so both phases report
            // the text "< 0.1" instead of a number.
            isoPump.LeakFlow = 0.00005;

            RESULT result = Run(PumpProcedureTests.PumpTest("_LeakRateTest", IsoPumpId), 180);

            Assert.Equal("< 0.1", Value(result, "Leak rate delivery phase"));
            Assert.Equal("< 0.1", Value(result, "Leak rate intake phase"));
        }

        [Fact]
        public void PrepareDialogOffersThePumpsChannelsAndItsPressureRange()
        {
            // Builds the instrument model over the same Driver and asks it for the binary pump by
            // identifier.
            ICL_Pump pump = new ICL_Instrument(Driver).GetModule<ICL_BaseDevice>(BinaryPumpId) as ICL_Pump;
            using (PrepareDialogStandard dialog = new PrepareDialogStandard())
            {
                dialog.SetChannels(pump);
                dialog.SetSelectionRule(SelectionRule.CHANNEL_SINGLE);
                dialog.SetPressureRange(200, 400);
                // DoEvents processes the messages queued by Show, so the dialog is up before its
                // properties are read.
                dialog.Show();
                Application.DoEvents();

                Assert.Equal(pump.Channels.Count, dialog.Channels.Length);
                // TestPressure starts at the low end of the range set above, 200.
                Assert.Equal(200, dialog.TestPressure);
            }
        }

        [Fact]
        public void PrepPumpPrepareDialogOffersTheChannelsOfTheSelectedHeads()
        {
            ICL_Pump pump = new ICL_Instrument(Driver).GetModule<ICL_BaseDevice>(PrepPumpId) as ICL_Pump;
            // The identifier must map to the prep pump type, whose heads the dialog offers.
            Assert.IsType<ICL_Pump_Cetus>(pump);
            UIThread.Run(() =>
            {
                using (var dialog = new PrepPumpPrepareDlg(pump, PrepHeadSelection.SelectionRule.AllPossible, true, true, "Select the heads"))
                {
                    dialog.Show();
                    // all heads of both channels, and the pump's four solvent channels (A1, A2, B1, B2)
                    Assert.Equal(ICL_Pump_Cetus.Heads.All, dialog.SelectedHeads);
                    Assert.Equal(4, dialog.Channels.Length);

                    // Unchecking cb_BL and cb_BR leaves only the A heads selected and halves the
                    // channels from 4 to 2.
                    foreach (string name in new[] { "cb_BL", "cb_BR" })
                        ((CheckBox)AllControls(dialog).Single(c => c.Name == name)).Checked = false;
                    Assert.Equal(ICL_Pump_Cetus.Heads.AHeads, dialog.SelectedHeads);
                    Assert.Equal(2, dialog.Channels.Length);
                }
            });
        }
    }
}
