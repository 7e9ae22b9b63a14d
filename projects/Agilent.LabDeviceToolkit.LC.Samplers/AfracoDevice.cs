/*
 * Wraps a fraction collector module and turns its settings into device command strings sent
 * through the driver. Initialize works out the module's version from its type and options, and
 * decides once whether it is a generic fraction collector. Almost every getter and setter then
 * branches on that flag: either short classic queries whose replies are split on ';', or list
 * queries against named remote services. In a cluster, a slave sends most list queries and the
 * active-module switch to the cluster master, which it finds by scanning the driver's modules.
 * Cluster state, index, master and the fraction collector list are cached per instance and cleared
 * together by three cluster event codes.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Lct = Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;
using SamplerNeedleState = Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.ICL_Sampler.SamplerNeedleState;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Container class that provides major functionality to handle an Afraco device .
    /// </summary>
    public class AfracoDevice : SamplerDevice
    {
        #region Member
        /// <summary>
        /// Created in Initialize before base initialization runs, is handed this device, and is
        /// exposed through Door.
        /// </summary>
        AfracoDoor _door;
        /// <summary>
        /// Matched against Module.ModuleType in NeedleState; a type containing either number is
        /// enough to report the needle as fine without asking the device.
        /// </summary>
        private const string _fractionBoxTypeNumberRegex = "G9352|G7166";
        /// <summary>
        /// Cache for Version. Unknown also means 'not yet determined', so a module that resolves to
        /// Unknown is evaluated again on every read. GetVersion only inspects the module's type and
        /// options, so this sends no command.
        /// </summary>
        private AfracoVersion _version = AfracoVersion.Unknown;

        /// <summary>
        /// Event code numbers still awaited. AfracoDevice_OnEvent removes each code as it arrives,
        /// and WaitForEvents spins until the list is empty.
        /// </summary>
        private List<int> _eventNumbersToWaitFor = new List<int>();
        private string _previousPeakDetectorList = "";
        private string _previousModulesWithVolumeControlList = "";

        private bool _autoClearAndRestoreClusterPartnerList = false;

        //generic FC stuff
        private bool _isGenericFractionCollector = false;
        /// <summary>
        /// Created lazily by GetLCRemoteService and bound to this module only; a slave that needs
        /// its master's remote service builds a separate LCRemoteService instead.
        /// </summary>
        private LCRemoteService _lcRemoteService = null;
        /// <summary>
        /// Maps the logical names used in this class (PeakDetection, AFC_Cluster,
        /// PeakDetectionFallback, WaitVolume) to the service names the device uses; it is filled in
        /// Initialize according to version. A lookup with any other key throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, string> _remoteServiceNames = new Dictionary<string, string>();
        /// <summary>
        /// Snapshot taken by StopAllGenericFCRemoteServices: each service name with the servers it
        /// had configured, replayed later by RestorePreviouslyStoppedGenericFCRemoteServices. Only
        /// services with at least one configured server are stored.
        /// </summary>
        private Dictionary<string, List<string>> _configuredServersForRestore = new Dictionary<string, List<string>>();

        /// <summary>
        /// Raised by RaiseTurnOffPump before running pumps are switched off; a handler can veto by
        /// setting Abort on the arguments.
        /// </summary>
        public event EventHandler<SamplerDevice.UserInteractionEventArgs> OnTurnOffPumpRequired;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AfracoDevice" /> class using driver and module.
        /// </summary>
        /// <param name="deviceDriver">The device driver.</param>
        /// <param name="module">The module.</param>
        public AfracoDevice(IxteVexDevDrv deviceDriver, LC1100Module module)
            : base(deviceDriver, module)
        {
            // Both constructors end in Initialize, so creating an instance can already query the
            // device (the generic-collector probe) and subscribes to its events. The cluster
            // lookups below create throwaway instances and pay that cost each time.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AfracoDevice" /> class using instrument control and module.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="module">The module.</param>
        public AfracoDevice(LCBase.InstrumentControl instrument, LC1100Module module) : base (instrument, module)
        {
            Initialize();
        }

        /// <summary>
        /// Clone current instance
        /// </summary>
        /// <returns><see cref="AfracoDevice"/></returns>
        public AfracoDevice Clone()
        {
            // Builds a new instance over the same driver and module rather than copying fields, so
            // cluster caches and the fraction collector list start empty and Initialize runs
            // again.
            return new AfracoDevice(DeviceDriver, Module);
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        protected void Initialize()
        {
            // Order: door, base initialization, service name map, generic-collector detection,
            // event subscription. A second call on the same instance would throw, because
            // Dictionary.Add rejects keys already present in _remoteServiceNames.
            _door = new AfracoDoor(this);
            base.Initialize();

            // The generic versions (Hathi, FractionBox and both Cellarius kinds) get
            // PeakDetection_2 and FC_Cluster. Every other version, including Unknown, keeps the
            // older names PeakDetection and AFC_Cluster.
            switch (Version)
            {
                case AfracoVersion.Hathi:
                case AfracoVersion.FractionBox:
                    _remoteServiceNames.Add("PeakDetection", "PeakDetection_2");
                    _remoteServiceNames.Add("AFC_Cluster", "FC_Cluster");
                    break;
                case AfracoVersion.CellariusPreparative:
                case AfracoVersion.CellariusAnalytical:
                    _remoteServiceNames.Add("PeakDetection", "PeakDetection_2");
                    _remoteServiceNames.Add("AFC_Cluster", "FC_Cluster");
                    break;
                default:
                    _remoteServiceNames.Add("PeakDetection", "PeakDetection");
                    _remoteServiceNames.Add("AFC_Cluster", "AFC_Cluster");
                    break;
            }
            // Added for every version, so the fallback always points at the older peak detection
            // name; for older versions the primary and fallback names are the same.
            _remoteServiceNames.Add("PeakDetectionFallback", "PeakDetection");
            _remoteServiceNames.Add("WaitVolume", "WaitVolume");

            // Computed once per instance and never refreshed. For modules that neither version nor
            // options identify, this sends a probe command.
            _isGenericFractionCollector = GetIsGenericFractionCollector();

            // Subscribed to OnEvent so that the cluster caches and the tray configuration
            // notifications follow device events.
            OnEvent += AfracoDevice_OnEvent;
        }

        /// <summary>
        /// Gets the Afraco door.
        /// </summary>
        public AfracoDoor Door
        {
            get
            {
                return _door;
            }
        }

        /// <summary>
        /// Gets the state of the needle.
        /// </summary>
        public SamplerNeedleState NeedleState
        {
            get
            {
                AfracoVersion version = Version;
                // A new Regex is built on each read. A type matching G9352 or G7166, or any
                // generic version, returns ES_AFC_NEEDLE_OK at once; only the remaining modules
                // ask the device through GetNeedleState.
                if (new Regex(_fractionBoxTypeNumberRegex).IsMatch(Module.ModuleType) || version == AfracoVersion.Hathi || version == AfracoVersion.FractionBox || version == AfracoVersion.CellariusPreparative || version == AfracoVersion.CellariusAnalytical)
                {
                    return SamplerNeedleState.ES_AFC_NEEDLE_OK;
                }
                return GetNeedleState();
            }
        }

        /// <summary>
        /// Gets the version of the AFC.
        /// </summary>
        /// <value>
        /// The version of the AFC.
        /// </value>
        public AfracoVersion Version
        {
            get 
            {
                if (_version == AfracoVersion.Unknown)
                {
                    _version = GetVersion();
                }

                return _version;
            }
        }

        /// <summary>
        /// Gets the state of the initialization.
        /// </summary>
        public AfracoInitializationState InitializationState
        {
            get
            {
                // Not cached: each read queries the device ready state again, so two reads in one
                // expression can see different states.
                return GetInitializationState();
            }
        }

        /// <summary>
        /// Gets the list of possible peak detector names.
        /// </summary>
        /// <returns>List of possible names</returns>
        public List<string> PossiblePeakDetectors
        {
            get 
            {
                // This and the similar list properties below run their query on every read and
                // return a new list; only ConfiguredFractionCollectors keeps a cached copy.
                return GetPossiblePeakDetectors();
            }
        }

        /// <summary>
        /// Gets the configured peak detectors.
        /// </summary>
        /// <returns>Configured AFC peak detectors</returns>
        public List<string> ConfiguredPeakDetectors
        {
            get 
            { 
                return GetConfiguredPeakDetectors();
            }
        }

        /// <summary>
        /// Gets the list of possible modules with volume control names.
        /// </summary>
        /// <returns>List of possible names</returns>
        public List<string> PossibleModulesWithVolumeControl
        {
            get 
            {
                return GetPossibleModulesWithVolumeControl();
            }
        }

        /// <summary>
        /// Gets the possible selection valves.
        /// </summary>
        /// <returns>List of possible valve names</returns>
        public List<string> PossibleSelectionValves
        {
            get 
            {
                return GetPossibleSelectionValves();
            }
        }

        /// <summary>
        /// Gets the configured modules with volume control.
        /// </summary>
        /// <returns>Configured AFC modules with volume control</returns>
        public List<string> ConfiguredModulesWithVolumeControl
        {
            get 
            { 
                return GetConfiguredModulesWithVolumeControl();
            }
        }

        /// <summary>
        /// Gets the list of possible fraction collectors.
        /// </summary>
        /// <returns>List of possible names</returns>
        public List<string> PossibleFractionCollectors
        {
            get 
            {
                return GetPossibleFractionCollectors();
            }
        }

        /// <summary>
        /// Cache behind ConfiguredFractionCollectors; null means not loaded. It is cleared by the
        /// cluster events in AfracoDevice_OnEvent, not by SetConfiguredFractionCollectors.
        /// </summary>
        List<string> configuredFractionCollectors = null;

        /// <summary>
        /// Gets the configured fraction collectors.
        /// </summary>
        /// <returns>Configured AFC fraction collectors</returns>
        public List<string> ConfiguredFractionCollectors
        {
            get 
            {
                if (configuredFractionCollectors != null)
                {
                    // Returns the cached list instance itself, so a caller that changes it also
                    // changes what later reads, ClusterState and GetFCClusterIndex see.
                    return configuredFractionCollectors;
                }

                configuredFractionCollectors = GetConfiguredFractionCollectors();
                return configuredFractionCollectors;
            }
        }

        /// <summary>
        /// Gets or sets the configured selection valve.
        /// </summary>
        /// <value>
        /// The configured selection valve name.
        /// </value>
        public string ConfiguredSelectionValve
        {
            get 
            { 
                return GetConfiguredSelectionValve();
            }

            set
            {
                // The bool result of SetConfiguredSelectionValve is discarded here; calling the
                // method directly returns it.
                SetConfiguredSelectionValve(value);
            }
        }

        /// <summary>
        /// Gets the missing can partners.
        /// </summary>
        /// <returns>List of missing CAN partner names</returns>
        public List<string> MissingCANPartners
        {
            get 
            {
                return GetMissingCANPartners();
            }
        }

        /// <summary>
        /// Gets the opto sensor counter value for the blob sensor. 
        /// This value can be used to calculate the volume using 
        /// the fixed size of a drop.
        /// </summary>
        public int DelaySensorCounts
        {
            get
            {
                return GetDelaySensorCounts();
            }
        }

        /// <summary>
        /// Gets the vial filling mode.
        /// </summary>
        /// <returns>Configured vial filling mode</returns>
        public AfracoVialFillingMode VialFillingMode
        {
            get 
            {
                return GetVialFillingMode();
            }
        }

        /// <summary>
        /// Reads the pusher module state. Only available for preparative Scale and for modules that have been initialized.
        /// </summary>
        public AfracoPusherState PusherState
        {
            get
            {
                // Only an accepted reply of exactly "1" means installed. Any other accepted reply
                // counts as not installed, while a missing or rejected reply gives Unknown.
                LCReplyData reply = SendCommandSynchronously("PINS?");
                if (reply == null || !reply.IsAcceptedCommand)
                {
                    return AfracoPusherState.Unknown;
                }

                if (reply.Reply.Equals("1"))
                {
                    return AfracoPusherState.Installed;
                }
                else
                    return AfracoPusherState.NotInstalled;
            }
        }

        /// <summary>
        /// Cluster caches shared by ClusterState, GetGenericFCClusterState, GetFCClusterIndex and
        /// GetClusterMaster. The values Undefined, -1 and null mean 'not yet determined'; the
        /// cluster events reset all three together.
        /// </summary>
        private AfracoClusterState clusterState = AfracoClusterState.Undefined;
        private int clusterIndex = -1;
        private LC1100Module clusterMaster = null;

        /// <summary>
        /// Gets the cluster state.
        /// </summary>
        /// <value>
        /// The cluster state.
        /// </value>
        public AfracoClusterState ClusterState
        {
            get
            {
                // Only GetGenericFCClusterState fills this cache. The fallback answer computed
                // below from the remote service is returned without being stored, so it is
                // computed again on each read.
                if (clusterState != AfracoClusterState.Undefined)
                {
                    return clusterState;
                }

                if (DeviceDriver == null || Module == null)
                {
                    return AfracoClusterState.NotClustered;
                }

                AfracoClusterState newClusterState;
                // Answered by the ACT:FRACCOL:CLUSTER:ACTIVE? query. The remote service list
                // decides only when the device does not accept that command.
                if (GetGenericFCClusterState(out newClusterState))
                {
                    return newClusterState;
                }

                LCRemoteService rc = GetLCRemoteService();
                List<string> configuredPartners = rc.ConfiguredPartners;
                Dictionary<string, List<string>> configuredServers = rc.ConfiguredServers;
                // Fallback rule: no configured fraction collectors means NotClustered; otherwise
                // the first entry is the master. Example: with the list [M, S], module S reads
                // ClusterSlave and module M reads ClusterMaster. A module that is not in the list
                // at all also gets ClusterSlave.
                List<string> configuredClients = ConfiguredFractionCollectors;
                if (configuredClients.Count == 0)
                {
                    return AfracoClusterState.NotClustered;
                }

                //Master is always on top of list
                if (configuredClients[0] == Module.ModuleUniqueIdentifier)
                {
                    return AfracoClusterState.ClusterMaster;
                }

                return AfracoClusterState.ClusterSlave;
            }
        }

        /// <summary>
        /// Gets/Sets the length of the arm in [mm]
        /// </summary>
        public double ArmLength
        {
            get 
            { 
                return GetArmLength();
            }

            set 
            { 
                // The setter drops the reply, so a rejected ALEN command is not reported to the
                // caller.
                SetArmLength(value);
            }
        }

        #region Generic FC
        /// <summary>
        /// Gets a value indicating whether this instance is generic fraction collector.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is generic fraction collector; otherwise, <c>false</c>.
        /// </value>
        public bool IsGenericFractionCollector { get { return _isGenericFractionCollector; } }

        /// <summary>
        /// Three tests, cheapest first: the version, then the module options, then a probe query.
        /// If the device accepts FRACCOL:PEAKDET1:PARAM?, the module is taken as generic even when
        /// version and options say nothing.
        /// </summary>
        private bool GetIsGenericFractionCollector()
        {
            AfracoVersion version = GetVersion();
            
            if (version == AfracoVersion.Hathi ||
                version == AfracoVersion.FractionBox ||
                version == AfracoVersion.CellariusPreparative || 
                version == AfracoVersion.CellariusAnalytical)
            {
                return true;
            }

            if (Module.ModuleOptions.Contains("HathiFracCol") ||
                Module.ModuleOptions.Contains("FractionBox"))
            {
                return true;
            }

            //is the command available
            LCReplyData reply = SendCommandSynchronously("FRACCOL:PEAKDET1:PARAM?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is recovery cluster member.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is recovery cluster member; otherwise, <c>false</c>.
        /// </value>
        public bool IsRecoveryClusterMember { get { return GetIsRecoveryClusterMember(); } }

        /// <summary>
        /// Only an accepted reply of exactly "1" counts. A rejected command, a missing reply or any
        /// other value gives false.
        /// </summary>
        private bool GetIsRecoveryClusterMember()
        {
            //is the command available
            LCReplyData reply = SendCommandSynchronously("FRACCOL:RECOVERY?");
            if (reply != null && reply.IsAcceptedCommand && reply.Reply =="1")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Overload for callers that need only the state; the index is discarded.
        /// </summary>
        private bool GetGenericFCClusterState(out AfracoClusterState clusterState)
        {
            int dummy;
            return GetGenericFCClusterState(out clusterState, out dummy);
        }

        /// <summary>
        /// Returns true when the state is known, either from the cache or from an accepted
        /// ACT:FRACCOL:CLUSTER:ACTIVE? reply. On false the outs are NotClustered and -1 and nothing
        /// is cached. A cache hit returns the stored index, which is -1 for slaves and for
        /// NotClustered.
        /// </summary>
        private bool GetGenericFCClusterState(out AfracoClusterState clusterState, out int index)
        {
            if (this.clusterState != AfracoClusterState.Undefined)
            {
                clusterState = this.clusterState;
                index = this.clusterIndex;
                return true;
            }

            clusterState = AfracoClusterState.NotClustered;
            index = -1;
            if (DeviceDriver == null || Module == null)
            {
                return false;
            }

            LCReplyData reply = DeviceDriver.Send(Module, "ACT:FRACCOL:CLUSTER:ACTIVE?");
            if (reply.IsAcceptedCommand)
            {
                // Reply mapping: "0" gives NotClustered, with out index 0 but a cached index of
                // -1. A negative number gives ClusterSlave. Zero in another form or a positive
                // number, say 2, gives ClusterMaster with 2 stored in clusterIndex. Text that does
                // not parse gives NotClustered.
                if (reply.Reply == "0")
                {
                    clusterState = AfracoClusterState.NotClustered;
                    this.clusterState = clusterState;
                    index = 0;
                    clusterIndex = -1;
                    return true;
                }

                int result = 0;
                if (int.TryParse(reply.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                {
                    index = result;
                    if (result < 0)
                    {
                        clusterState = AfracoClusterState.ClusterSlave;
                        clusterIndex = -1;
                    }
                    else
                    {
                        clusterState = AfracoClusterState.ClusterMaster;
                        this.clusterIndex = result;
                    }
                }
                else
                {
                    clusterState = AfracoClusterState.NotClustered;
                }
                // Stored even for NotClustered, so later calls answer from the cache without
                // querying until a cluster event clears it.
                this.clusterState = clusterState;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the index this module uses in FRACCOL:CLUSTER:ACTIVE. A cached non-negative index
        /// wins, and a master is always 1. Otherwise the index is the module's position in the
        /// configured fraction collector list plus 2, and it is cached. Example: list [M, A, B]
        /// read on B gives 2 + 2 = 4. Returns false with -1 when the module is not in the list.
        /// </summary>
        private bool GetFCClusterIndex(AfracoClusterState clusterState, out int index)
        {
            if (this.clusterIndex > -1)
            {
                index = this.clusterIndex;
                return true;
            }
            
            if (clusterState == AfracoClusterState.ClusterMaster)
            {
                index = 1;
                return true;
            }

            List<string> clients = ConfiguredFractionCollectors;
            if (clients.Count == 0 || !clients.Contains(Module.ModuleUniqueIdentifier))
            {
                index = -1;
                return false;
            }

            this.clusterIndex = clients.IndexOf(Module.ModuleUniqueIdentifier) + 2;
            index = this.clusterIndex;
            return true;
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// Returns the AFC version.
        /// </summary>
        /// <returns></returns>
        private AfracoVersion GetVersion()
        {
            return GetVersion(Module);
        }

        /// <summary>
        /// Returns the AFC version.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        private static AfracoVersion GetVersion(LC1100Module module)
        {
            // The checks run in a fixed order and the first match wins: type numbers for Hathi and
            // both Cellarius kinds, then the PS, AS and MS options, and FractionBox last. Example:
            // a module whose type contains G7166 but whose options contain PS resolves to
            // PreperativeScale. A null module gives Unknown.
            if (module != null)
            {
                //10431/7158  Hathi preperative
                //35942/7159  Hathi analytical
                //37002,37001 Microscale (G7168A/G7169A)
                if (new Regex("G7158|G7159|G7169").IsMatch(module.ModuleType) ||
                    module.ModuleOptions.Contains("HathiFracCol"))
                {
                    return AfracoVersion.Hathi;
                }

                //37255 Cellarius Analytical / very short drops analytical
                if (new Regex("[GK]1364F|[GK]5664[B]").IsMatch(module.ModuleType))
                {
                    return AfracoVersion.CellariusAnalytical;
                }

                //37256 Cellarius Preparative
                if (new Regex("[GK]1364E").IsMatch(module.ModuleType))
                {
                    return AfracoVersion.CellariusPreparative;
                }

                if (module.ModuleOptions.Contains("PS"))
                    return AfracoVersion.PreperativeScale;

                if (module.ModuleOptions.Contains("AS"))
                    return AfracoVersion.AnalyticalScale;

                if (module.ModuleOptions.Contains("MS"))
                    return AfracoVersion.MicroScale;

                if (module.ModuleOptions.Contains("FractionBox") ||
                    new Regex("G7166").IsMatch(module.ModuleType))
                {
                    return AfracoVersion.FractionBox;
                }
            }

            return AfracoVersion.Unknown;
        }

        /// <summary>
        /// Gets the LC remote service.
        /// </summary>
        /// <returns></returns>
        private LCRemoteService GetLCRemoteService()
        {
            // Created on first use and then reused, always for this instance's own module.
            if (_lcRemoteService == null)
            {
                _lcRemoteService = new LCRemoteService(DeviceDriver, Module);
            }
            
            return _lcRemoteService;
        }

        /// <summary>
        /// Gets the possible peak detectors.
        /// </summary>
        /// <returns></returns>
        private List<string> GetPossiblePeakDetectors()
        {
            List<string> possiblePeakDetectors = new List<string>();
            if (!_isGenericFractionCollector)
            {
                // Classic path: PCCP? returns names separated by ';', so "A;B" gives [A, B]. An
                // empty reply splits into one empty string, which the check on the first element
                // turns into an empty list.
                LCReplyData reply = SendCommandSynchronously("PCCP?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] options = reply.Reply.Split(';');
                    if (options != null && options.Length > 0 && !string.IsNullOrEmpty(options[0]))
                    {
                        possiblePeakDetectors.AddRange(options);
                    }
                }
            }
            else
            {
                string errorMessage;
                // The generic path asks this module itself (ignoreClusterState is true), never the
                // cluster master. If the version-specific service yields nothing, the older
                // PeakDetection name is tried; for older versions both names are the same, so the
                // second query repeats the first.
                GetRemoteClientPossibleServers(_remoteServiceNames["PeakDetection"], true, out possiblePeakDetectors, out errorMessage);
                if (possiblePeakDetectors != null && possiblePeakDetectors.Count == 0)
                {
                    GetRemoteClientPossibleServers(_remoteServiceNames["PeakDetectionFallback"], true, out possiblePeakDetectors, out errorMessage);
                }
            }

            return possiblePeakDetectors;
        }

        /// <summary>
        /// Gets the possible modules with volume control.
        /// </summary>
        /// <returns></returns>
        private List<string> GetPossibleModulesWithVolumeControl()
        {
            List<string> possibleWaitTimeClients = new List<string>();
            // Same pattern as the peak detector query, using PCCV? or the WaitVolume service. The
            // generic path also ignores the cluster state and has no fallback name.
            if (!_isGenericFractionCollector)
            {
                LCReplyData reply = SendCommandSynchronously("PCCV?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] options = reply.Reply.Split(';');
                    if (options != null && options.Length > 0 && !string.IsNullOrEmpty(options[0]))
                    {
                        possibleWaitTimeClients.AddRange(options);
                    }
                }
            }
            else
            {
                string errorMessage;
                GetRemoteClientPossibleServers(_remoteServiceNames["WaitVolume"], true, out possibleWaitTimeClients, out errorMessage);
            }
            
            return possibleWaitTimeClients;
        }

        /// <summary>
        /// Gets the possible fraction collectors.
        /// </summary>
        /// <returns></returns>
        private List<string> GetPossibleFractionCollectors()
        {
            List<string> possibleFractionCollectors = new List<string>();
            if (!_isGenericFractionCollector)
            {
                LCReplyData reply = SendCommandSynchronously("PCCF?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] options = reply.Reply.Split(';');
                    if (options != null && options.Length > 0 && !string.IsNullOrEmpty(options[0]))
                    {
                        possibleFractionCollectors.AddRange(options);
                    }
                }

            }
            else
            {
                string errorMessage;
                // Unlike the peak detector and volume queries, this generic query does not ignore
                // the cluster state, so on a slave the list comes from the cluster master.
                GetRemoteClientPossibleServers(_remoteServiceNames["AFC_Cluster"], out possibleFractionCollectors, out errorMessage);
            }

            return possibleFractionCollectors;
        }

        /// <summary>
        /// Gets the possible selection valves.
        /// </summary>
        /// <returns></returns>
        private List<string> GetPossibleSelectionValves()
        {
            List<string> possibleSelectionValves = new List<string>();

            if (!_isGenericFractionCollector)
            {
                LCReplyData reply = SendCommandSynchronously("PCCS?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] options = reply.Reply.Split(';');
                    if (options != null && options.Length > 0 && !string.IsNullOrEmpty(options[0]))
                    {
                        possibleSelectionValves.AddRange(options);
                    }
                }
            }
            else
            {
                string errorMessage;
                List<string> tempValves = new List<string>();
                // A generic collector may offer valves through either service, so both lists are
                // merged.
                GetRemoteClientPossibleServers("CanSlaveValve", out tempValves, out errorMessage);
                if (tempValves.Count > 0)
                {
                    possibleSelectionValves.AddRange(tempValves);
                }
                tempValves.Clear();

                GetRemoteClientPossibleServers("ValvePath_FCCluster", out tempValves, out errorMessage);
                // Valves already taken from CanSlaveValve are skipped and first-seen order is
                // kept. Example: CanSlaveValve gives [V1] and ValvePath_FCCluster gives [V1, V2];
                // the result is [V1, V2].
                if (tempValves.Count > 0)
                {
                    //union!;
                    foreach (string tempValve in tempValves)
                    {
                        if (!possibleSelectionValves.Contains(tempValve))
                        {
                            possibleSelectionValves.Add(tempValve);
                        }
                    }
                }
            }

            return possibleSelectionValves;
        }

        /// <summary>
        /// Gets the configured peak detectors.
        /// </summary>
        /// <returns></returns>
        private List<string> GetConfiguredPeakDetectors()
        {
            List<string> configuredPeakDetectors = new List<string>();

            // Lists of this shape feed GetMissingCANPartners and the add and remove methods. The
            // generic path ignores the cluster state, so a slave reads its own configured peak
            // detectors, not the master's.
            if (!_isGenericFractionCollector)
            {
                LCReplyData reply = SendCommandSynchronously("CCP?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] options = reply.Reply.Split(';');
                    if (options != null && options.Length > 0 && !string.IsNullOrEmpty(options[0]))
                    {
                        configuredPeakDetectors.AddRange(options);
                    }
                }
            }
            else
            {
                string errorMessage;
                GetRemoteClientConfiguredServers(_remoteServiceNames["PeakDetection"], true, out configuredPeakDetectors, out errorMessage);
            }
            return configuredPeakDetectors;
        }

        /// <summary>
        /// Gets the configured modules with volume control.
        /// </summary>
        /// <returns></returns>
        private List<string> GetConfiguredModulesWithVolumeControl()
        {
            List<string> configuredModulesWithVolumeControl = new List<string>();

            if (!_isGenericFractionCollector)
            {
                LCReplyData reply = SendCommandSynchronously("CCV?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] options = reply.Reply.Split(';');
                    if (options != null && options.Length > 0 && !string.IsNullOrEmpty(options[0]))
                    {
                        configuredModulesWithVolumeControl.AddRange(options);
                    }
                }
            }
            else
            {
                string errorMessage;
                // This generic WaitVolume query follows the cluster state, so a slave reads the
                // master's list, while GetPossibleModulesWithVolumeControl reads the slave's own.
                GetRemoteClientConfiguredServers(_remoteServiceNames["WaitVolume"], out configuredModulesWithVolumeControl, out errorMessage);
            }

            return configuredModulesWithVolumeControl;

        }

        /// <summary>
        /// Gets the configured fraction collectors.
        /// </summary>
        /// <returns></returns>
        private List<string> GetConfiguredFractionCollectors()
        {
            List<string> configuredFractionCollectors = new List<string>();

            // On the generic path a slave does not read its own list. It builds a throwaway
            // AfracoDevice for the cluster master and returns that device's list, so every member
            // of a cluster reports the same collectors.
            if (!_isGenericFractionCollector)
            {
                LCReplyData reply = SendCommandSynchronously("CCF?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] options = reply.Reply.Split(';');
                    if (options != null && options.Length > 0 && !string.IsNullOrEmpty(options[0]))
                    {
                        configuredFractionCollectors.AddRange(options);
                    }
                }
            }
            else
            {
                string errorMessage;

                AfracoClusterState currentClusterstate = AfracoClusterState.NotClustered;

                // Sent directly rather than through GetGenericFCClusterState, so the cached state
                // is neither used nor updated here; only a negative reply marks this module as a
                // slave.
                LCReplyData lcReply = DeviceDriver.Send(Module, "ACT:FRACCOL:CLUSTER:ACTIVE?");
                if (lcReply.IsAcceptedCommand)
                {
                    int result = 0;
                    if (int.TryParse(lcReply.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                    {
                        if (result < 0)
                        {
                            currentClusterstate = AfracoClusterState.ClusterSlave;
                        }
                    }
                }
                if (currentClusterstate == AfracoClusterState.ClusterSlave)
                {
                    string uniqueIdentifier = GetClusterMasterUniqueIdentifier();
                    LC1100Module module = DeviceDriver.Modules.Find(temp => temp.ModuleUniqueIdentifier == uniqueIdentifier);
                    // If the master is not among the driver's modules, execution falls through to
                    // the normal configured-servers query below.
                    if (module != null)
                    {
                        AfracoDevice Device = new AfracoDevice(DeviceDriver, module);
                        return Device.GetConfiguredFractionCollectors();
                    }
                }
                
                // Uses the cluster-aware QueryDevice, which on a slave would also send the query
                // to the master.
                GetRemoteClientConfiguredServers(_remoteServiceNames["AFC_Cluster"], out configuredFractionCollectors, out errorMessage);
            }
            return configuredFractionCollectors;
        }

        /// <summary>
        /// Gets the configured selection valve.
        /// </summary>
        /// <returns></returns>
        private string GetConfiguredSelectionValve()
        {
            if (!_isGenericFractionCollector)
            {
                // The classic path returns the raw CCS? reply, which may be empty; a failed query
                // gives string.Empty.
                LCReplyData reply = SendCommandSynchronously("CCS?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    return reply.Reply;
                }
            }
            else
            {
                string errorMessage;
                LCRemoteService lcRemoteService;

                AfracoClusterState currentClusterstate;
                // A slave reads the valve from its master's remote service configuration. If the
                // master cannot be located, the answer is string.Empty rather than this module's
                // own setting.
                if (GetGenericFCClusterState(out currentClusterstate) && currentClusterstate == AfracoClusterState.ClusterSlave)
                {
                    LC1100Module clusterMaster = GetClusterMaster();
                    if (clusterMaster == null)
                    {
                        return string.Empty;
                    }
                    lcRemoteService = new LCRemoteService(DeviceDriver, clusterMaster);
                }
                else
                {
                    lcRemoteService = GetLCRemoteService();
                }

                //first check new remote client - fallback to old one
                if (lcRemoteService.ConfigurableRemoteServices.Contains("CanSlaveValve"))
                {
                    List<string> clients = lcRemoteService.ConfiguredServers["CanSlaveValve"];
                    if (clients.Count > 0)
                    {
                        return clients[0];
                    }
                }
                else
                {
                    if (lcRemoteService.ConfigurableRemoteServices.Contains("ValvePath_FCCluster"))
                    {
                        List<string> clients = lcRemoteService.ConfiguredServers["ValvePath_FCCluster"];
                        if (clients.Count > 0)
                        {
                            return clients[0];
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the missing can partners.
        /// </summary>
        /// <returns></returns>
        private List<string> GetMissingCANPartners()
        {
            if (!_isGenericFractionCollector)
            {
                List<string> missingCANpartners = new List<string>();

                // Classic devices report missing partners themselves through CCMP?; for generic
                // ones the check is done here against the modules the driver knows.
                LCReplyData reply = SendCommandSynchronously("CCMP?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string[] options = reply.Reply.Split(';');
                    if (options != null && options.Length > 0 && !string.IsNullOrEmpty(options[0]))
                    {
                        missingCANpartners.AddRange(options);
                    }
                }

                return missingCANpartners;
            }
            else
            {
                // Gathers every module the configuration refers to: fraction collectors, then
                // volume control modules, then peak detectors. A module listed in more than one
                // can appear several times, which DetermineMissingCANModules handles.
                List<string> expectedClientList = new List<string>();

                //fc
                expectedClientList.AddRange(GetConfiguredFractionCollectors());

                //waittime
                expectedClientList.AddRange(GetConfiguredModulesWithVolumeControl());

                //peakdetection
                expectedClientList.AddRange(GetConfiguredPeakDetectors());

                return DetermineMissingCANModules(expectedClientList);
            }
         }

        /// <summary>
        /// Determines the missing CAN modules.
        /// </summary>
        /// <param name="requiredModules">The required modules.</param>
        /// <returns></returns>
        private List<string> DetermineMissingCANModules(List<string> requiredModules)
        {
            // Starts from a copy of the required list and removes every occurrence of each
            // identifier the driver currently knows. Example: required [A, B, A] with driver
            // modules [A, C] gives [B]. Without a driver nothing is removed, so every required
            // module is reported missing.
            List<string> missingModuleIdentifiers = new List<string>();
            missingModuleIdentifiers.AddRange(requiredModules);

            if (DeviceDriver != null)
            {
                foreach (LC1100Module module in DeviceDriver.Modules)
                {
                    if (missingModuleIdentifiers.Contains(module.ModuleUniqueIdentifier))
                    {
                        missingModuleIdentifiers.RemoveAll(moduleUniqueIdentifier => moduleUniqueIdentifier == module.ModuleUniqueIdentifier);
                    }
                }
            }

            return missingModuleIdentifiers;
        }

        /// <summary>
        /// Gets the delay sensor counts.
        /// </summary>
        /// <returns></returns>
        private int GetDelaySensorCounts()
        {
            // A rejected or missing reply gives 0, which cannot be told apart from a real zero
            // count; ConvertReplyToInt is also given 0 as its default.
            LCReplyData reply = SendCommandSynchronously("ACT:FDS?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                return ConvertReplyToInt(reply, 0);
            }
            else
                return 0;
        }

        /// <summary>
        /// Gets the length of the arm in [mm].
        /// </summary>
        /// <returns></returns>
        private double GetArmLength()
        {
            // Returns 0.0 when the ALEN? query fails; otherwise the reply is converted with 0 as
            // the default.
            LCReplyData reply = SendCommandSynchronously("ALEN?");
            if (reply != null && reply.IsAcceptedCommand)
            {
                return ConvertReplyToDouble(reply, 0D);
            }
            else
                return 0.0D;
        }

        /// <summary>
        /// Sets the new length of the arm in [mm].
        /// </summary>
        /// <param name="armLength"></param>
        /// <returns></returns>
        private LCReplyData SetArmLength(double armLength)
        {
            // The length is written with three decimals in invariant culture, so 12.3456 becomes
            // "ALEN 12.346" whatever the UI locale. The 15000, false and "109" arguments go to
            // SendCommand unchanged.
            return SendCommand(String.Format(CultureInfo.InvariantCulture, "ALEN {0:0.000}", armLength), 15000, false, "109");
        }

        /// <summary>
        /// Gets the vial filling mode.
        /// </summary>
        /// <returns></returns>
        private AfracoVialFillingMode GetVialFillingMode()
        {
            if (!_isGenericFractionCollector)
            {
                // Classic devices expose two flags. DRSF? equal to "1" wins as DropSetup before
                // VCAP? is asked; VCAP? equal to "1" gives IntoLocation. Anything else, including
                // failed queries, falls back to AboveLocation.
                LCReplyData reply = SendCommandSynchronously("DRSF?");
                if (reply != null && reply.IsAcceptedCommand && reply.Reply.Equals("1"))
                {
                    return AfracoVialFillingMode.DropSetup;
                }

                reply = SendCommandSynchronously("VCAP?");
                if (reply != null && reply.IsAcceptedCommand && reply.Reply.Equals("1"))
                {
                    return AfracoVialFillingMode.IntoLocation;
                }

                return AfracoVialFillingMode.AboveLocation;
            }
            else
            {
                // Generic devices report one code: 0 is AboveLocation, 1 IntoLocation and 2
                // DropSetup. Other values or a failed query give NotApplicable, which the classic
                // path never returns.
                LCReplyData reply = SendCommandSynchronously("FRACCOL:NEEDLEPOSITION?");
                if (reply != null && reply.IsAcceptedCommand)
                {
                    switch (reply.Reply)
                    {
                        case "0":
                            return AfracoVialFillingMode.AboveLocation;
                        case "1":
                            return AfracoVialFillingMode.IntoLocation;
                        case "2":
                            return AfracoVialFillingMode.DropSetup;
                        default:
                            break;
                    }
                }

                return AfracoVialFillingMode.NotApplicable;
            }
        }

        /// <summary>
        /// Gets the state of the initialization.
        /// </summary>
        /// <returns></returns>
        private AfracoInitializationState GetInitializationState()
        {
            // Bits are tested in priority order, so a state with several flags set reports the
            // first match: 0x2 Initializing, then 0x200, then 0x100, then 4194304 ResetRequired;
            // no flag means InitializationFinished. Example: 0x202 gives Initializing and 0x300
            // gives BootProcessOngoingDoorOpened. A ready state of -1 gives Unknown.
            int state = GetDeviceReadyState();
            if (state == -1)
            {
                return AfracoInitializationState.Unknown;
            }

            if ((state & 0x2) != 0)
            {
                return AfracoInitializationState.Initializing;
            }

            if ((state & 0x200) != 0)
            {
                return AfracoInitializationState.BootProcessOngoingDoorOpened;
            }

            if ((state & 0x100) != 0)
            {
                return AfracoInitializationState.BootProcessOngoing;
            }

            if ((state & 4194304) != 0)
            {
                return AfracoInitializationState.ResetRequired;
            }

            return AfracoInitializationState.InitializationFinished;
        }

        /// <summary>
        /// Gets the cluster active module.
        /// </summary>
        /// <param name="deviceIndex">Index of the device.</param>
        /// <returns></returns>
        public bool GetClusterActiveModule(out int deviceIndex)
        {
            deviceIndex = -1;

            if (DeviceDriver == null || Module == null)
            {
                return false;
            }

            AfracoClusterState currentClusterstate;
            // Reports the active index as stored on the master. Both branches build a new
            // AfracoDevice whose empty caches force a fresh ACT:FRACCOL:CLUSTER:ACTIVE? query
            // instead of reusing the index cached on this instance. NotClustered, an unknown state
            // or a missing master give false with -1.
            if (GetGenericFCClusterState(out currentClusterstate))
            {
                if (currentClusterstate == AfracoClusterState.ClusterSlave)
                {
                    LC1100Module clusterMaster = GetClusterMaster();
                    if (clusterMaster != null)
                    {
                        AfracoDevice deviceModule = new AfracoDevice(DeviceDriver, clusterMaster);
                        return deviceModule.GetGenericFCClusterState(out currentClusterstate, out deviceIndex);
                    }
                }
                else if (currentClusterstate == AfracoClusterState.ClusterMaster)
                {
                    AfracoDevice deviceModule = new AfracoDevice(DeviceDriver, Module);
                    return deviceModule.GetGenericFCClusterState(out currentClusterstate, out deviceIndex);
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the cluster active module.
        /// </summary>
        /// <param name="deviceIndex">Index of the device.</param>
        /// <returns></returns>
        public bool SetClusterActiveModule(int deviceIndex)
        {
            if (DeviceDriver == null || Module == null)
            {
                return false;
            }

            AfracoClusterState newClusterState;
            if (!GetGenericFCClusterState(out newClusterState))
            {
                return false;
            }

            LC1100Module module = null;

            // The index is written to the cluster master. A module that is not a slave, or a slave
            // whose master cannot be found, sends the command to its own module instead.
            if (newClusterState == AfracoClusterState.ClusterSlave)
            {
                module = GetClusterMaster();   
            }

            if (module == null)
            {
                module = Module;
            }

            LCReplyData reply = DeviceDriver.Send(module, string.Format("FRACCOL:CLUSTER:ACTIVE {0}", deviceIndex));
            if (reply.IsAcceptedCommand)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Makes me clusters active module.
        /// </summary>
        /// <returns></returns>
        public bool MakeMeTheClusterActiveModule()
        {
            if (DeviceDriver == null || Module == null)
            {
                return false;
            }

            AfracoClusterState newClusterState;
            int myIndex;
            if (!GetGenericFCClusterState(out newClusterState, out myIndex))
            {
                return false;
            }

            // A master selects itself with index 1, matching GetFCClusterIndex. In any other state
            // a master must be located and an index computed; for a slave, GetFCClusterIndex
            // replaces the raw negative index returned by the cluster query.
            if (newClusterState == AfracoClusterState.ClusterMaster)
            {
                return SetClusterActiveModule(1);
            }

            LC1100Module clusterMaster = GetClusterMaster();
            if (clusterMaster == null || !GetFCClusterIndex(newClusterState, out myIndex))
            {
                return false;
            }

            LCReplyData reply = DeviceDriver.Send(clusterMaster, string.Format("FRACCOL:CLUSTER:ACTIVE {0}", myIndex));
            if (reply.IsAcceptedCommand)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises the turn off pump event.
        /// </summary>
        /// <returns></returns>
        public bool RaiseTurnOffPump()
        {
            // With no subscribers the answer is true, so pumps are turned off without asking.
            // Handlers run synchronously on shared arguments, and Abort left true after them
            // returns false.
            if (OnTurnOffPumpRequired != null)
            {
                SamplerDevice.UserInteractionEventArgs args = new SamplerDevice.UserInteractionEventArgs();
                OnTurnOffPumpRequired(OnTurnOffPumpRequired, args);

                if (args.Abort)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Does the reset.
        /// </summary>
        /// <returns></returns>
        public LCReplyData DoReset()
        {
            // turn off pump first, it will be restarted in action subsystem when leaving standby
            TurnOffAnyRunningPumpIfRequired();

            // The result of the pump step is not checked, so the reset is sent even when the user
            // declined to stop a running pump.
            return base.DoReset();
        }

        /// <summary>
        /// Does the reset if required, wait for initialization finish
        /// </summary>
        /// <returns><see cref="AfracoInitializationState"/></returns>
        public AfracoInitializationState DoResetIfRequired()
        {
            // close door if user opens it
            while (InitializationState == AfracoInitializationState.BootProcessOngoingDoorOpened)
            {
                // Each InitializationState read is a new device query. While the boot reports an
                // open door the user is asked again and again; RaiseCloseDoorRequired returning
                // false ends the method with BootProcessOngoingDoorOpened.
                if(!RaiseCloseDoorRequired())
                {
                    return AfracoInitializationState.BootProcessOngoingDoorOpened;
                }
            }

            if (InitializationState == AfracoInitializationState.ResetRequired ||
                InitializationState == AfracoInitializationState.BootProcessOngoingDoorOpened)
            {
                // 1200 polls of 500 ms give the ten-minute limit, and Application.DoEvents
                // processes window messages between polls. The loop ends once the state is neither
                // ResetRequired nor door-open; it then pauses 1.5 s and calls
                // StopWaitingForCurrentCommandToFinish.
                for (int i = 0; i < 1200; i++) // wait for maximal 10 minutes
                {
                    System.Threading.Thread.Sleep(500);
                    Application.DoEvents();

                    if (InitializationState == AfracoInitializationState.BootProcessOngoingDoorOpened)
                    {
                        if (!RaiseCloseDoorRequired())
                        {
                            return AfracoInitializationState.BootProcessOngoingDoorOpened;
                        }
                    }

                    if (InitializationState != AfracoInitializationState.ResetRequired &&
                        InitializationState != AfracoInitializationState.BootProcessOngoingDoorOpened)
                    {
                        System.Threading.Thread.Sleep(1500);
                        StopWaitingForCurrentCommandToFinish();
                        break;
                    }
                }
            }
            else
            {
                // A module that is already initializing is only waited for, never reset. The
                // method returns as soon as InitializationFinished is seen, or after ten minutes
                // with whatever state is current then.
                if (InitializationState == AfracoInitializationState.Initializing)
                {
                    // wait for maximal 10 minutes
                    for (int i = 0; i < 1200; i++)
                    {
                        System.Threading.Thread.Sleep(500);

                        Application.DoEvents();

                        if (InitializationState == AfracoInitializationState.InitializationFinished)
                            return AfracoInitializationState.InitializationFinished;
                    }
                    // we clould not get expected state, return current one
                    return InitializationState;
                }

                // Only Unknown and BootProcessOngoing get past this else branch and go on to the
                // reset below. The reset-required branch above also continues to the reset after
                // its wait loop ends or times out, whatever state it ended in.
                if (InitializationState == AfracoInitializationState.InitializationFinished)
                {
                    return AfracoInitializationState.InitializationFinished;
                }
            }

            // turn off pump first, it will be restarted in action subsystem when leaving standby
            if (InitializationState == AfracoInitializationState.ResetRequired)
            {
                 // Pumps are stopped only if the state is still ResetRequired here. If the user
                 // vetoes, the method returns ResetRequired without resetting.
                 if (!TurnOffAnyRunningPumpIfRequired())
                 {
                     return AfracoInitializationState.ResetRequired;
                 }
            }

            // hope reset can help
            LCReplyData lcReply = DoReset();
            

            // note: We cannot wait here for reset finish because we have not
            // enough time to wait for maximal 10 minutes!
            return InitializationState;
        }

        #region CTC Positions

        /// <summary>
        /// Gets the position correction value.
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <returns></returns>
        public AfracoPositionCorrectionValue GetPositionCorrectionValue(int plate, int row, int col)
        {
            // Correction values exist only for classic collectors. Generic versions, a failed
            // query or a short reply all return a zero correction for the same well. Version is
            // read once per comparison but is cached after the first read.
            if (Version != AfracoVersion.FractionBox && 
                Version != AfracoVersion.Hathi &&
                Version != AfracoVersion.CellariusPreparative &&
                Version != AfracoVersion.CellariusAnalytical)
            {
                // Example: plate 1, row 2, column 3 sends "TRAY:CORR? 1,1,2,3". As the format
                // comment shows, fields 5, 6 and 7 of the reply are X, Y and Z, parsed with
                // invariant culture.
                LCReplyData reply = SendCommandSynchronously(string.Format(CultureInfo.InvariantCulture, "TRAY:CORR? {0},{1},{2},{3}", GetWellplateTrayNumber(plate), plate, row, col));
                if (reply != null && reply.IsAcceptedCommand)
                {
                    string indexReply = reply.Reply;
                    //CorrectedValue = 0,plate,row,col type,X,Y,Z
                    string[] components = indexReply.Split(',');
                    if (components.Length > 4)
                    {
                        double newX = Convert.ToDouble(components[5], CultureInfo.InvariantCulture);
                        double newY = Convert.ToDouble(components[6], CultureInfo.InvariantCulture);
                        double newZ = Convert.ToDouble(components[7], CultureInfo.InvariantCulture);
                        return new AfracoPositionCorrectionValue(plate, row, col, newX, newY, newZ);
                    }
                }
            }

            return new AfracoPositionCorrectionValue(plate, row, col, 0D, 0D, 0D);
        }

        /// <summary>
        /// Gets the wellplate tray number.
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <returns></returns>
        public int GetWellplateTrayNumber(int plate)
        {
            // Plates 0 and 1 always use tray 1. Higher plates go to tray 2 unless the left tray
            // type is WP4, in which case every plate uses tray 1. Example: plate 3 with a non-WP4
            // left tray gives 2.
            TrayInformation trayInfo = TrayInformation;
            if (plate < 2 || trayInfo.LeftTray == TrayType.WP4)
            {
                return 1; //use left side
            }
            
            return 2; //use right side
        }

        /// <summary>
        /// Sets the position correction value.
        /// </summary>
        /// <param name="corrValue">The corr value.</param>
        /// <returns></returns>
        public LCReplyData SetPositionCorrectionValue(AfracoPositionCorrectionValue corrValue)
        {
            if (corrValue == null)
            {
                return null;
            }

            // Goes through the overload chain with type 1 and persisting on. Saved shows whether
            // the final reply was accepted; when the write succeeded, that is the persist reply.
            LCReplyData reply = SetPositionCorrectionValue(corrValue.Plate, corrValue.Row, corrValue.Column, corrValue.X, corrValue.Y, corrValue.Z);
            if (reply.IsAcceptedCommand)
            {
                corrValue.Saved = true;
            }
            else
            {
                corrValue.Saved = false;
            }
            return reply;
        }

        /// <summary>
        /// Sets the position correction value.
        /// </summary>
        /// <param name="corrValue">The corr value.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public LCReplyData SetPositionCorrectionValue(AfracoPositionCorrectionValue corrValue, int type)
        {
            // Persists by default.
            return SetPositionCorrectionValue(corrValue, type, true);
        }

        /// <summary>
        /// Sets the position correction value.
        /// </summary>
        /// <param name="corrValue">The corr value.</param>
        /// <param name="type">The type.</param>
        /// <param name="doPersist">if set to <c>true</c> [do persist].</param>
        /// <returns></returns>
        public LCReplyData SetPositionCorrectionValue(AfracoPositionCorrectionValue corrValue, int type, bool doPersist)
        {
            if (corrValue == null)
            {
                return null;
            }

            // Saved is cleared on any failure, including a null reply or a rejected persist.
            LCReplyData reply = SetPositionCorrectionValue(corrValue.Plate, corrValue.Row, corrValue.Column, type, corrValue.X, corrValue.Y, corrValue.Z, doPersist);
            if (reply != null && reply.IsAcceptedCommand)
            {
                corrValue.Saved = true;
            }
            else
            {
                corrValue.Saved = false;
            }
            return reply;
        }

        /// <summary>
        /// Sets the position correction value.
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <param name="x">The X.</param>
        /// <param name="y">The Y.</param>
        /// <param name="z">The Z.</param>
        /// <returns></returns>
        public LCReplyData SetPositionCorrectionValue(int plate, int row, int col, double x, double y, double z)
        {
            // Type 1 is the default when no type is given.
            return SetPositionCorrectionValue(plate, row, col, 1, x, y, z);
        }

        /// <summary>
        /// Sets the position correction value.
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <param name="type">The type.</param>
        /// <param name="x">The X.</param>
        /// <param name="y">The Y.</param>
        /// <param name="z">The Z.</param>
        /// <returns></returns>
        public LCReplyData SetPositionCorrectionValue(int plate, int row, int col, int type, double x, double y, double z)
        {
            return SetPositionCorrectionValue(plate, row, col, type, x, y, z, true);
        }

        /// <summary>
        /// Sets the position correction value.
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <param name="type">The type.</param>
        /// <param name="x">The X.</param>
        /// <param name="y">The Y.</param>
        /// <param name="z">The Z.</param>
        /// <param name="doPersist">if set to <c>true</c> [do persist].</param>
        /// <returns></returns>
        public LCReplyData SetPositionCorrectionValue(int plate, int row, int col, int type, double x, double y, double z, bool doPersist)
        {
            // Example: plate 2 with a non-WP4 left tray, row 1, column 4, type 1, x 0.5 and y, z 0
            // gives "TRAY:CORR 2,2,1,4,1,0.500,0.000,0.000". When the write is accepted and
            // doPersist is set, the returned reply is that of TRAY:COAC, not of the write.
            string command = String.Format(CultureInfo.InvariantCulture, "TRAY:CORR {0},{1},{2},{3},{4},{5:0.000},{6:0.000},{7:0.000}", GetWellplateTrayNumber(plate), plate, row, col, type, x, y, z);
            LCReplyData reply = SendCommandSynchronously(command);
            if (reply != null && reply.IsAcceptedCommand && doPersist)
            {
                reply = PersistPositionCorrectionValue(plate);
            }
            return reply;
        }

        /// <summary>
        /// Persists the position correction value.
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <returns></returns>
        public LCReplyData PersistPositionCorrectionValue(int plate)
        {
            // Commits the corrections of one plate on its tray. Writing with doPersist false lets
            // several wells be set before a single call here.
            string command = String.Format(CultureInfo.InvariantCulture, "TRAY:COAC {0},{1}", GetWellplateTrayNumber(plate), plate);
            return SendCommandSynchronously(command);
        }

        /// <summary>
        /// Moves the needle to. (triggers NEX)
        /// </summary>
        /// <param name="corrValue">The corr value.</param>
        /// <returns></returns>
        public LCReplyData MoveNeedleTo(AfracoPositionCorrectionValue corrValue)
        {
            if (corrValue == null)
            {
                return null;
            }

            // Moves to the coordinates held in the correction object, not to values read back from
            // the device.
            return MoveNeedleTo(corrValue.Plate, corrValue.Row, corrValue.Column, corrValue.X, corrValue.Y, corrValue.Z);
        }

        /// <summary>
        /// Moves the needle to. (triggers NEX)
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <param name="x">The X.</param>
        /// <param name="y">The Y.</param>
        /// <param name="z">The Z.</param>
        /// <returns></returns>
        public LCReplyData MoveNeedleTo(int plate, int row, int col, double x, double y, double z)
        {
            //NDLECORR tray,rack,wellnumber,XSetValue,YSetValue,ZSetValue
            string command = String.Format(CultureInfo.InvariantCulture, "NDLE:CORR {0},{1},{2},{3},{4:0.000},{5:0.000},{6:0.000}", GetWellplateTrayNumber(plate), plate, row, col, x, y, z);
            // Uses the same tray, plate, row and column addressing as TRAY:CORR, with coordinates
            // to three decimals. The 10000, false and the two code strings go to SendCommand
            // unchanged.
            return SendCommand(command, 10000, false, "4260", "129");
        }

        /// <summary>
        /// Gets the delay volume information for given detector.
        /// </summary>
        /// <param name="detectorUniqueIdentifier">The detector unique identifier.</param>
        /// <returns></returns>
        public DelayVolumeInformation GetDelayVolumeInformation(string detectorUniqueIdentifier)
        {
            // Returns null when nothing is configured for the detector or the query fails.
            DelayVolumeInformation result = null;

            if (!_isGenericFractionCollector)
            {
                List<string> configuredClients = new List<string>();

                LCReplyData reply = SendCommandSynchronously(string.Format("PDDL? \"{0}\"", detectorUniqueIdentifier));
                if (reply != null && reply.IsAcceptedCommand)
                {
                    // The classic reply is comma separated with at least three fields: field 1 is
                    // the delay time in ms and field 2 the delay volume. Clearing Modified
                    // afterwards means that passing this object unchanged to
                    // SetDelayVolumeInformation sends nothing.
                    string[] options = reply.Reply.Split(',');
                    if (options != null && options.Length > 2)
                    {
                        result = new DelayVolumeInformation(detectorUniqueIdentifier);    
                        result.Configured = true;
                        result.DelayTimeInMilliSec.Value = Convert.ToInt32(options[1]);
                        result.DelayVolume.Value = Convert.ToInt32(options[2]);
                        // Only microscale collectors switch the unit to nanoliters; other versions
                        // keep the unit the object starts with.
                        if (Version == AfracoVersion.MicroScale)
                        {
                            result.DelayVolume.Unit = LocalizedStrings.Units.Nanoliter;
                        }
                        result.DelayTimeInMilliSec.Modified = false;
                        result.DelayVolume.Modified = false;
                    }
                }
            }
            else
            {
                Dictionary<string, DelayVolumeInformation> deadVolumeData;
                // The generic path reads the whole dead-volume table and picks this detector's
                // entry; only the delay volume is filled from that table.
                if (GetGenericFCDeadVolumeData(out deadVolumeData))
                {
                    if (deadVolumeData.ContainsKey(detectorUniqueIdentifier))
                    {
                        return deadVolumeData[detectorUniqueIdentifier];
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds the detector to cluster list.
        /// </summary>
        /// <param name="moduleUniqueIdentifier">The module unique identifier.</param>
        /// <returns></returns>
        public bool AddDetectorToClusterList(string moduleUniqueIdentifier)
        {
            List<string> configuredPeakDetectors = GetConfiguredPeakDetectors();
            // An identifier that is already configured returns true without sending anything.
            if (configuredPeakDetectors == null || !configuredPeakDetectors.Contains(moduleUniqueIdentifier))
            {
                string newModuleList = "";
                if (configuredPeakDetectors == null)
                {
                    newModuleList = moduleUniqueIdentifier;
                }
                else
                {
                    // At most four detectors are kept: with four configured, the oldest at index 0
                    // is dropped. Example: [A, B, C, D] plus E becomes "B;C;D;E". The generic path
                    // below gets the same trimmed list, joined with commas.
                    if (configuredPeakDetectors.Count == 4)
                    {
                        configuredPeakDetectors.RemoveAt(0);
                    }

                    configuredPeakDetectors.Add(moduleUniqueIdentifier);
                    for (int i = 0; i < configuredPeakDetectors.Count; i++)
                    {
                        newModuleList += configuredPeakDetectors[i];
                        if (i < configuredPeakDetectors.Count - 1)
                        {
                            newModuleList += ";";
                        }
                    }
                }

                if (!_isGenericFractionCollector)
                {
                    LCReplyData reply = SendCommandSynchronously(string.Format("CCP \"{0}\"", newModuleList));
                    if (reply != null && reply.IsAcceptedCommand)
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    string errorMessage;
                    return SetGenericFCRemoteClientConfiguration(_remoteServiceNames["PeakDetection"], configuredPeakDetectors, out errorMessage);
                }
            }
            else
                return true;
        }

        /// <summary>
        /// Sets the configured peak detectors.
        /// </summary>
        /// <param name="configuredPeakDetectors">The configured peak detectors.</param>
        /// <returns></returns>
        public bool SetConfiguredPeakDetectors(List<string> configuredPeakDetectors)
        {
            // Generic collectors get the whole list; classic ones only the first four, joined with
            // ';'. A null or empty list sends CCP with an empty string. Example: [A, B, C, D, E]
            // sends CCP "A;B;C;D".
            if (_isGenericFractionCollector)
            {
                string testErrorMessage;
                return SetGenericFCRemoteClientConfiguration(_remoteServiceNames["PeakDetection"], configuredPeakDetectors, out testErrorMessage);
            }

            string newModuleList = "";
            if (configuredPeakDetectors != null)
            {
                int maxPeakDetectors = Math.Min(configuredPeakDetectors.Count, 4);
                for (int i = 0; i < maxPeakDetectors; i++)
                {
                    newModuleList += configuredPeakDetectors[i];
                    if (i < maxPeakDetectors - 1)
                    {
                        newModuleList += ";";
                    }
                }
            }

            LCReplyData replyCCP = SendCommandSynchronously(string.Format("CCP \"{0}\"", newModuleList));

            if (replyCCP != null && replyCCP.IsAcceptedCommand)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Sets the configured modules with volume control.
        /// </summary>
        /// <param name="modulesWithVolumeControl">The modules with volume control.</param>
        /// <returns></returns>
        public bool SetConfiguredModulesWithVolumeControl(List<string> modulesWithVolumeControl)
        {
            // Same rules as SetConfiguredPeakDetectors, using CCV or the WaitVolume service.
            if (_isGenericFractionCollector)
            {
                string testErrorMessage;
                return SetGenericFCRemoteClientConfiguration(_remoteServiceNames["WaitVolume"], modulesWithVolumeControl,
                    out testErrorMessage);
            }

            string newModuleList = "";
            if (modulesWithVolumeControl != null)
            {
                int maxModulesWithVolumeControl = Math.Min(modulesWithVolumeControl.Count, 4);
                for (int i = 0; i < maxModulesWithVolumeControl; i++)
                {
                    newModuleList += modulesWithVolumeControl[i];
                    if (i < maxModulesWithVolumeControl - 1)
                    {
                        newModuleList += ";";
                    }
                }
            }

            LCReplyData replyCCV = SendCommandSynchronously(string.Format("CCV \"{0}\"", newModuleList));

            if (replyCCV != null && replyCCV.IsAcceptedCommand)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Sets the configured fraction collectors.
        /// </summary>
        /// <param name="configuredFractionCollectors">The configured fraction collectors.</param>
        /// <returns></returns>
        public bool SetConfiguredFractionCollectors(List<string> configuredFractionCollectors)
        {
            // Same four-entry limit on the classic path. The cached ConfiguredFractionCollectors
            // list is not touched; it is refreshed only after a cluster event clears it.
            if (_isGenericFractionCollector)
            {
                string testErrorMessage;
                return SetGenericFCRemoteClientConfiguration(_remoteServiceNames["AFC_Cluster"], configuredFractionCollectors,
                    out testErrorMessage);
            }

            string newModuleList = "";
            if (configuredFractionCollectors != null)
            {
                int maxFractionCollectors = Math.Min(configuredFractionCollectors.Count, 4);
                for (int i = 0; i < maxFractionCollectors; i++)
                {
                    newModuleList += configuredFractionCollectors[i];
                    if (i < maxFractionCollectors - 1)
                    {
                        newModuleList += ";";
                    }
                }
            }

            LCReplyData replyCCF = SendCommandSynchronously(string.Format("CCF \"{0}\"", newModuleList));

            if (replyCCF != null && replyCCF.IsAcceptedCommand)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Sets the configured selection valve.
        /// </summary>
        /// <param name="selectionValveUniqueIdentifier">The selection valve unique identifier.</param>
        /// <returns></returns>
        public bool SetConfiguredSelectionValve(string selectionValveUniqueIdentifier)
        {
            // Any exception on either path ends in false.
            try
            {
                if (!_isGenericFractionCollector)
                {
                    LCReplyData replyCCS = SendCommandSynchronously(string.Format("CCS \"{0}\"", selectionValveUniqueIdentifier));

                    if (replyCCS != null && replyCCS.IsAcceptedCommand)
                    {
                        return true;
                    }
                    else
                        return false;
                }

                LCRemoteService lcRemoteService = GetLCRemoteService();

                //first check new remote client - fallback to old one
                string errorMessage;
                // The generic path writes the valve to both services. If both messages are empty
                // or null, only the joining space is left, which IsNullOrWhiteSpace treats as
                // success; any text from either call fails.
                errorMessage = lcRemoteService.SetConfiguration("CanSlaveValve", selectionValveUniqueIdentifier);
                errorMessage += " " + lcRemoteService.SetConfiguration("ValvePath_FCCluster", selectionValveUniqueIdentifier);

                return string.IsNullOrWhiteSpace(errorMessage);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the detector from cluster list.
        /// </summary>
        /// <param name="moduleUniqueIdentifier">The module unique identifier.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool RemoveDetectorFromClusterList(string moduleUniqueIdentifier, out string errorMessage)
        {
            errorMessage = "";
            List<string> configuredPeakDetectors = GetConfiguredPeakDetectors();

            // An identifier that is not configured counts as success. Remove takes out only its
            // first occurrence.
            if (configuredPeakDetectors != null && configuredPeakDetectors.Contains(moduleUniqueIdentifier))
            {
                configuredPeakDetectors.Remove(moduleUniqueIdentifier);
                string newModuleList = "";
                for (int i = 0; i < configuredPeakDetectors.Count; i++)
                {
                    newModuleList += configuredPeakDetectors[i];
                    if (i < configuredPeakDetectors.Count - 1)
                    {
                        newModuleList += ";";
                    }
                }

                if (!_isGenericFractionCollector)
                {
                    LCReplyData reply = SendCommandSynchronously(string.Format("CCP \"{0}\"", newModuleList));
                    if (reply != null)
                    {
                        if (reply.IsAcceptedCommand)
                        {
                            return true;
                        }

                        // On the classic path the localized code description becomes the error
                        // message; a null reply gives false with an empty message.
                        errorMessage = reply.CodeDescriptionLocalized;
                        return false;
                    }
                    else
                        return false;
                }
                else return SetGenericFCRemoteClientConfiguration(_remoteServiceNames["PeakDetection"], configuredPeakDetectors, out errorMessage); 
            }
            else
                return true;
        }


        /// <summary>
        /// Gets the generic interface service names.
        /// </summary>
        /// <returns></returns>
        private List<string> GetGenericInterfaceServiceNames()
        {
            List<string> lcRemoteServices;
            // Tries the RCA_REMOTE_SERVICES list first and RC_REMOTE_SERVICES only if that query
            // fails. The result is an empty list, never null, when both fail.
            if (!QueryDevice("list \"RCA_REMOTE_SERVICES\"", out lcRemoteServices))
            {
                QueryDevice("list \"RC_REMOTE_SERVICES\"", out lcRemoteServices);
            }
            return lcRemoteServices;
        }

        /// <summary>
        /// Queries the device.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="retVal">The ret val.</param>
        /// <returns></returns>
        private bool QueryDevice(string command, out List<string> retVal)
        {
            // Always addresses this module itself. Success means the command was accepted and not
            // answered as error or impossible, even if no list data came back. Each non-empty
            // value adds only its text before the first comma, so "Name,extra" becomes "Name"; an
            // exception while reading keeps what was collected so far.
            retVal = new List<string>();

            if (DeviceDriver != null && Module != null && !string.IsNullOrEmpty(command))
            {
                LCReplyData reply;
                try
                {
                    reply = DeviceDriver.Send(Module, command);
                }
                catch
                {
                    return false;
                }

                if (reply != null && reply.IsAcceptedCommand)
                {
                    if (reply.Type == LCReplyData.ReplyType.ReplyError || reply.Type == LCReplyData.ReplyType.ReplyImpossible)
                    {
                        return false;
                    }

                    //check data
                    if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                    {
                        try
                        {
                            List<LCListDataRecord> data = ((LCListData)reply.AdditionalLabDeviceData).Data;
                            foreach (LCListDataRecord record in data)
                            {
                                foreach (string value in record.Values)
                                {
                                    if (string.IsNullOrEmpty(value))
                                    {
                                        continue;
                                    }

                                    retVal.Add(value.Split(',')[0]);
                                }
                            }
                        }
                        catch
                        {
                            // could not convert - no adjustment necessary
                        }
                    }
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Stops all generic fc remote services.
        /// </summary>
        /// <returns></returns>
        public LCReplyData StopAllGenericFCRemoteServices()
        {
            // The snapshot is read from the device before REMOTECLIENT:TEARDOWN is sent. Each call
            // replaces the previous snapshot; services with no configured server are not recorded
            // and so are not restored.
            List<string> remoteServiceNames = GetGenericInterfaceServiceNames();

            List<string> remoteClients = new List<string>();
            _configuredServersForRestore.Clear();

            string errorMessage;

            foreach (string remoteService in remoteServiceNames)
            {
                if (GetRemoteClientConfiguredServers(remoteService, out remoteClients, out errorMessage) && remoteClients.Count > 0)
                {
                    _configuredServersForRestore.Add(remoteService, remoteClients);
                }
            }

            return SendCommandSynchronously("REMOTECLIENT:TEARDOWN");
        }

        /// <summary>
        /// Restores the previously stopped generic fc remote services.
        /// </summary>
        /// <param name="excludePeakDetectors">if set to <c>true</c> [exclude peak detectors].</param>
        /// <returns></returns>
        public bool RestorePreviouslyStoppedGenericFCRemoteServices(bool excludePeakDetectors)
        {
            // Replays each snapshot entry. The result is true only if every write succeeded, and a
            // failure does not stop later services. With excludePeakDetectors the version-specific
            // peak detection service is skipped. The snapshot is kept, so restoring twice writes
            // the same lists again.
            string errorMessage;
            bool retVal = true;
            foreach (string key in _configuredServersForRestore.Keys)
            {
                if (excludePeakDetectors && key == _remoteServiceNames["PeakDetection"])
                {
                    continue;
                }
                retVal &= SetGenericFCRemoteClientConfiguration(key, _configuredServersForRestore[key], out errorMessage);
            }
            return retVal;
        }


        /// <summary>
        /// Deletes the generic FC configuration data.
        /// </summary>
        /// <param name="moduleUniqueIdentifier">The module unique identifier.</param>
        /// <returns></returns>
        private LCReplyData DeleteGenericFCConfigurationData(string moduleUniqueIdentifier)
        {
            // Removes the dead-volume entry of one detector, given by its identifier.
            return SendCommandSynchronously(string.Format("FRACCOL:PEAKDET:DEADVOLUME:DEL \"{0}\""
                , moduleUniqueIdentifier));
        }

        private bool SetGenericFCRemoteClientConfiguration(string serviceName, List<string> remoteClients, out string errorMessage)
        {
            // Writes through this module's own remote service with entries joined by ',', so [A,
            // B] becomes "A,B" and an empty list writes an empty string. An empty or null message
            // from SetConfiguration means success.
            LCRemoteService lcRemoteService = GetLCRemoteService();
            string remoteClients2 = string.Join(",", remoteClients.ToArray());
            errorMessage = lcRemoteService.SetConfiguration(serviceName, remoteClients2);
            return string.IsNullOrEmpty(errorMessage);
        }

        /// <summary>
        /// Gets the generic fc dead volume data.
        /// </summary>
        /// <param name="deadVolumeData">The dead volume data.</param>
        /// <returns></returns>
        private bool GetGenericFCDeadVolumeData(out Dictionary<string, DelayVolumeInformation> deadVolumeData)
        {
            // Returns false with an empty dictionary for classic collectors or when the list query
            // fails. The query ignores the cluster state, so each module reads its own table.
            // Records come either as space-separated text or as JSON.
            deadVolumeData = new Dictionary<string, DelayVolumeInformation>();

            if (_isGenericFractionCollector)
            {
                string errorMessage;
                List<string> retVal;
                if (QueryDevice("list \"FRACCOL_DEADVOLUME\"", true, out retVal, out errorMessage))
                {
                    foreach (string val in retVal)
                    {
                        // Text form: split on spaces into exactly three parts. For the sample,
                        // "9.4uL" puts digits and dots into delayVolume ("09.4"; the leading "0"
                        // makes a record with no digits parse as zero) and the rest into unit
                        // ("uL"). The volume rounds to 9, and "uL" matches "ul" ignoring case,
                        // giving microliters.
                        string[] components = val.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        //PeakDet: 0276487501/961 9.4uL
                        if (components.Length == 3 && components[0] == "PeakDet:")
                        {
                            DelayVolumeInformation information = new DelayVolumeInformation(components[1]);
                            
                            string delayVolume = "0";
                            string unit = "";
                            for (int i = 0; i < components[2].Length; i++)
                            {
                                if (char.IsNumber(components[2][i]) || components[2][i] == '.')
                                {
                                    delayVolume += components[2][i].ToString();
                                }
                                else
                                {
                                    unit += components[2][i].ToString();
                                }
                            }

                            try
                            {
                                // A volume that does not parse leaves the default value in place.
                                information.DelayVolume.Value = (int)Math.Round(Convert.ToDecimal(delayVolume, CultureInfo.InvariantCulture));
                            }
                            catch
                            {
                            }

                            if (string.Equals(unit, "ul", StringComparison.OrdinalIgnoreCase))
                            {
                                information.DelayVolume.Unit = LocalizedStrings.Units.Microliter;
                            }

                            // A detector that appears twice makes Dictionary.Add throw, and the
                            // exception leaves this method.
                            deadVolumeData.Add(components[1], information);
                        }
                        else
                        {

                            // JSON form, as in the sample; records without all of DVol, TSrc and
                            // Type are skipped. Here the variable named unit collects digits and
                            // dots and number collects the rest. DVol 9.4 therefore gives unit
                            // "09.4" and a value of 9. Number is compared with "ul"
                            // case-sensitively, so a plain numeric DVol leaves the unit unchanged.
                            Dictionary<string, object> options = OdfItem.ParseJSON(val);

                            //  {"DVol":9.4,"TSrc":"0276487501/961","Type":2}
                            if (options.Count == 0)
                            {
                                continue;
                            }

                            if (options.ContainsKey("DVol") && options.ContainsKey("TSrc") && options.ContainsKey("Type"))
                            {
                                string moduleUniqueIdentifier = Convert.ToString(options["TSrc"]);
                                DelayVolumeInformation information = new DelayVolumeInformation(moduleUniqueIdentifier);

                                string delayVolume = Convert.ToString(options["DVol"]);

                                string unit = "0";
                                string number = "";
                                for (int i = 0; i < delayVolume.Length; i++)
                                {
                                    if (char.IsNumber(delayVolume[i]) || delayVolume[i] == '.')
                                    {
                                        unit += delayVolume[i].ToString();
                                    }
                                    else
                                    {
                                        number += delayVolume[i].ToString();
                                    }
                                }

                                try
                                {
                                    information.DelayVolume.Value = (int)Math.Round(Convert.ToDecimal(unit, CultureInfo.InvariantCulture));
                                }
                                catch
                                {

                                }

                                if (number == "ul")
                                {
                                    information.DelayVolume.Unit = LocalizedStrings.Units.Microliter;
                                }
                                deadVolumeData.Add(moduleUniqueIdentifier, information);
                            }
                        }

                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the remote client possible servers.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="remoteClients">The remote clients.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        private bool GetRemoteClientPossibleServers(string serviceName, out List<string> remoteClients, out string errorMessage)
        {
            return GetRemoteClientPossibleServers(serviceName, false, out remoteClients, out errorMessage);
        }

        /// <summary>
        /// Gets the remote client possible servers.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="ignoreClusterState">if set to <c>true</c> [ignore cluster state].</param>
        /// <param name="remoteClients">The remote clients.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        private bool GetRemoteClientPossibleServers(string serviceName, bool ignoreClusterState, out List<string> remoteClients, out string errorMessage)
        {
            // Tries the RC_POSSIBLE_SERVERS list first and the RCA_ variant only if that query
            // fails; in that case the out values come from the second attempt.
            if (QueryDevice(string.Format("list \"RC_POSSIBLE_SERVERS:{0}\"", serviceName), ignoreClusterState, out remoteClients, out errorMessage))
            {
                return true;
            }

            return QueryDevice(string.Format("list \"RCA_POSSIBLE_SERVERS:{0}\"", serviceName), ignoreClusterState, out remoteClients, out errorMessage);
        }

        /// <summary>
        /// Gets the remote client configured servers.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="remoteClients">The remote clients.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        private bool GetRemoteClientConfiguredServers(string serviceName, out List<string> remoteClients, out string errorMessage)
        {
            return GetRemoteClientConfiguredServers(serviceName, false, out remoteClients, out errorMessage);
        }

        /// <summary>
        /// Gets the remote client configured servers.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="ignoreClusterState">if set to <c>true</c> [ignore cluster state].</param>
        /// <param name="remoteClients">The remote clients.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        private bool GetRemoteClientConfiguredServers(string serviceName,bool ignoreClusterState, out List<string> remoteClients, out string errorMessage)
        {
            // Same RC-then-RCA order as GetRemoteClientPossibleServers, for the configured servers
            // list.
            if (QueryDevice(string.Format("list \"RC_CONFIGURED_SERVERS:{0}\"", serviceName), ignoreClusterState, out remoteClients, out errorMessage))
            {
                return true;
            }

            return QueryDevice(string.Format("list \"RCA_CONFIGURED_SERVERS:{0}\"", serviceName), ignoreClusterState, out remoteClients, out errorMessage);
        }

        /// <summary>
        /// Queries the device.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="ignoreClusterState">if set to <c>true</c> [ignore cluster state].</param>
        /// <param name="retVal">The ret val.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        private bool QueryDevice(string command,bool ignoreClusterState, out List<string> retVal, out string errorMessage)
        {
            retVal = new List<string>();
            errorMessage = string.Empty;


            LC1100Module clusterMaster = null;

            // Cluster-aware variant. Unless ignoreClusterState is set, a slave sends the command
            // to its cluster master, falling back to its own module when the master cannot be
            // found.
            if (!ignoreClusterState)
            {
                AfracoClusterState currentClusterState;
                if (GetGenericFCClusterState(out currentClusterState) && currentClusterState == AfracoClusterState.ClusterSlave)
                {
                    clusterMaster = GetClusterMaster();
                }
            }

            if (clusterMaster == null)
            {
                clusterMaster = Module;
            }

            if (DeviceDriver != null && clusterMaster != null && !string.IsNullOrEmpty(command))
            {
                LCReplyData reply;
                try
                {
                    reply = DeviceDriver.Send(clusterMaster, command);
                }
                catch(Exception ex)
                {
                    // The message is taken from the inner exception when there is one, otherwise
                    // from the exception itself.
                    if (ex.InnerException != null)
                    {
                        errorMessage = ex.InnerException.Message;
                    }
                    else
                    {
                        errorMessage = ex.Message;
                    }
                    return false;
                }

                if (reply != null && reply.IsAcceptedCommand)
                {
                    if (reply.Type == LCReplyData.ReplyType.ReplyError || reply.Type == LCReplyData.ReplyType.ReplyImpossible)
                    {
                        errorMessage = reply.CodeDescriptionLocalized;
                        return false;
                    }

                    //check data
                    if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                    {
                        try
                        {
                            // List data is taken as it is, without the comma split done by the
                            // two-argument QueryDevice.
                            List<LCListDataRecord> data = ((LCListData)reply.AdditionalLabDeviceData).Data;
                            foreach (LCListDataRecord record in data)
                            {
                                retVal.AddRange(record.Values);
                            }
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        // Without list data the plain reply is split on ';'. Only entries that
                        // contain ':' and are not the addressed module's own identifier are kept.
                        // Example: "A:1;B;C:2" gives [A:1, C:2].
                        string[] options = reply.Reply.Split(';');
                        if (options != null && options.Length > 0)
                        {
                            for (int i = 0; i < options.Length; i++)
                            {
                                if (!options[i].Equals(clusterMaster.ModuleUniqueIdentifier) && options[i].Contains(":"))
                                    retVal.Add(options[i]);
                            }
                        }
                    }


                    // For modules whose type does not contain 1364, the addressed module's
                    // identifier is also removed from list data; Remove drops only its first
                    // occurrence. Modules with 1364 in their type can therefore list themselves.
                    if (!clusterMaster.ModuleType.Contains("1364"))
                    {
                        if (retVal.Contains(clusterMaster.ModuleUniqueIdentifier))
                        {
                            retVal.Remove(clusterMaster.ModuleUniqueIdentifier);
                        }
                    }

                    return true;
                }

                if (reply != null)
                {
                    errorMessage = reply.CodeDescriptionLocalized;
                }
            }

            return false;
        }

        #endregion CTC Positions

        /// <summary>
        /// Sets the delay volume information.
        /// </summary>
        /// <param name="delayVolumeInformation">The delay volume information.</param>
        /// <returns></returns>
        public bool SetDelayVolumeInformation(DelayVolumeInformation delayVolumeInformation)
        {
            string dummyErrorMessage;
            return SetDelayVolumeInformation(delayVolumeInformation, out dummyErrorMessage);
        }

        /// <summary>
        /// Sets the delay volume information.
        /// </summary>
        /// <param name="delayVolumeInformation">The delay volume information.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool SetDelayVolumeInformation(DelayVolumeInformation delayVolumeInformation, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Null input fails. An object with neither value modified counts as success without
            // any command, and Saved is set to false to show that nothing was written.
            if (delayVolumeInformation == null)
            {
                return false;
            }

            //without changes: skip
            if (!delayVolumeInformation.DelayVolume.Modified && !delayVolumeInformation.DelayTimeInMilliSec.Modified)
            {
                delayVolumeInformation.Saved = false;
                return true;
            }

            LCReplyData reply;

            if (!_isGenericFractionCollector)
            {
                // Classic collectors store time and volume together: identifier X with time 500
                // and volume 9 sends PDDL "X", 500, 9.
                reply = SendCommandSynchronously(string.Format("PDDL \"{0}\", {1}, {2}"
                , delayVolumeInformation.DetectorUniqueIdentifier
                , delayVolumeInformation.DelayTimeInMilliSec.Value
                , delayVolumeInformation.DelayVolume.Value));
            }
            else
            {
                // Generic collectors store only the volume. The JSON command is tried first, and a
                // reply with code number 503 switches to the older FRACCOL:PEAKDET:DEADVOLUME:ADD
                // form. Example: volume 9 for X sends FRACCOL:DEADVOLUME:ADD
                // '{"DVol":9,"TSrc":"X","Type":2}'; the doubled braces in the format are literal
                // braces.
                reply = SendCommandSynchronously(string.Format("FRACCOL:DEADVOLUME:ADD '{{\"DVol\":{0},\"TSrc\":\"{1}\",\"Type\":2}}'"
                , delayVolumeInformation.DelayVolume.Value
                , delayVolumeInformation.DetectorUniqueIdentifier));

                if (reply != null && !reply.IsAcceptedCommand && reply.CodeNumber == 503)
                {
                    reply = SendCommandSynchronously(string.Format("FRACCOL:PEAKDET:DEADVOLUME:ADD \"{0}\", {1}"
                        , delayVolumeInformation.DetectorUniqueIdentifier
                        , delayVolumeInformation.DelayVolume.Value));
                }
            }

            // Success clears both Modified flags, so an unchanged object is skipped next time.
            if (reply != null && reply.IsAcceptedCommand)
            {
                delayVolumeInformation.DelayVolume.Modified = false;
                delayVolumeInformation.DelayTimeInMilliSec.Modified = false;
                delayVolumeInformation.Saved = true;
                return true;
            }

            if (reply != null)
            {
                // The message combines the localized description with the reply code in the
                // current UI culture.
                errorMessage = string.Format(CultureInfo.CurrentUICulture,Strings.ErrorMessageWithCodeNumber, reply.CodeDescriptionLocalized, reply.Code);
            }
            return false;
        }


        /// <summary>
        /// Finds the running pump.
        /// </summary>
        /// <returns></returns>
        public LC1100Module FindRunningPump()
        {
            // Every module whose class name contains "Pump" is asked ACT:PUMP?; the first accepted
            // reply other than "0" marks that module as running. Modules that throw are skipped.
            // Null means no pump is running or there is no driver.
            if (DeviceDriver == null)
            {
                return null;
            }
            foreach (LC1100Module module in DeviceDriver.Modules)
            {
                if (module.ModuleClassName.Contains("Pump"))
                {
                    try
                    {
                        LCReplyData reply = DeviceDriver.Send(module, "ACT:PUMP?");

                        if (reply.IsAcceptedCommand)
                        {
                            if ("0" != reply.Reply)
                            {
                                return module;
                            }
                        }                        
                    }
                    catch
                    {
                        //nop
                    }
                }

            }

            return null;
        }

        /// <summary>
        /// Turns off any running pump.
        /// </summary>
        public void TurnOffAnyRunningPump()
        {
            // Sends PUMP 0 to one pump at a time and scans again after each. It returns only when
            // no pump reports running, so it keeps looping while any pump answers with a non-zero
            // value.
            LC1100Module foundPump = FindRunningPump();

            while (foundPump != null)
            {
                DeviceDriver.Send(foundPump, "PUMP 0");
                foundPump = FindRunningPump();
            }
        }

        /// <summary>
        /// Turns off any running pump if required.
        /// </summary>
        /// <returns></returns>
        public bool TurnOffAnyRunningPumpIfRequired()
        {
            // turn off pump first (only microscale)
            if (this.Version == AfracoVersion.MicroScale)
            {
                // Only microscale collectors stop pumps. The method returns false only when a pump
                // is running and the user vetoes.
                if (FindRunningPump() != null)
                {
                    if (RaiseTurnOffPump())
                    {
                        TurnOffAnyRunningPump();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the cluster master unique identifier.
        /// </summary>
        /// <returns></returns>
        public string GetClusterMasterUniqueIdentifier()
        {
            // Answers from the cached master first. Otherwise a master answers with its own
            // identifier, and a module that is not a slave gets string.Empty.
            if (clusterMaster != null)
            {
                return clusterMaster.ModuleUniqueIdentifier;
            }

            if (DeviceDriver == null || Module == null)
            {
                return string.Empty;
            }

            if (ClusterState == AfracoClusterState.ClusterMaster)
            {
                return Module.ModuleUniqueIdentifier;
            }

            if (ClusterState != AfracoClusterState.ClusterSlave)
            {
                return string.Empty;
            }

            try
            {
                // A slave scans a copy of the driver's module list, skipping itself, and builds an
                // AfracoDevice for each other module to read its cluster state. The first master
                // whose remote service lists this module as a configured partner wins. Each probe
                // device runs Initialize. Any exception ends the scan with string.Empty.
                foreach (LC1100Module module in DeviceDriver.Modules.ToArray())
                {
                    if (module.ModuleUniqueIdentifier == Module.ModuleUniqueIdentifier)
                    {
                        continue;
                    }

                    AfracoDevice dev = new AfracoDevice(DeviceDriver, module);
                    if (dev.ClusterState == AfracoClusterState.ClusterMaster)
                    {
                        LCRemoteService remoteCLient = new LCRemoteService(DeviceDriver, module);
                        if (remoteCLient.ConfiguredPartners.Contains(Module.ModuleUniqueIdentifier))
                        {
                            return module.ModuleUniqueIdentifier;
                        }
                    }

                }
            }
            catch
            {
            }

            return string.Empty;
        }




        /// <summary>
        /// Gets the cluster master.
        /// </summary>
        /// <returns></returns>
        public LC1100Module GetClusterMaster()
        {
            if (clusterMaster != null)
            {
                return clusterMaster;
            }

            // The module found is cached. If nothing matches, null is stored and the lookup runs
            // again next time; a cluster event also clears the cache.
            string uniqueIdentifier = GetClusterMasterUniqueIdentifier();
            clusterMaster = DeviceDriver.Modules.Find(temp => temp.ModuleUniqueIdentifier == uniqueIdentifier);

            return clusterMaster;
        }

        #endregion Private Helper Methods

        #region AFC Need

        /// <summary>
        /// Determines whether [is classical afraco] [the specified unique identifier or module type].
        /// </summary>
        /// <param name="uniqueIdentifierOrModuleType">Type of the unique identifier or module.</param>
        /// <returns>
        ///   <c>true</c> if [is classical afraco] [the specified unique identifier or module type]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsClassicalAfraco(string uniqueIdentifierOrModuleType)
        {
            // Only the part before the first ':' is matched, so both a bare type and an identifier
            // that starts with it work. Example: "G1364C:rest" is classical, while "K1364F" is
            // not, because only suffixes A to D count.
            string[] components = uniqueIdentifierOrModuleType.Split(':');
            if (components.Length > 0)
            {
                return (new Regex(@"[GK]1364[A-D]").IsMatch(components[0]));
            }

            return false;
        }

        /// <summary>
        /// Changes the needle if prep system.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="moduleUnderTest">The module under test.</param>
        /// <param name="message">The message.</param>
        /// <param name="doInstall">if set to <c>true</c> [do install].</param>
        /// <param name="adapterHasBeenChanged">if set to <c>true</c> [adapter has been changed].</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        internal static SamplerEnhancedProcedureBase.InternalTestResult ChangeNeedleIfPrepSystem(IxteVexDevDrv instrument, LC1100Module moduleUnderTest, string message, bool doInstall, out bool adapterHasBeenChanged, out string errorMessage)
        {
            // Returns Skipped when the instrument or module is missing. Without a message,
            // doInstall chooses between the install and the remove prompt.
            adapterHasBeenChanged = false;
            errorMessage = string.Empty;
            if (instrument == null || moduleUnderTest == null)
            {
                return SamplerEnhancedProcedureBase.InternalTestResult.Skipped;
            }

            if (string.IsNullOrEmpty(message))
            {
                message = doInstall ? Strings.DVTInstallFDSAdapter : Strings.DVTRemoveFDSAdapter;
            }

            AfracoVersion version = GetVersion(moduleUnderTest);

            Control parent = null;
            // Only preparative collectors need the adapter step. PreperativeScale uses the dialog
            // flow below; CellariusPreparative hands it to CellariusDevice. The dialog parent is
            // the active form, else the first open form, else none. Other versions return Success
            // with adapterHasBeenChanged false.
            switch (version)
            {
                case AfracoVersion.PreperativeScale:
                    parent = Form.ActiveForm == null ? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null) : Form.ActiveForm;
                    return InstallOrRemovePusherAdapter(instrument, moduleUnderTest, parent, message, out adapterHasBeenChanged, out errorMessage);
                case AfracoVersion.CellariusPreparative:
                    CellariusDevice cellario = new CellariusDevice(instrument, moduleUnderTest);
                    parent = Form.ActiveForm == null ? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null) : Form.ActiveForm;
                    DialogResult result;
                    if (!cellario.InstallOrRemovePusherAdapter(parent, doInstall, message, out result, out errorMessage))
                    {
                        // Cancel in the Cellarius dialog gives AbortedByUser; any other failure
                        // gives Error.
                        if (result == DialogResult.Cancel)
                        {
                            return SamplerEnhancedProcedureBase.InternalTestResult.AbortedByUser;
                        }
                        return SamplerEnhancedProcedureBase.InternalTestResult.Error;
                    }
                    adapterHasBeenChanged = true;
                    return  SamplerEnhancedProcedureBase.InternalTestResult.Success;
                default:
                    break;
            }

            //please leave that here for any extensions
            return SamplerEnhancedProcedureBase.InternalTestResult.Success;
        }

        /// <summary>
        /// Installs the or remove pusher adapter.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="moduleUnderTest">The module under test.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="message">The message.</param>
        /// <param name="adapterHasBeenChanged">if set to <c>true</c> [adapter has been changed].</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        private static SamplerEnhancedProcedureBase.InternalTestResult InstallOrRemovePusherAdapter(IxteVexDevDrv instrument, LC1100Module moduleUnderTest, Control parent, string message, out bool adapterHasBeenChanged, out string errorMessage)
        {
            adapterHasBeenChanged = false;
            errorMessage = string.Empty;

            // Sequence: send CNON if ServiceMode reports code 4357, open the door, prompt until
            // the front door state changes or the user cancels, then send CNOF. Having no
            // ServiceMode state at all is an Error.
            LCEventData evtData = instrument.LookupStateMachine(moduleUnderTest, "ServiceMode");
            if (evtData == null)
            {
                return SamplerEnhancedProcedureBase.InternalTestResult.Error;
            }

            LCReplyData reply = null;
            //CNA -> CNON
            if (evtData.CodeNumber == 4357)
            {
                reply = instrument.SendAndWaitForEvent(moduleUnderTest, "CNON", 10000, true, "4356");
                if (!reply.IsAcceptedCommand)
                {
                    return SamplerEnhancedProcedureBase.InternalTestResult.Error;
                }
                // Fixed 2 s pause after CNON is accepted, before the door is opened.
                System.Threading.Thread.Sleep(2000);
            }

            AfracoDevice device = new AfracoDevice(instrument, moduleUnderTest);

            reply = device.Door.DoOpen();
            if (!reply.IsAcceptedCommand)
            {
                if (reply.CodeNumber == 3836) //lifter not at height
                {
                    System.Threading.Thread.Sleep(4000);
                    // Only one retry, after 4 s; a second rejection ends as Error with the reply's
                    // description.
                    reply = device.Door.DoOpen();
                }
            }

            if (!reply.IsAcceptedCommand)
            {
                errorMessage = reply.CodeDescriptionLocalized;
                return SamplerEnhancedProcedureBase.InternalTestResult.Error;
            }

            DialogResult result = DialogResult.None;
            evtData = instrument.LookupStateMachine(moduleUnderTest, "FrontDoor");
            // The prompt repeats while the front door state code is 4350, checked 500 ms after
            // each answer, so OK alone does not end the loop. Cancel ends it with AbortedByUser,
            // and CNOF is then not sent.
            while (DialogResult.Cancel != result && evtData != null && evtData.CodeNumber == 4350)
            {
                result = MessageBox.Show(parent
                    , message
                    , Application.ProductName
                    , MessageBoxButtons.OKCancel
                    , MessageBoxIcon.Exclamation);

                System.Threading.Thread.Sleep(500);

                evtData = instrument.LookupStateMachine(moduleUnderTest, "FrontDoor");
            }


            if (DialogResult.Cancel == result)
            {
                return SamplerEnhancedProcedureBase.InternalTestResult.AbortedByUser;
            }

            // Set before CNOF, so a failing CNOF returns Error with adapterHasBeenChanged still
            // true.
            adapterHasBeenChanged = true;

            reply = instrument.SendAndWaitForEvent(moduleUnderTest, "CNOF", 10000, true, "4357");
            return reply.IsAcceptedCommand ? SamplerEnhancedProcedureBase.InternalTestResult.Success : SamplerEnhancedProcedureBase.InternalTestResult.Error;
        }

        /// <summary>
        /// Waits for events.
        /// </summary>
        /// <returns></returns>
        private bool WaitForEvents()
        {
            // Polls every 100 ms, with no time limit, until AfracoDevice_OnEvent has removed every
            // awaited code. DoEvents processes window messages while waiting.
            while (_eventNumbersToWaitFor.Count > 0)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            return true;
        }

#endregion

        /// <summary>
        /// Afracoes the device_ on event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs"/> instance containing the event data.</param>
        void AfracoDevice_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData evtData = e.Data as LCEventData;
            // Payloads that are not LCEventData are ignored.
            if (evtData == null)
            {
                return;
            }

            // Remove takes out one occurrence, so a code listed twice has to arrive twice.
            if (_eventNumbersToWaitFor.Contains(evtData.CodeNumber))
            {
                _eventNumbersToWaitFor.Remove(evtData.CodeNumber);
            }
            int result = evtData.CodeNumber;
            switch (result)
            {
                // Both codes only notify listeners that TrayConfiguration changed.
                case 4768:
                    RaisePropertyChangedEvent("TrayConfiguration");
                    break;
                case 4252:
                    RaisePropertyChangedEvent("TrayConfiguration");
                    break;
                case 4854:
                case 4855:
                case 4856:
                    // Any of these three codes drops all cluster caches and the configured
                    // fraction collector list, so the next read of ClusterState, GetClusterMaster
                    // or ConfiguredFractionCollectors asks the device again. The cached version
                    // and the generic-collector flag are kept.
                    clusterState = AfracoClusterState.Undefined;
                    clusterIndex = -1;
                    clusterMaster = null;
                    configuredFractionCollectors = null;
                    break;
            }
        }
    }
}
