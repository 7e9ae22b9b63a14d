/*
 * Connects to an LC instrument, builds a list of its top-level modules and runs per-module
 * firmware update tasks in a fixed order, rebooting modules between main and resident firmware as
 * needed. Connect starts the worker thread, whose DoWork opens the link. Connect then checks the
 * lock state, takes the controller lock, boots every module to main and collects identifiers,
 * skipping CAN slaves, hosted, ignored and CAP-main-only types. Callers add work with AddTask and
 * run it with ExecuteTasks, which waits on the calling thread while pumping UI messages and relays
 * task events upward. Identifiers are compared with "-R:" folded to ":", and mITypeLookupList maps
 * real identifiers to I-type names for reporting. mIsDisconnectUnexpected and IsAnyTaskRunning
 * together decide whether a dropped link raises ConnectionLost, so the boot and reconnect methods
 * mark their own disconnects as expected.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// This class provides the instrument specific methods to update LC Devices.
    /// </summary>
    internal class LCFWUpdateInstrument : global::LabDeviceToolkit.LC.WorkerThreadBase
    {
        #region Variables
        /// <summary>
        /// Signatures for the events below; the string arguments are module identifiers as tasks
        /// report them, and only ModuleCurrentStepChanged always passes through the I-type name
        /// mapping in InvokeModuleCurrentStepChanged.
        /// </summary>
        public delegate void CurrentStepEventDelegate(LCFWUpdateStep currentStep, string message);
        public delegate void ModuleCurrentStepEventDelegate(string moduleUniqueIdentifier, LCFWUpdateStep currentStep, string message);
        public delegate void ModuleErrorDuringUpdateDelegate(string moduleUniqueIdentifier, LCFWUpdateStep step, LCFWUpdateStepResult result, string message);
        public delegate void ProgressEventDelegate(int progress);
        public delegate void ModuleProgressEventDelegate(string moduleUniqueIdentifier, int progress, string message);
        /// <summary>
        /// All five values are forwarded unchanged from the task by task_TaskFinished, without
        /// identifier folding or I-type mapping.
        /// </summary>
        public delegate void TaskFinishedDelegate(string moduleUniqueIdentifier, bool succeeded, String newFWVersionMain, String newFWVersionResident, String newModuleUniqueIdentifier);

        /// <summary>
        /// Raised only by task_DataReceived, with the originating task as sender; data that the
        /// device driver reports directly goes to mDeviceDriver_DataReceived and is not forwarded
        /// here.
        /// </summary>
        public event EventHandler<ComponentDataEventArgs> DataReceived;
        /// <summary>
        /// Carries one task's own percentage, unlike Progressed, which gets the mean over all
        /// tasks.
        /// </summary>
        public event ModuleProgressEventDelegate ModuleProgressed;
        /// <summary>
        /// Besides the mean computed in task_Progressed, ExecuteTasks raises this with 0 at the
        /// start and on failure, and with 100 on success.
        /// </summary>
        public event ProgressEventDelegate Progressed;
        public event ModuleCurrentStepEventDelegate ModuleCurrentStepChanged;
        /// <summary>
        /// Reports the phases of ExecuteTasks and of the access point boots; the Finished step
        /// marks the end of a run whatever its outcome.
        /// </summary>
        public event CurrentStepEventDelegate CurrentStepChanged;
        /// <summary>
        /// Raised by Connect and BootMainSystemOnAllModulesIfRequired. Most Connect messages are
        /// sent only when updateModuleList is true, so reconnects after a reboot stay silent except
        /// when no connection object can be created.
        /// </summary>
        public event CurrentStepEventDelegate ConnectionProgress;
        /// <summary>
        /// Raised from task errors and from InvokeModuleErrorDuringUpdate; both also set
        /// mModuleErrorDuringUpdateOccured, which turns the final run status into an error.
        /// </summary>
        public event ModuleErrorDuringUpdateDelegate ModuleErrorDuringUpdate;
        public event TaskFinishedDelegate TaskFinished;
        /// <summary>
        /// A subscriber matters for recovery as well: InvokeConnectionLostIfApplicable only
        /// recreates the connection object when this event has one.
        /// </summary>
        public event EventHandler ConnectionLost;
        /// <summary>
        /// Raised for module added or module removed protocol events, and never while a task is
        /// running.
        /// </summary>
        public event EventHandler ProtocolChanged;

        /// <summary>
        /// Default true. Connect, InternalDisconnect and the Address setter clear it around their
        /// own steps and set it back afterwards. It only matters while a task runs, because
        /// ConnectionLost is raised regardless of it when none does.
        /// </summary>
        private bool mIsDisconnectUnexpected = true;

        /// <summary>
        /// Created in the constructor with the caller's culture; the DeviceDriver getter rebuilds
        /// it if it was set to null, and the setter moves the event handler and drops the
        /// controller lock.
        /// </summary>
        private IxteVexDevDrv mDeviceDriver = null;
        /// <summary>
        /// Replaced by every CreateConnection call: in the constructor, in each Connect, on first
        /// use of the Connection property while null, and after ConnectionLost is raised.
        /// </summary>
        private AgilentNETLICOPConnector mConnection = null;
        /// <summary>
        /// Host part of Address; the Address getter appends PortNumber.
        /// </summary>
        private string mAddress = "";
        /// <summary>
        /// Holds the text from a failed connection object creation, or the status text set by
        /// DoWork.
        /// </summary>
        private string mLastErrorMessage = "";
        /// <summary>
        /// Reset at the start of every DeviceDriverSend and set only when that call gets a rejected
        /// reply or catches an exception, so it describes the last send only.
        /// </summary>
        private string mDeviceReplyError = "";
        private string mPortNumber = "";
        /// <summary>
        /// Regular expression tested against each module's type; an empty value disables the
        /// filter. A matching module is left out of module lists and out of the boot-to-main
        /// passes.
        /// </summary>
        private string mModulesToBeIgnored = "";

        /// <summary>
        /// REGEX expressions for modules that are only available in main mode and shall be updated by CAP. (sample/standalone)
        /// </summary>
        private string mModulesOnlyAvailableInCAPMainMode = "";


        /// <summary>
        /// Written by DoWork on the worker thread and by Connect after the wait. Connect returns
        /// it, and the DeviceDriver setter disposes the locker only when it says Connected.
        /// </summary>
        private InstrumentConnectResult mLastConnectionResult = InstrumentConnectResult.Unknown;
        /// <summary>
        /// Cleared at each GetInstrumentLockState call and filled from the link info Controllers or
        /// Controller entry when another controller holds the link.
        /// </summary>
        private String mAlreadyConnectedController = "";

        /// <summary>
        /// Mean percentage over all tasks, recomputed from scratch on each task progress event.
        /// </summary>
        private int mProgressPercentValue;
        /// <summary>
        /// Sum of ActionCount over all tasks, recomputed after each AddTask.
        /// </summary>
        private int mActionCount;
        /// <summary>
        /// Created by LockController on first use and bound to the driver current at that time;
        /// released by UnlockController and disposed by the DeviceDriver setter when the last
        /// connect result was Connected.
        /// </summary>
        private LCFWUpdateInstrumentLocker mInstrumentLocker;
        /// <summary>
        /// Cleared at the start of ExecuteTasks; any module error during the run makes the final
        /// CurrentStepChanged report FWUpdateError instead of FWUpdateFinished.
        /// </summary>
        private bool mModuleErrorDuringUpdateOccured;

        /// <summary>
        /// Status texts used while connecting and in DoWork; replacing the object through
        /// StatusMessages changes the texts of later calls.
        /// </summary>
        private LCFWUpdateUserControl.LCFWUpdateStatusMessages mStatusMessages = new LCFWUpdateUserControl.LCFWUpdateStatusMessages();
        private System.ComponentModel.Component mOwner = null;

        /// <summary>
        /// Top-level module identifiers. Connect fills the list, FillModuleList refreshes it before
        /// each boot so that ConnectAfterReboot can wait for them, and a successful reconnect
        /// replaces it with the list it polled.
        /// </summary>
        private List<String> mModuleUniqueIdentifiers = new List<String>();
        /// <summary>
        /// Identifiers still expected after a reboot; entries are removed both by the polling in
        /// ConnectAfterReboot and by new-module protocol events.
        /// </summary>
        private List<String> mModulesToWaitFor = new List<String>();
        private object mModulesToWaitForLock = new object();
        /// <summary>
        /// Held by FindModule while it takes the module snapshot and searches it.
        /// </summary>
        private object mDeviceDriverModulesLock = new object();
        /// <summary>
        /// Serialises the handling of module added or module removed events, including the removal
        /// from mModulesToWaitFor.
        /// </summary>
        private object mProtocolChangeLock = new object();

        /// <summary>
        /// Trace output for the worker thread, driver recreation and hosted-module checks; each
        /// event id is this instance's hash code.
        /// </summary>
        private TraceSource ts = new TraceSource("Agilent.Analytical.InstrumentMonitor.UI.LC.LCFWUpdateUIControl");

        #endregion
        #region Constructor and dispose
        /// <summary>
        /// The driver is built before CreateConnection so that the new connection is handed to it
        /// there. This first connection gets the Address present at this time, which is empty; the
        /// real address is applied when Connect creates a new connection.
        /// </summary>
        public LCFWUpdateInstrument(System.ComponentModel.Component owner, System.Globalization.CultureInfo currentUICulture):base(owner, currentUICulture)
        {
            mOwner = owner;
            IsBackground = true;
            mDeviceDriver = new IxteVexDevDrv(currentUICulture);
            CreateConnection();
            // Protocol events from the driver go to mDeviceDriver_DataReceived from now on; the
            // DeviceDriver setter moves this subscription when the driver is replaced.
            mDeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(mDeviceDriver_DataReceived);
        }

        #endregion Constructor and dispose.

        #region Public properties

        /// <summary>
        /// The address given to each new connection: the host alone, or host and port joined by a
        /// colon, for example "abc" with port "42" gives "abc:42". IsUpdateableMIOCardAvailable
        /// matches against this full string.
        /// </summary>
        public string Address
        {
            get
            {
                if (!string.IsNullOrEmpty(mPortNumber))
                {
                    return mAddress + ":" + mPortNumber;
                }
                return mAddress;
            }
            // A new value takes effect only when CreateConnection next runs, for example at the
            // next Connect; an open connection keeps its address.
            set
            {
                // The expected-disconnect flag is saved and restored around the change so it keeps
                // its previous value.
                bool disconnectStatus = mIsDisconnectUnexpected;
                mIsDisconnectUnexpected = false;
                mAddress = value;
                mIsDisconnectUnexpected = disconnectStatus;
            }
        }

        /// <summary>
        /// Like Address, a change reaches the link only through the next CreateConnection.
        /// </summary>
        public string PortNumber
        {
            get {return mPortNumber;}
            set {mPortNumber = value;}
        }

        /// <summary>
        /// DoWork sets this to the connection-failed text on every run and does not change it on
        /// success, so it only describes a failed Connect.
        /// </summary>
        public string LastErrorMessage
        {
            get {return mLastErrorMessage;}
        }

        /// <summary>
        /// Read on every IsModuleToBeIgnored call, so a change applies to the next module list or
        /// boot pass.
        /// </summary>
        public string ModulesToBeIgnored
        {
            set { mModulesToBeIgnored = value; }
            get { return mModulesToBeIgnored; }
        }

        /// <summary>
        /// Modules whose type matches are kept out of the top-level list and updated in the
        /// CAN-side pass of ExecuteTasks.
        /// </summary>
        public string ModulesOnlyAvailableInCAPMainMode
        {
            set { mModulesOnlyAvailableInCAPMainMode = value; }
            get { return mModulesOnlyAvailableInCAPMainMode; }
        }


        private List<LCFWUpdateModule> mLCFWUpdateModules = null;

        /// <summary>
        /// Searched by FindLCFWUpdateModule; it may stay null, in which case that search returns
        /// null.
        /// </summary>
        public List<LCFWUpdateModule> LCFWUpdateModules
        {
            get { return mLCFWUpdateModules; }
            set { mLCFWUpdateModules = value; }
        }
        /// <summary>
        /// Creates the connection on first use when none exists; it can still return null if
        /// creating it failed.
        /// </summary>
        public AgilentNETLICOPConnector Connection
        {
            get
            {
                // CreateConnection can leave the field null, so callers of this getter must handle
                // null.
                if (null == mConnection)
                {
                    CreateConnection();
                }
                return mConnection;
            }
        }

        /// <summary>
        /// Use this property do set/get the device for the instrument specific methods.
        /// </summary>
        public IxteVexDevDrv DeviceDriver
        {
            // A driver rebuilt here uses the current UI culture and the present connection, but
            // this path attaches no DataReceived handler.
            get
            {
                if(mDeviceDriver==null)
                {
                    ts.TraceEvent(TraceEventType.Information, GetHashCode(), "get_Instrument; mInstrument is null");

                    mDeviceDriver = new IxteVexDevDrv(CultureInfo.CurrentUICulture);
                    mDeviceDriver.Connection = Connection;
                }

                return mDeviceDriver;
            }
            // Setting null, as ReleaseEventHandlers does, unhooks the old driver and drops the
            // lock; setting a new driver does not give it a connection.
            set
            {
                if (mDeviceDriver != null)
                {
                    // Removing with a new delegate over the same target and method detaches the
                    // handler added earlier.
                    mDeviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(mDeviceDriver_DataReceived);
                    // The locker was created on the old driver, so it is disposed only if a
                    // connection was established with it.
                    if (InstrumentConnectResult.Connected == mLastConnectionResult)
                    {
                        if (mInstrumentLocker != null)
                        {
                            mInstrumentLocker.Dispose();
                            mInstrumentLocker = null;
                        }
                    }
                    
                }

                // The identifiers came from the old driver's modules and are dropped; the next
                // Connect refills them.
                mModuleUniqueIdentifiers.Clear();
                

                
                // Null is accepted here; later lookups then return null or report a missing
                // driver.
                mDeviceDriver = value;
                if (mDeviceDriver != null)
                {
                    mDeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(mDeviceDriver_DataReceived);
                    
                }
            }

        }

        /// <summary>
        /// Reflects only the current connection object; after a lost link, the recreated object
        /// reports its own state.
        /// </summary>
        public bool Connected
		{
            get { 
                if(null==mConnection)
                    return false;
                else
                    return mConnection.Connected;}
		}

        /// <summary>
        /// Each read runs the full detection in IsUpdateableMIOCardAvailable, which may query the
        /// instrument; the card type found is discarded.
        /// </summary>
        public bool UpdateableMIOCardAvailable
        {
            get
            {
                string type;
                return IsUpdateableMIOCardAvailable(out type);
            }
        }

        /// <summary>
        /// Error text of the last DeviceDriverSend, or empty if that send was accepted.
        /// </summary>
        public String DeviceDriverLastReplyError
        {
            get { return mDeviceReplyError; }
        }

        /// <summary>
        /// Holds a controller name only after GetInstrumentLockState, for example through Connect,
        /// returned Connected; empty otherwise.
        /// </summary>
        public String AlreadyConnectedController
        {
            get { return mAlreadyConnectedController; }
        }

        public LCFWUpdateUserControl.LCFWUpdateStatusMessages StatusMessages
        {
            get { return mStatusMessages; }
            set { mStatusMessages = value; }
        }

    	#endregion
        #region Private methods
        private void mDeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Protocol events are dropped while any task runs, because update reboots would
            // otherwise look like lost connections or module changes.
            if (e.Data is Agilent.LabDeviceToolkit.IO.LCProtocolData && !IsAnyTaskRunning())
            {
                Agilent.LabDeviceToolkit.IO.LCProtocolData protocolData = (Agilent.LabDeviceToolkit.IO.LCProtocolData)e.Data;

                // An error disconnect is handled in the same way as a Disconnected state change of
                // the connection.
                if (protocolData.EventType == LCProtocolData.ProtocolEventType.ErrorDisconnect )
                {
                    InvokeConnectionLostIfApplicable();

                    
                }
                else if (protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeNewModule || protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeRemovedModule)
                {
                    // The lock keeps the wait-list changes of two events from interleaving.
                    lock (mProtocolChangeLock)
                    {
                        // The event parameter is folded the same way as the stored identifiers, so
                        // an event for "A-R:1" removes the entry "A:1".
                        if (protocolData.EventType == LCProtocolData.ProtocolEventType.ConfigChangeNewModule
                            && mModulesToWaitFor.Contains(protocolData.Param.Replace("-R:", ":")))
                        {
                            mModulesToWaitFor.Remove(protocolData.Param.Replace("-R:", ":"));
                        }
                        
                        
                        // ProtocolChanged is raised for both added and removed modules, after the
                        // wait list has been updated.
                        InvokeProtocolChanged();
                    }
                }
            }
        }
        #endregion

        #region Device connection
        /// <summary>
        /// Called from the constructor, Connect, the Connection getter and after ConnectionLost;
        /// each call leaves either a new connection object or null in mConnection.
        /// </summary>
        protected void CreateConnection()
        {
            // The old connection is unhooked and closed first so its StateChanged cannot report a
            // stale disconnect; errors during this are ignored.
            if (null != mConnection)
            {
                try
                {
                    // The same handler method is removed, so the old object stops reporting into
                    // this instance.
                    mConnection.StateChanged -= mConnection_StateChanged;

                    if (mConnection.Connected)
                    {
                        mConnection.Disconnect();
                    }
                }
                catch
                {
                }
            }

            // If construction throws, mConnection stays null and the message is kept in
            // mLastErrorMessage; Connect checks for null right after this call and returns
            // ErrorDuringConnect.
            try
            {
                mConnection = new AgilentNETLICOPConnector();
            }
            catch (Exception e)
            {
                mConnection = null;
                mLastErrorMessage = e.Message;
            }


            if (null != mConnection)
            {
                // The address includes the port when one is set.
                mConnection.Address = this.Address;
                mConnection.StateChanged += mConnection_StateChanged;
            }

            // The driver is pointed at the new object, or at null when creation failed, so it
            // never keeps the closed one.
            if (null != mDeviceDriver)
            {
                mDeviceDriver.Connection = mConnection;
            }
            
        }

        /// <summary>
        /// Only the Disconnected state is acted on; other state changes are ignored.
        /// </summary>
        void mConnection_StateChanged(object sender, ConnectStateEventArgs e)
        {
            if (ConnectionState.Disconnected == e.CurrentState)
            {
                InvokeConnectionLostIfApplicable();
            }
        }

        void mDeviceDriver_ComponentsChanged(object sender, ComponentStateEventArgs e)
        {
            
            
        }

        private void InvokeConnectionLostIfApplicable()
        {
            // While tasks run, ConnectionLost is raised only if the disconnect was not expected. A
            // fresh connection object is created only when a handler is attached.
            if ((mIsDisconnectUnexpected||!IsAnyTaskRunning()) && null != ConnectionLost )
            {
                // The handler runs before the connection is replaced, so it still sees the old
                // object.
                ConnectionLost(this, new EventArgs());
                CreateConnection();
            }
            
        }
        /// <summary>
        /// Both conditions are checked here, so callers need not test for a running task or a
        /// subscriber themselves.
        /// </summary>
        private void InvokeProtocolChanged()
        {
            if (!IsAnyTaskRunning() && null != ProtocolChanged)
            {
                ProtocolChanged(this, new EventArgs());
            }
        }


        /// <summary>
        /// Public entry point; it always rebuilds the module list and reports progress through
        /// ConnectionProgress.
        /// </summary>
        public InstrumentConnectResult Connect(double timeOutSeconds)
        {
            return Connect(timeOutSeconds, true);
        }

        /// <summary>
        /// ConnectAfterReboot calls this with updateModuleList false to reopen the link without
        /// rebuilding lists, without the busy check and without progress messages; the lock check
        /// and the controller lock still run.
        /// </summary>
        protected InstrumentConnectResult Connect(double timeOutSeconds, bool updateModuleList)
		{
            using (new LCTrace("LCFWUpdate", "LCFWUpdateInstrument", "Connect(" + timeOutSeconds.ToString() + ", " + updateModuleList.ToString() + ")"))
            {
                // Disconnects that happen while connecting are treated as expected, so
                // ConnectionLost is not raised; the flag is set back to true on every path that
                // leaves the using block.
                mIsDisconnectUnexpected = false;

                // An open link returns AlreadyConnected without any checks and without changing
                // mLastConnectionResult.
                if (Connected)
                {
                    mIsDisconnectUnexpected = true;
                    return InstrumentConnectResult.AlreadyConnected;
                }

                if (updateModuleList && ConnectionProgress != null)
                {
                    ConnectionProgress(LCFWUpdateStep.Connecting, mStatusMessages.Connecting);
                }

                try
                {
                    // A fresh connection object is made on every attempt so that it carries the
                    // current Address.
                    CreateConnection();

                    if (mConnection == null)
                    {
                        if (ConnectionProgress != null)
                        {
                            // This message is sent whatever updateModuleList is.
                            ConnectionProgress(LCFWUpdateStep.Connecting, Strings.FWUpdateErrorConnectionFailure);
                        }
                        mIsDisconnectUnexpected = true;
                        return InstrumentConnectResult.ErrorDuringConnect;
                    }

                    // The worker thread runs DoWork, which performs the blocking connect and
                    // stores its outcome in mLastConnectionResult.
                    Start();

                    // A thread still running after the timeout is aborted by the base class, and
                    // the Aborted state is taken as a timeout.
                    DoWaitUntilFinishedOrTimeout(timeOutSeconds);

                    if (System.Threading.ThreadState.Aborted == State)
                    {
                        // Timeout replaces DoWork's result; the Connected check below then fails,
                        // so the caller sees this timeout note and afterwards the timeout failure
                        // text.
                        mLastConnectionResult = InstrumentConnectResult.Timeout;
                        if (updateModuleList && ConnectionProgress != null)
                        {
                            ConnectionProgress(LCFWUpdateStep.Connecting, Strings.FWUpdateTimeOut);
                        }
                    }

                    // Every following step needs an open link, so all other outcomes fall through
                    // to the failure messages below.
                    if (InstrumentConnectResult.Connected == mLastConnectionResult)
                    {
                        // After a reconnect following a reboot the busy state is ignored, since
                        // the update itself may make modules report busy.
                        if (IsLockedByAnotherController(!updateModuleList))
                        {
                            mLastConnectionResult = InstrumentConnectResult.LockedByAnotherController;
                            // The link is closed again at once, and InternalDisconnect releases
                            // the controller lock before doing so.
                            InternalDisconnect();

                            if (updateModuleList && null != ConnectionProgress)
                            {
                                // The controller name comes from the link info read by
                                // GetInstrumentLockState; other lock reasons leave it empty and
                                // get the generic text.
                                if (!string.IsNullOrEmpty(mAlreadyConnectedController))
                                {
                                    ConnectionProgress(LCFWUpdateStep.Connecting, 
                                        String.Format(CultureInfo.CurrentUICulture, 
                                        Strings.FWUpdateErrorConnectionFailureInstrumentLockedBy, 
                                        mAlreadyConnectedController));
                                }
                                else
                                {
                                    ConnectionProgress(LCFWUpdateStep.Connecting, Strings.FWUpdateErrorConnectionFailureInstrumentLocked);
                                }

                            }
                            mIsDisconnectUnexpected = true;
                            return InstrumentConnectResult.LockedByAnotherController;
                        }else{
                            // The returned lock result is not checked; connecting goes on either
                            // way.
                            LockController();
                        }

                        if (updateModuleList)
                        {
                            // Taking the controller lock talks to the instrument, so the link is
                            // checked again before the module work starts.
                            if (null == mConnection || !mConnection.Connected)
                            {
                                
                                if (updateModuleList && ConnectionProgress != null)
                                {
                                    ConnectionProgress(LCFWUpdateStep.Connecting, Strings.FWUpdateErrorConnectionFailure);
                                }

                                mIsDisconnectUnexpected = true;
                                return InstrumentConnectResult.ErrorDuringConnect;
                            }

                            // Registers the access point in the shared list, so another instance
                            // of this class reaching the same access point finds it occupied in
                            // GetInstrumentLockState.
                            AddCAPToConnectedInstrumentList();

                            // Lists from an earlier connection are cleared; ClearTaskList also
                            // detaches and disposes the old tasks.
                            mModuleUniqueIdentifiers.Clear();
                            ClearTaskList();
                            mITypeLookupList.Clear();

                            // Every module is returned to main firmware before the list is built,
                            // so identifiers and mode queries reflect the main system.
                            BootMainSystemOnAllModulesIfRequired(LCFWUpdateStep.Connecting, Strings.FWUpdateConnectRebootAllModulesToMain);


                            // Looked up only after all modules were booted, because booting can
                            // replace the module objects.
                            LC1100Module CAP = FindClusterAccessPoint();
                            if (null != CAP)
                            {
                                if (CAP.IsResidentSystemActive)
                                {
                                    if (updateModuleList && null != ConnectionProgress)
                                    {
                                        ConnectionProgress(LCFWUpdateStep.Connecting, Strings.FWUpdateStatusCAPRebootMain);
                                    }

                                    string identifier = CAP.ModuleUniqueIdentifier;
                                    // The CAP reference is cleared and looked up again after the
                                    // boot, because the module object changes when the access
                                    // point restarts.
                                    CAP = null;

                                    if (!(LCFWUpdateStepResult.Succeeded == BootMainSystem(identifier)))
                                    {
                                    }

                                    CAP = FindClusterAccessPoint();
                                }


                                if (updateModuleList && null != ConnectionProgress)
                                {
                                    ConnectionProgress(LCFWUpdateStep.Connecting, Strings.FWUpdateSearchingForCANSlaveDevices);
                                }

                                try
                                {
                                    // LOAD:BXFR is sent only when the access point accepts
                                    // LOAD:BBID?; the 10 s wait gives its CAN slaves time to
                                    // appear, and any failure is ignored.
                                    LCReplyData data = mDeviceDriver.Send(CAP, "LOAD:BBID?");

                                    // A rejected command skips the rest; the reply contents are
                                    // not read.
                                    if (data.IsAcceptedCommand)
                                    {
                                        data = mDeviceDriver.Send(CAP, "LOAD:BXFR");

                                        
                                        if (data.IsAcceptedCommand)
                                        {
                                            DoWait(10.0);
                                        }

                                    }
                                }
                                catch
                                {
                                }

                            }


                            string iType = null;
                            // A cluster access point that is I-type is entered in the lookup so
                            // events for its real identifier are shown under the I-type name.
                            if(null!=CAP &&IsITypeModule(CAP, out iType))
                            {
                                // The key is folded and the value is built from type and serial,
                                // matching the forms that AddTask and
                                // InvokeModuleCurrentStepChanged use.
                                mITypeLookupList.Add(CAP.ModuleUniqueIdentifier.Replace("-R:", ":"), BuildModuleUniqueIdentifier(iType, CAP.ModuleSerial));
                            }





                            // A snapshot array is iterated, so changes to the driver's module list
                            // during the loop do not affect it.
                            if (null != mDeviceDriver && null != mDeviceDriver.Modules)
                            {

                                foreach (LC1100Module module in mDeviceDriver.Modules.ToArray())
                                {
                                    // CAN slaves, hosted devices, ignored types and CAP-main-only
                                    // types are left out of the top-level list; they are reached
                                    // through other paths.
                                    if (!IsModuleToBeIgnored(module)
                                        && !module.IsCANSlave
                                        && !IsHostedModuleDevice(module)
                                        && !IsModuleOnlyAvailableInCAPMainMode(module)) // Hosted modules such as ChemStation are handled as sub devices.
                                    {

                                        // Resident identifiers are stored folded so that one
                                        // module has the same entry in either firmware mode.
                                        if (module.IsResidentSystemActive)
                                        {
                                            mModuleUniqueIdentifiers.Add(module.ModuleUniqueIdentifier.Replace("-R:", ":"));
                                        }
                                        else
                                        {
                                            mModuleUniqueIdentifiers.Add(module.ModuleUniqueIdentifier);
                                        }
                                    }
                                }
                            }
                            
                        }

                        if (updateModuleList && null != ConnectionProgress)
                        {
                            ConnectionProgress(LCFWUpdateStep.Connecting, mStatusMessages.Connected);
                        }
                    }
                    else
                    {
                        // Timeout was set above when the worker thread was aborted;
                        // ErrorDuringConnect and ConnectFailed come from DoWork.
                        if (InstrumentConnectResult.Timeout == mLastConnectionResult)
                        {
                            if (updateModuleList && ConnectionProgress != null)
                            {
                                ConnectionProgress(LCFWUpdateStep.Connecting, Strings.FWUpdateErrorConnectionFailureTimeout);
                            }
                        }
                        else
                        {
                            if (updateModuleList && ConnectionProgress != null)
                            {
                                ConnectionProgress(LCFWUpdateStep.Connecting, mStatusMessages.ConnectionFailed);
                            }
                        }
                    }
                }
                catch (InstrumentNotFoundException)
                {
                    // This exception, from any step after the worker started, becomes
                    // ErrorDuringConnect; other exceptions leave the method.
                    mLastConnectionResult = InstrumentConnectResult.ErrorDuringConnect;
                    if (updateModuleList && ConnectionProgress != null)
                    {
                        ConnectionProgress(LCFWUpdateStep.Connecting, Strings.FWUpdateErrorConnectionFailure);
                    }
                }
                
            }
            // Reached on every path that does not return early; the expected-disconnect window
            // ends here.
            mIsDisconnectUnexpected = true;
            return mLastConnectionResult;
        }

        /// <summary>
        /// Two sources are checked in turn: the link's own product ID, then the driver's list of
        /// updatable cards, whose entries must mention this instrument's Address. An error in
        /// either source is swallowed, and the next source or false is used.
        /// </summary>
        public bool IsUpdateableMIOCardAvailable(out String moduleType)
        {
            if (null != mDeviceDriver)
            {
                try
                {
                    System.Collections.Generic.Dictionary<String, String> info ;
                    // If the driver cannot supply link info, the exception is caught and the card
                    // list is queried instead.
                    info = mDeviceDriver.LinkInfo;
                    
                    if (info.ContainsKey("Product ID"))
                    {
                        String PID = info["Product ID"];
                            // A link whose product ID is one of these two is itself an updatable
                            // MIO card.
                            if (PID.Equals("G1369C")||PID.Equals("K1369C"))
                            {
                                moduleType = PID;
                                return true;
                            }
                                          
                    }
                }
                catch
                {
                }

                object moduleObject = null;



                try
                {
                    // The query returns a string array typed as object, or throws; a throw is
                    // treated as no cards.
                    moduleObject = mDeviceDriver.QueryForUpdatableMIOCards();
                }
                catch
                {
                    moduleObject = null;
                }


                if (null != moduleObject)
                {
                    string[] tasks = (string[])moduleObject;

                    foreach (string task in tasks)
                    {

                        // MOF|Business Object|Host Name|Host MAC Address|Host IP Address|Address

                        String[] strSplit = task.Split(new Char[] { '|' });

                        // Entries with fewer than six fields are skipped, since field 5 is read.
                        if (strSplit.Length > 5)
                        {
                            // Entries are pipe-separated; field 5 (quotes trimmed) or field 4 must
                            // contain this instrument's address, and field 0 is returned as the
                            // card type.
                            if (strSplit[5].Trim(new Char[] { '\'' }).Contains(Address) || strSplit[4].Contains(Address))
                            {
                                // For an entry "T|b|h|m|i|'abc:42'" and Address "abc:42", field 5
                                // without quotes contains the address, so "T" is returned; with
                                // Address "abc:43" neither field matches and the next entry is
                                // tried.
                                moduleType = task.Split(new Char[] { '|' })[0];
                                return true;
                            }
                        }
                    }
                }
            }


            // Also reached when there is no driver; the out value is then empty.
            moduleType = "";
            return false;
        }


        #endregion

        #region Device update methods
        
        /// <summary>
        /// False when disconnected or without a driver, so the boot-to-main passes do nothing
        /// without a link.
        /// </summary>
        private bool IsAnyModuleInResidentMode(LC1100Module[] moduleList)
        {
            if (null != mDeviceDriver && Connected)
            {
                if (null != moduleList)
                {

                    foreach (LC1100Module module in moduleList)
                    {
                        if (module.IsResidentSystemActive)
                        {

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Takes a fresh snapshot of the driver's modules on each call.
        /// </summary>
        private bool IsAnyModuleInResidentMode()
        {
            if (null != mDeviceDriver)
            {
                return IsAnyModuleInResidentMode(mDeviceDriver.Modules.ToArray());
            }

            return false;
        }



        /// <summary>
        /// statusMessage only decides whether the progress event is raised; the text sent is always
        /// FWUpdateConnectRebootAllModulesToMain. Only two passes are made, and modules still
        /// resident after the second are left as they are.
        /// </summary>
        private void BootMainSystemOnAllModulesIfRequired(LCFWUpdateStep currentStep, String statusMessage)
        {
            if (IsAnyModuleInResidentMode())
            {

                if (!string.IsNullOrEmpty(statusMessage) && ConnectionProgress != null)
                {
                    ConnectionProgress(currentStep, Strings.FWUpdateConnectRebootAllModulesToMain);
                }

                BootMainSystemOnAllModules();

                // A second pass catches modules that were still resident because a reboot in the
                // first pass, for example of the cluster access point, hid them.
                if (IsAnyModuleInResidentMode())
                {
                    BootMainSystemOnAllModules();
                }


            }
        }

        /// <summary>
        /// Collects every resident module except ignored types and CAN slaves, then boots them one
        /// by one with BootMainSystem without checking the individual results. Each boot waits at
        /// least 20 s, and longer for the access point or I-type modules.
        /// </summary>
        private void BootMainSystemOnAllModules()
        {
            if (null != mDeviceDriver && Connected)
            {
                List<String> hostedModules = new List<String>();
                List<String> normalModules = new List<String>();
                String CAPIdentifier = "";

                foreach (LC1100Module module in mDeviceDriver.Modules.ToArray())
                {
                    if (module.IsResidentSystemActive)
                    {
                        if (module.IsClusterAccessPoint)
                        {
                            // If several resident modules were flagged as access point, the last
                            // one found is kept.
                            CAPIdentifier = module.ModuleUniqueIdentifier;
                        }
                        else
                        {
                            if (!IsModuleToBeIgnored(module) &&
                                !module.IsCANSlave)
                            {
                                if (IsHostedModuleDevice(module))
                                {
                                    // Hosted devices keep their discovery order.
                                    hostedModules.Add(module.ModuleUniqueIdentifier);
                                }
                                else
                                {
                                    // Normal modules are inserted at the front, so they boot in
                                    // reverse order of discovery.
                                    normalModules.Insert(0, module.ModuleUniqueIdentifier);
                                }
                            }
                        }
                    }
                }

                // Order of boot: hosted devices, then the cluster access point, then normal
                // modules.
                if (!string.IsNullOrEmpty(CAPIdentifier))
                {
                    // The hosted list doubles as the boot order; for example resident modules
                    // discovered as A, H (hosted), C (access point) and B boot as H, C, B, A.
                    hostedModules.Add(CAPIdentifier);
                }

                hostedModules.AddRange(normalModules);

                // Each boot may reconnect and refresh module lists, but the identifiers collected
                // above are used as they are.
                foreach (string identifier in hostedModules)
                {
                    BootMainSystem(identifier);
                }
            }
        }

        /// <summary>
        /// Runs on the caller's thread. Every 10 ms it releases synchronized tasks if all of them
        /// are waiting, then checks the deadline, then whether any task still runs. With no tasks
        /// it returns Succeeded on the first pass, and ExecuteTasks always passes 0.0, so it waits
        /// without limit.
        /// </summary>
        protected LCFWUpdateStepResult DoWaitUntilExecutionFinishOrTimeout(double timeOutSeconds)
        {
            DateTime end = DateTime.Now;

            // A timeout of zero or less waits with no deadline until no task is running.
            if(0.0 < timeOutSeconds)
            {
                end = end.AddSeconds(timeOutSeconds);
            }

            while (true)
            {
                // The synchronization check comes before the timeout check, so tasks can still be
                // released on the last pass before Timeout is returned.
                if (AreAllTasksReadyForSynchronization())
                {
                    SynchronizeAllTasks();
                }

                if (0.0 < timeOutSeconds && end <= DateTime.Now)
                {
                    return LCFWUpdateStepResult.Timeout;
                }

                if (!IsAnyTaskRunning())
                {
                    return LCFWUpdateStepResult.Succeeded;
                }

                // The UI message loop is pumped while waiting, so events can re-enter this class
                // during any wait.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Static busy wait that keeps the UI message loop running; zero or negative seconds return
        /// at once. Messages handled here can re-enter this class.
        /// </summary>
        public static void DoWait(double seconds)
        {
            DateTime end = DateTime.Now;

            end = end.AddSeconds(seconds);

            while (end > DateTime.Now)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
        }



        /// <summary>
        /// Succeeds as soon as the identifier matches a physical module or resolves, as an I-type
        /// name, to a master module. For example with 60 s, a try that fails at 59 s still waits
        /// its extra 3 s before the loop ends.
        /// </summary>
        public bool DoWaitForModule(double seconds, String moduleUniqueIdentifier)
        {
            DateTime end = DateTime.Now;

            end = end.AddSeconds(seconds);

            LC1100Module module = null;

            // Each try that fails waits about 3 s more, so the real wait can go past the given
            // seconds by up to that much.
            while (null == module && end > DateTime.Now)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);

                module = FindModule(moduleUniqueIdentifier);
                if (null == module)
                {
                    module = FindITypeMaster(moduleUniqueIdentifier);
                    if (null == module)
                    {
                        LCFWUpdateInstrument.DoWait(3.0);
                    }
                }
            }


            return (null != module);
        }
        /// <summary>
        /// Runs on the worker thread started by Connect. The result is preset to
        /// ErrorDuringConnect, so a missing connection object or an exception leaves a failure for
        /// Connect to read.
        /// </summary>
        protected override void DoWork()
        {
            ts.TraceEvent(TraceEventType.Information, GetHashCode(), "DoWork;");


            mLastErrorMessage = mStatusMessages.ConnectionFailed;
            mLastConnectionResult = InstrumentConnectResult.ErrorDuringConnect;
            try
            {
            #region Connect
            try
            {
                // With no connection object nothing is tried and the preset failure stands.
                if (null != mConnection)
                {
                    // The connect blocks this thread; a false return becomes ConnectFailed, which
                    // Connect reports with the generic failure text.
                    if (mConnection.Connect())
                    {
                        mLastConnectionResult = InstrumentConnectResult.Connected;
                    }
                    else
                    {
                        mLastConnectionResult = InstrumentConnectResult.ConnectFailed;
                    }


                }


            }
            catch
            {
                mLastErrorMessage = mStatusMessages.ConnectionFailedWithHint;
                // An exception from the connect gives the hint text and ErrorDuringConnect.
                mLastConnectionResult = InstrumentConnectResult.ErrorDuringConnect;
                ts.TraceEvent(TraceEventType.Error, GetHashCode(), "DoWork; Error Catch");
            }
            #endregion
            }
            finally
            {
                ts.TraceEvent(TraceEventType.Information, GetHashCode(), "DoWork; End");
            }
        }

        

        #endregion

        #region Tasks

        /// <summary>
        /// Keyed by folded module identifier or by the task's Subject; being sorted, every pass in
        /// ExecuteTasks visits the tasks in key order.
        /// </summary>
        private SortedDictionary<String, LCFWUpdateTask> mTaskList = new SortedDictionary<string, LCFWUpdateTask>();

        /// <summary>
        /// Maps a folded real module identifier to its I-type name; Connect empties it and adds an
        /// I-type access point, AddTask adds entries, and RemoveTask removes by key.
        /// </summary>
        private SortedDictionary<String, String> mITypeLookupList = new SortedDictionary<string, string>();

        /// <summary>
        /// Adds an action to the task for this module, creating and wiring the task on first use.
        /// For example AddTask(a, "X-R:1", p) and AddTask(b, "X:1", q) both land in the task keyed
        /// "X:1". Returns the task that received the action.
        /// </summary>
        public LCFWUpdateTask AddTask(LCFWUpdateTaskAction action, String moduleUniqueIdentifier, String parameter)
        {
            // Identifiers are stored with "-R:" folded to ":", so one module in resident or main
            // mode maps to the same task.
            String unifiedIdentifier = moduleUniqueIdentifier.Replace("-R:", ":");
            LCFWUpdateTask task;

            // A later call for the same module only adds the action; the task keeps the handlers
            // and identifier from its creation.
            if (mTaskList.TryGetValue(unifiedIdentifier, out task))
            {
                // Tasks already exists - just add the action

                task.AddAction(action, parameter);
            }
            else
            {
                // The task is built before its Subject key is known; when that Subject already has
                // a task, this new object is not kept.
                LCFWUpdateTask newTask = new LCFWUpdateTask(this, unifiedIdentifier, CultureInfo.CurrentUICulture);

                // A task can replace the module identifier with its own Subject, for example an
                // I-type name; actions for any of its sibling modules then merge into that one
                // task.
                if (!String.IsNullOrEmpty(newTask.Subject))
                {
                    unifiedIdentifier = newTask.Subject;
                }

                if (mTaskList.TryGetValue(unifiedIdentifier, out task))
                {
                    task.AddAction(action, parameter);
                }
                else
                {
                    newTask.AddAction(action, parameter);
                    mTaskList.Add(unifiedIdentifier, newTask);

                    // Handlers are attached only to tasks stored in the list; RemoveTask detaches
                    // the same five.
                    newTask.DataReceived += new EventHandler<ComponentDataEventArgs>(task_DataReceived);
                    newTask.ModuleProgressed += new LCFWUpdateTask.ModuleProgressEventDelegate(task_Progressed);
                    newTask.ModuleCurrentStepChanged += new LCFWUpdateTask.ModuleCurrentStepEventDelegate(task_ModuleCurrentStepChanged);
                    newTask.ModuleErrorDuringUpdate += new LCFWUpdateTask.ModuleErrorDuringUpdateDelegate(task_ModuleErrorDuringUpdate);
                    newTask.TaskFinished += new LCFWUpdateTask.TaskFinishedDelegate(task_TaskFinished);

                    // The lookup maps the real module identifier to the I-type Subject so
                    // per-module events are reported under the name the caller used.
                    if (!newTask.OriginalModuleIdentifier.Equals(newTask.Subject)
                        && !mITypeLookupList.ContainsKey(newTask.OriginalModuleIdentifier))
                    {
                        mITypeLookupList.Add(newTask.OriginalModuleIdentifier, newTask.Subject);
                    }

                    task = newTask;



                    
                }

                
            }


            // The action total is counted again over all tasks after each addition rather than
            // increased step by step.
            mActionCount = 0;
            foreach (LCFWUpdateTask t in mTaskList.Values)
            {
                mActionCount += t.ActionCount;
            }

            return task;
        }

        /// <summary>
        /// Sets the run-wide error flag even when nobody listens; the identifier is forwarded
        /// without I-type mapping.
        /// </summary>
        void task_ModuleErrorDuringUpdate(string moduleUniqueIdentifier, LCFWUpdateStep step, LCFWUpdateStepResult result, string message)
        {
            mModuleErrorDuringUpdateOccured = true;

            if (null != ModuleErrorDuringUpdate)
            {
                ModuleErrorDuringUpdate(moduleUniqueIdentifier, step, result, message);
            }
        }

        /// <summary>
        /// Routed through InvokeModuleCurrentStepChanged so that the identifier is folded and
        /// mapped to the I-type name.
        /// </summary>
        void task_ModuleCurrentStepChanged(string moduleUniqueIdentifier, LCFWUpdateStep currentStep, string message)
        {
            if (null != ModuleCurrentStepChanged)
            {
                InvokeModuleCurrentStepChanged(moduleUniqueIdentifier, currentStep, message);
            }
        }

        void task_TaskFinished(string moduleUniqueIdentifier, bool succeeded, String newFWVersionMain, String newFWVersionResident, String newModuleUniqueIdentifier)
        {
            if (null != TaskFinished)
            {
                TaskFinished(moduleUniqueIdentifier, succeeded, newFWVersionMain, newFWVersionResident, newModuleUniqueIdentifier);
            }
        }

        /// <summary>
        /// Recomputes the overall value from every task's percentage on each event, then raises the
        /// per-module event before the overall one.
        /// </summary>
        void task_Progressed(string moduleUniqueIdentifier, int progress, string message)
        {
            mProgressPercentValue = 0;
            foreach (LCFWUpdateTask t in mTaskList.Values)
            {
                mProgressPercentValue += t.ProgressPercentValue;
            }
            // Overall progress is the mean of all task percentages, capped at 100; for example
            // tasks at 100, 50 and 0 give 50. With an empty task list this divides by zero and the
            // float result is cast to int.
            mProgressPercentValue = (int)Math.Abs((float)mProgressPercentValue / (float)(mTaskList.Values.Count));

            // The cap only takes effect if some task reports more than 100.
            if (100 < mProgressPercentValue)
            {
                mProgressPercentValue = 100;
            }

            if (null != ModuleProgressed)
            {
                ModuleProgressed(moduleUniqueIdentifier, progress, message);
            }

            if (null != Progressed)
            {
                Progressed(mProgressPercentValue);
            }
        }

        void task_DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (null != DataReceived)
            {
                DataReceived(sender, e);
            }
        }

        /// <summary>
        /// Looks the task up by Subject or original identifier; Undefined means no task exists for
        /// the module.
        /// </summary>
        public LCFWUpdateTaskState GetUpdateTaskState(String moduleUniqueIdentifier)
        {
            LCFWUpdateTask task = FindTask(moduleUniqueIdentifier);

            if (task != null)
            {
                return task.State;
            }
            else
            {
                return LCFWUpdateTaskState.Undefined;
            }
        }

        /// <summary>
        /// A linear search, because the dictionary key may be either form. The given identifier is
        /// folded, while Subject and OriginalModuleIdentifier are compared as stored, and the first
        /// match in key order wins.
        /// </summary>
        private LCFWUpdateTask FindTask(String moduleUniqueIdentifier)
        {
            foreach (LCFWUpdateTask tsk in mTaskList.Values)
            {
                if (tsk.Subject == moduleUniqueIdentifier.Replace("-R:", ":"))
                {
                    return tsk;
                }
                if (tsk.OriginalModuleIdentifier == moduleUniqueIdentifier.Replace("-R:", ":"))
                {
                    return tsk;
                }
            }

            return null;
        }

        /// <summary>
        /// The folded identifier is the key, so it must equal the key AddTask used, which is the
        /// Subject when the task has one.
        /// </summary>
        public void RemoveTask(String moduleUniqueIdentifier)
        {
            String unifiedIdentifier = moduleUniqueIdentifier.Replace("-R:", ":");

            LCFWUpdateTask task = null;
            // Handlers are detached and the task's back reference cleared before Dispose so a
            // stopping task cannot raise events into this instance.
            if (mTaskList.TryGetValue(unifiedIdentifier, out task))
            {
                task.Instrument = null;

                task.DataReceived -= task_DataReceived;
                task.ModuleProgressed -= task_Progressed;
                task.ModuleCurrentStepChanged -= task_ModuleCurrentStepChanged;
                task.ModuleErrorDuringUpdate -= task_ModuleErrorDuringUpdate;
                task.TaskFinished -= task_TaskFinished;

                task.Dispose();
            }
            // Both dictionaries are cleared even when no task existed for the key.
            mTaskList.Remove(unifiedIdentifier);
            mITypeLookupList.Remove(unifiedIdentifier);
        }

        /// <summary>
        /// Removes by Subject; a null task is ignored.
        /// </summary>
        public void RemoveTask(LCFWUpdateTask task)
        {
            if (null == task)
            {
                return;
            }
            RemoveTask(task.Subject);
        }

        public void ClearTaskList()
        {

            // Tasks are copied first because RemoveTask changes mTaskList while it is being
            // enumerated.
            List<LCFWUpdateTask> tasksToRemove = new List<LCFWUpdateTask>();
            tasksToRemove.AddRange(mTaskList.Values);


            foreach (LCFWUpdateTask task in tasksToRemove)
            {
                RemoveTask(task);
            }

        }

        /// <summary>
        /// Runs every task on the calling thread in phases: hosted devices one at a time, CAN-side
        /// tasks after booting the access point to main, non-main actions of normal modules
        /// together, their main-firmware actions together, I-type tasks one at a time, and the
        /// access point last. Progress and final status go out through Progressed and
        /// CurrentStepChanged.
        /// </summary>
        public void ExecuteTasks()
        {
            // Both values are reset first so they reflect only this run.
            mProgressPercentValue = 0;
            mModuleErrorDuringUpdateOccured = false;

            if (null != Progressed)
            {
                Progressed(mProgressPercentValue);
            }





            LC1100Module module = null;
            List<LCFWUpdateTask> CANTasks = new List<LCFWUpdateTask>();
            List<LCFWUpdateTask> hostedTasks = new List<LCFWUpdateTask>();

            // The task list is locked through its Values collection; this only excludes other code
            // that takes the same lock object.
            lock (mTaskList.Values)
            {
                foreach (LCFWUpdateTask task in mTaskList.Values)
                {
                    // Every task is reset before sorting so a re-run starts from a clean state.
                    task.Reset();


                    // A CAN-slave repair task is grouped with the CAN-side tasks even if its
                    // module cannot be found.
                    if (LCFWUpdateTaskAction.RepairCorruptedCANSlave == task.Action)
                    {
                        CANTasks.Add(task);
                    }
                    else
                    {
                        // A task whose module cannot be found here goes to neither list and is
                        // sorted again in the later pass.
                        module = FindModule(task.Subject);

                        if (null != module)
                        {
                            if (module.IsCANSlave || IsModuleOnlyAvailableInCAPMainMode(module))
                            {
                                CANTasks.Add(task);
                            }
                            else if (IsHostedModuleDevice(module))
                            {
                                // Tasks for other modules stay for the later passes.
                                hostedTasks.Add(task);
                            }
                        }
                    }
                }
            }



            // Only the access point boot before the CAN-side tasks can change this; if the link is
            // still up, a failure ends the run with the connection-lost report after those tasks.
            LCFWUpdateStepResult retVal = LCFWUpdateStepResult.Succeeded;




            // taskRest counts tasks that are neither hosted nor CAN-side; for example 6 tasks with
            // 1 hosted and 2 CAN-side leave taskRest at 3 after line 1168.
            int taskRest = mTaskList.Count - hostedTasks.Count;

            // Hosted devices run first, one at a time, each waited for before the next starts,
            // because they need main mode but do not reboot the instrument.
            if (0 < hostedTasks.Count) // Execute "hosted" first. They are real supportive and need main mode but do not reboot.
            {
                // Phase messages are sent only while the link is up.
                if (Connected)
                {
                    if (null != CurrentStepChanged)
                    {
                        CurrentStepChanged(LCFWUpdateStep.BusyHere, Strings.FWUpdateStatusUpdateLCDevices);
                    }
                }



                foreach (LCFWUpdateTask task in hostedTasks)
                {
                    ExecuteTask(task);
                    DoWaitUntilExecutionFinishOrTimeout(0.0);
                }

                if (Connected)
                {
                    if (null != CurrentStepChanged)
                    {
                        CurrentStepChanged(LCFWUpdateStep.BusyHere, Strings.FWUpdateStatusUpdateLCDevicesFinished);
                    }
                }
            }

            if (0 < CANTasks.Count)
            {
                if (Connected)
                {
                    if (null != CurrentStepChanged)
                    {
                        CurrentStepChanged(LCFWUpdateStep.BusyHere, Strings.FWUpdateStatusUpdateCANSlaves);
                    }
                }

                // The cluster access point is booted to main before the CAN-side tasks, since
                // those modules are only reachable through it in main mode; a failed boot here
                // stops the run at line 1204 after the CAN tasks.
                LC1100Module CAP = FindClusterAccessPoint();
                if (null != CAP)
                {
                    // When the access point already runs main firmware, BootMainSystem returns
                    // Succeeded without rebooting it.
                    retVal = BootMainSystem(CAP.ModuleUniqueIdentifier);
                }

                foreach (LCFWUpdateTask task in CANTasks)
                {
                    ExecuteTask(task);
                    DoWaitUntilExecutionFinishOrTimeout(0.0);
                }
                if (Connected)
                {
                    if (null != CurrentStepChanged)
                    {
                        CurrentStepChanged(LCFWUpdateStep.BusyHere, Strings.FWUpdateStatusUpdateCANSlavesFinished);
                    }
                }
            }



            taskRest -= CANTasks.Count;

            String lastTaskIdentifier = null;
            // The result check is skipped when the link is already down; that case is reported by
            // the connection check after the later passes, where ExecuteTask starts nothing.
            if (Connected)
            {
                if (taskRest > 1)
                {
                }
                else if (1 == taskRest)
                {
                    // Only one task
                    // The CAP may updated last and booted to resident system

                    LC1100Module CAP = FindClusterAccessPoint();
                    if (null != CAP)
                    {
                        if (CAP.IsMainSystemActive)
                        {
                            lock (mTaskList.Values)
                            {
                                foreach (LCFWUpdateTask task in mTaskList.Values)
                                {
                                    if (null != task)
                                    {
                                        if (!task.Subject.Equals(CAP.ModuleUniqueIdentifier.Replace("-R:", ":"))
                                            && !task.OriginalModuleIdentifier.Equals(CAP.ModuleUniqueIdentifier.Replace("-R:", ":")))
                                        {
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                if (LCFWUpdateStepResult.Succeeded == retVal)
                {
                    // Normal modules are updated here
                }
                else
                {
                    // A failed access point boot ends the run here with progress 0 and a
                    // connection-lost finish, before any normal module is updated.
                    if (null != Progressed)
                    {
                        Progressed(0);
                    }
                    if (null != CurrentStepChanged)
                    {
                        CurrentStepChanged(LCFWUpdateStep.Finished, Strings.FWUpdateErrorConnectionLost);
                        InvokeConnectionLostIfApplicable();
                    }
                    if (!string.IsNullOrEmpty(lastTaskIdentifier))
                    {
                        InvokeModuleErrorDuringUpdate(lastTaskIdentifier, LCFWUpdateStep.Finished, LCFWUpdateStepResult.NotConnected, Strings.FWUpdateErrorConnectionLost);
                    }
                    return;
                }

            }


            // Sent before the normal-module pass whether or not a normal task exists.
            if (null != CurrentStepChanged)
            {
                CurrentStepChanged(LCFWUpdateStep.BusyHere, Strings.FWUpdateStatusUpdateLCDevices);
            }

            // Only one access point task is kept; if several tasks resolve to the access point,
            // the last in key order is used.
            LCFWUpdateTask capTask = null;

            List<LCFWUpdateTask> iTypestasks = new List<LCFWUpdateTask>();
            List<LCFWUpdateTask> mainexecutionList = new List<LCFWUpdateTask>();

            String tmpiTypeName = "";

            lock (mTaskList.Values)
            {
                foreach (LCFWUpdateTask task in mTaskList.Values)
                {




                    // A Subject that is an I-type name is not a physical module, so its master
                    // module is used for the checks.
                    module = FindModule(task.Subject);
                    if (null == module)
                    {
                        module = FindITypeMaster(task.Subject);
                    }
                    if (null != module)
                    {
                        // The access point task is held back and run after all others.
                        if (module.IsClusterAccessPoint)
                        {
                            capTask = task;
                        }
                        else
                        {
                            // Tasks for CAN slaves, hosted devices and CAP-main-only types ran in
                            // the earlier passes and are skipped here; a task whose module cannot
                            // be found is not run at all in this pass.
                            if (!module.IsCANSlave
                                && !IsHostedModuleDevice(module)
                                && !IsModuleOnlyAvailableInCAPMainMode(module))
                            {
                                // The I-type check sends queries to the module; tmpiTypeName is
                                // not used further.
                                if (IsITypeModule(module, out tmpiTypeName))
                                {
                                    iTypestasks.Add(task);
                                }
                                else
                                {
                                    if (LCFWUpdateTaskAction.UpdateMain == task.Action)
                                    {
                                        // Main-firmware updates are held back until the non-main
                                        // actions started in this loop have finished.
                                        mainexecutionList.Add(task);
                                    }
                                    else
                                    {
                                        // Non-main actions start right away but hold at a
                                        // synchronization point, so
                                        // DoWaitUntilExecutionFinishOrTimeout releases them all
                                        // together once every flagged task is waiting.
                                        task.WaitForSynchronization = true;
                                        ExecuteTask(task);
                                    }

                                }
                            }
                        }


                    }
                }

                taskRest -= iTypestasks.Count;

                // Waiting here first lets the actions started above finish before the
                // main-firmware tasks start, and those again finish before the I-type tasks, which
                // run one at a time.
                DoWaitUntilExecutionFinishOrTimeout(0.0);
                foreach (LCFWUpdateTask task in mainexecutionList)
                {
                    // These tasks are flagged before starting, so they are released together once
                    // all of them reach their synchronization point.
                    task.WaitForSynchronization = true;
                    ExecuteTask(task);
                }
                DoWaitUntilExecutionFinishOrTimeout(0.0);
                // I-type tasks start one at a time, and each is waited for fully before the next.
                foreach (LCFWUpdateTask task in iTypestasks)
                {
                    ExecuteTask(task);
                    DoWaitUntilExecutionFinishOrTimeout(0.0);
                }
            }

            if (null != CurrentStepChanged)
            {
                CurrentStepChanged(LCFWUpdateStep.BusyHere, Strings.FWUpdateStatusUpdateLCDevices);
            }

            // A settle delay before touching the cluster access point: 25 s when I-type modules
            // were rebooted, otherwise 15 s unless the access point is the only task.
            if (Connected)
            {
                if (0 < iTypestasks.Count)
                {
                    DoWait(25.0);
                }
                else if (null == capTask || 1 < mTaskList.Count)
                {
                    DoWait(15.0);
                }
            }

            // The cluster access point is updated last because rebooting it drops the connection
            // to every other module.
            if (null != capTask)
            {
                if (null != CurrentStepChanged)
                {
                    CurrentStepChanged(LCFWUpdateStep.BusyHere, Strings.FWUpdateStatusUpdateCAP);
                }

                if (Connected)
                {
                    // The access point task is waited for without limit; the link state it leaves
                    // is checked below.
                    ExecuteTask(capTask);
                    DoWaitUntilExecutionFinishOrTimeout(0.0);
                    if (!String.IsNullOrEmpty(PortNumber))
                    {
                    }


                }

                if (null != CurrentStepChanged)
                {
                    CurrentStepChanged(LCFWUpdateStep.BusyHere, Strings.FWUpdateStatusUpdateCAPFinished);
                }
            }




            // A link lost at any point of the run ends here with progress 0; ConnectionLost is
            // attempted only when a CurrentStepChanged handler is attached.
            if (!Connected)
            {
                if (null != Progressed)
                {
                    Progressed(0);
                }

                if (null != CurrentStepChanged)
                {
                    CurrentStepChanged(LCFWUpdateStep.Finished, Strings.FWUpdateErrorConnectionLost);
                    InvokeConnectionLostIfApplicable();
                }
                if (!string.IsNullOrEmpty(lastTaskIdentifier))
                {
                    InvokeModuleErrorDuringUpdate(lastTaskIdentifier, LCFWUpdateStep.Finished, LCFWUpdateStepResult.NotConnected, Strings.FWUpdateErrorConnectionLost);
                }
                return;
            }

            // Any module error during the run turns the final report into an error with progress
            // 0; otherwise progress is set to 100.
            if (mModuleErrorDuringUpdateOccured)
            {
                if (null != Progressed)
                {
                    Progressed(0);
                }
                if (null != CurrentStepChanged)
                {
                    CurrentStepChanged(LCFWUpdateStep.Finished, Strings.FWUpdateError);
                }
            }
            else
            {
                if (null != Progressed)
                {
                    Progressed(100);
                }
                if (null != CurrentStepChanged)
                {
                    CurrentStepChanged(LCFWUpdateStep.Finished, Strings.FWUpdateFinished);
                }
            }
        }

        /// <summary>
        /// Folds the identifier and replaces it by its I-type name when the lookup has one; for
        /// example "A-R:5" becomes "A:5", and if the lookup maps "A:5" to "IT:5", handlers receive
        /// "IT:5".
        /// </summary>
        private void InvokeModuleCurrentStepChanged(String moduleUniqueIdentifier, LCFWUpdateStep currentStep, String message)
        {
            if (null == ModuleCurrentStepChanged)
            {
                return;
            }

            moduleUniqueIdentifier = moduleUniqueIdentifier.Replace("-R:", ":");
            String iTypeUniqueIdentifier = null;
            if (mITypeLookupList.TryGetValue(moduleUniqueIdentifier, out iTypeUniqueIdentifier))
            {
                ModuleCurrentStepChanged(iTypeUniqueIdentifier, currentStep, message);
                return;
            }
            
            ModuleCurrentStepChanged(moduleUniqueIdentifier, currentStep, message);
        }

        /// <summary>
        /// The error flag is set before the subscriber check, so the final run status reflects the
        /// error even without listeners; the identifier mapping matches
        /// InvokeModuleCurrentStepChanged.
        /// </summary>
        private void InvokeModuleErrorDuringUpdate(String moduleUniqueIdentifier, LCFWUpdateStep step, LCFWUpdateStepResult result, String message)
        {
            mModuleErrorDuringUpdateOccured = true;

            if (null == ModuleErrorDuringUpdate)
            {
                return;
            }

            moduleUniqueIdentifier = moduleUniqueIdentifier.Replace("-R:", ":");
            String iTypeUniqueIdentifier = null;
            if (mITypeLookupList.TryGetValue(moduleUniqueIdentifier, out iTypeUniqueIdentifier))
            {
                ModuleErrorDuringUpdate(iTypeUniqueIdentifier, step, result, message);
                return;
            }

            ModuleErrorDuringUpdate(moduleUniqueIdentifier, step, result, message);
        }

        /// <summary>
        /// Boots the access point into resident firmware when it runs main firmware. The out value
        /// is the folded identifier read again after the boot, or null when there is no access
        /// point, it is already resident, or the boot failed. Succeeded is also returned when
        /// nothing had to be done.
        /// </summary>
        protected LCFWUpdateStepResult BootCAPResidentSystemBeforeUpdate(out String capModuleUniqueIdentifier)
        {
            LCFWUpdateStepResult result = LCFWUpdateStepResult.Succeeded;

            LC1100Module CAP = FindClusterAccessPoint();

            if (null != CAP)
            {
                // Only a main-mode access point is booted; a resident one is left as it is.
                if (CAP.IsMainSystemActive)
                {
                    capModuleUniqueIdentifier = CAP.ModuleUniqueIdentifier.Replace("-R:", ":");

                    InvokeModuleCurrentStepChanged(capModuleUniqueIdentifier, LCFWUpdateStep.BootingResidentSystem, Strings.FWUpdateRebootingResidentSystem);

                    if (null != CurrentStepChanged)
                    {
                        CurrentStepChanged(LCFWUpdateStep.BootingResidentSystem, Strings.FWUpdateStatusCAPRebootResident);
                    }
                    // BootResidentSystem reconnects after rebooting the access point, so the link
                    // may have been reopened when this returns.
                    result = BootResidentSystem(capModuleUniqueIdentifier);

                    // The access point is read again after the boot; if it is not found, the
                    // identifier from before the boot is kept.
                    CAP = FindClusterAccessPoint();
                    if (null != CAP)
                    {
                        capModuleUniqueIdentifier = CAP.ModuleUniqueIdentifier.Replace("-R:", ":");
                    }

                    if (LCFWUpdateStepResult.Succeeded == result)
                    {
                        InvokeModuleCurrentStepChanged(capModuleUniqueIdentifier, LCFWUpdateStep.Waiting, Strings.FWUpdateWaiting);

                    }
                    else
                    {
                        InvokeModuleErrorDuringUpdate(capModuleUniqueIdentifier, LCFWUpdateStep.BootingResidentSystem, result,
                            String.Format(CultureInfo.CurrentUICulture, Strings.FWUpdateModuleMessageFormat, Strings.FWUpdateRebootingResidentSystem, LCFWUpdateTask.LookupErrorString(result, this)));
                        if (null != CurrentStepChanged)
                        {
                            CurrentStepChanged(LCFWUpdateStep.Aborted, Strings.FWUpdateStatusFinishedWithError);
                        }
                        capModuleUniqueIdentifier = null;
                    }
                }
                else
                {
                    capModuleUniqueIdentifier = null;
                    result = LCFWUpdateStepResult.Succeeded;
                }
            }
            else
            {
                capModuleUniqueIdentifier = null;
            }

            return result;
        }

        /// <summary>
        /// Boots a resident access point back to main firmware. Returns NotConnected without a
        /// link, Succeeded when it already runs main, and InternalError when no access point is
        /// found.
        /// </summary>
        protected LCFWUpdateStepResult BootCAPMainSystemAfterUpdate()
        {
            if (!Connected)
            {
                return LCFWUpdateStepResult.NotConnected;
            }

            LCFWUpdateStepResult result = LCFWUpdateStepResult.InternalError;

            LC1100Module CAP = FindClusterAccessPoint();

            if (null != CAP)
            {
                if (CAP.IsResidentSystemActive)
                {
                    String identifier = CAP.ModuleUniqueIdentifier;
                    InvokeModuleCurrentStepChanged(identifier, LCFWUpdateStep.BootingMainSystem, Strings.FWUpdateRebootingMainSystem);

                    if (null != CurrentStepChanged)
                    {
                        CurrentStepChanged(LCFWUpdateStep.BootingMainSystem, Strings.FWUpdateStatusCAPRebootMain);
                    }
                    // BootMainSystem reconnects after rebooting the access point, so the
                    // identifier is read again below.
                    result = BootMainSystem(identifier);

                    CAP = FindClusterAccessPoint();
                    if (null != CAP)
                    {
                        identifier = CAP.ModuleUniqueIdentifier.Replace("-R:", ":");
                    }

                    if (LCFWUpdateStepResult.Succeeded == result)
                    {

                        InvokeModuleCurrentStepChanged(identifier, LCFWUpdateStep.Finished, "");

                        if (null != CurrentStepChanged)
                        {
                            CurrentStepChanged(LCFWUpdateStep.Finished, Strings.FWUpdateFinished);
                        }


                    }
                    else
                    {
                        // The failure is reported only when a ModuleCurrentStepChanged handler is
                        // attached; the returned result carries it either way.
                        if (null != ModuleCurrentStepChanged)
                        {
                            InvokeModuleErrorDuringUpdate(identifier, LCFWUpdateStep.BootingMainSystem, result,
                                    String.Format(CultureInfo.CurrentUICulture, Strings.FWUpdateModuleMessageFormat, Strings.FWUpdateRebootingMainSystem, LCFWUpdateTask.LookupErrorString(result, this)));

                            if (null != CurrentStepChanged)
                            {
                                CurrentStepChanged(LCFWUpdateStep.BootingMainSystem, Strings.FWUpdateStatusFinishedWithError);
                            }
                        }
                    }

                }
                else
                {
                    result = LCFWUpdateStepResult.Succeeded;
                }
            }

            return result;
        }

        /// <summary>
        /// Starting is skipped when disconnected, so that task keeps its reset state and does not
        /// count as running.
        /// </summary>
        protected void ExecuteTask(LCFWUpdateTask task)
        {
            if (null == task || !Connected)
            {
                return;
            }

            // Start hands the work to the task; ExecuteTasks then waits for it with
            // DoWaitUntilExecutionFinishOrTimeout.
            task.Start();
        }

        /// <summary>
        /// Tasks are collected first and removed afterwards, because RemoveTask changes the
        /// dictionary being enumerated.
        /// </summary>
        public void RemoveSuccessfullyFinishedTasks()
        {
            List<LCFWUpdateTask> removeList = new List<LCFWUpdateTask>();

            if (0 < mTaskList.Count)
            {
                foreach (LCFWUpdateTask task in mTaskList.Values)
                {

                    // A finished task is removed; a partly finished one only loses the action that
                    // completed, so a re-run repeats just what is left.
                    if (LCFWUpdateTaskState.Finished == task.State)
                    {
                        removeList.Add(task);
                    }

                    // A task whose current step is FinishedMain loses its UpdateMain action and
                    // stays in the list with its other actions.
                    if (LCFWUpdateStep.FinishedMain == task.CurrentStep)
                    {
                        task.RemoveAction(LCFWUpdateTaskAction.UpdateMain);
                    }
                    if (LCFWUpdateStep.FinishedResident == task.CurrentStep)
                    {
                        task.RemoveAction(LCFWUpdateTaskAction.UpdateResident);
                    }
                }
            }


            if (0 < removeList.Count)
            {
                foreach (LCFWUpdateTask task in removeList)
                {
                    RemoveTask(task);
                }
            }
        }

        /// <summary>
        /// Polled by the event filters and by every wait loop; a task in any state other than
        /// Running does not count.
        /// </summary>
        public bool IsAnyTaskRunning()
        {
            if (0 < mTaskList.Count)
            {
                foreach (LCFWUpdateTask task in mTaskList.Values)
                {
                    if (LCFWUpdateTaskState.Running == task.State)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when every flagged task has reached its wait point; tasks without the flag are
        /// ignored, and an empty list counts as ready. For example flagged task A waiting and
        /// flagged task B still working give false.
        /// </summary>
        public bool AreAllTasksReadyForSynchronization()
        {
            if (0 < mTaskList.Count)
            {
                foreach (LCFWUpdateTask task in mTaskList.Values)
                {
                    if (task.WaitForSynchronization && !task.WaitingForSynchronization)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Releases every flagged task; the flag is not cleared here, and this is called on each 10
        /// ms pass while all flagged tasks are waiting.
        /// </summary>
        public void SynchronizeAllTasks()
        {
            if (0 < mTaskList.Count)
            {
                foreach (LCFWUpdateTask task in mTaskList.Values)
                {
                    if (task.WaitForSynchronization)
                    {
                        task.Synchronize();
                    }
                }
            }
        }
        #endregion

        #region Private methods


        /// <summary>
        /// Refills the given list from the driver's current modules, leaving out CAN slaves and
        /// ignored types, and also hosted and CAP-main-only types unless includeHostedModules is
        /// true. With useITypeNameInsteadOfRealName, I-type modules are listed under a name built
        /// from I-type and serial; a null list is left untouched.
        /// </summary>
        protected void FillModuleList(ref List<String> moduleUniqueIdentifiers, bool useITypeNameInsteadOfRealName, bool includeHostedModules)
        {
            if (null == moduleUniqueIdentifiers)
            {
                return;
            }

            // Clearing first means the list holds only this call's results, and stays empty when
            // there is no driver.
            moduleUniqueIdentifiers.Clear();

            if (null != mDeviceDriver && null != mDeviceDriver.Modules)
            {
                String iType = "";
                String identifier = "";
                String oldIdentifier = "";

                foreach (LC1100Module module in mDeviceDriver.Modules.ToArray())
                {
                    if (!module.IsCANSlave
                        && !IsModuleToBeIgnored(module)
                        && (includeHostedModules || (!IsHostedModuleDevice(module) && !IsModuleOnlyAvailableInCAPMainMode(module)))) // Always ignore hosted modules such as ChemStation to be handled as sub devices.
                    {
                        if (useITypeNameInsteadOfRealName && IsITypeModule(module, out iType))
                        {
                            identifier = BuildModuleUniqueIdentifier(iType, module.ModuleSerial);
                            // Only a repeat of the last I-type name added is skipped; for example
                            // siblings giving "IT:7" then "IT:7" produce one entry, while "IT:7",
                            // "JT:7", "IT:7" produce three.
                            if (!identifier.Equals(oldIdentifier, StringComparison.OrdinalIgnoreCase))
                            {
                                moduleUniqueIdentifiers.Add(identifier);
                                oldIdentifier = identifier;
                            }
                        }
                        else
                        {
                            moduleUniqueIdentifiers.Add(module.ModuleUniqueIdentifier.Replace("-R:", ":"));
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Used by Connect, FillModuleList, BootResidentSystem and FindITypeMaster, so the I-type
        /// names from all of them agree.
        /// </summary>
        public static string BuildModuleUniqueIdentifier(String moduleType, String moduleSerial)
        {
            // Every "-R" in the type is removed; for example type "A-R" and serial "123" give
            // "A:123".
            return moduleType.Replace("-R", "") + ":" + moduleSerial;
        }

        /// <summary>
        /// Reopens the link after a module reboot and waits until every module in
        /// mModuleUniqueIdentifiers is seen again. Returns AlreadyConnected if the link never
        /// dropped, Timeout if it is down when the loop ends, and otherwise the last Connect
        /// result.
        /// </summary>
        protected InstrumentConnectResult ConnectAfterReboot(double timeOutSeconds)
        {
            if (Connected)
            {
                return InstrumentConnectResult.AlreadyConnected;
            }

            DateTime end = DateTime.Now;
            if(0.0 < timeOutSeconds)
            {
                end = end.AddSeconds(timeOutSeconds);
            }

            InstrumentConnectResult result = InstrumentConnectResult.Unknown;

            List<String> tmpModuleUniqueIdentifiers = new List<String>();

            // With timeOutSeconds of zero or less there is no deadline, and the loop runs until a
            // connection succeeds and every awaited module is seen.
            while (!Connected && (0.0 >= timeOutSeconds || end > DateTime.Now))
            {
                // Passing false skips the lock-state busy check, progress messages and module-list
                // rebuild, because this reconnect happens in the middle of an update.
                result = Connect(0.0, false);

                if (InstrumentConnectResult.Connected == result)
                {


                    // mModulesToWaitFor is set to the same list object as
                    // mModuleUniqueIdentifiers, not a copy, so normalising it here and removing
                    // entries in the loop below also changes mModuleUniqueIdentifiers until line
                    // 1756 replaces it.
                    mModulesToWaitFor = mModuleUniqueIdentifiers;
                    for (int i = 0; i < mModulesToWaitFor.Count; i++)
                    {
                        mModulesToWaitFor[i] = mModulesToWaitFor[i].Replace("-R:", ":");
                    }

                    // Polls every 5 s, rebuilding the module list with I-type names so that it
                    // matches the I-type entries stored before the reboot.
                    while (mModulesToWaitFor.Count > 0)
                    {
                        DoWait(5.0);

                        tmpModuleUniqueIdentifiers.Clear();

                        FillModuleList(ref tmpModuleUniqueIdentifiers, true, false);



                        foreach (string identifier in tmpModuleUniqueIdentifiers)
                        {
                            if (mModulesToWaitFor.Contains(identifier.Replace("-R:", ":")))
                            {
                                // Only an entry that exactly matches the identifier as returned is
                                // removed; the Contains check normalises "-R:" but this Remove
                                // does not, so a reply still holding "-R:" never shrinks the wait
                                // list.
                                mModulesToWaitFor.Remove(identifier);
                            }
                        }

                        // On timeout with modules still missing, disconnecting ends the inner loop;
                        // the outer loop then stops at the deadline and the method returns Timeout.
                        if (0.0 < timeOutSeconds && end <= DateTime.Now && mModulesToWaitFor.Count > 0)
                        {
                            InternalDisconnect();
                            break;
                        }
                    }

                    
                }

            }

            // On success the identifier list becomes the last polled list; if nothing was awaited,
            // no poll ran and that list is empty.
            if (Connected)
            {
                mModuleUniqueIdentifiers = tmpModuleUniqueIdentifiers;
            }
            else
            {
                return InstrumentConnectResult.Timeout;
            }

            return result;
        }

        /// <summary>
        /// Waits for running tasks, unregisters the access point, closes the link and aborts the
        /// worker thread. StateChanged is unhooked first, so closing the link does not reach
        /// InvokeConnectionLostIfApplicable.
        /// </summary>
        public void Disconnect()
        {
            using (new LCTrace("LCFWUpdate"))
            {
                // The flag is cleared without being restored, so it stays false until the next
                // Connect sets it back.
                mIsDisconnectUnexpected = false;
                
                // Running tasks finish before the access point is removed from the shared list and
                // the link is closed.
                DoWaitUntilExecutionFinishOrTimeout(0.0);
                // The access point can only be found while the link is open, so this comes before
                // InternalDisconnect.
                RemoveCAPFromConnectedInstrumentList();
                if (null != mConnection)
                {
                    mConnection.StateChanged -= mConnection_StateChanged;
                }

                InternalDisconnect();

                
                try
                {
                    // Stops the worker thread if it still runs; any exception from the abort is
                    // ignored.
                    Abort();
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// Closes the link for the boot and lock-failure paths without unhooking events; the saved
        /// flag keeps an outer expected-disconnect window intact.
        /// </summary>
        protected void InternalDisconnect()
        {
            using (new LCTrace("LCFWUpdate"))
            {
                // The controller lock is released before the link closes, and the disconnect is
                // marked expected so it does not raise ConnectionLost.
                UnlockController();
                bool disconnectStatus = mIsDisconnectUnexpected;
                mIsDisconnectUnexpected = false;
                if (Connected)
                {
                    Connection.Disconnect();
                }

                mIsDisconnectUnexpected = disconnectStatus;

            }
        }

        /// <summary>
        /// Matches by identifier with every "-R" removed on both sides; for example "X-R:1" and
        /// "X:1" both compare as "X:1". The first match in list order is returned.
        /// </summary>
        public LCFWUpdateModule FindLCFWUpdateModule(String moduleUniqueIdentifier)
        {
            if (null != mLCFWUpdateModules)
            {
                foreach (LCFWUpdateModule module in mLCFWUpdateModules)
                {
                    // "-R" is removed from both sides, so main and resident names compare equal.
                    if (module.Identifier.Replace("-R", "").Equals(moduleUniqueIdentifier.Replace("-R", "")))
                    {
                        return module;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Compares the folded forms of both sides exactly; a null list or empty identifier gives
        /// null.
        /// </summary>
        public LC1100Module FindModule(String moduleUniqueIdentifier, LC1100Module[] moduleList)
        {
            if (null == moduleList || string.IsNullOrEmpty(moduleUniqueIdentifier))
            {
                return null;
            }

            foreach (LC1100Module module in moduleList)
            {
                // For example "A-R:1" and "A:1" match, while "A:1" and "A:2" do not.
                if (moduleUniqueIdentifier.Replace("-R:", ":").Equals(module.ModuleUniqueIdentifier.Replace("-R:", ":")))
                {
                    return module;
                }
            }

            return null;
        }

        /// <summary>
        /// Goes through the DeviceDriver property, which rebuilds a missing driver, and searches a
        /// snapshot of its modules.
        /// </summary>
        public LC1100Module FindModule(String moduleUniqueIdentifier)
        {
            if (null == DeviceDriver || null == DeviceDriver.Modules)
            {
                return null;
            }

            lock (mDeviceDriverModulesLock)
            {

                return FindModule(moduleUniqueIdentifier, DeviceDriver.Modules.ToArray());
            }
        }

        /// <summary>
        /// Returns the first module flagged as access point, or null.
        /// </summary>
        public LC1100Module FindClusterAccessPoint(LC1100Module[] moduleList)
        {
            if (null != moduleList)
            {
                foreach (LC1100Module module in moduleList)
                {
                    if (module.IsClusterAccessPoint)
                    {
                        return module;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Null without a link, so callers cannot reach the access point while disconnected.
        /// </summary>
        public LC1100Module FindClusterAccessPoint()
        {
            if (!Connected || null == DeviceDriver || null == DeviceDriver.Modules)
            {
                return null;
            }

            return FindClusterAccessPoint(DeviceDriver.Modules.ToArray());
        }

        /// <summary>
        /// Checks in a fixed order and returns the first hit: the shared list of instances, then
        /// each main-mode module for analysis or test (Busy) and for the occupied flag (Occupied),
        /// then the link's controller entries (Connected). Unknown is returned without a link or
        /// when reading link info throws, and Available when nothing is found.
        /// </summary>
        public InstrumentLockState GetInstrumentLockState()
        {
            mAlreadyConnectedController = "";

            if(!Connected || null == mDeviceDriver || null == mDeviceDriver.Modules)
            {
                return InstrumentLockState.Unknown;
            }

            LC1100Module[] modulelist = mDeviceDriver.Modules.ToArray();

            // One snapshot serves all checks below, so list changes during the call do not affect
            // it.
            LC1100Module CAP = FindClusterAccessPoint(modulelist);


            if (null != CAP)
            {
                // Another instance of this class holding the same cluster access point counts as
                // occupied, before any module is queried.
                if (LCFWUpdateConnectedInstruments.Instance.OccupiedByAnotherInstance(this, CAP.ModuleUniqueIdentifier))
                {
                    return InstrumentLockState.Occupied;
                }
            }

            foreach (LC1100Module module in modulelist)
            {
                // Resident modules are not asked; a module that is both busy and occupied reports
                // Busy.
                if (module.IsMainSystemActive)
                {
                    if (IsCurrentlyDoingAnalysis(module))
                    {
                        return InstrumentLockState.Busy;
                    }

                    if (IsOccupyFlagSet(module))
                    {
                        return InstrumentLockState.Occupied;
                    }
                }
            }


            try
            {
                // Reading link info may throw; that becomes Unknown, which
                // IsLockedByAnotherController treats as locked.
                System.Collections.Generic.Dictionary<String, String> info = mDeviceDriver.LinkInfo;

                String alreadyConnectedController;
                // The plural key is preferred; the singular one is read only when the plural is
                // absent.
                if (info.TryGetValue("Controllers", out alreadyConnectedController))
                {
                    // A controller entry other than empty, "no connections" or "not connected"
                    // (case ignored) means another controller holds the link.
                    if (LinkInfoControllerStringContainsAdress(alreadyConnectedController))
                    {
                        mAlreadyConnectedController = alreadyConnectedController;
                        return InstrumentLockState.Connected;
                    }
                }
                else if (info.TryGetValue("Controller", out alreadyConnectedController))
                {
                    if (LinkInfoControllerStringContainsAdress(alreadyConnectedController))
                    {
                        mAlreadyConnectedController = alreadyConnectedController;
                        return InstrumentLockState.Connected;
                    }
                }
            }
            catch
            {
                return InstrumentLockState.Unknown;
            }


            return InstrumentLockState.Available;
        }

        /// <summary>
        /// For example "Not Connected" lowercases to "not connected" and gives false, while any
        /// other non-empty text, such as a host name, gives true.
        /// </summary>
        private bool LinkInfoControllerStringContainsAdress(String alreadyConnectedController)
        {
            return !string.IsNullOrEmpty(alreadyConnectedController) &&
                !alreadyConnectedController.ToLower().Equals("no connections") && !alreadyConnectedController.ToLower().Equals("not connected");
        }

        /// <summary>
        /// For example Busy gives false after a reboot reconnect, which passes true, and true in a
        /// first Connect, which passes false.
        /// </summary>
        private bool IsLockedByAnotherController(bool ignoreBusyState)
        {
            InstrumentLockState state = GetInstrumentLockState();

            if (!ignoreBusyState && InstrumentLockState.Busy == state)
            {
                return true;
            }

            // Busy counts as locked only when ignoreBusyState is false; Occupied and Unknown
            // always count as locked, and otherwise only Connected does.
            if (InstrumentLockState.Occupied != state
                && InstrumentLockState.Unknown != state)
            {
                return (InstrumentLockState.Connected == state);
            }

            return true;
        }

        /// <summary>
        /// Registers this instance against the access point identifier in the shared list; false
        /// when no access point is found.
        /// </summary>
        protected bool AddCAPToConnectedInstrumentList()
        {
            LC1100Module cap = FindClusterAccessPoint();
            if (null != cap)
            {
                return LCFWUpdateConnectedInstruments.Instance.Add(this, cap.ModuleUniqueIdentifier);
            }

            return false;
        }

        /// <summary>
        /// Removes this instance's entry for the access point; false when no access point can be
        /// found, which needs an open link.
        /// </summary>
        protected bool RemoveCAPFromConnectedInstrumentList()
        {
            LC1100Module cap = FindClusterAccessPoint();
            
            if (null != cap)
            {
                return LCFWUpdateConnectedInstruments.Instance.Remove(this, cap.ModuleUniqueIdentifier);
            }
            return false;
        }

        /// <summary>
        /// Reuses an existing locker and returns true without a new request if it already holds the
        /// lock; otherwise it asks the locker to lock. A new locker is created on the current
        /// driver only when none exists.
        /// </summary>
        public bool LockController()
        {
            if (null != mInstrumentLocker)
            {
                if (mInstrumentLocker.IsLocked)
                {
                    return true;
                }

                return mInstrumentLocker.Lock("3985406");
            }
            mInstrumentLocker = new LCFWUpdateInstrumentLocker(mDeviceDriver);
            return mInstrumentLocker.Lock("3985406");
        }

        /// <summary>
        /// Does nothing without a locker or when it is not locked; the locker object is kept for
        /// the next LockController.
        /// </summary>
        public void UnlockController()
        {
            if (null != mInstrumentLocker)
            {
                if (!mInstrumentLocker.IsLocked)
                {
                    return;
                }

                mInstrumentLocker.Unlock();
            }
        }

        public bool IsCurrentlyDoingAnalysis(String moduleUniqueIdentifier)
        {
            return IsCurrentlyDoingAnalysis(FindModule(moduleUniqueIdentifier));
        }
        /// <summary>
        /// A module counts as busy in analysis, with analysis pending, or in test; the state
        /// machines are read up to three times. A null module or driver gives false.
        /// </summary>
        public bool IsCurrentlyDoingAnalysis(LC1100Module module)
        {
            if (null != mDeviceDriver && null != module)
            {
                if (LC1100AnalysisSTM.Analysis == mDeviceDriver.GetCommonStateMachines(module).AnalysisSTM
                    || LC1100AnalysisSTM.AnalysisPending == mDeviceDriver.GetCommonStateMachines(module).AnalysisSTM)
                {
                    return true;
                }

                if (LC1100TestSTM.Test == mDeviceDriver.GetCommonStateMachines(module).TestSTM)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Asks a temporary ModuleLabel, bound to this driver and module, whether another
        /// controller has marked the module occupied; the label is disposed afterwards.
        /// </summary>
        public bool IsOccupyFlagSet(LC1100Module module)
        {
            bool isLocked;

            using (ModuleLabel mLabel = new ModuleLabel())
            {
                mLabel.DeviceDriver = mDeviceDriver;
                mLabel.Module = module;

                isLocked = mLabel.GetDeviceOccupiedByAnotherController();
            }

            return isLocked;
        }

        /// <summary>
        /// Sends a mode query on each call, so every use costs a round trip to the module. CAN
        /// slaves are never hosted, and a rejected, empty or failed reply gives false.
        /// </summary>
        private bool IsHostedModuleDevice(LC1100Module module)
        {
            ts.TraceEvent(TraceEventType.Information, GetHashCode(), "IsHostedModuleDevice");

            bool isHosted = false;

            try
            {
                if (!module.IsCANSlave)
                {
                    LCReplyData data = DeviceDriverSend(module, "MOMO?"); //Query mode of module.
                    if (null != data && LCReplyData.ReplyType.ReplyAccepted == data.Type && data.Reply.Length > 0)
                    {
                        // A MOMO? reply of "3" marks a hosted module.
                        isHosted = data.Reply.Equals("3"); //"MAIN:HOSTED"
                    }
                }
                else
                {
                    return false;
                }
            }
            finally
            {
            }

            ts.TraceEvent(TraceEventType.Information, GetHashCode(), "IsHostedModuleDevice END Returned: " + isHosted);

            return isHosted;
        }

        public bool IsITypeModule(String moduleUniqueIdentifier, out String iType)
        {
            return IsITypeModule(FindModule(moduleUniqueIdentifier), out iType);
        }

        /// <summary>
        /// Needs two accepted replies: an I-type name and a non-zero mode. The out value is filled
        /// as soon as the first reply is accepted, so it can be non-empty when the method returns
        /// false.
        /// </summary>
        public bool IsITypeModule(LC1100Module module, out String iType)
        {
            iType = "";

            if (null == module || null == mDeviceDriver)
            {
                return false;
            }

            try
            {
                LCReplyData data = mDeviceDriver.Send(module, "ITYP?"); 

                if (data.IsAcceptedCommand)
                {
                    // The "-R" suffix is removed so the I-type name is the same in resident and
                    // main mode.
                    iType = data.Reply.Replace("-R", ""); 

                    data = mDeviceDriver.Send(module, "MOMO?"); 

                    if (data.IsAcceptedCommand)
                    {
                        // A module whose MOMO? reply is zero is not treated as I-type; a reply
                        // that is not numeric throws, is swallowed, and gives false.
                        if (!string.IsNullOrEmpty(data.Reply) && Convert.ToInt32(data.Reply.Trim(new Char[] { '"' }), CultureInfo.InvariantCulture) != 0) //iType modules that not are in main mode will not be added
                        {
                            return true;
                        }
                    }
                }
            }
            catch (InstrumentInvalidException)
            {
                // A lost instrument goes to the connection-lost handling; every other failure is
                // swallowed and gives false.
                InvokeConnectionLostIfApplicable();
            }
            catch
            {
            }

            return false;
        }


        private bool IsModuleToBeIgnored(LC1100Module module)
        {
            if (null == module || string.IsNullOrEmpty(mModulesToBeIgnored))
            {
                return false;
            }

            // The pattern is rebuilt on every call and matched against the module type; an invalid
            // pattern throws here.
            Regex regexPattern = new Regex(mModulesToBeIgnored);

            return regexPattern.IsMatch(module.ModuleType);
        }

        /// <summary>
        /// Same rules as IsModuleToBeIgnored, using the CAP-main-only pattern.
        /// </summary>
        private bool IsModuleOnlyAvailableInCAPMainMode(LC1100Module module)
        {
            if (null == module || string.IsNullOrEmpty(mModulesOnlyAvailableInCAPMainMode))
            {
                return false;
            }

            Regex regexPattern = new Regex(mModulesOnlyAvailableInCAPMainMode);

            return regexPattern.IsMatch(module.ModuleType);
        }

        public List<LC1100Module> FindITypeSiblings(String moduleUniqueIdentifier)
        {
            return FindITypeSiblings(FindModule(moduleUniqueIdentifier));
        }

        /// <summary>
        /// Returns the I-type modules that share the given module's serial, including the module
        /// itself; empty when the module is not I-type or there is no driver or list. Each
        /// candidate is queried with two commands, so the cost grows with the module count.
        /// </summary>
        public List<LC1100Module> FindITypeSiblings(LC1100Module module, LC1100Module[] moduleList)
        {
            List<LC1100Module> _modules = new List<LC1100Module>();
            String iType = "";

            if (!(null != mDeviceDriver && null != moduleList) || !IsITypeModule(module, out iType))
            {
                return _modules;
            }

            foreach (LC1100Module tmpModule in moduleList)
            {
                if (IsITypeModule(tmpModule, out iType))
                {
                    // Siblings are grouped by serial only; their I-type names are not compared.
                    if (tmpModule.ModuleSerial == module.ModuleSerial)
                    {
                        _modules.Add(tmpModule);
                    }
                }
            }

            return _modules;
        }
        

        /// <summary>
        /// Uses a fresh snapshot of the driver's modules.
        /// </summary>
        public List<LC1100Module> FindITypeSiblings(LC1100Module module)
        {
            if (mDeviceDriver == null)
            {
                return FindITypeSiblings(module, null);
            }
            return FindITypeSiblings(module, mDeviceDriver.Modules.ToArray());
        }

        /// <summary>
        /// Resolves either a physical identifier or an I-type name, for example "IT:7" built from
        /// I-type "IT" and serial "7", to the master module; null when nothing matches.
        /// </summary>
        public LC1100Module FindITypeMaster(String moduleUniqueIdentifier)
        {
            LC1100Module module = FindModule(moduleUniqueIdentifier);
            // When the identifier is not a physical module it is compared against the I-type name
            // built from each module's type and serial.
            if (null == module)
            {

                String iType = "";

                String identifier = "";
                // Every module is queried for its I-type here, so resolving a name costs two
                // commands per module until one matches.
                foreach (LC1100Module tempModule in mDeviceDriver.Modules.ToArray())
                {
                    if (IsITypeModule(tempModule, out iType))
                    {
                        identifier = BuildModuleUniqueIdentifier(iType, tempModule.ModuleSerial);
                        if (identifier.Equals(moduleUniqueIdentifier.Replace("-R:", ":")))
                        {
                            // The first module whose built name matches leads to its sibling
                            // group's master.
                            return FindITypeMaster(tempModule);
                        }
                    }
                }
            }
            else
            {
                return FindITypeMaster(module);
            }

            return null;
        }

        public LC1100Module FindITypeMaster(LC1100Module itypeModule)
        {
            List<LC1100Module> siblings = FindITypeSiblings(itypeModule);

            // With no siblings, or when the module is not I-type, there is no master.
            if(0==siblings.Count)
            {
                return null;
            }

            LCReplyData data;

            foreach (LC1100Module module in siblings)
            {
                
                try
                {
                    data = mDeviceDriver.Send(module, "MOMO?");
                }
                catch 
                {
                    return null;
                }

                // The master is the sibling whose MOMO? reply is exactly "1"; the first send that
                // throws ends the search with null.
                if(data.IsAcceptedCommand && "1"==data.Reply)
                {
                    return module;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Never returns null: a missing driver or an exception produces a ReplyError reply with a
        /// localized text, and a lost instrument gets the connection-lost text. mDeviceReplyError
        /// mirrors the error text or stays empty.
        /// </summary>
        protected LCReplyData DeviceDriverSend(LC1100Module module, String command)
        {
            mDeviceReplyError = "";

            LCReplyData data = null;

            if (null == mDeviceDriver)
            {
                data = new LCReplyData();
                data.CodeDescriptionLocalized = Strings.FWUpdateError;
                data.Type = LCReplyData.ReplyType.ReplyError;
                return data;
            }

            try
            {
                data = mDeviceDriver.Send(module, command);

                // A rejected reply is still returned as received, with its description recorded.
                if (!data.IsAcceptedCommand)
                {
                    mDeviceReplyError = data.CodeDescriptionLocalized;
                }

            }
            catch (InstrumentInvalidException)
            {
                data = new LCReplyData();
                data.CodeDescriptionLocalized = Strings.FWUpdateErrorConnectionLost;
                mDeviceReplyError = Strings.FWUpdateErrorConnectionLost;
                data.Type = LCReplyData.ReplyType.ReplyError;

            }
            catch
            {
                data = new LCReplyData();
                data.CodeDescriptionLocalized = Strings.FWUpdateError;
                mDeviceReplyError = Strings.FWUpdateError;
                data.Type = LCReplyData.ReplyType.ReplyError;
            }

            return data;
        }

        /// <summary>
        /// A module that cannot be found becomes InternalError in the overload below.
        /// </summary>
        public LCFWUpdateStepResult FirmwareFileDownload(String moduleUniqueIdentifier, String firmwareFileName)
        {
            return FirmwareFileDownload(FindModule(moduleUniqueIdentifier), firmwareFileName);
        }

        /// <summary>
        /// Needs a driver, a module, a link and a file name. Results are InternalError,
        /// NotConnected, Failed for a missing name, a false return or an exception, and Succeeded
        /// otherwise.
        /// </summary>
        public LCFWUpdateStepResult FirmwareFileDownload(LC1100Module myLCModule, String firmwareFileName)
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                if (null == mDeviceDriver || null == myLCModule)
                {
                    trace.WriteLn("ERROR: Device driver or module is null", TraceEventType.Error);
                    return LCFWUpdateStepResult.InternalError;
                }

                if (!Connected)
                {
                    trace.WriteLn("ERROR: Not connected", TraceEventType.Error);
                    return LCFWUpdateStepResult.NotConnected;
                }

                if (!string.IsNullOrEmpty(firmwareFileName))
                {
                    try
                    {
                        trace.WriteLn(string.Format("Filename: {0}, module {1}", firmwareFileName, myLCModule.ModuleUniqueIdentifier));
                        trace.Write("Calling DeviceDriver.FirmwareFileDownload() ... ");

                        // The driver's boolean result is mapped to Succeeded or Failed.
                        if (DeviceDriver.FirmwareFileDownload(myLCModule, firmwareFileName))
                        {
                            trace.WriteLn("Succeeded");
                            return LCFWUpdateStepResult.Succeeded;
                        }
                        else
                        {
                            trace.WriteLn("ERROR", TraceEventType.Error);
                            return LCFWUpdateStepResult.Failed;
                        }
                        
                    }
                    catch
                    {
                        trace.WriteLn("ERROR: Caught expection", TraceEventType.Error);
                        return LCFWUpdateStepResult.Failed;
                    }
                }

                trace.WriteLn("ERROR: Filename not defined", TraceEventType.Error);
                return LCFWUpdateStepResult.Failed;
            }
        }

        /// <summary>
        /// Boots a module into main firmware and waits until it is visible again; the identifier
        /// may be a physical one or an I-type name. Returns Succeeded at once when it already runs
        /// main, InternalError when no module is found or the command is refused, NotConnected on a
        /// lost link, and Failed if it does not reappear.
        /// </summary>
        public LCFWUpdateStepResult BootMainSystem(String moduleUniqueIdentifier)
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                trace.WriteLn("ModuleUniqueIdentifier: " + moduleUniqueIdentifier);

                if (null == DeviceDriver)
                {
                    trace.WriteLn("Error: Device driver is null", TraceEventType.Error);
                    return LCFWUpdateStepResult.InternalError;
                }

                if (!Connected)
                {
                    trace.WriteLn("Error: Not connected", TraceEventType.Error);
                    return LCFWUpdateStepResult.NotConnected;
                }

                // Folded first so that the wait after the boot looks for the main-mode form.
                moduleUniqueIdentifier = moduleUniqueIdentifier.Replace("-R:", ":");

                LC1100Module module = FindModule(moduleUniqueIdentifier);
                String iTypeName = "";

                if (null == module)
                {
                    // An I-type name is resolved to its master, so the boot command goes to that
                    // module.
                    module = FindITypeMaster(moduleUniqueIdentifier);
                }

                if (null == module)
                {
                    trace.WriteLn("Error: Module is null", TraceEventType.Error);
                    return LCFWUpdateStepResult.InternalError;
                }

                // A module already in main mode is left alone and reported as succeeded.
                if (!module.IsMainSystemActive)
                {
                    bool wasCAP = module.IsClusterAccessPoint;
                    bool iType = IsITypeModule(module, out iTypeName);

                    // The module list is refreshed before the boot so that ConnectAfterReboot
                    // knows which modules must come back.
                    FillModuleList(ref mModuleUniqueIdentifiers, true, false);

                    try
                    {
                        LCReplyData data;

                        // Hosted devices get a different boot command argument than other modules;
                        // the reply is checked the same way.
                        if (IsHostedModuleDevice(module))
                        {
                            trace.WriteLn(String.Format("Send({0}, BOOT:XFER 0,0", module.ModuleUniqueIdentifier));
                            data = mDeviceDriver.Send(module, "BOOT:XFER 0,0");
                        }
                        else
                        {
                            trace.WriteLn(String.Format("Send({0}, BOOT:XFER 4,0", module.ModuleUniqueIdentifier));
                            data = mDeviceDriver.Send(module, "BOOT:XFER 4,0");
                        }
                        // The module reference is dropped because the object no longer matches the
                        // module after it reboots; it is found again by identifier.
                        module = null;

                        // A refused command returns before any wait; an accepted one always waits
                        // at least 20 s.
                        if (!data.IsAcceptedCommand)
                        {
                            trace.WriteLn("Error: Command not accepted", TraceEventType.Error);
                            return LCFWUpdateStepResult.InternalError;
                        }
                    }
                    catch (InstrumentInvalidException)
                    {
                        // A lost instrument during the send goes to the connection-lost handling
                        // and returns NotConnected.
                        trace.WriteLn("Error: Not connected", TraceEventType.Error);
                        InvokeConnectionLostIfApplicable();
                        return LCFWUpdateStepResult.NotConnected;
                    }
                    catch
                    {
                        trace.WriteLn("Error: Unknown error", TraceEventType.Error);
                        return LCFWUpdateStepResult.InternalError;
                    }

                    // For the access point or an I-type module, 40 s pass in total before
                    // reconnecting starts.
                    DoWait(20.0);

                    // Rebooting the cluster access point or an I-type module drops the instrument
                    // connection, so the code disconnects, waits, then reconnects for up to 200 s.
                    if (wasCAP || iType)
                    {
                        InternalDisconnect();
                        DoWait(20.0);
                        // The result of this reconnect is ignored; DoWaitForModule below decides
                        // success.
                        ConnectAfterReboot(200.0);
                    }

                    // After the reboot the module must appear again within 60 s, either under its
                    // identifier or through its I-type master.
                    if (!DoWaitForModule(60.0, moduleUniqueIdentifier))
                    {
                        trace.WriteLn("Error: Module didn't reappear in time", TraceEventType.Error);
                        return LCFWUpdateStepResult.Failed; // Didn't reappear
                    }
                }
                trace.WriteLn("Return value: Succeeded");
            }
            return LCFWUpdateStepResult.Succeeded;
        }

        /// <summary>
        /// Counterpart of BootMainSystem for resident firmware; it sends through DeviceDriverSend,
        /// waits 15 s instead of 20 s, and fails with Timeout when the reconnect times out.
        /// </summary>
        public LCFWUpdateStepResult BootResidentSystem(String moduleUniqueIdentifier)
        {
            using (LCTrace trace = new LCTrace("LCFWUpdate"))
            {
                trace.WriteLn("ModuleUniqueIdentifier: " + moduleUniqueIdentifier);

                if (null == DeviceDriver)
                {
                    trace.WriteLn("Error: Device driver is null", TraceEventType.Error);
                    return LCFWUpdateStepResult.InternalError;
                }

                if (!Connected)
                {
                    trace.WriteLn("Error: Not connected", TraceEventType.Error);
                    return LCFWUpdateStepResult.NotConnected;
                }

                moduleUniqueIdentifier = moduleUniqueIdentifier.Replace("-R:", ":");

                LC1100Module module = FindModule(moduleUniqueIdentifier);
                String iTypeName = "";

                if (null == module)
                {
                    module = FindITypeMaster(moduleUniqueIdentifier);
                }

                if (null == module)
                {
                    trace.WriteLn("Error: Module is null", TraceEventType.Error);
                    return LCFWUpdateStepResult.InternalError;
                }

                if (!module.IsResidentSystemActive)
                {
                    bool wasCAP = module.IsClusterAccessPoint;
                    bool iType = IsITypeModule(module, out iTypeName);

                    // For an I-type module the wait after booting uses the I-type name, because
                    // the physical identifier may change when it restarts in resident mode.
                    if (iType)
                    {
                        moduleUniqueIdentifier = BuildModuleUniqueIdentifier(iTypeName, module.ModuleSerial);
                    }

                    FillModuleList(ref mModuleUniqueIdentifiers, true, false);

                    LCReplyData data;

                    if (IsHostedModuleDevice(module))
                    {
                        trace.WriteLn(String.Format("Send({0}, BOOT:XFER 0,1", module.ModuleUniqueIdentifier));
                        // DeviceDriverSend is used here instead of a direct send, so exceptions
                        // arrive as ReplyError replies that are checked below.
                        data = DeviceDriverSend(module, "BOOT:XFER 0,1");
                    }
                    else
                    {
                        trace.WriteLn(String.Format("Send({0}, BOOT:XFER 2,1", module.ModuleUniqueIdentifier));
                        data = DeviceDriverSend(module, "BOOT:XFER 2,1");
                    }
                    module = null;

                    // CommandError is only made by DeviceDriverSend on an exception or a missing
                    // driver, so it is handled as a possible lost connection.
                    if (LCReplyData.ReplyType.ReplyError == data.Type)
                    {
                        trace.WriteLn("Error: Reply impossible", TraceEventType.Error);

                        InvokeConnectionLostIfApplicable();
                        return LCFWUpdateStepResult.DeviceReplyError;
                    }

                    if (!data.IsAcceptedCommand)
                    {
                        trace.WriteLn("Error: Command not accepted", TraceEventType.Error);
                        return LCFWUpdateStepResult.DeviceReplyError;
                    }

                    DoWait(15.0);

                    if (wasCAP || iType)
                    {

                        InternalDisconnect();
                        DoWait(15.0);
                        // Unlike BootMainSystem, a reconnect timeout here fails the step at once.
                        if (InstrumentConnectResult.Timeout == ConnectAfterReboot(200.0))
                        {
                            trace.WriteLn("Error: Timeout", TraceEventType.Error);
                            return LCFWUpdateStepResult.Timeout;
                        }
                    }

                    // The wait uses the I-type name for I-type modules, as set above, and the
                    // folded identifier otherwise.
                    if (!DoWaitForModule(60.0, moduleUniqueIdentifier))
                    {
                        trace.WriteLn("Error: Module didn't reappear in time", TraceEventType.Error);
                        return LCFWUpdateStepResult.Failed; // Didn't reappear
                    }
                }
                trace.WriteLn("Return value: Succeeded");
            }
            return LCFWUpdateStepResult.Succeeded;
        }

        /// <summary>
        /// Restarts a module running main firmware, or boots it to main if it is not, then waits
        /// for it like the boot methods. There is no connection check before the lookups; a module
        /// that cannot be found gives InternalError.
        /// </summary>
        public LCFWUpdateStepResult RebootModule(String moduleUniqueIdentifier)
        {
            if (null == DeviceDriver)
            {
                return LCFWUpdateStepResult.InternalError;
            }

            moduleUniqueIdentifier = moduleUniqueIdentifier.Replace("-R:", ":");


            LC1100Module module = FindModule(moduleUniqueIdentifier);
            String iTypeName = "";

            if (null == module)
            {
                module = FindITypeMaster(moduleUniqueIdentifier);
            }

            if (null == module)
            {

                System.Diagnostics.Debug.WriteLine("**** RebootModule: Could not find module");

                return LCFWUpdateStepResult.InternalError;
            }


            // Both flags are read before the reset, while the module object still matches the
            // module.
            bool wasCAP = module.IsClusterAccessPoint;
            bool iType = IsITypeModule(module, out iTypeName);

            // A module that is not in main mode is booted to main instead of being reset.
            if (!module.IsMainSystemActive)
            {
                // BootMainSystem does the reboot and the waiting in this case; no reset command is
                // sent.
                return BootMainSystem(moduleUniqueIdentifier);
                 
            }

            try
            {
                LCReplyData data = mDeviceDriver.Send(module, "BOOT:RSET 0");
                module = null;

                if (!data.IsAcceptedCommand)
                {

                    System.Diagnostics.Debug.WriteLine("**** RebootModule: " + data.ToString());

                    return LCFWUpdateStepResult.InternalError;
                }
            }
            catch (InstrumentInvalidException)
            {
                InvokeConnectionLostIfApplicable();
                return LCFWUpdateStepResult.NotConnected;
            }
            catch (Exception ex)
            {

                System.Diagnostics.Debug.WriteLine("**** Caught exception in RebootModule: " + ex.Message);
                return LCFWUpdateStepResult.InternalError;
            }


            // Same timing as BootResidentSystem: 15 s, then for the access point or an I-type
            // module a disconnect, 15 s more and a reconnect for up to 200 s whose result is
            // ignored.
            DoWait(15.0);

            if (wasCAP || iType)
            {
                InternalDisconnect();
                DoWait(15.0);
                ConnectAfterReboot(200.0);
            }

            if (!DoWaitForModule(60.0, moduleUniqueIdentifier))
            {
                return LCFWUpdateStepResult.Failed; // Didn't reappear
            }

            return LCFWUpdateStepResult.Succeeded;
        }

        /// <summary>
        /// Unhooks the connection's state handler, ignoring errors, then clears the driver.
        /// </summary>
        protected void ReleaseEventHandlers()
        {
            if (null != mConnection)
            {
                try
                {
                    mConnection.StateChanged -= mConnection_StateChanged;
                }
                catch
                {
                }

            }

            // Setting the driver to null through the property detaches its handler, disposes the
            // locker if connected, and clears the identifier list.
            DeviceDriver = null;
        }
        /// <summary>
        /// Tasks are removed first, which detaches their handlers and disposes them, before the
        /// driver handlers and the base class are released.
        /// </summary>
        public void Dispose()
        {
            ClearTaskList();

            ReleaseEventHandlers();

            base.Dispose();
        }

		#endregion
    }
}
