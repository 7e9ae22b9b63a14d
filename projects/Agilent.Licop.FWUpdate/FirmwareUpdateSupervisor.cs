/*
 * Drives one firmware update run over an instrument connection and reports it through
 * PropertyChanged and three events. A caller first connects with EstablishLicopConnection, which
 * also replaces ModulesInformation, then queues tasks with AddTaskData and starts them with
 * ExecuteTasks. The run happens on a background thread: RunTasks works through a snapshot in
 * order, and RunTask dispatches each task by its kind to RunDownload, Download and Boot, which
 * block on worker callbacks and download progress events. The connector's timeout event sets
 * IsConnectionLost, which these steps poll in order to give up. Boot may reconnect through
 * EstablishLicopConnection, so Progress, OverallProgress and PropertyChanged can fire off the
 * caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// Runs the firmware update of one instrument: connects to it (refusing or asking when another
    /// controller uses it, setting the occupy flag), reads its modules, and works off the download
    /// tasks one after the other on a thread of its own. A task reboots its module into the system
    /// that takes the firmware (resident for main firmware, main for resident firmware), sends the
    /// files and reboots the module back; a module that refuses a reboot command is updated in the
    /// system it runs (the reboot is skipped).
    /// </summary>
    public class FirmwareUpdateSupervisor : ThreadSafeNotifyPropertyChanged
    {
        private const string LogSubject = "Supervisor";
        /// <summary>
        /// Two minutes, used both as the reconnect timeout and as the wait for a module to reappear
        /// after a reboot.
        /// </summary>
        private const int BootTimeoutMS = 120000;
        /// <summary>
        /// Handed to the worker that sends a reboot command.
        /// </summary>
        private const int WaitAfterBootCommandMS = 2000;
        /// <summary>
        /// Thirty minutes for a whole file download, which Download checks every half second.
        /// </summary>
        private const int DownloadTimeoutMS = 30 * 60 * 1000;
        /// <summary>
        /// Delay handed to FirmwareFileDownload when it starts a download.
        /// </summary>
        private const int InitialDownloadDelayMS = 10;

        private readonly FirmwareFilesProvider firmwareFilesProvider;
        private readonly FirmwareDownloader firmwareDownloader;
        /// <summary>
        /// Shared between the caller and the run thread. AddTaskData, Reset and ExecuteTasks all
        /// lock on the list itself.
        /// </summary>
        private readonly List<FirmwareDownloadTaskData> tasks;
        private AgilentNETLICOPConnector licopConnector;
        /// <summary>
        /// Starts empty. Each connect that gets past the occupy flag replaces it, reconnects inside
        /// Boot included.
        /// </summary>
        private List<FirmwareModuleInformation> modulesInformation;
        private bool isBusy;
        private bool isConnectionLost;
        private int overallProgressPercent;
        private string overallProgressMessage;

        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<FirmwareDownloadOverallProgressEventArgs> OverallProgress;
        public event EventHandler<OtherControllerConnectedEventArgs> OtherControllerConnected;

        /// <summary>
        /// Outcome of a reboot. Booted and Skipped both let the task go on, and BootErrorMessage
        /// turns the others into messages.
        /// </summary>
        private enum BootResult
        {
            Booted,
            Skipped,
            Failed,
            TimedOut,
            ConnectionLost
        }

        public FirmwareUpdateSupervisor(FirmwareFilesProvider firmwareFilesProvider)
        {
            this.firmwareFilesProvider = firmwareFilesProvider;
            firmwareDownloader = new FirmwareDownloader();
            tasks = new List<FirmwareDownloadTaskData>();
            modulesInformation = new List<FirmwareModuleInformation>();
            overallProgressMessage = string.Empty;
        }

        public AgilentNETLICOPConnector LicopConnector
        {
            get { return licopConnector; }
            set
            {
                if (licopConnector == value)
                {
                    return;
                }

                if (licopConnector != null)
                {
                    // Handlers move with the connector, so a replaced connector can no longer set
                    // IsConnectionLost or raise ModulesInformation here.
                    licopConnector.ConnectionTimeout -= LicopConnector_ConnectionTimeout;
                    licopConnector.StateChanged -= LicopConnector_StateChanged;
                }
                licopConnector = value;
                if (licopConnector != null)
                {
                    licopConnector.ConnectionTimeout += LicopConnector_ConnectionTimeout;
                    licopConnector.StateChanged += LicopConnector_StateChanged;
                }
                RaisePropertyChanged("LicopConnector");
            }
        }

        public List<FirmwareModuleInformation> ModulesInformation
        {
            get { return modulesInformation; }
        }

        /// <summary>
        /// Passed along when the modules are read in EstablishLicopConnection, so a change takes
        /// effect at the next connect.
        /// </summary>
        public bool IsClinicalAllowed { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            private set
            {
                // Notifies only on a real change. ExecuteTasks sets it true and RunTasks sets it
                // false on the run thread.
                if (isBusy != value)
                {
                    isBusy = value;
                    RaisePropertyChanged("IsBusy");
                }
            }
        }

        public bool IsConnectionLost
        {
            get { return isConnectionLost; }
            private set
            {
                // The connector's timeout event sets it and every connection attempt clears it.
                // RunTasks, Download and Boot check it to stop waiting.
                if (isConnectionLost != value)
                {
                    isConnectionLost = value;
                    RaisePropertyChanged("IsConnectionLost");
                }
            }
        }

        public int OverallProgressPercent
        {
            get { return overallProgressPercent; }
        }

        public string OverallProgressMessage
        {
            get { return overallProgressMessage; }
        }

        /// <summary>
        /// Connects the connector (its address is set), checks for other controllers (unless it is
        /// a reconnect after a reboot), sets the occupy flag and reads the modules. The callback
        /// runs once the modules are known. False, with the reason, when the instrument cannot be
        /// used; the connector is then disconnected.
        /// </summary>
        public bool EstablishLicopConnection(int timeoutMS, out string errorMessage, Action callback, bool isReconnect)
        {
            errorMessage = string.Empty;
            AgilentNETLICOPConnector connector = licopConnector;
            // The field is read once, so a replacement of the connector during the call does not
            // switch connectors halfway.
            if (connector == null)
            {
                errorMessage = Strings.FWUpdateErrorConnectionFailure;
                return false;
            }

            // Cleared so that a reconnect inside Boot starts from a live state. The connector's
            // timeout event can set it again.
            IsConnectionLost = false;
            if (!connector.Connected)
            {
                Exception connectError = null;
                bool connected = false;
                // Connect runs on its own background thread so that Join can bound a hanging call.
                // On timeout that thread keeps running, and the connector is disconnected from
                // here.
                Thread connectThread = new Thread(() =>
                {
                    try
                    {
                        connected = connector.Connect();
                    }
                    catch (Exception e)
                    {
                        connectError = e;
                    }
                }) { Name = "FirmwareUpdateSupervisor_Connect", IsBackground = true };
                connectThread.Start();
                if (!connectThread.Join(timeoutMS))
                {
                    SendTraceMessage("Connect timed out", TraceEventType.Error, TraceLevel.Error);
                    errorMessage = Strings.FWUpdateErrorConnectionFailureTimeout;
                    connector.Disconnect();
                    return false;
                }

                // A Connect that returned false, threw, or left the connector unconnected ends
                // here, with the exception text traced when there was one.
                if (!connected || !connector.Connected)
                {
                    SendTraceMessage("Connect failed: " + (connectError == null ? string.Empty : connectError.Message), TraceEventType.Error, TraceLevel.Error);
                    errorMessage = Strings.FWUpdateErrorConnectionFailure;
                    return false;
                }
            }

            // A reconnect from Boot skips the other-controller check, but it still sets the occupy
            // flag again below.
            if (!isReconnect && !CheckOtherControllers(connector, out errorMessage))
            {
                connector.Disconnect();
                return false;
            }

            // A failure to set the occupy flag refuses the instrument and disconnects.
            if (!FirmwareDownloadUtilities.SetOccupyFlag(connector))
            {
                errorMessage = Strings.FWUpdateErrorConnectionFailureSetOccupyFlag;
                connector.Disconnect();
                return false;
            }

            List<FirmwareModuleInformation> leonardoModulesInformation;
            // The module list is read again from the instrument, with IsClinicalAllowed and the
            // files provider passed along, and it replaces the previous list.
            modulesInformation = FirmwareDownloadUtilities.GetFirmwareDownloadModulesInformation(connector, true, false, IsClinicalAllowed,
                                                                                                 firmwareFilesProvider, out leonardoModulesInformation);
            RaisePropertyChanged("ModulesInformation");
            SetOverallProgress(0, string.Empty);

            if (callback != null)
            {
                // Runs synchronously on the calling thread, after the modules are known and before
                // the result is returned.
                callback();
            }

            // Can be false with an empty errorMessage when the connection dropped after the
            // modules were read.
            return connector.Connected;
        }

        /// <summary>
        /// Queues a task; tasks run in the order they were added.
        /// </summary>
        public void AddTaskData(FirmwareDownloadTaskData taskData)
        {
            if (taskData == null)
            {
                return;
            }

            lock (tasks)
            {
                // Queuing a task that is already queued does nothing, not even a state reset.
                if (!tasks.Contains(taskData))
                {
                    taskData.State = FirmwareDownloadTaskDataState.Pending;
                    tasks.Add(taskData);
                }
            }
        }

        /// <summary>
        /// Forgets the queued tasks (not while they run).
        /// </summary>
        public void Reset()
        {
            // A call during a run is ignored and the queue is left as it is.
            if (IsBusy)
            {
                return;
            }

            lock (tasks)
            {
                tasks.Clear();
            }
            SetOverallProgress(0, string.Empty);
        }

        /// <summary>
        /// Starts working off the queued tasks and returns; IsBusy tells when they are done.
        /// </summary>
        public void ExecuteTasks()
        {
            if (IsBusy)
            {
                return;
            }

            List<FirmwareDownloadTaskData> queue;
            lock (tasks)
            {
                // The run works on a copy, so tasks added or cleared later do not affect it. The
                // queue itself is not emptied, so the same tasks run again on the next call unless
                // Reset is called first.
                queue = new List<FirmwareDownloadTaskData>(tasks);
            }
            if (queue.Count == 0)
            {
                // With nothing queued IsBusy never turns true, so a caller waiting for it to drop
                // sees no change.
                return;
            }

            // Set before the thread starts, so a second call right away returns at the check
            // above.
            IsBusy = true;
            Thread thread = new Thread(() => RunTasks(queue)) { Name = "FirmwareUpdateSupervisor_Execute", IsBackground = true };
            thread.Start();
        }

        private void RunTasks(List<FirmwareDownloadTaskData> queue)
        {
            bool anyError = false;
            try
            {
                FirmwareUpdateLog.Instance.Add(TraceLevel.Info, LogSubject, Strings.FWUpdateLogStart);
                SetOverallProgress(0, Strings.FWDownloadOverallStartingUpdate);
                for (int i = 0; i < queue.Count; i++)
                {
                    FirmwareDownloadTaskData taskData = queue[i];
                    // Once the connection is lost, every remaining task is marked ConnectionLost
                    // and Aborted without being tried.
                    if (IsConnectionLost || licopConnector == null || !licopConnector.Connected)
                    {
                        taskData.CurrentUpdateStep = FirmwareUpdateStepType.ConnectionLost;
                        taskData.State = FirmwareDownloadTaskDataState.Aborted;
                        anyError = true;
                        continue;
                    }

                    if (!RunTask(taskData, i, queue.Count))
                    {
                        anyError = true;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the loop, and the tasks after it keep whatever state they
                // had.
                anyError = true;
                SendTraceMessage(e.ToString(), TraceEventType.Error, TraceLevel.Error);
            }
            finally
            {
                string message = anyError ? Strings.FWUpdateStatusFinishedWithError : Strings.FWDownloadOverallFinishedProcess;
                FirmwareUpdateLog.Instance.Add(anyError ? TraceLevel.Error : TraceLevel.Info, LogSubject, anyError ? Strings.FWUpdateError : Strings.FWUpdateFinished);
                // Always reached, even after an exception: progress goes to 100 with a success or
                // error message, and IsBusy drops.
                SetOverallProgress(100, message);
                IsBusy = false;
            }
        }

        private bool RunTask(FirmwareDownloadTaskData taskData, int index, int count)
        {
            SendTraceMessage("Starting task " + taskData, TraceEventType.Information, TraceLevel.Info);
            // Every task is marked Executing and Started before its kind is examined,
            // DeviceNotUpdatable included.
            taskData.State = FirmwareDownloadTaskDataState.Executing;
            taskData.CurrentUpdateStep = FirmwareUpdateStepType.Started;
            string errorMessage = null;

            switch (taskData.DownloadKind)
            {
                case FirmwareDownloadKind.DeviceNotUpdatable:
                    // Counts as success but returns before the Finished step, so the task stays at
                    // DeviceNotUpdatable.
                    taskData.CurrentUpdateStep = FirmwareUpdateStepType.DeviceNotUpdatable;
                    taskData.State = FirmwareDownloadTaskDataState.Done;
                    return true;

                case FirmwareDownloadKind.BootIntoMain:
                case FirmwareDownloadKind.BootIntoMainAfterDownload:
                    // The overall bar starts this task at 0 percent. The third of four tasks
                    // (index 2) starts at 200 / 4 = 50.
                    SetOverallProgress(index, count, 0, Strings.FWDownloadOverallSwitchResidentIntoMainMode);
                    taskData.CurrentUpdateStep = FirmwareUpdateStepType.RebootMain;
                    // A missing or refused boot command counts as Skipped, which yields no error.
                    errorMessage = BootErrorMessage(Boot(taskData.BootMainCommand), true);
                    break;

                case FirmwareDownloadKind.SpecificAfterMain:
                    // Without files errorMessage stays null, and the task is reported Finished.
                    if (taskData.FirmwareFileNames.Count > 0)
                    {
                        SetOverallProgress(index, count, 0, Strings.FWDownloadOverallUpdatingSpecificFirmware);
                        taskData.CurrentUpdateStep = FirmwareUpdateStepType.DownloadSpecific;
                        errorMessage = Download(taskData, index, count);
                    }
                    break;

                case FirmwareDownloadKind.CanSlave:
                case FirmwareDownloadKind.ResidentCanSlave:
                    SetOverallProgress(index, count, 0, Strings.FWDownloadOverallUpdatingCANSlaves);
                    taskData.CurrentUpdateStep = FirmwareUpdateStepType.DownloadMain;
                    errorMessage = Download(taskData, index, count);
                    break;

                // The resident kinds download in the main system. Every other kind falls to
                // default and is handled as main firmware.
                case FirmwareDownloadKind.RegularResident:
                case FirmwareDownloadKind.RegularResidentAfterMain:
                case FirmwareDownloadKind.CAPResident:
                    errorMessage = RunDownload(taskData, false, index, count);
                    break;

                default:
                    errorMessage = RunDownload(taskData, true, index, count);
                    break;
            }

            // Versions are read again after every task, failed ones too, as long as the connection
            // is up.
            if (licopConnector != null && licopConnector.Connected && taskData.ModuleInformation != null)
            {
                FirmwareDownloadUtilities.UpdateFirmwareVersions(licopConnector, taskData.ModuleInformation);
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                taskData.CurrentUpdateStep = FirmwareUpdateStepType.Finished;
                taskData.State = FirmwareDownloadTaskDataState.Done;
                FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, Strings.FWUpdateSuccess);
                return true;
            }

            // The same text is stored as both error messages of the task.
            taskData.SetErrorMessages(errorMessage, errorMessage);
            // The flag set by the connector's timeout event tells a lost connection apart from an
            // ordinary failure.
            taskData.CurrentUpdateStep = IsConnectionLost ? FirmwareUpdateStepType.ConnectionLost : FirmwareUpdateStepType.FinishedWithError;
            taskData.State = FirmwareDownloadTaskDataState.Aborted;
            FirmwareUpdateLog.Instance.Add(TraceLevel.Error, taskData.Serial, errorMessage);
            SendTraceMessage(string.Format("Task {0} failed: {1}", taskData, errorMessage), TraceEventType.Error, TraceLevel.Error);
            return false;
        }

        /// <summary>
        /// Main firmware is written in the resident system, resident firmware in the main system:
        /// reboot there, download, and (main firmware) reboot back into the main system.
        /// </summary>
        private string RunDownload(FirmwareDownloadTaskData taskData, bool isMain, int index, int count)
        {
            // No files means nothing to do, so the result is null and RunTask reports the task
            // Finished.
            if (taskData.FirmwareFileNames.Count == 0)
            {
                return null;
            }

            SetOverallProgress(index, count, 0, isMain ? Strings.FWDownloadOverallUpdatingMainFirmware : Strings.FWDownloadOverallUpdatingResidentFirmware);
            bool bootedBefore = false;
            // For main firmware, a module in main transfer mode is first rebooted into resident. A
            // module already in resident mode is written in place, and bootedBefore stays false.
            if (isMain && taskData.CurrentFirmwareXFERMode == FirmwareXFERModeType.Main)
            {
                taskData.CurrentUpdateStep = FirmwareUpdateStepType.RebootResidentBeforeDownloadMain;
                BootResult result = Boot(taskData.BootResidentCommand);
                if (result == BootResult.Skipped)
                {
                    taskData.CurrentUpdateStep = FirmwareUpdateStepType.RebootResidentSkipped;
                }
                else if (result != BootResult.Booted)
                {
                    return BootErrorMessage(result, false);
                }
                else
                {
                    bootedBefore = true;
                    // Later steps address the module by the identifier it has after the reboot.
                    taskData.DownloadTarget = taskData.BootResidentCommand.ModuleUniqueIdentifierAfterBoot;
                }
            }
            else if (!isMain && taskData.CurrentFirmwareXFERMode == FirmwareXFERModeType.Resident)
            {
                // Resident firmware mirrors this with a reboot into main, but nothing reboots the
                // module back afterwards.
                taskData.CurrentUpdateStep = FirmwareUpdateStepType.RebootMainBeforeDownloadResident;
                BootResult result = Boot(taskData.BootMainCommand);
                if (result == BootResult.Skipped)
                {
                    taskData.CurrentUpdateStep = FirmwareUpdateStepType.RebootMainSkipped;
                }
                else if (result != BootResult.Booted)
                {
                    return BootErrorMessage(result, true);
                }
                else
                {
                    taskData.DownloadTarget = taskData.BootMainCommand.ModuleUniqueIdentifierAfterBoot;
                }
            }

            taskData.CurrentUpdateStep = isMain ? FirmwareUpdateStepType.DownloadMain : FirmwareUpdateStepType.DownloadResident;
            string errorMessage = Download(taskData, index, count);
            // Resident downloads end here, and so do failed downloads of either kind. A failed
            // main download therefore leaves the module in its resident system.
            if (!string.IsNullOrEmpty(errorMessage) || !isMain)
            {
                return errorMessage;
            }

            // No reboot into resident happened, because it was skipped or not needed, so there is
            // nothing to reboot back from.
            if (!bootedBefore)
            {
                taskData.CurrentUpdateStep = FirmwareUpdateStepType.RebootMainSkipped;
                return null;
            }

            // Full path for a module in main mode: reboot to resident, target becomes the resident
            // identifier, download, reboot to main, target becomes the main identifier again.
            taskData.CurrentUpdateStep = FirmwareUpdateStepType.RebootMain;
            BootResult bootResult = Boot(taskData.BootMainCommand);
            if (bootResult == BootResult.Booted)
            {
                taskData.DownloadTarget = taskData.BootMainCommand.ModuleUniqueIdentifierAfterBoot;
            }
            // A refused reboot back counts as success, just as Skipped does elsewhere.
            return bootResult == BootResult.Booted || bootResult == BootResult.Skipped ? null : BootErrorMessage(bootResult, true);
        }

        /// <summary>
        /// Sends the files of the task and waits until the download task reports its end. Null
        /// when the module took them, else the reason.
        /// </summary>
        private string Download(FirmwareDownloadTaskData taskData, int index, int count)
        {
            // The FinishedProcedure event signals it. lastState keeps the state reported just
            // before that event, and that state decides success.
            ManualResetEvent finished = new ManualResetEvent(false);
            DownloadProgressEventArgs lastState = null;
            EventHandler<ProgressEventArgs> handler = (sender, e) =>
            {
                // The downloader reports for any task. Events of other tasks or without data are
                // ignored and not forwarded.
                if (e.TaskData != taskData || e.EventData == null)
                {
                    return;
                }

                if (e.EventData.DownloadState == DownloadProgressEventArgs.LCDownloadState.FinishedProcedure)
                {
                    finished.Set();
                }
                else
                {
                    lastState = e.EventData;
                    if (e.EventData.DownloadState == DownloadProgressEventArgs.LCDownloadState.Programming)
                    {
                        // Only Programming events move the overall bar, and they keep the current
                        // message. Task index 1 of 4 at 50 percent gives (100 + 50) / 4 = 37.
                        SetOverallProgress(index, count, e.EventData.ProgressPercentValue, overallProgressMessage);
                    }
                }

                // Every matching event, FinishedProcedure included, is forwarded to Progress on
                // the thread that raised it.
                EventHandler<ProgressEventArgs> progress = Progress;
                if (progress != null)
                {
                    progress(this, e);
                }
            };

            // Subscribed before the download starts so that no early event is missed, and removed
            // in finally on every exit.
            firmwareDownloader.Progress += handler;
            try
            {
                // A false return fails the task at once, without waiting for any event.
                if (!firmwareDownloader.FirmwareFileDownload(licopConnector, taskData, InitialDownloadDelayMS))
                {
                    return Strings.FWDownloadCannotOpenLD;
                }

                DateTime deadline = DateTime.Now.AddMilliseconds(DownloadTimeoutMS);
                // Checks every 500 ms so that a lost connection or the 30-minute deadline is
                // noticed while no end event has come. Either one aborts the download on the
                // current target.
                while (!finished.WaitOne(500))
                {
                    if (IsConnectionLost || !licopConnector.Connected)
                    {
                        firmwareDownloader.FirmwareFileDownloadAbort(taskData.DownloadTarget);
                        return Strings.ConnectionLost;
                    }
                    if (DateTime.Now > deadline)
                    {
                        firmwareDownloader.FirmwareFileDownloadAbort(taskData.DownloadTarget);
                        return Strings.FWUpdateUpdateNotFinishedInTime;
                    }
                }
            }
            finally
            {
                firmwareDownloader.Progress -= handler;
            }

            // Success only when the last state before FinishedProcedure is Done. Any other end
            // state counts as a failure.
            if (lastState != null && lastState.DownloadState == DownloadProgressEventArgs.LCDownloadState.Done)
            {
                return null;
            }

            // The last state's own message is preferred. A generic download error covers an empty
            // message or no state at all.
            return lastState == null || string.IsNullOrEmpty(lastState.Message) ? Strings.FWDownloadFinishedWithDownloadError : lastState.Message;
        }

        /// <summary>
        /// Sends a reboot command and waits until the module shows up as it runs afterwards
        /// (reconnecting when the reboot took the connection down). A module that refuses the
        /// command has no such reboot: Skipped.
        /// </summary>
        private BootResult Boot(LicopBootCommand command)
        {
            // Without a command to send, the module has no such reboot.
            if (command == null || string.IsNullOrEmpty(command.Command))
            {
                return BootResult.Skipped;
            }

            LCReplyData reply = SendCommand(command, WaitAfterBootCommandMS);
            // A missing or rejected reply means a lost connection when the connector is gone or
            // down, and a refusal otherwise.
            if (reply == null || !reply.IsAcceptedCommand)
            {
                if (licopConnector == null || !licopConnector.Connected || IsConnectionLost)
                {
                    return BootResult.ConnectionLost;
                }
                SendTraceMessage(string.Format("Module \"{0}\" refused \"{1}\", reboot skipped", command.ModuleUniqueIdentifier, command.Command), TraceEventType.Information, TraceLevel.Info);
                return BootResult.Skipped;
            }

            // Without an identifier to wait for, an accepted command counts as booted at once.
            if (string.IsNullOrEmpty(command.ModuleUniqueIdentifierAfterBoot))
            {
                return BootResult.Booted;
            }

            if (!licopConnector.Connected || IsConnectionLost)
            {
                // The module that rebooted carried the connection.
                string errorMessage;
                // Disconnected first so that the reconnect starts from a disconnected connector.
                // The reconnect skips the other-controller check but sets the occupy flag and
                // replaces ModulesInformation again.
                licopConnector.Disconnect();
                if (!EstablishLicopConnection(BootTimeoutMS, out errorMessage, null, true))
                {
                    return BootResult.ConnectionLost;
                }
            }

            ManualResetEvent waited = new ManualResetEvent(false);
            bool timedOut = true;
            WaitForModuleWorker worker = new WaitForModuleWorker(licopConnector, command.ModuleUniqueIdentifierAfterBoot, BootTimeoutMS, null);
            worker.FinishedWaiting += (sender, e) =>
            {
                timedOut = e.TimedOut;
                waited.Set();
            };
            worker.Start();
            // Blocks the run thread until the worker raises FinishedWaiting. The worker was given
            // the two-minute boot timeout.
            waited.WaitOne();
            return timedOut ? BootResult.TimedOut : BootResult.Booted;
        }

        private static string BootErrorMessage(BootResult result, bool intoMain)
        {
            // Booted and Skipped produce no error. For the rest, intoMain picks the main or the
            // resident wording, and the default case covers any result without its own case.
            switch (result)
            {
                case BootResult.Booted:
                case BootResult.Skipped:
                    return null;
                case BootResult.TimedOut:
                    return intoMain ? Strings.FWDownloadTimeoutErrorBootMain : Strings.FWDownloadTimeoutErrorBootResident;
                case BootResult.ConnectionLost:
                    return Strings.ConnectionLost;
                default:
                    return intoMain ? Strings.FWDownloadErrorBootMain : Strings.FWDownloadErrorBootResident;
            }
        }

        private LCReplyData SendCommand(LicopCommand command, int waitAfterCommandMS)
        {
            // Turns the worker's callback into a blocking call. The reply is whatever the worker
            // reported and may be null.
            ManualResetEvent done = new ManualResetEvent(false);
            LCReplyData reply = null;
            SendCommandWorker worker = new SendCommandWorker(licopConnector, command, waitAfterCommandMS, null);
            worker.CommandFinished += (sender, e) =>
            {
                reply = e.Reply;
                done.Set();
            };
            worker.Start();
            done.WaitOne();
            return reply;
        }

        /// <summary>
        /// Another controller connected, a lock by another controller or a running test or
        /// analysis is put to the handlers of OtherControllerConnected, which may refuse it.
        /// Without a handler such an instrument is refused.
        /// </summary>
        private bool CheckOtherControllers(AgilentNETLICOPConnector connector, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Each condition found is added as a flag. Zero means none was found, and the
            // instrument is accepted.
            OtherControllerState state = 0;
            List<string> otherAddresses = new List<string>();
            string lockedByAddress;
            if (FirmwareDownloadUtilities.IsInstrumentAlreadyConnected(connector, out lockedByAddress))
            {
                state |= OtherControllerState.OtherControllerConnected;
                // Only the address from the already-connected check is collected.
                if (!string.IsNullOrEmpty(lockedByAddress))
                {
                    otherAddresses.Add(lockedByAddress);
                }
            }
            if (FirmwareDownloadUtilities.IsInstrumentOccupiedByAnotherController(connector))
            {
                state |= OtherControllerState.LockedByAnotherController;
            }
            if (FirmwareDownloadUtilities.IsTestOrAnalysisRunning(connector))
            {
                state |= OtherControllerState.TestOrAnalysisRunning;
            }
            if (state == 0)
            {
                return true;
            }

            // DoDisconnect starts true, so with no handler, or with handlers that leave it
            // unchanged, the instrument is refused. A handler clears it to go on.
            OtherControllerConnectedEventArgs e = new OtherControllerConnectedEventArgs(state, otherAddresses) { DoDisconnect = true };
            EventHandler<OtherControllerConnectedEventArgs> handler = OtherControllerConnected;
            if (handler != null)
            {
                handler(this, e);
            }
            if (!e.DoDisconnect)
            {
                return true;
            }

            // A handler's message wins. Otherwise the first collected address is named, and
            // otherwise a generic message is used.
            errorMessage = !string.IsNullOrEmpty(e.Message) ? e.Message :
                           otherAddresses.Count > 0 ? string.Format(Strings.InstrumentLockedByAnotherControllerWithAddress, otherAddresses[0]) :
                           Strings.InstrumentLockedByAnotherController;
            SendTraceMessage("Refused: " + state, TraceEventType.Warning, TraceLevel.Warning);
            return false;
        }

        private void SetOverallProgress(int taskIndex, int taskCount, int taskPercent, string message)
        {
            // Overall percent is (index * 100 + task percent) / count in integer division, with
            // Math.Max guarding a zero count. Index 2 of 3 at 0 percent gives 66.
            SetOverallProgress((taskIndex * 100 + taskPercent) / Math.Max(1, taskCount), message);
        }

        private void SetOverallProgress(int percent, string message)
        {
            // Clamped to 0..100, and a null message becomes empty, before both properties and
            // OverallProgress are raised.
            overallProgressPercent = Math.Max(0, Math.Min(100, percent));
            overallProgressMessage = message ?? string.Empty;
            RaisePropertyChanged("OverallProgressPercent");
            RaisePropertyChanged("OverallProgressMessage");
            EventHandler<FirmwareDownloadOverallProgressEventArgs> handler = OverallProgress;
            if (handler != null)
            {
                handler(this, new FirmwareDownloadOverallProgressEventArgs(overallProgressPercent, overallProgressMessage));
            }
        }

        private void LicopConnector_ConnectionTimeout(object sender, ConnectEventArgs e)
        {
            // Only sets the flag. RunTasks, Download and Boot react at their next check, and
            // EstablishLicopConnection clears it.
            IsConnectionLost = true;
        }

        /// <summary>
        /// A closed connection leaves no modules to show: the grid then shows the offline modules.
        /// </summary>
        private void LicopConnector_StateChanged(object sender, ConnectStateEventArgs e)
        {
            if (licopConnector != null && licopConnector.State == ConnectionState.Disconnected)
            {
                // The list itself is not cleared here; only the notification is raised.
                RaisePropertyChanged("ModulesInformation");
            }
        }

        private void SendTraceMessage(string message, TraceEventType eventType, TraceLevel level)
        {
            // Without a connector the trace carries an empty address.
            FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this, licopConnector == null ? string.Empty : licopConnector.Address,
                                                                       message, eventType, level, "FirmwareUpdateSupervisor");
        }
    }
}
