using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.BCR.BCRImageDownloadTool
{
    // Singleton manager to transfer images from a IseeU barcode reader of Houdini 
    public class ImageTransferManager
    {
        #region Fields

        // Singleton instance
        private static ImageTransferManager instance;
        /// <summary>
        /// Guards creation and rebinding of the single instance in GetInstance.
        /// </summary>
        private static readonly object lockObject = new object();
        /// <summary>
        /// Static and of count one, so only one transfer runs at a time in the process. Sizes, wait
        /// handles and the start time are shared instance fields. The public overloads take it;
        /// TransferImageInternal must not, since SemaphoreSlim is not reentrant and a second wait
        /// would never return.
        /// </summary>
        private static SemaphoreSlim transferSemaphore = new SemaphoreSlim(1, 1); // Added semaphore for async locking

        /// <summary>
        /// Reset when the module accepts the load request, so the estimate in UpdateProgress
        /// measures from that point on.
        /// </summary>
        private DateTime Download_Start = DateTime.Now;
        List<Task<bool>> downloadJobs = new List<Task<bool>>();

        // Reference to the test object
        private QEBarCodeReader Test;
        // Reference for Houdini
        private ICL_Houdini Houdini;
        // Events
        // (filesize, estimated time left, message)
        public event EventHandler<(uint, uint, string)> ProgressChanged;
        // Events when the chunk download completes
        private ManualResetEvent ChunkDownloadFinished = new ManualResetEvent(false);
        private ManualResetEvent ChunkDownloadAborted = new ManualResetEvent(false);
        private ManualResetEvent ChunkDownloadFailed = new ManualResetEvent(false);
        private string LastProgressMessage = string.Empty;

        // Size of the image file we are downloading in bytes
        private uint CurrentFileSize_bytes;
        // Size of the current chunk we are downloading in bytes
        private uint CurrentChunkSize_bytes;
        // Size of the total file size in bytes
        private uint TotalFileSize_bytes;

        // Array of events to wait for when downloading a chunk
        private static WaitHandle[] ChunkDownloadHandles;
        // Listing on Houdini that contains the last version of the listing
        private const string ImageListing = "~BCR_IMG_FS";
        // Milliseconds we wait for the chunk download to complete
        private const int ChunkDownloadTimeout = 60000;
        // Directory where sampler stores the chunk downloads
        private const string DirectoryOnSampler = "/ram/G7167A_Local/";

        #endregion

        /// <summary>
        /// Download the image from IseeU for the given floor, room and scan target to the local path
        /// </summary>
        /// <param name="storePath"></param>
        /// <param name="floor"></param>
        /// <param name="room"></param>
        /// <param name="scanTarget"></param>
        /// <returns></returns>
        public async Task<bool> TransferImage(string storePath, int floor, int room, int scanTarget)
        {
            // Every transfer queues here, so a second call waits for the first to finish.
            await transferSemaphore.WaitAsync();
            try
            {
                // (null, 0) comes back when the listing cannot be read, has no match or fails to
                // parse.
                var (imagePath, fileSize) = GetImageInfo(floor, room, scanTarget);
                if (string.IsNullOrWhiteSpace(imagePath) || fileSize == 0)
                {
                    Test.AddLogLine("Failed to get image info", Xml.LOG_CATEGORY.LogError);
                    return false;
                }
                return await TransferImageInternal(storePath, imagePath, fileSize);
            }
            finally
            {
                transferSemaphore.Release();
            }
        }

        /// <summary>
        /// Download the image from IseeU as defined by the filepath and size to the local path
        /// </summary>
        /// <param name="storePath"></param>
        /// <param name="imagePath"></param>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public async Task<bool> TransferImage(string storePath, string imagePath, uint fileSize)
        {
            await transferSemaphore.WaitAsync();
            try
            {
                return await TransferImageInternal(storePath, imagePath, fileSize);
            }
            finally
            {
                transferSemaphore.Release();
            }
        }

        /// <summary>
        /// Order matters: fetch the chunk size, start the module-side load, then load and fetch
        /// each chunk in sequence. Chunk 0 creates the local file and later chunks append to it.
        /// </summary>
        private async Task<bool> TransferImageInternal(string storePath, string imagePath, uint fileSize)
        {
            // Cleared first so progress events that arrive before the new total is set return
            // early in UpdateProgress.
            CurrentFileSize_bytes = 0;
            TotalFileSize_bytes = 0;

            // Reference a timer to track how long this takes
            var timer = new Stopwatch();
            // Measures the whole transfer, including the FTP check, for the final log line.
            timer.Start();

            // 1. Make sure the FTP service is connected, and the remote directory exists
            var ftpServiceTask = this.FtpIsOpen();

            // 2. Make sure the target directory exists
            var storeDirectory = Path.GetDirectoryName(storePath);
            // Checked while the FTP check runs, so a bad local path is reported without waiting on
            // the network.
            if (Directory.Exists(storeDirectory) == false)
            {
                Test.AddLogLine("Directory " + storeDirectory + " does not exist", Xml.LOG_CATEGORY.LogError);
                return false;
            }

            // at this period the sampler also has the image file1 ready
            this.TotalFileSize_bytes = fileSize;

            // Joins the FTP check started above. False means telnet or the FTP listing failed.
            if (ftpServiceTask.Result == false)
            {
                Test.AddLogLine("Failed to open FTP on module", Xml.LOG_CATEGORY.LogError);
                return false;
            }

            // step2: send command to sampler to retrieve all image chunks to internal flash memory, eg cd /ram/G7167A_Local/ && ls
            //        LIST "~BCR_IMG_FS" -- to verify there's a file in internal flash memory now
            //        ~BCR:BCR:IMG:LOAD:FS? "/tmp/diag/hotel/<floor>/<room>/<scantype>/<file>.jpg"
            // Get the size of each chunk
            uint chunkSize;
            // The chunk size only feeds the progress count; the module decides the real chunk
            // boundaries.
            var gotChunkSize = this.GetChunkSize(out chunkSize);
            if (gotChunkSize == false)
            {
                Test.AddLogLine("Failed to get chunk size", Xml.LOG_CATEGORY.LogError);
                return false; ;
            }

            uint chunkCount;
            // The reply also gives how many chunks to load; zero counts as failure.
            var downloadStarted = this.DownloadFromIseeUToSamplerStarted(imagePath, out chunkCount);
            if (downloadStarted == false)
            {
                Test.AddLogLine("Failed to start download", Xml.LOG_CATEGORY.LogError);
                return false;
            }

            Test.AddLogLine(string.Format("Downloading image {0} of size {1} bytes to {2}.", imagePath, fileSize, storePath), Xml.LOG_CATEGORY.LogMessage);

            // 3. Download the chunks to the module
            for (uint i = 0; i < chunkCount; i++)
            {
                // Allow for abort
                if (Test.TestAutomation.IsRunning == false)
                {
                    // Checked before each chunk, so an abort takes effect between chunks. The
                    // chunk already in the local file stays there.
                    AbortDownloads();
                    return false;
                }

                // Chunk index is zero-based and runs up to chunkCount - 1.
                var loadChunkReply = Houdini.SendCommand(string.Format("~BCR:IMG:LOAD:FS \"{0}\",{1}", imagePath, i));
                Test.AddLogLine(loadChunkReply.UnParsed, Xml.LOG_CATEGORY.LogMessage);
                // All should be okay with this command, so we can throw an exception if it is anything else
                if (loadChunkReply.IsAcceptedCommand == false)
                {
                    Test.AddLogLine(string.Format("Failed to download chunk {0}", i), Xml.LOG_CATEGORY.LogError);
                    return false;
                }

                // Reset the events that signal the chunk has been downloaded
                ChunkDownloadAborted.Reset();
                // Cleared before waiting so a signal left from the previous chunk does not end
                // this wait at once.
                ChunkDownloadFailed.Reset();
                ChunkDownloadFinished.Reset();

                // wait for the event to be set
                int event_result = WaitHandle.WaitAny(ChunkDownloadHandles, ChunkDownloadTimeout);
                // Indices follow the order of ChunkDownloadHandles: 0 finished, 1 aborted, 2
                // failed.
                switch (event_result)
                {
                    // timeout
                    case WaitHandle.WaitTimeout:
                        Test.AddLogLine("Download of image failed with timeout!", Xml.LOG_CATEGORY.LogMessage);
                        break;
                    // ev_31451
                    case 0:
                        Test.AddLogLine("Download of image to Houdini succeeded", Xml.LOG_CATEGORY.LogMessage);
                        break;
                    // aborted
                    case 1:
                        Test.AddLogLine("Download to Houdini aborted!", Xml.LOG_CATEGORY.LogError);
                        break;
                    // failed
                    case 2:
                        Test.AddLogLine("Download to Houdini failed with error!", Xml.LOG_CATEGORY.LogError);
                        break;
                }

                // Add this chunk
                this.CurrentFileSize_bytes += chunkSize;

                // step3: Download to the pc the image chunk that we just loaded from IseeU
                if (Test.TestAutomation.IsRunning)
                    await DownloadChunkFromSamplerToPc(i, storePath);
            }

            await Task.WhenAll(downloadJobs);
            // TrueForAll returns true for an empty list.
            var allChunksDownloaded = this.downloadJobs.TrueForAll(t => t.Result == true);

            timer.Stop();

            if (!allChunksDownloaded)
            {
                Test.AddLogLine(string.Format("Failed to download all chunks from sampler"), Xml.LOG_CATEGORY.LogError);
                return false;
            }

            Test.AddLogLine(string.Format("Downloaded image in {0} seconds", timer.Elapsed.TotalSeconds), Xml.LOG_CATEGORY.LogMessage);
            return true;
        }
        #region Constructor, singleton, instances

        // Constructor that opens the module and prepares for writing
        private ImageTransferManager(QEBarCodeReader test)
        {
            Test = test;
            Houdini = test.Houdini;

            // Both handlers stay attached until GetInstance moves them to another test.
            Test.OnEvent += OnEvent;
            Test.TestAutomation.Finished += OnFinished;

            // Array order fixes the WaitAny indices the transfer loop switches on.
            ChunkDownloadHandles = new WaitHandle[] { ChunkDownloadFinished, ChunkDownloadAborted, ChunkDownloadFailed };
        }

        // Creates an instance, or return the existing instance
        public static ImageTransferManager GetInstance(QEBarCodeReader test)
        {
            lock (lockObject)
            {
                // With a null test nothing can be logged, so the null-conditional call does
                // nothing in that case.
                if (test == null || test.Houdini == null)
                {
                    test?.AddLogLine("Test or Houdini is null", Xml.LOG_CATEGORY.LogError);
                    return null;
                }

                if (test.HoudiniHasIseeU == false)
                {
                    test.AddLogLine("Houdini does not have IseeU", Xml.LOG_CATEGORY.LogError);
                    return null;
                }

                // A later call with another test rebinds the existing instance. Removing the old
                // handlers first keeps the old test's events away and stops handlers being
                // attached twice.
                if (instance == null)
                    instance = new ImageTransferManager(test);
                else
                {
                    // Detach from old test, and attach to the new one
                    instance.Test.OnEvent -= instance.OnEvent;
                    instance.Test.TestAutomation.Finished -= instance.OnFinished;
                    instance.Test = test;
                    instance.Houdini = test.Houdini;
                    instance.Test.OnEvent += instance.OnEvent;
                    instance.Test.TestAutomation.Finished += instance.OnFinished;
                }

            }
            return instance;
        }

        #endregion

        #region Communications with Houdini

        // Checks if the FTP directory exists
        // Sends the ftp open command to the module
        private async Task<bool> FtpIsOpen()
        {
            // Telnet on port 23 prepares the FTP service before any FTP request.
            var address = ExtractHostName(Test.ICLInstrument.DeviceDriver.Connection.Address);
            var port = 23;

            using (var client = new TcpClient())
            {
                try
                {
                    await client.ConnectAsync(address, port);
                }
                catch (Exception ex)
                {
                    Test.AddLogLine($"Failed to connect to {address}:{port}\n{ex.Message}", Xml.LOG_CATEGORY.LogError);
                    return false;
                }

                using (var stream = client.GetStream())
                {
                    // Send init command to sampler to establish FTP connection
                    byte[] command = Encoding.ASCII.GetBytes("\r\n");
                    // A bare line break draws the banner; one read of up to 1024 bytes is taken as
                    // the whole reply.
                    await stream.WriteAsync(command, 0, command.Length);

                    byte[] buffer = new byte[1024];
                    var bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                    var response = Encoding.ASCII.GetString(buffer, 0, bytesRead);
                    // Accepted if the reply holds either the expected banner text or the host name
                    // used to connect.
                    if (!response.Contains("Agilent Technologies") && !response.Contains(address))
                    {
                        Test.AddLogLine($"Failed to get expected response from {address}: {response}", Xml.LOG_CATEGORY.LogError);
                        return false;
                    }

                    // Send CD command 'cdp fs' to sampler to prepare for flash command to load image file to internal memory
                    command = Encoding.ASCII.GetBytes("cdp fs" +"\r\n");
                    await stream.WriteAsync(command, 0, command.Length);
                    bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);
                    response = Encoding.ASCII.GetString(buffer, 0, bytesRead);
                    var responseOk = response.Contains("unknown command");
                }

                // The FTP root listing decides the result: null means FTP could not be reached.
                if (await GetFilesOnFtp("ftp://" + address) == null)
                {
                    return false;
                }
            }

            return true;
        }

        // Reads the image listing and returns the path and size of the first image
        // that matches the floor, room and scan target
        private (string, uint) GetImageInfo(int floor, int room, int scanTarget)
        {
            if (Test.GotListing(ImageListing, Houdini, out var listReply))
            {
                try
                {
                    // Parsing can throw on a malformed entry. A missing match gives a null item,
                    // and reading it throws too. The catch below turns both into (null, 0).
                    var storage = new BCR_Storage(listReply);
                    if (storage.Success)
                    {
                        var item = storage.GetFirstBCR_ListItem(floor, room, scanTarget, 0);
                        return (item.FilePath, item.FileSize);
                    }
                }
                catch (Exception ex)
                {
                    Test.AddLogLine("Failed to parse image listing (~BCR_IMG_FS): " + ex.Message, Xml.LOG_CATEGORY.LogError);
                    return (null, 0);
                }
            }
            return (null, 0);
        }

        // Sends the ~BCR:IMG:LOAD:CHUNKSIZE to the sampler
        // Returns the chunk size
        private bool GetChunkSize(out uint chunkSize)
        {

            var reply = Houdini.SendCommand("~BCR:IMG:LOAD:CHUNKSIZE?");
            if (reply.IsAcceptedCommand)
            {
                // Convert.ToUInt32 rounds the double to the nearest integer and throws for
                // negative or too-large values.
                chunkSize = Convert.ToUInt32(reply.GetDoubleParam(0));
                return chunkSize > 0;
            }

            chunkSize = 0;
            return false;
        }

        // Sends the ~BCR:IMG:LOAD:FS? command to the sampler to start the chunk download from IseeU
        // Sets the chunk count
        // Returns true if it succeeded
        private bool DownloadFromIseeUToSamplerStarted(string imagePath, out uint chunkCount)
        {
            bool accepted = Test.CommandSentAndHandled("~BCR:IMG:LOAD:FS? \""+imagePath+"\"", Houdini, out var cmd);
            Test.AddLogLine(cmd.UnParsed, Xml.LOG_CATEGORY.LogMessage);
            if (accepted)
            {
                // The chunk count is the second reply parameter (index 1).
                chunkCount = Convert.ToUInt32(cmd.GetDoubleParam(1));
                // If we got the number of chunks, then the image download
                // to Houdini started
                accepted &= chunkCount > 0;
                if (accepted)
                {
                    // The time estimate starts here, once the module has accepted the load.
                    Download_Start = DateTime.Now;
                    return true;
                }
            }

            chunkCount = 0;
            return false;
        }

        private void AbortDownloads()
        {
            // Stop the chunk downloads
            Houdini.SendCommand("~BCR:IMG:LOAD:ABRT");
            // Passing a message updates LastProgressMessage; nothing is raised while no total size
            // is set.
            UpdateProgress("Download aborted");
        }

        // Signals that the chunk download was aborted
        public async Task DoAbortAsync()
        {
            await Task.Run(() =>
            {
                // Ends a pending WaitAny in the transfer loop with index 1, the same as a device
                // abort event.
                ChunkDownloadAborted.Set();
                Test.AddLogLine("Package aborted", Xml.LOG_CATEGORY.LogMessage);
            });
        }

        // download the chunk file, eg 1.chunk, from the sampler
        // step3: Download to the pc the image chunk that we just loaded from IseeU
        private async Task<bool> DownloadChunkFromSamplerToPc(uint chunk, string storePath)
        {
            // Request a local file path from the device ('RAM/G7167A_Local/LocalFile1.chunk')
            var reply = Houdini.SendCommand("~BCR:IMG:LOAD:LOCALFILE?");
            if (reply.IsAcceptedCommand == false)
            {
                Test.AddLogLine($"Failed to get local file: command not accepted: {reply.UnParsed}", Xml.LOG_CATEGORY.LogError);
                return false;
            }
            if (String.IsNullOrWhiteSpace(reply.GetStringParam(0)))
            {
                Test.AddLogLine($"Failed to get local file: empty string returned: {reply.UnParsed}", Xml.LOG_CATEGORY.LogError);
                return false;
            }

            String localFile = reply.GetStringParam(0);
            var fileOnSampler = DirectoryOnSampler + localFile;

            // ListDirectory returns bare names, so the name from the reply is matched before the
            // path is prefixed.
            string[] filesOnSampler = await GetFilesOnFtp();
            if (filesOnSampler == null || !filesOnSampler.Contains(localFile))
            {
                Test.AddLogLine($"File {fileOnSampler} does not exist on sampler", Xml.LOG_CATEGORY.LogError);
                return false;
            }

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://" + ExtractHostName(Test.ICLInstrument.DeviceDriver.Connection.Address) + fileOnSampler);
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Credentials = new NetworkCredential(string.Empty, string.Empty);

            // copy the downloaded chunk to local file, we may merge all the downloaded chunks later to one local file at the end
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    // Chunk 0 truncates or creates storePath and later chunks append. Chunks must
                    // therefore arrive once each and in order, or the file is corrupted.
                    using (FileStream fsLocalFile = File.Open(storePath, chunk == 0 ? FileMode.Create : FileMode.Append, FileAccess.Write))
                    {
                        using (Stream responseStream = response.GetResponseStream())
                        {
                            if (responseStream != null)
                                await responseStream.CopyToAsync(fsLocalFile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Test.AddLogLine($"Failed to download chunk {chunk}: {ex.Message}\n{ex.StackTrace}", Xml.LOG_CATEGORY.LogError);
                return false;
            }
            return true;
        }

        private string ExtractHostName(string instrumentConnectString)
        {
            string instrumentHostName = instrumentConnectString;
            if (instrumentConnectString.IndexOf("Device=", StringComparison.InvariantCultureIgnoreCase) != -1)
            {
                // Takes the text between the first '=' and the first ';'. For example,
                // "Device=labhost;Mode=x" gives "labhost". Strings without "Device=" pass through
                // unchanged.
                var startIndex = instrumentConnectString.IndexOf("=", StringComparison.InvariantCultureIgnoreCase) + 1;
                var endIndex = instrumentConnectString.IndexOf(";", StringComparison.InvariantCultureIgnoreCase);
                instrumentHostName = instrumentConnectString.Substring(startIndex, endIndex - startIndex);
            }
            // The host alone: telnet and FTP have their own ports ("host:port" names the LICOP port).
            if (instrumentHostName.Count(c => c == ':') == 1)
                instrumentHostName = instrumentHostName.Substring(0, instrumentHostName.IndexOf(':'));

            return instrumentHostName;
        }

        /// <summary>
        /// An empty directory means the module's chunk directory.
        /// </summary>
        private async Task<string[]> GetFilesOnFtp(string directory = "")
        {
            if (string.IsNullOrWhiteSpace(directory))
            {
                directory = "ftp://" + ExtractHostName(Test.ICLInstrument.DeviceDriver.Connection.Address) + DirectoryOnSampler;
            }
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(directory);
            request.Method = WebRequestMethods.Ftp.ListDirectory;

            try
            {
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(responseStream))
                        {
                            string filesResonse = await reader.ReadToEndAsync();
                            // Splitting on both CR and LF with empties removed handles CRLF and LF
                            // listings alike.
                            var files = filesResonse.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                            return files;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including connection errors, gives null; callers treat null as no
                // FTP access.
                return null;
            }
        }

        #endregion

        #region Progress update, events

        private void OnFinished(object sender, TestFinishEventArgs e)
        {
            // When the test finishes, any load still running on the module is stopped.
            AbortDownloads();
        }

        /// <summary>
        /// Called by the QEBarCodeReader object. Checks the event that is received is the expected one
        /// and set the appropriate event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEvent(object sender, ComponentDataEventArgs e)
        {
            // Events are ignored unless the test is running and the data is an LC event.
            if (!(Test.TestAutomation.IsRunning &&
                  e.Data is LCEventData lcEvent))
                return;

            switch (lcEvent.CodeNumber)
            {
                case 31450:
                    Test.AddLogLine("Package started", Xml.LOG_CATEGORY.LogMessage);
                    break;

                case 31451:
                    Test.AddLogLine($"Package complete, ev: {lcEvent.Code}", Xml.LOG_CATEGORY.LogMessage);
                    ChunkDownloadFinished.Set();
                    break;

                case 31452:
                    Test.AddLogLine($"Package aborted, ev: {lcEvent.Code}", Xml.LOG_CATEGORY.LogError);
                    ChunkDownloadAborted.Set();
                    break;

                case 31453:
                    Test.AddLogLine($"Package failed, ev: {lcEvent.Code}", Xml.LOG_CATEGORY.LogError);
                    ChunkDownloadFailed.Set();
                    break;

                // The parameter is the byte count of the chunk now loading; progress adds it to
                // the completed chunks.
                case 31454:
                    CurrentChunkSize_bytes = (uint)lcEvent.ParamNumber;
                    UpdateProgress("Downloading chunk");
                    break;
            }
        }

        private void UpdateProgress(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                message = LastProgressMessage;
            }
            else
            {
                LastProgressMessage = message;
            }

            // Without a total there is nothing to divide by.
            if (TotalFileSize_bytes == 0)
                return;

            // Compute estimated download time
            var progress = (double)(CurrentFileSize_bytes + CurrentChunkSize_bytes) / TotalFileSize_bytes;
            var elapsed = (DateTime.Now - Download_Start).TotalSeconds;
            var estimatedTime_s = elapsed / progress - elapsed;

            // Notify the caller
            ProgressChanged?.Invoke(this, ((uint)(progress * 100), (uint)estimatedTime_s, message));
        }

        #endregion Progress update, events

    }
}
