namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
    using Agilent.LabDeviceToolkit.UIControls;
    using Agilent.LabDeviceToolkit.Windows.Forms;
    using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
    using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
    using Agilent.LabDeviceToolkit.UIControls2;

    /// <summary>
    /// Configuration user interface for the delay volume calibration.
    /// </summary>
    public partial class DelayVolCalibConfigUI : LCCustomUIBase, ILdtVisualStyleSupport, INotifyPropertyChanged
    {

        #region Constants

        /// <summary>
        /// Type of the manual-injection placeholder added by FillModuleLists; the vial box setup
        /// also matches it with a K prefix.
        /// </summary>
        private const string MANUAL_INJECTOR_TYPE = "G1328";
        /// <summary>
        /// Type of the no-valve placeholder mFakedValve.
        /// </summary>
        private const string FAKED_VALVE_TYPE = "G1356A";
        /// <summary>
        /// Marks the external-control pump entry; IsManualPumpControlSelected compares mPump's type
        /// with it exactly.
        /// </summary>
        private const string EXTERNAL_CONTROLLER_PUMP_TYPE = "G0000";
        /// <summary>
        /// Used as regular-expression alternatives. Both constants list the same types, so
        /// CurrentProductLevel does not change which modules are skipped.
        /// </summary>
        private const string UNSUPPORTED_MODULE_TYPES = "G9330|G9321"; // sampler rack types are not supported (don't support stopTime cmd)
        private const string UNSUPPORTED_MODULE_TYPES_FACTORY_MODE = "G9330|G9321"; // sampler rack type 1290/1260/1200 SL3 FFIR are not supported (don't support stopTime cmd)
        #endregion


        /// <summary>
        /// The instrument control library object for the instrument. Its type is ICL_Instrument.
        /// </summary>
        protected ICL_Instrument mICLInstrument;

        /// <summary>
        /// The instrument control library object for the pump. Its type is ICL_Pump.
        /// </summary>
        protected ICL_Pump mICLPump;

        /// <summary>
        /// Gets or sets whether the injector selection is enabled.
        /// </summary>
        public bool InjectorSectionEnabled
        {
            get
            {
                return InjectorComboBox.Enabled;
            }
            set
            {
                InjectorComboBox.Enabled = value;
            }
        }

        public PumpChannel PumpChannel
        {
            get
            {
                // An empty selection reads as ChannelOne, so callers always get a channel even
                // when the pump has none.
                if (ChannelComboBox.SelectedIndex == -1)
                    return PumpChannel.A1;

                // Items are the PumpChannel values added from the ICL pump, so the cast holds as
                // long as nothing else enters the list.
                return (PumpChannel)ChannelComboBox.SelectedItem;
            }
            set
            {
                // Values the current pump does not offer are ignored and the previous selection
                // stays.
                if (ChannelComboBox.Items.Contains(value))
                    ChannelComboBox.SelectedItem = value;
            }
        }

        /// <summary>
        /// The selected pump of the delay volume calibration experiment.
        /// </summary>
        public LC1100Module SelectedPump
        {
            get
            {
                // the device to run the delay volume calibration is always the pump cluster master
                var clusterMaster = PumpClusterMaster;
                // Each read sends CCFG? to the device through PumpClusterMaster. Without a cluster
                // master, or when it is not among the instrument modules, the combobox pump is
                // returned.
                if ( string.IsNullOrEmpty(clusterMaster) )
                    return mPump;
                // all instrument modules
                foreach (var module in Instrument.Modules)
                {
                    if (module.ModuleUniqueIdentifier.Equals(clusterMaster))
                        return module;
                }
                return mPump;
            }
            set
            {
                SetSelectedPump(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected detector of the delay volume calibration experiment. 
        /// </summary>
        public LC1100Module SelectedDetector
        {
            get
            {
                return mDetector;
            }
            set
            {
                SetSelectedDetector(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected injector of the delay volume calibration experiment. 
        /// </summary>
        public LC1100Module SelectedInjector
        {
            get
            {
                // With no injector a new placeholder of the external-controller type is returned,
                // so callers never receive null.
                if (mInjector == null)
                    return new LC1100Module(EXTERNAL_CONTROLLER_PUMP_TYPE, "00000000");
                return mInjector.Module;
            }
            set
            {
                SetSelectedInjector(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected valve of the delay volume calibration experiment. 
        /// </summary>
        public LC1100Module SelectedValve
        {
            get
            {
                // The no-valve placeholder is reported as null, which
                // SelectedValveUniqueIdentifier turns into an empty identifier.
                if (mValve != mFakedValve)
                    return mValve;

                return null;
            }
            set
            {
                SetSelectedValve(value);
            }
        }

        /// <summary>
        /// Gets or sets the unique identifier of selected valve of delay volume calibration.
        /// </summary>
        /// <remarks>
        /// Valid values are:
        ///      serial-number:module-type    for a resumption of a delay volume calibration using one of the module listed
        ///                                   in property PossibleSelectionValves
        ///      ":"                          for a generic fraction collector
        ///      ""                           for using no valve to determine the delay volume
        /// </remarks>
        public string SelectedValveUniqueIdentifier
        {
            get
            {
                if (SelectedValve == null)
                    return "";

                return SelectedValve.ModuleUniqueIdentifier;
            }
            set
            {
                SetSelectedValve(value);
            }
        }


        /// <summary>
        /// Gets the selected diameter of the needle configuring the fraction collector. 
        /// </summary>
        public double Diameter
        {
            get
            {
                // Relies on combobox item i being mDiameters[i]; 0.0 means no diameter is
                // selected.
                if (DiameterComboBox.SelectedIndex > -1)
                    return mDiameters[DiameterComboBox.SelectedIndex];
                return 0.0;
            }
        }

        /// <summary>
        /// Gets or sets the flow rate to be used while performing the delay volume calibration. 
        /// </summary>
        public double FlowRate
        {
            get
            {
                return PumpFlowTextbox.Number;
            }
            set
            {
				// Clamps to [0.1, max flow of mPump]: with a preparative pump 150 becomes 100 and
				// 0.05 becomes 0.1. NaN fails both comparisons and is stored as is. The clamped
				// value also overwrites mPurgePumpFlow, so PurgePumpFlow must be set after
				// FlowRate to keep a different purge flow.
				if (value > GetMaxPumpFlow(mPump))
					PumpFlowTextbox.Number = GetMaxPumpFlow(mPump);
				else if (value < 0.1)
					PumpFlowTextbox.Number = 0.1;
				else
                    PumpFlowTextbox.Number = value;

                // save flow, if we need to decide, if we need overwrite this later by purge flow
                mPurgePumpFlow = PumpFlowTextbox.Number;
            }
        }

        /// <summary>
        /// Gets or sets the stop time be used while performing the delay volume calibration. 
        /// </summary>
        public double Stoptime
        {
            get
            {
                return PumpStoptimeTextBox.Number;
            }
            set
            {
				// Clamps to [0.1, 99999], since GetMaxPumpStoptime returns 99999 for every pump.
				// NaN passes through unchanged.
				if (value > GetMaxPumpStoptime(mPump))
					PumpStoptimeTextBox.Number = GetMaxPumpStoptime(mPump);
				else if (value < 0.1)
					PumpStoptimeTextBox.Number = 0.1;
				else
                    PumpStoptimeTextBox.Number = value;
            }
        }

        /// <summary>
        /// Gets or sets the injector volume to be used while performing the delay volume calibration. 
        /// </summary>
        public double InjectorVolume
        {
            get
            {
                return InjectorVolumeTextBox.Number;
            }
            set
            {
				// Without an injector only the lower bound 0.1 applies. With one, values above its
				// maximum injection volume are cut to it; NaN also fails the comparison and is
				// replaced by that maximum.
				if (mInjector == null || value <= GetMaxInjectorVolume(mInjector.Module))
				{
					if (value < 0.1)
						InjectorVolumeTextBox.Number = 0.1;
					else
						InjectorVolumeTextBox.Number = value;
				}
				else
					InjectorVolumeTextBox.Number = GetMaxInjectorVolume(mInjector.Module);
            }
        }

        /// <summary>
        /// Gets or sets the injector vial position to use while performing the delay volume calibration. 
        /// </summary>
        public int InjectorVialPosition
        {
            get
            {
                // Returns -1 for no injector, a manual or open-bed sampler, or invalid text. Plain
                // integer text is parsed directly; any other valid notation is resolved by the
                // text box through VialNumber.
                if (mInjector != null && !mInjector.IsManualInjector && DoUseVialPositionTextBox() && InjectorVialPositionTextBox.IsValid)
                {
                    int vialNumber;
                    if (int.TryParse(InjectorVialPositionTextBox.Text.Trim(), out vialNumber))
                        return vialNumber;
                    return InjectorVialPositionTextBox.VialNumber;
                }
                return -1;
            }
            set
            {
                // Ignored for no injector or a manual one. A number the trays reject, or any
                // number when no instrument is attached, falls back to 5 on an open-bed sampler
                // and 1 otherwise.
                if (mInjector != null && !mInjector.IsManualInjector)
                {
                    if (IsValidVialNumber(mInjector.Module, value))
                        InjectorVialPositionTextBox.Text = value.ToString();
                    else
                        InjectorVialPositionTextBox.Text = mInjector.IsOpenBedSampler ? "5" : "1";
                }
            }
        }
        public string InjectorVialPositionText
        {
            get
            {
                if (mInjector == null || mInjector.IsManualInjector)
                    return string.Empty;

                // Open-bed samplers report the location from the bed editor instead of the hidden
                // vial text box; it is empty while that location is invalid.
                if (mInjector.IsOpenBedSampler)
                    return bedLocation.ToUpper();

                if (mInjector.IsOpenBedSampler || (!mInjector.IsOpenBedSampler && InjectorVialPositionTextBox.IsValid))
                    return InjectorVialPositionTextBox.Text.ToUpper();

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the injector working loop to be used while performing the delay volume calibration. 
        /// </summary>
        public int InjectorWorkingLoop
        {
            get
            {
                return WorkingLoopComboBox.SelectedIndex;
            }
            set
            {
                // -1 passes this check and clears the selection; values at or above the item count
                // are ignored.
                if (value < WorkingLoopComboBox.Items.Count)
                {
                    // Because of automatic selection of the working loop upon selection of the pump, the working loop is 
                    // automatically adjusted when setting this property. To avoid this behaviour, detach the event handler 
                    // during setting the selected working loop.
                    WorkingLoopComboBox.SelectedIndexChanged -= WorkingLoopComboBox_SelectedIndexChanged;
                    // With the flag cleared, the next InitializeWorkingLoopControls for a
                    // dual-loop sampler replaces this index with the pump-based default.
                    mWorkingLoopManuallySet = false; // Ensure that workign loop is always initialized properly
                    WorkingLoopComboBox.SelectedIndex = value;
                    WorkingLoopComboBox.SelectedIndexChanged += WorkingLoopComboBox_SelectedIndexChanged;
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag, if the purging is on
        /// </summary>
        /// <value>
        /// True, if purging is set to ON, otherwise False.
        /// </value>
        public bool PurgingOn
        {
            get
            {
                // PurgeOnOff values double as item indices, so the resource items must stay in the
                // order Off, On.
                return PurgeOnOffComboBox.SelectedIndex == (int)PurgeOnOff.On;
            }
            set
            {
                // Switching from Off to On raises PurgeOnOffComboBox_SelectedIndexChanged, which
                // clicks PurgeConfigButton and shows the purge dialog modally while the panel is
                // displayed.
                if (value)
                    PurgeOnOffComboBox.SelectedIndex = (int)PurgeOnOff.On;
                else
                    PurgeOnOffComboBox.SelectedIndex = (int)PurgeOnOff.Off;
            }
        }

        public bool ForceGradientMethod
        {
            get
            {
                return mForceGradientMethod;
            }
            set
            {
                // Gradient mode hides the channel list and shows the explanation button and label.
                // Switching it off shows the list again, but SetCompositionButton stays hidden
                // until ConfigureChannelSelectionBox runs.
                mForceGradientMethod = value;
                gradientMethodChannelButton.Visible = value;
                label14.Visible = value;
                ChannelComboBox.Visible = !value;

                if (value && SetCompositionButton.Visible)
                {
                    SetCompositionButton.Visible = false;
                }
            }
        }

        /// <summary>
        /// Gets the pump cluster master if any, else NULL.
        /// </summary>
        /// <value>
        /// The unique name of the module of the pump cluster master.
        /// </value>
        public string PumpClusterMaster
        {
            get
            {
                // pump cluster is only possible for 1361A/B pump
                if (mPump != null && mPump.ModuleType.Contains("1361"))
                {
                    // A device round trip on every read; SelectedPump, ReadPumpClusterComposition
                    // and ConfigureChannelSelectionBox each trigger it. The type check matches
                    // 1361 with any prefix.
                    var reply = Instrument.SendCommand(mPump, "CCFG?");
                    if (!reply.IsAcceptedCommand)
                        return string.Empty;

                    // Fewer than two ';'-separated entries means no cluster; otherwise the first
                    // entry is the master, so "A;B" gives "A".
                    var pumps = reply.Reply.Split(';');
                    if (pumps == null || pumps.Length < 2)
                        return string.Empty;

                    return pumps[0];
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the pump cluster composition, if the pump is a preparative cluster pump, else string.Empty.
        /// </summary>
        public string PumpClusterComposition
        {
            get
            {
                return mPumpClusterComposition;
            }
        }

        /// <summary>
        /// Gets or sets the flow rate to be used while purging during the delay volume calibration. 
        /// </summary>
        public double PurgePumpFlow
        {
            get
            {
                return mPurgePumpFlow;
            }
            set
            {
                mPurgePumpFlow = value;
            }
        }

        /// <summary>
        /// Gets or sets the time in [minutes] to be used while purging during the delay volume calibration. 
        /// </summary>
        public int PurgeTimeInMinutes
        {
            get
            {
                return mPurgeTimeInMinutes;
            }
            set
            {
                mPurgeTimeInMinutes = value;
            }
        }

        /// <summary>
        /// Gets the flag, if the detector method settings are supposed to be kept on run of delay volume calibration
        /// </summary>
        /// <value>
        /// True, if settings of detector method are kept, otherwise False.
        /// </value>
        public bool KeepDetectorMethodSettings
        {
            get
            {
                return KeepDetectorMethodCheckBox.Checked;
            }
        }

        /// <summary>
        /// Gets if the configuration is valid
        /// </summary>
        public bool IsValid
        {
            get
            {
                return mIsValid;
            }
        }

        /// <summary>
        /// Gets or sets the current product level value in order to get all supported/unsupported modules for this product level.
        /// </summary>
        public int CurrentProductLevel
        {
            get
            {
                return mCurrentProductLevel;
            }
            set
            {
                mCurrentProductLevel = value;
                // Level 40 and above picks the factory-mode pattern. The new pattern affects only
                // later FillModuleLists calls, not lists already filled.
                if (mCurrentProductLevel >= 40)
                {
                    mUnsupportedModules = new Regex(UNSUPPORTED_MODULE_TYPES_FACTORY_MODE);
                }
                else
                {
                    mUnsupportedModules = new Regex(UNSUPPORTED_MODULE_TYPES);
                }               
            }
        }

        /// <summary>
        /// The external OK-button, to be enabled or disabled depending on the configuration validity.
        /// </summary>
        public Button OkButton
        {
            get
            {
                return mOkButton;
            }
            set
            {
                // Syncs the button with the current state at once; CheckConfiguration keeps it in
                // sync afterwards.
                mOkButton = value;
                if (mOkButton != null)
                    mOkButton.Enabled = IsValid;
            }
        }

        /// <summary>
        /// Gets a list of fraction collector specifications that could be handled by the selected configuration.
        /// A clustered fraction collector is a FC with more than one fraction collector connected to the same collector.
        /// </summary>
        /// <value>
        /// A list of serial-number:module-name specifications that could be used to specifiy the associated FC
        /// by UniqueIdentifier.
        /// </value>
        public List<string> ClusteredFractionCollectors
        {
            get
            {
                return mClusteredFractionCollectors;
            }
        }


        /// <summary>
        /// An event to be fired upon having validated a numeric textbox
        /// </summary>
        public event EventHandler<NumericTextBox.ValidationEventArgs> ValidationDone;

        /// <summary>
        /// An event to be fired upon a change of the selected injector
        /// </summary>
        public event EventHandler SelectedInjectorChanged;

        private SamplerDevice mInjector = null;
        private Agilent.LabDeviceToolkit.IO.LC1100Module mDetector = null;
        private Agilent.LabDeviceToolkit.IO.LC1100Module mPump = null;
        private Agilent.LabDeviceToolkit.IO.LC1100Module mAfraco = null;
        private Agilent.LabDeviceToolkit.IO.LC1100Module mValve = null;
        /// <summary>
        /// The single no-valve entry: SetSelectedValve maps null to it and SelectedValve maps it
        /// back to null.
        /// </summary>
        private Agilent.LabDeviceToolkit.IO.LC1100Module mFakedValve = new Agilent.LabDeviceToolkit.IO.LC1100Module(FAKED_VALVE_TYPE, "ZZ00000000");
        private List<LC1100Module> mModules = null;
        private List<double> mDiameters = null;
        /// <summary>
        /// Keys are combobox item indices at the time of adding, so each dictionary must stay
        /// aligned with its combobox's Items.
        /// </summary>
        private Dictionary<int, Agilent.LabDeviceToolkit.IO.LC1100Module> mPumps = new Dictionary<int, Agilent.LabDeviceToolkit.IO.LC1100Module>();
        private Dictionary<int, Agilent.LabDeviceToolkit.IO.LC1100Module> mDetectors = new Dictionary<int, Agilent.LabDeviceToolkit.IO.LC1100Module>();
        private Dictionary<int, Agilent.LabDeviceToolkit.IO.LC1100Module> mInjectors = new Dictionary<int, Agilent.LabDeviceToolkit.IO.LC1100Module>();
        private Dictionary<int, Agilent.LabDeviceToolkit.IO.LC1100Module> mValves = new Dictionary<int, Agilent.LabDeviceToolkit.IO.LC1100Module>();
        /// <summary>
        /// Set by the user change handlers; SetDiameterAndNeedleTypeDefault then keeps those
        /// selections in its missing-collector and 1364 default branches.
        /// </summary>
        private bool mDiameterManuallySet = false;
        private bool mNeedleTypeManuallySet = false;
        private bool mWorkingLoopManuallySet = false;
        private bool mForceGradientMethod = false;
        private bool mIsValid = false;
        private Button mOkButton = null;
        private double mPurgePumpFlow = 0.0;
        private int mPurgeTimeInMinutes = 5;
        private DelayVolCalibConfigMessageBox mPurgeConfigDialog = null;
        private string mPumpClusterComposition = string.Empty;
        private Regex mUnsupportedModules = new Regex(UNSUPPORTED_MODULE_TYPES); // init modules type for product level 40 until the actual one for the curren product is detected
        DelayVolCalibConfigPumpClusterDlg pumpClusterDialog = null;
        private List<string> mClusteredFractionCollectors = new List<string>();

        private int mCurrentProductLevel = 0;
        private string bedLocation = string.Empty;
        private HathiLocationEditBox bedLocationEditBox = null;
        private Label bedLocationLabel = null;
        private HathiSamplerModeControlUI samplerModeControl = null;

        #region ILdtVisualStyleSupport members

        /// <summary>
        /// Applies the current visual style on the control.
        /// </summary>
        /// <param name="visualStyle">The visual style used to paint the control.</param>
        void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            if (visualStyle != null)
            {
                // The style is applied first and the hint colours afterwards, so the hint keeps
                // the info colours whatever the style sets.
                visualStyle.ApplyVisualStyle(this);

                // set specific colors for some controls
                HintLabel.BackColor = Color.FromKnownColor(KnownColor.Info);
                HintLabel.ForeColor = Color.FromKnownColor(KnownColor.InfoText);
            }
        }

        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // Copied so the null check and the call use the same delegate even if a subscriber
            // detaches in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayVolCalibConfigUI"/> class.
        /// </summary>
        public DelayVolCalibConfigUI()
        {
            InitializeComponent();
            this.SetCorrectAutoScaleMode();

            // Moving from no selection to Off raises the purge handler; it disables
            // PurgeConfigButton first, so the click it performs has no effect and no dialog opens
            // here.
            PurgeOnOffComboBox.SelectedIndex = (int)PurgeOnOff.Off;

            // Replaces the culture set in the designer, so numbers are parsed and shown with the
            // user's decimal separator.
            PumpFlowTextbox.Culture = CultureInfo.CurrentCulture;
            PumpStoptimeTextBox.Culture = CultureInfo.CurrentCulture;
            InjectorVolumeTextBox.Culture = CultureInfo.CurrentCulture;

            // ValidationDone is forwarded to subscribers and then revalidates the whole panel.
            PumpFlowTextbox.ValidationDone += NumericTextbox_ValidationDone;
            PumpStoptimeTextBox.ValidationDone += NumericTextbox_ValidationDone;
            InjectorVolumeTextBox.ValidationDone += NumericTextbox_ValidationDone;

            InjectorVialPositionTextBox.NotValidMessage = Strings.StatusInvalidLocation;
            InjectorVialPositionTextBox.IsValidChanged += InjectorVialPositionTextBox_IsValidChanged;

            // Overlays InjectorVialPositionTextBox at the same location, three times as wide; only
            // one of the two is visible, depending on whether the sampler is open-bed.
            bedLocationEditBox = new HathiLocationEditBox
            {
                Visible = false,
                Parent = InjectorVialPositionTextBox.Parent,
                Size = new Size(InjectorVialPositionTextBox.Width * 3  , InjectorVialPositionTextBox.Height),
                Location = InjectorVialPositionTextBox.Location,
                IsReferenceVialsAllowed = false
            };
            // An invalid location clears bedLocation, so InjectorVialPositionText yields empty and
            // GetIsValid fails while the editor is visible.
            bedLocationEditBox.SelectionChanged += (sender, args) =>
                                                   {
                                                       if (bedLocationEditBox.IsValidLocation)
                                                           bedLocation = bedLocationEditBox.TextBox.Text;
                                                       else
                                                           bedLocation = string.Empty;
                                                       CheckConfiguration();
                                                   };
            bedLocationLabel = new Label
                               {
                                   Visible = false,
                                   Parent = label11.Parent,
                                   AutoSize = false,
                                   Size = label11.Size,
                                   Location = label11.Location,
                                   TextAlign = ContentAlignment.MiddleRight,
                                   Text = Strings.TitleContainerLocation
                               };
            // Placed at fixed pixel coordinates rather than through the designer resources, so it
            // is not laid out with the other controls.
            samplerModeButton = new Button
                                {
                                    Visible = false,
                                    Parent = bedLocationEditBox.Parent,
                                    Location = new Point(319, 46),
                                    Size = new Size(163, 25),
                                    Text = Strings.OperationModeButtonText
                                };
            samplerModeButton.Click += (sender, args) =>
                                       {
                                           if (mInjector == null)
                                               return;

                                           // The mode control is created once and reused; its
                                           // Device is set on first display only and kept for
                                           // later dialogs.
                                           if (samplerModeControl == null)
                                               samplerModeControl = new HathiSamplerModeControlUI();

                                           var uiForm = new ConfigUIForm
                                                        {
                                                            ShowCancelButton = false,
                                                            BackColor = BackColor,
                                                            FormBorderStyle = FormBorderStyle.FixedDialog
                                                        };
                                           uiForm.VisibleChanged += (formSender, formArgs) =>
                                                                    {
                                                                        if (samplerModeControl.Device == null)
                                                                            samplerModeControl.Device = (Instrument == null || mInjector.Module == null) ? null : new HathiDevice(Instrument.DeviceDriver, mInjector.Module);
                                                                    };
                                           uiForm.okButton.Left -= 2;
                                           uiForm.SetContent(samplerModeControl);
                                           uiForm.ShowDialog(this);
                                           samplerModeControl.Parent = null;
                                           uiForm.Dispose();
                                           // The user may have changed the sampler mode, so the
                                           // pump is reselected from it; that queries the device
                                           // under a wait cursor.
                                           using (var waitCursor = new WaitCursor())
                                               DoSelectPumpBySamplerMode();
                                       };


            KeepDetectorMethodCheckBox.CheckedChanged += (sender, args) =>
                                                         {
                                                             if (KeepDetectorMethodCheckBox.Checked)
                                                             {
                                                                 // Cancelling unchecks the box; that raises this
                                                                 // handler with Checked false, so no second prompt
                                                                 // appears.
                                                                 if (MessageBox.Show(this,
                                                                                     Strings.DVCWarningUseMethodSettingsFromDevice,
                                                                                     Application.ProductName,
                                                                                     MessageBoxButtons.OKCancel,
                                                                                     MessageBoxIcon.Warning) == DialogResult.Cancel)
                                                                 {
                                                                     KeepDetectorMethodCheckBox.Checked = false;
                                                                 }
                                                             };
                                                         };
                                                         // Clicking label18 toggles the box and so goes
                                                         // through the same warning.
                                                         label18.Click += (sender, args) =>
                                                                          {
                                                                              KeepDetectorMethodCheckBox.Checked = !KeepDetectorMethodCheckBox.Checked;
                                                                          };
            gradientMethodChannelButton.Click += (sender, args) =>
                                                 {
                                                     MessageBox.Show(this,
                                                                     Strings.DVCGradientMethodChannelSelectionHint,
                                                                     Application.ProductName,
                                                                     MessageBoxButtons.OK,
                                                                     MessageBoxIcon.Information);
                                                 };
        }
        
        /// <summary>
        /// Selects the pump to use within the delay volume calibration.
        /// </summary>
        /// <param name="pump">The pump to use.</param>
        public void SetSelectedPump(LC1100Module pump)
        {
            // Setting PumpComboBox.SelectedIndex below raises PumpComboBox_SelectedIndexChanged,
            // which calls back into this method with the same pump. The nested call assigns the
            // same index, which raises no further event, so the recursion stops after one level.
            mPump = null;
            mICLPump = null;

            if (mPumps.ContainsValue(pump))
            {
                var i = -1;
                foreach (var tmpPump in mPumps.Values)
                {
                    ++i;
                    if (pump == tmpPump)
                    {
                        mPump = pump;
                        PumpComboBox.SelectedIndex = i;
                        break;
                    }
                }

                // Looked up only for listed pumps. Requires mICLInstrument, created in
                // UIInitialized.
                mICLPump = mICLInstrument.GetModule<ICL_Pump>(pump.ModuleUniqueIdentifier);
            }
            else
            {
                // For an unlisted pump, including null, the combobox is cleared and mPump stays
                // null.
                PumpComboBox.SelectedIndex = -1;
            }

            // Must follow the assignment of mPump, because PumpClusterMaster reads it.
            ReadPumpClusterComposition();

            // update dependend stuff
            ConfigureChannelSelectionBox(mICLPump);
            // The flow limit depends on the pump type; a null pump disables the box.
            ConfigurePumpFlowTextbox(mPump);
            ConfigurePumpStoptimeTextbox(mPump);

            CheckPumpState();
            CheckConfiguration();
        }

        /// <summary>
        /// Selects the detector to use within the delay volume calibration.
        /// </summary>
        /// <param name="detector">The detector to use.</param>
        public void SetSelectedDetector(LC1100Module detector)
        {
            mDetector = null;

            if (mDetectors.ContainsValue(detector))
            {
                var i = -1;
                foreach (var tmpDetector in mDetectors.Values)
                {
                    ++i;
                    if (detector == tmpDetector)
                    {
                        mDetector = detector;
                        DetectorComboBox.SelectedIndex = i;
                        break;
                    }
                }
            }

            // update dependend stuff

            CheckConfiguration();
        }

        /// <summary>
        /// Selects the injector to use within the delay volume calibration.
        /// </summary>
        /// <param name="injector">The injector to use.</param>
        public void SetSelectedInjector(LC1100Module injector)
        {
            if (mInjector != null)
            {
                try
                {
                    // Disposal errors of the previous sampler device are swallowed so the new
                    // selection still proceeds.
                    mInjector.Dispose();
                }
                catch
                {
                }
            }

            // Limits of the previous injector are dropped first; an injector not in the list gets
            // none.
            InjectorVolumeTextBox.NumberRanges.Clear();

            mInjector = null;

            if (mInjectors.ContainsValue(injector))
            {
                var i = -1;
                foreach (var tmpInjector in mInjectors.Values)
                {
                    ++i;
                    if (injector == tmpInjector)
                    {
                        mInjector = new SamplerDevice((IxteVexDevDrv)null, injector);
                        InjectorComboBox.SelectedIndex = i;
                        break;
                    }
                }
            }

            if (mInjector != null)
            {
                ConfigureInjectorVolumeTextbox(mInjector.Module);
                // open bed sampler has a fixed vial position
                if (!mInjector.IsOpenBedSampler)
                    ConfigureInjectorVialPositionTextbox(mInjector.Module);
            }

            // Also called with null, which hides the working-loop controls.
            InitializeWorkingLoopControls(mInjector);

            CheckPumpState();
            CheckConfiguration();
        }

        /// <summary>
        /// Selects the valve to use within the delay volume calibration.
        /// </summary>
        /// <param name="valve">The valve to use.</param>
        public void SetSelectedValve(LC1100Module valve)
        {
            // null stands for the no-valve entry, the placeholder appended last to the list.
            if (valve == null)
                valve = mFakedValve;

            mValve = null;

            if (mValves.ContainsValue(valve))
            {
                var i = -1;
                foreach (var tmpValve in mValves.Values)
                {
                    ++i;
                    if (valve == tmpValve)
                    {
                        mValve = valve;
                        ValveComboBox.SelectedIndex = i;
                        break;
                    }
                }
            }
            else
            {
                ValveComboBox.SelectedIndex = -1;
            }

            // update dependend stuff

            CheckConfiguration();
        }

        /// <summary>
        /// Selects the valve to use within the delay volume calibration.
        /// </summary>
        /// <param name="moduleUniqueIdentifier">The unique identifier of the valve (serial-number:module-type) to use.</param>
        public void SetSelectedValve(string moduleUniqueIdentifier)
        {
            // An identifier FindModule cannot resolve selects the no-valve entry.
            SetSelectedValve(FindModule(moduleUniqueIdentifier));
        }

        /// <summary>
        /// Fills the controls showing the lists of valid modules.
        /// </summary>
        /// <param name="modules">The modules of the instrument to choose from.</param>
        private void FillModuleLists(List<LC1100Module> modules)
        {
            // detector and pump and sampler
            InjectorComboBox.Items.Clear();
            DetectorComboBox.Items.Clear();
            PumpComboBox.Items.Clear();
            ValveComboBox.Items.Clear();

            // With no modules every list stays empty and the panel is revalidated.
            if (modules == null)
            {
                // update dependend stuff
                CheckConfiguration();
                return;
            }

            // Remark: Pumps have to be filled first in order to have the injector and pump configured properly
            //         after the UI is initialized the first time.
            LC1100Module injectorModule;
            // Modules matching mUnsupportedModules in their type or integral type are left out of
            // every list. IsMatch searches anywhere in the string, so any type containing one of
            // the alternatives is excluded.
            foreach (var module in modules)
            {
                // skip sampler rack 1200/1290
                if (mUnsupportedModules.IsMatch(module.ModuleType) ||
                    mUnsupportedModules.IsMatch(module.ModuleTypeIntegral)) // rack 1200/1290 connect to old modules
                    continue;

                if ("Detector" == module.ModuleClassName)
                {
                    // Make detector 1100/1200 if there is in fact a detector board present.
                    mDetectors.Add(DetectorComboBox.Items.Count, module);
                    DetectorComboBox.Items.Add(string.Format(CultureInfo.CurrentUICulture, Strings.DeviceNameWithSerialNumber, module.ModuleType, module.ModuleSerial));

                    // The first detector, pump and sampler found become the defaults only when no
                    // earlier selection exists.
                    if (mDetector == null)
                    {
                        mDetector = module;
                        DetectorComboBox.SelectedIndex = DetectorComboBox.Items.Count - 1;
                    }
                }
                // special case 1260 MWD(G1390)
                if (module.ModuleType.Contains("G1390") || module.ModuleType.Contains("K1390"))
                {
                    // Types containing G1390 or K1390 are listed as detectors by type, independent
                    // of the class check above.
                    mDetectors.Add(DetectorComboBox.Items.Count, module);
                    DetectorComboBox.Items.Add(string.Format(CultureInfo.CurrentUICulture, Strings.DeviceNameWithSerialNumber, module.ModuleType, module.ModuleSerial));

                    if (mDetector == null)
                    {
                        mDetector = module;
                        DetectorComboBox.SelectedIndex = DetectorComboBox.Items.Count - 1;
                    }
                }

                if ("Pump" == module.ModuleClassName)
                {
                    mPumps.Add(PumpComboBox.Items.Count, module);
                    PumpComboBox.Items.Add(string.Format(CultureInfo.CurrentUICulture, Strings.DeviceNameWithSerialNumber, module.ModuleType, module.ModuleSerial));

                    if (mPump == null)
                    {
                        mPump = module;
                        PumpComboBox.SelectedIndex = PumpComboBox.Items.Count - 1;

                        // The first pump is configured here directly because SetSelectedPump is
                        // not called for it during this fill.
                        ConfigurePumpFlowTextbox(mPump);
                        ConfigurePumpStoptimeTextbox(mPump);

                        mICLPump = mICLInstrument.GetModule<ICL_Pump>(module.ModuleUniqueIdentifier);
                        ConfigureChannelSelectionBox(mICLPump);
                    }
                }

                if ("Sampler" == module.ModuleClassName)
                {
                    mInjectors.Add(InjectorComboBox.Items.Count, module);
                    InjectorComboBox.Items.Add(string.Format(CultureInfo.CurrentUICulture, Strings.DeviceNameWithSerialNumber, module.ModuleType, module.ModuleSerial));

                    if (mInjector == null)
                    {
                        mInjector = new SamplerDevice((IxteVexDevDrv)null, module);
                        InjectorComboBox.SelectedIndex = InjectorComboBox.Items.Count - 1;
                        InitializeWorkingLoopControls(mInjector);
                    }
                }
            }

            // The manual-injection entry always follows the real samplers, so it holds the last
            // index.
            injectorModule = new LC1100Module(MANUAL_INJECTOR_TYPE, "00000000");
            mInjectors.Add(InjectorComboBox.Items.Count, injectorModule);
            InjectorComboBox.Items.Add(Strings.DVCManualInjector);
            // Without a sampler the manual entry is selected; with an open-bed sampler the pump is
            // chosen from the sampler mode instead of the first pump found.
            if (mInjector == null)
            {
                mInjector = new SamplerDevice((IxteVexDevDrv)null, injectorModule);
                InjectorComboBox.SelectedIndex = InjectorComboBox.Items.Count - 1;
                InitializeWorkingLoopControls(mInjector);
            }
            else if (mInjector.IsOpenBedSampler)
                DoSelectPumpBySamplerMode();

            // The external-control pump is always the last entry and the default when no pump was
            // found.
            var pumpModule = new LC1100Module(EXTERNAL_CONTROLLER_PUMP_TYPE, "00000000");
            mPumps.Add(PumpComboBox.Items.Count, pumpModule);
            PumpComboBox.Items.Add(Strings.DVCPumpExternalControl);

            if (mPump == null)
            {
                mPump = pumpModule;
                PumpComboBox.SelectedIndex = PumpComboBox.Items.Count - 1;
            }

            // ModuleUnderTest is the fraction collector whose clustering, valves and needle
            // defaults are read below.
            mAfraco = ModuleUnderTest;

            var afracoDevice = new AfracoDevice(Instrument, mAfraco);

            // Resets gradient mode so the channel list is shown again for the newly filled pump.
            ForceGradientMethod = false;

            // update dependend stuff
            SetClusteringGroupBoxVisibleState(afracoDevice);
            SetDiameterAndNeedleTypeDefault(mAfraco);

            // update dependend stuff
            CheckPumpState();
            CheckConfiguration();
        }

        private HathiDevice.SamplerMode GetPumpHathiSamplerMode(LC1100Module pump)
        {
            // Only open-bed samplers with a device have a sampler mode; all others report
            // Undefined.
            if (mInjector != null && mInjector.IsOpenBedSampler && bedLocationEditBox.Device != null)
                return bedLocationEditBox.Device.GetPumpSamplerMode(pump);
            return HathiDevice.SamplerMode.Undefined;
        }

        protected enum PumpValidState
        {
            Valid,
            NotLinkedToSampler
        }

        protected PumpValidState GetPumpValidState()
        {
            if (mInjector != null && mInjector.IsOpenBedSampler)
            {
                var pumpMode = GetPumpHathiSamplerMode(mPump);
                // Undefined means the pump is not linked to the open-bed sampler, which fails
                // GetIsValid; non-open-bed samplers are always Valid.
                return pumpMode == HathiDevice.SamplerMode.Undefined ? PumpValidState.NotLinkedToSampler : PumpValidState.Valid;
            }
            return PumpValidState.Valid;
        }

        private bool DoSelectPumpBySamplerMode()
        {
            // Cleared first, so the selected-by-mode note never outlives an early return.
            informationProvider.SetError(label1, string.Empty);
            if (mInjector == null || !mInjector.IsOpenBedSampler || bedLocationEditBox.Device == null)
                return false;

            var mode = bedLocationEditBox.Device.GetSamplerMode();
            HathiDevice.LinkedPump analytical, preparative;
            // When the linked pumps cannot be read, the pump is cleared and the method reports
            // false.
            if (bedLocationEditBox.Device.GetPumpsLinkedWithSampler(out analytical, out preparative))
            {
                LC1100Module pump = null;
                // Modes other than analytical and preparative, or no pump linked for the mode,
                // leave pump null, which deselects the pump and makes the configuration invalid.
                switch (mode)
                {
                    case HathiDevice.SamplerMode.Analytical:
                        pump = analytical.Mode != HathiDevice.SamplerMode.Undefined ? analytical.Module : null; break;
                    case HathiDevice.SamplerMode.Preparative:
                        pump = preparative.Mode != HathiDevice.SamplerMode.Undefined ? preparative.Module : null; break;
                }
                if (pump == null)
                    PumpComboBox.SelectedIndex = -1;
                else
                    informationProvider.SetError(label1, Strings.DVCPumpSelectedBySamplerOperationMode);
                SetSelectedPump(pump);
                return pump != null;
            }
            else
            {
                PumpComboBox.SelectedIndex = -1;
                SetSelectedPump(null);
                return false;
            }
        }

        /// <summary>
        /// Sets the diameter combobox control to the value given by afraco device if possible.
        /// In any other case, it is set to the minimum.
        /// </summary>
        /// <param name="afraco">The currently selected afraco</param>
        private void SetDiameterAndNeedleTypeDefault(LC1100Module afraco)
        {
            // Both handlers are detached so the defaults applied here do not set
            // mDiameterManuallySet or mNeedleTypeManuallySet. Every exit path, including the early
            // return for a missing fraction collector, must attach them again.
            DiameterComboBox.SelectedIndexChanged -= DiameterComboBox_SelectedIndexChanged;
            NeedleTypeComboBox.SelectedIndexChanged -= NeedleTypeComboBox_SelectedIndexChanged;

            if (afraco == null)
            {
                //reset should no longer be the case when diameter and need type are manually set (OptionDelayVolCalib)
                //FillModuleLists method seems to be refreshing the list every time there is a change on the modules..
                if (!mDiameterManuallySet) { DiameterComboBox.SelectedIndex = -1; }
                if (!mNeedleTypeManuallySet) { NeedleTypeComboBox.SelectedIndex = -1; }
                DiameterComboBox.SelectedIndexChanged += DiameterComboBox_SelectedIndexChanged;
                NeedleTypeComboBox.SelectedIndexChanged += NeedleTypeComboBox_SelectedIndexChanged;
                return;
            }

            var reply = Instrument.SendCommand(afraco, "DCCN?");

            if (reply.IsAcceptedCommand)
            {
                var diameterCassette = reply.Reply.Split(',');
                if (5 == diameterCassette.Length)
                {
                    // Field 2 is the diameter scaled by 1000, the same scaling
                    // PersistDiameterAndNeedleType writes, so 150, 250 and 800 select the items
                    // for 0.15, 0.25 and 0.8. Other values leave the selection unchanged, and
                    // non-integer text makes Convert.ToInt32 throw. These device values are
                    // applied regardless of the manually-set flags.
                    switch (Convert.ToInt32(diameterCassette[2]))
                    {
                        case 150:
                            DiameterComboBox.SelectedIndex = 0;
                            break;
                        case 250:
                            DiameterComboBox.SelectedIndex = 1;
                            break;
                        case 800:
                            DiameterComboBox.SelectedIndex = 2;
                            break;
                    }

                    // Field 4 holds the needle type; codes 2, 3 and 4 map to item indices 0 to 2,
                    // the inverse of the SelectedIndex + 2 written back in
                    // PersistDiameterAndNeedleType.
                    switch (Convert.ToInt32(diameterCassette[4]))
                    {
                        case 2:
                            NeedleTypeComboBox.SelectedIndex = 0;
                            break;
                        case 3:
                            NeedleTypeComboBox.SelectedIndex = 1;
                            break;
                        case 4:
                            NeedleTypeComboBox.SelectedIndex = 2;
                            break;
                    }
                }
            }
            else
            {
                // Case FC not equipped with 2408
                if (afraco.ModuleType.Contains("1364"))
                {
                    // The leading dot needs one character before 1364, so G- or K-prefixed types
                    // match while a type starting with 1364 does not.
                    var prepFracRegex = new Regex(".1364[A-D]");
                    if (prepFracRegex.IsMatch(afraco.ModuleType))
                    {
                        // Types with the PS option default to 0.8 and the third needle type,
                        // others to 0.25 and the first; each default is skipped once the user
                        // changed that selection.
                        if (afraco.ModuleOptions.Contains("PS"))
                        {
                            if (!mDiameterManuallySet) { DiameterComboBox.SelectedIndex = 2; }
                            if (!mNeedleTypeManuallySet) { NeedleTypeComboBox.SelectedIndex = 2; }
                        }
                        else
                        {
                            if (!mDiameterManuallySet) { DiameterComboBox.SelectedIndex = 1; }
                            if (!mNeedleTypeManuallySet) { NeedleTypeComboBox.SelectedIndex = 0; }
                        }
                    }
                    else
                    {
                        // Other types containing 1364 clear both selections regardless of the
                        // manually-set flags; types without 1364 keep whatever is selected.
                        DiameterComboBox.SelectedIndex = -1;
                        NeedleTypeComboBox.SelectedIndex = -1;
                    }
                }
            }

            DiameterComboBox.SelectedIndexChanged += DiameterComboBox_SelectedIndexChanged;
            NeedleTypeComboBox.SelectedIndexChanged += NeedleTypeComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// Finds the module with the given unique identifier.
        /// </summary>
        private Agilent.LabDeviceToolkit.IO.LC1100Module FindModule(string moduleUniqueIdentifier)
        {
            // Returns null without an instrument or when no module has the identifier; otherwise
            // the first match.
            if (Instrument == null)
                return null;

            Agilent.LabDeviceToolkit.IO.LC1100Module module = Instrument.Modules.Find
                (
                module => module.ModuleUniqueIdentifier.Equals(moduleUniqueIdentifier)
                );
            return module;
        }

        /// <summary>
        /// Fills the combobox with all valve objects the afraco uses.
        /// Valves not used are not visible within the combobox. A generic fraction collector uses the
        /// ":" unique identifier in order to reconnect to already running delay volume calibration.
        /// </summary>
        /// <param name="afracoDevice">The currently selected afraco</param>
        private void FillValveComboBox(AfracoDevice afracoDevice)
        {
            ValveComboBox.Items.Clear();

            Agilent.LabDeviceToolkit.IO.LC1100Module valve = null;
            foreach (var moduleId in afracoDevice.PossibleSelectionValves)
            {
                valve = FindModule(moduleId);
                if (valve != null)
                {
                    mValves.Add(ValveComboBox.Items.Count, valve);
                    ValveComboBox.Items.Add(string.Format(CultureInfo.CurrentUICulture, Strings.DeviceNameWithSerialNumber, valve.ModuleType, valve.ModuleSerial));
                }
            }
            // The no-valve placeholder is always added last, so the list is never empty and index
            // 0 is either the first real valve or the placeholder.
            mValves.Add(ValveComboBox.Items.Count, mFakedValve);
            ValveComboBox.Items.Add(Strings.DVCResValNoValve);

            // Only the first fill picks index 0; later fills select the previous valve object
            // again, or clear the selection if it is no longer listed.
            if (mValve == null && mValves.Count > 0)
            {
                mValve = mValves[0];
                ValveComboBox.SelectedIndex = 0;
            }
            else
            {
                SetSelectedValve(mValve);
            }
        }

        /// <summary>
        /// Checks if a pump module is a preparative pump 
        /// </summary>
        /// <param name="pump">Pump module</param>
        /// <returns>True if pump is a preparative pump false if pump is not or is null</returns>
        private bool IsPrepPump(Agilent.LabDeviceToolkit.IO.LC1100Module pump)
        {
            if (pump == null) { return false; }
            return new Regex(@"[GK]1361|[GK]7161").IsMatch(pump.ModuleType);
        }

        /// <summary>
        /// Checks if a pump module is a cappillary or nano pump 
        /// </summary>
        /// <param name="pump">Pump module</param>
        /// <returns>True if pump is a cappillary or nano pump false if pump is not or is null</returns>
        private bool IsCapNanoPump(Agilent.LabDeviceToolkit.IO.LC1100Module pump)
        {
            if (pump == null) { return false; }
            return new Regex(@"[GK]1382|[GK]2225").IsMatch(pump.ModuleType);
        }

        /// <summary>
        /// Checks if open bed sampler is selected
        /// </summary>
        /// <returns>True if open bed sampler is selected false if not selected</returns>
        private bool IsOpenBedSamplerSelected()
        {
            return mInjector != null && mInjector.IsOpenBedSampler;
        }

        /// <summary>
        /// Controls the visibility state of the clustering group box. It is only visible,
        /// if the currently selected afraco device supports clustering (List of configured
        /// Fraction Collectors is > 0).
        /// </summary>
        /// <param name="afracoDevice">The currently selected afraco</param>
        private void SetClusteringGroupBoxVisibleState(AfracoDevice afracoDevice)
        {
            // Cleared on each call, so ClusteredFractionCollectors only lists the collectors of
            // the current device.
            mClusteredFractionCollectors.Clear();

            if (afracoDevice == null)
            {
                ClusteringGroupBox.Visible = false;
            } 
            else
            {
                var list = afracoDevice.ConfiguredFractionCollectors;
                mClusteredFractionCollectors.AddRange(list);
                // The box, and with it the valve choice, appears only when the device reports
                // configured collectors.
                ClusteringGroupBox.Visible = (list.Count > 0);
            }

            if (ClusteringGroupBox.Visible)
            {
                FillValveComboBox(afracoDevice);
            }
            // A generic fraction collector disables the valve choice, which also removes the valve
            // check from GetIsValid.
            ValveComboBox.Enabled = (ClusteringGroupBox.Visible && !afracoDevice.IsGenericFractionCollector);
            if (!ValveComboBox.Enabled && afracoDevice.IsGenericFractionCollector && (string.IsNullOrEmpty(ValveComboBox.Text) || ValveComboBox.Text == Strings.DVCResValNoValve))
            {
                var serialNumberModuleType = afracoDevice.ConfiguredSelectionValve;
                // Expected values are:
                //    C:G1364B, ...          Single fraction collector
                //    ":"                    Generic fraction collector
                //    C:G1364B,C:G1364B,...  Clustered fraction collector
                if (!string.IsNullOrEmpty(serialNumberModuleType) && serialNumberModuleType.Contains(":"))
                {
                    string[] moduleParts = serialNumberModuleType.Split(':');
                    // Only a single serial:type identifier is shown; a clustered list such as
                    // C:G1364B,C:G1364B splits into three parts and is skipped.
                    if( moduleParts.Length == 2 ) 
                    {
                        var module = FindModule(serialNumberModuleType);
                        if( module != null )
                        {
                            mValves.Add(ValveComboBox.Items.Count, module);
                            ValveComboBox.Items.Add(string.Format(CultureInfo.CurrentUICulture, Strings.DeviceNameWithSerialNumber, module.ModuleType, module.ModuleSerial));
                        }
                        ValveComboBox.Text = string.Format(CultureInfo.CurrentUICulture, Strings.DeviceNameWithSerialNumber, moduleParts[0], moduleParts[1]);
                    }
                }
            }
            // Clustering visibility may have changed, so the height is recomputed from the visible
            // group boxes.
            SetPreferedHeight();
        }

        /// <summary>
        /// Inits the working loop controls depending on the selected sampler
        /// </summary>
        /// <param name="samplerDevice">SamplerDevice instance</param>
        private void InitializeWorkingLoopControls(SamplerDevice samplerDevice)
        {
            if (samplerDevice == null)
            {
                WorkingLoopComboBox.Visible = false;
                label17.Visible = WorkingLoopComboBox.Visible;
            }
            else
            {
                // Checked before IsDualLoop, so a sampler with the dual-needle option always shows
                // the needle choice.
                if (IsDualNeedleSampler(samplerDevice.Module))
                {
                    WorkingLoopComboBox.Items.Clear();
                    WorkingLoopComboBox.Items.Add(Strings.DVCHoudiniNeedle1);
                    WorkingLoopComboBox.Items.Add(Strings.DVCHoudiniNeedle2);
                    WorkingLoopComboBox.SelectedIndex = 1;
                    WorkingLoopComboBox.Visible = true;
                    label17.Text = Strings.DVCHoudiniNeedleLabel;
                }                
                else if (samplerDevice.IsDualLoop)
                {
                    WorkingLoopComboBox.Items.Clear();
                    WorkingLoopComboBox.Items.Add(Strings.DVCSamplerLoopLower);
                    WorkingLoopComboBox.Items.Add(Strings.DVCSamplerLoopUpper);
                    // A dual-loop sampler starts unselected; the pump-based default below fills it
                    // unless the user chose a loop.
                    WorkingLoopComboBox.SelectedIndex = -1;
                    WorkingLoopComboBox.Visible = true;
                    label17.Text = Strings.DVCSampleLoopLabel;
                }
                else
                {
                    WorkingLoopComboBox.Visible = false;
                    // Single-loop samplers report -1 through InjectorWorkingLoop.
                    WorkingLoopComboBox.SelectedIndex = -1;
                }

                label17.Visible = WorkingLoopComboBox.Visible;
            }

            if (WorkingLoopComboBox.Visible)
            {
                if (!mWorkingLoopManuallySet)
                {
                    if (samplerDevice.IsDualLoop)
                    {
                        // Because of automatic selection of the working loop upon selection of the pump, the working loop is 
                        // automatically adjusted when setting this property. To avoid this behaviour, detach the event handler 
                        // during setting the selected working loop.
                        WorkingLoopComboBox.SelectedIndexChanged -= WorkingLoopComboBox_SelectedIndexChanged;
                        // Items are ordered lower, upper: preparative pumps get the upper loop,
                        // all other pumps and no pump the lower one.
                        if (mPump == null)
                        {
                            WorkingLoopComboBox.SelectedIndex = 0;
                        }
                        else
                        {
                            if (IsPrepPump(mPump))
                            {
                                WorkingLoopComboBox.SelectedIndex = 1;
                            }
                            else
                            {
                                WorkingLoopComboBox.SelectedIndex = 0;
                            }
                        }
                        WorkingLoopComboBox.SelectedIndexChanged += WorkingLoopComboBox_SelectedIndexChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the preferred height of the control according to the sizes of the visible group boxes.
        /// </summary>
        private void SetPreferedHeight()
        {
            // Sums the heights of visible top-level group boxes plus 1, assuming they are stacked
            // without gaps; boxes of 100, 80 and 60 give 241.
            var height = 1;

            foreach (Control control in Controls)
            {
                if (control is GroupBox && control.Visible)
                {
                    height += control.Height;
                }
            }
            Height = height;
        }

        /// <summary>
        /// Controller entry point
        /// </summary>
        private void DelayVolCalibConfigUI_UIInitialized(object sender, EventArgs e)
        {
            DetectorSettingsGroupBox.Visible = true;
            
            // grab the lists of modules found
            mModules = Instrument.Modules;

            // Must exist before FillModuleLists, which asks it for the ICL pump of the first pump
            // found.
            mICLInstrument = new ICL_Instrument(Instrument.DeviceDriver);

            // fill diameter combobox
            mDiameters = new List<double>();
            mDiameters.Add(0.15);
            mDiameters.Add(0.25);
            mDiameters.Add(0.8);

            // Items follow the order of mDiameters, which Diameter, the DCCN? mapping and
            // PersistDiameterAndNeedleType all index by position. CurrentUICulture may show 0.25
            // with a comma. This must run before FillModuleLists, whose needle defaults set
            // SelectedIndex up to 2.
            for (var i = 0; i < mDiameters.Count; ++i)
            {
                DiameterComboBox.Items.Add(Convert.ToString(mDiameters[i], CultureInfo.CurrentUICulture));
            }
            FillModuleLists(mModules);

            // reinitialize with last chosen settings
            SetSelectedDetector(mDetector);
            // Reapplies the injector so volume limits, vial trays and working loop are configured;
            // FillModuleLists only sets the working loop for the default sampler.
            if (mInjector != null)
                SetSelectedInjector(mInjector.Module);

            // update dependend stuff
            CheckConfiguration();
        }

        private void AdaptRemoteCableMessage()
        {
            // Requires a selected injector. A manual injector needs the remote start cable
            // connected, all others need it disconnected; icon and text follow that.
            if (mInjector.IsManualInjector)
            {
                errorProvider.Icon = Images.plug_plus_icon;
                HintLabel.Text = Strings.DVCEnsureRemoteStartCableIsConnected;
            }
            else
            {
                errorProvider.Icon = Images.plug_block_red_icon;
                HintLabel.Text = Strings.DVCEnsureRemoteStartCableIsDisconnected;
            }

            errorProvider.SetIconAlignment(HintLabel, ErrorIconAlignment.MiddleLeft);
            // The negative padding pulls the icon into the label, and the left text padding of
            // icon width plus 4 keeps the text clear of it.
            errorProvider.SetIconPadding(HintLabel, -34);

            HintLabel.Padding = new Padding(errorProvider.Icon.Width + 4, HintLabel.Padding.Top,
                HintLabel.Padding.Right, HintLabel.Padding.Bottom);

            // The icon tooltip repeats the hint text.
            errorProvider.SetError(HintLabel, HintLabel.Text);
        }

        /// <summary>
        /// Updates all dependend controls on changes in the injector selection
        /// </summary>
        private void InjectorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mInjectors.ContainsKey(InjectorComboBox.SelectedIndex))
            {
                if (mInjector != null)
                {
                    try
                    {
                        mInjector.Dispose();
                    }
                    catch
                    {
                    }
                }

                mInjector = new SamplerDevice((IxteVexDevDrv)null, mInjectors[InjectorComboBox.SelectedIndex]);

                // Vial box visibility follows the new injector before the open-bed branch relies
                // on it.
                InjectorVialPositionTextBox.Visible = DoUseVialPositionTextBox();
                InjectorVialPositionTextBox.AllowedPattern = mInjector.IsOpenBedSampler ? VialPositionTextBox.AllowedPatternType.Location : VialPositionTextBox.AllowedPatternType.VialNumberOrPNotation;
                if (mInjector.IsOpenBedSampler)
                {
                    referenceVialLabel.Visible = false;
                    bedLocationEditBox.Device = (Instrument == null || mInjector.Module == null) ? null : new HathiDevice(Instrument.DeviceDriver, mInjector.Module);
                    bedLocationEditBox.Visible = true;
                    // With no remembered location the first bed location is chosen; otherwise the
                    // previous one is restored.
                    if (string.IsNullOrEmpty(bedLocation))
                        bedLocationEditBox.SelectFirstBedLocation();
                    else
                        bedLocationEditBox.TextBox.Text = bedLocation;
                    // The pump follows the sampler mode and cannot be picked here; the disabled
                    // combobox also removes the pump check from GetIsValid, leaving
                    // GetPumpValidState to catch an unlinked pump.
                    PumpComboBox.Enabled = false;
                    bedLocationLabel.Visible = true;
                    samplerModeButton.Visible = true;
                    DoSelectPumpBySamplerMode();
                    CheckPumpState();
                }
                else
                {
                    samplerModeButton.Visible = false;
                    bedLocationLabel.Visible = false;
                    bedLocationEditBox.Visible = false;
                    referenceVialLabel.Text = mInjector.IsOpenBedSampler ? Strings.DVCReferenceVialHintUnsealed : Strings.DVCReferenceVialHint;
                    // The reference vial hint appears only for multisamplers.
                    referenceVialLabel.Visible = mInjector.IsMultiSampler;
                    // Leaving open-bed mode makes the pump selectable again and removes the
                    // selected-by-mode note.
                    PumpComboBox.Enabled = true;
                    informationProvider.SetError(label1, string.Empty);
                }

                AdaptRemoteCableMessage();

                label11.Visible = InjectorVialPositionTextBox.Visible;

                InitializeWorkingLoopControls(mInjector);

                ConfigureInjectorVolumeTextbox(mInjector.Module);
                if (!mInjector.IsOpenBedSampler) // open bed sampler has a fixed vial position
                    ConfigureInjectorVialPositionTextbox(mInjector.Module);
                if(mInjector.IsOpenBedSampler && !InjectorVialPositionTextBox.IsValid)
                    InjectorVialPositionTextBox.Text = "5";

                CheckConfiguration();
            }
            else
            {
                mInjector = null;

                InjectorVialPositionTextBox.AllowedPattern = VialPositionTextBox.AllowedPatternType.VialNumberOrPNotation;
                referenceVialLabel.Visible = false;

                InitializeWorkingLoopControls(null);
            }

            CheckPumpState();
            CheckConfiguration();
            {
                // Raised after revalidation, so subscribers see IsValid for the new injector.
                var handler = SelectedInjectorChanged;
                if( handler != null )
                    handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Updates all dependend controls on changes in the diameter selection
        /// </summary>
        private void DiameterComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any change while attached, by the user or by code, counts as manual and blocks later
            // defaults in SetDiameterAndNeedleTypeDefault.
            mDiameterManuallySet = true;
            CheckConfiguration();
        }

        /// <summary>
        /// Updates all dependend controls on changes in the needle type selection
        /// </summary>
        private void NeedleTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            mNeedleTypeManuallySet = true;
            CheckConfiguration();
        }

        /// <summary>
        /// Persists the diameter of the needle and needle type, if they differ from the currently set values.
        /// </summary>
        /// <returns>The reply of the instrument</returns>
        public LCReplyData PersistDiameterAndNeedleType()
        {
            var reply = Instrument.SendCommand(ModuleUnderTest, "DCCN?");

            if (reply.IsAcceptedCommand)
            {
                // [<isValid>,<cassetteId>,<volume>,<units>,<type>\n<isValid>,<cassetteId>,<volume>,<units>,<type>]
                var diameterCassette = reply.Reply.Split(',');
                if (5 == diameterCassette.Length)
                {
                    // Fields 0, 1 and 3 are written back as read; only diameter and needle type
                    // are replaced. Example: 0.25 with needle item 1 sends 250 and 3. The write is
                    // sent whenever the read reply has five fields, and a diameter must be
                    // selected, since index -1 throws on mDiameters.
                    var cassetteCommand = string.Format("DCCN {0},{1},{2},{3},{4}",
                        diameterCassette[0],
                        diameterCassette[1],
                        Convert.ToDouble(mDiameters[DiameterComboBox.SelectedIndex]) * 1000.0,
                        diameterCassette[3],
                        NeedleTypeComboBox.SelectedIndex + 2);

                    reply = Instrument.SendCommand(ModuleUnderTest, cassetteCommand);
                }
            }
            return reply;
        }

        /// <summary>
        /// Configures the flow text box. Applies maximum values depending on the type of the given pump.
        /// </summary>
        /// <param name="pump"></param>
        private void ConfigurePumpFlowTextbox(Agilent.LabDeviceToolkit.IO.LC1100Module pump)
        {
            if (pump != null)
            {
                // The old pump's limits are replaced by [0.1, max flow]; a null pump disables the
                // box, which removes it from GetIsValid.
                PumpFlowTextbox.Value.Ranges.Clear();
                PumpFlowTextbox.Value.Ranges.Add(new Range(0.1, GetMaxPumpFlow(pump), Range.RangeType.WhiteList));
                PumpFlowTextbox.Enabled = true;
            }
            else
            {
                PumpFlowTextbox.Enabled = false;
            }
        }

        /// <summary>
        /// Configures the channel selection box. 
        /// Applies maximum valid value depending on the type of the given pump for each activated pump channel of the pump.
        /// </summary>
        /// <param name="pump"></param>
        private void ConfigureChannelSelectionBox(ICL_Pump pump)
        {
            ChannelComboBox.Items.Clear();

            // A cluster pump shows SetCompositionButton in place of the channel list, and
            // GetIsValid accepts a non-empty composition instead of a channel. The button stays
            // hidden in gradient mode and with external pump control.
            if (!string.IsNullOrEmpty(PumpClusterMaster))
            {
                ChannelComboBox.Visible = false;
                SetCompositionButton.Left = ChannelComboBox.Left;
                SetCompositionButton.Top = ChannelComboBox.Top;
                SetCompositionButton.Visible = !ForceGradientMethod && !IsManualPumpControlSelected();
                label14.Text = Strings.DVCConfigUICompositionLabel;
            }
            else
            {
                SetCompositionButton.Visible = false;
                label14.Text = Strings.DVCConfigUIChannelLabel;
                ChannelComboBox.Visible = !ForceGradientMethod;

                if (pump != null)
                {
                    foreach (var channel in pump.Channels)
                    {
                        ChannelComboBox.Items.Add(channel);
                    }

                    // The first channel is preselected. Without channels, purging is switched off
                    // and locked.
                    if (ChannelComboBox.Items.Count > 0)
                    {
                        ChannelComboBox.SelectedIndex = 0;
                        ChannelComboBox.Enabled = true;
                        PurgeOnOffComboBox.Enabled = true;
                    }
                    else
                    {
                        ChannelComboBox.Enabled = false;
                        PurgeOnOffComboBox.SelectedIndex = (int)PurgeOnOff.Off;
                        PurgeOnOffComboBox.Enabled = false;
                    }
                }
                else
                {
                    ChannelComboBox.Enabled = false;
                    PurgeOnOffComboBox.SelectedIndex = (int)PurgeOnOff.Off;
                    PurgeOnOffComboBox.Enabled = false;
                }
            }            
        }

        /// <summary>
        /// Configures the pump stoptime text box. Applies maximum values depending on the type of the given pump.
        /// </summary>
        /// <param name="pump"></param>
        private void ConfigurePumpStoptimeTextbox(Agilent.LabDeviceToolkit.IO.LC1100Module pump)
        {
            if (pump != null)
            {
                PumpStoptimeTextBox.Value.Ranges.Clear();
                PumpStoptimeTextBox.Value.Ranges.Add(new Range(0.1, GetMaxPumpStoptime(pump), Range.RangeType.WhiteList));
                PumpStoptimeTextBox.Enabled = true;
            }
            else
            {
                PumpStoptimeTextBox.Enabled = false;
            }
        }

        /// <summary>
        /// Configures the injector volume text box. Applies maximum values depending on the type of the given injector.
        /// </summary>
        /// <param name="injector"></param>
        private void ConfigureInjectorVolumeTextbox(Agilent.LabDeviceToolkit.IO.LC1100Module injector)
        {
            if (injector != null)
            {
                InjectorVolumeTextBox.Value.Ranges.Clear();
                // Volume range is [0.1, maximum injection volume of the installed trays].
                InjectorVolumeTextBox.Value.Ranges.Add(new Range(0.1, GetMaxInjectorVolume(injector), Range.RangeType.WhiteList));
                InjectorVolumeTextBox.Enabled = true;
            }
            else
            {
                InjectorVolumeTextBox.Enabled = false;
            }
        }

        /// <summary>
        /// Configures the injector vial position text box. Applies maximum values
        /// depending on the type of the given injector and fills the tray types.
        /// </summary>
        /// <param name="injector"></param>
        private void ConfigureInjectorVialPositionTextbox(Agilent.LabDeviceToolkit.IO.LC1100Module injector)
        {
            // AdaptToModule runs before the null check and also receives null.
            InjectorVialPositionTextBox.AdaptToModule(Instrument.DeviceDriver, injector);

            if (injector != null)
            {
                // Manual injectors match with the G or the K prefix; their vial box is disabled
                // and so not checked by GetIsValid.
                if (injector.ModuleType.Contains(MANUAL_INJECTOR_TYPE) ||
                    injector.ModuleType.Contains(MANUAL_INJECTOR_TYPE.Replace('G', 'K')))
                {
                    InjectorVialPositionTextBox.Enabled = false;
                }
                else
                {
                    InjectorVialPositionTextBox.Enabled = true;
                }
            }
            else
            {
                InjectorVolumeTextBox.Enabled = false;
            }
        }

        /// <summary>
        /// Configures the injector sample loops checkbox. Applies valid values for 
        /// lower and upper loop availability.
        /// </summary>
        /// <param name="injector">The injector to configure</param>
        private void ConfigureInjectorSampleLoop(SamplerDevice injector)
        {
            if (injector != null && injector.IsDualLoop)
            {
            }
        }

        /// <summary>
        /// Gets the maximum pump stoptime of the given pump.
        /// </summary>
        /// <param name="pump">The pump to use</param>
        /// <returns>The max stoptime the pump supports</returns>
        public double GetMaxPumpStoptime(Agilent.LabDeviceToolkit.IO.LC1100Module pump)
        {
            return 99999.0;
        }

        /// <summary>
        /// Gets the maximum flow rate of the given pump.
        /// </summary>
        /// <param name="pump">The pump to use</param>
        /// <returns>The max flow rate the pump supports</returns>
        public double GetMaxPumpFlow(Agilent.LabDeviceToolkit.IO.LC1100Module pump)
        {
            if (pump == null)
                return 5.0;

            // External control is checked first and allows 200 whatever the module type; then
            // preparative 100, capillary or nano 2.5, any other pump 5.
            if (IsManualPumpControlSelected())
            {
                return 200.0;
            }
            else
            {
                if (IsPrepPump(pump))
                {
                    return 100.0;
                }
                else if (IsCapNanoPump(pump))
                {
                    return 2.5;
                }
                else
                {
                    return 5.0;
                }
            }
        }

        /// <summary>
        /// Returns whether the "External Contorl" pump type is selected or not.
        /// </summary>
        /// <returns></returns>
        public bool IsManualPumpControlSelected()
        {
            if (mPump != null)
            {
                // Exact comparison, so only the placeholder entry created in FillModuleLists
                // counts as external control.
                return mPump.ModuleType == EXTERNAL_CONTROLLER_PUMP_TYPE;
            }
            return false;
        }

        /// <summary>
        /// Gets the maximum injection volume the injector supports
        /// </summary>
        /// <returns></returns>
        public double GetMaxInjectorVolume(Agilent.LabDeviceToolkit.IO.LC1100Module injector)
        {
            if (injector != null)
            {
                TrayInformation trayInfo;
                using (var sampler = new SamplerDevice(Instrument.DeviceDriver, mInjector.Module))
                    trayInfo = sampler.TrayInformation;

                string unitLeft;
                var maxVolLeft = TrayInformation.GetMaximumVolume(trayInfo.LeftTray, out unitLeft);
                // Millilitre maxima are scaled by 1000 so both trays compare in one unit; a 1.5 mL
                // tray counts as 1500. The larger wins, a NaN side is ignored, and two NaN sides
                // fall through to 99999.
                if (unitLeft == Strings.UnitMilliliter)
                    maxVolLeft *= 1000.0;
                string unitRight;
                var maxVolRight = TrayInformation.GetMaximumVolume(trayInfo.RightTray, out unitRight);
                if (unitRight == Strings.UnitMilliliter)
                    maxVolRight *= 1000.0;

                if (!Double.IsNaN(maxVolLeft) && !Double.IsNaN(maxVolRight))
                {
                    if (maxVolLeft > maxVolRight)
                        return maxVolLeft;
                    else
                        return maxVolRight;
                }
                else
                {
                    if (!Double.IsNaN(maxVolLeft))
                        return maxVolLeft;
                    if (!Double.IsNaN(maxVolRight))
                        return maxVolRight;
                }
            }
            return 99999.0;
        }

        /// <summary>
        /// Checks if a vial number corresponds to an empty loaction or to a reference vial location
        /// </summary>
        /// <param name="vialNumber">the percentage number to check</param>
        /// <returns>True if the vial number is valid false, if it isn't</returns>
        private bool IsValidVialNumber(Agilent.LabDeviceToolkit.IO.LC1100Module injector, int vialNumber)
        {
            if (Instrument != null && injector != null)
            {
                int trayLeft = 0;
                int trayRight = 0;
                var trayHandler = new TrayHandler(Instrument.DeviceDriver, injector);
                // Reads the tray sensors from the device on each call, plus a third tray when
                // installed.
                trayHandler.GetTraySensorValues(true, out trayLeft, out trayRight);

                TrayInformation info;
                var trayType = trayHandler.GetThirdTray();
                if (trayType != TrayType.NoTray)
                    info = new TrayInformation(trayLeft, trayRight, (int)trayType);
                else
                    info = new TrayInformation(trayLeft, trayRight);

                if (injector != null)   //fix crash
                    info.IsLeonardo = !injector.Is1200Module;

                return info.IsValidVialNumber(vialNumber);
            }
            // Without an instrument or injector no number is valid, so the InjectorVialPosition
            // setter falls back to its default.
            return false;
        }

        /// <summary>
        /// Gets the maximum injection vial position the injector supports
        /// </summary>
        /// <returns></returns>
        public int GetMaxInjectorVialPosition(Agilent.LabDeviceToolkit.IO.LC1100Module injector)
        {
            return 100;
        }

        /// <summary>
        /// Gets if the configuration is valid
        /// </summary>
        protected bool GetIsValid()
        {
            // Each control is checked only while enabled, so disabling a control removes its
            // requirement. A channel is needed unless external control is selected or a cluster
            // composition exists. The vial position counts only when its text box is in use, and
            // the bed location only while its editor is visible.
            return ((false == Object.Equals(PumpFlowTextbox.Enabled, true) || true == PumpFlowTextbox.IsValidNumber) &&
                    (IsManualPumpControlSelected() || ChannelComboBox.SelectedIndex != -1 || !string.IsNullOrEmpty(mPumpClusterComposition)) &&
                    (false == Object.Equals(PumpStoptimeTextBox.Enabled, true) || true == PumpStoptimeTextBox.IsValidNumber) &&
                    (false == Object.Equals(InjectorVolumeTextBox.Enabled, true) || true == InjectorVolumeTextBox.IsValidNumber) &&
                    (false == DoUseVialPositionTextBox() || !InjectorVialPositionTextBox.Enabled || true == InjectorVialPositionTextBox.IsValid) &&
                    (!bedLocationEditBox.Visible || bedLocationEditBox.IsValidLocation) &&
                    (false == Object.Equals(PumpComboBox.Enabled, true) || mPump != null) &&
                    (false == Object.Equals(DetectorComboBox.Enabled, true) || mDetector != null) &&
                    (false == Object.Equals(InjectorComboBox.Enabled, true) || mInjector != null) &&
                    (false == Object.Equals(ValveComboBox.Enabled, true) || mValve != null) &&
                    (GetPumpValidState() == PumpValidState.Valid)
                );
        }

        /// <summary>
        /// Checks, if vial position control should by visible upon configuration.
        /// </summary>
        /// <returns>True, if conditions are met, else false.</returns>
        protected bool DoUseVialPositionTextBox()
        {
            // No injector counts as using the vial box; manual and open-bed samplers do not.
            return mInjector == null || (!mInjector.IsManualInjector && !mInjector.IsOpenBedSampler);
        }

        /// <summary>
        /// Checks if a vial number corresponds to a non-reference vial location in the current injector
        /// </summary>
        /// <param name="vialNumber">the percentage number to check</param>
        /// <returns>True if the vial number is valid false, if it isn't</returns>
        protected bool IsValidVialNumber(int vialNumber)
        {
            if (Instrument == null || mInjector == null)
                return false;

            // Manual injectors and installed wellplate trays accept any number.
            if (mInjector.IsManualInjector || mInjector.TrayInformation.IsWellplateTrayInstalled)
                return true;

            TrayInformation info = (new SamplerDevice(Instrument.DeviceDriver, mInjector.Module)).TrayInformation;

            return info.IsValidVialNumber(vialNumber);
        }

        /// <summary>
        /// Checks the currently selected detector and flow combination for warning prompts
        /// </summary>
        private void CheckPumpState()
        {
            var ps = GetPumpValidState();
            switch (ps)
            {
                case PumpValidState.Valid:
                    // Only open-bed samplers without a pump linked for their mode get the warning
                    // on PumpComboBox; any other state clears it.
                    configurationErrorProvider.SetError(PumpComboBox, string.Empty);
                    break;
                case PumpValidState.NotLinkedToSampler:
                    if (PumpComboBox.SelectedIndex == -1)
                        configurationErrorProvider.SetError(PumpComboBox, Strings.HathiNotLinkedPumpSelected);
                    else
                        configurationErrorProvider.SetError(PumpComboBox, Strings.HathiNotLinkedPumpSelected);
                    break;
            }
        }


        /// <summary>
        /// Updates the configuration status, sets the enable state of the OK button and raises the IsValid property bindings.
        /// </summary>
        private void CheckConfiguration()
        {
            // PropertyChanged for IsValid is raised on every call, changed or not.
            mIsValid = GetIsValid();
            if (mOkButton != null)
            {
                mOkButton.Enabled = mIsValid;
            }
            RaisePropertyChanged("IsValid");
        }
        /// <summary>
        /// Updates the configuration status on changes to controls of NumericTextBox type
        /// </summary>
        private void NumericTextbox_ValidationDone(object sender, NumericTextBox.ValidationEventArgs e)
        {
            // Subscribers see the validation before the panel revalidates.
            if (ValidationDone != null)
            {
                ValidationDone(sender, e);
            }
            CheckConfiguration();
        }

        /// <summary>
        /// Updates the configuration status on changes to the InjectorVialPositionTextbox
        /// </summary>
        private void InjectorVialPositionTextBox_IsValidChanged(object sender, EventArgs e)
        {
            CheckConfiguration();
        }

        /// <summary>
        /// Updates the configuration status on changes to the DetectorComboBox control
        /// </summary>
        private void DetectorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mDetectors.ContainsKey(DetectorComboBox.SelectedIndex))
            {
                mDetector = mDetectors[DetectorComboBox.SelectedIndex];
            }
            else
            {
                mDetector = null;
            }
            CheckConfiguration();
        }

        /// <summary>
        /// Updates the configuration status on user input to the ValveComboBox control
        /// </summary>
        private void ValveComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mValves.ContainsKey(ValveComboBox.SelectedIndex))
            {
                mValve = mValves[ValveComboBox.SelectedIndex];
            }
            else
            {
                mValve = null;
            }
            CheckConfiguration();
        }

        /// <summary>
        /// Updates the configuration status on user input to the PumpComboBox control
        /// </summary>
        private void PumpComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mPumps.ContainsKey(PumpComboBox.SelectedIndex))
            {
                mPump = mPumps[PumpComboBox.SelectedIndex];
            }
            else
            {
                mPump = null;
            }
            // Goes through SetSelectedPump so ICL pump, channels, limits and cluster composition
            // follow the new pump. It assigns the same index again, so no event loop results.
            SetSelectedPump(mPump);
            CheckConfiguration();
        }

        private void PurgeOnOffComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The enable state is set before the click: On opens the purge dialog at once, while
            // Off leaves the disabled button unclicked.
            PurgeConfigButton.Enabled = (PurgeOnOffComboBox.SelectedIndex == (int)PurgeOnOff.On);
            PurgeConfigButton.PerformClick();
        }

        private void PurgeConfigButton_Click(object sender, EventArgs e)
        {
            using (var dlg = new PurgePumpChannelConfigUI())
            {
                mPurgeConfigDialog = DelayVolCalibConfigMessageBox.CreateInLDTStyle();

                mPurgeConfigDialog.Text = Strings.DVCPurgePumpConfiguration;
                mPurgeConfigDialog.Note = Strings.DVCPromptDefinePumpFlowRateAndTimeForPurging;
                // OK stays disabled until the purge flow validates, through
                // PumpFlowTextbox_ValidationDone.
                mPurgeConfigDialog.OkButton.Enabled = false;

                dlg.PumpFlowTextbox.ValidationDone += PumpFlowTextbox_ValidationDone;

                // The purge flow limits copy the first range of the main flow box, so a pump must
                // have been configured before this dialog opens.
                dlg.MinPumpFlow = PumpFlowTextbox.NumberRanges[0].Min;
                dlg.MaxPumpFlow = PumpFlowTextbox.NumberRanges[0].Max;
                dlg.PumpFlow = mPurgePumpFlow;
                dlg.PurgeTimeCheckBox.SelectedItem = mPurgeTimeInMinutes.ToString();

                mPurgeConfigDialog.AddControl(0, 0, dlg);
                DialogResult dialogResult = mPurgeConfigDialog.ShowDialog();

                dlg.PumpFlowTextbox.ValidationDone -= PumpFlowTextbox_ValidationDone;

                if (DialogResult.OK == dialogResult)
                {
                    mPurgePumpFlow = dlg.PumpFlow;
                    // Only OK stores the values; the selected text is a whole number of minutes,
                    // so "5" gives 5.
                    mPurgeTimeInMinutes = Convert.ToInt32(dlg.PurgeTimeCheckBox.Text);
                }
                try
                {
                    mPurgeConfigDialog.Dispose();
                }
                catch
                {
                }
            }
        }

        private void PumpFlowTextbox_ValidationDone(object sender, NumericTextBox.ValidationEventArgs e)
        {
            if (mPurgeConfigDialog != null)
            {
                mPurgeConfigDialog.OkButton.Enabled = e.IsValidNumber;
            }
        }

        private void WorkingLoopComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            mWorkingLoopManuallySet = true;
        }

        private void ReadPumpClusterComposition()
        {
            // Reset first, so a pump without a cluster leaves the composition empty. The
            // composition is read from the master with ACT:CCMP?; a rejected command also leaves
            // it empty.
            mPumpClusterComposition = string.Empty;
            var clusterMaster = PumpClusterMaster;
            if ( !string.IsNullOrEmpty(clusterMaster) )
            {
                foreach (var module in Instrument.Modules)
                {
                    if (module.ModuleUniqueIdentifier.Equals(clusterMaster))
                    {
                        var reply = Instrument.SendCommand(module, "ACT:CCMP?");
                        if (reply.IsAcceptedCommand)
                        {
                            mPumpClusterComposition = reply.Reply;
                        }
                    }
                }
            }
        }

        private void SetCompositionButton_Click(object sender, EventArgs e)
        {
            // The dialog is created once and reused; the composition is passed in only at
            // creation, and Cancel keeps the previous composition.
            if (pumpClusterDialog == null )
            {
                pumpClusterDialog = new DelayVolCalibConfigPumpClusterDlg();
                pumpClusterDialog.DeviceDriver = Instrument.DeviceDriver;
                if (!string.IsNullOrEmpty(mPumpClusterComposition))
                {
                    pumpClusterDialog.Composition = mPumpClusterComposition;
                }
            }
            if (pumpClusterDialog.ShowDialog(this) == DialogResult.OK)
            {
                mPumpClusterComposition = pumpClusterDialog.Composition;
            }
        }

        public static bool IsDualNeedleSampler(Agilent.LabDeviceToolkit.IO.LC1100Module module)
        {
            if (module != null)
            {
                var rx = new Regex("[GK]7167[AB]");
                // Requires both a G or K 7167A or B type and the DUAL_NEEDLE option, matched
                // exactly as listed.
                if (rx.IsMatch(module.ModuleType) &&
                    new List<string>(module.ModuleOptionsList).Contains("DUAL_NEEDLE"))
                    return true;
            }

            return false;
        }

        #region nested types

        private class DiameterComboboxItem
        {
            private double _diameter;
            private string _text;

            public string Text
            {
                get { return _text; }
                set { _text = value; }
            }

            public double Diameter
            {
                get { return _diameter; }
                set { _diameter = value; }
            }

            public DiameterComboboxItem(string text, double diameter)
            {
                this._text = text;
                this._diameter = diameter;
            }

            public override string ToString()
            {
                return _text;
            }
        }

        private enum PurgeOnOff
        {
            /// <summary>
            /// Values are item indices of PurgeOnOffComboBox.
            /// </summary>
            Off = 0,
            On = 1
        }

        #endregion
    }

}
