/*
 * Builds the data sources and parameters for a local report viewer report from one test set. The
 * constructor does all the copying. It goes through CopyTestsetData, then CopyResultsetData, then
 * CopyTestData for each selected test, then CopyTestresultData for each selected result. That
 * chain fills one RESULTSET and registers its resultset and test tables as the main data sources.
 * While copying, the overall start time, stop time and status are collected in fields.
 * GetReportParameters merges user settings with values from that RESULTSET.
 * LocalReport_SubreportProcessing answers each subreport request by matching the subreport path.
 * It keeps the current test and result positions in fields between calls, so a results subreport
 * must be processed before the named value, limit, signal, step, value and table subreports that
 * belong to it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using Agilent.InstrDiag.Common;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using Agilent.LabDeviceToolkit.Xml;
using System.Security.Cryptography.X509Certificates;
using System.CodeDom;
using System.Linq;
using Agilent.InstrDiag.Ctrl;
using Microsoft.Reporting.WinForms;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using Agilent.InstrDiag.View.Reporting;
using Agilent.InstrDiag.View.Reporting.ResultPrinting;

namespace Agilent.InstrDiag.Reporting
{
    /// <summary>
    /// Holds a single copied RESULTSET for the life of the instance; copying happens only in the
    /// constructor, so a different test or result selection needs a new instance.
    /// </summary>
    class LrsReportDataProvider : IDisposable
    {
        /// <summary>
        /// Filled by the constructor through CopyResultsetData; the property getters check it for
        /// null before use.
        /// </summary>
        private RESULTSET _results = null;
        /// <summary>
        /// Starts as the constructor's test ID and is overwritten by test parameters in later
        /// subreport calls; the tests subreport uses it as a position in _results.Tests.
        /// </summary>
        private int _testID;
        /// <summary>
        /// Set only by the results subreport, to the TestIDResult position, or to -1 when that
        /// parameter is missing; later subreports read it as the test position for steps, values,
        /// limits, named values, signals and tables.
        /// </summary>
        private int _testIDOfCurrentResult;
        private int _externalTestID;
        /// <summary>
        /// Starts as the caller's result ID before any remapping, because CopyTestsetData remaps
        /// only its own parameter copy; the named value and signal subreports overwrite it, and the
        /// tables subreport turns -1 into the last result's index.
        /// </summary>
        private int _resultID;
        private int _signalID = 0;
        /// <summary>
        /// Number of tests copied by CopyResultsetData; the summary subreport empties its test
        /// table when this is below the configured minimum.
        /// </summary>
        private int _numberOfTests = 0;

        /// <summary>The overall start time of the test(s), calculated as the smallest prelimstarttime for all test and results</summary>
        private DateTime _overallStartTime;

        /// <summary>The overall stop time of the test(s), calculated as the largest prelimstoptime for all test and results</summary>
        private DateTime _overallStopTime;

        /// <summary>The test set the report is created from</summary>
        private TESTSET _testSet;

        /// <summary>The user settings</summary>
        private IUserSettings userSettings;

        /// <summary>The report data sources</summary>
        private List<ReportDataSource> reportDataSources;
       
        /// <summary>A dummy DateTime instance used to compare times against an invalid datetime value</summary>
        private DateTime _initialDateTime = new DateTime(0);

        /// <summary>The overall status of the test, depending on all test statuses</summary>
        private TESTSTATUS _overallTestStatus = TESTSTATUS.NotSet;

        /// <summary>
        /// Initializes a new instance of the <see cref="LrsReportDataProvider"/> class.
        /// </summary>
        /// <param name="userSettings">The user settings.</param>
        /// <param name="testset">The test set.</param>
        /// <param name="testID">The test ID.</param>
        /// <param name="resultID">The result ID.</param>
        public LrsReportDataProvider(IUserSettings userSettings, TESTSET testset, int testID, int resultID)
        {
            this.userSettings = userSettings;
            reportDataSources = new List<ReportDataSource>();
            _testID = testID;
            _resultID = resultID;
            // Must come last, since it reads userSettings and fills reportDataSources, both
            // assigned just above.
            CopyTestsetData(testset, testID, resultID);
        }

        /// <summary>
        /// Report data sources.
        /// </summary>
        public List<ReportDataSource> ReportDataSources
        {
            // Returns the same list instance that CopyTestsetData filled, not a copy.
            get { return reportDataSources; }
        }

        /// <summary>
        /// Report parameters.
        /// </summary>
        public ReportParameter[] ReportParameters
        {
            // Builds a new array on every read, so ReportExecutionTime holds the time of each
            // access.
            get { return GetReportParameters(); }
        }

        /// <summary>
        /// The maximum number of columns in a table results
        /// </summary>
        public int MaxNumberOfTableColumns
        {
            get
            {
                if (_results != null)
                {
                    // Zero when nothing was copied; otherwise the widest table column count as
                    // computed by the RESULTSET.
                    return _results.GetMaxNumberOfTableColumns();
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name, which is either the name in the results export file or, if not present, the default company-specific name stored in the user settings.</value>
        public string DisplayName
        {
            get
            {
                // A null or empty resultset name falls back to the custom report title setting,
                // whose own default is the resource header title.
                if (_results != null && (!String.IsNullOrEmpty(_results.Name)))
                    return _results.Name;
                else
                    return userSettings.Get("ReportingCustomReportTitle", ReportStrings.ReportPrintingHeaderTitle);
            }
        }

        /// <summary>
        /// Copies the testset data.
        /// </summary>
        /// <param name="testset">The test set.</param>
        /// <param name="testID">The test ID.</param>
        /// <param name="resultID">The result ID.</param>
        private void CopyTestsetData(TESTSET testset, int testID, int resultID)
        {
            _testSet = testset;
            _externalTestID = testID;
            // Also reset in CopyResultsetData when the test set has items; this assignment covers
            // the case where it has none.
            _overallStopTime = new DateTime(0);

            // The static default comment set here is what GetReportParameters later passes as
            // ReportComment.
            ReportEditCommentDialog.ReportCommentDefault = userSettings.Get("ReportCommentDefault", string.Empty);
            // Stores the caller's result ID before negative values are remapped below, and marks
            // the report as covering the current run.
            userSettings.Set("ReportingLastResultID", resultID);
            userSettings.Set("ReportingPrintCurrentRunOnly", true);
            // Any negative ID becomes -2 (latest result of each test) when the latest-runs setting
            // is true, which is its default, or -1 (all results) otherwise; for example, -7 with
            // the setting unset gives -2. A non-negative ID selects that result index in every
            // selected test.
            if (resultID < 0)
            {
                if (userSettings.Get("ReportingPrintLatestRunsOnly", true))
                    resultID = -2;
                else
                    resultID = -1;
            }

            // Each section flag comes from the report options; the log lines flag only controls
            // whether log entries are copied.
            _results = CopyResultsetData(
                testset,
                testID,
                resultID,
                ReportOptions.IsReportSectionActive(userSettings, ReportSection.ResultComment),
                ReportOptions.IsReportSectionActive(userSettings, ReportSection.NamedValues),
                ReportOptions.IsReportSectionActive(userSettings, ReportSection.Limits),
                ReportOptions.IsReportSectionActive(userSettings, ReportSection.Values),
                ReportOptions.IsReportSectionActive(userSettings, ReportSection.Steps),
                ReportOptions.IsReportSectionActive(userSettings, ReportSection.Signals),
                ReportOptions.IsReportSectionActive(userSettings, ReportSection.LogLines),
                ReportOptions.IsReportSectionActive(userSettings, ReportSection.Tables));

            // Cleared first so only the two main tables are listed; ReportDataSource names must
            // match the dataset names the report definition uses.
            reportDataSources.Clear();
            if (_results != null)
            {
                reportDataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_RESULTSET", _results.GetResultsetTable("RESULTSET")));
                reportDataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_TEST", _results.GetTestsTable("TEST")));
            }
        }

        /// <summary>
        /// Gets the report parameters.
        /// </summary>
        /// <returns></returns>
        private ReportParameter[] GetReportParameters()
        {
            // Nine parameters are always present; booleans and numbers become strings through
            // ToString, so a flag arrives as "True" or "False".
            ReportParameter[] reportParameters = new ReportParameter[] 
            {
                new ReportParameter("ReportTitle", userSettings.Get("ReportingCustomReportTitle", ReportStrings.ReportPrintingHeaderTitle)),
                new ReportParameter("InstrumentName", _results.InstrumentName), 
                new ReportParameter("FooterCompanyName", userSettings.Get("ReportingCustomCompanyName", "Agilent Technologies")), 
                new ReportParameter("ReportExecutionTime", DateTime.Now.ToString()), 
                new ReportParameter("SummaryItemMinimumCount", userSettings.Get("ReportingSummaryMinimumItems", 2).ToString()), 
                new ReportParameter("ShowTestsWithoutResult", userSettings.Get("ReportingSummaryPrintAllItems", false).ToString()), 
                new ReportParameter("ShowLogEntries", ReportOptions.IsReportSectionActive(userSettings, ReportSection.LogLines).ToString()),
                new ReportParameter("ReportComment", ReportEditCommentDialog.ReportCommentDefault),
                new ReportParameter("ShowSignatureField", ReportOptions.IsReportSectionActive(userSettings, ReportSection.Signature).ToString()),
            };

            // Appends eight resultset parameters. HideTestSuiteTest is "True" unless exactly one
            // test was copied: three tests give "True", one test gives "False". Without results,
            // every appended value except HideTestSuiteTest is empty.
            if (_results != null)
            {
                reportParameters = reportParameters.Concat(new ReportParameter[] { 
                        new ReportParameter("HideTestSuiteTest", (_results.Tests == null || _results.Tests.Count != 1).ToString()) ,
                        new ReportParameter("TestOverallStartTime", _results.OverallTestStartTime), 
                        new ReportParameter("TestOverallStopTime", _results.OverallTestStopTime), 
                        new ReportParameter("TestOverallStatus", _results.OverallTestStatus), 
                        new ReportParameter("ResultsetName", _results.Name),
                        new ReportParameter("UserName", _results.UserName),
                        new ReportParameter("HostName", _results.HostName),
                        new ReportParameter("StartedAtString", _results.StartedAtString)}
                    ).ToArray();
            }
            else
            {
                reportParameters = reportParameters.Concat(new ReportParameter[] { 
                        new ReportParameter("HideTestSuiteTest", true.ToString()) ,
                        new ReportParameter("TestOverallStartTime", string.Empty), 
                        new ReportParameter("TestOverallStopTime", string.Empty), 
                        new ReportParameter("TestOverallStatus", string.Empty), 
                        new ReportParameter("ResultsetName", string.Empty),
                        new ReportParameter("UserName", string.Empty),
                        new ReportParameter("HostName", string.Empty),
                        new ReportParameter("StartedAtString", string.Empty) }
                    ).ToArray();
            }

            // Writes each parameter's first value to the debug output only; multi-value parameters
            // show just their first entry.
            Debug.WriteLine("Main report parameters:");
            foreach (ReportParameter rp in reportParameters)
            {
                Debug.WriteLine(string.Format("Parameter Name=\"{0}\", Value=\"{1}\"", rp.Name, rp.Values[0]));
            }

            return reportParameters;
        }

        /// <summary>
        /// Locals the report_ subreport processing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Microsoft.Reporting.WinForms.SubreportProcessingEventArgs"/> instance containing the event data.</param>
        public void LocalReport_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            // Runs once for each subreport instance the local report renders; e.ReportPath names
            // the subreport definition being filled.
            Debug.WriteLine("LocalReport_SubreportProcessing " + e.ReportPath);
            Debug.WriteLine(string.Format("Parameters for sub report \"{0}\":", e.ReportPath));
            foreach (ReportParameterInfo rp in e.Parameters)
            {
                Debug.WriteLine(string.Format("Parameter Name=\"{0}\", Value=\"{1}\"", rp.Name, rp.Values[0]));
            }

            // Refreshes the static summary minimum from the "Reporting" settings instance on every
            // call, before the summary check below reads it.
            RESULTSET.ReportingSummaryMinimumItems = UserSettings.GetInstance("Reporting").Get("ReportingSummaryMinimumItems", 2);

            string tableName;
            DataTable tableData;
            ResultGraphGenerator gg;
            string elementName;
            List<AgilentGraphControl> graphControls;
            List<SignalWrapper> signalWrappers;

            // This chain picks at most one branch by substring of the path. The chain that starts
            // at ReportSteps is separate and is checked on every call, whether or not a branch
            // here matched.
            if (e.ReportPath.Contains("ReportSummary"))
            {
                e.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_RESULTSET", _results.GetResultsetTable("RESULTSET")));
                tableName = "Agilent_LabDeviceToolkit_Xml_Reporting_TEST";
                tableData = _results.GetTestsTable(tableName);
                // For example, with a minimum of 2 and one copied test, the summary gets the
                // resultset table but an empty test table.
                if (_numberOfTests < RESULTSET.ReportingSummaryMinimumItems)
                    tableData.Rows.Clear();
                e.DataSources.Add(new ReportDataSource(tableName, tableData));
            }
            else if (e.ReportPath.Contains("ReportTests"))
            {
                tableName = "Agilent_LabDeviceToolkit_Xml_Reporting_TEST";
                // _testID is used as a position in _results.Tests, which matches the IID that
                // CopyTestData gives each TEST.
                e.DataSources.Add(new ReportDataSource(tableName, _results.Tests[_testID].GetTestTable(tableName)));
            }
            else if (e.ReportPath.Contains("ReportResults"))
            {
                if (e.Parameters["TestIDResult"] != null)
                {
                    // The parsed position is stored in both fields, so the named value, limit,
                    // signal, step, value and table subreports of this result look up the same
                    // test.
                    _testID = int.Parse(e.Parameters["TestIDResult"].Values[0]);
                    _testIDOfCurrentResult = _testID;
                    elementName = "Agilent_LabDeviceToolkit_Xml_Reporting_RESULT";
                    e.DataSources.Add(new ReportDataSource(elementName, _results.Tests[_testID].Results));
                }
                else
                {
                    // Without a test parameter, an empty RESULT list still supplies the dataset,
                    // and -1 marks that there is no current test.
                    _testIDOfCurrentResult = -1;
                    elementName = "Agilent_LabDeviceToolkit_Xml_Reporting_RESULT";
                    List<RESULT> results = new List<RESULT>();
                    e.DataSources.Add(new ReportDataSource(elementName, results));
                }
            }
            else if (e.ReportPath.Contains("ReportNamedvalues") && ReportOptions.IsReportSectionActive(userSettings, ReportSection.NamedValues))
            {
                if (e.Parameters["ResultIDNamedValue"] != null)
                {
                    // The parsed result position stays in _resultID, where the limits, signals,
                    // table chart and log lines subreports read it in later calls.
                    _resultID = int.Parse(e.Parameters["ResultIDNamedValue"].Values[0]);
                    tableName = "Agilent_LabDeviceToolkit_Xml_Reporting_NAMEDVALUEANDLIMITS";
                    e.DataSources.Add(new ReportDataSource(tableName, _results.Tests[_testIDOfCurrentResult].Results[_resultID].GetNamedValuesWithLimitsDataTable(tableName, _resultID)));
                }
            }
            else if (e.ReportPath.Contains("ReportLimits") && ReportOptions.IsReportSectionActive(userSettings, ReportSection.Limits))
            {
                if (e.Parameters["TestIDLimit"] != null)
                {
                    // TestIDLimit updates _testID, but the limit lookup uses the test and result
                    // positions left by earlier results and named value subreports.
                    _testID = int.Parse(e.Parameters["TestIDLimit"].Values[0]);
                    tableName = "Agilent_LabDeviceToolkit_Xml_Reporting_LIMITS";
                    e.DataSources.Add(new ReportDataSource(tableName, _results.Tests[_testIDOfCurrentResult].Results[_resultID].GetLimitsDataTable(tableName, _resultID)));
                }
            }
            else if (ReportOptions.IsReportSectionActive(userSettings, ReportSection.Signals))
            {
                // Reached only when no earlier branch matched and the signals section is active;
                // the path must also contain ReportSignals.
                if (e.ReportPath.Contains("ReportSignals"))
                {
                    if (e.Parameters["ResultIDSignal"] != null)
                    {
                        _resultID = int.Parse(e.Parameters["ResultIDSignal"].Values[0]);
                        elementName = "Agilent_LabDeviceToolkit_Xml_Reporting_SIGNAL";

                        // Graph controls are built from the current result, and each one is
                        // wrapped so that its image is rendered only when the report reads
                        // ImageData.
                        gg = new ResultGraphGenerator(_results.Tests[_testIDOfCurrentResult].Results[_resultID]);
                        graphControls = gg.GetControls();
                        signalWrappers = new List<SignalWrapper>();
                        foreach (AgilentGraphControl gc in graphControls)
                        {
                            signalWrappers.Add(new SignalWrapper(gc));
                        }
                        e.DataSources.Add(new ReportDataSource(elementName, signalWrappers));
                    }
                }
            }
            
            // Second, independent chain: steps, values, tables, table chart and log lines are
            // matched here, even after a branch of the first chain ran.
            if (e.ReportPath.Contains("ReportSteps"))
            {
                if (e.Parameters["TestIDStep"] != null)
                {
                    _testID = int.Parse(e.Parameters["TestIDStep"].Values[0]);
                    elementName = "Agilent_LabDeviceToolkit_Xml_Reporting_STEP";
                    // Steps come from the test chosen by the last results subreport, not from the
                    // parsed TestIDStep value.
                    e.DataSources.Add(new ReportDataSource(elementName, _results.Tests[_testIDOfCurrentResult].Steps));
                }
            }
            else if (e.ReportPath.Contains("ReportValues"))
            {
                if (e.Parameters["TestIDValue"] != null)
                {
                    _testID = int.Parse(e.Parameters["TestIDValue"].Values[0]);
                    e.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_VALUE", _results.Tests[_testIDOfCurrentResult].Values));
                }
            }
            else if (e.ReportPath.Contains("ReportTables"))
            {
                tableName = "Agilent_LabDeviceToolkit_Xml_Reporting_TABLESMETADATA";
                // -1 means "last result": with three results the index becomes 2. With no results
                // it stays -1 and no data source is added. The new value persists for later
                // subreports.
                if (_resultID == -1)
                    _resultID = _results.Tests[_testIDOfCurrentResult].Results.Count - 1;
                if (_resultID > -1)
                    e.DataSources.Add(new ReportDataSource(tableName, _results.Tests[_testIDOfCurrentResult].Results[_resultID].GetTablesMetaInformationDataTable(tableName, -1)));
            }
            else if (e.ReportPath.Contains("ReportTableChart"))
            {
                if (e.Parameters["TableId"] != null)
                {
                    // The TableId parameter picks a table within the current test and result.
                    int tableId = int.Parse(e.Parameters["TableId"].Values[0]);
                    tableName = "Agilent_LabDeviceToolkit_Xml_Reporting_TABLEDATA";
                    e.DataSources.Add(new ReportDataSource(tableName, _results.Tests[_testIDOfCurrentResult].Results[_resultID].GetTablesDataTable(tableName, tableId)));
                }
            }
            else if (e.ReportPath.Contains("ReportLoglines"))
            {
                tableName = "Agilent_LabDeviceToolkit_Xml_Reporting_LOGLINES";
                // The table is built even when the log section is off and is then emptied, so the
                // subreport still gets its dataset, with zero rows.
                tableData = _results.GetLoglinesTable(tableName, _resultID);
                if (!ReportOptions.IsReportSectionActive(userSettings, ReportSection.LogLines))
                    tableData.Rows.Clear();
                e.DataSources.Add(new ReportDataSource(tableName, tableData));
            }
        }

        /// <summary>
        /// Derives from SIGNAL so that a list of wrappers can be bound as the SIGNAL dataset, and
        /// adds an ImageData column rendered from a graph control.
        /// </summary>
        private class SignalWrapper : Agilent.LabDeviceToolkit.Xml.SIGNAL
        {
            private AgilentGraphControl agc;

            public SignalWrapper(AgilentGraphControl agc)
            {
                this.agc = agc;
            }

            public byte[] ImageData
            {
                get
                {
                    // Every read renders a new 1200 by 400 bitmap at 72 dpi and encodes it as PNG,
                    // so repeated reads repeat the rendering.
                    MemoryStream ms = new MemoryStream();
                    Bitmap bmp = agc.MasterPane.GetImage(1200, 400, 72);
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Copies the resultset data.
        /// </summary>
        /// <param name="testset">The test set.</param>
        /// <param name="testID">The test ID.</param>
        /// <param name="resultID">The result ID.</param>
        /// <param name="printComment">if set to <c>true</c> [print comment].</param>
        /// <param name="printNamedValues">if set to <c>true</c> [print named values].</param>
        /// <param name="printLimits">if set to <c>true</c> [print limits].</param>
        /// <param name="printValues">if set to <c>true</c> [print values].</param>
        /// <param name="printSteps">if set to <c>true</c> [print steps].</param>
        /// <param name="printSignals">if set to <c>true</c> [print signals].</param>
        /// <param name="printLogLines">if set to <c>true</c> [print log lines].</param>
        /// <param name="printTables">if set to <c>true</c> [print tables].</param>
        /// <returns></returns>
        private RESULTSET CopyResultsetData(TESTSET testset, int testID, int resultID, bool printComment, bool printNamedValues, bool printLimits, bool printValues, bool printSteps, bool printSignals, bool printLogLines, bool printTables)
        {
            // A new RESULTSET on every call; all tests, results and log entries below are copied
            // into it.
            RESULTSET results = new RESULTSET();

            // This setting and the culture below are static, so they apply to every RESULTSET in
            // the process, not only to this one.
            RESULTSET.ReportingSummaryMinimumItems = UserSettings.GetInstance("Reporting").Get("ReportingSummaryMinimumItems", 2);

            RESULTSET.Culture = System.Globalization.CultureInfo.CurrentCulture;

            // Set-level data is copied before any test, so that the tests added below join an
            // already filled resultset.
            results.CopyData(testset);

            _numberOfTests = 0;

            // if there are tests...
            if (testset.Items != null)
            {
                // Resets both times to the sentinel, so the first result that CopyTestData sees
                // sets them.
                _overallStartTime = _initialDateTime;
                _overallStopTime = _initialDateTime;
                // Items mixes single tests and test groups, and a group contributes its subtests.
                // A testID of -1 selects every test; otherwise only tests whose Id equals testID
                // are copied. Since CopyTestData always returns true, the counter counts every
                // selected test.
                foreach (object item in testset.Items)
                {
                    Agilent.LabDeviceToolkit.Xml.TEST test = item as Agilent.LabDeviceToolkit.Xml.TEST;
                    TESTGROUP testGroup = item as TESTGROUP;
                if (test != null) //... is TEST
                {
                        // and either the test shall be included or all tests shall be printed
                        if (testID == -1 || testID == test.Id)
                        {
                            if (CopyTestData(
                                results,
                                testset.TESTENVIRONMENTS,
                                test,
                                resultID,
                                printComment,
                                printNamedValues,
                                printLimits,
                                printValues,
                                printSteps,
                                printSignals,
                                printTables))
                            {
                                _numberOfTests++;
                            }
                        }
                    }
                    else if (testGroup.TEST != null) //... is TESTGROUP with subtests
                    {
                        // Subtests follow the same testID rule and are appended in group order
                        // after the tests that came before them.
                        foreach (Agilent.LabDeviceToolkit.Xml.TEST t in testGroup.TEST)
                        {
                            // and either the test shall be included or all tests shall be printed
                            if (testID == -1 || testID == t.Id)
                            {
                                if (CopyTestData(results,
                                    testset.TESTENVIRONMENTS,
                                    t,
                                    resultID,
                                    printComment,
                                    printNamedValues,
                                    printLimits,
                                    printValues,
                                    printSteps,
                                    printSignals,
                                    printTables))
                                {
                                    _numberOfTests++;
                                }
                            }
                        }
                    }
                }

                // Overall times are written only when some copied test had results; the status is
                // always written, and stays NotSet when no test was copied.
                if (_overallStartTime != _initialDateTime)
                    results.OVERALLSTARTTIME = _overallStartTime;
                if (_overallStopTime != _initialDateTime)
                    results.OVERALLSTOPTIME = _overallStopTime;

                results.OVERALLTESTSTATUS = _overallTestStatus;
            }

            // and if the logfile shall be printed, copy the logfile lines
            if (printLogLines && testset.LOGLINE_HISTORY != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.LOG_ENTRY logEntry in testset.LOGLINE_HISTORY)
                {
                    LOG_ENTRY newLogEntry = new LOG_ENTRY();
                    results.LogEntries.Add(newLogEntry);
                    newLogEntry.CopyData(logEntry);
                }
            }

            return results;
        }

        /// <summary>
        /// Copies the test data.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="testEnvironments">The test environments.</param>
        /// <param name="srcTest">The source test.</param>
        /// <param name="resultID">The result ID.</param>
        /// <param name="printComment">if set to <c>true</c> [print comment].</param>
        /// <param name="printNamedValues">if set to <c>true</c> [print named values].</param>
        /// <param name="printLimits">if set to <c>true</c> [print limits].</param>
        /// <param name="printValues">if set to <c>true</c> [print values].</param>
        /// <param name="printSteps">if set to <c>true</c> [print steps].</param>
        /// <param name="printSignals">if set to <c>true</c> [print signals].</param>
        /// <param name="printTables">if set to <c>true</c> [print tables].</param>
        /// <returns></returns>
        private bool CopyTestData(RESULTSET results, TESTENVIRONMENT[] testEnvironments, Agilent.LabDeviceToolkit.Xml.TEST srcTest, int resultID, bool printComment, bool printNamedValues, bool printLimits, bool printValues, bool printSteps, bool printSignals, bool printTables)
        {
            // get results with smallest and largest test prelimstart and endtimes
            if (srcTest.RESULTS != null)
            {
                // For the one-dimensional RESULTS array, GetLength(0) equals Length.
                int resultCount = srcTest.RESULTS.GetLength(0);
                if (resultCount > 0)
                {
                    // The start time is taken only from each test's first result, while the stop
                    // time is the maximum over all results. For example, results stopping at
                    // 10:05, 10:20 and 10:12 give 10:20. Times are gathered from every result,
                    // even those the resultID filter below excludes.
                    if (_overallStartTime == _initialDateTime || _overallStartTime > srcTest.RESULTS[0].TESTSTARTTIME)
                        _overallStartTime = srcTest.RESULTS[0].TESTSTARTTIME;
                    for (int i = 0; i < resultCount; i++)
                    {
                        if (_overallStopTime == _initialDateTime || _overallStopTime < srcTest.RESULTS[i].TESTSTOPTIME)
                            _overallStopTime = srcTest.RESULTS[i].TESTSTOPTIME;
                    }
                }
            }

            // perform the copy
            TEST destTest = new TEST();
            // The back-reference and list entry are set before CopyData, and IID is the test's
            // position in results.Tests; subreport parameters refer to tests by that position.
            destTest.RESULTSET = results;
            results.Tests.Add(destTest);

            destTest.CopyData(srcTest, testEnvironments);
            destTest.IID = results.Tests.Count - 1;

            #region Overall results
            // Status precedence: the first test sets the status, and OVERLOAD replaces any status
            // and then sticks. Otherwise a test with FAILED, or with WARNING while the status is
            // not FAILED, replaces the current status, and other statuses leave it alone. For
            // example, PASSED, FAILED, WARNING gives FAILED.
            if (_overallTestStatus == TESTSTATUS.NotSet)
                _overallTestStatus = destTest.TestOverallStatus;
            else if (destTest.TestOverallStatus == TESTSTATUS.Overload)
                _overallTestStatus = destTest.TestOverallStatus;
            else if (_overallTestStatus != TESTSTATUS.Overload)
            {
                if ((destTest.TestOverallStatus == TESTSTATUS.Warning && _overallTestStatus != TESTSTATUS.Failed) || destTest.TestOverallStatus == TESTSTATUS.Failed)
                    _overallTestStatus = destTest.TestOverallStatus;
            }
            #endregion

            // Steps keep procedure order; a missing procedure leaves Steps empty.
            if (printSteps && srcTest.PROCEDURE != null)
            {
                foreach(Agilent.LabDeviceToolkit.Xml.STEP srcStep in srcTest.PROCEDURE)
                {
                    STEP destStep = new STEP();
                    destTest.Steps.Add(destStep);
                    destStep.CopyData(srcStep);
                }
            }

            // Range, relative and value limits are flattened into one Limits list, in that order.
            if (printLimits && srcTest.LIMITS != null)
            {
                if (srcTest.LIMITS.LIMITRANGE != null)
                {
                    foreach (LIMITRANGE limit in srcTest.LIMITS.LIMITRANGE)
                    {
                        LIMIT newLimit = new LIMIT();
                        destTest.Limits.Add(newLimit);
                        newLimit.CopyData(limit);
                    }
                }

                if (srcTest.LIMITS.LIMITRELATIVE != null)
                {
                    foreach (LIMITRELATIVE limit in srcTest.LIMITS.LIMITRELATIVE)
                    {
                        LIMIT newLimit = new LIMIT();
                        destTest.Limits.Add(newLimit);
                        newLimit.CopyData(limit);
                    }
                }

                if (srcTest.LIMITS.LIMITVALUE != null)
                {
                    foreach (LIMITVALUE limit in srcTest.LIMITS.LIMITVALUE)
                    {
                        LIMIT newLimit = new LIMIT();
                        destTest.Limits.Add(newLimit);
                        newLimit.CopyData(limit);
                    }
                }
            }

            // Values are copied only when the values section is on and the test has values.
            if (printValues && srcTest.VALUES != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.VALUE srcValue in srcTest.VALUES)
                {
                    VALUE destValue = new VALUE();
                    destTest.Values.Add(destValue);
                    destValue.CopyData(srcValue);
                }
            }

            if (srcTest.RESULTS != null)
            {
                // -2 copies only the last result: with four results it copies index 3, and 3 is
                // also passed as the sibling value.
                if (resultID == -2) // latest result only
                {
                    if (srcTest.RESULTS != null && srcTest.RESULTS.GetLength(0) > 0)
                    {
                        Agilent.LabDeviceToolkit.Xml.RESULT srcResult = srcTest.RESULTS[srcTest.RESULTS.GetLength(0) - 1];
                        CopyTestresultData(destTest, srcResult, srcTest.RESULTS.GetLength(0) - 1, srcTest.RESULTS.GetLength(0) - 1, printComment, printNamedValues, printSignals, printTables);
                    }
                }
                else if (resultID < 0) // all results
                {
                    int iResult = 0;
                    foreach (Agilent.LabDeviceToolkit.Xml.RESULT srcResult in srcTest.RESULTS)
                    {
                        CopyTestresultData(destTest, srcResult, iResult, srcTest.RESULTS.GetLength(0) - 1, printComment, printNamedValues, printSignals, printTables);
                        iResult++;
                    }
                }
                else if (resultID < srcTest.RESULTS.Length)
                {
                    CopyTestresultData(destTest, srcTest.RESULTS[resultID], resultID, srcTest.RESULTS.GetLength(0) - 1, printComment, printNamedValues, printSignals, printTables);
                }
            }

            // Always true, so every test that reaches this method is counted.
            return true;
        }

        /// <summary>
        /// Copies the test result data.
        /// </summary>
        /// <param name="destTest">The dest test.</param>
        /// <param name="srcResult">The source result.</param>
        /// <param name="resultNumber">The result number.</param>
        /// <param name="numberOfSiblings">The number of siblings.</param>
        /// <param name="printComment">if set to <c>true</c> [print comment].</param>
        /// <param name="printNamedValues">if set to <c>true</c> [print named values].</param>
        /// <param name="printSignals">if set to <c>true</c> [print signals].</param>
        /// <param name="printTables">if set to <c>true</c> [print tables].</param>
        private void CopyTestresultData(TEST destTest, Agilent.LabDeviceToolkit.Xml.RESULT srcResult, int resultNumber, int numberOfSiblings, bool printComment, bool printNamedValues, bool printSignals, bool printTables)
        {
            // The result is added to its test and given its back-reference before the copy.
            RESULT destResult = new RESULT();
            destTest.Results.Add(destResult);
            destResult.TEST = destTest;
            
            // this must be set prior to "destResult.CopyData(srcResult);" as total number of results (NUMBEROFSIBLINGS) is
            // required to calculate the string in field RESULT.RESULTNOTES.
            destResult.RESULTNUMBER = resultNumber;
            destResult.NUMBEROFSIBLINGS = numberOfSiblings;

            destResult.CopyData(srcResult);

            // Clearing after CopyData overwrites whatever comment was copied when the comment
            // section is off.
            if (!printComment)
            {
                destResult.COMMENT = "";
            }
           
            // IID is the result's position in destTest.Results, the position the named value and
            // signal subreports pass as ResultID parameters.
            destResult.IID = destTest.Results.Count - 1;

            if (printNamedValues && srcResult.NAMEDVALUES != null)
            {

                foreach (Agilent.LabDeviceToolkit.Xml.NAMEDVALUE namedvalueOriginal in srcResult.NAMEDVALUES)
                {

                    // Only named values flagged as both complete and shown to the user are copied.
                    if (namedvalueOriginal.COMPLETETOSHOW && namedvalueOriginal.SHOWTOUSER)
                    {

                        NAMEDVALUE destNamedvalue = new NAMEDVALUE();

                        destResult.Namedvalues.Add(destNamedvalue);

                        destNamedvalue.CopyData(namedvalueOriginal);
                    }
                }
            }

            if (printSignals)
            {
                if (srcResult.SIGNALS != null)
                {
                    foreach (Agilent.LabDeviceToolkit.Xml.SIGNAL srcSignal in srcResult.SIGNALS)
                    {
                        // Signal data is deserialized on demand when its X data is missing. Source
                        // signals are added as the same objects, not copied, so this
                        // deserialization also changes the source test set. Signals without Y data
                        // are dropped.
                        if (srcSignal.GetSignalDataX() == null)
                            srcSignal.DeserializeSignalData();
                        if(srcSignal.SIGNALDATA_Y != null)
                            destResult.Signals.Add(srcSignal);
                    }
                }

                if (srcResult.SIGNALCOLLECTIONS != null)
                {
                    foreach (SIGNALCOLLECTION srcSignalCollection in srcResult.SIGNALCOLLECTIONS)
                    {
                        // Signal collections are added as the same objects, without a copy or
                        // filter.
                        destResult.Signalcollections.Add(srcSignalCollection);
                    }
                }
            }

            if (printTables)
            {
                if (printTables && srcResult.TABLES != null)
                {
                    foreach (Agilent.LabDeviceToolkit.Xml.TABLE srcTable in srcResult.TABLES)
                    {
                        TABLE destTable = new TABLE();
                        destResult.Tables.Add(destTable);
                        destTable.CopyData(srcTable);
                        // IID is the table's position within this result's Tables list.
                        destTable.IID = destResult.Tables.Count - 1;
                    }
                }
            }
             
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            
        }

        #endregion
    }
}
