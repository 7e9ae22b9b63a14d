using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.TaskList;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Samplers
{
    /// <summary>The maintenance positions tool of a vial sampler, run by the test-set engine against the stand-in.</summary>
    public partial class SamplerTestRunTests
    {
        /// <summary>
        /// Runs the maintenance positions tool on a vial sampler of the stand-in: the operator chooses the
        /// needle change and starts it, then works on the screen (given the Next handlers still to come).
        /// </summary>
        private void RunVialSamplerMaintenance(VialSamplerModule vialSampler, Action<Control, IList> operate, params Tuple<string, Action>[] answers)
        {
            standIn.Modules.Add(vialSampler);
            var vialDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(vialDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            try
            {
                Run(vialDriver, SamplerTest("MaintenancePositions", vialSampler.Identifier, folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.MosquitoMaintenancePositionsUI>(form);
                    // the sampler is ready
                    Control status = All(screen).Single(c => c.Name == "statusBox");
                    TestSetRunTests.WaitFor(() => status.Text == "Ready", 20);
                    All(screen).OfType<ComboBox>().Single(c => c.Name == "changeNeedleComboBox").SelectedIndex = 1;
                    Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
                    TestSetRunTests.WaitFor(() => start.Enabled, 20);
                    start.PerformClick();
                    operate(screen, (IList)typeof(TaskListUI).GetField("pendingClickEventHandlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen));
                    // the program asks the tool before it stops the run
                    Assert.True(form.Controls.OfType<Agilent.LabDeviceToolkit.UIApplication>().Single().CanStopTestRun());
                },
                    // the capillaries are checked
                    new[] { Tuple.Create<string, Action>("MosquitoCheckLoopConfigDialog", () => All(Dialog()).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick()) }.Concat(answers).ToArray());
                // leaving the screen takes back what is out
                TestSetRunTests.WaitFor(() => vialSampler.ServicePosition == "", 10);
            }
            finally
            {
                vialDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void MaintenancePositionsToolChangesTheNeedleOfAVialSamplerAndStepsTheLoweredNeedle()
        {
            var vialSampler = new VialSamplerModule(standIn, "G7129B", "DEAAC00009");
            string steps = null;
            RunVialSamplerMaintenance(vialSampler, (screen, pending) =>
            {
                var procedure = Steps(screen);
                Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
                CheckBox confirmation = All(screen).OfType<CheckBox>().Single(c => c.Name == "confirmationCheckBox");
                Button needleDown = All(screen).OfType<Button>().Single(b => b.Name == "needleDownButton");
                // Next wherever a step waits for the operator, who confirms what the hint asks for; at the
                // needle change position the lowered needle is stepped down once (2.00 mm)
                while (procedure.IsAnyStepPending)
                {
                    TestSetRunTests.WaitFor(() => !procedure.IsAnyStepPending || pending.Count > 0, 20);
                    if (!procedure.IsAnyStepPending)
                        break;
                    if (confirmation.Visible)
                        confirmation.Checked = true;
                    if (needleDown.Visible && vialSampler.NeedleOffset == 0)
                    {
                        needleDown.PerformClick();
                        TestSetRunTests.WaitFor(() => vialSampler.NeedleOffset == 2.0, 10);
                    }
                    start.PerformClick();
                }
                steps = string.Join(",", Enumerable.Range(0, 3).Select(i => procedure[i].State));
            },
                // the needle's and seat's counters are reset; the program then points to the system pressure test
                Tuple.Create<string, Action>("EMFCounterDialog", () => All(Dialog()).OfType<Button>().Single(b => b.Name == "resetButton").PerformClick()),
                Tuple.Create<string, Action>("system pressure test", () => Dialog().Close()));

            // the capillaries checked, the needle changed, the counters reset
            Assert.Equal("OK,OK,OK", steps);
            Assert.Equal(new[] { "CNON", "CNDWN", "CNMR 2.00", "CNUP", "CNOF" }, vialSampler.Received.Where(c => c.StartsWith("CN")).ToArray());
            Assert.Equal(0.0, vialSampler.Counters["NCNT"]);
            Assert.Equal(0.0, vialSampler.Counters["SCNT"]);
        }

        [Fact]
        public void MaintenancePositionsToolOfAVialSamplerAsksBeforeGoingOnWithTheSafetyFlapUnconfirmed()
        {
            var vialSampler = new VialSamplerModule(standIn, "G7129B", "DEAAC00009");
            bool asked = false, waiting = false;
            RunVialSamplerMaintenance(vialSampler, (screen, pending) =>
            {
                Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
                CheckBox confirmation = All(screen).OfType<CheckBox>().Single(c => c.Name == "confirmationCheckBox");
                // the needle is at its change position: Next without the safety flap confirmed, and No to the question
                TestSetRunTests.WaitFor(() => pending.Count > 0, 20);
                All(screen).OfType<Button>().Single(b => b != start && b.Visible && b.Parent == start.Parent && b.Text == start.Text).PerformClick();
                waiting = pending.Count == 1 && !confirmation.Checked;
            },
                Tuple.Create<string, Action>("Please confirm", () =>
                {
                    asked = true;
                    Dialog().DialogResult = DialogResult.No;
                }));

            Assert.True(asked);
            // the needle stayed up, and leaving the screen at that step took it back from its change position
            Assert.True(waiting);
            Assert.Equal(new[] { "CNON", "CNOF" }, vialSampler.Received.Where(c => c.StartsWith("CN")).ToArray());
        }
    }
}
