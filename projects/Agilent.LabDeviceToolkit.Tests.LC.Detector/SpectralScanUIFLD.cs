/*
 * Windows Forms test panel that runs spectral scans on a fluorescence detector module. It plots
 * the result, fits a parabola to a peak, exports CSV and writes the spectrum into the test result.
 * Initialize looks up the detector, wires its lamp, completion and failure events, and fills both
 * dropdowns. startBtn_Click turns the input controls into scan parameters and starts the scan on a
 * worker thread. Progress comes back through the scan handle's PropertyChanged, which is
 * marshalled to the UI thread to draw partial 3D data or the finished 2D spectrum. The
 * result2d/result3d fields carry the latest result to plotting, peak finding, export and saving,
 * while the scanActive property locks the inputs during a scan.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Data;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.UI;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using MathNet.Numerics;
using ZedGraph;
using ProgressBar = System.Windows.Forms.ProgressBar;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
	public class SpectralScanUIFLD : LCCustomUIBase
	{
		private ICL_Instrument iclInstrument;
		private ICL_Det_Highlight iclDetector;

		private CsvDataHandler exportFile;

		/// <summary>
		/// Non-null while a scan runs; startBtn_Click uses it to choose between aborting and
		/// starting, and ClearScanHandle resets it when the detector reports completion or failure.
		/// </summary>
		private ICL_Det_FLD.ScanHandle scanHandle = null;
		/// <summary>
		/// Stays 100 when the value cannot be read in Initialize, so the 3D scan type, the samples
		/// box and the update-graph checkbox (all gated at 30 and above) are then offered.
		/// </summary>
		private int laProductLevelNumeric = 100;
		/// <summary>
		/// Latest 2D and 3D results; both are cleared at every button press and on scan failure, so
		/// at most the current scan's result is exported or saved.
		/// </summary>
		private ICL_Det_FLD.ScanResult2D result2d = null;
		private ICL_Det_FLD.ScanResult3D result3d = null;

		/// <summary>
		/// Peak overlay objects are kept so the next peak search can remove the previous curve,
		/// line and label from the pane before adding new ones.
		/// </summary>
		private LineItem detectedPeakCurve = null;
		private LineObj detectedPeakLine = null;
		private TextObj detectedPeakText = null;
		/// <summary>
		/// Set by a successful peak fit and reset when a new 2D spectrum is plotted;
		/// saveResultBtn_Click only adds the parabola signal and peak values while it is true.
		/// </summary>
		private bool peakAnalyzed = false;
		/// <summary>
		/// Once a result is saved, UpdateUIToScanState no longer re-enables the save button after
		/// later scans.
		/// </summary>
		private bool resultSaved = false;
		/// <summary>
		/// Peak window and fitted parabola are stored so saveResultBtn_Click can rebuild the same
		/// curve and values without refitting.
		/// </summary>
		private int peakAnalyzerStartNm = 0;
		private int peakAnalyzerStopNm = 0;
		private Func<double, double> peakParabolaFunction = null;
		private double peakXPos = 0;

		/// <summary>
		/// While true, the lamp radio Click handlers do not write a lamp state to the detector;
		/// LampStateFromICLToUI sets it around its own radio updates.
		/// </summary>
		private bool ignoreLampRadioChange = false;

		private bool scanActiveField = false;

		/// <summary>
		/// Guards the two-way sync between the gain trackbar and the numeric box so each change is
		/// mirrored once instead of bouncing back.
		/// </summary>
		private bool ignorePMTValueChange = false;

		private IContainer components = null;
		private AgilentGraphControl scanGraph;
		private GroupBox lampStateGrp;
		private FlowLayoutPanel flowLayoutPanel1;
		private RadioButton lampOnRadio;
		private RadioButton lampOffRadio;
		private RadioButton lampWarmupRadio;
		private TrackBar pmtGainTrack;
		private NumericUpDown pmtGainUpDwn;
		private GroupBox gainCtrlGroup;
		private NumericUpDown wlStart;
		private NumericUpDown wlStop;
		private System.Windows.Forms.Label wlStartLbl;
		private FlowLayoutPanel flowLayoutPanel2;
		private System.Windows.Forms.Label wlStopLbl;
		private NumericUpDown wlStep;
		private System.Windows.Forms.Label wlStepLbl;
		private Button startBtn;
		private FlowLayoutPanel flowLayoutPanel4;
		private Panel panel1;
		private ProgressBar progressBar;
		private DeviceStatus deviceStatus;
		private GroupBox groupBox1;
		private GroupBox samplesGrpBox;
		private NumericUpDown numberOfSamples;
		private NumericUpDown wlCounter;
		private System.Windows.Forms.Label wlCounterLbl;
		private GroupBox excitationSettings;
		private ComboBox scanType;
		private GroupBox groupBox3;
		private ComboBox acquisitionMode;
		private GroupBox emissionSettings;
		private FlowLayoutPanel flowLayoutPanel3;
		private NumericUpDown wlStartEm;
		private System.Windows.Forms.Label label2;
		private NumericUpDown wlStopEm;
		private System.Windows.Forms.Label label3;
		private NumericUpDown wlStepEm;
		private System.Windows.Forms.Label label4;
		private FlowLayoutPanel flowLayoutPanel5;
		private Button exportCsvBtn;
		private CheckBox updateGraph;
		private GroupBox peakFinder;
		private FlowLayoutPanel flowLayoutPanel6;
		private NumericUpDown wlStartPeak;
		private System.Windows.Forms.Label label5;
		private NumericUpDown wlStopPeak;
		private System.Windows.Forms.Label label6;
		private Button findPeakBtn;
		private Button saveResultBtn;

		/// <summary>
		/// Dropdown entry for a scan type; ToString makes the combo box show BeautyName, and the
		/// two label names are copied to controls by scanType_SelectedValueChanged, where null
		/// leaves the label or group text empty.
		/// </summary>
		internal class ScanMode 
		{
			public ICL_Det_FLD.ScanType ICLType { get; set; }
			public string BeautyName { get; set; }
			public string WavelengthSettingCounterName { get; set; }
			public string EXWavelengthSettingsBoxName { get; set; }

			public override string ToString()
			{
				return BeautyName;
			}
		}

		/// <summary>
		/// Dropdown entry for an acquisition delay mode; the combo box shows BeautyName and
		/// startBtn_Click passes ICLType into 2D scan parameters.
		/// </summary>
		internal class AcquisitionMode
		{
			public ICL_Det_FLD.AcquisitionDelayMode ICLType { get; set; }
			public string BeautyName { get; set; }

			public override string ToString()
			{
				return BeautyName;
			}
		}

		public SpectralScanUIFLD()
			: base()
		{
			InitializeComponent();

			// Zoom events are routed to scanGraph_ZoomEventAgilent, which keeps all Y axes on one
			// scale.
			scanGraph.ZoomEventAgilent += scanGraph_ZoomEventAgilent;
		}

		/// <summary>
		/// Keeps startBtn disabled for 1500 ms after each scan-state change; it is created in
		/// Initialize, so UpdateUIToScanState must not run before Initialize.
		/// </summary>
		private System.Windows.Forms.Timer startBtnActiveTimer;

		public override void Initialize(LCBase test)
		{
			base.Initialize(test);

			startBtnActiveTimer = new System.Windows.Forms.Timer();
			startBtnActiveTimer.Interval = 1500;
			startBtnActiveTimer.Tick += startBtnActiveTimer_Tick;

			exportFile = new CsvDataHandler();

			// Any failure while reading or parsing the value is swallowed and the default of 100
			// is kept.
			try
			{
				string pl = Test.TestXML.PRIVATEDATA["LMD_SPECIFIC"]["CURRENT_PRODUCTLEVEL_NUMERIC"].InnerText;
				laProductLevelNumeric = int.Parse(pl, CultureInfo.InvariantCulture);
			} catch (Exception)
			{}

			// The detector is looked up by the module's unique identifier; the lamp and gain
			// controls below read from it before any scan runs.
			iclInstrument = new ICL_Instrument(Instrument.DeviceDriver);
			iclDetector = iclInstrument.GetModule<ICL_Det_Highlight>(ModuleUnderTest.ModuleUniqueIdentifier);
			iclDetector.PropertyChanged += iclDetector_PropertyChanged;
			deviceStatus.Device = iclDetector;

			LampStateFromICLToUI();
			// Setting the trackbar raises its ValueChanged, which mirrors the gain into
			// pmtGainUpDwn; a value outside the trackbar range of 0 to 18 would throw here.
			pmtGainTrack.Value = iclDetector.PhotomultiplierGain;

			iclDetector.ScanComplete += iclDetector_ScanComplete;
			iclDetector.ScanFailed += IclDetectorOnScanFailed;

			scanGraph.YAutoScaleMode = AgilentGraphControl.YAxisScaleMode.AutoScaleUnified;
			scanGraph.SetGracePercentage(5.0);

			// The first three scan types are always offered; the 3D scan is appended only at a
			// level of 30 or more, so its index is 3 when present.
			List<ScanMode> scans = new List<ScanMode>();
			scans.Add(new ScanMode() { ICLType = ICL_Det_FLD.ScanType.EMISSION, BeautyName = Strings.SpectralScanFLDEmissionSpectrum, EXWavelengthSettingsBoxName=Strings.SpectralScanFLDWavelengthSettings, WavelengthSettingCounterName=Strings.SpectralScanFLDExcitationWavelength  });
			scans.Add(new ScanMode() { ICLType = ICL_Det_FLD.ScanType.EXCITATION, EXWavelengthSettingsBoxName = Strings.SpectralScanFLDWavelengthSettings, BeautyName = Strings.SpectralScanFLDExcitationSpectrum, WavelengthSettingCounterName=Strings.SpectralScanFLDEmissionWavelength });
			scans.Add(new ScanMode() { ICLType = ICL_Det_FLD.ScanType.LAMP_CHARACTERISTIC, EXWavelengthSettingsBoxName = null, BeautyName = Strings.SpectralScanFLDLampSpectrum, WavelengthSettingCounterName=null });
			if(laProductLevelNumeric >= 30) {
				updateGraph.Visible = true;
				scans.Add(new ScanMode() {ICLType = ICL_Det_FLD.ScanType.SCAN_3D, EXWavelengthSettingsBoxName = Strings.SpectralScanFLDExcitationGrating, BeautyName=Strings.SpectralScanFLD3DScan, WavelengthSettingCounterName = null});
			}
			scanType.Items.AddRange(scans.ToArray());
			// Selecting index 0 raises SelectedValueChanged, which sets group visibility and
			// labels for the emission scan before the user touches anything.
			scanType.SelectedIndex = 0;

			List<AcquisitionMode> dmode = new List<AcquisitionMode>();
			dmode.Add(new AcquisitionMode() { ICLType = ICL_Det_FLD.AcquisitionDelayMode.FLUORESCENCE, BeautyName="Fluorescence"});
			dmode.Add(new AcquisitionMode() { ICLType = ICL_Det_FLD.AcquisitionDelayMode.PHOSPHORESCENCE, BeautyName = "Phosphorescence" });
			dmode.Add(new AcquisitionMode() { ICLType = ICL_Det_FLD.AcquisitionDelayMode.CHEMOLUMINESCENCE, BeautyName = "Chemiluminescence" });
			acquisitionMode.Items.AddRange(dmode.ToArray());
			acquisitionMode.SelectedIndex = 0;
		}

		/// <summary>
		/// Fires once per state change; the handle check avoids touching the button after the
		/// control is disposed.
		/// </summary>
		private void startBtnActiveTimer_Tick(object sender, EventArgs e)
		{
			startBtnActiveTimer.Stop();
			if (!IsDisposed && IsHandleCreated)
			{
				startBtn.Enabled = true;
			}
		}


		/// <summary>
		/// Setter can be reached from detector or worker threads, so the UI update is invoked on
		/// the UI thread; the field itself is written first on the calling thread.
		/// </summary>
		private bool scanActive
		{
			get { return scanActiveField; }
			set
			{
				scanActiveField = value;
				
				if (InvokeRequired)
				{
					Invoke(new Action<bool>(UpdateUIToScanState), value);
				}
				else
				{
					UpdateUIToScanState(value);
				}
			}
		}

		private void UpdateUIToScanState(bool active)
		{
			// The timer is restarted on every call, so rapid state changes postpone re-enabling
			// the button until 1.5 s after the last one.
			startBtn.Enabled = false;
			startBtnActiveTimer.Stop();
			startBtnActiveTimer.Start();
			if (active)
			{
				startBtn.Text = Strings.SpectralScanFLDAbortScan;
			}
			else
			{
				startBtn.Text = Strings.SpectralScanFLDPerformScan;
				progressBar.Visible = false;
			}

			scanType.Enabled = !active;
			wlCounter.Enabled = !active;
			wlStart.Enabled = !active;
			wlStop.Enabled = !active;
			wlStep.Enabled = !active;
			wlStartEm.Enabled = !active;
			wlStopEm.Enabled = !active;
			wlStepEm.Enabled = !active;
			pmtGainTrack.Enabled = !active;
			pmtGainUpDwn.Enabled = !active;
			numberOfSamples.Enabled = !active;
			acquisitionMode.Enabled = !active;
			lampOnRadio.Enabled = !active;
			lampOffRadio.Enabled = !active;

			// Export is re-enabled after every scan even without data; exportCsvBtn_Click itself
			// warns when both results are null.
			if(!active)
			{
				exportCsvBtn.Enabled = true;
				if (!resultSaved)
					saveResultBtn.Enabled = true;
			} else
			{
				exportCsvBtn.Enabled = false;
				saveResultBtn.Enabled = false;
			}
		}

		/// <summary>
		/// Detector events may arrive off the UI thread, so the handler re-invokes itself on the UI
		/// thread and only reacts to Lamp changes.
		/// </summary>
		private void iclDetector_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<object, PropertyChangedEventArgs>(iclDetector_PropertyChanged), sender, e);
			} else 
			{
				if (e.PropertyName == nameof(iclDetector.Lamp))
				{
					LampStateFromICLToUI();
				}
			}
		}

		private void LampStateFromICLToUI()
		{
			ignoreLampRadioChange = true;
			// WARMUP and IGNITION both check the warm-up radio; any other lamp state leaves the
			// radios as they are.
			switch (iclDetector.Lamp)
			{
				case LampState.WARMUP:
				case LampState.IGNITION:
					lampWarmupRadio.Checked = true;
					break;
				case LampState.ON:
					lampOnRadio.Checked = true;
					break;
				case LampState.OFF:
					lampOffRadio.Checked = true;
					break;
			}
			ignoreLampRadioChange = false;
		}

		public override void Release()
		{
			iclDetector.PropertyChanged -= iclDetector_PropertyChanged;

			base.Release();
		}


		/// <summary>
		/// Example: typing 7 sets the trackbar to 7; the trackbar's own ValueChanged sees the guard
		/// set and does not write back to the box.
		/// </summary>
		private void pmtGainUpDwn_ValueChanged(object sender, EventArgs e)
		{
			if (!ignorePMTValueChange)
			{
				ignorePMTValueChange = true;
				pmtGainTrack.Value = (int)pmtGainUpDwn.Value;
				ignorePMTValueChange = false;
			}
		}

		private void pmtGainTrack_ValueChanged(object sender, EventArgs e)
		{
			if (!ignorePMTValueChange)
			{
				ignorePMTValueChange = true;
				pmtGainUpDwn.Value = pmtGainTrack.Value;
				ignorePMTValueChange = false;
			}
		}

		/// <summary>
		/// One button both starts and aborts; the previous results are dropped in either case, and
		/// the controls are locked before the detector is contacted.
		/// </summary>
		private void startBtn_Click(object sender, EventArgs e)
		{
			result2d = null;
			result3d = null;
			scanActive = true;
			startBtn.Text = Strings.SpectralScanFLDAbortScan;
			// An abort only sends the request; scanActive returns to false once the handle reports
			// ABORTED or the detector raises ScanFailed.
			if (scanHandle != null)
			{
				iclDetector.AbortScan(scanHandle);
			} 
			else
			{
				ICL_Det_FLD.ScanParameters scanparams = null;
				ScanMode currMode = scanType.SelectedItem as ScanMode;
				// A 3D scan reads both the excitation and emission ranges but no sample count or
				// acquisition mode; the 2D types read the excitation group as the scanned range
				// and wlCounter as the fixed complementary wavelength.
				switch (currMode.ICLType)
				{
					case ICL_Det_FLD.ScanType.SCAN_3D:
						scanparams = new ICL_Det_FLD.ScanParameters3D()
						{
							ScanType = ICL_Det_FLD.ScanType.SCAN_3D,
							EmissionStartWavelengthNm = (int)wlStartEm.Value,
							EmissionStopWavelengthNm = (int)wlStopEm.Value,
							EmissionStepSizeNm = (int)wlStepEm.Value,
							ExcitationStartWavelengthNm = (int)wlStart.Value,
							ExcitationStopWavelengthNm = (int)wlStop.Value,
							ExcitationStepSizeNm = (int)wlStep.Value,
							PhotomultiplierGain = (int)pmtGainUpDwn.Value
						};
						break;
					case ICL_Det_FLD.ScanType.EMISSION:
					case ICL_Det_FLD.ScanType.EXCITATION:
					case ICL_Det_FLD.ScanType.LAMP_CHARACTERISTIC:
						scanparams = new ICL_Det_FLD.ScanParameters2D()
						{
							ScanType = currMode.ICLType,
							ComplementaryStaticWavelengthNm = (int)wlCounter.Value,
							StartWavelengthNm = (int)wlStart.Value,
							StopWavelengthNm = (int)wlStop.Value,
							StepSizeNm = (int)wlStep.Value,
							AcquisitionDelayMode = (acquisitionMode.SelectedItem as AcquisitionMode).ICLType,
							PhotomultiplierGain = (int)pmtGainUpDwn.Value,
							Samples = (int)numberOfSamples.Value,
							FilterData = false
						};
						break;
				} 
				if (scanparams != null)
				{
					// The bar runs from 0 to 1000, but the handler casts the percent before
					// multiplying by 10, so 42.7 % shows as 420 and it advances in whole-percent
					// steps.
					progressBar.Maximum = 1000;
					progressBar.Value = 0;
					progressBar.Visible = true;

					// Starting the scan on a background thread keeps the form responsive while
					// StartScanAsync talks to the detector.
					Thread pt = new Thread(StartScanWorker);
					pt.Name = "Start Scan Worker";
					pt.IsBackground = true;
					pt.Start(scanparams);
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread; scanHandle is assigned here, after startBtn_Click has already
		/// returned.
		/// </summary>
		private void StartScanWorker(object parameters)
		{
			var p = parameters as ICL_Det_FLD.ScanParameters;
			try
			{
				scanHandle = iclDetector.StartScanAsync(p);
				// After subscribing, the handler is called once with null arguments to pick up any
				// progress or state the handle already had; the handler never reads its arguments.
				scanHandle.PropertyChanged += scanHandle_PropertyChanged;
				scanHandle_PropertyChanged(null, null);
			} catch (Exception ex)
			{
				// Errors are reported on the UI thread; the outer catch absorbs failures of Invoke
				// itself, for example when the control is being disposed.
				try
				{
					Invoke(new Action(() =>
					{
						progressBar.Visible = false;
						// Every failure returns the screen to idle. InvalidOperationException
						// shows no message; any other exception is shown to the user.
						if (ex is InvalidOperationException)
						{
							scanActive = false;
						}
						else
						{
							MessageBox.Show("Failed to start scan: " + ex);
							scanActive = false;
						}
					}));
				} catch (Exception)
				{
					// trying to swallow exception if the disposing race condition hits during the final
					// state transition
				}
			}   
		}

		/// <summary>
		/// Only the handle and scan state are reset here; the finished result is read from the
		/// handle in scanHandle_PropertyChanged.
		/// </summary>
		private void iclDetector_ScanComplete(object sender, ICL_Det_FLD.ScanResult result)
		{
			ClearScanHandle();
		}

		private void IclDetectorOnScanFailed(object sender, ICL_Det_FLD.ScanState state, Exception ex)
		{
			ClearScanHandle();

			// A failed scan leaves no result, so export, peak search and save all report that data
			// is needed.
			result2d = null;
			result3d = null;
		}

		private void ClearScanHandle()
		{
			scanHandle = null;
			scanActive = false;
		}


		/// <summary>
		/// Reads the shared scanHandle field rather than the sender, so it relies on that field
		/// still holding the handle that raised the event.
		/// </summary>
		private void scanHandle_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				Invoke(new Action<object, PropertyChangedEventArgs>(scanHandle_PropertyChanged), sender, e);
			} else
			{
				// Example: ProgressPercent 42.7 becomes 42, then 420 out of 1000; Math.Min caps
				// values above 100 % at the bar maximum.
				progressBar.Value = Math.Min((int)scanHandle.ProgressPercent*10, progressBar.Maximum);

				// Partial 3D data is redrawn on each progress event only when updateGraph is
				// checked, which the 3D scan type clears by default.
				if (scanHandle.Result is ICL_Det_FLD.ScanResult3D)
				{
					result3d = scanHandle.Result as ICL_Det_FLD.ScanResult3D;
					if (updateGraph.Checked)
						plot3D(result3d);
				}

				// An aborted scan unlocks the inputs but keeps result3d and the plotted data.
				if (scanHandle.State == ICL_Det_FLD.ScanState.ABORTED)
				{
					// set scan active false, but make sure to be still able to see results
					scanActive = false;

				}
				if (scanHandle.State == ICL_Det_FLD.ScanState.FINISHED)
				{
					scanActive = false;
					progressBar.Visible = false;
					if (scanHandle.Result is ICL_Det_FLD.ScanResult2D)
					{
						result2d = scanHandle.Result as ICL_Det_FLD.ScanResult2D;
						// Each sample's wavelength is start plus index times step; with start 200
						// and step 5, index 3 plots at 215 nm.
						double[] xaxis = new double[result2d.Data.Count];
						for (int i = 0; i < result2d.Data.Count; i++)
						{
							xaxis[i] = i * result2d.ScanParameters.StepSizeNm + result2d.ScanParameters.StartWavelengthNm;
						}

						scanGraph.ShowExportCSVMenuItem = true;
						GraphPane pane = scanGraph.GraphPane;

						// Curves, objects and axes are cleared so no earlier spectrum or peak
						// overlay stays, which is also why peakAnalyzed is reset.
						pane.CurveList.Clear();
						pane.GraphObjList.Clear();
						pane.YAxisList.Clear();
						pane.Y2AxisList.Clear();
						peakAnalyzed = false;
						// One nanometre of margin on both sides keeps the first and last points
						// off the plot border.
						pane.XAxis.Scale.Min = result2d.ScanParameters.StartWavelengthNm - 1;
						pane.XAxis.Scale.Max = result2d.ScanParameters.StopWavelengthNm + 1;
						scanGraph.SingleYAxisMode = false;

						switch (result2d.ScanParameters.ScanType)
						{
							case ICL_Det_FLD.ScanType.EMISSION:
								pane.Title.Text = string.Format(
									Strings.SpectralScanFLDEmissionScanTitle,
									result2d.ScanParameters.ComplementaryStaticWavelengthNm.ToString(),
									result2d.ScanParameters.PhotomultiplierGain.ToString(),
									result2d.ScanParameters.StepSizeNm.ToString());
								pane.XAxis.Title.Text = Strings.SpectralScanFLDEmissionWLWithUnit;
								break;
							case ICL_Det_FLD.ScanType.EXCITATION:
								pane.Title.Text = string.Format(
									Strings.SpectralScanFLDExcitationScanTitle,
									result2d.ScanParameters.ComplementaryStaticWavelengthNm.ToString(),
									result2d.ScanParameters.PhotomultiplierGain.ToString(),
									result2d.ScanParameters.StepSizeNm.ToString());
								pane.XAxis.Title.Text = Strings.SpectralScanFLDExcitationWLWithUnit;
								break;
							case ICL_Det_FLD.ScanType.LAMP_CHARACTERISTIC:
								pane.Title.Text = Strings.SpectralScanFLDLampSpectrum;
								pane.XAxis.Title.Text = Strings.SpectralScanFLDWavelengthXAxisWithUnit;
								break;
						}

						PointPairList ppl = new PointPairList(xaxis, result2d.Data.ToArray());
						LineItem curve = scanGraph.AddCurve(ppl, Strings.SpectralScanSpectrumCurveLabel, Color.Red);
						pane.YAxis.MajorGrid.IsVisible = true;
						pane.YAxis.MinorGrid.IsVisible = false;
						pane.XAxis.MajorGrid.IsVisible = true;
						pane.XAxis.MinorGrid.IsVisible = false;
						// Y range gets a 5 % margin of the data span; minimum 10 and maximum 110
						// give an axis from 5 to 115, while a flat spectrum gives zero span and
						// equal limits.
						double diff = result2d.Data.Max() - result2d.Data.Min();
						pane.YAxis.Scale.Min = result2d.Data.Min() - diff * 0.05;
						pane.YAxis.Scale.Max = result2d.Data.Max() + diff * 0.05;
						scanGraph.AxisChange();
						scanGraph.Refresh();
						// Re-enables the button at once, without waiting for the 1.5 s timer
						// started by the scanActive change above.
						startBtn.Enabled = true;
					} 
				}
			}
		}


		/// <summary>
		/// Shows only the groups the chosen scan type uses and sets the update-graph default: off
		/// for 3D, on for 2D types.
		/// </summary>
		private void scanType_SelectedValueChanged(object sender, EventArgs e)
		{
			if (scanType.SelectedItem != null)
			{
				ScanMode sm = scanType.SelectedItem as ScanMode;

				switch (sm.ICLType)
				{
					case ICL_Det_FLD.ScanType.SCAN_3D:
						// 3D Plot
						excitationSettings.Visible = true;
						emissionSettings.Visible = true;
						wlCounter.Visible = false;
						wlCounterLbl.Visible = false;
						samplesGrpBox.Visible = false;
						updateGraph.Checked = false;
						break;
					case ICL_Det_FLD.ScanType.EMISSION:
					case ICL_Det_FLD.ScanType.EXCITATION:
						//2D Scan
						excitationSettings.Visible = true;
						emissionSettings.Visible = false;
						wlCounter.Visible = true;
						wlCounterLbl.Visible = true;
						// The samples box is shown for 2D and lamp scans only at level 30 or
						// above, matching the ScanParameters2D Samples field it feeds.
						samplesGrpBox.Visible = laProductLevelNumeric >= 30;
						updateGraph.Checked = true;
						break;
					case ICL_Det_FLD.ScanType.LAMP_CHARACTERISTIC:
						excitationSettings.Visible = false;
						emissionSettings.Visible = false;
						samplesGrpBox.Visible = laProductLevelNumeric >= 30;
						updateGraph.Checked = true;
						break;
				}

				// For the lamp and 3D types the counter label name is null, so the label is left
				// empty.
				wlCounterLbl.Text = sm.WavelengthSettingCounterName;
				excitationSettings.Text = sm.EXWavelengthSettingsBoxName;
			}
		}

		private void lampOnRadio_Click(object sender, EventArgs e)
		{
			if(!ignoreLampRadioChange)
				iclDetector.Lamp = LampState.ON;
		}

		private void lampOffRadio_Click(object sender, EventArgs e)
		{
			if(!ignoreLampRadioChange)
				iclDetector.Lamp = LampState.OFF;
		}

		/// <summary>
		/// After any zoom every Y axis takes the first Y axis's range, so all curves are read on
		/// one scale.
		/// </summary>
		private void scanGraph_ZoomEventAgilent(object sender, ZedGraph.ZoomState oldState, ZedGraph.ZoomState newState)
		{
			Scale mask = scanGraph.GraphPane.YAxisList[0].Scale;

			for (int index = 0; index < scanGraph.GraphPane.YAxisList.Count; index++)
			{
				scanGraph.GraphPane.YAxisList[index].Scale.Min = mask.Min;
				scanGraph.GraphPane.YAxisList[index].Scale.Max = mask.Max;
			}
		}

		/// <summary>
		/// Each inner list of result.Data is one emission wavelength (outer index i) and each of
		/// its values one excitation wavelength (inner index j); with emission 200 step 5 and
		/// excitation 250 step 10, i=2, j=1 plots at (210, 260).
		/// </summary>
		private void plot3D(ICL_Det_FLD.ScanResult3D result)
		{
			// Partial results without parameters cannot be mapped to wavelengths, so nothing is
			// drawn.
			if (result.ScanParameters == null)
				return;

			var curve = new D3DataItem(Strings.SpectralScanFLD3DData, 0.001);

			int i = 0;
			foreach (var sp2d in result.Data)
			{
				int j = 0;
				foreach (double dp in sp2d)
				{
					curve.Add3DPoint(i * result.ScanParameters.EmissionStepSizeNm + result.ScanParameters.EmissionStartWavelengthNm, j * result.ScanParameters.ExcitationStepSizeNm + result.ScanParameters.ExcitationStartWavelengthNm, dp);
					j++;
				}
				i++;
			}

			scanGraph.GraphPane.CurveList.Clear();
			
			// The Z range is computed before the curve is added and the axes are rescaled to its
			// X/Y extent.
			curve.SetRangeZ();
			scanGraph.GraphPane.CurveList.Add(curve);
			
			scanGraph.GraphPane.Title.Text = string.Format(Strings.SpectralScanFLDIsoPlotTitle, result.ScanParameters.PhotomultiplierGain.ToString());
			scanGraph.GraphPane.YAxis.Title.Text = Strings.SpectralScanFLDExcitationWLWithUnit;
			scanGraph.GraphPane.XAxis.Title.Text = Strings.SpectralScanFLDEmissionWLWithUnit;

			curve.ScaleAxes(scanGraph);
		}

		private void exportCsvBtn_Click(object sender, EventArgs e)
		{
			// Only a null pair is rejected; when a 3D result exists it is exported instead of any
			// 2D one.
			if (result2d == null && result3d == null)
			{
				Test.ShowMessageBox(Strings.SpectralScanNeedData,
					Windows.Forms.UIMessageDialog.Icons.WarningIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
				return;
			}
			DateTime now = DateTime.Now;
			// Suggested name has the form SpectralScan_<serial>_dd-MM-yyyy_HH-mm-ss.csv using
			// local time.
			string suggFilename = "SpectralScan_" + ModuleUnderTest.ModuleSerial + "_" + now.ToString("dd") + "-" + now.ToString("MM") + "-" + now.ToString("yyyy")
				+ "_" + now.ToString("HH") + "-" + now.ToString("mm") + "-" + now.ToString("ss") + ".csv";

			SaveFileDialog sfd = new SaveFileDialog();
			sfd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
			sfd.Filter = Name + " (*.csv)|*.csv";
			sfd.FileName = suggFilename;

			if (sfd.ShowDialog() == DialogResult.OK)
			{
				exportFile.Open(sfd.FileName);

				if (result3d != null)
				{
					// One row per point with emission, excitation and value; invariant culture
					// keeps the decimal point fixed so commas only separate columns.
					exportFile.Header = "EM " + Strings.SCUnitWavelength + ",EX " + Strings.SCUnitWavelength + "," + Strings.SCUnitFluorescence;
					double cwlem = result3d.ScanParameters.EmissionStartWavelengthNm;
					foreach (var sp2d in result3d.Data)
					{
						double cwlex = result3d.ScanParameters.ExcitationStartWavelengthNm;
						foreach (double dp in sp2d)
						{
							exportFile.Write(
								cwlem.ToString(CultureInfo.InvariantCulture) + "," +
								cwlex.ToString(CultureInfo.InvariantCulture) + "," +
								dp.ToString(CultureInfo.InvariantCulture));
							// The excitation wavelength restarts at its start value for every
							// emission row and advances by the excitation step per value.
							cwlex = cwlex + result3d.ScanParameters.ExcitationStepSizeNm;
						}
						cwlem += result3d.ScanParameters.EmissionStepSizeNm;
					}                
				} else if (result2d != null)
				{
					exportFile.Header = Strings.SCUnitWavelength + "," + Strings.SCUnitFluorescence;
					// 2D rows pair each value with start plus a running sum of the step, matching
					// the x-axis of the plot.
					double cwl = result2d.ScanParameters.StartWavelengthNm;
					foreach (double dp in result2d.Data)
					{
						exportFile.Write(cwl.ToString(CultureInfo.InvariantCulture) + "," + dp.ToString(CultureInfo.InvariantCulture));
						cwl += result2d.ScanParameters.StepSizeNm;
					}
				}
				
				exportFile.Close();
				Test.ShowMessageBox(string.Format(Strings.SCExportInfo, sfd.FileName, ModuleUnderTest.ModuleLabelNameOriginal),
					Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
			}
		}

		private void findPeakBtn_Click(object sender, EventArgs e)
		{
			// Checks run in order: a 3D-only result, no data, step not 1 nm, window outside the
			// spectrum, then an empty or reversed window; each shows a message and returns.
			if (result2d == null && result3d != null)
			{
				Test.ShowMessageBox("Can´t find peaks in 3D Scans yet!", Windows.Forms.UIMessageDialog.Icons.ErrorIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
				return;
			}
			if (result2d == null)
			{
				Test.ShowMessageBox(Strings.SpectralScanNeedData,
					Windows.Forms.UIMessageDialog.Icons.WarningIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
				return;
			}

			// The window is converted to array indices by subtracting the start wavelength, which
			// equals the index only with a 1 nm step.
			if (result2d.ScanParameters.StepSizeNm != 1)
			{
				Test.ShowMessageBox(Strings.SpectralScanPeakDetectOnlyPossibleForOneNmStepsize, Windows.Forms.UIMessageDialog.Icons.WarningIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
				return;
			}

			if ((double)wlStartPeak.Value < result2d.ScanParameters.StartWavelengthNm ||
				(double)wlStopPeak.Value > result2d.ScanParameters.StopWavelengthNm)
			{
				Test.ShowMessageBox(Strings.SpectralScanPeakWindowMustBeInSpectrum, Windows.Forms.UIMessageDialog.Icons.WarningIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
				return;
			}

			if (wlStartPeak.Value >= wlStopPeak.Value)
			{
				Test.ShowMessageBox(Strings.SpectralScanPeakStopMustBeLargerThanStart, Windows.Forms.UIMessageDialog.Icons.WarningIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
				return;
			}
			peakAnalyzed = true;

			peakAnalyzerStartNm = (int) wlStartPeak.Value;
			peakAnalyzerStopNm = (int) wlStopPeak.Value;

			// Example: spectrum from 200 nm and window 340–360 give startidx 140 and numpoints 20,
			// so yvals holds Data[140..159] and xvals 340..359.
			int startidx = (int) wlStartPeak.Value - (int) result2d.ScanParameters.StartWavelengthNm;

			int numpoints = (int) (wlStopPeak.Value - wlStartPeak.Value);
			double[] yvals = result2d.Data.Skip(startidx).Take(numpoints).ToArray();
			double[] xvals = Enumerable.Range((int) wlStartPeak.Value, numpoints).Select(v => (double) v).ToArray();

			// Least-squares quadratic fit; factors come back in ascending order, so the curve is
			// factors[0] + factors[1]·x + factors[2]·x².
			double[] factors = MathNet.Numerics.Fit.Polynomial(xvals, yvals, 2, MathNet.Numerics.LinearRegression.DirectRegressionMethod.QR);

			peakParabolaFunction = (x) => factors[0] + factors[1]*x + factors[2]*x*x;
			// Vertex of the parabola at -b/(2a); for y = -(x-350)², b is 700 and a is -1, giving
			// 350 nm.
			peakXPos = -(factors[1] / (2 * factors[2]));

			GraphPane pane = scanGraph.GraphPane;
			if (detectedPeakCurve != null)
				pane.CurveList.Remove(detectedPeakCurve);

			// The fitted curve is sampled every 0.1 nm: 20 points become 200 samples from 340.0 to
			// 359.9.
			double[] splineDs = Enumerable.Range(0, numpoints * 10).Select(v => (double) wlStartPeak.Value + (v/10.0)).ToArray();
			double[] splineVs = splineDs.Select(x => peakParabolaFunction(x)).ToArray();
			detectedPeakCurve = pane.AddCurve(Strings.SpectralScanPeakCurveLabel, splineDs, splineVs, Color.Blue);
			detectedPeakCurve.Line.Width = 4.0F;
			detectedPeakCurve.Symbol.Type = SymbolType.Default;

			if (detectedPeakLine != null)
				pane.GraphObjList.Remove(detectedPeakLine);
			// X is in wavelength units while Y uses chart fractions 0 to 1, so the marker spans
			// the full plot height at the peak position.
			detectedPeakLine = new LineObj(Color.Black, peakXPos, 0.0, peakXPos, 1.0);
			detectedPeakLine.Location.CoordinateFrame = CoordType.XScaleYChartFraction;
			detectedPeakLine.IsClippedToChartRect = true;
			detectedPeakLine.Line.Style = System.Drawing.Drawing2D.DashStyle.Solid;
			detectedPeakLine.Line.Width = 1.0F;
			pane.GraphObjList.Add(detectedPeakLine);

			if (detectedPeakText != null)
				pane.GraphObjList.Remove(detectedPeakText);
			// The label is placed at chart fraction 0.8 and left-aligned so it sits to the right
			// of the marker line.
			detectedPeakText = new TextObj(peakXPos.ToString("F2") + " nm", peakXPos, 0.8);
			detectedPeakText.FontSpec.FontColor = Color.Black;
			detectedPeakText.Location.CoordinateFrame = CoordType.XScaleYChartFraction;
			detectedPeakText.Location.AlignH = AlignH.Left;
			pane.GraphObjList.Add(detectedPeakText);

			scanGraph.Refresh();
		}

		private void saveResultBtn_Click(object sender, EventArgs e)
		{
			// Only a 2D result can be saved; with no 2D result a message is shown and nothing is
			// written.
			if (result2d == null)
			{
				Test.ShowMessageBox(Strings.SpectralScanNeedData,
					Windows.Forms.UIMessageDialog.Icons.WarningIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
			}
			else
			{
				EnsureThatTestResultBlockExists();
				HasTestResult = true;

				// Signal collections and named values are replaced by empty arrays so the record
				// holds only this save's data, and the test is marked Passed.
				Test.TestResult.SIGNALCOLLECTIONS.SIGNALCOLLECTION = new Xml.SIGNALCOLLECTION[0];
				Test.TestResult.NAMEDVALUES.NAMEDVALUE = new Xml.NAMEDVALUE[0];
				Test.TestResult.SET_TESTSTATUS = Xml.TESTSTATUS.Passed;

				// build result file data
				Xml.SIGNALCOLLECTION sc = null;
				switch (result2d.ScanParameters.ScanType)
				{
					case ICL_Det_FLD.ScanType.EMISSION:
						sc = Test.TestResult.SIGNALCOLLECTIONS.Add(Strings.SpectralScanFLDEmissionSpectrum);
						Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanFLDExcitationWavelength, result2d.ScanParameters.ComplementaryStaticWavelengthNm.ToString(), "nm");
						Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanFLDPMT, result2d.ScanParameters.PhotomultiplierGain.ToString(), "");
						// The sample count entry gets a minimum visibility level of 30, the same
						// threshold used for the samples box and the 3D scan type.
						Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanFLDNumberOfSamples, result2d.ScanParameters.Samples.ToString(), "").SET_MIN_VISIBILITY_LEVEL = 30;
						break;
					case ICL_Det_FLD.ScanType.EXCITATION:
						sc = Test.TestResult.SIGNALCOLLECTIONS.Add(Strings.SpectralScanFLDExcitationSpectrum);
						Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanFLDEmissionWavelength, result2d.ScanParameters.ComplementaryStaticWavelengthNm.ToString(), "nm");
						Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanFLDPMT, result2d.ScanParameters.PhotomultiplierGain.ToString(), "");
						Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanFLDNumberOfSamples, result2d.ScanParameters.Samples.ToString(), "").SET_MIN_VISIBILITY_LEVEL = 30;
						break;
					case ICL_Det_FLD.ScanType.LAMP_CHARACTERISTIC:
						sc = Test.TestResult.SIGNALCOLLECTIONS.Add(Strings.SpectralScanFLDLampSpectrum);
						break;
				}
				// sc is set by each of the three 2D scan types, the only ones a result2d can
				// carry.
				sc.X_LABEL = Strings.SpectralScanFLDWavelengthXAxisWithUnit;

				var signal = sc.AddSignal(Strings.SpectralScanSpectrumCurveLabel, Color.Red);				
				// The signal stores start and step instead of x values, so readers rebuild
				// wavelengths as start + index·step.
				signal.SET_XSTEP(result2d.ScanParameters.StartWavelengthNm, result2d.ScanParameters.StepSizeNm);
				signal.AddDataPointsY(result2d.Data.ToArray());

				Test.TestXML.DESCRIPTION = "";
				Test.TestXML.DESCRIPTION_LOCALIZED = "";

				if (peakAnalyzed)
				{
					var peakparasignal = sc.AddSignal(Strings.SpectralScanPeakCurveLabel, Color.Blue);
					// The parabola is resampled at 0.1 nm over the stored window, the same grid
					// used for the plotted curve.
					peakparasignal.SET_XSTEP(peakAnalyzerStartNm, 0.1);
					double[] splineDs = Enumerable.Range(0, (peakAnalyzerStopNm - peakAnalyzerStartNm) * 10).Select(v => (double)peakAnalyzerStartNm + (((double)v)/10)).ToArray();
					double[] splineVs = splineDs.Select(x => peakParabolaFunction(x)).ToArray();
					peakparasignal.AddDataPointsY(splineVs);
					peakparasignal.AddSignalMarkerX(Strings.SpectralScanSpectrumPeakWL, peakXPos, Color.Black);
					Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanPeakAnalyzerStartWL, peakAnalyzerStartNm.ToString(), "nm");
					Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanPeakAnalyzerStopWL, peakAnalyzerStopNm.ToString(), "nm");
					Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanSpectrumPeakWL, peakXPos.ToString("F2"), "nm");
					// Peak height is the fitted parabola evaluated at its vertex, stored with unit
					// LU.
					Test.TestResult.NAMEDVALUES.Add(Strings.SpectralScanSpectrumPeakHeight, peakParabolaFunction(peakXPos).ToString("F2"), "LU");
				}

				// After the record is written the save button is disabled and resultSaved keeps it
				// off after later scans.
				UpdateLRSFile();
				Test.ShowMessageBox(Strings.SpectralScanSpectrumResultSaved,
					Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);
				saveResultBtn.Enabled = false;
				resultSaved = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components is the container created in InitializeComponent; base disposal releases
			// the child controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and wires their events; wavelength inputs accept
		/// 200–1200 nm, steps 1–20 nm, gain 0–18 (default 12), samples up to 1000 (default 4), and
		/// the peak window defaults to 340–360 nm.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SpectralScanUIFLD));
			scanGraph = new AgilentGraphControl();
			lampStateGrp = new GroupBox();
			flowLayoutPanel1 = new FlowLayoutPanel();
			lampOnRadio = new RadioButton();
			lampOffRadio = new RadioButton();
			lampWarmupRadio = new RadioButton();
			pmtGainTrack = new TrackBar();
			pmtGainUpDwn = new NumericUpDown();
			gainCtrlGroup = new GroupBox();
			wlStart = new NumericUpDown();
			wlStop = new NumericUpDown();
			wlStartLbl = new System.Windows.Forms.Label();
			wlStopLbl = new System.Windows.Forms.Label();
			wlStepLbl = new System.Windows.Forms.Label();
			wlStep = new NumericUpDown();
			flowLayoutPanel2 = new FlowLayoutPanel();
			wlCounter = new NumericUpDown();
			wlCounterLbl = new System.Windows.Forms.Label();
			startBtn = new Button();
			flowLayoutPanel4 = new FlowLayoutPanel();
			flowLayoutPanel5 = new FlowLayoutPanel();
			groupBox1 = new GroupBox();
			scanType = new ComboBox();
			samplesGrpBox = new GroupBox();
			numberOfSamples = new NumericUpDown();
			excitationSettings = new GroupBox();
			emissionSettings = new GroupBox();
			flowLayoutPanel3 = new FlowLayoutPanel();
			wlStartEm = new NumericUpDown();
			label2 = new System.Windows.Forms.Label();
			wlStopEm = new NumericUpDown();
			label3 = new System.Windows.Forms.Label();
			wlStepEm = new NumericUpDown();
			label4 = new System.Windows.Forms.Label();
			panel1 = new Panel();
			groupBox3 = new GroupBox();
			acquisitionMode = new ComboBox();
			peakFinder = new GroupBox();
			findPeakBtn = new Button();
			flowLayoutPanel6 = new FlowLayoutPanel();
			wlStartPeak = new NumericUpDown();
			label5 = new System.Windows.Forms.Label();
			wlStopPeak = new NumericUpDown();
			label6 = new System.Windows.Forms.Label();
			updateGraph = new CheckBox();
			progressBar = new ProgressBar();
			deviceStatus = new DeviceStatus();
			exportCsvBtn = new Button();
			saveResultBtn = new Button();
			lampStateGrp.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			((ISupportInitialize)pmtGainTrack).BeginInit();
			((ISupportInitialize)pmtGainUpDwn).BeginInit();
			gainCtrlGroup.SuspendLayout();
			((ISupportInitialize)wlStart).BeginInit();
			((ISupportInitialize)wlStop).BeginInit();
			((ISupportInitialize)wlStep).BeginInit();
			flowLayoutPanel2.SuspendLayout();
			((ISupportInitialize)wlCounter).BeginInit();
			flowLayoutPanel4.SuspendLayout();
			flowLayoutPanel5.SuspendLayout();
			groupBox1.SuspendLayout();
			samplesGrpBox.SuspendLayout();
			((ISupportInitialize)numberOfSamples).BeginInit();
			excitationSettings.SuspendLayout();
			emissionSettings.SuspendLayout();
			flowLayoutPanel3.SuspendLayout();
			((ISupportInitialize)wlStartEm).BeginInit();
			((ISupportInitialize)wlStopEm).BeginInit();
			((ISupportInitialize)wlStepEm).BeginInit();
			panel1.SuspendLayout();
			groupBox3.SuspendLayout();
			peakFinder.SuspendLayout();
			flowLayoutPanel6.SuspendLayout();
			((ISupportInitialize)wlStartPeak).BeginInit();
			((ISupportInitialize)wlStopPeak).BeginInit();
			SuspendLayout();

			// scanGraph
			resources.ApplyResources(scanGraph, "scanGraph");
			scanGraph.InfoText = "";
			scanGraph.IsZoomOnMouseCenter = true;
			scanGraph.LegendFontSpec = (FontSpec)resources.GetObject("scanGraph.LegendFontSpec");
			scanGraph.LegendFontSpecActiveCurve = (FontSpec)resources.GetObject("scanGraph.LegendFontSpecActiveCurve");
			scanGraph.LineWidth = 1;
			scanGraph.LineWidthActiveCurve = 1;
			scanGraph.MouseClickMarkSelectedDataPoint = false;
			scanGraph.MouseClickSelectsActiveCurve = false;
			scanGraph.Name = "scanGraph";
			scanGraph.ScrollGrace = 0;
			scanGraph.ScrollMaxX = 0;
			scanGraph.ScrollMaxY = 0;
			scanGraph.ScrollMaxY2 = 0;
			scanGraph.ScrollMinX = 0;
			scanGraph.ScrollMinY = 0;
			scanGraph.ScrollMinY2 = 0;
			scanGraph.SingleYAxisMode = true;

			// lampStateGrp
			resources.ApplyResources(lampStateGrp, "lampStateGrp");
			lampStateGrp.Controls.Add(flowLayoutPanel1);
			lampStateGrp.Name = "lampStateGrp";
			lampStateGrp.TabStop = false;

			// flowLayoutPanel1
			resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
			flowLayoutPanel1.Controls.Add(lampOnRadio);
			flowLayoutPanel1.Controls.Add(lampOffRadio);
			flowLayoutPanel1.Controls.Add(lampWarmupRadio);
			flowLayoutPanel1.Name = "flowLayoutPanel1";

			// lampOnRadio
			resources.ApplyResources(lampOnRadio, "lampOnRadio");
			lampOnRadio.Name = "lampOnRadio";
			lampOnRadio.TabStop = true;
			lampOnRadio.UseVisualStyleBackColor = true;
			lampOnRadio.Click += lampOnRadio_Click;

			// lampOffRadio
			resources.ApplyResources(lampOffRadio, "lampOffRadio");
			lampOffRadio.Name = "lampOffRadio";
			lampOffRadio.TabStop = true;
			lampOffRadio.UseVisualStyleBackColor = true;
			lampOffRadio.Click += lampOffRadio_Click;

			// lampWarmupRadio
			resources.ApplyResources(lampWarmupRadio, "lampWarmupRadio");
			lampWarmupRadio.Name = "lampWarmupRadio";
			lampWarmupRadio.TabStop = true;
			lampWarmupRadio.UseVisualStyleBackColor = true;

			// pmtGainTrack
			resources.ApplyResources(pmtGainTrack, "pmtGainTrack");
			pmtGainTrack.Maximum = 18;
			pmtGainTrack.Name = "pmtGainTrack";
			pmtGainTrack.TickFrequency = 2;
			pmtGainTrack.ValueChanged += pmtGainTrack_ValueChanged;

			// pmtGainUpDwn
			resources.ApplyResources(pmtGainUpDwn, "pmtGainUpDwn");
			pmtGainUpDwn.Maximum = 18;
			pmtGainUpDwn.Name = "pmtGainUpDwn";
			pmtGainUpDwn.Value = 12;
			pmtGainUpDwn.ValueChanged += pmtGainUpDwn_ValueChanged;

			// gainCtrlGroup
			gainCtrlGroup.Controls.Add(pmtGainTrack);
			gainCtrlGroup.Controls.Add(pmtGainUpDwn);
			resources.ApplyResources(gainCtrlGroup, "gainCtrlGroup");
			gainCtrlGroup.Name = "gainCtrlGroup";
			gainCtrlGroup.TabStop = false;

			// wlStart
			resources.ApplyResources(wlStart, "wlStart");
			wlStart.Maximum = 1200;
			wlStart.Minimum = 200;
			wlStart.Name = "wlStart";
			wlStart.Value = 200;

			// wlStop
			resources.ApplyResources(wlStop, "wlStop");
			wlStop.Maximum = 1200;
			wlStop.Minimum = 200;
			wlStop.Name = "wlStop";
			wlStop.Value = 650;

			// wlStartLbl
			flowLayoutPanel2.SetFlowBreak(wlStartLbl, true);
			resources.ApplyResources(wlStartLbl, "wlStartLbl");
			wlStartLbl.Name = "wlStartLbl";

			// wlStopLbl
			resources.ApplyResources(wlStopLbl, "wlStopLbl");
			flowLayoutPanel2.SetFlowBreak(wlStopLbl, true);
			wlStopLbl.Name = "wlStopLbl";

			// wlStepLbl
			resources.ApplyResources(wlStepLbl, "wlStepLbl");
			wlStepLbl.Name = "wlStepLbl";

			// wlStep
			resources.ApplyResources(wlStep, "wlStep");
			wlStep.Maximum = 20;
			wlStep.Minimum = 1;
			wlStep.Name = "wlStep";
			wlStep.Value = 1;

			// flowLayoutPanel2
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

			// wlCounter
			resources.ApplyResources(wlCounter, "wlCounter");
			wlCounter.Maximum = 1200;
			wlCounter.Minimum = 200;
			wlCounter.Name = "wlCounter";
			wlCounter.Value = 350;

			// wlCounterLbl
			resources.ApplyResources(wlCounterLbl, "wlCounterLbl");
			flowLayoutPanel2.SetFlowBreak(wlCounterLbl, true);
			wlCounterLbl.Name = "wlCounterLbl";

			// startBtn
			resources.ApplyResources(startBtn, "startBtn");
			startBtn.Name = "startBtn";
			startBtn.UseVisualStyleBackColor = true;
			startBtn.Click += startBtn_Click;

			// flowLayoutPanel4
			resources.ApplyResources(flowLayoutPanel4, "flowLayoutPanel4");
			flowLayoutPanel4.Controls.Add(flowLayoutPanel5);
			flowLayoutPanel4.Controls.Add(excitationSettings);
			flowLayoutPanel4.Controls.Add(emissionSettings);
			flowLayoutPanel4.Controls.Add(panel1);
			flowLayoutPanel4.Controls.Add(groupBox3);
			flowLayoutPanel4.Controls.Add(peakFinder);
			flowLayoutPanel4.Name = "flowLayoutPanel4";

			// flowLayoutPanel5
			resources.ApplyResources(flowLayoutPanel5, "flowLayoutPanel5");
			flowLayoutPanel5.Controls.Add(groupBox1);
			flowLayoutPanel5.Controls.Add(samplesGrpBox);
			flowLayoutPanel5.Name = "flowLayoutPanel5";

			// groupBox1
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(scanType);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;

			// scanType
			scanType.DropDownStyle = ComboBoxStyle.DropDownList;
			scanType.FormattingEnabled = true;
			resources.ApplyResources(scanType, "scanType");
			scanType.Name = "scanType";
			scanType.SelectedValueChanged += scanType_SelectedValueChanged;

			// samplesGrpBox
			resources.ApplyResources(samplesGrpBox, "samplesGrpBox");
			samplesGrpBox.Controls.Add(numberOfSamples);
			samplesGrpBox.Name = "samplesGrpBox";
			samplesGrpBox.TabStop = false;

			// numberOfSamples
			resources.ApplyResources(numberOfSamples, "numberOfSamples");
			numberOfSamples.Maximum = 1000;
			numberOfSamples.Name = "numberOfSamples";
			numberOfSamples.Value = 4;

			// excitationSettings
			resources.ApplyResources(excitationSettings, "excitationSettings");
			excitationSettings.Controls.Add(flowLayoutPanel2);
			excitationSettings.Name = "excitationSettings";
			excitationSettings.TabStop = false;

			// emissionSettings
			resources.ApplyResources(emissionSettings, "emissionSettings");
			emissionSettings.Controls.Add(flowLayoutPanel3);
			emissionSettings.Name = "emissionSettings";
			emissionSettings.TabStop = false;

			// flowLayoutPanel3
			resources.ApplyResources(flowLayoutPanel3, "flowLayoutPanel3");
			flowLayoutPanel3.Controls.Add(wlStartEm);
			flowLayoutPanel3.Controls.Add(label2);
			flowLayoutPanel3.Controls.Add(wlStopEm);
			flowLayoutPanel3.Controls.Add(label3);
			flowLayoutPanel3.Controls.Add(wlStepEm);
			flowLayoutPanel3.Controls.Add(label4);
			flowLayoutPanel3.Name = "flowLayoutPanel3";

			// wlStartEm
			resources.ApplyResources(wlStartEm, "wlStartEm");
			wlStartEm.Maximum = 1200;
			wlStartEm.Minimum = 200;
			wlStartEm.Name = "wlStartEm";
			wlStartEm.Value = 200;

			// label2
			resources.ApplyResources(label2, "label2");
			flowLayoutPanel3.SetFlowBreak(label2, true);
			label2.Name = "label2";

			// wlStopEm
			resources.ApplyResources(wlStopEm, "wlStopEm");
			wlStopEm.Maximum = 1200;
			wlStopEm.Minimum = 200;
			wlStopEm.Name = "wlStopEm";
			wlStopEm.Value = 650;

			// label3
			resources.ApplyResources(label3, "label3");
			flowLayoutPanel3.SetFlowBreak(label3, true);
			label3.Name = "label3";

			// wlStepEm
			resources.ApplyResources(wlStepEm, "wlStepEm");
			wlStepEm.Maximum = 20;
			wlStepEm.Minimum = 1;
			wlStepEm.Name = "wlStepEm";
			wlStepEm.Value = 5;

			// label4
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";

			// panel1
			resources.ApplyResources(panel1, "panel1");
			panel1.Controls.Add(lampStateGrp);
			panel1.Controls.Add(gainCtrlGroup);
			panel1.Name = "panel1";

			// groupBox3
			resources.ApplyResources(groupBox3, "groupBox3");
			groupBox3.Controls.Add(acquisitionMode);
			groupBox3.Name = "groupBox3";
			groupBox3.TabStop = false;

			// acquisitionMode
			acquisitionMode.DropDownStyle = ComboBoxStyle.DropDownList;
			acquisitionMode.FormattingEnabled = true;
			resources.ApplyResources(acquisitionMode, "acquisitionMode");
			acquisitionMode.Name = "acquisitionMode";

			// peakFinder
			resources.ApplyResources(peakFinder, "peakFinder");
			peakFinder.Controls.Add(findPeakBtn);
			peakFinder.Controls.Add(flowLayoutPanel6);
			peakFinder.Name = "peakFinder";
			peakFinder.TabStop = false;

			// findPeakBtn
			resources.ApplyResources(findPeakBtn, "findPeakBtn");
			findPeakBtn.Name = "findPeakBtn";
			findPeakBtn.UseVisualStyleBackColor = true;
			findPeakBtn.Click += findPeakBtn_Click;

			// flowLayoutPanel6
			resources.ApplyResources(flowLayoutPanel6, "flowLayoutPanel6");
			flowLayoutPanel6.Controls.Add(wlStartPeak);
			flowLayoutPanel6.Controls.Add(label5);
			flowLayoutPanel6.Controls.Add(wlStopPeak);
			flowLayoutPanel6.Controls.Add(label6);
			flowLayoutPanel6.Name = "flowLayoutPanel6";

			// wlStartPeak
			resources.ApplyResources(wlStartPeak, "wlStartPeak");
			wlStartPeak.Maximum = 1200;
			wlStartPeak.Minimum = 200;
			wlStartPeak.Name = "wlStartPeak";
			wlStartPeak.Value = 340;

			// label5
			resources.ApplyResources(label5, "label5");
			flowLayoutPanel6.SetFlowBreak(label5, true);
			label5.Name = "label5";

			// wlStopPeak
			resources.ApplyResources(wlStopPeak, "wlStopPeak");
			wlStopPeak.Maximum = 1200;
			wlStopPeak.Minimum = 200;
			wlStopPeak.Name = "wlStopPeak";
			wlStopPeak.Value = 360;

			// label6
			resources.ApplyResources(label6, "label6");
			flowLayoutPanel6.SetFlowBreak(label6, true);
			label6.Name = "label6";

			// updateGraph
			resources.ApplyResources(updateGraph, "updateGraph");
			updateGraph.BackColor = Color.Transparent;
			updateGraph.Checked = true;
			updateGraph.CheckState = CheckState.Checked;
			updateGraph.Name = "updateGraph";
			updateGraph.UseVisualStyleBackColor = false;

			// progressBar
			resources.ApplyResources(progressBar, "progressBar");
			progressBar.Name = "progressBar";

			// deviceStatus
			resources.ApplyResources(deviceStatus, "deviceStatus");
			deviceStatus.BackColor = Color.White;
			deviceStatus.Device = null;
			deviceStatus.Name = "deviceStatus";

			// exportCsvBtn
			resources.ApplyResources(exportCsvBtn, "exportCsvBtn");
			exportCsvBtn.Name = "exportCsvBtn";
			exportCsvBtn.UseVisualStyleBackColor = true;
			exportCsvBtn.Click += exportCsvBtn_Click;

			// saveResultBtn
			resources.ApplyResources(saveResultBtn, "saveResultBtn");
			saveResultBtn.Name = "saveResultBtn";
			saveResultBtn.UseVisualStyleBackColor = true;
			saveResultBtn.Click += saveResultBtn_Click;

			// SpectralScanUIFLD
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(saveResultBtn);
			Controls.Add(startBtn);
			Controls.Add(exportCsvBtn);
			Controls.Add(deviceStatus);
			Controls.Add(progressBar);
			Controls.Add(flowLayoutPanel4);
			Controls.Add(updateGraph);
			Controls.Add(scanGraph);
			Name = "SpectralScanUIFLD";
			lampStateGrp.ResumeLayout(false);
			lampStateGrp.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			((ISupportInitialize)pmtGainTrack).EndInit();
			((ISupportInitialize)pmtGainUpDwn).EndInit();
			gainCtrlGroup.ResumeLayout(false);
			gainCtrlGroup.PerformLayout();
			((ISupportInitialize)wlStart).EndInit();
			((ISupportInitialize)wlStop).EndInit();
			((ISupportInitialize)wlStep).EndInit();
			flowLayoutPanel2.ResumeLayout(false);
			flowLayoutPanel2.PerformLayout();
			((ISupportInitialize)wlCounter).EndInit();
			flowLayoutPanel4.ResumeLayout(false);
			flowLayoutPanel4.PerformLayout();
			flowLayoutPanel5.ResumeLayout(false);
			flowLayoutPanel5.PerformLayout();
			groupBox1.ResumeLayout(false);
			samplesGrpBox.ResumeLayout(false);
			((ISupportInitialize)numberOfSamples).EndInit();
			excitationSettings.ResumeLayout(false);
			excitationSettings.PerformLayout();
			emissionSettings.ResumeLayout(false);
			emissionSettings.PerformLayout();
			flowLayoutPanel3.ResumeLayout(false);
			flowLayoutPanel3.PerformLayout();
			((ISupportInitialize)wlStartEm).EndInit();
			((ISupportInitialize)wlStopEm).EndInit();
			((ISupportInitialize)wlStepEm).EndInit();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			groupBox3.ResumeLayout(false);
			peakFinder.ResumeLayout(false);
			peakFinder.PerformLayout();
			flowLayoutPanel6.ResumeLayout(false);
			flowLayoutPanel6.PerformLayout();
			((ISupportInitialize)wlStartPeak).EndInit();
			((ISupportInitialize)wlStopPeak).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
