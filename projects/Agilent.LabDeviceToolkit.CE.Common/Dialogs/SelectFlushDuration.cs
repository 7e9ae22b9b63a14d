/*
 * Asks for a flush time in seconds (the designer allows 1 to 180, default 20) under an instruction
 * text that callers can set. Typing or dropping into the number box disables OK and restarts a
 * one-second timer. The tick commits the typed text and re-enables OK unless the box was left
 * empty. A committed value change re-enables OK at once and refills an empty box with the current
 * value.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.CE.Common.Dialogs
{
    public partial class SelectFlushDuration : Form, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Debounce timer that fires once per countdown. It is not in the designer's components
        /// container.
        /// </summary>
        private Timer m_Timer = new Timer();

        public SelectFlushDuration()
        {
            InitializeComponent();
            SetColors();

            m_Timer.Interval = 1000;
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            numTimeSeconds.DragDrop += new System.Windows.Forms.DragEventHandler(num_DragDrop);
            numTimeSeconds.KeyUp += new System.Windows.Forms.KeyEventHandler(num_Key);
            numTimeSeconds.ValueChanged += new System.EventHandler(num_ValueChanged);

        }

        #region Properties

        public string UserInstructions
        {
            get
            {
                return lblInstructions.Text;
            }
            set
            {
                lblInstructions.Text = value;
            }
        }

        /// <summary>
        /// Setting a value outside the box's range makes NumericUpDown throw
        /// ArgumentOutOfRangeException; reading casts the decimal to int.
        /// </summary>
        public int FlushTime
        {
            get
            {
                return (int)numTimeSeconds.Value;
            }
            set
            {
                numTimeSeconds.Value = (decimal)value;
            }
        }
        #endregion

        public void SetColors()
        {
            if (IRPSystemUI.SetColorsProgrammatically)
            {
                this.BackColor = ApplicationColors.ControlBackground;

                ApplicationColors.SetButtonStyle(this.btnCancel);
                ApplicationColors.SetButtonStyle(this.btnOK);
            }
        }

        private void m_Timer_Tick(object sender, EventArgs e)
        {
            // Empty text leaves OK disabled, so the dialog can't be accepted with a blank entry.
            if (!string.IsNullOrEmpty(numTimeSeconds.Text))
            {
                // Reading Value commits the typed text into the box before OK is enabled.
                numTimeSeconds.Value = numTimeSeconds.Value;
                btnOK.Enabled = true;
            }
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

        private void num_ValueChanged(object sender, EventArgs e)
        {
            // An emptied box gets the current value written back, so the text and the value agree.
            if (string.IsNullOrEmpty(numTimeSeconds.Text))
            {
                numTimeSeconds.Text = numTimeSeconds.Value.ToString();
            }
            btnOK.Enabled = true;
        }

        /// <summary>
        /// Each key or drop restarts the one-second wait and blocks OK until the tick or a value
        /// change enables it.
        /// </summary>
        private void RequestValidation(object sender)
        {
            m_Timer.Stop();
            m_Timer.Start();
            btnOK.Enabled = false;
        }

        #region ILdtVisualStyleSupport Members

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }

        #endregion

        /// <summary>
        /// The timer is not in the components container, so it is stopped, unhooked and disposed here
        /// separately.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            m_Timer.Stop();
            m_Timer.Tick -= new EventHandler(m_Timer_Tick);
            if (disposing)
            {
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
