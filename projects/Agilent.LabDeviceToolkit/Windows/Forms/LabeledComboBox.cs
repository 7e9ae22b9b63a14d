/*
 * Keeps a label and a combo box side by side and sizes the whole control to fit them: a Resize of
 * either child moves the combo box to just right of the label, then sets this control's width and
 * height from both children. The handlers are hooked only after InitializeComponent, because the
 * children exist only once it has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class LabeledComboBox : UserControl
    {
        public Label Label
        {
            get { return this._label; }
            set { this._label = value; }
        }

        public ComboBox ComboBox
        {
            get { return this._comboBox; }
            set { this._comboBox = value; }
        }

	public LabeledComboBox()
        {
            InitializeComponent();
            VisualStyles.CurrentVisualStyle.VisualStyle.ApplyVisualStyle(this);
            _label.Resize += new EventHandler(_label_Resize);
            _comboBox.Resize += new EventHandler(_comboBox_Resize);
        }

        void _comboBox_Resize(object sender, EventArgs e)
        {
            RearrangeControls();
            CalculateWidthAndHeight();
        }

        /// <summary>
        /// Guards against re-entry: the label is docked to fill, so changing this control's size
        /// can resize the label and raise its Resize again.
        /// </summary>
        private bool _inLabelResize;

        void _label_Resize(object sender, EventArgs e)
        {
            if (_inLabelResize)
                return;
            _inLabelResize = true;
            try
            {
                RearrangeControls();
                CalculateWidthAndHeight();
            }
            finally
            {
                _inLabelResize = false;
            }
        }

        public void RearrangeControls()
        {
            _label.Left = 0;
            _label.Top = 0;
            // One pixel right of the label; a 43-pixel label puts the combo box at 44.
            _comboBox.Left = Label.Width + 1;
            _comboBox.Top = 0;
        }

        public void CalculateWidthAndHeight()
        {
            // Size the control to fit the label and the combobox
            this.Width = _label.Width + _label.Margin.Horizontal + _comboBox.Width + _comboBox.Margin.Horizontal;
            // The taller child wins: a 16-pixel label and a 21-pixel combo box give 21.
            this.Height = Math.Max(_label.Height, _comboBox.Height);
        }
    }
}
