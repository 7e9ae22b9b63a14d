/*
 * Hosts the CE instrument action buttons and runs whichever action is clicked in the background. A
 * click builds the matching IAction and hands it to a new ActionProcessing, together with the
 * current InstrumentInfo and the parent form. That object's running and progress notifications are
 * passed on through this control's own events, and every button stays disabled while an action
 * runs. The instrument's occupy notifications are relayed in the same way. The panel also tracks
 * the tray door: assigning Instrument reads the last TrayDoor state, and later door events update
 * the door button's caption and tooltip on the UI thread.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    /// <summary>
    /// Contains the buttons to run the instrument actions
    /// </summary>
    public partial class ActionPanel : UserControl
    {
        /// <summary>
        /// Starts with a default instance so the constructor can set required modules and subscribe
        /// before any caller assigns Instrument; the setter later replaces it.
        /// </summary>
        private InstrumentInfo m_Instrument = new InstrumentInfo();
        /// <summary>
        /// Holds the processing object of the action now running, or null when none runs; Abort
        /// uses it and processing_ActionRunning clears it when the action finishes.
        /// </summary>
        private ActionProcessing m_Processing = null;
        /// <summary>
        /// One tooltip component serves all buttons; the captions that change at runtime (force
        /// ready and door) reset their tooltip through it as well.
        /// </summary>
        private ToolTip m_ToolTip = new ToolTip();
        /// <summary>
        /// Initializes a new instance of the ActionPanel class.
        /// </summary>
        public ActionPanel()
        {
            InitializeComponent();

            // set default instrument requirements
            m_Instrument.RequiredModules = InstrumentModule.CE | InstrumentModule.DAD;

            // Only OccupiedStateChanged is hooked on the default instance; OnEvent is added when
            // Instrument is set, and the setter's removal of a handler that was never added does
            // nothing.
            m_Instrument.OccupiedStateChanged += new ActOnOccupiedChange(m_Instrument_OccupiedStateChecked);
            // Actions that open a dialog get their caption through the Action_with_dialog format
            // string; clean up, force ready and maintenance positions use their plain name.
            btnChangeBottles.Text = String.Format(Resources.Action_with_dialog, Resources.Action_ChangeBottles);
            btnCleanLevelSensor.Text = String.Format(Resources.Action_with_dialog, Resources.Action_CleanLevelSensor);
            btnCleanTubes.Text = String.Format(Resources.Action_with_dialog, Resources.Action_CleanTubes);
            btnCleanUp.Text = Resources.Action_CleanUp;
            btnForceReady.Text = Resources.Action_ForceReady;
            btnMaintainancePositions.Text = Resources.Action_MaintainancePositions;
            btnAlignmentCenter.Text = String.Format(Resources.Action_with_dialog, Resources.Action_AlignmentCenter);
            btnPerformPressureOffset.Text = String.Format(Resources.Action_with_dialog, Resources.Action_PerformPressureOffset);
            btnFlushTubes.Text = String.Format(Resources.Action_with_dialog, Resources.Action_FlushTubes);
            m_ToolTip.SetToolTip(btnChangeBottles, Resources.Action_ChangeBottles_Desc);
            m_ToolTip.SetToolTip(btnCleanLevelSensor, Resources.Action_CleanLevelSensor_Desc);
            m_ToolTip.SetToolTip(btnCleanTubes, Resources.Action_CleanTubes_Desc);
            m_ToolTip.SetToolTip(btnCleanUp, Resources.Action_CleanUp_Desc);
            m_ToolTip.SetToolTip(btnForceReady, Resources.Action_ForceReady_Desc);
            m_ToolTip.SetToolTip(btnMaintainancePositions, Resources.Action_MaintainancePositions_Desc);
            m_ToolTip.SetToolTip(btnAlignmentCenter, Resources.Action_AlignmentCenter_Desc);
            m_ToolTip.SetToolTip(btnPerformPressureOffset, Resources.Action_PerformPressureOffset_Desc);
            m_ToolTip.SetToolTip(btnFlushTubes, Resources.Action_FlushTubes_Desc);
        }

        #region Private Variables
        /// <summary>
        /// Last known door state. It starts as Closed, so the door button offers to open until an
        /// event reports otherwise.
        /// </summary>
        private TrayDoorState m_TrayDoorState = TrayDoorState.Closed;
        #endregion

        #region Requests
        /// <summary>
        /// Needed to wait for the InstrumentInfo to be set into the Action panel before 
        /// attempting to retrieve the TrayDoorState through it 
        /// </summary>
        public InstrumentInfo Instrument
        {
            get { return m_Instrument; }
            set
            {
                // Detach from the old instance first so its events stop reaching this panel once
                // it has been replaced.
                if (null != m_Instrument)
                {
                    m_Instrument.OccupiedStateChanged -= new ActOnOccupiedChange(m_Instrument_OccupiedStateChecked);
                    m_Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(OnInstrumentEvent);
                }
                m_Instrument = value;
                if (null != m_Instrument)
                {
                    m_Instrument.OccupiedStateChanged += new ActOnOccupiedChange(m_Instrument_OccupiedStateChecked);
                    m_Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(OnInstrumentEvent);
                    // Reads the most recent door state right away, because the door button would
                    // otherwise show only the default until the next door event arrives.
                    GetInitialTrayDoorState();
                }
            }
        }
        #endregion


        #region Events
        public event OnActionRunning ActionRunning;
        public event ReportProgressEventHandler ProgressEvent;
        public event ActOnOccupiedChange OccupiedStateChecked;

        /// <summary>
        /// Passes the instrument's occupy notification on unchanged to this panel's subscribers;
        /// with no subscriber it is dropped.
        /// </summary>
        private void m_Instrument_OccupiedStateChecked(object sender, OccupyState occupiedState, bool setOccupy)
        {
            if (null != OccupiedStateChecked)
            {
                OccupiedStateChecked(sender, occupiedState, setOccupy);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets the colors for this control, if IRPSystemUI.SetColorsProgrammatically is true
        /// </summary>
        public void SetColors()
        {
            if (IRPSystemUI.SetColorsProgrammatically)
            {
                this.BackColor = ApplicationColors.ControlBackground;
                tableLayoutPanelActions.BackColor = ApplicationColors.ControlBackground;
                actionButtonContainer.BackColor = ApplicationColors.ControlBackground;

                // Only Button children of the flow panel are styled here; clean up sits in the
                // table layout instead, so it is styled separately below.
                foreach (Control control in actionButtonContainer.Controls)
                {
                    if (control is Button)
                    {
                        ApplicationColors.SetButtonStyle((Button)control);
                    }
                }
                ApplicationColors.SetButtonStyle(btnCleanUp);
            }
        }

        /// <summary>
        /// Every run gets a new processing object. The handlers are attached before Run so that
        /// notifications raised during the run reach this panel, and the form returned by FindForm
        /// is passed as the hosting window.
        /// </summary>
        private void RunInBackground(IAction action)
        {
            m_Processing = new ActionProcessing();
            m_Processing.ActionRunning += new OnActionRunning(processing_ActionRunning);
            m_Processing.ProgressEvent += new ReportProgressEventHandler(processing_ProgressEvent);
            m_Processing.Instrument = m_Instrument;
            m_Processing.HostingApplication = this.FindForm();
            m_Processing.Run(action);
        }

        private void processing_ProgressEvent(object sender, ProgressInfo info)
        {
            if (null != ProgressEvent)
            {
                ProgressEvent(sender, info);
            }
        }
        /// <summary>
        /// Called when an action starts or stops. Buttons are disabled while it runs and enabled
        /// again afterwards, and the notification is passed on. On finish, the force ready caption
        /// is refreshed, and the processing object is unhooked and released so later Abort calls do
        /// nothing.
        /// </summary>
        private void processing_ActionRunning(object sender, bool running, bool displayProgress)
        {
            EnableActions(!running);
            if (null != ActionRunning)
            {
                ActionRunning(sender, running, displayProgress);
            }
            if (!running)
            {
                UpdateRestoreReadyState();
                m_Processing.ActionRunning -= new OnActionRunning(processing_ActionRunning);
                m_Processing.ProgressEvent -= new ReportProgressEventHandler(processing_ProgressEvent);
                m_Processing = null;
            }
        }
        /// <summary>
        /// Picks the force ready caption from the static InstrumentInfo.NeedToRestoreReadyState:
        /// when it is set the button shows the undo text and tooltip, otherwise the normal ones.
        /// </summary>
        private void UpdateRestoreReadyState()
        {
            if (InstrumentInfo.NeedToRestoreReadyState)
            {
                btnForceReady.Text = Resources.Action_ForceReadyUndo;
                m_ToolTip.SetToolTip(btnForceReady, Resources.Action_ForceReadyUndo_Desc);
            }
            else
            {
                btnForceReady.Text = Resources.Action_ForceReady;
                m_ToolTip.SetToolTip(btnForceReady, Resources.Action_ForceReady_Desc);
            }
        }
        /// <summary>
        /// Forwards to the running action's processing object; with nothing running it does
        /// nothing.
        /// </summary>
        public void Abort()
        {
            if (null != m_Processing)
            {
                m_Processing.Abort();
            }
        }

        /// <summary>
        /// Shows or hides the actions depending on the license level
        /// </summary>
        /// <param name="license">The license level</param>
        public void ApplyLicense(LicenseLevel license)
        {
            // The Lite and Full levels hide force ready, pressure offset and door simulation, and
            // any other level shows them; the remaining buttons are not touched.
            if (license == LicenseLevel.Lite || license == LicenseLevel.Full)
            {
                btnForceReady.Visible = false;
                btnPerformPressureOffset.Visible = false;
                btnDoorOpenClose.Visible = false;
            }
            else
            {
                btnForceReady.Visible = true;
                btnPerformPressureOffset.Visible = true;
                btnDoorOpenClose.Visible = true;
            }
        }

        /// <summary>
        /// Shorthand that applies the same flag to the clean up button as to the action buttons.
        /// </summary>
        public void EnableActions(bool enable)
        {
            EnableActions(enable, enable);
        }
        /// <summary>
        /// The nine action buttons follow enable and clean up follows enableCleanup, so a caller
        /// can leave clean up usable while the other buttons are locked.
        /// </summary>
        public void EnableActions(bool enable, bool enableCleanup)
        {
            btnForceReady.Enabled = enable;
            btnCleanLevelSensor.Enabled = enable;
            btnCleanTubes.Enabled = enable;
            btnFlushTubes.Enabled = enable;
            btnPerformPressureOffset.Enabled = enable;
            btnChangeBottles.Enabled = enable;
            btnMaintainancePositions.Enabled = enable;
            btnAlignmentCenter.Enabled = enable;
            btnDoorOpenClose.Enabled = enable;
            btnCleanUp.Enabled = enableCleanup;     // the abort button becomes cleanup when something goes wrong
        }
        #endregion

        #region Events
        /// <summary>
        /// Each click handler builds a fresh action object and starts it through RunInBackground.
        /// None checks whether another action is already running; that depends on EnableActions
        /// having disabled the buttons.
        /// </summary>
        private void btnForceReady_Click(object sender, EventArgs e)
        {
            ForceReady action = new ForceReady();
            RunInBackground(action);
        }

        private void btnCleanLevelSensor_Click(object sender, EventArgs e)
        {
            CleanLevelSensor action = new CleanLevelSensor();
            RunInBackground(action);
        }

        private void btnPerformPressureOffset_Click(object sender, EventArgs e)
        {
            PerformPressureOffset action = new PerformPressureOffset();
            RunInBackground(action);
        }

        private void btnMaintainancePositions_Click(object sender, EventArgs e)
        {
            MaintainancePositions action = new MaintainancePositions();
            RunInBackground(action);
        }

        private void btnChangeBottles_Click(object sender, EventArgs e)
        {
            ChangeBottles action = new ChangeBottles();
            RunInBackground(action);
        }

        private void btnAlignmentCenter_Click(object sender, EventArgs e)
        {
            Alignment action = new Alignment();
            RunInBackground(action);
        }

        private void btnCleanTubes_Click(object sender, EventArgs e)
        {
            CleanTubes action = new CleanTubes();
            RunInBackground(action);
        }

        private void btnFlushTubes_Click(object sender, EventArgs e)
        {
            FlushTubes action = new FlushTubes();
            RunInBackground(action);
        }

        /// <summary>
        /// Clean up runs through the same path as the other actions, so a run disables it unless a
        /// caller re-enables it with EnableActions(false, true).
        /// </summary>
        private void btnCleanUp_Click(object sender, EventArgs e)
        {
            CleanUp action = new CleanUp();
            RunInBackground(action);
        }
        #endregion

        #region TrayDoor
        // Get the last Tray Door state.
        private void GetInitialTrayDoorState()
        {
            try
            {
                // Sets Closed and the open caption first, so the button still shows a defined
                // state when the instrument is not ready or the lookup throws.
                m_TrayDoorState = TrayDoorState.Closed;
                btnDoorOpenClose.Text = Resources.Action_DoorOpen;
                m_ToolTip.SetToolTip(btnDoorOpenClose, Resources.Action_DoorOpen_Desc);
                // The lookup needs an initialized instrument with a CE module and an underlying
                // instrument object; otherwise the defaults set above remain.
                if (null != m_Instrument &&
                    m_Instrument.IsInitialized() &&
                    null != m_Instrument.CEModule &&
                    null != m_Instrument.Instrument)
                {
                    // Find the last event and display
                    LCEventData eventData = m_Instrument.Instrument.LookupStateMachine(m_Instrument.CEModule, "TrayDoor");
                    // refreshDisplay is true so the caption is rewritten even when the state found
                    // equals the default Closed.
                    ReceiveAndDisplayTrayDoorState(eventData, true);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, which leaves the defaults set above in place.
                CEException.LogError(ex);
            }
        }


        // Delegate for an instrument event relating to door state.
        private delegate void ReceiveAndDisplayTrayDoorStateDelegate(
            LCEventData eventData, bool refreshDisplay);

        // Respond to an instrument door state event.
        private void OnInstrumentEvent(object sender, ComponentDataEventArgs e)
        {
            // Every instrument event is cast to LCEventData and handled without a forced refresh;
            // events that are not of type ES leave the door state as it is.
            ReceiveAndDisplayTrayDoorState((LCEventData)e.Data, false);
        }



        // Modify the m_TrayDoorState variable in response to a states instrument event.
        // This will also correctly set the m_TrayDoorState if this event was
        // found when seaching the instrument's past history for the last 
        // door state event.
        private void ReceiveAndDisplayTrayDoorState(LCEventData eventData,
            bool refreshDisplay)
        {
            // Do the event processing on the user interface message pump thread
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run this same method
                // with the same arguments, and the return keeps the rest of the body from running
                // on the wrong thread.
                object[] callbackParams = { eventData, refreshDisplay };
                this.Invoke(new ReceiveAndDisplayTrayDoorStateDelegate(
                    ReceiveAndDisplayTrayDoorState), callbackParams);
                return;
            }
            try
            {
                if (null != eventData)
                {
                    TrayDoorState oldState = m_TrayDoorState;
                    // Only ES events change the state. Their code number is compared with the
                    // TrayDoorState values, and any other code leaves the state unchanged.
                    if (eventData.EventType == "ES")        // error state, state
                    {
                        if (eventData.CodeNumber == (int)TrayDoorState.Open)
                        {
                            m_TrayDoorState = TrayDoorState.Open;
                        }
                        else if (eventData.CodeNumber == (int)TrayDoorState.OpenOverride)
                        {
                            m_TrayDoorState = TrayDoorState.OpenOverride;
                        }
                        else if (eventData.CodeNumber == (int)TrayDoorState.Closed)
                        {
                            m_TrayDoorState = TrayDoorState.Closed;
                        }
                    }
                    // If the door state is new, or the caller asked for update
                    // Apply corrections to the caption and Tool Tip
                    if(oldState != m_TrayDoorState || refreshDisplay)
                    {
                        // The caption names the next step: a Closed door offers to open, while
                        // Open and OpenOverride both offer to close. For example, with the state
                        // Closed, an ES event whose code equals TrayDoorState.Open sets Open, and
                        // the changed state switches the caption to the close text.
                        if (TrayDoorState.Closed == m_TrayDoorState)
                        {
                            btnDoorOpenClose.Text = Resources.Action_DoorOpen;
                            m_ToolTip.SetToolTip(btnDoorOpenClose, Resources.Action_DoorOpen_Desc);
                        }
                        else
                        {
                            btnDoorOpenClose.Text = Resources.Action_DoorClose;
                            m_ToolTip.SetToolTip(btnDoorOpenClose, Resources.Action_DoorClose_Desc);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the state and caption keep whatever values were
                // set before the failure.
                CEException.LogError(ex);
            }
        }


        /// <summary>
        /// The click only tells the CE module to simulate the door and top cover in the opposite
        /// position. m_TrayDoorState and the caption change only once a door event reaches
        /// ReceiveAndDisplayTrayDoorState.
        /// </summary>
        private void btnDoorOpenClose_Click(object sender, EventArgs e)
        {
            try
            {
                if (null != m_Instrument &&
                    m_Instrument.IsInitialized() &&
                    null != m_Instrument.CEModule)
                {
                    // Closed sends 1 to both the door and the top cover simulation, while Open or
                    // OpenOverride sends 0 to both.
                    if (TrayDoorState.Closed == m_TrayDoorState)
                    {
                        m_Instrument.SendCommand(m_Instrument.CEModule, "VIALHANDLER:SIMULATEDOOR 1", false);
                        m_Instrument.SendCommand(m_Instrument.CEModule, "HIGHVOLTAGE:SIMULATETOPCOVER 1", false);
                    }
                    else
                    {
                        m_Instrument.SendCommand(m_Instrument.CEModule, "VIALHANDLER:SIMULATEDOOR 0", false);
                        m_Instrument.SendCommand(m_Instrument.CEModule, "HIGHVOLTAGE:SIMULATETOPCOVER 0", false);
                    }
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }
        }
        #endregion


        #region Dispose
        /// <summary>
        /// Disposes the designer components and then whichever InstrumentInfo the panel holds at
        /// that moment, including one assigned through Instrument. Any exception from that second
        /// step is swallowed so that base disposal still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                if (m_Instrument != null)
                {
                    m_Instrument.Dispose();
                    m_Instrument = null;
                }
            }
            catch
            {
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
