/*
 * A modal dialog in which the user picks a vial number (1 to 48, default 48) and a flush-cycle
 * count (1 to 30, default 8), with OK enabled only while both inputs are held valid. The host
 * plugs in the vial check and the runtime estimate through the RequestVialValidation and
 * RequestRunTime events. Without a handler, every vial counts as valid and the runtime label stays
 * hidden. Typing into or dropping onto either spinner disables OK and starts a one-second timer.
 * When the timer ticks, the typed text is committed and the matching validity flag is rebuilt. The
 * two flags m_ValidVial and m_ValidFlushCycles are shared by all handlers and together decide
 * btnOK.Enabled.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.CE.Common.Dialogs
{
    public class SelectFlushVial : Form, ILdtVisualStyleSupport
    {
        #region Members
        /// <summary>
        /// Shows the same "unknown vial" text as the error icon on the vial spinner; cleared with
        /// an empty string when the vial is valid.
        /// </summary>
        ToolTip m_ToolTip = new ToolTip();
        /// <summary>
        /// The spinner that most recently got a key or drop; set by RequestValidation and read by
        /// the timer tick, null until the first such edit.
        /// </summary>
        NumericUpDown m_EditControl;
        /// <summary>
        /// Defers validation of typed text; it stops itself at the end of its first tick, so it
        /// fires once per Start.
        /// </summary>
        Timer m_Timer = new Timer();
        /// <summary>
        /// Both flags start true so OK is enabled when the dialog opens with the designer defaults.
        /// </summary>
        bool m_ValidVial = true;
        bool m_ValidFlushCycles = true;
        #endregion Members

        #region Constructor
        public SelectFlushVial()
        {
            // Must run first because it creates every control the following lines hook into.
            InitializeComponent();
            SetColors();
            // Stays hidden until UpdateRuntime finds a RequestRunTime handler.
            lblRuntime.Visible = false;
            m_Timer.Interval = 1000;
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            // KeyUp and DragDrop only change the spinner's text, so they route to
            // RequestValidation instead of validating at once.
            numFlushCycles.DragDrop += new DragEventHandler(num_DragDrop);
            numFlushCycles.KeyUp += new KeyEventHandler(num_Key);
            numFlushCycles.ValueChanged += new EventHandler(numFlushCycles_ValueChanged);
            numVialNumber.DragDrop += new DragEventHandler(num_DragDrop);
            numVialNumber.KeyUp += new KeyEventHandler(num_Key);
            numVialNumber.ValueChanged += new EventHandler(numVialNumber_ValueChanged);
        }
        #endregion Constructor

        #region Events
        /// <summary>
        /// Delegate to calculate run time based on flush cycle
        /// </summary>
        /// <param name="numberOfFlushCycles">Number of flush cycles to run</param>
        /// <returns>Runtime based on flush cycle</returns>
        public delegate int CalculateTotalRuntimeInSeconds(int numberOfFlushCycles);
        /// <summary>
        /// Event to calculate run time based on flush cycle
        /// </summary>
        public event CalculateTotalRuntimeInSeconds RequestRunTime;

        /// <summary>
        /// Delegate to check whether vial is valid
        /// </summary>
        /// <param name="vialNumber">Vial to check</param>
        /// <returns>Whether vial is valid</returns>
        public delegate bool IsVialValid(int vialNumber);
        /// <summary>
        /// Event to check where we have a valid vial to work with
        /// </summary>
        public event IsVialValid RequestVialValidation;
        #endregion Events

        #region UI
        /// <summary>
        /// Get or Set the user supplied instructions text
        /// </summary>
        public string UserInstructions
        {
            get
            {
                return lblUserInstructions.Text;
            }
            set
            {
                lblUserInstructions.Text = value;
            }
        }

        /// <summary>
        /// Get or Set the vial number
        /// </summary>
        public int VialNumber
        {
            get
            {
                return (int)numVialNumber.Value;
            }
            set
            {
                numVialNumber.Value = value;
            }
        }

        /// <summary>
        /// Get or Set the number of flush cycles to run
        /// </summary>
        public int FlushCycles
        {
            get
            {
                return (int)numFlushCycles.Value;
            }
            set
            {
                numFlushCycles.Value = value;
            }
        }
        #endregion UI

        #region Time logic
        private void m_Timer_Tick(object sender, EventArgs e)
        {
            if (null != m_EditControl)
            {
                if (!String.IsNullOrEmpty(m_EditControl.Text))
                {
                    // Trigger update
                    m_EditControl.Value = m_EditControl.Value;
                    // The vial check is called directly so it runs even when the committed value
                    // equals the old one and no ValueChanged is raised.
                    if (m_EditControl == numVialNumber)
                    {
                        numVialNumber_ValueChanged(sender, e);
                    }
                    else
                    {
                        // Flush cycles have no host check, so any committed count is accepted and
                        // OK follows the vial flag alone.
                        btnOK.Enabled = m_ValidVial;
                        m_ValidFlushCycles = true;
                    }
                }
            }
            // Stopping here makes each key or drop produce a single deferred check.
            m_Timer.Stop();
        }

        private void num_Key(object sender, KeyEventArgs e)
        {
            RequestValidation(sender);
        }

        private void num_DragDrop(object sender, DragEventArgs e)
        {
            RequestValidation(sender);
        }

        /// <summary>
        /// OK is disabled and the edited spinner's flag cleared at once, so a half-typed value
        /// cannot be confirmed before the timer tick.
        /// </summary>
        private void RequestValidation(object sender)
        {
            m_EditControl = sender as NumericUpDown;
            m_Timer.Start();
            btnOK.Enabled = false;
            if (m_EditControl == numVialNumber)
            {
                m_ValidVial = false;
            }
            else
            {
                m_ValidFlushCycles = false;
            }
        }

        private void numFlushCycles_ValueChanged(object sender, EventArgs e)
        {
            // Puts the current value back as text when the field was left empty, so the display
            // never stays blank.
            if (String.IsNullOrEmpty(numFlushCycles.Text))
            {
                numFlushCycles.Text = numFlushCycles.Value.ToString();
            }
            // Same rule as the timer tick: a flush count inside the spinner's range is always
            // valid, so only the vial flag can keep OK disabled.
            btnOK.Enabled = m_ValidVial;
            m_ValidFlushCycles = true;
            UpdateRuntime();
        }
        #endregion Time Logic

        #region User Verification
        /// <summary>
        /// Check the runtime based on flush cycle.
        /// </summary>
        public void UpdateRuntime()
        {
            // The estimate comes from the host; for example, a handler returning 450 seconds gives
            // 7.5 minutes, formatted with the current culture.
            if ((null != RequestRunTime))
            {
                lblRuntime.Visible = true;

                // calculate the runtime in seconds
                int timeInSeconds = RequestRunTime((int)numFlushCycles.Value);

                // Calculate runtime in minutes
                float timeInMinutes = timeInSeconds / 60f;

                // Set the label text to new value
                lblRuntime.Text = String.Format(System.Globalization.NumberFormatInfo.CurrentInfo,Resources.EstimatedTotalRunTimeMinutes, timeInMinutes);
            }
            else
            {
                lblRuntime.Visible = false;
            }
        }

        /// <summary>
        /// Set tool tip and vial validation
        /// </summary>
        /// <param name="isValid">Whether the selected vial is valid</param>
        public void SetVialValid(bool isValid)
        {
            // Public so the host can push a check result; OK is re-enabled only when the
            // flush-cycle flag is also set.
            if (isValid)
            {
                m_ErrorIndicator.SetError(numVialNumber, String.Empty);
                m_ToolTip.SetToolTip(numVialNumber, String.Empty);
                m_ValidVial = true;
            }
            else
            {
                // The error text includes the vial number just rejected, so it must be rebuilt on
                // each invalid result.
                m_ErrorIndicator.SetError(numVialNumber, String.Format(Resources.Vial_Unknown, ((int)numVialNumber.Value)));
                m_ToolTip.SetToolTip(numVialNumber, String.Format(Resources.Vial_Unknown, ((int)numVialNumber.Value)));
                m_ValidVial = false;
            }
            btnOK.Enabled = (m_ValidVial && m_ValidFlushCycles);
        }

        private void numVialNumber_ValueChanged(object sender, EventArgs e)
        {
            // With no handler, every vial in the spinner's 1 to 48 range is accepted.
            if (null != RequestVialValidation)
            {
                SetVialValid(RequestVialValidation((int)numVialNumber.Value));
            }
            else
            {
                SetVialValid(true);
            }
        }
        #endregion User Verification

        #region Teardown

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on the disposing path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer is stopped and its Tick unhooked on both paths; the tooltip and timer
            // objects are disposed only when disposing is true.
            m_Timer.Stop();
            m_Timer.Tick -= new EventHandler(m_Timer_Tick);
            if (disposing)
            {
                m_ToolTip.Dispose();
                m_Timer.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Teardown
 
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectFlushVial));
            this.lblUserInstructions = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.numVialNumber = new System.Windows.Forms.NumericUpDown();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblSelectedVial = new System.Windows.Forms.Label();
            this.numFlushCycles = new System.Windows.Forms.NumericUpDown();
            this.lblFlushCycles = new System.Windows.Forms.Label();
            this.lblRuntime = new System.Windows.Forms.Label();
            this.m_ErrorIndicator = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numVialNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFlushCycles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorIndicator)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUserInstructions
            // 
            resources.ApplyResources(this.lblUserInstructions, "lblUserInstructions");
            this.lblUserInstructions.Name = "lblUserInstructions";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // numVialNumber
            // 
            resources.ApplyResources(this.numVialNumber, "numVialNumber");
            this.numVialNumber.Maximum = new decimal(new int[] {
            48,
            0,
            0,
            0});
            this.numVialNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numVialNumber.Name = "numVialNumber";
            this.numVialNumber.Value = new decimal(new int[] {
            48,
            0,
            0,
            0});
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblSelectedVial
            // 
            resources.ApplyResources(this.lblSelectedVial, "lblSelectedVial");
            this.lblSelectedVial.Name = "lblSelectedVial";
            // 
            // numFlushCycles
            // 
            resources.ApplyResources(this.numFlushCycles, "numFlushCycles");
            this.numFlushCycles.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numFlushCycles.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numFlushCycles.Name = "numFlushCycles";
            this.numFlushCycles.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            // 
            // lblFlushCycles
            // 
            resources.ApplyResources(this.lblFlushCycles, "lblFlushCycles");
            this.lblFlushCycles.Name = "lblFlushCycles";
            // 
            // lblRuntime
            // 
            resources.ApplyResources(this.lblRuntime, "lblRuntime");
            this.lblRuntime.Name = "lblRuntime";
            // 
            // m_ErrorIndicator
            // 
            this.m_ErrorIndicator.ContainerControl = this;
            // 
            // SelectFlushVial
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblRuntime);
            this.Controls.Add(this.lblFlushCycles);
            this.Controls.Add(this.numFlushCycles);
            this.Controls.Add(this.lblUserInstructions);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.numVialNumber);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblSelectedVial);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectFlushVial";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.numVialNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numFlushCycles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorIndicator)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region UI members
        private System.Windows.Forms.Label lblUserInstructions;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.NumericUpDown numVialNumber;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblSelectedVial;
        private System.Windows.Forms.NumericUpDown numFlushCycles;
        private System.Windows.Forms.Label lblFlushCycles;
        private System.Windows.Forms.Label lblRuntime;
        /// <summary>
        /// Created with the components container, so the container's disposal also releases it.
        /// </summary>
        private System.Windows.Forms.ErrorProvider m_ErrorIndicator;
        #endregion UI members


        #region ILdtVisualStyleSupport Members
        /// <summary>
        /// Applying a style is handed entirely to the given style object.
        /// </summary>
        public void ApplyVisualStyle(Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }
        #endregion

        public void SetColors()
        {
            // Colors are only overridden when the global flag asks for it; called from the
            // constructor after InitializeComponent because the buttons must already exist.
            if (IRPSystemUI.SetColorsProgrammatically)
            {
                this.BackColor = ApplicationColors.ControlBackground;
                ApplicationColors.SetButtonStyle(btnCancel);
                ApplicationColors.SetButtonStyle(btnOK);
            }
        }
    }     
}
