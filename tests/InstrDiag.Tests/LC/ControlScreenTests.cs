/*
 * Drives the ControlScreen control against the modules the StandIn serves over a NETLICOP
 * connection. Each test builds a form, loads a configuration with SetUserConfig, binds the driver
 * with SetDataSource and calls Activate before looking at the screen's child controls. Find walks
 * the control tree, so tests can reach the command line, reply panel, actuals list, signal panel,
 * module grid and plug-in controls without knowing their layout. The first test uses the screen's
 * embedded configuration; the other two pass an XML configuration limited to one module pattern
 * and run their form inside UIThread.Run. The plug-in test opens a second driver connection and
 * closes it in finally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.UI.LC;
using Agilent.LabDeviceToolkit.Windows.Forms;
using InstrDiag.Tests.LicopIO;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>The LC control screen (020 with 036's parser) on the modules of the LC module stand-in, under Xvfb.</summary>
    public class ControlScreenTests : StandInTest
    {
        /// <summary>
        /// Set in the constructor; xUnit creates a new instance for each test, so each test gets a
        /// freshly connected driver to the base class's Address.
        /// </summary>
        private readonly IxteVexDevDrv driver;

        public ControlScreenTests()
        {
            driver = Connect(new AgilentNETLICOPConnector { Address = Address });
        }

        /// <summary>
        /// Depth-first, pre-order search of every descendant of parent that is a T. A match is
        /// yielded before its own children are searched, and parent itself is never included. Tests
        /// call Single on the result, so a second matching control anywhere under the root makes
        /// them fail. EnhancedTestRunTests also uses it to collect a dialog's texts.
        /// </summary>
        internal static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T inner in Find<T>(child))
                    yield return inner;
            }
        }

        [Fact]
        public void ScreenFromItsConfigurationSendsTypedCommandsListsActualsAndPlotsSignals()
        {
            // Single throws unless exactly one module has this type, so the driver must list one
            // G1311C and one G1315D.
            LC1100Module pump = driver.Modules.Single(m => m.ModuleType == "G1311C");
            LC1100Module detector = driver.Modules.Single(m => m.ModuleType == "G1315D");
            // Sets a flow on the pump before the screen exists, so the screen's first reads see
            // this flow already set.
            driver.Send(pump, "FLOW 1.5");

            using (var form = new Form { Size = new Size(1200, 800) })
            using (var screen = new ControlScreen { Dock = DockStyle.Fill })
            {
                form.Controls.Add(screen);
                form.Show();
                // An empty private configuration: the screen takes its embedded one.
                screen.SetUserConfig(new XmlDocument());
                screen.SetDataSource("LC", driver);
                Assert.True(screen.Activate());
                // Pumps the message queue so that work the screen queued during Activate runs
                // before its controls are searched.
                Application.DoEvents();

                // The pump is the module selected first: its setpoints are queried, the command
                // line sends to it and the reply panel shows the reply.
                Assert.Same(pump, driver.Modules[0]);
                CommandLine commandLine = Find<CommandLine>(screen).Single();
                // Typing into the command line's only combo box and clicking its only button is
                // how a raw command is sent from the screen.
                Find<ComboBox>(commandLine).Single().Text = "PMAX?";
                // The command line's group starts collapsed: the user opens it first.
                foreach (CustomUCTreeNode group in Find<CustomUCTree>(screen).Single().Nodes.Where(n => n.Collapsed))
                    group.ExpandNode(true);
                // PerformClick has no effect on a button that cannot be selected, and a button in
                // a collapsed group is not visible, hence this check after the groups are
                // expanded.
                Assert.True(commandLine.Visible);
                Find<Button>(commandLine).Single().PerformClick();
                ReplyPanel replies = Find<ReplyPanel>(screen).Single();
                Assert.Equal("RA 0000 PMAX 400.0", replies.ListItems.Cast<ListViewItem>().Last().Text);

                // The actual values of the configuration are monitored and listed per module.
                Assert.Contains("ACT:PRES?", StandIn.Module<PumpModule>().MonitoredActuals);
                ListView actuals = Find<ListView>(Find<ActualsListView>(screen).Single()).Single();
                // Actual values arrive asynchronously, so the list is polled with a limit of 10.
                // In a matching row, Text is the module's identifier, sub-item 1 the actual's name
                // without '?', and sub-item 2 its value. The Count > 2 check keeps a row that is
                // not yet filled from throwing on the index.
                TestSetRunTests.WaitFor(() => actuals.Items.Cast<ListViewItem>().Any(
                    i => i.Text == pump.ModuleUniqueIdentifier && i.SubItems.Count > 2 && i.SubItems[1].Text == "ACT:PRES" && i.SubItems[2].Text == "150.0"), 10);

                // The detector's raw signal and the pump's pressure are plotted once observed.
                SignalPanel signals = Find<SignalPanel>(screen).Single();
                // Plot keys are the module's unique identifier, a dash and the signal title. This
                // is the same form that ModuleID + "-" + Title builds for the lookups below.
                string signalA = detector.ModuleUniqueIdentifier + "-Signal A", pressure = pump.ModuleUniqueIdentifier + "-Pressure";
                List<string> failed;
                // failed receives the keys the panel could not observe, so an empty list means
                // both plots were set up. Observing Signal A must also have started raw data on
                // the detector.
                signals.SetObservedPlots(new List<string> { signalA, pressure }, out failed);
                Assert.Empty(failed);
                Assert.True(StandIn.Module<DetectorModule>().RawDataRunning);
                CSSignal plotA = signals.Signals.Single(s => s.ModuleID + "-" + s.Title == signalA);
                CSSignal plotPressure = signals.Signals.Single(s => s.ModuleID + "-" + s.Title == pressure);
                // Points come in over time. At least four detector points and two pressure points
                // must be collected before the first point of each is read.
                TestSetRunTests.WaitFor(() => plotA.Signal.NumRawPoints >= 4 && plotPressure.Signal.NumRawPoints >= 2, 10);
                double x, y;
                plotA.Signal.GetRawPointAt(0, out x, out y);
                // Only the first point is checked. The detector's y must lie in 966..1066
                // (inclusive), and the pressure's y must be exactly 150.0.
                Assert.InRange(y, 966, 1066);
                plotPressure.Signal.GetRawPointAt(0, out x, out y);
                Assert.Equal(150.0, y);
            }
        }

        [Fact]
        public void AModuleSelectedAgainRefreshesOnUpdateEventsOnlyTheControlsNowShown()
        {
            LC1100Module pump = driver.Modules.Single(m => m.ModuleType == "G1311C");
            LC1100Module detector = driver.Modules.Single(m => m.ModuleType == "G1315D");
            // A single group with one CommandSimple for the G1315D pattern. The Wavelength control
            // sets with WAVE, queries with WAVE?, is bounded to 190..950, and refreshes on update
            // event code 07404.
            var config = new XmlDocument();
            config.LoadXml("<ControlScreenConfigs><ControlScreenConfig Title=\"Detectors\"><Groups><Group ID=\"1\" Title=\"Detector\" /></Groups>"
                + "<Modules><Module Pattern=\"G1315D\"><CommandSimple GroupID=\"1\" Title=\"Wavelength\" Instruction=\"WAVE\" Query=\"WAVE?\" MinVal=\"190\" MaxVal=\"950\" UpdateEventCodes=\"07404\" /></Module></Modules>"
                + "</ControlScreenConfig></ControlScreenConfigs>");
            UIThread.Run(() =>
            {
                using (var form = new Form { Size = new Size(1200, 800) })
                using (var screen = new ControlScreen { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(screen);
                    form.Show();
                    screen.SetUserConfig(config);
                    screen.SetDataSource("LC", driver);
                    Assert.True(screen.Activate());
                    ModuleGrid grid = Find<ModuleGrid>(screen).Single();
                    grid.SelectedModule = detector;
                    Application.DoEvents();
                    CmdSimpleCtrl earlier = Find<CmdSimpleCtrl>(screen).Single();
                    grid.SelectedModule = pump;
                    grid.SelectedModule = detector;
                    Application.DoEvents();
                    CmdSimpleCtrl shown = Find<CmdSimpleCtrl>(screen).Single();
                    string before = earlier.Setpoints;

                    // The lamp turned on (event 7404) makes the shown control query the new
                    // wavelength; the one removed by the rebuild no longer does.
                    driver.Send(detector, "WAVE 300");
                    // The wavelength is set first and the lamp second, so the new value is already
                    // on the module when the event from LAMP 1 makes the shown control query it.
                    driver.Send(detector, "LAMP 1");
                    TestSetRunTests.WaitFor(() => shown.Setpoints == "300", 10);
                    Assert.Equal(before, earlier.Setpoints);
                }
            });
        }

        [Fact]
        public void ScreenShowsAPlugInsCustomControlAndSendsItsSetpointsToTheModule()
        {
            // The configuration names the sampler plug-in's prime control (on 036's custom control
            // base) for a multisampler.
            var multisampler = new MultisamplerModule(StandIn, "G7167B", "DEAAC00007");
            // The multisampler is added after the class's driver connected. This test works
            // through its own samplerDriver, which finally disconnects even when an assertion
            // fails.
            StandIn.Modules.Add(multisampler);
            var samplerDriver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = Address } };
            Assert.True(samplerDriver.Connection.Connect());
            var config = new XmlDocument();
            config.LoadXml("<ControlScreenConfigs><ControlScreenConfig Title=\"Samplers\"><Groups><Group ID=\"1\" Title=\"Sampler\" /></Groups>"
                + "<Modules><Module Pattern=\"G7167B\"><CommandCustomControl GroupID=\"1\" Title=\"Prime\" LibName=\"Agilent.LabDeviceToolkit.LC.Samplers.dll\" ObjectName=\"ControlScreenHoudiniPrimeConfig\" /></Module></Modules>"
                + "</ControlScreenConfig></ControlScreenConfigs>");
            try
            {
                UIThread.Run(() =>
                {
                    using (var form = new Form { Size = new Size(1200, 800) })
                    using (var screen = new ControlScreen { Dock = DockStyle.Fill })
                    {
                        form.Controls.Add(screen);
                        form.Show();
                        screen.SetUserConfig(config);
                        screen.SetDataSource("LC", samplerDriver);
                        Assert.True(screen.Activate());
                        Application.DoEvents();
                        // Before any module is selected, no plug-in control exists; it is built
                        // only when its module is selected.
                        Assert.Empty(Find<Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniPrimeConfig>(screen));

                        // The user selects the multisampler: its control is shown with the prime
                        // solvents it queried.
                        Find<ModuleGrid>(screen).Single().SelectedModule = samplerDriver.Modules.Single(m => m.ModuleType == "G7167B");
                        Application.DoEvents();
                        var prime = Find<Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniPrimeConfig>(screen).Single();
                        var solvents = Find<Agilent.LabDeviceToolkit.LC.Samplers.ControlScreenHoudiniPrimeConfigSolvent>(prime).OrderBy(c => c.Name).ToList();
                        // Ordered by Name, the solvent controls give (Solvent, Time) pairs. The
                        // first holds solvent 1 for 30; the other two hold 0 and 0, as queried
                        // from the module.
                        Assert.Equal(new[] { 1, 30, 0, 0, 0, 0 }, solvents.SelectMany(c => new[] { c.Solvent, c.Time }).ToArray());

                        // Its setpoint goes through the screen to the module; the screen shows the reply.
                        solvents[1].Solvent = 3;
                        solvents[1].Time = 20;
                        Find<Button>(prime).Single(b => b.Name == "sendButton").PerformClick();
                        // After the second pair is edited and sent, the module's Prime array holds
                        // 3 and 20 at positions 2 and 3, and the other pairs are unchanged.
                        Assert.Equal(new[] { 1, 30, 3, 20, 0, 0 }, multisampler.Prime);
                        Assert.StartsWith("RA 0000 PRIME:SOLV", Find<ReplyPanel>(screen).Single().ListItems.Cast<ListViewItem>().Last().Text);
                    }
                });
            }
            finally
            {
                samplerDriver.Connection.Disconnect();
            }
        }
    }
}
