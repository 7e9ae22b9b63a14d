using System;
using System.Threading;
using System.Windows.Forms;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("InstrDiag.Tests.TestSet.UIThreadTestFramework", "InstrDiag.Tests")]

namespace InstrDiag.Tests.TestSet
{
    /// <summary>
    /// Test helper: one STA thread that pumps messages for the whole test run. Under Mono every
    /// WinForms synchronization context sends its calls to the thread that made the first one, so
    /// that thread must live on; it is started before any test runs.
    /// </summary>
    internal static class UIThread
    {
        private static Control control;

        internal static void Start()
        {
            if (control != null)
                return;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run(new ApplicationContext());
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
        }

        /// <summary>
        /// Runs a test body on the UI thread, where its controls get their handles.
        /// </summary>
        internal static void Run(Action body)
        {
            Start();
            Exception failure = null;
            control.Invoke(new Action(() =>
            {
                try { body(); }
                catch (Exception e) { failure = e; }
            }));
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }
    }

    /// <summary>
    /// The xunit test framework, starting the UI thread before the tests run.
    /// </summary>
    public class UIThreadTestFramework : XunitTestFramework
    {
        public UIThreadTestFramework(IMessageSink messageSink)
            : base(messageSink)
        {
            UIThread.Start();
        }
    }
}
