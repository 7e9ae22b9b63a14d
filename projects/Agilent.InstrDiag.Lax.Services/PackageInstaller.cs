/*
 * Installs, inspects and uninstalls extension packages. A package is a zip archive (.lax)
 * described by an Install.xml manifest, and after installation it is tracked by a hidden .lxg
 * file. Static helpers read PackageInfo from an archive, an .lxg or an installed folder, detect
 * password protection and load package icons. DoInstall validates the package and its paths,
 * extracts it, relocates special help folders and a Meldano file, runs post-installation commands
 * and saves the installation log as the .lxg. DoDeinstall reads that .lxg, runs pre-deinstallation
 * commands and deletes the logged files with rollback. Instance fields carry the installation
 * folder, the log, the image file and the special folders from DoInstall's early steps to the
 * extraction handler and the later helpers.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Agilent.InstrDiag.Lax.Services
{
    /// <summary>
    /// Instances hold the root paths and the state of the current operation, while the static
    /// members only read packages and processes and can be called without an instance.
    /// </summary>
    public class PackageInstaller
    {

        #region Public Structs / Enums / Constants

        /// <summary>
        /// Chooses how DoInstallAddon treats files already in an existing target folder when
        /// overwriteInstallation is false; files listed in the package's ToBeIgnored sets never
        /// count as conflicts.
        /// </summary>
        public enum FileUnexpectedHandling
        {
            /// <summary>
            /// Fails the install with a Failed progress event at the first unlisted existing file;
            /// extraction then uses the library's default action for existing files.
            /// </summary>
            Exception,
            /// <summary>
            /// Skips the conflict check entirely; during extraction ZipExtractProgress clears
            /// read-only flags and lets entries overwrite existing files.
            /// </summary>
            Ignore,
            /// <summary>
            /// Deletes each unlisted existing file before extraction, clearing read-only first; a
            /// file whose attributes cannot be changed is skipped, and a failed delete is ignored.
            /// </summary>
            Delete
        }

        /// <summary>
        /// Payload of the Progress event: a percentage and the state of the running install or
        /// deinstall.
        /// </summary>
        public class ProgressArgs : EventArgs
        {

            /// <summary>
            /// Within this class RaiseProgressEvent is called with Started, Running, Finished and
            /// Failed; Resetted is only the field's initial value.
            /// </summary>
            public enum StateType
            {
                Resetted,
                Started,
                Running,
                Finished,
                Failed,
                Cancelled
            }

            private int progress = 0;
            private StateType state =StateType.Resetted;

            /// <summary>
            /// Progress is a percentage computed by the caller, e.g. 25 after 3 of 12 zip entries.
            /// Failed events always carry 0, and Finished carries either 100 or 0 depending on the
            /// operation.
            /// </summary>
            public ProgressArgs(int progress, StateType state)
            {
                this.progress = progress;
                this.state = state;
            }
            public int Progress { get { return this.progress; } }
            public StateType State { get { return this.state; } }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised synchronously through RaiseProgressEvent on the thread that runs DoInstall or
        /// DoDeinstall.
        /// </summary>
        public event EventHandler<ProgressArgs> Progress;

        #endregion

        #region Public Functions

        /// <summary>
        /// When targetHelpFolder is empty, both help targets stay empty and
        /// DoMoveSpecialFolderFiles deletes special folders instead of moving them. For example,
        /// "D:\Help" gives the merged-projects folder "D:\Help\en\mergedProjects".
        /// </summary>
        public PackageInstaller(string installationBasePath, string dataBasePath, string targetHelpFolder="")
        {
            this.installationBasePath = installationBasePath;
            this.dataBasePath = dataBasePath;
            if (!String.IsNullOrEmpty(targetHelpFolder))
            {
                this.targetHelpFolder = targetHelpFolder;
                targetHelpMergedProjectsFolder = targetHelpFolder + "\\en\\mergedProjects";
            }
        }

        /// <summary>
        /// Constructor that adds MELDANO path
        /// </summary>
        /// <param name="installationBasePath">Example: C:\Program Files\...\Extensions </param>
        /// <param name="dataBasePath">example: C:\Docs</param>
        /// <param name="meldanoPath">C:\Program Files\IO Libraries Suite\Products</param>
        /// <param name="targetHelpFolder"></param>
        public PackageInstaller(string installationBasePath, string dataBasePath, string meldanoPath, string targetHelpFolder = "")
        {
            // The Meldano path is read only by InstallMeldanoFile, which skips the relocation when
            // the path is empty or does not exist.
            this.installationBasePath = installationBasePath;
            this.dataBasePath = dataBasePath;
            meldanoProductsPath = meldanoPath;
            if (!String.IsNullOrEmpty(targetHelpFolder))
            {
                this.targetHelpFolder = targetHelpFolder;
                targetHelpMergedProjectsFolder = targetHelpFolder + "\\en\\mergedProjects";
            }
        }

        

        /// <summary>
        /// Applied to the archive in DoInstall and passed to GetPackageInfo by DoInstall and
        /// DoDeinstall; the empty default means no password is set on the archive.
        /// </summary>
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        public static bool IsValidPackage(string laxFileName)
        {
            return IsValidPackage(laxFileName, string.Empty);
        }

        /// <summary>
        /// Validity is whatever GetPackageInfo decides, including its rejection of root-level .lxg
        /// entries in the archive.
        /// </summary>
        public static bool IsValidPackage(string laxFileName, string password)
        {
            return GetPackageInfo(laxFileName, password).IsValid;
        }

        /// <summary>
        /// Expects an installed folder that holds "&lt;folder name&gt;.lxg", e.g.
        /// "C:\Ext\Foo\Foo.lxg". With checkTargetFolderNameIdentical the recorded ExtensionTarget
        /// must also equal the folder name exactly and case-sensitively, so a renamed folder fails
        /// the check.
        /// </summary>
        public static bool IsValidPackageDirectory(string directoryName, bool checkTargetFolderNameIdentical)
        {
            if (!Directory.Exists(directoryName))
            {
                return false;
            }

            PackageInfo info = new PackageInfo();
            info.Load(Path.Combine(directoryName, Path.GetFileName(directoryName) + ".lxg"));
            return info.IsValid && (!checkTargetFolderNameIdentical || info.ExtensionTarget.Equals(Path.GetFileName(directoryName)));
        }

        public static bool IsAlreadyInstalled(PackageInfo packageInfo, string installationBasePath, string extensionTarget, out PackageInfo installedPackageInfo)
        {
            return IsAlreadyInstalled(packageInfo, installationBasePath, string.Empty, extensionTarget, out installedPackageInfo);
        }

        /// <summary>
        /// installedPackageInfo is filled even when the result is false, so callers can inspect
        /// whatever is installed at that target.
        /// </summary>
        public static bool IsAlreadyInstalled(PackageInfo packageInfo, string installationBasePath, string password, string extensionTarget, out PackageInfo installedPackageInfo)
        {
            // Check for lxg first in case the user passed in an lxg directly
            string lxgFileName = Path.Combine(installationBasePath, extensionTarget);
            // The installed record is located in three ways: an existing directory is read through
            // GetPackageInfo's folder rule, a name whose extension contains "lxg" is used as it
            // is, and any other name gets ".lxg" appended. For example, "Foo" becomes
            // "<base>\Foo.lxg".
            if (Directory.Exists(lxgFileName))
            {
                installedPackageInfo = GetPackageInfo(lxgFileName, password);
            }
            else
            {
                if (Path.GetExtension(lxgFileName).Contains("lxg"))
                {
                    installedPackageInfo = GetPackageInfo(lxgFileName, password);
                }
                else
                {
                    lxgFileName = lxgFileName + ".lxg";
                    installedPackageInfo = GetPackageInfo(lxgFileName, password);
                }
            }

            // With no valid package to compare against, any valid installed package counts;
            // otherwise the installed GUID must also equal the package GUID.
            if (packageInfo == null || !packageInfo.IsValid)
            {
                return installedPackageInfo.IsValid;
            }
            else
            {
                return installedPackageInfo.IsValid && installedPackageInfo.GUID.Equals(packageInfo.GUID);
            }
        }

        /// <summary>
        /// Determines if an lax/ZIP package file is locked and requires a password.
        /// </summary>
        /// <param name="laxFileName">Path to the package file (.lax/.zip)</param>
        /// <returns>True - The file is locked and requires a password to extract.  False - The file is not password locked OR the file does not exist/is not a zip package</returns>
        public static bool IsPasswordRequired(string laxFileName)
        {
            // Check if file exists
            if (!File.Exists(laxFileName))
                return false;

            // If the file exists, check if it is a zip
            if (!ZipFile.IsZipFile(laxFileName))
                return false;

            // If it is a zip, look in the zip file to see if it is password protected
            bool isPasswordProtected = false;

            // GetTempFileName creates a unique empty file, which is deleted so its name can be
            // reused as an empty directory for trial extraction.
            string tempPath = Path.GetTempFileName();
            File.Delete(tempPath);
            Directory.CreateDirectory(tempPath);

            // Entries are extracted one by one without a password. The first BadPasswordException
            // marks the archive as protected and ends the loop at the next entry, while other
            // extraction errors are ignored so a damaged entry does not count as protection.
            using (var zip = ZipFile.Read(laxFileName))
            {
                // Loop over the files inside looking for an exception
                foreach (var entry in zip.Entries)
                {
                    // If an exception has been thrown, break from loop
                    if (isPasswordProtected)
                        break;           

                    // Try extracting the file, catching the exception if it occurs
                    try
                    {
                        entry.Extract(tempPath, ExtractExistingFileAction.OverwriteSilently);
                    }
                    catch (BadPasswordException)
                    {
                        isPasswordProtected = true;
                    }
                    catch { } // Catch other file extraction exceptions but ignore them
                }
            }
            // Extracted files can keep read-only flags from the archive; clearing them lets the
            // recursive delete succeed, and a failed delete is ignored because the result is
            // already known.
            RemoveAllReadOnlyFlags(tempPath);
            try { Directory.Delete(tempPath, true); } catch { }
            return isPasswordProtected;
        }

        public static PackageInfo GetPackageInfo(string fileNameOrDirectory)
        {
            return GetPackageInfo(fileNameOrDirectory, string.Empty);
        }

        public static PackageInfo GetPackageInfo(string fileNameOrDirectory, string password)
        {
            if (Directory.Exists(fileNameOrDirectory))
            {
                PackageInfo info = new PackageInfo();
                string lxgFileName = Path.Combine(fileNameOrDirectory, Path.GetFileName(fileNameOrDirectory) + ".lxg");
                if (File.Exists(lxgFileName))
                {
                    info.Load(lxgFileName);
                }
                return info;
            }

            if (File.Exists(fileNameOrDirectory))
            {
                PackageInfo info;
                if (Path.GetExtension(fileNameOrDirectory).Contains("lxg"))
                {
                    info = new PackageInfo();
                    info.Load(fileNameOrDirectory);
                    if (info.IsValid)
                    {
                        return info;
                    }
                }
                else
                {
                    if (!Path.GetExtension(fileNameOrDirectory).Contains("lax") && File.Exists(fileNameOrDirectory + ".lxg"))
                    {
                        info = new PackageInfo();
                        info.Load(fileNameOrDirectory + ".lxg");
                        if (info.IsValid)
                        {
                            return info;
                        }
                    }
                }

                // For a zip package the Install.xml manifest is extracted to a temp folder and
                // loaded. A BadPasswordException yields an info marked IsPasswordRequired, and any
                // other error yields an empty PackageInfo, as does an existing file that is not a
                // zip.
                try
                {
                    if (Ionic.Zip.ZipFile.IsZipFile(fileNameOrDirectory))
                    {
                        using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(fileNameOrDirectory))
                        {
                            // With a password set, encrypted entries are decrypted on extraction;
                            // a missing or wrong password raises BadPasswordException, which is
                            // handled below.
                            if (!String.IsNullOrEmpty(password)) { zip.Password = password; }
                            info = new PackageInfo();
                            if (zip.ContainsEntry("Install.xml"))
                            {
                                string tempDir = Path.GetTempFileName();
                                File.Delete(tempDir);
                                Directory.CreateDirectory(tempDir);
                                zip.ExtractSelectedEntries("Install.xml", "", tempDir);
                                string fn = Path.Combine(tempDir, "Install.xml");
                                info.Load(fn);
                                try
                                {
                                    // The temp copy is made writable before its folder is deleted;
                                    // cleanup errors are ignored because the info is already
                                    // loaded.
                                    File.SetAttributes(fn, FileAttributes.Normal);
                                    Directory.Delete(tempDir, true);
                                }
                                catch { }
                                if (info.IsValid)
                                {
                                    // check, whether the package contains a file with reserved file name extensions
                                    foreach (string fileName in zip.EntryFileNames)
                                    {
                                        if (String.IsNullOrEmpty(Path.GetDirectoryName(fileName)) && Path.GetExtension(fileName).ToLower() == ".lxg")
                                        {
                                            info.PackageInvalidReason = String.Format(Strings.ErrorPackageContainsReservedFileExtension, fileName);
                                            info.IsValid = false;
                                        }
                                    }
                                }
                                return info;
                            }
                            else
                            {
                                // Without a manifest only the reason is recorded; IsValid is not
                                // set here.
                                info.PackageInvalidReason = String.Format(Strings.ErrorPackageRequiredFileMissing, "Install.xml");
                                return info;
                            }
                        }
                    }
                }
                catch (BadPasswordException)
                {
                    info = new PackageInfo();
                    info.IsPasswordRequired = true;
                    return info;
                }
                catch
                {
                    return new PackageInfo();
                }
            }
            return new PackageInfo();
        }

        public static Image GetPackageIcon(string laxFileNameOrDirectory)
        {
            return GetPackageIcon(laxFileNameOrDirectory, string.Empty);
        }

        /// <summary>
        /// Returns null unless the package is valid and names an ImageFile that resolves inside the
        /// package path, so a name like "..\x.png" is refused. The image is looked for next to a
        /// package file or inside a package folder. If it is absent and the source is not an .lxg,
        /// it is extracted from the archive into a temp folder that is deleted after loading.
        /// </summary>
        public static Image GetPackageIcon(string laxFileNameOrDirectory, string password)
        {
            PackageInfo info = PackageInstaller.GetPackageInfo(laxFileNameOrDirectory, password);
            if (!info.IsValid) { return null; }
            if (String.IsNullOrEmpty(info.ImageFile)) { return null; }
            if (!IsInsideFolder(laxFileNameOrDirectory, Path.Combine(laxFileNameOrDirectory, info.ImageFile))) { return null; }

            string imageFileName;
            if (!Directory.Exists(laxFileNameOrDirectory))
            {
                imageFileName = Path.Combine(Path.GetDirectoryName(laxFileNameOrDirectory), info.ImageFile);
            }
            else
            {
                imageFileName = Path.Combine(laxFileNameOrDirectory, info.ImageFile);
            }

            if (File.Exists(imageFileName))
            {
                Image fromFile;
                // The file is copied into memory and then into a new Bitmap, so the returned image
                // keeps neither the file nor the stream open; a GDI+ image read from a stream
                // needs that stream for its whole lifetime.
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FileStream input = File.OpenRead(imageFileName))
                    {
                        byte[] buffer = new byte[input.Length];
                        input.Read(buffer, 0, (int)input.Length);
                        ms.Write(buffer, 0, (int)input.Length);
                    }
                    using (Image streamImage = Image.FromStream(ms))
                    {
                        fromFile = new Bitmap(streamImage);
                    }
                }
                return fromFile;
            }
            else
            {
                if (!laxFileNameOrDirectory.ToLower().EndsWith(".lxg"))
                {
                    // ExtractFile returns empty on any failure. LoadImage then returns null, and
                    // resolving and deleting the directory of an empty path fails and is ignored.
                    imageFileName = ExtractFile(laxFileNameOrDirectory, info.ImageFile, CreateTempDirectory());
                    Image image = LoadImage(imageFileName);
                    try
                    {
                        Directory.Delete(Path.GetDirectoryName(imageFileName), true);
                    }
                    catch { }
                    return image;
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the same in-memory copy as GetPackageIcon. Empty or missing names give null, while
        /// errors from decoding the image propagate.
        /// </summary>
        private static Image LoadImage(string imageFileName)
        {
            if (!String.IsNullOrEmpty(imageFileName) && File.Exists(imageFileName))
            {
                Image fromFile;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (FileStream input = File.OpenRead(imageFileName))
                    {
                        byte[] buffer = new byte[input.Length];
                        input.Read(buffer, 0, (int)input.Length);
                        ms.Write(buffer, 0, (int)input.Length);
                    }
                    using (Image streamImage = Image.FromStream(ms))
                    {
                        fromFile = new Bitmap(streamImage);
                    }
                }
                return fromFile;
            }
            return null;
        }

        private static bool IsInsideFolder(string basePath, string path)
        {
            // Both paths are made absolute with ".." resolved and end in exactly one separator, so
            // equal paths match and sibling prefixes do not. With base "C:\Ext" ("C:\Ext\"),
            // "C:\Ext\..\Win" becomes "C:\Win\" and "C:\ExtOther" becomes "C:\ExtOther\", and both
            // are rejected. The comparison ignores case, and an empty argument resolves to the
            // current directory.
            string baseFull = Path.GetFullPath(String.IsNullOrEmpty(basePath) ? "." : basePath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(String.IsNullOrEmpty(path) ? "." : path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Rejects packages whose manifest paths would leave their roots. The target must stay
        /// under installationBasePath and the data folder under dataBasePath. Image, Meldano and
        /// special-folder names must stay under the target, and installation hints under
        /// targetHelpFolder. Empty entries are skipped; DoInstall calls this before anything is
        /// written.
        /// </summary>
        private bool HasPackagePathsInsideFolders(PackageInfo packageInfo)
        {
            string installationTarget = Path.Combine(installationBasePath, packageInfo.ExtensionTarget);
            if (!IsInsideFolder(installationBasePath, installationTarget)) { return false; }
            if (!String.IsNullOrEmpty(packageInfo.ExtensionDataFolder) && !IsInsideFolder(dataBasePath, Path.Combine(dataBasePath, packageInfo.ExtensionDataFolder))) { return false; }
            foreach (string fileName in new[] { packageInfo.ImageFile, packageInfo.MeldanoFile32, packageInfo.MeldanoFile64 })
            {
                if (!String.IsNullOrEmpty(fileName) && !IsInsideFolder(installationTarget, Path.Combine(installationTarget, fileName))) { return false; }
            }
            foreach (PackageInfo.SpecialFolder specialFolder in packageInfo.SpecialFolders)
            {
                if (!String.IsNullOrEmpty(specialFolder.FolderName) && !IsInsideFolder(installationTarget, Path.Combine(installationTarget, specialFolder.FolderName))) { return false; }
                if (!String.IsNullOrEmpty(specialFolder.InstallationHint) && !IsInsideFolder(targetHelpFolder, Path.Combine(targetHelpFolder, specialFolder.InstallationHint))) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Builds the .lxg path for DoDeinstall and returns empty if that file does not exist.
        /// Without a target, a directory "C:\Ext\Foo" gives "C:\Ext\Foo\Foo.lxg" and any other path
        /// gives a sibling "&lt;name&gt;.lxg". With a target, ".lxg" is appended unless it is
        /// already present (checked case-insensitively), so "Foo" gives "&lt;dir&gt;\Foo.lxg".
        /// </summary>
        private static string GetLxgFileName(string directoryName, string extensionTarget)
        {

            string fileName;
            if (String.IsNullOrEmpty(extensionTarget))
            {
                if (Directory.Exists(directoryName))
                {
                    fileName = Path.Combine(directoryName, Path.GetFileName(directoryName) + ".lxg");
                }
                else
                {
                    fileName = Path.Combine(Path.GetDirectoryName(directoryName), Path.GetFileName(directoryName) + ".lxg");
                }
            }
            else
            {
                if (extensionTarget.ToLower().EndsWith(".lxg"))
                {
                    fileName = Path.Combine(directoryName, extensionTarget);
                }
                else
                {
                    fileName = Path.Combine(directoryName, extensionTarget + ".lxg");
                }
            }

            if (File.Exists(fileName))
            {
                return fileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Counts, over every .lxg in the folder that reports IsInstalled, how many logs list each
        /// path; two packages that both log "C:\Ext\shared.dll" give it 2. DeleteFiles lowers these
        /// counts and deletes a file only at 0. A single PackageInfo instance is reloaded for each
        /// .lxg.
        /// </summary>
        private Dictionary<string, int> GetFileReferences(string directoryName)
        {
            Dictionary<string, int> fileReferenceCount = new Dictionary<string, int>();
            string[] lxgFiles = Directory.GetFiles(directoryName, "*.lxg");
            PackageInfo info = new PackageInfo();
            foreach (string lxgFileName in lxgFiles)
            {
                info.Load(lxgFileName);
                if (info.IsInstalled)
                {
                    foreach (string fileName in info.InstallationLog.FileNames)
                    {
                        if (!fileReferenceCount.ContainsKey(fileName))
                        {
                            fileReferenceCount.Add(fileName, 1);
                        }
                        else
                        {
                            fileReferenceCount[fileName] = fileReferenceCount[fileName] + 1;
                        }
                    }
                }
            }
            return fileReferenceCount;
        }

        /// <summary>
        /// Reads the whole file, turns Environment.NewLine into "\n" and splits on "\n". Read
        /// errors give an empty list, and a trailing newline yields a final empty element, so
        /// "a\r\nb\r\n" on Windows gives "a", "b", "".
        /// </summary>
        private List<string> ReadLines(string fileName)
        {
            List<string> lines = new List<string>();
            try
            {
                string text;
                using (System.IO.TextReader reader = System.IO.File.OpenText(fileName))
                {
                    text = reader.ReadToEnd();
                    reader.Close();
                }
                if (!String.IsNullOrEmpty(text))
                {
                    lines.AddRange(text.Replace(Environment.NewLine, "\n").Split('\n'));
                }
            }
            catch { }
            return lines;
        }

        /// <summary>
        /// The unique empty file from GetTempFileName is deleted and its name becomes a new empty
        /// directory; the caller is responsible for deleting it.
        /// </summary>
        private static string CreateTempDirectory()
        {
            string path = Path.GetTempFileName();
            File.Delete(path);
            Directory.CreateDirectory(path);
            return path;
        }

        private static string ExtractFile(string zipFileName, string selectionCriteria, string targetDirectory)
        {
            return ExtractFile(zipFileName, string.Empty, selectionCriteria, targetDirectory);
        }

        /// <summary>
        /// Extracts the single entry named by selectionCriteria into targetDirectory and returns
        /// "&lt;targetDirectory&gt;\&lt;entry&gt;". It returns empty when the file is missing, is
        /// not a zip, lacks the entry, or any step throws.
        /// </summary>
        private static string ExtractFile(string zipFileName, string password, string selectionCriteria, string targetDirectory)
        {
            if (!File.Exists(zipFileName))
            {
                return string.Empty;
            }
            try
            {
                if (Ionic.Zip.ZipFile.IsZipFile(zipFileName))
                {
                    using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zipFileName))
                    {
                        if (!String.IsNullOrEmpty(password)) { zip.Password = password; }
                        if (zip.ContainsEntry(selectionCriteria))
                        {
                            // The handler resets the attributes of the written file so the
                            // temporary copy can be deleted later.
                            zip.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(zip_ExtractSelectedEntryProgress);
                            zip.ExtractSelectedEntries(selectionCriteria, String.Empty, targetDirectory);
                            zip.ExtractProgress -= new EventHandler<ExtractProgressEventArgs>(zip_ExtractSelectedEntryProgress);
                            return Path.Combine(targetDirectory, selectionCriteria);
                        }
                    }
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// After each entry is written, its attributes are replaced by Archive alone, which clears
        /// any read-only flag carried over from the archive.
        /// </summary>
        private static void zip_ExtractSelectedEntryProgress(object sender, ExtractProgressEventArgs e)
        {
            if (e.CurrentEntry == null) return;
            if (e.EventType == ZipProgressEventType.Extracting_AfterExtractEntry)
            {
                File.SetAttributes(Path.Combine(e.ExtractLocation, e.CurrentEntry.FileName), FileAttributes.Archive);
            }
        }

        #region Install

        /// <summary>
        /// Uses FileUnexpectedHandling.Exception, so an existing addon folder holding unlisted
        /// files makes the install fail unless overwriteInstallation is set.
        /// </summary>
        public void DoInstall(string laxFileName, bool overwriteInstallation, bool overwriteData)
        {
            DoInstall(laxFileName, overwriteInstallation, overwriteData, FileUnexpectedHandling.Exception);
        }

        /// <summary>
        /// The order matters. The package is read and its paths checked before anything is written.
        /// installationLog, imageFile and specialFolders are set before extraction because
        /// ZipExtractProgress and DoMoveSpecialFolderFiles read them. The app or addon step sets
        /// installationFolder, which the Meldano step and the .lxg path then use.
        /// </summary>
        public void DoInstall(string laxFileName, bool overwriteInstallation, bool overwriteData, FileUnexpectedHandling fileUnexpectedHandling)
        {

            
            RaiseProgressEvent(0, ProgressArgs.StateType.Started);
            PackageInfo packageInfo = GetPackageInfo(laxFileName, password);
            if (!packageInfo.IsValid || !HasPackagePathsInsideFolders(packageInfo))
            {
                RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                throw new Exception(Strings.ErrorInvalidPackage);
            }
            // The log's installation directory is the base plus the directory part of
            // ExtensionTarget: "Foo" gives the base itself and "Vendor\Foo" gives "<base>\Vendor".
            // A data folder is recorded only for non-app packages that declare one.
            installationLog = new PackageInfo.InstallationLogType(Path.Combine(installationBasePath, Path.GetDirectoryName(packageInfo.ExtensionTarget)), packageInfo.Type != PackageInfo.ExtensionType.App && !String.IsNullOrEmpty(packageInfo.ExtensionDataFolder) ? Path.Combine(dataBasePath, packageInfo.ExtensionDataFolder) : String.Empty);
            imageFile = packageInfo.ImageFile;
            specialFolders = packageInfo.SpecialFolders;
            if (!String.IsNullOrEmpty(packageInfo.ImageFile))
            {
                // The icon is read from the archive into packageInfo.Image before installation
                // starts; failures removing its temp folder are ignored.
                string fileName = ExtractFile(laxFileName, password, packageInfo.ImageFile, CreateTempDirectory());
                Image image = LoadImage(fileName);
                try
                {
                    Directory.Delete(Path.GetDirectoryName(fileName), true);
                }
                catch { }
                packageInfo.Image = image;
            }
            if (packageInfo.Type == PackageInfo.ExtensionType.App)
            {
                // DoClearDataFolder in the manifest forces the data folder to be replaced even
                // when the caller passed false.
                DoInstallApp(laxFileName, packageInfo, overwriteInstallation, overwriteData || packageInfo.DoClearDataFolder);
            }
            else
            {
                DoInstallAddon(laxFileName, packageInfo, overwriteInstallation, overwriteData || packageInfo.DoClearDataFolder, fileUnexpectedHandling);
            }

            // EMS-6222
            // Copy the file over the IQ instrument list if exists and the old one has been deleted.
            // Remove old file from Installation Log, as the MELDANO file originally was added to that.
            InstallMeldanoFile(packageInfo);

            // EMS-8240
            string lxgFileName = Path.Combine(installationFolder, packageInfo.ExtensionTarget + ".lxg");
            // The .lxg of an earlier install was left hidden, so its attributes are reset to let
            // Save overwrite it.
            if (File.Exists(lxgFileName))
            {
                File.SetAttributes(lxgFileName, FileAttributes.Normal);
            }

            if (installationLog != null)
            {
                // A copy of the list is walked because RemoveLog changes it. Entries whose files
                // were moved or deleted after extraction, such as relocated special-folder or
                // Meldano files, are dropped, so the log lists only paths that exist.
                foreach (string fileName in installationLog?.FileNames.ToArray())
                {
                    if (!File.Exists(fileName) && !Directory.Exists(fileName))
                    {
                        RemoveLog(fileName);
                    }
                }
            }

            // The log is stored in the .lxg, which is then hidden; DoDeinstall later reads this
            // file to know what to delete.
            packageInfo.InstallationLog = installationLog;
            packageInfo.Save(lxgFileName);
            File.SetAttributes(lxgFileName, FileAttributes.Hidden);

        }
        #region DoInstallAddon

        /// <summary>
        /// Installs into "&lt;base&gt;\&lt;ExtensionTarget&gt;". With overwriteInstallation an
        /// existing folder is hidden and renamed to a free backup name. Each later failure deletes
        /// the new folder, renames the backup back and unhides it, and the backup is deleted only
        /// after extraction and the special-folder move succeed. Without overwrite, existing files
        /// are handled according to fileUnexpectedHandling.
        /// </summary>
        private void DoInstallAddon(string laxFileName, PackageInfo packageInfo, bool overwriteInstallation, bool overwriteData, FileUnexpectedHandling fileUnexpectedHandling)
        {

            installationFolder = Path.Combine(installationBasePath, packageInfo.ExtensionTarget);
            if (!String.IsNullOrEmpty(packageInfo.ExtensionDataFolder))
            {
                dataFolder = Path.Combine(dataBasePath, packageInfo.ExtensionDataFolder);
            }
            else
            {
                dataFolder = String.Empty;
            }

            string tempDir = string.Empty;

            if (Directory.Exists(installationFolder))
            {
                if (overwriteInstallation)
                {
                    try
                    {
                        // Hidden is set before the rename so the backup stays hidden while it
                        // exists; the rollback paths toggle the flag off again with XOR.
                        File.SetAttributes(installationFolder, File.GetAttributes(installationFolder) | FileAttributes.Hidden);
                    }
                    catch (Exception ex)
                    {
                        RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                        throw ex;
                    }
                    try
                    {
                        // A free backup name is chosen, e.g. "C:\Ext\Foo" becomes "C:\Ext\Foo_1",
                        // or "C:\Ext\Foo_2" if that exists.
                        tempDir = GetNotExistingDirectoryName(installationFolder);
                        Directory.Move(installationFolder, tempDir);
                    }
                    catch (Exception ex)
                    {
                        File.SetAttributes(installationFolder, File.GetAttributes(installationFolder) ^ FileAttributes.Hidden);
                        RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                        throw ex;
                    }
                }
                else
                {
                    if (fileUnexpectedHandling != FileUnexpectedHandling.Ignore)
                    {
                        // ToBeIgnored file names are relative to the target folder, and ignored
                        // subfolders contribute all their files recursively.
                        string[] existentFileNames = Directory.GetFiles(installationFolder, "*.*", SearchOption.AllDirectories);
                        if (existentFileNames.Length > 0)
                        {
                            List<string> ignoredFileNames = new List<string>();
                            foreach (string fileName in packageInfo.ToBeIgnored.FileNames)
                            {
                                ignoredFileNames.Add(Path.Combine(installationFolder, fileName));
                            }
                            string subfolderName;
                            foreach (string subfolderRelativeName in packageInfo.ToBeIgnored.SubfolderNames)
                            {
                                subfolderName = Path.Combine(installationFolder, subfolderRelativeName);
                                if (Directory.Exists(subfolderName))
                                {
                                    // add files of subfolders too
                                    ignoredFileNames.AddRange(Directory.GetFiles(subfolderName, "*.*", SearchOption.AllDirectories));
                                }
                            }

                            // Matching uses exact path strings as Directory.GetFiles returns them,
                            // so ignored names must combine into that same form. In Exception mode
                            // the first unlisted file decides the outcome.
                            foreach (string fileName in existentFileNames)
                            {
                                if (ignoredFileNames.Contains(fileName)) { continue; }    // No conflict... that's fine

                                if (fileUnexpectedHandling == FileUnexpectedHandling.Exception)
                                {
                                    RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                                    throw new Exception(Strings.ErrorTargetDirectoryAlreadyExistsAndIsNotEmpty);
                                }

                                if (fileUnexpectedHandling == FileUnexpectedHandling.Delete)
                                {
                                    if (IsReadOnlyFile(fileName))
                                    {
                                        try
                                        {
                                            File.SetAttributes(fileName, FileAttributes.Normal);
                                        }
                                        catch
                                        {
                                            continue;
                                        }
                                    }
                                    try
                                    {
                                        File.Delete(fileName);
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                }
            }
            // After an overwrite the old folder has been renamed away, so a fresh one is created
            // here; otherwise an existing folder is reused.
            if (!Directory.Exists(installationFolder))
            {
                try
                {
                    Directory.CreateDirectory(installationFolder);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // The data folder is created when it is missing, or replaced by an empty one when
            // overwriteData is set; otherwise existing data is kept.
            if (!String.IsNullOrEmpty(dataFolder))
            {
                if (!Directory.Exists(dataFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(dataFolder);
                    }
                    catch (Exception ex)
                    {
                        // For rollback, the new installation folder is removed and any backup
                        // restored and unhidden before the error is rethrown.
                        Directory.Delete(installationFolder, true);
                        if (!String.IsNullOrEmpty(tempDir))
                        {
                            Directory.Move(tempDir, installationFolder);
                            File.SetAttributes(installationFolder, File.GetAttributes(installationFolder) ^ FileAttributes.Hidden);
                        }
                        RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                        throw ex;
                    }
                }
                else
                {

                    if (overwriteData)
                    {
                        try
                        {
                            CreateOrReplaceDirectory(dataFolder);
                        }
                        catch (Exception ex)
                        {
                            Directory.Delete(installationFolder, true);
                            if (!String.IsNullOrEmpty(tempDir))
                            {
                                Directory.Move(tempDir, installationFolder);
                                File.SetAttributes(installationFolder, File.GetAttributes(installationFolder) ^ FileAttributes.Hidden);
                            }
                            RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                            throw ex;
                        }
                    }
                }
            }

            // A package that is not a zip skips extraction and the special-folder move but still
            // runs post-installation commands.
            if (ZipFile.IsZipFile(laxFileName))
            {
                using (ZipFile zip = ZipFile.Read(laxFileName))
                {
                    if (!String.IsNullOrEmpty(password)) { zip.Password = password; }
                    // ZipExtractProgress logs each extracted file and reports progress. In the
                    // InvokeExtractProgressEvent mode it also decides how each existing file is
                    // overwritten.
                    zip.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(ZipExtractProgress);
                    try
                    {
                        // EXTRACT EVERYTHING, THE PROGRESS HANDLER DECIDES ON EXISTING FILES
                        if (fileUnexpectedHandling != FileUnexpectedHandling.Exception)
                        {
                            zip.ExtractAll(installationFolder, ExtractExistingFileAction.InvokeExtractProgressEvent);
                        }
                        // EXTRACT ALL FILES
                        else
                        {
                            zip.ExtractAll(installationFolder);

                        }

                    }
                    catch (Exception ex)
                    {
                        // When a backup exists, the new folder is replaced by it.
                        // installationFolder is cleared before the error is rethrown.
                        if (!String.IsNullOrEmpty(tempDir))
                        {
                            Directory.Delete(installationFolder, true);
                            Directory.Move(tempDir, installationFolder);
                            File.SetAttributes(installationFolder, File.GetAttributes(installationFolder) ^ FileAttributes.Hidden);
                        }
                        installationFolder = String.Empty;
                        RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                        throw ex;
                    }
                }

                // Special folders arrive inside the installation folder during extraction, so they
                // can be relocated only afterwards.
                DoMoveSpecialFolderFiles(overwriteInstallation);
            }

            // Once files are in place the backup is deleted, and from here on no return to the
            // previous installation is possible.
            if (!string.IsNullOrEmpty(tempDir))
            {
                Directory.Delete(tempDir, true);
                tempDir = string.Empty;
            }

            // Commands run once files are in place. On failure installationFolder is cleared,
            // Failed is raised and the command's message is thrown; on success Finished is raised
            // with 100.
            List<PackageInfo.ProcessStartInfoEnvelope> processStartInfoEnvelopes = packageInfo.PostInstallationCommands;
            string errorMessage;
            if (!RunCommands(processStartInfoEnvelopes, out errorMessage))
            {
                installationFolder = String.Empty;
                RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
            }
            else  RaiseProgressEvent(100, ProgressArgs.StateType.Finished);
        }

        /// <summary>
        /// Each special folder extracted under installationFolder gets a target under
        /// targetHelpFolder. Help folders go to the help folder or "&lt;help&gt;\&lt;hint&gt;".
        /// HelpMergedProjects folders go to the merged-projects folder with "\en\" replaced by
        /// "\&lt;hint&gt;\", so "D:\Help\en\mergedProjects" with hint "de" becomes
        /// "D:\Help\de\mergedProjects". Other types, or a missing help folder, get no target and
        /// are deleted. Moved paths replace the old ones in the log.
        /// </summary>
        private void DoMoveSpecialFolderFiles(bool doOverwrite)
        {
            if (!specialFolders.Any()) return;
            foreach (PackageInfo.SpecialFolder specialFolder in specialFolders)
            {
                string specialFolderName = specialFolder.FolderName;
                string sourceDirectory = System.IO.Path.Combine(installationFolder, specialFolderName);
                if (!Directory.Exists(sourceDirectory)) { continue; }
                string targetDirectory = String.IsNullOrEmpty(targetHelpFolder)
                    ? String.Empty
                    : specialFolder.FolderType == PackageInfo.SpecialFolder.SpecialFolderType.Help
                        ? String.IsNullOrEmpty(specialFolder.InstallationHint)
                            ? targetHelpFolder
                            : Path.Combine(targetHelpFolder, specialFolder.InstallationHint)
                        : specialFolder.FolderType == PackageInfo.SpecialFolder.SpecialFolderType.HelpMergedProjects
                            ? targetHelpMergedProjectsFolder.Replace(@"\en\", @"\" + specialFolder.InstallationHint + @"\")
                            : String.Empty;

                if (String.IsNullOrEmpty(targetDirectory))
                {
                    // No target known: drop the special folder
                    try
                    {
                        // Only top-level files get their attributes cleared before the recursive
                        // delete. The folder's own log entry is removed, and all errors are
                        // ignored.
                        String[] files = Directory.GetFiles(sourceDirectory);
                        foreach (String file in files)
                        {
                            File.SetAttributes(file, FileAttributes.Normal);
                        }
                        File.SetAttributes(sourceDirectory, FileAttributes.Normal);
                        Directory.Delete(sourceDirectory, true);
                        RemoveLog(sourceDirectory);
                    }
                    catch { }
                }
                else
                {
                    Directory.CreateDirectory(targetDirectory);
                    string[] filesToBeMoved = Directory.GetFiles(sourceDirectory, "*.*", SearchOption.AllDirectories);
                    foreach (string fileName in filesToBeMoved)
                    {
                        File.SetAttributes(fileName, FileAttributes.Normal);

                        // The path relative to the source is joined to the target through
                        // PathCombineWithOverlap, so a relative path that begins with the target's
                        // last segments is not doubled.
                        string fileNameTarget = PathCombineWithOverlap(targetDirectory, fileName.Substring(sourceDirectory.Length).Trim('\\'));
                        string dirNameTarget = Path.GetDirectoryName(fileNameTarget);

                        Directory.CreateDirectory(dirNameTarget);
                        // Target directories are logged so deinstallation can remove them.
                        AddLog(dirNameTarget);

                        // An existing target file is replaced only when doOverwrite is true;
                        // otherwise the source stays behind and the existing target is not logged.
                        if (File.Exists(fileNameTarget))
                        {
                            if (doOverwrite)
                            {
                                File.Delete(fileNameTarget);
                                File.Move(fileName, fileNameTarget);
                                RemoveLog(fileName);
                            }
                        }
                        else
                        {
                            File.Move(fileName, fileNameTarget);
                            RemoveLog(fileName);
                        }

                        // The target is logged only if the move happened, that is, when the source
                        // no longer exists.
                        if (!File.Exists(fileName))
                        {
                            AddLog(fileNameTarget);
                        }
                    }

                    // MOVE DIRECTORIES TOO
                    string[] directoriesToBeMoved = Directory.GetDirectories(sourceDirectory, "*.*", SearchOption.AllDirectories);
                    // Every subdirectory is recreated at the target and logged, whether or not it
                    // existed before.
                    foreach (string directoryName in directoriesToBeMoved)
                    {

                        string directoryNameTarget = PathCombineWithOverlap(targetDirectory, directoryName.Substring(sourceDirectory.Length).Trim('\\'));

                        if (Directory.Exists(directoryNameTarget))
                        {
                            // empty directories will not be added to the installation log
                            // Thus the directory will not be deleted during deinstall
                            AddLog(directoryNameTarget);
                        }
                        else
                        {
                            Directory.CreateDirectory(directoryNameTarget);
                            AddLog(directoryNameTarget);
                        }
                    }

                    // AT LAST REMOVE THE COMPLETE SPECIAL DIRECTORY
                    File.SetAttributes(sourceDirectory, FileAttributes.Normal);
                    // Deleting the whole source tree also removes any files that were not moved
                    // because a target existed and overwrite was off.
                    Directory.Delete(sourceDirectory, true);
                    RemoveLog(sourceDirectory);

                    // REMOVE PARENT DIRECTORIES THAT ARE LEFT EMPTY
                    int separatorIndex = sourceDirectory.LastIndexOf('\\');
                    // Walks upward from the special folder's parent, deleting each now-empty
                    // directory and its log entry. It stops at the first non-empty directory or at
                    // installationFolder. For example, source "C:\Ext\Foo\docs\help" may remove
                    // "C:\Ext\Foo\docs" and then stops at "C:\Ext\Foo".
                    string parentDirectory = separatorIndex >= 0 ? sourceDirectory.Substring(0, separatorIndex) : string.Empty;
                    while (!String.IsNullOrEmpty(parentDirectory) && Directory.Exists(parentDirectory))
                    {
                        if (parentDirectory == installationFolder)
                        {
                            break;
                        }
                        string[] entries = Directory.GetFileSystemEntries(parentDirectory, "*.*", SearchOption.TopDirectoryOnly);
                        if (!entries.Any())
                        {
                            File.SetAttributes(parentDirectory, FileAttributes.Normal);
                            Directory.Delete(parentDirectory, true);
                            RemoveLog(parentDirectory);
                        }
                        else
                        {
                            break;
                        }
                        separatorIndex = parentDirectory.LastIndexOf('\\');
                        parentDirectory = separatorIndex >= 0 ? parentDirectory.Substring(0, separatorIndex) : string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Joins two paths, merging the longest run of trailing base segments that equals the
        /// leading extra segments, ignoring case. For base "C:\Help\en\mergedProjects" and extra
        /// "mergedProjects\Foo\a.htm", overlaps of 3 and 2 fail and 1 matches, giving
        /// "C:\Help\en\mergedProjects\Foo\a.htm". With no overlap the paths are simply joined.
        /// </summary>
        private static string PathCombineWithOverlap(string basePath, string extraPath)
        {
            if (string.IsNullOrWhiteSpace(basePath))
            {
                return extraPath ?? String.Empty;
            }

            if (string.IsNullOrWhiteSpace(extraPath))
            {
                return basePath;
            }

            // Forward slashes become backslashes and empty segments are dropped before comparing,
            // so doubled separators do not affect the match.
            basePath = basePath.Replace('/', '\\');
            extraPath = extraPath.Replace('/', '\\');
            var basePathElements = basePath.Split(new[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            var extraPathElements = extraPath.Split(new[] { "\\" }, StringSplitOptions.RemoveEmptyEntries);
            var comparer = StringComparer.OrdinalIgnoreCase;
            var maxCommonPartSize = Math.Min(basePathElements.Length, extraPathElements.Length);
            int commonPartLength = 0;
            // The longest possible overlap is tried first, so the largest match wins.
            for (int i = maxCommonPartSize; i >= 1; --i)
            {
                bool isCommonPart = true;
                for (int t = 0; t < i; ++t)
                {
                    if (!comparer.Equals(basePathElements[basePathElements.Length - i + t], extraPathElements[t]))
                    {
                        isCommonPart = false;
                        break;
                    }
                }
                if (isCommonPart)
                {
                    commonPartLength = i;
                    break;
                }
            }

            var extraPathNonOverlapped = extraPathElements.Skip(commonPartLength);
            var resultElements = basePathElements.Concat(extraPathNonOverlapped);

            var result = resultElements.First();
            // A drive segment such as "C:" gets a backslash because Path.Combine("C:", "Help")
            // would give the drive-relative "C:Help".
            if (result.EndsWith(":"))
            {
                result = result + @"\";
            }

            foreach (string element in resultElements.Skip(1))
            {
                result = Path.Combine(result, element);
            }

            return result;
        }
        #endregion // DoInstallAddon

        #region DoInstallApp
        /// <summary>
        /// Installs an app by extracting straight into installationBasePath, where ExtensionTarget
        /// names the app file. With overwriteInstallation an existing file is moved to a temp name
        /// and moved back if extraction fails. Without it, Failed is raised and the install stops.
        /// </summary>
        private void DoInstallApp(string laxFileName, PackageInfo packageInfo, bool overwriteInstallation, bool overwriteData)
        {
            installationFolder = installationBasePath;
            dataFolder = String.Empty;

            string tempFilename = string.Empty;
            string appExecutableFileName = Path.Combine(installationFolder, packageInfo.ExtensionTarget);
            if (File.Exists(appExecutableFileName))
            {
                if (overwriteInstallation)
                {
                    // GetTempFileName creates an empty file, which is deleted to free the unique
                    // name for File.Move; the target's attributes are cleared before the move.
                    tempFilename = Path.GetTempFileName();
                    File.Delete(tempFilename);
                    File.SetAttributes(appExecutableFileName, FileAttributes.Normal);
                    File.Move(appExecutableFileName, tempFilename);
                }
                else
                {
                    RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                    throw new Exception(Strings.ErrorTargetAlreadyExists);
                }
            }

            if (!String.IsNullOrEmpty(dataFolder))
            {
                if (!Directory.Exists(dataFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(dataFolder);
                    }
                    catch (Exception ex)
                    {
                        if (!String.IsNullOrEmpty(tempFilename))
                        {
                            File.Move(tempFilename, appExecutableFileName);
                        }
                        installationFolder = String.Empty;
                        RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                        throw ex;
                    }
                }
                else
                {

                    if (overwriteData)
                    {
                        try
                        {
                            CreateOrReplaceDirectory(dataFolder);
                        }
                        catch (Exception ex)
                        {
                            if (!String.IsNullOrEmpty(tempFilename))
                            {
                                File.Move(tempFilename, appExecutableFileName);
                            }
                            installationFolder = String.Empty;
                            RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                            throw ex;
                        }
                    }
                }
            }
            // No overwrite mode is passed here, so the library's default action for existing files
            // applies; ZipExtractProgress still logs files and reports progress.
            if (ZipFile.IsZipFile(laxFileName))
            {
                using (ZipFile zip = ZipFile.Read(laxFileName))
                {
                    if (!String.IsNullOrEmpty(password)) { zip.Password = password; }
                    zip.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(ZipExtractProgress);
                    try
                    {
                        zip.ExtractAll(installationFolder);
                    }
                    catch (Exception ex)
                    {
                        if (!String.IsNullOrEmpty(tempFilename))
                        {
                            File.Move(tempFilename, appExecutableFileName);
                        }
                        installationFolder = String.Empty;
                        RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                        throw ex;
                    }
                }

                DoMoveSpecialFolderFiles(overwriteInstallation);
            }

            // Same command handling as the addon path: failure clears installationFolder and
            // raises Failed, and success raises Finished with 100.
            List<PackageInfo.ProcessStartInfoEnvelope> processStartInfoEnvelopes = packageInfo.PostInstallationCommands;
            string errorMessage;
            if (!RunCommands(processStartInfoEnvelopes, out errorMessage))
            {
                installationFolder = String.Empty;
                RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                if (!String.IsNullOrEmpty(errorMessage))
                {
                    throw new Exception(errorMessage);
                }
            }
            else RaiseProgressEvent(100, ProgressArgs.StateType.Finished);
        }
        #endregion

        #endregion // Install

        #region Deinstall

        /// <summary>
        /// The .lxg path comes from GetLxgFileName and is passed on even when it is empty.
        /// </summary>
        public void DoDeinstall(string installationFolder, string extensionTarget, bool deleteNonPackageFiles, bool denyIfMoved)
        {
            string lxgFileName = GetLxgFileName(installationFolder, extensionTarget);
            DoDeinstall(lxgFileName, deleteNonPackageFiles, denyIfMoved);
        }

        /// <summary>
        /// Pre-deinstallation commands run before any file is touched, so a command reporting an
        /// error or an abort stops the removal with Failed raised. Relative command names are
        /// resolved against the current installationFolder field.
        /// </summary>
        public void DoDeinstall(string lxgFileName, bool deleteNonPackageFiles, bool denyIfMoved)
        {
            RaiseProgressEvent(0, ProgressArgs.StateType.Started);
            PackageInfo packageInfo = GetPackageInfo(lxgFileName, password);
            if (!packageInfo.IsValid)
            {
                RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                throw new Exception(Strings.ErrorDirectoryDoesNotContainLAXPackage);
            }

            // run pre deinstallation commands
            string errorMessage;
            if (!RunCommands(packageInfo.PreDeinstallationCommands, out errorMessage))
            {
                RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                throw new Exception(errorMessage);
            }

            if (packageInfo.Type == PackageInfo.ExtensionType.App)
            {
                DoDeinstallApp(packageInfo, lxgFileName, denyIfMoved);
            }
            else
            {
                DoDeinstallAddon(packageInfo, lxgFileName, deleteNonPackageFiles, denyIfMoved);
            }
        }

        #region DoDeinstallAddon

        /// <summary>
        /// An addon's .lxg lives inside its folder, so a folder name that differs from
        /// ExtensionTarget (compared exactly and case-sensitively) means the folder was renamed or
        /// moved. With denyIfMoved this fails; otherwise logged paths are rewritten to the current
        /// folder. Emptied directories are removed with the files, and finally the folder itself if
        /// it is empty.
        /// </summary>
        private void DoDeinstallAddon(PackageInfo packageInfo, string logFileName, bool deleteNonPackageFiles, bool denyIfMoved)
        {

            string folderName = Path.GetDirectoryName(logFileName);
            bool doCorrectFileLocations = false;
            if (!packageInfo.ExtensionTarget.Equals(Path.GetFileName(folderName)))
            {
                // if the target folder has been renamed, the instllation log has not been updated
                // in this case the packageInfo does not know the updated folder name
                // therefore the installation log needs to be updated
                if (denyIfMoved)
                {
                    RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                    throw new Exception(Strings.ErrorPackageHasBeenMovedFromItsOriginalLocation);
                }
                // otherwise assume the current directory as new installation folder
                doCorrectFileLocations = true;
            }

            try
            {
                DeleteFiles(packageInfo, true, deleteNonPackageFiles, doCorrectFileLocations, false);
            }
            catch (Exception ex)
            {
                RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                throw ex;
            }
            if (IsDirectoryEmpty(folderName))
            {
                File.SetAttributes(folderName, FileAttributes.Normal);
                Directory.Delete(folderName);
            }
            // Finished is raised with progress 0.
            RaiseProgressEvent(0, ProgressArgs.StateType.Finished);
        }

        /// <summary>
        /// Clears read-only on every file below directoryName so a recursive Directory.Delete can
        /// succeed; per-file and enumeration errors are ignored.
        /// </summary>
        private static void RemoveAllReadOnlyFlags(string directoryName)
        {
            try
            {
                string[] allFiles = Directory.GetFiles(directoryName, "*.*", SearchOption.AllDirectories);
                for (int i = 0; i < allFiles.Length; i++)
                {
                    if (IsReadOnlyFile(allFiles[i]))
                    {
                        try
                        {
                            File.SetAttributes(allFiles[i], FileAttributes.Normal);
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs commands in order, each to completion. A FileName that exists relative to
        /// installationFolder is replaced by that full path and gets its folder as the default
        /// working directory; otherwise it is started as given. Starts and exit codes are written
        /// to installationLog when one exists. The first matching exit code marked Error or Aborted
        /// stops the run with false and a message.
        /// </summary>
        private bool RunCommands(List<PackageInfo.ProcessStartInfoEnvelope> commands, out string errorMessage)
        {
            errorMessage = String.Empty;
            foreach (PackageInfo.ProcessStartInfoEnvelope processStartInfoEnvelope in commands)
            {
                ProcessStartInfo processStartInfo = processStartInfoEnvelope.ProcessStartInfo;
                string executableName = Path.Combine(installationFolder, processStartInfo.FileName);
                if (File.Exists(executableName))
                {
                    processStartInfo.FileName = executableName;
                    if (string.IsNullOrEmpty(processStartInfo.WorkingDirectory))
                    {
                        processStartInfo.WorkingDirectory = Path.GetDirectoryName(executableName);
                    }
                }

                // The combined path is logged even when it does not exist and the original
                // FileName is started.
                installationLog?.LogEntries.Add($@"Starting {executableName} ...");
                Process process;
                try
                {
                    process = Process.Start(processStartInfo);
                }
                catch (Exception ex)
                {
                    installationLog?.LogEntries.Add(String.Format("Exception:{0}{1}", Environment.NewLine, ex.ToString()));
                    // Start failures are logged with the full exception text before being
                    // rethrown.
                    throw ex;
                }

                // Waits without a timeout, so a command that never ends blocks the install or
                // deinstall.
                process.WaitForExit();

                if (process.HasExited)
                {
                    string message = String.Format(@"{0} has exited with code {1}.", processStartInfo.FileName, process.ExitCode);
                    installationLog?.LogEntries.Add(message);
                    // When no exit codes are listed every code is accepted, and codes with neither
                    // result, or with no matching entry, let the run continue.
                    if (processStartInfoEnvelope.ExitCodes.Count > 0)
                    {
                        foreach (PackageInfo.ProcessExitCode exitCode in processStartInfoEnvelope.ExitCodes)
                        {
                            if (exitCode.Code == process.ExitCode)
                            {
                                switch (exitCode.Result)
                                {
                                    case PackageInfo.ProcessExitCode.ProcessExitCodeResult.Error:
                                        errorMessage = String.Format(Strings.CommandError, Path.GetFileName(executableName));
                                        return false;
                                    case PackageInfo.ProcessExitCode.ProcessExitCodeResult.Aborted:
                                        errorMessage = String.Format(Strings.CommandAborted, Path.GetFileName(executableName));
                                        return false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    string message = String.Format(@"Stopped waiting for {0} without exit.", processStartInfo.FileName);
                    installationLog?.LogEntries.Add(message);
                }
            }
            return true;
        }

        /// <summary>
        /// A missing directory counts as empty, so callers treat it like an empty one.
        /// </summary>
        private bool IsDirectoryEmpty(string directoryName)
        {
            if (Directory.Exists(directoryName))
            {
                string[] entries = Directory.GetFileSystemEntries(directoryName);
                if (entries == null || entries.Length == 0)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        #endregion // DoDeinstallAddon

        #region DoDeinstallApp
        // EMS-7945
        private void DoDeinstallApp(PackageInfo packageInfo, string logFileName, bool denyIfMoved)
        {
            string folderName = Path.GetDirectoryName(logFileName);
            bool doCorrectFileLocations = false;
            // An app counts as moved when the logged installation directory differs from the
            // .lxg's folder, ignoring case and trailing backslashes, so "C:\Apps\" matches
            // "c:\apps".
            if (packageInfo.IsInstalled && !String.Equals(packageInfo.InstallationLog.InstallationDirectory.TrimEnd('\\'), folderName.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
            {
                // if the target folder has been renamed, the instllation log has not been updated
                // in this case the packageInfo does not know the updated folder name
                // therefore the installation log needs to be updated
                if (denyIfMoved)
                {
                    RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                    throw new Exception(Strings.ErrorPackageHasBeenMovedFromItsOriginalLocation);
                }
                // otherwise assume the current directory as new installation folder
                doCorrectFileLocations = true;
            }

            try
            {
                // Only logged files are removed; directories and non-package files are left in
                // place.
                DeleteFiles(packageInfo, false, false, doCorrectFileLocations, false);
            }
            catch (Exception ex)
            {
                RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                throw ex;
            }
            RaiseProgressEvent(0, ProgressArgs.StateType.Finished);
        }
        #endregion // DoDeinstallApp

        /// <summary>
        /// Returns false for empty or missing names. Read-only files are made normal first, and
        /// delete errors propagate.
        /// </summary>
        private bool DeleteFile(string fileName)
        {
            if (!String.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                File.SetAttributes(fileName, FileAttributes.Normal);
                File.Delete(fileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deletes the logged files and the .lxg as one undoable step. Each unshared file is first
        /// moved into a temp folder, and emptied directories are removed and remembered. On any
        /// failure the directories are recreated and the files moved back before the error is
        /// rethrown; otherwise the moved copies are deleted. Entries are processed from last to
        /// first.
        /// </summary>
        private void DeleteFiles(PackageInfo packageInfo, bool deleteEmptyDirectories, bool deleteNonPackageFiles, bool doCorrectFileLocations, bool ignoreRefCount)
        {
            if (packageInfo.IsInstalled)
            {
                // This local shadows the field and holds the folder containing the .lxg, not the
                // field's install target.
                string installationFolder = Path.GetDirectoryName(packageInfo.FileName);
                Dictionary<string, string> movedFiles = new Dictionary<string, string>();
                List<string> movedDirectories = new List<string>();
                Exception caughtException = null;

                string tempDir = Path.GetTempFileName();
                File.Delete(tempDir);
                Directory.CreateDirectory(tempDir);

                string[] fileNames = packageInfo.InstallationLog.FileNames.ToArray();

                if (fileNames != null && fileNames.Length > 0)
                {
                    if (deleteNonPackageFiles)
                    {
                        try
                        {
                            // Processes started from logged files are killed first so their files
                            // can be removed; failures are ignored.
                            TerminateProcesses(fileNames, false);
                        }
                        catch { }

                        // Removes the whole folder holding the .lxg recursively, including files
                        // that are not listed in the log; nothing in this branch is rolled back.
                        Directory.Delete(installationFolder, true);
                        if (!String.IsNullOrEmpty(fileNames[1]))
                        {
                            if (Directory.Exists(fileNames[1]))
                            {
                                Directory.Delete(fileNames[1], true);
                            }
                        }
                    }
                    else
                    {
                        Dictionary<string, int> fileReferenceCount;
                        int fileReferences;
                        // For a moved install the old folder prefix is replaced, e.g. logged
                        // "C:\Ext\Foo\a.dll" with old "C:\Ext\Foo" and current "C:\Ext\Bar"
                        // becomes "C:\Ext\Bar\a.dll". Reference counts are then not used, so every
                        // file counts as unshared.
                        if (doCorrectFileLocations)
                        {
                            string oldInstallationFolder = packageInfo.InstallationLog.InstallationDirectory;
                            for (int i = 0; i < fileNames.Length; i++)
                            {
                                fileNames[i] = fileNames[i].Replace(oldInstallationFolder, installationFolder);
                            }
                        }
                        if (doCorrectFileLocations)
                        {
                            fileReferenceCount = new Dictionary<string, int>();
                        }
                        else
                        {
                            fileReferenceCount = GetFileReferences(installationFolder);
                        }
                        fileReferences = 0;
                        // The full path plus a separator, e.g. "C:\Ext\Foo\". Files under it keep
                        // their relative layout in the temp folder, while others get a fresh temp
                        // name.
                        string installationFolderLower = Path.GetFullPath(installationFolder) + Path.DirectorySeparatorChar;
                        try
                        {
                            TerminateProcesses(fileNames, false);
                        }
                        catch { }

                        for (int i = fileNames.Length - 1; i > -1; i--) // first undo said files then folders
                        {

                            // Progress is i/Length while i counts down, so for 4 entries it
                            // reports 75, 50, 25 and 0.
                            RaiseProgressEvent((int)(100 * ((decimal)i / (decimal)fileNames.Length)), ProgressArgs.StateType.Running);

                            // EMS-6992
                            // Bug Fix
                            // fileReferenceCount has fileNames[i] as key...must use as index, not fileRefs (==0)
                            if (string.IsNullOrEmpty(fileNames[i]))
                                continue;

                            // A shared file has its count lowered and is deleted only when this
                            // brings the count to 0; a count of 2 becomes 1 and the file stays.
                            // Paths missing from the map count as 0.
                            if (fileReferenceCount.ContainsKey(fileNames[i]))
                            {
                                fileReferences = fileReferenceCount[fileNames[i]];
                                fileReferences--;
                                fileReferenceCount[fileNames[i]] = fileReferences;
                            }
                            else
                            {
                                fileReferences = 0;
                            }
                            if (fileReferences == 0)
                            {
                                // For a directory entry the entry itself is checked for emptiness,
                                // and for a file its parent is checked after the file has been
                                // moved away.
                                string directoryName = Directory.Exists(fileNames[i]) ? fileNames[i] : Path.GetDirectoryName(fileNames[i]);
                                if (File.Exists(fileNames[i]))
                                {
                                    try
                                    {
                                        File.SetAttributes(fileNames[i], FileAttributes.Normal);
                                        string tempFileName;
                                        if (fileNames[i].Contains(installationFolderLower))
                                        {
                                            tempFileName = Path.Combine(tempDir, fileNames[i].Replace(installationFolderLower, ""));
                                        }
                                        else
                                        {
                                            // GetTempFileName creates an empty file, which is
                                            // deleted to free its unique name for File.Move.
                                            tempFileName = Path.GetTempFileName();
                                            File.Delete(tempFileName);
                                        }
                                        Directory.CreateDirectory(Path.GetDirectoryName(tempFileName));
                                        File.SetAttributes(fileNames[i], FileAttributes.Normal);
                                        File.Move(fileNames[i], tempFileName);
                                        // The key is the temp copy and the value the original
                                        // path, used to move the file back on rollback.
                                        movedFiles.Add(tempFileName, fileNames[i]);
                                    }
                                    catch (Exception ex)
                                    {
                                        caughtException = ex;
                                        break;
                                    }
                                }
                                if (deleteEmptyDirectories && Directory.Exists(directoryName) && IsDirectoryEmpty(directoryName))
                                {
                                    try
                                    {
                                        File.SetAttributes(directoryName, FileAttributes.Normal);
                                        Directory.Delete(directoryName);
                                        movedDirectories.Add(directoryName);
                                    }
                                    catch (Exception ex)
                                    {
                                        caughtException = ex;
                                        break;
                                    }
                                }
                            }
                        }
                        // The .lxg is deleted only after every file succeeded, and a failure
                        // deleting it also triggers the rollback.
                        if (caughtException == null)
                        {
                            try
                            {
                                File.SetAttributes(packageInfo.FileName, FileAttributes.Normal);
                                File.Delete(packageInfo.FileName);
                            }
                            catch (Exception ex)
                            {
                                caughtException = ex;
                            }
                        }
                    }
                }
                if (caughtException != null)
                {
                    // Directories are recreated in reverse order of deletion so parents exist
                    // before their children; the files are moved back afterwards.
                    for (int i = movedDirectories.Count - 1; i > -1; i--)
                    {
                        Directory.CreateDirectory(movedDirectories[i]);
                    }
                    foreach (string tempFilename in movedFiles.Keys)
                    {
                        File.Move(tempFilename, movedFiles[tempFilename]);
                    }
                }
                else
                {
                    foreach (string fileName in movedFiles.Keys)
                    {
                        DeleteFile(fileName);
                    }
                }

                // The temp folder is removed in every outcome before the stored exception is
                // rethrown.
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir, true);
                    tempDir = String.Empty;
                }
                if (caughtException != null)
                {
                    throw caughtException;
                }
            }
        }

        /// <summary>
        /// Returns running processes whose main module path equals an entry in fileNames, by exact
        /// case-sensitive string match. Processes whose MainModule cannot be read, such as
        /// protected processes, are skipped. An error while listing processes returns whatever was
        /// collected so far.
        /// </summary>
        public static List<Process> GetRunningExecutables(List<string> fileNames)
        {
            List<Process> processes = new List<Process>();

            try
            {
                string exePath;
                Process[] localAll = Process.GetProcesses();
                if (localAll.Length > 0)
                {
                    foreach (Process localProcess in localAll)
                    {
                        try
                        {
                            if (localProcess.MainModule != null) { exePath = localProcess.MainModule.FileName; }
                            else { continue; }
                        }
                        catch { continue; }
                        if (fileNames.Contains(exePath)) { processes.Add(localProcess); }
                    }
                }
            }
            catch { }

            return processes;
        }

        public static Exception TerminateProcesses(string[] fileNames, bool stopOnError)
        {
            List<Process> localProcesses = GetRunningExecutables(new List<string>(fileNames));
            return TerminateProcesses(localProcesses, stopOnError);
        }

        /// <summary>
        /// Kills each process. With stopOnError the first failure ends the loop and is returned
        /// wrapped with the process name; otherwise failures are ignored and null is returned.
        /// </summary>
        public static Exception TerminateProcesses(List<Process> processes, bool stopOnError)
        {
            Exception exception = null;
            foreach (Process process in processes)
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    if (stopOnError)
                    {
                        exception = new Exception(String.Format("Failed to terminate process \"{0}\"", process.ProcessName), ex);
                        break;
                    }
                }
            }
            return exception;
        }

        /// <summary>
        /// Kills every process whose main module path equals exeName exactly; all errors are
        /// ignored.
        /// </summary>
        private static void KillProcess(string exeName)
        {
            try
            {
                Process[] localAll = Process.GetProcesses();
                if (localAll.Length > 0)
                {
                    string exePath;
                    foreach (Process localProcess in localAll)
                    {
                        try
                        {
                            if (localProcess.MainModule != null) { exePath = localProcess.MainModule.FileName; }
                            else { continue; }
                        }
                        catch { continue; }
                        if (exePath == exeName)
                        {
                            try
                            {
                                localProcess.Kill();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch { }
        }

        private void InstallMeldanoFile(PackageInfo packageInfo)
        {
            string productsPath = string.Empty;
            if (!String.IsNullOrEmpty(meldanoProductsPath) && Directory.Exists(meldanoProductsPath))
            {
                productsPath = Path.Combine(meldanoProductsPath, packageInfo.ExtensionTarget);
            }
            string meldanoFileName32 = string.Empty;
            string meldanoFileName64 = string.Empty;
            if (!String.IsNullOrEmpty(packageInfo.MeldanoFile32))
            {
                meldanoFileName32 = Path.Combine(installationFolder, packageInfo.MeldanoFile32);
            }
            if (!String.IsNullOrEmpty(packageInfo.MeldanoFile64))
            {
                meldanoFileName64 = Path.Combine(installationFolder, packageInfo.MeldanoFile64);
            }

            if (OSHelper.Is64BitOperatingSystem())
            {
                if (!String.IsNullOrEmpty(productsPath) && !String.IsNullOrEmpty(meldanoFileName64) && File.Exists(meldanoFileName64))
                {
                    if (!Directory.Exists(productsPath))
                    {
                        Directory.CreateDirectory(productsPath);
                    }
                    string fileName = Path.Combine(productsPath, packageInfo.MeldanoFile64);
                    DeleteFile(fileName);
                    File.Move(meldanoFileName64, fileName);
                    AddLog(fileName);
                }
                else
                {
                    DeleteFile(meldanoFileName64);
                }
                DeleteFile(meldanoFileName32);
            }
            else
            {
                if (!String.IsNullOrEmpty(productsPath) && !String.IsNullOrEmpty(meldanoFileName32) && File.Exists(meldanoFileName32))
                {
                    if (!Directory.Exists(productsPath))
                    {
                        Directory.CreateDirectory(productsPath);
                    }
                    string fileName = Path.Combine(productsPath, packageInfo.MeldanoFile32);
                    DeleteFile(fileName);
                    File.Move(meldanoFileName32, fileName);
                    AddLog(fileName);
                }
                else
                {
                    DeleteFile(meldanoFileName32);
                }
                DeleteFile(meldanoFileName64);
            }
        }
        #endregion

        #endregion // Public Functions

        #region Private Functions

        /// <summary>
        /// Called by the zip library for each extraction event while DoInstallAddon or DoInstallApp
        /// extracts. After each entry, the manifest and the icon file are deleted again and not
        /// logged. Every other file is made normal, logged, and progress is reported, e.g. 3 of 12
        /// entries gives 25.
        /// </summary>
        private void ZipExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            if (e.CurrentEntry == null) return;
            if (e.EventType == ZipProgressEventType.Extracting_AfterExtractEntry)
            {
                // Zip entry names use '/', so they are converted before being joined to the
                // installation folder.
                string fileName = Path.Combine(installationFolder, e.CurrentEntry.FileName.Replace('/', '\\'));
                if (e.CurrentEntry.FileName.Equals("Install.xml") || Path.GetFileName(e.CurrentEntry.FileName).Equals(imageFile))
                {
                    if (File.Exists(fileName))
                    {
                        try
                        {
                            File.SetAttributes(fileName, FileAttributes.Normal);
                            File.Delete(fileName);
                        }
                        catch { }
                    }
                }
                else
                {
                    File.SetAttributes(fileName, FileAttributes.Normal);
                    AddLog(fileName);
                    RaiseProgressEvent((int)(100 * ((decimal)e.EntriesExtracted / (decimal)e.EntriesTotal)), ProgressArgs.StateType.Running);
                }
            }
            else
            {
                // Raised only when extraction uses InvokeExtractProgressEvent. Read-only is
                // cleared and the entry overwrites the file; if that fails the entry is set to
                // Throw, which aborts extraction into the caller's rollback.
                if (e.EventType == ZipProgressEventType.Extracting_ExtractEntryWouldOverwrite)
                {
                    string fileName = Path.Combine(installationFolder, e.CurrentEntry.FileName.Replace('/', '\\'));
                    try
                    {
                        if (IsReadOnlyFile(fileName))
                        {
                            File.SetAttributes(fileName, FileAttributes.Normal);
                        }
                        e.CurrentEntry.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                    }
                    catch
                    {
                        e.CurrentEntry.ExtractExistingFile = ExtractExistingFileAction.Throw;
                    }
                }
            }
        }

        private void RaiseProgressEvent(int progress, ProgressArgs.StateType state)
        {
            // Without subscribers nothing happens.
            if (Progress != null)
            {
                Progress(this, new ProgressArgs(progress, state));
            }
        }

        /// <summary>
        /// Returns false when attributes cannot be read, for example for a missing file.
        /// </summary>
        private static bool IsReadOnlyFile(string fileName)
        {
            try
            {
                return(File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the name itself if it is free, otherwise appends "_1", "_2" and so on until
        /// unused, e.g. "C:\Ext\Foo" becomes "C:\Ext\Foo_1".
        /// </summary>
        private string GetNotExistingDirectoryName(string directoryName)
        {
            string tempName = directoryName;
            int index = 0;
            while (Directory.Exists(tempName))
            {
                index++;
                tempName = String.Format(CultureInfo.InvariantCulture, "{0}_{1}", directoryName, index);
            }
            return tempName;
        }

        /// <summary>
        /// Leaves an empty directory at directoryName. An existing one is hidden, renamed to a free
        /// backup name, a new folder created, and the backup deleted. If creating fails the backup
        /// is renamed back, and if deleting the backup fails the new folder is removed and the
        /// backup moved back. Each failure raises Failed and is rethrown.
        /// </summary>
        private void CreateOrReplaceDirectory(string directoryName)
        {

            if (!Directory.Exists(directoryName))
            {
                try
                {
                    Directory.CreateDirectory(directoryName);
                }
                catch (Exception ex)
                {
                    RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                    throw ex;
                }
            }
            else
            {
                string tempName = GetNotExistingDirectoryName(directoryName);
                try
                {
                    File.SetAttributes(directoryName, File.GetAttributes(directoryName) | FileAttributes.Hidden);
                    Directory.Move(directoryName, tempName);
                }
                catch (Exception ex)
                {
                    RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                    throw ex;
                }
                try
                {
                    Directory.CreateDirectory(directoryName);
                }
                catch (Exception ex)
                {
                    Directory.Move(tempName, directoryName);
                    File.SetAttributes(directoryName, File.GetAttributes(directoryName) ^ FileAttributes.Hidden);
                    RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                    throw ex;
                }
                try
                {
                    Directory.Delete(tempName, true);
                }
                catch (Exception ex)
                {
                    Directory.Delete(directoryName, true);
                    Directory.Move(tempName, directoryName);
                    File.SetAttributes(directoryName, File.GetAttributes(directoryName) ^ FileAttributes.Hidden);
                    RaiseProgressEvent(0, ProgressArgs.StateType.Failed);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Does nothing before DoInstall creates a log; paths match by exact string.
        /// </summary>
        private void RemoveLog(string fileName)
        {
            if (installationLog != null)
            {
                if(installationLog.FileNames.Any(f => f == fileName)) installationLog.FileNames.Remove(fileName);
            }
        }

        /// <summary>
        /// Adds each path at most once, by exact string match; does nothing without a log.
        /// </summary>
        private void AddLog(string fileName)
        {
            if (installationLog != null)
            {
                if (!installationLog.FileNames.Any(f => f == fileName)) installationLog.FileNames.Add(fileName);
            }
        }

        /// <summary>
        /// Recursively deletes the current installationFolder if it exists, ignoring errors.
        /// </summary>
        private void DeleteInstallationFolder()
        {
            if (Directory.Exists(installationFolder))
            {
                try
                {
                    Directory.Delete(installationFolder, true);
                }
                catch { }
            }
        }



        #endregion

        #region Fields

        /// <summary>
        /// Roots given to the constructor: extensions go under installationBasePath and data
        /// folders under dataBasePath, and HasPackagePathsInsideFolders keeps package paths inside
        /// them.
        /// </summary>
        private string installationBasePath, dataBasePath;

        /// <summary>
        /// Set by DoInstallAddon or DoInstallApp, read by the extraction handler, the
        /// special-folder move, the commands and the Meldano step, and cleared on some failures.
        /// </summary>
        private string installationFolder = String.Empty;
        private string meldanoProductsPath = String.Empty;
        private string dataFolder = String.Empty;
        /// <summary>
        /// ImageFile of the package being installed; ZipExtractProgress compares extracted file
        /// names against it.
        /// </summary>
        private string imageFile = String.Empty;
        private string password = String.Empty;

        /// <summary>
        /// Special folders of the package being installed, set in DoInstall before extraction.
        /// </summary>
        private IEnumerable<PackageInfo.SpecialFolder> specialFolders = Enumerable.Empty<PackageInfo.SpecialFolder>();
        /// <summary>
        /// Empty unless the constructor received a help folder.
        /// </summary>
        private string targetHelpFolder = String.Empty;
        private string targetHelpMergedProjectsFolder = String.Empty;

        /// <summary>
        /// Created by DoInstall and saved into the .lxg. It is null until then, which makes AddLog,
        /// RemoveLog and command logging do nothing.
        /// </summary>
        private PackageInfo.InstallationLogType installationLog = null;

        #endregion
    }
}
