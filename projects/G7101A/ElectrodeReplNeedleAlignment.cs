using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Xml;

namespace G7101A
{
    /// <summary>
    /// Test step for aligning the electrode and replenish needles: shows
    /// ElectrodeReplNeedleAlignmentUI, where the operator moves a lifter between the alignment and
    /// check positions with the tray door open, and ends when the operator presses Done (after the
    /// tray door is closed again).
    /// </summary>
    public class ElectrodeReplNeedleAlignment : G7101AFinalTestBaseClass, ICustomUI
    {
        private ElectrodeReplNeedleAlignmentUI _UI;

        public ElectrodeReplNeedleAlignment()
        {
            IsTest = true;
        }

        public UserControl CustomUI
        {
            get
            {
                if (_UI == null)
                    _UI = new ElectrodeReplNeedleAlignmentUI(this);
                return _UI;
            }
        }

        protected override void Start()
        {
            ((ElectrodeReplNeedleAlignmentUI)CustomUI).Instrument = Instrument;
        }

        /// <summary>
        /// Called by the control when the operator is done; a door left open must be closed
        /// before the test passes.
        /// </summary>
        internal void AlignmentFinished(bool trayDoorOpen)
        {
            if (!TestAutomation.IsRunning)
                return;
            if (trayDoorOpen && !MakeSureTrayDoorIsClosed())
                return;
            _UI.Instrument = null;
            TestAutomation.Finish(TESTSTATUS.Passed);
        }
    }
}
