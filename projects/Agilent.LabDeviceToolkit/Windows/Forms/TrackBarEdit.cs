using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Globalization;



namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class TrackBarEdit : UserControl
    {
        #region fields
        private bool mAutoTextBoxWidth = true;
        private bool mTextBoxAutoCorrect = true;
        #endregion fields

        #region construction
        public TrackBarEdit()
        {
            InitializeComponent();

            BackColorChanged += new EventHandler(TrackBarEdit_BackColorChanged);
            mCaptionLabel.TextChanged += new EventHandler(label1_TextChanged);

            // The text box accepts only values inside the slider range. This range must be rebuilt
            // whenever Minimum or Maximum changes.
            mTextBox.NumberRanges.Add(new NumericValue.Range(mTrackBar.Minimum, mTrackBar.Maximum, NumericValue.Range.RangeType.WhiteList));
            mTextBox.Text = mTrackBar.Value.ToString(CultureInfo.CurrentUICulture);
            // The initial text is validated before ValidationDone is hooked, so construction
            // neither moves the slider nor starts auto-correction.
            mTextBox.Value.DoValidation();
            mTextBox.SizeChanged += new EventHandler(numericTextBox1_SizeChanged);
            mTextBox.ValidationDone += new EventHandler<NumericTextBox.ValidationEventArgs>(numericTextBox1_ValidationDone);

            mTrackBar.ValueChanged += new EventHandler(trackBar1_ValueChanged);
            mTrackBar.Resize += new EventHandler(trackBar1_Resize);

            mMinLabel.Text = mTrackBar.Minimum.ToString(CultureInfo.CurrentUICulture);
            mMaxLabel.Text = mTrackBar.Maximum.ToString(CultureInfo.CurrentUICulture);
            ArrangeMinMaxLabels();

            // Correction waits two error-icon blink periods so the user sees the error before the
            // text is restored. This replaces the Interval set in the designer.
            mAutoCorrectTimer.Interval = mTextBox.ErrorProvider.BlinkRate * 2;
            mAutoCorrectTimer.Tick += new EventHandler(BlinkTimer_Tick);
        }

        void trackBar1_Resize(object sender, EventArgs e)
        {
            ArrangeMinMaxLabels();
        }
        #endregion construction

        #region event handler
        void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            // The handler is detached around the update, so any validation caused by this text
            // change cannot write back into the slider or start a correction.
            mTextBox.ValidationDone -= new EventHandler<NumericTextBox.ValidationEventArgs>(numericTextBox1_ValidationDone);
            mTextBox.Value.Text = mTrackBar.Value.ToString(CultureInfo.CurrentUICulture);
            mTextBox.ValidationDone += new EventHandler<NumericTextBox.ValidationEventArgs>(numericTextBox1_ValidationDone);
        }

        void numericTextBox1_ValidationDone(object sender, NumericTextBox.ValidationEventArgs e)
        {
            // A valid number moves the slider. Convert.ToInt32 rounds halves to even: 2.5 becomes
            // 2 and 3.5 becomes 4.
            if (mTextBox.IsValidNumber)
            {
                mTrackBar.Value = Convert.ToInt32(mTextBox.Number, CultureInfo.CurrentUICulture);
            }
            else if (mTextBoxAutoCorrect)
            {
                DoTextBoxAutoCorrection();
            }
        }

        void numericTextBox1_SizeChanged(object sender, EventArgs e)
        {
            // The gap between slider and text box is measured before the box moves, then reused so
            // the gap stays the same.
            int oldSpacing = this.mTextBox.Left - this.mTrackBar.Right;

            // The box is right-aligned inside the padding and shifted further left by the icon
            // width when the icon sits outside. Example: client 211, box 60, padding 0, icon 16
            // gives Left = 135.
            mTextBox.Left = this.ClientRectangle.Width - mTextBox.Width - this.Padding.Right;
            if (NumericTextBox.ErrorIconPositionEnum.OutsideRight == mTextBox.ErrorIconPosition)
            {
                mTextBox.Left -= mTextBox.ErrorProvider.Icon.Width;
            }

            // The slider takes whatever width remains to the left of the gap.
            this.mTrackBar.Width = mTextBox.Left - oldSpacing - this.mTrackBar.Left;
            ArrangeMinMaxLabels();
        }

        void label1_TextChanged(object sender, EventArgs e)
        {
            // An empty caption hides the top-docked label, so it takes no height.
            mCaptionLabel.Visible = !String.IsNullOrEmpty(mCaptionLabel.Text);
        }

        void TrackBarEdit_BackColorChanged(object sender, EventArgs e)
        {
            // find first parent with background color not transparent
            Color backColor = BackColor;
            // A transparent back color is replaced by the first non-transparent ancestor's color.
            // If there is none, it stays Transparent.
            if (Color.Transparent == this.BackColor)
            {
                Control parent = this.Parent;
                while ((Color.Transparent == backColor) && (null != parent))
                {
                    backColor = parent.BackColor;
                    parent = parent.Parent;
                }
            }

            // update background panel
            try
            {
                mBackgroundPanel.BackColor = backColor;
                mBackgroundPanel.Refresh();
            }
            catch { }

            // update track bar
            try
            {
                // A TrackBar rejects a transparent back color with an exception. The empty catch
                // lets layout go on in that case.
                mTrackBar.BackColor = mBackgroundPanel.BackColor;
                mTrackBar.Refresh();
            }
            catch { }
        }
        #endregion event handler

        #region properties
        /// <summary>Gets the associated NumericTextBox.</summary>
        /// <remarks>The TextBox bound to the Value property, read only.</remarks>
        public NumericTextBox TextBox
        {
            get
            {
                return this.mTextBox;
            }
        }

        /// <summary>Gets the associated TrackBar.</summary>
        /// <remarks>The TrackBar bound to the Number property, read only.</remarks>
        public TrackBar TrackBar
        {
            get
            {
                return this.mTrackBar;
            }
        }

        /// <summary>Gets the caption label of the control.</summary>
        public Label CaptionLabel
        {
            get
            {
                return this.mCaptionLabel;
            }
        }

        /// <summary>Gets the "Min" label of the control.</summary>
        public Label MinimumLabel
        {
            get
            {
                return this.mMinLabel;
            }
        }

        /// <summary>Gets the "Max" label of the control.</summary>
        public Label MaximumLabel
        {
            get
            {
                return this.mMaxLabel;
            }
        }

        /// <summary>Minimum value the control can assume.</summary>
        public int Minimum
        {
            get
            {
                return mTrackBar.Minimum;
            }
            set
            {
                // The range is rebuilt from the slider's own Maximum, read after this assignment.
                mTrackBar.Minimum = value;
                // Clearing also removes any other ranges that callers added through
                // TextBox.NumberRanges.
                mTextBox.NumberRanges.Clear();
                mTextBox.NumberRanges.Add(new NumericValue.Range(value, mTrackBar.Maximum, NumericValue.Range.RangeType.WhiteList));
                mMinLabel.Text = value.ToString(CultureInfo.CurrentUICulture);
                ArrangeMinMaxLabels();
            }
        }

        /// <summary>Maximum value the control can assume.</summary>
        public int Maximum
        {
            get
            {
                return mTrackBar.Maximum;
            }
            set
            {
                mTrackBar.Maximum = value;
                mTextBox.NumberRanges.Clear();
                mTextBox.NumberRanges.Add(new NumericValue.Range(mTrackBar.Minimum, value, NumericValue.Range.RangeType.WhiteList));
                if (this.mAutoTextBoxWidth)
                {
                    // Width is measured only from the Maximum text and only when AutoTextBoxWidth
                    // is on. Toggling that flag alone does not resize the box.
                    Size textSize = TextRenderer.MeasureText(value.ToString(CultureInfo.CurrentUICulture), mTextBox.Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine);
                    mTextBox.Width = textSize.Width + 2;
                    if (NumericTextBox.ErrorIconPositionEnum.OutsideRight == mTextBox.ErrorIconPosition)
                    {
                        mTextBox.Width += mTextBox.ErrorProvider.Icon.Width;
                    }
                }
                mMaxLabel.Text = value.ToString(CultureInfo.CurrentUICulture);
                ArrangeMinMaxLabels();
            }
        }

        /// <summary>Current value of the control.</summary>
        public int Value
        {
            get
            {
                return this.mTrackBar.Value;
            }
            set
            {
                // A TrackBar throws ArgumentOutOfRangeException for values outside
                // Minimum..Maximum.
                this.mTrackBar.Value = value;
            }
        }

        /// <summary>Gets or sets the caption of the control.</summary>
        public string Caption
        {
            get
            {
                return this.mCaptionLabel.Text;
            }
            set
            {
                this.mCaptionLabel.Text = value;
            }
        }

        /// <summary>Gets or sets the automatic TextBox width setting.</summary>
        /// <value>true if the control automatically sets the TextBox width according to the maximum value.</value>
        /// <remarks>The TextBox width feature sets the width of the TextBox to ensure that it is big enough to display
        /// the largest possible Numeric value that can be entered.</remarks>
        public bool AutoTextBoxWidth
        {
            get
            {
                return this.mAutoTextBoxWidth;
            }
            set
            {
                this.mAutoTextBoxWidth = value;
            }
        }

        /// <summary>Gets or sets the automatic TextBox correction mode.</summary>
        /// <value>true if the control automatically corrects invalid entries in its TextBox control.</value>
        /// <remarks>The TextBox auto-correct feature restores the text in its TextBox back to the current valid value 
        /// every time user enters an invalid numeric value.</remarks>
        public bool TextBoxAutoCorrect
        {
            get
            {
                return this.mTextBoxAutoCorrect;
            }
            set
            {
                this.mTextBoxAutoCorrect = value;
                // Turning auto-correct on restores invalid text at once, without waiting for the
                // next validation.
                if (value && !mTextBox.IsValidNumber)
                {
                    mTextBox.Value.Text = mTrackBar.Value.ToString(CultureInfo.CurrentUICulture);
                }
            }
        }

        /// <summary>Gets or sets the Min and Max labels visibility.</summary>
        public bool ShowMinMaxLabels
        {
            get
            {
                return mMinLabel.Visible;
            }
            set
            {
                this.mMinLabel.Visible = value;
                this.mMaxLabel.Visible = value;
            }
        }
        #endregion properties

        #region helper
        /// <summary>Places the Min and Max labels below the trackbar.</summary>
        private void ArrangeMinMaxLabels()
        {
            mMinLabel.Top = mTrackBar.Bottom;
            mMaxLabel.Top = mTrackBar.Bottom;
            // Aligns the right edge of the Max label with the slider's right edge, less the label
            // padding and the slider's right margin.
            mMaxLabel.Left = mTrackBar.Right - mMaxLabel.Width - mMaxLabel.Padding.Left - mMaxLabel.Padding.Right - mTrackBar.Margin.Right;
        }

        /// <summary>Starts the auto-correct timer tick.</summary>
        private void DoTextBoxAutoCorrection()
        {
            mAutoCorrectTimer.Enabled = true;
        }

        /// <summary>Does the actual correction of the textbox.</summary>
        private void BlinkTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first, so it ticks once per invalid entry.
            mAutoCorrectTimer.Enabled = false;
            // The slider still holds the last valid value, so the text returns to that value.
            mTextBox.Value.Text = mTrackBar.Value.ToString(CultureInfo.CurrentUICulture);
        }
        #endregion helper
    }
}
