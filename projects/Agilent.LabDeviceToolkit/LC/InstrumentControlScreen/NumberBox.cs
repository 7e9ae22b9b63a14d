using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AgilentGraph;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen {
    /// <summary>
    /// A numeric input control that hosts either a NumericTextBox or a NumericComboBox.
    /// </summary>
    public class NumberBox : UserControl {
        #region Events
        /// <summary>
        /// Occurs when the textbox Text changed
        /// </summary>
        public new EventHandler TextChanged = null;
        /// <summary>
        /// Occurs when an item is selected.
        /// </summary>
        public new EventHandler SelectedIndexChanged = null;
        /// <summary>
        /// Occurs when a key is released in the input control
        /// </summary>
        public new KeyEventHandler KeyUp = null;
        #endregion
        #region Members
        /// <summary>
        /// The valid color
        /// </summary>
        private Color _validColor;
        /// <summary>
        /// The readonly color
        /// </summary>
        private Color _readOnlyColor;
        /// <summary>
        /// The actual input control
        /// </summary>
        private Control _inputControl = null;
        /// <summary>
        /// The Parameters
        /// </summary>
        private object _parameters = null;
        /// <summary>
        /// The inital device values
        /// </summary>
        private string _initalDeviceValues = "";
        /// <summary>
        /// The tool tip for NumericTextBox or NumericComboBox.
        /// </summary>
        private ToolTip _toolTip = null;
        /// <summary>
        /// The turn to readonly flag
        /// </summary>
        private bool readOnly = false;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Error icon position
        /// </summary>
        public enum ErrorIconPositionEnum { InsideRight, OutsideRight }
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NumberBox"/> class.
        /// </summary>
        public NumberBox() : base()
        {
            InitializeComponent();
            _toolTip = new ToolTip();
            //create default control
            this.CreateInputControl(typeof(NumericTextBox));
            // InitializeComponent set BackColor before this handler was attached; the text box
            // took that color through CreateInputControl instead.
            this.BackColorChanged += this.NumberBox_BackColorChanged;
            // Set after the first CreateInputControl; that call ran with readOnly false, so it
            // only needed _validColor.
            _readOnlyColor = Color.FromKnownColor(KnownColor.Control);
        }
        #endregion
        #region Events Handling
        /// <summary>
        /// Handles the BackColorChanged event of the NumberBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void NumberBox_BackColorChanged(object sender, EventArgs e)
        {
            if (_inputControl != null)
            {
                try
                {
                    // A transparent back color is not forwarded; _validColor and the inner control
                    // keep the previous color.
                    if (this.BackColor == Color.Transparent)
                    {
                        return;
                    }
                    // Remembered so ReadOnly can restore it when read-only is turned off.
                    _validColor = this.BackColor;
                    if (_inputControl is NumericTextBox)
                    {
                        (_inputControl as NumericTextBox).ValidColor = this.BackColor;
                    }
                    else if (_inputControl is NumericComboBox)
                    {
                        (_inputControl as NumericComboBox).ValidColor = this.BackColor;
                    }
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Handles the ContentChanged event of the TextOrNumberReplacements control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TextOrNumberReplacements_ContentChanged(object sender, EventArgs e)
        {
            // Any replacement turns the box into a drop-down of the replacement texts; an empty
            // list turns it back into a text box.
            if (TextOrNumberReplacements.Count > 0)
            {
                // Does nothing when a combo box is already in place; only the items below are then
                // rebuilt.
                this.CreateInputControl(typeof(NumericComboBox));
                // Runs after the switch so Items is the combo box's own collection; in text box
                // mode Items returns a new collection not attached to any control.
                this.Items.Clear();
                foreach (TextOrNumberReplacement temp in TextOrNumberReplacements)
                {
                    this.Items.Add(temp.Text);
                    // Widens the drop-down to the widest replacement text in this control's font
                    // so no entry is cut off; texts measuring 40 and 95 pixels leave DropDownWidth
                    // at 95 or more.
                    System.Drawing.Size textSize = TextRenderer.MeasureText(temp.Text, this.Font, new Size(Int32.MaxValue, Int32.MaxValue), TextFormatFlags.SingleLine);
                    if ((_inputControl as NumericComboBox).DropDownWidth < textSize.Width)
                    {
                        (_inputControl as NumericComboBox).DropDownWidth = textSize.Width;
                    }
                }
            }
            else
            {
                // With no replacements left, the control falls back to a text box, carrying its
                // settings over.
                this.CreateInputControl(typeof(NumericTextBox));
            }
        }
        /// <summary>
        /// Handles the KeyUp event of the _inputControl Ctrl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void _inputControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Events are forwarded only while the window handle exists and the control is not
            // disposed, so nothing is raised before the handle is created or after disposal.
            if (!this.IsHandleCreated || this.IsDisposed)
            {
                // If the window handle is not yet created or has been disposed, we will happily ignore this request
                return;
            }
            if (this.KeyUp != null)
            {
                // The sender is replaced by this NumberBox, so subscribers never see the inner
                // control.
                this.KeyUp(this, e);
            }
        }
        /// <summary>
        /// Handles the TextChanged event of the _inputControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _inputControl_TextChanged(object sender, EventArgs e)
        {
            if (!this.IsHandleCreated || this.IsDisposed)
            {
                // If the window handle is not yet created or has been disposed, we will happily ignore this request
                return;
            }
            if (this.TextChanged != null)
            {
                this.TextChanged(this, e);
            }
            if (_toolTip != null)
            {
                // The tool tip shows the full text, which helps when it is wider than the box.
                _toolTip.SetToolTip((sender as Control), (sender as Control).Text);
            }
        }
        #endregion
        #region Functions
        /// <summary>
        /// Creates the input control.
        /// </summary>
        /// <param name="type">The type.</param>
        private void CreateInputControl(Type type)
        {
            // Rebuilds only when there is no inner control yet or its type differs, so repeated
            // calls with the same type keep the existing control and its state.
            if (this._inputControl == null || _inputControl.GetType() != (type == typeof(NumericComboBox) ? typeof(NumericComboBox) : typeof(NumericTextBox)))
            {
                bool localReadOnly = ReadOnly;
                // Any type other than NumericComboBox produces a NumericTextBox.
                if (type == typeof(NumericComboBox))
                {
                    //remove the current control
                    NumericComboBox temp = new NumericComboBox();
                    if (_inputControl != null)
                    {
                        if (this._inputControl is NumericComboBox)
                        {
                            (_inputControl as NumericComboBox).DropDown -= this._inputControl_DropDown;
                            (_inputControl as NumericComboBox).SelectedIndexChanged -= _inputControl_SelectedIndexChanged;
                        }
                        this._inputControl.TextChanged -= this._inputControl_TextChanged;
                        this._inputControl.KeyUp -= this._inputControl_KeyUp;
                        // The replacement list getter resolves to whichever inner control is
                        // current, so this handler must be detached here, before _inputControl is
                        // reassigned, or it stays attached to the outgoing control's list.
                        this.TextOrNumberReplacements.ContentChanged -= this.TextOrNumberReplacements_ContentChanged;
                        // Culture, error settings, ranges, number styles and text are carried over
                        // from the outgoing text box, so changing the control type keeps what the
                        // caller has configured.
                        temp.Culture = (_inputControl as NumericTextBox).Culture;
                        temp.ErrorCaptureFocus = (_inputControl as NumericTextBox).ErrorCaptureFocus;
                        temp.ErrorColor = (_inputControl as NumericTextBox).ErrorColor;
                        temp.ErrorHint = (_inputControl as NumericTextBox).ErrorHint;
                        temp.ErrorIconPosition = (NumericComboBox.ErrorIconPositionEnum)(_inputControl as NumericTextBox).ErrorIconPosition;
                        temp.NumberRanges.AddRange((_inputControl as NumericTextBox).NumberRanges);
                        temp.NumberStyles = (_inputControl as NumericTextBox).NumberStyles;
                        temp.Text = (_inputControl as NumericTextBox).Text;
                        // Copies the outgoing replacements into the new control so the entries
                        // survive the swap.
                        temp.TextOrNumberReplacements.AddRange((_inputControl as NumericTextBox).TextOrNumberReplacements);
                        temp.TextReplacementKeptWhileFocused = (_inputControl as NumericTextBox).TextReplacementKeptWhileFocused;
                        temp.ValidateOnTextChange = (_inputControl as NumericTextBox).ValidateOnTextChange;
                        temp.DropDown += this._inputControl_DropDown;
                        temp.SelectedIndexChanged += this._inputControl_SelectedIndexChanged;
                    }
                    if (this._inputControl == null)
                    {
                        _validColor = temp.ValidColor;
                    }
                    // The old control is taken off the host before the new one is added and docked
                    // to fill it.
                    this.Controls.Remove(this._inputControl);
                    if (this._inputControl != null)
                    {
                        this._inputControl.Dispose();
                    }
                    this._inputControl = temp;
                    this.Controls.Add(this._inputControl);
                    this._inputControl.Dock = DockStyle.Fill;
                    this._inputControl.Parent = this;
                    this._inputControl.TextChanged += this._inputControl_TextChanged;
                    this._inputControl.KeyUp += this._inputControl_KeyUp;
                    this.TextOrNumberReplacements.ContentChanged += this.TextOrNumberReplacements_ContentChanged;
                }
                else
                {
                    //remove the current control
                    NumericTextBox temp = new NumericTextBox();
                    if (_inputControl != null)
                    {
                        this._inputControl.TextChanged -= this._inputControl_TextChanged;
                        this._inputControl.KeyUp -= this._inputControl_KeyUp;
                        // Same order as the combo branch: detach from the outgoing list while
                        // _inputControl still points at the old control.
                        this.TextOrNumberReplacements.ContentChanged -= this.TextOrNumberReplacements_ContentChanged;
                        // The same settings are carried back from the outgoing combo box when
                        // returning to a text box.
                        temp.Culture = (_inputControl as NumericComboBox).Culture;
                        temp.ErrorCaptureFocus = (_inputControl as NumericComboBox).ErrorCaptureFocus;
                        temp.ErrorColor = (_inputControl as NumericComboBox).ErrorColor;
                        temp.ErrorHint = (_inputControl as NumericComboBox).ErrorHint;
                        temp.ErrorIconPosition = (NumericTextBox.ErrorIconPositionEnum)(_inputControl as NumericComboBox).ErrorIconPosition;
                        temp.NumberRanges.AddRange((_inputControl as NumericComboBox).NumberRanges);
                        temp.NumberStyles = (_inputControl as NumericComboBox).NumberStyles;
                        temp.Text = (_inputControl as NumericComboBox).Text;
                        temp.TextOrNumberReplacements.AddRange((_inputControl as NumericComboBox).TextOrNumberReplacements);
                        temp.TextReplacementKeptWhileFocused = (_inputControl as NumericComboBox).TextReplacementKeptWhileFocused;
                        temp.ValidateOnTextChange = (_inputControl as NumericComboBox).ValidateOnTextChange;
                    }
                    if (this._inputControl == null)
                    {
                        _validColor = temp.ValidColor;
                    }
                    this.Controls.Remove(this._inputControl);
                    if (this._inputControl != null)
                    {
                        this._inputControl.Dispose();
                    }
                    this._inputControl = temp;
                    this.Controls.Add(this._inputControl);
                    this._inputControl.Dock = DockStyle.Fill;
                    this._inputControl.Parent = this;
                    // Only the text box takes the host's back color at creation.
                    this._inputControl.BackColor = this.BackColor;
                    this._inputControl.TextChanged += this._inputControl_TextChanged;
                    this._inputControl.KeyUp += this._inputControl_KeyUp;
                    this.TextOrNumberReplacements.ContentChanged += this.TextOrNumberReplacements_ContentChanged;
                }
                // A fresh control starts with its own defaults; reapplying the stored flag sets
                // its read-only state and writes either _validColor or _readOnlyColor into it.
                this.ReadOnly = this.readOnly;
            }
        }
        /// <summary>
        /// Handles the SelectedIndexChanged event of the _inputControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _inputControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.IsHandleCreated || this.IsDisposed)
            {
                // If the window handle is not yet created or has been disposed, we will happily ignore this request
                return;
            }
            if (this.SelectedIndexChanged != null)
            {
                // Raised with new EventArgs; the inner control's arguments are not passed on.
                this.SelectedIndexChanged(this, new EventArgs());
            }
        }
        /// <summary>
        /// Handles the DropDown event of the _inputControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _inputControl_DropDown(object sender, EventArgs e)
        {
            if (!this.IsHandleCreated || this.IsDisposed)
            {
                // If the window handle is not yet created or has been disposed, we will happily ignore this request
                return;
            }
            // Measures again when the list opens, using the combo box's own font; the Graphics is
            // released by the using block.
            using (Graphics g = Graphics.FromHwnd(this.Handle))
            {
                ComboBox comboBox = sender as ComboBox;
                if (comboBox != null)
                {
                    foreach (string temp in comboBox.Items)
                    {
                        SizeF textSize = g.MeasureString(temp, comboBox.Font, Int32.MaxValue, StringFormat.GenericDefault);
                        if (textSize.Width > comboBox.DropDownWidth)
                        {
                            // The cast drops the fraction, so one pixel is added: a measured width
                            // of 87.4 becomes 88.
                            comboBox.DropDownWidth = (int)textSize.Width + 1;
                        }
                    }
                }
            }
        }
        #endregion
        #region Attributes
        /// <summary>
        /// Gets or sets the culture info to display the number.
        /// </summary>
        /// <value>The culture info to display the number.</value>
        public CultureInfo Culture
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
                else
                    return CultureInfo.CurrentCulture;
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
        /// <summary>
        /// Gets the value of the NumericTextBox control or the NumericComboBox control.
        /// </summary>
        /// <value>The value of the NumericTextBox control.</value>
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
                else
                    return new NumericValue();
            }
        }
        /// <summary>
        /// Gets or sets a value of the NumericTextBox control or the NumericComboBox control.
        /// </summary>
        /// <value>One of the System.Globalization.NumberStyles values that indicates the style elements that are allowed to be present in the string. The default value is NumberStyles.Number.</value>
        public NumberStyles NumberStyles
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
                else
                    return NumberStyles.Number;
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
        /// <summary>
        /// Gets a value indicating whether valid number..
        /// </summary>
        /// <value><c>true</c> if valid number; otherwise, <c>false</c>.</value>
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
                else
                    return false;
            }
        }
        /// <summary>
        /// Gets or sets a flag controlling whether invalid value will capture focus or not.
        /// </summary>
        /// <value>If capture focus when error</value>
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
                else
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
        /// <summary>
        /// Gets or sets the color of NumberBox if turn to readonly
        /// </summary>
        /// <value>The readOnlyColor.</value>
        public Color ReadOnlyColor
        {
            get
            {
                return this._readOnlyColor;
            }
            set
            {
                this._readOnlyColor = value;
                // Reassigning the same flag repaints the inner control with the new read-only
                // color.
                bool temp = this.ReadOnly;
                this.ReadOnly = temp;
            }
        }
        /// <summary>
        /// Gets or sets a color of the control used when input is incorrect.
        /// </summary>
        /// <value>The color used when input is incorrect.</value>
        public Color ErrorColor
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
                else
                    return Color.Transparent;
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
        /// Gets or sets the error icon position
        /// </summary>
        /// <value>The error icon position.</value>
        [Category("RangeErrorHandling"), Description("Position of the error icon in case of invalid value")]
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
                else
                    return ErrorIconPositionEnum.OutsideRight;
            }
            set
            {
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).ErrorIconPosition = (NumericTextBox.ErrorIconPositionEnum)value;
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).ErrorIconPosition = (NumericComboBox.ErrorIconPositionEnum)value;
                }
            }
        }
        /// <summary>
        /// Gets the error provider used in the control.
        /// </summary>
        /// <value>The error provider.</value>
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
                else
                    return new ErrorProvider(this);
            }
        }
        /// <summary>
        /// Control if the typed replacement text is keeped while focused
        /// </summary>
        /// <value><c>true</c> if text replacement kept while focused; otherwise, <c>false</c>.</value>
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
                else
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
        /// <summary>
        /// Gets or sets a value indicating whether the value is validated during text change.
        /// </summary>
        /// <value><c>true</c> if validated on text change; otherwise, <c>false</c>.</value>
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
                else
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
        /// Gets or sets the text associated with this NumericTextBox control or NumericComboBox control.
        /// </summary>
        public string Text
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
                else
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
                    // In DropDownList style, used while read-only, text cannot be typed, so the
                    // value is matched against each replacement's Number formatted in the current
                    // culture and that replacement's text is selected. A Number of 1.5 matches
                    // "1,5" under German culture. Without a match the selection stays as it was.
                    if (((_inputControl as NumericComboBox) != null) && ((_inputControl as NumericComboBox).DropDownStyle == ComboBoxStyle.DropDownList))
                    {
                        TextOrNumberReplacement replacementText = TextOrNumberReplacements.Find(temp => temp.Number.ToString(CultureInfo.CurrentCulture) == value);
                        if( replacementText != null )
                            (_inputControl as NumericComboBox).SelectedIndex = (_inputControl as NumericComboBox).Items.IndexOf(replacementText.Text);
                    }
                    else
                    {
                        (_inputControl as NumericComboBox).Text = value;
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="NumberBox"/> is readonly.
        /// </summary>
        /// <value><c>true</c> if readonly; otherwise, <c>false</c>.</value>
        public bool ReadOnly
        {
            get
            { return this.readOnly; }
            set
            {
                this.readOnly = value;
                Color drawColor = this._validColor;
                // Read-only shows _readOnlyColor; otherwise the remembered valid color is shown.
                if (value)
                {
                    drawColor = this._readOnlyColor;
                }
                // A text box uses its own ReadOnly flag; a combo box is made read-only by
                // switching to DropDownList, which stops free typing but still lets an item be
                // picked.
                if (_inputControl is NumericTextBox)
                {
                    (_inputControl as NumericTextBox).ReadOnly = value;
                    (_inputControl as NumericTextBox).ValidColor = drawColor;// turn to show the readonly background
                }
                else if (_inputControl is NumericComboBox)
                {
                    (_inputControl as NumericComboBox).DropDownStyle = value ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
                    (_inputControl as NumericComboBox).ValidColor = drawColor; // turn to show the readonly background
                }
            }
        }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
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
                else
                    return Double.NaN;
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
        /// Gets the text or number replacements.
        /// </summary>
        /// <value>The text or number replacements.</value>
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
                else
                    return new TextReplacementList();
            }
        }
        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public ComboBox.ObjectCollection Items
        {
            get
            {
                if (_inputControl is NumericComboBox)
                {
                    return (_inputControl as NumericComboBox).Items;
                }
                else
                    return new ComboBox.ObjectCollection(null);
            }
        }
        /// <summary>
        /// Gets the instance of the input control (readonly).
        /// </summary>
        /// <value>The input control.</value>
        public Control InputControl
        {
            get
            {
                return this._inputControl;
            }
        }
        /// <summary>
        /// Gets or sets the InputControl type used.
        /// </summary>
        /// <value>The type of the input control.</value>
        public Type InputControlType
        {
            get
            {
                if (_inputControl == null)
                {
                    return null;
                }
                return _inputControl.GetType();
            }
            set
            {
                // Passing NumericComboBox switches to a combo box, any other type gives a text
                // box, and the current type changes nothing.
                this.CreateInputControl(value);
            }
        }
        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public object Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }
        /// <summary>
        /// Gets or sets the inital device values.
        /// </summary>
        /// <value>The inital device values.</value>
        public string InitalDeviceValues
        {
            get
            {
                return _initalDeviceValues;
            }
            set
            {
                _initalDeviceValues = value;
            }
        }
        #endregion
        #region Functions
        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="instrumentReplyValue">The instrument reply value.</param>
        /// <param name="format">The format.</param>
        public void SetValue(string instrumentReplyValue, string format)
        {
            double value;
            // Replies are parsed culture-invariant with '.' as decimal point. NumberStyles.Number
            // allows no exponent, so a reply such as "1E-3" fails here and the value becomes NaN.
            if (!double.TryParse(instrumentReplyValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                value = double.NaN;
            }
            // Without a format the reply text is shown as received, with '.' swapped for the
            // current decimal separator: "12.50" shows as "12,50" under German culture. The parsed
            // value is not used on this path.
            if (string.IsNullOrEmpty(format))
            {
                // Float allows a decimal point and an exponent in the displayed text.
                this.NumberStyles = NumberStyles.Float;
                if (string.IsNullOrEmpty(instrumentReplyValue))
                {
                    this.Text = "";
                }
                else
                {
                    this.Text = instrumentReplyValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                }
            }
            else
            {
                // A '.' in the format means fractional digits, so decimals are allowed; otherwise
                // only integers. A format of "0.00" gives Float, "0" gives Integer.
                if (format.Contains("."))
                {
                    this.NumberStyles = NumberStyles.Float;
                }
                else
                {
                    this.NumberStyles = NumberStyles.Integer;
                }
                // The style is set before the text, and the value is formatted in the current
                // culture: reply "3.14159" with format "0.00" shows "3.14" under en-US or "3,14"
                // under German culture. A reply that failed to parse shows the culture's NaN
                // symbol.
                this.Text = value.ToString(format);
            }
        }
        /// <summary>
        /// Sets the error hint.
        /// </summary>
        /// <param name="value">The error hint.</param>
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
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (_toolTip != null))
            {
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberBox));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "NumberBox";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
