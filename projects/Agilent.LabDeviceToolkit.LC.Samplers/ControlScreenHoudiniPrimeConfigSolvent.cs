/*
 * Provides one prime column: a drop-down that picks a solvent by index and a numeric box that
 * holds a time. A change to either raises PropertyChanged named "Solvent" or "Time". The time
 * field keeps the last integer taken from the box, or the last value assigned through Time. While
 * TimeEnabled is false, the box shows the not-applicable text and the field keeps its value, which
 * is written back to the box when it is enabled again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class ControlScreenHoudiniPrimeConfigSolvent : UserControl, INotifyPropertyChanged
    {
        #region Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A box with no number (NaN) stores 0, and a fraction is truncated, so 12.7 is stored as
        /// 12.
        /// </summary>
        private int time;
        private bool timeEnabled;

        private Panel panel1;
        private Label label6;
        private Label label10;
        private Panel panel2;
        private Panel panel12;
        private Label titleLabel;
        private Panel panel10;
        private Panel panel11;
        private NumericTextBox timeBox;
        private ComboBox solventComboBox;
        private ErrorProvider errorProvider;
        private IContainer components = null;

        #endregion

        #region Constructors

        public ControlScreenHoudiniPrimeConfigSolvent()
        {
            InitializeComponent();
            Utilities.SetCorrectAutoScaleMode(this);

            solventComboBox.SelectedIndexChanged += solventComboBox_SelectedIndexChanged;

            // Time entries are limited to the range 0 to 999 by the box's own validation.
            timeBox.NumberRanges.Add(new NumericValue.Range(0, 999, NumericValue.Range.RangeType.WhiteList));
            timeBox.ErrorIconPosition = NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            timeBox.TextChanged += timeBox_TextChanged;
            timeBox.ValidationDone += timeBox_ValidationDone;

            time = 0;
            timeEnabled = true;
        }

        #endregion

        #region Public properties

        public bool ShowLabels
        {
            get { return panel1.Visible; }
            set
            {
                panel1.Visible = value;
                // Hiding the labels narrows the control to panel2's width, so the columns next to
                // the first one take only their value area.
                ClientSize = new System.Drawing.Size(value ? panel1.Width + panel2.Width
                                                           : panel2.Width, ClientSize.Height);
            }
        }

        [Browsable(true), Localizable(true)]
        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        public int Solvent
        {
            // The getter returns -1 while nothing is selected. The setter ignores out-of-range
            // values, so with the four designer items, 4 or -1 leaves the current selection in
            // place.
            get { return solventComboBox.SelectedIndex; }
            set
            {
                if (value > -1 && value < solventComboBox.Items.Count)
                {
                    solventComboBox.SelectedIndex = value;
                }
            }
        }

        public bool TimeEnabled
        {
            get { return timeEnabled; }
            set
            {
                if (value == timeEnabled)
                    return;

                timeEnabled = value;
                // The box is disabled before its text changes, so timeBox_TextChanged skips
                // parsing the not-applicable text and time keeps its value.
                timeBox.Enabled = value;

                // Disables events because the control will change it to "n/a", so the value should not be overwritten
                timeBox.ValidationDone -= timeBox_ValidationDone;
                if (value)
                    timeBox.Text = time.ToString();
                else
                    timeBox.Text = Strings.DVCNotApplicable;
                timeBox.ValidationDone += timeBox_ValidationDone;
            }
        }

        public int Time
        {
            get { return time; }
            set
            {
                // The value is stored even while the time is disabled and shows up once the time
                // is enabled again. Writing the box text raises TextChanged, which parses it back
                // into time and raises "Time".
                time = value;
                if (timeEnabled)
                {
                    timeBox.Text = value.ToString();

                    // We need to force the triggering of the Validation which is suspended after setting the above assignment quickly
                    timeBox_ValidationDone(this, new NumericTextBox.ValidationEventArgs());
                }
            }
        }

        public bool IsValid
        {
            get
            {
                // Index 0 counts as valid whatever the time box holds, so a column with solvent
                // index 0 and an empty time is accepted.
                return timeBox.IsValidNumber || solventComboBox.SelectedIndex == 0;
            }
        }

        #endregion

        #region Event handling

        private void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a listener that unsubscribes on another
            // thread cannot cause a null call between the check and the invoke.
            var propertyHandler = PropertyChanged;
            if (propertyHandler != null)
            {
                propertyHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void timeBox_TextChanged(object sender, EventArgs e)
        {
            if (timeBox.Enabled)
            {
                if (double.IsNaN(timeBox.Number))
                    time = 0;
                else
                    time = (int)timeBox.Number;
            }

            // "Time" is raised even while the box is disabled, so the parent screen re-checks
            // validity after TimeEnabled switches.
            RaisePropertyChanged("Time");
        }

        private void timeBox_ValidationDone(object sender, NumericTextBox.ValidationEventArgs e)
        {
        }

        private void solventComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged("Solvent");
        }

        #endregion

        /// <summary> Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combo box is a drop-down list with four resource items, so only indices 0 to 3 can
        /// be selected or set. The time box parses with en-US culture and does not validate on each
        /// text change.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlScreenHoudiniPrimeConfigSolvent));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel12 = new System.Windows.Forms.Panel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel11 = new System.Windows.Forms.Panel();
            this.timeBox = new Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox();
            this.solventComboBox = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel12.SuspendLayout();
            this.panel10.SuspendLayout();
            this.panel11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label10);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel12);
            this.panel2.Controls.Add(this.panel10);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel12
            // 
            this.panel12.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel12.Controls.Add(this.titleLabel);
            resources.ApplyResources(this.panel12, "panel12");
            this.panel12.Name = "panel12";
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.Name = "titleLabel";
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.Gray;
            this.panel10.Controls.Add(this.panel11);
            resources.ApplyResources(this.panel10, "panel10");
            this.panel10.Name = "panel10";
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.SystemColors.Control;
            this.panel11.Controls.Add(this.timeBox);
            this.panel11.Controls.Add(this.solventComboBox);
            resources.ApplyResources(this.panel11, "panel11");
            this.panel11.Name = "panel11";
            // 
            // timeBox
            // 
            this.timeBox.BackColor = System.Drawing.SystemColors.Window;
            this.timeBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.timeBox.ErrorCaptureFocus = false;
            this.timeBox.ErrorColor = System.Drawing.Color.Transparent;
            this.timeBox.ErrorHint = null;
            this.timeBox.ErrorIconPosition = Agilent.LabDeviceToolkit.Windows.Forms.NumericTextBox.ErrorIconPositionEnum.OutsideRight;
            resources.ApplyResources(this.timeBox, "timeBox");
            this.timeBox.MouseWheelDelta = 3D;
            this.timeBox.MouseWheelNumberAlternation = false;
            this.timeBox.Name = "timeBox";
            this.timeBox.Number = double.NaN;
            this.timeBox.NumberStyles = System.Globalization.NumberStyles.Float;
            this.timeBox.TextReplacementKeptWhileFocused = false;
            this.timeBox.ValidateOnTextChange = false;
            this.timeBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // channelComboBox
            // 
            this.solventComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.solventComboBox.FormattingEnabled = true;
            this.solventComboBox.Items.AddRange(new object[] {
            resources.GetString("channelComboBox.Items"),
            resources.GetString("channelComboBox.Items1"),
            resources.GetString("channelComboBox.Items2"),
            resources.GetString("channelComboBox.Items3")});
            resources.ApplyResources(this.solventComboBox, "channelComboBox");
            this.solventComboBox.Name = "channelComboBox";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ControlScreenHoudiniPrimeConfigSolvent
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "ControlScreenHoudiniPrimeConfigSolvent";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
