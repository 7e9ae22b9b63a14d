using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.LcAddon;
using Agilent.InstrDiag.UI;
using Agilent.LabDeviceToolkit.IO;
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

        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);

        public LcAddonTests(AppDataFixture data)
        {
            standIn.Start();
            Directory.CreateDirectory(Path.Combine(AppSet.Settings.RootPath, "Internal"));
        }

        public void Dispose()
        {
            if (AppController.Instance.Data.GetSystemList().Any(s => s.SysName == LogSystem))
                AppController.Instance.RemoveSystem(LogSystem);
            RemoveLcAddon();
            foreach (string file in Directory.GetFiles(AppSet.Settings.AppDataPath, "G13*-DEAA*.xml"))
                File.Delete(file);
            standIn.Dispose();
        }

        private const string LogSystem = "LC logbook";

        /// <summary>
        /// An LC system in the program's data, connected; the add-on is kept under "Data" as the
        /// program keeps it (its modules' files are in the data folder's Data).
        /// </summary>
        private InstrumentType AddConnectedLcSystem()
        {
            typeof(LabAddons).GetMethod("AddAddon", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "Data", new LcInstrumentAddon() });
            Assert.Equal(string.Empty, AppController.Instance.AddSystem(LogSystem, new List<string> { LogSystem }, new List<string> { "127.0.0.1:" + standIn.Port }, new List<string> { LcInstrumentAddon.Name }));
            InstrumentType instrument = (InstrumentType)AppController.Instance.Data.GetSystemList().Single(s => s.SysName == LogSystem).SysInstruments.Single();
            instrument.Control.ConnectSync();
            return instrument;
        }

        /// <summary>
        /// The add-on as the program finds it (its *Main.dll in Addons) and registers it.
        /// </summary>
        internal static IAddonInstrument LoadAddon()
        {
            string dll = Directory.GetFiles(AddonFolder).Single(f => f.EndsWith("Main.dll", StringComparison.OrdinalIgnoreCase));
            PluginInfo plugin = new PluginInfo("IxteVex-CE");
            plugin.DllPath.Add(dll);
            Assert.Equal(PluginInfo.PluginType.Instrument | PluginInfo.PluginType.App, plugin.Type);

            Assembly assembly = Assembly.LoadFrom(dll);
            return (IAddonInstrument)assembly.CreateInstance(assembly.GetTypes().Single(t => typeof(IAddonInstrument).IsAssignableFrom(t)).FullName);
        }

        /// <summary>
        /// An instrument of the add-on's type added as the program adds it (its control from the
        /// add-on registered for its type).
        /// </summary>
        internal static InstrumentType AddLcInstrument(IAddonInstrument addon, int port)
        {
            typeof(LabAddons).GetMethod("AddAddon", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { AddonFolder, addon });
            InstrumentType instrument = new InstrumentType("LC " + port) { InstrType = addon.AddonName, InstrAddress = "127.0.0.1:" + port };
            LabAddons.CreateControl(instrument);
            return instrument;
        }

        /// <summary>
        /// Takes the add-on out of the program's list again: the list is one for the process, and
        /// other tests add an add-on of their own.
        /// </summary>
        internal static void RemoveLcAddon()
        {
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
                ShellKit.Field<ComboBox>(box, "cbDevices").SelectedItem = "G1311C:DEAAB00001";
                ShellKit.Field<TextBox>(box, "tbLogText").Text = "Seals replaced";
                ShellKit.Field<Button>(box, "btnOK").PerformClick();
            }

            Assert.Contains(instrument.GetDevice("G1311C", "DEAAB00001").Results, r => r.Title == "Seals replaced" && r.LogType == "Maintenance");
            using (AddLog box = new AddLog(system))
                Assert.Contains("Seals replaced", ShellKit.Field<ListBox>(box, "listBox1").Items.Cast<object>());
        }

        [Fact]
        public void ARunsResultIsKeptInItsModulesFileAndThereAfterARestart()
        {
            InstrumentType instrument = AddConnectedLcSystem();
            // as the execution screen adds the result of a finished run
            AppController.Instance.AddResult("G1329B:DEAAC00002", new LogResult { Title = "Maintenance Positions", LogType = "Result", Result = "Passed", FilePath = "positions.lrs", TimeStamp = DateTime.Now, DeviceType = "G1329B", DeviceSerial = "DEAAC00002" });
            instrument.Control.DisconnectSync();

            // The next start loads the modules from their files, those without results too.
            instrument.FreeDevices();
            instrument.LoadDevices();
            Assert.All(instrument.InstrDevList, d => Assert.IsType<LcDevice>(d));
            Assert.Contains(instrument.GetDevice("G1329B", "DEAAC00002").Results, r => r.FilePath == "positions.lrs" && r.Result == "Passed");
        }

        [Fact]
        public void TheProgramLoadsTheAddonAndConnectsAnLcSystemWithItsModules()
        {
            IAddonInstrument addon = LoadAddon();
            InstrumentType instrument = AddLcInstrument(addon, standIn.Port);
            Assert.IsType<LcController>(instrument.Control);

            Ui.Run(() =>
            {
                InstrController.Instance.ConnectInstrument(instrument);
                Assert.Equal(Status.Connecting, instrument.InstrStatus);
                Ui.WaitFor(() => instrument.InstrStatus != Status.Connecting, 60);
            });

            Assert.Equal(Status.Online, instrument.InstrStatus);
            Assert.Equal(new[] { "G1311C:DEAAB00001", "G1329B:DEAAC00002", "G1315D:DEAAD00003" }.OrderBy(s => s),
                         instrument.InstrDevList.Select(d => d.Type + ":" + d.Serial).OrderBy(s => s));
            ILabDevice pump = instrument.GetDevice("G1311C", "DEAAB00001");
            Assert.Equal("B.06.42 0042", pump.FwRevision);
            Assert.False(string.IsNullOrEmpty(pump.Name));
            // The stand-in's modules are not initialized yet.
            Assert.All(instrument.InstrDevList, d => Assert.Equal(Status.NotReady, d.Status));

            instrument.Control.DisconnectSync();
            Assert.Equal(Status.Offline, instrument.InstrStatus);
            Assert.All(instrument.InstrDevList, d => Assert.Equal(Status.Offline, d.Status));
        }

        [Fact]
        public void AnAddressWithoutInstrumentLeavesTheSystemOffline()
        {
            InstrumentType instrument = AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            standIn.Dispose();
            string message = null;
            instrument.Control.ShowStatusMessage += (sender, e) => message = e.Message;

            instrument.Control.ConnectSync();

            Assert.Equal(Status.Offline, instrument.InstrStatus);
            Assert.Empty(instrument.InstrDevList);
            Assert.Contains(instrument.InstrAddress, message);
        }

        [Fact]
        public void TheModulesProceduresComeFromTheAddonAndOnlyAllowedOnesStart()
        {
            InstrumentType instrument = AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            instrument.Control.ConnectSync();
            ILabDevice detector = instrument.GetDevice("G1315D", "DEAAD00003");
            ILabDevice pump = instrument.GetDevice("G1311C", "DEAAB00001");
            string message = null;
            instrument.Control.ShowStatusMessage += (sender, e) => message = e.Message;

            List<ILDTPlugin> detectorProcedures = instrument.Control.GetLDTPlugins(null, instrument, detector, ProcedureTypes.Test | ProcedureTypes.Tool);
            List<ILDTPlugin> pumpTests = instrument.Control.GetLDTPlugins(null, instrument, pump, ProcedureTypes.Test);
            ILDTPlugin control = detectorProcedures.Single(p => p.Name == "Instrument Control");
            ILDTPlugin detectorTests = detectorProcedures.Single(p => p.Name == "Detector Tests");

            Assert.Contains(detectorProcedures, p => p.Name == "Spectral Scan");
            Assert.DoesNotContain(pumpTests, p => p.Name == "Detector Tests");
            Assert.Equal("DetectorTests", detectorTests.ClassName);
            Assert.Equal(string.Empty, control.GrayOutReason);
            Assert.True(instrument.Control.LDTRunTest(null, instrument, detector, control));
            Assert.Null(message);

            // The program runs without a licence here (product level Basic): Full procedures stay shut.
            Assert.True(AppSet.Settings.ProductLevel < ProductLevel.Full);
            Assert.NotEqual(string.Empty, detectorTests.GrayOutReason);
            Assert.False(instrument.Control.LDTRunTest(null, instrument, detector, detectorTests));
            Assert.Equal(detectorTests.GrayOutReason, message);

            // Not for that module, and not while it is not connected.
            Assert.False(instrument.Control.LDTRunTest(null, instrument, pump, detectorTests));
            instrument.Control.DisconnectSync();
            Assert.False(instrument.Control.LDTRunTest(null, instrument, detector, control));
        }

        [Fact]
        public void EmfCountersAreReadFromTheModulesAndThoseOverTheirLimitWarn()
        {
            StandInModule standInPump = standIn.Modules.First(m => m.Type == "G1311C");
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

            Assert.Contains("Liters pumped", pump.EmfWarnings.Single());
            Assert.Empty(instrument.GetDevice("G1315D", "DEAAD00003").EmfWarnings);

            standInPump.Counters["LITR"] = 1250;
            LcEmfQueryWorker worker = new LcEmfQueryWorker((IIxteVexDevDrv)instrument.Control.InstrumentDriver);
            worker.StartSync();
            IEmfCounter liters = worker.Result["G1311C:DEAAB00001"].Single(c => c.Name == "LITR");
            Assert.Equal("Liters pumped", liters.Title);
            Assert.Equal(1250, liters.Value);
            Assert.Equal(1000000, liters.Limit);
            Assert.Equal("l", liters.Unit);
            Assert.Equal(new[] { "D_SW", "D_TI" }, worker.Result["G1315D:DEAAD00003"].Select(c => c.Name).OrderBy(n => n));
            instrument.Control.DisconnectSync();
        }
    }
}
