/*
 * Runs PluginHost.exe under mono as a child process with a temporary data folder, and reads its
 * output line by line. This checks add-on discovery, loading and the enabled state across separate
 * starts. The constructor first deletes any Addons folder beside the test binaries. It then copies
 * PluginHost.exe into Addons/TestAddon as TestAddonMain.dll, which the host then lists as the
 * add-on, and adds a Docs folder holding only a text file. The update check points the host at a
 * local StandInWebServer that serves a repository file offering a newer version of that add-on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using WebServerStandIn;
using Xunit;

namespace InstrDiag.Tests.Core
{
    /// <summary>
    /// The add-on loading and the update check run in a process of their own (the test helper
    /// PluginHost), since the program looks for add-ons beside its executable.
    /// </summary>
    public class PluginTests : IDisposable
    {
        private readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string data = Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid().ToString("N"));
        private readonly string root = Path.Combine(Path.GetTempPath(), "plugins-web-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Beside the test binaries, which is where the host looks for add-ons.
        /// </summary>
        private string Addons => Path.Combine(bin, "Addons");

        public PluginTests()
        {
            Directory.CreateDirectory(Path.Combine(data, "Internal"));
            // Removes an Addons folder left by an earlier test, so that only the two folders below
            // exist.
            if (Directory.Exists(Addons))
                Directory.Delete(Addons, true);
            Directory.CreateDirectory(Path.Combine(Addons, "TestAddon"));
            // The host assembly also serves as the add-on. The tests expect it to be listed as
            // TestAddon, Instrument, version 1.2.0.0.
            File.Copy(Path.Combine(bin, "PluginHost.exe"), Path.Combine(Addons, "TestAddon", "TestAddonMain.dll"));
            Directory.CreateDirectory(Path.Combine(Addons, "Docs"));
            // A folder with no assembly. It must not be listed, since the tests expect a single
            // plugin line.
            File.WriteAllText(Path.Combine(Addons, "Docs", "readme.txt"), "no add-on here");
        }

        public void Dispose()
        {
            Directory.Delete(Addons, true);
            Directory.Delete(data, true);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        private List<string> Host(string server, params string[] commands)
        {
            // The arguments are the host path, the data folder, then the commands, each as a
            // separate word.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "PluginHost.exe") + "\" \"" + data + "\" " + string.Join(" ", commands))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // Sets the server for the update check; with no server given, the variable keeps
            // whatever value the test process has.
            if (server != null)
                start.EnvironmentVariables["RemoteServerHostname"] = server;
            using (Process process = Process.Start(start))
            {
                // Output is read to its end before WaitForExit, which then allows up to 60
                // seconds.
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                // A non-zero exit fails with the host's output and error text as the message.
                Assert.True(process.ExitCode == 0, output + error);
                // Returns the non-empty lines, each without a trailing carriage return.
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToList();
            }
        }

        [Fact]
        public void AddonsAreFoundLoadedAndDisabledUntilEnabledAgain()
        {
            List<string> lines = Host(null, "list", "load", "disable:TestAddon");
            // Split on spaces, the line gives "plugin", then the name, kind and state, then at
            // index 4 the identifier used by the update test and at index 5 the version.
            string[] plugin = lines.Single(l => l.StartsWith("plugin ")).Split(' ');
            Assert.Equal(new[] { "TestAddon", "Instrument", "ENABLED" }, plugin.Skip(1).Take(3));
            Assert.Equal("1.2.0.0", new Version(plugin[5]).ToString(4));
            Assert.Contains("instrument add-ons: Test LC", lines);

            // a pending disable takes effect at the next start: the add-on is not loaded then
            lines = Host(null, "list", "load", "enable:TestAddon");
            Assert.Contains(" DISABLED ", lines.Single(l => l.StartsWith("plugin ")));
            Assert.Contains("instrument add-ons: ", lines);

            // The enable from the previous start is itself pending, so only this third start sees
            // the add-on enabled and loaded again.
            lines = Host(null, "list", "load");
            Assert.Contains(" ENABLED ", lines.Single(l => l.StartsWith("plugin ")));
            Assert.Contains("instrument add-ons: Test LC", lines);
        }

        [Fact]
        public void UpdateCheckNotifiesOfANewerAddonOnceWithinItsFrequency()
        {
            // The add-on's identifier from a first start keys the repository entry, which offers
            // 1.3.0 against the installed 1.2.
            string guid = Host(null, "list").Single(l => l.StartsWith("plugin ")).Split(' ')[4];
            string xml = "<repository><packages>"
                + "<package Guid='" + guid + "' Version='1.3.0' VersionFormat='1.3'><type>lax</type><name>Test add-on</name><file>packages/test-1.3.lax</file><dependencies /></package>"
                + "</packages></repository>";
            // Placed under a folder named for the current UI culture, the path the check is
            // expected to request.
            string file = Path.Combine(root, "repository", CultureInfo.CurrentUICulture.ToString(), "stable-update.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, xml, Encoding.UTF8);

            using (var server = new StandInWebServer(root, Path.Combine(root, "uploads")))
            {
                server.Start();
                // The first check makes one request and notifies. The second, still within the
                // check frequency, makes no new request and gives no notice.
                Assert.Contains("notification updateInfo", Host(server.Host, "updatecheck"));
                Assert.Single(server.Requests);

                Assert.DoesNotContain("notification updateInfo", Host(server.Host, "updatecheck"));
                Assert.Single(server.Requests);
            }
        }
    }
}
