/*
 * Hosts a WinForms user control that connects to an instrument through one lazily created
 * connector, lists its modules in an embedded module grid and runs firmware update tasks through
 * the grid's Supervisor. Connecting runs on a separate thread. That thread builds the address,
 * optionally with a port, and calls Supervisor.EstablishLicopConnection; on success it binds the
 * progress bar and status label to the Supervisor. After that, the grid's PropertyChanged
 * notifications drive most behaviour: button states, the derived State, settings deferred while
 * busy, auto-disconnect after an update, and info-panel prompts. Events to the host go through a
 * captured SynchronizationContext or Control.Invoke, and the connection fields and flags are
 * shared by all these paths.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// The setters below report changes through RaisePropertyChanged, so hosts can bind to
    /// FirmwarePath, FirmwareSetIdentifier, State, ConnectionState, ProposedSize and
    /// AllowEnforcingFilePreselection.
    /// </summary>
    public class LicopFirmwareUpdate: NotifyPropertyChangedUserControl
    {
        #region Private Members
        /// <summary>
        /// Created once by CreateLicopConnector and reused for the whole lifetime of the control.
        /// It is handed to the module grid and passed as sender to the NotificationMessages
        /// singleton. Its identity is what the constructor's relay handlers compare against.
        /// </summary>
        private AgilentNETLICOPConnector licopConnector;
        /// <summary>
        /// Host-supplied base address. DoConnectHandler copies it into the connector, inserting
        /// portNumber when one is set.
        /// </summary>
        private string instrumentAddress;
        /// <summary>
        /// Empty for a normal connection. The MIO prompt sets it before reconnecting, and
        /// DoDisconnect clears it on a real disconnect, so the next plain connect uses the
        /// unmodified address.
        /// </summary>
        private string portNumber;
        /// <summary>
        /// Hold values written to FirmwarePath and FirmwareSetIdentifier while the grid was busy.
        /// The IsBusy handler applies them and resets them to empty once the busy period ends.
        /// </summary>
        private string delayedFilesLocation;
        private string delayedFirmwareSetIdentifier;
        /// <summary>
        /// True from accepting the MIO prompt until the end of the next busy period. At that point
        /// the restart notice is shown and the flag is cleared. DoConnectInternal also clears it on
        /// every non-MIO connect.
        /// </summary>
        private bool mioAdapterModeOn;
        /// <summary>
        /// Gates the resident-module and network-card prompts that follow a ModuleViewers change.
        /// It is false while a connect attempt runs and after a disconnect, and true again once the
        /// connector reports Connected or the attempt succeeds.
        /// </summary>
        private bool doShowBootResidentModules;
        /// <summary>
        /// Set by DoFirmwareUpdate so that the next time IsBusy turns false, the handler treats it
        /// as the end of an update (auto-disconnect or reboot offer). Every new connect attempt
        /// resets it.
        /// </summary>
        private bool updateAlreadyPerformed;
        private bool allowEnforcingFilePreselection;
        /// <summary>
        /// Last published size. The ProposedSize setter compares against it, so PropertyChanged
        /// fires only when width or height actually differs.
        /// </summary>
        private Size proposedSize;
        private LicopFWUpdateStringLookups stringLookups;
        private AutoDisconnectType autoDisconnectMode;
        private LicopFirmwareUpdateConnectionState connectionState;
        private LicopFirmwareUpdateState state;
        /// <summary>
        /// Mirror of base.BackColor. LicopFirmwareUpdate_BackColorChanged keeps it in sync when the
        /// colour is changed through the base class.
        /// </summary>
        private Color backColor;
        private Dictionary<string, NotificationMessageEventArgs> notificationMessages;
        /// <summary>
        /// Stored in fields so that Dispose can remove exactly these delegate instances from the
        /// NotificationMessages singleton.
        /// </summary>
        private EventHandler<NotificationMessageEventArgs> showNotificationMessageHandler;
        private EventHandler<NotificationMessageEventArgs> removeNotificationMessageHandler;
        /// <summary>
        /// Central child control: it owns the Supervisor, the module viewers, the task queue and
        /// the busy, pending and connection-lost flags that this control reacts to.
        /// </summary>
        private FirmwareUpdateModuleGrid firmwareUpdateModuleGrid;
        private Panel topPanel;
        private TableLayoutPanel tableLayoutPanel1;
        private Label instrumentNameLabel;
        private Button connectButton;
        private Button updateButton;
        private Label overallStatusLabel;
        private ProgressBar overallProgressBar;
        private Panel separatorLinePanel;
        /// <summary>
        /// infoPanel carries yes/no questions and notices whose button handlers are swapped at run
        /// time; errorMessagePanel only shows errors, with its buttons hidden.
        /// </summary>
        private InteractiveInfoPanel infoPanel;
        private InteractiveInfoPanel errorMessagePanel;
        private IContainer components = null;
        #endregion

        #region Public Events
        /// <summary>
        /// Host-facing connection events. Each is raised through RaiseEvent, which decides on which
        /// thread the handlers run.
        /// </summary>
        public event EventHandler ConnectFailed;
        public event EventHandler Connected;
        public event EventHandler Connecting;
        public event EventHandler Disconnected;
        public event EventHandler Disconnecting;
        /// <summary>
        /// Progress and OverallProgress are forwarded only through SynchronizationContextSend, so
        /// they reach handlers only when a synchronization context was captured at construction.
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<FirmwareDownloadOverallProgressEventArgs> OverallProgress;
        public event EventHandler<NotificationMessageEventArgs> ShowNotificationMessage;
        public event EventHandler<NotificationMessageEventArgs> RemoveNotificationMessage;
        #endregion

        #region Public Properties
        /// <summary>
        /// Set or gets the background color of the user control.
        /// </summary>
        public override Color BackColor
        {
            get { return backColor; }
            // Pushes the colour to the base control and to the module grid. The base setter also
            // raises BackColorChanged, whose handler reads base.BackColor back into the same
            // field.
            set
            {
                backColor = value;
                base.BackColor = backColor;
                firmwareUpdateModuleGrid.BackColor = backColor;
            }
        }
        /// <summary>
        /// Gets the helper object that allows to manage firmware update of multiple modules in a batch.
        /// </summary>
        public FirmwareUpdateSupervisor Supervisor
        {
            // Shortcut to the grid's Supervisor. The constructor subscribes its progress events,
            // and the connect thread uses it to establish the connection.
            get { return firmwareUpdateModuleGrid.Supervisor; }
        }
        /// <summary>
        /// Gets or sets the firmware files location.  The files will be retrieved from <paramref name="value"/>.
        /// </summary>
        /// <remarks>
        /// A default value might exist but will not be returned here until the firmware updating has been initialized
        /// properly or the FirmwarePath has been set explicitly.
        /// </remarks>
        public string FirmwarePath
        {
            // Reads straight from the grid, so a value parked in delayedFilesLocation is not
            // visible here until the busy period ends.
            get { return firmwareUpdateModuleGrid.FilesLocation; }
            set
            {
                // An unchanged value returns early, which also avoids a redundant PropertyChanged.
                if (firmwareUpdateModuleGrid.FilesLocation == value)
                {
                    return;
                }
                else if (firmwareUpdateModuleGrid.IsBusy)
                {
                    // While the grid is busy the value is only parked, and the last write wins.
                    // Null or empty is ignored later, because the IsBusy handler skips empty
                    // delayed values. The deferred apply writes the grid directly and raises no
                    // FirmwarePath notification.
                    delayedFilesLocation = value;
                }
                else
                {
                    firmwareUpdateModuleGrid.FilesLocation = value;
                    RaisePropertyChanged("FirmwarePath");
                }
            }
        }
        /// <summary>
        /// Gets or sets the firmware set to be used.
        /// </summary>
        /// <remarks>
        /// A default value might exist but will not be returned here until the firmware updating has been initialized
        /// properly or the FirmwareSet has been set explicitly.
        /// </remarks>
        public string FirmwareSetIdentifier
        {
            get { return firmwareUpdateModuleGrid.FirmwareSetIdentifier; }
            // Same deferral pattern as FirmwarePath, with delayedFirmwareSetIdentifier as the
            // parking field.
            set
            {
                if (firmwareUpdateModuleGrid.FirmwareSetIdentifier == value)
                {
                    return;
                }
                else if (firmwareUpdateModuleGrid.IsBusy)
                {
                    delayedFirmwareSetIdentifier = value;
                }
                else
                {
                    firmwareUpdateModuleGrid.FirmwareSetIdentifier = value;
                    RaisePropertyChanged("FirmwareSetIdentifier");
                }
            }
        }
        /// <summary>
        /// Get or sets the instrument name displayed at the top of this user control.
        /// </summary>
        public string InstrumentTitle
        {
            get { return instrumentNameLabel.Text; }
            set { instrumentNameLabel.Text = value; }
        }
        /// <summary>
        /// Get or sets the complete instrument address (Part 1+2).  That is all characters before the first ';' character.
        /// </summary>
        public string InstrumentAddress
        {
            get { return instrumentAddress; }
            // The grid's trace address changes immediately. The connector's address is only
            // overwritten while the connector is disconnected, so a live connection keeps its
            // address; DoConnectHandler sets it again on the next connect anyway.
            set
            {
                if (instrumentAddress == value)
                {
                    return;
                }
                instrumentAddress = value;
                firmwareUpdateModuleGrid.InstrumentAddressForTrace = instrumentAddress;
                if (licopConnector != null && !licopConnector.Connected &&
                    licopConnector.Address != value)
                {
                    licopConnector.Address = value;
                }
            }
        }
        /// <summary>
        /// Determines whether the top panel should be displayed.  This panel contains all control
        ///  elements like: Connect button, overall progress of update, instrument title (label), ...
        /// </summary>
        public bool ShowTopPanel
        {
            get { return topPanel.Visible; }
            // The one-pixel separator follows the top panel's visibility. CalculateProposedSize
            // counts the top panel's height only while it is visible.
            set
            {
                topPanel.Visible = value;
                separatorLinePanel.Visible = topPanel.Visible;
            }
        }
        /// <summary>
        /// Determines whether this panel should give the user the opportunity to enforce to update a firmware
        /// set that is known to be incomplete.
        /// </summary>
        public bool AllowEnforcingFilePreselection
        {
            get
            {
                return allowEnforcingFilePreselection;
            }
            set
            {
                // Read when IsUsingIncompleteFirmwareSet turns true. It decides whether the
                // warning notification also carries a button that restores the incomplete
                // preselection.
                if (allowEnforcingFilePreselection != value)
                {
                    allowEnforcingFilePreselection = value;
                    RaisePropertyChanged("AllowEnforcingFilePreselection");
                }
            }
        }
        /// <summary>
        /// States whether the update is done in clinical or research mode.
        /// </summary>
        public bool IsClinicalAllowed
        {
            get { return firmwareUpdateModuleGrid.IsClinicalAllowed; }
            set { firmwareUpdateModuleGrid.IsClinicalAllowed = value; }
        }
        /// <summary>
        /// Gets or sets the proposed size that is calculated depending on the module count and forms visibility etc.
        /// </summary>
        public Size ProposedSize
        {
            // Every read recomputes the size. CalculateProposedSize also stores the result through
            // the private setter, so merely reading this property can raise a ProposedSize
            // notification.
            get { return CalculateProposedSize(); }
            private set
            {
                if (proposedSize.Height != value.Height || proposedSize.Width != value.Width)
                {
                    proposedSize = value;
                    RaisePropertyChanged("ProposedSize");
                }
            }
        }
        /// <summary>
        /// Determines whether this update control should offline if the firmware has been uploaded successfully.
        /// </summary>
        public AutoDisconnectType AutoDisconnectMode
        {
            // Consulted only in the IsBusy handler after an update run. The constructor sets it to
            // StayConnected.
            get { return autoDisconnectMode; }
            set { autoDisconnectMode = value; }
        }

        /// <summary>
        /// Flags mask checked in Supervisor_OtherControllerConnected. If a reported state has any
        /// bit outside this mask, e.DoDisconnect is set without asking the user. The constructor
        /// initialises it to NoOtherController.
        /// </summary>
        public OtherControllerState AllowedOtherControllerStates { get; set; }

        /// <summary>
        /// Gets true if the MIO adapter mode is activated; used internally.
        /// </summary>
        public bool IsMIOModeOn
        {
            get
            {
                return mioAdapterModeOn;
            }
        }

        /// <summary>
        /// Gets the state of this object.
        /// </summary>
        public LicopFirmwareUpdateState State
        {
            get { return state; }
            private set
            {
                // Only SetCurrentState assigns State, so it always reflects the grid's busy flag,
                // the update button and the connector at the time of the last evaluation.
                if (state != value)
                {
                    state = value;
                    RaisePropertyChanged("State");
                }
            }
        }
        /// <summary>
        /// Gets a object that provides all string resources that are needed to visulize the state
        /// of the object.
        /// </summary>
        public LicopFWUpdateStringLookups StringLookups
        {
            get
            {
                // Texts are read at the moment a caption or status is written. Replacing this
                // object does not change text already on screen, such as the status label set in
                // the constructor.
                return stringLookups;
            }
            set
            {
                stringLookups = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clears the currently set firmware folder that might have been overriden by setting the FirmwarePath
        ///  or triggered by explicitly opening a different set of firmware files, and restores the default location.
        /// </summary>
        public void ResetFirmwareFilesLocation()
        {
            this.firmwareUpdateModuleGrid.ResetFirmwareFilesLocation();
        }
        /// <summary>
        /// Connects using the current address.
        /// </summary>
        public void DoConnect()
        {
            // Always starts in normal mode, which clears mioAdapterModeOn if no connection exists
            // yet.
            DoConnectInternal();
        }
        /// <summary>
        /// Disconnects using the current parameters.
        /// </summary>
        public void DoDisconnect()
        {
            // A real disconnect happens only when connected and not busy, and it also clears
            // portNumber. Otherwise the connector is left untouched and only the
            // Disconnecting/Disconnected sequence and status text are reported. For example,
            // calling this during an update leaves the link up but reports Disconnected.
            if (licopConnector.Connected && !this.firmwareUpdateModuleGrid.IsBusy)
            {
                portNumber = string.Empty;
                DoDisconnectInternal();
            }
            else
            {
                if (Disconnecting != null)
                {
                    RaiseEvent(() => { Disconnecting.Invoke(this, new EventArgs()); });
                }
                // Stepping through Disconnecting to Disconnected raises two ConnectionState
                // notifications, matching the sequence of a real disconnect.
                ConnectionState = LicopFirmwareUpdateConnectionState.Disconnecting;
                ConnectionState = LicopFirmwareUpdateConnectionState.Disconnected;
                SendOverallProgress(new FirmwareDownloadOverallProgressEventArgs(0, stringLookups.Disconnected));
                if (Disconnected != null)
                {
                    RaiseEvent(() => { Disconnected.Invoke(this, new EventArgs()); });
                }
            }
            // The incomplete-set warning is withdrawn in both branches.
            RaiseRemoveNotificationEvent(Strings.FWUpdateIncompleteSetSelectedMessage);
        }
        /// <summary>
        /// Performs the firmware update immediately without any further user interaction.
        /// </summary>
        public void DoFirmwareUpdate()
        {
            // The flag is set before ExecuteTasks, so that when IsBusy later returns to false the
            // grid handler treats that moment as the end of this update run.
            this.infoPanel.Visible = false;
            updateAlreadyPerformed = true;
            this.firmwareUpdateModuleGrid.ExecuteTasks();
        }
        /// <summary>
        /// Adds an offline module which will be shown next time the update window is opened
        /// or the ClearOfflineViewers method has been called.
        /// </summary>
        /// <param name="moduleType">Model number of the module.</param>
        /// <param name="moduleSerial">Serial number of the module.</param>
        /// <param name="moduleFWRevisionMain">Main firmware version.</param>
        /// <param name="moduleFWRevisionResident">Resident firmware version.</param>
        public void AddOfflineModule(string moduleType, string moduleSerial, string moduleFWRevisionMain, string moduleFWRevisionResident)
        {
            // The short overload adds no image and an empty label name.
            AddOfflineModule(moduleType, moduleSerial, moduleFWRevisionMain, moduleFWRevisionResident, null, string.Empty);
        }
        /// <summary>
        /// Adds an offline module which will be shown next time the update window is opened
        ///  or the ClearOfflineViewers method has been called.
        /// </summary>
        /// <param name="moduleType">Model number of the module.</param>
        /// <param name="moduleSerial">Serial number of the module.</param>
        /// <param name="moduleFWRevisionMain">Main firmware version.</param>
        /// <param name="moduleFWRevisionResident">Resident firmware version.</param>
        /// <param name="image">An image that will be placed on the right hand of the module viewer.</param>
        /// <param name="labelName">A label that will be shown on top on image.</param>
        public void AddOfflineModule(string moduleType, string moduleSerial, string moduleFWRevisionMain, string moduleFWRevisionResident, Image image, string labelName)
        {
            // The identifier is derived from model number and serial number, so the same pair
            // always yields the same identifier.
            string uniqueIdentifier = FirmwareDownloadUtilities.CreateUniqueIdentifier(moduleType, moduleSerial);
            OfflineModuleInformation offlineModule = new OfflineModuleInformation(uniqueIdentifier);
            offlineModule.LabDeviceImage = image;
            offlineModule.LabDeviceLabelName = labelName;
            offlineModule.FirmwareVersionMain.Revision = moduleFWRevisionMain;
            offlineModule.FirmwareVersionResident.Revision = moduleFWRevisionResident;
            // This only appends to the grid's list. Viewers appear after CreateOfflineViewers,
            // which AddOfflineModules calls, or when the grid builds them itself.
            firmwareUpdateModuleGrid.OfflineModules.Add(offlineModule);
        }
        /// <summary>
        /// Adds an offline modules which will be shown next time the update window is opened
        /// or the ClearOfflineViewers method has been called.
        /// </summary>
        /// <param name="offlineModules">A list containing information on the offline modules.</param>
        public void AddOfflineModules(List<OfflineModuleData> offlineModules)
        {
            // Replaces rather than appends: the existing list is cleared first. A null list leaves
            // no offline modules, yet viewers and size are still rebuilt below.
            ClearOfflineModules();
            if (offlineModules != null)
            {
                // Iterates a copy made by ToArray, so changes to the caller's list during the loop
                // do not disturb the enumeration.
                foreach (OfflineModuleData moduleInformation in offlineModules.ToArray())
                {
                    AddOfflineModule(moduleInformation.ModuleType, moduleInformation.ModuleSerial,
                                    moduleInformation.ModuleFWRevisionMain, moduleInformation.ModuleFWRevisionResident, moduleInformation.Image, moduleInformation.LabelName);
                }
            }
            firmwareUpdateModuleGrid.CreateOfflineViewers();
            // The return value is discarded; the call matters because it updates ProposedSize and
            // may raise its notification.
            CalculateProposedSize();
        }
        /// <summary>
        /// Clears all offline modules that have been added using the AddOfflineModule method.
        /// </summary>
        public void ClearOfflineModules()
        {
            firmwareUpdateModuleGrid.OfflineModules.Clear();
        }
        #endregion

        #region Supervisor Event Handler
        /// <summary>
        /// Sends the Progress event.  Called by the supervisor helper object.
        /// </summary>
        private void Supervisor_Progress(object sender, ProgressEventArgs e)
        {
            // Sent synchronously to the captured context, so the supervisor's calling thread waits
            // until the host handlers return. Without a context the event is not raised.
            if (Progress != null)
            {
                SynchronizationContextSend(delegate (object a) { Progress.Invoke(this, e); }, null);
            }
        }
        /// <summary>
        /// Sends the OverallProgress event.  Called by the supervisor helper object.
        /// </summary>
        private void Supervisor_OverallProgress(object sender, FirmwareDownloadOverallProgressEventArgs e)
        {
            SendOverallProgress(e);
        }
        /// <summary>
        /// Sends the OverallProgress event.
        /// </summary>
        /// <param name="e"></param>
        private void SendOverallProgress(FirmwareDownloadOverallProgressEventArgs e)
        {
            // Shared by supervisor progress and by the connect and disconnect paths, which send a
            // zero percent value with a status text.
            if (OverallProgress != null)
            {
                SynchronizationContextSend(delegate (object a) { OverallProgress.Invoke(this, e); }, null);
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Public read, private write. It is assigned from both the UI thread and the connect
        /// thread, and each actual change raises ConnectionState PropertyChanged.
        /// </summary>
        public LicopFirmwareUpdateConnectionState ConnectionState
        {
            get { return connectionState; }
            private set
            {
                if (connectionState != value)
                {
                    connectionState = value;
                    RaisePropertyChanged("ConnectionState");
                }
            }
        }
        #endregion

        #region Private Event Evaluation Methods
        /// <summary>
        /// Dynamically resize the control.
        /// </summary>
        private void errorMessagePanel_VisibleChanged(object sender, EventArgs e)
        {
            // Showing or hiding a message panel changes the total height. The size is recomputed
            // and the grid re-arranges its viewers to the new space.
            ProposedSize = CalculateProposedSize();
            firmwareUpdateModuleGrid.DoArrangeControls();
        }
        /// <summary>
        /// Dynamically resize the control.
        /// </summary>
        private void infoPanel_VisibleChanged(object sender, EventArgs e)
        {
            ProposedSize = CalculateProposedSize();
            firmwareUpdateModuleGrid.DoArrangeControls();
        }
        /// <summary>
        /// Raises the ShowNotificationMessage event.
        /// </summary>
        private void RaiseShowNotificationEvent(string message, NotificationMessageEventArgs.SeverityType severity, int timeout)
        {
            // Passes the connector as sender. The constructor's relay forwards only notifications
            // whose sender is this control's connector, so this is how the message comes back out
            // as this control's ShowNotificationMessage event.
            NotificationMessages.Instance.RaiseShowNotificationEvent(licopConnector, message, severity, timeout, string.Empty, (MethodInvoker)null);
        }
        /// <summary>
        /// Raises the ShowNotificationMessage event.
        /// </summary>
        private void RaiseShowNotificationEvent(string message, NotificationMessageEventArgs.SeverityType severity, int timeout, string buttonText, MethodInvoker onButtonClick)
        {
            NotificationMessages.Instance.RaiseShowNotificationEvent(licopConnector, message, severity, timeout, buttonText, onButtonClick);
        }
        /// <summary>
        /// Raises the RemoveNotificationEvent event.
        /// </summary>
        /// <param name="message"></param>
        private void RaiseRemoveNotificationEvent(string message)
        {
            // Uses the same connector-as-sender routing as the show methods, so only this
            // control's RemoveNotificationMessage relay reacts.
            NotificationMessages.Instance.RaiseRemoveNotificationEvent(licopConnector, message);
        }
        /// <summary>
        /// Sets the current state by considering the current conditions of this control.
        /// </summary>
        private void SetCurrentState()
        {
            // Checks in priority order: Busy if the grid is busy, else ReadyForUpdate if the
            // update button is enabled, else Idle when connected, else Offline. For example,
            // connected and idle with no pending tasks leaves the update button disabled, so the
            // result is Idle.
            if (firmwareUpdateModuleGrid.IsBusy)
            {
                State = LicopFirmwareUpdateState.Busy;
            }
            else
            {
                // The update button's enabled flag serves as the pending-task marker; the grid
                // handler sets it from IsAnyTaskPending.
                if (updateButton.Enabled)
                {
                    State = LicopFirmwareUpdateState.ReadyForUpdate;
                }
                else
                {
                    if (licopConnector != null && licopConnector.Connected)
                    {
                        State = LicopFirmwareUpdateState.Idle;
                    }
                    else
                    {
                        State = LicopFirmwareUpdateState.Offline;
                    }
                }
            }
        }
        /// <summary>
        /// Updates the current state; raised by the update button.
        /// </summary>
        private void updateButton_EnabledChanged(object sender, EventArgs e)
        {
            // Every change of the update button's Enabled flag re-derives State, which keeps State
            // consistent with the button.
            SetCurrentState();
        }
        /// <summary>
        /// Calculates the proposed size depending on visible and invisible controls and modules installed etc.
        /// </summary>
        /// <returns>The proposed size.</returns>
        private Size CalculateProposedSize()
        {
            // Width is the control width minus 2 when visible, otherwise 776. Height adds the
            // visible info, error and top panels to the grid's preferred height. For example, top
            // panel visible at 35, both message panels hidden and a grid preferring 260 give a
            // height of 295.
            const int standardWidth = 778 - 2;
            // If currently visible, calculate the proposed size, otherwise use the fix size
            int proposedWidth = this.Visible ? this.Width - 2 : standardWidth;
            int proposedHeight = infoPanel.Visible ? infoPanel.Height : 0;
            proposedHeight += errorMessagePanel.Visible ? errorMessagePanel.Height : 0;
            proposedHeight += topPanel.Visible ? topPanel.Height : 0;
            proposedHeight += firmwareUpdateModuleGrid.PreferedHeight;
            // Assigns through the property so that a changed size raises a notification; the
            // return then reads the freshly stored field.
            ProposedSize = new Size(proposedWidth, proposedHeight);
            return proposedSize;
        }
        /// <summary>
        /// Handles updating of the state of the connect button and the text of the label
        ///  on the state changed event.
        /// </summary>
        private void licopConnector_StateChanged(object sender, ConnectStateEventArgs e)
        {
            // Connector events may arrive on another thread, so the handler re-enters itself on
            // the UI thread. DoInvoke does nothing if there is no handle or the control is
            // disposed.
            if (InvokeRequired)
            {
                DoInvoke(delegate () { licopConnector_StateChanged(sender, e); });
                return;
            }
            // While tasks run, connector state changes leave the button and labels alone. The
            // IsBusy and IsConnectionLost handlers update them afterwards.
            if (firmwareUpdateModuleGrid.IsBusy) return;
            switch (licopConnector.State)
            {
                case Agilent.LabDeviceToolkit.IO.ConnectionState.Connected:
                    this.connectButton.Text = this.stringLookups.Disconnect;
                    // Re-enables the resident-module and network-card prompts once the connector
                    // reports Connected. States other than Connected and Disconnected change
                    // nothing.
                    this.doShowBootResidentModules = true;
                    break;
                case Agilent.LabDeviceToolkit.IO.ConnectionState.Disconnected:
                    this.connectButton.Text = this.stringLookups.Connect;
                    overallProgressBar.Value = 0;
                    overallStatusLabel.Text = this.stringLookups.Disconnected;
                    break;
            }
        }
        /// <summary>
        /// Shows the message for a connection timeout.
        /// </summary>
        private void licopConnector_ConnectionTimeout(object sender, ConnectEventArgs e)
        {
            // Resets the caption and progress and shows the timeout text. ConnectionState and
            // State are not changed here.
            connectButton.Text = this.stringLookups.Connect;
            overallProgressBar.Value = 0;
            overallStatusLabel.Text = Strings.FWUpdateErrorConnectionFailureTimeout;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Invokes the provided delegate if the handle of this control has been created
        ///     and the control has not been disposed yet.
        /// </summary>
        /// <param name="methodInvoker"></param>
        private void DoInvoke(MethodInvoker methodInvoker)
        {
            // Invoke blocks the caller until the delegate has run on the UI thread. An
            // ObjectDisposedException from disposal racing the call is swallowed, so the connect
            // thread can finish without an exception.
            if (!IsHandleCreated || IsDisposed) return;
            try
            {
                Invoke(methodInvoker);
            }
            catch (ObjectDisposedException) { }
        }

        /// <summary>
        /// BeginInvokes the provided delegate if the handle of this control has been created
        ///     and the control has not been disposed yet.
        /// </summary>
        /// <param name="methodInvoker"></param>
        private void DoBeginInvoke(MethodInvoker methodInvoker)
        {
            // Queues the delegate without waiting for it to run. It uses the same handle and
            // disposal guard as DoInvoke.
            if (!IsHandleCreated || IsDisposed) return;
            try
            {
                BeginInvoke(methodInvoker);
            }
            catch (ObjectDisposedException) { }
        }


        /// <summary>
        /// Forces handle creation so that the connect thread's Invoke calls work even if the
        /// control was never shown. If the connector is already connected, only the connection
        /// states and events are replayed. Otherwise the connect is done on a new thread so the
        /// calling thread does not wait for it.
        /// </summary>
        private void DoConnectInternal(bool mioMode = false)
        {
            if (!IsHandleCreated) this.CreateHandle();
            CreateLicopConnector();
            if (licopConnector.Connected)
            {
                // Already connected: ConnectionState reaches Connected before the Connecting and
                // Connected events are raised, and nothing else is redone.
                ConnectionState = LicopFirmwareUpdateConnectionState.Connecting;
                ConnectionState = LicopFirmwareUpdateConnectionState.Connected;
                if (Connecting != null)
                {
                    RaiseEvent(() => { Connecting.Invoke(this, new EventArgs()); });
                }
                if (Connected != null)
                {
                    RaiseEvent(() => { Connected.Invoke(this, new EventArgs()); });
                }
            }
            else
            {
                // Reset so that a previous session's update does not trigger auto-disconnect logic
                // in this one.
                updateAlreadyPerformed = false;
                ConnectionState = LicopFirmwareUpdateConnectionState.Connecting;
                SendOverallProgress(new FirmwareDownloadOverallProgressEventArgs(0, stringLookups.Connecting));
                if (Connecting != null)
                {
                    RaiseEvent(() => { Connecting.Invoke(this, new EventArgs()); });
                }
                // Only the MIO prompt passes true, and it sets mioAdapterModeOn itself just before
                // calling.
                if (!mioMode)
                {
                    mioAdapterModeOn = false;
                }
                // The thread is named after the control, and it is not marked IsBackground, so it
                // can keep the process running until the connect attempt returns.
                Thread doConnect = new Thread(new ThreadStart(DoConnectHandler))
                {
                    Name = this.Name + "_Connect"
                };

                doConnect.Start();
            }
        }

        private void DoConnectHandler()
        {
            // Runs on the connect thread, and UI changes go through DoInvoke. The WaitCursor
            // instance spans the whole attempt and is disposed when the block exits, including the
            // early returns.
            using (WaitCursor waitCursor = new WaitCursor(this))
            {
                DoInvoke(delegate ()
                {
                    connectButton.Enabled = false;
                    infoPanel.Visible = false;
                    errorMessagePanel.Visible = false;
                });
                // With no port, the host address is used as is. With a port, for example p, an
                // address containing both 'Device=' and ';' such as 'A;Device=x' becomes
                // 'A:p;Device=x', while 'host' becomes 'host:p'.
                if (string.IsNullOrEmpty(this.portNumber))
                {
                    licopConnector.Address = this.instrumentAddress;
                }
                else
                {
                    if (this.instrumentAddress.Contains("Device=") &&
                        this.instrumentAddress.Contains(";"))
                    {
                        // A split count of 2 keeps any further ';' characters inside the second
                        // part, so only the first segment receives the port.
                        string[] splitted = this.instrumentAddress.Split(new char [] {';'}, 2);
                        licopConnector.Address = string.Format("{0}:{1};{2}", splitted[0], this.portNumber, splitted[1]);
                    }
                    else
                    {
                        licopConnector.Address = string.Format("{0}:{1}", this.instrumentAddress, this.portNumber);
                    }
                }

                // Prompts stay suppressed and grid module events are ignored while the connection
                // is being made. The one-shot callback below turns module events back on.
                doShowBootResidentModules = false;
                this.firmwareUpdateModuleGrid.IgnoreModuleUpdateEvents = true;
                // Subscribed only around EstablishLicopConnection, so other-controller questions
                // are answered only during this connect attempt and the handler never stays
                // attached twice.
                Supervisor.OtherControllerConnected += Supervisor_OtherControllerConnected;
                string errorMessageToShow;
                // If the connector is connected when the callback runs, a one-shot action is
                // queued for after the grid's next UI update, and the viewers are refreshed.
                // Connected is therefore announced, and module events re-enabled, only once the
                // viewers have been rebuilt.
                Supervisor.EstablishLicopConnection(60000, out errorMessageToShow, new Action(() =>
                    {
                        if (licopConnector.Connected)
                        {

                            firmwareUpdateModuleGrid.CallbackOnceAfterUIUpdate.Add(new Action(() =>
                                {
                                    DoInvoke(delegate ()
                                    {
                                        SendOverallProgress(new FirmwareDownloadOverallProgressEventArgs(0, stringLookups.Connected));
                                        ConnectionState = LicopFirmwareUpdateConnectionState.Connected;
                                        if (Connected != null)
                                        {
                                            RaiseEvent(() => { Connected.Invoke(this, new EventArgs()); });
                                        }
                                        // The connect button stays disabled if the grid became
                                        // busy in the meantime.
                                        connectButton.Enabled = !firmwareUpdateModuleGrid.IsBusy;
                                        firmwareUpdateModuleGrid.IgnoreModuleUpdateEvents = false;
                                    });
                                }));
                            firmwareUpdateModuleGrid.DoUpdateModuleViewers();
                        }
                    }), false);
                Supervisor.OtherControllerConnected -= Supervisor_OtherControllerConnected;
                // If the control was disposed during the attempt, all remaining UI work is
                // skipped.
                if (IsDisposed) return;
                doShowBootResidentModules = true;
                // Failure path: the status shows the failure text. On the UI context, any error
                // message is shown, the button is re-enabled and ConnectFailed is raised.
                // ConnectionState then becomes ConnectionFailed and the update flag is cleared.
                if (!licopConnector.Connected)
                {
                    doShowBootResidentModules = false;
                    SendOverallProgress(new FirmwareDownloadOverallProgressEventArgs(0, stringLookups.ConnectionFailed));
                    SynchronizationContextSend(delegate (object a)
                    {
                        if (!string.IsNullOrEmpty(errorMessageToShow))
                        {
                            ShowErrorMessage(errorMessageToShow); 
                        }
                        connectButton.Enabled = true;
                        if (ConnectFailed != null)
                        {
                            RaiseEvent(() => { ConnectFailed.Invoke(this, new EventArgs()); });
                        }
                    }, null);
                    ConnectionState = LicopFirmwareUpdateConnectionState.ConnectionFailed;
                    updateAlreadyPerformed = false;
                    return;
                }
                SendTraceMessage(this, string.Format("Connected to \"{0}\", New state=\"{1}\"",
                    licopConnector.Address, licopConnector.State), TraceEventType.Information, TraceLevel.Info, string.Empty);
                DoInvoke(delegate ()
                {
                    // Existing bindings are cleared first, because adding a second binding for the
                    // same property of a WinForms control throws. Repeated connects would
                    // otherwise fail here.
                    this.overallProgressBar.DataBindings.Clear();
                    this.overallStatusLabel.DataBindings.Clear();
                    this.updateButton.DataBindings.Clear();
                    // From here on, the progress bar and status label follow the Supervisor's
                    // OverallProgressPercent and OverallProgressMessage through data binding.
                    this.overallProgressBar.DataBindings.Add("Value", firmwareUpdateModuleGrid.Supervisor, "OverallProgressPercent", false, DataSourceUpdateMode.OnPropertyChanged);
                    this.overallStatusLabel.DataBindings.Add("Text", firmwareUpdateModuleGrid.Supervisor, "OverallProgressMessage", false, DataSourceUpdateMode.OnPropertyChanged);
                });
                updateAlreadyPerformed = false;
            }
        }

        /// <summary>
        /// Runs on the connect thread inside EstablishLicopConnection. For OtherControllerConnected
        /// it shows a warning with Yes/No buttons and blocks until an answer arrives: Yes sets
        /// DoDisconnect to false, while No or the notification's close delegate set it to true.
        /// </summary>
        private void Supervisor_OtherControllerConnected(object sender, 
            OtherControllerConnectedEventArgs e)
        {
            // Passes only when every bit of e.State is also set in the allowed mask; otherwise
            // DoDisconnect is set and no question is asked.
            if (!((AllowedOtherControllerStates & e.State) == e.State))
            {
                e.DoDisconnect = true;
                return;
            }
            switch (e.State)
            {
                case OtherControllerState.OtherControllerConnected:
                    ManualResetEvent lockWaitOne = new ManualResetEvent(false);
                    string messageContinue;
                    // With no known addresses a generic question and message are used. Otherwise
                    // the addresses are joined with the current culture's list separator and
                    // placed into both the question and e.Message.
                    if (e.OtherInstrumentAddresses.Count == 0)
                    {
                        messageContinue = Strings.OtherControllerConnectedContinue;
                        e.Message = Strings.FWUpdateErrorConnectionFailureInstrumentAlreadyConnected;
                    }
                    else
                    {
                        object[] args;
                        args = e.OtherInstrumentAddresses.ToArray();
                        messageContinue = string.Format(Strings.OtherControllerConnectedByContinue,
                            string.Join(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator, args));
                        e.Message = string.Format(Strings.FWUpdateErrorConnectionFailureInstrumentAlreadyConnectedBy,
                            string.Join(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator, args));
                    }

                    // Sent synchronously, so the notification and its buttons exist on the UI
                    // context before this thread starts waiting.
                    SynchronizationContextSend(delegate (object a)
                    {
                        Dictionary<string, MethodInvoker> buttons = new Dictionary<string, MethodInvoker>();
                        buttons.Add(Strings.FWUpdateButtonYes,
                            () =>
                            {
                                e.DoDisconnect = false;
                                lockWaitOne.Set();
                            });
                        buttons.Add(Strings.FWUpdateButtonNo,
                            () =>
                            {
                                e.DoDisconnect = true;
                                lockWaitOne.Set();
                            });
                        // The notification gets int.MaxValue as its timeout and a close delegate
                        // that counts as No.
                        NotificationMessages.Instance.RaiseShowNotificationEvent(
                            licopConnector, messageContinue, NotificationMessageEventArgs.SeverityType.Warning, int.MaxValue, 
                            delegate (object sender2, EventArgs e2)
                            {
                                e.DoDisconnect = true;
                                lockWaitOne.Set();
                            }, buttons);
                    }, null);
                    // Blocks the connect thread until one of the three delegates sets the event;
                    // the question is then withdrawn.
                    lockWaitOne.WaitOne();
                    NotificationMessages.Instance.RaiseRemoveNotificationEvent(licopConnector, messageContinue);
                    break;
            }
        }

        /// <summary>
        /// Returns true when the reboot question is shown or already showing. Returns false when
        /// there are no resident modules or when every one can be downloaded directly. A module
        /// counts as downloadable only if its active revision contains '?', its main revision can
        /// provide a revision, and it is not a CAN slave.
        /// </summary>
        private bool ShowRebootResidentModulesIfApplicable(bool doQueryModuleInformation,
            bool showG1369CMessageIfApplicable)
        {
            List<string> residentModules;
            // When doQueryModuleInformation is true, null is passed instead of the Supervisor's
            // cached module information.
            if (!doQueryModuleInformation && Supervisor != null)
            {
                residentModules = FirmwareDownloadUtilities.FindResidentModules(licopConnector, Supervisor.ModulesInformation, true);
            }
            else
            {
                residentModules = FirmwareDownloadUtilities.FindResidentModules(licopConnector, null, true);
            }
            if (residentModules.Count > 0)
            {
                // The question is already on screen, so it is left as is and reported as shown.
                if (infoPanel.Visible && infoPanel.Message == Strings.FWUpdateSomeModulesInResidentModeRebootQuestion)
                {
                    // message is currently shown, so don't change it
                    return true;
                }
                else
                {
                    bool alldownloadable = true;
                    foreach (string licopAddress in residentModules)
                    {
                        FirmwareDownloadUtilities.GetFirmwareVersions(licopConnector, licopAddress, out FirmwareVersion activeRev, out FirmwareVersion revMain, out FirmwareVersion revResident);
                        if (!(activeRev.FormattedValue.Contains("?") && revMain.CanProvideARev) ||
                            FirmwareDownloadUtilities.IsCANSlave(licopConnector, licopAddress))
                        {
                            // One non-downloadable module is enough to ask for a reboot, so the
                            // loop stops early.
                            alldownloadable = false;
                            break;
                        }
                    }
                    if (alldownloadable)
                    {
                        return false;
                    }
                    // The panel is hidden before its content and handlers change. All three
                    // left/right handlers are removed before the reboot handler is added, so
                    // repeated calls never attach a handler twice. The right button gets the
                    // network-card follow-up only when showG1369CMessageIfApplicable is true.
                    DoInvoke(delegate ()
                    {
                        infoPanel.Visible = false;
                        infoPanel.Message = Strings.FWUpdateSomeModulesInResidentModeRebootQuestion;
                        infoPanel.LeftButton.Text = Strings.FWUpdateButtonYes;
                        infoPanel.RightButton.Text = Strings.FWUpdateButtonNo;
                        infoPanel.RightButton.Visible = true;
                        infoPanel.PictureBox.Image = Agilent.Licop.FWUpdate.Resources.Resources.QuestionMarkLarge;
                        infoPanel.LeftButtonClick -= this.infoPanelRebootResidentModules_LeftButtonClick;
                        infoPanel.RightButtonClick -= this.infoPanelRebootResidentModules_RightButtonClick;
                        infoPanel.LeftButtonClick -= this.infoPanelMioMode_LeftButtonClick;


                        infoPanel.LeftButtonClick += this.infoPanelRebootResidentModules_LeftButtonClick;
                        if (showG1369CMessageIfApplicable)
                        {
                            infoPanel.RightButtonClick += this.infoPanelRebootResidentModules_RightButtonClick;
                        }
                        infoPanel.Visible = true;
                    });
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Skipped for serial addresses matching COM plus one to three digits, case-insensitive:
        /// 'com12' matches and 'COM1234' does not. Because of the short-circuit, card detection
        /// does not run for such addresses. The out parameter always overwrites the initial type
        /// name before the message text is built.
        /// </summary>
        private bool ShowUpdateableNetworkCardMessageIfApplicable()
        {
            string nicTypeName = "G1369C";
            if (!(new Regex(@"^COM[0-9]{1,3}$", RegexOptions.IgnoreCase).IsMatch(licopConnector.Address)) &&
                FirmwareDownloadUtilities.IsUpdateableMIOCardAvailable(licopConnector, out nicTypeName))
            {
                if (infoPanel.Visible && infoPanel.Message == string.Format(
                        Strings.FWDownloadUpdateableNetworkCardOfTypeDetected, nicTypeName))
                {
                    // message is currently shown, so don't change it
                }
                else
                {
                    // The left button gets the MIO reconnect and the reboot handlers are removed,
                    // so a click runs only the MIO path. Returns true whether the message was
                    // newly shown or already visible.
                    infoPanel.Visible = false;
                    infoPanel.Message = string.Format(Strings.FWDownloadUpdateableNetworkCardOfTypeDetected, nicTypeName);
                    infoPanel.LeftButton.Text = Strings.FWUpdateButtonYes;
                    infoPanel.RightButton.Text = Strings.FWUpdateButtonNo;
                    infoPanel.RightButton.Visible = true;
                    infoPanel.PictureBox.Image = Agilent.Licop.FWUpdate.Resources.Resources.QuestionMarkLarge;
                    infoPanel.LeftButtonClick -= this.infoPanelRebootResidentModules_LeftButtonClick;
                    infoPanel.RightButtonClick -= this.infoPanelRebootResidentModules_RightButtonClick;
                    infoPanel.LeftButtonClick += this.infoPanelMioMode_LeftButtonClick;
                    infoPanel.Visible = true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both buttons are hidden and the panel hides itself. Making it visible triggers
        /// errorMessagePanel_VisibleChanged, which resizes the layout.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            errorMessagePanel.PictureBox.Image = Agilent.Licop.FWUpdate.Resources.Resources.FinishedWithError;
            errorMessagePanel.LeftButton.Text = Strings.FWUpdateButtonOk;
            errorMessagePanel.LeftButton.Visible = false;
            errorMessagePanel.RightButton.Visible = false;
            errorMessagePanel.AutoHidePanel = true;
            errorMessagePanel.Message = message;
            errorMessagePanel.Visible = true;
        }

        /// <summary>
        /// Does nothing unless connected. The occupy flag is removed while the link is still up,
        /// then the info panel is hidden, the connector disconnected and Disconnected reported.
        /// Unlike DoDisconnect, this leaves portNumber unchanged, which the MIO reconnect relies
        /// on.
        /// </summary>
        private void DoDisconnectInternal()
        {
            if (licopConnector == null || !licopConnector.Connected) return;
            doShowBootResidentModules = false;
            ConnectionState = LicopFirmwareUpdateConnectionState.Disconnecting;
            if (Disconnecting != null)
            {
                RaiseEvent(() => { Disconnecting.Invoke(this, new EventArgs()); });
            }
            FirmwareDownloadUtilities.RemoveOccupyFlag(licopConnector);
            infoPanel.Visible = false;
            licopConnector.Disconnect();
            SendTraceMessage(this, string.Format("Disconnected LicopConnector, Address=\"{0}\", New state=\"{1}\"",
                licopConnector.Address, licopConnector.State), TraceEventType.Information, TraceLevel.Info, string.Empty);
            ConnectionState = LicopFirmwareUpdateConnectionState.Disconnected;
            SendOverallProgress(new FirmwareDownloadOverallProgressEventArgs(0, stringLookups.Disconnected));
            if (Disconnected != null)
            {
                RaiseEvent(() => { Disconnected.Invoke(this, new EventArgs()); });
            }
        }

        /// <summary>
        /// Main dispatcher for grid changes. It re-enters itself on the UI thread when called from
        /// elsewhere, and then branches on the property name.
        /// </summary>
        private void firmwareUpdateModuleGrid_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                DoInvoke(delegate ()
                {
                    firmwareUpdateModuleGrid_PropertyChanged(sender, e);
                });
                return;
            }
            switch (e.PropertyName)
            {
                // When a busy period ends after an update: if tasks remain and some failed, the
                // reboot question is offered without the network-card follow-up. If no tasks
                // remain, AlwaysAfterUpdate disconnects, and AfterSuccessfulUpdate disconnects
                // only when nothing failed. StayConnected does nothing.
                case "IsBusy":
                    if (!firmwareUpdateModuleGrid.IsBusy)
                    {
                        if (updateAlreadyPerformed)
                        { 
                            if (firmwareUpdateModuleGrid.IsAnyTaskPending)
                            {
                                if (firmwareUpdateModuleGrid.IsAnyTaskFinishedWithError)
                                {
                                    ShowRebootResidentModulesIfApplicable(true, false);
                                }
                            }
                            else
                            {
                                if (autoDisconnectMode == AutoDisconnectType.AlwaysAfterUpdate)
                                {
                                    DoDisconnect();
                                }
                                else
                                {
                                    if (autoDisconnectMode == AutoDisconnectType.AfterSuccessfulUpdate)
                                    {
                                        if (!firmwareUpdateModuleGrid.IsAnyTaskFinishedWithError)
                                        {
                                            DoDisconnect();
                                        }
                                    }
                                }
                            }
                        }
                        // Settings written while busy are applied now, and the parking fields are
                        // emptied so they apply only once.
                        if (!string.IsNullOrEmpty(delayedFilesLocation))
                        {
                            firmwareUpdateModuleGrid.FilesLocation = delayedFilesLocation;
                            delayedFilesLocation = string.Empty;
                        }
                        if (!string.IsNullOrEmpty(delayedFirmwareSetIdentifier))
                        {
                            firmwareUpdateModuleGrid.FirmwareSetIdentifier = delayedFirmwareSetIdentifier;
                            delayedFirmwareSetIdentifier = string.Empty;
                        }
                        // After the busy period following an MIO reconnect, a restart notice with
                        // only an OK button is shown. Both left-button handlers are detached, so
                        // OK runs neither the MIO nor the reboot action.
                        if (mioAdapterModeOn)
                        {
                            infoPanel.Message = Strings.FWUpdateMIOUpdatedRestartRequired;
                            infoPanel.LeftButton.Text = Strings.FWUpdateButtonOk;
                            infoPanel.RightButton.Visible = false;
                            infoPanel.PictureBox.Image = Resources.Resources.WarningLarge;
                            infoPanel.LeftButtonClick -= this.infoPanelMioMode_LeftButtonClick;
                            infoPanel.LeftButtonClick -= this.infoPanelRebootResidentModules_LeftButtonClick;
                            infoPanel.Visible = true;
                            mioAdapterModeOn = false;
                        }
                    }
                    // Runs on every IsBusy change in either direction, keeping the buttons and
                    // State in step with the grid.
                    connectButton.Enabled = !firmwareUpdateModuleGrid.IsBusy;
                    updateButton.Enabled = firmwareUpdateModuleGrid.IsAnyTaskPending;
                    SetCurrentState();
                    break;
                case "IsConnectionLost":
                    // Reacts only when the flag becomes true. The UI is set to a disconnected look
                    // and Disconnected is raised, but the connector itself is not disconnected
                    // here.
                    if (firmwareUpdateModuleGrid.IsConnectionLost)
                    {
                        if (licopConnector == null)
                        {
                            SendTraceMessage(this, "Connection lost, LICOP connector is null",
                                TraceEventType.Information, TraceLevel.Info, string.Empty);
                        }
                        else
                        {
                            SendTraceMessage(this, string.Format("Connection lost, Address=\"{0}\", New state=\"{1}\"",
                                licopConnector.Address, licopConnector.State), TraceEventType.Information, TraceLevel.Info, string.Empty);
                        }
                        ShowErrorMessage(Strings.FWUpdateErrorConnectionLost);
                        overallProgressBar.Value = 0;
                        connectButton.Text = stringLookups.Connect;
                        connectButton.Enabled = true;
                        if (Disconnected != null)
                        {
                            RaiseEvent(() => { Disconnected.Invoke(this, new EventArgs()); });
                        }
                        ConnectionState = LicopFirmwareUpdateConnectionState.Disconnected;
                        SetCurrentState();
                    }
                    break;
                case "ModuleViewers":
                    // The first delegate records whether the reboot question was shown. The second
                    // consults that flag and tries the network-card prompt only when it was not,
                    // so one change raises at most one of the two questions.
                    if (doShowBootResidentModules)
                    {
                        bool isMessageShown = false;
                        RunAsynchronous(delegate ()
                        {
                            isMessageShown = ShowRebootResidentModulesIfApplicable(false, true);
                        },
                        delegate ()
                        {
                            if (!isMessageShown)
                            {
                                ShowUpdateableNetworkCardMessageIfApplicable();
                            }
                        });
                    }
                    break;
                case "IsAnyTaskPending":
                    updateButton.Enabled = firmwareUpdateModuleGrid.IsAnyTaskPending;
                    SetCurrentState();
                    break;
                case "IsUsingIncompleteFirmwareSet":
                    // The warning is given 20000 as its timeout. When enforcing is allowed, its
                    // button withdraws the warning and asks the grid to restore the incomplete
                    // preselection.
                    if (firmwareUpdateModuleGrid.IsUsingIncompleteFirmwareSet)
                    {
                        if (allowEnforcingFilePreselection)
                        {
                            RaiseShowNotificationEvent(Strings.FWUpdateIncompleteSetSelectedMessage,
                                                        NotificationMessageEventArgs.SeverityType.Warning,
                                                       20000, Strings.RestorePreselectionButtonText, 
                                                       delegate() {
                                                           RaiseRemoveNotificationEvent(Strings.FWUpdateIncompleteSetSelectedMessage);
                                                           firmwareUpdateModuleGrid.RestoreIncompletePreselection();
                                                       });
                        }
                        else
                        {
                            RaiseShowNotificationEvent(Strings.FWUpdateIncompleteSetSelectedMessage,
                                                       NotificationMessageEventArgs.SeverityType.Warning, 20000);
                        }
                    }
                    else
                    {
                        RaiseRemoveNotificationEvent(Strings.FWUpdateIncompleteSetSelectedMessage);
                    }
                    break;
                // Changes to the grid's preferred size recompute ProposedSize, which notifies the
                // host only if the result differs.
                case "PreferedHeight":
                case "PreferedWidth":
                    CalculateProposedSize();
                    break;
            }
        }
        /// <summary>
        /// Adds some more information to the trace statement.
        /// </summary>
        private void SendTraceMessage(object sender, string message,
                TraceEventType eventType, TraceLevel level, string category)
        {
            // Every trace carries the current instrument address. An empty category selects the
            // overload called with the fixed argument 4 instead of a category string.
            string instrumentAddressForTrace = instrumentAddress;
            if (string.IsNullOrEmpty(category))
            {
                FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this,
                    instrumentAddressForTrace, message, eventType,
                    level, 4);
            }
            else
            {
                FirmwareDownloadUtilities.TraceDispatcher.SendTraceMessage(this,
                    instrumentAddressForTrace, message, eventType, level, category);
            }
        }
        // connectButton click event handler
        private void connectButton_Click(object sender, EventArgs e)
        {
            // The connector is created first, so its State can be traced and tested even on the
            // very first click. The button then toggles between DoDisconnect and a normal connect.
            CreateLicopConnector();
            SendTraceMessage(this, string.Format("Connect button clicked, Address=\"{0}\", State=\"{1}\"",
                instrumentAddress, licopConnector.State), TraceEventType.Information, TraceLevel.Info, string.Empty);
            if (licopConnector.Connected)
            {
                DoDisconnect();
            }
            else
            {
                DoConnectInternal();
            }
        }
        // infoPanel left button click event handler
        private void infoPanelMioMode_LeftButtonClick(object sender, EventArgs e)
        {
            // The handler detaches itself first, so a second click cannot start another reconnect.
            // StateChanged is detached around the disconnect and the start of the reconnect.
            // portNumber and mioAdapterModeOn are set between the two steps, so the connect thread
            // builds the port-qualified address and skips clearing the MIO flag.
            infoPanel.LeftButtonClick -= this.infoPanelMioMode_LeftButtonClick;
            using (WaitCursor waitCursor = new WaitCursor(this))
            {
                licopConnector.StateChanged -= this.licopConnector_StateChanged;
                updateButton.Enabled = false;
                DoDisconnectInternal();
                portNumber = "9200";
                mioAdapterModeOn = true;
                DoConnectInternal(true);
                licopConnector.StateChanged += this.licopConnector_StateChanged;
            }
        }
        // infoPanel left button click event handler
        private void infoPanelRebootResidentModules_LeftButtonClick(object sender, EventArgs e)
        {
            // Detaches itself so the reboot runs once per prompt, then asks the grid to boot all
            // modules to main firmware.
            infoPanel.LeftButtonClick -= this.infoPanelRebootResidentModules_LeftButtonClick;
            using (WaitCursor waitCursor = new WaitCursor(this))
            {
                this.firmwareUpdateModuleGrid.BootAllModulesToMain(true);
            }
        }
        // infoPanel right button click event handler
        private void infoPanelRebootResidentModules_RightButtonClick(object sender, EventArgs e)
        {
            // Declining the reboot moves on to the network-card question, if applicable.
            infoPanel.RightButtonClick -= this.infoPanelRebootResidentModules_RightButtonClick;
            ShowUpdateableNetworkCardMessageIfApplicable();
        }
        // updateButton click event handler
        private void updateButton_Click(object sender, EventArgs e)
        {
            // Hides any pending question so that its buttons cannot fire during the update.
            infoPanel.Visible = false;
            DoFirmwareUpdate();
        }
        #endregion

        /// <summary>
        /// Creates a new licop connector if none exists yet.
        /// </summary>
        private void CreateLicopConnector()
        {
            // Returns at once if a connector already exists. The grid's PropertyChanged handler is
            // detached while the grid receives the connector and reattached afterwards, so
            // notifications raised by that assignment are not handled here and the handler is
            // never attached twice.
            if (this.licopConnector != null) return;
            this.licopConnector = new AgilentNETLICOPConnector();
            this.licopConnector.StateChanged += this.licopConnector_StateChanged;
            this.licopConnector.ConnectionTimeout += licopConnector_ConnectionTimeout;
            this.licopConnector.Address = this.instrumentAddress;
            this.firmwareUpdateModuleGrid.PropertyChanged -= this.firmwareUpdateModuleGrid_PropertyChanged;
            this.firmwareUpdateModuleGrid.LicopConnector = this.licopConnector;
            this.firmwareUpdateModuleGrid.PropertyChanged += this.firmwareUpdateModuleGrid_PropertyChanged;
        }

        private void LicopFirmwareUpdate_BackColorChanged(object sender, EventArgs e)
        {
            // Keeps the cached colour equal to the base colour when it changes through any path,
            // including the overridden setter.
            this.backColor = base.BackColor;
        }

        /// <summary>
        /// With a captured context, the handler is sent synchronously to it. Without one, a visible
        /// control runs it on its UI thread via DoInvoke, and an invisible control runs it directly
        /// on the calling thread.
        /// </summary>
        private void RaiseEvent(MethodInvoker eventHandler)
        {
            if (eventHandler != null)
            {
                if (synchronizationContext == null)
                {
                    if (this.Visible)
                    {
                        DoInvoke(eventHandler);
                    }
                    else
                    {
                        eventHandler();
                    }
                }
                else
                {
                    SynchronizationContextSend(delegate (object a) { eventHandler(); }, null);
                }
            }
        }

        /// <summary>
        /// Does nothing without a captured context. Any exception from the callback, including ones
        /// thrown by host handlers, is caught and discarded.
        /// </summary>
        private void SynchronizationContextSend(SendOrPostCallback d, object state)
        {
            if (synchronizationContext == null) return;
            try
            {
                synchronizationContext.Send(d, state);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// InitializeComponent must run first, because the relays, the connector and the Supervisor
        /// subscriptions all need the child controls. The synchronization context is taken from the
        /// constructing thread; constructing on a WinForms UI thread yields that thread's context.
        /// </summary>
        public LicopFirmwareUpdate()
        {
            InitializeComponent();
            GraphicUtilities.SetAutoScaleModeDPI(this);
            showNotificationMessageHandler = (sender, e) =>
            {
                // The NotificationMessages singleton serves all instances. Filtering on the
                // connector sender keeps each control from forwarding another control's messages.
                if (sender != this.licopConnector) return;
                EventHandler<NotificationMessageEventArgs> handler = ShowNotificationMessage;
                if (handler != null)
                {
                    RaiseEvent(() => { handler(this, e); });
                }
            };
            NotificationMessages.Instance.ShowNotificationMessage += showNotificationMessageHandler;
            removeNotificationMessageHandler = (sender, e) =>
            {
                if (sender != this.licopConnector) return;
                EventHandler<NotificationMessageEventArgs> handler = RemoveNotificationMessage;
                if (handler != null)
                {
                    RaiseEvent(() => { handler(this, e); });
                }
            };
            NotificationMessages.Instance.RemoveNotificationMessage += removeNotificationMessageHandler;
            notificationMessages = new Dictionary<string, NotificationMessageEventArgs>();
            // Initial size is computed once the panels exist. The grid's preferred height already
            // counts at this point.
            proposedSize = this.CalculateProposedSize();
            connectionState = LicopFirmwareUpdateConnectionState.Disconnected;
            state = LicopFirmwareUpdateState.Offline;
            updateAlreadyPerformed = false;
            autoDisconnectMode = AutoDisconnectType.StayConnected;
            // Captured here and used by RaiseEvent and SynchronizationContextSend for the whole
            // lifetime of the control.
            this.synchronizationContext = SynchronizationContext.Current;
            // Fields
            this.doShowBootResidentModules = false;
            this.stringLookups = new LicopFWUpdateStringLookups();
            overallStatusLabel.Text = stringLookups.Disconnected;
            backColor = base.BackColor;
            this.BackColorChanged += new EventHandler(LicopFirmwareUpdate_BackColorChanged);
            // The connector exists from construction on, so DoDisconnect and the click handler can
            // read its state before any connect.
            CreateLicopConnector();
            updateButton.EnabledChanged += new EventHandler(updateButton_EnabledChanged);
            infoPanel.VisibleChanged += new EventHandler(infoPanel_VisibleChanged);
            errorMessagePanel.VisibleChanged += new EventHandler(errorMessagePanel_VisibleChanged);
            // Supervisor progress is relayed to the host's Progress and OverallProgress events.
            Supervisor.OverallProgress += new EventHandler<FirmwareDownloadOverallProgressEventArgs>(Supervisor_OverallProgress);
            Supervisor.Progress += new EventHandler<ProgressEventArgs>(Supervisor_Progress);

            allowEnforcingFilePreselection = false;
            AllowedOtherControllerStates = OtherControllerState.NoOtherController;
        }

        /// <summary>
        /// Removing the relays from the singleton stops it from keeping this control reachable. A
        /// live connection gets its occupy flag removed and is then disconnected, without the state
        /// changes and events of DoDisconnectInternal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                NotificationMessages.Instance.ShowNotificationMessage -= showNotificationMessageHandler;
                NotificationMessages.Instance.RemoveNotificationMessage -= removeNotificationMessageHandler;
                if (licopConnector != null && licopConnector.Connected)
                {
                    FirmwareDownloadUtilities.RemoveOccupyFlag(licopConnector);
                    licopConnector.Disconnect();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Controls are added grid first, so with top docking the last-added
        /// topPanel ends up at the very top, followed by the separator, info panel and error panel,
        /// and the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.firmwareUpdateModuleGrid = new FirmwareUpdateModuleGrid();
            this.errorMessagePanel = new InteractiveInfoPanel();
            this.infoPanel = new InteractiveInfoPanel();
            this.separatorLinePanel = new Panel();
            this.topPanel = new Panel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.updateButton = new Button();
            this.instrumentNameLabel = new Label();
            this.connectButton = new Button();
            this.overallStatusLabel = new Label();
            this.overallProgressBar = new ProgressBar();
            this.topPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // firmwareUpdateModuleGrid
            // 
            this.firmwareUpdateModuleGrid.BackColor = Color.GhostWhite;
            this.firmwareUpdateModuleGrid.Dock = DockStyle.Fill;
            this.firmwareUpdateModuleGrid.FilesLocation = "";
            this.firmwareUpdateModuleGrid.FirmwareSetIdentifier = null;
            this.firmwareUpdateModuleGrid.InstrumentAddressForTrace = "<<Offline>>";
            this.firmwareUpdateModuleGrid.IsBusy = false;
            this.firmwareUpdateModuleGrid.IsUsingIncompleteFirmwareSet = false;
            this.firmwareUpdateModuleGrid.LicopConnector = null;
            this.firmwareUpdateModuleGrid.Location = new Point(0, 108);
            this.firmwareUpdateModuleGrid.Name = "firmwareUpdateModuleGrid";
            this.firmwareUpdateModuleGrid.Size = new Size(701, 260);
            this.firmwareUpdateModuleGrid.TabIndex = 0;
            // 
            // errorMessagePanel
            // 
            this.errorMessagePanel.AnimationSpeed = 20;
            this.errorMessagePanel.AutoHidePanel = true;
            this.errorMessagePanel.BackColor = Color.MistyRose;
            this.errorMessagePanel.BorderStyle = BorderStyle.FixedSingle;
            this.errorMessagePanel.Dock = DockStyle.Top;
            this.errorMessagePanel.Location = new Point(0, 72);
            this.errorMessagePanel.Message = "'Message' goes here...";
            this.errorMessagePanel.MessageForeColor = SystemColors.WindowText;
            this.errorMessagePanel.Name = "errorMessagePanel";
            this.errorMessagePanel.Padding = new Padding(3);
            this.errorMessagePanel.Size = new Size(701, 36);
            this.errorMessagePanel.TabIndex = 4;
            this.errorMessagePanel.Visible = false;
            // 
            // infoPanel
            // 
            this.infoPanel.AnimationSpeed = 20;
            this.infoPanel.AutoHidePanel = true;
            this.infoPanel.BackColor = SystemColors.Info;
            this.infoPanel.BorderStyle = BorderStyle.FixedSingle;
            this.infoPanel.Dock = DockStyle.Top;
            this.infoPanel.Location = new Point(0, 36);
            this.infoPanel.Message = "'Message' goes here...";
            this.infoPanel.MessageForeColor = SystemColors.WindowText;
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.Padding = new Padding(3);
            this.infoPanel.Size = new Size(701, 36);
            this.infoPanel.TabIndex = 3;
            this.infoPanel.Visible = false;
            // 
            // separatorLinePanel
            // 
            this.separatorLinePanel.BackColor = SystemColors.ControlDarkDark;
            this.separatorLinePanel.Dock = DockStyle.Top;
            this.separatorLinePanel.Location = new Point(0, 35);
            this.separatorLinePanel.Name = "separatorLinePanel";
            this.separatorLinePanel.Size = new Size(701, 1);
            this.separatorLinePanel.TabIndex = 2;
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.tableLayoutPanel1);
            this.topPanel.Dock = DockStyle.Top;
            this.topPanel.Location = new Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new Size(701, 35);
            this.topPanel.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 175F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 73F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 95F));
            this.tableLayoutPanel1.Controls.Add(this.updateButton, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.instrumentNameLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.connectButton, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.overallStatusLabel, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.overallProgressBar, 2, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 31F));
            this.tableLayoutPanel1.Size = new Size(701, 31);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // updateButton
            // 
            this.updateButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.updateButton.Enabled = false;
            this.updateButton.Location = new Point(178, 3);
            this.updateButton.Name = "updateButton";
            this.updateButton.Size = new Size(89, 25);
            this.updateButton.TabIndex = 8;
            this.updateButton.Text = "Update";
            this.updateButton.UseVisualStyleBackColor = true;
            this.updateButton.Click += new EventHandler(this.updateButton_Click);
            // 
            // instrumentNameLabel
            // 
            this.instrumentNameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.instrumentNameLabel.AutoSize = true;
            this.instrumentNameLabel.Location = new Point(3, 0);
            this.instrumentNameLabel.Name = "instrumentNameLabel";
            this.instrumentNameLabel.Size = new Size(87, 31);
            this.instrumentNameLabel.TabIndex = 4;
            this.instrumentNameLabel.Text = "Instrument Name";
            this.instrumentNameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // connectButton
            // 
            this.connectButton.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.connectButton.Location = new Point(609, 3);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new Size(89, 25);
            this.connectButton.TabIndex = 1;
            this.connectButton.Text = "Lock";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new EventHandler(this.connectButton_Click);
            // 
            // overallStatusLabel
            // 
            this.overallStatusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.overallStatusLabel.AutoSize = true;
            this.overallStatusLabel.Location = new Point(515, 0);
            this.overallStatusLabel.Name = "overallStatusLabel";
            this.overallStatusLabel.Size = new Size(88, 31);
            this.overallStatusLabel.TabIndex = 7;
            this.overallStatusLabel.Text = "Status Messages";
            this.overallStatusLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // overallProgressBar
            // 
            this.overallProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.overallProgressBar.Location = new Point(273, 10);
            this.overallProgressBar.Margin = new Padding(3, 10, 3, 10);
            this.overallProgressBar.Name = "overallProgressBar";
            this.overallProgressBar.Size = new Size(67, 11);
            this.overallProgressBar.TabIndex = 9;
            // 
            // LicopFirmwareUpdate
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.firmwareUpdateModuleGrid);
            this.Controls.Add(this.errorMessagePanel);
            this.Controls.Add(this.infoPanel);
            this.Controls.Add(this.separatorLinePanel);
            this.Controls.Add(this.topPanel);
            this.Name = "LicopFirmwareUpdate";
            this.Size = new Size(701, 368);
            this.topPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Mutable display texts with resource defaults. Each setter raises PropertyChanged only
        /// when the value actually changes; for example, assigning the current Connect text again
        /// raises nothing.
        /// </summary>
        public class LicopFWUpdateStringLookups: ThreadSafeNotifyPropertyChanged
        {
            #region Private Members
            private string connected = Strings.FWUpdateConnected;
            private string disconnected = Strings.FWUpdateDisconnected;
            private string connecting = Strings.FWUpdateConnectInProgress;
            private string connectionFailed = Strings.FWUpdateErrorConnectionFailure;
            private string connectionFailedWithHint = Strings.XmlHelpConnectionFailedInstNotFound;
            private string connect = Strings.FWUpdateConnect;
            private string disconnect = Strings.FWUpdateDisconnect;
            #endregion

            #region Public Properties
            public string Connected
            {
                get { return connected; }
                set
                {
                    if (value != connected)
                    {
                        connected = value;
                        RaisePropertyChanged("Connected");
                    }
                }
            }
            public string Disconnected
            {
                get { return disconnected; }
                set
                {
                    if (value != disconnected)
                    {
                        disconnected = value;
                        RaisePropertyChanged("Disconnected");
                    }
                }
            }
            public string Connecting
            {
                get { return connecting; }
                set
                {
                    if (value != connecting)
                    {
                        connecting = value;
                        RaisePropertyChanged("Connecting");
                    }
                }
            }
            public string ConnectionFailed
            {
                get { return connectionFailed; }
                set
                {
                    if (value != connectionFailed)
                    {
                        connectionFailed = value;
                        RaisePropertyChanged("ConnectionFailed");
                    }
                }
            }
            public string ConnectionFailedWithHint
            {
                get { return connectionFailedWithHint; }
                set
                {
                    if (value != connectionFailedWithHint)
                    {
                        connectionFailedWithHint = value;
                        RaisePropertyChanged("ConnectionFailedWithHint");
                    }
                }
            }
            public string Connect
            {
                get { return connect; }
                set
                {
                    if (value != connect)
                    {
                        connect = value;
                        RaisePropertyChanged("Connect");
                    }
                }
            }
            public string Disconnect
            {
                get { return disconnect; }
                set
                {
                    if (value != disconnect)
                    {
                        disconnect = value;
                        RaisePropertyChanged("Disconnect");
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Contains the data of a single offline instrument.
        /// </summary>
        public class OfflineModuleData
        {
            /// <summary>
            /// Plain data holder. AddOfflineModules copies each property into AddOfflineModule and
            /// keeps no reference to this object.
            /// </summary>
            private string moduleType;
            private string moduleSerial;
            private string moduleFWRevisionMain;
            private string moduleFWRevisionResident;
            private string labelName;
            private Image image;

            #region Public Members
            /// <summary>
            /// The four-argument form leaves the image null and the label empty, matching the short
            /// AddOfflineModule overload.
            /// </summary>
            public OfflineModuleData(string moduleType, string moduleSerial, string moduleFWRevisionMain, string moduleFWRevisionResident)
            {
                this.moduleType = moduleType;
                this.moduleSerial = moduleSerial;
                this.moduleFWRevisionMain = moduleFWRevisionMain;
                this.moduleFWRevisionResident = moduleFWRevisionResident;
                this.image = null;
                this.labelName = string.Empty;
            }
            public OfflineModuleData(string moduleType, string moduleSerial, string moduleFWRevisionMain, string moduleFWRevisionResident, Image image, string labelName)
            {
                this.moduleType = moduleType;
                this.moduleSerial = moduleSerial;
                this.moduleFWRevisionMain = moduleFWRevisionMain;
                this.moduleFWRevisionResident = moduleFWRevisionResident;
                this.image = image;
                this.labelName = labelName;
            }
            /// <summary>
            /// Setters allow the data to be changed after construction. Only the values present
            /// when AddOfflineModules runs are used.
            /// </summary>
            public string ModuleType { get { return moduleType; } set { moduleType = value; } }
            public string ModuleSerial { get { return moduleSerial; } set { moduleSerial = value; } }
            public string ModuleFWRevisionMain { get { return moduleFWRevisionMain; } set { moduleFWRevisionMain = value; } }
            public string ModuleFWRevisionResident { get { return moduleFWRevisionResident; } set { moduleFWRevisionResident = value; } }
            public Image Image { get { return image; } set { image = value; } }
            public string LabelName { get { return labelName; } set { labelName = value; } }
            #endregion
        }
    }
}
