/*
 * Synchronizes a local Data folder and its Results folder with a data share folder, as a
 * background worker that runs once through ThreadConnect. Initialize derives the local paths from
 * the storage path and takes the share path from DataSharingController. SynchronizeData checks
 * that the share is online and that both folders can be read, then runs an upload, a download, or
 * both, depending on the SynchronizationMode. Each pass walks a folder and its direct subfolders
 * and handles their files in Parallel.ForEach; it compares files through FileComparer, merges
 * device files via FileController and copies the result files those devices reference. All passes
 * share logItems, which collects user-facing errors, warnings and notes from many threads. They
 * report progress through OnDataProgress, which batches messages under a lock before raising
 * ProgressEvent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.Licensing;
using Agilent.InstrDiag.Controller.DataSharing;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.DBData;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.Ctrl
{
  /// <summary>
  /// The results of a run are left in LogItems, and percentages are raised through ProgressEvent
  /// while the run goes on.
  /// </summary>
  class SyncFolderWorker : WorkerBase
  {
    #region "class SyncLogItem"
    /// <summary>
    /// One user-facing result line. The parameterless constructor leaves Kind at Error and all
    /// texts empty, so object initializers must set Kind for notes and warnings.
    /// </summary>
    public class SyncLogItem
    {
      #region "Properties"
      public SyncLogItemKind Kind { get; set; } = SyncLogItemKind.Error;
      public String Text { get; set; } = String.Empty;
      public string Description { get; set; } = String.Empty;
      public string Hint { get; set; } = String.Empty;
      /// <summary>
      /// Second-level hint. The copy routines fill it with the concrete reason (missing source,
      /// read-only target, try again later), while Hint usually points the user to it.
      /// </summary>
      public string SubItemHint { get; set; } = String.Empty;
      #endregion

      #region "constructors"
      public SyncLogItem()
      {
      }

      public SyncLogItem(
        SyncLogItemKind kind,
        string text,
        string description,
        string hint,
        string subItemHint)
      {
        this.Kind = kind;
        this.Text = text;
        this.Description = description;
        this.Hint = hint;
        this.SubItemHint = subItemHint;
      }
      #endregion

      #region "enums"
      /// <summary>
      /// Severity of an item. The statistics sent after each pass count Error and Warning items
      /// separately.
      /// </summary>
      public enum SyncLogItemKind
      {
        Information,
        Warning,
        Error
      }
      #endregion
    }
    #endregion

    #region "class FileComparer"
    /// <summary>
    /// Compares a source file and a target file by existence, last write time and length. Call
    /// Compare before reading any flag, because the fields start all false and only Reset and
    /// Compare set the missing flags.
    /// </summary>
    class FileComparer
    {
      #region "Properties"
      private bool sourceMissing = false;
      private bool targetMissing = false;
      private bool sourceNewer = false;
      private bool targetNewer = false;
      private bool sizeDifferent = false;

      public bool SourceMissing
      {
        get
        {
          return this.sourceMissing;
        }
      }

      public bool TargetMissing
      {
        get
        {
          return this.targetMissing;
        }
      }

      public bool SourceNewer
      {
        get
        {
          return this.sourceNewer;
        }
      }

      public bool TargetNewer
      {
        get
        {
          return this.targetNewer;
        }
      }

      public bool SizeDifferent
      {
        get
        {
          return this.sizeDifferent;
        }
      }
      #endregion

      #region "methods"
      /// <summary>
      /// Starts from "both missing, no differences". Compare clears each missing flag only once
      /// that file is found, so an early return leaves the unchecked side marked missing. For
      /// example, a source that is not found leaves both SourceMissing and TargetMissing true.
      /// </summary>
      public void Reset()
      {
        this.sourceMissing = true;
        this.targetMissing = true;
        this.sourceNewer = false;
        this.targetNewer = false;
        this.sizeDifferent = false;
      }

      /// <summary>
      /// Identical means both files exist, have equal length and have write times within 10 ticks.
      /// The missing source is tested first, so a missing source never counts as identical.
      /// </summary>
      public bool IsIdentical()
      {
        if (this.sourceMissing)
        {
          return false;
        }
        else
          return !(this.targetMissing ||
            this.sourceNewer ||
            this.targetNewer ||
            this.sizeDifferent);
      }

      /// <summary>
      /// Without lists, existence is checked on disk for both files.
      /// </summary>
      public void Compare(string sourceFileName, string targetFileName)
      {
        this.Compare(sourceFileName, targetFileName, null, null);
      }

      /// <summary>
      /// With lists, existence is an exact, case-sensitive lookup of the full path string, so
      /// callers must build paths in the same form GetFileNames returns. Timestamps and lengths are
      /// still read from disk.
      /// </summary>
      public void Compare(
        string sourceFileName,
        string targetFileName,
        List<string> sourceFileList,
        List<string> targetFileList)
      {
        this.Reset();

        if (sourceFileList == null)
        {
          if (!File.Exists(sourceFileName))
          {
            this.sourceMissing = true;
            return;
          }
        }
        else
        {
          if (!sourceFileList.Contains(sourceFileName))
          {
            this.sourceMissing = true;
            return;
          }
        }
        this.sourceMissing = false;

        if (targetFileList == null)
        {
          if (!File.Exists(targetFileName))
          {
            this.targetMissing = true;
            return;
          }
        }
        else
        {
          if (!targetFileList.Contains(targetFileName))
          {
            this.targetMissing = true;
            return;
          }
        }
        this.targetMissing = false;

        // The lists can be stale. If a listed file is gone by now, FileInfo.Length throws
        // FileNotFoundException and the catch marks both sides missing, which IsCopyRequired
        // treats as no copy.
        try
        {
          FileInfo fiSource = new FileInfo(sourceFileName);
          FileInfo fiTarget = new FileInfo(targetFileName);

          // Example: a source written 25 ticks after the target gives delta 25, so SourceNewer is
          // set; a delta of -5 counts as equal.
          long delta = fiSource.LastWriteTimeUtc.Ticks - fiTarget.LastWriteTimeUtc.Ticks;

          //-- treat differences under 1 microsecond (=10 ticks) as equal
          if (Math.Abs(delta) < 10)
          {
            this.sourceNewer = false;
            this.targetNewer = false;
          }
          else
          {
            if (delta < 0)
            {
              //--  source < target
              this.sourceNewer = false;
              this.targetNewer = true;
            }
            else
            {
              //--  source > target
              this.sourceNewer = true;
              this.targetNewer = false;
            }
          }

          if (fiSource.Length != fiTarget.Length)
            this.sizeDifferent = true;
          else
            this.sizeDifferent = false;
        }
        catch (FileNotFoundException)
        {
          this.sourceMissing = true;
          this.targetMissing = true;
        }
      }
      #endregion
    }
    #endregion

    #region "properties"
    /// <summary>
    /// A ConcurrentBag because the parallel loops add to it from several threads. This class never
    /// clears it, so items pile up across the passes of one run.
    /// </summary>
    public ConcurrentBag<SyncLogItem> LogItems
    {
      get
      {
        return this.logItems;
      }
    }

    /// <summary>
    /// Defaults to true. While true, failures to copy result files go only to FileLogger and create
    /// no SyncLogItem, so they neither appear in LogItems nor push the All mode into the merge
    /// download.
    /// </summary>
    public bool IgnoreLRSErrors
    {
      get
      {
        return ignoreLRSErrors;
      }

      set
      {
        this.ignoreLRSErrors = value;
      }
    }
    #endregion

    #region "data members"
    ConcurrentBag<SyncLogItem> logItems = new ConcurrentBag<SyncLogItem>();
    /// <summary>
    /// The storage path as given; it is used only to derive the other paths in Initialize.
    /// </summary>
    private string dataPath;
    /// <summary>
    /// The share root from DataSharingController, captured once at construction and used by every
    /// pass.
    /// </summary>
    private DirectoryInfo sharePath;
    /// <summary>
    /// &lt;root&gt;\Data, where root is the storage path with its AppStorage segment removed.
    /// </summary>
    private DirectoryInfo localPath;
    /// <summary>
    /// &lt;root&gt;\Results. The upload copies its top-level files to &lt;share&gt;\Results.
    /// </summary>
    private string resultPath;
    private SynchronizationMode synchronizationMode;
    /// <summary>
    /// Messages buffered by OnDataProgress until the next report that passes its throttle; guarded
    /// by progressLock.
    /// </summary>
    private string progressMessage = string.Empty;
    private readonly object progressLock = new object();
    private bool ignoreLRSErrors = true;
    /// <summary>
    /// The pattern is unanchored, so IsMatch succeeds wherever it occurs in a name, and its
    /// unescaped dots match any character. It also matches EvlaLin.Contact.xml itself, because .*
    /// can be empty. Only the merging download skips files that match it.
    /// </summary>
    Regex contactFilePattern = new Regex(@"EvlaLin.Contact.*.xml");
    /// <summary>
    /// Set only when Initialize finishes without an exception; otherwise ThreadConnect skips
    /// synchronization and only reports 100.
    /// </summary>
    private bool isInitialized = false;
    /// <summary>
    /// Files that are not device files and must not be loaded with FileController.LoadDevice. The
    /// upload matches them only in the local root, while the downloads match them by bare file name
    /// in any folder.
    /// </summary>
    private List<string> nonDeviceFileNames = new List<string>()
    {
      "EvlaLin.Data.xml",
      "EvlaLin.Data2.xml",
      "EvlaLin.Contact.xml",
      "EvlaLin.Statistics.xml",
      "SharedConfig.sqlite3"
    };
    #endregion

    #region "events"
    /// <summary>
    /// Raised only from DispatchProgressEvent, which OnDataProgress reaches through
    /// SyncContext.Send, never straight from the worker threads.
    /// </summary>
    public event DataProgress ProgressEvent;
    #endregion

    #region "constructors"
    /// <summary>
    /// Defaults to SynchronizationMode.All, which uploads first and then downloads.
    /// </summary>
    public SyncFolderWorker(string dataStoragePath)
    {
      this.Initialize(dataStoragePath, SynchronizationMode.All);
    }

    public SyncFolderWorker(string dataStoragePath, SynchronizationMode synchronizationMode)
    {
      this.Initialize(dataStoragePath, synchronizationMode);
    }
    #endregion

    #region "methods"
    /// <summary>
    /// Thread entry point. It runs the whole synchronization synchronously, then always reports 100
    /// percent, so the receiver sees completion even after a failed initialization or an early
    /// return.
    /// </summary>
    protected override void ThreadConnect()
    {
      if (this.isInitialized)
      {
        this.SynchronizeData();
      }

      this.OnDataProgress(this, 100, string.Empty);

      this.ThreadDone();
    }

    /// <summary>
    /// Exceptions are logged and swallowed. The worker is then left uninitialized instead of the
    /// constructor throwing.
    /// </summary>
    private void Initialize(
      string dataStoragePath, SynchronizationMode synchronizationMode)
    {
      try
      {
        // ATTENTION:
        // dataStoragePath = <DataRoot>\AppStorage
        // this is not necessarily the same path used internally!
        this.dataPath = dataStoragePath;
        // Removes every occurrence of the separator plus AppStorage. For example,
        // C:\Lab\AppStorage becomes C:\Lab, giving C:\Lab\Data and C:\Lab\Results. A path without
        // that segment is used unchanged as the root.
        string appStoragePathPart = Path.DirectorySeparatorChar + "AppStorage";
        string dataRootPath = this.dataPath.Replace(appStoragePathPart, string.Empty);
        this.localPath = new DirectoryInfo(Path.Combine(dataRootPath, "Data"));
        this.resultPath = Path.Combine(dataRootPath, "Results");
        this.sharePath = new DirectoryInfo(DataSharingController.Instance.DataSharePath);
        this.ThreadName = "Synchronize Folder Worker";
        this.synchronizationMode = synchronizationMode;
        this.isInitialized = true;

        FileLogger.Write(
          LogCategory.DataAccess,
          LogLevel.Information,
          Definitions.TRACE_NAME,
          "Synchronize Data: " + this.synchronizationMode.ToString());
      }
      catch (Exception ex)
      {
        FileLogger.Write(
          LogCategory.Application,
          LogLevel.Error,
          "Failed to initialize synchronization worker!",
          ex);
      }
    }

    /// <summary>
    /// Checks the preconditions in order: share online, share and local folders exist, and both can
    /// be listed. It stops at the first failure with one Error item, and only after all of them
    /// pass does it start the passes chosen by synchronizationMode.
    /// </summary>
    private void SynchronizeData()
    {
      // Refreshes the share state before the ONLINE test below reads it.
      DataSharingController.Instance.CheckStateSynchonous();
      if (DataSharingController.Instance.DataShareMode != DataShareMode.ONLINE)
      {
        this.logItems.Add(
          new SyncLogItem(
            SyncLogItem.SyncLogItemKind.Error,
            string.Format(Strings.SyncFolderNotOnline, DataSharingController.Instance.DataShareMode.ToString()),
            string.Empty,
            string.Empty,
            string.Empty));
        FileLogger.Write(
          LogCategory.Application,
          LogLevel.Error,
          Definitions.TRACE_NAME,
          "Datashare is not Online current state is: " +
            DataSharingController.Instance.DataShareMode.ToString() +
            " DSPath: " +
            this.sharePath.FullName);

        this.ThreadDone();
        return;
      }

      if (!this.sharePath.Exists)
      {
        this.logItems.Add(
          new SyncLogItem(
            SyncLogItem.SyncLogItemKind.Error,
            string.Format(Strings.SyncFolderDirectoryDoesntExist, this.sharePath),
            string.Empty,
            string.Empty,
            string.Empty));
        FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Missing directory during folder synchronization: " + sharePath?.ToString());

        this.ThreadDone();
        return;
      }

      if (!this.localPath.Exists)
      {
        this.logItems.Add(
          new SyncLogItem(
            SyncLogItem.SyncLogItemKind.Error,
            string.Format(Strings.SyncFolderDirectoryDoesntExist, this.localPath),
            string.Empty,
            string.Empty,
            string.Empty));
        FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Missing directory during folder synchronization: " + localPath?.ToString());

        this.ThreadDone();
        return;
      }

      try
      {
        // The listing is discarded. The call only proves the folder can be read, so permission or
        // network errors become an Error item before any copying starts.
        string[] detectionCheck = Directory.GetFiles(this.sharePath.FullName, "*.*");
      }
      catch (Exception ex)
      {
        this.logItems.Add(
            new SyncLogItem(
              SyncLogItem.SyncLogItemKind.Error,
              string.Format(Strings.SyncFolderAccessFolderError, sharePath.FullName),
              ex.Message,
              string.Empty,
              string.Empty));
        FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Error accessing folder",
            ex);

        this.ThreadDone();
        return;
      }

      try
      {
        string[] detectionCheck = Directory.GetFiles(this.localPath.FullName, "*.*");
      }
      catch (Exception ex)
      {
        this.logItems.Add(
            new SyncLogItem(
              SyncLogItem.SyncLogItemKind.Error,
              string.Format(Strings.SyncFolderAccessFolderError, localPath.FullName),
              ex.Message,
              string.Empty,
              string.Empty));
        FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Error accessing folder",
            ex);

        this.ThreadDone();
        return;
      }

      // LocalToShare and ShareToLocal each use the full 0–100 range. The combined mode gives the
      // upload the first half and a download the second half.
      if (this.synchronizationMode == SynchronizationMode.LocalToShare)
      {
        this.OnDataProgress(this, 0, string.Format(Strings.SyncFolderCopyingUpdatedFilesTo, this.sharePath));
        FileLogger.Write(
            LogCategory.DataAccess,
            LogLevel.Verbose,
            "Local -> DataShare synchronization started");
        UploadToShare(0);
      }
      else if (this.synchronizationMode == SynchronizationMode.ShareToLocal)
      {
        this.OnDataProgress(this, 0, string.Format(Strings.SyncFolderCopyingUpdatedFilesFrom, this.sharePath));
        FileLogger.Write(
            LogCategory.DataAccess,
            LogLevel.Verbose,
            "DataShare -> Local synchronization started");
        this.DownloadFromShare(0);
      }
      else
      {
        this.OnDataProgress(this, 0, string.Format(Strings.SyncFolderSynchronizingDataWith, sharePath));
        FileLogger.Write(
            LogCategory.DataAccess,
            LogLevel.Verbose,
            "Local -> DataShare synchronization started, going to download changes afterwards");
        // The argument 50 is the share reserved for the download, so the upload's per-file
        // progress spans 0–50.
        this.UploadToShare(50);
        // Any item counts here, including license notes and warnings, not only errors. In that
        // case the download merges share devices into local ones instead of overwriting local
        // files.
        if (logItems.Count > 0)
        {
          FileLogger.Write(
            LogCategory.DataAccess,
            LogLevel.Verbose,
            "Doing a DataShare -> Local merge download, as upload yielded results!");
          DownloadFromShare(50);
        }
        else
        {
          FileLogger.Write(
            LogCategory.DataAccess,
            LogLevel.Verbose,
            "Doing a DataShare -> Local full download as upload yielded no results!");
          // If the upload added no item, CopyFromShare overwrites each existing local device file
          // with the share version.
          CopyFromShare(50);
        }
      }
    }

    /// <summary>
    /// Pushes local Data files (the root and one subfolder level) to the same relative place on the
    /// share, merging device files with their share copies. It then copies top-level local result
    /// files to &lt;share&gt;\Results and lets each screen addon upload its own data.
    /// </summary>
    private void UploadToShare(double downloadProgressShare)
    {
      Stopwatch sw = new Stopwatch();
      sw.Start();
      // Both lists hold full paths of the root and its direct subfolders and are built once, up
      // front. The parallel loop only reads them, and FileComparer uses them for existence checks
      // instead of going to disk.
      List<string> localFileNameList = this.GetFileNames(this.localPath.FullName, true);
      List<string> shareFileNameList = this.GetFileNames(this.sharePath.FullName, true);

      // The root comes first, then the direct subfolders only. Deeper folders are not visited,
      // which matches the one-level listing of GetFileNames.
      List<DirectoryInfo> dataDirectories = new List<DirectoryInfo>(this.localPath.GetDirectories());
      dataDirectories.Insert(0, this.localPath);
      int fileCount = 0;

      foreach (DirectoryInfo subfolder in dataDirectories)
      {
        try
        {
          // This first walk only counts files to scale progress. A folder that cannot be listed is
          // reported here and again in the copy walk below.
          fileCount += subfolder.GetFiles().Length;
        }
        catch (Exception ex)
        {
          this.logItems.Add(
              new SyncLogItem(
                SyncLogItem.SyncLogItemKind.Error,
                string.Format(Strings.SyncFolderAccessFolderError, subfolder.Name),
                ex.Message,
                Strings.SyncFolderHintSeeSubitemsForDetails,
                Strings.SyncFolderHintCouldNotCopyTryAgainLater));
          FileLogger.Write(
              LogCategory.Application,
              LogLevel.Error,
              Definitions.TRACE_NAME,
              "Error accessing folder " + subfolder.Name,
              ex);
        }
      }
      // Example: 200 files with downloadProgressShare 50 give 0.25 percent per file, so the file
      // with index 40 reports 10.
      double progressFactor = (100.0 - downloadProgressShare) / fileCount;

      foreach (DirectoryInfo subfolder in dataDirectories)
      {
        FileInfo[] files = null;
        try
        {
          files = subfolder.GetFiles();
        }
        catch (Exception ex)
        {
          this.logItems.Add(
              new SyncLogItem(
                SyncLogItem.SyncLogItemKind.Error,
                string.Format(Strings.SyncFolderAccessFolderError, subfolder.Name),
                ex.Message,
                Strings.SyncFolderHintSeeSubitemsForDetails,
                Strings.SyncFolderHintCouldNotCopyTryAgainLater));
          FileLogger.Write(
              LogCategory.Application,
              LogLevel.Error,
              Definitions.TRACE_NAME,
              "Error accessing folder " + subfolder.Name,
              ex);
          continue;
        }
        if (files == null)
        {
          continue;
        }
        // Empty for the root, otherwise the separator plus the folder name, so the same relative
        // path is built under the local root and the share root.
        String dataSubfolder = subfolder.FullName == this.localPath.FullName ? string.Empty : Path.DirectorySeparatorChar + subfolder.Name;

        // Only root-level paths are listed, so a file with one of these names inside a subfolder
        // is still loaded as a device.
        List<string> nonDeviceLocalPaths = new List<string>();
        foreach (String name in this.nonDeviceFileNames)
        {
          nonDeviceLocalPaths.Add(Path.Combine(this.localPath.FullName, name));
        }

        // Starts at -1 so that Interlocked.Increment hands out 0, 1, 2 … across the parallel
        // iterations. It is declared per subfolder, so the counter starts again at 0 for each
        // folder, and reports can arrive out of order.
        int progress = -1;
        Parallel.ForEach(files, file =>
         {
             int fileProgress = System.Threading.Interlocked.Increment(ref progress);

             string sourceFileName = this.localPath.FullName + dataSubfolder + Path.DirectorySeparatorChar + file.Name;
             string targetFileName = this.sharePath.FullName + dataSubfolder + Path.DirectorySeparatorChar + file.Name;
             string hint = Strings.SyncFolderHintCouldNotCopyTryAgainLater;

             // Non-device names skip loading and end up in the branch below, together with files
             // that did not load as a device.
             ILabDevice sourceDev = nonDeviceLocalPaths.Contains(sourceFileName) ? null : FileController.Instance.LoadDevice(sourceFileName);
             // In this branch only EvlaLin.Data.xml and EvlaLin.Data2.xml are uploaded, as
             // per-user or per-computer copies in the share root. Every other file here is skipped
             // with no log item and no progress report.
             if (null == sourceDev || sourceDev is DeviceMissing)
             {
               if (file.Name == "EvlaLin.Data.xml" || file.Name == "EvlaLin.Data2.xml")
               {
                 // upnPart is the computer name, unless authentication is enabled and a user is
                 // signed in, in which case it is that user's UserUniqueIdentifier.
                 string upnPart = SystemInformation.ComputerName;
                 AuthController auth = AuthController.Instance;
                 if (auth.Enabled && auth.CurrentUser != null)
                 {
                   upnPart = auth.CurrentUser.UserUniqueIdentifier;
                 }
                 // For example, EvlaLin.Data2.xml with the part PC01 becomes
                 // EvlaLin.Data2.PC01.xml in the share root, regardless of the subfolder the file
                 // was in.
                 string userFileName = Path.Combine(this.sharePath.FullName, file.Name.Replace(".xml", "." + upnPart + ".xml"));
                 try
                 {
                   // Overwrite is on, so each upload replaces the earlier copy for the same
                   // upnPart.
                   this.CopyFilePreserveTimeStamp(file.FullName, userFileName, true);
                 }
                 catch (Exception ex)
                 {
                   // The read-only test only chooses the sub-item hint; the failure is reported
                   // either way.
                   if (File.Exists(userFileName) && (File.GetAttributes(userFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                   {
                     hint = Strings.SyncFolderHintTargetFileReadOnlyTryAgain;
                   }
                   this.logItems.Add(
                     new SyncLogItem(
                       SyncLogItem.SyncLogItemKind.Error,
                       string.Format(Strings.SyncFolderUploadError, Path.GetFileName(userFileName)),
                       ex.Message,
                       Strings.SyncFolderHintSeeSubitemsForDetails,
                       hint));
                   FileLogger.Write(
                     LogCategory.Application,
                     LogLevel.Error,
                     Definitions.TRACE_NAME,
                     "Error uploading AppData file",
                     ex);
                 }
               }
             }
             else if (this.IsCopyRequired(sourceFileName, targetFileName, localFileNameList, shareFileNameList))
             {
               // Reached only when IsCopyRequired finds the local file absent on the share,
               // different in size, or newer.
               this.OnDataProgress(this, (int)(progressFactor * fileProgress), string.Format(Strings.SyncFolderUploadProgress, file.Name));
               try
               {
                 string targetPath = this.sharePath.FullName + dataSubfolder;
                 // devID, in the form Type:Serial, is the key used in the ModuleTrackingDB lists.
                 string devID = sourceDev.Type + ":" + sourceDev.Serial;
                 Boolean tryCopy = true;
                 DeviceLicenseStatus modStat = DeviceLicenseStatus.Managed;
                 // Devices on the Removed list get an Information item and are not uploaded.
                 if (DataSharingController.Instance.ModuleTrackingDB.Removed.Contains(devID))
                 {
                   this.logItems.Add(
                       new SyncLogItem()
                       {
                         Kind = SyncLogItem.SyncLogItemKind.Information,
                         Text = string.Format(Properties.Resources.DataSharingNotUploading, devID),
                         Description = Properties.Resources.DataSharingModuleMarkedAsUnmanaged,
                         Hint = Properties.Resources.DataSharingModuleMarkedAsUnmanagedDesc
                       });
                   tryCopy = false;
                 }
                 else if ((!DataSharingController.Instance.ModuleTrackingDB.Managed.Contains(devID)))
                 {
                   // A device that is not yet Managed needs a free license, meaning
                   // AssignedLicenses must be below TotalAllowances. For example, 5 assigned of 5
                   // allowed blocks the upload unless allowances are unlimited.
                   ILicenseStorage lStore = DataSharingController.Instance.LicenseStorage;
                   if (DataSharingController.Instance.ModuleTrackingDB.AssignedLicenses >= lStore.TotalAllowances)
                   {
                     if (!LicenseController.Instance.IsUnlimitedAllowances)
                     {
                       this.logItems.Add(
                           new SyncLogItem()
                           {
                             Kind = SyncLogItem.SyncLogItemKind.Warning,
                             Text = string.Format(Properties.Resources.DataSharingNotUploading, devID),
                             Description = Properties.Resources.DataSharingLicenseCountExceeded,
                             Hint = Properties.Resources.DataSharingLicenseCountExceeded
                           });
                       tryCopy = false;
                     }
                     // The device is recorded as MissingLicense even when unlimited allowances let
                     // the copy go ahead. modStat carries that status to the SetStatus call after
                     // the copy.
                     DataSharingController.Instance.ModuleTrackingDB.SetStatus(
                         LabAddons.GetAddonByFullPath(sourceFileName).AddonName, 
                         sourceDev.Type, 
                         sourceDev.Serial, 
                         sourceDev.LicenseCount, 
                         DeviceLicenseStatus.MissingLicense);
                     modStat = DeviceLicenseStatus.MissingLicense;
                   }
                   else
                   {
                     // With a free allowance, the device is registered as Managed before copying.
                     DataSharingController.Instance.ModuleTrackingDB.SetStatus(
                         LabAddons.GetAddonByFullPath(sourceFileName).AddonName,
                         sourceDev.Type,
                         sourceDev.Serial,
                         sourceDev.LicenseCount,
                         DeviceLicenseStatus.Managed);
                   }
                 }
                 // Devices that are already managed come here directly, with modStat still
                 // Managed.
                 if (tryCopy)
                 {
                   // overwrite false only matters when the target is absent from the share list.
                   // An existing share device is merged with the local one instead.
                   this.CopyDeviceTypeFile(sourceDev, file.Name, sourceFileName, localFileNameList,
                     targetPath, shareFileNameList, false);
                   // The status is written again after the copy, even when CopyDeviceTypeFile
                   // logged a failure, because most of its failures become log items rather than
                   // exceptions.
                   DataSharingController.Instance.ModuleTrackingDB.SetStatus(
                       LabAddons.GetAddonByFullPath(sourceFileName).AddonName,
                       sourceDev.Type,
                       sourceDev.Serial,
                       sourceDev.LicenseCount,
                       modStat);
                 }
               }
               catch (Exception ex)
               {
                 this.logItems.Add(
                   new SyncLogItem(
                     SyncLogItem.SyncLogItemKind.Error,
                     string.Format(Strings.SyncFolderUploadError, file.Name),
                     ex.Message,
                     Strings.SyncFolderHintSeeSubitemsForDetails,
                     Strings.SyncFolderHintCouldNotCopyTryAgainLater));
                 FileLogger.Write(
                   LogCategory.Application,
                   LogLevel.Error,
                   Definitions.TRACE_NAME,
                   "Error uploading device XML to " + targetFileName,
                   ex);
               }
             }
             else
             {
               // Unchanged files still advance progress, without a message.
               this.OnDataProgress(this, (int)(progressFactor * fileProgress), string.Empty);
             }
         });
      }

      string localLogPath = this.resultPath;

      string errorMsg;
      string subItemHint;
      // Copies top-level files of the local Results folder into <share>\Results. Existing share
      // files are never overwritten, because the copy uses overwrite false. Progress for this step
      // stays at the end of the upload range, for example 50 in combined mode.
      this.CopyLrsFiles(null, localLogPath, this.sharePath.FullName,
        (int)(100.0 - downloadProgressShare),
        Strings.SyncFolderUploadProgress,
        out errorMsg,
        out subItemHint);

      if (!this.ignoreLRSErrors && !string.IsNullOrEmpty(errorMsg))
      {
        this.logItems.Add(
          new SyncLogItem(
            SyncLogItem.SyncLogItemKind.Error,
            string.Format(Strings.SyncFolderUploadError, "LRS"),
            errorMsg,
            Strings.SyncFolderHintSeeSubitemsForDetails,
            subItemHint));
        FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Error uploading LRS");
      }

      // Addon failures are written only to FileLogger, so they add no item and affect neither the
      // mode choice nor the statistics.
      foreach (IAddonScreen ias in LabAddons.ScreenAddons)
      {
        try
        {
          string tgtScr = Path.Combine(sharePath.FullName, ias.AddonName);
          string srcScr = ias.DataStoragePath;
          if (ias.Synchronizer != null)
          {
            // The upload creates the addon folder on the share first, whereas the downloads skip
            // addons whose share folder is missing.
            if (!Directory.Exists(tgtScr))
            {
              Directory.CreateDirectory(tgtScr);
            }
            ias.Synchronizer.UploadToShare(srcScr, tgtScr);
          }
        }
        catch (Exception ex)
        {
          FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Sync screen upload-error",
            ex);
        }
      }
      sw.Stop();
      // The counts include every item collected so far by this instance, not only those from this
      // pass.
      StatsController.Instance.TrackEvent("Core.Performance.DSSyncFolderWorker.Upload",
          new
          {
            Code = sw.ElapsedMilliseconds,
            HasError = this.logItems.Any(le => le.Kind == SyncLogItem.SyncLogItemKind.Error),
            HasWarning = this.logItems.Any(le => le.Kind == SyncLogItem.SyncLogItemKind.Warning),
            LogCount = this.logItems.Count
          });
    }

    /// <summary>
    /// Merge download. For each share file that also exists locally, it copies the result files the
    /// share device references into the local Results folder. It then merges the share device into
    /// the local file when the share copy is newer or differs in size. Share files with no local
    /// counterpart are not downloaded.
    /// </summary>
    private void DownloadFromShare(double uploadProgressShare)
    {
      Stopwatch sw = new Stopwatch();
      sw.Start();
      List<string> localFileNameList = this.GetFileNames(this.localPath.FullName, true);
      List<string> shareFileNameList = this.GetFileNames(this.sharePath.FullName, true);
      // This list comes from AppSet.Settings.RootPath\Results, which need not be the resultPath
      // derived in Initialize.
      List<string> localResultFileNameList = this.GetFileNames(
          Path.Combine(AppSet.Settings.RootPath, "Results"), false);

      // Walks the share side: its root and its direct subfolders.
      List<DirectoryInfo> dataDirectories = new List<DirectoryInfo>(this.sharePath.GetDirectories());
      dataDirectories.Insert(0, this.sharePath);
      int fileCount = 0;

      foreach (DirectoryInfo subfolder in dataDirectories)
      {
        try
        {
          fileCount += subfolder.GetFiles().Length;
        }
        catch (Exception ex)
        {
          this.logItems.Add(
              new SyncLogItem(
                SyncLogItem.SyncLogItemKind.Error,
                string.Format(Strings.SyncFolderAccessFolderError, subfolder.Name),
                ex.Message,
                Strings.SyncFolderHintSeeSubitemsForDetails,
                Strings.SyncFolderHintCouldNotCopyTryAgainLater));
          FileLogger.Write(
              LogCategory.Application,
              LogLevel.Error,
              Definitions.TRACE_NAME,
              "Error accessing folder " + subfolder.Name,
              ex);
        }
      }
      // Example: 120 share files with uploadProgressShare 50 give about 0.42 percent per file,
      // added on top of the starting 50.
      double progressFactor = (100.0 - uploadProgressShare) / fileCount;

      string shareLogDir = Path.Combine(this.sharePath.FullName, "Results");
      // Shared accumulator for all parallel iterations, changed only through AddProgress.
      double currentProgress = uploadProgressShare;
      // Top-level files of <share>\Results, the source list for copying result files.
      List<string> shareResultFileNameList = this.GetFileNames(shareLogDir, false);
      foreach (DirectoryInfo subfolder in dataDirectories)
      {
        FileInfo[] files = null;
        try
        {
          files = subfolder.GetFiles();
        }
        catch (Exception ex)
        {
          this.logItems.Add(
              new SyncLogItem(
                SyncLogItem.SyncLogItemKind.Error,
                string.Format(Strings.SyncFolderAccessFolderError, subfolder.Name),
                ex.Message,
                Strings.SyncFolderHintSeeSubitemsForDetails,
                Strings.SyncFolderHintCouldNotCopyTryAgainLater));
          FileLogger.Write(
              LogCategory.Application,
              LogLevel.Error,
              Definitions.TRACE_NAME,
              "Error accessing folder " + subfolder.Name,
              ex);
          continue;
        }
        if (files == null)
        {
          continue;
        }

        string dataSubfolder = subfolder.FullName == this.sharePath.FullName ? string.Empty : Path.DirectorySeparatorChar + subfolder.Name;

        Parallel.ForEach(files, file =>
        {
          // Here sourceFileName is the local path and targetFileName the share path. Because the
          // copy runs from the share to the local folder, the argument order to IsCopyRequired and
          // CopyDeviceTypeFile below is swapped.
          string sourceFileName = this.localPath.FullName + dataSubfolder + Path.DirectorySeparatorChar + file.Name;
          string targetFileName = this.sharePath.FullName + dataSubfolder + Path.DirectorySeparatorChar + file.Name;
          // Progress advances once per file, before any skip, so skipped files still move the bar;
          // the (int) cast truncates the value.
          AddProgress(ref currentProgress, progressFactor);
          if (this.contactFilePattern.IsMatch(file.Name))
          {
            this.OnDataProgress(this, (int)currentProgress, string.Empty);
          }
          else if (!localFileNameList.Contains(sourceFileName))
          {
            // Skipped: this pass only updates files that already exist locally.
            this.OnDataProgress(this, (int)currentProgress, string.Empty);
          }
          else if (this.nonDeviceFileNames.Contains(file.Name))
          {
            //-- skip - these are not-plugin files that are managed differently
            this.OnDataProgress(this, (int)currentProgress, string.Empty);
          }
          else
          {
            // Loads the share copy. A file that does not load as a device gets an Error item and
            // is not downloaded.
            ILabDevice targetDev = FileController.Instance.LoadDevice(targetFileName);
            if (null == targetDev || targetDev is DeviceMissing)
            {
              this.logItems.Add(
                new SyncLogItem(
                  SyncLogItem.SyncLogItemKind.Error,
                  string.Format(Strings.SyncFolderDownloadError, file.Name),
                  Strings.SyncFolderHintSourceFileLoadError,
                  string.Empty,
                  string.Empty));
              this.OnDataProgress(this, (int)currentProgress, string.Empty);
            }
            else
            {
              string hint = Strings.SyncFolderHintCouldNotCopyTryAgainLater;

              string errorMsg;
              string subItemHint;
              // Copies result files referenced by the share device into RootPath\Results;
              // CopyLrsFiles appends Results to RootPath itself. Only references missing locally
              // are copied.
              CopyLrsFiles(targetDev, shareLogDir, shareResultFileNameList,
                AppSet.Settings.RootPath, localResultFileNameList,
                (int)currentProgress,
                Strings.SyncFolderDownloadProgress,
                out errorMsg,
                out subItemHint);

              // With IgnoreLRSErrors false, a failed result copy also stops the device file itself
              // from being downloaded.
              if (!this.ignoreLRSErrors && !string.IsNullOrEmpty(errorMsg))
              {
                this.logItems.Add(
                  new SyncLogItem(
                    SyncLogItem.SyncLogItemKind.Error,
                    string.Format(Strings.SyncFolderDownloadError, file.Name),
                    errorMsg,
                    Strings.SyncFolderHintSeeSubitemsForDetails,
                    subItemHint));
                FileLogger.Write(
                    LogCategory.Application,
                    LogLevel.Error,
                    Definitions.TRACE_NAME,
                    "Error downloading LRS");
              }
              else
              {
                // The share file is the comparison source here. A copy is needed when the local
                // file is missing, differs in size, or is older by at least 10 ticks.
                Boolean doCopy = this.IsCopyRequired(targetFileName, sourceFileName, shareFileNameList, localFileNameList);
                if (doCopy)
                {
                  this.OnDataProgress(this, (int)currentProgress, string.Format(Strings.SyncFolderDownloadProgress, file.Name));
                  try
                  {
                    string targetPath = this.localPath.FullName + dataSubfolder;
                    // The local file was found in the list above, so this normally takes the merge
                    // branch: the local device is loaded, merged with the share device, saved, and
                    // given the share file's times.
                    this.CopyDeviceTypeFile(targetDev, file.Name, targetFileName, shareFileNameList,
                      targetPath, localFileNameList, true);
                  }
                  catch (Exception ex)
                  {
                    this.logItems.Add(
                      new SyncLogItem(
                        SyncLogItem.SyncLogItemKind.Error,
                        string.Format(Strings.SyncFolderDownloadError, file.Name),
                        ex.Message,
                        Strings.SyncFolderHintSeeSubitemsForDetails,
                        Strings.SyncFolderHintCouldNotCopyTryAgainLater));
                    FileLogger.Write(
                      LogCategory.Application,
                      LogLevel.Error,
                      Definitions.TRACE_NAME,
                      "Error downloading device XML from " + targetFileName,
                      ex);
                  }
                }
                else
                {
                  this.OnDataProgress(this, (int)currentProgress, string.Empty);
                }
              }
            }
          }
        });
      }

      // The addon download runs after all device files. It handles only addons that have a
      // Synchronizer and a folder on the share.
      foreach (IAddonScreen ias in LabAddons.ScreenAddons)
      {
        try
        {
          string tgtScr = Path.Combine(sharePath.FullName, ias.AddonName);
          string srcScr = ias.DataStoragePath;
          if (ias.Synchronizer != null && Directory.Exists(tgtScr))
          {
            ias.Synchronizer.DownloadFromShare(srcScr, tgtScr);
          }
        }
        catch (Exception ex)
        {
          FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Sync screen download-error",
            ex);
        }
      }
      sw.Stop();
      StatsController.Instance.TrackEvent("Core.Performance.DSSyncFolderWorker.Download",
          new
          {
            Code = sw.ElapsedMilliseconds,
            HasError = this.logItems.Any(le => le.Kind == SyncLogItem.SyncLogItemKind.Error),
            HasWarning = this.logItems.Any(le => le.Kind == SyncLogItem.SyncLogItemKind.Warning),
            LogCount = this.logItems.Count
          });
    }

    /// <summary>
    /// Full download. It works like DownloadFromShare but has no contact-file skip and no file
    /// comparison. Each share device file that exists locally and loads as a device replaces the
    /// local file outright, after its referenced result files are copied.
    /// </summary>
    private void CopyFromShare(double uploadProgressShare)
    {
      Stopwatch sw = new Stopwatch();
      sw.Start();
      List<string> localFileNameList = this.GetFileNames(this.localPath.FullName, true);
      List<string> shareFileNameList = this.GetFileNames(this.sharePath.FullName, true);

      List<DirectoryInfo> dataDirectories = new List<DirectoryInfo>(this.sharePath.GetDirectories());
      dataDirectories.Insert(0, this.sharePath);
      int fileCount = 0;

      foreach (DirectoryInfo subfolder in dataDirectories)
      {
        try
        {
          fileCount += subfolder.GetFiles().Length;
        }
        catch (Exception ex)
        {
          this.logItems.Add(
              new SyncLogItem(
                SyncLogItem.SyncLogItemKind.Error,
                string.Format(Strings.SyncFolderAccessFolderError, subfolder.Name),
                ex.Message,
                Strings.SyncFolderHintSeeSubitemsForDetails,
                Strings.SyncFolderHintCouldNotCopyTryAgainLater));
          FileLogger.Write(
              LogCategory.Application,
              LogLevel.Error,
              Definitions.TRACE_NAME,
              "Error accessing folder " + subfolder.Name,
              ex);
        }
      }
      // Progress starts at the upload share, for example 50 in combined mode, and climbs toward
      // 100.
      double progressFactor = (100.0 - uploadProgressShare) / fileCount;

      string shareLogDir = Path.Combine(this.sharePath.FullName, "Results");
      List<string> shareResultFileNameList = this.GetFileNames(shareLogDir, false);
      List<string> localResultFileNameList = this.GetFileNames(
          Path.Combine(AppSet.Settings.RootPath, "Results"), false);
      double currentProgress = uploadProgressShare;

      foreach (DirectoryInfo subfolder in dataDirectories)
      {
        FileInfo[] files = null;
        try
        {
          files = subfolder.GetFiles();
        }
        catch (Exception ex)
        {
          this.logItems.Add(
              new SyncLogItem(
                SyncLogItem.SyncLogItemKind.Error,
                string.Format(Strings.SyncFolderAccessFolderError, subfolder.Name),
                ex.Message,
                Strings.SyncFolderHintSeeSubitemsForDetails,
                Strings.SyncFolderHintCouldNotCopyTryAgainLater));
          FileLogger.Write(
              LogCategory.Application,
              LogLevel.Error,
              Definitions.TRACE_NAME,
              "Error accessing folder " + subfolder.Name,
              ex);
          continue;
        }
        if (files == null)
        {
          continue;
        }

        string dataSubfolder = subfolder.FullName == this.sharePath.FullName ? string.Empty : Path.DirectorySeparatorChar + subfolder.Name;
        Parallel.ForEach(files, file =>
        {
          string sourceFileName = this.localPath.FullName + dataSubfolder + Path.DirectorySeparatorChar + file.Name;
          string targetFileName = this.sharePath.FullName + dataSubfolder + Path.DirectorySeparatorChar + file.Name;
          AddProgress(ref currentProgress, progressFactor);
          // Files that are not present locally are not created by this pass.
          if (!localFileNameList.Contains(sourceFileName))
          {
            this.OnDataProgress(this, (int)currentProgress, string.Empty);
          }
          else if (this.nonDeviceFileNames.Contains(file.Name))
          {
            //-- skip - these are not-plugin files that are managed differently
            this.OnDataProgress(this, (int)currentProgress, string.Empty);
          }
          else
          {
            // Loading the share copy only validates it and supplies its result references. The
            // file itself is then copied as is, not merged.
            ILabDevice targetDev = FileController.Instance.LoadDevice(targetFileName);
            if (null == targetDev || targetDev is DeviceMissing)
            {
              this.logItems.Add(
                new SyncLogItem(
                  SyncLogItem.SyncLogItemKind.Error,
                  string.Format(Strings.SyncFolderDownloadError, file.Name),
                  Strings.SyncFolderHintSourceFileLoadError,
                  string.Empty,
                  string.Empty));
              this.OnDataProgress(this, (int)currentProgress, string.Empty);
            }
            else
            {

              this.OnDataProgress(this, (int)currentProgress, string.Format(Strings.SyncFolderDownloadProgress, file.Name));

              string hint = Strings.SyncFolderHintCouldNotCopyTryAgainLater;

              string errorMsg;
              string subItemHint;
              CopyLrsFiles(targetDev, shareLogDir, shareResultFileNameList,
                AppSet.Settings.RootPath, localResultFileNameList,
                (int)currentProgress,
                Strings.SyncFolderDownloadProgress,
                out errorMsg,
                out subItemHint);

              if (!this.ignoreLRSErrors && !string.IsNullOrEmpty(errorMsg))
              {
                this.logItems.Add(
                  new SyncLogItem(
                    SyncLogItem.SyncLogItemKind.Error,
                    string.Format(Strings.SyncFolderDownloadError, file.Name),
                    errorMsg,
                    Strings.SyncFolderHintSeeSubitemsForDetails,
                    subItemHint));
                FileLogger.Write(
                    LogCategory.Application,
                    LogLevel.Error,
                    Definitions.TRACE_NAME,
                    "Error downloading LRS");
              }
              else
              {
                try
                {
                  string targetPath = this.localPath.FullName + dataSubfolder;
                  string targetFile = Path.Combine(targetPath, file.Name);
                  // Overwrites the local file and keeps the share file's timestamps, so a later
                  // comparison finds both sides equal.
                  this.CopyFilePreserveTimeStamp(targetFileName, targetFile, true);
                }
                catch (Exception ex)
                {
                  this.logItems.Add(
                    new SyncLogItem(
                      SyncLogItem.SyncLogItemKind.Error,
                      string.Format(Strings.SyncFolderDownloadError, file.Name),
                      ex.Message,
                      Strings.SyncFolderHintSeeSubitemsForDetails,
                      Strings.SyncFolderHintCouldNotCopyTryAgainLater));
                  FileLogger.Write(
                    LogCategory.Application,
                    LogLevel.Error,
                    Definitions.TRACE_NAME,
                    "Error downloading Device XML from " + targetFileName,
                    ex);
                }
              }
            }
          }
        });
      }

      foreach (IAddonScreen ias in LabAddons.ScreenAddons)
      {
        try
        {
          string tgtScr = Path.Combine(sharePath.FullName, ias.AddonName);
          string srcScr = ias.DataStoragePath;
          if (ias.Synchronizer != null && Directory.Exists(tgtScr))
          {
            ias.Synchronizer.DownloadFromShare(srcScr, tgtScr);
          }
        }
        catch (Exception ex)
        {
          FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Sync screen download-error",
            ex);
        }
      }
      sw.Stop();
      StatsController.Instance.TrackEvent("Core.Performance.DSSyncFolderWorker.CopyFromShare",
          new
          {
            Code = sw.ElapsedMilliseconds,
            HasError = this.logItems.Any(le => le.Kind == SyncLogItem.SyncLogItemKind.Error),
            HasWarning = this.logItems.Any(le => le.Kind == SyncLogItem.SyncLogItemKind.Warning),
            LogCount = this.logItems.Count
          });
    }

    /// <summary>
    /// Buffers non-empty messages and raises ProgressEvent only for progress below 5, multiples of
    /// 7, or 100. Example: calls at 12 with "a" and at 13 with "b" are held; a call at 14 sends
    /// "a", "b" and its own message joined by CRLF, then clears the buffer. The whole body runs
    /// under progressLock because the parallel loops call it concurrently.
    /// </summary>
    private void OnDataProgress(object sender, int progress, string message)
    {
      lock (this.progressLock)
      {
      if (!string.IsNullOrEmpty(message))
      {
        if (!string.IsNullOrEmpty(this.progressMessage))
        {
          this.progressMessage += "\r\n";
        }
        this.progressMessage += message;
      }
      // If no handler is attached, the buffer is still cleared here, so messages are dropped
      // rather than piling up.
      if (progress < 5 || progress % 7 == 0 || progress == 100)
      {
        if (this.ProgressEvent != null)
        {
          // Send is called while progressLock is held, so other threads that want to report wait
          // until it returns.
          this.SyncContext.Send(this.DispatchProgressEvent, new object[] { sender, progress, this.progressMessage });
        }
        this.progressMessage = string.Empty;
      }
      }
    }

    /// <summary>
    /// Unpacks the three-element array built by OnDataProgress (sender, int progress, message) and
    /// raises the event. The element order here must match that array.
    /// </summary>
    private void DispatchProgressEvent(object param)
    {
      if (this.ProgressEvent == null)
      {
        return;
      }

      object sender = (param as object[])[0];
      int progress = (int)(param as object[])[1];
      string message = (param as object[])[2] as string;

      this.ProgressEvent(sender, progress, message);
    }

    /// <summary>
    /// Places a device file at targetPath. It copies the file when the target list lacks it,
    /// replaces the target when the existing file does not load at all, and merges into it when it
    /// loads. A target that loads as DeviceMissing is left untouched. Copy and save failures become
    /// Error items instead of being rethrown.
    /// </summary>
    private void CopyDeviceTypeFile(
      ILabDevice sourceDev,
      string fileName,
      string sourceFileName,
      List<string> sourceFileList,
      string targetPath,
      List<string> targetFileList,
      bool overwrite)
    {
      string hint = string.Empty;

      // This step is outside any try, so exceptions from creating the folder reach the caller.
      if (!Directory.Exists(targetPath))
      {
        Directory.CreateDirectory(targetPath);
      }

      string targetFileName = Path.Combine(targetPath, fileName);
      // The decision uses the list snapshot, not the disk. The overwrite flag only matters if the
      // file appeared after the list was built.
      if (!targetFileList.Contains(targetFileName))
      {
        try
        {
          hint = Strings.SyncFolderHintCouldNotCopyTryAgainLater;
          CopyFilePreserveTimeStamp(sourceFileName, targetFileName, overwrite);
        }
        catch (Exception ex)
        {
          this.logItems.Add(
            new SyncLogItem(
              SyncLogItem.SyncLogItemKind.Error,
              string.Format(Strings.SyncFolderUploadError, fileName),
              ex.Message,
              Strings.SyncFolderHintSeeSubitemsForDetails,
              hint));
          FileLogger.Write(
              LogCategory.Application,
              LogLevel.Error,
              Definitions.TRACE_NAME,
              "Error synchronizing device file",
              ex);
        }
      }
      else
      {
        ILabDevice targetDev = FileController.Instance.LoadDevice(targetFileName);
        // A target that loads as DeviceMissing is neither copied nor merged, and no item is added
        // for it.
        if (targetDev is DeviceMissing)
        {
          hint = Strings.SyncFolderHintTargetFileLoadError;
        }
        else if (null == targetDev)
        {
          try
          {
            // A null load result counts as unusable content, and the target is replaced by the
            // source file.
            CopyFilePreserveTimeStamp(sourceFileName, targetFileName, true);
          }
          catch (Exception ex)
          {

            // The hint names the likeliest cause in this order: the source is missing from its
            // list, the target is read-only, otherwise try again later.
            if (!sourceFileList.Contains(sourceFileName))
            {
              hint = Strings.SyncFolderHintUploadSourceFileMissing;
            }
            else if (targetFileList.Contains(targetFileName) &&
              (File.GetAttributes(targetFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
              hint = Strings.SyncFolderHintTargetFileReadOnlyTryAgain;
            }
            else
            {
              hint = Strings.SyncFolderHintCouldNotCopyTryAgainLater;
            }
            this.logItems.Add(
              new SyncLogItem(
                SyncLogItem.SyncLogItemKind.Error,
                string.Format(Strings.SyncFolderUploadError, fileName),
                ex.Message,
                Strings.SyncFolderHintSeeSubitemsForDetails,
                hint));
            FileLogger.Write(
                LogCategory.Application,
                LogLevel.Error,
                Definitions.TRACE_NAME,
                "Error synchronizing device file",
                ex);
          }
        }
        else
        {
          // The merge happens before the try, so an exception from MergeWith reaches the caller's
          // catch instead of producing the item below.
          targetDev.MergeWith(sourceDev);
          try
          {
            // The hint is set before saving, so the catch can report it without touching the file
            // again.
            if (targetFileList.Contains(targetFileName) && (File.GetAttributes(targetFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
              hint = Strings.SyncFolderHintTargetFileReadOnlyTryAgain;
            }
            else
            {
              hint = Strings.SyncFolderHintCouldNotCopyTryAgainLater;
            }

            FileController.Instance.SaveDevice(targetDev, targetPath, fileName, false);
            // Gives the saved target the source's times, so the next comparison does not find
            // either side newer.
            SynchonizeTimeStamp(sourceFileName, targetFileName);
          }
          catch (Exception ex)
          {
            this.logItems.Add(
              new SyncLogItem(
                SyncLogItem.SyncLogItemKind.Error,
                string.Format(Strings.SyncFolderUploadError, fileName),
                ex.Message,
                hint,
                hint));
            FileLogger.Write(
                LogCategory.Application,
                LogLevel.Error,
                Definitions.TRACE_NAME,
                "Error synchronizing device file",
                ex);
          }
        }
      }
    }

    /// <summary>
    /// Copies a file and gives the copy the source's creation, access and write times in UTC. With
    /// overwrite false, an existing target is left as it is; a missing source returns without an
    /// error.
    /// </summary>
    private void CopyFilePreserveTimeStamp(
      string sourceFileName,
      string targetFileName,
      bool overwrite)
    {
      if (overwrite || !File.Exists(targetFileName))
      {
        FileInfo sourceFileInfo = new FileInfo(sourceFileName);
        if (!sourceFileInfo.Exists)
        {
          return;
        }
        // Once past the check, the copy always overwrites the target.
        sourceFileInfo.CopyTo(targetFileName, true);
        FileInfo targetFileInfo = new FileInfo(targetFileName);
        // Resetting the attributes to Archive|Normal drops ReadOnly, Hidden or other flags carried
        // over from the source.
        targetFileInfo.Attributes = FileAttributes.Archive | FileAttributes.Normal;
        targetFileInfo.CreationTimeUtc = sourceFileInfo.CreationTimeUtc;
        targetFileInfo.LastAccessTimeUtc = sourceFileInfo.LastAccessTimeUtc;
        targetFileInfo.LastWriteTimeUtc = sourceFileInfo.LastWriteTimeUtc;
      }
    }


    private void SynchonizeTimeStamp(string sourceFileName, string targetFileName)
    {
      FileInfo sourceFileInfo = new FileInfo(sourceFileName);
      this.SynchonizeTimeStamp(sourceFileInfo, targetFileName);
    }

    /// <summary>
    /// Does the same attribute and timestamp transfer as CopyFilePreserveTimeStamp, for a target
    /// that other code has written.
    /// </summary>
    private void SynchonizeTimeStamp(FileInfo sourceFileInfo,
      string targetFileName)
    {
      FileInfo targetFileInfo = new FileInfo(targetFileName);

      targetFileInfo.Attributes = FileAttributes.Archive | FileAttributes.Normal;
      targetFileInfo.CreationTimeUtc = sourceFileInfo.CreationTimeUtc;
      targetFileInfo.LastAccessTimeUtc = sourceFileInfo.LastAccessTimeUtc;
      targetFileInfo.LastWriteTimeUtc = sourceFileInfo.LastWriteTimeUtc;
    }

    /// <summary>
    /// Lists the full file paths of a folder and, when recursiv is true, of its direct subfolders
    /// only. A missing folder gives an empty list. A folder that cannot be read adds an Error item,
    /// and the list keeps whatever was already collected. Entries have the form directoryPath,
    /// separator, name, and the callers' string lookups depend on that form.
    /// </summary>
    private List<string> GetFileNames(string directoryPath, bool recursiv)
    {
      DirectoryInfo dirInfo = new DirectoryInfo(directoryPath);
      List<string> fileNames = new List<string>();
      if (!dirInfo.Exists)
      {
        return fileNames;
      }

      try
      {
        foreach (string fileName in Directory.GetFiles(directoryPath, "*.*"))
        {
          fileNames.Add(fileName);
        }
      }
      catch (Exception ex)
      {
        this.logItems.Add(
          new SyncLogItem(
            SyncLogItem.SyncLogItemKind.Error,
            string.Format(Strings.SyncFolderAccessFolderError, directoryPath),
            ex.Message,
            string.Empty,
            string.Empty));
        FileLogger.Write(
            LogCategory.Application,
            LogLevel.Error,
            Definitions.TRACE_NAME,
            "Error accessing folder",
            ex);
      }

      if (recursiv)
      {
        try
        {
          foreach (DirectoryInfo subDirInfo in dirInfo.GetDirectories())
          {
            try
            {
              foreach (string fileName in Directory.GetFiles(subDirInfo.FullName, "*.*"))
              {
                fileNames.Add(fileName);
              }
            }
            catch (Exception ex)
            {
              this.logItems.Add(
                new SyncLogItem(
                  SyncLogItem.SyncLogItemKind.Error,
                  string.Format(Strings.SyncFolderAccessFolderError, subDirInfo.FullName),
                  ex.Message,
                  string.Empty,
                  string.Empty));
              FileLogger.Write(
                  LogCategory.Application,
                  LogLevel.Error,
                  Definitions.TRACE_NAME,
                  "Error accessing folder",
                  ex);
            }
          }
        }
        catch (Exception ex)
        {
          this.logItems.Add(
            new SyncLogItem(
              SyncLogItem.SyncLogItemKind.Error,
              string.Format(Strings.SyncFolderAccessFolderError, dirInfo.FullName),
              ex.Message,
              string.Empty,
              string.Empty));
          FileLogger.Write(
              LogCategory.Application,
              LogLevel.Error,
              Definitions.TRACE_NAME,
              "Error accessing folder",
              ex);
        }
      }

      return fileNames;
    }

    /// <summary>
    /// Decides using FileComparer, and the first match wins: missing source means no copy; missing
    /// target, copy; different size, copy; identical, no copy; source newer, copy. Otherwise the
    /// target is newer and is kept. Example: with equal sizes, a source one second newer is copied,
    /// while a newer target is kept.
    /// </summary>
    private Boolean IsCopyRequired(
      string sourceFileName,
      string targetFileName,
      List<string> sourceFileList,
      List<string> targetFileList)
    {
      FileComparer fileComparer = new FileComparer();
      fileComparer.Compare(sourceFileName, targetFileName, sourceFileList, targetFileList);

      if (fileComparer.SourceMissing)
      {
        return false;
      }
      else if (fileComparer.TargetMissing)
      {
        return true;
      }
      else if (fileComparer.SizeDifferent)
      {
        return true;
      }
      else if (fileComparer.IsIdentical())
      {
        return false;
      }
      else if (fileComparer.TargetMissing)
      {
        return true;
      }
      else if (fileComparer.SourceNewer)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Adds to a shared double without a lock. It re-reads and retries until CompareExchange stores
    /// initial + value with no other thread changing the value in between. Example: two threads add
    /// 0.25 to 50; one stores 50.25, the other retries and stores 50.5.
    /// </summary>
    private static double AddProgress(ref double target, double value)
    {
      double initial, computed;
      do
      {
        initial = target;
        computed = initial + value;
      }
      while (System.Threading.Interlocked.CompareExchange(ref target, computed, initial) != initial);
      return computed;
    }

    /// <summary>
    /// True when path, fully resolved, lies under folder, compared without regard to case. The
    /// added trailing separator stops C:\Results2\a from matching the folder C:\Results. A FilePath
    /// containing ..\ or an absolute path resolves outside the folder and is skipped by the caller.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
      string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      string full = Path.GetFullPath(path);
      return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Overload that passes null lists, so both folders are read from disk.
    /// </summary>
    private void CopyLrsFiles(
      ILabDevice device,
      string sourcePath,
      string targetPath,
      int currentProgress,
      string progressMessage,
      out string errorMsg,
      out string subItemHint)
    {
      this.CopyLrsFiles(
        device,
        sourcePath,
        null,
        targetPath,
        null,
        currentProgress,
        progressMessage,
        out errorMsg,
        out subItemHint);
    }

    /// <summary>
    /// Copies result files into targetPath\Results, creating that folder if needed. Without a
    /// device, every top-level file in sourcePath is a candidate; with a device, only files named
    /// by its Result-type entries are. Files already at the target are never overwritten. Failures
    /// are collected into errorMsg and into subItemHint, one hint per failure joined by newlines,
    /// instead of being thrown.
    /// </summary>
    private void CopyLrsFiles(
      ILabDevice device,
      string sourcePath,
      List<string> sourceFiles,
      string targetPath,
      List<string> targetFiles,
      int currentProgress,
      string progressMessage,
      out string errorMsg,
      out string subItemHint)
    {
      errorMsg = string.Empty;
      subItemHint = string.Empty;

      // Results is appended to targetPath but not to sourcePath, so callers pass the source
      // Results folder itself and the target root.
      targetPath = Path.Combine(targetPath, "Results");
      if (!Directory.Exists(targetPath))
      {
        Directory.CreateDirectory(targetPath);
      }

      // Lists passed in are used as given; only null lists are read from disk, top level only.
      if (sourceFiles == null)
      {
        sourceFiles = this.GetFileNames(sourcePath, false);
      }
      if (targetFiles == null)
      {
        targetFiles = this.GetFileNames(targetPath, false);
      }

      if (null == device)
      {
        foreach (string sourceFile in sourceFiles)
        {
          FileInfo fiSource = new FileInfo(sourceFile);
          string targetFile = Path.Combine(targetPath, fiSource.Name);

          // In All mode every file goes to the copy, which skips existing targets anyway. In the
          // other modes, IsCopyRequired first drops files that are missing, identical or older
          // than the target.
          if (this.synchronizationMode != SynchronizationMode.All &&
            !this.IsCopyRequired(sourceFile, targetFile, sourceFiles, targetFiles))
          {
            continue;
          }

          try
          {
            CopyFilePreserveTimeStamp(sourceFile, targetFile, false);
          }
          catch (Exception ex)
          {
            errorMsg += ex.Message;
            if (!string.IsNullOrEmpty(subItemHint))
            {
              subItemHint += "\n";
            }
            if (!sourceFiles.Contains(sourceFile))
            {
              subItemHint += Strings.SyncFolderHintDownloadSourceFileMissing;
            }
            else if (targetFiles.Contains(targetFile) &&
              (File.GetAttributes(targetFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
              subItemHint += Strings.SyncFolderHintTargetFileReadOnlyTryAgain;
            }
            else
            {
              subItemHint += Strings.SyncFolderHintCouldNotCopyTryAgainLater;
            }
            FileLogger.Write(
                LogCategory.Application,
                LogLevel.Error,
                Definitions.TRACE_NAME,
                "Error synchronizing LRS - " + sourceFile,
                ex);
          }
        }
      }
      else
      {
        foreach (ILogResult logResult in device.Results)
        {
          // Only entries whose LogType equals the name of ResultType.Result and that have a
          // non-empty Result and FilePath reference a file.
          if (logResult.LogType != ResultType.Result.ToString() ||
            string.IsNullOrEmpty(logResult.Result) ||
            string.IsNullOrEmpty(logResult.FilePath))
          {
            continue;
          }
          // FilePath is taken as relative to the Results folders. Path.Combine returns it
          // unchanged when it is rooted, and IsInsideFolder then rejects it.
          string sourceFile = Path.Combine(sourcePath, logResult.FilePath);
          string targetFile = Path.Combine(targetPath, logResult.FilePath);
          if (!IsInsideFolder(sourcePath, sourceFile) || !IsInsideFolder(targetPath, targetFile))
          {
            continue;
          }
          // Copies only files that the source list has and the target list lacks, raising one
          // progress message per copied file at the caller's current progress.
          if (sourceFiles.Contains(sourceFile) && !targetFiles.Contains(targetFile))
          {
            this.OnDataProgress(this, currentProgress, string.Format(progressMessage, logResult.FilePath));
            try
            {
              CopyFilePreserveTimeStamp(sourceFile, targetFile, false);
            }
            catch (Exception ex)
            {
              errorMsg += ex.Message;
              if (!string.IsNullOrEmpty(subItemHint))
              {
                subItemHint += "\n";
              }
              if (!sourceFiles.Contains(sourceFile))
              {
                subItemHint += Strings.SyncFolderHintDownloadSourceFileMissing;
              }
              else if (targetFiles.Contains(targetFile) &&
                (File.GetAttributes(targetFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
              {
                subItemHint += Strings.SyncFolderHintTargetFileReadOnlyTryAgain;
              }
              else
              {
                subItemHint += Strings.SyncFolderHintCouldNotCopyTryAgainLater;
              }
              FileLogger.Write(
                  LogCategory.Application,
                  LogLevel.Error,
                  Definitions.TRACE_NAME,
                  "Error synchronizing LRS",
                  ex);
            }
          }
        }
      }
    }
    #endregion
  }
}
