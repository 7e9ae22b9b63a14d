using System;
using System.Globalization;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class CmdComplexSumTotal100MaxCtrl : CmdComplexCtrl
    {
        /// <summary>
        /// A placeholder until Load, when it is replaced by the computed read-only first field.
        /// </summary>
        private NumberBox _sumTotalBox = new NumberBox();
        private double _sumTotalMaxValue = 100.0;
        private string _setpointsPrefix = "";

        public CmdComplexSumTotal100MaxCtrl()
        {
            InitializeComponent();

            this.Load += new EventHandler(CmdComplexSumTotal100MaxCtrl_Load);
            this.Validating += new EventHandler<NumericTextBox.ValidationEventArgs>(CmdComplexSumTotal100MaxCtrl_Validating);
        }

        public string SumTotalMaxValue
        {
            get
            {
                return _sumTotalMaxValue.ToString();

            }
            set
            {
                //Set max value from CMI String e.g. "100.0". Use invariant culture since CMIs should use invariant culture.
                //If not parsable use 100 - this only applies when CmdComplexSumTotal100MaxCtrl is used outside a controller with other params
                if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _sumTotalMaxValue))
                {
                    _sumTotalMaxValue = 100.0;
                }
            }
        }

        /// <summary>
        /// a comma seperated list of the separate setpoints eg "250,240,255,255"
        /// </summary>
        public override string Setpoints
        {
            get
            {
                string setpoints = string.Empty;
                foreach (NumberBox numBox in NumberBoxes)
                {
                    if (!(numBox.Equals(_sumTotalBox)))
                    {
                        setpoints += numBox.Value.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".") + ",";
                    }
                }
                return setpoints.TrimEnd(',');
            }
            set
            {
                // The handler is detached while the base writes values, because each box's text
                // change would otherwise run it partway through the update.
                Validating -= new EventHandler<NumericTextBox.ValidationEventArgs>(CmdComplexSumTotal100MaxCtrl_Validating);

                // The prefix makes up for the computed box at index 0, so the incoming values land
                // on the editable boxes after it.
                base.Setpoints = _setpointsPrefix + value;

                CmdComplexSumTotal100MaxCtrl_Validating(null, new NumericTextBox.ValidationEventArgs());    // Required for correct handling of any artifacts introduced by SetSetpoints

                Validating += new EventHandler<NumericTextBox.ValidationEventArgs>(CmdComplexSumTotal100MaxCtrl_Validating);
                // Freshly loaded device values have nothing to send.
                btnSend.Enabled = false;
            }
        }

        private void CmdComplexSumTotal100MaxCtrl_Load(object sender, EventArgs e)
        {
            ComplexParam p = new ComplexParam();
            p.ShowParam = true;
            p.Title = "A";
            p.Format = "0"; //Values are rounded to integer before display.
            p.Ranges = new NumericValue.RangeList();
            p.Ranges.Add(new NumericValue.Range(0.0, 100.0, NumericValue.Range.RangeType.WhiteList));
            p.SetPoint = "100";

            // Index 0 puts the computed total first on screen and first in NumberBoxes, which the
            // Setpoints prefix relies on.
            NumberBox box = InsertNumberBox(0, p);
            box.Text = _sumTotalBox.Text;
            _sumTotalBox = box;                       //Store sum total box. Note: Since the sum total is computed the first field level Validating event does not occur.
            _sumTotalBox.ValidateOnTextChange = false; // Allows Validating event to be generated without the text being modified.
            _sumTotalBox.ReadOnly = true;
            _sumTotalBox.BackColor = this.BackColor;
            ArrangeItems();
            btnSend.Enabled = false;    // Must be disabled

            // Set only after Load, so Setpoints assigned before Load are not shifted.
            _setpointsPrefix = "0,";    //Band number that is included in 100.
            PerformQuerySetpoint();     //Send query for setpoint and set number A to the current value
        }

        /// <summary>
        /// The total box shows the max minus the sum of the other boxes, and the group is invalid
        /// when this goes negative; with a max of 100 and inputs 30 and 50 it shows 20.
        /// </summary>
        private void CmdComplexSumTotal100MaxCtrl_Validating(object sender, NumericTextBox.ValidationEventArgs e)
        {
            if (sender == _sumTotalBox)     // Ignore local re-triggering of Validating event
                return;

            //foreach field, get value and subtract from the max value, validate for max and min values
            double sumTotal = _sumTotalMaxValue;
            double value = 0;
            string format = "";
            _sumTotalBox.ValidateOnTextChange = false;  // Allows Validating event to be generated without the text being modified.

            foreach (NumberBox numBox in NumberBoxes)
            {
                if (numBox != _sumTotalBox)
                {
                    // The first editable field's format is used for the displayed total and for
                    // the error text.
                    if (string.IsNullOrEmpty(format))
                        format = ((ComplexParam)numBox.Parameters).Format;

                    value = numBox.Value.ToDouble();
                    if (!double.IsNaN(value))
                    {
                        // Values currently shown as replacement text do not count toward the sum.
                        if (!numBox.Value.IsCurrentlyReplaced)
                        {
                            sumTotal -= value;
                        }
                    }
                    else
                    {
                        // Any unparsable field makes the total NaN, and NaN >= 0 is false, so the
                        // group is invalid.
                        sumTotal = Double.NaN;
                        break;
                    }
                }
            }

            //Validate total only if the children validating events haven't triggered invalid already.
            if (e.IsValidNumber)
            {
                e.IsValidNumber = (sumTotal >= 0.0);
                // When called from the Setpoints setter the sender is null, so errorBox is null on
                // this path.
                NumberBox errorBox = sender as NumberBox;
                if (!e.IsValidNumber)
                {
                    errorBox.ErrorProvider.SetIconPadding(errorBox, -errorBox.ErrorProvider.Icon.Width - 1);   // Keeps the error icon from disappearing when below SumTotal until the edit field get focus
                    errorBox.ErrorProvider.SetError(errorBox, string.Format(CultureInfo.CurrentCulture, Strings.PumpCompositionErrorSumTotalExceeded, _sumTotalMaxValue.ToString(format)));
                }
                else
                {
                    errorBox.ErrorProvider.Clear();
                    errorBox.ErrorProvider.SetError(errorBox, "");
                }

            }
            // Text-change validation on the total box stays on only while the total is valid.
            _sumTotalBox.ValidateOnTextChange = e.IsValidNumber;
            _sumTotalBox.Text = sumTotal.ToString(format);  //Resets after setpoints written

            _sumTotalBox.InitalDeviceValues = _sumTotalBox.Text;
        }
    }
}
