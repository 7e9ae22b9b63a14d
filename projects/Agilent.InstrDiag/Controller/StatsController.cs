/*
 * Collects usage statistics and an installation identity in a local SQLite file, and replaces
 * identifying values in log and outbox text with short hashes. StatsController is a lazily created
 * singleton. Every public member first runs Initialize, which opens the database, takes an
 * installation ID from any legacy XML statistics file and then deletes that file, and starts one
 * background writer. TrackEvent only serializes the event to JSON and enqueues it. The writer
 * drains the queue into the Event table under a lock on the connection, the same lock that readers
 * and counter updates take. HermesAnonymizer keeps no state; its regex passes hash serials and IP
 * and MAC addresses, and a later pass hashes the text of named XML elements.
 */
using Agilent.InstrDiag.Common;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Agilent.InstrDiag.Controller
{
    public class StatsController : IDisposable
    {
        /// <summary>
        /// The lock makes concurrent first calls create a single instance. Creating it does no I/O,
        /// because all setup waits for Initialize.
        /// </summary>
        public static StatsController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new StatsController();
                    return instance;
                }
                
            }
        }
        private static StatsController instance = null;
        private static object instanceLock = new object();

        #region CONSTRUCTOR, INITIALIZE
        /// <summary>
        /// dataLock guards initialization and the DataSet. The connection object itself serves as
        /// the lock for every database access.
        /// </summary>
        private object dataLock = new object();
        /// <summary>
        /// A non-null value marks a successful initialization. Initialize sets it back to null on
        /// failure so that the next caller retries.
        /// </summary>
        private DataSet data = null;
        private SQLiteConnection sqliteConnection = null;
        private Task sqlWriteWorkerTask = null;
        /// <summary>
        /// TrackEvent fills this queue from any thread, and only SqliteWriteWorker drains it.
        /// </summary>
        private ConcurrentQueue<object> sqlWriteQueue = new ConcurrentQueue<object>();
        /// <summary>
        /// The worker reads this flag after each wake-up. Dispose sets it and then signals the
        /// event so that the worker returns.
        /// </summary>
        private bool workerShouldStop = false;
        /// <summary>
        /// Several Set calls made before the worker wakes release it only once. This is why the
        /// worker drains the whole queue on each wake-up.
        /// </summary>
        private AutoResetEvent writeQueueMutex = new AutoResetEvent(false);

        private StatsController()
        {
        }

        /// <summary>
        /// Returns true at once when data is already set. The order of steps matters: the database
        /// and its tables must exist before EnsureInstallationUniqueID writes its key, and the
        /// legacy XML must be read before it is deleted.
        /// </summary>
        private bool Initialize() //Must be called
        {
            lock (dataLock)
            {
                if (data != null) // already initialized
                    return true;

                try
                {
                    data = new DataSet("Statistics");
                    try  //ensure the directory exists
                    {
                        var direc = Path.GetDirectoryName(FilePath);
                        if (!Directory.Exists(direc))
                            Directory.CreateDirectory(direc);
                    }
                    catch (Exception) { /* ignore */ }

                    // FullMutex allows the one connection to be shared across threads. The
                    // five-second busy timeout waits for other users of the file before an
                    // operation fails.
                    sqliteConnection = new SQLiteConnection(FilePathDb, SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache);
                    sqliteConnection.BusyTimeout = TimeSpan.FromSeconds(5);
                    sqliteConnection.CreateTable<Event>();
                    sqliteConnection.CreateTable<KeyValue>();

                    // The legacy file in the old AppData location is moved to the new path unless
                    // a file already exists there, in which case the old one is deleted. Errors
                    // are ignored, and the old file then stays where it is.
                    if(File.Exists(filePathOld)) // migrate Path
                    {
                        try
                        {
                            if (File.Exists(FilePath) && File.Exists(filePathOld))
                                File.Delete(filePathOld);
                            else
                                File.Move(filePathOld, FilePath);
                        }
                        catch (Exception) { }
                    }

                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            // The XML is read only so that EnsureInstallationUniqueID can carry
                            // over an earlier installation ID. A file that fails to parse is
                            // deleted instead.
                            data.ReadXml(FilePath);
                        }
                        catch (Exception)
                        {
                            //crashed xml parser 
                            try
                            {
                                File.Delete(FilePath);
                            }
                            catch (Exception) { /* ignore */ }
                        }
                    }
                    EnsureInstallationUniqueID();

                    // After migration the XML has no further use here, so it is removed. If the
                    // delete fails, the same read happens the next time the process initializes.
                    if (File.Exists(FilePath))
                    {
                        try
                        {
                            File.Delete(FilePath);
                        }
                        catch (Exception) { /*ignore*/ }
                    }
                    // LongRunning gives the worker its own thread, because it blocks on the event
                    // for the whole life of the controller.
                    sqlWriteWorkerTask = Task.Factory.StartNew(SqliteWriteWorker, TaskCreationOptions.LongRunning);
                    return true;
                }
                catch (Exception ex)
                {
                    FileLogger.Write(LogCategory.StateLog, LogLevel.Warning, "Can´t initialize Statscontroller", ex);
                    data = null; // the next call tries again
                    return false;
                }
            }
        }

        /// <summary>
        /// This SQLite file holds the events and key values. FilePath is the legacy XML path, and
        /// filePathOld is that file's older location.
        /// </summary>
        private string FilePathDb => Path.Combine(Path.Combine(AppSet.Settings.RootPath, "Internal"), "EvlaLin.Statistics.bin");
        public string FilePath => Path.Combine(Path.Combine(AppSet.Settings.RootPath, "Internal"), "EvlaLin.Statistics.xml");
        private string filePathOld => Path.Combine(AppSet.Settings.AppDataPath, "EvlaLin.Statistics.xml");

        /// <summary>
        /// One statistics record. Id is assigned on insert, and BunchRemoveEvents deletes rows by
        /// it.
        /// </summary>
        public class Event
        {
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }
            public DateTime DateTimeUTC { get; set; }
            public string JSONPayload { get; set; }
        }


        /// <summary>
        /// Holds the installation ID under "iuid" and the counters under "counter.&lt;name&gt;",
        /// with every value stored as a string.
        /// </summary>
        public class KeyValue
        {
            [PrimaryKey]
            public string Key { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Returns 0 when initialization fails, so callers see an empty store instead of an
        /// exception.
        /// </summary>
        internal int EventCount
        {
            get
            {
                if (!Initialize())
                    return 0;
                lock (sqliteConnection)
                {
                    return sqliteConnection.Table<Event>().Count();
                }
            }
        }

        /// <summary>
        /// Returns the table query itself, not a list; rows are read only when the caller
        /// enumerates it.
        /// </summary>
        internal IEnumerable<Event> Events
        {
            get
            {
                if (!Initialize())
                    return (new Event[0]);
                lock (sqliteConnection)
                {
                    return sqliteConnection.Table<Event>();
                }
            }
        }

        /// <summary>
        /// The Ids are collected first, and then each row is deleted by Id while the connection
        /// lock is held. An Id with no matching row deletes nothing.
        /// </summary>
        internal void BunchRemoveEvents(IEnumerable<Event> events)
        {
            if (!Initialize())
                return;
            lock (sqliteConnection)
            {
                var ids = events.Select(e => e.Id).ToList();
                foreach(var id in ids)
                {
                    sqliteConnection.Table<Event>().Delete(e => e.Id == id);
                }
            }
        }


        /// <summary>
        /// Prefers an ID found in a legacy StaticInfo row named IUID, and otherwise uses a new
        /// GUID. The ID is written only when no "iuid" key exists yet, so an existing ID never
        /// changes. It runs from Initialize while dataLock is held and after data has been set.
        /// </summary>
        private void EnsureInstallationUniqueID()
        {
            string uniqueID = null;

            #region MIGRATE
            if (data.Tables.Contains("StaticInfo"))
            {
                DataTable dtStatic = data.Tables["StaticInfo"];
                DataRow[] drsStatic = dtStatic.Select("Name = 'IUID'");
                if (drsStatic.Length != 0)
                {
                    uniqueID = drsStatic[0]["Value"]?.ToString();
                }
            }
            #endregion MIGRATE

            if (uniqueID == null)
                uniqueID = Guid.NewGuid().ToString();

            lock (sqliteConnection)
            {
                if(sqliteConnection.Table<KeyValue>().Where(kv => kv.Key == "iuid").Count() == 0)
                {
                    sqliteConnection.Insert(new KeyValue() { Key = "iuid", Value = uniqueID });
                }
            }
        }
        #endregion CONSTRUCTOR, INITIALIZE

        #region NAVIGATION TRACKING
        /// <summary>
        /// Builds the key section.page; for example, "Setup" and "Modules" give "Setup.Modules". It
        /// logs that key together with the previous key and the time spent there. The first call
        /// reports "Init" and the time elapsed since construction.
        /// </summary>
        public void TrackNavigation(string section, string page)
        {
            var newPage = section + "." + page;
            TrackEvent("Core.NavigationEx", new
            {
                page = newPage,
                previousPage = this.previousPage,
                elapsedTimeOnPreviousPage = DateTime.UtcNow - this.previousPageEnterTime
            });
            this.previousPage = newPage;
            this.previousPageEnterTime = DateTime.UtcNow;
        }

        private string previousPage = "Init";
        private DateTime previousPageEnterTime = DateTime.UtcNow;
        #endregion NAVIGATION TRACKING


        /// <summary>
        /// Turns an object, such as an anonymous type, into a dictionary that maps each public
        /// property name to its value, then passes it to the dictionary overload. Errors, including
        /// a null argument, are logged instead of thrown.
        /// </summary>
        public void TrackEvent(string eventName, object additionalInfo)
        {
            try
            {
                var t = additionalInfo.GetType();
                System.Reflection.PropertyInfo[] properties = t.GetProperties();
                var d = properties.ToDictionary(x => x.Name, y => y.GetValue(additionalInfo));
                TrackEvent(eventName, d);
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.StateLog, LogLevel.Error, "Failed to log statistics event", ex);
            }
        }


        /// <summary>
        /// Changes the caller's dictionary: EventName, DateTimeUtc and SoftwareVersion, plus
        /// DevBuild when it is nonzero, overwrite any keys with the same names. Returns without
        /// enqueuing when initialization fails.
        /// </summary>
        public void TrackEvent(string eventName, IDictionary<string, object> additionalInfo = null)
        {
            if (!Initialize())
                return;

            try
            {
                #region CONSTRUCT JSON MESSAGE

                if (additionalInfo == null)
                    additionalInfo = new Dictionary<string, object>();

                additionalInfo["EventName"] = eventName;
                additionalInfo["DateTimeUtc"] = DateTime.UtcNow;
                additionalInfo["SoftwareVersion"] = AppSet.Settings.AppVersion;
                if (AppSet.DevBuild != 0)
                    additionalInfo["DevBuild"] = AppSet.DevBuild;

                string json = Newtonsoft.Json.JsonConvert.SerializeObject(additionalInfo);

                #endregion CONSTRUCT JSON MESSAGE
                // The row's time is taken from the dictionary so that the column and the timestamp
                // in the JSON agree. This method returns before the row is written.
                sqlWriteQueue.Enqueue(new Event() { DateTimeUTC = (DateTime)additionalInfo["DateTimeUtc"], JSONPayload = json });

                writeQueueMutex.Set();
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.StateLog, LogLevel.Error, "Failed to log statistics event", ex);
            }
        }

        /// <summary>
        /// Runs on the background task until it is stopped. Each wake-up drains everything queued
        /// so far; an insert that fails is logged and the loop moves on to the next event.
        /// </summary>
        private void SqliteWriteWorker()
        {
            while (true)
            {
                writeQueueMutex.WaitOne();
                if (workerShouldStop) return;
                while (sqlWriteQueue.TryDequeue(out var dequeuedEvent))
                {
                    // Locking once per event lets readers and counter updates run between inserts
                    // during a long drain, so they do not wait for all of it.
                    lock (sqliteConnection)
                    {
                        try
                        {
                            sqliteConnection.Insert(dequeuedEvent);
                        }
                        catch (Exception ex)
                        {
                            FileLogger.Write(LogCategory.StateLog, LogLevel.Error, "Failed to log statistics event due to SQLite error", ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Guid.Empty covers three cases: initialization failed, there is no "iuid" row, or the
        /// stored value does not parse as a GUID.
        /// </summary>
        public Guid IUID
        {
            get
            {
                if (!Initialize()) // must be called 
                    return Guid.Empty;
                lock (sqliteConnection)
                {
                    var value = sqliteConnection.Table<KeyValue>().Where(kv => kv.Key == "iuid").FirstOrDefault()?.Value;

                    if (value == null)
                        return Guid.Empty;
                    Guid res;
                    if (Guid.TryParse(value, out res))
                        return res;
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Counts one more occurrence of the named thing (such as a started test); the counts
        /// are kept with the statistics as "counter.&lt;name&gt;".
        /// </summary>
        public void IncrementCounter(string name)
        {
            if (!Initialize())
                return;
            lock (sqliteConnection)
            {
                string key = "counter." + name;
                KeyValue counter = sqliteConnection.Find<KeyValue>(key);
                // Counts are stored as invariant-culture text, so a stored "41" becomes "42". A
                // missing key starts from 0 and stores "1".
                long count = counter == null ? 0 : long.Parse(counter.Value, System.Globalization.CultureInfo.InvariantCulture);
                sqliteConnection.InsertOrReplace(new KeyValue { Key = key, Value = (count + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) });
            }
        }

        /// <summary>
        /// Writes only to the StaticInfo table of the in-memory DataSet. It updates the first row
        /// with that name or adds a new one, and stamps LastUpdate in UTC.
        /// </summary>
        public void SaveStaticInfo(string name, string value)
        {
            if (!Initialize())
                return;
            try
            {
                lock (dataLock) // make sure that the data always looks consistent to all other threads. 
                {
                    DataTable dtStatic = data.Tables["StaticInfo"];
                    // Without a legacy XML file there is no such table yet, so it is made here.
                    if (dtStatic == null)
                    {
                        dtStatic = data.Tables.Add("StaticInfo");
                        dtStatic.Columns.Add("Name");
                        dtStatic.Columns.Add("Value");
                        dtStatic.Columns.Add("LastUpdate", typeof(DateTime));
                    }

                    // Single quotes are doubled to suit the DataTable filter syntax, so a'b
                    // becomes Name = 'a''b'. A null name filters on an empty name.
                    DataRow[] drsStatic = dtStatic.Select("Name = '" + name?.Replace("'", "''") + "'");
                    if (drsStatic.Length != 0)
                    {
                        drsStatic[0]["Value"] = value;
                        drsStatic[0]["LastUpdate"] = DateTime.UtcNow;
                    }
                    else
                    {
                        DataRow drCreateStatic = dtStatic.NewRow();
                        drCreateStatic["Name"] = name;
                        drCreateStatic["Value"] = value;
                        drCreateStatic["LastUpdate"] = DateTime.UtcNow;
                        dtStatic.Rows.Add(drCreateStatic);
                    }
                }
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.StateLog, LogLevel.Warning, "Failed to save static Info in StaticsController", ex);
            }
        }

        /// <summary>
        /// On this path Dispose(false) returns at once, so the worker and the DataSet are shut down
        /// only by an explicit Dispose.
        /// </summary>
        ~StatsController()
        {
            Dispose(false);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            // The flag must be set before the event is signalled so that the woken worker sees it
            // and returns. The wait for the worker is capped at ten seconds.
            workerShouldStop = true;
            writeQueueMutex.Set();

            sqlWriteWorkerTask?.Wait(TimeSpan.FromSeconds(10));
            if(data != null)
                data.Dispose();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace Agilent.InstrDiag.Controller
{
    /// <summary>
    /// Each pass replaces a sensitive value with the first ten characters of its MD5 fingerprint.
    /// The same value therefore always yields the same token, so its occurrences can still be
    /// matched with each other.
    /// </summary>
    public static class HermesAnonymizer
    {
        public enum OutboxFileTypes
        {
            DeviceDataXML,
            InstrumentDataXML,
            Outbox
        }

        /// <summary>
        /// A serial is two capital letters, three capitals or digits, then five digits, as in
        /// AB12345678. The characters on either side, captured in groups 1 and 3 and written back,
        /// must not be capitals or digits.
        /// </summary>
        private const string SERIAL_REGEX_PATTERN = @"([^A-Z0-9])([A-Z]{2}[A-Z0-9]{3}[0-9]{5})([^A-Z0-9])";
        public static string RemoveSerials(string input)
        {
            var rgMatchSerial = new System.Text.RegularExpressions.Regex(SERIAL_REGEX_PATTERN);
            input = rgMatchSerial.Replace(input, new System.Text.RegularExpressions.MatchEvaluator(SerialReplace));
            return input;
        }

        /// <summary>
        /// Group 1 is the preceding character, which must not follow VERSION. Group 2 is the dotted
        /// quad, with each octet from 0 to 255. Group 7 is an optional quoted name after one
        /// whitespace character, and group 8 is the following character. Both boundary characters
        /// are kept in the output.
        /// </summary>
        private const string IP_REGEX_PATTERN = @"((?<!VERSION)[^A-Z0-9])(((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))(\s'([^\/:*=""<>|']+)')?([^A-Za-z0-9])";
        public static string RemoveMACAddress(string input)
        {
            // Uses AGILENT_MAC_REGEX_PATTERN, and each match is replaced through MACReplace.
            var rgMatchMac = new System.Text.RegularExpressions.Regex(AGILENT_MAC_REGEX_PATTERN);
            input = rgMatchMac.Replace(input, new System.Text.RegularExpressions.MatchEvaluator(MACReplace));

            return input;
        }

        /// <summary>
        /// Twelve hex digits that begin with 0030D3 (in either case) or with 000443. Group 4 is the
        /// character after the address, which MACReplace puts back.
        /// </summary>
        private const string AGILENT_MAC_REGEX_PATTERN = @"([^A-Za-z0-9])((0030[Dd]3|000443)[A-Fa-f0-9]{6})([^A-Z-az0-9])";
        public static string RemoveIPAddress(string input)
        {
            var rgMatchIP = new System.Text.RegularExpressions.Regex(IP_REGEX_PATTERN);
            input = rgMatchIP.Replace(input, new System.Text.RegularExpressions.MatchEvaluator(IPAddressReplace));
            return input;
        }

        /// <summary>
        /// Rewinds a seekable stream, decodes it as UTF-8 and disposes the reader, which also
        /// closes the input. The result is a new UTF-8 stream positioned at 0.
        /// </summary>
        public static System.IO.Stream AnonymizeLRS(System.IO.Stream input)
        {
            if (input.CanSeek)
            {
                input.Seek(0, System.IO.SeekOrigin.Begin);
            }
            string strInputString = null;
            using (System.IO.StreamReader reader = new System.IO.StreamReader(input, System.Text.Encoding.UTF8))
            {
                strInputString = reader.ReadToEnd();
            }
            strInputString = AnonymizeLRS(strInputString);
            return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(strInputString));
        }

        /// <summary>
        /// The regex passes run first over the raw text. The text must then parse as XML for the
        /// element pass, and malformed XML makes XmlDocument.Load throw to the caller.
        /// </summary>
        public static string AnonymizeLRS(string input)
        {
            input = RemoveSerials(input);
            input = RemoveIPAddress(input);
            input = RemoveMACAddress(input);

            input = AnonymizeXMLNodes(input, new string[] { "CONNECTED_INSTRUMENT_NAME", "CONNECTED_CONNECTION_STRING", "HOSTNAME", "NTLOGIN", "USERNAME", "USERREALNAME", "USERPHONENUMBER", "USEREMAIL", "Computer" });

            return input;
        }


        /// <summary>
        /// Every file type gets the three regex passes. Only InstrumentDataXML is then parsed as
        /// XML, so the other types need not be well-formed.
        /// </summary>
        public static string AnonymizeOutboxFile(string input, OutboxFileTypes fileType)
        {
            input = RemoveSerials(input);
            input = RemoveIPAddress(input);
            input = RemoveMACAddress(input);
            if (fileType == OutboxFileTypes.InstrumentDataXML)
            {
                input = AnonymizeInstrumenXML(input);
            }

            return input;
        }

        private static string AnonymizeInstrumenXML(string input)
        {
            input = AnonymizeXMLNodes(input, new string[] { "SysGroupName", "SysGroup", "SystemID", "SysName", "SelectedSystem", "SelectedInstrStr", "SelectedSystemGroup", "Instrument", "InstrSerial", "InstrName", "InstrContact", "InstrDescription", "InstrAddress" });

            return input;
        }

        /// <summary>
        /// Character checking is turned off so that invalid XML characters in logs do not stop
        /// loading. //name selects matching elements at any depth. The output is indented UTF-8, so
        /// whitespace and layout can differ from the input.
        /// </summary>
        private static string AnonymizeXMLNodes(string input, string[] nodes2Replace)
        {
            var sr = new System.IO.StringReader(input);
            var xr = System.Xml.XmlReader.Create(sr, new System.Xml.XmlReaderSettings() { CheckCharacters = false, ValidationFlags = System.Xml.Schema.XmlSchemaValidationFlags.None, ValidationType = System.Xml.ValidationType.None });

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(xr);
            sr.Dispose();
            foreach (var node in nodes2Replace)
            {
                CleanNodes(doc.SelectNodes($"//{node}"));
            }

            using (var ms = new System.IO.MemoryStream())
            {
                var xw = System.Xml.XmlWriter.Create(ms, new System.Xml.XmlWriterSettings() { Indent = true, Encoding = System.Text.Encoding.UTF8, ConformanceLevel = System.Xml.ConformanceLevel.Document });
                doc.WriteTo(xw);
                xw.Flush();
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Only a first child that has a value, such as text or CDATA, is replaced. An empty
        /// element, or one whose first child is another element, is left unchanged.
        /// </summary>
        private static void CleanNodes(System.Xml.XmlNodeList nodes)
        {
            foreach (System.Xml.XmlNode node in nodes)
            {
                if (node.FirstChild != null && node.FirstChild.Value != null)
                {
                    node.FirstChild.Value = $"ANONYMIZED_{HashString10Chars(node.FirstChild.Value)}";
                }
            }
        }

        /// <summary>
        /// In FIPS-only mode a managed MD5 implementation is used instead of MD5.Create. Both
        /// results are lowercased and cut to ten characters.
        /// </summary>
        public static string HashString10Chars(string input)
        {
            if (!System.Security.Cryptography.CryptoConfig.AllowOnlyFipsAlgorithms)
            {
                using (System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create())
                {
                    byte[] hash = md5Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));
                    return System.BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant().Substring(0, 10);
                }
            }
            else
            {
                var md5 = new Helper.ManagedMD5Implementation();

                md5.ValueAsByte = System.Text.Encoding.UTF8.GetBytes(input);
                return md5.FingerPrint.ToLowerInvariant().Substring(0, 10); // md5 hash is much longer (32 characters), but trimming to 10 chars is sufficient for LRS user support 
            }
        }
        /// <summary>
        /// Keeps the boundary characters, so " AB12345678," becomes a space, ten hash characters
        /// and the comma, with no prefix added.
        /// </summary>
        private static string SerialReplace(System.Text.RegularExpressions.Match match)
        {
            string matchValue = match.Groups[2].Value;
            matchValue = HashString10Chars(matchValue);

            return match.Groups[1].Value + matchValue + match.Groups[3].Value;
        }

        private static string MACReplace(System.Text.RegularExpressions.Match match)
        {
            string matchValue = match.Groups[2].Value;
            matchValue = HashString10Chars(matchValue);

            return $"{match.Groups[1].Value}Anonymized_{matchValue}{match.Groups[4].Value}";
        }

        /// <summary>
        /// A quoted name is hashed separately and kept in quotes with an Anonymized_ prefix. When
        /// there is no name, group 7 is empty and nothing is added.
        /// </summary>
        private static string IPAddressReplace(System.Text.RegularExpressions.Match match)
        {
            string matchValue = match.Groups[2].Value;
            string valueHostname = match.Groups[7].Value;

            matchValue = HashString10Chars(matchValue);
            if (!string.IsNullOrEmpty(valueHostname))
            {
                valueHostname = " 'Anonymized_" + HashString10Chars(valueHostname) + "'";
            }
            return $"{match.Groups[1].Value}Anonymized_{matchValue}{valueHostname}{match.Groups[8]}";
        }
    }
}
