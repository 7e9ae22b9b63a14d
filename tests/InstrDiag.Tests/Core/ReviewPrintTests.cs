/*
 * Tests of the report-printing path, checked against what it hands to the report engine. They
 * cover the parameters LrsReportViewer builds from a TESTSET, the copy ReportCreator makes of a
 * result set, the rows of the limits sub-report, the Apply button of ReportOptionsDialog, and how
 * ReportManipulations merges a subreport's parameters into a main report definition. Private
 * members are reached by name through ShellKit.Field and reflection, so renaming
 * reportDataProvider, ReportParameters, CopyResultsetData or the handler breaks these tests when
 * they run, not when they compile. Five of the seven tests run their controls inside UIThread.Run.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Agilent.InstrDiag.Reporting;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.Shell;
using InstrDiag.Tests.TestSet;
using Microsoft.Reporting.WinForms;
using Xunit;

namespace InstrDiag.Tests.Core
{
    /// <summary>
    /// Putting the class in the AppDataCollection xUnit collection keeps its tests from running in
    /// parallel with the other classes in that collection.
    /// </summary>
    [Collection(AppDataCollection.Name)]
    public class ReviewPrintTests
    {
        [Fact]
        public void AResultPrintedFromTheReviewNamesItsStartTimeAndWhoRanIt()
        {
            // A fixed start time lets the expected sentence be rebuilt exactly, formatted with the
            // current culture just as the viewer formats it.
            DateTime start = new DateTime(2026, 3, 2, 9, 30, 0);
            // One environment supplies the real user name, host and software revision, and one
            // passed result supplies the start time. ResultId = 0 below selects that result, and
            // the stop time five minutes later must not appear in the sentence.
            var testSet = new TESTSET
            {
                TESTENVIRONMENTS = new[] { new TESTENVIRONMENT { USERREALNAME = "Ann Operator", HOSTNAME = "LAB-PC", SOFTWAREREVISION = "2.19.1", CONNECTED_INSTRUMENTS = new[] { new CONNECTED_INSTRUMENT { CONNECTED_INSTRUMENT_NAME = "LC1" } } } },
                Items = new object[] { new TEST { NAME = "Leak test", RESULTS = new[] { new RESULT { TESTSTATUS = TESTSTATUS.Passed, TESTSTARTTIME = start, TESTSTOPTIME = start.AddMinutes(5) } } } }
            };
            UIThread.Run(() =>
            {
                // as the review's Print hands the result to the report viewer
                using (var viewer = new LrsReportViewer { ResultId = 0, TestId = -1, TestSet = testSet })
                {
                    // The viewer keeps its report data in the private field reportDataProvider,
                    // and its ReportParameters property holds the ReportParameter array that the
                    // engine receives.
                    object report = ShellKit.Field<object>(viewer, "reportDataProvider");
                    var parameters = (ReportParameter[])report.GetType().GetProperty("ReportParameters").GetValue(report);
                    // The sentence joins the culture-formatted start time with the user, host and
                    // revision taken from the first TESTENVIRONMENT.
                    Assert.Equal("Started at " + start.ToString(CultureInfo.CurrentCulture) + " by Ann Operator on LAB-PC using software revision 2.19.1",
                        parameters.Single(p => p.Name == "StartedAtString").Values[0]);
                }
            });
        }

        [Fact]
        public void AnInstrumentConfigurationSuiteThatHasNotRunPrintsLikeAnyTestThatHasNotRun()
        {
            // Builds a set of one test with no results for the given LIB and returns the
            // TestOverallStatus that the viewer computes for it.
            Func<LIB, string> printedStatus = lib =>
            {
                // An empty RESULTS array is how a test that has never run is represented here.
                var testSet = new TESTSET { Items = new object[] { new TEST { NAME = "Instrument configuration", LIB = lib, RESULTS = new RESULT[0] } } };
                using (var viewer = new LrsReportViewer { ResultId = -1, TestId = -1, TestSet = testSet })
                {
                    object report = ShellKit.Field<object>(viewer, "reportDataProvider");
                    var parameters = (ReportParameter[])report.GetType().GetProperty("ReportParameters").GetValue(report);
                    return parameters.Single(p => p.Name == "TestOverallStatus").Values[0];
                }
            };
            UIThread.Run(() =>
            {
                // The instrument-configuration suite is compared with an ordinary procedure rather
                // than with a literal, so the test holds whatever text a not-run status prints as.
                Assert.Equal(printedStatus(new LIB { LIBNAME = "Procedures.dll", OBJECTNAME = "LeakTest" }),
                    printedStatus(new LIB { LIBNAME = "AgLMDLCInstrumentConfig.dll", OBJECTNAME = "TestSuite" }));
            });
        }

        [Fact]
        public void AReportWhoseFailedTestIsFollowedByAWarningStillPrintsFailed()
        {
            // Each test built by this factory carries a single result with the given status.
            Func<TESTSTATUS, TEST> test = status => new TEST { NAME = "Leak test", RESULTS = new[] { new RESULT { TESTSTATUS = status } } };
            // Order matters: the Warning comes after the Failed, so an overall status that took
            // the last or the latest status would print Warning instead of Failed.
            var testSet = new TESTSET { Items = new object[] { test(TESTSTATUS.Passed), test(TESTSTATUS.Failed), test(TESTSTATUS.Warning) } };
            UIThread.Run(() =>
            {
                using (var viewer = new LrsReportViewer { ResultId = -1, TestId = -1, TestSet = testSet })
                {
                    object report = ShellKit.Field<object>(viewer, "reportDataProvider");
                    var parameters = (ReportParameter[])report.GetType().GetProperty("ReportParameters").GetValue(report);
                    Assert.Equal("Failed", parameters.Single(p => p.Name == "TestOverallStatus").Values[0]);
                }
            });
        }

        [Fact]
        public void AResultPrintedWithTablesButWithoutSignalsKeepsItsTables()
        {
            var testSet = new TESTSET { Items = new object[] { new TEST { NAME = "Leak test",
                RESULTS = new[] { new RESULT { TESTSTATUS = TESTSTATUS.Passed, TABLES = new[] { new TABLE { TABLETITLE = "Pressures", COLUMNHEADERS = new[] { "Time" } } } } } } } };
            // as the test set's own report copies all runs with the tables section on and the signals section off
            Type creator = typeof(TESTSET).Assembly.GetType("Agilent.LabDeviceToolkit.Xml.Reporting.ReportCreator");
            // CopyResultsetData is private and ReportCreator is made through its non-public
            // constructor. The arguments follow the method's parameter order, so if its flags are
            // reordered the test silently exercises another combination.
            object copy = creator.GetMethod("CopyResultsetData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(creator, true),
                new object[] { testSet, -1, -1, false, false, false, false, false, false, false, true });
            // Reads a public property by name, because the copy's types are reached only through
            // reflection.
            Func<object, string, object> get = (o, name) => o.GetType().GetProperty(name).GetValue(o);
            // Takes copy.Tests[0].Results[0], the only result of the only test.
            object result = ((System.Collections.IList)get(((System.Collections.IList)get(copy, "Tests"))[0], "Results"))[0];
            Assert.True((bool)get(result, "HasTables"));
        }

        [Fact]
        public void ApplyInTheReportOptionsTellsTheReportAndThenDisables()
        {
            UIThread.Run(() =>
            {
                using (var dialog = new Agilent.LabDeviceToolkit.Xml.Reporting.ReportOptionsDialog())
                {
                    bool applied = false;
                    // The handler marks the event handled and records that it ran, since
                    // `e.Handled = applied = true` sets both to true.
                    dialog.ApplyButtonPressed += (s, e) => e.Handled = applied = true;
                    var apply = ShellKit.Field<System.Windows.Forms.Button>(dialog, "buttonApply");
                    ShellKit.Click(apply);
                    Assert.True(applied);
                    // After Apply has been handled, the button must turn itself off until the
                    // options change again.
                    Assert.False(apply.Enabled);
                }
            });
        }

        [Fact]
        public void APrintedRelativeLimitShowsBothItsBounds()
        {
            // Base 10 with a RELATIVE range of 5. The assert expects 9.5 to 10.5, so the range is
            // taken as 5 per cent of the base: 10 × 0.05 = 0.5 on each side.
            var testSet = new TESTSET
            {
                Items = new object[] { new TEST { NAME = "Leak test",
                    LIMITS = new LIMITS { LIMITRELATIVE = new[] { new LIMITRELATIVE { ID = "rate", NAME = "Leak rate", LIMITBASE = 10, LIMITRANGETYPE = LIMITRANGETYPE.RELATIVE, LIMITRANGEVALUE = 5 } } },
                    RESULTS = new[] { new RESULT { TESTSTATUS = TESTSTATUS.Passed } } } }
            };
            UIThread.Run(() =>
            {
                using (var viewer = new LrsReportViewer { ResultId = 0, TestId = -1, TestSet = testSet })
                {
                    // as the report asks for its results and then its limits sub-report
                    object report = ShellKit.Field<object>(viewer, "reportDataProvider");
                    SubreportProcessingEventArgs limits = null;
                    // The results sub-report is processed before the limits sub-report, as the
                    // report engine would do it. After the loop, limits holds the arguments of the
                    // second call.
                    foreach (var sub in new[] { Tuple.Create("ReportResults", "TestIDResult"), Tuple.Create("ReportLimits", "TestIDLimit") })
                    {
                        // SubreportProcessingEventArgs has no public constructor. It is built with
                        // the sub-report name and a single test-id parameter set to "0".
                        limits = (SubreportProcessingEventArgs)Activator.CreateInstance(typeof(SubreportProcessingEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null,
                            new object[] { sub.Item1, new[] { new ReportParameter(sub.Item2, "0") } }, null);
                        // Calls the provider's LocalReport_SubreportProcessing handler directly,
                        // with the viewer as sender; it fills the DataSources of the args.
                        report.GetType().GetMethod("LocalReport_SubreportProcessing").Invoke(report, new object[] { viewer, limits });
                    }
                    // The limits sub-report gets exactly one data source, a DataTable with one row
                    // whose Value column holds the printed bounds.
                    DataTable table = (DataTable)limits.DataSources.Single().Value;
                    Assert.Equal(9.5.ToString(CultureInfo.CurrentCulture) + " ... " + 10.5.ToString(CultureInfo.CurrentCulture), table.Rows.Cast<DataRow>().Single()["Value"]);
                }
            });
        }

        /// <summary>
        /// A minimal ILabReport whose definition declares one parameter, Unit, with two valid
        /// values. Its other members are empty or null.
        /// </summary>
        private class UnitReport : Agilent.InstrDiag.Common.ILabReport
        {
            public string ReportName => "Units";
            public string ReportUserName => "Units";
            public System.Collections.Generic.List<Agilent.InstrDiag.Common.LabReportParameter> ReportParameters => null;
            public System.Windows.Forms.Control ReportConfigurationUI => null;
            public void OnSubreportProcessing(object sender, Agilent.InstrDiag.Common.AddonReportProcessingEventArgs e) { }
            /// <summary>
            /// Returns a definition only when asked for its own ReportName; any other name gets
            /// null.
            /// </summary>
            public System.IO.Stream GetReportDefinition(string name) => name != ReportName ? null : new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Report xmlns='" + Rdl + "'><ReportParameters><ReportParameter Name='Unit'><ValidValues><ParameterValues>"
                + "<ParameterValue><Value>bar</Value></ParameterValue><ParameterValue><Value>psi</Value></ParameterValue></ParameterValues></ValidValues></ReportParameter></ReportParameters><Body/></Report>"));
        }

        /// <summary>
        /// The RDL namespace used both by the main report and by the UnitReport definition.
        /// </summary>
        private const string Rdl = "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition";
        /// <summary>
        /// Bound by name to GetInternalReportNameDelegate below, so its static signature must stay
        /// in step with that delegate type.
        /// </summary>
        private static string Internal(string prefix, string name) => prefix + name;
        /// <summary>
        /// Bound to GetSubreportXmlDelegate. It ignores the number and the user and emits a bare
        /// Subreport element naming the report.
        /// </summary>
        private static string Element(int number, string user, string name, string report) => "<Subreport Name='" + name + "'><ReportName>" + report + "</ReportName></Subreport>";

        [Fact]
        public void AMergedSubreportWhoseParameterListsTwoValuesGetsOneParameterOfThatName()
        {
            // ReportManipulations is looked up by full name in the assembly of LrsReportViewer.
            Type merge = typeof(LrsReportViewer).Assembly.GetType("Agilent.InstrDiag.Common.ReportManipulations");
            var main = new System.Xml.XmlDocument();
            // The main report starts with empty ReportItems, so any Parameter element found
            // afterwards comes from the merge.
            main.LoadXml("<Report xmlns='" + Rdl + "'><Body><ReportItems/></Body></Report>");
            // Makes a delegate of the requested delegate type from a private static method of this
            // class; a signature mismatch fails here.
            Func<string, Type, Delegate> call = (name, type) => Delegate.CreateDelegate(type, typeof(ReviewPrintTests).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static));
            // AddSubReportElement is static. It gets a LocalReport, the main document, UnitReport
            // wrapped in MergedReport, the two delegates and null.
            merge.GetMethod("AddSubReportElement").Invoke(null, new object[] { new LocalReport(), main, Activator.CreateInstance(merge.GetNestedType("MergedReport"), new UnitReport()),
                call("Internal", merge.GetNestedType("GetInternalReportNameDelegate")), call("Element", merge.GetNestedType("GetSubreportXmlDelegate")), null });

            // The XPath matches on local-name() so that the RDL namespace is ignored. The two
            // valid values must still give a single Parameter element named Unit.
            Assert.Equal(1, main.SelectNodes("//*[local-name()='Parameter'][@Name='Unit']").Count);
        }
    }
}
