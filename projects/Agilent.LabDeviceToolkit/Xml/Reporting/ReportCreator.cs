using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using ZedGraph;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using Microsoft.Reporting.WinForms;


#pragma warning disable 1591

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// Class for creating a report.
    /// </summary>
    /// <example>
    /// ReportCreator reportCreator = new ReportCreator();
    /// reportCreator.PrintResults( ..., reportingSettings ... );
    /// reportCreator.Dispose();
    /// </example>
    internal class ReportCreator : IDisposable
    {
        //General Members:
        private System.Windows.Forms.Panel _parentPanel;
        private UIXMLResultReportView _resultReportView;
        private RESULTSET _results;
        private DateTime _initialDateTime = new DateTime(0);

        private int _testID;
        private int _testIDOfCurrentResult;
        private int _testIDSignals;
        private int _testIDLimits;
        private int _externalTestID;
        private int _resultID;
        private int _filterResultID;
        private int _signalID;
        private int _tableID;
        private int _numberOfTests;
        private int _VisibilityLevel;
        private DateTime _overallStartTime;
        private DateTime _overallStopTime;
        private TESTSTATUS _overallTestStatus;
        private TESTSET _testSet;


        /// <summary>
        /// Constructor
        /// </summary>
        public ReportCreator()
        {
            _parentPanel = null;
            _results = null;

            _testID = 0;
            _resultID = 0;
            _signalID = 0;
            _tableID = 0;
            _numberOfTests = 0;

            // On the very first run the custom title is seeded from the localized default header.
            // Clearing the flag in the settings keeps a title the user later edits.
            if (Properties.Settings.Default.ReportingInitialCall)
            {
                Properties.Settings.Default.ReportingCustomReportTitle = Strings.ReportPrintingHeaderTitle;
                Properties.Settings.Default.ReportingInitialCall = false;
            }
        }

        /// <summary>
        /// Allows to print the test results contained in a specific <see cref="TESTSET"/> instance.
        /// </summary>
        /// <param name="testset">
        /// Specifies the <see cref="TESTSET"/> instance from which result set(s) should be printed.
        /// </param>
        /// <param name="testID">
        /// Specifies the id of the sequence step to be printed. 
        /// If value is -1, results for all sequence steps will be printed.
        /// </param>
        /// <param name="resultID">
        /// Specifies the result id to be printed if <i>testID</i> is greater or equal 0.
        /// If the <i>resultID</i> is negative the report will contain the result of all tests.
        /// If the <i>resultID</i> is -2 the report will only contain the most recent test results.
        /// In all negative *resultID* cases the tests will be printed in the order in which they
        /// occurred. Therefore if the report contains more than one test result they may be 
        /// alternating (how they were run by the sequence).
        /// </param>
        /// <param name="printNamedValues">
        /// Specifies whether named values should be included in the report.
        /// </param>
        /// <param name="printValues">
        /// Specifies whether values should be included in the report.
        /// </param>
        /// <param name="printSteps">
        /// Specifies whether steps should be included in the report.
        /// </param>
        /// <param name="printSignals">
        /// Specifies whether signals should be included in the report.
        /// </param>
        /// <param name="parentPanel">
        /// Specifies the object that should be used as a parent to which the print results hosting control should be
        /// added to (generally a <see cref="System.Windows.Forms.Panel"/> object). If this parameter is set to NULL
        /// then a new modal dialog box is created and used as the parent instead.
        /// </param>
        public void PrintResults(TESTSET testset, int testID, int resultID, bool printNamedValues, bool printValues, bool printSteps, bool printSignals, System.Windows.Forms.Panel parentPanel)
        {
            this.PrintResults(testset,
                new InitReportSettings()
                {
                    TestID = testID,
                    ResultID = resultID,
                    PrintNamedValues = printNamedValues,
                    PrintValues = printValues,
                    PrintSteps = printSteps,
                    PrintSignals = printSignals,
                    ParentPanel = parentPanel
                });
        }

        /// <summary>
        /// Allows to print the test results contained in a specific <see cref="TESTSET"/> instance.
        /// </summary>
        /// <param name="testset">
        /// Specifies the <see cref="TESTSET"/> instance from which result set(s) should be printed.
        /// </param>
        /// <param name="testID">
        /// Specifies the id of the sequence step to be printed. 
        /// If value is -1, results for all sequence steps will be printed.
        /// </param>
        /// <param name="resultID">
        /// Specifies the result id to be printed if <i>testID</i> is greater or equal 0.
        /// If the <i>resultID</i> is negative the report will contain the result of all tests.
        /// If the <i>resultID</i> is -2 the report will only contain the most recent test results.
        /// In all negative *resultID* cases the tests will be printed in the order in which they
        /// occurred. Therefore if the report contains more than one test result they may be 
        /// alternating (how they were run by the sequence).
        /// </param>
        /// <param name="printNamedValues">
        /// Specifies whether named values should be included in the report.
        /// </param>
        /// <param name="printValues">
        /// Specifies whether values should be included in the report.
        /// </param>
        /// <param name="printSteps">
        /// Specifies whether steps should be included in the report.
        /// </param>
        /// <param name="printSignals">
        /// Specifies whether signals should be included in the report.
        /// </param>
        /// <param name="parentPanel">
        /// Specifies the object that should be used as a parent to which the print results hosting control should be
        /// added to (generally a <see cref="System.Windows.Forms.Panel"/> object). If this parameter is set to NULL
        /// then a new modal dialog box is created and used as the parent instead.
        /// </param>
        /// <param name="reportViewerOptions">
        /// Specifies the options the shown control should have.
        /// </param>
        /// <example>
        /// this.PrintResults( testset, -1, -1, true, true, true, true, this.tabPage );
        /// </example>
        public void PrintResults(TESTSET testset, int testID, int resultID, bool printNamedValues, bool printValues, bool printSteps, bool printSignals, System.Windows.Forms.Panel parentPanel, ReportViewerOptions reportViewerOptions)
        {
            this.PrintResults(testset,
                new InitReportSettings()
                {
                    TestID = testID,
                    ResultID = resultID,
                    PrintNamedValues = printNamedValues,
                    PrintValues = printValues,
                    PrintSteps = printSteps,
                    PrintSignals = printSignals,
                    ParentPanel = parentPanel,
                    ReportViewerOptions = reportViewerOptions
                });
        }

        public void PrintResults(TESTSET testset, InitReportSettings settings)
        {
            _VisibilityLevel = settings.VisibilityLevel;
            _testSet = testset;
            _externalTestID = settings.TestID;
            // The stop time is reset here, but the start time and the overall status are only set
            // inside CopyResultsetData.
            _overallStopTime = new DateTime(0);
            // Each print starts with the default comment and does not keep the comment from the
            // previous report.
            Properties.NonPersistantSettings.Default.ReportComment = Properties.Settings.Default.ReportCommentDefault;
            // The caller's ResultID is stored before it gets normalized below, so the stored value
            // can still be negative values other than -1 and -2.
            Properties.Settings.Default.ReportingLastResultID = settings.ResultID;
            Properties.Settings.Default.ReportingPrintCurrentRunOnly = true;
            // Every negative ResultID becomes either -2 (latest run per test only) or -1 (all
            // runs), depending on the persisted option. This writes into the caller's settings
            // object.
            if (settings.ResultID < 0)
            {
                if (Properties.Settings.Default.ReportingPrintLatestRunsOnly)
                {
                    settings.ResultID = -2;
                }
                else
                {
                    settings.ResultID = -1;
                }
            }
            _resultID = settings.ResultID;
            _filterResultID = settings.ResultID;

            // This first copy honours the Values and Steps sections. Refreshes triggered by option
            // changes pass false for both.
            _results = CopyResultsetData(testset,
                settings.TestID,
                settings.ResultID,
                ReportOptions.IsReportSectionActive(ReportSection.ResultComment),
                ReportOptions.IsReportSectionActive(ReportSection.NamedValues),
                ReportOptions.IsReportSectionActive(ReportSection.Limits),
                ReportOptions.IsReportSectionActive(ReportSection.Values),
                ReportOptions.IsReportSectionActive(ReportSection.Steps),
                ReportOptions.IsReportSectionActive(ReportSection.Signals),
                ReportOptions.IsReportSectionActive(ReportSection.LogLines),
                ReportOptions.IsReportSectionActive(ReportSection.Tables));

            // When no result set was produced, nothing is shown and no dialog opens.
            if (_results != null)
            {
                if (settings.ParentPanel == null)
                {
                    UIXMLResultReportForm tempForm = new UIXMLResultReportForm();
                    // The report is built only once the dialog is shown, so the viewer is placed
                    // into a panel that already has its final size and handle.
                    tempForm.Shown += new EventHandler(
                        (c, e) =>
                    {
                        InternPrintResults(settings.ReportViewerOptions);
                    });
                    // The dialog copies its caption from the first open form and is made 100
                    // pixels smaller than it in each direction. This needs at least one open form;
                    // with none, OpenForms[0] throws.
                    tempForm.Text = System.Windows.Forms.Application.OpenForms[0].Text;
                    tempForm.Height = System.Windows.Forms.Application.OpenForms[0].Size.Height - 100;
                    tempForm.Width = System.Windows.Forms.Application.OpenForms[0].Size.Width - 100;
                    tempForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    _parentPanel = tempForm.panel1;
                    tempForm.FormClosing += new System.Windows.Forms.FormClosingEventHandler(tempForm_FormClosing);
                    // ShowDialog blocks until the user closes the dialog. All rendering and every
                    // option change happen inside this call.
                    tempForm.ShowDialog();
                    // Once the dialog has returned, the closing handler is removed so this
                    // instance no longer holds a reference to the closed form.
                    tempForm.FormClosing -= new System.Windows.Forms.FormClosingEventHandler(tempForm_FormClosing);

                    // The viewer belongs to the closed dialog, so it is unhooked and disposed
                    // here. _resultReportView itself keeps the disposed reference, and a later
                    // Dispose call releases it again.
                    if (_resultReportView != null)
                    {
                        _resultReportView.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.resultReportView_PropertyChanged);
                        _resultReportView.SubreportProcessing -= new Microsoft.Reporting.WinForms.SubreportProcessingEventHandler(this.LocalReport_SubreportProcessing);
                        _resultReportView.Dispose();
                    }
                    tempForm.Dispose();
                }
                else
                {
                    // A caller-supplied panel is filled straight away and without blocking; the
                    // viewer stays alive until the next print or Dispose.
                    _parentPanel = settings.ParentPanel;
                    this.InternPrintResults(settings.ReportViewerOptions);
                }
            }
        }

        /// <summary>
        /// This method is used in PrintResults method to cancel rendering of a report
        /// if user closes a Result Report Form. Otherwise nested LocalReport_SubreportProcessing 
        /// queries a database for a missing result while the respective database provider has already 
        /// been disposed.
        /// </summary>
        private void tempForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (_resultReportView != null)
            {
                // A timeout of -1 makes the viewer wait until rendering has stopped before the
                // form closes.
                this._resultReportView.CancelRendering(-1);
            }
        }

        private void tempForm_Shown(object sender, EventArgs e)
        {
            this.InternPrintResults();
        }

        /// <summary>
        /// Initiates the loading of the <see cref="ReportViewer"/>.
        /// </summary>
        private void InternPrintResults()
        {
            // Without options, the viewer shows every button.
            this.InternPrintResults(ReportViewerOptions.ShowAll);
        }

        /// <summary>
        /// Initiates the loading of the <see cref="ReportViewer"/>.
        /// </summary>
        /// <param name="options">
        /// Specifies the options the shown control should have.
        /// </param>
        private void InternPrintResults(ReportViewerOptions options)
        {
            // An existing viewer is unhooked before it is disposed. Otherwise the disposed control
            // could still raise events into this instance.
            if (_resultReportView != null)
            {
                _resultReportView.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.resultReportView_PropertyChanged);
                _resultReportView.SubreportProcessing -= new Microsoft.Reporting.WinForms.SubreportProcessingEventHandler(this.LocalReport_SubreportProcessing);
                _resultReportView.Dispose();
            }
            _resultReportView = new UIXMLResultReportView();
            _resultReportView.SubreportProcessing += new Microsoft.Reporting.WinForms.SubreportProcessingEventHandler(this.LocalReport_SubreportProcessing);
            // Setting Parent adds the new viewer to the panel, and Fill docks it across the whole
            // panel.
            _resultReportView.Parent = _parentPanel;
            _resultReportView.Dock = System.Windows.Forms.DockStyle.Fill;
            // Both binding sources point at the current copy. A later CopyResultsetData replaces
            // _results but does not rebind them, so the subreport handler reads the new data
            // through _results.
            _resultReportView.RESULTSETBindingSource.DataSource = _results;
            _resultReportView.TESTBindingSource.DataSource = _results.Tests;

            _resultReportView.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.resultReportView_PropertyChanged);

            // Each button shows only when its flag is set in the options mask. For example,
            // ShowAll presumably has every flag set and so shows all three.
            _resultReportView.ShowCommentButton =
                (options & ReportViewerOptions.ShowCommentButton) == ReportViewerOptions.ShowCommentButton;
            _resultReportView.ShowExportToExcelButton =
                (options & ReportViewerOptions.ShowExportToExcelButton) == ReportViewerOptions.ShowExportToExcelButton;
            _resultReportView.ShowReportOptionsButton =
                (options & ReportViewerOptions.ShowReportOptionsButton) == ReportViewerOptions.ShowReportOptionsButton;

            // The templates and parameters must be loaded before the display mode switches, so
            // that the print-layout page is rendered with the current sections.
            LoadReport();

            //Makes sure the new page shows the changed sections!  
            _resultReportView.DisplayMode = Microsoft.Reporting.WinForms.DisplayMode.PrintLayout;
        }

        /// <summary>
        /// Initializes the report parameters.
        /// </summary>
        private void LoadReport()
        {
            // The templates are adapted to the largest plot count and table column count over all
            // results, so every result fits in the same layout.
            RDLCLoader.LocalizeAndAdoptReportTemplates(_resultReportView.LocalReport, _results.GetMaxNumberOfPlots(), _results.GetMaxNumberOfTableColumns());
            SetReportParameters();
            // The result set's own name wins. The custom report title is used only when that name
            // is null or empty.
            if (!String.IsNullOrEmpty(_results.Name))
            {
                _resultReportView.LocalReport.DisplayName = _results.Name;
            }
            else
            {
                _resultReportView.LocalReport.DisplayName = Properties.Settings.Default.ReportingCustomReportTitle;
            }
        }

        /// <summary>
        /// Sets the report parameters.
        /// </summary>
        private void SetReportParameters()
        {
            // The array size must match the number of parameters filled below (indices 0 to 10).
            // Adding a parameter means growing it.
            ReportParameter[] parameters = new ReportParameter[11];

            string title = Properties.Settings.Default.ReportingCustomReportTitle;
            Guid guid = Guid.NewGuid();
            // A Guid has 16 bytes, which Base64 encodes as 24 characters ending in "=="; trimming
            // the padding leaves 22 characters. A fresh value is made on every call, so each
            // refresh shows a new ID.
            string tempString = Convert.ToBase64String(guid.ToByteArray()).TrimEnd('=');
            // Only a title that is exactly "{UniqueID}" is replaced by the generated ID. A doubled
            // "{{UniqueID}}" is an escape and is printed literally as "{UniqueID}".
            if (title == "{UniqueID}")
            {
                title = tempString;
            }
            else if (title.Contains("{{UniqueID}}"))     // there may be a masked "{{UniqueID}}"
            {     
                //Replacing the masked string with readable string. 
                //This string might be recognized as pattern string and could be registered by a special RegLoad macro.
                title = title.Replace("{{UniqueID}}", "{UniqueID}");
            }
            parameters[0] = new ReportParameter("ReportTitle", title);

            parameters[1] = new ReportParameter("InstrumentName", _results.InstrumentName);

            string companyName = Properties.Settings.Default.ReportingCustomCompanyName;
            // The company name follows the same placeholder rules as the title and shares the same
            // generated ID.
            if (companyName == "{UniqueID}")
            {
                companyName = tempString;
            }
            else if (companyName.Contains("{{UniqueID}}"))     // there may be a masked "{{UniqueID}}"
            {     
                //Replacing the masked string with readable string. 
                //This string might be recognized as pattern string and could be registered by a special RegLoad macro.
                companyName = companyName.Replace("{{UniqueID}}", "{UniqueID}");
            }
            parameters[2] = new ReportParameter("FooterCompanyName", companyName);

            // The execution time is the moment the parameters are set, so it changes on every
            // refresh.
            parameters[3] = new ReportParameter("ReportExecutionTime", DateTime.Now.ToString());
            parameters[4] = new ReportParameter("SummaryItemMinimumCount", Properties.Settings.Default.ReportingSummaryMinimumItems.ToString());
            parameters[5] = new ReportParameter("ShowTestsWithoutResult", Properties.Settings.Default.ReportingSummaryPrintAllItems.ToString());

            parameters[6] = new ReportParameter("ShowLogEntries", ReportOptions.IsReportSectionActive(ReportSection.LogLines).ToString());
            parameters[7] = new ReportParameter("ReportComment", Properties.NonPersistantSettings.Default.ReportComment);
            parameters[8] = new ReportParameter("ShowSignatureField", ReportOptions.IsReportSectionActive(ReportSection.Signature).ToString());
            // The suite-level test is hidden unless there is exactly one test. A null Tests list
            // also hides it.
            parameters[9] = new ReportParameter("HideTestSuiteTest", ((_results.Tests != null && _results.Tests.Count == 1) == false).ToString());
            parameters[10] = new ReportParameter("ShowModuleInformation", ReportOptions.IsReportSectionActive(ReportSection.ShowModuleInformation).ToString());
            // Any exception from SetParameters is swallowed, so a failure leaves the previous
            // parameter values in place with no error shown.
            try
            {
                _resultReportView.LocalReport.SetParameters(parameters);
            }
            catch
            {
                // This is a workaround if the Report Viewer is not yet initialized - Because when the Result Report is shown first
                // in the settings tab - there are some resizings done so that the report viever gets the right size. But then the report not yet loaded
                // In this case we get an exception when setting the parameters. 
                // However it should be no problem to return at this point because later when the report is loaded all parameters are set anyway.
            }
        }

        /// <summary>
        /// Updates the view..
        /// </summary>
        private void resultReportView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The display name is reapplied on every property change, since a new copy of the
            // results may carry a different name.
            if (!String.IsNullOrEmpty(_results.Name))
            {
                _resultReportView.LocalReport.DisplayName = _results.Name;
            }
            else
            {
                _resultReportView.LocalReport.DisplayName = Properties.Settings.Default.ReportingCustomReportTitle;
            }

            // Every section toggle rebuilds the data copy and refreshes the view. The refresh copy
            // never includes Values or Steps.
            if (e.PropertyName.StartsWith("PrintingSections."))
            {
                SetReportParameters();
                // Only "PrintingSections.All" resets _resultID to -2 or -1. Other section changes
                // keep the current run filter.
                if (e.PropertyName.Equals("PrintingSections.All"))
                {
                    if (Properties.Settings.Default.ReportingPrintLatestRunsOnly)
                    {
                        _resultID = -2;
                    }
                    else
                    {
                        _resultID = -1;
                    }
                    _filterResultID = _resultID;
                }
                _results = CopyResultsetData(_testSet,
                _externalTestID,
                _filterResultID,
                ReportOptions.IsReportSectionActive(ReportSection.ResultComment),
                ReportOptions.IsReportSectionActive(ReportSection.NamedValues),
                ReportOptions.IsReportSectionActive(ReportSection.Limits),
                false,
                false,
                ReportOptions.IsReportSectionActive(ReportSection.Signals),
                ReportOptions.IsReportSectionActive(ReportSection.LogLines),
                ReportOptions.IsReportSectionActive(ReportSection.Tables));

                _resultReportView.RefreshReport();
            }
            else if (e.PropertyName.Equals("Filtering.PrintLatestRunsOnly"))
            {
                SetReportParameters();
                if (Properties.Settings.Default.ReportingPrintLatestRunsOnly)
                {
                    _resultID = -2;
                }
                else
                {
                    _resultID = -1;
                }
                _filterResultID = _resultID;
                _results = CopyResultsetData(_testSet,
                _externalTestID,
                _resultID,
                ReportOptions.IsReportSectionActive(ReportSection.ResultComment),
                ReportOptions.IsReportSectionActive(ReportSection.NamedValues),
                ReportOptions.IsReportSectionActive(ReportSection.Limits),
                false,
                false,
                ReportOptions.IsReportSectionActive(ReportSection.Signals),
                ReportOptions.IsReportSectionActive(ReportSection.LogLines),
                ReportOptions.IsReportSectionActive(ReportSection.Tables));

                _resultReportView.RefreshReport();
            }
            else if (e.PropertyName.Equals("Printing.PageSize"))
            {
                // A page size change needs a rebuilt viewer and reloaded templates. A plain
                // refresh would keep the old layout.
                _resultReportView.RecreateReportViewer();
                LoadReport();
                _resultReportView.RefreshReport();
            }
            else if (e.PropertyName.Equals("Printing.ReportComment"))
            {
                SetReportParameters();
                _resultReportView.RefreshReport();
            }
        }

        /// <summary>
        /// Event handler for the subreport is being processed.
        /// </summary>
        private void LocalReport_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            // The handler runs once per subreport instance. The branches are matched by substring
            // of the report path, so a template name containing two keys is caught by the first
            // matching branch in each chain.
            if (e.ReportPath.Contains("ReportSummary"))
            {
                // When fewer tests than the configured minimum were copied, no data source is
                // added, and the summary subreport gets no data.
                if (_numberOfTests >= Properties.Settings.Default.ReportingSummaryMinimumItems)
                {
                    string dataSetName = "Agilent_LabDeviceToolkit_Xml_Reporting_TEST";
                    DataTable Table = _results.GetTestsTable(dataSetName);
                    //no module information shall be shown
                    if (!ReportOptions.IsReportSectionActive(ReportSection.ShowModuleInformation))
                    {
                        // When module information is off, the module columns are blanked in the
                        // table instead of dropped, so the template's fields still resolve.
                        foreach (DataRow row in Table.Rows)
                        {
                            row["Configuration_under_test"] = string.Empty;
                            row["ModuleType_under_test"] = string.Empty;
                            row["ModuleSerialNumber_under_test"] = string.Empty;
                        }
                    }
                    e.DataSources.Add(new ReportDataSource(dataSetName, Table));
                }
            }
            else if (e.ReportPath.Contains("ReportTests"))
            {
                string dataSetName = "Agilent_LabDeviceToolkit_Xml_Reporting_TEST";
                // _testID is taken from the last Results or Steps/Values subreport. The tests
                // subreport therefore depends on the order in which the templates are processed.
                DataTable Table = _results.Tests[_testID].GetTestTable(dataSetName);
                //no module information shall be shown
                if (!ReportOptions.IsReportSectionActive(ReportSection.ShowModuleInformation))
                {
                    foreach (DataRow row in Table.Rows)
                    {
                        row["Configuration_under_test"] = string.Empty;
                        row["ModuleType_under_test"] = string.Empty;
                        row["ModuleSerialNumber_under_test"] = string.Empty;
                    }
                }
                e.DataSources.Add(new ReportDataSource(
                    dataSetName, Table));
            }
            else if (e.ReportPath.Contains("ReportResults"))
            {
                if (e.Parameters["TestIDResult"] != null)
                {
                    // The test index of a results subreport is kept in _testIDOfCurrentResult. The
                    // nested named value, limit, signal, step, value, table and log subreports all
                    // index into that test, so they must be processed after their parent results
                    // subreport.
                    _testID = int.Parse(e.Parameters["TestIDResult"].Values[0]);
                    _testIDOfCurrentResult = _testID;
                    // A negative _resultID is replaced by the last result index of the current
                    // test. For example, with 3 results it becomes 2. After that, the "_resultID <
                    // 0" checks below are false and the subreport parameters are used instead.
                    if (_resultID < 0)
                    {
                        _resultID = _results.Tests[_testIDOfCurrentResult].Results.Count - 1;
                    }
                    e.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_RESULT", _results.Tests[_testID].Results));
                }
                else
                {
                    // Without a test parameter an empty list is bound, so the subreport renders
                    // with no rows instead of failing, and the current test is marked as -1.
                    _testIDOfCurrentResult = -1;
                    e.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_RESULT", new List<RESULT>()));
                }
            }
            else if (e.ReportPath.Contains("ReportNamedvalues") && ReportOptions.IsReportSectionActive(ReportSection.NamedValues))
            {
                if (e.Parameters["ResultIDNamedValue"] != null)
                {
                    // The parameter is the index into the current test's Results list. It matches
                    // the IID given during copying.
                    int resultFirstLoop = int.Parse(e.Parameters["ResultIDNamedValue"].Values[0]);
                    string dataSetName = "Agilent_LabDeviceToolkit_Xml_Reporting_NAMEDVALUEANDLIMITS";
                    e.DataSources.Add(new ReportDataSource(dataSetName, _results.Tests[_testIDOfCurrentResult].Results[resultFirstLoop].GetNamedValuesWithLimitsDataTable(dataSetName, resultFirstLoop)));
                }
            }
            else if (e.ReportPath.Contains("ReportLimits") && ReportOptions.IsReportSectionActive(ReportSection.Limits))
            {
                if (e.Parameters["TestIDLimit"] != null && e.Parameters["ResultIDLimit"] != null)
                {
                    int resultSecondLoop = int.Parse(e.Parameters["ResultIDLimit"].Values[0]);
                    string dataSetName = "Agilent_LabDeviceToolkit_Xml_Reporting_LIMITS";
                    e.DataSources.Add(new ReportDataSource(dataSetName, _results.Tests[_testIDOfCurrentResult].Results[resultSecondLoop].GetLimitsDataTable(dataSetName, resultSecondLoop)));
                }
            }
            else if ((e.ReportPath.Contains("ReportSignals")) && ReportOptions.IsReportSectionActive(ReportSection.Signals))
            {
                if (e.Parameters["ResultIDSignal"] != null)
                {
                    // Each signal becomes one row holding a PNG image, because the report shows
                    // the plots as pictures and not as charts.
                    DataTable tablePictures = new DataTable("SignalImages");
                    DataColumn dc = new DataColumn("ImageData", typeof(Byte[]));
                    tablePictures.Columns.Add(dc);

                    int resultFirstLoop = int.Parse(e.Parameters["ResultIDSignal"].Values[0]);
                    Agilent.LabDeviceToolkit.Xml.RESULT Result = _results.Tests[_testIDOfCurrentResult].Results[resultFirstLoop].XmlResult;
                    // A result with no XML result still gets an empty image table, so the
                    // subreport finds its data set.
                    if (Result != null)
                    {
                        // create zedgraph images for all signals
                        var rgGenerator = new ResultGraphGenerator(Result);
                        foreach (var agg in rgGenerator.GetControls())
                        {
                            DataRow rowPicImage = tablePictures.NewRow();
                            rowPicImage[dc.ColumnName] = new SignalWrapper(agg).ImageData;
                            tablePictures.Rows.Add(rowPicImage);
                        }
                        e.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_SIGNAL", tablePictures));
                    }
                    else
                    {
                        e.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_SIGNAL", tablePictures));
                    }

                }
            }

            // This is a second, separate chain and not an else-if. Steps, values, tables, charts
            // and log lines are checked even when one of the branches above matched.
            if (e.ReportPath.Contains("ReportSteps"))
            {
                if (e.Parameters["TestIDStep"] != null)
                {
                    // Steps and values set _testID from their own parameter but read their data
                    // from _testIDOfCurrentResult.
                    _testID = int.Parse(e.Parameters["TestIDStep"].Values[0]);
                    e.DataSources.Add(new ReportDataSource("Agilent_LabDeviceToolkit_Xml_Reporting_STEP", _results.Tests[_testIDOfCurrentResult].Steps));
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
                string metadataDataSetName = "Agilent_LabDeviceToolkit_Xml_Reporting_TABLESMETADATA";
                if (e.Parameters["ResultIDTables"] != null)
                {
                    // While _resultID is still negative, the last result of the current test is
                    // used and the parameter is ignored.
                    int resultId = (_resultID < 0) ? (_results.Tests[_testIDOfCurrentResult].Results.Count - 1) : int.Parse(e.Parameters["ResultIDTables"].Values[0]);
                    e.DataSources.Add(new ReportDataSource(metadataDataSetName, _results.Tests[_testIDOfCurrentResult].Results[resultId].GetTablesMetaInformationDataTable(metadataDataSetName, -1)));
                }
                else
                {
                    // With no result parameter, an empty placeholder table is bound so the data
                    // set name still resolves.
                    e.DataSources.Add(new ReportDataSource(metadataDataSetName, new DataTable("Dummy")));
                }
            }
            else if (e.ReportPath.Contains("ReportTableChart"))
            {
                if (e.Parameters["TableId"] != null && e.Parameters["ResultIDTableChart"] != null)
                {
                    int tableId = int.Parse(e.Parameters["TableId"].Values[0]);
                    string dataSetName = "Agilent_LabDeviceToolkit_Xml_Reporting_TABLEDATA";
                    int resultId = (_resultID < 0) ? (_results.Tests[_testIDOfCurrentResult].Results.Count - 1) : int.Parse(e.Parameters["ResultIDTableChart"].Values[0]);
                    DataTable table = _results.Tests[_testIDOfCurrentResult].Results[resultId].GetTablesDataTable(dataSetName, tableId);
                    // An empty table is swapped for a blank DataTable with no columns before it is
                    // bound.
                    if (table.Rows.Count == 0)
                    {
                        e.DataSources.Add(new ReportDataSource(dataSetName, new DataTable()));
                    }
                    else
                    {
                        e.DataSources.Add(new ReportDataSource(dataSetName, table));
                    }
                }
            }
            else if (e.ReportPath.Contains("ReportLoglines") && ReportOptions.IsReportSectionActive(ReportSection.LogLines))
            {
                if (e.Parameters["ResultIDLoglines"] != null)
                {
                    string dataSetName = "Agilent_LabDeviceToolkit_Xml_Reporting_LOGLINES";
                    // The log line table is taken from the whole result set, using the index of
                    // the chosen result.
                    int resultIndex = (_resultID < 0) ? (_results.Tests[_testIDOfCurrentResult].Results.Count - 1) : int.Parse(e.Parameters["ResultIDLoglines"].Values[0]);
                    e.DataSources.Add(new ReportDataSource(dataSetName, _results.GetLoglinesTable(dataSetName, resultIndex)));
                }
            }
        }

        /// <summary>
        /// Copies data from a specific <see cref="TESTSET"/> object to a <see cref="RESULTSET"/> object.
        /// </summary>
        private RESULTSET CopyResultsetData(TESTSET testset, int testID, int resultID, bool printComment, bool printNamedValues, bool printLimits, bool printValues, bool printSteps, bool printSignals, bool printLogLines, bool printTables)
        {
            // This builds a new result set each time. The test counter and the overall status
            // are reset here.
            RESULTSET results = new RESULTSET();
            results.CopyData(testset);
            _numberOfTests = 0;
            _overallTestStatus = default(TESTSTATUS);
            if (testset.Items != null)
            {
                //Set the basic times
                _overallStartTime = _initialDateTime;
                _overallStopTime = _initialDateTime;

                // Top-level items are either single tests or groups of tests. Only the tests that
                // directly belong to a group are visited.
                foreach (object item in testset.Items)
                {
                    Agilent.LabDeviceToolkit.Xml.TEST srcTest = item as Agilent.LabDeviceToolkit.Xml.TEST;
                    TESTGROUP srcGroup = item as TESTGROUP;
                    if (srcTest != null)
                    {
                        // A testID of -1 selects every test, otherwise only tests with that Id.
                        // CopyTestData always returns true, so every selected test is counted.
                        if ((testID == -1 || testID == srcTest.Id) && CopyTestData(results, testset.TESTENVIRONMENTS, srcTest, resultID, printComment, printNamedValues, printLimits, printValues, printSteps, printSignals, printTables))
                        {
                            _numberOfTests++;
                        }
                    }
                    else if (srcGroup.TEST != null)
                    {
                        foreach (Agilent.LabDeviceToolkit.Xml.TEST srcTest1 in srcGroup.TEST)
                        {
                            if ((testID == -1 || testID == srcTest1.Id) && CopyTestData(results, testset.TESTENVIRONMENTS, srcTest1, resultID, printComment, printNamedValues, printLimits, printValues, printSteps, printSignals, printTables))
                            {
                                _numberOfTests++;
                            }
                        }
                    }
                }

                if (_overallStartTime != _initialDateTime)
                {
                    results.OVERALLSTARTTIME = _overallStartTime;
                }
                if (_overallStopTime != _initialDateTime)
                {
                    results.OVERALLSTOPTIME = _overallStopTime;
                }
                results.OVERALLTESTSTATUS = _overallTestStatus;
            }

            // Log lines are copied independently of any test filter. The whole history goes into
            // every report.
            if (printLogLines && testset.LOGLINE_HISTORY != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.LOG_ENTRY srcLogEntry in testset.LOGLINE_HISTORY)
                {
                    LOG_ENTRY LogEntry = new LOG_ENTRY();
                    // The entry is added to the list before its data is filled.
                    results.LogEntries.Add(LogEntry);
                    LogEntry.CopyData(srcLogEntry);
                }
            }

            return results;
        }

        /// <summary>
        /// Copies data from a specific <see cref="Agilent.LabDeviceToolkit.Xml.TEST"/> object to a <see cref="TEST"/> object.
        /// </summary>
        private bool CopyTestData(RESULTSET results, TESTENVIRONMENT[] testEnvironments, Agilent.LabDeviceToolkit.Xml.TEST srcTest, int resultID, bool printComment, bool printNamedValues, bool printLimits, bool printValues, bool printSteps, bool printSignals, bool printTables)
        {
            //Generate TESTSTARTTIME and TESTSTOPTIME:


            if (srcTest.RESULTS != null)
            {
                int resultsCount = srcTest.RESULTS.GetLength(0);
                if (resultsCount > 0)
                {
                    // The overall start is the earliest start among the first results of the
                    // copied tests. The overall stop is the latest stop over all their results.
                    if (_overallStartTime == _initialDateTime || _overallStartTime > srcTest.RESULTS[0].TESTSTARTTIME)
                    {
                        _overallStartTime = srcTest.RESULTS[0].TESTSTARTTIME;
                    }
                    for (int i = 0; i < resultsCount; i++)
                    {
                        if (_overallStopTime == _initialDateTime || _overallStopTime < srcTest.RESULTS[i].TESTSTOPTIME)
                        {
                            _overallStopTime = srcTest.RESULTS[i].TESTSTOPTIME;
                        }
                    }
                }
            }

            TEST test = new TEST();
            test.RESULTSET = results;
            // The test is linked into the result set before CopyData runs. Its IID is its index in
            // results.Tests, which is the index the report passes back as TestIDResult.
            results.Tests.Add(test);
            test.CopyData(srcTest, testEnvironments);
            test.IID = results.Tests.Count - 1;

            //Create OVERALLTESTSTATUS:            
            if (_overallTestStatus == TESTSTATUS.Passed)
            {
                _overallTestStatus = test.TestOverallStatus;
            }
            else
            {
                if (test.TestOverallStatus == TESTSTATUS.Failed)
                {
                    _overallTestStatus = test.TestOverallStatus;
                }
                else if (_overallTestStatus != TESTSTATUS.Failed)
                {
                    if (test.TestOverallStatus == TESTSTATUS.AbortedbySystem || test.TestOverallStatus == TESTSTATUS.AbortedbyUser)
                    {
                        _overallTestStatus = test.TestOverallStatus;
                    }
                }
            }

            //Copy STEP data:
            if (printSteps && srcTest.PROCEDURE != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.STEP srcStep in srcTest.PROCEDURE)
                {
                    STEP step = new STEP();
                    test.Steps.Add(step);
                    step.CopyData(srcStep);
                }
            }

            //Copy LIMIT data:
            if (printLimits && srcTest.LIMITS != null)
            {
                if (srcTest.LIMITS.LIMITRANGE != null)
                {
                    foreach (Agilent.LabDeviceToolkit.Xml.LIMITRANGE srcLimit in srcTest.LIMITS.LIMITRANGE)
                    {
                        // An entry is copied only if its minimum visibility level is at or below
                        // the level of the current print. The same filter applies to values, named
                        // values, signals and tables.
                        if (srcLimit.MIN_VISIBILITY_LEVEL <= _VisibilityLevel)
                        {
                            LIMIT limit = new LIMIT();
                            test.Limits.Add(limit);
                            limit.CopyData(srcLimit);
                        }
                    }
                }

                if (srcTest.LIMITS.LIMITRELATIVE != null)
                {
                    foreach (Agilent.LabDeviceToolkit.Xml.LIMITRELATIVE srcLimit in srcTest.LIMITS.LIMITRELATIVE)
                    {
                        if (srcLimit.MIN_VISIBILITY_LEVEL <= _VisibilityLevel)
                        {
                            LIMIT limit = new LIMIT();
                            test.Limits.Add(limit);
                            limit.CopyData(srcLimit);
                        }
                    }
                }

                if (srcTest.LIMITS.LIMITVALUE != null)
                {
                    foreach (Agilent.LabDeviceToolkit.Xml.LIMITVALUE srcLimit in srcTest.LIMITS.LIMITVALUE)
                    {
                        if (srcLimit.MIN_VISIBILITY_LEVEL <= _VisibilityLevel)
                        {
                            LIMIT limit = new LIMIT();
                            test.Limits.Add(limit);
                            limit.CopyData(srcLimit);
                        }
                    }
                }
            }

            //Copy VALUE data:
            if (printValues && srcTest.VALUES != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.VALUE srcValue in srcTest.VALUES)
                {
                    if (srcValue.MIN_VISIBILITY_LEVEL <= _VisibilityLevel)
                    {
                        VALUE value = new VALUE();
                        test.Values.Add(value);
                        value.CopyData(srcValue);
                    }
                }
            }

            //Copy RESULT data:
            if (srcTest.RESULTS != null)
            {
                // -2 copies only the last result. Its number and sibling count are both the last
                // index; for example, with 4 results both are 3.
                if (resultID == -2) // only the latest test results should be shown (latest run and also latest of test / dut)
                {
                    if (srcTest.RESULTS != null && srcTest.RESULTS.GetLength(0) > 0)
                    {
                        Agilent.LabDeviceToolkit.Xml.RESULT srcResult
                            = srcTest.RESULTS[srcTest.RESULTS.GetLength(0) - 1];
                        CopyTestresultData(test, srcResult, srcTest.RESULTS.GetLength(0) - 1, srcTest.RESULTS.GetLength(0) - 1, printComment, printNamedValues, printSignals, printTables);
                    }
                }
                else if (resultID < 0) // i.e. all running test results should be shown
                {
                    int index = 0;
                    foreach (Agilent.LabDeviceToolkit.Xml.RESULT srcResult in srcTest.RESULTS)
                    {
                        CopyTestresultData(test, srcResult, index, srcTest.RESULTS.GetLength(0) - 1, printComment, printNamedValues, printSignals, printTables);
                        index++;
                    }
                }
                else if (resultID < srcTest.RESULTS.Length)
                {
                    CopyTestresultData(test, srcTest.RESULTS[resultID], resultID, srcTest.RESULTS.GetLength(0) - 1, printComment, printNamedValues, printSignals, printTables);
                }
            }

            return true;
        }

        /// <summary>
        /// Copies data from a specific <see cref="Agilent.LabDeviceToolkit.Xml.RESULT"/> object to a <see cref="TEST"/> object.
        /// </summary>
        private void CopyTestresultData(
            TEST destTest, 
            Agilent.LabDeviceToolkit.Xml.RESULT srcResult, 
            int resultNumber, 
            int numberOfSiblings,
            bool printComment,
            bool printNamedValues, 
            bool printSignals,
            bool printTables)
        {
            RESULT destResult = new RESULT();
            destTest.Results.Add(destResult);
            destResult.TEST = destTest;
            // NUMBEROFSIBLINGS holds the index of the last source result, not the count.
            destResult.RESULTNUMBER = resultNumber;
            destResult.NUMBEROFSIBLINGS = numberOfSiblings;
            destResult.CopyData(srcResult);
            // With comments off, the comment is cleared to an empty string instead of being left
            // null.
            if (!printComment)
            {
                destResult.COMMENT = "";
            }
            // The IID is the result's position in the destination list. It can differ from
            // RESULTNUMBER when only one result was copied.
            destResult.IID = destTest.Results.Count - 1;

            //Copy NAMEDVALUES data:
            if (printNamedValues && srcResult.NAMEDVALUES != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.NAMEDVALUE srcNamedValue in srcResult.NAMEDVALUES)
                {
                    // A named value is copied only if it is complete, meant for the user, and
                    // visible at the current level.
                    if (srcNamedValue.COMPLETETOSHOW && srcNamedValue.SHOWTOUSER &&  (srcNamedValue.MIN_VISIBILITY_LEVEL <= _VisibilityLevel))
                    {
                        NAMEDVALUE namedValue = new NAMEDVALUE();
                        destResult.Namedvalues.Add(namedValue);
                        namedValue.CopyData(srcNamedValue);
                    }
                }
            }

            //Copy SIGNAL data:
            if (printSignals)
            {
                if (srcResult.SIGNALS != null)
                {
                    foreach (Agilent.LabDeviceToolkit.Xml.SIGNAL srcSignal in srcResult.SIGNALS)
                    {
                        if (srcSignal.MIN_VISIBILITY_LEVEL <= _VisibilityLevel)
                        {
                            // Signal data is deserialized on demand when no X data has been loaded
                            // yet. This changes the source signal itself.
                            if (srcSignal.GetSignalDataX() == null)
                            {
                                srcSignal.DeserializeSignalData();
                            }
                            // Signals without Y data are skipped, so they take no plot slot and no
                            // IID.
                            if (srcSignal.SIGNALDATA_Y != null)
                            {
                                SIGNAL signal = new SIGNAL();
                                destResult.Signals.Add(signal);
                                signal.IID = destResult.Signals.Count - 1;
                                signal.CopyData(srcSignal);
                            }
                        }
                    }
                }
                if (srcResult.SIGNALCOLLECTIONS != null)
                {
                    foreach (Agilent.LabDeviceToolkit.Xml.SIGNALCOLLECTION srcSignalCollection in srcResult.SIGNALCOLLECTIONS)
                    {
                        // A collection is plotted only if it is visible and has at least one
                        // signal.
                        if (srcSignalCollection.MIN_VISIBILITY_LEVEL <= _VisibilityLevel
                            && srcSignalCollection.SIGNALS != null
                            && srcSignalCollection.SIGNALS.GetLength(0) > 0)
                        {
                            List<Agilent.LabDeviceToolkit.Xml.SIGNAL> plottableSignals = new List<Agilent.LabDeviceToolkit.Xml.SIGNAL>();
                            foreach (Agilent.LabDeviceToolkit.Xml.SIGNAL signal in srcSignalCollection.SIGNALS)
                            {
                                if (signal.MIN_VISIBILITY_LEVEL <= _VisibilityLevel && signal.SIGNALDATA_Y != null)
                                {
                                    plottableSignals.Add(signal);
                                }
                            }
                            // A collection whose signals are all hidden or have no Y data adds
                            // nothing, neither a collection entry nor a plot.
                            if (plottableSignals.Count > 0)
                            {                                
                                SIGNALCOLLECTION signalcollection = new SIGNALCOLLECTION();
                                destResult.Signalcollections.Add(signalcollection);
                                signalcollection.IID = destResult.Signalcollections.Count - 1;
                                signalcollection.CopyData(srcSignalCollection);

                                // All plottable signals of a collection are merged into one
                                // SIGNAL, which gives a single plot. Its series are numbered from
                                // 1.
                                SIGNAL destPlotSignal = new SIGNAL();
                                destResult.Signals.Add(destPlotSignal);
                                destPlotSignal.IID = destResult.Signals.Count - 1;

                                int index = 1;
                                foreach (Agilent.LabDeviceToolkit.Xml.SIGNAL plottableSignal in plottableSignals)
                                {
                                    if (plottableSignal.GetSignalDataX() == null)
                                    {
                                        plottableSignal.DeserializeSignalData();
                                    }
                                    destPlotSignal.CopyData(plottableSignal, index++);
                                }

                                // use the names from SIGNALCOLLECTION (for CombinedX=true they are not set in SIGNAL!)
                                destPlotSignal.NAME = srcSignalCollection.NAME;
                                // The axis labels come from the collection for the same reason as
                                // the name.
                                destPlotSignal.X_LABEL = srcSignalCollection.X_LABEL;
                                destPlotSignal.Y_LABEL = srcSignalCollection.Y_LABEL;
                            }
                        }
                    }
                }
            }
            // Tables are copied independently of the signals section.
            if (printTables && srcResult.TABLES != null)
            {
                foreach (Agilent.LabDeviceToolkit.Xml.TABLE srcTable in srcResult.TABLES)
                {
                    if (srcTable.MIN_VISIBILITY_LEVEL <= _VisibilityLevel)
                    {
                        TABLE destTable = new TABLE();
                        destResult.Tables.Add(destTable);
                        destTable.CopyData(srcTable);
                        // The IID is assigned after CopyData, so whatever CopyData sets for it
                        // is replaced by the list position.
                        destTable.IID = destResult.Tables.Count - 1;
                    }
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Release resources.
        /// </summary>
        public void Dispose()
        {
            // Dispose can be called more than once; the view is cleared after it is released.
            if (_resultReportView != null)
            {
                this._resultReportView.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.resultReportView_PropertyChanged);
                this._resultReportView.SubreportProcessing -= new Microsoft.Reporting.WinForms.SubreportProcessingEventHandler(this.LocalReport_SubreportProcessing);
                this._resultReportView.Dispose();
                this._resultReportView = null;
            }
        }

        #endregion

        /// <summary>
        /// Wraps a graph control so a signal plot can be passed to the report as image bytes.
        /// </summary>
        class SignalWrapper : SIGNAL
        {
            private AgilentGraphControl agc;

            public SignalWrapper(AgilentGraphControl agc)
            {
                this.agc = agc;
            }

            /// <summary>This method converts a bitmap to a byte that can be assigned to a database blob.
            /// </summary>
            public Byte[] ImageData
            {
                get
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        // Every plot is rendered at a fixed 1200 x 400 pixels at 72 dpi, whatever
                        // the page size.
                        using (Bitmap bitmap = agc.MasterPane.GetImage(1200, 400, 72))
                        {
                            // PNG is used because the image column holds encoded image bytes.
                            bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            return ms.ToArray();
                        }
                    }
                }
            }
        }
    }
}
#pragma warning restore 1591
