/*
 * Shows an instrument's status as a strip: an occupation picture, monitors for the CE and detector
 * modules, and an action-progress monitor. Setting Instrument subscribes to its events and hands
 * it to both module monitors. A one-second timer polls the instrument's OccupiedState and passes
 * it to OnOccupiedStateChanged, which updates the picture, its column and its tooltip only when
 * the state differs from the one last shown. Clicking the picture releases occupation if
 * AllowReleaseInstrument is set, and an abort from the action monitor is re-raised through
 * AbortProcessing. Dispose unhooks and stops the timer and disposes the instrument, so no polling
 * continues against a disposed control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Actions;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.CE.Common.Instrument
{
    public partial class StatusMonitor : UserControl, ILdtVisualStyleSupport
    {
        #region Protected Attributes

        private InstrumentInfo m_Instrument = new InstrumentInfo();
        private Timer m_Timer = new Timer();
        private ToolTip m_ToolTip = new ToolTip();
        /// <summary>
        /// Starts as OccupiedByOther so that the constructor's call with Free differs from it and
        /// actually runs the hide branch.
        /// </summary>
        private OccupyState m_OccupiedStateDisplayed = OccupyState.OccupiedByOther;
        #endregion

        #region Public Properties

        /// <summary>
        /// Access to the InstrumentData for this control
        /// </summary>
        public InstrumentInfo Instrument
        {
            get { return m_Instrument; }
            set
            {
                // Unhook the previous instance first, so its state changes no longer reach this
                // control.
                if (null != m_Instrument)
                {
                    m_Instrument.OccupiedStateChanged -= OnOccupiedStateChanged;
                    m_Instrument.OnEvent -= OnInstrumentEvent;
                }
                // Null is accepted; the timer tick then skips reading OccupiedState.
                m_Instrument = value;
                if (null != m_Instrument)
                {
                    m_Instrument.OccupiedStateChanged += OnOccupiedStateChanged;
                    m_Instrument.OnEvent += OnInstrumentEvent;

                    // Both module monitors share this same instance, so a later swap must go
                    // through this setter to keep all three in step.
                    this.statusMonitorCE.Instrument= m_Instrument;
                    this.statusMonitorDAD.Instrument= m_Instrument;

                    // set the CE
                     this.statusMonitorCE.SetModuleToMonitor(m_Instrument.CEModule,
                        string.Format(Resources.IntroductionWithColon, Resources.Module_CEshort));
                     this.statusMonitorDAD.SetModuleToMonitor(m_Instrument.DetectorModule,
                        string.Format(Resources.IntroductionWithColon, Resources.Module_DAD));
                }
               
            }
        }

        /// <summary>
        /// AllowReleaseInstrument
        /// </summary>
        public bool AllowReleaseInstrument
        {
            get { return m_AllowReleaseInstrument; }
            set
            {
                m_AllowReleaseInstrument = value;
                // Resetting the shown state to Free and replaying OccupiedByThis makes the
                // comparison in OnOccupiedStateChanged differ, so the tooltip is rebuilt with or
                // without the click-to-free wording; other states need no refresh because their
                // tooltip ignores this flag.
                if (OccupyState.OccupiedByThis == m_OccupiedStateDisplayed)
                {
                    m_OccupiedStateDisplayed = OccupyState.Free;
                    OnOccupiedStateChanged(this, OccupyState.OccupiedByThis, false);
                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to tidy up the designer and allow the class to be unit
        /// tested independently.
        /// </summary>
        public StatusMonitor()
        {
            InitializeComponent();
            pctOccupyStatus.Image = Resources.Occupied;

            // Set initial image state
            OnOccupiedStateChanged(this, OccupyState.Free, false);

            // Initialise the control to display not acquiring
            MonitorProgress(false);

            // Polling every 1000 ms; because OnOccupiedStateChanged ignores an unchanged state,
            // ticks with no change leave the display untouched.
            m_Timer.Interval = 1000;
            m_Timer.Tick += m_Timer_Tick;
            m_Timer.Start();

            // Stop Processing
            statusMonitorProcessing.AbortProcessing += statusMonitorProcessing_AbortProcessing;
        }

        #endregion
        #region Public Functions

        /// <summary>
        /// Hides the action monitor while nothing is running, and lets it start or stop its own
        /// progress display.
        /// </summary>
        public void MonitorProgress(bool progressing)
        {
            statusMonitorProcessing.Visible = progressing;
            statusMonitorProcessing.MonitorProgress(progressing);
        }

        /// <summary>
        /// Progress bar update will be forwarded from IrpSytstem to controls.
        /// </summary>
        public void UpdateProgress(ProgressInfo progInfo)
        {
            statusMonitorProcessing.UpdateProgress(progInfo);
        }

        /// <summary>
        /// Use the extended ApplicationColors class to set control colors programmatically.
        /// </summary>
        public void SetColors()
        {
            // When the flag is off, the colours from the designer and resources stay in place.
            if (IRPSystemUI.SetColorsProgrammatically)
            {
                BackColor = ApplicationColors.ControlBackground;

                tableLayoutPanelMain.BackColor = ApplicationColors.ControlBackground;

                this.statusMonitorProcessing.SetColors();
                this.statusMonitorDAD.SetColors();
                this.statusMonitorCE.SetColors();
            }
        }

        /// <summary>
        /// Compares against m_OccupiedStateDisplayed, not the instrument, so it is cheap to call
        /// repeatedly. Example: Free hides the picture and shrinks column 0 to 0; OccupiedByOther
        /// shows it at 20 wide with the occupied-by-other tooltip.
        /// </summary>
        private void OnOccupiedStateChanged(object sender, OccupyState occupiedState, bool setOccupy)
        {
            if (occupiedState != m_OccupiedStateDisplayed)
            {
                if (OccupyState.Free == occupiedState)
                {
                    pctOccupyStatus.Visible = false;

                    // hide the picture box column
                    this.tableLayoutPanelMain.ColumnStyles[0].Width = 0.0f;

                    m_ToolTip.SetToolTip(pctOccupyStatus, "");
                }
                else
                {
                    pctOccupyStatus.Visible = true;
                    // Restores the 20-pixel width the designer gives column 0, undoing the
                    // collapse done for Free.
                    this.tableLayoutPanelMain.ColumnStyles[0].Width = 20.0f;

                    switch (occupiedState)
                    {
                        case OccupyState.OccupiedByOther:
                            m_ToolTip.SetToolTip(pctOccupyStatus, Resources.InstrumentOccupiedByOther);
                            break;
                        case OccupyState.OccupiedByThis:
                            // The click-to-free wording is shown only when clicking the picture
                            // will in fact release the instrument.
                            if (m_AllowReleaseInstrument)
                            {
                                m_ToolTip.SetToolTip(pctOccupyStatus,
                                    string.Format(Resources.InstrumentOccupiedByThisClickToFree,
                                    System.Windows.Forms.Application.ProductName));
                            }
                            else
                            {
                                m_ToolTip.SetToolTip(pctOccupyStatus,
                                    string.Format(Resources.InstrumentOccupiedByThis, System.Windows.Forms.Application.ProductName));
                            }
                            break;
                    }
                }
                // Recorded only after the display is updated, so the next call with the same state
                // does nothing.
                m_OccupiedStateDisplayed = occupiedState;
            }
        }



        #endregion

        #region Private Functions

        private void OnInstrumentEvent(object sender, ComponentDataEventArgs e)
        {
        }
        void m_Timer_Tick(object sender, System.EventArgs e)
        {
            // A null instrument leaves the last shown state on screen.
            if (null != m_Instrument)
                OnOccupiedStateChanged(this, m_Instrument.OccupiedState, false);
        }

        void statusMonitorProcessing_AbortProcessing(object sender, bool running, bool displayProgress)
        {
            // Does nothing when no handler is subscribed to AbortProcessing.
            if (null != m_AbortProcessing) m_AbortProcessing(sender, running, displayProgress);
        }

        private void pctOccupyStatus_Click(object sender, System.EventArgs e)
        {
            if (m_Instrument != null)
            {
                // Without permission the click is ignored; after a release, the next timer tick
                // reads the new state and updates the picture.
                if (m_AllowReleaseInstrument)
                {
                    m_Instrument.ReleaseOccupiedState(false);
                }
            }
        }
        #endregion

        #region ILdtVisualStyle
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }
        #endregion
    }
}
