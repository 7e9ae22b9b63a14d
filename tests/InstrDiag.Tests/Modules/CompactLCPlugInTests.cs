using Agilent.LabDeviceToolkit.Xml;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Modules
{
    /// <summary>The Compact LC plug-in (011) from its test set, an enhanced procedure from the plug-in's resources, on a stand-in 1220 pump.</summary>
    public class CompactLCPlugInTests : ModulePlugInKit
    {
        private const string PumpId = "G4281A:DEAAL00012";
        private readonly CompactLCPumpModule pump;

        public CompactLCPlugInTests()
        {
            pump = new CompactLCPumpModule(StandIn, "G4281A", "DEAAL00012");
            StandIn.Modules.Add(pump);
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
    }
}
