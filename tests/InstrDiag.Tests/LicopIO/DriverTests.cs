using System;
using System.Linq;
using System.Net;
using Agilent.LabDeviceToolkit.IO;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LicopIO
{
    public class DriverTests : IDisposable
    {
        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        private IxteVexDevDrv driver;

        public DriverTests()
        {
            standIn.Start();
        }

        public void Dispose()
        {
            if (driver != null && driver.Connection != null)
                driver.Connection.Disconnect();
            standIn.Dispose();
        }

        private IxteVexDevDrv Connect()
        {
            driver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(driver.Connection.Connect());
            return driver;
        }

        [Fact]
        public void ConnectDiscoversModules()
        {
            var modules = Connect().Modules;
            Assert.Equal(new[] { "G1311C:DEAAB00001", "G1329B:DEAAC00002", "G1315D:DEAAD00003" }.OrderBy(s => s), modules.Select(m => m.ModuleUniqueIdentifier).OrderBy(s => s));
            var pump = modules.First(m => m.ModuleType == "G1311C");
            Assert.Equal("B.06.42", pump.ModuleFWRevision);
        }
    }
}
