/*
 * Tests the LC instrument add-on inside the program: loading its assembly from the build output,
 * connecting systems to a simulated instrument on the loopback interface, keeping log entries and
 * run results in per-module files, exporting traces, listing and running procedures, and reading
 * EMF counters. Add-ons are registered in the program's process-wide list through its non-public
 * AddAddon method. Dispose takes them out again, together with the test system and the module
 * files written to the application-data folder. Most tests build an instrument with
 * AddLcInstrument or AddConnectedLcSystem, connect it to the simulated G1311C, G1329B and G1315D
 * modules, and check the devices, results and events the program shows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.LcAddon;
using Agilent.InstrDiag.UI;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Core;
using InstrDiag.Tests.Shell;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LcAddon
{
    [Collection(AppDataCollection.Name)]
    public class LcAddonTests : IDisposable
    {
        /// <summary>Where the build puts the add-on for the program (Addons beside its exe).</summary>
        internal static readonly string AddonFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(LcAddonTests).Assembly.Location),
            "..", "..", "..", "..", "..", "projects", "Agilent.InstrDiag.Exec", "bin", "Debug", "net48", "Addons", "IxteVex-CE"));

        /// <summary>
        /// Port 0 lets the operating system choose a free port; the instruments are addressed
        /// through standIn.Port.
        /// </summary>
        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);

        public LcAddonTests(AppDataFixture data)
        {
            standIn.Start();
            Directory.CreateDirectory(Path.Combine(AppSet.Settings.RootPath, "Internal"));
        }

        public void Dispose()
        {
            // Removed only when present, because the tests that use AddLcInstrument never add this
            // system.
            if (AppController.Instance.Data.GetSystemList().Any(s => s.SysName == LogSystem))
                AppController.Instance.RemoveSystem(LogSystem);
            // The add-on list is shared by the whole process, so both of its registration keys are
            // cleared after every test.
            RemoveLcAddon();
            // The tests write module files named type-serial.xml; the pattern catches the G13
            // modules with DEAA serials, such as G1329B-DEAAC00002.xml.
            foreach (string file in Directory.Exists(AppSet.Settings.AppDataPath) ? Directory.GetFiles(AppSet.Settings.AppDataPath, "G13*-DEAA*.xml") : new string[0])
                File.Delete(file);
            standIn.Dispose();
        }

        /// <summary>
        /// The name of the system that the log-book tests add and Dispose removes.
        /// </summary>
        private const string LogSystem = "LC logbook";

        /// <summary>
        /// An LC system in the program's data, connected; the add-on is kept under "Data" as the
        /// program keeps it (its modules' files are in the data folder's Data).
        /// </summary>
        private InstrumentType AddConnectedLcSystem()
        {
            // AddAddon is static and non-public, so it is reached by reflection; the key "Data" is
            // one of the two that RemoveLcAddon removes.
            typeof(LabAddons).GetMethod("AddAddon", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "Data", new LcInstrumentAddon() });
            // AddSystem answers an empty string on success; the system gets one instrument of the
            // add-on's type at the simulated server's address.
            Assert.Equal(string.Empty, AppController.Instance.AddSystem(LogSystem, new List<string> { LogSystem }, new List<string> { "127.0.0.1:" + standIn.Port }, new List<string> { LcInstrumentAddon.Name }));
            InstrumentType instrument = (InstrumentType)AppController.Instance.Data.GetSystemList().Single(s => s.SysName == LogSystem).SysInstruments.Single();
            // ConnectSync returns only when the connect is over, so the modules are known to the
            // caller.
            instrument.Control.ConnectSync();
            return instrument;
        }

        /// <summary>
        /// The add-on as the program finds it (its *Main.dll in Addons) and registers it.
        /// </summary>
        internal static IAddonInstrument LoadAddon()
        {
            // Single fails the test if the folder holds no *Main.dll file or more than one.
            string dll = Directory.GetFiles(AddonFolder).Single(f => f.EndsWith("Main.dll", StringComparison.OrdinalIgnoreCase));
            PluginInfo plugin = new PluginInfo("IxteVex-CE");
            plugin.DllPath.Add(dll);
            // PluginInfo classifies the DLL as both an instrument and an app plug-in.
            Assert.Equal(PluginInfo.PluginType.Instrument | PluginInfo.PluginType.App, plugin.Type);

            Assembly assembly = Assembly.LoadFrom(dll);
            // The single type in the assembly that implements IAddonInstrument is created by its
            // full name.
            return (IAddonInstrument)assembly.CreateInstance(assembly.GetTypes().Single(t => typeof(IAddonInstrument).IsAssignableFrom(t)).FullName);
        }

        /// <summary>
        /// An instrument of the add-on's type added as the program adds it (its control from the
        /// add-on registered for its type).
        /// </summary>
        internal static InstrumentType AddLcInstrument(IAddonInstrument addon, int port)
        {
            // Registered with the add-on folder as its key, which RemoveLcAddon removes again.
            typeof(LabAddons).GetMethod("AddAddon", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { AddonFolder, addon });
            InstrumentType instrument = new InstrumentType("LC " + port) { InstrType = addon.AddonName, InstrAddress = "127.0.0.1:" + port, DataPath = AppSet.Settings.AppDataPath };
            LabAddons.CreateControl(instrument);
            return instrument;
        }

        /// <summary>
        /// Takes the add-on out of the program's list again: the list is one for the process, and
        /// other tests add an add-on of their own.
        /// </summary>
        internal static void RemoveLcAddon()
        {
            // typeAddons holds the registered add-ons by key; TryRemove does nothing for an absent
            // key, so both keys can always be tried.
            var addons = (ConcurrentDictionary<string, IAddonInstrument>)typeof(LabAddons).GetField("typeAddons", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            IAddonInstrument removed;
            addons.TryRemove(AddonFolder, out removed);
            addons.TryRemove("Data", out removed);
        }

        [Fact]
        public void AnEntryAddedToAModuleIsKeptWithItsResultsAndOfferedAgain()
        {
            InstrumentType instrument = AddConnectedLcSystem();
            ILabSystem system = AppController.Instance.Data.GetSystemList().Single(s => s.SysName == LogSystem);
            using (AddLog box = new AddLog(system))
            {
                box.Show();
                // The module is picked from the list, as a user would pick it.
                ShellKit.Field<ComboBox>(box, "cbDevices").SelectedItem = "G1311C:DEAAB00001";
                ShellKit.Field<TextBox>(box, "tbLogText").Text = "Seals replaced";
                ShellKit.Field<Button>(box, "btnOK").PerformClick();
            }

            // The entry is kept as a Maintenance result of the chosen module.
            Assert.Contains(instrument.GetDevice("G1311C", "DEAAB00001").Results, r => r.Title == "Seals replaced" && r.LogType == "Maintenance");
            using (AddLog box = new AddLog(system))
                Assert.Contains("Seals replaced", ShellKit.Field<ListBox>(box, "listBox1").Items.Cast<object>());
        }

        [Fact]
        public void AnEntryForATypedNameOfNoModuleIsNotTakenAsWritten()
        {
            AddConnectedLcSystem();
            ILabSystem system = AppController.Instance.Data.GetSystemList().Single(s => s.SysName == LogSystem);
            using (AddLog box = new AddLog(system))
            {
                box.Show();
                // The name is typed instead of selected, and serial DEAAB00009 is no module of the
                // system.
                ShellKit.Field<ComboBox>(box, "cbDevices").Text = "G1311C:DEAAB00009";
                ShellKit.Field<TextBox>(box, "tbLogText").Text = "Seals replaced";
                ShellKit.Field<Button>(box, "btnOK").PerformClick();
                // The dialog does not end with OK for an unknown module.
                Assert.NotEqual(DialogResult.OK, box.DialogResult);
            }

            // No module of the system received the entry.
            Assert.All(system.SysInstruments.Single().InstrDevList, d => Assert.DoesNotContain(d.Results, r => r.Title == "Seals replaced"));
        }

        [Fact]
        public void ARunsResultIsKeptInItsModulesFileAndThereAfterARestart()
        {
            InstrumentType instrument = AddConnectedLcSystem();
            // as the execution screen adds the result of a finished run
            AppController.Instance.AddResult("G1329B:DEAAC00002", new LogResult { Title = "Maintenance Positions", LogType = "Result", Result = "Passed", FilePath = "positions.lrs", TimeStamp = DateTime.Now, DeviceType = "G1329B", DeviceSerial = "DEAAC00002" });
            // The system is disconnected before the reload, so the result must come from the
            // module's file.
            instrument.Control.DisconnectSync();

            // The next start loads the modules from their files, those without results too.
            instrument.FreeDevices();
            instrument.LoadDevices();
            // Every reloaded device is an LC device again, including those without results.
            Assert.All(instrument.InstrDevList, d => Assert.IsType<LcDevice>(d));
            Assert.Contains(instrument.GetDevice("G1329B", "DEAAC00002").Results, r => r.FilePath == "positions.lrs" && r.Result == "Passed");
        }

        [Fact]
        public void AModuleThatComesBackShowsItsSavedResults()
        {
            InstrumentType instrument = AddConnectedLcSystem();
            AppController.Instance.AddResult("G1329B:DEAAC00002", new LogResult { Title = "Maintenance Positions", LogType = "Result", Result = "Passed", FilePath = "positions.lrs", TimeStamp = DateTime.Now, DeviceType = "G1329B", DeviceSerial = "DEAAC00002" });
            instrument.Control.DisconnectSync();

            // another set of modules at the address, then the first set again
            List<StandInModule> first = standIn.Modules.ToList();
            // Clearing and refilling the server's list changes which modules the next connect
            // finds.
            standIn.Modules.Clear();
            // First a pump with another serial is connected alone.
            standIn.Modules.Add(new PumpModule(standIn, "G1311C", "DEAAB00099"));
            instrument.Control.ConnectSync();
            instrument.Control.DisconnectSync();
            standIn.Modules.Clear();
            first.ForEach(standIn.Modules.Add);
            // Connecting to the original modules again must bring back the result that was saved.
            instrument.Control.ConnectSync();

            Assert.Contains(instrument.GetDevice("G1329B", "DEAAC00002").Results, r => r.FilePath == "positions.lrs" && r.Result == "Passed");
        }

        [Fact]
        public void AnExportTraceWithDeviceFilesHoldsTheConnectedModulesFile()
        {
            AddConnectedLcSystem();
            // as the log book adds an entry: the module's file is written
            AppController.Instance.AddResult("G1329B:DEAAC00002", new LogResult { Title = "Needle seat replaced", LogType = "Maintenance", TimeStamp = DateTime.Now, DeviceType = "G1329B", DeviceSerial = "DEAAC00002" });
            // Only device files are exported, into a new temporary folder.
            ExportTraceConfiguration configuration = new ExportTraceConfiguration
            {
                SelectedSystem = AppController.Instance.Data.GetSystemList().Single(s => s.SysName == LogSystem),
                IsExportDeviceFiles = true,
                IsExportSystemReport = false,
                IsExportSystemInformation = false,
                IsExportLabAdvisorLogsAndDumps = false,
                TargetDirectory = Path.Combine(Path.GetTempPath(), "trace-" + Guid.NewGuid().ToString("N"))
            };
            using (var ended = new System.Threading.ManualResetEvent(false))
            {
                // The progress callback reaching Idle marks the end of the export, and the test
                // waits up to 30 seconds for it.
                Assert.True(new ExportTraceController(configuration).CreateZipFile(false, p => { if (p.State == ExportTraceController.CreateZipProgressState.Idle) ended.Set(); }));
                Assert.True(ended.WaitOne(30000));
            }
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(configuration.TargetFileNamePath))
                Assert.Contains("Devices/" + LogSystem + "/G1329B-DEAAC00002.xml", zip.EntryFileNames);
            Directory.Delete(configuration.TargetDirectory, true);
        }

        [Fact]
        public void TheProgramLoadsTheAddonAndConnectsAnLcSystemWithItsModules()
        {
            // The add-on comes from the build output folder, as the program finds it, not from a
            // reference of the test project.
            IAddonInstrument addon = LoadAddon();
            InstrumentType instrument = AddLcInstrument(addon, standIn.Port);
            Assert.IsType<LcController>(instrument.Control);

            Ui.Run(() =>
            {
                InstrController.Instance.ConnectInstrument(instrument);
                // ConnectInstrument returns while the instrument is still Connecting; the wait
                // lets the connect finish on the UI thread's loop.
                Assert.Equal(Status.Connecting, instrument.InstrStatus);
                Ui.WaitFor(() => instrument.InstrStatus != Status.Connecting, 60);
            });

            Assert.Equal(Status.Online, instrument.InstrStatus);
            // The three simulated modules are compared without regard to order, as type:serial
            // strings.
            Assert.Equal(new[] { "G1311C:DEAAB00001", "G1329B:DEAAC00002", "G1315D:DEAAD00003" }.OrderBy(s => s),
                         instrument.InstrDevList.Select(d => d.Type + ":" + d.Serial).OrderBy(s => s));
            ILabDevice pump = instrument.GetDevice("G1311C", "DEAAB00001");
            // The revision and the build are joined by a space: B.06.42 0042.
            Assert.Equal("B.06.42 0042", pump.FwRevision);
            Assert.False(string.IsNullOrEmpty(pump.Name));
            // The stand-in's modules are not initialized yet.
            Assert.All(instrument.InstrDevList, d => Assert.Equal(Status.NotReady, d.Status));

            instrument.Control.DisconnectSync();
            // After the disconnect the system and every module show Offline.
            Assert.Equal(Status.Offline, instrument.InstrStatus);
            Assert.All(instrument.InstrDevList, d => Assert.Equal(Status.Offline, d.Status));
        }

        [Fact]
        public void AnAddressWithoutInstrumentLeavesTheSystemOffline()
        {
            InstrumentType instrument = AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            // The server is disposed before the connect, so nothing answers at the address.
            standIn.Dispose();
            string message = null;
            instrument.Control.ShowStatusMessage += (sender, e) => message = e.Message;

            instrument.Control.ConnectSync();

            Assert.Equal(Status.Offline, instrument.InstrStatus);
            Assert.Empty(instrument.InstrDevList);
            // The status message names the address that could not be reached.
            Assert.Contains(instrument.InstrAddress, message);
        }

        [Fact]
        public void AConnectWorkerWithoutADriverConnectsThroughANewOne()
        {
            // With a null driver the worker makes one of its own and exposes it as DeviceDriver.
            LcConnectWorker worker = new LcConnectWorker(new InstrumentType("LC") { InstrAddress = "127.0.0.1:" + standIn.Port }, null);
            worker.StartSync();

            Assert.True(worker.ConnectSucceeded);
            Assert.Contains(worker.DeviceList, d => d.Type == "G1311C");
            // The worker's connection is still open after StartSync and is closed here.
            worker.DeviceDriver.Connection.Disconnect();
        }

        [Fact]
        public void AModulesProceduresAreThoseItsPlugInsTestSetsHoldForItsType()
        {
            InstrumentType instrument = AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            instrument.Control.ConnectSync();
            ILabDevice sampler = instrument.GetDevice("G1329B", "DEAAC00002");
            ILabDevice pump = instrument.GetDevice("G1311C", "DEAAB00001");
            string message = null;
            instrument.Control.ShowStatusMessage += (sender, e) => message = e.Message;

            // Every entry of the sampler plug-in's test set that names the G1329B, and the
            // universal tools that are for every module.
            TESTSET samplers = TESTSET.DeSerializeTestsetXML(Path.Combine(AddonFolder, "Samplers.testset.xml"));
            List<ILDTPlugin> procedures = instrument.Control.GetLDTPlugins(null, instrument, sampler, ProcedureTypes.Test | ProcedureTypes.Calibration | ProcedureTypes.Tool);
            // The expected names are those of each test-set entry whose SUPPORTED_MODULES pattern
            // matches "G1329B:DEAAC00002"; they are compared with the procedures that come from
            // Samplers.dll.
            Assert.Equal(samplers.Tests.Where(t => Regex.IsMatch("G1329B:DEAAC00002", t.TEST_SPECIFIC.GENERAL.SUPPORTED_MODULES)).Select(t => t.NAME).OrderBy(n => n),
                         procedures.Where(p => p.AssemblyName.EndsWith("Samplers.dll")).Select(p => p.Name).OrderBy(n => n));
            // The universal tools are offered as well.
            Assert.Contains(procedures, p => p.Name == "Module information");
            ILDTPlugin positions = procedures.Single(p => p.Name == "Maintenance Positions");
            Assert.Equal(ProcedureUI.Custom, positions.PluginUI);
            // The only test in its test set is flagged as a tool.
            Assert.True(((TESTSET)positions.Testset).Tests.Single().AUTOMATION.ISTOOL);

            // None needs a licence: the add-on's level check lets them start at the program's level.
            Assert.All(procedures, p => Assert.Equal(string.Empty, p.GrayOutReason));
            Assert.True(instrument.Control.LDTRunTest(null, instrument, sampler, positions));
            // A run that is allowed shows no status message.
            Assert.Null(message);

            // Not for that module, and not while it is not connected.
            Assert.False(instrument.Control.LDTRunTest(null, instrument, pump, positions));
            instrument.Control.DisconnectSync();
            Assert.False(instrument.Control.LDTRunTest(null, instrument, sampler, positions));
            // The message shown on refusal is the same text as the gray-out reason of the tool
            // while the system is disconnected.
            Assert.Equal(message, instrument.Control.GetLDTPlugins(null, instrument, sampler, ProcedureTypes.Tool).Single(p => p.Name == positions.Name).GrayOutReason);
        }

        /// <summary>
        /// Starts a procedure through the bridge as the execution screen does (the system's driver
        /// named as the system, in a host) and hands back its start/done events and announced
        /// results once the run is done and the user went back.
        /// </summary>
        private static List<string> RunAsTheScreenDoes(InstrumentType instrument, ILabDevice device, ILDTPlugin procedure, Action<Control> whileShown)
        {
            var events = new List<string>();
            // MessageBoxAnswerer collects the texts of message boxes, and none may appear during
            // the run.
            using (var boxes = new MessageBoxAnswerer())
            using (var host = new Form())
            using (var controller = new LDT2Controller())
            {
                IInstrument driver = (IInstrument)instrument.Control.InstrumentDriver;
                // The driver is identified by the instrument's name, as the execution screen names
                // it.
                driver.Identifier = instrument.InstrName;
                controller.LDTStart += (s, e) => events.Add("start");
                controller.LDTDone += (s, e) => events.Add("done");
                // Each written result becomes one string: status, module, procedure name and then
                // the result text, separated by spaces.
                controller.LRSWritten += (s, lrs, status, module, name) => events.Add(string.Join(" ", status, module, name, lrs));
                host.Show();

                // The driver list handed over holds this system's driver alone.
                controller.StartTestrun(null, instrument, device, procedure, new[] { driver }, host, new LDTPrintDetails { SoftwareRevision = "InstrDiag" });
                Ui.WaitFor(() => events.Contains("done"), 60);
                // whileShown looks at the host before Release takes the procedure's screen down.
                whileShown(host);
                controller.Release();
                Assert.Empty(boxes.Texts);
            }
            return events;
        }

        [Fact]
        public void ATestRunsToItsResultAndAToolShowsItsScreenAndWaitsForTheUser()
        {
            InstrumentType instrument = AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            Ui.Run(() =>
            {
                instrument.Control.ConnectSync();
                ILabDevice sampler = instrument.GetDevice("G1329B", "DEAAC00002");
                List<ILDTPlugin> procedures = instrument.Control.GetLDTPlugins(null, instrument, sampler, ProcedureTypes.Test | ProcedureTypes.Tool);

                // The test runs with its entry (the procedure definition that its values come from).
                List<string> test = RunAsTheScreenDoes(instrument, sampler, procedures.Single(p => p.Name == "Module information"), host => { });
                // A test gives start and then done before its result.
                Assert.Equal(new[] { "start", "done" }, test.Take(2));
                Assert.StartsWith("Passed G1329B:DEAAC00002 Module information ", test.Last());
                // Splitting into at most five parts keeps the result XML whole in the last one;
                // the two-word name "Module information" uses two parts, so the parts are Passed,
                // module, Module, information and the XML.
                Assert.Contains(TESTSET.DeSerializeTestsetXML(test.Last().Split(new[] { ' ' }, 5)[4]).Tests.Single().RESULTS.Last().NAMEDVALUES.Cast<NAMEDVALUE>(), v => v.NAME == "Firmware revision");

                // The tool is not started as a test: its screen stays for the user, who goes back
                // when done.
                ILabDevice detector = instrument.GetDevice("G1315D", "DEAAD00003");
                List<string> tool = RunAsTheScreenDoes(instrument, detector, instrument.Control.GetLDTPlugins(null, instrument, detector, ProcedureTypes.Tool).Single(p => p.Name == "Spectral scan"),
                    host => Assert.True(Assert.Single(Ui.Find<Agilent.LabDeviceToolkit.Tests.LC.Detector.SpectralScanUIG1315A>(host)).Visible));
                // The tool gives only done: no start event and no result.
                Assert.Equal(new[] { "done" }, tool);
            });
            instrument.Control.DisconnectSync();
        }

        [Fact]
        public void AScreenWithAStyledListPaintsItWithoutAnUnhandledException()
        {
            InstrumentType instrument = AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            Ui.Run(() =>
            {
                instrument.Control.ConnectSync();
                ILabDevice pump = instrument.GetDevice("G1311C", "DEAAB00001");
                // The universal tools' "Tests" lists in a list view that the runner styles (its header drawn by the style).
                RunAsTheScreenDoes(instrument, pump, instrument.Control.GetLDTPlugins(null, instrument, pump, ProcedureTypes.Tool).Single(p => p.Name == "Tests"), host =>
                {
                    // Exactly one visible list view is owner-drawn, the one the style paints.
                    ListView list = Assert.Single(Ui.Find<ListView>(host), l => l.Visible && l.OwnerDraw);
                    // Refresh forces the repaint and DoEvents handles what it leaves queued, so
                    // the style's drawing code runs while the test watches.
                    list.Refresh();
                    Ui.DoEvents();
                });
            });
            instrument.Control.DisconnectSync();
        }

        [Fact]
        public void ACEFinalTestStartedAloneDoesNotStartWithoutTheModulesItsSetsFirstTestFinds()
        {
            // Only the CE module and the CE detector are served.
            standIn.Modules.Clear();
            standIn.Modules.Add(new CEModule(standIn, "G7150A", "DEAAJ00010"));
            standIn.Modules.Add(new CEDetectorModule(standIn, "G7151A", "DEAAK00011"));
            InstrumentType instrument = AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            Ui.Run(() =>
            {
                instrument.Control.ConnectSync();
                ILabDevice ce = instrument.GetDevice("G7150A", "DEAAJ00010");
                ILDTPlugin fillTray = instrument.Control.GetLDTPlugins(null, instrument, ce, ProcedureTypes.Test).Single(p => p.Name == "Fill the tray");

                List<string> run = RunAsTheScreenDoes(instrument, ce, fillTray, host => { });
                // Its steps would run on no module: it ends before it starts, with the text of the set's first test finding none.
                string ended = "Aborted by system G7150A:DEAAJ00010 Fill the tray ";
                Assert.StartsWith(ended, run.Last());
                // After the prefix comes the result XML, and the comment of its last result gives
                // the reason.
                Assert.Equal("The devices could not be found", TESTSET.DeSerializeTestsetXML(run.Last().Substring(ended.Length)).Tests.Single().RESULTS.Last().COMMENT);
            });
            instrument.Control.DisconnectSync();
        }

        [Fact]
        public void EmfCountersAreReadFromTheModulesAndThoseOverTheirLimitWarn()
        {
            StandInModule standInPump = standIn.Modules.First(m => m.Type == "G1311C");
            // 2,500,000 liters pumped is above the counter's limit of 1,000,000 (checked below),
            // so the pump warns.
            standInPump.Counters["LITR"] = 2500000;
            InstrumentType instrument = AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            ILabDevice pump = null;
            Ui.Run(() =>
            {
                instrument.Control.ConnectSync();
                pump = instrument.GetDevice("G1311C", "DEAAB00001");
                // The counters are read after the connect, on a worker thread.
                Ui.WaitFor(() => pump.EmfWarnings.Count > 0, 30);
            });

            // There is exactly one warning, and it names the counter's title.
            Assert.Contains("Liters pumped", pump.EmfWarnings.Single());
            // The detector's counters stay within their limits, so it has no warnings.
            Assert.Empty(instrument.GetDevice("G1315D", "DEAAD00003").EmfWarnings);

            // 1250 is below the limit; the worker is run directly to read the counter's fields.
            standInPump.Counters["LITR"] = 1250;
            // The worker reads from the connected driver, cast to IIxteVexDevDrv.
            LcEmfQueryWorker worker = new LcEmfQueryWorker((IIxteVexDevDrv)instrument.Control.InstrumentDriver);
            worker.StartSync();
            // Results are keyed by type:serial, and each key holds a list of counters.
            IEmfCounter liters = worker.Result["G1311C:DEAAB00001"].Single(c => c.Name == "LITR");
            Assert.Equal("Liters pumped", liters.Title);
            Assert.Equal(1250, liters.Value);
            Assert.Equal(1000000, liters.Limit);
            Assert.Equal("l", liters.Unit);
            // The detector has two counters, D_SW and D_TI.
            Assert.Equal(new[] { "D_SW", "D_TI" }, worker.Result["G1315D:DEAAD00003"].Select(c => c.Name).OrderBy(n => n));
            instrument.Control.DisconnectSync();
        }
    }
}
