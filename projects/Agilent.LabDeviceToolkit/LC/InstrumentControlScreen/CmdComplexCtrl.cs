/*
 * Shows a row of labelled numeric entry boxes, one per visible parameter, plus a send button, and
 * exchanges their values with an instrument as one comma-separated setpoint string. SetParams
 * rebuilds the row from ComplexParam descriptions through InsertNumberBox. InsertNumberBox keeps
 * labels and boxes in two parallel flow panels at matching indices, and ArrangeItems then sizes
 * each column and the whole control. Every edit revalidates all boxes, and the send button is
 * enabled only when each box holds a valid number. A send is followed at once by a query, so the
 * boxes show what the device reports. Leaving the control restores the last device values and
 * drops unsent edits.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UI.LC;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// CmdComplexCtrl is a control for setting complex boxes. It includes different values with their own restrictions, which can be sent.
    /// </summary>
    public partial class CmdComplexCtrl : CmdCtrlBase
    {
        #region public vars
        /// <summary>
        /// Raised from numBox_TextChanged with the edited box as sender and that box's own
        /// validity. A handler can clear IsValidNumber to block sending. Setting it to true cannot
        /// enable the button while any box is invalid, because every box is checked afterwards.
        /// </summary>
        public event System.EventHandler<NumericTextBox.ValidationEventArgs> Validating = null;

        #endregion
        #region private vars

        /// <summary>
        /// Number boxes in display order, rebuilt from the box panel after each insertion.
        /// Setpoints maps comma-separated values to boxes by this order, and NumberBoxes returns
        /// this same list.
        /// </summary>
        private List<NumberBox> mParamBox = new List<NumberBox>();
        /// <summary>
        /// Lower bound in pixels for a box column's width, applied in ArrangeItems.
        /// </summary>
        private int _NumberBoxMinWidth = 60;

        #endregion

        #region public properties
        /// <summary>
        /// Describes one parameter. Title becomes the label text, and entries with ShowParam false
        /// are skipped by SetParams. SetPoint and Format give the initial text, and Ranges and
        /// Replacements are copied into the box. MeasureText and SizeMode only affect the box's
        /// minimum width.
        /// </summary>
        public class ComplexParam
        {
            public string Title;
            public bool ShowParam;
            public string SetPoint;
            public RangeList Ranges;
            public TextReplacementList Replacements;            
            public string Format;            
            public bool ReadOnly;
            public string MeasureText;
            public SizeMode SizeMode;
        }

        public CmdComplexCtrl()
        {
            InitializeComponent();
            flowLabels.Resize += new EventHandler(flowLabels_Resize);
        }
        /// <summary>
        /// Keeps the error label just right of the label panel, whose width ArrangeItems changes.
        /// </summary>
        void flowLabels_Resize(object sender, EventArgs e)
        {
            errLbl.Location = new Point(flowLabels.Width+flowLabels.Location.X, errLbl.Location.Y);
        }

        #endregion
        #region public methods

        /// <summary>
        /// Sets both the group box caption and the base field _Title; the getter reads the caption
        /// back.
        /// </summary>
        public override string Title
        {
            get => groupBox1.Text;
            set
            {
                groupBox1.Text = value;
                _Title = value;
            }
        }

        public string ToolTip
        {
            get => toolTip1.GetToolTip(groupBox1);
            set
            {
                // There is only one tooltip, on the group box; the getter reads it back.
                this.toolTip1.RemoveAll();
                this.toolTip1.SetToolTip(this.groupBox1, value);
            }
        }

        public string ButtonText
        {
            get => this.btnSend.Text;
            set => this.btnSend.Text = value;
        }

        public override string Setpoints
        {
            get
            {
                // Joins each box's value text with commas after turning the current culture's
                // decimal separator into '.', so the device always gets a dot. For example, value
                // texts "1,5" and "20" in a culture using ',' give "1.5,20". With no boxes the
                // result is empty.
                string mValue = string.Empty;
                foreach (NumberBox item in mParamBox)
                {
                    mValue += item.Value.ToString().Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".") + ",";
                }
                return mValue.TrimEnd(new char[] { ',' });
            }
            set
            {
                // Values are assigned by position: extra values are ignored and boxes without a
                // value keep their text. Each assigned text also becomes the box's
                // InitalDeviceValues, the baseline that the Leave handler restores. The button is
                // disabled because the boxes now match the device.
                string[] values = value.Split(new char[] { ',' });
                for (int n = 0; n < mParamBox.Count; n++)
                {
                    if (n < values.Length)
                    {
                        mParamBox[n].SetValue(values[n], ((ComplexParam)mParamBox[n].Parameters).Format);
                        mParamBox[n].InitalDeviceValues = mParamBox[n].Text;
                    }
                }
                btnSend.Enabled = false;
            }
        }
        public List<NumberBox> NumberBoxes
        {
            get => mParamBox;
        }
        public int NumberBoxMinWidth
        {
            get => _NumberBoxMinWidth;
            set => _NumberBoxMinWidth = value;
        }

        #endregion
        #region protected/private methods

        /// <summary>
        /// Lays out columns left to right and applies each column's width to both the box and the
        /// label at the same index. It then resizes both panels to the total width, puts the button
        /// right of the boxes with its bottom 1 px above theirs, and fixes the control's width and
        /// minimum size.
        /// </summary>
        protected void ArrangeItems()
        {
            int w = 0;
            for (int n = 0; n < flowNumberBoxes.Controls.Count; n++)
            {
                flowNumberBoxes.Controls[n].Left = w;

                // Spacers are the 8-pixel panels that InsertNumberBox puts after each box, at the
                // same index in both panels. This keeps flowLabels.Controls[n] aligned with the
                // box at n.
                if (flowNumberBoxes.Controls[n] is Panel)
                {
                    w += flowNumberBoxes.Controls[n].Width;
                    continue;
                }

                var wNumBox = TextRenderer.MeasureText(flowNumberBoxes.Controls[n].Text, flowNumberBoxes.Controls[n].Font, new Size((int.MaxValue), (int.MaxValue)), TextFormatFlags.SingleLine);
                wNumBox.Width = Math.Max(Math.Max(flowNumberBoxes.Controls[n].MinimumSize.Width, wNumBox.Width), _NumberBoxMinWidth);
                var wLabel = TextRenderer.MeasureText(flowLabels.Controls[n].Text, flowLabels.Controls[n].Font, new Size((int.MaxValue), (int.MaxValue)), TextFormatFlags.SingleLine);
                // A column takes the largest of the box text width, the box's MinimumSize width
                // and NumberBoxMinWidth, widened to the label if the label is longer. For example,
                // box text 14 px wide, a label 28 px wide and the default minimum of 60 give 60,
                // stored as 62 after the 2 px added below.
                float width = wNumBox.Width > wLabel.Width ? wNumBox.Width : wLabel.Width;
                // With the default NumberBoxMinWidth of 60 this floor only matters when that
                // minimum is set below 30.
                width = width < 30 ? 30 : width; //minimum width is 30                
                flowNumberBoxes.Controls[n].Width = (int)width + 2;
                flowLabels.Controls[n].Width = (int)width + 2;
                w += (int)width + 2;
            }

            flowNumberBoxes.Width = w;
            flowLabels.Width = w;
            btnSend.Top = flowNumberBoxes.Top + flowNumberBoxes.Height - btnSend.Height - 1;
            btnSend.Left = flowNumberBoxes.Left + flowNumberBoxes.Width;

            // GetPreferredSize ignores the proposed size, so this is the size implied by the
            // button position just set. It also becomes the minimum size, so the row cannot shrink
            // below it.
            Size s = GetPreferredSize(this.Size);
            this.Width = s.Width;
            this.MinimumSize = s;
        }

        /// <summary>
        /// Width runs to the send button's right edge plus the group box offset, its padding and 3
        /// px. Height runs to the bottom of the box panel plus padding and 6 px. The result is
        /// therefore only right after ArrangeItems has placed the button and the panel.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = groupBox1.Left + groupBox1.Padding.Horizontal + btnSend.Left + btnSend.Width + 3;
            int height = this.Padding.Vertical + groupBox1.Padding.Vertical + flowNumberBoxes.Top + flowNumberBoxes.Height + 6;

            return new System.Drawing.Size(width, height);
        }

        /// <summary>
        /// Discards all existing boxes and labels, adds a pair for each parameter with ShowParam
        /// set, in array order, then lays the row out once. The return value is always an empty
        /// string.
        /// </summary>
        public string SetParams(ComplexParam[] paramList)
        {
            mParamBox.Clear();
            // Disposed children leave their parent's Controls collection, so iterating downwards
            // keeps the remaining indices valid; Clear then empties anything left.
            for (int i = flowLabels.Controls.Count - 1; i >= 0; i--)
            {
                flowLabels.Controls[i].Dispose();
            }
            for (int i = flowNumberBoxes.Controls.Count - 1; i >= 0; i--)
            {
                flowNumberBoxes.Controls[i].Dispose();
            }
            this.flowLabels.Controls.Clear();
            this.flowNumberBoxes.Controls.Clear();
            foreach (ComplexParam param in paramList)
            {
                if (!param.ShowParam) continue;
                NumberBox s = AddNumberBox(param);
            }
            // Needed because InsertNumberBox detaches the ControlAdded handler while it adds
            // controls, so nothing was laid out during the loop.
            ArrangeItems();

            return "";
        }

        protected NumberBox AddNumberBox(ComplexParam param)
        {
            // Appends at the end because the index equals the current child count.
            return InsertNumberBox(flowNumberBoxes.Controls.Count, param);
        }

        /// <summary>
        /// Inserts a label and a box at index in the two panels, each followed by an 8-pixel spacer
        /// at index + 1. The index therefore counts children, not parameters: InsertNumberBox(0,
        /// ...) puts a new pair before all the others. Returns the new box.
        /// </summary>
        protected NumberBox InsertNumberBox(int index, ComplexParam param)
        {
            // Detached while the four controls are added so ArrangeItems does not run for each
            // Add. It is reattached at the end, so later additions to the box panel trigger a
            // layout. Removing a handler that was never attached has no effect.
            this.flowNumberBoxes.ControlAdded -= new ControlEventHandler(flowButtons_ControlAdded);

            // Create label for parameter.
            Label lbl = new Label();
            lbl.Text = param.Title;
            lbl.Margin = new Padding(0, 0, 0, 0);

            // Create number box for parameter.
            NumberBox numBox = new NumberBox();
            numBox.Parameters = param;
            numBox.Culture = CultureInfo.CurrentCulture;
            numBox.ReadOnly = param.ReadOnly;
            numBox.ErrorIconPosition = NumberBox.ErrorIconPositionEnum.InsideRight;
            numBox.TextChanged += new EventHandler(numBox_TextChanged);
            // Choosing a replacement from the drop-down goes through the same validation as
            // typing.
            numBox.SelectedIndexChanged += new EventHandler(numBox_TextChanged);
            numBox.ValidateOnTextChange = true;
            numBox.Value.Ranges.Clear();
            if (param.Ranges != null)
            {
                numBox.Value.Ranges.AddRange(param.Ranges);
                // The error hint is the range list written in the box's culture and the
                // parameter's format.
                numBox.SetErrorHint(param.Ranges.ToString(numBox.Culture, param.Format));
            }
            numBox.TextOrNumberReplacements.Clear();
            if (param.Replacements != null)
            {
                numBox.TextOrNumberReplacements.AddRange(param.Replacements);
            }

            // Adapt size, if size mode is DropDownWidth
            if (param.SizeMode == SizeMode.DropDownWidth && param.Replacements != null && param.Replacements.Count > 0)
            {
                // Find widest replacement
                int maxW = 0;
                // The widest replacement text, or MeasureText if that is wider, plus 16 px for the
                // arrow becomes the minimum width. It is never less than the box's current Width,
                // and ArrangeItems later honours it.
                foreach (TextOrNumberReplacement repl in param.Replacements)
                {
                    maxW = Math.Max(maxW, TextRenderer.MeasureText(repl.Text, numBox.Font, numBox.Size, TextFormatFlags.SingleLine).Width);
                }
				// consider valid longer than replacement
				if (!string.IsNullOrEmpty(param.MeasureText))
				{
					maxW = Math.Max(maxW, TextRenderer.MeasureText(param.MeasureText, numBox.Font, numBox.Size, TextFormatFlags.SingleLine).Width);
				}
                maxW += 16; // Add width of drop down arrow button
                numBox.MinimumSize = new Size(Math.Max(numBox.Width, maxW), numBox.MinimumSize.Height);
            }
			else if (!string.IsNullOrEmpty(param.MeasureText))
			{
				// Without drop-down sizing, MeasureText alone sets the minimum width, with the 16
				// px arrow allowance added only when the box has replacements.
				int maxW = TextRenderer.MeasureText(param.MeasureText, numBox.Font, numBox.Size, TextFormatFlags.SingleLine).Width;
				maxW += (param.Replacements != null && param.Replacements.Count > 0) ? 16 : 0;
				numBox.MinimumSize = new Size(Math.Max(numBox.Width, maxW), numBox.MinimumSize.Height);
			}
            numBox.TextReplacementKeptWhileFocused = true;
            numBox.Margin = new Padding(0, 0, 0, 0);
            numBox.SetValue(param.SetPoint, param.Format);
            // The initial text is the baseline that the Leave handler restores and that the
            // Setpoints setter replaces.
            numBox.InitalDeviceValues = numBox.Text;
            // Pressing Return in any box presses the send button.
            numBox.KeyUp += delegate(object sender, KeyEventArgs e)
                            {
                                if(e.KeyCode == Keys.Return)
                                {
                                    btnSend.PerformClick();
                                }
                            };

            this.flowLabels.Controls.Add(lbl);
            this.flowLabels.Controls.SetChildIndex(lbl, index);
            this.flowNumberBoxes.Controls.Add(numBox);
            this.flowNumberBoxes.Controls.SetChildIndex(numBox, index);
            Panel pl = new Panel();
            pl.Text = " ";
            pl.Width = 8;
            pl.Margin = new Padding(0, 0, 0, 0);
            Panel pn = new Panel();
            pn.Text = " ";
            pn.Width = 8;
            pn.Margin = new Padding(0, 0, 0, 0);
            this.flowLabels.Controls.Add(pl);
            this.flowLabels.Controls.SetChildIndex(pl, index + 1);
            this.flowNumberBoxes.Controls.Add(pn);
            this.flowNumberBoxes.Controls.SetChildIndex(pn, index + 1);

            // Rebuilt from the panel's child order, so mParamBox follows the display order even
            // when a box was inserted before others; spacers are skipped.
            mParamBox.Clear();
            foreach (Control c in this.flowNumberBoxes.Controls)
            {
                if (c is NumberBox)
                    mParamBox.Add(c as NumberBox);
            }
            this.flowNumberBoxes.ControlAdded += new ControlEventHandler(flowButtons_ControlAdded);
            return numBox;
        }

        void flowButtons_ControlAdded(object sender, ControlEventArgs e)
        {
            ArrangeItems();
        }

        void numBox_TextChanged(object sender, EventArgs e)
        {
            // Runs on a text or selection change in any box. The edited box's validity is offered
            // to Validating handlers; if it stays valid, every box must also be valid before the
            // send button is enabled.
            if (!(sender is NumberBox)) return;

            bool valid = ((NumberBox)sender).IsValidNumber;
            if (Validating != null)
            {
                NumericTextBox.ValidationEventArgs ea = new NumericTextBox.ValidationEventArgs();
                ea.IsValidNumber = valid;
                Validating(sender, ea);
                valid = ea.IsValidNumber;
            }

            if (valid)
            {
                foreach (NumberBox item in mParamBox)
                {
                    valid &= item.IsValidNumber;
                }
            }
            btnSend.Enabled = valid;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Immediately disable the button to ensure that it cannot be pressed twice
            btnSend.Enabled = false;

            // The send is followed by a query, so the boxes are reloaded from the device's reply;
            // that query's Setpoints setter also keeps the button disabled.
            PerformSendSetpoint();
            PerformQuerySetpoint();
        }

        private void CmdComplexCtrl_Leave(object sender, EventArgs e)
        {
            // When focus leaves the control, each box returns to its last device value, applied
            // with no format, and the button is disabled, dropping unsent edits.
            for (int n = 0; n < mParamBox.Count; n++)
            {
                mParamBox[n].SetValue(mParamBox[n].InitalDeviceValues,null);
            }
            btnSend.Enabled = false;
        }

        #endregion
    }
}
