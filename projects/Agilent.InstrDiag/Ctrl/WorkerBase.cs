using System;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using Agilent.InstrDiag.Common;


namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>The base class to run a asynchronous action like network connect, read large amount of Data etc.</summary>
    public class WorkerBase
    {
        /// <summary>
        /// An empty name leaves the started thread unnamed; this default keeps it named.
        /// </summary>
        public WorkerBase()
        {
            threadName = "LabAdvisor Worker";
            delegates = new ArrayList();
        }

        /// <summary>Event raised when the asynchronous connection terminates</summary>
        public event EventHandler WorkDone
        {
            // Every subscription is also recorded in delegates so that Stop can detach all
            // handlers.
            add
            {
                WorkDoneReal += value;
                delegates.Add(value);
            }
            remove
            {
                WorkDoneReal -= value;
                delegates.Remove(value);
            }
        }

        /// <summary>Prepares the Connect to the hardware</summary>
        public void Start()
        {
            // WorkDone is raised through this context, so Start has to run on a thread that has
            // one, such as the Windows Forms UI thread. Otherwise it throws before any thread is
            // created.
            syncContext = SynchronizationContext.Current;
            if (syncContext == null)
            {
                throw new MissingSyncException("Cannot start asynchronous when no Synchronization Context is set.");
            }

            connectionThread = new Thread(this.ThreadConnect);
            // The worker uses the caller's UI culture, so localized resources it loads match the
            // UI.
            connectionThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            if (threadName != string.Empty) connectionThread.Name = threadName;
            connectionThread.Start();
        }

        /// <summary>Prepares the Connect to the hardware synchronous</summary>
        public void StartSync()
        {
            // Runs on the calling thread. WorkDone is raised only if a context was set earlier by
            // Start or SyncContext.
            ThreadConnect();
        }

        public void Stop()
        {
            if (connectionThread != null)
            {
                FileLogger.Write(LogCategory.General, LogLevel.Information, Definitions.TRACE_NAME, "Enter Method WorkerBase.Stop() - " + threadName);

                // Handlers are detached before the wait, so a worker that finishes during Join
                // raises no WorkDone.
                foreach (object o in delegates)
                {
                    WorkDoneReal -= (EventHandler)o;
                }
                delegates.Clear();

                // Waits up to 1 s, then aborts the thread. Abort has no effect on a thread that
                // has already ended.
                connectionThread.Join(1000);
                connectionThread.Abort();
            }
        }

        /// <summary>Synchronized raising of the WorkDone event.</summary>
        /// <param name="someState">Some state expression</param>
        private void WorkingDone(object someState)
        {
            try
            {
                if (WorkDoneReal != null)
                {
                    WorkDoneReal(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Controller, LogLevel.Error, Definitions.TRACE_NAME, "Working Done error", ex);
                // The rethrown exception passes back through Send into the worker thread.
                throw;
            }
        }

        protected virtual void ThreadConnect()
        {
            // The default only waits 1 s. Overrides must call ThreadDone when their work is
            // finished.
            Thread.Sleep(1000);
            ThreadDone();
        }

        protected void ThreadDone()
        {
            if (syncContext != null)
            {
                try
                {
                    // Send blocks the worker until the handlers have run on the context thread.
                    syncContext.Send(this.WorkingDone, null);
                }
                catch (InvalidAsynchronousStateException)
                {
                    //do nothing. main from await is ended, so we can't do it anymore
                }
                catch (Exception ex)
                {
                    FileLogger.Write(LogCategory.Controller, LogLevel.Error, Definitions.TRACE_NAME, "Context change in WorkerBase failed", ex);
                    throw;
                }
            }
        }

        /// <summary>Gets or sets the Thread Name</summary>
        protected string ThreadName
        {
            get { return threadName; }
            set { threadName = value; }
        }

        /// <summary>Gets or sets the Synchronization context</summary>
        protected SynchronizationContext SyncContext
        {
            get { return syncContext; }
            set { syncContext = value; }
        }

        // REAL event section:
        private event EventHandler WorkDoneReal;

        private Thread connectionThread;
        private string threadName = string.Empty;
        private SynchronizationContext syncContext;

        private ArrayList delegates; // list of event handlers connected to the public WorkDone event
    }
}
