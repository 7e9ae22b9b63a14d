/*
 * Lets a user measure a needle's height offset at one well of the palette in the lobby, or move
 * the needle there with a chosen V offset. Setting Device hooks the control to the device's
 * command-started, command-finished and signal-data events. It also stores the device's current V
 * offset and V mode, and limits row and column to the lobby plate. Both buttons run their device
 * work on a background task. When signals are shown, a monitor channel runs around that work and
 * streams Z samples into the graph. Command events and the button flag gate the buttons and
 * CanClose, which writes the stored offset and mode back and homes the needle.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ZedGraph;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Makes it possible to measure the value for the needle height position offset, and adjusting
    /// the position manually.
    /// </summary>
    [Description("Makes it possible to measure the value for the needle height position offset, and adjusting" +
                 "the position manually.")]
    public partial class HoudiniMeasureNeedleHeightPositionControl : UserControl, ILdtVisualStyleSupport, ITestClosing
    {
        /// <summary>
        /// Replaced only through SetDevice, which moves the event subscriptions from the old device
        /// to the new one.
        /// </summary>
        HoudiniDevice houdiniDevice;
        /// <summary>
        /// isCommandRunning follows the device's CommandExecutionStarted/Finished events;
        /// isButtonCommandRunning covers a whole measure or move, including its background part.
        /// Either one makes CanClose refuse.
        /// </summary>
        bool isCommandRunning, isButtonCommandRunning;
        /// <summary>
        /// V mode read when the device is set; Undefined means it was never read, and CanClose then
        /// leaves the mode alone.
        /// </summary>
        LCDeviceBase.DeviceBoolean initialVMode;
        /// <summary>
        /// V offset read when the device is set; NaN means it was never read, and CanClose then
        /// writes no offset back.
        /// </summary>
        double initialVOffsetValue;
        /// <summary>
        /// Holds the last offset that the device accepted from the move button.
        /// </summary>
        double tryoutVOffsetValue;

        /// <summary>
        /// Z-position samples of the current run, with X in seconds from the run start. The same
        /// list object is handed to the graph curve, so adding points here extends the plotted
        /// line.
        /// </summary>
        PointPairList zAxisSignalDataPoints;
        /// <summary>
        /// Constructor.
        /// </summary>
        public HoudiniMeasureNeedleHeightPositionControl()
        {
            InitializeComponent();

            // The constructor and ApplyVisualStyle both set this read-only box to the Control
            // colour.
            zOffsetMeasuredTextBox.BackColor = Color.FromKnownColor(KnownColor.Control);
            // Placeholder uses the current culture's currency decimal separator, so for example
            // de-DE shows "-,-".
            zOffsetMeasuredTextBox.Text = "-.-".Replace(".", CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);

            // Replaces the designer's integer-only 0..65535 rule with current-culture floats from
            // -5 to 100, so fractional and negative offsets are accepted.
            vOffsetTextBox.Culture = CultureInfo.CurrentCulture;
            vOffsetTextBox.NumberStyles = NumberStyles.Float;
            vOffsetTextBox.NumberRanges.Clear();
            vOffsetTextBox.NumberRanges.Add(new NumericValue.Range(-5, 100, NumericValue.Range.RangeType.WhiteList));

            // Explicit start values: the NaN and Undefined sentinels are what SetDevice and
            // CanClose test for.
            houdiniDevice = null;
            isCommandRunning = false;
            isButtonCommandRunning = false;
            initialVMode = LCDeviceBase.DeviceBoolean.Undefined;
            initialVOffsetValue = double.NaN;
            tryoutVOffsetValue = double.NaN;
            zAxisSignalDataPoints = new PointPairList();
            InitializeAgilentGraph();

            // When the palette state of the tray selection changes, the row and column limits
            // follow the lobby plate, and the buttons are re-evaluated because they need a palette
            // on the lobby.
            this.houdiniTraySelectionControl.PropertyChanged += (sender, e) =>
            {
                switch(e.PropertyName)
                {
                    case "PaletteContainerState":
                        UpdateRowAndColumnLimits();
                        SetButtonEnabledState(true);
                        break;
                }
            };

            startButton.Click += (a, b) =>
            {
                // Clears the previous result first, so an early return or a rejected command
                // leaves the box empty.
                this.zOffsetMeasuredTextBox.Text = string.Empty;

                HoudiniNeedleComboBox.NeedleComboBoxItem item = houdiniNeedleComboBox1.SelectedItem as HoudiniNeedleComboBox.NeedleComboBoxItem;
                if(this.houdiniDevice == null || item == null)
                {
                    return;
                }

                // The lobby palette supplies the floor and room that address the well.
                PaletteTrayInformation container = houdiniDevice.PaletteContainer.GetPaletteOnLobby();
                if(container == null)
                {
                    return;
                }

                // Set before any device work, so CanClose refuses and CommandExecutionStarted
                // disables the tray selection during this run.
                isButtonCommandRunning = true;
                ClearSignals();
                // Runs synchronously on the UI thread; it returns false when signals are hidden or
                // the monitor did not start, and then the delays below are skipped.
                bool isSignalStarted = this.DoStartSignal();

                System.Threading.Tasks.Task.Run(() =>
                {
                    if(isSignalStarted)
                    {
                        // The 500 ms pause here and the 1000 ms pause after the command make the
                        // plotted trace include time before and after the measurement.
                        System.Threading.Thread.Sleep(500);
                    }

                    decimal cadZValue, touchZValue;
                    // Addresses the well by needle, floor, room, a literal 1, row and column. The
                    // (int) casts truncate the text boxes' double values, and both Z values come
                    // back through out parameters.
                    LCReplyData replyData = houdiniDevice.DoDetermineNeedleHeightValues(item.Needle, container.Floor, container.Room, 1, (int)this.rowTextBox.Number, (int)this.columnTextBox.Number, out cadZValue, out touchZValue);
                    if(isSignalStarted)
                    {
                        System.Threading.Thread.Sleep(1000);
                        DoStopSignal();
                    }

                    // Result handling goes back to the UI thread, because it touches the text box
                    // and may show a message box.
                    DoInvoke(() =>
                    {
                        // A rejected reply shows its localized description as an error and writes
                        // no value.
                        if(!replyData.IsAcceptedCommand)
                        {
                            MessageBox.Show(this, replyData.CodeDescriptionLocalized, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            isButtonCommandRunning = false;
                            return;
                        }

                        // Offset is the touch Z minus the CAD Z: touch 12.37 and CAD 12.00 give
                        // 0.37, which is shown as "0.4"; touch 11.8 and CAD 12.0 show "-0.2".
                        decimal difference = touchZValue - cadZValue;
                        this.zOffsetMeasuredTextBox.Text = string.Format(CultureInfo.CurrentCulture, "{0:0.0}", difference);
                        isButtonCommandRunning = false;
                    });
                });
            };

            moveToPosButton.Click += (a, _) =>
            {
                HoudiniNeedleComboBox.NeedleComboBoxItem item = houdiniNeedleComboBox1.SelectedItem as HoudiniNeedleComboBox.NeedleComboBoxItem;
                if(this.houdiniDevice == null || item == null)
                {
                    return;
                }

                PaletteTrayInformation container = houdiniDevice.PaletteContainer.GetPaletteOnLobby();
                if(container == null)
                {
                    return;
                }

                isButtonCommandRunning = true;
                ClearSignals();
                // Value from vOffsetTextBox, which the constructor limits to -5..100.
                double offset = vOffsetTextBox.Value.ToDouble();
                // The offset goes to the device before anything moves; if it is rejected, the V
                // mode is untouched and no motion is started.
                LCReplyData replyData = houdiniDevice.SetVOffset(false, offset);
                if(!replyData.IsAcceptedCommand)
                {
                    MessageBox.Show(this, replyData.CodeDescriptionLocalized, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    isButtonCommandRunning = false;
                    return;
                }
                this.tryoutVOffsetValue  = offset;
                replyData = houdiniDevice.GetVMode(false, out LCDeviceBase.DeviceBoolean isVModeOn);
                houdiniDevice.SetVMode(false, false);
                bool isSignalStarted = this.DoStartSignal();

                System.Threading.Tasks.Task.Run(() =>
                {
                    if (isSignalStarted)
                    {
                        System.Threading.Thread.Sleep(500);
                    }

                    // Raises the needle first, then moves it to the addressed well, passing true
                    // as the first argument.
                    houdiniDevice.DoNeedleUp();
                    replyData = houdiniDevice.DoMoveNeedleToPos(true, item.Needle, container.Floor, container.Room, 1, (int)this.rowTextBox.Number, (int)this.columnTextBox.Number);

                    if (isSignalStarted)
                    {
                        System.Threading.Thread.Sleep(1000);
                        DoStopSignal();
                    }
                    // Puts the V mode back to what it was before the move. The flag is then
                    // cleared on the background thread, without going through DoInvoke.
                    houdiniDevice.SetVMode(false, isVModeOn);
                    isButtonCommandRunning = false;
                });
            };

            // SetButtonEnabledState requires an index above 0, so selecting the first entry keeps
            // both buttons disabled.
            houdiniNeedleComboBox1.SelectedIndexChanged += (a, b) =>
            {
                SetButtonEnabledState(true);
            };
        }

        /// <summary>
        /// Runs the delegate synchronously on the UI thread from any thread. It does nothing when
        /// the handle is not created, the control is disposed, or the delegate is null.
        /// ObjectDisposedException is swallowed to cover disposal that happens between the check
        /// and Invoke.
        /// </summary>
        private void DoInvoke(MethodInvoker method)
        {
            if(!IsHandleCreated || IsDisposed || method == null)
            {
                return;
            }

            try
            {
                Invoke(method);
            }
            catch(ObjectDisposedException)
            {}
        }

        /// <summary>
        /// Cleanup any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> if managed resources should be disposed; otherwise, <c>false</c>.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Detaching the device first stops the signal monitor and removes the device event
            // handlers that would otherwise call into this control.
            this.SetDevice(null);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the <see cref="HoudiniDevice"/>.
        /// </summary>
        public HoudiniDevice Device
        {
            get
            {
                return houdiniDevice;
            }
            set
            {
                // Goes through SetDevice, where assigning the instance already set is a no-op.
                SetDevice(value);
            }
        }

        #region Signal stuff
        /// <summary>
        /// Gets or sets value indication of whether signal information should be
        /// available on the lower part of the UI.
        /// </summary>
        public bool ShowSignal
        {
            // The group box's visibility doubles as the signal switch read by DoStartSignal and
            // HoudiniDevice_OnSignalData. Control.Visible reads false whenever the control or a
            // parent is not shown, so this property can read false even after being set true.
            get
            {
                return signalGroupBox.Visible;
            }
            set
            {
                if (value == this.ShowSignal)
                {
                    return;
                }

                if(value)
                {
                    signalGroupBox.Visible = true;
                }
                else
                {
                    signalGroupBox.Visible = false;
                }
            }
        }

        /// <summary>
        /// Sets up the graph with no title, grid or legend, an X range of 0..5 and an auto-scaled Y
        /// axis. The Y axes are then reset to a single hidden placeholder.
        /// </summary>
        private void InitializeAgilentGraph()
        {
            FontSpec fs = new FontSpec("System", 13, System.Drawing.Color.Black, false, false, false);
            fs.Border.IsVisible = false;

            GraphPane pane = this.signalView.GraphPane;
            pane.Title.IsVisible = false;
            pane.XAxis.MajorGrid.IsVisible = false;
            pane.XAxis.Title.IsVisible = false;
            pane.XAxis.Title.FontSpec = fs;
            pane.XAxis.Scale.FontSpec = fs;
            pane.XAxis.Scale.Min = 0;
            pane.XAxis.Scale.Max = 5;

            pane.YAxis.Scale.FormatAuto = true;
            pane.YAxis.Scale.MinAuto = true;
            pane.YAxis.Scale.MaxAuto = true;
            pane.XAxis.Scale.FontSpec = fs;
            pane.YAxis.Scale.Min = 0;
            pane.YAxis.Scale.Max = 0;
            pane.YAxis.Title.FontSpec = fs;
            pane.YAxis.Title.Text = "";

            pane.Legend.IsVisible = false;
            pane.Legend.Border.InflateFactor = 2.0f;

            pane.TitleGap = 1.2f;
            pane.BaseDimension = 0.9f;
            pane.XAxis.Title.Gap = 0.4f;
            pane.IsFontsScaled = false;
            // After the clear, CreateDummyYAxisIfRequired adds a hidden axis so the pane always
            // keeps one Y axis; ClearSignals removes only visible axes, so this one stays.
            this.signalView.GraphPane.YAxisList.Clear();
            this.CreateDummyYAxisIfRequired();

            signalView.SetGracePercentage(10);
            signalView.AxisChange();
            signalView.Refresh();
        }

        /// <summary>
        /// Returns the new hidden axis only when the pane had none; otherwise it returns null. The
        /// zoom-full menu item is shown only when real axes exist.
        /// </summary>
        private YAxis CreateDummyYAxisIfRequired()
        {
            YAxis ya = null;
            if (this.signalView.GraphPane.YAxisList.Count == 0)
            {
                ya = new YAxis("");
                this.signalView.GraphPane.YAxisList.Add(ya);
                this.signalView.ShowZoomFullMenuItem = false;
                ya.IsVisible = false;
            }
            else
            {
                this.signalView.ShowZoomFullMenuItem = true;
            }
            return ya;
        }

        #endregion

        /// <summary>
        /// Buttons are enabled only when the argument is true, no device command is running, a
        /// needle above index 0 is chosen and a palette is on the lobby. For example, passing true
        /// while a command runs still disables them.
        /// </summary>
        private void SetButtonEnabledState(bool isEnabled)
        {
            bool hasTraysOnLobby = houdiniTraySelectionControl.TrayControl.IsAnyPaletteOnLobby();
            isEnabled = isEnabled && !isCommandRunning && (this.houdiniNeedleComboBox1.SelectedIndex > 0) && hasTraysOnLobby;
            this.startButton.Enabled = isEnabled;
            this.moveToPosButton.Enabled = isEnabled;
        }

        /// <summary>
        /// Order: stop the monitor and unsubscribe on the old device, assign the new one and hand
        /// it to the child controls, then subscribe and read its starting values.
        /// </summary>
        private void SetDevice(HoudiniDevice value)
        {
            if(ReferenceEquals(houdiniDevice, value))
            {
                return;
            }

            if(houdiniDevice != null)
            {
                DoStopSignal();
                houdiniDevice.CommandExecutionStarted -= HoudiniDevice_CommandExecutionStarted;
                houdiniDevice.CommandExecutionFinished -= HoudiniDevice_CommandExecutionFinished;
                houdiniDevice.OnSignalData -= HoudiniDevice_OnSignalData;
            }

            houdiniDevice = value;
            houdiniTraySelectionControl.Device = value;
            houdiniNeedleComboBox1.Device = value;
            this.deviceStatusBox.DeviceDriver = value == null ? null : value.DeviceDriver;
            this.deviceStatusBox.Module = value == null ? null : value.Module;

            if(houdiniDevice != null)
            {
                this.houdiniDevice.CommandExecutionStarted += HoudiniDevice_CommandExecutionStarted;
                this.houdiniDevice.CommandExecutionFinished += HoudiniDevice_CommandExecutionFinished;
                this.houdiniDevice.OnSignalData += HoudiniDevice_OnSignalData;
                // A NaN reply leaves both initialVOffsetValue and the text box as they were. The
                // text is formatted in the current culture to match the box's culture, so 3.14
                // shows as "3.1".
                this.houdiniDevice.GetVOffset(false, out double offset);
                if (!double.IsNaN(offset))
                {
                    initialVOffsetValue = offset;
                    vOffsetTextBox.Text = string.Format("{0:0.0}", offset);
                }
                // Captured here so that CanClose can restore it.
                houdiniDevice.GetVMode(false, out initialVMode);
                UpdateRowAndColumnLimits();
            }
            SetButtonEnabledState(true);
        }

        /// <summary>
        /// Sets row to 1..NumberOfPointsY and column to 1..NumberOfPointsX when the lobby plate has
        /// exactly one grid with WellBSF 1. For example, X 12 and Y 8 give rows 1..8 and columns
        /// 1..12. In every other case both fall back to 1..65535.
        /// </summary>
        private void UpdateRowAndColumnLimits()
        {
            rowTextBox.NumberRanges.Clear();
            columnTextBox.NumberRanges.Clear();

            PaletteTrayInformation container = houdiniDevice.PaletteContainer.GetPaletteOnLobby();
            if(container != null)
            {
                string refDescr = container.Description;
                CustomContainerDataPlate plateData = houdiniDevice.GetPlateData(refDescr);
                if(plateData != null && plateData.Grids.Count == 1 && plateData.Grids[0].WellBSF == 1)
                {
                    CustomContainerDataGrid grid = plateData.Grids[0];
                    rowTextBox.NumberRanges.Add(new NumericValue.Range(1, grid.NumberOfPointsY, NumericValue.Range.RangeType.WhiteList));
                    columnTextBox.NumberRanges.Add(new NumericValue.Range(1, grid.NumberOfPointsX, NumericValue.Range.RangeType.WhiteList));
                }
            }

            if (rowTextBox.NumberRanges.Count == 0)
            {
                rowTextBox.NumberRanges.Add(new NumericValue.Range(1, 65535, NumericValue.Range.RangeType.WhiteList));
            }
            if (columnTextBox.NumberRanges.Count == 0)
            {
                columnTextBox.NumberRanges.Add(new NumericValue.Range(1, 65535, NumericValue.Range.RangeType.WhiteList));
            }
        }

        /// <summary>
        /// Turns the monitor off and closes the RDSIGMON channel; it does nothing without a device.
        /// </summary>
        private void DoStopSignal()
        {
            if(houdiniDevice == null)
            {
                return;
            }

            houdiniDevice.SendCommandSynchronously("RAWD:SIGMON 0");
            houdiniDevice.DeviceDriver.CloseChannel(houdiniDevice.Module, "RDSIGMON");
        }

        /// <summary>
        /// Stops any earlier monitor first so the channel is reopened from a closed state. It
        /// selects 3 on CSIGMON, which matches the SignalID that HoudiniDevice_OnSignalData plots.
        /// The result reflects only the SIGMON 1 reply, because the CSIGMON reply is overwritten.
        /// </summary>
        private bool DoStartSignal()
        {
            if(this.houdiniDevice == null || !this.ShowSignal)
            {
                return false;
            }

            this.DoStopSignal();
            if(this.houdiniDevice.DeviceDriver.OpenChannel(this.houdiniDevice.Module, "RDSIGMON"))
            {
                LCReplyData replyData = this.houdiniDevice.SendCommandSynchronously("RAWD:CSIGMON:SET 3");
                replyData = this.houdiniDevice.SendCommandSynchronously("RAWD:SIGMON 1");
                return replyData.IsAcceptedCommand;
            }
            return false;
        }

        /// <summary>
        /// Drops data while signals are hidden, data from another module, and file-name, file-time,
        /// status and error records. Only non-empty Value2D records with SignalID 3 are plotted.
        /// </summary>
        private void HoudiniDevice_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            if (!ShowSignal)
            {
                return;
            }

            LCSignalData signal = e.Data as LCSignalData;
            Debug.Assert(signal != null);

            if (signal.ModuleUniqueIdentifier != this.houdiniDevice.Module.ModuleUniqueIdentifier)
            {
                return;
            }

            if ( signal.RecordType == LCSignalDataBase.RecordTypes.SignalFileName )
            {
                return;
            }

            // Chromapilot records check
            if (signal.RecordType == LCSignalDataBase.RecordTypes.Filetime ||
                signal.RecordType == LCSignalDataBase.RecordTypes.LcStatus)
            {
                return;
            }

            // Alarm message record check.
            if (signal.RecordType == LCSignalDataBase.RecordTypes.CurrentErrors)
            {
                return;
            }

            if ( signal.RecordType != LCSignalDataBase.RecordTypes.Value2D || signal.DataPoints.Count == 0 )
            {
                return;
            }

            if(signal.SignalID == 3)
            {
                // Signal 3 is Z position

                // The point list and the graph are shared with ClearSignals and painting, so they
                // are changed on the UI thread. Invoke blocks the thread that raised the signal
                // event until the UI thread has run the delegate.
                this.Invoke(new MethodInvoker(() =>
                {
                    Double[] timePos;
                    // Each chunk continues the time axis from the last plotted X. The interval is
                    // multiplied by 0.001, so an interval of 100 becomes a 0.1 s step.
                    double lastPosition = zAxisSignalDataPoints.Count > 0 ? zAxisSignalDataPoints[zAxisSignalDataPoints.Count - 1].X : 0;
                    timePos =
                        Agilent.LabDeviceToolkit.LC.Data.Convert.NewEquidistantDoubleArray(lastPosition,
                          signal.Interval * 0.001, signal.ScaledDataPoints.Length);
                    double[] zPos = signal.ScaledDataPoints;

                    // timePos was built with ScaledDataPoints.Length entries, so both arrays are
                    // indexed together.
                    for (int i = 0; i < timePos.Length; i++)
                    {
                        zAxisSignalDataPoints.Add(timePos[i], zPos[i]);
                    }

                    double end = zAxisSignalDataPoints.Count > 0 ? zAxisSignalDataPoints[zAxisSignalDataPoints.Count - 1].X : 0.0;
                    // The curve is added once per run; later chunks extend its point list.
                    if (signalView.GraphPane.CurveList.Count == 0)
                    {
                        signalView.AddCurve(zAxisSignalDataPoints, "Needle z-Axis Position", Color.Blue);
                    }
                    // Stretches X from 0 to the newest sample, so the whole run stays visible.
                    signalView.SetXScaleRange(0.0, end);
                    signalView.SetYAutoScaleMode(AgilentGraphControl.YAxisScaleMode.AutoScaleFull);
                }));
            }
        }

        /// <summary>
        /// Walks the Y axes from the end so RemoveAt does not shift entries not yet visited. Only
        /// visible axes are removed, which keeps the hidden placeholder. Points and curves are
        /// cleared, so the next signal chunk adds a new curve.
        /// </summary>
        private void ClearSignals()
        {
            for (int i = this.signalView.GraphPane.YAxisList.Count - 1; i > -1; i--)
            {
                if (this.signalView.GraphPane.YAxisList[i].IsVisible)
                {
                    this.signalView.GraphPane.YAxisList.RemoveAt(i);
                }
            }

            this.zAxisSignalDataPoints.Clear();
            this.signalView.GraphPane.CurveList.Clear();
        }

        private void HoudiniDevice_CommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            // Unlocks the needle and tray selection and clears the device-command flag before
            // re-evaluating the buttons.
            DoInvoke(() =>
            {
                this.houdiniNeedleComboBox1.Enabled = true;
                houdiniTraySelectionControl.Enabled = true;
                isCommandRunning = false;
                SetButtonEnabledState(true);
            });
        }
        private void HoudiniDevice_CommandExecutionStarted(object sender, EventArgs e)
        {
            // Locks the buttons and needle choice; the tray selection is locked only when one of
            // this control's buttons started the run.
            DoInvoke(() =>
            {
                isCommandRunning = true;
                houdiniTraySelectionControl.Enabled = !isButtonCommandRunning;
                SetButtonEnabledState(false);
                this.houdiniNeedleComboBox1.Enabled = false;
            });
        }

        #region ILdtVisualStyleSupport Members
        /// <summary>
        /// Applies the specified visual style.
        /// </summary>
        /// <param name="visualStyle">
        /// The visual style.
        /// </param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            // A null style is ignored.
            if(visualStyle == null)
            {
                return;
            }

            visualStyle.ApplyVisualStyle(this);
            // Resets the Control colour on the result box after the style is applied.
            zOffsetMeasuredTextBox.BackColor = Color.FromKnownColor(KnownColor.Control);
        }
        #endregion

        #region ITestClosing Members
        /// <summary>
        /// Checks if scope can be closed.
        /// </summary>
        /// <returns>
        /// True if can be closed, false otherwise.
        /// </returns>
        public bool CanClose()
        {
            // Refuses to close while a device command or a button's measure or move runs. Every call
            // that passes this check writes the initial offset and V mode back and homes the needle,
            // and it returns true whatever those commands reply.
            if (isCommandRunning || isButtonCommandRunning)
            {
                return false;
            }

            if (this.houdiniDevice != null)
            {
                // The NaN and Undefined sentinels mean the value was never read, so nothing is
                // written back for it.
                if (!double.IsNaN(initialVOffsetValue))
                {
                    this.houdiniDevice.SetVOffset(false, this.initialVOffsetValue);
                }
                if (!(initialVMode == LCDeviceBase.DeviceBoolean.Undefined))
                {
                    // True restores V mode on; any other defined value restores it off.
                    this.houdiniDevice.SetVMode(false, initialVMode == LCDeviceBase.DeviceBoolean.True);
                }
                //Move needle to home position
                LCReplyData replyData = this.houdiniDevice.MoveNeedleToHome();
            }
            return true;
        }
        #endregion
    }
}
