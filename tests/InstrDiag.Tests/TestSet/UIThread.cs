using System;
using System.Threading;

namespace InstrDiag.Tests.TestSet
{
    /// <summary>
    /// Test helper: runs a WinForms test body on a thread of its own in the single-threaded
    /// apartment, as the program's UI thread is. The process's WinForms posts go to the post loop
    /// started by <see cref="CollectionOrder"/>.
    /// </summary>
    internal static class UIThread
    {
        internal static void Run(Action body)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { failure = e; }
            }) { Name = "Test UI thread" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }
    }
}
