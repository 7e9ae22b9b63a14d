/*
 * Pairs a parameter label with a NumericTextBox inside a Panel. The four-argument constructor
 * gives the box the value's ranges and text and names the box after the parameter. It also puts
 * the tooltip on the label and sizes the label to fill the width the box leaves. Width changes go
 * only through ResizeControl, because OnResize is overridden to do nothing.
 */
namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class LabeledNumericTextBox : Panel
    {
        /// <summary>
        /// _ParamText, _ParamName and _ToolTip are only written by the constructor; nothing here
        /// reads them back.
        /// </summary>
        private string _ParamText = string.Empty;
        private string _ParamName = string.Empty;
        private string _ToolTip = string.Empty;
        private int _Position;

        private System.ComponentModel.IContainer components;
        private NumericTextBox numericTextBox1;
        private System.Windows.Forms.Label lblParameter;
        private System.Windows.Forms.ToolTip toolTip1;

        public LabeledNumericTextBox()
        {
            InitializeComponent();
        }

        public LabeledNumericTextBox(string parameterName, string toolTipText, NumericValue value, int position)
        {
            InitializeComponent();
            
            lblParameter.Text = _ParamName = parameterName;
            lblParameter.AutoEllipsis = true;

            // Taking care of empty ranges.
            if (value.Ranges.Count == 0)
            {
                NumericValue.Range rg = new NumericValue.Range(double.MinValue, double.MaxValue, NumericValue.Range.RangeType.WhiteList);
                value.Ranges.Add(rg);
            }
            // Appends to any ranges the box's Value already holds rather than replacing them.
            numericTextBox1.Value.Ranges.AddRange(value.Ranges);
            numericTextBox1.Text = _ParamText = value.Text;
            //This is to set the name to numerictextbox name to perform the hook and unhook for the validation event in the window automation class
            // Assuming that the textbox names are different across all the different params
            numericTextBox1.Name = parameterName;

            _ToolTip = toolTipText;
            // The tooltip is attached to the label only, not to the numeric box.
            toolTip1.SetToolTip(lblParameter, toolTipText);
            // At the designer width of 150, the label becomes 150 - 80 - 20 = 50 wide.
            ResizeControl(this.Size);
            _Position = position;

        }

        public string ControlLabelParam
        {
            get { return lblParameter.Text; }
            set { lblParameter.Text = value; }
        }

        public NumericTextBox ControlNumTextBox
        {
            get { return numericTextBox1; }
            set { numericTextBox1 = value; }
        }

        public ToolTip ControlToolTip
        {
            get { return toolTip1; }
            set { toolTip1 = value; }
        }

        /// <summary>
        /// Read-only; the value comes only from the constructor's position argument.
        /// </summary>
        public int ControlStringPosition
        {
            get { return _Position; }           
        }

        public void ResizeControl(Size newSize)
        {
            this.Width = newSize.Width;
            // The label fills what the right-anchored box and a 20-pixel gap leave: a width of 200
            // with an 80-wide box gives 100.
            this.lblParameter.Width = this.Width - numericTextBox1.Width - 20;
            
        }

        /// <summary>
        /// Without the base call, the Resize event is not raised for this panel, and callers must
        /// size it with ResizeControl.
        /// </summary>
        protected override void OnResize(EventArgs eventargs)
        {
            // Bypass the default resize call
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblParameter = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.numericTextBox1 = new NumericTextBox();
            this.SuspendLayout();
            // 
            // lblParameter
            // 
            this.lblParameter.AutoEllipsis = true;
            this.lblParameter.Location = new System.Drawing.Point(3, 0);
            this.lblParameter.MinimumSize = new System.Drawing.Size(20, 13);
            this.lblParameter.Name = "lblParameter";
            this.lblParameter.Size = new System.Drawing.Size(55, 13);
            this.lblParameter.TabIndex = 1;
            this.lblParameter.Text = "Parameter";
            // 
            // numericTextBox1
            // 
            this.numericTextBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.numericTextBox1.BackColor = System.Drawing.SystemColors.Window;
            this.numericTextBox1.Culture = new System.Globalization.CultureInfo("en-US");
            this.numericTextBox1.ErrorCaptureFocus = false;
            this.numericTextBox1.ErrorColor = System.Drawing.Color.Transparent;
            this.numericTextBox1.ErrorHint = null;
            this.numericTextBox1.ErrorIconPosition = NumericTextBox.ErrorIconPositionEnum.InsideRight;
            this.numericTextBox1.Location = new System.Drawing.Point(60, 0);
            this.numericTextBox1.MinimumSize = new System.Drawing.Size(80, 20);
            this.numericTextBox1.MouseWheelDelta = 3d;
            this.numericTextBox1.MouseWheelNumberAlternation = false;
            this.numericTextBox1.Name = "numericTextBox1";
            this.numericTextBox1.Number = double.NaN;
            this.numericTextBox1.NumberStyles = System.Globalization.NumberStyles.Float;
            this.numericTextBox1.Size = new System.Drawing.Size(80, 20);
            this.numericTextBox1.TabIndex = 0;
            this.numericTextBox1.TextReplacementKeptWhileFocused = false;
            this.numericTextBox1.ValidateOnTextChange = true;
            // 
            // LabeledNumericTextBox
            // 
            this.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.Controls.Add(this.lblParameter);
            this.Controls.Add(this.numericTextBox1);
            this.MinimumSize = new System.Drawing.Size(120, 23);
            this.Size = new System.Drawing.Size(150, 23);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
