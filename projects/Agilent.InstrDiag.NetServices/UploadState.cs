/*
 * Upload states, three error kinds among them, and the callback that reports each change.
 */
namespace Agilent.InstrDiag.NetServices
{
    public enum UploadState { UPLOADING, ERROR_NO_INTERNET, ERROR_WRONG_CERTIFICATE, ERROR_UNKNOWN, COMPLETED, DEFERRED }
    public delegate void UploadStateChangedEventHandler(object sender, UploadState state);
}
