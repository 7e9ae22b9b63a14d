/*
 * Downloads one file from a fixed HTTP server into a local cache folder on a background thread,
 * resuming from a ".part" file when one exists, and optionally checks the file against an RSA
 * signature fetched beside it. StartDownload checks the two required properties and starts
 * DownloadThreadWorker, which either reports an already-cached file or streams the response into
 * the part file, renames it, and then verifies it. Progress and the final outcome reach callers
 * only through the DownloadProgress and DownloadState events, which are raised on the worker
 * thread. AbortDownload works through the shared DownloadRequest field, which the worker sets
 * before it calls GetResponse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using Agilent.InstrDiag.NetServices.Properties;

namespace Agilent.InstrDiag.NetServices
{
    public enum DownloadPhase { INITIALIZING, DOWNLOADING, SIGNATURE_CHECK };
    public enum DownloadResult { OK, FAILED, ABORTED };
    public enum DownloadFailReason { NO_FAIL, UNKNOWN_FAILURE, NETWORK_ERROR, SIGNATURE_WRONG, ALREADY_DOWNLOADING };
    public delegate void DownloadProgressEventHandler(object sender, DownloadPhase phase, long bytesReceived, long totalBytes);
    public delegate void DownloadStateEventHandler(object sender, DownloadResult result, string filename, DownloadFailReason failReason);

    /// <summary>
    /// Outcome of CheckSignature; EXCEPTION covers any exception while fetching the signature,
    /// hashing or verifying, and the worker reports it as NETWORK_ERROR.
    /// </summary>
    internal enum SignatureCheckResult { OK, WRONG, EXCEPTION }

    public class DownloadClient
    {
        /// <summary>
        /// Worker thread created anew by each StartDownload call.
        /// </summary>
        Thread DownloadThread;
        /// <summary>
        /// Request of the current worker, shared with AbortDownload so another thread can cancel
        /// it; it stays null until the worker reaches the request step.
        /// </summary>
        HttpWebRequest DownloadRequest;

        /// <summary>
        /// Occurs when the download progresses
        /// </summary>
        public event DownloadProgressEventHandler DownloadProgress;
        /// <summary>
        /// Occurs when the download completes (failed, sucessful or aborted)
        /// </summary>
        public event DownloadStateEventHandler DownloadState;

        /// <summary>
        /// Gets/sets the download file (the file path relative to the server root, e.g. "Firmware/3600/offlinefw36001.bin")
        /// </summary>
        public string DownloadFile { get; set; }

        /// <summary>
        /// Gets/sets whether to verify the signature of the downloaded file (default: true)
        /// </summary>
        public bool VerifySignature { get; set; }

        /// <summary>
        /// Gets/sets whether to cache the file on the disk. If true already cached files will not be downloaded again. (default: true)
        /// </summary>
        public bool UseDiskCache { get; set; }

        /// <summary>
        /// Gets/sets the client's user agent for the HTTP(s) connections
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// Gets/sets the client's accept language
        /// </summary>
        public string AcceptLanguage { get; set; }

        /// <summary>
        /// Gets/sets the folder where the cached files shall be stored
        /// </summary>
        public string TempFolder { get; set; }

        /// <summary>
        /// Initializes a new instance of the NetServices.DownloadClient class
        /// </summary>
        public DownloadClient()
        {
            // set default values
            VerifySignature = true;
            UseDiskCache = true;
            // The default agent carries the executing assembly's four-part version number.
            UserAgent = "Agilent NetServices " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Culture name of the current UI culture, such as "en-US", sent as the Accept-Language
            // header.
            AcceptLanguage = System.Globalization.CultureInfo.CurrentUICulture.ToString();
        }

        /// <summary>
        /// Start downloading a file
        /// </summary>
        public void StartDownload()
        {
            // Both checks happen on the caller's thread, so a missing property throws here and
            // raises no DownloadState event.
            if (string.IsNullOrEmpty(DownloadFile))
                throw new InvalidOperationException("Please set the File Property first!");

            if (string.IsNullOrEmpty(TempFolder))
                throw new InvalidOperationException("Please set the TempFolder Property first!");

            // Background thread, so a running download does not keep the process alive when the
            // application exits.
            DownloadThread = new Thread(new ThreadStart(DownloadThreadWorker));
            DownloadThread.Name = "NetServices download worker for " + DownloadFile;
            DownloadThread.IsBackground = true;

            DownloadThread.Start();
        }

        /// <summary>
        /// Abort an on-going download
        /// </summary>
        public void AbortDownload()
        {
            // Aborting makes the worker's pending GetResponse or Read throw a WebException with
            // status RequestCanceled, which the worker reports as ABORTED; before the request
            // exists this does nothing.
            if (DownloadRequest != null)
                DownloadRequest.Abort();
            
        }

        /// <summary>
        /// Gets the name of the cache file
        /// </summary>
        string CacheFilePath
        {
            get
            {
                // GetExtension returns "" when the path has none, so the cache name then has no
                // extension.
                var fileExt = Path.GetExtension(DownloadFile);                
                // MD5 of the UTF-8 path gives exactly 16 bytes, the size a Guid needs, so the same
                // DownloadFile always maps to the same cache name, e.g.
                // "Firmware/3600/offlinefw36001.bin" becomes "<guid>.bin" inside TempFolder.
                var bytes = Encoding.UTF8.GetBytes(DownloadFile);
                var hash = MD5.Create().ComputeHash(bytes);
                var guid = new Guid(hash);
                
                return Path.Combine(TempFolder, guid.ToString() + (fileExt.Length > 0 ? fileExt : ""));
            }
        }

        /// <summary>
        /// Gets the name of the partly cached downloaded file
        /// </summary>
        string PartCacheFilePath
        {
            get
            {
                // Bytes are written to this name until the transfer ends, so a file under the
                // final name is always a finished download.
                return CacheFilePath + ".part";
            }
        }

        /// <summary>
        /// Gets the full download URL
        /// </summary>
        string DownloadURL
        {
            get
            {
                // The relative DownloadFile is appended as given after the configured host over
                // plain HTTP; the signature URL is built from this value too.
                return "http://" + Configuration.REMOTE_SERVER_HOSTNAME + "/" + DownloadFile;
            }
        }

        /// <summary>
        /// Thread function
        /// </summary>
        void DownloadThreadWorker()
        {
            FileStream fileStream = null;
            Stream responseStream = null;
            HttpWebResponse webResponse = null;

            try
            {
                // Creates the cache folder on first use, so the file calls below do not fail on a
                // missing directory.
                if (!Directory.Exists(TempFolder))
                    Directory.CreateDirectory(TempFolder);                    

                // Without caching, both the finished and the partial file are removed, so the
                // download below always starts from zero.
                if (UseDiskCache == false)
                {
                    // delete previously cached files (if local file caching is not wanted)
                    if (File.Exists(CacheFilePath))
                        File.Delete(CacheFilePath);

                    if (File.Exists(PartCacheFilePath))
                        File.Delete(PartCacheFilePath);
                }
                    
                // is the file already fully cached on the local disk?
                if (File.Exists( CacheFilePath ))
                {
                    // A cached file skips the network transfer entirely; every report on it
                    // depends on a DownloadState subscriber, and the method returns even when
                    // there is none.
                    if (DownloadState != null)
                    { // get the last download state
                        var fileInfo = new FileInfo(CacheFilePath);

                        if (DownloadProgress != null)
                        {
                            // The SIGNATURE_CHECK phase is reported only when a check will follow,
                            // with the file length as both received and total bytes.
                            try { if (VerifySignature) DownloadProgress(this, DownloadPhase.SIGNATURE_CHECK, fileInfo.Length, fileInfo.Length); }
                            catch (Exception) { } // ignore exceptions from the user code
                        }

                        if (VerifySignature)
                        {
                            switch (CheckSignature())
                            {
                                case SignatureCheckResult.OK:
                                    if (DownloadState != null)
                                        DownloadState(this, DownloadResult.OK, CacheFilePath, DownloadFailReason.NO_FAIL);
                                    break;
                                case SignatureCheckResult.WRONG:
                                    if (DownloadState != null)
                                        DownloadState(this, DownloadResult.FAILED, null, DownloadFailReason.SIGNATURE_WRONG);

                                    // Removing the rejected file makes the next call download it
                                    // again instead of failing on the same cache entry.
                                    try { File.Delete(CacheFilePath); }
                                    catch (IOException) { } // some other thread is using this file, just ignore this exception
                                    break;
                                case SignatureCheckResult.EXCEPTION:
                                    if (DownloadState != null)
                                        DownloadState(this, DownloadResult.FAILED, null, DownloadFailReason.NETWORK_ERROR);
                                    break;                            
                            }
                        }
                        else
                        {
                            // Safe to call without a null test because the enclosing block already
                            // required a subscriber.
                            DownloadState(this, DownloadResult.OK, CacheFilePath, DownloadFailReason.NO_FAIL);
                        }
                    }
                    return;
                }

                // is the file already partly cached on the local disk?
                long cachedSize = 0;
                // An existing part file is resumed; its length becomes the byte offset requested
                // from the server.
                if (File.Exists(PartCacheFilePath))
                {
                    var info = new FileInfo(PartCacheFilePath);
                    cachedSize = info.Length;

                    try
                    {
                        // OpenWrite takes the file without sharing, so an IOException here means
                        // another writer still holds it.
                        fileStream = File.OpenWrite(PartCacheFilePath);
                    }
                    catch (IOException) // another thread is downloading this file, just return
                    {
                        if (DownloadState != null)
                            DownloadState(this, DownloadResult.FAILED, null, DownloadFailReason.ALREADY_DOWNLOADING);

                        return;
                    }
                    
                    // New bytes go after the cached ones.
                    fileStream.Seek(0, SeekOrigin.End);
                }
                else
                {
                    fileStream = File.Create(PartCacheFilePath);
                }

                // begin downloading
                if (DownloadProgress != null)
                {
                    try { DownloadProgress(this, DownloadPhase.INITIALIZING, 0, 0); }
                    catch (Exception) { } // ignore exceptions from the user code
                }

                // The request is stored in the field before any network call so AbortDownload can
                // reach it.
                DownloadRequest = HttpWebRequest.Create(DownloadURL) as HttpWebRequest;

                ConfigureWebRequest(DownloadRequest);

                // Asks the server for only the bytes from cachedSize onward.
                if (cachedSize != 0)
                    DownloadRequest.AddRange((int)cachedSize);

                // Error statuses from the server throw a WebException, which the handler below
                // reports as NETWORK_ERROR.
                webResponse = DownloadRequest.GetResponse() as HttpWebResponse;

                var totalSize = long.MaxValue;
                // Resuming is accepted only if the server answers 206 with a Content-Range header;
                // for "bytes 1000-4999/5000" the text after '/' gives a total of 5000.
                if (cachedSize != 0 && webResponse.StatusCode == HttpStatusCode.PartialContent && webResponse.Headers[HttpResponseHeader.ContentRange] != null)
                    totalSize = long.Parse(webResponse.Headers[HttpResponseHeader.ContentRange].Split(new char[] { '/' })[1]);
                else
                {
                    // the server sends the full content, so start the cached file over
                    fileStream.SetLength(0);
                    // Any other answer carries the whole file, so the part file is emptied and
                    // rewritten from the start; ContentLength is -1 when the server sends no
                    // length.
                    fileStream.Seek(0, SeekOrigin.Begin);
                    totalSize = webResponse.ContentLength;
                }

                responseStream = webResponse.GetResponseStream();

                // Copies in 8 KB blocks and reports progress after each block.
                var buffer = new byte[8192];
                int transferSize;

                while ((transferSize = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fileStream.Write(buffer, 0, transferSize);

                    if (DownloadProgress != null)
                    {
                        // Position counts resumed bytes plus new ones, so progress continues from
                        // the cached amount instead of restarting at zero.
                        try { DownloadProgress(this, DownloadPhase.DOWNLOADING, fileStream.Position, totalSize); }
                        catch (Exception) { } // ignore exceptions from the user code
                    }
                }

                // Both streams must be closed before the move, since the part file cannot be
                // renamed while this process still holds it open.
                responseStream.Close();
                fileStream.Close();

                // The rename marks the download complete; a later call finds the file under
                // CacheFilePath and skips the transfer.
                File.Move(PartCacheFilePath, CacheFilePath);
                  
                if (DownloadState != null)
                { // File transfer complete, check the signature
                    if (DownloadProgress != null)
                    {
                        // Here the total comes from the server headers rather than the file length
                        // used for an already-cached file.
                        try { if (VerifySignature) DownloadProgress(this, DownloadPhase.SIGNATURE_CHECK, totalSize, totalSize); }
                        catch (Exception) { } // ignore exceptions from the user code
                    }

                    if (VerifySignature)
                    {
                        switch (CheckSignature())
                        {
                            case SignatureCheckResult.OK:
                                DownloadState(this, DownloadResult.OK, CacheFilePath, DownloadFailReason.NO_FAIL);
                                break;
                            case SignatureCheckResult.WRONG:
                                DownloadState(this, DownloadResult.FAILED, null, DownloadFailReason.SIGNATURE_WRONG);

                                // Deletes the rejected download so it is not later taken as a
                                // valid cached file.
                                try { File.Delete(CacheFilePath); }
                                catch (IOException) { } // some other thread is using this file, just ignore this exception
                                break;
                            case SignatureCheckResult.EXCEPTION:
                                DownloadState(this, DownloadResult.FAILED, null, DownloadFailReason.NETWORK_ERROR);
                                break;                            
                        }
                    }
                    else
                    {
                        DownloadState(this, DownloadResult.OK, CacheFilePath, DownloadFailReason.NO_FAIL);
                    }
                }
            }
            catch (WebException ex)
            {
                if (DownloadState != null)
                {
                    // A cancelled request comes from AbortDownload and is reported as ABORTED
                    // without a failure reason.
                    if (ex.Status == WebExceptionStatus.RequestCanceled)
                        DownloadState(this, DownloadResult.ABORTED, null, DownloadFailReason.NO_FAIL);
                    else
                        DownloadState(this, DownloadResult.FAILED, null, DownloadFailReason.NETWORK_ERROR);
                }
            }
            catch (Exception) 
            {
                // All other errors, such as disk errors or an unparsable Content-Range, end as
                // UNKNOWN_FAILURE.
                if (DownloadState != null)
                    DownloadState(this, DownloadResult.FAILED, null, DownloadFailReason.UNKNOWN_FAILURE);
            }
            finally
            {
                // Runs on every exit, including the early returns, so the part file and the
                // connection are released even after a failure.
                if (responseStream != null)
                {
                    responseStream.Close();
                    responseStream.Dispose();
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }

                if (webResponse != null)
                    webResponse.Close();
            }
        }

        /// <summary>
        /// Configures the HTTP(s) WebRequest (UserAgent and Accept-Language HTTP Headers) 
        /// </summary>
        /// <param name="request"></param>
        void ConfigureWebRequest(HttpWebRequest request)
        {
            // Shared by the worker's request and CustomWebClient, so the download and the
            // signature fetch send the same headers.
            request.UserAgent = UserAgent;
            
            request.Headers.Add("Accept-Encoding: gzip, deflate");
            request.Headers.Add("Accept-Language: " + AcceptLanguage);
            // The response stream yields decompressed bytes, so the cache holds the file as stored
            // on the server.
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
        }

        /// <summary>
        /// WebClient that takes care of explicitly setting UserAgent for HTTP(s) requests
        /// </summary>
        class CustomWebClient : WebClient
        {
            /// <summary>
            /// Owner whose ConfigureWebRequest and header settings are applied to every request.
            /// </summary>
            DownloadClient downloadClient;

            public CustomWebClient(DownloadClient downloadClient)
            {
                this.downloadClient = downloadClient;
            }

            /// <summary>
            /// WebClient creates a request for each call, and this hook lets the owner's headers be
            /// added before it is sent.
            /// </summary>
            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                if (request is HttpWebRequest)
                    downloadClient.ConfigureWebRequest(request as HttpWebRequest);
                
                return request;
            }

        }

        /// <summary>
        /// Fetches the signature stored beside the file as "&lt;url&gt;.sha256.sig", hashes the
        /// cached file with SHA-256 and verifies the signature against the RSA public key held in
        /// the resources.
        /// </summary>
        SignatureCheckResult CheckSignature()
        {
            var signaturePublicPath = DownloadURL + ".sha256.sig";
            var downloader = new CustomWebClient(this);

            try
            {
                var sigBytes = downloader.DownloadData(signaturePublicPath);
                var signedHash = Encoding.UTF8.GetString(sigBytes);

                byte[] hash;
                using (var sha256 = SHA256.Create())
                using (FileStream fs = File.OpenRead(CacheFilePath))
                {
                    // The whole cached file is read through the stream; this runs only after the
                    // part file has been renamed.
                    hash = sha256.ComputeHash(fs);
                }
                    
                var rsaAlg = new RSACryptoServiceProvider();
                try
                {
                    rsaAlg.FromXmlString(NetServices.Properties.Resources.RSAPublicSigKey);
                    CryptoConfig.MapNameToOID("SHA256");

                    // VerifyData hashes its input again with SHA-256, so the signature is checked
                    // over the SHA-256 of the file's SHA-256 hash.
                    if (rsaAlg.VerifyData(hash, CryptoConfig.MapNameToOID("SHA256"), sigBytes.ToArray()))
                        return SignatureCheckResult.OK;
                    else
                        return SignatureCheckResult.WRONG;
                }
                finally
                {
                    // Releases the key material whether verification passed, failed or threw.
                    rsaAlg.Clear();
                }
            }
            catch (Exception) { return SignatureCheckResult.EXCEPTION; }
            finally
            {
                // Disposes the web client on every path, including the returns inside the try.
                downloader.Dispose();
            }
        }
    }
}
