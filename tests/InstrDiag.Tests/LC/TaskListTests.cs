/*
 * Runs task-list tool screens from compiled plug-ins inside the test-set application.
 * RunToolScreen builds the library and writes a test set asking for the CustomUI. It then
 * initialises a UIApplication inside UIThread.Run, selects the tree node tagged 1, and waits until
 * the screen's status box has a module before passing the screen to the test's action. The tests
 * press the Start button and read step states, partly through private fields reached by
 * reflection. The last test checks that a tool with no module under test locks the pump as one of
 * the other modules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.TaskList;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.LicopIO;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.LC
{
    /// <summary>A task-list tool screen (020) of an LC tool plug-in, run by the test-set engine against the LC module stand-in.</summary>
    public class TaskListTests : StandInTest
    {
        /// <summary>
        /// The pump's type:serial identifier, written into MODULE_UID and compared with the status
        /// box's module.
        /// </summary>
        private const string Pump = "G1311C:DEAAB00001";

        /// <summary>
        /// Sample plug-in with four tools. Three of them map module type name 1311 to a task-list
        /// UI, and AllModulesTool maps an empty name to a UI without steps. InitTool's step sends
        /// INIT and passes only if the reply carries LCEventData. WaitTool's step passes on the
        /// awaited event and fails at the timeout of 500. ResetTool registers the LITR counter and
        /// runs PerformResetEMFCounters. Each UI rebuilds its steps on UIInitialized and clears the
        /// list first, so repeated calls do not add duplicates.
        /// </summary>
        private const string Tools = @"
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.TaskList;
namespace TaskSample
{
    public class InitTool : LCToolBase
    {
        public InitTool()
        {
            MapModuleTypeNamesToUserControl(""1311"", typeof(InitToolUI));
        }
    }

    public class InitToolUI : TaskListUI
    {
        public InitToolUI()
        {
            UIInitialized += (s, e) => InitializeProcedureSteps();
        }

        protected override void InitializeProcedureSteps()
        {
            procedureSteps.Clear();
            procedureSteps.AddStep(""Initialize the pump"", ""The pump initializes."", (s, e) => ExecuteAsynchronous(() =>
            {
                LCReplyData reply = SendCommand(""INIT"", 10000, ""600"");
                FinalizeProcedureStep(e.StepData, reply.AdditionalLabDeviceData is LCEventData);
            }));
            base.InitializeProcedureSteps();
        }
    }

    public class WaitTool : LCToolBase
    {
        public WaitTool()
        {
            MapModuleTypeNamesToUserControl(""1311"", typeof(WaitToolUI));
        }
    }

    public class WaitToolUI : TaskListUI
    {
        public WaitToolUI()
        {
            UIInitialized += (s, e) => InitializeProcedureSteps();
        }

        protected override void InitializeProcedureSteps()
        {
            procedureSteps.Clear();
            procedureSteps.AddStep(""Wait for the pump"", ""The pump never sends the event."", (s, e) =>
                WaitForDeviceEvent(9999, null, 500, (o, a) => FinalizeProcedureStep(e.StepData, true), (o, a) => FinalizeProcedureStep(e.StepData, false)));
            base.InitializeProcedureSteps();
        }
    }

    public class ResetTool : LCToolBase
    {
        public ResetTool()
        {
            MapModuleTypeNamesToUserControl(""1311"", typeof(ResetToolUI));
        }
    }

    public class ResetToolUI : TaskListUI
    {
        public ResetToolUI()
        {
            UIInitialized += (s, e) => InitializeProcedureSteps();
        }

        protected override void InitializeProcedureSteps()
        {
            procedureSteps.Clear();
            AddEmfCounterForReset(ModuleUnderTest, ""LITR"");
            procedureSteps.AddStep(""Reset the counters"", ""The pump's counters are reset."", PerformResetEMFCounters);
            base.InitializeProcedureSteps();
        }
    }

    public class AllModulesTool : LCToolBase
    {
        public AllModulesTool()
        {
            MapModuleTypeNamesToUserControl("""", typeof(AllModulesUI));
        }
    }

    public class AllModulesUI : LCCustomUIBase
    {
    }
}";

        /// <summary>
        /// Connected in the constructor; RunToolScreen registers it with the LabDeviceMgr, and one
        /// test disconnects it directly.
        /// </summary>
        private readonly IxteVexDevDrv driver;

        public TaskListTests()
        {
            driver = Connect(new AgilentNETLICOPConnector { Address = Address });
        }

        [Fact]
        public void ToolScreenShowsTheModuleAndRunsItsStepAgainstTheModule()
        {
            RunToolScreen("InitTool", screen =>
            {
                // The status box must show the module named in MODULE_UID.
                Assert.Equal(Pump, ControlScreenTests.Find<LCStatusBox>(screen).Single().Module.ModuleUniqueIdentifier);

                // Start runs the step: INIT, then the module's event 600 marks it done.
                Button start = ControlScreenTests.Find<Button>(screen).Single(b => b.Name == "startButton");
                Assert.True(start.Enabled);
                start.PerformClick();
                // Steps returns the live step list, so the condition polled by WaitFor sees the
                // state changes made by the step that runs through ExecuteAsynchronous.
                var steps = Steps(screen);
                // Stops waiting on either end state, so a failed step ends the wait early and the
                // next assertion reports it.
                TestSetRunTests.WaitFor(() => steps[0].State == ProcedureView.ViewState.OK || steps[0].State == ProcedureView.ViewState.Error, 30);
                Assert.Equal(ProcedureView.ViewState.OK, steps[0].State);
            });
        }

        [Fact]
        public void AStepWaitingForAnEventThatNeverComesEndsInErrorAtItsTimeout()
        {
            RunToolScreen("WaitTool", screen =>
            {
                // The step waits 0.5 s for an event the pump never sends; its timeout ends it.
                ControlScreenTests.Find<Button>(screen).Single(b => b.Name == "startButton").PerformClick();
                var steps = Steps(screen);
                // Only Error satisfies this condition; the step's timeout is what is expected to
                // produce it.
                TestSetRunTests.WaitFor(() => steps[0].State == ProcedureView.ViewState.Error, 10);
            });
        }

        [Fact]
        public void ScreenCanCloseAgainAfterAnEarlyMaintenanceResetThatTheLostConnectionBroke()
        {
            RunToolScreen("ResetTool", screen =>
            {
                // The connection is gone when the reset reads the counters; the reset throws.
                driver.Connection.Disconnect();
                // Record.Exception captures the exception that PerformClick lets through, which
                // must be an InstrumentInvalidException.
                Assert.IsType<InstrumentInvalidException>(Record.Exception(() => ControlScreenTests.Find<Button>(screen).Single(b => b.Name == "startButton").PerformClick()));
                // The private canClose field, read by reflection, must still be true after the
                // failed reset, so the screen can be closed.
                Assert.True((bool)typeof(TaskListUI).GetField("canClose", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen));
            });
        }

        /// <summary>
        /// Reads TaskListUI's private procedureSteps field; the returned object is the same list
        /// the screen updates.
        /// </summary>
        static TaskListProcedureSteps Steps(TaskListUI screen) =>
            (TaskListProcedureSteps)typeof(TaskListUI).GetField("procedureSteps", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);

        // Opens the tool of the sample plug-in for the pump, selects it as the operator does and
        // hands its screen over once the screen shows the module.
        void RunToolScreen(string toolClass, Action<TaskListUI> act)
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "TaskSample.dll", Tools);
            string xmlFile = Path.Combine(folder, "Tools.xml");
            File.WriteAllText(xmlFile, LCTestRunTests.TestSetXml(lib, toolClass, folder, "<MODULE_UID>" + Pump + "</MODULE_UID><SUPPORTED_MODULES>G1311</SUPPORTED_MODULES>")
                .Replace("</LIB>", "</LIB><AUTOMATION><UI_TO_USE>CustomUI</UI_TO_USE></AUTOMATION>"));

            // Same instrument and device-manager setup as LCTestRunTests.Run, with the plug-in
            // folder as the manager's folder.
            Globals.gAppConf = new AppConfiguration();
            INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = driver.Connection.Address };
            LabDeviceMgr devices = new LabDeviceMgr(folder);
            devices.AddLabDevice(driver, new[] { lc });
            // All form work, the action included, happens inside the delegate given to
            // UIThread.Run.
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (var app = new UIApplication { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(app);
                    form.Show();
                    bool initDone = false;
                    app.InitDone += (s, e) => initDone = true;
                    app.InitApplication(TESTSET.DeSerializeTestsetXML(xmlFile), new[] { lc }, new object[] { devices });
                    TestSetRunTests.WaitFor(() => initDone, 30);

                    TreeView tree = ControlScreenTests.Find<TreeView>(app).First();
                    // Nodes flattens the whole tree, and the first node whose Tag is the int 1 is
                    // selected, which is what opens the tool's screen.
                    tree.SelectedNode = Nodes(tree.Nodes).First(n => n.Tag is int && (int)n.Tag == 1);
                    TestSetRunTests.WaitFor(() => ControlScreenTests.Find<TaskListUI>(app).Any(), 30);
                    TaskListUI screen = ControlScreenTests.Find<TaskListUI>(app).Single();
                    // The screen shows up after selection but gets its module later, so the action
                    // waits for both.
                    TestSetRunTests.WaitFor(() => ControlScreenTests.Find<LCStatusBox>(screen).Single().Module != null, 30);
                    act(screen);
                    app.ExitApplication();
                }
            });
        }

        [Fact]
        public void ToolWithoutModuleUnderTestOpensAndLocksTheOtherModules()
        {
            string folder = PlugInBuilder.NewFolder();
            string lib = PlugInBuilder.Build(folder, "TaskSample.dll", Tools);
            string xmlFile = Path.Combine(folder, "Tools.xml");
            // No MODULE_UID is given; the only lock requested is bitmask 1 on OTHER_MODULES.
            File.WriteAllText(xmlFile, LCTestRunTests.TestSetXml(lib, "AllModulesTool", folder, @"<REQUIRED_LOCKS><MODULE_LOCK MODULE_MASK=""OTHER_MODULES"" BITMASK=""1"" /></REQUIRED_LOCKS>")
                .Replace("</LIB>", "</LIB><AUTOMATION><UI_TO_USE>CustomUI</UI_TO_USE></AUTOMATION>"));

            Globals.gAppConf = new AppConfiguration();
            INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = driver.Connection.Address };
            LabDeviceMgr devices = new LabDeviceMgr(folder);
            devices.AddLabDevice(driver, new[] { lc });
            UIThread.Run(() =>
            {
                using (var form = new Form())
                using (var app = new UIApplication { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(app);
                    form.Show();
                    bool initDone = false;
                    app.InitDone += (s, e) => initDone = true;
                    app.InitApplication(TESTSET.DeSerializeTestsetXML(xmlFile), new[] { lc }, new object[] { devices });
                    TestSetRunTests.WaitFor(() => initDone, 30);

                    // A tool for the whole instrument has no module under test: every module is
                    // another module and gets the lock.
                    TreeView tree = ControlScreenTests.Find<TreeView>(app).First();
                    tree.SelectedNode = Nodes(tree.Nodes).First(n => n.Tag is int && (int)n.Tag == 1);
                    TestSetRunTests.WaitFor(() => ControlScreenTests.Find<LCCustomUIBase>(app).Any(c => c.GetType().Name == "AllModulesUI"), 30);
                    // Occupied equals the requested BITMASK of 1, so the pump was locked as one of
                    // the other modules.
                    Assert.Equal(1, StandIn.Module<PumpModule>().Occupied);
                    app.ExitApplication();
                }
            });
        }

        /// <summary>
        /// Depth-first, pre-order walk: each node is yielded before its children, recursively, so
        /// First finds the earliest match in tree order.
        /// </summary>
        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode inner in Nodes(node.Nodes))
                    yield return inner;
            }
        }
    }
}
