/*
 * Edits a command's several numeric setpoints as a row of NumberBoxes under matching labels, with
 * a send button that is enabled only while every value is valid. flowButtons and flowLabels hold
 * parallel sequences in which each box or label is followed by an 8-pixel spacer Panel, and
 * ArrangeItems relies on that pairing by index. SetParams rebuilds the row through
 * InsertNumberBox, which refreshes mParamBox from flowButtons order, so the Setpoints string
 * follows the visual order. Leaving the control restores the last device values.
 */
using System;
using Agilent.LabDeviceToolkit.UI.LC;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class CmdComplexCtrl : CmdCtrlBase
    {
        /// <summary>
        /// Describes one parameter. It is stored in NumberBox.Parameters and cast back to read
        /// Format when setpoints are assigned.
        /// </summary>
        public class ComplexParam
        {
            public string Title;
            public bool ShowParam;
            public string SetPoint;
            public NumericValue.RangeList Ranges;
            public TextReplacementList Replacements;
            public string Format;
        }

        private System.Collections.Generic.List<NumberBox> mParamBox = new System.Collections.Generic.List<NumberBox>();
        private int _NumberBoxMinWidth = 60;

        /// <summary>
        /// Hides Control.Validating. It is raised from numBox_TextChanged with the edited NumberBox
        /// as sender, and a handler can set IsValidNumber to false to keep the send button
        /// disabled.
        /// </summary>
        public new event EventHandler<NumericTextBox.ValidationEventArgs> Validating;

        public CmdComplexCtrl()
        {
            InitializeComponent();

            flowLabels.Resize += new EventHandler(flowLabels_Resize);
        }

        private void flowLabels_Resize(object sender, EventArgs e)
        {
            // Keeps the error label just to the right of the labels row whenever that row resizes.
            errLbl.Location = new Point(flowLabels.Width + flowLabels.Location.X, errLbl.Location.Y);
        }

        /// <summary>
        /// The total title for eg "LED Shutter" 
        /// </summary>
        public override string Title
        {
            get
            {
                return groupBox1.Text;
            }
            set
            {
                groupBox1.Text = value;
                _Title = value; 
            }
        }

        /// <summary>
        /// The tooltip shown over the group box
        /// </summary>
        public string ToolTip
        {
            get
            {
                return toolTip1.GetToolTip(groupBox1);
            }
            set
            {
                // RemoveAll drops every tooltip held by toolTip1, not only the one on the group
                // box.
                toolTip1.RemoveAll();
                toolTip1.SetToolTip(groupBox1, value);
            }
        }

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
        /// a comma seperated list of the separate setpoints eg "250,240,255,255"
        /// </summary>
        public override string Setpoints
        {
            get
            {
                string setpoints = string.Empty;
                foreach (NumberBox numBox in mParamBox)
                {
                    // The current culture's decimal separator in each value's text becomes a dot,
                    // so in a comma culture 2,5 and 240 give "2.5,240". With no boxes the result
                    // is an empty string.
                    setpoints += numBox.Value.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".") + ",";
                }

                return setpoints.TrimEnd(',');
            }
            set
            {
                // Values pair with boxes by position: extra values are ignored, and boxes without
                // a value keep theirs. Each assigned text becomes InitalDeviceValues, which
                // CmdComplexCtrl_Leave restores.
                string[] vals = value.Split(',');
                for (int n = 0; n < mParamBox.Count; n++)
                {
                    if (n < vals.Length)
                    {
                        mParamBox[n].SetValue(vals[n], ((ComplexParam)mParamBox[n].Parameters).Format);
                        mParamBox[n].InitalDeviceValues = mParamBox[n].Text;
                    }
                }
            }
        }

        /// <summary>
        /// Access to the internal NumberBox Array 
        /// </summary>
        public System.Collections.Generic.List<NumberBox> NumberBoxes
        {
            get
            {
                return mParamBox;
            }
        }

        public int NumberBoxMinWidth
        {
            get
            {
                return _NumberBoxMinWidth;
            }
            set
            {
                _NumberBoxMinWidth = value;
            }
        }

        /// <summary>
        /// fills empty space between NumberButtons left to right
        /// </summary>
        protected void ArrangeItems()
        {
            int oldWidth = 0;

            // Relies on flowLabels having a control at every index of flowButtons. Spacer Panels
            // keep their width; every other item gets the wider of its box text (at least
            // _NumberBoxMinWidth) and its label, no less than 30, plus 2. Example: box text
            // measuring 22 and a label measuring 70, with the default minimum of 60, give 72 for
            // both.
            for (int i = 0; i < flowButtons.Controls.Count; i++)
            {
                flowButtons.Controls[i].Left = oldWidth;

                if (flowButtons.Controls[i] is Panel)
                {
                    oldWidth += flowButtons.Controls[i].Width;
                }
                else
                {
                    SizeF buttonSize = TextRenderer.MeasureText(
                        flowButtons.Controls[i].Text,
                        flowButtons.Controls[i].Font,
                        new Size(int.MaxValue, int.MaxValue),
                        TextFormatFlags.SingleLine);
                    buttonSize.Width = Math.Max(buttonSize.Width, _NumberBoxMinWidth);
                    SizeF labelSize = TextRenderer.MeasureText(
                        flowLabels.Controls[i].Text,
                        flowLabels.Controls[i].Font,
                        new Size(int.MaxValue, int.MaxValue),
                        TextFormatFlags.SingleLine);
                    float maxCaptionWidth = buttonSize.Width > labelSize.Width ? buttonSize.Width : labelSize.Width;
                    maxCaptionWidth = maxCaptionWidth < 30 ? 30 : maxCaptionWidth;
                    flowButtons.Controls[i].Width = (int)maxCaptionWidth + 2;
                    flowLabels.Controls[i].Width = (int)maxCaptionWidth + 2;
                    oldWidth += (int)maxCaptionWidth + 2;
                }
            }

            // Both rows get the summed width. The send button is bottom-aligned to the box row and
            // placed after it, and the control is widened to fit the rows, the button, the group
            // box padding and 16 more pixels.
            flowButtons.Width = oldWidth;
            flowLabels.Width = oldWidth;
            btnSend.Top = flowButtons.Top + flowButtons.Height - btnSend.Height - 1;
            Width = groupBox1.Left +
                    groupBox1.Padding.Left +
                    groupBox1.Padding.Right +
                    oldWidth +
                    btnSend.Width + 16;
            btnSend.Left = flowButtons.Left + flowButtons.Width;
        }

        /// <summary>
        /// Creates the required NumberBoxes for the given CmdComplexCtrl.ComplexParam array
        /// </summary>
        public string SetParams(ComplexParam[] paramList)
        {
            mParamBox.Clear();
            // Disposing a control removes it from its parent's collection, so indexes are walked
            // from the end to keep the remaining ones valid.
            for (int i = flowLabels.Controls.Count - 1; i >= 0; i--)
            {
                flowLabels.Controls[i].Dispose();
            }
            for (int i = flowButtons.Controls.Count - 1; i >= 0; i--)
            {
                flowButtons.Controls[i].Dispose();
            }
            flowLabels.Controls.Clear();
            flowButtons.Controls.Clear();
            // Params with ShowParam false get no box and are left out of Setpoints.
            foreach (ComplexParam numBox in paramList)
            {
                if (numBox.ShowParam)
                {
                    AddNumberBox(numBox);
                }
            }
            ArrangeItems();
            return "";
        }

        /// <summary>
        /// Creats a NumberBox and adds it at the end of the current mParamBoxes (including space and Header)
        /// </summary>
        protected NumberBox AddNumberBox(ComplexParam param)
        {
            return InsertNumberBox(flowButtons.Controls.Count, param);
        }

        /// <summary>
        /// Creats a NumberBox and inserts it at the given index of the current mParamBoxes (including space and Header)
        /// </summary>
        protected NumberBox InsertNumberBox(int index, ComplexParam param)
        {
            // ControlAdded is detached so ArrangeItems does not run while a box or its spacer is
            // only half placed. It is attached again at the end, so from the first insert on, any
            // control later added to flowButtons rearranges the row; callers lay out the row
            // themselves, as SetParams does.
            flowButtons.ControlAdded -= new ControlEventHandler(flowButtons_ControlAdded);

            Label lbl = new Label();
            lbl.Text = param.Title;
            lbl.Margin = new Padding(0,0,0,0);

            NumberBox numBox = new NumberBox();
            numBox.Parameters = param;
            numBox.Culture = CultureInfo.CurrentCulture;
            numBox.ErrorIconPosition = NumberBox.ErrorIconPositionEnum.InsideRight;
            numBox.TextChanged += new EventHandler(numBox_TextChanged);
            numBox.ValidateOnTextChange = true;
            numBox.Value.Ranges.Clear();
            if (param.Ranges != null)
            {
                numBox.Value.Ranges.AddRange(param.Ranges);
                numBox.SetErrorHint(param.Ranges.ToString(numBox.Culture, param.Format));
            }
            numBox.TextOrNumberReplacements.Clear();
            if (param.Replacements != null)
            {
                numBox.TextOrNumberReplacements.AddRange(param.Replacements);
            }
            numBox.TextReplacementKeptWhileFocused = true;
            numBox.Margin = new Padding(0, 0, 0, 0);
            numBox.SetValue(param.SetPoint, param.Format);
            // The text after formatting is kept as the value restored when the control loses
            // focus.
            numBox.InitalDeviceValues = numBox.Text;

            // index counts spacers too: the box goes to index and its spacer to index + 1.
            // Example: with [B1, S1] present, inserting at 0 gives [B0, B1, S1] and then [B0, S0,
            // B1, S1]; an odd index would split the box and spacer pairs that ArrangeItems
            // expects.
            flowLabels.Controls.Add(lbl);
            flowLabels.Controls.SetChildIndex(lbl, index);
            flowButtons.Controls.Add(numBox);
            flowButtons.Controls.SetChildIndex(numBox, index);

            Panel pLbl = new Panel();
            pLbl.Text = " ";
            pLbl.Width = 8;
            pLbl.Margin = new Padding(0,0,0,0);
            Panel pBtn = new Panel();
            pBtn.Text = " ";
            pBtn.Width = 8;
            pBtn.Margin = new Padding(0, 0, 0, 0);

            flowLabels.Controls.Add(pLbl);
            flowLabels.Controls.SetChildIndex(pLbl, index + 1);
            flowButtons.Controls.Add(pBtn);
            flowButtons.Controls.SetChildIndex(pBtn, index + 1);

            // Rebuilt from flowButtons, so mParamBox follows the visual order rather than the
            // order of insertion.
            mParamBox.Clear();
            foreach (Control c in flowButtons.Controls)
            {
                if (c is NumberBox)
                {
                    mParamBox.Add(c as NumberBox);
                }
            }
            flowButtons.ControlAdded += new ControlEventHandler(flowButtons_ControlAdded);

            return numBox;
        }

        private void flowButtons_ControlAdded(object sender, ControlEventArgs e)
        {
            ArrangeItems();
        }

        private void numBox_TextChanged(object sender, EventArgs e)
        {
            if (!(sender is NumberBox))
            {
                return;
            }

            // The sender's own check comes first and Validating handlers may overturn it. Only if
            // it still holds are all boxes checked, so one invalid box anywhere disables sending.
            bool validNumber = ((NumberBox)sender).IsValidNumber;

            if (Validating != null)
            {
                NumericTextBox.ValidationEventArgs args = new NumericTextBox.ValidationEventArgs();
                args.IsValidNumber = validNumber;
                Validating(sender, args);
                validNumber = args.IsValidNumber;
            }

            if (validNumber)
            {
                foreach (NumberBox nbox in mParamBox)
                {
                    validNumber &= nbox.IsValidNumber;
                }
            }

            btnSend.Enabled = validNumber;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Disabled before sending; only a later text change, through numBox_TextChanged,
            // enables it again.
            btnSend.Enabled = false;
            PerformSendSetpoint();
            PerformQuerySetpoint();
        }

        private void CmdComplexCtrl_Leave(object sender, EventArgs e)
        {
            // Discards unsent edits: each box gets back its InitalDeviceValues text, and sending
            // stays off until a box's text changes.
            for (int n = 0; n < mParamBox.Count; n++)
            {
                mParamBox[n].SetValue(mParamBox[n].InitalDeviceValues, null);
            }
            btnSend.Enabled = false;
        }
    }
}
