/*
 * End-to-end tests of the program's shell. One test starts the executable under mono as a separate
 * process and reads its windows with xwininfo. The others open the main window in-process through
 * ShellKit and cover navigation, the crash handler, sign-in and sign-out, a dialog shown twice,
 * and the first-start consent question. Those tests call ShellKit.Close in finally, because Close
 * also reports event exceptions and stuck dialogs and unhooks shared state. Being in the
 * AppDataCollection collection keeps these tests from running in parallel with the collection's
 * other tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.Consent;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UI;
using Agilent.InstrDiag.UIControls;
using Agilent.InstrDiag.UIControls.Consent;
using Agilent.InstrDiag.UIShared;
using InstrDiag.Tests.Core;
using Xunit;

namespace InstrDiag.Tests.Shell
{
    [Collection(AppDataCollection.Name)]
    public class ShellTests
    {
        [Fact]
        public void ExeOpensTheMainWindowWithItsVersionOnTheGivenDataFolder()
        {
            // The program runs as the user starts it, in its own process; its windows are read
            // from the X server.
            string exe = typeof(Exec.Program).Assembly.Location;
            // A fresh, uniquely named folder passed with -data; the test expects the program to
            // create a Data folder inside it.
            string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "exe-data-" + Guid.NewGuid().ToString("N"))).FullName;
            var strings = new ResourceManager("Agilent.InstrDiag.Resources.Strings", typeof(Exec.Program).Assembly);
            var en = new CultureInfo("en-US");
            // The expected title is built from the same resource strings in en-US and wrapped in
            // double quotes, because xwininfo prints window names that way.
            string title = "\"" + string.Format(strings.GetString("AppFormVersionString", en), strings.GetString("MajorVersion", en), strings.GetString("MinorVersion", en), strings.GetString("BuildNumber", en)) + "\"";
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" -data \"" + data + "\"") { UseShellExecute = false }))
            {
                try
                {
                    string windows = string.Empty;
                    // Polls for up to 300 × 100 ms, about 30 seconds. It stops early when the
                    // process exits or when both the title and the System Overview window are
                    // listed.
                    for (int i = 0; i < 300 && !program.HasExited && !(windows.Contains(title) && windows.Contains("\"System Overview\"")); i++)
                    {
                        Thread.Sleep(100);
                        using (Process list = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true }))
                            windows = list.StandardOutput.ReadToEnd();
                    }
                    Assert.False(program.HasExited);
                    Assert.Contains(title, windows);
                    Assert.Contains("\"System Overview\"", windows);
                    Assert.True(Directory.Exists(Path.Combine(data, "Data")));
                }
                finally
                {
                    // Killed whatever the outcome, so no window survives the test.
                    if (!program.HasExited)
                        program.Kill();
                }
            }
        }

        [Fact]
        public void ProgramStartsShowsItsVersionNavigatesAndCloses()
        {
            DaidalosMainForm form = ShellKit.Open();
            try
            {
                Assert.Equal("Lab Advisor 7.8.9", form.Text);
                Assert.Equal("7.8.9", AppSet.Settings.AppVersion);
                Assert.Same(form, UIController.Instance.MainForm);
                // Visits each screen in turn and ends on the start screen.
                foreach (Type screen in new[] { typeof(UcConfig), typeof(UcApps), typeof(UcFWUpdate), typeof(UcLogsResults), typeof(UcLaaG) })
                {
                    ShellKit.Navigate(form, screen);
                    Assert.True(form.CurrentScreen.Visible);
                }
            }
            finally
            {
                ShellKit.Close(form);
            }
            // After Close, the controller no longer refers to the window, and the settings file
            // exists under the root path.
            Assert.Null(UIController.Instance.MainForm);
            Assert.True(File.Exists(Path.Combine(AppSet.Settings.RootPath, AppSet.GetSettingsFilename())));
        }

        [Fact]
        public void AnUnhandledExceptionIsLoggedAndTheUserIsTold()
        {
            ShellKit.Close(ShellKit.Open());
            // The private handler is called directly with a non-terminating event.
            // MessageBoxAnswerer answers the box it shows and keeps its texts.
            MethodInfo handler = typeof(Exec.Program).GetMethod("CurrentDomain_UnhandledException", BindingFlags.NonPublic | BindingFlags.Static);
            using (var answerer = new MessageBoxAnswerer())
            {
                // The dump library is missing here: the dump attempt fails quietly and the message still comes.
                handler.Invoke(null, new object[] { null, new UnhandledExceptionEventArgs(new InvalidOperationException("crash 4711"), false) });
                Assert.Contains(answerer.Texts, t => t.Contains("Application Error"));
            }
            // The exception text is expected in the log under the user's local application data
            // folder.
            string log = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Agilent", "LogFiles", "InstrDiag.log"));
            Assert.Contains("crash 4711", log);
        }

        [Fact]
        public void UserSignsInThroughTheLoginBoxEditsTheProfileAndSignsOut()
        {
            // Access control is switched on with the legacy provider before the window opens. The
            // finally block clears the user and switches it off again so later tests start signed
            // out.
            UserSettings.GetSharedInstance("authentication.legacy").Set("full_traceability", true);
            IAuthProvider legacy = AuthController.Instance.Providers.Single(p => p.AddonId == "legacyAuth");
            AuthController.Instance.EnableProvider(legacy);
            AuthController.Instance.Enabled = true;
            DaidalosMainForm form = null;
            try
            {
                // With access control on, the window asks for a sign-in as it opens.
                form = ShellKit.Open();
                ShellKit.Pump(() => Application.OpenForms.OfType<OverlayWindow>().Any(w => w.Visible));
                OverlayWindow login = Application.OpenForms.OfType<OverlayWindow>().Single(w => w.Visible);
                LoginBox box = ShellKit.All<LoginBox>(login).Single();
                ComboBox providers = ShellKit.Find<ComboBox>(box, "authProviderSelector");
                // The provider is chosen by display name, compared with each item's ToString.
                providers.SelectedItem = providers.Items.Cast<object>().Single(i => i.ToString() == legacy.AddonName);
                ShellKit.Find<Control>(box, "userName").Text = AppDataFixture.Operator;
                ShellKit.Find<Control>(box, "password").Text = AppDataFixture.OperatorPassword;
                ShellKit.Find<Button>(box, "loginBtn").PerformClick();
                // After a successful sign-in, the login overlay may be hidden or disposed; either
                // one ends the wait.
                ShellKit.Pump(() => login.IsDisposed || !login.Visible);
                Assert.Equal(AppDataFixture.Operator, AuthController.Instance.CurrentUser.UserUniqueIdentifier);

                OverlayWindow profile = form.ShowProfileEditor();
                Assert.NotEmpty(profile.Controls);
                profile.ForceClose();

                // Signing out asks for the next sign-in.
                ShellKit.Click(ShellKit.Field<Button>(form, "btnLogin"));
                // Sign-out happens inside the click's handler, before any pumping.
                Assert.Null(AuthController.Instance.CurrentUser);
                ShellKit.Pump(() => Application.OpenForms.OfType<OverlayWindow>().Any(w => w.Visible));
            }
            finally
            {
                ShellKit.Close(form);
                AuthController.Instance.SetCurrentUserAndProvider(null, null);
                AuthController.Instance.Enabled = false;
            }
        }

        [Fact]
        public void ADidYouKnowDialogWithItsDefaultsShowsAgainOnItsSecondCall()
        {
            // The same dialog instance is shown twice. Closing it from the handler ends ShowDialog
            // with Cancel, the result WinForms gives a modal form that is closed without one being
            // set.
            using (var dialog = new DidYouKnowDialog())
            {
                for (int call = 0; call < 2; call++)
                    ShellKit.WithDialog<DidYouKnowDialog>(() => Assert.Equal(DialogResult.Cancel, dialog.ShowDialog()), d => d.Close());
            }
        }

        [Fact]
        public void FirstStartAsksForConsentToTheDataCollectionAndKeepsTheAnswer()
        {
            DaidalosMainForm form = ShellKit.Open(askConsent: true);
            try
            {
            ShellKit.Pump(() => Application.OpenForms.OfType<OverlayWindow>().Any(w => w.Visible && ShellKit.All<ConsentBoxContent>(w).Any()));
            OverlayWindow overlay = Application.OpenForms.OfType<OverlayWindow>().Single(w => w.Visible && ShellKit.All<ConsentBoxContent>(w).Any());
            ConsentBoxContent content = ShellKit.All<ConsentBoxContent>(overlay).Single();
            // Picks the radio button whose Tag is 0, the answer read back below as [0]. The cast
            // throws if a radio button's Tag is not an int. The content's single button sends the
            // answer.
            ShellKit.All<RadioButton>(content).Single(r => (int)r.Tag == 0).Checked = true;
            ShellKit.All<Button>(content).Single().PerformClick();
            ShellKit.Pump(() => !overlay.Visible);
            // The answer is stored, then the data collection stops.
            ShellKit.Pump(() => !AppSet.Settings.HermesActive);
            // Read with a default of true, so false shows that a value was actually stored.
            Assert.False(UserSettings.GetInstance(null).Get("IsHermesAllowed", true));
            Assert.Equal(new[] { 0 }, ConsentController.Instance.GetLatestAnswer("anonymized_telemetry").Answer);
            }
            finally
            {
                ShellKit.Close(form);
            }
        }
    }
}
