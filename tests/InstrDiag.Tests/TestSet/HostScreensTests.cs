/*
 * Drives the host's WinForms screens against real files in fresh temporary folders: the
 * configuration screen, the runner's log grid and the result-log viewer. Each test writes a
 * test-set XML with the helpers in TestSetRunTests, compiling the sample test plug-in with
 * PlugInBuilder where tests must run. It then docks the control in a visible form so layout and
 * binding take place, pumps messages, and finds child controls through ShellKit. Some tests set
 * the static Globals.gAppConf or Globals.gApplicationPath before creating a screen, so that state
 * is shared by every test in the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Shell;
using Xunit;

namespace InstrDiag.Tests.TestSet
{
    public class HostScreensTests
    {
        /// <summary>
        /// Flattens a tree depth-first in pre-order by recursing into each node's children: a root
        /// A holding B and C yields A, B, C. The iterator is lazy, so the collections are read only
        /// as the caller enumerates.
        /// </summary>
        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        /// <summary>
        /// Runs twice: once with TestsDirectory as the relative "tests", which must resolve under
        /// the application folder, and once as an unrelated absolute folder.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ConfigurationScreenListsTheTestSetsAndHandsOnTheChosenOneAfterSchemaValidation(bool absoluteTestsFolder)
        {
            UIThread.Run(() =>
            {
                string app = PlugInBuilder.NewFolder();
                string tests = absoluteTestsFolder ? PlugInBuilder.NewFolder() : Path.Combine(app, "tests");
                Directory.CreateDirectory(tests);
                string lib = PlugInBuilder.Build(tests, "SampleTests.dll", TestSetRunTests.SampleTests);
                File.WriteAllText(Path.Combine(tests, "Sample.xml"), TestSetRunTests.TestSetXml(lib, app));
                // One instrument, marked SELECTED, gives the instrument grid a row that the test
                // can select before starting.
                File.WriteAllText(Path.Combine(app, "LDT_Config.xml"), @"<?xml version=""1.0""?>
<LDT_CONFIG><INSTRUMENTS><INSTRUMENT>
  <INSTRUMENT_NAME>LC1</INSTRUMENT_NAME><INSTRUMENT_TYPE>IxteVex</INSTRUMENT_TYPE>
  <INSTRUMENT_PROTOCOL>NETLICOP</INSTRUMENT_PROTOCOL><CONNECTION_STRING>127.0.0.1</CONNECTION_STRING><INSTRUMENT_GROUP>Lab</INSTRUMENT_GROUP><SELECTED>true</SELECTED>
</INSTRUMENT></INSTRUMENTS></LDT_CONFIG>");

                var configuration = new AppConfiguration { ApplicationPath = app };
                // The application folder goes both into the configuration object and into the
                // static global before the screen is filled.
                Globals.gApplicationPath = app;
                configuration.TestsDirectory = absoluteTestsFolder ? tests : "tests";

                // The form is shown at a large size so the docked screen lays out its grids before
                // they are queried.
                using (var form = new Form { Width = 1900, Height = 1000 })
                using (var screen = new UIConfiguration { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(screen);
                    form.Show();
                    // The configuration must be set before the file list is built from the folder,
                    // and DoEvents lets pending UI messages run before the grids are read.
                    screen.SetUIConfiguration(configuration);
                    screen.InitConfFileList(app);
                    Application.DoEvents();

                    DataGridView[] grids = ShellKit.All<DataGridView>(screen).ToArray();
                    // The test-set grid is found by its column name, and the instruments grid is
                    // then taken as the first other grid with rows, which relies on the instrument
                    // written above.
                    DataGridView testSets = grids.First(g => g.Columns.Contains("TestSet"));
                    // The TestSet column shows the file name, while Title comes from the NAME
                    // attribute of the TESTSET element.
                    Assert.Equal("Sample.xml", testSets.Rows[0].Cells["TestSet"].Value);
                    Assert.Equal("Sample", testSets.Rows[0].Cells["Title"].Value);
                    DataGridView instruments = grids.First(g => g != testSets && g.Rows.Count > 0);
                    instruments.Rows[0].Selected = true;

                    // The handler is attached before the click so the event raised while
                    // PerformClick runs is captured.
                    ConfigurationEventArgs chosen = null;
                    screen.ConfigurationSet += (s, e) => chosen = e;
                    testSets.Rows[0].Selected = true;
                    Button go = ShellKit.All<Button>(screen).First(b => b.Name == "uxConfigurationStartButton");
                    // The button is forced enabled so the test does not depend on the screen's own
                    // enabling rules; PerformClick raises no Click on a disabled button.
                    go.Enabled = true;
                    go.PerformClick();

                    Assert.NotNull(chosen);
                    // The sample XML has one top-level test and two inside the Pump group, so
                    // three proves grouped tests are included in Tests.
                    Assert.Equal(3, chosen.Testset.Tests.Length);
                    Assert.Equal("LC1", chosen.Instruments[0].INSTRUMENT_NAME);
                }
            });
        }

        [Fact]
        public void ConfigurationIsReadBesideAMalformedXmlFile()
        {
            UIThread.Run(() =>
            {
                string folder = PlugInBuilder.NewFolder();
                // A file that is not XML sits beside the configuration file, and reading the
                // configuration from that folder must still return a result.
                File.WriteAllText(Path.Combine(folder, "broken.xml"), "not xml");
                File.WriteAllText(Path.Combine(folder, "LDT_Config.xml"), "<LDT_CONFIG><INSTRUMENTS /></LDT_CONFIG>");
                using (var screen = new UIConfiguration())
                    Assert.NotNull(screen.ReadLDTConfig(folder));
            });
        }

        /// <summary>
        /// Runs the first two sample tests and checks the log grid: no cell in columns 1 to 3 may
        /// clip its text, and column 3 must hold the two log messages in run order.
        /// </summary>
        [Fact]
        public void RunnersLogShowsEachLinesSourceTimeAndMessageInTheProgramsStyle()
        {
            UIThread.Run(() =>
            {
                string folder = PlugInBuilder.NewFolder();
                string xmlFile = Path.Combine(folder, "Sample.xml");
                File.WriteAllText(xmlFile, TestSetRunTests.TestSetXml(PlugInBuilder.Build(folder, "SampleTests.dll", TestSetRunTests.SampleTests), folder));
                Globals.gAppConf = new AppConfiguration();

                using (var form = new Form { Width = 1000, Height = 800 })
                using (var app = new UIApplication { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(app);
                    form.Show();
                    bool initDone = false, runDone = false;
                    app.InitDone += (s, e) => initDone = true;
                    app.TestRunDone += (s, e) => runDone = true;
                    app.InitApplication(TESTSET.DeSerializeTestsetXML(xmlFile), null);
                    // The visual style is applied before the wait, so the fonts and sizes measured
                    // below are the styled ones.
                    app.ApplyVisualStyle(Agilent.InstrDiag.InstrDiagVisualStyleFactory.Create());
                    TestSetRunTests.WaitFor(() => initDone, 30);
                    // The expected messages come from the leak and pressure tests, so indices 1
                    // and 2 select the first two tests.
                    app.StartTestRun(new List<int> { 1, 2 });
                    TestSetRunTests.WaitFor(() => runDone, 30);

                    // Single throws if there is more than one UILog control, or more than one grid
                    // inside it.
                    DataGridView grid = ShellKit.All<DataGridView>(ShellKit.All<UILog>(app).Single()).Single();
                    // Mono draws a cell's text only where its line fits in the cell less 4 px.
                    var cut = grid.Rows.Cast<DataGridViewRow>().SelectMany(row => Enumerable.Range(1, 3).Select(i => new { row, i,
                        text = TextRenderer.MeasureText(row.Cells[i].FormattedValue.ToString(), row.Cells[i].InheritedStyle.Font) }))
                        .Where(c => c.row.Height < c.text.Height + 4 || grid.Columns[c.i].Width < c.text.Width)
                        .Select(c => grid.Columns[c.i].Name + " " + grid.Columns[c.i].Width + "x" + c.row.Height + " for " + c.text).ToArray();
                    // Cell values are read before ExitApplication, and the asserts come after it,
                    // so a failing assert still leaves the application exited.
                    string[] messages = grid.Rows.Cast<DataGridViewRow>().Select(row => (string)row.Cells[3].Value).ToArray();
                    app.ExitApplication();
                    // An entry names a column whose width is below the measured text width, or a
                    // row whose height is below the text height plus 4 px. For example, text
                    // measuring 80x15 is listed in a 70 px column, or in an 18 px row since 18 <
                    // 19.
                    Assert.Empty(cut);
                    Assert.Equal(new[] { "leak rate within limit", "pressure too low" }, messages);
                }
            });
        }

        /// <summary>
        /// Saves a test set in which only the first test has a result, then checks that the
        /// viewer's trees name tests and groups.
        /// </summary>
        [Fact]
        public void LogViewerShowsTheTestsAndResultsOfAResultFile()
        {
            UIThread.Run(() =>
            {
                string folder = PlugInBuilder.NewFolder();
                string xmlFile = Path.Combine(folder, "Sample.xml");
                // The DLL path is only written into the XML; nothing is compiled here, because the
                // viewer reads results without running any test.
                File.WriteAllText(xmlFile, TestSetRunTests.TestSetXml(Path.Combine(folder, "SampleTests.dll"), folder));
                TESTSET testSet = TESTSET.DeSerializeTestsetXML(xmlFile);
                // Only the first test gets a passed result, so Flow test, which has none, must
                // still appear in the tree.
                testSet.Tests[0].RESULTS = new[] { new RESULT { TESTSTATUS = TESTSTATUS.Passed, ENVIRONMENTID = "0" } };
                testSet.SerializeToFile(folder, "Sample.lrs");

                using (var form = new Form { Width = 900, Height = 700 })
                using (var viewer = new UILogViewer { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(viewer);
                    form.Show();
                    viewer.Initialize(Path.Combine(folder, "Sample.lrs"));
                    Application.DoEvents();

                    // Texts are gathered from every TreeView at every depth, so the asserts hold
                    // whichever tree or level shows each name.
                    string[] shown = ShellKit.All<TreeView>(viewer).SelectMany(t => Nodes(t.Nodes)).Select(n => n.Text).ToArray();
                    Assert.Contains("Leak test", shown);
                    Assert.Contains("Pump", shown);
                    Assert.Contains("Flow test", shown);
                }
            });
        }

        [Fact]
        public void LogViewerShowsAResultFileWhoseTestHasAnEmptyResultList()
        {
            UIThread.Run(() =>
            {
                string folder = PlugInBuilder.NewFolder();
                string xmlFile = Path.Combine(folder, "Sample.xml");
                File.WriteAllText(xmlFile, TestSetRunTests.TestSetXml(Path.Combine(folder, "SampleTests.dll"), folder));
                TESTSET testSet = TESTSET.DeSerializeTestsetXML(xmlFile);
                // An empty array rather than no array: the viewer must load the file and report a
                // count of zero.
                testSet.Tests[0].RESULTS = new RESULT[0];
                testSet.SerializeToFile(folder, "Sample.lrs");
                // The global configuration is reset before the viewer is created, as in the run
                // tests.
                Globals.gAppConf = new AppConfiguration();

                using (var form = new Form { Width = 900, Height = 700 })
                using (var viewer = new UILogViewer { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(viewer);
                    form.Show();
                    viewer.Initialize(Path.Combine(folder, "Sample.lrs"));
                    Application.DoEvents();

                    Assert.Equal("of 0", ShellKit.All<Label>(viewer).Single(l => l.Name == "labelNumberOfResults").Text);
                }
            });
        }
    }
}
