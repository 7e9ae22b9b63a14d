/*
 * A WinForms test panel for a detector module: it runs emission, excitation or lamp spectral
 * scans, plots the result and exports it to CSV. Initialize connects to the instrument, finds the
 * module under test, fills the scan-mode combo box and subscribes to the module's gain and
 * lamp-state streams, which keep the radio buttons in step with the device. Start reads the
 * control values on the UI thread and runs the scan on a background task. The task passes the
 * points to HandleScanResult, which stores them in currentResult and redraws the graph through
 * Invoke, and export writes currentResult to a file. Initialize must run before any device control
 * is used, and Dispose releases the connection and both subscriptions.
 */
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors.Solaris;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Exceptions;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog;
using ProgressBar = System.Windows.Forms.ProgressBar;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    /// <summary>
    /// A hosted test panel. Its device fields stay unset until Initialize runs, so the constructor
    /// alone only builds the controls.
    /// </summary>
    public class SpectralScanUISolaris : LCCustomUIBase
    {
        /// <summary>
        /// Both subscriptions are kept so that Dispose can end them; until then their callbacks
        /// keep reaching this panel.
        /// </summary>
        private IDisposable? gainSubscription;
        private IDisposable? lampStateSubscription;
        private Button exportCsvBtn = null!;
        private GroupBox lampStateGrp = null!;
        private FlowLayoutPanel flowLayoutPanel1 = null!;
        private RadioButton lampOnRadio = null!;
        private RadioButton lampOffRadio = null!;
        private RadioButton lampWarmupRadio = null!;
        private GroupBox gainCtrlGroup = null!;
        private DeviceStatus deviceStatus = null!;
        private ProgressBar progressBar = null!;
        /// <summary>
        /// This stays null until the first scan reaches HandleScanResult, and exportCsvBtn_Click
        /// checks for that. Each later scan replaces it as a whole.
        /// </summary>
        private PerformScanResult? currentResult = null!;
        private GroupBox excitationSettings = null!;
        private FlowLayoutPanel flowLayoutPanel2 = null!;
        private NumericUpDown wlCounter = null!;
        private Label wlCounterLbl = null!;
        private NumericUpDown wlStart = null!;
        private Label wlStartLbl = null!;
        private NumericUpDown wlStop = null!;
        private Label wlStopLbl = null!;
        private NumericUpDown wlStep = null!;
        private Label wlStepLbl = null!;
        private Button saveResultBtn = null!;
        private Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl scanGraph = null!;
        private Button startBtn = null!;
        private FlowLayoutPanel flowLayoutPanel4 = null!;
        private FlowLayoutPanel flowLayoutPanel5 = null!;
        private GroupBox scanTypeGrp = null!;
        private ComboBox scanType = null!;
        /// <summary>
        /// This owns the instrument connection and is disposed in Dispose. sol is a module view
        /// obtained from it in Initialize.
        /// </summary>
        private ICL_Instrument iclInstrument = null!;
        private ICL_Det_Solaris sol = null!;
        private FlowLayoutPanel flowLayoutPanel3 = null!;
        private RadioButton gainLowRadio = null!;
        private RadioButton gainMediumRadio = null!;
        private RadioButton gainHighRadio = null!;
        private FlowLayoutPanel flowLayoutPanel6 = null!;
        private FlowLayoutPanel flowLayoutPanel7 = null!;
        private IContainer? components = null;

        /// <summary>
        /// Holds the plotted wavelength/count pairs so they can be exported to CSV after the scan
        /// task has finished.
        /// </summary>
        private class PerformScanResult
        {
            /// <summary>
            /// The arrays are stored as passed. HandleScanResult builds them with ToArray just
            /// before, so nothing else holds them.
            /// </summary>
            public PerformScanResult(double[] XData, double[] YData)
            {
                this.XData = XData;
                this.YData = YData;
            }

            public double[] XData { get; }
            public double[] YData { get; }
        }

        public SpectralScanUISolaris()
        {
            InitializeComponent();
        }

        public override void Initialize(LCBase test)
        {
            base.Initialize(test);
            iclInstrument = new ICL_Instrument(Instrument.DeviceDriver);
            // The detector view is looked up by the unique identifier of the module under test.
            // Every later device call in this panel goes through sol.
            sol = iclInstrument.GetModule<ICL_Det_Solaris>(ModuleUnderTest.ModuleUniqueIdentifier);

            // The third mode uses a fixed range, so it has no counter wavelength label and no
            // settings box title.
            List<SpectralScanUIFLD.ScanMode> scanModes = new List<SpectralScanUIFLD.ScanMode>(3)
            {
                new()  {
                    ICLType = ICL_Det_FLD.ScanType.EMISSION,
                    BeautyName = Strings.SpectralScanFLDEmissionSpectrum,
                    EXWavelengthSettingsBoxName = Strings.SpectralScanFLDWavelengthSettings,
                    WavelengthSettingCounterName = Strings.SpectralScanFLDExcitationWavelength
                },
                new() {
                    ICLType = ICL_Det_FLD.ScanType.EXCITATION,
                    EXWavelengthSettingsBoxName = Strings.SpectralScanFLDWavelengthSettings,
                    BeautyName = Strings.SpectralScanFLDExcitationSpectrum,
                    WavelengthSettingCounterName = Strings.SpectralScanFLDEmissionWavelength
                },
                new() {
                    ICLType = ICL_Det_FLD.ScanType.LAMP_CHARACTERISTIC,

                    EXWavelengthSettingsBoxName = null,
                    BeautyName = Strings.SpectralScanFLDLampSpectrum,
                    WavelengthSettingCounterName = null
                }
            };

            // The order of the list sets the combo index, so index 0 is the emission mode and the
            // panel opens with its wavelength settings and gain boxes visible.
            scanType.Items.AddRange(scanModes.ToArray());
            // Setting the index raises SelectedValueChanged, which sets the visibility and labels
            // for the first mode.
            scanType.SelectedIndex = 0;

            // The device pushes its gain, which sets the radio buttons without raising Click, so
            // the gain command is not sent back to the device.
            gainSubscription = sol.PhotomultiplierGain.Subscribe(pGain =>
            {

                PMT = pGain;
            });

            // Both warmup states map to a single radio button; a lamp state not listed here leaves
            // the current selection unchanged.
            lampStateSubscription = sol.Lamp_State.Subscribe(lampState =>
            {
                // Lamp state notifications may arrive on a non-UI thread, so the radio buttons are
                // updated through the UI thread.
                InvokeIfRequired(() =>
                {
                    switch (lampState)
                    {
                        case SolarisLampState.IGNITION:
                        case SolarisLampState.WARM_UP:
                            lampWarmupRadio.Checked = true;
                            break;
                        case SolarisLampState.OFF:
                            lampOffRadio.Checked = true;
                            break;
                        case SolarisLampState.ON:
                            lampOnRadio.Checked = true;
                            break;
                    }
                });
            });

            // The status control's Device was set to null in InitializeComponent and is only bound
            // here, after the subscriptions exist.
            deviceStatus.Device = sol;
        }

        /// <summary>
        /// The getter falls back to Low when neither High nor Medium is checked, including when no
        /// radio button is checked at all.
        /// </summary>
        private PmtGain PMT
        {
            // The getter reads the radio buttons directly, so it must run on the UI thread.
            // startBtn_Click reads it there before starting the background task.
            get
            {
                if (gainHighRadio.Checked)
                {
                    return PmtGain.High;
                }
                else if (gainMediumRadio.Checked)
                {
                    return PmtGain.Medium;
                }
                else
                {
                    return PmtGain.Low;
                }
            }
            // The value is applied through InvokeIfRequired, because the gain subscription calls
            // this from the device's thread. A value other than the three listed leaves every
            // button unchanged, and any exception raised while setting Checked is discarded.
            set
            {
                InvokeIfRequired(() =>
                {
                    try
                    {
                        switch (value)
                        {
                            case PmtGain.High:
                                gainHighRadio.Checked = true;
                                break;
                            case PmtGain.Medium:
                                gainMediumRadio.Checked = true;
                                break;
                            case PmtGain.Low:
                                gainLowRadio.Checked = true;
                                break;
                        }
                    }
                    catch { }
                });
            }
        }

        /// <summary>
        /// Runs the action synchronously on the UI thread. A disposed control is ignored because
        /// device notifications can still arrive after the panel has closed.
        /// </summary>
        private void InvokeIfRequired(Action action)
        {
            // Invoke blocks the calling thread until the action has run on the UI thread. When no
            // marshalling is needed, the action runs inline at once.
            if (InvokeRequired)
            {
                try
                {
                    Invoke(action);
                }
                catch (ObjectDisposedException)
                {
                    // Ignore.
                }
                catch (Exception error)
                {
                    // Any failure other than a disposed control is reported in a message box from
                    // the calling thread.
                    MessageBox.Show($"Error invoking action: {error}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// The device connection and both subscriptions are released after the base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, not from a
            // finalizer.
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
            // The null checks cover a panel that was never initialized, in which case the
            // connection and subscriptions were never created.
            iclInstrument?.Dispose();
            gainSubscription?.Dispose();
            lampStateSubscription?.Dispose();
        }

        /// <summary>
        /// Both sequences are materialized once, because the plot code enumerates them several
        /// times through First, Last, Min and Max. For the lamp scan this also runs the sort once
        /// per sequence instead of once per use.
        /// </summary>
        private void HandleScanResult(string title, string xAxisTitle, IEnumerable<double> xData, IEnumerable<double> yData)
        {
            var xDataArray = xData.ToArray();
            var yDataArray = yData.ToArray();
            // currentResult is assigned off the UI thread before the graph updates, so export sees
            // the new data as soon as this runs.
            currentResult = new PerformScanResult(xDataArray, yDataArray);
            // Invoke runs synchronously, so the background scan task waits here until the plot is
            // drawn. An exception inside the delegate is rethrown on the task and reaches the
            // scan's catch block, which re-enables Start.
            Invoke(() =>
            {
                progressBar.Visible = false;
                scanGraph.ShowExportCSVMenuItem = true;
                exportCsvBtn.Enabled = true;
                var pane = scanGraph.GraphPane;
                // The curves, graph objects and axis lists of the previous scan are cleared, so
                // only the new spectrum is shown.
                pane.CurveList.Clear();
                pane.GraphObjList.Clear();
                pane.YAxisList.Clear();
                pane.Y2AxisList.Clear();
                pane.Title.Text = title;
                pane.XAxis.Title.Text = xAxisTitle;
                // One unit of padding on each side keeps the first and last points off the axis
                // edges. First() and Last() throw on an empty result, and that exception
                // propagates to the scan's error handler.
                pane.XAxis.Scale.Min = xDataArray.First() - 1;
                pane.XAxis.Scale.Max = xDataArray.Last() + 1;
                var curveData = new ZedGraph.PointPairList(xDataArray, yDataArray);
                // The new data is drawn as a single blue curve labelled with the counts text.
                var curve = scanGraph.AddCurve(curveData, Strings.SpectralScanSpectrumCurveLabelCnts, Color.Blue);
                pane.YAxis.MajorGrid.IsVisible = true;
                pane.YAxis.MinorGrid.IsVisible = false;
                pane.XAxis.MajorGrid.IsVisible = true;
                pane.XAxis.MinorGrid.IsVisible = false;
                // The Y range is padded by 5% of the data span; for counts 1000 to 3000 the axis
                // runs from 900 to 3100. When all values are equal the span is zero and the
                // padding vanishes.
                var delta = yDataArray.Max() - yDataArray.Min();
                pane.YAxis.Scale.Min = yDataArray.Min() - delta * 0.05;
                pane.YAxis.Scale.Max = yDataArray.Max() + delta * 0.05;
                // AxisChange recalculates the layout for the scales set above, and Refresh
                // repaints the control.
                scanGraph.AxisChange();
                scanGraph.Refresh();
                // Start is re-enabled only after the plot is drawn, so a second scan cannot start
                // while this one is still being shown.
                startBtn.Enabled = true;
            });
        }

        /// <summary>
        /// Only ModuleNotReadyException from the synchronous part is caught here. Errors from the
        /// scan itself are handled inside the background task.
        /// </summary>
        private void startBtn_Click(object sender, EventArgs e)
        {
            try
            {
                sol.EnsureReady();
                // The combo box items are built in Initialize, so before Initialize there is no
                // selection and this throws.
                var scanMode = scanType.SelectedItem as SpectralScanUIFLD.ScanMode ?? throw new Exception("No scan mode selected");
                // All control values are read on the UI thread before Task.Run, since the
                // background task must not touch WinForms controls.
                int counterWavelength = (int)wlCounter.Value;
                // Each cast to int drops any fractional part of the NumericUpDown value. The
                // designer limits the wavelength fields to 200–1200 and the step to 1–20.
                int startWavelength = (int)wlStart.Value;
                int endWavelength = (int)wlStop.Value;
                int stepSize = (int)wlStep.Value;
                // The integration time is fixed at 10 ms for emission and excitation scans.
                int integrationTimeMs = 10;
                // The gain shown in the title is taken from the radio buttons when the scan
                // starts, not read back from the device.
                PmtGain pmtGain = PMT;
                // The progress bar is shown and Start is disabled before the task starts. Either
                // HandleScanResult or the task's catch block restores them.
                progressBar.Visible = true;
                startBtn.Enabled = false;

                // The task is not awaited or stored; its own try/catch is the only place its
                // errors are observed.
                Task.Run(async () =>
                {
                    try
                    {
                        string title;
                        switch (scanMode.ICLType)
                        {
                            case ICL_Det_FLD.ScanType.EXCITATION:
                            case ICL_Det_FLD.ScanType.EMISSION:
                                // The null cast gives the variable its ScanParameters type so that
                                // each branch can assign it.
                                var scanParam = (ScanParameters)null;
                                if (scanMode.ICLType == ICL_Det_FLD.ScanType.EMISSION)
                                {

                                    // The arguments are passed in this order: the fixed counter
                                    // wavelength, the start, end and step of the scanned range,
                                    // and the integration time.
                                    scanParam = ScanParameters.CreateEmissionScan(counterWavelength, startWavelength, endWavelength, stepSize, TimeSpan.FromMilliseconds(integrationTimeMs));
                                }
                                else
                                {
                                    scanParam = ScanParameters.CreateExcitationScan(counterWavelength, startWavelength, endWavelength, stepSize, TimeSpan.FromMilliseconds(integrationTimeMs));
                                }
                                var scanResult = await sol.Scan_Take(scanParam);

                                // The format arguments {0}, {1} and {2} are the counter
                                // wavelength, the gain text from MapPMTGainToString and the step
                                // size.
                                title = string.Format(
                                    scanMode.ICLType == ICL_Det_FLD.ScanType.EMISSION ? Strings.SpectralScanFLDEmissionScanTitle : Strings.SpectralScanFLDExcitationScanTitle,
                                    counterWavelength.ToString(),
                                    MapPMTGainToString(pmtGain),
                                    stepSize.ToString());

                                // HandleScanResult is called from the background task; it marshals
                                // the UI updates itself with Invoke.
                                HandleScanResult(title,
                                    scanMode.ICLType == ICL_Det_FLD.ScanType.EMISSION ? Strings.SpectralScanFLDEmissionWLWithUnit : Strings.SpectralScanFLDExcitationWLWithUnit,
                                    scanResult.Points.Select(p => (double)(scanMode.ICLType == ICL_Det_FLD.ScanType.EXCITATION ? p.Ex : p.Em)),
                                    scanResult.Points.Select(p => p.Sample));
                                break;
                            case ICL_Det_FLD.ScanType.LAMP_CHARACTERISTIC:
                                // The velo scan is requested 175 nm lower than the displayed range
                                // and the offset is added back to each point, so 200–1200 nm on
                                // screen maps to a requested range of 25–1025; changing one side
                                // without the other shifts the plotted spectrum.
                                var refDiodeOffsetNm = 175;
                                // The optical filter is switched to the clear position before the
                                // lamp scan runs, and the scan only starts once the switch has
                                // completed.
                                await sol.OpticalFilter_Tilde_SwitchPosAsync(OpticalFilterPosition.Open);
                                var veloResult = await sol.Scan_Velo(Grating.Ex, 200 - refDiodeOffsetNm, 1200 - refDiodeOffsetNm, 1, false, default, true);
                                // Points are sorted by wavelength because the graph's X range is
                                // taken from the first and last element, which only gives the full
                                // span when the data is ascending.
                                var resultSorted = veloResult.OrderBy(x => x.Nm);
                                HandleScanResult(
                                    Strings.SpectralScanFLDLampSpectrum,
                                    Strings.SpectralScanFLDWavelengthXAxisWithUnit,
                                    resultSorted.Select(r => (double)r.Nm!.Value + refDiodeOffsetNm),
                                    resultSorted.Select(r => r.Reference)
                                );
                                break;
                            default:
                                // Any other type, such as SCAN_3D, lands in the catch block below
                                // and is reported like a scan failure.
                                throw new Exception("Unsupported scan type");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The catch block restores Start and hides the progress bar, so the panel
                        // can be used again after a failed scan.
                        InvokeIfRequired(() =>
                        {
                            MessageBox.Show($"Error starting scan: {ex.Message}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            startBtn.Enabled = true;
                            progressBar.Visible = false;
                        });
                    }
                });
            }
            catch (ModuleNotReadyException ex)
            {
                // EnsureReady runs before the progress bar or Start button change, so they need no
                // restoring here.
                MessageBox.Show("Module not ready: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Medium gain is shown with the "standard" text. Any other enum value throws, which the
        /// scan task reports through its catch block.
        /// </summary>
        private string MapPMTGainToString(PmtGain pmtGain)
        {
            return pmtGain switch
            {
                PmtGain.Low => Strings.PmtGainLow,
                PmtGain.Medium => Strings.PmtGainStandard,
                PmtGain.High => Strings.PmtGainHigh,
                _ => throw new Exception($"Unsupported PMT Gain value: {pmtGain}"),
            };
        }

        /// <summary>
        /// Clicking a radio button sends the command straight away; the checked state is then
        /// corrected by the Lamp_State subscription.
        /// </summary>
        private void lampOnRadio_Click(object sender, EventArgs e) => PerformAsyncAction(async () =>
        {
            // The click only sends the command; the radio button's final state comes from the
            // Lamp_State subscription.
            await sol.Lamp_SwitchOnAsync();
        });
        private void lampOffRadio_Click(object sender, EventArgs e) => PerformAsyncAction(async () =>
        {
            // Switching the lamp off sends a raw command string through SendCommandAsync instead
            // of a dedicated method.
            await sol.SendCommandAsync("LAMP 0");
        });

        /// <summary>
        /// The clicked radio button shows the new gain at once. Whenever the device reports a gain,
        /// the PhotomultiplierGain subscription overwrites the selection with it.
        /// </summary>
        private void SetPMTGainFromUI(PmtGain gain) => PerformAsyncAction(async () =>
        {
            await sol.SetPhotomultiplierGainAsync(gain);
        });

        private void gainLowRadio_Click(object sender, EventArgs e) => SetPMTGainFromUI(PmtGain.Low);
        private void gainMediumRadio_Click(object sender, EventArgs e) => SetPMTGainFromUI(PmtGain.Medium);
        private void gainHighRadio_Click(object sender, EventArgs e) => SetPMTGainFromUI(PmtGain.High);


        /// <summary>
        /// Device commands run off the UI thread, and their errors are shown in a message box
        /// instead of being lost in an unobserved task.
        /// </summary>
        private void PerformAsyncAction(Func<Task> action)
        {
            // The returned task is not kept, so callers cannot wait for completion, and rapid
            // clicks can send commands that overlap.
            Task.Run(async () =>
            {
                try
                {
                    await action();
                }
                catch (Exception ex)
                {
                    InvokeIfRequired(() =>
                    {
                        // Interpolating the exception itself shows its full text, including the
                        // stack trace, rather than only the message.
                        MessageBox.Show($"Error performing action: {ex}", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    });
                }
            });
        }

        /// <summary>
        /// The handler exports the pairs from the most recent successful scan, whichever mode
        /// produced them.
        /// </summary>
        private void exportCsvBtn_Click(object sender, EventArgs e)
        {
            if (currentResult == null)
            {
                // Without a completed scan there is nothing to write, so the user gets a warning
                // and no dialog opens.
                Test.ShowMessageBox(Strings.SpectralScanNeedData, Icons.WarningIcon, Buttons.Ok);
                return;
            }

            // The timestamp in the file name uses only hyphens and underscores, which keeps it
            // valid as a Windows file name.
            var now = System.DateTime.Now;
            // The name has the form SpectralScan_<type>-<serial>_dd-MM-yyyy_HH-mm-ss.csv, with a
            // 24-hour clock, so two exports made a second apart get different names.
            var fileName = "SpectralScan_" + ModuleUnderTest.ModuleType + "-" + ModuleUnderTest.ModuleSerial + "_" +
                            String.Format("{0:dd}-{1:MM}-{2:yyyy}_", now, now, now) +
                            String.Format("{0:HH}-{1:mm}-{2:ss}.csv", now, now, now);

            // The dialog starts on the desktop, and the filter description is this control's Name.
            var saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                Filter = Name + " (*.csv)|*.csv",
                FileName = fileName
            };

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The using block disposes the handler even if writing fails partway.
                using (var handler = new Data.CsvDataHandler())
                {
                    handler.Open(saveFileDialog.FileName);
                    // The header names the two columns, wavelength and counts, in the same order
                    // as each data row.
                    handler.Header = Strings.SCUnitWavelength + "," + Strings.SCUnitCounts;
                    // Zip stops at the shorter of the two arrays. Both come from the same scan
                    // points, so their lengths match.
                    var dataPoints = currentResult.XData
                        .Zip(currentResult.YData, (x, y) => (x: x, y: y))
                        .ToList();

                    foreach (var (x, y) in dataPoints)
                    {
                        // Invariant culture keeps the decimal point a '.', so the comma used as
                        // the field separator stays unambiguous.
                        var values = x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," +
                            y.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        handler.Write(values);
                    }
                    // The handler is closed before the confirmation appears, so the file is
                    // complete when the user reads the message.
                    handler.Close();
                    // The message shows the chosen path and the module's label name.
                    Test.ShowMessageBox(string.Format(Strings.SCExportInfo, saveFileDialog.FileName, ModuleUnderTest.ModuleLabelNameOriginal), Icons.NoticeIcon, Buttons.Ok);
                }
            }
        }

        /// <summary>
        /// This handler runs both on user selection and when Initialize sets SelectedIndex, which
        /// is how the first mode's layout is applied.
        /// </summary>
        private void scanType_SelectedValueChanged(object sender, EventArgs e)
        {
            if (scanType.SelectedItem != null)
            {
                var scanMode = scanType.SelectedItem as SpectralScanUIFLD.ScanMode;
                // SelectedItem is always a ScanMode because only ScanMode objects are added to the
                // combo box.
                switch (scanMode.ICLType)
                {
                    case ICL_Det_FLD.ScanType.EMISSION:
                    case ICL_Det_FLD.ScanType.EXCITATION:
                    // SCAN_3D gets the same layout as the other two, although Initialize adds no
                    // mode of that type.
                    case ICL_Det_FLD.ScanType.SCAN_3D:
                        excitationSettings.Visible = true;
                        gainCtrlGroup.Visible = true;
                        break;
                    case ICL_Det_FLD.ScanType.LAMP_CHARACTERISTIC:
                        excitationSettings.Visible = false;
                        gainCtrlGroup.Visible = false;
                        break;
                }

                // For the lamp scan both names are null, which clears the label and group box
                // text; those controls are hidden in that mode anyway.
                wlCounterLbl.Text = scanMode.WavelengthSettingCounterName;
                // The settings group box title follows the mode, like the counter label above.
                excitationSettings.Text = scanMode.EXWavelengthSettingsBoxName;
            }
        }

        /// <summary>
        /// Designer-built layout. Text, sizes and positions come from the resource file, while the
        /// numeric ranges and defaults are set here. The counter, start and stop fields accept
        /// 200–1200 with defaults of 350, 200 and 650, and the step field accepts 1–20 with a
        /// default of 1. The event handlers are wired here as well, so
        /// scanType_SelectedValueChanged is attached before Initialize selects the first mode.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SpectralScanUISolaris));
            exportCsvBtn = new Button();
            lampStateGrp = new GroupBox();
            flowLayoutPanel1 = new FlowLayoutPanel();
            lampOnRadio = new RadioButton();
            lampOffRadio = new RadioButton();
            lampWarmupRadio = new RadioButton();
            gainCtrlGroup = new GroupBox();
            flowLayoutPanel3 = new FlowLayoutPanel();
            gainLowRadio = new RadioButton();
            gainMediumRadio = new RadioButton();
            gainHighRadio = new RadioButton();
            deviceStatus = new DeviceStatus();
            progressBar = new ProgressBar();
            excitationSettings = new GroupBox();
            flowLayoutPanel2 = new FlowLayoutPanel();
            wlCounter = new NumericUpDown();
            wlCounterLbl = new Label();
            wlStart = new NumericUpDown();
            wlStartLbl = new Label();
            wlStop = new NumericUpDown();
            wlStopLbl = new Label();
            wlStep = new NumericUpDown();
            wlStepLbl = new Label();
            saveResultBtn = new Button();
            scanGraph = new Agilent.JALTERIX.GUI.ZedGraphWrapper.AgilentGraphControl();
            startBtn = new Button();
            flowLayoutPanel4 = new FlowLayoutPanel();
            flowLayoutPanel5 = new FlowLayoutPanel();
            scanTypeGrp = new GroupBox();
            scanType = new ComboBox();
            flowLayoutPanel7 = new FlowLayoutPanel();
            flowLayoutPanel6 = new FlowLayoutPanel();
            lampStateGrp.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            gainCtrlGroup.SuspendLayout();
            flowLayoutPanel3.SuspendLayout();
            excitationSettings.SuspendLayout();
            flowLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)wlCounter).BeginInit();
            ((ISupportInitialize)wlStart).BeginInit();
            ((ISupportInitialize)wlStop).BeginInit();
            ((ISupportInitialize)wlStep).BeginInit();
            flowLayoutPanel4.SuspendLayout();
            flowLayoutPanel5.SuspendLayout();
            scanTypeGrp.SuspendLayout();
            flowLayoutPanel7.SuspendLayout();
            flowLayoutPanel6.SuspendLayout();
            SuspendLayout();
            // 
            // exportCsvBtn
            // 
            resources.ApplyResources(exportCsvBtn, "exportCsvBtn");
            exportCsvBtn.Name = "exportCsvBtn";
            exportCsvBtn.UseVisualStyleBackColor = true;
            exportCsvBtn.Click += exportCsvBtn_Click;
            // 
            // lampStateGrp
            // 
            resources.ApplyResources(lampStateGrp, "lampStateGrp");
            lampStateGrp.Controls.Add(flowLayoutPanel1);
            lampStateGrp.Name = "lampStateGrp";
            lampStateGrp.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Controls.Add(lampOnRadio);
            flowLayoutPanel1.Controls.Add(lampOffRadio);
            flowLayoutPanel1.Controls.Add(lampWarmupRadio);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // lampOnRadio
            // 
            resources.ApplyResources(lampOnRadio, "lampOnRadio");
            lampOnRadio.Name = "lampOnRadio";
            lampOnRadio.TabStop = true;
            lampOnRadio.UseVisualStyleBackColor = true;
            lampOnRadio.Click += lampOnRadio_Click;
            // 
            // lampOffRadio
            // 
            resources.ApplyResources(lampOffRadio, "lampOffRadio");
            lampOffRadio.Name = "lampOffRadio";
            lampOffRadio.TabStop = true;
            lampOffRadio.UseVisualStyleBackColor = true;
            lampOffRadio.Click += lampOffRadio_Click;
            // 
            // lampWarmupRadio
            // 
            resources.ApplyResources(lampWarmupRadio, "lampWarmupRadio");
            lampWarmupRadio.Name = "lampWarmupRadio";
            lampWarmupRadio.TabStop = true;
            lampWarmupRadio.UseVisualStyleBackColor = true;
            // 
            // gainCtrlGroup
            // 
            resources.ApplyResources(gainCtrlGroup, "gainCtrlGroup");
            gainCtrlGroup.Controls.Add(flowLayoutPanel3);
            gainCtrlGroup.Name = "gainCtrlGroup";
            gainCtrlGroup.TabStop = false;
            // 
            // flowLayoutPanel3
            // 
            resources.ApplyResources(flowLayoutPanel3, "flowLayoutPanel3");
            flowLayoutPanel3.Controls.Add(gainLowRadio);
            flowLayoutPanel3.Controls.Add(gainMediumRadio);
            flowLayoutPanel3.Controls.Add(gainHighRadio);
            flowLayoutPanel3.Name = "flowLayoutPanel3";
            // 
            // gainLowRadio
            // 
            resources.ApplyResources(gainLowRadio, "gainLowRadio");
            gainLowRadio.Name = "gainLowRadio";
            gainLowRadio.TabStop = true;
            gainLowRadio.UseVisualStyleBackColor = true;
            gainLowRadio.Click += gainLowRadio_Click;
            // 
            // gainMediumRadio
            // 
            resources.ApplyResources(gainMediumRadio, "gainMediumRadio");
            gainMediumRadio.Name = "gainMediumRadio";
            gainMediumRadio.TabStop = true;
            gainMediumRadio.UseVisualStyleBackColor = true;
            gainMediumRadio.Click += gainMediumRadio_Click;
            // 
            // gainHighRadio
            // 
            resources.ApplyResources(gainHighRadio, "gainHighRadio");
            gainHighRadio.Name = "gainHighRadio";
            gainHighRadio.TabStop = true;
            gainHighRadio.UseVisualStyleBackColor = true;
            gainHighRadio.Click += gainHighRadio_Click;
            // 
            // deviceStatus
            // 
            resources.ApplyResources(deviceStatus, "deviceStatus");
            deviceStatus.BackColor = Color.White;
            deviceStatus.Device = null;
            deviceStatus.Name = "deviceStatus";
            // 
            // progressBar
            // 
            resources.ApplyResources(progressBar, "progressBar");
            progressBar.Name = "progressBar";
            progressBar.Style = ProgressBarStyle.Marquee;
            // 
            // excitationSettings
            // 
            resources.ApplyResources(excitationSettings, "excitationSettings");
            excitationSettings.Controls.Add(flowLayoutPanel2);
            excitationSettings.Name = "excitationSettings";
            excitationSettings.TabStop = false;
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(flowLayoutPanel2, "flowLayoutPanel2");
            flowLayoutPanel2.Controls.Add(wlCounter);
            flowLayoutPanel2.Controls.Add(wlCounterLbl);
            flowLayoutPanel2.Controls.Add(wlStart);
            flowLayoutPanel2.Controls.Add(wlStartLbl);
            flowLayoutPanel2.Controls.Add(wlStop);
            flowLayoutPanel2.Controls.Add(wlStopLbl);
            flowLayoutPanel2.Controls.Add(wlStep);
            flowLayoutPanel2.Controls.Add(wlStepLbl);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // wlCounter
            // 
            resources.ApplyResources(wlCounter, "wlCounter");
            wlCounter.Maximum = new decimal(new int[] { 1200, 0, 0, 0 });
            wlCounter.Minimum = new decimal(new int[] { 200, 0, 0, 0 });
            wlCounter.Name = "wlCounter";
            wlCounter.Value = new decimal(new int[] { 350, 0, 0, 0 });
            // 
            // wlCounterLbl
            // 
            resources.ApplyResources(wlCounterLbl, "wlCounterLbl");
            flowLayoutPanel2.SetFlowBreak(wlCounterLbl, true);
            wlCounterLbl.Name = "wlCounterLbl";
            // 
            // wlStart
            // 
            resources.ApplyResources(wlStart, "wlStart");
            wlStart.Maximum = new decimal(new int[] { 1200, 0, 0, 0 });
            wlStart.Minimum = new decimal(new int[] { 200, 0, 0, 0 });
            wlStart.Name = "wlStart";
            wlStart.Value = new decimal(new int[] { 200, 0, 0, 0 });
            // 
            // wlStartLbl
            // 
            flowLayoutPanel2.SetFlowBreak(wlStartLbl, true);
            resources.ApplyResources(wlStartLbl, "wlStartLbl");
            wlStartLbl.Name = "wlStartLbl";
            // 
            // wlStop
            // 
            resources.ApplyResources(wlStop, "wlStop");
            wlStop.Maximum = new decimal(new int[] { 1200, 0, 0, 0 });
            wlStop.Minimum = new decimal(new int[] { 200, 0, 0, 0 });
            wlStop.Name = "wlStop";
            wlStop.Value = new decimal(new int[] { 650, 0, 0, 0 });
            // 
            // wlStopLbl
            // 
            resources.ApplyResources(wlStopLbl, "wlStopLbl");
            flowLayoutPanel2.SetFlowBreak(wlStopLbl, true);
            wlStopLbl.Name = "wlStopLbl";
            // 
            // wlStep
            // 
            resources.ApplyResources(wlStep, "wlStep");
            wlStep.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            wlStep.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            wlStep.Name = "wlStep";
            wlStep.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // wlStepLbl
            // 
            resources.ApplyResources(wlStepLbl, "wlStepLbl");
            wlStepLbl.Name = "wlStepLbl";
            // 
            // saveResultBtn
            // 
            resources.ApplyResources(saveResultBtn, "saveResultBtn");
            saveResultBtn.Name = "saveResultBtn";
            saveResultBtn.UseVisualStyleBackColor = true;
            // 
            // scanGraph
            // 
            resources.ApplyResources(scanGraph, "scanGraph");
            scanGraph.InfoText = "";
            scanGraph.IsZoomOnMouseCenter = true;
            scanGraph.LegendFontSpec = (ZedGraph.FontSpec)resources.GetObject("scanGraph.LegendFontSpec");
            scanGraph.LegendFontSpecActiveCurve = (ZedGraph.FontSpec)resources.GetObject("scanGraph.LegendFontSpecActiveCurve");
            scanGraph.LineWidth = 1;
            scanGraph.LineWidthActiveCurve = 1;
            scanGraph.MouseClickMarkSelectedDataPoint = false;
            scanGraph.MouseClickSelectsActiveCurve = false;
            scanGraph.Name = "scanGraph";
            scanGraph.ScrollGrace = 0D;
            scanGraph.ScrollMaxX = 0D;
            scanGraph.ScrollMaxY = 0D;
            scanGraph.ScrollMaxY2 = 0D;
            scanGraph.ScrollMinX = 0D;
            scanGraph.ScrollMinY = 0D;
            scanGraph.ScrollMinY2 = 0D;
            scanGraph.SingleYAxisMode = true;
            // 
            // startBtn
            // 
            resources.ApplyResources(startBtn, "startBtn");
            startBtn.Name = "startBtn";
            startBtn.UseVisualStyleBackColor = true;
            startBtn.Click += startBtn_Click;
            // 
            // flowLayoutPanel4
            // 
            resources.ApplyResources(flowLayoutPanel4, "flowLayoutPanel4");
            flowLayoutPanel4.Controls.Add(flowLayoutPanel5);
            flowLayoutPanel4.Controls.Add(excitationSettings);
            flowLayoutPanel4.Controls.Add(flowLayoutPanel7);
            flowLayoutPanel4.Name = "flowLayoutPanel4";
            // 
            // flowLayoutPanel5
            // 
            resources.ApplyResources(flowLayoutPanel5, "flowLayoutPanel5");
            flowLayoutPanel5.Controls.Add(scanTypeGrp);
            flowLayoutPanel5.Name = "flowLayoutPanel5";
            // 
            // scanTypeGrp
            // 
            resources.ApplyResources(scanTypeGrp, "scanTypeGrp");
            scanTypeGrp.Controls.Add(scanType);
            scanTypeGrp.Name = "scanTypeGrp";
            scanTypeGrp.TabStop = false;
            // 
            // scanType
            // 
            scanType.DropDownStyle = ComboBoxStyle.DropDownList;
            scanType.FormattingEnabled = true;
            resources.ApplyResources(scanType, "scanType");
            scanType.Name = "scanType";
            scanType.SelectedValueChanged += scanType_SelectedValueChanged;
            // 
            // flowLayoutPanel7
            // 
            resources.ApplyResources(flowLayoutPanel7, "flowLayoutPanel7");
            flowLayoutPanel7.Controls.Add(gainCtrlGroup);
            flowLayoutPanel7.Controls.Add(lampStateGrp);
            flowLayoutPanel7.Name = "flowLayoutPanel7";
            // 
            // flowLayoutPanel6
            // 
            resources.ApplyResources(flowLayoutPanel6, "flowLayoutPanel6");
            flowLayoutPanel6.Controls.Add(startBtn);
            flowLayoutPanel6.Controls.Add(exportCsvBtn);
            flowLayoutPanel6.Controls.Add(saveResultBtn);
            flowLayoutPanel6.Name = "flowLayoutPanel6";
            // 
            // SpectralScanUISolaris
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(progressBar);
            Controls.Add(flowLayoutPanel6);
            Controls.Add(deviceStatus);
            Controls.Add(scanGraph);
            Controls.Add(flowLayoutPanel4);
            Name = "SpectralScanUISolaris";
            lampStateGrp.ResumeLayout(false);
            lampStateGrp.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            gainCtrlGroup.ResumeLayout(false);
            gainCtrlGroup.PerformLayout();
            flowLayoutPanel3.ResumeLayout(false);
            flowLayoutPanel3.PerformLayout();
            excitationSettings.ResumeLayout(false);
            excitationSettings.PerformLayout();
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.PerformLayout();
            ((ISupportInitialize)wlCounter).EndInit();
            ((ISupportInitialize)wlStart).EndInit();
            ((ISupportInitialize)wlStop).EndInit();
            ((ISupportInitialize)wlStep).EndInit();
            flowLayoutPanel4.ResumeLayout(false);
            flowLayoutPanel4.PerformLayout();
            flowLayoutPanel5.ResumeLayout(false);
            flowLayoutPanel5.PerformLayout();
            scanTypeGrp.ResumeLayout(false);
            flowLayoutPanel7.ResumeLayout(false);
            flowLayoutPanel7.PerformLayout();
            flowLayoutPanel6.ResumeLayout(false);
            flowLayoutPanel6.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
