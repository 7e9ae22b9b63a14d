/*
 * Uses the same label, box and send-button layout as the single-number control, built on a range
 * text box whose integer values are sent as a comma list. The send button follows the box's
 * IsValid notifications rather than its text changes. The Setpoints setter ignores replies, so
 * polling never changes what the box shows.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class CmdSimpleRangeCtrl : CmdCtrlBase
    {
        protected int _Position;
        protected int _QueryReturnValueIndex = -1;
        /// <summary>
        /// This class never reassigns it, so the Leave handler resets an unsent edit to empty text.
        /// </summary>
        protected string _DeviceSetpointsValue = "";
        private bool _ReadOnly = false;

        public CmdSimpleRangeCtrl()
        {
            InitializeComponent();
            // The designer code wires no events for the box, so both are attached here.
            numberBox.PropertyChanged += new PropertyChangedEventHandler(numberBox_PropertyChanged);
            numberBox.KeyUp += new KeyEventHandler(numericTextBox1_KeyUp);
        }

        private void numberBox_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only IsValid changes matter. The box is set to allow empty text, so an empty check
            // sits beside IsValid. Setting Enabled marks a pending edit that Leave will revert.
            if (e.PropertyName == "IsValid")
            {
                this.btnSend.Visible = (this.numberBox.IsValid && !string.IsNullOrEmpty(this.numberBox.Text) && !_ReadOnly);
                this.btnSend.Enabled = true;
            }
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
                // Each value is followed by a comma, so values 3 and 5 give "3,5," and no values
                // give an empty string.
                string result = string.Empty;
                int[] numbers = this.numberBox.Values.ToArray();
                foreach (int number in numbers)
                {
                    result = result + number.ToString() + ",";
                }

                return result;
            }
            // Replies from PerformQuerySetpoint are discarded, and the box keeps whatever it
            // holds.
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
                // This only acts on a change. While read-only, the button stays hidden and,
                // through IsFocused, polling is not held back.
                if (value != _ReadOnly)
                {
                    _ReadOnly = value;
                    btnSend.Visible = numberBox.IsValid && !string.IsNullOrEmpty(this.numberBox.Text) && !_ReadOnly;
                    numberBox.ReadOnly = _ReadOnly;
                }
            }
        }

        /// <summary>
        /// The bounds go straight to the box; unlike the single-number control, no error hint is
        /// set here.
        /// </summary>
        public void SetBoxConfig(int minimumNumber, int maximumNumber)
        {
            numberBox.MinimumNumber = minimumNumber;
            numberBox.MaximumNumber = maximumNumber;
        }

        private void ArrangeItems()
        {
            // Sizing matches the single-number control: the width change raises OnResize, which
            // right-aligns the button and box.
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
            // Read-only means never focused, so the poll tick still queries; otherwise any focused
            // descendant makes it skip the query.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdSimpleRangeCtrl));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.btnSend = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.numberBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumberRangeTextBox();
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
            // this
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
    }
}
