/*
 * Runs pump procedures and calibrations from the pumps' test set against modules added to StandIn,
 * then checks the RESULT and the state the modules were left in. Dialogs are answered through
 * Answers and Inputs, and operator work is done through OperatorAction or whileShown callbacks.
 * PumpTest, which both test classes use, builds the test set for one module and points its
 * procedure files at the test binaries. TimedStepsShortened reaches into the running test by
 * reflection and fires its timer early, so timed flush and conditioning steps end without their
 * full wait. Tests that redirect XDG_DESKTOP_DIR restore it in finally, since environment
 * variables are process-wide.
 */
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Pumps2;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Modules;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Pumps
{
    /// <summary>The pump procedures that wait for the operator at the module, run from the pumps' test set against pumps of the stand-in.</summary>
    public class PumpProcedureTests : ModulePlugInKit
    {
        /// <summary>
        /// The fields hold the modules the tests preset and read back. The constructor adds them to
        /// StandIn for every test.
        /// </summary>
        private const string HighPressurePumpId = "G4220A:DEAAM00013";
        private const string PrepPumpId = "G7161A:DEAAG00009";
        private readonly BinaryPumpModule highPressurePump;
        private readonly BinaryPumpModule prepPump;
        private readonly BinaryPumpModule binaryPump;

        public PumpProcedureTests()
        {
            highPressurePump = new BinaryPumpModule(StandIn, "G4220A", "DEAAM00013");
            StandIn.Modules.Add(highPressurePump);
            prepPump = new BinaryPumpModule(StandIn, "G7161A", "DEAAG00009");
            StandIn.Modules.Add(prepPump);
            binaryPump = new BinaryPumpModule(StandIn, "G1312B", "DEAAF00005");
            StandIn.Modules.Add(binaryPump);
        }

        /// <summary>The test of the plug-in's test set (the pumps' unless named), its procedure file (.epc) from the test folder.</summary>
        internal static TESTSET PumpTest(string testId, string moduleUid, string file = "Pumps.testset.xml")
        {
            // Only Tests[0] is adjusted below, so callers rely on the requested test being first
            // in the returned set.
            TESTSET testSet = TestSetOf(file, testId, moduleUid);
            // A test without enhanced procedures has ENHANCED_PROCEDURE null, and the empty array
            // keeps the loop from dereferencing it. Each item ending in .epc becomes a path under
            // Bin, for example "x.epc" becomes Path.Combine(Bin, "x.epc"); other items stay as
            // they are.
            foreach (ENHANCED_PROCEDURE procedure in testSet.Tests[0].TEST_SPECIFIC.GENERAL.ENHANCED_PROCEDURE ?? new ENHANCED_PROCEDURE[0])
                procedure.Items = procedure.Items.Select(name => name.EndsWith(".epc") ? Path.Combine(Bin, name) : name).ToArray();
            return testSet;
        }

        private static string Text(string resources, string name)
        {
            // Reads a string from the resources of the assembly that holds PrepareDialogStandard,
            // under the current UI culture. Expectations therefore follow the shipped wording, and
            // GetString returns null for an unknown name.
            return new ResourceManager(resources, typeof(PrepareDialogStandard).Assembly).GetString(name);
        }

        [Fact]
        public void HeadExchangeAsksToRemoveTheHeadOnceTheOperatorParkedItAndStartsThePumpAfterItsInstallation()
        {
            // whileShown calls highPressurePump.ParkHead() through WaitFor until it succeeds,
            // doing the operator's parking of the head.
            RESULT result = Run(PumpTest("_PumpHeadExchange", HighPressurePumpId), 60, whileShown: form =>
                TestSetRunTests.WaitFor(() => highPressurePump.ParkHead(), 10));

            string remove = Text("Agilent.LabDeviceToolkit.LC.Pumps.Strings", "PumpHeadRemoveDialogPrompt");
            string install = Text("Agilent.LabDeviceToolkit.LC.Pumps.Strings", "PumpHeadInstallDialogPrompt");
            // The failure message carries the status, comment and every dialog, so a failed run
            // shows where it stopped.
            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // Each dialog maps to the remove or install prompt it contains, and the rest are
            // dropped. The assert thereby requires exactly one of each, remove first.
            Assert.Equal(new[] { remove, install }, Dialogs.Select(d => d.Contains(remove) ? remove : d.Contains(install) ? install : null).Where(d => d != null));
            Assert.True(highPressurePump.PumpOn);
        }

        [Fact]
        public void PrepHeadMaintenanceSwitchesThePumpOffAndParksTheLeftHeadsAgainWhenAskedThenTheRightOnesAsTheOperatorGoesOn()
        {
            Run(PumpTest("_PrepHeadMaintenance", PrepPumpId), toolScreen: "PrepHeadMaintenanceUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "PrepHeadMaintenanceUI");
                Button next = (Button)AllControls(ui).Single(c => c.Name == "startButton");
                // until wraps WaitFor with 30. On timeout it throws a new TimeoutException listing
                // the parked heads, the button state, the screen texts and the dialogs.
                Action<Func<bool>> until = condition =>
                {
                    try { TestSetRunTests.WaitFor(condition, 30); }
                    catch (TimeoutException) { throw new TimeoutException("parked " + string.Join(",", prepPump.ParkedHeads) + "; button " + next.Text + " " + next.Enabled + "; screen " + string.Join("|", AllControls(ui).Where(c => c is Label || c is TextBox).Select(c => c.Text)) + "; dialogs " + string.Join(" / ", Dialogs)); }
                };
                // press waits for the start button to be enabled before clicking, because
                // PerformClick does nothing on a disabled button.
                Action press = () =>
                {
                    until(() => next.Enabled);
                    next.PerformClick();
                };
                // start, the purge valves are open, the left heads are out
                press();
                press();
                // Two parked heads are AL and BL, the left heads, per the final assert.
                until(() => prepPump.ParkedHeads.Count == 2);
                // before taking them out, the operator double-clicks the park step to park them again
                until(() => next.Enabled);
                // The step list is the ListView inside the ProcedureView control. Focusing item 1
                // and invoking the protected OnItemActivate raises ItemActivate for the park step,
                // as a double-click would.
                ListView steps = AllControls(ui).OfType<ListView>().Single(c => c.Parent.GetType().Name == "ProcedureView");
                steps.Items[1].Focused = true;
                typeof(ListView).GetMethod("OnItemActivate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(steps, new object[] { EventArgs.Empty });
                // and the removal step waits for them again
                until(() => prepPump.ParkedHeads.Count == 4 && steps.Items[2].SubItems[1].Text == "UserInteraction");
                // Going on from the removal step parks the right heads AR and BR, bringing the
                // count to 6.
                press();
                until(() => prepPump.ParkedHeads.Count == 6);
            });

            // AL and BL appear twice because the park step ran again.
            Assert.Equal(new[] { "AL", "BL", "AL", "BL", "AR", "BR" }, prepPump.ParkedHeads);
            Assert.False(prepPump.PumpOn);
        }

        [Fact]
        public void LevelSensingCalibrationCalibratesThePlateWithTheWeightTheOperatorPutsOnIt()
        {
            var levelSensing = new LevelSensingModule(StandIn, "G7170B", "DEAAP00014");
            StandIn.Modules.Add(levelSensing);
            // The operator calibrates plate L1 with the 50 g weight and skips the others.
            string move = Text("Agilent.LabDeviceToolkit.LC.Pumps2.Strings", "LSCalibration_MoveWeight");
            // Every plate except L1 has its move-weight prompt answered Ignore, which skips it.
            // string.Format puts the plate name into the resource text.
            foreach (string plate in new[] { "L2", "L3", "R1", "R2", "R3" })
                Answers[string.Format(move, plate)] = DialogResult.Ignore;
            // When the L1 prompt appears, the 50 g weight is put on plate index 1, so L1 is plate
            // 1 of the module.
            OperatorAction = note =>
            {
                if (note.Contains(string.Format(move, "L1")))
                    levelSensing.PutWeight(1, 50);
            };

            RESULT result = Run(PumpTest("_LsPlateCalibration", "G7170B:DEAAP00014"), 120);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // Plate 1's calibration equals the module's Sensitivity to 2 decimal places, and the
            // skipped plate 2 reads 2.0. All six plates end filtered.
            Assert.Equal(levelSensing.Sensitivity, levelSensing.Calibration(1), 2);
            Assert.Equal(2.0, levelSensing.Calibration(2));
            Assert.True(Enumerable.Range(1, 6).All(levelSensing.Filtered));
        }

        [Theory]
        [InlineData("_ElasticityCalibration", "Open the purge valve.")]
        [InlineData("_SolventCalibration", "Enter the name of the solvent.")]
        public void CalibrationCancelledAtItsFirstQuestionEndsAbortedByTheUserWithThePumpsSettingsBack(string testId, string question)
        {
            // Cancelling the first question ends the run. The asserts then require limit 400, both
            // closed loops 0 and flow 0 on the pump.
            Answers[question] = DialogResult.Cancel;

            RESULT result = Run(PumpTest(testId, "G1312B:DEAAF00005"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.AbortedbyUser, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // The last dialog is the cancelled question, so nothing was shown after it.
            Assert.Contains(question, Dialogs.Last());
            Assert.Equal(400, binaryPump.HighPressureLimit);
            Assert.Equal("0,0", string.Join(",", binaryPump.ClosedLoop));
            Assert.Equal(0, binaryPump.Flow);
        }

        /// <summary>
        /// While the calibration runs, fires its 5-minute flush and conditioning timer (field mTimer
        /// of the test the engine runs) once it waits in one of these steps: a flush step once the
        /// pump flushes at 5 ml/min, a conditioning step once it has stood a moment.
        /// </summary>
        private Action<Form> TimedStepsShortened(params int[] timedSteps)
        {
            return form =>
            {
                // The running test is read from the private m_currentTest field of
                // UIMethodInvoker. WaitFor retries until the field is set and its TestAutomation
                // reports running.
                Control invoker = FindByTypeName(form, "UIMethodInvoker");
                var field = invoker.GetType().GetField("m_currentTest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Agilent.LabDeviceToolkit.LdtBase test = null;
                TestSetRunTests.WaitFor(() => (test = (Agilent.LabDeviceToolkit.LdtBase)field.GetValue(invoker)) != null && test.TestAutomation.IsRunning, 30);
                // mTimer is the test's private System.Threading.Timer. Change(0, -1) makes it fire
                // once at once and never again.
                var timer = (System.Threading.Timer)test.GetType().GetField("mTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(test);
                // step is the last step index seen and since is the time it was first seen. The -1
                // makes the first poll record the current step.
                int step = -1;
                // The loop ends when the test stops or after 40 seconds. If the test is still
                // running, a TimeoutException names the step, the pump flow, the composition and
                // the dialogs.
                DateTime since = DateTime.UtcNow, end = DateTime.UtcNow.AddSeconds(40);
                while (test.TestAutomation.IsRunning && DateTime.UtcNow < end)
                {
                    // Processes window messages for about 200 ms (20 × 10 ms) between polls, so
                    // the procedure's UI keeps working while this waits.
                    for (int wait = 0; wait < 20; wait++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(10);
                    }
                    // The timer fires only in a step listed in timedSteps that has stayed current
                    // for over 300 ms, and only when the step's name starts with Condition or the
                    // pump flows at 5. In any other step the procedure runs its own course.
                    int now = test.Procedure.CurrentStepIndex;
                    // A new step index resets since, so the 300 ms count from entering the step.
                    if (now != step)
                    {
                        step = now;
                        since = DateTime.UtcNow;
                    }
                    else if (timedSteps.Contains(step) && DateTime.UtcNow - since > TimeSpan.FromMilliseconds(300) && (test.Procedure.CurrentStep.STEPNAME.StartsWith("Condition") || binaryPump.Flow == 5))
                        timer.Change(0, -1);
                }
                if (test.TestAutomation.IsRunning)
                    throw new TimeoutException("still in step " + step + "; pump flow " + binaryPump.Flow + ", composition " + binaryPump.Composition + "; dialogs " + string.Join(" / ", Dialogs));
            };
        }

        [Fact]
        public void ElasticityCalibrationWritesTheElasticityBothChannelsShowedFrom100To600BarToThePump()
        {
            binaryPump.CommandListSecond = TimeSpan.FromMilliseconds(10);

            // flush A and B, condition A and B
            RESULT result = Run(PumpTest("_ElasticityCalibration", "G1312B:DEAAF00005"), 120, whileShown: TimedStepsShortened(5, 6, 8, 9));

            // This calibration ends as Done with the CalibrationDone comment, not Passed.
            Assert.True(result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(Text("Agilent.LabDeviceToolkit.LC.Pumps2.Strings", "CalibrationDone"), result.COMMENT);
            // 2 counts less each 100 bar, from 130 (A) and 124 (B) at 0 bar
            Assert.Equal(new[] { 128, 126, 124, 122, 120, 118 }, binaryPump.ElasticityTable[0]);
            Assert.Equal(new[] { 122, 120, 118, 116, 114, 112 }, binaryPump.ElasticityTable[1]);
            // Limit 400, closed loops 0,0 and flow 0 after the run show the pump's settings set
            // back.
            Assert.Equal(400, binaryPump.HighPressureLimit);
            Assert.Equal("0,0", string.Join(",", binaryPump.ClosedLoop));
            Assert.Equal(0, binaryPump.Flow);
        }

        [Fact]
        public void SolventCalibrationWritesTheSolventsCompressibilityToItsChannelAndToAFileOnTheDesktop()
        {
            binaryPump.CommandListSecond = TimeSpan.FromMilliseconds(10);
            // Channel A starts at compressibility 100 and thermal expansion 0.25. The written
            // table replaces the compressibility but keeps 0.25 as the first expansion value.
            binaryPump.Compressibility[0] = 100;
            binaryPump.ThermalExpansion[0] = 0.25;
            // Inputs supplies the text typed into each input dialog, keyed by its question.
            Inputs["Enter the name of the solvent."] = "Acetonitrile";
            Inputs["Enter a comment."] = "new bottle";
            string desktop = PlugInBuilder.NewFolder();
            string before = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            // The desktop is redirected to a new folder for this run only. Restoring a null
            // previous value in finally removes the variable.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            RESULT result;
            try
            {
                result = Run(PumpTest("_SolventCalibration", "G1312B:DEAAF00005"), 120, whileShown: TimedStepsShortened(7));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", before);
            }

            Assert.True(result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            BinaryPumpModule.SolventTable table = binaryPump.Table('A');
            Assert.Equal("Acetonitrile", table.Name);
            // 2500 less 125 each 100 bar
            Assert.Equal(new[] { 2500, 2375, 2250, 2125, 2000, 1875, 1750 }, table.Compress);
            Assert.Equal(new[] { 0.25, 2, 2 }, table.ThermalExpansion);
            // The closed loop reads -1,0 after this calibration, unlike 0,0 after the elasticity
            // one.
            Assert.Equal("-1,0", string.Join(",", binaryPump.ClosedLoop));
            // Single requires exactly one file, and the wildcard covers whatever follows the
            // solvent name.
            string file = Directory.GetFiles(desktop, "Solvent_Acetonitrile_*.xml").Single();
            Assert.Contains("new bottle", File.ReadAllText(file));
        }

        [Fact]
        public void SolventCalibrationWhoseFileCannotBeWrittenLeavesThePumpsChannelAsItWas()
        {
            binaryPump.CommandListSecond = TimeSpan.FromMilliseconds(10);
            binaryPump.Compressibility[0] = 100;
            binaryPump.ThermalExpansion[0] = 0.25;
            Inputs["Enter the name of the solvent."] = "Acetonitrile";
            Inputs["Enter a comment."] = "new bottle";
            string before = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            // A desktop folder that does not exist: the calibration file cannot be created.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(PlugInBuilder.NewFolder(), "Desktop"));
            RESULT result;
            try
            {
                result = Run(PumpTest("_SolventCalibration", "G1312B:DEAAF00005"), 120, whileShown: TimedStepsShortened(7));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", before);
            }

            // A file that cannot be written ends the run as AbortedbyUser with the ErrorOutputFile
            // comment, and channel A does not take the new name.
            Assert.True(result.TESTSTATUS == TESTSTATUS.AbortedbyUser, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(Text("Agilent.LabDeviceToolkit.LC.Pumps2.Strings", "ErrorOutputFile"), result.COMMENT);
            Assert.NotEqual("Acetonitrile", binaryPump.Table('A').Name);
        }

        [Theory]
        [InlineData("_ElasticityCalibration", TESTSTATUS.AbortedbySystem, new[] { 5, 6, 8, 9 })]
        [InlineData("_SolventCalibration", TESTSTATUS.AbortedbyUser, new[] { 7 })]
        public void CalibrationWhosePressuresALeakKeepsShortEndsOnThePumpsFailureEventWithThePumpsSettingsBack(string testId, TESTSTATUS status, int[] timedSteps)
        {
            binaryPump.CommandListSecond = TimeSpan.FromMilliseconds(10);
            // 10 bar short of each step's pressure: the pump's calibration ends in its failure event (1200, 1220)
            binaryPump.LeakFlow = 0.1;
            Inputs["Enter the name of the solvent."] = "Acetonitrile";

            // timedSteps match the single-test runs: 5, 6, 8 and 9 for the elasticity calibration,
            // 7 for the solvent one.
            RESULT result = Run(PumpTest(testId, "G1312B:DEAAF00005"), 120, whileShown: TimedStepsShortened(timedSteps));

            Assert.True(result.TESTSTATUS == status, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(Text("Agilent.LabDeviceToolkit.LC.Pumps2.Strings", "CalibrationFailed"), result.COMMENT);
            // The elasticity table stays unset and channel A keeps Water, while the limit and flow
            // are back at 400 and 0.
            Assert.Null(binaryPump.ElasticityTable[0]);
            Assert.Equal("Water", binaryPump.Table('A').Name);
            Assert.Equal(400, binaryPump.HighPressureLimit);
            Assert.Equal(0, binaryPump.Flow);
        }

        [Theory]
        [InlineData("_ElasticityCalibration", "Open the purge valve.", TESTSTATUS.AbortedbySystem)]
        [InlineData("_SolventCalibration", "Enter the name of the solvent.", TESTSTATUS.AbortedbyUser)]
        public void CalibrationOfAPumpThatALeakKeepsInErrorStopsAtItsStartWithoutAQuestion(string testId, string question, TESTSTATUS status)
        {
            binaryPump.Leak();
            // were the error not seen, the calibration's first question would end the run
            Answers[question] = DialogResult.Cancel;

            RESULT result = Run(PumpTest(testId, "G1312B:DEAAF00005"));

            Assert.True(result.TESTSTATUS == status, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(Text("Agilent.LabDeviceToolkit.LC.Pumps2.Strings", "ErrorState"), result.COMMENT);
            // No dialog at all shows the run stopped before its first question, so the Cancel
            // answer was never used.
            Assert.Empty(Dialogs);
            Assert.False(binaryPump.PumpOn);
        }

        [Fact]
        public void SteadyInjectCalibrationOnAMultisamplerWithoutTheMultiWashBoxFailsAtItsStart()
        {
            // Added without Options, so it lacks MULTI_WASH, and the calibration fails before
            // switching the pump on.
            var multisampler = new MultisamplerModule(StandIn, "G7167B", "DEAAC00007");
            StandIn.Modules.Add(multisampler);

            RESULT result = Run(PumpTest("_SteadyInjectCalibration", "G7167B:DEAAC00007"));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal("Only MultiSamplers with MULTI_WASH hydraulic box supported!", result.COMMENT);
            Assert.False(highPressurePump.PumpOn);
        }

        /// <summary>The steady inject calibration of the multisampler (option MULTI_WASH), at the developers' product level, where the operator skips the purge.</summary>
        private TESTSET SteadyInjectCalibration(MultisamplerModule multisampler)
        {
            // The multisampler is added before PumpTest, so the test set is built with the module
            // present.
            StandIn.Modules.Add(multisampler);
            TESTSET testSet = PumpTest("_SteadyInjectCalibration", "G7167B:DEAAC00007");
            // PRIVATEDATA carries a LEVEL element whose CURRENT_PRODUCTLEVEL is DEV. The element
            // is created from a throwaway XmlDocument because an XmlElement needs an owner
            // document.
            var level = new System.Xml.XmlDocument().CreateElement("LEVEL");
            level.AppendChild(level.OwnerDocument.CreateElement("CURRENT_PRODUCTLEVEL")).InnerText = "DEV";
            testSet.Tests[0].PRIVATEDATA = new PRIVATEDATA { Any = new[] { level } };
            Answers["Do 1min (5ml/min) purge"] = DialogResult.No;
            return testSet;
        }

        [Fact]
        public void SteadyInjectCalibrationWritesTheLineOfTheMetersStallPressuresOverItsCurrentToTheSampler()
        {
            var multisampler = new MultisamplerModule(StandIn, "G7167B", "DEAAC00007") { Options = "MULTI_WASH" };

            RESULT result = Run(SteadyInjectCalibration(multisampler), 120);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            // 200 bar a count above one count: 200000 mbar a count from -200000 mbar
            Assert.Equal(new[] { 200000, -200000 }, multisampler.SteadyInjectCalibration);
            // Precompress speed 40,0, meter position 0 and the pump's outlet valve 0 show both
            // modules left in that state after the calibration.
            Assert.Equal(new[] { 40, 0 }, multisampler.PrecompressSpeed);
            Assert.Equal(0, multisampler.MeterPosition);
            Assert.Equal(0, highPressurePump.OutletValve);
        }

        [Fact]
        public void SteadyInjectCalibrationTakesThePressureThePumpReadsAtRestOffItsStallPressures()
        {
            // The pump reads 5 at rest. The expected line matches the run without offset, so the
            // calibration must remove that reading from its stall pressures.
            highPressurePump.PressureZeroError = 5;
            var multisampler = new MultisamplerModule(StandIn, "G7167B", "DEAAC00007") { Options = "MULTI_WASH" };

            RESULT result = Run(SteadyInjectCalibration(multisampler), 120);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(new[] { 200000, -200000 }, multisampler.SteadyInjectCalibration);
        }

        [Fact]
        public void SteadyInjectCalibrationWithAQuaternaryPumpClosesItsPathToTheMeterThroughThePumpsValveAndOpensItAgain()
        {
            // The high-pressure pump is replaced by a G4204A pump. The calibration then runs
            // through this pump, and VaporValve 0 at the end is checked.
            StandIn.Modules.Remove(highPressurePump);
            var quaternaryPump = new BinaryPumpModule(StandIn, "G4204A", "DEAAM00021");
            StandIn.Modules.Add(quaternaryPump);
            var multisampler = new MultisamplerModule(StandIn, "G7167B", "DEAAC00007") { Options = "MULTI_WASH" };

            RESULT result = Run(SteadyInjectCalibration(multisampler), 120);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(new[] { 200000, -200000 }, multisampler.SteadyInjectCalibration);
            Assert.Equal(0, quaternaryPump.VaporValve);
        }

        [Fact]
        public void SteadyInjectCalibrationWhoseMeterRunsToItsEndWithoutPressureFailsAndRestoresTheModules()
        {
            // the valve closes the meter's path at another angle than the one its type gives the calibration
            var multisampler = new MultisamplerModule(StandIn, "G7167B", "DEAAC00007") { Options = "MULTI_WASH", BlockingAngle = 210 };

            RESULT result = Run(SteadyInjectCalibration(multisampler), 120);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Failed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(Text("Agilent.LabDeviceToolkit.LC.Pumps2.Strings", "MultiSamplerSteadyInject_FailedToPressurize"), result.COMMENT);
            // No calibration is written and the valve angle is left unset. Speed, meter and outlet
            // valve read as after a successful run.
            Assert.Null(multisampler.SteadyInjectCalibration);
            Assert.Equal(new[] { 40, 0 }, multisampler.PrecompressSpeed);
            Assert.Null(multisampler.ValveAngle);
            Assert.Equal(0, multisampler.MeterPosition);
            Assert.Equal(0, highPressurePump.OutletValve);
        }
    }
}
