using System;
using System.Linq;
using System.Net;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>Instrument control (023) against the LC module stand-in.</summary>
    public class InstrumentControlTests : IDisposable
    {
        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        private readonly IxteVexDevDrv driver;

        public InstrumentControlTests()
        {
            standIn.Start();
            driver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(driver.Connection.Connect());
        }

        public void Dispose()
        {
            driver.Connection.Disconnect();
            standIn.Dispose();
        }

        [Fact]
        public void BuildsTheMostSpecificDeviceClassPerModule()
        {
            ICL_Instrument instrument = new ICL_Instrument(driver);

            Assert.Equal(3, instrument.BaseModules.Count);
            Assert.IsType<ICL_Pump_G1311>(instrument.GetModule<ICL_BaseDevice>("G1311C:DEAAB00001"));
            Assert.IsType<ICL_AutoVialSampler>(instrument.GetModule<ICL_BaseDevice>("G1329B:DEAAC00002"));
            Assert.IsType<ICL_Det_Starlight>(instrument.GetModule<ICL_BaseDevice>("G1315D:DEAAD00003"));
            Assert.Empty(instrument.GetModules<ICL_Pump>("1315"));
        }

        [Fact]
        public void LampIntensityTestNeedsTheLampAndReturnsTheSpectrum()
        {
            ICL_Det_DAD dad = new ICL_Instrument(driver).GetModules<ICL_Det_DAD>().Single();

            Assert.False(dad.PerformLampIntensityTest().Succeeded);

            Assert.True(dad.SendCommand("LAMP 1").IsAcceptedCommand);
            var result = dad.PerformLampIntensityTest();

            Assert.True(result.Succeeded, result.ErrorMessage);
            Assert.Equal(190, result.ReturnValue.Start);
            Assert.Equal(761, result.ReturnValue.Data.Length);
            int peak = Array.IndexOf(result.ReturnValue.Data, result.ReturnValue.Data.Max());
            Assert.Equal(230, 190 + peak);
        }

        [Fact]
        public void FirmwareRevisionsCompareByMajorMinorAndBuild()
        {
            Assert.True(new ICL_FWRevision("B.07.28 [0004]") < new ICL_FWRevision(7, 37, null, 4));
            Assert.True(new ICL_FWRevision("A.06.50") >= "06.50");
            Assert.False(new ICL_FWRevision(6, 32) > "06.32");
        }
    }
}
