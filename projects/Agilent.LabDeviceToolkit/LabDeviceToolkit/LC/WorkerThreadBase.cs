/*
 * Runs one piece of work on its own thread: the OnDoWork handler, called with OnWorkEventSender
 * and OnWorkEventArgs, or an overridden DoWork if no handler is attached. Start creates the
 * thread. Abort stops it. Wait, Join and DoWaitUntilFinishedOrTimeout let the caller wait for the
 * result. mThread and mThreadState are shared between the caller and the worker thread and are
 * changed under mThreadLock. Lifecycle events report start, completion, abort and exceptions.
 * Disposing the owner component aborts the work.
 */
using System;

namespace LabDeviceToolkit.LC
{
    public class WorkerThreadBase : IDisposable
    {
        #region Constuctors and Destructor
        /// <summary>
        /// The owner may be null, in which case nothing aborts the worker when a component is
        /// disposed.
        /// </summary>
        public WorkerThreadBase(System.ComponentModel.Component owner)
        {
            InitializeClass(owner);
        }

        public WorkerThreadBase(System.ComponentModel.Component owner, System.Globalization.CultureInfo currentUICulture)
        {
            // This sets the culture of the calling thread, not the worker's; Start later copies
            // the caller's current UI culture to the new thread.
            System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
            InitializeClass(owner);
        }

        void InitializeClass(System.ComponentModel.Component owner)
        {
            mOwner = owner;
            // The default sender is this object, so OnDoWork receives the worker unless
            // OnWorkEventSender is reassigned before Start.
            mEventSender = this;

            if (mOwner != null)
            {
                mOwner.Disposed += mOwner_Disposed;
            }
        }

        void mOwner_Disposed(object sender, System.EventArgs e)
        {
            Abort();
        }

        public void Dispose()
        {
            Abort();
            GC.SuppressFinalize(this);
        }

        void IDisposable.Dispose()
        {
            Dispose();
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// The state becomes Running in Start and Stopped after normal completion or an exception.
        /// Abort sets AbortRequested and then Aborted. It returns to Unstarted when work finishes
        /// after mThread was already cleared.
        /// </summary>
        private System.Threading.ThreadState mThreadState = System.Threading.ThreadState.Unstarted;
        private EventArgs mEventArgs;
        private Object mEventSender;
        private System.ComponentModel.Component mOwner;
        private System.Threading.Thread mThread;
        /// <summary>
        /// This keeps the flag chosen before any thread exists; Start applies it to the new thread.
        /// </summary>
        private bool mBackground;
        private object mThreadLock = new object();

        #endregion

        #region Thread Event Declarations

        public delegate void ThreadEventHandler(object sender);
        private delegate void ThreadStartDelegate(object sender);

        public event ThreadEventHandler WorkStarted;
        public event ThreadEventHandler WorkDone;
        public event ThreadEventHandler WorkAborted;
        public event ThreadEventHandler WorkExceptionThrown;
        public event System.EventHandler OnDoWork;

        #endregion

        #region Properties
        public System.Threading.ThreadState State
        {
            get { return mThreadState; }
        }

        public bool IsBackground
        {
            get
            {
                if (mThread != null)
                {
                    return mThread.IsBackground;
                }
                else
                    return mBackground;
            }
            set
            {
                mBackground = value;
                if (mThread != null)
                {
                    mThread.IsBackground = value;
                }
            }
        }
        public EventArgs OnWorkEventArgs
        {
            get => mEventArgs;
            set => mEventArgs = value;
        }
        public Object OnWorkEventSender
        {
            get => mEventSender;
            set => mEventSender = value;
        }

        #endregion

        #region Methods

        #region Thread Handlers
        public void Start()
        {
            // A second Start while a thread exists returns silently. This check is made before the
            // lock is taken.
            if (mThread != null)   // Don't allow a thread start if one is already active
            {
                return;

            }
            lock (mThreadLock)
            {
                mThread = new System.Threading.Thread(ExecuteWork);
                mThread.CurrentUICulture = System.Globalization.CultureInfo.CurrentUICulture;
                // For example, a class named Demo.Worker whose thread has managed id 12 gives the
                // thread name "Demo.Worker_12".
                mThread.Name = System.ComponentModel.TypeDescriptor.GetClassName(this) + "_" + Convert.ToString(mThread.ManagedThreadId, System.Globalization.CultureInfo.InvariantCulture);
                mThread.IsBackground = mBackground;
                try
                {
                    mThread.Start();
                    // The state is set after the thread has started, and WorkStarted is raised on
                    // the calling thread while the lock is held.
                    mThreadState = System.Threading.ThreadState.Running;
                    if (WorkStarted != null)
                    {
                        WorkStarted(this);
                    }
                }
                catch (Exception )
                {
                    // If creating or starting the thread throws, only WorkExceptionThrown is
                    // raised, and the state is left as it was.
                    if (WorkExceptionThrown != null)
                    {
                        WorkExceptionThrown(this);
                    }
                }
            }

        }

        public void Abort()
        {
            lock (mThreadLock)
            {
                // Only a running thread is aborted and joined. Even when nothing is running, the
                // code below still sets Aborted and raises WorkAborted, and any exception from
                // those handlers is swallowed.
                if (mThread != null && mThreadState == System.Threading.ThreadState.Running)
                {
                    try
                    {
                        mThreadState = System.Threading.ThreadState.AbortRequested;
                        mThread.Abort();
                        mThread.Join();                                     // wait till thread is dead 
                    }
                    finally
                    {
                        // Clearing mThread tells ExecuteWork, through its null check, that Abort
                        // ran before the work returned.
                        mThread = null;
                    }
                }
                try
                {
                    mThreadState = System.Threading.ThreadState.Aborted;
                    if (WorkAborted != null)
                    {
                        WorkAborted(this);
                    }
                }
                catch (Exception )
                {
                }
            }

        }

        public System.Threading.ThreadState Wait()
        {
            return Wait(-1);
        }
        /// <summary>
        /// Returns once the worker is no longer Running or the timeout elapses (a negative timeout
        /// waits without limit). It pumps the message loop while polling so
        /// a UI-thread caller keeps handling events.
        /// </summary>
        public System.Threading.ThreadState Wait(int milliseconds)
        {
            System.Windows.Forms.Application.DoEvents();
            DateTime endTime = DateTime.Now.AddMilliseconds(milliseconds);

            // For example, Wait(500) polls about every millisecond until the work is no longer
            // Running or 500 ms have passed, then returns the state at that moment, which is
            // Running after a timeout.
            while (mThread != null && mThreadState == System.Threading.ThreadState.Running
                && (milliseconds < 0 || DateTime.Now < endTime))
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(1);

            }
            return mThreadState;
        }

        public bool Join(TimeSpan timeout)
        {
            // These Join overloads return true at once when no thread is running, and also when
            // the join throws. Only a timed-out join returns false.
            if (mThread != null && mThreadState == System.Threading.ThreadState.Running)
            {
                try
                {
                    return mThread.Join(timeout);
                }
                catch (Exception )
                {
                    return true;
                }
            }
            return true;
        }
        public bool Join(int millisecondsTimeout)
        {
            if (mThread != null && mThreadState == System.Threading.ThreadState.Running)
            {
                try
                {
                    return mThread.Join(millisecondsTimeout);
                }
                catch (Exception )
                {
                    return true;
                }
            }

            return true;

        }
        public void Join()
        {
            if (mThread != null && mThreadState == System.Threading.ThreadState.Running)
            {
                try
                {
                    mThread.Join();
                }
                catch (Exception )
                {
                }

            }

        }

        /// <summary>
        /// This runs on the worker thread. An attached OnDoWork handler takes precedence over
        /// DoWork.
        /// </summary>
        private void ExecuteWork()
        {
            bool abort = false;
            try
            {
                if (OnDoWork != null)
                {
                    OnDoWork(mEventSender, mEventArgs);
                }
                else
                {
                    DoWork();
                }
                // WorkDone is raised on the worker thread while mThreadLock is held.
                lock (mThreadLock)
                {
                    if (mThread != null)   // Will be null if somebody called Abort
                    {
                        mThread = null;
                        mThreadState = System.Threading.ThreadState.Stopped;

                        if (WorkDone != null)
                        {
                            WorkDone(this);
                        }
                    }
                    else
                    {
                        mThreadState = System.Threading.ThreadState.Unstarted;
                    }

                }
            }
            catch (System.Threading.ThreadAbortException )
            {
                abort = true;
            }
            catch (Exception )
            {
                // Any other exception clears the thread and marks the state Stopped.
                // WorkExceptionThrown is then raised outside the lock without the exception
                // object.
                lock (mThreadLock)
                {
                    mThread = null;
                    mThreadState = System.Threading.ThreadState.Stopped;
                }
                if (WorkExceptionThrown != null)
                {
                    WorkExceptionThrown(this);
                }
            }
            if (abort)
            {
                Abort();
            }
        }
        /// <summary>
        /// The default does nothing, so with no handler or override the thread ends at once with
        /// Stopped and WorkDone.
        /// </summary>
        protected virtual void DoWork()
        {
            // Descendent classes override this
        }

        /// <summary>
        /// With timeOutSeconds 5, this pumps messages and sleeps 10 ms per pass; after 5 s it calls
        /// Abort, which always sets Aborted and so ends the loop. A value of zero or less waits
        /// without a limit.
        /// </summary>
        protected void DoWaitUntilFinishedOrTimeout(double timeOutSeconds)
        {
            DateTime startTime = DateTime.Now;
            DateTime endTime = startTime;
            if (0 < timeOutSeconds)
            {
                endTime = endTime.AddSeconds(timeOutSeconds);
            }
            while (State == System.Threading.ThreadState.Running)
            {
                System.Windows.Forms.Application.DoEvents();
                if ((0 < timeOutSeconds) && (endTime <= DateTime.Now))
                {
                    Abort();
                }
                else
                {   // Break this out of the loop so that the executing workthread has time to finish
                    System.Threading.Thread.Sleep(10);
                }
            }
        }
        #endregion

        #endregion
    }
}
