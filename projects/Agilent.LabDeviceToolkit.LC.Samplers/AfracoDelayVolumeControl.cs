/*
 * Shows the detectors configured on an AFRACO sampler device and the detectors that could be
 * added, and lets the user edit a delay volume and apply it, add a detector, remove one, or reset
 * the device. Assigning a device through the AfracoDevice property calls SetAfracoDevice. That
 * method moves to the UI thread, detaches the old device's handlers, and attaches reset, door and
 * pump handlers. Once the device reports finished initialization, it attaches data, command and
 * component handlers and rebuilds both lists and the status box. Selecting a row in either list
 * fills the configuration panel and stores the row's DelayVolumeInformation in
 * _delayVolumeInformation, which the Apply and Remove actions then act on. Enabling is governed by
 * a shared disable counter, and the outcome of device checks is published through TestStatus and
 * TestComment with PropertyChanged notifications.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using static Agilent.LabDeviceToolkit.LC.Samplers.SamplerDevice;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using UserInteractionEventArgs = Agilent.LabDeviceToolkit.LC.Samplers.SamplerDevice.UserInteractionEventArgs;
using DeviceInt = Agilent.LabDeviceToolkit.LC.LCDeviceBase.DeviceInt;
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class AfracoDelayVolumeControl : UserControl, System.ComponentModel.INotifyPropertyChanged 
    {
        // Attributes
        private object _afracoDeviceLock = new object();
        /// <summary>
        /// The device every handler acts on. It is replaced only through SetAfracoDevice and is
        /// disposed together with this control in Dispose.
        /// </summary>
        private AfracoDevice _afracoDevice = null;
        /// <summary>
        /// Counts outstanding disable requests; editing controls are enabled only while it is zero.
        /// Example: two CommandExecutionStarted events followed by one CommandExecutionFinished
        /// leave it at 1, so the controls stay disabled.
        /// </summary>
        private int _disabledCount = 0;
        /// <summary>
        /// When false, ComponentsChanged no longer rebuilds the available-devices list, and the
        /// configured list is moved out of the tab control.
        /// </summary>
        private bool _showAvailableDevices = true;
        /// <summary>
        /// Used as the configured list's state images: index 0 is a blank 16x16 bitmap and index 1
        /// is the OK image. With CheckBoxes on, a ListView shows state image 0 for unchecked rows
        /// and 1 for checked rows.
        /// </summary>
        private ImageList _stateImageListDefault = null;
        /// <summary>
        /// Starts as Passed, so no comment is pending until a device check fails or the user
        /// aborts.
        /// </summary>
        private TESTSTATUS _testStatus = TESTSTATUS.Passed;
        private string _testComment = "";
        /// <summary>
        /// Holds the second tab page, set once in the constructor.
        /// </summary>
        private TabPage _availableDevicesTab = null;
        /// <summary>
        /// The entry shown in the configuration panel. FillConfigurationPanel sets it,
        /// DelayVolumeTextBox_TextChanged writes edits into it, and ApplyButton_Click sends it to
        /// the device; it is null when nothing is selected.
        /// </summary>
        private DelayVolumeInformation _delayVolumeInformation = null;

        // Delegates
        protected delegate void OnComponentChangedDelegate(object sender, Agilent.LabDeviceToolkit.IO.ComponentStateEventArgs e);
        /// <summary>
        /// These delegates match the handler signatures, so a handler can re-invoke itself on the
        /// UI thread through Control.Invoke.
        /// </summary>
        protected delegate void OnEventDelegate(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e);

        // Constructors

        public AfracoDelayVolumeControl()
        {
            // Must run first, because every following line uses controls created by the designer.
            this.InitializeComponent();

            // This text also serves as the caption of every message box the control shows.
            this.Text = Application.ProductName;
            _availableDevicesTab = this.tabPage2;

            _stateImageListDefault = new ImageList();
            _stateImageListDefault.Images.Add(new Bitmap(16, 16));
            _stateImageListDefault.Images.Add(Images.OK);
            // The OK image's top-left pixel is taken as the transparent color, so that the image's
            // background does not show in the check column.
            _stateImageListDefault.TransparentColor = Images.OK.GetPixel(0, 0);
            this.ConfiguredDevicesListView.StateImageList = _stateImageListDefault;
            this.ConfiguredDevicesListView.ForeColor = Color.DarkSlateGray;

            // Leaves the counter at 1, so nothing is editable until a device is assigned and
            // InitializeUserInterface resets the counter to zero.
            this.SetEnabledState(false, false);
        }

        protected override void Dispose(bool disposing)
        {
            // Each teardown step below has its own empty catch, so a failure in one step does not
            // skip the later ones or base.Dispose.
            if (disposing && (this.components != null))
            {
                if (this.lcStatusBox1 != null)
                {
                    try
                    {
                        this.lcStatusBox1.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.lcStatusBox1_PropertyChanged);
                    }
                    catch
                    {
                    }
                }

                if (this._afracoDevice != null)
                {
                    try
                    {
                        // Stops any wait on a running command before the handlers are detached and
                        // the device is disposed.
                        _afracoDevice.StopWaitingForCurrentCommandToFinish();
                    }
                    catch
                    {
                    }

                    try
                    {
                        _afracoDevice.OnEvent -= new EventHandler<ComponentDataEventArgs>(this._afracoDevice_OnEvent);
                        _afracoDevice.OnCloseDoorRequired -= new EventHandler<UserInteractionEventArgs>(this._afracoDevice_OnCloseDoorRequired);
                        _afracoDevice.OnTurnOffPumpRequired -= new EventHandler<UserInteractionEventArgs>(this._afracoDevice_OnTurnOffPumpRequired);
                        _afracoDevice.CommandExecutionStarted -= new EventHandler(this._afracoDevice_CommandExecutionStarted);
                        _afracoDevice.CommandExecutionFinished -= new EventHandler<LCDeviceBase.CommandReplyEventArgs>(this._afracoDevice_CommandExecutionFinished);
                        _afracoDevice.OnResetFinished -= new EventHandler(this._afracoDevice_OnResetFinished);
                        _afracoDevice.OnResetFailed -= new EventHandler(this._afracoDevice_OnResetFailed);

                        _afracoDevice.DeviceDriver.ComponentsChanged -= new EventHandler<ComponentStateEventArgs>(this.DeviceDriver_ComponentsChanged);
                    }
                    catch
                    {
                    }

                    try
                    {
                        // The control disposes the device it was given, so the device cannot be
                        // used after the control is disposed.
                        this._afracoDevice.Dispose();
                        this._afracoDevice = null;
                    }
                    catch
                    {
                    }
                }
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Properties

        public string TestComment
        {
            get
            {
                return _testComment;
            }
            set
            {
                // Notifies only on a real change, so assigning the same text twice raises no
                // event.
                if (_testComment != value)
                {
                    _testComment = value;
                    RaisePropertyChanged("TestComment");
                }
            }
        }

        public TESTSTATUS TestStatus
        {
            get
            {
                return _testStatus;
            }
            set
            {
                if (_testStatus != value)
                {
                    _testStatus = value;
                    // Switching to Passed clears the comment first, which raises a TestComment
                    // notification before the TestStatus notification.
                    if (_testStatus == TESTSTATUS.Passed)
                    {
                        this.TestComment = "";
                    }
                    RaisePropertyChanged("TestStatus");
                }
            }
        }

        public bool ShowAvailableDevices
        {
            get
            {
                return _showAvailableDevices;
            }
            set
            {
                // Re-parents the configured list. Shown, it sits on the first tab page. Hidden, it
                // moves into groupBox3, the tab control is hidden, and the list is brought to the
                // front of groupBox3's z-order.
                _showAvailableDevices = value;
                if (_showAvailableDevices == true)
                {
                    ConfiguredDevicesListView.Parent = this.tabControl1.TabPages[0];
                    tabControl1.Visible = true;
                }
                else
                {
                    ConfiguredDevicesListView.Parent = this.groupBox3;
                    tabControl1.Visible = false;
                    ConfiguredDevicesListView.BringToFront();
                }
            }
        }

        internal AfracoDevice AfracoDevice
        {
            get
            {
                return _afracoDevice;
            }
            set
            {
                // Goes through SetAfracoDevice, so that assignment from any thread rewires the
                // handlers on the UI thread.
                SetAfracoDevice(value);
            }
        }

        public ImageList StateImageList
        {
            get
            {
                return this.ConfiguredDevicesListView.StateImageList;
            }
            set
            {
                this.ConfiguredDevicesListView.StateImageList = value;
            }
        }

        public List<DelayVolumeInformation> ConfiguredPeakDetectors
        {
            get
            {
                // Builds a new list from the row Tags on every call. Rows whose Tag is not a
                // DelayVolumeInformation, such as rows added through AddListViewItem, are left
                // out.
                List<DelayVolumeInformation> result = new List<DelayVolumeInformation>();
                foreach (ListViewItem item in this.ConfiguredDevicesListView.Items)
                {
                    if (item.Tag is DelayVolumeInformation)
                    {
                        result.Add(item.Tag as DelayVolumeInformation);
                    }
                }
                return result;
            }
        }


        /// <summary>
        /// Raised at the end of each Apply click that does not return early, on success and on
        /// failure alike.
        /// </summary>
        public event EventHandler UpdatesApplied;

        // Methods

        private void InitializeUserInterface()
        {
            // Called only once a device is set, so it reads _afracoDevice without a null check.
            // The identifier label is filled only when the device has a module.
            if (this._afracoDevice.Module != null)
            {
                this.SamplerIdentifierLabel.Text = string.Format(CultureInfo.CurrentUICulture, Strings.AfracoSamplerIdentifier, this._afracoDevice.Module.ModuleUniqueIdentifier);
            }

            // The lists are rebuilt only after initialization has finished; otherwise they keep
            // their current rows.
            if (this._afracoDevice.InitializationState == AfracoInitializationState.InitializationFinished)
            {
                List<string> configuredPeakDetectors = this._afracoDevice.ConfiguredPeakDetectors;
                AddConfiguredListViewItems(configuredPeakDetectors);

                List<string> possibleDetectors = this._afracoDevice.PossiblePeakDetectors;
                AddAvailableDeviceListViewItems(possibleDetectors, configuredPeakDetectors);
            }

            // For the micro-scale version, the unit label shows nanoliters.
            if (_afracoDevice.Version == AfracoVersion.MicroScale)
            {
                this.label4.Text = Units.Nanoliter;
            }           

            // The hint appears when more than three detectors are configured. ApplyButton_Click
            // refuses to add a fifth: with 4 rows, the hint is visible and adding is blocked.
            this.MaxNumberOfDetectorsMessage.Visible = (ConfiguredDevicesListView.Items.Count > 3);

            // LCStatusBox
            this.lcStatusBox1.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.lcStatusBox1_PropertyChanged);
            this.lcStatusBox1.DeviceDriver = this._afracoDevice.DeviceDriver;
            this.lcStatusBox1.Module = this._afracoDevice.Module;
            this.lcStatusBox1.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.lcStatusBox1_PropertyChanged);

            // Resetting the counter means the single enable below brings the controls back,
            // however many disables came before. Example: the constructor and SetAfracoDevice
            // leave the counter at 2, this sets it to 0, and SetEnabledState(true) keeps it at 0.
            this._disabledCount = 0;
            // In the Error state, editing stays disabled but Reset remains usable.
            if (this.lcStatusBox1.ModuleState != LC1100ModuleState.Error)
            {
                SetEnabledState(true, true);
            }
            else
            {
                SetEnabledState(false, true);
            }
        }

        /// <summary>
        /// Enabling decrements the counter but never below zero; disabling increments it. Controls
        /// become enabled only when the counter is zero. Apply additionally needs a modified, valid
        /// volume. Remove depends only on the configured list's selection. Reset is enabled while
        /// allowReset is set, even when the rest is disabled.
        /// </summary>
        private void SetEnabledState(bool enabled, bool allowReset)
        {
            if (enabled)
            {
                if (this._disabledCount > 0)
                {
                    this._disabledCount--;
                }
            }
            else
            {
                this._disabledCount++;
            }
            enabled = (this._disabledCount == 0);

            this.DelayVolumeTextBox.Enabled = enabled;
            this.ApplyButton.Enabled = (enabled && this.DelayVolumeTextBox.Modified && this.DelayVolumeTextBox.IsValidNumber);

            this.ConfiguredDevicesListView.Enabled = enabled;
            this.RemoveLinkLabel.Enabled = (this.ConfiguredDevicesListView.SelectedItems.Count > 0);

            this.AvailableDevicesListView.Enabled = enabled;

            // With bool operands, the non-short-circuit | gives the same result as a logical OR.
            this.ResetButton.Enabled = (enabled | allowReset);
        }

        private void SetAfracoDevice(AfracoDevice afracoDevice)
        {
            // Calls from another thread are marshalled to the UI thread. If the handle is not yet
            // created or the control is disposed, the call is dropped and no device is assigned.
            if (this.InvokeRequired)
            {
                if (this.IsHandleCreated && !this.IsDisposed)
                {
                    this.Invoke((MethodInvoker) delegate() { SetAfracoDevice(afracoDevice); });
                }                
            }
            else
            {
                // The lock serializes device assignment; handlers re-entered during
                // DoResetIfRequired run on the same thread.
                lock (this._afracoDeviceLock)
                {
                    // Adds one disable so that nothing is editable while handlers are being
                    // rewired.
                    SetEnabledState(false, false);
                    this.SamplerIdentifierLabel.Text = Strings.SamplerIdentifierNotSet;

                    // The previous device's data, command, component, door, pump and reset
                    // handlers are detached, and the status box is unbound from it, before the
                    // field is replaced.
                    if (this._afracoDevice != null)
                    {
                        this._afracoDevice.OnEvent -= new EventHandler<ComponentDataEventArgs>(this._afracoDevice_OnEvent);
                        this._afracoDevice.OnCloseDoorRequired -= new EventHandler<UserInteractionEventArgs>(this._afracoDevice_OnCloseDoorRequired);
                        this._afracoDevice.OnTurnOffPumpRequired -= new EventHandler<UserInteractionEventArgs>(this._afracoDevice_OnTurnOffPumpRequired);
                        this._afracoDevice.CommandExecutionStarted -= new EventHandler(this._afracoDevice_CommandExecutionStarted);
                        this._afracoDevice.CommandExecutionFinished -= new EventHandler<LCDeviceBase.CommandReplyEventArgs>(this._afracoDevice_CommandExecutionFinished);
                        this._afracoDevice.OnResetFinished -= new EventHandler(this._afracoDevice_OnResetFinished);
                        this._afracoDevice.OnResetFailed -= new EventHandler(this._afracoDevice_OnResetFailed);

                        this._afracoDevice.DeviceDriver.ComponentsChanged -= new EventHandler<ComponentStateEventArgs>(this.DeviceDriver_ComponentsChanged);
                        this.lcStatusBox1.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.lcStatusBox1_PropertyChanged);
                        this.lcStatusBox1.Module = null;
                        this.lcStatusBox1.DeviceDriver = null;
                    }

                    // A null device clears both lists and leaves the control disabled.
                    this._afracoDevice = afracoDevice;

                    if (this._afracoDevice == null)
                    {
                        this.AvailableDevicesListView.Items.Clear();
                        this.ConfiguredDevicesListView.Items.Clear();
                    }
                    else
                    {
                        // Reset, door and pump handlers are attached for any device, since a reset
                        // may be needed before the device can be used. Data, command and component
                        // handlers are attached further down once initialization has finished, or
                        // by the reset-finished handler.
                        this._afracoDevice.OnResetStarted += new EventHandler(this._afracoDevice_OnResetStarted);
                        this._afracoDevice.OnResetFinished += new EventHandler(this._afracoDevice_OnResetFinished);
                        this._afracoDevice.OnResetFailed += new EventHandler(this._afracoDevice_OnResetFailed);

                        this._afracoDevice.OnCloseDoorRequired += new EventHandler<UserInteractionEventArgs>(this._afracoDevice_OnCloseDoorRequired);
                        this._afracoDevice.OnTurnOffPumpRequired += new EventHandler<UserInteractionEventArgs>(this._afracoDevice_OnTurnOffPumpRequired);

                        // Shows a yellow initializing status while the device is still starting
                        // up.
                        if (this._afracoDevice.InitializationState == AfracoInitializationState.Initializing)
                        {
                            this.lcStatusBox1.BackColor = this.lcStatusBox1.Yellow;
                            this.lcStatusBox1.Text = Strings.AfracoInitializing;
                        }

                        // The reset this call starts can report back synchronously through the
                        // reset handlers, so the device's state is read afresh afterwards.
                        this._afracoDevice.DoResetIfRequired();

                        if (this._afracoDevice != null)
                        {
                            // When initialization has not finished, only Reset is left usable. The
                            // comment is set before the status, and since only Passed clears the
                            // comment, the comment remains.
                            if (this._afracoDevice.InitializationState != AfracoInitializationState.InitializationFinished)
                            {
                                this._disabledCount = 0;
                                SetEnabledState(false, true);
                                lcStatusBox1.BackColor = lcStatusBox1.Yellow;
                                lcStatusBox1.Text = Strings.AfracoResetRequired;

                                this.TestComment = Strings.AfracoErrorDeviceIsInErrorState;
                                this.TestStatus = TESTSTATUS.Failed;
                            }
                            else
                            {
                                // CheckPrerequisites only tests that a device is set.
                                if (CheckPrerequisites())
                                {
                                    // The comment is cleared before switching to Passed.
                                    this.TestComment = "";
                                    this.TestStatus = TESTSTATUS.Passed;

                                    // A reset finished during DoResetIfRequired has attached them
                                    // already; they are removed first so they are attached once.
                                    this._afracoDevice.OnEvent -= new EventHandler<ComponentDataEventArgs>(this._afracoDevice_OnEvent);
                                    this._afracoDevice.CommandExecutionStarted -= new EventHandler(this._afracoDevice_CommandExecutionStarted);
                                    this._afracoDevice.CommandExecutionFinished -= new EventHandler<LCDeviceBase.CommandReplyEventArgs>(this._afracoDevice_CommandExecutionFinished);
                                    this._afracoDevice.DeviceDriver.ComponentsChanged -= new EventHandler<ComponentStateEventArgs>(this.DeviceDriver_ComponentsChanged);
                                    this._afracoDevice.OnEvent += new EventHandler<ComponentDataEventArgs>(this._afracoDevice_OnEvent);
                                    this._afracoDevice.CommandExecutionStarted += new EventHandler(this._afracoDevice_CommandExecutionStarted);
                                    this._afracoDevice.CommandExecutionFinished += new EventHandler<LCDeviceBase.CommandReplyEventArgs>(this._afracoDevice_CommandExecutionFinished);

                                    this._afracoDevice.DeviceDriver.ComponentsChanged += new EventHandler<ComponentStateEventArgs>(this.DeviceDriver_ComponentsChanged);

                                    this.InitializeUserInterface();
                                }
                                else
                                {
                                    // If the prerequisites fail, everything is disabled, including
                                    // Reset.
                                    this._disabledCount = 0;
                                    SetEnabledState(false, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        private void _afracoDevice_OnTurnOffPumpRequired(object sender, UserInteractionEventArgs e)
        {
            // OK leaves the event arguments unchanged. Cancel sets Abort on the arguments, marks
            // the test as aborted by the user, and leaves only Reset usable.
            if (System.Windows.Forms.MessageBox.Show(this, Strings.MaintenancePositionsAFCPumpIsOnDoWantToTurnOff, this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Cancel)
            {
                e.Abort = true;
                TestStatus = TESTSTATUS.AbortedbyUser;
                SetEnabledState(false, true);
            }
        }
        
        /// <summary>
        /// Returns true for any assigned device; a null device is the only failing case.
        /// </summary>
        private bool CheckPrerequisites()
        {
            if (this._afracoDevice == null)
            {
                return false;
            }

            return true;
        }

        private void lcStatusBox1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of ModuleState to Error disables the controls. Leaving Error does not
            // re-enable them through this handler.
            if (e.PropertyName.Equals("ModuleState"))
            {
                if (lcStatusBox1.ModuleState == LC1100ModuleState.Error)
                {
                    this.SetEnabledState(false, true);
                }
            }
        }

        private void _afracoDevice_OnResetStarted(object sender, EventArgs e)
        {
            // Shows the yellow initializing status while a reset is running.
            this.lcStatusBox1.BackColor = this.lcStatusBox1.Yellow;
            this.lcStatusBox1.Text = Strings.AfracoInitializing;
        }

        private void _afracoDevice_OnResetFailed(object sender, EventArgs e)
        {
            // Changes the status text but not its color, and leaves only Reset usable.
            this.lcStatusBox1.Text = Strings.AfracoInitializationFailed;
            this.SetEnabledState(false, true);
        }

        private void _afracoDevice_OnResetFinished(object sender, EventArgs e)
        {
            // Both reset handlers are detached after the first finished reset. Later reset results
            // for this device are not handled until a device is assigned again. The data, command
            // and component handlers, not attached to a device assigned before it was initialized,
            // are attached now; removing them first keeps them from being attached twice.
            this._afracoDevice.OnResetFinished -= new EventHandler(this._afracoDevice_OnResetFinished);
            this._afracoDevice.OnResetFailed -= new EventHandler(this._afracoDevice_OnResetFailed);            
            this._afracoDevice.OnEvent -= new EventHandler<ComponentDataEventArgs>(this._afracoDevice_OnEvent);
            this._afracoDevice.CommandExecutionStarted -= new EventHandler(this._afracoDevice_CommandExecutionStarted);
            this._afracoDevice.CommandExecutionFinished -= new EventHandler<LCDeviceBase.CommandReplyEventArgs>(this._afracoDevice_CommandExecutionFinished);
            this._afracoDevice.DeviceDriver.ComponentsChanged -= new EventHandler<ComponentStateEventArgs>(this.DeviceDriver_ComponentsChanged);
            this._afracoDevice.OnEvent += new EventHandler<ComponentDataEventArgs>(this._afracoDevice_OnEvent);
            this._afracoDevice.CommandExecutionStarted += new EventHandler(this._afracoDevice_CommandExecutionStarted);
            this._afracoDevice.CommandExecutionFinished += new EventHandler<LCDeviceBase.CommandReplyEventArgs>(this._afracoDevice_CommandExecutionFinished);
            this._afracoDevice.DeviceDriver.ComponentsChanged += new EventHandler<ComponentStateEventArgs>(this.DeviceDriver_ComponentsChanged);
            this.InitializeUserInterface();
        }

        private void _afracoDevice_CommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            // Pairs with CommandExecutionStarted: each started command adds one disable, and each
            // finished command removes one.
            this.SetEnabledState(true, true);
        }

        private void _afracoDevice_CommandExecutionStarted(object sender, EventArgs e)
        {
            // Disables Reset as well while a command runs.
            this.SetEnabledState(false, false);
        }

        private void _afracoDevice_OnCloseDoorRequired(object sender, UserInteractionEventArgs e)
        {
            // Retry returns without touching the arguments. Cancel sets Abort and marks the test
            // as aborted by the user.
            if (System.Windows.Forms.MessageBox.Show(this, Strings.MessageSamplersDoorOpenedPleaseClose, this.Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Cancel)
            {
                e.Abort = true;
                TestStatus = TESTSTATUS.AbortedbyUser;
            }
        }

        private void DeviceDriver_ComponentsChanged(object sender, ComponentStateEventArgs e)
        {
            // Driver events can arrive after the control is gone or before it has a handle; those
            // are ignored.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                try
                {
                    // Exceptions from Invoke, for example when the control closes between the
                    // check and the call, are swallowed.
                    this.Invoke(new OnComponentChangedDelegate(this.DeviceDriver_ComponentsChanged), new object[] { sender, e });
                }
                catch
                {
                }
            }
            else
            {
                // Updates the check marks to match the driver's module list, then rebuilds the
                // available list unless it is hidden.
                MarkOnlineDevices();
                if (this._showAvailableDevices)
                {
                    AddAvailableDeviceListViewItems(_afracoDevice.PossiblePeakDetectors, _afracoDevice.ConfiguredPeakDetectors);
                }
            }
        }

        private void _afracoDevice_OnEvent(object sender, ComponentDataEventArgs e)
        {
            if (this.InvokeRequired)
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    try
                    {
                        this.Invoke(new OnEventDelegate(this._afracoDevice_OnEvent), new object[] { sender, e });
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // Only LCEventData payloads are handled, and of those only events of type "EV"
                // with code 4762. That event rebuilds both lists from the device's current
                // detector lists.
                LCEventData eventData = e.Data as LCEventData;
                if (eventData == null)
                {
                    return;
                }

                if (eventData.EventType.Equals("EV"))
                {
                    switch (eventData.CodeNumber)
                    {
                        case 4762:
                            AddConfiguredListViewItems(this._afracoDevice.ConfiguredPeakDetectors);
                            AddAvailableDeviceListViewItems(_afracoDevice.PossiblePeakDetectors, _afracoDevice.ConfiguredPeakDetectors);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Builds a command of the form PDDL "id",time,volume. Example: identifier X, time "100"
        /// and volume "50" give PDDL "X",100,50. The call is synchronous; a null reply returns
        /// false, and otherwise the reply's accepted flag is returned.
        /// </summary>
        private bool UpdateDelayTimeAndVolume(string detectorUniqueIdentifier, 
            string delayTime, string delayVolume)
		{
            string cmd = "PDDL \"" + detectorUniqueIdentifier + "\",";
            cmd += delayTime;
            cmd += ",";
            cmd += delayVolume;

            LCReplyData reply = this._afracoDevice.SendCommandSynchronously(cmd);

            if (reply == null)
            {
                return false;
            }

            return reply.IsAcceptedCommand;
		}

        public ListViewGroup AddListViewGroup(string key, string headerText)
        {
            // Groups are added to the configured list only.
            return this.ConfiguredDevicesListView.Groups.Add(key, headerText);
        }

        public int AddListViewGroup(ListViewGroup group)
        {
            return this.ConfiguredDevicesListView.Groups.Add(group);
        }


        public ListViewItem AddListViewItem(ListViewGroup group, string itemText, string subItemText)
        {
            // Builds a bold row with no Tag, so ConfiguredPeakDetectors ignores it and
            // MarkOnlineDevice unchecks it if it is ever checked.
            ListViewItem item = new ListViewItem(group);
            item.Text = itemText;
            item.Font = new Font(item.Font, FontStyle.Bold);
            item.ForeColor = Color.DarkSlateGray;
            item.SubItems.Add(subItemText);
            this.ConfiguredDevicesListView.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Applies MarkOnlineDevice to every configured row.
        /// </summary>
        private void MarkOnlineDevices()
        {
            foreach (ListViewItem item in this.ConfiguredDevicesListView.Items)
            {
                MarkOnlineDevice(item);
            }
        }

        /// <summary>
        /// Sets a row's check mark to whether its detector is among the driver's modules; rows
        /// without a DelayVolumeInformation tag are unchecked. The font style is chosen from the
        /// check state before the change. ConfiguredDevicesListView_ItemCheck reverts every check
        /// change, so it is detached around each programmatic change.
        /// </summary>
        private void MarkOnlineDevice(ListViewItem item)
        {
            if (item == null)
            {
                return;
            }

            bool selected = item.Selected;

            if (item.Tag is DelayVolumeInformation)
            {
                DelayVolumeInformation dai = (DelayVolumeInformation)item.Tag;
                bool maxNrOfPeakDetectorsWasReached = false;
                FontStyle fontStyle;
                if (item.Checked == true)
                {
                    fontStyle = FontStyle.Regular;
                }
                else
                {
                    fontStyle = FontStyle.Italic;
                }

                if (DeviceDriverContains(dai.DetectorUniqueIdentifier))
                {
                    if (item.Checked == false)
                    {
                        item.Font = new Font(item.Font, fontStyle);
                        this.ConfiguredDevicesListView.ItemCheck -= this.ConfiguredDevicesListView_ItemCheck;
                        item.Checked = true;
                        this.ConfiguredDevicesListView.ItemCheck += this.ConfiguredDevicesListView_ItemCheck;

                    }
                }
                else
                {
                    if (item.Checked == true)
                    {
                        item.Font = new Font(item.Font, fontStyle);
                        this.ConfiguredDevicesListView.ItemCheck -= this.ConfiguredDevicesListView_ItemCheck;
                        item.Checked = false;
                        this.ConfiguredDevicesListView.ItemCheck += this.ConfiguredDevicesListView_ItemCheck;                        
                    }                    
                }

            }
            else
            {
                if (item.Checked == true)
                {
                    item.Font = new Font(item.Font, FontStyle.Italic);
                    this.ConfiguredDevicesListView.ItemCheck -= this.ConfiguredDevicesListView_ItemCheck;
                    item.Checked = false;
                    this.ConfiguredDevicesListView.ItemCheck += this.ConfiguredDevicesListView_ItemCheck;
                }
            }

            // Restores the selection state read at the start.
            item.Selected = selected;
        }

        

        private bool DeviceDriverContains(string moduleUniqueIdentifier)
        {
            // Returns false when the device, its driver or the module list is null. Otherwise it
            // searches the modules linearly, with a case-sensitive Equals on the identifier.
            if ((this._afracoDevice != null) && (this._afracoDevice.DeviceDriver != null) && (this._afracoDevice.DeviceDriver.Modules != null))
            {
                foreach (LC1100Module module in this._afracoDevice.DeviceDriver.Modules)
                {
                    if (module.ModuleUniqueIdentifier.Equals(moduleUniqueIdentifier))
                    {
						return true;
					}
				}
			}
        return false;
		}

        private ListViewItem CreateListViewItem(ListViewGroup group, DelayVolumeInformation delayVolumeInformation)
        {
            // Column 0 holds only the check box, so its text is empty. Sub-item 1 is the
            // identifier and sub-item 2 is the value and unit. Example: a value of 50 with unit U
            // shows "50 U". A null entry gives a row with no sub-items and no Tag.
            ListViewItem item;

            if (group != null)
            {
                item = new ListViewItem(group);
            }
            else
            {
                item = new ListViewItem();
            }

            item.Font = new Font(item.Font, FontStyle.Regular);
            item.ForeColor = Color.DarkSlateGray;

            if (delayVolumeInformation != null)
            {
                item.Text = "";
                item.SubItems.Add(delayVolumeInformation.DetectorUniqueIdentifier);

                item.SubItems.Add(delayVolumeInformation.DelayVolume.Value.ToString() + " " + delayVolumeInformation.DelayVolume.Unit);
                item.Tag = delayVolumeInformation;
            }

            return item;
        }

        private void AddAvailableDeviceListViewItems(List<string> uniqueIdentifiers, List<string> configuredUniqueIdentifiers)
        {
            // Rebuilds the list from scratch on each call. Detectors already configured are
            // skipped, so a detector never appears in both lists.
            this.AvailableDevicesListView.Items.Clear();

            foreach (string uid in uniqueIdentifiers)
            {
                if (configuredUniqueIdentifiers.Contains(uid))
                {
                    continue;
                }

                DelayVolumeInformation dvi = _afracoDevice.GetDelayVolumeInformation(uid);
                if (dvi != null)
                {
                    // AddAvailableDeviceListViewItem adds only entries whose Configured flag is
                    // false, so the flag is cleared first.
                    dvi.Configured = false;
                    AddAvailableDeviceListViewItem(null, dvi);
                }
                else
                {
                    // When the device has no entry yet, the detector is added to the cluster list
                    // briefly so the device creates one, and the configured list saved here is
                    // then restored.
                    List<string> oldConfiguredPeakDetectors = _afracoDevice.ConfiguredPeakDetectors;

                    this._afracoDevice.AddDetectorToClusterList(uid);
                    dvi = _afracoDevice.GetDelayVolumeInformation(uid);
                    _afracoDevice.SetConfiguredPeakDetectors(oldConfiguredPeakDetectors);

                    if (dvi != null)
                    {
                        dvi.Configured = false;
                        dvi.Saved = false;
                        // Marked unsaved and modified, so selecting the row enables Apply
                        // immediately; FillConfigurationPanel sets Modified only when the entry is
                        // modified and not saved.
                        dvi.DelayVolume.Modified = true;

                        AddAvailableDeviceListViewItem(null, dvi);
                    }
                    else
                    {
                        // If the device still yields no entry, a bare entry for the identifier is
                        // shown instead.
                        AddAvailableDeviceListViewItem(null, new DelayVolumeInformation(uid));
                    }

                }
            }

            //Item to enter the identifier manually
            ListViewItem enterAddressItem = AddAvailableDeviceListViewItem(null, new DelayVolumeInformation(""));

            // The manual-entry row always comes last. Its Tag keeps the empty identifier, which
            // makes ApplyButton_Click ask the user for one; only its displayed text is replaced by
            // the prompt.
            enterAddressItem.SubItems[1].Text = Strings.AfracoIdentifierEnterManually;
            enterAddressItem.Font = new Font(enterAddressItem.Font, FontStyle.Italic);            
            enterAddressItem.ForeColor = Color.DarkGray;
        }

        private ListViewItem AddAvailableDeviceListViewItem(ListViewGroup group, DelayVolumeInformation delayVolumeInformation)
        {
            ListViewItem item = null;

            // Returns null, and adds nothing, for a null entry or one marked configured.
            if (delayVolumeInformation != null && delayVolumeInformation.Configured == false)
            {
                item = CreateListViewItem(group, delayVolumeInformation);
                this.AvailableDevicesListView.Items.Add(item);
            }

            return item;
        }


        private void AddConfiguredListViewItems(List<string> uniqueIdentifiers)
        {
            // Entries already in the list are kept by identifier before clearing, so unapplied
            // edits survive a rebuild. Dictionary.Add throws on a duplicate key, so no two rows
            // may carry the same identifier.
            Dictionary<string, DelayVolumeInformation> configuredValues = new Dictionary<string, DelayVolumeInformation>();
            foreach (DelayVolumeInformation info in ConfiguredPeakDetectors)
            {
                configuredValues.Add(info.DetectorUniqueIdentifier, info);
            }

            this.ConfiguredDevicesListView.Items.Clear();
            // Centers the check column.
            this.ConfiguredDevicesListView.Columns[0].TextAlign = HorizontalAlignment.Center;

            DelayVolumeInformation dvi = null;
            foreach (string moduleUniqueIdentifier in uniqueIdentifiers)
            {
                if (configuredValues.ContainsKey(moduleUniqueIdentifier))
                {
                    dvi = configuredValues[moduleUniqueIdentifier];
                }
                else
                {
                    dvi = _afracoDevice.GetDelayVolumeInformation(moduleUniqueIdentifier);
                }

                if (dvi != null)
                {
                    AddConfiguredListViewItem(null, dvi);
                }
                else
                {
                    // A detector without an entry gets a new one. For the micro-scale version, its
                    // unit is set to nanoliters and its modified flag cleared, so Apply stays off
                    // when the row is selected.
                    dvi = new DelayVolumeInformation(moduleUniqueIdentifier);

                    if (_afracoDevice.Version == AfracoVersion.MicroScale)
                    {
                        dvi.DelayVolume.Unit = Units.Nanoliter;
                        dvi.DelayVolume.Modified = false;
                    }


                    AddConfiguredListViewItem(null, dvi);
                }
            }

            // A single configured row is selected automatically on the first tab, which fills the
            // configuration panel through the selection handler.
            if ((this.tabControl1.SelectedIndex == 0) && (this.ConfiguredDevicesListView.Items.Count == 1))
            {
                ConfiguredDevicesListView.Items[0].Selected = true;
            }
        }

        private ListViewItem AddConfiguredListViewItem(ListViewGroup group, DelayVolumeInformation delayVolumeInformation)
        {
            ListViewItem result = CreateListViewItem(group, delayVolumeInformation);
            // Sets the check mark before the row is added, with ItemCheck detached during the add,
            // so ConfiguredDevicesListView_ItemCheck does not revert it.
            MarkOnlineDevice(result);

            this.ConfiguredDevicesListView.ItemCheck -= this.ConfiguredDevicesListView_ItemCheck;
            this.ConfiguredDevicesListView.Items.Add(result);
            this.ConfiguredDevicesListView.ItemCheck += this.ConfiguredDevicesListView_ItemCheck;

            return result;
        }

        private void DelayVolumeInformationListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shared by both lists. MultiSelect is off, so the first selected row is the only one;
            // with no selection, the panel is cleared and Remove is disabled.
            ListView listView = sender as ListView;
            ListViewItem selectedItem = null;
            if (listView != null)
            {
                if (listView.SelectedItems.Count > 0)
                {
                    selectedItem = listView.SelectedItems[0];
                }
            }

            if (selectedItem != null)
            {
                FillConfigurationPanel(selectedItem.Tag as DelayVolumeInformation);
                this.RemoveLinkLabel.Enabled = true;
            }
            else
            {
                FillConfigurationPanel(null);
                this.RemoveLinkLabel.Enabled = false;
            }
        }

        private void FillConfigurationPanel(DelayVolumeInformation delayVolumeInformation)
		{
			// The field is assigned before any text is set, so the TextChanged handler writes into
			// the newly shown entry and not the previous one. Earlier ranges are cleared so the
			// previous entry's limits do not linger.
			_delayVolumeInformation = delayVolumeInformation;
			this.DelayTimeTextBox.NumberRanges.Clear();
            this.DelayVolumeTextBox.NumberRanges.Clear();
            if (delayVolumeInformation == null)
			{
                // With no entry, both boxes are emptied and the volume box is disabled.
                this.DelayTimeTextBox.Text = "";
                this.DelayVolumeTextBox.Text = "";
                this.DelayVolumeTextBox.Modified = false;
                this.DelayVolumeTextBox.Enabled = false;
            }
			else
			{
                this.DelayVolumeTextBox.Text = delayVolumeInformation.DelayVolume.Value.ToString();
                // Only values from the entry's Min to Max are accepted.
                this.DelayVolumeTextBox.NumberRanges.Add(new Windows.Forms.NumericValue.Range(delayVolumeInformation.DelayVolume.Min, delayVolumeInformation.DelayVolume.Max, Windows.Forms.NumericValue.Range.RangeType.WhiteList));

                // Modified is assigned after Text, so it reflects the entry rather than the text
                // assignment. Apply is enabled directly from it, without the disable counter.
                this.DelayVolumeTextBox.Modified = (delayVolumeInformation.DelayVolume.Modified && !delayVolumeInformation.Saved);
                this.ApplyButton.Enabled = this.DelayVolumeTextBox.Modified;
                // The volume box follows the tab control's enabled state.
                this.DelayVolumeTextBox.Enabled = tabControl1.Enabled;
                this.label4.Text = delayVolumeInformation.DelayVolume.Unit;
            }
		}

        private void ApplyButton_Click(object sender, EventArgs e)
        {
            // Apply is disabled for the duration of the click and re-evaluated on every exit path
            // except a missing selection.
            this.ApplyButton.Enabled = false;

            bool addPeakDetector = false;

            if (_delayVolumeInformation != null)
            {
                // An empty identifier comes from the manual-entry row, so the user is asked for
                // one. The dialog's accept button stays disabled until the box has text.
                if (string.IsNullOrEmpty(_delayVolumeInformation.DetectorUniqueIdentifier))
                {
                    UICustomInputBox inputBox = new UICustomInputBox();
                    inputBox.Text = Application.ProductName;
                    inputBox.Note = Strings.AfracoEnterTheDetectorUniqueIdentifier;
                    inputBox.AddTextBox(Strings.AfracoDelayVolumeTableIdentifier + ":", "", "");
                    inputBox.TextBoxes[0].Width = 200;
                    inputBox.TextBoxes[0].TextChanged += new EventHandler(this.AfracoDelayVolumeControl_TextChanged);
                    ((Button)inputBox.AcceptButton).Enabled = false;

                    if (DialogResult.Cancel == inputBox.ShowDialog(this))
                    {
                        // Cancelling re-enables Apply and changes nothing.
                        this.ApplyButton.Enabled = true;
                        return;
                    }

                    DeviceInt oldDelayVolume = this._delayVolumeInformation.DelayVolume;
                    // A new entry carries the typed identifier but reuses the old DelayVolume
                    // object, so the edited volume is kept and the row's Tag shares it.
                    _delayVolumeInformation = new DelayVolumeInformation(inputBox.Values[0]);
                    _delayVolumeInformation.DelayVolume = oldDelayVolume;
                }

                ListViewItem listViewItem = null;
                // The active tab decides the action: the first tab updates a configured detector,
                // the second adds an available one.
                if (this.tabControl1.SelectedIndex == 0)
                {
                    if (this.ConfiguredDevicesListView.SelectedItems.Count > 0)
                    {
                        listViewItem = this.ConfiguredDevicesListView.SelectedItems[0];
                    }
                }
                else
                {
                    if (this.AvailableDevicesListView.SelectedItems.Count > 0)
                    {
                        addPeakDetector = true;
                        listViewItem = this.AvailableDevicesListView.SelectedItems[0];
                    }
                }

                if (listViewItem == null)
                {
                    // Without a selected row, an error is shown and Apply stays disabled.
                    MessageBox.Show(this, Strings.MessageErrorAfracoDelayVolumeApplyCalibrationData, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                DelayVolumeInformation afiTag = listViewItem.Tag as DelayVolumeInformation;
                if (afiTag != null)
                {
                    if (addPeakDetector == true)
                    {
                        // Only four detectors can be configured. With four rows already present, a
                        // warning is shown and nothing is sent.
                        if (this.ConfiguredDevicesListView.Items.Count < 4)
                        {
                            // The detector is added to the cluster list before its delay volume is
                            // set.
                            this._afracoDevice.AddDetectorToClusterList(this._delayVolumeInformation.DetectorUniqueIdentifier);
                        }
                        else
                        {
                            MessageBox.Show(this, Strings.MessageAfracoDelayVolumeTooMuchConfigurationsationData, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            this.ApplyButton.Enabled = (this.DelayVolumeTextBox.Modified && this.DelayVolumeTextBox.IsValidNumber);
                            return;
                        }
                    }

                    string errorMessage = null;
                    if (_afracoDevice.SetDelayVolumeInformation(this._delayVolumeInformation, out errorMessage) == true)
                    {
                        // The row is refreshed from its Tag. For the manual-entry row, the Tag
                        // shares the DelayVolume object with the new entry, so the text shown
                        // matches what was sent.
                        listViewItem.SubItems[2].Text = afiTag.DelayVolume.ToString();
                        this.DelayVolumeTextBox.Modified = false;        
                        this.ApplyButton.Enabled = false;

                        if (addPeakDetector == true)
                        {
                            // After an add, the panel is cleared and both lists are rebuilt, which
                            // moves the detector to the configured list.
                            this.FillConfigurationPanel(null);
                            this.InitializeUserInterface();
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, Strings.MessageErrorAfracoDelayVolumeApplyCalibrationData + Environment.NewLine + errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            // Listeners are notified even when the device rejected the data.
            this.InvokeUpdatesApplied();
            this.ApplyButton.Enabled = (this.DelayVolumeTextBox.Modified && this.DelayVolumeTextBox.IsValidNumber);
        }

        private void AfracoDelayVolumeControl_TextChanged(object sender, EventArgs e)
        {
            NumericTextBox ntb = sender as NumericTextBox;
            if (ntb != null)
            {
                // Climbs the parent chain until it reaches the input dialog, then enables its
                // accept button only for non-empty text. Only a NumericTextBox sender is handled.
                Control parent = ntb.Parent;
                UICustomInputBox acif = (parent as UICustomInputBox);
                while ((parent != null) && (acif == null))
                {
                    parent = parent.Parent;
                    acif = (parent as UICustomInputBox);
                }

                if (acif != null)
                {
                    ((Button)acif.AcceptButton).Enabled = !string.IsNullOrEmpty(ntb.Text);
                }
            }
        }

        private void DelayVolumeTextBox_TextChanged(object sender, EventArgs e)
        {
            int test = 0;
            // The value is copied into the entry only when the box holds a valid number that also
            // parses as an int. Apply is recomputed here without the disable counter.
            if (this.DelayVolumeTextBox.IsValidNumber && int.TryParse(this.DelayVolumeTextBox.Text, out test))
            {
                if (_delayVolumeInformation != null)
                {
                    _delayVolumeInformation.DelayVolume.Value = Convert.ToInt32(this.DelayVolumeTextBox.Text);
                }
            }

            this.ApplyButton.Enabled = this.DelayVolumeTextBox.Modified && this.DelayVolumeTextBox.IsValidNumber;
        }

        private void DelayTimeTextBox_TextChanged(object sender, EventArgs e)
        {
            int test = 0;
            // Stores a valid integer delay time, in milliseconds, into the shown entry.
            if (this.DelayTimeTextBox.IsValidNumber && int.TryParse(this.DelayTimeTextBox.Text, out test))
            {
                if (_delayVolumeInformation != null)
                {
                    _delayVolumeInformation.DelayTimeInMilliSec.Value = test;
                }
            }
        }


        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
			ListView listView = null;
			// Switching to the first tab auto-selects a single configured row. The panel is then
			// filled from whichever row is selected in the active list.
			if (this.tabControl1.SelectedIndex == 0)
			{
				listView = this.ConfiguredDevicesListView;
                if(this.ConfiguredDevicesListView.Items.Count == 1)
                {
                    ConfiguredDevicesListView.Items[0].Selected = true;
                }
			}
			else
			{
				listView = this.AvailableDevicesListView;
			}

			if (listView.SelectedIndices.Count > 0)
			{
                DelayVolumeInformation dvi = listView.SelectedItems[0].Tag as DelayVolumeInformation;

                FillConfigurationPanel(dvi);
			}
			else
			{
                FillConfigurationPanel(null);
			}

            // Remove follows the configured list's selection even on the second tab; clicking it
            // there does nothing.
            this.RemoveLinkLabel.Enabled = (this.ConfiguredDevicesListView.SelectedItems.Count > 0);
        }

        // Events


        private void RaisePropertyChanged(string propertyName)
        {
            // Raised only when there are subscribers.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void ResetButton_Click(object sender, EventArgs e)
        {
            if (this._afracoDevice != null)
            {
                // The outcome arrives through the reset handlers attached in SetAfracoDevice.
                this._afracoDevice.DoReset();
            }
        }

        private void ConfiguredDevicesListView_Resize(object sender, EventArgs e)
        {
            // A width of -2 makes the last column fill the list's remaining width.
            this.columnHeader12.Width = -2;
        }

        private void AvailableDevicesListView_Resize(object sender, EventArgs e)
        {
            // Same as for the configured list: -2 makes the last column fill the remaining width.
            this.columnHeader7.Width = -2;
        }

        /// <summary>
        /// Code that changes check marks detaches this handler first, since it reverts every
        /// change.
        /// </summary>
        private void ConfiguredDevicesListView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            //Suppress change of Check status by the user
            e.NewValue = e.CurrentValue;
        }

        private void RemoveLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Disabled at once to block a second click, and re-enabled on every failure path.
            this.RemoveLinkLabel.Enabled = false;
            ListViewItem listViewItem = null;
            if (this.tabControl1.SelectedIndex == 0)
            {
                if (this.ConfiguredDevicesListView.SelectedItems.Count > 0)
                {
                    listViewItem = this.ConfiguredDevicesListView.SelectedItems[0];
                }
            }
            else
            {
                this.RemoveLinkLabel.Enabled = true;
                return;
            }

            if (listViewItem == null)
            {
                MessageBox.Show(this, Strings.MessageErrorRemoveCalibrationValueWithCode, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.RemoveLinkLabel.Enabled = true;
            }
            else
            {
                DelayVolumeInformation afiTag = listViewItem.Tag as DelayVolumeInformation;
                if (afiTag != null)
                {
                    string errorMsg = "";
                    // The detector removed is the one in the configuration panel, not the row's
                    // own Tag; both come from the selected row.
                    if (this._afracoDevice.RemoveDetectorFromClusterList(this._delayVolumeInformation.DetectorUniqueIdentifier, out errorMsg) == false)
                    {
                        if (string.IsNullOrEmpty(errorMsg))
                        {
                            MessageBox.Show(this, Strings.MessageErrorRemoveCalibrationValueWithCode, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            // With an error message, it is formatted into the localized text;
                            // without one, the text is shown unformatted.
                            MessageBox.Show(this, string.Format(Strings.MessageErrorRemoveCalibrationValueWithCode, errorMsg), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        this.RemoveLinkLabel.Enabled = true;
                    }
                    else
                    {
                        this.FillConfigurationPanel(null);
                        // On success, the panel is cleared and both lists are rebuilt, so the
                        // detector moves back to the available list.
                        this.InitializeUserInterface();
                    }
                }
            }
        }

        private void panel2_BackColorChanged(object sender, EventArgs e)
        {
            // Keeps the link label's background matching its panel.
            this.RemoveLinkLabel.BackColor = this.panel2.BackColor;
        }


        private void InvokeUpdatesApplied()
        {
            if (this.UpdatesApplied != null)
            {
                // The event is raised with an empty EventArgs.
                this.UpdatesApplied(this, new EventArgs());
            }
        }

    }
}
