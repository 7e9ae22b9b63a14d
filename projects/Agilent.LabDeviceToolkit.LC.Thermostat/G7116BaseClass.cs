/*
 * Gives thermostat test classes cached access to the device module, and a prompt that keeps asking
 * the user to close the door until it reports closed or the user cancels.
 */
using Agilent.LabDeviceToolkit.IO;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Thermostat.instance.ProjectSpecific;

namespace Agilent.LabDeviceToolkit.LC.Thermostat
{
    public class G7116BaseClass : LCBase
    {
        #region Fields
        private ICL_Thermostat_Grisu iclDeviceInstance = null;
        #endregion

        #region Properties
        protected ICL_Thermostat_Grisu iclDevice
        {
            get
            {
                // The module is looked up once from Instrument.DeviceDriver and ModuleUID as they
                // are at first read; later reads reuse it.
                if (iclDeviceInstance == null)
                {
                    ICL_Instrument iclInstrument = new ICL_Instrument(Instrument.DeviceDriver);
                    iclDeviceInstance = iclInstrument.GetModule<ICL_Thermostat_Grisu>(ModuleUID);
                }
                return iclDeviceInstance;
            }
        }
        #endregion
        
        #region Methods
        protected void EnsureDoorClosed()
        {
            // DoorOpen is read again after each OK, so the prompt repeats until the door reports
            // closed.
            while (iclDevice.DoorOpen)
            {
                if(ShowMessageBox(Strings.MCTCloseTheDoor, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) == DialogResult.Cancel)
                {
                    TestAutomation.Finish(TESTSTATUS.AbortedbyUser);
                    // Leaves with the door still open, after marking the test as aborted by the
                    // user.
                    return;
                }
            }
        }
        #endregion
    }
}
