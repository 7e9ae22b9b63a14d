using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Samplers
{
    /// <summary>The torque verification tool of a vial sampler, run by the test-set engine against the stand-in.</summary>
    public partial class SamplerTestRunTests
    {
        /// <summary>
        /// Runs the torque verification on a vial sampler of the stand-in: the operator starts the
        /// measurement on the tool's screen and waits until it has ended; returns the tool's result.
        /// </summary>
        private RESULT RunTorqueVerification(VialSamplerModule vialSampler, Action<Control> measured, params Tuple<string, Action>[] answers)
        {
            standIn.Modules.Add(vialSampler);
            var vialDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(vialDriver.Connection.Connect());
            string folder = PlugInBuilder.NewFolder();
            try
            {
                return Run(vialDriver, SamplerTest("MosquitoTorqueVerification", vialSampler.Identifier, folder), folder, form =>
                {
                    var screen = Screen<Agilent.LabDeviceToolkit.LC.Samplers.MosquitoTorqueVerificationUI>(form);
                    Button start = All(screen).OfType<Button>().Single(b => b.Name == "startButton");
                    TestSetRunTests.WaitFor(() => start.Enabled, 20);
                    start.PerformClick();
                    // the measurement has ended once the button no longer offers the abort
                    TestSetRunTests.WaitFor(() => start.Text != "Abort", 90);
                    measured(screen);
                    // the program asks the tool before it stops the run
                    Assert.True(form.Controls.OfType<UIApplication>().Single().CanStopTestRun());
                }, answers);
            }
            finally
            {
                vialDriver.Connection.Disconnect();
            }
        }

        [Fact]
        public void TorqueVerificationMeasuresEachDriveBothWaysWithTheCoolerOffAndSwitchesItOnAgain()
        {
            var vialSampler = new VialSamplerModule(standIn, "G7129B", "DEAAC00009") { Options = "THERMOSTAT", CoolerOn = true };
            bool coolerOffWhileMeasuring = false;
            bool hintShown = false;
            RESULT result = RunTorqueVerification(vialSampler, screen =>
            {
                coolerOffWhileMeasuring = !vialSampler.CoolerOn;
                // the vial temperature (4 °C) is below the recommended range
                hintShown = All(screen).Single(c => c.Name == "hintPanel").Visible;
            },
            // the tool says that it turned the cooler off
            Tuple.Create<string, Action>("MessageBoxForm", () => Dialog().Close()));

            Assert.True(coolerOffWhileMeasuring);
            Assert.True(hintShown);
            Assert.True(vialSampler.CoolerOn);
            Assert.Equal(new[] { "THRM:PWR?", "THRM:PWR 0", "THRM:PWR 1" }, vialSampler.Received.Where(c => c.StartsWith("THRM:")).ToArray());
            // X right and left, Z down and up, theta clockwise and back, the gripper open and closed:
            // the stand-in's torque grows with the distance moved, Z up and the gripper opening need more
            TABLE table = result.TABLES.Single(t => t.TABLETITLE == "Torque values");
            Assert.Equal(new[] { "40", "-40", "-40", "52", "26", "-26", "-51", "21" }, table.ROWS.Select(r => r.CELL[2].CELLVAL.Trim()).ToArray());
            Assert.Equal("4.00", result.NAMEDVALUES.Single(v => v.NAME == "Vial temperature before the measurement").NAMEDVALUE_VALUE);
            // a full run homes the transport at its end
            Assert.Equal(0, vialSampler.DrivePosition(0));
        }

        [Fact]
        public void TorqueVerificationStopsAtADriveThatStallsAndShowsItsError()
        {
            var vialSampler = new VialSamplerModule(standIn, "G7129B", "DEAAC00009") { StalledDrive = 3 };
            string status = null;
            RESULT result = RunTorqueVerification(vialSampler, screen => status = All(screen).Single(c => c.Name == "statusLabel").Text);

            // the home before the first reading ends with the drive's exception event: the run stops there,
            // no drive is moved, no torque is read and no value is shown
            Assert.Equal("Error: Transport movement exception (34216)", status);
            Assert.Empty(result.TABLES.Single(t => t.TABLETITLE == "Torque values").ROWS);
            Assert.DoesNotContain(vialSampler.Received, c => c.StartsWith("~ALS") || c.StartsWith("MONA:TRQ?"));
            // without a cooler only the board temperature is read
            Assert.Equal("25.00", result.NAMEDVALUES.Single(v => v.NAME == "Autosampler temperature before measurement [°C]").NAMEDVALUE_VALUE);
        }

        [Fact]
        public void TorqueVerificationCanBeStartedAgainOnceAMeasurementHasEnded()
        {
            var vialSampler = new VialSamplerModule(standIn, "G7129B", "DEAAC00009");
            bool startEnabled = false;
            RunTorqueVerification(vialSampler, screen => startEnabled = All(screen).OfType<Button>().Single(b => b.Name == "startButton").Enabled);

            Assert.True(startEnabled);
        }

        [Fact]
        public void TorqueVerificationOfASamplerWithAnInternalErrorMovesNoDrive()
        {
            var vialSampler = new VialSamplerModule(standIn, "G7129B", "DEAAC00009") { InternalError = true };
            Color statusBox = Color.Empty;
            string status = null;
            RESULT result = RunTorqueVerification(vialSampler, screen =>
            {
                statusBox = All(screen).Single(c => c.Name == "statusBox").BackColor;
                status = All(screen).Single(c => c.Name == "statusLabel").Text;
            });

            Assert.Equal(Color.Red, statusBox);
            Assert.NotEmpty(status);
            Assert.Empty(result.TABLES.Single(t => t.TABLETITLE == "Torque values").ROWS);
            Assert.DoesNotContain(vialSampler.Received, c => c.StartsWith("~ALS") || c == "HOME" || c.StartsWith("MONA"));
        }
    }
}
