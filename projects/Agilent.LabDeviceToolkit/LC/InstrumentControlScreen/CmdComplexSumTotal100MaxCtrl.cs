/*
 * Extends the complex command control with a read-only leading box that shows how much of a
 * maximum total, 100 by default, the other boxes leave over. Edits whose sum exceeds that maximum
 * are rejected. On Load the control inserts this box at position 0 and from then on prefixes
 * incoming setpoint strings with a dummy value for it. The Setpoints getter leaves the box out of
 * what is sent. Each edit runs the Validating handler, which recomputes the remainder and marks
 * the edited box.
 */
using Agilent.LabDeviceToolkit.Windows.Forms;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public partial class CmdComplexSumTotal100MaxCtrl : CmdComplexCtrl
    {
        #region private vars
        /// <summary>
        /// A detached placeholder until Load replaces it with the inserted box; its text is carried
        /// over.
        /// </summary>
        private NumberBox _sumTotalBox = new NumberBox();
        private double _sumTotalMaxValue = 100;
        /// <summary>
        /// Empty until Load, then "0,". This fills the sum box's position in the base setter, so
        /// device values land in the boxes after it.
        /// </summary>
        private string _setpointsPrefix = "";

        #endregion

        public CmdComplexSumTotal100MaxCtrl()
        {
            InitializeComponent();
            this.Load += new EventHandler(CmdComplexSumTotal100MaxCtrl_Load);
            Validating += new EventHandler<NumericTextBox.ValidationEventArgs>(CmdComplexSumTotal100MaxCtrl_Validating);
        }
        #region public properties
        /// <summary>
        /// Parsed with the invariant culture, and text that fails to parse resets the maximum to
        /// 100. For example, "99.5" gives 99.5 but "abc" gives 100. The getter formats with the
        /// current culture.
        /// </summary>
        public string SumTotalMaxValue
        {
            get => _sumTotalMaxValue.ToString();
            set
            {
                if(!double.TryParse(value,NumberStyles.Float, CultureInfo.InvariantCulture, out _sumTotalMaxValue))
                {
                    _sumTotalMaxValue = 100;
                }
            }
        }


        public override string Setpoints
        {
            get
            {
                string mValue = string.Empty;
                foreach (NumberBox item in NumberBoxes)
                {
                    // Skips the sum box, so only the editable values are sent, in display order.
                    if (item.Equals(_sumTotalBox))
                        continue;

                    mValue += item.Value.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".") + ",";
                }
                return mValue.TrimEnd(new char[] { ',' });
            }
            set
            {
                // The handler is detached while the base setter fills the boxes and run once
                // afterwards, so the remainder is computed a single time from the complete set of
                // values.
                Validating -= CmdComplexSumTotal100MaxCtrl_Validating;
                base.Setpoints = _setpointsPrefix + value;
                CmdComplexSumTotal100MaxCtrl_Validating(null, new NumericTextBox.ValidationEventArgs());
                Validating += CmdComplexSumTotal100MaxCtrl_Validating;
                btnSend.Enabled = false;
            }
        }
        #endregion
        #region event handler
        private void CmdComplexSumTotal100MaxCtrl_Load(object sender, EventArgs e)
        {
            var param = new ComplexParam();

            param.ShowParam = true;
            param.Title = "A";
            param.Format = "0";
            param.Ranges = new RangeList();
            param.Ranges.Add(new Range(0, 100, Range.RangeType.WhiteList));
            param.SetPoint = "100";
            param.ReadOnly = false;

            // Index 0 puts the sum box and its spacer before the existing pairs; its title, format
            // and 0 to 100 range come from this fixed description.
            var newBox = InsertNumberBox(0, param);
            newBox.Text = _sumTotalBox.Text;
            _sumTotalBox = newBox;
            _sumTotalBox.ValidateOnTextChange = false;
            _sumTotalBox.ReadOnly = true;
            _sumTotalBox.BackColor = this.BackColor;

            ArrangeItems();

            btnSend.Enabled = false;
            _setpointsPrefix = "0,";

            // Queries now that the prefix is in place, so the reply fills the boxes after the sum
            // box.
            base.PerformQuerySetpoint();
        }

        private void CmdComplexSumTotal100MaxCtrl_Validating(object sender, NumericTextBox.ValidationEventArgs e)
        {
            // Changes to the sum box itself are ignored.
            if (sender == _sumTotalBox)
                return;

            // Starts from the maximum and subtracts each other box's number. A box showing a
            // replacement text adds nothing, and a box without a number makes the remainder NaN.
            // Example: a maximum of 100 with 30 and 50 leaves 20, while 60 and 50 give -10.
            double sumRemaining = _sumTotalMaxValue;
            double temp;
            string format = "";

            _sumTotalBox.ValidateOnTextChange = false;

            foreach (NumberBox item in NumberBoxes)
            {
                if (item == _sumTotalBox)
                    continue;

                if (string.IsNullOrEmpty(format))
                {
                    // The first editable box's format is used for both the remainder and the error
                    // message.
                    format = ((ComplexParam)item.Parameters).Format;
                }
                temp = item.Value.ToDouble();
                if (!double.IsNaN(temp))
                {
                    if (!item.Value.IsCurrentlyReplaced)
                    {
                        sumRemaining -= temp;
                    }
                }
                else
                {
                    sumRemaining = double.NaN;
                    break;
                }
            }

            if (e.IsValidNumber)
            {
                // A remainder below zero, or NaN (which fails the comparison), makes the edit
                // invalid. The exceeded-total message then shows the maximum in that format, and
                // the negative padding draws the error icon inside the box.
                e.IsValidNumber = sumRemaining >= 0;
                var src = sender as NumberBox;
                if (!e.IsValidNumber)
                {
                    src.ErrorProvider.SetIconPadding(src, -src.ErrorProvider.Icon.Width - 1);
                    src.ErrorProvider.SetError(src, string.Format(CultureInfo.CurrentCulture, Strings.PumpCompositionErrorSumTotalExceeded, _sumTotalMaxValue.ToString(format)));
                }
                else
                {
                    src.ErrorProvider.Clear();
                    src.ErrorProvider.SetError(src, "");
                }
            }
            

			// The sum box shows the remainder and is validated only while the edit is valid. Its
			// baseline is updated so the Leave handler restores the computed value.
			_sumTotalBox.ValidateOnTextChange = e.IsValidNumber;
			_sumTotalBox.Text = sumRemaining.ToString(format);
			_sumTotalBox.InitalDeviceValues = _sumTotalBox.Text;
        }
        #endregion
    }
}
