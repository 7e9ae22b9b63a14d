/*
 * Shows a titled text box holding one value read from a device, with a send button beside it. The
 * button is shown only while the text passes the optional regular-expression Pattern and the
 * control is not read-only. The Setpoints setter loads a reply into the box with the edit handlers
 * detached, shows or hides the send button, disables it and remembers the loaded text. Typing
 * enables the button, and Enter or a click sends the setpoint and then re-queries. Leaving the
 * control with an unsent edit restores the remembered text.
 */
using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class CmdSimpleTextCtrl : CmdCtrlBase
    {
        #region private member variables

        /// <summary>
        /// When not -1, this index into the comma-separated reply takes priority over _Position. An
        /// out-of-range index leaves the box empty.
        /// </summary>
        protected int _QueryReturnValueIndex = -1;
        protected int _Position = 0; // position within the returned comma separated list
        /// <summary>
        /// The last value loaded from the device; CmdSimpleCtrl_Leave restores it when an edit was
        /// not sent.
        /// </summary>
        protected string _DeviceSetpointsValue = "";
        private bool _ReadOnly = // if true the control cannot be modified, only for display
            false; 

        private string _Pattern = "";
        #endregion private member variables

        #region CmdSimpleTextCtrl ctor

        public CmdSimpleTextCtrl()
        {
            InitializeComponent();
        }

        #endregion CmdSimpleTextCtrl ctor

        #region CmdSimpleTextCtrl public properties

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
                // An empty or null instruction leaves nothing to send, so the control becomes
                // display-only.
                ReadOnly = String.IsNullOrEmpty(value);
            }
        }
        public string ToolTip
        {
            get
            {
                return toolTip1.GetToolTip(label1);
            }
            set
            {
                toolTip1.RemoveAll();
                toolTip1.SetToolTip(label1, value);
                // RemoveAll clears the old tips, then the label and the box get the same text.
                toolTip1.SetToolTip(numberBox, value);
            }
        }
        public string ButtonText
        {
            get
            {
                return this.btnSend.Text;
            }
            set
            {
                this.btnSend.Text = value;
            }
        }
        public string Pattern
        {
            get
            {
                return _Pattern;
            }
            set
            {
                _Pattern = value;
            }
        }
        public int Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
            }
        }
        public int QueryReturnValueIndex
        {
            get
            {
                return _QueryReturnValueIndex;
            }
            set
            {
                _QueryReturnValueIndex = value;
            }
        }
        public override string Setpoints
        {
            get
            {
                return numberBox.Text;
            }
            set
            {
                // Detaching keeps the load from enabling the send button. Re-attaching at the end
                // also subscribes numericTextBox1_TextChanged, which InitializeComponent does not
                // wire, so typing enables the button only after a first load.
                numberBox.TextChanged -= new EventHandler(this.numericTextBox1_TextChanged);
                numberBox.KeyUp -= new KeyEventHandler(this.numericTextBox1_KeyUp);

                // We only allow the return value to be:
                //  1. comma-concatenated string where the value we use is at the Position index in the comma-concatenated strings
                //  2. a single value (without commas) at which we use it
                string[] strs = value.Split(',');
                string str = "";
                if (-1 != _QueryReturnValueIndex)
                {
                    if (-1 < _QueryReturnValueIndex && strs.Length > _QueryReturnValueIndex)
                    {
                        str = strs[_QueryReturnValueIndex];
                    }
                }
                else if (-1 < _Position && strs.Length > _Position)
                {
                    str = strs[_Position];
                }
                else if (1 == strs.Length)
                {
                    str = value;
                }
                else if (0 != strs.Length)
                {
                    str = strs[0]; // undetermined case, just take the first
                }
                numberBox.Text = str.Trim();

                this.btnSend.Visible = IsValid() && !_ReadOnly; // hide the send button when not valid because user cannot send anyway
                // Disabled because the box now matches the device. The button's Enabled state
                // serves as the unsent-edit flag that CmdSimpleCtrl_Leave checks.
                this.btnSend.Enabled = false;

                _DeviceSetpointsValue = numberBox.Text;
                numberBox.TextChanged += new EventHandler(this.numericTextBox1_TextChanged);
                numberBox.KeyUp += new KeyEventHandler(this.numericTextBox1_KeyUp);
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
                if (value != _ReadOnly)
                {
                    _ReadOnly = value;
                    this.btnSend.Visible = IsValid() && !_ReadOnly;
                    this.numberBox.ReadOnly = _ReadOnly;
                    if (_ReadOnly)
                    {
                        // A read-only box takes on the control's own background, or the system
                        // Control colour when that background is transparent.
                        if (this.BackColor == System.Drawing.Color.Transparent)
                        {
                            this.numberBox.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                        }
                        else
                        {
                            this.numberBox.BackColor = this.BackColor;
                        }
                    }
                    else
                    {
                        this.numberBox.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window);
                    }
                }
            }
        }
        // we return true if the Pattern is empty since if no pattern is specified it means text is always valid
        private bool IsValid()
        {
            if (string.IsNullOrEmpty(_Pattern))
            {
                return true;
            }
            // The regex is rebuilt on every call, and IsMatch succeeds on a match anywhere in the
            // text. To check the whole value a pattern must be anchored with ^ and $; unanchored,
            // \d accepts "a1b".
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(_Pattern);
            return r.IsMatch(numberBox.Text.ToString());
        }

        /// <summary>
        /// Places the label, box and button left to right with 2-pixel gaps and ends the control 2
        /// pixels after the button. OnResize then pins the box and button to the right edge.
        /// </summary>
        void ArrangeItems()
        {
           numberBox.Left = label1.Right + 2;
           btnSend.Left = numberBox.Right + 2;

            this.Width = btnSend.Right + 2;
        }


        #endregion CmdSimpleTextCtrl public properties

        #region CmdSimpleTextCtrl eventhandlers

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Relocate the numberBox and btnSend controls, put them at the right side of the control
            if (this.btnSend != null)
            {
                // Puts the button flush with the right edge and the box 2 pixels to its left. The
                // null check skips this while btnSend has not been created yet.
                this.btnSend.Left = this.Width - this.btnSend.Width;
                this.numberBox.Left = btnSend.Left - (this.numberBox.Width + 2);
            }
        }

        private void numericTextBox1_TextChanged(object sender, EventArgs e)
        {
            this.btnSend.Visible = IsValid() && !_ReadOnly;
            this.btnSend.Enabled = true; // because user typed
        }

        private void numericTextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter sends the value the same way a click on btnSend does.
                this.btnSend.PerformClick();
            }
        }

        private void CmdSimpleCtrl_Leave(object sender, EventArgs e)
        {
            // restore the device value when leaving without sending
            if (this.btnSend.Enabled)
            {
                // btnSend.Enabled is set only by a user edit, so the text is reverted only when an
                // edit was left unsent.
                numberBox.Text = _DeviceSetpointsValue;
                this.btnSend.Enabled = false;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Disabled first so that a later Leave does not revert the text just sent. The query
            // afterwards reloads the box from the device.
            this.btnSend.Enabled = false;
            PerformSendSetpoint();
            PerformQuerySetpoint();
        }
        #endregion CmdSimpleTextCtrl eventhandlers

        private void numberBox_TextChanged(object sender, EventArgs e)
        {
            // The tip mirrors the current text. The negative padding draws the error icon inside
            // the right edge of the box.
            ToolTip = numberBox.Text;
            if (!IsValid())//"" is valid for transparent text box and in that case we hide error icon
            {
                errorProvider.SetError(numberBox, Strings.TheCurrentValueIsInvalid);
                errorProvider.SetIconPadding(numberBox, -errorProvider.Icon.Width-1);
            }
            else
            {
                errorProvider.SetError(numberBox, "");
            }
        }

    }
}
