/*
 * Runs an alignment prepare or check action in the background on the attached instrument, using a
 * lifter, a short-electrode option and an empty vial position chosen in the dialog. Vial input is
 * debounced by a one-second timer and then checked by the instrument before the two action buttons
 * are enabled. RunInBackground creates an ActionProcessing object and passes its progress and
 * running events to the status monitor and to this form's own events. It restores the controls
 * when the action stops. Instrument events also track the tray door state, and the action buttons
 * are visible only while that state fits the operation mode given to the constructor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using ZedGraph;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;

using Agilent.LabDeviceToolkit.Xml;

using Agilent.LabDeviceToolkit.UIControls;

using Agilent.LabDeviceToolkit.CE.Common.Actions;

namespace Agilent.LabDeviceToolkit.CE.Common.Dialogs
{
    public partial class AlignmentCenter : Form
    {
        #region Members

        /// <summary>
        /// Event code numbers compared with LCEventData.CodeNumber in
        /// ReceiveAndDisplayTrayDoorState; each one maps to one TrayDoorState value.
        /// </summary>
        private const int DoorOpenCode = 15110;
        private const int DoorClosedCode = 15111;
        private const int DoorOpenOverrideCode = 15112;

        /// <summary>
        /// Set only through the Instrument property, which moves the event subscriptions from the
        /// old instrument to the new one.
        /// </summary>
        private InstrumentInfo m_Instrument = null;
        /// <summary>
        /// The first tool tip holds the fixed button descriptions. The second holds only the
        /// current vial validation message, so RemoveAll can clear it without losing the button
        /// tips.
        /// </summary>
        private ToolTip m_ToolTipPermanent = new ToolTip();
        private ToolTip m_ToolTipErrors = new ToolTip();

        /// <summary>
        /// These are static, so the last lifter, electrode and vial choices outlive a dialog and
        /// seed the controls of the next one in the constructor. The default of 48 matches the
        /// designer's initial vial value.
        /// </summary>
        private static VialState m_Lifter = VialState.Inlet;
        private static bool m_ShortElectrode = false;
        private static int m_EmptyVial = 48;

        /// <summary>
        /// Debounce timer. Each key press or drop into the vial box restarts it, and it fires once,
        /// 1000 ms after the last such input, to run the vial check.
        /// </summary>
        private Timer m_Timer = new Timer();

        /// <summary>
        /// Non-null only from the start of RunInBackground until the action reports it stopped; the
        /// abort handler reaches the running action through it.
        /// </summary>
        private ActionProcessing m_Processing = null;
        /// <summary>
        /// Set by an Error progress state and reset only at the next run. After a failed action
        /// stops, both action buttons stay disabled.
        /// </summary>
        private bool m_ActionFailed = false;

        /// <summary>
        /// The door mode the dialog was opened for, and the door state last reported by the
        /// instrument; the action buttons show only when these two agree.
        /// </summary>
        private TrayDoorState m_AlignmentOperationMode = TrayDoorState.Closed;
        private TrayDoorState m_ActualTrayDoorState = TrayDoorState.Closed;

        public event OnActionRunning ActionRunning;
        public event ReportProgressEventHandler ProgressEvent;

        #endregion


        #region Constructor

        public AlignmentCenter(TrayDoorState operationMode)
        {
            InitializeComponent();

            m_AlignmentOperationMode = operationMode;
            m_ToolTipPermanent.SetToolTip(btnCheck, Resources.Alignment_Check_Desc);
            m_ToolTipPermanent.SetToolTip(btnPrepare, Resources.Alignment_Prepare_Desc);
            m_ToolTipPermanent.SetToolTip(btnOK, Resources.Alignment_Exit);

            chkShortElectrode.Checked = m_ShortElectrode;
            numVial.Value = (decimal)m_EmptyVial;
            // On a first opening the static value is Inlet while the designer pre-checks
            // Replenish, so this call moves the check and rdbLifter_CheckedChanged updates the
            // electrode box to match.
            SelectLifter(m_Lifter);

            // Abort requests from the status monitor go to m_StatusMonitor_AbortProcessing, which
            // aborts the current ActionProcessing if there is one.
            m_StatusMonitor.AbortProcessing += new OnActionRunning(m_StatusMonitor_AbortProcessing);

            SetColors();
            // Places the vial box 15 pixels right of its label, so it follows the label width that
            // the applied resources produce.
            numVial.Location = new Point(lblEmptyVial.Location.X + lblEmptyVial.Size.Width + 15, numVial.Location.Y);
            m_StatusMonitor.MonitorProgress(false);

            // Key and drag input into the vial box only restart the timer; the vial check itself
            // runs in m_Timer_Tick.
            m_Timer.Interval = 1000;
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            numVial.DragDrop += new System.Windows.Forms.DragEventHandler(num_DragDrop);
            numVial.KeyUp += new System.Windows.Forms.KeyEventHandler(num_Key);
        }

        #endregion

        #region Properties

        public InstrumentInfo Instrument
        {
            get
            {
                return m_Instrument;
            }
            set
            {
                // Unsubscribe from the previous instrument first so its events stop reaching this
                // form. Removing a new delegate works because delegate equality compares target
                // and method.
                if (m_Instrument != null)
                {
                    if (null != m_Instrument.Instrument)
                    {
                        m_Instrument.Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(OnInstrumentEvent);
                        m_Instrument.Instrument.OnProtocolEvent -= new EventHandler<ComponentDataEventArgs>(OnInstrumentProtocolEvent);
                    }
                }

                m_Instrument = value;

                if (m_Instrument != null)
                {
                    if (null != m_Instrument.Instrument)
                    {
                        m_Instrument.Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(OnInstrumentEvent);
                        m_Instrument.Instrument.OnProtocolEvent += new EventHandler<ComponentDataEventArgs>(OnInstrumentProtocolEvent);
                    }

                    // Reads the current door state at once, so labels and button visibility are
                    // right before any door event arrives.
                    GetInitialTrayDoorState();
                }
            }
        }

        public bool ShortElectrode
        {
            get
            {
                return m_ShortElectrode;
            }
        }

        public VialState Lifter
        {
            get
            {
                return m_Lifter;
            }
        }

        public int EmptyVial
        {
            get
            {
                return m_EmptyVial;
            }
        }

        public TrayDoorState AlignmentOperationMode
        {
            get
            {
                return m_AlignmentOperationMode;
            }
        }

        public TrayDoorState ActualTrayDoorState
        {
            get
            {
                return m_ActualTrayDoorState;
            }
        }

        #endregion

        #region Methods

        #region Action specific methods

        /// <summary>
        /// Gets and returns the Lifter for the selected radio button.
        /// </summary>
        public VialState GetLifter()
        {
            // If no lifter radio button is checked, m_Lifter keeps its previous value.
            if (this.rdbLifterInlet.Checked)
            {
                m_Lifter = VialState.Inlet;
            }
            else if (this.rdbLifterOutlet.Checked)
            {
                m_Lifter = VialState.Outlet;
            }
            else if (this.rdbLifterReplenish.Checked)
            {
                m_Lifter = VialState.Replenish;
            }
            return m_Lifter;
        }

        /// <summary>
        /// Passes the progress state on to the status monitor.
        /// </summary>
        public void MonitorProgress(bool progressing)
        {
            m_StatusMonitor.MonitorProgress(progressing);
        }

        /// <summary>
        /// Passes the progress information on to the status monitor.
        /// </summary>
        public void UpdateProgress(ProgressInfo progInfo)
        {
            m_StatusMonitor.UpdateProgress(progInfo);
        }

        #endregion

        public void SetColors()
        {
            // When colors are not set in code, the designer and resource colors stay in place.
            if (IRPSystemUI.SetColorsProgrammatically)
            {
                this.BackColor = ApplicationColors.ControlBackground;
                m_StatusMonitor.SetColors();
                ApplicationColors.SetButtonStyle(this.btnPrepare);
                ApplicationColors.SetButtonStyle(this.btnCheck);
                ApplicationColors.SetButtonStyle(this.btnOK);
            }
        }

        /// <summary>
        /// Based on the selected Lifter index, highlight the corresponding radio button.
        /// </summary>
        private void SelectLifter(VialState lifter)
        {
            // A value outside these three cases leaves the radio buttons unchanged.
            switch (lifter)
            {
                case VialState.Inlet:
                    rdbLifterInlet.Checked = true;
                    break;
                case VialState.Outlet:
                    rdbLifterOutlet.Checked = true;
                    break;
                case VialState.Replenish:
                    rdbLifterReplenish.Checked = true;
                    break;
            }
        }

        #endregion

        #region Common controls event handler

        private void chkShortElectrode_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the static field, so the choice carries into the next action and the next
            // dialog.
            m_ShortElectrode = chkShortElectrode.Checked;
        }

        /// <summary>
        /// Shared by all three lifter buttons and raised for the button being unchecked as well as
        /// the one being checked; GetLifter reads the final state either way. Replenish only
        /// disables the electrode box: its checked value is still passed to the actions.
        /// </summary>
        private void rdbLifter_CheckedChanged(object sender, EventArgs e)
        {
            GetLifter();
            if (m_Lifter == VialState.Replenish)
            {
                chkShortElectrode.Enabled = false;
            }
            else
            {
                chkShortElectrode.Enabled = true;
            }
        }

        /// <summary>
        /// Enable/disable controls
        /// </summary>
        private void EnableActions(bool enable)
        {

            // btnOK is included, so the dialog can't be closed through it while an action runs.
            rdbLifterInlet.Enabled = enable;
            rdbLifterOutlet.Enabled = enable;
            rdbLifterReplenish.Enabled = enable;

            chkShortElectrode.Enabled = enable;
            numVial.Enabled = enable;

            btnPrepare.Enabled = enable;
            btnCheck.Enabled = enable;

            btnOK.Enabled = enable;
        }

        #endregion

        #region OK control event handler

        private void btnOK_Click(object sender, EventArgs e)
        {
        }
        #endregion

        private void numVial_ValueChanged(object sender, EventArgs e)
        {
            m_EmptyVial = (int)numVial.Value;
            string errMsg = string.Empty;
            // With no instrument the vial is accepted as it is; otherwise IsReadyToRunVial decides
            // and supplies the message. Passing an empty string to SetError clears the error icon.
            if (m_Instrument == null || m_Instrument.IsReadyToRunVial(m_EmptyVial, out errMsg))
            {
                m_ErrorIndicator.SetError(numVial, errMsg);
                m_ToolTipErrors.RemoveAll();
                this.btnCheck.Enabled = true;
                this.btnPrepare.Enabled = true;
            }
            else
            {
                m_ErrorIndicator.SetError(numVial, errMsg);
                // The message appears both as the error icon and as a tool tip on the vial box.
                // Both action buttons stay disabled until an accepted vial is entered.
                m_ToolTipErrors.SetToolTip(numVial, errMsg);
                this.btnCheck.Enabled = false;
                this.btnPrepare.Enabled = false;
            }
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            // Empty text means the number was erased. The value is then left alone, and the
            // buttons stay disabled from RequestValidation.
            if (!string.IsNullOrEmpty(numVial.Text))
            {
                // Reading Value makes the NumericUpDown commit the typed text. The explicit call
                // then runs the check even when the value did not change and ValueChanged did not
                // fire.
                numVial.Value = numVial.Value;
                numVial_ValueChanged(sender, e);
            }
            // Stopping here makes each countdown fire only once.
            m_Timer.Stop();
        }

        private void num_Key(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            RequestValidation(sender);
        }
        private void num_DragDrop(object sender, DragEventArgs e)
        {
            RequestValidation(sender);
        }

        /// <summary>
        /// Restarting pushes the check to one second after the latest input: keys at 0 ms and 600
        /// ms give one check at 1600 ms. Until then the errors are cleared and both actions are
        /// disabled, so nothing starts with an unchecked vial.
        /// </summary>
        private void RequestValidation(object sender)
        {
            m_Timer.Stop();
            m_Timer.Start();
            m_ErrorIndicator.SetError(numVial, string.Empty);
            m_ToolTipErrors.RemoveAll();
            this.btnCheck.Enabled = false;
            this.btnPrepare.Enabled = false;
        }

        private void btnPrepare_Click(object sender, EventArgs e)
        {
            // Action parameters come from the static fields, which the change handlers keep in
            // step with the controls.
            AlignmentPrepare actionPrepare = new AlignmentPrepare();
            actionPrepare.Lifter = m_Lifter;
            actionPrepare.ShortElectrode = m_ShortElectrode;
            actionPrepare.VialPosition = m_EmptyVial;

            RunInBackground(actionPrepare);
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            AlignmentCheck actionCheck = new AlignmentCheck();
            actionCheck.Lifter = m_Lifter;
            actionCheck.ShortElectrode = m_ShortElectrode;
            actionCheck.VialPosition = m_EmptyVial;
            
            RunInBackground(actionCheck);
        }

        #region Background processing

        private void RunInBackground(IAction action)
        {
            // All inputs are disabled so parameters can't change and a second action can't start.
            // They come back in processing_ActionRunning once running turns false.
            EnableActions(false);
            m_ActionFailed = false;
            // A new ActionProcessing is created for each run; its handlers are removed and the
            // reference dropped when it reports that it has stopped.
            m_Processing = new ActionProcessing();
            m_Processing.ActionRunning += new OnActionRunning(processing_ActionRunning);
            m_Processing.ProgressEvent += new ReportProgressEventHandler(processing_ProgressEvent);
            m_Processing.Instrument = m_Instrument;
            m_Processing.HostingApplication = this.FindForm();
            m_Processing.Run(action);
        }

        private void processing_ProgressEvent(object sender, ProgressInfo info)
        {
            // Progress goes to the status monitor first, then to any ProgressEvent subscriber.
            m_StatusMonitor.UpdateProgress(info);
            if (null != ProgressEvent)
            {
                ProgressEvent(sender, info);
            }

            // An Error state marks the run as failed; processing_ActionRunning checks this flag
            // after re-enabling the controls.
            if (info.State == ActionState.Error)
            {
                m_ActionFailed = true;
                this.btnPrepare.Enabled = false;
                this.btnCheck.Enabled = false;
            }
        }

        private void processing_ActionRunning(object sender, bool running, bool displayProgress)
        {
            m_StatusMonitor.MonitorProgress(running);
            if (null != ActionRunning)
            {
                ActionRunning(sender, running, displayProgress);
            }

            // Order matters: EnableActions(true) turns everything on, the lifter and vial handlers
            // then reapply their own rules (Replenish disables the electrode box, an unaccepted
            // vial disables the actions), and a failed run disables both actions last.
            if (!running)
            {
                EnableActions(true);
                rdbLifter_CheckedChanged(this, EventArgs.Empty);
                numVial_ValueChanged(this, EventArgs.Empty);
                if (m_ActionFailed)
                {
                    this.btnPrepare.Enabled = false;
                    this.btnCheck.Enabled = false;
                }

                // After this, a later abort finds no processing object and only updates the
                // monitor and the host.
                m_Processing.ActionRunning -= new OnActionRunning(processing_ActionRunning);
                m_Processing.ProgressEvent -= new ReportProgressEventHandler(processing_ProgressEvent);
                m_Processing = null;
            }
        }

        #endregion

        #region Abort Processing

        /// <summary>
        /// Forwards the notification with displayProgress forced to false. Controls are re-enabled
        /// only in processing_ActionRunning, not here.
        /// </summary>
        private void m_StatusMonitor_AbortProcessing(object sender, bool running, bool displayProgress)
        {
            if (null != m_Processing)
            {
                m_Processing.Abort();
            }

            if (null != ActionRunning)
            {
                ActionRunning(sender, running, false);
            }

            m_StatusMonitor.MonitorProgress(false);
        }

        #endregion


        #region Events from Instrument

        /// <summary>
        /// Assumes Closed first. If the instrument is initialized and has a CE module, its
        /// "TrayDoor" state-machine entry goes through the same handler as live events, with
        /// refreshDisplay true so the labels are drawn even without a change. Any exception is
        /// logged, and the Closed assumption stays.
        /// </summary>
        private void GetInitialTrayDoorState()
        {
            try
            {
                m_ActualTrayDoorState = TrayDoorState.Closed;
                if (m_Instrument != null && m_Instrument.IsInitialized() && m_Instrument.CEModule != null && null != m_Instrument.Instrument)
                {
                    ReceiveAndDisplayTrayDoorState(m_Instrument.Instrument.LookupStateMachine(m_Instrument.CEModule, "TrayDoor"), true);
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }
        }

        private void OnInstrumentProtocolEvent(object sender, ComponentDataEventArgs e)
        {
            // Protocol events may arrive off the UI thread, so the handler posts itself to the UI
            // thread with BeginInvoke and returns.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler<ComponentDataEventArgs>(OnInstrumentProtocolEvent), new object[] { sender, e });
                return;
            }
            // On a lost connection the actions are disabled, OK is left enabled, and the dialog
            // closes with Cancel.
            if (InstrumentInfo.IsConnectionLost(e))
            {
                m_StatusMonitor.MonitorProgress(false);

                EnableActions(false);

                this.btnOK.Enabled = true;

                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        private delegate void ReceiveAndDisplayTrayDoorStateDelegate(LCEventData eventData, bool refreshDisplay);
        private void OnInstrumentEvent(object sender, ComponentDataEventArgs e)
        {
            // Every instrument event is cast to LCEventData. Events that carry no door code leave
            // the state unchanged, but refreshDisplay true still redraws the labels for each one.
            ReceiveAndDisplayTrayDoorState((LCEventData)e.Data, true);
        }

        private void ReceiveAndDisplayTrayDoorState(LCEventData eventData, bool refreshDisplay)
        {
            if (this.InvokeRequired)
            {
                // Invoke, unlike the BeginInvoke in the protocol handler, waits for the UI thread
                // to finish the update.
                this.Invoke(new ReceiveAndDisplayTrayDoorStateDelegate(ReceiveAndDisplayTrayDoorState), new object[] { eventData, refreshDisplay });
            }
            else
            {
                try
                {
                    if (null != eventData)
                    {
                        TrayDoorState prevState = m_ActualTrayDoorState;
                        // Only ES events with one of the three door codes change the state; every
                        // other event keeps the previous state.
                        if (eventData.EventType == "ES")
                        {
                            if (eventData.CodeNumber == DoorOpenCode)
                            {
                                m_ActualTrayDoorState = TrayDoorState.Open;
                            }
                            else if (eventData.CodeNumber == DoorOpenOverrideCode)
                            {
                                m_ActualTrayDoorState = TrayDoorState.OpenOverride;
                            }
                            else if (eventData.CodeNumber == DoorClosedCode)
                            {
                                m_ActualTrayDoorState = TrayDoorState.Closed;
                            }
                        }

                        // Redraws when the state changed or the caller asks for it; both callers
                        // in this class pass true.
                        if (prevState != m_ActualTrayDoorState || refreshDisplay)
                        {
                            // In Closed mode the actions are visible only with the door Closed. In
                            // any other mode they are visible with the door Open or OpenOverride
                            // and hidden when it is Closed. Visibility is separate from Enabled,
                            // which validation and the running state still control.
                            if (m_AlignmentOperationMode == TrayDoorState.Closed)
                            {
                                lblWarning.Text = Resources.AlignmentCenter_CloseDoorModeWarning;
                                if (TrayDoorState.Closed == m_ActualTrayDoorState)
                                {
                                    lblAlignmentOperationMode.Text = Resources.AlignmentCenter_CloseDoorMode;
                                    lblAlignmentOperationMode.ForeColor = SystemColors.ControlText;

                                    btnPrepare.Visible = true;
                                    btnCheck.Visible = true;
                                }
                                else
                                {
                                    lblAlignmentOperationMode.Text = Resources.AlignmentCenter_CloseDoorModeViolated;
                                    lblAlignmentOperationMode.ForeColor = Color.Red;

                                    btnPrepare.Visible = false;
                                    btnCheck.Visible = false;
                                }
                            }
                            else
                            {
                                lblWarning.Text = Resources.AlignmentCenter_OpenDoorModeWarning;
                                if (TrayDoorState.Closed == m_ActualTrayDoorState)
                                {
                                    lblAlignmentOperationMode.Text = Resources.AlignmentCenter_OpenDoorModeViolated;
                                    lblAlignmentOperationMode.ForeColor = Color.Red;

                                    btnPrepare.Visible = false;
                                    btnCheck.Visible = false;
                                }
                                else
                                {
                                    lblAlignmentOperationMode.Text = Resources.AlignmentCenter_OpenDoorMode;
                                    lblAlignmentOperationMode.ForeColor = SystemColors.ControlText;

                                    btnPrepare.Visible = true;
                                    btnCheck.Visible = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CEException.LogError(ex);
                }
            }
        }

        #endregion


        #region Form Events

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The timer is not in components, so it is stopped and unhooked here.
            m_Timer.Stop();
            m_Timer.Tick -= new EventHandler(m_Timer_Tick);
            if (disposing)
            {
                // Going through the property unsubscribes from the instrument's events, so the
                // instrument no longer calls into a disposed form.
                Instrument = null;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
