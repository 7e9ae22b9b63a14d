/*
 * Lets the user pick which pump channels to purge and, for each channel, a purge flow and time
 * from drop-down lists. SetChannels and SetSelectionRule only store the channel names, choice
 * lists and rule. Init then rebuilds a three-column table with one row per channel: a check box, a
 * flow box and a time box, each holding the channel's ChannelStruct in its Tag. Event handlers
 * write the user's choices straight into those ChannelStruct objects, which Channels hands out.
 * The selection rule decides which boxes Init checks and how checking one box clears others, and
 * ValidState with PropertyChanged reports whether any channel is selected.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class PrepareChannelSelectionControl : UserControl, ILdtVisualStyleSupport, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.Label lblFlow;
        private System.Windows.Forms.Label lblChannels;
        private System.Windows.Forms.Panel panelChannels;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Four channels, A to D, all selected; the constructor's Init builds the table from these
        /// until a SetChannels overload replaces the list.
        /// </summary>
        private List<ChannelStruct> _Channels = new List<ChannelStruct>()
        {
            new ChannelStruct(InstrumentControl.PumpChannel.A, true, "1,", 1),
            new ChannelStruct(InstrumentControl.PumpChannel.B, true, "1,", 1),
            new ChannelStruct(InstrumentControl.PumpChannel.C, true, "1,", 1),
            new ChannelStruct(InstrumentControl.PumpChannel.D, true, "1,", 1)
        };
        /// <summary>
        /// One check box per entry of _Channels, in the same order; the initial checks in Init and
        /// the half split in check_CheckedChanged rely on this index order.
        /// </summary>
        private List<CheckBox> _ChannelBoxes = new List<CheckBox>();
        private List<string> _FlowItems = new List<string>()
        { "5", "4", "3", "2", "1" };
        private List<string> _TimeItems = new List<string>()
        { "1", "2", "3", "5", "7", "10", "15" };
        private bool _PurgeConfigEnabled = false;
        private SelectionRule _CheckRule;
        
        /// <summary>
        /// The array is new on each call but holds the same ChannelStruct objects the boxes write
        /// to, so it reflects every choice made so far.
        /// </summary>
        public ChannelStruct[] Channels
        {
            get { return _Channels.ToArray(); }
        }

        /// <summary>
        /// Returns the live list, not a copy: changing it alters the time choices at the next Init
        /// and the default time picked by SetChannelsInternal.
        /// </summary>
        public List<string> DefaulTimeItems
        {
            get { return _TimeItems; }
        }

        public bool PurgeConfigEnabled
        {
            get
            {
                return _PurgeConfigEnabled;
            }
            set
            {
                _PurgeConfigEnabled = value;
                // Raised on every set, even when the value is unchanged; the Enabled bindings on
                // the labels and on each flow and time box follow it.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(PurgeConfigEnabled)));
            }
        }

        public bool ValidState
        {
            get;
            private set;
        } = false;

        public PrepareChannelSelectionControl()
        {
            InitializeComponent();
            lblFlow.DataBindings.Add(
                new System.Windows.Forms.Binding("Enabled", this, "PurgeConfigEnabled"));
            lblTime.DataBindings.Add(
                new System.Windows.Forms.Binding("Enabled", this, "PurgeConfigEnabled"));
            
            Init();
        }

        /// <summary>
        /// Copies each box's Checked into its ChannelStruct.Selected and ORs the states together,
        /// so one checked box is enough; PropertyChanged fires only when the result differs from
        /// the old value.
        /// </summary>
        private void SetValidState()
        {
            bool valid = false;
            foreach(var box in _ChannelBoxes)
            {
                (box.Tag as ChannelStruct).Selected = box.Checked;
                valid |= box.Checked;
            }
            var oldState = ValidState;
            ValidState = valid;
            if(oldState != ValidState)
            {
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(ValidState)));
            }
        }

        public void Init()
        {
            // Iterates a snapshot, because disposing a control removes it from its parent's
            // collection while the loop runs.
            foreach (Control oldControl in panelChannels.Controls.Cast<Control>().ToList())
            {
                // The flow and time boxes in the old table are bound to this control.
                foreach (Control child in oldControl.Controls)
                {
                    child.DataBindings.Clear();
                }
                oldControl.Dispose();
            }
            panelChannels.Controls.Clear();
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 3;
            table.RowCount = 4;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33));

            int rowIndex = 0;
            _ChannelBoxes.Clear();
            foreach (var channel in _Channels)
            {
                CheckBox box = new CheckBox();
                box.Text = string.Format(Strings.PurgeChannel, channel.Name);
                table.Controls.Add(box, 0, rowIndex);
                box.Tag = channel;
                box.CheckedChanged += check_CheckedChanged;
                // A disabled box loses its check, which runs check_CheckedChanged and so updates
                // Selected and ValidState.
                box.EnabledChanged += (object sender, EventArgs e) =>
                {
                    if (!box.Enabled)
                    {
                        box.Checked = false;
                    }
                };
                _ChannelBoxes.Add(box);
                
                ComboBox flow = new ComboBox();
                flow.Name = string.Format("cbFlowChannel{0}", channel.ID);
                flow.Items.AddRange(_FlowItems.ToArray());
                flow.DropDownStyle = ComboBoxStyle.DropDownList;
                table.Controls.Add(flow, 1, rowIndex);
                flow.Dock = DockStyle.Fill;
                flow.DataBindings.Add(
                    new System.Windows.Forms.Binding("Enabled", this, "PurgeConfigEnabled"));
                flow.Tag = channel;
                // The handler is attached before SelectedIndex is set, so the initial selection is
                // written into the ChannelStruct's FlowStr, replacing the value
                // SetChannelsInternal put there.
                flow.SelectedIndexChanged += cbFlow_TextChanged;
                // Fourth item when there are more than three, else the last: the default list
                // 5,4,3,2,1 gives index 3, value 2; two items give index 1; an empty list gives
                // -1, which the handler ignores.
                flow.SelectedIndex = flow.Items.Count > 3 ? 3 : flow.Items.Count - 1;

                ComboBox time = new ComboBox();
                time.Name = channel.Name;
                time.Items.AddRange(_TimeItems.ToArray());
                time.DropDownStyle = ComboBoxStyle.DropDownList;
                table.Controls.Add(time, 2, rowIndex);
                time.Dock = DockStyle.Fill;
                time.DataBindings.Add(
                    new System.Windows.Forms.Binding("Enabled", this, "PurgeConfigEnabled"));
                time.Tag = channel;
                time.SelectedIndexChanged += cbTime_TextChanged;
                // Same rule as for flow; the default time list 1,2,3,5,7,10,15 selects 5.
                time.SelectedIndex = time.Items.Count > 3 ? 3 : time.Items.Count - 1;
                
                table.RowStyles.Add(new RowStyle(SizeType.Absolute, 25));
                rowIndex++;
            }
            panelChannels.Controls.Add(table);
            // With no channels the method stops here, so ValidState keeps its previous value.
            if (_ChannelBoxes.Count == 0) return;
            // Checking a box here runs check_CheckedChanged, so the rule is applied as if the user
            // had clicked; rules not named in these branches leave every box unchecked.
            if (_CheckRule == SelectionRule.CHANNEL_SINGLE || _CheckRule == SelectionRule.ALL)
            {
                _ChannelBoxes[0].Checked = true;
            }
            else if (_CheckRule == SelectionRule.CHANNEL_DOUBLE || _CheckRule == SelectionRule.CHANNEL_MAX_TWO)
            {
                // The first box of each half is checked: boxes 0 and 1 with two channels, 0 and 2
                // with four, only box 0 with any other count.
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
            // Also needed when no box was checked above, since no CheckedChanged fired then, to
            // bring ValidState and the Selected flags in line with the fresh boxes.
            SetValidState();
        }

        /// <summary>
        /// Flow choices are the pump's possible purge flows at its high pressure limit, as strings;
        /// the time list stays. This only stores data, so Init must run afterwards.
        /// </summary>
        public void SetChannels(ICL_Pump pump, string[] channels)
        {
            _FlowItems = pump.GetPossiblePurgeFlows((double)pump.HighPressureLimit).Select<int, string>(i => i.ToString()).ToList();
            SetChannelsInternal(channels);
        }

        public void SetChannels(ICL_Pump pump)
        {
            List<string> strChannels = pump.Channels.ConvertAll(
                (InstrumentControl.PumpChannel channel) =>
                { return channel.ToString(); });
            SetChannels(pump, strChannels.ToArray());
        }

        public void SetChannels(string[] channels, List<string> flowItems, List<string> timeItems)
        {
            // Both lists are kept by reference, so later changes by the caller show up at the next
            // Init.
            _FlowItems = flowItems;
            _TimeItems = timeItems;
            SetChannelsInternal(channels);
        }

        private void SetChannelsInternal(string[] channels)
        {
            // Each channel starts unselected. An empty flow list makes the index lookup below
            // throw, and an empty time list makes Last throw.
            _Channels = new List<ChannelStruct>();
            foreach (string channel in channels)
            {
                ChannelStruct chnStruct = new ChannelStruct(channel, false, "0", 0);
                // An even count n gives index n/2 (4 items give 2), one item gives 0, other odd
                // counts give n/2+1 (5 items give 3).
                chnStruct.FlowStr = _FlowItems[_FlowItems.Count % 2 == 0? 
                    _FlowItems.Count / 2 : 
                    _FlowItems.Count == 1? 0 : 
                        _FlowItems.Count / 2 + 1];
                if (_TimeItems.Count > 3)
                {
                    chnStruct.TimeStr = _TimeItems[3];
                }
                else
                {
                    chnStruct.TimeStr = _TimeItems.Last();
                }
                _Channels.Add(chnStruct);
            }
        }

        public void SetSelectionRule(SelectionRule rule)
        {
            // Only stored: Init reads it for the initial checks, and check_CheckedChanged reads it
            // on every change.
            _CheckRule = rule;
        }

        /// <summary>
        /// CHANNEL_SINGLE refuses an uncheck and clears every other box on a check. CHANNEL_DOUBLE
        /// and CHANNEL_MAX_TWO split the boxes at Count/2 and keep one check per half, only
        /// CHANNEL_DOUBLE refusing an uncheck; with four boxes, checking box 3 clears box 2 and
        /// leaves 0 and 1 alone. Other rules add no constraint.
        /// </summary>
        private void check_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if(_CheckRule == SelectionRule.CHANNEL_SINGLE)
            {
                if(!checkBox.Checked)
                {
                    // Re-checking fires this handler again with Checked true; that nested call
                    // does the clearing and the state update, so this one returns.
                    checkBox.Checked = true;
                    return;
                }
                
                foreach(var box in _ChannelBoxes)
                {
                    if (box == checkBox) continue;
                    // Detached while clearing so the cleared box does not re-enter this handler,
                    // where the rule would check it again.
                    box.CheckedChanged -= check_CheckedChanged;
                    box.Checked = false;
                    box.CheckedChanged += check_CheckedChanged;
                }
            }
            else if(_CheckRule == SelectionRule.CHANNEL_DOUBLE || _CheckRule == SelectionRule.CHANNEL_MAX_TWO)
            {
                if (_CheckRule == SelectionRule.CHANNEL_DOUBLE && !checkBox.Checked)
                {
                    checkBox.Checked = true;
                    return;
                }
                
                // Count/2 rounds down, so with three boxes the halves are box 0 and boxes 1 to 2.
                int index = _ChannelBoxes.IndexOf(checkBox);
                int previousChannelRangeStart = 0;
                int previousChannelRangeEnd = _ChannelBoxes.Count / 2;
                if (index >= _ChannelBoxes.Count / 2)
                {
                    previousChannelRangeStart = _ChannelBoxes.Count / 2;
                    previousChannelRangeEnd = _ChannelBoxes.Count;
                }
                
                for (int i = previousChannelRangeStart; i < previousChannelRangeEnd; i++)
                {
                    if (i == index) continue;
                    _ChannelBoxes[i].CheckedChanged -= check_CheckedChanged;
                    _ChannelBoxes[i].Checked = false;
                    _ChannelBoxes[i].CheckedChanged += check_CheckedChanged;
                }
            }
            foreach (var channelBox in _ChannelBoxes)
            {
                (channelBox.Tag as ChannelStruct).Selected = channelBox.Checked;
            }
            SetValidState();
        }

        private void cbTime_TextChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // Events with no selected item, as on an empty list, leave the stored TimeStr
            // unchanged.
            if (cb.SelectedItem == null) return;
            (cb.Tag as ChannelStruct).TimeStr = cb.Text;
        }

        private void cbFlow_TextChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (cb.SelectedItem == null) return;
            (cb.Tag as ChannelStruct).FlowStr = cb.Text;
        }

        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the three labels and the empty panelChannels, with text and layout from the
        /// resource file; Init fills the panel later.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrepareChannelSelectionControl));
            this.lblTime = new System.Windows.Forms.Label();
            this.lblFlow = new System.Windows.Forms.Label();
            this.lblChannels = new System.Windows.Forms.Label();
            this.panelChannels = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // lblTime
            // 
            resources.ApplyResources(this.lblTime, "lblTime");
            this.lblTime.Name = "lblTime";
            // 
            // lblFlow
            // 
            resources.ApplyResources(this.lblFlow, "lblFlow");
            this.lblFlow.Name = "lblFlow";
            // 
            // lblChannels
            // 
            resources.ApplyResources(this.lblChannels, "lblChannels");
            this.lblChannels.Name = "lblChannels";
            // 
            // panelChannels
            // 
            resources.ApplyResources(this.panelChannels, "panelChannels");
            this.panelChannels.Name = "panelChannels";
            // 
            // PrepareChannelSelectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelChannels);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.lblFlow);
            this.Controls.Add(this.lblChannels);
            this.Name = "PrepareChannelSelectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
