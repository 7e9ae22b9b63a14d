/*
 * Holds the report-level data of one test run and turns it into ADO.NET DataTables and DataSets
 * for report output. CopyData reads the run name, flags and first test environment from a
 * LabDeviceToolkit TESTSET and keeps that TESTSET for later counting. The TESTS, LOG_ENTRIES,
 * overall times and overall status are internal fields that CopyData does not set, so they must be
 * filled separately before the tables are built. Each Get*DataSet method wraps the matching
 * Get*Table result in a DataSet with the caller's name: a single summary row, log lines optionally
 * limited to one result's time window, and one row per test.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.InstrDiag.UIShared;
using Agilent.InstrDiag.UIControls;
using Agilent.LabDeviceToolkit.UIControls;

namespace Agilent.InstrDiag.Reporting
{
    #region Resultset 
    internal class RESULTSET
    {
        // Methods

        public static int ReportingSummaryMinimumItems = 2;

        /// <summary>
        /// Shared by every instance and captured once when the type initializes, so a later change
        /// of the thread culture does not reach it unless this field is reassigned; it formats the
        /// overall start and stop times.
        /// </summary>
        public static System.Globalization.CultureInfo Culture = System.Globalization.CultureInfo.CurrentCulture;

        /// <summary>
        /// Strings start empty and the two lists start empty so getters and table builders work
        /// before CopyData. NAMELOCALIZED and TESTSET stay null, the times stay DateTime.MinValue
        /// and the status stays the enum default.
        /// </summary>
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

        // Functions

        public string Name
        {
            get
            {
                // The localized name wins only when it has text; a null or empty NAMELOCALIZED
                // falls back to NAME.
                if (!string.IsNullOrEmpty(NAMELOCALIZED))
                    return NAMELOCALIZED;
                else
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

        public string ReportTitle
        {
            get
            {
                // Comes from the resource strings and does not depend on any data of this
                // instance.
                return ReportStrings.ReportPrintingHeaderTitle;
            }
        }

        public bool HasLogEntries
        {
            get
            {
                // LOG_ENTRIES is an internal writable field, so it can be null even though the
                // constructor sets a list.
                if (LOG_ENTRIES != null)
                {
                    return (LOG_ENTRIES.Count > 0);
                }

                return false;
            }
        }

        public string OverallTestStartTime
        {
            get
            {
                // DateTime.ToString(IFormatProvider) uses the culture's general date and time
                // pattern; a time that was never set prints DateTime.MinValue.
                return OVERALLSTARTTIME.ToString(Culture);
            }
        }

        public string OverallTestStopTime
        {
            get
            {
                return OVERALLSTOPTIME.ToString(Culture);
            }
        }

        public string OverallTestStatus
        {
            get
            {
                // The shared TEST mapping is used, so NotSet and any unlisted status both show the
                // NoResultsAvailable text.
                return TEST.ConvertToString(OVERALLTESTSTATUS);
            }
        }

        /// <summary>
        /// Gets total number of tests run during the test run represented by this resultset.
        /// </summary>
        public int NumberOfTests
        {
            get
            {
                // Counts the source TESTSET array, not the TESTS list, so this is 0 until CopyData
                // has run and can differ from Tests.Count.
                if (TESTSET != null && TESTSET.Tests != null)
                {
                    return TESTSET.Tests.GetLength(0);
                }

                return 0;
            }
        }

        public string StartedAtString
        {
            get
            {
                // Combines the formatted start time with the user, host and software revision
                // taken from the first test environment.
                string startedAtString = StringHandler.GetStartedAtString(this.OverallTestStartTime, this.UserName, this.HostName,
                    this.SoftwareRevision);

                return startedAtString;
            }
        }

        /// <summary>
        /// Builds a DataSet named dataSetName that holds the single-row summary table from
        /// GetResultsetTable.
        /// </summary>
        public System.Data.DataSet GetResultsetDataSet(string dataSetName, string dataTableName)
        {
            System.Data.DataSet resultsetDataSet = new System.Data.DataSet(dataSetName);

            System.Data.DataTable resultsetTable = GetResultsetTable(dataTableName);

            if (resultsetTable != null)
            {
                resultsetDataSet.Tables.Add(resultsetTable);
            }

            return resultsetDataSet;
        }

        public System.Data.DataTable GetResultsetTable(string dataTableName)
        {
            System.Data.DataTable resultsetTable = new System.Data.DataTable(dataTableName);

            // BeginLoadData suspends notifications, index upkeep and constraints while rows load;
            // each return path calls EndLoadData to turn them back on.
            resultsetTable.BeginLoadData();

            // Each column is named after the property that fills it.
            string columnName_Name = "Name";
            string columnName_Description = "Description";
            string columnName_NumberOfTests = "NumberOfTests";
            string columnName_OverallTestStartTime = "OverallTestStartTime";
            string columnName_OverallTestStatus = "OverallTestStatus";
            string columnName_OverallTestStopTime = "OverallTestStopTime";
            string columnName_ReportTitle = "ReportTitle";
            string columnName_HasLogEntries = "HasLogEntries";
            string columnName_HostName = "HostName";
            string columnName_InstrumentName = "InstrumentName";
            string columnName_ShowLog = "ShowLog";
            string columnName_ShowTree = "ShowTree";
            string columnName_SoftwareRevision = "SoftwareRevision";
            string columnName_StartedAtString = "StartedAtString";
            string columnName_UserName = "UserName";

            //Table Columns
            resultsetTable.Columns.Add(columnName_Name, typeof(string));
            resultsetTable.Columns.Add(columnName_Description, typeof(string));
            resultsetTable.Columns.Add(columnName_HasLogEntries, typeof(bool));
            resultsetTable.Columns.Add(columnName_HostName, typeof(string));
            resultsetTable.Columns.Add(columnName_InstrumentName, typeof(string));
            resultsetTable.Columns.Add(columnName_NumberOfTests, typeof(int));
            resultsetTable.Columns.Add(columnName_OverallTestStartTime, typeof(string));
            resultsetTable.Columns.Add(columnName_OverallTestStatus, typeof(string));
            resultsetTable.Columns.Add(columnName_OverallTestStopTime, typeof(string));
            resultsetTable.Columns.Add(columnName_ReportTitle, typeof(string));
            resultsetTable.Columns.Add(columnName_ShowLog, typeof(bool));
            resultsetTable.Columns.Add(columnName_ShowTree, typeof(bool));
            resultsetTable.Columns.Add(columnName_SoftwareRevision, typeof(string));
            resultsetTable.Columns.Add(columnName_StartedAtString, typeof(string));
            resultsetTable.Columns.Add(columnName_UserName, typeof(string));

            // Put data into row
            System.Data.DataRow resultsetRow = resultsetTable.NewRow();

            resultsetRow[columnName_Name] = this.Name;
            resultsetRow[columnName_Description] = this.Description;
            resultsetRow[columnName_HasLogEntries] = this.HasLogEntries;
            resultsetRow[columnName_HostName] = this.HostName;
            resultsetRow[columnName_InstrumentName] = this.InstrumentName;
            resultsetRow[columnName_NumberOfTests] = this.NumberOfTests;
            resultsetRow[columnName_OverallTestStartTime] = this.OverallTestStartTime;
            resultsetRow[columnName_OverallTestStopTime] = this.OverallTestStopTime;
            resultsetRow[columnName_OverallTestStatus] = this.OverallTestStatus;
            resultsetRow[columnName_ReportTitle] = this.ReportTitle;
            resultsetRow[columnName_ShowLog] = this.ShowLog;
            resultsetRow[columnName_ShowTree] = this.ShowTree;
            resultsetRow[columnName_SoftwareRevision] = this.SoftwareRevision;
            resultsetRow[columnName_StartedAtString] = this.StartedAtString;
            resultsetRow[columnName_UserName] = this.UserName;

            // Here the row is filled first and then added; the log and test tables add first and
            // fill afterwards, which also works because DataRow setters write into the table.
            resultsetTable.Rows.Add(resultsetRow);

            resultsetTable.EndLoadData();

            return resultsetTable;
        }

        /// <summary>
        /// Pass a negative resultId to get every log entry, or an IID to get only the entries
        /// inside that result's time window.
        /// </summary>
        public System.Data.DataSet GetLoglinesDataSet(string dataSetName, string dataTableName, int resultId)
        {
            System.Data.DataSet loglinesDataSet = new System.Data.DataSet(dataSetName);

            System.Data.DataTable loglinesTable = GetLoglinesTable(dataTableName, resultId);

            if (loglinesTable != null)
            {
                loglinesDataSet.Tables.Add(loglinesTable);
            }

            return loglinesDataSet;
        }

        public System.Data.DataTable GetLoglinesTable(string dataTableName, int resultId)
        {
            System.Data.DataTable loglinesTable = new System.Data.DataTable(dataTableName);

            loglinesTable.BeginLoadData();

            string columnName_Timestamp = "Timestamp";
            string columnName_Message = "Message";
            string columnName_Source = "Source";
            string columnName_Category = "Category";

            //Table Columns
            loglinesTable.Columns.Add(columnName_Timestamp, typeof(string));
            loglinesTable.Columns.Add(columnName_Message, typeof(string));
            loglinesTable.Columns.Add(columnName_Source, typeof(string));
            loglinesTable.Columns.Add(columnName_Category, typeof(string));

            // Filter
            RESULT result = null;
            // Any id of -1 or less means no filter; a non-negative id is looked up among every
            // test's results.
            if (resultId > -1)
            {
                result = FindResult(resultId);
                // An unknown id yields an empty table that still has all four columns, not the
                // unfiltered log.
                if (result == null)
                {
                    loglinesTable.EndLoadData();
                    return loglinesTable;
                }
            }

            // Put data into table
            if (LOG_ENTRIES != null)
            {
                for (int i = 0; i < LOG_ENTRIES.Count; i++)
                {
                    // The window is inclusive at both ends. Example: a result running 10:00:00 to
                    // 10:05:00 keeps an entry stamped 10:05:00 and skips one stamped 10:05:01.
                    if (result != null && (LOG_ENTRIES[i].LOG_TIMESTAMP < result.TESTSTARTTIME || LOG_ENTRIES[i].LOG_TIMESTAMP > result.TESTSTOPTIME))
                    {
                        continue;
                    }

                    System.Data.DataRow loglinesRow = loglinesTable.NewRow();
                    loglinesTable.Rows.Add(loglinesRow);

                    // The string Timestamp property is written, while the filter above compares
                    // LOG_TIMESTAMP.
                    loglinesRow[columnName_Timestamp] = LOG_ENTRIES[i].Timestamp;
                    loglinesRow[columnName_Message] = LOG_ENTRIES[i].Message;
                    loglinesRow[columnName_Source] = LOG_ENTRIES[i].Source;
                    loglinesRow[columnName_Category] = LOG_ENTRIES[i].Category;
                }
            }

            loglinesTable.EndLoadData();

            return loglinesTable;
        }

        public System.Data.DataSet GetTestsDataSet(string dataSetName, string dataTableName)
        {
            System.Data.DataSet testsDataSet = new DataSet(dataSetName);

            DataTable testsTable = GetTestsTable(dataTableName);

            if (testsTable != null)
            {
                testsDataSet.Tables.Add(testsTable);
            }

            return testsDataSet;
        }

        public System.Data.DataTable GetTestsTable(string dataTableName)
        {
            // Produces one row per TEST in the Tests list, in list order; an empty list gives a
            // table with columns and no rows.
            DataTable testsTable = new DataTable(dataTableName);

            testsTable.BeginLoadData();

            string columnName_Description = "Description";
            string columnName_Id = "Id";
            string columnName_IntID = "IntID";
            string columnName_Libname = "Libname";
            string columnName_Libversion = "Libversion";
            string columnName_Name = "Name";
            string columnName_Objectname = "Objectname";
            string columnName_IsTestSuiteTest = "IsTestSuiteTest";
            // The column named Configuration_under_test holds the whole configuration string,
            // while the ModuleSerialNumber_under_test column below holds only the part after the
            // first colon.
            string columnName_ModuleSerialNumber_under_test = "Configuration_under_test";
            string columnName_ModuleType_under_test = "ModuleType_under_test";
            string columnName_ModuleClassName_under_test = "ModuleClassName_under_test";
            string columnName_ModuleUserFriendlyName_under_test = "ModuleUserFriendlyName_under_test";
            string columnName_ModuleSerialNumber = "ModuleSerialNumber_under_test";
            string columnName_ModuleFWRevision = "ModuleFWRevision_under_test";
            string columnName_TestOverallStatusAsString = "TestOverallStatusAsString";
            string columnName_HasResults = "HasResults";

            //Table Columns
            testsTable.Columns.Add(columnName_Description, typeof(string));
            testsTable.Columns.Add(columnName_Id, typeof(string));
            testsTable.Columns.Add(columnName_IntID, typeof(int));
            testsTable.Columns.Add(columnName_Libname, typeof(string));
            testsTable.Columns.Add(columnName_Libversion, typeof(string));
            testsTable.Columns.Add(columnName_Name, typeof(string));
            testsTable.Columns.Add(columnName_Objectname, typeof(string));
            testsTable.Columns.Add(columnName_IsTestSuiteTest, typeof(bool));
            testsTable.Columns.Add(columnName_ModuleSerialNumber_under_test, typeof(string));
            testsTable.Columns.Add(columnName_ModuleType_under_test, typeof(string));
            testsTable.Columns.Add(columnName_ModuleClassName_under_test, typeof(string));
            testsTable.Columns.Add(columnName_ModuleUserFriendlyName_under_test, typeof(string));
            testsTable.Columns.Add(columnName_ModuleSerialNumber, typeof(string));
            testsTable.Columns.Add(columnName_ModuleFWRevision, typeof(string));
            testsTable.Columns.Add(columnName_TestOverallStatusAsString, typeof(string));
            testsTable.Columns.Add(columnName_HasResults, typeof(bool));

            // Put data into table
            if (Tests != null)
            {
                foreach (TEST test in Tests)
                {
                    System.Data.DataRow resultsetRow = testsTable.NewRow();
                    testsTable.Rows.Add(resultsetRow);

                    resultsetRow[columnName_Description] = test.Description;
                    resultsetRow[columnName_Id] = test.Id;
                    resultsetRow[columnName_IntID] = test.IntID;
                    resultsetRow[columnName_Libname] = test.Libname;
                    resultsetRow[columnName_Libversion] = test.Libversion;
                    resultsetRow[columnName_Name] = test.Name;
                    resultsetRow[columnName_Objectname] = test.Objectname;
                    resultsetRow[columnName_IsTestSuiteTest] = test.IsTestSuiteTest;
                    resultsetRow[columnName_ModuleSerialNumber_under_test] = test.Configuration_under_test;
                    resultsetRow[columnName_ModuleType_under_test] = test.ModuleType_under_test;
                    resultsetRow[columnName_ModuleClassName_under_test] = test.ModuleClassName_under_test;
                    resultsetRow[columnName_ModuleUserFriendlyName_under_test] = test.ModuleUserFriendlyName_under_test;
                    resultsetRow[columnName_ModuleSerialNumber] = test.ModuleSerialNumber_under_test;
                    resultsetRow[columnName_ModuleFWRevision] = test.ModuleFwRevision_under_test;
                    // Each status is read from that test's own source object, so every TEST in the
                    // list must have had CopyData called.
                    resultsetRow[columnName_TestOverallStatusAsString] = test.TestOverallStatusAsString;
                    resultsetRow[columnName_HasResults] = test.HasResults;
                }
            }

            testsTable.EndLoadData();

            return testsTable;
        }

        /// <summary>
        /// Searches the tests that have been run within this resultset for a result with the provided result id (IID).
        /// Certain test overview information is designed to take into account only one specific test (specific result id).
        /// This function is used during the creation of that information xml in order to filter it by specific results.
        /// </summary>
        /// <param name="resultId">id (IID) of the result to look for.</param>
        /// <returns>the result in this resultset which has the provided IID - if none was found, null is returned. It is
        /// also null if the tests array is empty or if there are no results in the tests.</returns>
        private RESULT FindResult(int resultId)
        {
            if (Tests == null)
            {
                return null;
            }

            foreach (TEST test in Tests)
            {
                if (test.Results != null)
                {
                    foreach (RESULT result in test.Results)
                    {
                        // The first match wins, in test order and then result order; null results
                        // are skipped and later duplicates of the same IID are ignored.
                        if (result != null && result.IID == resultId)
                        {
                            return result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// copies data from the XmlTestset class attributes which are static for the entire test run or resultset
        /// and are relevant within the context of reporting.
        /// call this method before calling AddTest for the tests this resultset holds to ensure correct report content.
        /// </summary>
        /// <param name="src">the 'raw' test results as the GUI log handler delivered them</param>
        public void CopyData(Agilent.LabDeviceToolkit.Xml.TESTSET src)
        {
            // NumberOfTests and GetMaxNumberOfTableColumns read this stored TESTSET, so they give
            // 0 and 1 until this assignment has happened.
            this.TESTSET = src;

            this.NAME = src.NAME;
            this.NAMELOCALIZED = src.NAME_LOCALIZED;
            this.SHOWTREE = src.SHOWTREE;
            this.SHOWLOG = src.SHOWLOG;

            this.DESCRIPTION = src.DESCRIPTION;

            // Only the first test environment is used. When src has none, user, host, revision and
            // instrument name keep their previous values, which are empty on a new instance.
            if (src.TESTENVIRONMENTS != null && src.TESTENVIRONMENTS.GetLength(0) > 0)
            {
                // The real name is preferred; the account name is used only when the real name is
                // null or empty.
                if (string.IsNullOrEmpty(src.TESTENVIRONMENTS[0].USERREALNAME))
                {
                    this.USERNAME = src.TESTENVIRONMENTS[0].USERNAME;
                }
                else
                {
                    this.USERNAME = src.TESTENVIRONMENTS[0].USERREALNAME;
                }
                this.HOSTNAME = src.TESTENVIRONMENTS[0].HOSTNAME;
                this.SOFTWAREREVISION = src.TESTENVIRONMENTS[0].SOFTWAREREVISION;

                // The instrument name comes from the first connected instrument only and stays
                // unchanged when there is none.
                if (src.TESTENVIRONMENTS[0].CONNECTED_INSTRUMENTS != null && src.TESTENVIRONMENTS[0].CONNECTED_INSTRUMENTS.GetLength(0) > 0)
                {
                    INSTRUMENTNAME = src.TESTENVIRONMENTS[0].CONNECTED_INSTRUMENTS[0].CONNECTED_INSTRUMENT_NAME;
                }
            }
        }

        /// <summary>
        /// returns the maximum number of columns of all tables in this resultset
        /// </summary>
        /// <returns>the maximum number of columns of all tables in this resultset</returns>
        public int GetMaxNumberOfTableColumns()
        {
            // Starting at 1 keeps the result at least 1. Example: tables with 3 and 5 column
            // headers give 5; no tables, or tables without headers, give 1.
            int maxNumber = 1;
            if (TESTSET != null)
            {
                if (TESTSET.Tests != null)
                {
                    // Walks every table of every non-null result of every source test, not the
                    // TESTS list.
                    foreach (Agilent.LabDeviceToolkit.Xml.TEST ldtTest in TESTSET.Tests)
                    {
                        if (ldtTest.RESULTS != null)
                        {
                            foreach (Agilent.LabDeviceToolkit.Xml.RESULT ldtResult in ldtTest.RESULTS)
                            {
                                if (ldtResult != null && ldtResult.TABLES != null)
                                {
                                    foreach (Agilent.LabDeviceToolkit.Xml.TABLE ldtTable in ldtResult.TABLES)
                                    {
                                        if (ldtTable.COLUMNHEADERS != null)
                                        {
                                            if (maxNumber < ldtTable.COLUMNHEADERS.GetLength(0))
                                            {
                                                maxNumber = ldtTable.COLUMNHEADERS.GetLength(0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return maxNumber;
        }

        internal string NAME;

        internal string NAMELOCALIZED;

        internal string DESCRIPTION;

        internal bool SHOWTREE;

        internal bool SHOWLOG;

        /// <summary>
        /// Report TEST objects in report order; CopyData does not touch them.
        /// </summary>
        internal List<TEST> TESTS;

        internal List<LOG_ENTRY> LOG_ENTRIES;

        internal string USERNAME;

        internal string INSTRUMENTNAME;

        internal string HOSTNAME;

        internal string SOFTWAREREVISION;

        /// <summary>
        /// Formatted with Culture by OverallTestStartTime and OverallTestStopTime.
        /// </summary>
        internal System.DateTime OVERALLSTARTTIME;

        internal System.DateTime OVERALLSTOPTIME;

        /// <summary>
        /// Rendered through TEST.ConvertToString by OverallTestStatus.
        /// </summary>
        internal Agilent.LabDeviceToolkit.Xml.TESTSTATUS OVERALLTESTSTATUS;

        /// <summary>
        /// Source run kept from CopyData; null until then.
        /// </summary>
        internal Agilent.LabDeviceToolkit.Xml.TESTSET TESTSET;
    }

    #endregion
}
