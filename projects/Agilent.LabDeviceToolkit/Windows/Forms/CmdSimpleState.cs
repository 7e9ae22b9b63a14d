/*
 * Shows a titled row of radio buttons, one per StateParam: checking a button sends that state's
 * setpoint to the device, and the device's reply decides which button is checked. SetBoxConfig
 * builds the buttons and stores each StateParam in its button's Tag, then ArrangeItems sizes the
 * buttons and the control. When the user checks a button, cb_CheckedChanged swaps in that item's
 * own Instruction and Query, sends the setpoint, restores the group values and then calls
 * PerformQuerySetpoint. Replies reach the buttons through the Setpoints setter or the per-item
 * query loop. Both detach cb_CheckedChanged while they set Checked, so a loaded reply is not sent
 * back to the device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class CmdSimpleState : CmdCtrlBase
    {
        /// <summary>
        /// Describes one selectable state. Its button is checked when a parsed reply field equals
        /// Value exactly.
        /// </summary>
        public class StateParam
        {
            public double Value;
            public string Text;
            /// <summary>
            /// The Setpoints getter reports this instead of Value unless it is NaN. As a double
            /// field it starts at 0, so it must be set to double.NaN for Value to be reported.
            /// </summary>
            public double InstructionValue;
            /// <summary>
            /// Null means the group Instruction applies. A non-empty string replaces the group
            /// Instruction while this state is sent. An empty, non-null string leaves the button
            /// disabled unless it is checked.
            /// </summary>
            public string Instruction = null;
            public string PrePopup = null;
            public string PostPopup = null;
            /// <summary>
            /// Empty means this state is read from the reply to the control-level Query. A
            /// non-empty query is sent for the item in PerformQuerySetpoint, once per distinct
            /// query string.
            /// </summary>
            public string Query = "";
            /// <summary>
            /// Index into the comma-separated reply; -1 falls back to the control's Position.
            /// </summary>
            public int Position = -1;
        }
        public enum Alignment
        {
            Left,
            Justified
        }

        /// <summary>
        /// Default index into a comma-separated reply, used by items whose own Position is -1.
        /// </summary>
        int _Position = 0;
        /// <summary>
        /// Holds the same list instance that was passed to SetBoxConfig; PerformQuerySetpoint looks
        /// items up in it by button text.
        /// </summary>
        List<StateParam> _Items;
        Appearance _Appearance = Appearance.Normal;
        Alignment _ControlAlignment;

        public event System.EventHandler Clicked;
        public override event EventHandler<SetpointEventArgs> QuerySetpoint;

        public CmdSimpleState()
        {
            InitializeComponent();
            Resize += new EventHandler(CmdSimpleState_Resize);
        }
        /// <summary>
        /// The label always shows a colon: "Mode" is shown as "Mode:" while _Title keeps "Mode". A
        /// value that already contains a colon anywhere is shown unchanged. The getter returns the
        /// label text, colon included.
        /// </summary>
        public override string Title
        {
            get
            {
                return label1.Text;
            }
            set
            {
                if (!value.Contains(":"))
                {
                    label1.Text = value + ":";
                }
                else
                {
                    label1.Text = value;
                }
                _Title = value;
            }
        }
        public override string Instruction
        {
            get
            {
                return base.Instruction;
            }
            set
            {
                base.Instruction = value;

                // Whether each button is enabled depends on the group instruction, so enabled
                // states are recomputed after every change.
                SetCheckboxEnabledState();
            }
        }
        public override string InstructionUserFriendlyName
        {
            get
            {
                // Falls back to Title, colon included, while no friendly name is set.
                // cb_CheckedChanged fills the name in on every user check.
                if (String.IsNullOrEmpty(_InstructionUserFriendlyName))
                {
                    return Title;
                }
                return base.InstructionUserFriendlyName;
            }
            set
            {
                base.InstructionUserFriendlyName = value;
            }
        }
        public string ToolTip
        {
            get
            {
                return toolTip1.GetToolTip(label1);
            }
            set
            {
                // RemoveAll clears every tip on toolTip1, so only the label carries the new tip.
                toolTip1.RemoveAll();
                toolTip1.SetToolTip(label1, value);
            }
        }
        
        public int Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
            }
        }
        public Appearance Appearance
        {
            get
            {
                return _Appearance;
            }
            set
            {
                // Rearranges only when the value really changes, unlike ControlAlignment, which
                // rearranges on every assignment.
                if (_Appearance != value)
                {
                    _Appearance = value;
                    ArrangeItems();
                }
            }
        }

        public Alignment ControlAlignment 
        { 
            get
            {
                return _ControlAlignment;
            }
            set
            {
                _ControlAlignment = value;
                ArrangeItems();
            }
        }

        public override string Setpoints
        {
            get
            {
                // Every child of the panel is a RadioButton added by SetBoxConfig, so the cast in
                // the foreach holds. The first checked button wins, and "" means no button is
                // checked.
                foreach (RadioButton rb in flowLayoutPanel1.Controls)
                {
                    if (rb.Checked)
                    {
                        StateParam p = rb.Tag as StateParam;
                        if (p != null)
                        {
                            double val = double.IsNaN(p.InstructionValue) ? p.Value : p.InstructionValue;
                            // The number is written in the current culture, then that culture's
                            // decimal separator is replaced with a dot. Under a culture that uses
                            // a comma, 2.5 becomes "2,5" and then "2.5".
                            return val.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
                        }
                    }
                }
                return "";
            }
            set
            {
                // An empty or null reply leaves every button as it is.
                if (String.IsNullOrEmpty(value))
                {
                    return;
                }
                // Example: reply "1,0" with Position 0, for items without their own Query or
                // Position, gives "1". That checks the button whose Value is 1 and unchecks one
                // whose Value is 0.
                string[] strs = value.Split(',');
                string str = "";
                foreach (RadioButton rb in flowLayoutPanel1.Controls)
                {
                    StateParam p = rb.Tag as StateParam;
                    if (p != null)
                    {
                        // SimpleState has a single query that returns both items
                        if (String.IsNullOrEmpty(p.Query))
                        {
                            if (p.Position > -1)
                            {
                                if (strs.Length > p.Position )
                                {
                                    str = strs[p.Position];
                                }
                            }
                            else if (strs.Length > this.Position)
                            {
                                str = strs[this.Position];
                            }
                        }
                        if (!String.IsNullOrEmpty(str))
                        {
                            // A handle is created first so that the Checked assignment is applied
                            // to a created control.
                            if (!rb.IsHandleCreated)
                            {
                                rb.CreateControl();
                            }
                            try
                            {
                                // cb_CheckedChanged is detached while Checked is set from the
                                // reply. Otherwise checking the button would send the setpoint
                                // straight back and start another query.
                                rb.CheckedChanged -= new EventHandler(cb_CheckedChanged);
                                double val;
                                // Fields are parsed with the invariant culture to match the dot
                                // written by the getter. Text that does not parse leaves the
                                // button unchanged.
                                if (double.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val))
                                {
                                    rb.Checked = (val.CompareTo(p.Value) == 0);
                                }
                                rb.CheckedChanged += new EventHandler(cb_CheckedChanged);
                            }
                            catch (Exception ex)
                            {
                                System.Windows.Forms.MessageBox.Show(this, ex.Message);
                            }
                        }
                    }
                }
                // Recomputed because a checked button stays enabled even without an instruction,
                // and the checked button may have changed.
                SetCheckboxEnabledState();
            }
        }

        public override string PrePopup
        {
            get
            {
                // Only the first checked button is considered: its own PrePopup wins, and an empty
                // one ends the search so the control-wide value is returned.
                foreach (Control c in flowLayoutPanel1.Controls)
                {
                    if (c is RadioButton)
                    {
                        RadioButton rb = c as RadioButton;
                        if (rb.Checked)
                        {
                            if (String.IsNullOrEmpty((rb.Tag as StateParam).PrePopup))
                            {
                                // Need to keep parsing groupbox to groupbox
                                break;
                            }
                            else
                            {
                                return (rb.Tag as StateParam).PrePopup;
                            }
                        }
                    }
                }
                return base.PrePopup;
            }
            set
            {
                base.PrePopup = value;
            }
        } 

        public override string PostPopup
        {
            get
            {
                // Follows the same rule as PrePopup: the checked button's own PostPopup wins,
                // otherwise the control-wide value is returned.
                foreach (Control c in flowLayoutPanel1.Controls)
                {
                    if (c is RadioButton)
                    {
                        RadioButton rb = c as RadioButton;
                        if (rb.Checked)
                        {
                            if (String.IsNullOrEmpty((rb.Tag as StateParam).PostPopup))
                            {
                                // Need to keep parsing groupbox to groupbox
                                break;
                            }
                            else
                            {
                                return (rb.Tag as StateParam).PostPopup;
                            }
                        }
                    }
                }
                return base.PostPopup;
            }
            set
            {
                base.PostPopup = value;
            }
        } 

        public override void PerformQuerySetpoint()
        {
            // With no handler attached nothing is queried, and the enabled states are not
            // refreshed either.
            if (QuerySetpoint != null)
            {
                StateParam p = null;
                SetpointEventArgs e;
                // if this control holds the query command, need to parse it first
                if (!String.IsNullOrEmpty(Query))
                {
                    e = new SetpointEventArgs(Query, InstructionUserFriendlyName);  // force it to send the query
                    QuerySetpoint.Invoke(this, e);
                    // Only update the target when a response is received
                    // this is important when more than one control is referring to the same query, since the driver
                    // is unable to handle this, we should not try to overwrite the value of the controls that has already been set
                    if (e.ReplyData != null)
                    {
                        // The control-level reply goes through the Setpoints setter, which sets
                        // Checked only for items without their own Query.
                        Setpoints = e.Reply;
                    }
                }
                // Keeps one SetpointEventArgs per query string, so items that share a query send
                // it only once per call. For example, two items sharing a query with reply "3,1"
                // and Positions 0 and 1 read "3" and "1" from that one reply.
                Dictionary<string, SetpointEventArgs> argsCache = new Dictionary<string, SetpointEventArgs>();
                foreach (RadioButton cb in flowLayoutPanel1.Controls)
                {
                    // Items are matched by button text, so buttons with duplicate texts all use
                    // the first matching item.
                    p = _Items.Find(delegate(StateParam retParam) { return retParam.Text == cb.Text; });
                    if (p != null)
                    {
                        // SimpleState has a single query that returns both items
                        if (!String.IsNullOrEmpty(p.Query))
                        {
                            if (argsCache.ContainsKey(p.Query))
                            {
                                e = argsCache[p.Query];
                            }
                            else
                            {
                                e = new SetpointEventArgs(p.Query, InstructionUserFriendlyName);
                                QuerySetpoint.Invoke(this, e);
                                argsCache.Add(p.Query, e);
                            }

                            // Only update the target when a response is received
                            // this is important when more than one control is referring to the same query, since the driver
                            // is unable to handle this, we should not try to overwrite the value of the controls that has already been set
                            if (e.ReplyData != null)
                            {
                                if (!cb.IsHandleCreated)
                                {
                                    cb.CreateControl();
                                }
                                try
                                {
                                    // Detached for the same reason as in the Setpoints setter: a
                                    // checked state loaded from the device must not be sent back.
                                    cb.CheckedChanged -= new EventHandler(cb_CheckedChanged);
                                    if (!String.IsNullOrEmpty(e.Reply))
                                    {
                                        string[] arrData = e.Reply.Split(',');
                                        // Example: reply "3,1" with pos 1 gives "1", and the
                                        // button is checked only if its Value equals 1. A reply
                                        // shorter than pos + 1, or a field that does not parse,
                                        // leaves the button unchanged.
                                        int pos = p.Position > -1 ? p.Position : this.Position;
                                        if (arrData.Length > pos)
                                        {
                                            string str = arrData[pos];
                                            double d;
                                            if (!String.IsNullOrEmpty(str) && double.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                                            {
                                                cb.Checked = (d.CompareTo(p.Value) == 0);
                                            }
                                        }
                                    }
                                    cb.CheckedChanged += new EventHandler(cb_CheckedChanged);
                                }
                                catch (Exception ex)
                                {
                                    System.Windows.Forms.MessageBox.Show(this, ex.Message);
                                }
                            }
                        }

                    }
                }
                SetCheckboxEnabledState();
            }
        }
        /// <summary>
        /// Replaces all buttons with one RadioButton per item, in list order, each carrying its
        /// item in Tag. A null or empty list leaves the panel empty and keeps the previous _Items.
        /// </summary>
        public void SetBoxConfig(List<StateParam> Items)
        {
            flowLayoutPanel1.Controls.Clear();
            if (Items != null)
            {
                if (Items.Count > 0)
                {
                    _Items = Items;

                    foreach (StateParam p in _Items)
                    {
                        RadioButton cb = new RadioButton();

                        cb.AutoSize = true;
                        cb.Text = p.Text;
                        // The controls in the groupbox can send their own instructions
                        cb.Tag = p;
                        flowLayoutPanel1.Controls.Add(cb);
                        cb.CheckedChanged += new EventHandler(cb_CheckedChanged);
                    }
                }
            }
            SetCheckboxEnabledState();
            // Called last so that sizing uses the new buttons and the current Appearance.
            ArrangeItems();
        }

        /// <summary>
        /// A button is enabled when it has something to send: either the group instruction (when
        /// its own Instruction is null) or its own non-empty Instruction. A checked button also
        /// stays enabled, so the current state remains readable.
        /// </summary>
        void SetCheckboxEnabledState()
        {
            StateParam p = null;
            foreach (RadioButton cb in flowLayoutPanel1.Controls)
            {
                p = cb.Tag as StateParam;
                if (p != null)
                {
                    cb.Enabled = (p.Instruction == null && (!String.IsNullOrEmpty(_Instruction))) || // group instruction will be used
                                  (p.Instruction != null && !String.IsNullOrEmpty(p.Instruction))  || // individual item instruction will be used
                                  (cb.Checked);
                }
            }
        }

        public void SetBorderVisible(bool top, bool left, bool bottom, bool right)
        {
            borderTop.Visible = top;
            borderLeft.Visible = left;
            borderBottom.Visible = bottom;
            borderRight.Visible = right;
        }
        /// <summary>
        /// Sets the panel height to 28 in button appearance or 22 otherwise, raised to
        /// MinimumSize.Height minus the vertical padding if that is larger, and makes the control 2
        /// pixels taller. In button appearance every button gets the width of the widest text plus
        /// its horizontal padding plus 10.
        /// </summary>
        void ArrangeItems()
        {
            int itemLeft = label1.Right + 2;
            int buttonWidth = 0;
            
            if (this._Appearance == Appearance.Button)
            {
                flowLayoutPanel1.Height = Math.Max(28, this.MinimumSize.Height - Padding.Vertical);
            }
            else
            {
                flowLayoutPanel1.Height = Math.Max(22, this.MinimumSize.Height - Padding.Vertical);
            }
            this.Height = flowLayoutPanel1.Height + 2;

            foreach (RadioButton r in flowLayoutPanel1.Controls)
            {
                r.Appearance = _Appearance;
                if (this._Appearance == Appearance.Button)
                {
                    r.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    r.AutoSize = false;
                    r.Top = 0;
                    int w = (int)(TextRenderer.MeasureText(r.Text, r.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine)).Width + r.Padding.Horizontal + 10;
                    if (w > buttonWidth)
                    {
                        buttonWidth = w;
                    }
                }
                else
                {
                    r.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    r.AutoSize = true;
                }
            }

            foreach (RadioButton r in flowLayoutPanel1.Controls)
            {
                if (this._Appearance == Appearance.Button)
                {
                    r.Width = buttonWidth;
                }
                // Example: label1.Right is 60 and there are two 50-pixel buttons with 3-pixel side
                // margins. Then itemLeft is 62 + 56 + 56 = 174, the panel width is 113 and the
                // control width is 174.
                itemLeft += r.Width + r.Margin.Left + r.Margin.Right;
            }
            if (_ControlAlignment == Alignment.Left)
            {
                flowLayoutPanel1.Location = new System.Drawing.Point(label1.Right, 1);
                flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.None;
            }
            else
            {
                // Justified docks the panel to the right edge, so the buttons sit against the
                // right side instead of directly after the label.
                flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            }

            flowLayoutPanel1.Width = itemLeft - label1.Right - 1;
            this.Width = itemLeft;
        }

        /// <summary>
        /// Centres the label, the buttons and the panel vertically. With ClientSize.Height 30 and a
        /// label 13 pixels high, integer division gives a label Top of 15 - 6 = 9.
        /// </summary>
        void CmdSimpleState_Resize(object sender, EventArgs e)
        {
            label1.Top = this.ClientSize.Height / 2 - label1.Height / 2;
            foreach (RadioButton r in flowLayoutPanel1.Controls)
            {
                r.Top = this.ClientSize.Height / 2 - r.Height / 2;
            }
            flowLayoutPanel1.Top = this.ClientSize.Height / 2 - flowLayoutPanel1.Height / 2;
        }

        void cb_CheckedChanged(object sender, EventArgs e)
        {
            // A RadioButton raises CheckedChanged for the button being unchecked as well. Only the
            // newly checked button acts, so one user click sends once.
            if ((sender as RadioButton).Checked)
            {
                /// Need to set _InstructionUserFriendlyName since we are using existing Propertytree files where
                /// there is no instruction user-friendly name which contains the title of the control       
                _InstructionUserFriendlyName = label1.Text + " " + (sender as RadioButton).Text;
                /* Need to store the original Instruction and Query and restore the Instruction and Query
                 * so it will do the parsing correctly for individual checkboxes */
                string tmp_instruction = _Instruction;
                string tmp_query = _Query;
                // this is the subcontrol instruction that should be used instead of the Group instruction
                if (!String.IsNullOrEmpty(((((sender as RadioButton).Tag)) as StateParam).Instruction))
                {
                    _Instruction = ((((sender as RadioButton).Tag)) as StateParam).Instruction;
                }
                if (!String.IsNullOrEmpty(((((sender as RadioButton).Tag)) as StateParam).Query))
                {
                    _Query = ((((sender as RadioButton).Tag)) as StateParam).Query;
                }
                // PerformSendSetpoint runs while the item's own Instruction and Query are in
                // place.
                PerformSendSetpoint();
                _Instruction = tmp_instruction;
                _Query = tmp_query; 
                // The query runs after the restore, so the control-level Query is used alongside
                // the per-item queries. The reply may move the check to a different button.
                PerformQuerySetpoint();
            }
        }
    }
}
