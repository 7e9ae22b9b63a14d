/*
 * Drives the main window's screens through ShellKit helpers. The helpers open the form, navigate,
 * reach controls by their field or control names, answer dialogs and file dialogs, pump messages
 * until a condition holds, and click or read screen pixels. Each test opens the form, acts inside
 * try, and in finally closes the form and undoes what it turned on or added, such as system
 * groups, global settings, systems, plugins and temporary files. AddConnectedSystem is the usual
 * setup: one system with one instrument of the test add-on, connected and selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.UI;
using Agilent.InstrDiag.UIControls;
using Agilent.InstrDiag.UIShared.NotificationBar;
using Agilent.LabDeviceToolkit.Windows.Forms;
using InstrDiag.Tests.Core;
using Ionic.Zip;
using Xunit;

namespace InstrDiag.Tests.Shell
{
    /// <summary>
    /// Tests of one xUnit collection do not run at the same time, so these tests can share the
    /// application's data, settings and controller singletons with the collection's other tests.
    /// </summary>
    [Collection(AppDataCollection.Name)]
    public class ScreenTests
    {
        /// <summary>
        /// Returns the system named name, creating it on first use with one instrument "name stack"
        /// of the test add-on at 127.0.0.1. Either way it connects and selects it, so the screens
        /// opened afterwards show it as the current, online system.
        /// </summary>
        private static ILabSystem AddConnectedSystem(string name)
        {
            AppController app = AppController.Instance;
            // Creation is skipped for a name already listed, which lets the export-trace tests all
            // call this with "Trace LC" and share one system; an empty string from AddSystem is
            // taken as success.
            if (app.Data.GetSystemList().All(s => s.SysName != name))
                Assert.Equal(string.Empty, app.AddSystem(name, new List<string> { name + " stack" }, new List<string> { "127.0.0.1" }, new List<string> { ShellKit.AddonName }));
            InstrController.Instance.ConnectSystem(name);
            app.SelectSystem(name);
            // Single fails the test if the name is listed zero or several times.
            return app.Data.GetSystemList().Single(s => s.SysName == name);
        }

        [Fact]
        public void OverviewAddsRenamesAndDeletesGroupsAndAddsEditsRemovesAndImportsSystems()
        {
            // Turned on before the form opens, and back off in finally so later tests see the
            // overview without the group strip.
            AppSet.Settings.ShowSystemGroups = true;
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                UcLaaG overview = (UcLaaG)form.CurrentScreen;
                CustomTabControl tabs = ShellKit.Field<CustomTabControl>(overview, "tcGroups");
                // The new tab becomes the selected one, and its id is the group name the data now
                // lists.
                tabs.AddNewTab();
                string added = tabs.SelectedTabID;
                Assert.Contains(added, form.Data.GetSystemGroups());
                // Renaming the tab renames the group in the data: the old id is gone and "Bench"
                // is the selected group.
                Assert.True(tabs.RenameTab(tabs.SelectedTab, "Bench"));
                Assert.Contains("Bench", form.Data.GetSystemGroups());
                Assert.DoesNotContain(added, form.Data.GetSystemGroups());
                Assert.Equal("Bench", form.Data.GetSelectedGroup());

                // WithDialog is given the action that opens the dialog and a callback that fills
                // it in and confirms it.
                ShellKit.WithDialog<AddSystem>(() => ShellKit.Field<Button>(overview, "btnAdd").PerformClick(), dialog =>
                {
                    InstrumentProperties instrument = ShellKit.All<InstrumentProperties>(dialog).Single();
                    instrument.InstrumentName = "QC stack";
                    instrument.InstrumentAddress = "10.0.0.7";
                    ShellKit.Field<Button>(dialog, "btnOk").PerformClick();
                });
                // The new system lands in the selected group; Single fails if "Bench" holds
                // anything else.
                ILabSystem system = form.Data.GetSystemsInGroup("Bench").Single();
                Assert.Equal("QC stack", system.SysName);
                Assert.Equal(ShellKit.AddonName, system.SysInstruments.Single().InstrType);
                Assert.NotNull(ShellKit.Field<CustomUCTree>(overview, "ctSystems").Find("QC stack"));

                ShellKit.WithDialog<EditSystem>(() => ShellKit.Field<Button>(overview, "btnEdit").PerformClick(), dialog =>
                {
                    ShellKit.Find<TextBox>(dialog, "tbName").Text = "QC bench";
                    ShellKit.Find<Button>(dialog, "btnOk").PerformClick();
                });
                // The same object read before the edit now has the new name, so editing changes
                // the system in place rather than replacing it.
                Assert.Equal("QC bench", system.SysName);

                // A group that still holds systems is kept.
                using (var answerer = new MessageBoxAnswerer())
                    tabs.DeleteTab(tabs.SelectedTab);
                // The message box raised while deleting is answered by the answerer, and the group
                // survives because it still holds "QC bench".
                Assert.Contains("Bench", form.Data.GetSystemGroups());

                // Remove takes the system shown in the group, leaving "Bench" empty.
                ShellKit.Field<Button>(overview, "btnRemove").PerformClick();
                Assert.Empty(form.Data.GetSystemsInGroup("Bench"));
                // With the group empty this delete needs no answerer and removes it.
                tabs.DeleteTab(tabs.SelectedTab);
                Assert.DoesNotContain("Bench", form.Data.GetSystemGroups());

                // Another lab's data file beside the own one: one of its systems is taken over.
                string other = Path.Combine(AppSet.Settings.AppDataPath, "OtherLab");
                // The other lab's data file sits in a subfolder of the app-data path, which the
                // import dialog's tree lists as a node named by the folder's path.
                Directory.CreateDirectory(other);
                ApplicationData otherLab = new ApplicationData { DataPath = other };
                string unique;
                // The other lab holds system "Imported LC" in group "Review", with the instrument
                // "Imported stack" of the test add-on as its only instrument.
                otherLab.CreateSystem("Imported LC", "Review", out unique).InstrumentsRef.Add("Imported stack");
                otherLab.Instruments.Add(new InstrumentType("Imported stack") { InstrType = ShellKit.AddonName });
                otherLab.FileWriteTo(other, AppController.DATA_FILE_NAME);
                // The dialog is built for picking systems into the selected group and is disposed
                // when the block ends.
                using (var import = new AddReviewDlg(form.Data, FileExplorer.SelectMode.System, form.Data.GetSelectedGroup()))
                {
                    import.Show();
                    TreeView files = ShellKit.All<TreeView>(import).Single();
                    // Picks the "Imported LC" child of the top node whose name starts with the
                    // other lab's folder path.
                    files.SelectedNode = files.Nodes.Cast<TreeNode>().Single(n => n.Name.StartsWith(other)).Nodes["Imported LC"];
                    ShellKit.Field<Button>(import, "btnAdd").PerformClick();
                }
                // The imported system arrives in the own data together with its instrument.
                Assert.Equal("Imported stack", form.Data.GetSystemList().Single(s => s.SysName == "Imported LC").SysInstruments.Single().InstrName);
            }
            finally
            {
                AppSet.Settings.ShowSystemGroups = false;
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void WithSystemGroupsTheGroupStripLeavesTheFirstSystemsRowWhole()
        {
            // Groups must be shown for the strip to exist; the finally resets it.
            AppSet.Settings.ShowSystemGroups = true;
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                AddConnectedSystem("Grouped LC");
                AddConnectedSystem("Second grouped LC");
                // Each tuple is a screen type, the field name of its systems tree and the field
                // name of its group strip; the overview and firmware screens use different field
                // names.
                foreach (var screen in new[] { Tuple.Create(typeof(UcLaaG), "ctSystems", "pSystemGroups"), Tuple.Create(typeof(UcFWUpdate), "ctInstruments", "pSysGroups") })
                {
                    ShellKit.Navigate(form, screen.Item1);
                    CustomUCTree tree = ShellKit.Field<CustomUCTree>(form.CurrentScreen, screen.Item2);
                    Panel strip = ShellKit.Field<Panel>(form.CurrentScreen, screen.Item3);
                    // Waits for both added systems, so the first row is laid out beside a second
                    // one.
                    ShellKit.Pump(() => tree.Nodes.Count > 1);
                    Rectangle row = tree.Nodes[0].RectangleToScreen(tree.Nodes[0].ClientRectangle);
                    Rectangle tabs = strip.RectangleToScreen(strip.ClientRectangle);
                    Control buttons = ShellKit.Find<Panel>(form.CurrentScreen, "BottomPanel");
                    Assert.True(strip.Visible);
                    // The strip must not cover the bottom button panel.
                    Assert.False(tabs.IntersectsWith(buttons.RectangleToScreen(buttons.ClientRectangle)));
                    Assert.False(row.IntersectsWith(tabs));
                    // The first row must be below the strip and lie wholly inside the tree's
                    // client area.
                    Assert.True(tree.RectangleToScreen(tree.ClientRectangle).Contains(row));
                }
            }
            finally
            {
                AppSet.Settings.ShowSystemGroups = false;
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void OverviewListsTheModulesOfASystemAsItConnects()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                // Both systems are only added; "Idle LC" is never connected.
                foreach (string name in new[] { "Idle LC", "Bench LC" })
                    Assert.Equal(string.Empty, AppController.Instance.AddSystem(name, new List<string> { name + " stack" }, new List<string> { "127.0.0.1" }, new List<string> { ShellKit.AddonName }));
                CustomUCTree tree = ShellKit.Field<CustomUCTree>(form.CurrentScreen, "ctSystems");
                ShellKit.Pump(() => tree.Find("Bench LC", 0) != null);
                InstrController.Instance.ConnectSystem("Bench LC");
                // Connecting fills in the system's module node as a child of its row; the test
                // waits for it.
                ShellKit.Pump(() => tree.Find("Bench LC", 0).Find("G1311B:DEAB000001") != null);
                // Removed while connected, it leaves Remove off, or on for a row chosen.
                var remove = ShellKit.Field<Agilent.LabDeviceToolkit.UI.LC.TippedButton>(form.CurrentScreen, "btnRemove");
                tree.Find("Bench LC", 0).SelectNode();
                remove.PerformClick();
                ShellKit.Pump(() => true);
                // Passes if, after removal, either some row is selected or Remove is disabled, so
                // it can't be pressed with nothing chosen.
                Assert.True(tree.SelectedNode != null || !remove.Enabled);
            }
            finally
            {
                // Removed by name even when an assertion failed, so later tests start without
                // these systems.
                AppController.Instance.RemoveSystem("Bench LC");
                AppController.Instance.RemoveSystem("Idle LC");
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void ClickingASystemsNameSelectsItAndRemoveTakesThatOne()
        {
            string[] names = { "Left LC", "Right LC" };
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                foreach (string name in names)
                    Assert.Equal(string.Empty, AppController.Instance.AddSystem(name, new List<string> { name + " stack" }, new List<string> { "127.0.0.1" }, new List<string> { ShellKit.AddonName }));
                UcLaaG overview = (UcLaaG)form.CurrentScreen;
                CustomUCTree tree = ShellKit.Field<CustomUCTree>(overview, "ctSystems");
                ShellKit.Pump(() => tree.Find("Right LC", 0) != null);
                // "Left LC" is selected first, so a Remove that ignored the click would delete it
                // instead.
                tree.Find("Left LC", 0).SelectNode();

                // The user presses the mouse on the name in the other system's row.
                Label label = ShellKit.All<Label>(tree.Find("Right LC", 0)).Single(l => l.Text == "Right LC");
                // The protected OnMouseDown is reached through reflection to send a left press at
                // (5, 5) on the label without a real mouse.
                typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(label, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                ShellKit.Field<Button>(overview, "btnRemove").PerformClick();
                // Intersecting with the test's names ignores systems left by other tests; only
                // "Left LC" may remain.
                Assert.Equal(new[] { "Left LC" }, form.Data.GetSystemList().Select(s => s.SysName).Intersect(names));
            }
            finally
            {
                // Only names still listed are removed, since one was already deleted by the test.
                foreach (string name in names.Where(n => AppController.Instance.Data.GetSystemList().Any(s => s.SysName == n)))
                    AppController.Instance.RemoveSystem(name);
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void AfterARemovalRemoveStaysOffUntilARowIsChosen()
        {
            string[] names = { "Row LC1", "Row LC2", "Row LC3" };
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                foreach (string name in names)
                    Assert.Equal(string.Empty, AppController.Instance.AddSystem(name, new List<string> { name + " stack" }, new List<string> { "127.0.0.1" }, new List<string> { ShellKit.AddonName }));
                UcLaaG overview = (UcLaaG)form.CurrentScreen;
                CustomUCTree tree = ShellKit.Field<CustomUCTree>(overview, "ctSystems");
                var remove = ShellKit.Field<Agilent.LabDeviceToolkit.UI.LC.TippedButton>(overview, "btnRemove");
                ShellKit.Pump(() => tree.Find("Row LC3", 0) != null);
                // The middle row is removed so that rows remain on both sides and none is selected
                // afterwards.
                tree.Find("Row LC2", 0).SelectNode();
                remove.PerformClick();
                Assert.Null(tree.Find("Row LC2", 0));
                // No row is selected after the removal, so Remove is off.
                Assert.False(remove.Enabled);
                // The first row (the one the group falls back on) is chosen.
                tree.Nodes[0].SelectNode();
                Assert.True(remove.Enabled);
            }
            finally
            {
                foreach (string name in names.Where(n => AppController.Instance.Data.GetSystemList().Any(s => s.SysName == n)))
                    AppController.Instance.RemoveSystem(name);
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void ASystemsRowShowsItsWholeName()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                Assert.Equal(string.Empty, AppController.Instance.AddSystem("HPLC-Lab-2", new List<string> { "HPLC-Lab-2 stack" }, new List<string> { "127.0.0.1" }, new List<string> { ShellKit.AddonName }));
                CustomUCTree tree = ShellKit.Field<CustomUCTree>(form.CurrentScreen, "ctSystems");
                ShellKit.Pump(() => tree.Find("HPLC-Lab-2", 0) != null);
                Label name = ShellKit.All<Label>(tree.Find("HPLC-Lab-2", 0)).Single(l => l.Text == "HPLC-Lab-2");
                // The label's size must reach its preferred size in both directions; the message
                // shows both sizes on failure.
                Assert.True(name.Width >= name.PreferredWidth && name.Height >= name.PreferredHeight, name.Size + " for " + name.PreferredSize);
            }
            finally
            {
                AppController.Instance.RemoveSystem("HPLC-Lab-2");
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void EditSystemShowsTheWholeAddressBesideALongInstrumentName()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                // The address carries a port, giving a longer text to fit beside the long
                // instrument name.
                Assert.Equal(string.Empty, AppController.Instance.AddSystem("Quality-Control-Bench-7", new List<string> { "Quality-Control-Bench-7 stack" }, new List<string> { "127.0.0.1:50123" }, new List<string> { ShellKit.AddonName }));
                AppController.Instance.SelectSystem("Quality-Control-Bench-7");
                ShellKit.WithDialog<EditSystem>(() => ShellKit.Field<Button>(form.CurrentScreen, "btnEdit").PerformClick(), dialog =>
                {
                    // The instrument's label reads "<instrument> (<add-on name>)".
                    Label name = ShellKit.All<Label>(dialog).Single(l => l.Text == "Quality-Control-Bench-7 stack (" + ShellKit.AddonName + ")");
                    TextBox address = ShellKit.All<TextBox>(dialog).Single(t => t.Text == "127.0.0.1:50123");
                    Assert.False(name.Bounds.IntersectsWith(address.Bounds), name.Bounds + " over " + address.Bounds);
                    // The preferred height is asked for at the label's current width with no
                    // height limit, so a wrapped name must still fit in full.
                    Assert.True(name.Height >= name.GetPreferredSize(new Size(name.Width, 0)).Height, name.Size + " for " + name.GetPreferredSize(new Size(name.Width, 0)));
                    // The address box must end inside the dialog's client width.
                    Assert.True(address.Right <= dialog.ClientSize.Width, address.Bounds + " in " + dialog.ClientSize);
                    // Cancel closes the dialog without saving.
                    ShellKit.All<Button>(dialog).Single(b => b.Text == "Cancel").PerformClick();
                });
            }
            finally
            {
                AppController.Instance.RemoveSystem("Quality-Control-Bench-7");
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void DiagnosticsListsAModulesProceduresAndStartsOneOnTheExecutionScreen()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                // The system must be connected for its module to show in the diagnostics tree.
                ILabSystem system = AddConnectedSystem("Diag LC");
                ShellKit.Navigate(form, typeof(UcDiagnostic));
                UcDiagnostic diagnostics = (UcDiagnostic)form.CurrentScreen;
                // Checking this box lists the module's test procedures in the grid.
                ShellKit.Field<CheckBox>(diagnostics, "cbTests").Checked = true;
                ShellKit.Field<CustomUCTree>(diagnostics, "ctSystems").Find("G1311B:DEAB000001").SelectNode();
                DataGridView procedures = ShellKit.Field<DataGridView>(diagnostics, "dgvPlugins");
                // Waits until the grid holds exactly the one procedure of the test add-on.
                ShellKit.Pump(() => procedures.Rows.Count == 1);
                Assert.Equal("Pressure Test", procedures.Rows[0].Cells[0].Value);

                Button start = ShellKit.Field<Button>(diagnostics, "btnStart");
                ShellKit.Pump(() => start.Enabled);
                start.PerformClick();
                // The adapter keeps the started procedures in order; the last entry is the one
                // just started.
                Assert.Equal("PressureTest", ShellKit.Adapter.Started.Last().Id);
                // Starting a procedure switches to the execution screen.
                Assert.IsType<UcLDTExecution>(form.CurrentScreen);
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void TheUpdateNoticeShowsItsButtonsTextsAndNotNowRemovesIt()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                // The notice as the update check raises it.
                UIController.Instance.ShowNotification(new NotificationMessage
                {
                    Id = "updateInfo", Message = "A new update is available.", Severity = MessageSeverity.Warning,
                    ActionButtons = new[]
                    {
                        new ActionButton { Text = "Go to updates" },
                        new ActionButton { Text = "Not now", Callback = message => UIController.Instance.RemoveNotification(message) },
                    },
                });
                // Single fails if the form holds no notification bar or more than one.
                NotificationBar bar = ShellKit.All<NotificationBar>(form).Single();
                ShellKit.Pump(() => bar.Visible);
                // The "X" button is left out, so only the notice's action buttons are checked, in
                // order.
                List<Button> buttons = ShellKit.All<Button>(bar).Where(b => b.Text != "X").ToList();
                Assert.Equal(new[] { "Go to updates", "Not now" }, buttons.Select(b => b.Text));

                // Within its border each button shows its text: dark pixels on the button's face.
                foreach (Button button in buttons)
                {
                    button.Refresh();
                    // The shot leaves 4 pixels on each side for the border: a 100 x 30 button
                    // gives a 92 x 22 shot copied from the button's point (4, 4).
                    using (Bitmap shot = new Bitmap(button.Width - 8, button.Height - 8))
                    using (Graphics screen = Graphics.FromImage(shot))
                    {
                        screen.CopyFromScreen(button.PointToScreen(new Point(4, 4)), Point.Empty, shot.Size);
                        // Any pixel with brightness below 0.4 counts as text; a face without one
                        // fails with the button's text.
                        Assert.True(Enumerable.Range(0, shot.Width).Any(x => Enumerable.Range(0, shot.Height).Any(y => shot.GetPixel(x, y).GetBrightness() < 0.4)), button.Text + " shows no text");
                    }
                }

                // Clicks the middle of "Not now", whose callback removes the notice, so the bar is
                // expected to hide.
                ShellKit.ClickAt(buttons[1], new Point(buttons[1].Width / 2, buttons[1].Height / 2));
                ShellKit.Pump(() => !bar.Visible);
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void TheNavigationShowsARenamedSystemsNewNameAlone()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                // The long name of wide letters takes much more room than the new name, so
                // leftovers of it would lie where the check below looks.
                AddConnectedSystem("Nav WWWWWWWWWWWW LC");
                NavBase navSystem = ShellKit.Field<NavBase>(form, "navSystem");
                // Waits for the navigation to show the system by its first name before renaming
                // it.
                ShellKit.Pump(() => navSystem.Visible && navSystem.Headline == "Nav WWWWWWWWWWWW LC");
                ShellKit.WithDialog<EditSystem>(() => ShellKit.Field<Button>(form.CurrentScreen, "btnEdit").PerformClick(), dialog =>
                {
                    ShellKit.Find<TextBox>(dialog, "tbName").Text = "Nav LC";
                    ShellKit.Find<Button>(dialog, "btnOk").PerformClick();
                });
                ShellKit.Pump(() => navSystem.Headline == "Nav LC");
                TransparentLabel headline = ShellKit.Field<TransparentLabel>(navSystem, "lblHeadline");
                headline.Refresh();

                // Beyond the new name the headline shows the navigation's background, not the old name.
                using (Bitmap shot = new Bitmap(headline.Width, headline.Height))
                using (Graphics screen = Graphics.FromImage(shot))
                using (Graphics label = headline.CreateGraphics())
                {
                    screen.CopyFromScreen(headline.PointToScreen(Point.Empty), Point.Empty, headline.Size);
                    // The new name's measured width plus 2 pixels marks where the name ends; every
                    // pixel from there to the label's right edge must match the navigation's
                    // background colour.
                    int nameEnd = (int)label.MeasureString("Nav LC", headline.Font).Width + 2;
                    for (int x = nameEnd; x < shot.Width; x++)
                        for (int y = 0; y < shot.Height; y++)
                            Assert.Equal(navSystem.BackColor.ToArgb(), shot.GetPixel(x, y).ToArgb());
                }
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void LogsAreFilteredAnEntryIsAddedAndAResultIsReviewedAndPrinted()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                ILabSystem system = AddConnectedSystem("Logs LC");
                ILabDevice module = system.SysInstruments.Single().InstrDevList.Single();
                // The result file name is relative; it is written into the LRS folder, and the log
                // entry refers to it by that name.
                string lrs = "PressureTest_logs.lrs";
                // A passed Pressure Test run three days ago, lasting five minutes.
                new Agilent.LabDeviceToolkit.Xml.TESTSET { Items = new object[] { new Agilent.LabDeviceToolkit.Xml.TEST { NAME = "Pressure Test", RESULTS = new[] { new Agilent.LabDeviceToolkit.Xml.RESULT { TESTSTATUS = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed, TESTSTARTTIME = DateTime.Now.AddDays(-3), TESTSTOPTIME = DateTime.Now.AddDays(-3).AddMinutes(5) } } } } }.SerializeToXMLFile(AppSet.Settings.LrsPath, lrs);
                // The log entry has the same time as the file's run, three days ago, which the
                // time filter below relies on.
                module.AddResult(new LogResult { Title = "Pressure Test", LogType = "Result", Result = "Passed", FilePath = lrs, TimeStamp = DateTime.Now.AddDays(-3), DeviceType = module.Type, DeviceSerial = module.Serial });

                // The overview's Add button holds the focus, as after the program's start.
                form.Activate();
                ShellKit.Field<Control>(form.CurrentScreen, "btnAdd").Focus();
                ShellKit.Navigate(form, typeof(UcLogsResults));
                UcLogsResults logs = (UcLogsResults)form.CurrentScreen;
                LogGridView grid = ShellKit.Field<LogGridView>(logs, "mLogView");
                // Waits until the grid holds the single result.
                ShellKit.Pump(() => grid.Data.Count == 1);
                ShellKit.Field<ListBox>(logs, "lbTime").SelectedIndex = 2; // last 24 hours
                // A result three days old is outside the last 24 hours, so the list empties.
                Assert.Empty(grid.Data);
                ShellKit.Field<ListBox>(logs, "lbTime").SelectedIndex = 0; // all

                // The user clicks the result, the list's only row.
                DataGridView rows = ShellKit.All<DataGridView>(grid).Single();
                // The row's visible rectangle, cut to what is displayed, gives the click point in
                // its middle.
                Rectangle row = rows.GetRowDisplayRectangle(0, true);
                ShellKit.ClickAt(rows, new Point(row.X + row.Width / 2, row.Y + row.Height / 2));
                Assert.True(ShellKit.Field<Button>(logs, "btnPrint").Enabled);
                ShellKit.Field<Button>(logs, "btnPrint").PerformClick();
                // Print opens exactly one report viewer inside the form.
                Assert.Single(ShellKit.All<Agilent.InstrDiag.Reporting.LrsReportViewer>(form));
                ShellKit.Field<Button>(logs, "btnReview").PerformClick();
                Assert.IsType<UcLDTReview>(form.CurrentScreen);
                // Review replaces the screen; HideLDT brings the logs screen back.
                form.HideLDT();
                Assert.IsType<UcLogsResults>(form.CurrentScreen);

                // The new entry is added to the module's results under the typed text as its
                // title.
                ShellKit.WithDialog<AddLog>(() => ShellKit.Field<Button>(logs, "btnAddLog").PerformClick(), dialog =>
                {
                    ShellKit.Field<TextBox>(dialog, "tbLogText").Text = "Seals replaced";
                    ShellKit.Field<Button>(dialog, "btnOK").PerformClick();
                });
                Assert.Contains(module.Results, r => r.Title == "Seals replaced");
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void LogsAreExportedToAZipThatLoadsForReview()
        {
            DaidalosMainForm form = ShellKit.Open();
            // A unique name in the temp folder, deleted in finally.
            string zipPath = Path.Combine(Path.GetTempPath(), "logs-" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                ILabSystem system = AddConnectedSystem("Export LC");
                ILabDevice module = system.SysInstruments.Single().InstrDevList.Single();
                module.AddResult(new LogResult { Title = "Leak Test", LogType = "Result", Result = "Passed", TimeStamp = DateTime.Now, DeviceType = module.Type, DeviceSerial = module.Serial });
                ShellKit.Navigate(form, typeof(UcLogsResults));
                UcLogsResults logs = (UcLogsResults)form.CurrentScreen;
                LogGridView grid = ShellKit.Field<LogGridView>(logs, "mLogView");
                ShellKit.Pump(() => grid.Data.Any(r => r.Title == "Leak Test"));

                // The export runs with ShellKit's window-thread helper in scope, and
                // WithFileDialog answers the save dialog with zipPath.
                using (ShellKit.OnWindowThread(form))
                    ShellKit.WithFileDialog(() => ShellKit.Field<Button>(logs, "btnExport").PerformClick(), zipPath);
                // The zip must hold the application's data file.
                using (ZipFile zip = ZipFile.Read(zipPath))
                    Assert.Contains(AppController.DATA_FILE_NAME, zip.EntryFileNames);

                // The exported file loads as outside data: its system is offered as a filter.
                ShellKit.WithFileDialog(() => ShellKit.Field<Button>(logs, "btnLoad").PerformClick(), zipPath);
                // The loaded data's instrument is listed among the instrument filters.
                Assert.Contains("Export LC stack", ShellKit.Field<ListBox>(logs, "lbInstr").Items.Cast<object>().Select(Convert.ToString));
            }
            finally
            {
                ShellKit.Close(form);
                // Deleting the zip comes after closing the form.
                File.Delete(zipPath);
            }
        }

        [Fact]
        public void FirmwareScreenConnectsTheAddOnsUpdatePanelForAnInstrumentOfTheGroup()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                ILabSystem system = AddConnectedSystem("Firmware LC");
                // The diagnostics screen, seen before, stays with the window.
                ShellKit.Navigate(form, typeof(UcDiagnostic));
                // Opening diagnostics first means that screen exists when the system goes offline
                // below.
                ShellKit.Navigate(form, typeof(UcFWUpdate));
                // One header per instrument; the test's header is found by its instrument's name.
                FWUHeader header = ShellKit.All<FWUHeader>(form.CurrentScreen).Single(h => h.HeaderName == "Firmware LC stack");
                // The screen's header labels lie on its header bar, not over the instruments' rows.
                Control tree = ShellKit.Field<CustomUCTree>(form.CurrentScreen, "ctInstruments");
                // No transparent label of the screen may overlap the instruments' tree.
                Assert.All(ShellKit.All<TransparentLabel>(form.CurrentScreen), l => Assert.False(l.RectangleToScreen(l.ClientRectangle).IntersectsWith(tree.RectangleToScreen(tree.ClientRectangle))));

                // Connecting for the update frees the instrument from the program's own connection
                // and connects the add-on's update panel, which gets the firmware folder.
                ShellKit.Find<Button>(header, "btnConnect").PerformClick();
                // The add-on's panel is tagged with the instrument's name.
                ShellKit.FwUpdate panel = ShellKit.All<ShellKit.FwUpdate>(form.CurrentScreen).Single(p => (string)p.Tag == "Firmware LC stack");
                Assert.True(panel.IsConnected);
                Assert.Equal(AppSet.Settings.FWUpdatePath, panel.FirmwarePath);
                // Waits until the program's own connection to the instrument has been let go.
                ShellKit.Pump(() => system.SysInstruments.Single().InstrStatus == Status.Offline);
                // That the system went offline for the update neither leaves the firmware screen nor tells of an aborted diagnostic.
                Application.DoEvents();
                Assert.IsType<UcFWUpdate>(form.CurrentScreen);
                Assert.DoesNotContain("aborted", ShellKit.AllText(form));
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void FirmwareScreenReturnsTheSystemsOfAnAddOnsOwnUpdatePanelBesideAnOlderKindOfPanel()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                AddConnectedSystem("Firmware LC");
                ShellKit.Navigate(form, typeof(UcFWUpdate));
                FWUHeader header = ShellKit.All<FWUHeader>(form.CurrentScreen).Single(h => h.HeaderName == "Firmware LC stack");
                ShellKit.Find<Button>(header, "btnConnect").PerformClick();

                // An add-on's own panel that freed a system too goes back offline: its systems are returned.
                var systems = ShellKit.Field<Dictionary<object, List<ILabSystem>>>(form.CurrentScreen, "systemsThatNeedToBeReconnected");
                // A second panel of the LC add-on's own kind is added with an empty list of
                // systems.
                var panel = new Agilent.InstrDiag.LcAddon.FwUpdateControl();
                systems.Add(panel, new List<ILabSystem>());
                // The private ReconnectSystems is invoked for that panel only.
                typeof(UcFWUpdate).GetMethod("ReconnectSystems", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form.CurrentScreen, new object[] { panel });
                // Its entry is removed, while the entry left by the connect, of the other kind of
                // panel, stays as the only one.
                Assert.False(systems.ContainsKey(panel));
                Assert.Single(systems);
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void ConfigurationShowsItsPagesAndRefusesAKeyThatIsNotValid()
        {
            // The workgroup settings and data sharing pages are listed when the settings ask for them.
            IUserSettings global = UserSettings.GetGlobalInstance();
            // Set before the form opens; reset to false in finally.
            global.Set("labs.workgroupSettingsInConfig", true);
            global.Set("labs.dataSharingInConfig", true);
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                ShellKit.Navigate(form, typeof(UcConfig));
                UcConfig config = (UcConfig)form.CurrentScreen;
                CustomUcList pages = ShellKit.Field<CustomUcList>(config, "customUcList1");
                Panel page = ShellKit.Field<Panel>(config, "panelConfig");
                var shown = new Dictionary<string, Type>();
                // Selects each page in turn and records the type of the first control put into the
                // page panel, or null for an empty panel.
                foreach (CustomUcListItem item in pages.Items)
                {
                    pages.SetSelectedItem(item.DisplayControl);
                    shown[item.DisplayControl.Name] = page.Controls.Count == 0 ? null : page.Controls[0].GetType();
                }
                Assert.Equal(typeof(ConfigSW), shown["Software"]);
                Assert.Equal(typeof(ConfigAppsAddons), shown["Extensions"]);
                Assert.Equal(typeof(ConfigAbout), shown["About"]);
                // The data sharing page shows a picture.
                Assert.Equal(typeof(PictureBox), shown["DataSharing"]);
                Assert.Equal(typeof(ConfigGlobalSettings), shown["GlobalSettings"]);
                pages.SetSelectedItem(pages.Items.Single(i => i.DisplayControl.Name == "GlobalSettings").DisplayControl);
                // The global settings grid lists the key set at the start.
                Assert.Contains(ShellKit.All<DataGridView>(page).Single().Rows.Cast<DataGridViewRow>(), r => (string)r.Cells[0].Value == "labs.dataSharingInConfig");
                // The contacts (traceability) page needs a level above CE, which no key gives here.
                Assert.DoesNotContain("Trace", shown.Keys);

                pages.SetSelectedItem(pages.Items.Single(i => i.DisplayControl.Name == "License").DisplayControl);
                ConfigLicenses licenses = (ConfigLicenses)page.Controls[0];
                // The count before the key is entered; an invalid key must leave it unchanged.
                int held = LicenseController.Instance.Licenses.Count();
                ShellKit.Find<TextBox>(licenses, "tbKey").Text = "ABCD-EFGH-IJKL-MNOP";
                ShellKit.Find<Button>(licenses, "btnAdd").PerformClick();
                Assert.Equal(held, LicenseController.Instance.Licenses.Count());
            }
            finally
            {
                global.Set("labs.workgroupSettingsInConfig", false);
                global.Set("labs.dataSharingInConfig", false);
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void AppsScreenListsTheAppsThatNeedNoMissingKeyAndRunsNoneAboveTheLicenceLevel()
        {
            DaidalosMainForm form = ShellKit.Open();
            // The built-in apps' add-on as the program finds it (Addons/CommonApps), and this
            // assembly with an app that only a key of product 4711 unlocks.
            string folder = Path.Combine(Path.GetTempPath(), "apps-" + Guid.NewGuid().ToString("N"), "CommonApps");
            Directory.CreateDirectory(folder);
            // All CommonApps assemblies beside the test's own reference are copied, so the add-on
            // loads from the new folder.
            foreach (string dll in Directory.GetFiles(Path.GetDirectoryName(typeof(Agilent.InstrDiag.CommonApps.Relax).Assembly.Location), "Agilent.InstrDiag.CommonApps*.dll"))
                File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
            var plugins = new[]
            {
                new PluginInfo("ShellApps") { DllPath = new List<string> { typeof(ShellKit).Assembly.Location } },
                new PluginInfo("CommonApps") { DllPath = new List<string> { Path.Combine(folder, "Agilent.InstrDiag.CommonAppsMain.dll") } }
            };
            // Both plugins are registered before the apps screen is opened and removed in finally.
            ShellKit.Plugins().Plugins.AddRange(plugins);
            try
            {
                // The counter of created licensed apps before navigating; a higher count after it
                // shows this assembly's app was created.
                int created = ShellKit.LicensedApp.Created;
                ShellKit.Navigate(form, typeof(UcApps));
                Assert.True(ShellKit.LicensedApp.Created > created);
                // No key is valid, so the level is the lowest; the apps bound to no product key
                // are listed (not the telnet console, which needs the LC add-on, nor the audit-log
                // app, which needs WPF).
                Assert.Equal(ProductLevel.Basic, AppSet.Settings.ProductLevel);
                UcApps apps = (UcApps)form.CurrentScreen;
                List<AppPanel> tiles = ShellKit.All<AppPanel>(apps).ToList();
                // Sorted by name, so the order the tiles appear in does not matter.
                Assert.Equal(new[] { "Relax", "ShareClient", "SimulationStarter" }, tiles.Select(t => t.AppType.Name).OrderBy(n => n));

                // Each asks for a licensed level: started, it shows disabled beside the licence
                // note and is not run.
                tiles.Single(t => t.AppType.Name == "Relax").PerformClick();
                // The app's control is in the display panel but disabled.
                Assert.False(ShellKit.All<UserControl>(ShellKit.Field<Panel>(apps, "pCalcDisplay")).Single(c => c.GetType().Name == "Relax").Enabled);
                Assert.True(ShellKit.Field<Label>(apps, "lblLicense").Visible);
                // No app became the active one.
                Assert.Null(ShellKit.Field<IAppScreen>(apps, "mActiveApp"));
            }
            finally
            {
                foreach (PluginInfo plugin in plugins)
                    ShellKit.Plugins().Plugins.Remove(plugin);
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void ExportTraceKeepsTheSavedTargetFolderThatExists()
        {
            DaidalosMainForm form = ShellKit.Open();
            // The folder exists before the settings are saved; it is deleted after the form
            // closes.
            string folder = Path.Combine(Path.GetTempPath(), "trace-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                AddConnectedSystem("Trace LC");
                // Saves the folder as the target in the user settings, where the dialog reads it.
                new ExportTraceConfiguration { TargetDirectory = folder }.SetUserSettings();
                ConfigExportTraceDialog dialog = form.ShowExportTrace();
                Assert.Equal(folder, dialog.Control.Configuration.TargetDirectory);
            }
            finally
            {
                ShellKit.Close(form);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ExportTraceBackOnItsFirstPageIsAtItsFirstStep()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                AddConnectedSystem("Trace LC");
                ConfigExportTrace wizard = form.ShowExportTrace().Control;
                // Next moves from step 0 to step 1.
                ShellKit.Find<Button>(wizard, "nextButton").PerformClick();
                Assert.Equal(1, wizard.Index);
                // SelectFirstPage is private and reached through reflection.
                typeof(WizardBase).GetMethod("SelectFirstPage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(wizard, null);
                Assert.Equal(0, wizard.Index);
                // On the first step Back is off.
                Assert.False(ShellKit.Find<Button>(wizard, "previousButton").Enabled);
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void ExportTraceTakesTheLogAndTraceFilesOnlyAsTheirBoxesAreTicked()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                AddConnectedSystem("Trace LC");
                ConfigExportTraceDialog dialog = form.ShowExportTrace();
                ExportTraceConfiguration configuration = dialog.Control.Configuration;
                // Ticking and then unticking checks both directions of the binding.
                foreach (bool ticked in new[] { true, false })
                {
                    ShellKit.Field<CheckBox>(dialog.Control, "labAdvisorLogCheckBox").Checked = ticked;
                    ShellKit.Field<CheckBox>(dialog.Control, "licopTraceCheckBox").Checked = ticked;
                    // The configuration taken before the loop shows each change, so the boxes
                    // write straight into it.
                    Assert.Equal(ticked, configuration.IsExportLabAdvisorLogsAndDumps);
                    Assert.Equal(ticked, configuration.IsExportLicopTrace);
                }
            }
            finally
            {
                ShellKit.Close(form);
            }
        }

        [Fact]
        public void ExportTraceWritesTheZipWithTheSystemReportAndSystemInformation()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                AddConnectedSystem("Trace LC");
                ConfigExportTraceDialog dialog = form.ShowExportTrace();
                ExportTraceConfiguration configuration = dialog.Control.Configuration;
                // A fresh target folder in temp, so no earlier zip is found.
                configuration.TargetDirectory = Path.Combine(Path.GetTempPath(), "trace-" + Guid.NewGuid().ToString("N"));
                // The logs and dumps are left out of the export.
                configuration.IsExportLabAdvisorLogsAndDumps = false;
                bool ended = false;
                // ended is set either by the dialog's event or by the progress callback once its
                // state is Idle, in which case the callback also keeps the message.
                dialog.ExportEnded += (s, e) => ended = true;
                string problem = null;
                // If starting fails, the kept message becomes the assertion's text.
                bool started = dialog.Control.CreateZipFile(p => { if (p.State == ExportTraceController.CreateZipProgressState.Idle) { ended = true; problem = p.Message; } });
                Assert.True(started, problem);
                // Waits until the export has ended and its zip exists.
                ShellKit.Pump(() => ended && File.Exists(configuration.TargetFileNamePath));
                using (ZipFile zip = ZipFile.Read(configuration.TargetFileNamePath))
                {
                    Assert.Contains("SystemInformation.txt", zip.EntryFileNames);
                    Assert.Contains("ContactInformation.txt", zip.EntryFileNames);
                    string report;
                    // The system report is read from the zip as text; it must name the system's
                    // instrument.
                    using (var reader = new StreamReader(zip["SystemReport.xml"].OpenReader()))
                        report = reader.ReadToEnd();
                    Assert.Contains("Trace LC stack", report);
                }
            }
            finally
            {
                ShellKit.Close(form);
            }
        }
    }
}
