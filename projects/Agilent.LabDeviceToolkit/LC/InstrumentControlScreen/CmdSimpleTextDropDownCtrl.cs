/*
 * Runs a drop-down command control in which the user picks one of a list of StateParam entries and
 * sends it to a device. The send button is shown only when an instruction is set and the optional
 * regex Pattern matches the combo text. Send swaps in the selected item's own instruction and
 * query, sends, restores the control's values and then re-queries. Querying raises QuerySetpoint
 * for the control's query and then for each item's query, and selects the item whose Value matches
 * a field of the comma-separated reply. During these programmatic selections,
 * DisconnectComboBoxEventHandlers detaches the combo's handlers so the send button and tooltip are
 * not changed by the control itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// Command Control with access to it's value over Instruction & Query
    /// The Instruction can have a place holder which gets replaced by the text value of the control.
    /// Query if exists is used to query the current value
    /// </summary>
    public class CmdSimpleTextDropDownCtrl : CmdCtrlBase
    {
        /// <summary>
        /// Shared by the label and the combo box; the Tooltip getter reads the combo's entry.
        /// </summary>
        private ToolTip toolTip1;
        /// <summary>
        /// Flags text that fails Pattern; its icon is pulled over the combo's own right edge by a
        /// negative padding.
        /// </summary>
        private ErrorProvider errorProvider;
        private BorderedPanel borderedPanel;
        protected UI.LC.TippedButton btnSend;
        private Label label1;
        protected ComboBox numberBox;
        /// <summary>
        /// Index into a comma-separated reply, used by the Setpoints setter only for items whose
        /// own Position is -1.
        /// </summary>
        protected int _Position = 0;
        protected int _QueryReturnValueIndex = -1;
        /// <summary>
        /// Text put back into the combo when focus leaves while an unsent edit is pending; starts
        /// empty.
        /// </summary>
        protected string _DeviceSetpointsValue = string.Empty;

        /// <summary>
        /// Changed only through ReadOnly, which also updates the send button and colours; true
        /// means the send button stays hidden.
        /// </summary>
        private bool _ReadOnly = false;
        /// <summary>
        /// Empty means every text is valid.
        /// </summary>
        private string _Pattern = "";
        private List<StateParam> _Items = new List<StateParam>();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Helper class used for comboboxes
        /// </summary>
        private class StateComboBoxItem
        {
            private string text;
            private StateParam param;

            /// <summary>
            /// A null param gives an item with empty text; Send returns before sending for such an
            /// item, and both matching loops skip it.
            /// </summary>
            public StateComboBoxItem(StateParam param)
            {
                if (param != null)
                {
                    this.text = param.Text;
                }
                else
                {
                    this.text = string.Empty;
                }

                this.param = param;
            }
            public string Text
            {
                get
                {
                    return text;
                }
                set
                {
                    text = value;
                }
            }
            public StateParam Param
            {
                get
                {
                    return param;
                }
                set
                {
                    param = value;
                }
            }
            /// <summary>
            /// Tostring from the parent class
            /// </summary>
            /// <returns>Returns the text of the element</returns>
            public override string ToString()
            {
                return text;
            }
        }

        private void numericTextBox1_TextChanged(object sender, EventArgs e)
        {
            // Visibility follows pattern validity and read-only state, while Enabled only marks
            // that there is something to send.
            btnSend.Visible = IsValid() && !_ReadOnly;
            btnSend.Enabled = true;
        }

        private void numericTextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter goes through the same path as a click on Send.
            if (e.KeyCode == Keys.Enter)
                btnSend.PerformClick();
        }

        private void CmdSimpleCtrl_Leave(object sender, EventArgs e)
        {
            // An enabled send button means an unsent change, which is discarded here.
            if (btnSend.Enabled)
            {
                // Setting Text raises TextChanged, which can enable the button again, so it is
                // disabled only after the text is restored.
                numberBox.Text = _DeviceSetpointsValue;
                btnSend.Enabled = false;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Disabled first so that a repeated click or Enter does nothing until the text changes
            // again.
            btnSend.Enabled = false;
            StateComboBoxItem comboBoxItem = numberBox.SelectedItem as StateComboBoxItem;

            // The control's own instruction and query are saved so that they can be put back after
            // the selected item's values are used for this one send.
            string instruction = _Instruction;
            string query = _Query;
            if (comboBoxItem != null)
            {
                // An item without a StateParam sends nothing, and the button stays disabled.
                if (comboBoxItem.Param == null)
                    return;

                // For example, a label "Mode:" and the item "Off" give the name "Mode: Off".
                _InstructionUserFriendlyName = label1.Text + " " + comboBoxItem.Text;
                _Instruction = comboBoxItem.Param.Instruction;
                _Query = comboBoxItem.Param.Query;
            }
            else
            {
                _InstructionUserFriendlyName = label1.Text;
            }

            PerformSendSetpoint();

            // Restored before the query so that PerformQuerySetpoint uses the control's own query
            // and then each item's query.
            _Instruction = instruction;
            _Query = query;

            PerformQuerySetpoint();
        }

        /// <summary>
        ///     Event handler to get the current setpoint value from the instrument. This might be an configured query,
        ///     or if the Instruction contains a {0}, the current setpoint value through communication getter channel query.
        /// </summary>
        public override event EventHandler<SetpointEventArgs> QuerySetpoint;

        /// <summary>
        /// Standard Constructor for CmdSimpleCtrl - Command Control with a Editable ComboBox and a Send button
        /// </summary>
        public CmdSimpleTextDropDownCtrl() : base()
        {
            // Must run first, because the handlers below attach to controls that it creates.
            InitializeComponent();

            btnSend.Click += new EventHandler(this.btnSend_Click);
            // Restricts input to the list items; the DropDownStyle property can change this later.
            numberBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // These three handlers are the same ones that DisconnectComboBoxEventHandlers removes
            // and restores, so both places must be changed together.
            numberBox.TextChanged += new EventHandler(numberBox_TextChanged);
            numberBox.KeyUp += new KeyEventHandler(numericTextBox1_KeyUp);
            numberBox.SelectedIndexChanged += new EventHandler(numberBox_SelectedIndexChanged);
            // Each time the list opens, it is widened to the widest item text; DropDownWidth only
            // grows and never shrinks.
            numberBox.DropDown += (c, e) =>
            {
                // Measuring the text needs this control's window handle.
                if (!IsHandleCreated || IsDisposed)
                    return;

                using (Graphics graphics = Graphics.FromHwnd(Handle))
                {
                    for (int i = 0; i < numberBox.Items.Count; i++)
                    {
                        if (!(numberBox.Items[i] is StateComboBoxItem))
                            continue;

                        string item = ((StateComboBoxItem)numberBox.Items[i]).Text;
                        SizeF sf = graphics.MeasureString(item, numberBox.Font, int.MaxValue, StringFormat.GenericDefault);
                        
                        // For example, a text that measures 180.4 px against a width of 150 gives
                        // a new DropDownWidth of 181.
                        if (sf.Width > numberBox.DropDownWidth)
                            numberBox.DropDownWidth = (int)sf.Width + 1;
                    }
                }
            };
        }

        //STM is a special case, since it can use a TextBox or a DropDown - The comparism just need to check the string, not the index
        private void numberBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection change refreshes the tooltip, the validity check and the send button in
            // the same way as a text change.
            numberBox_TextChanged(sender, e);
        }

        /// <summary>
        /// Title of the Control - It is displayed on the left hand side. Typically the abbroviation  of the topic.
        /// </summary>
        public override string Title
        {
            get
            {
                return this.label1.Text;
            }
            set
            {
                // "Flow" is shown as "Flow:", but "Flow: A" is left as it is; _Title keeps the raw
                // value while the getter returns the label text.
                if(!value.Contains(":"))
                    this.label1.Text = value + ":";
                else
                    this.label1.Text = value;

                _Title = value;
                // The label text has changed, so the label, combo and button are laid out again.
                ArrangeItems();
            }
        }

        /// <summary>
        /// Instruction to control the instrument.
        /// If the string contains a position holder (%s), this position will be replaced by the content in the textbox.
        /// </summary>
        public override string Instruction
        {
            get
            {
                return base.Instruction;
            }
            set
            {
                base.Instruction = value;

                //If there is not device instruction, we need to set it readonly
                this.ReadOnly = string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Tooltip of the control.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                return this.toolTip1.GetToolTip(this.numberBox);
            }
            set
            {
                // RemoveAll also clears any tooltip set on the send button.
                toolTip1.RemoveAll();
                toolTip1.SetToolTip(this.label1, value);
                toolTip1.SetToolTip(this.numberBox, value);
            }
        }

        /// <summary>
        /// ButtonText of the control - The content of the button.
        /// </summary>
        public string ButtonText
        {
            get
            {
                return btnSend.Text;
            }
            set
            {
                btnSend.Text = value;
            }
        }

        /// <summary>
        /// Optional, regex formated format to check the value of the textbox.
        /// Only if the value is true, the send button gets visible.
        /// </summary>
        public string Pattern
        {
            get
            {
                return _Pattern;
            }
            set
            {
                // The new pattern is not checked here; it takes effect on the next text change or
                // ReadOnly change.
                _Pattern = value;
            }
        }

        /// <summary>
        /// Position of the return argument in the arguments list of the query.
        /// </summary>
        public int Position
        {
            get
            {
                return _Position;
            }
            set
            {
                // For example, with a reply of 1,"ON" and Position 1, the Setpoints setter reads
                // ON.
                _Position = value;
            }
        }

        public int QueryReturnValueIndex
        {
            get
            {
                return _QueryReturnValueIndex;
            }
            set
            {
                _QueryReturnValueIndex = value;
            }
        }

        /// <summary>
        /// Style of the drop down box
        /// </summary>
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return numberBox.DropDownStyle;
            }
            set
            {
                numberBox.DropDownStyle = value;
            }
        }

        /// <summary>
        /// Allows the user to specify the style of a border that is drawn around the control.
        /// </summary>
        public Border3DStyle BorderStyle
        {
            get
            {
                return borderedPanel.BorderStyle;
            }
            set
            {
                borderedPanel.BorderStyle = value;
            }
        }
        protected bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                // Acts only on a change of value; the combo itself stays selectable, and only the
                // send button is hidden.
                if (value != _ReadOnly)
                {
                    _ReadOnly = value;
                    btnSend.Visible = IsValid() && !_ReadOnly;

                    // When read-only, the combo takes on the parent background, or the system
                    // Control colour if this control is transparent; when editable, it uses the
                    // Window colour.
                    if (_ReadOnly)
                    {
                        if (this.BackColor == Color.Transparent)
                        {
                            numberBox.BackColor = Color.FromKnownColor(KnownColor.Control);
                        }
                        else
                        {
                            numberBox.BackColor = this.BackColor;
                        }
                    }
                    else
                    {
                        numberBox.BackColor = Color.FromKnownColor(KnownColor.Window);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the value of the textbox with the regex in pattern
        /// </summary>
        /// <returns></returns>
        private bool IsValid()
        {
            // Empty patterns accept everything; otherwise IsMatch finds a match anywhere in the
            // text, so pattern \d accepts "A1" unless it is anchored, and a malformed pattern
            // throws an ArgumentException.
            if (string.IsNullOrEmpty(_Pattern))
                return true;

            return (new Regex(_Pattern).IsMatch(this.numberBox.Text));
        }

        private void ArrangeItems()
        {
            // The designer default Adjust style uses no padding, and every other border style uses
            // 2 px.
            int padding = BorderStyle == Border3DStyle.Adjust ? 0 : 2;

            label1.Left = padding;
            numberBox.Left = label1.Right + 2;
            btnSend.Left = numberBox.Right + 2;
            btnSend.Top = padding;
            // Centred on the button: with padding 2, a button height of 24 and a label height of
            // 13, Top = 2 + 12 - 6 = 8, using integer division.
            label1.Top = padding + (btnSend.Height / 2) - (label1.Height / 2);
            numberBox.Top = padding + (btnSend.Height / 2) - (numberBox.Height / 2);

            // The size is derived from the button's position; the MinimumSize of 150x20 set by the
            // designer still applies.
            this.Width = btnSend.Right + 2 * padding;
            this.Height = btnSend.Height + 2 * padding;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            //OnResize is called before Init is called, btnSend is not initialized
            if (btnSend != null)
            {
                // Keeps the button on the right edge with the combo 2 px to its left; the label is
                // not moved.
                btnSend.Left = this.Width - btnSend.Width;
                numberBox.Left = btnSend.Left - (numberBox.Width + 2);
            }
        }

        private void numberBox_TextChanged(object sender, EventArgs e)
        {
            StateComboBoxItem comboBoxItem = numberBox.SelectedItem as StateComboBoxItem;

            // The selected item's description is preferred as the tooltip; otherwise the combo
            // text is used.
            if (comboBoxItem != null && 
                comboBoxItem.Param != null && 
                !string.IsNullOrEmpty(comboBoxItem.Param.Description))
            {
                this.Tooltip = comboBoxItem.Param.Description;
            }
            else
            {
                this.Tooltip = numberBox.Text;
            }

            if (!IsValid())
            {
                errorProvider.SetError(numberBox, Strings.TheCurrentValueIsInvalid);
                // For a 16 px icon the padding is -17, which places the icon over the combo.
                errorProvider.SetIconPadding(numberBox, -errorProvider.Icon.Width - 1);
            }
            else
            {
                errorProvider.SetError(numberBox, "");
                // An invalid text leaves the button as it was, and only a valid text enables it;
                // whether the button is shown is decided elsewhere.
                btnSend.Enabled = true;
            }
        }

        /// <summary>
        /// Retrieves the Value of the actual selected item.
        /// </summary>
        public override string Setpoints
        {
            get
            {
                StateComboBoxItem comboBoxItem = numberBox.SelectedItem as StateComboBoxItem;
                if (comboBoxItem != null)
                {
                    StateParam param = comboBoxItem.Param;
                    if (param != null)
                    {
                        // InstructionValue takes precedence: with Value "1" and InstructionValue
                        // "ON", the result is "ON". An empty string is returned when nothing is
                        // selected or the item has no StateParam.
                        return string.IsNullOrEmpty(param.InstructionValue) ? param.Value : param.InstructionValue;
                    }
                }
                return string.Empty;
            }

            set
            {
                // A null or empty reply leaves the current selection unchanged.
                if (string.IsNullOrEmpty(value))
                    return;

                // Detached so that this selection neither enables Send nor re-enters the
                // TextChanged logic.
                using (new DisconnectComboBoxEventHandlers(this))
                {
                    string[] values = value.Split(',');
                    string sValue = "";

                    foreach (StateComboBoxItem i in numberBox.Items)
                    {
                        StateParam param = i.Param;
                        if (param == null)
                            continue;

                        try
                        {
                            if (string.IsNullOrEmpty(param.Query))
                            {
                                // An item with its own Position takes that field without trimming;
                                // otherwise the control's Position is used, and quotes and spaces
                                // are trimmed, so a field of ` "Purge"` becomes Purge.
                                if (param.Position > -1)
                                {
                                    if (values.Length > param.Position)
                                        sValue = values[param.Position];
                                }
                                else
                                {
                                    if (values.Length > this.Position)
                                        sValue = values[this.Position].Trim('"', ' ');
                                }
                            }

                            // The comparison is case-insensitive, so purge matches the Value
                            // Purge.
                            if (!string.IsNullOrEmpty(sValue) && sValue.Equals(param.Value, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // The loop stops only when the selection actually changes; a match
                                // on the item that is already selected lets the scan go on to
                                // later items.
                                if (numberBox.SelectedItem != i)
                                {
                                    numberBox.SelectedItem = i;

                                    if (i != null &&
                                        i.Param != null &&
                                        !string.IsNullOrEmpty(i.Param.Description))
                                    {
                                        // The tooltip is set here because the TextChanged handler
                                        // that normally sets it is detached.
                                        this.Tooltip = i.Param.Description;
                                    }
                                    else
                                    {
                                        this.Tooltip = numberBox.Text;
                                    }

                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception while matching an item is shown in a message box owned
                            // by this control, and the scan goes on with the next item.
                            MessageBox.Show(this, ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entire Popup from the content from the parent class and the given item in the list.
        /// </summary>
        public override string PrePopup
        {
            get
            {
                // A selected item that has a StateParam supplies its own PrePopup even when it is
                // null or empty; the base value is used only when there is no such item.
                StateComboBoxItem comboBoxItem = numberBox.SelectedItem as StateComboBoxItem;
                if (comboBoxItem != null)
                {
                    StateParam param = comboBoxItem.Param;
                    if (param != null)
                    {
                        return comboBoxItem.Param.PrePopup;
                    }
                }

                return base.PrePopup;
            }

            set
            {
                // The setter writes only the control-level value, so it has no effect while an
                // item with a StateParam is selected.
                base.PrePopup = value;
            }
        }

        /// <summary>
        /// Entire Popup from the content from the parent class and the given item in the list.
        /// </summary>
        public override string PostPopup
        {
            get
            {
                // Uses the same selection rule as PrePopup.
                StateComboBoxItem comboBoxItem = numberBox.SelectedItem as StateComboBoxItem;
                if (comboBoxItem != null)
                {
                    StateParam param = comboBoxItem.Param;
                    if (param != null)
                    {
                        return comboBoxItem.Param.PostPopup;
                    }
                }

                return base.PostPopup;
            }

            set
            {
                base.PostPopup = value;
            }
        }

        /// <summary>
        /// Entire Popup from the content from the parent class and the given item in the list.
        /// </summary>
        public override string PostPopupIfNoError
        {
            get
            {
                // Uses the same selection rule as PrePopup.
                StateComboBoxItem comboBoxItem = numberBox.SelectedItem as StateComboBoxItem;
                if (comboBoxItem != null)
                {
                    StateParam param = comboBoxItem.Param;
                    if (param != null)
                    {
                        return comboBoxItem.Param.PostPopupIfNoError;
                    }
                }

                return base.PostPopupIfNoError;
            }

            set
            {
                base.PostPopupIfNoError = value;
            }
        }

        /// <summary>
        /// Entire Popup from the content from the parent class and the given item in the list.
        /// </summary>
        public override string PostPopupIfError
        {
            get
            {
                // Uses the same selection rule as PrePopup.
                StateComboBoxItem comboBoxItem = numberBox.SelectedItem as StateComboBoxItem;
                if (comboBoxItem != null)
                {
                    StateParam param = comboBoxItem.Param;
                    if (param != null)
                    {
                        return comboBoxItem.Param.PostPopupIfError;
                    }
                }

                return base.PostPopupIfError;

            }
            set
            {
                base.PostPopupIfError = value;
            }
        }

        /// <summary>
        /// Perform the query of the setpoint. If a query is configured for the control, it is performed first.
        /// Afterwards each query from the given items is performed.
        /// </summary>
        public override void PerformQuerySetpoint()
        {
            // Without a subscriber nothing is queried and the selection is left unchanged.
            if (QuerySetpoint != null)
            {
                using (new DisconnectComboBoxEventHandlers(this))
                {
                    SetpointEventArgs eventArgs;
                    bool hasChanged = false;

                    //For the control itself
                    if (!string.IsNullOrEmpty(this.Query))
                    {
                        eventArgs = new SetpointEventArgs(this.Query, InstructionUserFriendlyName);
                        QuerySetpoint(this, eventArgs);
                        // A reply counts only when ReplyData is set; the Reply text is then parsed
                        // by the Setpoints setter using Position.
                        if (eventArgs.ReplyData != null)
                        {
                            string oldValue = Setpoints;
                            Setpoints = eventArgs.Reply;
                            hasChanged = oldValue != Setpoints;
                        }
                    }

                    //For the items of the list
                    Dictionary<string, SetpointEventArgs> cachedQueries = new Dictionary<string, SetpointEventArgs>();
                    StateParam param = null;

                    foreach (StateComboBoxItem j in numberBox.Items)
                    {
                        param = j.Param;
                        if (param != null && !string.IsNullOrEmpty(param.Query))
                        {
                            // Items that share one query string cause only one QuerySetpoint call;
                            // for example, three items that all use MODE? share a single reply.
                            // The keys are exact, case-sensitive strings.
                            if (cachedQueries.ContainsKey(param.Query))
                            {
                                eventArgs = cachedQueries[param.Query];
                            }
                            else
                            {
                                eventArgs = new SetpointEventArgs(param.Query, InstructionUserFriendlyName);
                                QuerySetpoint(this, eventArgs);
                                cachedQueries.Add(param.Query, eventArgs);
                            }
                            if (eventArgs.ReplyData != null)
                            {
                                try
                                {
                                    //Normally values are <value>,<Parameter1>,<Parameter2>... 
                                    //So the current value is the 0th element, the first parameter has the index 1 etc.
                                    if (!string.IsNullOrEmpty(eventArgs.Reply))
                                    {
                                        string[] values = eventArgs.Reply.Split(',');
                                        if (values.Length > param.Position)
                                        {
                                            string sValue = values[param.Position].Trim('"', ' ');
                                            //STM has a calibration index shich is unknown by the GUI, remove it for comparism
                                            if (param.Query.StartsWith("STM["))
                                                sValue = sValue.TrimStart('0');

                                            if (!string.IsNullOrEmpty(sValue))
                                            {
                                                string cmpValue = param.Value;
                                                //STM has a calibration index shich is unknown by the GUI, remove it for comparism
                                                if (param.Query.StartsWith("STM["))
                                                    cmpValue = cmpValue.TrimStart('0');

                                                if (sValue.Equals(cmpValue, StringComparison.InvariantCultureIgnoreCase))
                                                {
                                                    // As in the Setpoints setter, the scan stops only
                                                    // when the selection changes.
                                                    if (numberBox.SelectedItem != j)
                                                    {
                                                        hasChanged = true;
                                                        numberBox.SelectedItem = j;

                                                        if (j != null &&
                                                            j.Param != null &&
                                                            !string.IsNullOrEmpty(j.Param.Description))
                                                        {
                                                            this.Tooltip = j.Param.Description;
                                                        }
                                                        else
                                                        {
                                                            this.Tooltip = numberBox.Text;
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception during parsing is shown to the user, and the
                                    // next item is still checked.
                                    MessageBox.Show(this, ex.Message);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds the given Items to the ComboBox.
        /// They are of type StateParam(value, text, instructionValue, query, description) or StateParamSpecial like STM
        /// </summary>
        /// <param name="items"></param>
        public void SetBoxConfig(List<StateParam> items)
        {
            // A null or empty list leaves the combo with no items.
            numberBox.Items.Clear();

            if (items != null && items.Count > 0)
            {
                foreach (var item in items)
                {
                    numberBox.Items.Add(new StateComboBoxItem(item));
                }
            }

            // New items can change the layout, so the controls are arranged again.
            ArrangeItems();
        }

        /// <summary>
        /// Calculates the size of the control
        /// </summary>
        /// <param name="proposedSize">Size proposed by GUI</param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // proposedSize is ignored; the size comes from laying out the child controls again,
            // which also resizes this control.
            ArrangeItems();

            return new Size(this.Width, this.Height);
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, the error provider and the send button created in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates the child controls inside borderedPanel; the tooltip delays of 0 show tips at
        /// once, and the Leave handler that discards unsent edits is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdSimpleTextDropDownCtrl));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.borderedPanel = new BorderedPanel();
            this.btnSend = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.numberBox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.borderedPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 0;
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 0;
            this.toolTip1.ReshowDelay = 0;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // borderedPanel
            // 
            resources.ApplyResources(this.borderedPanel, "borderedPanel");
            this.borderedPanel.BorderPosition = BorderedPanel.BorderPositionType.All;
            this.borderedPanel.BorderStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.borderedPanel.Controls.Add(this.btnSend);
            this.borderedPanel.Controls.Add(this.label1);
            this.borderedPanel.Controls.Add(this.numberBox);
            this.borderedPanel.Name = "borderedPanel";
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.FlatAppearance.BorderSize = 0;
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // numberBox
            // 
            resources.ApplyResources(this.numberBox, "numberBox");
            this.numberBox.BackColor = System.Drawing.SystemColors.Window;
            this.numberBox.Name = "numberBox";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.borderedPanel);
            this.MinimumSize = new System.Drawing.Size(150, 20);
            this.Name = "CmdSimpleTextDropDownCtrl";
            this.Leave += new System.EventHandler(this.CmdSimpleCtrl_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.borderedPanel.ResumeLayout(false);
            this.borderedPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        //Because of Leave event
        private class DisconnectComboBoxEventHandlers : IDisposable
        {
            private CmdSimpleTextDropDownCtrl parent;

            /// <summary>
            /// Removal works with new delegate instances because delegates compare equal when they
            /// have the same target and method; the object must be disposed, for example in a using
            /// block, to reattach the handlers.
            /// </summary>
            public DisconnectComboBoxEventHandlers(CmdSimpleTextDropDownCtrl parent)
            {
                this.parent = parent;
                parent.numberBox.KeyUp -= new KeyEventHandler(parent.numericTextBox1_KeyUp);
                parent.numberBox.TextChanged -= new EventHandler(parent.numberBox_TextChanged);
                parent.numberBox.SelectedIndexChanged -= new EventHandler(parent.numberBox_SelectedIndexChanged);
            }

            public void Dispose()
            {
                // The handlers are added back in the same order in which the constructor first
                // attached them.
                parent.numberBox.KeyUp += new KeyEventHandler(parent.numericTextBox1_KeyUp);
                parent.numberBox.TextChanged += new EventHandler(parent.numberBox_TextChanged);
                parent.numberBox.SelectedIndexChanged += new EventHandler(parent.numberBox_SelectedIndexChanged);
            }
        }
    }
}
