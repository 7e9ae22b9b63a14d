/*
 * Shows a captioned group box holding a NumericTextBox and a button. Clicking the button raises
 * SendRequested, carrying this control, only while the box holds a valid number. Setting the
 * caption widens the control to fit, and the tooltip is switched off while validation finds the
 * number invalid.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// User control to send a button with a description 
    /// </summary>
    public partial class SendButtonGroup : UserControl
    {
        public event EventHandler<SendRequestEventArgs> SendRequested;

        /// <summary>
        /// When the caption, measured in the group box font, is wider than the control, Width
        /// becomes that width plus 30 and MinimumSize follows with height 60. For example, 200 px
        /// on a 150 px control gives 230 and a 230x60 minimum. The control is never narrowed here.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                this.groupBox1.Text = value;
                Size ts = TextRenderer.MeasureText(groupBox1.Text, this.groupBox1.Font);
                if (ts.Width > this.Size.Width)
                {
                    this.Width = ts.Width + 30;
                    this.MinimumSize = new Size(this.Width, 60);
                }
            }
        }
         string _Text = String.Empty;
         string _ToolTip = String.Empty;

        public SendButtonGroup()
        {
            InitializeComponent();
            this.MinimumSize = new Size(150, 50);
            this.button1.Click += new EventHandler(button1_Click);
        }

        public SendButtonGroup(string value, string caption, string tooltip)
        {
            InitializeComponent();
            // The tooltip is attached to the group box only for a non-empty text; otherwise the
            // group gets none.
            if (!String.IsNullOrEmpty(tooltip))
            {
                _ToolTip = tooltip;
                toolTip1.SetToolTip(groupBox1, _ToolTip);
            }
            this.Text = caption;
            this.numericTextBox1.Text = value;
            groupBox1.Text = _Text = caption;
            this.MinimumSize = new Size(150, 50);
            this.button1.Click += new EventHandler(button1_Click);
            groupBox1_Resize(this, new EventArgs());


        }
        private void button1_Click(object sender, EventArgs e)
        {
            // Nothing is raised when no one has subscribed or when the text box does not hold a
            // valid number.
            if (SendRequested != null && this.numericTextBox1.IsValidNumber)
            {
                SendRequested(this, new SendRequestEventArgs(this));
            }
        }


        private void groupBox1_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// These setters replace only the field; the control on screen and the handlers wired in
        /// the constructor and designer stay with the original instance.
        /// </summary>
        public GroupBox ControlGroupBox
        {
            get { return this.groupBox1; }
            set { this.groupBox1 = value; }
        }

        public Button ControlButton
        {
            get { return this.button1; }
            set { this.button1 = value; }
        }

        public NumericTextBox ControlTextBox
        {
            get { return this.numericTextBox1; }
            set { this.numericTextBox1 = value; }
        }

        public ToolTip ControlToolTip
        {
            get { return this.toolTip1; }
            set { this.toolTip1 = value; }
        }

        private void numericTextBox1_Validated(object sender, EventArgs e)
        {
            // Disable / enable tooltip occording to validated state
            if (!this.numericTextBox1.IsValidNumber)
            {
                toolTip1.Active = false;
            }
            else
            {
                toolTip1.Active = true;
            }
        }
    }

    /// <summary>
    /// Carries the sending group, so a handler can read its value through ControlTextBox.
    /// </summary>
    public class SendRequestEventArgs : EventArgs
    {
        public SendButtonGroup SendButton;

        public SendRequestEventArgs(SendButtonGroup sendButton)
        {
            SendButton = sendButton;
        }
    }
}
