/*
 * A user control that shows a progress bar, a percentage label, step text and an abort button
 * while an action runs, and passes abort clicks on to subscribers. MonitorProgress shows or hides
 * these controls, UpdateProgress copies a ProgressInfo into them, and clicking abort relabels the
 * button and raises AbortProcessing. The controls are created by InitializeComponent, so the
 * constructor must run before any other member is used.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Actions;

namespace Agilent.LabDeviceToolkit.CE.Common.Instrument
{
    /// <summary>
    /// This class is responsible for doing the actions and 
    /// updating the progress meter
    /// </summary>
    public partial class StatusMonitorAction : UserControl
    {
        #region Private Delegates
        
        /// <summary>
        /// Stored so we can unregister it.
        /// </summary>
        private OnActionRunning m_abortProcessing;

        #endregion


        #region Events
        /// <summary>
        /// Custom accessors keep subscribers in the private delegate so the click handler can
        /// invoke it directly.
        /// </summary>
        public event OnActionRunning AbortProcessing
        {
            add { m_abortProcessing += value; }
            remove { m_abortProcessing -= value; }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public StatusMonitorAction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All four progress controls are shown or hidden together, and the button text is reset
        /// each time so an earlier aborting label does not stay.
        /// </summary>
        public void MonitorProgress(bool progressing)
        {                                     
            btnAbort.Text = Resources.ButtonAbort;
            
            btnAbort.Visible = progressing;
            lblPercentage.Visible = progressing;
            lblProgressInfo.Visible = progressing;

            ProgressPercent.Visible = progressing;
        }

        public void UpdateProgress(ProgressInfo progInfo)
        {
            // WinForms throws ArgumentOutOfRangeException if this value is outside the bar's
            // Minimum to Maximum range.
            ProgressPercent.Value = progInfo.PercentComplete;
            lblProgressInfo.Text = string.Format(Resources.ProgressStepInfo, progInfo.Action, progInfo.Message);
            lblPercentage.Text = string.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, Resources.Measure_Percent, progInfo.PercentComplete);
        }

        public void SetColors()
        {
            // Colors change only when this flag is set; otherwise the designer colors stay.
            if (IRPSystemUI.SetColorsProgrammatically)
            {
                BackColor = ApplicationColors.ControlBackground;
                tableLayoutPanelMain.BackColor = ApplicationColors.ControlBackground;
                // Setup the Abort button
                ApplicationColors.SetButtonStyle(this.btnAbort);
            }
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            btnAbort.Text = Resources.ButtonAborting;
            // The delegate is null when nothing has subscribed, so it is invoked only if it is
            // set.
            if(null != m_abortProcessing)
            {
                m_abortProcessing(this, false, false);
            }
        }
    }
}
