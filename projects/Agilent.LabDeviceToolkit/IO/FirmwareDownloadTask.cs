/*
 * Runs one firmware download to one module on two background threads. StartDownloadAsync sends the
 * reset command, reads the whole file into memory, opens an LD channel and starts a monitor thread
 * and a writer thread. The writer sends the image in slices of 1000 bytes with progress events,
 * sets mbAllBytesWritten, then waits on mDownloadFileDone. The monitor polls the module's load
 * status each second, forwards each status as an event, aborts the writer on failure and sets the
 * event once all bytes are written and the module reports Done. When the monitor ends it releases
 * the writer, reports FinishedProcedure and removes the task from its FirmwareDownload owner.
 */
using System;
using System.IO;
using System.Threading;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.IO
{
    internal class FirmwareDownloadTask
    {
        private FirmwareDownload mFirmwareDownload;
        private IxteVexDevDrv mLCDevDrv;
        private LC1100Module mLCModule;
        private string mstrFirmwareFile;
        private byte[] mData;
        private string mLDChannelID;
        private Thread mDownloadFileThread;
        private Thread mDownloadMonitorThread;
        /// <summary>
        /// Set by the writer after its last slice is accepted; the monitor needs it together with a
        /// Done status to finish.
        /// </summary>
        private bool mbAllBytesWritten;
        /// <summary>
        /// Set in the writer's finally block, so the monitor can tell a writer that stopped before
        /// sending every byte.
        /// </summary>
        private volatile bool mbWriteStopped;
        /// <summary>
        /// Created on each start; the writer waits on it after its last slice, and the monitor sets
        /// it on completion and again whenever it exits.
        /// </summary>
        private ManualResetEvent mDownloadFileDone;

        /// <summary>
        /// Only stores its arguments; nothing is sent, read or opened until StartDownloadAsync.
        /// </summary>
        public FirmwareDownloadTask(FirmwareDownload firmwareDownload, IxteVexDevDrv LCDevDrv, LC1100Module LCModule, string strFirmwareFile)
        {
            mFirmwareDownload = firmwareDownload;
            mLCDevDrv = LCDevDrv;
            mLCModule = LCModule;
            mstrFirmwareFile = strFirmwareFile;
            mData = null;
            mLDChannelID = null;
            mDownloadFileThread = null;
            mDownloadMonitorThread = null;
            mbAllBytesWritten = false;
            mDownloadFileDone = null;
        }

        /// <summary>
        /// Aborts whichever threads are still alive, then unregisters from the owner; also used
        /// when a start fails and from FirmwareDownload.Dispose.
        /// </summary>
        public void AbortDownload()
        {
            if ((null != mDownloadFileThread) && (true == mDownloadFileThread.IsAlive)) { mDownloadFileThread.Abort(); }
            if ((null != mDownloadMonitorThread) && (true == mDownloadMonitorThread.IsAlive)) { mDownloadMonitorThread.Abort(); }
            mFirmwareDownload.FirmwareDownloadTaskRemove(mLCModule);
        }

        /// <summary>
        /// Returns true only when the module accepted the reset, the file held at least one byte
        /// and the LD channel opened; in every other case it returns false and no thread is
        /// started.
        /// </summary>
        public bool StartDownloadAsync()
        {
            bool bResult = false;
            try
            {
                // A second start while either thread of this task is still alive is refused.
                if ((null != mDownloadFileThread && true == mDownloadFileThread.IsAlive) || (null != mDownloadMonitorThread && true == mDownloadMonitorThread.IsAlive)) { return bResult; }
                // The module must accept the reset command before the file is read; a rejection
                // returns false with no channel opened.
                LCReplyData lcReplyData = mLCDevDrv.InternSendCommand(mLCModule, "load:rset", "IN");
                if (false == lcReplyData.IsAcceptedCommand) { return bResult; }
                using (FileStream fs = new FileStream(mstrFirmwareFile, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read))
                {
                    // The whole image is held in memory for the writer thread.
                    mData = new byte[fs.Length];
                    fs.Read(mData, 0, (int)fs.Length);
                    fs.Close();
                }

                if (mData != null && mData.GetLength(0) > 0)
                {
                    // An empty or null channel id means the channel did not open, and false is
                    // returned.
                    mLDChannelID = mLCDevDrv.mConnectionLICOP.OpenChannel(mLCModule.ModuleUniqueIdentifier, "LD", false);
                    if (false == string.IsNullOrEmpty(mLDChannelID))
                    {
                        // Reset on each start so values from an earlier run do not carry over to
                        // the monitor's checks.
                        mbAllBytesWritten = false;
                        mbWriteStopped = false;
                        mDownloadFileDone = new ManualResetEvent(false);

                        mDownloadMonitorThread = new Thread(DownloadMonitorThread);
                        mDownloadMonitorThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                        mDownloadMonitorThread.IsBackground = true;
                        mDownloadMonitorThread.Name = "FWMonitorThread_" + mLCModule.ModuleUniqueIdentifier + "_" + mstrFirmwareFile;
                        mDownloadMonitorThread.Start();

                        mDownloadFileThread = new Thread(DownloadFileThread);
                        mDownloadFileThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                        mDownloadFileThread.IsBackground = true;
                        mDownloadFileThread.Name = "FWDownloadThread_" + mLCModule.ModuleUniqueIdentifier + "_" + mstrFirmwareFile;
                        mDownloadFileThread.Start();

                        bResult = true;
                    }
                }
            }
            catch
            {
                // Any exception, a missing or unreadable file included, closes the LD channel and
                // aborts the task; the result stays false.
                mLCDevDrv.mConnectionLICOP.CloseChannel(mLCModule.ModuleUniqueIdentifier, "LD");
                AbortDownload();
            }
            return bResult;
        }

        /// <summary>
        /// Writer thread. Example: a 2500-byte image goes out as 1000, 1000 and 500 bytes, with
        /// progress events at 40, 80 and 100 percent.
        /// </summary>
        private void DownloadFileThread()
        {
            // An abort from the monitor or AbortDownload is reset and swallowed, while connection
            // loss and other errors become Error events; the finally block marks the writer
            // stopped and closes the LD channel in every case.
            try
            {
                try
                {
                    int iOffset = 0;
                    int iProgress = 0;
                    int iOldProgress = -1;
                    byte[] Data = new byte[1000];
                    bool bDone = false;
                    do
                    {
                        // The last slice is sized to the remaining bytes; the >= test also ends
                        // the loop when exactly 1000 bytes remain.
                        if (1000 + iOffset >= mData.Length)
                        {
                            Data = new byte[mData.Length - iOffset];
                            bDone = true;
                        }

                        Array.Copy(mData, iOffset, Data, 0, Data.Length);
                        LCReplyData lcReplyData = (LCReplyData)mLCDevDrv.mConnectionLICOP.SendData(Data, mLDChannelID);
                        // The offset advances only on an accepted send; a rejected slice reports
                        // an Error event and ends the thread without setting mbAllBytesWritten,
                        // which the monitor then treats as failure.
                        if (true == lcReplyData.IsAcceptedCommand) { iOffset += Data.Length; }
                        else
                        {
                            SendEvent(LCDownloadEventData.LCDownloadState.Error, Strings.SendFailed, 0);
                            return;
                        }

                        // Percent of bytes accepted so far, truncated; an event goes out only when
                        // it rises, so at most one per whole percent.
                        iProgress = (int)((double)iOffset / (double)mData.Length * 100);
                        if (iOldProgress < iProgress)
                        {
                            iOldProgress = iProgress;
                            SendEvent(LCDownloadEventData.LCDownloadState.Programming, Strings.Programming, iProgress);
                        }
                    }
                    while (false == bDone);
                    mbAllBytesWritten = true;
                    // Blocks until the monitor sees the module report Done or the monitor exits,
                    // keeping the channel open until then.
                    mDownloadFileDone.WaitOne();
                }
                catch (ThreadAbortException) { Thread.ResetAbort(); }
                catch (InstrumentInvalidException) { SendEvent(LCDownloadEventData.LCDownloadState.Error, Strings.ConnectionLost, 0); }
                catch (Exception ev) { SendEvent(LCDownloadEventData.LCDownloadState.Error, ev.Message, 0); }
            }
            finally { mbWriteStopped = true; mLCDevDrv.mConnectionLICOP.CloseChannel(mLCModule.ModuleUniqueIdentifier, "LD"); }
        }

        /// <summary>
        /// Monitor thread: once per second queries the load status and forwards it as an event,
        /// until the status reads as failed or the download is complete.
        /// </summary>
        private void DownloadMonitorThread()
        {
            try
            {
                try
                {
                    bool bDone = false;
                    bool bFail = false;
                    while ((false == bDone) && (false == bFail))
                    {
                        Thread.Sleep(1000);
                        LCDownloadEventData LCDownloadEventData = FirmwareDownloadCheckState();
                        // Any state other than ErasingFlash, Programming, Verifying or Done,
                        // including Unknown, Error and every ERR state, is a failure.
                        bFail = ((LCDownloadEventData.DownloadState != LCDownloadEventData.LCDownloadState.ErasingFlash) && (LCDownloadEventData.DownloadState != LCDownloadEventData.LCDownloadState.Programming) && (LCDownloadEventData.DownloadState != LCDownloadEventData.LCDownloadState.Verifying) && (LCDownloadEventData.DownloadState != LCDownloadEventData.LCDownloadState.Done));
                        // A writer that stopped before sending all bytes also counts as a failure.
                        if ((true == mbWriteStopped) && (false == mbAllBytesWritten)) { bFail = true; }
                        // Aborting the writer runs its finally block, which closes the LD channel.
                        if (true == bFail) { if (null != mDownloadFileThread && true == mDownloadFileThread.IsAlive) { mDownloadFileThread.Abort(); } }
                        // Done alone does not finish the loop: every byte must also have been
                        // written, so an early Done poll keeps the loop running.
                        bDone = (true == mbAllBytesWritten) && (LCDownloadEventData.DownloadState == LCDownloadEventData.LCDownloadState.Done);
                        if (true == bDone) { mDownloadFileDone.Set(); }
                        // Every polled state is forwarded, the final one included.
                        mLCDevDrv.mConnection_DataReceived(this, new ConnectEventArgs((object)LCDownloadEventData));
                    }
                }
                catch (ThreadAbortException) { Thread.ResetAbort(); }
                catch (InstrumentInvalidException) { SendEvent(LCDownloadEventData.LCDownloadState.Error, Strings.ConnectionLost, 0); }
                catch (Exception Ev) { SendEvent(LCDownloadEventData.LCDownloadState.Error, Ev.Message, 0); }
            }
            finally
            {
                // Runs on any exit, an abort included, so a writer waiting after its last slice is
                // released; the FinishedProcedure event carries the firmware file path as its
                // message.
                mDownloadFileDone.Set();
                SendEvent(LCDownloadEventData.LCDownloadState.FinishedProcedure, mstrFirmwareFile, 0);
                mFirmwareDownload.FirmwareDownloadTaskRemove(mLCModule);
            }
        }

        /// <summary>
        /// Sends the load status query and maps the reply to an event: parameter 0 is the status (0
        /// Done, 1 erasing, 2 programming, 3 verifying, 4 error) and parameter 1 the error reason,
        /// used only when the status is 4. Example: a reply of 4 and 3 gives ERRFlashErasureFailed.
        /// </summary>
        private LCDownloadEventData FirmwareDownloadCheckState()
        {
            LCDownloadEventData LCDownloadEventData = FirmwareDownloadCreateEventData(LCDownloadEventData.LCDownloadState.Unknown);
            LCReplyData lcReplyData = null;
            int iReply = 0;
            int iReason = 0;
            // Send failures come back as Error states rather than exceptions, so the monitor sees
            // them as failures.
            try { lcReplyData = mLCDevDrv.InternSendCommand(mLCModule, "load:stat?", "IN"); }
            catch (InstrumentInvalidException)
            {
                LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.Error;
                LCDownloadEventData.Message = Strings.ConnectionLost;
                return (LCDownloadEventData);
            }
            catch (Exception Ev)
            {
                LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.Error;
                LCDownloadEventData.Message = Ev.Message;
                return (LCDownloadEventData);
            }
            // A rejected reply uses its unparsed text as the message; a null reply uses the
            // internal error text.
            if (null == lcReplyData || false == lcReplyData.IsAcceptedCommand)
            {
                LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.Error;
                LCDownloadEventData.Message = null == lcReplyData ? Strings.InternalError : lcReplyData.UnParsed;
                return (LCDownloadEventData);
            }
            // Both parameters are read as doubles and truncated to int.
            iReply = (int)lcReplyData.GetDoubleParam(0);
            iReason = (int)lcReplyData.GetDoubleParam(1);
            switch (iReply)
            {
                case 0:
                    LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.Done;
                    LCDownloadEventData.Message = Strings.FWDownloadReady;
                    break;
                case 1:
                    LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ErasingFlash;
                    LCDownloadEventData.Message = Strings.ErasingFlash;
                    break;
                case 2:
                    LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.Programming;
                    LCDownloadEventData.Message = Strings.Programming;
                    break;
                case 3:
                    LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.Verifying;
                    LCDownloadEventData.Message = Strings.Verifying;
                    break;
                case 4:
                    switch (iReason)
                    {
                        case 1:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRSyntaxError;
                            LCDownloadEventData.Message = Strings.SyntaxError;
                            break;
                        case 2:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRDownloadVerificationFailed;
                            LCDownloadEventData.Message = Strings.DownloadVerificationFailed;
                            break;
                        case 3:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRFlashErasureFailed;
                            LCDownloadEventData.Message = Strings.FlashErasureFailed;
                            break;
                        case 4:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRFlashWriteAccessFailed;
                            LCDownloadEventData.Message = Strings.FlashWriteAccessFailed;
                            break;
                        case 5:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRSelectedAddressInvalid;
                            LCDownloadEventData.Message = Strings.SelectedAddressInvalid;
                            break;
                        case 6:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRFlashInfoBlockInvalid;
                            LCDownloadEventData.Message = Strings.FlashInfoBlockInvalid;
                            break;
                        case 7:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRModuleTypeMismatch;
                            LCDownloadEventData.Message = Strings.ModuleTypeMismatch;
                            break;
                        case 8:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRSWDoesNotSupportHWRequirements;
                            LCDownloadEventData.Message = Strings.SWDoesNotSupportHWRequirements;
                            break;
                        case 9:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRBibopConnectionFailure;
                            LCDownloadEventData.Message = Strings.BibopConnectionFailure;
                            break;
                        case 10:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.ERRInternalError;
                            LCDownloadEventData.Message = Strings.InternalError;
                            break;
                        // An unknown reason maps to Unknown, which the monitor treats as a
                        // failure.
                        default:
                            LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.Unknown;
                            LCDownloadEventData.Message = Strings.UnknownErrorCode;
                            break;
                    }
                    break;
                // An unknown status code also maps to Unknown and so ends the monitor loop as a
                // failure.
                default:
                    LCDownloadEventData.DownloadState = LCDownloadEventData.LCDownloadState.Unknown;
                    LCDownloadEventData.Message = Strings.UnknownStatusCode;
                    break;
            }
            return (LCDownloadEventData);
        }

        /// <summary>
        /// Builds an event for this module and hands it to the driver's data-received handler, the
        /// same path the monitor uses for polled states.
        /// </summary>
        private void SendEvent(LCDownloadEventData.LCDownloadState State, string Message, int Percent)
        {
            LCDownloadEventData LCDownloadEventData = FirmwareDownloadCreateEventData(State);
            LCDownloadEventData.Message = Message;
            LCDownloadEventData.ProgressPercentValue = Percent;
            mLCDevDrv.mConnection_DataReceived(this, new ConnectEventArgs((object)LCDownloadEventData));
        }

        /// <summary>
        /// Base event for this module: the given state, an empty message, and channel name LD with
        /// channel id 0.
        /// </summary>
        private LCDownloadEventData FirmwareDownloadCreateEventData(LCDownloadEventData.LCDownloadState State)
        {
            LCDownloadEventData LCDownloadEventData = new LCDownloadEventData(0, State, "");
            LCDownloadEventData.ModuleID = mLCModule.ModuleID;
            LCDownloadEventData.ModuleType = mLCModule.ModuleType;
            LCDownloadEventData.ModuleSerial = mLCModule.ModuleSerial;
            LCDownloadEventData.ChannelName = "LD";
            LCDownloadEventData.ChannelID = 0;
            return LCDownloadEventData;
        }
    }
}
