using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Pumps
{
    /// <summary>
    /// The pump and FlexCube plug-ins run by the test-set engine from their shipped test sets
    /// against a binary pump and a FlexCube of the LC module stand-in; dialogs are answered OK unless a test names another answer.
    /// </summary>
    public class PumpPlugInTests : IDisposable
    {
        private const string FlexCubeId = "G4227A:DEAAE00004";
        private const string BinaryPumpId = "G1312B:DEAAF00005";
        private const string PrepPumpId = "G7161A:DEAAG00009";
        private const string IsoPumpId = "G1311B:DEAAH00010";
        private const string CompactPumpId = "G4281B:DEAAK00011";
        private const string HighPressurePumpId = "G4220A:DEAAM00013";
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        private readonly FlexCubeModule flexCube;
        private readonly BinaryPumpModule binaryPump;
        private readonly BinaryPumpModule isoPump;
        private readonly BinaryPumpModule compactPump;
        private readonly BinaryPumpModule highPressurePump;
        private readonly IxteVexDevDrv driver;
        private readonly List<string> dialogs = new List<string>();
        /// <summary>The answer given to dialogs of this type name (others are answered OK).</summary>
        private readonly Dictionary<string, DialogResult> answers = new Dictionary<string, DialogResult>();

        public PumpPlugInTests()
        {
            flexCube = new FlexCubeModule(standIn, "G4227A", "DEAAE00004");
            standIn.Modules.Add(new PumpModule(standIn, "G1361A", "DEAAG00006"));
            binaryPump = new BinaryPumpModule(standIn, "G1312B", "DEAAF00005");
            standIn.Modules.Add(flexCube);
            standIn.Modules.Add(binaryPump);
            standIn.Modules.Add(new BinaryPumpModule(standIn, "G7161A", "DEAAG00009"));
            isoPump = new BinaryPumpModule(standIn, "G1311B", "DEAAH00010");
            standIn.Modules.Add(isoPump);
            compactPump = new BinaryPumpModule(standIn, "G4281B", "DEAAK00011");
            standIn.Modules.Add(compactPump);
            highPressurePump = new BinaryPumpModule(standIn, "G4220A", "DEAAM00013");
            standIn.Modules.Add(highPressurePump);
            standIn.Start();
            driver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(driver.Connection.Connect());
        }

        public void Dispose()
        {
            driver.Connection.Disconnect();
            standIn.Dispose();
        }

        /// <summary>The shipped test set with only the test of this ID, run on the module, its library from the test folder.</summary>
        private static TESTSET TestSetOf(string file, string testId, string moduleUid, string folder)
        {
            XElement test = XDocument.Load(Path.Combine(Bin, file)).Descendants("TEST").Single(t => (string)t.Attribute("ID") == testId);
            test.SetAttributeValue("ID", "_1");
            XElement lib = test.Element("LIB").Element("LIBNAME");
            lib.Value = Path.Combine(Bin, lib.Value);
            XElement general = test.Element("TEST_SPECIFIC").Element("GENERAL");
            general.AddFirst(new XElement("MODULE_UID", moduleUid));
            XElement epc = general.Descendants("EPC_RESOURCE").SingleOrDefault();
            if (epc != null && epc.Value.EndsWith(".epc"))
                epc.Value = Path.Combine(Bin, epc.Value);
            XElement testSet = new XElement("TESTSET", new XAttribute("NAME", "Plug-in"),
                new XElement("RESULT_LOG_CONFIGURATION",
                    new XElement("RESULT_LOG_PATH", folder),
                    new XElement("RESULT_LOG_FILENAME", new XElement("FIXEDSTRING", "Run")),
                    new XElement("RESULT_LOG_EXTENSION", "lrs"),
                    new XElement("RESULT_LOG_SAVEMODE", "RESULT_SAVEMODE_RUN")),
                test);
            string xmlFile = Path.Combine(folder, "TestSet.xml");
            testSet.Save(xmlFile);
            return TESTSET.DeSerializeTestsetXML(xmlFile);
        }

        /// <summary>
        /// Runs the test set's test with the stand-in as the instrument (a tool is only activated,
        /// as when the operator selects it, until its screen shows); every dialog that opens is
        /// noted and answered (OK, unless answers names another answer for its type); whileShown sees the window before the application ends.
        /// </summary>
        private RESULT Run(TESTSET testSet, Action<Form> whileShown = null, string toolScreen = null)
        {
            string folder = testSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_PATH;
            Globals.gAppConf = new AppConfiguration();
            INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = driver.Connection.Address };
            LabDeviceMgr devices = new LabDeviceMgr(folder);
            devices.AddLabDevice(driver, new[] { lc });
            using (var form = new Form())
            using (var app = new UIApplication { Dock = DockStyle.Fill })
            {
                bool answering = true;
                var answer = new System.Threading.Thread(() => { while (answering) { AnswerDialogs(form); System.Threading.Thread.Sleep(100); } }) { IsBackground = true };
                answer.Start();
                form.Controls.Add(app);
                form.Show();
                bool initDone = false, runDone = false;
                app.InitDone += (s, e) => initDone = true;
                app.TestRunDone += (s, e) => runDone = true;
                app.InitApplication(testSet, new[] { lc }, new object[] { devices });
                TestSetRunTests.WaitFor(() => initDone, 30);
                if (toolScreen == null)
                {
                    app.StartTestRun(new List<int> { 1 });
                    TestSetRunTests.WaitFor(() => runDone, 180);
                }
                else
                {
                    TreeView tree = Find<TreeView>(form);
                    TreeNode node = AllNodes(tree.Nodes).First(n => n.Tag is int && (int)n.Tag == 1);
                    tree.SelectedNode = null;
                    tree.SelectedNode = node;
                    TestSetRunTests.WaitFor(() => AllControls(form).Any(c => c.GetType().Name == toolScreen), 30);
                }
                whileShown?.Invoke(form);
                answering = false;
                app.ExitApplication();
            }
            return testSet.Tests[0].RESULTS?.Last();
        }

        private readonly HashSet<Form> answered = new HashSet<Form>();

        private void AnswerDialogs(Form main)
        {
            Form[] open;
            try { open = Application.OpenForms.Cast<Form>().ToArray(); } catch (InvalidOperationException) { return; }
            foreach (Form dialog in open.Where(f => f != main && f.Visible && f.IsHandleCreated && !answered.Contains(f)))
            {
                answered.Add(dialog);
                // A message box draws its text; it is kept in a field of Mono's message box form.
                object boxText = dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(dialog);
                lock (dialogs)
                    dialogs.Add(dialog.GetType().Name + "|" + dialog.Text + "|" + boxText + "|" + string.Join("|", AllControls(dialog).OfType<Label>().Select(l => l.Text)));
                DialogResult answer;
                if (!answers.TryGetValue(dialog.GetType().Name, out answer))
                    answer = DialogResult.OK;
                dialog.BeginInvoke(new MethodInvoker(() => { dialog.DialogResult = answer; dialog.Close(); }));
            }
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        private static T Find<T>(Control parent) where T : Control
        {
            return AllControls(parent).OfType<T>().First();
        }

        private static Control FindByTypeName(Control parent, string typeName)
        {
            return AllControls(parent).First(c => c.GetType().Name == typeName);
        }

        [Fact]
        public void FlexCubeToolShowsTheModulesValvesAndPurgePumpAndSetsThem()
        {
            Assert.True(driver.Send(driver.Modules.First(m => m.ModuleUniqueIdentifier == FlexCubeId), "VLV2:POS 4").IsAcceptedCommand);
            TESTSET testSet = TestSetOf("FlexCube.testset.xml", "_FlexCubeTool", FlexCubeId, PlugInBuilder.NewFolder());
            decimal shownValve1 = 0, shownValve2 = 0;

            Run(testSet, form =>
            {
                Control ui = FindByTypeName(form, "FlexCubeUI");
                NumericUpDown[] numbers = AllControls(ui).OfType<NumericUpDown>().ToArray();
                shownValve1 = numbers[0].Value;
                shownValve2 = numbers[1].Value;
                numbers[0].Value = 3;
                numbers[2].Value = 2.5M;
                Find<CheckBox>(ui).Checked = true;
                AllControls(ui).OfType<Button>().First(b => b.Text == "Apply").PerformClick();
            }, "FlexCubeUI");

            Assert.Equal(1, shownValve1);
            Assert.Equal(4, shownValve2);
            Assert.Equal(new[] { 3, 4 }, flexCube.ValvePosition);
            Assert.True(flexCube.PurgePumpOn);
            Assert.Equal(2.5, flexCube.PurgeFlow);
        }

        [Fact]
        public void FlexCubeHeaterCalibrationSwitchesTheHeaterOnAndRestoresItWhenTheOperatorCancels()
        {
            TESTSET testSet = TestSetOf("FlexCube.testset.xml", "_FlexCubeHeaterCalibration", FlexCubeId, PlugInBuilder.NewFolder());
            answers["UICustomInputBox"] = DialogResult.Cancel;

            RESULT result = Run(testSet);

            Assert.Equal(TESTSTATUS.AbortedbyUser, result.TESTSTATUS);
            Assert.Contains(dialogs, d => d.Contains("Bla Bla"));
            Assert.Contains(dialogs, d => d.StartsWith("UICustomInputBox|"));
            Assert.Equal(new[] { STEPSTATUS.Done, STEPSTATUS.Done }, testSet.Tests[0].PROCEDURE.Take(2).Select(p => p.STEPSTATUS).ToArray());
            Assert.Equal("30", result.NAMEDVALUES.Single(v => v.NAME == "First calibration temperature").NAMEDVALUE_VALUE);
            // The second step switched the heater on; the restore instructions switched it off again.
            Assert.Equal(1, flexCube.HeaterSwitchOns);
            Assert.False(flexCube.HeaterOn);
            Assert.Equal(new[] { 25.0, 25.0 }, flexCube.Temperature);
            Assert.Equal(new string[] { null, null }, flexCube.Calibration);
        }

        [Fact]
        public void FixedLoopLeakTestAbortsAsNotYetImplemented()
        {
            TESTSET testSet = TestSetOf("FlexCube.testset.xml", "_FlexCubeFixedLoopLeak", FlexCubeId, PlugInBuilder.NewFolder());

            RESULT result = Run(testSet);

            Assert.Equal(TESTSTATUS.AbortedbySystem, result.TESTSTATUS);
            Assert.Contains("NOT YET IMPLEMENTED", result.COMMENT);
        }

        private static string SolventFile(string name, int firstValue)
        {
            SolventCompressibility solvent = new SolventCompressibility
            {
                SolventName = name,
                CompressTable = new CompressTable { CompressValue = new[] { firstValue, 110, 120, 130, 140, 150, 160 } },
                ThermalExpansion = new ThermalExpansion { FRO = 1.5f, FDEL = 20, FDR = 30 }
            };
            string file = Path.Combine(PlugInBuilder.NewFolder(), name + ".xml");
            using (StreamWriter writer = new StreamWriter(file))
                new XmlSerializer(typeof(SolventCompressibility)).Serialize(writer, solvent);
            return file;
        }

        [Fact]
        public void SolventToolSetsAChannelToACalibratedSolventAndShowsARefusal()
        {
            TESTSET testSet = TestSetOf("Pumps.testset.xml", "_SolventTool", BinaryPumpId, PlugInBuilder.NewFolder());
            string methanol = SolventFile("Methanol", 100), broken = SolventFile("Broken", 999999);
            object applied = null, refused = null;
            string shownBefore = null, shownAfter = null, refusal = null, firstMessage = null;

            Run(testSet, form =>
            {
                Control ui = FindByTypeName(form, "SolventToolUI");
                Func<string, object[], object> call = (name, args) => ui.GetType().GetMethod(name).Invoke(ui, args);
                shownBefore = (string)call("CurrentSolvent", new object[] { 0 });
                call("AddCalibrationFile", new object[] { 0, methanol });
                applied = call("Apply", new object[] { 0 });
                firstMessage = AllControls(ui).OfType<Label>().Last().Text;
                shownAfter = (string)call("CurrentSolvent", new object[] { 0 });
                call("AddCalibrationFile", new object[] { 1, broken });
                refused = call("Apply", new object[] { 1 });
                refusal = AllControls(ui).OfType<Label>().Last().Text;
            }, "SolventToolUI");

            Assert.Equal("Water", shownBefore);
            Assert.True((bool)applied, firstMessage);
            Assert.Equal("Methanol", shownAfter);
            Assert.Equal(new[] { 100, 110, 120, 130, 140, 150, 160 }, binaryPump.Table('A').Compress);
            Assert.Equal(new[] { 1.5, 20, 30 }, binaryPump.Table('A').ThermalExpansion);
            Assert.Equal(false, refused);
            Assert.StartsWith(new System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Pumps2.Tools.SolventToolRes", typeof(PrepareDialogStandard).Assembly).GetString("MessageSetSolventFailed"), refusal);
            Assert.Equal("Water", binaryPump.Table('B').Name);
        }

        [Fact]
        public void HealthCheckOnAPumpOfAnotherTypeEndsWithItsWrongTypeComment()
        {
            TESTSET testSet = TestSetOf("Pumps.testset.xml", "_HealthCheck", BinaryPumpId, PlugInBuilder.NewFolder());
            // Run on the module chosen, whatever its type.
            testSet.Tests[0].TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES = ".*";

            RESULT result = Run(testSet);

            Assert.Equal(TESTSTATUS.AbortedbySystem, result.TESTSTATUS);
            Assert.Contains("G1312B", result.COMMENT);
        }

        [Theory]
        [InlineData(0.0012, "1.2", TESTSTATUS.Passed)]
        [InlineData(0.005, "5", TESTSTATUS.Failed)]
        public void SystemPressureTestMeasuresTheLeakOfTheSystemClosedByTheBlankNutAgainstItsLimit(double leak, string shown, TESTSTATUS status)
        {
            // The blank nut the operator is asked to insert closes the pump's outlet.
            isoPump.Blocked = true;
            isoPump.LeakFlow = leak;
            TESTSET testSet = TestSetOf("Pumps.testset.xml", "_SystemPressureTest", IsoPumpId, PlugInBuilder.NewFolder());

            RESULT result = Run(testSet);

            Assert.Equal(status, result.TESTSTATUS);
            Assert.Equal(shown, result.NAMEDVALUES.Single(v => v.NAME == "System leak").NAMEDVALUE_VALUE);
            // The operator was asked to prepare the test (insert the blank nut).
            string prepare = new System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.Pumps2.Strings", typeof(PrepareDialogStandard).Assembly).GetString("MessagePreparePressureTest");
            Assert.Contains(dialogs, d => d.StartsWith("MessageDlg|" + prepare + "|"));
        }

        [Fact]
        public void CompactLCSystemPressureTestHoldsTheClosedSystemAtPressureAndMeasuresTheFlowOnTheSignalMonitor()
        {
            // The 1220 pump's own measurement: pressure control against the blank nut, the flow it then delivers is the leak.
            compactPump.Blocked = true;
            compactPump.LeakFlow = 0.0012;
            TESTSET testSet = TestSetOf("Pumps.testset.xml", "_SystemPressureTest1220", CompactPumpId, PlugInBuilder.NewFolder());

            RESULT result = Run(testSet);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Equal(1.2, double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "System leak").NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 6);
            // The pressure control was stopped at the end.
            Assert.Equal(0, compactPump.Flow);
        }

        [Fact]
        public void HighPressureSystemPressureTestKeepsTheClosedSystemAtTheTestPressureAndMeasuresTheFlowOnTheSignalMonitor()
        {
            // The 1290 pump's measurement: it keeps the pressure against the blank nut, the flow it then delivers is the leak.
            highPressurePump.Blocked = true;
            highPressurePump.LeakFlow = 0.0012;
            TESTSET testSet = TestSetOf("Pumps.testset.xml", "_SystemPressureTest1290", HighPressurePumpId, PlugInBuilder.NewFolder());

            RESULT result = Run(testSet);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Equal(1.2, double.Parse(result.NAMEDVALUES.Single(v => v.NAME == "System leak").NAMEDVALUE_VALUE, System.Globalization.CultureInfo.InvariantCulture), 6);
        }

        [Fact]
        public void LeakRateTestMeasuresThePumpsLeakInItsDeliveryAndIntakePhases()
        {
            isoPump.Blocked = true;
            isoPump.LeakFlow = 0.0012;
            TESTSET testSet = TestSetOf("Pumps.testset.xml", "_LeakRateTest", IsoPumpId, PlugInBuilder.NewFolder());

            RESULT result = Run(testSet);

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Equal("1.2", result.NAMEDVALUES.Single(v => v.NAME == "Leak rate delivery phase").NAMEDVALUE_VALUE);
            Assert.Equal("1.2", result.NAMEDVALUES.Single(v => v.NAME == "Leak rate intake phase").NAMEDVALUE_VALUE);
            // The pump's script (its leak measurements between the sync events) was loaded and run to its end.
            Assert.Contains("LKM 27", isoPump.Scripts[7]);
        }

        [Fact]
        public void PrepareDialogOffersThePumpsChannelsAndItsPressureRange()
        {
            ICL_Pump pump = new ICL_Instrument(driver).GetModule<ICL_BaseDevice>(BinaryPumpId) as ICL_Pump;
            using (PrepareDialogStandard dialog = new PrepareDialogStandard())
            {
                dialog.SetChannels(pump);
                dialog.SetSelectionRule(SelectionRule.CHANNEL_SINGLE);
                dialog.SetPressureRange(200, 400);
                dialog.Show();
                Application.DoEvents();

                Assert.Equal(pump.Channels.Count, dialog.Channels.Length);
                Assert.Equal(200, dialog.TestPressure);
            }
        }

        [Fact]
        public void PrepPumpPrepareDialogOffersTheChannelsOfTheSelectedHeads()
        {
            ICL_Pump pump = new ICL_Instrument(driver).GetModule<ICL_BaseDevice>(PrepPumpId) as ICL_Pump;
            Assert.IsType<ICL_Pump_Cetus>(pump);
            UIThread.Run(() =>
            {
                using (var dialog = new PrepPumpPrepareDlg(pump, PrepHeadSelection.SelectionRule.AllPossible, true, true, "Select the heads"))
                {
                    dialog.Show();
                    // all heads of both channels, and the pump's four solvent channels (A1, A2, B1, B2)
                    Assert.Equal(ICL_Pump_Cetus.Heads.All, dialog.SelectedHeads);
                    Assert.Equal(4, dialog.Channels.Length);

                    foreach (string name in new[] { "cb_BL", "cb_BR" })
                        ((CheckBox)AllControls(dialog).Single(c => c.Name == name)).Checked = false;
                    Assert.Equal(ICL_Pump_Cetus.Heads.AHeads, dialog.SelectedHeads);
                    Assert.Equal(2, dialog.Channels.Length);
                }
            });
        }
    }
}
