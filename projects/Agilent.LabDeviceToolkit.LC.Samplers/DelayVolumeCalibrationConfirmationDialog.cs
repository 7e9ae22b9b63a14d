/*
 * A confirmation dialog for a delay volume calibration: it shows the last result of a test, lets
 * the user check or adjust the peak times of a detector signal and a delay sensor signal, and
 * shows the related volumes plus an optional delay volume entry. SetTest splits the result's two
 * signals by name, loads the last X marker of each into the two peak time up-downs and only then
 * attaches the ValueChanged handlers, so loading never counts as an edit. After that, each edit
 * writes the time back into the marker, redraws the signal view, raises SignalMarkerChanged,
 * reveals the reset button and advances Modified. The caller reads DelayTime, Value and the volume
 * properties, typically after the OK button closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.UIControls2;
using System.Globalization;
using Agilent.LabDeviceToolkit.Tests.LC.Samplers;

namespace Agilent.LabDeviceToolkit.LC.Samplers {
    public partial class DelayVolumeCalibrationConfirmationDialog : Form {
        /// <summary>
        /// The test given to SetTest; result is its last RESULT, or null when it has none.
        /// </summary>
        Agilent.LabDeviceToolkit.Xml.TEST test;
        Agilent.LabDeviceToolkit.Xml.RESULT result;
        /// <summary>
        /// The two signals split out of the result; both stay null unless the result holds exactly
        /// two signals.
        /// </summary>
        Agilent.LabDeviceToolkit.Xml.SIGNAL detectorSignal;
        Agilent.LabDeviceToolkit.Xml.SIGNAL delaySensorSignal;
        DelayVolumeCalibrationData testData;
        /// <summary>
        /// Peak times as first loaded from the markers, kept so the reset button can restore them;
        /// NaN when a signal had no marker, and reset then skips that signal.
        /// </summary>
        double detectorSignalPeakTime;
        double delaySensorSignalPeakTime;
        /// <summary>
        /// Backing values for the volume properties; the text boxes show only rounded copies of
        /// them.
        /// </summary>
        double volumeBetweenDetectorAndDelaySensor;
        double internalVolume;
        /// <summary>
        /// Starts true to match the designer layout, so only a later change to false alters the
        /// layout.
        /// </summary>
        bool showModuleSelectionBox;

        /// <summary>
        /// Raised when SetPeakPosition moves a marker, when the reset button is clicked, and from
        /// signalSetMarkerButton_Click.
        /// </summary>
        public event EventHandler SignalMarkerChanged;

        public SelectModulesControl ModuleSelectionBox {
            get {
                return selectModulesControl;
            }
        }

        /// <summary>
        /// The setter acts only when the value changes, switching between a layout with the module
        /// box (1024 px wide) and one without it (800 px); the form height is kept.
        /// </summary>
        public bool ShowModuleSelectionBox {
            get {
                return showModuleSelectionBox;
            }
            set {
                if (showModuleSelectionBox != value) {
                    showModuleSelectionBox = value;

                    if (value) {
                        groupBox2.Dock = DockStyle.Left;
                        panel4.Visible = true;
                        groupBox3.Visible = true;

                        // Fixed pixel widths for the peak time group and the volume group in this
                        // layout.
                        groupBox1.Width = 312;
                        resetButton.Left = 4;

                        groupBox2.Width = 456;

                        // sets a minimum size.
                        this.MinimumSize = new Size(1024, this.MinimumSize.Height);
                        // MinimumSize is set before Size, so that when the dialog shrinks from
                        // 1024 to 800 the new width is not clamped by the old minimum.
                        this.Size = new Size(1024, this.Height);
                    }
                    else {
                        groupBox3.Visible = false;
                        panel4.Visible = false;

                        groupBox1.Width = 350;
                        resetButton.Left = 4;

                        groupBox2.Dock = DockStyle.Fill;

                        this.MinimumSize = new Size(800, this.MinimumSize.Height);
                        this.Size = new Size(800, this.Height);
                    }
                }
            }
        }

        /// <summary>
        /// The getter returns the number parsed by the numeric box; the setter writes it with no
        /// decimals, so 12.6 is shown as "13" and read back as 13.
        /// </summary>
        public double Value {
            get {
                return numericTextBox.Number;
            }
            set {
                numericTextBox.Text = string.Format(CultureInfo.CurrentCulture, "{0:0}", value);
            }
        }

        /// <summary>
        /// One unit string is shown by all three unit labels; the getter returns the first label's
        /// text.
        /// </summary>
        public string Unit {
            get {
                return unitLabel.Text;
            }
            set {
                unitLabel.Text = value;
                unitLabel2.Text = value;
                unitLabel3.Text = value;
            }
        }

        /// <summary>
        /// Read from the up-down's decimal Value, which holds two decimal places.
        /// </summary>
        public double DetectorPeakTime {
            get {
                return Convert.ToDouble(detectorPeakTimeUpDown.Value);
            }
        }

        public double DelaySensorPeakTime {
            get {
                return Convert.ToDouble(delaySensorPeakTimeUpDown.Value);
            }
        }

        /// <summary>
        /// Delay sensor peak minus detector peak, e.g. 3.20 − 2.75 = 0.45; a zero or negative
        /// difference, where the sensor peak is not later than the detector peak, gives NaN.
        /// </summary>
        public double DelayTime {
            get {
                double delayTime = DelaySensorPeakTime - DetectorPeakTime;
                if (delayTime > 0) {
                    return delayTime;
                }
                else {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// Keeps the exact value while the read-only box shows it rounded to a whole number.
        /// </summary>
        public double VolumeBetweenDetectorAndDelaySensor {
            get {
                return volumeBetweenDetectorAndDelaySensor;
            }
            set {
                volumeBetweenDetectorAndDelaySensor = value;
                volumeBetweenDetectorAndDelaySensorTextBox.Text = string.Format(CultureInfo.CurrentCulture, "{0:0}", value);
            }
        }

        /// <summary>
        /// The box shows the absolute value rounded, so −12.4 is shown as "12", while the getter
        /// still returns −12.4.
        /// </summary>
        public double InternalVolume {
            get {
                return internalVolume;
            }
            set {
                internalVolume = value;
                internalVolumeTextBox.Text = string.Format(CultureInfo.CurrentCulture, "{0:0}", Math.Abs(value));
            }
        }

        /// <summary>
        /// Moves from NotModified to DetectorTime or DelaySensorTime and then to Both as the user
        /// edits; SetTest and the reset button set it back to NotModified.
        /// </summary>
        public ModifiedType Modified { get; set; }

        /// <summary>
        /// allowChangingPeakTimes false turns both up-downs into display-only fields;
        /// allowEnteringDelayVolume false makes the delay volume box read-only.
        /// </summary>
        public DelayVolumeCalibrationConfirmationDialog(DelayVolumeCalibrationData testData, bool allowChangingPeakTimes, bool allowEnteringDelayVolume) {
            InitializeComponent();

            Utilities.SetCorrectAutoScaleMode(this);

            this.testData = testData;

            hintTextBox.Text = Strings.MessageStoreDelayVolumeInFractionCollector;
            label6.Text = Strings.DVCResValVolumeBetweenDetectorAndDelaySensor;

            // NaN marks "not known yet" for every time and volume until SetTest or a property
            // setter supplies one.
            detectorSignal = null;
            delaySensorSignal = null;
            detectorSignalPeakTime = Double.NaN;
            delaySensorSignalPeakTime = Double.NaN;
            volumeBetweenDetectorAndDelaySensor = Double.NaN;
            internalVolume = Double.NaN;
            showModuleSelectionBox = true;
            Modified = ModifiedType.NotModified;
            this.Text = Application.ProductName;

            numericTextBox.Culture = System.Globalization.CultureInfo.CurrentCulture;
            // Only delay volumes from 0 to 9999 pass validation.
            numericTextBox.NumberRanges.Add(new Range(0, 9999, Range.RangeType.WhiteList));
            if (!allowEnteringDelayVolume) {
                numericTextBox.ReadOnly = true;
            }
            // A read-only box takes the Info colours so it looks like a display field, not an
            // input.
            numericTextBox.ValidColor = (numericTextBox.ReadOnly) ? Color.FromKnownColor(KnownColor.Info) : Color.FromKnownColor(KnownColor.Window);
            numericTextBox.ForeColor = (numericTextBox.ReadOnly) ? Color.FromKnownColor(KnownColor.InfoText) : Color.FromKnownColor(KnownColor.WindowText);

            // Digits and control keys such as Backspace pass through; any other character is
            // dropped unless it is part of the current culture's decimal separator, so a minus
            // sign cannot be typed.
            delaySensorPeakTimeUpDown.KeyPress += (sender, e) => {
                if (Char.IsNumber(e.KeyChar) || Char.IsControl(e.KeyChar)) {
                }
                else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Contains(e.KeyChar) == false) {
                    e.Handled = true;
                }
            };

            detectorPeakTimeUpDown.KeyPress += (sender, e) => {
                if (Char.IsNumber(e.KeyChar) || Char.IsControl(e.KeyChar)) {
                }
                else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Contains(e.KeyChar) == false) {
                    e.Handled = true;
                }
            };

            // Display-only mode: both up-downs are disabled, lose their first child control (the
            // spin buttons), and are shifted right and resized to match the volume text box so the
            // columns line up.
            if (!allowChangingPeakTimes) {
                // E.g. up-down width 120 and text box width 100 give a 20 px shift for the labels
                // and the up-downs.
                int diff = Math.Abs(delaySensorPeakTimeUpDown.Width - volumeBetweenDetectorAndDelaySensorTextBox.Width);

                // delay sensor
                delaySensorPeakTimeUpDown.ReadOnly = true;
                delaySensorPeakTimeUpDown.Enabled = false;
                delaySensorPeakTimeUpDown.Controls[0].Visible = false;
                delaySensorSignalLabel.Left = detectorSignalLabel.Left + diff;
                delaySensorPeakTimeUpDown.Left = delaySensorPeakTimeUpDown.Left + diff;
                delaySensorPeakTimeUpDown.Width = volumeBetweenDetectorAndDelaySensorTextBox.Width;
                // Clears to the group box colour so the disabled control blends into its group.
                delaySensorPeakTimeUpDown.Paint += (sender, e) => {
                    e.Graphics.Clear(groupBox1.BackColor);
                    base.OnPaint(e);
                };

                // detector
                detectorPeakTimeUpDown.ReadOnly = true;
                detectorPeakTimeUpDown.Enabled = false;
                detectorPeakTimeUpDown.Controls[0].Visible = false;
                detectorSignalLabel.Left = detectorSignalLabel.Left + diff;
                detectorPeakTimeUpDown.Left = detectorPeakTimeUpDown.Left + diff;
                detectorPeakTimeUpDown.Width = volumeBetweenDetectorAndDelaySensorTextBox.Width;
                detectorPeakTimeUpDown.Paint += (sender, e) => {
                    e.Graphics.Clear(groupBox1.BackColor);
                    base.OnPaint(e);
                };
            }

            // Hidden until SetPeakPosition has moved a marker.
            resetButton.Click += resetButton_Click;
            resetButton.Visible = false;

            //
            // SelectModuleControl
            //
            selectModulesControl.SelectionChanged += (a, b) => { button1.Enabled = selectModulesControl.GetSelectedModules().Count > 0; };
        }

        /// <summary>
        /// Restores each loaded peak time that is not NaN. Setting Value can also run the
        /// ValueChanged handlers, which change Modified, so Modified is reset only after both
        /// restores.
        /// </summary>
        void resetButton_Click(object sender, EventArgs e) {
            if (!double.IsNaN(detectorSignalPeakTime)) {
                detectorPeakTimeUpDown.Value = (decimal)detectorSignalPeakTime;
                SetPeakPosition(detectorSignal, detectorPeakTimeUpDown.Value);
            }
            if (!double.IsNaN(delaySensorSignalPeakTime)) {
                delaySensorPeakTimeUpDown.Value = (decimal)delaySensorSignalPeakTime;
                SetPeakPosition(delaySensorSignal, delaySensorPeakTimeUpDown.Value);
            }
            Modified = ModifiedType.NotModified;

            RaiseSignalMarkerChanged();
            resetButton.Visible = false;
        }

        /// <summary>
        /// Must be called before the dialog is useful: it clears the previous state and detaches
        /// both ValueChanged handlers first, so setting Minimum, Maximum and Value below neither
        /// moves markers nor marks the dialog modified.
        /// </summary>
        public void SetTest(Agilent.LabDeviceToolkit.Xml.TEST test, List<string> delaySensorSignalNames) {
            this.test = test;
            result = null;
            detectorSignal = null;
            delaySensorSignal = null;

            signalView.Reset();
            detectorPeakTimeUpDown.ValueChanged -= new EventHandler(numericUpDown1_ValueChanged);
            delaySensorPeakTimeUpDown.ValueChanged -= new EventHandler(numericUpDown2_ValueChanged);
            Modified = ModifiedType.NotModified;

            if (this.test != null && this.test.RESULTS != null && test.RESULTS.Length > 0) {
                // Only the last RESULT of the test is shown.
                result = this.test.RESULTS[test.RESULTS.Length - 1];
            }

            if (result != null) {
                signalView.DisplayMode = DISPLAYLEVEL.Standard;
                signalView.InitializeViewMode(this.test, result);

                if (result.SIGNALS != null) {
                    // Exactly two signals are required; any other count leaves both signals null
                    // and the up-downs as they were.
                    if (result.SIGNALS.Length == 2) {
                        for (int i = 0; i < result.SIGNALS.Length; i++) {
                            // A signal whose NAME is in delaySensorSignalNames becomes the delay
                            // sensor and any other becomes the detector; if both names match, the
                            // second wins and the detector stays null.
                            if (delaySensorSignalNames.Contains(result.SIGNALS[i].NAME)) {
                                delaySensorSignal = result.SIGNALS[i];
                                // The first signal's row sits at top 18 and the second's at 44,
                                // with the up-down one pixel lower than its label.
                                delaySensorSignalLabel.Top = (i == 0) ? 18 : 44;
                                delaySensorPeakTimeUpDown.Top = delaySensorSignalLabel.Top + 1;
                            }
                            else {
                                detectorSignal = result.SIGNALS[i];
                                detectorSignalLabel.Top = (i == 0) ? 18 : 44;
                                detectorPeakTimeUpDown.Top = detectorSignalLabel.Top + 1;
                            }
                        }

                        // detector
                        if (detectorSignal != null) {
                            detectorSignalLabel.Text = string.Format("{0}:", detectorSignal.NAME);
                            if (detectorSignal.X_AXISLENGTH != null) {
                                // The allowed peak times follow the signal's X axis range.
                                detectorPeakTimeUpDown.Minimum = (decimal)detectorSignal.X_AXISLENGTH.AXISMIN;
                                detectorPeakTimeUpDown.Maximum = (decimal)detectorSignal.X_AXISLENGTH.AXISMAX;
                            }
                            if (detectorSignal.SIGNAL_MARKER_X != null && detectorSignal.SIGNAL_MARKER_X.Length > 0) {
                                // The value must lie within the Minimum and Maximum set above, or
                                // NumericUpDown throws. The handler is attached only after this
                                // assignment and only when a marker exists, so signals without a
                                // marker are never written back.
                                detectorPeakTimeUpDown.Value = (decimal)detectorSignal.SIGNAL_MARKER_X[detectorSignal.SIGNAL_MARKER_X.Length - 1].X_VALUE;
                                detectorSignalPeakTime = detectorSignal.SIGNAL_MARKER_X[detectorSignal.SIGNAL_MARKER_X.Length - 1].X_VALUE;
                                detectorPeakTimeUpDown.ValueChanged += new EventHandler(numericUpDown1_ValueChanged);
                            }
                            else {
                                // No marker: the box shows 0 and the NaN peak time makes the reset
                                // button skip this signal.
                                detectorPeakTimeUpDown.Value = 0;
                                detectorSignalPeakTime = double.NaN;
                            }
                        }

                        // delaySensor
                        if (delaySensorSignal != null) {
                            delaySensorSignalLabel.Text = string.Format("{0}:", delaySensorSignal.NAME);
                            if (delaySensorSignal.X_AXISLENGTH != null) {
                                delaySensorPeakTimeUpDown.Minimum = (decimal)delaySensorSignal.X_AXISLENGTH.AXISMIN;
                                delaySensorPeakTimeUpDown.Maximum = (decimal)delaySensorSignal.X_AXISLENGTH.AXISMAX;
                            }
                            if (delaySensorSignal.SIGNAL_MARKER_X != null && delaySensorSignal.SIGNAL_MARKER_X.Length > 0) {
                                delaySensorPeakTimeUpDown.Value = (decimal)delaySensorSignal.SIGNAL_MARKER_X[delaySensorSignal.SIGNAL_MARKER_X.Length - 1].X_VALUE;
                                delaySensorSignalPeakTime = delaySensorSignal.SIGNAL_MARKER_X[delaySensorSignal.SIGNAL_MARKER_X.Length - 1].X_VALUE;
                                delaySensorPeakTimeUpDown.ValueChanged += new EventHandler(numericUpDown2_ValueChanged);
                            }
                            else {
                                delaySensorPeakTimeUpDown.Value = 0;
                                delaySensorSignalPeakTime = double.NaN;
                            }
                        }
                    }
                }
            }
        }

        private void button3_Click(object sender, EventArgs e) {

        }

        /// <summary>
        /// Detector edits move NotModified to DetectorTime and DelaySensorTime to Both;
        /// DetectorTime and Both stay as they are.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e) {
            SetPeakPosition(detectorSignal, detectorPeakTimeUpDown.Value);
            switch (Modified) {
                case ModifiedType.NotModified:
                    Modified = ModifiedType.DetectorTime;
                    break;
                case ModifiedType.DelaySensorTime:
                    Modified = ModifiedType.Both;
                    break;
            }
        }

        /// <summary>
        /// Mirror of the detector handler: NotModified becomes DelaySensorTime and DetectorTime
        /// becomes Both.
        /// </summary>
        private void numericUpDown2_ValueChanged(object sender, EventArgs e) {
            SetPeakPosition(delaySensorSignal, delaySensorPeakTimeUpDown.Value);
            switch (Modified) {
                case ModifiedType.NotModified:
                    Modified = ModifiedType.DelaySensorTime;
                    break;
                case ModifiedType.DetectorTime:
                    Modified = ModifiedType.Both;
                    break;
            }
        }

        /// <summary>
        /// Overwrites the X value of the signal's last marker, redraws that signal, raises
        /// SignalMarkerChanged and reveals the reset button; a null signal or one with no markers
        /// is left alone.
        /// </summary>
        void SetPeakPosition(SIGNAL signal, decimal peakPositionValue) {
            if (signal != null) {
                if (signal.SIGNAL_MARKER_X.Length > 0) {
                    SIGNAL_MARKER_X marker = signal.SIGNAL_MARKER_X[signal.SIGNAL_MARKER_X.Length - 1];
                    marker.X_VALUE = Convert.ToDouble(peakPositionValue);
                    signalView.SignalChanged(signal);
                    RaiseSignalMarkerChanged();
                    resetButton.Visible = true;
                }
            }
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void RaiseSignalMarkerChanged() {
            if (SignalMarkerChanged != null) {
                SignalMarkerChanged(this, new EventArgs());
            }
        }

        private void signalSetMarkerButton_Click(object sender, EventArgs e) {
            RaiseSignalMarkerChanged();
        }
    }
}
