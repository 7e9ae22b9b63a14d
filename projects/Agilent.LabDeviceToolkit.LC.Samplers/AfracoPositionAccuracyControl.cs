/*
 * Runs an interactive position-accuracy calibration for a sampler. The needle is moved over a few
 * corner positions of each configured plate, the user nudges it in X, Y and Z with fixed-step
 * buttons, and the resulting correction values are uploaded and persisted. Attaching a device
 * through SetAfracoDevice subscribes device events, checks that the device is initialized, asks
 * for a MALDI or well-plate layout, checks tray and pusher prerequisites, and then builds the
 * plate and position lists in InitializeUserInterface. When a correction value is first created,
 * its device offsets are recorded in _oldCorrectionValues and uploaded as zero, so
 * RestoreCorrectionValues can write them back unless PersistCorrectionValues has already stored
 * new ones. Group-box enabling is counted in _disabledCount, so nested disable/enable calls from
 * commands, dialogs and saves must balance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using static Agilent.LabDeviceToolkit.Automation;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using SamplerNeedleState = Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.ICL_Sampler.SamplerNeedleState;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	public partial class AfracoPositionAccuracyControl : UserControl, INotifyPropertyChanged
	{
        /// <summary>
        /// Raised by PersistCorrectionValues after every modified value was accepted by the device,
        /// once the UI has been re-enabled and the wait cursor released.
        /// </summary>
        public event EventHandler PersistCorrectionValuesFinished;

        /// <summary>
        /// Raised by PersistCorrectionValues when at least one upload returned no reply or was not
        /// accepted, so _modified stayed true.
        /// </summary>
        public event EventHandler PersistCorrectionValuesFailed;

        /// <summary>
        /// Raised at the end of SaveButton_Click whether persisting succeeded or failed; listeners
        /// read TestStatus to tell the two apart.
        /// </summary>
        public event EventHandler SaveButtonPressed;

        /// <summary>
        /// Chosen through the layout dialog in SetAfracoDevice; only MALDI enables the height group
        /// box and uses the tray unit's own corner positions, while WellPlate and Default use the
        /// fixed 16 by 24 corners.
        /// </summary>
        public enum LayoutTypeEnum { WellPlate = 1, MALDI = 2, Default = 3 };

        /// <summary>
        /// Plain snapshot of the X, Y and Z offsets a correction value had on the device before
        /// this control zeroed them; kept as a separate object so later edits to the live value
        /// leave the snapshot intact.
        /// </summary>
        private class XYZValues
        {
            private double _x;
            private double _y;
            private double _z;

            public double X
            {
                get { return _x; }
                set { _x = value; }
            }

            public double Y
            {
                get { return _y; }
                set { _y = value; }
            }

            public double Z
            {
                get { return _z; }
                set { _z = value; }
            }

            /// <summary>
            /// Stores the three offsets exactly as given, with no rounding or range check.
            /// </summary>
            public XYZValues(double x, double y, double z)
            {
                _x = x;
                _y = y;
                _z = z;
            }
        }

        /// <summary>
        /// One-based plate number from the selected PlateComboBoxItem, and the key into each
        /// PositionComboBoxItem.CorrectionValues dictionary; starts at plate 1 before any plate is
        /// selected.
        /// </summary>
        int _currentPlate = 1;
        /// <summary>
        /// Mirrors PositionComboBox.SelectedIndex, so -1 means no position is selected.
        /// </summary>
        int _currentPosition = 0;
        /// <summary>
        /// Nesting counter for SetEnabledState: each disable adds one, each enable removes one down
        /// to zero, and controls are enabled only at zero; code paths that need a clean start set
        /// it back to 0 directly.
        /// </summary>
        int _disabledCount = 0;
        /// <summary>
        /// Z offset given to newly created MALDI correction values; PositionButton_Click moves it
        /// to 0.9 below the last Z the user reached, so later MALDI positions start lower than that
        /// height.
        /// </summary>
        double _initialValueForZ  = -5;
        /// <summary>
        /// When true, leaving the control asks whether to persist modified values before they are
        /// restored.
        /// </summary>
        bool _persistOnLeave = false;

        /// <summary>
        /// Set after any accepted offset move; PersistCorrectionValues clears it and sets it again
        /// if any upload fails, so afterwards it means unsaved or failed changes remain.
        /// </summary>
        bool _modified = false;

        LayoutTypeEnum _layoutType = LayoutTypeEnum.Default;

        /// <summary>
        /// Tray definitions read once per device attach and passed to every GetTrayUnitDefinition
        /// call, so the configuration checks and plate lists all see the same snapshot.
        /// </summary>
        Dictionary<string, TrayUnitDefinition> _trayUnitDefinitions = null;
        AfracoDevice _afracoDevice = null;

        /// <summary>
        /// Starts as Passed, is set to Failed or Done by the prerequisite checks, and is set to
        /// Done with a no-changes comment once the device is ready.
        /// </summary>
        Agilent.LabDeviceToolkit.Xml.TESTSTATUS _testStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed;
        string _testComment = "";

        /// <summary>
        /// Per-plate list of correction values gathered in InitializeUserInterface, ordered by
        /// plate and then by position.
        /// </summary>
        List<AfracoPositionCorrectionValue> _correctionValues = new List<AfracoPositionCorrectionValue>();
        /// <summary>
        /// Keyed by the correction value object itself, so lookups depend on the same instance
        /// stored in the position items; an entry is removed once the old offsets are restored or
        /// the new ones are accepted.
        /// </summary>
        Dictionary<AfracoPositionCorrectionValue, XYZValues> _oldCorrectionValues = new Dictionary<AfracoPositionCorrectionValue, XYZValues>();

        /// <summary>
        /// Returns the live list rather than a copy. When InitializeUserInterface gathered no
        /// values, it instead flattens every plate's value from every position item, in position
        /// order.
        /// </summary>
        public List<AfracoPositionCorrectionValue> CorrectionValues
        {
            get 
            {
                // A non-empty gathered list takes priority, even if values added later by plate
                // changes are not in it.
                if (_correctionValues.Count > 0)
                    return _correctionValues;
                else
                {
                    List<AfracoPositionCorrectionValue> correctionValues = new List<AfracoPositionCorrectionValue>();

                    foreach (PositionComboBoxItem item in this.PositionComboBox.Items)
                    {
                        foreach (AfracoPositionCorrectionValue cv in item.CorrectionValues.Values)
                        {
                            correctionValues.Add(cv);
                        }
                    }

                    return correctionValues;
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged only on a real change, so assigning the same comment twice
        /// notifies once.
        /// </summary>
        public string TestComment
        {
            get { return _testComment; }
            set
            {
                if (_testComment != value)
                {
                    _testComment = value;
                    RaisePropertyChanged("TestComment");
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the status actually changes.
        /// </summary>
        public Agilent.LabDeviceToolkit.Xml.TESTSTATUS TestStatus
        {
            get { return _testStatus; }
            set
            {
                if (_testStatus != value)
                {
                    _testStatus = value;
                    RaisePropertyChanged("TestStatus");
                }
            }
        }

        /// <summary>
        /// The private setter keeps the height box in step with the layout. It is enabled only for
        /// MALDI and only while _disabledCount is zero.
        /// </summary>
        public LayoutTypeEnum LayoutType 
        {
            get { return _layoutType; }
            private set 
            {
                if (_layoutType != value)
                {
                    _layoutType = value;
                    this.HeightGroupBox.Enabled = (_disabledCount == 0 && _layoutType == LayoutTypeEnum.MALDI);

                    RaisePropertyChanged("LayoutType");
                }
            } 
        }

        /// <summary>
        /// Plate number, not a combo-box index; plates are numbered from 1.
        /// </summary>
        public int CurrentPlate
        {
            get { return _currentPlate; }
        }

        public int CurrentPosition
        {
            get { return _currentPosition; }
        }

        public bool Modified
        {
            get { return _modified; }
        }

        /// <summary>
        /// Read by the Leave handler; setting it has no immediate effect.
        /// </summary>
        public bool PersistOnLeave
        {
            get { return _persistOnLeave; }
            set { _persistOnLeave = value; }
        }

        /// <summary>
        /// Assigning this runs the whole detach-and-attach sequence in SetAfracoDevice, including
        /// dialogs and device commands, so it must be set on the UI thread.
        /// </summary>
        internal AfracoDevice AfracoDevice
        {
            get { return _afracoDevice; }
            set { SetAfracoDevice(value); }
        }

        /// <summary>
        /// Serializes SetAfracoDevice so a detach and a new attach cannot interleave.
        /// </summary>
        private object _afracoDeviceLock = new object();

        public AfracoPositionAccuracyControl()
		{
            InitializeComponent();

            // Every message box in this control uses Text as its caption, so it is set to the
            // application's product name here.
            this.Text = System.Windows.Forms.Application.ProductName;
		}

        private void AfracoPositionAccuracyControl_Load(object sender, EventArgs e)
        {
			
        }

        /// <summary>
        /// Applies the counter-based enable rule. For example, two disables followed by one enable
        /// leave the count at 1, so everything stays disabled. An enable at count 0 keeps it at 0.
        /// The enabled argument is then replaced by whether the count is zero.
        /// </summary>
        private void SetEnabledState(bool enabled, bool allowReset)
        {
            if (enabled)
            {
                if (_disabledCount > 0)
                    _disabledCount--;
            }
            else
                _disabledCount++;
               
            enabled = (_disabledCount == 0);

            this.NavigationGroupBox.Enabled = enabled;
            this.ControlGroupBox.Enabled = enabled;
            // Offset and height buttons need a selected position, because their handlers read the
            // selected item's correction value for the current plate.
            this.PositionOffsetGroupBox.Enabled = (enabled && (this.PositionComboBox.SelectedIndex != -1));
            this.HeightGroupBox.Enabled = (enabled && (_layoutType == LayoutTypeEnum.MALDI) && (this.PositionComboBox.SelectedIndex != -1));
            // The device box with reset, previous and door buttons can stay usable while
            // everything else is disabled, which lets the user recover from reset-required or
            // error states.
            this.DeviceGroupBox.Enabled = (enabled | allowReset);
        }

        /// <summary>
        /// Detaches the previous device, then attaches the new one. The initialization check,
        /// layout choice and prerequisite checks each may stop the attach early, leaving the
        /// control disabled except where reset is allowed.
        /// </summary>
        private void SetAfracoDevice(AfracoDevice afracoDevice)
        {
            lock (_afracoDeviceLock)
            {
                // Counts as one disable; each return path below either keeps it or resets the
                // counter.
                SetEnabledState(false, false);

                // Clear sampler ID label
                this.SamplerIdentifierLabel.Text = Strings.SamplerIdentifierNotSet;

                // Clearup old device
                if (_afracoDevice != null)
                {
                    // Save current correction values if changed
                    PersistCorrectionValuesIfRequired();

                    // (Re-)Store current values of position correction values (if modifications are made, but not stored yet)
                    RestoreCorrectionValues();

                    // Remove device event handlers
                    _afracoDevice.OnEvent -= new EventHandler<ComponentDataEventArgs>(_afracoDevice_OnEvent);
                    // Teardown first persists (if the user agrees), then restores. Values
                    // persisted successfully were already removed from _oldCorrectionValues, so
                    // the restore only writes back offsets that were never saved.
                    _afracoDevice.OnCloseDoorRequired -= new EventHandler<SamplerDevice.UserInteractionEventArgs>(_afracoDevice_OnCloseDoorRequired);
                    _afracoDevice.OnTurnOffPumpRequired -= new EventHandler<SamplerDevice.UserInteractionEventArgs>(_afracoDevice_OnTurnOffPumpRequired);
                    _afracoDevice.CommandExecutionStarted -= new EventHandler(_afracoDevice_CommandExecutionStarted);
                    _afracoDevice.CommandExecutionFinished -= new EventHandler<LCDeviceBase.CommandReplyEventArgs>(_afracoDevice_CommandExecutionFinished);
                    _afracoDevice.OnResetStarted -= new EventHandler(_afracoDevice_OnResetStarted);
                    _afracoDevice.OnResetFinished -= new EventHandler(_afracoDevice_OnResetFinished);
                    _afracoDevice.OnResetFailed -= new EventHandler(_afracoDevice_OnResetFailed);

                    // Reset controls
                    this.PositionComboBox.SelectedIndex = -1;
                    // Clearing the items after setting the index to -1 lets the selection handler
                    // run once with no selection, which clears the offset labels.
                    this.PositionComboBox.Items.Clear();
                    this.lcStatusBox1.PropertyChanged -= new PropertyChangedEventHandler(lcStatusBox1_PropertyChanged);
                    this.lcStatusBox1.Module = null;
                    this.lcStatusBox1.DeviceDriver = null;

                    // Turn off indoor light
                    _afracoDevice.IndoorLight.TurnOff();
                }

                // Set new Afraco
                _afracoDevice = afracoDevice;

                // Return if Afraco is not available
                if (_afracoDevice == null)
                    return;

                // Add device event handlers
                _afracoDevice.OnResetStarted += new EventHandler(_afracoDevice_OnResetStarted);
                // Reset handlers are subscribed before DoResetIfRequired so a reset started by
                // that call is reported in the status box.
                _afracoDevice.OnResetFinished += new EventHandler(_afracoDevice_OnResetFinished);
                _afracoDevice.OnResetFailed += new EventHandler(_afracoDevice_OnResetFailed);
                _afracoDevice.OnCloseDoorRequired += _afracoDevice_OnCloseDoorRequired;
                _afracoDevice.OnTurnOffPumpRequired += _afracoDevice_OnTurnOffPumpRequired;

                // Reset device if required
                _afracoDevice.DoResetIfRequired();

                // An uninitialized device leaves only the device box usable. The OnResetFinished
                // handler later builds the UI when a reset completes.
                if (_afracoDevice.InitializationState != AfracoInitializationState.InitializationFinished)
                {
                    // Prevent additional enable / disable of controls
                    _disabledCount = 0;

                    // Set controls
                    SetEnabledState(false, true);

                    // Shows the reset-required state in yellow until a reset-started or
                    // reset-finished event changes it.
                    lcStatusBox1.BackColor = lcStatusBox1.Yellow;
                    lcStatusBox1.Text = Strings.AfracoResetRequired;

                    // A test already marked Done keeps its status; otherwise a missing
                    // initialization fails the test.
                    if (TestStatus != Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done)
                    {
                        TestComment = Strings.AfracoInitializationFailed;
                        TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;
                    }

                    return;
                }

                // Turn on indoor light
                _afracoDevice.IndoorLight.TurnOn();

                // Initialize and show status box
                lcStatusBox1.DeviceDriver = _afracoDevice.DeviceDriver;
                lcStatusBox1.Module = _afracoDevice.Module;
                lcStatusBox1.PropertyChanged += new PropertyChangedEventHandler(lcStatusBox1_PropertyChanged);

                // Select MALDI or WELLPLATE if required
                PositionAccuracyCalibrationLayoutChooser layoutChooser = new PositionAccuracyCalibrationLayoutChooser();

                // Plate 1 of tray 1 decides which layout the chooser dialog preselects; the user
                // can still pick the other layout.
                _trayUnitDefinitions = _afracoDevice.GetTrayUnitDefinitions();
                TrayUnitDefinition trayUnit = this._afracoDevice.GetTrayUnitDefinition(1, 1, this._trayUnitDefinitions);

                if ((trayUnit != null) && trayUnit.IsMALDI)
                {
                    layoutChooser.SelectedLayout = LayoutTypeEnum.MALDI;
                }
                else
                {
                    layoutChooser.SelectedLayout = LayoutTypeEnum.WellPlate;
                }

                layoutChooser.ShowDialog(this);
                // Setting LayoutType after the dialog also updates the height box's enabled state
                // through the property setter.
                LayoutType = layoutChooser.SelectedLayout;

                 // If prerequisites are not fulfilled return
                if (CheckPrerequisites() == false)
                {
                    // Prevent additional enable / disable of controls
                    _disabledCount = 0;

                    // Set controls
                    SetEnabledState(false, (lcStatusBox1.ModuleState == LC1100ModuleState.Error));

                    // On failure the counter is reset to 0 and then one disable is applied, so
                    // only a module error still allows the device box.
                    return;
                }

                // Reaching this point means prerequisites hold; the comment stays until the first
                // accepted offset move clears it.
                TestComment = Strings.TestCommentNoChangesMade;
                TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done;

                // Add afraco eventhandler
                _afracoDevice.OnEvent += new EventHandler<ComponentDataEventArgs>(_afracoDevice_OnEvent);

                // Add command execution eventhandler
                _afracoDevice.CommandExecutionStarted += new EventHandler(_afracoDevice_CommandExecutionStarted);
                // Command events are subscribed only after setup, so commands sent during the
                // prerequisite checks don't touch the enable counter.
                _afracoDevice.CommandExecutionFinished += new EventHandler<LCDeviceBase.CommandReplyEventArgs>(_afracoDevice_CommandExecutionFinished);

                InitializeUserInterface();
            }
        }

        /// <summary>
        /// Checks every plate of tray 1 for exactly 384 wells. For example, 16×24 or 24×16 both
        /// pass. A missing definition or any other count returns False at once, and zero plates
        /// returns True.
        /// </summary>
        private LCDeviceBase.DeviceBoolean AreAllPlatesConfiguredFor384Wellplates()
        {
            if (_afracoDevice == null)
                return LCDeviceBase.DeviceBoolean.Undefined;

            TrayUnitDefinition trayUnit = null;

            for (int i = 1; i <= _afracoDevice.TrayInformation.TotalNumberOfWellPlateUnits; i++)
            {
                trayUnit = this._afracoDevice.GetTrayUnitDefinition(1, i, this._trayUnitDefinitions);

                if ((trayUnit == null) || ((trayUnit.NumberOfColumns * trayUnit.NumberOfRows) != 384))
                {
                    return LCDeviceBase.DeviceBoolean.False;
                }
            }

            return LCDeviceBase.DeviceBoolean.True;
        }

        /// <summary>
        /// Returns True as soon as any plate on tray 1 has a MALDI definition; plates with missing
        /// definitions are skipped rather than failing the check.
        /// </summary>
        private LCDeviceBase.DeviceBoolean IsAtLeastOnePlateConfiguredForMALDI()
        {
            if (_afracoDevice == null)
                return LCDeviceBase.DeviceBoolean.Undefined;

            TrayUnitDefinition trayUnit = null;

            for (int i = 1; i <= _afracoDevice.TrayInformation.TotalNumberOfWellPlateUnits; i++)
            {
                trayUnit = this._afracoDevice.GetTrayUnitDefinition(1, i, this._trayUnitDefinitions);

                if ((trayUnit != null) && trayUnit.IsMALDI)
                {
                    return LCDeviceBase.DeviceBoolean.True;
                }
            }

            return LCDeviceBase.DeviceBoolean.False;
        }
        
        /// <summary>
        /// Uses the first MALDI plate's Id as the reference and returns False at the first MALDI
        /// plate with a different Id. For example, Ids T1, T1, T2 give False. If no plate is MALDI,
        /// the result is True. An empty or null reference Id is replaced by the next MALDI Id.
        /// </summary>
        private LCDeviceBase.DeviceBoolean AreAllConfiguredMALDITargetsOfSameType()
        {
            if (_afracoDevice == null)
                return LCDeviceBase.DeviceBoolean.Undefined;

            string targetId = string.Empty;
            TrayUnitDefinition trayUnit = null;

            for (int i = 1; i <= _afracoDevice.TrayInformation.TotalNumberOfWellPlateUnits; i++)
            {
                trayUnit = this._afracoDevice.GetTrayUnitDefinition(1, i, this._trayUnitDefinitions);

                if ((trayUnit != null) && trayUnit.IsMALDI)
                {
                    if (String.IsNullOrEmpty(targetId))
                    {
                        targetId = trayUnit.Id;
                    }
                    else
                    {
                        if (targetId.Equals(trayUnit.Id) == false)
                        {
                            return LCDeviceBase.DeviceBoolean.False;
                        }
                    }
                }
            }

            return LCDeviceBase.DeviceBoolean.True;
        }

        /// <summary>
        /// Stricter than the at-least-one check: every plate on tray 1 must have a definition and
        /// be MALDI.
        /// </summary>
        private LCDeviceBase.DeviceBoolean AreAllPlatesConfiguredForMALDI()
        {
            if (_afracoDevice == null)
                return LCDeviceBase.DeviceBoolean.Undefined;

            TrayUnitDefinition trayUnit = null;

            for (int i = 1; i <= _afracoDevice.TrayInformation.TotalNumberOfWellPlateUnits; i++)
            {
                trayUnit = this._afracoDevice.GetTrayUnitDefinition(1, i, this._trayUnitDefinitions);

                if ((trayUnit == null) || (trayUnit.IsMALDI == false))
                {
                    return LCDeviceBase.DeviceBoolean.False;
                }
            }

            return LCDeviceBase.DeviceBoolean.True;
        }

        /// <summary>
        /// Names the entry from its row and column, for example row 1 and column 24 become A24.
        /// </summary>
        void AddPositionComboBoxItem(int row, int column)
        {
            AddPositionComboBoxItem(GetPositionName(row, column), row, column);
        }

        void AddPositionComboBoxItem(string text, int row, int column)
        {
            // Items start with only their default row and column; a per-plate correction value is
            // added later, when a plate or position is first selected.
            PositionComboBoxItem item = new PositionComboBoxItem(text, null);
            item.DefaultRow = row;
            item.DefaultColumn = column;

            this.PositionComboBox.Items.Add(item);
        }

        /// <summary>
        /// Creates the correction value for one plate and position. It reads the device's current
        /// offsets, records them as the undo snapshot, uploads zero offsets, and then puts the
        /// remembered values back into the in-memory object. Dictionary.Add throws if this same
        /// object is already recorded. A null item returns null without touching the device.
        /// </summary>
        AfracoPositionCorrectionValue AddPositionCorrectionValue(int plate, PositionComboBoxItem item)
        {

            if (item != null)
            {
                // Get current settings
                AfracoPositionCorrectionValue correctioneValue = _afracoDevice.GetPositionCorrectionValue(plate, item.DefaultRow, item.DefaultColumn);

                // MALDI values keep the old X and Y but start Z at _initialValueForZ, -5 at first,
                // so the needle's height is approached again from that starting point.
                if (LayoutType == LayoutTypeEnum.MALDI)
                {
                    XYZValues oldValues = new XYZValues(correctioneValue.X, correctioneValue.Y, correctioneValue.Z);

                    _oldCorrectionValues.Add(correctioneValue, oldValues);

                    // Initialize theh correction values
                    correctioneValue.X = 0;
                    correctioneValue.Y = 0;
                    correctioneValue.Z = 0;

                    // Upload these values to AFC
                    _afracoDevice.SetPositionCorrectionValue(correctioneValue, 2, false);

                    // Update correction values in position combo box
                    correctioneValue.X = oldValues.X;
                    correctioneValue.Y = oldValues.Y;

                    // Set inital value just below board
                    correctioneValue.Z = _initialValueForZ;
                }
                else
                {
                    // Well-plate values keep all three old offsets in memory, so the first move
                    // goes to the previously calibrated position.
                    XYZValues oldValues = new XYZValues(correctioneValue.X, correctioneValue.Y, correctioneValue.Z);

                    _oldCorrectionValues.Add(correctioneValue, oldValues);

                    // Initialize theh correction values
                    correctioneValue.X = 0;
                    correctioneValue.Y = 0;
                    correctioneValue.Z = 0;

                    // Upload these values to AFC
                    _afracoDevice.SetPositionCorrectionValue(correctioneValue, 2, false);

                    // Update correction values in position combo box
                    correctioneValue.X = oldValues.X;
                    correctioneValue.Y = oldValues.Y;
                    correctioneValue.Z = oldValues.Z;
                }

                // Stored under its plate in the item's dictionary, which
                // MoveNeedleToCurrentPosition and PlateComboBox_SelectedIndexChanged test with
                // ContainsKey.
                item.AddCorrectionValue(correctioneValue);

                return correctioneValue;
            }

            return null;
        }

        /// <summary>
        /// Turns the row into a letter counted from A and appends the column number. For example,
        /// row 16 gives 64 + 16 = 80, the letter P, so (16, 1) becomes P1. Math.Min caps the letter
        /// at Z, so row 30 is also named Z.
        /// </summary>
        string GetPositionName( int row, int column)
        {
            return String.Format("{0}{1}", Char.ConvertFromUtf32(Math.Min(90, 64 + row)), column);
        }

        /// <summary>
        /// Builds the plate list and the corner positions for the chosen layout, then selects the
        /// first position, which moves the needle there. Finally it resets the disable counter and
        /// enables the controls unless the status box reports a module error. The device must
        /// already be set and initialized.
        /// </summary>
        void InitializeUserInterface()
        {
            // Set sampler identifier
            if (_afracoDevice.Module != null)
            {
                SamplerIdentifierLabel.Text = string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.AfracoSamplerIdentifier, _afracoDevice.Module.ModuleUniqueIdentifier);
            }

            // Clear items
            this.CreatePlateComboBoxItems();

            // Clear items
            this.PositionComboBox.Items.Clear();
            this.PositionComboBox.MaxAccessibleIndex = 1;

            if (_layoutType == LayoutTypeEnum.MALDI)
            {

                // MALDI corner positions come from the first listed MALDI plate. The shared-Id
                // check in CheckWellPlateConfiguration makes them the same for every MALDI plate.
                if (this.PlateComboBox.Items.Count > 0)
                {
                    PlateComboBoxItem plate = this.PlateComboBox.Items[0] as PlateComboBoxItem;

                    if (plate != null)
                    {
                        TrayUnitDefinition trayUnit = this._afracoDevice.GetTrayUnitDefinition(1, plate.Plate, _trayUnitDefinitions);
                        if (trayUnit != null)
                        {
                            // First row first column target
                            AddPositionComboBoxItem(1, 1);

                            // A one-column target yields only A1. A single row with several
                            // columns yields A1 and the last column. Only a grid of at least 2 by
                            // 2 gives all four corners.
                            if (trayUnit.NumberOfColumns > 1)
                            {
                                // First row last column target
                                AddPositionComboBoxItem(1, trayUnit.NumberOfColumns);

                                if (trayUnit.NumberOfRows > 1)
                                {
                                    // Last row first column target
                                    AddPositionComboBoxItem(trayUnit.NumberOfRows, 1);

                                    // Last row last column target
                                    AddPositionComboBoxItem(trayUnit.NumberOfRows, trayUnit.NumberOfColumns);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A1
                AddPositionComboBoxItem(1, 1);

                // A24
                AddPositionComboBoxItem(1, 24);

                // P1
                AddPositionComboBoxItem(16, 1);

                // P24
                AddPositionComboBoxItem(16, 24);
            }

            // Values that don't exist yet are not gathered here; while the list stays empty, the
            // CorrectionValues getter reads them from the items instead.
            _correctionValues.Clear();

            // Add positions    
            foreach (PlateComboBoxItem plate in this.PlateComboBox.Items)
            {
                foreach (PositionComboBoxItem item in this.PositionComboBox.Items)
                {
                    foreach (AfracoPositionCorrectionValue cv in item.CorrectionValues.Values)
                    {
                        if ( cv.Plate == plate.Plate )
                            _correctionValues.Add(cv);
                    }
                }
            }

            // Selecting index 0 fires PositionComboBox_SelectedIndexChanged, which creates the
            // value for the current plate if needed, marks it handled and moves the needle.
            this.PositionComboBox.SelectedIndex = 0;

            this.HeightGroupBox.Enabled = (_disabledCount == 0 && _layoutType == LayoutTypeEnum.MALDI);

            // Reset disable counter to allow enable again
            _disabledCount = 0;

            if (this.lcStatusBox1.ModuleState != LC1100ModuleState.Error)
            {
                SetEnabledState(true, true);
            }
            else
                SetEnabledState(false, true);

        }

        /// <summary>
        /// Lists plate numbers 1 to the tray's well-plate unit count, keeping only MALDI plates in
        /// the MALDI layout. It then selects the first plate and sets the plate progress bar. A
        /// MALDI layout with no MALDI plate leaves the list empty and the bar hidden.
        /// </summary>
        void CreatePlateComboBoxItems()
        {
            this.PlateComboBox.Items.Clear();
            // Starts at 0; PositionComboBox_SelectedIndexChanged raises it by one each time the
            // last position of a plate is reached.
            this.PlateComboBox.MaxAccessibleIndex = 0;

            if (_layoutType == LayoutTypeEnum.MALDI)
            {

                TrayUnitDefinition trayUnit = null;

                for (int i = 1; i <= _afracoDevice.TrayInformation.TotalNumberOfWellPlateUnits; i++)
                {
                    trayUnit = this._afracoDevice.GetTrayUnitDefinition(1, i, this._trayUnitDefinitions);

                    if ((trayUnit != null) && (trayUnit.IsMALDI == true))
                    {
                        this.PlateComboBox.Items.Add(new PlateComboBoxItem(i.ToString(), i));
                    }
                }
            }
            else
            {
                for (int i = 1; i <= _afracoDevice.TrayInformation.TotalNumberOfWellPlateUnits; i++)
                {
                    this.PlateComboBox.Items.Add(new PlateComboBoxItem(i.ToString(), i));
                }
            }

            if (this.PlateComboBox.Items.Count > 0)
            {
                this.PlateComboBox.SelectedIndex = 0;
            }

            this.PlateProgressBar.Visible = (this.PlateComboBox.SelectedIndex != -1);
            this.PlateProgressBar.Maximum = this.PlateComboBox.Items.Count;
            // Shows how many plates are reachable. For example, 4 plates with MaxAccessibleIndex 0
            // give a value of 1, capped at the plate count.
            this.PlateProgressBar.Value = Math.Min(this.PlateProgressBar.Maximum, (this.PlateComboBox.MaxAccessibleIndex + 1));
        }

        /// <summary>
        /// Reacts only to a switch to the Error module state. It disables with reset allowed, and
        /// nothing here re-enables when the error clears.
        /// </summary>
        private void lcStatusBox1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ( e.PropertyName.Equals("ModuleState") )
            {
                if (lcStatusBox1.ModuleState == LC1100ModuleState.Error)
                {
                    SetEnabledState(false, true);
                }
            }
        }

        /// <summary>
        /// Returns true when no device is set, so CheckPrerequisites handles the missing device
        /// itself. Otherwise it requires an installed well-plate tray and a tray configuration that
        /// fits the chosen layout, and records a failed test status with a comment when the
        /// configuration does not fit.
        /// </summary>
        private bool CheckWellPlateConfiguration()
        {
            // Without device no need to proceed
            if (_afracoDevice == null)
                return true;


            // Keeps asking until the tray reports installed or the user presses Cancel; each Retry
            // re-reads the tray state.
            while ((_afracoDevice.TrayInformation.IsWellplateTrayInstalled == false) &&
                   (MessageBox.Show(this, Strings.MessageErrorCalibrationRequiresWellPlateTray, this.Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) != DialogResult.Cancel))
            {
                
            }

            // Cancelling with no tray installed marks the test Done rather than Failed.
            if (_afracoDevice.TrayInformation.IsWellplateTrayInstalled == false)
            {
                TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done;
                return false;
            }

            // Every non-MALDI layout is checked against the 384-well rule.
            if (LayoutType != LayoutTypeEnum.MALDI)
            {
                if (AreAllPlatesConfiguredFor384Wellplates() != LCDeviceBase.DeviceBoolean.True)
                {
                    MessageBox.Show(this, Strings.Message384WPNotConfigured, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    TestComment = Strings.TestCommentInvalidTrayConfiguration;
                    TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;

                    return false;
                }
            }
            else
            {
                if (IsAtLeastOnePlateConfiguredForMALDI() != LCDeviceBase.DeviceBoolean.True)
                {
                    MessageBox.Show(this, Strings.MessageMALDINotConfiguredASingleOne, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    TestComment = Strings.TestCommentInvalidTrayConfiguration;
                    TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;

                    return false;
                }

                if (AreAllConfiguredMALDITargetsOfSameType() != LCDeviceBase.DeviceBoolean.True)
                {
                    MessageBox.Show(this, Strings.MessageMALDINotAllTargetsOfIdenticalType, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    TestComment = Strings.TestCommentInvalidTrayConfiguration;
                    TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the tray configuration and then the pusher state for the layout. MALDI needs the
        /// pusher removed. Well-plate needs the pusher installed and a needle state of OK, NEAR_OK
        /// or UNKNOWN. Any failure returns false after setting the test status.
        /// </summary>
        private bool CheckPrerequisites()
        {
            // Without device no need to proceed
            if (_afracoDevice == null)
                return false;

            // Wellplate and Tray configuration must fullfill requirements
            if (CheckWellPlateConfiguration() == false)
            {
                return false;
            }

            if (_layoutType == LayoutTypeEnum.MALDI)
            {
                if (_afracoDevice.PusherState == AfracoPusherState.Installed)
                {
                    // CNON is sent only when the pusher state does not match the layout, before
                    // the prompt loop. CNOF is sent after the loop in every case.
                    _afracoDevice.SendCommandSynchronously("CNON");
                }

                // Retry re-reads PusherState; Cancel leaves the loop with the pusher still
                // installed, which the next check turns into a Done status.
                while ((_afracoDevice.PusherState == AfracoPusherState.Installed) &&
                       (MessageBox.Show(this, Strings.MessageSpottingAdapterRequired, this.Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) != DialogResult.Cancel))
                {

                }

                _afracoDevice.SendCommandSynchronously("CNOF");

                if (_afracoDevice.PusherState == AfracoPusherState.Installed)
                {
                    TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done;

                    return false;
                }
            }
            else
            {
                if (_afracoDevice.PusherState != AfracoPusherState.Installed)
                {
                    _afracoDevice.SendCommandSynchronously("CNON");
                }

                // Same retry pattern as the MALDI branch, but here the pusher must be installed.
                while ((_afracoDevice.PusherState != AfracoPusherState.Installed) &&
                       (MessageBox.Show(this, Strings.MessagePACPusherRequired, this.Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) != DialogResult.Cancel))
                {

                }

                _afracoDevice.SendCommandSynchronously("CNOF");

                if (_afracoDevice.PusherState != AfracoPusherState.Installed)
                {
                    TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done;

                    return false;
                }

                // A needle in any state other than OK, NEAR_OK or UNKNOWN fails the test as bent.
                if ((_afracoDevice.NeedleState != SamplerNeedleState.ES_AFC_NEEDLE_OK)
                    && (_afracoDevice.NeedleState != SamplerNeedleState.ES_AFC_NEEDLE_NEAR_OK)
                    && (_afracoDevice.NeedleState != SamplerNeedleState.ES_AFC_NEEDLE_UNKNOWN))
                {
                    MessageBox.Show(this, Strings.MessageNeedleBent, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    TestComment = Strings.NeedleStateBent;
                    TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;

                    return false;
                }
            }

            return true;
        }

        void _afracoDevice_OnResetStarted(object sender, EventArgs e)
        {
            lcStatusBox1.BackColor = lcStatusBox1.Yellow;
            lcStatusBox1.Text = Strings.AfracoInitializing;
        }

        /// <summary>
        /// Leaves only the device box usable, so the user can press Reset again.
        /// </summary>
        void _afracoDevice_OnResetFailed(object sender, EventArgs e)
        {
            lcStatusBox1.Text = Strings.AfracoInitializationFailed;

            SetEnabledState(false, true);
        }

        /// <summary>
        /// Unsubscribes both reset handlers, so only the first reset to finish after attach
        /// rebuilds the UI; later resets from the Reset button only update the status box through
        /// OnResetStarted.
        /// </summary>
        void _afracoDevice_OnResetFinished(object sender, EventArgs e)
        {
            _afracoDevice.OnResetFinished -= new EventHandler(_afracoDevice_OnResetFinished);
            _afracoDevice.OnResetFailed -= new EventHandler(_afracoDevice_OnResetFailed);

            InitializeUserInterface();
        }

        /// <summary>
        /// Paired with CommandExecutionStarted: each command disables once and its end enables
        /// once, so the counter returns to its previous value.
        /// </summary>
        void _afracoDevice_CommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            SetEnabledState(true, true);
        }

        void _afracoDevice_CommandExecutionStarted(object sender, EventArgs e)
        {
            SetEnabledState(false, false);
        }

        /// <summary>
        /// Retry leaves Abort unchanged; Cancel aborts the device action, ends the test as Done and
        /// leaves only the device box usable.
        /// </summary>
        void _afracoDevice_OnCloseDoorRequired(object sender, SamplerDevice.UserInteractionEventArgs e)
        {
            if (MessageBox.Show(this, Strings.MessageSamplersDoorOpenedPleaseClose, this.Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                e.Abort = true;

                TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done;

                SetEnabledState(false, true);
            }
        }

        /// <summary>
        /// Same pattern as the door prompt, but with OK and Cancel buttons.
        /// </summary>
        void _afracoDevice_OnTurnOffPumpRequired(object sender, SamplerDevice.UserInteractionEventArgs e)
        {
            if (MessageBox.Show(this, Strings.MaintenancePositionsAFCPumpIsOnDoWantToTurnOff, this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                e.Abort = true;

                TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done;

                SetEnabledState(false, true);
            }
        }

        void _afracoDevice_OnEvent(object sender, ComponentDataEventArgs e)
        {

        }

        /// <summary>
        /// At the last position it moves to the next plate instead; the plate handler then selects
        /// that plate's first position. On the last position of the last plate nothing happens.
        /// </summary>
        private void NextPosButton_Click(object sender, EventArgs e)
        {
            if (this.PositionComboBox.SelectedIndex < this.PositionComboBox.Items.Count - 1)
            {
                this.PositionComboBox.SelectedIndex++;
            }
            else
            {
                if (this.PlateComboBox.SelectedIndex < this.PlateComboBox.Items.Count - 1)
                {
                    this.PlateComboBox.SelectedIndex++;
                }
            }
        }

        /// <summary>
        /// At the first position it steps back a plate. The plate handler selects position 0 of
        /// that plate, not its last position.
        /// </summary>
        private void PrevPosButton_Click(object sender, EventArgs e)
        {
            if (this.PositionComboBox.SelectedIndex > 0)
            {
                this.PositionComboBox.SelectedIndex--;
            }
            else
            {
                if (this.PlateComboBox.SelectedIndex > 0)
                {
                    this.PlateComboBox.SelectedIndex--;
                }
            }
        }

        /// <summary>
        /// Moves the needle to the newly selected position and refreshes progress, navigation
        /// buttons, offset labels and the Save button. If the move returns no reply or is refused,
        /// it sets a failed status (only when a reply exists) and clears the selection.
        /// </summary>
        private void PositionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _currentPosition = PositionComboBox.SelectedIndex;

            // Index -1 skips the move, so the handler run caused by clearing the selection only
            // refreshes the controls.
            if (_currentPosition != -1)
            {
                LCReplyData replyData = MoveNeedleToCurrentPosition();

                if ((replyData == null) || !replyData.IsAcceptedCommand)
                {
                    if (replyData != null)
                    {
                        TestComment = string.Format(System.Globalization.CultureInfo.CurrentUICulture, 
                                                    Strings.MessageErrorAfracoWhileNeedleWasMoved,
                                                    this.PositionComboBox.Text,
                                                    replyData.CodeDescriptionLocalized, 
                                                    replyData.Code);
                        TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;

                        MessageBox.Show(this, _testComment, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Reset to no selection
                    PositionComboBox.SelectedIndex = -1;

                    this.PositionProgressBar.Visible = (this.PositionComboBox.SelectedIndex != -1);
                    return;
                }
            }

            this.PositionProgressBar.Visible = (this.PositionComboBox.SelectedIndex != -1);
            this.PositionProgressBar.Maximum = this.PositionComboBox.Items.Count;

            // Reached positions count, not just the current one. For example, selecting index 1
            // with MaxAccessibleIndex 3 shows 3, capped at the item count.
            int value = Math.Max(this.PositionComboBox.SelectedIndex + 1, this.PositionComboBox.MaxAccessibleIndex);

            value = Math.Min(this.PositionProgressBar.Maximum, value);

            this.PositionProgressBar.Value = value;

            // Reaching the last position unlocks one more plate, up to the plate count; the plate
            // progress bar is refreshed the next time a plate is selected.
            if (this.PositionComboBox.SelectedIndex == this.PositionComboBox.Items.Count - 1)
            {
                if (this.PlateComboBox.MaxAccessibleIndex < this.PlateComboBox.Items.Count)
                {
                    this.PlateComboBox.MaxAccessibleIndex = this.PlateComboBox.MaxAccessibleIndex + 1;
                }
            }

            if (this.PlateComboBox.SelectedIndex == this.PlateComboBox.Items.Count - 1)
            {
                // On the last plate, Next stays usable only before the last position; on earlier
                // plates it always can move on.
                NextPosButton.Enabled = (this.PositionComboBox.SelectedIndex < this.PositionComboBox.Items.Count - 1);
            }
            else
            {
                NextPosButton.Enabled = true;
            }

            if (this.PlateComboBox.SelectedIndex == 0)
            {
                PrevPosButton.Enabled = (this.PositionComboBox.SelectedIndex > 0);
            }
            else
            {
                PrevPosButton.Enabled = true;
            }
            
            PositionOffsetGroupBox.Enabled = (NavigationGroupBox.Enabled && (this.PositionComboBox.SelectedIndex != -1));

            // Display correction values for selected position in control
            ShowCorrectionValues(PositionComboBox.SelectedIndex);

            // Save becomes available once every position of at least one plate has been visited.
            SaveButton.Enabled = IsAnyPlateCompletelyTreated();
        }

        /// <summary>
        /// Ensures the current plate has a correction value for the selected position and marks it
        /// handled before moving. A refused move still counts as visited. Returns null when nothing
        /// is selected.
        /// </summary>
        private LCReplyData MoveNeedleToCurrentPosition()
        {
            PositionComboBoxItem item = PositionComboBox.SelectedItem as PositionComboBoxItem;

            if (item != null)
            {
                // In case correction value could not be created at plate canges for this position we have to create
                // it here to set initial handling flag
                if (item.CorrectionValues.ContainsKey(_currentPlate) == false)
                {
                    AddPositionCorrectionValue(_currentPlate, item);
                }

                item.CorrectionValues[_currentPlate].Handled = true;

                return _afracoDevice.MoveNeedleTo(_currentPlate,
                                                  item.CorrectionValues[_currentPlate].Row,
                                                  item.CorrectionValues[_currentPlate].Column,
                                                  item.CorrectionValues[_currentPlate].X,
                                                  item.CorrectionValues[_currentPlate].Y,
                                                  item.CorrectionValues[_currentPlate].Z);
            }

            return null;
        }

        /// <summary>
        /// Reads the selected item rather than the index argument and formats each offset with two
        /// decimals in the current culture. For example, -5 becomes -5.00 and 0.3 becomes 0.30.
        /// Without a selection the labels are blanked.
        /// </summary>
        private void ShowCorrectionValues(int index)
        {
            PositionComboBoxItem item = PositionComboBox.SelectedItem as PositionComboBoxItem;

            if (item != null)
            {
                AxisCorrValXLabel.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.00}", item.CorrectionValues[_currentPlate].X);
                AxisCorrValYLabel.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.00}", item.CorrectionValues[_currentPlate].Y);
                AxisCorrValZLabel.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:0.00}", item.CorrectionValues[_currentPlate].Z);
            }
            else
            {
                AxisCorrValXLabel.Text = "";
                AxisCorrValYLabel.Text = "";
                AxisCorrValZLabel.Text = "";
            }
        }

        /// <summary>
        /// Moves the needle to the stored offsets plus the button's step and stores the new offsets
        /// only if the device accepts the move. For example, X 0.10 plus a 0.05 step moves to 0.15
        /// and then stores 0.15. A refused move leaves the values and the modified flag unchanged.
        /// </summary>
        private void PositionButton_Click(object sender, EventArgs e)
        {
            AfracoPositionButton button = sender as AfracoPositionButton;

            PositionComboBoxItem positionItem = this.PositionComboBox.SelectedItem as PositionComboBoxItem;

            if ((button != null) && 
                (_afracoDevice != null) &&
                (positionItem != null))
            {
                LCReplyData replyData = _afracoDevice.MoveNeedleTo(positionItem.CorrectionValues[_currentPlate].Plate,
                                                                    positionItem.CorrectionValues[_currentPlate].Row,
                                                                    positionItem.CorrectionValues[_currentPlate].Column,
                                                                    positionItem.CorrectionValues[_currentPlate].X + button.XCorrectionValue,
                                                                    positionItem.CorrectionValues[_currentPlate].Y + button.YCorrectionValue,
                                                                    positionItem.CorrectionValues[_currentPlate].Z + button.ZCorrectionValue);

                if ((replyData != null) && replyData.IsAcceptedCommand)
                {
                    _modified = true;
                    this.SaveButton.Enabled = IsAnyPlateCompletelyTreated();

                    positionItem.CorrectionValues[_currentPlate].X = positionItem.CorrectionValues[_currentPlate].X + button.XCorrectionValue;
                    positionItem.CorrectionValues[_currentPlate].Y = positionItem.CorrectionValues[_currentPlate].Y + button.YCorrectionValue;
                    positionItem.CorrectionValues[_currentPlate].Z = positionItem.CorrectionValues[_currentPlate].Z + button.ZCorrectionValue;

                    // For example, reaching Z = -1.2 makes later new MALDI positions start at
                    // -2.1.
                    _initialValueForZ = positionItem.CorrectionValues[_currentPlate].Z - 0.9;

                    // Display correction values for selected position in control
                    ShowCorrectionValues(PositionComboBox.SelectedIndex);

                    // The no-changes comment set after setup is cleared on the first accepted move
                    // only; other comments are kept.
                    if (TestComment.Equals(Strings.TestCommentNoChangesMade))
                        TestComment = "";
                }
            }
        }
        /// <summary>
        /// Only starts the device reset; progress and the result come back through the reset
        /// events.
        /// </summary>
        private void ResetButton_Click(object sender, EventArgs e)
        {
            if (_afracoDevice != null)
            {
                _afracoDevice.DoReset();
            }
        }

        private bool IsCurrentPlateCompletelyTreated()
        {
            return IsPlateCompletelyTreated(_currentPlate);
        }

        /// <summary>
        /// A plate counts as complete only if every position item has a value for it and each value
        /// is handled; a missing value returns false. With no position items the loop is skipped
        /// and the result is true.
        /// </summary>
        private bool IsPlateCompletelyTreated(int plate)
        {
            PositionComboBoxItem item;

            for (int i = 0; i < this.PositionComboBox.Items.Count; i++)
            {
                item = this.PositionComboBox.Items[i] as PositionComboBoxItem;

                if ((item != null) && item.CorrectionValues.ContainsKey(plate))
                {
                    if (item.CorrectionValues[plate].Handled == false)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stops at the first complete plate; an empty plate list gives false.
        /// </summary>
        private bool IsAnyPlateCompletelyTreated()
        {
            PlateComboBoxItem item;

            for (int i = 0; i < this.PlateComboBox.Items.Count; i++)
            {
                item = this.PlateComboBox.Items[i] as PlateComboBoxItem;

                if ((item != null) && IsPlateCompletelyTreated(item.Plate))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the Modified flag of the current plate's values, so PersistCorrectionValues skips
        /// them and only other plates' changes are uploaded.
        /// </summary>
        private void ResetCurrentPlateModifiedFlages()
        {
            PositionComboBoxItem item;

            for (int i = 0; i < this.PositionComboBox.Items.Count; i++)
            {
                item = this.PositionComboBox.Items[i] as PositionComboBoxItem;

                if ( (item != null) && item.CorrectionValues.ContainsKey(_currentPlate))
                {
                    item.CorrectionValues[_currentPlate].Modified = false;
                }
            }
        }

        /// <summary>
        /// Uploads every value whose Modified flag is set, then persists each plate with at least
        /// one accepted upload once. It raises the finished or failed event and returns true only
        /// if all uploads were accepted. UI enabling is wrapped around the work as one disable and
        /// one enable.
        /// </summary>
        public bool PersistCorrectionValues()
        {
            using (new WaitCursor())
            {
                // Disable UI
                SetEnabledState(false, false);

                // Cleared first and set again on any failed upload, so afterwards it reports
                // whether anything is still unsaved.
                _modified = false;

                LCReplyData replyData = null;

                PositionComboBoxItem item = null;

                List<int> plates = new List<int>();

                // Set correction values
                for (int i = 0; i < this.PositionComboBox.Items.Count; i++)
                {
                    item = this.PositionComboBox.Items[i] as PositionComboBoxItem;

                    if (item != null)
                    {
                        foreach (AfracoPositionCorrectionValue correctionValue in item.CorrectionValues.Values)
                        {
                            if (correctionValue.Modified == true)
                            {
                                // The recorded offsets are dropped once the upload is accepted, so a
                                // later RestoreCorrectionValues never writes the old offsets over this
                                // value.
                                replyData = _afracoDevice.SetPositionCorrectionValue(correctionValue, 2, false);

                                if ((replyData == null) || !replyData.IsAcceptedCommand)
                                {
                                    _modified = true;
                                }
                                else
                                {
                                    if (_oldCorrectionValues.ContainsKey(correctionValue))
                                        _oldCorrectionValues.Remove(correctionValue);

                                    // After an accepted upload, the in-memory Z of the value is
                                    // set to 0.
                                    correctionValue.Z = 0;

                                    if (plates.Contains(correctionValue.Plate) == false)
                                    {
                                        plates.Add(correctionValue.Plate);
                                    }
                                }
                            }
                        }
                    }
                }

                // Persist correction values only one time after all positions are set
                foreach (int plate in plates)
                {
                    _afracoDevice.PersistPositionCorrectionValue(plate);
                }

                // Enable UI
                SetEnabledState(true, _afracoDevice != null && _afracoDevice.InitializationState != AfracoInitializationState.InitializationFinished);
            }

            if (_modified)
            {
                if (PersistCorrectionValuesFailed != null)
                    PersistCorrectionValuesFailed(this, new EventArgs());
            }
            else
            {
                if (PersistCorrectionValuesFinished != null)
                    PersistCorrectionValuesFinished(this, new EventArgs());
            }

            return (_modified == false);
        }
 
        /// <summary>
        /// Writes each recorded snapshot back to the device through a temporary value, so the
        /// in-memory values shown in the UI keep their edits. Snapshots are dropped only after an
        /// accepted upload, so failed ones are retried on the next call. Each affected plate is
        /// persisted once.
        /// </summary>
        public void RestoreCorrectionValues()
        {
            using (new WaitCursor())
            {
                // Disable UI
                SetEnabledState(false, false);

                PositionComboBoxItem item = null;

                LCReplyData replyData = null;

                List<int> plates = new List<int>();

                // Reset correction values
                for (int i = 0; i < this.PositionComboBox.Items.Count; i++)
                {
                    item = this.PositionComboBox.Items[i] as PositionComboBoxItem;

                    if (item != null)
                    {
                        foreach (AfracoPositionCorrectionValue correctionValue in item.CorrectionValues.Values)
                        {
                            if (_oldCorrectionValues.ContainsKey(correctionValue))
                            {
                                // Get old value
                                XYZValues oldValue = _oldCorrectionValues[correctionValue];

                                // Replace it with temporary value
                                AfracoPositionCorrectionValue tmpValue = new AfracoPositionCorrectionValue(correctionValue.Plate, correctionValue.Row, correctionValue.Column, oldValue.X, oldValue.Y, oldValue.Z);

                                // Reset correction valeos on SD
                                replyData = _afracoDevice.SetPositionCorrectionValue(tmpValue, 2, false);

                                if ((replyData != null) && replyData.IsAcceptedCommand)
                                {
                                    _oldCorrectionValues.Remove(correctionValue);

                                    if (plates.Contains(correctionValue.Plate) == false)
                                    {
                                        plates.Add(correctionValue.Plate);
                                    }
                                }
                            }
                        }
                    }
                }

                // Persist correction values only one time after all positions are set
                foreach (int plate in plates)
                {
                    _afracoDevice.PersistPositionCorrectionValue(plate);
                }

                // Enable UI
                SetEnabledState(true, _afracoDevice != null && _afracoDevice.InitializationState != AfracoInitializationState.InitializationFinished);
            }
        }

        /// <summary>
        /// Persists position correction values in case values are modified
        /// </summary>
        public bool PersistCorrectionValuesIfRequired() 
        {
            // Without modifications it returns false at once, with no dialog.
            if (this.Modified)
            {
                string msgCommon;
                bool resetAllExceptCurrentPlate = false;

                // The handled flag is not set individually for each plate. Because of that require to use 
                // 'IsCurrentPlateCompletelyTreated' instead of 'IsAnyPlateCompletelyTreated' 
                if (IsCurrentPlateCompletelyTreated())
                {
                    msgCommon = Strings.MessageQuestionCorrectionValuesAlteredPersist;
                }
                else
                {
                    // If there is only one plate
                    if (PlateComboBox.MaxAccessibleIndex == 0)
                    {
                        ResetCurrentPlateModifiedFlages();
                        _modified = false;

                        MessageBox.Show(this, Strings.MessageCorrectionValuesAlteredButDiscarded, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }

                    msgCommon = Strings.MessageQuestionCorrectionValuesAlteredPersistCompletedPlates;
                    resetAllExceptCurrentPlate = true;
                }

                // Returns true whenever the user chose to persist, even if the upload then failed;
                // callers check Modified or TestStatus for the result.
                if (DialogResult.Yes == MessageBox.Show(this, msgCommon, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    if (resetAllExceptCurrentPlate)
                    {
                        ResetCurrentPlateModifiedFlages();
                    }

                    PersistCorrectionValues();

                    if (Modified == true)
                    {
                        TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;
                        TestComment = Strings.MessageErrorAfracoWhilePersitingCorrectionValues;

                        MessageBox.Show(this, _testComment, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        TestComment = "";
                        TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed;
                    }

                    return true;
                }
                else
                {
                    // Declining keeps the edits on the device unsaved, and the following
                    // RestoreCorrectionValues writes the recorded offsets back.
                    _modified = false;
                    TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends MOVE 4 synchronously to the device; without a device nothing is sent.
        /// </summary>
        public void MoveArmToHomePosition()
        {
            if (_afracoDevice != null)
            {
                _afracoDevice.SendCommandSynchronously("MOVE 4");
            }
        }

        /// <summary>
        /// Order matters: optionally persist, then restore whatever was not persisted, then send
        /// the arm home. Restoring first would undo edits the user wants to save.
        /// </summary>
        private void AfracoPositionAccuracyControl_Leave(object sender, EventArgs e)
        {
            if (_persistOnLeave)
            {
                // Save current correction values if changed
                PersistCorrectionValuesIfRequired();
            }

            // (Re-)Store current values of position correction values (if modifications are made, but not stored yet)
            RestoreCorrectionValues();

            MoveArmToHomePosition();
        }

        /// <summary>
        /// Switches the working plate. It clears the position selection, creates missing correction
        /// values for this plate on every position, unlocks positions up to just past the last
        /// handled one, and selects position 0, which moves the needle.
        /// </summary>
        private void PlateComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            PlateComboBoxItem item = PlateComboBox.SelectedItem as PlateComboBoxItem;

            if (item != null)
            {
                _currentPlate = item.Plate;

                // Clearing first makes selecting index 0 below fire the position handler even when
                // position 0 was already selected.
                PositionComboBox.SelectedIndex = -1;

                int maxAccessibeIndex = 0;

                PositionComboBoxItem positionItem = null;

                for (int i = 0; i < this.PositionComboBox.Items.Count; i++)
                {
                    positionItem = this.PositionComboBox.Items[i] as PositionComboBoxItem;

                    if (positionItem != null)
                    {
                        // Check if plate is accassible for position
                        if (!positionItem.CorrectionValues.ContainsKey(_currentPlate))
                        {
                            // Values filled in here get their offsets recorded and zeroed on the
                            // device, so RestoreCorrectionValues can revert them, and
                            // MoveNeedleToCurrentPosition does not create them again because the
                            // key now exists.
                            AddPositionCorrectionValue(_currentPlate, positionItem);
                        }

                        if (positionItem.CorrectionValues[_currentPlate].Handled)
                            maxAccessibeIndex = i;
                    }
                }

                // For example, handled values at indexes 0 and 1 give 2; with none handled it is
                // 1.
                PositionComboBox.MaxAccessibleIndex = maxAccessibeIndex + 1; 

                if (this.PositionComboBox.Items.Count > 0)
                {
                    this.PositionComboBox.SelectedIndex = 0;
                }

                this.PlateProgressBar.Visible = (this.PlateComboBox.SelectedIndex != -1);
                this.PlateProgressBar.Maximum = this.PlateComboBox.Items.Count;
                this.PlateProgressBar.Value = Math.Min(this.PlateProgressBar.Maximum, (this.PlateComboBox.MaxAccessibleIndex + 1));
            }
        }

        /// <summary>
        /// Confirms with the user, discarding the current plate's changes if that plate is
        /// incomplete, then persists and records the test result. It ends with one more disable, so
        /// the control stays inactive after saving.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Disabled right away so a second click can't start another save while dialogs are
            // open.
            this.SaveButton.Enabled = false;

            if (IsCurrentPlateCompletelyTreated() == false)
            {
                if (MessageBox.Show(this, Strings.MessagePACToolWillBecomeInactiveAfterSaveDiscardCurrentPlate, 
                                          this.Text, 
                                          MessageBoxButtons.YesNo, 
                                          MessageBoxIcon.Question) == DialogResult.No)
                {
                    SaveButton.Enabled = true;
                    return;
                }

                ResetCurrentPlateModifiedFlages();
                // This disable is not undone here. With the one at the end of the method, the
                // counter rises by two (PersistCorrectionValues is net zero), so two enables are
                // needed before controls work again.
                SetEnabledState(false, false);
            }
            else
            {
                if (MessageBox.Show(this, Strings.MessagePACToolWillBecomeInactiveAfterSave,
                                          this.Text,
                                          MessageBoxButtons.YesNo,
                                          MessageBoxIcon.Question) == DialogResult.No)
                {
                    SaveButton.Enabled = true;
                    return;
                }

                SetEnabledState(false, false);
            }

            if (PersistCorrectionValues() == false)
            {
                TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;
                TestComment = Strings.MessageErrorAfracoWhilePersitingCorrectionValues;

                MessageBox.Show(this, _testComment, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

                this.SaveButton.Enabled = true;
            }
            else
            {
                TestComment = "";
                TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed;
            }

            // Raised for both outcomes; TestStatus tells listeners whether the save succeeded.
            if (SaveButtonPressed != null)
                SaveButtonPressed(this, new EventArgs());

            SetEnabledState(false, false);
        }

        /// <summary>
        /// Deactivates the door sensor first and opens the door only if the device accepts that,
        /// warning the user in between.
        /// </summary>
        private void openDoorButton_Click(object sender, EventArgs e)
        {
            if (_afracoDevice != null)
            {
                if (_afracoDevice.Door != null)
                {
                    LCReplyData replyData = _afracoDevice.Door.DoDeactivateDoorSensor();
                    if (replyData.IsAcceptedCommand)
                    {
                        MessageBox.Show(this, Strings.MessageBewareOpenDoor, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        _afracoDevice.Door.DoOpen();
                    }
                }
            }
        }

        /// <summary>
        /// Raised by TestComment, TestStatus and LayoutType when their values change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
	}
}
