using System.Linq;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Modules;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Detector
{
    /// <summary>The detector tests plug-in (013) run from its shipped test set on the stand-in's detectors through the module plug-in kit.</summary>
    public class DetectorTestSetTests : ModulePlugInKit
    {
        private const string DadId = "G1315D:DEAAD00003", SolarisId = "G7123B:DEAAM00011";
        private readonly SolarisDetectorModule solaris;

        public DetectorTestSetTests()
        {
            StandIn.Modules.Add(solaris = new SolarisDetectorModule(StandIn, "G7123B", "DEAAM00011"));
        }

        [Fact]
        public void SolarisTestOnADiodeArrayDetectorFailsInItsFirstStepNotFindingTheModule()
        {
            RESULT result = Run(TestSetOf("DetectorTests.testset.xml", "_SolarisIntensityScan", DadId));

            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.EndsWith(DadId + " not found in connected Instrument", result.COMMENT);
            Assert.Equal(new[] { STEPSTATUS.Failed, STEPSTATUS.Open, STEPSTATUS.Open }, result.PROCEDURE.Select(s => s.STEPSTATUS).ToArray());
            Assert.False(solaris.LampOn);
        }

        [Fact]
        public void WavelengthCalibrationFindsTheZeroOrdersAndStoresTheCalibrationForTheCell()
        {
            // A calibration that is off by thousands of steps on both gratings.
            solaris.Calibration[0] = 280000;
            solaris.Calibration[4] = 245000;

            RESULT result = Run(TestSetOf("DetectorTests.testset.xml", "_SolarisWavelengthCalibration", SolarisId), 90);

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            // The cell's zero orders of the gratings (285311, 240000 steps), stored for good.
            Assert.True(solaris.CalibrationStored);
            Assert.InRange(solaris.Calibration[0], 285311 - 30, 285311 + 30);
            Assert.InRange(solaris.Calibration[4], 240000 - 30, 240000 + 30);
            Assert.Equal("FC-0008", Value(result, "CellSerial"));
        }
    }
}
