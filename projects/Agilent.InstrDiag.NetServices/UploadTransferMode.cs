/*
 * Three ways of transferring an upload: BITS background, foreground, or whole-file requests.
 */
namespace Agilent.InstrDiag.NetServices
{
    public enum UploadTransferMode { BACKGROUND_BITS, FOREGROUND, EntireFilePerRequest }
}
