/*
 * Drives the program's real main window inside the test process. Open creates the add-on list
 * singleton by reflection, registers a fake instrument add-on, builds and shows the main form,
 * starts a watchdog timer and hooks Application.ThreadException. Close undoes all of this and
 * turns any recorded event exceptions or watchdog-closed windows into test failures, so every
 * successful Open needs a matching Close. In between, Pump, Click, ClickAt, Navigate, WithDialog
 * and WithFileDialog run the message loop by hand, so a modal loop started by the code under test
 * can be answered from the same thread. The nested types are in-memory fakes of the program's
 * plug-in interfaces.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Agilent.InstrDiag;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UI;

namespace InstrDiag.Tests.Shell
{
    /// <summary>
    /// Test helper: opens the main window as the program does and drives its controls; an
    /// instrument add-on of the type "ShellLC" whose adapter connects at once, holds one module
    /// and offers one test procedure.
    /// </summary>
    internal static class ShellKit
    {
        /// <summary>
        /// The instrument type name the fake add-on registers under. RegisterAddon uses it to skip
        /// a second registration, and MatchesAddon accepts only this exact string.
        /// </summary>
        public const string AddonName = "ShellLC";

        /// <summary>
        /// The add-on list as the program keeps it; the test host has no Addons folder beside
        /// it to scan, so the list starts empty.
        /// </summary>
        public static Agilent.InstrDiag.Controller.PluginController Plugins()
        {
            // Reads the private static singleton field directly. If it is still null, an instance
            // is made through the non-public constructor (the true argument of
            // Activator.CreateInstance), so later calls return that same object.
            FieldInfo instance = typeof(Agilent.InstrDiag.Controller.PluginController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
            if (instance.GetValue(null) == null)
                instance.SetValue(null, Activator.CreateInstance(typeof(Agilent.InstrDiag.Controller.PluginController), true));
            return (Agilent.InstrDiag.Controller.PluginController)instance.GetValue(null);
        }

        /// <summary>
        /// Closes the window and whatever it left open.
        /// </summary>
        public static void Close(Form form)
        {
            // Stopped first, so the watchdog cannot close more windows or add to stuckWindows
            // while the teardown below runs.
            watchdog?.Dispose();
            watchdog = null;
            // Every other open form, such as a leftover overlay or dialog, is disposed. ToList
            // copies the list first because disposing a form changes Application.OpenForms while
            // it is being enumerated.
            foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                open.Dispose();
            // A procedure still running keeps the window open with a message; the test answers it.
            using (new InstrDiag.Tests.Core.MessageBoxAnswerer())
                form.Close();
            form.Dispose();
            // Unhooked before the checks, so a failure thrown below does not leave the handler
            // attached for the next test.
            Application.ThreadException -= RecordThreadException;
            // Event exceptions are reported before stuck windows, and only the first exception
            // becomes the inner exception. Both lists are emptied before throwing because they are
            // static and would otherwise fail the next test.
            if (threadExceptions.Count > 0)
            {
                Exception first = threadExceptions[0];
                threadExceptions.Clear();
                stuckWindows.Clear();
                throw new InvalidOperationException("The window raised an exception in an event", first);
            }
            if (stuckWindows.Count > 0)
            {
                // The text of each window the watchdog closed, joined with " | ".
                string stuck = string.Join(" | ", stuckWindows);
                stuckWindows.Clear();
                throw new InvalidOperationException("A modal window stayed open: " + stuck);
            }
        }

        /// <summary>
        /// Exceptions collected by RecordThreadException between Open and Close; static, so it is
        /// shared by every test in the process.
        /// </summary>
        private static readonly List<Exception> threadExceptions = new List<Exception>();

        /// <summary>
        /// An exception in an event handler of the window; without a handler Mono's message
        /// loop would end the application and close every window.
        /// </summary>
        private static void RecordThreadException(object sender, ThreadExceptionEventArgs e)
        {
            threadExceptions.Add(e.Exception);
        }

        /// <summary>
        /// The 500 ms timer created by StartWatchdog and disposed by Close; null before the first
        /// Open and after each Close.
        /// </summary>
        private static System.Windows.Forms.Timer watchdog;
        /// <summary>
        /// Texts of modal windows the watchdog had to close, which Close reports and clears.
        /// </summary>
        private static readonly List<string> stuckWindows = new List<string>();

        /// <summary>
        /// Closes a modal window that nobody answers within 15 seconds, so that a test fails
        /// instead of waiting for ever; Close reports it.
        /// </summary>
        private static void StartWatchdog()
        {
            // Holds the time each visible modal form was first seen. The lambda captures it, and
            // entries are never removed. A form first seen at t = 0 s is closed on the first tick
            // after t = 15 s, around 15.5 s with this interval.
            var seen = new Dictionary<Form, DateTime>();
            // A Windows Forms timer ticks on the UI thread only while messages are processed. That
            // happens inside a modal dialog's own loop or Pump's DoEvents, which is how it reaches
            // a dialog that blocks the test.
            watchdog = new System.Windows.Forms.Timer { Interval = 500 };
            watchdog.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    DateTime since;
                    if (!seen.TryGetValue(open, out since))
                        seen[open] = DateTime.Now;
                    else if (DateTime.Now - since > TimeSpan.FromSeconds(15))
                    {
                        // The text is captured before closing, so Close can fail the test with
                        // what the window said.
                        stuckWindows.Add(AllText(open));
                        open.Close();
                    }
                }
            };
            watchdog.Start();
        }

        public static DaidalosMainForm Open(bool askConsent = false)
        {
            // Makes sure the add-on list singleton exists before the main window is built.
            Plugins();
            // Stores the named setting with the askConsent value. The consent test passes true and
            // then waits for the consent overlay.
            UserSettings.GetInstance(null).Set("IsHermesAllowed", askConsent);
            RegisterAddon();
            // Empty command line. The second argument becomes the window title, and
            // ProgramStartsShowsItsVersionNavigatesAndCloses checks the version part in the
            // settings.
            DaidalosMainForm form = new DaidalosMainForm(new string[0], "Lab Advisor 7.8.9", 0);
            // If the form says through CloseApp that it will not run, this throws before the
            // watchdog and the exception hook are set up, so no Close is needed.
            Assert(!form.CloseApp, "the main window could not start");
            StartWatchdog();
            // Removing before adding keeps exactly one subscription, even if an earlier test never
            // reached Close.
            Application.ThreadException -= RecordThreadException;
            Application.ThreadException += RecordThreadException;
            form.Show();
            // Open returns only once the UcLaaG start screen is current; otherwise it throws
            // TimeoutException after 10 seconds.
            Pump(() => form.CurrentScreen is UcLaaG);
            return form;
        }

        /// <summary>
        /// Runs the message loop on the calling thread until done returns true, checking before
        /// each 10 ms wait. The final DoEvents handles messages posted by the step that made the
        /// condition true. An already true condition returns after that one DoEvents.
        /// </summary>
        public static void Pump(Func<bool> done, int timeoutMs = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!done())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("The window did not get there in time");
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Walks depth-first, each parent before its children, over every control below root (root
        /// itself is not included). A control that is a T is still searched for further T's inside
        /// it.
        /// </summary>
        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T inner in All<T>(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// Searches all descendants by Name. Single throws if no control or more than one has that
        /// name, and the cast throws if the control is not a T.
        /// </summary>
        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Reads a private instance field declared on owner's runtime type. A private field
        /// declared only on a base class is not found, and the call then fails with
        /// NullReferenceException.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// A click as the user makes it, also on controls that have no PerformClick.
        /// </summary>
        public static void Click(Control control)
        {
            // Calls the protected OnClick by reflection, so Click handlers run even on labels or
            // panels. No mouse messages are sent, so MouseDown and MouseUp handlers do not run.
            // DoEvents then handles whatever the handlers posted.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// A left mouse click at the point (in the control) as the window system hands it to the control.
        /// </summary>
        public static void ClickAt(Control control, Point point)
        {
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            // Packs the point as lParam: y in the high 16 bits, x in the low 16 bits. For example,
            // (30, 5) gives 5 << 16 | 30 = 327710.
            IntPtr position = (IntPtr)((point.Y << 16) | point.X);
            // Reading control.Handle creates the handle if needed. Calling WndProc directly hands
            // the messages to the control's own handling without the window system's queue. The
            // wParam of 1 marks the left button as held.
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x0201, (IntPtr)1, position) }); // WM_LBUTTONDOWN
            wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x0202, IntPtr.Zero, position) }); // WM_LBUTTONUP
            Application.DoEvents();
        }

        public static void Navigate(DaidalosMainForm form, Type screen)
        {
            // Clicks the first navigation link for the wanted screen; First throws if there is
            // none. It then waits until the current screen has exactly that type, so a subclass
            // does not count.
            Click(All<NavLink>(form).First(l => l.ScreenType == screen));
            Pump(() => form.CurrentScreen != null && form.CurrentScreen.GetType() == screen);
        }

        /// <summary>
        /// Runs the action (which opens a modal dialog) and hands the dialog to the handler once
        /// it shows. A modal window still open five seconds after that (or a message box instead
        /// of the dialog) is closed, and its text fails the test.
        /// </summary>
        public static void WithDialog<T>(Action open, Action<T> handle) where T : Form
        {
            // Forms already open before the action; only forms opened later are treated as left
            // over.
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var stuck = new List<string>();
            bool handled = false;
            // Until the dialog shows, the deadline is 10 seconds from the start. After the handler
            // runs, it moves to 5 seconds from then. Before the deadline, ticks only look for the
            // dialog.
            DateTime deadline = DateTime.Now.AddSeconds(10);
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The tick runs inside the dialog's modal loop, which lets it see and drive the
                // dialog while open() is still blocked. The handled flag makes the handler run
                // only once.
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (!handled && dialog != null)
                {
                    handled = true;
                    deadline = DateTime.Now.AddSeconds(5);
                    handle(dialog);
                    return;
                }
                if (DateTime.Now < deadline)
                    return;
                // After the deadline, every visible form opened since the start is closed on each
                // tick. This includes the dialog itself if the handler left it open, or a message
                // box shown in its place.
                foreach (Form left in Application.OpenForms.Cast<Form>().Where(f => !known.Contains(f) && f.Visible).ToList())
                {
                    stuck.Add(AllText(left));
                    left.Close();
                }
            };
            timer.Start();
            try
            {
                open();
            }
            finally
            {
                // Disposing stops the timer so it cannot act on later windows. Stuck windows are
                // reported only after open() has returned.
                timer.Dispose();
            }
            if (stuck.Count > 0)
                throw new InvalidOperationException("A window stayed open: " + string.Join(" | ", stuck));
        }

        /// <summary>
        /// Runs the action (which asks for a file with Mono's open or save dialog) and answers
        /// the dialog with the path.
        /// </summary>
        public static void WithFileDialog(Action open, string path)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Mono's file dialogs are forms of a type named DialogForm, found by that name.
                // The timer stops first so the dialog is answered once. The editable combo box
                // gets the path, and the Save or Open button is clicked, compared without the
                // mnemonic ampersand. Each Single throws unless exactly one control matches.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (dialog == null)
                    return;
                timer.Stop();
                dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                dialog.Controls.OfType<Button>().Single(b => b.Text.Replace("&", string.Empty) == "Save" || b.Text.Replace("&", string.Empty) == "Open").PerformClick();
            };
            timer.Start();
            try
            {
                open();
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// While the result lives, the program's workers send their progress and their end to the
        /// window's thread, as in the program, which has one UI thread (under the test host, Mono
        /// sends them to the host's post loop).
        /// </summary>
        public static IDisposable OnWindowThread(Control window)
        {
            // The context is installed at once. Disposing the result restores the previous one, so
            // the result should be disposed with using on the same thread.
            return new WindowThreadContext(window);
        }

        private sealed class WindowThreadContext : SynchronizationContext, IDisposable
        {
            private readonly Control window;
            /// <summary>
            /// Captured when the object is created, on the thread that calls OnWindowThread, and
            /// put back by Dispose.
            /// </summary>
            private readonly SynchronizationContext previous = SynchronizationContext.Current;

            public WindowThreadContext(Control window)
            {
                this.window = window;
                // The message loops of the dialogs keep this context rather than installing their own.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SetSynchronizationContext(this);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                // Send is synchronous. From another thread, Invoke waits until the window's thread
                // has run the callback. On the window's thread, the callback runs at once.
                if (window.InvokeRequired)
                    window.Invoke(d, state);
                else
                    d(state);
            }

            /// <summary>
            /// Post queues the callback on the window's message queue and returns. It runs at the
            /// next DoEvents or message loop turn, which is why the tests Pump after starting work.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => window.BeginInvoke(d, state);

            /// <summary>
            /// Returning the same object keeps every copy bound to the same window.
            /// </summary>
            public override SynchronizationContext CreateCopy() => this;

            public void Dispose()
            {
                // AutoInstall is process-wide; it is set to true here, not to the value it had
                // before.
                WindowsFormsSynchronizationContext.AutoInstall = true;
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// Joins the control's text with that of every descendant, depth-first, separated by
        /// spaces. For example, a box "Error" with a label "Disk full" and an empty button gives
        /// "Error Disk full " before the final Trim, and "Error Disk full" after it.
        /// </summary>
        public static string AllText(Control control)
        {
            string text = control.Text;
            foreach (Control child in control.Controls)
                text += " " + AllText(child);
            return text.Trim();
        }

        private static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        private static void RegisterAddon()
        {
            // The add-on list is shared across tests, so registration is skipped once an add-on
            // with this name is listed. The private AddAddon gets the temp folder as the add-on's
            // folder.
            if (LabAddons.InstrumentAddons.Any(a => a.AddonName == AddonName))
                return;
            typeof(LabAddons).GetMethod("AddAddon", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { Path.GetTempPath(), new Addon() });
        }

        /// <summary>
        /// Fake add-on with one address template. It creates a new Adapter on each call and a
        /// Module for any type and serial asked for. Loading returns no device, and saving gives an
        /// empty stream.
        /// </summary>
        private class Addon : IAddonInstrument
        {
            public string AddonName => ShellKit.AddonName;
            public AddonFeatures Features => default(AddonFeatures);
            public string DataStoragePath { get; set; }
            public string HelpName => string.Empty;
            public List<string> InstrumentAddressTemplates => new List<string> { "127.0.0.1" };
            public ILabSynchronize Synchronizer => null;
            public IInstrumentAdapter CreateInstrumentAdapter() => new Adapter();
            public ILabDevice LoadLabDevice(FileStream deviceFileStream) => null;
            public Stream SaveLabDevice(ILabDevice device) => new MemoryStream();
            public ILabDevice CreateLabDevice(string deviceType, string deviceSerial) => new Module(deviceType, deviceSerial);
            public void ActivateFullTrace() { }
            public bool MatchesAddon(string instrumentType) => instrumentType == ShellKit.AddonName;
        }

        /// <summary>
        /// Connecting reports the instrument online with one pump module; the module offers the
        /// procedures of the types asked for.
        /// </summary>
        internal class Adapter : IInstrumentAdapter, ILogProvider
        {
            /// <summary>
            /// Set by SetInstrument. ConnectSync, DisconnectSync and WriteMaintenanceLog use it and
            /// fail while it is unset.
            /// </summary>
            private ILabInstrument instrument;
            /// <summary>
            /// Static, so it is shared by all adapters and keeps its entries across tests.
            /// </summary>
            public static readonly List<ILDTPlugin> Started = new List<ILDTPlugin>();
            public event EventHandler<MessageEventArgs> ShowStatusMessage;
            public Image InstrumentIcon => null;
            public Image InstrumentImage => null;
            public object InstrumentDriver => null;
            public void SetInstrument(ILabInstrument instrument) { this.instrument = instrument; }
            public void Connect() => ConnectSync();
            public void ConnectSync()
            {
                // The cast throws unless the instrument is the program's InstrumentType. A module
                // is added only while the list is empty, so reconnecting keeps one module instead
                // of adding a duplicate.
                var instr = (Agilent.InstrDiag.Data.InstrumentType)instrument;
                if (instr.InstrDevList.Count == 0)
                    instr.AddDevice(new Module("G1311B", "DEAB000001"));
                instr.InstrStatus = Status.Online;
            }
            public void Disconnect() => DisconnectSync();
            public void DisconnectSync() => ((Agilent.InstrDiag.Data.InstrumentType)instrument).InstrStatus = Status.Offline;
            public ContextMenuStrip GetContextMenu(string deviceType, string deviceSerial) => new ContextMenuStrip();
            public IFwUpdate CreateFwUpdateControl() => new FwUpdate();
            public List<ILDTPlugin> GetLDTPlugins(ILabSystem system, ILabInstrument instrument, ILabDevice device, ProcedureTypes pluginTypes)
            {
                // Tests the Test flag with a bitwise AND. Any mask that includes Test, even
                // together with other bits, gets one new Procedure. A mask without it gets an
                // empty list.
                return (pluginTypes & ProcedureTypes.Test) != 0 ? new List<ILDTPlugin> { new Procedure() } : new List<ILDTPlugin>();
            }
            public bool LDTRunTest(ILabSystem system, ILabInstrument instrument, ILabDevice device, ILDTPlugin plugin)
            {
                // Records the start and reports success without running anything.
                Started.Add(plugin);
                return true;
            }
            public DateTime GetCurrentLogTime(string deviceType, string deviceSerial) => DateTime.Now;
            public int MaximumLogSize => 0;
            public int MaximumLogLength => 0;
            public List<string> MaintenanceLogTemplates(string deviceType, string deviceSerial) => new List<string> { "Seals replaced" };

            /// <summary>
            /// The entry goes to the module's results; an empty answer means it was written.
            /// </summary>
            public string WriteMaintenanceLog(string deviceType, string deviceSerial, string message)
            {
                // Single throws if the instrument has no device, or more than one, with this type
                // and serial.
                ILabDevice device = instrument.InstrDevList.Single(d => d.Type == deviceType && d.Serial == deviceSerial);
                device.AddResult(new LogResult { Title = message, LogType = "Maintenance", TimeStamp = DateTime.Now, DeviceType = deviceType, DeviceSerial = deviceSerial });
                return string.Empty;
            }
        }

        /// <summary>
        /// The firmware update panel of the instrument; it notes that it is connected and updates nothing.
        /// </summary>
        internal class FwUpdate : UserControl, IFwUpdate
        {
            /// <summary>
            /// Subscriptions are accepted and dropped, so none of these events ever fires.
            /// </summary>
            public event EventHandler<IntEventArgs> Progress { add { } remove { } }
            public event EventHandler<MessageEventArgs> StatusMessage { add { } remove { } }
            public event EventHandler Connecting { add { } remove { } }
            public event EventHandler Connected { add { } remove { } }
            public event EventHandler ConnectFailed { add { } remove { } }
            public event EventHandler Disconnecting { add { } remove { } }
            public event EventHandler Disconnected { add { } remove { } }
            public event EventHandler<IntEventArgs> PreferredHeightChanged { add { } remove { } }
            public event EventHandler ReadyForUpdate { add { } remove { } }
            public event EventHandler NotReadyForUpdate { add { } remove { } }
            public bool IsConnected { get; private set; }
            public void Connect() => IsConnected = true;
            public void Disconnect() => IsConnected = false;
            public void FirmwareUpdate() { }
            public string InstrumentAddress { get; set; }
            public string FirmwarePath { get; set; }
        }

        /// <summary>
        /// An app of the Apps screen (found in this assembly when it is listed as a plug-in) that
        /// a licence key of product 4711 unlocks.
        /// </summary>
        internal class LicensedApp : UserControl, IAppScreen
        {
            /// <summary>
            /// Static and never reset, so it counts constructions across the whole process. A test
            /// can compare it before and after to see whether the Apps screen built the app.
            /// </summary>
            public static int Created;

            public LicensedApp()
            {
                Created++;
            }

            public event EventHandler<AppCallEventArgs> CallbackEvent { add { } remove { } }
            public string AppName => "Pressure Log";
            public string Description => "Logs the pump pressure";
            public Image Icon => null;
            public int Priority => 1;
            public string HelpName => string.Empty;
            public string HelpID => string.Empty;
            public string DataStoragePath { get; set; }
            public ProductLevel ValidForLevel => ProductLevel.Basic;
            public List<int> ValidForProductNumbers => new List<int> { 4711 };
            public bool ShowBuyHint => false;
            public bool CheckPrerequisites(List<IAddonInstrument> availableAddons) => true;
            public void Init() { }
            public void Release() { }
        }

        /// <summary>
        /// The one test procedure the adapter offers, with fixed texts. All of its data sections
        /// are null.
        /// </summary>
        internal class Procedure : ILDTPlugin
        {
            public string Id => "PressureTest";
            public string Name => "Pressure Test";
            public string GrayOutReason => string.Empty;
            public string Description => "Checks that the pump holds its pressure";
            public string ApproximateTime => "5 min";
            public ProcedureUI PluginUI => ProcedureUI.Standard;
            public string AssemblyName => "ShellTests.dll";
            public string ClassName => "PressureTest";
            public string HelpFilePath => string.Empty;
            public string HelpId => string.Empty;
            public ProcedureTraceLevel TraceLevel => default(ProcedureTraceLevel);
            public object PrivateDataSection => null;
            public object TestSpecificSection => null;
            public object Testset => null;
        }

        internal class Module : ILabDevice
        {
            /// <summary>
            /// Results wraps this list read-only, so results added later show up through an earlier
            /// wrapper too.
            /// </summary>
            private readonly List<ILogResult> results = new List<ILogResult>();

            public Module(string type, string serial)
            {
                Type = type;
                Serial = serial;
            }

            public event PropertyChangedEventHandler PropertyChanged;
            public string Classification => "Pump";
            public string Type { get; }
            public string Serial { get; }
            public int LicenseCount => 1;
            public string Name => Type;
            public string FwRevision => "A.01.00";
            /// <summary>
            /// A blank 120 x 80 bitmap created with each module.
            /// </summary>
            public Image DeviceImage { get; } = new Bitmap(120, 80);
            public Status Status => Status.Normal;
            public List<string> StatusInformation => new List<string>();
            public List<string> Details => new List<string>();
            public List<string> EmfWarnings => new List<string>();
            public ReadOnlyCollection<ILogResult> Results => results.AsReadOnly();
            public bool AddResult(ILogResult result)
            {
                results.Add(result);
                // Every result is accepted, duplicates included. PropertyChanged with the name
                // "Results" tells listeners the list grew.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Results"));
                return true;
            }
            public void MergeWith(ILabDevice mergeDev) { }
        }
    }
}
