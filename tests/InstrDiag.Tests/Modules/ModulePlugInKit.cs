using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using InstrDiag.Tests.TestSet;
using LicopModuleStandIn;
using Xunit;

namespace InstrDiag.Tests.Modules
{
    /// <summary>
    /// Runs a module plug-in's test from its shipped test set through the test-set engine against
    /// the LC module stand-in (with the modules a test class adds); every dialog that opens is
    /// noted and answered OK, unless Answers names another answer for a text the noted dialog
    /// holds (its type name, a label's, check box's or text box's text); OperatorAction first does
    /// what the dialog asks.
    /// </summary>
    public abstract class ModulePlugInKit : IDisposable
    {
        protected static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        protected readonly StandInServer StandIn = new StandInServer(IPAddress.Loopback, 0, 0);
        protected readonly List<string> Dialogs = new List<string>();
        protected readonly Dictionary<string, DialogResult> Answers = new Dictionary<string, DialogResult>();
        /// <summary>The text typed into the text boxes of a dialog before it is answered, by a text the noted dialog holds.</summary>
        protected readonly Dictionary<string, string> Inputs = new Dictionary<string, string>();
        /// <summary>What the operator does when a dialog shows, given its note, before it is answered (unless the program closed it first).</summary>
        protected Action<string> OperatorAction;
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private IxteVexDevDrv driver;

        protected IxteVexDevDrv Driver
        {
            get
            {
                if (driver == null)
                {
                    StandIn.Start();
                    driver = new IxteVexDevDrv { Connection = new AgilentNETLICOPConnector { Address = "127.0.0.1:" + StandIn.Port } };
                    Assert.True(driver.Connection.Connect());
                }
                return driver;
            }
        }

        public virtual void Dispose()
        {
            driver?.Connection.Disconnect();
            StandIn.Dispose();
        }

        /// <summary>The shipped test set with only the test of this ID, run on the module, its library from the test folder.</summary>
        protected static TESTSET TestSetOf(string file, string testId, string moduleUid)
        {
            return TestSetOf(file, moduleUid, new[] { testId });
        }

        /// <summary>The shipped test set with the tests of these IDs (as _1, _2, ... in the file's order), run on the module, values changed as given (name, value, ...).</summary>
        protected static TESTSET TestSetOf(string file, string moduleUid, string[] testIds, params string[] values)
        {
            string folder = PlugInBuilder.NewFolder();
            XElement[] tests = XDocument.Load(Path.Combine(Bin, file)).Descendants("TEST").Where(t => testIds.Contains((string)t.Attribute("ID"))).ToArray();
            for (int i = 0; i < tests.Length; i++)
            {
                tests[i].SetAttributeValue("ID", "_" + (i + 1));
                XElement lib = tests[i].Element("LIB").Element("LIBNAME");
                lib.Value = Path.Combine(Bin, lib.Value);
                tests[i].Element("TEST_SPECIFIC").Element("GENERAL").AddFirst(new XElement("MODULE_UID", moduleUid));
                for (int v = 0; v + 1 < values.Length; v += 2)
                    foreach (XElement value in tests[i].Descendants("VALUE").Where(e => (string)e.Element("NAME") == values[v]))
                        value.Element("VALUEVAL").Value = values[v + 1];
            }
            XElement testSet = new XElement("TESTSET", new XAttribute("NAME", "Plug-in"),
                new XElement("RESULT_LOG_CONFIGURATION",
                    new XElement("RESULT_LOG_PATH", folder),
                    new XElement("RESULT_LOG_FILENAME", new XElement("FIXEDSTRING", "Run")),
                    new XElement("RESULT_LOG_EXTENSION", "lrs"),
                    new XElement("RESULT_LOG_SAVEMODE", "RESULT_SAVEMODE_RUN")),
                tests);
            string xmlFile = Path.Combine(folder, "TestSet.xml");
            testSet.Save(xmlFile);
            return TESTSET.DeSerializeTestsetXML(xmlFile);
        }

        /// <summary>
        /// Runs the test set's tests in order (whileShown sees the window while they run; a tool is
        /// only selected, as by the operator, until its screen shows, and whileShown then sees it)
        /// and returns the last test's last result. A tool of another number than 1 in a fuller
        /// test set is selected by toolNumber.
        /// </summary>
        protected RESULT Run(TESTSET testSet, int seconds = 60, string toolScreen = null, Action<Form> whileShown = null, int toolNumber = 1)
        {
            string folder = testSet.RESULT_LOG_CONFIGURATION.RESULT_LOG_PATH;
            Globals.gAppConf = new AppConfiguration();
            INSTRUMENT lc = new INSTRUMENT { INSTRUMENT_NAME = "LC", INSTRUMENT_TYPE = "IxteVex", INSTRUMENT_PROTOCOL = "NETLICOP", CONNECTION_STRING = Driver.Connection.Address };
            LabDeviceMgr devices = new LabDeviceMgr(folder);
            devices.AddLabDevice(Driver, new[] { lc });
            using (var form = new Form())
            using (var app = new UIApplication { Dock = DockStyle.Fill })
            {
                bool answering = true;
                var answer = new System.Threading.Thread(() => { while (answering) { AnswerDialogs(form); System.Threading.Thread.Sleep(100); } }) { IsBackground = true };
                // Windows left open by earlier tests are not this run's dialogs.
                foreach (Form open in Application.OpenForms)
                    answered.Add(open);
                answer.Start();
                form.Controls.Add(app);
                form.Show();
                // The program's one window thread runs every post (BackgroundWorker, AsyncOperation,
                // the dialogs they open); Mono posts to the control of the process's first window
                // thread: for this run, that is the run's own window.
                System.Reflection.FieldInfo postsTo = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                object postLoop = postsTo.GetValue(null);
                postsTo.SetValue(null, form);
                bool initDone = false, initFailed = false, runDone = false;
                app.InitDone += (s, e) => initDone = true;
                app.InitFailed += (s, e) => initFailed = true;
                app.TestRunDone += (s, e) => runDone = true;
                app.LogOccured += (s, e) => { lock (Dialogs) Dialogs.Add("Log|" + e.Exception); };
                try
                {
                    app.InitApplication(testSet, new[] { lc }, new object[] { devices });
                    try { TestSetRunTests.WaitFor(() => initDone || initFailed, 30); }
                    catch (TimeoutException) { throw new TimeoutException("the test set host did not start; dialogs: " + string.Join(" / ", Dialogs) + "; threads: " + ThreadDump()); }
                    if (initFailed)
                        throw new InvalidOperationException("the test set did not start; " + string.Join(" / ", Dialogs));
                    if (toolScreen == null)
                    {
                        app.StartTestRun(Enumerable.Range(1, testSet.Tests.Length).ToList());
                        whileShown?.Invoke(form);
                        TestSetRunTests.WaitFor(() => runDone, seconds);
                    }
                    else
                    {
                        // The test-set tree (a tool screen may hold trees of its own).
                        TreeView tree = AllControls(form).OfType<TreeView>().FirstOrDefault(t => AllNodes(t.Nodes).Any(n => n.Tag is int));
                        TreeNode node = tree == null ? null : AllNodes(tree.Nodes).FirstOrDefault(n => n.Tag is int && (int)n.Tag == toolNumber);
                        if (node == null)
                            throw new InvalidOperationException("the test set lists no test; dialogs: " + string.Join(" / ", Dialogs) + "; nodes: " + (tree == null ? "no tree" : string.Join(",", AllNodes(tree.Nodes).Select(n => n.Text + "=" + n.Tag))));
                        tree.SelectedNode = null;
                        tree.SelectedNode = node;
                        try { TestSetRunTests.WaitFor(() => AllControls(form).Any(c => c.GetType().Name == toolScreen), 30); }
                        catch (TimeoutException) { throw new TimeoutException(toolScreen + " did not show; dialogs: " + string.Join(" / ", Dialogs)); }
                        whileShown?.Invoke(form);
                    }
                }
                finally
                {
                    // A run that did not end is stopped, so that no test of it runs on into the next one.
                    if (initDone && toolScreen == null && !runDone)
                    {
                        app.StopTestRun();
                        try { TestSetRunTests.WaitFor(() => runDone, 30); } catch (TimeoutException) { }
                    }
                    answering = false;
                    app.ExitApplication();
                    postsTo.SetValue(null, postLoop);
                }
            }
            return testSet.Tests.Last().RESULTS?.Last();
        }

        [System.Runtime.InteropServices.DllImport("libc")] private static extern int open(string path, int flags, int mode);
        [System.Runtime.InteropServices.DllImport("libc")] private static extern int dup(int fd);
        [System.Runtime.InteropServices.DllImport("libc")] private static extern int dup2(int fd, int fd2);
        [System.Runtime.InteropServices.DllImport("libc")] private static extern int close(int fd);
        [System.Runtime.InteropServices.DllImport("libc")] private static extern int getpid();
        [System.Runtime.InteropServices.DllImport("libc")] private static extern int kill(int pid, int signal);

        /// <summary>
        /// The project's frames of every thread, from Mono's thread dump (SIGQUIT, written to
        /// standard output, which is led into a file meanwhile), to tell where a start stands.
        /// </summary>
        private static string ThreadDump()
        {
            string file = Path.Combine(PlugInBuilder.NewFolder(), "threads.txt");
            int fd = open(file, 0x241, 420), saved = dup(1);
            dup2(fd, 1);
            kill(getpid(), 3);
            System.Threading.Thread.Sleep(2000);
            dup2(saved, 1);
            close(fd);
            close(saved);
            return string.Join(" | ", File.ReadAllText(file).Split(new[] { "\n\"" }, StringSplitOptions.None)
                .Select(t => t.Split('\n'))
                .Where(t => t.Any(f => f.Contains(" Agilent.") || f.Contains(" InstrDiag.") || f.Contains(" LicopModuleStandIn.")))
                .Select(t => t[0] + ": " + string.Join(" < ", t.Skip(1).Select(f => f.Trim()).Where(f => f.StartsWith("at ") && !f.StartsWith("at <unknown>")).Take(12).Select(f => f.Substring(3).Split(new[] { " [0x", " <0x" }, StringSplitOptions.None)[0]))));
        }

        protected void AnswerDialogs(Form main)
        {
            Form[] open;
            try { open = Application.OpenForms.Cast<Form>().ToArray(); } catch (InvalidOperationException) { return; }
            foreach (Form dialog in open.Where(f => f != main && f.Visible && f.IsHandleCreated && !answered.Contains(f)))
            {
                answered.Add(dialog);
                // A message box draws its text; it is kept in a field of Mono's message box form. The
                // dialog's own thread reads its controls: a text box it lays out meanwhile fails to read.
                object boxText = dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(dialog);
                string note;
                try { note = (string)dialog.Invoke(new Func<string>(() => dialog.GetType().Name + "|" + dialog.Text + "|" + boxText + "|" + string.Join("|", AllControls(dialog).Where(c => c is Label || c is CheckBox || c is TextBox).Select(l => l.Text)))); }
                catch (InvalidOperationException) { continue; }
                lock (Dialogs)
                    Dialogs.Add(note);
                DialogResult answer = Answers.Where(a => note.Contains(a.Key)).Select(a => a.Value).DefaultIfEmpty(DialogResult.OK).First();
                string input = Inputs.Where(i => note.Contains(i.Key)).Select(i => i.Value).FirstOrDefault();
                OperatorAction?.Invoke(note);
                try
                {
                    dialog.BeginInvoke(new MethodInvoker(() =>
                    {
                        if (dialog.IsDisposed)
                            return;
                        if (input != null)
                            foreach (TextBox box in AllControls(dialog).OfType<TextBox>())
                                box.Text = input;
                        dialog.DialogResult = answer;
                        dialog.Close();
                    }));
                }
                catch (InvalidOperationException) { }
            }
        }

        protected static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                    yield return child;
            }
        }

        protected static Control FindByTypeName(Control parent, string typeName)
        {
            return AllControls(parent).First(c => c.GetType().Name == typeName);
        }

        protected static string Value(RESULT result, string name)
        {
            return result.NAMEDVALUES.Single(v => v.NAME == name).NAMEDVALUE_VALUE;
        }
    }
}
