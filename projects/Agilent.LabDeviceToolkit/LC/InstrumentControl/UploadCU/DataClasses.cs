/*
 * TransferConfig holds the name, path and byte size that UploadCuData.AddConfigData copies;
 * TransferEnd holds a CRC and end reason of the kind UploadCuData.Finalize takes.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.UploadCU
{
    public class TransferConfig
    {
        public string Filename { get; set; }
        public string Filepath { get; set; }
        public uint Filesize { get; set; }

        public override string ToString()
        {
            return string.Format("Name: {0}; Path: {1}; Size: {2}", this.Filename, this.Filepath, this.Filesize);
        }
    }

    public class TransferEnd
    {
        public uint CRC { get; set; }
        public uint EndReason { get; set; }
    }
}
