/*
 * Callback type that reports the total bytes to send, the bytes already sent and a percentage.
 */
namespace Agilent.InstrDiag.NetServices
{
    public delegate void UploadProgressChangedEventHandler(object sender, long TotalBytesToSend, long BytesSent, double ProgressPercentage);
}
