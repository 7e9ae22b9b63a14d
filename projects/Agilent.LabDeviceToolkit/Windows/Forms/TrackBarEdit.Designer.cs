namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    partial class TrackBarEdit
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mCaptionLabel = new System.Windows.Forms.Label();
            this.mBackgroundPanel = new System.Windows.Forms.Panel();
            this.mTextBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.mMaxLabel = new System.Windows.Forms.Label();
            this.mMinLabel = new System.Windows.Forms.Label();
            this.mTrackBar = new System.Windows.Forms.TrackBar();
            this.mAutoCorrectTimer = new System.Windows.Forms.Timer(this.components);
            this.mBackgroundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // mCaptionLabel
            // 
            this.mCaptionLabel.AutoSize = true;
            this.mCaptionLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.mCaptionLabel.Location = new System.Drawing.Point(0, 0);
            this.mCaptionLabel.Name = "mCaptionLabel";
            this.mCaptionLabel.Size = new System.Drawing.Size(102, 13);
            this.mCaptionLabel.TabIndex = 14;
            this.mCaptionLabel.Text = "Caption goes here...";
            // 
            // mBackgroundPanel
            // 
            this.mBackgroundPanel.Controls.Add(this.mTextBox);
            this.mBackgroundPanel.Controls.Add(this.mMaxLabel);
            this.mBackgroundPanel.Controls.Add(this.mMinLabel);
            this.mBackgroundPanel.Controls.Add(this.mTrackBar);
            this.mBackgroundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mBackgroundPanel.Location = new System.Drawing.Point(0, 13);
            this.mBackgroundPanel.Name = "mBackgroundPanel";
            this.mBackgroundPanel.Size = new System.Drawing.Size(211, 43);
            this.mBackgroundPanel.TabIndex = 15;
            // 
            // mTextBox
            // 
            this.mTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.mTextBox.Culture = new System.Globalization.CultureInfo("de-DE");
            this.mTextBox.ErrorCaptureFocus = false;
            this.mTextBox.ErrorColor = System.Drawing.Color.Transparent;
            this.mTextBox.ErrorHint = null;
            this.mTextBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            this.mTextBox.Location = new System.Drawing.Point(148, 5);
            this.mTextBox.MouseWheelDelta = 1D;
            this.mTextBox.MouseWheelNumberAlternation = true;
            this.mTextBox.Name = "mTextBox";
            this.mTextBox.Number = 0D;
            this.mTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.mTextBox.Size = new System.Drawing.Size(60, 20);
            this.mTextBox.TabIndex = 18;
            this.mTextBox.Text = "0";
            this.mTextBox.TextReplacementKeptWhileFocused = false;
            this.mTextBox.ValidateOnTextChange = false;
            // 
            // mMaxLabel
            // 
            this.mMaxLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mMaxLabel.AutoSize = true;
            this.mMaxLabel.Location = new System.Drawing.Point(115, 23);
            this.mMaxLabel.Name = "mMaxLabel";
            this.mMaxLabel.Size = new System.Drawing.Size(27, 13);
            this.mMaxLabel.TabIndex = 17;
            this.mMaxLabel.Text = "Max";
            this.mMaxLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // mMinLabel
            // 
            this.mMinLabel.AutoSize = true;
            this.mMinLabel.Location = new System.Drawing.Point(6, 23);
            this.mMinLabel.Name = "mMinLabel";
            this.mMinLabel.Size = new System.Drawing.Size(24, 13);
            this.mMinLabel.TabIndex = 16;
            this.mMinLabel.Text = "Min";
            // 
            // mTrackBar
            // 
            this.mTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mTrackBar.AutoSize = false;
            this.mTrackBar.BackColor = System.Drawing.SystemColors.Control;
            this.mTrackBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.mTrackBar.Location = new System.Drawing.Point(2, 7);
            this.mTrackBar.Name = "mTrackBar";
            this.mTrackBar.Size = new System.Drawing.Size(144, 20);
            this.mTrackBar.TabIndex = 15;
            this.mTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // mAutoCorrectTimer
            // 
            this.mAutoCorrectTimer.Interval = 1500;
            this.mAutoCorrectTimer.Tag = "";
            // 
            // TrackBarEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mBackgroundPanel);
            this.Controls.Add(this.mCaptionLabel);
            this.Name = "TrackBarEdit";
            this.Size = new System.Drawing.Size(211, 56);
            this.mBackgroundPanel.ResumeLayout(false);
            this.mBackgroundPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mTrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label mCaptionLabel;
        private System.Windows.Forms.Panel mBackgroundPanel;
        private System.Windows.Forms.TrackBar mTrackBar;
        private System.Windows.Forms.Label mMaxLabel;
        private System.Windows.Forms.Label mMinLabel;
        private NumericTextBox mTextBox;
        private System.Windows.Forms.Timer mAutoCorrectTimer;
    }
}
