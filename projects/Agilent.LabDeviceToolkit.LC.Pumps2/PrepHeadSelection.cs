/*
 * Four check boxes, for the left and right heads of channels A and B, are kept in line with a
 * chosen SelectionRule, and their combined ticks are exposed as a Heads flag value. Every box
 * change goes through Combo_CheckedChanged. It unhooks the handlers, corrects the other boxes for
 * the current rule, rehooks the handlers and then rebuilds SelectedHeads, raising SelectionChanged
 * only when the value differs. SetCheckRule picks the initial ticks from A_Enabled and B_Enabled,
 * so set those first. The static helpers test Heads values without touching any control.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public partial class PrepHeadSelection : UserControl
    {
        /// <summary>
        /// Starts as Heads.All from the constructor and is only rewritten by UpdateSelectedHeads,
        /// so it reflects the boxes only after a handler run has finished.
        /// </summary>
        public ICL_Pump_Cetus.Heads SelectedHeads { get; private set; }

        private SelectionRule CheckRule { get; set; }

        /// <summary>
        /// Each list holds the left box at index 0 and the right box at index 1;
        /// CheckChannelHeadSelection and CheckPairedHeadSelection rely on that order when they
        /// index by 0 and 1.
        /// </summary>
        private Dictionary<Channel, List<CheckBox>> Boxes { get; set; }

        /// <summary>
        /// Enabling or disabling panelA carries over to its child check boxes; SetCheckRule and the
        /// paired rules read this flag to decide which channel may take the selection.
        /// </summary>
        public bool A_Enabled
        {
            get
            {
                return panelA.Enabled;
            }
            set
            {
                panelA.Enabled = value;
            }
        }
        public bool B_Enabled
        {
            get
            {
                return panelB.Enabled;
            }
            set
            {
                panelB.Enabled = value;
            }
        }

        /// <summary>
        /// Raised from UpdateSelectedHeads after any box change that alters SelectedHeads,
        /// including changes made through SetSelectedHeads or SetCheckRule.
        /// </summary>
        public event EventHandler SelectionChanged;

        public enum HeadPosition
        {
            Left, Right
        }

        public enum SelectionRule
        {
            Single, AtLeasOnePerChannel, SinglePair, BothPairs, AllPossible
        }

        public enum Channel
        {
            A, B
        }

        /// <summary>
        /// SelectedHeads is set to All without reading the boxes, so the two can disagree until the
        /// first box change.
        /// </summary>
        public PrepHeadSelection()
        {
            InitializeComponent();

            CheckRule = SelectionRule.AllPossible;
            SelectedHeads = ICL_Pump_Cetus.Heads.All;

            Boxes = new Dictionary<Channel, List<CheckBox>>();
            Boxes.Add(Channel.A, new List<CheckBox>() { cb_AL, cb_AR });
            Boxes.Add(Channel.B, new List<CheckBox>() { cb_BL, cb_BR });

            Enabled = true;
        }

        public PrepHeadSelection(ICL_Pump_Cetus.Heads preselectedHeads)
        {
        }

        public void SetEnableState(bool enable)
        {
            Enabled = enable;
        }

        /// <summary>
        /// Each assignment that actually flips a box raises CheckedChanged, so the current rule
        /// runs after each box in the order AL, AR, BL, BR and may redo earlier boxes. For example,
        /// under Single, heads AL|BL first ticks AL, then ticking BL clears AL, leaving only BL.
        /// </summary>
        public void SetSelectedHeads(ICL_Pump_Cetus.Heads heads)
        {
            cb_AL.Checked = (heads & ICL_Pump_Cetus.Heads.AL) == ICL_Pump_Cetus.Heads.AL;
            cb_AR.Checked = (heads & ICL_Pump_Cetus.Heads.AR) == ICL_Pump_Cetus.Heads.AR;
            cb_BL.Checked = (heads & ICL_Pump_Cetus.Heads.BL) == ICL_Pump_Cetus.Heads.BL;
            cb_BR.Checked = (heads & ICL_Pump_Cetus.Heads.BR) == ICL_Pump_Cetus.Heads.BR;
        }

        /// <summary>
        /// True only when every bit of headOfInterest is present, so AL|AR checked against a
        /// selection of AL alone gives false.
        /// </summary>
        public static bool IsHeadSelected(ICL_Pump_Cetus.Heads allSelectedHeads, ICL_Pump_Cetus.Heads headOfInterest)
        {
            return (headOfInterest & allSelectedHeads) == headOfInterest;
        }

        /// <summary>
        /// True when either channel has the head on the given side; for example Left against BR|BL
        /// is true through BL.
        /// </summary>
        public static bool HeadPositionSelected(ICL_Pump_Cetus.Heads selection, HeadPosition leftright)
        {
            if (leftright == HeadPosition.Left)
            {
                return ((selection & ICL_Pump_Cetus.Heads.AL) == ICL_Pump_Cetus.Heads.AL ||
                    (selection & ICL_Pump_Cetus.Heads.BL) == ICL_Pump_Cetus.Heads.BL);
            }
            else
            {
                return ((selection & ICL_Pump_Cetus.Heads.AR) == ICL_Pump_Cetus.Heads.AR ||
                    (selection & ICL_Pump_Cetus.Heads.BR) == ICL_Pump_Cetus.Heads.BR);
            }
        }

        /// <summary>
        /// True when at least one of the channel's two heads is present.
        /// </summary>
        public static bool ChannelSelected(ICL_Pump_Cetus.Heads selection, Channel channel)
        {
            if (channel == Channel.A)
            {
                return ((selection & ICL_Pump_Cetus.Heads.AL) == ICL_Pump_Cetus.Heads.AL ||
                        (selection & ICL_Pump_Cetus.Heads.AR) == ICL_Pump_Cetus.Heads.AR);
            }
            else
            {
                return ((selection & ICL_Pump_Cetus.Heads.BL) == ICL_Pump_Cetus.Heads.BL ||
                        (selection & ICL_Pump_Cetus.Heads.BR) == ICL_Pump_Cetus.Heads.BR);
            }
        }

        /// <summary>
        /// True when some channel has at least one head in both values: AL against AR is true
        /// because both touch A, while AL against BL is false.
        /// </summary>
        public static bool ChannelIdentical(ICL_Pump_Cetus.Heads first, ICL_Pump_Cetus.Heads second)
        {
            if (ChannelSelected(first, Channel.A) && ChannelSelected(second, Channel.A) ||
                ChannelSelected(first, Channel.B) && ChannelSelected(second, Channel.B))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Single starts from AL, or from BL when panel A is disabled. SinglePair takes AHeads, or
        /// BHeads when A is disabled. The other three rules start from AL or BL and add AHeads and
        /// BHeads for each enabled panel. Passing false keeps the current ticks unchanged.
        /// </summary>
        public void SetCheckRule(SelectionRule rule, bool autoSetCheckedBoxes = true)
        {
            CheckRule = rule;

            if (autoSetCheckedBoxes)
            {
                //set initial state based on checkbox rule
                ICL_Pump_Cetus.Heads initialHeads = A_Enabled ? ICL_Pump_Cetus.Heads.AL
                                                     : ICL_Pump_Cetus.Heads.BL;
                if (rule == SelectionRule.AllPossible || rule == SelectionRule.BothPairs || rule == SelectionRule.AtLeasOnePerChannel)
                {
                    if (A_Enabled) initialHeads |= ICL_Pump_Cetus.Heads.AHeads;
                    if (B_Enabled) initialHeads |= ICL_Pump_Cetus.Heads.BHeads;
                }
                else if (rule == SelectionRule.SinglePair)
                {
                    initialHeads = A_Enabled ? ICL_Pump_Cetus.Heads.AHeads
                                                     : ICL_Pump_Cetus.Heads.BHeads;
                }

                SetSelectedHeads(initialHeads);
            }
        }

        /// <summary>
        /// The handlers are removed while the rule adjusts boxes, so those programmatic changes do
        /// not re-enter this method; they are restored before SelectedHeads is rebuilt once from
        /// the final state.
        /// </summary>
        private void Combo_CheckedChanged(object sender, EventArgs e)
        {
            ToogleCheckedChangeHandler(false);
            CheckBox senderbox = sender as CheckBox;

            // Under Single an untick is undone, and a tick clears the other three boxes.
            if (CheckRule == SelectionRule.Single)
            {
                if (!senderbox.Checked)
                {
                    senderbox.Checked = true;
                }
                else
                {
                    foreach (KeyValuePair<Channel, List<CheckBox>> chan in Boxes)
                    {
                        foreach (CheckBox box in chan.Value)
                        {
                            if (box != senderbox)
                            {
                                box.Checked = false;
                            }
                        }
                    }
                }
            }
            else if (CheckRule == SelectionRule.AtLeasOnePerChannel)
            {
                // An untick is undone when it leaves the sender's channel with no head.
                if (!senderbox.Checked)
                {
                    CheckChannelHeadSelection(senderbox);
                }
            }
            else if (CheckRule == SelectionRule.SinglePair || CheckRule == SelectionRule.BothPairs)
            {
                // Both calls run, but only the one whose channel contains the sender acts.
                CheckPairedHeadSelection(senderbox, Channel.A, Channel.B, B_Enabled);
                CheckPairedHeadSelection(senderbox, Channel.B, Channel.A, A_Enabled);
            }
            else if (CheckRule == SelectionRule.AllPossible)
            {
                // Any combination is allowed except none, so the untick that would empty all four
                // boxes is undone.
                bool atLeastOneChecked = false;
                foreach (KeyValuePair<Channel, List<CheckBox>> chan in Boxes)
                {
                    foreach (CheckBox ch in chan.Value)
                    {
                        atLeastOneChecked |= ch.Checked;
                    }
                }
                if (!atLeastOneChecked)
                {
                    senderbox.Checked = true;
                }
            }

            ToogleCheckedChangeHandler(true);
            UpdateSelectedHeads();
        }

        /// <summary>
        /// Keeps at least one head of the sender's channel selected
        /// </summary>
        private void CheckChannelHeadSelection(CheckBox senderbox)
        {
            if (CheckRule != SelectionRule.AtLeasOnePerChannel) return;

            if (!senderbox.Checked)
            {
                if (Boxes[Channel.A].Contains(senderbox))
                {
                    // Reads the channel's left and right boxes after the untick and ticks the
                    // sender again if both are clear.
                    if (!(Boxes[Channel.A][0].Checked |
                           Boxes[Channel.A][1].Checked))
                    {
                        senderbox.Checked = true;
                    }
                }
                else if (Boxes[Channel.B].Contains(senderbox))
                {
                    if (!(Boxes[Channel.B][0].Checked |
                           Boxes[Channel.B][1].Checked))
                    {
                        senderbox.Checked = true;
                    }
                }
            }

        }

        /// <summary>
        /// Keeps both heads of a channel selected together. This method is to control the selection logic
        /// </summary>
        private void CheckPairedHeadSelection(CheckBox senderbox, Channel channel, Channel opposite, bool oppositeEnabled)
        {
            if (CheckRule != SelectionRule.SinglePair && CheckRule != SelectionRule.BothPairs) return;

            if (Boxes[channel].Contains(senderbox))
            {
                // Ticking either head ticks the whole pair; under SinglePair it also clears the
                // opposite pair, so only one channel stays selected.
                if (senderbox.Checked)
                {
                    Boxes[channel][0].Checked = true;
                    Boxes[channel][1].Checked = true;

                    if (CheckRule == SelectionRule.SinglePair)
                    {
                        Boxes[opposite][0].Checked = false;
                        Boxes[opposite][1].Checked = false;
                    }
                }
                else
                {
                    // With the opposite panel enabled, this channel is cleared and the opposite
                    // pair ticked; otherwise this pair is re-ticked. For example, under BothPairs
                    // with all four ticked, unticking AL leaves only BL and BR.
                    Boxes[channel][0].Checked = !oppositeEnabled;
                    Boxes[channel][1].Checked = !oppositeEnabled;
                    Boxes[opposite][0].Checked = oppositeEnabled;
                    Boxes[opposite][1].Checked = oppositeEnabled;
                }
            }
        }

        /// <summary>
        /// Builds the flag value from the four boxes, ORing None for unticked ones; the comparison
        /// with the earlier value means a run with no net change raises nothing.
        /// </summary>
        private void UpdateSelectedHeads()
        {
            ICL_Pump_Cetus.Heads previousHeads = SelectedHeads;
            SelectedHeads = (cb_AL.Checked ? ICL_Pump_Cetus.Heads.AL : ICL_Pump_Cetus.Heads.None) |
                            (cb_AR.Checked ? ICL_Pump_Cetus.Heads.AR : ICL_Pump_Cetus.Heads.None) |
                            (cb_BL.Checked ? ICL_Pump_Cetus.Heads.BL : ICL_Pump_Cetus.Heads.None) |
                            (cb_BR.Checked ? ICL_Pump_Cetus.Heads.BR : ICL_Pump_Cetus.Heads.None);

            if (previousHeads != SelectedHeads && SelectionChanged != null)
            {
                SelectionChanged.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Removals and adds must stay paired, because the designer already attached one handler
        /// per box; calling this with true twice would attach a second copy to each box.
        /// </summary>
        private void ToogleCheckedChangeHandler(bool on)
        {
            if (on)
            {
                cb_AL.CheckedChanged += new EventHandler(Combo_CheckedChanged);
                cb_AR.CheckedChanged += new EventHandler(Combo_CheckedChanged);
                cb_BL.CheckedChanged += new EventHandler(Combo_CheckedChanged);
                cb_BR.CheckedChanged += new EventHandler(Combo_CheckedChanged);
            }
            else
            {
                cb_AL.CheckedChanged -= new EventHandler(Combo_CheckedChanged);
                cb_AR.CheckedChanged -= new EventHandler(Combo_CheckedChanged);
                cb_BL.CheckedChanged -= new EventHandler(Combo_CheckedChanged);
                cb_BR.CheckedChanged -= new EventHandler(Combo_CheckedChanged);
            }
        }
    }
}
