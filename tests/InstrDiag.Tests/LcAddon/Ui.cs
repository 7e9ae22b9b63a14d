using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace InstrDiag.Tests.LcAddon
{
    /// <summary>
    /// Runs a test's screen work on a thread of its own with a message loop, as the program's
    /// screens run. The thread's synchronization context runs what other threads send to it while
    /// WaitFor handles the messages (Mono's Windows Forms context sends to the first thread that
    /// ever used it, which another test's screen thread may have been).
    /// </summary>
    internal static class Ui
    {
        private sealed class ScreenContext : SynchronizationContext
        {
            private readonly Thread thread = Thread.CurrentThread;
            private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == thread)
                {
                    d(state);
                    return;
                }
                Exception failure = null;
                using (ManualResetEvent done = new ManualResetEvent(false))
                {
                    queue.Enqueue(() =>
                    {
                        try { d(state); }
                        catch (Exception e) { failure = e; }
                        finally { done.Set(); }
                    });
                    done.WaitOne();
                }
                if (failure != null)
                {
                    ExceptionDispatchInfo.Capture(failure).Throw();
                }
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Enqueue(() => d(state));
            }

            public void RunQueued()
            {
                Action action;
                while (queue.TryDequeue(out action))
                {
                    action();
                }
            }
        }

        public static void Run(Action action)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                // Controls would put the Windows Forms context in place of this one.
                bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
                WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new ScreenContext());
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>
        /// Handles the screen's messages until the condition holds.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > deadline)
                {
                    throw new TimeoutException("The screen did not get there in " + seconds + " s");
                }
                DoEvents();
                Thread.Sleep(20);
            }
            DoEvents();
        }

        public static void DoEvents()
        {
            Application.DoEvents();
            ScreenContext context = SynchronizationContext.Current as ScreenContext;
            if (context != null)
            {
                context.RunQueued();
            }
        }

        public static List<T> Find<T>(Control root) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control child in root.Controls)
            {
                if (child is T)
                {
                    found.Add((T)child);
                }
                found.AddRange(Find<T>(child));
            }
            return found;
        }
    }
}
