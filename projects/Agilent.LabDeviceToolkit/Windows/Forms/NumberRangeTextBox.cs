/*
 * Parses text such as "1-3,7" into the integers it covers and the ranges it names, and checks them
 * against MinimumNumber and MaximumNumber. The result is shown with an ErrorProvider icon and the
 * back color. DoValidation runs GetNumbersInRange and turns any exception it throws into the error
 * message. It is called by every setter that affects the result and by either TextChanged or
 * LostFocus, depending on ValidateOnTextChange. Values, Ranges and IsValid are written only by
 * DoValidation and raise PropertyChanged when their content changes, so bindings see the parsed
 * state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class NumberRangeTextBox : TextBox, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        #region constructor and private fields

        /// <summary>
        /// Transparent means an invalid value leaves BackColor unchanged; see SetErrorMessage.
        /// </summary>
        private Color _errorColor = Color.Transparent;
        private ErrorProvider _errorProvider;
        private ErrorIconPositionEnum _errorIconPosition = ErrorIconPositionEnum.OutsideRight;
        /// <summary>
        /// Back color applied when the text becomes valid; a Transparent value makes SetBackColor
        /// take an ancestor's color instead.
        /// </summary>
        private Color _validColor;
        private int _minimunNumber;
        private int _maximumNumber;
        private List<int> _values;
        private List<Range> _ranges;
        private bool _isValid;
        private bool _allowEmptyText;
        /// <summary>
        /// Chooses the trigger: true validates on every TextChanged, false only on LostFocus. The
        /// two handlers test this flag the opposite way, so exactly one of them runs DoValidation.
        /// </summary>
        private bool _validateOnTextChange;

        public NumberRangeTextBox()
        {
            InitializeComponent();
            // The full int range by default, so any number that parses passes the bounds check;
            // the pattern admits no minus sign, so only non-negative numbers reach it.
            this._minimunNumber = int.MinValue;
            this._maximumNumber = int.MaxValue;
            this._values = new List<int>();
            this._ranges = new List<Range>();
            this._isValid = true;
            this._allowEmptyText = true;
            this._validateOnTextChange = true;
            this._errorProvider = new ErrorProvider();
            this._errorIconPosition = ErrorIconPositionEnum.OutsideRight;
            // These two handlers are the only event-driven entry points into DoValidation.
            this.TextChanged += new EventHandler(NumberRangeTextBox_TextChanged);
            this.LostFocus += new EventHandler(NumberRangeTextBox_LostFocus);
        }

        #endregion

        [Category("RangeErrorHandling"), Description("Position of the error icon in case of invalid value")]
        public ErrorIconPositionEnum ErrorIconPosition
        {
            get { return this._errorIconPosition; }
            set
            {
                if (this._errorIconPosition == value)
                    return;
                this._errorIconPosition = value;
                // Revalidates so a shown error icon is padded again for the new position.
                this.DoValidation();
                RaisePropertyChanged("ErrorIconPosition");
            }
        }


        [Category("RangeErrorHandling"), Description("BackColor in case of invalid value")]
        public Color ErrorColor
        {
            get { return this._errorColor; }
            set
            {
                if (this._errorColor == value)
                    return;
                this._errorColor = value;
                // Revalidating reapplies the new color if the text is currently invalid.
                this.DoValidation();
                RaisePropertyChanged("ErrorColor");
            }
        }

        [Category("RangeErrorHandling"), Description("BackColor in case of valid value")]
        public Color ValidColor
        {
            get { return this._validColor; }
            set
            {
                if (this._validColor == value)
                    return;
                this._validColor = value;
                this.DoValidation();
                RaisePropertyChanged("ValidColor");
            }
        }

        [Description("Indicates whether empty [Text] is allowed.")]
        public bool AllowEmptyText
        {
            get { return this._allowEmptyText; }
            set
            {
                if (this._allowEmptyText == value)
                    return;
                this._allowEmptyText = value;
                // Empty text may switch between valid and invalid, so the result is recomputed.
                this.DoValidation();
                RaisePropertyChanged("AllowEmptyText");
            }
        }

        [Category("RangeCheck"), Description("If true validation is done immediately each time the value of the Text property changes")]
        public bool ValidateOnTextChange
        {
            get { return this._validateOnTextChange; }
            set
            {
                if (this._validateOnTextChange == value)
                    return;
                // No revalidation here; the setting only changes which event triggers the next
                // DoValidation.
                this._validateOnTextChange = value;
            }
        }

        [Category("RangeCheck"), Description("The lower end of the allowed number range.")]
        public int MinimumNumber
        {
            get { return this._minimunNumber; }
            set
            {
                if (this._minimunNumber == value)
                    return;
                this._minimunNumber = value;
                // Changing a bound can invalidate text already entered; e.g. "5-9" fails once
                // MinimumNumber becomes 6.
                this.DoValidation();
                RaisePropertyChanged("MinimumNumber");
            }
        }

        [Category("RangeCheck"), Description("The upper end of the allowed number range.")]
        public int MaximumNumber
        {
            get { return this._maximumNumber; }
            set
            {
                if (this._maximumNumber == value)
                    return;
                this._maximumNumber = value;
                this.DoValidation();
                RaisePropertyChanged("MaximumNumber");
            }
        }

        [Description("A value indicating whether [Text] contains a valid number (range).")]
        public bool IsValid
        {
            get { return this._isValid; }
            // Written only by DoValidation; a change raises PropertyChanged.
            private set
            {
                if (this._isValid == value)
                    return;
                this._isValid = value;
                DoValidation();
                RaisePropertyChanged("IsValid");
            }
        }

        [Description("A list of all integer numbers that are contained in the range described by the content of the [Text] property.")]
        public List<int> Values
        {
            get { return this._values; }
            private set
            {
                // Compares by content through a comma-joined key, so assigning an equal list
                // raises no event; [1,2,3] and a fresh [1,2,3] both give "1,2,3,".
                if (GetValuesHash(this._values) == GetValuesHash(value))
                    return;
                // The existing list instance is refilled rather than replaced, so a reference
                // taken from the getter sees later results.
                this._values.Clear();
                this._values.AddRange(value);
                RaisePropertyChanged("Values");
            }
        }

        [Description("A list of all integer ranges that are contained in the range described by the content of the [Text] property.")]
        public List<Range> Ranges
        {
            get { return this._ranges; }
            private set
            {
                // Same content comparison as Values, keyed as "min,max," per range.
                if (GetRangesHash(this._ranges) == GetRangesHash(value))
                    return;
                this._ranges.Clear();
                this._ranges.AddRange(value);
                RaisePropertyChanged("Ranges");
            }
        }

        #region private
        /// <summary>
        /// Builds a comparison key, not a real hash; null and an empty list produce the same key,
        /// so switching between them counts as no change.
        /// </summary>
        private string GetValuesHash(List<int> values)
        {
            if (values == null)
                return string.Empty;
            string hash = string.Empty;
            foreach (int value in values.ToArray())
            {
                hash += value.ToString() + ",";
            }
            return hash;
        }
        private string GetRangesHash(List<Range> ranges)
        {
            if (ranges == null)
                return string.Empty;
            string hash = string.Empty;
            foreach (Range range in ranges.ToArray())
            {
                hash += range.Minimum.ToString() + "," + range.Maximum.ToString() + ",";
            }
            return hash;
        }

        /// <summary>
        /// Parses Text, publishes Values and Ranges, and sets IsValid. Any exception from
        /// GetNumbersInRange becomes the error tooltip and leaves Values and Ranges empty. Such
        /// exceptions include a syntax error, an out-of-bounds value or an int.Parse overflow.
        /// </summary>
        private void DoValidation()
        {
            List<Range> ranges;
            try {
                // The out value is only usable if the call returns, which is why Ranges is
                // assigned after the try block.
                Values = GetNumbersInRange(Text, this._minimunNumber, this._maximumNumber, this._allowEmptyText, out ranges);
            }
            catch (Exception e)
            {
                SetErrorMessage(e.Message);
                Values = new List<int>();
                Ranges = new List<Range>();
                IsValid = false;
                return;
            }
            Ranges = ranges;
            SetErrorMessage(String.Empty);
            IsValid = true;
        }

        private void SetErrorMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                _errorProvider.Clear();
                _errorProvider.SetError(this, string.Empty);
                SetBackColor(Parent, _validColor);
                return;
            }

            switch (_errorIconPosition)
            {
                case ErrorIconPositionEnum.InsideRight:
                    // A negative padding of the icon width plus one pixel pulls the icon back over
                    // the control's right edge, inside the box.
                    _errorProvider.SetIconPadding(this, -_errorProvider.Icon.Width - 1);
                    break;
                case ErrorIconPositionEnum.OutsideRight:
                    _errorProvider.SetIconPadding(this, 1);
                    break;
            }
            _errorProvider.SetError(this, message);

            if (Color.Transparent != _errorColor)
                BackColor = _errorColor;

        }
        /// <summary>
        /// Resolves Transparent by climbing the parent chain. With Parent P, the call becomes
        /// SetBackColor(P.Parent, P.BackColor), so P's color is used unless it is also Transparent;
        /// then the climb moves one level higher. Reaching a null parent while still Transparent
        /// leaves BackColor unchanged.
        /// </summary>
        private void SetBackColor(Control parent, Color backColor)
        {
            if (backColor.Equals(Color.Transparent))
            {
                if (parent != null)
                    SetBackColor(parent.Parent, parent.BackColor);
            }
            else
            {
                BackColor = backColor;
            }
        }

        private void NumberRangeTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_validateOnTextChange)
                DoValidation();
        }

        private void NumberRangeTextBox_LostFocus(object sender, EventArgs e)
        {
            if (!_validateOnTextChange)
                DoValidation();
        }

        public class Range
        {
            private int _minimum;
            private int _maximum;
            public Range(int minimum, int maximum)
            {
                this._minimum = minimum;
                this._maximum = maximum;
            }
            public int Minimum
            {
                get { return this._minimum; }
            }
            public int Maximum
            {
                get { return this._maximum; }
            }
        }
        /// <summary>
        /// Returns every integer covered by the text and, through ranges, one Range per
        /// comma-separated item. With bounds 0..100, "1-3, 7" gives values [1,2,3,7] and ranges
        /// (1,3),(7,7). Errors are thrown, not returned.
        /// </summary>
        private List<int> GetNumbersInRange(string range, int allowedMinValue, int allowedMaxValue, bool allowEmptyText, out List<Range> ranges)
        {
            ranges = new List<Range>();
            // Empty text with allowEmptyText true is valid with no values; with it false, the
            // empty string fails the pattern below.
            if (string.IsNullOrEmpty(range) & allowEmptyText)
            {
                return new List<int>();
            }

            // Accepts only unsigned digit groups, each optionally followed by a dash and digits,
            // separated by commas, with whitespace around tokens. "2-5,9" passes; "-3" and "1,,2"
            // fail.
            if (!Regex.IsMatch(range, @"^\s*\d+\s*(\-\s*\d+\s*)?(\,\s*\d+\s*(\-\s*\d+\s*)?)*$"))
            {
                throw new SyntaxErrorException(Strings.RangeExceptionInvalidCharacterOrFormat);
            }

            string[] commaSeparator = new string[] { "," };
            string[] separator = new string[] { "-" };
            string[] ranges_text = range.Split(commaSeparator, StringSplitOptions.RemoveEmptyEntries);
            List<int> values = new List<int>();
            // Overlapping items are not merged: "1-2,2" yields values [1,2,2].
            foreach (string range_text in ranges_text)
            {
                int value;
                if (range_text.IndexOf(separator[0]) > -1)
                {
                    // The pattern guarantees two numbers here. int.Parse accepts the surrounding
                    // whitespace and throws OverflowException beyond the int range.
                    string[] range_values_text = range_text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    int minimum = int.Parse(range_values_text[0]);
                    int maximum = int.Parse(range_values_text[1]);
                    // A span must lie within bounds and be strictly ascending, so "5-5" and "9-3"
                    // are rejected; a single value is written without a dash.
                    if (((minimum < allowedMinValue) || (maximum > allowedMaxValue)) || (minimum >= maximum))
                    {
                        throw new RangeException(string.Format(Strings.RangeExceptionInvalidNumbersInRange, minimum, maximum));
                    }

                    ranges.Add(new Range(minimum, maximum));
                    // A long counter lets a span ending at int.MaxValue terminate instead of
                    // wrapping the counter around.
                    for (long j = minimum; j <= maximum; j++)
                    {
                        values.Add((int)j);
                    }
                }
                else
                {
                    value = int.Parse(range_text);

                    // Single numbers get the same bounds check, reported with both limits in the
                    // message.
                    if (value < allowedMinValue)
                        throw new RangeException(string.Format(Strings.RangeExceptionInvalidNumber, value, allowedMinValue, allowedMaxValue));

                    if (value > allowedMaxValue)
                        throw new RangeException(string.Format(Strings.RangeExceptionInvalidNumber, value, allowedMinValue, allowedMaxValue));

                    // A single number is recorded as a Range whose ends are equal.
                    ranges.Add(new Range(value, value));
                    values.Add(value);
                }
            }
            return values;
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
        #endregion

        #region EventArgs
        /// <summary>
        /// Notifies bindings; only called after a setter has detected an actual change.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region dispose and code generated by designer

        private IContainer components;

        /// <summary>
        /// Disposes the designer container and the ErrorProvider created in the constructor, only
        /// when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (_errorProvider != null))
            {
                _errorProvider.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region nested types

        /// <summary>
        /// InsideRight overlays the icon on the box's right edge; OutsideRight places it one pixel
        /// beyond.
        /// </summary>
        public enum ErrorIconPositionEnum { InsideRight, OutsideRight }

        /// <summary>
        /// Thrown by GetNumbersInRange for values outside the bounds or for a non-ascending span;
        /// DoValidation shows its message.
        /// </summary>
        public class RangeException : Exception
        {
            public RangeException(string message) :
                base(message)
            {
            }
        }

        #endregion
    }
}
