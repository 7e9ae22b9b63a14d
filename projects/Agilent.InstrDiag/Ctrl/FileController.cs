/*
 * Handles the program's file work: it packs diagnostic trace files into a zip, runs import, export
 * and folder-sync workers behind a modal progress form, finds and creates add-on plugins from
 * DLLs, and loads and saves device files through the add-on that owns each path. Every long job
 * follows one pattern. It creates the shared progress form, attaches the WorkDone and progress
 * handlers, starts the worker, then blocks on ShowDialog until a WorkDone handler closes the form
 * or the user cancels. Add-ons load in the order LoadTypeAddons, then LoadTypeAddon for each
 * folder, then LoadPlugin and LoadPluginsFromDllPath, with plugin state kept by PluginController.
 * Device files use numbered temp copies, which SaveDevice writes when a normal write fails and
 * LoadDevice later promotes or merges back.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Data;
using Ionic.Zip;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// One shared instance, reached through Instance; the private constructor stops other code from
    /// making more. AppData must be set before ImportData, the two-argument ExportData or
    /// SynchronizeFolder, because all of them read it.
    /// </summary>
    public class FileController
    {
        #region static

        private const bool FEATURE_PARALLEL_ADDONLOAD = false;
        private static FileController instance;
        private static object instanceLock = new object();
        public static FileController Instance
        {
            get
            {
                // Every access takes the lock, so two threads that read Instance for the first
                // time at once still get the same single object.
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new FileController();
                    }
                    return instance;
                }
            }
        }
        #endregion

        /// <summary>
        /// Shared application state that is handed to the import and export workers and read by
        /// SynchronizeFolder for its systems and instruments.
        /// </summary>
        private ApplicationData appData;

        #region life cycle

        private FileController()
        {
        }
        #endregion

        #region properties

        internal ApplicationData AppData
        {
            get { return appData; }
            set { appData = value; }
        }
        #endregion

        #region public interface

        public void ExportTraceData(string filePath)
        {
            // create system files lists
            try
            {
                // The three list files are written into DumpPath first so that the Dumps section
                // of the zip below picks them up with everything else.
                string listPath = Path.Combine(AppSet.Settings.DumpPath, "_InstalledFiles.txt");
                // ExecutablePath names the exe file itself, so Parent is the install folder, which
                // is then listed recursively.
                File.WriteAllLines(listPath, CreateFilesList(new DirectoryInfo(Application.ExecutablePath).Parent).ToArray());

                listPath = Path.Combine(AppSet.Settings.DumpPath, "_DataFiles.txt");
                File.WriteAllLines(listPath, CreateFilesList(new DirectoryInfo(AppSet.Settings.RootPath)).ToArray());

                listPath = Path.Combine(AppSet.Settings.DumpPath, "_ActiveComponents.txt");
                File.WriteAllLines(listPath, CreateComponentsList().ToArray());
            }
            catch (Exception ex)
            {
                // A failure while writing the lists is only logged; the zip is still built from
                // whatever files exist at that point.
                FileLogger.Write(LogCategory.Application, LogLevel.Error, Definitions.TRACE_NAME, "Error creating dump files", ex);
            }

            using (ZipFile zip = new ZipFile())
            {
                zip.UseUnicodeAsNecessary = true;
                DirectoryInfo root = new DirectoryInfo(AppSet.Settings.RootPath);
                // GetFiles with a pattern searches only this folder and not its subfolders; an
                // empty entry directory puts these files at the zip root.
                foreach (FileInfo file in root.GetFiles("AgiInstrDiag*.*"))
                {
                    zip.AddFile(file.FullName, string.Empty);
                }

                root = new DirectoryInfo(AppSet.Settings.AppDataPath);
                foreach (FileInfo file in root.GetFiles("AgiInstrDiag.Data*.*"))
                {
                    zip.AddFile(file.FullName, "Data");
                }

                root = new DirectoryInfo(AppSet.Settings.DumpPath);
                // Every file directly inside DumpPath goes under Dumps, including the three list
                // files written above.
                foreach (FileInfo file in root.GetFiles())
                {
                    zip.AddFile(file.FullName, "Dumps");
                }

                // Writes the finished archive to filePath; the using block then disposes the
                // ZipFile.
                zip.Save(filePath);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, writing each folder's own files as 'full path, length in
        /// bytes' lines before the lines of each subfolder in turn. A folder holding a.txt of 10
        /// bytes and a subfolder sub with b.txt of 5 bytes yields '...\a.txt, 10' and then
        /// '...\sub\b.txt, 5'. Any IO or access error goes up to the caller.
        /// </summary>
        private List<string> CreateFilesList(DirectoryInfo directory)
        {
            List<string> lst = new List<string>();

            foreach (FileInfo file in directory.GetFiles())
            {
                lst.Add(file.FullName + ", " + file.Length.ToString());
            }

            foreach (DirectoryInfo d in directory.GetDirectories())
            {
                lst.AddRange(CreateFilesList(d));
            }

            return lst;
        }

        private List<string> CreateComponentsList()
        {
            List<string> lst = new List<string>();
            Assembly[] assbs = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assb in assbs)
            {
                try
                {
                    // An assembly whose location or version info can't be read throws here and is
                    // dropped by the empty catch, so the list holds only the entries that could be
                    // read.
                    FileVersionInfo v = FileVersionInfo.GetVersionInfo(assb.Location);
                    if (v != null)
                    {
                        lst.Add(v.FileName + ", " + v.FileVersion);
                    }
                }
                catch (Exception)
                {
                }
            }

            return lst;
        }

        /// <summary>
        /// Runs DataImportWorker against appData behind the modal progress form. ShowDialog blocks
        /// until ImportWorker_WorkDone closes the form or the user cancels; a Cancel result asks
        /// the worker to stop.
        /// </summary>
        public void ImportData(string filePath)
        {
            UIController cs = UIController.Instance;
            // show progress form & let the worker thread run
            cs.CreateProgressForm();
            cs.ProgressForm.Text = "Import";
            // Both handlers are attached before Start so that no progress or completion event is
            // raised before anyone listens.
            DataImportWorker worker = new DataImportWorker(filePath, this.appData);
            worker.WorkDone += new EventHandler(ImportWorker_WorkDone);
            worker.ProgressEvent += new DataProgress(Worker_ProgressEvent);
            worker.Start();
            if (cs.ProgressForm.ShowDialog(cs.FormOwner) == DialogResult.Cancel)
            {
                // clean-up in case
                worker.Stop();
            }
        }

        /// <summary>
        /// The output file is deleted first so the worker always starts a new file instead of
        /// working against an old one.
        /// </summary>
        public void ExportData(string fileName)
        {
            // clean-up first
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            UIController cs = UIController.Instance;
            cs.CreateProgressForm();
            cs.ProgressForm.Text = Strings.DataExportProgressDialogTitle;

            // This overload passes only the file name to the worker, with no log list and no
            // appData.
            DataExportWorker worker = new DataExportWorker(fileName);
            worker.WorkDone += new EventHandler(ExportWorker_WorkDone);
            worker.ProgressEvent += new DataProgress(Worker_ProgressEvent);
            worker.Start();

            if (cs.ProgressForm.ShowDialog((IWin32Window)cs.FormOwner) == DialogResult.Cancel)
            {
                // clean-up in case
                worker.Stop();
            }
        }

        /// <summary>
        /// /exports Zip with data that are used for this Lax instance
        /// </summary>
        /// <param name="fileName">exported zip file name</param>
        /// <param name="logList">list of Log items that have to be exported. if list is null then all systems will be exported.</param>
        public void ExportData(string fileName, List<ILogResult> logList)
        {
            // clean-up first
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            UIController cs = UIController.Instance;
            cs.CreateProgressForm();
            cs.ProgressForm.Text = Strings.DataExportProgressDialogTitle;

            // The worker gets logList and appData here, so appData must already be set when this
            // overload is called.
            DataExportWorker worker = new DataExportWorker(fileName, logList, appData);
            worker.WorkDone += new EventHandler(ExportWorker_WorkDone);
            worker.ProgressEvent += new DataProgress(Worker_ProgressEvent);
            worker.Start();

            if (cs.ProgressForm.ShowDialog((IWin32Window)cs.FormOwner) == DialogResult.Cancel)
            {
                // clean-up in case
                worker.Stop();
            }
        }

        /// <summary>
        /// Returns false at once if any system is not Idle. Otherwise it frees the devices of every
        /// instrument that has any, runs SyncFolderWorker over RootPath behind the progress form,
        /// shows the worker's errors and warnings, reloads the freed instruments and returns true.
        /// A user cancel also reloads them but returns false.
        /// </summary>
        public bool SynchronizeFolder(SynchronizationMode mode)
        {
            // systems must be idle
            foreach (SystemType sys in appData.Systems)
            {
                // A single system in any state other than Idle blocks the whole sync, and nothing
                // has been changed yet at this point.
                if (sys.SysStatus != Status.Idle)
                {
                    return false;
                }
            }

            // create a list of all instruments that had devices assigned
            List<InstrumentType> loadList = new List<InstrumentType>();
            foreach (InstrumentType instr in appData.Instruments)
            {
                if (instr.DevicesList.Count > 0)
                {
                    // Devices are freed before the worker touches the files, and the instrument is
                    // remembered so ReloadDevices can load its devices again on either exit path.
                    instr.FreeDevices();
                    loadList.Add(instr);
                }
            }

            // show progress form & let the worker thread run
            UIController cs = UIController.Instance;
            cs.CreateProgressForm();
            cs.ProgressForm.Text = Strings.SyncFolderProgressDialogTitle;
            // Of the three jobs started in this class, only the sync turns the progress form's
            // buttons on.
            cs.ProgressForm.EnableButtons = true;
            SyncFolderWorker syncWorker = new SyncFolderWorker(AppSet.Settings.RootPath, mode);
            // Set before Start so the worker sees the setting for the whole run.
            syncWorker.IgnoreLRSErrors = true;
            syncWorker.WorkDone += new EventHandler(SyncFolderWorker_WorkDone);
            syncWorker.ProgressEvent += new DataProgress(Worker_ProgressEvent);
            syncWorker.Start();
            
            // The two branches differ only in whether an owner window is passed; with no FormOwner
            // the dialog is shown without an owner.
            if(cs.FormOwner == null)
            {
                if (cs.ProgressForm.ShowDialog() == DialogResult.Cancel)
                {
                    // clean-up in case
                    syncWorker.ProgressEvent -= new DataProgress(Worker_ProgressEvent);
                    // The progress handler is detached before Stop so that late progress events
                    // from the stopping worker no longer reach the form.
                    syncWorker.Stop();
                    ReloadDevices(loadList);
                    return false;
                }
            }
            else
            {
                if (cs.ProgressForm.ShowDialog((IWin32Window)cs.FormOwner) == DialogResult.Cancel)
                {
                    // clean-up in case
                    syncWorker.ProgressEvent -= new DataProgress(Worker_ProgressEvent);
                    syncWorker.Stop();
                    ReloadDevices(loadList);
                    return false;
                }
            }
            // LogItems is read only after the dialog closed with OK, which means
            // SyncFolderWorker_WorkDone has already run.
            if (syncWorker.LogItems.Count > 0)
            {
                cs.CreateErrorLogForm();
                foreach (SyncFolderWorker.SyncLogItem sli in syncWorker.LogItems)
                {
                    // Only items of kind Error are shown as errors; every other kind is shown as a
                    // warning.
                    if (sli.Kind == SyncFolderWorker.SyncLogItem.SyncLogItemKind.Error)
                    {
                        cs.LogForm.AddLogItem(LogForm.LogItemStyle.Error, sli.Text, sli.Description, sli.Hint, sli.SubItemHint);
                    }
                    else
                    {
                        cs.LogForm.AddLogItem(LogForm.LogItemStyle.Warning, sli.Text, sli.Description, sli.Hint, sli.SubItemHint);
                    }
                }
                if (cs.FormOwner == null)
                {
                    cs.LogForm.ShowDialog();
                }
                else
                {
                    cs.LogForm.ShowDialog(cs.FormOwner);
                }
            }

            ReloadDevices(loadList);

            // indicate synch done
            return true;
        }

        private FileInfo GetFileInfo(string path, string regex)
        {
            return null;
        }

        /// <summary>
        /// Returns one new instance of each concrete type in the DLL that is assignable to T. It
        /// returns an empty list when no PluginInfo matches the DLL's own directory, when the
        /// plugin is disabled, has already failed or is incompatible, or when the assembly won't
        /// load. Type-level failures skip that type and leave the plugin's state as it is, except
        /// for unexpected exceptions, which mark it failed.
        /// </summary>
        public IEnumerable<T> LoadPluginsFromDllPath<T>(string filePath)
        {
            FileInfo dllFileInfo = new FileInfo(filePath);

            List<T> lst = new List<T>();

            PluginInfo pi = PluginController.Instance.GetPluginByFolderPath(Path.GetDirectoryName(filePath));
            if (pi == null)
            {
                FileLogger.Write(LogCategory.General, LogLevel.Error, "Could not find a plugin info object for dll " + filePath + " not loading the addon!");
                return lst;
            }

            // DISABLED and LOADFAILED plugins are skipped and keep their state; nothing is logged
            // above Verbose level.
            if (pi != null && (pi.State == PluginInfo.PluginState.DISABLED || pi.State == PluginInfo.PluginState.LOADFAILED))
            {
                FileLogger.Write(LogCategory.General, LogLevel.Verbose, "Skipping load of addon " + pi.Name + " as it is marked as " + pi.State.ToString() );
                return lst;
            }

            // The compatibility check runs only when package info exists; a plugin without package
            // info is loaded without any version check.
            if (pi.PackageInfo != null)
            {
                if (!pi.IsCompatibleWithLabAdvisorVersion)
                {
                    PluginController.Instance.MarkPluginIncompatible(pi.GUID);
                    return lst;
                }
            }

            Assembly assmb;
            try
            {
                assmb = Assembly.LoadFrom(filePath);
            }
            catch (Exception ex)
            {
                // remember this incident for statistical purposes
                FileLogger.Write(LogCategory.Application, LogLevel.Warning, Definitions.TRACE_NAME, "Error Load Plugin from file '" + dllFileInfo.Name + "' marking plugin as failed!", ex);
                // A failed LoadFrom marks the whole plugin failed, so later calls skip it through
                // the state check above.
                PluginController.Instance.MarkPluginFailed(pi.GUID);
                return lst;
            }
            Type[] types;
            try
            {
                types = assmb.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // remember this incident for statistical purposes
                FileLogger.Write(LogCategory.Application, LogLevel.Warning, Definitions.TRACE_NAME, "Error Load Plugin from file '" + dllFileInfo.Name + "'", ex);
                // When some types fail to load, the exception still holds the ones that loaded,
                // with null in the failed slots. IsAssignableFrom returns false for null, so those
                // slots are simply skipped below.
                types = ex.Types;
            }

            foreach (Type type in types)
            {
                try
                {
                    // Every concrete type assignable to T is instantiated, including T itself when
                    // it is concrete. Abstract types and interfaces are skipped.
                    if ((typeof(T).IsAssignableFrom(type) || typeof(T) == type) && !type.IsAbstract && !type.IsInterface)
                    {
                        // CreateInstance by full name uses the public parameterless constructor; a
                        // type without one throws and ends up in the general catch, which marks
                        // the plugin failed.
                        object instance = assmb.CreateInstance(type.FullName);
                        lst.Add((T)instance);
                    }
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    // remember this incident for statistical purposes
                    FileLogger.Write(LogCategory.Application, LogLevel.Warning, Definitions.TRACE_NAME, "Error Load Plugin from file '" + dllFileInfo.Name + "'", ex);
                    // A constructor that throws arrives wrapped in TargetInvocationException; only
                    // that type is skipped and the plugin keeps its state.
                    continue;
                }
                catch (TypeLoadException ex)
                {
                    // remember this incident for statistical purposes
                    FileLogger.Write(LogCategory.Application, LogLevel.Warning, Definitions.TRACE_NAME, "Error Load Plugin from file '" + dllFileInfo.Name + "'", ex);
                    continue;
                }
                catch (Exception ex)
                {
                    FileLogger.Write(LogCategory.Application, LogLevel.Warning, "Error Load Plugin from file (Exception) marking as failed '" + dllFileInfo.Name + "'", ex);
                    // The plugin is marked failed, yet the loop goes on, so instances already made
                    // and any made later are still returned to the caller.
                    PluginController.Instance.MarkPluginFailed(pi.GUID);
                    continue;
                }
            }
            return lst;
        } // LoadPluginsFromDllPath

        /// <summary>
        /// Searches path recursively, subfolders before the files of this folder, and collects
        /// instances from every .dll whose file name matches regex. The match is unanchored, so
        /// 'Main[.]dll' also accepts a name like 'XMain.dll'. A path that doesn't exist gives an
        /// empty list.
        /// </summary>
        public List<T> LoadPlugin<T>(string path, string regex)
        {
            Regex r = new Regex(regex);
            List<T> lst = new List<T>();

            if (!Directory.Exists(path))
            {
                return lst;
            }

            string[] dirs = Directory.GetDirectories(path);
            foreach (string d in dirs)
            {
                lst.AddRange(LoadPlugin<T>(d, regex));
            }

            string[] filePaths = Directory.GetFiles(path);
            foreach (string filePath in filePaths)
            {
                FileInfo info = new FileInfo(filePath);
                // The extension test ignores case; the regex test is case-sensitive unless the
                // pattern itself says otherwise.
                if (filePath.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && r.IsMatch(info.Name))
                {
                    lst.AddRange(LoadPluginsFromDllPath<T>(filePath));
                }
            }
            return lst;
        } // LoadPlugin

        /// <summary>
        /// With a name, every '.lrs' is removed and '_' plus the seven-digit fraction of the
        /// current second plus '.lrs' is added, so 'Run.lrs' becomes 'Run_' followed by seven
        /// digits and '.lrs'. The name is used as a format string, so it must contain no other
        /// braces, and Replace is case-sensitive. A null or empty name gives the 'LDT_Diagnosis_'
        /// pattern with month-day-year, hour-minute-second and that fraction.
        /// </summary>
        public string CreateResultFileName(string initialName)
        {
            if (!string.IsNullOrEmpty(initialName))
            {
                initialName = initialName.Replace(".lrs", string.Empty);
                initialName += "_{0:fffffff}.lrs";
                return string.Format(initialName, DateTime.Now);
            }
            else
            {
                return string.Format("LDT_Diagnosis_{0:MM-dd-yyyy_H-mm-ss_fffffff}.lrs", DateTime.Now);
            }
        }

        /// <summary>
        /// Loads one instrument add-on for each subfolder of Addons next to the executable, on this
        /// thread and one after another. Each folder is timed, and a warning is logged when one
        /// takes over 1000 ms. If the Addons folder doesn't exist, this is logged and nothing
        /// loads.
        /// </summary>
        public void LoadTypeAddons()
        {
            string addonRoot = Path.Combine(Application.StartupPath, "Addons");
            if (!Directory.Exists(addonRoot))
            {
                FileLogger.Write(LogCategory.General, LogLevel.Warning, "Missing Addons directory!");
                return;
            }

            List<string> addonDirs = Directory.GetDirectories(addonRoot).ToList();
            {
                //file system returns the addons in alphabetical order. LC-CE has to be first for instruments addons in have a missing LC-CE plugin.
                var lcce = PluginController.Instance.Plugins.Find(p => p.Name.Equals("IxteVex-CE"));

                // If no plugin is named 'IxteVex-CE', the folders stay in the order that
                // GetDirectories returned them.
                if (lcce != null)
                {
                    // The comparer moves the LC-CE folder to the front. The other folders keep
                    // an alphabetical order.
                    addonDirs.Sort(delegate
                    (string left, string right)
                    {
                        if (string.Equals(left, right))
                        {
                            return 0;
                        }
                        // Plain string equality is used, so the plugin's Folder must match the
                        // full path from GetDirectories exactly. For example, [...\A, ...\B,
                        // lcce.Folder] sorts to [lcce.Folder, ...\A, ...\B].
                        if (lcce.Folder.Equals(left))
                        {
                            return -1;
                        }
                        if (lcce.Folder.Equals(right))
                        {
                            return 1;
                        }
                        return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
                    });
                }

                foreach (string path in addonDirs)
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    // Each folder finishes loading before the next one starts, so the folder
                    // sorted first is fully registered before any other.
                    LoadTypeAddon(path);
                    sw.Stop();
                    if (sw.Elapsed.TotalMilliseconds > 1000)
                    {
                        FileLogger.Write(LogCategory.General, LogLevel.Warning, "Loading Addons out of " + path + " took " + sw.Elapsed.TotalMilliseconds.ToString() + "ms");
                    }
                }
                
            }
            
        }


        /// <summary>
        /// The same timing and over-1000-ms warning as the loop in LoadTypeAddons, applied to a
        /// single folder.
        /// </summary>
        private void LoadTypeAddonTimed(string addonDirectory)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            LoadTypeAddon(addonDirectory);
            sw.Stop();
            if (sw.Elapsed.TotalMilliseconds > 1000)
            {
                FileLogger.Write(LogCategory.General, LogLevel.Warning, "Loading Addons out of " + addonDirectory + " took " + sw.Elapsed.TotalMilliseconds.ToString() + "ms");
            }
        }

        /// <summary>
        /// Checks the folder's PluginInfo state and compatibility the same way
        /// LoadPluginsFromDllPath does. It then takes the first IAddonInstrument found in any file
        /// matching Main[.]dll below the folder, gives it a storage folder at
        /// RootPath\AddonStorage\&lt;folder name&gt; and registers it with LabAddons. Any exception
        /// during that step marks the plugin failed.
        /// </summary>
        private void LoadTypeAddon(string addonDirectory)
        {
            string sAddonDataFolder;

            PluginInfo addon = PluginController.Instance.GetPluginByFolderPath(addonDirectory);
            if (addon == null)
            {
                FileLogger.Write(LogCategory.General, LogLevel.Error, "Could not find a plugin info object for addondir " + addonDirectory + " not loading the addon!");
                return;
            }
            string[] separators = addonDirectory.Split(Path.DirectorySeparatorChar);
            // The last path segment is the folder name: for '...\Addons\Foo' it is 'Foo'. It names
            // the storage folder and, except for one add-on, the LabAddons key.
            string sAddonName = separators.Last<string>();
            sAddonDataFolder = sAddonName;

            //from addon name to addon data folder
            SettingsAddons fetchedAddonData = AppSet.Settings.Addons.Find(delegate (SettingsAddons retAddon)
            {
                return retAddon.Folder == sAddonDataFolder;
            });

            if (addon != null && (addon.State == PluginInfo.PluginState.DISABLED || addon.State == PluginInfo.PluginState.LOADFAILED))
            {
                FileLogger.Write(LogCategory.General, LogLevel.Verbose, "Skipping load of addon " + addon.Name + " as it is marked as " + addon.State.ToString());
                return;
            }

            if (addon.PackageInfo != null)
            {
                if (!addon.IsCompatibleWithLabAdvisorVersion)
                {
                    PluginController.Instance.MarkPluginIncompatible(addon.GUID);
                    return;
                }
            }

            if (sAddonName == "IxteVex-CE")
            {
                // The 'IxteVex-CE' add-on is registered under the key 'Data' instead of its folder
                // name, while its storage folder still uses the folder name.
                sAddonDataFolder = "Data";
            }

            try
            {
                List<IAddonInstrument> instrumentsCS;
                // LoadPlugin repeats the plugin state check for each matching DLL, so a plugin
                // marked failed during this call stops later DLLs from loading.
                instrumentsCS = LoadPlugin<IAddonInstrument>(addonDirectory, @"Main[.]dll");
                if (instrumentsCS.Count > 0)
                {
                    // Only the first instance is used; any further IAddonInstrument types found in
                    // the folder are dropped.
                    IAddonInstrument instrCS = instrumentsCS[0];
                    instrCS.DataStoragePath = Path.Combine(AppSet.Settings.RootPath, "AddonStorage", sAddonName);
                    // Registration comes before the storage folder is created, so a
                    // CreateDirectory failure leaves the add-on registered while the catch below
                    // marks the plugin failed.
                    LabAddons.AddAddon(sAddonDataFolder, instrCS);
                    if (!string.IsNullOrEmpty(instrCS.DataStoragePath))
                    {
                        if (!Directory.Exists(instrCS.DataStoragePath))
                        {
                            Directory.CreateDirectory(instrCS.DataStoragePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // remember this incident for statistical purposes
                FileLogger.Write(LogCategory.Application, LogLevel.Error, "Failed to Load Instrument Addon " + addonDirectory, ex);
                if (addon != null)
                {
                    PluginController.Instance.MarkPluginFailed(addon.GUID);
                }

                return;
            }
        }
        #endregion

        #region internal helper methods

        private object environmentPathVariableInterlock = new object();

        // BLL/DAL related helpers

        internal string TempDirectoryName(string appDataPath)
        {
            // Only builds the path of a fixed subfolder under appDataPath; nothing is created on
            // disk.
            return Path.Combine(appDataPath, "$$$");
        }

        // find an unique filename for temp. device file has similar prefix
        internal string TempFileName(string tempDirName, string intialfileName)
        {
            // Counts up from 1 until '<name>.<n>' is free in tempDirName and returns only the file
            // name, not the path. If dev.xml.1 and dev.xml.2 exist, the result is dev.xml.3.
            // Because the name contains the original name, LoadDevice(string) later finds it as a
            // sibling to merge.
            int fileId = 1;
            string tempFileName = string.Format("{0}.{1}", intialfileName, fileId);
            string tempFilePath = string.Format(@"{0}\{1}", tempDirName, tempFileName);
            while (File.Exists(tempFilePath))
            {
                fileId++;
                tempFileName = string.Format("{0}.{1}", intialfileName, fileId);
                tempFilePath = string.Format(@"{0}\{1}", tempDirName, tempFileName);
            }
            return tempFileName;
        }

        /// <summary>
        /// Collects files that match the device pattern from AppDataPath and its direct subfolders
        /// only, not from deeper levels.
        /// </summary>
        internal List<FileInfo> GetAllDevFiles()
        {
            List<FileInfo> fileInfos = new List<FileInfo>();
            DirectoryInfo dirInfo = new DirectoryInfo(AppSet.Settings.AppDataPath);
            try
            {
                List<DirectoryInfo> dirList = new List<DirectoryInfo>(dirInfo.GetDirectories());
                dirList.Add(dirInfo);
                foreach (DirectoryInfo dir in dirList)
                {
                    fileInfos.AddRange(dir.GetFiles(DeviceHelper.GetDevFilePattern()));
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // On access denied the error is logged and whatever was gathered before the
                // failing folder is returned.
                FileLogger.Write(LogCategory.Application, LogLevel.Error, Definitions.TRACE_NAME, "Device file access denied", ex);
            }

            return fileInfos;
        }

        /// <summary>
        /// Before loading, promotes the newest numbered temp copy of the device file: if it is
        /// newer than the main file it replaces it, and all other temp copies are deleted. The main
        /// file, or the temp copy if the main file couldn't be replaced, is then loaded through the
        /// path overload. instr must be an InstrumentType, as the casts require.
        /// </summary>
        public ILabDevice LoadDevice(ILabInstrument instr, string devType, string devSerial)
        {
            string instrDataPath = ((InstrumentType)instr).DataPath;
            string devFileName = DeviceHelper.GetDevFileName(devType, devSerial);
            string devFileFullName = Path.Combine(((InstrumentType)instr).DataPath, devFileName);

            // "committing" processed temp device file
            string tempDevFile = string.Empty;
            if (Directory.Exists(instrDataPath))
            {
                // The pattern devFileName + '.*' matches the .1, .2 and later copies made by
                // TempFileName.
                string[] tempDevFiles = Directory.GetFiles(instrDataPath, devFileName + ".*");
                //find most current temp file
                if (tempDevFiles.Length > 0)
                {
                    // A linear scan keeps the copy with the latest UTC write time; on a tie the
                    // earlier entry is kept.
                    string bestTempDevFile = tempDevFiles[0];
                    for (int i = 1; i < tempDevFiles.Length; i++)
                    {
                        // take the newer file
                        if (File.GetLastWriteTimeUtc(tempDevFiles[i]) > File.GetLastWriteTimeUtc(bestTempDevFile))
                        {
                            bestTempDevFile = tempDevFiles[i];
                        }
                    }
                    try
                    {
                        // .NET reports the earliest possible write time for a file that doesn't
                        // exist, so with no main file any temp copy counts as newer and is
                        // promoted.
                        if (File.GetLastWriteTimeUtc(bestTempDevFile) > File.GetLastWriteTimeUtc(devFileFullName))
                        {
                            if (File.Exists(devFileFullName))
                            {
                                File.Delete(devFileFullName);
                            }
                            // If the delete left the main file in place, the temp copy is loaded
                            // directly instead of being copied over it.
                            if (!File.Exists(devFileFullName))
                            {
                                File.Copy(bestTempDevFile, devFileFullName, true);
                                File.Delete(bestTempDevFile);
                            }
                            else
                            {
                                tempDevFile = bestTempDevFile;
                            }
                        }
                        // The chosen copy stays on disk when it wasn't newer than the main file;
                        // all other copies are deleted. Such a kept copy is merged in later by the
                        // path overload, because its name contains the main file's name.
                        foreach (string filePath in tempDevFiles)
                        {
                            if (filePath != bestTempDevFile)
                            {
                                File.Delete(filePath);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // After an IO error, loading goes on with whatever file tempDevFile names,
                        // which is the main file unless the fallback above was set.
                        FileLogger.Write(LogCategory.Application, LogLevel.Error, Definitions.TRACE_NAME, "Failed loading device file '" + devFileName + "' ", ex);
                    }
                }
            }
            // load best guess
            if (string.IsNullOrEmpty(tempDevFile))
            {
                tempDevFile = devFileFullName;
            }
            return LoadDevice(tempDevFile);
        }

        // load device from file path
        internal ILabDevice LoadDevice(string filePath)
        {
            // Returns null when the path is empty or DeviceHelper finds no device id for it; the
            // id also sets the type of the DeviceMissing placeholder made below.
            string sTypeFromDF = DeviceHelper.GetDevId(filePath);
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(sTypeFromDF))
            {
                return null;
            }

            // consolidate device files that have slightly different serial number or the CSS category (the SSS is in the file path)
            FileInfo dfi = new FileInfo(filePath);
            DirectoryInfo drf = dfi.Directory;
            ILabDevice mergedDev = null;
            ILabDevice loadedDev = null;
            List<FileInfo> itemsToRemove = new List<FileInfo>();
            if (drf.Exists)
            {
                FileInfo[] fis = drf.GetFiles();
                foreach (FileInfo fi in fis)
                {
                    // Sibling files whose names contain this file's name (the ".1", ".2" temp
                    // copies from TempFileName) are loaded recursively and folded into one device.
                    // They are deleted only when an add-on owns the file, so the merged result is saved.
                    if (fi.Name != dfi.Name && fi.Name.Contains(dfi.Name))
                    {
                        // Recursive: each sibling is loaded with its own siblings. A sibling that
                        // yields null or a DeviceMissing is neither merged nor queued for removal.
                        ILabDevice addon = LoadDevice(fi.FullName);
                        if (addon != null && !(addon is DeviceMissing))
                        {
                            if (mergedDev != null)
                            {
                                // The first usable sibling becomes the merge target, and later
                                // ones are merged into it in the order GetFiles returns them.
                                mergedDev.MergeWith(addon);
                            }
                            else
                            {
                                mergedDev = addon;
                            }
                            itemsToRemove.Add(fi);
                        }
                    }
                }
            }

            if (dfi.Exists)
            {
                // Only a file owned by an add-on is read; otherwise loadedDev stays null and the
                // result comes from the merged siblings or a DeviceMissing.
                IAddonInstrument instrCS = LabAddons.GetAddonByFullPath(filePath);
                if (instrCS != null)
                {
                    // Up to 10 attempts: only an IOException from opening or closing the file
                    // leads to a 300 ms pause and another try, about 3 s at most. Once the file
                    // opens, the loop ends after that pass whether or not the add-on returned a
                    // device.
                    for (int i = 0; i < 10; i++)
                    {
                        try
                        {
                            ILabDevice tempDevice = null;
                            using (FileStream fs = new FileStream(dfi.FullName, FileMode.Open, FileAccess.Read))
                            {
                                try
                                {
                                    tempDevice = instrCS.LoadLabDevice(fs);
                                }
                                catch (Exception ex)
                                {
                                    // we don't treat an unhandled Exception from an add-on (MSA)
                                    // as catastrophy for the loading of a device.
                                    FileLogger.Write(LogCategory.Application, LogLevel.Error,
                                        "Failed to load Lab Device, Instrument addon \"" + instrCS.AddonName + "\" generated an Exception", ex);
                                }
                            }
                            if (tempDevice != null)
                            {
                                loadedDev = tempDevice;
                                break;
                            }
                        }
                        catch (IOException ex)
                        {
                            FileLogger.Write(LogCategory.Application, LogLevel.Error, Definitions.TRACE_NAME, "Load Device: waiting for file-lock release...", ex);
                            System.Threading.Thread.Sleep(300);
                            continue;
                        }
                        break;
                    }
                }
            }
            // create a missing device
            if (loadedDev == null)
            {
                // With no device from the file, the merged siblings stand in for it, or a
                // DeviceMissing when there are none. mergedDev is cleared so it isn't merged into
                // itself below.
                loadedDev = mergedDev ?? new DeviceMissing(sTypeFromDF);
                mergedDev = null;
            }
            // equipment and merged devs were loaded
            if (mergedDev != null)
            {
                loadedDev.MergeWith(mergedDev);
            }
            // do we need to save changes to disk?
            if (itemsToRemove.Count > 0 && LabAddons.GetAddonByFullPath(dfi.FullName) != null)
            {
                while (itemsToRemove.Count > 0)
                {
                    itemsToRemove[0].Delete();
                    itemsToRemove.RemoveAt(0);
                }
                // store this version to disk
                SaveDevice(loadedDev, drf.FullName, dfi.Name, false);
            }
            return loadedDev;
        }

        internal void SaveDevice(ILabInstrument instr, ILabDevice dev)
        {
            // The file path comes from the instrument's DataPath plus the device's type and
            // serial, and the save runs as a normal write, not a temp one; instr must be an
            // InstrumentType.
            string instrDataPath = ((InstrumentType)instr).DataPath;
            string devFileName = DeviceHelper.GetDevFileName(dev.Type, dev.Serial);
            SaveDevice(dev, instrDataPath, devFileName);
        }

        // save a device to a specific place. if the device file is missing it will create it
        internal void SaveDevice(ILabDevice dev, string directory, string fileName, bool tempFile = false)
        {
            // The owning add-on is looked up from the full target path; it serializes the device,
            // and without one nothing is written.
            IAddonInstrument instrCS = LabAddons.GetAddonByFullPath(Path.Combine(directory, fileName));
            // Writing happens only when an add-on owns the path; otherwise this method does nothing.
            if (instrCS != null)
            {
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                // The stored content is loaded first, which may also fold in and delete temp
                // siblings, so the new data is merged into it instead of replacing it.
                ILabDevice tempDevice = LoadDevice(Path.Combine(directory, fileName));
                // There are three cases. With no file yet, dev is written as it is. A file that
                // loads only as a DeviceMissing is left untouched and dev goes to a new temp name.
                // Otherwise dev is merged into what is stored.
                if (!File.Exists(Path.Combine(directory, fileName)))
                {
                    tempDevice = dev;
                }
                else if (tempDevice is DeviceMissing)
                {
                    string tempFileName = TempFileName(directory, fileName);
                    SaveDevice(dev, directory, tempFileName, true);
                    return;
                }
                else
                {
                    tempDevice.MergeWith(dev);
                }
                // SaveLabDevice returns the serialized device; the using block disposes it after
                // the copy.
                using (Stream stream = instrCS.SaveLabDevice(tempDevice))
                {
                    if (stream == null)
                    {
                        return;    //for MSA only
                    }

                    try
                    {
                        if (!Directory.Exists(directory))
                        {
                            Directory.CreateDirectory(directory);
                        }
                        for (int i = 0; i < 10; i++)
                        {
                            try
                            {
                                // delete the content
                                using (FileStream fs = new FileStream(Path.Combine(directory, fileName), FileMode.OpenOrCreate, FileAccess.ReadWrite))
                                {
                                    // OpenOrCreate does not truncate, so SetLength(0) clears the
                                    // old content; without it, a shorter new file would keep old
                                    // bytes at its end.
                                    fs.SetLength(0);
                                    fs.Flush();
                                    // Rewinding makes the copy start at byte 0 whatever position
                                    // the stream came back in, and the whole length is copied
                                    // through a single buffer.
                                    stream.Position = 0;
                                    byte[] buffer = new byte[stream.Length];
                                    stream.Read(buffer, 0, buffer.Length);
                                    fs.Write(buffer, 0, buffer.Length);
                                }
                                // done
                                break;
                            }
                            catch (IOException)
                            {
                                // Up to 10 tries with 300 ms pauses on IOException; the tenth
                                // failure is rethrown to the outer catch.
                                if (i >= 9)
                                {
                                    throw;
                                }
                                System.Threading.Thread.Sleep(300);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed temp write ends the chain with a message box, so a failed write
                        // falls back to a temp file at most once.
                        if (tempFile)
                        {
                            // fatal error, there is no way to store any new data
                            MessageBox.Show(Strings.ErrorMessageStoringDataFailed, Strings.MessageBoxTitleSystemAlert, MessageBoxButtons.OK);
                        }
                        else
                        {
                            // error saving device XML
                            FileLogger.Write(LogCategory.Application, LogLevel.Error, Definitions.TRACE_NAME, "Failed saving device XML '" + fileName + "'", ex);

                            // save a temp file
                            string tempFileName = TempFileName(directory, fileName);
                            // A failed normal write is retried under a new numbered temp name,
                            // which LoadDevice later promotes or merges back.
                            SaveDevice(dev, directory, tempFileName, true);
                        }
                    }
                }
            }
        }
        #endregion


        // force load all devices in the load-list
        private void ReloadDevices(List<InstrumentType> loadList)
        {
            // Each instrument's DevicesList is checked again at reload time, so an instrument
            // whose list is empty by then is skipped.
            foreach (InstrumentType instr in loadList)
            {
                if (instr.DevicesList.Count > 0)
                {
                    instr.LoadDevices();
                }
            }
        }

        #region event handler

        /// <summary>
        /// Detaches both handlers so later events from this worker no longer reach this controller,
        /// then closes the progress form, which ends the ShowDialog in ExportData. sender must be a
        /// DataExportWorker.
        /// </summary>
        private void ExportWorker_WorkDone(object sender, EventArgs e)
        {
            DataExportWorker dic = sender as DataExportWorker;
            dic.WorkDone -= new EventHandler(ExportWorker_WorkDone);
            dic.ProgressEvent -= new DataProgress(Worker_ProgressEvent);
            UIController cs = UIController.Instance;

            // get rid of the form, operation completed
            cs.ProgressForm.Close();
        }

        /// <summary>
        /// Same steps as the export handler, for a DataImportWorker; closing the form lets
        /// ImportData return.
        /// </summary>
        private void ImportWorker_WorkDone(object sender, EventArgs e)
        {
            DataImportWorker dic = sender as DataImportWorker;
            dic.WorkDone -= new EventHandler(ImportWorker_WorkDone);
            dic.ProgressEvent -= new DataProgress(Worker_ProgressEvent);
            UIController cs = UIController.Instance;

            // get rid of the form, operation completed
            cs.ProgressForm.Close();
        }

        /// <summary>
        /// Progress is set to 100 and DialogResult to OK before Close, so the ShowDialog in
        /// SynchronizeFolder returns OK and goes on to the log and reload steps. A modal form
        /// closed without a result would read as Cancel and take the cancel branch instead.
        /// </summary>
        private void SyncFolderWorker_WorkDone(object sender, EventArgs e)
        {
            SyncFolderWorker sfw = sender as SyncFolderWorker;
            sfw.WorkDone -= new EventHandler(SyncFolderWorker_WorkDone);
            sfw.ProgressEvent -= new DataProgress(Worker_ProgressEvent);
            UIController cs = UIController.Instance;

            // get rid of the form, operation completed
            cs.ProgressForm.Progress = 100;
            cs.ProgressForm.DialogResult = DialogResult.OK;
            cs.ProgressForm.Close();
        }

        // widely used handler for different workers
        private void Worker_ProgressEvent(object sender, int progress, string message)
        {
            // Shared by all three workers: it sets the bar to progress and adds message to the
            // form's log only when it isn't empty, so a bare progress update adds no line.
            UIController cs = UIController.Instance;
            cs.ProgressForm.Progress = progress;
            if (!string.IsNullOrEmpty(message))
            {
                cs.ProgressForm.AddLogLine(message);
            }
        }
        #endregion


    } // class
} // namespace
