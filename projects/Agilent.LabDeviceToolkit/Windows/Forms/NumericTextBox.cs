/*
 * Keeps a NumericValue in step with the text box's own Text and turns its validation results into
 * visible feedback. Typed text goes from TextChanged into the NumericValue in one of two ways: it
 * is checked at once when ValidateOnTextChange is set, or it is stored unchecked until Leave
 * validates it. Text the NumericValue produces, such as replacements or a value set through
 * Number, comes back into the box through SetOwnText. Two ignore flags stop the control's
 * TextChanged and the NumericValue's TextChanged from echoing each other, so each writer sets the
 * flag before its write and clears it after. The Validated callback sets the error icon, hint and
 * back colour, then raises ValidationDone, where a handler may still reject a number the ranges
 * accept.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Text box whose text is checked against the allowed ranges held by a NumericValue, the text
    /// box twin of NumericComboBox: an invalid number gets the error icon, hint and colour, and
    /// ValidationDone reports each result.
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// Holds the text, ranges, replacements, culture and validity; the control keeps no number
        /// of its own, and the RangeCheck properties forward to this object.
        /// </summary>
        private readonly NumericValue mNumericValue = new NumericValue();
        private bool mNoFocusSwitchForInvalidValues;
        /// <summary>
        /// Backing field of ValidateOnTextChange; when false, text is stored unchecked and
        /// validated only on Leave.
        /// </summary>
        private bool mValidationDuringKeyUp;
        private bool mTextReplacementKeptWhileFocused;
        /// <summary>
        /// Set while SetOwnText writes base.Text, so NumericTextBox_TextChanged does not push the
        /// control's own write back into the NumericValue.
        /// </summary>
        private bool mIgnoreTextChangeEvent;
        /// <summary>
        /// Set while the control writes NumericValue.Text, so mNumericValue_TextChanged does not
        /// copy the same text straight back into the box.
        /// </summary>
        private bool mIgnoreNumericValueTextChangedEvent;
        private bool mMouseWheelNumberAlternation;
        /// <summary>
        /// Starts as the system's wheel scroll line count, so by default one notch changes the
        /// number by that many units, e.g. 3.
        /// </summary>
        private double mMouseWheelDelta;
        private string mErrorHint;
        /// <summary>
        /// Transparent means no error colour: an invalid number then leaves BackColor unchanged.
        /// </summary>
        private Color mErrorColor = Color.Transparent;
        private ErrorProvider mErrProv;
        private ErrorIconPositionEnum mErrorIconPosition = ErrorIconPositionEnum.OutsideRight;
        /// <summary>
        /// Taken from BackColor in the constructor, before any validation has recoloured the box.
        /// </summary>
        private Color mValidColor;

        [Category("RangeCheck")]
        public event EventHandler<ValidationEventArgs> ValidationDone;

        public NumericTextBox()
        {
            // Subscribed before any text is set, so the first validation already updates the icon
            // and colour.
            mNumericValue.Validated += mNumericValue_Validated;
            mNumericValue.ValidateWhileDisabled += mNumericValue_ValidateWhileDisabled;
            mNumericValue.TextChanged += mNumericValue_TextChanged;
            mValidColor = BackColor;
            mErrProv = new ErrorProvider();
            Validating += NumericTextBox_Validating;
            Enter += NumericTextBox_Enter;
            Leave += NumericTextBox_Leave;
            mMouseWheelDelta = SystemInformation.MouseWheelScrollLines;
            MouseWheel += NumericTextBox_MouseWheel;
            TextChanged += NumericTextBox_TextChanged;
        }

        #region event handler

        /// <summary>
        /// Only the sign of e.Delta matters, so an event with delta 120 or 240 moves the number by
        /// a single step. Text that does not parse with the current NumberStyles and Culture is
        /// left alone. For example, "5" with a step of 3 becomes Number 8, which sets
        /// NumericValue.Text and so validates and redraws through its events.
        /// </summary>
        private void NumericTextBox_MouseWheel(object sender, MouseEventArgs e)
        {
            double number;
            if (!mMouseWheelNumberAlternation || ReadOnly || !double.TryParse(Text, NumberStyles, Culture, out number))
            {
                return;
            }
            Number = e.Delta > 0 ? number + mMouseWheelDelta : number - mMouseWheelDelta;
        }

        private void NumericTextBox_Enter(object sender, EventArgs e)
        {
            // While focused the typed text is shown instead of its replacement.
            if (mNumericValue.IsCurrentlyReplaced && !mTextReplacementKeptWhileFocused)
            {
                SetOwnText(mNumericValue.OriginalText);
            }
        }

        private void NumericTextBox_Leave(object sender, EventArgs e)
        {
            // In deferred mode validation is switched back on and run here, where the unchecked
            // text first gets its result.
            if (!ValidateOnTextChange)
            {
                mNumericValue.ValidationDisabled = false;
                mNumericValue.DoValidation();
            }
            // Shows again the replacement that Enter hid while the box had focus.
            if (mNumericValue.IsCurrentlyReplaced && !mTextReplacementKeptWhileFocused)
            {
                SetOwnText(mNumericValue.Text);
            }
        }

        /// <summary>
        /// Copying Text into the NumericValue runs its validation. A valid number is written back
        /// as the NumericValue's text, which may be a replacement.
        /// </summary>
        private void NumericTextBox_Validating(object sender, CancelEventArgs e)
        {
            mIgnoreNumericValueTextChangedEvent = true;
            mNumericValue.Text = Text;
            if (!mNumericValue.Valid)
            {
                // Cancelling keeps the focus here until the number is valid.
                e.Cancel = mNoFocusSwitchForInvalidValues;
            }
            else
            {
                SetOwnText(mNumericValue.Text);
            }
            mIgnoreNumericValueTextChangedEvent = false;
        }

        private void NumericTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mIgnoreTextChangeEvent)
            {
                return;
            }
            if (mValidationDuringKeyUp)
            {
                mIgnoreNumericValueTextChangedEvent = true;
                mNumericValue.Text = Text;
                // A replacement is shown at once unless the user is typing in the box, where it
                // would overwrite the input; TextReplacementKeptWhileFocused lifts that limit.
                if (mNumericValue.IsCurrentlyReplaced && (!Focused || mTextReplacementKeptWhileFocused))
                {
                    SetOwnText(mNumericValue.Text);
                }
                mIgnoreNumericValueTextChangedEvent = false;
            }
            else
            {
                // Stored unchecked; leaving the control validates it.
                mNumericValue.ValidationDisabled = true;
                mNumericValue.SetTextWithoutValidation(Text);
            }
        }

        /// <summary>
        /// Runs when the NumericValue's text changes from outside the typing path, e.g. the Number
        /// setter or code writing Value.Text. The text is copied into the box unless it is a
        /// replacement that stays hidden while focused.
        /// </summary>
        private void mNumericValue_TextChanged(object sender, EventArgs e)
        {
            if (mIgnoreNumericValueTextChangedEvent)
            {
                return;
            }
            if (!mNumericValue.IsCurrentlyReplaced || !Focused || mTextReplacementKeptWhileFocused)
            {
                SetOwnText(mNumericValue.Text);
            }
        }

        private void mNumericValue_Validated(object sender, EventArgs e)
        {
            if (!mNumericValue.Valid)
            {
                // InsideRight moves the icon left by its width plus one pixel so it sits over the
                // box's right edge; OutsideRight leaves a one-pixel gap beside it.
                mErrProv.SetIconPadding(this, mErrorIconPosition == ErrorIconPositionEnum.InsideRight ? -mErrProv.Icon.Width - 1 : 1);
                mErrProv.SetError(this, GetErrorHint());
                if (Color.Transparent != mErrorColor)
                {
                    BackColor = mErrorColor;
                }
            }
            else
            {
                // An empty error string clears the icon.
                mErrProv.SetError(this, "");
                // SetBackColor turns a Transparent valid colour into the colour of the nearest
                // ancestor that has one.
                SetBackColor(Parent, mValidColor);
            }
            // IsValidNumber starts as the range result; handlers may set it to false and supply
            // ErrorMessage.
            ValidationEventArgs args = new ValidationEventArgs { IsValidNumber = mNumericValue.Valid };
            ValidationDone?.Invoke(this, args);
            // A handler may find a valid number unfit (e.g. more than a device holds) and say why.
            if (!args.IsValidNumber && mNumericValue.Valid && mErrProv != null)
                mErrProv.SetError(this, args.ErrorMessage ?? GetErrorHint());
        }

        /// <summary>
        /// Called instead of validation while validation is disabled, so unchecked text never shows
        /// an error left over from an earlier result.
        /// </summary>
        private void mNumericValue_ValidateWhileDisabled(object sender, EventArgs e)
        {
            mErrProv.SetError(this, "");
            SetBackColor(Parent, mValidColor);
        }

        #endregion

        #region properties

        [Category("RangeCheck")]
        [Browsable(false)]
        [Description("Object containing text and number, ranges, ...")]
        public NumericValue Value
        {
            get { return mNumericValue; }
        }

        [Category("RangeCheck")]
        [Description("List of valid number ranges")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NumericValue.RangeList NumberRanges
        {
            get { return mNumericValue.Ranges; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("A list of pairs of numbers and strings that is used to replace specific number values or strings in user inputs")]
        public TextReplacementList TextOrNumberReplacements
        {
            get { return mNumericValue.NumberReplacements; }
        }

        [Description("Used for validation, conversion and creation of visible strings")]
        public CultureInfo Culture
        {
            get { return mNumericValue.Culture; }
            set { mNumericValue.Culture = value; }
        }

        [Category("RangeCheck"), Description("Number styles used for validation")]
        public NumberStyles NumberStyles
        {
            get { return mNumericValue.NumberStyles; }
            set { mNumericValue.NumberStyles = value; }
        }

        [Category("RangeCheck")]
        [Description("Content of the Text property, converted to number (NaN if invalid)")]
        public double Number
        {
            get { return mNumericValue.ToDouble(); }
            // Formats with the NumericValue's own culture, so the text parses back under the same
            // Culture; the write then goes through the NumericValue's Text setter and its events.
            set { mNumericValue.Text = value.ToString(mNumericValue.Culture); }
        }

        [Bindable(true)]
        [Category("RangeCheck"), Description("True if the Text property represents a valid number")]
        public bool IsValidNumber
        {
            get { return mNumericValue.Valid; }
        }

        [Category("RangeCheck"), Description("If true validation is done immediately each time the value of the Text property changes")]
        public bool ValidateOnTextChange
        {
            get { return mValidationDuringKeyUp; }
            // Switching on re-enables validation and checks the current text at once, with the
            // flag stopping an echo into the box. Switching off stores the text unchecked first
            // and only then disables validation.
            set
            {
                mValidationDuringKeyUp = value;
                if (mValidationDuringKeyUp)
                {
                    mNumericValue.ValidationDisabled = false;
                    mIgnoreNumericValueTextChangedEvent = true;
                    mNumericValue.Text = Text;
                    mIgnoreNumericValueTextChangedEvent = false;
                    return;
                }
                mNumericValue.SetTextWithoutValidation(Text);
                mNumericValue.ValidationDisabled = true;
            }
        }

        [Category("RangeErrorHandling"), Description("Text that appears in the tooltip in case of an invalid value")]
        public string ErrorHint
        {
            // In design mode the raw field is returned, so an unset hint stays empty; at run time
            // an empty hint falls back to the range text.
            get { return DesignMode ? mErrorHint : GetErrorHint(); }
            set { mErrorHint = value; }
        }

        [Category("RangeErrorHandling"), Description("BackColor in case of invalid value")]
        public Color ErrorColor
        {
            get { return mErrorColor; }
            set { mErrorColor = value; }
        }

        [Category("RangeErrorHandling"), Description("BackColor in case of valid value")]
        public Color ValidColor
        {
            get { return mValidColor; }
            set
            {
                // A new valid colour is applied at once only while the number is valid; otherwise
                // it waits for the next valid result.
                mValidColor = value;
                if (IsValidNumber)
                {
                    SetBackColor(Parent, mValidColor);
                }
            }
        }

        [Category("RangeErrorHandling"), Description("If number is invalid, do not allow focus changes")]
        public bool ErrorCaptureFocus
        {
            get { return mNoFocusSwitchForInvalidValues; }
            set { mNoFocusSwitchForInvalidValues = value; }
        }

        [Category("RangeErrorHandling"), Description("Position of the error icon in case of invalid value")]
        /// <summary>Whether prompt characters are hidden when the box loses focus; the box shows none.</summary>
        public bool HidePromptOnLeave { get; set; }

        public ErrorIconPositionEnum ErrorIconPosition
        {
            get { return mErrorIconPosition; }
            set { mErrorIconPosition = value; }
        }

        [Category("RangeErrorHandling"), Description("The ErrorProvider object used in case of an invalid value")]
        public ErrorProvider ErrorProvider
        {
            get { return mErrProv; }
        }

        [Category("Text Replacement"), Description("If true, text gets replaced even though control has focus")]
        public bool TextReplacementKeptWhileFocused
        {
            get { return mTextReplacementKeptWhileFocused; }
            set { mTextReplacementKeptWhileFocused = value; }
        }

        [Category("RangeCheck"), Description("Step by which one mouse wheel notch changes the number")]
        public double MouseWheelDelta
        {
            get { return mMouseWheelDelta; }
            set { mMouseWheelDelta = value; }
        }

        [Category("RangeCheck"), Description("If true the mouse wheel increases or decreases the number")]
        public bool MouseWheelNumberAlternation
        {
            get { return mMouseWheelNumberAlternation; }
            set { mMouseWheelNumberAlternation = value; }
        }

        #endregion

        #region private

        private string GetErrorHint()
        {
            // Falls back to the range list formatted with Culture when no hint is set.
            return !string.IsNullOrEmpty(mErrorHint) ? mErrorHint : mNumericValue.Ranges.ToString(Culture);
        }

        /// <summary>
        /// Writes base.Text with mIgnoreTextChangeEvent set, so the box's TextChanged handler skips
        /// this write.
        /// </summary>
        private void SetOwnText(string text)
        {
            mIgnoreTextChangeEvent = true;
            base.Text = text;
            mIgnoreTextChangeEvent = false;
        }

        /// <summary>
        /// Walks up the parent chain while the colour is Transparent. A Transparent valid colour
        /// takes the parent's BackColor, and if that is also Transparent the grandparent's; when no
        /// parent is left, no colour is set.
        /// </summary>
        private void SetBackColor(Control parent, Color backColor)
        {
            if (backColor.Equals(Color.Transparent))
            {
                if (parent != null)
                {
                    SetBackColor(parent.Parent, parent.BackColor);
                }
                return;
            }
            BackColor = backColor;
        }

        /// <summary>
        /// Releases the ErrorProvider the constructor created and sets the field to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && mErrProv != null)
            {
                mErrProv.Dispose();
                mErrProv = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        public enum ErrorIconPositionEnum { InsideRight, OutsideRight }

        /// <summary>
        /// Carries the range result to ValidationDone handlers. If a handler sets IsValidNumber to
        /// false for a number the ranges accept, ErrorMessage is shown, or the error hint when it
        /// is null.
        /// </summary>
        public class ValidationEventArgs : EventArgs
        {
            public bool IsValidNumber { get; set; }

            public string ErrorMessage { get; set; }
        }
    }
}
