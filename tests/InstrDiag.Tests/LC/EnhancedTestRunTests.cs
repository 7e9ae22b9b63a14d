/*
 * Runs enhanced LC procedures through the test-set engine against the pump the StandIn serves.
 * Each test compiles a small procedure class into EpcSample.dll with PlugInBuilder and writes the
 * procedure XML beside it. LCTestRunTests.TestSetXml then builds a test-set file that points at
 * both and names the steps to run. The deserialized test set goes to LCTestRunTests.Run, and the
 * test checks the RESULT and the pump's state. RunEpc packs these steps for the later tests; the
 * debugger test instead starts a UIApplication over a LabDeviceMgr that holds the driver, and
 * opens the debugger from its menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Agilent.JALTERIX.Utilities.UI;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC.EPC_Debugging;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.LicopIO;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>An XML-scripted (enhanced) LC test (020) run by the test-set engine against the stand-in.</summary>
    public class EnhancedTestRunTests : StandInTest
    {
        /// <summary>
        /// Module UID in the form type:serial. Together with SUPPORTED_MODULES G1311, it names the
        /// pump the procedures talk to.
        /// </summary>
        private const string Pump = "G1311C:DEAAB00001";

        /// <summary>
        /// C# source compiled at run time into each test's plug-in. PumpProcedure only inherits
        /// LCEnhancedTestProcedure, so the steps come entirely from the procedure XML.
        /// </summary>
        private const string Procedures = @"
using Agilent.LabDeviceToolkit.LC;
namespace EpcSample
{
    public class PumpProcedure : LCEnhancedTestProcedure { }
}";

        /// <summary>
        /// One step, Flow. It sends FLOW 1.2, then PRES?, and writes reply parameter 0 into the
        /// result value Pressure as a Double; the RESULT reports that value under the Name 'Pump
        /// pressure'.
        /// </summary>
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

        private readonly IxteVexDevDrv driver;

        public EnhancedTestRunTests()
        {
            driver = Connect(new AgilentNETLICOPConnector { Address = Address });
        }

        [Fact]
        public void ScriptedStepsSendTheirCommandsAndStoreTheReplyAsResultValue()
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "EpcSample.dll", Procedures);
            string epcFile = Path.Combine(folder, "PumpProcedure.xml");
            File.WriteAllText(epcFile, Epc);
            // TestSetXml receives the plug-in path, the class name, the folder and the
            // TEST_SPECIFIC content. The Replace inserts a PROCEDURE that lists the step Flow
            // right after TEST_SPECIFIC. Each STEPNAME must match a Step ID in the procedure XML.
            string xml = LCTestRunTests.TestSetXml(lib, "PumpProcedure", folder,
                "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES><ENHANCED_PROCEDURE><EPC_RESOURCE>" + epcFile + "</EPC_RESOURCE></ENHANCED_PROCEDURE>")
                .Replace("</TEST_SPECIFIC>", "</TEST_SPECIFIC><PROCEDURE><STEP><STEPNAME>Flow</STEPNAME><STEPINTERACTION>NoInteraction</STEPINTERACTION></STEP></PROCEDURE>");
            string xmlFile = Path.Combine(folder, "Epc.xml");
            File.WriteAllText(xmlFile, xml);

            RESULT result = LCTestRunTests.Run(TESTSET.DeSerializeTestsetXML(xmlFile), driver, folder);

            // All steps completed and no step sets a verdict: the engine finishes the test as Done.
            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Equal(1.2, StandIn.Module<PumpModule>().Flow);
            // The named value is kept as text, so the reply to PRES? is compared as the string
            // '120.0'.
            Assert.Equal("120.0", result.NAMEDVALUES.Single(v => v.NAME == "Pump pressure").NAMEDVALUE_VALUE);
        }

        /// <summary>
        /// INIT is followed by a wait for event 600 with a timeout of 10. FLOW 2.0 runs only if
        /// Pressure equals 999.0, which the reply of 120.0 makes false. The Abort condition on
        /// 120.0 holds, so the step After and its FLOW 3.0 never run, and the DialogInfo text
        /// becomes the result's comment.
        /// </summary>
        private const string AbortingEpc = @"<?xml version=""1.0"" encoding=""utf-8""?>
<LC_EnhancedProcedure>
  <Data>
    <ResultValues>
      <ResultValue ID=""Pressure"" Name=""Pump pressure""><Value DataType=""Default"" /></ResultValue>
    </ResultValues>
  </Data>
  <Steps>
    <Step ID=""Init"">
      <Script>
        <Command><CommandString>INIT</CommandString></Command>
        <WaitFor><Events><Timeout Time=""10"" /><Event No=""600"" /></Events></WaitFor>
        <Command><CommandString>FLOW 1.2</CommandString></Command>
        <Command>
          <CommandString>PRES?</CommandString>
          <Parameter Position=""0""><Output Type=""ResultXML"" ID=""Pressure"" /></Parameter>
        </Command>
        <Command>
          <Condition><AreEqual><ResultValue ID=""Pressure"" /><Value>999.0</Value></AreEqual></Condition>
          <CommandString>FLOW 2.0</CommandString>
        </Command>
        <Abort>
          <Condition><AreEqual><ResultValue ID=""Pressure"" /><Value>120.0</Value></AreEqual></Condition>
          <DialogInfo>Pressure reached</DialogInfo>
        </Abort>
      </Script>
    </Step>
    <Step ID=""After"">
      <Script>
        <Command><CommandString>FLOW 3.0</CommandString></Command>
      </Script>
    </Step>
  </Steps>
</LC_EnhancedProcedure>";

        [Fact]
        public void WaitsForTheModulesEventSkipsACommandWhoseConditionFailsAndAbortsWhenItsConditionHolds()
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "EpcSample.dll", Procedures);
            string epcFile = Path.Combine(folder, "PumpProcedure.xml");
            File.WriteAllText(epcFile, AbortingEpc);
            string xml = LCTestRunTests.TestSetXml(lib, "PumpProcedure", folder,
                "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES><ENHANCED_PROCEDURE><EPC_RESOURCE>" + epcFile + "</EPC_RESOURCE></ENHANCED_PROCEDURE>")
                .Replace("</TEST_SPECIFIC>", "</TEST_SPECIFIC><PROCEDURE><STEP><STEPNAME>Init</STEPNAME><STEPINTERACTION>NoInteraction</STEPINTERACTION></STEP>"
                    + "<STEP><STEPNAME>After</STEPNAME><STEPINTERACTION>NoInteraction</STEPINTERACTION></STEP></PROCEDURE>");
            string xmlFile = Path.Combine(folder, "Epc.xml");
            File.WriteAllText(xmlFile, xml);
            PumpModule pump = StandIn.Module<PumpModule>();

            RESULT result = LCTestRunTests.Run(TESTSET.DeSerializeTestsetXML(xmlFile), driver, folder);

            // INIT's event 600 came within the wait (a timeout ends the test with another comment);
            // FLOW 2.0 (its condition false) and the step after the abort were not sent.
            Assert.Equal(0, pump.NotReadyBits);
            Assert.Equal(1.2, pump.Flow);
            // An Abort whose condition holds ends the test as Failed rather than Passed.
            Assert.Equal(TESTSTATUS.Failed, result.TESTSTATUS);
            Assert.Equal("Pressure reached", result.COMMENT);
        }

        /// <summary>
        /// Sets FLOW 1.5, starts monitoring the actual ACT:PRES with parameter 0 written into
        /// Pressure, then waits on a timer of 2 while monitored values come in.
        /// </summary>
        private const string MonitoringEpc = @"<?xml version=""1.0"" encoding=""utf-8""?>
<LC_EnhancedProcedure>
  <Data>
    <ResultValues>
      <ResultValue ID=""Pressure"" Name=""Monitored pressure""><Value DataType=""Default"" /></ResultValue>
    </ResultValues>
  </Data>
  <Steps>
    <Step ID=""Monitor"">
      <Script>
        <Command><CommandString>FLOW 1.5</CommandString></Command>
        <DataAcquisition>
          <Monitor>
            <MonitorParameter Actual=""ACT:PRES"" Position=""0""><Output Type=""ResultXML"" ID=""Pressure"" /></MonitorParameter>
          </Monitor>
        </DataAcquisition>
        <WaitFor><Timer Time=""2"" /></WaitFor>
      </Script>
    </Step>
  </Steps>
</LC_EnhancedProcedure>";

        [Fact]
        public void DataAcquisitionMonitorsTheActualValueIntoItsResultValue()
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "EpcSample.dll", Procedures);
            string epcFile = Path.Combine(folder, "PumpProcedure.xml");
            File.WriteAllText(epcFile, MonitoringEpc);
            string xml = LCTestRunTests.TestSetXml(lib, "PumpProcedure", folder,
                "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES><ENHANCED_PROCEDURE><EPC_RESOURCE>" + epcFile + "</EPC_RESOURCE></ENHANCED_PROCEDURE>")
                .Replace("</TEST_SPECIFIC>", "</TEST_SPECIFIC><PROCEDURE><STEP><STEPNAME>Monitor</STEPNAME><STEPINTERACTION>NoInteraction</STEPINTERACTION></STEP></PROCEDURE>");
            string xmlFile = Path.Combine(folder, "Epc.xml");
            File.WriteAllText(xmlFile, xml);

            RESULT result = LCTestRunTests.Run(TESTSET.DeSerializeTestsetXML(xmlFile), driver, folder);

            // The module was asked for its pressure (MONI:STRT) and its actual value, sent on MO, is the result.
            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            // Parsed with the invariant culture, so the text is read with a dot as decimal
            // separator whatever the machine's culture is. Compared as a double, '150' and '150.0'
            // both match 150.0.
            Assert.Equal(150.0, double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "Monitored pressure").NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// A prompt with Yes and No buttons. The Value of the pressed button goes into Answer,
        /// reported as 'Capillary connected': Yes gives 'connected', No gives 'open'.
        /// </summary>
        private const string AskingEpc = @"<?xml version=""1.0"" encoding=""utf-8""?>
<LC_EnhancedProcedure>
  <Data>
    <ResultValues>
      <ResultValue ID=""Answer"" Name=""Capillary connected""><Value DataType=""Default"" /></ResultValue>
    </ResultValues>
  </Data>
  <Steps>
    <Step ID=""Ask"">
      <Script>
        <UserInteraction>
          <Prompt><Text>Is the capillary connected?</Text></Prompt>
          <Buttons><Yes Value=""connected"" /><No Value=""open"" /></Buttons>
          <Parameter Position=""0""><Output Type=""ResultXML"" ID=""Answer"" /></Parameter>
        </UserInteraction>
      </Script>
    </Step>
  </Steps>
</LC_EnhancedProcedure>";

        [Fact]
        public void UserInteractionAsksTheOperatorAndStoresTheValueOfTheButtonPressed()
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "EpcSample.dll", Procedures);
            string epcFile = Path.Combine(folder, "PumpProcedure.xml");
            File.WriteAllText(epcFile, AskingEpc);
            string xml = LCTestRunTests.TestSetXml(lib, "PumpProcedure", folder,
                "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES><ENHANCED_PROCEDURE><EPC_RESOURCE>" + epcFile + "</EPC_RESOURCE></ENHANCED_PROCEDURE>")
                .Replace("</TEST_SPECIFIC>", "</TEST_SPECIFIC><PROCEDURE><STEP><STEPNAME>Ask</STEPNAME><STEPINTERACTION>NoInteraction</STEPINTERACTION></STEP></PROCEDURE>");
            string xmlFile = Path.Combine(folder, "Epc.xml");
            File.WriteAllText(xmlFile, xml);

            // The operator answers No to the question the dialog shows.
            string asked = null;
            bool answering = true;
            // Background thread that plays the operator. Every 100 ms it looks for a visible
            // UIMessageDialog with a created handle. It records the texts of all the dialog's
            // controls once, then closes the dialog with No.
            var answer = new System.Threading.Thread(() =>
            {
                while (answering)
                {
                    Form dialog = null;
                    // Application.OpenForms can change while this thread enumerates it. The
                    // InvalidOperationException from that is swallowed, and the search is repeated
                    // on the next pass.
                    try { dialog = Application.OpenForms.OfType<UIMessageDialog>().FirstOrDefault(f => f.Visible && f.IsHandleCreated); } catch (InvalidOperationException) { }
                    // asked == null makes the thread answer only the first dialog it finds.
                    if (dialog != null && asked == null)
                    {
                        asked = string.Join("|", ControlScreenTests.Find<Control>(dialog).Select(c => c.Text));
                        // The result and Close are applied through BeginInvoke, so they run on the
                        // thread that owns the dialog rather than on this background thread.
                        dialog.BeginInvoke(new MethodInvoker(() => { dialog.DialogResult = DialogResult.No; dialog.Close(); }));
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }) { IsBackground = true };
            // Started before Run, which returns only when the test set is done, so the dialog is
            // answered while the engine waits on it. Clearing answering afterwards ends the loop.
            answer.Start();
            RESULT result = LCTestRunTests.Run(TESTSET.DeSerializeTestsetXML(xmlFile), driver, folder);
            answering = false;

            Assert.Contains("Is the capillary connected?", asked);
            // No was pressed, so the result holds that button's Value, 'open'.
            Assert.Equal("open", result.NAMEDVALUES.Single(v => v.NAME == "Capillary connected").NAMEDVALUE_VALUE);
        }

        [Fact]
        public void DebuggerWindowOfADebugTestSetOpensOnTheProcedure()
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "EpcSample.dll", Procedures);
            string epcFile = Path.Combine(folder, "PumpProcedure.xml");
            File.WriteAllText(epcFile, Epc);
            string xml = LCTestRunTests.TestSetXml(lib, "PumpProcedure", folder,
                "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES><ENHANCED_PROCEDURE><EPC_RESOURCE>" + epcFile + "</EPC_RESOURCE></ENHANCED_PROCEDURE>")
                .Replace("<TESTSET NAME=\"LC\">", "<TESTSET NAME=\"LC\" DEBUG=\"true\">");
            string xmlFile = Path.Combine(folder, "EpcDebug.xml");
            File.WriteAllText(xmlFile, xml);

            Globals.gAppConf = new AppConfiguration();
            // The INSTRUMENT record carries the driver's own connection address. AddLabDevice
            // pairs that record with the already connected driver, and InitApplication receives
            // the same record.
            INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = driver.Connection.Address };
            LabDeviceMgr devices = new LabDeviceMgr(folder);
            devices.AddLabDevice(driver, new[] { lc });
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (var app = new UIApplication { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(app);
                    form.Show();
                    bool initDone = false;
                    // Attached before InitApplication is called, so a completion raised during
                    // that call still sets initDone.
                    app.InitDone += (s, e) => initDone = true;
                    app.InitApplication(TESTSET.DeSerializeTestsetXML(xmlFile), new[] { lc }, new object[] { devices });
                    TestSetRunTests.WaitFor(() => initDone, 30);

                    // The active enhanced test of a debug test set offers its debugger in the menu.
                    Func<ToolStripMenuItem> debuggerItem = () => ControlScreenTests.Find<MenuStrip>(app).SelectMany(m => MenuItems(m.Items))
                        .SingleOrDefault(i => i.Text == "EPC Debug UI");
                    TestSetRunTests.WaitFor(() => debuggerItem() != null, 30);
                    debuggerItem().PerformClick();
                    Application.DoEvents();

                    ExternalUIWindow window = Application.OpenForms.OfType<ExternalUIWindow>().Single();
                    Assert.True(window.Visible);
                    EPC_DebugUI ui = ControlScreenTests.Find<EPC_DebugUI>(window).Single();
                    Assert.True(ui.Active);
                    XmlGridView procedure = ControlScreenTests.Find<XmlGridView>(ui).Single();
                    // The debugger's grid holds the procedure XML. The XPath finds the Flow step's
                    // command 'FLOW 1.2' from Epc.
                    Assert.NotNull(procedure.XmlDocument.SelectSingleNode("//Step[@ID='Flow']/Script/Command/CommandString[.='FLOW 1.2']"));
                    // Called while app and form still exist; the using blocks then dispose both.
                    app.ExitApplication();
                }
            });
        }

        [Fact]
        public void AWaitForStatesGoesOnWithTheNextCommand()
        {
            // The procedure waits for the AnalysisDone state and then sends FLOW 1.2. The flow of
            // 1.2 on the pump shows the wait let the script go on.
            RESULT result = RunEpc(Procedures, @"<?xml version=""1.0"" encoding=""utf-8""?>
<LC_EnhancedProcedure>
  <Steps>
    <Step ID=""Flow"">
      <Script>
        <WaitFor><States StateType=""AnalysisDone"" /></WaitFor>
        <Command><CommandString>FLOW 1.2</CommandString></Command>
      </Script>
    </Step>
  </Steps>
</LC_EnhancedProcedure>", "Flow");

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Equal(1.2, StandIn.Module<PumpModule>().Flow);
        }

        [Fact]
        public void AnEmptyGroupIsPassedOver()
        {
            // An empty Group holds nothing to run. The command after it must still reach the pump,
            // and the test must pass.
            RESULT result = RunEpc(Procedures, @"<?xml version=""1.0"" encoding=""utf-8""?>
<LC_EnhancedProcedure>
  <Steps>
    <Step ID=""Flow"">
      <Script>
        <Group />
        <Command><CommandString>FLOW 1.2</CommandString></Command>
      </Script>
    </Step>
  </Steps>
</LC_EnhancedProcedure>", "Flow");

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Equal(1.2, StandIn.Module<PumpModule>().Flow);
        }

        [Fact]
        public void ASignalWithStoredXAndYDataKeepsItsPoints()
        {
            // ReadPreset is the method the step's MethodCall invokes, with the signal Preset as
            // its input. It reads the signal's YValues.
            const string procedures = @"
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Data;
namespace EpcSample
{
    public class PumpProcedure : LCEnhancedTestProcedure
    {
        public void ReadPreset(DataSignal signal) { double[] y = signal.YValues; }
    }
}";
            // The Preset signal carries its X and Y arrays as base64 text of a double[] serialized
            // with BinaryFormatter. After the run, the result's SIGNALS entry must give back 1,2,3
            // and 10,20,30 unchanged.
            RESULT result = RunEpc(procedures, @"<?xml version=""1.0"" encoding=""utf-8""?>
<LC_EnhancedProcedure>
  <Data>
    <Signals>
      <Signal ID=""Preset"" Name=""Preset""><SignalData_X>" + Serialized(1, 2, 3) + "</SignalData_X><SignalData_Y>" + Serialized(10, 20, 30) + @"</SignalData_Y></Signal>
    </Signals>
  </Data>
  <Steps>
    <Step ID=""Read"">
      <Script>
        <MethodCall Name=""ReadPreset""><Parameter><Input SignalID=""Preset"" /></Parameter></MethodCall>
      </Script>
    </Step>
  </Steps>
</LC_EnhancedProcedure>", "Read");

            SIGNAL preset = result.SIGNALS.Single(s => s.NAME == "Preset");
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, preset.GetSignalDataX());
            Assert.Equal(new[] { 10.0, 20.0, 30.0 }, preset.GetSignalDataY());
        }

        /// <summary>
        /// Serializes the array with BinaryFormatter and base64-encodes the bytes; this is the text
        /// placed in SignalData_X and SignalData_Y. For example, Serialized(1, 2, 3) encodes a
        /// double[] of three elements.
        /// </summary>
        private static string Serialized(params double[] values)
        {
            using (var stream = new MemoryStream())
            {
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, values);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// The same sequence the earlier tests write out. It compiles procedures into
        /// EpcSample.dll, writes epc as PumpProcedure.xml, builds a test set that runs only the
        /// Step ID given in step, and runs it with the class's driver.
        /// </summary>
        private RESULT RunEpc(string procedures, string epc, string step)
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "EpcSample.dll", procedures);
            string epcFile = Path.Combine(folder, "PumpProcedure.xml");
            File.WriteAllText(epcFile, epc);
            string xml = LCTestRunTests.TestSetXml(lib, "PumpProcedure", folder,
                "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES><ENHANCED_PROCEDURE><EPC_RESOURCE>" + epcFile + "</EPC_RESOURCE></ENHANCED_PROCEDURE>")
                .Replace("</TEST_SPECIFIC>", "</TEST_SPECIFIC><PROCEDURE><STEP><STEPNAME>" + step + "</STEPNAME><STEPINTERACTION>NoInteraction</STEPINTERACTION></STEP></PROCEDURE>");
            string xmlFile = Path.Combine(folder, "Epc.xml");
            File.WriteAllText(xmlFile, xml);
            return LCTestRunTests.Run(TESTSET.DeSerializeTestsetXML(xmlFile), driver, folder);
        }

        /// <summary>
        /// Pre-order walk of a menu. Each ToolStripMenuItem is yielded, then its DropDownItems
        /// recursively. Separators and other items that are not menu items are skipped, together
        /// with anything under them.
        /// </summary>
        private static IEnumerable<ToolStripMenuItem> MenuItems(ToolStripItemCollection items)
        {
            foreach (ToolStripMenuItem item in items.OfType<ToolStripMenuItem>())
            {
                yield return item;
                foreach (ToolStripMenuItem inner in MenuItems(item.DropDownItems))
                    yield return inner;
            }
        }
    }
}
