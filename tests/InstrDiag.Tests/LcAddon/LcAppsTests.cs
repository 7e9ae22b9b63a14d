/*
 * Drives the LC add-on's two controls, the diagnostic catalog (DiagInfo) and IPConfiguration, on a
 * real form through Ui.Run, and checks what they show, store and send. The constructor gives each
 * test a StandInServer on a free loopback port and a fresh temp folder. Dispose removes any system
 * the test added, the LC add-on, the server and the folder, because the program data is shared
 * across the collection. The catalog tests point DataStoragePath and the desktop at the temp
 * folder, so the files they write can be read after the UI run ends. The IP test adds and connects
 * a system at the server's port, saves new settings, and then reads them back from the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.LcAddon;
using Agilent.InstrDiag.LcAddon.DiagInfoApp;
using Agilent.InstrDiag.LcAddon.IPConfigurationApp;
using InstrDiag.Tests.Core;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LcAddon
{
    /// <summary>
    /// Tests in AppDataCollection share the AppDataFixture's program data, so each one has to undo
    /// what it adds.
    /// </summary>
    [Collection(AppDataCollection.Name)]
    public class LcAppsTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; standIn.Port returns the chosen one, which is
        /// used to build the instrument name and address.
        /// </summary>
        private readonly StandInServer standIn = new StandInServer(IPAddress.Loopback, 0, 0);
        /// <summary>
        /// Only the IP test sets this, and it does so before AddSystem; while it is null, Dispose
        /// has no system to remove.
        /// </summary>
        private string addedSystem;
        /// <summary>
        /// A new folder for each test instance, so files left by an earlier run cannot satisfy the
        /// file checks.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "lc-apps-" + Guid.NewGuid().ToString("N"));

        public LcAppsTests(AppDataFixture data)
        {
            standIn.Start();
            Directory.CreateDirectory(folder);
            // Directory.CreateDirectory leaves an existing folder alone, so this is harmless when
            // the folder is already there.
            Directory.CreateDirectory(Path.Combine(AppSet.Settings.RootPath, "Internal"));
        }

        public void Dispose()
        {
            // What a test added leaves the program's data, which the tests share.
            if (addedSystem != null)
            {
                AppController.Instance.RemoveSystem(addedSystem);
            }
            // The add-on is removed whether or not the test added it.
            LcAddonTests.RemoveLcAddon();
            standIn.Dispose();
            // The delete is recursive because the catalog tests leave DiagInfoData.txt and the
            // exported CSV in the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Flattens every non-null cell value of the control's only DataGridView into strings, row
        /// by row, so an item can be found without knowing its column; Single throws if there is no
        /// grid or more than one.
        /// </summary>
        private static string[] GridTexts(Control app)
        {
            DataGridView grid = Ui.Find<DataGridView>(app).Single();
            return grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Where(c => c.Value != null).Select(c => c.Value.ToString()).ToArray();
        }

        [Fact]
        public void TheDiagnosticCatalogFiltersByModuleAndLevelAndRemembersTheChoice()
        {
            Ui.Run(() =>
            {
                using (Form form = new Form())
                using (DiagInfo app = new DiagInfo { DataStoragePath = folder })
                {
                    form.Controls.Add(app);
                    form.Show();
                    app.Init();
                    ComboBox instrumentTypes = Ui.Find<ComboBox>(app).Single(c => c.Name == "cmbInstrType");
                    ComboBox levels = Ui.Find<ComboBox>(app).Single(c => c.Name == "cmbProductLevel");

                    // Index 2 of cmbInstrType selects the type whose first device is G1315D; the
                    // file checked at the end records this choice as Detectors.
                    instrumentTypes.SelectedIndex = 2;
                    Assert.StartsWith("G1315D", Ui.Find<ComboBox>(app).Single(c => c.Name == "cmbDeviceType").Text);
                    // At level 0, Module information and INIT are listed but EMF counters is not.
                    levels.SelectedIndex = 0;
                    string[] lite = GridTexts(app);
                    Assert.Contains("Module information", lite);
                    Assert.Contains("INIT (initialize module)", lite);
                    Assert.DoesNotContain("EMF counters", lite);
                    // Level 1 adds EMF counters but still leaves out Sampler Torque Test.
                    levels.SelectedIndex = 1;
                    string[] full = GridTexts(app);
                    Assert.Contains("EMF counters", full);
                    Assert.DoesNotContain("Sampler Torque Test", full);
                    // The export button is for the factory level only.
                    Assert.False(Ui.Find<Button>(app).Single(b => b.Name == "btnExport").Parent.Visible);
                    // Release runs before the control is disposed; the file check below runs after
                    // Ui.Run returns.
                    app.Release();
                }
            });

            // What was chosen is there again next time.
            Assert.Equal("Detectors", File.ReadAllLines(Path.Combine(folder, "DiagInfoData.txt"))[0]);
        }

        [Fact]
        public void TheDiagnosticCatalogExportsEveryModulesItemsOfTheChosenLevelAsCsv()
        {
            // The export writes to the desktop, which Mono takes from XDG_DESKTOP_DIR.
            string desktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            // The previous value is kept in desktop and restored in finally, because the
            // environment is process-wide and later code would otherwise write into this folder
            // after it is deleted.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", folder);
            try
            {
                Ui.Run(() =>
                {
                    using (Form form = new Form())
                    using (DiagInfo app = new DiagInfo { DataStoragePath = folder })
                    {
                        form.Controls.Add(app);
                        form.Show();
                        app.Init();
                        // Level 0 is chosen before the export; the CSV checks below confirm that
                        // EMF counters, a level-1 item, is left out.
                        Ui.Find<ComboBox>(app).Single(c => c.Name == "cmbProductLevel").SelectedIndex = 0;
                        // The button is shown at the factory level only; its job is called as its click calls it.
                        typeof(DiagInfo).GetMethod("btnExport_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app, new object[] { null, EventArgs.Empty });
                        Assert.Equal(string.Empty, Ui.Find<TextBox>(app).Single(t => t.Name == "txtDetails").Text);
                        app.Release();
                    }
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            }

            // Single expects exactly one file matching DiagnosticCatalogComplete-*.csv; the part
            // after the dash is not checked.
            string[] lines = File.ReadAllLines(Directory.GetFiles(folder, "DiagnosticCatalogComplete-*.csv").Single());
            Assert.Contains("Type, Group, Diag Item", lines);
            // Each row starts with the device type and ends with the item, so finding both G1315D
            // and G1311C rows shows that more than the selected module was exported.
            Assert.Contains(lines, l => l.StartsWith("G1315D") && l.EndsWith(", Module information"));
            Assert.Contains(lines, l => l.StartsWith("G1311C") && l.EndsWith(", Module information"));
            Assert.DoesNotContain(lines, l => l.EndsWith(", EMF counters"));
        }

        [Fact]
        public void IpConfigurationReadsAndWritesTheModulesNetworkSettingsAndRefusesAnInvalidAddress()
        {
            // The instrument name contains the port; the system name is the same text with "IP "
            // in front.
            string name = "LC " + standIn.Port;
            LcAddonTests.AddLcInstrument(new LcInstrumentAddon(), standIn.Port);
            // addedSystem is set before AddSystem, so Dispose still removes the system if the
            // assertion on the next line fails.
            addedSystem = "IP " + name;
            // AddSystem returns an empty string on success; each list holds the single entry for
            // the one instrument.
            Assert.Equal(string.Empty, AppController.Instance.AddSystem("IP " + name, new List<string> { name }, new List<string> { "127.0.0.1:" + standIn.Port }, new List<string> { LcInstrumentAddon.Name }));
            ILabInstrument instrument = AppController.Instance.Data.GetInstrList().Single(i => i.InstrName == name);
            // The instrument is connected before the control is created and initialised.
            instrument.Control.ConnectSync();

            Ui.Run(() =>
            {
                using (Form form = new Form())
                using (IPConfiguration app = new IPConfiguration())
                {
                    form.Controls.Add(app);
                    form.Show();
                    app.Init();
                    ComboBox modules = Ui.Find<ComboBox>(app).Single();
                    // The combo holds three entries, one for each module; the G1311C entry is then
                    // picked by its text.
                    Assert.Equal(3, modules.Items.Count);
                    modules.SelectedIndex = modules.Items.Cast<object>().ToList().FindIndex(m => m.ToString().Contains("G1311C"));

                    // Read-only boxes show the module's current settings and editable boxes take
                    // the new ones, so the two sets are told apart by ReadOnly.
                    List<CIPAddressBox> current = Ui.Find<CIPAddressBox>(app).Where(b => b.ReadOnly).ToList();
                    Assert.Contains(current, b => b.Value == "127.0.0.1");
                    Assert.Contains(current, b => b.Value == "255.0.0.0");
                    List<CIPAddressBox> changed = Ui.Find<CIPAddressBox>(app).Where(b => !b.ReadOnly).ToList();
                    Assert.Equal(3, changed.Count);

                    // 300 is outside the 0–255 octet range, so the box reports invalid and both
                    // CanSave and Save refuse.
                    changed[0].Value = "10.1.2.300";
                    Assert.False(changed[0].IsValid);
                    Assert.False(app.CanSave);
                    Assert.False(app.Save());
                    // The editable boxes are filled in address, mask, gateway order, which matches
                    // the LAN settings checked on the server below.
                    changed[0].Value = "10.1.2.3";
                    changed[1].Value = "255.255.0.0";
                    changed[2].Value = "10.1.0.1";
                    Assert.True(app.CanSave);
                    Assert.True(app.Save());
                    Assert.Contains(Ui.Find<CIPAddressBox>(app), b => b.ReadOnly && b.Value == "10.1.2.3");
                    app.Release();
                }
            });

            // LanSetting returns what the server received; it is read after Ui.Run, once the save
            // has completed.
            Assert.Equal("10.1.2.3", standIn.LanSetting("IP Address"));
            Assert.Equal("255.255.0.0", standIn.LanSetting("Subnet Mask"));
            Assert.Equal("10.1.0.1", standIn.LanSetting("Default Gateway"));
            // The instrument is disconnected here, and Dispose then removes its system.
            instrument.Control.DisconnectSync();
        }
    }
}
