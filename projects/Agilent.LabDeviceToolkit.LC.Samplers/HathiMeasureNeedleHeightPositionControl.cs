using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using ZedGraph;


using Agilent.JALTERIX.GUI.ZedGraphWrapper;


using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
using LCDeviceBase = Agilent.LabDeviceToolkit.LC.LCDeviceBase;
using LCStatusBoxBase = Agilent.LabDeviceToolkit.LC.LCStatusBox;
using Agilent.LabDeviceToolkit.IO;
using Convert = Agilent.LabDeviceToolkit.LC.Data.Convert;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    ///  Control used to measure the needle height at a bed location and to move the needle to a position
    ///  with a vertical offset, while the vertical mode is temporarily switched off.
    /// </summary>
    public class HathiMeasureNeedleHeightPositionControl : System.Windows.Forms.UserControl, ILdtVisualStyleSupport, ITestClosing
    {
        #region member
        /// <summary>
        /// Houdini LC device object
        /// </summary>
        HathiDevice hathiDevice;
        /// <summary>
        /// For synchronous command. Some Commands has multipe calls for the dedicated command, i.e. GPCB:BCP
        /// </summary>
        bool isCommandRunning;
        /// <summary>
        /// There is no timed out routine by the device driver: When the command result in a device error, we still will hang.
        /// If a button's command is running the button, command or closing the application will be disabled.
        /// </summary>
        bool isButtonCommandRunning;

        /// <summary>
        /// Used to restore the initial vertical mode and Run mode.
        /// </summary>
        LCDeviceBase.DeviceBoolean initialVModeOn;
        /// <summary>
        /// Used to restore the initial vertical offset mode.
        /// </summary>
        double initialVOffsetValue;
        /// <summary>
        /// Defines the vertical offset value to be tested
        /// </summary>
        double tryoutVOffsetValue;

        /// <summary>
        /// Z-axis position feedbacks data points
        /// </summary>
        PointPairList zAxisSignalDataPoints;

        #endregion

        #region controls
        private System.Windows.Forms.GroupBox statusGroupBox;
        private Agilent.LabDeviceToolkit.LC.LCStatusBox deviceStatusBox;
        private System.Windows.Forms.GroupBox signalGroupBox;
        private AgilentGraphControl signalView;
        private System.Windows.Forms.GroupBox groupBox7;
        private NumericTextBox vOffsetTextBox;
        private System.Windows.Forms.Button moveToPosButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.TextBox zOffsetMeasuredTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox bedLocationGroupBox;
        private HathiBedLocationSelector hathiBedLocationSelector;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// There is no instrument control environment so we need to initialize every part of the device.
        /// </summary>
        public HathiMeasureNeedleHeightPositionControl()
        {
            InitializeComponent();

            this.zOffsetMeasuredTextBox.BackColor = SystemColors.Control;
            // The placeholder uses the culture's decimal separator, so it looks like the formatted
            // result that will replace it later.
            zOffsetMeasuredTextBox.Text = "-.-".Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);

            //
            // Vertical offset
            //
            this.vOffsetTextBox.Culture = System.Globalization.CultureInfo.CurrentCulture;
            this.vOffsetTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
            // This adds a -5.0 to 100.0 float range on top of the designer's 0 to 65535 integer
            // range. It also switches the text box to culture-aware float parsing.
            this.vOffsetTextBox.NumberRanges.Add(new NumericValue.Range(-5.0, 100.0, NumericValue.Range.RangeType.WhiteList));


            #region initialize member
            hathiDevice = null;
            isCommandRunning = false;
            isButtonCommandRunning = false;
            // DontCheck means the mode has not been read yet. CanClose then skips restoring it.
            initialVModeOn = LCDeviceBase.DeviceBoolean.Undefined;
            // NaN means no offset has been read yet. CanClose restores the offset only when it is
            // not NaN.
            initialVOffsetValue = double.NaN;
            tryoutVOffsetValue = double.NaN;

            this.zAxisSignalDataPoints = new PointPairList();
            #endregion

            InitializeAgilentGraph();

            hathiBedLocationSelector.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case "SelectedItem":
                        // do nothing
                        break;

                    case "IsValidSelection":
                        SetButtonEnabledState(hathiBedLocationSelector.IsValidSelection);
                        break;
                }
            };

            startButton .Click += (a, b) =>
            {

                this.zOffsetMeasuredTextBox.Text = string.Empty;
                if (!hathiBedLocationSelector.IsValidSelection)
                {
                    return;
                }
                else
                {
                    this.isButtonCommandRunning = true;

                    //Wrappers
                    ClearSignals();
                    bool isSignalStarted = DoStartSignal();
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        decimal touchZValue;
                        decimal cadZValue;

                        // Allow feedbacks be send to graph component 
                        if (isSignalStarted)
                        {
                            // The 500 ms wait lets monitoring start before the device begins
                            // moving, so the start of the motion shows up in the graph.
                            Thread.Sleep(500);
                        }

                        // Acquire values
                        HathiDevice.UnitType u = hathiBedLocationSelector.SelectedUnit;
                        var replyData = this.hathiDevice.DoDetermineNeedleHeightValues(u.Drawer, u.Rack, u.UnitNumber, hathiBedLocationSelector.SelectedRow, hathiBedLocationSelector.SelectedColumn, out cadZValue, out touchZValue);

                        // Allow a bit more feedback to be fetched and processed 
                        if (isSignalStarted)
                        {
                            // The 1000 ms wait keeps the channel open until the trailing feedback
                            // of the motion has been received and plotted. Only after that is the
                            // channel closed.
                            Thread.Sleep(1000);
                            DoStopSignal();
                        }

                        // This runs on the worker task, so the UI updates must be marshalled back
                        // with DoInvoke. If the handle is gone or the control is disposed, nothing
                        // is shown.
                        DoInvoke(new MethodInvoker(() =>
                        {
                            if (!replyData.IsAcceptedCommand)
                            {
                                MessageBox.Show(this, replyData.CodeDescriptionLocalized, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                // isButtonCommandRunning is reset on both paths, so a failed
                                // measurement does not leave the flag set.
                                this.isButtonCommandRunning = false;
                            }
                            else
                            {
                                // deltaZValue is the touch height minus the CAD height of the same
                                // location. For example, touch 12.4 and CAD 12.1 give 0.3, which
                                // is shown as "0.3" with the current culture's decimal separator.
                                decimal deltaZValue = touchZValue - cadZValue;
                                this.zOffsetMeasuredTextBox.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.0}", deltaZValue);

                                this.isButtonCommandRunning = false;
                            }
                        }));

                    });
                }
            };

            moveToPosButton.Click += (a, b) =>
            {
                if (this.hathiDevice == null ||
                    !this.hathiBedLocationSelector.IsValidSelection)
                {
                    return;
                }
                this.isButtonCommandRunning = true;
                ClearSignals();
                double v = this.vOffsetTextBox.Value.ToDouble();
                // The tryout offset is sent before the vertical mode is switched off. If the
                // offset is rejected, the method returns before the mode or the position is
                // touched.
                LCReplyData replyData = this.hathiDevice.SetVOffset(false, v);
                if (!replyData.IsAcceptedCommand)
                {
                    MessageBox.Show(this, replyData.CodeDescriptionLocalized, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.isButtonCommandRunning = false;
                    return;
                }
                // tryoutVOffsetValue is set only after the device accepted the offset.
                this.tryoutVOffsetValue = v;

                LCDeviceBase.DeviceBoolean vModeOn;
                replyData = this.hathiDevice.GetVMode(false, out vModeOn);
                // The vertical mode is switched off for the move and put back to the value read
                // just before. This happens on the worker task once the move has ended.
                this.hathiDevice.SetVMode(false, false);

                bool isSignalStarted = DoStartSignal();
                System.Threading.Tasks.Task.Run(() =>
                {
                    if (isSignalStarted)
                    {
                        Thread.Sleep(500);
                    }
                    // The needle is raised before the travel, so it does not move across the bed
                    // in a lowered position.
                    this.hathiDevice.DoNeedleUp();
                    replyData = this.hathiDevice.MoveToPosition(HathiDevice.Tool.Needle, hathiBedLocationSelector.SelectedUnit, this.hathiBedLocationSelector.SelectedRow, this.hathiBedLocationSelector.SelectedColumn);
                    // The needle is lowered only if the device accepted the move to the position.
                    if (replyData.IsAcceptedCommand == true)
                        this.hathiDevice.DoNeedleDownRelative(true, 0.0);

                    if (isSignalStarted)
                    {
                        Thread.Sleep(1000);
                        DoStopSignal();
                    }

                    // SetVMode is passed the DeviceBoolean read by GetVMode, restoring the state
                    // from before this move.
                    this.hathiDevice.SetVMode(false, vModeOn);
                    this.isButtonCommandRunning = false;
                });
            };


        }

        /// <summary>
        /// Will call MethodInvoker if handle is valid
        /// </summary>
        /// <param name="method"></param>
        void DoInvoke(MethodInvoker method)
        {
            // Invoke needs a created handle. Late callbacks arriving after the control closed are
            // dropped instead of throwing.
            if (!IsHandleCreated || IsDisposed || method == null)
            {
                return;
            }

            try
            {
                Invoke(method);
            }
            catch (ObjectDisposedException)
            {
                // do nothing
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// The device is disabled.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            //disable device (only if disposing is true)
            SetDevice(null);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Device to be controlled.
        /// </summary>
        public HathiDevice Device
        {
            get
            {
                return this.hathiDevice;
            }
            set
            {
                SetDevice(value);
            }
        }

        /// <summary>
        /// Gets/Sets whether to show the signal group box or not.
        /// </summary>
        public bool ShowSignal
        {
            get
            {
                return this.signalGroupBox.Visible;
            }
            set
            {
                if (value == this.ShowSignal)
                {
                    return;
                }
                if (value)
                {
                    this.signalGroupBox.Visible = true;
                }
                else
                {
                    this.signalGroupBox.Visible = false;
                }
            }
        }

        /// <summary>
        /// Initialize the look and behaviour of the appearance of the plotting area
        /// </summary>
        void InitializeAgilentGraph()
        {
            FontSpec fontSpec = new FontSpec("System", 13f, Color.Black, false, false, false);
            fontSpec.Border.IsVisible = false;

            GraphPane pane = this.signalView.GraphPane;
            pane.Title.IsVisible = false;

            pane.XAxis.MajorGrid.IsVisible = false;
            pane.XAxis.Title.IsVisible = false;
            pane.XAxis.Title.FontSpec = fontSpec;
            pane.XAxis.Scale.FontSpec = fontSpec;
            pane.XAxis.Scale.Min = 0;
            pane.XAxis.Scale.Max = 5;

            pane.YAxis.Scale.FormatAuto = true;
            pane.YAxis.Scale.MinAuto = true;
            pane.YAxis.Scale.MaxAuto = true;

            pane.XAxis.Scale.FontSpec = fontSpec;

            pane.YAxis.Scale.Min = 0;
            pane.YAxis.Scale.Max = 0;
            pane.YAxis.Title.FontSpec = fontSpec;
            pane.YAxis.Title.Text = "";

            pane.Legend.IsVisible = false;
            pane.Legend.Border.InflateFactor = 2;

            pane.TitleGap = 1.2f;
            pane.BaseDimension = 0.9f;
            pane.XAxis.Title.Gap = 0.4f;
            pane.IsFontsScaled = false;

            //Enforce removing the old Y1-Axis.
            this.signalView.GraphPane.YAxisList.Clear();
            // The Y axes were cleared just above, so this always adds the hidden placeholder axis
            // that the scale settings need.
            CreateDummyYAxisIfRequired();

            // set grace percentage to create a gap between max y value and max x axis value
            this.signalView.SetGracePercentage(10);

            signalView.AxisChange();
            signalView.Refresh();
        }

        /// <summary>
        /// Add a dummy Y-Axis to the graph if it has no Y-Axis: Its because the range and scale can only be set when the Y-axis object is available.
        /// </summary>
        YAxis CreateDummyYAxisIfRequired()
        {
            YAxis returnValue = null;
            if (this.signalView.GraphPane.YAxisList.Count == 0)
            {
                //Enforce generation of Y1-axis with not visible title, will be replaced.
                returnValue = new YAxis("");
                this.signalView.GraphPane.YAxisList.Add(returnValue);
                this.signalView.ShowZoomFullMenuItem = false;
                returnValue.IsVisible = false;
            }
            else
            {
                this.signalView.ShowZoomFullMenuItem = true;
            }
            return returnValue;
        }

        /// <summary>
        /// At the beginning the state of the buttons must be disabled because there is no device connection.
        /// </summary>
        /// <param name="isEnabled"></param>
        void SetButtonEnabledState(bool isEnabled)
        {
            // The buttons can never be enabled without a valid bed location, whatever the caller
            // passes in.
            isEnabled &= this.hathiBedLocationSelector.IsValidSelection;

            this.startButton.Enabled = isEnabled;
            this.moveToPosButton.Enabled = isEnabled;
        }

        /// <summary>
        /// Setup the device for monitoring and disable the controls of this control.
        /// </summary>
        /// <param name="value">The device to be controlled</param>
        void SetDevice(HathiDevice value)
        {
            // Assigning the same device again does nothing, so the event handlers are never
            // subscribed twice.
            if (this.hathiDevice == value)
            {
                // do nothing
                return;
            }

            if (this.hathiDevice != null)
            {
                // Monitoring is stopped and the handlers are detached from the old device before
                // the field is replaced.
                DoStopSignal();
                this.hathiDevice.CommandExecutionStarted -= HoudiniDevice_CommandExecutionStarted;
                this.hathiDevice.CommandExecutionFinished -= HoudiniDevice_CommandExecutionFinished;
                this.hathiDevice.OnSignalData -= HathiDevice_OnSignalData;
            }
            this.hathiDevice = value;
            this.hathiBedLocationSelector.Device = this.hathiDevice;

            this.deviceStatusBox.DeviceDriver = (value == null ? null : value.DeviceDriver);
            this.deviceStatusBox.Module = (value == null ? null : value.Module);

            if (this.hathiDevice != null)
            {
                this.hathiDevice.CommandExecutionStarted += HoudiniDevice_CommandExecutionStarted;
                this.hathiDevice.CommandExecutionFinished += HoudiniDevice_CommandExecutionFinished;
                this.hathiDevice.OnSignalData += HathiDevice_OnSignalData;

                double v;
                // The device's current offset and vertical mode are saved on attach, so CanClose
                // can restore them later.
                this.hathiDevice.GetVOffset(false, out v);
                if (!Double.IsNaN(v))
                {
                    this.initialVOffsetValue = v;
                    // The offset is formatted with the current culture, and the text box parses
                    // with the current culture too.
                    this.vOffsetTextBox.Text = String.Format("{0:0.0}", v);
                }
                this.hathiDevice.GetVMode(false, out this.initialVModeOn);

                UpdateRowAndColumnLimits();
            }

            SetButtonEnabledState(true);

        }

        void UpdateRowAndColumnLimits()
        {
        }

        /// <summary>
        /// Send the feedback end request and block the signal tab for monitoring.
        /// </summary>
        void DoStopSignal()
        {
            if (hathiDevice == null || hathiDevice.AfracoModule == null)
            {
                return;
            }
            hathiDevice.SendCommandToAfracoSynchronously("RAWD:SIGMON 0"); //Disable signal monitoring
            hathiDevice.DeviceDriver.CloseChannel(hathiDevice.AfracoModule, "RDSIGMON");
        }

        /// <summary>
        /// Allow the monitoring signals to be read from the reply buffer.
        /// </summary>
        /// <returns>
        /// all signals are active for monitoring
        /// </returns>
        bool DoStartSignal()
        {
            if (this.hathiDevice == null || this.hathiDevice.AfracoModule == null || !this.ShowSignal)
            {
                return false;
            }

            // Monitoring is stopped first, so an open RDSIGMON channel from an earlier run is
            // closed before the channel is opened again.
            DoStopSignal();
            if (this.hathiDevice.DeviceDriver.OpenChannel(hathiDevice.AfracoModule, "RDSIGMON") == false)
            {
                return false;
            }
            //Request signal is z-axis value
            // For Needle Height is 4002
            LCReplyData replyData = hathiDevice.SendCommandToAfracoSynchronously("RAWD:CSIGMON:SET 4002"); //Configure signal to be monitored
            replyData = hathiDevice.SendCommandToAfracoSynchronously("RAWD:SIGMON 1"); //Enable signal monitoring
            // Only the reply to the enable command decides the result. A rejected configure
            // command is overwritten by the next reply.
            return replyData.IsAcceptedCommand;
        }

        /// <summary>
        /// Call back event. try to desserialize all signal data.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HathiDevice_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            // No points are collected while the graph is hidden. DoStartSignal also refuses to
            // open monitoring in that case.
            if (!ShowSignal) // Disable Live Graph
            {
                return;
            }

            // Any non-LCSignalData payload leaves sd null, and the next line dereferences it.
            LCSignalData sd = e.Data as LCSignalData;
            if (sd.ModuleUniqueIdentifier != this.hathiDevice.AfracoModule.ModuleUniqueIdentifier)
            {
                return;
            }
            if (sd.RecordType == LCSignalData.RecordTypes.SignalDataAcknowlegment) // Ignore: its an echo of a feedback request.
            {
                return;
            }
            if (sd.RecordType == LCSignalData.RecordTypes.PumpPressure) //0003 We are not using the Pressure signal
            {
                return;
            }

            if (sd.RecordType == LCSignalData.RecordTypes.PumpPressureWithGradientTable) //000B Ignore:
            {
                return;
            }
            if (sd.RecordType == LCSignalData.RecordTypes.AnalogSignal) //0004 Ignore: Generic analog signal from analog channel A on AFE
            {
                return;
            }
             
            if (sd.RecordType != LCSignalData.RecordTypes.MonitoringValues)
            {
                return;
            }
            if (sd.DataPoints.Count == 0)
            {
                return;
            }

            // Only signal 4002 is plotted. It is the same ID that DoStartSignal configures with
            // RAWD:CSIGMON:SET, so the two numbers must be changed together.
            if (sd.SignalID == 4002) // Raw Z-Axis from motor position signal ! This is for Sample drive 4001!
            {
                // The points, the curve and the scales are updated on the UI thread, which also
                // paints the graph and clears it with ClearSignals.
                Invoke(new MethodInvoker(() =>
                {
                    double tValue;
                    if (this.zAxisSignalDataPoints.Count > 0)
                    {
                        tValue = this.zAxisSignalDataPoints[this.zAxisSignalDataPoints.Count - 1].X; //Take the last elapsed time as start point for new data arrived.
                    }
                    else
                    {
                        tValue = 0;
                    }

                    // Each new batch continues from the last plotted time, so the curve is not reset
                    // to zero on every arrival. With a 100 ms interval, 0.1 s steps are added after
                    // the previous last X value.
                    double[] y1AxisXValues = Convert.NewEquidistantDoubleArray(tValue, sd.Interval * 0.001, sd.ScaledDataPoints.Length);
                    double[] y1AxisYValues = (double[])sd.ScaledDataPoints;
                    for (int i = 0; i < y1AxisXValues.Length; i++)
                    {
                        // Both the sample interval and the scaled values are multiplied by 0.001. A
                        // raw value of 12500 is plotted as 12.5.
                        this.zAxisSignalDataPoints.Add(y1AxisXValues[i], y1AxisYValues[i] * 0.001);
                    }

                    if (this.zAxisSignalDataPoints.Count > 0)
                    {
                        tValue = this.zAxisSignalDataPoints[this.zAxisSignalDataPoints.Count - 1].X; //Take the last elapsed time for X-Axis scale
                    }
                    else
                    {
                        tValue = 0;
                    }

                    // The curve is added once per run; later batches extend its point list.
                    if (this.signalView.GraphPane.CurveList.Count == 0)
                    {
                        this.signalView.AddCurve(this.zAxisSignalDataPoints, "Needle z-Axis Position", Color.Blue);
                    }
                    this.signalView.SetXScaleRange(0, tValue);
                    signalView.SetYAutoScaleMode(AgilentGraphControl.YAxisScaleMode.AutoScaleFull);

                }));

            }
        }

        /// <summary>
        /// Out with the "old"
        /// </summary>
        void ClearSignals()
        {
            // Remove old Axis
            for (int i = this.signalView.GraphPane.YAxisList.Count - 1; i > -1; i--)
            {
                // Only visible axes are removed, so the hidden placeholder axis stays and keeps
                // the scales settable. The loop runs backwards so that RemoveAt does not skip
                // entries.
                if (this.signalView.GraphPane.YAxisList[i].IsVisible)
                {
                    this.signalView.GraphPane.YAxisList.RemoveAt(i);
                }
            }
            // Prepare for new series
            this.zAxisSignalDataPoints.Clear();
            this.signalView.GraphPane.CurveList.Clear();
        }

        /// <summary>
        /// Thread safe way to enable or disable all buttons of the test step.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HoudiniDevice_CommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            DoInvoke(new MethodInvoker(() =>
            {
                // The flags follow the device's command start and finish events. While a command
                // runs, the buttons are disabled and CanClose refuses to close.
                this.isCommandRunning = false;
                SetButtonEnabledState(true);
            }));
        }

        /// <summary>
        /// Thread safe way to enable or disable all buttons of the test step.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HoudiniDevice_CommandExecutionStarted(object sender, EventArgs e)
        {
            DoInvoke(new MethodInvoker(() =>
            {
                this.isCommandRunning = true;
                SetButtonEnabledState(false);
            }));
        }


        #region ILdtVisualStyleSupport メンバ

        /// <summary>
        /// Apply a visual style on this instance and all sub elements.
        /// </summary>
        /// <param name="visualStyle">Visual style to be applied</param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            if (visualStyle == null)
            {
                return;
            }
            visualStyle.ApplyVisualStyle(this);
            this.zOffsetMeasuredTextBox.BackColor = SystemColors.Control;
        }

        #endregion

        #region ITestClosing メンバ

        /// <summary>
        /// To protect from exceptions it is necessary that all threads must be stopped before undeliver events.
        /// </summary>
        /// <returns></returns>
        public bool CanClose()
        {
            // Closing is refused while a device command or a button's measure or move is running.
            // Otherwise the saved offset and mode settings are restored and the needle is sent home.
            if (this.isCommandRunning || this.isButtonCommandRunning)
            {
                return false;
            }

            if (this.hathiDevice != null)
            {
                LCReplyData replyData;
                if (!double.IsNaN(this.initialVOffsetValue))
                {
                    replyData = this.hathiDevice.SetVOffset(false, this.initialVOffsetValue);
                }
                if (this.initialVModeOn != LCDeviceBase.DeviceBoolean.Undefined)
                {
                    replyData = this.hathiDevice.SetVMode(false, this.initialVModeOn == LCDeviceBase.DeviceBoolean.True);
                }

                // The home command is sent on every close with a device attached, even when
                // nothing was read or changed.
                replyData = this.hathiDevice.GotoHomePosition();
            }
            return true;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HathiMeasureNeedleHeightPositionControl));
            NumericValue.Range range1 = new NumericValue.Range();
            this.statusGroupBox = new System.Windows.Forms.GroupBox();
            this.deviceStatusBox = new Agilent.LabDeviceToolkit.LC.LCStatusBox();
            this.signalGroupBox = new System.Windows.Forms.GroupBox();
            this.signalView = new AgilentGraphControl();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.vOffsetTextBox = new NumericTextBox();
            this.moveToPosButton = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.startButton = new System.Windows.Forms.Button();
            this.zOffsetMeasuredTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.bedLocationGroupBox = new System.Windows.Forms.GroupBox();
            this.hathiBedLocationSelector = new HathiBedLocationSelector();
            this.statusGroupBox.SuspendLayout();
            this.signalGroupBox.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.bedLocationGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusGroupBox
            // 
            this.statusGroupBox.Controls.Add(this.deviceStatusBox);
            resources.ApplyResources(this.statusGroupBox, "statusGroupBox");
            this.statusGroupBox.Name = "statusGroupBox";
            this.statusGroupBox.TabStop = false;
            // 
            // deviceStatusBox
            // 
            this.deviceStatusBox.BackColor = System.Drawing.Color.Gray;
            this.deviceStatusBox.Black = System.Drawing.Color.Black;
            this.deviceStatusBox.Blue = System.Drawing.Color.Blue;
            this.deviceStatusBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.deviceStatusBox.DeviceDriver = null;
            resources.ApplyResources(this.deviceStatusBox, "deviceStatusBox");
            this.deviceStatusBox.ForeColor = System.Drawing.Color.White;
            this.deviceStatusBox.Green = System.Drawing.Color.Lime;
            this.deviceStatusBox.Grey = System.Drawing.Color.Gray;
            this.deviceStatusBox.Magenta = System.Drawing.Color.Magenta;
            this.deviceStatusBox.Module = null;
            this.deviceStatusBox.Name = "deviceStatusBox";
            this.deviceStatusBox.Red = System.Drawing.Color.Red;
            this.deviceStatusBox.ShowCombinedModules = true;
            this.deviceStatusBox.TextOverload = "";
            this.deviceStatusBox.White = System.Drawing.Color.White;
            this.deviceStatusBox.Yellow = System.Drawing.Color.Yellow;
            // 
            // signalGroupBox
            // 
            resources.ApplyResources(this.signalGroupBox, "signalGroupBox");
            this.signalGroupBox.Controls.Add(this.signalView);
            this.signalGroupBox.Name = "signalGroupBox";
            this.signalGroupBox.TabStop = false;
            // 
            // signalView
            // 
            resources.ApplyResources(this.signalView, "signalView");
            this.signalView.BackColor = System.Drawing.SystemColors.Control;
            this.signalView.InfoText = "";
            this.signalView.IsAutoScrollRange = true;
            this.signalView.IsShowCopyMessage = false;
            this.signalView.IsShowCursorValues = true;
            this.signalView.IsZoomOnMouseCenter = true;
            this.signalView.LegendFontSpec = ((ZedGraph.FontSpec)(resources.GetObject("signalView.LegendFontSpec")));
            this.signalView.LegendFontSpecActiveCurve = ((ZedGraph.FontSpec)(resources.GetObject("signalView.LegendFontSpecActiveCurve")));
            this.signalView.LineWidth = 1;
            this.signalView.LineWidthActiveCurve = 1;
            this.signalView.MouseClickMarkSelectedDataPoint = false;
            this.signalView.MouseClickSelectsActiveCurve = false;
            this.signalView.Name = "signalView";
            this.signalView.ScrollGrace = 0D;
            this.signalView.ScrollMaxX = 0D;
            this.signalView.ScrollMaxY = 0D;
            this.signalView.ScrollMaxY2 = 0D;
            this.signalView.ScrollMinX = 0D;
            this.signalView.ScrollMinY = 0D;
            this.signalView.ScrollMinY2 = 0D;
            this.signalView.ShowAutoScaleMenuItem = true;
            this.signalView.ShowAutoScrollMenuItem = true;
            this.signalView.ShowZoomFullMenuItem = true;
            this.signalView.YAutoScaleMode = AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label1);
            this.groupBox7.Controls.Add(this.vOffsetTextBox);
            this.groupBox7.Controls.Add(this.moveToPosButton);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // vOffsetTextBox
            // 
            this.vOffsetTextBox.BackColor = System.Drawing.SystemColors.Window;
            this.vOffsetTextBox.Culture = new System.Globalization.CultureInfo("en-US");
            this.vOffsetTextBox.ErrorCaptureFocus = false;
            this.vOffsetTextBox.ErrorColor = System.Drawing.Color.Red;
            this.vOffsetTextBox.ErrorHint = null;
            this.vOffsetTextBox.ErrorIconPosition = default(NumericTextBox.ErrorIconPositionEnum);
            resources.ApplyResources(this.vOffsetTextBox, "vOffsetTextBox");
            this.vOffsetTextBox.MouseWheelDelta = 1D;
            this.vOffsetTextBox.MouseWheelNumberAlternation = false;
            this.vOffsetTextBox.Name = "vOffsetTextBox";
            this.vOffsetTextBox.Number = 1D;
            range1.Max = 65535D;
            range1.Min = 0D;
            range1.Type = NumericValue.Range.RangeType.WhiteList;
            this.vOffsetTextBox.NumberRanges.Add(range1);
            this.vOffsetTextBox.NumberStyles = System.Globalization.NumberStyles.Integer;
            this.vOffsetTextBox.TextReplacementKeptWhileFocused = false;
            this.vOffsetTextBox.ValidateOnTextChange = true;
            this.vOffsetTextBox.ValidColor = System.Drawing.SystemColors.Window;
            // 
            // moveToPosButton
            // 
            resources.ApplyResources(this.moveToPosButton, "moveToPosButton");
            this.moveToPosButton.Name = "moveToPosButton";
            this.moveToPosButton.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.startButton);
            this.groupBox3.Controls.Add(this.zOffsetMeasuredTextBox);
            this.groupBox3.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // startButton
            // 
            resources.ApplyResources(this.startButton, "startButton");
            this.startButton.Name = "startButton";
            this.startButton.UseVisualStyleBackColor = true;
            // 
            // zOffsetMeasuredTextBox
            // 
            this.zOffsetMeasuredTextBox.BackColor = System.Drawing.SystemColors.ButtonFace;
            resources.ApplyResources(this.zOffsetMeasuredTextBox, "zOffsetMeasuredTextBox");
            this.zOffsetMeasuredTextBox.Name = "zOffsetMeasuredTextBox";
            this.zOffsetMeasuredTextBox.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // bedLocationGroupBox
            // 
            this.bedLocationGroupBox.Controls.Add(this.hathiBedLocationSelector);
            resources.ApplyResources(this.bedLocationGroupBox, "bedLocationGroupBox");
            this.bedLocationGroupBox.Name = "bedLocationGroupBox";
            this.bedLocationGroupBox.TabStop = false;
            // 
            // hathiBedLocationSelector
            // 
            this.hathiBedLocationSelector.Device = null;
            resources.ApplyResources(this.hathiBedLocationSelector, "hathiBedLocationSelector");
            this.hathiBedLocationSelector.Name = "hathiBedLocationSelector";
            // 
            // HathiMeasureNeedleHeightPositionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bedLocationGroupBox);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.statusGroupBox);
            this.Controls.Add(this.signalGroupBox);
            this.Name = "HathiMeasureNeedleHeightPositionControl";
            this.statusGroupBox.ResumeLayout(false);
            this.signalGroupBox.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.bedLocationGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


    }
}
