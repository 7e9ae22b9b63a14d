/*
 * Wraps one LC module as a remote-service provider. At construction it picks a table of firmware
 * command strings by matching the module's unique identifier, and the list-refresh overrides then
 * query the device with those commands to fill the possible, configured and not-ready server
 * lists. Services with explicit commands use them directly. Services flagged for the default
 * firmware interface fall back to generic list queries and REMOTECLIENT setup and teardown
 * commands. The configuration methods return an empty string on success or an error text, and the
 * read-only properties supply a name, picture and status for display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.DeviceRemoteService
{
    public class LCRemoteService : RemoteServiceBase
    {
        private LC1100Module _lcModule;
        public LC1100Module Module { get { return _lcModule; } }
        private IxteVexDevDrv _devDrv;
        public IxteVexDevDrv Instrument { get { return _devDrv; } }

        /// <summary>
        /// Maps each service name to its command set. InitializeCommandLists fills it once, and the
        /// list refreshes and configuration methods read it.
        /// </summary>
        private Dictionary<string, LCCommands> _remoteServiceCommands = new Dictionary<string, LCCommands>();

        /// <summary>
        /// Semicolon-separated queries whose replies list the partners that are currently active;
        /// used only when _missingPartnersCommand is empty.
        /// </summary>
        private string _activePartnersCommands = "";
        /// <summary>
        /// Single query that returns the not-ready partners directly; when set, it takes priority
        /// over _activePartnersCommands.
        /// </summary>
        private string _missingPartnersCommand = "";

        #region "Constuctor, and Methods to Query/Update Lists"
        /// <summary>
        /// The command table must be filled before UpdateLists, because the refresh overrides below
        /// read it to decide which queries to send.
        /// </summary>
        public LCRemoteService(IxteVexDevDrv devDrv, LC1100Module lcModule) : base(lcModule.ModuleUniqueIdentifier)
        {
            _lcModule = lcModule;
            _devDrv = devDrv;

            InitializeCommandLists();
            UpdateLists();
        }
        /// <summary>
        /// Without a module object, QueryDevice never reaches the device. Every device-derived list
        /// stays empty, the generic branch of InitializeCommandLists finds no services, and Name
        /// and Picture are derived from the identifier string alone.
        /// </summary>
        public LCRemoteService(IxteVexDevDrv devDrv, String moduleUniqueIdentifier) : base(moduleUniqueIdentifier)
        {
            _lcModule = null;
            _devDrv = devDrv;

            InitializeCommandLists();
            UpdateLists();
        }

        /// <summary>
        /// Service names come only from the command table keys, and the other refreshes iterate
        /// _remoteServices, so they see the services chosen at construction.
        /// </summary>
        protected override void UpdateRemoteServicesList()
        {
            _remoteServices.Clear();
            _remoteServices.AddRange(_remoteServiceCommands.Keys);
            RaisePropertyChanged("RemoteServices");
        }
        protected override void UpdatePossibleServersList()
        {
            _possibleServers.Clear();
            List<string> possibles;
            foreach (String remoteService in _remoteServices)
            {
                // The ContainsKey guard stops a repeated service name from adding a second entry.
                // Each service gets a list even when no query succeeds, so readers can index by
                // any service name.
                if (!_possibleServers.ContainsKey(remoteService))
                {
                    _possibleServers.Add(remoteService, new List<String>());
                    if (_remoteServiceCommands.ContainsKey(remoteService))
                    {
                        // An explicit possible-servers command wins; the default firmware
                        // interface is consulted only when that command is empty.
                        if (!String.IsNullOrEmpty(_remoteServiceCommands[remoteService].PossibleServers))
                        {
                            if (QueryDevice(_remoteServiceCommands[remoteService].PossibleServers, out possibles))
                            {
                                _possibleServers[remoteService].AddRange(possibles);
                            }
                        }
                        else
                        {
                            if (_remoteServiceCommands[remoteService].SupportsDefaultFWInterface)
                            {
                                // The RCA_ list is tried first and the RC_ list only if that query
                                // fails. For example, service ActualFlow sends list
                                // "RCA_POSSIBLE_SERVERS:ActualFlow" and, on failure, list
                                // "RC_POSSIBLE_SERVERS:ActualFlow".
                                if (QueryDevice("list \"RCA_POSSIBLE_SERVERS:" + remoteService + "\"", out possibles))
                                {
                                    _possibleServers[remoteService].AddRange(possibles);
                                }
                                else if (QueryDevice("list \"RC_POSSIBLE_SERVERS:" + remoteService + "\"", out possibles))
                                {
                                    _possibleServers[remoteService].AddRange(possibles);
                                }
                            }
                        }
                    }
                }
            }
            RaisePropertyChanged("PossibleServers");
        }
        protected override void UpdateConfiguredServersList()
        {
            _configuredServers.Clear();
            List<string> configureds;
            foreach (String remoteService in _remoteServices)
            {
                if (!_configuredServers.ContainsKey(remoteService))
                {
                    _configuredServers.Add(remoteService, new List<String>());
                    if (_remoteServiceCommands.ContainsKey(remoteService))
                    {
                        // Same lookup order as the possible-servers refresh: the explicit query
                        // first, otherwise the RCA_ and then RC_ configured-servers lists for
                        // services flagged for the default interface.
                        if (!String.IsNullOrEmpty(_remoteServiceCommands[remoteService].GetConfiguredServers))
                        {
                            if (QueryDevice(_remoteServiceCommands[remoteService].GetConfiguredServers, out configureds))
                            {
                                _configuredServers[remoteService].AddRange(configureds);
                            }
                        }
                        else
                        {
                            if (_remoteServiceCommands[remoteService].SupportsDefaultFWInterface)
                            {
                                if (QueryDevice("list \"RCA_CONFIGURED_SERVERS:" + remoteService + "\"", out configureds))
                                {
                                    _configuredServers[remoteService].AddRange(configureds);
                                }
                                else if (QueryDevice("list \"RC_CONFIGURED_SERVERS:" + remoteService + "\"", out configureds))
                                {
                                    _configuredServers[remoteService].AddRange(configureds);
                                }
                            }
                        }
                    }
                }
            }
            RaisePropertyChanged("ConfiguredServers");
        }
        protected override void UpdateMissingServersList()
        {
            // No device query is made here; after clearing, only EnsureRemoteServiceKeysExist adds
            // to the dictionary.
            _missingServers.Clear();
            EnsureRemoteServiceKeysExist(_missingServers);
            RaisePropertyChanged("MissingServers");
        }

        protected override void UpdateNotReadyRemoteServicesList()
        {
            _notReadyRemoteServices.Clear();
            // Without both module and driver, the list is left empty and only the change
            // notification is raised.
            if (_lcModule != null && _devDrv != null)
            {
                if (!String.IsNullOrEmpty(_missingPartnersCommand))
                {
                    // The single-argument QueryDevice returns an empty list on failure, so a
                    // rejected query leaves the list empty rather than throwing.
                    _notReadyRemoteServices.AddRange(QueryDevice(_missingPartnersCommand));
                }
                else if (!String.IsNullOrEmpty(_activePartnersCommands))
                {
                    List<string> activeServers = new List<string>();
                    // For example, "LPLP?;LVPM?" sends two queries and concatenates their results
                    // into one active list.
                    String[] commands = _activePartnersCommands.Split(';');
                    foreach (String command in commands)
                    {
                        activeServers.AddRange(QueryDevice(command));
                    }
                    // The active lists of all commands are combined, and each configured server
                    // missing from them is listed once. This reads ConfiguredServers, so the
                    // configured list must be refreshed before this runs.
                    foreach (String server in SummarizeDictionaryValues(ConfiguredServers))
                    {
                        if (!activeServers.Contains(server) && !_notReadyRemoteServices.Contains(server))
                        {
                            _notReadyRemoteServices.Add(server);
                        }
                    }
                }
                else
                {
                    // Fallback when neither command is defined: a configured server counts as not
                    // ready when no module with that identifier is known to the driver.
                    _notReadyRemoteServices.AddRange(DetermineMissingCANModules(SummarizeDictionaryValues(ConfiguredServers)));
                }
            }
            RaisePropertyChanged("NotReadyRemoteServices");
        }
        protected override void UpdateConfigurableRemoteServicesList()
        {
            _configurableRemoteServices.Clear();
            foreach (String remoteService in _remoteServiceCommands.Keys)
            {
                // A service is configurable when it has an explicit set command or is flagged for
                // REMOTECLIENT setup. This loops over the command table itself, not over
                // _remoteServices.
                if (!String.IsNullOrEmpty(_remoteServiceCommands[remoteService].SetConfiguredServers) || _remoteServiceCommands[remoteService].SupportsDefaultFWInterface)
                {
                    _configurableRemoteServices.Add(remoteService);
                }
            }
            RaisePropertyChanged("ConfigurableRemoteServices");
        }

        #endregion "Methods to Query/Update Lists"

        #region "Instantiation Configuration"

        /// <summary>
        /// Branches are tested in order and only the first match runs. Patterns are unanchored
        /// regular expressions, so a pattern matches if it occurs anywhere in the identifier, and
        /// an alternation such as "1376|2226" accepts either substring.
        /// </summary>
        private void InitializeCommandLists()
        {
            if (UniqueIdentifierMatches("1364"))
            {
                _missingPartnersCommand = "CCMP?";

                // The four arguments are the possible, get, set and clear commands.
                // SetConfiguration fills {0} with the semicolon-joined server list, and this
                // family prepends the module's own identifier. For example, servers "X:1;Y:2" give
                // CCG "<own id>;X:1;Y:2".
                _remoteServiceCommands.Add("CCG", new LCCommands("PCCG?", "CCG?", "CCG \"" + _uniqueIdentifier + ";{0}\"", "CCG \"\""));
                _remoteServiceCommands.Add("CCP", new LCCommands("PCCP?", "CCP?", "CCP \"" + _uniqueIdentifier + ";{0}\"", "CCP \"\""));
                _remoteServiceCommands.Add("CCV", new LCCommands("PCCV?", "CCV?", "CCV \"" + _uniqueIdentifier + ";{0}\"", "CCV \"\""));
                _remoteServiceCommands.Add("CCF", new LCCommands("PCCF?", "CCF?", "CCF \"" + _uniqueIdentifier + ";{0}\"", "CCF \"\""));
                _remoteServiceCommands.Add("CCR", new LCCommands("PCCR?", "CCR?", "CCR \"" + _uniqueIdentifier + ";{0}\"", "CCR \"\""));
                _remoteServiceCommands.Add("CCS", new LCCommands("PCCS?", "CCS?", "CCS \"" + _uniqueIdentifier + ";{0}\"", "CCS \"\""));
                _remoteServicesUserNames.Add("CCG", Strings.RemoteServiceClusterConfigurationWithDigitalTriggers);
                _remoteServicesUserNames.Add("CCP", Strings.RemoteServiceClusterConfigurationWithPeakDetection);
                _remoteServicesUserNames.Add("CCV", Strings.RemoteServiceClusterConfigurationWithVolumeControl);
                _remoteServicesUserNames.Add("CCF", Strings.RemoteServiceClusterConfigurationWithFractionCollectors);
                _remoteServicesUserNames.Add("CCR", Strings.RemoteServiceClusterConfigurationForFCRecoveryOfSolvent);
                _remoteServicesUserNames.Add("CCS", Strings.RemoteServiceClusterConfigurationWithASelectionValve);
            }
            else if (UniqueIdentifierMatches("1316"))
            {
                // These three queries are merged into one active-partner list when computing
                // not-ready servers.
                _activePartnersCommands = "LPLP?;LVPM?;LCFL?";

                _remoteServiceCommands.Add("PLP", new LCCommands("PPLP?", "DPLP?", "DPLP \"{0}\"", "DPLP \"\""));
                _remoteServiceCommands.Add("VPM", new LCCommands("PVPM?", "DVPM?", "DVPM \"{0}\"", "DVPM \"\""));
                _remoteServiceCommands.Add("CLFW", new LCCommands("PCFW?", "CLFW?", "CLFW \"{0}\"", "CLFW \"\""));
                _remoteServicesUserNames.Add("PLP", "High pressure limit cluster configuration");
                _remoteServicesUserNames.Add("VPM", "Valve position cluster configuration");
                _remoteServicesUserNames.Add("CLFW", "Flow compensation cluster configuration");

            }
            else if (UniqueIdentifierMatches("4286"))
            {
                // This branch has no missing- or active-partners command, so its not-ready servers
                // come from comparing configured servers with the driver's module list.
                _remoteServiceCommands.Add("CFL", new LCCommands("PCFL?", "CFLW?", "CFLW \"{0}\"", "CFLW \"\""));
                _remoteServicesUserNames.Add("CFL", "Main pump cluster configuration");
            }
            else if (UniqueIdentifierMatches("1361"))
            {
                _remoteServiceCommands.Add("CCP", new LCCommands("PCCP?", "CCFG?", "CCFG \"{0}\"", "CCFG \"\""));
                _remoteServicesUserNames.Add("CCP", "Composition cluster configuration");
            }
            else if (UniqueIdentifierMatches("1376|2226") )
            { 
                _remoteServiceCommands.Add("FCCC", new LCCommands("FCCP?", "FCCC?", "FCCC \"{0}\"", "FCCC \"\""));
                _remoteServicesUserNames.Add("FCCC", "Fast composition change service");
            }
            else if (UniqueIdentifierMatches("1367|1377|2258|5667A|4226"))
            {
                _remoteServiceCommands.Add("ICV", new LCCommands("PICV?", "VCFG?", "VCFG \"{0}\"", "VCFG \"\""));
                // Identifiers containing 2258 get only the ICV command set.
                if (!_uniqueIdentifier.Contains("2258"))
                {
                    _remoteServiceCommands.Add("ICS", new LCCommands("PICS?", "SCFG?", "SCFG \"{0}\"", "SCFG \"\""));
                    _remoteServiceCommands.Add("ICF", new LCCommands("PICF?", "FCFG?", "FCFG \"{0}\"", "FCFG \"\""));
                }
                _remoteServicesUserNames.Add("ICV", Strings.RemoteServiceClusterConfigurationWithVolumeControl);
                _remoteServicesUserNames.Add("ICS", Strings.RemoteServiceClusterConfigurationWithASelectionValve);
                _remoteServicesUserNames.Add("ICF", "Cluster configuration with Agilent flex cube.");
            }
            else if (UniqueIdentifierMatches("4227"))
            {
                // Valve-prefixed queries address each of the two valves separately. All four
                // results are merged when deciding which configured partners are inactive.
                _activePartnersCommands = "VLV1:LPLP?;VLV2:LPLP?;VLV1:LVPM?;VLV2:LVPM?";
                _remoteServiceCommands.Add("VLV1:PLP", new LCCommands("VLV1:PPLP?", "VLV1:DPLP?", "VLV1:DPLP \"{0}\"", "VLV1:DPLP \"\""));
                _remoteServiceCommands.Add("VLV2:PLP", new LCCommands("VLV2:PPLP?", "VLV2:DPLP?", "VLV2:DPLP \"{0}\"", "VLV2:DPLP \"\""));
                _remoteServiceCommands.Add("VLV1:VPM", new LCCommands("VLV1:PVPM?", "VLV1:DVPM?", "VLV1:DVPM \"{0}\"", "VLV1:DVPM \"\""));
                _remoteServiceCommands.Add("VLV2:VPM", new LCCommands("VLV2:PVPM?", "VLV2:DVPM?", "VLV2:DVPM \"{0}\"", "VLV2:DVPM \"\""));
                _remoteServicesUserNames.Add("VLV1:PLP", "Pressure limit cluster configuration for valve #1");
                _remoteServicesUserNames.Add("VLV2:PLP", "Pressure limit cluster configuration for valve #2");
                _remoteServicesUserNames.Add("VLV1:VPM", "Position cluster configuration for valve #1");
                _remoteServicesUserNames.Add("VLV2:VPM", "Position cluster configuration for valve #2");
            }
            else if (UniqueIdentifierMatches("1170"))
            {
                _activePartnersCommands = "LPLP?;LVPM?";
                _remoteServiceCommands.Add("PLP", new LCCommands("PPLP?", "DPLP?", "DPLP \"{0}\"", "DPLP \"\""));
                _remoteServiceCommands.Add("VPM", new LCCommands("PVPM?", "DVPM?", "DVPM \"{0}\"", "DVPM \"\""));
                _remoteServicesUserNames.Add("PLP", "Pressure limit cluster configuration");
                _remoteServicesUserNames.Add("VPM", "Position cluster configuration");
            }
            else if (UniqueIdentifierMatches("1390B"))
            {
                // Matching identifiers get no services at all; returning here also keeps them out
                // of the generic branch below.
                return;
            }
            else if (UniqueIdentifierMatches("4212|7117"))
            {
                // Empty command strings plus the true flag route every query and configuration for
                // these services through the default firmware interface: list RCA_/RC_ queries and
                // REMOTECLIENT setup and teardown.
                _remoteServiceCommands.Add("HDR_Cluster", new LCCommands("", "", "", "", true));
                _remoteServicesUserNames.Add("HDR_Cluster", Strings.RemoteServiceClusterConfigurationWithHDRDad);
                _remoteServiceCommands.Add("ActualFlow", new LCCommands("", "", "", "", true));
                _remoteServicesUserNames.Add("ActualFlow", Strings.RemoteServiceClusterConfigurationWithPump);
            }
            else if (!String.IsNullOrEmpty(_uniqueIdentifier) && !_uniqueIdentifier.StartsWith("G13", StringComparison.InvariantCultureIgnoreCase))
            {
                // Any other non-empty identifier that does not start with G13 (case-insensitive)
                // asks the device for its service names. Each name becomes a default-interface
                // service with a formatted display name.
                List<String> remoteServices = GetGenericInterfaceServiceNames();
                foreach (String remoteService in remoteServices)
                {
                    _remoteServiceCommands.Add(remoteService, new LCCommands("", "", "", "", true));
                    _remoteServicesUserNames.Add(remoteService, String.Format(Strings.RemoteServiceClusterConfigurationWithGenericService, remoteService));
                }
            }
        }

        /// <summary>
        /// Builds a new Regex on each call and reports whether the pattern occurs anywhere in the
        /// identifier.
        /// </summary>
        private bool UniqueIdentifierMatches(string pattern)
        {
            return (new Regex(pattern).IsMatch(_uniqueIdentifier));
        }
        
        /// <summary>
        /// Tries the RCA_ list first and the RC_ list only if that query fails. QueryDevice always
        /// assigns a fresh list, so the result is never null and is empty when both queries fail.
        /// </summary>
        private List<String> GetGenericInterfaceServiceNames()
        {
            List<String> services;

            if (!QueryDevice("list \"RCA_REMOTE_SERVICES\"", out services))
            {
                QueryDevice("list \"RC_REMOTE_SERVICES\"", out services);
            }
            return services;
        }

        #endregion "Instantiation Configuration"

        #region "Query Device"
        /// <summary>
        /// Returns true only when the driver accepted the command and the reply type is neither
        /// impossible nor error; any exception from Send yields false. retVal is a new list in
        /// every case, so callers can use it after a failure.
        /// </summary>
        private bool QueryDevice(string command, out List<String> retVal)
        {
            retVal = new List<string>();
            if (_devDrv != null && _lcModule != null && !string.IsNullOrEmpty(command))
            {
                LCReplyData reply;
                try { reply = _devDrv.Send(_lcModule, command); }
                catch { return false; }
                if (reply != null && reply.IsAcceptedCommand)
                {
                    if (reply.Type == LCReplyData.ReplyType.ReplyImpossible
                        || reply.Type == LCReplyData.ReplyType.ReplyError) { return false; }

                    // Each non-empty value in a list reply contributes its text before the first
                    // comma; for example, "X:1,extra" adds "X:1". A parsing exception keeps
                    // whatever was collected and still returns true.
                    if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCListData)
                    {
                        try
                        {
                            foreach (LCListDataRecord record in ((LCListData)reply.AdditionalLabDeviceData).Data)
                            {
                                foreach (String value in record.Values)
                                {
                                    if (String.IsNullOrEmpty(value)) { continue; }
                                    retVal.Add(value.Split(',')[0]);
                                }
                            }
                        }
                        catch {}
                    }
                    else
                    {
                        // Plain replies are split on semicolons, keeping only entries that contain
                        // a colon and differ from this module's identifier. For example,
                        // "X:1;OWN:9;abc" with own identifier OWN:9 yields [X:1].
                        string[] arrays = reply.Reply.Split(';');
                        if (arrays != null && arrays.Length > 0)
                        {
                            for (int i = 0; i < arrays.Length; i++)
                            {
                                if (!arrays[i].Equals(_uniqueIdentifier) && arrays[i].Contains(":"))
                                {
                                    retVal.Add(arrays[i]);
                                }
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Convenience overload for callers that only need the list. The success flag is discarded,
        /// so a failed query and an empty reply look the same.
        /// </summary>
        private List<String> QueryDevice(String command)
        {
            List<String> retVal;
            QueryDevice(command, out retVal);
            return retVal;
        }

        /// <summary>
        /// Builds a separate module object from an identifier of the form first:second, passing
        /// both parts to the constructor; parts after the second are ignored. Identifiers without a
        /// colon get a module built from fixed default values. Lookup descriptions are queried only
        /// when a driver exists.
        /// </summary>
        private LC1100Module CreatePseudoDevice(String uniqueIdentifier)
        {
            if (String.IsNullOrEmpty(uniqueIdentifier) || !uniqueIdentifier.Contains(":"))
            {
                return new LC1100Module("G0000", "PR00000000");
            }
            else
            {
                string[] parts = uniqueIdentifier.Split(':');
                LC1100Module retVal = new LC1100Module(parts[0], parts[1]);
                if (_devDrv != null) { retVal.QueryLookupDescriptions(_devDrv); }
                return retVal;
            }
        }

        /// <summary>
        /// Starts from a copy of the required list and removes every occurrence of each identifier
        /// the driver currently knows. For example, required [A, B, A] with driver modules [A]
        /// gives [B]. Without a driver, the whole list is returned.
        /// </summary>
        private List<String> DetermineMissingCANModules(List<String> requiredModules)
        {
            List<String> retVal = new List<string>();
            retVal.AddRange(requiredModules);

            if (_devDrv != null)
            {
                foreach (LC1100Module module in _devDrv.Modules)
                {
                    if (retVal.Contains(module.ModuleUniqueIdentifier))
                    {
                        retVal.RemoveAll(delegate(String temp)
                            {
                                return (temp == module.ModuleUniqueIdentifier);
                            });
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Unlike DetermineMissingCANModules, each existing value removes only one occurrence:
        /// required [A, A, B] with existing [A] gives [A, B].
        /// </summary>
        private List<String> DetermineMissingValues(List<String> requiredValues, List<String> existingValues)
        {
            List<String> retVal = new List<string>(requiredValues);
            foreach (String value in existingValues)
            {
                if (retVal.Contains(value))
                {
                    retVal.Remove(value);                    
                }
            }
            return retVal;
        }

        /// <summary>
        /// Flattens all value lists in key enumeration order, keeping duplicates; a null dictionary
        /// yields an empty list.
        /// </summary>
        private List<String> SummarizeDictionaryValues(Dictionary<string, List<String>> dictionary)
        {
            List<String> retVal = new List<String>();
            if (dictionary != null)
            {
                foreach (String key in dictionary.Keys)
                {
                    foreach (String value in dictionary[key])
                    {
                        retVal.Add(value);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Union of both key sets without duplicates. Keys of the first dictionary come first, then
        /// keys found only in the second, in enumeration order.
        /// </summary>
        private List<String> SummarizeDictionaryKeys(Dictionary<string, List<String>> dictionary1, Dictionary<string, List<String>> dictionary2)
        {
            List<String> retVal = new List<string>(dictionary1.Keys);
            foreach (String key in dictionary2.Keys)
            {
                if (!retVal.Contains(key))
                {
                    retVal.Add(key);
                }
            }
            return retVal;
        }

        #endregion "Query Device"

        #region "Properties"
        /// <summary>
        /// Prefers the module's localized long name. Otherwise, for an identifier containing a
        /// colon, the driver looks up the module name for the text before the colon. Failing both,
        /// the base name is used.
        /// </summary>
        public override String Name
        {
            get
            {
                if (_lcModule != null)
                {
                    return _lcModule.ModuleLongNameOriginalLocalized;
                }
                else if (_devDrv != null)
                {
                        if (!String.IsNullOrEmpty(_uniqueIdentifier) && _uniqueIdentifier.Contains(":"))
                        {
                            return _devDrv.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.ModuleNames, _uniqueIdentifier.Split(':')[0], "");
                        }
                }
                return base.Name;
            }
        }

        /// <summary>
        /// When the module has no image, the unknown-module image is used. Without a module object,
        /// a new pseudo module is built on every read; it also queries lookup descriptions when the
        /// identifier has a colon and a driver exists.
        /// </summary>
        public override Image Picture
        {
            get
            {
                if (_lcModule != null)
                {
                    if (_lcModule.ModuleImage == null)
                    {
                        return _lcModule.ModuleImageUnknown;
                    }
                    return _lcModule.ModuleImage;
                }
                LC1100Module pseudo = CreatePseudoDevice(_uniqueIdentifier);
                if (pseudo.ModuleImage == null)
                {
                    return pseudo.ModuleImageUnknown;
                }
                return pseudo.ModuleImage;
            }
        }

        public override Color StatusColor
        {
            get
            {
                // The state is fetched from the driver on every read, which needs both module and
                // driver; otherwise the base color applies.
                if (_lcModule != null && _devDrv != null)
                {
                    switch (_devDrv.GetModuleState(_lcModule))
                    {
                        case LC1100ModuleState.Error:
                            return Color.Red;
                        case LC1100ModuleState.Resident:
                            return Color.Gray;
                        case LC1100ModuleState.Idle:
                            return Color.Lime;
                        case LC1100ModuleState.NotReady:
                            return Color.Yellow;
                        case LC1100ModuleState.Unknown:
                            // An Unknown state is yellow only for modules of the 1100 series type
                            // and red for every other series.
                            if (_lcModule.ModuleSeriesType == LC1100Module.SeriesTypes.Series1100)
                            {
                                return Color.Yellow;
                            }
                            return Color.Red;
                        case LC1100ModuleState.Test:
                            return Color.Yellow;
                        case LC1100ModuleState.Measurement:
                            return Color.Gray;
                        default:
                            return Color.Gray;
                    }
                }
                return base.StatusColor;
            }
        }
        public override String StatusText
        {
            get
            {
                if (_lcModule != null && _devDrv != null)
                {
                    // The text comes from the driver's state-machine entry named Ready for this
                    // module. An empty string is returned when there is no entry, or no module and
                    // driver.
                    LCEventData reply = _devDrv.LookupStateMachine(_lcModule, "Ready");
                    if (null != reply)
                    {
                        return reply.CodeDescriptionLocalized;
                    }
                }
                return "";
            }
        }

        #endregion "Properties"

        /// <summary>
        /// Returns an empty string on success, otherwise an error text. Default-interface services
        /// without a set command go to the list overload, splitting "X:1;Y:2" into [X:1, Y:2]. That
        /// overload's matching first condition sends REMOTECLIENT commands, so the two overloads
        /// never call each other more than once.
        /// </summary>
        public override string SetConfiguration(string serviceName, string serverUniqueIdentifiers)
		{
			if (_remoteServiceCommands.ContainsKey(serviceName) && _remoteServiceCommands[serviceName].SupportsDefaultFWInterface && String.IsNullOrEmpty(_remoteServiceCommands[serviceName].SetConfiguredServers))
			{
				return SetConfiguration(serviceName, new List<string>(serverUniqueIdentifiers.Split(';')));
			}
			else if (_configurableRemoteServices.Contains(serviceName) && _devDrv != null && _lcModule != null)
            {
                // The set template is formatted with the whole semicolon-separated string. A
                // rejected command returns the reply's localized code description.
                if (_remoteServiceCommands.ContainsKey(serviceName) && !String.IsNullOrEmpty(_remoteServiceCommands[serviceName].SetConfiguredServers))
                {
                    LCReplyData reply;
                    try
                    {
                        reply = _devDrv.Send(_lcModule, string.Format(_remoteServiceCommands[serviceName].SetConfiguredServers, serverUniqueIdentifiers));
                    }
                    catch (Exception ex)
                    {
                        // An exception surfaces as its inner exception's message when there is
                        // one, otherwise as its own message.
                        if (ex.InnerException != null)
                        {
                            return ex.InnerException.Message;
                        }
                        return ex.Message;
                    }
                    if (!reply.IsAcceptedCommand)
                    {
                        return reply.CodeDescriptionLocalized;
                    }
                    return "";
                }

            }
            // Everything not handled above goes to the base implementation: unknown or
            // non-configurable services, calls without driver or module, and configurable services
            // with no set command.
            return base.SetConfiguration(serviceName, serverUniqueIdentifiers);
        }

		/// <summary>
		/// Default-interface path: tears the service down, then sends one setup per server, so an
		/// empty list only clears the configuration. Processing stops at the first failure, and
		/// setups already accepted are not undone here.
		/// </summary>
		public string SetConfiguration(string serviceName, List<string> serverUniqueIdentifiers)
		{
			if (_remoteServiceCommands.ContainsKey(serviceName) && _remoteServiceCommands[serviceName].SupportsDefaultFWInterface && String.IsNullOrEmpty(_remoteServiceCommands[serviceName].SetConfiguredServers))
			{
				// Without driver or module nothing is sent, and an empty string is returned, the
				// same value as success.
				if (_devDrv != null && _lcModule != null)
				{
					LCReplyData reply;
					try
					{
						reply = _devDrv.Send(_lcModule, string.Format("REMOTECLIENT:TEARDOWN \"{0}\"", serviceName));
					}
					catch (Exception ex)
					{
						if (ex.InnerException != null)
						{
							return ex.InnerException.Message;
						}
						return ex.Message;
					}
                    if (reply.IsAcceptedCommand)
                    {
                        foreach (String serverUniqueIdentifier in serverUniqueIdentifiers)
                        {
                            try
                            {
                                reply = _devDrv.Send(_lcModule, string.Format("REMOTECLIENT:SETUP \"{0}\",\"{1}\"", serviceName, serverUniqueIdentifier));
                            }
                            catch (Exception ex)
                            {
                                if (ex.InnerException != null)
                                {
                                    return ex.InnerException.Message;
                                }
                                return ex.Message;
                            }
                            // Reply code 501 triggers one retry with the module's ID as a third
                            // argument. Any other rejection, or a rejected retry, ends the loop
                            // and returns its description.
                            if (!reply.IsAcceptedCommand && reply.CodeNumber == 501)
                            {
                                try
                                {
                                    reply = _devDrv.Send(_lcModule, string.Format("REMOTECLIENT:SETUP \"{0}\",\"{1}\",{2}", serviceName, serverUniqueIdentifier, _lcModule.ModuleID));
                                }
                                catch (Exception ex)
                                {
                                    if (ex.InnerException != null)
                                    {
                                        return ex.InnerException.Message;
                                    }
                                    return ex.Message;
                                }
                            }
                            if (!reply.IsAcceptedCommand)
                            {
                                return reply.CodeDescriptionLocalized;
                            }
                        }
                    }
                    else
                    {
                        return reply.CodeDescriptionLocalized;
                    }
				}
				return "";
			}
			else 
			{
				// Other services: the list is joined with semicolons, so [X:1, Y:2] becomes
				// "X:1;Y:2", and passed to the string overload. Leading empty entries are dropped,
				// because the first non-empty entry replaces the empty accumulator.
				String uniqueIdentifiers = "";
				foreach (String uniqueID in serverUniqueIdentifiers)
				{
					if (String.IsNullOrEmpty(uniqueIdentifiers))
					{
						uniqueIdentifiers = uniqueID;
					}
					else
					{
						uniqueIdentifiers = uniqueIdentifiers + ";" + uniqueID;
					}
				}
				return SetConfiguration(serviceName, uniqueIdentifiers);
			}
		}

        /// <summary>
        /// Uses the explicit clear command when present, else REMOTECLIENT:TEARDOWN for
        /// default-interface services. Returns an error text on rejection or exception, and an
        /// empty string otherwise, including when the service has neither option.
        /// </summary>
        public override string ClearConfiguration(string serviceName)
        {
            if (_configurableRemoteServices.Contains(serviceName) && _devDrv != null && _lcModule != null)
            {
                if (_remoteServiceCommands.ContainsKey(serviceName))
                {
                    LCReplyData reply = null;
                    if (!String.IsNullOrEmpty(_remoteServiceCommands[serviceName].ClearConfiguredServers))
                    {
                        try
                        {
                            reply = _devDrv.Send(_lcModule, _remoteServiceCommands[serviceName].ClearConfiguredServers);
                        }
                        catch (Exception ex)
                        {
                            if (ex.InnerException != null)
                            {
                                return ex.InnerException.Message;
                            }
                            return ex.Message;
                        }
                        if (!reply.IsAcceptedCommand)
                        {
                            return reply.CodeDescriptionLocalized;
                        }
                    }
                    else if (_remoteServiceCommands[serviceName].SupportsDefaultFWInterface)
                    {
                        try
                        {
                            reply = _devDrv.Send(_lcModule, string.Format("REMOTECLIENT:TEARDOWN \"{0}\"", serviceName));
                        }
                        catch (Exception ex)
                        {
                            if (ex.InnerException != null)
                            {
                                return ex.InnerException.Message;
                            }
                            return ex.Message;
                        }
                        if (!reply.IsAcceptedCommand)
                        {
                            return reply.CodeDescriptionLocalized;
                        }
                    }
                    return "";
                }
            }
            // Non-configurable services, calls without driver or module, and services missing from
            // the command table go to the base implementation.
            return base.ClearConfiguration(serviceName);
        }

        /// <summary>
        /// long.MinValue has its own message; every other code is formatted into a generic
        /// unknown-error text.
        /// </summary>
        public virtual string LookupUserErrorMessage(long errorCode)
        {
            switch (errorCode)
            {
                case long.MinValue:
                    return Strings.RemoteServiceIllegalAttemptToConfigure;
                default:
                    return String.Format(Strings.RemoteServiceUnknownError, errorCode);
            }
        }

        /// <summary>
        /// Command strings for one service: the possible-servers query, the configured-servers
        /// query, a set template with a {0} slot, and the clear command. An empty string marks an
        /// operation with no dedicated command. When SupportsDefaultFWInterface is true, empty
        /// commands make callers use the generic RCA_/RC_ list queries and REMOTECLIENT setup and
        /// teardown instead.
        /// </summary>
        private class LCCommands
        {
            private string _possibleServers = "";
            private string _getConfiguredServers = "";
            private string _setConfiguredServers = "";
            private string _clearConfiguredServers = "";
            private bool _supportsDefaultFWInterface = false;

            /// <summary>
            /// Leaves SupportsDefaultFWInterface false, so services built this way rely only on
            /// their explicit commands.
            /// </summary>
            public LCCommands(string possibleServers, string getConfiguredServers, string setConfiguredServers, string clearConfiguredServers)
            {
                _possibleServers = possibleServers;
                _getConfiguredServers = getConfiguredServers;
                _setConfiguredServers = setConfiguredServers;
                _clearConfiguredServers = clearConfiguredServers;
            }

            public LCCommands(string possibleServers, string getConfiguredServers, string setConfiguredServers, string clearConfiguredServers, bool supportsDefaultFWInterface)
            {
                _possibleServers = possibleServers;
                _getConfiguredServers = getConfiguredServers;
                _setConfiguredServers = setConfiguredServers;
                _clearConfiguredServers = clearConfiguredServers;
                _supportsDefaultFWInterface = supportsDefaultFWInterface;
            }

            public string PossibleServers
            {
                get { return _possibleServers; }
                set { _possibleServers = value; }
            }

            public string GetConfiguredServers
            {
                get { return _getConfiguredServers; }
                set { _getConfiguredServers = value; }
            }

            public string SetConfiguredServers
            {
                get { return _setConfiguredServers; }
                set { _setConfiguredServers = value; }
            }

            public string ClearConfiguredServers
            {
                get { return _clearConfiguredServers; }
                set { _clearConfiguredServers = value; }
            }

            public bool SupportsDefaultFWInterface
            {
                get { return _supportsDefaultFWInterface; }
                set { _supportsDefaultFWInterface = value; }
            }
        }
    }
}
