/*
 * Runs one background pass that uploads usage statistics, device and instrument XML files, outbox
 * files, gzipped result (LRS) files and an installed-software report to a remote upload service,
 * driven by a ruleset fetched from that service at the start of the pass. WorkerFunction checks
 * the activity setting and the consent answer, loads the tracking DataSet from disk, downloads the
 * ruleset and then calls the upload steps in a fixed order. Each step records a per-file status
 * string such as StagedForUpload, ToBeUploaded, Uploaded, TooLarge or NoRuleMatches in the shared
 * metadata DataSet and persists it through SaveMetadata after most changes. Because that state is
 * persisted, an aborted or failed pass picks up from the recorded statuses on the next run.
 * RequestAbort sets a flag that the file loops poll between files. Custom processors listed in the
 * ruleset are downloaded, and their activity types are queued on the background controller.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Globalization;
using System.IO;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Lax.Services;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Newtonsoft.Json;
using System.Xml.Linq;
using System.Linq;
using System.Reflection;
using System.Xml.XPath;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using Agilent.InstrDiag.NetServices;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Agilent.InstrDiag.Controller.Consent;

namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    /// <summary>
    /// One instance is one background job: the metadata DataSet is created by LoadMetadata inside
    /// WorkerFunction and shared by every upload step, and Dispose writes it out a final time.
    /// </summary>
    public class HermesActivity : IActivityItem, IDisposable
    {
        // Metadata elements for status tracker
        // Application specfic ID's For Status File/Events
        private const uint HERMES_APPID_STATSFILE = 576;
        private const uint HERMES_APPID_STATSEVENTS = 586;
        private const uint HERMES_APPID_LRSFILE = 5772;
        private const uint HERMES_APPID_ANON_LRSFILE = 6772;
        private const uint HERMES_APPID_DATAXML = 578;
        private const uint HERMES_APPID_ANON_DATAXML = 678;
        private const uint HERMES_APPID_DEVICEXML = 579;
        private const uint HERMES_APPID_ANON_DEVICEXML = 679;
        private const uint HERMES_APPID_LA_INSTALLED_SOFTWARE_REPORT = 580; //Not anonymizable, as not an instrument file at all

        /// <summary>
        /// Minimum days between two stats-file uploads, compared against the single LastUpload
        /// value held in the Statsfile table.
        /// </summary>
        private const double STATS_FILE_SEND_FREQUENCY_DAYS = 7;
        /// <summary>
        /// Re-send interval for files staged from AppDataPath: a staged row whose LastUpload is at
        /// least this many days old is promoted to ToBeUploaded.
        /// </summary>
        private const double DEVICE_FILES_SEND_FREQUENCY_DAYS = 14;

        /// <summary>
        /// Stats events go out when more than 50 are queued or when more than half a day (12 hours)
        /// has passed since the last send, whichever comes first.
        /// </summary>
        private const int STATS_EVENTS_SENDCOUNT_THRESHOLD = 50;
        private const double STATS_EVENTS_SEND_MAX_AGE_DAYS = 0.5;
        /// <summary>
        /// Minimum days between installed-software reports, tracked in Settings under
        /// installedSoftware.lastcollection.
        /// </summary>
        private const int INSTALLED_SOFTWARE_REPORT_INTERVAL_DAYS = 30;

        /// <summary>
        /// 16 * 1024 * 1024 bytes; a file strictly larger than this is marked TooLarge without any
        /// upload attempt, and for LRS files the check uses the compressed size on disk.
        /// </summary>
        private const long MAX_FILE_SIZE = 16777216; //16MB

        /// <summary>
        /// Rebuilt on every access from the configured host name; its host part is also what the
        /// certificate callback uses to decide which requests get the thumbprint check.
        /// </summary>
        private string RULESET_URL { get { return "https://" + Configuration.REMOTE_SERVER_HOSTNAME + "/labadvisor_uploadrules"; } }

        /// <summary>
        /// A fresh Guid per instance, so two HermesActivity objects never share an identity.
        /// </summary>
        public Guid GUID { get; private set; } // interface

        /// <summary>
        /// Raised with -1 for an indeterminate step or with a 0–100 percentage; it is invoked
        /// without a null check, so a handler must be attached before WorkerFunction runs.
        /// </summary>
        public event ProgressEventHandler OnProgress;

        /// <summary>
        /// Holds the LRS, GenericFile and Statsfile tracking tables; it is null until LoadMetadata
        /// runs, and SaveMetadata does nothing while it is null.
        /// </summary>
        private DataSet metadata;
        /// <summary>
        /// Set only by RequestAbort and never reset inside this class, so once set every later file
        /// loop of this instance stops at its next check.
        /// </summary>
        private bool shouldAbort = false;
        /// <summary>
        /// Per-feature settings store named "hermes"; UploadStatsEvents fetches the same named
        /// store again through GetInstance instead of using this field.
        /// </summary>
        private Agilent.InstrDiag.Ctrl.IUserSettings Settings = null;

        public HermesActivity()
        {
            // Settings is bound once here, before WorkerFunction can read the installed-software
            // timestamp from it.
            GUID = Guid.NewGuid();
            Settings = UserSettings.GetInstance("hermes");
        }

        public void RequestAbort()
        {
            // An upload already in progress is not interrupted; the flag is only read between
            // files, after each short sleep.
            shouldAbort = true;
        }

        /// <summary>
        /// Returns true on every path, including the early exits for a disabled setting, refused
        /// consent and a missing ruleset; the upload steps handle their own errors, so a failing
        /// step does not stop the later ones.
        /// </summary>
        public bool WorkerFunction()
        {
            // If Hermes is disabled in the user settings
            // we need to exit immediately:
            if (AppSet.Settings.HermesActive == false)
            {
                FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Skipping as hermes is disabled");
                return true;
            }

            // getting marketing consent
            var consentTask = ConsentController.Instance.GetAnswerAskUserBoxIfNoRecentAnswer("anonymized_telemetry", null, false);
            consentTask.Wait(); // we need to wait here as the remainder may only be executed if we got one at least now

            // Hermes may run without any question beeing present and therefore
            // without any marketing consent, but if we have an answer, we will
            // also disable Hermes if it is not given.
            var givenAnswer = consentTask.Result;

            // A null answer means no consent question applies, so the pass continues without a
            // consent decision instead of skipping.
            if (givenAnswer != null)
            {
                // Only a first answer value of 1 counts as consent; any other value is treated as
                // refusal, and the controller is informed in both cases before a refusal ends the
                // pass.
                var answer = givenAnswer.Answer.First() == 1;

                HermesController.Instance.HandleDataCollectionConsentChange(answer);
                if (answer == false)
                {
                    FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Skipping as no consent given!");
                    return true;
                }
            }
            else
            {
                FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: CS Query returned null (not relevant for region)");
            }


            // Before we do anything, we will load the upload status
            LoadMetadata();
            
            // Now lets get the latest ruleset from the server...
            var rules = DownloadRuleSet();

            // If we don't have a ruleset we can't do anything at all
            if (rules == null)
            {
                // Without a ruleset no step knows what to send, so the pass ends here while still
                // reporting success.
                return true;
            }

            // Now we can start processing the Outbox
            // The Outbox is the place where our drivers put data which should be uploaded to Labadvisor, aka Hermes
            // This is useful for "rare" events which have to possiblity to occur on the customers computers...

            // 1. Upload an anonymized version of the Statsfile(s)
            if (rules.SendStatsfile == true)
            {
                // Both stats uploads depend on the same SendStatsfile flag; the file goes first,
                // then the event batch, each with its own time checks.
                UploadStatsFile(rules);
                UploadStatsEvents(rules);
            }

            // 2. Search SharedSettings folder for DeviceData files to upload:
            UploadDeviceAndInstrumentInfo(rules);

            // 3. Search the internal Outbox to check wether anonymized information is available to be sent:
            UploadOutbox(rules);

            // 4. now search for the data files
            UploadLRSFiles(rules);

            // 5. Installed Software (LA only) report Collection
            InstalledSoftware(rules);

            // 6. Download, Run and Upload any custom processing modules
            RunCustomProcessors(rules);

            // Reached after all six steps; an abort during a step still lands here because the
            // steps return normally when they see shouldAbort.
            return true;
        }

        /// <summary>
        /// On success the parsed ruleset is stored in AppSet.HermesRules and returned; on any
        /// exception the error is logged and whatever AppSet.HermesRules already held is returned,
        /// so a ruleset from an earlier pass in the same process is reused and null comes back only
        /// if none was ever fetched.
        /// </summary>
        private HermesRuleset DownloadRuleSet()
        {
            // Progress messages in this class are mostly shown only at product level DEV or above;
            // other levels run the same work silently.
            if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
            {
                OnProgress(-1, Strings.Hermes_TryDownloadingRules);
            }
            FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Downloading rules..");
            try
            {
                // we need to track that we communicate with the correct LabAdvisor web servers
                ServicePointManager.ServerCertificateValidationCallback = (obj, X509certificate, chain, errors) =>
                {
                    // requests to other hosts get the default validation result
                    HttpWebRequest request = obj as HttpWebRequest;
                    // The callback is installed on ServicePointManager and so applies to every
                    // later HttpWebRequest in the process; requests to any other host keep the
                    // usual rule of accepting only when there are no policy errors.
                    if (request != null && !String.Equals(request.RequestUri.Host, new Uri(RULESET_URL).Host, StringComparison.OrdinalIgnoreCase))
                        return errors == System.Net.Security.SslPolicyErrors.None;

                    // here we compare only the thumbprint
                    var certHash = X509certificate.GetCertHashString();
                    // The expected value comes from the embedded resources, so pinning a different
                    // server certificate means changing that resource.
                    var expectedCertHash = Agilent.InstrDiag.Properties.Resources.ValidHermesServerCertHash;

                    // For the ruleset host only the certificate hash string is compared, exactly
                    // and case-sensitively, and chain or name errors are ignored when it matches;
                    // a sender that is not an HttpWebRequest also ends up here.
                    if (certHash == expectedCertHash)
                        return true;
                    else
                        return false;
                };

                // test if user is in the Agilent Network:
                bool inAgilentNetwork = false;
                // Guid.Empty is sent when the installation ID cannot be read.
                Guid uniqueInstallationID = Guid.Empty;
                try
                {
                    // Both lookups share one try block, so if either throws, the defaults false
                    // and Guid.Empty are sent instead of failing the ruleset request.
                    inAgilentNetwork = Environment.UserDomainName.ToUpperInvariant().StartsWith("AGILENT");
                    uniqueInstallationID = StatsController.Instance.IUID;
                }catch(Exception)
                { }

                // This JSON body tells the server which version, product level and installation is
                // asking, so the ruleset it returns can differ per client.
                string postData = JsonConvert.SerializeObject(new
                {
                    AppVersion = AppSet.Settings.AppVersionNumeric,
                    ProductLevel = AppSet.Settings.ProductLevelInt,
                    DevBuild = AppSet.Settings.DevBuild,
                    InAgilentNetwork = inAgilentNetwork,
                    IUID = uniqueInstallationID
                });

                // The request body is sent as UTF-8 JSON, matching the ContentType set below.
                byte[] byteArray = Encoding.UTF8.GetBytes(postData);
                
                // WebRequest.Create returns an HttpWebRequest for an https URL, which is what the
                // cast relies on.
                var webRequest = WebRequest.Create(RULESET_URL) as HttpWebRequest;
                webRequest.Method = "POST";
                webRequest.Accept = "application/json";
                webRequest.ContentType = "application/json";
                // The body has to be written and the stream closed before GetResponse sends the
                // request.
                Stream dataStream = webRequest.GetRequestStream();
                dataStream.Write(byteArray, 0, byteArray.Length);
                dataStream.Close();

                // GetResponse throws a WebException for error status codes, which the catch below
                // logs, and the cached ruleset is returned instead.
                var response = webRequest.GetResponse();
                var responseStream = response.GetResponseStream();
                var responseStreamReader = new StreamReader(responseStream, Encoding.UTF8);
                var responseData = responseStreamReader.ReadToEnd();
                responseStreamReader.Close();
                // The parsed ruleset replaces the global copy, so every later step in this pass
                // and any later failed download use this version.
                AppSet.HermesRules = JsonConvert.DeserializeObject<HermesRuleset>(responseData);
                FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Anonymized statistic upload enabled");
            }
            catch (System.Exception exp)
            {
                // Catches every failure of this method, including certificate rejection, network
                // errors and malformed JSON.
                FileLogger.Write(LogCategory.Exception, LogLevel.Error, "Failed to download rulesfile", exp);
            }

            // May be a ruleset cached from an earlier pass when this download failed.
            return AppSet.HermesRules;
            
        }

        /// <summary>
        /// Sends all queued stats events in one JSON document when the count or age threshold is
        /// met; for example 30 events with the last send 8 hours ago are held back, while 51 events
        /// or a last send 13 hours ago trigger an upload.
        /// </summary>
        private void UploadStatsEvents(HermesRuleset rules)
        {
            // With no stored timestamp the default DateTime.MinValue makes the elapsed time huge,
            // so the first pass on a machine always sends.
            var since = DateTime.UtcNow - Agilent.InstrDiag.Ctrl.UserSettings.GetInstance("hermes").Get<DateTime>("statsevents_lastsent", DateTime.MinValue);
            if (StatsController.Instance.EventCount > STATS_EVENTS_SENDCOUNT_THRESHOLD || since > TimeSpan.FromDays(STATS_EVENTS_SEND_MAX_AGE_DAYS))
            {
                // The timestamp is stored before the upload, so even a failed upload resets the
                // 12-hour clock and the next attempt waits for it unless the count passes 50.
                Agilent.InstrDiag.Ctrl.UserSettings.GetInstance("hermes").Set<DateTime>("statsevents_lastsent", DateTime.UtcNow);

                FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Sending statsevents Eventcount: "+StatsController.Instance.EventCount+" TimeSince: "+since);

                // Typed dynamic so that upload["Events"].Add below binds at run time to the List
                // stored in the dictionary.
                dynamic upload = new Dictionary<string, object>();
                upload["IUID"] = StatsController.Instance.IUID;
                upload["Events"] = new List<object>();

                // A snapshot of the events; only these are removed after a successful upload, so
                // events added while the upload runs stay queued for the next pass.
                var eventsToSend = StatsController.Instance.Events.ToList();

                foreach (var e in eventsToSend)
                {
                    // Each stored payload is parsed back into a JSON object so the batch embeds
                    // objects instead of escaped strings.
                    dynamic o = JsonConvert.DeserializeObject(e.JSONPayload);
                    upload["Events"].Add(o);
                }

                string s = JsonConvert.SerializeObject(upload);
                OnProgress(-1, Strings.Hermes_UploadingStatistics);

                try
                {
                    // EntireFilePerRequest sends the whole serialized batch in a single request.
                    using (var client = new HermesClient())
                    {
                        client.AppId = HERMES_APPID_STATSEVENTS;
                        client.TransferMode = UploadTransferMode.EntireFilePerRequest;
                        client.Upload(s);
                    }
                    // Reached only when Upload returned without throwing; on failure the events
                    // stay queued and are sent again later.
                    StatsController.Instance.BunchRemoveEvents(eventsToSend);
                }catch(Exception exp)
                {
                    FileLogger.Write(LogCategory.Exception, LogLevel.Error, "Upload of Stats Events failed", exp);
                }

            }else
            {
                // Logged every time the thresholds are not met, with the current count and elapsed
                // time.
                FileLogger.Write(LogCategory.Application, LogLevel.Information, "Not sending statisticsevents, conditions not met! events: " + StatsController.Instance.EventCount + " since: " + since);
            }

        }

        /// <summary>
        /// Uploads the stats file at most once per STATS_FILE_SEND_FREQUENCY_DAYS; for example a
        /// last upload 3.5 days ago skips this pass and one 8 days ago sends again. Any failure is
        /// logged and leaves the stored date unchanged, so the next pass retries.
        /// </summary>
        private void UploadStatsFile(HermesRuleset rules)
        {
            // No stats file on disk means nothing to send and no log entry.
            if (File.Exists(StatsController.Instance.FilePath))
            {
                try
                {
                    OnProgress(-1, Strings.Hermes_CheckingStatsFile);
                    DataTable statsfileTable = metadata.Tables["Statsfile"];
                    // The Statsfile table holds at most one row, because a successful upload
                    // clears it before adding the new date; an empty table means no upload has
                    // been recorded yet.
                    DataRow[] soughtRows = statsfileTable.Select();
                    if (soughtRows != null && soughtRows.Count() > 0)
                    {
                        // Check here if we need to send the stats file
                        DateTime lastUpload = (DateTime)soughtRows[0]["LastUpload"];

                        // TotalDays is fractional, so 6.9 days still counts as too recent.
                        if (DateTime.UtcNow.Subtract(lastUpload).TotalDays < STATS_FILE_SEND_FREQUENCY_DAYS)
                        {
                            FileLogger.Write(LogCategory.Application, LogLevel.Information, "Not uploading Statsfile because upload was already done " + DateTime.UtcNow.Subtract(lastUpload).TotalDays + " days ago! (< " + STATS_FILE_SEND_FREQUENCY_DAYS + " days)");
                            return;
                        }
                    }
                    FileLogger.Write(LogCategory.Application, LogLevel.Information, "Starting to upload Statsfile");
                    // FileShare.ReadWrite lets other code keep writing the stats file while it is
                    // being read for upload.
                    using (FileStream stream = File.Open(StatsController.Instance.FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                    {
                        OnProgress(-1, Strings.Hermes_UploadingStatsFile);
                        using (var client = new HermesClient())
                        {
                            client.AppId = HERMES_APPID_STATSFILE;
                            client.TransferMode = UploadTransferMode.EntireFilePerRequest;
                            client.Upload(stream);
                        }
                        // Clearing before adding keeps exactly one LastUpload row, which is the
                        // one read on the next check.
                        statsfileTable.Clear();
                        statsfileTable.Rows.Add(DateTime.UtcNow);
                        // Saved only after a successful upload; an exception skips this and the
                        // date stays as it was.
                        SaveMetadata();
                    }
                }
                catch (Exception exp)
                {
                    FileLogger.Write(LogCategory.Exception, LogLevel.Error, "Upload of Statsfile failed", exp);

                }
            }
        }

        /// <summary>
        /// Returns the SHA-256 of the file as lowercase hex without separators, 64 characters; only
        /// IOException is turned into false, and any other exception reaches the caller.
        /// </summary>
        private bool TryGetFileHash(string path, out string hash)
        {
            try
            {
                var dataBytes = File.ReadAllBytes(path);
                using (var sha1 = System.Security.Cryptography.SHA256.Create())
                {
                    // BitConverter.ToString yields pairs like "AB-CD", so the dashes are removed
                    // and the result lowercased to give a stable key for comparison with stored
                    // hashes.
                    hash = BitConverter.ToString(sha1.ComputeHash(File.ReadAllBytes(path))).Replace("-", "").ToLowerInvariant();
                    return true;
                }
            }
            catch (IOException)
            {
                hash = null;
                return false;
            }
        }

        /// <summary>
        /// Stages the files directly inside folderPath (subfolders are not searched) into gTable,
        /// keyed by path relative to RootPath: a new file gets a new row with LastUpload MinValue,
        /// a file whose hash changed has its existing row re-staged with its LastUpload kept, and
        /// an unchanged file is left alone.
        /// </summary>
        private void AddFolder(DataTable gTable, string folderPath, bool deleteAfterUpload = false)
        {
            if (!Directory.Exists(folderPath))
            {
                return;
            }

            var fileList = Directory.GetFiles(folderPath);
            foreach (var file in fileList)
            {
                // this is a time consuming task and thus we allow to be aborted here.
                Thread.Sleep(20);
                // On abort the rows staged so far are saved so the work is not lost.
                if (shouldAbort)
                {
                    SaveMetadata();
                    return;
                }
                // Replace removes every occurrence of RootPath; a file outside RootPath keeps its
                // absolute path, and Path.Combine later returns that absolute path unchanged.
                var relativePath = file.Replace(AppSet.Settings.RootPath, "");
                // The leading backslash is removed because Path.Combine would treat "\name" as
                // rooted and drop RootPath when the path is rebuilt.
                if (relativePath.StartsWith("\\"))
                {
                    relativePath = relativePath.Substring(1);
                }

                // Compared case-insensitively, but it only matches when the relative path is
                // exactly that name, that is, a file lying directly in RootPath.
                if (relativePath.ToLowerInvariant() == "sharedconfig.sqlite3")
                {
                    // skip this
                    continue;
                }

                // Files that cannot be read with an IOException are skipped this time and looked
                // at again on the next pass.
                if (TryGetFileHash(file, out var hash))
                {
                    // Single quotes are doubled for the DataTable.Select literal, so a file named
                    // it's.xml becomes 'it''s.xml' in the filter.
                    var escapedPath = relativePath.Replace("'", "''");
                    // if this hash is already present we will skip adding the entry
                    if (gTable.Select($"Filename = '{escapedPath}' AND Hash = '{hash}'").Count() == 0)
                    {

                        // Filename is a unique column, so this finds at most one row, the earlier
                        // entry for the same file with an older hash.
                        var result = gTable.Select($"Filename = '{escapedPath}'");

                        DataRow row = null;

                        if (result.Count() != 0)
                        {
                            // We have a candidate to update
                            row = result[0];
                        }
                        else
                        {
                            // we have a new one
                            row = gTable.NewRow();
                            gTable.Rows.Add(row);
                            // MinValue makes CheckStagedForUploadTimeExceeded promote a new file
                            // on its first check, whatever the re-send interval is.
                            row["LastUpload"] = DateTime.MinValue;
                        }

                        row["Filename"] = relativePath;
                        // StagedForUpload rows wait here until CheckStagedForUploadTimeExceeded
                        // promotes them to ToBeUploaded.
                        row["Status"] = "StagedForUpload";
                        row["Hash"] = hash;
                        // Overwritten on every re-stage, so the last caller to stage a file
                        // decides whether it is deleted after upload.
                        row["DeleteAfterUpload"] = deleteAfterUpload;
                    }
                }
            }
            // One save at the end of the folder scan covers all rows added or changed in it.
            SaveMetadata();
        }


        /// <summary>
        /// Stages every file in the numbered subfolders of Internal\Outbox for deletion after
        /// upload, promotes every staged row at once (interval 0), then uploads each ToBeUploaded
        /// row of GenericFile with the application ID taken from its subfolder name. Rows are not
        /// filtered by folder, so any GenericFile row still in ToBeUploaded or StagedForUpload from
        /// the device step also passes through here.
        /// </summary>
        private void UploadOutbox(HermesRuleset rules)
        {
            DataTable gTable = metadata.Tables["GenericFile"];
            if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
            {
                OnProgress(-1, Strings.Hermes_CheckingOutboxFiles);
            }

            string root = AppSet.Settings.RootPath;
            // Outbox files live under RootPath\Internal\Outbox\<number>\, and the number becomes
            // the upload AppId.
            var outboxPath = Path.Combine(Path.Combine(root, "Internal"), "Outbox");
            // Get all Files in the Outbox and its subfolder:
            if (Directory.Exists(outboxPath))
            {
                // Only subdirectories are scanned; files lying directly in the Outbox folder are
                // never staged.
                var dirList = Directory.GetDirectories(outboxPath);

                foreach (var dir in dirList)
                {
                    AddFolder(gTable, dir, deleteAfterUpload: true);
                }
            }

            // Check here if we need to flag some files for reupload because they where staged too long...
            CheckStagedForUploadTimeExceeded(gTable.Select("Status = 'StagedForUpload'"), 0);
            // Counts processed rows only for the progress percentage.
            int outboxCounter = 0;
            var filesToBeUploaded = gTable.Select("Status = 'ToBeUploaded'");
            foreach (DataRow row in filesToBeUploaded)
            {
                outboxCounter++;
                if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
                {
                    // Percentage of rows reached so far; the 3rd of 12 rows shows 25.
                    OnProgress((int)((float)outboxCounter / (float)filesToBeUploaded.Count() * 100), String.Format(Strings.Hermes_UploadingFilesXofY, outboxCounter.ToString(), filesToBeUploaded.Count().ToString()));
                }
                // A 50 ms pause per file keeps the background load low and gives abort a chance
                // before each upload.
                Thread.Sleep(50);
                if (shouldAbort)
                {
                    // Rows not reached keep their ToBeUploaded status and are picked up on the
                    // next pass.
                    break;
                }

                try
                {
                    bool shouldAnonymize = false;
                    uint appId = 0;
                    string outboxFilename = (string)row["Filename"];
                    string filepath = Path.Combine(AppSet.Settings.RootPath, outboxFilename);

                    if (outboxFilename.Contains("Outbox"))
                    {
                        // determine corresponding application id:
                        Match m = Regex.Match(outboxFilename, @".*Outbox\\([0-9]+)\\.*");
                        // A path such as Internal\Outbox\42\data.json yields appId 42 from the
                        // captured digits.
                        if (m.Groups.Count == 2)
                        {
                            appId = uint.Parse(m.Groups[1].Value);
                        }
                    }
                    else
                    {
                        // Rows whose path does not contain Outbox are marked UnknownType and are
                        // not selected by this loop again.
                        row["Status"] = "UnknownType";
                        SaveMetadata();
                        continue;
                    }

                    // Outbox files are always sent unanonymized here, with shouldAnonymize left
                    // false.
                    UploadOutboxFile(filepath, row, appId, shouldAnonymize, HermesAnonymizer.OutboxFileTypes.Outbox);

                }
                catch (WebException exp)
                {
                    // A WebException without an HTTP response, such as a connection failure,
                    // matches none of these branches and the loop moves on with the row's status
                    // unchanged.
                    if (exp.Response is HttpWebResponse)
                    {
                        if ((exp.Response as HttpWebResponse).StatusCode == HttpStatusCode.RequestEntityTooLarge)
                        {
                            // 413 and 400 are treated as problems with this file only, so the row
                            // is marked and the loop moves on to the next one.
                            row["Status"] = "TooLarge";
                            SaveMetadata();
                            continue;
                        }
                        else if ((exp.Response as HttpWebResponse).StatusCode == HttpStatusCode.BadRequest)
                        {
                            row["Status"] = "BadRequest";
                            SaveMetadata();
                            continue;
                        }
                        else // critical error case: we can abort now..
                        {
                            // Any other HTTP status is treated as a server-side problem: the row
                            // is reset for a retry and the rest of the outbox waits for the next
                            // pass.
                            row["Status"] = "ToBeUploaded";
                            SaveMetadata();
                            break;
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    FileLogger.Write(LogCategory.Exception, LogLevel.Error, "Upload of File failed", exp);
                    // An unexpected exception also stops the loop, leaving this row queued for the
                    // next pass.
                    row["Status"] = "ToBeUploaded";
                    SaveMetadata();
                    break;
                }
            }
        }

        /// <summary>
        /// Stages files from AppDataPath (not deleted after upload), promotes staged rows older
        /// than 14 days, then classifies each ToBeUploaded row by file name into device XML or
        /// instrument data XML and uploads it according to the matching rule.
        /// </summary>
        private void UploadDeviceAndInstrumentInfo(HermesRuleset rules)
        {
            var gTable = metadata.Tables["GenericFile"];
            if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
            {
                OnProgress(-1, Strings.Hermes_CheckingDeviceInfoFiles);
            }

            // DataXMLs are stored in the AppData folder...
            AddFolder(gTable, AppSet.Settings.AppDataPath);

            // Check here if we need to flag some files for resending because they where staged too long...
            CheckStagedForUploadTimeExceeded(gTable.Select("Status = 'StagedForUpload'"), DEVICE_FILES_SEND_FREQUENCY_DAYS);

            int counter = 0;
            var filesToBeUploaded = gTable.Select("Status = 'ToBeUploaded'");
            foreach (DataRow row in filesToBeUploaded)
            {
                counter++;
                if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
                {
                    OnProgress((int)((float)counter / (float)filesToBeUploaded.Count() * 100), String.Format(Strings.Hermes_UploadingFilesXofY, counter.ToString(), filesToBeUploaded.Count().ToString()));
                }
                Thread.Sleep(50);
                if (shouldAbort)
                {
                    break;
                }

                try
                {
                    bool shouldAnonymize = false;
                    uint appId = 0;
                    string outboxFilename = (string)row["Filename"];
                    string filepath = Path.Combine(AppSet.Settings.RootPath, outboxFilename);
                    // For a name such as G1234A-ABC123.xml the groups are G1234A and ABC123, and
                    // they are matched against the rules as "G1234A:ABC123".
                    Regex dataXmlUidRegex = new Regex(@"([GK][0-9]{4}[A-Z])-([A-Z0-9]+).xml");

                    var dataXmlMatch = dataXmlUidRegex.Match(Path.GetFileName(outboxFilename));
                    HermesAnonymizer.OutboxFileTypes fileType = HermesAnonymizer.OutboxFileTypes.DeviceDataXML;

                    if (dataXmlMatch.Success)
                    {
                        DeviceInfoRule deviceInfoRule = null;
                        // The first rule whose ModuleUID pattern matches wins, so the order of
                        // DeviceInfoRules sent by the server matters.
                        foreach (var deviceRule in rules.DeviceInfoRules)
                        {
                            if (deviceRule.ModuleUID.IsMatch(dataXmlMatch.Groups[1].Value + ":" + dataXmlMatch.Groups[2].Value))
                            {
                                deviceInfoRule = deviceRule;
                                break;
                            }
                        }

                        if (deviceInfoRule == null)
                        {
                            // NoRuleMatches is not selected again; the file returns to the queue
                            // only when its hash changes and AddFolder re-stages it.
                            row["Status"] = "NoRuleMatches";
                            SaveMetadata();
                            continue;
                        }
                        else
                        {
                            shouldAnonymize = deviceInfoRule.Anonymize;
                            // The anonymized and plain device uploads use different AppIds, chosen
                            // from the rule's Anonymize flag.
                            appId = (uint)(shouldAnonymize ? HERMES_APPID_ANON_DEVICEXML : HERMES_APPID_DEVICEXML);

                            if (deviceInfoRule.Anonymize)
                            {
                                // This status is short-lived: the file is uploaded in the same
                                // iteration and UploadOutboxFile or the catch blocks overwrite it.
                                row["Status"] = "ToBeUploadedAnonymized";
                            }
                            else
                            {
                                row["Status"] = "ToBeUploaded";
                            }
                            SaveMetadata();
                        }
                    }
                    else if (Path.GetFileName(outboxFilename) == "EvlaLin.Data2.xml")
                    {
                        // Instrument Data xml...
                        fileType = HermesAnonymizer.OutboxFileTypes.InstrumentDataXML;
                        // Only the file named EvlaLin.Data2.xml is treated as instrument data;
                        // SendData controls whether it is sent at all, and Anonymize controls the
                        // form.
                        if(rules.SendInstrumentDataRule.SendData)
                        {
                            shouldAnonymize = rules.SendInstrumentDataRule.Anonymize;
                            appId = (uint)(shouldAnonymize ? HERMES_APPID_ANON_DATAXML : HERMES_APPID_DATAXML);
                        }else
                        {
                            row["Status"] = "NoRuleMatches";
                            SaveMetadata();
                            continue;
                        }
                    }
                    else
                    {
                        // Any other file found in AppDataPath is marked UnknownType once it has
                        // been promoted.
                        row["Status"] = "UnknownType";
                        SaveMetadata();
                        continue;
                    }

                    // UploadOutboxFile does the existence, size, anonymization and status
                    // handling; exceptions from the upload itself arrive in the catch blocks
                    // below.
                    UploadOutboxFile(filepath, row, appId, shouldAnonymize, fileType);

                }
                catch (WebException exp)
                {
                    // Same status handling as in UploadOutbox: 413 and 400 mark the file and
                    // continue, while other HTTP errors and unexpected exceptions stop the loop.
                    if (exp.Response is HttpWebResponse)
                    {
                        if ((exp.Response as HttpWebResponse).StatusCode == HttpStatusCode.RequestEntityTooLarge)
                        {
                            row["Status"] = "TooLarge";
                            SaveMetadata();
                            continue;
                        }
                        else if ((exp.Response as HttpWebResponse).StatusCode == HttpStatusCode.BadRequest)
                        {
                            row["Status"] = "BadRequest";
                            SaveMetadata();
                            continue;
                        }
                        else // critical error case: we can abort now..
                        {
                            row["Status"] = "ToBeUploaded";
                            SaveMetadata();
                            break;
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    FileLogger.Write(LogCategory.Exception, LogLevel.Error, "Upload of File failed", exp);
                    row["Status"] = "ToBeUploaded";
                    SaveMetadata();
                    break;
                }
            }
        }

        /// <summary>
        /// Tracks gzipped result files in the Results folder through four passes over the LRS
        /// table: register new files and reset stale statuses, parse each new file's library,
        /// object and module ID, match them against LRSRules, and upload the matches. Returns false
        /// when aborted and true otherwise.
        /// </summary>
        private bool UploadLRSFiles(HermesRuleset rules)
        {
            if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
            {
                OnProgress(-1, Strings.Hermes_CheckingLRSFiles);
            }
            FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Processing LRS Files");
            // The Results folder path is built here and also used to rebuild full paths from the
            // stored file names.
            var resultsPath = Path.Combine(AppSet.Settings.RootPath, "Results");
            
            var lrsTable = metadata.Tables["LRS"];

            // Step 1. Update Metadata with found files
            var fileList = Directory.GetFiles(resultsPath);
            // Rows are keyed by file name alone, without the folder, so only the Results folder
            // itself is tracked.
            foreach (string file in fileList)
            {
                if (lrsTable.Select($"Filename = '{Path.GetFileName(file).Replace("'", "''")}'").Count() == 0)
                {
                    // Values go in column order Filename, Status, UploadDate as created by
                    // LoadMetadata, so adding or reordering columns there changes what this line
                    // sets; LRSInfoParsed takes its default false.
                    lrsTable.Rows.Add(Path.GetFileName(file), "New", DateTime.UtcNow);
                }
            }

            // Check for resend:
            //  1. Upload Date not set but status is set to something else than new ->resend, session to new: (Users folder was copied later)
            //  2. Status not set -> status new (not likely to happen)
            //  3. Upload date not set -> status new (not likely to happen)
            //  4. Upload date is before rule is applicable -> already uploaded, but new rules were added: Check BadRequest is not set
            foreach (DataRow row in lrsTable.Rows)
            {
                try
                {
                    // Uploading means an earlier pass stopped in the middle of an upload, so the
                    // file is sent again from New.
                    if (row["Status"] == null || (string)row["Status"] == "Uploading")
                    {
                        row["Status"] = "New";
                    }

                    // Files uploaded before the ruleset's LRSFileReuploadUploadedBefore date are
                    // reconsidered. The condition below is true when Status is null or Uploaded,
                    // and those rows go back to New.
                    if (row["UploadDate"] == null || ((DateTime)row["UploadDate"]) < rules.LRSFileReuploadUploadedBefore)
                    {
                        // Only do this if no bad request was hit...
                        if (!(row["Status"] != null && (string)row["Status"] != "Uploaded"))
                        {
                            row["Status"] = "New";
                        }
                    }
                }
                catch (Exception)
                {
                    // A DBNull Status or UploadDate makes one of the casts above throw, and the
                    // row is repaired here as a fresh New entry.
                    row["UploadDate"] = DateTime.UtcNow;
                    row["Status"] = "New";
                }
            }
            // All status resets are saved before the slower parsing pass starts.
            SaveMetadata();


            FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Starting to parse LRSFiles");
            // Step 2. Process new files:
            int counter = 0;
            // Counts only the files parsed without error, for the log line after the loop.
            int foundFiles = 0;
            // Rows loaded from older metadata files have LRSInfoParsed set to false by
            // LoadMetadata, so they are parsed here too.
            var lrsFilesToBeParsed = lrsTable.Select("LRSInfoParsed = false");
            foreach (DataRow row in lrsFilesToBeParsed)
            {
                counter++;
                if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
                {
                    OnProgress((int)((float)counter / (float)lrsFilesToBeParsed.Count() * 100), string.Format(Strings.Hermes_IndexingLRSFilesXofY, counter.ToString(), lrsFilesToBeParsed.Count().ToString()));
                }

                // 100 ms per file keeps the decompressing and XML parsing from loading the machine
                // and gives abort a chance.
                Thread.Sleep(TimeSpan.FromMilliseconds(100));

                // Returning here skips the rule and upload passes; the rows parsed so far have
                // already been saved.
                if (shouldAbort)
                    return false;

                // The stored name is combined again with the Results folder.
                string filepath = Path.Combine(resultsPath, (string)row["Filename"]);
                try
                {
                    // Need to unzip first
                    if (!(bool)row["LRSInfoParsed"])
                    {
                        // Marked parsed before parsing, so a file that fails to decompress or load
                        // is not tried again, and its LibName, ObjectName and ModuleUID stay
                        // empty, which leaves it with no matching rule.
                        row["LRSInfoParsed"] = true;

                        using (var fileToDecompress = File.OpenRead(filepath))
                        {
                            using (var decompressionStream = new GZipStream(fileToDecompress, CompressionMode.Decompress, false))
                            {
                                var doc = XDocument.Load(decompressionStream);
                                // Reads the first TEST/LIB element and, from it, LIBNAME and
                                // OBJECTNAME, plus the first MODULE_UID anywhere in the document;
                                // the three values are what Step 3 matches against each rule.
                                var testXml = doc.XPathSelectElement($"//TEST/LIB");
                                row["LibName"] = testXml?.XPathSelectElement("LIBNAME")?.Value;
                                row["ObjectName"] = testXml?.XPathSelectElement("OBJECTNAME")?.Value;
                                row["ModuleUID"] = doc.XPathSelectElement("//MODULE_UID")?.Value;
                                foundFiles++;
                            }
                        }
                    }


                    // Saved after each file so parsing progress survives an abort or a crash.
                    SaveMetadata();
                }
                catch (Exception)
                {
                }
            }
            // The count excludes files that threw while being parsed.
            FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Parsed " + foundFiles.ToString(CultureInfo.InvariantCulture) + " LRS Files");
            SaveMetadata();


            // Step 3. Check all saved,not uploaded LRSFiles for applicable rules
            lrsFilesToBeParsed = lrsTable.Select("Status = 'New' OR Status = 'NoRuleMatches'");
            // Rows in NoRuleMatches are checked again on every pass, so a newly added server rule
            // applies to files seen earlier.
            FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Checking known LRS files against rules");

            if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
            {
                OnProgress(-1, Strings.Hermes_CheckingLRSUploadRules);
            }

            foreach (DataRow row in lrsFilesToBeParsed)
            {
                // A rule applies only when all three patterns match, and the first such rule in
                // LRSRules wins.
                LRSRule applicableRule = null;
                foreach (var rule in rules.LRSRules)
                {
                    // A row missing any of the three parsed values matches no rule and ends up in
                    // NoRuleMatches.
                    if (row["LibName"]?.GetType() != typeof(DBNull) &&
                          row["ObjectName"]?.GetType() != typeof(DBNull) &&
                      row["ModuleUID"]?.GetType() != typeof(DBNull))
                    {
                        if (rule.LibName.IsMatch((string)row["LibName"]) && rule.ObjectName.IsMatch((string)row["ObjectName"]) && rule.ModuleUID.IsMatch((string)row["ModuleUID"]))
                        {
                            applicableRule = rule; break;
                        }
                    }
                }

                if (applicableRule == null)
                {
                    // Not saved here; the status is written by the next SaveMetadata call, at the
                    // latest in the upload pass.
                    row["Status"] = "NoRuleMatches";
                }
                else
                {
                    if (applicableRule.Anonymize)
                        row["Status"] = "ToBeUploadedAnonymized";
                    else
                        row["Status"] = "ToBeUploaded";

                    // Saved as soon as a rule matches, so a pass stopped before the upload still
                    // keeps the classification.
                    SaveMetadata();
                }
            }


            // Step 4. Upload files:
            lrsFilesToBeParsed = lrsTable.Select("Status = 'ToBeUploadedAnonymized' OR Status = 'ToBeUploaded'");
            // The counter is reset so the upload progress counts from 1 again.
            counter = 0;
            FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: " + lrsFilesToBeParsed.Count().ToString(CultureInfo.InvariantCulture) + " LRS files to be uploaded");
            foreach (DataRow row in lrsFilesToBeParsed)
            {
                counter++;
                if (AppSet.Settings.ProductLevel >= ProductLevel.DEV)
                {
                    OnProgress((int)((float)counter / (float)lrsFilesToBeParsed.Count() * 100), String.Format(Strings.Hermes_UploadingLRSFilesXofY, counter.ToString(), lrsFilesToBeParsed.Count().ToString()));
                }

                Thread.Sleep(TimeSpan.FromMilliseconds(100));
                // Whether to anonymize is taken from the status set in Step 3, so a row left from
                // an earlier pass keeps the decision made then.
                bool shouldAnonymize = ((string)row["Status"] == "ToBeUploadedAnonymized");
                if (shouldAbort)
                {
                    return false;
                }

                string filepath = Path.Combine(resultsPath, (string)row["Filename"]);
                // Files removed from Results after being registered are marked FileMissing and not
                // selected again.
                if (!File.Exists(filepath))
                {
                    row["Status"] = "FileMissing";
                    SaveMetadata();
                    continue;
                }

                var fileInfo = new FileInfo(filepath);
                // The size checked is that of the compressed file; the decompressed data sent can
                // be larger.
                if (fileInfo.Length > MAX_FILE_SIZE)
                {
                    row["Status"] = "TooLarge";
                    SaveMetadata();
                    continue;
                }

                // The GZipStream below owns this stream (leaveOpen is false) and closes it when
                // its using block ends.
                FileStream sourceStream = File.OpenRead(filepath);
                // Uploading is persisted before sending, so if the process dies mid-upload the
                // reset pass turns the row back to New next time.
                row["Status"] = "Uploading";
                SaveMetadata();

                try
                {
                    // need to unzip first
                    using (GZipStream decompressionStream = new GZipStream(sourceStream, CompressionMode.Decompress, false))
                    {
                        using (var dataInMemory = new MemoryStream())
                        {

                            // Decompress here!
                            CopyTo(decompressionStream, dataInMemory);
                            // The MemoryStream has to be rewound after the copy, or the upload
                            // would read from its end and send nothing.
                            dataInMemory.Seek(0, SeekOrigin.Begin);

                            FileLogger.Write(LogCategory.Application, LogLevel.Information, "Hermes activity: Uploading LRS file " + filepath + " a:" + shouldAnonymize.ToString());
                            // The AppId depends on the status set in Step 3, so anonymized LRS
                            // uploads carry the ANON_ ID.
                            using (var client = new HermesClient
                            {
                                AppId = (uint)(shouldAnonymize ? HERMES_APPID_ANON_LRSFILE : HERMES_APPID_LRSFILE),
                                TransferMode = UploadTransferMode.EntireFilePerRequest
                            })
                            {
                                if (shouldAnonymize)
                                {
                                    // AnonymizeLRS builds a separate stream from the decompressed
                                    // data, which is what gets sent.
                                    using (var anonymousStream = HermesAnonymizer.AnonymizeLRS(dataInMemory))
                                    {
                                        client.Upload(anonymousStream);
                                    }
                                }
                                else
                                {
                                    client.Upload(dataInMemory);
                                }
                            }

                            // UploadDate is what the reset pass later compares with
                            // LRSFileReuploadUploadedBefore to decide on a re-upload.
                            row["Status"] = "Uploaded";
                            row["UploadDate"] = DateTime.UtcNow;
                            SaveMetadata();
                        }
                    }
                }
                catch (WebException exp)
                {
                    // A WebException without an HTTP response leaves the row in Uploading, and the
                    // reset pass sets it back to New on the next run.
                    if (exp.Response is HttpWebResponse)
                    {
                        if ((exp.Response as HttpWebResponse).StatusCode == HttpStatusCode.RequestEntityTooLarge)
                        {
                            // Upload failed because file size is too large...
                            FileLogger.Write(LogCategory.Application, LogLevel.Error, "Hermes activity: LRS file " + filepath + " was rejected as it is too large");
                            row["Status"] = "TooLarge";
                            SaveMetadata();
                            continue;
                        }
                        else if ((exp.Response as HttpWebResponse).StatusCode == HttpStatusCode.BadRequest)
                        {
                            FileLogger.Write(LogCategory.Application, LogLevel.Error, "Hermes activity: Upload of file " + filepath + " failed (BadRequest)");
                            // Upload failed because file was decoded to be bad.. maybe not yet atleast finished writing
                            row["Status"] = "BadRequest";
                            SaveMetadata();
                            continue;
                        }
                        else // critical error case: we can abort now..
                        {
                            // Other HTTP errors stop the pass; this row goes back to New and later
                            // rows keep their ToBeUploaded statuses for the next run.
                            row["Status"] = "New";
                            SaveMetadata();
                            break;
                        }
                    }
                }
                catch (Exception exp)
                {
                    FileLogger.Write(LogCategory.Exception, LogLevel.Error, "Hermes activity: Upload of LRS File " + filepath + " failed", exp);
                    // No pass selects FailedWithException, so the file is not sent again unless
                    // its row is reset.
                    row["Status"] = "FailedWithException";
                    SaveMetadata();
                }
            }
            return true;
        }

        /// <summary>
        /// Lists the subkeys of HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall in the
        /// given registry view; a value that is missing or of another type becomes null through the
        /// as casts, and a subkey that throws is skipped.
        /// </summary>
        private IEnumerable<InstalledSoftwarePackage> GetSoftwarePackages(RegistryView registryViewType)
        {
            var packages = new List<InstalledSoftwarePackage>();
            using (RegistryKey localMachineRegistry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryViewType))
            using (var uninstallSubKey = localMachineRegistry.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"))
            {
                foreach (string subKeyName in uninstallSubKey.GetSubKeyNames())
                {
                    using (var productKey = uninstallSubKey.OpenSubKey(subKeyName))
                    {
                        try
                        {
                            // KeyName is the last segment of the key path; DWORD values come back
                            // as int, which is why the version fields are read as int?.
                            var fields = new InstalledSoftwarePackage
                            {
                                KeyName = Path.GetFileName(productKey.Name),
                                DisplayName = productKey.GetValue("DisplayName") as string,
                                DisplayVersion = productKey.GetValue("DisplayVersion") as string,
                                Language = productKey.GetValue("Language") as int?,
                                Version = productKey.GetValue("Version") as int?,
                                VersionMinor = productKey.GetValue("VersionMinor") as int?,
                                VersionMajor = productKey.GetValue("VersionMajor") as int?,
                                Is32Bit = registryViewType == RegistryView.Registry32
                            };
                            packages.Add(fields);
                        }
                        catch (Exception) { }
                    }
                }
                // Returned inside the using blocks, after every subkey has been read and disposed.
                return packages;
            }
        }

        /// <summary>
        /// Sends, at most once every 30 days, the installed programs whose DisplayName matches the
        /// rule's regex, with both registry views read on a 64-bit system; the collection date is
        /// stored only after a successful upload, so a failed attempt is retried on the next pass.
        /// </summary>
        private void InstalledSoftware(HermesRuleset rules)
        {
            try
            {
                // Nothing is collected unless the rule exists, DoCollect is set and a filter regex
                // is given.
                if (rules == null || rules.SendInstalledSoftwareRule == null || !rules.SendInstalledSoftwareRule.DoCollect || rules.SendInstalledSoftwareRule.DisplayNameRegex == null)
                {
                    return;
                }
                // The default DateTime.MinValue makes the first collection on a machine happen at
                // once; 29 days after the last one this returns, and at 30 it runs.
                DateTime lastCollection = Settings.Get<DateTime>("installedSoftware.lastcollection", DateTime.MinValue);
                if ((DateTime.UtcNow - lastCollection).TotalDays < INSTALLED_SOFTWARE_REPORT_INTERVAL_DAYS)
                {
                    return;
                }
                FileLogger.Write(LogCategory.Application, LogLevel.Error, "Hermes activity: Collecting installed Software with RegEx " + rules?.SendInstalledSoftwareRule?.DisplayNameRegex);
                List<InstalledSoftwarePackage> dataTable = new List<InstalledSoftwarePackage>();
                // On a 64-bit system the 64-bit and 32-bit views list different Uninstall keys, so
                // both are read; a 32-bit system has only the 32-bit view.
                if (Environment.Is64BitOperatingSystem) //We need to collect both registry views on a 64bit system
                {
                    dataTable.AddRange(GetSoftwarePackages(RegistryView.Registry64));
                }
                dataTable.AddRange(GetSoftwarePackages(RegistryView.Registry32));
                int count32Bit = dataTable.Count(p => p.Is32Bit);
                int count64Bit = dataTable.Count(p => !p.Is32Bit);
                // The server-supplied pattern is matched without regard to case and culture.
                var filterRegex = new Regex(rules.SendInstalledSoftwareRule.DisplayNameRegex, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); //Regex matching should be case insensitive
                var report = new InstalledSoftwareReport
                {
                    IUID = StatsController.Instance.IUID,
                    ReportTimeUTC = DateTime.UtcNow,
                    Packages = dataTable.Where(p => !string.IsNullOrWhiteSpace(p.DisplayName)).Where(p => filterRegex.IsMatch(p.DisplayName)).ToArray()
                };
                string upload = JsonConvert.SerializeObject(report);
                using (var client = new HermesClient
                {
                    AppId = HERMES_APPID_LA_INSTALLED_SOFTWARE_REPORT,
                    TransferMode = UploadTransferMode.EntireFilePerRequest
                })
                {
                    // The report is uploaded as one JSON document under its own AppId, which has
                    // no anonymized variant.
                    client.Upload(upload);
                }
            }
            catch(Exception exp)
            {
                FileLogger.Write(LogCategory.Exception, LogLevel.Error, "Hermes activity: Failed to collect installed software", exp);
                // Returning here skips the timestamp update, so the next pass tries the collection
                // again.
                return;
            }
            Settings.Set("installedSoftware.lastcollection", DateTime.UtcNow);
        }

        /// <summary>
        /// Creates RootPath\Internal\Downloads and starts one signed, disk-cached download for each
        /// custom processor in the ruleset; loading and queuing happen in
        /// DownloadClient_DownloadState when each download reports its result.
        /// </summary>
        private void RunCustomProcessors(HermesRuleset rules)
        {
            var root = AppSet.Settings.RootPath;
            var downloadPath = Path.Combine(root, "Internal", "Downloads");
            // CreateDirectory does nothing when the folder already exists, so this is safe to
            // repeat on every pass.
            Directory.CreateDirectory(downloadPath);

            foreach (var customProcessor in rules.CustomProcessors)
            {
                // The same progress message is raised once per processor.
                OnProgress(-1, Strings.Hermes_FetchingProcessingPlugIns);
                var downloadClient = new DownloadClient
                {
                    DownloadFile = customProcessor.RealativeObjectPath,
                    TempFolder = downloadPath,
                    VerifySignature = true,
                    UseDiskCache = true,
                    UserAgent = $"{AppSet.Settings.AppName} ({AppSet.Settings.AppVersion})"
                };

                // Subscribed before StartDownload so a result raised during that call is still
                // handled.
                downloadClient.DownloadState += DownloadClient_DownloadState;

                downloadClient.StartDownload();
            }

        }

        /// <summary>
        /// On a successful download the assembly is loaded from the file's bytes, and an instance
        /// of each type assignable to IActivityItem is created with its parameterless constructor
        /// and queued on BackgroundController; any failure is logged as a warning and the rest of
        /// that assembly is skipped.
        /// </summary>
        private void DownloadClient_DownloadState(object sender, DownloadResult result, string filename, DownloadFailReason failReason)
        {
            var client = sender as DownloadClient;
            if (result == DownloadResult.OK)
            {
                try
                {

                    byte[] dllFullBytes = File.ReadAllBytes(filename);
                    // Loading from a byte array means the downloaded file itself is not kept open
                    // by the loaded assembly.
                    var dllAssembly = Assembly.Load(dllFullBytes);

                    FileLogger.Write(LogCategory.Application, LogLevel.Error, $"Loaded custom processor {dllAssembly.FullName}");

                    foreach (var job in dllAssembly.GetTypes().Where(t => typeof(IActivityItem).IsAssignableFrom(t)))
                    {
                        FileLogger.Write(LogCategory.Application, LogLevel.Error, $"Found activity {job.FullName} in dynamically loaded processor going to enque it.");
                        var item = (IActivityItem)Activator.CreateInstance(job);
                        // The activities are queued, not run here; BackgroundController decides
                        // when they execute.
                        BackgroundController.Instance.EnqueueActivity(item);
                    }
                }
                catch (Exception exp)
                {
                    FileLogger.Write(LogCategory.Exception, LogLevel.Warning, "Failed to load/run custom processor", exp);
                }

            }
            else
            {
                // Failed downloads are only logged; nothing is retried until the next pass.
                FileLogger.Write(LogCategory.Application, LogLevel.Warning, $"Download of custom processor {result}: {failReason}");
            }
        }

        /// <summary>
        /// Copies in 16 KB chunks until Read returns 0; a 40 KB input goes over in reads of 16, 16
        /// and 8 KB.
        /// </summary>
        public static void CopyTo(Stream input, Stream output)
        {
            byte[] buffer = new byte[16 * 1024];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
        }

        /// <summary>
        /// Builds a fresh DataSet, reads the tracking file if there is one, and then adds any
        /// missing table or column, so files written by older code gain the new columns. If the
        /// file cannot be read it is deleted and the tables start empty, which means every file is
        /// discovered and handled again.
        /// </summary>
        private void LoadMetadata()
        {
            metadata = new DataSet("HermesMeta");
            if (File.Exists(MetaDataFilePath))
            {
                try
                {
                    // The file is written with its schema, so ReadXml restores the column types,
                    // including DateTime and bool.
                    metadata.ReadXml(MetaDataFilePath);
                }
                catch (Exception)
                {
                    try
                    {
                        File.Delete(MetaDataFilePath);
                    }
                    catch (Exception)
                    {
                    }
                }
            }


            DataTable lrsFilesTable = null;


            if (metadata.Tables["LRS"] == null)
            {
                lrsFilesTable = metadata.Tables.Add("LRS");
            }
            else
            {
                lrsFilesTable = metadata.Tables["LRS"];
            }

            // The unique Filename constraint is what lets a filter on Filename return at most one
            // row.
            if (!lrsFilesTable.Columns.Contains("Filename"))
                lrsFilesTable.Columns.Add("Filename", typeof(string)).Unique = true;


            if (!lrsFilesTable.Columns.Contains("Status"))
                lrsFilesTable.Columns.Add("Status", typeof(string));


            if (!lrsFilesTable.Columns.Contains("UploadDate"))
                lrsFilesTable.Columns.Add("UploadDate", typeof(DateTime));



            if (!lrsFilesTable.Columns.Contains("LRSInfoParsed"))
            {
                // DefaultValue only covers rows added later, so existing rows are set to false
                // explicitly and then get parsed in UploadLRSFiles.
                var col = lrsFilesTable.Columns.Add("LRSInfoParsed", typeof(bool));
                col.DefaultValue = false;

                foreach (DataRow row in lrsFilesTable.Rows)
                {
                    row["LRSInfoParsed"] = false;
                }
            }

            if (!lrsFilesTable.Columns.Contains("LibName"))
                lrsFilesTable.Columns.Add("LibName", typeof(string));
            if (!lrsFilesTable.Columns.Contains("ObjectName"))
                lrsFilesTable.Columns.Add("ObjectName", typeof(string));
            if (!lrsFilesTable.Columns.Contains("ModuleUID"))
                lrsFilesTable.Columns.Add("ModuleUID", typeof(string));

            DataTable outboxFilesTable = null;

            if (metadata.Tables["GenericFile"] == null)
            {
                outboxFilesTable = metadata.Tables.Add("GenericFile");
            }
            else
            {
                outboxFilesTable = metadata.Tables["GenericFile"];
            }

            if (!outboxFilesTable.Columns.Contains("Filename"))
                outboxFilesTable.Columns.Add("Filename", typeof(string)).Unique = true;

            if (!outboxFilesTable.Columns.Contains("Status"))
                outboxFilesTable.Columns.Add("Status", typeof(string));

            if (!outboxFilesTable.Columns.Contains("Hash"))
                outboxFilesTable.Columns.Add("Hash", typeof(string));

            if (!outboxFilesTable.Columns.Contains("LastUpload"))
                outboxFilesTable.Columns.Add("LastUpload", typeof(DateTime));

            // Rows loaded from older files get DBNull in this new column rather than false, which
            // is why UploadOutboxFile checks for DBNull before reading it.
            if (!outboxFilesTable.Columns.Contains("DeleteAfterUpload"))
                outboxFilesTable.Columns.Add("DeleteAfterUpload", typeof(bool)).DefaultValue = false;


            // Only the table's existence is checked; an existing Statsfile table is used with the
            // columns it was loaded with.
            if (metadata.Tables["Statsfile"] == null)
            {
                DataTable table = metadata.Tables.Add("Statsfile");
                table.Columns.Add("LastUpload", typeof(DateTime));
            }

        }

        /// <summary>
        /// Rewrites the whole tracking file with its schema; nothing happens before LoadMetadata
        /// has run, and every exception is swallowed, so a failed save only shows up as lost status
        /// on the next pass.
        /// </summary>
        private void SaveMetadata()
        {
            try
            {
                if (metadata == null)
                    return;

                var directory = Path.GetDirectoryName(MetaDataFilePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // File.Create truncates any existing file before the new content is written.
                using (FileStream file = File.Create(MetaDataFilePath))
                {
                    metadata.WriteXml(file, XmlWriteMode.WriteSchema);
                }
            }
            catch (Exception) { }
        }

        private string MetaDataFilePath
        {
            get
            {
                // The tracking file lives at RootPath\Internal\EvlaLin.UploadTracking.xml, next to
                // the Outbox folder.
                return Path.Combine(Path.Combine(AppSet.Settings.RootPath, "Internal"), "EvlaLin.UploadTracking.xml");
            }
        }

        /// <summary>
        /// Promotes staged rows whose LastUpload plus sendFrequencyDays is not in the future: with
        /// 14 days, a row last uploaded 10 days ago stays staged and one from 14 days ago becomes
        /// ToBeUploaded; with 0, every staged row is promoted.
        /// </summary>
        private void CheckStagedForUploadTimeExceeded(DataRow[] stagedRows, double sendFrequencyDays)
        {
            foreach (DataRow row in stagedRows)
            {
                if (row["LastUpload"] is DBNull)
                {
                    // A missing LastUpload is treated as never uploaded, which always passes the
                    // age check.
                    row["LastUpload"] = DateTime.MinValue;
                }
                if (((DateTime)row["LastUpload"]).AddDays(sendFrequencyDays) <= DateTime.UtcNow)
                {
                    row["Status"] = "ToBeUploaded";
                }
            }
            // Saved once after all rows are checked.
            SaveMetadata();
        }
        /// <summary>
        /// Uploads one file tracked in GenericFile and records the result in its row: a missing
        /// file becomes FileMissing and one over MAX_FILE_SIZE becomes TooLarge, without an upload.
        /// Exceptions from the upload are left to the caller's catch blocks, which set the row's
        /// status.
        /// </summary>
        private void UploadOutboxFile(string filePath, DataRow row, uint appid, bool shouldAnonymize, HermesAnonymizer.OutboxFileTypes fileType)
        {
            if (!File.Exists(filePath))
            {
                row["Status"] = "FileMissing";
                SaveMetadata();
                return;
            }

            var fileInfo = new FileInfo(filePath);
            if (fileInfo.Length > MAX_FILE_SIZE)
            {
                row["Status"] = "TooLarge";
                SaveMetadata();
                return;
            }

            using (var client = new HermesClient
            {
                AppId = appid,
                TransferMode = UploadTransferMode.EntireFilePerRequest
            })
            {
                if (shouldAnonymize)
                {
                    // The anonymizer works on the file as text, and the result is sent as UTF-8
                    // bytes.
                    string jsonFile = File.ReadAllText(filePath);
                    jsonFile = HermesAnonymizer.AnonymizeOutboxFile(jsonFile, fileType);
                    using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonFile)))
                    {
                        client.Upload(stream);
                    }
                }
                else
                {
                    // Unanonymized files are streamed as they are, shared for read and write so
                    // other code can keep the file open.
                    using (FileStream stream = File.Open(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                    {
                        client.Upload(stream);
                    }
                }
            }

            row["Status"] = "Uploaded";
            // LastUpload is what CheckStagedForUploadTimeExceeded compares with the re-send
            // interval when the file changes again.
            row["LastUpload"] = DateTime.UtcNow;
            // DBNull here comes from rows created before the DeleteAfterUpload column existed;
            // those files are kept.
            if (!(row["DeleteAfterUpload"] is DBNull))
            {
                if ((bool)row["DeleteAfterUpload"])
                {
                    try
                    {
                        // The row is removed only after the file has been deleted; if deletion
                        // fails the row stays Uploaded with its hash, so AddFolder ignores the
                        // unchanged file on later scans.
                        File.Delete(filePath);
                        metadata.Tables["GenericFile"].Rows.Remove(row);
                    }
                    catch (Exception exp)
                    {
                        FileLogger.Write(LogCategory.Application, LogLevel.Information, $"Hermes activity: Failed to delete outbox file {filePath}:\r\n{exp.ToString()}");
                    }
                }
            }
            // The final status, or the removal of the row, is saved here.
            SaveMetadata();
        }

        public void Dispose()
        {
            // Saves before disposing so status changes made since the last save are written to
            // disk.
            SaveMetadata();
            metadata?.Dispose();
        }
    }
}
