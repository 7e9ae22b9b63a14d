using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace InstrDiag.Tests.LcAddon
{
    /// <summary>
    /// Mono's Windows Forms synchronization context sends everything (Send, Post) to the thread
    /// on which the process first used it. When that is a test's screen thread, the context stops
    /// working for all later tests once that thread has ended. So, as the test assembly loads, a
    /// thread that lives as long as the tests and handles messages takes that role.
    /// </summary>
    internal static class WindowsFormsContextThread
    {
        [ModuleInitializer]
        internal static void Start()
        {
            ManualResetEvent started = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
                started.Set();
                Application.Run();
            }) { IsBackground = true, Name = "Windows Forms context" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            started.WaitOne();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>Marks a method the runtime runs when the assembly loads (C# module initializer).</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
