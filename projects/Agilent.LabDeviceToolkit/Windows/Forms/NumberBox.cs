/*
 * NumberBox wraps one inner numeric input: a NumericTextBox, or a NumericComboBox once the
 * replacement list has entries. Most of its properties are forwarded to whichever inner control is
 * current. CreateInputControl swaps the inner control: it copies settings, text, ranges and
 * replacements across, disposes the old control and moves the TextChanged, KeyUp and
 * replacement-list subscriptions to the new one. The replacement list lives on the inner control,
 * so its ContentChanged handler must be re-attached after every swap, and adding or removing
 * replacements is what flips the kind of control. SetValue turns an instrument reply into display
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System.Drawing;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Control to take a numeric input. The 
    /// type of input control shown is automaticaly as a combo box or as a text box depending on the content. 
    /// If no alternative values are given it is a text box. If alternative values are there, the corresponding
    /// items are added to the combo box.
    /// </summary>
    public partial class NumberBox : UserControl
    {
        /// <summary>
        /// Public delegate fields with the same names as the inherited Control events hide those
        /// events; subscribers attach here, and the inner control's events are re-raised through
        /// them.
        /// </summary>
        public EventHandler TextChanged;
        public KeyEventHandler KeyUp;

        /// <summary>
        /// Null only until the constructor's first CreateInputControl call; from then on it is
        /// always a NumericTextBox or a NumericComboBox, because CreateInputControl assigns nothing
        /// else.
        /// </summary>
        private Control _inputControl;
        private object _parameters;
        private System.Windows.Forms.ToolTip _toolTip;
        /// <summary>
        /// Background given to the inner control while editable. It starts as the first inner
        /// control's ValidColor, then follows each opaque BackColor set on the NumberBox.
        /// </summary>
        private System.Drawing.Color _validColor;
        private System.Drawing.Color _readOnlyColor;
        private string _initalDeviceValues = "";

        #region Constructor
        public NumberBox()
        {
            InitializeComponent();
            _toolTip = new ToolTip();

            CreateInputControl(typeof(NumericTextBox));
            // CreateInputControl has already subscribed these handlers, so each -= removes that
            // subscription and the += adds it back, leaving exactly one; the ContentChanged pair
            // below works the same way.
            _inputControl.TextChanged -= new EventHandler(_inputControl_TextChanged);
            _inputControl.TextChanged += new EventHandler(_inputControl_TextChanged);
            _inputControl.KeyUp -= new KeyEventHandler(_inputControl_KeyUp);
            _inputControl.KeyUp += new KeyEventHandler(_inputControl_KeyUp);
            // Subscribed only after the first control exists, so the BackColor set in
            // InitializeComponent reaches that control through the copy in CreateInputControl
            // instead.
            this.BackColorChanged +=new EventHandler(NumberBox_BackColorChanged);
            TextOrNumberReplacements.ContentChanged -= new EventHandler(TextOrNumberReplacements_ContentChanged);
            TextOrNumberReplacements.ContentChanged += new EventHandler(TextOrNumberReplacements_ContentChanged);

            // Assigned after CreateInputControl, which is harmless because the first control is
            // never read-only and the colour is not used before this point.
            _readOnlyColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Like the forwarding properties below, this tests the concrete inner type; the
        /// last-resort value is returned only while _inputControl is null, which happens only
        /// inside the constructor's first CreateInputControl call.
        /// </summary>
        public System.Globalization.CultureInfo Culture
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).Culture;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).Culture;
                }
                return System.Globalization.CultureInfo.CurrentCulture;
            }
            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).Culture = value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).Culture = value;
                }
            }
        }

        public NumericValue Value
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).Value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).Value;
                }
                return new NumericValue();
            }
        }

        public System.Globalization.NumberStyles NumberStyles
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).NumberStyles;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).NumberStyles;
                }
                return System.Globalization.NumberStyles.Number;
            }
            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).NumberStyles = value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).NumberStyles = value;
                }
            }
        }

        public bool IsValidNumber
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).IsValidNumber;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).IsValidNumber;
                }
                return false;
            }
        }

        public bool ErrorCaptureFocus
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).ErrorCaptureFocus;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).ErrorCaptureFocus;
                }
                return false;
            }
            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).ErrorCaptureFocus = value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).ErrorCaptureFocus = value;
                }
            }
        }

        public System.Drawing.Color ReadOnlyColor
        {
            get
            {
                return _readOnlyColor;
            }
            set
            {
                // Re-assigning ReadOnly its current value makes its setter run again, so a new
                // colour shows at once on a read-only box; on an editable box the setter just
                // re-applies _validColor.
                _readOnlyColor = value;
                bool read = this.ReadOnly;
               this.ReadOnly = read;
            }
        }

        public System.Drawing.Color ErrorColor
        {
            
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).ErrorColor;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).ErrorColor;
                }
                return System.Drawing.Color.Transparent;
            }

            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).ErrorColor = value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).ErrorColor = value;
                }
            }
        }

        /// <summary>
        /// Values are converted to and from the inner controls' own enums by casting, that is by
        /// underlying number, so the members must stay in the same order in all three enums.
        /// </summary>
        public enum ErrorIconPositionEnum { InsideRight, OutsideRight }

        [Category("RangeErrorHandling")]
        [Description("Position of the error icon in case of invalid value")]
        public ErrorIconPositionEnum ErrorIconPosition
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (ErrorIconPositionEnum)(_inputControl as NumericTextBox).ErrorIconPosition;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (ErrorIconPositionEnum)(_inputControl as NumericComboBox).ErrorIconPosition;
                }
                return ErrorIconPositionEnum.OutsideRight;
            }
            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).ErrorIconPosition = (Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum)value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).ErrorIconPosition = (Agilent.LabDeviceToolkit.Windows.Forms.NumericComboBox.ErrorIconPositionEnum)value;
                }
            }
        }

        public ErrorProvider ErrorProvider
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).ErrorProvider;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).ErrorProvider;
                }
                return new ErrorProvider(this);
            }
        }

        public bool TextReplacementKeptWhileFocused
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).TextReplacementKeptWhileFocused;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).TextReplacementKeptWhileFocused;
                }
                return false;
            }
            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).TextReplacementKeptWhileFocused = value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).TextReplacementKeptWhileFocused = value;
                }
            }
        }

        public bool ValidateOnTextChange
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).ValidateOnTextChange;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).ValidateOnTextChange;
                }
                return false;
            }
            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).ValidateOnTextChange = value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).ValidateOnTextChange = value;
                }
            }
        }

        /// <summary>
        /// Declared with new, so code holding the box as a Control or UserControl reads the base
        /// Text, not the inner control's text.
        /// </summary>
        public new string Text
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).Text;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).Text;
                }
                return "";
            }
            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).Text = value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).Text = value;
                }
            }
        }

        public bool ReadOnly
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).ReadOnly;
                }
                else if (_inputControl is NumericComboBox)
                {
                    // A combo box counts as read-only when its style is DropDownList, where the
                    // user can only pick listed items and cannot type.
                    return ((_inputControl as NumericComboBox).DropDownStyle == ComboBoxStyle.DropDownList);
                }
                return false;
            }
            set
            {
                // The colour is chosen before the type check, _readOnlyColor when read-only and
                // _validColor otherwise, and either kind of inner control receives it as
                // ValidColor.
                System.Drawing.Color col = _validColor;
                if (value == true)
                    col = _readOnlyColor;

                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).ReadOnly = value;
                    (_inputControl as NumericTextBox).ValidColor = col;
                }
                else if (_inputControl is NumericComboBox)
                {
                    if (value == true)
                    {
                        (_inputControl as NumericComboBox).DropDownStyle = ComboBoxStyle.DropDownList;
                    }
                    else
                    {
                        (_inputControl as NumericComboBox).DropDownStyle = ComboBoxStyle.DropDown;
                    }
                    (_inputControl as NumericComboBox).ValidColor = col;
                }
            }
        }

        public double Number
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).Number;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).Number;
                }
                return double.NaN;
            }

            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).Number = value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).Number = value;
                }
            }
        }

        /// <summary>
        /// The list belongs to the inner control; each swap in CreateInputControl copies its
        /// entries to the new control and moves the ContentChanged subscription there.
        /// </summary>
        public TextReplacementList TextOrNumberReplacements
        {
            get
            {
                if (_inputControl is NumericTextBox)
                {
                    return (_inputControl as NumericTextBox).TextOrNumberReplacements;
                }
                else if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).TextOrNumberReplacements;
                }
                return new TextReplacementList();
            }
        }

        /// <summary>
        /// Access the items in the drop down list if such list is present. Else the items collection will be empty.
        /// </summary>
        public ComboBox.ObjectCollection Items
        {
            get
            {
                if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).Items;
                }
                else
                {
                    // For a text box a fresh collection with no owner is built on each call, so it
                    // never holds anything from the control.
                    return new ComboBox.ObjectCollection(null);
                }
            }
        }

        public Control InputControl
        {
            get
            {
                return _inputControl;
            }
        }

        public Type InputControlType
        {
            get
            {
                if (_inputControl == null)
                    return null;
                return _inputControl.GetType();
            }
            set
            {
                // Any type other than NumericComboBox, null included, produces a NumericTextBox,
                // because CreateInputControl only compares the value with typeof(NumericComboBox).
                CreateInputControl(value);
            }
        }

        public object Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        public string InitalDeviceValues
        {
            get { return _initalDeviceValues; }
            set { _initalDeviceValues = value; }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Shows an instrument reply. The reply is always parsed with the invariant culture, so a
        /// dot is the decimal separator, and text that does not parse becomes NaN.
        /// NumberStyles.Number with AllowExponent accepts a sign, thousands separators, a decimal
        /// point and an exponent, so "1E-3" gives 0.001 on the formatted path.
        /// </summary>
        public void SetValue(string instrumentReplyValue, string format)
        {
            // Parsing runs on both paths, but the parsed value is only used on the formatted path
            // below.
            double value = 0.0;
            if (!Double.TryParse(instrumentReplyValue, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out value))
            {
                value = Double.NaN;
            }
            // With no format the reply is shown as received, with only its separator adapted;
            // Float style lets the inner control accept a sign, decimals and an exponent.
            if (String.IsNullOrEmpty(format))
            {
                NumberStyles = System.Globalization.NumberStyles.Float;
                if (String.IsNullOrEmpty(instrumentReplyValue))
                {
                    Text = "";
                }
                else
                {
                    // Every dot becomes the current culture's decimal separator: reply "2.50"
                    // shows as "2,50" under a comma culture and stays "2.50" under en-US. This
                    // uses CurrentCulture, not the Culture property.
                    Text = instrumentReplyValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }
                return;
            }

            // A format containing a dot, such as "0.00", selects Float; any other, such as "0",
            // selects Integer. The style is set before Text on both paths.
            if (format.Contains("."))
            {
                NumberStyles = System.Globalization.NumberStyles.Float;
            }
            else
            {
                NumberStyles = System.Globalization.NumberStyles.Integer;
            }
            // ToString uses the current culture: "3.14159" with "0.00" gives "3.14" ("3,14" under
            // a comma culture), and "12.7" with "0" gives "13". An unparsable reply formats NaN,
            // giving the culture's NaN symbol.
            Text = value.ToString(format);
        }

        public void SetErrorHint(string value)
        {
            if (_inputControl is NumericTextBox)
            {
                (_inputControl as NumericTextBox).ErrorHint = value;
            }
            else if (_inputControl is NumericComboBox)
            {
                (_inputControl as NumericComboBox).ErrorHint = value;
            }
        }
        #endregion

        #region Private Methods
        private void NumberBox_BackColorChanged(object sender, EventArgs e)
        {
            if (_inputControl != null)
            {
                try
                {
                    // Transparent is ignored, so _validColor and the inner control's ValidColor
                    // keep the last opaque background.
                    if (BackColor != Color.Transparent)
                    {
                        _validColor = BackColor;
                        if (_inputControl is NumericTextBox)
                        {
                            (_inputControl as NumericTextBox).ValidColor = BackColor;
                        }
                        else if (_inputControl is NumericComboBox)
                        {            
                            (_inputControl as NumericComboBox).ValidColor = BackColor;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Runs when the current inner control's replacement list changes: a non-empty list needs a
        /// combo box and an empty one a text box. CreateInputControl does nothing when the kind
        /// already matches.
        /// </summary>
        private void TextOrNumberReplacements_ContentChanged(object sender, EventArgs e)
        {
            if (TextOrNumberReplacements.Count > 0)
            {
                CreateInputControl(typeof(NumericComboBox));
                // Items is read after the swap, so it refers to the new combo box; clearing first
                // keeps the items equal to the replacement texts instead of appending them again
                // on every change.
                Items.Clear();
                foreach (TextOrNumberReplacement item in TextOrNumberReplacements)
                {
                    Items.Add(item.Text);
                    
                    // Each text is measured on one line, with unlimited room, in the NumberBox
                    // font. DropDownWidth only grows, so after entries measuring 40 and 90 pixels
                    // it is at least 90.
                    Size textSize = TextRenderer.MeasureText(item.Text, Font,
                        new System.Drawing.Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine);

                    if ((_inputControl as NumericComboBox).DropDownWidth < textSize.Width)
                    {
                        (_inputControl as NumericComboBox).DropDownWidth = textSize.Width;
                    }
                }
            }
            else
            {
                CreateInputControl(typeof(NumericTextBox));
            }
        }


        /// <summary>
        /// The inner control is passed on as sender, while TextChanged below passes the NumberBox
        /// itself.
        /// </summary>
        private void _inputControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null)
            {
                KeyUp(sender, e);
            }
        }

        private void _inputControl_TextChanged(object sender, System.EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
            if (_toolTip != null)
            {
                // After re-raising, the tooltip on the inner control is set to its current text,
                // so hovering shows the whole value.
                _toolTip.SetToolTip((Control)sender, ((Control)sender).Text);
            }
        }

        private void CreateInputControl(Type type)
        {
            // Rebuilds only when there is no control yet or the current one is of the other kind.
            // Any requested type that is not NumericComboBox counts as NumericTextBox, so asking
            // again for the current kind does nothing.
            if (_inputControl == null || _inputControl.GetType() != (type == typeof(NumericComboBox) ? typeof(NumericComboBox) : typeof(NumericTextBox)))
            {
                // Read before the swap because the ReadOnly getter asks the old control; on the
                // first call it yields false.
                bool readOnly = this.ReadOnly;
                if (type == typeof(NumericComboBox))
                {
                    NumericComboBox inputCtrl = new NumericComboBox();
                    if (_inputControl != null)
                    {
                        if (_inputControl is NumericComboBox)
                        {
                            (_inputControl as NumericComboBox).DropDown -= new EventHandler(_inputControl_DropDown);
                        }

                        // Handlers leave the old control and its list before anything is copied
                        // and are attached to the new control only at the end, so neither the
                        // AddRange nor the Text copy below re-enters this class's handlers.
                        _inputControl.TextChanged -= new EventHandler(_inputControl_TextChanged);
                        _inputControl.KeyUp -= new KeyEventHandler(_inputControl_KeyUp);
                        TextOrNumberReplacements.ContentChanged -= new EventHandler(TextOrNumberReplacements_ContentChanged);

                        // The guard ensures the old control is a NumericTextBox on this branch, so
                        // these as-casts always find it.
                        inputCtrl.Culture = (_inputControl as NumericTextBox).Culture;
                        inputCtrl.ErrorCaptureFocus = (_inputControl as NumericTextBox).ErrorCaptureFocus;
                        inputCtrl.ErrorColor = (_inputControl as NumericTextBox).ErrorColor;
                        inputCtrl.ErrorHint = (_inputControl as NumericTextBox).ErrorHint;
                        inputCtrl.ErrorIconPosition = (NumericComboBox.ErrorIconPositionEnum)(_inputControl as NumericTextBox).ErrorIconPosition;
                        inputCtrl.NumberRanges.AddRange((_inputControl as NumericTextBox).NumberRanges);
                        inputCtrl.NumberStyles = (_inputControl as NumericTextBox).NumberStyles;
                        inputCtrl.Text = (_inputControl as NumericTextBox).Text;
                        inputCtrl.TextOrNumberReplacements.AddRange((_inputControl as NumericTextBox).TextOrNumberReplacements);
                        inputCtrl.TextReplacementKeptWhileFocused = (_inputControl as NumericTextBox).TextReplacementKeptWhileFocused;
                        inputCtrl.ValidateOnTextChange = (_inputControl as NumericTextBox).ValidateOnTextChange;

                        // DropDown is hooked only when replacing a control; the constructor always
                        // builds a text box first, so every combo box passes through here.
                        inputCtrl.DropDown += new EventHandler(_inputControl_DropDown);
                    }

                    // _validColor starts from the first control's default valid colour only.
                    if (_inputControl == null)
                        _validColor = inputCtrl.ValidColor;
                    // The old control leaves Controls and is disposed before the new one is added
                    // and docked to fill the NumberBox.
                    this.Controls.Remove(_inputControl);
                    if (_inputControl != null)
                        _inputControl.Dispose();
                    _inputControl = inputCtrl;
                    this.Controls.Add(_inputControl);
                    _inputControl.Dock = DockStyle.Fill;
                    _inputControl.Parent = this;

                    // TextOrNumberReplacements now resolves to the new control's list, so
                    // ContentChanged is attached to that list.
                    _inputControl.TextChanged += new EventHandler(_inputControl_TextChanged);
                    _inputControl.KeyUp += new KeyEventHandler(_inputControl_KeyUp);
                    TextOrNumberReplacements.ContentChanged += new EventHandler(TextOrNumberReplacements_ContentChanged);
                }
                else
                {
                    // Mirror of the combo branch for switching back to a text box; here the guard
                    // ensures the old control is a NumericComboBox, so the casts below always find
                    // it.
                    NumericTextBox inputCtrl = new NumericTextBox();
                    if (_inputControl != null)
                    {
                        _inputControl.TextChanged -= new EventHandler(_inputControl_TextChanged);
                        _inputControl.KeyUp -= new KeyEventHandler(_inputControl_KeyUp);
                        TextOrNumberReplacements.ContentChanged -= new EventHandler(TextOrNumberReplacements_ContentChanged);

                        inputCtrl.Culture = (_inputControl as NumericComboBox).Culture;
                        inputCtrl.ErrorCaptureFocus = (_inputControl as NumericComboBox).ErrorCaptureFocus;
                        inputCtrl.ErrorColor = (_inputControl as NumericComboBox).ErrorColor;
                        inputCtrl.ErrorHint = (_inputControl as NumericComboBox).ErrorHint;
                        inputCtrl.ErrorIconPosition = (NumericTextBox.ErrorIconPositionEnum)(_inputControl as NumericComboBox).ErrorIconPosition;
                        inputCtrl.NumberRanges.AddRange((_inputControl as NumericComboBox).NumberRanges);
                        inputCtrl.NumberStyles = (_inputControl as NumericComboBox).NumberStyles;
                        inputCtrl.Text = (_inputControl as NumericComboBox).Text;
                        inputCtrl.TextOrNumberReplacements.AddRange((_inputControl as NumericComboBox).TextOrNumberReplacements);
                        inputCtrl.TextReplacementKeptWhileFocused = (_inputControl as NumericComboBox).TextReplacementKeptWhileFocused;
                        inputCtrl.ValidateOnTextChange = (_inputControl as NumericComboBox).ValidateOnTextChange;
                    }

                    if (_inputControl == null)
                        _validColor = inputCtrl.ValidColor;
                    this.Controls.Remove(_inputControl);
                    if (_inputControl != null)
                        _inputControl.Dispose();
                    _inputControl = inputCtrl;
                    this.Controls.Add(_inputControl);
                    _inputControl.Dock = DockStyle.Fill;
                    _inputControl.Parent = this;
                    // Only this branch copies the NumberBox BackColor onto the new inner control.
                    _inputControl.BackColor = BackColor;

                    _inputControl.TextChanged += new EventHandler(_inputControl_TextChanged);
                    _inputControl.KeyUp += new KeyEventHandler(_inputControl_KeyUp);
                    TextOrNumberReplacements.ContentChanged += new EventHandler(TextOrNumberReplacements_ContentChanged);
                }
                // Only a read-only state needs carrying over; an editable control keeps its colours.
                if (readOnly)
                    this.ReadOnly = readOnly;
            }
        }

        /// <summary>
        /// Runs on every opening and widens the list to fit the widest item in the combo box's
        /// font, never narrowing it. Items are cast to string, which holds for the replacement
        /// texts this class adds.
        /// </summary>
        private void _inputControl_DropDown(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                foreach (object item in comboBox.Items)
                {
                    Size textSize = TextRenderer.MeasureText((string)item, comboBox.Font);
                    if (textSize.Width > comboBox.DropDownWidth)
                    {
                        comboBox.DropDownWidth = textSize.Width;
                    }
                }
            }
        }
        #endregion
    }
}
