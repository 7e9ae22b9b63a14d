/*
 * Drives the universal tool screens through the test-set host against the modules of StandIn and
 * its driver. ShippedTestSet loads the shipped test set from Bin and roots its relative library
 * paths there. It adds a result log that writes into this instance's folder, applies an optional
 * edit, then saves and deserializes the set. Open runs a test set with one test number selected
 * and hands that test's screen to a callback, which works the controls as an operator would and
 * captures values. The assertions run after the host returns, on those captured values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen.CustomControls;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.LC;
using InstrDiag.Tests.Modules;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.UniversalTools
{
    /// <summary>
    /// The universal tools (part 018) as the test-set engine creates them from their shipped test
    /// set, against the modules of the LC module stand-in (pump G1311C, sampler, detector G1315D).
    /// </summary>
    public class UniversalToolsTests : ModulePlugInKit
    {
        /// <summary>
        /// Module identifiers are the type and serial joined by a colon. Select and the run calls
        /// match rows and modules by this form.
        /// </summary>
        private const string PumpId = "G1311C:DEAAB00001";

        /// <summary>
        /// xUnit creates a new instance for each test, so each test saves its test set and result
        /// logs in a folder of its own.
        /// </summary>
        private readonly string folder = PlugInBuilder.NewFolder();

        public UniversalToolsTests()
        {
            // connected before the test-set host starts, as the program's instrument is
            Assert.NotEmpty(Driver.Modules);
        }

        /// <summary>The shipped test set, its library taken from the test folder; change may edit it first.</summary>
        private TESTSET ShippedTestSet(Action<XDocument> change = null)
        {
            // Relative LIBNAME values are joined to Bin, so the host finds the libraries whatever
            // the working directory is. Rooted paths are left as they are.
            XDocument doc = XDocument.Load(Path.Combine(Bin, "UniversalTools.testset.xml"));
            foreach (XElement lib in doc.Descendants("LIBNAME").Where(l => !Path.IsPathRooted(l.Value)))
                lib.Value = Path.Combine(Bin, lib.Value);
            // Inserted as the root's first child. The run's result log is written into folder,
            // under the fixed name Run with extension lrs.
            doc.Root.AddFirst(new XElement("RESULT_LOG_CONFIGURATION",
                new XElement("RESULT_LOG_PATH", folder),
                new XElement("RESULT_LOG_FILENAME", new XElement("FIXEDSTRING", "Run")),
                new XElement("RESULT_LOG_EXTENSION", "lrs"),
                new XElement("RESULT_LOG_SAVEMODE", "RESULT_SAVEMODE_RUN")));
            // The edit runs after the paths are rooted, so a LIBNAME it sets to a full path stays
            // as given.
            change?.Invoke(doc);
            string file = Path.Combine(folder, "UniversalTools.xml");
            doc.Save(file);
            // The edited document goes to disk first because the deserializer is given a file
            // path.
            return TESTSET.DeSerializeTestsetXML(file);
        }

        private static XElement Test(XDocument doc, string id)
        {
            // Single throws if no TEST has the ID, or if more than one does.
            return doc.Descendants("TEST").Single(t => (string)t.Attribute("ID") == id);
        }

        /// <summary>Selects the test of this number in the test-set host, as the operator does, and hands its screen to whileShown.</summary>
        private void Open(TESTSET testSet, int number, string screen, Action<Form, Control> whileShown)
        {
            // The screen passed on is the first control in the form whose type name matches. The
            // callback runs while the host's form is shown.
            Run(testSet, toolScreen: screen, toolNumber: number, whileShown: form => whileShown(form, FindByTypeName(form, screen)));
        }

        private static Button ButtonOf(Control ui, string text)
        {
            // Takes the first visible button with that caption, so hidden buttons with the same
            // text are skipped.
            return AllControls(ui).OfType<Button>().First(b => b.Text == text && b.Visible);
        }

        private static void Select(Control ui, string moduleId)
        {
            DataGridView grid = AllControls(ui).OfType<DataGridView>().First();
            // Selection is cleared first, so only the row for moduleId stays selected. The grid's
            // first row may be selected by default.
            grid.ClearSelection();
            // Each row's Tag holds its LC1100Module. First throws if no row has the identifier.
            grid.Rows.Cast<DataGridViewRow>().First(r => ((LC1100Module)r.Tag).ModuleUniqueIdentifier == moduleId).Selected = true;
        }

        [Fact]
        public void SelectorListsTheTestsForTheSelectedModuleAndStartsOne()
        {
            // The selector's test is the sample pump test, for pumps only.
            string lib = PlugInBuilder.Build(folder, "LcSample.dll", LCTestRunTests.LcTests);
            // Test _6 now runs PumpPressureTest from the freshly built library and supports only
            // G1311. The selector should therefore list it for the pump but not for the detector.
            TESTSET testSet = ShippedTestSet(doc =>
            {
                XElement test = Test(doc, "_6");
                test.Element("LIB").Element("LIBNAME").Value = lib;
                test.Element("LIB").Element("OBJECTNAME").Value = "PumpPressureTest";
                test.Element("TEST_SPECIFIC").Element("GENERAL").Element("SUPPORTED_MODULES").Value = "G1311";
            });
            List<string> forDetector = null, forPump = null;

            // Test number 2 opens the tool selector.
            Open(testSet, 2, "SelectPluginUI", (form, ui) =>
            {
                ListView tests = AllControls(ui).OfType<ListView>().Single();
                Select(ui, "G1315D:DEAAD00003");
                forDetector = tests.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                Select(ui, PumpId);
                // For the pump the test's name is read from the second column, SubItems[1].
                forPump = tests.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToList();
                tests.Items[0].Selected = true;
                // The start button is the first button whose caption is not "?".
                AllControls(ui).OfType<Button>().First(b => b.Text != "?").PerformClick();
                // Polls for up to 60 until the started test's newest result has Passed. The result
                // array is null or empty until the run ends.
                TestSetRunTests.WaitFor(() => testSet.Tests[5].RESULTS != null && testSet.Tests[5].RESULTS.Length > 0 && testSet.Tests[5].RESULTS.Last().TESTSTATUS == TESTSTATUS.Passed, 60);
            });

            Assert.Empty(forDetector);
            Assert.Equal(new[] { "Module information" }, forPump);
            // A flow of 1.5 afterwards shows that the library's test ran against the pump's
            // module.
            Assert.Equal(1.5, StandIn.Module<PumpModule>().Flow);
        }

        [Fact]
        public void SelectorShowsTheLatestResultOfATestRunAgainOnTheModule()
        {
            TESTSET testSet = ShippedTestSet();
            string shown = null;

            Open(testSet, 2, "SelectPluginUI", (form, ui) =>
            {
                // module information failed on the pump earlier; the operator runs it again
                testSet.Tests[5].RESULTS = new[] { new RESULT { TESTSTATUS = TESTSTATUS.Failed, CONFIGURATION_UNDER_TEST = PumpId } };
                ListView tests = AllControls(ui).OfType<ListView>().Single();
                Select(ui, PumpId);
                tests.Items[0].Selected = true;
                AllControls(ui).OfType<Button>().First(b => b.Text != "?").PerformClick();
                TestSetRunTests.WaitFor(() => testSet.Tests[5].RESULTS.Length == 2 && testSet.Tests[5].RESULTS[1]?.TESTSTATUS == TESTSTATUS.Passed, 60);
                // back on the selector, which lists the test again with its last result
                TestSetRunTests.WaitFor(() => { Select(ui, PumpId); return tests.Items.Count == 1 && tests.Items[0].SubItems[2].Text != ""; }, 30);
                shown = tests.Items[0].SubItems[2].Text;
            });

            // The newer Passed result is shown, not the seeded Failed one.
            Assert.Equal("Passed", shown);
        }

        [Fact]
        public void ModuleInformationReadsTheModulesRevisionAndOptions()
        {
            // Set before the run, so the test reads this firmware back from the module. Contains
            // allows the reported value to carry more text than the version.
            StandIn.Module<PumpModule>().Firmware = "A.06.50";

            // This overload runs test _6 of the shipped set on the pump and returns its RESULT.
            RESULT result = Run(TestSetOf("UniversalTools.testset.xml", "_6", PumpId));

            Assert.Equal(TESTSTATUS.Passed, result.TESTSTATUS);
            Assert.Contains("A.06.50", Value(result, "Firmware revision"));
            Assert.Equal(StandIn.Module<PumpModule>().Options, Value(result, "Product options"));
        }

        [Fact]
        public void GuidedDiagnosisWalksFromTheSymptomThroughItsActionsAndShowsThePump()
        {
            string firstQuestion = null, secondQuestion = null, history = null, flow = null;
            bool okEnabled = true;

            // Test number 5 opens the guided diagnosis screen.
            Open(ShippedTestSet(), 5, "GuidedDiagnosticUI", (form, ui) =>
            {
                TextBox[] texts = AllControls(ui).OfType<TextBox>().ToArray();
                // The question box is the one multiline text box without scroll bars. The history
                // box has a vertical scroll bar. Single throws if either one is missing or appears
                // twice.
                TextBox question = texts.Single(t => t.Multiline && t.ScrollBars == ScrollBars.None);
                firstQuestion = question.Text;
                // Answers are buttons captioned with the answer text. Each click moves to the next
                // question and adds the answer to the history as "n. question >>> answer".
                ButtonOf(ui, "Bubbles seen").PerformClick();
                secondQuestion = question.Text;
                history = texts.Single(t => t.ScrollBars == ScrollBars.Vertical).Text;
                ButtonOf(ui, "Ripple still high").PerformClick();
                // After the second answer the Done button is expected to be disabled.
                okEnabled = ButtonOf(ui, "Done").Enabled;
                // Picks the group box whose first flow panel holds exactly five text boxes and
                // reads the fifth. That value must equal the pump's flow formatted with the
                // invariant culture.
                flow = AllControls(ui).OfType<GroupBox>().Select(g => g.Controls.OfType<FlowLayoutPanel>().First().Controls.OfType<TextBox>().ToArray()).Single(t => t.Length == 5)[4].Text;
            });

            Assert.StartsWith("Look at the solvent lines", firstQuestion);
            Assert.StartsWith("Purge the pump", secondQuestion);
            Assert.Contains("1. Look at the solvent lines while the pump runs. Are there air bubbles? >>> Bubbles seen", history);
            Assert.False(okEnabled);
            Assert.Equal(StandIn.Module<PumpModule>().Flow.ToString(System.Globalization.CultureInfo.InvariantCulture), flow);
        }

        [Fact]
        public void StartScreenRefusesAWrongPasswordForAProtectedMode()
        {
            // Adds a VALUES element with a Mode value to start test _1, right after its AUTOMATION
            // element. With it, the start screen's tiles stay locked until a password is accepted.
            TESTSET testSet = ShippedTestSet(doc => Test(doc, "_1").Element("AUTOMATION").AddAfterSelf(
                new XElement("VALUES", new XElement("VALUE", new XElement("NAME", "Mode"), new XElement("VALUEVAL", "123abc")))));
            bool lockedBefore = false, lockedAfter = false;
            string message = null;

            Open(testSet, 1, "StartupUI", (form, ui) =>
            {
                Button[] tiles = AllControls(ui).OfType<Button>().Where(b => b.Name.StartsWith("btnAction") && b.Visible).ToArray();
                // The screen must show exactly four action tiles, all disabled, before any
                // password is entered.
                lockedBefore = tiles.Length == 4 && tiles.All(b => !b.Enabled);
                AllControls(ui).OfType<TextBox>().Single(t => t.Name == "txtPassword").Text = "wrong";
                AllControls(ui).OfType<Button>().Single(b => b.Name == "btnPassword").PerformClick();
                message = AllControls(ui).OfType<Label>().Single(l => l.Name == "lblPassword").Text;
                // The same tile array is checked again after the wrong password; no tile may have
                // been enabled.
                lockedAfter = tiles.All(b => !b.Enabled);
            });

            Assert.True(lockedBefore);
            // The expected text comes from the tools' own resource strings, looked up through a
            // resource manager for the same assembly, so both sides resolve StartupPasswordWrong
            // the same way.
            Assert.Equal(new System.Resources.ResourceManager("Agilent.LabDeviceToolkit.LC.UniversalTools.Strings", typeof(Agilent.LabDeviceToolkit.LC.UniversalTools.Startup).Assembly).GetString("StartupPasswordWrong"), message);
            Assert.True(lockedAfter);
        }

        [Fact]
        public void StartScreenTileOpensTheToolSelector()
        {
            Open(ShippedTestSet(), 1, "StartupUI", (form, ui) =>
            {
                Button tools = AllControls(ui).OfType<Button>().Single(b => b.Name == "btnAction2");
                // Without the Mode value added in the previous test, this tile is expected to be
                // enabled straight away.
                Assert.True(tools.Enabled);
                tools.PerformClick();
                // Clicking the tile shows the selector inside the same form. This polls for up to
                // 30 until a visible SelectPluginUI exists, then takes that one.
                TestSetRunTests.WaitFor(() => AllControls(form).Any(c => c.GetType().Name == "SelectPluginUI" && c.Visible), 30);
                Control selector = AllControls(form).First(c => c.GetType().Name == "SelectPluginUI" && c.Visible);
                Select(selector, PumpId);
                // The pump's tests are expected in exactly this order, read from the name column.
                Assert.Equal(new[] { "Diagnostic buffers", "Board check and change", "Clustering" },
                    AllControls(selector).OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
            });
        }

        [Fact]
        public void DiagnosticBuffersReadTheModulesLists()
        {
            string text = null;

            Open(ShippedTestSet(), 7, "DiagBuffersUI", (form, ui) =>
            {
                // The buffers are read right after the click. The single text box must then hold
                // the pump's serial and the FLOW entry.
                AllControls(ui).OfType<Button>().Single(b => b.Name == "btnReadBuffers").PerformClick();
                text = AllControls(ui).OfType<TextBox>().Single().Text;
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
                // Selecting the detector row splits "G1315D:DEAAD00003" into its type and serial:
                // "G1315D" goes to txtType and "DEAAD00003" to txtSerial.
                Select(ui, "G1315D:DEAAD00003");
                type = AllControls(ui).OfType<TextBox>().Single(t => t.Name == "txtType").Text;
                serial = AllControls(ui).OfType<TextBox>().Single(t => t.Name == "txtSerial").Text;
            });

            Assert.Equal("G1315D", type);
            Assert.Equal("DEAAD00003", serial);
        }

        [Fact]
        public void ClusteringToolListsTheModules()
        {
            List<string> nodes = null;

            Run(TestSetOf("UniversalTools.testset.xml", "_9", PumpId), toolScreen: "LCClusteringToolUI", whileShown: form =>
            {
                Control ui = FindByTypeName(form, "LCClusteringToolUI");
                TreeView tree = AllControls(ui).OfType<TreeView>().Single();
                TestSetRunTests.WaitFor(() => tree.Nodes.Count > 0, 30);
                // A node's text spans several lines. Its trimmed first line is the module
                // identifier, which is compared in order with the driver's module list.
                nodes = tree.Nodes.Cast<TreeNode>().Select(n => n.Text.Split('\n')[0].Trim()).ToList();
            });

            Assert.Equal(Driver.Modules.Select(m => m.ModuleUniqueIdentifier), nodes);
        }

        [Fact]
        public void ClusteringToolDrawsEachNodesThreeLinesWithItsServersBelow()
        {
            // a column compartment the pump serves, in the stack before the program reads it
            StandIn.Modules.Add(new ColumnCompartmentModule(StandIn, "G1316C", "DEAAD00004"));
            // The compartment is added after the driver connected, so the driver reconnects to
            // read the module list again, now including G1316C.
            Driver.Connection.Disconnect();
            Assert.True(Driver.Connection.Connect());
            // Sets the compartment service's PLP setting to the pump's identifier, so the tree
            // should show the pump beneath the compartment.
            new Agilent.LabDeviceToolkit.LC.DeviceRemoteService.LCRemoteService(Driver, Driver.Modules.Single(m => m.ModuleType == "G1316C")).SetConfiguration("PLP", PumpId);
            var drawn = new Dictionary<string, int>();
            List<string> servers = null;

            Run(TestSetOf("UniversalTools.testset.xml", "_9", PumpId), toolScreen: "LCClusteringToolUI", whileShown: form =>
            {
                TreeView tree = AllControls(FindByTypeName(form, "LCClusteringToolUI")).OfType<TreeView>().Single();
                TestSetRunTests.WaitFor(() => tree.Nodes.Count > 0, 30);
                // For each node text this records the row height minus the measured height of the
                // text. A negative value would mean the three lines do not fit in the row. A later
                // draw of the same text overwrites the earlier entry.
                tree.DrawNode += (s, e) => drawn[e.Node.Text] = e.Bounds.Height - TextRenderer.MeasureText(e.Node.Text, tree.Font).Height;
                // Each top-level node is followed by its children (Prepend puts the parent first).
                // Scrolling every node to the top and refreshing makes every row, children
                // included, raise DrawNode.
                foreach (TreeNode node in tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Prepend(n)))
                {
                    tree.TopNode = node;
                    tree.Refresh();
                }
                servers = tree.Nodes.Cast<TreeNode>().Single(n => n.Text.StartsWith("G1316C")).Nodes.Cast<TreeNode>().Select(n => n.Text.Split('\n')[0].Trim()).ToList();
            });

            // every module and the compartment's server, each in a row that holds its identifier, name and status
            Assert.Equal(new[] { PumpId }, servers);
            // Distinct is needed because the pump's identifier is drawn twice: once as a module
            // and once as the compartment's server.
            Assert.Equal(Driver.Modules.Select(m => m.ModuleUniqueIdentifier).OrderBy(id => id), drawn.Keys.Select(text => text.Split('\n')[0].Trim()).Distinct().OrderBy(id => id));
            Assert.All(drawn, row => Assert.True(row.Value >= 0, row.Key));
            // The second line of every drawn row, holding the name, must not be empty.
            Assert.All(drawn.Keys, text => Assert.NotEmpty(text.Split('\n')[1].Trim()));
        }

        [Fact]
        public void LicenceControlListsTheModulesLicencesAndFindsNoDongleWhereTheModuleRefusesTheQueries()
        {
            // firmware 7.25 asks for dongles and trials (the stand-in refuses both); the detector's 6.42 asks for none
            StandIn.Module<PumpModule>().Firmware = "B.07.25";
            StandIn.Module<PumpModule>().Options = "AB8,HDR,2DLC";
            // A second driver is connected to the same address, so the licence control works on
            // its own connection. It is disconnected in finally even if the UI run throws.
            var reconnected = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = Driver.Connection.Address } };
            Assert.True(reconnected.Connection.Connect());
            var shown = new Dictionary<string, string[]>();
            try
            {
                UIThread.Run(() =>
                {
                    // Each module except G1329B gets a fresh form and control, and both are
                    // disposed after its values are read.
                    foreach (LC1100Module module in reconnected.Modules.Where(m => m.ModuleType != "G1329B"))
                        using (var form = new Form())
                        using (var control = new LicenseDongleInfoControl())
                        {
                            form.Controls.Add(control);
                            form.Show();
                            control.Instrument = reconnected;
                            control.Item = module;
                            // For each module this records the text of the two labels and, for the
                            // refresh button, its Enabled value as "True" or "False".
                            shown[module.ModuleType] = new[] { "lblConnectedDongleInfo", "lblInstalledLicenses", "btnRefresh" }
                                .Select(name => AllControls(control).Single(c => c.Name == name)).Select(c => c is Button ? c.Enabled.ToString() : c.Text).ToArray();
                        }
                });
            }
            finally
            {
                reconnected.Connection.Disconnect();
            }

            // The pump's options "AB8,HDR,2DLC" are expected to show as "HDR, 2D-LC", with AB8 not
            // listed as a licence.
            Assert.Equal(new[] { "No dongle connected", "HDR, 2D-LC", "True" }, shown["G1311C"]);
            // The detector's older firmware gives the firmware notice, no installed licences and a
            // disabled refresh button.
            Assert.Equal(new[] { "Needs module firmware 7.20 or later", "None installed", "False" }, shown["G1315D"]);
        }
    }
}
