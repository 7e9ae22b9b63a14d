/*
 * Lists the firmware update states with explicit values from Offline (0) to Selfupdate (4);
 * IFwUpdateControl.State reports one of them.
 */
using System.Windows.Forms;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Common
{
    //-----------------------------------------------------------------------
    // FirmwareUpdateState
    //-----------------------------------------------------------------------
    public enum FwUpdateState
    {
        Offline = 0,
        Idle = 1,
        ReadyForUpdate = 2,
        Busy = 3,
        Selfupdate = 4
    }
}
