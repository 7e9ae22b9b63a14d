using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen.CustomControls;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.LC;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.UniversalTools
{
    /// <summary>
    /// The universal tools (part 018) as the test-set engine creates them from their shipped test
    /// set, against the modules of the LC module stand-in (pump G1311C, sampler, detector G1315D).
    /// </summary>
    public class UniversalToolsTests : IDisposable
    {
        private const string PumpId = "G1311C:DEAAB00001";
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        private readonly IxteVexDevDrv driver;
        private readonly string folder = PlugInBuilder.NewFolder();

        public UniversalToolsTests()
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

        /// <summary>The shipped test set, its library taken from the test folder; change may edit it first.</summary>
        private TESTSET ShippedTestSet(Action<XDocument> change = null)
        {
            XDocument doc = XDocument.Load(Path.Combine(Bin, "UniversalTools.testset.xml"));
            foreach (XElement lib in doc.Descendants("LIBNAME").Where(l => !Path.IsPathRooted(l.Value)))
                lib.Value = Path.Combine(Bin, lib.Value);
            doc.Root.AddFirst(new XElement("RESULT_LOG_CONFIGURATION",
                new XElement("RESULT_LOG_PATH", folder),
                new XElement("RESULT_LOG_FILENAME", new XElement("FIXEDSTRING", "Run")),
                new XElement("RESULT_LOG_EXTENSION", "lrs"),
                new XElement("RESULT_LOG_SAVEMODE", "RESULT_SAVEMODE_RUN")));
            change?.Invoke(doc);
            string file = Path.Combine(folder, "UniversalTools.xml");
            doc.Save(file);
            return TESTSET.DeSerializeTestsetXML(file);
        }

        private static XElement Test(XDocument doc, string id)
        {
            return doc.Descendants("TEST").Single(t => (string)t.Attribute("ID") == id);
        }

        /// <summary>
        /// Opens the test-set host on the stand-in, opens the test of the ID as the operator does
        /// (selects it in the tree) and, once its screen of that type shows, hands the window to whileShown.
        /// </summary>
        private void Open(TESTSET testSet, int id, string screen, Action<Form, Control> whileShown)
        {
            Globals.gAppConf = new AppConfiguration();
            INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = driver.Connection.Address };
            LabDeviceMgr devices = new LabDeviceMgr(folder);
            devices.AddLabDevice(driver, new[] { lc });
            using (var form = new Form { Width = 1000, Height = 700 })
            using (var app = new UIApplication { Dock = DockStyle.Fill })
            {
                bool answering = true;
                new System.Threading.Thread(() => { while (answering) { AnswerDialogs(form); System.Threading.Thread.Sleep(100); } }) { IsBackground = true }.Start();
                form.Controls.Add(app);
                form.Show();
                bool initDone = false;
                app.InitDone += (s, e) => initDone = true;
                app.InitApplication(testSet, new[] { lc }, new object[] { devices });
                TestSetRunTests.WaitFor(() => initDone, 30);
                TreeView tree = All(form).OfType<TreeView>().First();
                TreeNode node = AllNodes(tree.Nodes).First(n => n.Tag is int && (int)n.Tag == id);
                tree.SelectedNode = null;
                tree.SelectedNode = node;
                try
                {
                    TestSetRunTests.WaitFor(() => All(form).Any(c => c.GetType().Name == screen && c.Visible), 30);
                    whileShown(form, All(form).First(c => c.GetType().Name == screen && c.Visible));
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message + " Dialogs: " + string.Join(" / ", dialogs) + " Shown: " + string.Join(",", All(form).Where(c => c.Visible).Select(c => c.GetType().Name).Distinct()), e);
                }
                finally
                {
                    answering = false;
                }
                app.ExitApplication();
            }
        }

        /// <summary>The texts of the dialogs that opened (each is closed at once).</summary>
        private readonly List<string> dialogs = new List<string>();

        private void AnswerDialogs(Form main)
        {
            Form[] open;
            try { open = Application.OpenForms.Cast<Form>().ToArray(); } catch (InvalidOperationException) { return; }
            foreach (Form dialog in open.Where(f => f != main && f.Visible && f.IsHandleCreated))
            {
                lock (dialogs)
                {
                    if (dialogs.Contains(dialog.GetHashCode() + "|" + dialog.Text))
                        continue;
                    dialogs.Add(dialog.GetHashCode() + "|" + dialog.Text);
                    object boxText = dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(dialog);
                    dialogs.Add(string.Join("|", All(dialog).Select(c => c.Text)) + "|" + boxText);
                }
                dialog.BeginInvoke(new MethodInvoker(() => { dialog.DialogResult = DialogResult.OK; dialog.Close(); }));
            }
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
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

        private static Button ButtonOf(Control ui, string text)
        {
            return All(ui).OfType<Button>().First(b => b.Text == text && b.Visible);
        }

        private static void Select(Control ui, string moduleId)
        {
            DataGridView grid = All(ui).OfType<DataGridView>().First();
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().First(r => ((LC1100Module)r.Tag).ModuleUniqueIdentifier == moduleId).Selected = true;
        }

        [Fact]
        public void SelectorListsTheTestsForTheSelectedModuleAndStartsOne()
        {
            // The selector's test is the sample pump test, for pumps only.
            string lib = PlugInBuilder.Build(folder, "LcSample.dll", LCTestRunTests.LcTests);
            TESTSET testSet = ShippedTestSet(doc =>
            {
                XElement test = Test(doc, "_6");
                test.Element("LIB").Element("LIBNAME").Value = lib;
                test.Element("LIB").Element("OBJECTNAME").Value = "PumpPressureTest";
                test.Element("TEST_SPECIFIC").Element("GENERAL").Element("SUPPORTED_MODULES").Value = "G1311";
            });
            List<string> forDetector = null, forPump = null;

            Open(testSet, 2, "SelectPluginUI", (form, ui) =>
            {
                ListView tests = All(ui).OfType<ListView>().Single();
                Select(ui, "G1315D:DEAAD00003");
                forDetector = tests.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                Select(ui, PumpId);
                forPump = tests.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToList();
                tests.Items[0].Selected = true;
                All(ui).OfType<Button>().First(b => b.Text != "?").PerformClick();
                TestSetRunTests.WaitFor(() => testSet.Tests[5].RESULTS != null && testSet.Tests[5].RESULTS.Length > 0 && testSet.Tests[5].RESULTS.Last().TESTSTATUS == TESTSTATUS.Passed, 60);
            });

            Assert.Empty(forDetector);
            Assert.Equal(new[] { "Module information" }, forPump);
            Assert.Equal(1.5, standIn.Module<PumpModule>().Flow);
        }

        [Fact]
        public void ModuleInformationReadsTheModulesRevisionAndOptions()
        {
            TESTSET testSet = ShippedTestSet(doc =>
            {
                XElement test = Test(doc, "_6");
                test.SetAttributeValue("ID", "_1");
                doc.Descendants("TEST").Where(t => t != test).Remove();
                test.Element("TEST_SPECIFIC").Element("GENERAL").AddFirst(new XElement("MODULE_UID", PumpId));
            });
            standIn.Module<PumpModule>().Firmware = "A.06.50";

            RESULT result = LCTestRunTests.Run(testSet, driver, folder);

            Assert.Equal(TESTSTATUS.Done, result.TESTSTATUS);
            Assert.Contains("A.06.50", result.NAMEDVALUES.Single(v => v.NAME == "Firmware revision").NAMEDVALUE_VALUE);
            Assert.Equal(standIn.Module<PumpModule>().Options, result.NAMEDVALUES.Single(v => v.NAME == "Product options").NAMEDVALUE_VALUE);
        }

        [Fact]
        public void GuidedDiagnosisWalksFromTheSymptomThroughItsActionsAndShowsThePump()
        {
            string firstQuestion = null, secondQuestion = null, history = null, flow = null;
            bool okEnabled = true;

            Open(ShippedTestSet(), 5, "GuidedDiagnosticUI", (form, ui) =>
            {
                TextBox[] texts = All(ui).OfType<TextBox>().ToArray();
                TextBox question = texts.Single(t => t.Multiline && t.ScrollBars == ScrollBars.None);
                firstQuestion = question.Text;
                ButtonOf(ui, "Bubbles seen").PerformClick();
                secondQuestion = question.Text;
                history = texts.Single(t => t.ScrollBars == ScrollBars.Vertical).Text;
                ButtonOf(ui, "Ripple still high").PerformClick();
                okEnabled = ButtonOf(ui, "Done").Enabled;
                flow = All(ui).OfType<GroupBox>().Select(g => g.Controls.OfType<FlowLayoutPanel>().First().Controls.OfType<TextBox>().ToArray()).Single(t => t.Length == 5)[4].Text;
            });

            Assert.StartsWith("Look at the solvent lines", firstQuestion);
            Assert.StartsWith("Purge the pump", secondQuestion);
            Assert.Contains("1. Look at the solvent lines while the pump runs. Are there air bubbles? >>> Bubbles seen", history);
            Assert.False(okEnabled);
            Assert.Equal(standIn.Module<PumpModule>().Flow.ToString(System.Globalization.CultureInfo.InvariantCulture), flow);
        }

        [Fact]
        public void StartScreenRefusesAWrongPasswordForAProtectedMode()
        {
            TESTSET testSet = ShippedTestSet(doc => Test(doc, "_1").Element("AUTOMATION").AddAfterSelf(
                new XElement("VALUES", new XElement("VALUE", new XElement("NAME", "Mode"), new XElement("VALUEVAL", "123abc")))));
            bool lockedBefore = false, lockedAfter = false;
            string message = null;

            Open(testSet, 1, "StartupUI", (form, ui) =>
            {
                Button[] tiles = All(ui).OfType<Button>().Where(b => b.Name.StartsWith("btnAction") && b.Visible).ToArray();
                lockedBefore = tiles.Length == 4 && tiles.All(b => !b.Enabled);
                All(ui).OfType<TextBox>().Single(t => t.Name == "txtPassword").Text = "wrong";
                All(ui).OfType<Button>().Single(b => b.Name == "btnPassword").PerformClick();
                message = All(ui).OfType<Label>().Single(l => l.Name == "lblPassword").Text;
                lockedAfter = tiles.All(b => !b.Enabled);
            });

            Assert.True(lockedBefore);
            Assert.Equal(new System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.UniversalTools.Strings", typeof(Agilent.LabDeviceToolkit.LC.UniversalTools.Startup).Assembly).GetString("StartupPasswordWrong"), message);
            Assert.True(lockedAfter);
        }

        [Fact]
        public void StartScreenTileOpensTheToolSelector()
        {
            Open(ShippedTestSet(), 1, "StartupUI", (form, ui) =>
            {
                Button tools = All(ui).OfType<Button>().Single(b => b.Name == "btnAction2");
                Assert.True(tools.Enabled);
                tools.PerformClick();
                TestSetRunTests.WaitFor(() => All(form).Any(c => c.GetType().Name == "SelectPluginUI" && c.Visible), 30);
                Control selector = All(form).First(c => c.GetType().Name == "SelectPluginUI" && c.Visible);
                Select(selector, PumpId);
                Assert.Equal(new[] { "Diagnostic buffers", "Board check and change", "Clustering" },
                    All(selector).OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            });
        }

        [Fact]
        public void DiagnosticBuffersReadTheModulesLists()
        {
            string text = null;

            Open(ShippedTestSet(), 7, "DiagBuffersUI", (form, ui) =>
            {
                All(ui).OfType<Button>().Single(b => b.Name == "btnReadBuffers").PerformClick();
                text = All(ui).OfType<TextBox>().Single().Text;
            });

            Assert.Contains("DEAAB00001", text);
            Assert.Contains("FLOW", text);
        }

        [Fact]
        public void BoardCheckShowsTheSelectedModulesTypeAndSerial()
        {
            string type = null, serial = null;

            Open(ShippedTestSet(), 8, "BoardCheckAndChangeUI", (form, ui) =>
            {
                Select(ui, "G1315D:DEAAD00003");
                type = All(ui).OfType<TextBox>().Single(t => t.Name == "txtType").Text;
                serial = All(ui).OfType<TextBox>().Single(t => t.Name == "txtSerial").Text;
            });

            Assert.Equal("G1315D", type);
            Assert.Equal("DEAAD00003", serial);
        }

        [Fact]
        public void ClusteringToolListsTheModules()
        {
            List<string> nodes = null;

            Open(ShippedTestSet(doc => Test(doc, "_9").Element("TEST_SPECIFIC").Element("GENERAL").AddFirst(new XElement("MODULE_UID", PumpId))), 9, "LCClusteringToolUI", (form, ui) =>
            {
                TreeView tree = All(ui).OfType<TreeView>().Single();
                TestSetRunTests.WaitFor(() => tree.Nodes.Count > 0, 30);
                nodes = tree.Nodes.Cast<TreeNode>().Select(n => n.Text.Split('\n')[0].Trim()).ToList();
            });

            Assert.Equal(driver.Modules.Select(m => m.ModuleUniqueIdentifier), nodes);
        }

        [Fact]
        public void LicenceControlListsTheModulesLicencesAndFindsNoDongleWhereTheModuleRefusesTheQueries()
        {
            // firmware 7.25 asks for dongles and trials (the stand-in refuses both); the detector's 6.42 asks for none
            standIn.Module<PumpModule>().Firmware = "B.07.25";
            standIn.Module<PumpModule>().Options = "AB8,HDR,2DLC";
            var reconnected = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + standIn.Port } };
            Assert.True(reconnected.Connection.Connect());
            var shown = new Dictionary<string, string[]>();
            try
            {
                UIThread.Run(() =>
                {
                    foreach (LC1100Module module in reconnected.Modules.Where(m => m.ModuleType != "G1329B"))
                        using (var form = new Form())
                        using (var control = new LicenseDongleInfoControl())
                        {
                            form.Controls.Add(control);
                            form.Show();
                            control.Instrument = reconnected;
                            control.Item = module;
                            shown[module.ModuleType] = new[] { "lblConnectedDongleInfo", "lblInstalledLicenses", "btnRefresh" }
                                .Select(name => All(control).Single(c => c.Name == name)).Select(c => c is Button ? c.Enabled.ToString() : c.Text).ToArray();
                        }
                });
            }
            finally
            {
                reconnected.Connection.Disconnect();
            }

            Assert.Equal(new[] { "No dongle connected", "HDR, 2D-LC", "True" }, shown["G1311C"]);
            Assert.Equal(new[] { "Needs module firmware 7.20 or later", "None installed", "False" }, shown["G1315D"]);
        }
    }
}
