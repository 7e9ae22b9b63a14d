/*
 * Uses the same label, box and button row as CmdSimpleCtrl, but with a NumberRangeTextBox for
 * entering a set of whole numbers. The button follows IsValid change notifications from the box
 * rather than raw text changes. The Setpoints getter returns the box's values as a
 * comma-terminated list, and its setter ignores what it is given. Nothing in this class assigns
 * _DeviceSetpointsValue, so leaving with an unsent edit resets the box to an empty string.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UI.LC;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// Simple content control for commands with XML. 
    /// </summary>
    public class CmdSimpleRangeCtrl : CmdCtrlBase
    {
        #region Common Functions
        public CmdSimpleRangeCtrl()
        {
            InitializeComponent();
            // The designer code does not wire these two handlers, so they are attached here and
            // stay attached.
            numberBox.PropertyChanged += numberBox_PropertyChanged;
            numberBox.KeyUp += numericTextBox1_KeyUp;
        }

        private void numberBox_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsValid":
                    // The empty-text check is needed because AllowEmptyText lets an empty box
                    // count as valid. Enabled marks the edit as unsent for the Leave handler.
                    btnSend.Visible = numberBox.IsValid && !string.IsNullOrEmpty(numberBox.Text) && !_ReadOnly;
                    btnSend.Enabled = true;
                    break;

            }
        }

        private void numericTextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnSend.PerformClick();
            }
        }

        private void CmdSimpleCtrl_Leave(object sender, EventArgs e)
        {
            if (btnSend.Enabled)
            {
                // With _DeviceSetpointsValue still "", this clears the box.
                numberBox.Text = _DeviceSetpointsValue;
                btnSend.Enabled = false;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Disabled first, so a later Leave does not clear the sent entry.
            btnSend.Enabled = false;
            PerformSendSetpoint();
            PerformQuerySetpoint();
        }

        #endregion
        #region Properties

        #region Instruction and Setpoints
        protected int _Position = 0;
        protected int _QueryReturnValueIndex = -1;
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
                // A null or empty instruction locks the box and hides the button.
                ReadOnly = string.IsNullOrEmpty(value);
            }
        }
        public string ToolTip
        {
            get { return toolTip1.GetToolTip(label1); }
            set
            {
                // Only the label carries a tip, so clearing every tip first is enough.
                toolTip1.RemoveAll();
                toolTip1.SetToolTip(label1, value);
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
            get
            {
                string temp = string.Empty;
                // Each value is read as an int and followed by a comma. Values 2 and 5 give
                // "2,5,", and no values give "".
                foreach(int item in numberBox.Values.ToArray())
                {
                    temp += item.ToString()+",";
                }
                return temp;
            }
            // Device values assigned here are discarded, so the box never shows them.
            set
            {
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
                if (_ReadOnly != value)
                {
                    _ReadOnly = value;
                    // Uses the same visibility rule as the IsValid handler, so the two stay
                    // consistent.
                    btnSend.Visible = numberBox.IsValid && !string.IsNullOrEmpty(numberBox.Text) && !_ReadOnly;
                    numberBox.ReadOnly = _ReadOnly;
                }
            }
        }

        private bool _ReadOnly = false;
        #endregion

        #endregion
        #region Functions and Method

        #region Range
        public void SetBoxConfig(int minimumNumber, int maximumNumber)
        {
            // Only the bounds are set. Validation against them is left to the box.
            numberBox.MinimumNumber = minimumNumber;
            numberBox.MaximumNumber = maximumNumber;
        }
        #endregion

        #region Resize
        private void ArrangeItems()
        {
            // Packs the label, box and button with 2-pixel gaps, then fits the control's width to
            // the button.
            numberBox.Left = label1.Right + 2;
            btnSend.Left = numberBox.Right + 2;
            this.Width = btnSend.Right + 2;
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (null != btnSend)
            {
                // Right-aligns the button and places the box 2 pixels to its left.
                btnSend.Left = this.Width - btnSend.Width;
                numberBox.Left = btnSend.Left - (numberBox.Width + 2);
            }
        }
        #endregion
        #endregion
        #region Internal
        protected override bool IsFocused(Control parentControl)
        {
            // A read-only control never reports focus. Otherwise all child controls are searched
            // recursively.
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
        /// Private here, unlike the protected box in CmdSimpleCtrl.
        /// </summary>
        private NumberRangeTextBox numberBox;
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
            if (disposing && (components != null))
            {
                // The designer container owns toolTip1 and btnSend.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdSimpleRangeCtrl));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.btnSend = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.numberBox = new NumberRangeTextBox();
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
            this.numberBox.AllowEmptyText = true;
            this.numberBox.ErrorColor = System.Drawing.Color.Transparent;
            this.numberBox.ErrorIconPosition = NumberRangeTextBox.ErrorIconPositionEnum.InsideRight;
            resources.ApplyResources(this.numberBox, "numberBox");
            this.numberBox.Name = "numberBox";
            this.numberBox.ValidateOnTextChange = true;
            this.numberBox.ValidColor = System.Drawing.Color.Empty;

            // 
            // CmdSimpleCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.numberBox);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(175, 20);
            this.Name = "CmdSimpleRangeCtrl";
            this.Leave += new System.EventHandler(this.CmdSimpleCtrl_Leave);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
