/*
 * Connects to a degasser through a DegasserDriver and shows its identity, live readings and
 * graphs, with controls for pressure mode, pump voltage, valve, serial number and on-time. When
 * the UIInitialized event fires, the control reads limits and axis scales from the Test settings,
 * builds the UI, creates the driver once, and then connects on a thread-pool thread. After a
 * successful connection the monitor check box is checked, which starts monitoring. Each
 * OnMonitorData event from the driver is marshalled to the UI thread, where it updates the labels
 * and plots. Units are converted only for display: limit checks use the raw values. UIReleasing
 * stops monitoring and disconnects.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Degassers
{
    public partial class MonitorToolUI : LCCustomUIBase
    {
        #region Private Types

        /// <summary>
        /// Chooses the text and colour that SetStatus writes to mStatusLabel.
        /// </summary>
        private enum ConnectionStatus
        {
            Connecting = 0,
            Connected = 1,
            Disconnected = 2
        }

        /// <summary>
        /// These values are used directly as mPlotComboBox indexes, so their order has to follow
        /// the order of that box's five resource items.
        /// </summary>
        private enum DegasserData
        {
            Pressure = 0,
            PumpVoltage = 1,
            PumpCurrent = 2,
            ValveCurrent = 3,
            Temperature = 4
        }

        /// <summary>
        /// Used as indexes into mPressureUnitComboBox, whose items InitializeUI adds in this order.
        /// </summary>
        private enum PressureUnits
        {
            Torr = 0,
            Millibar = 1
        }

        /// <summary>
        /// Used as indexes into mTemperatureUnitComboBox, whose items InitializeUI adds in this
        /// order.
        /// </summary>
        private enum TemperatureUnits
        {
            Celsius = 0,
            Fahrenheit = 1
        }

        #endregion Private Types

        #region Private Variables

        /// <summary>
        /// Stays null until the first UIInitialized, so the button and radio handlers must not run
        /// before then.
        /// </summary>
        private DegasserDriver mDriver;
        /// <summary>
        /// When set, a SerialConnector is used and the pump firmware check is skipped; otherwise a
        /// PumpConnector is used.
        /// </summary>
        private bool mDirectConnection;

        /// <summary>
        /// Created by InitializeUI(true). They receive values already converted to the selected
        /// units.
        /// </summary>
        private SimplePlot mPressurePlot;
        private SimplePlot mPumpVoltagePlot;
        private SimplePlot mPumpCurrentPlot;
        private SimplePlot mValveCurrentPlot;
        private SimplePlot mTemperaturePlot;

        /// <summary>
        /// May stay null. IsInRange treats a null range as always in range.
        /// </summary>
        private LIMITRANGE mPressureLimit;
        private LIMITRANGE mPumpVoltageLimit;
        private LIMITRANGE mPumpCurrentLimit;
        private LIMITRANGE mValveCurrentLimit;
        private LIMITRANGE mTemperatureLimit;

        /// <summary>
        /// Upper Y-axis bound in base units (Torr, Celsius). The unit handlers convert it when the
        /// displayed unit changes.
        /// </summary>
        private int mPressureScale;
        private int mPumpVoltageScale;
        private int mPumpCurrentScale;
        private int mValveCurrentScale;
        private int mTemperatureScale;

        #endregion Private Variables

        #region Public Methods

        /// <summary>
        /// These defaults stay in effect unless a matching Test value parses as an integer.
        /// </summary>
        public MonitorToolUI()
        {
            InitializeComponent();
            mDriver = null;
            mDirectConnection = false;
            mPressureScale = 760;
            mPumpVoltageScale = 30;
            mPumpCurrentScale = 250;
            mValveCurrentScale = 120;
            mTemperatureScale = 70;
        }

        #endregion Public Methods

        #region Event Handlers

        /// <summary>
        /// Steps run in a fixed order: settings are read, the UI is built using those scales, the
        /// driver is created, and only then does the connection start.
        /// </summary>
        private void StatusMonitorUI_UIInitialized(object sender, EventArgs e)
        {
            #region Limits

            if (Test.Limits != null)
            {
                mPressureLimit = Test.Limits.GetLimitRange("Pressure");
                mPumpVoltageLimit = Test.Limits.GetLimitRange("Pump Voltage");
                mPumpCurrentLimit = Test.Limits.GetLimitRange("Pump Current");
                mValveCurrentLimit = Test.Limits.GetLimitRange("Valve Current");
                mTemperatureLimit = Test.Limits.GetLimitRange("Temperature");
            }

            #endregion Limits

            #region Values

            if (Test.Values != null)
            {
                // Each scale entry is optional. A missing entry, or text that Int32.TryParse
                // rejects under the invariant culture, keeps the constructor default.
                VALUE value = Test.Values["Pressure Scale"];
                if (value != null)
                    if (Int32.TryParse(value.VALUEVAL, NumberStyles.Number, CultureInfo.InvariantCulture, out int result))
                        mPressureScale = result;

                value = Test.Values["Pump Voltage Scale"];
                if (value != null)
                    if (Int32.TryParse(value.VALUEVAL, NumberStyles.Number, CultureInfo.InvariantCulture, out int result))
                        mPumpVoltageScale = result;

                value = Test.Values["Pump Current Scale"];
                if (value != null)
                    if (Int32.TryParse(value.VALUEVAL, NumberStyles.Number, CultureInfo.InvariantCulture, out int result))
                        mPumpCurrentScale = result;

                value = Test.Values["Valve Current Scale"];
                if (value != null)
                    if (Int32.TryParse(value.VALUEVAL, NumberStyles.Number, CultureInfo.InvariantCulture, out int result))
                        mValveCurrentScale = result;

                value = Test.Values["Temperature Scale"];
                if (value != null)
                    if (Int32.TryParse(value.VALUEVAL, NumberStyles.Number, CultureInfo.InvariantCulture, out int result))
                        mTemperatureScale = result;
            }

            #endregion Values

            // Initialize

            InitializeUI(true);

            // The driver is created at most once, so its events are subscribed only once.
            if (mDriver == null)
            {
                IDegasserConnector connector = null;
                if (mDirectConnection)
                    connector = new SerialConnector();
                else
                    connector = new PumpConnector(Instrument, ModuleUnderTest);

                mDriver = new DegasserDriver(connector);
                mDriver.OnMonitorData += OnMonitorData;
                mDriver.OnError += OnError;
            }

            // Start connection

            SetStatus(ConnectionStatus.Connecting);

            // Connecting and reading from the device run off the UI thread, which is why every UI
            // update in InitializeConnection goes through Invoke.
            ThreadPool.QueueUserWorkItem(delegate
            {
                InitializeConnection();
            }
            );
        }

        /// <summary>
        /// Runs on a thread-pool thread. On failure it leaves the status Disconnected with an error
        /// shown; on success it fills the device labels and enables the controls.
        /// </summary>
        private void InitializeConnection()
        {
            if (!mDirectConnection)
            {
                // This is a case-insensitive string comparison, not a numeric one. For example,
                // "A.06.10" sorts before "A.06.12" and is refused, while "A.07.01" is accepted.
                if (String.Compare(ModuleUnderTest.ModuleFWRevision, "A.06.12", true, CultureInfo.InvariantCulture) < 0)
                {
                    SetError(Strings.ErrorPumpFirmware);
                    SetStatus(ConnectionStatus.Disconnected);
                    return;
                }
            }

            if (mDriver.Connect())
            {
                String serial = mDriver.GetSerial();
                String version = mDriver.GetVersion();
                int ontime = mDriver.GetOntime();
                // Puts the device in automatic mode to match the radio button that InitializeUI
                // checked.
                mDriver.SetPressureControl(DegasserDriver.ControlMode.Automatic);

                Invoke((MethodInvoker)delegate
                {
                    mSerialLabel.Text = serial;
                    mVersionLabel.Text = version;
                    mOntimeLabel.Text = ontime.ToString() + " " + Strings.UnitHours;

                    mControlGroupBox.Enabled = true;
                    mSerialGroupBox.Enabled = true;
                    mOntimeGroupBox.Enabled = true;
                    // Checking the box raises MonitorCheckBoxCheckedChanged, which starts
                    // monitoring. Monitoring therefore begins only after a successful connection.
                    mMonitorCheckBox.Checked = true;
                }
                );

                // ClearError and SetStatus do their own Invoke, so they are called outside the
                // block above.
                ClearError();
                SetStatus(ConnectionStatus.Connected);
            }
            else
            {
                SetError(Strings.ErrorConnection);
                SetStatus(ConnectionStatus.Disconnected);
            }
        }

        private void StatusMonitorUI_UIReleasing(object sender, EventArgs e)
        {
            mDriver.StopMonitor();
            mDriver.Disconnect();
        }

        #endregion Event Handlers

        #region UI Control Functions

        /// <summary>
        /// Resets the readouts and disables the controls. With firstTime it also builds the graphs,
        /// plots and combo box items; otherwise it only clears the plot data. All work runs through
        /// Invoke, so it can be called from any thread.
        /// </summary>
        private void InitializeUI(bool firstTime)
        {
            // Initializes the UI Components.

            ClearError();

            Invoke((MethodInvoker)delegate
            {
                mSerialLabel.Text = "";
                mVersionLabel.Text = "";
                mOntimeLabel.Text = "";
                mPressureLabel.Text = "---";
                mPressureLabel.ForeColor = Color.Black;
                mPumpVoltageLabel.Text = "---";
                mPumpVoltageLabel.ForeColor = Color.Black;
                mPumpCurrentLabel.Text = "---";
                mPumpCurrentLabel.ForeColor = Color.Black;
                mValveCurrentLabel.Text = "---";
                mValveCurrentLabel.ForeColor = Color.Black;
                mTemperatureLabel.Text = "---";
                mTemperatureLabel.ForeColor = Color.Black;

                // If Manual was selected, this raises AutomaticRadioButtonCheckedChanged, which
                // sends Automatic mode to the driver. On the first call the designer has already
                // checked this button, so no event fires while mDriver is still null.
                mAutomaticRadioButton.Checked = true;
                mPumpGroupBox.Enabled = false;
                mValveGroupBox.Enabled = false;
                mControlGroupBox.Enabled = false;
                mSerialGroupBox.Enabled = false;
                mOntimeGroupBox.Enabled = false;
                // If monitoring was on, unchecking the box stops it through
                // MonitorCheckBoxCheckedChanged.
                mMonitorCheckBox.Checked = false;

                if (firstTime)
                {
                    // Graphs start in Torr and Celsius, matching the unit selections set further
                    // down.
                    string axisCaption = string.Format(Strings.AxisPressure, Strings.UnitTorr);
                    InitializeGraph(mPressureGraph, Strings.NamePressure, axisCaption, 0, mPressureScale);
                    mPressurePlot = mPressureGraph.AddPlot(Color.Blue, "");

                    axisCaption = string.Format(Strings.AxisVoltage, Strings.UnitVolts);
                    InitializeGraph(mPumpVoltageGraph, Strings.NamePumpVoltage, axisCaption, 0, mPumpVoltageScale);
                    mPumpVoltagePlot = mPumpVoltageGraph.AddPlot(Color.Blue, "");

                    axisCaption = string.Format(Strings.AxisCurrent, Strings.UnitMilliampere);
                    InitializeGraph(mPumpCurrentGraph, Strings.NamePumpCurrent, axisCaption, 0, mPumpCurrentScale);
                    mPumpCurrentPlot = mPumpCurrentGraph.AddPlot(Color.Blue, "");

                    axisCaption = string.Format(Strings.AxisCurrent, Strings.UnitMilliampere);
                    InitializeGraph(mValveCurrentGraph, Strings.NameValveCurrent, axisCaption, 0, mValveCurrentScale);
                    mValveCurrentPlot = mValveCurrentGraph.AddPlot(Color.Blue, "");

                    axisCaption = string.Format(Strings.AxisTemperature, Strings.UnitCelsius);
                    InitializeGraph(mTemperatureGraph, Strings.NameTemperature, axisCaption, 0, mTemperatureScale);
                    mTemperaturePlot = mTemperatureGraph.AddPlot(Color.Blue, "");

                    // Selecting index 0 raises PlotComboBoxSelectedIndexChanged, which hides the
                    // other four graphs.
                    mPlotComboBox.SelectedIndex = (int)DegasserData.Pressure;
                    mPressureGraph.Visible = true;

                    // The items are boxed ints because SetVoltageButtonClick casts SelectedItem
                    // back to int.
                    mVoltageComboBox.Items.Add(0);
                    mVoltageComboBox.Items.Add(12);
                    mVoltageComboBox.Items.Add(24);

                    mPressureUnitComboBox.Items.Add(Strings.UnitTorr);
                    mPressureUnitComboBox.Items.Add(Strings.UnitMillibar);
                    // This raises PressureUnitComboBoxSelectedIndexChanged, which uses
                    // mPressurePlot, so the plots must already exist at this point.
                    mPressureUnitComboBox.SelectedIndex = (int)PressureUnits.Torr;

                    mTemperatureUnitComboBox.Items.Add(Strings.UnitCelsius);
                    mTemperatureUnitComboBox.Items.Add(Strings.UnitFahrenheit);
                    mTemperatureUnitComboBox.SelectedIndex = (int)TemperatureUnits.Celsius;
                }
                else
                {
                    mPressurePlot.ClearData();
                    mPumpVoltagePlot.ClearData();
                    mPumpCurrentPlot.ClearData();
                    mValveCurrentPlot.ClearData();
                    mTemperaturePlot.ClearData();
                }
            }
            );
        }

        /// <summary>
        /// The X axis scrolls through a 300-second window and the Y axis stays fixed between the
        /// given bounds.
        /// </summary>
        private void InitializeGraph(SimpleGraph graph, string caption, string axisCaption, int axisRangeMin, int axisRangeMax)
        {
            graph.Caption = caption;
            graph.XAxisCaption = string.Format(Strings.AxisTime, Strings.UnitSeconds);
            graph.YAxisCaption = axisCaption;
            graph.SetXAxisRange(0.0, 300.0);
            graph.SetYAxisRange(axisRangeMin, axisRangeMax);
            graph.XAxisScaleMode = GraphScaleMode.ScrollingRange;
            graph.YAxisScaleMode = GraphScaleMode.Fixed;
            graph.LegendVisible = false;
        }

        /// <summary>
        /// May be called from any thread. Connecting shows black, Connected green and Disconnected
        /// red.
        /// </summary>
        private void SetStatus(ConnectionStatus status)
        {
            Invoke((MethodInvoker)delegate
            {
                switch (status)
                {
                    case ConnectionStatus.Connecting:
                        mStatusLabel.Text = Strings.StatusConnecting;
                        mStatusLabel.ForeColor = Color.Black;
                        break;
                    case ConnectionStatus.Connected:
                        mStatusLabel.Text = Strings.StatusConnected;
                        mStatusLabel.ForeColor = Color.Green;
                        break;
                    case ConnectionStatus.Disconnected:
                        mStatusLabel.Text = Strings.StatusDisconnected;
                        mStatusLabel.ForeColor = Color.Red;
                        break;
                }
            }
            );
        }

        /// <summary>
        /// Shows the message under the device group box. It marshals to the UI thread like
        /// SetStatus.
        /// </summary>
        private void SetError(string message)
        {
            Invoke((MethodInvoker)delegate
            {
                mErrorLabel.Text = message;
                mErrorLabel.Visible = true;
            }
            );
        }

        /// <summary>
        /// Empties and hides the error label. It is called both before and after a connection
        /// attempt.
        /// </summary>
        private void ClearError()
        {
            Invoke((MethodInvoker)delegate
            {
                mErrorLabel.Text = "";
                mErrorLabel.Visible = false;
            }
            );
        }

        #endregion UI Control Functions

        #region Monitoring Functions

        /// <summary>
        /// Invoke blocks until the UI thread has run each delegate, so the labels are always
        /// updated before the plots for the same sample.
        /// </summary>
        private void OnMonitorData(object sender, MonitorDataEventArgs e)
        {
            Invoke(new EventHandler<MonitorDataEventArgs>(DisplayMonitorData), sender, e);
            Invoke(new EventHandler<MonitorDataEventArgs>(PlotMonitorData), sender, e);
        }

        /// <summary>
        /// Label text uses the converted value, but the red/black colour compares the raw value
        /// with the limit. The value and unit labels share that colour.
        /// </summary>
        private void DisplayMonitorData(object sender, MonitorDataEventArgs e)
        {
            mPressureLabel.Text = GetDisplayValue(DegasserData.Pressure, e.Pressure).ToString("0");
            Color color = IsInRange(e.Pressure, mPressureLimit) ? Color.Black : Color.Red;
            mPressureLabel.ForeColor = color;
            mPressureUnitLabel.ForeColor = color;

            mPumpVoltageLabel.Text = GetDisplayValue(DegasserData.PumpVoltage, e.PumpVoltage).ToString("0.0");
            color = IsInRange(e.PumpVoltage, mPumpVoltageLimit) ? Color.Black : Color.Red;
            mPumpVoltageLabel.ForeColor = color;
            mPumpVoltageUnitLabel.ForeColor = color;

            mPumpCurrentLabel.Text = GetDisplayValue(DegasserData.PumpCurrent, e.PumpCurrent).ToString("0");
            color = IsInRange(e.PumpCurrent, mPumpCurrentLimit) ? Color.Black : Color.Red;
            mPumpCurrentLabel.ForeColor = color;
            mPumpCurrentUnitLabel.ForeColor = color;

            mValveCurrentLabel.Text = GetDisplayValue(DegasserData.ValveCurrent, e.ValveCurrent).ToString("0");
            color = IsInRange(e.ValveCurrent, mValveCurrentLimit) ? Color.Black : Color.Red;
            mValveCurrentLabel.ForeColor = color;
            mValveCurrentUnitLabel.ForeColor = color;

            mTemperatureLabel.Text = GetDisplayValue(DegasserData.Temperature, e.Temperature).ToString("0.0");
            color = IsInRange(e.Temperature, mTemperatureLimit) ? Color.Black : Color.Red;
            mTemperatureLabel.ForeColor = color;
            mTemperatureUnitLabel.ForeColor = color;
        }

        /// <summary>
        /// Adds one Y point per plot. The X position comes from the plot itself.
        /// </summary>
        private void PlotMonitorData(object sender, MonitorDataEventArgs e)
        {
            mPressurePlot.AddDataY(GetDisplayValue(DegasserData.Pressure, e.Pressure));
            mPumpVoltagePlot.AddDataY(GetDisplayValue(DegasserData.PumpVoltage, e.PumpVoltage));
            mPumpCurrentPlot.AddDataY(GetDisplayValue(DegasserData.PumpCurrent, e.PumpCurrent));
            mValveCurrentPlot.AddDataY(GetDisplayValue(DegasserData.ValveCurrent, e.ValveCurrent));
            mTemperaturePlot.AddDataY(GetDisplayValue(DegasserData.Temperature, e.Temperature));
        }

        #endregion Monitoring Functions

        #region Driver Event Handling

        /// <summary>
        /// Returns the UI to its disconnected state. The graphs are kept but their data is cleared.
        /// </summary>
        private void OnError(object sender, EventArgs e)
        {
            InitializeUI(false);
            SetError(Strings.ErrorConnection);
            SetStatus(ConnectionStatus.Disconnected);
        }

        #endregion Driver Event Handling

        #region Support Functions

        /// <summary>
        /// Both bounds are inclusive. For example, with a range of 0 to 100, a value of 100 is in
        /// range and 100.1 is not.
        /// </summary>
        private bool IsInRange(double value, LIMITRANGE range)
        {
            if (range == null)
                return true;
            else
                return value >= range.LOWERLIMIT && value <= range.UPPERLIMIT;
        }

        /// <summary>
        /// Reads the unit combo boxes, so it must run on the UI thread. Pressure in millibar is
        /// Torr / 0.75, so 760 becomes about 1013.3. Fahrenheit is C * 1.8 + 32, so 70 becomes 158.
        /// Voltages and currents pass through unchanged.
        /// </summary>
        private double GetDisplayValue(DegasserData data, double value)
        {
            switch (data)
            {
                case DegasserData.Pressure:
                    if (mPressureUnitComboBox.SelectedIndex == (int)PressureUnits.Millibar)
                        value /= 0.75;
                    break;

                case DegasserData.Temperature:
                    if (mTemperatureUnitComboBox.SelectedIndex == (int)TemperatureUnits.Fahrenheit)
                        value = value * 1.8 + 32.0;
                    break;
            }

            return value;
        }

        #endregion Support Functions

        #region UI Event Handling

        /// <summary>
        /// Centres the device group box in the tab page and places the error label 10 pixels below
        /// it, aligned to its left edge.
        /// </summary>
        private void DeviceTabPageResize(object sender, EventArgs e)
        {
            Size size = mDeviceGroupBox.Parent.ClientSize;
            mDeviceGroupBox.Top = size.Height / 2 - mDeviceGroupBox.Height / 2;
            mDeviceGroupBox.Left = size.Width / 2 - mDeviceGroupBox.Width / 2;
            mErrorLabel.Left = mDeviceGroupBox.Left;
            mErrorLabel.Top = mDeviceGroupBox.Top + mDeviceGroupBox.Height + 10;
        }

        /// <summary>
        /// Exactly one graph matches a valid index; an index of -1 hides all five.
        /// </summary>
        private void PlotComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            int index = mPlotComboBox.SelectedIndex;
            mPressureGraph.Visible = index == (int)DegasserData.Pressure;
            mPumpVoltageGraph.Visible = index == (int)DegasserData.PumpVoltage;
            mPumpCurrentGraph.Visible = index == (int)DegasserData.PumpCurrent;
            mValveCurrentGraph.Visible = index == (int)DegasserData.ValveCurrent;
            mTemperatureGraph.Visible = index == (int)DegasserData.Temperature;
        }

        /// <summary>
        /// Only acts on the button that became checked, because both radio handlers fire on each
        /// switch. It also clears the voltage choice and disables the manual controls.
        /// </summary>
        private void AutomaticRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            if (mAutomaticRadioButton.Checked)
            {
                mVoltageComboBox.SelectedIndex = -1;
                mPumpGroupBox.Enabled = false;
                mValveGroupBox.Enabled = false;
                mDriver.SetPressureControl(DegasserDriver.ControlMode.Automatic);
            }
        }

        /// <summary>
        /// Enables the pump and valve controls, then switches the device to manual pressure
        /// control.
        /// </summary>
        private void ManualRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            if (mManualRadioButton.Checked)
            {
                mPumpGroupBox.Enabled = true;
                mValveGroupBox.Enabled = true;
                mDriver.SetPressureControl(DegasserDriver.ControlMode.Manual);
            }
        }

        /// <summary>
        /// Without a selection nothing is sent to the driver.
        /// </summary>
        private void SetVoltageButtonClick(object sender, EventArgs e)
        {
            if (mVoltageComboBox.SelectedIndex != -1)
            {
                int voltage = (int)mVoltageComboBox.SelectedItem;
                mDriver.SetPumpVoltage(voltage);
            }
        }

        private void OpenValveButtonClick(object sender, EventArgs e)
        {
            mDriver.OpenValve();
        }

        private void CloseValveButtonClick(object sender, EventArgs e)
        {
            mDriver.CloseValve();
        }

        /// <summary>
        /// Accepts 1 to 10 characters. The button is disabled and the UI thread sleeps for 500 ms
        /// before the serial is read back into the label.
        /// </summary>
        private void SetSerialButtonClick(object sender, EventArgs e)
        {
            string serial = mSerialTextBox.Text;
            if (serial.Length > 0 && serial.Length <= 10)
            {
                mSetSerialButton.Enabled = false;
                mDriver.SetSerial(mSerialTextBox.Text);
                mSerialTextBox.Text = "";
                Thread.Sleep(500); // The pump requires some time to set the serial number
                mSerialLabel.Text = mDriver.GetSerial();
                mSetSerialButton.Enabled = true;
            }
            else
            {
                MessageBox.Show(Strings.ErrorInvalidSerial);
            }
        }

        /// <summary>
        /// Same pattern as setting the serial: the button is disabled, the reset is sent, the
        /// thread waits 500 ms, and the new on-time is read back.
        /// </summary>
        private void ResetOntimeButtonClick(object sender, EventArgs e)
        {
            mResetOntimeButton.Enabled = false;
            mDriver.ResetOntime();
            Thread.Sleep(500); // The pump requires some time to reset the ontime
            mOntimeLabel.Text = mDriver.GetOntime().ToString() + " " + Strings.UnitHours;
            mResetOntimeButton.Enabled = true;
        }

        /// <summary>
        /// Runs whenever the box changes, including when code sets it from InitializeConnection or
        /// InitializeUI.
        /// </summary>
        private void MonitorCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            if (mMonitorCheckBox.Checked)
                mDriver.StartMonitor(DegasserDriver.MonitorData.All);
            else
                mDriver.StopMonitor();
        }

        /// <summary>
        /// Blanks the reading until the next sample arrives and rescales the axis through
        /// GetDisplayValue (760 Torr becomes about 1013.3 mbar). It then clears the plot, because
        /// old points are in the previous unit.
        /// </summary>
        private void PressureUnitComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            PressureUnits unit = (PressureUnits)mPressureUnitComboBox.SelectedIndex;
            string unitString = "";
            switch (unit)
            {
                case PressureUnits.Millibar: unitString = Strings.UnitMillibar; break;
                case PressureUnits.Torr: unitString = Strings.UnitTorr; break;
            }

            mPressureLabel.Text = "---";
            mPressureUnitLabel.Text = unitString;
            mPressureGraph.SetYAxisRange(0.0, GetDisplayValue(DegasserData.Pressure, mPressureScale));
            mPressureGraph.YAxisCaption = string.Format(Strings.AxisPressure, unitString);
            mPressurePlot.ClearData();
        }

        /// <summary>
        /// Same as the pressure handler. The default scale of 70 °C becomes 158 in Fahrenheit.
        /// </summary>
        private void TemperatureUnitComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            TemperatureUnits unit = (TemperatureUnits)mTemperatureUnitComboBox.SelectedIndex;
            string unitString = "";
            switch (unit)
            {
                case TemperatureUnits.Celsius: unitString = Strings.UnitCelsius; break;
                case TemperatureUnits.Fahrenheit: unitString = Strings.UnitFahrenheit; break;
            }

            mTemperatureLabel.Text = "---";
            mTemperatureUnitLabel.Text = unitString;
            mTemperatureGraph.SetYAxisRange(0.0, GetDisplayValue(DegasserData.Temperature, mTemperatureScale));
            mTemperatureGraph.YAxisCaption = string.Format(Strings.AxisTemperature, unitString);
            mTemperaturePlot.ClearData();
        }

        /// <summary>
        /// Clears only the plot of the graph currently chosen in mPlotComboBox.
        /// </summary>
        private void mClearButton_Click(object sender, EventArgs e)
        {
            if (mPlotComboBox.SelectedIndex != -1)
            {
                switch ((DegasserData)mPlotComboBox.SelectedIndex)
                {
                    case DegasserData.Pressure: mPressurePlot.ClearData(); break;
                    case DegasserData.PumpVoltage: mPumpVoltagePlot.ClearData(); break;
                    case DegasserData.PumpCurrent: mPumpCurrentPlot.ClearData(); break;
                    case DegasserData.ValveCurrent: mValveCurrentPlot.ClearData(); break;
                    case DegasserData.Temperature: mTemperaturePlot.ClearData(); break;
                }
            }
        }

        #endregion UI Event Handling
    }
}
