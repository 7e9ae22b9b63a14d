/*
 * Runs queued activities one at a time on one background thread that exists only while work is
 * pending. EnqueueActivity adds an item and starts the thread if none runs. Run dequeues each
 * item, forwards its progress through Progress, logs any exception and disposes the item, then
 * ends once the queue is empty. The queue lock guards the queue, current and worker together, and
 * Busy and Stop read them under it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    /// <summary>
    /// Runs queued activities one after another on a background thread. Stop asks the running
    /// activity to abort and drops the ones still waiting.
    /// </summary>
    public class BackgroundController
    {
        private static readonly BackgroundController instance = new BackgroundController();
        private readonly Queue<IActivityItem> queue = new Queue<IActivityItem>();
        private IActivityItem current;
        private Thread worker;

        public static BackgroundController Instance => instance;

        /// <summary>
        /// Progress of the running activity (percent, -1 when unknown, and a text).
        /// </summary>
        public event ProgressEventHandler Progress;

        public void EnqueueActivity(IActivityItem activity)
        {
            lock (queue)
            {
                queue.Enqueue(activity);
                if (worker == null)
                {
                    // As a background thread, it does not keep the process alive while activities
                    // are pending.
                    worker = new Thread(Run) { IsBackground = true, Name = "BackgroundController" };
                    worker.Start();
                }
            }
        }

        /// <summary>
        /// True while an activity runs or waits.
        /// </summary>
        public bool Busy
        {
            get { lock (queue) return worker != null; }
        }

        public void Stop()
        {
            lock (queue)
            {
                queue.Clear();
                // Stop does not wait for the activity to end; between activities current is null,
                // so only the waiting ones are dropped.
                current?.RequestAbort();
            }
        }

        private void Run()
        {
            while (true)
            {
                IActivityItem activity;
                lock (queue)
                {
                    // Worker is cleared under the same lock that EnqueueActivity checks. An item
                    // enqueued as the queue drains is therefore either dequeued here or gets a new
                    // thread.
                    if (queue.Count == 0)
                    {
                        current = null;
                        worker = null;
                        return;
                    }
                    activity = current = queue.Dequeue();
                }
                // The lambda reads Progress on each call, so subscribers added during an activity
                // still get its later reports.
                ProgressEventHandler handler = (percent, message) => Progress?.Invoke(percent, message);
                activity.OnProgress += handler;
                try
                {
                    activity.WorkerFunction();
                }
                catch (Exception ex)
                {
                    // The failure is logged and the loop goes on, so one failing activity does not
                    // stop the ones queued after it.
                    FileLogger.Write(LogCategory.Application, LogLevel.Error, "Background activity failed", ex);
                }
                finally
                {
                    activity.OnProgress -= handler;
                    (activity as IDisposable)?.Dispose();
                }
            }
        }
    }
}
