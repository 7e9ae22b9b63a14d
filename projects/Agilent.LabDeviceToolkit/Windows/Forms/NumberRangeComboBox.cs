using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// A NumberRangeComboBox can be used to input either single numbers
    /// or ranges of numbers (in one text box). e.g. one can enter "1, 5-10, 19"
    /// to express that the numbers 1, 5, 6, 7, 8, 9, 10 and 19 are entered.
    /// The "-" character is used to define ranges, the "," character is used to separate
    /// single numbers and other ranges.
    /// The control changes the BackColor to indicate invalid inputs.
    /// The control validates each character entered.
    /// </summary>
    public class NumberRangeComboBox : ComboBox, INotifyPropertyChanged
    {
        #region Member Variables

        /// <summary>
        /// Transparent means an error leaves BackColor unchanged and only shows the icon.
        /// </summary>
        Color _errorColor = Color.Transparent;
        ErrorProvider _errorProvider;
        bool _isValid;
        bool _allowEmptyText;
        bool _validateOnTextChange;
        /// <summary>
        /// Left as Color.Empty unless set; since that is not Transparent, it is assigned directly
        /// to BackColor when the input becomes valid.
        /// </summary>
        Color _validColor;
        ErrorIconPositionEnum _errorIconPosition;
        /// <summary>
        /// These list instances live as long as the control; the setters copy into them, so
        /// references taken from Values or Ranges stay current.
        /// </summary>
        List<int> _values;
        List<Range> _ranges;
        /// <summary>
        /// The defaults span the full int range. The pattern accepts no sign, so negative numbers
        /// can never be entered even when the minimum allows them.
        /// </summary>
        int _minimumNumber;
        int _maximumNumber;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Event that is fired when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberRangeComboBox" /> class.
        /// </summary>
        public NumberRangeComboBox()
            : base()
        {
            // Fields are set up without validating; IsValid starts true for the initial empty
            // text, which matches AllowEmptyText being true.
            InitializeComponent();

            _minimumNumber = int.MinValue;
            _maximumNumber = int.MaxValue;
            _values = new List<int>();
            _ranges = new List<Range>();
            _isValid = true;
            _allowEmptyText = true;
            _validateOnTextChange = true;
            _errorProvider = new ErrorProvider(components);
            _errorIconPosition = ErrorIconPositionEnum.OutsideRight;

            this.TextChanged += new System.EventHandler(NumberRangeTextBox_TextChanged);
            // Choosing a list item is validated the same way as typing.
            this.SelectedIndexChanged += new System.EventHandler(NumberRangeComboBox_SelectedIndexChanged);
            // Acts only when ValidateOnTextChange is false, so input is validated either on each
            // change or on leaving the control, never both.
            this.LostFocus += new System.EventHandler(NumberRangeTextBox_LostFocus);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the position of the icon indicating an error.
        /// </summary>
        /// <value>
        /// The position of the error icon.
        /// </value>
        [Category("RangeErrorHandling")]
        [Description("Position of the error icon in case of invalid value")]
        public ErrorIconPositionEnum ErrorIconPosition
        {
            get
            {
                return _errorIconPosition;
            }
            set
            {
                if (_errorIconPosition == value)
                    return;

                _errorIconPosition = value;
                // Each setter that affects validity or display revalidates at once, whatever
                // ValidateOnTextChange says.
                DoValidation();
                RaisePropertyChanged("ErrorIconPosition");
            }
        }

        /// <summary>
        /// Gets or sets the color of the back color.
        /// </summary>
        /// <value>
        /// The color of the back color.
        /// </value>
        [Category("RangeErrorHandling")]            
        [Description("BackColor in case of invalid value")]
        public Color ErrorColor
        {
            get
            {
                return _errorColor;
            }
            set
            {
                if (_errorColor == value)
                    return;

                _errorColor = value;
                DoValidation();
                RaisePropertyChanged("ErrorColor");
            }
        }

        /// <summary>
        /// Gets or sets the color of the valid back color.
        /// </summary>
        /// <value>
        /// The color of the valid back color.
        /// </value>
        [Category("RangeErrorHandling")]
        [Description("BackColor in case of valid value")]
        public Color ValidColor
        {
            get
            {
                return _validColor;
            }
            set
            {
                if (_validColor == value)
                    return;

                _validColor = value;
                DoValidation();
                RaisePropertyChanged("ValidColor");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether empty [Text] is allowed.
        /// </summary>
        [Description("Indicates whether empty [Text] is allowed.")]
        public bool AllowEmptyText
        {
            get
            {
                return _allowEmptyText;
            }
            set
            {
                if (_allowEmptyText == value)
                    return;

                _allowEmptyText = value;
                DoValidation();
                RaisePropertyChanged("AllowEmptyText");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether validation is done
        /// immediately each time the value of the Text property changes.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [validate on text change]; otherwise, <c>false</c>.
        /// </value>
        [Category("RangeCheck")]
        [Description("If true validation is done immediately each time the value of the Text property changes")]
        public bool ValidateOnTextChange
        {
            get
            {
                return _validateOnTextChange;
            }
            set
            {
                if (_validateOnTextChange == value)
                    return;

                // No revalidation here; the new mode takes effect at the next text change or loss
                // of focus.
                _validateOnTextChange = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum number.
        /// </summary>
        /// <value>
        /// The minimum number.
        /// </value>
        [Category("RangeCheck")]
        [Description("The lower end of the allowed number range.")]
        public int MinimumNumber
        {
            get
            {
                return _minimumNumber;
            }
            set
            {
                if (_minimumNumber == value)
                    return;

                _minimumNumber = value;
                DoValidation();
                RaisePropertyChanged("MinimumNumber");
            }
        }

        /// <summary>
        /// Gets or sets the maximum number.
        /// </summary>
        /// <value>
        /// The maximum number.
        /// </value>
        [Category("RangeCheck")]
        [Description("The upper end of the allowed number range.")]
        public int MaximumNumber
        {
            get
            {
                return _maximumNumber;
            }
            set
            {
                if (_maximumNumber == value)
                    return;

                _maximumNumber = value;
                DoValidation();
                RaisePropertyChanged("MaximumNumber");
            }
        }

        /// <summary>
        /// Gets a value indicating whether [Text] contains a valid number (range).
        /// </summary>
        [Description("A value indicating whether [Text] contains a valid number (range).")]
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            private set
            {
                if (_isValid == value)
                    return;

                // A change of validity runs DoValidation once more. The nested pass assigns the
                // same value and returns here, so DoValidation must give the same result for
                // unchanged input.
                _isValid = value;
                DoValidation();
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Gets list of all integer numbers that are contained in the range
        /// described by the content of the [Text] property. May also be empty, i.e. Count == 0.
        /// </summary>
        [Description("A list of all integer numbers that are contained in the range described by the content of the [Text] property.")]
        public List<int> Values
        {
            get
            {
                return _values;
            }
            private set
            {
                // Compares a comma-joined text of the items, e.g. [3, 4] gives "3,4,"; the same
                // numbers in a different order count as a change.
                if (this.GetValuesHash(_values) == this.GetValuesHash(value))
                    return;

                // Copies into the existing list rather than replacing it.
                _values.Clear();
                _values.AddRange(value);
                RaisePropertyChanged("Values");
            }
        }

        /// <summary>
        /// Gets list of all integer ranges that are contained in the range
        /// described by the content of the [Text] property. May also be empty, i.e. Count == 0.
        /// </summary>
        [Description("A list of all integer ranges that are contained in the range described by the content of the [Text] property.")]
        public List<Range> Ranges
        {
            get
            {
                return _ranges;
            }
            private set
            {
                // Ranges are compared by their bounds, e.g. 3-9 followed by 12 gives "3,9,12,12,".
                if (this.GetRangesHash(_ranges) == this.GetRangesHash(value))
                    return;

                _ranges.Clear();
                _ranges.AddRange(value);
                RaisePropertyChanged("Ranges");
            }
        }

        /// <summary>
        /// Gets a hash code for the numbers in <paramref name="values"/>
        /// </summary>
        /// <param name="values">A list of integer values.</param>
        private string GetValuesHash(List<int> values)
        {
            if (values == null)
                return string.Empty;

            string result = string.Empty;
            foreach (int value in values.ToArray())
            {
                result += value.ToString() + ",";
            }
            return result;
        }

        /// <summary>
        /// Gets a hash code for the ranges in <paramref name="ranges"/>
        /// </summary>
        /// <param name="ranges">A list of integer ranges.</param>
        private string GetRangesHash(List<Range> ranges)
        {
            if (ranges == null)
                return string.Empty;

            string result = string.Empty;
            foreach (Range range in ranges.ToArray())
            {
                result += range.Minimum.ToString() + "," + range.Maximum.ToString() + ",";
            }
            return result;
        }

        #endregion

        #region Event Handlers

        private void NumberRangeTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_validateOnTextChange)
                DoValidation();
        }

        private void NumberRangeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.NumberRangeTextBox_TextChanged(sender, e);
        }

        private void NumberRangeTextBox_LostFocus(object sender, EventArgs e)
        {
            if (!_validateOnTextChange)
                DoValidation();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        /// <param name="pe">An instance of the <see cref="PaintEventArgs"/> class.</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Validates the data.
        /// </summary>
        private void DoValidation()
        {
            List<Range> newRanges;

            // On success Values is assigned first, so PropertyChanged for Values is raised while
            // Ranges and IsValid still hold their previous state.
            try
            {
                //Calculate the possible values
                this.Values = GetNumbersInRange(this.Text, _minimumNumber, _maximumNumber, _allowEmptyText, out newRanges);
            }
            catch (Exception ex)
            {
                // Any exception is shown as the error text: a format error, a range error, or an
                // OverflowException for a number too large for int. Values and Ranges are emptied
                // so they never keep partial results.
                this.SetErrorMessage(ex.Message);
                this.Values = new List<int>();
                this.Ranges = new List<Range>();
                this.IsValid = false;
                return;
            }

            // Ranges is assigned only after parsing has succeeded.
            this.Ranges = newRanges;
            this.SetErrorMessage(string.Empty);
            this.IsValid = true;
            return;
        }

        /// <summary>
        /// Sets the error message to be shown.
        /// </summary>
        /// <param name="message">
        /// The message to set. If set to an empty string or null remove current error message.
        /// </param>
        private void SetErrorMessage(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                // The error state is reset, and the back colour is restored from ValidColor, or
                // from the parent chain when ValidColor is Transparent.
                _errorProvider.Clear();
                _errorProvider.SetError(this, string.Empty);
                SetBackColor(this.Parent, _validColor);
                return;
            }

            switch (_errorIconPosition)
            {
                case ErrorIconPositionEnum.InsideRight:
                    // A negative padding of the icon width plus one pixel draws the icon over the
                    // control's right edge, e.g. a 16-pixel icon gives -17.
                    _errorProvider.SetIconPadding(this, -_errorProvider.Icon.Width - 1);
                    break;

                case ErrorIconPositionEnum.OutsideRight:
                    _errorProvider.SetIconPadding(this, 1);
                    break;
            }

            _errorProvider.SetError(this, message);
            // With a Transparent error colour the back colour is left as it was.
            if (System.Drawing.Color.Transparent != _errorColor)
            {
                this.BackColor = _errorColor;
            }
        }

        /// <summary>
        /// Sets the back color.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="backColor">Color of the back.</param>
        void SetBackColor(Control parent, Color backColor)
        {
            // Transparent walks up the parent chain and uses the first ancestor whose BackColor is
            // not Transparent; if the chain ends first, BackColor is left unchanged.
            if (System.Drawing.Color.Transparent.Equals(backColor))
            {
                if (parent != null)
                    this.SetBackColor(parent.Parent, parent.BackColor);
            }
            else
            {
                this.BackColor = backColor;
            }
        }

        /// <summary>
        /// Parses a string with a range and returns the values in the range.
        /// </summary>
        /// <param name="range">The range, e.g.: 1,3-9,12.</param>
        /// <param name="allowedMinValue">The allowed min.value.</param>
        /// <param name="allowedMaxValue">The allowed max.value.</param>
        /// <param name="allowEmptyText">if set to <c>true</c> an empty [Text] is allowed.</param>
        /// <param name="ranges">The valid ranges.</param>
        /// <returns>A list of integers that are contained in the <paramref name="range"/>.</returns>
        List<int> GetNumbersInRange(string range, int allowedMinValue, int allowedMaxValue, bool allowEmptyText, out List<Range> ranges)
        {
            ranges = new List<Range>();

            // An empty string means no values only when that is allowed; otherwise the pattern
            // rejects it and it is reported as a format error.
            if (string.IsNullOrEmpty(range) & allowEmptyText)
                return new List<int>();

            // Accepts digits only, with optional spaces, at most one dash per item and commas
            // between items. "1, 5-10, 19" matches, while "-3", "1,,2" and a trailing comma do
            // not.
            Regex regex = new Regex(@"^\s*\d+\s*(\-\s*\d+\s*)?(\,\s*\d+\s*(\-\s*\d+\s*)?)*$");
            if (!regex.IsMatch(range))
                throw new SyntaxErrorException(Strings.RangeExceptionInvalidCharacterOrFormat);

            string[] separator = new string[] { "," };
            string[] separator2 = new string[] { "-" };
            // After the pattern check no empty items remain, and int.Parse accepts the surrounding
            // spaces.
            string[] rangeChunks = range.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
            List<int> values = new List<int>();
            foreach (string s in rangeChunks)
            {
                if (s.IndexOf(separator2[0]) > -1)
                {
                    // s is a range, e.g 3-9
                    string[] limits = s.Split(separator2, System.StringSplitOptions.RemoveEmptyEntries);
                    // The pattern guarantees exactly two parts per range item. A digit run too
                    // large for int throws OverflowException here.
                    int from = int.Parse(limits[0]);
                    int to = int.Parse(limits[1]);
                    // Bounds must be strictly ascending, so "5-5" and "9-3" are rejected and a
                    // single value has to be entered without a dash. The message names only the
                    // bounds, not which limit was broken.
                    if (from < allowedMinValue || to > allowedMaxValue || from >= to)
                        throw new RangeException(String.Format(Strings.RangeExceptionInvalidNumbersInRange, from, to));
                    ranges.Add(new Range(from, to));
                    // Each range expands to every value it covers, e.g. "3-9" adds seven values.
                    for (long value = from; value <= to; value++)
                    {
                        values.Add((int)value);
                    }
                }
                else
                {
                    // s is a single number
                    int value;
                    value = int.Parse(s);
                    if (value < allowedMinValue)
                        throw new RangeException(String.Format(Strings.RangeExceptionInvalidNumber, value, allowedMinValue, allowedMaxValue));
                    if (value > allowedMaxValue)
                        throw new RangeException(String.Format(Strings.RangeExceptionInvalidNumber, value, allowedMinValue, allowedMaxValue));
                    // A single number is stored as a range with equal bounds. Duplicates and
                    // overlapping items are kept as entered, neither merged nor sorted, e.g. "1,
                    // 1-3" gives 1, 1, 2, 3.
                    ranges.Add(new Range(value, value));
                    values.Add(value);
                }
            }

            return values;
        }
        #endregion

        #region Embedded classes

        /// <summary>
        /// An exception that is thrown when a number range is invalid.
        /// </summary>
        public class RangeException : Exception
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="RangeException" /> class.
            /// </summary>
            /// <param name="message">The error message.</param>
            public RangeException(string message)
            : base(message)
            {
            }
        }

        /// <summary>
        /// An representation of an integer range, e.g. between 3 and 9
        /// </summary>
        public class Range
        {
            #region Member Variables

            /// <summary>
            /// Stored exactly as given; the parser only creates ranges whose minimum is not greater
            /// than their maximum.
            /// </summary>
            int _minimum;
            int _maximum;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="Range" /> class.
            /// </summary>
            /// <param name="minimum">The mimimum value of the range.</param>
            /// <param name="maximum">The maximum value of the range.</param>
            public Range(int minimum, int maximum)
            {
                _minimum = minimum;
                _maximum = maximum;
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the mimimum value of the range.
            /// </summary>
            public int Minimum
            {
                get
                {
                    return _minimum;
                }
            }

            /// <summary>
            /// Gets the maximum value of the range.
            /// </summary>
            public int Maximum
            {
                get
                {
                    return _maximum;
                }
            }

            #endregion

        }

        /// <summary>
        /// Position of the icon indicating an error.
        /// </summary>
        public enum ErrorIconPositionEnum
        {
            /// <summary>
            /// Error icon located in the control
            /// </summary>
            InsideRight,

            /// <summary>
            /// Error icon located right of the control
            /// </summary>
            OutsideRight
        }

        #endregion
    }
}
