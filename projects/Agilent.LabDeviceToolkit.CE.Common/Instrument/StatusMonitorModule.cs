/*
 * Shows one instrument module's name, a state text and a coloured indicator, and refreshes them
 * whenever the monitored InstrumentInfo raises an event or the visual style changes.
 * UpdateInstrumentState asks the device driver for the module state, maps it to label text and
 * colour, and runs a 200 ms blink timer while the module is Resident. Protocol events track
 * whether the connection is lost; while it is, updates are skipped and a red connection-lost
 * message stays shown, and on recovery the state is read again. Calls from other threads are
 * marshalled onto the UI thread with Invoke before any control is touched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.CE.Common.Instrument
{
    /// <summary>
    /// A user control for monitoring the current state of an instrument (general status, not specific to a module on the instrument)
    /// </summary>
    public class StatusMonitorModule : UserControl, ILdtVisualStyleSupport
    {
        #region Member Variables

        TableLayoutPanel tableLayoutPanelMain;
        Label lblModuleName;
        Label lblReadyState;
        PictureBox pctInstrumentState;

        private InstrumentInfo m_Instrument = new InstrumentInfo();
        /// <summary>
        /// The InstrumentInfo to monitor
        /// </summary>
        public InstrumentInfo Instrument
        {
            get { return m_Instrument; }
            // Handlers are moved from the old instance to the new one, so events from a replaced
            // instrument stop reaching this control. Null is accepted and leaves nothing attached.
            // The protocol handler is attached only if the inner Instrument is already set when
            // this property is assigned.
            set
            {
                if (null != m_Instrument)   // Detach current instrument
                {
                    m_Instrument.OnEvent -= OnInstrumentEvent;
                    if (null!= m_Instrument.Instrument)
                    {
                        m_Instrument.Instrument.OnProtocolEvent -= OnInstrumentProtocolEvent;
                    }
                }

                m_Instrument = value;

                if (null != m_Instrument)   // Now attach to the instrument
                {
                    m_Instrument.OnEvent += OnInstrumentEvent;
                    if (null != m_Instrument.Instrument)
                    {
                        m_Instrument.Instrument.OnProtocolEvent += OnInstrumentProtocolEvent;
                    }
                }
            }
        }

        /// <summary>
        /// m_Timer ticks every second; m_TimerInstrumentStatus is the indicator blink timer,
        /// started and stopped by state and connection changes.
        /// </summary>
        private Timer m_Timer = new Timer();
        private Timer m_TimerInstrumentStatus = new Timer();
        /// <summary>
        /// The last state seen by UpdateInstrumentState; because it starts at Idle, a first reading
        /// of Idle is not treated as a change.
        /// </summary>
        private LC1100ModuleState m_InstrumentState = LC1100ModuleState.Idle;
        private ToolTip m_ToolTip = new ToolTip();
        private LC1100Module m_ModuleToMonitor = null;
        /// <summary>
        /// The two colours the blink alternates between; UpdateInstrumentState resets them each
        /// time the Resident state is shown.
        /// </summary>
        private Color m_BlinkColor1 = Color.Red;
        private Color m_BlinkColor2 = SystemColors.Control;
        private bool m_ConnectionLost = false;              // as the connection to instrument is lost, display prominently
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the StatusMonitorModule class
        /// </summary>
        public StatusMonitorModule()
        {
            InitializeComponent();

            m_Timer.Interval = 1000;     // 1-second intervals
            m_Timer.Tick += new EventHandler( m_Timer_Tick );
            m_Timer.Start();

            m_TimerInstrumentStatus.Tick += new EventHandler(m_TimerInstrumentStatus_Tick);
        }
        /// <summary>
        /// Set the LC Module (System, DuoSampler, Autosampler, AutosamplerInternal, etc.) to Monitoring
        /// </summary>
        /// <param name="module"></param>
        /// <param name="moduleName"></param>
        public void SetModuleToMonitor(LC1100Module module, string moduleName)
        {
            // A null module is ignored, which leaves the previous module and name in place.
            if (null != module)
            {
                m_ModuleToMonitor = module;
                lblModuleName.Text = moduleName;
                UpdateInstrumentState();
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Update the instrument state used for periodic update
        /// </summary>
        public void UpdateInstrumentState()
        {
            // Instrument events can arrive on a non-UI thread, so the call is re-dispatched
            // synchronously through Invoke before any label or colour is changed.
            if (this.InvokeRequired)
            {
                Invoke(new UpdateInstrumentStateDelegate(UpdateInstrumentState));
            }
            else
            {
                try
                {
                    // Nothing to do if there is no connection to the instrument
                    if (m_ConnectionLost)
                        return;

                    if (null != m_Instrument && m_Instrument.IsInitialized())
                    {
                        string instrumentState = string.Empty;
                        LC1100Module module = m_ModuleToMonitor;
                        // The driver fills instrumentState with text for the state, requested in
                        // the current thread's culture; only the Error and NotReady cases use it.
                        LC1100ModuleState moduleState = m_Instrument.Instrument.DeviceDriver.GetModuleState(module, System.Threading.Thread.CurrentThread.CurrentCulture, ref instrumentState);
                        // The blink timer is switched on state changes: entering Resident
                        // starts it at 200 ms, leaving Resident stops it. The Resident case below
                        // starts it again after a connection loss has stopped it.
                        if (moduleState != m_InstrumentState)
                        {
                            // For example, going from Idle to Resident starts the blink at 200 ms;
                            // going from Resident to Measurement stops it, and the Measurement
                            // case then paints the indicator green, so no blink colour is left
                            // behind.
                            if (LC1100ModuleState.Resident == moduleState)
                            {
                                m_TimerInstrumentStatus.Interval = 200;
                                m_TimerInstrumentStatus.Start();
                            }
                            if (LC1100ModuleState.Resident == m_InstrumentState)
                            {
                                m_TimerInstrumentStatus.Stop();
                            }
                            m_InstrumentState = moduleState;
                        }

                        switch (moduleState)
                        {
                            case LC1100ModuleState.Error:
                                {
                                    // Falls back to the generic error text when the driver
                                    // supplied none.
                                    lblReadyState.Text = string.IsNullOrEmpty(instrumentState) ? Resources.ModuleState_Error : instrumentState;
                                    pctInstrumentState.BackColor = Color.Red;
                                }
                                break;
                            case LC1100ModuleState.Idle:
                                {
                                    lblReadyState.Text = Resources.ModuleState_Idle;
                                    pctInstrumentState.BackColor = tableLayoutPanelMain.BackColor;
                                }
                                break;
                            case LC1100ModuleState.Measurement:
                                {
                                    lblReadyState.Text = Resources.ModuleState_Measurement;
                                    pctInstrumentState.BackColor = Color.Green;
                                }
                                break;
                            case LC1100ModuleState.NotReady:
                                {
                                    lblReadyState.Text = instrumentState;
                                    pctInstrumentState.BackColor = Color.Yellow;
                                }
                                break;
                            case LC1100ModuleState.Resident:
                                {
                                    lblReadyState.Text = Resources.ModuleState_Resident;
                                    // Start on a timer that is already running has no further
                                    // effect, so calling it on every refresh changes nothing while
                                    // the blink is active.
                                    m_TimerInstrumentStatus.Start();
                                    m_BlinkColor1 = Color.Red;
                                    m_BlinkColor2 = tableLayoutPanelMain.BackColor;
                                    pctInstrumentState.BackColor = m_BlinkColor1;
                                }
                                break;
                            case LC1100ModuleState.Test:
                                {
                                    lblReadyState.Text = Resources.ModuleState_Test;
                                    pctInstrumentState.BackColor = Color.Yellow;
                                }
                                break;
                            case LC1100ModuleState.Unknown:
                                {
                                    lblReadyState.Text = Resources.ModuleState_Unknown;
                                    pctInstrumentState.BackColor = tableLayoutPanelMain.BackColor;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Without an initialized instrument the state text is cleared, but the
                        // indicator keeps its last colour.
                        lblReadyState.Text = string.Empty;
                    }
                }
                catch (Exception exp)
                {
                    // Exceptions from the query or from painting are logged and shown as an empty
                    // state rather than propagated to the event source.
                    CEException.LogError(exp);
                    lblReadyState.Text = string.Empty;
                }
            }
        }
        #endregion

        #region protected methods
        public void SetColors()
        {
            // Colours are overridden only when the application is set to colour controls from
            // code; otherwise the designer and resource colours stay.
            if (IRPSystemUI.SetColorsProgrammatically)
            {
                this.BackColor = ApplicationColors.ControlBackground;
                this.tableLayoutPanelMain.BackColor = ApplicationColors.ControlBackground;

            }
        }
        void OnInstrumentEvent(object sender, ComponentDataEventArgs e)
        {
            UpdateInstrumentState();
        }
        private void m_Timer_Tick( object sender, EventArgs e )
        {
        }
        void m_TimerInstrumentStatus_Tick(object sender, EventArgs e)
        {
            // Toggles between the two blink colours; any other current colour is replaced by
            // m_BlinkColor1, so the blink restarts from that colour.
            if (pctInstrumentState.BackColor == m_BlinkColor1)
            {
                pctInstrumentState.BackColor = m_BlinkColor2;
            }
            else
            {
                pctInstrumentState.BackColor = m_BlinkColor1;
            }
        }

        void OnInstrumentProtocolEvent(object sender, ComponentDataEventArgs e)
        {
            // We don't know when the connection is lost so needs to check
            // whether the communicaiton is recovered or not all the time.
            // Unlike other event, pozitive and negative feedback by turns.
            if (this.InvokeRequired)
            {
                // The anonymous method captures sender and e, so the same event is handled again
                // on the UI thread; the return keeps the off-thread call from touching controls.
                Invoke(new MethodInvoker(delegate { OnInstrumentProtocolEvent(sender, e); }));
                return;
            }
            bool lastConnectionLost = m_ConnectionLost;
            // Every protocol event re-evaluates the connection, so only the transitions below act:
            // a loss or a recovery, not repeated reports of the same condition.
            m_ConnectionLost = InstrumentInfo.IsConnectionLost(e);

            // Connection Lost.
            if (m_ConnectionLost == true && lastConnectionLost == false)
            {
                // Both timers stop so that no blink overwrites the red connection-lost indicator.
                m_Timer.Stop();
                m_TimerInstrumentStatus.Stop();
                lblReadyState.Text = Resources.Error_ConnectionLost;
                pctInstrumentState.BackColor = Color.Red;
            }

            // Connection Recoverd
            if (lastConnectionLost == true && m_ConnectionLost == false)
            {
                // The state is read before m_Timer restarts; the blink timer is not restarted in
                // this handler.
                UpdateInstrumentState();
                m_Timer.Start();
            }
        }
        #endregion

        #region ILdtVisualStyleSupport Members

        /// <summary>
        /// Applies the Visual Style to controls on this user control
        /// </summary>
        /// <param name="visualStyle">Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.LdtVisualStyle object</param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // Styles only the two labels, then refreshes so the text reflects the current state.
            visualStyle.ApplyVisualStyle(this.lblModuleName);
            visualStyle.ApplyVisualStyle(this.lblReadyState);

            UpdateInstrumentState();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Timer handlers are removed and both timers stopped so that no tick runs against a
            // disposed control. The monitored InstrumentInfo is disposed here too, and any
            // exception in this cleanup is swallowed so that base.Dispose still runs.
            try
            {
                m_Timer.Tick -= new EventHandler(m_Timer_Tick);
                m_Timer.Stop();
                m_TimerInstrumentStatus.Tick -= new EventHandler(m_TimerInstrumentStatus_Tick);
                m_TimerInstrumentStatus.Stop();
                if (null != m_Instrument)
                {
                    m_Instrument.Dispose();
                    m_Instrument = null;
                }
            }
            catch{}
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusMonitorModule));
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.lblReadyState = new System.Windows.Forms.Label();
            this.pctInstrumentState = new System.Windows.Forms.PictureBox();
            this.lblModuleName = new System.Windows.Forms.Label();
            this.tableLayoutPanelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctInstrumentState)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanelMain.Controls.Add(this.lblReadyState, 2, 0);
            this.tableLayoutPanelMain.Controls.Add(this.pctInstrumentState, 1, 0);
            this.tableLayoutPanelMain.Controls.Add(this.lblModuleName, 0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // lblReadyState
            // 
            resources.ApplyResources(this.lblReadyState, "lblReadyState");
            this.lblReadyState.Name = "lblReadyState";
            // 
            // pctInstrumentState
            // 
            resources.ApplyResources(this.pctInstrumentState, "pctInstrumentState");
            this.pctInstrumentState.BackColor = System.Drawing.Color.Lime;
            this.pctInstrumentState.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pctInstrumentState.Name = "pctInstrumentState";
            this.pctInstrumentState.TabStop = false;
            // 
            // lblModuleName
            // 
            resources.ApplyResources(this.lblModuleName, "lblModuleName");
            this.lblModuleName.Name = "lblModuleName";
            // 
            // StatusMonitorModule
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.Name = "StatusMonitorModule";
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pctInstrumentState)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region UpdateInstrumentStateDelgate

        /// <summary>
        /// Lets UpdateInstrumentState pass itself to Invoke when it is called off the UI thread.
        /// </summary>
        private delegate void UpdateInstrumentStateDelegate();

        #endregion
    }
}
