using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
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
        static System.Exception failed;

        public CollectionOrder()
        {
            if (failed != null)
                throw new InvalidOperationException("The WinForms post loop did not start: " + failed.GetBaseException().Message, failed);
        }

        static CollectionOrder()
        {
            // Without an input method: Mono's X driver filters each event through it, which
            // crashes (XFilterEvent) when windows of two threads come and go at once.
            System.Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            using (var ready = new ManualResetEvent(false))
            {
                System.Exception error = null;
                var loop = new Thread(() =>
                {
                    PostQueue posts;
                    // What throws here (no X display to open) must reach the run: the test host lets
                    // this thread die, and the run waited for ready for ever.
                    try
                    {
                        new Control().Dispose();
                        posts = new PostQueue();
                    }
                    catch (System.Exception e)
                    {
                        error = e;
                        return;
                    }
                    finally { ready.Set(); }
                    // Application.Run or DoEvents here would read the X connection beside the tests'
                    // own window threads: an event that a test's window waits for (ScrollWindow waits
                    // for its NoExpose) could be taken here, and that window would wait for ever.
                    while (true)
                    {
                        // A callback that throws (the program would show it) must not end this
                        // loop: the test host lets such a thread die, and every later post waits.
                        try { posts.RunPending(); }
                        catch (System.Exception) { }
                        Thread.Sleep(10);
                    }
                }) { IsBackground = true, Name = "WinForms post loop" };
                loop.SetApartmentState(ApartmentState.STA);
                loop.Start();
                ready.WaitOne();
                failed = error;
            }
        }

        /// <summary>
        /// The posts to this thread's control, run straight from its message queue (Mono's own
        /// members, read by reflection), so that this thread reads no X events. Anything else in the
        /// queue (a window that a callback opened here) is handled by DoEvents.
        /// </summary>
        private class PostQueue
        {
            const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            static readonly Assembly Swf = typeof(Control).Assembly;
            readonly object queue, driver;
            readonly IntPtr asyncAtom;
            readonly PropertyInfo count = Type("XEventQueue").GetProperty("Count", Any);
            readonly MethodInfo peek = Type("XEventQueue").GetMethod("Peek", Any), dequeue = Type("XEventQueue").GetMethod("Dequeue", Any);
            readonly FieldInfo eventType = Type("XEvent").GetField("type", Any), clientMessage = Type("XEvent").GetField("ClientMessageEvent", Any);
            readonly FieldInfo messageType = Type("XClientMessageEvent").GetField("message_type", Any), pointer = Type("XClientMessageEvent").GetField("ptr1", Any);
            readonly MethodInfo execute = Type("XplatUIDriverSupport").GetMethod("ExecuteClientMessage", Any);
            readonly MethodInfo checkTimers = Type("XplatUIX11").GetMethod("CheckTimers", Any, null, new[] { typeof(ArrayList), typeof(DateTime) }, null);
            readonly ArrayList timers;

            static Type Type(string name) { return Swf.GetType("System.Windows.Forms." + name, true); }

            public PostQueue()
            {
                var control = (Control)typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", Any).GetValue(null);
                var hwnd = Type("Hwnd").GetMethod("ObjectFromHandle", Any).Invoke(null, new object[] { control.Handle });
                queue = hwnd.GetType().GetProperty("Queue", Any).GetValue(hwnd);
                timers = (ArrayList)queue.GetType().GetField("timer_list", Any).GetValue(queue);
                driver = Type("XplatUI").GetField("driver", Any).GetValue(null);
                asyncAtom = (IntPtr)Type("XplatUIX11").GetField("AsyncAtom", Any).GetValue(null);
            }

            public void RunPending()
            {
                checkTimers.Invoke(driver, new object[] { timers, DateTime.UtcNow });
                while ((int)count.GetValue(queue) > 0)
                {
                    var next = peek.Invoke(queue, null);
                    var message = clientMessage.GetValue(next);
                    if (Convert.ToInt32(eventType.GetValue(next)) != 33 || (IntPtr)messageType.GetValue(message) != asyncAtom)
                    {
                        Application.DoEvents();
                        continue;
                    }
                    dequeue.Invoke(queue, null);
                    try { execute.Invoke(null, new object[] { GCHandle.FromIntPtr((IntPtr)pointer.GetValue(message)) }); }
                    catch (TargetInvocationException) { }
                }
            }
        }

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.Contains(".Qualification.") ? 1 : 0).ThenBy(c => c.DisplayName);
        }
    }
}
