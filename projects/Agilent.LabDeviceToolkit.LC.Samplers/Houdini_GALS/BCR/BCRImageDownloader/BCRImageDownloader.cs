using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.BCR.BCRImageDownloadTool;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.BCR.BCRImageDownloader
{
    /// <summary>An image the multisampler's barcode reader stored: where (drawer, room, scan) and its file.</summary>
    public class BCRUploadItem
    {
        public enum ScanTypeEnum
        {
            BOTTOM = 0x01,
            SHORT_SIDE = 0x02,
            LONG_SIDE = 0x03,
            UNKNOWN = 0x04
        }

        private const string HotelFolder = "/tmp/diag/hotel/";

        /// <summary>The path of the image on the reader, e.g. /tmp/diag/hotel/floor_1/room_2/bottom/scan_3.png.</summary>
        public string FilePath { get; set; }

        public long FileSize { get; set; }

        public int Floor { get; set; }

        public int Room { get; set; }

        public int ScanType { get; set; }

        public int ImageIndex { get; set; }

        /// <summary>The path the image is saved under on the PC, relative to the download folder (the reader's path below the hotel folder).</summary>
        public string GetPCStoragePath()
        {
            string path = FilePath ?? string.Empty;
            if (path.StartsWith(HotelFolder, StringComparison.Ordinal))
                path = path.Substring(HotelFolder.Length);
            return path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
        }
    }

    /// <summary>The texts of the scan types as the operator reads them.</summary>
    public static class BCRScanTypeExtensions
    {
        public static string ToUserVisibleText(this BCRUploadItem.ScanTypeEnum scanType)
        {
            switch (scanType)
            {
                case BCRUploadItem.ScanTypeEnum.BOTTOM: return Strings.BCRImageScanTypeBottom;
                case BCRUploadItem.ScanTypeEnum.SHORT_SIDE: return Strings.BCRImageScanTypeShortSide;
                case BCRUploadItem.ScanTypeEnum.LONG_SIDE: return Strings.BCRImageScanTypeLongSide;
                default: return Strings.BCRImageScanTypeUnknown;
            }
        }
    }

    /// <summary>The images the barcode reader holds (its listing ~BCR_IMG_FS); IsValid is false when the listing could not be read.</summary>
    public class BCRUploadData
    {
        public BCRUploadData(bool isValid, List<BCRUploadItem> items)
        {
            IsValid = isValid;
            Items = items;
        }

        public bool IsValid { get; private set; }

        public List<BCRUploadItem> Items { get; private set; }
    }

    /// <summary>
    /// Downloads the images of a multisampler's barcode reader to the PC, one at a time, through
    /// the image transfer (telnet and FTP to the sampler), and reports the log and the progress.
    /// </summary>
    public class BCRImageDownloader
    {
        private const string ImageListing = "~BCR_IMG_FS";

        /// <summary>How far the current image is: percent done and the time that is estimated to be left.</summary>
        public class DownloadProgressEventArgs : EventArgs
        {
            public DownloadProgressEventArgs(int percentage, TimeSpan timeLeft)
            {
                Percentage = percentage;
                TimeLeft = timeLeft;
            }

            public int Percentage { get; private set; }

            public TimeSpan TimeLeft { get; private set; }
        }

        private readonly QEBarCodeReader reader;

        public event EventHandler<LogLineEventArgs> LogLineAdded;

        public event EventHandler<DownloadProgressEventArgs> Progress;

        public BCRImageDownloader(HoudiniDevice device)
        {
            reader = new QEBarCodeReader(device);
            reader.LogLineAdded += (sender, e) => LogLineAdded?.Invoke(this, e);
        }

        public bool IsDownloadActive { get; private set; }

        /// <summary>Whether the last download stopped because the operator aborted it.</summary>
        public bool IsAbortedByUser { get; private set; }

        /// <summary>The images the reader holds.</summary>
        public BCRUploadData GetUploadData()
        {
            IO.LCReplyData reply;
            if (!reader.GotListing(ImageListing, reader.Houdini, out reply))
                return new BCRUploadData(false, new List<BCRUploadItem>());
            BCR_Storage storage = new BCR_Storage(reply);
            List<BCRUploadItem> items = storage.Success
                ? storage.BCR_Items.Select(item => new BCRUploadItem { FilePath = item.FilePath, FileSize = item.FileSize, Floor = item.Floor, Room = item.Room, ScanType = item.ScanType, ImageIndex = item.ImageIndex }).ToList()
                : new List<BCRUploadItem>();
            return new BCRUploadData(storage.Success, items);
        }

        /// <summary>Downloads one image to fileName below targetFolder; false when it failed or was aborted.</summary>
        public async Task<bool> DownloadImage(string targetFolder, string fileName, BCRUploadItem item)
        {
            ImageTransferManager manager = ImageTransferManager.GetInstance(reader);
            if (manager == null)
                return false;
            IsAbortedByUser = false;
            IsDownloadActive = true;
            reader.SetIsRunning(true);
            EventHandler<(uint, uint, string)> progress = (sender, e) => Progress?.Invoke(this, new DownloadProgressEventArgs((int)Math.Min(e.Item1, 100), TimeSpan.FromSeconds(e.Item2)));
            manager.ProgressChanged += progress;
            try
            {
                return await manager.TransferImage(Path.Combine(targetFolder, fileName), item.FilePath, (uint)item.FileSize);
            }
            finally
            {
                manager.ProgressChanged -= progress;
                IsDownloadActive = false;
            }
        }

        /// <summary>Stops the running download after the chunk that is on its way.</summary>
        public void AbortCurrentDownload()
        {
            IsAbortedByUser = true;
            reader.SetIsRunning(false);
            ImageTransferManager manager = ImageTransferManager.GetInstance(reader);
            if (manager != null)
                manager.DoAbortAsync();
        }
    }
}
