using System;
using Agilent.LabDeviceToolkit.Xml;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Modules
{
    /// <summary>The degasser plug-in (012) from its test set, on a pump of the stand-in whose degasser port tunnels the degasser's protocol.</summary>
    public class DegasserPlugInTests : ModulePlugInKit
    {
        /// <summary>
        /// Model and serial joined by a colon, as passed to the constructor below; it becomes each
        /// test's MODULE_UID.
        /// </summary>
        private const string PumpId = "G1311A:DEAAH00008";
        private readonly DegasserPumpModule pump;

        public DegasserPlugInTests()
        {
            pump = new DegasserPumpModule(StandIn, "G1311A", "DEAAH00008");
            StandIn.Modules.Add(pump);
        }

        [Fact]
        public void VacuumPumpTestPumpsTheChamberFromAmbientBelowTheLimitAndSwitchesThePumpOff()
        {
            // Allows 90 seconds instead of Run's default 60.
            RESULT result = Run(TestSetOf("Degassers.testset.xml", "_DegasserVacuumPumpTest", PumpId), 90);

            // The message carries the status, the comment and every noted dialog, so a failed run
            // shows why it stopped.
            Assert.True(result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal("740", Value(result, "Ambient pressure"));
            Assert.InRange(int.Parse(Value(result, "Vacuum pressure")), 30, 55);
            Assert.Equal("12", Value(result, "Pump voltage"));
            // After the run, the pump voltage is 0, automatic mode is off and the degasser is
            // disconnected.
            Assert.Equal(0, pump.Degasser.PumpVoltage);
            Assert.False(pump.Degasser.Automatic);
            Assert.False(pump.DegasserConnected);
        }

        [Fact]
        public void ProportionalValveTestSeesThePressureHighWithTheValveOpenAndLowWithItClosed()
        {
            RESULT result = Run(TestSetOf("Degassers.testset.xml", "_DegasserProportionalValveTest", PumpId), 120);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.InRange(int.Parse(Value(result, "Pressure, valve open")), 400, 740);
            Assert.InRange(int.Parse(Value(result, "Pressure, valve closed")), 30, 55);
            Assert.Equal(0, pump.Degasser.ValveOpening);
        }

        [Fact]
        public void VacuumPumpTestOnAPumpWithTooOldFirmwareAbortsWithoutTouchingTheDegasser()
        {
            // This is below the A.06.12 that the expected comment names.
            pump.Firmware = "A.06.10";

            RESULT result = Run(TestSetOf("Degassers.testset.xml", "_DegasserVacuumPumpTest", PumpId));

            Assert.NotEqual(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Equal("The pump firmware is too old: revision A.06.12 or later is needed.", result.COMMENT);
            Assert.False(pump.DegasserConnected);
        }

        [Fact]
        public void MonitorToolForThePumpBuildsItsScreenWhoseGraphsAreGone()
        {
            // The screen's graphs (LDTGraph) throw since their graph library was removed, so the
            // screen cannot be built; the tool reports that instead of showing it.
            TimeoutException notShown = Assert.Throws<TimeoutException>(() => Run(TestSetOf("Degassers.testset.xml", "_DegasserMonitor", PumpId), toolScreen: "MonitorToolUI"));

            // Run's timeout message includes the noted dialogs, so the text checked here comes
            // from the error dialog the tool opened.
            Assert.Contains("National Instruments has been removed", notShown.Message);
        }
    }
}
