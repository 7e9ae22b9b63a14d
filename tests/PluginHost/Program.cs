// Test helper: the program looks for its add-ons in the Addons folder beside the running
// executable, so the tests run its add-on loading (and the update check, which asks about the
// installed add-ons) in this process of its own, started from the test output folder. Copied to
// Addons/<name>/<name>Main.dll, this assembly is also the test add-on: TestInstrument is an
// instrument add-on for the instrument type "TestLC".
//
// PluginHost.exe <data folder> <command>...   commands: list, load, disable:<folder>,
// enable:<folder>, updatecheck. Each writes its results as lines on the console.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Common.Interfaces;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.BackgroundActivity;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIShared.NotificationBar;

[assembly: AssemblyFileVersion("1.2.0.0")]

namespace PluginHost
{
    public class TestInstrument : IAddonInstrument
    {
        public string AddonName => "Test LC";
        public AddonFeatures Features => default(AddonFeatures);
        public string DataStoragePath { get; set; }
        public string HelpName => string.Empty;
        public List<string> InstrumentAddressTemplates => new List<string>();
        public ILabSynchronize Synchronizer => null;
        public IInstrumentAdapter CreateInstrumentAdapter() => null;
        public ILabDevice LoadLabDevice(FileStream deviceFileStream) => null;
        public Stream SaveLabDevice(ILabDevice device) => null;
        public ILabDevice CreateLabDevice(string deviceType, string deviceSerial) => null;
        public void ActivateFullTrace() { }
        public bool MatchesAddon(string instrumentType) => instrumentType == "TestLC";
    }

    internal class MainForm : IMainForm
    {
        public void NavigateToScreen(IScreenNavigationInfo sni) { }
        public void ShowNotification(NotificationMessage message) => Console.WriteLine("notification " + message.Id);
        public void RemoveNotification(NotificationMessage message) { }
        public void RemoveNotifications(string tag) { }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            AppSet.CommandlineDataFolder = args[0];
            AppSet.Settings.AppVersion = "2.19.1";
            foreach (string command in args.Skip(1))
            {
                string[] parts = command.Split(new[] { ':' }, 2);
                PluginInfo named = parts.Length > 1 ? PluginController.Instance.Plugins.Single(p => Path.GetFileName(p.Folder) == parts[1]) : null;
                switch (parts[0])
                {
                    case "list":
                        foreach (PluginInfo plugin in PluginController.Instance.Plugins)
                            Console.WriteLine("plugin {0} {1} {2} {3} {4}", Path.GetFileName(plugin.Folder), plugin.Type, plugin.State, plugin.GUID, plugin.Version);
                        break;
                    case "load":
                        FileController.Instance.LoadTypeAddons();
                        Console.WriteLine("instrument add-ons: " + string.Join(",", LabAddons.InstrumentAddons.Select(a => a.AddonName)));
                        break;
                    case "disable":
                        PluginController.Instance.DisablePlugin(named.GUID);
                        break;
                    case "enable":
                        PluginController.Instance.EnablePlugin(named.GUID);
                        break;
                    case "updatecheck":
                        UserSettings.GetInstance("updateChecker").Set("doCheckIsUserDefined", true);
                        UIController.Instance.MainForm = new MainForm();
                        new UpdateCheckActivity().WorkerFunction();
                        break;
                }
            }
            return 0;
        }
    }
}
