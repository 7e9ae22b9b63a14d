/*
 * Edits one numeric device setpoint with a label, a number box and a send button. Query replies
 * reach the Setpoints setter, which shows one comma-separated field and stores it as the device
 * value. Typing then enables the button, and Enter or a click sends the box value and queries it
 * back. Leaving with an unsent edit restores the device value, and an empty Instruction makes the
 * control read-only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class CmdSimpleCtrl : CmdCtrlBase
    {
        /// <summary>
        /// Reply field to show when QueryReturnValueIndex is -1; the default of 0 takes the first
        /// field.
        /// </summary>
        protected int _Position;
        /// <summary>
        /// -1 means unset; any other value overrides Position.
        /// </summary>
        protected int _QueryReturnValueIndex = -1;
        protected string _DeviceSetpointsValue = "";
        private bool _ReadOnly = false;

        public CmdSimpleCtrl()
        {
            InitializeComponent();
        }
        public override string Title
        {
            get { return label1.Text; }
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
                // There is nothing to send without an instruction, so the box locks and the button
                // hides.
                this.ReadOnly = string.IsNullOrEmpty(value);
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
            }
        }
        public string Format
        {
            get { return _Format; }
            set
            {
                _Format = value;
                numberBox.SetErrorHint(numberBox.Value.Ranges.ToString(numberBox.Culture, _Format));
            }
        }
        public string ButtonText
        {
            get { return btnSend.Text; }
            set { btnSend.Text = value; }
        }

        public int Position
        {
            get { return _Position; }
            set
            {
                _Position = value;
            }
        }

        public int QueryReturnValueIndex
        {
            get { return _QueryReturnValueIndex; }
            set
            {
                _QueryReturnValueIndex = value;
            }
        }

        public override string Setpoints
        {
            get
            {
                // A value shown as "1,5" under a culture with a comma decimal separator is sent as
                // "1.5".
                return numberBox.Value.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            }
            set
            {
                // The handlers are detached so that filling the box does not count as a user edit
                // and enable the button; TextChanged is first attached at the end of this setter.
                this.numberBox.TextChanged -= new System.EventHandler(this.numericTextBox1_TextChanged);
                this.numberBox.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.numericTextBox1_KeyUp);

                string[] textArr = value.Split(',');
                string valuestr = "";
                // For "12,34,56", index 2 gives "56" and index 5 gives empty text; with the index
                // at -1, Position 1 gives "34". Split always returns at least one field.
                if (-1 != _QueryReturnValueIndex)
                {
                    if (_QueryReturnValueIndex > -1 && textArr.Length > _QueryReturnValueIndex)
                        valuestr = textArr[_QueryReturnValueIndex];
                }
                else if (_Position > -1 && textArr.Length > _Position)
                {
                    valuestr = textArr[_Position];
                }
                else if (textArr.Length == 1)
                {
                    valuestr = value;
                }
                else if (textArr.Length > 0)
                {
                    valuestr = textArr[0];
                }

                numberBox.SetValue(valuestr.Trim(), _Format);

                btnSend.Visible = (numberBox.IsValidNumber && !_ReadOnly);
                btnSend.Enabled = false;
                // The box's formatted text, not the raw field, is what the Leave handler restores.
                _DeviceSetpointsValue = numberBox.Text;

                this.numberBox.TextChanged += new System.EventHandler(this.numericTextBox1_TextChanged);
                this.numberBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.numericTextBox1_KeyUp);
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
                    btnSend.Visible = numberBox.IsValidNumber && !_ReadOnly;
                    numberBox.ReadOnly = _ReadOnly;
                }
            }
        }

        public void SetBoxConfig(NumericValue.RangeList ranges, TextReplacementList replacements)
        {
            // Replacements and ranges are replaced, not merged, and the culture moves from the
            // designer's en-US to the current one.
            numberBox.TextOrNumberReplacements.Clear();
            if (replacements != null && replacements.Count > 0)
            {
                numberBox.TextOrNumberReplacements.AddRange(replacements);
            }
            numberBox.Culture = CultureInfo.CurrentCulture;
            numberBox.Value.Ranges.Clear();
            numberBox.Value.Ranges.AddRange(ranges);
            numberBox.SetErrorHint(ranges.ToString(numberBox.Culture, _Format));
        }

        private void ArrangeItems()
        {
            // Setting Width raises OnResize when the width changes, which right-aligns the button
            // and box against the final width. MinimumSize keeps that width at 175 or more: a
            // label ending at 50, a 60-wide box and a 20-wide button give 136, raised to 175,
            // which puts the button at 155 and the box at 93.
            numberBox.Left = label1.Right + 2;
            btnSend.Left = numberBox.Right + 2;
            this.Width = btnSend.Right + 2;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // This can run from the base constructor, before this class's InitializeComponent
            // creates the button.
            if (btnSend != null)
            {
                btnSend.Left = this.Width - btnSend.Width;
                numberBox.Left = btnSend.Left - (numberBox.Width + 2);
            }
        }

        protected override bool IsFocused(Control parentControl)
        {
            // A read-only control never counts as focused, so base polling keeps refreshing it;
            // otherwise a focused child makes the poll tick skip its query, so an unsent edit is
            // not overwritten.
            if (this._ReadOnly || parentControl == null)
                return false;

            foreach (Control control in parentControl.Controls)
            {
                if (control.Focused)
                    return true;
                if (IsFocused(control))
                    return true;
            }
            return false;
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
            this.numberBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumberBox.ErrorIconPositionEnum.InsideRight;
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
            // this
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
    }
}
