/*
 * A WinForms user control that collects voltage, current, power and duration settings, packs them
 * into an ApplyHighVoltage action and runs it through a fresh ActionProcessing instance, while
 * showing measured values that the host pushes in through the SetActual methods. Run-state
 * notifications come back through processing_ActionRunning, which toggles the Apply button,
 * forwards the notification to the host and drops the processing reference when the run ends.
 * Typing in or dropping onto a numeric input disables Apply and starts a two-second timer whose
 * tick commits the edited value and stops the timer. A non-null m_Processing is the shared signal
 * that a run is in progress; it blocks re-enabling Apply and lets Abort reach the run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Actions;
using System.Threading;
using Agilent.LabDeviceToolkit.CE.Common;
using Agilent.LabDeviceToolkit.CE.Common.Controls;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;

namespace Agilent.LabDeviceToolkit.CE.Common.Controls
{
    /// <summary>
    /// This provides functionality used to apply high voltage.
    /// The CE instrument needs to be in a valid state to run this function.
    /// </summary>
    public class HighVoltageControl : System.Windows.Forms.UserControl  
    {
        /// <summary>
        /// Both events are only relayed from the current ActionProcessing, and only when the host
        /// has subscribed.
        /// </summary>
        public event OnActionRunning ActionRunning;
        public event ReportProgressEventHandler ProgressEvent;
        /// <summary>
        /// Handed to each new ActionProcessing on Apply; stays null until the host sets Instrument.
        /// </summary>
        private InstrumentInfo m_Instrument = null;
        private ToolTip m_ToolTip = new ToolTip();
        /// <summary>
        /// Set in btnApply_Click and cleared when the run reports it has stopped, so non-null means
        /// a run is active.
        /// </summary>
        private ActionProcessing m_Processing = null;
        private System.Windows.Forms.Timer m_TimerValidation = new System.Windows.Forms.Timer();
        /// <summary>
        /// The numeric input most recently typed in or dropped on; null if the sender was not a
        /// NumericUpDown.
        /// </summary>
        private NumericUpDown m_EditControl;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox grpHighPower;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.NumericUpDown numVoltage;
        private System.Windows.Forms.NumericUpDown numCurrent;
        private System.Windows.Forms.NumericUpDown numPower;
        private System.Windows.Forms.Label label_Leak_Value;
        private System.Windows.Forms.Label label_Voltage_Value;
        private System.Windows.Forms.Label label_Current_Value;
        private System.Windows.Forms.Label label_Power_Value;
        private System.Windows.Forms.Label label_LeakCurrent;
        private System.Windows.Forms.Label label_Voltage;
        private System.Windows.Forms.Label label_Current;
        private System.Windows.Forms.Label label_Power;
        private System.Windows.Forms.NumericUpDown numTime;
        private System.Windows.Forms.Label lblTimeUnit;
        private System.Windows.Forms.Label lblForTime;

        public InstrumentInfo Instrument
        {
            get { return m_Instrument; }
            set { m_Instrument = value; }
        }

        public HighVoltageControl()
        {
            InitializeComponent();
            // Cleared so that no reading shows until the host reports a measured value.
            label_Current_Value.Text
                = label_Leak_Value.Text
                = label_Power_Value.Text
                = label_Voltage_Value.Text = string.Empty;
            m_ToolTip.SetToolTip(btnApply, Resources.Action_HighVoltage_Desc);
            m_TimerValidation.Interval = 2000;
            m_TimerValidation.Tick += new EventHandler(m_TimerValidation_Tick);
            // All four inputs share the same three handlers, so every rule in them applies equally
            // to time, voltage, power and current.
            numTime.DragDrop += new DragEventHandler(num_DragDrop);
            numTime.KeyUp += new KeyEventHandler(num_Key);
            numTime.ValueChanged += new EventHandler(num_ValueChanged);
            numVoltage.DragDrop += new DragEventHandler(num_DragDrop);
            numVoltage.KeyUp += new KeyEventHandler(num_Key);
            numVoltage.ValueChanged += new EventHandler(num_ValueChanged);
            numPower.DragDrop += new DragEventHandler(num_DragDrop);
            numPower.KeyUp += new KeyEventHandler(num_Key);
            numPower.ValueChanged += new EventHandler(num_ValueChanged);
            numCurrent.DragDrop += new DragEventHandler(num_DragDrop);
            numCurrent.KeyUp += new KeyEventHandler(num_Key);
            numCurrent.ValueChanged += new EventHandler(num_ValueChanged);
        }

        /// <summary>
        /// The Apply button can also be switched later by processing_ActionRunning,
        /// num_ValueChanged and the validation timer, none of which read this setting.
        /// </summary>
        public void EnableActions(bool enabled)
        {
            numCurrent.Enabled = enabled;
            numPower.Enabled = enabled;
            numVoltage.Enabled = enabled;
            numTime.Enabled = enabled;
            btnApply.Enabled = enabled;
        }

        public void SetActualVoltage(double voltage)
        {
            // Uses the current culture with one decimal place, so 12.345 shows as "12.3" in en-US,
            // followed by the kilovolt unit text.
            label_Voltage_Value.Text = String.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, "{0:N1} {1}", voltage, Resources.Unit_KiloVolts);
        }

        public void SetActualCurrent(double current)
        {
            label_Current_Value.Text = String.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, "{0:N1} {1}", current, Resources.Unit_MicroAmpere);
        }

        public void SetActualPower(double power)
        {
            label_Power_Value.Text = String.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, "{0:N1} {1}", power, Resources.Unit_Watts);
        }

        public void SetActualLeakCurrent(double leakCurrent)
        {
            // Leak current keeps two decimal places, so 0.1234 shows as "0.12" in en-US.
            label_Leak_Value.Text = String.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, "{0:N2} {1}", leakCurrent, Resources.Unit_MicroAmpere);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // The decimal inputs are narrowed to float; numTime has no decimal places, so the int
            // cast gives whole seconds from 1 to 10000.
            ApplyHighVoltage apply = new ApplyHighVoltage();
            apply.Current = (float)numCurrent.Value;
            apply.Voltage = (float)numVoltage.Value;
            apply.Power = (float)numPower.Value;
            apply.TimeSeconds = (int)numTime.Value;

            // Handlers are attached before Run so that notifications raised during Run reach this
            // control.
            m_Processing = new ActionProcessing();
            m_Processing.ActionRunning += new OnActionRunning(processing_ActionRunning);
            m_Processing.ProgressEvent += new ReportProgressEventHandler(processing_ProgressEvent);
            m_Processing.Instrument = m_Instrument;
            // FindForm returns null when the control is not placed on a form.
            m_Processing.HostingApplication = FindForm();
            m_Processing.Run(apply);
        }

        private void processing_ProgressEvent(object sender, ProgressInfo info)
        {
            if (null != ProgressEvent)
                this.ProgressEvent(sender, info);
        }

        private void processing_ActionRunning(object sender, bool running, bool displayProgress)
        {
            // Whilst the action is running, disable this App Control.
            btnApply.Enabled = !running;
            // Let the application know the event is running and if it should show the progress control.
            if (null != ActionRunning)
                this.ActionRunning(sender, running, displayProgress);
            // When the run ends, the handlers are detached; removing with a new delegate works
            // because delegates compare by target and method. Nulling m_Processing lets the
            // validation checks enable Apply again and makes Abort a no-op.
            if (false == running)
            {
                m_Processing.ActionRunning -= new OnActionRunning(processing_ActionRunning);
                m_Processing.ProgressEvent -= new ReportProgressEventHandler(processing_ProgressEvent);
                m_Processing = null;
            }
        }

        public void Abort()
        {
            if (null != m_Processing)
                m_Processing.Abort();
        }

        /// <summary>
        /// Check if the changed numeric up down is a valid number. Ignore junk entered by the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void num_ValueChanged(object sender, EventArgs e)
        {
            // The cast assumes a NumericUpDown sender, which holds because only the four inputs
            // are wired to this handler.
            NumericUpDown numUpDown = (NumericUpDown)sender;

            // Empty text is refilled from the last committed Value, so the box never stays blank.
            if (string.IsNullOrEmpty(numUpDown.Text))
            {
                numUpDown.Text = numUpDown.Value.ToString();
            }

            // Re-enables Apply only when every input has text and no run is in progress, so the
            // state set by processing_ActionRunning is kept during a run.
            if (!string.IsNullOrEmpty(numTime.Text)
                 && !string.IsNullOrEmpty(numCurrent.Text)
                 && !string.IsNullOrEmpty(numPower.Text)
                 && !string.IsNullOrEmpty(numVoltage.Text)
                 && null == m_Processing)
            {
                this.btnApply.Enabled = true;
            }
        }

        /// <summary>
        /// Runs once per validation request, since it stops the timer on its way out.
        /// </summary>
        private void m_TimerValidation_Tick(object sender, EventArgs e)
        {
            if (null != m_EditControl)
            {
                // Reading Value makes the NumericUpDown parse the typed text and clamp it to its
                // Minimum and Maximum, and writing it back refreshes the display; typing 45 into
                // numVoltage ends up as 30.
                if (!String.IsNullOrEmpty(m_EditControl.Text))
                    m_EditControl.Value = m_EditControl.Value;

                // The same rule as in num_ValueChanged: every input must have text and no run may
                // be active.
                if (!string.IsNullOrEmpty(numTime.Text)
                    && !string.IsNullOrEmpty(numCurrent.Text)
                    && !string.IsNullOrEmpty(numPower.Text)
                    && !string.IsNullOrEmpty(numVoltage.Text)
                    && null == m_Processing)
                {
                    this.btnApply.Enabled = true;
                }
            }
            m_TimerValidation.Stop();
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
        /// Start validation process, this will update the controls values if they are valid
        /// </summary>
        /// <param name="sender"></param>
        private void RequestValidation(object sender)
        {
            m_EditControl = sender as NumericUpDown;
            m_TimerValidation.Start();
            // This also removes the Apply button's description set in the constructor.
            m_ToolTip.RemoveAll();
            // Apply stays off until the timer tick or a value change re-checks the inputs.
            this.btnApply.Enabled = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The timer and tooltip come from field initializers rather than from components, so
            // they are disposed explicitly here.
            if (disposing)
            {
                m_TimerValidation.Stop();
                m_TimerValidation.Dispose();
                m_ToolTip.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the input ranges: time 1 to 10000 s (default 10), voltage -30 to 30 (default 30),
        /// current -300 to 300 (default 300) and power 0 to 6 (default 6), with the last three
        /// stepping by 0.1; the flag value 65536 gives one decimal place, and the sign-bit flag
        /// makes a minimum negative.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HighVoltageControl));
            this.grpHighPower = new System.Windows.Forms.GroupBox();
            this.numTime = new System.Windows.Forms.NumericUpDown();
            this.lblTimeUnit = new System.Windows.Forms.Label();
            this.lblForTime = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.numVoltage = new System.Windows.Forms.NumericUpDown();
            this.numCurrent = new System.Windows.Forms.NumericUpDown();
            this.numPower = new System.Windows.Forms.NumericUpDown();
            this.label_Leak_Value = new System.Windows.Forms.Label();
            this.label_Voltage_Value = new System.Windows.Forms.Label();
            this.label_Current_Value = new System.Windows.Forms.Label();
            this.label_Power_Value = new System.Windows.Forms.Label();
            this.label_LeakCurrent = new System.Windows.Forms.Label();
            this.label_Voltage = new System.Windows.Forms.Label();
            this.label_Current = new System.Windows.Forms.Label();
            this.label_Power = new System.Windows.Forms.Label();
            this.grpHighPower.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVoltage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPower)).BeginInit();
            this.SuspendLayout();
            // 
            // grpHighPower
            // 
            this.grpHighPower.BackColor = System.Drawing.Color.Transparent;
            this.grpHighPower.Controls.Add(this.numTime);
            this.grpHighPower.Controls.Add(this.lblTimeUnit);
            this.grpHighPower.Controls.Add(this.lblForTime);
            this.grpHighPower.Controls.Add(this.btnApply);
            this.grpHighPower.Controls.Add(this.numVoltage);
            this.grpHighPower.Controls.Add(this.numCurrent);
            this.grpHighPower.Controls.Add(this.numPower);
            this.grpHighPower.Controls.Add(this.label_Leak_Value);
            this.grpHighPower.Controls.Add(this.label_Voltage_Value);
            this.grpHighPower.Controls.Add(this.label_Current_Value);
            this.grpHighPower.Controls.Add(this.label_Power_Value);
            this.grpHighPower.Controls.Add(this.label_LeakCurrent);
            this.grpHighPower.Controls.Add(this.label_Voltage);
            this.grpHighPower.Controls.Add(this.label_Current);
            this.grpHighPower.Controls.Add(this.label_Power);
            resources.ApplyResources(this.grpHighPower, "grpHighPower");
            this.grpHighPower.Name = "grpHighPower";
            this.grpHighPower.TabStop = false;
            // 
            // numTime
            // 
            resources.ApplyResources(this.numTime, "numTime");
            this.numTime.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.numTime.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numTime.Name = "numTime";
            this.numTime.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // lblTimeUnit
            // 
            resources.ApplyResources(this.lblTimeUnit, "lblTimeUnit");
            this.lblTimeUnit.Name = "lblTimeUnit";
            // 
            // lblForTime
            // 
            resources.ApplyResources(this.lblForTime, "lblForTime");
            this.lblForTime.Name = "lblForTime";
            // 
            // btnApply
            // 
            this.btnApply.BackColor = System.Drawing.Color.LightGray;
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.Tag = "";
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // numVoltage
            // 
            this.numVoltage.DecimalPlaces = 1;
            resources.ApplyResources(this.numVoltage, "numVoltage");
            this.numVoltage.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numVoltage.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
            this.numVoltage.Minimum = new decimal(new int[] { 30, 0, 0, -2147483648 });
            this.numVoltage.Name = "numVoltage";
            this.numVoltage.Value = new decimal(new int[] { 30, 0, 0, 0 });
            // 
            // numCurrent
            // 
            this.numCurrent.DecimalPlaces = 1;
            resources.ApplyResources(this.numCurrent, "numCurrent");
            this.numCurrent.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numCurrent.Maximum = new decimal(new int[] { 300, 0, 0, 0 });
            this.numCurrent.Minimum = new decimal(new int[] { 300, 0, 0, -2147483648 });
            this.numCurrent.Name = "numCurrent";
            this.numCurrent.Value = new decimal(new int[] { 300, 0, 0, 0 });
            // 
            // numPower
            // 
            this.numPower.DecimalPlaces = 1;
            resources.ApplyResources(this.numPower, "numPower");
            this.numPower.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numPower.Maximum = new decimal(new int[] { 6, 0, 0, 0 });
            this.numPower.Name = "numPower";
            this.numPower.Value = new decimal(new int[] { 6, 0, 0, 0 });
            // 
            // label_Leak_Value
            // 
            this.label_Leak_Value.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Leak_Value, "label_Leak_Value");
            this.label_Leak_Value.Name = "label_Leak_Value";
            // 
            // label_Voltage_Value
            // 
            this.label_Voltage_Value.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Voltage_Value, "label_Voltage_Value");
            this.label_Voltage_Value.Name = "label_Voltage_Value";
            // 
            // label_Current_Value
            // 
            this.label_Current_Value.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Current_Value, "label_Current_Value");
            this.label_Current_Value.Name = "label_Current_Value";
            // 
            // label_Power_Value
            // 
            this.label_Power_Value.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Power_Value, "label_Power_Value");
            this.label_Power_Value.Name = "label_Power_Value";
            // 
            // label_LeakCurrent
            // 
            this.label_LeakCurrent.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_LeakCurrent, "label_LeakCurrent");
            this.label_LeakCurrent.Name = "label_LeakCurrent";
            // 
            // label_Voltage
            // 
            this.label_Voltage.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Voltage, "label_Voltage");
            this.label_Voltage.Name = "label_Voltage";
            // 
            // label_Current
            // 
            this.label_Current.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Current, "label_Current");
            this.label_Current.Name = "label_Current";
            // 
            // label_Power
            // 
            this.label_Power.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label_Power, "label_Power");
            this.label_Power.Name = "label_Power";
            // 
            // HighVoltageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.grpHighPower);
            this.Name = "HighVoltageControl";
            this.grpHighPower.ResumeLayout(false);
            this.grpHighPower.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVoltage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPower)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
