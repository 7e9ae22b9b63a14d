/*
 * Collects one file upload and tracks its state. Preparing is the default. AddConfigData must come
 * first and switches to Receiving. AddData then appends chunks and updates percent progress and a
 * remaining-time estimate. Finalize decides Completed or an error state from the end reason and a
 * CRC over all received bytes. GetErrorText turns the state into a localized message, and
 * CreateProgress copies progress fields into a separate object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.UploadCU
{
    public class UploadCuData
    {
        public enum States : int
        {
            Preparing = 0,
            Receiving = 1,
            Completed = 2,
            ErrorFwSignaledError = 3,
            ErrorCrcCheckFailed = 4,
            ErrorFileRetrievalInProcess = 5,
            ErrorTriggerFailed = 6,
            ErrorOperationCancelled = 7,
            ErrorUpChannelMissing = 8,
            ErrorUpChannelOpenFailed = 9,
            ErrorInvalidConfigTransferred = 10,
            ErrorInvalidEndTransferred = 11,
            /// <summary>
            /// Takes the next implicit value, 12.
            /// </summary>
            ErrorDataWithoutConfig,
        };

        public string FileName { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public uint FileSize { get; set; }
        public List<byte> Data { get; } = new List<byte>();
        public UploadCuData.States State { get; internal set; }
        internal int Progress { get; private set; }
        internal TimeSpan RemainingTime { get; set; } = TimeSpan.MaxValue;
        public uint EndReason { get; private set; }

        private DateTime TransferStart { get; set; }

        internal void AddConfigData(TransferConfig config)
        {
            this.FileName = config.Filename;
            this.FilePath = config.Filepath;
            this.FileSize = config.Filesize;

            this.TransferStart = DateTime.UtcNow;

            this.State = UploadCuData.States.Receiving;
        }

        /// <summary>
        /// A chunk that arrives before configuration is dropped and the state becomes
        /// ErrorDataWithoutConfig. A later AddData then drops its data as well, because the state
        /// is no longer Receiving.
        /// </summary>
        internal void AddData(byte[] data)
        {
            if (this.State != UploadCuData.States.Receiving)
            {
                this.State = UploadCuData.States.ErrorDataWithoutConfig;
                return;
            }

            this.Data.AddRange(data);

            // Multiplies in 64 bits to avoid overflow. Example: 250 of 1000 bytes gives 25.
            this.Progress = (int)(100L * this.Data.Count / (Int64)this.FileSize);
            var elapsedTime = DateTime.UtcNow.Subtract(this.TransferStart);

            // Linear extrapolation. Example: 250 bytes after 2000 ms with FileSize 1000 gives 2000
            // / 250 * 750 = 6000 ms. The estimate is left as is once the byte count reaches
            // FileSize.
            if (this.Data.Count > 0 && this.Data.Count < this.FileSize)
            {
                this.RemainingTime = TimeSpan.FromMilliseconds(elapsedTime.TotalMilliseconds / this.Data.Count * ((Int64)this.FileSize - this.Data.Count));
            }
        }

        /// <summary>
        /// A nonzero end reason takes priority, and the CRC is not checked. Progress is forced to
        /// 100 only on a CRC match.
        /// </summary>
        internal void Finalize(uint endReason, uint crc)
        {
            this.EndReason = endReason;

            if (this.EndReason > 0)
            {
                this.State = UploadCuData.States.ErrorFwSignaledError;
            }
            else
            {
                if (this.CheckCrc(crc))
                {
                    this.Progress = 100;
                    this.RemainingTime = TimeSpan.Zero;
                    this.State = States.Completed;
                }
                else
                {
                    this.State = UploadCuData.States.ErrorCrcCheckFailed;
                }
            }
        }

        private bool CheckCrc(uint expectedCrc)
        {
            return expectedCrc.Equals(UploadCrc.CalculateCrc32(this.Data.ToArray(), 0));
        }

        /// <summary>
        /// The culture applies only to the firmware-error text. Other states look up a resource
        /// named "UploadCuState" plus the enum name, for example
        /// "UploadCuStateErrorCrcCheckFailed", and a missing resource yields an empty string.
        /// </summary>
        public static string GetErrorText(UploadCuData data, CultureInfo culture)
        {
            if (data == null)
            {
                return string.Empty;
            }

            if (data.State == UploadCuData.States.ErrorFwSignaledError)
            {
                return string.Format(culture, Strings.UploadCuStateErrorFwSignaledError, data.EndReason);
            }
            else
            {
                var textId = "UploadCuState" + Enum.GetName(typeof(UploadCuData.States), data.State);
                var text = Strings.ResourceManager.GetString(textId);
                if (text == null)
                {
                    return string.Empty;
                }

                return text;
            }
        }


        /// <summary>
        /// Returns a snapshot; later changes to this object do not update it.
        /// </summary>
        public UploadProgressInfo CreateProgress()
        {
            var info = new UploadProgressInfo
            {
                Progress = this.Progress,
                State = this.State,
                Remaining = this.RemainingTime,

            };

            return info;
        }
    }
}
