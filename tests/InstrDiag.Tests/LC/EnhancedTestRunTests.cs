using System;
using System.IO;
using System.Linq;
using System.Net;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>An XML-scripted (enhanced) LC test (020) run by the test-set engine against the stand-in.</summary>
    public class EnhancedTestRunTests : IDisposable
    {
        private const string Pump = "G1311C:DEAAB00001";

        private const string Procedures = @"
using Agilent.LabDeviceToolkit.LC;
namespace EpcSample
{
    public class PumpProcedure : LCEnhancedTestProcedure { }
}";

        private const string Epc = @"<?xml version=""1.0"" encoding=""utf-8""?>
<LC_EnhancedProcedure>
  <Data>
    <ResultValues>
      <ResultValue ID=""Pressure"" Name=""Pump pressure""><Value DataType=""Double"" /></ResultValue>
    </ResultValues>
  </Data>
  <Steps>
    <Step ID=""Flow"">
      <Script>
        <Command><CommandString>FLOW 1.2</CommandString></Command>
        <Command>
          <CommandString>PRES?</CommandString>
          <Parameter Position=""0""><Output Type=""ResultXML"" ID=""Pressure"" /></Parameter>
        </Command>
      </Script>
    </Step>
  </Steps>
</LC_EnhancedProcedure>";

        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        private readonly IxteVexDevDrv driver;

        public EnhancedTestRunTests()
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
        public void ScriptedStepsSendTheirCommandsAndStoreTheReplyAsResultValue()
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "EpcSample.dll", Procedures);
            string epcFile = Path.Combine(folder, "PumpProcedure.xml");
            File.WriteAllText(epcFile, Epc);
            string xml = LCTestRunTests.TestSetXml(lib, "PumpProcedure", folder,
                "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES><ENHANCED_PROCEDURE><EPC_RESOURCE>" + epcFile + "</EPC_RESOURCE></ENHANCED_PROCEDURE>")
                .Replace("</TEST_SPECIFIC>", "</TEST_SPECIFIC><PROCEDURE><STEP><STEPNAME>Flow</STEPNAME><STEPINTERACTION>NoInteraction</STEPINTERACTION></STEP></PROCEDURE>");
            string xmlFile = Path.Combine(folder, "Epc.xml");
            File.WriteAllText(xmlFile, xml);

            RESULT result = LCTestRunTests.Run(TESTSET.DeSerializeTestsetXML(xmlFile), driver, folder);

            // All steps completed and no step sets a verdict: the engine finishes the test as Done.
            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Equal(1.2, standIn.Module<PumpModule>().Flow);
            Assert.Equal("120.0", result.NAMEDVALUES.Single(v => v.NAME == "Pump pressure").NAMEDVALUE_VALUE);
        }
    }
}
