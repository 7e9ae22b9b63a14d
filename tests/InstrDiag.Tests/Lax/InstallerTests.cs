using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
        private readonly string root = Path.Combine(Path.GetTempPath(), "lax-" + Guid.NewGuid().ToString("N"));

        public InstallerTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "ext"));
            Directory.CreateDirectory(Path.Combine(root, "data"));
        }

        public void Dispose()
        {
            Environment.ExitCode = 0;
            Directory.Delete(root, true);
        }

        private string Package(string name, string version, string maximum, params string[] files)
        {
            string manifest = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<LabAdvisorExtension xmlns=\"urn:instrdiag:lax\">\n" +
                "  <GUID>{6F9619FF-8B86-D011-B42D-00CF4FC964FF}</GUID>\n  <Title>Demo</Title>\n  <Type>Addon</Type>\n" +
                "  <ExtensionVersion>" + version + "</ExtensionVersion>\n  <ExtensionTarget>Demo</ExtensionTarget>\n" +
                "  <LabAdvisorVersion Minimum=\"1.0\" Maximum=\"" + maximum + "\" />\n</LabAdvisorExtension>\n";
            string path = Path.Combine(root, name);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("Install.xml").Open(), Encoding.UTF8))
                {
                    w.Write(manifest);
                }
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

        private int RunInstaller(string subject, string programVersion = "2.0")
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "Silent", "true" },
                { "InstallationDirectory", Path.Combine(root, "ext") },
                { "DataDirectory", Path.Combine(root, "data") },
                { "LabAdvisorVersion", programVersion },
                { "Subject", subject }
            };
            Thread ui = new Thread(() =>
            {
                InstallerMainForm form = new InstallerMainForm(parameters);
                // A failed silent run leaves the window open with its error; close it then.
                System.Windows.Forms.Timer timeout = new System.Windows.Forms.Timer { Interval = 3000 };
                timeout.Tick += (s, e) => form.Close();
                timeout.Start();
                Application.Run(form);
                timeout.Dispose();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            return Environment.ExitCode;
        }

        [Fact]
        public void InstallerWindow_InstallsUpdatesAndRemovesAPackage()
        {
            string installed = Path.Combine(root, "ext", "Demo");

            Assert.Equal((int)ExitCodes.Installed, RunInstaller(Package("demo.lax", "1.0.0.0", "9.99.999", "readme.txt")));
            Assert.True(File.Exists(Path.Combine(installed, "readme.txt")));
            Assert.True(File.Exists(Path.Combine(installed, "Demo.lxg")));

            Assert.Equal((int)ExitCodes.Updated, RunInstaller(Package("demo11.lax", "1.1.0.0", "9.99.999", "readme.txt", "new.txt")));
            Assert.True(File.Exists(Path.Combine(installed, "new.txt")));
            Assert.Equal(new Version(1, 1, 0, 0), PackageInstaller.GetPackageInfo(installed).ExtensionVersion);

            Assert.Equal((int)ExitCodes.Deinstalled, RunInstaller(installed));
            Assert.False(Directory.Exists(installed));
        }

        [Fact]
        public void InstallerWindow_RefusesAPackageForAnotherProgramVersion()
        {
            Assert.Equal((int)ExitCodes.InstallationFailed, RunInstaller(Package("demo.lax", "1.0.0.0", "1.5"), "2.0"));
            Assert.False(Directory.Exists(Path.Combine(root, "ext", "Demo")));
        }

        [Fact]
        public void GetPackageInfo_RejectsPackagesWithoutManifestOrWithReservedFiles()
        {
            string noManifest = Path.Combine(root, "bare.lax");
            using (ZipArchive zip = ZipFile.Open(noManifest, ZipArchiveMode.Create))
            {
                zip.CreateEntry("readme.txt");
            }
            Assert.False(PackageInstaller.IsValidPackage(noManifest));

            PackageInfo reserved = PackageInstaller.GetPackageInfo(Package("reserved.lax", "1.0.0.0", "9.99.999", "Other.lxg"));
            Assert.False(reserved.IsValid);
            Assert.Contains("Other.lxg", reserved.PackageInvalidReason);
        }

        [Fact]
        public void DoInstall_RefusesATargetHoldingUnexpectedFiles()
        {
            string target = Path.Combine(root, "ext", "Demo");
            Directory.CreateDirectory(target);
            File.WriteAllText(Path.Combine(target, "foreign.txt"), "x");
            PackageInstaller installer = new PackageInstaller(Path.Combine(root, "ext"), Path.Combine(root, "data"));

            Assert.ThrowsAny<Exception>(() => installer.DoInstall(Package("demo.lax", "1.0.0.0", "9.99.999", "readme.txt"), false, false));
            Assert.False(File.Exists(Path.Combine(target, "readme.txt")));
        }
    }
}
