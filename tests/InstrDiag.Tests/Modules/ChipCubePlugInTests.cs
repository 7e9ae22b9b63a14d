using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Modules
{
    /// <summary>The Chip Cube plug-in (010) from its test set, on a stand-in Chip Cube with its nano pump.</summary>
    public class ChipCubePlugInTests : ModulePlugInKit
    {
        private const string ChipCubeId = "G4240A:DEAAX00013";
        private const string Status = "Status Information";
        private readonly ChipCubeModule chipCube;
        private readonly NanoPumpModule pump;

        public ChipCubePlugInTests()
        {
            chipCube = new ChipCubeModule(StandIn, "G4240A", "DEAAX00013");
            pump = new NanoPumpModule(StandIn, "G2226A", "DEAAX00014") { CommandListSecond = TimeSpan.FromTicks(TimeSpan.FromSeconds(4).Ticks / 60) };
            StandIn.Modules.Add(chipCube);
            StandIn.Modules.Add(pump);
            // The operator skips the flushes of three minutes each.
            Answers["flushed for 3 minutes"] = DialogResult.Ignore;
        }

        [Fact]
        public void PressureTestFlushesTheNanoPumpLoadsTheChipAndRunsThePressureSequenceToItsResult()
        {
            // The leak flow is not summed here: its signal is a standard one, and the result
            // view's graph (LDTGraph) throws on the first point, before the flow is read.
            RESULT result = Run(TestSetOf("ChipCube.testset.xml", "_ChipCubePressureTest", ChipCubeId), 120);

            Assert.True(Value(result, Status) == "Test finished successful", result.TESTSTATUS + " " + Value(result, Status) + " " + string.Join(" / ", Dialogs));
            // The purge through the open pressure valve: 2500 µL/min give 10 bar.
            Assert.Equal("10", Value(result, "Nanopump mean value pressure"));
            Assert.Equal(2, pump.Runs);
            Assert.Equal(50, pump.TestPressure);
            // The end leaves the pump off and the chip unloaded.
            Assert.False(pump.PumpOn);
            Assert.Equal(0, chipCube.Position);
        }

        [Fact]
        public void InnerValveCalibrationRunsOnTheCalibrationChipAndLeavesTheCalibrationFile()
        {
            chipCube.Position = 2;
            Answers["Flush nano pump"] = DialogResult.Ignore;

            RESULT result = Run(TestSetOf("ChipCube.testset.xml", "_ChipCubeInnerValveCalibration", ChipCubeId), 120);

            Assert.True(Value(result, Status) == "Calibration finished successful", result.TESTSTATUS + " " + Value(result, Status) + " " + string.Join(" / ", Dialogs));
            Assert.Equal(new[] { "VACA" }, chipCube.Calibrated);
            Assert.Equal(80, pump.TestPressure);
            Assert.Equal(pump.Identifier, chipCube.Group);
            Assert.Equal(0, chipCube.Position);
        }

        [Fact]
        public void OuterValveCalibrationOnAChipOfAnotherApplicationAbortsBeforeThePumpStarts()
        {
            chipCube.Position = 2;
            chipCube.ChipApplication = 1;

            RESULT result = Run(TestSetOf("ChipCube.testset.xml", "_ChipCubeOuterValveCalibration", ChipCubeId));

            Assert.NotEqual(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.NotEqual(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Empty(chipCube.Calibrated);
            Assert.Null(chipCube.Calibrating);
            Assert.Equal(0, pump.Runs);
            Assert.False(pump.PumpOn);
            Assert.Equal(0, chipCube.Position);
        }
    }
}
