/*
 * Runs the full main window against the LC add-on. It loads the add-on from its folder, adds and
 * connects a system pointed at a StandInServer, takes the firmware panel through connect and
 * release, runs one diagnostic procedure, and exports and reloads that run's log entry. Every step
 * runs on the window's thread inside OnWindowThread, and ShellKit.Pump waits for state that
 * changes asynchronously, such as Online status or a new grid row. The constructor prepares the
 * firmware library and registers the add-on DLL in a plugin entry. Dispose undoes the system, the
 * add-on registry entry, the plugin and the trace listeners.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.LcAddon;
using Agilent.InstrDiag.UI;
using Agilent.InstrDiag.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.Licop.FWUpdate;
using InstrDiag.Tests.Core;
using InstrDiag.Tests.Shell;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LcAddon
{
    /// <summary>
    /// The LC add-on as a user reaches it: loaded by the program from its folder, an LC system
    /// added and connected in the main window, its procedures and its firmware update there, the
    /// run's entry in the logs, exported and loaded again.
    /// </summary>
    [Collection(AppDataCollection.Name)]
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// The system name is fixed; Dispose checks that it exists before removing it, so a run
        /// that failed before adding it still cleans up without error.
        /// </summary>
        private const string SystemName = "LC bench";
        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        /// <summary>
        /// The constructor fills DllPath with the add-on's Main DLL; the test adds this entry to
        /// the shell's plugin list and Dispose removes it.
        /// </summary>
        private readonly PluginInfo plugin = new PluginInfo("IxteVex-CE");

        public MainWindowTests(AppDataFixture data)
        {
            // The firmware library's trace dispatcher, made on a thread without a context (see FirmwareUpdateTests).
            Thread first = new Thread(() => RuntimeHelpers.RunClassConstructor(typeof(FirmwareDownloadUtilities).TypeHandle));
            first.Start();
            // A static constructor runs only once, so after Join the window thread finds it
            // already done.
            first.Join();
            standIn.Start();
            // Single requires exactly one file ending in Main.dll in the add-on folder.
            plugin.DllPath.Add(System.IO.Directory.GetFiles(LcAddonTests.AddonFolder, "*Main.dll").Single());
        }

        public void Dispose()
        {
            if (AppController.Instance.Data.GetSystemList().Any(s => s.SysName == SystemName))
                AppController.Instance.RemoveSystem(SystemName);
            // The program keeps the LC add-on under "Data" (its data folder); other tests add their own.
            var addons = (ConcurrentDictionary<string, IAddonInstrument>)typeof(LabAddons).GetField("typeAddons", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            IAddonInstrument removed;
            // TryRemove does nothing if the key is absent, so cleanup also works when the add-on
            // was never loaded.
            addons.TryRemove("Data", out removed);
            ShellKit.Plugins().Plugins.Remove(plugin);
            standIn.Dispose();
            // The run's in-memory trace listeners (TRACING.InitializeTracing) stay registered.
            foreach (string name in new[] { "LabDeviceToolkit_CommunicationTraceListener", "LabDeviceToolkit_FrameworkTraceListener", "LabDeviceToolkit_PluginsTraceListener" })
                while (System.Diagnostics.Trace.Listeners[name] != null)
                    System.Diagnostics.Trace.Listeners.Remove(name);
        }

        [Fact]
        public void AnLcSystemIsAddedConnectedTestedAndOffersItsFirmwareUpdateInTheMainWindow()
        {
            // The form is closed in the finally block whatever happens inside.
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                using (ShellKit.OnWindowThread(form))
                {
                    ShellKit.Plugins().Plugins.Add(plugin);
                    // LoadTypeAddon is non-public, so it is reached by reflection and called with
                    // the add-on folder.
                    typeof(FileController).GetMethod("LoadTypeAddon", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FileController.Instance, new object[] { LcAddonTests.AddonFolder });

                    // The first screen is the system overview; its Add button opens the AddSystem
                    // dialog, which WithDialog fills and confirms with OK.
                    UcLaaG overview = (UcLaaG)form.CurrentScreen;
                    ShellKit.WithDialog<AddSystem>(() => ShellKit.Field<Button>(overview, "btnAdd").PerformClick(), dialog =>
                    {
                        InstrumentProperties properties = ShellKit.All<InstrumentProperties>(dialog).Single();
                        ShellKit.Find<ComboBox>(properties, "cbType").SelectedItem = LcInstrumentAddon.Name;
                        properties.InstrumentName = SystemName;
                        properties.InstrumentAddress = "127.0.0.1:" + standIn.Port;
                        ShellKit.Field<Button>(dialog, "btnOk").PerformClick();
                    });
                    ILabSystem system = form.Data.GetSystemList().Single(s => s.SysName == SystemName);
                    ILabInstrument instrument = system.SysInstruments.Single();
                    // The dialog adds one system with one instrument, and the LC add-on gives that
                    // instrument an LcController.
                    Assert.IsType<LcController>(instrument.Control);

                    // Connecting is asynchronous: Pump waits up to 60000 ms for Online status,
                    // after which the three modules served on the port are listed.
                    InstrController.Instance.ConnectSystem(SystemName);
                    AppController.Instance.SelectSystem(SystemName);
                    ShellKit.Pump(() => instrument.InstrStatus == Status.Online, 60000);
                    Assert.Equal(3, instrument.InstrDevList.Count);

                    // Firmware: the add-on's update panel takes the instrument over and lists its
                    // modules; freed again, the system connects again.
                    ShellKit.Navigate(form, typeof(UcFWUpdate));
                    FWUHeader header = ShellKit.All<FWUHeader>(form.CurrentScreen).Single(h => h.HeaderName == SystemName);
                    // The header's Connect button toggles: the first click hands the instrument to
                    // the firmware panel and the second click gives it back.
                    ShellKit.Find<Button>(header, "btnConnect").PerformClick();
                    FwUpdateControl panel = ShellKit.All<FwUpdateControl>(form.CurrentScreen).Single();
                    // The panel takes its firmware folder from the program settings.
                    Assert.Equal(AppSet.Settings.FWUpdatePath, panel.FirmwarePath);
                    // Pump waits until the panel is connected and shows one viewer for each
                    // module, three in all.
                    ShellKit.Pump(() => panel.ConnectionState == InstrumentConnectionState.Connected && ShellKit.All<FirmwareUpdateModuleViewer>(panel).Count() == 3, 60000);
                    // The G1311C module's main firmware version is shown formatted as B.06.42
                    // [0042].
                    Assert.Equal("B.06.42 [0042]", ShellKit.All<FirmwareUpdateModuleViewer>(panel).Single(v => v.ModuleInformation.ModuleType == "G1311C").ModuleInformation.FirmwareVersionMain.FormattedValue);
                    ShellKit.Find<Button>(header, "btnConnect").PerformClick();
                    // After release, the panel reports Disconnected and the system returns to
                    // Online without a new ConnectSystem call.
                    ShellKit.Pump(() => panel.ConnectionState == InstrumentConnectionState.Disconnected && instrument.InstrStatus == Status.Online, 60000);

                    // Diagnostics: the module's procedures come from the plug-ins' test sets through
                    // the add-on; the generic control screen is not offered.
                    ShellKit.Navigate(form, typeof(UcDiagnostic));
                    UcDiagnostic diagnostics = (UcDiagnostic)form.CurrentScreen;
                    ShellKit.Field<CheckBox>(diagnostics, "cbTools").Checked = true;
                    ShellKit.Field<CheckBox>(diagnostics, "cbTests").Checked = true;
                    // The tree node is found by its key, and selecting it loads that module's
                    // procedures.
                    ShellKit.Field<CustomUCTree>(diagnostics, "ctSystems").Find("G1315D:DEAAD00003").SelectNode();
                    DataGridView procedures = ShellKit.Field<DataGridView>(diagnostics, "dgvPlugins");
                    // The list fills asynchronously, so Pump waits for Module information before
                    // the other rows are checked.
                    ShellKit.Pump(() => procedures.Rows.Cast<DataGridViewRow>().Any(r => (string)r.Cells[0].Value == "Module information"));
                    Assert.Contains(procedures.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells[0].Value == "Spectral scan");
                    Assert.DoesNotContain(procedures.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells[0].Value == "Instrument Control");
                    Button start = ShellKit.Field<Button>(diagnostics, "btnStart");
                    procedures.CurrentCell = procedures.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Module information").Cells[0];
                    // The row becomes current by making its first cell current; Pump then waits
                    // until Start becomes enabled.
                    ShellKit.Pump(() => start.Enabled);

                    // It runs in the test runner on the system's LC driver to its result; Back leads
                    // to the diagnostics again.
                    start.PerformClick();
                    UcLDTExecution execution = (UcLDTExecution)form.CurrentScreen;
                    Button stop = ShellKit.Field<Button>(execution, "btnAbort");
                    string stopText = stop.Text;
                    // When the run ends, the abort button stays enabled but its text changes; that
                    // change, within 30000 ms, marks completion.
                    ShellKit.Pump(() => stop.Enabled && stop.Text != stopText, 30000);
                    Assert.True(ShellKit.Field<Button>(execution, "btnPrint").Enabled);
                    // After the run has finished, the same button acts as Back and returns to the
                    // same diagnostics screen instance.
                    stop.PerformClick();
                    Assert.Same(diagnostics, form.CurrentScreen);

                    // Logs & results: the run's entry, exported with its module into a zip that loads with it.
                    ShellKit.Navigate(form, typeof(UcLogsResults));
                    LogGridView grid = ShellKit.Field<LogGridView>(form.CurrentScreen, "mLogView");
                    // The log entry appears asynchronously after the run.
                    ShellKit.Pump(() => grid.Data.Any(r => r.Title == "Module information"));
                    // A unique zip path in the temp folder, deleted at the end.
                    string zip = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bench-" + Guid.NewGuid().ToString("N") + ".zip");
                    // WithFileDialog answers the save and open dialogs with the zip path, so the
                    // export writes the file and the load reads it back into the grid.
                    ShellKit.WithFileDialog(() => ShellKit.Field<Button>(form.CurrentScreen, "btnExport").PerformClick(), zip);
                    ShellKit.WithFileDialog(() => ShellKit.Field<Button>(form.CurrentScreen, "btnLoad").PerformClick(), zip);
                    // The reloaded entry keeps its title and the module type G1315D.
                    Assert.Contains(grid.Data, r => r.Title == "Module information" && r.DeviceType == "G1315D");
                    System.IO.File.Delete(zip);
                }
            }
            finally
            {
                // Closing in finally means a failed assertion does not leave the main window open
                // for the next test.
                ShellKit.Close(form);
            }
        }
    }
}
