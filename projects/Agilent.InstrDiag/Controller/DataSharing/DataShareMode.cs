/*
 * Lists data sharing states, from not yet checked to online but not writable.
 */
namespace Agilent.InstrDiag.Controller.DataSharing
{
    public enum DataShareMode
    {
        PENDING_CHECK,
        DISABLED,
        OFFLINE,
        ONLINE,
        ONLINE_NOT_WRITABLE
    }
}
