using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// This class provides all necessary methods that are used to manage a firmware download. 
    /// </summary>
    internal class FirmwareDownloadTask
    {
        /// <summary>
        /// Stores the relevant file data used during a firmware download.
        /// </summary>
        private class FileDataInformation
        {
            /// <summary>
            /// The file size in byte.
            /// </summary>
            public int FileSize { get; set; }

            /// <summary>
            /// The offset within the complete firmware data.
            /// </summary>
            public int FileOffset { get; set; }

            /// <summary>
            /// The file name without path.
            /// </summary>
            public string FileName { get; set; }

            /// <summary>
            /// The file name with path.
            /// </summary>
            public string FileNameWithPath { get; set; }

            /// <summary>
            /// Flag the file to be skipped, because e.g. an error occured while sending it to the instrument.
            /// </summary>
            public bool IsSkipped { get; set; }

            /// <summary>
            /// Flag for logging when download of a single file has finished.
            /// </summary>
            public bool IsLogFinishedSent { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="FileDataInformation"/> class.
            /// </summary>
            /// <param name="fileNameWithPath">The file name with its file path.</param>
            /// <param name="fileSize"> The file size.</param>
            /// <param name="fileOffset">The file offset.</param>
            public FileDataInformation(string fileNameWithPath, int fileSize, int fileOffset)
            {
                FileNameWithPath = fileNameWithPath;
                FileName = string.IsNullOrEmpty(fileNameWithPath) ? string.Empty : Path.GetFileName(fileNameWithPath);
                FileSize = fileSize;
                FileOffset = fileOffset;
                IsSkipped = false;
                IsLogFinishedSent = false;
            }
        }

        /// <summary>
        /// Occurs when [download event].
        /// </summary>
        public event EventHandler<ProgressEventArgs> DownloadEvent;

        /// <summary>
        /// Occurs when [download error occured].
        /// </summary>
        public event EventHandler DownloadErrorOccured;

        /// <summary>
        /// The Firmware downloader service where this task was started.
        /// </summary>
        private FirmwareDownloader firmwareDownloader = null;

        /// <summary>
        /// The licop connection.
        /// </summary>
        AgilentNETLICOPConnector licopConnection = null;

        /// <summary>
        /// The task data.
        /// </summary>
        FirmwareDownloadTaskData taskData = null;

        /// <summary>
        /// The complete data of all binary firmware files combined in one single array.
        /// </summary>
        byte[] fileData;

        /// <summary>
        /// The LCConnector LD channel id.
        /// </summary>
        string ldChannelID;

        /// <summary>
        /// The thread that is writing the firmware data.
        /// </summary>
        Thread downloadFileThread;

        /// <summary>
        /// The thread that read only monitors the progress of <see cref="downloadFileThread"/>.
        /// </summary>
        Thread downloadMonitorThread;

        /// <summary>
        /// Flag that tells <see cref="downloadMonitorThread"/> that all bytes have been sent by <see cref="downloadFileThread"/>.
        /// </summary>
        volatile bool allBytesWritten;

        /// <summary>
        /// Flag that tells <see cref="downloadFileThread"/> that <see cref="downloadMonitorThread"/> has detected an error.
        /// </summary>
        volatile bool fileDownloadAborted;

        /// <summary>
        /// Monitor used for signaling partner threads.
        /// </summary>
        ManualResetEvent downloadFileDone;

        /// <summary>
        /// The current download progress.
        /// If SCPI command 'load:stat' indicates that the instrument has returned to idle mode,
        /// while <see cref="currentProgress"/> still shows a value != 100, than the download has failed!
        /// </summary>
        int currentProgress;

        /// <summary>
        /// The time span passed.
        /// </summary>
        TimeSpan currentTimePassed;

        /// <summary>
        /// The time left over.
        /// </summary>
        TimeSpan currentTimeLeftOver;

        /// <summary>
        /// The delay in milliseconds between sending the bytes
        /// </summary>
        int downloadDelayMS;

        /// <summary>
        /// The old download event data.
        /// Used to avoid sending the download event too often.
        /// </summary>
        DownloadProgressEventArgs oldDownloadEventData;

        /// <summary>
        /// The firmware file currently being downloaded.
        /// </summary>
        FileDataInformation currentFile;
        List<int> fileSizes;
        List<int> fileOffets;

        /// <summary>
        /// Data for all files to download.
        /// </summary>
        List<FileDataInformation> fileDataInformation;

        /// <summary>
        /// The firmware file names for trace.
        /// </summary>
        private string firmwareFileNamesForTrace;

        /// <summary>
        /// The number of file names.
        /// </summary>
        private int firmwareFileNamesCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareDownloadTask"/> class.
        /// </summary>
        /// <param name="firmwareDownload">The firmware download.</param>
        /// <param name="licopConnector">The licop connector.</param>
        /// <param name="taskData">The task data.</param>
        public FirmwareDownloadTask(FirmwareDownloader firmwareDownload, AgilentNETLICOPConnector licopConnector, FirmwareDownloadTaskData taskData)
        {
            // Set firmware download
            this.firmwareDownloader = firmwareDownload;

            // Set the licop connection
            licopConnection = licopConnector;

            // Set the task data
            this.taskData = taskData;

            fileData = null;
            ldChannelID = null;
            downloadFileThread = null;
            downloadMonitorThread = null;
            allBytesWritten = false;
            fileDownloadAborted = false;
            downloadFileDone = null;
            oldDownloadEventData = null;
            // Initial pause between blocks. It grows after rejected blocks during a download and
            // is not reset afterwards.
            downloadDelayMS = 10;
            // This placeholder with an empty name keeps currentFile non-null, so the trace and
            // event helpers can read its name before any file has been selected.
            currentFile = new FileDataInformation(string.Empty, 0, 0);
			fileSizes = new List<int>();
            fileOffets = new List<int>();
            fileDataInformation = new List<FileDataInformation>();

            currentProgress = 0;
            currentTimeLeftOver = TimeSpan.Zero;
            currentTimePassed = TimeSpan.Zero;
        }

        /// <summary>
        /// Gets the licop connection.
        /// </summary>
        /// <value>
        /// The licop connection.
        /// </value>
        public AgilentNETLICOPConnector LicopConnection
        {
            get
            {
                return licopConnection;
            }
        }

        /// <summary>
        /// Gets or sets the download delay in millseconds.
        /// </summary>
        /// <value>
        /// The download delay in millseconds.
        /// </value>
        public int DownloadDelayMS
        {
            get
            {
                return downloadDelayMS;
            }
            set
            {
                downloadDelayMS = value;
            }
        }

        /// <summary>
        /// Aborts the download task.
        /// </summary>
        public void AbortDownload()
        {
            // Abort downloadFileThread if it is alive.
            if (downloadFileThread != null && downloadFileThread.IsAlive)
            {
                downloadFileThread.Abort();
            }

            // Abort downloadMonitorThread if it is alive.
            if (downloadMonitorThread != null && downloadMonitorThread.IsAlive)
            {
                downloadMonitorThread.Abort();
            }

            // Request the download manager to stop the firmware download task.
            firmwareDownloader.FirmwareDownloadTaskRemove(taskData.DownloadTarget);
        }

        /// <summary>
        /// Starts the download Asynchronous.
        /// </summary>
        public bool StartDownloadAsync()
        {
	        bool returnValue = false;

	        // Cleared before any check so that a new start is not stopped by an abort flag left
	        // from an earlier run.
	        fileDownloadAborted = false;

	        try
	        {
		        // Paranoia countermeasure.
		        if (
    				(downloadFileThread != null && downloadFileThread.IsAlive) ||
    				(downloadMonitorThread != null && downloadMonitorThread.IsAlive)
		        )
		        {
			        SendTraceMessage(this,
					        $"Could not start download thread because it is already running. Module \"{taskData.DownloadTarget}\"",
					        TraceEventType.Error, TraceLevel.Error, string.Empty);
			        return returnValue;
		        }
		
        		// The instrument load state is reset before any data is read. If the reset is
        		// rejected, nothing is loaded and no thread is started.
        		LCReplyData replyData = FirmwareDownloadUtilities.SendCommand(licopConnection, taskData.DownloadTarget, "load:rset", "IN");
		        if (!replyData.IsAcceptedCommand )
		        {
			        SendTraceMessage(this,
					        $"Could not start download thread because initialization failed. Module \"{taskData.DownloadTarget}\"",
					TraceEventType.Error, TraceLevel.Error, string.Empty);
			        return returnValue;
		        }

		        fileSizes.Clear();
                fileOffets.Clear();
                fileDataInformation.Clear();

		        // Prepare the firmware binary data which is a concatenation of all binary firmware files.
		        fileData = new byte[0];
		        int totalDataLength = 0;
                string fileListForLogging = string.Empty;
                // The file list is copied so that later changes to the task data do not affect
                // this enumeration.
                string[] firmwareFiles = taskData.FirmwareFileNames.ToArray();
                foreach (string firmwareFile in firmwareFiles)
                {
                    // Null or empty entries are ignored and produce no entry in
                    // fileDataInformation.
                    if (string.IsNullOrEmpty(firmwareFile))
                    {
                        continue;
                    }

                    SendTraceMessage(this,
                        $"Opening firmware file, module \"{taskData.DownloadTarget}\", file \"{firmwareFile}\"",
                        TraceEventType.Information, TraceLevel.Info, string.Empty);

                    // This name, compared without regard to case, selects the embedded resource
                    // instead of a file on disk.
                    switch (firmwareFile.ToUpper())
                    {
                        case FirmwareDownloader.REMOVEDLD_FILENAME:
                            {
                                fileListForLogging += "_RemoveDLD";

                                // Inline resource file.
                                int dataLength = Resources.Resources.Unload_7108A.Length;
                                // fileData grows by reallocation for each file. Offsets are the
                                // running total, so the files lie back to back. Example: files of
                                // 3000 and 500 bytes get offsets 0 and 3000 and a total of 3500.
                                Array.Resize(ref fileData, totalDataLength + dataLength);
                                Array.Copy(Resources.Resources.Unload_7108A, 0, fileData, totalDataLength, dataLength);
                                fileSizes.Add(dataLength);
                                fileOffets.Add(totalDataLength);
                                fileDataInformation.Add(new FileDataInformation(Strings.Unload_7108A_UserName, dataLength, totalDataLength));
                                totalDataLength += dataLength;

                                SendTraceMessage(this,
                                    $"Read {dataLength} bytes ({totalDataLength} in total) from resource firmware file, module \"{taskData.DownloadTarget}\", file \"{firmwareFile}\"",
                                    TraceEventType.Information, TraceLevel.Info, string.Empty);
                            }
                            break;

                        default:
                            {
                                // Regular firmware file
                                fileListForLogging += $"_{Path.GetFileName(firmwareFile)}";

                                // Append content of each firmware file.
                                using (FileStream stream = new FileStream(firmwareFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                                {
                                    Array.Resize(ref fileData, totalDataLength + (int)stream.Length);
                                    // The number of bytes actually returned by Read is recorded,
                                    // not stream.Length. This is a single Read call; a stream
                                    // larger than int.MaxValue overflows the cast.
                                    int dataLength = stream.Read(fileData, totalDataLength, (int)stream.Length);
                                    fileSizes.Add(dataLength);
                                    fileOffets.Add(totalDataLength);
                                    fileDataInformation.Add(new FileDataInformation(firmwareFile, dataLength, totalDataLength));
                                    totalDataLength += dataLength;
                                    SendTraceMessage(this,
                                        $"Read {dataLength} bytes ({totalDataLength} in total) from firmware file, module \"{taskData.DownloadTarget}\", file \"{firmwareFile}\"",
                                        TraceEventType.Information, TraceLevel.Info, string.Empty);

                                    stream.Close();
                                }
                            }
                            break;
                    }
                }

		        // Check if there are any firmware data to download.
		        if (fileData != null && fileData.GetLength(0) > 0)
		        {
			        // Open the channel.
			        ldChannelID = licopConnection.OpenChannel( taskData.DownloadTarget, "LD" , false );

			        if (!string.IsNullOrEmpty(ldChannelID))
			        {
				        // Prepare data for file download thread.
				        allBytesWritten = false;
				        // A new event is created for each start, so a signal from a previous run
				        // cannot release this run's download thread.
				        downloadFileDone = new ManualResetEvent(false);
                        firmwareFileNamesForTrace = taskData.FirmwareFileNames.ToString();
                        firmwareFileNamesCount = taskData.FirmwareFileNames.Count;

                        // Start the monitor thread, set its name for better error analysis during debugging.
                        downloadMonitorThread = new Thread(new ThreadStart(DownloadMonitorThread));
				        downloadMonitorThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
				        downloadMonitorThread.IsBackground = true;
				        downloadMonitorThread.Name = $"FWMonitorThread_{taskData.DownloadTarget}{fileListForLogging}";
				        downloadMonitorThread.Start();

				        // Start the download thread, set its name for better error analysis during debugging.
				        downloadFileThread = new Thread(new ThreadStart(DownloadFileThread));
				        downloadFileThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
				        downloadFileThread.IsBackground = true;
				        downloadFileThread.Name = $"FWDownloadThread_{taskData.DownloadTarget}{fileListForLogging}";
				        downloadFileThread.Start();

				        returnValue = true;
			        }
		        }
	        }
	        catch (Exception ex)
	        {
		        SendTraceMessage(this,
			        $"Could not start download thread because an exception was thrown. Module \"{taskData.DownloadTarget}\"{Environment.NewLine}{ex}",
			        TraceEventType.Error, TraceLevel.Error, string.Empty);
		        // Any partly opened LD channel is closed, and AbortDownload also removes this task
		        // from the downloader.
		        licopConnection.CloseChannel( taskData.DownloadTarget , "LD");
		        AbortDownload();
	        }

	        return returnValue;
        }

        /// <summary>
        /// Finds the file data from the absolute read pointer.
        /// </summary>
        /// <param name="readPtr">The read pointer.</param>
        /// <returns> The firmware file data object from the absolute read pointer.</returns>
        private FileDataInformation FindFileInformation(int readPtr)
        {
            // Files are stored in ascending offset order, so the last entry whose offset is at or
            // below readPtr is the file containing it. Returns null only when the list is empty or
            // readPtr is negative.
            for (int i = fileDataInformation.Count - 1; i > -1; i--)
            {
                if (readPtr >= fileDataInformation[i].FileOffset)
                {
                    return fileDataInformation[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Determines whether the given file is the last one.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>
        ///   <c>true</c> if the specified file is last; otherwise, <c>false</c>.
        /// </returns>
        private bool IsLastFile(FileDataInformation file)
        {
            // Returns false for null or for a file that is not in the list.
            if (file == null || fileDataInformation.Count == 0)
            {
                return false;
            }

            return (fileDataInformation.IndexOf(file) == fileDataInformation.Count - 1);
        }

        /// <summary>
        /// This is the function that is called by <see cref="downloadFileThread"/>.
        /// </summary>
        void DownloadFileThread()
        {
            try
            {
                // Number of properly sent bytes to LC instrument
                int firmwareDataPositivePtr = 0;
                // Number of send bytes in percentage from total number of bytes
                int bytesSendPercentageFromTotal = 0;
                // Number of send bytes in percentage from total number of bytes
                int lastBytesSendPercentageFromTotal = -1;
                // Minimum block size to sent to the instrument.
                // It is a number that must be divisible by 4
                int downloadBlockSize = 1000;
                // Number of bytes to download.
                // Initialized with minimum block size
                byte[] byteDataToDownload = new Byte[downloadBlockSize];
                // When flag true, the end of the firmware data is reached.
                bool endOfDataReached = false;

                TimeSpan timeLeftOver = TimeSpan.Zero;

                // Invalid file data
                currentFile = new FileDataInformation(string.Empty, 0, -1);

                SendTraceMessage(this,
                    $"Sending firmware file data, module \"{taskData.DownloadTarget}\", file \"{firmwareFileNamesForTrace}\", delay={downloadDelayMS}",
                    TraceEventType.Information, TraceLevel.Info, string.Empty);

                Stopwatch downloadTimer = Stopwatch.StartNew();

                int sendOutFileCount = 0;
                int progressBarStartPercentValue = 25;
                do
                {
                    sendOutFileCount++;

                    // A file skipped by the monitor thread (suppressed error) moves the read
                    // pointer to the next file's offset, so the rest of the skipped file is never
                    // sent. If the skipped file is the last one, progress is reported as 100 and
                    // the loop ends with endOfDataReached set, so the normal completion wait
                    // follows.
                    if (currentFile != null && currentFile.IsSkipped)
                    {
                        int currentFileIdx = fileDataInformation.IndexOf(currentFile);
                        if (currentFileIdx == fileDataInformation.Count - 1)
                        {
                            // Last file is skipped; set flags to leave the loop.
                            endOfDataReached = true;
                            SendEvent(DownloadProgressEventArgs.LCDownloadState.Programming, Strings.Programming, 100, TimeSpan.Zero, TimeSpan.Zero);
                            break;
                        }

                        FileDataInformation nextFileInformation = fileDataInformation[currentFileIdx + 1];
                        firmwareDataPositivePtr = nextFileInformation.FileOffset;

                        SendTraceMessage(this,
                            $"Read pointer was set to next file. Module \"{taskData.DownloadTarget}\", file \"{(nextFileInformation == null ? "Undefined" : nextFileInformation.FileNameWithPath)}\", index {currentFileIdx + 1}, position {firmwareDataPositivePtr}",
                            TraceEventType.Information, TraceLevel.Info, string.Empty);
                    }

                    if (endOfDataReached == false)
                    {
                        // When fewer than downloadBlockSize bytes remain (or exactly that many),
                        // the buffer is shrunk to the remainder and this becomes the final block.
                        // Example: 2500 bytes in total gives blocks of 1000, 1000 and 500; 2000
                        // bytes gives 1000 then a final 1000.
                        if ((downloadBlockSize + firmwareDataPositivePtr) >= fileData.Length)
                        {
                            // Initilize to the remainder of data.
                            byteDataToDownload = new Byte[fileData.Length - firmwareDataPositivePtr];
                            // Signalize that this is the last block
                            endOfDataReached = true;

                            SendTraceMessage(this,
                                $"End of file has been reached. Module \"{taskData.DownloadTarget}\", file \"{GetFileNameForTrace()}\", last block located at {firmwareDataPositivePtr}, block size {byteDataToDownload.Length}",
                                TraceEventType.Information, TraceLevel.Info, string.Empty);
                        }
                    }

                    FileDataInformation oldFileData = FindFileInformation(firmwareDataPositivePtr);
                    // The file change is detected by comparing offsets rather than references. A
                    // file of zero length shares its offset with the next one and is therefore
                    // never announced on its own.
                    if (oldFileData != null && currentFile.FileOffset != oldFileData.FileOffset)
                    {
                        // Log 'Download finished' message and set 'Ok sent' flag in old entry
                        if (!currentFile.IsSkipped && fileDataInformation.Contains(currentFile))
                        {
                            currentFile.IsLogFinishedSent = true;
                            FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, string.Format(Strings.FWUpdateLogFileDownloadSuccess, currentFile.FileName));
                        }

                        currentFile = oldFileData;
                        FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, string.Format(Strings.FWUpdateLogStartingFileDownload, oldFileData.FileName));
                    }

                    Array.Copy(fileData, firmwareDataPositivePtr, byteDataToDownload, 0, byteDataToDownload.Length);

                    LCReplyData replyData = (LCReplyData)licopConnection.SendData(byteDataToDownload, ldChannelID);

                    // A rejected block is retried exactly once after a longer pause. Each failure
                    // adds 30 ms to the delay, up to 300 ms, and the increase stays in effect for
                    // all following blocks. Example: a delay of 10 becomes 40, then 70, and stops
                    // at 300.
                    if (replyData.IsAcceptedCommand == false)
                    {
                        SendTraceMessage(this,
                            $"Reply error while sending firmware file data, try agin. Module \"{taskData.DownloadTarget}\", file \"{GetFileNameForTrace()}\", data.Length {byteDataToDownload.Length}, data written {firmwareDataPositivePtr}, data written percentage {bytesSendPercentageFromTotal}%, error RE{replyData.CodeNumber} '{replyData.CodeDescription}'",
                            TraceEventType.Warning, TraceLevel.Warning, string.Empty);

                        // Old-SW: Adapt send rate when transmission failed
                        // We will do that because this may be due to an overloaded instrument (SW watchdog killed channel)
                        downloadDelayMS = Math.Min(300, downloadDelayMS + 30);
                        Thread.Sleep(downloadDelayMS);
                        replyData = (LCReplyData)licopConnection.SendData(byteDataToDownload, ldChannelID);
                    } 

                    // The pointer advances only on an accepted reply, so a failed retry leaves it
                    // at the start of the rejected block for the error trace.
                    if (replyData.IsAcceptedCommand)
                    {
                        firmwareDataPositivePtr = firmwareDataPositivePtr + byteDataToDownload.Length;
                    }
                    else
                    {
                        SendEvent(DownloadProgressEventArgs.LCDownloadState.Error, Strings.SendFailed, 0, TimeSpan.Zero, TimeSpan.Zero);

                        SendTraceMessage(this,
                            $"Reply error while sending firmware file data, download aborted, module \"{taskData.DownloadTarget}\", file \"{GetFileNameForTrace()}\", data.Length {byteDataToDownload.Length}, data written {firmwareDataPositivePtr}, data written percentage {bytesSendPercentageFromTotal}%, error RE{replyData.CodeNumber} '{replyData.CodeDescription}'",
                            TraceEventType.Error, TraceLevel.Error, string.Empty);

                        // Clearing the flag marks the exit as an abort, so the code after the loop
                        // sets fileDownloadAborted instead of waiting on downloadFileDone, which
                        // would otherwise never be signalled.
                        endOfDataReached = false;
                        break;
                    }

                    // Integer truncation of the percentage. Example: 2500 of 10000 bytes gives 25.
                    bytesSendPercentageFromTotal = (int)((firmwareDataPositivePtr / (double)fileData.Length) * 100);

                    timeLeftOver = downloadTimer.Elapsed;

                    TimeSpan currentTimeLeft = TimeSpan.Zero;
                    // The remaining time is only estimated after more than 25 % has been sent, to
                    // avoid wild early values; until then it is reported as zero. Example: 30 %
                    // after 6 s gives 200 ms per percent and 14 s remaining.
                    if (bytesSendPercentageFromTotal > progressBarStartPercentValue)
                    {
                        double milliSecondsForOnePercent = downloadTimer.Elapsed.TotalMilliseconds / (bytesSendPercentageFromTotal);
                        currentTimeLeft = TimeSpan.FromMilliseconds(milliSecondsForOnePercent * (100 - bytesSendPercentageFromTotal));
                    }

                    // Progress events are raised only when the integer percentage rises, not for
                    // every block.
                    if (lastBytesSendPercentageFromTotal < bytesSendPercentageFromTotal)
                    {
                        currentProgress = bytesSendPercentageFromTotal;
                        lastBytesSendPercentageFromTotal = bytesSendPercentageFromTotal;
                        currentTimeLeftOver = currentTimeLeft;
                        currentTimePassed = timeLeftOver;
                        SendEvent(DownloadProgressEventArgs.LCDownloadState.Programming, Strings.Programming, bytesSendPercentageFromTotal, timeLeftOver, currentTimeLeft);
                    }

                    Thread.Sleep(downloadDelayMS);
                }
                while (endOfDataReached == false);

                downloadTimer.Stop();

                //All bytes have been sent and Monitor thread is canceled
                allBytesWritten = true;

                if (endOfDataReached)
                {
                    // Log 'Download finished' message and set 'Ok sent' flag in last remaining entry
                    if (currentFile != null && !currentFile.IsLogFinishedSent)
                    {
                        currentFile.IsLogFinishedSent = true;
                        FirmwareUpdateLog.Instance.Add(TraceLevel.Info, taskData.Serial, string.Format(Strings.FWUpdateLogFileDownloadSuccess, currentFile.FileName));
                    }

                    SendTraceMessage(this,
                        $"Finished sending firmware file data, waiting for partner signaling data writing end, module \"{taskData.DownloadTarget}\", file \"{firmwareFileNamesForTrace}\"",
                        TraceEventType.Information, TraceLevel.Info, string.Empty);

                    // This blocks until the monitor thread reports the instrument idle with all
                    // bytes written. The LD channel is therefore closed (in finally) only after
                    // flashing has finished.
                    downloadFileDone.WaitOne();
                }
                else
                {
                    SendTraceMessage(this,
                        $"Aborted sending firmware file data, skipped waiting for partner, module \"{taskData.DownloadTarget}\", file \"{GetFileNameForTrace()}\"",
                        TraceEventType.Error, TraceLevel.Error, string.Empty);

                    fileDownloadAborted = true;
                }
            }
            catch (ThreadAbortException)
            {
                //Important to catch 'ThreadAbortException' before generic 'Exception', this "error" is actually not one:
                //ThreadAbortException is raised when the thread is aborted, for instance when the user presses Cancel (User-Action).
                SendTraceMessage(this,
                    $"Caught ThreadAbortException, module \"{(taskData != null ? taskData.DownloadTarget : string.Empty)}\"",
                    TraceEventType.Warning, TraceLevel.Warning, string.Empty);
                // ResetAbort lets the thread end normally so that the finally block still closes
                // the channel without the abort being re-raised.
                Thread.ResetAbort();
            }
            catch (InstrumentInvalidException)
            {
                //This error occurs when the connexion between the LC and the PC is cut.
                SendEvent(DownloadProgressEventArgs.LCDownloadState.Error, Strings.ConnectionLost, 0, TimeSpan.Zero, TimeSpan.Zero);
            }
            catch (Exception ex)
            {
                //Generic catch
                SendEvent(DownloadProgressEventArgs.LCDownloadState.Error, string.IsNullOrEmpty(ex.Message) ? ex.ToString() : ex.Message, 0, TimeSpan.Zero, TimeSpan.Zero);
            }
            finally
            {
                // The channel is closed on every exit path, including abort and error.
                licopConnection.CloseChannel( taskData.DownloadTarget, "LD" );
            }
        }

        /// <summary>
        /// Gets the name of the file for trace. This will also append the current file name for better trace logging, if more than file is observed.
        /// </summary>
        /// <returns> The filenames for the trace.</returns>
        private string GetFileNameForTrace()
        {
            string filesForTrace = firmwareFileNamesForTrace;
            // The current file name is added only when several files were given, so single-file
            // traces keep their plain name.
            if ((firmwareFileNamesCount > 1) && (!string.IsNullOrEmpty(currentFile.FileName)))
            {
                filesForTrace += $" [{currentFile.FileName}]";
            }

            return filesForTrace;
        }

        /// <summary>
        /// This is the function that is called by <see cref="downloadMonitorThread"/>.
        /// </summary>
        void DownloadMonitorThread()
        {
 	        try
 	        {
	 	        bool endOfDownload = false;
 		        bool hasErrorDownloadState = false;

                while (endOfDownload == false && hasErrorDownloadState == false)
 		        {
 			        // The instrument is polled once per second.
 			        Thread.Sleep(1000);

 			        DownloadProgressEventArgs progressEventArgs = FirmwareDownloadCheckState();

 			        // Any state other than erasing, programming, verifying or done counts as an
 			        // error, including Unknown, which is also returned for an unknown status or
 			        // error code.
 			        hasErrorDownloadState = (!((progressEventArgs.DownloadState == DownloadProgressEventArgs.LCDownloadState.ErasingFlash) ||
 				        (progressEventArgs.DownloadState == DownloadProgressEventArgs.LCDownloadState.Programming) ||
 				        (progressEventArgs.DownloadState == DownloadProgressEventArgs.LCDownloadState.Verifying) ||
 				        (progressEventArgs.DownloadState == DownloadProgressEventArgs.LCDownloadState.Done) ) );

 			        if ( hasErrorDownloadState == true )
 			        {
				        string currentFilesForTrace = GetFileNameForTrace();
				        SendTraceMessage(this,
					        $"Received error, aborted download, module \"{taskData.DownloadTarget}\", file \"{currentFilesForTrace}\", state \"{progressEventArgs.DownloadState.ToString()}\", progress {currentProgress}%, message: \"{progressEventArgs.Message}\"",
					        TraceEventType.Error, TraceLevel.Error, string.Empty);
				        // If the download thread is still running and the error is not suppressed, abort it.
				        if ((downloadFileThread != null) && (downloadFileThread.IsAlive == true) &&
				            !(currentFile != null && FirmwareFilesProvider.IsSuppressError(currentFile.FileName, progressEventArgs.DownloadState)))
				        {
					        downloadFileThread.Abort();
				        }

						// Set the task state.
						if(taskData.DownloadKind == FirmwareDownloadKind.SpecificAfterMain)
				        {
					        taskData.CurrentUpdateStep = FirmwareUpdateStepType.FinishedWithError;
					        taskData.SetErrorMessages(progressEventArgs.Message, progressEventArgs.FormattedMessage);
					        taskData.State = FirmwareDownloadTaskDataState.Aborted;
				        }

						// Check if we want to suppress the error of this file download
						if (currentFile != null && FirmwareFilesProvider.IsSuppressError(currentFile.FileName, progressEventArgs.DownloadState))
				        {
					        currentFile.IsLogFinishedSent = true;
					        currentFile.IsSkipped = true;
					        string errorMessage = string.Format(Strings.FWUpdateLogFileDownloadSkippedAfterError, currentFile.FileName, progressEventArgs.Message);
					        string moduleIdent = FirmwareDownloadUtilities.GetUniqueIdentifierMainMode(taskData.ModuleUniqueIdentifier);
					        FirmwareUpdateLog.Instance.Add(TraceLevel.Warning, taskData.Serial, errorMessage);
					        NotificationMessages.Instance.RaiseShowNotificationEvent(licopConnection, $"{moduleIdent}: {errorMessage}", NotificationMessageEventArgs.SeverityType.Warning, int.MaxValue);
					        SendTraceMessage(this,
						        $"Received error, skipped file download, module \"{taskData.DownloadTarget}\", file \"{currentFilesForTrace}\", state \"{progressEventArgs.DownloadState.ToString()}\", progress {currentProgress}%, message: \"{progressEventArgs.Message}\"",
						        TraceEventType.Error, TraceLevel.Error, string.Empty);

						    // If the skipped file was the last one, the run counts as finished:
						    // the state is forced to Done and allBytesWritten is set, so the end
						    // check below signals downloadFileDone and leaves the loop.
						    if (fileDataInformation.IndexOf(currentFile) == fileDataInformation.Count - 1)
					        {
						        // Last file is skipped, simulate a working download
						        progressEventArgs.DownloadState = DownloadProgressEventArgs.LCDownloadState.Done;
						        progressEventArgs.Message = Strings.FWDownloadReady;
						        allBytesWritten = true;
					        }

					        // Clearing the error keeps the monitor loop alive after a suppressed
					        // error.
					        hasErrorDownloadState = false;
				        }
				        else
				        {
					        if (currentFile != null)
						        currentFile.IsLogFinishedSent = true;
					        FirmwareUpdateLog.Instance.Add(TraceLevel.Error, taskData.Serial, string.Format(Strings.FWUpdateLogFileDownloadError, Path.GetFileName(currentFilesForTrace), progressEventArgs.Message));
				        }
		        	}

 			        //If the 'All bytes Written' flag is set to true the download have finished
 			        endOfDownload = (allBytesWritten == true) && (progressEventArgs.DownloadState == DownloadProgressEventArgs.LCDownloadState.Done) ;

 			        if( endOfDownload == true )
 			        {
				        // Download-file-thread completion signaling
				        downloadFileDone.Set();
 			        }

 			        // This event is raised directly on every poll, bypassing the duplicate filter
 			        // in SendEvent.
 			        DownloadEvent?.Invoke(this, new ProgressEventArgs(progressEventArgs, taskData));
 		        }
 	        }
 	        catch (ThreadAbortException)
 	        {
		        SendTraceMessage(this,
			        $"Caught ThreadAbortException, module \"{(taskData != null ? taskData.DownloadTarget : string.Empty)}\"",
			        TraceEventType.Warning, TraceLevel.Warning, string.Empty);
		        Thread.ResetAbort();
 	        }
 	        catch (InstrumentInvalidException)
 	        {
		        //This error occurs when the connexion between the LabConnector and the PC is cut.
		        SendEvent(DownloadProgressEventArgs.LCDownloadState.Error, Strings.ConnectionLost, 0, TimeSpan.Zero, TimeSpan.Zero);
	        }
	        catch (Exception ex)
 	        {
 		        SendEvent(DownloadProgressEventArgs.LCDownloadState.Error, string.IsNullOrEmpty(ex.Message) ? ex.ToString() : ex.Message, 0, TimeSpan.Zero , TimeSpan.Zero);
	        }
 	        finally
 	        {
 		        //Report to Firmware Downloader class that it can stop the LD connection and close the LC instrument.
 		        SendEvent(DownloadProgressEventArgs.LCDownloadState.FinishedProcedure, Strings.FWDownloadReady, currentProgress, currentTimePassed, currentTimeLeftOver);
		        firmwareDownloader.FirmwareDownloadTaskRemove(taskData.DownloadTarget);
	        }
        }

        private string GetFormattedErrorMessage(string message)
        {
            // Same suffix rule as the trace name: several files and a known current file.
            string formattedMessage = message;
            if ((firmwareFileNamesCount > 1) && (!string.IsNullOrEmpty(currentFile.FileName)))
            {
                formattedMessage += $" [{currentFile.FileName}]";
            }

            return formattedMessage;
        }

        /// <summary>
        /// Firmwares the download check state.
        /// </summary>
        /// <returns></returns>
        DownloadProgressEventArgs FirmwareDownloadCheckState()
        {
	        DownloadProgressEventArgs eventArgsData = CreateProgressEventData(DownloadProgressEventArgs.LCDownloadState.Unknown, new DownloadProgressEventArgs.TimeEstimation(currentTimePassed, currentTimeLeftOver));
            LCReplyData replyData = null;
	        int expectedProgressStatus = 0;
            int expectedProgressError = 0;
            string currentFileForTrace = GetFileNameForTrace();

            // When the writer gave up, Error is returned without querying the instrument, so the
            // monitor loop ends on its next poll.
            if (fileDownloadAborted == true)
	        {
		        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Error;
		        eventArgsData.Message = Strings.FlashWriteAccessFailed;
		        eventArgsData.FormattedMessage = GetFormattedErrorMessage(eventArgsData.Message);

		        SendTraceMessage(this,
			        $"Module \"{taskData.DownloadTarget}\", file \"{currentFileForTrace}\", state \"{eventArgsData.DownloadState.ToString()}\", progress FileDownloadAborted%, message: \"{eventArgsData.Message}\"",
			        TraceEventType.Information, TraceLevel.Info, string.Empty);
		        return eventArgsData;
	        }

	        // Query about the state of the DL.
	        int numberOfTries = 0;
            // Up to three queries in total (one plus two retries) while the reply is missing or
            // rejected. Exceptions are not retried but are returned at once as Error.
            int numberOfRetries = 2;
	        do
	        {
		        numberOfTries++;
		        try
		        {
			        replyData = FirmwareDownloadUtilities.SendCommand(licopConnection, taskData.DownloadTarget, "load:stat?", "IN");
		        }
		        catch (InstrumentInvalidException)
		        {
			        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Error;
			        eventArgsData.Message = Strings.ConnectionLost;
			        eventArgsData.FormattedMessage = GetFormattedErrorMessage(eventArgsData.Message);

			        SendTraceMessage(this,
				        $"Module \"{taskData.DownloadTarget}\", file \"{currentFileForTrace}\", state \"{eventArgsData.DownloadState.ToString()}\", progress {currentProgress}%, message: \"{eventArgsData.Message}\"",
				        TraceEventType.Information, TraceLevel.Info, string.Empty);
			        return eventArgsData;
		        }
		        catch (Exception ex)
		        {
			        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Error;
			        eventArgsData.Message = string.IsNullOrEmpty(ex.Message) ? ex.ToString() : ex.Message;
			        eventArgsData.FormattedMessage = GetFormattedErrorMessage(ex.Message);

			        SendTraceMessage(this,
				        $"Module \"{taskData.DownloadTarget}\", file \"{currentFileForTrace}\", state \"{eventArgsData.DownloadState.ToString()}\", progress {currentProgress}%, message: \"{eventArgsData.Message}\"",
				        TraceEventType.Information, TraceLevel.Info, string.Empty);
			        return eventArgsData;
		        }
	        }
            while ((numberOfTries < numberOfRetries + 1) && ((replyData == null) || (!replyData.IsAcceptedCommand))); // Retry executing command a few times

            if (replyData == null || (!replyData.IsAcceptedCommand))
	        {
		        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Error;
		        eventArgsData.Message = (replyData == null) ? Strings.InternalError : (string.IsNullOrEmpty(replyData.UnParsed) ? replyData.ToString() : replyData.UnParsed);
		        eventArgsData.FormattedMessage = GetFormattedErrorMessage(eventArgsData.Message);

		        SendTraceMessage(this,
			        $"Module \"{taskData.DownloadTarget}\", file \"{firmwareFileNamesForTrace}\", state \"{eventArgsData.DownloadState.ToString()}\", progress {currentProgress}%, message: \"{eventArgsData.Message}\"",
			        TraceEventType.Information, TraceLevel.Info, string.Empty);
		        return eventArgsData;
	        }
        	else
	        {
		        // The first parameter is the load status and the second the error code, which is
		        // only used when the status is 4.
		        expectedProgressStatus = (int)replyData.GetDoubleParam(0);	// RESULT:STATUS
		        expectedProgressError = (int)replyData.GetDoubleParam(1);	// RESULT:ERROR

		        SendTraceMessage(this,
			        $"LOAD:STAT? on \"{taskData.DownloadTarget}\" returned state {expectedProgressStatus}, error {expectedProgressError}",
			        TraceEventType.Information, TraceLevel.Info, string.Empty);

		        switch(expectedProgressStatus)
		        {
			        // Status 0 (idle) is mapped to Done. Whether it means success is decided by
			        // the caller together with allBytesWritten.
			        case 0:     // Command idle
				        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Done;
				        eventArgsData.Message = Strings.FWDownloadReady;
				        break;
			        case 1:     // Erasing flash
				        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ErasingFlash;
				        eventArgsData.Message = Strings.ErasingFlash;
				        break;
			        case 2:     // Programming flash
				        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Programming;
				        // Only the programming state carries a progress value; all other states
				        // report 0.
				        eventArgsData.ProgressPercentValue = currentProgress;
				        eventArgsData.Message = Strings.Programming;
				        break;
			        case 3:     // Verifying flash
				        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Verifying;
				        eventArgsData.Message = Strings.Verifying;
				        break;
			        case 4:     // Error
				        switch(expectedProgressError)
				        {
					        // Error code 0 and unknown codes map to Unknown, which the monitor
					        // also treats as an error.
					        case 0:
					        default:
                                eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Unknown;
                                eventArgsData.Message = Strings.UnknownErrorCode;
                                break;
					        case 1:     // Syntax error
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRSyntaxError;
						        eventArgsData.Message = Strings.SyntaxError;
						        break;
					        case 2:     // Download verification failed
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRDownloadVerificationFailed;
						        eventArgsData.Message = Strings.DownloadVerificationFailed;
						        break;
					        case 3:     // Flash erasure failed
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRFlashErasureFailed;
						        eventArgsData.Message = Strings.FlashErasureFailed;
						        break;
					        case 4:     // Flash write access failed
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRFlashWriteAccessFailed;
						        eventArgsData.Message = Strings.FlashWriteAccessFailed;
						        break;
					        case 5:     // Selected address invalid
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRSelectedAddressInvalid;
						        eventArgsData.Message = Strings.SelectedAddressInvalid;
						        break;
					        case 6:     // Flash info block invalid
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRFlashInfoBlockInvalid;
						        eventArgsData.Message = Strings.FlashInfoBlockInvalid;
						        break;
					        case 7:     // Module type mismatch
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRModuleTypeMismatch;
						        eventArgsData.Message = Strings.ModuleTypeMismatch;
						        break;
					        case 8:     // SW does not support HW requirements
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRSWDoesNotSupportHWRequirements;
						        eventArgsData.Message = Strings.SWDoesNotSupportHWRequirements;
						        break;
					        case 9:     // Bibop connection failure
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRBibopConnectionFailure;
						        eventArgsData.Message = Strings.BibopConnectionFailure;
						        break;
					        case 10:    // Internal error
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRInternalError;
						        eventArgsData.Message = Strings.InternalError;
						        break;
					        case 11:    // BCR communication error
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRBCRCommunication;
						        eventArgsData.Message = Strings.BCRCommunication;
						        break;
					        case 12:    // BCR not ready
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRBCRNotReady;
						        eventArgsData.Message = Strings.BCRNotReady;
						        break;
					        case 13:    // BCR bad command
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRBCRBadCommand;
						        eventArgsData.Message = Strings.BCRBadCommand;
						        break;
					        case 14:    // BCR internal error
						        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.ERRBCRInternal;
						        eventArgsData.Message = Strings.BCRInternalError;
						        break;
				        }
				        break;

			        default:    // Unknown case
				        eventArgsData.DownloadState = DownloadProgressEventArgs.LCDownloadState.Unknown;
				        eventArgsData.Message = Strings.UnknownStatusCode;
				        eventArgsData.FormattedMessage = GetFormattedErrorMessage(eventArgsData.Message);
				        break;
		        }

		        // This overwrites the FormattedMessage set in the default case, so every path ends
		        // with the same formatting.
		        eventArgsData.FormattedMessage = GetFormattedErrorMessage(eventArgsData.Message);

		        SendTraceMessage(this,
			        $"Module \"{taskData.DownloadTarget}\", file \"{currentFileForTrace}\", state \"{eventArgsData.DownloadState.ToString()}\", progress {currentProgress}%, {eventArgsData.ProgressTime.ToString()}, message: \"{eventArgsData.Message}\"",
			        TraceEventType.Information, TraceLevel.Info, string.Empty);
		        return eventArgsData;
	        }
        }

        /// <summary>
        /// Sends event with the progress data including notification and trace logging.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="message">The message.</param>
        /// <param name="percent">The percent.</param>
        /// <param name="timeTotal">The time total.</param>
        /// <param name="timeLeftOver">The time left over.</param>
        void SendEvent(DownloadProgressEventArgs.LCDownloadState state, string message, int percent, TimeSpan timeTotal, TimeSpan timeLeftOver)
        {
            DownloadProgressEventArgs.TimeEstimation downloadTimeEstimation = new DownloadProgressEventArgs.TimeEstimation(timeTotal, timeLeftOver);
            DownloadProgressEventArgs eventArgsData = CreateProgressEventData(state, downloadTimeEstimation);
            eventArgsData.Message = message;
            eventArgsData.FormattedMessage = GetFormattedErrorMessage(message);
            eventArgsData.ProgressPercentValue = percent;

            // Events equal to the previous one (same percent, state, error flag and message) are
            // dropped, but they still become the new reference below.
            if (IsEqual(eventArgsData, oldDownloadEventData) == false)
            {
                SendTraceMessage(this,
                    $"Module \"{taskData.DownloadTarget}\", file \"{firmwareFileNamesForTrace}\", state \"{state.ToString()}\", progress {percent}%, message: \"{message}\"",
                    TraceEventType.Information, TraceLevel.Info, string.Empty);

                // Control of surplus events
                if (DownloadEvent != null &&
                    (!(oldDownloadEventData != null && eventArgsData.DownloadState == oldDownloadEventData.DownloadState && eventArgsData.ProgressTime.Passed != TimeSpan.Zero)
                    || (eventArgsData.ProgressTime.Passed - oldDownloadEventData.ProgressTime.Passed).TotalMilliseconds > 300))
                {
                    DownloadEvent(this, new ProgressEventArgs(eventArgsData, taskData));
                }
            }

            oldDownloadEventData = eventArgsData;
        }

        /// <summary>
        /// Determines whether the given eventArgs are equal.
        /// </summary>
        /// <param name="eventArgs1">The event arguments1.</param>
        /// <param name="eventArgs2">The event arguments2.</param>
        /// <returns>
        ///   <c>true</c> if the both eventArgs are equal; otherwise, <c>false</c>.
        /// </returns>
        bool IsEqual(DownloadProgressEventArgs eventArgs1, DownloadProgressEventArgs eventArgs2)
        {
            if (eventArgs1 == null || eventArgs2 == null)
            {
                return false;
            }

            return ((eventArgs1.ProgressPercentValue == eventArgs2.ProgressPercentValue)
                && (eventArgs1.DownloadState == eventArgs2.DownloadState)
                && (eventArgs1.HasErrorDownloadState == eventArgs2.HasErrorDownloadState)
                && (eventArgs1.Message == eventArgs2.Message));
        }

        /// <summary>
        /// Creates the LCDownloadEventArgs.
        /// </summary>
        DownloadProgressEventArgs CreateProgressEventData(DownloadProgressEventArgs.LCDownloadState State, DownloadProgressEventArgs.TimeEstimation timeEstimation)
        {
            FirmwareDownloadUtilities.SplitUniqueIdentifier(taskData.DownloadTarget, out string moduleType, out string moduleSerialNumber);
            // The percent starts at 0 and the file name comes from the current file at creation
            // time; callers set the message and percent afterwards.
            DownloadProgressEventArgs result = new DownloadProgressEventArgs(0, State, "", currentFile.FileNameWithPath, timeEstimation == null ? new DownloadProgressEventArgs.TimeEstimation() : timeEstimation);
            result.ModuleID = -1;
            result.ModuleType = moduleType;
            result.ModuleSerial = moduleSerialNumber;
            result.ChannelName = "LD";
            result.ChannelID = 0;
            return result;
        }

        /// <summary>
        /// Sends the trace message.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="message"> The message. </param>
        /// <param name="eventType">The event type.</param>
        /// <param name="level">The trace level.</param>
        /// <param name="category">The trace category.</param>
        void SendTraceMessage(object sender, string message, TraceEventType eventType, TraceLevel level, string category)
        {
	        string targetModuleAddress = string.Empty;

	        if (licopConnection != null)
	        {
		        targetModuleAddress = licopConnection.Address;
	        }
            
	        // Without a category, a fixed numeric value of 4 is passed to the dispatcher in its
	        // place.
	        if (string.IsNullOrEmpty(category))
	        {
                FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this, targetModuleAddress, message, eventType, level, 4);
	        }
	        else
	        {
                FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this, targetModuleAddress, message, eventType, level, category);
	        }
        }
    }
}
