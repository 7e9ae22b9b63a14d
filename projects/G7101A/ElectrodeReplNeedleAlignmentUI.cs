using System;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using InstrumentControl = Agilent.LabDeviceToolkit.LC.LCBase.InstrumentControl;

namespace G7101A
{
    /// <summary>
    /// Description of ElectrodeReplNeedleAlignmentUI => User control for viewing instructions for electrode needle alignment and replenish needle alignment.
    /// </summary>
    public partial class ElectrodeReplNeedleAlignmentUI : UserControl
    {
        /// <summary>
        /// First module whose ModuleType is "G7150A"; stays null when the instrument has none.
        /// </summary>
        private LC1100Module _CE;
        // For the needle alignment we only have the lifter either for inlet, outlet or replenish. The option here allows to only select one of the lifters at a time.
        enum SelectedLifter
        {
            /// <summary>
            /// These values are sent as the lifter number in the loadvial command and match the
            /// lifter numbers 1 to 3 queried in UnloadAllVials.
            /// </summary>
            InletLifter = 1,
            OutletLifter = 2,
            ReplenishmentLifter = 3
        }
        /// <summary>
        /// Matches the designer, where rdbLifterInlet starts checked, and the 7/8 positions set for
        /// the inlet lifter.
        /// </summary>
        private SelectedLifter _SelectedLifter = SelectedLifter.InletLifter;
        // This is the align position and the check position that needs to be moved to in order to align the electrode or replenish needle
        // Align position is the empty vial, while the check position is the spot where they would put one of the vials to be used for the electrode and replenish needle
        private int _AlignmentPosition = 7;
        private int _CheckPosition = 8;
        
        public ElectrodeReplNeedleAlignmentUI(ElectrodeReplNeedleAlignment owner)
        {
            InitializeComponent();
            _Owner = owner;
            // Forces the window handle to exist, so InvokeRequired and Invoke work for instrument
            // events that arrive before the control is shown.
            CreateHandle();
        }

        TrayDoorState _currentDoorState = TrayDoorState.Unknown;
        /// <summary>
        /// Values are instrument event code numbers compared against CodeNumber. SetDoorState never
        /// assigns Unknown, so once a known code arrives the state never returns to Unknown.
        /// </summary>
        private enum TrayDoorState
        {
            Open = 15110,
            Closed = 15111,
            OpenOverride = 15112,
            Unknown = -1
        }

        private ElectrodeReplNeedleAlignment _Owner;

        private InstrumentControl _Instrument = null;
        public InstrumentControl Instrument
        {
            get { return _Instrument; }
            set
            {
                // The old instrument is detached and its lifters emptied before the field is
                // replaced, because UnloadAllVials talks to the current Instrument and _CE.
                if (_Instrument != null)
                {
                    _Instrument.OnEvent -= _Instrument_OnEvent;

                    UnloadAllVials();
                }

                _Instrument = value;
                _CE = null;

                if (_Instrument != null)
                {
                    foreach (LC1100Module m in _Instrument.Modules)
                    {
                        if (m.ModuleType == "G7150A")
                        {
                            _CE = m;
                            break;
                        }
                    }

                    _Instrument.OnEvent += _Instrument_OnEvent;
                    // Events only report changes, so the current door state is read once here to
                    // set the buttons straight away.
                    CheckDoorState();
                }
            }
        }

        private void _Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = e.Data as LCEventData;
            if (eventData.EventType.ToUpper() == "ES")
            {
                SetDoorState(eventData.CodeNumber);
            }
        }

        // Selects inlet lifter as the lifter to be used for needle alignment
        private void rdbLifterInlet_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbLifterInlet.Checked)
            {
                // Unloading before the lifter and positions change means a vial never stays in the
                // previously selected lifter.
                UnloadAllVials();
                _SelectedLifter = SelectedLifter.InletLifter;
                // Since this is an empty vial being used for alignment, is not place in the tray so, numbers for empty vial/check position is needed
                _AlignmentPosition = 7;
                _CheckPosition = 8;
            }
        }

        // Selects outlet lifter as the for being used for needle alignment
        private void rdbLifterOutlet_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbLifterOutlet.Checked)
            {
                UnloadAllVials();
                _SelectedLifter = SelectedLifter.OutletLifter;
                // Since this is an empty vial being used for alignment, is not place in the tray so, numbers for empty vial/check position is needed
                _AlignmentPosition = 7;
                _CheckPosition = 8;
            }
        }

        // Selects replenishment lifter as the lifter to be used for needle alignment
        private void rdbLifterReplenish_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbLifterReplenish.Checked)
            {
                UnloadAllVials();
                _SelectedLifter = SelectedLifter.ReplenishmentLifter;
                // Since this is an empty vial being used for alignment, is not place in the tray so, numbers for empty vial/check position is needed
                _AlignmentPosition = 11;
                _CheckPosition = 12;
            }
        }

        /// <summary>
        /// Checks the current state of the door, so that when the alignment position is check should the method open the door first. 
        /// </summary>
        private void CheckDoorState()
        {
            LCEventData doorState = _Instrument.LookupStateMachine(_CE, "TrayDoor");
            SetDoorState(doorState.CodeNumber);
        }

        private delegate void SetDoorStateCall(int doorState);
        private void SetDoorState(int doorState)
        {
            // Invoke blocks the event thread until the UI thread has applied the state.
            if (InvokeRequired)
                Invoke(new SetDoorStateCall(SetDoorState), doorState);
            else
            {
                switch(doorState)
                {
                    // Codes other than these three leave the stored state and the controls
                    // unchanged.
                    case (int)TrayDoorState.Closed:
                        _currentDoorState = (TrayDoorState)doorState;
                        lblFrontCover.Visible = true;
                        btnAlignPos.Enabled = false;
                        btnCheck.Enabled = false;
                        break;
                    case (int)TrayDoorState.Open:
                    case (int)TrayDoorState.OpenOverride:
                        _currentDoorState = (TrayDoorState)doorState;
                        lblFrontCover.Visible = false;
                        btnAlignPos.Enabled = true;
                        btnCheck.Enabled = !alignmentChecker.IsBusy;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true only for Open and OpenOverride. A Closed or Unknown state makes every
        /// caller skip its vial moves silently.
        /// </summary>
        private bool CheckIfToOverrideDoor()
        {
            // Checks if the door is open, open it in override mode, so the vial handler can check or go to the alignment position
            if (_currentDoorState == TrayDoorState.Open)
                _Instrument.SendAndWaitForEvent(_CE, "VIALHANDLER:OVERRIDEDOOR", 10000, true, new string[] { "15091" });
            // If the door is not closed or was not opened in override mode, stop the test/procedure since the vial handler will have a power failure.
            if ((_currentDoorState != TrayDoorState.Closed) && (_currentDoorState != TrayDoorState.Unknown))
                return true;
            else
                return false;
        }

        // Move the vial handler to the alignment position
        private void btnAlignPos_Click(object sender, EventArgs e)
        {
            if (CheckIfToOverrideDoor())
                _Instrument.SendCommand(_CE, "vialhandler:loadvial " + ((int)_SelectedLifter).ToString() + "," + _AlignmentPosition.ToString() + "," + numVial.Value.ToString());
        }

        // Check if the lifter that was aligned will move exactly to the alignment position when called to the check position
        private void btnCheck_Click(object sender, EventArgs e)
        {
            // Check if the door is open, open it in override mode, so the vial handler can check or go to the alignment position
            if (!alignmentChecker.IsBusy && CheckIfToOverrideDoor())
            {
                rdbLifterInlet.Enabled = rdbLifterOutlet.Enabled = rdbLifterReplenish.Enabled = false;
                alignmentChecker.RunWorkerAsync();
            }
        }

        private void _alignmentChecker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            rdbLifterInlet.Enabled = rdbLifterOutlet.Enabled = rdbLifterReplenish.Enabled = true;
            btnCheck.Enabled = true;
        }

        private delegate void SetButtonStateCall(Button button, bool enabled);
        /// <summary>
        /// Method to enable or disable the button that is been called in both align and check.
        /// </summary>
        /// <param name="button"></param>
        /// <param name="enabledState"></param>
        private void SetButtonState(Button button, bool enabledState)
        {
            if (button.InvokeRequired)
                button.Invoke(new SetButtonStateCall(SetButtonState), button, enabledState);
            else
            {
                button.Enabled = enabledState;
            }
        }
      
        // Unload the empty vial if one was loaded and notifies the owner that the alignment procedure was finished.
        private void btnDone_Click(object sender, EventArgs e)
        {
            UnloadAllVials();
            // Reports true for every state except Closed, including Unknown.
            _Owner.AlignmentFinished(_currentDoorState != TrayDoorState.Closed);
        }

        /// <summary>
        /// Unload any vial in any lifter. 
        /// </summary>
        private void UnloadAllVials()
        {
            // Nothing is unloaded unless the door is Open or OpenOverride.
            if (CheckIfToOverrideDoor())
            {
                int vialInLifter = GetLoadedVial(1); // Inlet lifter
                if (vialInLifter > 0)
                {
                    Instrument.SendAndWaitForEvent(_CE, "RINL", 5000, true, new string[] { "15550" });
                }

                vialInLifter = GetLoadedVial(2); //Outlet lifter
                if (vialInLifter > 0)
                {
                    Instrument.SendAndWaitForEvent(_CE, "ROUT", 5000, true, new string[] { "15550" });
                }

                vialInLifter = GetLoadedVial(3); // Replenish lifter
                if (vialInLifter > 0)
                {
                    Instrument.SendAndWaitForEvent(_CE, "RRPL", 5000, true, new string[] { "15550" });
                }
            }

        }

        /// <summary>
        /// Checks if any of the lifter is loaded with a vial in it.
        /// </summary>
        /// <param name="lifter"></param>
        /// <returns></returns>
        private int GetLoadedVial(int lifter)
        {
            // Returns the second comma-separated field of a successful reply, e.g. 48 for a reply
            // "x,48". Any other reply type gives -1, which callers treat as empty, like 0.
            LCReplyData rd = Instrument.SendCommand(_CE, "lifter:occupied? " + lifter.ToString());
            int vial = -1;

            if (rd.Type == LCReplyData.ReplyType.ReplyAccepted)
                vial = int.Parse(rd.Reply.Split(',')[1]);

            return vial;
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            SetButtonState(btnCheck, false);

            // Five round trips from the check position back to the alignment position. Each move
            // waits for its completion event, and the lifter always ends at the alignment
            // position.
            for (int i = 0; i < 5; i++)
            {
                _Instrument.SendAndWaitForEvent(_CE, "vialhandler:loadvial " + ((int)_SelectedLifter).ToString() + "," + _CheckPosition.ToString() + "," + numVial.Value.ToString(), 10000, true, new string[] { "15550" });
                _Instrument.SendAndWaitForEvent(_CE, "vialhandler:loadvial " + ((int)_SelectedLifter).ToString() + "," + _AlignmentPosition.ToString() + "," + numVial.Value.ToString(), 10000, true, new string[] { "15550" });
            }

            SetButtonState(btnCheck, true);
        }
    }
}
