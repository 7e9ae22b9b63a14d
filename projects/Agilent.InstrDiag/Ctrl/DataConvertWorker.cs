using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Ionic.Zip;

using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Data;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// Worker class for exporting results
    /// </summary>
    public class DataExportWorker : WorkerBase
    {
        /// <summary>
        /// Contains name and path of the ZIP file to be written (from import)
        /// </summary>
        private string zipFilePath;

        /// <summary>
        /// List of raw results to be exported (from filtering)
        /// </summary>
        private List<ILogResult> logList;

        /// <summary>
        /// Imported application data for scratchpad operations
        /// </summary>
        private ApplicationData appData;

        /// <summary>
        /// Constructor for exporting all data
        /// </summary>
        /// <param name="filePath"></param>
        public DataExportWorker(string filePath)
        {
            ThreadName = "Data Export Worker";
            zipFilePath = filePath;
        }

        /// <summary>
        /// Constructor for exporting only filtered data
        /// </summary>
        /// <param name="filePath">ZIP file name</param>
        /// <param name="logList">The filtered results</param>
        /// <param name="appData">Imported application data</param>
        public DataExportWorker(string filePath, List<ILogResult> logList, ApplicationData appData)
        {
            ThreadName = "Data Export Worker";
            zipFilePath = filePath;
            this.logList = logList;
            this.appData = appData;
        }

        /// <summary>
        /// Contains the data progress event for segments of the export
        /// </summary>
        public event DataProgress ProgressEvent;

        protected override void ThreadConnect()
        {
            using (ZipFile zip = new ZipFile())
            {
                zip.UseUnicodeAsNecessary = true;
                zip.SaveProgress += new EventHandler<SaveProgressEventArgs>(SaveProgress_Changed);

                // With no result list the whole data folder is exported; otherwise only the
                // filtered results are written.
                if (logList == null)
                {
                    ExportAll(zip);
                    zip.Save(zipFilePath);
                }
                else
                {
                    // Errors in the filtered export are logged and shown to the user, not
                    // rethrown, so ThreadDone still runs.
                    try
                    {
                        ExportLogList(zip);
                    }
                    catch (Exception err)
                    {
                        FileLogger.Write(LogCategory.Error, LogLevel.Information, Definitions.TRACE_NAME, "Error exporting filtered Results", err);
                        System.Windows.Forms.MessageBox.Show(
                            System.Windows.Forms.Application.OpenForms.Count == 0 ? null : System.Windows.Forms.Application.OpenForms[0],
                            Strings.ErrorSaveFile,
                            System.Windows.Forms.Application.ProductName,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
            }

            ThreadDone();
        }

        /// <summary>
        /// Exports all data without filtering
        /// </summary>
        /// <param name="zip">The ZIP file to write into</param>
        private void ExportAll(ZipFile zip)
        {
            string[] rootFiles = Directory.GetFiles(AppSet.Settings.AppDataPath);
            // Files in the data root go to the archive root and each direct subfolder becomes one
            // archive folder; deeper levels are not included.
            zip.AddFiles(rootFiles, false, string.Empty);

            string[] dirs = Directory.GetDirectories(AppSet.Settings.AppDataPath);
            foreach (string folder in dirs)
            {
                DirectoryInfo di = new DirectoryInfo(folder);
                string[] files = Directory.GetFiles(di.FullName);
                zip.AddFiles(files, false, di.Name);
            }

            string[] lrsFiles = Directory.GetFiles(AppSet.Settings.LrsPath);
            // LRS files go into an "LrsFiles" archive folder, whose files are copied back into the
            // LRS folder on import.
            zip.AddFiles(lrsFiles, false, "LrsFiles");
        }

        /// <summary>
        /// Maps the selected filter result into a new temp application data, mapping instruments into systems and systems into 
        /// default groups if the original system information is unknown.
        /// </summary>
        /// <param name="zip">The zip file to write filtered results to.</param>
        private void ExportLogList(ZipFile zip)
        {
            // Using a temp files for the filtered application data instead of the sp data during export.
            string tempFilterDataPath = Path.Combine(Path.Combine(AppSet.Settings.RootPath, "ExportTemp"), "Data");
            // Leftovers from an earlier export are removed so they do not end up in this archive.
            if (Directory.Exists(tempFilterDataPath))
            {
                Directory.Delete(tempFilterDataPath, true);
            }

            ApplicationData filterAppData = new ApplicationData();
            filterAppData.DataPath = tempFilterDataPath;

            foreach (ILogResult result in logList)
            {
                // identify the instruments in the scratchpad xml file (appData) we need to filter for devices, no instrument? devices stay without
                string devId = DeviceHelper.GetDevId(result.DeviceType, result.DeviceSerial);
                List<InstrumentType> instrTypes = appData.GetInstrByDevice(devId);

                // A result with no instrument is matched by its instrument type to an instrument
                // already created for this export.
                if (instrTypes.Count == 0) // No instrument in data structure? Might be a canvas device so look it up in defaults
                {
                    string[] files = Directory.GetFiles(AppSet.Settings.AppDataPath);

                    DeviceDummies.DevInfo devInfo = DeviceDummies.Instance.GetDeviceCanvas(devId, null);
                    foreach (InstrumentType instrType in filterAppData.Instruments)
                    {
                        if (instrType.InstrType == devInfo.InstrType)
                        {
                            instrTypes.Add(instrType);
                        }
                    }

                    if (instrTypes.Count == 0)
                    {
                        // When no instrument of the same type exists yet, a placeholder is made
                        // whose name ends in the current instrument count, so each one gets its
                        // own name.
                        InstrumentType fakeInstrType = new InstrumentType("###" + filterAppData.Instruments.Count.ToString());
                        fakeInstrType.InstrType = devInfo.InstrType;
                        instrTypes.Add(fakeInstrType);
                    }
                }

                foreach (InstrumentType instrType in instrTypes)
                {
                    // does the temp application data have the referenced system already?
                    SystemType filterSys = filterAppData.GetSystemByInstr(instrType.InstrName);
                    // Each system is created once, when the first result for one of its
                    // instruments arrives; later results reuse it.
                    if (filterSys == null)
                    {
                        // no: then lets import from original data - sorry its a clone called appData :-(
                        SystemType sysType = appData.GetSystemByInstr(instrType.InstrName);

                        // An instrument with no known system is put into the default group.
                        if (sysType == null) // safety when un-structured in the source
                        {
                            sysType = new SystemType();
                            sysType.SysGroup = Strings.SysGroupDefaultName;
                        }

                        filterAppData.AddGroup(sysType.SysGroup);

                        string key;
                        filterSys = filterAppData.CreateSystem(instrType.InstrName, sysType.SysGroup, out key);

                        InstrumentType newInstr = new InstrumentType(instrType.InstrName);
                        newInstr.InstrAddress = instrType.InstrAddress;
                        newInstr.InstrType = instrType.InstrType;
                        newInstr.DataPath = filterAppData.DataPath;
                        filterSys.AddInstr(newInstr);
                    }

                    // Look for instrType again (might have been created on fly just above)
                    InstrumentType filterInstType = filterAppData.GetInstr(instrType.InstrName);
                    if (filterInstType == null)
                    {
                        filterInstType = new InstrumentType(instrType.InstrName);
                        filterInstType.InstrAddress = instrType.InstrAddress;
                        filterInstType.InstrStatus = Status.UNKNOWN;
                        filterInstType.InstrType = instrType.InstrType;
                        filterInstType.InstrContact = instrType.InstrContact;
                        filterInstType.InstrDescription = instrType.InstrDescription;
                        filterInstType.DataPath = filterAppData.DataPath;

                        filterSys.AddInstr(filterInstType);
                    }

                    ILabDevice filterDev = filterInstType.GetDevice(result.DeviceType, result.DeviceSerial);
                    // One device per type and serial is kept per instrument, and each result is
                    // added to it.
                    if (filterDev == null)
                    {
                        filterDev = LabAddons.CreateDevice(filterInstType.InstrType, DeviceHelper.GetDevId(result.DeviceType, result.DeviceSerial));
                        filterInstType.AddDevice(filterDev);
                    }
                    filterDev.AddResult(result);
                }

                // Add LRS file including wave data
                if (!string.IsNullOrEmpty(result.FilePath))
                {
                    string lrsPath = Path.Combine(AppSet.Settings.LrsPath, result.FilePath);
                    if (File.Exists(lrsPath))
                    {
                        try
                        {
                            // A duplicate entry name in the archive raises ArgumentException; it
                            // is logged and the export goes on.
                            zip.AddFile(lrsPath, "LrsFiles");
                        }
                        catch (ArgumentException argEx)
                        {
                            FileLogger.Write(LogCategory.Error, LogLevel.Information, Definitions.TRACE_NAME, "Export Exception", argEx);
                        }
                    }
                }
            }

            // Write the filtered results into temp folder: the devices with their results, then the data file
            foreach (InstrumentType filterInstr in filterAppData.Instruments)
            {
                foreach (ILabDevice filterDev in filterInstr.InstrDevList)
                {
                    FileController.Instance.SaveDevice(filterInstr, filterDev);
                }
            }
            filterAppData.FileWriteTo(filterAppData.DataPath, "AgiInstrDiag.Data2.xml");

            // copy the files from temp folder into the zip file
            string[] rootFiles = Directory.GetFiles(filterAppData.DataPath);
            zip.AddFiles(rootFiles, false, string.Empty);

            // Directories with devices
            string[] dirs = Directory.GetDirectories(filterAppData.DataPath, "*.*", SearchOption.AllDirectories);
            foreach (string folder in dirs)
            {
                rootFiles = Directory.GetFiles(folder);
                zip.AddFiles(rootFiles, false, Path.GetFileName(folder));
            }

            // The archive is written before the temp folder is removed, as the zip still points at
            // files there.
            zip.Save(zipFilePath);

            // finished, delete temp folders
            Directory.Delete(filterAppData.DataPath, true);
        }

        /// <summary>
        /// Dispatch the data progress event through the UI Thread
        /// </summary>
        /// <param name="sender">Object writing the event</param>
        /// <param name="progress">Progress value</param>
        /// <param name="message">Message text</param>
        private void OnDataProgress(object sender, int progress, string message)
        {
            if (ProgressEvent != null)
            {
                try
                {
                    // Send blocks until the UI thread has run the handler, so progress events
                    // arrive in order.
                    SyncContext.Send(new System.Threading.SendOrPostCallback(DispatchProgressEvent), new object[] { sender, progress, message });
                }
                catch (Exception err)
                {
                    FileLogger.Write(LogCategory.Error, LogLevel.Information, Definitions.TRACE_NAME, "Error dispatching export progress", err);
                    // The error is logged and then rethrown, so a progress failure aborts the
                    // save.
                    throw;
                }
            }
        }

        /// <summary>
        /// Dispatch the event via the UI thread
        /// </summary>
        /// <param name="param">Object datat type array</param>
        private void DispatchProgressEvent(object param)
        {
            object sender = (param as object[])[0];
            int progress = (int)(param as object[])[1];
            string message = (param as object[])[2] as string;

            ProgressEvent(sender, progress, message);
        }

        /// <summary>
        /// Save progress event update
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">Event affiliated data</param>
        void SaveProgress_Changed(object sender, SaveProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry)
            {
                // The factor is 100 divided by the total, so 3 of 12 entries gives 3 / 0.12 = 25
                // percent.
                double percent = (e.EntriesSaved / (e.EntriesTotal / 100.0));
                OnDataProgress(this, Convert.ToInt32(percent), string.Format(CultureInfo.CurrentCulture, Properties.Resources.ExportProgressFileSaved, e.CurrentEntry.FileName));
            }
        }
    }

    /// <summary>
    /// Worker class for importing data from CAF2.5 structure, acquired by the older version.
    /// </summary>
    public class DataImportWorker : WorkerBase
    {
        /// <summary>
        /// Contains name and path of the ZIP file to be extracted
        /// </summary>
        private string zipFilePath;

        /// <summary>
        /// Application data to merge into
        /// </summary>
        private ApplicationData appData;

        private int filesToHandle;

        /// <summary>
        /// Constructor for import worker thread
        /// </summary>
        /// <param name="filePath">Name and path of ZIP file</param>
        public DataImportWorker(string filePath, ApplicationData appData)
        {
            ThreadName = "Data Import Worker";
            zipFilePath = filePath;
            this.appData = appData;
            filesToHandle = 0;
        }

        /// <summary>
        /// Contains the data progress event for segments of the import
        /// </summary>
        public event DataProgress ProgressEvent;

        protected override void ThreadConnect()
        {
            // Without a ZIP path this stays the application data folder, so the device copy below
            // reads from there.
            string tempDir = AppSet.Settings.AppDataPath; // intialize as default
            // The default appdata path will eventually not be the place we store. 
            //so intialize to some tempdir, then from the zip file, put it into app data.
            string dirToCopy = AppSet.Settings.AppDataPath;
            filesToHandle = 0;

            OnDataProgress(this, 1, Properties.Resources.importFilesStart);

            // Extract ZIP
            // 1) check the source folder
            // i.e if file is on a usb, extract to temp a directory within the user's temp directory, as MSE does
            if (zipFilePath.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
            {
                // When no temp folder can be created, the user has already been told, so the
                // worker just ends.
                if (!this.CreateTempDirectory(out tempDir))
                {
                    this.ThreadDone();
                    return;
                }

                using (ZipFile zip = ZipFile.Read(zipFilePath))
                {
                    // Doubled so that extraction fills only the first half of the progress bar: 10
                    // entries give 20 and reach 50 percent once all are extracted.
                    filesToHandle = zip.Count * 2;
                    zip.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(this.ZipExtractProgress);
                    try
                    {
                        foreach (ZipEntry entry in zip)
                        {
                            // Every entry is checked before anything is written, so an archive
                            // holding even one entry that resolves outside the temp folder is
                            // rejected as a whole and nothing of it is extracted.
                            if (!IsInsideFolder(tempDir, entry.FileName))
                            {
                                throw new InvalidDataException("Archive entry lies outside the extraction folder: " + entry.FileName);
                            }
                        }

                        zip.ExtractAll(tempDir);
                    }
                    catch (Exception exc)
                    {
                        FileLogger.Write(LogCategory.Error, LogLevel.Information, Definitions.TRACE_NAME, "Data Import: Error while extracting ZIP file", exc);
                        System.Windows.Forms.MessageBox.Show(
                            System.Windows.Forms.Application.OpenForms.Count == 0 ? null : System.Windows.Forms.Application.OpenForms[0],
                            Properties.Resources.ImportErrorWhileExtractingZIP,
                            System.Windows.Forms.Application.ProductName,
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Hand);
                        if (Directory.Exists(tempDir))
                        {
                            try
                            {
                                Directory.Delete(tempDir, true);
                            }
                            catch
                            {
                                // do nothing here; the user has already canceled
                            }
                        }
                        this.ThreadDone();
                        return;
                    }

                    // From here on the count is the real number of files, so each file handled in
                    // the copy phase moves progress by 50 / zip.Count.
                    filesToHandle = zip.Count; // number of real files to handle (was double because of reporting extracted files and progress while writing CAF25 TDT files)
                }
            }

            this.OnDataProgress(this, 50, Properties.Resources.importDevStart);
            // The copy phase runs from 50 upward. With 25 files each step adds 2; with no ZIP read
            // the step is 1 per file.
            double progressPerFile = (filesToHandle == 0) ? 1.0 : 50.0 / filesToHandle;
            double progress = 50.0;

            List<string> dirList = new List<string>(Directory.GetDirectories(tempDir));
            // The root folder goes last, so device files in subfolders are copied before those in
            // the root.
            dirList.Add(tempDir); // adds the rest (i.e. the root folder)

            //Copy the device .xml files to the proper folder
            string sourceSubFolder;
            foreach (string dir in dirList)
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                FileInfo[] xmlFiles = di.GetFiles("*.xml");
                // Files in the root go into the root of the application data folder; files in a
                // subfolder go into a subfolder of the same name.
                sourceSubFolder = (di.FullName == tempDir) ? string.Empty : di.Name;

                string fullSourcePath = Path.Combine(tempDir, sourceSubFolder);
                string fullDestPath = Path.Combine(AppSet.Settings.AppDataPath, sourceSubFolder);

                try
                {
                    foreach (FileInfo file in xmlFiles)
                    {
                        progress += progressPerFile;
                        OnDataProgress(this, (int)progress, string.Empty);

                        ILabDevice device = FileController.Instance.LoadDevice(Path.Combine(fullSourcePath, file.Name));
                        // Files that do not load as a device, such as the systems data file, are
                        // skipped instead of being saved as devices.
                        if (device is null || device is DeviceMissing)
                        {
                            continue;
                        }

                        FileController.Instance.SaveDevice(device, fullDestPath, file.Name, false);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(string.Format(Strings.DeviceImportError, ex.Message), Strings.Error, System.Windows.Forms.MessageBoxButtons.OK);
                }
            }

            this.OnDataProgress(this, (int)progress, Properties.Resources.importMergeStart);

            // Import systems and instruments from XML file
            string[] xmlList = Directory.GetFiles(tempDir, "AgiInstrDiag.Data2.xml", SearchOption.AllDirectories);
            // Archives written by the current version carry AgiInstrDiag.Data2.xml. Older ones
            // carry only AgiInstrDiag.Data.xml, which is used when no Data2 file is found.
            if (xmlList.Length == 0)
            {
                xmlList = Directory.GetFiles(tempDir, "AgiInstrDiag.Data.xml", SearchOption.AllDirectories); // Get file even up to CAF25
            }

            IObserveData importedRawData = null;
            if (xmlList.Length > 0)
            {
                // Only the first match is read, even when several folders hold a data file.
                importedRawData = ApplicationData.FileReadFrom(Path.GetDirectoryName(xmlList[0]), Path.GetFileName(xmlList[0]));
                if (importedRawData != null)
                {
                    List<ILabSystem> sysImportList = importedRawData.GetSystemList();
                    foreach (ILabSystem sys in sysImportList)
                    {
                        appData.ImportSystem(sys as SystemType);
                    }

                    this.OnDataProgress(this, (int)progress, Properties.Resources.importLrsStart);
                }
            }

            // Copy LRS files
            string sourceFolder = string.Empty;

            string[] lrsList = Directory.GetFiles(tempDir, "*.lrs", SearchOption.AllDirectories);
            if (lrsList.Length > 0)
            {
                // Only the folder of the first LRS file found is copied from, so LRS files lying
                // in other folders are not imported.
                sourceFolder = Path.GetDirectoryName(lrsList[0]);
            }

            if (!string.IsNullOrEmpty(sourceFolder))
            {
                DirectoryInfo di = new DirectoryInfo(sourceFolder);
                FileInfo[] lrsFiles = di.GetFiles("*.lrs");

                for (int i = 0; i < lrsFiles.Length; i++)
                {
                    progress += progressPerFile;
                    OnDataProgress(this, (int)progress, string.Empty);

                    // An LRS file that already exists locally is kept and not overwritten.
                    if (!File.Exists(Path.Combine(AppSet.Settings.LrsPath, lrsFiles[i].Name)))
                    {
                        try
                        {
                            File.Copy(lrsFiles[i].FullName, Path.Combine(AppSet.Settings.LrsPath, lrsFiles[i].Name));
                        }
                        catch (Exception exc)
                        {
                            FileLogger.Write(LogCategory.Error, LogLevel.Information, Definitions.TRACE_NAME, "Data Import: Error while extracting copying LRS files", exc);
                            System.Windows.Forms.MessageBox.Show(
                                System.Windows.Forms.Application.OpenForms.Count == 0 ? null : System.Windows.Forms.Application.OpenForms[0],
                                Properties.Resources.ImportErrorWhileCopyingResults,
                                System.Windows.Forms.Application.ProductName,
                                System.Windows.Forms.MessageBoxButtons.OK,
                                System.Windows.Forms.MessageBoxIcon.Hand);
                            // The first copy failure stops the remaining LRS copies, so the user
                            // sees only one message.
                            break;
                        }
                    }
                }
            }

            // Delete temp
            try
            {
                // The temp folder is removed whether or not the merge worked; a failure here is
                // only logged. Without a ZIP, tempDir is the application data folder, which stays.
                if (tempDir != AppSet.Settings.AppDataPath)
                {
                    Directory.Delete(tempDir, true);
                }
            }
            catch (Exception exc)
            {
                FileLogger.Write(LogCategory.Error, LogLevel.Information, Definitions.TRACE_NAME, "Could not delete import temp folder", exc);
            }

            this.ThreadDone();
        }

        /// <summary>
        /// Checks whether an archive entry name resolves to a location within the given folder
        /// </summary>
        /// <param name="baseDir">Extraction folder</param>
        /// <param name="entryName">Entry name from the archive</param>
        /// <returns>True if the entry stays inside the folder</returns>
        private static bool IsInsideFolder(string baseDir, string entryName)
        {
            string basePath = Path.GetFullPath(baseDir);
            // Adding the trailing separator stops a sibling folder sharing the same prefix from
            // passing the check: with base "C:\Temp\Data\" the target "C:\Temp\DataX\file" no
            // longer matches.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            // GetFullPath collapses ".." segments, so an entry such as "..\..\x.xml" resolves to
            // its real target before the prefix is compared.
            string targetPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            // The comparison ignores case because Windows file paths are case-insensitive.
            return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Handles extract event from zip file to inform progress bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ZipExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            // Only the event fired before each entry is reported, so every entry produces a single
            // progress update.
            if (e.CurrentEntry is null || e.EventType != ZipProgressEventType.Extracting_BeforeExtractEntry)
            {
                return;
            }

            // With filesToHandle at twice the entry count, this reports at most 50 percent during
            // extraction.
            double progress = (filesToHandle == 0) ? 100.0 : 100.0 * ((double)e.EntriesExtracted / (double)filesToHandle);
            OnDataProgress(this, (int)progress, string.Empty);
        }

        /// <summary>
        /// Create a temporary directory
        /// </summary>
        /// <param name="tempDir">[out] resulting name and path of the temp directory</param>
        /// <returns>Operation success status</returns>
        /// <remarks>CAF 3 has a very old style extraction method. This is refactored utilizing DotNetZip for less memory usage
        /// explanation here: http://stackoverflow.com/questions/3202003/how-do-you-unzip-files-without-using-the-file-system-in-c'n'
        /// 
        /// Unfortunately, DotNetZip needs a real path as destination, which made it necessary to distinct call and destination drive and 
        /// keep the extraction structure on a removable media (USB stick/flash drive).
        /// It gives reasonable assertion that you usually work from and to the same drive using the application, thus extraction goes to the local storage.</remarks>
        private bool CreateTempDirectory(out string tempDir)
        {
            // The drive is judged from the application's start folder, not from the ZIP file's
            // location.
            System.IO.DriveInfo appDrive = new DriveInfo(System.Windows.Forms.Application.StartupPath);
            bool isRemovable = appDrive.DriveType == DriveType.Removable;
            tempDir = AppSet.Settings.AppDataPath;

            if (isRemovable)
            {
                // In a removal device, do not store temp data but down in the user's temp directory
                tempDir = Path.Combine(Path.GetTempPath(), "LabAdvisorTempData");
                try
                {
                    if (Directory.Exists(tempDir))
                    {
                        // Leftovers from an earlier import are removed so no stale files get
                        // merged in.
                        Directory.Delete(tempDir, true);
                    }

                    Directory.CreateDirectory(tempDir);
                }
                catch
                {
                    // OK, do nothing
                }
            }

            // Also reached when the removable-drive case could not create its folder, so
            // extraction then falls back to the local application data folder.
            if (!isRemovable || !Directory.Exists(tempDir))
            {
                // Standard case (working out of the local app folder) or fallback from access error
                tempDir = Path.Combine(AppSet.Settings.AppDataPath, "LabAdvisorTempData");
                try
                {
                    if (Directory.Exists(tempDir))
                    {
                        Directory.Delete(tempDir, true);
                    }

                    Directory.CreateDirectory(tempDir);
                }
                catch (Exception exc)
                {
                    FileLogger.Write(LogCategory.Error, LogLevel.Information, Definitions.TRACE_NAME, "Data Import: Error while creating temp directory", exc);
                    System.Windows.Forms.MessageBox.Show(
                        System.Windows.Forms.Application.OpenForms.Count == 0 ? null : System.Windows.Forms.Application.OpenForms[0],
                        Properties.Resources.ImportErrorWhileCreatingTempDir,
                        System.Windows.Forms.Application.ProductName,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand);
                    // Callers must check the return value, as tempDir holds no usable path on
                    // failure.
                    tempDir = string.Empty;
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Dispatch the data progress event through the UI Thread
        /// </summary>
        /// <param name="sender">Object writing the event</param>
        /// <param name="progress">Progress value</param>
        /// <param name="message">Message text</param>
        private void OnDataProgress(object sender, int progress, string message)
        {
            if (ProgressEvent != null)
            {
                SyncContext.Send(new System.Threading.SendOrPostCallback(DispatchProgressEvent), new object[] { sender, progress, message });
            }
        }

        /// <summary>
        /// Dispatch the event via the UI thread
        /// </summary>
        /// <param name="parameter">Object datat type array</param>
        private void DispatchProgressEvent(object parameter)
        {
            object sender = (parameter as object[])[0];
            int progress = (int)(parameter as object[])[1];
            string message = (parameter as object[])[2] as string;

            ProgressEvent(sender, progress, message);
        }

    }
}
