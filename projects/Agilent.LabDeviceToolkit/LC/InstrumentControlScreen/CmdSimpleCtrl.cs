/*
 * Shows one device setpoint as a label, a numeric entry box and a send button in a single row.
 * Assigning Setpoints picks one comma-separated field from a device string, shows it in the box
 * and records the displayed text as the device value. A user edit shows the button and enables it.
 * Enter or a click then calls PerformSendSetpoint and PerformQuerySetpoint. Leaving the control
 * while the button is still enabled puts the recorded device text back. An empty Instruction makes
 * the control read-only, which hides the button and locks the box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UI.LC;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System.Globalization;
namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// Simple content control for commands with XML. 
    /// </summary>
    public class CmdSimpleCtrl : CmdCtrlBase
    {
        #region Common Functions
        public CmdSimpleCtrl()
        {
            InitializeComponent();
        }

        private void numericTextBox1_TextChanged(object sender, EventArgs e)
        {
            // The button is shown only for a valid number on a writable control. Enabled is what
            // the Leave handler reads as an unsent edit.
            btnSend.Visible = numberBox.IsValidNumber && !_ReadOnly;
            btnSend.Enabled = true;
        }

        private void numericTextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter takes the same path as clicking the button, including the Enabled reset.
            if (e.KeyCode == Keys.Return)
            {
                btnSend.PerformClick();
            }
        }

        private void CmdSimpleCtrl_Leave(object sender, EventArgs e)
        {
            // An enabled button means the text was edited but not sent. The box is reset to the
            // text recorded by the Setpoints setter.
            if (btnSend.Enabled)
            {
                numberBox.Text = _DeviceSetpointsValue;
                btnSend.Enabled = false;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // The button is disabled before sending, so a later Leave does not overwrite the sent
            // text with the old device value.
            btnSend.Enabled = false;
            PerformSendSetpoint();
            PerformQuerySetpoint();
        }

        #endregion
        #region Properties

        #region Instruction and Setpoints
        /// <summary>
        /// Index of the comma-separated field that the Setpoints setter shows when
        /// _QueryReturnValueIndex is -1.
        /// </summary>
        protected int _Position = 0;
        /// <summary>
        /// -1 selects the _Position rules. Any other value selects that field alone, and an index
        /// out of range yields an empty string.
        /// </summary>
        protected int _QueryReturnValueIndex = -1;
        /// <summary>
        /// Box text as last set from the device. Leave restores it.
        /// </summary>
        protected string _DeviceSetpointsValue = "";
        public override string Title
        {
            get
            {
                return label1.Text;
            }
            set
            {
                label1.Text = value;
                _Title = value;
                // Places the box and button after the label's current right edge and resizes the
                // control.
                ArrangeItems();
            }
        }

        public override string Instruction
        {
            get
            {
                return base.Instruction;
            }

            set
            {
                base.Instruction = value;
                // A null or empty instruction makes the control read-only. A non-empty one makes
                // it writable again.
                ReadOnly = string.IsNullOrEmpty(value);
            }
        }
        public string ToolTip
        {
            get { return toolTip1.GetToolTip(label1); }
            set
            {
                // RemoveAll clears every tip on toolTip1. Only the label gets one here.
                toolTip1.RemoveAll();
                toolTip1.SetToolTip(label1, value);
            }
        }
        public string Format
        {
            get { return _Format; }
            set
            {
                _Format = value;
                // Rebuilds the error hint from the ranges already in the box, so setting Format
                // before or after SetBoxConfig both end with a hint in this format.
                numberBox.SetErrorHint(numberBox.Value.Ranges.ToString(numberBox.Culture, _Format));
            }
        }
        public string ButtonText
        {
            get
            {
                return btnSend.Text;
            }

            set
            {
                btnSend.Text = value;
            }
        }
        public int Position
        {
            get { return _Position; }
            set { _Position = value; }
        }
        public int QueryReturnValueIndex
        {
            get { return _QueryReturnValueIndex; }
            set { _QueryReturnValueIndex = value; }
        }

        public override string Setpoints
        {
            // The getter always reports a dot decimal separator. Under a culture whose separator
            // is a comma, "1,5" becomes "1.5".
            get
            {
                //Current Simple Control input value (set by SCPI.SP).
                return numberBox.Value.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            }
            set
            {
                //value: device setpoints
                numberBox.TextChanged -= numericTextBox1_TextChanged;
                // Handlers are detached so filling the box is not taken as a user edit that would
                // arm the button. TextChanged is only attached at the end of this setter, so edits
                // go untracked until Setpoints is first assigned. value is split directly and must
                // not be null.
                numberBox.KeyUp -= numericTextBox1_KeyUp;
                string[] strSetpoints = value.Split(',');
                string strPosition = "";
                //string value is split out by comma. 
                if (-1 == _QueryReturnValueIndex)
                {
                    //SCPI.SP
                    if (-1 < _Position && strSetpoints.Length > _Position)
                    {
                        // Example: value "10,20,30" with _Position 1 gives "20".
                        strPosition = strSetpoints[_Position];
                    }
                    else if (1 == strSetpoints.Length)
                    {
                        // A single field is used whole, whatever _Position is.
                        strPosition = value;
                    }
                    else if (0 != strSetpoints.Length)
                    {
                        // Example: "10,20" with _Position 5 gives "10". Any negative _Position
                        // also gives the first field.
                        strPosition = strSetpoints[0];
                    }
                }
                else
                {
                    //SCPI.Query, Execute only the return value index query command one time.
                    if (-1 < _QueryReturnValueIndex && strSetpoints.Length > _QueryReturnValueIndex)
                    {
                        // Example: index 2 on "a,b,c" gives "c". An index out of range leaves ""
                        // for SetValue.
                        strPosition = strSetpoints[_QueryReturnValueIndex];
                    }

                }
                // Trim strips spaces around a field, as in "10, 20".
                numberBox.SetValue(strPosition.Trim(), _Format);
                
                btnSend.Visible = numberBox.IsValidNumber && !_ReadOnly;
                // The box now matches the device, so the button is disarmed and Leave will not
                // revert it.
                btnSend.Enabled = false;
                // The text is recorded after SetValue has formatted it, so Leave restores exactly
                // what was shown.
                _DeviceSetpointsValue = numberBox.Text;

                numberBox.TextChanged += new System.EventHandler(numericTextBox1_TextChanged);
                numberBox.KeyUp += new System.Windows.Forms.KeyEventHandler(numericTextBox1_KeyUp);
            }
        }
        protected bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                // Acting only on a change makes repeated assignment do nothing.
                if (_ReadOnly != value)
                {
                    _ReadOnly = value;
                    btnSend.Visible = numberBox.IsValidNumber && !_ReadOnly;
                    numberBox.ReadOnly = _ReadOnly;
                }
            }
        }

        private bool _ReadOnly = false;
        #endregion

        #endregion
        #region Functions and Method

        #region Range
        /// <summary>
        /// Replaces the box's text replacements and ranges. A null or empty replacement list just
        /// leaves them cleared. ranges is dereferenced and must not be null.
        /// </summary>
        public void SetBoxConfig(NumericValue.RangeList ranges,TextReplacementList replacements)
        {
            numberBox.TextOrNumberReplacements.Clear();
            if (replacements != null && replacements.Count > 0)
            {
                numberBox.TextOrNumberReplacements.AddRange(replacements);
            }
            // The current culture replaces the designer's en-US, matching the separator swap in
            // the Setpoints getter.
            numberBox.Culture = CultureInfo.CurrentCulture;
            numberBox.Value.Ranges.Clear();
            numberBox.Value.Ranges.AddRange(ranges);
            numberBox.SetErrorHint(ranges.ToString(numberBox.Culture, _Format));
        }
        #endregion

        #region Resize
        /// <summary>
        /// Get preferred size for DeviceCommand Code Section.
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            System.Drawing.Size preferredSize = base.GetPreferredSize(proposedSize);
            // The preferred width ends 3 pixels past the button's right edge. The height comes
            // from the base class.
            return new System.Drawing.Size(btnSend.Left + btnSend.Width + 3, preferredSize.Height);
        }

        private void ArrangeItems()
        {
            // Packs the label, box and button left to right with 2-pixel gaps, then fits the
            // control's width to the button.
            numberBox.Left = label1.Right + 2;
            btnSend.Left = numberBox.Right + 2;
            this.Width = btnSend.Right + 2;
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Guards against a resize that arrives before btnSend exists. The button is
            // right-aligned and the box is placed 2 pixels to its left, while the label stays
            // where it is.
            if (null != btnSend)
            {
                btnSend.Left = this.Width - btnSend.Width;
                numberBox.Left = btnSend.Left - (numberBox.Width + 2);
            }
        }
        #endregion
        #endregion
        #region Internal
        protected override bool IsFocused(Control parentControl)
        {
            // A read-only control never reports focus. The method otherwise searches all child
            // controls recursively for a focused one.
            if (_ReadOnly || parentControl == null)
            {
                //if input is unvalid, it is locked.
                return false;
            }
            else
            {
                foreach (Control ctrl in parentControl.Controls)
                {
                    if (ctrl.Focused || IsFocused(ctrl))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Protected so derived controls can reach the box and button.
        /// </summary>
        protected NumberBox numberBox;
        protected Agilent.LabDeviceToolkit.UI.LC.TippedButton btnSend;
        private System.Windows.Forms.ToolTip toolTip1;
        private Label label1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns toolTip1 and btnSend.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdSimpleCtrl));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.btnSend = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.numberBox = new NumberBox();
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 0;
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 0;
            this.toolTip1.ReshowDelay = 0;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.FlatAppearance.BorderSize = 0;
            this.btnSend.Name = "btnSend";
            this.btnSend.TipTextEnabled = null;
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // numberBox
            // 
            resources.ApplyResources(this.numberBox, "numberBox");
            this.numberBox.BackColor = System.Drawing.SystemColors.Window;
            this.numberBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.numberBox.ErrorCaptureFocus = false;
            this.numberBox.ErrorColor = System.Drawing.Color.Transparent;
            this.numberBox.ErrorIconPosition = NumberBox.ErrorIconPositionEnum.InsideRight;
            this.numberBox.InitalDeviceValues = "";
            this.numberBox.InputControlType = typeof(Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox);
            this.numberBox.Name = "numberBox";
            this.numberBox.Number = double.NaN;
            this.numberBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.numberBox.Parameters = null;
            this.numberBox.ReadOnly = false;
            this.numberBox.ReadOnlyColor = System.Drawing.SystemColors.Control;
            this.numberBox.TextReplacementKeptWhileFocused = true;
            this.numberBox.ValidateOnTextChange = true;
            this.numberBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numericTextBox1_KeyUp);

            // 
            // CmdSimpleCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numberBox);
            this.MinimumSize = new System.Drawing.Size(175, 20);
            this.Name = "CmdSimpleCtrl";
            this.Leave += new System.EventHandler(this.CmdSimpleCtrl_Leave);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
