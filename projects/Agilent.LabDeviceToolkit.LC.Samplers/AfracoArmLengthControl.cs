/*
 * A WinForms control for adjusting a sampler's ArmLength in 0.1 mm steps while the needle is sent
 * to fixed reference positions so the result can be checked. Assigning AfracoDevice rewires all
 * device and status-box handlers, calls DoResetIfRequired, and then either waits for
 * OnResetFinished or runs the prerequisite dialogs (pusher, needle state, 384-well plate
 * configuration) before filling the position list. The Left and Right buttons write a new length
 * to the device and move the needle again to the selected position. Revert and Reset fall back to
 * the length captured when the list was filled. Control enabling is driven by one disable counter
 * that is shared by setup code and command start/finish events, and the outcome is reported
 * through TestStatus and TestComment.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.Xml;
using static Agilent.LabDeviceToolkit.LC.LCDeviceBase;
using static Agilent.LabDeviceToolkit.LC.Samplers.SamplerDevice;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using SamplerNeedleState = Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.ICL_Sampler.SamplerNeedleState;
using UserInteractionEventArgs = Agilent.LabDeviceToolkit.LC.Samplers.SamplerDevice.UserInteractionEventArgs;
using DeviceBoolean = Agilent.LabDeviceToolkit.LC.LCDeviceBase.DeviceBoolean;

namespace Agilent.LabDeviceToolkit.LC.Samplers

{
    /// <summary>
    /// PropertyChanged is raised only for TestStatus, so a host watching the calibration result
    /// listens for that name.
    /// </summary>
    public class AfracoArmLengthControl : UserControl, INotifyPropertyChanged
    {
        public AfracoArmLengthControl()
        {
            InitializeComponent();
        }

        public event EventHandler PersistCorrectionValuesFinished;

        public event EventHandler PersistCorrectionValuesFailed;

        /// <summary>
        /// The setter always goes through SetAfracoDevice, so assigning even the same instance
        /// again detaches and reattaches every handler and rebuilds the UI.
        /// </summary>
        internal AfracoDevice AfracoDevice
        {
            get { return _afracoDevice; }
            set { SetAfracoDevice(value); }
        }
        
        /// <summary>
        /// Set by every Left/Right step and cleared by Revert. ResetButton_Click keeps the previous
        /// value when it reapplies a nonzero length.
        /// </summary>
        public bool Modified
        {
            get {return _modified;}
        }

        public string TestComment
        {
            get { return _testComment; }
            set { _testComment = value; }
        }

        /// <summary>
        /// PropertyChanged fires only on a real change. Moving back to NotSet also clears
        /// TestComment, so a reset result never carries a stale comment.
        /// </summary>
        public Agilent.LabDeviceToolkit.Xml.TESTSTATUS TestStatus
        {
            get { return _testStatus; }
            set
            {
                if (_testStatus != value)
                {
                    _testStatus = value;
                    if (_testStatus == TESTSTATUS.NotSet)
                    {
                        TestComment = "";
                    }
                    RaisePropertyChanged("TestStatus");
                }
            }
        }

        #region Private methods
        /// <summary>
        /// Runs under _afracoDeviceLock. The first SetEnabledState call raises the disable count.
        /// Later branches reset it to 0 before disabling once more, so the count ends at 1 unless
        /// InitializeUserInterface enables the controls.
        /// </summary>
        private void SetAfracoDevice(AfracoDevice afracoDevice)
        {
            lock (_afracoDeviceLock)
            {
                SetEnabledState(false, false);
                SamplerIdentifierLabel.Text = Strings.SamplerIdentifierNotSet;

                // Detaches from the previous device before switching, so its events can no longer
                // reach this control. Its light is turned off as it is released.
                if (_afracoDevice != null)
                {
                    _afracoDevice.OnEvent -= _afracoDevice_OnEvent;
                    _afracoDevice.OnCloseDoorRequired -= _afracoDevice_OnCloseDoorRequired;
                    _afracoDevice.OnTurnOffPumpRequired -= _afracoDevice_OnTurnOffPumpRequired;
                    _afracoDevice.CommandExecutionStarted -= _afracoDevice_CommandExecutionStarted;
                    _afracoDevice.CommandExecutionFinished -= _afracoDevice_CommandExecutionFinished;
                    _afracoDevice.OnResetFinished -= _afracoDevice_OnResetFinished;
                    _afracoDevice.OnResetFailed -= _afracoDevice_OnResetFailed;
                    _afracoDevice.OnResetStarted -= _afracoDevice_OnResetStarted;
                    lcStatusBox1.PropertyChanged -= lcStatusBox1_PropertyChanged;
                    lcStatusBox1.Module = null;
                    lcStatusBox1.DeviceDriver = null;
                    _afracoDevice.IndoorLight.TurnOff();
                }
                _afracoDevice = afracoDevice;

                // A null device leaves every control disabled, including Reset, and the identifier
                // label at its not-set text.
                if (_afracoDevice == null)
                    return;

                lcStatusBox1.DeviceDriver = _afracoDevice.DeviceDriver;
                lcStatusBox1.Module = _afracoDevice.Module;
                lcStatusBox1.PropertyChanged += lcStatusBox1_PropertyChanged;

                // Reset start and failure handlers are attached before DoResetIfRequired so that a
                // reset it triggers is shown in the status box. OnResetFinished is attached only
                // in the uninitialized branch below.
                _afracoDevice.OnResetStarted += _afracoDevice_OnResetStarted;
                _afracoDevice.OnResetFailed += _afracoDevice_OnResetFailed;
                _afracoDevice.OnCloseDoorRequired += _afracoDevice_OnCloseDoorRequired;
                _afracoDevice.OnTurnOffPumpRequired += _afracoDevice_OnTurnOffPumpRequired;

                lcStatusBox1.DeviceDriver = null; // Disconnects the configuration event handler in lcStatusBox, to prevent a reset of the error console
                lcStatusBox1.Module = null;
                _afracoDevice.DoResetIfRequired();
                // Reconnects the status box after the reset call so it follows the device's state
                // again.
                lcStatusBox1.DeviceDriver = _afracoDevice.DeviceDriver;
                lcStatusBox1.Module = _afracoDevice.Module;

                // Not initialized: exactly one disable is left in place, and Reset stays enabled
                // so the user can start initialization. When the reset finishes, OnResetFinished
                // rebuilds the UI. The test is marked Failed unless the user already aborted.
                if (_afracoDevice.InitializationState != AfracoInitializationState.InitializationFinished)
                {
                    _disabledCount = 0;
                    SetEnabledState(false, true);
                    _afracoDevice.OnResetFinished += _afracoDevice_OnResetFinished;
                    lcStatusBox1.BackColor = lcStatusBox1.Yellow;
                    lcStatusBox1.Text = Strings.AfracoResetRequired;
                    if (TestStatus != TESTSTATUS.AbortedbyUser)
                    {
                        TestComment = Strings.AfracoInitializationFailed;
                        TestStatus = TESTSTATUS.Failed;
                    }
                }
                else
                {
                    _afracoDevice.IndoorLight.TurnOn();
                    // The definitions are cached here because
                    // AreAllRequiredPlatesConfiguredFor384Wellplates reads them during
                    // CheckPrerequisites, which runs next.
                    _trayUnitDefinitions = _afracoDevice.GetTrayUnitDefinitions(); // We need this when calculating some configuration specific correction values.

                    // CheckPrerequisites can open modal dialogs. If it fails, the command and
                    // event handlers are never attached, and Reset is usable only while the module
                    // state is Unknown.
                    if (!CheckPrerequisites())
                    {
                        _disabledCount = 0;
                        SetEnabledState(false, lcStatusBox1.ModuleState == LC1100ModuleState.Unknown);
                        return;
                    }
                    else
                    {
                        // The result is cleared only after all checks pass, so a failure or abort
                        // recorded by the checks stays visible otherwise.
                        TestComment = "";
                        TestStatus = TESTSTATUS.NotSet;
                        _afracoDevice.OnEvent += _afracoDevice_OnEvent;
                        _afracoDevice.CommandExecutionStarted += _afracoDevice_CommandExecutionStarted;
                        _afracoDevice.CommandExecutionFinished += _afracoDevice_CommandExecutionFinished;
                    }
                    InitializeUserInterface();
                }
            }
        }

        /// <summary>
        /// Captures the current device ArmLength as _oldArmLength, the baseline for Revert and
        /// Reset. It also rebuilds the position list: Home with no correction values, then two
        /// plate positions. Choosing index 1 raises SelectedValueChanged, so the needle moves at
        /// once to the first plate position.
        /// </summary>
        private void InitializeUserInterface()
        {

            if (_afracoDevice.Module != null)
            {
                this.SamplerIdentifierLabel.Text =
                    string.Format(CultureInfo.CurrentUICulture, Strings.AfracoSamplerIdentifier, _afracoDevice.Module.ModuleUniqueIdentifier);
            }

            this._oldArmLength = _afracoDevice.ArmLength;
            // Uses a fixed "0.0 mm" pattern in the current culture, for example 123.46 is shown as
            // "123.5 mm". SetArmLength formats the label through a resource string instead.
            this.ArmLengthLabel.Text = string.Format(@"{0:0.0} mm", _afracoDevice.ArmLength);

            this.PositionComboBox.Items.Clear();
            this.PositionComboBox.Items.Add(new PositionComboBoxItem(Strings.Home, null));

            AfracoPositionCorrectionValue cv = _afracoDevice.GetPositionCorrectionValue(1, 16, 1);    // Left front
            // Each component of the stored correction is negated before it is used as a move
            // target, for example X = 0.4 becomes -0.4.
            cv.X = cv.X * -1;
            cv.Y = cv.Y * -1;
            cv.Z = cv.Z * -1;
            this.PositionComboBox.Items.Add(new PositionComboBoxItem(Strings.AfracoArmLengthPlate1LeftFront, cv));


            cv = _afracoDevice.GetPositionCorrectionValue(3, 16, 24);    // Right front
            cv.X = cv.X * -1;
            cv.Y = cv.Y * -1;
            cv.Z = cv.Z * -1;
            this.PositionComboBox.Items.Add(new PositionComboBoxItem(Strings.AfracoArmLengthPlate3RightFront, cv));

            // Resetting the counter discards disables left over from device assignment or reset.
            // With the count at 0, SetEnabledState(true, ...) enables everything; with the module
            // state Unknown, the count becomes 1 instead.
            _disabledCount = 0;
            if (lcStatusBox1.ModuleState != LC1100ModuleState.Unknown)
            {
                SetEnabledState(true, true);
                PositionComboBox.SelectedIndex = 1;
            }
            else
            {
                SetEnabledState(false, true);
            }
        }

        /// <summary>
        /// Checks the tray/wellplate configuration.
        /// Prompts a warning messages on not matching plate configuration.
        /// </summary>
        /// <returns>True if tray/wellplate configuration is valid.</returns>
        private bool CheckWellPlateConfiguration()
        {
            if (_afracoDevice == null)
                return true;

            TrayType left = _afracoDevice.TrayInformation.LeftTray;
            TrayType right = _afracoDevice.TrayInformation.RightTray;

            // Re-reads the tray state on each Retry. The loop ends when a well-plate tray is
            // reported or when the user presses Cancel.
            while (!_afracoDevice.TrayInformation.IsWellplateTrayInstalled)
            {
                if (MessageBox.Show(this, Strings.MessageErrorCalibrationRequiresWellPlateTray, Text,
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    break;
                }
            };

            // Checked again because the loop also exits on Cancel. In that case the test is
            // recorded as aborted by the user, not failed.
            if (!_afracoDevice.TrayInformation.IsWellplateTrayInstalled)
            {
                TestStatus = TESTSTATUS.AbortedbyUser;
                return false;
            }

            // All wellplates have to be configured to use the 384 wellplate type
            if (AreAllRequiredPlatesConfiguredFor384Wellplates() != DeviceBoolean.True)
            {
                MessageBox.Show(this, Strings.Message384WPNotConfiguredAllRequired,
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                TestComment = Strings.TestCommentInvalidTrayConfiguration;
                TestStatus = TESTSTATUS.Failed;
                return false;
            }

            // Even with a valid configuration, the user must confirm the plate requirement. Cancel
            // counts as a user abort.
            if (MessageBox.Show(this, Strings.Message384WPRequired, Text,
                       MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                TestStatus = TESTSTATUS.AbortedbyUser;
                return false;
            }

            return true;
        }

        /// <summary>
        /// "AreAllRequiredPlatesConfiguredFor384Wellplates" checks if all plates are configured as a 384 well plates.
        /// This function only checks the plates which are used by the correction algorithm, plate 1, Unit A and plate 3 Unit A.
        /// If one of the required plates is NOT configured to use 384 well plates, the function returns FALSE, else TRUE.
        /// </summary>
        private DeviceBoolean AreAllRequiredPlatesConfiguredFor384Wellplates()
        {
            if (_afracoDevice == null)
                return DeviceBoolean.Undefined;

            // Only the well count is tested, so 16 × 24 = 384 passes, and so would 24 × 16. A
            // missing definition counts as not configured.
            TrayUnitDefinition trayUnit = _afracoDevice.GetTrayUnitDefinition(1, 1, _trayUnitDefinitions);    // Get the configuration of plate 1 Unit A
            if (trayUnit == null || trayUnit.NumberOfColumns * trayUnit.NumberOfRows != 384)
            {
                return DeviceBoolean.False;
            }

            trayUnit = _afracoDevice.GetTrayUnitDefinition(1, 3, _trayUnitDefinitions);                       // Get the configuration of plate 3 Unit A

            if (trayUnit == null || trayUnit.NumberOfColumns * trayUnit.NumberOfRows != 384)
            {
                return DeviceBoolean.False;
            }

            return DeviceBoolean.True;
        }

        /// <summary>
        /// Checks the preconditions for Afraco needle calibration.
        /// Checks following device and tray configuration preconditions.
        /// - PAC (Pusher) must be installed
        /// - Needle must be OK
        /// - Correct tray configuration
        /// </summary>
        private bool CheckPrerequisites()
        {
            // Checks run in a fixed order: pusher, needle, then plates. The first failure returns
            // false, and the later dialogs are not shown.
            if (_afracoDevice == null)
                return false;

            // The PAC module (WPG) must be installed
            while (_afracoDevice.PusherState != AfracoPusherState.Installed)
            {
                if (MessageBox.Show(this, Strings.MessagePACPusherRequired, Text,
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                {
                    break;
                }
            };

            // If not, skip the needle check
            if (_afracoDevice.PusherState != AfracoPusherState.Installed)
            {
                TestStatus = TESTSTATUS.AbortedbyUser;
                return false;
            }

            // Check if the needle is OK
            switch (_afracoDevice.NeedleState)
            {
                case SamplerNeedleState.ES_AFC_NEEDLE_OK:
                case SamplerNeedleState.ES_AFC_NEEDLE_NEAR_OK:
                case SamplerNeedleState.ES_AFC_NEEDLE_UNKNOWN:
                    break;

                default:
                    MessageBox.Show(this, Strings.MessageNeedleBent,
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    TestComment = Strings.NeedleStateBent;
                    TestStatus = TESTSTATUS.Failed;
                    return false;
            }

            if (!CheckWellPlateConfiguration())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// _disabledCount pairs disables with enables. For example, two disables followed by one
        /// enable leave the count at 1, so the controls stay off. An enable at 0 keeps it at 0.
        /// allowReset affects only the Reset button, and Revert also requires _modified as it is at
        /// the time of this call.
        /// </summary>
        private void SetEnabledState(bool enabled, bool allowReset)
        {
            if (enabled)
            {
                if (_disabledCount > 0)
                    _disabledCount--;
            }
            else
            {
                _disabledCount++;
            }
            enabled = _disabledCount == 0;

            PositionComboBox.Enabled = enabled;
            RightButton.Enabled = enabled;
            LeftButton.Enabled = enabled;
            RevertChangesButton.Enabled = enabled && _modified;
            ResetButton.Enabled = enabled || allowReset;
        }


        /// <summary>
        /// Shows the initializing state for a reset, whether DoResetIfRequired or the Reset button
        /// started it.
        /// </summary>
        private void _afracoDevice_OnResetStarted(object sender, EventArgs e)
        {
            lcStatusBox1.BackColor = lcStatusBox1.Yellow;
            lcStatusBox1.Text = Strings.AfracoInitializing;
        }

        /// <summary>
        /// Adds one disable but keeps Reset available for another attempt.
        /// </summary>
        private void _afracoDevice_OnResetFailed(object sender, EventArgs e)
        {
            lcStatusBox1.Text = Strings.AfracoInitializationFailed;
            SetEnabledState(false, true);
        }

        /// <summary>
        /// Removes itself and the failure handler, so it runs once per device assignment. It then
        /// rebuilds the UI directly, without running CheckPrerequisites again.
        /// </summary>
        private void _afracoDevice_OnResetFinished(object sender, EventArgs e)
        {
            _afracoDevice.OnResetFinished -= _afracoDevice_OnResetFinished;
            _afracoDevice.OnResetFailed -= _afracoDevice_OnResetFailed;
            InitializeUserInterface();
        }
        /// <summary>
        /// Each finished command undoes the disable added when it started, so overlapping commands
        /// keep the controls off until the last one ends.
        /// </summary>
        private void _afracoDevice_CommandExecutionFinished(object sender, CommandReplyEventArgs e)
        {
            SetEnabledState(true, true);
        }

        private void _afracoDevice_CommandExecutionStarted(object sender, EventArgs e)
        {
            SetEnabledState(false, false);
        }
        /// <summary>
        /// Retry leaves e.Abort false. Cancel sets e.Abort, records a user abort and adds a disable
        /// while keeping Reset usable.
        /// </summary>
        private void _afracoDevice_OnCloseDoorRequired(object sender, UserInteractionEventArgs e)
        {
            if (MessageBox.Show(this, Strings.MessageSamplersDoorOpenedPleaseClose, Text,
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                e.Abort = true;
                TestStatus = TESTSTATUS.AbortedbyUser;
                SetEnabledState(false, true);
            }
        }

        /// <summary>
        /// Same pattern as the door prompt: OK lets the device go on, and Cancel aborts the request
        /// and the test.
        /// </summary>
        private void _afracoDevice_OnTurnOffPumpRequired(object sender, UserInteractionEventArgs e)
        {
            if (MessageBox.Show(this, Strings.MaintenancePositionsAFCPumpIsOnDoWantToTurnOff, Text,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                e.Abort = true;
                TestStatus = TESTSTATUS.AbortedbyUser;
                SetEnabledState(false, true);
            }
        }

        private void _afracoDevice_OnEvent(object sender, ComponentDataEventArgs e)
        {

        }

        /// <summary>
        /// Only a change to Unknown acts here; the controls are not re-enabled when the state
        /// recovers.
        /// </summary>
        private void lcStatusBox1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ModuleState"))
            {
                if (lcStatusBox1.ModuleState == LC1100ModuleState.Unknown)
                {
                    SetEnabledState(false, true);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Does nothing when no step was made, so an earlier TestStatus stays as it was.
        /// </summary>
        public void RevertChangesIfRequired()
        {
            if (_modified)
            {
                // Answering No restores the loaded length and marks the test aborted. Answering
                // Yes keeps the new length and marks the calibration passed.
                if (MessageBox.Show(this, Strings.MessageDoYouWantToKeepChanges, Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    RevertChangesButton_Click(this, new EventArgs());
                    TestStatus = TESTSTATUS.AbortedbyUser;
                }
                else
                {
                    TestStatus = TESTSTATUS.Passed;
                }
            }
        }

        /// <summary>
        /// Sends the same command as the Home entry. Here, unlike the selection handler, an
        /// exception from the call reaches the caller.
        /// </summary>
        public void MoveArmToHomePosition()
        {
            if (_afracoDevice != null)
            {
                _afracoDevice.SendCommandSynchronously(@"MOVE 4");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                 new PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Baseline length from InitializeUserInterface. Revert returns to it, and Reset uses it
        /// when the device reports zero.
        /// </summary>
        private double _oldArmLength = 0;
        private bool _modified = false;
        private string _testComment = "";
        private TESTSTATUS _testStatus = TESTSTATUS.NotSet;
        /// <summary>
        /// Number of unmatched disables; the controls are enabled only while this is 0.
        /// </summary>
        private int _disabledCount;
        private Dictionary<string, Agilent.LabDeviceToolkit.LC.Samplers.TrayUnitDefinition> _trayUnitDefinitions;
        private AfracoDevice _afracoDevice;
        /// <summary>
        /// Held only by SetAfracoDevice, for the whole switch to a new device.
        /// </summary>
        private object _afracoDeviceLock = new object();

        /// <summary>
        /// An item without correction values (the Home entry was built with null) sends MOVE 4, and
        /// any failure of that command is ignored. For other items the loop breaks after the first
        /// value, so only one move is made.
        /// </summary>
        private void PositionComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_afracoDevice == null)
                return;

            PositionComboBoxItem pc = PositionComboBox.SelectedItem as PositionComboBoxItem;
            if (pc != null)
            {
                if (pc.CorrectionValues.Count == 0)
                {
                    try
                    {
                        _afracoDevice.SendCommandSynchronously(@"MOVE 4");
                    }
                    catch
                    {
                    }
                }
                else
                {
                    foreach (AfracoPositionCorrectionValue correctionValue in pc.CorrectionValues.Values)
                    {
                        _afracoDevice.MoveNeedleTo(correctionValue);
                        break;
                    }
                }
            }
        }

        private void AfracoArmLengthControl_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds 0.1 to the length read from the device, for example 150.0 becomes 150.1. It then
        /// moves the needle to the selected position again so the effect can be seen.
        /// </summary>
        private void LeftButton_Click(object sender, EventArgs e)
        {
            SetArmLength(_afracoDevice.ArmLength + 0.1);
            PositionComboBox_SelectedValueChanged(sender, e);
        }

        /// <summary>
        /// Mirror of LeftButton_Click, subtracting 0.1 before moving the needle again.
        /// </summary>
        private void RightButton_Click(object sender, EventArgs e)
        {
            SetArmLength(_afracoDevice.ArmLength - 0.1);
            PositionComboBox_SelectedValueChanged(sender, e);
        }

        /// <summary>
        /// The label shows the value read back from the device after the write, not the argument.
        /// </summary>
        private void SetArmLength(double armLength)
        {
            _modified = true;
            _afracoDevice.ArmLength = armLength;
            ArmLengthLabel.Text = string.Format(Strings.AfracoArmLengthCurrentValueMM, _afracoDevice.ArmLength);
        }

        /// <summary>
        /// Restores the baseline and clears _modified. RevertChangesIfRequired also calls this to
        /// undo changes the user chose not to keep.
        /// </summary>
        private void RevertChangesButton_Click(object sender, EventArgs e)
        {
            if (_afracoDevice != null)
            {
                _modified = false;
                _afracoDevice.ArmLength = _oldArmLength;
                ArmLengthLabel.Text = string.Format(Strings.AfracoArmLengthCurrentValueMM, _afracoDevice.ArmLength);
            }
        }

        /// <summary>
        /// Saves the length, baseline and modified flag before DoReset. A nonzero previous length
        /// is applied again with its modified flag, for example 150.3 stays 150.3. A zero length
        /// falls back to the baseline and clears _modified.
        /// </summary>
        private void ResetButton_Click(object sender, EventArgs e)
        {
            if (_afracoDevice != null)
            {
                double currentArmLength = _afracoDevice.ArmLength;
                double oldArmLength = _oldArmLength;
                bool oldModified = _modified;

                _afracoDevice.DoReset();
                if (!currentArmLength.Equals(0))
                {
                    SetArmLength(currentArmLength);
                    _modified = oldModified;
                }
                else
                {
                    SetArmLength(oldArmLength);
                    _modified = false;
                }
                // Assigned again because, if the reset ends in OnResetFinished,
                // InitializeUserInterface overwrites the baseline with the length it reads.
                _oldArmLength = oldArmLength;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer-created child controls, laid out from the resource file in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox HintGroupBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Label label3;
        private Agilent.LabDeviceToolkit.LC.Samplers.RestrictedComboBox PositionComboBox;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button ResetButton;
        private Agilent.LabDeviceToolkit.LC.LCStatusBox lcStatusBox1;
        private System.Windows.Forms.Label SamplerIdentifierLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button RightButton;
        private System.Windows.Forms.Button LeftButton;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button RevertChangesButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label ArmLengthLabel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer components are disposed here. Device subscriptions are released by
            // setting AfracoDevice to null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AfracoArmLengthControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.HintGroupBox = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ResetButton = new System.Windows.Forms.Button();
            this.SamplerIdentifierLabel = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.RightButton = new System.Windows.Forms.Button();
            this.LeftButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.ArmLengthLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.RevertChangesButton = new System.Windows.Forms.Button();
            this.lcStatusBox1 = new Agilent.LabDeviceToolkit.LC.LCStatusBox();
            this.PositionComboBox = new Agilent.LabDeviceToolkit.LC.Samplers.RestrictedComboBox();
            this.panel1.SuspendLayout();
            this.HintGroupBox.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.HintGroupBox);
            this.panel1.Name = "panel1";
            // 
            // HintGroupBox
            // 
            resources.ApplyResources(this.HintGroupBox, "HintGroupBox");
            this.HintGroupBox.Controls.Add(this.label6);
            this.HintGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.HintGroupBox.Name = "HintGroupBox";
            this.HintGroupBox.TabStop = false;
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.SystemColors.Info;
            this.label6.ForeColor = System.Drawing.SystemColors.InfoText;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.groupBox2);
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.groupBox1);
            this.panel3.Name = "panel3";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.ResetButton);
            this.groupBox2.Controls.Add(this.lcStatusBox1);
            this.groupBox2.Controls.Add(this.SamplerIdentifierLabel);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // ResetButton
            // 
            resources.ApplyResources(this.ResetButton, "ResetButton");
            this.ResetButton.Name = "ResetButton";
            this.ResetButton.UseVisualStyleBackColor = true;
            this.ResetButton.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // SamplerIdentifierLabel
            // 
            resources.ApplyResources(this.SamplerIdentifierLabel, "SamplerIdentifierLabel");
            this.SamplerIdentifierLabel.Name = "SamplerIdentifierLabel";
            // 
            // panel5
            // 
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.RightButton);
            this.groupBox1.Controls.Add(this.LeftButton);
            this.groupBox1.Controls.Add(this.PositionComboBox);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // RightButton
            // 
            resources.ApplyResources(this.RightButton, "RightButton");
            this.RightButton.Name = "RightButton";
            this.RightButton.UseVisualStyleBackColor = true;
            this.RightButton.Click += new System.EventHandler(this.RightButton_Click);
            // 
            // LeftButton
            // 
            resources.ApplyResources(this.LeftButton, "LeftButton");
            this.LeftButton.Name = "LeftButton";
            this.LeftButton.UseVisualStyleBackColor = true;
            this.LeftButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Controls.Add(this.groupBox3);
            this.panel4.Name = "panel4";
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.ArmLengthLabel);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.RevertChangesButton);
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // ArmLengthLabel
            // 
            resources.ApplyResources(this.ArmLengthLabel, "ArmLengthLabel");
            this.ArmLengthLabel.Name = "ArmLengthLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // RevertChangesButton
            // 
            resources.ApplyResources(this.RevertChangesButton, "RevertChangesButton");
            this.RevertChangesButton.Name = "RevertChangesButton";
            this.RevertChangesButton.UseVisualStyleBackColor = true;
            this.RevertChangesButton.Click += new System.EventHandler(this.RevertChangesButton_Click);
            // 
            // lcStatusBox1
            // 
            this.lcStatusBox1.BackColor = System.Drawing.Color.Gray;
            this.lcStatusBox1.Black = System.Drawing.Color.Black;
            this.lcStatusBox1.Blue = System.Drawing.Color.Blue;
            this.lcStatusBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lcStatusBox1.DeviceDriver = null;
            resources.ApplyResources(this.lcStatusBox1, "lcStatusBox1");
            this.lcStatusBox1.ForeColor = System.Drawing.Color.White;
            this.lcStatusBox1.Green = System.Drawing.Color.Lime;
            this.lcStatusBox1.Grey = System.Drawing.Color.Gray;
            this.lcStatusBox1.Magenta = System.Drawing.Color.Magenta;
            this.lcStatusBox1.Module = null;
            this.lcStatusBox1.Name = "lcStatusBox1";
            this.lcStatusBox1.Red = System.Drawing.Color.Red;
            this.lcStatusBox1.White = System.Drawing.Color.White;
            this.lcStatusBox1.Yellow = System.Drawing.Color.Yellow;
            // 
            // PositionComboBox
            // 
            this.PositionComboBox.AutoRaiseMaxAccessibleIndex = true;
            this.PositionComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.PositionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PositionComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.PositionComboBox, "PositionComboBox");
            this.PositionComboBox.MaxAccessibleIndex = 1;
            this.PositionComboBox.Name = "PositionComboBox";
            this.PositionComboBox.SelectedValueChanged += new System.EventHandler(this.PositionComboBox_SelectedValueChanged);
            // 
            // AfracoArmLengthControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Name = "AfracoArmLengthControl";
            this.Leave += new System.EventHandler(this.AfracoArmLengthControl_Leave);
            this.panel1.ResumeLayout(false);
            this.HintGroupBox.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
