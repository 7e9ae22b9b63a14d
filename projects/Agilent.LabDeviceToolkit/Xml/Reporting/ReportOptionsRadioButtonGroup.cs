/*
 * A user control that shows a caption label beside a panel of three radio buttons and exposes
 * which one is checked as State. Setting State checks the matching button; that button's
 * CheckedChanged handler then calls SetState again and raises PropertyChanged("State"), so user
 * clicks and code assignments both notify listeners, but only when a button's check actually
 * changes. The constructor puts the right button flush with the panel's right edge and centres the
 * middle one horizontally, and the panel's SizeChanged handler centres all three vertically.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using static System.Windows.Forms.DockStyle;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    public partial class ReportOptionsRadioButtonGroup : UserControl,INotifyPropertyChanged
    {
        private ReportOptionsRadiogroupCheckState _state;
        /// <summary>
        /// Offsets of the middle and right buttons from the horizontally centred position inside
        /// the panel, recorded by the PosLeft setters.
        /// </summary>
        private int _radioButtonMiddleLeftPos;
        private int _radioButtonRightLeftPos;

        public ReportOptionsRadiogroupCheckState State { get { return _state; } set { SetState(value); } }


        /// <summary>
        /// The field is updated before the button is checked; a value outside the three cases
        /// changes only the field. Checking a button unchecks its siblings in the same panel, which
        /// raises their CheckedChanged as well.
        /// </summary>
        private void SetState(ReportOptionsRadiogroupCheckState state)
        {
            _state = state;
            switch (state)
            {
                case ReportOptionsRadiogroupCheckState.Left:
                    radioButtonLeft.Checked = true;
                    break;
                case ReportOptionsRadiogroupCheckState.Middle:
                    radioButtonMiddle.Checked = true;
                    break;
                case ReportOptionsRadiogroupCheckState.Right:
                    radioButtonRight.Checked = true;
                    break;
            }
        }


        [Localizable(true)]
        [Category("Appearance")]
        public string RadioButtonRightText
        {
            get { return radioButtonRight.Text; }
            set
            {
                radioButtonRight.Text = value;
                // The right button is hidden when its text is null or empty, leaving two choices.
                radioButtonRight.Visible = !string.IsNullOrEmpty(radioButtonRight.Text);
            }
        }

        /// <summary>
        /// Uses the user control's coordinates, not the panel's: the getter adds the panel's Left
        /// and the setter subtracts it.
        /// </summary>
        public int RadioButtonRightPosLeft
        {
            get { return panelRadioButtons.Left + radioButtonRight.Left; }
            set
            {
                value = value - panelRadioButtons.Left;
                // Example: with the panel at Left 100, client width 200 and a button 60 wide, a
                // value of 250 becomes 150 inside the panel and an offset of 150 - 70 = 80 from
                // centre.
                _radioButtonRightLeftPos = value - ((panelRadioButtons.ClientSize.Width - radioButtonRight.Width) / 2);
                radioButtonRight.Left = value;
            }
        }

        [Localizable(true)]
        [Category("Appearance")]
        public string RadioButtonMiddleText
        {
            get { return radioButtonMiddle.Text; }
            set
            {
                radioButtonMiddle.Text = value;
            }
        }

        [Localizable(true)]
        [Category("Appearance")]
        public string RadioButtonLeftText
        {
            get { return radioButtonLeft.Text; }
            set
            {
                radioButtonLeft.Text = value;
                radioButtonLeft.Dock = Fill;
                radioButtonLeft.Dock = None;
            }
        }

        public int RadioButtonMiddlePosLeft
        {
            get { return panelRadioButtons.Left + radioButtonMiddle.Left; }
            set
            {
                  value = value - panelRadioButtons.Left;
                   _radioButtonMiddleLeftPos = value - ((panelRadioButtons.ClientSize.Width - radioButtonMiddle.Width) / 2);
                   radioButtonMiddle.Left = value;
            }
        }

        /// <summary>
        /// Read-only, unlike the other two positions; it uses the same coordinate rule.
        /// </summary>
        public int RadioButtonLeftPosLeft
        {
            get
            {
                return panelRadioButtons.Left + radioButtonLeft.Left;
            }
        }

        [Localizable(true)]
        [Category("Appearance")]
        public string Caption
        {
            get { return labelText.Text; }
            set { labelText.Text = value; }
        }

        public int CaptionWidth
        {
            get { return labelText.Width; }
            set { labelText.Width = value; }
        }

        public ReportOptionsRadioButtonGroup()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the sizes from resources are in place; e.g. a
            // client width of 300 and buttons 80 wide put the right button at 220 and the middle
            // one at 110.
            radioButtonRight.Left = panelRadioButtons.ClientSize.Width - radioButtonRight.Width;
            radioButtonMiddle.Left = (panelRadioButtons.ClientSize.Width - radioButtonMiddle.Width)/2;
        }

        private void radioButtonMiddle_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both the newly checked and the newly unchecked button; the
            // Checked test lets only the checked one update the state and notify.
            if (radioButtonMiddle.Checked)
            {
                SetState(ReportOptionsRadiogroupCheckState.Middle);
                RaisePropertyChanged("State");
            }
        }

        private void radioButtonLeft_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonLeft.Checked)
            {
                SetState(ReportOptionsRadiogroupCheckState.Left);
                RaisePropertyChanged("State");
            }
        }

        private void radioButtonRight_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonRight.Checked)
            {
                SetState(ReportOptionsRadiogroupCheckState.Right);
                RaisePropertyChanged("State");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a subscriber removed between the test
            // and the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));

        }

        private void panelRadioButtons_SizeChanged(object sender, EventArgs e)
        {
            // Integer halves: a panel 25 high and a button 17 high give Top = 12 - 8 = 4.
            radioButtonLeft.Top = panelRadioButtons.Height / 2 - radioButtonLeft.Height / 2;
            radioButtonMiddle.Top = panelRadioButtons.Height / 2 - radioButtonMiddle.Height / 2;
            radioButtonRight.Top = panelRadioButtons.Height / 2 - radioButtonRight.Height / 2;
        }
    }
}
