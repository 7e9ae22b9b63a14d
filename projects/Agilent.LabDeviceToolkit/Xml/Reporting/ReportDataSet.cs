/*
 * Models a test report for display. RESULTSET holds the run-wide header (user, host, instrument,
 * software revision, start and stop times) and the lists of reporting TEST objects and log
 * entries. TEST mirrors one Xml.TEST, and VALUE mirrors one Xml.VALUE. Each is filled by its
 * CopyData method from the parsed Xml tree, and RESULTSET and TEST keep a reference to their
 * source so later members can read counts and status from it. The getters turn stored fields into
 * display strings, the Get...Table methods flatten them into DataTables with fixed column names,
 * and GetMaxNumberOfPlots and GetMaxNumberOfTableColumns walk the whole Xml tree to size the
 * report.
 */
using Agilent.LabDeviceToolkit.Xml.Reporting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;


namespace Agilent.LabDeviceToolkit.Xml.Reporting
{

    /// <summary>
    /// Report-level container. The constructor sets every string field except NAMELOCALIZED to
    /// empty and creates both lists, so the getters return "" rather than null until CopyData or
    /// other code fills them.
    /// </summary>
    class RESULTSET
    {

        internal string NAME;
        /// <summary>
        /// Left null by the constructor; Name prefers it only when it is non-empty.
        /// </summary>
        internal string NAMELOCALIZED;
        internal string DESCRIPTION;
        internal bool SHOWTREE;
        internal bool SHOWLOG;
        /// <summary>
        /// Reporting TEST objects read by Tests and GetTestsTable; CopyData does not fill this
        /// list.
        /// </summary>
        internal List<TEST> TESTS;
        /// <summary>
        /// Source for GetLoglinesTable and HasLogEntries; CopyData does not fill this list either.
        /// </summary>
        internal List<LOG_ENTRY> LOG_ENTRIES;
        internal string USERNAME;
        internal string INSTRUMENTNAME;
        internal string HOSTNAME;
        internal string SOFTWAREREVISION;
        /// <summary>
        /// Neither the constructor nor CopyData sets the start and stop times, so they stay
        /// DateTime.MinValue until assigned.
        /// </summary>
        internal DateTime OVERALLSTARTTIME;
        internal DateTime OVERALLSTOPTIME;
        internal TESTSTATUS OVERALLTESTSTATUS;
        /// <summary>
        /// The Xml test set given to CopyData. NumberOfTests, GetMaxNumberOfPlots and
        /// GetMaxNumberOfTableColumns read this object, not TESTS.
        /// </summary>
        internal TESTSET TESTSET;

        public RESULTSET()
        {
            NAME = "";
            DESCRIPTION = "";
            TESTS = new List<TEST>();
            LOG_ENTRIES = new List<LOG_ENTRY>();
            USERNAME = "";
            INSTRUMENTNAME = "";
            HOSTNAME = "";
            SOFTWAREREVISION = "";
        }

        /// <summary>
        /// Unlike TEST.Name, an empty localized name here also falls back to NAME.
        /// </summary>
        public string Name
        {
            get
            {
                if (!String.IsNullOrEmpty(NAMELOCALIZED)) return NAMELOCALIZED;
                return NAME;
            }
        }

        public string Description
        {
            get
            {
                return DESCRIPTION;
            }
        }

        public bool ShowTree
        {
            get
            {
                return SHOWTREE;
            }
        }

        public bool ShowLog
        {
            get
            {
                return SHOWLOG;
            }
        }

        public List<TEST> Tests
        {
            get
            {
                return TESTS;
            }
        }

        public List<LOG_ENTRY> LogEntries
        {
            get
            {
                return LOG_ENTRIES;
            }
        }



        public string UserName
        {
            get
            {
                return USERNAME;
            }
        }

        public string InstrumentName
        {
            get
            {
                return INSTRUMENTNAME;
            }
        }

        public string HostName
        {
            get
            {
                return HOSTNAME;
            }
        }

        public string SoftwareRevision
        {
            get
            {
                return SOFTWAREREVISION;
            }
        }

        /// <summary>
        /// Returns the same resource text for every result set; no field is used.
        /// </summary>
        public string ReportTitle
        {
            get
            {
                return Strings.ReportPrintingHeaderTitle;
            }
        }

        public bool HasLogEntries
        {
            get
            {
                if (LOG_ENTRIES != null && LOG_ENTRIES.Count > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Formatted with the UI culture, so the text follows the user's language settings.
        /// </summary>
        public string OverallTestStartTime
        {
            get
            {
                return OVERALLSTARTTIME.ToString(CultureInfo.CurrentUICulture);
            }
        }

        public string OverallTestStopTime
        {
            get
            {
                return OVERALLSTOPTIME.ToString(CultureInfo.CurrentUICulture);
            }
        }

        /// <summary>
        /// Maps the stored enum through TEST.ConvertToString, so NotSet and unknown values both
        /// show as the no-results text.
        /// </summary>
        public string OverallTestStatus
        {
            get
            {
                return TEST.ConvertToString(OVERALLTESTSTATUS);
            }
        }

        /// <summary>
        /// Counts the Xml test set's Tests array, not the TESTS list, so the two can differ;
        /// returns 0 when no test set has been copied.
        /// </summary>
        public int NumberOfTests
        {
            get
            {
                if (this.TESTSET != null && this.TESTSET.Tests != null)
                {
                    return this.TESTSET.Tests.GetLength(0);
                }
                return 0;
            }
        }

        /// <summary>
        /// Combines the formatted start time with user, host and revision;
        /// StringHandler.GetStartedAtString decides which parts appear.
        /// </summary>
        public string StartedAtString
        {
            get
            {
                return StringHandler.GetStartedAtString(OverallTestStartTime, UserName, HostName, SoftwareRevision);
            }
        }

        /// <summary>
        /// Wraps the table from GetLoglinesTable in a new DataSet named dataSetName.
        /// </summary>
        public DataSet GetLoglinesDataSet(string dataSetName, string dataTableName, int resultId)
        {
            DataSet ds = new DataSet(dataSetName);
            DataTable dt = GetLoglinesTable(dataTableName, resultId);
            if (dt != null)
            {
                ds.Tables.Add(dt);
            }
            return ds;
        }

        /// <summary>
        /// Builds a four-column string table of log entries. A resultId of -1 or less takes every
        /// entry; otherwise only entries whose timestamp lies within that result's start and stop
        /// times, bounds included, are kept. Example: for a result running from 10:00 to 10:05,
        /// entries at 10:00 and 10:05 are kept and one at 10:06 is dropped.
        /// </summary>
        public DataTable GetLoglinesTable(string dataTableName, int resultId)
        {
            DataTable dt = new DataTable(dataTableName);

            // Suspends notifications and constraint checks while rows load; both return paths
            // below call EndLoadData to match.
            dt.BeginLoadData();

            string StrType_Timestamp = "Timestamp";
            string StrType_Message = "Message";
            string StrType_Source = "Source";
            string StrType_Category = "Category";
            dt.Columns.Add(StrType_Timestamp, typeof(string));
            dt.Columns.Add(StrType_Message, typeof(string));
            dt.Columns.Add(StrType_Source, typeof(string));
            dt.Columns.Add(StrType_Category, typeof(string));
            DataRow datarow;
            RESULT result = null;
            // A resultId that names no result yields the empty table with its columns, not the
            // unfiltered log.
            if (resultId > -1)
            {
                result = this.FindResult(resultId);
                if (result == null)
                {
                    dt.EndLoadData();
                    return dt;
                }
            }

            if (this.LOG_ENTRIES != null)
            {
                int n = 0;
                for (n = 0; n < this.LOG_ENTRIES.Count; n++)
                {
                    // The filter compares LOG_TIMESTAMP against the result window, while the row
                    // cell is filled from the Timestamp property.
                    if (result != null && (this.LOG_ENTRIES[n].LOG_TIMESTAMP < result.TESTSTARTTIME || this.LOG_ENTRIES[n].LOG_TIMESTAMP > result.TESTSTOPTIME))
                        continue;

                    // The row is added before its cells are set; the values still land in the
                    // table because the same row object is filled.
                    datarow = dt.NewRow();
                    dt.Rows.Add(datarow);
                    datarow[StrType_Timestamp] = this.LOG_ENTRIES[n].Timestamp;
                    datarow[StrType_Message] = this.LOG_ENTRIES[n].Message;
                    datarow[StrType_Source] = this.LOG_ENTRIES[n].Source;
                    datarow[StrType_Category] = this.LOG_ENTRIES[n].Category;


                }
            }

            dt.EndLoadData();
            return dt;
        }

        /// <summary>
        /// Wraps the table from GetTestsTable in a new DataSet named dataSetName.
        /// </summary>
        public DataSet GetTestsDataSet(string dataSetName, string dataTableName)
        {
            DataSet ds = new DataSet(dataSetName);
            DataTable dt = GetTestsTable(dataTableName);
            if (dt != null)
            {
                ds.Tables.Add(dt);
            }
            return ds;
        }

        /// <summary>
        /// Builds one row per entry in TESTS, using the same thirteen columns as TEST.GetTestTable;
        /// change both together so tables built either way keep matching columns.
        /// </summary>
        public DataTable GetTestsTable(string dataTableName)
        {
            DataTable dt = new DataTable(dataTableName);

            dt.BeginLoadData();

            DataRow datarow;

            string StrType_Description = "Description";
            string StrType_Id = "Id";
            string StrType_IntID = "IntID";
            string StrType_Libname = "Libname";
            string StrType_Libversion = "Libversion";
            string StrType_Name = "Name";
            string StrType_Objectname = "Objectname";
            string StrType_Configuration_under_test = "Configuration_under_test";
            string StrType_ModuleType_under_test = "ModuleType_under_test";
            string StrType_ModuleClassName_under_test = "ModuleClassName_under_test";
            string StrType_ModuleSerialNumber_under_test = "ModuleSerialNumber_under_test";
            string StrType_TestOverallStatusAsString = "TestOverallStatusAsString";
            string StrType_HasResults = "HasResults";

            dt.Columns.Add(StrType_Description, typeof(string));
            dt.Columns.Add(StrType_Id, typeof(string));
            // IntID and HasResults are typed columns; all the others hold strings.
            dt.Columns.Add(StrType_IntID, typeof(Int32));
            dt.Columns.Add(StrType_Libname, typeof(string));
            dt.Columns.Add(StrType_Libversion, typeof(string));
            dt.Columns.Add(StrType_Name, typeof(string));
            dt.Columns.Add(StrType_Objectname, typeof(string));
            dt.Columns.Add(StrType_Configuration_under_test, typeof(string));
            dt.Columns.Add(StrType_ModuleType_under_test, typeof(string));
            dt.Columns.Add(StrType_ModuleClassName_under_test, typeof(string));
            dt.Columns.Add(StrType_ModuleSerialNumber_under_test, typeof(string));
            dt.Columns.Add(StrType_TestOverallStatusAsString, typeof(string));
            dt.Columns.Add(StrType_HasResults, typeof(bool));
            if (this.Tests != null)
            {
                foreach (TEST test in this.Tests)
                {
                    datarow = dt.NewRow();
                    dt.Rows.Add(datarow);
                    datarow[StrType_Description] = test.Description;
                    datarow[StrType_Id] = test.Id;
                    datarow[StrType_IntID] = test.IntID;
                    datarow[StrType_Libname] = test.Libname;
                    datarow[StrType_Libversion] = test.Libversion;
                    datarow[StrType_Name] = test.Name;
                    datarow[StrType_Objectname] = test.Objectname;
                    datarow[StrType_Configuration_under_test] = test.Configuration_under_test;
                    datarow[StrType_ModuleType_under_test] = test.ModuleType_under_test;
                    datarow[StrType_ModuleClassName_under_test] = test.ModuleClassName_under_test;
                    datarow[StrType_ModuleSerialNumber_under_test] = test.ModuleSerialNumber_under_test;
                    // Reading this status goes through each test's stored Xml.TEST.
                    datarow[StrType_TestOverallStatusAsString] = test.TestOverallStatusAsString;
                    datarow[StrType_HasResults] = test.HasResults;
                }
            }

            dt.EndLoadData();
            return dt;
        }

        /// <summary>
        /// Returns the first RESULT whose IID equals resultId, scanning tests in list order and
        /// then their results, so a duplicate IID later on is never reached. Returns null when
        /// TESTS is null or nothing matches.
        /// </summary>
        private RESULT FindResult(int resultId)
        {
            if (this.Tests == null)
                return null;

            foreach (TEST test in this.Tests)
            {
                if (test.Results == null)
                    continue;
                foreach (RESULT result in test.Results)
                {
                    if (result.IID == resultId)
                        return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the name, flags and description from the Xml test set and keeps the set itself in
        /// TESTSET. User, host and revision come only from the first test environment, and the
        /// instrument only from its first connected instrument. When those arrays are null or
        /// empty, these fields keep their previous values.
        /// </summary>
        public void CopyData(TESTSET src)
        {
            this.TESTSET = src;
            NAME = src.NAME;
            NAMELOCALIZED = src.NAME_LOCALIZED;
            SHOWTREE = src.SHOWTREE;
            SHOWLOG = src.SHOWLOG;
            DESCRIPTION = src.DESCRIPTION;

            if (   src.TESTENVIRONMENTS != null 
                && src.TESTENVIRONMENTS.GetLength(0) > 0)
            {
                // The real name wins over the login name when it is non-empty.
                if (String.IsNullOrEmpty(src.TESTENVIRONMENTS[0].USERREALNAME))
                    USERNAME = src.TESTENVIRONMENTS[0].USERNAME;
                else
                    USERNAME = src.TESTENVIRONMENTS[0].USERREALNAME;

                HOSTNAME = src.TESTENVIRONMENTS[0].HOSTNAME;
                SOFTWAREREVISION = src.TESTENVIRONMENTS[0].SOFTWAREREVISION;

                if (   src.TESTENVIRONMENTS[0].CONNECTED_INSTRUMENTS != null 
                    && src.TESTENVIRONMENTS[0].CONNECTED_INSTRUMENTS.GetLength(0) > 0)
                {
                    INSTRUMENTNAME = src.TESTENVIRONMENTS[0].CONNECTED_INSTRUMENTS[0].CONNECTED_INSTRUMENT_NAME;
                }
            }
        }

        /// <summary>
        /// Returns the largest plot count that any single result needs, and at least 1. A signal
        /// collection needs one plot per signal plus the largest marker count among its signals.
        /// Example: a collection of 3 signals, one of which has 2 X markers and 1 Y marker, needs 3
        /// + 3 = 6.
        /// </summary>
        public int GetMaxNumberOfPlots()
        {
            int m = 1;  // There will be at least the main plot ... so minimum of 1 plot.
            if (this.TESTSET != null && this.TESTSET.Tests != null)
            {
                foreach (Xml.TEST test in this.TESTSET.Tests)
                {
                    if (test.RESULTS == null)
                        continue;
                    foreach (Xml.RESULT result in test.RESULTS)
                    {
                        if (result.SIGNALCOLLECTIONS != null)
                        {
                            foreach (Xml.SIGNALCOLLECTION col in result.SIGNALCOLLECTIONS)
                            {
                                if (col.SIGNALS != null)
                                {
                                    int markerCount = 0;
                                    foreach (Xml.SIGNAL signal in col.SIGNALS)
                                        markerCount = Math.Max(markerCount, GetSignalMarkerCount(signal));

                                    if (m < col.SIGNALS.GetLength(0) + markerCount)
                                        m = col.SIGNALS.GetLength(0) + markerCount;
                                }
                            }
                        }

                        // A result's own signals count as a single plot, however many there are,
                        // plus their largest marker count.
                        if (result.SIGNALS != null && result.SIGNALS.GetLength(0) > 0)
                        {
                            int markerCount = 0;
                            foreach (Xml.SIGNAL signal in result.SIGNALS)
                                markerCount = Math.Max(markerCount, GetSignalMarkerCount(signal));

                            m = Math.Max(m, 1 + markerCount);
                        }
                    }
                }
            }
            return m;
        }

        /// <summary>
        /// Adds the lengths of the X and Y marker arrays; a null signal or a null array counts as
        /// 0.
        /// </summary>
        public int GetSignalMarkerCount(Xml.SIGNAL signal)
        {
            if (signal == null)
                return 0;

            int markerCount = 0;

            if (signal.SIGNAL_MARKER_X != null)
                markerCount += signal.SIGNAL_MARKER_X.Length;

            if (signal.SIGNAL_MARKER_Y != null)
                markerCount += signal.SIGNAL_MARKER_Y.Length;

            return markerCount;
        }

        /// <summary>
        /// Returns the largest number of column headers in any table of any result, and at least 1;
        /// tables without headers are ignored.
        /// </summary>
        public int GetMaxNumberOfTableColumns()
        {
            int m = 1;
            if (this.TESTSET != null && this.TESTSET.Tests != null)
            {
                foreach (Xml.TEST test in this.TESTSET.Tests)
                {
                    if (test.RESULTS == null)
                        continue;
                    foreach (Xml.RESULT result in test.RESULTS)
                    {
                        if (result.TABLES == null)
                            continue;

                        foreach (Xml.TABLE table in result.TABLES)
                        {
                            if (table.COLUMNHEADERS != null && m < table.COLUMNHEADERS.GetLength(0))
                                m = table.COLUMNHEADERS.GetLength(0);
                        }
                    }
                }
            }
            return m;
        }
    }

    /// <summary>
    /// Reporting view of one Xml.TEST. The constructor empties strings and lists but leaves the
    /// localized fields, the module fields and the stored source null.
    /// </summary>
    class TEST
    {
        internal int IID;
        internal string ID;
        internal string NAME;
        internal string NAME_LOCALIZED;
        internal string DESCRIPTION;
        internal string DESCRIPTION_LOCALIZED;
        internal string LIBNAME;
        internal string LIBVERSION;
        internal string OBJECTNAME;
        internal List<VALUE> VALUES;
        internal List<LIMIT> LIMITS;
        internal List<STEP> STEPS;
        /// <summary>
        /// Cleared by CopyData and not refilled there; HasResults and the status getters check it.
        /// </summary>
        internal List<RESULT> RESULTS;
        /// <summary>
        /// Split on ':' by the module getters; the first part is read as the module type and the
        /// second as the serial number.
        /// </summary>
        internal string CONFIGURATION_UNDER_TEST;
        internal string CONFIGURATION_UNDER_TEST_USERFRIENDLY;
        internal CONFIGURATION MODULE_UNDER_TEST_CONFIGURATION;
        internal string MODULE_TYPE_UNDER_TEST;
        internal string MODULE_CLASSNAME_UNDER_TEST;
        /// <summary>
        /// Owning result set, used for user, host, revision and sibling count; null unless assigned
        /// after construction.
        /// </summary>
        internal RESULTSET RESULTSET;

        /// <summary>
        /// The Xml.TEST given to CopyData; TestOverallStatus reads results from it rather than from
        /// RESULTS.
        /// </summary>
        private Xml.TEST _ldtTest;



        public TEST()
        {
            IID = 0;
            ID = "";
            NAME = "";
            DESCRIPTION = "";
            LIBNAME = "";
            LIBVERSION = "";
            OBJECTNAME = "";
            VALUES = new List<VALUE>();
            LIMITS = new List<LIMIT>();
            STEPS = new List<STEP>();
            RESULTS = new List<RESULT>();
            CONFIGURATION_UNDER_TEST = "";
            CONFIGURATION_UNDER_TEST_USERFRIENDLY = "";
            this.RESULTSET = null;

            _ldtTest = null;
        }

        public int IntID
        {
            get
            {
                return IID;
            }
        }

        public string Id
        {
            get
            {
                return ID;
            }
        }

        /// <summary>
        /// Takes NAME_LOCALIZED whenever it is non-null, even if it is empty.
        /// </summary>
        public string Name
        {
            get
            {
                return StringHandler.TakeLocalizedIfNotNull(NAME_LOCALIZED, NAME);
            }
        }

        public string Description
        {
            get
            {
                return StringHandler.TakeLocalizedIfNotNull(DESCRIPTION_LOCALIZED, DESCRIPTION);
            }
        }

        public string Libname
        {
            get
            {
                return LIBNAME;
            }
        }

        public string Libversion
        {
            get
            {
                return LIBVERSION;
            }
        }

        public string Objectname
        {
            get
            {
                return OBJECTNAME;
            }
        }

        public List<VALUE> Values
        {
            get
            {
                return VALUES;
            }
        }

        public List<LIMIT> Limits
        {
            get
            {
                return LIMITS;
            }
        }

        public List<STEP> Steps
        {
            get
            {
                return STEPS;
            }
        }

        public List<RESULT> Results
        {
            get
            {
                return RESULTS;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the object name.
        /// </summary>
        public bool IsTestSuiteTest
        {
            get
            {
                if (Objectname.Equals("TestSuite"))
                    return true;
                return false;
            }
        }

        public bool HasResults
        {
            get
            {
                if (RESULTS != null && RESULTS.Count > 0)
                    return true;
                return false;
            }
        }

        public bool HasSteps
        {
            get
            {
                if (STEPS != null && STEPS.Count > 0)
                    return true;
                return false;
            }
        }

        public bool HasValues
        {
            get
            {
                if (VALUES != null && VALUES.Count > 0)
                    return true;
                return false;
            }
        }

        public bool HasLimits
        {
            get
            {
                if (LIMITS != null && LIMITS.Count > 0)
                    return true;
                return false;
            }
        }

        public string Configuration_under_test
        {
            get
            {
                return CONFIGURATION_UNDER_TEST;
            }
        }

        /// <summary>
        /// "ABC:123" gives "123" and "A:B:C" gives "B"; an empty configuration, or one without ':',
        /// gives "".
        /// </summary>
        public string ModuleSerialNumber_under_test
        {
            get
            {
                if (String.IsNullOrEmpty(CONFIGURATION_UNDER_TEST))
                    return "";

                string[] information = CONFIGURATION_UNDER_TEST.Split(':');

                if (information.Length > 1 && information.GetLength(0) > 0)
                {
                    return information[1];
                }
                return "";
            }
        }

        /// <summary>
        /// Returns the part before the first ':', for example "ABC" from "ABC:123". An empty
        /// configuration gives the unspecified text, but a value without ':' gives "".
        /// </summary>
        public string ModuleType_under_test
        {
            get
            {
                if (String.IsNullOrEmpty(CONFIGURATION_UNDER_TEST))
                    return Strings.RTUnspecified;

                string[] information = CONFIGURATION_UNDER_TEST.Split(':');

                if (information.Length > 1 && information.GetLength(0) > 0)
                {
                    return information[0];
                }
                return "";
            }
        }

        public string ModuleUserFriendlyName_under_test
        {
            get
            {
                if (String.IsNullOrEmpty(CONFIGURATION_UNDER_TEST_USERFRIENDLY))
                    return "";

                return CONFIGURATION_UNDER_TEST_USERFRIENDLY;
            }
        }

        public string ModuleClassName_under_test
        {
            get
            {
                return MODULE_CLASSNAME_UNDER_TEST;
            }
        }

        /// <summary>
        /// A null RESULTS list and a NotSet status both show as the no-results text.
        /// </summary>
        public string TestOverallStatusAsString
        {
            get
            {
                if (this.RESULTS == null)
                    return Strings.NoResultsAvailable;
                return ConvertToString(TestOverallStatus);
            }
        }

        /// <summary>
        /// Reads the status from the stored Xml.TEST. The instrument-config TestSuite takes its
        /// first result's status; any other test takes its last result's status, or NotSet when
        /// there are none. Example: results Passed, Passed, Failed give Failed.
        /// </summary>
        public TESTSTATUS TestOverallStatus
        {
            get
            {
                if (this.RESULTS == null)
                    return TESTSTATUS.NotSet;

                if ( LIBNAME.Equals("AgLMDLCInstrumentConfig.dll") && OBJECTNAME.Equals("TestSuite"))
                {
                    // This is a special case. The TestSuite from AgLMDLCInstrumentConfig takes the status of its first result.
                    return _ldtTest.RESULTS[0].TESTSTATUS;
                }

                TESTSTATUS testStatus = TESTSTATUS.NotSet;    // Initialize the return value to unknown.

                // If the test has results, we pick up the status of the last result.
                if (_ldtTest.RESULTS != null && _ldtTest.RESULTS.GetLength(0) > 0)
                {
                    testStatus = _ldtTest.RESULTS[_ldtTest.RESULTS.GetLength(0) - 1].TESTSTATUS;
                }
                return testStatus;
            }
        }

        public string UserName
        {
            get
            {
                if (this.RESULTSET != null)
                {
                    return this.RESULTSET.UserName;
                }
                return "";
            }
        }

        public string HostName
        {
            get
            {
                if (this.RESULTSET != null)
                {
                    return this.RESULTSET.HostName;
                }
                return "";
            }
        }

        public string SoftwareRevision
        {
            get
            {
                if (this.RESULTSET != null)
                {
                    return this.RESULTSET.SoftwareRevision;
                }
                return "";
            }
        }

        /// <summary>
        /// One less than the result set's test count. This is -1 when the result set has no test
        /// set, and 0 when no result set is linked.
        /// </summary>
        public int NumberOfSiblings
        {
            get
            {
                if (this.RESULTSET != null)
                {
                    return (this.RESULTSET.NumberOfTests - 1);
                }
                return 0;
            }
        }

        /// <summary>
        /// Unlisted values fall through to the no-results text, the same as NotSet.
        /// </summary>
        public static string ConvertToString(TESTSTATUS testStatus)
        {
            switch (testStatus)
            {
                case TESTSTATUS.NotSet:
                    return Strings.NoResultsAvailable;
                case TESTSTATUS.Running:
                    return Strings.Running;
                case TESTSTATUS.Passed:
                    return Strings.Passed;
                case TESTSTATUS.Done:
                    return Strings.Done;
                case TESTSTATUS.Failed:
                    return Strings.Failed;
                case TESTSTATUS.AbortedbySystem:
                    return Strings.AbortedBySystem;
                case TESTSTATUS.AbortedbyUser:
                    return Strings.AbortedByUser;
                default:
                    return Strings.NoResultsAvailable;
            }
        }

        /// <summary>
        /// Unlisted values map to the unknown-status text.
        /// </summary>
        public static string ConvertToString(STEPSTATUS stepStatus)
        {
            switch (stepStatus)
            {
                case STEPSTATUS.Aborted:
                    return Strings.StepStatusAborted;
                case STEPSTATUS.Done:
                    return Strings.StepStatusDone;
                case STEPSTATUS.Failed:
                    return Strings.StepStatusFailed;
                case STEPSTATUS.Open:
                    return Strings.StepStatusOpen;
                case STEPSTATUS.Running:
                    return Strings.StepStatusRunning;
                case STEPSTATUS.Skipped:
                    return Strings.StepStatusSkipped;
                default:
                    return Strings.StepStatusUnknown;
            }
        }

        /// <summary>
        /// Unlisted values map to the unknown-interaction text.
        /// </summary>
        public static string ConvertToString(STEPINTERACTION stepInteraction)
        {
            switch (stepInteraction)
            {
                case STEPINTERACTION.AllowSkip:
                    return Strings.StepInteractionAllowSkip;
                case STEPINTERACTION.NoInteraction:
                    return Strings.StepInteractionNoInteraction;
                case STEPINTERACTION.UserConfirmation:
                    return Strings.StepInteractionUserConfirmation;
                case STEPINTERACTION.UserInput:
                    return Strings.StepInteractionUserInput;
                default:
                    return Strings.StepInteractionUnknown;
            }
        }

        public DataSet GetTestDataSet(string dataSetName, string dataTableName)
        {
            DataSet ds = new DataSet(dataSetName);
            DataTable dt = GetTestTable(dataTableName);
            if (dt != null)
            {
                ds.Tables.Add(dt);
            }
            return ds;
        }

        /// <summary>
        /// Single-row table for this test, with the same columns as RESULTSET.GetTestsTable.
        /// </summary>
        public DataTable GetTestTable(string dataTableName)
        {
            DataTable dt = new DataTable(dataTableName);

            dt.BeginLoadData();

            DataRow datarow;

            string StrType_Description = "Description";
            string StrType_Id = "Id";
            string StrType_IntID = "IntID";
            string StrType_Libname = "Libname";
            string StrType_Libversion = "Libversion";
            string StrType_Name = "Name";
            string StrType_Objectname = "Objectname";
            string StrType_Configuration_under_test = "Configuration_under_test";
            string StrType_ModuleType_under_test = "ModuleType_under_test";
            string StrType_ModuleClassName_under_test = "ModuleClassName_under_test";
            string StrType_ModuleSerialNumber_under_test = "ModuleSerialNumber_under_test";
            string StrType_TestOverallStatusAsString = "TestOverallStatusAsString";
            string StrType_HasResults = "HasResults";

            dt.Columns.Add(StrType_Description, typeof(string));
            dt.Columns.Add(StrType_Id, typeof(string));
            dt.Columns.Add(StrType_IntID, typeof(Int32));
            dt.Columns.Add(StrType_Libname, typeof(string));
            dt.Columns.Add(StrType_Libversion, typeof(string));
            dt.Columns.Add(StrType_Name, typeof(string));
            dt.Columns.Add(StrType_Objectname, typeof(string));
            dt.Columns.Add(StrType_Configuration_under_test, typeof(string));
            dt.Columns.Add(StrType_ModuleType_under_test, typeof(string));
            dt.Columns.Add(StrType_ModuleClassName_under_test, typeof(string));
            dt.Columns.Add(StrType_ModuleSerialNumber_under_test, typeof(string));
            dt.Columns.Add(StrType_TestOverallStatusAsString, typeof(string));
            dt.Columns.Add(StrType_HasResults, typeof(bool));

            datarow = dt.NewRow();
            dt.Rows.Add(datarow);
            datarow[StrType_Description] = Description;
            datarow[StrType_Id] = Id;
            datarow[StrType_IntID] = IntID;
            datarow[StrType_Libname] = Libname;
            datarow[StrType_Libversion] = Libversion;
            datarow[StrType_Name] = Name;
            datarow[StrType_Objectname] = Objectname;
            datarow[StrType_Configuration_under_test] = Configuration_under_test;
            datarow[StrType_ModuleType_under_test] = ModuleType_under_test;
            datarow[StrType_ModuleClassName_under_test] = ModuleClassName_under_test;
            datarow[StrType_ModuleSerialNumber_under_test] = ModuleSerialNumber_under_test;
            datarow[StrType_TestOverallStatusAsString] = TestOverallStatusAsString;
            datarow[StrType_HasResults] = HasResults;
            
            dt.EndLoadData();
            return dt;
        }

        /// <summary>
        /// Stores src for later status reads and fills the name, library and configuration fields.
        /// The module class name is resolved only when src has results, by matching the module's
        /// serial number and type against the chosen environment's first instrument.
        /// </summary>
        public void CopyData(Xml.TEST src, TESTENVIRONMENT[] testEnvironments)
        {
            _ldtTest = src;
            // Localized text is resolved here, so NAME and DESCRIPTION already hold display text
            // while the localized fields stay null.
            NAME = StringHandler.TakeLocalizedIfNotNull(src.NAME_LOCALIZED, src.NAME);
            DESCRIPTION = StringHandler.TakeLocalizedIfNotNull(src.DESCRIPTION_LOCALIZED, src.DESCRIPTION);
          
            if (_ldtTest != null)
            {   
                if (_ldtTest.LIB != null)
                {
                    LIBNAME = _ldtTest.LIB.LIBNAME;
                    OBJECTNAME = _ldtTest.LIB.OBJECTNAME;
                }
                // The module UID is the first source for the configuration; a string in the first
                // result's CONFIGURATION_UNDER_TEST overrides it below.
                if (_ldtTest.TEST_SPECIFIC != null
                    && _ldtTest.TEST_SPECIFIC.GENERAL != null
                    && _ldtTest.TEST_SPECIFIC.GENERAL.MODULE_UID != null)
                {
                    CONFIGURATION_UNDER_TEST = _ldtTest.TEST_SPECIFIC.GENERAL.MODULE_UID;
                }
            } 


            // Drops any earlier reporting results; none are added back in this method.
            RESULTS.Clear();
            if (src.RESULTS != null && src.RESULTS.GetLength(0) > 0)
            {
                // The configuration values and environment id are taken from the result at index
                // 0.
                Xml.RESULT lastResult = src.RESULTS[0];
                if (lastResult.CONFIGURATION_UNDER_TEST != null && lastResult.CONFIGURATION_UNDER_TEST is string)
                    CONFIGURATION_UNDER_TEST = (string)lastResult.CONFIGURATION_UNDER_TEST;

                if (lastResult.CONFIGURATION_UNDER_TEST_USERFRIENDLY != null && lastResult.CONFIGURATION_UNDER_TEST_USERFRIENDLY is string)
                    CONFIGURATION_UNDER_TEST_USERFRIENDLY = (string)lastResult.CONFIGURATION_UNDER_TEST_USERFRIENDLY;

                int environmentId = -1;
                // TryParse writes 0 on failure, so the id is reset to -1 to mark it as missing or
                // unparsable.
                if (!String.IsNullOrEmpty(lastResult.ENVIRONMENTID) && !Int32.TryParse(lastResult.ENVIRONMENTID, out environmentId))
                    environmentId = -1;

                if (testEnvironments != null)
                {
                    // * Backward compatibility with early version where the environment id may not set in the results
                    if (environmentId == -1)
                    {
                        // A missing or unparsable id falls back to the first environment.
                        environmentId = 0;
                    }
                    // Indexes the array directly, so the id must lie within testEnvironments.
                    TESTENVIRONMENT testEnvironment = testEnvironments[environmentId];

                    // These are read after CONFIGURATION_UNDER_TEST may have been replaced above,
                    // so matching uses the result's configuration.
                    string SN = this.ModuleSerialNumber_under_test;
                    string type = this.ModuleType_under_test;

                    if (testEnvironment.CONNECTED_INSTRUMENTS[0].CONFIGURATIONS != null)
                    {
                        foreach (CONFIGURATION config in testEnvironment.CONNECTED_INSTRUMENTS[0].CONFIGURATIONS)
                        {
                            // A configuration matches only on both serial number and product name.
                            // The class name is the first comma-separated part of its first option
                            // value; for example, "Cls,1.0" gives "Cls".
                            if (config.SERIALNUMBER.Equals(SN) && config.PRODUCTNAME.Equals(type))
                            {
                                string[] information = config.OPTIONS[0].OPTION_VALUE.Split(',');
                                MODULE_CLASSNAME_UNDER_TEST = information[0];

                                break;
                            }
                        }
                    }
                }

                // With no matching configuration, the class name becomes the unspecified text.
                if (String.IsNullOrEmpty(MODULE_CLASSNAME_UNDER_TEST))
                    MODULE_CLASSNAME_UNDER_TEST = Strings.RTUnspecified;
            }
        }
    }

    /// <summary>
    /// Display copy of an Xml.VALUE; every field stays null until CopyData runs.
    /// </summary>
    class VALUE
    {
        internal string NAME;
        internal string VALUEVAL;
        internal string VALUEUNIT;
        internal string DESCRIPTION;
        internal string EXTENDED_INFO;

        public string Name
        {
            get
            {
                return NAME;
            }
        }

        public string Valueval
        {
            get
            {
                return VALUEVAL;
            }
        }

        public string Valueunit
        {
            get
            {
                return VALUEUNIT;
            }
        }

        public string Description
        {
            get
            {
                return DESCRIPTION;
            }
        }

        public string Extended_info
        {
            get
            {
                return EXTENDED_INFO;
            }
        }

        /// <summary>
        /// Converts the value text to the current UI culture's separators. Name, unit and
        /// description prefer their localized forms when non-null, and extended info is copied as
        /// it is.
        /// </summary>
        public void CopyData(Xml.VALUE src)
        {
            NAME = StringHandler.TakeLocalizedIfNotNull(src.NAME_LOCALIZED, src.NAME);

            VALUEVAL = StringHandler.LocalizeEnglishNumberString(src.VALUEVAL);

            VALUEUNIT = StringHandler.TakeLocalizedIfNotNull(src.VALUEUNIT_LOCALIZED, src.VALUEUNIT);
            DESCRIPTION = StringHandler.TakeLocalizedIfNotNull(src.DESCRIPTION_LOCALIZED, src.DESCRIPTION);
            EXTENDED_INFO = src.EXTENDED_INFO;
        }
    }
}
