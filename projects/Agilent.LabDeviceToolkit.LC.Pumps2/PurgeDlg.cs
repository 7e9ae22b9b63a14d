/*
 * Runs a Windows Forms dialog in which an operator picks the pump channels to purge and can also
 * choose a flow and a time for each channel. The caller sets it up in order. ShowPurgeParams and
 * TwoChannelTest set two flags. Module then picks a channel layout from the module type and
 * options and fills the flow lists, and CheckChannels can narrow the choice to given channels.
 * Four fixed slots, each a check box with a flow list and a time list, hold the channels, and only
 * the visible slots are reported. A shared CheckedChanged handler enforces single or paired
 * selection, and OK or Skip copies the visible slots into Channels before the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Modal dialog whose result is read through DialogResult and the Channels property. A typical
    /// sequence is Title, Description, ShowPurgeParams, TwoChannelTest, Module, CheckChannels and
    /// then ShowDialog.
    /// </summary>
    public class PurgeDlg : System.Windows.Forms.Form
    {
        #region "Channel Structure"

        /// <summary>
        /// One purge channel as returned by the dialog: display name, short ID, selection, time and
        /// flow.
        /// </summary>
        public class ChannelStruct
        {
            internal string ID;
            internal string Name;
            internal bool Selected;
            internal int Time;
            internal double Flow;

            /// <summary>
            /// ID maps the localized display name to a fixed channel code. A name with no match
            /// keeps the name itself as its ID. A time string that does not parse leaves Time at 0.
            /// </summary>
            public ChannelStruct(string name, bool selected, string time, double flow)
            {
                Name = name;
                Selected = selected;
                Flow = flow;
                // TryParse is used so that an empty or non-numeric time text gives 0 instead of
                // throwing.
                int.TryParse(time, out Time);
                // String == compares ordinally and is case-sensitive, so a name must equal the
                // resource text exactly. For example, a name equal to PurgeChannel_B gives ID "B",
                // and "Channel X" falls through to the fallback below with ID "Channel X". All
                // eight tests run, so if two resource texts were identical, the later test would
                // set ID.
                if (name == Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A) { ID = "A"; }
                if (name == Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A1) { ID = "A1"; }
                if (name == Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A2) { ID = "A2"; }
                if (name == Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B) { ID = "B"; }
                if (name == Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B1) { ID = "B1"; }
                if (name == Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B2) { ID = "B2"; }
                if (name == Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_C) { ID = "C"; }
                if (name == Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_D) { ID = "D"; }
                if (string.IsNullOrEmpty(ID)) { ID = name; }
            }
            /// <summary>
            /// The setters use Parse, unlike the constructor, so malformed text throws here.
            /// </summary>
            internal string FlowStr { get { return Flow.ToString(); } set { Flow = double.Parse(value); } }
            /// <summary>
            /// int.Parse throws FormatException on empty or non-numeric text and OverflowException
            /// outside the int range, where the constructor's TryParse gives 0.
            /// </summary>
            internal string TimeStr { get { return Time.ToString(); } set { Time = int.Parse(value); } }
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Stays false until ShowPurgeParams is called. False means flow and time stay hidden and
        /// Channel_CheckedChanged enforces a selection rule.
        /// </summary>
        private bool _ShowPurgeParams;
        /// <summary>
        /// Starts as an empty array rather than null, so Channels can be read safely before or
        /// after a cancelled dialog.
        /// </summary>
        private ChannelStruct[] _Channels = new ChannelStruct[0];
        /// <summary>
        /// False by default, which makes the handler use single selection whenever it is active.
        /// </summary>
        private bool _TwoChannelTest = false;
        protected internal System.Windows.Forms.PictureBox pictureDialog;
        internal System.Windows.Forms.Panel panelMessage;
        internal System.Windows.Forms.Panel Panel1;
        internal System.Windows.Forms.Panel panelRight;
        protected internal System.Windows.Forms.TextBox txtPrompt;
        internal System.Windows.Forms.Panel panelDialogIcon;
        internal System.Windows.Forms.ImageList listDialogImages;
        protected internal System.Windows.Forms.Button btnCancel;
        protected internal System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.CheckBox cbChannel1;
        private System.Windows.Forms.CheckBox cbChannel2;
        private System.Windows.Forms.ComboBox cbFlow1;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.Label lblFlow;
        private System.Windows.Forms.Label label1;
        protected internal System.Windows.Forms.Button btnSkip;
        private System.Windows.Forms.ComboBox cbTime2;
        private System.Windows.Forms.ComboBox cbFlow2;
        private System.Windows.Forms.ComboBox cbTime1;
        private CheckBox cbChannel4;
        private CheckBox cbChannel3;
        private ComboBox cbTime4;
        private ComboBox cbFlow4;
        private ComboBox cbTime3;
        private ComboBox cbFlow3;
        /// <summary>
        /// Owns the image list created in InitializeComponent and is disposed in Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Empty until OK or Skip fills it. One entry for each channel that was shown, checked or
        /// not.
        /// </summary>
        public PurgeDlg.ChannelStruct[] Channels
        {
            get
            {
                return this._Channels;
            }
        }

        #endregion

        #region "Construction and Destruction"

        /// <summary>
        /// InitializeComponent must run first, because it creates the controls that the lines below
        /// hide.
        /// </summary>
        public PurgeDlg()
        {
            this.InitializeComponent();
            // All slots start hidden. Only ShowChannel makes a slot visible, and visibility later
            // decides which slots FillChannelList reports.
            cbChannel1.Visible = cbFlow1.Visible = cbTime1.Visible = false;
            cbChannel2.Visible = cbFlow2.Visible = cbTime2.Visible = false;
            cbChannel3.Visible = cbFlow3.Visible = cbTime3.Visible = false;
            cbChannel4.Visible = cbFlow4.Visible = cbTime4.Visible = false;
        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Sets the window caption shown by the form.
        /// </summary>
        public void Title(string str)
        {
            this.Text = str;
        }

        /// <summary>
        /// The prompt box is read-only in InitializeComponent, so this text is display only.
        /// </summary>
        public void Description(string str)
        {
            this.txtPrompt.Text = str;
        }

        /// <summary>
        /// Restricts the dialog to the channels marked Selected in the list, matched by display
        /// name against the slot labels. Every other slot ends up unchecked and disabled. A null or
        /// empty list leaves the current state untouched. Call it after Module, since the labels
        /// are only set there.
        /// </summary>
        public void CheckChannels(ChannelStruct[] channels)
        {
            if (channels == null || channels.Length == 0) return;
            // The handler is detached while boxes are cleared. In single-selection mode, unticking
            // the last checked box would make Channel_CheckedChanged tick it again. For example,
            // with only box 1 checked, setting it to false would find all four boxes false and
            // restore the tick.
            this.cbChannel1.CheckedChanged -= new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel2.CheckedChanged -= new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel3.CheckedChanged -= new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel4.CheckedChanged -= new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel1.Checked = false;
            this.cbChannel1.Enabled = false;
            this.cbFlow1.Enabled = false;
            this.cbTime1.Enabled = false;
            this.cbChannel2.Checked = false;
            this.cbChannel2.Enabled = false;
            this.cbFlow2.Enabled = false;
            this.cbTime2.Enabled = false;
            this.cbChannel3.Checked = false;
            this.cbChannel3.Enabled = false;
            this.cbFlow3.Enabled = false;
            this.cbTime3.Enabled = false;
            this.cbChannel4.Checked = false;
            this.cbChannel4.Enabled = false;
            this.cbFlow4.Enabled = false;
            this.cbTime4.Enabled = false;
            // The handler is reattached before the loop, so ticks set below already pass through
            // Channel_CheckedChanged under whichever rule the current mode applies.
            this.cbChannel1.CheckedChanged += new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel2.CheckedChanged += new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel3.CheckedChanged += new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel4.CheckedChanged += new EventHandler(this.Channel_CheckedChanged);
            foreach (ChannelStruct channel in channels)
            {
                // Entries not selected are skipped, so their slot keeps the disabled, unchecked
                // state set above.
                if (channel.Selected == false) continue;
                // Matches on the slot's displayed label. Selected is always true at this point, so
                // the box is both ticked and enabled, and its flow and time lists are enabled. A
                // name matching no visible label changes nothing.
                if (this.cbChannel1.Text == channel.Name)
                {
                    this.cbChannel1.Checked = channel.Selected;
                    this.cbChannel1.Enabled = channel.Selected;
                    this.cbFlow1.Enabled = true;
                    this.cbTime1.Enabled = true;
                }
                if (this.cbChannel2.Text == channel.Name)
                {
                    this.cbChannel2.Checked = channel.Selected;
                    this.cbChannel2.Enabled = channel.Selected;
                    this.cbFlow2.Enabled = true;
                    this.cbTime2.Enabled = true;
                }
                if (this.cbChannel3.Text == channel.Name)
                {
                    this.cbChannel3.Checked = channel.Selected;
                    this.cbChannel3.Enabled = channel.Selected;
                    this.cbFlow3.Enabled = true;
                    this.cbTime3.Enabled = true;
                }
                if (this.cbChannel4.Text == channel.Name)
                {
                    this.cbChannel4.Checked = channel.Selected;
                    this.cbChannel4.Enabled = channel.Selected;
                    this.cbFlow4.Enabled = true;
                    this.cbTime4.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Switches the check-box rules to the paired mode in Channel_CheckedChanged. It also
        /// enforces those rules when purge parameters are shown.
        /// </summary>
        public void TwoChannelTest(bool value)
        {
            this._TwoChannelTest = value;
        }

        /// <summary>
        /// Hiding the parameters also hides Skip. The value is read by ShowChannel and by the
        /// check-box handler, so set it before Module.
        /// </summary>
        public void ShowPurgeParams(bool show)
        {
            // Skip is tied to this flag, so with parameters hidden the operator can only press OK
            // or Cancel.
            this._ShowPurgeParams = show;
            btnSkip.Visible = show;
            lblFlow.Visible = show;
            lblTime.Visible = show;
        }

        /// <summary>
        /// Picks the channel layout from the module type. The patterns are unanchored, so a number
        /// anywhere in moduleType matches. If none matches, no channel is shown and Channels comes
        /// back empty. ShowPurgeParams must be called before this, because ShowChannel reads
        /// _ShowPurgeParams at the time it runs.
        /// </summary>
        public void Module(string moduleType, string moduleOptions)
        {
            // For example, a type string such as "X1311A" contains "1311" and goes to
            // PurgeIsoQuat. The three tests are separate ifs, not else-ifs, so a string matching
            // several patterns runs each matching setup in turn.
            Regex rx0 = new Regex("1310|1311|4280|4281|4204|7104");
            Regex rx1 = new Regex("1312|4220|7120");
            Regex rx2 = new Regex("1376|2226");
            // moduleOptions must not be null, because the setup methods call Contains on it.
            // PurgeCapNano ignores the options.
            if (rx0.IsMatch(moduleType)) PurgeIsoQuat(moduleOptions);
            if (rx1.IsMatch(moduleType)) PurgeBin(moduleOptions);
            if (rx2.IsMatch(moduleType)) PurgeCapNano();
        }

        /// <summary>
        /// Worked cases: "QUAT" shows A to D with D ticked, "GRAD SSV" shows A1, A2, B1 and B2 with
        /// A2 ticked, "GRAD" shows A ticked and B, "SSV" shows A1 and A2 with A2 ticked, and
        /// anything else shows only A, ticked. Contains is ordinal and case-sensitive.
        /// </summary>
        private void PurgeIsoQuat(string moduleOptions)
        {
            string[] flow = new string[] { "5", "4", "3", "2", "1" };
            this.cbFlow1.Items.AddRange(flow);
            this.cbFlow2.Items.AddRange(flow);
            this.cbFlow3.Items.AddRange(flow);
            this.cbFlow4.Items.AddRange(flow);
            // Index 3 of { "5", "4", "3", "2", "1" } preselects a flow of "2".
            this.cbFlow1.SelectedIndex = 3;
            this.cbFlow2.SelectedIndex = 3;
            this.cbFlow3.SelectedIndex = 3;
            this.cbFlow4.SelectedIndex = 3;
            // The time lists come from resources with seven entries each, so index 3 must stay
            // below 7.
            this.cbTime1.SelectedIndex = 3;
            this.cbTime2.SelectedIndex = 3;
            this.cbTime3.SelectedIndex = 3;
            this.cbTime4.SelectedIndex = 3;
            // The quaternary test comes first, so an options string that also contains "GRAD"
            // still gets the four A-D channels.
            if (moduleOptions.Contains("QUAT") || moduleOptions.Contains("HpQuart"))
            {
                ShowChannel(1, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A, false);
                ShowChannel(2, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B, false);
                ShowChannel(3, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_C, false);
                ShowChannel(4, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_D, true);
            }
            else
                if (moduleOptions.Contains("GRAD"))
                {
                    // Within the gradient case, SSV selects the four-slot split layout, with A2
                    // ticked as the default.
                    if (moduleOptions.Contains("SSV"))
                    {
                        ShowChannel(1, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A1, false);
                        ShowChannel(2, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A2, true);
                        ShowChannel(3, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B1, false);
                        ShowChannel(4, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B2, false);
                    }
                    else
                    {
                        ShowChannel(1, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A, true);
                        ShowChannel(2, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B, false);
                    }
                }
                else
                {
                    if (moduleOptions.Contains("SSV"))
                    {
                        ShowChannel(1, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A1, false);
                        ShowChannel(2, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A2, true);
                    }
                    else
                    {
                        // The fallback shows a single slot, so Channels will hold exactly one
                        // entry.
                        ShowChannel(1, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A, true);
                    }
                }
        }

        /// <summary>
        /// Same list setup as PurgeIsoQuat, with flow preselected at "2". HPBIN or SSV gives two
        /// pairs, with A2 and B2 ticked, one in each pair as the two-channel rule expects.
        /// Otherwise A and B are both ticked.
        /// </summary>
        private void PurgeBin(string moduleOptions)
        {
            string[] flow = new string[] { "5", "4", "3", "2", "1" };
            this.cbFlow1.Items.AddRange(flow);
            this.cbFlow2.Items.AddRange(flow);
            this.cbFlow3.Items.AddRange(flow);
            this.cbFlow4.Items.AddRange(flow);
            this.cbFlow1.SelectedIndex = 3;
            this.cbFlow2.SelectedIndex = 3;
            this.cbFlow3.SelectedIndex = 3;
            this.cbFlow4.SelectedIndex = 3;
            this.cbTime1.SelectedIndex = 3;
            this.cbTime2.SelectedIndex = 3;
            this.cbTime3.SelectedIndex = 3;
            this.cbTime4.SelectedIndex = 3;
            if (moduleOptions.Contains("HPBIN") || moduleOptions.Contains("SSV"))
            {
                ShowChannel(1, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A1, false);
                ShowChannel(2, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A2, true);
                ShowChannel(3, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B1, false);
                ShowChannel(4, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B2, true);
            }
            else
            {
                // Ticks are set while the handler is attached. With parameters shown and no
                // two-channel test, A and B both stay ticked. In every other mode, ticking B after
                // A clears A, so only B ends up checked.
                ShowChannel(1, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A, true);
                ShowChannel(2, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B, true);
            }
        }

        /// <summary>
        /// Always shows the four-slot split layout, whatever the options, with A2 and B2 ticked.
        /// </summary>
        private void PurgeCapNano()
        {
            // Replaces the flow column label, because these flow values are in a different unit
            // from the other layouts.
            this.lblFlow.Text = Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeLabelFlowMicro;
            string[] flow = new string[] { "2500", "2000", "1500", "1000", "500" };
            this.cbFlow1.Items.AddRange(flow);
            this.cbFlow2.Items.AddRange(flow);
            this.cbFlow3.Items.AddRange(flow);
            this.cbFlow4.Items.AddRange(flow);
            // Index 0 preselects the highest flow, "2500". The flow label switches to the micro
            // unit text to match these values.
            this.cbFlow1.SelectedIndex = 0;
            this.cbFlow2.SelectedIndex = 0;
            this.cbFlow3.SelectedIndex = 0;
            this.cbFlow4.SelectedIndex = 0;
            this.cbTime1.SelectedIndex = 3;
            this.cbTime2.SelectedIndex = 3;
            this.cbTime3.SelectedIndex = 3;
            this.cbTime4.SelectedIndex = 3;
            ShowChannel(1, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A1, false);
            ShowChannel(2, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_A2, true);
            ShowChannel(3, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B1, false);
            ShowChannel(4, Agilent.LabDeviceToolkit.LC.Pumps2.Strings.PurgeChannel_B2, true);
        }

        /// <summary>
        /// Shows slot i (1-4) with the given label and initial tick. Flow and time are shown only
        /// when purge parameters are enabled. Any other i is ignored.
        /// </summary>
        private void ShowChannel(int i, String text, bool checkedState)
        {
            // Setting Checked raises CheckedChanged, so the initial ticks already pass through
            // Channel_CheckedChanged under the flags set at that moment.
            switch (i)
            {
                case 1:
                    cbChannel1.Visible = true;
                    cbChannel1.Text = text;
                    cbChannel1.Checked = checkedState;
                    cbFlow1.Visible = _ShowPurgeParams;
                    cbTime1.Visible = _ShowPurgeParams;
                    break;
                case 2:
                    cbChannel2.Visible = true;
                    cbChannel2.Text = text;
                    cbChannel2.Checked = checkedState;
                    cbFlow2.Visible = _ShowPurgeParams;
                    cbTime2.Visible = _ShowPurgeParams;
                    break;
                case 3:
                    cbChannel3.Visible = true;
                    cbChannel3.Text = text;
                    cbChannel3.Checked = checkedState;
                    cbFlow3.Visible = _ShowPurgeParams;
                    cbTime3.Visible = _ShowPurgeParams;
                    break;
                case 4:
                    cbChannel4.Visible = true;
                    cbChannel4.Text = text;
                    cbChannel4.Checked = checkedState;
                    cbFlow4.Visible = _ShowPurgeParams;
                    cbTime4.Visible = _ShowPurgeParams;
                    break;
            }
        }

        /// <summary>
        /// Builds Channels from the visible slots only, in slot order 1-4, with each slot's check
        /// state. Flow is parsed with the current culture. The listed flow values are whole
        /// numbers, so the decimal separator does not matter.
        /// </summary>
        private void FillChannelList()
        {
            // The Visible getter also reflects the parent form's visibility. This method runs only
            // from the OK and Skip clicks, while the form is on screen.
            List<ChannelStruct> channels = new List<ChannelStruct>();
            double flow;
            // All combos are drop-down lists, so Text is a listed entry. With parameters hidden,
            // the lists are invisible but keep the entries preselected by Module, so each entry
            // still carries those defaults, for example flow 2 in the isocratic, quaternary and
            // binary layouts.
            if (cbChannel1.Visible) { flow = Convert.ToDouble(cbFlow1.Text); channels.Add(new ChannelStruct(cbChannel1.Text, cbChannel1.Checked, cbTime1.Text, flow)); }
            if (cbChannel2.Visible) { flow = Convert.ToDouble(cbFlow2.Text); channels.Add(new ChannelStruct(cbChannel2.Text, cbChannel2.Checked, cbTime2.Text, flow)); }
            if (cbChannel3.Visible) { flow = Convert.ToDouble(cbFlow3.Text); channels.Add(new ChannelStruct(cbChannel3.Text, cbChannel3.Checked, cbTime3.Text, flow)); }
            if (cbChannel4.Visible) { flow = Convert.ToDouble(cbFlow4.Text); channels.Add(new ChannelStruct(cbChannel4.Text, cbChannel4.Checked, cbTime4.Text, flow)); }
            _Channels = channels.ToArray();
        }

        #endregion

        #region "User Interface Callbacks"

        /// <summary>
        /// Skip still records the current settings, so the caller can read Channels after an Ignore
        /// result.
        /// </summary>
        private void btnSkip_Click(object sender, System.EventArgs e)
        {
            // Channels is filled before DialogResult is set, so it is complete when ShowDialog
            // returns Ignore.
            FillChannelList();
            this.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.Close();
        }

        /// <summary>
        /// Cancel goes through the button's DialogResult and never calls FillChannelList. After
        /// Cancel, Channels still holds whatever it held before: an empty array if OK or Skip was
        /// never pressed.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // The same ordering as Skip, so Channels is ready when ShowDialog returns OK.
            FillChannelList();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Keeps the channel check boxes consistent after the operator ticks or unticks one. With
        /// purge parameters shown and no two-channel test, any combination may be checked and
        /// nothing is enforced here.
        /// </summary>
        private void Channel_CheckedChanged(object sender, EventArgs e)
        {
            // The guard returns before the detach, so the early exit never leaves the handlers
            // detached.
            if (_ShowPurgeParams == true && _TwoChannelTest == false) return;
            // The handler is wired only to the four channel check boxes, so sender is always one
            // of them.
            CheckBox checkBox = sender as CheckBox;
            // Detach this handler from all four boxes first, because the steps below set Checked
            // on other boxes. Without this, each change would re-enter the handler and undo or
            // cascade the operator's choice.
            this.cbChannel1.CheckedChanged -= new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel2.CheckedChanged -= new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel3.CheckedChanged -= new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel4.CheckedChanged -= new EventHandler(this.Channel_CheckedChanged);
            // Two-channel test: boxes 1/2 form one pair and 3/4 another. Each pair keeps exactly
            // one checked, and the box just clicked wins within its pair.
            if (_TwoChannelTest == true)
            {
                // Unticking the last checked box of a pair puts the tick back, so a pair can never
                // end up empty.
                if (cbChannel1.Checked == false && cbChannel2.Checked == false) { checkBox.Checked = true; }
                // For example, with box 3 checked and box 4 unchecked, an operator who unticks box
                // 3 gets the tick put back on the clicked box.
                if (cbChannel3.Checked == false && cbChannel4.Checked == false) { checkBox.Checked = true; }
                // For example, ticking box 2 while box 1 is checked clears box 1. Unticking a box
                // leaves its partner as it was.
                if (checkBox == cbChannel1 && checkBox.Checked == true) { cbChannel2.Checked = false; }
                if (checkBox == cbChannel2 && checkBox.Checked == true) { cbChannel1.Checked = false; }
                if (checkBox == cbChannel3 && checkBox.Checked == true) { cbChannel4.Checked = false; }
                if (checkBox == cbChannel4 && checkBox.Checked == true) { cbChannel3.Checked = false; }
            }
            else
            {
                // Otherwise only one channel may be selected. Unticking the only checked box is
                // reverted, and ticking a box clears all the others.
                if (cbChannel1.Checked == false && cbChannel2.Checked == false && cbChannel3.Checked == false && cbChannel4.Checked == false) { checkBox.Checked = true; }
                else
                {
                    // For example, with box 3 checked, ticking box 1 clears boxes 2, 3 and 4,
                    // leaving box 1 as the only selection.
                    if (checkBox != cbChannel1) cbChannel1.Checked = false;
                    if (checkBox != cbChannel2) cbChannel2.Checked = false;
                    if (checkBox != cbChannel3) cbChannel3.Checked = false;
                    if (checkBox != cbChannel4) cbChannel4.Checked = false;
                }
            }
            // Reattach in every case; a return between detach and reattach would leave the boxes
            // unguarded for the rest of the dialog's life.
            this.cbChannel1.CheckedChanged += new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel2.CheckedChanged += new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel3.CheckedChanged += new EventHandler(this.Channel_CheckedChanged);
            this.cbChannel4.CheckedChanged += new EventHandler(this.Channel_CheckedChanged);
        }

        #endregion

        #region "Framework generated"

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components releases the image list. The child controls are disposed by
            // base.Dispose through the form's control tree.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer-built layout. All four channel boxes share Channel_CheckedChanged, and OK and
        /// Skip have Click handlers. Cancel has no handler but closes through its Cancel
        /// DialogResult. Each time list gets seven resource entries, and the flow lists stay empty
        /// until Module fills them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PurgeDlg));
            this.pictureDialog = new System.Windows.Forms.PictureBox();
            this.panelMessage = new System.Windows.Forms.Panel();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.cbChannel4 = new System.Windows.Forms.CheckBox();
            this.cbChannel3 = new System.Windows.Forms.CheckBox();
            this.cbTime4 = new System.Windows.Forms.ComboBox();
            this.cbFlow4 = new System.Windows.Forms.ComboBox();
            this.cbTime3 = new System.Windows.Forms.ComboBox();
            this.cbFlow3 = new System.Windows.Forms.ComboBox();
            this.btnSkip = new System.Windows.Forms.Button();
            this.cbTime2 = new System.Windows.Forms.ComboBox();
            this.cbFlow2 = new System.Windows.Forms.ComboBox();
            this.cbTime1 = new System.Windows.Forms.ComboBox();
            this.cbFlow1 = new System.Windows.Forms.ComboBox();
            this.lblTime = new System.Windows.Forms.Label();
            this.lblFlow = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbChannel2 = new System.Windows.Forms.CheckBox();
            this.cbChannel1 = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.txtPrompt = new System.Windows.Forms.TextBox();
            this.panelDialogIcon = new System.Windows.Forms.Panel();
            this.listDialogImages = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
            this.panelMessage.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.panelRight.SuspendLayout();
            this.panelDialogIcon.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureDialog
            // 
            resources.ApplyResources(this.pictureDialog, "pictureDialog");
            this.pictureDialog.Name = "pictureDialog";
            this.pictureDialog.TabStop = false;
            // 
            // panelMessage
            // 
            this.panelMessage.Controls.Add(this.Panel1);
            this.panelMessage.Controls.Add(this.panelDialogIcon);
            resources.ApplyResources(this.panelMessage, "panelMessage");
            this.panelMessage.Name = "panelMessage";
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.panelRight);
            resources.ApplyResources(this.Panel1, "Panel1");
            this.Panel1.Name = "Panel1";
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.cbChannel4);
            this.panelRight.Controls.Add(this.cbChannel3);
            this.panelRight.Controls.Add(this.cbTime4);
            this.panelRight.Controls.Add(this.cbFlow4);
            this.panelRight.Controls.Add(this.cbTime3);
            this.panelRight.Controls.Add(this.cbFlow3);
            this.panelRight.Controls.Add(this.btnSkip);
            this.panelRight.Controls.Add(this.cbTime2);
            this.panelRight.Controls.Add(this.cbFlow2);
            this.panelRight.Controls.Add(this.cbTime1);
            this.panelRight.Controls.Add(this.cbFlow1);
            this.panelRight.Controls.Add(this.lblTime);
            this.panelRight.Controls.Add(this.lblFlow);
            this.panelRight.Controls.Add(this.label1);
            this.panelRight.Controls.Add(this.cbChannel2);
            this.panelRight.Controls.Add(this.cbChannel1);
            this.panelRight.Controls.Add(this.btnCancel);
            this.panelRight.Controls.Add(this.btnOk);
            this.panelRight.Controls.Add(this.txtPrompt);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // cbChannel4
            // 
            resources.ApplyResources(this.cbChannel4, "cbChannel4");
            this.cbChannel4.Name = "cbChannel4";
            this.cbChannel4.UseVisualStyleBackColor = true;
            this.cbChannel4.CheckedChanged += new System.EventHandler(this.Channel_CheckedChanged);
            // 
            // cbChannel3
            // 
            resources.ApplyResources(this.cbChannel3, "cbChannel3");
            this.cbChannel3.Name = "cbChannel3";
            this.cbChannel3.UseVisualStyleBackColor = true;
            this.cbChannel3.CheckedChanged += new System.EventHandler(this.Channel_CheckedChanged);
            // 
            // cbTime4
            // 
            this.cbTime4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTime4.FormattingEnabled = true;
            this.cbTime4.Items.AddRange(new object[] {
            resources.GetString("cbTime4.Items"),
            resources.GetString("cbTime4.Items1"),
            resources.GetString("cbTime4.Items2"),
            resources.GetString("cbTime4.Items3"),
            resources.GetString("cbTime4.Items4"),
            resources.GetString("cbTime4.Items5"),
            resources.GetString("cbTime4.Items6")});
            resources.ApplyResources(this.cbTime4, "cbTime4");
            this.cbTime4.Name = "cbTime4";
            // 
            // cbFlow4
            // 
            this.cbFlow4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFlow4.FormattingEnabled = true;
            resources.ApplyResources(this.cbFlow4, "cbFlow4");
            this.cbFlow4.Name = "cbFlow4";
            // 
            // cbTime3
            // 
            this.cbTime3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTime3.FormattingEnabled = true;
            this.cbTime3.Items.AddRange(new object[] {
            resources.GetString("cbTime3.Items"),
            resources.GetString("cbTime3.Items1"),
            resources.GetString("cbTime3.Items2"),
            resources.GetString("cbTime3.Items3"),
            resources.GetString("cbTime3.Items4"),
            resources.GetString("cbTime3.Items5"),
            resources.GetString("cbTime3.Items6")});
            resources.ApplyResources(this.cbTime3, "cbTime3");
            this.cbTime3.Name = "cbTime3";
            // 
            // cbFlow3
            // 
            this.cbFlow3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFlow3.FormattingEnabled = true;
            resources.ApplyResources(this.cbFlow3, "cbFlow3");
            this.cbFlow3.Name = "cbFlow3";
            // 
            // btnSkip
            // 
            resources.ApplyResources(this.btnSkip, "btnSkip");
            this.btnSkip.Name = "btnSkip";
            this.btnSkip.UseVisualStyleBackColor = true;
            this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
            // 
            // cbTime2
            // 
            this.cbTime2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTime2.FormattingEnabled = true;
            this.cbTime2.Items.AddRange(new object[] {
            resources.GetString("cbTime2.Items"),
            resources.GetString("cbTime2.Items1"),
            resources.GetString("cbTime2.Items2"),
            resources.GetString("cbTime2.Items3"),
            resources.GetString("cbTime2.Items4"),
            resources.GetString("cbTime2.Items5"),
            resources.GetString("cbTime2.Items6")});
            resources.ApplyResources(this.cbTime2, "cbTime2");
            this.cbTime2.Name = "cbTime2";
            // 
            // cbFlow2
            // 
            this.cbFlow2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFlow2.FormattingEnabled = true;
            resources.ApplyResources(this.cbFlow2, "cbFlow2");
            this.cbFlow2.Name = "cbFlow2";
            // 
            // cbTime1
            // 
            this.cbTime1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTime1.FormattingEnabled = true;
            this.cbTime1.Items.AddRange(new object[] {
            resources.GetString("cbTime1.Items"),
            resources.GetString("cbTime1.Items1"),
            resources.GetString("cbTime1.Items2"),
            resources.GetString("cbTime1.Items3"),
            resources.GetString("cbTime1.Items4"),
            resources.GetString("cbTime1.Items5"),
            resources.GetString("cbTime1.Items6")});
            resources.ApplyResources(this.cbTime1, "cbTime1");
            this.cbTime1.Name = "cbTime1";
            // 
            // cbFlow1
            // 
            this.cbFlow1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFlow1.FormattingEnabled = true;
            resources.ApplyResources(this.cbFlow1, "cbFlow1");
            this.cbFlow1.Name = "cbFlow1";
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbChannel2
            // 
            resources.ApplyResources(this.cbChannel2, "cbChannel2");
            this.cbChannel2.Name = "cbChannel2";
            this.cbChannel2.UseVisualStyleBackColor = true;
            this.cbChannel2.CheckedChanged += new System.EventHandler(this.Channel_CheckedChanged);
            // 
            // cbChannel1
            // 
            resources.ApplyResources(this.cbChannel1, "cbChannel1");
            this.cbChannel1.Name = "cbChannel1";
            this.cbChannel1.UseVisualStyleBackColor = true;
            this.cbChannel1.CheckedChanged += new System.EventHandler(this.Channel_CheckedChanged);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // txtPrompt
            // 
            this.txtPrompt.AcceptsReturn = true;
            this.txtPrompt.AcceptsTab = true;
            this.txtPrompt.BackColor = System.Drawing.Color.White;
            this.txtPrompt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPrompt.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.txtPrompt, "txtPrompt");
            this.txtPrompt.Name = "txtPrompt";
            this.txtPrompt.ReadOnly = true;
            this.txtPrompt.TabStop = false;
            // 
            // panelDialogIcon
            // 
            this.panelDialogIcon.Controls.Add(this.pictureDialog);
            resources.ApplyResources(this.panelDialogIcon, "panelDialogIcon");
            this.panelDialogIcon.Name = "panelDialogIcon";
            // 
            // listDialogImages
            // 
            this.listDialogImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("listDialogImages.ImageStream")));
            this.listDialogImages.TransparentColor = System.Drawing.Color.Transparent;
            this.listDialogImages.Images.SetKeyName(0, "stop_48_h.png");
            this.listDialogImages.Images.SetKeyName(1, "warning.ico");
            this.listDialogImages.Images.SetKeyName(2, "application_icon_48.png");
            // 
            // PurgeDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.panelMessage);
            this.Name = "PurgeDlg";
            ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
            this.panelMessage.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            this.panelRight.PerformLayout();
            this.panelDialogIcon.ResumeLayout(false);
            this.panelDialogIcon.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
