/*
 * Builds a purge/prepare input panel. The caller first supplies channels through a SetChannels
 * overload, optionally sets a pressure range and selection rule, and then calls Init. Init creates
 * one row per channel with a checkbox, a flow combo, a time combo and, when solvent data exists
 * for that channel, a compressibility combo. Each row control carries its ChannelStruct in Tag, so
 * every selection change is written straight into the objects that Channels later returns.
 * Checkbox changes enforce the selection rule, and both checkbox and pressure edits lead to
 * SetValidState, which recomputes InputsValid and raises ValidStateChanged only when it changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// An agilent confirm control that asks the user for a pressure and for used channels. You can use this control in a well defined scenario like manual purge or (based on this) bubble removal.
    /// </summary>
    [Obsolete("Use Controls in Dialog/PrepareDialogs instead instead!")]
    public partial class Prepare : UserControl, ILdtVisualStyleSupport
    {
        /// <summary>
        /// Raised from SetValidState only when InputsValid changes value, not on every recheck.
        /// </summary>
        public event EventHandler ValidStateChanged;

        /// <summary>
        /// Created by SetChannelsInternal and read by Init, so a SetChannels overload must run
        /// before Init.
        /// </summary>
        List<ChannelStruct> _Channels;
        /// <summary>
        /// Checkboxes in channel order; the selection rules index into this list by position.
        /// </summary>
        List<CheckBox> _ChannelBoxes = new List<CheckBox>();
        bool _InputValid;
        /// <summary>
        /// Read only while Init builds rows, so it must be set before Init to show or hide the
        /// compressibility label and combos.
        /// </summary>
        bool _AllowCompressibilityModification { get; set; } = false;
        List<ComboBox> _CompressBoxes = new List<ComboBox>();
        SelectionRule _CheckRule;
        double _MaxPressure;

        //Default values, can be overridden by calling SetChannels
        List<string> _FlowItems = new List<string> { "5", "4", "3", "2", "1" };
        List<string> _TimeItems = new List<string> { "1", "2", "3", "5", "7", "10", "15" };
        /// <summary>
        /// Loaded only by SetChannels(string[], ICL_Pump) when the pump implements
        /// ISolventCompressibility; while null, no compressibility combos are created.
        /// </summary>
        Dictionary<PumpChannel, List<ISolventSetting>> _CompressibilityData = null;

        public Prepare()
        {
            InitializeComponent();
            _InputValid = false;
            // Overrides the designer's false, so validation, and through ValidationDone the
            // SetValidState check, runs on every text edit.
            ntbPressure.ValidateOnTextChange = true;

            ntbPressure.ValidationDone += ntbPressure_ValidationDone;

            //Binding the Flow and Time Text Boxes to the radioButton, so when "skip purge is selected... wont get values.
            lblFlow.DataBindings.Add("Enabled", radioPurge, "Checked");
            lblTime.DataBindings.Add("Enabled", radioPurge, "Checked");
        }




        #region Properties

        public bool InputsValid { get { return _InputValid; } }
        /// <summary>
        /// The list is copied into a new array, but the ChannelStruct objects are shared with the
        /// row controls, so later UI changes still show up in them. This fails until a SetChannels
        /// call has created the list.
        /// </summary>
        public ChannelStruct[] Channels { get { return _Channels.ToArray(); } }

        /// <summary>
        /// Returns the live list, so changing it affects the combos built by the next Init.
        /// </summary>
        public List<string> DefaulTimeItems
        {
            get { return _TimeItems; }
        }

        public bool Purge
        {
            get { return radioPurge.Checked; }

        }

        public double TestPressure
        {
            get { return ntbPressure.Number; }
        }

        /// <summary>
        /// Gets or sets if the PURGE or SKIP selection is available
        /// </summary>
        public bool IsPurgingEnforced
        {
            get
            {
                // Control.Visible reads false while any parent is hidden, so this can report true
                // before the control is shown even if purging was never enforced.
                return !radioSkip.Visible;
            }
            set
            {
                if (value)
                {
                    // Purge is checked before the radios are hidden, so Purge reports true and the
                    // controls bound to radioPurge stay enabled.
                    radioPurge.Checked = true;
                    radioPurge.Visible = false;
                    radioSkip.Visible = false;
                }
                else
                {
                    radioPurge.Visible = true;
                    radioSkip.Visible = true;
                }
            }
        }

        public bool AllowCompressibilityModification { get => _AllowCompressibilityModification; set => _AllowCompressibilityModification = value; }

        #endregion Properties
        #region Methods (check Box and Combo Changed Events)
        public void Init()
        {

            int startx = 8;
            int starty = 6;

            // Bindings to radioPurge are cleared before disposal so the discarded controls are
            // detached from it; the lists are then emptied so that rebuilding does not accumulate
            // rows.
            foreach (Control old in this.panelChannels.Controls.Cast<Control>().ToList())
            {
                old.DataBindings.Clear();
                old.Dispose();
            }
            this.panelChannels.Controls.Clear();
            this._ChannelBoxes.Clear();
            this._CompressBoxes.Clear();

            foreach (ChannelStruct channelStruct in _Channels)
            {
                #region CheckBox

                var check = new CheckBox();
                check.Text = string.Format(Strings.PurgeChannel, channelStruct.Name);
                check.Location = new Point(startx, starty);
                check.Tag = channelStruct;
                check.CheckedChanged += this.check_CheckedChanged;
                // A box that becomes disabled is unchecked, and the change passes through
                // check_CheckedChanged like a click.
                check.EnabledChanged += (a, b) => {
                    if (!check.Enabled)
                    {
                        check.Checked = false;
                    }
                };
                _ChannelBoxes.Add(check);
                #endregion

                #region Tubing Volume ComboBox
                var cb = new ComboBox();
                cb.Items.AddRange(_FlowItems.ToArray());
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                cb.Location = new Point(startx + 111, starty);
                cb.Size = new Size(97, 21);
                cb.DataBindings.Add("Enabled", this.radioPurge, "Checked");
                cb.Tag = channelStruct;
                // The handler is attached before the preselection below, so setting SelectedIndex
                // already writes the item text into FlowStr, replacing the default from
                // SetChannelsInternal. Example: with four flow items SetChannelsInternal picks
                // index 2, but the combo selects index 3, which wins; fewer than four items select
                // the last.
                cb.SelectedIndexChanged += this.cbFlow_TextChanged;
                //Preselect value
                cb.SelectedIndex = (cb.Items.Count > 3) ? 3 : cb.Items.Count - 1; //It just don't make sense to use 5 on this pump...
                #endregion

                #region Time ComboBox
                var cb2 = new ComboBox();
                cb2.Name = channelStruct.Name;
                cb2.Items.AddRange(_TimeItems.ToArray());
                cb2.DropDownStyle = ComboBoxStyle.DropDownList;
                cb2.Location = new Point(startx + 225, starty);
                cb2.Size = new Size(97, 21);
                cb2.DataBindings.Add("Enabled", this.radioPurge, "Checked");
                cb2.Tag = channelStruct;
                // Same pattern as the flow combo: preselecting index 3 ("5" in the default time
                // list) fires the handler and writes TimeStr.
                cb2.SelectedIndexChanged += this.cbTime_TextChanged;
                //Preselect value
                cb2.SelectedIndex = (cb2.Items.Count > 3) ? 3 : cb2.Items.Count - 1; //It just don't make sense to use 15 minutes on this pump...
                #endregion

                // Null when there is no solvent data for this channel, which leaves the row with
                // three controls.
                var cb3 = retrieveCompressibility(channelStruct, startx, starty);

                panelChannels.Controls.Add(check);
                panelChannels.Controls.Add(cb);
                panelChannels.Controls.Add(cb2);
                if (cb3 != null)
                {
                    panelChannels.Controls.Add(cb3);
                }
                // Rows are 22 pixels apart, and the columns sit at offsets 0, 111, 225 and 339
                // from startx.
                starty += 22;
            }

            // With no channels SetValidState is skipped, so InputsValid keeps its previous value.
            if (_ChannelBoxes.Count == 0) return;

            // ALL and CHANNEL_SINGLE check only the first box. Setting Checked fires
            // check_CheckedChanged, so the rule is applied as it is for a click.
            if (this._CheckRule == SelectionRule.CHANNEL_SINGLE || _CheckRule == SelectionRule.ALL)
            {
                this._ChannelBoxes[0].Checked = true;
            }
            else if (_CheckRule == SelectionRule.CHANNEL_DOUBLE || _CheckRule == SelectionRule.CHANNEL_MAX_TWO)
            {
                // One box per half is checked. Two boxes give boxes 0 and 1; four give boxes 0 and
                // 3, in halves [0,2) and [2,4); with three boxes only box 0 is checked.
                _ChannelBoxes[0].Checked = true;

                if (_ChannelBoxes.Count == 2)
                {
                    _ChannelBoxes[1].Checked = true;
                }
                else if (_ChannelBoxes.Count == 4)
                {
                    _ChannelBoxes[3].Checked = true;
                }
            }

            // Syncs Selected for the new rows and raises ValidStateChanged if the result differs
            // from before.
            this.SetValidState();
        }

        /// <summary>
        /// Shows or hides the label, then builds a combo only when _CompressibilityData has an
        /// entry for channelStruct.ID. Otherwise, or if anything throws, it returns null and the
        /// row gets no compressibility column.
        /// </summary>
        private ComboBox retrieveCompressibility(ChannelStruct channelStruct, int startx, int starty)
        {
            //Setup compressibility
            lblCompressbility.Visible = AllowCompressibilityModification;
            if (_CompressibilityData != null)
            {
                try
                {
                    var cb4 = new ComboBox();
                    cb4.Visible = AllowCompressibilityModification;
                    PumpChannel pumpChannel = channelStruct.ID;
                    if (_CompressibilityData.ContainsKey(pumpChannel))
                    {
                        cb4.Items.AddRange(_CompressibilityData[pumpChannel].ToArray());
                        cb4.DropDownStyle = ComboBoxStyle.DropDownList;
                        cb4.Location = new Point(startx + 339, starty);
                        cb4.Size = new Size(110, 21);
                        cb4.Tag = channelStruct;
                        // The last setting flagged CurrentlyConfigured is preselected. The handler
                        // is attached only afterwards, so SolventSetting is assigned directly
                        // here; with no flagged setting, nothing is selected and SolventSetting
                        // stays as it was.
                        int index = _CompressibilityData[pumpChannel].FindLastIndex(
                            tmp => tmp.CurrentlyConfigured);
                        if (index > -1)
                        {
                            cb4.SelectedIndex = index;
                            channelStruct.SolventSetting = _CompressibilityData[pumpChannel][index];
                        }
                        cb4.SelectedIndexChanged += this.cbCompress_Selection;
                        _CompressBoxes.Add(cb4);
                        return cb4;
                    }
                    // The combo exists before the key check, so it is disposed when the channel
                    // has no data.
                    cb4.Dispose();
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Copies each box's Checked into its ChannelStruct.Selected. Input is valid when at least
        /// one box is checked and the pressure box is either hidden or holds a valid number.
        /// Example: one box checked with the pressure box hidden gives true; no box checked gives
        /// false whatever the pressure.
        /// </summary>
        private void SetValidState()
        {
            bool channelsValid = false;

            foreach (var c in _ChannelBoxes)
            {
                (c.Tag as ChannelStruct).Selected = c.Checked;
                channelsValid |= c.Checked;
            }

            bool inputValidTemp = this._InputValid;

            _InputValid = channelsValid && (!this.ntbPressure.Visible || this.ntbPressure.IsValidNumber);

            if (inputValidTemp != _InputValid && ValidStateChanged != null)
            {
                this.ValidStateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Flow choices are the pump's possible purge flows at its high pressure limit, as strings;
        /// the time list keeps its current items. Solvent data is replaced only for an
        /// ISolventCompressibility pump, so otherwise data from an earlier call stays. Call Init
        /// afterwards.
        /// </summary>
        public void SetChannels(string[] channels, ICL_Pump pump)
        {
            _FlowItems = pump.GetPossiblePurgeFlows(pump.HighPressureLimit).Select(i => i.ToString()).ToList();
            SetChannelsInternal(channels);

            if (pump is ISolventCompressibility)
            {
                _CompressibilityData = ((ISolventCompressibility)pump).GetSolventSettings();
            }
        }


        public void SetChannels(ICL_Pump pump)
        {
            // Channel names are the ToString of each pump channel.
            var channels = pump.Channels.ConvertAll(channel => channel.ToString());
            this.SetChannels(channels.ToArray(), pump);
        }

        /// <summary>
        /// The lists are stored as given, not copied, and _CompressibilityData is left untouched.
        /// </summary>
        public void SetChannels(string[] channels, List<string> flowItems, List<string> timeItems)
        {
            _FlowItems = flowItems;
            _TimeItems = timeItems;

            SetChannelsInternal(channels);
        }

        private void SetChannelsInternal(string[] channels)
        {
            _Channels = new List<ChannelStruct>();

            foreach (string channel in channels)
            {
                var element = new ChannelStruct(channel, false, "0", 0);
                // An even count gives index Count/2, a single item gives 0, and other odd counts
                // give Count/2+1. Example: five default items give index 3 ("2"), four give 2. An
                // empty list fails here.
                element.FlowStr = _FlowItems[_FlowItems.Count % 2 == 0 ? _FlowItems.Count / 2 : (_FlowItems.Count == 1 ? 0 : _FlowItems.Count / 2 + 1)];
                // Uses the fourth item when there are more than three, otherwise the last; the
                // default list gives "5". An empty list fails in Last().
                element.TimeStr = _TimeItems.Count >3 ? _TimeItems[3] : _TimeItems.Last();
                _Channels.Add(element);
            }
        }

        /// <summary>
        /// Specifies the range and set a default value. Of not called during init the whole thing will be hidden.
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        public void SetPressureRange(double min, double max)
        {
            _MaxPressure = max;

            lblpressure.Visible = true;
            ntbPressure.Visible = true;

            // Each call adds another whitelist range; earlier ranges are not removed.
            ntbPressure.NumberRanges.Add(new NumericValue.Range(min, max, NumericValue.Range.RangeType.WhiteList));
            // Example: min 100 gives text "200", and min 400 gives "400"; the range, not this
            // text, decides validity.
            ntbPressure.Text = min > 200 ? min.ToString() : "200"; // Min in Text ...
        }

        /// <summary>
        /// Set the rule within the channel selection. Be default this value is Any.
        /// </summary>
        /// <param name="rule"></param>
        public void SetSelectionRule(SelectionRule rule)
        {
            this._CheckRule = rule;
        }

        /// <summary>
        /// Enforces _CheckRule after a box changes; other rules impose no limit.
        /// </summary>
        private void check_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            if (this._CheckRule == SelectionRule.CHANNEL_SINGLE)
            {
                // A checked box cannot be cleared. Re-checking it re-enters this handler with
                // Checked true, which runs the else branch, so this call just returns.
                if (!cb.Checked)
                {
                    cb.Checked = true;
                    return;
                }
                else
                {
                    foreach (var c in _ChannelBoxes)
                    {
                        if (c == cb) continue;

                        // The handler is detached while the others are cleared, so those changes
                        // do not re-run the rule recursively.
                        c.CheckedChanged -= check_CheckedChanged;
                        c.Checked = false;
                        c.CheckedChanged += check_CheckedChanged;
                    }
                }
            }
            else if (this._CheckRule == SelectionRule.CHANNEL_DOUBLE || _CheckRule == SelectionRule.CHANNEL_MAX_TWO)
            {
                // CHANNEL_DOUBLE forbids clearing a box; CHANNEL_MAX_TWO allows it.
                if (_CheckRule == SelectionRule.CHANNEL_DOUBLE && !cb.Checked)
                {
                    cb.Checked = true;
                    return;
                }
                // The boxes are split into two halves, and only one box per half may stay checked.
                // With four boxes, i = 1 gives [0,2) and clears box 0, while i = 2 gives [2,4) and
                // clears box 3; with three boxes the halves are [0,1) and [1,3).
                int i = this._ChannelBoxes.IndexOf(cb);
                int start = 0;
                int end = this._ChannelBoxes.Count / 2;
                if (i >= _ChannelBoxes.Count / 2)
                {
                    start = _ChannelBoxes.Count / 2;
                    end = _ChannelBoxes.Count;
                }
                for (int j = start; j < end; j++)
                {
                    if (j == i) continue;

                    _ChannelBoxes[j].CheckedChanged -= check_CheckedChanged;
                    _ChannelBoxes[j].Checked = false;
                    _ChannelBoxes[j].CheckedChanged += check_CheckedChanged;
                }
            }

            foreach (CheckBox ch in _ChannelBoxes)
            {
                (ch.Tag as ChannelStruct).Selected = ch.Checked;
            }

            this.SetValidState();
        }


        private void cbTime_TextChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // Events with no selection are ignored; otherwise the item text is copied into the
            // row's ChannelStruct.
            if (cb.SelectedItem == null) return;

            ((cb.Tag as ChannelStruct).TimeStr) = cb.Text;
        }

        private void cbFlow_TextChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedItem == null) return;

            ((cb.Tag as ChannelStruct).FlowStr) = cb.Text;
        }

        private void cbCompress_Selection(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // Only ISolventSetting items update the channel's SolventSetting.
            if (cb.SelectedItem == null || !(cb.SelectedItem is ISolventSetting)) return;

            (cb.Tag as ChannelStruct).SolventSetting = cb.SelectedItem as ISolventSetting;
        }

        #endregion Methods

        /// <summary>
        /// Re-runs the validity check after each pressure validation, which the constructor enables
        /// on every text change.
        /// </summary>
        private void ntbPressure_ValidationDone(object sender, NumericTextBox.ValidationEventArgs e)
        {
            this.SetValidState();
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }
    }
}
