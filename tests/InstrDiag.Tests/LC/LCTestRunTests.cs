/*
 * Runs LC test plug-ins end to end. PlugInBuilder compiles a C# source into a library, and a
 * TESTSET XML that names the library, its class and the test-specific settings is written beside
 * it. Run then loads that set into a UIApplication hosted in a form, and a LabDeviceMgr wires it
 * to the connected driver. Run waits for InitDone before it starts the test and for TestRunDone
 * before it reads the newest result, so the assertions only ever see a finished run. One test
 * checks that REQUIRED_LOCKS are taken and released and that commands reach the pump. The other
 * checks which TEST of a procedure's embedded resource supplies its values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.LicopIO;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>LC test plug-ins (020) run by the test-set engine against the LC module stand-in.</summary>
    public class LCTestRunTests : StandInTest
    {
        /// <summary>
        /// Unique identifier of the pump in the type:serial form compared against
        /// ModuleUniqueIdentifier; it selects the module for direct sends and is written into
        /// MODULE_UID.
        /// </summary>
        private const string Pump = "G1311C:DEAAB00001";

        /// <summary>
        /// Plug-in source compiled at test time. When the automation starts, it sets a flow, stores
        /// the replies of OCPY? and PRES? as the named values Lock and Pressure, and finishes as
        /// Passed. The first test reads those two values back from the RESULT.
        /// </summary>
        internal const string LcTests = @"
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.Xml;
namespace LcSample
{
    public class PumpPressureTest : LCBase
    {
        public PumpPressureTest()
        {
            IsTest = true;
            TestAutomation.Started += (s, e) =>
            {
                Instrument.SendCommand(ModuleUnderTest, ""FLOW 1.5"");
                TestResult.NAMEDVALUES.Add(""Lock"", Instrument.SendCommand(ModuleUnderTest, ""OCPY?"").Reply, """", true);
                TestResult.NAMEDVALUES.Add(""Pressure"", Instrument.SendCommand(ModuleUnderTest, ""PRES?"").Reply, ""bar"", true);
                TestAutomation.Finish(TESTSTATUS.Passed);
            };
        }
    }
}";

        /// <summary>
        /// Connected in the constructor to the base class's Address; the tests send through it
        /// directly and Run hands it to the LabDeviceMgr.
        /// </summary>
        private readonly IxteVexDevDrv driver;

        public LCTestRunTests()
        {
            driver = Connect(new AgilentNETLICOPConnector { Address = Address });
        }

        /// <summary>
        /// Builds the text of a one-test TESTSET named LC. Results go to logFolder as LcRun.lrs,
        /// and the single test has ID _1 and loads objectName from libName. testSpecific is placed
        /// verbatim inside TEST_SPECIFIC/GENERAL. All arguments are concatenated without escaping,
        /// so each must already be valid XML text; TaskListTests reuses this output and splices in
        /// extra elements with string Replace.
        /// </summary>
        internal static string TestSetXml(string libName, string objectName, string logFolder, string testSpecific)
        {
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<TESTSET NAME=""LC"">
  <RESULT_LOG_CONFIGURATION>
    <RESULT_LOG_PATH>" + logFolder + @"</RESULT_LOG_PATH>
    <RESULT_LOG_FILENAME><FIXEDSTRING>LcRun</FIXEDSTRING></RESULT_LOG_FILENAME>
    <RESULT_LOG_EXTENSION>lrs</RESULT_LOG_EXTENSION>
    <RESULT_LOG_SAVEMODE>RESULT_SAVEMODE_RUN</RESULT_LOG_SAVEMODE>
  </RESULT_LOG_CONFIGURATION>
  <TEST ID=""_1"" NAME=""LC test"">
    <LIB><LIBNAME>" + libName + @"</LIBNAME><OBJECTNAME>" + objectName + @"</OBJECTNAME></LIB>
    <TEST_SPECIFIC><GENERAL>" + testSpecific + @"</GENERAL></TEST_SPECIFIC>
  </TEST>
</TESTSET>";
        }

        /// <summary>Runs the test set's first test with the stand-in as the instrument; returns its result.</summary>
        internal static RESULT Run(TESTSET testSet, IxteVexDevDrv driver, string folder)
        {
            // Replaces the shared global configuration with a new one before the application is
            // set up.
            Globals.gAppConf = new AppConfiguration();
            // The connection string is the driver's own address. The same INSTRUMENT goes to both
            // AddLabDevice and InitApplication, so the test set and the device manager refer to
            // one instrument.
            INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = driver.Connection.Address };
            LabDeviceMgr devices = new LabDeviceMgr(folder);
            devices.AddLabDevice(driver, new[] { lc });
            using (var form = new Form())
            using (var app = new UIApplication { Dock = DockStyle.Fill })
            {
                form.Controls.Add(app);
                form.Show();
                // Set by the application's events; WaitFor polls them, with the limits 30 and 60
                // given to WaitFor.
                bool initDone = false, runDone = false;
                app.InitDone += (s, e) => initDone = true;
                app.TestRunDone += (s, e) => runDone = true;
                app.InitApplication(testSet, new[] { lc }, new object[] { devices });
                TestSetRunTests.WaitFor(() => initDone, 30);
                // Starting is only valid after InitDone; the list holds the single entry 1.
                app.StartTestRun(new List<int> { 1 });
                TestSetRunTests.WaitFor(() => runDone, 60);
                // The application exits before the using blocks dispose it; the result is then
                // read from the TESTSET object, which the caller still holds.
                app.ExitApplication();
            }
            // Last() takes the newest entry of the first test's RESULTS and would throw if the run
            // had recorded none.
            return testSet.Tests[0].RESULTS.Last();
        }

        [Fact]
        public void LcTestClearsTheModuleLocksItSendsCommandsAndRecordsResults()
        {
            PumpModule pump = StandIn.Module<PumpModule>();
            // FLOW 9 is sent straight to the pump beforehand, and InError is asserted, so that the
            // run can be seen to clear the error.
            Assert.True(driver.Send(driver.Modules.First(m => m.ModuleUniqueIdentifier == Pump), "FLOW 9").IsAcceptedCommand);
            Assert.True(pump.InError);

            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "LcSample.dll", LcTests);
            string xmlFile = Path.Combine(folder, "Lc.xml");
            File.WriteAllText(xmlFile, TestSetXml(lib, "PumpPressureTest", folder,
                "<MODULE_UID>" + Pump + @"</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES><REQUIRED_LOCKS><MODULE_LOCK MODULE_MASK=""MODULE_UNDER_TEST"" BITMASK=""5"" /></REQUIRED_LOCKS>"));

            RESULT result = Run(TESTSET.DeSerializeTestsetXML(xmlFile), driver, folder);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // False after the run shows the error set by FLOW 9 was cleared as part of running the
            // test.
            Assert.False(pump.InError);
            Assert.Equal("5", result.NAMEDVALUES.Single(v => v.NAME == "Lock").NAMEDVALUE_VALUE);
            Assert.Equal("150.0", result.NAMEDVALUES.Single(v => v.NAME == "Pressure").NAMEDVALUE_VALUE);
            // Back to 0, so the lock held during the test was released when it ended.
            Assert.Equal(0, pump.Occupied);
        }

        [Fact]
        public void ProcedureTakesItsValuesFromTheTestOfItsIdInTheTestSetResource()
        {
            string folder = PlugInBuilder.NewFolder();
            // The procedure carries its own TESTSET resource with two tests that both define Flow:
            // _0 with 1.0 and _1 with 2.0. It records VALUES[0] of whichever TEST it is given as
            // TestXML.
            string lib = PlugInBuilder.Build(folder, "LcProcedure.dll", @"
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.Xml;
namespace LcSample
{
    public class FlowProcedure : LCProcedureBase
    {
        public FlowProcedure()
        {
            IsTest = true;
            TestSetResource = ""<TESTSET NAME='LC'><TEST ID='_0' NAME='LC test'><VALUES><VALUE><NAME>Flow</NAME><VALUEVAL>1.0</VALUEVAL></VALUE></VALUES></TEST>""
                + ""<TEST ID='_1' NAME='LC test 2'><VALUES><VALUE><NAME>Flow</NAME><VALUEVAL>2.0</VALUEVAL></VALUE></VALUES></TEST></TESTSET>"";
            TestAutomation.Started += (s, e) =>
            {
                TestResult.NAMEDVALUES.Add(""Flow"", TestXML.VALUES[0].VALUEVAL, """", true);
                TestAutomation.Finish(TESTSTATUS.Passed);
            };
        }
    }
}");
            string xmlFile = Path.Combine(folder, "Lc.xml");
            File.WriteAllText(xmlFile, TestSetXml(lib, "FlowProcedure", folder, "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES>"));

            // The test "_1" takes the values of "_1", not those of the earlier test of its name.
            RESULT result = Run(TESTSET.DeSerializeTestsetXML(xmlFile), driver, folder);

            // 2.0 belongs to _1; 1.0 would mean the resource's first test had been used.
            Assert.Equal("2.0", result.NAMEDVALUES.Single(v => v.NAME == "Flow").NAMEDVALUE_VALUE);
        }
    }
}
