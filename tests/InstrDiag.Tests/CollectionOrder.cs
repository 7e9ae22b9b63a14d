using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("InstrDiag.Tests.CollectionOrder", "InstrDiag.Tests")]

namespace InstrDiag.Tests
{
    /// <summary>
    /// Runs the test classes one after another, those that start a program's own message loop on
    /// another thread (the qualification tool) last.
    /// </summary>
    /// <remarks>
    /// Mono's WindowsFormsSynchronizationContext posts every callback, from any thread, to one
    /// control created on the thread that constructs the process's first control. That control is
    /// created here on a thread whose message loop runs for the whole test run; otherwise posts
    /// (BackgroundWorker, AsyncOperation) go to the thread of whichever test came first, and stay
    /// unhandled once that test has ended.
    /// </remarks>
    public class CollectionOrder : ITestCollectionOrderer
    {
        static CollectionOrder()
        {
            // Without an input method: Mono's X driver filters each event through it, which
            // crashes (XFilterEvent) when windows of two threads come and go at once.
            System.Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            using (var ready = new ManualResetEvent(false))
            {
                var loop = new Thread(() =>
                {
                    new Control().Dispose();
                    ready.Set();
                    // Application.Run here would keep the X connection waiting on this thread
                    // and stall the windows of the tests.
                    while (true)
                    {
                        // A callback that throws (the program would show it) must not end this
                        // loop: the test host lets such a thread die, and every later post waits.
                        try { Application.DoEvents(); }
                        catch (System.Exception) { }
                        Thread.Sleep(20);
                    }
                }) { IsBackground = true, Name = "WinForms post loop" };
                loop.SetApartmentState(ApartmentState.STA);
                loop.Start();
                ready.WaitOne();
            }
        }

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.Contains(".Qualification.") ? 1 : 0).ThenBy(c => c.DisplayName);
        }
    }
}
