using System;
using System.IO;
using System.Text;

namespace Agilent.InstrDiag.NetServices
{
    /// <summary>
    /// Uploads data of one kind (AppId) to the server, encrypted as UploadController does it.
    /// EntireFilePerRequest sends the whole data in one request.
    /// </summary>
    public class HermesClient : IDisposable
    {
        public HermesClient()
        {
            TransferMode = UploadTransferMode.EntireFilePerRequest;
        }

        /// <summary>
        /// Kind of the uploaded data; the server files it by this number.
        /// </summary>
        public uint AppId { get; set; }

        public UploadTransferMode TransferMode { get; set; }

        public void Upload(string data)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(data)))
            {
                Upload(stream);
            }
        }

        public void Upload(Stream data)
        {
            UploadTransferMode mode = TransferMode == UploadTransferMode.EntireFilePerRequest ? UploadTransferMode.FOREGROUND : TransferMode;
            UploadController.Instance.Upload(AppId, data, mode);
        }

        public void Dispose()
        {
        }
    }
}
