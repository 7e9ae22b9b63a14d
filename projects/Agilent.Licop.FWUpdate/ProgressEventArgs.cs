using System;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// This class wraps the events that the UI uses to knows the progress of the firmware update task.
    /// <see cref="FirmwareDownloadTask.DownloadEvent"/> is reused so that each time there is an update, we simply
    /// wrap the event data coming from it and send it to the UI.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        DownloadProgressEventArgs eventData;
        FirmwareDownloadTaskData taskData;

        /// <summary>
        /// Save the event data from <see cref="FirmwareDownloadTask.DownloadEvent"/>. Also, it saves your progress with the
        /// <paramref name="taskData"/> parameter so that requst to <see cref="FirmwareDownloadTask.DownloadEvent"/> can
        /// distinguish which download is executing this block of code. 
        /// </summary>
        /// <param name="eventData">From firmware download task</param>
        /// <param name="taskData">Save this so that <see cref="FirmwareDownloadTask.DownloadEvent"/> knows which task is sending
        /// progress event.</param>
        public ProgressEventArgs(DownloadProgressEventArgs eventData, FirmwareDownloadTaskData taskData)
        {
            this.eventData = eventData;
            this.taskData = taskData;
            if (this.taskData != null)
            {
                // Records the newest progress on the shared task data so its holder can read the
                // last state without keeping the event. Nothing is stored when no task data is
                // given.
                this.taskData.LastDownloadProgress = eventData;
            }
        }

        /// <summary>
        /// Get the event data from <see cref="DownloadProgressEventArgs"/> argument in <see cref="FirmwareDownloadTask.DownloadEvent"/>
        /// </summary>
        public DownloadProgressEventArgs EventData
        {
            get { return eventData; }
        }

        /// <summary>
        /// Get the task data from <see cref="FirmwareDownloader.FirmwareFileDownload.taskData"/>
        /// </summary>
        public FirmwareDownloadTaskData TaskData
        {
            get { return taskData; }
        }

        /// <summary>
        /// Indicates that the download state is not in an error state.
        /// It CANNOT be used to detect the failed tasks (Agilent moduel LC) due to a change of intellisas internal
        /// download state - set to 'ERRInternalError' in 'outerr' during service menu flash update and 'finished' is missing.
        /// Is 'true' if <see cref="EventData"/> is null;
        /// </summary>
        public bool HasErrorDownloadState
        {
            get
            {
                // A null event skips the switch and reaches the final return, so missing event
                // data counts as an error state.
                if (eventData != null)
                {
                    switch (eventData.DownloadState)
                    {
                        // States of a download that is still running or has completed normally.
                        case DownloadProgressEventArgs.LCDownloadState.Unknown:
                        case DownloadProgressEventArgs.LCDownloadState.ErasingFlash:
                        case DownloadProgressEventArgs.LCDownloadState.Programming:
                        case DownloadProgressEventArgs.LCDownloadState.Verifying:
                        case DownloadProgressEventArgs.LCDownloadState.Done:
                            return false;

                        case DownloadProgressEventArgs.LCDownloadState.Error:
                        case DownloadProgressEventArgs.LCDownloadState.ERRSyntaxError:
                        case DownloadProgressEventArgs.LCDownloadState.ERRDownloadVerificationFailed:
                        case DownloadProgressEventArgs.LCDownloadState.ERRFlashErasureFailed:
                        case DownloadProgressEventArgs.LCDownloadState.ERRFlashWriteAccessFailed:
                        case DownloadProgressEventArgs.LCDownloadState.ERRSelectedAddressInvalid:
                        case DownloadProgressEventArgs.LCDownloadState.ERRFlashInfoBlockInvalid:
                        case DownloadProgressEventArgs.LCDownloadState.ERRModuleTypeMismatch:
                        case DownloadProgressEventArgs.LCDownloadState.ERRSWDoesNotSupportHWRequirements:
                        case DownloadProgressEventArgs.LCDownloadState.ERRBibopConnectionFailure:
                        case DownloadProgressEventArgs.LCDownloadState.ERRInternalError:
                        case DownloadProgressEventArgs.LCDownloadState.ERRBCRCommunication:
                        case DownloadProgressEventArgs.LCDownloadState.ERRBCRNotReady:
                        case DownloadProgressEventArgs.LCDownloadState.ERRBCRBadCommand:
                        case DownloadProgressEventArgs.LCDownloadState.ERRBCRInternal:
                        case DownloadProgressEventArgs.LCDownloadState.ERRBCRTimeout:
                            return true;

                        // FinishedProcedure is listed apart from the error group, but it is also a
                        // non-error state.
                        case DownloadProgressEventArgs.LCDownloadState.FinishedProcedure:
                            return false;
                    }
                }
                // Any state not named in the switch, and a null event, is reported as an error. A
                // new enum value therefore reads as an error until it is added to one of the
                // groups above.
                return true;
            }
        }
    }
}
