using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using System;
using System.Collections;
using System.Threading;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// A generic worker class with event WorkDone.
    /// </summary>
    public class WorkerBase
    {
        /// <summary>
        /// Event triggered when background thread has finished.
        /// </summary>
        private event EventHandler WorkDoneReal;

        /// <summary>
        /// Event triggered when background thread has finished.
        /// </summary>
        public event EventHandler WorkDone
        {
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

        /// <summary>
        /// The thread. Cannot use BackgroundWorker class because it does not have pause/resume.
        /// </summary>
        private Thread connectionThread;

        /// <summary>
        /// Name of the thread.
        /// </summary>
        private string threadName;

        /// <summary>
        /// The synchronization context (current UI thread).
        /// </summary>
        private SynchronizationContext syncContext;

        /// <summary>
        /// The subscribing methods to the events.
        /// </summary>
        private ArrayList delegates;

        /// <summary>
        /// Starts thread execution.
        /// </summary>
        public void Start()
        {
            // Start must run on a thread with a SynchronizationContext, such as the Windows Forms
            // UI thread, so WorkDone is raised on that thread.
            this.syncContext = SynchronizationContext.Current;

            if (syncContext == null)
            {
                throw new MissingSyncException("Cannot start asynchronous when no Synchronization Context is set.");
            }

            connectionThread = new Thread(new ThreadStart(this.ThreadConnect));
            // Copies the caller's UI culture, which ConnectWorker uses to localize module
            // configuration data.
            connectionThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            if (threadName != String.Empty)
            {
                connectionThread.Name = threadName;
            }
            connectionThread.Start();
        }

        /// <summary>
        /// Starts tasks synchronously.
        /// </summary>
        public void StartSync()
        {
            // Runs on the caller's thread. syncContext is set only by Start, so if Start was never
            // called, ThreadDone raises no WorkDone.
            this.ThreadConnect();
        }
            
        /// <summary>
        /// Stops thread execution.
        /// </summary>
        public void Stop()
        {
            if (connectionThread != null)
            {
                FileLogger.Write(LogCategory.Debug, LogLevel.Verbose, "LcAddon", "Enter Method WorkerBase.Stop() for: " + this.threadName);
                // Handlers are detached before Abort, so a worker being stopped never raises
                // WorkDone to them.
                foreach (EventHandler del in delegates)
                {
                    WorkDoneReal -= del;
                }

                delegates.Clear();
                connectionThread.Abort();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkerBase"/> class.
        /// </summary>
        public WorkerBase()
        {
            this.ThreadName = "LabAdvisor Worker";
            this.delegates = new ArrayList();
        }

        /// <summary>
        /// Gets or sets thread name.
        /// </summary>
        protected string ThreadName
        {
            get { return threadName; }
            set { threadName = value; }
        }

        /// <summary>
        /// The actual connection method, executed in the background thread.
        /// </summary>
        protected virtual void ThreadConnect()
        {
            // Placeholder work for the base class; derived workers override this and must call
            // ThreadDone themselves.
            Thread.Sleep(1000);
            ThreadDone();
        }

        /// <summary>
        /// Upon completion of work in thread, invoke syncContext.Send.
        /// </summary>
        protected void ThreadDone()
        {
            try
            {
                if (syncContext != null)
                {
                    // Send blocks the worker thread until the handlers have run on the UI thread.
                    syncContext.Send(new SendOrPostCallback(WorkingDone), null);
                }
            }
            catch (System.ComponentModel.InvalidAsynchronousStateException)
            {
                // Our binded component has been destroyed.
                // The current thread operation can not be achieved
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Error, LogLevel.Error, "LcAddon", "Context change in WorkerBase failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Invoke the WorkDone event to notify the subscriber.
        /// </summary>
        /// <param name="someState">A <see cref="System.Object"/> object containing the state to be passed to the callback.</param>
        private void WorkingDone(object someState)
        {
            try
            {
                // Fire event
                if (WorkDoneReal != null)
                {
                    WorkDoneReal(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Error, LogLevel.Error, "LcAddon", "WorkerBase.WorkingDone() failed", ex);
                throw;
            }
        }
    }
}
