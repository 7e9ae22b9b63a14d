/*
 * Combo box that keeps a NumericValue object in step with its Text. User text is copied into the
 * NumericValue, which validates it and may replace it, and the NumericValue's own text changes are
 * copied back. The flags mIgnoreTextChangeEvent and mIgnoreNumericValueTextChangedEvent are set
 * around each copy so the two TextChanged handlers do not feed each other. With
 * ValidateOnTextChange the check runs per change; otherwise validation is disabled while typing
 * and runs on Leave. The NumericValue's Validated event drives the error icon, the back color and
 * ValidationDone; replaced text is shown only without focus unless TextReplacementKeptWhileFocused
 * is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    [ToolboxBitmap(typeof(NumericComboBox))]
    public class NumericComboBox : System.Windows.Forms.ComboBox
    {
        /// <summary>
        /// Holds the text, number, ranges and replacements; the numeric properties of the control
        /// delegate to it.
        /// </summary>
        private NumericValue mNumericValue = new NumericValue();

        /// <summary>
        /// Backs ErrorCaptureFocus: when true, Validating is cancelled for invalid text so focus
        /// stays in the control.
        /// </summary>
        private bool mNoFocusSwitchForInvalidValues;

        /// <summary>
        /// Backs ValidateOnTextChange.
        /// </summary>
        private bool mValidationDuringKeyUp;

        private bool mTextReplacementKeptWhileFocused;

        /// <summary>
        /// Set while the control writes its own Text, so NumericComboBox_TextChanged returns at
        /// once instead of treating it as user input.
        /// </summary>
        private bool mIgnoreTextChangeEvent;

        /// <summary>
        /// Set while Text is pushed into mNumericValue, so mNumericValue_TextChanged does not write
        /// it straight back.
        /// </summary>
        private bool mIgnoreNumericValueTextChangedEvent;

        /// <summary>
        /// Enables stepping the number in NumericComboBox_MouseWheel.
        /// </summary>
        private bool mMouseWheelNumberAlternation;

        /// <summary>
        /// Amount added or subtracted per wheel event; starts as the system scroll-lines setting.
        /// </summary>
        private double mMouseWheelDelta;

        private string mErrorHint;

        /// <summary>
        /// Transparent leaves BackColor unchanged when the value is invalid.
        /// </summary>
        private Color mErrorColor = Color.Transparent;

        private ErrorProvider mErrProv;

        private ErrorIconPositionEnum mErrorIconPosition = ErrorIconPositionEnum.OutsideRight;

        private Color mValidColor;

        /// <summary>
        /// Raised after each validation reported by mNumericValue, carrying whether the value is
        /// valid.
        /// </summary>
        [Category("RangeCheck")]
        public event EventHandler<NumericComboBox.ValidationEventArgs> ValidationDone;

        #region constructors

        public NumericComboBox()
        {
            mNumericValue.Validated += new EventHandler(mNumericValue_Validated);
            mNumericValue.ValidateWhileDisabled += new EventHandler(mNumericValue_ValidateWhileDisabled);
            mNumericValue.TextChanged += new EventHandler(mNumericValue_TextChanged);

            InitializeComponent();

            // The BackColor at construction becomes the valid color, so clearing an error restores
            // it unless ValidColor is set later.
            mValidColor = BackColor;
            Validating += new CancelEventHandler(NumericTextBox_Validating);

            mErrProv = new ErrorProvider();
            Enter += new EventHandler(NumericComboBox_Enter);
            Leave += new EventHandler(NumericComboBox_Leave);
            mMouseWheelDelta = SystemInformation.MouseWheelScrollLines;
            MouseWheel += new MouseEventHandler(NumericComboBox_MouseWheel);
            TextChanged += new EventHandler(NumericComboBox_TextChanged);
        }

        /// <summary>
        /// When wheel stepping is enabled, parses the current text and sets Number one step up or
        /// down by wheel direction. Text "10" with a step of 3 gives 13 for a forward roll and 7
        /// for a backward one. Text that does not parse as a double is left alone.
        /// </summary>
        private void NumericComboBox_MouseWheel(object sender, MouseEventArgs e)
        {
            double inc;

            if (this.mMouseWheelNumberAlternation)
            {
                // Only the sign matters: a positive Delta with a positive scroll-lines setting
                // takes the increment branch.
                if (0 < e.Delta * SystemInformation.MouseWheelScrollLines / 120.0)
                {
                    if (double.TryParse(this.Text, out inc))
                    {
                        this.Number = inc + this.mMouseWheelDelta;
                        this.mIgnoreTextChangeEvent = true;
                        // Number writes through mNumericValue; its text is copied back with the
                        // control's TextChanged handler suppressed, so it is not re-parsed as
                        // input.
                        this.Text = this.mNumericValue.Text;
                        this.mIgnoreTextChangeEvent = false;
                        return;
                    }
                }
                else
                {
                    if (double.TryParse(this.Text, out inc))
                    {
                        this.Number = inc - this.mMouseWheelDelta;
                        this.mIgnoreTextChangeEvent = true;
                        this.Text = this.mNumericValue.Text;
                        this.mIgnoreTextChangeEvent = false;
                    }
                }
            }
        }

        #endregion
        #region event handler

        private void NumericComboBox_Leave(object sender, EventArgs e)
        {
            if (!ValidateOnTextChange)
            {
                // With per-change validation off, validation was disabled while typing; it is
                // re-enabled and run once as focus leaves.
                mNumericValue.ValidationDisabled = false;
                mNumericValue.DoValidation();
            }
            // Shows the replacement text after editing, unless it was already kept visible while
            // focused.
            if (mNumericValue.IsCurrentlyReplaced && !mTextReplacementKeptWhileFocused)
            {
                Text = mNumericValue.Text;
            }
        }

        /// <summary>
        /// Restores the text the user originally typed so it can be edited, then selects it all.
        /// </summary>
        private void NumericComboBox_Enter(object sender, EventArgs e)
        {
            if (mNumericValue.IsCurrentlyReplaced && !mTextReplacementKeptWhileFocused)
            {
                Text = mNumericValue.OriginalText;
            }
            SelectAll();
        }

        /// <summary>
        /// Called from Dispose regardless of disposing; detaches the Validating handler and drops
        /// the ErrorProvider reference.
        /// </summary>
        private void DisposeEventHandler()
        {
            Validating -= new CancelEventHandler(NumericTextBox_Validating);
            mErrProv = null;
        }

        /// <summary>
        /// Mirrors NumericValue text changes into the combo box through base.Text, with the
        /// control's own handler suppressed. While focused, replaced text is not shown unless
        /// TextReplacementKeptWhileFocused is set, so input is not overwritten mid-edit.
        /// </summary>
        private void mNumericValue_TextChanged(object sender, EventArgs e)
        {
            if (mIgnoreNumericValueTextChangedEvent)
            {
                return;
            }
            if (!mNumericValue.IsCurrentlyReplaced || !Focused || mTextReplacementKeptWhileFocused)
            {
                mIgnoreTextChangeEvent = true;
                base.Text = mNumericValue.Text;
                mIgnoreTextChangeEvent = false;
            }
        }

        /// <summary>
        /// Invalid shows the icon, padded per mErrorIconPosition, with GetErrorHint as tooltip and
        /// the error color; valid clears the icon and restores mValidColor. ValidationDone fires in
        /// both cases.
        /// </summary>
        private void mNumericValue_Validated(object sender, EventArgs e)
        {
            if (!mNumericValue.Valid)
            {
                switch (mErrorIconPosition)
                {
                    case ErrorIconPositionEnum.InsideRight:
                        mErrProv.SetIconPadding(this, -mErrProv.Icon.Width - 1);
                        break;
                    case ErrorIconPositionEnum.OutsideRight:
                        mErrProv.SetIconPadding(this, 1);
                        break;
                }
                mErrProv.SetError(this, GetErrorHint());
                if (Color.Transparent != mErrorColor)
                {
                    BackColor = mErrorColor;
                }
            }
            else
            {
                mErrProv.Clear();
                mErrProv.SetError(this, "");
                SetBackColor(Parent, mValidColor);
            }
            if (ValidationDone != null) { 
                ValidationEventArgs args = new ValidationEventArgs();
                args.IsValidNumber = mNumericValue.Valid;
                ValidationDone(this, args);
            }
        }

        /// <summary>
        /// Fired instead of Validated while validation is disabled; clears the error display so a
        /// stale error does not linger during typing.
        /// </summary>
        private void mNumericValue_ValidateWhileDisabled(object sender, EventArgs e)
        {
            mErrProv.Clear();
            mErrProv.SetError(this, "");
            SetBackColor(Parent, mValidColor);
        }

        /// <summary>
        /// Pushes Text into mNumericValue with echo suppressed, then reads Valid. Invalid text
        /// cancels the focus change only if ErrorCaptureFocus is set; valid text is replaced by
        /// mNumericValue's version, which may be reformatted or replaced.
        /// </summary>
        private void NumericTextBox_Validating(object sender, CancelEventArgs e)
        {
            mIgnoreNumericValueTextChangedEvent = true;
            mNumericValue.Text = Text;
            if (!mNumericValue.Valid)
            {
                if (mNoFocusSwitchForInvalidValues)
                {
                    e.Cancel = true;
                }
            }
            else
            {
                Text = mNumericValue.Text;
            }
            mIgnoreNumericValueTextChangedEvent = false;
        }

        /// <summary>
        /// Ignored when the control itself set Text. With ValidateOnTextChange each change is
        /// pushed and validated at once; otherwise validation is switched off and the text is
        /// stored unchecked until Leave.
        /// </summary>
        private void NumericComboBox_TextChanged(object sender, EventArgs e)
        {
            if (mIgnoreTextChangeEvent)
            {
                return;
            }
            if (mValidationDuringKeyUp)
            {
                mIgnoreNumericValueTextChangedEvent = true;
                mNumericValue.Text = Text;
                // A replacement is shown immediately only when it cannot disturb typing: the
                // control is unfocused, or replacements are kept while focused.
                if (mNumericValue.IsCurrentlyReplaced)
                {
                    if (!Focused || mTextReplacementKeptWhileFocused)
                    {
                        mIgnoreTextChangeEvent = true;
                        base.Text = mNumericValue.Text;
                        mIgnoreTextChangeEvent = false;
                    }
                }
                mIgnoreNumericValueTextChangedEvent = false;
            }
            else
            {
                mNumericValue.ValidationDisabled = true;
                mNumericValue.SetTextWithoutValidation(Text);
            }
        }

        #endregion

        #region Properties and embedded types

        /// <summary>
        /// Gets an object that holds the text, the number, the ranges etc.
        /// </summary>
        [Category("RangeCheck")]
        [Browsable(false)]
        [Description("Object containing text and number, ranges, ...")]
        public NumericValue Value
        {
            get { return mNumericValue; }
        }

        [Category("RangeErrorHandling")]
        [Description("Position of the error icon in case of invalid value")]
        public ErrorIconPositionEnum ErrorIconPosition
        {
            get
            {
                return mErrorIconPosition;
            }
            // If the combo box has text but mNumericValue has none yet, the text is copied in
            // first, so the revalidation that repositions the icon checks the real input.
            set
            {
                mErrorIconPosition = value;
                if (!String.IsNullOrEmpty(Text) && String.IsNullOrEmpty(mNumericValue.Text))
                {
                    mIgnoreNumericValueTextChangedEvent = true;
                    mNumericValue.Text = Text;
                    mIgnoreNumericValueTextChangedEvent = false;
                }
                mNumericValue.DoValidation();
            }
        }

        [Category("RangeCheck")]
        [Description("List of valid number ranges")]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [DefaultValue(false)]
        public NumericValue.RangeList NumberRanges
        {
            get
            {
                // The live list owned by mNumericValue; designer serialization writes its content,
                // since there is no setter.
                return mNumericValue.Ranges;
            }
        }

        [Description("Used for validation, conversion and creation of visible strings")]
        public CultureInfo Culture
        {
            get
            {
                return mNumericValue.Culture;
            }
            set
            {
                mNumericValue.Culture = value;
            }
        }

        [Category("RangeErrorHandling"), Description("BackColor in case of invalid value")]
        public Color ErrorColor
        {
            get { return mErrorColor; }
            set
            {
                mErrorColor = value;
                // Revalidation reapplies the new color to a value that is already invalid.
                mNumericValue.DoValidation();
            }
        }

        [Category("RangeErrorHandling")]
        [Description("BackColor in case of valid value")]
        public Color ValidColor
        {
            get
            {
                return mValidColor;
            }
            set
            {
                mValidColor = value;
                // Applied immediately only for a valid value; an invalid one keeps ErrorColor
                // until the next valid result.
                if (IsValidNumber)
                {
                    SetBackColor(Parent, mValidColor);
                }
            }
        }

        [Category("RangeCheck"), Description("Number styles used for validation")]
        public NumberStyles NumberStyles
        {
            get
            {
                return mNumericValue.NumberStyles;
            }
            set
            {
                mNumericValue.NumberStyles = value;
            }
        }

        [Category("RangeErrorHandling"), Description("The ErrorProvider object used in case of an invalid value")]
        public ErrorProvider ErrorProvider
        {
            get
            {
                return mErrProv;
            }
        }

        [Category("RangeCheck"), Description("If true validation is done immediately each time the value of the Text property changes")]
        public bool ValidateOnTextChange
        {
            get
            {
                return mValidationDuringKeyUp;
            }
            // The order matters. Enabling clears ValidationDisabled before assigning Text, so that
            // assignment is validated. Disabling stores the text unvalidated first, then disables
            // validation.
            set
            {
                mValidationDuringKeyUp = value;
                if (mValidationDuringKeyUp)
                {
                    mNumericValue.ValidationDisabled = false;
                    mNumericValue.Text = Text;
                    return;
                }
                mNumericValue.SetTextWithoutValidation(Text);
                mNumericValue.ValidationDisabled = true;
            }
        }

        [Category("RangeErrorHandling")]
        [Description("Text that appears in the tooltip in case of an invalid value")]
        public string ErrorHint
        {
            get
            {
                // In the designer only the stored hint is returned; at run time an empty hint is
                // filled from the ranges.
                if (DesignMode)
                {
                    return mErrorHint;
                }
                return GetErrorHint();
            }
            set
            {
                mErrorHint = value;
            }
        }

        /// <summary>
        /// A non-empty custom hint wins; otherwise the hint is the range list formatted with
        /// Culture.
        /// </summary>
        string GetErrorHint()
        {
            if (!String.IsNullOrEmpty(mErrorHint))
            {
                return mErrorHint;
            }
            return mNumericValue.Ranges.ToString(Culture);
        }

        [Category("RangeCheck")]
        [Description("Content of the Text property, converted to number (NaN if invalid)")]
        public double Number
        {
            get
            {
                return mNumericValue.ToDouble();
            }
            // NaN is ignored and leaves the text unchanged. Other values are formatted with the
            // NumericValue's culture and assigned to its text, which reaches the combo box through
            // mNumericValue_TextChanged.
            set
            {
                if (!Double.IsNaN(value))
                {
                    mNumericValue.Text = value.ToString(mNumericValue.Culture);
                }
            }
        }

        [Bindable(true)]
        [Description("True if the Text property represents a valid number"), Category("RangeCheck")]
        public bool IsValidNumber
        {
            get
            {
                return mNumericValue.Valid;
            }
        }

        [Bindable(true)]
        [Category("RangeErrorHandling")]
        [Description("If number is invalid, do not allow focus changes")]
        public bool ErrorCaptureFocus
        {
            get
            {
                return mNoFocusSwitchForInvalidValues;
            }
            set
            {
                // Revalidating refreshes the error display for the new setting.
                mNoFocusSwitchForInvalidValues = value;
                mNumericValue.DoValidation();
            }
        }

        [Browsable(true)]
        [Editor("CollectionEditor", "UITypeEditor")]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [Description("A list of pairs of numbers and strings that is used to replace specific number values or strings in user inputs")]
        public TextReplacementList TextOrNumberReplacements
        {
            get { return mNumericValue.NumberReplacements; }
        }

        [Bindable(true)]
        [Category("Text Replacement")]
        [Description("If true, text gets replaced even though control has focus")]
        public bool TextReplacementKeptWhileFocused
        {
            get { return mTextReplacementKeptWhileFocused; }
            set { mTextReplacementKeptWhileFocused = value; }
        }

        #endregion

        #region private

        /// <summary>
        /// Same parent-chain resolution as in the text box: a Transparent color is replaced by the
        /// parent's BackColor, climbing further while that is Transparent too.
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

        #endregion

        /// <summary>
        /// Filled by mNumericValue_Validated; the internal setter leaves event consumers read-only.
        /// </summary>
        public class ValidationEventArgs : EventArgs
        {

            private bool mValid;

            public bool IsValidNumber
            {
                get { return mValid; }
                internal set { mValid = value; }
            }

            public ValidationEventArgs()
            {
                mValid = false;
            }
        }


        #region dispose methods

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// mErrProv is disposed only when disposing is true, but DisposeEventHandler runs on both
        /// paths, after it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && mErrProv != null)
            {
                mErrProv.Dispose();
            }
            DisposeEventHandler();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion dispose methods
        /// <summary>
        /// InsideRight overlays the icon on the control's right edge; OutsideRight places it one
        /// pixel outside.
        /// </summary>
        public enum ErrorIconPositionEnum {InsideRight, OutsideRight}
    }
}
