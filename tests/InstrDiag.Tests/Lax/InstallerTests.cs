/*
 * Exercises the extension package installer three ways: as a separate installer process started
 * under Mono with command-line arguments, as its main window run in this process on an STA thread,
 * and through the PackageInstaller class directly. Each test instance gets a fresh temporary root
 * holding an "ext" install folder and a "data" folder, and Dispose deletes it again. Package
 * builds the zip packages the tests feed in, and WithManifestLines adds elements to their manifest
 * afterwards. RunProgram and RunInstaller both return the installer's exit code, which the tests
 * compare with ExitCodes values; RunInstaller reads it from the process-wide Environment.ExitCode,
 * which Dispose resets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Agilent.InstrDiag.Lax.Installer;
using Agilent.InstrDiag.Lax.Services;
using Xunit;

namespace InstrDiag.Tests.Lax
{
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes one instance of the class per test, so the new GUID gives every test its own
        /// folder; package files, the install folder and the data folder all live under it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "lax-" + Guid.NewGuid().ToString("N"));

        public InstallerTests()
        {
            // Both folders must exist before any installer is pointed at them; every package built
            // here installs into ext/Demo.
            Directory.CreateDirectory(Path.Combine(root, "ext"));
            Directory.CreateDirectory(Path.Combine(root, "data"));
        }

        public void Dispose()
        {
            // Environment.ExitCode is process-wide and RunInstaller reads it back as the window's
            // answer, so it goes back to zero and one test's result does not carry over into the
            // next.
            Environment.ExitCode = 0;
            // The recursive delete takes the packages and any installed extension away with the
            // root.
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Writes a package zip under the root: an Install.xml manifest in UTF-8 with the given
        /// extension version and the upper program version (the lower bound is fixed at 1.0), then
        /// one entry per file name, whose content is that name. Every package carries the same
        /// GUID, title and target, so a later package counts as an update of an earlier one and the
        /// blacklist in BlackListResources matches it.
        /// </summary>
        private string Package(string name, string version, string maximum, params string[] files)
        {
            string manifest = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<LabAdvisorExtension xmlns=\"urn:instrdiag:lax\">\n" +
                "  <GUID>{6F9619FF-8B86-D011-B42D-00CF4FC964FF}</GUID>\n  <Title>Demo</Title>\n  <Type>Addon</Type>\n" +
                "  <ExtensionVersion>" + version + "</ExtensionVersion>\n  <ExtensionTarget>Demo</ExtensionTarget>\n" +
                "  <LabAdvisorVersion Minimum=\"1.0\" Maximum=\"" + maximum + "\" />\n</LabAdvisorExtension>\n";
            string path = Path.Combine(root, name);
            // An archive in Create mode is written out when it is disposed, so the file is
            // complete only after this block.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // The manifest's writer is disposed before the next entry is created, because a
                // ZipArchive in Create mode allows only one open entry stream at a time.
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("Install.xml").Open(), Encoding.UTF8))
                {
                    w.Write(manifest);
                }
                // A name with a slash, such as docs/readme.txt, becomes an entry inside a folder.
                foreach (string file in files)
                {
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(file).Open()))
                    {
                        w.Write(file);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Runs the installer window in this process with Silent=true and returns the exit code it
        /// leaves in Environment.ExitCode. A null subject drops the Subject key entirely,
        /// typedPassword answers the password dialog if one appears, and clickInstall presses the
        /// Install button once after half a second.
        /// </summary>
        private int RunInstaller(string subject, string programVersion = "2.0", string typedPassword = null, bool clickInstall = false)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "Silent", "true" },
                { "InstallationDirectory", Path.Combine(root, "ext") },
                { "DataDirectory", Path.Combine(root, "data") },
                { "LabAdvisorVersion", programVersion },
                { "Subject", subject }
            };
            // The key is removed rather than given a null value, so the window sees no Subject
            // parameter at all.
            if (subject == null)
                parameters.Remove("Subject");
            // WinForms needs a single-threaded apartment and its own message loop, so the form
            // lives on a dedicated thread that ends when Application.Run returns.
            Thread ui = new Thread(() =>
            {
                InstallerMainForm form = new InstallerMainForm(parameters);
                // A failed silent run leaves the window open with its error (and message); close them then.
                System.Windows.Forms.Timer timeout = new System.Windows.Forms.Timer { Interval = 3000 };
                // Closes the open forms newest first, so a message box or dialog closes before the
                // main window; the list is copied first because closing a form changes OpenForms.
                timeout.Tick += (s, e) => Application.OpenForms.Cast<Form>().Reverse().ToList().ForEach(open => open.Close());
                timeout.Start();
                // The user's answer to the password dialog, when it shows.
                System.Windows.Forms.Timer typing = new System.Windows.Forms.Timer { Interval = 300, Enabled = typedPassword != null };
                typing.Tick += (s, e) =>
                {
                    // ToList copies the dialogs first, because setting DialogResult closes a
                    // dialog and so changes OpenForms while it is walked; the timer keeps firing,
                    // so a dialog that opens again gets answered again.
                    foreach (PasswordDlg dialog in Application.OpenForms.OfType<PasswordDlg>().ToList())
                    {
                        // Single throws unless the dialog holds exactly one text box, which fails
                        // the test instead of typing into the wrong field.
                        dialog.Controls.OfType<TextBox>().Single().Text = typedPassword;
                        // Setting DialogResult on a modal dialog ends its ShowDialog with OK, as
                        // the user's OK would.
                        dialog.DialogResult = DialogResult.OK;
                    }
                };
                // The user's click on Install (a disabled button takes no click).
                System.Windows.Forms.Timer click = new System.Windows.Forms.Timer { Interval = 500, Enabled = clickInstall };
                click.Tick += (s, e) =>
                {
                    // The timer is stopped first so the click happens only once; Find with true
                    // also searches nested child controls for okButton.
                    click.Stop();
                    ((Button)form.Controls.Find("okButton", true).Single()).PerformClick();
                };
                // Blocks until the main form closes, whether the installer closes it or the
                // timeout timer does.
                Application.Run(form);
                // The timers were created on this thread and are disposed once its message loop
                // has ended.
                click.Dispose();
                typing.Dispose();
                timeout.Dispose();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Join waits until the window thread is gone, so the exit code read next is final.
            ui.Join();
            return Environment.ExitCode;
        }

        /// <summary>
        /// The installer program beside the program, in a process of its own, started with the
        /// arguments the program gives it (InstallerActions.StartLAXInstaller: folders, version, the program's process
        /// id to wait for, the subject); Silent=true stands for the user's click on its button.
        /// </summary>
        private int RunProgram(string subject)
        {
            // The loop only makes room for one retry: every pass returns or throws, except the
            // first pass's crash case below. Each pass starts a half-second sleep process and
            // passes its id as WaitForPid.
            for (int attempt = 1; ; attempt++)
            using (Process program = Process.Start(new ProcessStartInfo("sleep", "0.5") { UseShellExecute = false }))
            using (Process installer = Process.Start(new ProcessStartInfo("mono", string.Join(" ",
                "\"" + Path.Combine(Path.GetDirectoryName(typeof(Exec.Program).Assembly.Location), Agilent.InstrDiag.UI.InstallerActions.InstallerFileName) + "\"",
                "InstallationDirectory=\"" + Path.Combine(root, "ext") + "\"",
                "DataDirectory=\"" + Path.Combine(root, "data") + "\"",
                "LabAdvisorVersion=\"2.0\"",
                "WaitForPid=" + program.Id,
                "Subject=\"" + subject + "\"",
                "Silent=true")) { UseShellExecute = false, RedirectStandardError = true }))
            {
                // Standard error is read asynchronously before the wait, so a full pipe cannot
                // stall the installer while WaitForExit blocks; the text is needed only for the
                // crash check.
                var errors = installer.StandardError.ReadToEndAsync();
                // The wait is one minute at most; an installer still running then is killed, so
                // the test fails with a timeout instead of hanging.
                if (!installer.WaitForExit(60000))
                {
                    installer.Kill();
                    throw new TimeoutException("The installer did not end");
                }
                // Mono itself can crash in libgdiplus's text layout while the window builds (a
                // native SIGSEGV, exit code 1): that is not the installer's answer, so it runs again.
                if (attempt == 1 && installer.ExitCode == 1 && errors.Result.Contains("SIGSEGV"))
                {
                    // Only the first attempt retries; a second crash returns exit code 1, and the
                    // caller's assertion fails on it.
                    continue;
                }
                return installer.ExitCode;
            }
        }

        [Fact]
        public void InstallerProgram_InstallsUpdatesAndRemovesAPackage()
        {
            string installed = Path.Combine(root, "ext", "Demo");

            // Fresh install: the first run reports Installed and extracts the package's files into
            // ext/Demo.
            Assert.Equal((int)ExitCodes.Installed, RunProgram(Package("demo.lax", "1.0.0.0", "9.99.999", "readme.txt")));
            Assert.True(File.Exists(Path.Combine(installed, "readme.txt")));
            // Demo.lxg is not in the package; the installer writes it beside the extracted files.
            Assert.True(File.Exists(Path.Combine(installed, "Demo.lxg")));

            Assert.Equal((int)ExitCodes.Updated, RunProgram(Package("demo11.lax", "1.1.0.0", "9.99.999", "readme.txt", "new.txt")));
            Assert.True(File.Exists(Path.Combine(installed, "new.txt")));
            // GetPackageInfo reads an installed folder as well as a package file; here it shows
            // that the update's version is in place.
            Assert.Equal(new Version(1, 1, 0, 0), PackageInstaller.GetPackageInfo(installed).ExtensionVersion);

            // Passing the installed folder instead of a package as the subject removes the
            // extension.
            Assert.Equal((int)ExitCodes.Deinstalled, RunProgram(installed));
            Assert.False(Directory.Exists(installed));
        }

        [Fact]
        public void InstallerWindow_WithoutItsSubjectTellsToInstallFromTheProgram()
        {
            // Without a Subject the window reports a parameter error, even when Install is
            // clicked.
            Assert.Equal((int)ExitCodes.ParameterError, RunInstaller(null, clickInstall: true));
        }

        [Fact]
        public void InstallerWindow_RefusesAPackageForAnotherProgramVersion()
        {
            // The package allows program versions 1.0 to 1.5, and the program reports 2.0, which
            // is above that range, so the install fails and no folder is made.
            Assert.Equal((int)ExitCodes.InstallationFailed, RunInstaller(Package("demo.lax", "1.0.0.0", "1.5"), "2.0", clickInstall: true));
            Assert.False(Directory.Exists(Path.Combine(root, "ext", "Demo")));
        }

        [Fact]
        public void InstallerWindow_RefusesAProgramVersionThatIsNoVersion()
        {
            // The range 1.0 to 9.99.999 would hold a version of 3, so the failure comes from the
            // one-part program version "3" itself.
            Assert.Equal((int)ExitCodes.InstallationFailed, RunInstaller(Package("demo.lax", "1.0.0.0", "9.99.999"), "3", clickInstall: true));
            Assert.False(Directory.Exists(Path.Combine(root, "ext", "Demo")));
        }

        [Fact]
        public void GetPackageInfo_RejectsPackagesWithoutManifestWithABadOneOrWithReservedFiles()
        {
            string noManifest = Path.Combine(root, "bare.lax");
            // A zip with an entry but no Install.xml.
            using (ZipArchive zip = ZipFile.Open(noManifest, ZipArchiveMode.Create))
            {
                zip.CreateEntry("readme.txt");
            }
            Assert.False(PackageInstaller.IsValidPackage(noManifest));

            string badManifest = Path.Combine(root, "bad.lax");
            // Malformed manifest: the Title element is never closed, so the XML cannot be parsed.
            using (ZipArchive zip = ZipFile.Open(badManifest, ZipArchiveMode.Create))
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("Install.xml").Open()))
                w.Write("<LabAdvisorExtension><Title>Demo</LabAdvisorExtension>");
            Assert.False(PackageInstaller.IsValidPackage(badManifest));

            // A package that brings its own .lxg file is refused, and the reason it gives names
            // that file.
            PackageInfo reserved = PackageInstaller.GetPackageInfo(Package("reserved.lax", "1.0.0.0", "9.99.999", "Other.lxg"));
            Assert.False(reserved.IsValid);
            Assert.Contains("Other.lxg", reserved.PackageInvalidReason);
        }

        /// <summary>The shipped resources, with a blacklist naming the demo package's versions 1.0 to 1.0.9.</summary>
        private class BlackListResources : System.Resources.ResourceManager
        {
            private readonly System.Resources.ResourceManager shipped;

            public BlackListResources(System.Resources.ResourceManager shipped) { this.shipped = shipped; }

            /// <summary>
            /// Only the "BlackList" resource is answered here; every other name goes to the shipped
            /// manager, so the rest of the code still gets its usual texts. The list covers
            /// versions 1.0 to 1.0.9 of the package GUID used by Package.
            /// </summary>
            public override string GetString(string name, System.Globalization.CultureInfo culture)
            {
                return name != "BlackList" ? shipped.GetString(name, culture) :
                    "<AddonBlacklist><Addon><GUID>{6F9619FF-8B86-D011-B42D-00CF4FC964FF}</GUID><AddonVersionMin>1.0</AddonVersionMin>" +
                    "<AddonVersionMax>1.0.9</AddonVersionMax><Message>Demo 1.0 stops the program</Message></Addon></AddonBlacklist>";
            }
        }

        [Fact]
        public void BlackListedPackage_IsRefusedWithItsMessageOnlyInItsVersions()
        {
            // resourceMan is the static field in which a strongly typed resource class caches its
            // ResourceManager; replacing it sends every later lookup through that class to
            // BlackListResources.
            var resources = typeof(PackageInfo).Assembly.GetType("Agilent.InstrDiag.Lax.Services.Resources")
                .GetField("resourceMan", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            string demo = Package("demo.lax", "1.0.0.0", "9.99.999");
            // Checked before the swap: the shipped blacklist does not name this package.
            Assert.False(PackageInstaller.GetPackageInfo(demo).IsBlackListed);
            object shipped = resources.GetValue(null);
            resources.SetValue(null, new BlackListResources((System.Resources.ResourceManager)shipped));
            try
            {
                PackageInfo listed = PackageInstaller.GetPackageInfo(demo);
                Assert.True(listed.IsBlackListed);
                Assert.Equal("Demo 1.0 stops the program", listed.BlackListMessage);
                Assert.False(PackageInstaller.GetPackageInfo(Package("demo11.lax", "1.1.0.0", "9.99.999")).IsBlackListed);
            }
            finally
            {
                // Restored even when an assertion fails, because the field is shared by the whole
                // test process.
                resources.SetValue(null, shipped);
            }
        }

        [Fact]
        public void LockedPackage_IsRefusedWithAWrongPasswordAndInstallsWithItsIconWithTheRightOne()
        {
            // The package again, locked with a password, its manifest naming an icon inside it.
            string locked = Path.Combine(root, "locked.lax");
            // Ionic.Zip writes the password-protected copy; every entry is read out of the plain
            // package and added again to the new archive.
            using (Ionic.Zip.ZipFile source = Ionic.Zip.ZipFile.Read(Package("plain.lax", "1.0.0.0", "9.99.999", "readme.txt")))
            using (Ionic.Zip.ZipFile target = new Ionic.Zip.ZipFile { Password = "secret" })
            {
                foreach (Ionic.Zip.ZipEntry entry in source.Entries)
                {
                    MemoryStream content = new MemoryStream();
                    entry.Extract(content);
                    string text = Encoding.UTF8.GetString(content.ToArray());
                    // Only the manifest changes: an ImageFile element right after the title names
                    // the icon added below.
                    target.AddEntry(entry.FileName, entry.FileName == "Install.xml" ? Encoding.UTF8.GetBytes(text.Replace("</Title>", "</Title>\n  <ImageFile>icon.png</ImageFile>")) : content.ToArray());
                }
                MemoryStream icon = new MemoryStream();
                // A blank 16x16 bitmap saved as PNG is enough for the width check at the end.
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16))
                    bitmap.Save(icon, System.Drawing.Imaging.ImageFormat.Png);
                target.AddEntry("icon.png", icon.ToArray());
                // Entries added while Password is set are saved encrypted with it.
                target.Save(locked);
            }
            Assert.True(PackageInstaller.IsPasswordRequired(locked));
            // With the wrong password the package reads as invalid, instead of throwing.
            Assert.False(PackageInstaller.GetPackageInfo(locked, "wrong").IsValid);

            PackageInstaller installer = new PackageInstaller(Path.Combine(root, "ext"), Path.Combine(root, "data")) { Password = "wrong" };
            // The same wrong password makes DoInstall throw, and nothing is extracted.
            Assert.ThrowsAny<Exception>(() => installer.DoInstall(locked, false, false));
            Assert.False(File.Exists(Path.Combine(root, "ext", "Demo", "readme.txt")));

            installer.Password = "secret";
            // The same installer object with the right password: the install now succeeds.
            installer.DoInstall(locked, false, false);
            Assert.True(File.Exists(Path.Combine(root, "ext", "Demo", "readme.txt")));
            // The icon named in the manifest is installed too and loads from the folder, 16 pixels
            // wide.
            Assert.Equal(16, PackageInstaller.GetPackageInfo(Path.Combine(root, "ext", "Demo")).Image.Width);
        }

        [Fact]
        public void InstallerWindow_InstallsALockedPackageWithThePasswordTypedIntoItsDialog()
        {
            string locked = Path.Combine(root, "locked.lax");
            // The same locked package as above, but with the manifest unchanged and no icon.
            using (Ionic.Zip.ZipFile source = Ionic.Zip.ZipFile.Read(Package("plain.lax", "1.0.0.0", "9.99.999", "readme.txt")))
            using (Ionic.Zip.ZipFile target = new Ionic.Zip.ZipFile { Password = "secret" })
            {
                foreach (Ionic.Zip.ZipEntry entry in source.Entries)
                {
                    MemoryStream content = new MemoryStream();
                    entry.Extract(content);
                    target.AddEntry(entry.FileName, content.ToArray());
                }
                target.Save(locked);
            }

            // There is no click on Install: with Silent=true the window installs by itself once
            // the dialog gets the password.
            Assert.Equal((int)ExitCodes.Installed, RunInstaller(locked, typedPassword: "secret"));
            Assert.True(File.Exists(Path.Combine(root, "ext", "Demo", "readme.txt")));
        }

        [Fact]
        public void DoInstall_RefusesATargetHoldingUnexpectedFiles()
        {
            string target = Path.Combine(root, "ext", "Demo");
            // A folder already sits where the package would go, and it holds a file that the
            // package does not know.
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "foreign.txt"), "x");
            PackageInstaller installer = new PackageInstaller(Path.Combine(root, "ext"), Path.Combine(root, "data"));

            // The install throws and extracts nothing into the foreign folder.
            Assert.ThrowsAny<Exception>(() => installer.DoInstall(Package("demo.lax", "1.0.0.0", "9.99.999", "readme.txt"), false, false));
            Assert.False(File.Exists(Path.Combine(target, "readme.txt")));
        }

        /// <summary>The package with these lines added to its manifest.</summary>
        private static string WithManifestLines(string package, string lines)
        {
            // Update mode lets one entry be read, deleted and written again within the same
            // archive; the text is read in full before the entry is deleted.
            using (ZipArchive zip = ZipFile.Open(package, ZipArchiveMode.Update))
            {
                ZipArchiveEntry entry = zip.GetEntry("Install.xml");
                string manifest;
                using (StreamReader r = new StreamReader(entry.Open()))
                    manifest = r.ReadToEnd();
                entry.Delete();
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("Install.xml").Open(), Encoding.UTF8))
                    w.Write(manifest.Replace("</LabAdvisorExtension>", lines + "\n</LabAdvisorExtension>"));
            }
            return package;
        }

        [Fact]
        public void DoDeinstall_RunsThePreDeinstallationCommandsInAnInstallerOfItsOwn()
        {
            string installed = Path.Combine(root, "ext", "Demo");
            // The manifest gains a pre-deinstallation command that runs the POSIX "true" program,
            // which exits with 0.
            new PackageInstaller(Path.Combine(root, "ext"), Path.Combine(root, "data")).DoInstall(WithManifestLines(
                Package("demo.lax", "1.0.0.0", "9.99.999", "readme.txt"), "  <PreDeinstallationCommand FileName=\"true\" UseShellExecute=\"false\" />"), false, false);
            Assert.True(File.Exists(Path.Combine(installed, "readme.txt")));

            // the removal, as the installer program does it, by an installer that did not install the package
            new PackageInstaller(Path.Combine(root, "ext"), Path.Combine(root, "data")).DoDeinstall(installed, string.Empty, false, false);
            // The removal succeeded although a different installer object did it, so the command
            // comes from the installed package, not from the installer's memory.
            Assert.False(Directory.Exists(installed));
        }

        [Fact]
        public void DoDeinstall_StopsWhenAPreDeinstallationCommandEndsWithAnError()
        {
            string installed = Path.Combine(root, "ext", "Demo");
            PackageInstaller installer = new PackageInstaller(Path.Combine(root, "ext"), Path.Combine(root, "data"));
            // Here the command runs "false", which exits with 1, and exit code 1 is mapped to an
            // Error result.
            installer.DoInstall(WithManifestLines(Package("demo.lax", "1.0.0.0", "9.99.999", "readme.txt"),
                "  <PreDeinstallationCommand FileName=\"false\" UseShellExecute=\"false\">\n    <ExitCode Code=\"1\" Result=\"Error\" />\n  </PreDeinstallationCommand>"), false, false);

            // The error makes DoDeinstall throw before the installed files are removed.
            Assert.ThrowsAny<Exception>(() => installer.DoDeinstall(installed, string.Empty, false, false));
            Assert.True(File.Exists(Path.Combine(installed, "readme.txt")));
        }

        [Fact]
        public void DoInstall_KeepsTheInstalledVersionWhenTheUpdateCannotBeExtracted()
        {
            string installed = Path.Combine(root, "ext", "Demo");
            PackageInstaller installer = new PackageInstaller(Path.Combine(root, "ext"), Path.Combine(root, "data"));
            // Version 1.0 is installed first, so the next call is an update.
            installer.DoInstall(Package("demo.lax", "1.0.0.0", "9.99.999", "readme.txt"), false, false);

            // the update holds a file "docs" and a file inside a folder "docs": its extraction fails
            Assert.ThrowsAny<Exception>(() => installer.DoInstall(Package("demo11.lax", "1.1.0.0", "9.99.999", "docs", "docs/readme.txt"), true, false));
            // The failed update leaves the old file in place and the installed version still at
            // 1.0.
            Assert.True(File.Exists(Path.Combine(installed, "readme.txt")));
            Assert.Equal(new Version(1, 0, 0, 0), PackageInstaller.GetPackageInfo(installed).ExtensionVersion);
        }
    }
}
