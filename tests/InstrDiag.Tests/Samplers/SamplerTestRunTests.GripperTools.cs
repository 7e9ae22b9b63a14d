/*
 * Runs the GripperVerification and GripperAlignment tools of the sampler plug-in through Run, on
 * the shared driver and sampler fields or on a vial sampler with a connection of its own. Each
 * test finds screen buttons and boxes by name, clicks them through Press and checks the positions,
 * held vial and alignment that the module objects record, along with the commands they received.
 * Some commands are sent only when the screen is released after Run returns, so WaitForSampler
 * polls for them before the final assertions. KeepTheAlignment supplies the answer to the reset
 * question that the alignment tool asks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Samplers;
using Agilent.LabDeviceToolkit.Windows.Forms;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Samplers
{
    /// <summary>The gripper tools of the sampler plug-in on the autosampler of the stand-in.</summary>
    public partial class SamplerTestRunTests
    {
        /// <summary>Clicks an enabled button of the screen; the screen carries out its step on its own thread, within the click.</summary>
        private static void Press(Control screen, string buttonName)
        {
            // Single throws if no button or more than one button has the name.
            Button button = All(screen).OfType<Button>().Single(b => b.Name == buttonName);
            // PerformClick raises no click on a disabled button, so the helper waits until the
            // screen enables it.
            TestSetRunTests.WaitFor(() => button.Enabled, 10);
            // The screen's step runs within the click, so the assertions that follow see its
            // result.
            button.PerformClick();
        }

        private static bool Enabled(Control screen, string buttonName)
        {
            // Reads the state without waiting, for checking that a button is disabled.
            return All(screen).OfType<Button>().Single(b => b.Name == buttonName).Enabled;
        }

        /// <summary>Waits until the sampler got the commands whose count the condition wants (what the screen does on its release, after the run).</summary>
        private void WaitForSampler(Func<string[], bool> condition)
        {
            // Each poll works on an array copy of the commands received so far.
            TestSetRunTests.WaitFor(() => condition(sampler.Received.ToArray()), 10);
        }

        [Fact]
        public void GripperVerificationMovesTheGripperToAVialTakesItAndPutsItBack()
        {
            // A fresh folder for each run, passed to both SamplerTest and Run.
            string folder = PlugInBuilder.NewFolder();
            Run(driver, SamplerTest("GripperVerification", Sampler, folder), folder, form =>
            {
                var screen = Screen<GripperVerificationUI>(form);
                // the vials offered on the 100-vial tray the sampler reports
                ComboBox vials = All(screen).OfType<ComboBox>().Single(c => c.Name == "mVialComboBox");
                Assert.Equal(6, vials.Items.Count);
                // Go-to stays disabled until a vial is chosen.
                Assert.False(Enabled(screen, "mGotoSelPosButton"));
                vials.SelectedIndex = 2;
                Press(screen, "mGotoSelPosButton");
                // the gripper stands over vial 55, down and opened a little
                Assert.Equal(new[] { 5500, 12000, -10 }, new[] { sampler.Position("X"), sampler.Position("Z"), sampler.Position("G") });
                Assert.Equal("Ready", All(screen).Single(t => t.Name == "mStatusTextBox").Text);
                Press(screen, "mPickVialButton");
                Assert.Equal(55, sampler.HeldVial);
                // While a vial is held, only putting it back is offered.
                Assert.False(Enabled(screen, "mGotoSelPosButton") || Enabled(screen, "mPickVialButton"));
                Press(screen, "mPutVialButton");
                Assert.Equal(0, sampler.HeldVial);
                Assert.Equal("Ready", All(screen).Single(t => t.Name == "mStatusTextBox").Text);
            });

            // on its release the screen sends the gripper home
            WaitForSampler(received => received.Count(c => c == "TRAY:MOVG -10") == 2);
            // The order covers the go-to, pick, put and the moves made on release. Queries are
            // left out. TRAY:MOVG -10 appears twice, which is why the wait above counts two of
            // them.
            Assert.Equal(new[] { "TRAY:MOVG 1500", "TRAY:MOVZ 0", "TRAY:MOVE 55", "TRAY:MOVZ 12000", "TRAY:MOVG -10", "TRAY:PICK 55", "TRAY:PUT 55", "TRAY:MOVG 1500", "TRAY:HOME", "TRAY:MOVG -10" },
                sampler.Received.Where(c => c.StartsWith("TRAY:") && !c.Contains("?")).ToArray());
            Assert.Empty(sampler.EmptyPositions);
        }

        [Fact]
        public void GripperVerificationShowsTheRefusalWhenThePositionHoldsNoVial()
        {
            // Vial 55 is empty before the run starts.
            sampler.EmptyPositions.Add(55);
            string folder = PlugInBuilder.NewFolder();
            Run(driver, SamplerTest("GripperVerification", Sampler, folder), folder, form =>
            {
                var screen = Screen<GripperVerificationUI>(form);
                All(screen).OfType<ComboBox>().Single(c => c.Name == "mVialComboBox").SelectedIndex = 2;
                Press(screen, "mGotoSelPosButton");
                Press(screen, "mPickVialButton");
                // the pick can be tried again from where the gripper stands; there is nothing to put back
                Assert.NotEqual("Ready", All(screen).Single(t => t.Name == "mStatusTextBox").Text);
                Assert.True(Enabled(screen, "mPickVialButton"));
                Assert.False(Enabled(screen, "mPutVialButton"));
            });

            WaitForSampler(received => received.Contains("TRAY:HOME"));
            Assert.Equal(0, sampler.HeldVial);
            // The refused pick is recorded neither as a pick nor as a put.
            Assert.DoesNotContain(sampler.Received, c => c.StartsWith("TRAY:PICK") || c.StartsWith("TRAY:PUT"));
        }

        [Fact]
        public void GripperVerificationOnAVialSamplerPicksAVialOfItsTraysAndPutsItBack()
        {
            // This sampler is added to standIn after the shared driver, so the test connects a
            // driver of its own to it.
            var vialSampler = new VialSamplerModule(standIn, "G7129B", "DEAAC00009");
            standIn.Modules.Add(vialSampler);
            var vialDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(vialDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            try
            {
                Run(vialDriver, SamplerTest("GripperVerification", vialSampler.Identifier, folder), folder, form =>
                {
                    var screen = Screen<GripperVerificationUI>(form);
                    // the vials offered on the two 50-vial trays, the list within its group
                    ComboBox vials = All(screen).OfType<ComboBox>().Single(c => c.Name == "mVialComboBox");
                    // Ten vials across the two 50-vial trays.
                    Assert.Equal(10, vials.Items.Count);
                    // The list fits inside its parent's display area.
                    Assert.True(vials.Bottom <= vials.Parent.DisplayRectangle.Bottom);
                    vials.SelectedIndex = 1;
                    // On this sampler the pick is pressed without a go-to first.
                    Press(screen, "mPickVialButton");
                    Assert.Equal("Ready", All(screen).Single(t => t.Name == "mStatusTextBox").Text);
                });
                // Waits inside the try, before the finally disconnects, for the HOME sent on
                // release.
                TestSetRunTests.WaitFor(() => vialSampler.Received.Contains("HOME"), 10);
            }
            finally
            {
                vialDriver.Connection.Disconnect();
            }
            // Exactly one move and then the home, in that order.
            Assert.Equal(new[] { "MOVV 10,10", "HOME" }, vialSampler.Received.Where(c => c.StartsWith("MOVV") || c == "HOME").ToArray());
            Assert.Empty(vialSampler.EmptyPositions);
        }

        /// <summary>The operator keeps the stored alignment when the tool asks whether to reset it.</summary>
        private static Tuple<string, Action> KeepTheAlignment()
        {
            // The answer is matched by the question's text and clicks btnRight on the only open
            // UIMessageDialog. Single fails if there is none or more than one.
            return Tuple.Create<string, Action>("Do you want to reset the alignment to the factory default?",
                () => All(Application.OpenForms.OfType<UIMessageDialog>().Single()).OfType<Button>().Single(b => b.Name == "btnRight").PerformClick());
        }

        [Fact]
        public void GripperAlignmentStoresTheMeanOfTheOffsetsAdjustedAtVials15And95()
        {
            // The stored alignment, which the screen shows for both vials.
            sampler.TrayAlignment[0] = 0.3;
            sampler.TrayAlignment[1] = -0.2;
            string folder = PlugInBuilder.NewFolder();
            Run(driver, SamplerTest("GripperAlignment", Sampler, folder), folder, form =>
            {
                var screen = Screen<GripperAlignment1595>(form);
                Func<string, string> box = name => All(screen).OfType<TextBox>().Single(t => t.Name == name).Text;
                // the stored alignment, for both vials
                Assert.Equal(new[] { "0.3", "-0.2", "0.3", "-0.2" }, new[] { box("VialPos15XEdit"), box("VialPos15ThetaEdit"), box("VialPos95XEdit"), box("VialPos95ThetaEdit") });
                Press(screen, "ContinueButton");
                // the arm down at vial 15; the operator moves it 0.2 mm right and theta 0.1 up
                Assert.Equal(new[] { 1500, 18000 }, new[] { sampler.Position("X"), sampler.Position("Z") });
                Press(screen, "ArmMoveRightButton");
                Press(screen, "ArmMoveRightButton");
                Press(screen, "ArmMoveUpButton");
                // Two right presses raise X from 0.3 to 0.5, and one up press raises theta from
                // -0.2 to -0.1.
                Assert.Equal(new[] { "0.5", "-0.1" }, new[] { box("VialPos15XEdit"), box("VialPos15ThetaEdit") });
                // The same two presses move the arm from 1500 to 1534.
                Assert.Equal(1534, sampler.Position("X"));
                // at vial 95 0.1 mm right
                Press(screen, "ContinueButton");
                Assert.Equal(9500, sampler.Position("X"));
                Press(screen, "ArmMoveRightButton");
                // One right press at vial 95 raises X from 0.3 to 0.4.
                Assert.Equal("0.4", box("VialPos95XEdit"));
                // stored, the sampler reset, done: only a restart is left
                Press(screen, "ContinueButton");
                Assert.False(Enabled(screen, "ContinueButton"));
                Assert.True(Enabled(screen, "RestartButton"));
            }, KeepTheAlignment());

            // Mean of the two adjusted values: X is (0.5 + 0.4) / 2 = 0.45 and theta is (-0.1 +
            // -0.2) / 2 = -0.15.
            Assert.Equal(0.45, sampler.TrayAlignment[0], 6);
            Assert.Equal(-0.15, sampler.TrayAlignment[1], 6);
            Assert.Contains("TRAY:MOVT 1", sampler.Received);
            WaitForSampler(received => received.Contains("TRAY:HOME"));
            // From the alignment command on, without queries and CLER: store, reset, then the
            // moves sent on release.
            Assert.Equal(new[] { "TRAY:ALIG 0.45,-0.15", "RSET", "TRAY:MOVG 1500", "TRAY:HOME", "TRAY:MOVG -10" },
                sampler.Received.SkipWhile(c => !c.StartsWith("TRAY:ALIG ")).Where(c => !c.Contains("?") && c != "CLER").ToArray());
        }

        [Fact]
        public void GripperAlignmentGoesOnAfterTheSamplerReportsAValidTray()
        {
            string folder = PlugInBuilder.NewFolder();
            Run(driver, SamplerTest("GripperAlignment", Sampler, folder), folder, form =>
            {
                var screen = Screen<GripperAlignment1595>(form);
                // the sampler tells that the tray it holds is a valid one (event 4021)
                typeof(GripperAlignment1595).GetMethod("GripperAlignment1595_DeviceEventModuleUnderTest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(screen, new object[] { screen, new LCEventData { EventType = "ES", CodeNumber = 4021 } });
                Press(screen, "ContinueButton");
                // After the event, Continue and the arm adjustment stay available.
                Assert.True(Enabled(screen, "ContinueButton"));
                Assert.True(Enabled(screen, "ArmMoveRightButton"));
            }, KeepTheAlignment());
        }

        [Fact]
        public void GripperAlignmentStopsWhenTheSamplerRefusesToMoveToTheVial()
        {
            // Every TRAY:MOVE command is refused.
            sampler.Refused.Add("TRAY:MOVE");
            string folder = PlugInBuilder.NewFolder();
            Run(driver, SamplerTest("GripperAlignment", Sampler, folder), folder, form =>
            {
                var screen = Screen<GripperAlignment1595>(form);
                Press(screen, "ContinueButton");
                // the step failed: no adjusting, no going on, only a restart
                Assert.StartsWith("Error: ", All(screen).OfType<Label>().Single(l => l.Name == "StatusTextBox").Text);
                // A failed step leaves only Restart enabled.
                Assert.False(Enabled(screen, "ContinueButton") || Enabled(screen, "ArmMoveRightButton"));
                Assert.True(Enabled(screen, "RestartButton"));
            }, KeepTheAlignment());

            // The arm was never lowered and nothing was stored, so the alignment keeps its default
            // zeros.
            Assert.DoesNotContain(sampler.Received, c => c == "TRAY:MOVZ 18000" || c.StartsWith("TRAY:ALIG "));
            Assert.Equal(new[] { 0.0, 0.0 }, sampler.TrayAlignment);
        }
    }
}
