using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.CommonApps;
using Agilent.InstrDiag.CommonApps.AuditLog;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.AuditLog;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UI;
using InstrDiag.Tests.Core;
using InstrDiag.Tests.LicopIO;
using InstrDiag.Tests.Shell;
using Xunit;

namespace InstrDiag.Tests.CommonApps
{
    /// <summary>
    /// The built-in apps (part 042), each created and started as the Apps screen starts it
    /// (a new instance, its data folder, Init), past the screen's licence check.
    /// </summary>
    [Collection(AppDataCollection.Name)]
    public class CommonAppsTests
    {
        /// <summary>
        /// A new empty folder under the temp path, unique per call through a GUID, so no test sees
        /// another's saved data.
        /// </summary>
        private static string DataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "apps-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void AddOnOffersItsAppsToTheProgramsTypeScan()
        {
            // The add-on's folder as the program finds it: Addons/CommonApps/*Main.dll. Its audit-log
            // app needs WPF: under Mono its WPF list type does not load and the app cannot be created,
            // which leaves out that app alone, neither the others nor the add-on.
            string folder = Path.Combine(DataFolder(), "CommonApps");
            Directory.CreateDirectory(folder);
            // Every assembly whose name starts with the add-on's prefix is copied from the test
            // output folder, so the add-on's main assembly finds its companions beside it.
            foreach (string dll in Directory.GetFiles(Path.GetDirectoryName(typeof(Relax).Assembly.Location), "Agilent.InstrDiag.CommonApps*.dll"))
                File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
            var info = new PluginInfo("CommonApps") { DllPath = new List<string> { Path.Combine(folder, "Agilent.InstrDiag.CommonAppsMain.dll") } };
            ShellKit.Plugins().Plugins.Add(info);
            try
            {
                Assert.True(info.HasTypeMask(PluginInfo.PluginType.App));
                var apps = info.GetInstances<IAppScreen>().Select(a => a.GetType()).ToList();
                // The type names are sorted before the comparison, so the order in which the
                // plugin yields its instances does not matter.
                Assert.Equal(new[] { "AppTelnetConsole", "Relax", "ShareClient", "SimulationStarter" }, apps.Select(t => t.Name).OrderBy(n => n));
                Assert.NotEqual(PluginInfo.PluginState.LOADFAILED, info.State);
            }
            finally
            {
                // The plugin is removed in finally so that later tests scanning the plugin list do
                // not see this temporary add-on.
                ShellKit.Plugins().Plugins.Remove(info);
            }
        }

        [Fact]
        public void BoxWorldLoadsALevelPushesUndoesAndDetectsTheSolvedLevel()
        {
            string data = DataFolder();
            using (var game = new Relax { DataStoragePath = data })
            {
                game.Init();
                RelaxRules rules = ShellKit.Field<RelaxRules>(game, "relaxRules");
                Assert.Equal(6, rules.LevelWidth);
                Item box = (Item)rules.Boxes[0];

                // Moving right by one pushes the first box from x 2 to 3; undoing puts it back at
                // 2 and sets the move count to 0, and a move left is refused with null.
                Assert.NotNull(rules.TryMove(1, 0, true).boxPushed);
                Assert.Equal(3, box.x);
                rules.UndoMove();
                Assert.Equal(2, box.x);
                Assert.Equal(0, rules.MoveCount);
                Assert.Null(rules.TryMove(-1, 0, true));

                // A key-down message (0x100) for the Right arrow, fed straight to the game's
                // message filter as if the form had received it.
                var key = Message.Create(IntPtr.Zero, 0x100, (IntPtr)(int)Keys.Right, IntPtr.Zero);
                Assert.True(game.PreFilterMessage(ref key));
                // Two pushes right solve the level; the third message is no longer taken by the
                // filter once the level is solved.
                Assert.True(game.PreFilterMessage(ref key));
                Assert.True(rules.Solved);
                Assert.False(game.PreFilterMessage(ref key));
                game.Release();
            }
            // Read only after the using block, so the file is checked once the game has been
            // released and disposed.
            Assert.Equal("User1|2", File.ReadAllLines(Path.Combine(data, "RelaxData.txt"))[0]);
        }

        [Fact]
        public void SimulatorStarterListsItsSimulatorsStartsOneAndAsksToAddItsSystem()
        {
            string data = DataFolder();
            string simulator = Path.Combine(Path.GetDirectoryName(typeof(CommonAppsTests).Assembly.Location), "LicopModuleStandIn.exe");
            File.WriteAllLines(Path.Combine(data, "SimStarterData.txt"), new[] { "LC stand-in|G1311C|A.06.01|" + simulator });
            using (var starter = new SimulationStarter { DataStoragePath = data })
            using (new MessageBoxAnswerer())
            {
                var requests = new List<AppCallEventArgs>();
                starter.CallbackEvent += (s, e) => requests.Add(e);
                starter.Init();
                DataGridView list = ShellKit.Field<DataGridView>(starter, "dgvSims");
                // The list's second column shows the second field of the data line.
                Assert.Equal("G1311C", list.Rows[0].Cells[1].Value);

                list.Rows[0].Selected = true;
                // The private click handler is called directly, as a click on Start would, with
                // the first row selected.
                starter.GetType().GetMethod("btnStart_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(starter, new object[] { null, EventArgs.Empty });
                Process started = ShellKit.Field<List<Process>>(starter, "mSims").Single();
                try
                {
                    Assert.False(started.HasExited);
                }
                finally
                {
                    started.Kill();
                }
                Assert.Equal(AppActions.AddSystem, requests.Single().Action);
                // Starting a simulator also asks the host, through the callback event, to add a
                // system with these parameters.
                Assert.Equal("HW Simulation,localhost,IxteVex", requests.Single().Parameter);
            }
        }

        [Fact]
        public void DataSharingAppOpensTheDataSharingConfiguration()
        {
            var form = ShellKit.Open();
            try
            {
                var app = new ShareClient { DataStoragePath = DataFolder() };
                // The app is placed on the shell form so that its Init can switch the form's
                // current screen.
                form.Controls.Add(app);
                app.Init();
                ShellKit.Pump(() => form.CurrentScreen is UcConfig);
                // The configuration panel must hold exactly one control, a picture box.
                Assert.IsType<PictureBox>(ShellKit.Field<Panel>(form.CurrentScreen, "panelConfig").Controls.Cast<Control>().Single());
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void AuditLogListsOnlyOwnEntriesWithoutTheForeignViewPermissionAndNarrowsByFilters()
        {
            // Logged before anyone is signed in, so this entry belongs to no user and must later
            // be hidden.
            AuditLogController.Log(new LogData { Facility = "license", Id = "added", Severity = Severity.INFO, MessageLocalized = "nobody's entry" });
            var rows = new AuditLogCollection(AuditLogController.Instance);
            int all = rows.Count;
            var provider = AuthController.Instance.Providers.OfType<IAuthProviderCustomLoginControlProvider>().Single(p => p.AddonId == "legacyAuth");
            // Full traceability must be on for the legacy login to run with per-user rights.
            UserSettings.GetSharedInstance("authentication.legacy").Set("full_traceability", true);
            IUser user;
            using (var control = provider.GetLoginControl(null))
            {
                control.Controls.Find("userName", true).Single().Text = AppDataFixture.Operator;
                control.Controls.Find("password", true).Single().Text = AppDataFixture.OperatorPassword;
                user = control.Login();
            }
            AuthController.Instance.Enabled = true;
            AuthController.Instance.SetCurrentUserAndProvider(provider, user);
            try
            {
                AuditLogController.Log(new LogData { Facility = "auth", Id = "own", Severity = Severity.WARNING, MessageLocalized = "own entry" });
                AuditLogController.Log(new LogData { Facility = "backup", Id = "own", Severity = Severity.INFO, MessageLocalized = "own backup" });
                rows.Refresh();
                // The backup entry, logged last, comes first: rows are listed newest first.
                Assert.Equal(new[] { "own backup", "own entry" }, rows.Select(r => r.Message).Take(2));
                Assert.All(rows, r => Assert.Equal(user.DisplayName, r.User));
                // Fewer rows than before plus the two new ones, because entries of other users,
                // the first one included, are now left out.
                Assert.True(rows.Count < all + 2);

                rows.FacilityFilter = new FacilityFilterItem("auth");
                Assert.Contains(rows, r => r.Message == "own entry");
                Assert.DoesNotContain(rows, r => r.Message == "own backup");
                rows.NodeFilter = new NodeFilterItem("other-node");
                // A node that wrote no entries leaves the list empty.
                Assert.Equal(0, rows.Count);
            }
            finally
            {
                // Sign-out and disabling in finally keep later tests of the collection free of a
                // signed-in user.
                AuthController.Instance.SetCurrentUserAndProvider(null, null);
                AuthController.Instance.Enabled = false;
            }
        }
    }

    /// <summary>
    /// The telnet console against the LAN card of the LC module stand-in.
    /// </summary>
    [Collection(AppDataCollection.Name)]
    public class TelnetConsoleTests : StandInTest
    {
        [Fact]
        public void TelnetConsoleConnectsAndShowsTheLanCardsAnswer()
        {
            using (var console = new AppTelnetConsole { DataStoragePath = Path.GetTempPath() })
            {
                // The control's handle is created before Init, which the console's text box needs.
                console.CreateControl();
                console.Init();
                RichTextBox text = console.Controls.OfType<RichTextBox>().Single();
                // Types a line the way a user would: text appended, caret moved to the end, then
                // the private key handler called with Return.
                Action<string> type = line =>
                {
                    text.AppendText(line);
                    text.SelectionStart = text.Text.Length;
                    console.GetType().GetMethod("Txt_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(console, new object[] { text, new KeyEventArgs(Keys.Return) });
                };
                type("127.0.0.1:" + StandIn.TelnetPort);
                ShellKit.Pump(() => text.Text.Contains("Send '/' for settings"));
                type("/");
                ShellKit.Pump(() => text.Text.Contains("lc-standin"));
            }
        }
    }
}
