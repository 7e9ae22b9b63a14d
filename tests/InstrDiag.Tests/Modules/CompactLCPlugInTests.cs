using Agilent.LabDeviceToolkit.Xml;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Modules
{
    /// <summary>The Compact LC plug-in (011) from its test set, enhanced procedures from the plug-in's resources, on a stand-in 1220 pump and column heater.</summary>
    public class CompactLCPlugInTests : ModulePlugInKit
    {
        private const string PumpId = "G4281A:DEAAL00012";
        private const string HeaterId = "G4283A:DEAAL00013";
        private readonly CompactLCPumpModule pump;
        private readonly CompactLCHeaterModule heater;

        public CompactLCPlugInTests()
        {
            pump = new CompactLCPumpModule(StandIn, "G4281A", "DEAAL00012");
            StandIn.Modules.Add(pump);
            heater = new CompactLCHeaterModule(StandIn, "G4283A", "DEAAL00013") { Rate = 10 };
            StandIn.Modules.Add(heater);
        }

        [Fact]
        public void DegasserCalibrationSendsTheEnteredValueTimesHundredToThePump()
        {
            Inputs["UIMessageDialog"] = "1.25";

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCDegasserCalibration", PumpId));

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(new[] { 125, 100, 100 }, pump.DegasserSetup);
        }

        [Fact]
        public void DegasserCalibrationRefusesAValueThatIsNoNumberAndLeavesThePumpAsItWas()
        {
            Inputs["UIMessageDialog"] = "1,2x";

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCDegasserCalibration", PumpId));

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.Equal(new[] { 100, 100, 100 }, pump.DegasserSetup);
        }
    
        [Fact]
        public void HeaterCalibrationHeatsToBothPointsAndSendsTheMeasuredTemperaturesForBothSides()
        {
            Inputs["at the lower calibration point"] = "40.4";
            Inputs["at the upper calibration point"] = "50.7";

            RESULT result = Run(TestSetOf("CompactLC.testset.xml", "_CompactLCHeaterCalibration", HeaterId), 90);

            Assert.True(result.TESTSTATUS == TESTSTATUS.Passed || result.TESTSTATUS == TESTSTATUS.Done, result.TESTSTATUS + " " + result.COMMENT + " " + string.Join(" / ", Dialogs));
            Assert.Equal(new[] { "40,40.4,50,50.7", "40,40.4,50,50.7" }, heater.Calibrations);
            Assert.Equal("40", Value(result, "Actual temperature at the lower point"));
            Assert.Equal("50", Value(result, "Actual temperature at the upper point"));
            // The heater is switched back off, as it was before the test.
            Assert.False(heater.HeaterOn);
        }
    }
}
