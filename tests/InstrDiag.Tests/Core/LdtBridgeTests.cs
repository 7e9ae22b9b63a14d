/*
 * Drives LDT2Controller end to end. Procedure classes are compiled from source at run time and run
 * on a driver connected over LICOP to the address the base class gives. The announced result file
 * is then read back and shown in LdtTestReview. Run holds the shared steps (build, connect, start,
 * wait for LDTDone and a result file name, let the caller look at the host, release) and checks
 * what every run must show. Each test then checks the reported status, module and name, and the
 * file's contents. One test builds a result by hand to check the review's layout, and the last
 * runs without a usable driver to check the error path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.LicopIO;
using InstrDiag.Tests.Shell;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Core
{
    /// <summary>
    /// The bridge (part 002) runs a diagnostic procedure of an add-on through the toolkit's test
    /// runner on a driver connected to the LC module stand-in, and the review shows its result file
    /// with its signals.
    /// </summary>
    [Collection("LICOP stand-in")]
    public class LdtBridgeTests : StandInTest
    {
        /// <summary>
        /// Source of the three procedures. LeakTest records a named value, a three-point pressure
        /// signal and a log line, then finishes Passed. GuidedTool exposes its own UserControl
        /// through ICustomUI and finishes Done. KeptTool finishes Done but writes a Passed result
        /// with a named value only when its automation is released.
        /// </summary>
        private const string Procedures = @"
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;
using System.Windows.Forms;
namespace Procedures
{
    public class LeakTest : LdtBase
    {
        public LeakTest()
        {
            IsTest = true;
            TestAutomation.Started += (s, e) =>
            {
                TestResult.NAMEDVALUES.Add(""Leak rate"", ""0.2"", ""ul/min"", true);
                TestResult.SIGNALCOLLECTIONS.Add(""Pressure"", ""Time [s]"", ""Pressure [bar]"").AddSignal(""Pump pressure"", System.Drawing.Color.Blue).AddDataPointsY(new[] { 400.0, 399.8, 399.7 });
                AddLogLine(""leak rate within limit"", LOG_CATEGORY.LogMessage);
                TestAutomation.Finish(TESTSTATUS.Passed);
            };
        }
    }

    public class GuidedTool : LdtBase, ICustomUI
    {
        private readonly UserControl panel = new UserControl { Name = ""GuidedToolPanel"" };

        public GuidedTool()
        {
            IsTest = true;
            TestAutomation.Started += (s, e) => TestAutomation.Finish(TESTSTATUS.Done);
        }

        public UserControl CustomUI { get { return panel; } }
    }

    public class KeptTool : LdtBase
    {
        public KeptTool()
        {
            IsTest = true;
            TestAutomation.Started += (s, e) => TestAutomation.Finish(TESTSTATUS.Done);
            // as a tool's screen does when it is left: its last result is written then
            Automation.Releasing += (s, e) =>
            {
                TestResult.SET_TESTSTATUS = TESTSTATUS.Passed;
                TestResult.NAMEDVALUES.Add(""Arm length"", ""249.9"", ""mm"", true);
                Automation.StoreRunData(true);
            };
        }
    }
}";

        /// <summary>Test helper: a procedure as an add-on lists it (IInstrumentAdapter.GetLDTPlugins).</summary>
        private class Procedure : ILDTPlugin
        {
            /// <summary>
            /// The Id is the class name, so a procedure is known by the class it runs.
            /// </summary>
            public string Id { get { return ClassName; } }
            public string Name { get; set; }
            public string GrayOutReason { get { return null; } }
            public string Description { get { return "Checks the pump for leaks"; } }
            public string ApproximateTime { get { return "1 min"; } }
            /// <summary>
            /// Chooses the runner's UI; the tests pass Avdvanced, Custom or Standard.
            /// </summary>
            public ProcedureUI PluginUI { get; set; }
            public string AssemblyName { get; set; }
            public string ClassName { get; set; }
            public string HelpFilePath { get { return null; } }
            public string HelpId { get { return null; } }
            public ProcedureTraceLevel TraceLevel { get { return ProcedureTraceLevel.Warning; } }
            public object PrivateDataSection { get { return null; } }
            public object TestSpecificSection { get { return null; } }
            public object Testset { get { return null; } }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The test set's in-memory trace listeners (TRACING.InitializeTracing) stay registered
            // after the run; they are taken out so that later tests see the process's own.
            foreach (string name in new[] { "LabDeviceToolkit_CommunicationTraceListener", "LabDeviceToolkit_FrameworkTraceListener", "LabDeviceToolkit_PluginsTraceListener" })
                while (System.Diagnostics.Trace.Listeners[name] != null)
                    System.Diagnostics.Trace.Listeners.Remove(name);
        }

        /// <summary>
        /// The same print details go to every StartTestrun; no test checks their values.
        /// </summary>
        private static LDTPrintDetails PrintDetails()
        {
            return new LDTPrintDetails { UserRealName = "Ann Operator", UserPhoneNumber = "555-0100", UserEmail = "ann@lab.example", SoftwareRevision = "InstrDiag 1.0" };
        }

        /// <summary>
        /// Runs a procedure of Procedures.dll through the bridge as the execution screen does, on
        /// a driver for the stand-in, and releases it as the screen's Back does; hands back what
        /// LRSWritten reported.
        /// </summary>
        private string[] Run(string className, string name, ProcedureUI ui, Action<Form> whenDone)
        {
            // Each run builds into a new folder, so it never loads an assembly built by another
            // run.
            string folder = PlugInBuilder.NewFolder();
            var procedure = new Procedure { AssemblyName = PlugInBuilder.Build(folder, "Procedures.dll", Procedures), ClassName = className, Name = name, PluginUI = ui };
            // Kept in the inherited Driver property, with module identifier LC1 and Timeout=10 in
            // the connection address.
            Driver = new IxteVexDevDrv { Identifier = "LC1", Connection = new AgilentNETLICOPConnector { Address = "Device=" + Address + ";Timeout=10" } };
            var written = new List<string[]>();
            var errors = new List<string>();
            bool started = false, done = false;
            // The answerer exists before any form the run opens. A message box the run raises is
            // then closed and recorded, and it fails the test later instead of blocking the run.
            using (var boxes = new MessageBoxAnswerer())
            using (var host = new Form())
            using (var controller = new LDT2Controller())
            {
                host.Show();
                controller.LDTStart += (s, e) => started = true;
                controller.LDTDone += (s, e) => done = true;
                controller.ErrorOccured += (s, msg) => errors.Add(msg);
                // Each announcement is kept as file name, status, module and procedure name; the
                // checks below expect exactly one.
                controller.LRSWritten += (s, lrs, status, module, result) => written.Add(new[] { lrs, status, module, result });

                // The module UID given here is the one that must appear in the driver's module
                // list and in the announcement.
                controller.StartTestrun("G1311C:DEAAB00001", procedure, new IInstrument[] { Driver }, host, PrintDetails());
                // Waits until LDTDone has fired and the controller also has a result file name,
                // with 60 as WaitFor's limit.
                TestSetRunTests.WaitFor(() => done && controller.LrsFileName != string.Empty, 60);
                // The caller looks at the host while the runner is still in it, before Release
                // takes the runner's control out.
                whenDone(host);
                // Release is when KeptTool writes its result, so the announcement is counted only
                // after this call.
                controller.Release();

                Assert.Empty(errors);
                Assert.Empty(boxes.Texts);
                Assert.True(started);
                // The connection is still open after release, and the module is listed under the
                // UID that was passed in.
                Assert.True(Driver.Connection.Connected);
                Assert.Contains(Driver.Modules, m => m.ModuleUniqueIdentifier == "G1311C:DEAAB00001");
                // Exactly one file is announced, and it is the one the controller names.
                Assert.Equal(controller.LrsFileName, Assert.Single(written)[0]);
                Assert.False(host.Controls.OfType<Agilent.LabDeviceToolkit.UIApplication>().Any());
            }
            return written[0];
        }

        [Fact]
        public void ProcedureRunsOnTheConnectedModuleItsResultFileIsAnnouncedAndTheReviewShowsIt()
        {
            UIThread.Run(() =>
            {
                // The fields after the file name are the status, the module UID and the display
                // name.
                string[] written = Run("LeakTest", "Leak test", ProcedureUI.Avdvanced, host => { });
                Assert.Equal(new[] { "Passed", "G1311C:DEAAB00001", "Leak test" }, written.Skip(1));

                // The file read back holds one test, with the named value the procedure added, and
                // the Avdvanced UI stored as StandardUI2.
                TESTSET stored = TESTSET.DeSerializeTestsetXML(written[0]);
                TEST test = stored.Tests.Single();
                Assert.Equal("Leak rate", test.RESULTS.Last().NAMEDVALUES[0].NAME);
                Assert.Equal(UI_TO_USE.StandardUI2, test.AUTOMATION.UI_TO_USE);

                using (var form = new Form())
                using (var review = new LdtTestReview(stored, test.ID))
                {
                    review.Dock = DockStyle.Fill;
                    form.Controls.Add(review);
                    form.Show();
                    // Lets the review lay out and fill its controls before they are inspected.
                    Application.DoEvents();

                    Assert.Same(test, review.SelectedTest);
                    // The review opens on the last result of the test.
                    Assert.Equal(test.RESULTS.Length - 1, review.SelectedResultIndex);
                    Assert.Contains("Leak test", review.Text);
                    Assert.True(ShellKit.All<UIXMLResultView>(review).Single().Visible);
                    // Collects the text of every cell in every grid of the review, to find the
                    // named value.
                    Assert.Contains("Leak rate", ShellKit.All<DataGridView>(review).SelectMany(g => g.Rows.Cast<DataGridViewRow>()).SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Select(c => Convert.ToString(c.Value)));
                    // The signal tab draws the recorded pressure.
                    ZedGraph.ZedGraphControl graph = ShellKit.All<ZedGraph.ZedGraphControl>(review).Single();
                    Assert.Equal("Pressure", graph.GraphPane.Title.Text);
                    // The only curve must hold the three Y values the procedure recorded, in
                    // order.
                    Assert.Equal(new[] { 400.0, 399.8, 399.7 }, Enumerable.Range(0, 3).Select(i => graph.GraphPane.CurveList.Single()[i].Y));
                }
            });
        }

        [Fact]
        public void ReviewShowsTheCommentOfAResultWithoutValuesWhole()
        {
            UIThread.Run(() =>
            {
                // A result with a status and a comment but no named values.
                var test = new TEST { ID = "_1", NAME = "IRP: sensor calibration", RESULTS = new[] { new RESULT { TESTSTATUS = TESTSTATUS.AbortedbySystem, COMMENT = "The devices could not be found" } } };
                // A fixed client size, so the label's width is measured in a known layout.
                using (var form = new Form { ClientSize = new System.Drawing.Size(1000, 700) })
                using (var review = new LdtTestReview(new TESTSET { Items = new object[] { test } }, test.ID))
                {
                    review.Dock = DockStyle.Fill;
                    form.Controls.Add(review);
                    form.Show();
                    Application.DoEvents();

                    Label comment = ShellKit.All<Label>(review).Single(l => l.Text == test.RESULTS[0].COMMENT);
                    // The comment label must be visible and at least as wide as its text needs, so
                    // none of it is cut off; its bounds are the failure message.
                    Assert.True(comment.Visible && comment.Width >= comment.PreferredWidth, comment.Bounds.ToString());
                }
            });
        }

        [Fact]
        public void CustomUIProcedureShowsItsOwnControlInTheHost()
        {
            UIThread.Run(() =>
            {
                // Checked while the runner is in the host: the procedure's own panel, found by
                // name, must be among the host's controls.
                string[] written = Run("GuidedTool", "Guided tool", ProcedureUI.Custom,
                    host => Assert.Contains(ShellKit.All<Control>(host), c => c.Name == "GuidedToolPanel"));
                Assert.Equal(new[] { "Done", "G1311C:DEAAB00001", "Guided tool" }, written.Skip(1));
                // With the Custom UI, the stored automation records CustomUI.
                Assert.Equal(UI_TO_USE.CustomUI, TESTSET.DeSerializeTestsetXML(written[0]).Tests.Single().AUTOMATION.UI_TO_USE);
            });
        }

        [Fact]
        public void TheResultAToolWritesWhenItIsLeftIsTheOneAnnounced()
        {
            UIThread.Run(() =>
            {
                string[] written = Run("KeptTool", "Kept tool", ProcedureUI.Avdvanced, host => { });
                // KeptTool finished as Done, yet the announced status is Passed and the file holds
                // 249.9. So the result written on release is the one announced.
                Assert.Equal(new[] { "Passed", "G1311C:DEAAB00001", "Kept tool" }, written.Skip(1));
                Assert.Equal("249.9", TESTSET.DeSerializeTestsetXML(written[0]).Tests.Single().RESULTS.Last().NAMEDVALUES[0].NAMEDVALUE_VALUE);
            });
        }

        [Fact]
        public void AMissingDriverEndsTheRunWithAnErrorBeforeTheRunnerIsShown()
        {
            UIThread.Run(() =>
            {
                var errors = new List<string>();
                int done = 0;
                using (var host = new Form())
                using (var controller = new LDT2Controller())
                {
                    controller.LDTDone += (s, e) => done++;
                    controller.ErrorOccured += (s, msg) => errors.Add(msg);
                    // No assembly is built for this test; the run is expected to stop before the
                    // procedure is needed.
                    var procedure = new Procedure { AssemblyName = "Procedures.dll", ClassName = "LeakTest", Name = "Leak test", PluginUI = ProcedureUI.Standard };

                    // An empty driver list ends the run before StartTestrun returns: LDTDone has
                    // fired once, no test set exists, and no error is raised, since the only error
                    // comes from the next call.
                    controller.StartTestrun("G1311C:DEAAB00001", procedure, new IInstrument[0], host, PrintDetails());
                    Assert.Equal(1, done);
                    Assert.Null(controller.Testset);

                    // A list holding a null driver also ends at once, with one error naming the
                    // null entry. The host stays empty, yet a test set now exists with the module
                    // UID filled in.
                    controller.StartTestrun("G1311C:DEAAB00001", procedure, new IInstrument[] { null }, host, PrintDetails());
                    Assert.Equal(2, done);
                    Assert.Contains("driverList[0] is null", Assert.Single(errors));
                    Assert.Empty(host.Controls);
                    Assert.Equal("G1311C:DEAAB00001", controller.Testset.Tests[0].TEST_SPECIFIC.GENERAL.MODULE_UID);
                }
            });
        }
    }
}
