/*
 * A modal dialog that lets the user choose which channels to purge, with a flow and a time per
 * channel, whether to purge or skip, and optionally a test pressure. The caller must call
 * SetChannels, and optionally SetSelectionRule and SetPressureRange, before showing it, because
 * the channel rows are only built in OnShown. Each row's check box and combo boxes carry the same
 * ChannelStruct in Tag, and their handlers write into that shared object. After the dialog closes,
 * the caller reads the results through Channels, Purge and TestPressure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using ComboBoxStyle = System.Windows.Forms.ComboBoxStyle;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public partial class PrepareDlg : Form,ILdtVisualStyleSupport
    {
        private List<CheckBox> _ChannelBoxes = new List<CheckBox>();
        private List<ChannelStruct> _Channels;
        private SelectionRule _CheckRule;
        /// <summary>
        /// Flow choices, which SetChannels may replace. Index 3 is the default for every row: "2"
        /// here, or "1000" in the replacement list.
        /// </summary>
        private List<string> _FlowItems = new List<string>(new string[] { "5", "4", "3", "2", "1" });

        /// <summary>
        /// Time choices; index 3 gives the default of "5".
        /// </summary>
        private List<string> _TimeItems = new List<string>(new string[] { "1", "2", "3", "5", "7", "10", "15" });
        private double _MaxPressure;


        public PrepareDlg()
        {
            InitializeComponent();
            // Validating on every keystroke raises ValidationDone on each edit, so the OK button
            // follows the pressure text as it is typed.
            ntbPressure.ValidateOnTextChange = true;
            ntbPressure.ValidationDone += new EventHandler<NumericTextBox.ValidationEventArgs>(ntbPressure_ValidationDone);
        }

        public string Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        public string Message
        {
            get { return txtPrompt.Text; }
            set { txtPrompt.Text = value; }
        }

        /// <summary>
        /// Returns the same ChannelStruct instances that the row handlers updated. _Channels exists
        /// only after SetChannels has run.
        /// </summary>
        public ChannelStruct[] Channels
        {
            get
            {
                return _Channels.ToArray();
            }
        }

        public bool Purge
        {
            get
            {
                return radioPurge.Checked;
            }
        }

        public double TestPressure
        {
            get
            {
                return ntbPressure.Number;
            }
        }
      
        /// <summary>
        /// The rows are created here rather than in the constructor, so the values from SetChannels
        /// and SetSelectionRule are already in place.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            CreateUI();
            base.OnShown(e);
        }

        private void CreateUI()
        {
            
            int initX = 8;

            // Rows start 6 px below label1 and are spaced 22 px apart.
            int curY = label1.Top + label1.Height + 6;
            foreach (var ch in _Channels)
            {
                CheckBox chckBox = new CheckBox();
                chckBox.Text = string.Format(Strings.PurgeChannel, ch.Name);
                chckBox.Location = new System.Drawing.Point(initX, curY);
                chckBox.Tag = ch;
                chckBox.CheckedChanged += new EventHandler(check_CheckedChanged);
                _ChannelBoxes.Add(chckBox);

                ComboBox cbFlow = new ComboBox();
                cbFlow.Items.AddRange(_FlowItems.ToArray());
                cbFlow.DropDownStyle = ComboBoxStyle.DropDownList;
                cbFlow.Location = new System.Drawing.Point(initX + 111, curY);
                cbFlow.Size = new System.Drawing.Size(97, 21);
                // Binding Enabled to radioPurge.Checked greys out the flow and time boxes whenever
                // Skip is chosen.
                cbFlow.DataBindings.Add(new Binding("Enabled", radioPurge, "Checked"));
                cbFlow.Tag = ch;
                cbFlow.SelectedIndexChanged += new EventHandler(cbFlow_TextChanged);
                // The handler is attached first, so this selection also writes FlowStr. Index 3
                // matches the default that SetChannels already stored.
                cbFlow.SelectedIndex = 3;

                ComboBox cbTime = new ComboBox();
                cbTime.Name = ch.Name;
                cbTime.Items.AddRange(_TimeItems.ToArray());
                cbTime.DropDownStyle = ComboBoxStyle.DropDownList;
                cbTime.Location = new System.Drawing.Point(initX + 225, curY);
                cbTime.Size = new System.Drawing.Size(97, 21);
                cbTime.DataBindings.Add(new Binding("Enabled", radioPurge, "Checked"));
                cbTime.Tag = ch;
                cbTime.SelectedIndexChanged += new EventHandler(cbTime_TextChanged);
                cbTime.SelectedIndex = 3;

                panelRight.Controls.Add(chckBox);
                panelRight.Controls.Add(cbFlow);
                panelRight.Controls.Add(cbTime);

                curY += 22;
            }
            if (_ChannelBoxes.Count==0) return;
            // Each Checked assignment fires check_CheckedChanged, which applies the rule. For the
            // two-channel rules, boxes 0 and 1 (two rows) or 0 and 3 (four rows) fall in different
            // halves, so both stay checked.
            if (_CheckRule == SelectionRule.CHANNEL_SINGLE || _CheckRule == SelectionRule.ALL)
            {
                _ChannelBoxes[0].Checked = true;
            }
            else if (_CheckRule == SelectionRule.CHANNEL_DOUBLE || _CheckRule ==SelectionRule.CHANNEL_MAX_TWO)
            {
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
            SetOkState();
        }

        /// <summary>
        /// Copies every box's state into its ChannelStruct.Selected. OK is enabled only when at
        /// least one box is checked and the pressure field is either hidden or holds a valid
        /// number. For example, one box checked with the pressure box hidden enables OK.
        /// </summary>
        private void SetOkState()
        {
            bool anyChecked = false;
            for (int index = 0; index < _ChannelBoxes.Count; index++)
            {
                CheckBox tmp = _ChannelBoxes[index];
                ChannelStruct channel = tmp.Tag as ChannelStruct;
                channel.Selected = tmp.Checked;
                anyChecked |= tmp.Checked;
            }
            btnOk.Enabled = anyChecked && (!ntbPressure.Visible || ntbPressure.IsValidNumber);
        }

        public void SetChannels(string[] channels,string moduleType)
        {
            // A match anywhere in moduleType, such as a type containing "1376", switches to the
            // larger flow values. This must happen before the loop, because the defaults are read
            // from _FlowItems.
            Regex r = new Regex("1376|2226");
            if (r.IsMatch(moduleType))
            {
                 _FlowItems = new List<string>(new string[] { "2500", "2000", "1500", "1000", "500" });    
            }

            this._Channels = new List<ChannelStruct>();
            foreach (string ch in channels)
            {
                ChannelStruct ChannelStruct = new ChannelStruct(ch, false, "0", 0);
                ChannelStruct.FlowStr = _FlowItems[3];
                ChannelStruct.TimeStr = _TimeItems[3];
                _Channels.Add(ChannelStruct);
            }
        }

        public void SetPressureRange(double min,double max)
        {
            _MaxPressure = max;
            label2.Visible = true;
            ntbPressure.Visible = true;
            ntbPressure.NumberRanges.Add(new NumericValue.Range(min, max));
            // The start value is min when it exceeds 200, otherwise "200". For example, min 50
            // gives "200" and min 300 gives "300".
            ntbPressure.Text = min> 200 ? min.ToString() : "200";
        }

        public void SetSelectionRule(SelectionRule rule)
        {
            _CheckRule = rule;
        }
       
        /// <summary>
        /// Enforces the selection rule whenever a box changes. Other boxes are unchecked with this
        /// handler detached, so those changes do not re-enter it.
        /// </summary>
        void check_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;     
            if (this._CheckRule == SelectionRule.CHANNEL_SINGLE)
            {
                if (!checkBox.Checked)
                {
                    // Re-checking fires this handler again with Checked true; that call clears the
                    // other boxes and updates OK, so this call stops here. Under this rule,
                    // exactly one box stays checked.
                    checkBox.Checked = true;
                    return;
                }
                foreach (CheckBox tmp in _ChannelBoxes)
                {
                    if (tmp == checkBox) continue;
                    tmp.CheckedChanged -= new EventHandler(check_CheckedChanged);
                    tmp.Checked = false;
                    tmp.CheckedChanged += new EventHandler(check_CheckedChanged);
                }
            }
            else if (this._CheckRule == SelectionRule.CHANNEL_DOUBLE || this._CheckRule == SelectionRule.CHANNEL_MAX_TWO)
            {
                // CHANNEL_DOUBLE forbids unchecking, while CHANNEL_MAX_TWO allows it.
                if (this._CheckRule == SelectionRule.CHANNEL_DOUBLE && !checkBox.Checked)
                {
                    checkBox.Checked = true;
                    return;
                }
                // The boxes are split into two halves, and checking a box clears the others in its
                // half. With four boxes, pos 2 gives start 2 and end 4, which clears box 3. With
                // three boxes, the halves are [0,1) and [1,3).
                int pos = _ChannelBoxes.IndexOf(checkBox);                                              
                int start = 0;
                int end = _ChannelBoxes.Count / 2;
                if (pos >= _ChannelBoxes.Count / 2)
                {
                    start = _ChannelBoxes.Count / 2;
                    end = _ChannelBoxes.Count;
                }
                for (int i = start; i < end; ++i)
                {
                    if (i == pos) continue;
                    _ChannelBoxes[i].CheckedChanged -= new EventHandler(check_CheckedChanged);
                    _ChannelBoxes[i].Checked = false;
                    _ChannelBoxes[i].CheckedChanged += new EventHandler(check_CheckedChanged);
                }
            }
            foreach (CheckBox tmp in _ChannelBoxes)
            {
                ChannelStruct channel = tmp.Tag as ChannelStruct;
                channel.Selected = tmp.Checked;
            }
            SetOkState();
        }

        /// <summary>
        /// Ignores a cleared selection. In a DropDownList, Text equals the selected item's text, so
        /// TimeStr receives the chosen value.
        /// </summary>
        private void cbTime_TextChanged(object sender, EventArgs e)
        {
            ComboBox timeCB = (ComboBox)sender;
            if (timeCB.SelectedItem == null) return;
            string time = timeCB.SelectedItem.ToString();
            ChannelStruct ch = timeCB.Tag as ChannelStruct;
            ch.TimeStr = timeCB.Text;
        }

        /// <summary>
        /// Same pattern as the time handler, storing the chosen value in FlowStr.
        /// </summary>
        private void cbFlow_TextChanged(object sender, EventArgs e)
        {
            ComboBox flowCB = (ComboBox)sender;
            if (flowCB.SelectedItem == null) return;
            string flow = flowCB.SelectedItem.ToString();
            ChannelStruct ch = flowCB.Tag as ChannelStruct;
            ch.FlowStr = flowCB.Text;
        }

        /// <summary>
        /// Re-evaluates OK each time the pressure text is validated.
        /// </summary>
        private void ntbPressure_ValidationDone(object sender, NumericTextBox.ValidationEventArgs e)
        {
            SetOkState();
        }

        #region ILdtVisualStyleSupport Members

        /// <summary>
        /// The shared style is applied first, and the button overrides after it, so they are not
        /// overwritten by it.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            visualStyle.ApplyVisualStyle(this);
            // Adjusts the button style so Visual Styles does not take control.
            this.btnOk.FlatStyle = FlatStyle.System;
            this.btnCancel.FlatStyle = FlatStyle.System;
        }

        #endregion
    }
}
