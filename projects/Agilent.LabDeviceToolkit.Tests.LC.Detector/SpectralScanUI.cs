/*
 * Runs a detector spectral scan from a WinForms control: it tracks lamp state, an optional blank
 * scan and an optional multi-wavelength mode, sends commands to the module under test, plots the
 * returned points with ZedGraph and exports them to CSV. Initialize resets the fields while UI
 * refreshes are held back, asks the virtual hooks which options exist and what state the
 * instrument is in, then refreshes the UI once. Button clicks send commands. Device events update
 * mDetectorState, lamp state and mode, and a scan-completed event pulls the buffer, replots and
 * makes scanning possible again. Derived classes supply the instrument-specific hooks; the base
 * versions do nothing or return null, false or Unknown. Methods that touch controls re-enter
 * themselves through Invoke when called off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Data;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.LC;
using Agilent.JALTERIX.GUI.ZedGraphWrapper;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    /// <summary>
    /// Base scan panel whose behaviour is driven by mDetectorState: event handlers and button
    /// clicks change that state, and UpdateUI turns it into which buttons, ranges and mode choices
    /// are enabled or visible.
    /// </summary>
    public class SpectralScanUI : LCCustomUIBase
    {
        #region Fields

        /// <summary>
        /// Lets UpdateMultiWLMode marshal itself, with its argument, onto the UI thread.
        /// </summary>
        private delegate void MultiWavelengthModeDelegate(MultiWavelengthMode newMode);

        /// <summary>
        /// Both start as Unknown and keep that value until Initialize queries the instrument.
        /// </summary>
        private LampOnState mLampOnState = LampOnState.Unknown;
        private MultiWavelengthMode mMultiWLMode = MultiWavelengthMode.Unknown;

        /// <summary>
        /// Assigned in Initialize only when the base class accepted a test.
        /// </summary>
        private LCBase mTest;

        private bool mLampOnSupported;
        private bool mBlankScanSupported;
        private bool mMultiWLModeSupported;

        private bool mIsBlankScanAvailable;
        /// <summary>
        /// Set by the blank and sample scan buttons before TakeScan, which skips the range sync for
        /// blank scans.
        /// </summary>
        private bool mIsBlankScan;
        private bool mPeaksFound;

        private decimal mMinWL;
        private decimal mMaxWL;

        /// <summary>
        /// While true, the property setters and UpdateMultiWLMode skip UpdateUI and
        /// rbFLD_CheckedChanged ignores radio changes, so a batch of changes ends in a single
        /// refresh made by the caller.
        /// </summary>
        private bool mDelayUpdate;

        /// <summary>
        /// Read by UpdateUI and by the Is* properties to decide what the user may do next.
        /// </summary>
        private DetectorState mDetectorState;
        /// <summary>
        /// Status text for TextBoxStatus; an empty string hides the box.
        /// </summary>
        private string mstrMessage;

        // wavelength range
        private double mdFirstWL;
        /// <summary>
        /// First, last and step wavelength as last queried or taken from a scan buffer; point i is
        /// plotted and exported at mdFirstWL + i * mdStepWL.
        /// </summary>
        private double mdLastWL;
        private double mdStepWL;
        private double mdFldWL;

        /// <summary>
        /// Set by any change of the range controls and cleared by GetWLRange; SyncWLRange only
        /// sends the range to the instrument while it is set.
        /// </summary>
        private bool mbWLRangeChanged;

        // ZedGraph
        private List<double> mScanData;
        /// <summary>
        /// Created on the first plot and reused afterwards, so repeated scans replace the points of
        /// one curve instead of adding curves.
        /// </summary>
        private LineItem mPlot1;

        // Export
        private List<ScanDataItem> mExportData;
        /// <summary>
        /// Reused for every export; each export opens, writes and closes it again.
        /// </summary>
        private CsvDataHandler mExportFile;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Like the other option setters, this one does nothing when the value is unchanged and
        /// otherwise refreshes the UI unless mDelayUpdate is set.
        /// </summary>
        public bool LampOnSupported
        {
            get { return mLampOnSupported; }
            protected set
            {
                if (mLampOnSupported != value)
                {
                    mLampOnSupported = value;

                    if (!mDelayUpdate)
                    {
                        UpdateUI();
                    }
                }
            }
        }

        public LampOnState LampOnStateValue
        {
            get { return mLampOnState; }
            protected set
            {
                if (mLampOnState != value)
                {
                    mLampOnState = value;

                    if (!mDelayUpdate)
                    {
                        UpdateUI();
                    }
                }
            }
        }

        public bool LampOn
        {
            // Igniting, WarmingUp and Unknown all count as not on.
            get { return mLampOnState == LampOnState.On; }
        }

        public bool BlankScanSupported
        {
            get { return mBlankScanSupported; }
            protected set
            {
                if (mBlankScanSupported != value)
                {
                    mBlankScanSupported = value;

                    if (!mDelayUpdate)
                    {
                        UpdateUI();
                    }
                }
            }
        }

        public bool BlankScanAvailable
        {
            get { return mIsBlankScanAvailable; }
            protected set
            {
                if (mIsBlankScanAvailable != value)
                {
                    mIsBlankScanAvailable = value;

                    if (!mDelayUpdate)
                    {
                        UpdateUI();
                    }
                }
            }
        }

        public bool MultiWLModeSupported
        {
            get { return mMultiWLModeSupported; }
            protected set
            {
                if (mMultiWLModeSupported != value)
                {
                    mMultiWLModeSupported = value;

                    if (!mDelayUpdate)
                    {
                        UpdateUI();
                    }
                }
            }
        }

        public MultiWavelengthMode MultiWLMode
        {
            get { return mMultiWLMode; }
            protected set
            {
                if (mMultiWLMode != value)
                {
                    mMultiWLMode = value;

                    if (!mDelayUpdate)
                    {
                        UpdateUI();
                    }
                }
            }
        }

        public bool IsReadyForScan
        {
            // Only ReadyForScan counts; ReadyForBlankScan does not allow a sample scan.
            get { return mDetectorState == DetectorState.ReadyForScan; }
        }

        public bool IsReadyForBlankScan
        {
            get
            {
                // A blank scan may be repeated once the detector is ready for a sample scan, but
                // only when the detector supports blank scans.
                return mBlankScanSupported &&
                    (mDetectorState == DetectorState.ReadyForScan ||
                        mDetectorState == DetectorState.ReadyForBlankScan);
            }
        }

        public bool IsBusy
        {
            get
            {
                // These are the states in which the mode group is disabled by UpdateUI.
                return
                    mDetectorState == DetectorState.Igniting ||
                    mDetectorState == DetectorState.Adjusting ||
                    mDetectorState == DetectorState.Scanning;
            }
        }

        public bool IsDataAvailable
        {
            // False before Initialize, when mScanData is still null.
            get { return mScanData != null && mScanData.Count > 0; }
        }

        public bool PeaksFound
        {
            get { return mPeaksFound; }
            protected set
            {
                if (mPeaksFound != value)
                {
                    mPeaksFound = value;

                    if (!mDelayUpdate)
                    {
                        UpdateUI();
                    }
                }
            }
        }

        protected DetectorState DetectorStateValue
        {
            get { return mDetectorState; }
            // Unlike the option setters, this one never refreshes the UI itself.
            set
            {
                mDetectorState = value;
            }
        }

        public bool IsBlankScan { get { return mIsBlankScan; } }

        /// <summary>
        /// Both are false for the Off, Switching and Unknown modes.
        /// </summary>
        protected bool IsEmissionScan { get { return mMultiWLMode == MultiWavelengthMode.Emission; } }
        protected bool IsExcitationScan { get { return mMultiWLMode == MultiWavelengthMode.Excitation; } }

        // can be overwritten by derived classes
        protected virtual decimal MinWL
        {
            // Bounds applied to the wavelength controls by UpdateWLRange; unless set, both stay 0
            // and the controls can only hold 0.
            get { return mMinWL; }
            set { mMinWL = value; }
        }
        protected virtual decimal MaxWL
        {
            get { return mMaxWL; }
            set { mMaxWL = value; }
        }

        #endregion Properties

        #region C'tors

        /// <summary>
        /// Builds and localizes the controls only; no instrument state is read until Initialize
        /// runs.
        /// </summary>
        public SpectralScanUI()
        {
            InitializeComponent();
            LocalizeComponent();
        }

        public SpectralScanUI(LCBase test)
            : this()
        {
            Initialize(test);
        }

        #endregion C'tors

        #region Public Methods

        /// <summary>
        /// The order matters: options come before InitializeInternal, which reads
        /// mMultiWLModeSupported; lamp state before the blank scan, whose handler only acts with
        /// the lamp on; limits before GetWLRange, whose control update clamps to them; and the mode
        /// last, because its handler depends on the state left by the lamp handling.
        /// </summary>
        public override void Initialize(LCBase test)
        {
            base.Initialize(test);

            if (this.Test == null)
            {
                // showing the detector only in the edit test win, just make the control look nice
                return;
            }

            mTest = test;

            // Holds back the refreshes that the setters below would otherwise trigger one by one.
            mDelayUpdate = true;

            mDetectorState = DetectorState.Unknown;
            mstrMessage = "";

            // Cleared so that derived QueryWLRange versions which leave a value untouched report 0
            // for it.
            mdFirstWL = mdLastWL = mdStepWL = mdFldWL = 0;
            mbWLRangeChanged = false;

            mScanData = new List<double>();
            mPeaksFound = false;

            mExportData = new List<ScanDataItem>();
            mExportFile = new CsvDataHandler();

            InitializeSupportedOptions();

            InitializeInternal();

            if (LampOnSupported)
                InitializeLampOnState();

            if (BlankScanSupported)
                InitializeBlankScan();

            InititializeWLLimits();

            GetWLRange();

            if (MultiWLModeSupported)
                InitializeMultiWLMode();

            // Overrides the designer default of rbPeaksOnly; the change fires
            // rbExportCheckedChanged, which rebuilds the still empty export list.
            rbAll.Checked = true;

            mDelayUpdate = false;

            // Single refresh after all the state above has been set.
            UpdateUI();
        }

        #endregion Public Methods


        #region Initialization

        private void LocalizeComponent()
        {
        }

        /// <summary>
        /// The base detector only offers the lamp button; derived classes add blank scan or
        /// multi-wavelength support here, before InitializeInternal reads those flags.
        /// </summary>
        protected virtual void InitializeSupportedOptions()
        {
            LampOnSupported = true;
        }

        protected virtual void InitializeInternal()
        {
            // Title shows the module's label name and serial, and is reused as the graph title
            // below.
            lblTitle.Text = string.Format(Strings.SCTitleLabel, ModuleUnderTest.ModuleLabelNameOriginal, ModuleUnderTest.ModuleSerial);

            string strXAxesLabel = Strings.SCDescriptionAbsorbance;

            simpleGraph1.YAutoScaleMode = AgilentGraphControl.YAxisScaleMode.AutoScaleFull;
            simpleGraph1.SetGracePercentage(5);

            GraphPane gp = simpleGraph1.GraphPane;
            gp.XAxis.Title.Text = Strings.SCDescriptionWavelength;

            gp.Title.Text = lblTitle.Text;
            gp.Legend.IsVisible = false;
            gp.Chart.Fill.Color = Color.Silver;
            gp.Chart.Fill.Type = FillType.Solid;

            // The default Y axes are removed; the quantity label is drawn instead as a text object
            // in the chart's upper left corner.
            gp.YAxisList.Clear();

            // Detectors with multi-wavelength support get a different lamp button text and show
            // fluorescence instead of absorbance.
            if (mMultiWLModeSupported)
            {
                btnLamp.Text = Strings.SCFLDLampOn;
                strXAxesLabel = Strings.SCDescriptionFluorescence;

            }

            // X is placed as a fraction of the chart width (1%), Y in Y-scale units, with the text
            // aligned left and bottom.
            TextObj txt = new TextObj(strXAxesLabel, 0.01, -0.01,
                CoordType.XChartFractionYScale, AlignH.Left, AlignV.Bottom);
            txt.FontSpec.Size = gp.XAxis.Scale.FontSpec.Size;
            txt.FontSpec.Fill.IsVisible = false;
            txt.FontSpec.Border.IsVisible = false;

            gp.GraphObjList.Add(txt);
        }

        protected virtual void InitializeLampOnState()
        {
            // The setter stores the state; HandleLampOnState then derives mDetectorState from it.
            LampOnStateValue = CheckLampOnState();
            HandleLampOnState();
        }

        protected virtual void InitializeBlankScan()
        {
            BlankScanAvailable = CheckIfBlankScanAvailable();
            HandleBlankScanAvailable();
        }

        protected virtual void InitializeMultiWLMode()
        {
            MultiWLMode = CheckMultiWLMode();
            HandleMultiWLMode();
        }

        protected virtual void InititializeWLLimits()
        {
        }

        protected virtual LampOnState CheckLampOnState()
        {
            // Reads the current code of the module's "UVLamp" state machine; a missing entry or
            // any code not listed below gives Unknown.
            LCEventData loc = Instrument.LookupStateMachine(ModuleUnderTest, "UVLamp");
            if (loc == null)
                return LampOnState.Unknown;

            switch (loc.CodeNumber)
            {
                case 7400: return LampOnState.Igniting;
                case 7403: return LampOnState.Off;
                case 7404: return LampOnState.On;
                case 7406: return LampOnState.WarmingUp;
                default: return LampOnState.Unknown;
            }
        }

        protected virtual bool CheckIfBlankScanAvailable()
        {
            // With no blank scan available, HandleBlankScanAvailable puts a lit detector into
            // ReadyForBlankScan.
            return false; // default; override for module type which supports it
        }

        protected virtual MultiWavelengthMode CheckMultiWLMode()
        {
            return MultiWavelengthMode.Unknown; // default; override for module type which supports it
        }

        /// <summary>
        /// Maps lamp state to detector state; Unknown is treated like off, and the Igniting branch
        /// keeps the current message because UpdateUI supplies the igniting text.
        /// </summary>
        protected virtual void HandleLampOnState()
        {
            if (LampOn)
            {
                mDetectorState = DetectorState.ReadyForScan;
                mstrMessage = "";
            }
            else if (LampOnStateValue == LampOnState.Igniting || LampOnStateValue == LampOnState.WarmingUp)
            {
                mDetectorState = DetectorState.Igniting;
            }
            else
            {
                mDetectorState = DetectorState.LampOff;
                mstrMessage = "";
            }
        }

        protected virtual void HandleBlankScanAvailable()
        {
            // Only a lit lamp is considered, so a LampOff or Igniting state is left as it is.
            if (LampOn)
            {
                if (BlankScanAvailable)
                {
                    mDetectorState = DetectorState.ReadyForScan;
                }
                else
                {
                    // A blank scan is required first, so the sample scan stays disabled.
                    mDetectorState = DetectorState.ReadyForBlankScan;
                }
            }
        }

        protected virtual void HandleMultiWLMode()
        {
            // States that are already settled are left alone; ReadyForBlankScan is not among them,
            // so an Excitation or Emission mode turns it into ReadyForScan.
            if (mDetectorState != DetectorState.NoScanSupported &&
                mDetectorState != DetectorState.ReadyForScan &&
                mDetectorState != DetectorState.Adjusting)
            {
                // Unknown matches no case and leaves the state unchanged.
                switch (MultiWLMode)
                {
                    case MultiWavelengthMode.Off: mDetectorState = DetectorState.NoScanSupported; break;
                    case MultiWavelengthMode.Excitation:
                    case MultiWavelengthMode.Emission:
                        // The range is re-read because it can differ per mode.
                        GetWLRange(); mDetectorState = DetectorState.ReadyForScan;
                        break;
                    case MultiWavelengthMode.Switching: mDetectorState = DetectorState.Adjusting; break;
                }
            }
        }
        #endregion Initialization

        #region Implementation

        protected virtual void SwitchLampOn()
        {
            // Only an accepted reply moves the state to Igniting; the buttons update on the next
            // UpdateUI, for example from the following lamp event.
            LCReplyData lcr = SendCommand("LAMP 1");
            if (lcr != null && lcr.IsAcceptedCommand)
            {
                DetectorStateValue = DetectorState.Igniting;
            }
        }

        protected virtual void TakeScan()
        {
            // Old data and the old curve are cleared before the trigger so a failed scan never
            // shows stale points.
            mScanData.Clear();
            mExportData.Clear();

            UpdatePlot();

            // Blank scans use the instrument's current range; only sample scans send edited values
            // first.
            if (!mIsBlankScan)
            {
                SyncWLRange();
            }

            // On a null or rejected reply the state is kept and UpdateUI shows whatever message is
            // current.
            LCReplyData lcr = TriggerScan();
            if (lcr != null && lcr.IsAcceptedCommand)
            {
                mDetectorState = DetectorState.Scanning;
                mstrMessage = Strings.SpectralScan_Scanning;
            }

            UpdateUI();
        }

        /// <summary>
        /// Start baseline, sample, or UV-data scan.
        /// </summary>
        protected virtual LCReplyData TriggerScan()
        {
            // The base version starts nothing, so TakeScan leaves the state unchanged.
            return null;
        }

        protected virtual void RetrieveScanBuffer()
        {
        }

        /// <summary>
        /// Writes the field directly, without triggering UpdateUI, so the caller can batch the
        /// follow-up state changes; 7406 maps to Igniting here rather than to WarmingUp as in
        /// CheckLampOnState, which HandleLampOnState treats the same.
        /// </summary>
        protected virtual bool HandledLampEvent(LCEventData e)
        {
            if (e != null)
            {
                switch (e.CodeNumber)
                {
                    case 7400:
                    case 7406:
                        mLampOnState = LampOnState.Igniting;
                        return true;
                    case 7404:
                        mLampOnState = LampOnState.On;
                        return true;
                    case 7403:
                        mLampOnState = LampOnState.Off;
                        return true;
                }
            }
            return false;
        }

        protected virtual bool IsScanCompletedEvent(LCEventData e)
        {
            return false;
        }

        protected virtual bool IsSupportedInstrumentEvent(LCEventData e)
        {
            return false;
        }

        protected virtual bool SupportedEventFound(LCEventData e)
        {
            return false;
        }

        /// <summary>
        /// Marshals the parameterless update methods onto the UI thread.
        /// </summary>
        private delegate void NoParamDelegate();

        protected virtual void SwitchMultiWLMode(MultiWavelengthMode value)
        {
        }

        protected virtual void ExportFile()
        {
            DateTime now = DateTime.Now;
            // Default file name from the module serial and the local time as
            // day-month-year_hour-minute-second.
            string filename = "SpectralScan_" +
                ModuleUnderTest.ModuleSerial
                + "_" + now.ToString("dd") + "-" + now.ToString("MM") + "-" + now.ToString("yyyy") + "_" +
                now.ToString("HH") + "-" + now.ToString("mm") + "-" + now.ToString("ss") + ".csv";

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            dlg.Filter = base.Name + " (*.csv)|*.csv";
            dlg.FileName = filename;
            // Cancelling the dialog writes nothing and shows no message.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                mExportFile.Open(dlg.FileName);
                // The second column header depends on whether this instance is the
                // SpectralScanUIG1321A type.
                if (this is SpectralScanUIG1321A )
                {
                    mExportFile.Header = Strings.SCUnitWavelength + "," + Strings.SCUnitFluorescence;
                }
                else
                { 
                    mExportFile.Header = Strings.SCUnitWavelength + "," + Strings.SCUnitAbsorbance;
                }
                // One line per point, formatted by ScanDataItem with the invariant culture so the
                // decimal point cannot clash with the comma separator.
                foreach (ScanDataItem item in mExportData)
                {
                    mExportFile.Write(item.WL + "," + item.Value);
                }
                mExportFile.Close();

                Test.ShowMessageBox(
                    string.Format(Strings.SCExportInfo, dlg.FileName, ModuleUnderTest.ModuleLabelNameOriginal),
                    UIMessageDialog.Icons.NoticeIcon,
                    UIMessageDialog.Buttons.Ok);
            }
        }

        protected virtual void SyncWLRange()
        {
            // Re-reading after the write makes the controls, the plot and the export use the range
            // the instrument actually holds.
            if (mbWLRangeChanged)
            {
                SetWLRange(npWLfrom.Value, npWLto.Value, npWLstep.Value, npFLDWL.Value);
                GetWLRange();
            }
        }

        protected void GetWLRange()
        {
            // The fields are passed by reference, so a QueryWLRange that sets nothing leaves them
            // unchanged.
            QueryWLRange(
                ref mdFirstWL,
                ref mdLastWL,
                ref mdStepWL,
                ref mdFldWL);

            UpdateWLRange();

            // Cleared after UpdateWLRange because writing the control values fires npValueChanged,
            // which would otherwise mark the range as edited by the user.
            mbWLRangeChanged = false;
        }

        protected virtual void SetWLRange(decimal fromWL, decimal toWL, decimal stepWL, decimal baseWL)
        {
        }

        protected virtual void QueryWLRange(ref double fromWL, ref double toWL, ref double stepWL, ref double baseWL)
        {
        }

        protected virtual void UpdateStatus()
        {
            if (InvokeRequired)
            {
                Invoke(new NoParamDelegate(UpdateStatus));
            }
            else
            {
                // An empty message hides the box.
                TextBoxStatus.Visible = !string.IsNullOrEmpty(mstrMessage);
                TextBoxStatus.Text = mstrMessage;
            }
        }

        protected virtual void UpdateWLRange()
        {
            if (InvokeRequired)
            {
                Invoke(new NoParamDelegate(UpdateWLRange));
            }
            else
            {
                // Each control's Minimum and Maximum are set before its Value, and values are only
                // raised to the minimum; NumericUpDown rejects a Value above Maximum, so
                // QueryWLRange must report values within the limits. Example: a first wavelength
                // of 0 with mMinWL 190 is shown as 190.
                npWLfrom.Minimum = mMinWL;
                npWLfrom.Maximum = mMaxWL;
                npWLfrom.Value = Math.Max((decimal)mdFirstWL, mMinWL);

                npWLto.Minimum = mMinWL;
                npWLto.Maximum = mMaxWL;
                npWLto.Value = Math.Max((decimal)mdLastWL, mMinWL);

                // Step is kept between 1 and 10; a reported step of 0 is shown as 1.
                npWLstep.Minimum = 1;
                npWLstep.Maximum = 10;
                npWLstep.Value = Math.Max((decimal)mdStepWL, 1);

                if (MultiWLModeSupported)
                {
                    // The extra wavelength control is only filled when the detector supports
                    // multiple wavelengths.
                    npFLDWL.Minimum = mMinWL;
                    npFLDWL.Maximum = mMaxWL;
                    npFLDWL.Value = Math.Max((decimal)mdFldWL, mMinWL);
                }
            }
        }

        protected virtual void UpdateMultiWLMode(MultiWavelengthMode newMode)
        {
            // Same transitions as HandleMultiWLMode, but applied whatever the current detector
            // state, and only when the mode actually changes.
            if (this.InvokeRequired)
            {
                MultiWavelengthModeDelegate del = new MultiWavelengthModeDelegate(UpdateMultiWLMode);
                this.Invoke(del, newMode);
            }
            else if (mMultiWLMode != newMode)
            {
                mMultiWLMode = newMode;
                switch (newMode)
                {
                    case MultiWavelengthMode.Off:
                        rbOff.Enabled = true;
                        mDetectorState = DetectorState.NoScanSupported;
                        break;
                    case MultiWavelengthMode.Excitation:
                        rbExitation.Enabled = true;
                        GetWLRange();
                        mDetectorState = DetectorState.ReadyForScan;
                        break;
                    case MultiWavelengthMode.Emission:
                        rbEmission.Enabled = true;
                        GetWLRange();
                        mDetectorState = DetectorState.ReadyForScan;
                        break;
                    case MultiWavelengthMode.Switching:
                        mDetectorState = DetectorState.Adjusting;
                        break;
                }

                if (!mDelayUpdate)
                {
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Builds the curve from mScanData with x = mdFirstWL + i * mdStepWL; for example first
        /// 200, step 2 and three values give points at 200, 202 and 204. Non-empty data also
        /// rebuilds the export list.
        /// </summary>
        protected virtual void UpdatePlot()
        {
            if (InvokeRequired)
            {
                Invoke(new NoParamDelegate(UpdatePlot));
            }
            else
            {
                EnhFilteredPointList data = new EnhFilteredPointList();
                // With no data the curve is given an empty list, which clears it.
                if (mScanData.Count > 0)
                {
                    for (int i = 0; i < mScanData.Count; i++)
                    {
                        data.Add(mdFirstWL + (i * mdStepWL), mScanData[i]);
                    }
                    mExportData.Clear();
                    UpdateData();
                }

                GraphPane gp = simpleGraph1.GraphPane;
                if (mPlot1 == null)
                {
                    mPlot1 = simpleGraph1.AddCurve(data, "SpectralScan", Color.Red);
                }
                else
                {
                    mPlot1.Points = data;
                }

                // One wavelength unit of padding on each side keeps the end points off the axis
                // borders.
                gp.XAxis.Scale.Min = mdFirstWL - 1;
                gp.XAxis.Scale.Max = mdLastWL + 1;

                simpleGraph1.AxisChange();
                simpleGraph1.Refresh();
            }

        }

        protected virtual void UpdateUI()
        {
            if (InvokeRequired)
            {
                Invoke(new NoParamDelegate(UpdateUI));
            }
            else
            {
                // Only these two states set their own message; all others keep the current one,
                // such as a reply error from SendCommand.
                switch (mDetectorState)
                {
                    case DetectorState.Igniting:
                        mstrMessage = Strings.SpectralScan_Igniting;
                        break;
                    case DetectorState.Scanning:
                        mstrMessage = Strings.SpectralScan_Scanning;
                        break;
                }

                TextBoxStatus.Visible = !string.IsNullOrEmpty(mstrMessage);
                TextBoxStatus.Text = mstrMessage;

                btnLamp.Visible = LampOnSupported;
                if (btnLamp.Visible)
                {
                    // The lamp button stays disabled while igniting so the lamp command is not
                    // sent twice.
                    btnLamp.Enabled = !this.LampOn && mDetectorState != DetectorState.Igniting;
                }

                btnBlank.Visible = BlankScanSupported;
                if (btnBlank.Visible)
                {
                    btnBlank.Enabled = this.IsReadyForBlankScan;
                }

                btnScan.Enabled = this.IsReadyForScan;
                // Export needs both a ready detector and at least one scan point.
                btnExport.Enabled = this.IsReadyForScan && this.IsDataAvailable;

                // The range controls are only enabled when ready; npValueChanged relies on this to
                // tell user edits from updates made by the code.
                npWLfrom.Enabled = this.IsReadyForScan;
                npWLto.Enabled = this.IsReadyForScan;
                npWLstep.Enabled = this.IsReadyForScan;

                lblFLDWL.Visible = MultiWLModeSupported;
                npFLDWL.Visible = MultiWLModeSupported;
                if (npFLDWL.Visible)
                {
                    // The extra wavelength can also be edited while the mode is Off.
                    npFLDWL.Enabled = this.IsReadyForScan || mDetectorState == DetectorState.NoScanSupported;
                }
                groupFLDMode.Visible = MultiWLModeSupported;
                if (groupFLDMode.Visible)
                {
                    // Mode changes are only offered with the lamp on and no ignition, adjustment
                    // or scan running.
                    groupFLDMode.Enabled = this.LampOn && !this.IsBusy;
                    switch (MultiWLMode)
                    {
                        case MultiWavelengthMode.Emission:
                            rbEmission.Checked = true;
                            // In Emission mode the label shows the excitation short label, and in
                            // Excitation mode the emission one.
                            lblFLDWL.Text = Strings.SCFLD_ExitationShortLabel;
                            npFLDWL.Visible = true;
                            break;
                        case MultiWavelengthMode.Excitation:
                            rbExitation.Checked = true;
                            lblFLDWL.Text = Strings.SCFLD_EmissionShortLabel;
                            npFLDWL.Visible = true;
                            break;
                        case MultiWavelengthMode.Off:
                            rbOff.Checked = true;
                            lblFLDWL.Text = "";
                            npFLDWL.Visible = false;
                            // Hidden controls are reset to their minimum.
                            npFLDWL.Value = npFLDWL.Minimum;
                            break;
                        case MultiWavelengthMode.Switching:
                            // The controls keep their current values while the instrument is
                            // switching.
                            break;
                        default:
                            rbOff.Checked = true;
                            lblFLDWL.Text = "";
                            npFLDWL.Visible = false;
                            npFLDWL.Value = npFLDWL.Minimum;
                            break;
                    }
                }

                // The export filter follows the export button.
                groupExportFilter.Enabled = btnExport.Enabled;
                if (groupExportFilter.Enabled)
                {
                    rbPeaksOnly.Enabled = PeaksFound;
                    rbNeighbors.Enabled = PeaksFound;
                    // Without found peaks only the unfiltered choice is allowed.
                    if (!PeaksFound)
                    {
                        rbAll.Checked = true;
                    }
                }
            }
        }


        /// <summary>
        /// Appends points using the same x formula as UpdatePlot; callers clear mExportData first,
        /// otherwise points would be added twice.
        /// </summary>
        protected virtual void UpdateData()
        {
            if (InvokeRequired)
            {
                Invoke(new NoParamDelegate(UpdateData));
            }
            else
            {
                if (mScanData.Count > 0)
                {
                    for (int i = 0; i < mScanData.Count; i++)
                    {
                        mExportData.Add(new ScanDataItem(mdFirstWL + (i * mdStepWL), mScanData[i]));
                    }
                }
            }
        }

        /// <summary>
        /// The values in dLoc are offsets from mdFirstWL; returns true when the current wavelength
        /// is strictly closer than dMaxRangeWL to any of them. Example: first 200, offset 10,
        /// current 212 and range 3 give |212 - 210| = 2 &lt; 3, so true.
        /// </summary>
        protected bool IsInPeakNeighborhood(double[] dLoc, double dMaxRangeWL, double dCurrentWL)
        {
            foreach (double dP in dLoc)
            {
                if (Math.Abs(dCurrentWL - (dP + mdFirstWL)) < dMaxRangeWL)
                {
                    return true;
                }
            }

            return false;
        }

        protected void GetScanBuffer(string diagName, bool takeWLData, double factor)
        {
            // Requests the named diagnostic list; the reply is only used when it is accepted,
            // carries diagnostic data and its first item has the requested name.
            LCReplyData lcr = SendCommand("DIAG:LIST \"" + diagName + "\"");
            if (lcr != null && lcr.IsAcceptedCommand && lcr.AdditionalLabDeviceData != null)
            {
                LCDiagData lcd = lcr.AdditionalLabDeviceData as LCDiagData;
                if (lcd != null && lcd.Data.Count > 0 && lcd.Data[0].Item == diagName)
                {
                    AddLogLine(lcd.ToString(), LOG_CATEGORY.LogMessage);
                    // Existing data is only cleared after the reply passed those checks, so a
                    // failed request keeps the previous scan.
                    mScanData.Clear();

                    if (lcd.Data[0].Values != null && lcd.Data[0].Values.Count > 0)
                    {
                        // Takes the range from the buffer itself: last = first + step * (count -
                        // 1), so XStart 200, XSpace 2 and 101 values give 400.
                        if (takeWLData)
                        {
                            mdFirstWL = lcd.Data[0].XStart;
                            mdStepWL = lcd.Data[0].XSpace;
                            mdLastWL = mdFirstWL + mdStepWL * (lcd.Data[0].Values.Count - 1);
                        }
                        for (int i = 0; i < lcd.Data[0].Values.Count; i++)
                        {
                            // Each value is multiplied by factor before it is stored.
                            mScanData.Add(lcd.Data[0].GetValueDoubleParam(i, 0) * factor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each reply sets the status message and a matching log category: no reply is logged as a
        /// warning, a rejected one as an error with the reply text shown, and an accepted one
        /// clears the message.
        /// </summary>
        protected LCReplyData SendCommand(string strCommand)
        {
            LCReplyData lcr = Instrument.SendCommand(ModuleUnderTest, strCommand);
            if (lcr == null)
            {
                mstrMessage = Strings.SCNoReply;
                AddLogLine(mstrMessage, LOG_CATEGORY.LogWarning);
            }
            else if (!lcr.IsAcceptedCommand)
            {
                mstrMessage = lcr.ToString();
                AddLogLine(mstrMessage, LOG_CATEGORY.LogError);
            }
            else
            {
                mstrMessage = "";
                AddLogLine(lcr.ToString(), LOG_CATEGORY.LogMessage);
            }

            UpdateStatus();

            return lcr;
        }

        /// <summary>
        /// Same handling as the single-argument overload, but waits up to timeout for one of the
        /// given event codes.
        /// </summary>
        protected LCReplyData SendCommand(string strCommand, int timeout, params string[] eventCodes)
        {
            LCReplyData lcr = Instrument.SendAndWaitForEvent(ModuleUnderTest, strCommand, timeout, true, eventCodes);
            if (lcr == null)
            {
                mstrMessage = Strings.SCNoReply;
                AddLogLine(mstrMessage, LOG_CATEGORY.LogWarning);
            }
            else if (!lcr.IsAcceptedCommand)
            {
                mstrMessage = lcr.ToString();
                AddLogLine(mstrMessage, LOG_CATEGORY.LogError);
            }
            else
            {
                mstrMessage = "";
                AddLogLine(lcr.ToString(), LOG_CATEGORY.LogMessage);
            }

            UpdateStatus();

            return lcr;
        }

        protected void AddLogLine(string strMsg, LOG_CATEGORY category)
        {
            Test.AddLogLine(strMsg, category);
        }

        #endregion Implementation

        #region Event handling

        private void btnLamp_Click(object sender, EventArgs e)
        {
            SwitchLampOn();
        }

        private void btnBlank_Click(object sender, EventArgs e)
        {
            // The flag is set before TakeScan because TakeScan reads it to decide whether to sync
            // the range.
            mIsBlankScan = true;
            TakeScan();
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            mIsBlankScan = false;
            TakeScan();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            ExportFile();
        }

        private void rbExportCheckedChanged(object sender, EventArgs e)
        {
            // Unchecking a radio button also raises CheckedChanged, so only the newly checked one
            // rebuilds the export list.
            if (sender is RadioButton && ((RadioButton)sender).Checked)
            {
                mExportData.Clear();
                UpdateData();
            }
        }

        private void rbFLD_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored while mDelayUpdate is set, so checking a button during Initialize does not
            // send a mode switch.
            if (sender is RadioButton && ((RadioButton)sender).Checked && !mDelayUpdate)
            {
                // The designer sets Tag to "0", "1" and "2", matching the MultiWavelengthMode
                // values Off, Excitation and Emission.
                int iValue = Convert.ToInt32(((RadioButton)sender).Tag.ToString());
                // When UpdateUI checks the button for the mode the instrument already reports, the
                // values match and no command is sent back.
                if ((int)mMultiWLMode != iValue)
                {
                    SwitchMultiWLMode((MultiWavelengthMode)iValue);
                }
            }
        }

        private void npValueChanged(object sender, EventArgs e)
        {
            // Any control, including the step, marks the range for sending on the next sample
            // scan.
            mbWLRangeChanged = true;

            // range from/to checks
            if (npWLfrom.Enabled) // i.e. not updated by instrument
            {
                // Keeps from no greater than to; lowering to from 300 to 250 while from is 300
                // sets from to 250 as well.
                if (npWLfrom.Value > npWLto.Value)
                {
                    npWLfrom.Value = npWLto.Value;
                }

                if (npWLto.Value < npWLfrom.Value)
                {
                    npWLto.Value = npWLfrom.Value;
                }
            }
        }

        /// <summary>
        /// Checks lamp events first, then scan completion, then events a derived class accepts, and
        /// only then generic codes; each event is handled by one branch only.
        /// </summary>
        protected virtual void SpectralScanUI_DeviceEventModuleUnderTest(object sender, ref LCEventData e)
        {
            AddLogLine(e.ToString(), LOG_CATEGORY.LogMessage);

            if (LampOnSupported && HandledLampEvent(e))
            {
                // The lamp handlers and the mode handler run as one batch with a single refresh at
                // the end.
                mDelayUpdate = true;

                HandleLampOnState();
                // Blank-scan and mode handling only apply once the lamp is on.
                if (LampOn)
                {
                    if (BlankScanSupported)
                        HandleBlankScanAvailable();

                    if (MultiWLModeSupported)
                        HandleMultiWLMode();
                }
                mDelayUpdate = false;

                UpdateUI();
            }

            else if (IsScanCompletedEvent(e))
            {
                // The buffer is read before replotting, and the state is set to ready only after
                // the new points are shown.
                RetrieveScanBuffer();
                UpdatePlot();

                mDetectorState = DetectorState.ReadyForScan;
                UpdateUI();
            }

            else if (IsSupportedInstrumentEvent(e))
            {
                UpdateUI();
            }

            else
            {
                switch (e.CodeNumber)
                {
                    // The code maps 1170 to Scanning and makes 7051 only refresh the UI.
                    case 1170:
                        mDetectorState = DetectorState.Scanning;
                        UpdateUI();
                        break;
                    case 7051:
                        UpdateUI();
                        break;
                    case 7352: // blank scan not available
                        mIsBlankScanAvailable = false;
                        mDetectorState = DetectorState.ReadyForBlankScan;
                        UpdateUI();
                        break;
                    default:
                        // An EE event resets the state to Unknown, which disables scanning, and
                        // shows the event's localized description.
                        if (e.EventType == "EE")
                        {
                            mDetectorState = DetectorState.Unknown;
                            mstrMessage = e.CodeDescriptionLocalized;
                            UpdateUI();
                        }
                        else if (e.EventType == "ES" && e.CodeNumber > 999)
                        {
                            mstrMessage = e.CodeDescriptionLocalized;
                            UpdateUI();
                        }
                        else if (!string.IsNullOrEmpty(mstrMessage))
                        {
                            mstrMessage = "";
                            UpdateUI();
                        }
                        break;
                }
            }
        }

        #endregion Event handling

        #region Designer

        /// <summary>
        /// Designer container disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected TextBox TextBoxStatus;
        protected Label lblTitle;
        protected Button btnExport;
        protected Button btnScan;
        private AgilentGraphControl simpleGraph1;
        private GroupBox groupExportFilter;
        private RadioButton rbAll;
        private RadioButton rbNeighbors;
        private RadioButton rbPeaksOnly;
        protected Button btnLamp;
        protected Button btnBlank;
        private Label label1;
        private Label label2;
        private Label label3;
        private NumericUpDown npWLfrom;
        private NumericUpDown npWLto;
        private NumericUpDown npFLDWL;
        private Label lblFLDWL;
        private GroupBox groupFLDMode;
        private RadioButton rbEmission;
        private RadioButton rbExitation;
        private RadioButton rbOff;
        protected NumericUpDown npWLstep;

        /// <summary>
        /// Disposes the designer components before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: texts and positions come from resources, event handlers are wired here,
        /// rbPeaksOnly and rbOff start checked, and the device event handler is attached last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SpectralScanUI));
            this.TextBoxStatus = new TextBox();
            this.lblTitle = new Label();
            this.btnExport = new Button();
            this.btnScan = new Button();
            this.simpleGraph1 = new AgilentGraphControl();
            this.groupExportFilter = new GroupBox();
            this.rbAll = new RadioButton();
            this.rbNeighbors = new RadioButton();
            this.rbPeaksOnly = new RadioButton();
            this.btnLamp = new Button();
            this.btnBlank = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.npWLfrom = new NumericUpDown();
            this.npWLto = new NumericUpDown();
            this.npWLstep = new NumericUpDown();
            this.npFLDWL = new NumericUpDown();
            this.lblFLDWL = new Label();
            this.groupFLDMode = new GroupBox();
            this.rbEmission = new RadioButton();
            this.rbExitation = new RadioButton();
            this.rbOff = new RadioButton();
            this.groupExportFilter.SuspendLayout();
            ((ISupportInitialize)(this.npWLfrom)).BeginInit();
            ((ISupportInitialize)(this.npWLto)).BeginInit();
            ((ISupportInitialize)(this.npWLstep)).BeginInit();
            ((ISupportInitialize)(this.npFLDWL)).BeginInit();
            this.groupFLDMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // TextBoxStatus
            // 
            resources.ApplyResources(this.TextBoxStatus, "TextBoxStatus");
            this.TextBoxStatus.Name = "TextBoxStatus";
            this.TextBoxStatus.ReadOnly = true;
            this.TextBoxStatus.TabStop = false;
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // btnExport
            // 
            resources.ApplyResources(this.btnExport, "btnExport");
            this.btnExport.Name = "btnExport";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // btnScan
            // 
            resources.ApplyResources(this.btnScan, "btnScan");
            this.btnScan.Name = "btnScan";
            this.btnScan.UseVisualStyleBackColor = true;
            this.btnScan.Click += new EventHandler(this.btnScan_Click);
            // 
            // simpleGraph1
            // 
            resources.ApplyResources(this.simpleGraph1, "simpleGraph1");
            this.simpleGraph1.InfoText = "";
            this.simpleGraph1.Name = "simpleGraph1";
            this.simpleGraph1.ScrollGrace = 0D;
            this.simpleGraph1.ScrollMaxX = 0D;
            this.simpleGraph1.ScrollMaxY = 0D;
            this.simpleGraph1.ScrollMaxY2 = 0D;
            this.simpleGraph1.ScrollMinX = 0D;
            this.simpleGraph1.ScrollMinY = 0D;
            this.simpleGraph1.ScrollMinY2 = 0D;
            // 
            // groupExportFilter
            // 
            resources.ApplyResources(this.groupExportFilter, "groupExportFilter");
            this.groupExportFilter.Controls.Add(this.rbAll);
            this.groupExportFilter.Controls.Add(this.rbNeighbors);
            this.groupExportFilter.Controls.Add(this.rbPeaksOnly);
            this.groupExportFilter.Name = "groupExportFilter";
            this.groupExportFilter.TabStop = false;
            // 
            // rbAll
            // 
            resources.ApplyResources(this.rbAll, "rbAll");
            this.rbAll.Name = "rbAll";
            this.rbAll.UseVisualStyleBackColor = true;
            this.rbAll.CheckedChanged += new EventHandler(this.rbExportCheckedChanged);
            // 
            // rbNeighbors
            // 
            resources.ApplyResources(this.rbNeighbors, "rbNeighbors");
            this.rbNeighbors.Name = "rbNeighbors";
            this.rbNeighbors.UseVisualStyleBackColor = true;
            this.rbNeighbors.CheckedChanged += new EventHandler(this.rbExportCheckedChanged);
            // 
            // rbPeaksOnly
            // 
            resources.ApplyResources(this.rbPeaksOnly, "rbPeaksOnly");
            this.rbPeaksOnly.Checked = true;
            this.rbPeaksOnly.Name = "rbPeaksOnly";
            this.rbPeaksOnly.TabStop = true;
            this.rbPeaksOnly.UseVisualStyleBackColor = true;
            this.rbPeaksOnly.CheckedChanged += new EventHandler(this.rbExportCheckedChanged);
            // 
            // btnLamp
            // 
            resources.ApplyResources(this.btnLamp, "btnLamp");
            this.btnLamp.Name = "btnLamp";
            this.btnLamp.UseVisualStyleBackColor = true;
            this.btnLamp.Click += new EventHandler(this.btnLamp_Click);
            // 
            // btnBlank
            // 
            resources.ApplyResources(this.btnBlank, "btnBlank");
            this.btnBlank.Name = "btnBlank";
            this.btnBlank.UseVisualStyleBackColor = true;
            this.btnBlank.Click += new EventHandler(this.btnBlank_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // npWLfrom
            // 
            resources.ApplyResources(this.npWLfrom, "npWLfrom");
            this.npWLfrom.Name = "npWLfrom";
            this.npWLfrom.ValueChanged += new EventHandler(this.npValueChanged);
            // 
            // npWLto
            // 
            resources.ApplyResources(this.npWLto, "npWLto");
            this.npWLto.Name = "npWLto";
            this.npWLto.ValueChanged += new EventHandler(this.npValueChanged);
            // 
            // npWLstep
            // 
            resources.ApplyResources(this.npWLstep, "npWLstep");
            this.npWLstep.Name = "npWLstep";
            this.npWLstep.ValueChanged += new EventHandler(this.npValueChanged);
            // 
            // npFLDWL
            // 
            resources.ApplyResources(this.npFLDWL, "npFLDWL");
            this.npFLDWL.Name = "npFLDWL";
            // 
            // lblFLDWL
            // 
            resources.ApplyResources(this.lblFLDWL, "lblFLDWL");
            this.lblFLDWL.Name = "lblFLDWL";
            // 
            // groupFLDMode
            // 
            this.groupFLDMode.Controls.Add(this.rbEmission);
            this.groupFLDMode.Controls.Add(this.rbExitation);
            this.groupFLDMode.Controls.Add(this.rbOff);
            resources.ApplyResources(this.groupFLDMode, "groupFLDMode");
            this.groupFLDMode.Name = "groupFLDMode";
            this.groupFLDMode.TabStop = false;
            // 
            // rbEmission
            // 
            resources.ApplyResources(this.rbEmission, "rbEmission");
            this.rbEmission.Name = "rbEmission";
            this.rbEmission.Tag = "2";
            this.rbEmission.UseVisualStyleBackColor = true;
            this.rbEmission.CheckedChanged += new EventHandler(this.rbFLD_CheckedChanged);
            // 
            // rbExitation
            // 
            resources.ApplyResources(this.rbExitation, "rbExitation");
            this.rbExitation.Name = "rbExitation";
            this.rbExitation.Tag = "1";
            this.rbExitation.UseVisualStyleBackColor = true;
            this.rbExitation.CheckedChanged += new EventHandler(this.rbFLD_CheckedChanged);
            // 
            // rbOff
            // 
            resources.ApplyResources(this.rbOff, "rbOff");
            this.rbOff.Checked = true;
            this.rbOff.Name = "rbOff";
            this.rbOff.TabStop = true;
            this.rbOff.Tag = "0";
            this.rbOff.UseVisualStyleBackColor = true;
            this.rbOff.CheckedChanged += new EventHandler(this.rbFLD_CheckedChanged);
            // 
            // SpectralScanUI
            // 
            this.AutoLockIfAnalysisStarts = false;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupFLDMode);
            this.Controls.Add(this.npFLDWL);
            this.Controls.Add(this.lblFLDWL);
            this.Controls.Add(this.npWLstep);
            this.Controls.Add(this.npWLto);
            this.Controls.Add(this.npWLfrom);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnBlank);
            this.Controls.Add(this.btnLamp);
            this.Controls.Add(this.groupExportFilter);
            this.Controls.Add(this.simpleGraph1);
            this.Controls.Add(this.btnScan);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.TextBoxStatus);
            this.Controls.Add(this.lblTitle);
            this.Name = "SpectralScanUI";
            this.DeviceEventModuleUnderTest += new DeviceEventHandler(this.SpectralScanUI_DeviceEventModuleUnderTest);
            this.groupExportFilter.ResumeLayout(false);
            this.groupExportFilter.PerformLayout();
            ((ISupportInitialize)(this.npWLfrom)).EndInit();
            ((ISupportInitialize)(this.npWLto)).EndInit();
            ((ISupportInitialize)(this.npWLstep)).EndInit();
            ((ISupportInitialize)(this.npFLDWL)).EndInit();
            this.groupFLDMode.ResumeLayout(false);
            this.groupFLDMode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer

        /// <summary>
        /// Immutable wavelength and value pair whose properties return the CSV text for export.
        /// </summary>
        protected class ScanDataItem
        {
            private readonly double mdWL;
            private readonly double mdValue;

            public ScanDataItem(double dWL, double dValue)
            {
                mdWL = dWL;
                mdValue = dValue;
            }

            /// <summary>
            /// "F" formats with the invariant culture's default decimals and separator, so the
            /// decimal point never clashes with the comma column separator.
            /// </summary>
            public string WL { get { return mdWL.ToString("F", CultureInfo.InvariantCulture); } }
            /// <summary>
            /// Three decimal places with the invariant culture's decimal point.
            /// </summary>
            public string Value { get { return mdValue.ToString("F3", CultureInfo.InvariantCulture); } }
        }

        /// <summary>
        /// EX and EM are aliases with the same values as Excitation and Emission; 0 to 2 match the
        /// radio button tags, and Switching and Unknown have no button.
        /// </summary>
        public enum MultiWavelengthMode
        {
            Off = 0,
            Excitation = 1,
            EX = 1,
            Emission = 2,
            EM = 2,
            Switching = 3,
            Unknown = 4,
        }

        /// <summary>
        /// Lamp state as derived from lamp event codes; Unknown is used when no code matches.
        /// </summary>
        public enum LampOnState
        {
            Off = 0,
            On = 1,
            Igniting = 2,
            WarmingUp = 3,
            Unknown = 4,
        }

        /// <summary>
        /// Detector workflow state read by UpdateUI and the Is* properties; only ReadyForScan
        /// enables a sample scan.
        /// </summary>
        protected enum DetectorState
        {
            Unknown,
            NoScanSupported,
            LampOff,
            ReadyForBlankScan,
            ReadyForScan,
            Igniting,
            Adjusting,
            Scanning,
        }
    }
}
