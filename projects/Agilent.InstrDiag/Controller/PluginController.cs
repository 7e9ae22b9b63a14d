/*
 * Finds add-on DLLs under the Addons folder next to the executable, describes each add-on with a
 * PluginInfo, and manages whether it is enabled. Initialize runs on the first Instance read; it
 * makes one PluginInfo per subfolder holding a file ending in Main.dll, adds each subfolder to
 * PATH and the private probing path, and then applies pending state changes. A plugin's state
 * lives in user settings keyed by its GUID. Enable, Disable and the Mark methods move plugins
 * between states, and the TOBE states take effect at the next Initialize. PluginInfo takes its
 * name, version and GUID from the folder's package info when it is valid, and otherwise from the
 * first DLL's file version, its folder name or a reflection scan.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Lax.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;

namespace Agilent.InstrDiag.Controller
{
    public class PluginInfo
    {
        /// <summary>
        /// Flags, because one DLL can expose several kinds of types and so carry several bits.
        /// </summary>
        [Flags]
        public enum PluginType
        {
            App = 0x1,
            Instrument = 0x2,
            Screen = 0x4,
            Auth = 0x8,
            InfoProvider = 0x10,
            GraphicsExtension = 0x20,
        }
        /// <summary>
        /// TOBEDISABLED and TOBEENABLED are requests that Initialize turns into DISABLED and
        /// ENABLED at the next start.
        /// </summary>
        public enum PluginState
        {
            ENABLED,
            DISABLED,
            TOBEDISABLED,
            TOBEENABLED,
            LOADFAILED,
            INCOMPATIBLE
        }

        private string primaryKey;
        /// <summary>
        /// Zero means not yet computed; Type fills it from the first DLL and caches it.
        /// </summary>
        private PluginType pluginType;

        public PluginInfo(string primaryKey)
        {
            this.primaryKey = primaryKey;
            this.DllPath = new List<string>();
        }

        /// <summary>
        /// Plugin ID, this should become the guid, but backwards compatibility needs to be ensured
        /// </summary>
        public Guid GUID
        {
            get
            {
                // A valid package GUID takes precedence. Otherwise the GUID is built from the
                // first 16 bytes of a SHA-256 hash of the ASCII primary key, so the same folder
                // name gives the same GUID on every run.
                if (this.PackageInfo != null)
                {
                    return new Guid(PackageInfo.GUID);
                }
                //Init Guid with primarykey...
                using (var md5 = System.Security.Cryptography.SHA256.Create())
                {
                    var b = System.Text.Encoding.ASCII.GetBytes(this.primaryKey);
                    var h = md5.ComputeHash(b);
                    return new Guid(h.Take(16).ToArray());
                }
            }
        }

        public PluginType Type
        {
            get
            {
                // The lock makes one thread compute the mask. A result of 0, from a load error or
                // from no matching types, is not cached, so each later read scans the DLL again.
                lock (this)
                {
                    //We assume the mask does not change without updating the version and making an update...
                    if (this.pluginType == 0)
                    {
                        // Requires at least one entry in DllPath.
                        this.pluginType = PluginController.GetTypeMask(this.DllPath[0]);
                    }
                }
                return pluginType;
            }
        }

        public bool HasTypeMask(PluginType mask)
        {
            // True only when every bit in mask is set; for example, App|Screen needs both bits,
            // and a mask of 0 is always true.
            return (Type & mask) == mask;
        }

        public bool IsCompatibleWithLabAdvisorVersion
        {
            get
            {
                // Plugins without valid package info always count as compatible; otherwise both
                // the version match and the blacklist flag are checked.
                var pi = this.PackageInfo;
                if (pi != null)
                {
                    if (!pi.LabAdvisorVersion.IsMatch(UpdateController.LA_RUNNING_CORE_VERSION)) return false;
                    if (pi.IsBlackListed) return false;
                }
                return true;
            }
        }

        public string BlackListMessage
        {
            get
            {
                var pi = this.PackageInfo;
                if (pi != null)
                {
                    return pi.BlackListMessage;
                }
                return null;
            }
        }

        public bool Enabled
        {
            get
            {
                // TOBEDISABLED still counts as enabled and TOBEENABLED as disabled, because the
                // request is applied only at the next Initialize.
                switch (this.State)
                {
                    case PluginState.ENABLED:
                    case PluginState.TOBEDISABLED:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public PluginState State
        {
            get
            {
                //Fill property with current setting
                return Ctrl.UserSettings.GetInstance().Get<PluginState>("pluginState." + this.GUID.ToString() + ".state", PluginState.ENABLED);
            }
            internal set
            {
                //When setting a new value
                Ctrl.UserSettings.GetInstance().Set<PluginState>("pluginState." + this.GUID.ToString() + ".state", value);
            }
        }


        public List<String> DllPath { get; set; }
        /// <summary>
        /// Get an IEnumerable of object Instanced from the dll referenced by DLLPath
        /// </summary>
        /// <typeparam name="T">The type of the objects, which should be instanced</typeparam>
        /// <returns>The List of the newly instanced objects</returns>
        public IEnumerable<T> GetInstances<T>()
        {
            // Returns null rather than an empty sequence when DllPath is empty.
            if (this.DllPath.Count > 0)
                return Ctrl.FileController.Instance.LoadPluginsFromDllPath<T>(this.DllPath[0]);
            else
                return null;
        }
        /// <summary>
        /// Taken from the first DLL, and throws when DllPath is empty.
        /// </summary>
        public string Folder { get { return Path.GetDirectoryName(DllPath[0]); } }

        public string Name
        {
            get
            {
                // Fallback order: package title, then the file version's product name, then the
                // DLL file name for App plugins, then the folder name. For example, an App plugin
                // at Addons\Foo\FooMain.dll with no product name is named FooMain.
                if (this.PackageInfo != null)
                {
                    return PackageInfo.Title;
                }
                if (!string.IsNullOrEmpty(this.FileVersion.ProductName))
                {
                    return FileVersion.ProductName;
                }
                if ((this.Type & PluginType.App) != 0)
                {
                    return Path.GetFileNameWithoutExtension(DllPath[0]);
                }
                return Path.GetFileName(this.Folder);
            }
        }

        public string NiceVersion
        {
            get
            {
                // A valid package supplies its own formatted version; otherwise the DLL's file
                // version is normalized and formatted.
                if (this.PackageInfo != null && this.PackageInfo.IsValid)
                {
                    return this.PackageInfo.GetExtensionVersionFormatted(System.Globalization.CultureInfo.CurrentUICulture);
                }
                // new Version throws when the DLL carries no parsable file version.
                var v = new Version(FileVersion.FileVersion);
                var format = PackageInfo.VersionFormatFromVersion(v);
                return PackageInfo.FormatVersion(PackageInfo.NormalizeVersion(v), format, System.Globalization.CultureInfo.CurrentUICulture);
            }
        }

        public Version Version
        {
            get
            {
                if (this.PackageInfo != null && this.PackageInfo.IsValid)
                {
                    return this.PackageInfo.ExtensionVersionNormalized;
                }
                return PackageInfo.NormalizeVersion(new Version(FileVersion.FileVersion));
            }
        }

        public System.Diagnostics.FileVersionInfo FileVersion
        {
            get { return System.Diagnostics.FileVersionInfo.GetVersionInfo(this.DllPath[0]); }
        }


        public PackageInfo PackageInfo
        {
            get
            {
                try
                {
                    // Read from disk on every access. An invalid package gives null, and an
                    // exception is logged and also gives null.
                    PackageInfo pi = PackageInstaller.GetPackageInfo(this.Folder);
                    if (pi.IsValid)
                    {
                        return pi;
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    FileLogger.Write(LogCategory.PLUGINCONTROLLER, LogLevel.Information, "Exception while calling PackageInstaller.GetPackageInfo(" + this.Folder + ")", ex);
                    return null;
                }
            }

        }

    }
    public class PluginController
    {
        private static object instanceLock = new object();
        private static PluginController instance = null;

        public static PluginController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new PluginController();
                        instance.Initialize();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Collects plugins marked failed or incompatible in this process, with each plugin added
        /// at most once.
        /// </summary>
        public List<PluginInfo> JustMarkedIncompatibleOrFailed = new List<PluginInfo>();



        /// <summary>
        /// Filled once by Initialize, when Instance is first read.
        /// </summary>
        public List<PluginInfo> Plugins { get; } = null;

        /// <summary>
        /// Serializes read-modify-write of the PATH variable in AddFolderToPath.
        /// </summary>
        private object environmentPathVariableInterlock = new object();

        private PluginController()
        {
            this.Plugins = new List<PluginInfo>();
        }

        internal static PluginInfo.PluginType GetTypeMask(string dllPath)
        {
            // Stays 0 when loading fails or no type matches one of the checked interfaces.
            PluginInfo.PluginType retMask = 0;
            try
            {
                // LoadFrom keeps the assembly loaded in this AppDomain; load errors are logged and
                // give an empty mask, types that fail to load leave out only themselves.
                Assembly assy = Assembly.LoadFrom(dllPath);
                Type[] types;
                try { types = assy.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types; }

                foreach (Type candidate in types)
                {
                    // Each check is independent, so a single type implementing several interfaces
                    // adds several bits.
                    if (typeof(IAppScreen).IsAssignableFrom(candidate))
                    {
                        retMask |= PluginInfo.PluginType.App;
                    }
                    if (typeof(IAddonInstrument).IsAssignableFrom(candidate))
                    {
                        retMask |= PluginInfo.PluginType.Instrument;
                    }
                    if (typeof(IAddonScreen).IsAssignableFrom(candidate))
                    {
                        retMask |= PluginInfo.PluginType.Screen;
                    }
                    if (typeof(IAuthProvider).IsAssignableFrom(candidate))
                    {
                        retMask |= PluginInfo.PluginType.Auth;
                    }
                    if (typeof(IInfoProvider).IsAssignableFrom(candidate))
                    {
                        retMask |= PluginInfo.PluginType.InfoProvider;
                    }

                }
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.PLUGINCONTROLLER, LogLevel.Warning, "Can´t load DLL " + dllPath, ex);
            }
            return retMask;
        }

        private void Initialize()
        {
            //search for main.dll files...

            Regex mainDll = new Regex(@"(?i)Main\.dll$");

            string searchPath = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Addons");

            // Only direct subfolders of Addons are searched. This call is outside the per-folder
            // try, so an exception here leaves Initialize.
            string[] pluginDirs = Directory.GetDirectories(searchPath);

            foreach (var pDir in pluginDirs)
            {
                try
                {
                    string[] files = Directory.GetFiles(pDir);
                    // Created only when the first matching file is found, so a folder with no
                    // match gives no PluginInfo but still goes to PATH.
                    PluginInfo info = null;
                    foreach (string file in files)
                    {
                        if (mainDll.IsMatch(file))
                        {
                            if (info == null)
                            {
                                // The folder name is the primary key; for example, Addons\Foo
                                // gives Foo.
                                string primaryID = Path.GetFileName(pDir);
                                info = new PluginInfo(primaryID);
                                this.Plugins.Add(info);
                            }
                            info.DllPath.Add(file);
                        }
                    }
                    this.AddFolderToPath(pDir);
                }
                catch (Exception ex)
                {
                    FileLogger.Write(LogCategory.PLUGINCONTROLLER, LogLevel.Error, "Failed to load addon from " + pDir, ex);
                }
            }

            //Pending adding new plugins or removing them are processed here, e.g. disabled plugins are directly disabled or customer disabled plugin are enabled
            foreach (var pi in Plugins)
            {
                // Applies the requests left from the last session. LOADFAILED, ENABLED and
                // DISABLED are left as they are.
                switch (pi.State)
                {
                    case PluginInfo.PluginState.TOBEDISABLED:
                        pi.State = PluginInfo.PluginState.DISABLED;
                        break;
                    case PluginInfo.PluginState.TOBEENABLED:
                        pi.State = PluginInfo.PluginState.ENABLED;
                        break;
                    case PluginInfo.PluginState.INCOMPATIBLE:
                        //Update might have been run, so give it another try...
                        if (pi.IsCompatibleWithLabAdvisorVersion)
                        {
                            pi.State = PluginInfo.PluginState.ENABLED;
                        }
                        break;
                }
            }
        }

        public PluginInfo GetPluginByFolderPath(string folderPath)
        {
            foreach (var pi in Plugins)
            {
                // Plain string equality with the folder of the first DLL, so case and trailing
                // separators must match exactly.
                if (pi.Folder == folderPath) return pi;
            }
            return null;
        }

        public PluginInfo GetPluginByDllPath(string dllPath)
        {
            foreach (var pi in Plugins)
            {
                foreach (var p in pi.DllPath)
                {
                    if (dllPath == p) return pi;
                }
            }
            return null;
        }

        public PluginInfo GetPluginByGuid(Guid GUID)
        {
            foreach (var pi in Plugins)
            {
                // GUID re-reads package info for each plugin, so each lookup touches the disk once
                // per plugin.
                if (pi.GUID == GUID) return pi;
            }
            return null;
        }

        public void EnablePlugin(Guid pluginGuid)
        {
            PluginInfo pi = this.GetPluginByGuid(pluginGuid);
            if (pi != null)
            {
                // DISABLED and LOADFAILED become TOBEENABLED, and TOBEDISABLED goes back to
                // ENABLED; any other state is unchanged, but the event is tracked in all cases.
                switch (pi.State)
                {
                    case PluginInfo.PluginState.DISABLED:
                    case PluginInfo.PluginState.LOADFAILED:
                        pi.State = PluginInfo.PluginState.TOBEENABLED;
                        break;
                    case PluginInfo.PluginState.TOBEDISABLED:
                        pi.State = PluginInfo.PluginState.ENABLED;
                        break;
                }
                StatsController.Instance.TrackEvent("Core.Plugins.PluginEnabled", new { PluginName = pi.Name, PluginVersion = pi.Version.ToString() });
            }
        }

        public void DisablePlugin(Guid pluginGuid)
        {
            PluginInfo pi = this.GetPluginByGuid(pluginGuid);
            if (pi != null)
            {
                // ENABLED becomes TOBEDISABLED, and TOBEENABLED goes back to DISABLED; any other
                // state is unchanged, but the event is tracked anyway.
                switch (pi.State)
                {
                    case PluginInfo.PluginState.ENABLED:
                        pi.State = PluginInfo.PluginState.TOBEDISABLED;
                        break;
                    case PluginInfo.PluginState.TOBEENABLED:
                        pi.State = PluginInfo.PluginState.DISABLED;
                        break;
                }
                StatsController.Instance.TrackEvent("Core.Plugins.PluginDisabled", new { PluginName = pi.Name, PluginVersion = pi.Version.ToString() });
            }
        }

        public void MarkPluginFailed(Guid pluginGuid)
        {
            // Calling DisablePlugin first means an ENABLED plugin passes through TOBEDISABLED
            // before being set to LOADFAILED below.
            DisablePlugin(pluginGuid);       //First freeze plugin state from change...
            PluginInfo pi = this.GetPluginByGuid(pluginGuid);
            // A plugin already in LOADFAILED is neither listed again nor tracked again.
            if (pi != null && pi.State != PluginInfo.PluginState.LOADFAILED)
            {
                if (!JustMarkedIncompatibleOrFailed.Contains(pi))
                {
                    JustMarkedIncompatibleOrFailed.Add(pi);
                }
                pi.State = PluginInfo.PluginState.LOADFAILED;
                StatsController.Instance.TrackEvent("Core.Plugins.PluginFailed", new { PluginName = pi.Name, PluginVersion = pi.Version.ToString() });
            }
        }

        public void MarkPluginIncompatible(Guid pluginGuid)
        {
            DisablePlugin(pluginGuid);   //First freeze plugin state from change...
            PluginInfo pi = this.GetPluginByGuid(pluginGuid);
            // A plugin already in INCOMPATIBLE is neither listed again nor tracked again;
            // otherwise it goes from its disabled state to INCOMPATIBLE.
            if (pi != null && pi.State != PluginInfo.PluginState.INCOMPATIBLE)
            {
                if (!JustMarkedIncompatibleOrFailed.Contains(pi))
                {
                    JustMarkedIncompatibleOrFailed.Add(pi);
                }
                pi.State = PluginInfo.PluginState.INCOMPATIBLE;
                StatsController.Instance.TrackEvent("Core.Plugins.PluginIncompatible", new { PluginName = pi.Name, PluginVersion = pi.Version.ToString() });
            }
        }

        private void AddFolderToPath(string folder)
        {
            // Path relative to the startup folder. For example, with startup C:\App and folder
            // C:\App\Addons\Foo, this gives Addons\Foo, which has two parts and is added.
            string relative = folder.Replace(System.Windows.Forms.Application.StartupPath + @"\", "");
            lock (this.environmentPathVariableInterlock)
            {
                //Only one level of sub directories, as we have ommitted binaries from CoreApp, Updater, LicensingClient deeplies
                //and we want to keep that (size of path is limited to 0x7FFF and must be adjusted manually by registry keys/Config files
                string currentPath = Environment.GetEnvironmentVariable("PATH");
                if (relative.Split('\\').Length <= 2)
                {
                    // Contains is a substring test against the whole PATH string, not a comparison
                    // of individual entries.
                    if ((currentPath == null) || (!currentPath.Contains(folder)))
                    {
                        if (currentPath != null)
                        {
                            Environment.SetEnvironmentVariable("PATH", currentPath + @";" + folder);
                        }
                        else
                        {
                            Environment.SetEnvironmentVariable("PATH", folder);
                        }
                        // The folder is added to the probing path only when it was added to PATH,
                        // so the two are extended together.
                        AppDomain.CurrentDomain.AppendPrivatePath(folder);
                    }
                }
            }
        }

    }
}
