/*
 * Runs a sample test set end to end through the UIApplication host and checks both the results
 * held in memory and the result file written afterwards. RunSampleTestSet compiles SampleTests
 * into a fresh folder and writes the set XML from TestSetXml or ToolsTestSetXml. It deserialises
 * that XML, initialises the host, starts all three tests and waits on the host's events while
 * pumping messages. Each test passes a check that runs before ExitApplication. HostScreensTests
 * reuses SampleTests, TestSetXml and WaitFor. One test drives the step engine on its own without a
 * host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using Xunit;

namespace InstrDiag.Tests.TestSet
{
    public class TestSetRunTests
    {
        /// <summary>
        /// LeakTest records a named value and passes, PressureTest logs an error and fails,
        /// SummaryTool records Automation.AllTestsPassed as text, and FlowTest simply passes. Each
        /// one finishes inside its Started handler.
        /// </summary>
        internal const string SampleTests = @"
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
namespace SampleTests
{
    public class LeakTest : LdtBase
    {
        public LeakTest()
        {
            IsTest = true;
            TestAutomation.Started += (s, e) =>
            {
                TestResult.NAMEDVALUES.Add(""Leak rate"", ""0.2"", ""ul/min"", true);
                AddLogLine(""leak rate within limit"", LOG_CATEGORY.LogMessage);
                TestAutomation.Finish(TESTSTATUS.Passed);
            };
        }
    }

    public class PressureTest : LdtBase
    {
        public PressureTest()
        {
            IsTest = true;
            TestAutomation.Started += (s, e) =>
            {
                AddLogLine(""pressure too low"", LOG_CATEGORY.LogError);
                TestAutomation.Finish(TESTSTATUS.Failed);
            };
        }
    }

    public class SummaryTool : LdtBase
    {
        public SummaryTool()
        {
            IsTest = true;
            TestAutomation.Started += (s, e) =>
            {
                TestResult.NAMEDVALUES.Add(""All passed"", Automation.AllTestsPassed.ToString(), """", true);
                TestAutomation.Finish(TESTSTATUS.Done);
            };
        }
    }

    public class FlowTest : LdtBase
    {
        public FlowTest()
        {
            IsTest = true;
            TestAutomation.Started += (s, e) => TestAutomation.Finish(TESTSTATUS.Passed);
        }
    }
}";

        /// <summary>
        /// Uses continue as the pressure test's on-error action.
        /// </summary>
        internal static string TestSetXml(string libName, string logFolder)
        {
            return TestSetXml(libName, logFolder, "ONERRORACTION_CONTINUE");
        }

        /// <summary>
        /// Flow test requires test _2, the failing pressure test, and is set to skip when it fails;
        /// only the pressure test's on-error action varies.
        /// </summary>
        internal static string TestSetXml(string libName, string logFolder, string pressureTestOnError)
        {
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<TESTSET NAME=""Sample"">
  <RESULT_LOG_CONFIGURATION>
    <RESULT_LOG_PATH>" + logFolder + @"</RESULT_LOG_PATH>
    <RESULT_LOG_FILENAME><FIXEDSTRING>SampleRun</FIXEDSTRING></RESULT_LOG_FILENAME>
    <RESULT_LOG_EXTENSION>lrs</RESULT_LOG_EXTENSION>
    <RESULT_LOG_SAVEMODE>RESULT_SAVEMODE_RUN</RESULT_LOG_SAVEMODE>
  </RESULT_LOG_CONFIGURATION>
  <TEST ID=""_1"" NAME=""Leak test"">
    <LIB><LIBNAME>" + libName + @"</LIBNAME><OBJECTNAME>LeakTest</OBJECTNAME></LIB>
    <AUTOMATION><ONERROR><ONERRORACTION>ONERRORACTION_CONTINUE</ONERRORACTION></ONERROR></AUTOMATION>
  </TEST>
  <TESTGROUP NAME=""Pump"">
    <TEST ID=""_2"" NAME=""Pressure test"">
      <LIB><LIBNAME>" + libName + @"</LIBNAME><OBJECTNAME>PressureTest</OBJECTNAME></LIB>
      <AUTOMATION><ONERROR><ONERRORACTION>" + pressureTestOnError + @"</ONERRORACTION></ONERROR></AUTOMATION>
    </TEST>
    <TEST ID=""_3"" NAME=""Flow test"">
      <LIB><LIBNAME>" + libName + @"</LIBNAME><OBJECTNAME>FlowTest</OBJECTNAME></LIB>
      <AUTOMATION>
        <ONERROR><ONERRORACTION>ONERRORACTION_CONTINUE</ONERRORACTION></ONERROR>
        <REQUIREDTESTS><REQUIREDTEST>_2</REQUIREDTEST></REQUIREDTESTS>
        <ONREQUIREDTESTFAILED>SKIP_TEST</ONREQUIREDTESTFAILED>
      </AUTOMATION>
    </TEST>
  </TESTGROUP>
</TESTSET>";
        }

        /// <summary>
        /// Polls every 10 ms and pumps messages between checks so that handlers queued on the UI
        /// thread can run. It throws TimeoutException once the clock passes the deadline, and
        /// returns at once if the condition already holds.
        /// </summary>
        internal static void WaitFor(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException();
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void TestSetLoadsRunsItsTestsInOrderAndWritesTheResultFileThatReadsBack()
        {
            UIThread.Run(() => RunSampleTestSet("ONERRORACTION_CONTINUE", (testSet, folder, lrsFile) =>
            {
                // Flow test's required test fails, and its last status is expected to be
                // AbortedbySystem.
                Assert.Equal(new[] { TESTSTATUS.Passed, TESTSTATUS.Failed, TESTSTATUS.AbortedbySystem },
                    testSet.Tests.Select(t => t.RESULTS.Last().TESTSTATUS).ToArray());
                Assert.Equal("0.2", testSet.Tests[0].RESULTS.Last().NAMEDVALUES[0].NAMEDVALUE_VALUE);
                Assert.Contains(testSet.LOGLINE_HISTORY, l => l.LOG_MESSAGE == "pressure too low" && l.LOG_CATEGORY == LOG_CATEGORY.LogError);

                TESTSET stored = TESTSET.DeSerializeTestsetXML(lrsFile);
                // The file name is the FIXEDSTRING plus the lrs extension inside RESULT_LOG_PATH,
                // which gives folder\SampleRun.lrs.
                Assert.Equal(Path.Combine(folder, "SampleRun.lrs"), lrsFile);
                // Reading the file back checks that statuses and named values survive being
                // written.
                Assert.Equal(TESTSTATUS.Failed, stored.Tests[1].RESULTS.Last().TESTSTATUS);
                Assert.Equal("Leak rate", stored.Tests[0].RESULTS.Last().NAMEDVALUES[0].NAME);
            }));
        }

        [Fact]
        public void OnErrorStopEndsTheRunAtTheFailedTest()
        {
            UIThread.Run(() => RunSampleTestSet("ONERRORACTION_STOP", (testSet, folder, lrsFile) =>
            {
                Assert.Equal(TESTSTATUS.Failed, testSet.Tests[1].RESULTS.Last().TESTSTATUS);
                // With stop on error the run ends at the pressure test, so Flow test gets no
                // results array at all: null, not empty.
                Assert.Null(testSet.Tests[2].RESULTS);
            }));
        }

        [Fact]
        public void ALogNameQueryThatMatchesNoNodeAddsNothingToTheResultFileName()
        {
            // The XPath query names a test ID that the set lacks, so the file name must stay
            // SampleRun.lrs with nothing appended.
            UIThread.Run(() => RunSampleTestSet((lib, folder) => TestSetXml(lib, folder).Replace("<FIXEDSTRING>SampleRun</FIXEDSTRING>",
                "<FIXEDSTRING>SampleRun</FIXEDSTRING><TESTSETXML_QUERY>/TESTSET/TEST[@ID='_9']/@NAME</TESTSETXML_QUERY>"), (testSet, folder, lrsFile) =>
            {
                Assert.Equal(Path.Combine(folder, "SampleRun.lrs"), lrsFile);
            }));
        }

        [Fact]
        public void AnExternalUIWithSeveralPrivateDataElementsLetsTheTestSetLoadAndRun()
        {
            // An EXTERNAL_UI whose library was never built, with two private-data children, is
            // placed before the first TEST. The set must still load with three tests and run the
            // leak test to Passed.
            UIThread.Run(() => RunSampleTestSet((lib, folder) => TestSetXml(lib, folder).Replace("<TEST ID=\"_1\"",
                "<EXTERNAL_UI><LIB><LIBNAME>None.dll</LIBNAME><OBJECTNAME>None</OBJECTNAME></LIB><PRIVATEDATA><A /><B /></PRIVATEDATA></EXTERNAL_UI><TEST ID=\"_1\""),
                (testSet, folder, lrsFile) => Assert.Equal(TESTSTATUS.Passed, testSet.Tests[0].RESULTS.Last().TESTSTATUS)));
        }

        /// <summary>
        /// Like the sample set, but the pressure check's ISTOOL flag is a parameter and the third
        /// entry is SummaryTool, always a tool; no test depends on another.
        /// </summary>
        internal static string ToolsTestSetXml(string libName, string logFolder, bool pressureTestIsTool)
        {
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<TESTSET NAME=""Tools"">
  <RESULT_LOG_CONFIGURATION>
    <RESULT_LOG_PATH>" + logFolder + @"</RESULT_LOG_PATH>
    <RESULT_LOG_FILENAME><FIXEDSTRING>ToolsRun</FIXEDSTRING></RESULT_LOG_FILENAME>
    <RESULT_LOG_EXTENSION>lrs</RESULT_LOG_EXTENSION>
    <RESULT_LOG_SAVEMODE>RESULT_SAVEMODE_RUN</RESULT_LOG_SAVEMODE>
  </RESULT_LOG_CONFIGURATION>
  <TEST ID=""_1"" NAME=""Leak test"">
    <LIB><LIBNAME>" + libName + @"</LIBNAME><OBJECTNAME>LeakTest</OBJECTNAME></LIB>
    <AUTOMATION><ONERROR><ONERRORACTION>ONERRORACTION_CONTINUE</ONERRORACTION></ONERROR></AUTOMATION>
  </TEST>
  <TESTGROUP NAME=""Service"">
    <TEST ID=""_2"" NAME=""Pressure check"">
      <LIB><LIBNAME>" + libName + @"</LIBNAME><OBJECTNAME>PressureTest</OBJECTNAME></LIB>
      <AUTOMATION><ONERROR><ONERRORACTION>ONERRORACTION_CONTINUE</ONERRORACTION></ONERROR><ISTOOL>" + (pressureTestIsTool ? "true" : "false") + @"</ISTOOL></AUTOMATION>
    </TEST>
    <TEST ID=""_3"" NAME=""Summary"">
      <LIB><LIBNAME>" + libName + @"</LIBNAME><OBJECTNAME>SummaryTool</OBJECTNAME></LIB>
      <AUTOMATION><ONERROR><ONERRORACTION>ONERRORACTION_CONTINUE</ONERRORACTION></ONERROR><ISTOOL>true</ISTOOL></AUTOMATION>
    </TEST>
  </TESTGROUP>
</TESTSET>";
        }

        /// <summary>
        /// The pressure check fails in both cases. As a tool it leaves SummaryTool's AllTestsPassed
        /// value at True, and as an ordinary test it turns it False.
        /// </summary>
        [Theory]
        [InlineData(true, "True")]
        [InlineData(false, "False")]
        public void AFailedToolDoesNotFailTheTestSet(bool pressureTestIsTool, string allPassed)
        {
            UIThread.Run(() => RunSampleTestSet((lib, folder) => ToolsTestSetXml(lib, folder, pressureTestIsTool), (testSet, folder, lrsFile) =>
            {
                Assert.Equal(new[] { TESTSTATUS.Passed, TESTSTATUS.Failed, TESTSTATUS.Done },
                    testSet.Tests.Select(t => t.RESULTS.Last().TESTSTATUS).ToArray());
                Assert.Equal("All passed", testSet.Tests[2].RESULTS.Last().NAMEDVALUES[0].NAME);
                Assert.Equal(allPassed, testSet.Tests[2].RESULTS.Last().NAMEDVALUES[0].NAMEDVALUE_VALUE);
            }));
        }

        [Fact]
        public void AJumpToTheLastStepRunsThatStep()
        {
            // With three blank steps, the first handler call jumps to index 2; that step must run
            // and the skipped middle step must read Skipped.
            var procedure = new LdtBase.TestProcedureEngine(new[] { new STEP(), new STEP(), new STEP() });
            var started = new List<int>();
            var finished = new System.Threading.ManualResetEvent(false);
            procedure.StepStarted += (s, e) =>
            {
                started.Add(procedure.CurrentStepIndex);
                // Each StepStarted handler must call PerformNextStep to move on; at the last index
                // the plain call ends the procedure and raises Finished.
                if (procedure.CurrentStepIndex == 0) procedure.PerformNextStep(2); else procedure.PerformNextStep();
            };
            procedure.Finished += (s, e) => finished.Set();

            procedure.StartProcedure();

            // A wait handle is used instead of WaitFor because no form or message pump is involved
            // here.
            Assert.True(finished.WaitOne(10000));
            Assert.Equal(new[] { 0, 2 }, started);
            Assert.Equal(new[] { STEPSTATUS.Done, STEPSTATUS.Skipped, STEPSTATUS.Done }, procedure.Steps.Select(st => st.STEPSTATUS).ToArray());
        }

        private static void RunSampleTestSet(string pressureTestOnError, Action<TESTSET, string, string> check)
        {
            RunSampleTestSet((lib, folder) => TestSetXml(lib, folder, pressureTestOnError), check);
        }

        /// <summary>
        /// The xml function receives the built DLL path and the folder and returns the set's XML.
        /// </summary>
        private static void RunSampleTestSet(Func<string, string, string> xml, Action<TESTSET, string, string> check)
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "SampleTests.dll", SampleTests);
            string xmlFile = Path.Combine(folder, "Sample.xml");
            File.WriteAllText(xmlFile, xml(lib, folder));
            // A fresh global configuration is set before loading, so a run does not start from
            // another test's settings.
            Globals.gAppConf = new AppConfiguration();

            TESTSET testSet = TESTSET.DeSerializeTestsetXML(xmlFile);
            // Every set used here has three tests, one of them outside a group.
            Assert.Equal(3, testSet.Tests.Length);

            using (var form = new Form())
            using (var app = new UIApplication { Dock = DockStyle.Fill })
            {
                form.Controls.Add(app);
                form.Show();
                bool initDone = false, runDone = false;
                string lrsFile = null;
                app.InitDone += (s, e) => initDone = true;
                app.TestRunDone += (s, e) => runDone = true;
                // The result file path arrives only through this event; the wait below needs both
                // it and TestRunDone before the check runs.
                app.LrsFileWritten += (s, e) => lrsFile = e.FileName;

                app.InitApplication(testSet, null);
                WaitFor(() => initDone, 30);
                // 1, 2 and 3 select all three tests.
                app.StartTestRun(new List<int> { 1, 2, 3 });
                WaitFor(() => runDone && lrsFile != null, 30);

                // The check receives the same TESTSET object the host ran, so results recorded
                // during the run are visible on it.
                check(testSet, folder, lrsFile);
                app.ExitApplication();
            }
        }
    }
}
