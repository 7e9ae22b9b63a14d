using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Helper
{
    /// <summary>
    /// Runs queued work items concurrently; work can be added at any time, but Clear refuses while
    /// a run is in progress.
    /// </summary>
    internal class ParallelRunner
    {
        public delegate object ParallelAction(ICLCancellationToken cancellationToken, params object[] args);
        public class WorkItem
        {
            public ParallelAction Work { get; set; }
            public bool IsDone { get; set; }
            public object[] Arguments { get; set; }
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="work"></param>
            /// <param name="arguments"></param>
            public WorkItem(ParallelAction work, params object[] arguments)
            {
                Work = work;
                Arguments = arguments;
                IsDone = false;
            }
        }

        #region fields
        private List<WorkItem> workItems;

        #endregion fields


        #region properties
        /// <summary>
        /// True if it is running.
        /// </summary>
        public bool IsRunning
        {
            get;
            private set;
        }

        #endregion properties

        #region constructor
        /// <summary>
        /// basic constructor.
        /// </summary>
        public ParallelRunner()
        {
            workItems = new List<WorkItem>();
            IsRunning = false;
        }

        #endregion constructor

        #region publicMethods
        /// <summary>
        /// Used to feed work to the thread.
        /// </summary>
        /// <param name="work">delegate to a method that has to be called.</param>
        /// <param name="arguments">optional number of arguments. Be careful that every object
        /// will be representes in the same memory as where you defined it. So reassigning an argument will have no effect outside
        /// of your delegate.</param>
        public void AddWork(ParallelAction work, params object[] arguments)
        {

            workItems.Add(new WorkItem(work, arguments));

        }

        /// <summary>
        /// Clears all added work.
        /// </summary>
        public bool Clear()
        {
            // Returns false and keeps the items while a run is in progress.
            if (IsRunning == true)
            {
                return false;
            }
            workItems.Clear();
            return true;
        }
        /// <summary>
        /// Start the execution newly
        /// </summary>
        /// <param name="iclCancellationToken">the cancellation token of the current command execution</param>
        public bool StartRun2(ICLCancellationToken iclCancellationToken)
        {
            // Uses one parallel slot per logical processor.
            return StartRun2(iclCancellationToken, Environment.ProcessorCount);
        }

        /// <summary>
        /// Start the execution newly
        /// </summary>
        /// <param name="iclCancellationToken">the cancellation token of the current command execution</param>
        public bool StartRun2(ICLCancellationToken iclCancellationToken, int parallelismMaxCount)
        {
            IsRunning = true;
            // An already-cancelled token or an empty queue returns at once; the result is true
            // only when there was nothing to run.
            if ((iclCancellationToken.IsCancellationRequested == true) || (this.workItems.Count == 0))
            {
                IsRunning = false;
                return workItems.Count == 0;
            }

            bool retVal = true;
            // Casting the token lets Parallel.ForEach stop handing out new items once cancellation
            // is requested.
            ParallelOptions po = new ParallelOptions { CancellationToken = (CancellationToken)iclCancellationToken, MaxDegreeOfParallelism = parallelismMaxCount };

            try
            {

                retVal = Parallel.ForEach(
                    workItems, po,
                    workItem =>
                    {
                        // Items not yet started after cancellation are skipped and keep IsDone
                        // false.
                        if (iclCancellationToken.IsCancellationRequested != true)
                        {
                            workItem.Work(iclCancellationToken, workItem.Arguments);
                            workItem.IsDone = true;
                            // Throwing here ends the loop early; the catch below turns that into a
                            // false result.
                            po.CancellationToken.ThrowIfCancellationRequested();
                        }
                    }).IsCompleted;

            }
            catch (OperationCanceledException)
            {
                retVal = false;
            }
            IsRunning = false;
            return retVal;
        }



        /// <summary>
        /// Start the execution .
        /// </summary>
        /// <param name="iclCancellationToken">the cancellation token of the current command execution</param>
        public bool StartRun(ICLCancellationToken iclCancellationToken)
        {
            // Queues each item on the thread pool and blocks until all are done or one finishes
            // after cancellation.
            IsRunning = true;
            if ((iclCancellationToken.IsCancellationRequested == true) || (this.workItems.Count == 0))
            {
                IsRunning = false;
                return workItems.Count == 0;
            }

            ManualResetEvent manualResetEventtWaitForAllDone = new ManualResetEvent(false);
            // The waiting caller and every queued item each hold one count; the last to finish
            // releases the wait handle.
            int pendingUsers = 1;
            bool finished = true;
            foreach (WorkItem workItem in workItems)
            {
                Interlocked.Increment(ref pendingUsers);
                if (!ThreadPool.QueueUserWorkItem((object a) =>
                {
                    workItem.Work(iclCancellationToken, workItem.Arguments);
                    workItem.IsDone = true;
                    // A cancellation seen after any item completes releases the wait at once with
                    // false, while other items may still be running.
                    if (iclCancellationToken.IsCancellationRequested == true)
                    {
                        finished = false;
                        manualResetEventtWaitForAllDone.Set();
                    }
                    else if (workItems.Find(temp => temp.IsDone == false) == null)
                    {
                        manualResetEventtWaitForAllDone.Set();
                    }
                    if (Interlocked.Decrement(ref pendingUsers) == 0)
                    {
                        manualResetEventtWaitForAllDone.Dispose();
                    }
                }))
                {
                    // If queueing fails, the call returns without resetting IsRunning, and items
                    // already queued keep running.
                    if (Interlocked.Add(ref pendingUsers, -2) == 0)
                    {
                        manualResetEventtWaitForAllDone.Dispose();
                    }
                    return false;
                }


            }
            manualResetEventtWaitForAllDone.WaitOne();
            if (Interlocked.Decrement(ref pendingUsers) == 0)
            {
                manualResetEventtWaitForAllDone.Dispose();
            }
            IsRunning = false;
            return finished;
        }



        #endregion publicMethods
    }
}
