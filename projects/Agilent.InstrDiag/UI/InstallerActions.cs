using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// Installs, updates and removes extensions: the extension installer program (or, for an
    /// .msi, the system's installer) is started to do the work once this program has ended, and
    /// the program closes.
    /// </summary>
    public class InstallerActions
    {
        /// <summary>
        /// The extension installer beside the program.
        /// </summary>
        public const string InstallerFileName = "Agilent.InstrDiag.Lax.Installer.exe";

        private readonly DaidalosMainForm app;

        public InstallerActions(DaidalosMainForm app)
        {
            this.app = app;
        }

        /// <summary>
        /// The process last started.
        /// </summary>
        public ProcessStartInfo LastStarted { get; private set; }

        /// <summary>
        /// Installs (or updates) the extension package.
        /// </summary>
        public void StartLAXInstaller(string laxFile)
        {
            StartInstaller("Subject=" + Quote(laxFile));
        }

        /// <summary>
        /// Removes the installed extension with that id.
        /// </summary>
        public void RemovePackage(Guid guid)
        {
            PluginInfo plugin = PluginController.Instance.GetPluginByGuid(guid);
            if (plugin == null)
            {
                FileLogger.Write(LogCategory.Application, LogLevel.Warning, "UI", "No extension to remove with id " + guid);
                return;
            }
            StartInstaller("Subject=" + Quote(plugin.Folder));
        }

        /// <summary>
        /// Installs a Windows installer package.
        /// </summary>
        public void StartMSIInstaller(string msiFile)
        {
            Start(new ProcessStartInfo("msiexec", "/i " + Quote(msiFile)));
        }

        private void StartInstaller(string subject)
        {
            string installer = Path.Combine(Application.StartupPath, InstallerFileName);
            string arguments = string.Join(" ", new[]
            {
                "InstallationDirectory=" + Quote(Path.Combine(Application.StartupPath, "Addons")),
                "DataDirectory=" + Quote(AppSet.Settings.AddonStoragePath),
                "LabAdvisorVersion=" + Quote(AppSet.Settings.AppVersion),
                "WaitForPid=" + Process.GetCurrentProcess().Id,
                subject
            });
            ProcessStartInfo start = Type.GetType("Mono.Runtime") != null
                ? new ProcessStartInfo("mono", Quote(installer) + " " + arguments)
                : new ProcessStartInfo(installer, arguments);
            Start(start);
        }

        private void Start(ProcessStartInfo start)
        {
            LastStarted = start;
            start.UseShellExecute = false;
            try
            {
                Process.Start(start);
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Application, LogLevel.Error, "UI", "The installer could not be started: " + start.FileName, ex);
                MessageBox.Show(app, ex.Message, app.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            app.Close();
        }

        private static string Quote(string value)
        {
            return "\"" + value + "\"";
        }
    }
}
