/*
 * Builds a grid of purge channel rows, each with a checkbox, a flow choice and a time choice, and
 * keeps the ChannelStruct objects in step with what the user picks. The SetChannels overloads
 * replace the channel list and the choices, and SetSelectionRule stores the rule, but neither
 * redraws anything, so Init must run afterwards to rebuild the grid and apply the rule's preset
 * ticks. Each row's controls carry their ChannelStruct in Tag, and the event handlers write into
 * it through that reference. ValidState and PurgeConfigEnabled are announced through
 * PropertyChanged, which also drives the Enabled bindings of the labels and combo boxes.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Pump
{
    /// <summary>
    /// Control that enables to select individual channels to prepare and display time/flow properties to configure.
    /// </summary>
    public partial class PrepareChannelSelectionControl : UserControl, ILdtVisualStyleSupport, INotifyPropertyChanged
    {
        /// <summary>
        /// Read by Init for the preset ticks and by check_CheckedChanged on every tick change.
        /// </summary>
        private SelectionRule _CheckRule;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Current state to check whether properties are valid ?
        /// </summary>
        public bool ValidState { get; private set; } = false;

        /// <summary>
        /// SetChannelsInternal replaces this list instead of editing it. Channels copies only the
        /// list, so callers get the same objects the handlers update, until a SetChannels call
        /// swaps in new ones.
        /// </summary>
        private List<ChannelStruct> _Channels = new List<ChannelStruct>
        {
            new ChannelStruct(PumpChannel.A, true, "1,", 1),
            new ChannelStruct(PumpChannel.B, true, "1,", 1),
            new ChannelStruct(PumpChannel.C, true, "1,", 1),
            new ChannelStruct(PumpChannel.D, true, "1,", 1)
        };

        /// <summary>
        /// Gets all configured channel properties.
        /// </summary>
        public ChannelStruct[] Channels { get { return _Channels.ToArray(); } }

        /// <summary>
        /// One checkbox per channel, in the same order as _Channels; the half-split logic in
        /// check_CheckedChanged relies on this index order.
        /// </summary>
        private List<CheckBox> _ChannelBoxes = new List<CheckBox>();

        /// <summary>
        /// Offered in every row's flow combo box; the pump-based SetChannels overloads replace it,
        /// and SetChannelsInternal picks a middle entry from it.
        /// </summary>
        private List<string> _FlowItems = new List<string>
        {
            "5", "4", "3", "2", "1"
        };

        /// <summary>
        /// DefaulTimeItems returns this same list instance, so edits made through it change the
        /// choices built by the next Init.
        /// </summary>
        private List<string> _TimeItems = new List<string>
        {
            "1", "2", "3", "5", "7", "10", "15"
        };

        /// <summary>
        /// Gets the raw default items for time.
        /// </summary>
        public List<string> DefaulTimeItems { get { return _TimeItems; } }

        private bool _PurgeConfigEnabled = false;

        /// <summary>
        /// Raising PropertyChanged here is what makes the Enabled bindings on the labels and on
        /// every row's combo boxes follow this value.
        /// </summary>
        public bool PurgeConfigEnabled
        {
            get { return _PurgeConfigEnabled; }
            set
            {
                _PurgeConfigEnabled = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PurgeConfigEnabled"));
                }
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public PrepareChannelSelectionControl()
        {
            InitializeComponent();
            lblFlow.DataBindings.Add("Enabled", this, "PurgeConfigEnabled");
            lblTime.DataBindings.Add("Enabled", this, "PurgeConfigEnabled");
            // Builds rows for the four default channels A to D before any SetChannels call.
            Init();

        }

        /// <summary>
        /// Copies each checkbox state into its ChannelStruct.Selected and sets ValidState true when
        /// at least one box is ticked; PropertyChanged for ValidState is raised only when the value
        /// flips.
        /// </summary>
        private void SetValidState()
        {
            var tmp = false;

            foreach (var item in _ChannelBoxes)
            {
                ((ChannelStruct)item.Tag).Selected = item.Checked;
                tmp |= item.Checked;
            }

            var state = ValidState;
            ValidState = tmp;

            if (state != ValidState)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ValidState"));
                }
            }
        }

        /// <summary>
        /// Enables to clear and re-init
        /// </summary>
        public void Init()
        {
            // Bindings on the old row controls are removed before the table is disposed, detaching
            // them from this control's PurgeConfigEnabled.
            foreach (var oldTbl in panelChannels.Controls.OfType<TableLayoutPanel>().ToList())
            {
                foreach (Control child in oldTbl.Controls)
                    child.DataBindings.Clear();
                oldTbl.Dispose();
            }
            panelChannels.Controls.Clear();

            var tbl = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = 4,
            };
            // Three equal columns: checkbox, flow choice, time choice.
            tbl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
            tbl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
            tbl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));

            var cnt = 0;
            _ChannelBoxes.Clear();

            foreach (var channel in _Channels)
            {
                var check = new CheckBox();
                check.Text = string.Format(Strings.PurgeChannel, channel.Name);
                tbl.Controls.Add(check, 0, cnt);
                check.Tag = channel;
                // The handler is attached before any tick is set, so the preset ticks at the end
                // of Init also pass through the selection rule.
                check.CheckedChanged +=
                    new EventHandler(check_CheckedChanged);

                check.CheckAlign = ContentAlignment.MiddleRight;
                // Unticks a box that becomes disabled while purge configuration is off; the lambda
                // captures this row's own checkbox.
                check.EnabledChanged += (object a, EventArgs b) =>
                {
                    if (!check.Enabled && !PurgeConfigEnabled)
                        check.Checked = false;
                };

                _ChannelBoxes.Add(check);

                var cbFlow = new ComboBox
                {
                    Name = string.Format("cbFlowChannel{0}", channel.ID)
                };

                cbFlow.Items.AddRange(_FlowItems.ToArray());
                cbFlow.DropDownStyle = ComboBoxStyle.DropDownList;
                tbl.Controls.Add(cbFlow, 1, cnt);
                cbFlow.Dock = DockStyle.Fill;
                cbFlow.DataBindings.Add("Enabled", this, "PurgeConfigEnabled");
                cbFlow.Tag = channel;
                cbFlow.SelectedIndexChanged += new EventHandler(cbFlow_TextChanged);
                // The handler is attached first, so this preselection is written into the
                // ChannelStruct and replaces the flow chosen by SetChannelsInternal. With the
                // default five items index 3 gives "2"; with no items the index is -1, nothing is
                // selected and the handler returns early.
                cbFlow.SelectedIndex = cbFlow.Items.Count > 3 ? 3 : cbFlow.Items.Count - 1;

                var cb = new ComboBox
                {
                    Name = channel.Name
                };

                cb.Items.AddRange(_TimeItems.ToArray());
                cb.DropDownStyle = ComboBoxStyle.DropDownList;
                tbl.Controls.Add(cb, 2, cnt);
                cb.Dock = DockStyle.Fill;
                cb.DataBindings.Add("Enabled", this, "PurgeConfigEnabled");
                cb.Tag = channel;
                cb.SelectedIndexChanged += new EventHandler(cbTime_TextChanged);
                // Same preselection for time: with the default seven items index 3 gives "5"; with
                // two items it gives the last, index 1.
                cb.SelectedIndex = cb.Items.Count > 3 ? 3 : cb.Items.Count - 1;

                tbl.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));

                cnt++;
            }

            panelChannels.Controls.Add(tbl);

            // With no channels there is nothing to pretick, and ValidState becomes false.
            if (_ChannelBoxes.Count == 0)
            {
                SetValidState();
                return;
            }

            // The single and ALL rules tick the first row; the pair rules tick the first row of
            // each half when there are two or four rows, e.g. A and C out of A to D. With three
            // rows only the first is ticked.
            if (_CheckRule == SelectionRule.CHANNEL_SINGLE || _CheckRule == SelectionRule.ALL)
            {
                _ChannelBoxes[0].Checked = true;
            }
            else if (_CheckRule == SelectionRule.CHANNEL_DOUBLE || _CheckRule == SelectionRule.CHANNEL_MAX_TWO)
            {
                _ChannelBoxes[0].Checked = true;
                if (_ChannelBoxes.Count == 2)
                {
                    _ChannelBoxes[1].Checked = true;
                }
                else if (_ChannelBoxes.Count == 4)
                {
                    _ChannelBoxes[2].Checked = true;
                }
            }

            SetValidState();
        }

        /// <summary>
        /// set new channel options
        /// </summary>
        /// <param name="pump">instrument</param>
        public void SetChannels(ICL_Pump pump, string[] channels)
        {
            // A null pump yields no flow choices, and the SetChannels(pump) overload then also
            // passes no channels, so the empty list is never indexed. Time choices are left
            // unchanged.
            _FlowItems = pump == null ? new List<string>() : pump.GetPossiblePurgeFlows((double)pump.HighPressureLimit)
                .Select(i => i.ToString()).ToList();

            SetChannelsInternal(channels);
        }

        /// <summary>
        /// set new channel options
        /// </summary>
        /// <param name="pump">instrumnet</param>
        public void SetChannels(ICL_Pump pump)
        {
            var channels = pump == null ? new List<string>() : pump.Channels
                .ConvertAll((PumpChannel channel) => channel.ToString());
            SetChannels(pump, channels.ToArray());
        }

        /// <summary>
        /// Set channel ids - fluids
        /// </summary>
        public void SetChannels(string[] channels, List<string> flowItems, List<string> timeItems)
        {
            // Both lists are stored by reference, not copied.
            _FlowItems = flowItems;
            _TimeItems = timeItems;

            SetChannelsInternal(channels);
        }

        private void SetChannelsInternal(string[] channels)
        {
            // New objects start unselected; Selected is set only when Init's preset ticks and
            // later checkbox events sync the boxes back. ChannelStruct's constructor throws for a
            // name it cannot map to a PumpChannel.
            _Channels = new List<ChannelStruct>();

            foreach (var channel in channels)
            {
                var structure = new ChannelStruct(channel, false, "0", 0);
                // Middle flow entry: 4 items give index 2, 5 items give 5/2+1 = 3, 1 item gives 0.
                // At least one flow item and one time item are needed whenever channels is
                // non-empty.
                structure.FlowStr = _FlowItems[_FlowItems.Count % 2 == 0 ?
                    _FlowItems.Count / 2 : (_FlowItems.Count == 1) ? 0 : _FlowItems.Count / 2 + 1];

                // Fourth time entry when there are more than three, else the last, the same choice
                // Init's combo preselection makes.
                if (_TimeItems.Count > 3)
                    structure.TimeStr = _TimeItems[3];
                else structure.TimeStr = _TimeItems.Last();

                _Channels.Add(structure);
            }
        }

        /// <summary>
        /// Sets the rule that governs which channels may be selected together.
        /// </summary>
        /// <param name="rule"></param>
        public void SetSelectionRule(SelectionRule rule)
        {
            // Only stored; the boxes are not re-ticked until Init runs again.
            _CheckRule = rule;
        }

        private void check_CheckedChanged(object sender, EventArgs e)
        {
            var box = sender as CheckBox;

            // Single rule: an untick is reverted by setting Checked back, which re-enters this
            // handler on the ticked path, so the early return leaves the rest to that nested call.
            if (_CheckRule == SelectionRule.CHANNEL_SINGLE)
            {
                if (!box.Checked)
                {
                    box.Checked = true;
                    return;
                }

                foreach (var cb in _ChannelBoxes)
                {
                    if (cb == box)
                        continue;

                    // Detaching the handler while unticking the other boxes stops their change
                    // from re-entering this method, where the single rule would tick them again.
                    cb.CheckedChanged -= check_CheckedChanged;
                    cb.Checked = false;
                    cb.CheckedChanged += check_CheckedChanged;

                }
            }
            else if (_CheckRule == SelectionRule.CHANNEL_DOUBLE ||
                _CheckRule == SelectionRule.CHANNEL_MAX_TWO)
            {
                if (_CheckRule == SelectionRule.CHANNEL_DOUBLE && !box.Checked)
                {
                    box.Checked = true;
                    return;
                }

                // Boxes split into two halves by index, and ticking one unticks the others in its
                // half, so at most one box per half stays ticked. With four boxes, index 3 gives
                // start 2 and end 4 and unticks index 2; with three boxes the halves are [0] and
                // [1, 2]. MAX_TWO also allows unticking, leaving that half empty.
                var index = _ChannelBoxes.IndexOf(box);
                var start = 0;
                var end = _ChannelBoxes.Count / 2;

                if (index >= _ChannelBoxes.Count / 2)
                {
                    start = _ChannelBoxes.Count / 2;
                    end = _ChannelBoxes.Count;
                }

                for (int i = start; i < end; i++)
                {
                    if (i == index)
                        continue;

                    _ChannelBoxes[i].CheckedChanged -= check_CheckedChanged;
                    _ChannelBoxes[i].Checked = false;
                    _ChannelBoxes[i].CheckedChanged += check_CheckedChanged;
                }
            }

            // Other rules put no limit on ticks; every path then syncs Selected and ValidState.
            foreach (var item in _ChannelBoxes)
                ((ChannelStruct)item.Tag).Selected = item.Checked;

            SetValidState();
        }

        private void cbTime_TextChanged(object sender, EventArgs e)
        {
            var cb = (ComboBox)sender;
            // The selection is null while the combo box has no items and was preselected with
            // index -1.
            if (cb.SelectedItem == null)
                return;

            var text = cb.SelectedItem.ToString();

            ((ChannelStruct)cb.Tag).TimeStr = cb.Text;

            int time;
            if (int.TryParse(cb.Text, out time))
            {
                ((ChannelStruct)cb.Tag).Time = time;
            }
            else ((ChannelStruct)cb.Tag).Time = -1;
        }

        private void cbFlow_TextChanged(object sender, EventArgs e)
        {
            var cb = (ComboBox)sender;
            if (cb.SelectedItem == null)
                return;

            var text = cb.SelectedItem.ToString();

            ((ChannelStruct)cb.Tag).FlowStr = cb.Text;

            int flow;
            if (int.TryParse(cb.Text, out flow))
            {
                ((ChannelStruct)cb.Tag).Flow = flow;
            }
            else ((ChannelStruct)cb.Tag).Flow = -1;
        }

        /// <summary>
        /// applys visual style
        /// </summary>
        /// <param name="visualStyle">visual style containing information about the colors and borders to be applied</param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }
    }
}
