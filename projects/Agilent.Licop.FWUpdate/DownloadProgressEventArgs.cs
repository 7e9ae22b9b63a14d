using System;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// The state of one firmware download as the module reports it (LOAD:STAT?) or the download
    /// task sees it: state, percent, message, the file and the module. A task data keeps one
    /// instance as LastDownloadProgress and copies each new report into it, so views bound to it
    /// see the changes.
    /// </summary>
    public class DownloadProgressEventArgs : ThreadSafeNotifyPropertyChanged
    {
        /// <summary>
        /// The download states; the ERR values tell why the module refused or failed the flash.
        /// </summary>
        public enum LCDownloadState
        {
            Unknown,
            ErasingFlash,
            Programming,
            Verifying,
            Done,
            Error,
            ERRSyntaxError,
            ERRDownloadVerificationFailed,
            ERRFlashErasureFailed,
            ERRFlashWriteAccessFailed,
            ERRSelectedAddressInvalid,
            ERRFlashInfoBlockInvalid,
            ERRModuleTypeMismatch,
            ERRSWDoesNotSupportHWRequirements,
            ERRBibopConnectionFailure,
            ERRInternalError,
            ERRBCRCommunication,
            ERRBCRNotReady,
            ERRBCRBadCommand,
            ERRBCRInternal,
            ERRBCRTimeout,
            FinishedProcedure
        }

        /// <summary>
        /// Time passed since the download started and the estimated time left.
        /// </summary>
        public class TimeEstimation
        {
            public TimeEstimation()
                : this(TimeSpan.Zero, TimeSpan.Zero)
            {
            }

            public TimeEstimation(TimeSpan passed, TimeSpan leftOver)
            {
                Passed = passed;
                LeftOver = leftOver;
            }

            public TimeSpan Passed { get; private set; }
            public TimeSpan LeftOver { get; private set; }

            public override string ToString()
            {
                return string.Format("passed {0:hh\\:mm\\:ss}, left {1:hh\\:mm\\:ss}", Passed, LeftOver);
            }
        }

        private int progressPercentValue;
        private LCDownloadState downloadState;
        private string message;

        public DownloadProgressEventArgs()
            : this(0, LCDownloadState.Unknown, string.Empty, string.Empty, new TimeEstimation())
        {
        }

        public DownloadProgressEventArgs(int progressPercentValue, LCDownloadState downloadState, string message, string fileName, TimeEstimation progressTime)
        {
            this.progressPercentValue = progressPercentValue;
            this.downloadState = downloadState;
            this.message = message;
            FileName = fileName;
            ProgressTime = progressTime;
            FormattedMessage = message;
            ModuleType = string.Empty;
            ModuleSerial = string.Empty;
            ChannelName = string.Empty;
        }

        public int ProgressPercentValue
        {
            get { return progressPercentValue; }
            set
            {
                if (progressPercentValue != value)
                {
                    progressPercentValue = value;
                    RaisePropertyChanged("ProgressPercentValue");
                }
            }
        }

        public LCDownloadState DownloadState
        {
            get { return downloadState; }
            set
            {
                if (downloadState != value)
                {
                    downloadState = value;
                    RaisePropertyChanged("DownloadState");
                }
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                if (message != value)
                {
                    message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }

        public string FormattedMessage { get; set; }
        public string FileName { get; set; }
        public TimeEstimation ProgressTime { get; set; }
        public int ModuleID { get; set; }
        public string ModuleType { get; set; }
        public string ModuleSerial { get; set; }
        public string ChannelName { get; set; }
        public int ChannelID { get; set; }

        /// <summary>
        /// True for Error and every ERR state.
        /// </summary>
        public bool HasErrorDownloadState
        {
            get { return downloadState >= LCDownloadState.Error && downloadState != LCDownloadState.FinishedProcedure; }
        }

        /// <summary>
        /// Takes over all values of another report; a null report resets to the start state.
        /// </summary>
        public void Apply(DownloadProgressEventArgs other)
        {
            if (other == null)
            {
                other = new DownloadProgressEventArgs();
            }

            FileName = other.FileName;
            ProgressTime = other.ProgressTime;
            FormattedMessage = other.FormattedMessage;
            ModuleID = other.ModuleID;
            ModuleType = other.ModuleType;
            ModuleSerial = other.ModuleSerial;
            ChannelName = other.ChannelName;
            ChannelID = other.ChannelID;
            Message = other.Message;
            ProgressPercentValue = other.ProgressPercentValue;
            DownloadState = other.DownloadState;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}% {2}", downloadState, progressPercentValue, message);
        }
    }
}
