/*
 * Fills a three-column list view with the state machines of one LC module, taken from a device
 * driver. SetFilter needs the driver set and, when state machines are registered, lists only those
 * valid for the module. FindAlternativeStateMachineTitle then uses a registered title for a row
 * when one exists.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UI.LC;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public partial class StateMachineListView : UserControl
    {
        private IxteVexDevDrv mLCDriver;
        private List<CSStateMachine> mSTMs = null;

        public StateMachineListView()
        {
            InitializeComponent();
        }

        /// <summary>Instrument variable.</summary>
        public IxteVexDevDrv DeviceDriver
        {
            set
            {
                // Only the first non-null assignment takes effect; once a driver is stored, later
                // values are ignored.
                if (mLCDriver == null)
                {
                    mLCDriver = value;
                }
            }
        }

        /// <summary>Register the local instance(s) of the CSStateMachine objects</summary>
        public void RegisterStateMachines(List<CSStateMachine> STMs)
        {
            // The caller's list is kept by reference, so later changes to it show on the next
            // SetFilter.
            mSTMs = STMs;
        }

        /// <summary>Show state events from state machines for a specific module.</summary>
        /// <param name="filter">Module to filter by</param>
        public void SetFilter(LC1100Module filter)
        {
            // Returning here leaves the previous rows in place.
            if (mLCDriver == null || filter == null) return;

            mStateList.Items.Clear();
            List<Agilent.LabDeviceToolkit.IO.LCEventData> STMList = null;
            // A null or empty registration falls back to the driver's own list for the module.
            // Otherwise each registered machine is kept only if it is valid for the module and the
            // driver returns event data for its ID.
            if (mSTMs != null && mSTMs.Count > 0)
            {
                STMList = new List<LCEventData>();
                foreach (CSStateMachine csSTM in mSTMs)
                {
                    if (!csSTM.IsValidForModule(mLCDriver, filter, csSTM.XmlItem.CheckReply))
                        continue;
                    LCEventData evData = mLCDriver.LookupStateMachine(filter, csSTM.ID);
                    if (evData != null)
                        STMList.Add(evData);
                }
            }
            else
                STMList = mLCDriver.GetStateMachineList(filter);
            if (STMList != null)
            {
                foreach (LCEventData evData in STMList)
                {
                    ListViewItem item = mStateList.Items.Add(FindAlternativeStateMachineTitle(evData));
                    item.SubItems.Add(evData.CodeDescriptionLocalized);
                    item.SubItems.Add(evData.Code);
                }
            }
        }

        /// <summary>
        /// Attempts to find an alternative, more friendly state strin in the STM List. Returns the state machine's localized name, if nothing else found.
        /// </summary>
        private string FindAlternativeStateMachineTitle(LCEventData evData)
        {
            string title = evData.StateMachineLocalized;
            if (mSTMs != null && mSTMs.Count > 0)
            {
                // The loop does not stop at a match, so with duplicate IDs the last non-empty
                // Title wins; an empty Title keeps the localized name.
                foreach (CSStateMachine stm in mSTMs)
                {
                    if (stm.ID == evData.StateMachine)
                    {
                        if (!string.IsNullOrEmpty(stm.Title))
                        {
                            title = stm.Title;
                        }
                    }
                }
            }
            return title;
        }
    }
}
