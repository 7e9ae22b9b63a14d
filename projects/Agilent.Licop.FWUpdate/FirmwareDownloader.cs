using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// Firmware downloader can be executed on a set of <see cref="AgilentNETLICOPConnector"/> objects operating on different connections.
    /// It runs one download task per download target and limits the number of simultaneously active tasks.
    /// </summary>
    internal class FirmwareDownloader
    {
        public const string REMOVEDLD_FILENAME = ">>UNLOAD_7108A<<";

        public const string UPDATE_SPECIFIC_ONLY_FILENAME = ">>UPDATE_SPECIFIC_ONLY<<";
       
        /// <summary>
        /// Maximum number of simultaneously active download tasks
        /// </summary>
        public static int NUMBER_OF_DOWNLOADTASKS_MAX = 5; 

        /// <summary>
        /// Keyed by DownloadTarget. One task at most per target, so a target cannot be started
        /// again while its entry exists.
        /// </summary>
        private Dictionary<string, FirmwareDownloadTask> firmwareDownloadTasks;
        private ManualResetEvent waitIfTooMuchActiveTasks;
        private int numberOfActiveDownloadTask;
        private readonly object counterLock = new object();
        private readonly object gateLock = new object();
        private readonly HashSet<string> releasedDownloadTargets = new HashSet<string>();

        /// <summary>
        /// Event occurs when the firmware download progresses
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Init variables
        /// </summary>
        public FirmwareDownloader()
        {
            firmwareDownloadTasks = new Dictionary<string, FirmwareDownloadTask>();
            // Created signalled, so callers pass the gate freely until the active count reaches
            // the limit.
            waitIfTooMuchActiveTasks = new ManualResetEvent(true);
            numberOfActiveDownloadTask = 0;
        }

        /// <summary>
        /// Call this function to get the firmware update to start. The function returns after issuing
        /// the download command to the firmware download task, which runs asynchronously. Even if the object does not return an error
        /// in that stage, that does not mean that eventualy the firmware update will be successful. Internaly, the download task will execute
        /// an asynchronous task that operates on the <paramref name="licopConnector"/>.
        /// If too many tasks are already active, the call waits up to one hour for a free slot.
        /// </summary>
        /// <param name="licopConnector"> The connection object where the firmware update will take place</param>
        /// <param name="taskData"> Container for the task parameters. The task operates on a module unique identifier on the 
        /// <paramref name="licopConnector"/>. The firmware to be downloaded are located in one or more files, specified by
        /// <paramref name="taskData"/>.FirmwareFileNames.</param>
        /// <param name="initialDownloadDelayMS">Initial download delay of the task.
        /// When an error occurs, the delay of all tasks is increased by 50 while always not exceeding 200.
        /// </param>
        /// <returns>true if the download task was started</returns>
        public bool FirmwareFileDownload(AgilentNETLICOPConnector licopConnector, 
                                         FirmwareDownloadTaskData taskData,
                                         int initialDownloadDelayMS)
        {
            // Traces go under the connector address, or under the class name when there is no
            // connector.
            string traceSource = (licopConnector == null) ? ("FirmwareDownloader") : licopConnector.Address;
            // A task starts only with task data, a non-empty module identifier, at least one file,
            // and no task already registered for the target. Anything else is traced and returns
            // false.
            if (taskData != null && !string.IsNullOrEmpty(taskData.ModuleUniqueIdentifier) && taskData.FirmwareFileNames.Count > 0 &&
                !firmwareDownloadTasks.ContainsKey(taskData.DownloadTarget))
            {
                //if there are already too many active tasks, wait until this parameter falls below the limit
                lock (gateLock)
                {
                    if (!waitIfTooMuchActiveTasks.WaitOne(1 * 60 * 60 * 1000))  //one hour
                    {
                        SendTraceMessage(traceSource, string.Format("Could not create a new download task within 1 hour. Number of currently active tasks: {0}", numberOfActiveDownloadTask),
                                         TraceEventType.Error, TraceLevel.Error, string.Empty);
                        return false;
                    }

                    // The slot is taken before the task exists, so a failed start has to give it back
                    // further down.
                    IncreaseNumberOfDownloadTasks(traceSource);
                }

                FirmwareDownloadTask downloadTask = new FirmwareDownloadTask(this, licopConnector, taskData);
                downloadTask.DownloadDelayMS = initialDownloadDelayMS;
                
                downloadTask.DownloadEvent += downloadTask_DownloadEvent;
                // An error in one task sets every registered task to that task's delay plus 50,
                // capped at 200. A delay of 120 gives 170 for all tasks, and 180 gives 200.
                downloadTask.DownloadErrorOccured += (a, d) =>
                {
                    SetDownloadDelay(Math.Min(downloadTask.DownloadDelayMS + 50, 200)); //gets access to dictionary  
                };

                bool result = downloadTask.StartDownloadAsync();

                if (result)
                {
                    // Registered only after a successful start, so a failed start leaves the
                    // target free for a retry.
                    lock (firmwareDownloadTasks) firmwareDownloadTasks.Add(taskData.DownloadTarget, downloadTask);   //gets access to dictionary
                    SendTraceMessage(traceSource, "Started new download task", TraceEventType.Information, TraceLevel.Info, string.Empty);
                }
                else
                {
                    DecreaseNumberOfDownloadTasks(traceSource);
                }
                return result;
            }
            SendTraceMessage(traceSource, string.Format("Skipped starting new download task. Module: {0}, Number of Files: {1}, DownloadTarget: {2} ", taskData==null?"(null)":taskData.ModuleUniqueIdentifier,
                                                 taskData != null && taskData.FirmwareFileNames != null ? taskData.FirmwareFileNames.Count : 0,
                                                 taskData == null ? string.Empty : taskData.DownloadTarget),
                             TraceEventType.Information, TraceLevel.Info, string.Empty);
            return false;
        } // Function

        private int IncreaseNumberOfDownloadTasks(string traceSource)
        {
            lock (counterLock)
            {
                numberOfActiveDownloadTask++;
                SendTraceMessage(traceSource, string.Format("Increased number of currently active tasks: {0}", numberOfActiveDownloadTask),
                                TraceEventType.Information, TraceLevel.Info, string.Empty);
             
                // The gate closes only when the count equals the limit exactly. Blocked callers then
                // wait until a decrease reopens it.
                if (numberOfActiveDownloadTask == NUMBER_OF_DOWNLOADTASKS_MAX)
                {
                    SendTraceMessage(traceSource, string.Format("Number of active download tasks has reached the limit: {0} of {1}", numberOfActiveDownloadTask, NUMBER_OF_DOWNLOADTASKS_MAX),
                                     TraceEventType.Information, TraceLevel.Info, string.Empty);
                    waitIfTooMuchActiveTasks.Reset();
                }

                return numberOfActiveDownloadTask;
            }
        } // Function

        private int DecreaseNumberOfDownloadTasks(string traceSource)
        {
            lock (counterLock)
            {
                numberOfActiveDownloadTask--;
                SendTraceMessage(traceSource, string.Format("Decreased number of currently active tasks: {0}", numberOfActiveDownloadTask),
                                 TraceEventType.Information, TraceLevel.Info, string.Empty);
                
                // WaitOne(0) checks the gate without blocking. Set is called only while the gate is
                // closed, so the "fallen below" trace appears once per reopening.
                if (numberOfActiveDownloadTask < NUMBER_OF_DOWNLOADTASKS_MAX && !(waitIfTooMuchActiveTasks.WaitOne(0)))
                {
                    SendTraceMessage(traceSource, string.Format("Number of active download tasks has fallen below the limit: {0} of {1}", numberOfActiveDownloadTask, NUMBER_OF_DOWNLOADTASKS_MAX),
                                     TraceEventType.Information, TraceLevel.Info, string.Empty);
                    waitIfTooMuchActiveTasks.Set();
                }
                return numberOfActiveDownloadTask;
            }
        }

        void downloadTask_TraceMessage(object sender, FirmwareDownloadTraceEventArgs e)
        {
            SendTraceMessage(sender, e.Message, e.EventType, e.Level, e.Category);
        } // Function

        void downloadTask_DownloadEvent(object sender, ProgressEventArgs e)
        {
            // Forwarded unchanged, with the task as sender.
            if (Progress != null)
                Progress(sender, e);
        } // Function

        private void SetDownloadDelay(int delayMS)
        {
            SendTraceMessage(this, string.Format("Updating download delay, new delay={0} ms", delayMS), TraceEventType.Information, TraceLevel.Info, string.Empty);
            lock (firmwareDownloadTasks)
            foreach (var value in firmwareDownloadTasks.Values)
            {
                try
                {
                    value.DownloadDelayMS = delayMS;
                }
                catch (Exception e)
                {
                    // Each task is set inside its own try, so an exception in one is logged and
                    // the others still get the new delay.
                    SendTraceMessage(this, string.Format("Exception while setting download delay: {0}", e.ToString()), TraceEventType.Information, TraceLevel.Info, string.Empty);
                }
            }
        } // Function

        private void SendTraceMessage(string source, string message, TraceEventType eventType, TraceLevel level, string category)
        {
            // Both branches pass the fixed category "FirmwareDownloader", so the category argument
            // has no effect on the output.
            if (string.IsNullOrEmpty(category))
            {
                FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(source, message, eventType, level, "FirmwareDownloader");
            }
            else
            {
                FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(source, message, eventType, level,"FirmwareDownloader");
            }
        } // Function

        private string GetTraceSource(FirmwareDownloadTask task)
        {
            if (task != null && task.LicopConnection != null)
                return task.LicopConnection.Address;
            else
                return "FirmwareDownloader";
        } // Function

        private void SendTraceMessage(object sender, string message, TraceEventType eventType, TraceLevel level, string category)
        {
            string source = "FirmwareDownloader";
            // Any sender that is not a download task, including this object, is traced under the
            // class name.
            if (sender != null && sender is FirmwareDownloadTask)
            {
                source = GetTraceSource(sender as FirmwareDownloadTask);
            }
            SendTraceMessage(source, message, eventType, level, category);
        } // Function

        /// <summary>
        /// Aborts the firmware download on the specified module
        /// </summary>
        /// <param name="moduleUniqueIdentifier"></param>
        public bool FirmwareFileDownloadAbort(string moduleUniqueIdentifier)
        {
            if (moduleUniqueIdentifier != null && firmwareDownloadTasks.ContainsKey(moduleUniqueIdentifier))
            {
                // Frees the slot before aborting. The entry stays in the dictionary, so the target
                // stays blocked for new downloads until FirmwareDownloadTaskRemove clears it.
                lock (firmwareDownloadTasks)
                if (firmwareDownloadTasks.ContainsKey(moduleUniqueIdentifier) && releasedDownloadTargets.Add(moduleUniqueIdentifier))
                    DecreaseNumberOfDownloadTasks( GetTraceSource(firmwareDownloadTasks[moduleUniqueIdentifier]));
                firmwareDownloadTasks[moduleUniqueIdentifier].AbortDownload();
            }
            // Returns true for unknown or null identifiers as well.
            return true;
        }   // Function

        /// <summary>
        /// Aborts all download tasks and releases them. Do not use the object after calling this function.
        /// </summary>
        public void Dispose()
        {
            foreach (var obj in new List<FirmwareDownloadTask>(firmwareDownloadTasks.Values))
            {
                obj.AbortDownload();
                // Unsubscribed so aborted tasks raise no further Progress events.
                obj.DownloadEvent -= downloadTask_DownloadEvent;
            }
            
            firmwareDownloadTasks.Clear();
        }

        /// <summary>
        /// Download task is destroyed on a module. Later, a new download can be started on the module.
        /// </summary>
        /// <param name="moduleUniqueIdentifier"></param>
        public bool FirmwareDownloadTaskRemove(string moduleUniqueIdentifier)
        {
            // An abort removes the task on its own thread while the aborted monitor thread removes
            // it too, so the check and the removal are done under one lock.
            lock (firmwareDownloadTasks)
            if (!string.IsNullOrEmpty(moduleUniqueIdentifier) && firmwareDownloadTasks.ContainsKey(moduleUniqueIdentifier))
            {
                // Frees the slot unless an abort already freed it, and unsubscribes before the entry is removed. After that,
                // FirmwareFileDownload accepts the same key again.
                if (!releasedDownloadTargets.Remove(moduleUniqueIdentifier))
                    DecreaseNumberOfDownloadTasks(GetTraceSource(firmwareDownloadTasks[moduleUniqueIdentifier]));
                firmwareDownloadTasks[moduleUniqueIdentifier].DownloadEvent -= downloadTask_DownloadEvent;
                firmwareDownloadTasks.Remove(moduleUniqueIdentifier);
            }
            return true;
        }   // Function


    } // Class
} // Namespace
