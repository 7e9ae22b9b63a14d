using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.Lax.Services;
using Agilent.InstrDiag.NetServices;
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.UIShared.NotificationBar;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace Agilent.InstrDiag.Ctrl {

    /// <summary>
    /// This controller allows to search for software updates of labs4me and also to download and execute the updates.
    /// It is designed to follow a singleton pattern.
    /// </summary>
    public class UpdateController {

        /// <summary>
        /// Callback that is used for reporting the current progress of the update download.
        /// <paramref name="context"/> the context the report comes from.
        /// <paramref name="bytesReceived"/> the number of bytes received so far.
        /// <paramref name="totalBytes"/> the total number of bytes that need to be received.
        /// The download is only finished if bytesReceived == totalBytes
        /// <paramref name="message"/> a message during the phase after a finished download, might be null
        /// </summary>
        public delegate void DownloadProgressCallback(UpdateDownloadContext context, long bytesReceived, long totalBytes, String message);

        /// <summary>
        /// Callback that is used to report a finished download.
        /// <paramref name="context"/> the context the report comes from.
        /// <paramref name="status"/> status of the download.
        /// <paramref name="filename"/> the filename of the download, null in the case of a failure.
        /// <paramref name="failReason"/> specifies why a download has failed, NO_FAIL if download was successful.
        /// </summary>
        public delegate void DownloadResultCallback(UpdateDownloadContext context, WebRequestStatus status, String filename, DownloadFailReason failReason);

        /// <summary>
        /// Contains the status of the web request.
        /// </summary>
        public enum WebRequestStatus {
            OK,
            FAILED,
            ABORTED
        }

        /// <summary>
        /// Failreason of a (signed) download.
        /// </summary>
        public enum DownloadFailReason {
            NO_FAIL,
            UNKNOWN_FAILURE,
            NETWORK_ERROR,
            SIGNATURE_WRONG,
            ALREADY_DOWNLOADING
        }

        /// <summary>
        /// Wraps up all information about a signature verification.
        /// </summary>
        private enum SignatureCheckResult {
            OK,
            WRONG,
            EXCEPTION
        }

        /// <summary>
        /// Callback that takes the result of the update search.
        /// </summary>
        /// <param name="status">status meta information about the web request procedure (can be expected to be successful in most cases).</param>
        /// <param name="repository">new repository, is null if search failed or there where no updates.</param>
        public delegate void GetRepoCallback(WebRequestStatus status, Repository repository);

        public static Guid LA_STABLE_CORE_GUID = new Guid("{c921df57-aa2e-47a3-b478-d19ffcde3f38}");
        public static Version LA_RUNNING_CORE_VERSION = new Version(AppSet.Settings.AppVersion.Replace("---", "0") + ".0");

        private static object laInstallationsCrawledLock = new object();
        private static bool laInstallationsCrawled = false;

        private static LAInstallationInfo[] laInstallationInfos = new LAInstallationInfo[]
        {
            new LAInstallationInfo() { ProductName="Agilent Lab Advisor", Present=false, Branch=LABranch.STABLE,
                PackageGuid = new Guid("{c921df57-aa2e-47a3-b478-d19ffcde3f38}"),
                InstallLocationRegistryKey=@"SOFTWARE\WOW6432Node\Agilent Technologies\Agilent Lab Advisor",
                Version=null },
            new LAInstallationInfo() { ProductName="Agilent Lab Advisor Beta", Present=false, Branch=LABranch.BETA,
                PackageGuid = new Guid("{386700b5-8ec9-4bed-906c-ce413611fd98}"),
                InstallLocationRegistryKey=@"SOFTWARE\WOW6432Node\Agilent Technologies\Agilent Lab Advisor Beta",
                Version=null },
            new LAInstallationInfo() { ProductName="Agilent Lab Advisor Nightly", Present=false, Branch=LABranch.NIGHTLY,
                PackageGuid = new Guid("{3224dedb-817d-49be-bf58-6661fff548c7}"),
                InstallLocationRegistryKey=@"SOFTWARE\WOW6432Node\Agilent Technologies\Agilent Lab Advisor Nightly",
                Version=null }
        };

        /// <summary>
        /// Retruns true if the GUID the one unique guid of LAX packages
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static bool IsLAPackageGUID(Guid guid)
        {
            foreach(LAInstallationInfo info in laInstallationInfos)
            {
                if (info.PackageGuid.Equals(guid))
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Returns meta information on a specific branch.
        /// </summary>
        /// <param name="branch">branch of interest</param>
        /// <returns>meta info or null if no such info exists</returns>
        public static LAInstallationInfo GetLAInstallationInfo(LABranch branch)
        {
            // if the running branch is checked we translate this to the actual branch that our dev-munber corresponds to
            List<LAInstallationInfo> installationInfos = new List<LAInstallationInfo>(GetLAInstallationInfos());
            if (branch == LABranch.RUNNING_INSTALLATION)
            {
                switch (AppSet.Settings.DevBuild)
                {
                    case (int)DevBuildLevel.ENGINEERING:
                    case (int)DevBuildLevel.QUALIFICATION:
                    case (int)DevBuildLevel.PREVIEW:
                        // these numbers are deprecated
                        // this version should never exist, just use stable here
                        branch = LABranch.STABLE;
                        break;
                    case (int)DevBuildLevel.BETA:
                        branch = LABranch.BETA;
                        break;
                    case (int)DevBuildLevel.NIGHTLY:
                        branch = LABranch.NIGHTLY;
                        break;
                }
            }

            return installationInfos.Find(x => x.Branch == branch);
        }

        /// <summary>
        /// Returns meta info about all installations of labs4me and/or labs4me precursor products.
        /// </summary>
        /// <returns></returns>
        public static LAInstallationInfo[] GetLAInstallationInfos()
        {
            lock (laInstallationsCrawledLock)
            {
                // only fetch process once
                if (!laInstallationsCrawled)
                {
                    // read the registry entries for all incarnations of LA within the local machine registry hive
                    foreach (LAInstallationInfo info in laInstallationInfos)
                    {
                        try
                        {
                            RegistryKey installLocationKey = Registry.LocalMachine.OpenSubKey(info.InstallLocationRegistryKey);
                            if (installLocationKey != null)
                            {
                                object installLocation = installLocationKey.GetValue("InstallLocation");
                                if (installLocation != null)
                                {
                                    // install location is the root directory of the installtion (where the main exe, etc. lies in)
                                    string mainExe = Path.Combine(installLocation as string, "Agilent.InstrDiag.Main.exe");
                                    if (System.IO.File.Exists(mainExe))
                                    {
                                        // fetch the version of the installed product
                                        AppDomain domain = AppDomain.CreateDomain("versionLookupDomain");
                                        Assembly assembly = domain.Load(System.IO.File.ReadAllBytes(mainExe));
                                        System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Agilent.InstrDiag.Resources.Strings", assembly);
                                        String majorVer = rm.GetString("MajorVersion", new System.Globalization.CultureInfo("en-US"));
                                        String minorVer = rm.GetString("MinorVersion", new System.Globalization.CultureInfo("en-US"));
                                        String buildNr = rm.GetString("BuildNumber", new System.Globalization.CultureInfo("en-US"));
                                        String version = string.Join(".", majorVer, minorVer, buildNr);
                                        info.Version = PackageInfo.NormalizeVersion(new Version(version.Replace("---", "0")));
                                        info.Present = true;
                                        AppDomain.Unload(domain);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Error, "Failed to fetch version info for " + info.ProductName, e);
                        }

                    }

                    laInstallationsCrawled = true;
                }

                return laInstallationInfos;
            }
        }


        private IUserSettings settings;

        /// <summary>
        /// The (lazy-initialized) singleton controller used in the application.
        /// You only need to get one controller instance for the application. Multiple instances 
        /// can be instantiated, but this is not reccomended.
        /// </summary>
        private static UpdateController instance;


        /// <summary>
        /// HTTP-URL to the repository of updates.
        /// </summary>
        private String RepoURL { get { return "http://" + Configuration.REMOTE_SERVER_HOSTNAME + "/repository/"; } }

        /// <summary>
        /// Cache for the XMLs of the update channel
        /// </summary>
        private Dictionary<string, XmlDocument> repoXMLCache = new Dictionary<string, XmlDocument>();

        private bool updateThreadRunning = false;
        private List<GetRepoCallback> updateCallbacks = new List<GetRepoCallback>();

        /// <summary>
        /// Counter for preventing the download progress callback crashing clients causing lots of logging events
        /// </summary>
        private int progressExceptionCounter = 0;


        /// <summary>
        /// Initializes the controller.
        /// </summary>
        private UpdateController()
        {
            // Initialize the storage
            settings = UserSettings.GetInstance(this.GetType().Name);

            // cleanup the dowload folder on first launch (in another thread)
            Task.Run(() => CleanupDownloadFolder());
        }

        /// <summary>
        /// Returns the singleton controller instance.
        /// Constructs and initializes the instance at the first usage.
        /// The initialization also starts a cleanup of the download folder in
        /// another thread.
        /// </summary>
        public static UpdateController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new UpdateController();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// The time point of the last update.
        /// This does not mean that there were updates availiable at that time.
        /// Is tightly linked to completion of calls to GetRepo()
        /// </summary>
        public DateTime LastUpdate
        {
            get { return settings.Get<DateTime>("lastUpdate", DateTime.MinValue).ToLocalTime(); }

        }


        private class CustomWebClient : WebClient
        {
            protected override WebRequest GetWebRequest(Uri address)
            {
                WebRequest req = base.GetWebRequest(address);
                if (req is HttpWebRequest)
                {
                    ConfigureWebRequest(req as HttpWebRequest);
                }
                return req;
            }
        }


        private static void ConfigureWebRequest(HttpWebRequest request)
        {
            // yes HERE we deliberately truncate the revision information!
            request.UserAgent = "Agilent Lab Advisor (" + Agilent.InstrDiag.AppSet.Settings.AppVersion + ")";
            request.Headers.Add("Accept-Encoding: gzip, deflate");
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        }

        private string normalizedRepoName(string repoName)
        {
            if (repoName == null)
                repoName = "main";
            return repoName.ToLowerInvariant();
        }

        private Uri repoXMLURL(string repoName)
        {
            List<String> filePath = new List<string>();

            // determine update channel
            string channel = "stable";
            if (AppSet.Settings.DevBuild != (int)DevBuildLevel.NIGHTLY)
            {
                switch (AppSet.Settings.DevBuild)
                {
                    case (int)DevBuildLevel.DEV: channel = "dev"; break;
                    case (int)DevBuildLevel.TESTING: channel = "testing"; break;
                    case (int)DevBuildLevel.BETA: channel = "beta"; break;
                    default: channel = "stable"; break;
                }
            }
            IUserSettings marketSettings = UserSettings.GetInstance("market");
            if (marketSettings.Get("branch", "undefined") != "undefined")
            {
                channel = marketSettings.Get("branch", channel);
            }
            filePath.Add(channel);
            switch (Agilent.InstrDiag.AppSet.Settings.ProductLevel)
            {
                case (ProductLevel.UNDEFINED):
                case (ProductLevel.SWS):
                case (ProductLevel.SWLL):
                    filePath.Add("basic");
                    break;
                case (ProductLevel.VL):
                    filePath.Add("advanced");
                    break;
                case (ProductLevel.ITL):
                case (ProductLevel.DED):
                    filePath.Add("mastersoftheuniverse");
                    break;
                case (ProductLevel.KLT):
                    filePath.Add("kingofthelab");
                    break;
            }
            filePath.Add(normalizedRepoName(repoName));

            return new Uri(RepoURL + CultureInfo.CurrentUICulture?.ToString() + "/" + string.Join("-", filePath.ToArray()) + ".xml");
        }

        /// <summary>
        /// Callback that is called once the information about a repository is found
        /// </summary>
        public delegate void RepoExistsCallback(WebRequestStatus webRequestStatus, bool exists);

        public void CheckRepositoryExistsAsync(string repoName, RepoExistsCallback callback)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(repoXMLURL(repoName));
            ConfigureWebRequest(req);
            req.Method = "HEAD";
            req.BeginGetResponse(result =>
            {
                try
                {
                    using (HttpWebResponse response = req.EndGetResponse(result) as HttpWebResponse)
                    {
                        if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.NotModified)
                        {
                            callback?.Invoke(WebRequestStatus.OK, true);
                        }
                    }
                }
                catch (WebException e)
                {
                    if (e.Response != null && e.Response is HttpWebResponse && ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.NotFound)
                    {
                        // repo not found on server. This is a fine answer too.
                        callback?.Invoke(WebRequestStatus.OK, false);
                    }
                    else
                    {
                        // looks like we hit some error. Tell someone about it.
                        callback?.Invoke(WebRequestStatus.FAILED, false);
                    }
                }
            }, null);
        }

        private string calculateRepoCacheKey(string repoName)
        {
            repoName = normalizedRepoName(repoName);
            Uri repoURI = repoXMLURL(repoName);
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(repoURI.AbsolutePath));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }


        /// <summary>
        /// Checks for the update of the repository.
        /// This method should not be called to check for updates manually by the user, it has internal
        /// logic to cut off too frequent update requests.
        /// </summary>
        /// <returns>The updated repository.</returns>
        public Repository GetRepo(string repoName, bool enforceUpdate = false)
        {
            string cacheKey = calculateRepoCacheKey(repoName);

            // try to use the cache to prevent unneccesary network traffic.
            // Allow seeing the latest repostiory if the user manually wants to force an update.
            if (settings.Get<DateTime>("lastUpdate_" + cacheKey, DateTime.MinValue)
                .AddSeconds(60) > DateTime.UtcNow && !enforceUpdate && !settings.Get<bool>("disable_cache", false))
            {
                return GetRepoFromCache(repoName);
            }
            else
            {
                return GetRepoFromRemote(repoName);
            }
        }

        /// <summary>
        /// Checks for updates asynchronously, optionally enforces an update (i.e. repo is downloaded from server).
        /// Either the callback will be triggered with the newest repository OR null
        /// if the search failed.
        /// </summary>
        /// <param name="callback">The method that is triggered once the update if finished/failed.</param>
        public void GetRepoAsync(string repoName, bool enforceUpdate, GetRepoCallback callback)
        {
            lock (this)
            {
                updateCallbacks.Add(callback);
                if (!updateThreadRunning)
                {
                    updateThreadRunning = true;
                    Thread updateThread = new Thread(new ParameterizedThreadStart(GetRepoThread));
                    updateThread.Name = "UpdateSearcherThread";
                    updateThread.IsBackground = true;
                    updateThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
                    updateThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    updateThread.Start(new Object[] { repoName, enforceUpdate });
                }
            }
        }

        private void GetRepoThread(Object data)
        {
            Object[] args = ((Object[])data);
            string repoName = (string)args[0];
            bool enforceUpdate = ((bool)args[1]);
            GetRepoCallback[] callbacks;
            Repository repo;
            try
            {
                repo = GetRepo(repoName, enforceUpdate);
            }
            catch (Exception e)
            {
                FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "Searching for updates failed", e);
                repo = null;
            }
            lock (this)
            {
                updateThreadRunning = false;
                callbacks = updateCallbacks.ToArray();
                updateCallbacks.Clear();
            }
            foreach (GetRepoCallback callback in callbacks)
            {
                if (repo != null)
                {
                    callback(WebRequestStatus.OK, repo);
                }
                else
                {
                    callback(WebRequestStatus.FAILED, repo);
                }
            }
        }

        private string DownloadFolderPath { get { return Path.Combine(Path.Combine(Agilent.InstrDiag.AppSet.Settings.RootPath, "Internal"), "Downloads"); } }

        private const string NIGHTLY_UPDATE_FILE_PATH = @"\\buildshare.example\Setups\AgilentLabAdvisorTest\Nightly\AgilentLabAdvisorNightly.msi";

        private void CleanupDownloadFolder()
        {
            try
            {
                if (!Directory.Exists(DownloadFolderPath))
                {
                    FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "CleanupJob: " + DownloadFolderPath + " does not exist skipping cleanup!");
                    return;
                }
                String[] filesInDownloadFolder = Directory.GetFiles(DownloadFolderPath);
                List<FileInfo> filesToBeDeleted = new List<FileInfo>();
                // find files older than 200 days
                foreach (String file in filesInDownloadFolder)
                {
                    FileInfo info = new FileInfo(file);
                    // files that are touched for download are not deleted (download or update applying)
                    if (info.LastWriteTimeUtc < DateTime.UtcNow.Subtract(new TimeSpan(200, 0, 0, 0)))
                        filesToBeDeleted.Add(info);
                }
                // try deleting every file, if there is an unsuccessful attempt this attempt is skipped.
                while (filesToBeDeleted.Count > 0)
                {
                    try
                    {
                        FileInfo fileToBeDeleted = filesToBeDeleted[0];
                        File.Delete(fileToBeDeleted.FullName);
                    }
                    catch (Exception)
                    {
                        FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "Exception while deleting " + filesToBeDeleted[0].FullName);
                    }
                    // remove from list anyway - old files that could not be deleted are ignored.
                    filesToBeDeleted.Remove(filesToBeDeleted[0]);
                }

            }
            catch (Exception e)
            {
                FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Verbose, "Exception while trying to cleanup old downloadfiles.", e);
            }
        }

        /// <summary>
        /// Context object that wraps up all relevant information about a update download.
        /// </summary>
        public class UpdateDownloadContext
        {
            public RepoPackage Package { get; internal set; }
            public DownloadProgressCallback ProgressCallback { get; set; }
            public DownloadResultCallback ResultCallback { get; set; }
            internal HttpWebRequest WebRequest { get; set; }
        }

        private String getPackageFilePath(RepoPackage package, bool partFile)
        {
            string type = "unknown";

            switch (package.Type)
            {
                case RepoPackage.PackageType.LAX: type = "lax"; break;
                case RepoPackage.PackageType.MSI: type = "msi"; break;
            }

            return Path.Combine(DownloadFolderPath, package.GUID.ToString() + "." + type + (partFile ? ".filepart" : ""));
        }

        /// <summary>
        /// Downloads a update package. This function returns immediatly after starting a new thread that is doing the actual work.
        /// <paramref name="package">The package that is to be downloaded.</paramref>
        /// <paramref name="callback">The callback that is called regarding the result of the download.</paramref>
        /// </summary>
        public UpdateDownloadContext DownloadUpdateAsync(RepoPackage package, DownloadProgressCallback progressCallback, DownloadResultCallback resultCallback)
        {
            Thread thread = new Thread(new ParameterizedThreadStart(DownloadThread));
            thread.IsBackground = true;
            thread.Name = "MarketPackageDownloadThread";
            thread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            thread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            UpdateDownloadContext context = new UpdateDownloadContext();
            context.Package = package;
            context.ProgressCallback = progressCallback;
            context.ResultCallback = resultCallback;
            thread.Start(context);
            return context;
        }

        private SignatureCheckResult CheckSignature(UpdateDownloadContext ctx)
        {
            String sigFileURL = RepoURL + ctx.Package.File + ".sha256.sig";
            HttpWebRequest sigRequest = (HttpWebRequest)WebRequest.Create(sigFileURL);
            ConfigureWebRequest(sigRequest);
            try
            {
                HttpWebResponse response = (HttpWebResponse)sigRequest.GetResponse();
                Stream incoming = response.GetResponseStream();
                byte[] buffer = new byte[8192];
                using (MemoryStream memStream = new MemoryStream())
                {
                    int read;
                    while ((read = incoming.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        memStream.Write(buffer, 0, read);
                    }
                    incoming.Close();
                    String signatureBase64Encoded = Encoding.UTF8.GetString(memStream.ToArray());

                    byte[] fileHash;
                    using (FileStream fileStream = File.OpenRead(getPackageFilePath(ctx.Package, false)))
                    {
                        fileHash = new SHA256Managed().ComputeHash(fileStream);
                    }

                    String hashString = PrintByteArray(fileHash);

                    RSACryptoServiceProvider verifier = new RSACryptoServiceProvider();
                    verifier.FromXmlString(Agilent.InstrDiag.Properties.Resources.RepositoryPublicSigRSAKey);
                    string sha256Oid = CryptoConfig.MapNameToOID("SHA256");
                    bool result = verifier.VerifyData(fileHash, CryptoConfig.MapNameToOID("SHA256"), memStream.ToArray());
                    if (result)
                    {
                        return SignatureCheckResult.OK;
                    }
                    else
                    {
                        return SignatureCheckResult.WRONG;
                    }
                }
            }
            catch (Exception e)
            {
                FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Error, "Signature Check failed", e);
                return SignatureCheckResult.EXCEPTION;
            }
        }

        public static String PrintByteArray(byte[] array)
        {
            String hexHash = "";
            for (int i = 0; i < array.Length; i++)
            {
                hexHash += String.Format("{0:X2}", array[i]);
                if (i % 4 == 3) Console.Write(" ");
            }
            return hexHash;
        }

        private void DownloadThread(Object context)
        {
            UpdateDownloadContext ctx = (UpdateDownloadContext)context;
            FileStream targetFileStream = null;
            try
            {
                string dataFolder = Path.Combine(Agilent.InstrDiag.AppSet.Settings.RootPath, "Internal");
                if (!Directory.Exists(dataFolder))
                {
                    Directory.CreateDirectory(dataFolder);
                }
                if (!Directory.Exists(DownloadFolderPath))
                {
                    Directory.CreateDirectory(DownloadFolderPath);
                }

                // check for production shares first. And only for nightly.
                if (AppSet.DevBuild == (int)DevBuildLevel.NIGHTLY && string.Equals(ctx.Package.File, NIGHTLY_UPDATE_FILE_PATH, StringComparison.OrdinalIgnoreCase))
                {
                    FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "Starting share download of package " + ctx.Package.ToString() + " from " + ctx.Package.File);
                    string filePath = getPackageFilePath(ctx.Package, false);
                    if (System.IO.File.Exists(filePath))
                    {
                        System.IO.File.Delete(filePath);
                    }

                    if (ctx.ProgressCallback != null) ctx.ProgressCallback(ctx, 50, 100, "Copying from share ...");
                    File.Copy(ctx.Package.File, getPackageFilePath(ctx.Package, false));
                    if (ctx.ProgressCallback != null) ctx.ProgressCallback(ctx, 100, 100, "Copying from share ...");
                    if (ctx.ResultCallback != null) ctx.ResultCallback(ctx, WebRequestStatus.OK, getPackageFilePath(ctx.Package, false), DownloadFailReason.NO_FAIL);
                    return;
                }

                String urlToDownload = RepoURL + ctx.Package.File;

                // if we already have the file skip this step
                if (System.IO.File.Exists(getPackageFilePath(ctx.Package, false)))
                {
                    if (ctx.ResultCallback != null)
                    {
                        FileInfo partFileInfo = new FileInfo(getPackageFilePath(ctx.Package, false));
                        if (ctx.ProgressCallback != null)
                        {
                            try
                            {
                                ctx.ProgressCallback(ctx, partFileInfo.Length, partFileInfo.Length, Properties.Resources.UpdateControllerVerifyingIntegrity);
                            }
                            catch (Exception e)
                            {
                                progressExceptionCounter++;
                                if (progressExceptionCounter < 5)
                                    FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Information, "Download progress callback has thown an Exception", e);
                            }
                        }
                        // check signature and move file
                        SignatureCheckResult result = CheckSignature(ctx);

                        switch (result)
                        {
                            case (SignatureCheckResult.OK):
                                ctx.ResultCallback(ctx, WebRequestStatus.OK, getPackageFilePath(ctx.Package, false), DownloadFailReason.NO_FAIL);
                                break;
                            case (SignatureCheckResult.WRONG):
                                ctx.ResultCallback(ctx, WebRequestStatus.FAILED, null, DownloadFailReason.SIGNATURE_WRONG);
                                // delete the bad file we last downloaded
                                try
                                {
                                    System.IO.File.Delete(getPackageFilePath(ctx.Package, false));
                                }
                                catch (IOException)
                                {
                                    // intentionally left blank
                                }
                                break;
                            case (SignatureCheckResult.EXCEPTION):
                                ctx.ResultCallback(ctx, WebRequestStatus.FAILED, null, DownloadFailReason.NETWORK_ERROR);
                                break;
                        }
                    }
                    return;
                }

                long downloadStart = 0;
                if (System.IO.File.Exists(getPackageFilePath(ctx.Package, true)))
                {
                    FileInfo info = new FileInfo(getPackageFilePath(ctx.Package, true));
                    downloadStart = info.Length;
                    try
                    {
                        targetFileStream = System.IO.File.OpenWrite(getPackageFilePath(ctx.Package, true));
                    }
                    catch (IOException)
                    {
                        ctx.ResultCallback(ctx, WebRequestStatus.FAILED, null, DownloadFailReason.ALREADY_DOWNLOADING);
                        return;
                    }
                    targetFileStream.Seek(0, SeekOrigin.End);
                }
                else
                {
                    targetFileStream = System.IO.File.Create(getPackageFilePath(ctx.Package, true));
                }

                FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "Starting download of package " + ctx.Package.ToString() + " from " + urlToDownload);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(urlToDownload);
                ConfigureWebRequest(req);
                if (downloadStart != 0)
                {
                    req.AddRange((int)downloadStart);
                }
                ctx.WebRequest = req;
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                long totalDownloadSize = long.MaxValue;
                if (downloadStart != 0)
                {
                    // evaluate range header we got from the server
                    // note that even though the response header also has a content length, it displays the length of the remaining part to be downloaded.
                    // Things get more confusing in this case, when the file is already completly downloaded and the server responds with a 416 error
                    string hd = response.Headers[HttpResponseHeader.ContentRange];
                    string[] rangeSize = hd.Split(new char[] { '/' });
                    string size = rangeSize[1];
                    totalDownloadSize = long.Parse(size);
                }
                else
                {
                    totalDownloadSize = response.ContentLength;
                }
                using (Stream incoming = response.GetResponseStream())
                {
                    byte[] buffer = new byte[8192];

                    // total file size is not really ever used here ... download continues until nothing more is in the stream (which equals total download size)
                    // regardless of what the header told us.
                    int read;
                    while ((read = incoming.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        targetFileStream.Write(buffer, 0, read);
                        if (ctx.ProgressCallback != null)
                        {
                            try
                            {
                                // 2nd parameter needs to be the current position in the output stream!!! not the appearently wrong one in the HTTP header
                                ctx.ProgressCallback(ctx, targetFileStream.Position, totalDownloadSize, null);
                            }
                            catch (Exception e)
                            {
                                progressExceptionCounter++;
                                if (progressExceptionCounter < 5)
                                    FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Information, "Download progress callback has thown an Exception", e);
                            }
                        }
                    }
                }

                targetFileStream.Close();
                System.IO.File.Move(getPackageFilePath(ctx.Package, true), getPackageFilePath(ctx.Package, false));
                if (ctx.ResultCallback != null)
                {
                    if (ctx.ProgressCallback != null)
                    {
                        try
                        {
                            ctx.ProgressCallback(ctx, totalDownloadSize, totalDownloadSize, Properties.Resources.UpdateControllerVerifyingIntegrity);
                        }
                        catch (Exception e)
                        {
                            progressExceptionCounter++;
                            if (progressExceptionCounter < 5)
                                FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Information, "Download progress callback has thown an Exception", e);
                        }
                    }
                    SignatureCheckResult result = CheckSignature(ctx);

                    switch (result)
                    {
                        case (SignatureCheckResult.OK):
                            ctx.ResultCallback(ctx, WebRequestStatus.OK, getPackageFilePath(ctx.Package, false), DownloadFailReason.NO_FAIL);
                            break;
                        case (SignatureCheckResult.WRONG):
                            ctx.ResultCallback(ctx, WebRequestStatus.FAILED, null, DownloadFailReason.SIGNATURE_WRONG);
                            // delete the bad file we last downloaded
                            try
                            {
                                System.IO.File.Delete(getPackageFilePath(ctx.Package, false));
                            }
                            catch (IOException)
                            {
                                // intentionally left blank
                            }

                            break;
                        case (SignatureCheckResult.EXCEPTION):
                            ctx.ResultCallback(ctx, WebRequestStatus.FAILED, null, DownloadFailReason.NETWORK_ERROR);
                            break;
                    }
                }
            }
            // aborting an asyn download request causes this type of exception. 
            // Signal this.
            catch (WebException e)
            {
                if (ctx.ResultCallback != null)
                {
                    if (e.Status == WebExceptionStatus.RequestCanceled)
                    {
                        ctx.ResultCallback(ctx, WebRequestStatus.ABORTED, null, DownloadFailReason.NO_FAIL);
                    }
                    else
                    {
                        ctx.ResultCallback(ctx, WebRequestStatus.FAILED, null, DownloadFailReason.NETWORK_ERROR);
                    }
                }
            }
            // oops something wrong
            catch (Exception e)
            {
                if (ctx.ResultCallback != null) ctx.ResultCallback(ctx, WebRequestStatus.FAILED, null, DownloadFailReason.UNKNOWN_FAILURE);
                FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Error, "Download failed with regular Exception", e);
            }
            finally
            {
                if (targetFileStream != null)
                {
                    try
                    {
                        targetFileStream.Dispose();
                    }
                    // should not happen given our code ;) ... but it is tolerated nevertheless.
                    catch (ObjectDisposedException) { }
                }
            }
        }

        public void AbortAsyncDownload(UpdateDownloadContext ctx)
        {
            if (ctx.WebRequest != null)
            {
                try
                {
                    ctx.WebRequest.Abort();
                }
                catch (Exception e)
                {
                    FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Information, "Canceling async download failed", e);
                }
            }
        }


        private String GetImageCacheFilePath(RepoPackage package)
        {
            String partUrl = RepoURL + package.ImageFile;
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(partUrl));
                string hashString = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                return Path.Combine(DownloadFolderPath, hashString + ".imgcache");
            }
        }

        public delegate void ImageDownloadCallback(RepoPackage package, System.Drawing.Image image);

        public void DownloadImageAsync(RepoPackage package, ImageDownloadCallback callback)
        {
            Thread thread = new Thread(new ParameterizedThreadStart(DownloadImageThread));
            thread.IsBackground = true;
            thread.Name = "MarketThumbnailDownloadThread";
            thread.Start(new Object[] { package, callback });
        }

        private void DownloadImageThread(Object data)
        {
            Object[] args = ((Object[])data);
            RepoPackage package = (RepoPackage)args[0];
            ImageDownloadCallback callback = (ImageDownloadCallback)args[1];
            Byte[] imageData = null;
            try
            {
                lock (package)
                {
                    if (System.IO.File.Exists(GetImageCacheFilePath(package)))
                    {
                        try
                        {
                            imageData = System.IO.File.ReadAllBytes(GetImageCacheFilePath(package));
                        }
                        catch (Exception) { }
                    }
                }
                if (imageData == null)
                {
                    String imageDownloadURL = RepoURL + package.ImageFile;
                    FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "Starting download of image for package " + package.ToString() + " from " + imageDownloadURL);
                    using (CustomWebClient client = new CustomWebClient())
                    {
                        imageData = client.DownloadData(imageDownloadURL);
                    }
                    lock (package)
                    {
                        try
                        {
                            String writtenDataFile = GetImageCacheFilePath(package);
                            if (!Directory.Exists(Path.GetDirectoryName(writtenDataFile)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(writtenDataFile));
                            }
                            System.IO.File.WriteAllBytes(GetImageCacheFilePath(package), imageData);
                        }
                        catch (Exception) { }
                    }
                }
                System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(imageData));
                try
                {
                    callback(package, img);
                }
                catch (Exception) { }
            }
            catch (Exception)
            {
                try
                {
                    callback(package, Properties.Resources.DeviceMissing);
                }
                catch (Exception) { }
                // no image available == no issue ... just don't disturb logging ...
            }
        }


        public Repository GetRepoFromCache(string repoName)
        {
            repoName = normalizedRepoName(repoName);
            // re-use xml cache from memory if possible
            string cacheKey = calculateRepoCacheKey(repoName);
            string xml = settings.Get<string>("repoCache_" + cacheKey, null);
            if (xml == null)
                return null;

            repoXMLCache[cacheKey] = new XmlDocument();
            repoXMLCache[cacheKey].LoadXml(xml);
            return new Repository(repoXMLCache[cacheKey]);
        }

        private void EnrichRepoWithNightlyPackage(string repoName, XmlDocument repo)
        {
            if (AppSet.DevBuild != (int)DevBuildLevel.NIGHTLY)
                return;

            const string NIGHTLY_VERSIONTAG_FILE_PATH = @"\\buildshare.example\Setups\AgilentLabAdvisorTest\Nightly\commithash.txt";

            string commitTagOfNightly = null;
            try
            {
                if (!File.Exists(NIGHTLY_VERSIONTAG_FILE_PATH))
                {
                    // version tag not accessible, don't add update in this case.
                    return;
                }
                commitTagOfNightly = File.ReadAllText(NIGHTLY_VERSIONTAG_FILE_PATH);
                commitTagOfNightly = commitTagOfNightly.Trim();  // make sure no noise whitespaces are around.
            }
            catch(Exception)
            {
                FileLogger.Write(LogCategory.BackendRelevantUnexpectedProblems, LogLevel.Information, "Could not read latest version hash file from share for nightly builds!");
                return;
            }

            AssemblyInformationalVersionAttribute informationalVersion = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>();
            if (informationalVersion == null)
            {
                return;
            }
            string commitTagOfInstalledNightly = informationalVersion.InformationalVersion?.Split(new char[] { '+' })?.Last()?.Split(new char[] { '.' })?.Last()?.Trim();
            if (commitTagOfInstalledNightly == null)
            {
                // this i.e. should not happen unless local installation is tempered with.
                return;
            }

            if (commitTagOfNightly != commitTagOfInstalledNightly)
            {
                // add fake package if check succeeded
                FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "Other nightly version on share (" + commitTagOfNightly + ") than current installed (" + commitTagOfInstalledNightly + ") adding fake update package!");
                XmlNode packages = repo.SelectSingleNode("//packages");
                XmlNode package = repo.CreateNode(XmlNodeType.Element, "package", null);
                package.InnerXml =
                      "<type>msi</type><dependencies /><name>Lab Advisor Nightly</name>"
                    + "<description>Fake package to show a new nightly version is availiable</description>"
                    + "<file>" + NIGHTLY_UPDATE_FILE_PATH + "</file><imagefile>core/application_icon_64_dev.png</imagefile><downloadfilename>AgilentLabAdvisorNightly.msi</downloadfilename><changelog>AUTOGENERATED</changelog>";
                package.Attributes.Append(repo.CreateAttribute("Guid"));
                package.Attributes["Guid"].Value = "3224dedb-817d-49be-bf58-6661fff548c7";
                package.Attributes.Append(repo.CreateAttribute(("Version")));
                package.Attributes["Version"].Value = "99.99.999";
                package.Attributes.Append(repo.CreateAttribute(("VersionFormat")));
                package.Attributes["VersionFormat"].Value = "Latest Nightly";
                packages.PrependChild(package);
            }
            else
            {
                FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "Same nightly version installed as seen on share (" + commitTagOfInstalledNightly + ") will not add update package!");
            }

        }

        private Repository GetRepoFromRemote(string repoName)
        {
            repoName = normalizedRepoName(repoName);
            try
            {
                using (CustomWebClient client = new CustomWebClient())
                {
                    // open a stream directly - this saves a copy to memory
                    using (Stream stream = client.OpenRead(repoXMLURL(repoName)))
                    {
                        repoXMLCache[repoName] = new XmlDocument();
                        repoXMLCache[repoName].Load(stream);
                        EnrichRepoWithNightlyPackage(repoName, repoXMLCache[repoName]);
                        // cache result of last update search as XML
                        string cacheKey = calculateRepoCacheKey(repoName);
                        settings.Set("lastUpdate_" + cacheKey, DateTime.UtcNow);
                        settings.Set("repoCache_" + cacheKey, repoXMLCache[repoName].OuterXml);
                        return new Repository(repoXMLCache[repoName]);
                    }
                }
            }
            catch (Exception e)
            {
                FileLogger.Write(LogCategory.UITrace, LogLevel.Verbose, "Searching for updates failed", e);
                return null;
            }
        }

        /*
         * Note that this method by definition MUST be called during an OC change, so
         * we don't want to start a new thread here.
         * Once this method is called on some other base component (ME) and there is no 
         * OC change period up and running this will crash.
         */
        public static void ShowFailureNotification(UpdateDownloadContext ctx, DownloadFailReason reason)
        {
            string message = "";
            switch (reason)
            {
                case (DownloadFailReason.ALREADY_DOWNLOADING):
                    message = Properties.Resources.UpdateControllerDownloadFailedAlreadyDownloading;
                    break;
                case (DownloadFailReason.NETWORK_ERROR):
                    message = Properties.Resources.UpdateControllerDownloadFailedNetworkError;
                    break;
                case (DownloadFailReason.SIGNATURE_WRONG):
                    message = Properties.Resources.UpdateControllerDownloadFailedSignatureWrong;
                    break;
                case (DownloadFailReason.UNKNOWN_FAILURE):
                default:
                    message = Properties.Resources.UpdateControllerDownloadFailedUnknownError;
                    break;
            }
            UIController.Instance.ShowNotification(new NotificationMessage()
            {
                Id = "downloadFailed",
                Message = String.Format(message, ctx.Package.Name),
                Severity = MessageSeverity.Error,
                Timeout = 0
            });
        }

        private static object instanceLock = new object();
    }
}
